/*
 * Collects a firm's local data into one SunucuGonderModel and posts it as JSON to the central
 * Aktarim endpoint. The model holds accounts with today's statements, categories, cash, receipts,
 * product sales, products, logs, daily Z reports and table and waiter totals. Gonder marks every
 * failure with an "Error: " prefix, and AktarimBaslat checks that prefix to decide between false
 * and marking the sent log rows. AlZRapor, AlMasaSatis and AlGarsonSatis share the same loop over
 * SunucuGun days ending today. Each logs its errors to the database and returns an empty list
 * instead of throwing. Every query is given its own db.con(90) connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using Lib;

namespace TalvaDex
{
    public class Sunucu
    {
        /// <summary>
        /// Pushes the last SunucuGun days of data for this firm to the central server. Returns true
        /// when transfer is off or the firm is unknown, and false when the upload fails or an
        /// exception escapes.
        /// </summary>
        public static bool AktarimBaslat(int FirmaId)
        {
            try
            {
                // This helper only supplies connections. Each Lib.Liste call below gets a fresh
                // db.con(90) instead of sharing one open connection.
                dbHelper db = new dbHelper();

                frFirma firma = SunucuBilgi.SerBilgiFirmaId(FirmaId);
                if (firma != null)
                {
                    if (firma.Aktarim)
                    {
                        // A stored value of 0 means the default of 2 days, covering today and
                        // yesterday.
                        int SunucuGun = firma.AktarimGun;
                        if (SunucuGun == 0)
                        {
                            SunucuGun = 2;
                        }

                        // For example, with SunucuGun 2 the offset is (2 - 1) * -1 = -1, so
                        // basTarih is yesterday at midnight. With 1 it is today at midnight.
                        DateTime basTarih = DateTime.Today.AddDays((SunucuGun - 1) * -1);

                        SunucuGonderModel model = new SunucuGonderModel();
                        model.FirmaId = FirmaId;
                        model.ListeCari = Lib.Liste.Cari(db.con(90), 0);
                        foreach (var item in model.ListeCari)
                        {
                            // Each account's statement covers only today, whatever SunucuGun is.
                            // It costs one query per account, and the entries are then sorted
                            // oldest first.
                            item.Ekstre = Lib.Liste.FisDetay(db.con(90), 0, item.Id, 0, true, false, DateTime.Today, DateTime.Today, null);

                            if (item.Ekstre != null)
                            {
                                item.Ekstre = item.Ekstre.OrderBy(u => u.Tarih).ToList();
                            }
                        }
                        model.ListeKategori = Lib.Liste.KategoriTumu(db.con(90), true);
                        model.ListeKasa = Lib.Liste.Kasa(db.con(90), basTarih, Tarih.GunSonu(DateTime.Today));
                        model.ListeFis = Lib.Liste.SunucuFis(db.con(90), basTarih).ToList();
                        model.ListeUrunSatis = Lib.Liste.UrunSatisMobil( db.con(90), basTarih, Tarih.GunSonu(DateTime.Today));
                        model.ListeFisDetayHareket = Lib.Liste.FisDetayHareket(db.con(90), basTarih);

                        if (Lib.Ayar.RestoranModu)
                        {
                            model.ListeUrun = Lib.Liste.UrunlerStokFnc(db.con(90), 1, 0);
                        }
                        else
                        {
                            model.ListeUrun = Lib.Liste.UrunlerStok(db.con(90), 1);
                            model.ListeUrun = model.ListeUrun.Where(u => u.SatisFiyat > 0 && u.Stok > 0).ToList();
                            // This cap applies only outside restaurant mode and after the price
                            // and stock filter. With 800 matching products only the first 300 are
                            // sent, while exactly 750 are all sent.
                            if (model.ListeUrun.Count > 750)
                            {
                                model.ListeUrun = model.ListeUrun.GetRange(0, 300);
                            }
                        }
                   
                        model.ListeMinimal = Lib.Liste.UrunlerMinimal(db.con(90));
                        model.ListeLog = Lib.Liste.LogListe(db.con(90));
                        model.ListeZRapor = AlZRapor(SunucuGun);
                        model.LocalVersiyon = Reg.VersiyonOgren();
                        model.ListeMasaSatis = AlMasaSatis(SunucuGun);

                        model.ListeGarsonSatis = AlGarsonSatis(SunucuGun);

                        // DataAdi joins the registry's SQL server and database names as "server --
                        // data".
                        model.DataAdi = Reg.OkuSQL("SQLServer") + " -- " + Reg.OkuSQL("SQLData");
                        string cevap = Gonder("", model);
                        // Only the prefix is checked, so a successful response whose body itself
                        // starts with "Error: " is also treated as a failure.
                        if (cevap.StartsWith("Error: "))
                        {
                            Lib.Log.YazTxt("Sunucu Aktarım Hatası : " + cevap);
                            return false;
                        }
                        Lib.Log.YazTxt("Sunucu Yedeklendi");
                        // Only the log rows that went out in ListeLog are marked as sent.
                        if (model.ListeLog != null && model.ListeLog.Count > 0)
                            Dapper.SqlMapper.Execute(db.con(90), "Update frLog Set Gon=@Gon Where Id in @Idler", new { Gon = true, Idler = model.ListeLog.Select(l => l.Id).ToList() });
                    }
                }

                // It also returns true when the firm is not found or transfer is switched off for
                // it, so true does not prove anything was sent.
                return true;
            }
            catch (Exception ex)
            {
                // The failure is logged to the database with this class and method name, using a
                // new connection because the one in the try block is out of scope.
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return false;
            }
        }

        private static string Gonder(string json, SunucuGonderModel model)
        {
            try
            {
                // This sets TLS 1.2 on the process-wide ServicePointManager, so it also affects
                // any other HTTP calls the process makes afterwards.
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
                var client = new RestClient("https://api.velrozo.example/Api/");
                var request = new RestRequest("Aktarim", Method.POST);
                request.RequestFormat = DataFormat.Json;
                request.AddBody(model);
                // int.MaxValue milliseconds gives the request effectively no client timeout, so a
                // stalled upload blocks the caller.
                request.Timeout = int.MaxValue;
                IRestResponse response = client.Execute(request);

                // RestSharp sets ErrorMessage for transport failures such as DNS or connection
                // errors. Responses that were received but are not 2xx are handled next, with the
                // status code and body.
                if (response.ErrorMessage != null)
                    return "Error: " + response.ErrorMessage;
                if (!response.IsSuccessful)
                    return "Error: " + (int)response.StatusCode + " " + response.Content;

                return response.Content;
            }
            catch (Exception ex)
            {
                return "Error: " + ex.Message;
            }

        }

        private static List<ZRapor> AlZRapor(int SunucuGun)
        {
            try
            {
                dbHelper db = new dbHelper();
                DateTime bas = Tarih.GunBasi(DateTime.Today);
                DateTime bit = Tarih.GunSonu(DateTime.Today);

                int Sayi = SunucuGun * -1;

                List<ZRapor> liste = new List<ZRapor>();
                // i runs from 0 down to -(SunucuGun - 1). With SunucuGun 2 it yields today and
                // yesterday, and with 0 or less the loop does not run.
                for (int i = 0; i > Sayi; i--)
                {
                    DateTime StrBasTarih = bas.AddDays(i);
                    DateTime StrBitTarih = bit.AddDays(i);

                    StrBasTarih = Tarih.GunBasi(StrBasTarih);
                    StrBitTarih = Tarih.GunSonu(StrBitTarih);

                    ZRapor rapor = Lib.Bilgi.ZRapor(db.con(90), true, StrBasTarih, StrBitTarih, 0, false);

                    // These strings use DateTime.ToString with the current culture, so their
                    // format depends on the machine's regional settings.
                    rapor.strBasTarih = StrBasTarih.ToString();
                    rapor.strBitTarih = StrBitTarih.ToString();

                    liste.Add(rapor);
                }

                return liste;
            }
            catch (Exception ex)
            {
                // An error on any single day discards the reports already collected for the other
                // days, and an empty list is sent.
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return new List<ZRapor>();
            }
        }

        private static List<SunucuMasaSatis> AlMasaSatis(int SunucuGun)
        {
            try
            {
                dbHelper db = new dbHelper();
                DateTime bas = Tarih.GunBasi(DateTime.Today);
                DateTime bit = Tarih.GunSonu(DateTime.Today);

                int Sayi = SunucuGun * -1;

                List<SunucuMasaSatis> liste = new List<SunucuMasaSatis>();
                for (int i = 0; i > Sayi; i--)
                {
                    DateTime BasTarih = bas.AddDays(i);
                    DateTime BitTarih = bit.AddDays(i);

                    BasTarih = Tarih.GunBasi(BasTarih);
                    BitTarih = Tarih.GunSonu(BitTarih);

                    var Fis = Liste.Fis(db.con(90), true, BasTarih, BitTarih, 16, false, true , 0 , true);
                    // Each day's receipts are grouped by MasaAd, summing OdenenTutar per table,
                    // and every resulting row is stamped with that day's start.
                    var gunluk = Fis.GroupBy(x => x.MasaAd)
                        .Select(g => new SunucuMasaSatis()
                        {
                            Tarih = BasTarih,
                            Masa = g.Key,
                            Tutar = g.Sum(x => x.OdenenTutar)
                        }).OrderByDescending(x => x.Tutar).ToList();

                    liste.AddRange(gunluk);
                }
                // The final order is newest day first, and within a day the largest total first.
                return liste.OrderByDescending(x => x.Tarih).ThenByDescending(x => x.Tutar).ToList();
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return new List<SunucuMasaSatis>();
            }
        }


        private static List<SunucuGarsonSatis> AlGarsonSatis(int SunucuGun)
        {
            try
            {
                dbHelper db = new dbHelper();
                DateTime bas = Tarih.GunBasi(DateTime.Today);
                DateTime bit = Tarih.GunSonu(DateTime.Today);

                int Sayi = SunucuGun * -1;

                List<SunucuGarsonSatis> liste = new List<SunucuGarsonSatis>();
                for (int i = 0; i > Sayi; i--)
                {
                    DateTime BasTarih = bas.AddDays(i);
                    DateTime BitTarih = bit.AddDays(i);

                    BasTarih = Tarih.GunBasi(BasTarih);
                    BitTarih = Tarih.GunSonu(BitTarih);

                    var Fis = Liste.Fis(db.con(90), true, BasTarih, BitTarih, 16, false,true, 0 , true);
                    // This is the same day loop as AlMasaSatis, but receipts are grouped by
                    // Kullanici, giving one total per user per day.
                    var gunluk = Fis.GroupBy(x => x.Kullanici)
                        .Select(g => new SunucuGarsonSatis()
                        {
                            Tarih = BasTarih,
                            Garson = g.Key,
                            Tutar = g.Sum(x => x.OdenenTutar)
                        }).OrderByDescending(x => x.Tutar).ToList();

                    liste.AddRange(gunluk);
                }
                return liste.OrderByDescending(x => x.Tarih).ThenByDescending(x => x.Tutar).ToList();
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name, "");
                return new List<SunucuGarsonSatis>();
            }
        }
    }
}
