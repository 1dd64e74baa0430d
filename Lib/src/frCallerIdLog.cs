using System;

namespace Lib
{
    /// <summary>
    /// An incoming call with the customer it was matched to.
    /// </summary>
    public class frCallerIdLog : Entity
    {
        public DateTime Tarih { get; set; }
        public int CariId { get; set; }
        public string Telefon { get; set; }
        public string CariAd { get; set; }
        public string Adres { get; set; }
        public string Saat { get; set; }
    }
}
