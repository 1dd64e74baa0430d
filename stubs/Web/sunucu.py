#!/usr/bin/env python3
"""Local stand-in for the web services the library calls by fixed names, which stubs/Web/kur.sh
points at this machine: the vendor's server (firm records, versions, codes, the day's transfer),
the licence server (always refuses), the backup upload, the QR menu, the internet time and
address services, the WhatsApp sending service, and plain sign-in stand-ins for the e-invoice
service and the delivery platform (with its order endpoint). It also plays the payment terminal
on its own port. Each endpoint works on the small store below: what one call stores, a later call
reads back. Paths under /_standin/ let a test or a person add records and read what arrived;
a record {"Yol": path} under /_standin/ariza makes the next call of that path fail with 503, or,
with "Bekle": seconds, answer that much later, as a server that is down or a terminal that waits.
"""
import base64
import email.parser
import email.policy
import hashlib
import json
import os
import secrets
import socketserver
import ssl
import sys
import threading
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlparse

KILIT = threading.Lock()
DEPO = {"firma": [], "paket": [], "sorgu": [], "aktarim": [], "yedek": [], "menu": [], "whatsapp": [],
        "efatura": {}, "maxijet": [], "pavo": [], "ariza": []}
JETON = {}
PAVO_SERI = os.environ.get("PAVO_SERI", "PAV0000001")
YEDEK_KLASOR = os.environ.get("YEDEK_KLASOR", "/tmp/pos-web/yedek")


def ekle(tur, kayit):
    with KILIT:
        DEPO[tur].append(kayit)
        return len(DEPO[tur])


def firma_bul(alan, deger):
    with KILIT:
        for f in DEPO["firma"]:
            if str(f.get(alan)) == str(deger):
                return f
    return None


def cok_parcali(tur, govde):
    """Fields and files of a multipart/form-data body."""
    ileti = email.parser.BytesParser(policy=email.policy.default).parsebytes(
        b"Content-Type: " + tur.encode() + b"\r\n\r\n" + govde)
    alanlar, dosyalar = {}, {}
    for parca in ileti.iter_parts():
        ad = parca.get_param("name", header="content-disposition")
        if parca.get_filename():
            dosyalar[ad] = (parca.get_filename(), parca.get_payload(decode=True))
        else:
            alanlar[ad] = parca.get_payload(decode=True).decode("utf-8")
    return alanlar, dosyalar


class Isleyici(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, bicim, *args):
        sys.stderr.write("%s %s\n" % (self.headers.get("Host"), bicim % args))

    def cevap(self, durum, govde, tur="application/json; charset=utf-8"):
        if not isinstance(govde, (bytes, str)):
            govde = json.dumps(govde, ensure_ascii=False)
        if isinstance(govde, str):
            govde = govde.encode("utf-8")
        self.send_response(durum)
        self.send_header("Content-Type", tur)
        self.send_header("Content-Length", str(len(govde)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(govde)

    def govde(self):
        n = int(self.headers.get("Content-Length") or 0)
        return self.rfile.read(n) if n else b""

    def json_govde(self):
        try:
            return json.loads(self.govde().decode("utf-8-sig") or "null")
        except ValueError:
            return None

    def do_HEAD(self):
        self.do_GET()

    def do_GET(self):
        self.yonlendir()

    def do_POST(self):
        self.yonlendir()

    def yonlendir(self):
        url = urlparse(self.path)
        q = {k: v[0] for k, v in parse_qs(url.query).items()}
        host = (self.headers.get("Host") or "").split(":")[0]
        yol = url.path
        if yol.startswith("/_standin/"):
            return self.standin(yol[10:], q)
        with KILIT:
            ariza = next((a for a in DEPO["ariza"] if a.get("Yol") == yol), None)
            if ariza:
                DEPO["ariza"].remove(ariza)
        if ariza and ariza.get("Bekle"):
            time.sleep(ariza["Bekle"])
        elif ariza:
            self.govde()  # read, so the connection's next request starts clean
            return self.cevap(503, {"Status": False, "Message": "Hizmet kullanılamıyor"})
        if host == "icanhazip.com":
            return self.cevap(200, self.client_address[0] + "\n", "text/plain")
        if host in ("www.google.com", "www.microsoft.com"):
            return self.cevap(200, "<html></html>", "text/html")
        if host == "api.velrozo.example":
            return self.satici(yol, q)
        if host == "api.vendor.example" and yol == "/Api/LisansVer":
            return self.cevap(200, "0")
        if host == "api.yedeksunucu.example" and yol == "/Api/DataAl":
            return self.yedek()
        if host == "api.qrmenu.example":
            return self.qrmenu(yol, q)
        if host == "api.wamessage.app" and yol == "/whatsapp/sendmessage/multi":
            return self.whatsapp()
        if host == "econnecttest.hizliteknoloji.com.tr":
            return self.efatura(yol)
        if host == "api.uat.maxijett.com":
            return self.maxijet(yol)
        if yol in ("/Pairing", "/CompleteSale"):
            return self.pavo(yol)
        self.cevap(404, {"Message": "Bulunamadı"})

    def standin(self, ne, q):
        if self.command == "POST":
            kayit = self.json_govde()
            ekle(ne, kayit)
            return self.cevap(200, kayit)
        with KILIT:
            return self.cevap(200, DEPO.get(ne, []))

    # The vendor's server
    def satici(self, yol, q):
        if yol == "/Api/BilgiFirma":
            return self.cevap(200, firma_bul("Id", q.get("Id")))
        if yol == "/Api/BirgiFirmaMd5":
            return self.cevap(200, firma_bul("Md5", q.get("Md5")))
        if yol == "/Api/BilgiFirmaAnahtar":
            return self.cevap(200, firma_bul("Anahtar", q.get("Anahtar")))
        if yol == "/Api/GetVersiyon":
            f = firma_bul("Id", q.get("FirmaId"))
            if f is None or "Versiyon" not in f:
                return self.cevap(200, {"Status": False, "Message": "Firma bulunamadı"})
            return self.cevap(200, {"Status": True, "Message": str(f["Versiyon"])})
        if yol == "/Api/Sorgu":
            ekle("sorgu", {"Kod": q.get("Kod"), "Zaman": time.time()})
            return self.cevap(200, "true")
        if yol == "/Api/Aktarim":
            model = self.json_govde()
            if not isinstance(model, dict) or firma_bul("Id", model.get("FirmaId")) is None:
                return self.cevap(400, {"Status": False, "Message": "Firma bulunamadı"})
            n = ekle("aktarim", model)
            return self.cevap(200, {"Status": True, "Message": "Aktarım alındı: %d" % n})
        self.cevap(404, {"Status": False, "Message": "Bulunamadı"})

    def yedek(self):
        alanlar, dosyalar = cok_parcali(self.headers.get("Content-Type", ""), self.govde())
        if not dosyalar or not alanlar.get("FirmaId"):
            return self.cevap(400, "Dosya veya firma yok", "text/plain; charset=utf-8")
        ad, icerik = next(iter(dosyalar.values()))
        klasor = os.path.join(YEDEK_KLASOR, alanlar["FirmaId"])
        os.makedirs(klasor, exist_ok=True)
        with open(os.path.join(klasor, os.path.basename(ad)), "wb") as f:
            f.write(icerik)
        ekle("yedek", {"FirmaId": alanlar["FirmaId"], "Dosya": ad, "Boyut": len(icerik),
                       "Sha1": hashlib.sha1(icerik).hexdigest()})
        self.cevap(200, "Yedek alındı: " + ad, "text/plain; charset=utf-8")

    def qrmenu(self, yol, q):
        if yol == "/api/MenuGuncelleBsr":
            model = self.json_govde() or {}
            ekle("menu", model)
            kategoriler = model.get("ListeKategori") or []
            urun = sum(len(k.get("ListeUrun") or []) for k in kategoriler)
            return self.cevap(200, "Menü güncellendi: %d kategori, %d ürün, %d masa"
                              % (len(kategoriler), urun, len(model.get("ListeMasa") or [])), "text/plain; charset=utf-8")
        if yol == "/api/MgCekPaketBekleyen":
            with KILIT:
                return self.cevap(200, [p for p in DEPO["paket"] if str(p.get("FirmaId")) == q.get("FirmaId")])
        self.cevap(404, "Bulunamadı", "text/plain")

    def whatsapp(self):
        alanlar, _ = cok_parcali(self.headers.get("Content-Type", ""), self.govde())
        numara, mesaj = alanlar.get("contacts", ""), alanlar.get("message", "")
        if not self.headers.get("Authorization", "").startswith("Bearer ") or not alanlar.get("reg_id"):
            return self.cevap(401, {"status": "error", "message": "Unauthorized"})
        if not (numara.startswith("+90") and numara[3:].isdigit() and len(numara) == 13) or not mesaj:
            return self.cevap(422, {"status": "error", "message": "Invalid contact or empty message"})
        n = ekle("whatsapp", {"contacts": numara, "message": mesaj, "send_speed": alanlar.get("send_speed")})
        self.cevap(200, {"status": "success", "message": "Message queued", "data": {"id": n, "contacts": numara}})

    # The e-invoice service's sign-in: a plain stand-in
    def efatura(self, yol):
        istek = self.json_govde() or {}
        if yol == "/HizliApi/RestApi/UtilEncrypt":
            if not istek.get("username") or not istek.get("password"):
                return self.cevap(400, {"Message": "Eksik bilgi"})
            sifreli = {k: base64.b64encode(hashlib.sha256((istek.get("secretKey", "") + istek[k]).encode()).digest()).decode()
                       for k in ("username", "password")}
            with KILIT:
                DEPO["efatura"][sifreli["username"]] = sifreli["password"]
            return self.cevap(200, sifreli)
        if yol == "/HizliApi/RestApi/Login":
            with KILIT:
                dogru = DEPO["efatura"].get(istek.get("username")) == istek.get("password")
            if not dogru:
                return self.cevap(401, {"Message": "Kullanıcı adı veya şifre hatalı"})
            jeton = secrets.token_hex(16)
            JETON[jeton] = "efatura"
            return self.cevap(200, [{"Token": jeton}])
        self.cevap(404, {"Message": "Bulunamadı"})

    # The delivery platform: a plain sign-in stand-in and the order endpoint
    def maxijet(self, yol):
        istek = self.json_govde() or {}
        if yol == "/u/login-external":
            if not istek.get("externalUserKey") or not istek.get("password"):
                return self.cevap(401, {"message": "Giriş başarısız"})
            jeton = secrets.token_hex(16)
            JETON[jeton] = istek.get("storeId")
            return self.cevap(200, {"token": jeton, "clusterUrl": "https://api.uat.maxijett.com"})
        if yol == "/o/orders/external":
            jeton = self.headers.get("Authorization", "")[7:]
            if jeton not in JETON:
                return self.cevap(401, {"message": "Yetkisiz"})
            if istek.get("paymentType") not in ("CASH", "CREDIT_CARD") or not istek.get("customerFirstName"):
                return self.cevap(400, {"message": "Eksik sipariş bilgisi"})
            n = ekle("maxijet", istek)
            return self.cevap(200, {"message": "Sipariş alındı: %d" % n, "id": n})
        self.cevap(404, {"message": "Bulunamadı"})

    # The payment terminal
    def pavo(self, yol):
        # The reply names a sale line's tax group by a number: the rate in its code (KDV20 -> 20).
        def vergi_grubu(kod):
            return int("".join(c for c in (kod or "") if c.isdigit()) or 0)

        istek = self.json_govde() or {}
        seri = (istek.get("TransactionHandle") or {}).get("SerialNumber")
        if seri != PAVO_SERI:
            return self.cevap(200, {"HasError": True, "ErrorCode": 5, "Message": "Seri numarası eşleşmedi: %s" % seri})
        if yol == "/Pairing":
            return self.cevap(200, {"HasError": False, "ErrorCode": 0, "Message": "Eşleşme başarılı",
                                    "TransactionHandle": istek["TransactionHandle"]})
        satis = istek.get("Sale") or {}
        n = ekle("pavo", istek)
        kalemler = [{"Id": i + 1, "Name": k.get("Name"), "ItemQuantity": k.get("ItemQuantity"),
                     "UnitPriceAmount": k.get("UnitPriceAmount"), "TotalPriceAmount": k.get("TotalPriceAmount"),
                     "TaxGroupId": vergi_grubu(k.get("TaxGroupCode"))} for i, k in enumerate(satis.get("AddedSaleItems") or [])]
        odemeler = [{"Id": i + 1, "PaymentMediatorId": o.get("Mediator"), "PaymentAmount": o.get("Amount"),
                     "CurrencyCode": o.get("CurrencyCode")} for i, o in enumerate(satis.get("PaymentInformations") or [])]
        etki = satis.get("PriceEffect")
        self.cevap(200, {"HasError": False, "ErrorCode": None, "Message": None,
                         "TransactionHandle": istek.get("TransactionHandle"),
                         "Data": {"Id": n, "SaleNumber": "S%06d" % n, "OrderNo": satis.get("OrderNo"),
                                  "GrossPrice": satis.get("GrossPrice"), "TotalPrice": satis.get("TotalPrice"),
                                  "TerminalSerialNo": seri, "AddedSaleItems": kalemler,
                                  "AddedPriceEffects": [etki] if etki else [], "AddedPayments": odemeler,
                                  "FinancialDocuments": [{"Id": n, "InvoiceNo": "PAV%08d" % n, "DocumentNo": str(n),
                                                          "Type": {"Id": 1, "Name": "e-Arşiv", "Cancellable": True}}]}})


class Gunduz(socketserver.BaseRequestHandler):
    """The daytime service (port 13) in the NIST format."""

    def handle(self):
        t = time.gmtime()
        mjd = int(time.time() // 86400) + 40587
        satir = "\n%05d %s 00 0 0   0.0 UTC(NIST) * \n" % (mjd, time.strftime("%y-%m-%d %H:%M:%S", t))
        self.request.sendall(satir.encode("ascii"))


def baslat(sunucu):
    threading.Thread(target=sunucu.serve_forever, daemon=True).start()


if __name__ == "__main__":
    sertifika = os.environ.get("WEB_SERTIFIKA", "/etc/pos-standin")
    ThreadingHTTPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    guvenli = ThreadingHTTPServer(("127.0.0.1", 443), Isleyici)
    baglam = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    baglam.load_cert_chain(os.path.join(sertifika, "sunucu.crt"), os.path.join(sertifika, "sunucu.key"))
    guvenli.socket = baglam.wrap_socket(guvenli.socket, server_side=True)
    baslat(guvenli)
    baslat(ThreadingHTTPServer(("127.0.0.1", 80), Isleyici))
    baslat(ThreadingHTTPServer(("127.0.0.1", int(os.environ.get("PAVO_PORT", "8089"))), Isleyici))
    baslat(socketserver.ThreadingTCPServer(("127.0.0.1", 13), Gunduz))
    print("web stand-in ready", flush=True)
    threading.Event().wait()
