#!/usr/bin/env bash
# Builds the Obout ComboBox stand-in into the site's bin/, then serves the site with Mono's
# FastCGI server behind nginx on 127.0.0.1:$PORT until stopped.
set -e
cd "$(dirname "$0")"
PORT=${PORT:-8080}
SITE_ROOT=$(cd "${SITE_ROOT:-src}" && pwd)
FPORT=${FPORT:-$((PORT + 1000))}
mkdir -p "$SITE_ROOT/bin"
mcs -nologo -target:library -r:System.Web.dll -out:"$SITE_ROOT/bin/obout_ComboBox.dll" stubs/Obout.ComboBox/*.cs

RUN=$(mktemp -d)
mkdir -p "$RUN/tmp"
chmod 755 "$RUN" && chmod 777 "$RUN/tmp" # nginx workers may run as another user
cat > "$RUN/nginx.conf" <<CONF
daemon off;
pid $RUN/nginx.pid;
error_log $RUN/error.log;
events {}
http {
  access_log off;
  client_body_temp_path $RUN/tmp;
  fastcgi_temp_path $RUN/tmp;
  proxy_temp_path $RUN/tmp;
  uwsgi_temp_path $RUN/tmp;
  scgi_temp_path $RUN/tmp;
  client_max_body_size 20m;
  server {
    listen 127.0.0.1:$PORT;
    root $SITE_ROOT;
    location / {
      fastcgi_pass 127.0.0.1:$FPORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
    }
  }
}
CONF

fastcgi-mono-server4 /applications=/:"$SITE_ROOT"/ /socket=tcp:127.0.0.1:$FPORT &
MONO_PID=$!
nginx -c "$RUN/nginx.conf" -p "$RUN" &
NGINX_PID=$!
stop() { kill $NGINX_PID $MONO_PID 2>/dev/null; wait; rm -rf "$RUN"; }
trap 'stop; exit 0' INT TERM
echo "z-admin panel: http://127.0.0.1:$PORT/z-admin/Default.aspx"
wait -n
stop
