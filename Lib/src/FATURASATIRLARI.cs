/*
 * A plain property bag with no logic: URUN_KDV_ORANI is the one int, the other numbers are
 * doubles, and KDV_TUTARI and MAL_HIZMET_TUTARI are only stored, never computed here.
 */
namespace Lib
{
    public class FATURASATIRLARI
    {
        public string URUN_ADI { get; set; }
        public double URUN_MIKTARI { get; set; }
        public string URUN_BIRIMI { get; set; }
        public double URUN_BIRIM_FIYATI { get; set; }
        public int URUN_KDV_ORANI { get; set; }
        public double KDV_TUTARI { get; set; }
        public double MAL_HIZMET_TUTARI { get; set; }
        public string URUN_FIYAT_PB { get; set; }
    }

}
