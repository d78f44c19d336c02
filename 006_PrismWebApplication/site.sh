#!/bin/bash
# Assembles the Prism Web site (006 Prism.Web.Application with 013/014/025/038) from the build
# output into 006_PrismWebApplication/bin/site and starts it under Mono (stubs/xsp4/PrismWebHost.cs, in place of xsp4).
# usage: bash 006_PrismWebApplication/site.sh [port]      (default port 8080)
set -e
cd "$(dirname "$0")"
SITE=bin/site
rm -rf "$SITE"; mkdir -p "$SITE/bin"
cp -r site/. "$SITE/"
cp bin/Prism.Web.Application/Debug/*.dll "$SITE/bin/"
# Maestro.Server is loaded by reflection (014 widget renderers) and serves the combo box endpoints
cp -n ../038_MaestroServer/bin/Maestro.Server/Debug/*.dll "$SITE/bin/"
# Debian's xsp4 4.2 does not start on Mono 6.8 (mono/mono#18500); stubs/xsp4/PrismWebHost.cs stands in for it
mcs -nologo -out:"$SITE/bin/PrismWebHost.exe" -r:System.Web.dll ../stubs/xsp4/PrismWebHost.cs
cp ../stubs/xsp4/PrismWebHost.exe.config "$SITE/bin/"
# the Redis cache that App_Data/Configurations/cache.config names, on loopback
redis-cli -h 127.0.0.1 ping >/dev/null 2>&1 || redis-server --bind 127.0.0.1 --port 6379 --daemonize yes --save '' --appendonly no >/dev/null
cd "$SITE"
exec mono bin/PrismWebHost.exe . "${1:-8080}"
