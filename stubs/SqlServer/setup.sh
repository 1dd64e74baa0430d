#!/bin/bash
# Part of the SQL Server stand-in: installs PostgreSQL from Debian if missing, starts it, creates
# the login and the database that the SQL settings name (SQL_USER, SQL_PASS, SQL_DATA), and loads
# the stand-in's SQL and the library's schema into a fresh database.
set -e
cd "$(dirname "$0")"
SQL_DATA=${SQL_DATA:-posdb}
SQL_USER=${SQL_USER:-posuser}
SQL_PASS=${SQL_PASS:-pospass}
if ! ls /usr/lib/postgresql/*/bin/pg_ctl >/dev/null 2>&1; then
  apt-get update -q && DEBIAN_FRONTEND=noninteractive apt-get install -y -q postgresql
fi
VER=$(ls /usr/lib/postgresql | sort -V | tail -1)
if ! pg_lsclusters -h | grep -q "^$VER main"; then pg_createcluster "$VER" main; fi
pg_lsclusters -h | grep -q "^$VER main .* online" || pg_ctlcluster "$VER" main start
as_postgres() { su postgres -s /bin/sh -c "$*"; }
as_postgres "psql -q -v ON_ERROR_STOP=1 -o /dev/null" <<SQL
SET client_min_messages = warning;
SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = '$SQL_DATA';
DROP DATABASE IF EXISTS "$SQL_DATA";
DO \$\$BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '$SQL_USER') THEN CREATE ROLE "$SQL_USER" LOGIN; END IF;
END\$\$;
ALTER ROLE "$SQL_USER" PASSWORD '$SQL_PASS';
CREATE DATABASE "$SQL_DATA" OWNER "$SQL_USER";
SQL
export PGPASSWORD="$SQL_PASS"
psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U "$SQL_USER" -d "$SQL_DATA" -f standin.sql -f ../../001_Lib/db/schema.sql >/dev/null
echo "PostgreSQL $VER ready: database $SQL_DATA, login $SQL_USER"
