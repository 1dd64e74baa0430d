/*
 * A batch for one firm, tagged with LocalVersiyon and DataAdi. It bundles many record lists plus
 * per-date totals by Garson and by Masa.
 */
using System.Collections.Generic;
using System;


namespace Lib
{
    public class SunucuGonderModel
    {
        public int FirmaId { get; set; }
        public decimal LocalVersiyon { get; set; }
        public string DataAdi { get; set; }
        public List<frCari> ListeCari { get; set; }
        public List<frUrun> ListeUrun { get; set; }
        public List<frKategori> ListeKategori { get; set; }
        public List<frFis> ListeFis { get; set; }
        /// <summary>
        /// ListeKasa is typed as frFisDetay, not as a type of its own.
        /// </summary>
        public List<frFisDetay> ListeKasa { get; set; }
        public List<frLog> ListeLog { get; set; }
        public List<ZRapor> ListeZRapor { get; set; }
        /// <summary>
        /// ListeMinimal reuses frUrun, and the sender decides which fields are filled.
        /// </summary>
        public List<frUrun> ListeMinimal { get; set; }
        public List<UrunSatisMobil> ListeUrunSatis { get; set; }
        public List<frFisDetayHareket> ListeFisDetayHareket { get; set; }
        public List<SunucuGarsonSatis> ListeGarsonSatis { get; set; }
        public List<SunucuMasaSatis> ListeMasaSatis { get; set; }
    }
    /// <summary>
    /// Holds one Tutar per Garson and Tarih; SunucuMasaSatis below does the same keyed by Masa.
    /// </summary>
    public class SunucuGarsonSatis:Entity
    {
        public DateTime Tarih { get; set; }
        public string Garson { get; set; }
        public decimal Tutar { get; set; }

    }
    public class SunucuMasaSatis : Entity
    {
        public DateTime Tarih { get; set; }
        public string Masa { get; set; }
        public decimal Tutar { get; set; }
    }
}
