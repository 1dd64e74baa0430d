/*
 * Holds a customer account as settable properties; Borc, Alacak and Hesap are stored values, not
 * worked out from Ekstre.
 */
using System.Collections.Generic;

namespace Lib
{
    /// <summary>
    /// A customer account with its balance and statement lines.
    /// </summary>
    public class frCari : Entity
    {
        public bool Aktif { get; set; }
        public string Ad { get; set; }
        public int Tip { get; set; }
        public string Telefon { get; set; }
        public string Adres { get; set; }
        public decimal Borc { get; set; }
        public decimal Alacak { get; set; }
        public decimal Hesap { get; set; }
        public string Tel1 { get; set; }
        public string Yetkili { get; set; }
        public string VDaire { get; set; }
        public string VNo { get; set; }
        public string Il { get; set; }
        public string Ilce { get; set; }
        /// <summary>
        /// Ekstre reuses receipt line objects for the statement rows and stays null until a caller
        /// assigns a list.
        /// </summary>
        public List<frFisDetay> Ekstre { get; set; }
    }
}
