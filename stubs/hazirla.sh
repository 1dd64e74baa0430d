#!/bin/bash
# Prepares the stand-ins that a test run or a run by hand needs: PostgreSQL with a fresh schema
# (SqlServer/setup.sh) and the Windows path shim (WinPath/winpath.so).
set -e
cd "$(dirname "$0")"
bash SqlServer/setup.sh
gcc -shared -fPIC -O2 -o WinPath/winpath.so WinPath/winpath.c -ldl
