#!/usr/bin/env bash
# Starts the whole program on 127.0.0.1 (build it first: dotnet build DormeVex.sln):
#   the SQL Server stand-in on port 14333, the IFS stand-in on port 8087, then the web app,
#   fastcgi-mono-server4 (port 9086) behind nginx on port 8086. Logs, pids and data are in run/.
# Stop it with ./stop.sh.
set -e
cd "$(dirname "$0")"
root=$(pwd)
run=$root/run
"$root/stop.sh" > /dev/null 2>&1 || true
mkdir -p "$run/tmp"

wait_port() {
  for _ in $(seq 1 100); do
    (exec 3<> "/dev/tcp/127.0.0.1/$1") 2> /dev/null && return 0
    sleep 0.2
  done
  echo "port $1 did not open" >&2
  return 1
}

dotnet stubs/SqlServer/bin/SqlServer.dll 14333 "$run/DormeVex.db" DormeVex.DBProvider/DormeVex.sql > "$run/sqlserver.log" 2>&1 &
echo $! > "$run/sqlserver.pid"
dotnet stubs/Ifs/bin/Ifs.dll 8087 stubs/Ifs/data.json "$run/outbox.txt" > "$run/ifs.log" 2>&1 &
echo $! > "$run/ifs.pid"
wait_port 14333
wait_port 8087

fastcgi-mono-server4 /applications=/:"$root/DormeVex.WebApi" /socket=tcp:127.0.0.1:9086 > "$run/fastcgi.log" 2>&1 &
echo $! > "$run/fastcgi.pid"
sed -e "s|@RUN@|$run|g" -e "s|@WEBROOT@|$root/DormeVex.WebApi|g" nginx.conf > "$run/nginx.conf"
nginx -p "$run" -c "$run/nginx.conf"
wait_port 9086
wait_port 8086

# the first request starts the ASP.NET application
exec 3<> /dev/tcp/127.0.0.1/8086
printf 'GET /test HTTP/1.0\r\nHost: 127.0.0.1\r\n\r\n' >&3
grep -q okok <&3 || { echo "the web app did not answer GET /test" >&2; exit 1; }
echo "started: http://127.0.0.1:8086"
