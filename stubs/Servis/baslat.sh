#!/bin/bash
# Starts the tray program as its users run it, with what it needs from stubs/: PostgreSQL with a
# fresh schema (stubs/SqlServer/setup.sh), the SQL settings and the printer settings in Mono's
# registry (Yazici\Adisyon for bills, Yazici\1 for the kitchen printer with Id 1), a run folder
# run/ in which the report layouts stand at C:\PelbeDor\Masa (reached through MONO_IOMAP=all and
# the Windows path library), and Xvfb when no display is set. What is "printed" lands in
# run/<printer name>.txt.
set -e
ROOT=$(cd "$(dirname "$0")/../.." && pwd)
BIN=$ROOT/Servis/bin/Debug/net48
RUN=$ROOT/run
export SQL_SERVER=${SQL_SERVER:-127.0.0.1} SQL_DATA=${SQL_DATA:-posdb} SQL_USER=${SQL_USER:-posuser} SQL_PASS=${SQL_PASS:-pospass}
dotnet build "$ROOT/Servis/Servis.csproj" -nologo -v q
bash "$ROOT/stubs/SqlServer/setup.sh"
gcc -shared -fPIC -O2 -o "$ROOT/stubs/WinPath/winpath.so" "$ROOT/stubs/WinPath/winpath.c" -ldl
mkdir -p "$RUN/C:/PelbeDor/Masa"
cp "$BIN"/Masa/*.repx "$RUN/C:/PelbeDor/Masa/"
mcs -nologo -r:"$BIN/Lib.dll" -out:"$RUN/ayarla.exe" "$ROOT/stubs/Servis/ayarla.cs"
cd "$RUN"
MONO_PATH="$BIN" mono ayarla.exe "SQL:SQLServer=$SQL_SERVER" "SQL:SQLData=$SQL_DATA" "SQL:SQLUser=$SQL_USER" "SQL:SQLPass=$SQL_PASS" \
  "Yazici:Adisyon=${ADISYON_YAZICI:-Adisyon}" "Yazici:1=${MUTFAK_YAZICI:-Mutfak}"
if [ -z "$DISPLAY" ]; then
  Xvfb :97 -screen 0 1024x768x24 >/dev/null 2>&1 &
  export DISPLAY=:97
  sleep 1
fi
MONO_IOMAP=all LD_PRELOAD="$ROOT/stubs/WinPath/winpath.so" exec mono "$BIN/Servis.exe"
