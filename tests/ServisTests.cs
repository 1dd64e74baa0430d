using System;
using Lib;
using Servis;
using Xunit;

namespace Tests
{
    public class ServisTests
    {
        private readonly int kullanici;

        public ServisTests()
        {
            Ortam.Hazirla();
            Ortam.Yerlesim();
            kullanici = Ekle.Kullanici(new dbHelper().con(), 0, "Ayşe", "1234", true, 0, "", 0);
        }

        private int AcikMasa(string ad, out frFis fis)
        {
            int masa = Ekle.Masa(new dbHelper().con(), 0, ad, 1, 0, "");
            fis = new frFis { Tip = 16, MasaId = masa, KullaniciId = kullanici, AcilisTarih = DateTime.Now };
            fis.Id = Ekle.Fis(new dbHelper().con(), fis);
            return masa;
        }

        private int Satir(frFis fis, int urun, decimal miktar, decimal yazdirilan)
        {
            int id = Ekle.FisDetay(new dbHelper().con(), new frFisDetay { FisId = fis.Id, UrunId = urun, Miktar = miktar, Fiyat = 100, YazdirmaServisi = true, KullaniciId = kullanici }, fis);
            Genel.Sorgu(new dbHelper().con(), $"update frFisDetay set YazdirildiMiktar={yazdirilan} where Id={id}");
            return id;
        }

        private static int Yazici(string yol)
        {
            int id = Ekle.Yazici(new dbHelper().con(), 0, "Mutfak", true, "");
            Reg.KaydetYazici(id.ToString(), yol == null ? "" : yol + id);
            return id;
        }

        [Fact]
        public void BirTurAdisyonuVeMutfakFisiniBasar()
        {
            int yazici = Yazici("Mutfak");
            string adisyon = "Adisyon" + yazici;
            Reg.KaydetYazici("Adisyon", adisyon);
            int urun = Ortam.Urun("Köfte", 100, yazici);
            int masa = AcikMasa("Bahçe 1", out frFis fis);
            int satir = Satir(fis, urun, 5, 2);
            int istek = Ekle.Fis(new dbHelper().con(), new frFis { Tip = 18, MasaId = masa });

            var form = new frmServis();
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            Assert.True(form.YazdirmaServisi());

            string fisMetni = Ortam.Yazilan(adisyon);
            Assert.Contains("Masa: Bahçe 1", fisMetni);
            Assert.Contains("Köfte  5 x 100.00 = 500.00", fisMetni);
            Assert.Contains("Toplam: 500.00", fisMetni);
            string mutfak = Ortam.Yazilan("Mutfak" + yazici);
            Assert.Contains("Köfte  3 x 100.00 = 300.00", mutfak);
            Assert.Contains("Garson: Ayşe", mutfak);
            Assert.NotEqual(DateTime.MinValue, Bilgi.Fis(new dbHelper().con(), istek, false, false).Tarih);
            Assert.Equal(5m, Bilgi.FisDetay(new dbHelper().con(), satir).YazdirildiMiktar);

            // The next pass finds nothing left to print.
            form.YazdirmaServisi();
            Assert.Equal("", Ortam.Yazilan(adisyon));
            Assert.Equal("", Ortam.Yazilan("Mutfak" + yazici));
        }

        [Fact]
        public void YoluOlmayanYaziciyaBasilmaz()
        {
            int yazici = Yazici(null);
            int urun = Ortam.Urun("Pilav", 100, yazici);
            AcikMasa("Bahçe 2", out frFis fis);
            int satir = Satir(fis, urun, 2, 0);

            var form = new frmServis();
            Assert.NotEqual(IntPtr.Zero, form.Handle);
            form.YazdirmaServisi();

            Assert.Equal(0m, Bilgi.FisDetay(new dbHelper().con(), satir).YazdirildiMiktar);
        }

        [Fact]
        public void MasaMutfakAyniUrunuBirlestirir()
        {
            Global.AktifKullanici = new frKullanici { Id = kullanici, Ad = "Ayşe" };
            int yazici = Yazici("Izgara");
            int urun = Ortam.Urun("Şiş", 100, yazici);
            int masa = AcikMasa("Bahçe 3", out frFis fis);
            int a = Satir(fis, urun, 2, 0);
            int b = Satir(fis, urun, 3, 2);
            int ilaveli = Satir(fis, urun, 1, 0);
            Ekle.FisDetayIlave(new dbHelper().con(), new frFisDetayIlave { FisId = fis.Id, FisDetayId = ilaveli, IlaveId = Ekle.Ilave(new dbHelper().con(), new frIlave { UrunId = urun, Ad = "Acılı", Fiyat = 5 }), Fiyat = 5 });

            Assert.True(frmServis.MasaMutfak(Bilgi.Masa(new dbHelper().con(), masa)));

            string mutfak = Ortam.Yazilan("Izgara" + yazici);
            Assert.Contains("Şiş  3 x 100.00 = 300.00", mutfak);
            Assert.Contains("Şiş  1 x 100.00 = 100.00", mutfak);
            Assert.Contains("  + Acılı", mutfak);
            Assert.Equal(3m, Bilgi.FisDetay(new dbHelper().con(), b).YazdirildiMiktar);
            Assert.Equal(2m, Bilgi.FisDetay(new dbHelper().con(), a).YazdirildiMiktar);
        }
    }
}
