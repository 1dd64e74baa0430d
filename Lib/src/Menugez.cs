/*
 * Builds a snapshot of the tables, categories and QR-flagged products from the local database into
 * a MenuGuncelleModel and posts it as JSON to a QR menu service. MenuGuncelle checks the firm id
 * and the data name before any database access, then fills the model and hands it to Gonder.
 * ListePaket fetches the firm's pending package orders. Errors come back as message strings, or as
 * an empty list from ListePaket.
 */
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Lib
{
    public class Menugez
    {

        public static string MenuGuncelle()
        {
            try
            {
                dbHelper db = new dbHelper();
                MenuGuncelleModel model = new MenuGuncelleModel();
                model.ListeKategori = new List<mnKategori>();
                model.FirmaId = Global.Firma.MgId;
                model.EpDataAdi = Reg.OkuSQL("SQLData");
                // A FirmaId of 0 is treated as not configured.
                if (model.FirmaId == 0) return "Lütfen ayarlardan menü firma bilgisi girin";
                if (model.EpDataAdi == "") return "Data adı hatalı";

                //+MASALARI EKLE
                var masalar = Liste.Masa(db.con(90), 0);
                foreach (var m in masalar)
                {
                    var mnMasa = new mnMasa { Aktif = m.Aktif, EpId = m.Id, Masa = m.Ad };
                    // The list is created only when at least one table exists, so with no tables
                    // ListeMasa is sent as null.
                    if (model.ListeMasa == null) model.ListeMasa = new List<mnMasa>();
                    model.ListeMasa.Add(mnMasa);
                }

                //KATEGORİ VE ÜRÜNLERİ EKLE
                var kategoriler = Liste.Kategori(db.con(90), true);
                foreach (var k in kategoriler)
                {
                    var kategori = new mnKategori { Ad = k.Ad, AdTr = k.Ad, EpId = k.Id, SiraNo = k.SiraNo };
                    kategori.ListeUrun = new List<mnUrun>();
                    var urunler = Liste.Urunler(db.con(90), k.Id, true);
                    if (urunler == null) urunler = new List<frUrun>();
                    // A null product list is treated as empty, and only products with Qr set are
                    // kept.
                    urunler = urunler.Where(u => u.Qr).ToList();
                    foreach (var u in urunler)
                    {
                        var mnUrun = new mnUrun { Ad = u.Ad, SiraNo = u.SiraNo, EpId = u.Id, Fiyat = u.SatisFiyat, AdTr = u.Ad, AciklamaTr = u.Aciklama };
                        if (model.ListeKategori == null) model.ListeKategori = new List<mnKategori>();
                        kategori.ListeUrun.Add(mnUrun);
                    }
                    // Categories with no QR products are left out of the payload.
                    if (kategori.ListeUrun != null && kategori.ListeUrun.Count > 0)
                    {
                        model.ListeKategori.Add(kategori);
                    }
                }
                string sonuc = Gonder(model);

                return sonuc;
            }
            catch (Exception x)
            {
                return x.Message;
            }
        }
        private static string Gonder(MenuGuncelleModel model)
        {
            try
            {
                // This sets TLS 1.2 for the whole process before each send.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

                var client = new RestClient("https://api.qrmenu.example/api/");
                var request = new RestRequest("MenuGuncelleBsr", Method.POST);
                request.RequestFormat = DataFormat.Json;
                request.AddBody(model);
                // With int.MaxValue as the timeout, the call effectively waits with no time limit.
                request.Timeout = int.MaxValue;
                var response = client.Execute(request);
                // Only transport-level failures get the "Error: " prefix. An HTTP error status
                // with no ErrorMessage returns its body as if it were a normal reply.
                if (response.ErrorMessage != null)
                {
                    return "Error: " + response.ErrorMessage;
                }
                return response.Content;
            }
            catch (Exception x)
            {
                return x.Message;
            }
        }
        public static List<mnPaket> ListePaket()
        {
            try
            {
                // The firm's MgId is appended unescaped as the FirmaId query value.
                string url = "https://api.qrmenu.example/api/MgCekPaketBekleyen?FirmaId=" + Global.Firma.MgId;
                string response = SunucuGenel.GonderServis(url);

                var sonuc = JsonConvert.DeserializeObject<List<mnPaket>>(response);
                // A body of "null" deserializes to null and becomes an empty list here. Any
                // exception also yields an empty list.
                sonuc = sonuc ?? new List<mnPaket>();
                return sonuc;
            }
            catch (Exception)
            {
                return new List<mnPaket>();
            }
        }
    }
}
