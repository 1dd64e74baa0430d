using System;
using System.IO;
using System.Net;
using Newtonsoft.Json.Linq;
using Lib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Writes the SQL settings the way the program does and points Reg's cached copies at them,
    // for the database that stubs/SqlServer/setup.sh made.
    public static class Ortam
    {
        static Ortam()
        {
            Reg.SqlKaydet("SQLServer", Ayar("SQL_SERVER", "127.0.0.1"));
            Reg.SqlKaydet("SQLData", Ayar("SQL_DATA", "posdb"));
            Reg.SqlKaydet("SQLUser", Ayar("SQL_USER", "posuser"));
            Reg.SqlKaydet("SQLPass", Ayar("SQL_PASS", "pospass"));
            Reg.sqlsunucu = Reg.OkuSQL("SQLServer");
            Reg.sqldata = Reg.OkuSQL("SQLData");
            Reg.sqlkullanici = Reg.OkuSQL("SQLUser");
            Reg.sqlparola = Reg.OkuSQL("SQLPass");
            Global.AktifKullanici = new frKullanici { Id = 1, Ad = "Test" };
            // The library's C:\ paths land under the working folder.
            Directory.CreateDirectory("C:");
            Global.AktifKullaniciId = 1;
        }

        private static string Ayar(string ad, string varsayilan)
        {
            return Environment.GetEnvironmentVariable(ad) ?? varsayilan;
        }

        public static void Hazirla() { }

        // The connection maker the library's callers use.
        public static readonly dbHelper Db = new dbHelper();

        private static int kategori, sira;

        // Adds a product in a shared category through Ekle.Urun.
        public static int Urun(string ad, decimal fiyat = 0, int yazici = 0, decimal alis = 0)
        {
            if (kategori == 0) kategori = Ekle.Kategori(Db.con(), 0, "Genel", 0);
            return Ekle.Urun(Db.con(), new frUrun { Ad = ad, KategoriId = kategori, SatisFiyat = fiyat, YaziciId = yazici, AlisFiyat = alis });
        }

        // Adds a receipt through Ekle.Fis and gives it back with its new id.
        public static frFis Fis(int tip, int depo = 0, int cari = 0, int hedef = 0)
        {
            // Each receipt is a second later than the one before, so lists ordered by date keep the
            // order the receipts were made in.
            var f = new frFis { Tip = tip, KaynakId = depo, HedefId = hedef, CariId = cari, KullaniciId = 1, Tarih = DateTime.Now.AddSeconds(++sira), AcilisTarih = DateTime.Now };
            f.Id = Ekle.Fis(Db.con(), f);
            return f;
        }

        // Adds a line through Ekle.FisDetay, which keeps the stock as the program does.
        public static int Satir(frFis fis, int urun, decimal miktar, decimal fiyat)
        {
            return Ekle.FisDetay(Db.con(), new frFisDetay { FisId = fis.Id, UrunId = urun, CariId = fis.CariId, Miktar = miktar, Fiyat = fiyat, KullaniciId = 1 }, fis);
        }

        // The report layouts at the path the tray program loads them from; with MONO_IOMAP=all,
        // C:\PelbeDor\Masa is the folder C:/PelbeDor/Masa under the working folder.
        public static void Yerlesim()
        {
            Directory.CreateDirectory("C:/PelbeDor/Masa");
            foreach (var ad in new[] { "Adisyon.repx", "Mutfak.repx" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Masa", ad), "C:/PelbeDor/Masa/" + ad, true);
        }

        // What the DevExpress stand-in printed to the named printer, emptied for the next read.
        public static string Yazilan(string yazici)
        {
            string dosya = yazici + ".txt";
            if (!File.Exists(dosya)) return "";
            string metin = File.ReadAllText(dosya);
            File.Delete(dosya);
            return metin;
        }

        // Writes a setting the way the program does and loads the settings again.
        public static void Ayarla(string ad, string deger)
        {
            Reg.Kaydet(ad, deger);
            Reg.TopluOku();
        }

        // What arrived at the web stand-in that stubs/Web/kur.sh started, of one kind.
        public static JArray Gelenler(string tur)
        {
            return JArray.Parse(new WebClient().DownloadString("https://api.velrozo.example/_standin/" + tur));
        }

        // Adds a record of one kind to the web stand-in's store.
        public static void Kaydet(string tur, object kayit)
        {
            var w = new WebClient();
            w.Headers[HttpRequestHeader.ContentType] = "application/json";
            w.UploadString("https://api.velrozo.example/_standin/" + tur, Newtonsoft.Json.JsonConvert.SerializeObject(kayit));
        }
    }
}
