/*
 * Drives receipts through the library's add, read, list, close and delete calls against the
 * database Ortam configures, then checks stored totals, payment state, stock and listings. Each
 * test builds its own products and receipts with fresh ids, so lookups by id and Single() see only
 * that test's rows. Ayar.RestoranModu is static and shared between tests: the constructor turns it
 * off, and ReceteliSatisVeFatura turns it on only around the calls that need it.
 */
using System;
using System.Linq;
using Dapper;
using Lib;
using Xunit;

namespace Tests
{
    public class FisTests
    {
        /// <summary>
        /// Hazirla is empty, so calling it only runs Ortam's static constructor, which writes and
        /// loads the SQL settings before any Db.con() call.
        /// </summary>
        public FisTests() { Ortam.Hazirla(); Ayar.RestoranModu = false; }

        private static dbHelper Db => Ortam.Db;

        [Fact]
        public void SatisOdemeVeKapatma()
        {
            int urun = Ortam.Urun("Tost", 50);
            int ilave = Ekle.Ilave(Db.con(), new frIlave { UrunId = urun, Ad = "Kaşar", Fiyat = 5 });
            var fis = Ortam.Fis(1);
            int satir = Ortam.Satir(fis, urun, 2, 50);
            Ekle.FisDetayIlave(Db.con(), new frFisDetayIlave { FisId = fis.Id, FisDetayId = satir, IlaveId = ilave, Fiyat = 5 });
            // Product -1 with a negative price is the discount line; its 10 appears below as
            // IskontoTutar.
            Ortam.Satir(fis, -1, 1, -10);
            Ekle.Odeme(Db.con(), new frOdeme { FisId = fis.Id, Tutar = 95, OdemeTipiId = 1 });
            // The 95 paid equals 2 × 50 plus the 5 extra minus the 10 discount, so KalanTutar
            // below comes to 0.
            Assert.Equal(1, Ekle.FisKapat(Db.con(), fis));

            var okunan = Bilgi.Fis(Db.con(), fis.Id, true, true);
            // Bilgi.Fis keeps the gross line total (100), adds the extra once in IlaveliTutar
            // (105) and keeps the discount apart. Liste.Fis below nets the discount into Tutar:
            // 100 − 10 = 90, and 90 + 5 = 95.
            Assert.Equal(100m, okunan.Tutar);
            Assert.Equal(105m, okunan.IlaveliTutar);
            Assert.Equal(10m, okunan.IskontoTutar);
            Assert.Equal(0m, okunan.KalanTutar);
            Assert.Equal("Kaşar", okunan.Detaylar.Single(d => d.Id == satir).Ilaveler.Single().Ad);
            Assert.True(okunan.Detaylar.All(d => d.Odendi));

            var listede = Liste.Fis(Db.con(), true, DateTime.Today, DateTime.Today, 1, false, true, 0).Single(f => f.Id == fis.Id);
            Assert.Equal(90m, listede.Tutar);
            Assert.Equal(95m, listede.IlaveliTutar);
            // Payment type 1 is reported under Nakit.
            Assert.Equal(95m, listede.Nakit);
            Assert.Equal("Satış Fişi", listede.IslemTipi);
            Assert.Equal(2, Liste.FisDetay(Db.con(), fis.Id, 0, 0, true, false, DateTime.Today, DateTime.Today).Count);
            Assert.Equal(1, Liste.OdemeFisId(Db.con(), fis.Id));
        }

        [Fact]
        public void SilmeVePasifeAlma()
        {
            int urun = Ortam.Urun("Simit", 10);
            var fis = Ortam.Fis(1, 1);
            int satir = Ortam.Satir(fis, urun, 3, 10);
            int cari = Ekle.Cari(Db.con(), 0, "Ödeyen", 1, "", "", "", "", "", "", "", "", "");
            int tip = Ekle.OdemeTipi(Db.con(), 0, "Havale", true);
            int odeme = Ekle.Odeme(Db.con(), new frOdeme { FisId = fis.Id, FisDetayId = satir, Tutar = 30, OdemeTipiId = tip, CariId = cari });
            // Odendi is set by hand so that Sil.Odeme can be seen clearing it.
            Db.con().Execute("update frFisDetay set Odendi=1 where Id=@Id", new { Id = satir });
            var okunan = Liste.Odeme(Db.con(), fis.Id, 0, true, false, DateTime.Today, DateTime.Today, 0, false, 0).Single();
            Assert.Equal(("Havale", "Ödeyen"), (okunan.OdemeTipi, okunan.Cari));

            // OdemePasif only hides the payment from Liste.Odeme. Sil.Odeme can still delete the
            // row afterwards, returns 1, and clears the line's Odendi flag.
            Sil.OdemePasif(Db.con(), odeme);
            Assert.Empty(Liste.Odeme(Db.con(), fis.Id, 0, true, false, DateTime.Today, DateTime.Today, 0, false, 0));
            Assert.Equal(1, Sil.Odeme(Db.con(), odeme));
            Assert.False(Bilgi.FisDetay(Db.con(), satir).Odendi);

            // Selling 3 of a new product from depot 1 leaves its stock at −3.
            Assert.Equal(-3m, Bilgi.UrunStoklu(Db.con(), urun).Stok);
            // After FisPasif, the receipt shows in the deleted list stamped today with the user in
            // its note, and SunucuFis still returns it.
            Sil.FisPasif(Db.con(), fis.Id);
            var silinen = Liste.SilinenFis(Db.con(), DateTime.Today, Tarih.GunSonu(DateTime.Today), 0).Single(f => f.Id == fis.Id);
            Assert.True(silinen.SilinmeTarihi.Date == DateTime.Today && silinen.SilinmeAciklama.Contains("_Kullanici : "));
            Assert.Contains(Liste.SunucuFis(Db.con(), DateTime.Today), f => f.Id == fis.Id);
            // The deleted line's quantity goes back into stock.
            Assert.Equal(0m, Bilgi.UrunStoklu(Db.con(), urun).Stok);

            Assert.Equal(1, Sil.Fis(Db.con(), fis.Id));
            Assert.Null(Bilgi.Fis(Db.con(), fis.Id));
            Assert.Empty(Liste.FisDetay(Db.con(), fis.Id, 0, 0, false, false, DateTime.Today, DateTime.Today));
        }

        [Fact]
        public void SatirSilmeVeHareket()
        {
            int urun = Ortam.Urun("Ayran", 15);
            var fis = Ortam.Fis(1);
            int a = Ortam.Satir(fis, urun, 1, 15);
            int b = Ortam.Satir(fis, urun, 2, 15);
            Ekle.frFisDetayHareket(Db.con(), new frFisDetayHareket { FisDetayId = b, EskiMiktar = 1, YeniMiktar = 2, Kaydedildi = true });
            Assert.Contains(Liste.FisDetayHareket(Db.con(), DateTime.Today), h => h.FisDetayId == b && h.FisId == fis.Id && h.YeniMiktar == 2);

            // With line a passive, this listing returns only b; Sil.FisDetay then removes b
            // outright.
            Sil.FisDetayPasif(Db.con(), a);
            Assert.Single(Liste.FisDetay(Db.con(), fis.Id, 0, 0, true, false, DateTime.Today, DateTime.Today));
            Sil.FisDetay(Db.con(), b, fis);
            Assert.Null(Bilgi.FisDetay(Db.con(), b));
        }

        [Fact]
        public void PaketVeOdemeTipleri()
        {
            // Type 3 is the bonus type, which the lists leave out.
            int tip;
            // Adding continues until the id is above 3, so the new type cannot be the bonus type
            // the lists leave out, and the Contains check can find it.
            do tip = Ekle.OdemeTipi(Db.con(), 0, "Yemek Kartı", true); while (tip <= 3);
            Assert.Equal("Yemek Kartı", Bilgi.OdemeTipi(Db.con(), tip).Ad);
            Assert.Contains(Liste.OdemeTipi(Db.con(), true), o => o.Id == tip);
            Sil.OdemeTipi(Db.con(), tip);
            Assert.DoesNotContain(Liste.OdemeTipiBonussuz(Db.con()), o => o.Id == tip);

            // A fresh courier narrows Liste.Paket, which filters by courier, to this one receipt;
            // with no payment, its KalanTutar is the full 80.
            int kurye = Ekle.Kullanici(Db.con(), 0, "Kurye", "k", true, 0, "", 2);
            var paket = new frFis { Tip = 17, PaketciId = kurye, AcilisTarih = DateTime.Now };
            paket.Id = Ekle.Fis(Db.con(), paket);
            Ortam.Satir(paket, Ortam.Urun("Pide"), 1, 80);
            var p = Liste.Paket(Db.con(), DateTime.Today, DateTime.Today, kurye).Single();
            Assert.Equal(80m, p.KalanTutar);
            Assert.Equal("Paket Satış", p.IslemTipi);
        }

        [Fact]
        public void ReceteliSatisVeFatura()
        {
            Ayar.RestoranModu = true;
            int cay = Ortam.Urun("Demli çay", 15);
            int yaprak = Ortam.Urun("Çay yaprağı");
            Ekle.Recete(Db.con(), new frUrunRecete { UrunId = cay, MalzemeId = yaprak, Miktar = 0.01m });
            var fis = Ortam.Fis(16, 1);
            int satir = Ortam.Satir(fis, cay, 3, 15);
            // Passing the existing Id rewrites line satir from 3 to 4 units. The leaf then shows a
            // single movement of 4 × 0.01 = 0.04, not separate movements of 0.03 and 0.04.
            Ekle.FisDetay(Db.con(), new frFisDetay { Id = satir, FisId = fis.Id, UrunId = cay, Miktar = 4, Fiyat = 15 }, fis);
            Ayar.RestoranModu = false;

            var recete = Liste.UrunHareket(Db.con(), yaprak, 1).Single();
            Assert.Equal(0.04m, recete.Miktar);
            Assert.Equal("Reçete Satış( Demli çay )", recete.IslemTipi);

            Assert.Equal(1, Ekle.FisDetayKaydet(Db.con(), fis));
            Assert.Equal(1, Ekle.FaturaUpdate(Db.con(), fis.Id, "A-1001"));
            Assert.Equal("A-1001", Bilgi.Fis(Db.con(), fis.Id).FaturaNo);
        }
    }
}
