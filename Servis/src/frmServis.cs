/*
 * Runs as a tray application that polls the database and prints pending work through report
 * layouts. On load the form hides itself and starts a timer that starts the background worker
 * every 5000 ms unless a run is still busy. Each run prints the bill for each table returned by
 * Liste.YazdirMasaAdisyon. It then prints kitchen tickets for lines whose Miktar exceeds
 * YazdirildiMiktar and writes the new printed quantity back. MasaMutfak does the same kitchen
 * printing for one given table.
 */
using DevExpress.XtraReports.UI;
using Lib;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace Servis
{
    public partial class frmServis : Form
    {
        dbHelper db = new dbHelper();
        public frmServis()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The form never shows at start: it is hidden and left out of the taskbar, only the tray
        /// icon remains, and polling begins.
        /// </summary>
        private void frmServis_Load(object sender, EventArgs e)
        {
            Hide();
            this.ShowInTaskbar = false;
            notifyIcon1.Visible = true;
            this.notifyIcon1.Text = "VelroZo Yazdırma Servisi";
            tmrYazdirmaServisi.Start();
        }
        /// <summary>
        /// RunWorkerAsync throws while the worker runs, so a pass longer than the interval is not
        /// overlapped; that tick is skipped.
        /// </summary>
        private void tmrYazdirmaServisi_Tick(object sender, EventArgs e)
        {
            try
            {
                if (!this.backWorkerYazdirmaServisi.IsBusy)
                {
                    this.backWorkerYazdirmaServisi.RunWorkerAsync();
                }
            }
            catch (Exception) { }
        }
        private void backWorkerYazdirmaServisi_DoWork(object sender, DoWorkEventArgs e)
        {
            YazdirmaServisi();
        }
        /// <summary>
        /// Returns false when nothing is left to print or on any exception, and true once every
        /// kitchen group is handled; the bill printing above does not change the result.
        /// </summary>
        public bool YazdirmaServisi()
        {
            try
            {
               List<frFis> masaFisler = Liste.YazdirMasaAdisyon(db.con());
                if (masaFisler != null && masaFisler.Count > 0)
                {
                    foreach (frFis masaFis in masaFisler)
                    {
                        frMasa Masa = Bilgi.Masa(db.con(), masaFis.MasaId);

                        // The request is stamped once its bill is printed, or when the table has
                        // no bill to print; a failed print or a missing bill printer leaves it for
                        // the next pass.
                        if (MasaAdisyon(Masa) || Masa?.MasaFisi == null || Masa.MasaFisi.Id == 0)
                            Genel.Sorgu(db.con(), string.Format("Update frFis Set Tarih={0} Where Id={1}",Format.Trh(DateTime.Now, true),masaFis.Id));

                    }

                }
                // This runs on the worker thread, so the label is set through Invoke on the UI
                // thread.
                this.Invoke((MethodInvoker)(() =>
                {
                    lblBilgi.Text = "Son Kontrol : " + DateTime.Now.ToString();
                }));
  
                List<frFisDetay> yazdirilmayanlar = Liste.Yazdirilmayanlar(db.con());
                if (yazdirilmayanlar.Count == 0) return false;

                // One kitchen ticket per printer and bill pair: a bill with lines for two printers
                // forms two groups.
                var yaziciurun = yazdirilmayanlar.GroupBy(d => new { d.YaziciId, d.FisId });
                foreach (var urungrup in yaziciurun)
                {
                    frFisDetay ilk = urungrup.First();
                    frYazici yazici = Bilgi.Yazici(db.con(), ilk.YaziciId);
                    
                    // A printer with no path skips its group without writing anything back, so
                    // those lines return on every later pass.
                    if (yazici?.Yol == null || yazici.Yol == "") continue;

                    // Only the unprinted remainder is printed: a line with Miktar 5 and
                    // YazdirildiMiktar 2 becomes a copy with Miktar 3 and Tutar 3 × Fiyat.
                    List<frFisDetay> yazdirilmayaniurun = urungrup.
                        Where(x =>  x.Miktar > x.YazdirildiMiktar)
                        .Select(x => new frFisDetay
                        {
                            Id = x.Id,
                            UrunId = x.UrunId,
                            UrunAd = x.UrunAd,
                            Miktar = x.Miktar - x.YazdirildiMiktar,
                            Fiyat = x.Fiyat,
                            Tutar = (x.Miktar - x.YazdirildiMiktar) * x.Fiyat,
                            YazdirildiMiktar = x.YazdirildiMiktar,
                            Aciklama = x.Aciklama,
                            Ilaveler = x.Ilaveler
                        })
                        .ToList();

                    if (yazdirilmayaniurun.Count == 0) continue;


                    frFis Fis = Bilgi.Fis(db.con(), ilk.FisId);
                    frMasa Masa = Bilgi.Masa(db.con(), Fis.MasaId);

                    // The loaded bill's lines are replaced by just these remainders so the kitchen
                    // layout lists only new items.
                    Masa.MasaFisi.Detaylar = yazdirilmayaniurun;
                    Masa.MasaFisi.Tarih = DateTime.Now;

                    frKullanici kullanici = Bilgi.Kullanici(db.con(), ilk.KullaniciId);
                    if (kullanici != null) Masa.Kullanici = kullanici.Ad;

                    using (XtraReport rpr = new XtraReport())
                    {
                        // Print sends straight to the named printer, with margin and status
                        // dialogs off so no window opens from the background thread.
                        rpr.LoadLayout("C:\\PelbeDor\\Masa\\Mutfak.repx");
                        rpr.DataSource = new List<frMasa> { Masa };
                        rpr.ShowPrintMarginsWarning = false;
                        rpr.ShowPrintStatusDialog = false;
                        rpr.PrintingSystem.ShowMarginsWarning = false;
                        rpr.PrintingSystem.ShowPrintStatusDialog = false;
                        rpr.Print(yazici.Yol);
                    }



                    foreach (frFisDetay detay in yazdirilmayaniurun)
                    {
                        // Miktar is the remainder here, so adding YazdirildiMiktar gives the full
                        // ordered quantity: 3 + 2 stores 5, leaving no remainder next pass. These
                        // updates run only after Print returns.
                        var miktar = detay.Miktar + detay.YazdirildiMiktar;

                        Genel.Sorgu(db.con(), string.Format("Update frFisDetay Set YazdirildiTarih={0} , YazdirildiMiktar={1} Where Id={2}", Format.Trh(DateTime.Now, true), Format.Dec(miktar), detay.Id));
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Any exception abandons the remaining groups; groups already updated stay updated
                // and the rest retry on the next tick.
                return false;
            }
        }
        /// <summary>
        /// Prints the table's whole bill to the printer stored under Adisyon; false makes
        /// YazdirmaServisi leave the request pending unless the table has no bill.
        /// </summary>
        public static bool MasaAdisyon(frMasa Masa)
        {
            try
            {
                string yazici = Reg.OkuYazici("Adisyon");

                if (yazici == "") return false;

                if (Masa.MasaFisi == null || Masa.MasaFisi.Id == 0) return false;

                // Lines without a product id are dropped; the filtered list is assigned back onto
                // the caller's object.
                Masa.MasaFisi.Detaylar = Masa.MasaFisi.Detaylar.Where(u => u.UrunId > 0).ToList();
                Masa.Firma = Reg.Oku("FirmaAdi");

                List<frMasa> liste = new List<frMasa>();
                liste.Add(Masa);
               
                using (XtraReport xr = new XtraReport())
                {
                    xr.LoadLayout("C:\\PelbeDor\\Masa\\Adisyon.repx");
                    xr.DataSource = null;
                    xr.DataSource = liste;
                    xr.ShowPrintMarginsWarning = false;
                    xr.ShowPrintStatusDialog = false;
                    xr.PrintingSystem.ShowMarginsWarning = false;
                    xr.PrintingSystem.ShowPrintStatusDialog = false;
                    xr.Print(yazici);
                }



                return true;
            }
            catch (Exception ex)
            {
                // Only a missing layout file gets a message; other failures, including a null
                // Masa, just return false.
                if (ex.Message == "File not found.")
                {
                    MessageBox.Show("Lütfen C Klasöründeki Dizayn Dosyasını Kontrol Edin");
                }
                return false;
            }
        }
        /// <summary>
        /// Prints kitchen tickets for one table's bill under the signed-in user's name; returns
        /// false when no line has a remainder or on any exception.
        /// </summary>
        public static bool MasaMutfak(frMasa Masa)
        {
            try
            {
                Decimal yazilacakmiktar;
                dbHelper db = new dbHelper();
                Masa.Kullanici = Global.AktifKullanici.Ad;
                List<frFisDetay> Urunler = Masa.MasaFisi.Detaylar.Where(u => u.UrunId > 0).ToList();
                List<frFisDetay> yazdirilmayanlar = new List<frFisDetay>();
                foreach (frFisDetay detay in Urunler)
                {
                    yazilacakmiktar = detay.Miktar - detay.YazdirildiMiktar;
                    if (yazilacakmiktar > 0)
                    {
                        // Each copy holds the remainder as Miktar and keeps the old
                        // YazdirildiMiktar; a missing product is loaded because its YaziciId picks
                        // the printer below.
                        yazdirilmayanlar.Add(new frFisDetay
                        {
                            Id = detay.Id,
                            UrunId = detay.UrunId,
                            Urun = detay.Urun ?? Bilgi.Urun(db.con(), detay.UrunId),
                            UrunAd = detay.UrunAd,
                            Miktar = yazilacakmiktar,
                            Fiyat = detay.Fiyat,
                            Tutar = yazilacakmiktar * detay.Fiyat,
                            Aciklama = detay.Aciklama,
                            Ilaveler = detay.Ilaveler,
                            YazdirildiMiktar=detay.YazdirildiMiktar
                        });

                    }


                }
                if (yazdirilmayanlar.Count == 0) return false;

                // Lines with no product or no printer id are left out here and are never marked
                // printed by this method.
                var grup = yazdirilmayanlar.Where(u => u.Urun != null && u.Urun.YaziciId > 0)
                 .GroupBy(u => u.Urun.YaziciId)
                 .ToList();

                foreach (var yaziciGrup in grup)
                {
                    frYazici yaziciAyar = Bilgi.Yazici(db.con(), yaziciGrup.Key);
                    if (yaziciAyar == null || string.IsNullOrEmpty(yaziciAyar.Yol))
                        continue;

                    // Lines with extras stay separate to keep their own Ilaveler; others for the
                    // same product merge, so remainders 2 and 1 of one product print as one line
                    // of 3.
                    var yazilacakurunler = yaziciGrup.GroupBy(d => new { d.UrunId, IlaveVar = d.Ilaveler != null && d.Ilaveler.Count > 0 })
                    .SelectMany(g =>
                    {
                        if (g.Key.IlaveVar) return g.ToList();

                        return new List<frFisDetay>
                            {
                            new frFisDetay
                            {
                                UrunId =g.Key.UrunId,
                                Urun = g.First().Urun,
                                UrunAd=g.First().Urun.Ad,
                                Miktar = g.Sum(x => x.Miktar),
                                Fiyat = g.First().Fiyat,
                                Tutar = g.Sum(x => x.Miktar * x.Fiyat),
                                Aciklama = g.First().Aciklama,
                                Ilaveler = null
                            }
                            };
                    })
                    .ToList();

                    if (yazilacakurunler.Count == 0) continue;

                    // A new table object per printer keeps the caller's bill lines unchanged and
                    // carries only this printer's lines.
                    frMasa mutfakMasa = new frMasa()
                    {
                        Id = Masa.Id,
                        Ad = Masa.Ad,
                        Kullanici = Masa.Kullanici,
                        MasaFisi = new frFis() { Id = Masa.MasaFisi.Id, Tarih = DateTime.Now, Detaylar = yazilacakurunler }
                    };

                    using (XtraReport rpr = new XtraReport())
                    {
                        rpr.LoadLayout("C:\\PelbeDor\\Masa\\Mutfak.repx");
                        rpr.DataSource = new List<frMasa> { mutfakMasa };
                        rpr.ShowPrintMarginsWarning = false;
                        rpr.ShowPrintStatusDialog = false;
                        rpr.PrintingSystem.ShowMarginsWarning = false;
                        rpr.PrintingSystem.ShowPrintStatusDialog = false;
                        rpr.Print(yaziciAyar.Yol);
                    }



                    // The update walks the unmerged group because merged lines carry no Id; each
                    // row gets remainder plus old printed quantity, its full Miktar.
                    foreach (frFisDetay detay in yaziciGrup)
                    {

                        Genel.Sorgu(db.con(), string.Format("update frFisDetay set YazdirildiMiktar={0} , YazdirildiTarih={1} WHERE Id = {2}", Format.Dec(detay.Miktar + detay.YazdirildiMiktar), Format.Trh(DateTime.Now, true), detay.Id));
                    }

                }
                return true;
            }
            catch (Exception ex)
            {

                if (ex.Message == "File not found.")
                {
                    MessageBox.Show("Lütfen C Klasöründeki Dizayn Dosyasını Kontrol Edin");
                }
                return false;
            }
        }

        /// <summary>
        /// Restores the form and its taskbar button; the Aç menu item does the same.
        /// </summary>
        private void notifyIcon1_DoubleClick(object sender, EventArgs e)
        {
            Show();
            this.WindowState = FormWindowState.Normal;
            this.ShowInTaskbar = true;
        }

        private void AcToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Show();
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
        }

        private void CikisToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The icon is hidden before exiting so it does not linger in the notification area.
            notifyIcon1.Visible = false;
            Application.Exit();
        }

        private void btnGizle_Click(object sender, EventArgs e)
        {
            Hide();
            ShowInTaskbar = false;
            notifyIcon1.Visible = true;
        }
    }
}
