#!/usr/bin/env bash
# Starts the portal: nginx on 127.0.0.1:$PORT (default 8080) in front of fastcgi-mono-server4 on
# 127.0.0.1:$FASTCGI_PORT (default 9000), serving src/. `bash run.sh stop` stops both.
set -euo pipefail
top=$(cd "$(dirname "$0")" && pwd)
run="$top/.run"
PORT=${PORT:-8080}
FASTCGI_PORT=${FASTCGI_PORT:-9000}

stop() {
	for name in nginx fastcgi; do
		if [ -f "$run/$name.pid" ]; then
			kill "$(cat "$run/$name.pid")" 2>/dev/null || true
			rm -f "$run/$name.pid"
		fi
	done
}

if [ "${1:-}" = "stop" ]; then
	stop
	echo "stopped"
	exit 0
fi

stop
mkdir -p "$run/tmp"
[ -f "$top/src/bin/Welririx.Resources.dll" ] || dotnet build "$top/src/Welririx.Resources.csproj" -nologo -v q

MONO_IOMAP=all nohup fastcgi-mono-server4 /applications=/:"$top/src" /socket=tcp:127.0.0.1:$FASTCGI_PORT \
	> "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"

cat > "$run/nginx.conf" <<CONF
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
	access_log $run/nginx-access.log;
	client_body_temp_path $run/tmp/body;
	fastcgi_temp_path $run/tmp/fastcgi;
	proxy_temp_path $run/tmp/proxy;
	uwsgi_temp_path $run/tmp/uwsgi;
	scgi_temp_path $run/tmp/scgi;
	server {
		listen 127.0.0.1:$PORT;
		root $top/src;
		location = / { return 302 /Default.aspx; }
		location / {
			fastcgi_pass 127.0.0.1:$FASTCGI_PORT;
			include /etc/nginx/fastcgi_params;
			fastcgi_param PATH_INFO "";
			fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
		}
	}
}
CONF
nginx -c "$run/nginx.conf"

for i in $(seq 1 60); do
	curl -sf -o /dev/null "http://127.0.0.1:$PORT/Default.aspx" && break
	sleep 1
done
echo "Start page: http://127.0.0.1:$PORT/"
echo "Stop with: bash run.sh stop"
