// Part of the start script for a run by hand: writes settings into the registry the way the
// program writes them. Each argument is Folder:Name=Value, with Folder SQL or Yazici.
using System;
using Lib;

static class Ayarla
{
    static void Main(string[] args)
    {
        foreach (string a in args)
        {
            int iki = a.IndexOf(':'), esit = a.IndexOf('=');
            string klasor = a.Substring(0, iki), ad = a.Substring(iki + 1, esit - iki - 1), deger = a.Substring(esit + 1);
            bool oldu = klasor == "SQL" ? Reg.SqlKaydet(ad, deger) : Reg.KaydetYazici(ad, deger);
            Console.WriteLine(klasor + "\\" + ad + " = " + deger + (oldu ? "" : " (failed)"));
        }
    }
}
