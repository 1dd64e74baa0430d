/*
 * Reads records from SQL Server through Dapper's Query<T> and returns them as typed lists, often
 * after filling computed fields such as time strings, labels, running balances or totals. Most
 * methods build the SQL text by formatting filter fragments into a template; a few pass Dapper
 * parameters or call stored procedures. Fis and Paket load receipt headers, then fetch all their
 * lines and payments with one FisDetay call and one Odeme call keyed by an id list and match them
 * in memory, while SilinenFis, EkstreCariFis, Kasa, FisDetayHareket and Masa make extra queries
 * per row. On an exception most methods log through Log.Yzdb and return an empty list, but
 * Kullanici, UrunRecete, Yazici, Satici, Yetki, FisDetayHareket, Yazdirilmayanlar,
 * YazdirMasaAdisyon and LogListe return null, so callers must check for both. Apart from the
 * static Ayar flags read by Masa, Cari and SunucuFis, nothing here keeps state between calls.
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
    /// Has no fields; all members are static and read through the connection passed in, so calls
    /// can be made in any order.
    /// </summary>
    public class Liste
    {
        /// <summary>
        /// Returns the frKullanici rows with Aktif=1. A failure is not logged here: the catch sets
        /// Global.GirisHata and returns null, so a caller must check the result before using it.
        /// </summary>
        public static List<frKullanici> Kullanici(SqlConnection con)
        {
            try
            {
             
                string sorgu = "select * from frKullanici Where Aktif=1";
                var liste=con.Query<frKullanici>(sorgu).ToList();
                return liste;
            }
            catch (Exception)
            {
                // The flag is set instead of logging, and it stays true after this call; nothing
                // in this class resets it.
                Global.GirisHata = true;
                return null;
            }
        }
        /// <summary>
        /// Returns all caller-id log rows, newest Tarih first, with the matching frCari name and
        /// address attached.
        /// </summary>
        public static List<frCallerIdLog> CallerIdLog(SqlConnection con)
        {
            try
            {

                // The left join keeps log rows whose CariId has no frCari row; for those, CariAd
                // and Adres come back null.
                string sorgu = @"select ci.*,
                            c.Ad as CariAd,
                            c.Adres
                            from frCallerIdLog ci
                            left join frCari c on c.Id=ci.CariId
                            order by ci.Tarih desc";
                var liste = con.Query<frCallerIdLog>(sorgu).ToList();
                liste = liste ?? new List<frCallerIdLog>();
                foreach (var item in liste)
                {
                    // Builds a two-digit "HH:mm" string from Tarih, for example 9:05 becomes
                    // "09:05" and 14:30 becomes "14:30".
                    item.Saat = item.Tarih.Hour.ToString("d2") + ":" + item.Tarih.Minute.ToString("d2");
                }
                return liste;
            }
            catch (Exception ex)
            {
                // The declaring type and method names are passed so the logged entry records where
                // the failure happened; the same pattern is used in every catch that logs.
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frCallerIdLog>();
            }
        }
        /// <summary>
        /// Returns active payment types with one of two Id filters chosen by Hepsi.
        /// </summary>
        public static List<frOdemeTipi> OdemeTipi(SqlConnection con,bool Hepsi)
        {
            try
            {
                string bonussuz = "";
                // Hepsi true drops just Id 3 (ids 1, 2, 4, 5 stay); false keeps ids above 3, so
                // ids 1 to 3 are all dropped.
                if (Hepsi)
                {
                    bonussuz = " and Id !=3";
                }
                else
                {
                    bonussuz = " and Id>3";
                }
                // The fragment begins with " and", so it can follow the fixed Aktif=1 condition
                // directly.
                string sorgu = string.Format("select * from frOdemeTipi Where Aktif=1 {0}", bonussuz);
                var liste = con.Query<frOdemeTipi>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frOdemeTipi>();
            }
        }
        /// <summary>
        /// Returns the active recipe rows of one product, each with the ingredient name taken from
        /// frUrun through MalzemeId. The inner join drops recipe rows whose MalzemeId has no frUrun
        /// row. Returns null, not an empty list, on failure.
        /// </summary>
        public static List<frUrunRecete> UrunRecete(SqlConnection con, int UrunId)
        {
            try
            {
                string sorgu = string.Format(@"select ur.*,
                             u.Ad as Malzeme
                             from frUrunRecete ur
                             inner join frUrun u on u.Id=ur.MalzemeId
                             Where ur.Aktif=1 and ur.UrunId={0}", UrunId);
                var liste = con.Query<frUrunRecete>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Gives the same rows as OdemeTipi(con, true): active types except Id 3.
        /// </summary>
        public static List<frOdemeTipi> OdemeTipiBonussuz(SqlConnection con)
        {
            try
            {

                string sorgu = "select * from frOdemeTipi Where Aktif=1 and Id != 3";
                var liste = con.Query<frOdemeTipi>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frOdemeTipi>();
            }
        }
        /// <summary>
        /// Returns active printers; Yol is not a database column here but is filled per row from
        /// Reg.OkuYazici, keyed by the printer Id as a string. Returns null on failure.
        /// </summary>
        public static List<frYazici> Yazici(SqlConnection con)
        {
            try
            {

                string sorgu = "select * from frYazici Where Aktif=1";
                var liste = con.Query<frYazici>(sorgu).ToList();
                if (liste!=null)
                {
                    foreach (var item in liste)
                    {
                        // One registry read per printer; a printer with no stored value gets
                        // whatever Reg.OkuYazici returns for a missing key.
                        item.Yol = Reg.OkuYazici(item.Id.ToString());
                    }
                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Returns the active extras defined for one product.
        /// </summary>
        public static List<frIlave> Ilave(SqlConnection con, int UrunId)
        {
            try
            {

                string sorgu = string.Format("select * from frIlave Where Aktif=1 and UrunId={0}", UrunId);
                var liste = con.Query<frIlave>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frIlave>();
            }
        }
        /// <summary>
        /// Returns the active extras attached to one receipt line; both FisId and FisDetayId must
        /// match. The inner join drops extras whose IlaveId has no frIlave row, and Ad is taken
        /// from that frIlave row. Yazdirilmayanlar calls this once per line it returns.
        /// </summary>
        public static List<frFisDetayIlave> FisDetayIlave(SqlConnection con, int FisId,int FisDetayId)
        {
            try
            {

                string sorgu = string.Format(@"select fdi.*,
                                i.ad as Ad
                                from frFisDetayIlave fdi
                                inner join frIlave i on i.Id=fdi.IlaveId
                                Where fdi.Aktif=1 and fdi.FisId={0} and fdi.FisDetayId={1}", FisId,FisDetayId);
                var liste = con.Query<frFisDetayIlave>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFisDetayIlave>();
            }
        }
        /// <summary>
        /// Returns active salons in SiraNo order.
        /// </summary>
        public static List<frSalon> Salon(SqlConnection con)
        {
            try
            {

                string sorgu = "select * from frSalon Where Aktif=1 order by SiraNo";
                var liste = con.Query<frSalon>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frSalon>();
            }
        }
        /// <summary>
        /// Returns active tables, optionally for one salon, each with its open receipt (if any)
        /// loaded into MasaFisi and, when Ayar.MasaGecenZamanGoster is set, the minutes since that
        /// receipt was opened.
        /// </summary>
        public static List<frMasa> Masa(SqlConnection con, int SalonId)
        {
            try
            {
                string Filtre = "";
                // A SalonId of 0 or below leaves the filter empty, so tables of all salons are
                // returned.
                if (SalonId>0)
                {
                    Filtre = string.Format(" and SalonId={0}", SalonId);
                }
                // The left join attaches a receipt only when it is active, has Tip 16 and has no
                // Tarih yet; tables without such a receipt still appear, with _FisId and
                // KullaniciId unset.
                string sorgu = string.Format($@"SELECT 
                                m.*,
                                f.Id as _FisId,
                                f.KullaniciId
                                FROM frMasa m
                                left join frFis f ON f.MasaId = m.Id and f.Aktif=1 and f.Tip=16 and f.Tarih IS NULL
                WHERE m.Aktif = 1 {Filtre} order by Id");
                var liste = con.Query<frMasa>(sorgu).ToList();

                foreach (var item in liste)
                {
                    // A non-empty GeciciAd replaces Ad for display; null and "" both keep the
                    // stored Ad.
                    if (item.GeciciAd != null && item.GeciciAd != "")
                    {
                        item.Ad = item.GeciciAd;
                    }
                    // An unmatched left join leaves _FisId at 0, which routes the table to the
                    // else branch below.
                    if (item._FisId > 0)
                    {
                        // The full receipt is loaded per occupied table, so N occupied tables cost
                        // N extra lookups. A null result is replaced, so after the loop every
                        // returned table has a non-null MasaFisi; SunucuFis reads
                        // MasaFisi.KalanTutar relying on this.
                        item.MasaFisi = Bilgi.Fis(con, item._FisId, true, true);
                        if (item.MasaFisi == null)
                        {
                            item.MasaFisi = new frFis();
                        }
                        if (Ayar.MasaGecenZamanGoster)
                        {
                            // Minutes are truncated, not rounded: a receipt opened at 12:00 and
                            // read at 13:47:30 gives 107.5 minutes and the text "107 dk".
                            TimeSpan fark = DateTime.Now - item.MasaFisi.AcilisTarih;
                            item.GecenZaman = ((int)fark.TotalMinutes) + " dk";
                        }
                    }
                    else
                    {
                        item.MasaFisi = new frFis();
                    }


                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frMasa>();
            }
        }
        /// <summary>
        /// Returns active products that have a PluNo above 0.
        /// </summary>
        public static List<frUrun> UrunPlu(SqlConnection con)
        {
            try
            {

                string sorgu = "select * from frUrun Where PluNo> 0 and Aktif=1";
                var liste = con.Query<frUrun>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frUrun>();
            }
        }
        /// <summary>
        /// Returns active users other than Id 1 whose PrimYuzde is above 0. Returns null on
        /// failure.
        /// </summary>
        public static List<frKullanici> Satici(SqlConnection con)
        {
            try
            {
              
                string sorgu = "select * from frKullanici Where Aktif=1 and Id>1 and PrimYuzde>0";
                var liste = con.Query<frKullanici>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Returns the sale lines of one seller in a date range, each with names and totals looked
        /// up by correlated subqueries.
        /// </summary>
        public static List<frFisDetay> BonusFaizi(SqlConnection con, DateTime BasTarih, DateTime BitTarih, int SaticiId)
        {
            try
            {
                
                // The inner query looks up receipt Tip and Tarih, customer, product and seller
                // names per line; the outer query keeps Tip 1 lines with UrunId above 0 inside the
                // inclusive range. Tutar sums over the single row Id=fd.Id, so it equals that
                // line's Miktar*Fiyat: 2 at 15 gives 30.
                string sorgu = string.Format(@"select T.Tip, T.CariAd, T.Tarih, T.FisId, T.UrunId, T.Fiyat, T.Miktar,t.Tutar,t.UrunAd,T.Satici,T.CariId from (
                            select fd.FisId, fd.CariId, fd.UrunId, fd.Fiyat, fd.Miktar,
                            (select Tip from frFis Where Id=fd.FisId)as Tip,
                            (select Ad from frCari Where Id=fd.CariId)as CariAd,
                            (select Tarih from frFis Where Id=fd.FisId)as Tarih,
                            (select Ad from frUrun Where Id=fd.UrunId)as UrunAd ,
                            (select sum (Miktar*Fiyat) from frFisDetay Where Id=fd.Id) as Tutar,
                            (select Ad from frKullanici Where Id=fd.SaticiId)as Satici
                            from frFisDetay fd Where SaticiId={0}
                            ) as T where T.Tip = 1 and UrunId >0 and t.Tarih>={1} and t.Tarih <={2}", SaticiId,Format.Trh(BasTarih,true),Format.Trh(BitTarih, true));
                var liste = con.Query<frFisDetay>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFisDetay>();
            }
        }
        /// <summary>
        /// Returns per-day, per-product sales totals for receipts of Tip 1, 4, 16 and 17 in a date
        /// range.
        /// </summary>
        public static List<UrunSatisMobil> UrunSatisMobil(SqlConnection con, DateTime BasTarih, DateTime BitTarih)
        {
            try
            {

                // The sale day is Tarih, or AcilisTarih when Tarih is null, cut to a date. Rows
                // are grouped by that day and by product name, so products sharing a name are
                // merged; MAX(k.Ad) picks a single category for the group. Tutar adds the line's
                // extras: 3 units at 20 with 5 of extras gives 65. Results run by day, then by
                // Tutar highest first.
                string sorgu = string.Format(@"SELECT 
                            CAST(ISNULL(f.Tarih, f.AcilisTarih) AS DATE) AS SatisTarihi,
                            u.Ad AS UrunAd,
                            MAX(k.Ad) AS Kategori,
                            SUM(fd.Miktar) AS Miktar,
                            SUM((fd.Miktar * fd.Fiyat) + ISNULL(ilv.IlaveToplam,0)) AS Tutar
                            FROM 
                                frFisDetay fd
                            INNER JOIN 
                                frUrun u ON u.Id = fd.UrunId
                            LEFT JOIN 
                                frKategori k ON u.KategoriId = k.Id
                            INNER JOIN 
                                frFis f ON f.Id = fd.FisId
                            LEFT JOIN
                            (
                                SELECT 
                                    FisDetayId,
                                    SUM(Fiyat) AS IlaveToplam
                                FROM frFisDetayIlave
                                GROUP BY FisDetayId
                            ) ilv ON ilv.FisDetayId = fd.Id
                            WHERE 
                                f.Aktif = 1 
                                AND fd.Aktif=1
                                AND f.Tip IN (1, 4,16,17) 
                                AND ISNULL(f.Tarih, f.AcilisTarih) >= {0}
                                AND ISNULL(f.Tarih, f.AcilisTarih) <= {1}
                            GROUP BY 
                            CAST(ISNULL(f.Tarih, f.AcilisTarih) AS DATE), u.Ad
                            ORDER BY 
                            SatisTarihi, Tutar DESC                        
                            ", Format.Trh(BasTarih, true), Format.Trh(BitTarih, true));
                var liste = con.Query<UrunSatisMobil>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<UrunSatisMobil>();
            }
        }
        /// <summary>
        /// Returns all frYetki rows of one user, with no Aktif filter. Returns null on failure.
        /// </summary>
        public static List<frYetki> Yetki(SqlConnection con, int KullaniciId)
        {
            try
            {

                string sorgu = string.Format("select * from frYetki Where KullaniciId={0}", KullaniciId);
                var liste = con.Query<frYetki>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Returns the detail-movement rows from a date on, each filled with price, receipt id,
        /// product name and table name through separate lookups.
        /// </summary>
        public static List<frFisDetayHareket> FisDetayHareket(SqlConnection con, DateTime Bas)
        {
            try
            {

                string sorgu = string.Format("select * from frFisDetayHareket Where Tarih >={0}", Format.Trh(Bas, true));
                var liste = con.Query<frFisDetayHareket>(sorgu).ToList();
                if (liste != null && liste.Count > 0)
                {
                    // Each row can cost three extra queries (the line, its receipt, its table), so
                    // N rows make up to 3N round trips. A lookup that returns null stops the chain
                    // there and leaves the remaining fields at their defaults.
                    foreach (var item in liste)
                    {
                        frFisDetay fd = Bilgi.FisDetay(con, item.FisDetayId);
                        if (fd != null)
                        {
                            item.Fiyat = fd.Fiyat;
                            item.FisId = fd.FisId;
                            item.UrunAd = fd.UrunAd;
                            frFis f = Bilgi.Fis(con, fd.FisId, false, false);
                            if (f != null)
                            {
                                frMasa m = Bilgi.MasaFissiz(con, f.MasaId);
                                if (m != null)
                                {
                                    item.MasaNo = m.Ad;
                                }
                            }
                        }
                    }
                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Returns up to 50 receipt lines still waiting to be printed, oldest line Id first, each
        /// with its extras loaded.
        /// </summary>
        public static List<frFisDetay> Yazdirilmayanlar(SqlConnection con)
        {
            try
            {
                
                // Lines qualify when their receipt is active, has Tip 16 and no real Tarih (null
                // or before 1900-01-01), their product has a YaziciId above 0, they are flagged
                // for the print service, and they were never printed or now have more quantity
                // than was printed. YazdirilacakMiktar is the unprinted part: 5 ordered with 3
                // printed gives 2.
                string sorgu = string.Format(@"SELECT TOP 50 
                                fd.Id,
                                fd.FisId,
                                fd.UrunId,
                                fd.Fiyat,
                                fd.KullaniciId,
                                fd.Miktar,
                                fd.Aciklama,
                                fd.YazdirildiMiktar,
                                f.MasaId,
                                f.Tarih,
                                u.Ad as UrunAd,
								u.YaziciId,
                                (fd.Miktar - fd.YazdirildiMiktar) AS YazdirilacakMiktar
                                FROM frFisDetay fd
                                INNER JOIN frFis f ON f.Id = fd.FisId
								inner join frUrun u on u.Id =fd.UrunId
                                WHERE f.Aktif = 1
                                AND F.TİP=16
                                AND fd.YazdirmaServisi={0}
                                AND (f.Tarih IS NULL OR f.Tarih < '1900-01-01')
                                AND u.YaziciId > 0
                                AND (
                                    fd.YazdirildiTarih IS NULL 
                                    OR fd.YazdirildiTarih < '1900-01-02'
                                    OR fd.Miktar > fd.YazdirildiMiktar)
                              ORDER BY fd.Id", Format.Bit(true));

                                    
                var liste = con.Query<frFisDetay>(sorgu).ToList();
                foreach (var item in liste)
                {
                    // One FisDetayIlave query per returned line; FisDetayIlave returns an empty
                    // list on failure, so Ilaveler is not left null by a failed lookup.
                    item.Ilaveler = FisDetayIlave(con, item.FisId, item.Id);
                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }

        }
        /// <summary>
        /// Returns active Tip 18 receipts with no real Tarih (null or before 1900-01-02). Only Id,
        /// MasaId, Tarih and Aktif are selected, so every other frFis property keeps its default.
        /// Returns null on failure.
        /// </summary>
        public static List<frFis> YazdirMasaAdisyon(SqlConnection con)
        {
            try
            {

                string sorgu = $@"select Id,MasaId,Tarih,Aktif from frFis Where Tip=18 and Aktif=1
                                AND (
                                    Tarih IS NULL 
                                    OR Tarih < '1900-01-02'
                                  ) ";
                var liste = con.Query<frFis>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Returns receipts with Aktif=0 in a Tarih range, optionally for one user, with lines,
        /// payments, cash and card totals and an "HH:mm" time filled in.
        /// </summary>
        public static List<frFis> SilinenFis(SqlConnection con, DateTime BasTarih, DateTime BitTarih, int KullaniciId)
        {
            try
            {

                string sorgu1 = string.Format(" and f.Tarih >={0} and f.Tarih <= {1}",Format.Trh(BasTarih,true),Format.Trh(BitTarih,true));

                string filtre1 = "";
                if (KullaniciId > 0)
                {
                    filtre1 = string.Format(" and f.KullaniciId={0}", KullaniciId);
                }
                // The inner join to frKullanici drops receipts whose user row is missing. Tutar
                // sums Miktar*Fiyat over all lines of the receipt, including inactive ones.
                string sorgu = string.Format(@"select f.*,
                                c.Ad as Cari,
                                k.ad as Kullanici,
                                (select sum(Miktar*Fiyat) from frFisDetay Where FisId=f.Id) as Tutar
                                from frFis f 
                                left join frCari c on c.Id=f.CariId
                                inner join frKullanici k on k.Id=f.KullaniciId
                                Where f.Aktif=0  {0} {1}", sorgu1, filtre1);
                var liste = con.Query<frFis>(sorgu).ToList();
                foreach (var item in liste)
                {
                    // Lines and payments are fetched with SadeceAktif false, one pair of queries
                    // per receipt, so inactive lines and payments are included.
                    item.Detaylar = Liste.FisDetay(con, item.Id, 0, 0, false, false, DateTime.Today, DateTime.Today);
                    item.Odemeler = Liste.Odeme(con, item.Id, 0, false, false, DateTime.Today, DateTime.Today,0,false,0,null,true);
                    if (item.Odemeler != null)
                    {
                        // Nakit sums payments with OdemeTipiId 1 and Kart sums all other types:
                        // payments of 50 (type 1), 30 (type 2) and 20 (type 4) give Nakit 50 and
                        // Kart 50.
                        item.Nakit = item.Odemeler.Where(u => u.OdemeTipiId == 1).Sum(u => u.Tutar);
                        item.Kart = item.Odemeler.Where(u => u.OdemeTipiId != 1).Sum(u => u.Tutar);
                    }
                    // Pads hour and minute to two digits by hand, giving the same result as the
                    // "d2" format used elsewhere: 7:03 becomes "07:03".
                    string saat = item.Tarih.Hour.ToString();
                    string dk = item.Tarih.Minute.ToString();
                    if (saat.Length==1)
                    {
                        saat = "0" + saat;
                    }
                    if (dk.Length==1)
                    {
                        dk = "0" + dk;
                    }
                    item.Saat = saat + ":" + dk;
                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name,"");
                return new List<frFis>();
            }
        }
        /// <summary>
        /// Runs the stored procedure sp_ListGorev with a FirmaId parameter; the arguments ask for
        /// buffered results and a command timeout of int.MaxValue seconds.
        /// </summary>
        public static List<frGorev> Gorev(SqlConnection con, int FirmaId)
        {
            try
            {
                var p = new { FirmaId = FirmaId };
                var liste = con.Query<frGorev>("sp_ListGorev", p, null, true, int.MaxValue, System.Data.CommandType.StoredProcedure).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frGorev>();
            }
        }
        public static List<frKategori> Kategori(SqlConnection con, bool aktif)
        {
            try
            {
                aktif = true;
                string sorgu = string.Format("select * from frKategori where Aktif = {0}", Format.Bit(aktif));
                var liste = con.Query<frKategori>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frKategori>();
            }
        }
        /// <summary>
        /// Returns every frKategori row, active or not, with no ordering.
        /// </summary>
        public static List<frKategori> KategoriTumu(SqlConnection con, bool aktif)
        {
            try
            {
                string sorgu = "select * from frKategori";
                var liste = con.Query<frKategori>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frKategori>();
            }
        }
        /// <summary>
        /// Returns customers whose Ad equals the given text exactly; this is an equality test, not
        /// a LIKE search, so partial names match nothing.
        /// </summary>
        public static List<frCari> CariAra(SqlConnection con, string CariAd)
        {
            try
            {

                string sorgu = string.Format("select * from frCari where Ad = {0}",Format.Str(CariAd));
                var liste = con.Query<frCari>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frCari>();
            }

        }
        /// <summary>
        /// Returns every product of one category, active or inactive; an empty list means no
        /// product row points at that category.
        /// </summary>
        public static List<frUrun> KategoriKontrol(SqlConnection con, int KategoriId)
        {
            try
            {
              
                string sorgu = string.Format("select * from frUrun where KategoriId = {0}",KategoriId);
                var liste = con.Query<frUrun>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frUrun>();
            }
        }
        /// <summary>
        /// Returns the active categories that hold at least one active product with Dokunmatik=1,
        /// in SiraNo then Id order.
        /// </summary>
        public static List<frKategori> Kategori(SqlConnection con)
        {
            try
            {

                // The join yields one row per matching product, and the GROUP BY folds them back
                // to one row per category. Because k.* must be covered by the GROUP BY, the query
                // only runs while frKategori has no columns beyond Ad, Id, SiraNo and Aktif; a new
                // column makes it fail and the method return an empty list.
                string sorgu = @"select
                                    k.*
                                    from frKategori k
                                    inner join frUrun u on u.KategoriId = k.Id
                                    where k.Aktif = 1 and u.Dokunmatik=1 and u.Aktif=1
                                    group by k.Ad, k.Id,k.SiraNo, k.Aktif
                                    order by SiraNo,Id";
                var liste = con.Query<frKategori>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frKategori>();
            }
        }
        /// <summary>
        /// Returns sale-change log rows, newest Id first, with user and product names; the inner
        /// joins drop rows whose product or user is missing.
        /// </summary>
        public static List<frSatisLog> SatisLog(SqlConnection con)
        {
            try
            {

                string sorgu = @"select
                    k.Id,
                    kl.Ad as Kullanici,
                    u.Ad as Urun,
                    k.Tarih,
                    k.Aciklama,
                    k.EskiMiktar,
                    k.YeniMiktar
                    from frSatisLog k
                    inner join frUrun u on u.Id = k.UrunId
                    inner join frKullanici kl on kl.Id =k.KullaniciId
                    order by Id desc";
                var liste = con.Query<frSatisLog>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frSatisLog>();
            }
        }
        /// <summary>
        /// Returns frLog rows with Gon=0. Returns null on failure.
        /// </summary>
        public static List<frLog> LogListe(SqlConnection con)
        {
            try
            {

                string sorgu = "select * from frLog Where Gon=0";
                var liste = con.Query<frLog>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return null;
            }
        }
        /// <summary>
        /// Returns products with their category name, either the active or the inactive set as
        /// chosen by Aktif, optionally narrowed to one category, ordered by name.
        /// </summary>
        public static List<frUrun> Urunler(SqlConnection con, int KategoriId, bool Aktif)
        {
            try
            {
               
                string kat = "";
                string aktif = "Where u.Aktif=1";
                if (!Aktif)
                {
                    aktif = "Where u.Aktif=0";
                }
                // A KategoriId of 0 or below leaves the category filter out, so products of all
                // categories are returned.
                if (KategoriId > 0)
                {
                    kat = string.Format("and u.KategoriId={0}", KategoriId);
                }
                string sorgu = string.Format(@"select u.*,
                            k.Ad as Kategori
                            from frUrun u
                            left join frKategori k on k.Id=u.KategoriId
                            {0}{1}
                            order by u.Ad", aktif, kat);
                var liste = con.Query<frUrun>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frUrun>();
            }
        }
        /// <summary>
        /// Returns active products with their stock in one depot and that stock valued at purchase
        /// and sale price.
        /// </summary>
        public static List<frUrun> UrunlerStok(SqlConnection con, int DepoId)
        {
            try
            {
               
                // The left join to frStok keeps products with no stock row in the depot and ISNULL
                // turns their figures into 0. With Stok 4, AlisFiyat 10 and SatisFiyat 15,
                // AlisToplam is 40 and SatisToplam is 60.
                string sorgu = string.Format(@"select u.*,
                            k.Ad as Kategori,
                            isnull((s.Stok),0) as Stok,
                            isnull(((s.Stok * u.AlisFiyat)),0) as AlisToplam,
                            isnull(((s.Stok * u.SatisFiyat)),0) as SatisToplam
                            from frUrun u
                            left join frKategori k on k.Id =u.KategoriId
                            left join frStok s on s.UrunId=u.Id and s.DepoId={0}
                            Where u.Aktif=1", DepoId);
                var liste = con.Query<frUrun>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frUrun>();
            }
        }
        /// <summary>
        /// Returns active products with stock computed by dbo.fnc_Stok for one depot, largest stock
        /// first, using Dapper parameters instead of formatted text.
        /// </summary>
        public static List<frUrun> UrunlerStokFnc(SqlConnection con, int depoId, int urunId)
        {
            try
            {
                // An urunId of 0 returns all active products, any other value just that one. The
                // inner join to frKategori drops products without a category row. COALESCE turns a
                // null stock into 0, so Stok 3 with AlisFiyat 12 gives AlisToplam 36.
                string sorgu = @"
                        SELECT 
                            u.Id,
                            u.Ad,
                            u.AlisFiyat,
                            u.SatisFiyat,
                            u.KdvOrani,
                            kt.Ad AS Kategori,
                            u.Barkod,
                            u.CariId,
                            COALESCE(dbo.fnc_Stok(u.Id, @depoId), 0) AS Stok,
                            COALESCE(dbo.fnc_Stok(u.Id, @depoId), 0) * u.AlisFiyat AS AlisToplam,
                            COALESCE(dbo.fnc_Stok(u.Id, @depoId), 0) * u.SatisFiyat AS SatisToplam
                        FROM frUrun u
                        INNER JOIN frKategori kt ON kt.Id = u.KategoriId
                        WHERE u.Aktif = 1
                          AND (@urunId = 0 OR u.Id = @urunId)
                        ORDER BY Stok DESC;";
                var parametre = new { depoId = depoId, urunId = urunId};
                var liste = con.Query<frUrun>(sorgu,parametre).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frUrun>();
            }
        }
        /// <summary>
        /// Returns active depots.
        /// </summary>
        public static List<frDepo> Depo(SqlConnection con)
        {
            try
            {

                string sorgu = "select * from frDepo Where Aktif=1";
                var liste = con.Query<frDepo>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frDepo>();
            }
        }
        /// <summary>
        /// Returns all frMgDegerlendir rows, newest Tarih first, with Saat set to a zero-padded
        /// "HH:mm" string.
        /// </summary>
        public static List<mnDegerlendir> mgDegrerlendir(SqlConnection con)
        {
            try
            {

                string sorgu = "select * from frMgDegerlendir  order by Tarih desc";
                var liste = con.Query<mnDegerlendir>(sorgu).ToList();
                liste = liste ?? new List<mnDegerlendir>();
                foreach (var item in liste)
                {
                    string saat = item.Tarih.Hour.ToString();
                    string dk = item.Tarih.Minute.ToString();
                    if (saat.Length == 1)
                    {
                        saat = "0" + saat;
                    }
                    if (dk.Length == 1)
                    {
                        dk = "0" + dk;
                    }
                    item.Saat = saat + ":" + dk;
                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<mnDegerlendir>();
            }
        }
        /// <summary>
        /// Returns the active products whose stock in depot 1 has fallen below their Minimal level;
        /// products with Minimal 0 or below are left out.
        /// </summary>
        public static List<frUrun> UrunlerMinimal(SqlConnection con)
        {
            try
            {
                var liste = UrunlerStok(con, 1);
                // Minimal 10 with Stok 4 is kept, Minimal 10 with Stok 10 is dropped. UrunlerStok
                // returns an empty list on failure, so this filter does not meet a null.
                liste = liste.Where(u => u.Minimal > 0 && u.Minimal > u.Stok).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frUrun>();
            }
        }
        /// <summary>
        /// Returns a category's active touch-screen products in SiraNo order, with category name
        /// and image. The left join keeps products without an image (Resim null); the inner join to
        /// frKategori drops products whose category row is missing.
        /// </summary>
        public static List<frUrun> UrunlerButon(SqlConnection con, int KategoriId)
        {
            try
            {

                string sorgu = string.Format(@"select u.*,
                            k.Ad as Kategori,   
                            ur.Resim as Resim
                            from frUrun u
                            inner join frKategori k on u.KategoriId=k.Id
                            left join frUrunResim ur on ur.Id=u.ResimId
                            Where KategoriId={0} and u.Aktif=1 and u.Dokunmatik=1 
                            order by u.SiraNo", KategoriId);
                var liste = con.Query<frUrun>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frUrun>();
            }
        }
        /// <summary>
        /// Returns active products whose name or barcode contains the given text, with the category
        /// name or "" when there is none.
        /// </summary>
        public static List<frUrun> UrunAra(SqlConnection con, string kelime)
        {
            try
            {


                string sorgu = @"select u.Id, u.Ad,u.KategoriId,u.SatisFiyat,u.Barkod,
                              isnull((k.Ad),'') as Kategori 
                              from frUrun u
                              left join frKategori k on k.Id = u.KategoriId
                              Where u.Aktif=1 and (u.Ad like @kelime or u.Barkod like @kelime)";
                // The search text is wrapped as %text% in a parameter, so it matches anywhere in
                // Ad or Barkod. A null kelime concatenates to "%%", which matches all active
                // products.
                var parametre = new { kelime = "%" + kelime + "%" };
                var liste = con.Query<frUrun>(sorgu, parametre).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frUrun>();
            }
        }
        /// <summary>
        /// Builds a customer account statement: the customer's active receipts except Tip 10, in
        /// Tarih order, each with its lines, a label, a signed amount and the running balance.
        /// </summary>
        public static List<frFis> EkstreCariFis(SqlConnection con,int CariId)
        {
            try
            {
                
                // Borc is summed only for receipts whose Tip is 1, 4, 5, 17, 24 or 25 and Alacak
                // only for Tip 3, 6, 23 or 26; for any other Tip the subquery is null, which
                // leaves the property at 0. Line totals add Iskonto to Miktar*Fiyat, with nulls
                // read as 0.
                string sorgu = $@"
                            select f.*,
                            (select SUM((ISNULL(Miktar,0) * ISNULL(Fiyat,0)) + ISNULL(Iskonto,0)) from frFisDetay Where FisId=f.Id and Aktif=1 and f.Tip in(1,4,5,24,17,25))as Borc,
                            (select SUM((ISNULL(Miktar,0) * ISNULL(Fiyat,0)) + ISNULL(Iskonto,0)) from frFisDetay Where FisId=f.Id and Aktif=1 and f.Tip in(3,6,23,26))as Alacak,
                            c.Ad
                            from frFis f  
                            left join frCari c on c.Id=f.CariId
                            Where f.CariId={CariId} and f.Aktif=1 and f.Tip!=10 order by Tarih
                            ";
                var liste = con.Query<frFis>(sorgu).ToList();
                if (liste == null)
                {
                    liste = new List<frFis>();
                }
                decimal borcHesap = 0;
                decimal alacakHesap = 0;
                foreach (var item in liste)
                {
                    // One FisDetay query per receipt, with SadeceAktif false so inactive lines are
                    // included; rows are appended to any list already present.
                    List<frFisDetay> AltDetay = Liste.FisDetay(con, item.Id, 0, 0, false, false, DateTime.Today, DateTime.Today);
                    if (AltDetay != null)
                    {
                        if (AltDetay.Count>0)
                        {
                            if (item.Detaylar == null) item.Detaylar = new List<frFisDetay>();
                            item.Detaylar.AddRange(AltDetay);
                        }
                        
                    }



                    // SafDeger is the amount with a sign: Borc tips give the negated Borc, Alacak
                    // tips give Alacak. Tips not listed keep their default label and, having Borc
                    // and Alacak of 0, leave the balance unchanged.
                    switch (item.Tip)
                    {
                        case 1:
                            item.IslemTipi = "Satış Fişi";
                            item.SafDeger = Convert.ToDecimal(item.Borc) * -1;
                            break;
                        case 3:
                            item.IslemTipi = item.FaturaNo + " Nolu Fatura Giriş";
                            item.SafDeger = Convert.ToDecimal(item.Alacak);
                            break;
                        case 4:
                            item.IslemTipi = item.FaturaNo + " Nolu Fatura Çıkış";
                            item.SafDeger = Convert.ToDecimal(item.Borc) * -1;
                            break;
                        case 5:
                            item.IslemTipi = "Ödeme İşlemi";
                            item.SafDeger = Convert.ToDecimal(item.Borc) * -1;
                            break;
                        case 6:
                            item.IslemTipi = "Tahsilat İşlemi";
                            item.SafDeger = Convert.ToDecimal(item.Alacak);
                            break;
                        case 17:
                            item.IslemTipi = "Paket Satış";
                            item.SafDeger = Convert.ToDecimal(item.Borc) * -1;
                            break;
                        case 23:
                            item.IslemTipi = item.FaturaNo + " Numaralı Çek Senet Girişi";
                            item.SafDeger = Convert.ToDecimal(item.Alacak);
                            // A cheque or note not marked "Tahsil Edildi" has Borc and Alacak
                            // zeroed so it does not move the balance; SafDeger was set just
                            // before, so it still shows the amount.
                            if (item.SenetDurum != "Tahsil Edildi")
                            {
                                item.Borc = decimal.Zero;
                                item.Alacak = decimal.Zero;
                                item.Aciklama = "TAHSİL EDİLMEMİŞ ÇEK / SENET -- "+item.Aciklama;
                            }
                            break;
                        case 24:
                            item.IslemTipi = item.FaturaNo + " Numaralı Çek Senet Çıkışı";
                            item.SafDeger = Convert.ToDecimal(item.Borc) * -1;
                            if (item.SenetDurum != "Tahsil Edildi")
                            {
                                item.Borc = decimal.Zero;
                                item.Alacak = decimal.Zero;
                                item.Aciklama = "TAHSİL EDİLMEMİŞ ÇEK / SENET -- " + item.Aciklama;
                            }
                            break;
                        case 25:
                            item.IslemTipi = "Borç Kaydı";
                            item.SafDeger = Convert.ToDecimal(item.Borc) * -1;
                            break;
                        case 26:
                            item.IslemTipi = "Alacak Kaydı";
                            item.SafDeger = Convert.ToDecimal(item.Alacak);
                            break;

                    }
                    // Hesap is cumulative Borc minus cumulative Alacak in list order: rows with
                    // Borc 100, Alacak 30, then Borc 50 give Hesap 100, 70 and 120.
                    borcHesap += item.Borc;
                    alacakHesap += item.Alacak;
                    item.Hesap = borcHesap - alacakHesap;
                    string minute = item.Tarih.Minute.ToString();
                    if (minute.Length == 1)
                    {
                        minute = "0" + minute;
                    }
                    // Only the minute is padded here, so 9:05 becomes "9:05" while 14:05 becomes
                    // "14:05".
                    item.Saat = item.Tarih.Hour + ":" + minute;
                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFis>();
            }
        }
        /// <summary>
        /// Runs the stored procedure sp_ListKasa for a date range and sets each row's OdemeTipi
        /// from its receipt's payment, one OdemeFisId query per row.
        /// </summary>
        public static List<frFisDetay> Kasa(SqlConnection con, DateTime BasTarih, DateTime BitTarih)
        {
            try
            {
                DateTime bas = BasTarih;
                DateTime bit = BitTarih;
                var p = new { BasTarih = bas, BitTarih = bit };
                var liste = con.Query<frFisDetay>("sp_ListKasa", p, null, true, int.MaxValue, System.Data.CommandType.StoredProcedure).ToList();
                foreach (var item in liste)
                {
                    item.OdemeTipi = OdemeFisId(con, item.FisId);
                }
                return liste;
            }
            catch (Exception ex)
            {
                // The failure is logged through a connection obtained from a new dbHelper with
                // con(90), not through the connection that was passed in.
                dbHelper db = new dbHelper();
                Log.Yzdb(db.con(90), ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFisDetay>();
            }
        }

        /// <summary>
        /// Returns the OdemeTipiId of a payment row of the receipt, or 0. With several payments
        /// FirstOrDefault takes whichever row the unordered query yields first.
        /// </summary>
        public static int OdemeFisId(SqlConnection con, int FisId)
        {
            try
            {
                string sorgu = string.Format("select * from frOdeme Where FisId = {0}",FisId);
                var ode = con.Query<frOdeme>(sorgu).FirstOrDefault();
                // With no payment row ode is null, the property read throws, and the catch turns
                // that into 0; any other failure also returns 0 without being logged.
                return ode.OdemeTipiId;
            }
            catch (Exception)
            {
                return 0;
            }
        }
        /// <summary>
        /// Builds the movement history of one product in one depot, oldest first, with a running
        /// stock figure after each movement.
        /// </summary>
        public static List<frFisDetay> UrunHareket(SqlConnection con, int UrunId,int DepoId)
        {
            try
            {
                // The first half takes receipt lines for the product itself; the second half takes
                // recipe rows in which the product is an ingredient, with Fiyat and Tutar 0,
                // Recete 1 and ReceteUrunAd naming the product that was sold. Both halves keep
                // receipts that use the depot as source or target, skip Tip 10, and are sorted
                // together by Tarih, which the running total below depends on.
                string sorgu = $@"
                        SELECT 
                            fd.Id,
                            fd.FisId,
                            fd.UrunId,
                            fd.Miktar,
                            fd.Fiyat,
                            u.Ad as UrunAd,
                            f.Tip,
                            (fd.Miktar * fd.Fiyat) as Tutar,
                            f.Tarih,
                            f.KaynakId,
                            f.HedefId,
                            c.Ad as CariAd,
                            '' as ReceteUrunAd,
                            0 as Recete
                        FROM frFisDetay fd
                        LEFT JOIN frUrun u ON u.Id = fd.UrunId
                        INNER JOIN frFis f ON f.Id = fd.FisId
                        LEFT JOIN frCari c ON c.Id = fd.CariId
                        WHERE fd.Aktif = 1 
                          AND f.Tip != 10
                          AND fd.UrunId = {UrunId}
                          AND (f.KaynakId = {DepoId} OR f.HedefId = {DepoId})
                        UNION ALL
                        SELECT 
                            r.Id,
                            fd.FisId,
                            r.MalzemeId as UrunId,
                            r.Miktar,
                            0 as Fiyat,
                            u.Ad as UrunAd,
                            f.Tip,
                            0 as Tutar,
                            f.Tarih,
                            f.KaynakId,
                            f.HedefId,
                            c.Ad as CariAd,
                            ua.Ad as ReceteUrunAd,
                            1 as Recete
                        FROM frFisDetayRecete r
                        INNER JOIN frFisDetay fd ON fd.Id = r.FisDetayId
                        INNER JOIN frFis f ON f.Id = fd.FisId
                        LEFT JOIN frUrun u ON u.Id = r.MalzemeId
                        LEFT JOIN frUrun ua ON ua.Id = fd.UrunId 
                        LEFT JOIN frCari c ON c.Id = fd.CariId
                        WHERE r.Aktif = 1
                          AND fd.Aktif = 1
                          AND f.Tip != 10
                          AND r.MalzemeId = {UrunId}
                          AND (f.KaynakId = {DepoId} OR f.HedefId = {DepoId})
                        ORDER BY Tarih ASC
                        ";
                var liste = con.Query<frFisDetay>(sorgu).ToList();

                decimal stok = 0;
                foreach (var item in liste)
                {
                    string h = item.Tarih.Hour.ToString("d2");
                    string m = item.Tarih.Minute.ToString("d2");
                    item.Saat = h + ":" + m;
                    // Tip 1 and Tip 7 lines without a customer get a fixed name instead of null.
                    if (item.CariAd == null && item.Tip == 1)
                    {
                        item.CariAd = "Perakende Satış";
                    }
                    if (item.CariAd == null && item.Tip == 7)
                    {
                        item.CariAd = "Perakende İade";
                    }
                    // Tip 1, 4, 16 and 17 subtract the quantity and Tip 2, 3 and 7 add it. Other
                    // tips change nothing here, apart from Tip 8 and Tip 11 handled below.
                    switch (item.Tip)
                    {
                        case 1:
                            item.IslemTipi = "Ürün Satışı";
                            item.SafDeger = -1;
                            stok -= item.Miktar;
                            break;
                        case 2:
                            item.IslemTipi = "Üretim";
                            item.SafDeger = 1;
                            stok += item.Miktar;
                            break;
                        case 3:
                            item.IslemTipi = "Fatura Girişi ";
                            item.SafDeger = 1;
                            stok += item.Miktar;
                            break;
                        case 4:
                            item.IslemTipi = "Fatura Çıkışı";
                            item.SafDeger = -1;
                            stok -= item.Miktar;
                            break;
                        case 7:
                            item.IslemTipi = "İade Alımı";
                            item.SafDeger = 1;
                            stok += item.Miktar;
                            break;
                        case 8:
                            item.IslemTipi = "Sayım";
                            // A count replaces the running figure rather than adjusting it: stock
                            // 12 followed by a count of 10 gives 10. SafDeger is not set for this
                            // case.
                            stok = item.Miktar;
                            break;

                        case 11:
                            // A transfer needs both depot names, so each transfer row makes two
                            // Bilgi.Depo lookups.
                            frDepo cikilacakDepo = Bilgi.Depo(con, item.KaynakId);
                            string cekilecekDepoAd = "";
                            string giriyecekDepoAd = "";

                            if (cikilacakDepo.Id > 0)
                            {
                                cekilecekDepoAd = cikilacakDepo.Ad;
                            }
                            frDepo giriyecekDepo = Bilgi.Depo(con, item.HedefId);

                            if (giriyecekDepo.Id > 0)
                            {
                                giriyecekDepoAd = giriyecekDepo.Ad;
                            }
                            // The direction comes from which side matches DepoId. When KaynakId
                            // and HedefId both equal DepoId, both branches run: the quantity is
                            // taken off and put back, and the incoming label wins.
                            if (item.KaynakId == DepoId)
                            {
                                item.IslemTipi = "Depo Transfer Giden. Alıcı Depo  : " + giriyecekDepoAd;
                                item.SafDeger = -1;
                                stok -= item.Miktar;
                            }
                            if (item.HedefId == DepoId)
                            {
                                item.IslemTipi = "Depo Transfer Gelen. Gönderen Depo : " + cekilecekDepoAd;
                                item.SafDeger = 1;
                                stok += item.Miktar;
                            }
                            break;
                        case 16:
                            item.IslemTipi = "MasaSatis";
                            item.SafDeger = -1;
                            stok -= item.Miktar;
                            break;
                        case 17:
                            item.IslemTipi = "Paet Servis";
                            item.SafDeger = -1;
                            stok -= item.Miktar;
                            break;
                    }
                    // Recipe rows (Recete=1) are ingredient consumption for a sold product. A row
                    // whose receipt Tip already took the quantity off (a sale) is not taken off
                    // again.
                    if (item.Recete==true)
                    {
                        item.IslemTipi = "Reçete Satış( "+item.ReceteUrunAd+" )";
                        if (item.SafDeger != -1)
                            stok -= item.Miktar;
                        item.SafDeger = -1;
                    }
                    // Stok is the balance after this row: a purchase of 10, a sale of 3 and a
                    // recipe use of 2 give 10, 7 and 5.
                    item.Stok = stok;
                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFisDetay>();
            }
        }
        /// <summary>
        /// Returns sales grouped by product and sale price for a date range, with quantities,
        /// extras, purchase cost and profit, optionally only for one cashier or only receipts with
        /// Yazarkasa=1.
        /// </summary>
        public static List<UrunSatisGroup> UrunSatisGroup(SqlConnection con, DateTime BasTarih, DateTime BitTarih, int KasiyerId, bool YazarkasaFiltre)
        {
            try
            {
                string yazarkasa = "";
                if (YazarkasaFiltre)
                {
                    yazarkasa = " and f.Yazarkasa = 1";
                }
                string kasiyerFiltre = "";
                if (KasiyerId > 0)
                {
                    kasiyerFiltre = $" and f.KullaniciId = {KasiyerId}";
                }
                BasTarih = Tarih.GunBasi(BasTarih);
                BitTarih = Tarih.GunSonu(BitTarih);

                // Lines count when receipt and line are active, not Ikram, with a UrunId above 0
                // on a receipt of Tip 1, 4, 16 or 17. The date used is Tarih unless it is null or
                // 1900-01-01, then AcilisTarih, and BETWEEN includes both ends. Grouping by
                // fd.Fiyat splits a product sold at two prices into two rows. Example: 4 units at
                // 25 with 6 of extras and AlisFiyat 10 give UrunTutar 100, ToplamTutar 106,
                // AlisToplam 40 and Kar 66.
                string sorgu = $@"SELECT 
                                    '' AS Kasiyer,
                                    fd.UrunId,
                                    u.Ad AS UrunAd,
                                    u.KategoriId,
                                    u.AlisFiyat,
                                    fd.Fiyat AS SatisFiyat,
                                    SUM(fd.Miktar) AS Miktar,
                                    SUM(fd.Miktar * fd.Fiyat) AS UrunTutar,
                                    ISNULL(SUM(ilv.IlaveToplam),0) AS IlaveTutar,
                                    SUM(fd.Miktar * fd.Fiyat) + ISNULL(SUM(ilv.IlaveToplam),0) AS ToplamTutar,
                                    u.AlisFiyat * SUM(fd.Miktar) AS AlisToplam,
                                    (SUM(fd.Miktar * fd.Fiyat) + ISNULL(SUM(ilv.IlaveToplam),0)) - (u.AlisFiyat * SUM(fd.Miktar)) AS Kar
                                FROM frFisDetay fd
                                INNER JOIN frFis f ON f.Id = fd.FisId
                                INNER JOIN frUrun u ON u.Id = fd.UrunId
                                LEFT JOIN
                                (
                                    SELECT 
                                        FisDetayId,
                                        SUM(Fiyat) AS IlaveToplam
                                    FROM frFisDetayIlave
                                    WHERE Aktif = 1
                                    GROUP BY FisDetayId
                                ) ilv ON ilv.FisDetayId = fd.Id

                                WHERE 
                                    f.Aktif = 1
                                    and fd.Aktif=1
                                    and (fd.Ikram = 0 OR fd.Ikram IS NULL)
                                    {yazarkasa}
                                    {kasiyerFiltre}
                                    AND f.Tip IN (1,4,16,17)
                                    AND fd.UrunId > 0
                                    AND (
                                        ISNULL(f.Tarih, '1900-01-01') <> '1900-01-01' 
                                        OR ISNULL(f.AcilisTarih, '1900-01-01') <> '1900-01-01'
                                    )
                                    AND (
                                        ISNULL(NULLIF(f.Tarih, '1900-01-01'), f.AcilisTarih) 
                                        BETWEEN {Format.Trh(BasTarih, true)} AND {Format.Trh(BitTarih, true)}
                                    )
                                GROUP BY 
                                    fd.UrunId,
                                    fd.Fiyat,
                                    u.Ad,
                                    u.KategoriId,
                                    u.AlisFiyat
                                ORDER BY 
                                    u.Ad;";

                var liste = con.Query<UrunSatisGroup>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<UrunSatisGroup>();
            }
        }
        /// <summary>
        /// Returns active customers, or one customer when CariId is above 0, ordered by name in the
        /// balance branch.
        /// </summary>
        public static List<frCari> Cari(SqlConnection con, int CariId)
        {
            try
            {
                string cariFiltre = "";
                if (CariId > 0)
                {
                    cariFiltre = string.Format(" and Id={0}", CariId);
                }
                string sorgu = "";
                // When Ayar.CariBakiyeleriGosterme is set, the plain query is used and Borc,
                // Alacak and Hesap stay at their defaults.
                if (Ayar.CariBakiyeleriGosterme)
                {
                    sorgu = "Select * from frCari Where Aktif=1" + cariFiltre;
                }
                else
                {
                    // Borc sums the line totals of active receipts of Tip 1, 4, 5, 16, 17 and 25,
                    // plus Tip 24 once its SenetDurum is 'Tahsil Edildi'; Alacak sums Tip 3, 6 and
                    // 26, plus collected Tip 23. Hesap is their difference: Borc 500 and Alacak
                    // 200 give 300. Only the listed columns are selected, so other frCari
                    // properties keep their defaults in this branch.
                    sorgu = string.Format(@"
                            select
                            T.Id, T.Aktif, T.Ad, T.Tip, T.Telefon, (T.Borc ) as Borc, T.Alacak,T.Adres,
                            (T.Borc - T.Alacak) as Hesap
                            from (
                            select c.*,
							ISNULL((
								SELECT SUM((ISNULL(fd.Miktar,0) * ISNULL(fd.Fiyat,0)) + ISNULL(fd.Iskonto,0))
								FROM frFisDetay fd
								INNER JOIN frFis f ON f.Id = fd.FisId
								WHERE
									f.CariId = c.Id
									AND f.Aktif = 1
									AND (
										  f.Tip IN (1,4,5,16,17,25)
										  OR (f.Tip = 24 AND f.SenetDurum = 'Tahsil Edildi')
										)
							),0) AS Borc,
							  ISNULL((
								SELECT SUM((ISNULL(fd.Miktar,0) * ISNULL(fd.Fiyat,0)) + ISNULL(fd.Iskonto,0))
								FROM frFisDetay fd
								INNER JOIN frFis f ON f.Id = fd.FisId
								WHERE
									f.CariId = c.Id
									AND f.Aktif = 1
									AND (
										  f.Tip IN (3,6,26)
										  OR (f.Tip = 23 AND f.SenetDurum = 'Tahsil Edildi')
										)
							),0) AS Alacak
                            from frCari c  Where Aktif=1  {0}
                            ) as T order by Ad", cariFiltre);
                }


                var liste = con.Query<frCari>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frCari>();
            }
        }
        /// <summary>
        /// Returns active receipts with names and totals, optionally limited by date, Tip and user;
        /// with Detay set it also attaches lines and payments and works out discount, extras, paid
        /// and remaining amounts.
        /// </summary>
        public static List<frFis> Fis(SqlConnection con, bool Tarihli, DateTime BasTarih, DateTime BitTarih, int Tip, bool TarihTersSirala, bool Detay, int KullaniciId,bool TarihDuzenle=true)
        {
            try
            {
                string sorgu1 = "";
                string sorgu2 = "";
                string sorgu3 = "";
                string sorgu4 = "order by f.Tarih asc";
                if (TarihDuzenle)
                {
                    BasTarih = Tarih.GunBasi(BasTarih);
                    BitTarih = Tarih.GunSonu(BitTarih);
                }
                // Besides a plain Tip, some codes expand to sets: 116 to 1, 16 and 17; 1416 to 1,
                // 4, 16 and 17; 2324 to 23 and 24; 56 and 57 to 5 and 6; 15616 to 1, 5, 6, 16, 17
                // and 19. With 57 the end date is also passed through Tarih.GunBasi.
                if (Tip > 0)
                {
                    sorgu2 = string.Format("and f.Tip={0}", Tip);
                    if (Tip == 116)
                    {
                        sorgu2 = "and f.Tip in (1,16,17)";
                    }
                    if (Tip == 1416)
                    {
                        sorgu2 = "and f.Tip in (1,4,16,17)";
                    }
                    if (Tip == 2324)
                    {
                        sorgu2 = "and f.Tip in (23,24)";
                    }
                    if (Tip == 56)
                    {
                        sorgu2 = "and f.Tip in (5,6)";
                    }
                    if (Tip == 15616)
                    {
                        sorgu2 = " and f.Tip in(1,5,6,16,17,19)";
                    }
                    if (Tip==57)
                    {
                        sorgu2 = "and f.Tip in (5,6)";
                        BitTarih = Tarih.GunBasi(BitTarih);
                    }
                }
                if (Tarihli)
                {
                    sorgu1 = string.Format("and f.Tarih >={0}  and f.Tarih <= {1}", Format.Trh(BasTarih, true), Format.Trh(BitTarih, true));
                    // Only an exact Tip 16 or 17 filters on AcilisTarih; the combined codes such
                    // as 116 still filter on Tarih.
                    if (Tip==16 || Tip==17)
                    {
                        sorgu1 = string.Format("and f.AcilisTarih >={0}  and f.AcilisTarih <= {1}", Format.Trh(BasTarih, true), Format.Trh(BitTarih, true));
                    }
                }
                if (KullaniciId>0)
                {
                    sorgu3 = string.Format(" and f.KullaniciId={0}",KullaniciId);
                }
                if (TarihTersSirala)
                {
                    sorgu4 = "order by f.Tarih desc";
                }
                // Tutar and IskontosuzTutar are the same sum: active, non-Ikram lines with UrunId
                // 0 or above, so negative-id discount lines are left out. IlavelerTutar sums
                // active extras whose line is not Ikram. The left joins give 0 to receipts with no
                // such rows.
                string sorgu = string.Format(@"select f.*,
                                c.Ad as Cari,
                                k.ad as Kullanici,
                                m.Ad as MasaAd,
                                ISNULL(fd.Tutar,0) AS Tutar,
                                ISNULL(fd.Tutar,0) AS IskontosuzTutar,
                                ISNULL(il.IlavelerTutar,0) AS IlavelerTutar        
                                from frFis f 
                                left join frCari c on c.Id=f.CariId
                                left join frKullanici k on k.Id=f.KullaniciId
                                left join frMasa m on m.Id=f.MasaId
                                LEFT JOIN
                                (
                                    SELECT FisId, 
                                    SUM((Miktar * Fiyat) + ISNULL(Iskonto,0)) AS Tutar
                                    FROM frFisDetay
                                    WHERE Aktif = 1
                                    AND ISNULL(Ikram,0) = 0
                                    AND UrunId >= 0
                                    GROUP BY FisId
                                ) fd ON fd.FisId = f.Id
                                LEFT JOIN
                                (
                                    SELECT 
                                    i.FisId,
                                    SUM(i.Fiyat) AS IlavelerTutar
                                    FROM frFisDetayIlave i
                                    INNER JOIN frFisDetay d ON d.Id = i.FisDetayId
                                    WHERE i.Aktif = 1
                                    AND ISNULL(d.Ikram,0) = 0
                                    GROUP BY i.FisId
                                ) il ON il.FisId = f.Id
                                Where f.Aktif=1 {0} {1}{2}
                                {3} ", sorgu1, sorgu2, sorgu3, sorgu4);
                var liste = con.Query<frFis>(sorgu).ToList();
                liste = liste ?? new List<frFis>();
                //Performans OdemeFis Alınırken Bilgiler aynı anda aliniyor.
                var idListesi = liste.Select(x => x.Id).ToList();

                List<frFisDetay> fisDetaylar = new List<frFisDetay>();

                List<frOdeme> odemeler = new List<frOdeme>();
                if (Detay)
                {
                    if (idListesi != null && idListesi.Count > 0)
                    {
                        // With Detay set and at least one receipt, lines and payments for all
                        // receipts come from one FisDetay and one Odeme query using the id list,
                        // with SadeceAktif true, and are split per receipt in the loop below.
                        fisDetaylar = Liste.FisDetay(con, 0, 0, 0, true, false, DateTime.Today, DateTime.Today, idListesi);
                        odemeler = Liste.Odeme(con, 0, 0, true, false, DateTime.Today, DateTime.Today, 0, false, 0, idListesi);
                    }
                }


                    foreach (var item in liste)
                    {


                        // The time comes from AcilisTarih for an exact Tip 16 or 17 and from Tarih
                        // otherwise, as "HH:mm".
                        if (Tip == 16 || Tip == 17)
                        {
                            item.Saat = item.AcilisTarih.Hour.ToString("d2") + ":" + item.AcilisTarih.Minute.ToString("d2");
                        }
                        else
                        {
                            item.Saat = item.Tarih.Hour.ToString("d2") + ":" + item.Tarih.Minute.ToString("d2");
                        }

                        if (item.CariId==0)
                        {
                            item.Cari = "PERAKENDE";
                        }

                        // The return value is not used; Tiple sets IslemTipi and SafDeger on the
                        // same object.
                        Tiple(con, item);

                        if (Detay)
                        {
                            item.Detaylar = fisDetaylar.Where(u => u.FisId == item.Id).ToList();
                            item.Odemeler = odemeler.Where(u => u.FisId == item.Id).ToList();
                            item.Detaylar = item.Detaylar ?? new List<frFisDetay>();
                            // Discount lines have UrunId -1 and a negative Fiyat; their sum is
                            // made positive and taken off Tutar. Tutar 200 with a -20 discount
                            // line gives IskontoTutar 20 and Tutar 180.
                            item.IskontoTutar = item.Detaylar.Where(u => u.UrunId == -1).Sum(u => u.Fiyat);
                            if (item.IskontoTutar<decimal.Zero)
                            {
                                item.IskontoTutar = item.IskontoTutar < decimal.Zero ? -item.IskontoTutar : item.IskontoTutar;
                                item.Tutar = item.Tutar - item.IskontoTutar;
                            }
                            
                            if (item.Odemeler!=null)
                            {
                                item.Nakit = item.Odemeler.Where(u => u.OdemeTipiId == 1).Sum(u => u.Tutar);
                                item.Kart = item.Odemeler.Where(u => u.OdemeTipiId != 1).Sum(u => u.Tutar);
                            }
                           
                            item.Odemeler = item.Odemeler ?? new List<frOdeme>();
                            // Continuing the example, extras of 15 give IlaveliTutar 195, and
                            // payments of 100 leave KalanTutar 95.
                            item.IlaveliTutar = item.Tutar + item.IlavelerTutar;
                            item.OdenenTutar = item.Odemeler.Sum(u => u.Tutar);
                            item.KalanTutar = item.IlaveliTutar - item.OdenenTutar;
                        }
                    }
                
                // && binds tighter than ||, so the filter keeps every receipt whose Tip is neither
                // 1 nor 16, and keeps Tip 1 or 16 receipts only when IskontosuzTutar is above 0,
                // dropping empty sales receipts.
                liste = liste.Where(u => u.Tip != 1 && u.Tip != 16 || u.IskontosuzTutar > decimal.Zero).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFis>();
            }
        }
        /// <summary>
        /// Sets IslemTipi, and for some tips SafDeger, on the receipt passed in and returns the
        /// same object. SafDeger here is a sign, 1 or -1, not an amount as in EkstreCariFis. Tips
        /// without a case, such as 19, 25 or 26, keep their current values, and tips 2 and 7 to 15
        /// and 18 get a label but keep SafDeger. On failure a new empty frFis is returned instead
        /// of the argument.
        /// </summary>
        public static frFis Tiple(SqlConnection con, frFis Fis)
        {
            try
            {
                switch (Fis.Tip)
                {
                    case 1:
                        Fis.IslemTipi = "Satış Fişi";
                        Fis.SafDeger = 1;
                        break;
                    case 2:
                        Fis.IslemTipi = "Üretim";
                        break;
                    case 3:
                        Fis.IslemTipi = Fis.FaturaNo + " Nolu Fatura Giriş";
                        Fis.SafDeger = -1;
                        break;
                    case 4:
                        Fis.IslemTipi = Fis.FaturaNo + " Nolu Fatura Çıkış";
                        Fis.SafDeger = 1;
                        break;
                    case 5:
                        Fis.IslemTipi = "Gider İşlemi";
                        Fis.SafDeger = -1;
                        break;
                    case 6:
                        Fis.IslemTipi = "Tahsilat";
                        Fis.SafDeger = 1;
                        break;
                    case 7:
                        Fis.IslemTipi = "Iade";
                        break;
                    case 8:
                        Fis.IslemTipi = "Sayım";
                        break;
                    case 9:
                        Fis.IslemTipi = "Beklet";
                        break;
                    case 10:
                        Fis.IslemTipi = "Teklif";
                        break;
                    case 11:
                        Fis.IslemTipi = "Depo Transfer";
                        break;
                    case 12:
                        Fis.IslemTipi = "Transfer Giden";
                        break;
                    case 13:
                        Fis.IslemTipi = "Transfer Gelen";
                        break;
                    case 14:
                        Fis.IslemTipi = "İade Faturası";
                        break;
                    case 15:
                        Fis.IslemTipi = "Kasaya Para Giriş";
                        break;
                    case 16:
                        Fis.IslemTipi = "Masa Satış";
                        Fis.SafDeger = 1;
                        break;
                    case 17:
                        Fis.IslemTipi = "Paket Satış";
                        Fis.SafDeger = 1;
                        break;
                    case 18:
                        Fis.IslemTipi = "Masa Adisyon Yazdır";
                        break;
                    case 23:
                        Fis.IslemTipi = Fis.FaturaNo + " Numaralı Çek Senet Girişi";
                        Fis.SafDeger = 1;
                        break;
                    case 24:
                        Fis.IslemTipi = Fis.FaturaNo + " Numaralı Çek Senet Çıkışı";
                        Fis.SafDeger = -1;
                        break;

                }
                return Fis;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new frFis();
            }
        }
        /// <summary>
        /// Returns receipt lines with product, receipt and user data and computed totals, filtered
        /// by one receipt, a list of receipts, a customer, a product and active state.
        /// </summary>
        public static List<frFisDetay> FisDetay(SqlConnection con, int FisId, int CariId, int UrunId, bool SadeceAktif, bool Tarihli, DateTime BasTarih, DateTime BitTarih, System.Collections.Generic.List<int> FisIds = null)
        {
            try
            {
                string sorgu1 = "";
                string sorgu2 = "";
                string sorgu3 = "";
                string sorgu4 = "";
                // FisId above 0 limits to that receipt; otherwise all receipts except Tip 10 are
                // taken. A non-empty FisIds list replaces either choice, so FisId is ignored and
                // the Tip 10 exclusion is not applied.
                if (FisId>0)
                {
                    sorgu1 = string.Format(" Where fd.FisId={0}", FisId);
                }
                else
                {
                   sorgu1 = " Where f.Tip!=10";
                }
                if (FisIds != null && FisIds.Count>0)//Performans
                {
                    // The ids are joined into a literal list: [4, 7, 9] becomes " Where fd.FisId
                    // in (4,7,9)". The batch calls from Fis and Paket rely on this.
                    var idListString = string.Join(",", FisIds);
                    idListString = "(" + idListString + ")";
                    sorgu1 = string.Format(" Where fd.FisId in {0}", idListString);
                }
                if (CariId>0)
                {
                    sorgu3 = string.Format(" and f.CariId={0}", CariId);
                }
                if (UrunId>0)
                {
                    sorgu4 = string.Format(" and fd.UrunId={0}", UrunId);
                }
                if (SadeceAktif)
                {
                    sorgu2 = " and fd.Aktif=1";
                }
                // Negative UrunId lines are named 'Iskonto' and Ikram lines get an "(İKRAM)"
                // suffix. Tutar is 0 for Ikram, otherwise Miktar*Fiyat plus Iskonto; IlaveliTutar
                // ignores Iskonto and Ikram. With Miktar 2, Fiyat 30, Iskonto -5 and extras 4,
                // Tutar is 55 and IlaveliTutar 64. The fragments are appended in the order
                // receipt, customer, product, active, since only the first begins with Where.
                string sorgu = $@"
                                SELECT 
                                    fd.*,
                                    CASE 
                                    WHEN fd.UrunId < 0 THEN 'Iskonto'
                                    WHEN fd.Ikram = 1 THEN u.Ad + ' (İKRAM)'
                                    ELSE u.Ad
                                    END AS UrunAd,
                                    u.KdvOrani AS KdvYuzde,
                                    u.Tartim AS Tartim,
                                    f.Tip AS Tip,
                                    f.Aciklama as FisAciklama,
                                    u.AlisFiyat AS AlisFiyat,
                                    CASE 
                                    WHEN fd.Ikram = 1 THEN 0
                                    ELSE (fd.Miktar * fd.Fiyat) + ISNULL(fd.Iskonto,0)
                                    END AS Tutar,
                                    ISNULL(il.IlaveTutar,0) AS IlaveTutar,
                                    (fd.Miktar * fd.Fiyat) + ISNULL(il.IlaveTutar,0) AS IlaveliTutar,                           
                                    f.Tarih AS Tarih,
                                    k.Id AS KullaniciId
                                    FROM frFisDetay fd
                                    LEFT JOIN frUrun u ON u.Id = fd.UrunId
                                    INNER JOIN frFis f ON f.Id = fd.FisId
                                    LEFT JOIN frKullanici k ON k.Id = f.KullaniciId
                                    LEFT JOIN
                                    (
                                     SELECT FisDetayId,
                                     SUM(Fiyat) AS IlaveTutar
                                     FROM frFisDetayIlave
                                     GROUP BY FisDetayId
                                    )il ON il.FisDetayId = fd.Id
                                {sorgu1}{sorgu3}{sorgu4}{sorgu2}";
                var liste = con.Query<frFisDetay>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFisDetay>();
            }
        }
        /// <summary>
        /// Returns payments joined with receipt, user, payment type, customer and table names,
        /// filtered by receipt or receipt list, active state, receipt Tip, user, payment type and
        /// date.
        /// </summary>
        public static List<frOdeme> Odeme(SqlConnection con, int FisId, int FisTip, bool SadeceAktif, bool Tarihli, DateTime BasTarih, DateTime BitTarih, int OdemeTipiId, bool TarihTersSirala,int KullaniciId,System.Collections.Generic.List<int> FisIds=null,bool TarihDuzenle = true)
        {
            try
            {
                // TarihDuzenle true passes both dates through Tarih.GunBasi and Tarih.GunSonu
                // before any date filter is built.
                if (TarihDuzenle)
                {
                    BasTarih = Tarih.GunBasi(BasTarih);
                    BitTarih = Tarih.GunSonu(BitTarih);
                }
                string sorgu1 = "";
                string sorgu2 = "";
                string sorgu3 = "";
                string sorgu4 = "";
                string sorgu5 = "";
                string sorgu6 = "";
                string sorgu7 = "";
                
                if (FisId>0)
                {
                    sorgu1 = string.Format(" Where o.FisId={0} ", FisId);
                }
                if (FisIds != null && FisIds.Count>0)//Performans
                {
                    // FisId is set to 1 so the active-state fragment below starts with "and",
                    // since the id list already opened the Where clause.
                    FisId = 1;
                    var idListString = string.Join(",", FisIds);
                    idListString = "(" + idListString + ")";
                    sorgu1 = string.Format(" Where o.FisId in {0}", idListString);
                }
                // The active-state fragment opens the Where clause when no receipt filter did. The
                // Tip, user, payment type and date fragments all start with "and", so they need a
                // FisId, a FisIds list or SadeceAktif to have put a Where in place first.
                if (SadeceAktif)
                {
                    if (FisId>0)
                    {
                        sorgu3 = " and o.Aktif=1";
                    }
                    else
                    {
                        sorgu3 = " Where o.Aktif=1";
                    }
                }
                if (FisTip>0)
                {
                    // 146 expands to Tip 1, 4, 6, 15, 16 and 17 and 15616 to 1, 5, 6, 16, 17 and
                    // 19; any other positive value filters on that exact Tip.
                    if (FisTip==146)
                    {
                        sorgu5 = " and f.Tip in(1,4,6,15,16,17)";
                    }else if (FisTip==15616)
                    {
                        sorgu5 = " and f.Tip in(1,5,6,16,17,19)";
                    }
                    else
                    {
                        sorgu5 = string.Format(" and f.Tip={0}", FisTip);
                    }
                    
                }
                if (KullaniciId>0)
                {
                    sorgu7 = string.Format(" and f.KullaniciId={0}",KullaniciId);
                }
                if (OdemeTipiId>0)
                {
                    // 9999 selects every payment type above 1, which is everything Fis and Paket
                    // count as Kart rather than Nakit.
                    if (OdemeTipiId==9999)
                    {
                        sorgu2 = " and o.OdemeTipiId>1";
                    }
                    else
                    {
                        sorgu2 = string.Format(" and o.OdemeTipiId={0}", OdemeTipiId);
                    }
                }
                if (Tarihli)
                {
                    sorgu4 = string.Format("and o.Tarih >={0}  and o.Tarih <= {1}",Format.Trh(BasTarih,true),Format.Trh(BitTarih, true));
                }
                if (TarihTersSirala)
                {
                    sorgu6 = "order by o.Tarih desc";
                }
                // Tarih, FisId, Tip and Aciklama are taken from the receipt, not from the payment
                // row. The fragments go in Where-then-and order with the ORDER BY last.
                string sorgu = string.Format(@"select o.*,
                            f.Tarih as Tarih,
                            f.Id as FisId,
                            f.Tip as Tip,
                            f.Yazarkasa as Yazarkasa,
                            f.Aciklama as Aciklama,
                            k.Id as KullaniciId,
                            ot.Ad as OdemeTipi,
                            c.Ad as Cari,
                            m.Ad as MasaAdi
                            from frOdeme o
                            inner join frFis f on f.Id=o.FisId
                            left join frKullanici k on k.Id=f.KullaniciId
                            left join frOdemeTipi ot on ot.Id=o.OdemeTipiId
                            left join frCari c on c.Id=o.CariId
                            left join frMasa m on m.Id=f.MasaId
                          {0}{1}{2}{3}{4}{5}{6}", sorgu1, sorgu3, sorgu5, sorgu7, sorgu2, sorgu4, sorgu6);
                var liste = con.Query<frOdeme>(sorgu).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frOdeme>();
            }
        }
        /// <summary>
        /// Returns active Tip 17 receipts whose AcilisTarih falls in the day range, optionally for
        /// one PaketciId, newest Tarih first, with lines, payments and totals worked out as in Fis.
        /// </summary>
        public static List<frFis> Paket(SqlConnection con, DateTime BasTarih, DateTime BitTarih, int PaketciId)
        {
            try
            {
                string sorgu1 = "";
                string sorgu2 = "";
                string sorgu7 = "";
                // This ascending default is replaced a few lines down, so the result is always
                // sorted newest first.
                string sorgu4 = "order by f.Tarih asc";
                if (PaketciId > 0)
                {
                    sorgu7 = string.Format(" and f.PaketciId={0}", PaketciId);
                }
                BasTarih = Tarih.GunBasi(BasTarih);
                BitTarih = Tarih.GunSonu(BitTarih);
                sorgu2 = "and f.Tip=17";
                sorgu1 = string.Format("and f.AcilisTarih >={0}  and f.AcilisTarih <= {1}", Format.Trh(BasTarih, true), Format.Trh(BitTarih, true));
                sorgu4 = "order by f.Tarih desc";
                // The user join uses PaketciId rather than KullaniciId, so the Paketci column
                // carries the courier user's name; the total subqueries are the same as in Fis.
                string sorgu = string.Format(@"select f.*,
                                c.Ad as Cari,
                                k.ad as Paketci,
                                m.Ad as MasaAd,
                                ISNULL(fd.Tutar,0) AS Tutar,
                                ISNULL(fd.Tutar,0) AS IskontosuzTutar,
                                ISNULL(il.IlavelerTutar,0) AS IlavelerTutar        
                                from frFis f 
                                left join frCari c on c.Id=f.CariId
                                left join frKullanici k on k.Id=f.PaketciId
                                left join frMasa m on m.Id=f.MasaId
                                LEFT JOIN
                                (
                                    SELECT FisId, 
                                    SUM((Miktar * Fiyat) + ISNULL(Iskonto,0)) AS Tutar
                                    FROM frFisDetay
                                    WHERE Aktif = 1
                                    AND ISNULL(Ikram,0) = 0
                                    AND UrunId >= 0
                                    GROUP BY FisId
                                ) fd ON fd.FisId = f.Id
                                LEFT JOIN
                                (
                                    SELECT 
                                    i.FisId,
                                    SUM(i.Fiyat) AS IlavelerTutar
                                    FROM frFisDetayIlave i
                                    INNER JOIN frFisDetay d ON d.Id = i.FisDetayId
                                    WHERE i.Aktif = 1
                                    AND ISNULL(d.Ikram,0) = 0
                                    GROUP BY i.FisId
                                ) il ON il.FisId = f.Id
                                Where f.Aktif=1 {0} {1}{2}
                                {3} ", sorgu1, sorgu2, sorgu7, sorgu4);
                var liste = con.Query<frFis>(sorgu).ToList();
                liste = liste ?? new List<frFis>();
                //Performans OdemeFis Alınırken Bilgiller aynı anda aliniyor.
                var idListesi = liste.Select(x => x.Id).ToList();

                List<frFisDetay> fisDetaylar = new List<frFisDetay>();

                List<frOdeme> odemeler = new List<frOdeme>();
               
                // Lines and payments for all receipts are fetched in one batch each whenever the
                // list is not empty; there is no Detay switch here.
                if (idListesi != null && idListesi.Count > 0)
                {
                    fisDetaylar = Liste.FisDetay(con, 0, 0, 0, true, false, DateTime.Today, DateTime.Today, idListesi);
                    odemeler = Liste.Odeme(con, 0, 0, true, false, DateTime.Today, DateTime.Today, 0, false, 0, idListesi);
                }
                


                foreach (var item in liste)
                {
                    item.Saat = item.AcilisTarih.Hour.ToString("d2") + ":" + item.AcilisTarih.Minute.ToString("d2");
                    if (item.CariId == 0)
                    {
                        item.Cari = "PERAKENDE";
                    }
                    // The label and sign are set directly instead of through Tiple, with the same
                    // values Tiple gives Tip 17.
                    item.IslemTipi = "Paket Satış";
                    item.SafDeger = 1;
                   
                    item.Detaylar = fisDetaylar.Where(u => u.FisId == item.Id).ToList();
                    item.Odemeler = odemeler.Where(u => u.FisId == item.Id).ToList();
                    item.Detaylar = item.Detaylar ?? new List<frFisDetay>();
                    // Same discount handling as Fis: a -15 discount line on Tutar 120 gives
                    // IskontoTutar 15 and Tutar 105.
                    item.IskontoTutar = item.Detaylar.Where(u => u.UrunId == -1).Sum(u => u.Fiyat);
                    if (item.IskontoTutar < decimal.Zero)
                    {
                        item.IskontoTutar = item.IskontoTutar < decimal.Zero ? -item.IskontoTutar : item.IskontoTutar;
                        item.Tutar = item.Tutar - item.IskontoTutar;
                    }

                    if (item.Odemeler != null)
                    {
                        item.Nakit = item.Odemeler.Where(u => u.OdemeTipiId == 1).Sum(u => u.Tutar);
                        item.Kart = item.Odemeler.Where(u => u.OdemeTipiId != 1).Sum(u => u.Tutar);
                    }

                    item.Odemeler = item.Odemeler ?? new List<frOdeme>();
                    item.IlaveliTutar = item.Tutar + item.IlavelerTutar;
                    item.OdenenTutar = item.Odemeler.Sum(u => u.Tutar);
                    item.KalanTutar = item.IlaveliTutar - item.OdenenTutar;
                }

                liste = liste.Where(u => u.Tip != 1 && u.Tip != 16 || u.IskontosuzTutar > decimal.Zero).ToList();
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFis>();
            }
        }
        /// <summary>
        /// Returns inactive receipts dated from bas onward with all their lines and payments,
        /// followed by one extra receipt that carries active payments, and in Ayar.RestoranModu the
        /// open tables that still have an amount due.
        /// </summary>
        public static List<frFis> SunucuFis(SqlConnection con, DateTime bas)
        {
            try
            {

                string sorgu = string.Format("select * from frFis Where Aktif=0 and Tarih >={0}", Format.Trh(bas,true));
                var liste = con.Query<frFis>(sorgu).ToList();
                foreach (var item in liste)
                {
                    // Lines and payments are fetched with SadeceAktif false, two queries per
                    // receipt.
                    item.Detaylar = Liste.FisDetay(con, item.Id, 0, 0, false, false, DateTime.Today, DateTime.Today);
                    item.Odemeler = Liste.Odeme(con, item.Id, 0, false, false, DateTime.Today, DateTime.Today,0,false,0);
                }
                // The added receipt has Id -1 and Aktif true, unlike the real rows before it, and
                // holds all active payments from bas to the end of today, newest first. Consumers
                // have to tell it apart by its Id.
                frFis odemeFisi = new frFis();
                odemeFisi.Id = -1;
                odemeFisi.Aktif = true;
                odemeFisi.Odemeler = Liste.Odeme(con, 0, 0, true, true, bas, Tarih.GunSonu(DateTime.Today), 0, true,0);
            
                liste.Add(odemeFisi);
                if (Ayar.RestoranModu)
                {
                    // Masa gives every table a non-null MasaFisi, so KalanTutar can be read here
                    // without a null check; tables without an open receipt are dropped by the
                    // KalanTutar test.
                    var AcikMasalar = Masa(con, 0);
                    AcikMasalar = AcikMasalar.Where(u=>u.MasaFisi.KalanTutar>decimal.Zero).ToList();
                    if (AcikMasalar!=null && AcikMasalar.Count>0)
                    {
                        foreach (var item in AcikMasalar)
                        {
                            item.MasaFisi.MasaAd = item.Ad;
                            // Tutar is overwritten with the remaining amount and MasaAd with the
                            // table's display name, which may be its GeciciAd, before the receipt
                            // is added to the list.
                            item.MasaFisi.Tutar = item.MasaFisi.KalanTutar;
                            liste.Add(item.MasaFisi);
                        }
                    }
                }
                return liste;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return new List<frFis>();
            }
        }
        
    }
}
