namespace Lib
{
    /// <summary>
    /// One permission of a user.
    /// </summary>
    public class frYetki : Entity
    {
        public string Ad { get; set; }
        public int KullaniciId { get; set; }
        public bool Durum { get; set; }
    }
}
