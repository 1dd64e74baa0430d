namespace Lib
{
    /// <summary>
    /// A printer; its path is kept in the registry.
    /// </summary>
    public class frYazici : Entity
    {
        public string Ad { get; set; }
        public bool Aktif { get; set; }
        public string Yol { get; set; }
    }
}
