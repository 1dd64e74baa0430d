/*
 * Groups one product's sale figures at one price as plain settable properties; nothing here works
 * out UrunTutar, ToplamTutar, AlisToplam or Kar, which hold whatever the code filling them sets.
 */
namespace Lib
{
    /// <summary>
    /// A product's sales at one price over a period.
    /// </summary>
    public class UrunSatisGroup
    {
        public string Kasiyer { get; set; }
        public int UrunId { get; set; }
        public string UrunAd { get; set; }
        public int KategoriId { get; set; }
        public decimal AlisFiyat { get; set; }
        public decimal SatisFiyat { get; set; }
        public decimal Miktar { get; set; }
        public decimal UrunTutar { get; set; }
        public decimal IlaveTutar { get; set; }
        public decimal ToplamTutar { get; set; }
        public decimal AlisToplam { get; set; }
        public decimal Kar { get; set; }
    }
}
