-- The database the library uses, in PostgreSQL (the SQL Server stand-in runs on it).
-- Names are unquoted, so PostgreSQL keeps them in lower case and matches them in any case.
-- Flags are integers (the SQL compares Aktif=1); an absent date is NULL.
-- Text is citext, so it compares without regard to case, as under SQL Server's usual Turkish
-- case-insensitive collation; the database's Turkish ICU locale sorts it.

CREATE EXTENSION IF NOT EXISTS citext;

CREATE TABLE frKullanici (Id serial CONSTRAINT PK_frKullanici PRIMARY KEY, Ad citext, Aktif int DEFAULT 1, PrimYuzde int DEFAULT 0,
  AcilisEkran citext, Tip int DEFAULT 0, Parola citext, Ver int DEFAULT 0);
CREATE TABLE frYetki (Id serial CONSTRAINT PK_frYetki PRIMARY KEY, Ad citext, KullaniciId int, Durum int DEFAULT 0);
CREATE TABLE frKategori (Id serial CONSTRAINT PK_frKategori PRIMARY KEY, Ad citext, SiraNo int DEFAULT 0, Aktif int DEFAULT 1);
CREATE TABLE frUrun (Id serial CONSTRAINT PK_frUrun PRIMARY KEY, Ad citext, Aktif int DEFAULT 1, KategoriId int DEFAULT 0,
  Dokunmatik int DEFAULT 0, Tartim int DEFAULT 0, AlisFiyat numeric(18,5) DEFAULT 0, SatisFiyat numeric(18,5) DEFAULT 0,
  SatisFiyat2 numeric(18,5) DEFAULT 0, Barkod citext, KdvOrani int DEFAULT 0, PluNo int DEFAULT 0, Minimal int DEFAULT 0,
  SiraNo int DEFAULT 0, YaziciId int DEFAULT 0, Qr int DEFAULT 0, Kod citext, Malzeme int DEFAULT 0, Aciklama citext,
  ResimId int DEFAULT 0, CariId int DEFAULT 0);
CREATE TABLE frUrunResim (Id serial CONSTRAINT PK_frUrunResim PRIMARY KEY, UrunId int, Resim bytea);
CREATE TABLE frUrunRecete (Id serial CONSTRAINT PK_frUrunRecete PRIMARY KEY, UrunId int, MalzemeId int, Miktar numeric(18,5) DEFAULT 0, Aktif int DEFAULT 1);
CREATE TABLE frIlave (Id serial CONSTRAINT PK_frIlave PRIMARY KEY, UrunId int, Ad citext, Fiyat numeric(18,5) DEFAULT 0, Aktif int DEFAULT 1);
CREATE TABLE frDepo (Id serial CONSTRAINT PK_frDepo PRIMARY KEY, Ad citext, Aktif int DEFAULT 1);
CREATE TABLE frStok (Id serial CONSTRAINT PK_frStok PRIMARY KEY, UrunId int, DepoId int, Stok numeric(18,5) DEFAULT 0);
CREATE TABLE frSalon (Id serial CONSTRAINT PK_frSalon PRIMARY KEY, Ad citext, SiraNo int DEFAULT 0, Aktif int DEFAULT 1);
CREATE TABLE frMasa (Id serial CONSTRAINT PK_frMasa PRIMARY KEY, Ad citext, SalonId int DEFAULT 0, SiraNo int DEFAULT 0,
  GeciciAd citext, Aktif int DEFAULT 1);
CREATE TABLE frYazici (Id serial CONSTRAINT PK_frYazici PRIMARY KEY, Ad citext, Yol citext, Aktif int DEFAULT 1);
CREATE TABLE frCari (Id serial CONSTRAINT PK_frCari PRIMARY KEY, Aktif int DEFAULT 1, Ad citext, Tip int DEFAULT 0,
  Telefon citext, Tel1 citext, Adres citext, Yetkili citext, VDaire citext, VNo citext,
  Il citext, Ilce citext);
CREATE TABLE frOdemeTipi (Id serial CONSTRAINT PK_frOdemeTipi PRIMARY KEY, Ad citext, Aktif int DEFAULT 1);
CREATE TABLE frFis (Id serial CONSTRAINT PK_frFis PRIMARY KEY, Aktif int DEFAULT 1, KullaniciId int DEFAULT 0, CariId int DEFAULT 0,
  Tip int DEFAULT 0, Aciklama citext, FaturaNo citext, AlinanPara numeric(18,5) DEFAULT 0, Tarih timestamp,
  KaynakId int DEFAULT 0, HedefId int DEFAULT 0, MasaId int DEFAULT 0, AcilisTarih timestamp, PaketciId int DEFAULT 0,
  Banka citext, SenetDurum citext, VadeTarihi timestamp, Yazarkasa int DEFAULT 0, SilinmeTarihi timestamp,
  SilinmeAciklama citext);
CREATE TABLE frFisDetay (Id serial CONSTRAINT PK_frFisDetay PRIMARY KEY, Aktif int DEFAULT 1, FisId int, Tarih timestamp, UrunId int,
  Fiyat numeric(18,5) DEFAULT 0, Miktar numeric(18,5) DEFAULT 0, CariId int DEFAULT 0, KdvYuzde int DEFAULT 0, Odendi int DEFAULT 0,
  OdendiTarih timestamp, YazdirildiMiktar numeric(18,5) DEFAULT 0, YazdirildiTarih timestamp, KullaniciId int DEFAULT 0,
  YazdirmaServisi int DEFAULT 0, Iskonto numeric(18,5) DEFAULT 0, Aciklama citext, SaticiId int DEFAULT 0, Ikram int DEFAULT 0,
  KaydedildiMiktar numeric(18,5) DEFAULT 0);
CREATE TABLE frFisDetayIlave (Id serial CONSTRAINT PK_frFisDetayIlave PRIMARY KEY, FisId int, FisDetayId int, IlaveId int,
  Fiyat numeric(18,5) DEFAULT 0, Aktif int DEFAULT 1);
CREATE TABLE frFisDetayRecete (Id serial CONSTRAINT PK_frFisDetayRecete PRIMARY KEY, FisId int, FisDetayId int, MalzemeId int,
  Miktar numeric(18,5) DEFAULT 0, Aktif int DEFAULT 1);
CREATE TABLE frFisDetayHareket (Id serial CONSTRAINT PK_frFisDetayHareket PRIMARY KEY, FisDetayId int, Tarih timestamp,
  EskiMiktar numeric(18,5) DEFAULT 0, YeniMiktar numeric(18,5) DEFAULT 0, Kaydedildi int DEFAULT 0, Yazdirildi int DEFAULT 0, Bilgi citext);
CREATE TABLE frOdeme (Id serial CONSTRAINT PK_frOdeme PRIMARY KEY, Aktif int DEFAULT 1, FisId int, FisDetayId int DEFAULT 0,
  Tutar numeric(18,5) DEFAULT 0, CariId int DEFAULT 0, Tarih timestamp, OdemeTipiId int DEFAULT 0);
CREATE TABLE frBilgi (Id serial CONSTRAINT PK_frBilgi PRIMARY KEY, SonVtIslem timestamp);
CREATE TABLE frTabloLog (Id serial CONSTRAINT PK_frTabloLog PRIMARY KEY, Tablo citext, Sutun citext, BirimId int,
  EskiDeger citext, YeniDeger citext, Tarih timestamp, LocalIp citext, PcAdi citext, KullaniciId int);
CREATE TABLE frLog (Id serial CONSTRAINT PK_frLog PRIMARY KEY, Detay citext, Form citext, Tarih timestamp, Kullanici int,
  Islem citext, Exc citext, LocalIp citext, Gon int DEFAULT 0);
CREATE TABLE frSatisLog (Id serial CONSTRAINT PK_frSatisLog PRIMARY KEY, KullaniciId int, UrunId int, Tarih timestamp,
  Aciklama citext, EskiMiktar numeric(18,5) DEFAULT 0, YeniMiktar numeric(18,5) DEFAULT 0);
CREATE TABLE frCallerIdLog (Id serial CONSTRAINT PK_frCallerIdLog PRIMARY KEY, Tarih timestamp, CariId int DEFAULT 0, Telefon citext);
CREATE TABLE frMgDegerlendir (Id serial CONSTRAINT PK_frMgDegerlendir PRIMARY KEY, Tarih timestamp, Isim citext, Aciklama citext);
CREATE TABLE frGorev (Id serial CONSTRAINT PK_frGorev PRIMARY KEY, FirmaId int, Ad citext, Tarih timestamp);
CREATE TABLE frFirma (Id serial CONSTRAINT PK_frFirma PRIMARY KEY, Kullanildi int DEFAULT 0, Aktif int DEFAULT 1, Aktarim int DEFAULT 0,
  Silindi int DEFAULT 0, Anahtar citext, FirmaAdi citext, KullaniciAdi citext, Sifre citext,
  AktarimGun int DEFAULT 0, AktarimAraligiDakika int DEFAULT 30, Tel citext, Guncelleme int DEFAULT 0,
  InternetZorunlu int DEFAULT 0, MgId int DEFAULT 0, YedekAl int DEFAULT 0, OtoYedekAl int DEFAULT 0);

-- Stock of a product in a depot from the active receipt lines, by the same rule that
-- Ekle.StokHesapla keeps in frStok: purchases, production and returns (2, 3, 7) add; sales, invoices
-- out, return invoices, table and package sales (1, 4, 14, 16, 17) take away; a count (8) sets the
-- stock; a transfer (11) leaves the source depot and arrives at the target; a held receipt (9)
-- moves nothing.
CREATE FUNCTION fnc_Stok(p_UrunId int, p_DepoId int) RETURNS numeric AS $$
DECLARE
  stok numeric := 0;
  r record;
BEGIN
  FOR r IN SELECT f.Tip, f.KaynakId, f.HedefId, d.Miktar FROM frFisDetay d JOIN frFis f ON f.Id = d.FisId
           WHERE d.Aktif = 1 AND f.Aktif = 1 AND d.UrunId = p_UrunId AND (f.KaynakId = p_DepoId OR f.HedefId = p_DepoId)
           ORDER BY d.Id LOOP
    IF r.Tip = 8 AND r.KaynakId = p_DepoId THEN stok := r.Miktar;
    ELSIF r.Tip = 11 THEN
      IF r.KaynakId = p_DepoId THEN stok := stok - r.Miktar; END IF;
      IF r.HedefId = p_DepoId THEN stok := stok + r.Miktar; END IF;
    ELSIF r.KaynakId = p_DepoId THEN
      IF r.Tip IN (2, 3, 7) THEN stok := stok + r.Miktar;
      ELSIF r.Tip IN (1, 4, 14, 16, 17) THEN stok := stok - r.Miktar;
      ELSIF r.Tip <> 9 THEN stok := stok + r.Miktar;
      END IF;
    END IF;
  END LOOP;
  RETURN stok;
END $$ LANGUAGE plpgsql;

-- The cash rows of a period: each active payment with its receipt.
CREATE FUNCTION sp_ListKasa(BasTarih timestamp, BitTarih timestamp)
RETURNS TABLE (Id int, FisId int, Tarih timestamp, Tip int, Tutar numeric, CariId int, CariAd citext, Aciklama citext) AS $$
  SELECT o.Id, o.FisId, o.Tarih, f.Tip, o.Tutar, o.CariId, c.Ad, f.Aciklama
  FROM frOdeme o JOIN frFis f ON f.Id = o.FisId LEFT JOIN frCari c ON c.Id = o.CariId
  WHERE o.Aktif = 1 AND f.Aktif = 1 AND o.Tarih >= BasTarih AND o.Tarih <= BitTarih
  ORDER BY o.Tarih
$$ LANGUAGE sql;

-- The tasks of a firm.
CREATE FUNCTION sp_ListGorev(FirmaId int) RETURNS SETOF frGorev AS $$
  SELECT * FROM frGorev g WHERE g.FirmaId = sp_ListGorev.FirmaId ORDER BY g.Id
$$ LANGUAGE sql;

-- Removes a product that no receipt line uses and answers 1; a product in use is left and
-- answers 0, as does an id that is no product.
CREATE FUNCTION sp_SilUrun(Id int) RETURNS int AS $$
BEGIN
  IF NOT EXISTS (SELECT 1 FROM frUrun u WHERE u.Id = sp_SilUrun.Id) THEN RETURN 0; END IF;
  IF EXISTS (SELECT 1 FROM frFisDetay d WHERE d.UrunId = sp_SilUrun.Id) THEN RETURN 0; END IF;
  DELETE FROM frUrunRecete r WHERE r.UrunId = sp_SilUrun.Id;
  DELETE FROM frIlave i WHERE i.UrunId = sp_SilUrun.Id;
  DELETE FROM frUrunResim s WHERE s.UrunId = sp_SilUrun.Id;
  DELETE FROM frStok s WHERE s.UrunId = sp_SilUrun.Id;
  DELETE FROM frUrun u WHERE u.Id = sp_SilUrun.Id;
  RETURN 1;
END $$ LANGUAGE plpgsql;
