/*
 * Checks the shared helpers: SQL literal formatting, date snapping and parsing, number checks, the
 * barcode check digit, word casing, interval and licence messages, machine identity, and how the
 * active web user is found. The last test builds HttpContext objects by hand, with a session and
 * cookies, and swaps HttpContext.Current between them to follow the lookup order.
 */
using System;
using System.IO;
using System.Net;
using System.Web;
using System.Web.SessionState;
using Lib;
using Xunit;

namespace Tests
{
    public class YardimciTests
    {
        [Fact]
        public void BicimlerVeTarihler()
        {
            Assert.Equal("12.5", Format.Fyt(12.5m));
            // Dec keeps five decimals, so 0.123456 rounds up to 0.12346.
            Assert.Equal("0.12346", Format.Dec(0.123456m));
            // Str trims the text, drops the single quote inside it and wraps the result as an
            // N'...' literal; null gives an empty literal.
            Assert.Equal("N'Ali Veli'", Format.Str(" Ali' Veli "));
            Assert.Equal("N''", Format.Str(null));
            Assert.Equal("'2020.01.31 14:05:00'", Format.Trh(new DateTime(2020, 1, 31, 14, 5, 0), true));
            Assert.Equal("'2020.01.31'", Format.Trh(new DateTime(2020, 1, 31, 14, 5, 0), false));
            Assert.Equal("NULL", Format.Trh(DateTime.MinValue, true));
            Assert.Equal("1", Format.Bit(true));
            Assert.Equal(0, Format.StringToInt("x"));
            // GunSonu moves to the last second of the same day; HaftaBasi moves a Sunday back to
            // the Monday of its week and keeps the time of day.
            Assert.Equal(new DateTime(2024, 5, 6, 23, 59, 59), Tarih.GunSonu(new DateTime(2024, 5, 6, 10, 0, 0)));
            Assert.Equal(new DateTime(2024, 5, 6, 10, 0, 0), Tarih.HaftaBasi(new DateTime(2024, 5, 12, 10, 0, 0)));
            // TarihToparla reads day.month.year and drops the time; text it cannot parse gives
            // today.
            Assert.Equal(new DateTime(2020, 8, 7), Tarih.TarihToparla("07.08.2020 10:30"));
            Assert.Equal(DateTime.Today, Tarih.TarihToparla("bozuk"));
        }

        [Fact]
        public void SayiKontrolleri()
        {
            // DecimalKontrol refuses zero, 10000000 and non-numbers; the Sifirli variant accepts
            // zero, Decimalle turns a negative into 0, and IntKontrol accepts zero but not -1.
            Assert.False(Genel.DecimalKontrol("0"));
            Assert.True(Genel.DecimalKontrolSifirli("0"));
            Assert.False(Genel.DecimalKontrol("10000000"));
            Assert.False(Genel.DecimalKontrol("abc"));
            Assert.Equal(0m, Genel.Decimalle("-3"));
            Assert.True(Genel.IntKontrol("0"));
            Assert.False(Genel.IntKontrol("-1"));
        }

        [Fact]
        public void BarkodKontrolHanesi()
        {
            // The expected value is the twelve digits plus the EAN-13 check digit: weights 1 and 3
            // from the left give a sum of 89, and 10 − 9 = 1.
            Assert.Equal("4006381333931", Genel.BarkodOlustur("400638133393"));
        }

        [Fact]
        public void MetinVeSureYardimcilari()
        {
            Ayar.IsimlerBuyuk = true;
            // With IsimlerBuyuk on, the text is upper-cased with its Turkish letters kept; with it
            // off, each word is capitalised and the rest lowered.
            Assert.Equal("ÇAY", Genel.KelimeDuzelt("çay"));
            Ayar.IsimlerBuyuk = false;
            Assert.Equal("Sıcak Çay", Genel.KelimeDuzelt("sıcak ÇAY"));

            Global.Firma = new frFirma { AktarimAraligiDakika = 10 };
            // Ten minutes gives 600000 ms, but 90 minutes gives only 1800000 ms, which is thirty
            // minutes.
            Assert.Equal(600000, Genel.MobilSureOgren());
            Global.Firma = new frFirma { AktarimAraligiDakika = 90 };
            Assert.Equal(1800000, Genel.MobilSureOgren());
            Global.Firma = null;

            var simdi = new DateTime(2026, 1, 1, 12, 0, 0);
            // The message counts the remaining days and hours; with no time left it says the
            // licence has expired.
            Assert.Contains("3 gün 2 saat", Genel.LisansDoluyorMesajiOlustur(simdi.AddDays(3).AddHours(2), simdi));
            Assert.Contains("Lisans süresi doldu", Genel.LisansDoluyorMesajiOlustur(simdi, simdi));
            Assert.Equal(DateTime.Today >= new DateTime(2026, 3, 13), Genel.SaatKontrol());
        }

        [Fact]
        public void MakineBilgileri()
        {
            Ortam.Hazirla();
            Assert.NotEqual("", Genel.GetCDiskSerial());
            Assert.NotEqual("", Genel.GetBiosSerial());
            Assert.NotEqual("", Genel.GetAnakartSeri());
            // For this input the result is the fifth to seventh characters, then the disk serial,
            // then the last three characters.
            Assert.Equal("ABC" + Genel.GetCDiskSerial() + "DEF", Genel.GetFirmaKod("XXXXABCDEF"));
            Assert.Equal(Dns.GetHostName(), Genel.GetPcAdi());
            Assert.Equal(Dns.GetHostName(), Genel.BilgisayarAdiOgren());
            Assert.True(IPAddress.TryParse(Genel.GetLocalIp(), out _));
            Assert.Matches("^[0-9A-F]*$", Genel.GetMacAdres() ?? "");
            Assert.Matches("^[1-9][0-9]*x[1-9][0-9]*$", Genel.EkranHelper.EkranBoyutuOgren());
        }

        /// <summary>
        /// Builds a request with the given query string and an optional AktifKullaniciId cookie,
        /// and attaches an empty in-process session so that Session can be used.
        /// </summary>
        private static HttpContext Istek(string sorgu, string cerez)
        {
            // The web host's part: the application's paths that System.Web reads its settings by.
            foreach (var ad in new[] { ".appPath", ".hostingInstallDir" }) AppDomain.CurrentDomain.SetData(ad, AppDomain.CurrentDomain.BaseDirectory);
            foreach (var ad in new[] { ".appVPath", ".hostingVirtualPath" }) AppDomain.CurrentDomain.SetData(ad, "/");
            AppDomain.CurrentDomain.SetData(".appId", "pos");
            var istek = new HttpRequest("", "http://localhost/satis", sorgu);
            if (cerez != null) istek.Cookies.Add(new HttpCookie("AktifKullaniciId", cerez));
            // Cookies that the code sets go into Response.Cookies, and the test reads the tokens
            // from there.
            var baglam = new HttpContext(istek, new HttpResponse(new StringWriter()));
            SessionStateUtility.AddHttpSessionStateToContext(baglam, new HttpSessionStateContainer("s1", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            return baglam;
        }

        [Fact]
        public void WebKullanicisiSiraIleBulunur()
        {
            // The session's user goes to the client only as the server's token.
            HttpContext.Current = Istek("AktifKullaniciId=7", "9");
            HttpContext.Current.Session["AktifKullaniciId"] = 5;
            Assert.Equal(5, Genel.OgrenAktifKullanici());
            string jeton5 = HttpContext.Current.Response.Cookies["AktifKullaniciId"].Value;
            HttpContext.Current = Istek("", null);
            HttpContext.Current.Session["AktifKullaniciId"] = 8;
            Genel.OgrenAktifKullanici();
            string jeton8 = HttpContext.Current.Response.Cookies["AktifKullaniciId"].Value;

            // A token in the query string wins over a token in the cookie and is written back into
            // the session.
            HttpContext.Current = Istek("AktifKullaniciId=" + jeton5, jeton8);
            Assert.Equal(5, Genel.OgrenAktifKullanici());
            Assert.Equal(5, HttpContext.Current.Session["AktifKullaniciId"]);

            HttpContext.Current = Istek("", jeton8);
            Assert.Equal(8, Genel.OgrenAktifKullanici());
            Assert.Equal(8, HttpContext.Current.Session["AktifKullaniciId"]);

            // A bare id in the query string or the cookie names no one.
            HttpContext.Current = Istek("AktifKullaniciId=7", null);
            Assert.Equal(0, Genel.OgrenAktifKullanici());
            HttpContext.Current = Istek("", "9");
            Assert.Equal(0, Genel.OgrenAktifKullanici());
            HttpContext.Current = Istek("", null);
            Assert.Equal(0, Genel.OgrenAktifKullanici());
            // Cleared so that later tests start with no request.
            HttpContext.Current = null;
        }
    }
}
