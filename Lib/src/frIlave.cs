namespace Lib
{
    /// <summary>
    /// An extra that can be added to a product.
    /// </summary>
    public class frIlave : Entity
    {
        public int UrunId { get; set; }
        public string Ad { get; set; }
        public decimal Fiyat { get; set; }
        public bool Aktif { get; set; }
    }
}
