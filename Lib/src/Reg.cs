/*
 * Reads and writes the application's settings as values under HKEY_CURRENT_USER\Software\Bs and
 * its SQL, Yazici and Dizayn subkeys, plus two values under HKEY_LOCAL_MACHINE. Readers catch
 * their own errors and return empty text, 0 or false, and most of them write an empty value on
 * failure so the key exists afterwards. KaydetAyar stores flags as the strings "1" and "0", and
 * OkuAyar reads them back. The static fields load the SQL connection values when Reg is first
 * used, and TopluOku copies the general settings into Ayar in one pass.
 */
using Microsoft.Win32;
using System;
using System.Management;
using System.Net.Http;
using System.Security.Cryptography;
using System.Security.Permissions;

namespace Lib
{
    public class Reg
    {

        /// <summary>
        /// Static initializers run in textual order when Reg is first used. If the SQL subkey is
        /// missing, the SQLServer read creates it, and the following reads then find the key and
        /// get empty text for values that are absent.
        /// </summary>
        public static string sqlsunucu = OkuSQL("SQLServer");

        public static string sqlkullanici = OkuSQL("SQLUser");

        public static string sqlparola = OkuSQL("SQLPass");

        public static string sqldata = OkuSQL("SQLData");

        public static bool ayarSor = OkuAyar("AyarlarYapildi");

        /// <summary>
        /// Any value that converts to 1 gives true, and a missing value converts to 0 and gives
        /// false. A missing Bs key or non-numeric text throws inside the try, is logged and gives
        /// false, and no key is created.
        /// </summary>
        public static bool OkuAyar(string anahtar)
        {
            try
            {
                using var bs = Registry.CurrentUser.OpenSubKey(@"Software\Bs");
                int deger = Convert.ToInt32(bs.GetValue(anahtar));
                if ((deger == 1))
                    return true;
                else
                    return false;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Reg OkuAyar - " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Flags are stored as the strings 1 and 0, which OkuAyar and OkuSqlAyar convert back with
        /// Convert.ToInt32.
        /// </summary>
        public static bool KaydetAyar(string anahtar, bool aktifPasif)
        {
            if (aktifPasif == true)
                return Kaydet(anahtar, "1");
            else
                return Kaydet(anahtar, "0");
        }

        /// <summary>
        /// A missing value reads as empty text, because Convert.ToString of null is empty. Only a
        /// failure such as a missing SQL key reaches the catch, which creates the key and writes an
        /// empty value under this name.
        /// </summary>
        public static string OkuSQL(string anahtar)
        {
            try
            {
                using var sql = Registry.CurrentUser.OpenSubKey(@"Software\Bs\SQL");
                string deger = Convert.ToString(sql.GetValue(anahtar));
                return deger;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Reg OkuSQL - " + ex.Message);
                using var yeni = Registry.CurrentUser.CreateSubKey(@"Software\Bs\SQL");
                yeni.SetValue(anahtar, "");
                return "";
            }

        }

        /// <summary>
        /// Each level (Software, Bs, SQL) is opened in turn, and any missing level throws and gives
        /// false, with nothing logged or created.
        /// </summary>
        public static bool OkuSqlAyar(string anahtar)
        {
            try
            {
                int deger = Convert.ToInt32(Registry.CurrentUser.OpenSubKey("Software")
                    .OpenSubKey("Bs").OpenSubKey("SQL").GetValue(anahtar));
                if ((deger == 1))
                    return true;
                else
                    return false;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// An empty or non-numeric Versiyon fails Convert.ToDecimal, which follows the current
        /// culture's decimal separator. The stored value is then reset to 0 and 0 is returned.
        /// </summary>
        public static decimal VersiyonOgren()
        {
            try
            {
                string deger = Oku("Versiyon");

                decimal sayi = Convert.ToDecimal(deger);
                return sayi;
            }
            catch (Exception)
            {
                Kaydet("Versiyon", "0");
                return 0;
            }
        }

        /// <summary>
        /// Writing under HKEY_LOCAL_MACHINE normally needs administrator rights. CreateSubKey opens
        /// or creates each level, and any failure returns false without logging.
        /// </summary>
        public static bool AnahtarKaydet(string Anahtar)
        {
            try
            {
                Registry.LocalMachine
                    .CreateSubKey("SYSTEM")
                    .CreateSubKey("WPS")
                    .CreateSubKey("8DEC0AF1-0341-4b93-85CD-72606C2DF94C-7P-1")
                    .SetValue("MCI", Anahtar);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Kod is split after its third character and the two parts are wrapped in fixed text, so
        /// 12345 gives b 123 and e 45. The key name differs from the one AnahtarKaydet writes only
        /// in its last suffix. A null Kod or one shorter than three characters throws and returns
        /// false.
        /// </summary>
        public static bool KodKaydet(string Kod)
        {
            try
            {
                string b = Kod.Substring(0, 3);
                string e = Kod.Substring(3);

                Kod = "H2UC2BI" + b + "C498UC2BL136S" + e + "C498UC2BL1";

                Registry.LocalMachine
                .CreateSubKey("SYSTEM")
                .CreateSubKey("WPS")
                .CreateSubKey("8DEC0AF1-0341-4b93-85CD-72606C2DF94C-7P-14")
                .SetValue("MCI", Kod);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A missing value gives empty text with nothing written. A missing Yazici key throws, and
        /// KaydetYazici then creates it with an empty value under this name.
        /// </summary>
        public static string OkuYazici(string anahtar)
        {
            try
            {
                string deger = Convert.ToString(Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("Bs").OpenSubKey("Yazici").GetValue(anahtar));
                return deger;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Reg OkuYazici - " + ex.Message);
                KaydetYazici(anahtar, "");
                return "";
            }
        }

        /// <summary>
        /// Follows the same pattern as OkuYazici, for the Dizayn subkey.
        /// </summary>
        public static string OkuDizayn(string anahtar)
        {
            try
            {
                string deger = Convert.ToString(Registry.CurrentUser.OpenSubKey("Software").OpenSubKey("Bs").OpenSubKey("Dizayn").GetValue(anahtar));
                return deger;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Reg OkuDizayn - " + ex.Message);
                KaydetDizayn(anahtar, "");
                return "";
            }
        }

        /// <summary>
        /// A missing value returns empty text, so callers cannot tell an empty value from an absent
        /// one.
        /// </summary>
        public static string Oku(string anahtar)
        {
            try
            {
                using var bs = Registry.CurrentUser.OpenSubKey(@"Software\Bs");
                string deger = Convert.ToString(bs.GetValue(anahtar));

                // For DusMik and DusFis, every occurrence of the two fixed digit groups is removed
                // from the returned text; the stored value is left as it is.
                if (anahtar == "DusMik" || anahtar == "DusFis")
                {
                    deger = deger.Replace("00303", "");
                    deger = deger.Replace("30004", "");
                }
                return deger;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Reg Oku - " + ex.Message);
                // Any failure, such as a missing Bs key, creates the key and writes an empty value
                // under this name.
                Kaydet(anahtar, "");
                return "";
            }
        }

        /// <summary>
        /// A missing value converts to 0 with no write. A missing key or non-numeric text writes
        /// empty text and returns 0, and later reads of that empty text also return 0.
        /// </summary>
        public static int OkuInit(string anahtar)
        {
            try
            {
                int deger = Convert.ToInt32(Registry.CurrentUser.OpenSubKey("Software")
                    .OpenSubKey("Bs").GetValue(anahtar));
                return deger;
            }
            catch (Exception)
            {
                Kaydet(anahtar, "");
                return 0;
            }
        }

        /// <summary>
        /// Does the same as KlasorKaydet with SQL as the folder, and values are stored as strings.
        /// </summary>
        public static bool SqlKaydet(string anahtar, string deger)
        {
            try
            {
                Registry.CurrentUser.CreateSubKey("Software").CreateSubKey("Bs")
                    .CreateSubKey("SQL").SetValue(anahtar, deger);
                return true;
            }
            catch (Exception exp)
            {
                Log.YazTxt("Reg SqlKaydet - " + exp.Message);
                return false;
            }
        }

        /// <summary>
        /// CreateSubKey opens each level if it exists and creates it otherwise, so any folder name
        /// under Bs can be written on first use.
        /// </summary>
        public static bool KlasorKaydet(string klasorAdi, string anahtar, string deger)
        {
            try
            {
                Registry.CurrentUser.CreateSubKey("Software").CreateSubKey("Bs")
                    .CreateSubKey(klasorAdi).SetValue(anahtar, deger);
                return true;
            }
            catch (Exception exp)
            {
                Log.YazTxt("Reg KlasorKaydet - " + exp.Message);
                return false;
            }
        }

        /// <summary>
        /// This is the writer the readers use to put empty values under Software\Bs; failures are
        /// logged and return false.
        /// </summary>
        public static bool Kaydet(string anahtar, string deger)
        {
            try
            {
                using var bs = Registry.CurrentUser.CreateSubKey(@"Software\Bs");
                bs.SetValue(anahtar, deger);
                return true;
            }
            catch (Exception exp)
            {
                Log.YazTxt("Reg Kaydet - " + exp.Message);
                return false;
            }
        }

        public static bool KaydetYazici(string anahtar, string deger)
        {
            try
            {
                Registry.CurrentUser.CreateSubKey("Software").CreateSubKey("Bs").CreateSubKey("Yazici").SetValue(anahtar, deger);
                return true;
            }
            catch (Exception exp)
            {
                Log.YazTxt("Reg KaydetYazici - " + exp.Message);
                return false;
            }
        }

        public static bool KaydetDizayn(string anahtar, string deger)
        {
            try
            {
                Registry.CurrentUser.CreateSubKey("Software").CreateSubKey("Bs").CreateSubKey("Dizayn").SetValue(anahtar, deger);
                return true;
            }
            catch (Exception exp)
            {
                Log.YazTxt("Reg KaydetDizayn - " + exp.Message);
                return false;
            }
        }

        /// <summary>
        /// Each reader handles its own errors, so a missing setting arrives as empty text, false or
        /// 0 instead of stopping the load. Text settings go through Oku, flags through OkuAyar and
        /// numbers through OkuInit.
        /// </summary>
        public static bool TopluOku()
        {
            dbHelper db = new dbHelper();
            try
            {
                Ayar.FirmaAdi = Oku("FirmaAdi");
                Ayar.RestoranModu = OkuAyar("RestoranModu");
                Ayar.YazdirmaServisi = OkuAyar("YazdirmaServisi");
                Ayar.MutfakFisiKullanma = OkuAyar("MutfakFisiKullanma");
                Ayar.MasaSatisFiyat2 = OkuAyar("MasaSatisFiyat2");
                Ayar.MasaSatisUrunDoldur = OkuAyar("MasaSatisUrun");
                Ayar.SolMenuGoster = OkuAyar("SolMenuGoster");
                Ayar.CokluPc = OkuAyar("CokluPc");
                Ayar.MasaPersonelGirisi = OkuAyar("MasaPersonel");
                Ayar.YazdirmadanOnceOnizle = OkuAyar("YazdirmadanOnceOnizle");
                Ayar.SatisOtomatikYazdir = OkuAyar("SatisOtomatikYazdir");
                Ayar.SatisOtomatikYazdirOnay = OkuAyar("SatisOtomatikYazdirOnayAl");
                Ayar.Dokunmatik = OkuAyar("Dokunmatik");
                Ayar.Hugin = OkuAyar("Hugin");
                Ayar.MusteriEkran = OkuAyar("MusteriEkran");
                Ayar.TeraziModel = Oku("TeraziModel");
                Ayar.TeraziPort = Oku("TeraziPort");
                Ayar.HuginTcpPort = Oku("HuginTcpPort");
                Ayar.HuginIpNumarasi = Oku("HuginIpNumarası");
                Ayar.HuginSeriNo = Oku("HuginSeriNo");
                Ayar.FiyatGosterPenceresi = OkuAyar("FiyatGosterPenceresi");
                Ayar.AlinanParaSor = OkuAyar("AlinanParaSor");
                Ayar.CallerIdPort = Oku("CallerIdPort");
                Ayar.LoginKonum = Oku("LoginKonum");
                Ayar.SatisSonrasiCekmece = OkuAyar("SatisSonrasiCekmece");
                Ayar.SatirLedPort = Oku("8SatirLedPort");
                Ayar.SaticiSor = OkuAyar("SaticiSor");
                Ayar.IsimlerBuyuk = OkuAyar("IsimlerBuyuk");
                Ayar.Bolge = Oku("Bolge");
                Ayar.Ticari1Aktif = OkuAyar("Ticari1Aktif");
                Ayar.Ticari1apiKey = Oku("Ticari1ApiKey");
                Ayar.Ticari1SecretKey = Oku("Ticari1SecretKey");
                Ayar.Ticari1MusteriId = Oku("Ticari1MusteriId");
                Ayar.FirmaVergiNo = Oku("FirmaVergiNo");
                Ayar.UrunleriGruplama = OkuAyar("UrunleriGruplama");
                Ayar.KaliciFiyat = OkuAyar("KaliciFiyat");
                Ayar.Inpos = OkuAyar("Inpos");
                Ayar.InposPort = Oku("InposPort");
                Ayar.InposPcIp = Oku("InposPcIp");
                Ayar.InposSeriNo = Oku("InposSeriNo");
                Ayar.GirisArkaPlan = Oku("GirisArkaPlan");
                Ayar.GirisLogo = Oku("GirisLogo");
                Ayar.InposMiktarlariDahilEtme = OkuAyar("InposMiktarlariDahilEtme");
                Ayar.UrunleriGruplama = OkuAyar("UrunleriGruplama");
                Ayar.MasaGecenZamanGoster = OkuAyar("MasadaGecenZamanGoster");
                Ayar.Pavo = OkuAyar("Pavo");
                Ayar.PavoSeriNo = Oku("PavoSeriNo");
                Ayar.PavoIp = Oku("PavoIp");
                Ayar.PanelSagBoyut = OkuInit("PanelSagBoyut");
                Ayar.Maxijet = OkuAyar("Maxijet");
                Ayar.MaxijetKullaniciAdi = Oku("MaxijetKullaniciAdi");
                Ayar.MaxijetSifre = Oku("MaxijetSifre");
                Ayar.MaxijetStoreId = Oku("MaxijetStoreId");
                Ayar.BekoX30 = OkuAyar("BekoX30");
                Ayar.BekoTerminalId = Oku("BekoTerminalId");
                Ayar.BekoBrancId = Oku("BekoBrancId");
                Ayar.BekoMerchantId = Oku("BekoMerchantId");
                // These two pass through the digit-group removal in Oku.
                Ayar.SifreMiktarDusur = Oku("DusMik");
                Ayar.SifreFisSil = Oku("DusFis");

                // An empty port setting is stored as YOK and then read back, so Ayar holds what
                // the registry now holds and later starts read YOK.
                if (Ayar.SatirLedPort == "")
                {
                    Kaydet("8SatirLedPort", "YOK");
                    Ayar.SatirLedPort = Oku("8SatirLedPort");
                }

                Ayar.CekmecePort = Oku("CekmecePort");
                if (Ayar.CekmecePort == "")
                {
                    Kaydet("CekmecePort", "YOK");
                    Ayar.CekmecePort = Oku("CekmecePort");
                }

                Ayar.CariBakiyeleriGosterme = OkuAyar("CariBakiyeleriGosterme");
                Ayar.SRaporSifre = OkuInit("SRapor");
                return true;
            }
            catch (Exception exp)
            {
                // Errors from this pass are handed to Log.Yzdb with the class and method names
                // taken through reflection, and the method returns false.
                Log.Yzdb(db.con(90), exp, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return false;
            }
        }
    }
}
