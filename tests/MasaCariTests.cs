/*
 * Exercises salons, tables and customer accounts: creating and updating them, reading them back,
 * listing them with their open receipt or balance, and switching them passive, active and deleted.
 * The Ayar flags read here are static, so each is set just before the call that reads it and
 * cleared right after.
 */
using System;
using System.Linq;
using Lib;
using Xunit;

namespace Tests
{
    public class MasaCariTests
    {
        public MasaCariTests() { Ortam.Hazirla(); Ayar.RestoranModu = false; }

        private static dbHelper Db => Ortam.Db;

        [Fact]
        public void SalonVeMasalar()
        {
            int salon = Ekle.Salon(Db.con(), 0, "Teras", 0);
            Assert.Equal(salon, Bilgi.SalonBul(Db.con(), "Teras").Id);
            int bos = Ekle.Masa(Db.con(), 0, "T1", 1, salon, "");
            int dolu = Ekle.Masa(Db.con(), 0, "T2", 2, salon, "Doğum günü");
            // Opened 95.5 minutes back, the receipt lists as "95 dk". Even with the seconds the
            // test takes, the minutes are cut to whole numbers, not rounded up.
            var fis = new frFis { Tip = 16, MasaId = dolu, AcilisTarih = DateTime.Now.AddMinutes(-95.5) };
            fis.Id = Ekle.Fis(Db.con(), fis);
            Ortam.Satir(fis, Ortam.Urun("Kola"), 2, 30);

            Ayar.MasaGecenZamanGoster = true;
            var masalar = Liste.Masa(Db.con(), salon);
            Ayar.MasaGecenZamanGoster = false;
            // An empty table still carries a MasaFisi, with Id 0.
            Assert.Equal(0, masalar.Single(m => m.Id == bos).MasaFisi.Id);
            var m2 = masalar.Single(m => m.Id == dolu);
            // In Liste.Masa, the table's note shows as Ad, while Bilgi.MasaFissiz still gives the
            // name T2.
            Assert.Equal("Doğum günü", m2.Ad);
            Assert.Equal(fis.Id, m2.MasaFisi.Id);
            // 2 × 30 = 60, with nothing paid.
            Assert.Equal(60m, m2.MasaFisi.KalanTutar);
            Assert.Equal("95 dk", m2.GecenZaman);
            Assert.Equal(fis.Id, Bilgi.Masa(Db.con(), dolu).MasaFisi.Id);
            Assert.Equal("T2", Bilgi.MasaFissiz(Db.con(), dolu).Ad);

            Ekle.MasaPasif(Db.con(), bos);
            Assert.DoesNotContain(Liste.Masa(Db.con(), salon), m => m.Id == bos);
            Ekle.SalonPasif(Db.con(), salon);
            Assert.DoesNotContain(Liste.Salon(Db.con()), s => s.Id == salon);
            Ekle.SalonAktif(Db.con(), salon);
            Assert.Equal("Teras", Bilgi.Salon(Db.con(), salon).Ad);
            Sil.Salon(Db.con(), salon);
            Assert.Null(Bilgi.Salon(Db.con(), salon));
        }

        [Fact]
        public void CariVeEkstre()
        {
            int cari = Ekle.Cari(Db.con(), 0, "Veli Kaya", 1, "05321112233", "", "Kadıköy", "", "", "", "", "", "");
            Assert.Equal(cari, Ekle.Cari(Db.con(), cari, "Veli Kaya", 1, "05321112233", "02160000000", "Moda", "Ali Kaya", "Kadıköy VD", "1234567890", "İstanbul", "Kadıköy", "Back"));
            var c = Bilgi.Cari(Db.con(), cari);
            Assert.Equal(("Moda", "02160000000", "Ali Kaya", "Kadıköy VD", "1234567890", "İstanbul", "Kadıköy"), (c.Adres, c.Tel1, c.Yetkili, c.VDaire, c.VNo, c.Il, c.Ilce));
            Assert.Equal(cari, Bilgi.CariTel(Db.con(), "05321112233").Id);
            Assert.Equal(cari, Liste.CariAra(Db.con(), "Veli Kaya").Single().Id);

            var satis = Ortam.Fis(1, 0, cari);
            Ortam.Satir(satis, Ortam.Urun("Halı"), 1, 100);
            var tahsilat = Ortam.Fis(6, 0, cari);
            // The line for product 0 at 40 is the collection.
            Ortam.Satir(tahsilat, 0, 1, 40);

            var ekstre = Liste.EkstreCariFis(Db.con(), cari);
            // The statement keeps a running balance: 100 after the sale, then 100 − 40 = 60 after
            // the collection. SafDeger gives each entry's signed amount.
            Assert.Equal(new[] { 100m, 60m }, ekstre.Select(e => e.Hesap));
            Assert.Equal(new[] { -100m, 40m }, ekstre.Select(e => e.SafDeger));
            var bakiye = Liste.Cari(Db.con(), cari).Single();
            Assert.Equal(60m, bakiye.Hesap);
            Ayar.CariBakiyeleriGosterme = true;
            Assert.Equal(cari, Liste.Cari(Db.con(), cari).Single().Id);
            Ayar.CariBakiyeleriGosterme = false;

            Ekle.CariPasif(Db.con(), cari);
            Assert.Empty(Liste.Cari(Db.con(), cari));
            // CariAktif finds the account by name.
            Ekle.CariAktif(Db.con(), "Veli Kaya");
            Assert.Single(Liste.Cari(Db.con(), cari));
            Assert.Equal(1, Sil.Cari(Db.con(), cari));
            Assert.Null(Bilgi.Cari(Db.con(), cari));
        }
    }
}
