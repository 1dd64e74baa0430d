using System;

namespace Lib
{
    /// <summary>
    /// A change of a line's quantity, with the table it was made on.
    /// </summary>
    public class frFisDetayHareket : Entity
    {
        public int FisDetayId { get; set; }
        public DateTime Tarih { get; set; }
        public decimal EskiMiktar { get; set; }
        public decimal YeniMiktar { get; set; }
        public bool Kaydedildi { get; set; }
        public bool Yazdirildi { get; set; }
        public int FisId { get; set; }
        public decimal Fiyat { get; set; }
        public string UrunAd { get; set; }
        public string MasaNo { get; set; }
        public string Bilgi { get; set; }
    }
}
