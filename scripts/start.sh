#!/usr/bin/env bash
# Builds the site and serves it at http://127.0.0.1:${PORT:-8080} (fastcgi-mono-server4 behind nginx).
# Stop it with scripts/stop.sh. With FRESH_DB=1 it starts on a new database.
set -e
cd "$(dirname "$0")/.."
ROOT=$(pwd)
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9090}
RUN="$ROOT/.run"
bash scripts/setup.sh
dotnet build src/CyveDex.csproj -nologo -v q
mkdir -p "$RUN/tmp"
[ "${FRESH_DB:-0}" = 1 ] && rm -f src/App_Data/CyveDex.db
sed -e "s|@RUN@|$RUN|g" -e "s|@ROOT@|$ROOT/src|g" -e "s|@PORT@|$PORT|g" -e "s|@FCGI_PORT@|$FCGI_PORT|g" scripts/nginx.conf > "$RUN/nginx.conf"
nohup fastcgi-mono-server4 /applications=/:"$ROOT/src/" /socket=tcp:127.0.0.1:$FCGI_PORT > "$RUN/fastcgi.log" 2>&1 &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx.conf"
for i in $(seq 1 120); do
    if [ "$(curl -s -o /dev/null -w "%{http_code}" "http://127.0.0.1:$PORT/")" = 200 ]; then echo "Serving http://127.0.0.1:$PORT/"; exit 0; fi
    sleep 1
done
echo "The site did not answer; see $RUN/fastcgi.log" >&2
exit 1
