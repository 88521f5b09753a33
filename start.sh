#!/usr/bin/env bash
# Builds the site and serves it on http://127.0.0.1:8080/ through nginx and fastcgi-mono-server4,
# with the SQL Server stand-in holding the schema, the sample data and any .sql files given here.
# Stops all three when it is stopped.
set -e
root=$(cd "$(dirname "$0")" && pwd)
run=$(mktemp -d)
dotnet build "$root/src/hospital.csproj" -nologo -v q
dotnet build "$root/stubs/SqlServer/SqlServer.csproj" -nologo -v q
trap 'kill $(jobs -p) 2>/dev/null; wait; rm -rf "$run"' EXIT
trap 'exit 0' INT TERM
dotnet "$root/stubs/SqlServer/bin/Debug/net10.0/SqlServer.dll" "$root/src/App_Data/hospital.sql" "$root/stubs/SqlServer/sample.sql" "$@" &
until (: < /dev/tcp/127.0.0.1/1433) 2>/dev/null; do kill -0 $! || exit 1; sleep 0.2; done
fastcgi-mono-server4 /applications=/:"$root/src/" /socket=tcp:127.0.0.1:9000 &
mkdir "$run/tmp"
nginx -p "$run/" -c "$root/nginx.conf" &
echo "Open http://127.0.0.1:8080/Default.aspx?hid=1"
wait
