/*
 * Result holder for PdfYol and SeriSira, plus Durum text with its DurumSonuc flag.
 */
namespace Lib
{
    public class Ticari1EfKesSonuc
    {
        public string PdfYol { get; set; }
        public string SeriSira { get; set; }

        public string Durum { get; set; }
        public bool DurumSonuc { get; set; }
    }
}
