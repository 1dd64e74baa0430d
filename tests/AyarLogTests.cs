/*
 * Checks the registry settings layer (Reg, Ayar) and the logs written by Log, each class starting
 * from Ortam.Hazirla. Values are written with the Reg savers and then read back either one by one
 * or after TopluOku has loaded them into Ayar, so the Ayar asserts depend on the writes coming
 * first. The second method pins the rules for flags, missing keys and unreadable values. The third
 * checks the text logs, the database log and the code count read from a file under C:/Windows.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Lib;
using Microsoft.Win32;
using Xunit;

namespace Tests
{
    public class AyarLogTests
    {
        public AyarLogTests() { Ortam.Hazirla(); }

        [Fact]
        public void AyarlarYazilipOkunur()
        {
            // Turkish letters must come back unchanged from the registry.
            Assert.True(Reg.Kaydet("FirmaAdi", "Lezzet Durağı"));
            Assert.Equal("Lezzet Durağı", Reg.Oku("FirmaAdi"));
            Reg.KaydetAyar("RestoranModu", true);
            Reg.KaydetYazici("Adisyon", "Kasa Yazıcısı");
            Reg.KaydetDizayn("Fis", "fis.repx");
            Reg.KlasorKaydet("Ozel", "Renk", "Mavi");
            Reg.Kaydet("PavoIp", "127.0.0.1:4567");
            // Empty port values are read back as "YOK", both through Ayar after TopluOku and
            // through Reg.Oku.
            Reg.Kaydet("8SatirLedPort", "");
            Reg.Kaydet("CekmecePort", "");
            Reg.Kaydet("DusMik", "0030312330004");
            Reg.Kaydet("Versiyon", "12");

            Assert.True(Reg.TopluOku());
            Assert.True(Ayar.RestoranModu);
            Assert.Equal("Lezzet Durağı", Ayar.FirmaAdi);
            Assert.Equal("127.0.0.1:4567", Ayar.PavoIp);
            Assert.Equal("YOK", Ayar.SatirLedPort);
            Assert.Equal("YOK", Ayar.CekmecePort);
            Assert.Equal("YOK", Reg.Oku("CekmecePort"));
            Assert.Equal("123", Ayar.SifreMiktarDusur);
            Assert.Equal("Kasa Yazıcısı", Reg.OkuYazici("Adisyon"));
            Assert.Equal("fis.repx", Reg.OkuDizayn("Fis"));
            // KlasorKaydet writes under Software\Bs\<folder>, read here straight from the
            // registry.
            Assert.Equal("Mavi", Registry.CurrentUser.OpenSubKey("Software\\Bs\\Ozel").GetValue("Renk"));
            Assert.Equal(12m, Reg.VersiyonOgren());
            Assert.Equal("posdb", Reg.OkuSQL("SQLData"));
            Assert.True(Reg.AnahtarKaydet("deneme"));
            // Restaurant mode is turned off in the registry and in Ayar, so later methods don't
            // start with it on.
            Reg.KaydetAyar("RestoranModu", false);
            Ayar.RestoranModu = false;
        }

        [Fact]
        public void BirIkiVeEksikAnahtarKurallari()
        {
            Reg.Kaydet("AyarA", "1");
            Reg.Kaydet("AyarB", "2");
            Reg.Kaydet("AyarC", "evet");
            // Only "1" counts as true: "2" and "evet" both give false.
            Assert.True(Reg.OkuAyar("AyarA"));
            Assert.False(Reg.OkuAyar("AyarB"));
            Assert.False(Reg.OkuAyar("AyarC"));
            Reg.SqlKaydet("Tam", "1");
            Assert.True(Reg.OkuSqlAyar("Tam"));

            // With the Dizayn folder deleted, OkuDizayn gives "" and the folder exists again
            // afterwards.
            Registry.CurrentUser.OpenSubKey("Software\\Bs", true).DeleteSubKeyTree("Dizayn", false);
            Assert.Equal("", Reg.OkuDizayn("Etiket"));
            Assert.NotNull(Registry.CurrentUser.OpenSubKey("Software\\Bs\\Dizayn"));
            // A missing name reads as 0 through OkuInit and as "" through Oku.
            Assert.Equal(0, Reg.OkuInit("YokSayi"));
            Assert.Equal("", Reg.Oku("YokSayi"));
            // An unparsable version gives 0, and Oku then returns "0", so the bad stored value has
            // been replaced.
            Reg.Kaydet("Versiyon", "bozuk");
            Assert.Equal(0m, Reg.VersiyonOgren());
            Assert.Equal("0", Reg.Oku("Versiyon"));
        }

        [Fact]
        public void Loglar()
        {
            // The log files are in the Turkish Windows code page, so they are read back with it.
            var tr = Encoding.GetEncoding("windows-1254");
            Assert.True(Log.YazTxt("Şube ığdır"));
            Assert.EndsWith("Şube ığdır", File.ReadAllLines("C:/BarkodSoftLog.txt", tr).Last());
            Assert.True(Log.YazHg("Hugin çalıştı"));
            Assert.EndsWith("Hugin çalıştı", File.ReadAllLines("C:/HuginLog.txt", tr).Last());

            var con = Ortam.Db.con();
            // The apostrophe in the message is dropped both in the row LogListe returns and in the
            // text log.
            Assert.True(Log.Yzdb(con, new Exception("O'nun hatası"), "Form1", "Kaydet", "ayrıntı"));
            var satir = Liste.LogListe(Ortam.Db.con()).Last();
            Assert.Equal("Onun hatası", satir.Exc);
            Assert.Contains("Exc: Onun hatası", File.ReadAllText("C:/TalvaDexLog.txt", tr));
            // A null exception writes nothing and gives false.
            Assert.False(Log.Yzdb(con, null, "Form1", "Kaydet"));

            Assert.True(Ekle.TabloLog(Ortam.Db.con(), "frUrun", "Ad", 1, "Eski", "Yeni", DateTime.Now, "127.0.0.1", 1, "pc") > 0);

            // With ABC#1#5 in the codes file, ABC gives 14 and a code not in the file gives 0.
            Directory.CreateDirectory("C:/Windows");
            File.WriteAllText("C:/Windows/Windows.Codecs.txt", "ABC#1#5\n");
            Assert.Equal(14, Log.NoNetSayiOgren("ABC"));
            Assert.Equal(0, Log.NoNetSayiOgren("XYZ"));
        }
    }
}
