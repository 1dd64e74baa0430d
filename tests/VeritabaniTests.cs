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
            var con = new dbHelper().con();
            Assert.True(Genel.SqlBaglantiKontrol(con));
            Assert.Equal(1, Genel.TabloOnar(con));
            Ayar.RestoranModu = true;
            Assert.Equal(1, Ekle.SonVtIslem(con));
            Assert.True((DateTime.Now - Bilgi.VtSonIslem(con)).TotalMinutes < 1);
            Ayar.RestoranModu = false;

            string parola = Reg.sqlparola;
            Reg.sqlparola = "yanlis";
            Assert.False(Genel.SqlBaglantiKontrol(new dbHelper().con()));
            Reg.sqlparola = parola;
        }

        [Fact]
        public void EkleyipListeler()
        {
            Ortam.Hazirla();
            var con = new dbHelper().con();
            int kat = Ekle.Kategori(con, 0, "İçecek", 0);
            Assert.True(kat > 0);
            int urun = Ekle.Urun(con, new frUrun { Ad = "Çay", KategoriId = kat, SatisFiyat = 12.5m, Barkod = "8690000000011", Dokunmatik = true });
            Assert.True(urun > 0);
            Assert.Contains(Liste.Urunler(con, kat, true), u => u.Id == urun && u.Ad == "Çay" && u.SatisFiyat == 12.5m);
        }
    }
}
