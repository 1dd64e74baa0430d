/*
 * Holds an error log row; Kullanici is an int here, unlike the name strings called Kullanici on
 * frFis and frMasa.
 */
using System;

namespace Lib
{
    /// <summary>
    /// An error log row.
    /// </summary>
    public class frLog : Entity
    {
        public string Detay { get; set; }
        public string Form { get; set; }
        public DateTime Tarih { get; set; }
        public int Kullanici { get; set; }
        public string Islem { get; set; }
        public string Exc { get; set; }
        public string LocalIp { get; set; }
    }
}
