/*
 * Sends a sales slip (frFis) as a delivery order to the MaxiJett API. SiparisGonder logs in
 * through MaxiJettService, loads the customer, maps the slip and customer into a
 * MaxiJettOrderRequest, and posts it. Login must run before SendOrder, because Login stores the
 * bearer token and cluster URL that SendOrder uses. All HTTP calls block on .Result, and every
 * outcome, including errors, is returned to the caller as a string.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;

namespace Lib
{
    public class Maxijet
    {
        /// <summary>
        /// OdemeTipi 1 maps to CASH and every other value maps to CREDIT_CARD. Failures come back
        /// as Turkish text or as "Hata: " plus the exception message, so callers can only tell
        /// success from failure by the text.
        /// </summary>
        public static string SiparisGonder(frFis Fis, int OdemeTipi)
        {
            try
            {
                dbHelper db = new dbHelper();
                var maxijetService = new MaxiJettService();

                if (!maxijetService.Login())
                {
                    return "Login başarısız";
                }

                frCari musteri = Bilgi.Cari(db.con(90), Fis.CariId);
                if (musteri == null)
                {
                    return "Cari bulunamadı";
                }

                // The last name is fixed to "." and both address lines hold the same customer
                // address. integrationOrderId is the slip Id. Both timestamps are the current UTC
                // time in ISO form with milliseconds and a Z suffix, not the slip's own date.
                var maxiOrder = new Maxijet.MaxiJettOrderRequest
                {
                    storeId = Convert.ToInt32(Ayar.MaxijetStoreId),
                    paymentType = OdemeTipi == 1 ? "CASH" : "CREDIT_CARD",
                    price = Fis.Tutar,
                    customerFirstName = musteri.Ad,
                    customerLastName = ".",
                    customerPhone = musteri.Telefon,
                    customerEmail = "info@pos.example",
                    deliveryAddress1 = musteri.Adres,
                    deliveryAddress2 = musteri.Adres,
                    deliveryAddressNote = "",
                    integrationOrderId = Fis.Id.ToString(),
                    integrationType = "BARKODPOS",
                    originalCreateOn = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                    paymentDate = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"),
                    cookingTime = 10,
                };

                string response = maxijetService.SendOrder(maxiOrder);

                // A reply without a message field yields null. A reply that is not JSON throws and
                // becomes a "Hata: " string.
                dynamic result = JsonConvert.DeserializeObject(response);
                string message = result.message;
                return message;
            }
            catch (Exception ex)
            {
                return "Hata: " + ex.Message;
            }

        }
        //REGION MODELLERİ
        public class MaxiJettService
        {
            /// <summary>
            /// These fields are read from Ayar when the service is constructed. A non-numeric store
            /// id makes Convert.ToInt32 throw at construction, which SiparisGonder's try catches.
            /// </summary>
            private string _username = Ayar.MaxijetKullaniciAdi;
            private string _password = Ayar.MaxijetSifre;
            private int _storeId = Convert.ToInt32(Ayar.MaxijetStoreId);
            private string _token;
            private string _clusterUrl;
            /// <summary>
            /// This client is shared by all instances. The Authorization header that SendOrder sets
            /// stays on it for every later request, including later Login calls.
            /// </summary>
            private static readonly HttpClient client = new HttpClient();
            public bool Login()
            {
                // The login address is fixed, but the order address is built from the clusterUrl
                // returned here.
                string loginUrl = "https://api.uat.maxijett.com/u/login-external";

                var loginData = new
                {
                    externalUserKey = _username,
                    password = _password,
                    storeId = _storeId
                };

                string json = JsonConvert.SerializeObject(loginData);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                HttpResponseMessage response = client.PostAsync(loginUrl, content).Result;
                // A non-success status returns false, but network failures surface as exceptions
                // from .Result.
                if (!response.IsSuccessStatusCode)
                    return false;

                string responseBody = response.Content.ReadAsStringAsync().Result;
                dynamic result = JsonConvert.DeserializeObject(responseBody);
                // If the reply lacks token or clusterUrl, the matching field is left null.
                _token = result.token;
                _clusterUrl = result.clusterUrl;
                return true;
            }

            public string SendOrder(MaxiJettOrderRequest order)
            {
                client.DefaultRequestHeaders.Authorization =
                    new System.Net.Http.Headers.AuthenticationHeaderValue("Bearer", _token);

                string url = $"{_clusterUrl}/o/orders/external";
                string json = JsonConvert.SerializeObject(order, Formatting.Indented);
                var content = new StringContent(json, Encoding.UTF8, "application/json");

                // The body is returned whatever the status code, so error bodies reach
                // SiparisGonder and are parsed like a success.
                HttpResponseMessage response = client.PostAsync(url, content).Result;
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// Property names are lower camel case because they are serialized as-is to JSON.
        /// Properties left unset, such as paymentTicketType and the coordinates, are sent as null.
        /// The initialized ones default to DELIVERY_ASAP, HOT, 10, BARKODPOS and PHONE.
        /// </summary>
        public class MaxiJettOrderRequest
        {
            public int storeId { get; set; }
            public string paymentType { get; set; } // CASH veya CREDIT_CARD
            public string paymentTicketType { get; set; }

            public decimal price { get; set; }
            public string customerFirstName { get; set; }
            public string customerLastName { get; set; }
            public string customerPhone { get; set; }
            public string customerEmail { get; set; }

            public string deliveryType { get; set; } = "DELIVERY_ASAP";
            public string deliveryAddress1 { get; set; }
            public string deliveryAddress2 { get; set; }
            public string deliveryAddressNote { get; set; }
            public double? deliveryLatitude { get; set; }
            public double? deliveryLongitude { get; set; }

            public string warmthType { get; set; } = "HOT";
            public int cookingTime { get; set; } = 10;

            public string originalCreateOn { get; set; } // yyyy-MM-ddTHH:mm:ss.fffZ
            public string paymentDate { get; set; }
            public string integrationOrderId { get; set; } // KENDi Siparis ID
            public string integrationType { get; set; } = "BARKODPOS"; // sabit
            public string orderOrigin { get; set; } = "PHONE";
        }


        //ENDREGİON

    }
}
