/*
 * Runs the print service against table receipts. It prints kitchen tickets for line quantities not
 * yet printed and bills for request receipts, then raises each line's printed count. Tests set up
 * a user, open tables, and printers whose per-machine paths send output to a file per printer,
 * which Ortam.Yazilan reads and empties. The first test drives the service through its form and
 * timer, the second calls one pass directly, and the third calls the table kitchen print on its
 * own.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dapper;
using Lib;
using Servis;
using Xunit;

namespace Tests
{
    public class ServisTests
    {
        private readonly int kullanici;

        private static dbHelper Db => Ortam.Db;

        public ServisTests()
        {
            Ortam.Hazirla();
            Ortam.Yerlesim();
            // The constructor runs for each test, so each test gets its own user; Yerlesim places
            // the report layouts where the service loads them.
            kullanici = Ekle.Kullanici(Db.con(), 0, "Ayşe", "1234", true, 0, "", 0);
        }

        private int AcikMasa(string ad, out frFis fis)
        {
            int masa = Ekle.Masa(Db.con(), 0, ad, 1, 0, "");
            fis = new frFis { Tip = 16, MasaId = masa, KullaniciId = kullanici, AcilisTarih = DateTime.Now };
            fis.Id = Ekle.Fis(Db.con(), fis);
            return masa;
        }

        /// <summary>
        /// The pending quantity is miktar − yazdirilan; it is set through SQL after the add so the
        /// line looks partly printed already.
        /// </summary>
        private int Satir(frFis fis, int urun, decimal miktar, decimal yazdirilan)
        {
            int id = Ekle.FisDetay(Db.con(), new frFisDetay { FisId = fis.Id, UrunId = urun, Miktar = miktar, Fiyat = 100, YazdirmaServisi = true, KullaniciId = kullanici }, fis);
            Db.con().Execute("update frFisDetay set YazdirildiMiktar=@yazdirilan where Id=@id", new { yazdirilan, id });
            return id;
        }

        /// <summary>
        /// Each printer's path ends in its own id, so output from different tests does not mix;
        /// null gives an empty path.
        /// </summary>
        private static int Yazici(string yol)
        {
            int id = Ekle.Yazici(Db.con(), 0, "Mutfak", true, "");
            Reg.KaydetYazici(id.ToString(), yol == null ? "" : yol + id);
            return id;
        }

        // Pumps messages, as the program's loop does, until the condition holds.
        private static void Bekle(Func<bool> kosul)
        {
            // Up to 150 tries of 100 ms, about 15 s. The loop stops early but never fails by
            // itself; the asserts after it do.
            for (int i = 0; i < 150 && !kosul(); i++)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void ZamanlayiciAdisyonuVeMutfakFisiniBasar()
        {
            int yazici = Yazici("Mutfak");
            string adisyon = "Adisyon" + yazici;
            Reg.KaydetYazici("Adisyon", adisyon);
            int urun = Ortam.Urun("Köfte", 100, yazici);
            int masa = AcikMasa("Bahçe 1", out frFis fis);
            // 5 ordered and 2 printed, so the kitchen gets 3.
            int satir = Satir(fis, urun, 5, 2);
            int istek = Ekle.Fis(Db.con(), new frFis { Tip = 18, MasaId = masa });
            // Pilav's printer has no path, so its line is never marked printed.
            int yolsuz = Satir(fis, Ortam.Urun("Pilav", 100, Yazici(null)), 2, 0);

            // Mono ends a worker on the thread that first used Windows Forms; here, on the pool.
            WindowsFormsSynchronizationContext.AutoInstall = false;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            // As Program starts it: shown, hidden to the tray by Load, each pass run by the timer.
            using (var form = new frmServis())
            {
                form.Show();
                Bekle(() => Bilgi.FisDetay(Db.con(), satir).YazdirildiMiktar == 5m);

                string fisMetni = Ortam.Yazilan(adisyon);
                Assert.Contains("Masa: Bahçe 1", fisMetni);
                // The bill lists full quantities: 500 for Köfte plus 2 × 100 for Pilav gives 700.
                Assert.Contains("Köfte  5 x 100.00 = 500.00", fisMetni);
                Assert.Contains("Toplam: 700.00", fisMetni);
                string mutfak = Ortam.Yazilan("Mutfak" + yazici);
                Assert.Contains("Köfte  3 x 100.00 = 300.00", mutfak);
                Assert.Contains("Garson: Ayşe", mutfak);
                Assert.NotEqual(DateTime.MinValue, Bilgi.Fis(Db.con(), istek, false, false).Tarih);
                Assert.Matches("^Son Kontrol : .+", form.Controls.Find("lblBilgi", true)[0].Text);

                // Opened from the tray and hidden: the next pass prints only the new line.
                ((ToolStripMenuItem)typeof(frmServis).GetField("AcToolStripMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).PerformClick();
                Bekle(() => form.Visible);
                ((Button)form.Controls.Find("btnGizle", true)[0]).PerformClick();
                int yeni = Satir(fis, urun, 1, 0);
                Bekle(() => Bilgi.FisDetay(Db.con(), yeni).YazdirildiMiktar == 1m);
                string sonraki = Ortam.Yazilan("Mutfak" + yazici);
                Assert.Contains("Köfte  1 x 100.00 = 100.00", sonraki);
                Assert.DoesNotContain("Köfte  3 x", sonraki);
                // With no new request, nothing more goes to the bill printer.
                Assert.Equal("", Ortam.Yazilan(adisyon));
                Assert.Equal(0m, Bilgi.FisDetay(Db.con(), yolsuz).YazdirildiMiktar);
            }
        }

        [Fact]
        public void AdisyonYazicisiYokkenIstekBekler()
        {
            Reg.KaydetYazici("Adisyon", "");
            int masa = AcikMasa("Bahçe 5", out frFis fis);
            Satir(fis, Ortam.Urun("Çorba", 100), 1, 1);
            int istek = Ekle.Fis(Db.con(), new frFis { Tip = 18, MasaId = masa });
            using (var form = new frmServis())
            {
                // One pass runs without the timer. With no bill printer, the request keeps Tarih
                // at MinValue until a later pass can print it.
                form.YazdirmaServisi();
                Assert.Equal(DateTime.MinValue, Bilgi.Fis(Db.con(), istek, false, false).Tarih);
                Reg.KaydetYazici("Adisyon", "AdisyonBahce5");
                form.YazdirmaServisi();
            }
            Assert.Contains("Masa: Bahçe 5", Ortam.Yazilan("AdisyonBahce5"));
            Assert.NotEqual(DateTime.MinValue, Bilgi.Fis(Db.con(), istek, false, false).Tarih);
        }

        [Fact]
        public void MasaMutfakAyniUrunuBirlestirir()
        {
            Global.AktifKullanici = new frKullanici { Id = kullanici, Ad = "Ayşe" };
            int yazici = Yazici("Izgara");
            int urun = Ortam.Urun("Şiş", 100, yazici);
            int masa = AcikMasa("Bahçe 3", out frFis fis);
            // Lines a (2 pending) and b (1 pending) have no extras and merge into one 3 × 100 row;
            // the line with an extra prints apart, with the extra below it.
            int a = Satir(fis, urun, 2, 0);
            int b = Satir(fis, urun, 3, 2);
            int ilaveli = Satir(fis, urun, 1, 0);
            Ekle.FisDetayIlave(Db.con(), new frFisDetayIlave { FisId = fis.Id, FisDetayId = ilaveli, IlaveId = Ekle.Ilave(Db.con(), new frIlave { UrunId = urun, Ad = "Acılı", Fiyat = 5 }), Fiyat = 5 });

            Assert.True(frmServis.MasaMutfak(Bilgi.Masa(Db.con(), masa)));

            string mutfak = Ortam.Yazilan("Izgara" + yazici);
            Assert.Contains("Şiş  3 x 100.00 = 300.00", mutfak);
            Assert.Contains("Şiş  1 x 100.00 = 100.00", mutfak);
            Assert.Contains("  + Acılı", mutfak);
            // After printing, each line's printed count is raised to its full quantity.
            Assert.Equal(3m, Bilgi.FisDetay(Db.con(), b).YazdirildiMiktar);
            Assert.Equal(2m, Bilgi.FisDetay(Db.con(), a).YazdirildiMiktar);
        }
    }
}
