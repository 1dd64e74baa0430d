/*
 * Checks users, permissions, printers and combo filling against the shared database.
 * GirisVeYetkiler follows one user from creation and a password change through loading permission
 * flags into Yetki's static properties. Yazicilar compares a printer's database path with the
 * per-machine path Reg stores. ComboDoldurma first adds at least one row of each kind the combos
 * read, then fills a ComboBox for every DoldurTipi value.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Dapper;
using Lib;
using Xunit;

namespace Tests
{
    public class KullaniciTests
    {
        /// <summary>
        /// The call only makes sure Ortam's static constructor has set up the connection settings.
        /// </summary>
        public KullaniciTests() { Ortam.Hazirla(); }

        private static dbHelper Db => Ortam.Db;

        [Fact]
        public void GirisVeYetkiler()
        {
            int k = Ekle.Kullanici(Db.con(), 0, "Garson Can", "4321", true, 0, "Masa", 2);
            // Passing the existing id updates that user and returns the same id, and the old
            // password no longer finds anyone.
            Assert.Equal(k, Ekle.Kullanici(Db.con(), k, "Garson Can", "4322", true, 0, "Masa", 2));
            Assert.Null(Bilgi.Kullanici(Db.con(), "4321"));
            Login.Kullanicim = Bilgi.Kullanici(Db.con(), "4322");
            Assert.Equal(k, Login.Kullanicim.Id);
            Assert.Equal((2, "Masa"), (Login.Kullanicim.Tip, Login.Kullanicim.AcilisEkran));
            Assert.Equal("Garson Can", Bilgi.Kullanici(Db.con(), k).Ad);
            Assert.Contains(Liste.Kullanici(Db.con()), u => u.Id == k);

            // A new user has no permission rows, so YetkiCek returns false until Toparla creates
            // them.
            Assert.False(Yetki.YetkiCek(Db.con(), k));
            Yetki.Toparla(Db.con(), k);
            var satirlar = Liste.Yetki(Db.con(), k);
            // A second Toparla returns as many rows as already exist, so it adds no duplicates.
            Assert.Equal(satirlar.Count, Yetki.Toparla(Db.con(), k).Count);
            Assert.True(Yetki.YetkiCek(Db.con(), k));
            // Without edits, Z Raporu defaults to on and FiyatDegistirme to off.
            Assert.True(Yetki.ZRaporu);
            Assert.False(Yetki.FiyatDegistirme);

            var z = Bilgi.Yetki(Db.con(), k).Single(y => y.Ad == "Z Raporu");
            z.Durum = false;
            // Ekle.Yetki saves the row's changed Durum, which the next YetkiCek loads.
            Ekle.Yetki(Db.con(), z);
            Assert.True(Yetki.YetkiCek(Db.con(), k));
            Assert.False(Yetki.ZRaporu);

            // Rows that went missing come back with their own defaults.
            Db.con().Execute("delete from frYetki where KullaniciId = @k and Ad in ('Satış Fişleri Giriş', 'Satış Ekranı Miktar Düşür')", new { k });
            Yetki.Toparla(Db.con(), k);
            Assert.True(Yetki.YetkiCek(Db.con(), k));
            Assert.True(Yetki.SatisFisleri);
            Assert.False(Yetki.SatisEkraniMiktarDusur);
        }

        [Fact]
        public void Yazicilar()
        {
            int y = Ekle.Yazici(Db.con(), 0, "Bar", true, "Bar Yolu");
            Assert.Equal("Bar Yolu", Db.con().Query<string>("select Yol from frYazici where Id = @y", new { y }).Single());
            // The per-machine path saved under the printer's id replaces the database Yol in both
            // Liste.Yazici and Bilgi.Yazici by id.
            Reg.KaydetYazici(y.ToString(), "BarYazicisi");
            Assert.Equal("BarYazicisi", Liste.Yazici(Db.con()).Single(x => x.Id == y).Yol);
            Assert.Equal(y, Bilgi.Yazici(Db.con(), "Bar").Id);
            Assert.Equal("BarYazicisi", Bilgi.Yazici(Db.con(), y).Yol);
            Sil.Yazici(Db.con(), y);
            Assert.DoesNotContain(Liste.Yazici(Db.con()), x => x.Id == y);
        }

        [Fact]
        public void ComboDoldurma()
        {
            int salon = Ekle.Salon(Db.con(), 0, "Bahçe", 3);
            int masa = Ekle.Masa(Db.con(), 0, "B1", 1, salon, "");
            // An open receipt on B1 makes it the only occupied table in the salon, which the
            // DoluMasa check below needs.
            Ekle.Fis(Db.con(), new frFis { Tip = 16, MasaId = masa });
            Ekle.Kullanici(Db.con(), 0, "Kurye Ali", "k9", true, 0, "", 4);
            Ekle.Kategori(Db.con(), 0, "Çorba", 1);
            Ekle.OdemeTipi(Db.con(), 0, "Nakit", true);
            Ekle.Depo(Db.con(), 0, "Merkez", true);
            Ekle.Cari(Db.con(), 0, "Combo Cari", 1, "", "", "", "", "", "", "", "", "");
            Ekle.Kullanici(Db.con(), 0, "İkinci", "i2", true, 0, "", 1);
            Ekle.Yazici(Db.con(), 0, "Salon Yazıcı", true, "");
            Ortam.Urun("Mercimek");

            foreach (DoldurTipi tip in Enum.GetValues(typeof(DoldurTipi)))
            {
                using (var cbb = new ComboBox())
                {
                    Assert.True(DoldurCombo.Combo(Db.con(), cbb, tip, salon));
                    // Il and Ilce still return true but leave DataSource unset. Every other kind
                    // binds Ad as text and Id as value to a non-empty list.
                    if (tip == DoldurTipi.Il || tip == DoldurTipi.Ilce) { Assert.Null(cbb.DataSource); continue; }
                    Assert.Equal("Ad", cbb.DisplayMember);
                    Assert.Equal("Id", cbb.ValueMember);
                    Assert.NotEmpty((System.Collections.IList)cbb.DataSource);
                }
            }

            using (var cbb = new ComboBox())
            {
                DoldurCombo.Combo(Db.con(), cbb, DoldurTipi.OdemeTipiHepsili);
                var liste = ((System.Collections.Generic.List<frOdemeTipi>)cbb.DataSource);
                // OdemeTipiHepsili wraps the types with a Hepsi row at the start and a Nakit Dışı
                // Hepsi row at the end.
                Assert.Equal("Hepsi", liste.First().Ad);
                Assert.Equal("Nakit Dışı Hepsi", liste.Last().Ad);
            }
            using (var cbb = new ComboBox())
            {
                DoldurCombo.Combo(Db.con(), cbb, DoldurTipi.DoluMasa, salon);
                Assert.Equal("B1", ((System.Collections.Generic.List<frMasa>)cbb.DataSource).Single().Ad);
            }
            using (var cbb = new ComboBox())
            {
                DoldurCombo.Combo(Db.con(), cbb, DoldurTipi.Kategori);
                Assert.Equal("Hepsi", ((System.Collections.Generic.List<frKategori>)cbb.DataSource).First().Ad);
            }
        }
    }
}
