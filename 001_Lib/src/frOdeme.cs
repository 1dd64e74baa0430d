using System;
using System.Collections.Generic;

namespace Lib
{
    /// <summary>
    /// A payment on a receipt.
    /// </summary>
    public class frOdeme : Entity
    {
        public int FisId { get; set; }
        public int FisDetayId { get; set; }
        public decimal Tutar { get; set; }
        public int CariId { get; set; }
        public int OdemeTipiId { get; set; }
        public int Tip { get; set; }
        public bool Yazarkasa { get; set; }
        public frFis Fis { get; set; }
    }
}
