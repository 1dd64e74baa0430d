/*
 * Defines the Klavye enum's 19 values, numbered 0 to 18 in declared order.
 */
namespace Lib
{
    public enum Klavye {CariEkle,UrunEkle,UrunArama,KategoriEkle,AciklamaEkle,SalonEkle,CariAra,MasaEkle, MasrafEkle, GeciciMasaAdi ,FisDetayAciklama,KullaniciIslemleri,Ayarlar,GridUrunler,GridUrunAra,GridCariler,GridUrunSatislari,GridUrunStoklari,GridTahsilatlar}
}
