/*
 * Holds one process-wide set of boolean permission flags and loads them from a user's frYetki
 * rows. Each flag reads the Durum of one row whose Ad matches a fixed name exactly. YetkiCek
 * completes only when each of the 25 names has a row for the user. Toparla finds the names that
 * lack one and passes each to Ekle.Yetki with a default Durum.
 */
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Data.SqlClient;

namespace Lib
{
    public static class Yetki
    {
        /// <summary>
        /// The flags are static, so every caller in the process sees one shared value. Each starts
        /// false until YetkiCek assigns it, and a later YetkiCek call for another user overwrites
        /// them.
        /// </summary>
        public static bool FiyatDegistirme
        {
            get;set;
        }

		public static bool FisSil
		{
			get; set;
		}
		/// <summary>
		/// Read from the row "Satış Sayfası Fiş Sil", which is separate from the "Fiş Sil" row
		/// behind FisSil.
		/// </summary>
		public static bool SatisFisSil
		{
			get; set;
		}
		public static bool Iskonto
		{
			get; set;
		}

		public static bool UrunYonetimi
		{
			get; set;
		}

		/// <summary>
		/// Read from the row named "Ayarlara Giriş".
		/// </summary>
		public static bool Ayarlar
		{
			get; set;
		}

		public static bool ZRaporu
		{
			get; set;
		}

		public static bool KullaniciIslemleri
		{
			get; set;
		}

		/// <summary>
		/// Read from the row named "Satış Logları".
		/// </summary>
		public static bool SatisLog
		{
			get; set;
		}

		public static bool Menu
		{
			get; set;
		}

		/// <summary>
		/// Read from the row named "İade Alımı".
		/// </summary>
		public static bool Iade
		{
			get; set;
		}

		public static bool FaturaIslemleri
		{
			get; set;
		}

		public static bool FaturaGuncelle
		{
			get; set;
		}

		public static bool FaturaSil
		{
			get; set;
		}

		public static bool UretimIslemleri
		{
			get; set;
		}

		public static bool SayimIslemleri
		{
			get; set;
		}
		public static bool DepoIslemleri
		{
			get; set;
		}
		/// <summary>
		/// Read from the row "Masa Tasi", spelled without Turkish letters; both YetkiCek and
		/// Toparla must keep that exact spelling.
		/// </summary>
		public static bool MasaTasi
		{
			get; set;
		}
		public static bool SatisEkraniMiktarDusur
		{
			get; set;
		}
		public static bool Ikram
		{
			get; set;
		}
		/// <summary>
		/// Read from the row named "Satış Fişleri Giriş".
		/// </summary>
		public static bool SatisFisleri
		{
			get; set;
		}
		public static bool UrunSatislari
		{
			get; set;
		}
		/// <summary>
		/// The three payment flags are the only ones here written as single-line properties.
		/// Toparla gives each of their rows a default Durum of true.
		/// </summary>
		public static bool OdemeAlNakit{ get; set; }
		public static bool OdemeAlKart{ get; set; }
		/// <summary>
		/// Read from the row "Ödeme Al Parcalı", not from a name containing "Hesap".
		/// </summary>
		public static bool OdemeAlHesap{ get; set; }
		/// <summary>
		/// Returns true only after all 25 flags are assigned. A query error or a missing name is
		/// logged and gives false. Flags assigned before the failing line keep their new values,
		/// and later ones keep their old ones. For example, if the "Menü" row is missing, the eight
		/// flags above Menu change while Menu and everything after it stay as they were.
		/// </summary>
		public static bool YetkiCek(SqlConnection con, int kullaniciId)
        {
            try
            {
                // The query is parameterized and has no ORDER BY, so the row order it returns is
                // not fixed.
                string q = "select * from frYetki where KullaniciId = @KullaniciId";

                List<frYetki> yetkiler = con.Query<frYetki>(q, new { KullaniciId = kullaniciId }).ToList();

                // FirstOrDefault gives null when no row has this name, and reading Durum on null
                // throws, which sends control to the catch block. If several rows share a name,
                // the first in the unordered result wins.
                FiyatDegistirme = yetkiler.Where(u => u.Ad == "Fiyat Değiştirme").FirstOrDefault().Durum;
                FisSil = yetkiler.Where(u => u.Ad == "Fiş Sil").FirstOrDefault().Durum;
                // The == comparison is ordinal and case-sensitive, so the capital dotted "İ" must
                // match exactly; "Iskonto" would not be found.
                Iskonto = yetkiler.Where(u => u.Ad == "İskonto").FirstOrDefault().Durum;
				UrunYonetimi = yetkiler.Where(u => u.Ad == "Ürün Yönetimi").FirstOrDefault().Durum;
				Ayarlar = yetkiler.Where(u => u.Ad == "Ayarlara Giriş").FirstOrDefault().Durum;
				ZRaporu = yetkiler.Where(u => u.Ad == "Z Raporu").FirstOrDefault().Durum;
				KullaniciIslemleri = yetkiler.Where(u => u.Ad == "Kullanıcı İşlemleri").FirstOrDefault().Durum;
				SatisLog = yetkiler.Where(u => u.Ad == "Satış Logları").FirstOrDefault().Durum;
				Menu = yetkiler.Where(u => u.Ad == "Menü").FirstOrDefault().Durum;
				Iade = yetkiler.Where(u => u.Ad == "İade Alımı").FirstOrDefault().Durum;
				FaturaIslemleri = yetkiler.Where(u => u.Ad == "Fatura İşlemleri").FirstOrDefault().Durum;
				FaturaGuncelle = yetkiler.Where(u => u.Ad == "Fatura Güncelle").FirstOrDefault().Durum;
				FaturaSil = yetkiler.Where(u => u.Ad == "Fatura Sil").FirstOrDefault().Durum;
				UretimIslemleri = yetkiler.Where(u => u.Ad == "Üretim İşlemleri").FirstOrDefault().Durum;
				SayimIslemleri = yetkiler.Where(u => u.Ad == "Sayım İşlemleri").FirstOrDefault().Durum;
				DepoIslemleri = yetkiler.Where(u => u.Ad == "Depo İşlemleri").FirstOrDefault().Durum;
				SatisFisSil = yetkiler.Where(u => u.Ad == "Satış Sayfası Fiş Sil").FirstOrDefault().Durum;
				MasaTasi = yetkiler.Where(u => u.Ad == "Masa Tasi").FirstOrDefault().Durum;
				SatisEkraniMiktarDusur = yetkiler.Where(u => u.Ad == "Satış Ekranı Miktar Düşür").FirstOrDefault().Durum;
				Ikram = yetkiler.Where(u => u.Ad == "Ikram").FirstOrDefault().Durum;
				SatisFisleri = yetkiler.Where(u => u.Ad == "Satış Fişleri Giriş").FirstOrDefault().Durum;
				UrunSatislari = yetkiler.Where(u => u.Ad == "Ürün Satışları").FirstOrDefault().Durum;
				// The predicate form of FirstOrDefault gives the same result as the
				// Where(...).FirstOrDefault() calls above.
				OdemeAlNakit = yetkiler.FirstOrDefault(x => x.Ad == "Ödeme Al Nakit").Durum;
				OdemeAlKart = yetkiler.FirstOrDefault(x => x.Ad == "Ödeme Al Kart").Durum;
				OdemeAlHesap = yetkiler.FirstOrDefault(x => x.Ad == "Ödeme Al Parcalı").Durum;
				return true;

            }
            catch (Exception ex)
            {
                // The class and method names for the log come from reflection, which gives "Yetki"
                // and "YetkiCek". Callers learn of the failure only through the false return.
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                return false;
            }
        }
        /// <summary>
        /// Returns the rows as queried before any Ekle.Yetki call, so names handed on during this
        /// call are not in the result. A user with no rows gets an empty list back while all 25
        /// names go to Ekle.Yetki. On an exception it logs and returns an empty list, and
        /// Ekle.Yetki calls already made are not undone here.
        /// </summary>
        public static List<frYetki> Toparla(SqlConnection con, int kullaniciId)
        {
            try
            {
                string q = "select * from frYetki where KullaniciId = @KullaniciId";

                List<frYetki> yetkiler = con.Query<frYetki>(q, new { KullaniciId = kullaniciId }).ToList();
                // One frYetki object is reused for every Ekle.Yetki call. Id and KullaniciId are
                // set once, and each block rewrites Ad and Durum just before its call, so a new
                // block must set both.
                frYetki yetki = new frYetki();
                yetki.Id = 0;
                yetki.KullaniciId = kullaniciId;
                // Overwritten in every block, so this value never reaches Ekle.Yetki by itself.
                yetki.Durum = false;

                #region Fiyat Değiştirme
                // Each block checks the list fetched above, not the database. Adding a permission
                // needs a matching block here, a property, and an assignment in YetkiCek that all
                // use the same name.
                var mevcut = yetkiler.Where(u => u.Ad == "Fiyat Değiştirme").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Fiyat Değiştirme";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Fiş Sil
                mevcut = yetkiler.Where(u => u.Ad == "Fiş Sil").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Fiş Sil";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region İskonto Verme
                mevcut = yetkiler.Where(u => u.Ad == "İskonto").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "İskonto";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Ürün Yönetimi
                mevcut = yetkiler.Where(u => u.Ad == "Ürün Yönetimi").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Ürün Yönetimi";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Ayarlara Giriş
                mevcut = yetkiler.Where(u => u.Ad == "Ayarlara Giriş").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Ayarlara Giriş";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Z Raporu
                mevcut = yetkiler.Where(u => u.Ad == "Z Raporu").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Z Raporu";
                    // Z Raporu is one of five names that default to true. The others are "Satış
                    // Fişleri Giriş" and the three payment names; the remaining 20 default to
                    // false.
                    yetki.Durum = true;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Satış Fişleri Giriş
                mevcut = yetkiler.Where(u => u.Ad == "Satış Fişleri Giriş").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Satış Fişleri Giriş";
                    // Defaults to true, unlike most names here.
                    yetki.Durum = true;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Ürün Satışları
                mevcut = yetkiler.Where(u => u.Ad == "Ürün Satışları").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Ürün Satışları";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Kullanıcı İşlemleri
                mevcut = yetkiler.Where(u => u.Ad == "Kullanıcı İşlemleri").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Kullanıcı İşlemleri";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Satış Logları
                mevcut = yetkiler.Where(u => u.Ad == "Satış Logları").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Satış Logları";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Menu
                mevcut = yetkiler.Where(u => u.Ad == "Menü").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Menü";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Iade
                mevcut = yetkiler.Where(u => u.Ad == "İade Alımı").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "İade Alımı";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Fatura Islemleri
                mevcut = yetkiler.Where(u => u.Ad == "Fatura İşlemleri").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Fatura İşlemleri";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Fatura Guncelle
                mevcut = yetkiler.Where(u => u.Ad == "Fatura Güncelle").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Fatura Güncelle";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Fatura Sil
                mevcut = yetkiler.Where(u => u.Ad == "Fatura Sil").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Fatura Sil";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Uretim
                mevcut = yetkiler.Where(u => u.Ad == "Üretim İşlemleri").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Üretim İşlemleri";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Sayim
                mevcut = yetkiler.Where(u => u.Ad == "Sayım İşlemleri").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Sayım İşlemleri";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
                #endregion
                #region Depo
                mevcut = yetkiler.Where(u => u.Ad == "Depo İşlemleri").FirstOrDefault();
                if (mevcut == null)
                {
                    yetki.Ad = "Depo İşlemleri";
                    yetki.Durum = false;
                    Ekle.Yetki(con, yetki);
                }
				#endregion
				#region Satış Sayfası Fiş Sil
				mevcut = yetkiler.Where(u => u.Ad == "Satış Sayfası Fiş Sil").FirstOrDefault();
				if (mevcut == null)
				{
					yetki.Ad = "Satış Sayfası Fiş Sil";
					yetki.Durum = false;
					Ekle.Yetki(con, yetki);
				}
				#endregion
				#region Masa Taşı
				// Must match the "Masa Tasi" lookup in YetkiCek character for character.
				mevcut = yetkiler.Where(u => u.Ad == "Masa Tasi").FirstOrDefault();
				if (mevcut == null)
				{
					yetki.Ad = "Masa Tasi";
					yetki.Durum = false;
					Ekle.Yetki(con, yetki);
				}
				#endregion
				#region Satış Ekranı Miktar Düşür
				mevcut = yetkiler.Where(u => u.Ad == "Satış Ekranı Miktar Düşür").FirstOrDefault();
				if (mevcut == null)
				{
					yetki.Ad = "Satış Ekranı Miktar Düşür";
					yetki.Durum = false;
					Ekle.Yetki(con, yetki);
				}
				#endregion
				#region Ikram
				mevcut = yetkiler.Where(u => u.Ad == "Ikram").FirstOrDefault();
				if (mevcut == null)
				{
					yetki.Ad = "Ikram";
					yetki.Durum = false;
					Ekle.Yetki(con, yetki);
				}
				#endregion
				#region Nakit 
				// The three payment names default to true, so a user who gets a new row for them
				// through this call starts with payment allowed.
				mevcut = yetkiler.FirstOrDefault(x=>x.Ad=="Ödeme Al Nakit");
				if (mevcut == null)
				{
					yetki.Ad = "Ödeme Al Nakit";
					yetki.Durum = true;
					Ekle.Yetki(con, yetki);
				}
				#endregion
				#region Kart 
				mevcut = yetkiler.FirstOrDefault(x=>x.Ad=="Ödeme Al Kart");
				if (mevcut == null)
				{
					yetki.Ad = "Ödeme Al Kart";
					yetki.Durum = true;
					Ekle.Yetki(con, yetki);
				}
				#endregion
				#region Hesap 
				// This row feeds OdemeAlHesap in YetkiCek.
				mevcut = yetkiler.FirstOrDefault(x=>x.Ad=="Ödeme Al Parcalı");
				if (mevcut == null)
				{
					yetki.Ad = "Ödeme Al Parcalı";
					yetki.Durum = true;
					Ekle.Yetki(con, yetki);
				}
				#endregion
				// This is the pre-insert query result; rows added through Ekle.Yetki above appear
				// only after a new query.
				return yetkiler;

            }
            catch (Exception ex)
            {
                // Logged the same way as in YetkiCek, with the method name "Toparla".
                Log.Yzdb(con, ex, MethodBase.GetCurrentMethod().DeclaringType.Name, MethodBase.GetCurrentMethod().Name);
                // An empty list here cannot be told apart from a user with no rows.
                return new List<frYetki>();
            }
        }
    }
}
