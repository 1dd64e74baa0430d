/*
 * Sends one sale, picked by FisId, to a payment terminal over HTTP and returns the terminal's
 * answer as text. Sat reads the sale's header, lines and payments through Bilgi and Liste, and
 * builds one JSON body from a single-quoted string template. It calls Pair first and posts to
 * CompleteSale only when Pair returns exactly "OK". The terminal address and serial number come
 * from Ayar, and the request and reply are written to the text log through Log.YazTxt. Sat reports
 * failures as returned strings rather than exceptions, and the nested classes give the pairing and
 * sale replies a shape Json.NET can fill.
 */
using Microsoft.Win32;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Threading;

namespace Lib
{
    public class Pavo
    {

        /// <summary>
        /// On a completed post the result is the terminal's raw reply body. Otherwise it is a
        /// message string: the FisId check text, the pairing failure text, or "Hata : " followed by
        /// the RestSharp or exception message. Empty tc, ad, sehir and ilce fall back to fixed
        /// defaults, so the customer block is always filled.
        /// </summary>
        public static string Sat(SqlConnection con, int FisId, string tc, string ad, string sehir, string ilce)
        {
            try
            {
                // This check runs before any database access, so a zero or negative id returns at
                // once.
                if (FisId < 1)
                    return ("Fis Id Hatalı");

                // The default tc has 11 characters, so a sale sent without one goes out with
                // CustomerType 1.
                if (string.IsNullOrEmpty(tc))
                    tc = "11111111111";
                if (string.IsNullOrEmpty(ad))
                    ad = "NİHAİ TÜKETİCİ";
                if (string.IsNullOrEmpty(sehir))
                    sehir = "İzmir";
                if (string.IsNullOrEmpty(ilce))
                    ilce = "Konak";

                // Of what these reads return, only fis.Id is used, along with UrunId, Fiyat,
                // KdvYuzde, Miktar, Tutar and UrunAd of the lines and OdemeTipiId and Tutar of the
                // payments.
                var fis = Bilgi.Fis(con, FisId, false, false);
                var fisDet = Liste.FisDetay(con, FisId, 0, 0, true, false, DateTime.Today, DateTime.Today, null);
                var fisOdm = Liste.Odeme(con, FisId, 0, true, false, DateTime.Today, DateTime.Today, 0, false, 0, null, true);

                // The Tutar of lines with UrunId -1 is summed into iskonto, which goes out as the
                // PriceEffect amount and is added into GrossPrice. A negative sum is made positive
                // below: rows of -5 and -3 give 8.
                var iskonto = fisDet.Where(u => u.UrunId == -1).Sum(u => u.Tutar);
                // Only payment types 1 and 2 are counted, and they are sent as Mediator 1 and 2.
                // Any other OdemeTipiId stays out of oT and out of the body.
                var nk = fisOdm.Where(u => u.OdemeTipiId == 1).Sum(u => u.Tutar);
                var kk = fisOdm.Where(u => u.OdemeTipiId == 2).Sum(u => u.Tutar);
                var oT = nk + kk;

                // Both totals are sent in TRY.
                double nakitTutar = Convert.ToDouble(nk);
                double kartTutar = Convert.ToDouble(kk);
                double odemeToplam = Convert.ToDouble(oT);



                // trRow is sent as TransactionSequence and ends OrderNo; for example, fis.Id 57
                // gives 570.
                int trRow = (fis.Id * 10);

                if (iskonto < 0)
                {
                    iskonto = iskonto * -1;
                }

                string odemeler = "";
                // A payment object is written only for a positive total, so zero totals leave
                // PaymentInformations empty. ToString uses the current culture and its general
                // format has no group separator, so the only comma is a decimal one, turned here
                // into the dot JSON needs: 12,5 becomes 12.5.
                if (nk > 0)
                {
                    odemeler += "{'Mediator': 1, 'Amount': " + nakitTutar.ToString().Replace(",", ".") + ", 'CurrencyCode': 'TRY', 'ExchangeRate': 1},";
                }
                if (kk > 0)
                {
                    odemeler += "{'Mediator': 2, 'Amount': " + kartTutar.ToString().Replace(",", ".") + ", 'CurrencyCode': 'TRY', 'ExchangeRate': 1},";
                }

                // Cutting the comma after the last object keeps the array valid JSON.
                if (odemeler.EndsWith(","))
                    odemeler = odemeler.Substring(0, odemeler.Length - 1);

                string urunler = "";

                // OrderNo is PV, then month, day, hour, minute and second as ten digits, then F
                // with FisId and P with trRow. FisId 57 on fis 57 therefore ends in F57P570.
                string OrderNo = "PV" + DateTime.Now.ToString("MMddHHmmss") + "F" + FisId.ToString() + "P" + trRow;

                string kdv = "";
                foreach (var item in fisDet)
                {
                    // Only lines with a positive UrunId and a non-zero Fiyat become items, which
                    // also keeps out the UrunId -1 rows summed into iskonto.
                    if (item.UrunId > 0)
                    {
                        if (item.Fiyat == 0)
                            continue;

                        // KdvYuzde values 0, 1, 10 and 20 map to the tax group codes sent as
                        // TaxGroupCode.
                        if (item.KdvYuzde == 0)
                            kdv = "805";
                        if (item.KdvYuzde == 1)
                            kdv = "KDV1";
                        if (item.KdvYuzde == 10)
                            kdv = "KDV10";
                        if (item.KdvYuzde == 20)
                            kdv = "KDV20";


                        double miktar = Convert.ToDouble(item.Miktar);
                        double birimF = Convert.ToDouble(item.Fiyat);

                        // Tutar is sent as both GrossPriceAmount and TotalPriceAmount, while
                        // UnitPriceAmount carries Fiyat and ItemQuantity carries Miktar.
                        double tutar = Convert.ToDouble(item.Tutar);


                        // The item object is written with single quotes. The whole body has every
                        // single quote turned into a double quote just before sending, so text
                        // values go in through Js, which leaves no quote of either kind in them.
                        urunler += @"{
                                            'Name': '" + Js(item.UrunAd) + @"',
                                            'IsGeneric': false,
                                            'UnitCode': 'C62',
                                            'TaxGroupCode': '" + kdv + @"',
                                            'ItemQuantity': " + miktar.ToString().Replace(",", ".") + @",
                                            'UnitPriceAmount': " + birimF.ToString().Replace(",", ".") + @",
                                            'GrossPriceAmount': " + tutar.ToString().Replace(",", ".") + @",
                                            'TotalPriceAmount': " + tutar.ToString().Replace(",", ".") + @",
                                            'ReservedText': ''
                                          },";
                    }
                }

                if (urunler.EndsWith(","))
                    urunler = urunler.Substring(0, urunler.Length - 1);

                // The sale goes on only on the exact string OK. The "Hata" texts and the empty
                // string that Pair returns after an exception all lead to the connection message
                // below.
                string eslesme = Pair();
                Log.YazTxt("pairle : " + eslesme);
                if (eslesme == "OK")
                {

                    // GrossPrice is the paid total plus iskonto and TotalPrice is the paid total.
                    // For example, payments of 60 and 30 with iskonto 10 send GrossPrice 100 and
                    // TotalPrice 90.
                    double sTotal = Convert.ToDouble(oT + iskonto);
                    string cTipi = "1";
                    // A tc of exactly 11 characters gives CustomerType 1, and any other length
                    // gives 2.
                    if (tc.Length == 11)
                        cTipi = "1";
                    else
                        cTipi = "2";


                    // The #isk# marker holds the place of the optional PriceEffect property.
                    // TransactionDate joins today's date and the current time with a fixed
                    // fractional-second part. AddedSaleItems and PaymentInformations take the
                    // comma-joined objects built above.
                    string pv = @"{
                                      'TransactionHandle': {
                                        'SerialNumber':'" + Ayar.PavoSeriNo + @"',
                                        'TransactionDate':'" + DateTime.Now.ToString("yyyy-MM-dd") + "T" + DateTime.Now.ToString("HH:mm:ss") + @".310773',
                                        'TransactionSequence': " + trRow + @",
                                        'Fingerprint': 'test1'
                                      },
                                      'Sale': {
                                        'RefererApp': 'DALVOLIN',
                                        'RefererAppVersion': '1.0.0',
                                        'OrderNo': '" + OrderNo + @"',
                                        'MainDocumentType': 1,
                                        'GrossPrice': " + sTotal.ToString().Replace(",", ".") + @",
                                        'TotalPrice': " + odemeToplam.ToString().Replace(",", ".") + @",
                                        'CurrencyCode': 'TRY',
                                        'ExchangeRate': 1,
                                        #isk#
                                        'SendPhoneNotification': false,
                                        'SendEMailNotification': false,
                                        'NotificationPhone': '',
                                        'NotificationEMail': 'notify@pos.example',
                                        'ShowCreditCardMenu': false,
                                        'SelectedSlots': [
                                          'rf',
                                          'icc',
                                          'manual',
                                          'qr'
                                        ],
                                        'AllowDismissCardRead': false,
                                        'CardReadTimeout': 30,
                                        'SkipAmountCash': true,
                                        'CancelPaymentLater': true,
                                        'AskCustomer': false,
                                        'SendResponseBeforePrint': true,
                                        'TryAgainOnPaymentFailure': true,
                                        'AddedSaleItems': [
                                          " + urunler + @"
                                        ],
                                        'PaymentInformations': [
                                          " + odemeler + @"
                                        ],
                                        'ReceiptInformation': {
                                          'ReceiptImageEnabled': true,
                                          'ReceiptWidth': '58mm',
                                          'PrintCustomerReceipt': true,
                                          'PrintCustomerReceiptCopy': false,
                                          'PrintMerchantReceipt': true,
                                          'EnableExchangeRateField': true
                                        },
                                        'CustomerParty': {
                                          'CustomerType': " + cTipi + @",
                                          'FirstName': '" + Js(ad) + @"',
                                          'MiddleName': '',
                                          'FamilyName': '.',
                                          'CompanyName': '" + Js(ad) + @"',
                                          'TaxOfficeCode': '',
                                          'TaxNumber': '" + Js(tc) + @"',
                                          'Phone': '',
                                          'EMail': '',
                                          'Country': 'Türkiye',
                                          'City': '" + Js(sehir) + @"',
                                          'District': '" + Js(ilce) + @"',
                                          'Neighborhood': '',
                                          'Address': ''
                                        }
                                      }
                                    }";

                    // The discount object goes in only when iskonto and the paid total are both
                    // positive, and then the next Replace finds no marker. Otherwise that Replace
                    // simply drops the marker. Either way the property list stays comma-separated,
                    // since the line before the marker and the inserted text both end in a comma.
                    if (iskonto > 0 && oT > 0)
                    {
                        double iskontoTutar = Convert.ToDouble(iskonto);
                        // Type 2 with Rate 0 carries the discount as an amount: iskonto 10 gives
                        // 'PriceEffect': {'Type': 2, 'Rate': 0, 'Amount': 10}, and its quotes are
                        // swapped with the rest of the body.
                        string ozel = "'PriceEffect': {'Type': 2, 'Rate': 0, 'Amount': " + iskontoTutar.ToString().Replace(",", ".") + @"},";
                        pv = pv.Replace("#isk#", ozel);

                    }
                    pv = pv.Replace("#isk#", "");
                    // The body is logged before the quote swap, so the log shows the single-quoted
                    // form.
                    Log.YazTxt(pv);
                    ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    var client = new RestClient("http://" + Ayar.PavoIp + "/CompleteSale");
                    // The terminal answers once the card is read (CardReadTimeout 30 s) and the
                    // payment is done, so the wait is longer than the card read.
                    client.Timeout = 90000;
                    var request = new RestRequest(Method.POST);
                    request.AddHeader("Accept", "application/json");
                    request.Parameters.Clear();
                    request.AddParameter("application/json", pv.Replace("'", "\""), ParameterType.RequestBody);
                    IRestResponse response = client.Execute(request);

                    string content = response.Content;

                    Log.YazTxt("cevap : " + content);
                    // No answer (a time-out or a lost connection) is a failure, not a sale.
                    if (response.ResponseStatus != ResponseStatus.Completed)
                        return ("Hata : " + response.ErrorMessage);
                    // A reply containing InvoiceNo is also parsed into RootPavoCevap, and a parse
                    // failure there is only logged. Every completed post returns the raw content
                    // to the caller.
                    if (content.Contains("InvoiceNo"))
                    {
                        PavoCevap(content);
                    }


                    return content;
                }
                else
                {
                    return ("Hata : PAVO ile bağlantı kurulamadı!");
                }
            }
            catch (Exception ex)
            {
                // Any exception from the database reads, the conversions or the request ends here
                // as a "Hata : " message.
                return ("Hata : " + ex.Message);
            }

        }

        /// <summary>
        /// When the text does not deserialize into RootPavoCevap, it returns null after logging
        /// both the text and the error message.
        /// </summary>
        static RootPavoCevap PavoCevap(string x)
        {
            try
            {
                return Newtonsoft.Json.JsonConvert.DeserializeObject<RootPavoCevap>(x);
            }
            catch (Exception ex)
            {
                Log.YazTxt(x);
                Log.YazTxt(ex.Message);
                return null;
            }

        }
        /// <summary>
        /// A text value for the single-quoted body: JSON-escaped, with its single quotes written
        /// as \u0027, so the quote swap before sending leaves it one JSON string.
        /// </summary>
        static string Js(string x)
        {
            string j = Newtonsoft.Json.JsonConvert.ToString(x ?? "");
            return j.Substring(1, j.Length - 2).Replace("'", "\\u0027");
        }

        /// <summary>
        /// Posts a pairing request to /Pairing with the configured serial number and
        /// TransactionSequence 1. It returns OK when the reply parses and HasError is false, "Hata
        /// : " plus Message when HasError is true, and "Hata" for an empty reply or one that parses
        /// to null. When anything throws, it logs the error and returns an empty string.
        /// </summary>
        public static string Pair()
        {
            try
            {
                string par = @"{
                               'TransactionHandle':{
                                    'SerialNumber' :'" + Ayar.PavoSeriNo + @"',
                                    'TransactionDate':'" + DateTime.Now.ToString("yyyy-MM-dd") + "T" + DateTime.Now.ToString("HH:mm:ss") + @".310773',
                                    'TransactionSequence':1,
                                    'Fingerprint':'test1'
                                }
                            }";

                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                var client = new RestClient("http://" + Ayar.PavoIp + "/Pairing");
                var request = new RestRequest(Method.POST);
                request.AddHeader("Accept", "application/json");
                request.Parameters.Clear();
                request.AddParameter("application/json", par.Replace("'", "\""), ParameterType.RequestBody);
                IRestResponse response = client.Execute(request);
                string content = response.Content;



                if (!string.IsNullOrEmpty(content))
                {
                    var r = Newtonsoft.Json.JsonConvert.DeserializeObject<RootPair>(content);

                    if (r != null)
                    {
                        if (r.HasError == true)
                        {
                            return ("Hata : " + r.Message);
                        }
                        return ("OK");
                    }
                }

                return ("Hata");
            }
            catch (Exception ex)
            {
                Log.YazTxt("Pavo Pair - " + ex.Message);
                return ("");
            }
        }

        /// <summary>
        /// Shape of the /Pairing reply; Pair reads only HasError and Message.
        /// </summary>
        public class RootPair
        {
            public bool HasError { get; set; }
            public int ErrorCode { get; set; }
            public string Message { get; set; }
            public TransactionHandle TransactionHandle { get; set; }
            public List<string> Errors { get; set; }
        }

        /// <summary>
        /// Used by both RootPair and RootPavoCevap for the TransactionHandle block in the replies.
        /// </summary>
        public class TransactionHandle
        {
            public string SerialNumber { get; set; }
            public string Fingerprint { get; set; }
            public int TransactionSequence { get; set; }
            public DateTime TransactionDate { get; set; }
        }

        class AddedPayment
        {
            public int Id { get; set; }
            public int SaleId { get; set; }
            public int StatusId { get; set; }
            public int MerchantId { get; set; }
            public double PaymentAmount { get; set; }
            public int PaymentTypeId { get; set; }
            public int PaymentMediatorId { get; set; }
            public int OperationTypeId { get; set; }
            public bool IsExternal { get; set; }
            public CashPayment CashPayment { get; set; }
            public string CurrencyCode { get; set; }
            public double ExchangeRate { get; set; }
            public double ConvertedTotal { get; set; }
            public string MediatorPaymentReference { get; set; }
        }

        class AddedSaleItem
        {
            public int Id { get; set; }
            public int StatusId { get; set; }
            public string Name { get; set; }
            public double ItemQuantity { get; set; }
            public double UnitPriceAmount { get; set; }
            public double GrossPriceAmount { get; set; }
            public double TotalPriceAmount { get; set; }
            public double VATAmount { get; set; }
            public double VATRate { get; set; }
            public string ReservedText { get; set; }
            public string UnitName { get; set; }
            public int TaxGroupId { get; set; }
            public bool IsGeneric { get; set; }
            public double ConvertedTotal { get; set; }
        }



        class CashPayment
        {
            public int Id { get; set; }
            public int PaymentId { get; set; }
            public int SaleId { get; set; }
            public double GivenAmount { get; set; }
            public double ChangeAmount { get; set; }
        }


        class CustomerParty
        {
            public int Id { get; set; }
            public int CustomerTypeId { get; set; }
            public string TaxNumber { get; set; }
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string FamilyName { get; set; }
            public string PhoneNo { get; set; }
            public string EMail { get; set; }
            public string Country { get; set; }
            public string City { get; set; }
            public string District { get; set; }
            public string Neighborhood { get; set; }
            public string Address { get; set; }
            public bool IsRegistered { get; set; }
        }

        /// <summary>
        /// Sale record inside the CompleteSale reply, with items, payments, price effects,
        /// customer, issued documents and taxes as nested members.
        /// </summary>
        class Data
        {
            public int Id { get; set; }
            public string SaleNumber { get; set; }
            public bool IsOffline { get; set; }
            public string OrderNo { get; set; }
            public int TypeId { get; set; }
            public int StatusId { get; set; }
            public DateTime SaleDate { get; set; }
            public double GrossPrice { get; set; }
            public double TotalPrice { get; set; }
            public string CurrencyCode { get; set; }
            public double ExchangeRate { get; set; }
            public double TotalVATAmount { get; set; }
            public int MerchantId { get; set; }
            public int TerminalId { get; set; }
            public string TerminalSerialNo { get; set; }
            public int ApplicationId { get; set; }
            public bool MultiPayment { get; set; }
            public bool MultiDocument { get; set; }
            public string GMUVersion { get; set; }
            public string RefererApp { get; set; }
            public string RefererAppVersion { get; set; }
            public string NotificationPhone { get; set; }
            public bool SendPhoneNotification { get; set; }
            public string NotificationEMail { get; set; }
            public bool SendEMailNotification { get; set; }
            public List<AddedSaleItem> AddedSaleItems { get; set; }
            public List<object> AddedPriceEffects { get; set; }
            public List<AddedPayment> AddedPayments { get; set; }
            public CustomerParty CustomerParty { get; set; }
            public List<FinancialDocument> FinancialDocuments { get; set; }
            public string CustomerReceiptImage { get; set; }
            public string SaleUid { get; set; }
            public bool IsInFlightSale { get; set; }
            public bool CancelRequested { get; set; }
            [Newtonsoft.Json.JsonProperty("SaleInquieryLink ")]
            public string SaleInquieryLink { get; set; }
            public bool IsSuspendedSale { get; set; }
            public double RemainingPaymentAmount { get; set; }
            public List<Tax> Taxes { get; set; }
        }

        /// <summary>
        /// Each issued document carries an InvoiceNo; Sat looks for that field name in the raw
        /// reply before parsing.
        /// </summary>
        class FinancialDocument
        {
            public int Id { get; set; }
            public string InvoiceNo { get; set; }
            public string DocumentNo { get; set; }
            public DocumentType Type { get; set; }
        }

        /// <summary>
        /// Top level of the CompleteSale reply. ErrorCode and Message are typed object, so Json.NET
        /// accepts a number, text or null there without failing.
        /// </summary>
        class RootPavoCevap
        {
            public bool HasError { get; set; }
            public object ErrorCode { get; set; }
            public object Message { get; set; }
            public TransactionHandle TransactionHandle { get; set; }
            public Data Data { get; set; }
        }



        class Tax
        {
            public double TaxRate { get; set; }
            public double TotalTaxAmount { get; set; }
            public double TotalAmount { get; set; }
        }

        class DocumentType
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public bool Cancellable { get; set; }
        }
    }
}
