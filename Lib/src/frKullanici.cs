namespace Lib
{
    /// <summary>
    /// A user with the version number of the data.
    /// </summary>
    public class frKullanici : Entity
    {
        public string Ad { get; set; }
        public bool Aktif { get; set; }
        public int Ver { get; set; }
        public int PrimYuzde { get; set; }
        public string AcilisEkran { get; set; }
        public int Tip { get; set; }
        public string Parola { get; set; }
    }
}
