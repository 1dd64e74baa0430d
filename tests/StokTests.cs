/*
 * Checks how receipt lines change the stored stock of each depot. Each test writes lines through
 * the Ortam helpers, then compares the stored figure, the stock functions, the movement list and a
 * bulk recount. All tests share the database prepared by Ortam.Hazirla and the static RestoranModu
 * flag.
 */
using System;
using System.Linq;
using Dapper;
using Lib;
using Xunit;

namespace Tests
{
    public class StokTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this runs before every one, and a test
        /// that turns RestoranModu on cannot carry it into the next.
        /// </summary>
        public StokTests() { Ortam.Hazirla(); Ayar.RestoranModu = false; }

        private static dbHelper Db => Ortam.Db;

        /// <summary>
        /// Reads the stock column of the product list for one depot; Single throws if the product
        /// is not in that list.
        /// </summary>
        private static decimal Tutulan(int urun, int depo)
        {
            return Liste.UrunlerStok(Db.con(), depo).Single(u => u.Id == urun).Stok;
        }

        [Fact]
        public void FisTipineGoreStokTutulur()
        {
            int depo = Ekle.Depo(Db.con(), 0, "Depo A", true);
            int depo2 = Ekle.Depo(Db.con(), 0, "Depo B", true);
            int urun = Ortam.Urun("Un", 3, alis: 2);

            // The running figure after each line: 10 in gives 10, 3 out gives 7, a type-9 line
            // leaves 7, a type-8 line of 20 sets it to 20, and a type-11 line of 5 moves 5 from
            // depo to depo2, leaving 15 and 5.
            Ortam.Satir(Ortam.Fis(3, depo), urun, 10, 1);
            Assert.Equal(10m, Tutulan(urun, depo));
            Ortam.Satir(Ortam.Fis(1, depo), urun, 3, 2);
            Assert.Equal(7m, Tutulan(urun, depo));
            Ortam.Satir(Ortam.Fis(9, depo), urun, 4, 2);
            Assert.Equal(7m, Tutulan(urun, depo));
            Ortam.Satir(Ortam.Fis(8, depo), urun, 20, 0);
            Assert.Equal(20m, Tutulan(urun, depo));
            Ortam.Satir(Ortam.Fis(11, depo, 0, depo2), urun, 5, 0);
            Assert.Equal(15m, Tutulan(urun, depo));
            Assert.Equal(5m, Tutulan(urun, depo2));
            // The stock function gives the same figure from the receipt lines.
            Assert.Equal(15m, Bilgi.UrunStokfnc(Db.con(), urun, depo).Stok);
            Assert.Equal(5m, Liste.UrunlerStokFnc(Db.con(), depo2, urun).Single().Stok);

            var hareket = Liste.UrunHareket(Db.con(), urun, depo);
            Assert.Equal(15m, hareket.Last().Stok);
            Assert.Contains(hareket, h => h.Tip == 11 && h.IslemTipi.EndsWith("Alıcı Depo  : Depo B"));

            // Zeroing the stored figures before the recount shows that TopluStokHesapla rebuilds
            // them from the lines.
            Db.con().Execute("update frStok set Stok = 0 where UrunId = @UrunId", new { UrunId = urun });
            Assert.True(Genel.TopluStokHesapla());
            Assert.Equal(15m, Tutulan(urun, depo));
            Assert.Equal(5m, Tutulan(urun, depo2));
            var un = Liste.UrunlerStok(Db.con(), depo).Single(u => u.Id == urun);
            // The remaining 15 units times the prices given at creation: 15 × 2 = 30 and 15 × 3 =
            // 45.
            Assert.Equal((30m, 45m), (un.AlisToplam, un.SatisToplam));
        }

        [Fact]
        public void ReceteSatisiHareketteBirKezDuser()
        {
            Ayar.RestoranModu = true;
            int depo = Ekle.Depo(Db.con(), 0, "Mutfak Deposu", true);
            int un = Ekle.Urun(Db.con(), new frUrun { Ad = "Pide unu", KategoriId = Bilgi.Urun(Db.con(), Ortam.Urun("x")).KategoriId, Malzeme = true });
            int pide = Ortam.Urun("Kıymalı pide", 60);
            Ekle.Recete(Db.con(), new frUrunRecete { UrunId = pide, MalzemeId = un, Miktar = 0.2m });
            // Selling 5 pides at 0.2 each uses 1 unit of flour, so 10 becomes 9; deducting it
            // twice would leave 8.
            Ortam.Satir(Ortam.Fis(3, depo), un, 10, 1);
            Ortam.Satir(Ortam.Fis(1, depo), pide, 5, 60);
            Ayar.RestoranModu = false;

            var hareket = Liste.UrunHareket(Db.con(), un, depo);
            Assert.StartsWith("Reçete Satış", hareket.Last().IslemTipi);
            Assert.Equal(9m, hareket.Last().Stok);
        }

        [Fact]
        public void DepolarVeAnaDepo()
        {
            int depo = Ekle.Depo(Db.con(), 0, "Şube", true);
            Assert.Equal("Şube", Bilgi.Depo(Db.con(), "Şube").Ad);
            Assert.Contains(Liste.Depo(Db.con()), d => d.Id == depo);
            Sil.Depo(Db.con(), depo);
            Assert.DoesNotContain(Liste.Depo(Db.con()), d => d.Id == depo);
            Assert.Null(Bilgi.Depo(Db.con(), -1));

            int urun = Ortam.Urun("Su");
            // Depot 1 is the only depot with stock of this product, so both lookups without a
            // depot must report its 6.
            Ortam.Satir(Ortam.Fis(3, 1), urun, 6, 1);
            Assert.Equal(6m, Bilgi.UrunStoklu(Db.con(), urun).Stok);
            Assert.Equal(6m, Bilgi.Stok(Db.con(), urun).Stok);
            // Saving with an existing Id updates the product, and a minimum of 10 above the stock
            // of 6 puts it on the minimum list.
            Ekle.Urun(Db.con(), new frUrun { Id = urun, Ad = "Su", KategoriId = Bilgi.Urun(Db.con(), urun).KategoriId, Minimal = 10, Aktif = true });
            Assert.Contains(Liste.UrunlerMinimal(Db.con()), u => u.Id == urun);
        }
    }
}
