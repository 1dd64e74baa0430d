/*
 * Holds a product as settable properties, with its extras in Ilaveler and an optional image in
 * Resim; Kategori, AlisToplam and SatisToplam are stored values, not derived from KategoriId or
 * from sales here.
 */
using System.Collections.Generic;

namespace Lib
{
    /// <summary>
    /// A product with its prices, flags and stock.
    /// </summary>
    public class frUrun : Entity
    {
        public string Ad { get; set; }
        public bool Aktif { get; set; }
        public int KategoriId { get; set; }
        public bool Dokunmatik { get; set; }
        public bool Tartim { get; set; }
        /// <summary>
        /// Prices and Stok are decimal, while Minimal is an int.
        /// </summary>
        public decimal AlisFiyat { get; set; }
        public decimal SatisFiyat { get; set; }
        public decimal SatisFiyat2 { get; set; }
        public string Barkod { get; set; }
        public int KdvOrani { get; set; }
        public int PluNo { get; set; }
        public int Minimal { get; set; }
        public int SiraNo { get; set; }
        public int YaziciId { get; set; }
        public bool Qr { get; set; }
        public string Kod { get; set; }
        public bool Malzeme { get; set; }
        public string Aciklama { get; set; }
        public decimal Stok { get; set; }
        public string Kategori { get; set; }
        /// <summary>
        /// Resim and ResimId sit side by side with no link kept between them; Resim and Ilaveler
        /// are null until assigned.
        /// </summary>
        public byte[] Resim { get; set; }
        public decimal AlisToplam { get; set; }
        public decimal SatisToplam { get; set; }
        public int ResimId { get; set; }
        public int CariId { get; set; }
        public List<frIlave> Ilaveler { get; set; }
    }
}
