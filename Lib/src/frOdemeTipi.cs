/*
 * A named entry with a decimal Tutar and an Aktif flag.
 */
namespace Lib
{
    public class frOdemeTipi:Entity
    {
        public string Ad { get; set; }
        public decimal Tutar { get; set; }
        public bool Aktif { get; set; }
    }
}
