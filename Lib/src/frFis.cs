/*
 * Holds a receipt header, its lines in Detaylar and its payments in Odemeler as settable
 * properties; the amount fields from SafDeger through Hesap are only stored, and none is computed
 * from the lists here. The sample program fills Tip, CariId, KaynakId and Tarih, saves the header
 * through Ekle.Fis, copies the returned id into Id and then passes the same object along with its
 * line.
 */
using System;
using System.Collections.Generic;

namespace Lib
{
    /// <summary>
    /// A receipt header with its lines, payments and the totals worked out from them.
    /// </summary>
    public class frFis : Entity
    {
        public bool Aktif { get; set; }
        public int KullaniciId { get; set; }
        public int CariId { get; set; }
        public int Tip { get; set; }
        public string Aciklama { get; set; }
        public string FaturaNo { get; set; }
        public decimal AlinanPara { get; set; }
        /// <summary>
        /// DateTime properties that are never set, such as AcilisTarih or VadeTarihi, hold
        /// DateTime.MinValue rather than null.
        /// </summary>
        public DateTime Tarih { get; set; }
        public int KaynakId { get; set; }
        public int HedefId { get; set; }
        public int MasaId { get; set; }
        public DateTime AcilisTarih { get; set; }
        public int PaketciId { get; set; }
        public string Banka { get; set; }
        public string SenetDurum { get; set; }
        public DateTime VadeTarihi { get; set; }
        public bool Yazarkasa { get; set; }
        public string Cari { get; set; }
        public string Kullanici { get; set; }
        public string MasaAd { get; set; }
        public string Saat { get; set; }
        public string IslemTipi { get; set; }
        public decimal SafDeger { get; set; }
        public decimal Tutar { get; set; }
        public decimal IskontosuzTutar { get; set; }
        public decimal IlavelerTutar { get; set; }
        public decimal IlaveliTutar { get; set; }
        public decimal IskontoTutar { get; set; }
        public decimal OdenenTutar { get; set; }
        public decimal KalanTutar { get; set; }
        public decimal Nakit { get; set; }
        public decimal Kart { get; set; }
        public decimal Borc { get; set; }
        public decimal Alacak { get; set; }
        public decimal Hesap { get; set; }
        public string Paketci { get; set; }
        public DateTime SilinmeTarihi { get; set; }
        public string SilinmeAciklama { get; set; }
        /// <summary>
        /// Both lists are null until assigned.
        /// </summary>
        public List<frFisDetay> Detaylar { get; set; }
        public List<frOdeme> Odemeler { get; set; }
    }
}
