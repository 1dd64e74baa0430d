/*
 * Holds the application settings as static auto-properties, so the whole process shares one copy
 * that any code can read or overwrite at any time, with no locking or change notification. Nothing
 * here loads or saves values. Until assigned, strings are null, bools are false, ints are 0 and
 * the DateTime is DateTime.MinValue.
 */
using System;

namespace Lib
{
    /// <summary>
    /// Every member is static, so creating an Ayar instance gives no separate set of settings; all
    /// callers share the same values.
    /// </summary>
    public class Ayar
    {
        public static string FirmaAdi { get; set; }
        public static bool YazdirmadanOnceOnizle { get; set; }
        public static bool SatisOtomatikYazdir { get; set; }
        public static bool SatisOtomatikYazdirOnay { get; set; }
        public static bool Dokunmatik { get; set; }
        public static bool MusteriEkran { get; set; }
        public static bool SaticiSor { get; set; }
        /// <summary>
        /// Sunucu.AktarimBaslat reads this to choose the product list it uploads. When true it
        /// calls UrunlerStokFnc and sends the result unfiltered. Otherwise it filters UrunlerStok
        /// by price and stock and caps how many are sent.
        /// </summary>
        public static bool RestoranModu { get; set; }
        public static bool YazdirmaServisi { get; set; }
        public static bool MasaSatisUrunDoldur { get; set; }
        public static bool SolMenuGoster { get; set; }
        public static bool CokluPc { get; set; }
        public static bool MutfakFisiKullanma { get; set; }
        public static bool MasaPersonelGirisi { get; set; }
        /// <summary>
        /// Port, model and address settings are plain strings and are neither parsed nor checked
        /// here, so they stay null until something assigns them.
        /// </summary>
        public static string TeraziPort { get; set; }
        public static string TeraziModel { get; set; }
        public static string HuginTcpPort { get; set; }
        public static string HuginSeriNo { get; set; }
        public static string HuginIpNumarasi { get; set; }
        public static bool Hugin { get; set; }
        public static bool FiyatGosterPenceresi { get; set; }
        public static bool AlinanParaSor { get; set; }
        public static string GirisArkaPlan { get; set; }
        public static string GirisLogo { get; set; }
        public static bool MasaGecenZamanGoster { get; set; }
        public static string LoginKonum { get; set; }
        public static string CallerIdPort { get; set; }
        public static bool SatisSonrasiCekmece { get; set; }
        public static string SatirLedPort { get; set; }
        public static string CekmecePort { get; set; }
        public static string Bolge { get; set; }
        public static bool IsimlerBuyuk { get; set; }
        public static bool CikistaYedekAlSor { get; set; }
        public static bool Ticari1Aktif { get; set; }
        public static string Ticari1apiKey { get; set; }
        public static string Ticari1SecretKey { get; set; }
        public static string Ticari1MusteriId { get; set; }
        public static string FirmaVergiNo { get; set; }
        public static bool SubeIslemleri { get; set; }
        public static bool UrunleriGruplama { get; set; }
        public static bool KaliciFiyat { get; set; }
        /// <summary>
        /// Int settings such as SubeId, PanelSagBoyut and SRaporSifre read as 0 until assigned, and
        /// callers cannot tell that apart from a 0 that was stored on purpose.
        /// </summary>
        public static int SubeId { get; set; }
        public static bool MasaSatisFiyat2 { get; set; }
        public static bool Inpos { get; set; }
        public static string InposSeriNo { get; set; }
        public static string InposPcIp { get; set; }
        public static string InposPort { get; set; }
        public static bool InposMiktarlariDahilEtme { get; set; }
        public static string SifreMiktarDusur { get; set; }
        public static string SifreFisSil { get; set; }
        public static bool Pavo { get; set; }
        public static string PavoSeriNo { get; set; }
        public static string PavoIp { get; set; }
        public static int PanelSagBoyut { get; set; }
        public static bool Maxijet { get; set; }
        public static string MaxijetKullaniciAdi { get; set; }
        public static string MaxijetSifre { get; set; }
        public static string MaxijetStoreId { get; set; }
        public static bool BekoX30 { get; set; }
        public static bool BekoBagli { get; set; }
        public static string BekoTerminalId { get; set; }
        public static string BekoBrancId { get; set; }
        public static string BekoMerchantId { get; set; }
        public static string BekoToken { get; set; }
        /// <summary>
        /// Holds DateTime.MinValue until assigned, so comparing it with the current time finds it
        /// earlier until a real value is stored.
        /// </summary>
        public static DateTime BekoTokenBitisTarih { get; set; }
        public static bool CariBakiyeleriGosterme { get; set; }
        public static int SRaporSifre { get; set; }
    }
}
