namespace Lib
{
    /// <summary>
    /// An ingredient of a product's recipe.
    /// </summary>
    public class frUrunRecete : Entity
    {
        public int UrunId { get; set; }
        public int MalzemeId { get; set; }
        public decimal Miktar { get; set; }
        public string Malzeme { get; set; }
        public bool Aktif { get; set; }
    }
}
