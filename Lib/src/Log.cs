/*
 * Writes log entries to text files on C:\ in windows-1254 encoding or to the frLog database table
 * through Dapper, and also reads a number from a text file. Yzdb builds an frLog from an exception
 * and passes it to LogYazDb. LogYazDb inserts the row and then appends a readable copy through
 * YazTxtDetay; if anything in it throws, only the exception message goes to the plain text log
 * through YazTxt. Each method catches its own exceptions and reports failure as false or 0 instead
 * of throwing.
 */
using Dapper;
using System;
using System.Data.SqlClient;
using System.IO;
using System.Text;

namespace Lib
{
    public class Log
    {
        /// <summary>
        /// Opens C:\HuginLog.txt in append mode and writes one line, the current time in the
        /// default format followed by the text. On failure it prints the message to the console and
        /// returns false.
        /// </summary>
        public static bool YazHg(string yazi)
        {
            try
            {
                StreamWriter sw = new StreamWriter(@"C:\HuginLog.txt", true, System.Text.Encoding.GetEncoding("windows-1254"));
                sw.WriteLine(DateTime.Now.ToString() + " " + yazi);
                sw.Close();
                return true;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
                return false;
            }
        }
        /// <summary>
        /// Same as YazHg but writes to C:\BarkodSoftLog.txt and fails silently. LogYazDb uses it as
        /// its fallback when the database insert throws.
        /// </summary>
        public static bool YazTxt(string yazi)
        {
            try
            {
                StreamWriter sw = new StreamWriter(@"C:\BarkodSoftLog.txt", true, System.Text.Encoding.GetEncoding("windows-1254"));
                sw.WriteLine(DateTime.Now.ToString() + " " + yazi);
                sw.Close();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 0 when the first field does not match and also on any exception: a missing file,
        /// an empty file (a null line), fewer than three fields, or text that is not numeric. So a
        /// 0 result cannot be told apart from a real computed 0.
        /// </summary>
        public static int NoNetSayiOgren(string IslemciIlkUc)
        {
            try
            {
                // Only the first line of the file is read, using the system default encoding.
                StreamReader sr = new StreamReader(@"C:\Windows\Windows.Codecs.txt", System.Text.Encoding.Default);
                string tüm_satir = "";
                tüm_satir = sr.ReadLine();
                sr.Close();

                string[] SayilarArray = tüm_satir.Split('#');
                string Sayilar = "";

                if (IslemciIlkUc == SayilarArray[0])
                {
                    // The two fields are joined as text, not added. For example, the line
                    // "ABC#1#5" with argument "ABC" gives "15", so the method returns 14. The line
                    // "ABC#0#1" gives "01", which returns 0.
                    Sayilar = SayilarArray[1] + SayilarArray[2];
                    int neyarsın = Convert.ToInt32(Sayilar) - 1;
                    return neyarsın;
                }
                else
                {
                    return 0;
                }


            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Fills LocalIp and Tarih on the passed object before writing, so the caller's frLog
        /// instance is modified. The file is C:\TalvaDexLog.txt in windows-1254.
        /// </summary>
        public static bool YazTxtDetay(frLog log)
        {
            try
            {
                log.LocalIp = Genel.GetLocalIp();
                log.Tarih = DateTime.Now;
                // Because this is a verbatim interpolated string, the literal line breaks and
                // indentation become part of the output. Together with Environment.NewLine, this
                // puts a whitespace-only line between each field.
                string yazi = $@"Detay: {log.Detay}
                                 {Environment.NewLine} Form: {log.Form}
                                 {Environment.NewLine} Tarih: {log.Tarih.ToString("dd.MM.yyyy HH:mm")}
                                 {Environment.NewLine} Kullanici: {log.Kullanici}
                                 {Environment.NewLine} Islem: {log.Islem}
                                 {Environment.NewLine} Exc: {log.Exc}
                                 {Environment.NewLine} LocalIp {log.LocalIp}
                                 {Environment.NewLine}
                                ";
                StreamWriter sw = new StreamWriter(@"C:\TalvaDexLog.txt", true, Encoding.GetEncoding("windows-1254"));
                // The first timestamp uses the default DateTime format on its own line, while the
                // Tarih field inside the block uses dd.MM.yyyy HH:mm.
                sw.WriteLine(DateTime.Now.ToString() + Environment.NewLine + yazi);
                sw.Close();
                return true;
            }
            catch (Exception x)
            {
                Console.WriteLine(x.Message);
                return false;
            }
        }

        /// <summary>
        /// Single quotes are stripped from the exception message and the detail text. A null exc or
        /// detay throws inside the try and yields false. The method returns true once LogYazDb has
        /// been called, whatever LogYazDb itself returns.
        /// </summary>
        public static bool Yzdb(SqlConnection con, Exception exc, string form, string islem, string detay = "")
        {
            try
            {
                frLog log = new frLog { Exc = exc.Message.Replace("'", ""), Form = form, Islem = islem, Kullanici = Global.AktifKullaniciId, Detay = detay.Replace("'", "") };
                LogYazDb(con, log);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// The insert is parameterized. The Tarih and Kullanici values come from DateTime.Now and
        /// Global.AktifKullaniciId, not from the passed object. Gon is always stored as false. The
        /// caller's log object gets its LocalIp overwritten.
        /// </summary>
        public static bool LogYazDb(SqlConnection con, frLog log)
        {
            try
            {
                log.LocalIp = Genel.GetLocalIp();
                string sql = @"INSERT INTO [frLog]
                                       ([Detay]
                                       ,[Form]
                                       ,[Tarih]
                                       ,[Kullanici]
                                       ,[Islem]
                                       ,[Exc]
                                       ,[LocalIp]
                                       ,[Gon])
                                 VALUES
                                       (@Detay
                                       ,@Form
                                       ,@Tarih
                                       ,@Kullanici
                                       ,@Islem
                                       ,@Exc
                                       ,@LocalIp
                                       ,@Gon
                                )";

                var rows = con.Execute(sql, new
                {
                    Detay = log.Detay,
                    Form = log.Form,
                    Tarih = DateTime.Now,
                    Kullanici = Global.AktifKullaniciId,
                    Islem = log.Islem,
                    Exc = log.Exc,
                    LocalIp = log.LocalIp,
                    Gon = false
                });
                // The text copy is written only after Execute succeeds. YazTxtDetay sets log.Tarih
                // to its own time.
                YazTxtDetay(log);
                if (rows > 0) return true; else return false;
            }
            catch (Exception ex)
            {

                // When the insert or the IP lookup throws, no detail file is written. Only the
                // exception message reaches C:\BarkodSoftLog.txt.
                YazTxt(ex.Message);
                return false;
            }
        }
    }
}
