namespace Lib
{
    /// <summary>
    /// A package order waiting on the QR menu.
    /// </summary>
    public class mnPaket : Entity
    {
    }
}
