namespace Lib
{
    /// <summary>
    /// A salon holding tables.
    /// </summary>
    public class frSalon : Entity
    {
        public string Ad { get; set; }
        public bool Aktif { get; set; }
        public int SiraNo { get; set; }
    }
}
