/*
 * Carries a period's Z report figures as settable properties on top of those RprZRapor holds:
 * counts, amounts, costs and payments for retail, account, table and package sales, then overall
 * cash, card, cost, return, profit and cash-bank transfer totals. No member computes anything, so
 * totals such as NakitToplam or ToplamKar are not checked against their parts here.
 */
namespace Lib
{
    /// <summary>
    /// The Z report of a period: retail, account, table and package sales, payments and cash.
    /// </summary>
    public class ZRapor : RprZRapor
    {
        /// <summary>
        /// The period bounds are strings rather than DateTime values, so their format is whatever
        /// the code filling them chooses.
        /// </summary>
        public string strBasTarih { get; set; }
        public string strBitTarih { get; set; }
        /// <summary>
        /// Sale counts are int while every money figure is decimal.
        /// </summary>
        public int ToplamPerakendeSatisAdet { get; set; }
        public decimal ToplamPerakendeSatisTutar { get; set; }
        public decimal PerakendeSatisMaliyet { get; set; }
        public decimal PerakendeNakitOdeme { get; set; }
        public decimal PerakendeKrediKartiOdeme { get; set; }
        public int ToplamCariSatisAdet { get; set; }
        public decimal ToplamCariSatisTutar { get; set; }
        public decimal CariSatisMaliyet { get; set; }
        public decimal CariNakitOdeme { get; set; }
        public decimal CariKrediKartiOdeme { get; set; }
        public int MasaAdetAcik { get; set; }
        public int MasaAdetKapali { get; set; }
        public decimal MasaTutarAcik { get; set; }
        public decimal MasaTutarKapali { get; set; }
        public decimal Ikram { get; set; }
        public decimal MasaNakit { get; set; }
        public decimal MasaKrediKarti { get; set; }
        public decimal MasaIskonto { get; set; }
        public int PaketAdet { get; set; }
        public decimal PaketTutar { get; set; }
        public decimal PaketMaliyet { get; set; }
        public decimal PaketKar { get; set; }
        public decimal PaketNakit { get; set; }
        public decimal PaketKrediKarti { get; set; }
        public decimal PaketIskonto { get; set; }
        public decimal NakitToplam { get; set; }
        public decimal KKToplam { get; set; }
        public decimal ToplamMaliyet { get; set; }
        public decimal IadeToplam { get; set; }
        public decimal ToplamKar { get; set; }
        public decimal KasadanBankaya { get; set; }
        public decimal BankadanKasaya { get; set; }
    }
}
