namespace Lib
{
    /// <summary>
    /// An extra added to a receipt line.
    /// </summary>
    public class frFisDetayIlave : Entity
    {
        public int FisId { get; set; }
        public int FisDetayId { get; set; }
        public int IlaveId { get; set; }
        public decimal Fiyat { get; set; }
        public string Ad { get; set; }
        public bool Aktif { get; set; }
    }
}
