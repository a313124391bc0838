#!/bin/bash
# Installs what is missing, starts PostgreSQL with the sample database, the SQL Server
# stand-in, and the site on http://127.0.0.1:8080/ behind nginx and fastcgi-mono-server4.
set -e
cd "$(dirname "$0")"

packages="curl postgresql python3-psycopg2 mono-devel mono-fastcgi-server4 nginx-light"
if ! dpkg -s $packages > /dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $packages
fi

service postgresql start
runuser -u postgres -- psql -tAc "SELECT 1 FROM pg_roles WHERE rolname = 'root'" | grep -q 1 ||
    runuser -u postgres -- createuser --superuser root
psql -d postgres -tAc "SELECT 1 FROM pg_database WHERE datname = 'sample'" | grep -q 1 || createdb sample
psql -d sample -q -v ON_ERROR_STOP=1 -f src/App_Data/Sample.sql

pkill -f stubs/sqlserver/tds.py || true
pkill -f fastcgi-mono-server4 || true
nginx -p "$PWD/" -c host/nginx.conf -s stop 2> /dev/null || true
sleep 1
setsid /usr/bin/python3 stubs/sqlserver/tds.py > /tmp/sample-sqlserver.log 2>&1 < /dev/null &

dotnet build src/Sample.csproj -nologo -v q

setsid fastcgi-mono-server4 --applications=/:"$PWD/src" --socket=tcp:127.0.0.1:9000 > /tmp/sample-mono.log 2>&1 < /dev/null &
nginx -p "$PWD/" -c host/nginx.conf
for i in $(seq 120); do
    curl -sf -o /dev/null http://127.0.0.1:8080/ && echo "Serving http://127.0.0.1:8080/" && exit 0
    sleep 1
done
echo "The site did not answer; see /tmp/sample-mono.log" >&2
exit 1
