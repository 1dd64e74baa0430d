namespace Lib
{
    /// <summary>
    /// The firm record: transfer, backup and QR menu settings.
    /// </summary>
    public class frFirma : Entity
    {
        public bool Aktarim { get; set; }
        public int AktarimGun { get; set; }
        public int AktarimAraligiDakika { get; set; }
        public int MgId { get; set; }
        public bool YedekAl { get; set; }
        public bool OtoYedekAl { get; set; }
    }
}
