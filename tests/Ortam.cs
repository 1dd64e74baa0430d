using System;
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
    }
}
