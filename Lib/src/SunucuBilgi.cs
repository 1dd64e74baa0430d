/*
 * Fetches company records and a version number from a remote web API. Each request is POSTed
 * through SunucuGenel.GonderServis, and the JSON reply is read with Newtonsoft.Json. The three
 * frFirma lookups differ only in the query parameter (Id, Md5 or Anahtar), and each one logs
 * errors to the text log and returns null.
 */
using System;
using System.Data.SqlClient;

using Newtonsoft.Json;


namespace Lib
{
    public class SunucuBilgi
    {

        /// <summary>
        /// The Id is appended to the query string as is. A failed request gives the empty string
        /// from GonderServis, which is then passed to the deserializer.
        /// </summary>
        public static frFirma SerBilgiFirmaId(int Id)
        {
            try
            {
                string Adres = "https://api.velrozo.example/Api/BilgiFirma?Id=" + Id;
                string Sonuc = SunucuGenel.GonderServis(Adres);

                frFirma M = JsonConvert.DeserializeObject<frFirma>(Sonuc);
                return M;

            }
            catch (Exception ex)
            {
                Log.YazTxt("Firma Bilgi Öğrenilirken Hata : " + ex.Message);
                return null;
            }

        }

        public static frFirma SerBilgiFirmaMd5(string Md5)
        {
            try
            {
                string Adres = "https://api.velrozo.example/Api/BirgiFirmaMd5?Md5=" + Md5;
                string Sonuc = SunucuGenel.GonderServis(Adres);
                if (Sonuc != null)
                {
                    frFirma M = JsonConvert.DeserializeObject<frFirma>(Sonuc);
                    return M;
                }
                return null;
            }
            catch (Exception ex)
            {
                Log.YazTxt("Firma Bilgi Öğrenilirken Hata : " + ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Any exception during the request or the parsing is logged with its message, and null is
        /// returned.
        /// </summary>
        public static frFirma SerBilgiFirmaAnahtar(string Anahtar)
        {
            try
            {
                string Adres = "https://api.velrozo.example/Api/BilgiFirmaAnahtar?Anahtar=" + Anahtar;
                string Sonuc = SunucuGenel.GonderServis(Adres);
                frFirma M = JsonConvert.DeserializeObject<frFirma>(Sonuc);
                return M;

            }
            catch (Exception ex)
            {
                Log.YazTxt("Firma Bilgi Öğrenilirken Hata : " + ex.Message);
                return null;
            }

        }

        /// <summary>
        /// Returns the version from the reply's Message when Status is true, and 0 otherwise. Any
        /// exception, including a null reply object, also gives 0 without logging. Example: Status
        /// true with Message "1.25" gives 1.25.
        /// </summary>
        public static decimal SerVersiyon(int FirmaId)
        {
            try
            {
                string Adres = "https://api.velrozo.example/Api/GetVersiyon?FirmaId=" + FirmaId + "&Pro=VelrozoRes";
                string Sonuc = SunucuGenel.GonderServis(Adres);
                ApiResult Gel = JsonConvert.DeserializeObject<ApiResult>(Sonuc);

                decimal versiyon = 0;
                // Message holds the version as text with a dot, read the same on every locale.
                if (Gel.Status)
                    versiyon = Convert.ToDecimal(Gel.Message, System.Globalization.CultureInfo.InvariantCulture);
                return versiyon;
            }
            catch (Exception)
            {
                return 0;
            }

        }



    }
}
