/*
 * Defines the DoldurTipi enum's 19 values, numbered 0 to 18 in declared order.
 */
namespace Lib
{
    public enum DoldurTipi { Kullanici, Kategori, Cari, CariHepsisiz, CariSeciniz, Satici, Il, Ilce, Depo, Salon, Masa, DoluMasa, SalonHepsisiz, Yazici, OdemeTipi, OdemeTipiHepsili,Urun,Paketci,PaketciHepsili }
}
