#!/bin/bash
# Part of the web stand-in: points every name the library calls at this machine in /etc/hosts,
# makes a local certificate authority and a certificate for those names, has the system and Mono
# trust it (Debian's ca-certificates-mono syncs Mono's store), and starts sunucu.py in the
# background on ports 443, 80, 13 and the payment terminal's port (PAVO_PORT, default 8089).
set -e
cd "$(dirname "$0")"
ADLAR="api.velrozo.example api.vendor.example api.yedeksunucu.example api.qrmenu.example www.google.com
  www.microsoft.com icanhazip.com time.nist.gov econnecttest.hizliteknoloji.com.tr api.uat.maxijett.com api.wamessage.app"
for ad in $ADLAR; do
  grep -q "[[:space:]]$ad\$" /etc/hosts || echo "127.0.0.1 $ad" >> /etc/hosts
done
# The authority is made once a machine, so every clone on it shares what the stores trust.
S=/etc/pos-standin
mkdir -p $S
if [ ! -f $S/sunucu.crt ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -keyout $S/ca.key -out $S/ca.crt -days 3650 -subj "/CN=POS stand-in CA" 2>/dev/null
  openssl req -newkey rsa:2048 -nodes -keyout $S/sunucu.key -out $S/sunucu.csr -subj "/CN=api.velrozo.example" 2>/dev/null
  SAN=$(for ad in $ADLAR; do printf 'DNS:%s,' "$ad"; done)
  printf "subjectAltName=%s\nbasicConstraints=CA:FALSE\nextendedKeyUsage=serverAuth\n" "${SAN%,}" > $S/uzanti.cnf
  openssl x509 -req -in $S/sunucu.csr -CA $S/ca.crt -CAkey $S/ca.key -CAcreateserial -out $S/sunucu.crt -days 3650 -extfile $S/uzanti.cnf 2>/dev/null
fi
cp $S/ca.crt /usr/local/share/ca-certificates/pos-standin.crt
update-ca-certificates >/dev/null 2>&1
# Mono's store keeps every authority it was ever given; only the current one may stay.
grep -l "POS stand-in CA" /usr/share/.mono/certs/Trust/* ~/.config/.mono/certs/Trust/* 2>/dev/null | xargs -r rm -f
cert-sync --quiet /etc/ssl/certs/ca-certificates.crt >/dev/null 2>&1 || true
pkill -f "python3 .*stubs/Web/sunucu.py" || true
sleep 0.5
WEB_SERTIFIKA=$S nohup python3 "$PWD/sunucu.py" > /tmp/pos-web.log 2>&1 &
for i in $(seq 50); do
  grep -q "ready" /tmp/pos-web.log 2>/dev/null && break
  sleep 0.2
done
grep -q "ready" /tmp/pos-web.log || { cat /tmp/pos-web.log; exit 1; }
echo "web stand-in ready"
