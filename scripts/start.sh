#!/usr/bin/env bash
# Builds the module and the stand-in host into web/bin, then serves web/ on 127.0.0.1 with
# fastcgi-mono-server4 behind nginx, and prints the start page's URL.
# Settings: WX_PORT (the browser's port, default 8080), WX_FCGI_PORT (default WX_PORT + 1000),
# WX_NO_BUILD=1 (serve what web/bin holds).
set -euo pipefail
cd "$(dirname "$0")/.."
ROOT=$PWD
PORT=${WX_PORT:-8080}
FCGI_PORT=${WX_FCGI_PORT:-$((PORT + 1000))}
RUN=$ROOT/.run/$PORT

if [ "${WX_NO_BUILD:-}" != 1 ]; then
  dotnet build src/Welririx.CDR.Use.csproj -nologo -v q
fi
WX_PORT=$PORT bash scripts/stop.sh
rm -rf "$RUN/tmp" && mkdir -p "$RUN/tmp"
cat > "$RUN/nginx.conf" <<CONF
daemon on;
pid $RUN/nginx.pid;
error_log $RUN/nginx-error.log;
events {}
http {
  access_log off;
  client_body_temp_path $RUN/body;
  fastcgi_temp_path $RUN/fastcgi;
  proxy_temp_path $RUN/proxy;
  uwsgi_temp_path $RUN/uwsgi;
  scgi_temp_path $RUN/scgi;
  server {
    listen 127.0.0.1:$PORT;
    root $ROOT/web;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_index Default.aspx;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
    }
  }
}
CONF
# Each server compiles its views in its own temporary folder (servers side by side do not share one).
# Mono watches each compiled view with an inotify instance of its own, and a few servers use up the
# user's limit (128), after which a view fails with an IOException: the views are not watched
# (restart the server after changing one).
TMPDIR=$RUN/tmp MONO_MANAGED_WATCHER=disabled setsid fastcgi-mono-server4 /applications=/:"$ROOT/web/" /socket=tcp:127.0.0.1:$FCGI_PORT \
  > "$RUN/fastcgi.log" 2>&1 < /dev/null &
echo $! > "$RUN/fastcgi.pid"
nginx -c "$RUN/nginx.conf"
for _ in $(seq 1 120); do
  curl -sf -o /dev/null "http://127.0.0.1:$PORT/Default.aspx" && break
  sleep 1
done
echo "Start page: http://127.0.0.1:$PORT/Default.aspx"
