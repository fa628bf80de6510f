#!/usr/bin/env bash
# Starts the forum: src/ (or the folder given as $1) at /Forum on fastcgi-mono-server4 behind nginx.
# PORT (default 8080) is the web port on 127.0.0.1, FCGI_PORT (default 9001) the port between the two.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
src="$(cd "${1:-$here/src}" && pwd)"
PORT="${PORT:-8080}"
FCGI_PORT="${FCGI_PORT:-9001}"
[ -f "$src/App_Data/forum.db" ] || sqlite3 "$src/App_Data/forum.db" < "$src/App_Data/schema.sql"
run="$(mktemp -d)"
sed -e "s/@PORT@/$PORT/" -e "s/@FCGI_PORT@/$FCGI_PORT/" "$here/nginx.conf" > "$run/nginx.conf"
trap 'kill $(jobs -p) 2>/dev/null; rm -rf "$run"' EXIT
trap exit INT TERM
fastcgi-mono-server4 /applications=/Forum:"$src" /socket=tcp:127.0.0.1:"$FCGI_PORT" &
nginx -p "$run" -c "$run/nginx.conf" &
echo "Forum: http://127.0.0.1:$PORT/Forum/Default.aspx"
wait -n
