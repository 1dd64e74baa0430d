/*
 * Data shape for a report over the span from BasTarih to BitTarih. It has Perakende and Cari
 * groups of count, sales, cost, profit, Nakit, KK and Iskonto figures, then overall totals and
 * detail lists. Nothing is computed here, so whoever fills it must keep totals such as ToplamNakit
 * consistent with the group values.
 */
using System;
using System.Collections.Generic;

namespace Lib
{
    public class RprZRapor
    {
        public string Firma { get; set; }
        public DateTime BasTarih { get; set; }
        public DateTime BitTarih { get; set; }
        public int PerakendeSatisAdet { get; set; }
        public decimal PerakendeSatisTl { get; set; }
        public decimal PerakendeMaliyet { get; set; }
        public decimal PerakendeKar { get; set; }
        public decimal PerakendeNakit { get; set; }
        public decimal PerakendeKK { get; set; }
        /// <summary>
        /// Only the Perakende group has a Bonus figure; the Cari group has none.
        /// </summary>
        public decimal PerakendeBonus { get; set; }
        public decimal PerakendeIskonto { get; set; }
        public int CariSatisAdet { get; set; }
        public decimal CariSatisTl { get; set; }
        public decimal CariMaliyet { get; set; }
        public decimal CariKar { get; set; }
        public decimal CariNakit { get; set; }
        public decimal CariKK { get; set; }
        public decimal CariIskonto { get; set; }
        public decimal ToplamNakit { get; set; }
        public decimal ToplamKK { get; set; }
        public decimal Masraf { get; set; }
        public decimal Iade { get; set; }
        public decimal CariOdeme { get; set; }
        public decimal Kasa { get; set; }

        public List<UrunSatisGroup> UrunSatislar { get; set; }
        /// <summary>
        /// Silinenler, Masraflar and Iadeler all reuse frFis, so only the list a record sits in
        /// tells them apart.
        /// </summary>
        public List<frFis> Silinenler { get; set; }
        public List<frKategori> KategoriSatislar { get; set; }
        public List<frFis> Masraflar { get; set; }
        public List<frFis> Iadeler { get; set; }
    }
}
