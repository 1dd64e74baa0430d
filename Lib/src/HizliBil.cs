/*
 * Obtains a token from a remote REST API using two POST requests with JSON bodies.
 * KullaniciAdiSifreAl sends secretKey, username and password to an encrypt endpoint and caches the
 * username and password it gets back in two static fields. Login sends those values with an apiKey
 * to a login endpoint and returns the Token of the first element in the returned array. TokenAl
 * chains the two, running the encrypt step only while the cached username is empty, and turns any
 * error into a returned string.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;

namespace Lib
{
    public class HizliBil
    {
        /// <summary>
        /// An empty value means the encrypt step has not yet succeeded. Both fields are static, so
        /// every caller in the process shares them.
        /// </summary>
        static string GelenKullaniciAdi = "";
        static string GelenSifre = "";


        public static EncryptResponse KullaniciAdiSifreAl()
        {
            try
            {
                string encryptUrl = "https://econnecttest.hizliteknoloji.com.tr/HizliApi/RestApi/UtilEncrypt";

                var encryptRequest = (HttpWebRequest)WebRequest.Create(encryptUrl);
                encryptRequest.Method = "POST";
                encryptRequest.ContentType = "application/json";

                string encryptJson = @"{
                    ""secretKey"": ""YOUR_SECRET_KEY"",
                    ""username"": ""YOUR_USERNAME"",
                    ""password"": ""YOUR_PASSWORD""
                    }";

                // Disposing the writer closes the request stream, and that has to happen before
                // GetResponse is called.
                using (var sw = new StreamWriter(encryptRequest.GetRequestStream()))
                {
                    sw.Write(encryptJson);
                    sw.Flush();
                }

                // GetResponse throws WebException for non-success status codes, so those end up in
                // the catch below.
                var encryptResponse = (HttpWebResponse)encryptRequest.GetResponse();

                string encryptText = "";
                using (var sr = new StreamReader(encryptResponse.GetResponseStream()))
                {
                    encryptText = sr.ReadToEnd();
                }


                // A response body of "null" yields a null result, so the next line throws and the
                // error is rewrapped as an "Encrypt hatası" exception.
                var encryptResult = JsonConvert.DeserializeObject<EncryptResponse>(encryptText);

                GelenKullaniciAdi = encryptResult.username;

                GelenSifre = encryptResult.password;

                return encryptResult;
            }
            catch (Exception ex)
            {
                // Only ex.Message is carried into the new exception; the original is not attached
                // as InnerException.
                throw new Exception("Encrypt hatası: " + ex.Message);
            }
        }


        public static string Login(string encUser, string encPass)
        {
            try
            {
                string loginUrl = "https://econnecttest.hizliteknoloji.com.tr/HizliApi/RestApi/Login";

                var loginRequest = (HttpWebRequest)WebRequest.Create(loginUrl);
                loginRequest.Method = "POST";
                loginRequest.ContentType = "application/json";

                // In this interpolated verbatim string, {{ and }} become literal braces and ""
                // becomes a quote, so encUser and encPass are placed inside JSON string values.
                string loginJson = $@"{{
                        ""apiKey"": ""YOUR_API_KEY"",
                        ""username"": ""{encUser}"",
                        ""password"": ""{encPass}""
                    }}";

                using (var swl = new StreamWriter(loginRequest.GetRequestStream()))
                {
                    swl.Write(loginJson);
                    swl.Flush();
                }

                var loginResponse = (HttpWebResponse)loginRequest.GetResponse();

                string loginText = "";
                using (var srl = new StreamReader(loginResponse.GetResponseStream()))
                {
                    loginText = srl.ReadToEnd();
                }

                // The body must be a JSON array. An empty array yields null through FirstOrDefault
                // and ?., while an object throws and becomes a "Login hatası" exception.
                var loginResult = JsonConvert.DeserializeObject<List<LoginResponse>>(loginText);
                return loginResult.FirstOrDefault()?.Token;
            }
            catch (Exception ex)
            {
                throw new Exception("Login hatası: " + ex.Message);
            }
        }

        public static string TokenAl()
        {
            try
            {
                // A failed encrypt step leaves the cache empty, so the next TokenAl call tries
                // that step again.
                if (GelenKullaniciAdi == "")
                {
                    KullaniciAdiSifreAl();
                }
                string token = Login(GelenKullaniciAdi, GelenSifre);
                return token;
            }
            catch (Exception ex)
            {

                // TokenAl never throws; errors come back as text, for example "Hata Login hatası:
                // ...". Callers must therefore tell a real token apart from a string that starts
                // with "Hata ".
                return "Hata "+ex.Message;
            }

        }

        // RESPONSE CLASSLARI
        public class EncryptResponse
        {
            public string username { get; set; }
            public string password { get; set; }
        }

        public class LoginResponse
        {
            public string Token { get; set; }
        }
    }
}
