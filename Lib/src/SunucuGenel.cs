/*
 * Talks to the remote API. GonderServis POSTs to a URL with an empty body and returns the response
 * text, and Sorgu sends a code through it. Failures are swallowed: GonderServis returns the empty
 * string instead of throwing.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Net;

namespace Lib
{
    public class SunucuGenel
    {

        /// <summary>
        /// A true result does not confirm the request reached the server, because GonderServis
        /// catches its own errors and returns an empty string. False comes only from an exception
        /// outside that call.
        /// </summary>
        public static bool Sorgu(string Kod)
        {
            try
            {
                string Adres = "https://api.velrozo.example/Api/Sorgu?Kod=" + Kod;
                GonderServis(Adres);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }


        /// <summary>
        /// The query travels in the URL, so the POST body is zero bytes. Gzip replies are
        /// decompressed and the whole body is read as text. Any failure, including a non-success
        /// status that makes GetResponse throw, returns "".
        /// </summary>
        public static string GonderServis(string url)
        {
            try
            {
                string result = string.Empty;
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.ContentType = "application/x-www-form-urlencoded";
                httpWebRequest.Method = "POST";
                httpWebRequest.ContentLength = 0L;

                httpWebRequest.PreAuthenticate = true;
                httpWebRequest.AllowWriteStreamBuffering = false;
                httpWebRequest.AutomaticDecompression = DecompressionMethods.GZip;

                using (HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse())
                {
                    using (Stream responseStream = httpWebResponse.GetResponseStream())
                    {
                        using (StreamReader streamReader = new StreamReader(responseStream))
                        {
                            result = streamReader.ReadToEnd();

                        }
                    }
                }
                return result;

            }
            catch (Exception)
            {
                return "";
            }
        }


    }
}
