/*
 * Takes a local SQL Server backup and archives it. Baslat creates a timestamped folder under
 * C:\VelroZoYedek and has SQL Server write a .bak file into it. It then zips that folder to a .zip
 * beside it, deletes the folder and trims the root down to its newest 15 files. If the firm
 * settings ask for it, it also uploads the zip through Ftp.Bas. The steps must run in this order,
 * because the zip is built from the folder before the folder is deleted. Every step catches its
 * own errors and reports them through its return value, so nothing is thrown to the caller.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.IO;
using System.IO.Compression;
using Lib;

namespace Lib
{
    public class AutoYedek
    {
        /// <summary>
        /// Returns the zip path on success. It returns "Ana Pc Değil" when Genel.SqlAnaPc is false
        /// and Yedekle's message when the backup fails. It returns an empty string when the folder
        /// cannot be made, the zip fails or anything else throws.
        /// </summary>
        public static string Baslat()
        {
            try
            {
                if (!Genel.SqlAnaPc()) { return "Ana Pc Değil"; }

                dbHelper db = new dbHelper();

                Log.YazTxt("Yedek Al Başladı");
                string yol = KlasorOlustur();
                if (yol == "")
                {
                    Log.YazTxt("Yedek Yeri Boş Olduğu İçin Geri Dönüldü");
                    return "";
                }

                // A failed backup stops here: its empty folder is removed, and nothing is zipped,
                // trimmed or uploaded.
                string YedekAl = Yedekle(yol, db.con(90));
                // This compares against the exact success text that Yedekle returns, so changing
                // that literal in either place sends every backup down the failure path.
                if (YedekAl != "Yedek Alındı")
                {
                    Directory.Delete(yol, true);
                    return YedekAl;
                }
                string sonuc = Ziple(yol);
                if (sonuc == "")
                {
                    Log.YazTxt("Ziplenen Yol Boş Olduğu İçin Geri Dönüldü");
                    return "";
                }

                // The result of EskiSil is ignored, so the upload below still runs if the folder
                // could not be deleted or trimmed.
                EskiSil(yol);

                if (sonuc != "")
                {
                    // The upload needs Global.Firma to be set and both YedekAl and OtoYedekAl to
                    // be true. The FTP result is only logged and does not change the returned zip
                    // path.
                    if (Global.Firma != null)
                    {
                        if (Global.Firma.YedekAl && Global.Firma.OtoYedekAl)
                        {
                            string fonsonuc = Ftp.Bas(sonuc);
                            Log.YazTxt("Ftp Sonuç : " + fonsonuc);
                        }
                    }
                }
                return sonuc;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Yedekleme Başlat Hata : " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// Returns the backup root, creating it first if it is missing. Any exception turns into an
        /// empty string.
        /// </summary>
        public static string KlasorKontrol()
        {
            try
            {
                string yol = "C:\\VelroZoYedek";

                if (Directory.Exists(yol))
                {
                    return yol;
                }
                else
                {
                    Directory.CreateDirectory(yol);
                    return yol;
                }
            }
            catch (Exception)
            {
                return "";
            }
        }

        public static string KlasorOlustur()
        {
            try
            {
                KlasorKontrol();
                // The name goes down to the second and sorts as text in time order. FazlalariSil
                // relies on this order once the folder becomes a zip.
                string zaman = DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss");
                Directory.CreateDirectory(@"C:\VelroZoYedek\" + zaman);
                Log.YazTxt("Klasör Oluşturuldu. Klasör Adı : " + zaman);
                return @"C:\VelroZoYedek\" + zaman;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Klasör Oluşturulurken Hata : " + ex.Message);
                return "";
            }
        }

        private static string Ziple(string dosyaYolu)
        {
            try
            {
                // The zip is written next to the folder, as root\<stamp>.zip. CreateFromDirectory
                // throws if that file already exists, and the catch below turns this into an empty
                // string.
                ZipFile.CreateFromDirectory(dosyaYolu, dosyaYolu + ".zip");
                Log.YazTxt("Klasör Ziplendi");
                return dosyaYolu + ".zip";
            }
            catch (Exception ex)
            {
                Log.YazTxt("Klasör Ziplenirken Hata : " + ex.Message);
                return "";
            }
        }

        /// <summary>
        /// If deleting the folder throws, FazlalariSil is skipped and false is returned, so old
        /// zips are not trimmed on that run.
        /// </summary>
        private static bool EskiSil(string dosyaYolu)
        {
            try
            {
                Directory.Delete(dosyaYolu, true);
                Log.YazTxt("Eski Klasör Silindi");
                FazlalariSil();
                return true;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Eski Klasör Silinirken Hata : " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Keeps at most 15 files in the backup root, deleting the oldest first: the names carry the
        /// date (yyyy.MM.dd_HH.mm.ss), so name order is age order.
        /// </summary>
        public static bool FazlalariSil()
        {
            try
            {
                string dizin = @"C:\VelroZoYedek";
                DirectoryInfo dizin_bilgileri = new DirectoryInfo(dizin);
                // GetFiles lists only files directly in the root, so the zips are counted while
                // any timestamped folders are not.
                FileInfo[] Dosyalar = dizin_bilgileri.GetFiles().OrderBy(d => d.Name).ToArray();

                int dosya_sayisi = Dosyalar.Length;

                // For example, with 18 files, indexes 0, 1 and 2 are deleted, the count falls to
                // 15 and the newest 15 are kept. A delete that throws ends the loop and returns
                // false.
                for (int sayac = 0; sayac < Dosyalar.Length; sayac++)
                {
                    // The count goes down with each delete, so deletion stops once 15 files remain.
                    if (dosya_sayisi > 15)
                    {
                        string isim = Dosyalar[sayac].Name;
                        string filePath = dizin + "\\" + isim;
                        File.Delete(filePath);
                        dosya_sayisi--;
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static string Yedekle(string yol, SqlConnection con)
        {
            try
            {
                // The .bak name combines the database name with its own timestamp, taken
                // separately from the folder's timestamp.
                string dosya = string.Format("{0}\\\\{1}_{2}.bak", yol, con.Database, DateTime.Now.ToString("yyyy.MM.dd_HH.mm.ss"));
                string komut = "BACKUP DATABASE @Data TO DISK = @Dosya";
                Dapper.SqlMapper.Execute(con, komut, new { Data = con.Database, Dosya = dosya });
                Log.YazTxt("Dosyaya Yedek Alındı : " + con.Database);
                return "Yedek Alındı";
            }
            catch (Exception ex)
            {
                // SQL Server resolves the disk path on its own machine and writes there under its
                // service account, so this error means the server could not write to that
                // location.
                if (ex.Message.Contains("Cannot open backup device"))
                {
                    Lib.Log.YazTxt("Hata : " + ex.Message);
                    return "Lütfen farklı bir lokasyon seçip tekrar deneyiniz!";
                }
                Lib.Log.YazTxt("Hata : " + ex.Message);
                return "Bir hata oluştu : " + ex.Message;
            }
        }

    }
}
