using Dapper;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace Lib
{
    public class DoldurCombo
    {
        /// <summary>
        /// Fills a combo box for the given list type and returns false after logging on any error;
        /// unknown types leave the box untouched and still return true.
        /// </summary>
        public static bool Combo(SqlConnection con, ComboBox cbb, DoldurTipi tip, int SalonId = 0)
        {
            try
            {
                switch (tip)
                {
                    case DoldurTipi.Kullanici:

                        // The "Hepsi" entry has Id 0 so that sorting by Id puts it first, above
                        // every real row whose Id is positive.
                        List<frKullanici> liste = con.Query<frKullanici>("select * from frKullanici where Aktif = 1").ToList();
                        var ilk = new frKullanici();
                        ilk.Id = 0;
                        ilk.Aktif = true;
                        ilk.Ad = "Hepsi";
                        liste.Add(ilk);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        // DisplayMember and ValueMember are set before DataSource so the box binds
                        // with the right columns from the start.
                        cbb.DataSource = (from u in liste orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.Satici:

                        // Id > 1 drops the lowest user Ids from the seller list; this list has no
                        // "Hepsi" entry.
                        List<frKullanici> liste2 = con.Query<frKullanici>("select * from frKullanici where Aktif = 1 and Id >1").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste2 orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.Kategori:

                        List<frKategori> liste3 = con.Query<frKategori>("select * from frKategori where Aktif = 1").ToList();
                        var ilk3 = new frKategori();
                        ilk3.Id = 0;
                        ilk3.Aktif = true;
                        ilk3.Ad = "Hepsi";
                        // Categories sort by SiraNo, so the "Hepsi" row gets -1 to stay first; Id
                        // 0 alone would not place it.
                        ilk3.SiraNo = -1;
                        liste3.Add(ilk3);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste3 orderby u.SiraNo select u).ToList();

                        break;
                    case DoldurTipi.Cari:

                        // Accounts are read from frCari into the user model; only the columns that
                        // match its properties are filled.
                        List<frKullanici> liste4 = con.Query<frKullanici>("select * from frCari where Aktif = 1").ToList();
                        var ilk4 = new frKullanici();
                        ilk4.Id = 0;
                        ilk4.Aktif = true;
                        ilk4.Ad = "Hepsi";
                        liste4.Add(ilk4);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste4 orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.CariHepsisiz:

                        List<frKullanici> liste5 = con.Query<frKullanici>("select * from frCari where Aktif = 1").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        // This variant sorts by name because it has no placeholder entry that has
                        // to stay at the top.
                        cbb.DataSource = (from u in liste5 orderby u.Ad select u).ToList();

                        break;
                    case DoldurTipi.CariSeciniz:

                        List<frKullanici> liste59 = con.Query<frKullanici>("select * from frCari where Aktif = 1").ToList();
                        var ilk59 = new frKullanici();
                        ilk59.Id = 0;
                        ilk59.Aktif = true;
                        // Same as the Cari list, but the Id 0 entry reads "Seçiniz", asking the
                        // user to pick an account.
                        ilk59.Ad = "Seçiniz";
                        liste59.Add(ilk59);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste59 orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.Depo:
                        List<frKullanici> liste6 = con.Query<frKullanici>("select * from frDepo Where Aktif = 1").ToList();
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste6 orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.Salon:
                        List<frSalon> liste7 = con.Query<frSalon>("select * from frSalon Where Aktif = 1").ToList();
                        var ilk7 = new frSalon();
                        ilk7.Id = 0;
                        ilk7.Aktif = true;
                        ilk7.Ad = "Hepsi";
                        // The salon placeholder keeps SiraNo at its default, so its position
                        // depends on the other rows' SiraNo values; for example, rows numbered 1
                        // and 2 leave the default 0 first.
                        liste7.Add(ilk7);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste7 orderby u.SiraNo select u).ToList();

                        break;

                    case DoldurTipi.SalonHepsisiz:
                        List<frSalon> liste78 = con.Query<frSalon>("select * from frSalon Where Aktif = 1").ToList();
                      
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste78 orderby u.SiraNo select u).ToList();
                        break;
                    case DoldurTipi.Masa:
                        // SalonId is an int, so formatting it into the SQL yields digits only; the
                        // default 0 selects tables of salon 0.
                        List<frSalon> liste8 = con.Query<frSalon>(string.Format("select * from frMasa Where Aktif = 1 and SalonId={0}", SalonId)).ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste8 orderby u.SiraNo select u).ToList();

                        break;
                    case DoldurTipi.DoluMasa:
                        // The WHERE filter f.Id>0 drops tables without a matching open receipt, so
                        // the left join acts like an inner join; a table with two open receipts
                        // appears twice.
                        string sqlMasalar = string.Format(
               @"SELECT 
                                m.*,
                                f.Id as _FisId,
                                f.KullaniciId
                                FROM frMasa m
                                LEFT JOIN frFis f on f.MasaId = m.Id and f.Aktif=1 and f.Tarih IS NULL
                                WHERE m.Aktif = 1 and SalonId={0} and f.Id>0"
               , SalonId);

                        // _FisId and KullaniciId are aliased so Dapper can map them onto frMasa;
                        // the extra columns need matching properties.
                        List<frMasa> listeMasa = con.Query<frMasa>(sqlMasalar).ToList();

                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in listeMasa orderby u.SiraNo select u).ToList();

                        break;
                    case DoldurTipi.Yazici:
                        List<frYazici> liste9 = con.Query<frYazici>("select * from frYazici Where Aktif = 1").ToList();
                        var ilk9 = new frYazici();
                        ilk9.Id = 0;
                        ilk9.Aktif = true;
                        // For printers the Id 0 entry means "none" (YOK) rather than "all".
                        ilk9.Ad = "YOK";
                        liste9.Add(ilk9);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste9 orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.OdemeTipi:
                        // Payment type Id 3 is left out of both payment lists.
                        List<frYazici> liste10 = con.Query<frYazici>("select * from frOdemeTipi Where Aktif = 1 and Id !=3").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste10 orderby u.Id select u).ToList();

                        break;

                   
                    case DoldurTipi.Urun:
                        List<frYazici> liste11 = con.Query<frYazici>("select * from frUrun Where Aktif = 1").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste11 orderby u.Ad select u).ToList();

                        break;
                    case DoldurTipi.Paketci:

                        List<frKullanici> liste20 = con.Query<frKullanici>("select * from frKullanici Where Aktif = 1 and Tip=4").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste20 orderby u.Ad select u).ToList();

                        break;
                    case DoldurTipi.PaketciHepsili:

                        List<frKullanici> liste30 = con.Query<frKullanici>("select * from frKullanici Where Aktif = 1 and Tip=4").ToList();
                        var ilk30 = new frKullanici();
                        ilk30.Id = 0;
                        ilk30.Aktif = true;
                        ilk30.Ad = "Hepsi";
                        liste30.Add(ilk30);

                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste30 orderby u.Id select u).ToList();

                        break;

                    case DoldurTipi.OdemeTipiHepsili:
                        List<frOdemeTipi> liste21 = con.Query<frOdemeTipi>("select * from frOdemeTipi Where Aktif = 1 and Id !=3").ToList();
                        var ilk31 = new frOdemeTipi();
                        ilk31.Id = 0;
                        ilk31.Aktif = true;
                        ilk31.Ad = "Hepsi";
                        liste21.Add(ilk31);

                        var ilk32 = new frOdemeTipi();
                        // Id 9999 is a marker value for the non-cash option; sorting by Id keeps
                        // it last and the Id 0 "Hepsi" entry first.
                        ilk32.Id = 9999;
                        ilk32.Aktif = true;
                        ilk32.Ad = "Nakit Dışı Hepsi";
                        liste21.Add(ilk32);
                        
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in liste21 orderby u.Id select u).ToList();

                        break;



                    default:
                        break;
                }



                return true;

            }

            catch (Exception ex)
            {
                // The error log uses a new connection from db.con(90) instead of the passed one,
                // because the passed one may be the cause of the failure.
                dbHelper db = new dbHelper();

                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }
    }
}
