using System;

namespace Lib
{
    /// <summary>
    /// A review left on the QR menu.
    /// </summary>
    public class mnDegerlendir : Entity
    {
        public DateTime Tarih { get; set; }
        public string Isim { get; set; }
        public string Aciklama { get; set; }
        public string Saat { get; set; }
    }
}
