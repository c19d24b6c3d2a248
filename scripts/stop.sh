#!/usr/bin/env bash
# Stops the web application that scripts/start.sh started on WX_PORT (default 8080).
cd "$(dirname "$0")/.."
RUN=$PWD/.run/${WX_PORT:-8080}
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null
[ -f "$RUN/fastcgi.pid" ] && kill -- -"$(cat "$RUN/fastcgi.pid")" 2>/dev/null
rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid"
exit 0
