using System;
using System.IO;
using Lib;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Writes the SQL settings the way the program does and points Reg's cached copies at them,
    /// for the database that stubs/SqlServer/setup.sh made.
    /// </summary>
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
            Global.AktifKullaniciId = 1;
        }

        private static string Ayar(string ad, string varsayilan)
        {
            return Environment.GetEnvironmentVariable(ad) ?? varsayilan;
        }

        public static void Hazirla() { }

        /// <summary>
        /// The report layouts at the path the tray program loads them from; with MONO_IOMAP=all,
        /// C:\PelbeDor\Masa is the folder C:/PelbeDor/Masa under the working folder.
        /// </summary>
        public static void Yerlesim()
        {
            Directory.CreateDirectory("C:/PelbeDor/Masa");
            foreach (var ad in new[] { "Adisyon.repx", "Mutfak.repx" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Masa", ad), "C:/PelbeDor/Masa/" + ad, true);
        }

        /// <summary>
        /// What the DevExpress stand-in printed to the named printer, emptied for the next read.
        /// </summary>
        public static string Yazilan(string yazici)
        {
            string dosya = yazici + ".txt";
            if (!File.Exists(dosya)) return "";
            string metin = File.ReadAllText(dosya);
            File.Delete(dosya);
            return metin;
        }
    }
}
