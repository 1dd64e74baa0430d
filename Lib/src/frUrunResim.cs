namespace Lib
{
    /// <summary>
    /// A product's image.
    /// </summary>
    public class frUrunResim : Entity
    {
        public int UrunId { get; set; }
        public byte[] Resim { get; set; }
    }
}
