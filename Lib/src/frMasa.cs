/*
 * Holds a table with its display fields and open receipt; nothing here keeps _FisId equal to
 * MasaFisi.Id, and MasaFisi is null until assigned.
 */
namespace Lib
{
    /// <summary>
    /// A table with its open receipt.
    /// </summary>
    public class frMasa : Entity
    {
        public string Ad { get; set; }
        public bool Aktif { get; set; }
        public int SiraNo { get; set; }
        public string GeciciAd { get; set; }
        public int _FisId { get; set; }
        public string GecenZaman { get; set; }
        public string Kullanici { get; set; }
        public string Firma { get; set; }
        public int KullaniciId { get; set; }
        public int SalonId { get; set; }
        public frFis MasaFisi { get; set; }
    }
}
