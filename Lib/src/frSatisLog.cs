using System;

namespace Lib
{
    /// <summary>
    /// A change made to a sale line.
    /// </summary>
    public class frSatisLog : Entity
    {
        public string Kullanici { get; set; }
        public string Urun { get; set; }
        public DateTime Tarih { get; set; }
        public string Aciklama { get; set; }
        public decimal EskiMiktar { get; set; }
        public decimal YeniMiktar { get; set; }
    }
}
