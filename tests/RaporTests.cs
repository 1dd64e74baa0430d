/*
 * Builds a day of receipts for a fresh cashier and checks the Z report and other report queries
 * against them. The local Fis helper stamps Tarih and AcilisTarih with the same moment so tests
 * can place receipts at exact times. Odeme books a payment under the receipt's own account.
 * GunlukZRaporu covers the receipt kinds the report splits, TarihAraligininUclari probes the edges
 * of a day range, and DigerRaporlar writes some rows with plain SQL before reading them back.
 */
using System;
using System.Linq;
using Dapper;
using Lib;
using Xunit;

namespace Tests
{
    public class RaporTests
    {
        public RaporTests() { Ortam.Hazirla(); }

        private static dbHelper Db => Ortam.Db;

        private static frFis Fis(int tip, int kasiyer, int cari = 0, int masa = 0, DateTime? tarih = null)
        {
            var f = new frFis { Tip = tip, KullaniciId = kasiyer, CariId = cari, MasaId = masa, Tarih = tarih ?? DateTime.Now, AcilisTarih = tarih ?? DateTime.Now };
            f.Id = Ekle.Fis(Db.con(), f);
            return f;
        }

        private static void Odeme(frFis fis, decimal tutar, int tip)
        {
            Ekle.Odeme(Db.con(), new frOdeme { FisId = fis.Id, CariId = fis.CariId, Tutar = tutar, OdemeTipiId = tip });
        }

        [Fact]
        public void GunlukZRaporu()
        {
            Ayar.RestoranModu = true;
            // A new cashier keeps the report, which filters by user, to the receipts made here.
            int k = Ekle.Kullanici(Db.con(), 0, "Kasiyer Z", "z1", true, 0, "", 1);
            int cari = Ekle.Cari(Db.con(), 0, "Z Müşteri", 1, "", "", "", "", "", "", "", "", "");
            int urun = Ortam.Urun("Döner", 50);
            int masa = Ekle.Masa(Db.con(), 0, "Z1", 1, 0, "");

            var perakende = Fis(1, k);
            Ortam.Satir(perakende, urun, 2, 50);
            // 2 × 50 = 100 gross with 10 off, then 50 paid by type 1 and 40 by type 2, which the
            // report gives as cash and card.
            Ortam.Satir(perakende, -1, 1, -10);
            Odeme(perakende, 50, 1);
            Odeme(perakende, 40, 2);
            var hesaba = Fis(1, k, cari);
            Ortam.Satir(hesaba, urun, 1, 70);
            var tahsilat = Fis(6, k, cari);
            Ortam.Satir(tahsilat, 0, 1, 30);
            Odeme(tahsilat, 30, 1);
            Ortam.Satir(Fis(5, k), 0, 1, 25);
            Ortam.Satir(Fis(7, k), urun, 1, 15);
            var kapali = Fis(16, k, 0, masa);
            Ortam.Satir(kapali, urun, 1, 80);
            // The treat line is marked Ikram through SQL, so the closed table reports 80 and lists
            // the 20 apart as Ikram.
            int ikram = Ortam.Satir(kapali, urun, 1, 20);
            Db.con().Execute("update frFisDetay set Ikram=1 where Id=@Id", new { Id = ikram });
            Odeme(kapali, 80, 1);
            Ekle.FisKapat(Db.con(), kapali);
            // This table receipt is never closed, so it counts as the one open table at 45.
            var acik = new frFis { Tip = 16, KullaniciId = k, MasaId = masa, AcilisTarih = DateTime.Now };
            acik.Id = Ekle.Fis(Db.con(), acik);
            Ortam.Satir(acik, urun, 1, 45);
            var paket = Fis(17, k);
            Ortam.Satir(paket, urun, 1, 60);
            Odeme(paket, 60, 2);

            var r = Bilgi.ZRapor(Db.con(), true, Tarih.GunBasi(DateTime.Today), Tarih.GunSonu(DateTime.Today), k, false);
            // With the register filter, no table receipt here went through the register.
            var yazarkasa = Bilgi.ZRapor(Db.con(), true, Tarih.GunBasi(DateTime.Today), Tarih.GunSonu(DateTime.Today), k, true);
            Ayar.RestoranModu = false;
            Assert.Equal(0m, yazarkasa.Ikram);

            // The cash total 160 is the type 1 payments 50 + 30 + 80, and the card total 100 is 40
            // + 60. The till is 160 + 100 − 25 expense − 15 return = 220.
            Assert.Equal(new decimal[] { 1, 100, 10, 50, 40, 2, 130, 30, 60, 1, 80, 1, 45, 20, 80, 25, 15, 160, 100, 220 },
                new decimal[] { r.ToplamPerakendeSatisAdet, r.ToplamPerakendeSatisTutar, r.PerakendeIskonto, r.PerakendeNakitOdeme, r.PerakendeKrediKartiOdeme, r.ToplamCariSatisAdet, r.ToplamCariSatisTutar, r.CariNakitOdeme, r.CariKrediKartiOdeme, r.MasaAdetKapali, r.MasaTutarKapali, r.MasaAdetAcik, r.MasaTutarAcik, r.Ikram, r.MasaNakit, r.Masraf, r.IadeToplam, r.NakitToplam, r.KKToplam, r.Kasa });

            var kasa = Liste.Kasa(Db.con(), Tarih.GunBasi(DateTime.Today), Tarih.GunSonu(DateTime.Today));
            Assert.Contains(kasa, s => s.FisId == paket.Id && s.Tutar == 60m && s.OdemeTipi == 2);
            var gruplar = Liste.UrunSatisGroup(Db.con(), DateTime.Today, DateTime.Today, k, false);
            Assert.Equal(new[] { 1m, 2m, 1m, 1m, 1m }, gruplar.OrderBy(g => g.SatisFiyat).Select(g => g.Miktar));
        }

        [Fact]
        public void TarihAraligininUclari()
        {
            int k = Ekle.Kullanici(Db.con(), 0, "Kasiyer G", "g1", true, 0, "", 1);
            int urun = Ortam.Urun("Gözleme", 10);
            var gun = new DateTime(2021, 3, 4);
            // Receipts at the day's first and last second fall inside GunBasi..GunSonu, while the
            // next midnight and the second before fall outside, giving 2 receipts and 20.
            foreach (var t in new[] { gun, gun.AddSeconds(86399), gun.AddDays(1), gun.AddSeconds(-1) })
                Ortam.Satir(Fis(1, k, 0, 0, t), urun, 1, 10);

            var r = Bilgi.ZRapor(Db.con(), true, Tarih.GunBasi(gun), Tarih.GunSonu(gun), k, false);
            Assert.Equal(2, r.ToplamPerakendeSatisAdet);
            Assert.Equal(20m, r.ToplamPerakendeSatisTutar);
            var mobil = Liste.UrunSatisMobil(Db.con(), Tarih.GunBasi(gun), Tarih.GunSonu(gun));
            Assert.Equal(2m, mobil.Single(m => m.UrunAd == "Gözleme").Miktar);
            // With the bare date at both ends and the register filter on, no retail receipt is
            // counted.
            Assert.Equal(0, Bilgi.ZRapor(Db.con(), true, gun, gun, k, true).ToplamPerakendeSatisAdet);
        }

        [Fact]
        public void DigerRaporlar()
        {
            // Sellers leave out user 1, so a first user is made before the seller.
            Ekle.Kullanici(Db.con(), 0, "Yönetici", "y1", true, 0, "", 1);
            int satici = Ekle.Kullanici(Db.con(), 0, "Satıcı", "s1", true, 5, "", 1);
            int urun = Ortam.Urun("Gömlek", 200);
            var fis = Fis(1, satici);
            Ekle.FisDetay(Db.con(), new frFisDetay { FisId = fis.Id, UrunId = urun, Miktar = 2, Fiyat = 200, SaticiId = satici }, fis);
            // The range ends a minute after now so the line just added falls inside; 2 × 200 =
            // 400.
            Assert.Equal(400m, Liste.BonusFaizi(Db.con(), DateTime.Today, DateTime.Now.AddMinutes(1), satici).Single().Tutar);
            Assert.Contains(Liste.Satici(Db.con()), s => s.Id == satici);

            // The log row is written through SQL, and the list joins the product and user names
            // onto it.
            Db.con().Execute("insert into frSatisLog (KullaniciId, UrunId, Tarih, Aciklama, EskiMiktar, YeniMiktar) values (@satici, @urun, @Tarih, @Aciklama, 2, 1)",
                new { satici, urun, Tarih = new DateTime(2024, 1, 2, 10, 0, 0), Aciklama = "Miktar" });
            Assert.Contains(Liste.SatisLog(Db.con()), s => s.Urun == "Gömlek" && s.Kullanici == "Satıcı" && s.YeniMiktar == 1);

            Db.con().Execute("insert into frGorev (FirmaId, Ad) values (@FirmaId, @Ad)", new { FirmaId = 77, Ad = "Sayım yap" });
            Assert.Equal("Sayım yap", Liste.Gorev(Db.con(), 77).Single().Ad);

            int cari = Ekle.Cari(Db.con(), 0, "Arayan", 1, "02125550000", "", "Beşiktaş", "", "", "", "", "", "");
            // The call log is matched to the account by phone number, and its Saat is five
            // characters long.
            Assert.True(Ekle.CallerIdLog(Db.con(), "02125550000") > 0);
            var arama = Liste.CallerIdLog(Db.con()).First(c => c.Telefon == "02125550000");
            Assert.Equal("Arayan", arama.CariAd);
            Assert.Equal(5, arama.Saat.Length);

            Ekle.MgDegerlendir(Db.con(), new mnDegerlendir { Tarih = new DateTime(2024, 5, 6, 9, 5, 0), Isim = "Ece", Aciklama = "Güzel" });
            // A time of 9:05 comes back as "09:05", zero-padded.
            Assert.Equal("09:05", Liste.mgDegrerlendir(Db.con()).Single(m => m.Isim == "Ece").Saat);
        }
    }
}
