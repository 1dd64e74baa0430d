// Stand-in for DevExpress.XtraReports.UI.XtraReport. A layout here is a plain text template:
// {Path.To.Value} is replaced by that property of the bound object, and the lines between
// "#each ListProperty" and "#end" repeat for each item of that list. Print writes the rendered
// text to "<printer name>.txt" in the working folder, so a run can read what was printed.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace DevExpress.XtraReports.UI
{
    public class PrintingSystemBase
    {
        public bool ShowMarginsWarning { get; set; }
        public bool ShowPrintStatusDialog { get; set; }
    }

    public class XtraReport : IDisposable
    {
        private string[] sablon = new string[0];

        public object DataSource { get; set; }
        public bool ShowPrintMarginsWarning { get; set; }
        public bool ShowPrintStatusDialog { get; set; }
        public PrintingSystemBase PrintingSystem { get; } = new PrintingSystemBase();

        public void LoadLayout(string fileName)
        {
            try
            {
                sablon = File.ReadAllLines(fileName, Encoding.UTF8);
            }
            catch (IOException)
            {
                throw new Exception("File not found.");
            }
        }

        public void Print(string printerName)
        {
            var yazi = new StringBuilder();
            foreach (object kayit in Kayitlar(DataSource))
            {
                int satir = 0;
                Yaz(yazi, sablon, ref satir, kayit);
            }
            string dosya = string.Concat(printerName.Split(Path.GetInvalidFileNameChars())) + ".txt";
            File.AppendAllText(dosya, yazi.ToString(), new UTF8Encoding(false));
        }

        // The report holds nothing that needs releasing here.
        public void Dispose()
        {
        }

        private static IEnumerable Kayitlar(object kaynak)
        {
            if (kaynak == null) return new object[0];
            return kaynak as IEnumerable ?? new[] { kaynak };
        }

        // Renders lines from satir until a closing "#end" or the end of the template.
        private static void Yaz(StringBuilder yazi, string[] satirlar, ref int satir, object kayit)
        {
            while (satir < satirlar.Length)
            {
                string s = satirlar[satir++];
                if (s.Trim() == "#end") return;
                if (s.TrimStart().StartsWith("#each "))
                {
                    int baslangic = satir;
                    object liste = Deger(kayit, s.Trim().Substring(6).Trim());
                    foreach (object oge in Kayitlar(liste is string ? null : liste))
                    {
                        satir = baslangic;
                        Yaz(yazi, satirlar, ref satir, oge);
                    }
                    satir = baslangic;
                    Atla(satirlar, ref satir);
                    continue;
                }
                yazi.AppendLine(Regex.Replace(s, @"\{([^}:]+)(?::([^}]+))?\}", m =>
                {
                    object d = Deger(kayit, m.Groups[1].Value.Trim());
                    if (d == null) return "";
                    return m.Groups[2].Success && d is IFormattable f ? f.ToString(m.Groups[2].Value, null) : d.ToString();
                }));
            }
        }

        // Moves past the block that starts at satir, nested blocks included.
        private static void Atla(string[] satirlar, ref int satir)
        {
            int derinlik = 1;
            while (satir < satirlar.Length && derinlik > 0)
            {
                string s = satirlar[satir++].Trim();
                if (s.StartsWith("#each ")) derinlik++;
                else if (s == "#end") derinlik--;
            }
        }

        private static object Deger(object kayit, string yol)
        {
            foreach (string ad in yol.Split('.'))
            {
                if (kayit == null) return null;
                var ozellik = kayit.GetType().GetProperty(ad);
                if (ozellik == null) return null;
                kayit = ozellik.GetValue(kayit, null);
            }
            return kayit;
        }
    }
}
