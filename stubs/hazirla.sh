#!/bin/bash
# Prepares the stand-ins that a test run or a run by hand needs: PostgreSQL with a fresh schema
# (SqlServer/setup.sh), the Windows path shim (WinPath/winpath.so), the caller-ID device library
# (CallerId/cidshow_x64/cid.dll), the screen calls (Ekran/libekran.so), the drawer helper
# (Cekmece/kasaac.exe) and the web stand-in (Web/kur.sh).
set -e
cd "$(dirname "$0")"
bash SqlServer/setup.sh
gcc -shared -fPIC -O2 -o WinPath/winpath.so WinPath/winpath.c -ldl
mkdir -p CallerId/cidshow_x64
gcc -shared -fPIC -O2 -o CallerId/cidshow_x64/cid.dll CallerId/cid.c -lpthread
gcc -shared -fPIC -O2 -o Ekran/libekran.so Ekran/ekran.c -ldl
mcs -nologo -out:Cekmece/kasaac.exe Cekmece/kasaac.cs
bash Web/kur.sh
