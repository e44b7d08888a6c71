#!/usr/bin/env bash
# Installs what is missing, starts MariaDB (data in .data/mysql, schema loaded once), builds the site
# into src/bin/, starts fastcgi-mono-server4 behind nginx and prints the page's address.
set -eu
cd "$(dirname "$0")"
root=$(pwd)
data=$root/.data
mkdir -p "$data/nginx"

if ! command -v fastcgi-mono-server4 mcs nginx mariadbd >/dev/null; then
    apt-get update -q
    DEBIAN_FRONTEND=noninteractive apt-get install -y -q mono-fastcgi-server4 mono-devel nginx mariadb-server
fi

db="--no-defaults --datadir=$data/mysql --lower_case_table_names=1 --user=root"
sql="mariadb --no-defaults --socket=$data/mysql.sock"
if ! $sql -e 'SELECT 1' >/dev/null 2>&1; then
    fresh=
    if [ ! -d "$data/mysql" ]; then
        mariadb-install-db $db --skip-test-db >"$data/install-db.log" 2>&1
        fresh=1
    fi
    setsid mariadbd $db --socket="$data/mysql.sock" --port=3388 --bind-address=127.0.0.1 \
        --pid-file="$data/mysql.pid" --log-error="$data/mysql.err" </dev/null >/dev/null 2>&1 &
    for i in $(seq 60); do
        $sql -e 'SELECT 1' >/dev/null 2>&1 && break
        sleep 1
    done
    [ -z "$fresh" ] || $sql <db/schema.sql
fi

dotnet build src/CompareTransferDocument.csproj -nologo -v q

if [ -f "$data/fastcgi.pid" ] && kill "$(cat "$data/fastcgi.pid")" 2>/dev/null; then
    while kill -0 "$(cat "$data/fastcgi.pid")" 2>/dev/null; do sleep 0.2; done
fi
setsid fastcgi-mono-server4 /applications=/:"$root/src" /socket=tcp:127.0.0.1:9388 \
    </dev/null >"$data/fastcgi.log" 2>&1 &
echo $! >"$data/fastcgi.pid"
[ -f "$data/nginx/nginx.pid" ] && kill -0 "$(cat "$data/nginx/nginx.pid")" 2>/dev/null ||
    nginx -p "$data/nginx/" -c "$root/conf/nginx.conf"
url=http://127.0.0.1:8388/CompareTransferDocument.aspx
for i in $(seq 60); do
    curl -sf -o /dev/null "$url" && break
    sleep 1
done
curl -sf -o /dev/null "$url"
echo "The report page: $url"
