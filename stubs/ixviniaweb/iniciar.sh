#!/usr/bin/env bash
# Starts the Ixvinia Web stand-in: (re)creates its database (the program's tables of db/schema.sql
# and the web system's of web.sql) and runs the server in the background on 127.0.0.1:8088.
set -euo pipefail
cd "$(dirname "$0")"
BRILANEX_DB=/var/lib/firebird/3.0/data/brilanex-web.fdb BRILANEX_ERP=stubs/ixviniaweb/web.sql bash ../../db/setup.sh
pkill -f "IxviniaWeb.exe" 2>/dev/null || true
dotnet build IxviniaWeb.csproj -nologo -v q >/dev/null
nohup mono bin/IxviniaWeb.exe ixviniaweb.conf > /tmp/ixviniaweb.log 2>&1 &
for i in $(seq 1 30); do (echo > /dev/tcp/127.0.0.1/8088) 2>/dev/null && break; sleep 0.5; done
echo "Ixvinia Web stand-in on http://127.0.0.1:8088"
