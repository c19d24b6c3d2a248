#!/usr/bin/env bash
# Stops the web application that scripts/start.sh started on WX_PORT (default 8080).
cd "$(dirname "$0")/.."
RUN=$PWD/.run/${WX_PORT:-8080}
[ -f "$RUN/nginx.pid" ] && nginx -c "$RUN/nginx.conf" -s stop 2>/dev/null
if [ -f "$RUN/fastcgi.pid" ]; then
  PID=$(cat "$RUN/fastcgi.pid")
  kill -- -"$PID" 2>/dev/null
  for _ in $(seq 1 50); do kill -0 "$PID" 2>/dev/null || break; sleep 0.2; done
fi
rm -f "$RUN/nginx.pid" "$RUN/fastcgi.pid"
exit 0
