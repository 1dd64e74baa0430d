/*
 * Reads single records and computed summaries from a SQL Server database through Dapper, with one
 * static method per lookup, each running its queries on the SqlConnection the caller passes in.
 * Integer keys are formatted straight into the SQL text, while string keys are passed as Dapper
 * parameters. Every method wraps its work in try/catch, hands any exception with its class and
 * method name to Log.Yzdb, and then returns a fallback that differs by method: null, a new empty
 * object, the current time, an empty string or a fixed number. Fis builds receipt totals that Masa
 * and ZRapor reuse, and ZRapor combines lists from Liste into one report object.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;

namespace Lib
{
    /// <summary>
    /// Has only static methods and no fields, so calls share no state here; each call runs its own
    /// queries on the connection it is given.
    /// </summary>
    public class Bilgi
    {
        /// <summary>
        /// Kategori Getirir.
        /// </summary>
        /// <param name="con">Veritabanı bağlantısı</param>
        /// <param name="KategoriId">Kategori Id yollanır</param>
        /// <returns></returns>
        public static frKategori Kategori(SqlConnection con, int KategoriId)
        {
            // Returns the first frKategori whose Id matches, or null both when no row matches and
            // when the query throws, so a null result doesn't show which of the two happened.
            try
            {
                string q = string.Format("select * from frKategori where Id = {0}", KategoriId);
                var resp = con.Query<frKategori>(q).FirstOrDefault();
                return resp;
            }
            catch (Exception ex)
            {
                // The class and method names for the log entry are read through reflection; every
                // catch block in this class uses the same call.
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Ürün Resmi Getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="urunId">Ürün Id yollanır</param>
        /// <returns></returns>
        public static frUrunResim UrunResim(SqlConnection con, int urunId)
        {
            // No match gives null from FirstOrDefault, but a failed query gives a new, empty
            // frUrunResim, so callers must handle both. When a product has several image rows, the
            // first row the server returns is used, since the query has no ORDER BY.
            try
            {
                string q = string.Format("select * from frUrunResim where UrunId = {0}", urunId);
                var resp = con.Query<frUrunResim>(q).FirstOrDefault();
                return resp;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frUrunResim();
            }
        }
        /// <summary>
        /// son database değişikliğini getirir. 
        /// </summary>
        /// <param name="con"></param>
        /// <returns></returns>
        public static DateTime VtSonIslem(SqlConnection con)
        {
            try
            {
                // Takes the single row with the latest SonVtIslem; with an empty table, r is null
                // and the else branch runs.
                string q = "SELECT TOP 1 * FROM frBilgi ORDER BY SonVtIslem DESC";
                var r = con.Query<frBilgi>(q).FirstOrDefault();
                if (r != null)
                {
                    return r.SonVtIslem;
                }
                else
                {
                    // With an empty frBilgi table, Ekle.SonVtIslem is called on the same
                    // connection and the current local time is returned instead of a stored value.
                    // A thrown exception also yields the current time, so callers can't tell a
                    // stored value from a fallback.
                    Ekle.SonVtIslem(con);
                    return DateTime.Now;
                }
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return DateTime.Now;
            }
        }
        /// <summary>
        /// Veritabanından geçerli olan barkod tipine göre boş olan barkod numarasını getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="plu">Eğer true ise PLU tipinde barkod getirir</param>
        /// <returns></returns>
        public static string MaxBarkod(SqlConnection con, bool plu)
        {
            try
            {
                // The prefix picks which barcode family is searched: "270000" when plu is true,
                // else "2000000"; the LIKE pattern matches any barcode that starts with it.
                string p = plu ? "270000" : "2000000";
                string q = string.Format("select max(Barkod) from frUrun Where Barkod Like '{0}%'", p);
                // max returns one value, or NULL when no barcode matches, which arrives here as a
                // null string.
                var r = con.Query<string>(q).FirstOrDefault();
                // Convert.ToDecimal turns a null string into 0, so b is exactly 10 only when no
                // matching barcode exists; a stored value that isn't a number throws and ends in
                // the catch. Example: a max of "270000000011" gives 270000000021.
                decimal b = Convert.ToDecimal(r) + 10;
                if (b == 10)
                {
                    // Starting values used when the family has no barcode yet.
                    if (plu) { b = 270000000011; }
                    else { b = 200000000011; }
                }
                return b.ToString();
            }
            catch (Exception ex)
            {
                // On failure the empty string is returned, so callers get no barcode rather than
                // an exception.
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return "";
            }
        }
        /// <summary>
        /// Max PLU Numarasını getirir
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <returns></returns>
        public static int PluGetir(SqlConnection con)
        {
            try
            {
                // The next PLU is the highest stored PluNo plus one; for example, a max of 41
                // gives 42.
                string q = "select max(PluNo) from frUrun";
                var r = con.Query<int>(q).FirstOrDefault();
                return r + 1;
            }
            catch (Exception ex)
            {
                // Any exception from the query gives 1 after logging.
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 1;
            }
        }
        /// <summary>
        /// Kullanıcı bilgilerini getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Kullanıcı ID'sini Yollayın</param>
        /// <returns></returns>
        public static frKullanici Kullanici(SqlConnection con, int Id)
        {
            try
            {
                // Looks up by Id only, with no Aktif filter, unlike the password overload further
                // down.
                string q = string.Format("select * from frKullanici where Id = {0}", Id);
                var d = con.Query<frKullanici>(q).FirstOrDefault();
                return d;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Frnc Veritabanına yazılmış olan versiyon numarasınıgetirir.
        /// </summary>
        /// <param name="con">Frnc Veritabanı Bağlantısı</param>
        /// <returns>Mevcut Versiyonun Numarası</returns>
        public static int Versiyon(SqlConnection con)
        {
            try
            {
                // Reads Ver from whichever frKullanici row the server returns first; with no rows,
                // k is null, k.Ver throws, and the catch returns 30 after logging.
                string q = "select * from frKullanici";
                var k = con.Query<frKullanici>(q).FirstOrDefault();
                return k.Ver;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 30;
            }
        }
        /// <summary>
        /// Kullanıcı yetkilerini getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="kullaniciId"></param>
        /// <returns></returns>
        public static List<frYetki> Yetki(SqlConnection con, int kullaniciId)
        {
            try
            {
                // Returns all permission rows for the user: an empty list when there are none, and
                // null only when the query fails.
                string q = string.Format("select * from frYetki where KullaniciId = {0}", kullaniciId);
                var r = con.Query<frYetki>(q).ToList();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Loads one frIlave by Id; the result is null both when no row matches and when the query
        /// fails.
        /// </summary>
        public static frIlave Ilave(SqlConnection con, int IlaveId)
        {
            try
            {
                string q = string.Format("select * from frIlave where Id = {0}", IlaveId);
                frIlave r = con.Query<frIlave>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Kullanıcı Parolasına Göre, Aktif Kullanıcı getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="parola">Kullanıcı Şifresi</param>
        /// <returns></returns>
        public static frKullanici Kullanici(SqlConnection con, string parola)
        {
            try
            {
                // Finds an active user (Aktif = 1) whose Parola equals the given text exactly as
                // stored, passed as a Dapper parameter. If several active users share it, the
                // first row returned wins.
                string q = "select * from frKullanici where Aktif = 1 and Parola = @parola";
                var d = con.Query<frKullanici>(q, new { parola }).FirstOrDefault();
                return d;
            }
            catch (Exception ex)
            {
                // GirisHata is set before logging, so a caller can tell a failed query from an
                // unknown password, which also returns null but leaves the flag untouched.
                Global.GirisHata = true;
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Kategoriyi isme göre bulur.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Ad">Kategori Adı</param>
        /// <returns></returns>
        public static frKategori KategoriBul(SqlConnection con, string Ad)
        {
            try
            {
                // Matches Ad exactly; with duplicate names, the first row returned is used.
                string q = "select * from frKategori Where Ad=@Ad";
                var r = con.Query<frKategori>(q, new { Ad }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Salonu ismine göre getirir
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Ad">Salon Adı</param>
        /// <returns></returns>
        public static frSalon SalonBul(SqlConnection con, string Ad)
        {
            try
            {
                // Matches by exact name, as KategoriBul does; null for no match or on failure.
                string q = "select * from frSalon Where Ad=@Ad";
                var r = con.Query<frSalon>(q, new { Ad }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Salonu idsine göre getir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Salon Id</param>
        /// <returns></returns>
        public static frSalon Salon(SqlConnection con, int Id)
        {
            try
            {
                // Looks up by Id with no extra loading; MasaFissiz runs the same query.
                string q = string.Format("select * from frSalon Where Id={0}", Id);
                var r = con.Query<frSalon>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Masayı getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Masa Id</param>
        /// <returns></returns>
        public static frMasa Masa(SqlConnection con, int Id)
        {
            try
            {
                // Loads the table row. If no row has this Id, r is null and the later r.MasaFisi
                // assignment throws, so the method logs and returns null.
                string q = string.Format("select * from frMasa Where Id={0}", Id);
                var r = con.Query<frMasa>(q).FirstOrDefault();
                // The open receipt is the newest one (highest Id) among active receipts with Tip
                // 16, this MasaId and a null Tarih; older matching receipts are ignored.
                string fisSorgu = string.Format("SELECT TOP 1 * FROM frFis WHERE Aktif=1 and Tip=16 and MasaId = {0} AND Tarih IS NULL ORDER BY Id DESC", Id);
                var acikFis = con.Query<frFis>(fisSorgu).FirstOrDefault();
                if (acikFis == null)
                {
                    // MasaFisi is not left null: a table without an open receipt gets an empty
                    // frFis, as does one whose receipt Fis can't load.
                    r.MasaFisi = new frFis();
                }
                else
                {
                    // Fis is asked for both detail lines and payments, so the table carries its
                    // full totals, including KalanTutar.
                    r.MasaFisi = Fis(con, acikFis.Id, true, true);
                    if(r.MasaFisi == null) { r.MasaFisi = new frFis(); }
                }
               
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Masayı Getirir (Fişsiz)
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Masa Id</param>
        /// <returns></returns>
        public static frMasa MasaFissiz(SqlConnection con, int Id)
        {
            try
            {
                // Runs the same query as Masa but skips both receipt queries, so this method
                // doesn't set MasaFisi.
                string q = string.Format("select * from frMasa Where Id={0}", Id);
                var r = con.Query<frMasa>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Ürünü Barkoda göre getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="BarkodNo">Ürünün Barkod Numarası </param>
        /// <returns></returns>
        public static frUrun UrunBulBarkod(SqlConnection con, string BarkodNo)
        {
            try
            {
                // Only active products match by barcode, unlike UrunBulAd, Urun and UrunPlu, which
                // ignore Aktif.
                string q = "select * from frUrun Where Barkod = @BarkodNo and Aktif=1";
                frUrun r = con.Query<frUrun>(q, new { BarkodNo }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Ürünü ismine göre getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Ad">Ürünün Adı</param>
        /// <returns></returns>
        public static frUrun UrunBulAd(SqlConnection con, string Ad)
        {
            try
            {
                // Has no Aktif filter, so an inactive product with this name can be returned.
                string q = "select * from frUrun Where Ad = @Ad";
                var r = con.Query<frUrun>(q, new { Ad }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Ürünü Idsine göre getirir.
        /// </summary>
        /// <param name="con"></param>
        /// <param name="urunId"></param>
        /// <returns></returns>
        public static frUrun UrunBulId(SqlConnection con, int urunId)
        {
            try
            {
                // Requires Aktif=1, so an inactive product's Id gives null here but still loads
                // through Urun.
                string q = string.Format("select * from frUrun where Id = {0} and Aktif=1", urunId);
                var r = con.Query<frUrun>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Ürünü Stok ile birlikte Getirir. frStok Tablosundaki depo olarak geçen ürün stoklarını Getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="UrunId">Ürün Id</param>
        /// <returns></returns>
        public static frUrun Stok(SqlConnection con, int UrunId)
        {
            try
            {
                // The depot is fixed at 1 through the {0} placeholder. Left joins keep the product
                // when it has no category or no stock row for depot 1, and isnull then turns Stok
                // and both totals into 0. Example: Stok 4 with AlisFiyat 2.5 and SatisFiyat 4
                // gives AlisToplam 10 and SatisToplam 16.
                string q = string.Format(@"select u.*,
                            k.Ad as Kategori,
                            isnull((s.Stok),0) as Stok,
                            isnull(((s.Stok * u.AlisFiyat)),0) as AlisToplam,
                            isnull(((s.Stok * u.SatisFiyat)),0) as SatisToplam
                            from frUrun u
                            left join frKategori k on k.Id =u.KategoriId
                            left join frStok s on s.UrunId=u.Id and s.DepoId={0}
                            Where u.Id={1}", 1, UrunId);
                var d = con.Query<frUrun>(q).FirstOrDefault();
                return d;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                // A failure returns an empty frUrun, while an unknown UrunId returns null.
                return new frUrun();
            }
        }
        /// <summary>
        /// UrunId Ye göre fnc Stok getirir
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="UrunId">Ürün ıd</param>
        /// <param name="DepoId">Depı ıd</param>
        /// <returns></returns>
        public static frUrun UrunStokfnc(SqlConnection con, int UrunId, int DepoId)
        {
            try
            {
                // Delegates to Liste.UrunlerStokFnc with the depot and product ids and keeps only
                // its first item; the result is null when that yields nothing or when anything
                // throws.
                var r = Liste.UrunlerStokFnc(con, DepoId, UrunId).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Fişi Getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="FisId">Fiş Id</param>
        /// <returns></returns>
        public static frFis Fis(SqlConnection con, int FisId, bool Detay = false, bool Odemeler = false)
        {
            try
            {
                // Tutar sums Miktar*Fiyat over active lines with a positive UrunId that are not
                // marked Ikram, so discount lines with UrunId -1 and Ikram lines are left out.
                // IlavelerTutar adds the prices of active extras whose detail line is not Ikram.
                // Cari and Kullanici hold the names looked up from the receipt's ids.
                string q = string.Format(@"select f.*,
                            (select sum(Miktar*Fiyat) from frFisDetay Where Aktif=1 and FisId=f.Id and UrunId > 0 and ISNULL(Ikram, 0) = 0) as Tutar,
                            (SELECT ISNULL(SUM(i.Fiyat), 0) FROM frFisDetayIlave i INNER JOIN frFisDetay d ON d.Id = i.FisDetayId WHERE i.FisId = f.Id AND i.Aktif = 1 AND ISNULL(d.Ikram, 0) = 0) as IlavelerTutar,           
                            (select Ad from frCari Where Id=f.CariId) as Cari,
                            (select Ad from frKullanici Where Id= f.KullaniciId) as Kullanici
                            from frFis as f Where Id={0}", FisId);
                // With no receipt for this Id, d is null and the next access to d throws on every
                // path (at the latest at the Detaylar check below), so the caller gets null after
                // logging.
                var d = con.Query<frFis>(q).FirstOrDefault();
                if (Detay == true)
                {
                    // Detail lines come from Liste.FisDetay for this receipt, with today's date
                    // passed for both date arguments; a null list becomes empty.
                    d.Detaylar = Liste.FisDetay(con, FisId, 0, 0, true, false, DateTime.Today, DateTime.Today, null);
                    if (d.Detaylar == null){ d.Detaylar = new List<frFisDetay>(); }
                    // The discount is the sum of Fiyat over lines with UrunId -1, flipped to
                    // positive; for example, one line at -5 gives IskontoTutar 5. Without Detay,
                    // this method does not compute the discount.
                    d.IskontoTutar = d.Detaylar.Where(u => u.UrunId == -1).Sum(u => u.Fiyat);
                    if (d.IskontoTutar < 0) { d.IskontoTutar = d.IskontoTutar * -1; }
                    // Each detail line gets its extras from Liste.FisDetayIlave, one more query
                    // per line.
                    foreach (var i in d.Detaylar)
                    {
                        i.Ilaveler = Liste.FisDetayIlave(con, i.FisId, i.Id);
                    }
                }
                if (Odemeler == true)
                {
                    // Payments for this receipt come from Liste.Odeme; a null list becomes empty.
                    d.Odemeler = Liste.Odeme(con, FisId, 0, true, false, DateTime.Today, DateTime.Today, 0, false, 0, null, true);
                    if (d.Odemeler == null){ d.Odemeler = new List<frOdeme>(); }
                }
                // Both lists are set to empty when not loaded, so the sums below and callers can
                // enumerate them without null checks.
                if (d.Detaylar == null){ d.Detaylar = new List<frFisDetay>(); }
                if (d.Odemeler == null){ d.Odemeler = new List<frOdeme>(); }
                // Example: Tutar 100, IlavelerTutar 10, payments of 50 and IskontoTutar 5 give
                // IlaveliTutar 110 and KalanTutar 110 - (50 + 5) = 55. Without Odemeler,
                // OdenenTutar is 0 and KalanTutar is the full amount less any discount.
                d.IlaveliTutar = d.Tutar + d.IlavelerTutar;
                d.OdenenTutar = d.Odemeler.Sum(u => u.Tutar);
                d.KalanTutar = d.IlaveliTutar - (d.OdenenTutar + d.IskontoTutar);
                return d;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Fiş Detay Şartsız Getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Fis Detay Id</param>
        /// <returns></returns>
        public static frFisDetay FisDetay(SqlConnection con, int Id)
        {
            try
            {
                // Tutar here is only this line's Miktar*Fiyat, and IlaveliTutar adds the sum of
                // the line's extras with no Aktif filter, unlike Fis. The inner join to frFis
                // makes a line without a receipt return null. The left join to frFisDetayIlave
                // repeats the row once per extra, but the extras total comes from subqueries, so
                // the repeated rows are alike and FirstOrDefault keeps one.
                string q = string.Format(@"select fd.*,
                                u.ad as UrunAd,
                                u.KdvOrani as KdvYuzde,
                                u.Tartim as Tartim,
                                f.Tip as Tip,
                                u.AlisFiyat as AlisFiyat,
                                (select sum (Miktar*Fiyat) from frFisDetay Where Id=fd.Id)as Tutar,
                                ISNULL((SELECT SUM(i.Fiyat) FROM frFisDetayIlave i WHERE i.FisDetayId = fd.Id), 0) AS IlaveTutar,
                                (fd.Miktar * fd.Fiyat) + ISNULL((SELECT SUM(i.Fiyat) FROM frFisDetayIlave i WHERE i.FisDetayId = fd.Id), 0) AS IlaveliTutar,
                                f.Tarih as Tarih,
								k.Id as KullaniciId
                                from frFisDetay fd
                                left join frUrun u on u.Id=fd.UrunId
                                inner join frFis f on f.Id=fd.FisId
                                LEFT JOIN frFisDetayIlave i ON i.FisDetayId = fd.Id
								left join frKullanici k on k.Id=f.KullaniciId
                                where fd.Id = {0}", Id);
                var r = con.Query<frFisDetay>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Veritabanına yazılmış olan ödeme tiplerini İd'ye göre getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Ödeme Tipi Id</param>
        /// <returns></returns>
        public static frOdemeTipi OdemeTipi(SqlConnection con, int Id)
        {
            try
            {
                // No match gives null, while a failed query gives an empty frOdemeTipi.
                string q = string.Format("select * from frOdemeTipi Where Id = {0}", Id);
                var r = con.Query<frOdemeTipi>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frOdemeTipi();
            }
        }
        /// <summary>
        /// Z raporu döndürür
        /// </summary>
        /// <param name="RaporTarihli"></param>
        /// <param name="BasTarih"></param>
        /// <param name="BitTarih"></param>
        /// <param name="AktifKullaniciId"></param>
        /// <returns></returns>
        public static ZRapor ZRapor(SqlConnection con, bool RaporTarihli, DateTime BasTarih, DateTime BitTarih, int AktifKullaniciId, bool YazarkasaFiltre)
        {
            try
            {
                //rapora dahil edilecek faturalar
                var fisler = Liste.Fis(con, true, BasTarih, BitTarih, 0, true, true, AktifKullaniciId, false);
                // Liste.Fis supplies the receipts for the date range and user with Tip 0 and the
                // flags shown. The detail and payment lists read below come from each receipt's
                // Detaylar and Odemeler, and a null result is treated as no receipts.
                if(fisler == null)
                {
                    fisler = new List<frFis>();
                }
                // With YazarkasaFiltre set, only receipts flagged Yazarkasa stay, and the
                // flattened details and payments follow from this filtered list.
                if (YazarkasaFiltre)
                {
                    fisler = fisler.Where(u => u.Yazarkasa == true).ToList();
                }
                // Details and payments are flattened from the kept receipts, skipping null lists;
                // the filters below read CariId and Tip from each detail or payment row itself.
                var detaylar = fisler.Where(x => x.Detaylar != null).SelectMany(x => x.Detaylar).ToList();
                var odemeler = fisler.Where(x => x.Odemeler != null && x.Odemeler.Count > 0).SelectMany(x => x.Odemeler).ToList();
                // Tip 1 rows with CariId 0 feed the Perakende fields; Tip 1 rows with CariId above
                // 0 feed the Cari fields. Sales totals count only lines with a positive UrunId,
                // while cost counts every line's AlisFiyat*Miktar. Perakende uses IlaveliTutar but
                // Cari uses Tutar, so extras appear only in Perakende. Discounts negate the sum of
                // negative Fiyat values: lines at -3 and -2 give 5. OdemeTipiId 1 goes to the
                // Nakit fields and any other id to KrediKarti; Cari payments come from Tip 6 rows.
                ZRapor r = new ZRapor
                {
                    ToplamPerakendeSatisAdet = fisler.Where(u => u.CariId == 0 && u.Tip == 1).Count(),
                    ToplamPerakendeSatisTutar = detaylar.Where(u => u.CariId == 0 && u.Tip == 1 && u.UrunId > 0).Sum(u => u.IlaveliTutar),
                    PerakendeSatisMaliyet = detaylar.Where(u => u.CariId == 0 && u.Tip == 1).Sum(u => u.AlisFiyat * u.Miktar),
                    PerakendeKar = detaylar.Where(u => u.CariId == 0 && u.Tip == 1 && u.UrunId > 0).Sum(u => u.IlaveliTutar) -  detaylar.Where(u => u.CariId == 0 && u.Tip == 1).Sum(u => u.AlisFiyat * u.Miktar),
                    PerakendeNakitOdeme = odemeler.Where(u => u.CariId == 0 && u.OdemeTipiId == 1 && u.Tip == 1).Sum(u => u.Tutar),
                    PerakendeKrediKartiOdeme = odemeler.Where(u => u.CariId == 0 && u.OdemeTipiId != 1 && u.Tip == 1).Sum(u => u.Tutar),
                    PerakendeIskonto = detaylar.Where(u => u.CariId == 0 && u.Fiyat < 0 && u.Tip == 1).Sum(u => u.Fiyat) * -1,
                    ToplamCariSatisAdet = fisler.Where(u => u.CariId > 0 && u.Tip == 1).Count(),
                    ToplamCariSatisTutar = detaylar.Where(u => u.CariId > 0 && u.Tip == 1 && u.UrunId > 0).Sum(u => u.Tutar),
                    CariSatisMaliyet = detaylar.Where(u => u.CariId > 0 && u.Tip == 1).Sum(u => u.AlisFiyat * u.Miktar),
                    CariKar = detaylar.Where(u => u.CariId > 0 && u.Tip == 1 && u.UrunId > 0).Sum(u => u.Tutar) - detaylar.Where(u => u.CariId > 0 && u.Tip == 1).Sum(u => u.AlisFiyat * u.Miktar),
                    CariNakitOdeme = odemeler.Where(u => u.CariId > 0 && u.OdemeTipiId == 1 && u.Tip == 6).Sum(u => u.Tutar),
                    CariKrediKartiOdeme = odemeler.Where(u => u.CariId > 0 && u.OdemeTipiId != 1 && u.Tip == 6).Sum(u => u.Tutar),
                    CariIskonto = detaylar.Where(u => u.CariId > 0 && u.Fiyat < 0 && u.Tip == 1).Sum(u => u.Fiyat) * -1,
                };
                // Restaurant mode adds table receipts and package sales. Outside it, the Masa and
                // Paket fields are not set here, and the totals after this block add r.MasaNakit
                // and r.MasaKrediKarti as they stand.
                if(Ayar.RestoranModu)
                {
                    // Table receipts are fetched separately with Tip 16, and their payments come
                    // straight from Liste.Odeme for the same range rather than from the receipts.
                    var masafisleri = Liste.Fis(con, true, BasTarih, BitTarih, 16, true, true, AktifKullaniciId, false);
                    if(masafisleri == null)
                    {
                        masafisleri = new List<frFis>();
                    }
                    var masaOdemeler = Liste.Odeme(con, 0, 16, true, true, BasTarih, BitTarih, 0, false, AktifKullaniciId, null, false);
                    if(masaOdemeler == null)
                    {
                        masaOdemeler = new List<frOdeme>();
                    }
                    // The Yazarkasa filter is applied to both receipts and payments, so both sides
                    // of the table figures use the same selection.
                    if(YazarkasaFiltre)
                    {
                        masafisleri = masafisleri.Where(u => u.Yazarkasa == true).ToList();
                        masaOdemeler = masaOdemeler.Where(u => u.Yazarkasa == true).ToList();
                    }
                    var masaDetaylari = masafisleri.Where(x => x.Detaylar != null).SelectMany(x => x.Detaylar).ToList();
                    // A Tarih equal to DateTime.MinValue puts a table receipt in acikMasalar; any
                    // other date puts it in kapaliMasalar.
                    var acikMasalar = masafisleri.Where(u => u.Tarih == DateTime.MinValue).ToList();
                    var kapaliMasalar = masafisleri.Where(u => u.Tarih != DateTime.MinValue).ToList();
                    r.MasaAdetAcik = acikMasalar.Count();
                    r.MasaAdetKapali = kapaliMasalar.Count();
                    // Open tables count what is still owed (KalanTutar); closed ones count
                    // IlaveliTutar plus IskontoTutar. Example: a closed receipt with IlaveliTutar
                    // 110 and IskontoTutar 5 adds 115.
                    r.MasaTutarAcik = acikMasalar.Sum(u => u.KalanTutar);
                    r.MasaTutarKapali = kapaliMasalar.Sum(u => u.IlaveliTutar + u.IskontoTutar);
                    // Ikram sums Miktar*Fiyat over lines flagged Ikram, which Fis leaves out of
                    // Tutar.
                    r.Ikram = masaDetaylari.Where(u => u.Ikram == true).Sum(u => u.Miktar * u.Fiyat);
                    r.MasaNakit = masaOdemeler.Where(u => u.OdemeTipiId == 1 ).Sum(u => u.Tutar);
                    r.MasaKrediKarti = masaOdemeler.Where(u => u.OdemeTipiId !=1).Sum(u => u.Tutar);
                    // The table discount uses UrunId -1 lines, as Fis does, made positive; the
                    // package discount below instead takes every negative-Fiyat line of Tip 17.
                    r.MasaIskonto = masaDetaylari.Where(u => u.UrunId == -1 && u.Tip == 16).Sum(u => u.Fiyat);
                    if(r.MasaIskonto < 0){ r.MasaIskonto = r.MasaIskonto * -1; }
                    // Package figures come from the main receipt list with Tip 17, not from the
                    // table receipts.
                    r.PaketAdet = fisler.Where(u => u.Tip == 17).Count();
                    r.PaketTutar = detaylar.Where(u => u.Tip== 17 && u.UrunId > 0).Sum(u => u.IlaveliTutar);
                    r.PaketMaliyet = detaylar.Where(u => u.Tip == 17).Sum(u => u.AlisFiyat*u.Miktar);
                    r.PaketKar = r.PaketTutar - r.PaketMaliyet;
                    r.PaketNakit = odemeler.Where(u => u.OdemeTipiId == 1 && u.Tip == 17).Sum(u => u.Tutar);
                    r.PaketKrediKarti = odemeler.Where(u => u.OdemeTipiId != 1 && u.Tip == 17).Sum(u => u.Tutar);
                    r.PaketIskonto = detaylar.Where(u => u.Fiyat < 0 && u.Tip == 17).Sum(u => u.Fiyat);
                    if (r.PaketIskonto < 0) { r.PaketIskonto = r.PaketIskonto * -1; }
                    // Package figures are folded into the Cari totals, so after this point
                    // ToplamCariSatisAdet and the other Cari fields include Tip 17, and ToplamKar
                    // picks up PaketKar through CariKar.
                    r.ToplamCariSatisAdet = r.ToplamCariSatisAdet + r.PaketAdet;
                    r.ToplamCariSatisTutar = r.ToplamCariSatisTutar + r.PaketTutar;
                    r.CariSatisMaliyet = r.CariSatisMaliyet + r.PaketMaliyet;
                    r.CariKar = r.CariKar + r.PaketKar;
                    r.CariNakitOdeme = r.CariNakitOdeme + r.PaketNakit;
                    r.CariKrediKartiOdeme = r.CariKrediKartiOdeme + r.PaketKrediKarti;
                    r.CariIskonto = r.CariIskonto + r.PaketIskonto;
                }
				// Each payment total sums the Perakende, Cari and Masa amounts of that payment
				// kind.
				r.NakitToplam = r.PerakendeNakitOdeme + r.CariNakitOdeme + r.MasaNakit;
				r.KKToplam = r.PerakendeKrediKartiOdeme + r.CariKrediKartiOdeme + r.MasaKrediKarti;
				// Masraf, CariOdeme and IadeToplam read Tip 5 and Tip 7 detail lines, split by
				// CariId, and use Tutar.
				r.Masraf = detaylar.Where(u => u.CariId == 0 && u.Tip == 5).Sum(u => u.Tutar);
				// ToplamMaliyet and ToplamKar combine only the Perakende and Cari values; table
				// costs are not included, while package values are, through the earlier fold into
				// Cari.
				r.ToplamMaliyet = r.PerakendeSatisMaliyet + r.CariSatisMaliyet;
				r.CariOdeme = detaylar.Where(u => u.CariId > 0 && u.Tip == 5).Sum(u => u.Tutar);
				r.IadeToplam = detaylar.Where(u => u.CariId == 0 && u.Tip == 7).Sum(u => u.Tutar);
				r.ToplamKar = r.PerakendeKar + r.CariKar;
				// Example: Nakit 500, KK 300, Masraf 50, Iade 20 and CariOdeme 30 give Kasa 700.
				r.Kasa = r.NakitToplam + r.KKToplam - r.Masraf - r.IadeToplam - r.CariOdeme;
                //kasa - banka ve banka - kasa transferleri
                var bankaTransferleri = fisler.Where(u => u.Tip == 19).ToList();
                // Transfers are Tip 19 receipts paired with Tip 19 payments; each receipt's
                // KaynakId and HedefId give the direction.
                var transferOdemeleri = odemeler.Where(u => u.Tip == 19).ToList();
                if(transferOdemeleri == null)
                {
                    transferOdemeleri = new List<frOdeme>();
                }
                // Each transfer payment gets its receipt attached through Fis, without details or
                // payments and with one query per payment; a missing receipt becomes an empty
                // frFis.
                foreach (var i in transferOdemeleri)
                {
                    i.Fis = Fis(con, i.FisId, false, false);
                    if(i.Fis == null)
                    {
                        i.Fis = new frFis();
                    }
                }
                // For receipts with KaynakId 1 and HedefId above 1, sums each receipt's transfer
                // payments whose OdemeTipiId equals KaynakId. Example: a receipt from 1 to 3 with
                // a 200 payment of type 1 adds 200.
                r.KasadanBankaya = bankaTransferleri.Where(u => u.KaynakId == 1 && u.HedefId > 1).Sum(u => transferOdemeleri.Where(o => o.FisId == u.Id && o.OdemeTipiId == u.KaynakId).Sum(o => o.Tutar));
                // The reverse direction takes receipts with HedefId 1 and KaynakId above 1 and
                // matches payments whose OdemeTipiId equals that KaynakId, searched in the full
                // payment list.
                r.BankadanKasaya = bankaTransferleri.Where(u => u.KaynakId > 1 && u.HedefId == 1).Sum(u => odemeler.Where(o => o.FisId == u.Id && o.OdemeTipiId == u.KaynakId).Sum(o => o.Tutar));
                return r;
            }
            catch (Exception ex)
            {
                // Any failure while building the report returns null, so callers get no partial
                // report.
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Veritabanına yozılmış olan Cariyi ID'ye göre listeler.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Cari Id</param>
        /// <returns></returns>
        public static frCari Cari(SqlConnection con, int Id)
        {
            try
            {
                // Looks up by Id; null both for no match and on failure.
                string q = string.Format("select * from frCari where Id = {0}", Id);
                var r = con.Query<frCari>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Cariyi isme göre getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Ad">Cari Adı</param>
        /// <returns></returns>
        public static frCari Cari(SqlConnection con, string Ad)
        {
            try
            {
                // Matches Ad exactly as stored; with duplicate names, the first row returned is
                // used.
                string q = "select * from frCari where Ad = @Ad";
                var r = con.Query<frCari>(q, new { Ad }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Cariyi telefona göre getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Telefon">Cari Telefon</param>
        /// <returns></returns>
        public static frCari CariTel(SqlConnection con, string Telefon)
        {
            try
            {
                // Telefon must match the stored text exactly, so differently formatted numbers
                // won't match.
                string q = "select * from frCari where Telefon = @Telefon";
                var r = con.Query<frCari>(q, new { Telefon }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Veritabanına yozılmış olan Depoyu ID'ye göre listeler.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="id">Depo ID'si</param>
        /// <returns></returns>
        public static frDepo Depo(SqlConnection con, int id)
        {
            try
            {
                // An unknown Id gives null, while a failed query gives an empty frDepo.
                string q = string.Format("select * from frDepo where Id = {0}", id);
                var r = con.Query<frDepo>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frDepo();
            }
        }
        /// <summary>
        /// Veritabanına kayıtlı ödeme Id'si
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="id">Ödeme ıd</param>
        /// <returns></returns>
        public static frOdeme Odeme(SqlConnection con, int id)
        {
            try
            {
                // An unknown Id gives null, while a failed query gives an empty frOdeme.
                string q = string.Format("select * from frOdeme Where Id = {0}", id);
                var r = con.Query<frOdeme>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frOdeme();
            }
        }
        public static frOdeme OdemeFisDetayId(SqlConnection con, int FisDetayid)
        {
            try
            {
                // Returns the first payment linked to the detail line through FisDetayId, or null
                // when there is none; a failure gives an empty frOdeme.
                string q = string.Format("select * from frOdeme Where FisDetayId = {0}", FisDetayid);
                var r = con.Query<frOdeme>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frOdeme();
            }
        }
        /// <summary>
        /// Veritabanına yozılmış olan depoyu Isme şeyine göre listeler.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Ad">Depo Adı</param>
        /// <returns></returns>
        public static frDepo Depo (SqlConnection con, string Ad)
        {
            try
            {
                // Matches Ad exactly; no match gives null, while a failure gives an empty frDepo.
                string q = "select * from frDepo Where Ad = @Ad";
                var r = con.Query<frDepo>(q, new { Ad }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frDepo();
            }
        }
        /// <summary>
        /// Veritabanına yozılmış olan ödeme tiplerini Isme şeyine göre listeler.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Ad">Ödeme Tipi Ad</param>
        /// <returns></returns>
        public static frOdemeTipi OdemeTipi(SqlConnection con, string Ad)
        {
            try
            {
                // Matches Ad exactly; no match gives null, while a failure gives an empty
                // frOdemeTipi.
                string q = "select * from frOdemeTipi Where Ad = @Ad";
                var r = con.Query<frOdemeTipi>(q, new { Ad }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frOdemeTipi();
            }
        }
        /// <summary>
        /// Yazıcıyı Ada göre getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Ad">Yazıcı Adı</param>
        /// <returns></returns>
        public static frYazici Yazici(SqlConnection con, string Ad)
        {
            try
            {
                // A failure returns an empty frYazici while no match returns null; unlike the Id
                // overload, this one does not fill Yol.
                string q = "select * from frYazici Where Ad = @Ad";
                var r = con.Query<frYazici>(q, new { Ad }).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frYazici();
            }
        }
        /// <summary>
        /// Yazıcıyı Id'ye göre getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Yazıcı ıd</param>
        /// <returns></returns>
        public static frYazici Yazici(SqlConnection con, int Id)
        {
            try
            {
                string q = string.Format("select * from frYazici Where Id = {0}", Id);
                var r = con.Query<frYazici>(q).FirstOrDefault();
                if (r!=null)
                {
                    // Yol is not taken from the table row but from Reg.OkuYazici, keyed by the
                    // printer's Id as text, and only when a row was found.
                    r.Yol = Reg.OkuYazici(r.Id.ToString());
                }
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frYazici();
            }
        }
        /// <summary>
        /// Urunu Getirir
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Urun Id</param>
        /// <returns></returns>
        public static frUrun Urun(SqlConnection con, int Id, bool Ilaveler = false)
        {
            try
            {
                string q = string.Format("select * from frUrun Where Id = {0}",Id);
                var r = con.Query<frUrun>(q).FirstOrDefault();
                // Extras are loaded with Liste.Ilave only when Ilaveler is true and the product
                // exists; no Aktif filter applies.
                if(r!=null && Ilaveler == true)
                {
                    r.Ilaveler = Liste.Ilave(con, Id);
                }
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Ürünü stokla birlikte getirir. Frnc deki ana deponun stoklarını getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="Id">Urun Id</param>
        /// <returns></returns>
        public static frUrun UrunStoklu(SqlConnection con, int Id)
        {
            try
            {
                // Depot 1 is fixed in the join; a product without a stock row there gets Stok 0
                // through isnull, and an unknown Id gives null.
                string q = string.Format(@"select u.*,
                            isnull((s.Stok),0) as Stok
                            from frUrun u
                            left join frStok s on s.UrunId=u.Id and s.DepoId=1
                            Where u.Id={0}", Id);
                frUrun r = con.Query<frUrun>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Ürünü Plu numarasından getirir.
        /// </summary>
        /// <param name="con">Veritabanı Bağlantısı</param>
        /// <param name="PluNo"></param>
        /// <returns></returns>
        public static frUrun UrunPlu(SqlConnection con, int PluNo)
        {
            try
            {
                // Matches PluNo without an Aktif filter; if several products share a PluNo, the
                // first row returned is used.
                string q = string.Format("select * from frUrun where PluNo = {0}", PluNo);
                var r = con.Query<frUrun>(q).FirstOrDefault();
                return r;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }

    }
}
