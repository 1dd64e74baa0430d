/*
 * Writes edited company settings to frFirma in a single UPDATE and returns the company Id on
 * success or 0 on failure.
 */
using Dapper;
using System;
using System.Data.SqlClient;
using System.Reflection;

namespace Lib
{
    public class SunucuEkle
    {

        public static int FirmaUpdate(System.Data.SqlClient.SqlConnection con, int FirmaId, string FirmaAdi, string KullaniciAdi, string Sifre, string AktarimGun, bool Aktarim, string Tel, bool Aktif, bool Guncelleme, bool InternetZorunlu)
        {
            try
            {
                string Sorgu = string.Format(@"UPDATE [frFirma]
                                   SET [FirmaAdi] = {0}
                                      ,[KullaniciAdi] = {1}
                                      ,[Sifre] = {2}
                                      ,[Aktarim] = {3}
                                      ,[AktarimGun] = {4}
                                      ,[Tel] = {5}
                                      ,[Aktif] = {6}
                                      ,[Guncelleme] = {7}
                                      ,[InternetZorunlu] = {8}
                                     WHERE Id = {9}", Format.Str(FirmaAdi), Format.Str(KullaniciAdi), Format.Str(Sifre), Format.Bit(Aktarim), "@AktarimGun", Format.Str(Tel), Format.Bit(Aktif), Format.Bit(Guncelleme), Format.Bit(InternetZorunlu), FirmaId);

                con.Execute(Sorgu, new { AktarimGun = AktarimGun });

                return FirmaId;
            }
            catch (Exception ex)
            {
                dbHelper db = new dbHelper();
                // The error is logged on a new connection from dbHelper, not on con.
                Log.Yzdb(db.con(90), ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return 0;
            }
        }


    }
}
