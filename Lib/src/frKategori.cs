namespace Lib
{
    /// <summary>
    /// A product category.
    /// </summary>
    public class frKategori : Entity
    {
        public string Ad { get; set; }
        public bool Aktif { get; set; }
        public int SiraNo { get; set; }
    }
}
