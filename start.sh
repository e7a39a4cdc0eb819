#!/bin/bash
# Builds the control when its sources changed and serves example/ on 127.0.0.1:$PORT
# (default 8080) with fastcgi-mono-server4 behind nginx, until stopped.
set -e
cd "$(dirname "$0")"
root=$PWD port=${PORT:-8080} conf=$(mktemp -d)
dll=example/bin/IxtaLio.Net.Examples.dll
if [ ! -f $dll ] || [ -n "$(find src -newer $dll -type f -not -path '*/obj/*')" ]; then
    dotnet build src
fi
cat > $conf/nginx.conf <<CONF
daemon off;
user root;
pid $conf/nginx.pid;
error_log stderr;
events {}
http {
    access_log off;
    include /etc/nginx/mime.types;
    server {
        listen 127.0.0.1:$port;
        root $root/example;
        location /node_modules/ { root $root; }
        location / {
            include /etc/nginx/fastcgi_params;
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_pass 127.0.0.1:$((port + 1));
        }
    }
}
CONF
fastcgi-mono-server4 /applications=/:$root/example /socket=tcp:127.0.0.1:$((port + 1)) &
trap "kill $!" EXIT
nginx -c $conf/nginx.conf
