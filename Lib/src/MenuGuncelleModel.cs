/*
 * Payload shapes for a menu update: a firm id and data name carrying a category tree and a
 * separate mnMasa list. Categories hold products, and products hold options. Each level repeats
 * its names in several language variants beside EpId-style keys.
 */
using System.Collections.Generic;

namespace Lib
{
    public class MenuGuncelleModel
    {
        public int FirmaId { get; set; }
        public string EpDataAdi { get; set; }
        public List<mnKategori> ListeKategori { get; set; }
        public List<mnMasa> ListeMasa { get; set; }
    }

    public class mnKategori : Entity
    {
        public string Ad { get; set; }
        public string AdEng { get; set; }
        public string AdTr { get; set; }
        public string AdRu { get; set; }
        public string AdAz { get; set; }
        public string AdAr { get; set; }
        public int SiraNo { get; set; }
        public string Resim { get; set; }

        public int EpId { get; set; }
        public string EpData { get; set; }
        public string Icon { get; set; }

        /// <summary>
        /// This nesting and KategoriId on mnUrun both point to the parent, and nothing here checks
        /// that they agree.
        /// </summary>
        public List<mnUrun> ListeUrun { get; set; }
    }

    public class mnUrun : Entity
    {
        public int KategoriId { get; set; }
        public string Ad { get; set; }
        public string AdTr { get; set; }
        public string AdEng { get; set; }
        public string AdRu { get; set; }
        public string AdAz { get; set; }
        public string AdAr { get; set; }
        public string Aciklama { get; set; }
        public string AciklamaTr { get; set; }
        public string AciklamaEng { get; set; }
        public string AciklamaRu { get; set; }
        public string AciklamaAz { get; set; }
        public string AciklamaAr { get; set; }
        public int EpId { get; set; }
        public int SiraNo { get; set; }
        public string Resim { get; set; }
        /// <summary>
        /// Prices here are decimal, unlike the double amounts in FATURASATIRLARI.
        /// </summary>
        public decimal Fiyat { get; set; }
        public List<mnOpsiyon> ListeOpsiyon { get; set; }
    }
    public class mnOpsiyon : Entity
    {
        public string Ad { get; set; }
        public string AdTr { get; set; }
        public string AdEng { get; set; }
        public string AdRu { get; set; }
        public string AdAz { get; set; }
        public string AdAr { get; set; }

        /// <summary>
        /// An option holds both UrunId and EpUrunId, so it can name its product by either key.
        /// Neither is filled here.
        /// </summary>
        public int UrunId { get; set; }
        public int SiraNo { get; set; }
        public int EpOpsiyonId { get; set; }

        public int EpUrunId { get; set; }
        public decimal Fiyat { get; set; }
    }
    public class mnMasa : Entity
    {
        public string Masa { set; get; }
        public string Salon { set; get; }
        public int EpId { set; get; }
        /// <summary>
        /// Raw bytes, with no format enforced by this type.
        /// </summary>
        public byte[] QRByte { set; get; }
        public bool Aktif { set; get; }
    }
}
