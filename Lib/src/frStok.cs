/*
 * A decimal Stok quantity keyed by UrunId and DepoId, both held as strings.
 */
namespace Lib
{
    public class frStok : Entity
    {
        public string UrunId { get; set; }
        public string DepoId { get; set; }
        public decimal Stok { get; set; }
    }
}
