namespace Lib
{
    /// <summary>
    /// An ingredient used by a receipt line.
    /// </summary>
    public class frFisDetayRecete : Entity
    {
        public int FisId { get; set; }
        public int FisDetayId { get; set; }
        public int MalzemeId { get; set; }
        public decimal Miktar { get; set; }
        public bool Aktif { get; set; }
    }
}
