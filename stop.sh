#!/usr/bin/env bash
# Stops what ./start.sh started.
cd "$(dirname "$0")/run" 2> /dev/null || exit 0
[ -f nginx.pid ] && nginx -p "$(pwd)" -c "$(pwd)/nginx.conf" -s stop 2> /dev/null
for name in fastcgi ifs sqlserver; do
  [ -f $name.pid ] && kill "$(cat $name.pid)" 2> /dev/null
  rm -f $name.pid
done
pkill -f "fastcgi-mono-server4.*127.0.0.1:9086" 2> /dev/null
exit 0
