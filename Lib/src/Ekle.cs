/*
 * Writes rows into SQL Server tables through Dapper on a caller-supplied SqlConnection, with one
 * static method per table or action. Most save methods take an Id: a positive Id runs an UPDATE
 * and returns that same Id, and otherwise an INSERT followed by SELECT SCOPE_IDENTITY() in the
 * same batch returns the new key. Saving a frFisDetay line chains further writes: StokHesapla
 * adjusts frStok when Ayar.RestoranModu is false, and ReceteKontrol copies the UrunId's
 * frUrunRecete lines into frFisDetayRecete when it is true. Urun reloads the stored frUrun before
 * updating and passes each tracked column that changed to TabloLog. Exceptions inside the try
 * blocks are logged with Log.Yzdb under the class and method name and turned into 0 or false.
 */
using Dapper;
using Newtonsoft.Json;
using RestSharp.Extensions;
using System;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Reflection;

namespace Lib
{
    /// <summary>
    /// Holds only static methods and no fields, so each call depends only on its arguments, the
    /// connection and the static members of Ayar, Global and Genel that some methods read.
    /// </summary>
    public class Ekle
    {
        #region İşlemler

        /// <summary>
        /// Saves a frYetki row. A positive t.Id updates Ad, KullaniciId and Durum and returns t.Id.
        /// Otherwise it inserts a row and returns the identity that SQL Server generated. A caught
        /// error gives 0, so callers can treat 0 as "not saved".
        /// </summary>
        public static int Yetki(SqlConnection con, frYetki t)
        {
            try
            {
                if (t.Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [frYetki]
                                   SET [Ad] = {Format.Str(t.Ad)}
                                      ,[KullaniciId] = {t.KullaniciId}
                                      ,[Durum] = {Format.Bit(t.Durum)}
                                     WHERE Id = {t.Id}";

                    // The affected-row count from Execute is discarded, so an Id that matches no
                    // row still returns t.Id as if the update had succeeded.
                    con.Execute(sqlguncelle);

                    return t.Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [frYetki]
                                   ([Ad]
                                   ,[KullaniciId]
                                   ,[Durum])
                             VALUES
                                   ({Format.Str(t.Ad)}
                                   ,{t.KullaniciId}
                                   ,{Format.Bit(t.Durum)}
                                   ) select SCOPE_IDENTITY()";

                    // SCOPE_IDENTITY() in the same batch returns the key created by this INSERT.
                    // Dapper converts that single value to int, and FirstOrDefault yields 0 if no
                    // row comes back.
                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                // Logs through Log.Yzdb on the same connection, naming the declaring class and
                // this method through reflection. The caller only sees the 0 return. Every later
                // catch block in this class follows the same pattern.
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Replaces the image of frUrun row urunId. One batch deletes all of its frUrunResim rows,
        /// reads the file at yol on the SQL Server side with OPENROWSET(BULK ..., SINGLE_BLOB),
        /// inserts it and returns the new id. A second statement then points frUrun.ResimId at that
        /// id. The image id is returned only when both steps affect a row; otherwise the result is
        /// 0.
        /// </summary>
        public static int UrunResim(SqlConnection con, string yol, int urunId)
        {
            try
            {
                // OPENROWSET BULK opens the path from the database server's file system, so yol
                // must be reachable there and not only on the client. Single quotes are doubled so
                // the path stays inside the T-SQL string literal; for example, O'Neil.jpg becomes
                // O''Neil.jpg.
                var id = con.Query<int>($@"delete from frUrunResim Where UrunId = {urunId}                                                         
                                                    INSERT INTO frUrunResim (UrunId, Resim) 
                                                    SELECT {urunId}, BulkColumn 
                                                    FROM Openrowset( Bulk '{yol?.Replace("'", "''")}', Single_Blob) as image 
                                                    select SCOPE_IDENTITY()").FirstOrDefault();

                // An id of 0 means no identity came back, and frUrun is then left untouched.
                if (id > 0)
                {
                    var a = con.Execute($@"update frUrun set ResimId = {id} Where Id = {urunId}");

                    // a counts the frUrun rows that were updated. When urunId matches no row, the
                    // method returns 0 even though the frUrunResim row has already been written by
                    // the batch above.
                    if (a > 0)
                    {
                        return id;
                    }
                }

                return 0;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frUrunRecete line with UrunId, MalzemeId and Miktar. An update leaves Aktif as
        /// it is, while an insert always stores Aktif as true. The return rule is the same as in
        /// Yetki: the row Id, the new identity, or 0 on a caught error. ReceteKontrol later reads
        /// these lines through Liste.UrunRecete.
        /// </summary>
        public static int Recete(SqlConnection con, frUrunRecete t)
        {
            try
            {
                if (t.Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [frUrunRecete]
                                   SET [UrunId] = {t.UrunId}
                                      ,[MalzemeId] = {t.MalzemeId}
                                      ,[Miktar] = {Format.Dec(t.Miktar)}
                                     WHERE Id = {t.Id}";

                    con.Execute(sqlguncelle);

                    return t.Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [frUrunRecete]
                                   ([UrunId]
                                   ,[MalzemeId]
                                   ,[Miktar]
                                   ,[Aktif])
                             VALUES
                                   ({t.UrunId}
                                   ,{t.MalzemeId}
                                   ,{Format.Dec(t.Miktar)}
                                   ,{Format.Bit(true)}
                                   ) select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frIlave row with UrunId, Ad and Fiyat, following the same split as Recete.
        /// Updates keep the stored Aktif, inserts mark the row active, and the result is the row Id
        /// or 0.
        /// </summary>
        public static int Ilave(SqlConnection con, frIlave t)
        {
            try
            {
                if (t.Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [frIlave]
                                   SET [UrunId] = {t.UrunId}
                                      ,[Ad] = {Format.Str(t.Ad)}
                                      ,[Fiyat] = {Format.Dec(t.Fiyat)}
                                     WHERE Id = {t.Id}";

                    con.Execute(sqlguncelle);

                    return t.Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [frIlave]
                                   ([UrunId]
                                   ,[Ad]
                                   ,[Fiyat]
                                   ,[Aktif])
                             VALUES
                                   ({t.UrunId}
                                   ,{Format.Str(t.Ad)}
                                   ,{Format.Dec(t.Fiyat)}
                                   ,{Format.Bit(true)}
                                   ) select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Logs an incoming Telefon into frCallerIdLog with the current time and the frCari Id that
        /// Bilgi.CariTel finds for that number. When no frCari matches, a new frCari instance
        /// supplies the CariId, so the log row is still written rather than skipped.
        /// </summary>
        public static int CallerIdLog(SqlConnection con, string Telefon)
        {
            try
            {
                var c = Bilgi.CariTel(con, Telefon);
                // Without this replacement, c.Id below would throw on null and the call would be
                // lost in the catch.
                if (c == null)
                {
                    c = new frCari();
                }

                string sqlekle = $@"INSERT INTO [frCallerIdLog]
                                           ([Tarih]
                                           ,[CariId]
                                           ,[Telefon])
                                     VALUES
                                           ({Format.Trh(DateTime.Now, true)}
                                           ,{c.Id}
                                           ,@Telefon)
                                           select SCOPE_IDENTITY()";

                // Telefon is the only value in this file passed as a Dapper parameter instead of
                // being placed in the SQL text. The anonymous object's property name must stay
                // equal to the @Telefon placeholder, or Dapper will not bind it.
                var a = con.Query<int>(sqlekle, new { Telefon }).FirstOrDefault();

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Inserts a frMgDegerlendir row from an mnDegerlendir. It keeps the caller's Tarih instead
        /// of the current time and returns the new identity or 0. There is no update path.
        /// </summary>
        public static int MgDegerlendir(SqlConnection con, mnDegerlendir Degerlendir)
        {
            try
            {
                string sqlekle = $@"INSERT INTO [frMgDegerlendir]
                                           ([Tarih]
                                           ,[Isim]
                                           ,[Aciklama])
                                     VALUES
                                           ({Format.Trh(Degerlendir.Tarih, true)}
                                           ,{Format.Str(Degerlendir.Isim)}
                                           ,{Format.Str(Degerlendir.Aciklama)}
                                           )
                                           select SCOPE_IDENTITY()";

                var a = con.Query<int>(sqlekle).FirstOrDefault();

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

                /// <summary>
                /// Inserts a frFirma row that stores Anahtar, with Kullanildi and Silindi set to 0
                /// and Aktif and Aktarim set to 1. It returns the new identity, or 0 when the
                /// insert throws.
                /// </summary>
                public static int LisansOlustur(SqlConnection con, string Anahtar)
        {
            try
            {
                
                    // The {0} and {1} here are C# interpolations of integer constants, not
                    // composite-format placeholders, so SQL Server receives the literals 0 and 1
                    // for these columns.
                    string sqlekle = $@"INSERT INTO [frFirma]
                                           ([Kullanildi]
                                           ,[Aktif]
                                           ,[Aktarim]
                                           ,[Silindi]
                                           ,[Anahtar])
                                     VALUES
                                           ({0}
                                           ,{1}
                                           ,{1}
                                           ,{0}
                                           ,{Format.Str(Anahtar)})
                                           select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frKategori row by Id with Ad and SiraNo. New rows start with Aktif = 1. Updates
        /// do not touch Aktif, which KategoriAktif and KategoriPasif change separately.
        /// </summary>
        public static int Kategori(SqlConnection con, int Id, string Ad, int SiraNo)
        {
            try
            {
                if (Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [frKategori]
                                   SET [Ad] = {Format.Str(Ad)}
                                      ,[SiraNo] = {SiraNo}
                                     WHERE Id = {Id}";

                    con.Execute(sqlguncelle);

                    return Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [frKategori]
                                   ([Ad]
                                   ,[SiraNo]
                                   ,[Aktif])
                             VALUES
                                   ({Format.Str(Ad)}
                                   ,{SiraNo}
                                   ,{1}
                                   ) select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }
         
        /// <summary>
        /// Appends a frFisDetayHareket row for a change on line FisDetayId, storing the old and new
        /// quantity, the Kaydedildi and Yazdirildi flags, the current time and a Bilgi text. Bilgi
        /// describes the machine and the active user. The row is inserted each time, and the new
        /// identity is returned.
        /// </summary>
        public static int frFisDetayHareket(SqlConnection con, frFisDetayHareket f)
        {
            try
            {
                string pcAdi = Genel.GetPcAdi();
                string localIp = Genel.GetLocalIp();
                // Global.AktifKullanici must be set before this call. If it is null, reading Ad
                // throws inside the try, and the method returns 0 without writing anything.
                string kullaniciAd = Global.AktifKullanici.Ad;
                string bilgi = "_Computer Adı : " + pcAdi + "_Local Ip : " + localIp + "_Kullanici : " + kullaniciAd + "_KullaniciId : " + Global.AktifKullaniciId;

                string sqlekle = $@"INSERT INTO [dbo].[frFisDetayHareket]
                                           ([FisDetayId]
                                           ,[Tarih]
                                           ,[EskiMiktar]
                                           ,[YeniMiktar]
                                           ,[Kaydedildi]
                                           ,[Yazdirildi]
                                           ,[Bilgi])
                                     VALUES
                                           ({f.FisDetayId}
                                           ,{Format.Trh(DateTime.Now, true)}
                                           ,{Format.Dec(f.EskiMiktar)}
                                           ,{Format.Dec(f.YeniMiktar)}
                                           ,{Format.Bit(f.Kaydedildi)}
                                           ,{Format.Bit(f.Yazdirildi)}
                                           ,{Format.Str(bilgi)})
                                           select SCOPE_IDENTITY()";
                var a = con.Query<int>(sqlekle).FirstOrDefault();

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Inserts a frFisDetayIlave row that links FisId, FisDetayId and IlaveId with the charged
        /// Fiyat, always marked active. The method only inserts, so repeated calls for the same
        /// line add further rows.
        /// </summary>
        public static int FisDetayIlave(SqlConnection con, frFisDetayIlave fdi)
        {
            try
            {
                string sqlekle = $@"INSERT INTO [frFisDetayIlave]
                                   ([FisId]
                                   ,[FisDetayId]
                                   ,[IlaveId]
                                   ,[Fiyat]
                                   ,[Aktif])
                             VALUES
                                   ({fdi.FisId}
                                   ,{fdi.FisDetayId}
                                   ,{fdi.IlaveId}
                                   ,{Format.Dec(fdi.Fiyat)}
                                   ,{Format.Bit(true)}
                                   ) select SCOPE_IDENTITY()";

                var a = con.Query<int>(sqlekle).FirstOrDefault();

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Same save pattern as Kategori, applied to frSalon. New rows are active, and SalonAktif
        /// and SalonPasif handle the Aktif flag afterwards.
        /// </summary>
        public static int Salon(SqlConnection con, int Id, string Ad, int SiraNo)
        {
            try
            {
                if (Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [frSalon]
                                   SET [Ad] = {Format.Str(Ad)}
                                      ,[SiraNo] = {SiraNo}
                                     WHERE Id = {Id}";

                    con.Execute(sqlguncelle);

                    return Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [frSalon]
                                   ([Ad]
                                   ,[SiraNo]
                                   ,[Aktif])
                             VALUES
                                   ({Format.Str(Ad)}
                                   ,{SiraNo}
                                   ,{1}
                                   ) select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frMasa row with Ad, SalonId, SiraNo and GeciciAd. Updates leave Aktif alone, and
        /// MasaPasif is the method in this class that changes it. FisKapat later overwrites
        /// GeciciAd on the MasaId of a closed Fis.
        /// </summary>
        public static int Masa(SqlConnection con, int Id, string Ad, int SiraNo, int SalonId, string GeciciAd)
        {
            try
            {
                if (Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [frMasa]
                                   SET [Ad] = {Format.Str(Ad)}
                                      ,[SalonId] = {SalonId}
                                      ,[SiraNo] = {SiraNo}
                                      ,[GeciciAd] = {Format.Str(GeciciAd)}
                                     WHERE Id = {Id}";

                    con.Execute(sqlguncelle);

                    return Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [frMasa]
                                   ([Ad]
                                   ,[SalonId]
                                   ,[SiraNo]
                                   ,[GeciciAd]
                                   ,[Aktif])
                             VALUES
                                   ({Format.Str(Ad)}
                                   ,{SalonId}
                                   ,{SiraNo}
                                   ,{Format.Str(GeciciAd)}
                                   ,{1}
                                   ) select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frDepo row. Unlike Kategori, the update path writes the caller's Aktif value. An
        /// insert ignores the Aktif argument and always stores true.
        /// </summary>
        public static int Depo(SqlConnection con, int Id, string Ad, bool Aktif)
        {
            try
            {
                if (Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [frDepo]
                                   SET [Ad] = {Format.Str(Ad)}
                                    ,[Aktif] = {Format.Bit(Aktif)}
                                     WHERE Id = {Id}";

                    con.Execute(sqlguncelle);

                    return Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [frDepo]
                                   ([Ad]
                                   ,[Aktif])
                             VALUES
                                   ({Format.Str(Ad)}
                                   ,{Format.Bit(true)}
                                    )select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frYazici row with Ad and Yol. As in Depo, the Aktif argument is honoured only on
        /// update, and a new row is always active.
        /// </summary>
        public static int Yazici(SqlConnection con, int Id, string Ad, bool Aktif, string Yol)
        {
            try
            {
                if (Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [frYazici]
                                   SET [Ad] = {Format.Str(Ad)}
                                    ,[Yol] = {Format.Str(Yol)}
                                    ,[Aktif] = {Format.Bit(Aktif)}
                                     WHERE Id = {Id}";

                    con.Execute(sqlguncelle);

                    return Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [frYazici]
                                   ([Ad]
                                   ,[Yol]
                                   ,[Aktif])
                             VALUES
                                   ({Format.Str(Ad)}
                                   ,{Format.Str(Yol)}
                                   ,{Format.Bit(true)}
                                    )select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Sets frBilgi.SonVtIslem to the current time, but only when Ayar.RestoranModu is true.
        /// When the flag is false it writes nothing and still returns 1, so the return value does
        /// not show whether a write happened.
        /// </summary>
        public static int SonVtIslem(SqlConnection con)
        {
            try
            {
                if (Ayar.RestoranModu)
                {
                    string sorgu = @"SELECT COUNT(*) FROM frBilgi";
                    // The row count selects the branch. An empty table gets one new row, and a
                    // table that already holds one or more rows has SonVtIslem overwritten on
                    // every row by the UPDATE, which has no WHERE clause.
                    int kayitSayisi = con.ExecuteScalar<int>(sorgu);
                    if (kayitSayisi == 0)
                    {
                        string sqlekle = $@"INSERT INTO [frBilgi] ([SonVtIslem]) 
                                    VALUES ({Format.Trh(DateTime.Now, true)})";

                        con.Execute(sqlekle);
                    }
                    else
                    {
                        string sqlguncelle = $@"UPDATE [frBilgi]
                                    SET [SonVtIslem] = {Format.Trh(DateTime.Now, true)}";

                        con.Execute(sqlguncelle);
                    }
                }
                return 1;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frKullanici row. The update writes Parola together with Ad, Aktif, PrimYuzde,
        /// AcilisEkran and Tip every time, so callers must pass the current Parola even when only
        /// other fields change. Otherwise the stored value is replaced by whatever was passed.
        /// </summary>
        public static int Kullanici(SqlConnection con, int Id, string Ad, string Parola, bool Aktif, int PrimYuzde, string AcilisEkran, int Tip)
        {
            try
            {
                if (Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [dbo].[frKullanici]
                                   SET [Ad] = {Format.Str(Ad)}
                                      ,[Aktif] = {Format.Bit(Aktif)}
                                      ,[PrimYuzde] = {PrimYuzde}
                                      ,[Acilisekran] = {Format.Str(AcilisEkran)}
                                      ,[Tip] = {Tip}
                                      ,[Parola] = {Format.Str(Parola)}
                                     WHERE Id = {Id}";

                    con.Execute(sqlguncelle);

                    return Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [dbo].[frKullanici]
                                   ([Ad]
                                   ,[Aktif]
                                   ,[PrimYuzde]
                                   ,[AcilisEkran]
                                   ,[Tip]
                                   ,[Parola])
                             VALUES
                                   ({Format.Str(Ad)}
                                   ,{Format.Bit(Aktif)}
                                   ,{PrimYuzde}
                                   ,{Format.Str(AcilisEkran)}
                                   ,{Tip}
                                   ,{Format.Str(Parola)}
                                   ) select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frUrun row and returns its id, or 0 on a caught error. For an existing id, it
        /// first loads the stored row through Bilgi.Urun outside the try, so a failure there
        /// reaches the caller. After the UPDATE it writes one frTabloLog row for each changed
        /// tracked field: Ad, KategoriId (by name), Barkod, AlisFiyat, SatisFiyat, KdvOrani,
        /// Aciklama and Qr. Other columns such as SatisFiyat2, PluNo or SiraNo are saved without a
        /// log entry.
        /// </summary>
        public static int Urun(SqlConnection con, frUrun t)
        {
            // e starts as an empty frUrun and is replaced only when t.Id > 0. That is the same
            // condition that guards the comparison block, so an insert never compares against this
            // placeholder.
            frUrun e = new frUrun();
            if (t.Id > 0)
            {
                e = Bilgi.Urun(con, t.Id, false);
            }
            int urunId = 0;
            try
            {
                if (t.Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [dbo].[frUrun]
                                   SET [Ad] = {Format.Str(t.Ad)}
                                      ,[Aktif] = {Format.Bit(t.Aktif)}
                                      ,[KategoriId] = {t.KategoriId}
                                      ,[Dokunmatik] = {Format.Bit(t.Dokunmatik)}
                                      ,[Tartim] = {Format.Bit(t.Tartim)}
                                      ,[AlisFiyat] = {Format.Dec(t.AlisFiyat)}
                                      ,[SatisFiyat] = {Format.Dec(t.SatisFiyat)}
                                      ,[SatisFiyat2] = {Format.Dec(t.SatisFiyat2)}
                                      ,[Barkod] = {Format.Str(t.Barkod)}
                                      ,[KdvOrani] = {t.KdvOrani}
                                      ,[PluNo] = {t.PluNo}
                                      ,[Minimal] = {t.Minimal}
                                      ,[SiraNo] = {t.SiraNo}
                                      ,[YaziciId] = {t.YaziciId}
                                      ,[Qr] = {Format.Bit(t.Qr)}
                                      ,[Kod] = {Format.Str(t.Kod)}
                                      ,[Malzeme] = {Format.Bit(t.Malzeme)}
                                      ,[Aciklama] = {Format.Str(t.Aciklama)}
                                       WHERE Id = {t.Id}";

                    con.Execute(sqlguncelle);
                    // urunId carries the result out of both branches, so the logging block and the
                    // final return share one value.
                    urunId = t.Id;
                }
                else
                {
                    // Aktif is stored as true for a new row whatever t.Aktif holds. No TabloLog
                    // rows are written for inserts.
                    string sqlekle = $@"INSERT INTO [dbo].[frUrun]
                                   ([Ad]
                                   ,[Aktif]
                                   ,[KategoriId]
                                   ,[Dokunmatik]
                                   ,[Tartim]
                                   ,[AlisFiyat]
                                   ,[SatisFiyat]
                                   ,[SatisFiyat2]
                                   ,[Barkod]
                                   ,[KdvOrani]
                                   ,[PluNo]
                                   ,[Minimal]
                                   ,[YaziciId]
                                   ,[Qr]
                                   ,[Aciklama]
                                   ,[Kod]
                                   ,[Malzeme]
                                   ,[SiraNo])
                             VALUES
                                   ({Format.Str(t.Ad)}
                                   ,{Format.Bit(true)}
                                   ,{t.KategoriId}
                                   ,{Format.Bit(t.Dokunmatik)}
                                   ,{Format.Bit(t.Tartim)}
                                   ,{Format.Dec(t.AlisFiyat)}
                                   ,{Format.Dec(t.SatisFiyat)}
                                   ,{Format.Dec(t.SatisFiyat2)}
                                   ,{Format.Str(t.Barkod)}
                                   ,{t.KdvOrani}
                                   ,{t.PluNo}
                                   ,{t.Minimal}
                                   ,{t.YaziciId}
                                   ,{Format.Bit(t.Qr)}
                                   ,{Format.Str(t.Aciklama)}
                                   ,{Format.Str(t.Kod)}
                                   ,{Format.Bit(t.Malzeme)}
                                   ,{t.SiraNo}
                                   ) select SCOPE_IDENTITY()";

                    urunId= con.Query<int>(sqlekle).FirstOrDefault();
                    
                  

                }

                 // Logging runs only after the UPDATE has executed. Each TabloLog call reuses the
                 // same ip but takes its own DateTime.Now, so entries from one save can differ by
                 // a few milliseconds.
                 if (t.Id > 0)
                {
                    string ip = Genel.GetLocalIp();

                    if (t.Ad != e.Ad)
                    {

                        // Strings are compared with !=, which is ordinal and case-sensitive, so a
                        // change from "cola" to "Cola" is logged.
                        TabloLog(con, "frUrun", "Ad", t.Id, e.Ad, t.Ad, DateTime.Now, ip,  Global.AktifKullaniciId, Global.PcAdi);
                    }
                    if (t.KategoriId != e.KategoriId)
                    {
                        // KategoriId changes are logged by category name, so Bilgi.Kategori is
                        // read for both the old and the new id. If either lookup yields null,
                        // reading .Ad throws, and the method returns 0 even though the UPDATE
                        // above has already been applied.
                        string eskiKat = Bilgi.Kategori(con, e.KategoriId).Ad;
                        string yeniKat = Bilgi.Kategori(con, t.KategoriId).Ad;
                        TabloLog(con, "frUrun", "Kategori", t.Id, eskiKat, yeniKat, DateTime.Now, ip,  Global.AktifKullaniciId, Global.PcAdi);
                    }
                    if (t.Barkod != e.Barkod)
                    {
                        TabloLog(con, "frUrun", "Barkod", t.Id, e.Barkod, t.Barkod, DateTime.Now, ip,  Global.AktifKullaniciId, Global.PcAdi);
                    }
                    if (t.AlisFiyat != e.AlisFiyat)
                    {

                        // Prices are logged as text with the "n2" format. For example, 12.5
                        // becomes "12.50", and the separators follow the current culture.
                        TabloLog(con, "frUrun", "AlisFiyat", t.Id, e.AlisFiyat.ToString("n2"), t.AlisFiyat.ToString("n2"), DateTime.Now, ip,  Global.AktifKullaniciId, Global.PcAdi);
                    }
                    if (t.SatisFiyat != e.SatisFiyat)
                    {
                        TabloLog(con, "frUrun", "SatisFiyat", t.Id, e.SatisFiyat.ToString("n2"), t.SatisFiyat.ToString("n2"), DateTime.Now, ip,  Global.AktifKullaniciId, Global.PcAdi);
                    }
                    if (t.KdvOrani != e.KdvOrani)
                    {
                        // KdvOrani uses the same "n2" text, so a value of 18 is logged as "18.00".
                        TabloLog(con, "frUrun", "KdvOrani", t.Id, e.KdvOrani.ToString("n2"), t.KdvOrani.ToString("n2"), DateTime.Now, ip,  Global.AktifKullaniciId, Global.PcAdi);
                    }
                    if (t.Aciklama != e.Aciklama)
                    {

                        TabloLog(con, "frUrun", "Aciklama", t.Id, e.Aciklama, t.Aciklama, DateTime.Now, ip,  Global.AktifKullaniciId, Global.PcAdi);
                    }
                    if (t.Qr != e.Qr)
                    {
                        TabloLog(con, "frUrun", "Qr", t.Id, e.Qr.ToString(), t.Qr.ToString(), DateTime.Now, ip,  Global.AktifKullaniciId, Global.PcAdi);
                    }



                }
                // Returns t.Id for an update, even if it matched no row, or the new identity for
                // an insert.
                return urunId;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;

            }
        }

        /// <summary>
        /// Inserts one frTabloLog row describing a column change: Tablo and Sutun names, the
        /// BirimId of the changed record, old and new values as text, Tarih, LocalIp, PcAdi and
        /// KullaniciId. It returns the new log id or 0. The INSERT lists PcAdi before KullaniciId,
        /// unlike the parameter order, so the column list and the VALUES list must be edited
        /// together.
        /// </summary>
        public static int TabloLog(SqlConnection con, string Tablo, string Sutun, int BirimId, string EskiDeger, string YeniDeger, DateTime Tarih, string LocalIp, int KullaniciId, string PcAdi)
        {
            try
            {

                string sqlekle = $@"
                                   INSERT INTO [frTabloLog]
                                   ([Tablo]
                                   ,[Sutun]
                                   ,[BirimId]
                                   ,[EskiDeger]
                                   ,[YeniDeger]
                                   ,[Tarih]
                                   ,[LocalIp]
                                   ,[PcAdi]
                                   ,[KullaniciId])
                                    VALUES      
                                   ({Format.Str(Tablo)}
                                   ,{Format.Str(Sutun)}
                                   ,{BirimId}
                                   ,{Format.Str(EskiDeger)}
                                   ,{Format.Str(YeniDeger)}
                                   ,{Format.Trh(Tarih, true)}
                                   ,{Format.Str(LocalIp)}
                                   ,{Format.Str(PcAdi)}
                                   ,{KullaniciId}
                                   ) select SCOPE_IDENTITY()";

                var a = con.Query<int>(sqlekle).FirstOrDefault();

                return a;

            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frCari row. For an existing Id, Nereden decides how much is written: "Back"
        /// updates every field, and any other value updates only Ad, Tip, Telefon and Adres,
        /// leaving Tel1, Yetkili, VDaire, VNo, Il and Ilce as stored. Inserts write every field and
        /// set Aktif to true.
        /// </summary>
        public static int Cari(SqlConnection con, int Id, string Ad, int Tip, string Telefon, string Tel1, string Adres, string Yetkili, string VDaire, string Vno, string Il, string Ilce, string Nereden)
        {
            try
            {
                if (Id > 0)
                {
                    // The comparison is exact and case-sensitive, so "back" or a null Nereden
                    // takes the shorter update below.
                    if (Nereden == "Back")
                    {
                        string sqlguncelle = $@"UPDATE [dbo].[frCari]
                                   SET [Ad] = {Format.Str(Ad)}
                                      ,[Tip] = {Tip}
                                      ,[Telefon] = {Format.Str(Telefon)}
                                      ,[Tel1] = {Format.Str(Tel1)}
                                      ,[Adres] = {Format.Str(Adres)}
                                      ,[Yetkili] = {Format.Str(Yetkili)}
                                      ,[VDaire] = {Format.Str(VDaire)}
                                      ,[VNo] = {Format.Str(Vno)}
                                      ,[Il] = {Format.Str(Il)}
                                      ,[Ilce] = {Format.Str(Ilce)}
                                     WHERE Id = {Id}";

                        con.Execute(sqlguncelle);

                        return Id;
                    }
                    else
                    {
                        string sqlguncelle = $@"UPDATE [dbo].[frCari]
                                   SET [Ad] = {Format.Str(Ad)}
                                      ,[Tip] = {Tip}
                                      ,[Telefon] = {Format.Str(Telefon)}
                                      ,[Adres] = {Format.Str(Adres)}
                                     WHERE Id = {Id}";

                        con.Execute(sqlguncelle);

                        return Id;
                    }
                }
                else
                {
                    string sqlekle = $@"
                                    INSERT INTO [dbo].[frCari]
                                   ([Aktif]
                                   ,[Ad]
                                   ,[Tip]
                                   ,[Telefon]
                                   ,[Tel1]
                                   ,[Adres]
                                   ,[Yetkili]
                                   ,[VDaire]
                                   ,[VNo]
                                   ,[Il]
                                   ,[Ilce])
                                    VALUES      
                                   ({Format.Bit(true)}
                                   ,{Format.Str(Ad)}
                                   ,{Tip}
                                   ,{Format.Str(Telefon)}
                                   ,{Format.Str(Tel1)}
                                   ,{Format.Str(Adres)}
                                   ,{Format.Str(Yetkili)}
                                   ,{Format.Str(VDaire)}
                                   ,{Format.Str(Vno)}
                                   ,{Format.Str(Il)}
                                   ,{Format.Str(Ilce)}
                                   ) select SCOPE_IDENTITY()";
                    
                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Marks every frFisDetay line of Fis as saved by copying Miktar into KaydedildiMiktar in
        /// one statement. It returns 1 whenever no exception reaches this method, including when
        /// the Fis has no lines.
        /// </summary>
        public static int FisDetayKaydet(SqlConnection con, frFis Fis)
        {
            try
            {
                Genel.Sorgu(con, $"Update frFisDetay Set KaydedildiMiktar=Miktar Where FisId={Fis.Id}");
                return 1;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Closes Fis in four separate writes: it refreshes frBilgi.SonVtIslem, stamps frFis.Tarih
        /// with the current time, sets Odendi = 1 on all of its frFisDetay lines, and overwrites
        /// GeciciAd on its frMasa row. It returns 1 if none of these throws into this method.
        /// </summary>
        public static int FisKapat(SqlConnection con, frFis Fis)
        {
            try
            {
                // SonVtIslem checks Ayar.RestoranModu itself, so this unconditional call writes
                // nothing when the flag is false.
                SonVtIslem(con);

                Genel.Sorgu(con, $"Update frFis Set Tarih={Format.Trh(DateTime.Now, true)}  Where Id={Fis.Id}");
                Genel.Sorgu(con, $"Update frFisDetay Set Odendi=1 Where FisId={Fis.Id}");

                Genel.Sorgu(con, $"Update frMasa Set GeciciAd={Format.Str("")} Where Id={Fis.MasaId}");
                return 1;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Sets FaturaNo on one frFis row. It returns the affected-row count rather than the Id: 1
        /// when the Id exists, and 0 when it does not or when an error was caught.
        /// </summary>
        public static int FaturaUpdate(SqlConnection con, int Id, string FaturaNo)
        {
            try
            {
                string sqlguncelle = $@"UPDATE [dbo].[frFis]
                                   SET [FaturaNo] = {Format.Str(FaturaNo)}
                                     WHERE Id = {Id}";
                var a = con.Execute(sqlguncelle);
                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Inserts a new frFis header with the fields of f and Aktif = 1, then returns its
        /// identity. There is no update path here, so existing rows are changed by methods such as
        /// FaturaUpdate and FisKapat.
        /// </summary>
        public static int Fis(SqlConnection con, frFis f)
        {
            try
            {
                string sqlekle = $@"
                                   INSERT INTO [frFis]
                                   ([Aktif]
                                   ,[KullaniciId]
                                   ,[CariId]
                                   ,[Tip]
                                   ,[Aciklama]
                                   ,[FaturaNo]
                                   ,[AlinanPara]
                                   ,[Tarih]
                                   ,[KaynakId]
                                   ,[HedefId]
                                   ,[MasaId]
                                   ,[AcilisTarih]
                                   ,[PaketciId]
                                   ,[Banka]
                                   ,[SenetDurum]
                                   ,[VadeTarihi]
                                   ,[Yazarkasa])
                                    VALUES      
                                   ({Format.Bit(true)}
                                   ,{f.KullaniciId}
                                   ,{f.CariId}
                                   ,{f.Tip}
                                   ,{Format.Str(f.Aciklama)}
                                   ,{Format.Str(f.FaturaNo)}
                                   ,{Format.Dec(f.AlinanPara)}
                                   ,{Format.Trh(f.Tarih, true)}
                                   ,{f.KaynakId}
                                   ,{f.HedefId}
                                   ,{f.MasaId}
                                   ,{Format.Trh(f.AcilisTarih, true)}
                                   ,{f.PaketciId}
                                   ,{Format.Str(f.Banka)}
                                   ,{Format.Str(f.SenetDurum)}
                                   ,{Format.Trh(f.VadeTarihi, true)}
                                   ,{Format.Bit(f.Yazarkasa)}
                                   ) select SCOPE_IDENTITY()";

                   

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    
                return a;

            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves one frFisDetay line belonging to Fis. An existing line (f.Id &gt; 0) has FisId,
        /// Miktar, Fiyat, Odendi and Aciklama updated, its material rows rebuilt, and the
        /// affected-row count returned rather than the Id. A new line is inserted with
        /// YazdirildiMiktar 0 and the current Tarih. If an id comes back, stock or material rows
        /// follow, and the new id is returned.
        /// </summary>
        public static int FisDetay(SqlConnection con, frFisDetay f, frFis Fis)
        {
            try
            {
                // SonVtIslem repeats this flag check internally, so this outer check only avoids
                // the call.
                if(Ayar.RestoranModu)
                {
                    SonVtIslem(con);
                }

                if (f.Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [dbo].[frFisDetay]
                                   SET [FisId] = {f.FisId}
                                      ,[Miktar] = {Format.Dec(f.Miktar)}
                                      ,[Fiyat] = {Format.Dec(f.Fiyat)}
                                      ,[Odendi] = {Format.Bit(f.Odendi)}
                                      ,[Aciklama] = {Format.Str(f.Aciklama)}
                                     WHERE Id = {f.Id}";

                    var a = con.Execute(sqlguncelle);

                    // The update branch calls no stock method. frStok is adjusted only when a line
                    // is first inserted, so a quantity edited here leaves frStok as it was.
                    ReceteKontrol(con, Fis, f, f.Id);

                    return a;
                }
                else
                {


                    string sqlekle = $@"
                                   INSERT INTO [frFisDetay]
                                   ([Aktif]
                                   ,[FisId]
                                   ,[Tarih]
                                   ,[UrunId]
                                   ,[Fiyat]
                                   ,[Miktar]
                                   ,[CariId]
                                   ,[KdvYuzde]
                                   ,[Odendi]
                                   ,[OdendiTarih]
                                   ,[YazdirildiMiktar]
                                   ,[YazdirildiTarih]
                                   ,[KullaniciId]
                                   ,[YazdirmaServisi]
                                   ,[Iskonto]
                                   ,[Aciklama]
                                   ,[SaticiId])
                                    VALUES      
                                   ({Format.Bit(true)}
                                   ,{f.FisId}
                                   ,{Format.Trh(DateTime.Now, true)}
                                   ,{f.UrunId}
                                   ,{Format.Dec(f.Fiyat)}
                                   ,{Format.Dec(f.Miktar)}
                                   ,{f.CariId}
                                   ,{f.KdvYuzde}
                                   ,{Format.Bit(f.Odendi)}
                                   ,{Format.Trh(f.OdendiTarih, true)}
                                   ,{Format.Dec(0)}
                                   ,{Format.Trh(f.YazdirildiTarih, true)}
                                   ,{f.KullaniciId}
                                   ,{Format.Bit(f.YazdirmaServisi)}
                                   ,{Format.Dec(f.Iskonto)}
                                   ,{Format.Str(f.Aciklama)}
                                   ,{f.SaticiId}
                                   ) select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();


                    // An id of 0 skips both follow-up writes below.
                    if (a > 0)
                    {

                       
                        // StokHesapla moves Stok at Fis.KaynakId by f.Miktar, with the sign chosen
                        // from Fis.Tip inside that method.
                        if (!Ayar.RestoranModu)
                        {
                            StokHesapla(con, Fis, f.UrunId, f.Miktar);
                        }
                        
                        // ReceteKontrol returns false without writing when Ayar.RestoranModu is
                        // false. Together with the check above, at most one of these two
                        // follow-ups writes on any call.
                        ReceteKontrol(con, Fis, f, a);


                    }



                    return a;
                }

            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Applies a line quantity to frStok for the pair UrunId and Fis.KaynakId, inserting the
        /// row when it is missing. It returns false without writing when UrunId is 0, Fis is null
        /// or Fis.Tip is 9. Tip 8 stores the amount as an absolute Stok, and Tip 11 also moves the
        /// amount to Fis.HedefId.
        /// </summary>
        public static bool StokHesapla(SqlConnection con, frFis Fis, int UrunId, decimal Miktar)
        {
            try
            {
                if (UrunId == 0) { return false; }
                if (Fis == null) { return false; }
                if (Fis.Tip == 9) { return false; }
                // Tips 2, 3 and 7 keep Miktar positive, and so does any Tip not listed in either
                // condition, such as 5. Tips 1, 4, 14, 16 and 17 negate it. Example: Miktar 5
                // becomes -5 for Tip 1 and stays 5 for Tip 2.
                if (Fis.Tip == 2 || Fis.Tip == 3 || Fis.Tip ==7) { }
                else
                {
                    if (Fis.Tip == 1 || Fis.Tip == 4 || Fis.Tip == 14 || Fis.Tip == 16 || Fis.Tip==17)
                    {
                        Miktar = Miktar * -1;
                    } 

                }
                // Tip 11 appears in neither list above, so it is negated only here. Miktar 5
                // becomes -5 at KaynakId.
                if (Fis.Tip == 11) { Miktar = Miktar * -1; }
                // IF EXISTS chooses between UPDATE and INSERT inside one batch. A missing (UrunId,
                // DepoId) row is created with Stok equal to the signed amount, for example -5
                // after a first Tip 1 line of 5.
                string sqlguncelle = $@"IF EXISTS (SELECT 1 FROM frStok WHERE DepoId = {Fis.KaynakId} AND UrunId = {UrunId})
                                BEGIN
                                    UPDATE frStok
                                    SET Stok = Stok + {Format.Dec(Miktar)}
                                    WHERE UrunId = {UrunId} AND DepoId = {Fis.KaynakId};
                                END
                                ELSE
                                BEGIN
                                    INSERT INTO frStok (UrunId, DepoId, Stok) VALUES ({UrunId}, {Fis.KaynakId}, {Format.Dec(Miktar)});
                                END
                                ";

                // Replacing "= Stok +" with "=" turns the UPDATE into SET Stok = amount, so Tip 8
                // records an absolute count. The match depends on that exact spacing in the SQL
                // text above. The INSERT branch already stores the plain amount.
                if (Fis.Tip == 8) { sqlguncelle = sqlguncelle.Replace("= Stok +", "="); }

                Genel.Sorgu(con, sqlguncelle);

                if (Fis.Tip == 11)
                {
                    // Miktar was negated for Tip 11, so Miktar * -1 restores the positive amount.
                    // A line of 5 leaves KaynakId at -5 and adds +5 at HedefId, through the same
                    // update-or-insert logic.
                    string sqlguncelle2 = $@"IF EXISTS (SELECT 1 FROM frStok WHERE DepoId = {Fis.HedefId} AND UrunId = {UrunId})
                                BEGIN
                                    UPDATE frStok
                                    SET Stok = Stok + {Format.Dec(Miktar * -1)}
                                    WHERE UrunId = {UrunId} AND DepoId = {Fis.HedefId};
                                END
                                ELSE
                                BEGIN
                                    INSERT INTO frStok (UrunId, DepoId, Stok) VALUES ({UrunId}, {Fis.HedefId}, {Format.Dec(Miktar * -1)});
                                END
                                ";

                    Genel.Sorgu(con, sqlguncelle2);
                }




                return true;

            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return false;
            }
        }

        /// <summary>
        /// Inserts one active frFisDetayRecete row and returns its identity. ReceteKontrol calls it
        /// once per recipe line after clearing the old rows.
        /// </summary>
        public static int FisDetayRecete(SqlConnection con, frFisDetayRecete t)
        {
            try
            {
                string sqlekle = $@"INSERT INTO [dbo].[frFisDetayRecete]
                                   ([FisId]
                                   ,[FisDetayId]
                                   ,[MalzemeId]
                                   ,[Miktar]
                                   ,[Aktif])
                             VALUES
                                   ({t.FisId}
                                   ,{t.FisDetayId}
                                   ,{t.MalzemeId}
                                   ,{Format.Dec(t.Miktar)}
                                   ,{Format.Bit(true)}
                                   ) select SCOPE_IDENTITY()";

                var a = con.Query<int>(sqlekle).FirstOrDefault();

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// When Ayar.RestoranModu is true, rebuilds the material rows of one line. It loads the
        /// frUrunRecete lines of FisDetay.UrunId, deletes the existing frFisDetayRecete rows for
        /// Fis.Id and FisDetayId, and inserts one row per recipe line. It returns true in that mode
        /// even when there is no recipe. It returns false when the flag is false or an error is
        /// caught.
        /// </summary>
        public static bool ReceteKontrol(SqlConnection con, frFis Fis, frFisDetay FisDetay, int FisDetayId)
        {
            try
            {

                // When the flag is false, no material rows are ever written, which matches
                // FisDetay using StokHesapla in that case instead.
                if (!Ayar.RestoranModu)
                {
                    return false;
                }

                var r = Liste.UrunRecete(con, FisDetay.UrunId);

                if (r != null)
                {
                    if (r.Count > 0)
                    {
                        // Deleting before inserting lets repeated calls for the same line replace
                        // rows rather than add to them. The delete only runs when the recipe has
                        // lines, so earlier rows stay if the list is now null or empty.
                        Sil.FisDetayRecete(con, Fis.Id, FisDetayId);

                        foreach (frUrunRecete rc in r)
                        {
                            // Example: a line with Miktar 2 and a recipe line of 0.15 for
                            // MalzemeId 7 yields a row with Miktar 0.30 for MalzemeId 7.
                            frFisDetayRecete fdr = new frFisDetayRecete
                            {
                                FisId = Fis.Id,
                                FisDetayId = FisDetayId,
                                Miktar = FisDetay.Miktar * rc.Miktar,
                                MalzemeId = rc.MalzemeId,
                                Aktif = true
                            };

                            // The id returned by FisDetayRecete is ignored, so a row that fails to
                            // insert neither stops the loop nor changes the true result.
                            FisDetayRecete(con, fdr);
                        }
                    }
                }

                return true;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return false;
            }
        }

        /// <summary>
        /// Sets frStok for UrunId at Fis.KaynakId, and for Tip 11 also at Fis.HedefId, to the Stok
        /// value reported by Bilgi.UrunStokfnc. It writes absolute values instead of applying a
        /// delta as StokHesapla does. If that lookup yields null, reading .Stok throws and the
        /// method returns false.
        /// </summary>
        public static bool SilinenStokHesapla(SqlConnection con, frFis Fis, int UrunId)
        {
            try
            {
                var kaynakUrun = Bilgi.UrunStokfnc(con, UrunId, Fis.KaynakId);
                // The UPDATE branch overwrites Stok with the looked-up value, so running this
                // twice gives the same result as running it once.
                string sqlguncelle = $@"IF EXISTS (SELECT 1 FROM frStok WHERE DepoId = {Fis.KaynakId} AND UrunId = {UrunId})
                                BEGIN
                                    UPDATE frStok
                                    SET Stok =  {Format.Dec(kaynakUrun.Stok)}
                                    WHERE UrunId = {UrunId} AND DepoId = {Fis.KaynakId};
                                END
                                ELSE
                                BEGIN
                                    INSERT INTO frStok (UrunId, DepoId, Stok) VALUES ({kaynakUrun.Id}, {Fis.KaynakId}, {Format.Dec(kaynakUrun.Stok)});
                                END
                                ";

                Genel.Sorgu(con, sqlguncelle);


                if (Fis.Tip == 11)
                {
                    // The HedefId pass runs only for Tip 11, mirroring the two-sided move in
                    // StokHesapla.
                    var hedefUrun = Bilgi.UrunStokfnc(con, UrunId, Fis.HedefId);
                    string sqlguncelle2 = $@"IF EXISTS (SELECT 1 FROM frStok WHERE DepoId = {Fis.HedefId} AND UrunId = {UrunId})
                                BEGIN
                                    UPDATE frStok
                                    SET Stok =  {Format.Dec(hedefUrun.Stok)}
                                    WHERE UrunId = {UrunId} AND DepoId = {Fis.HedefId};
                                END
                                ELSE
                                BEGIN
                                    INSERT INTO frStok (UrunId, DepoId, Stok) VALUES ({kaynakUrun.Id}, {Fis.HedefId}, {Format.Dec(hedefUrun.Stok)});
                                END
                                ";
                    Genel.Sorgu(con, sqlguncelle2);
                }
                return true;

            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return false;
            }
        }

        /// <summary>
        /// Inserts one active frOdeme row for f, with Tarih always set to the current time, and
        /// returns its identity. When Ayar.RestoranModu is true, it first refreshes SonVtIslem.
        /// </summary>
        public static int Odeme(SqlConnection con, frOdeme f)
        {
            try
            {
                if (Ayar.RestoranModu)
                {
                    SonVtIslem(con);
                }

                    string sqlekle = $@"INSERT INTO [dbo].[frOdeme]
                                           ([Aktif]
                                           ,[FisId]
                                           ,[FisDetayId]
                                           ,[Tutar]
                                           ,[CariId]
                                           ,[Tarih]
                                           ,[OdemeTipiId])
                                     VALUES
                                           ({1}
                                           ,{f.FisId}
                                           ,{f.FisDetayId}
                                           ,{Format.Dec(f.Tutar)}
                                           ,{f.CariId}
                                           ,{Format.Trh(DateTime.Now, true)}
                                           ,{f.OdemeTipiId})
                                           select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

             
                return a;

            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Saves a frOdemeTipi row. The update writes the given Aktif, while an insert always
        /// stores true.
        /// </summary>
        public static int OdemeTipi(SqlConnection con, int Id, string Ad, bool Aktif)
        {
            try
            {
                if (Id > 0)
                {
                    string sqlguncelle = $@"UPDATE [dbo].[frOdemeTipi]
                                   SET [Ad] = {Format.Str(Ad)}
                                      ,[Aktif] = {Format.Bit(Aktif)}
                                     WHERE Id = {Id}";

                    con.Execute(sqlguncelle);

                    return Id;
                }
                else
                {
                    string sqlekle = $@"INSERT INTO [dbo].[frOdemeTipi]
                                   ([Ad]
                                   ,[Aktif])
                             VALUES
                                   ({Format.Str(Ad)}
                                   ,{Format.Bit(true)}
                                   ) select SCOPE_IDENTITY()";

                    var a = con.Query<int>(sqlekle).FirstOrDefault();

                    return a;
                }

            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Sets Aktif = 1 on one frKategori row and returns the affected-row count, so 0 means no
        /// such Id or a caught error.
        /// </summary>
        public static int KategoriAktif(SqlConnection con, int KategoriId)
        {
            try
            {

                string sqlguncelle = $@"UPDATE [dbo].[frKategori]
                                   SET [Aktif] = {1}  
                                     WHERE Id = {KategoriId}";

                var a = con.Execute(sqlguncelle);

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Same as KategoriAktif, applied to frSalon.
        /// </summary>
        public static int SalonAktif(SqlConnection con, int SalonId)
        {
            try
            {

                string sqlguncelle = $@"UPDATE [dbo].[frSalon]
                                   SET [Aktif] = {1}  
                                     WHERE Id = {SalonId}";

                var a = con.Execute(sqlguncelle);

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Counterpart of KategoriAktif that sets Aktif = 0 and returns the affected-row count.
        /// </summary>
        public static int KategoriPasif(SqlConnection con, int KategoriId)
        {
            try
            {

                string sqlguncelle = $@"UPDATE [dbo].[frKategori]
                                   SET [Aktif] = {0}  
                                     WHERE Id = {KategoriId}";

                var a = con.Execute(sqlguncelle);

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Counterpart of SalonAktif that sets Aktif = 0 on one frSalon row.
        /// </summary>
        public static int SalonPasif(SqlConnection con, int SalonId)
        {
            try
            {

                string sqlguncelle = $@"UPDATE [dbo].[frSalon]
                                   SET [Aktif] = {0}  
                                     WHERE Id = {SalonId}";

                var a = con.Execute(sqlguncelle);

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Sets Aktif = 0 on one frMasa row and returns the affected-row count. The Masa method
        /// never changes Aktif on update.
        /// </summary>
        public static int MasaPasif(SqlConnection con, int MasaId)
        {
            try
            {

                string sqlguncelle = $@"UPDATE [dbo].[frMasa]
                                   SET [Aktif] = {0}  
                                     WHERE Id = {MasaId}";

                var a = con.Execute(sqlguncelle);

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Deactivates a frCari row by Id and returns 1 or 0.
        /// </summary>
        public static int CariPasif(SqlConnection con, int CariId)
        {
            try
            {

                string sqlguncelle = $@"UPDATE [dbo].[frCari]
                                   SET [Aktif] = {0}  
                                     WHERE Id = {CariId}";

                var a = con.Execute(sqlguncelle);

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        /// <summary>
        /// Unlike CariPasif, this matches by name: every frCari row whose Ad equals CariAd is
        /// reactivated. The return value counts those rows, for example 2 when two rows share the
        /// name.
        /// </summary>
        public static int CariAktif(SqlConnection con, string CariAd)
        {
            try
            {

                string sqlguncelle = $@"UPDATE [dbo].[frCari]
                                   SET [Aktif] = {1}  
                                     WHERE Ad = {Format.Str(CariAd)}";

                var a = con.Execute(sqlguncelle);

                return a;
            }
            catch (Exception hata)
            {
                Log.Yzdb(con, hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

                      
        /// <summary>
        /// Sends the given values as query-string parameters of a GET request to the LisansVer
        /// endpoint and returns the integer parsed from the response body. Network failures, error
        /// statuses and unreadable bodies all end in the catch and return 0, so a 0 answer from the
        /// server looks the same as a failure.
        /// </summary>
        public static int Lisans(string ana, string bi, string fir, string tel, string kod, string cpu, string hd, string an, string cd, string ma, string data, string Md5)
        {
            try
            {
                string Body = string.Empty;

                // The values are concatenated into the query string as passed, without URL
                // encoding, so they must already be in the form the endpoint expects.
                string url = "https://api.vendor.example/Api/LisansVer?" +
                    "ana=" + ana +
                    "&bi=" + bi +
                    "&fir=" + fir +
                    "&tel=" + tel +
                    "&kod=" + kod +
                    "&cpu=" + cpu +
                    "&hd=" + hd +
                    "&an=" + an +
                    "&cd=" + cd +
                    "&ma=" + ma +
                    "&data=" + data +
                    "&Md5=" + Md5;

                HttpWebRequest wr = (HttpWebRequest)HttpWebRequest.Create(url);
                // Setting gzip adds it to Accept-Encoding and makes HttpWebRequest decompress the
                // body, so the reader below sees plain text.
                wr.AutomaticDecompression = DecompressionMethods.GZip;

                // GetResponse throws WebException for error statuses and network failures. The
                // nested using blocks dispose the response, its stream and the reader in reverse
                // order.
                using (HttpWebResponse response = (HttpWebResponse)wr.GetResponse())
                using (Stream stream = response.GetResponseStream())
                using (StreamReader reader = new StreamReader(stream))
                {
                    Body = reader.ReadToEnd();

                }

               

                // The body must read as a JSON integer, such as 1. A body that cannot become an
                // int makes DeserializeObject throw, and the method then returns 0.
                int Durum = Newtonsoft.Json.JsonConvert.DeserializeObject<int>(Body);

                return Durum;
            }
            catch (Exception hata)
            {
                // No connection is passed into this method, so the log write takes its connection
                // from a new dbHelper instead.
                dbHelper d = new dbHelper();
              
                Log.Yzdb(d.con(90), hata, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name, "");
                return 0;
            }
        }

        #endregion 
    }
}
