#!/usr/bin/env bash
# Builds the suite (../shared/BUILD.md): installs what is missing, restores, builds Program.sln.
# `bash build.sh test` also runs every test project under Mono and ends with "N passed, N failed".
set -euo pipefail
cd "$(dirname "$0")"
need=()
command -v mono >/dev/null 2>&1 || need+=(mono-complete)
command -v Xvfb >/dev/null 2>&1 || need+=(xvfb)
ldconfig -p | grep -q 'libsqlite3.so.0 ' || need+=(libsqlite3-0)
command -v mono-service >/dev/null 2>&1 || need+=(mono-complete)
command -v redis-server >/dev/null 2>&1 || need+=(redis-server)
if [ ${#need[@]} -gt 0 ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq "${need[@]}" >/dev/null
fi
export MONO_IOMAP=all
dotnet build Program.sln -nologo -v:q -clp:ErrorsOnly -m
[ "${1:-}" = "test" ] || exit 0

# the Redis storage tests (024) talk to a local server on loopback
redis-cli -h 127.0.0.1 ping >/dev/null 2>&1 || redis-server --bind 127.0.0.1 --port 6379 --daemonize yes --save '' --appendonly no >/dev/null

# a new dashboard (010) reads the page margins of the default printer, which Mono asks CUPS for:
# the tests get a CUPS scheduler with a queue that prints to nothing
if ! command -v lpadmin >/dev/null 2>&1 || [ ! -x /usr/sbin/cupsd ]; then
  export DEBIAN_FRONTEND=noninteractive
  apt-get update -qq
  apt-get install -y -qq cups-daemon cups-client >/dev/null
fi
if [ "$(lpstat -r 2>/dev/null)" != "scheduler is running" ]; then
  /usr/sbin/cupsd
  for _ in 1 2 3 4 5 6 7 8 9 10; do [ "$(lpstat -r 2>/dev/null)" = "scheduler is running" ] && break; sleep 1; done
fi
lpstat -p PrismTest >/dev/null 2>&1 || lpadmin -p PrismTest -E -v file:/dev/null -m raw 2>/dev/null
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
results=$(mktemp -d)
status=0
for dll in tests/*/bin/*/Debug/*.Tests.dll; do
  name=$(basename "$dll" .dll)
  # WinForms tests need a display: each assembly runs under its own virtual X server
  xvfb-run -a mono "$runner" "$dll" -noshadow -parallel none -xml "$results/$name.xml" || status=1
done
python3 - "$results" <<'PY'
import glob, sys, xml.etree.ElementTree as ET
passed = failed = skipped = 0
for f in glob.glob(sys.argv[1] + "/*.xml"):
    for a in ET.parse(f).getroot().iter("assembly"):
        passed += int(a.get("passed", 0)); failed += int(a.get("failed", 0)) + int(a.get("errors", 0)); skipped += int(a.get("skipped", 0))
print(f"{passed} passed, {failed} failed" + (f", {skipped} skipped" if skipped else ""))
PY
exit $status
