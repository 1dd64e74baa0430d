/*
 * Collects static helpers used across the library. The SQL helpers run statements through Dapper
 * on a connection the caller passes in. Other helpers read machine identity from DNS, WMI and
 * network adapters, take the time from an HTTP Date header, check numeric strings, compute a
 * barcode check digit, and carry the active user id between the ASP.NET session, the query string
 * and a cookie inside a MachineKey-protected token. Most methods catch every exception, log it and
 * return a fallback value, so callers check the return value instead of catching. Global holds
 * unsynchronized process-wide static state: MobilSureOgren reads Global.Firma, and SqlAnaPc reads
 * Global.DataSource.
 */
using Dapper;
using Lib;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Management;
using System.Net;

namespace Lib
{
    /// <summary>
    /// Every member is static. Most report failure through the return value (0, false, "", "-" or
    /// null). GetLocalIp and NetSaati let exceptions reach the caller, and TopluStokHesapla logs
    /// the exception and then rethrows it.
    /// </summary>
    public static class Genel
    {
        /// <summary>
        /// Executes the given SQL text through Dapper and returns its affected-row count. A failure
        /// is logged to the database over the same connection and becomes 0, so a failed statement
        /// and one that touched no rows look the same to the caller; TopluStokHesapla treats 0 as
        /// failure.
        /// </summary>
        public static int Sorgu(SqlConnection con, string Sorgu)
        {
            try
            {
                return con.Execute(Sorgu);
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Decodes image bytes through GDI+. The MemoryStream is not disposed, because an Image
        /// loaded with FromStream keeps using its stream for as long as the image lives. Null or
        /// undecodable bytes are written to the text log and give null, so callers must check the
        /// result before drawing.
        /// </summary>
        public static System.Drawing.Image ByteToImage(byte[] resim)
        {
            try
            {
                var ms = new System.IO.MemoryStream(resim);
                return System.Drawing.Image.FromStream(ms);
            }
            catch (Exception ex)
            {
                Log.YazTxt("Genel ByteToImage - " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Returns true when Global.DataSource contains at most two dots. For example, "." or
        /// "PC\SQLEXPRESS" give true, while "a.b.c.d" has three dots and gives false. A null
        /// DataSource throws on Length, which is logged and gives false.
        /// </summary>
        public static bool SqlAnaPc()
        {
            try
            {
                int sayac = 0;
                for (int i = 0; i < Global.DataSource.Length; i++)
                {
                    string h = Global.DataSource[i].ToString();
                    if (h == ".")
                    {
                        sayac++;
                    }
                }
                // Three or more dots, as in a dotted address or a fully qualified host name, turn
                // the result to false.
                if (sayac > 2)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.YazTxt("Baglanti Kontrol Hata : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Converts the company's AktarimAraligiDakika from minutes to milliseconds. For example,
        /// 45 gives 2,700,000, while 90 or 3 are first replaced by 30 and give 1,800,000. While
        /// Global.Firma is null the read throws, and the catch supplies the same 30-minute default.
        /// </summary>
        public static int MobilSureOgren()
        {
            try
            {
                int deger = Global.Firma.AktarimAraligiDakika;
                // Out-of-range values are replaced only in the local copy; Firma itself keeps the
                // original number.
                if (deger > 60 || deger < 5)
                {
                    deger = 30;
                }
                return Convert.ToInt32(ConvertMinutesToMilliseconds(deger));
            }
            catch (Exception)
            {
                // The default of 30 is written under MobilSure before the matching 1,800,000 ms is
                // returned.
                Reg.Kaydet("MobilSure", "30");
                return 30 * 60 * 1000;
            }
        }

        /// <summary>
        /// Applies the same 5..60 clamp, saving 30 under MobilSure whenever it replaces a value,
        /// then converts exactly: 5 gives 300,000 and 60 gives 3,600,000. MobilSureOgren narrows
        /// the double result to int.
        /// </summary>
        private static double ConvertMinutesToMilliseconds(int minutes)
        {
            try
            {
                if (minutes > 60 || minutes < 5)
                {
                    Reg.Kaydet("MobilSure", "30");
                    minutes = 30;
                }

                TimeSpan timeSpan = TimeSpan.FromMinutes(minutes);
                return timeSpan.TotalMilliseconds;
            }
            catch (Exception)
            {
                return 30 * 60 * 1000;
            }
        }

        /// <summary>
        /// Returns the local host name. If the lookup fails, it logs through a connection from
        /// db.con(90) and returns "-"; GetPcAdi repeats the same steps.
        /// </summary>
        public static string BilgisayarAdiOgren()
        {
            try
            {
                return Dns.GetHostName();
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return "-";
            }
        }

        /// <summary>
        /// Reads the current time from the Date header of a HEAD request to a public web server,
        /// waiting at most 5 seconds. DateTime.Parse turns the header's GMT time into local time,
        /// and ToUniversalTime brings it back to UTC. A network error, a missing header or a parse
        /// failure all fall through to the machine clock's UTC, so this never throws but may return
        /// the local clock.
        /// </summary>
        public static DateTime GetirUtcSaat()
        {
            try
            {
                var request = System.Net.WebRequest.Create("https://www.google.com");
                request.Method = "HEAD";
                request.Timeout = 5000;

                using (var response = request.GetResponse())
                {
                    string dateHeader = response.Headers["Date"];
                    if (!string.IsNullOrEmpty(dateHeader))
                    {
                        DateTime serverTime = DateTime.Parse(dateHeader);
                        return serverTime.ToUniversalTime();
                    }
                }
            }
            catch
            {
                // ignore
            }
            return DateTime.UtcNow;
        }

        /// <summary>
        /// Adds a fixed three hours to GetirUtcSaat with no daylight-saving rule, so 09:00 UTC
        /// becomes 12:00. The shift applies even when GetirUtcSaat fell back to the machine clock.
        /// </summary>
        public static DateTime GetirInternetSaat()
        {
            return GetirUtcSaat().AddHours(3);
        }

        /// <summary>
        /// Builds the multi-line licence-expiry notice, inserting the remaining-time text from
        /// KalanSureyiYaziyaCevir. If the end time has already passed, the expired wording appears
        /// inside the sentence. Any failure while building returns an empty string.
        /// </summary>
        public static string LisansDoluyorMesajiOlustur(DateTime FirmaBitisSaat, DateTime InternetSaati)
        {
            try
            {
                string sure = KalanSureyiYaziyaCevir(FirmaBitisSaat, InternetSaati);
                string mesaj = $"⭐ Değerli Kullanıcımız ⭐" +
                                   $"{Environment.NewLine}" +
                                   $"VelroZo kullanıcısı olmanızdan mutluluk duyuyoruz. Ancak lisans sürenizin bitmesine{Environment.NewLine} {sure} kalmıştır." +
                                   $"{Environment.NewLine}" +
                                   $"{Environment.NewLine}" +
                               "Kesintisiz kullanım için lisans yenileme işlemlerinizi zamanında tamamlamanızı rica ederiz." +
                               $"{Environment.NewLine}{Environment.NewLine}" +
                               "Lisans yenileme ve detaylı bilgi için lütfen bizimle iletişime geçiniz." +
                               $"{Environment.NewLine}{Environment.NewLine}" +
                               "☎ 0850 555 01 00" +
                               $"{Environment.NewLine}" +
                               "✆ 0555 555 01 01 (WhatsApp)";

                return mesaj;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Uses the TimeSpan components rather than totals, so the smaller unit is dropped once a
        /// larger one is shown. For example, 2 days 5 h 40 min gives "2 gün 5 saat", 3 h 15 min
        /// gives "3 saat 15 dakika", 45 min gives "45 dakika", and 40 seconds gives "0 dakika". An
        /// end at or before simdi gives the expired text.
        /// </summary>
        private static string KalanSureyiYaziyaCevir(DateTime bitis, DateTime simdi)
        {

            if (bitis <= simdi)
                return "Lisans süresi doldu";

            var fark = bitis - simdi;
            int gun = fark.Days;
            int saat = fark.Hours;
            int dakika = fark.Minutes;

            if (gun > 0)
                return $"{gun} gün {saat} saat";
            else if (saat > 0)
                return $"{saat} saat {dakika} dakika";
            else
                return $"{dakika} dakika";
        }

        /// <summary>
        /// Compares today's local date, with no time part, with a cutoff date fixed in the code: it
        /// returns false before that day and true from that day on. An exception is logged and also
        /// gives true.
        /// </summary>
        public static bool SaatKontrol()
        {
            try
            {
                DateTime SimdikiSaat = DateTime.Today;
                DateTime SonTarih = new DateTime(2026, 3, 13);
                if (SimdikiSaat < SonTarih)
                {
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Baglanti Kontrol Hata : " + ex.Message);
                return true;
            }
        }

        /// <summary>
        /// Formats a name according to Ayar.IsimlerBuyuk, using the current thread culture in both
        /// branches. Lowering first matters because ToTitleCase leaves words that are entirely
        /// upper case unchanged: "ELMA SUYU" would stay as it is, but once lowered it becomes "Elma
        /// Suyu". A null input throws and gives an empty string.
        /// </summary>
        public static string KelimeDuzelt(string Gelen)
        {
            try
            {
                if (Ayar.IsimlerBuyuk)
                {
                    Gelen = Gelen.ToUpper();
                }
                else
                {
                    System.Globalization.TextInfo textInfo = System.Threading.Thread.CurrentThread.CurrentCulture.TextInfo;
                    Gelen = Gelen.ToLower();
                    Gelen = textInfo.ToTitleCase(Gelen);
                }

                return Gelen;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Finds the active user id for the current ASP.NET request in three places: first the
        /// session, then an AktifKullaniciId token in the query string, then the request cookie. A
        /// session hit writes a freshly protected token to the response cookie. A query-string or
        /// cookie hit stores the decoded id in the session, so later calls stop at the first check.
        /// It returns 0 when none of the three has a value, and also when anything throws, such as
        /// a token that fails to open or a call with no current HttpContext.
        /// </summary>
        public static int OgrenAktifKullanici()
        {
            try
            {
                if (System.Web.HttpContext.Current.Session != null && System.Web.HttpContext.Current.Session["AktifKullaniciId"] != null)
                {
                    int id = Convert.ToInt32(System.Web.HttpContext.Current.Session["AktifKullaniciId"]);
                    if (System.Web.HttpContext.Current.Response.Cookies["AktifKullaniciId"] == null)
                    {
                        System.Web.HttpContext.Current.Response.Cookies.Add(new System.Web.HttpCookie("AktifKullaniciId", KullaniciJetonu(id)));
                    }
                    else
                    {
                        System.Web.HttpContext.Current.Response.Cookies["AktifKullaniciId"].Value = KullaniciJetonu(id);
                    }
                    return id;
                }

                // The query-string token is read only when the session holds no id, and it is
                // preferred over the request cookie.
                string query = System.Web.HttpContext.Current.Request.QueryString["AktifKullaniciId"];
                if (!string.IsNullOrEmpty(query))
                {
                    int id = JetondanKullanici(query);
                    System.Web.HttpContext.Current.Session["AktifKullaniciId"] = id;
                    System.Web.HttpContext.Current.Response.Cookies["AktifKullaniciId"].Value = KullaniciJetonu(id);
                    return id;
                }

                // This branch only restores the session entry; it leaves the response cookie as it
                // is.
                var cookie = System.Web.HttpContext.Current.Request.Cookies["AktifKullaniciId"];
                if (cookie != null)
                {
                    int id = JetondanKullanici(cookie.Value);
                    System.Web.HttpContext.Current.Session["AktifKullaniciId"] = id;
                    return id;
                }
                return 0;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// The user id leaves the server only inside a token that the server protected, so a query
        /// string or a cookie names no user that the server did not hand out. A token that does not
        /// open throws.
        /// </summary>
        private static string KullaniciJetonu(int id)
        {
            // Protects the id's decimal text under the purpose string "AktifKullaniciId" and makes
            // it URL-safe, so the same token fits in both a query string and a cookie value.
            return System.Web.HttpServerUtility.UrlTokenEncode(System.Web.Security.MachineKey.Protect(System.Text.Encoding.UTF8.GetBytes(id.ToString()), "AktifKullaniciId"));
        }

        /// <summary>
        /// Reverses KullaniciJetonu step by step: URL-token decode, unprotect with the same purpose
        /// string, then parse the digits. Any failure along the way reaches OgrenAktifKullanici's
        /// catch and becomes 0.
        /// </summary>
        private static int JetondanKullanici(string jeton)
        {
            return Convert.ToInt32(System.Text.Encoding.UTF8.GetString(System.Web.Security.MachineKey.Unprotect(System.Web.HttpServerUtility.UrlTokenDecode(jeton), "AktifKullaniciId")));
        }

        /// <summary>
        /// Tests the connection by running a real query against frKullanici and materializing the
        /// rows. Any error, such as an unreachable server or a missing table, is logged and gives
        /// false.
        /// </summary>
        public static bool SqlBaglantiKontrol(SqlConnection con)
        {
            try
            {
                string sorgu = "select * from frKullanici Where Aktif=1";
                con.Query<frKullanici>(sorgu).ToList();
                return true;

            }
            catch (Exception ex)
            {
                Log.YazTxt("Baglanti Kontrol Hata : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the primary-key index of six tables in the listed order with ONLINE = OFF, so
        /// each table is unavailable while its rebuild runs. The first failure stops the sequence,
        /// leaving the earlier rebuilds done; it is then logged and returns 0. Full success returns
        /// 1.
        /// </summary>
        public static int TabloOnar(SqlConnection con)
        {
            try
            {
                string yeniSql = "ALTER INDEX [PK_frUrun] ON [dbo].[frUrun] REBUILD PARTITION = ALL WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)";
                con.Execute(yeniSql);

                yeniSql = "ALTER INDEX [PK_frTabloLog] ON [dbo].[frTabloLog] REBUILD PARTITION = ALL WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)";
                con.Execute(yeniSql);

                yeniSql = "ALTER INDEX [PK_frFis] ON [dbo].[frFis] REBUILD PARTITION = ALL WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)";
                con.Execute(yeniSql);

                yeniSql = "ALTER INDEX [PK_frFisDetay] ON [dbo].[frFisDetay] REBUILD PARTITION = ALL WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)";
                con.Execute(yeniSql);

                yeniSql = "ALTER INDEX [PK_frOdeme] ON [dbo].[frOdeme] REBUILD PARTITION = ALL WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)";
                con.Execute(yeniSql);

                yeniSql = "ALTER INDEX [PK_frBilgi] ON [dbo].[frBilgi] REBUILD PARTITION = ALL WITH (PAD_INDEX = OFF, STATISTICS_NORECOMPUTE = OFF, SORT_IN_TEMPDB = OFF, ONLINE = OFF, ALLOW_ROW_LOCKS = ON, ALLOW_PAGE_LOCKS = ON)";
                con.Execute(yeniSql);

                return 1;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Sends one ICMP ping to a public host with a one-second timeout and returns true only on
        /// Success. A network that drops ICMP therefore gives false even when web requests would
        /// work.
        /// </summary>
        public static bool InternetVar()
        {
            try
            {
                var ping = new System.Net.NetworkInformation.Ping();
                var reply = ping.Send("www.google.com", 1000);
                return reply.Status == System.Net.NetworkInformation.IPStatus.Success;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Backs up the connection's database to a .bak file named after the database and the local
        /// time, formatted yyyy-MM-dd_HH-mm-ss. BACKUP resolves the path on the SQL Server machine,
        /// not necessarily on the machine running this code. The result is user-facing Turkish text
        /// in both the success and failure cases.
        /// </summary>
        public static string Yedekle(string yol, SqlConnection con)
        {
            try
            {
                var dosya = $@"{yol}\\{con.Database}_{DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss")}.bak";
                // Only the database name enters the SQL text, and doubling "]" keeps it inside one
                // bracketed identifier; the file path travels as the @dosya parameter.
                var sQuery = $"BACKUP DATABASE [{con.Database.Replace("]", "]]")}] TO DISK = @dosya";
                con.Execute(sQuery, new { dosya });
                return "Yedek alındı";
            }
            catch (Exception ex)
            {
                // The match is on message text, so a server that returns localized messages falls
                // through to the general branch.
                if (ex.Message.Contains("Cannot open backup device"))
                {
                    return "Lütfen farklı bir lokasyon seçip tekrar deneyiniz!";
                }
                else
                {
                    return "Bir hata oluştu : " + ex.Message;
                }
            }
        }

        /// <summary>
        /// Reads the volume serial of drive C: through WMI; GetFirmaKod builds on this value. A
        /// failure is logged through db.con(90) and gives an empty string.
        /// </summary>
        public static string GetCDiskSerial()
        {
            try
            {
                ManagementObject partInfo = new ManagementObject("win32_logicaldisk.deviceid=\"c:\"");
                partInfo.Get();
                var donen = partInfo["VolumeSerialNumber"].ToString();
                return donen;
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return "";
            }
        }

        /// <summary>
        /// Takes the first adapter that reports Up, in enumeration order, and uses its address as
        /// uppercase hex without separators. The loop then rebuilds that string two characters at a
        /// time. With no Up adapter, sMacAdress stays empty, the loop never runs and null is
        /// returned rather than "". An odd-length address makes Substring throw and gives "".
        /// </summary>
        public static string GetMacAdres()
        {
            try
            {
                string sMacAdress = string.Empty;

                foreach (System.Net.NetworkInformation.NetworkInterface adapter in System.Net.NetworkInformation.NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (adapter.OperationalStatus == System.Net.NetworkInformation.OperationalStatus.Up)
                    {
                        sMacAdress = adapter.GetPhysicalAddress().ToString();
                        break;
                    }
                }

                string macaddress = null;
                for (int i = 0; i <= sMacAdress.Length - 1; i = i + 2)
                {
                    macaddress = macaddress + sMacAdress.Substring(i, 2);
                }

                return macaddress;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Builds a code from the key's last six characters with the C: volume serial between them.
        /// For example, key "ABCDEF123456" with serial "1A2B3C4D" gives "123" + "1A2B3C4D" + "456".
        /// An empty key gives "". A null key or one shorter than six characters throws, is logged
        /// and gives "".
        /// </summary>
        public static string GetFirmaKod(string Anahtar)
        {
            try
            {
                string neh = "";
                if (Anahtar != "")
                {
                    string DiskSeri = GetCDiskSerial();
                    string bas = Anahtar.Substring(Anahtar.Length - 6, 3);

                    string son = Anahtar.Substring(Anahtar.Length - 3, 3);

                    neh = bas + DiskSeri + son;
                }
                else
                {
                    return "";
                }

                return neh;
            }
            catch (Exception ex)
            {
                Log.YazTxt(ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Reads SerialNumber from every Win32_BIOS instance, and the last one read wins. No
        /// instances gives "", while a null SerialNumber throws, is logged and gives "".
        /// </summary>
        public static string GetBiosSerial()
        {
            try
            {
                string biosSerial = "";
                SelectQuery biosQuery = new SelectQuery("Win32_BIOS");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(biosQuery);
                ManagementObjectCollection biosCollection = searcher.Get();
                foreach (ManagementObject bios in biosCollection)
                {
                    biosSerial = bios["SerialNumber"].ToString();
                }
                return biosSerial;

            }
            catch (Exception ex)
            {
                Log.YazTxt(ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Reads the baseboard serial the same way, but ss is declared outside the try. A failure
        /// therefore returns whatever had already been read: "" or the serial of an earlier board.
        /// </summary>
        public static string GetAnakartSeri()
        {
            string ss = "";
            try
            {
                // Anakart Serisi
                ManagementObjectSearcher BaseBoard = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
                ManagementObjectCollection BaseBrdCltn = BaseBoard.Get();

                foreach (ManagementObject obj in BaseBrdCltn)
                {

                    ss = obj["SerialNumber"].ToString();
                }

                return ss;
            }
            catch (Exception)
            {

                return ss;
            }
        }

        /// <summary>
        /// Behaves the same as BilgisayarAdiOgren: host name, or "-" after logging.
        /// </summary>
        public static string GetPcAdi()
        {
            try
            {
                return Dns.GetHostName();
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return "-";
            }
        }

        /// <summary>
        /// Returns the first IPv4 address in the host's DNS entry, in list order. It has no catch,
        /// so both a failed lookup and a host with no IPv4 address reach the caller as exceptions.
        /// </summary>
        public static string GetLocalIp()
        {
            var ipHostInfo = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ipAddress in ipHostInfo.AddressList)
                if (ipAddress.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)
                    return ipAddress.ToString();
            throw new Exception("Ağ Bağlantısı Yok");
        }

        /// <summary>
        /// Takes the HTTP Date header of a GET request and parses it in RFC 1123 form. With
        /// AssumeUniversal and no AdjustToUniversal, the result comes back in local time. There is
        /// no catch, so network errors and a missing header (d stays null) throw to the caller.
        /// </summary>
        public static DateTime NetSaati()
        {
            var html = System.Net.WebRequest.Create("http://www.microsoft.com");
            string d;
            using (var resp = html.GetResponse())
                d = resp.Headers["date"];
            return DateTime.ParseExact(d, "ddd, dd MMM yyyy HH:mm:ss 'GMT'",
                         System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AssumeUniversal);

        }

        /// <summary>
        /// Downloads the public address as plain text from an echo service. On failure it returns a
        /// Turkish message instead, so the result is not always an address.
        /// </summary>
        public static string ExternalOgren()
        {
            try
            {
                string ip = new WebClient().DownloadString("http://icanhazip.com");
                return ip;
            }
            catch (Exception)
            {
                return "Internet Bağlantısı Yok";
            }
        }

        /// <summary>
        /// Parses with the current culture and accepts values above 0 up to 9,999,999. For example,
        /// "0" gives false, and "12,5" under a comma-decimal culture gives true. A null string
        /// converts to 0 and gives false.
        /// </summary>
        public static bool DecimalKontrol(string _Sayi)
        {
            try
            {
                decimal s = Convert.ToDecimal(_Sayi);
                if (s <= 0)
                {
                    return false;
                }
                if (s > 9999999)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Same as DecimalKontrol but also accepts 0. As a result, a null string, which converts to
        /// 0, gives true.
        /// </summary>
        public static bool DecimalKontrolSifirli(string _Sayi)
        {
            try
            {
                decimal s = Convert.ToDecimal(_Sayi);
                if (s < 0)
                {
                    return false;
                }
                if (s > 9999999)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Returns the parsed value, or 0 for zero, negative or unparsable input; "-5" and "abc"
        /// both give 0.
        /// </summary>
        public static decimal Decimalle(string _Sayi)
        {
            try
            {
                decimal s = Convert.ToDecimal(_Sayi);
                if (s <= 0)
                {
                    return 0;
                }
                return s;
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// Accepts any non-negative Int32. "3.5" and values beyond the Int32 range throw and give
        /// false, while null converts to 0 and gives true.
        /// </summary>
        public static bool IntKontrol(string _Sayi)
        {
            try
            {
                int s = Convert.ToInt32(_Sayi);
                if (s < 0)
                {
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Recalculates stock for every depot: for each product returned by Liste.UrunlerStokFnc,
        /// it updates the matching frStok row or inserts one. Each query and statement gets its
        /// connection from a fresh db.con(90) call. Unlike most helpers here, an exception is
        /// logged and then rethrown.
        /// </summary>
        public static bool TopluStokHesapla()
        {
            try
            {
                dbHelper db = new dbHelper();
                List<frDepo> Depolar = Liste.Depo(db.con(90));
                foreach (frDepo d in Depolar)
                {
                    List<frUrun> Urunler = Liste.UrunlerStokFnc(db.con(90), d.Id, 0);
                    foreach (frUrun u in Urunler)
                    {
                        // Ids and the Format.Dec text are placed straight into the SQL, so
                        // Format.Dec must produce a valid T-SQL numeric literal.
                        string stok = $@"IF EXISTS (SELECT 1 FROM frStok WHERE DepoId = {d.Id} AND UrunId = {u.Id})
                                BEGIN
                                    UPDATE frStok
                                    SET Stok =  {Format.Dec(u.Stok)}
                                    WHERE UrunId = {u.Id} AND DepoId = {d.Id};
                                END
                                ELSE
                                BEGIN
                                    INSERT INTO frStok (UrunId, DepoId, Stok) VALUES ({u.Id}, {d.Id}, {Format.Dec(u.Stok)});
                                END
                                ";
                        // A failed update leaves the recalculation undone, to be run again.
                        if (Sorgu(db.con(90), stok) == 0)
                            return false;
                    }
                }
                // The log line and the TopluStokHesaplandi setting are written only after every
                // product of every depot has been stored.
                Log.YazTxt("Toplu Stok Hesaplama Yapıldı");
                Reg.KaydetAyar("TopluStokHesaplandi", true);
                return true;
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                throw;
            }
        }

        /// <summary>
        /// Appends the EAN-13 check digit to the first 12 digits of BarkodNo. Non-numeric input, or
        /// fewer than 12 digits, makes a conversion or Substring call throw; this is logged and
        /// gives "".
        /// </summary>
        public static string BarkodOlustur(string BarkodNo)
        {
            try
            {
                // Read back with its leading zeros, so each digit keeps its place.
                string Barkod = Convert.ToInt64(BarkodNo).ToString().PadLeft(BarkodNo.Length, '0');
                // Digits at even indexes 0 to 10 (the 1st, 3rd … 11th positions) carry weight 1,
                // and those at odd indexes 1 to 11 carry weight 3.
                string BAR1 = Barkod.Substring(0, 1);
                string BAR2 = Barkod.Substring(2, 1);
                string BAR3 = Barkod.Substring(4, 1);
                string BAR4 = Barkod.Substring(6, 1);
                string BAR5 = Barkod.Substring(8, 1);
                string BAR6 = Barkod.Substring(10, 1);
                string BAR7 = Barkod.Substring(1, 1);
                string BAR8 = Barkod.Substring(3, 1);
                string BAR9 = Barkod.Substring(5, 1);
                string BAR10 = Barkod.Substring(7, 1);
                string BAR11 = Barkod.Substring(9, 1);
                string BAR12 = Barkod.Substring(11, 1);
                int a = Convert.ToInt32(BAR1);
                int b = Convert.ToInt32(BAR2);
                int c = Convert.ToInt32(BAR3);
                int d = Convert.ToInt32(BAR4);
                int e = Convert.ToInt32(BAR5);
                int f = Convert.ToInt32(BAR6);
                int g = Convert.ToInt32(BAR7);
                int h = Convert.ToInt32(BAR8);
                int i = Convert.ToInt32(BAR9);
                int j = Convert.ToInt32(BAR10);
                int k = Convert.ToInt32(BAR11);
                int l = Convert.ToInt32(BAR12);
                // Worked example for "123456789012": the weight-3 digits are 2+4+6+8+0+2 = 22,
                // times 3 gives 66. The weight-1 digits are 1+3+5+7+9+1 = 26. The total is 92, and
                // 100 − 92 gives check digit 8.
                int ciftsayi = (g + h + i + j + k + l) * 3;
                int tekSayi = a + b + c + d + e + f;
                int toplam = ciftsayi + tekSayi;
                // Integer division rounds the total up to the next multiple of 10. A total that is
                // already a multiple, such as 90, stays 90, so the check digit is 0 rather than
                // 10.
                int sonraki = 10 * ((toplam + 9) / 10);

                int KontrolNo = sonraki - toplam;
                // Only the first 12 characters of the original input are kept, so a 13-digit input
                // has its last digit replaced by the computed one: "1234567890125" becomes
                // "1234567890128".
                return BarkodNo.Substring(0, 12) + KontrolNo;
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return "";
            }
        }

        /// <summary>
        /// Reports the screen size in physical pixels as "WIDTHxHEIGHT", such as "1920x1080".
        /// GetDeviceCaps with DESKTOPHORZRES and DESKTOPVERTRES returns the real desktop resolution
        /// rather than a DPI-scaled one. Any failure gives "".
        /// </summary>
        public static class EkranHelper
        {
            private const int DESKTOPHORZRES = 118;
            private const int DESKTOPVERTRES = 117;

            [System.Runtime.InteropServices.DllImport("gdi32.dll")]
            private static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern IntPtr GetDC(IntPtr hwnd);

            [System.Runtime.InteropServices.DllImport("user32.dll")]
            private static extern int ReleaseDC(IntPtr hwnd, IntPtr hdc);

            public static string EkranBoyutuOgren()
            {
                try
                {
                    // Passing IntPtr.Zero takes the device context of the whole screen, which has
                    // to be handed back through ReleaseDC with the same null window.
                    IntPtr desktop = GetDC(IntPtr.Zero);
                    int PhysicalScreenWidth = GetDeviceCaps(desktop, DESKTOPHORZRES);
                    int PhysicalScreenHeight = GetDeviceCaps(desktop, DESKTOPVERTRES);
                    ReleaseDC(IntPtr.Zero, desktop);
                    return PhysicalScreenWidth + "x" + PhysicalScreenHeight;
                }
                catch (Exception)
                {
                    return "";
                }
            }
        }
    }

    /// <summary>
    /// Static fields that the whole process shares, with no locking. Values set by one caller are
    /// seen by every other caller until they are overwritten.
    /// </summary>
    public class Global
    {
        public static frKullanici AktifKullanici;
        public static int AktifSalonId { get; set; }
        public static string DataVersiyon { get; set; }
        public static decimal LocalVersiyon { get; set; }
        public static string Neredeyim = "";
        public static bool InposBagli = false;
        public static bool BekoBagli = false;
        /// <summary>
        /// Stays null until it is assigned; while it is null, MobilSureOgren falls back to 30
        /// minutes.
        /// </summary>
        public static frFirma Firma = null;
        public static int BekoK = 0;
        public static int BekodKdv = 10;
        public static int BekoKdv1;
        public static int BekoKdv20;
        public static bool GirisHata = false;
        public static List<Doldur> DoldurList = new List<Doldur>();
        public static List<BekoBilgi> BekoKisim = new List<BekoBilgi>();
        public static bool CariEklendi = false;
        public static decimal ParaUstuAlinan = 0;

        public static string catalog = "";
        public static string datasource = "";
        public static string userId = "";
        public static string pass = "";
        public static string Md5;
        public static string InitialCatalog;
        /// <summary>
        /// SqlAnaPc counts the dots in this value; if it is null, SqlAnaPc returns false.
        /// </summary>
        public static string DataSource;
        public static string UserID;
        public static string Password;
        public static bool IntegratedSecurity;
        public static string DataConnection;
        public static string SecilenCariAdi;
        public static int SaticiId = 0;
        public static bool IadeOnayAlındı = false;
        public static int AktifKullaniciId;
        public static int GridSecilenId;
        public static string EkranBoyutu = "";
        public static string PcAdi;
        public static string LocalIp;
        public static decimal AlinanPara;

        public class Doldur
        {
            /// <summary>
            /// Every new Doldur starts with an empty frFisDetay, while Ilaveler stays null until it
            /// is assigned.
            /// </summary>
            public Doldur()
            {
                FisDetay = new frFisDetay();
            }

            public int sira { get; set; }
            public int Id { get; set; }
            public int UrunId { get; set; }
            public string UrunAd { get; set; }
            public decimal Miktar { get; set; }
            public decimal Fiyat { get; set; }
            public decimal Fiyat2Tutar { get; set; }
            public decimal Tutar { get; set; }
            public decimal IlaveliTutar { get; set; }
            public string MiktarStr { get; set; }
            public string BarkodNo { get; set; }
            public frUrun _Urun { get; set; }
            public bool Odendi { get; set; }
            public DateTime OdendiTarih { get; set; }
            public bool Yazdirildi { get; set; }
            public DateTime YazdirildiTarih { get; set; }
            public frFisDetay FisDetay { get; set; }
            public List<frFisDetayIlave> Ilaveler { get; set; }
        }

        public class BekoBilgi
        {
            public int Kisim { get; set; }
            public int Kdv { get; set; }
            public decimal KisimLimit { get; set; }
        }
    }

}
