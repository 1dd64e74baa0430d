/*
 * Checks the automatic and manual database backups. The automatic run goes ahead only on the main
 * database machine; it zips a dump into a fixed folder and trims old zips, and it leaves the
 * folder untouched when the backup fails.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Lib;
using Xunit;

namespace Tests
{
    public class YedekTests
    {
        public YedekTests() { Ortam.Hazirla(); }

        [Fact]
        public void OtomatikYedekZipBirakir()
        {
            Global.DataSource = "localhost";
            Global.Firma = null;
            if (Directory.Exists("C:/VelroZoYedek")) Directory.Delete("C:/VelroZoYedek", true);
            Directory.CreateDirectory("C:/VelroZoYedek");
            // Seventeen zips named by timestamp, one to seventeen days old; this name format sorts
            // by time, so name order is age order.
            var eskiler = Enumerable.Range(1, 17).Select(g => DateTime.Now.AddDays(-g).ToString("yyyy.MM.dd_HH.mm.ss") + ".zip").OrderBy(a => a).ToList();
            foreach (string ad in eskiler) File.WriteAllText("C:/VelroZoYedek/" + ad, "");

            // A backup that fails leaves the folder as it was: no zip, no trim.
            Reg.sqldata = "yokdb";
            try { Assert.StartsWith("Bir hata oluştu", AutoYedek.Baslat()); }
            finally { Reg.sqldata = Reg.OkuSQL("SQLData"); }
            Assert.Equal(eskiler, Directory.GetFileSystemEntries("C:/VelroZoYedek").Select(Path.GetFileName).OrderBy(a => a));

            // Seventeen old zips plus the new one make eighteen; removing the three oldest leaves
            // fifteen.
            string zip = AutoYedek.Baslat();
            // The three oldest are trimmed; the new zip stays.
            Assert.Equal(eskiler.Skip(3).Append(zip.Substring(zip.LastIndexOf('\\') + 1)), Directory.GetFiles("C:/VelroZoYedek").Select(Path.GetFileName).OrderBy(a => a));

            Assert.EndsWith(".zip", zip);
            // No folder with the zip's name is left beside it.
            Assert.False(Directory.Exists(zip.Substring(0, zip.Length - 4)));
            using (var arsiv = ZipFile.OpenRead(zip))
            {
                var bak = arsiv.Entries.Single();
                Assert.StartsWith("posdb_", bak.Name);
                using (var okuyucu = new StreamReader(bak.Open()))
                    Assert.Contains("CREATE TABLE public.frfis", okuyucu.ReadToEnd());
            }
        }

        [Fact]
        public void YedekKurallari()
        {
            // A remote address does not count as the main machine, so the automatic backup refuses
            // to run; a local named instance does count.
            Global.DataSource = "192.168.1.10";
            Assert.False(Genel.SqlAnaPc());
            Assert.Equal("Ana Pc Değil", AutoYedek.Baslat());
            Global.DataSource = ".\\SQLEXPRESS";
            Assert.True(Genel.SqlAnaPc());

            string klasor = Path.Combine(Path.GetTempPath(), "yedek" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(klasor);
            Assert.Equal("Yedek alındı", Genel.Yedekle(klasor, Ortam.Db.con()));
            Assert.Single(Directory.GetFiles(klasor, "posdb_*.bak"));
            Assert.Equal("Lütfen farklı bir lokasyon seçip tekrar deneyiniz!", Genel.Yedekle("/yok/klasor", Ortam.Db.con()));
        }
    }
}
