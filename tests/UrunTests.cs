/*
 * Runs product and category storage end to end: create, update by Id, find by barcode, name, PLU
 * and search text, attach extras, a recipe and an image, then deactivate. One test checks how the
 * next scale and shelf barcodes are made. Another checks the refusals when a deletion or an input
 * fails.
 */
using System;
using System.IO;
using System.Linq;
using Lib;
using Xunit;

namespace Tests
{
    public class UrunTests
    {
        public UrunTests() { Ortam.Hazirla(); }

        private static dbHelper Db => Ortam.Db;

        [Fact]
        public void UrunKategoriIlaveReceteVeResim()
        {
            int kat = Ekle.Kategori(Db.con(), 0, "Tatlı", 0);
            // Passing an existing Id updates that category and returns the same Id instead of
            // adding a row.
            Assert.Equal(kat, Ekle.Kategori(Db.con(), kat, "Tatlılar", 2));
            Assert.Equal("Tatlılar", Bilgi.Kategori(Db.con(), kat).Ad);
            Assert.Equal(kat, Bilgi.KategoriBul(Db.con(), "Tatlılar").Id);

            // PluGetir gives the next unused number, so once the product takes it, the next call
            // gives plu + 1.
            int plu = Bilgi.PluGetir(Db.con());
            var t = new frUrun { Ad = "Baklava", KategoriId = kat, SatisFiyat = 50, AlisFiyat = 20, Barkod = "8690000000050", PluNo = plu, Dokunmatik = true, KdvOrani = 10 };
            t.Id = Ekle.Urun(Db.con(), t);
            Assert.Equal(t.Id, Bilgi.UrunBulBarkod(Db.con(), "8690000000050").Id);
            Assert.Equal(t.Id, Bilgi.UrunBulAd(Db.con(), "Baklava").Id);
            Assert.Equal(t.Id, Bilgi.UrunPlu(Db.con(), plu).Id);
            Assert.Equal(plu + 1, Bilgi.PluGetir(Db.con()));
            // An upper-case part of the name still finds the product, so the search ignores case
            // and matches part of a name.
            Assert.Contains(Liste.UrunAra(Db.con(), "BAKLAV"), u => u.Id == t.Id);
            Assert.Contains(Liste.UrunlerButon(Db.con(), kat), u => u.Id == t.Id);
            Assert.Contains(Liste.Kategori(Db.con()), k => k.Id == kat);
            Assert.Contains(Liste.UrunPlu(Db.con()), u => u.Id == t.Id);

            t.SatisFiyat = 55;
            Assert.Equal(t.Id, Ekle.Urun(Db.con(), t));
            Assert.Equal(55m, Bilgi.Urun(Db.con(), t.Id).SatisFiyat);

            int ilave = Ekle.Ilave(Db.con(), new frIlave { UrunId = t.Id, Ad = "Kaymak", Fiyat = 10 });
            // The third argument makes Bilgi.Urun load the extras as well.
            Assert.Equal("Kaymak", Bilgi.Urun(Db.con(), t.Id, true).Ilaveler.Single().Ad);
            Sil.Ilave(Db.con(), ilave);
            Assert.Empty(Liste.Ilave(Db.con(), t.Id));

            int fistik = Ekle.Urun(Db.con(), new frUrun { Ad = "Fıstık", KategoriId = kat, Malzeme = true });
            int recete = Ekle.Recete(Db.con(), new frUrunRecete { UrunId = t.Id, MalzemeId = fistik, Miktar = 0.1m });
            Assert.Equal(0.1m, Liste.UrunRecete(Db.con(), t.Id).Single(r => r.Id == recete).Miktar);

            // GetTempFileName creates an empty file, which the PNG save overwrites; the stored
            // bytes must come back unchanged.
            string dosya = Path.GetTempFileName();
            var resim = new System.Drawing.Bitmap(2, 2);
            resim.Save(dosya, System.Drawing.Imaging.ImageFormat.Png);
            Assert.True(Ekle.UrunResim(Db.con(), dosya, t.Id) > 0);
            byte[] okunan = Bilgi.UrunResim(Db.con(), t.Id).Resim;
            Assert.Equal(File.ReadAllBytes(dosya), okunan);
            Assert.Equal(2, Genel.ByteToImage(okunan).Width);

            Ekle.KategoriPasif(Db.con(), kat);
            // The true argument limits the list to active categories, so a passive category drops
            // out and comes back once reactivated.
            Assert.DoesNotContain(Liste.Kategori(Db.con(), true), k => k.Id == kat);
            Ekle.KategoriAktif(Db.con(), kat);
            Assert.Contains(Liste.Kategori(Db.con(), true), k => k.Id == kat);

            // A passive product disappears from the Id lookup and the search, but the category
            // list still shows it when called with false.
            Sil.UrunPasif(Db.con(), t.Id);
            Assert.Null(Bilgi.UrunBulId(Db.con(), t.Id));
            Assert.DoesNotContain(Liste.UrunAra(Db.con(), "8690000000050"), u => u.Id == t.Id);
            Assert.Contains(Liste.Urunler(Db.con(), kat, false), u => u.Id == t.Id);
        }

        [Fact]
        public void BarkodVePluKurallari()
        {
            // With no scale barcode yet, the first one already has the prefix searched for.
            Assert.StartsWith("270000", Bilgi.MaxBarkod(Db.con(), true));
            Ekle.Urun(Ortam.Db.con(), new frUrun { Ad = "Tartılı peynir", Barkod = "2700009999990" });
            Ekle.Urun(Ortam.Db.con(), new frUrun { Ad = "Raf ürünü", Barkod = "2000000999990" });
            // Each result is the current maximum's first twelve digits plus one, followed by a 0:
            // 270000999999 becomes 270001000000, and 200000099999 becomes 200000100000.
            Assert.Equal("2700010000000", Bilgi.MaxBarkod(Db.con(), true));
            Assert.Equal("2000001000000", Bilgi.MaxBarkod(Db.con(), false));
        }

        [Fact]
        public void SilmeVeHataYollari()
        {
            int bos = Ortam.Urun("Silinecek");
            // A product with no receipt lines is deleted and 1 is returned; a product that has
            // been sold is refused with 0 and kept.
            Assert.Equal(1, Sil.Urun(Db.con(), bos));
            Assert.Null(Bilgi.Urun(Db.con(), bos));

            int satilan = Ortam.Urun("Satılmış");
            Ortam.Satir(Ortam.Fis(1), satilan, 1, 5);
            Assert.Equal(0, Sil.Urun(Db.con(), satilan));
            Assert.NotNull(Bilgi.Urun(Db.con(), satilan));

            // A missing image file returns 0, an unknown category returns null, and bytes that are
            // not an image give null.
            Assert.Equal(0, Ekle.UrunResim(Db.con(), "/yok/resim.png", satilan));
            Assert.Null(Bilgi.Kategori(Db.con(), -5));
            Assert.Null(Genel.ByteToImage(new byte[] { 1, 2, 3 }));
        }
    }
}
