/*
 * Date helpers: truncation to the start of a day, week or month, the end of a day, fixed range
 * bounds, lenient string parsing and a network time fetch. The parsing helpers return a fallback
 * date instead of throwing.
 */
using System;
using System.Globalization;

namespace Lib
{
    public class Tarih
    {

        public static DateTime GunBasi(DateTime trh)
        {
            return new DateTime(trh.Year, trh.Month, trh.Day, 0, 0, 0);
        }

        public static DateTime AyBasi(DateTime trh)
        {
            return new DateTime(trh.Year, trh.Month, 1, 0, 0, 0);
        }

        /// <summary>
        /// Weeks start on Monday, and the time of day is kept. DayOfWeek counts Sunday as 0, so
        /// Sunday steps back 6 days; Wednesday (3) adds 1-3 = -2 days to reach Monday.
        /// </summary>
        public static DateTime HaftaBasi(DateTime trh)
        {
            if (trh.DayOfWeek == DayOfWeek.Sunday)
            {
                return trh.AddDays(-6);
            }
            else
            {
                return trh.AddDays(1 - (double)trh.DayOfWeek);
            }
        }

        /// <summary>
        /// Parsing follows the current culture. An unparseable string is logged and mapped to a
        /// fixed fallback date instead of throwing.
        /// </summary>
        public static DateTime StringToTarih(string trh)
        {
            try
            {
                return System.Convert.ToDateTime(trh);
            }
            catch (Exception ex)
            {
                Log.YazTxt("Tarih StringToTarih - " + ex.Message);
                return new DateTime(1992, 08, 07);
            }
        }

        public static DateTime YilBasi()
        {
            return new DateTime(DateTime.Today.Year, 1, 1);
        }

        /// <summary>
        /// Fixed lower bound; EzeleKadar below is the matching upper bound.
        /// </summary>
        public static DateTime EzeldenBeri()
        {
            return new DateTime(1992, 1, 1);
        }

        public static DateTime EzeleKadar()
        {
            return new DateTime(2992, 1, 1, 0, 0, 0);
        }

        /// <summary>
        /// Gives the last whole second of the day: any time becomes midnight, then midnight of the
        /// next day, then one second earlier, which is 23:59:59 of the original day.
        /// </summary>
        public static DateTime GunSonu(DateTime trh)
        {
            trh = GunBasi(trh);
            trh = trh.AddDays(1);
            trh = trh.AddSeconds(-1);
            return trh;
        }

        /// <summary>
        /// Combines the date of trh with the hour, minute and second of the current clock.
        /// </summary>
        public static DateTime Simdi(DateTime trh)
        {
            return new DateTime(trh.Year, trh.Month, trh.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
        }

        /// <summary>
        /// Reads the time server's whole reply and parses the 17 characters from offset 7 as
        /// "yy-MM-dd HH:mm:ss" in UTC. AssumeUniversal converts the result to local time, and only
        /// its date is returned, as "yyyy-MM-dd". Any failure prints the message and returns
        /// "NetYok".
        /// </summary>
        public static string OnlineCek()
        {
            try
            {
                System.Net.Sockets.TcpClient tcpClient = new System.Net.Sockets.TcpClient("time.nist.gov", 13);
                using (System.IO.StreamReader streamReader = new System.IO.StreamReader(tcpClient.GetStream()))
                {
                    string s = streamReader.ReadToEnd();
                    string value = s.Substring(7, 17);
                    DateTime result = DateTime.ParseExact(value, "yy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal);
                    return result.ToString("yyyy-MM-dd");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                return "NetYok";
            }
        }

        /// <summary>
        /// Expects day, month, year order, split on any of the listed separators; only the first
        /// three parts are used, so a trailing time is ignored. A year-first string puts the year
        /// in the day slot, fails DateTime validation, and gives today.
        /// </summary>
        public static DateTime TarihToparla(string trh)
        {
            try
            {
                char[] Ayirac = { '.', '-', ':', ' ', '/' };
                string[] sonuc = trh.Split(Ayirac);
                int Yil = System.Convert.ToInt32(sonuc[2]);
                int Ay = System.Convert.ToInt32(sonuc[1]);
                int Gun = System.Convert.ToInt32(sonuc[0]);
                return new DateTime(Yil, Ay, Gun, 0, 0, 0);
            }
            catch (Exception)
            {
                return DateTime.Today;
            }

        }

    }
}
