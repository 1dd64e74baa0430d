/*
 * Fills a WinForms ComboBox from the database according to a DoldurTipi value. Each case queries
 * active rows with Dapper and may add a synthetic entry with Id 0, such as "Hepsi", "Seçiniz" or
 * "YOK". It then binds Ad as display text and Id as value and sets DataSource to a sorted copy, so
 * the sort key decides where the synthetic entry appears. SalonId is used only by Masa and
 * DoluMasa. Combo returns true once a case finishes, including unhandled values, and false after
 * any exception, which it reports through Log.Yzdb.
 */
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
        /// cbb is changed in place. After an exception it can be left half-configured, for example
        /// with DisplayMember set but DataSource unchanged.
        /// </summary>
        public static bool Combo(SqlConnection con, ComboBox cbb, DoldurTipi tip, int SalonId = 0)
        {
            try
            {
                switch (tip)
                {
                    case DoldurTipi.Kullanici:

                        // Dapper maps result columns to frKullanici properties by name and ignores
                        // columns that have no matching property.
                        List<frKullanici> liste = con.Query<frKullanici>("select * from frKullanici where Aktif = 1").ToList();
                        var ilk = new frKullanici();
                        ilk.Id = 0;
                        ilk.Aktif = true;
                        ilk.Ad = "Hepsi";
                        liste.Add(ilk);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        // Ordering by Id puts the Id 0 "Hepsi" entry ahead of every positive Id,
                        // so it is listed first.
                        cbb.DataSource = (from u in liste orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.Satici:

                        // Id > 1 leaves out rows with Id 0 or 1, and no "Hepsi" entry is added, so
                        // every entry is a real row.
                        List<frKullanici> saticilar = con.Query<frKullanici>("select * from frKullanici where Aktif = 1 and Id >1").ToList();
                       
                        // The members are set before DataSource, so the list binds with Ad as the
                        // shown text and Id as SelectedValue.
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in saticilar orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.Kategori:

                        List<frKategori> kategoriler = con.Query<frKategori>("select * from frKategori where Aktif = 1").ToList();
                        var ilkKategori = new frKategori();
                        ilkKategori.Id = 0;
                        ilkKategori.Aktif = true;
                        ilkKategori.Ad = "Hepsi";
                        // SiraNo -1 sorts "Hepsi" before categories whose SiraNo is 0 or more,
                        // because this list is ordered by SiraNo rather than Id.
                        ilkKategori.SiraNo = -1;
                        kategoriler.Add(ilkKategori);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in kategoriler orderby u.SiraNo select u).ToList();

                        break;
                    case DoldurTipi.Cari:

                        // frCari rows are read into frKullanici objects, so only columns whose
                        // names match its properties, such as Id, Ad and Aktif, are filled.
                        List<frKullanici> cariler = con.Query<frKullanici>("select * from frCari where Aktif = 1").ToList();
                        var ilkCari = new frKullanici();
                        ilkCari.Id = 0;
                        ilkCari.Aktif = true;
                        ilkCari.Ad = "Hepsi";
                        cariler.Add(ilkCari);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in cariler orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.CariHepsisiz:

                        List<frKullanici> carilerHepsisiz = con.Query<frKullanici>("select * from frCari where Aktif = 1").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        // This case adds no placeholder and sorts alphabetically by Ad.
                        cbb.DataSource = (from u in carilerHepsisiz orderby u.Ad select u).ToList();

                        break;
                    case DoldurTipi.CariSeciniz:

                        List<frKullanici> carilerSeciniz = con.Query<frKullanici>("select * from frCari where Aktif = 1").ToList();
                        var seciniz = new frKullanici();
                        seciniz.Id = 0;
                        seciniz.Aktif = true;
                        // This works like Cari, but the Id 0 entry reads "Seçiniz", so
                        // SelectedValue is 0 while that entry stays selected.
                        seciniz.Ad = "Seçiniz";
                        carilerSeciniz.Add(seciniz);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in carilerSeciniz orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.Depo:
                        List<frKullanici> depolar = con.Query<frKullanici>("select * from frDepo Where Aktif = 1").ToList();
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in depolar orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.Salon:
                        List<frSalon> salonlar = con.Query<frSalon>("select * from frSalon Where Aktif = 1").ToList();
                        var ilkSalon = new frSalon();
                        ilkSalon.Id = 0;
                        ilkSalon.Aktif = true;
                        // No SiraNo is set on this entry, so its place in the SiraNo order depends
                        // on that property's default value compared with the real rows.
                        ilkSalon.Ad = "Hepsi";
                        salonlar.Add(ilkSalon);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in salonlar orderby u.SiraNo select u).ToList();

                        break;

                    case DoldurTipi.SalonHepsisiz:
                        List<frSalon> salonlarHepsisiz = con.Query<frSalon>("select * from frSalon Where Aktif = 1").ToList();
                      
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in salonlarHepsisiz orderby u.SiraNo select u).ToList();
                        break;
                    case DoldurTipi.Masa:
                        // SalonId is formatted into the SQL text: for example, 3 gives "... and
                        // SalonId=3". With the default 0, only tables whose SalonId is 0 come
                        // back.
                        List<frSalon> masalar = con.Query<frSalon>(string.Format("select * from frMasa Where Aktif = 1 and SalonId={0}", SalonId)).ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in masalar orderby u.SiraNo select u).ToList();

                        break;
                    case DoldurTipi.DoluMasa:
                        // The f.Id>0 condition in WHERE drops tables that have no matching fis
                        // row. Only tables with an active fis whose Tarih is NULL remain, and a
                        // table with two such fis rows is listed twice. f.Id is aliased _FisId so
                        // Dapper can fill a property of that name.
                        string sqlMasalar = string.Format(
               @"SELECT 
                                m.*,
                                f.Id as _FisId,
                                f.KullaniciId
                                FROM frMasa m
                                LEFT JOIN frFis f on f.MasaId = m.Id and f.Aktif=1 and f.Tarih IS NULL
                                WHERE m.Aktif = 1 and SalonId={0} and f.Id>0"
               , SalonId);

                        List<frMasa> listeMasa = con.Query<frMasa>(sqlMasalar).ToList();

                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in listeMasa orderby u.SiraNo select u).ToList();

                        break;
                    case DoldurTipi.Yazici:
                        List<frYazici> yazicilar = con.Query<frYazici>("select * from frYazici Where Aktif = 1").ToList();
                        // The "YOK" entry with Id 0 lets SelectedValue be 0 when no real row is
                        // chosen, and the Id order shows it first.
                        var yok = new frYazici();
                        yok.Id = 0;
                        yok.Aktif = true;
                        yok.Ad = "YOK";
                        yazicilar.Add(yok);
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in yazicilar orderby u.Id select u).ToList();

                        break;
                    case DoldurTipi.OdemeTipi:
                        // frOdemeTipi rows are mapped into frYazici by column name. The query
                        // excludes Id 3, and no placeholder is added.
                        List<frYazici> odemeTipleri = con.Query<frYazici>("select * from frOdemeTipi Where Aktif = 1 and Id !=3").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in odemeTipleri orderby u.Id select u).ToList();

                        break;

                   
                    case DoldurTipi.Urun:
                        // frUrun rows are also mapped into frYazici by column name and are sorted
                        // alphabetically.
                        List<frYazici> urunler = con.Query<frYazici>("select * from frUrun Where Aktif = 1").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in urunler orderby u.Ad select u).ToList();

                        break;
                    case DoldurTipi.Paketci:

                        // Only rows with Tip=4 are listed, sorted by Ad. PaketciHepsili below runs
                        // the same query but adds "Hepsi" and sorts by Id.
                        List<frKullanici> paketciler = con.Query<frKullanici>("select * from frKullanici Where Aktif = 1 and Tip=4").ToList();
                       
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in paketciler orderby u.Ad select u).ToList();

                        break;
                    case DoldurTipi.PaketciHepsili:

                        List<frKullanici> paketcilerHepsili = con.Query<frKullanici>("select * from frKullanici Where Aktif = 1 and Tip=4").ToList();
                        var ilkPaketci = new frKullanici();
                        ilkPaketci.Id = 0;
                        ilkPaketci.Aktif = true;
                        ilkPaketci.Ad = "Hepsi";
                        paketcilerHepsili.Add(ilkPaketci);

                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in paketcilerHepsili orderby u.Id select u).ToList();

                        break;

                    case DoldurTipi.OdemeTipiHepsili:
                        List<frOdemeTipi> odemeTipleriHepsili = con.Query<frOdemeTipi>("select * from frOdemeTipi Where Aktif = 1 and Id !=3").ToList();
                        var hepsi = new frOdemeTipi();
                        hepsi.Id = 0;
                        hepsi.Aktif = true;
                        hepsi.Ad = "Hepsi";
                        odemeTipleriHepsili.Add(hepsi);

                        var nakitDisi = new frOdemeTipi();
                        // In the Id sort, 9999 places this entry after every real Id below 9999,
                        // while the Id 0 "Hepsi" entry goes first. Callers receive 9999 as
                        // SelectedValue for it.
                        nakitDisi.Id = 9999;
                        nakitDisi.Aktif = true;
                        nakitDisi.Ad = "Nakit Dışı Hepsi";
                        odemeTipleriHepsili.Add(nakitDisi);
                        
                        cbb.DisplayMember = "Ad";
                        cbb.ValueMember = "Id";
                        cbb.DataSource = (from u in odemeTipleriHepsili orderby u.Id select u).ToList();

                        break;



                    // An unhandled DoldurTipi leaves cbb unchanged and still returns true.
                    default:
                        break;
                }



                return true;

            }

            catch (Exception ex)
            {
                dbHelper db = new dbHelper();

                // A fresh dbHelper supplies db.con(90) to Log.Yzdb along with the exception, the
                // type name "DoldurCombo" and the method name "Combo". Nothing is rethrown.
                Log.Yzdb(db.con(90), ex, System.Reflection.MethodBase.GetCurrentMethod().DeclaringType.Name, System.Reflection.MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }
    }
}
