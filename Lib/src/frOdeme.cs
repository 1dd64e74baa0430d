/*
 * Holds a payment as settable properties; OdemeTipiId is an int and OdemeTipi a string beside it,
 * and nothing here keeps them, or FisId and Fis.Id, in step.
 */
using System;

namespace Lib
{
    /// <summary>
    /// A payment on a receipt.
    /// </summary>
    public class frOdeme : Entity
    {
        public int FisId { get; set; }
        public int FisDetayId { get; set; }
        public decimal Tutar { get; set; }
        public int CariId { get; set; }
        public int OdemeTipiId { get; set; }
        public int Tip { get; set; }
        public bool Yazarkasa { get; set; }
        public DateTime Tarih { get; set; }
        public string OdemeTipi { get; set; }
        public string Cari { get; set; }
        public string MasaAdi { get; set; }
        public string Aciklama { get; set; }
        public int KullaniciId { get; set; }
        public bool Aktif { get; set; }
        /// <summary>
        /// Fis is null until assigned.
        /// </summary>
        public frFis Fis { get; set; }
    }
}
