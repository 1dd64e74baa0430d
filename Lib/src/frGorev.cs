using System;

namespace Lib
{
    /// <summary>
    /// A task of the firm.
    /// </summary>
    public class frGorev : Entity
    {
        public int FirmaId { get; set; }
        public string Ad { get; set; }
        public DateTime Tarih { get; set; }
    }
}
