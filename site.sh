#!/bin/bash
# Starts the site and its stand-ins on 127.0.0.1 (see README.md).
#   bash site.sh start        the site at http://127.0.0.1:8080/ from run/ (settings and database kept between starts)
#   bash site.sh fresh DIR    the same from a fresh copy in DIR with a new database (used by the tests)
#   bash site.sh stop         stops everything this script started
set -e
root=$(cd "$(dirname "$0")" && pwd)
# PORT_OFFSET (default 0) moves every port, so that several copies can run side by side.
mode=$1; dir=${2:-$root/run}; o=${PORT_OFFSET:-0}
WEB=$((8080+o)) FCGI=$((9000+o)) SQL=$((14330+o)) SMTP=$((2525+o)) EWS=$((8025+o)) LDAP=$((3890+o))
stop() {
  for f in "$dir"/*.pid "$dir"/ldap/slapd.pid; do [ -f "$f" ] && { kill "$(cat "$f")" 2>/dev/null || true; rm -f "$f"; }; done
  for p in $FCGI $SQL $SMTP $WEB $LDAP; do fuser -k -n tcp $p >/dev/null 2>&1 || true; done
  sleep 1
}
wait_port() { for i in $(seq 1 150); do (echo > /dev/tcp/127.0.0.1/$1) 2>/dev/null && return 0; sleep 0.2; done; echo "port $1 did not open" >&2; return 1; }
build() {
  [ -f "$root/web/bin/Purchase.dll" ] || dotnet build "$root/Purchase.csproj" -v q -nologo
  [ -f "$root/stubs/sqlserver/out/SqlServerStub.dll" ] || dotnet build "$root/stubs/sqlserver" -c Release -o "$root/stubs/sqlserver/out" -v q -nologo
  [ -f "$root/stubs/mail/out/MailStub.dll" ] || dotnet build "$root/stubs/mail" -c Release -o "$root/stubs/mail/out" -v q -nologo
  [ -d "$root/node_modules/layui" ] || (cd "$root" && npm install --no-audit --no-fund --silent)
}
case "$mode" in
  stop) stop; exit 0 ;;
  start|fresh) ;;
  *) echo "usage: site.sh start | fresh DIR | stop" >&2; exit 2 ;;
esac
build
stop
[ "$mode" = fresh ] && rm -rf "$dir"
mkdir -p "$dir/site" "$dir/data" "$dir/mail" "$dir/logs"
# The copy leaves out Global.asax (ServiceDesk.Glo fails on Mono, see README); web.config and
# App_Data are copied only when missing, so settings saved through the pages last.
rsync -rlc --exclude Global.asax --exclude bin --exclude web.config --exclude App_Data "$root/web/" "$dir/site/"
[ -f "$dir/site/web.config" ] || cp "$root/web/web.config" "$dir/site/"
if [ ! -d "$dir/site/App_Data" ]; then
  cp -r "$root/web/App_Data" "$dir/site/"
  sed -i "s/127.0.0.1,14330/127.0.0.1,$SQL/; s/127.0.0.1:3890/127.0.0.1:$LDAP/" "$dir/site/web.config"
  sed -i "s/>2525</>$SMTP</; s/127.0.0.1:8025/127.0.0.1:$EWS/" "$dir/site/App_Data/email.xml"
fi
mkdir -p "$dir/site/bin" "$dir/site/lib" "$dir/site/temp"
rsync -rc "$root/web/bin/" "$dir/site/bin/"
rsync -rc "$root/node_modules/layui/dist/" "$dir/site/lib/layui/"
rsync -c "$root/node_modules/jquery/dist/jquery.min.js" "$dir/site/lib/"
nohup dotnet "$root/stubs/sqlserver/out/SqlServerStub.dll" serve $SQL "$dir/data" > "$dir/logs/sql.log" 2>&1 & echo $! > "$dir/sql.pid"
nohup dotnet "$root/stubs/mail/out/MailStub.dll" $SMTP $EWS "$dir/mail" > "$dir/logs/mail.log" 2>&1 & echo $! > "$dir/mail.pid"
bash "$root/stubs/ldap/start.sh" "$dir/ldap" $LDAP > "$dir/logs/ldap.log" 2>&1
[ -f "$dir/data/quote.db" ] || dotnet "$root/stubs/sqlserver/out/SqlServerStub.dll" script "$dir/data" quote "$root/web/App_Data/quote.sql"
cat > "$dir/nginx.conf" <<CONF
pid $dir/nginx.pid;
error_log $dir/logs/nginx.err;
events { worker_connections 64; }
http {
  access_log off;
  client_max_body_size 50m;
  client_body_temp_path $dir/nginx-tmp;
  fastcgi_temp_path $dir/nginx-tmp;
  server {
    listen 127.0.0.1:$WEB;
    root $dir/site;
    absolute_redirect off;
    # Mono's own redirect of a folder to its trailing slash loses the port.
    rewrite ^/(quote|admin|quote/ajax|quote/cale)\$ /\$1/ redirect;
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$FCGI;
    }
  }
}
CONF
mkdir -p "$dir/nginx-tmp"
MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$dir/site/" /socket=tcp:127.0.0.1:$FCGI /printlog=false > "$dir/logs/mono.log" 2>&1 & echo $! > "$dir/mono.pid"
nginx -p "$dir" -c "$dir/nginx.conf"
wait_port $SQL; wait_port $SMTP; wait_port $FCGI; wait_port $WEB
echo "site: http://127.0.0.1:$WEB/  (sign in as admin / admin123)"
