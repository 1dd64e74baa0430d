/*
 * Checks the clients for outside services: WhatsApp messages, e-invoice login, Maxijet delivery
 * orders and the Pavo payment terminal. Each request a client sends is read back as JSON with
 * Ortam.Gelenler(name).Last, so the asserts check both the client's return text and what actually
 * went out. Settings are stored with Ortam.Ayarla and receipts built with Ortam.Fis and
 * Ortam.Satir before the client is called. Failures come back as text starting "HATA : " or "Hata
 * : " rather than as exceptions, except for the login.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Lib;
using Xunit;

namespace Tests
{
    public class EntegrasyonTests
    {
        public EntegrasyonTests() { Ortam.Hazirla(); }

        [Fact]
        public async Task WhatsAppMesaji()
        {
            // The number goes out with +90 in front and the message trimmed, as the recorded
            // request shows.
            string cevap = await WhatsApp.Gonder("5321234567", "  Siparişiniz yola çıktı  ");
            Assert.Contains("\"status\":\"success\"", cevap.Replace(" ", ""));
            var mesaj = Ortam.Gelenler("whatsapp").Last;
            Assert.Equal("+905321234567", (string)mesaj["contacts"]);
            Assert.Equal("Siparişiniz yola çıktı", (string)mesaj["message"]);
            // A too short number and a null message both return error text rather than throwing.
            Assert.StartsWith("HATA : ", await WhatsApp.Gonder("12", "Merhaba"));
            Assert.StartsWith("HATA : ", await WhatsApp.Gonder("5321234567", null));
        }

        [Fact]
        public void EFaturaGirisi()
        {
            string jeton = HizliBil.TokenAl();
            // TokenAl reports failure as text starting "Hata ", so the token itself is the
            // assertion message.
            Assert.False(string.IsNullOrEmpty(jeton) || jeton.StartsWith("Hata "), jeton);
            Assert.NotEmpty(HizliBil.KullaniciAdiSifreAl().password);
            // Wrong credentials throw a plain Exception whose message starts "Login hatası".
            Assert.StartsWith("Login hatası", Assert.Throws<Exception>(() => HizliBil.Login("yanlis", "yanlis")).Message);
        }

        [Fact]
        public void PaketSiparisi()
        {
            Ortam.Ayarla("MaxijetKullaniciAdi", "magaza");
            Ortam.Ayarla("MaxijetSifre", "gizli");
            Ortam.Ayarla("MaxijetStoreId", "12");
            int cari = Ekle.Cari(Ortam.Db.con(), 0, "Selin Ak", 1, "05441112233", "", "Moda Cad. 5", "", "", "", "", "", "");
            var fis = Ortam.Fis(17, 0, cari);
            Ortam.Satir(fis, Ortam.Urun("Lahmacun", 75), 2, 75);
            // The receipt is reloaded from the database so it carries the row added above.
            fis = Bilgi.Fis(Ortam.Db.con(), fis.Id);

            // Payment type 1 sends CASH and type 2 CREDIT_CARD; price is 2 × 75 = 150 and storeId
            // the setting "12" as a number.
            Assert.StartsWith("Sipariş alındı", Maxijet.SiparisGonder(fis, 1));
            var nakit = Ortam.Gelenler("maxijet").Last;
            Assert.Equal("CASH", (string)nakit["paymentType"]);
            Assert.Equal(150m, (decimal)nakit["price"]);
            Assert.Equal("Selin Ak", (string)nakit["customerFirstName"]);
            Assert.Equal("Moda Cad. 5", (string)nakit["deliveryAddress1"]);
            Assert.Equal(12, (int)nakit["storeId"]);

            Assert.StartsWith("Sipariş alındı", Maxijet.SiparisGonder(fis, 2));
            Assert.Equal("CREDIT_CARD", (string)Ortam.Gelenler("maxijet").Last["paymentType"]);

            // Without a customer the order is not sent and the text "Cari bulunamadı" comes back.
            fis.CariId = 0;
            Assert.Equal("Cari bulunamadı", Maxijet.SiparisGonder(fis, 1));
        }

        [Fact]
        public void OdemeTerminali()
        {
            Ortam.Ayarla("PavoIp", "127.0.0.1:8089");
            Ortam.Ayarla("PavoSeriNo", "PAV0000001");
            // Pair succeeds while the serial matches; Sat with receipt id 0 is refused before any
            // request.
            Assert.Equal("OK", Pavo.Pair());
            Assert.Equal("Fis Id Hatalı", Pavo.Sat(Ortam.Db.con(), 0, "", "", "", ""));

            var fis = Ortam.Fis(1, 1);
            int yemek = Ekle.Urun(Ortam.Db.con(), new frUrun { Ad = "Kayseri \"Ev\" Mantısı", KategoriId = Bilgi.Urun(Ortam.Db.con(), Ortam.Urun("x")).KategoriId, KdvOrani = 10 });
            int icecek = Ekle.Urun(Ortam.Db.con(), new frUrun { Ad = "Gazoz", KategoriId = Bilgi.Urun(Ortam.Db.con(), yemek).KategoriId, KdvOrani = 20 });
            Ortam.Satir(fis, yemek, 2, 40);
            Ortam.Satir(fis, icecek, 1, 30);
            // Product -1 at -10 is the discount: gross 2 × 40 + 30 = 110, total 110 − 10 = 100,
            // price effect 10.
            Ortam.Satir(fis, -1, 1, -10);
            // The two payments of 50 with types 1 and 2 go out as Mediator 1 and 2.
            Ekle.Odeme(Ortam.Db.con(), new frOdeme { FisId = fis.Id, Tutar = 50, OdemeTipiId = 1 });
            Ekle.Odeme(Ortam.Db.con(), new frOdeme { FisId = fis.Id, Tutar = 50, OdemeTipiId = 2 });

            // The terminal answers once the card is read, here after 6 seconds.
            Ortam.Kaydet("ariza", new { Yol = "/CompleteSale", Bekle = 6 });
            // Quotes and an apostrophe in the customer name must arrive unchanged.
            string cevap = Pavo.Sat(Ortam.Db.con(), fis.Id, "", "Kafe \"Köşe\" O'Neil", "", "");
            Assert.Contains("InvoiceNo", cevap);
            var satis = Ortam.Gelenler("pavo").Last["Sale"];
            Assert.Equal("Kafe \"Köşe\" O'Neil", (string)satis["CustomerParty"]["FirstName"]);
            Assert.Equal((110m, 100m, 10m), ((decimal)satis["GrossPrice"], (decimal)satis["TotalPrice"], (decimal)satis["PriceEffect"]["Amount"]));
            // The VAT rates 10 and 20 go out as KDV10 and KDV20; names are sorted because item
            // order isn't fixed.
            Assert.Equal(new[] { "Gazoz KDV20", "Kayseri \"Ev\" Mantısı KDV10" }, satis["AddedSaleItems"].Select(k => k["Name"] + " " + k["TaxGroupCode"]).OrderBy(a => a));
            Assert.Equal(new[] { 1, 2 }, satis["PaymentInformations"].Select(o => (int)o["Mediator"]));

            // After the serial changes, Pair and Sat both fail and no further request reaches the
            // terminal.
            int once = Ortam.Gelenler("pavo").Count;
            Ortam.Ayarla("PavoSeriNo", "BASKA-SERI");
            Assert.StartsWith("Hata : Seri numarası eşleşmedi", Pavo.Pair());
            Assert.Equal("Hata : PAVO ile bağlantı kurulamadı!", Pavo.Sat(Ortam.Db.con(), fis.Id, "", "", "", ""));
            Assert.Equal(once, Ortam.Gelenler("pavo").Count);
        }
    }
}
