/*
 * Static helpers that write values as text for SQL-style statements and read numbers back from
 * text. The writers use "." as the decimal separator, an unquoted NULL for very old dates and
 * N'...' for strings. The readers return 0 on any failure, so bad input looks the same as a real
 * zero.
 */
using System;

namespace Lib
{
    public static class Format
    {


        /// <summary>
        /// Keeps at most three decimals, rounded, with trailing zeros dropped, so 12.5000 gives
        /// "12.5" and 3.14159 gives "3.142". The Replace turns a comma decimal separator from the
        /// current culture into a dot.
        /// </summary>
        public static string Fyt(decimal fiyat)
        {
            return fiyat.ToString("0.###").Replace(",", ".");
        }

        public static string Bit(bool durum)
        {
            string gonderilen = "0";
            if (durum)
            {
                gonderilen = "1";
            }
            return gonderilen;
        }

        /// <summary>
        /// Works the same as Fyt, but keeps up to five decimals.
        /// </summary>
        public static string Dec(decimal val)
        {
            return val.ToString("0.#####").Replace(",", ".");
        }

        /// <summary>
        /// Only strips single quotes, without trimming or wrapping. A null val throws.
        /// </summary>
        public static string Yazi(string val)
        {
            val = val.Replace("'", ""); // tırnak işaretini sil              
            return val;
        }

        /// <summary>
        /// Null becomes N''. Otherwise quotes are dropped and the text is trimmed, so " ab'c "
        /// gives N'abc'.
        /// </summary>
        public static string Str(string val)
        {
            if (val == null) val = "";
            string gelen = val.Replace("'", "").Trim(); // tırnak işaretini sil              
            return "N'" + gelen + "'";
        }

        public static string Trh(DateTime val, bool saatli)
        {
            // Any date more than 50 years before today, such as DateTime.MinValue, is written as
            // NULL with no quotes.
            if (val < DateTime.Today.AddYears(-50))
            {
                return "NULL";
            }

            string gonderilen = string.Format("'{0}'", val.ToString("yyyy.MM.dd"));
            if (saatli) gonderilen = string.Format("'{0}'", val.ToString("yyyy.MM.dd HH:mm:ss"));

            return gonderilen;
        }

        public static string Bugun()
        {
            return DateTime.Today.ToString("yyyy-MM-dd");
        }
        public static decimal StringToDecimal(string rakam)
        {
            try
            {
                rakam = rakam.Trim();
                decimal sonuc = Convert.ToDecimal(rakam);
                return sonuc;
            }
            catch (Exception ex)
            {
                string x = ex.ToString();
                return 0M;
            }
        }

        /// <summary>
        /// Unlike StringToInt it does not call Trim, and it logs the error before returning 0.
        /// </summary>
        public static int Int(string _Sayi)
        {
            try
            {
                int sonuc = Convert.ToInt32(_Sayi);
                return sonuc;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Sayi Int Cevir :" + ex.Message);
                return 0;
            }
        }

        public static int StringToInt(string rakam)
        {
            try
            {
                rakam = rakam.Trim();
                int sonuc = Convert.ToInt32(rakam);
                return sonuc;
            }
            catch (Exception ex)
            {
                string x = ex.ToString();
                return 0;
            }
        }
    }
}
