/*
 * Uploads a file to a remote backup API when the current firm allows automatic backup. Every
 * outcome comes back as a returned string rather than an exception.
 */
using System;
using Dapper;

namespace Lib
{
    public class Ftp
    {
        public static string Bas(string yol)
        {
            try
            {
                Log.YazTxt("Ftp Bas İşlemleri Başladı");
                if (yol == "") { return "Yol Boştu"; }
                if (Global.Firma == null) { return "Firma Boştu"; }
                // Both YedekAl and OtoYedekAl must be true, otherwise nothing is sent.
                if (Global.Firma.YedekAl && Global.Firma.OtoYedekAl)
                {
                    var client
                        = new RestSharp.RestClient("https://api.yedeksunucu.example/Api/");
                    RestSharp.RestRequest request = new RestSharp.RestRequest("DataAl", RestSharp.Method.POST);
                    // The file part is named after the file name without its extension, and
                    // FirmaId is sent as text beside it.
                    request.AddFile(System.IO.Path.GetFileNameWithoutExtension(yol), yol);
                    request.AddParameter("FirmaId", Global.Firma.Id.ToString());
                    RestSharp.IRestResponse response
                        = client.Execute(request);
                    // RestSharp's Execute reports failures through the response instead of
                    // throwing, so failed calls also reach this line and return whatever Content
                    // holds.
                    return response.Content;
                }
                else
                {
                    return "Firma İzinlerinde Hata Vardı";
                }
            }
            catch (Exception ex)
            {
                return "Hata : " + ex.Message;
            }
        }
    }
}
