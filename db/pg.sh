#!/usr/bin/env bash
# Starts the server's database for GarraVo: a PostgreSQL cluster of its own on 127.0.0.1 at the port named in
# config/WrenchConfig.xml's connection (55432), and the database "garravo" with db/schema.sql loaded.
# With --reset the database is dropped and loaded anew (CI and tests); without it an existing one is kept.
# GARRAVO_DB names another database than "garravo" (a second copy on the same server).
# The vault folder (vault/ in the checkout) is also the product drive: the server's installation puts the
# drive's overlay icon in its TEMP folder (read by cWrenchDrive.GetIconPath); a blank one stands in.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
port=55432
db=${GARRAVO_DB:-garravo}
data=/tmp/garravo-pgdata-$port
bin=$(ls -d /usr/lib/postgresql/*/bin | sort -V | tail -1)
pg() { runuser -u postgres -- "$@"; }
if [ ! -f "$data/PG_VERSION" ]; then
  mkdir -p "$data"; chown postgres "$data"
  pg "$bin/initdb" -D "$data" -A trust -U postgres -E UTF8 >/dev/null
fi
# A server that was killed may hold the folder for a few seconds more: try again until it starts.
for i in 1 2 3 4 5 6 7 8 9 10; do
  "$bin/pg_isready" -q -h 127.0.0.1 -p $port && break
  pg "$bin/pg_ctl" -D "$data" -l "$data/server.log" -w -o "-h 127.0.0.1 -p $port -k /tmp" start >/dev/null 2>&1 || sleep 2
done
psql() { "$bin/psql" -h 127.0.0.1 -p $port -U postgres -v ON_ERROR_STOP=1 -q "$@"; }
if [ "${1:-}" = "--reset" ]; then psql -d postgres -c "DROP DATABASE IF EXISTS $db WITH (FORCE)"; fi
if [ -z "$(psql -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname='$db'")" ]; then
  psql -d postgres -c "CREATE DATABASE $db"
  psql -d $db -c "CREATE EXTENSION IF NOT EXISTS citext"
  sed "s#@VAULT@#$root/vault#g" "$root/db/schema.sql" | psql -d $db
fi
mkdir -p "$root/vault/TEMP"
[ -f "$root/vault/TEMP/overlay.ico" ] || cp "$root/db/overlay.ico" "$root/vault/TEMP/overlay.ico"
