namespace Lib
{
    /// <summary>
    /// A stock depot.
    /// </summary>
    public class frDepo : Entity
    {
        public string Ad { get; set; }
        public bool Aktif { get; set; }
    }
}
