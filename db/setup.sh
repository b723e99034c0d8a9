#!/usr/bin/env bash
# Firebird for the program (TipoBanco 1): installs the server if missing, starts it without
# systemd and (re)creates the database with the program's tables (db/schema.sql) and the ERP
# stand-in (stubs/erp/erp.sql). Safe to run again: the database is made anew each time.
set -euo pipefail
cd "$(dirname "$0")/.."

if [ ! -x /usr/sbin/fbguard ] || ! command -v isql-fb >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq firebird3.0-server firebird3.0-utils >/dev/null
fi
if ! pgrep -x firebird >/dev/null; then
  /usr/sbin/fbguard -daemon -forever
  for i in $(seq 1 30); do (echo > /dev/tcp/127.0.0.1/3050) 2>/dev/null && break; sleep 1; done
fi

. /etc/firebird/3.0/SYSDBA.password
DB=${BRILANEX_DB:-/var/lib/firebird/3.0/data/brilanex.fdb}
TMPDB=/tmp/brilanex-usuario-$$.fdb
isql-fb -q >/dev/null <<SQL
CREATE DATABASE '127.0.0.1:$TMPDB' USER 'SYSDBA' PASSWORD '$ISC_PASSWORD';
CREATE OR ALTER USER BRILANEX PASSWORD 'brilanex';
GRANT CREATE DATABASE TO USER BRILANEX;
COMMIT;
DROP DATABASE;
SQL
# Connections still open (a program left running) are ended first; the server may still hold a
# database that was just left, so retry until it lets it go.
for i in $(seq 1 40); do
  if [ -f "$DB" ]; then
    printf 'DELETE FROM MON$ATTACHMENTS WHERE MON$ATTACHMENT_ID <> CURRENT_CONNECTION;\nCOMMIT;\nDROP DATABASE;\n' \
      | isql-fb -q -user BRILANEX -password brilanex "127.0.0.1:$DB" 2>/dev/null || true
  fi
  if [ ! -f "$DB" ] && echo "CREATE DATABASE '127.0.0.1:$DB' USER 'BRILANEX' PASSWORD 'brilanex' DEFAULT CHARACTER SET NONE;" \
    | isql-fb -q 2>/dev/null; then break; fi
  sleep 0.5
done
for f in db/schema.sql ${BRILANEX_ERP:-stubs/erp/erp.sql}; do
  isql-fb -q -bail -user BRILANEX -password brilanex "127.0.0.1:$DB" -i "$f"
done
echo "Firebird: $DB ready"
