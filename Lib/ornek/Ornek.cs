// The library's short example: writes the SQL settings, then adds a category, a product and a
// sale to a customer, and lists what was added.
using System;
using Lib;

static class Ornek
{
    static void Main()
    {
        Reg.SqlKaydet("SQLServer", "127.0.0.1");
        Reg.SqlKaydet("SQLData", "posdb");
        Reg.SqlKaydet("SQLUser", "posuser");
        Reg.SqlKaydet("SQLPass", "pospass");
        // dbHelper.con reads these static Reg fields each time it builds a connection string, so
        // they must be filled before the first db.con() call below.
        Reg.sqlsunucu = Reg.OkuSQL("SQLServer"); Reg.sqldata = Reg.OkuSQL("SQLData");
        Reg.sqlkullanici = Reg.OkuSQL("SQLUser"); Reg.sqlparola = Reg.OkuSQL("SQLPass");
        var db = new dbHelper();

        // db.con() builds a new SqlConnection on each call; the returned category id becomes the
        // product's KategoriId.
        int kategori = Ekle.Kategori(db.con(), 0, "İçecek", 0);
        int urun = Ekle.Urun(db.con(), new frUrun { Ad = "Çay", KategoriId = kategori, SatisFiyat = 15 });
        foreach (var k in Liste.KategoriTumu(db.con(), true)) Console.WriteLine("Kategori: " + k.Ad);
        foreach (var u in Liste.Urunler(db.con(), kategori, true)) Console.WriteLine("Ürün: " + u.Ad + " " + u.SatisFiyat);

        int depo = Ekle.Depo(db.con(), 0, "Ana Depo", true);
        int cari = Ekle.Cari(db.con(), 0, "Ahmet Yılmaz", 1, "05550000000", "", "Merkez", "", "", "", "", "", "");
        var fis = new frFis { Tip = 1, CariId = cari, KaynakId = depo, Tarih = DateTime.Now };
        // The returned id is stored in fis before the line is added, since the line's FisId comes
        // from fis.Id and fis is passed along too.
        fis.Id = Ekle.Fis(db.con(), fis);
        Ekle.FisDetay(db.con(), new frFisDetay { FisId = fis.Id, UrunId = urun, CariId = cari, Miktar = 4, Fiyat = 15 }, fis);
        // Reads the product's stock in the depot that was set as the receipt's KaynakId.
        Console.WriteLine("Stok: " + Bilgi.UrunStokfnc(db.con(), urun, depo).Stok);
        foreach (var e in Liste.EkstreCariFis(db.con(), cari)) Console.WriteLine("Ekstre: " + e.IslemTipi + " " + e.Borc + " bakiye " + e.Hesap);
    }
}
