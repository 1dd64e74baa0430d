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

            string zip = AutoYedek.Baslat();

            Assert.EndsWith(".zip", zip);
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

            Directory.CreateDirectory("C:/VelroZoYedek");
            foreach (var f in Directory.GetFiles("C:/VelroZoYedek")) File.Delete(f);
            for (int i = 0; i < 18; i++) File.WriteAllText("C:/VelroZoYedek/eski" + i + ".zip", "");
            Assert.True(AutoYedek.FazlalariSil());
            Assert.Equal(15, Directory.GetFiles("C:/VelroZoYedek").Length);
        }
    }
}
