/*
 * Checks the database connection, the table repair and the last-operation stamp, and that text
 * lookups ignore case and product lists sort Turkish names by culture.
 */
using System;
using System.Linq;
using Lib;
using Xunit;

namespace Tests
{
    public class VeritabaniTests
    {
        [Fact]
        public void BaglantiVeBakim()
        {
            Ortam.Hazirla();
            var con = Ortam.Db.con();
            Assert.True(Genel.SqlBaglantiKontrol(con));
            Assert.Equal(1, Genel.TabloOnar(con));
            Ayar.RestoranModu = true;
            Assert.Equal(1, Ekle.SonVtIslem(con));
            Assert.True((DateTime.Now - Bilgi.VtSonIslem(con)).TotalMinutes < 1);
            Ayar.RestoranModu = false;

            string parola = Reg.sqlparola;
            // A wrong password must make the connection check fail; the saved password is then put
            // back so that later connections work.
            Reg.sqlparola = "yanlis";
            Assert.False(Genel.SqlBaglantiKontrol(Ortam.Db.con()));
            Reg.sqlparola = parola;
        }

        [Fact]
        public void MetinHarfBuyuklugunuAyirmazVeTurkceSiralanir()
        {
            var con = Ortam.Db.con();
            int cari = Ekle.Cari(con, 0, "Ahmet Yılmaz", 1, "", "", "", "", "", "", "", "", "");
            Assert.Equal(cari, Liste.CariAra(con, "AHMET YILMAZ").Single().Id);
            int tip = Ekle.OdemeTipi(con, 0, "İndirim Kartı", true);
            Assert.Equal(tip, Bilgi.OdemeTipi(con, "indirim kartı").Id);
            int kat = Ekle.Kategori(con, 0, "Sıcak", 0);
            foreach (string ad in new[] { "Kahve", "Çay" }) Ekle.Urun(con, new frUrun { Ad = ad, KategoriId = kat });
            // Ordinal order would put Ç after K, so this order shows a culture-aware sort.
            Assert.Equal(new[] { "Çay", "Kahve" }, Liste.Urunler(con, kat, true).Select(u => u.Ad));
            // Deleting an Id that has no row returns 0.
            Assert.Equal(0, Sil.Urun(con, int.MaxValue));
        }
    }
}
