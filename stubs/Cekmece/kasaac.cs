// Stand-in for the drawer helper program kasaac.exe that Cekmece.Ac(path, yzc) starts when the
// drawer is driven through the receipt printer (port setting "YZC"). It opens the drawer the same
// way Cekmece.Ac() does: one ESC byte down the drawer's serial link, here the link COMYZC in the
// working folder (or the one named by its first argument).
using System;
using System.IO;

static class KasaAc
{
    static int Main(string[] args)
    {
        string port = args.Length > 0 ? args[0] : "COMYZC";
        try
        {
            using (var akis = new FileStream(port, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1))
                akis.Write(new byte[] { 27 }, 0, 1);
            return 0;
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine("kasaac: " + ex.Message);
            return 1;
        }
    }
}
