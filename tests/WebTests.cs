/*
 * Drives the server-facing code against a test server. Ortam.Kaydet seeds records that the server
 * answers with, and Ortam.Gelenler returns what the code posted under a given name. Global.Firma
 * supplies the firm that the backup upload and the menu push read, so each test that sets it
 * clears it again. The tests cover firm lookup and version parsing, the daily transfer, backup
 * upload, the QR menu and internet time.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using Dapper;
using Lib;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Tests
{
    public class WebTests
    {
        public WebTests() { Ortam.Hazirla(); }

        [Fact]
        public void SaticiSunucusu()
        {
            Ortam.Kaydet("firma", new { Id = 501, Md5 = "md5-501", Anahtar = "ANH-501", Aktarim = true, AktarimGun = 1, Versiyon = "3.5" });
            Assert.Equal(1, SunucuBilgi.SerBilgiFirmaId(501).AktarimGun);
            Assert.Equal(501, SunucuBilgi.SerBilgiFirmaMd5("md5-501").Id);
            Assert.Equal(501, SunucuBilgi.SerBilgiFirmaAnahtar("ANH-501").Id);
            Assert.Equal(3.5m, SunucuBilgi.SerVersiyon(501));
            // tr-TR uses a comma as its decimal separator, so getting 3.5 here too shows the
            // version is parsed the same under any culture; the finally block restores the
            // culture.
            var kultur = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("tr-TR");
            try { Assert.Equal(3.5m, SunucuBilgi.SerVersiyon(501)); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = kultur; }
            // Unknown firms give null records and a version of 0 instead of throwing.
            Assert.Null(SunucuBilgi.SerBilgiFirmaId(999));
            Assert.Null(SunucuBilgi.SerBilgiFirmaMd5("yok"));
            Assert.Equal(0m, SunucuBilgi.SerVersiyon(999));

            Assert.True(SunucuGenel.Sorgu("KOD-77"));
            Assert.Contains(Ortam.Gelenler("sorgu"), s => (string)s["Kod"] == "KOD-77");

            int yeni = Ekle.LisansOlustur(Ortam.Db.con(), "ANH-LOKAL");
            // The aktarimgun value passed as the text "3" is stored as the integer 3, and the key
            // given at creation is kept.
            Assert.Equal(yeni, SunucuEkle.FirmaUpdate(Ortam.Db.con(), yeni, "Lezzet", "admin", "123", "3", true, "0212", true, false, false));
            var satir = Ortam.Db.con().Query("select firmaadi, aktarimgun, anahtar from frFirma where Id = @yeni", new { yeni }).Single();
            Assert.Equal(("Lezzet", 3, "ANH-LOKAL"), ((string)satir.firmaadi, (int)satir.aktarimgun, (string)satir.anahtar));

            // The licence server refuses every request.
            Assert.Equal(0, Ekle.Lisans("a", "b", "c", "d", "e", "f", "g", "h", "i", "j", "k", "l"));
        }

        [Fact]
        public void GunlukAktarim()
        {
            Ortam.Kaydet("firma", new { Id = 502, Aktarim = true, AktarimGun = 1 });
            Ortam.Kaydet("firma", new { Id = 503, Aktarim = false });
            int cari = Ekle.Cari(Ortam.Db.con(), 0, "Aktarım Carisi", 1, "", "", "", "", "", "", "", "", "");
            var fis = Ortam.Fis(1, 1, cari);
            Ortam.Satir(fis, Ortam.Urun("Aktarım Ürünü", 20), 3, 20);
            // An upload the server refuses leaves the log rows to be sent next time.
            Log.LogYazDb(Ortam.Db.con(), new frLog { Form = "Aktarım", Islem = "Deneme", Exc = "", Detay = "" });
            // Makes the server fail requests made to the transfer path.
            Ortam.Kaydet("ariza", new { Yol = "/Api/Aktarim" });
            Assert.False(TalvaDex.Sunucu.AktarimBaslat(502));
            Assert.Contains(Liste.LogListe(Ortam.Db.con()), l => l.Form == "Aktarım");

            Ayar.RestoranModu = true;
            // The second run succeeds, and the log rows are cleared once they have been sent.
            Assert.True(TalvaDex.Sunucu.AktarimBaslat(502));
            Ayar.RestoranModu = false;

            var model = Ortam.Gelenler("aktarim").Last;
            Assert.Equal(502, (int)model["FirmaId"]);
            var c = model["ListeCari"].Single(x => (int)x["Id"] == cari);
            // The customer's balance comes from its single sale line, 3 × 20 = 60, and its
            // statement holds only that line.
            Assert.Equal(60m, (decimal)c["Hesap"]);
            Assert.Equal(3m, (decimal)c["Ekstre"].Single()["Miktar"]);
            Assert.Contains(model["ListeUrunSatis"], u => (string)u["UrunAd"] == "Aktarım Ürünü");
            Assert.NotEmpty(model["ListeKategori"]);
            Assert.Single(model["ListeZRapor"]);
            Assert.NotNull(model["ListeMasaSatis"]);
            Assert.Empty(Liste.LogListe(Ortam.Db.con()));

            // Firm 503 has transfer turned off, so AktarimBaslat returns true but posts nothing
            // and the count stays the same.
            int once = Ortam.Gelenler("aktarim").Count;
            Assert.True(TalvaDex.Sunucu.AktarimBaslat(503));
            Assert.Equal(once, Ortam.Gelenler("aktarim").Count);
        }

        [Fact]
        public void YedekYukleme()
        {
            // A unique file name keeps runs apart; the archive needs only one empty entry to be
            // uploaded.
            string zip = Path.Combine(Path.GetTempPath(), "yedek" + Guid.NewGuid().ToString("N") + ".zip");
            using (var a = ZipFile.Open(zip, ZipArchiveMode.Create)) a.CreateEntry("posdb.bak");
            // With OtoYedekAl off, the upload is refused with a permissions message.
            Global.Firma = new frFirma { Id = 504, YedekAl = true, OtoYedekAl = false };
            Assert.Equal("Firma İzinlerinde Hata Vardı", Ftp.Bas(zip));
            Global.Firma.OtoYedekAl = true;
            Assert.StartsWith("Yedek alındı", Ftp.Bas(zip));
            var gelen = Ortam.Gelenler("yedek").Last;
            // The server receives the firm Id as text and the archive's exact size in bytes.
            Assert.Equal("504", (string)gelen["FirmaId"]);
            Assert.Equal(new FileInfo(zip).Length, (long)gelen["Boyut"]);
            Global.Firma = null;
            Assert.Equal("Firma Boştu", Ftp.Bas(zip));
        }

        [Fact]
        public void QrMenu()
        {
            Global.Firma = new frFirma { Id = 505, MgId = 0 };
            Assert.Equal("Lütfen ayarlardan menü firma bilgisi girin", Menugez.MenuGuncelle());
            Global.Firma.MgId = 55;
            int kat = Ekle.Kategori(Ortam.Db.con(), 0, "QR Tatlılar", 1);
            int urun = Ekle.Urun(Ortam.Db.con(), new frUrun { Ad = "Künefe", KategoriId = kat, SatisFiyat = 90, Qr = true });
            int bos = Ekle.Kategori(Ortam.Db.con(), 0, "QR'sız", 2);
            // The second save makes this product active but not on the QR menu, so its category is
            // left out because it has no QR product, not because the product is inactive.
            int gizli = Ekle.Urun(Ortam.Db.con(), new frUrun { Ad = "Gizli", KategoriId = bos, SatisFiyat = 5 });
            Ekle.Urun(Ortam.Db.con(), new frUrun { Id = gizli, Ad = "Gizli", KategoriId = bos, SatisFiyat = 5, Aktif = true, Qr = false });
            Ekle.Masa(Ortam.Db.con(), 0, "QR Masa", 1, 0, "");

            Assert.StartsWith("Menü güncellendi", Menugez.MenuGuncelle());
            var menu = Ortam.Gelenler("menu").Last;
            // The menu is posted under MgId 55, not under the firm's own Id 505.
            Assert.Equal(55, (int)menu["FirmaId"]);
            Assert.Equal("posdb", (string)menu["EpDataAdi"]);
            Assert.Contains(menu["ListeKategori"], k => (int)k["EpId"] == kat && (string)k["ListeUrun"].Single()["Ad"] == "Künefe");
            Assert.DoesNotContain(menu["ListeKategori"], k => (int)k["EpId"] == bos);
            Assert.Contains(menu["ListeMasa"], m => (string)m["Masa"] == "QR Masa");

            Ortam.Kaydet("paket", new { Id = 9001, FirmaId = 55 });
            Ortam.Kaydet("paket", new { Id = 9002, FirmaId = 56 });
            // Packages are filtered by the firm's MgId, so only the package seeded for 55 comes
            // back.
            var paketler = Menugez.ListePaket();
            Assert.Contains(paketler, p => p.Id == 9001);
            Assert.DoesNotContain(paketler, p => p.Id == 9002);
            Global.Firma = null;
        }

        [Fact]
        public void InternetSaatiVeAdres()
        {
            var utc = Genel.GetirUtcSaat();
            // GetirUtcSaat returns whole seconds within five seconds of the machine's UTC time,
            // and the date of GetirInternetSaat matches that time plus three hours.
            Assert.Equal(0, utc.Millisecond);
            Assert.True(Math.Abs((DateTime.UtcNow - utc).TotalSeconds) < 5);
            Assert.Equal(utc.AddHours(3).Date, Genel.GetirInternetSaat().Date);
            Assert.True(Math.Abs((DateTime.UtcNow - Genel.NetSaati().ToUniversalTime()).TotalSeconds) < 5);
            // Here the external address comes back as loopback; the test trims any whitespace
            // around it.
            Assert.Equal("127.0.0.1", Genel.ExternalOgren().Trim());
            Assert.True(Genel.InternetVar());
            Assert.Equal(DateTime.UtcNow.ToString("yyyy-MM-dd"), Tarih.OnlineCek());
        }
    }
}
