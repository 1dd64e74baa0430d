/*
 * Deletes receipt records and deactivates other rows in SQL Server through Dapper, each static
 * method taking a SqlConnection from the caller. Some methods delete rows outright, others only
 * set Aktif=0, and a few also touch child tables (receipt lines, their add-ons, payments) in a
 * fixed order. Fis is the composite path: it first runs FisPasif, which stamps deletion details
 * and deactivates header, lines and payments, then passes each product line to
 * Ekle.SilinenStokHesapla before the rows are deleted. Every method catches its own exceptions,
 * logs them with Log.Yzdb under the class and method name, and returns 0, so 0 means either a
 * failure or no matching row.
 */
using Dapper;
using System;
using System.Linq;
using System.Reflection;

namespace Lib
{
    public class Sil
    {

        /// <summary>
        /// Fully removes one receipt in this order: deactivation with audit text through FisPasif,
        /// then the stock call for each product line, then deletion of the header, the lines and
        /// the payments. An exception at any step stops the remaining steps, is logged, and gives
        /// 0; steps that already ran are not undone here.
        /// </summary>
        public static int Fis(System.Data.SqlClient.SqlConnection con, int FisId)
        {
            try
            {
                // Runs first because it reads and stamps the header, which must still exist for
                // its deletion time and its machine and user text to be written.
                FisPasif(con, FisId);

                // Reads the receipt's lines with the fourth argument true, where FisPasif passes
                // false. The list is taken before the deletes below, which would leave no lines to
                // read.
                var li = Liste.FisDetay(con, FisId, 0, 0, true, false, DateTime.Today, DateTime.Today, null);
                foreach (frFisDetay b in li)
                {
                    // Lines with UrunId 0 or less carry no product and are skipped.
                    if (b.UrunId > 0)
                    {
                        // The header is fetched again for every product line, using the line's own
                        // FisId.
                        var F = Bilgi.Fis(con, b.FisId);
                        Ekle.SilinenStokHesapla(con, F, b.UrunId);
                    }
                }

                // The header goes first, then the lines by FisId, then the payments by FisId.
                string query = string.Format("Delete frFis Where Id = {0}", FisId);
                var result = con.Execute(query);

                string query2 = string.Format("Delete frFisDetay Where FisId = {0}", FisId);
                con.Execute(query2);


                string query3 = string.Format("Delete frOdeme Where FisId = {0}", FisId);
                con.Execute(query3);

                // Only the header delete's row count is returned; the detail and payment counts
                // are not reported.
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Soft-deletes a receipt. One batch sets Aktif=0 on the header, its lines and its payments
        /// and records a deletion time and description on the header, and then each product line is
        /// passed to Ekle.SilinenStokHesapla. Returns the affected-row count Dapper reports for the
        /// batch, or 0 for FisId 0, for a missing header in restaurant mode, or for any exception.
        /// </summary>
        public static int FisPasif(System.Data.SqlClient.SqlConnection con, int FisId)
        {
            try
            {
                // Id 0 is treated as no receipt, and nothing is touched.
                if (FisId == 0)
                {
                    return 0;
                }
                string hesap = "";
                // The header is loaded only in restaurant mode. Outside it there is no existence
                // check, and an unknown Id makes the update match no rows.
                if (Ayar.RestoranModu)
                {
                    var F = Bilgi.Fis(con, FisId);
                    if (F == null)
                    {
                        return 0;
                    }
                    // A header whose date is still DateTime.MinValue gets the current time spliced
                    // into the SET list. When hesap stays empty the text reads "Aktif=0
                    // ,SilinmeTarihi=...", which is still valid SQL.
                    if (F.Tarih == DateTime.MinValue)
                    {
                        hesap = " ,Tarih=" + Format.Trh(DateTime.Now, true);
                    }
                }

                // The audit text joins machine name, local IP, user name and user id behind "_"
                // labels. A null Global.AktifKullanici throws here, before any statement runs, so
                // nothing changes and 0 is returned.
                string SilinmeAciklama = "_Computer Adı : " + Lib.Genel.GetPcAdi() + "_Local Ip : " + Lib.Genel.GetLocalIp()
                    + "_Kullanici : " + Global.AktifKullanici.Ad + "_KullaniciId : " + Global.AktifKullaniciId;
                // The three updates go as one batch in a single round trip, and FisId fills three
                // placeholders because each statement filters on it.
                string query = string.Format(@"Update frFis Set Aktif=0 {0},SilinmeTarihi={1},SilinmeAciklama={2} Where Id = {3}
                              Update frFisDetay Set Aktif=0 Where FisId={4}
                              Update frOdeme Set Aktif=0 Where FisId={5}", hesap, Format.Trh(DateTime.Now, true), Format.Str(SilinmeAciklama), FisId, FisId, FisId);
                var result = con.Execute(query);

                // Read after the update, this time with the fourth argument false. Each product
                // line is then handed on with its header, as in Fis.
                var li = Liste.FisDetay(con, FisId, 0, 0, false, false, DateTime.Today, DateTime.Today, null);
                foreach (frFisDetay b in li)
                {
                    if (b.UrunId > 0)
                    {
                        var F = Bilgi.Fis(con, b.FisId);
                        Ekle.SilinenStokHesapla(con, F, b.UrunId);
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Deactivates one receipt line and then its add-on rows in frFisDetayIlave; the returned
        /// count covers the line update only.
        /// </summary>
        public static int FisDetayPasif(System.Data.SqlClient.SqlConnection con, int FisDetayId)
        {
            try
            {
                string query = string.Format("Update frFisDetay Set Aktif=0 Where Id = {0}", FisDetayId);
                var result = con.Execute(query);
                string query2 = string.Format("Update frFisDetayIlave Set Aktif=0 Where FisDetayId = {0}", FisDetayId);
                con.Execute(query2);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// All deletion logic runs in the stored procedure sp_SilUrun, with the object built by
        /// Lib.j&lt;int&gt; from UrunId as its parameter set.
        /// </summary>
        public static int Urun(System.Data.SqlClient.SqlConnection con, int UrunId)
        {
            try
            {
                var v = new Lib.j<int>(UrunId);
                // A timeout of int.MaxValue seconds keeps a long-running procedure from being cut
                // off. FirstOrDefault returns the first column of the first row, or 0 when the
                // procedure returns no rows.
                var result = con.Query<int>("sp_SilUrun", v, commandTimeout: int.MaxValue, commandType: System.Data.CommandType.StoredProcedure).FirstOrDefault();
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Only the product row is deactivated; no related rows are touched.
        /// </summary>
        public static int UrunPasif(System.Data.SqlClient.SqlConnection con, int UrunId)
        {
            try
            {
                string query = string.Format("Update  frUrun Set Aktif=0 Where Id = {0}", UrunId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Removes the category row outright instead of setting Aktif=0, and returns the number of
        /// deleted rows.
        /// </summary>
        public static int Kategori(System.Data.SqlClient.SqlConnection con, int KategoriId)
        {
            try
            {
                string query = string.Format("Delete from frKategori where Id = {0}", KategoriId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// The KategoriId argument is matched against frSalon.Id, so callers pass a salon's Id
        /// here.
        /// </summary>
        public static int Salon(System.Data.SqlClient.SqlConnection con, int KategoriId)
        {
            try
            {
                string query = string.Format("Delete from frSalon Where Id = {0}", KategoriId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Removes the row outright and returns the number of deleted rows.
        /// </summary>
        public static int Cari(System.Data.SqlClient.SqlConnection con, int CariId)
        {
            try
            {
                string query = string.Format("Delete from frCari where Id = {0}", CariId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Sets Aktif=0 on the frYazici row with this Id; the row itself stays in the table.
        /// </summary>
        public static int Yazici(System.Data.SqlClient.SqlConnection con, int Id)
        {
            try
            {
                string query = string.Format("Update frYazici Set Aktif=0 Where Id= {0}", Id);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        public static int Ilave(System.Data.SqlClient.SqlConnection con, int IlaveId)
        {
            try
            {
                string query = string.Format("Update frIlave Set Aktif=0 Where Id = {0}", IlaveId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// The row deactivated is in frUrunRecete, matched by its own Id.
        /// </summary>
        public static int Malzeme(System.Data.SqlClient.SqlConnection con, int Id)
        {
            try
            {
                string query = string.Format("Update frUrunRecete Set Aktif=0 Where Id = {0}", Id);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Deletes a payment; when the payment is tied to a receipt line, that line is first marked
        /// unpaid (Odendi=0, OdendiTarih null). The lookup must run before the delete, because
        /// afterwards Bilgi.Odeme has no row to read the FisDetayId from.
        /// </summary>
        public static int Odeme(System.Data.SqlClient.SqlConnection con, int OdemeId)
        {
            try
            {
                var odeme = Bilgi.Odeme(con, OdemeId);
                // A null result or a FisDetayId of 0 means there is no line to reset, but the
                // payment row is still deleted.
                if (odeme != null && odeme.FisDetayId > 0)
                {
                    Lib.Genel.Sorgu(con, string.Format("Update frFisDetay Set Odendi={0}, OdendiTarih= null Where Id = {1}", 0, odeme.FisDetayId));
                }

                string query = string.Format("Delete from frOdeme Where Id = {0}", OdemeId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Both Ids must match, so only the rows of that line under that receipt are removed.
        /// </summary>
        public static int FisDetayRecete(System.Data.SqlClient.SqlConnection con, int FisId, int FisDetayId)
        {
            try
            {
                string query = string.Format("Delete frFisDetayRecete Where FisId={0} and FisDetayId={1}", FisId, FisDetayId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Soft counterpart of Odeme: the payment row stays, and no receipt line is reset.
        /// </summary>
        public static int OdemePasif(System.Data.SqlClient.SqlConnection con, int OdemeId)
        {
            try
            {
                string query = string.Format("Update frOdeme Set Aktif=0 Where Id = {0}", OdemeId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Deletes the line and then its add-on rows; the count returned is for the line only.
        /// </summary>
        public static int FisDetay(System.Data.SqlClient.SqlConnection con, int FisDetayId, frFis Fis)
        {
            try
            {
                string query = string.Format("Delete frFisDetay Where Id = {0}", FisDetayId);
                var result = con.Execute(query);

                string query2 = string.Format("Delete frFisDetayIlave Where FisDetayId = {0}", FisDetayId);
                con.Execute(query2);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Removes one add-on row by its own Id and leaves its parent line in place.
        /// </summary>
        public static int FisDetayIlave(System.Data.SqlClient.SqlConnection con, int FisDetayIlaveId)
        {
            try
            {
                string query = string.Format("Delete frFisDetayIlave Where Id = {0}", FisDetayIlaveId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        /// <summary>
        /// Sets Aktif=0 on the warehouse row; the row stays in the table.
        /// </summary>
        public static int Depo(System.Data.SqlClient.SqlConnection con, int DepoId)
        {
            try
            {
                string query = string.Format("Update frDepo Set Aktif=0 Where Id = {0}", DepoId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }

        public static int OdemeTipi(System.Data.SqlClient.SqlConnection con, int OdemeTipiId)
        {
            try
            {
                string query = string.Format("Update frOdemeTipi Set Aktif=0 Where Id = {0}", OdemeTipiId);
                var result = con.Execute(query);
                return result;
            }
            catch (Exception ex)
            {
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }




    }
}
