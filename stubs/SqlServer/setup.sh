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
export SQL_DATA SQL_USER SQL_PASS
# The names and the password go in as psql variables. The database sorts text in Turkish, as
# SQL Server's usual Turkish collation does.
su postgres -s /bin/sh -c 'psql -q -v ON_ERROR_STOP=1 -o /dev/null -v data="$SQL_DATA" -v user="$SQL_USER" -v pass="$SQL_PASS"' <<'SQL'
SET client_min_messages = warning;
SELECT pg_terminate_backend(pid) FROM pg_stat_activity WHERE datname = :'data';
DROP DATABASE IF EXISTS :"data";
SELECT format('CREATE ROLE %I LOGIN', :'user') WHERE NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = :'user') \gexec
ALTER ROLE :"user" PASSWORD :'pass';
CREATE DATABASE :"data" OWNER :"user" TEMPLATE template0 ENCODING 'UTF8' LOCALE 'C.UTF-8' LOCALE_PROVIDER icu ICU_LOCALE 'tr-TR';
SQL
export PGPASSWORD="$SQL_PASS"
psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U "$SQL_USER" -d "$SQL_DATA" -f standin.sql -f ../../Lib/db/schema.sql >/dev/null
echo "PostgreSQL $VER ready: database $SQL_DATA, login $SQL_USER"
