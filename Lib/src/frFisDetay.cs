/*
 * Holds one receipt line as settable properties: the product and quantity, print and save
 * progress, payment state, recipe and extras, plus display fields such as UrunAd, CariAd and Saat.
 * The sample program sets only FisId, UrunId, CariId, Miktar and Fiyat before handing the line to
 * Ekle.FisDetay, so the rest keep their defaults: false, zero, DateTime.MinValue or null.
 */
using System;
using System.Collections.Generic;

namespace Lib
{
    /// <summary>
    /// A receipt line with its product, printing state and extras.
    /// </summary>
    public class frFisDetay : Entity
    {
        public int FisId { get; set; }
        public int UrunId { get; set; }
        /// <summary>
        /// Quantities are decimal, so a line can carry a fractional amount such as Miktar 0.5.
        /// </summary>
        public decimal Miktar { get; set; }
        public decimal Fiyat { get; set; }
        public int CariId { get; set; }
        public int KdvYuzde { get; set; }
        public bool Odendi { get; set; }
        public DateTime OdendiTarih { get; set; }
        public decimal YazdirildiMiktar { get; set; }
        public DateTime YazdirildiTarih { get; set; }
        public int KullaniciId { get; set; }
        public bool YazdirmaServisi { get; set; }
        public decimal Iskonto { get; set; }
        public string Aciklama { get; set; }
        public int SaticiId { get; set; }
        public bool Ikram { get; set; }
        public string UrunAd { get; set; }
        public int YaziciId { get; set; }
        public int Tip { get; set; }
        public decimal AlisFiyat { get; set; }
        /// <summary>
        /// Tutar and IlaveliTutar are stored, not worked out from Miktar, Fiyat, Iskonto or
        /// Ilaveler here.
        /// </summary>
        public decimal Tutar { get; set; }
        public decimal IlaveliTutar { get; set; }
        public DateTime Tarih { get; set; }
        public string Saat { get; set; }
        public string CariAd { get; set; }
        public int KaynakId { get; set; }
        public int HedefId { get; set; }
        public int OdemeTipi { get; set; }
        public string IslemTipi { get; set; }
        public decimal SafDeger { get; set; }
        public bool Recete { get; set; }
        public string ReceteUrunAd { get; set; }
        public decimal Stok { get; set; }
        public string FisAciklama { get; set; }
        public decimal IlaveTutar { get; set; }
        public int MasaId { get; set; }
        public decimal YazdirilacakMiktar { get; set; }
        public bool Aktif { get; set; }
        public decimal KaydedildiMiktar { get; set; }
        public string Satici { get; set; }
        public bool Tartim { get; set; }
        /// <summary>
        /// Urun and Ilaveler are null until a caller assigns them.
        /// </summary>
        public frUrun Urun { get; set; }
        public List<frFisDetayIlave> Ilaveler { get; set; }
    }
}
