using System;

namespace Lib
{
    /// <summary>
    /// A product's sales on one day.
    /// </summary>
    public class UrunSatisMobil
    {
        public DateTime SatisTarihi { get; set; }
        public string UrunAd { get; set; }
        public string Kategori { get; set; }
        public decimal Miktar { get; set; }
        public decimal Tutar { get; set; }
    }
}
