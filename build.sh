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
command -v lpadmin >/dev/null 2>&1 || need+=(cups-client)
[ -x /usr/sbin/cupsd ] || need+=(cups-daemon)
command -v pg_ctlcluster >/dev/null 2>&1 || need+=(postgresql)
command -v mariadbd >/dev/null 2>&1 || need+=(mariadb-server)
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
# the SQL translation tests (005) run their questions on PostgreSQL and MariaDB on loopback, as
# user prism (password prism) in database prism_test
pg_lsclusters -h | grep -q online || pg_ctlcluster "$(pg_lsclusters -h | awk 'NR==1 {print $1}')" main start
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname = 'prism'\"" | grep -q 1 || su postgres -c "psql -qc \"CREATE ROLE prism LOGIN PASSWORD 'prism'\""
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname = 'prism_test'\"" | grep -q 1 || su postgres -c "createdb -O prism prism_test"
mysqladmin ping >/dev/null 2>&1 || service mariadb start >/dev/null
mysql -e "CREATE DATABASE IF NOT EXISTS prism_test; CREATE USER IF NOT EXISTS 'prism'@'localhost' IDENTIFIED BY 'prism'; GRANT ALL ON prism_test.* TO 'prism'@'localhost'"

# a new dashboard (010) reads the page margins of the default printer, which Mono asks CUPS for:
# the tests get a CUPS scheduler with a queue that prints to nothing
if [ "$(lpstat -r 2>/dev/null)" != "scheduler is running" ]; then
  /usr/sbin/cupsd
  for _ in 1 2 3 4 5 6 7 8 9 10; do [ "$(lpstat -r 2>/dev/null)" = "scheduler is running" ] && break; sleep 1; done
fi
lpstat -p PrismTest >/dev/null 2>&1 || lpadmin -p PrismTest -E -v file:/dev/null -m raw 2>/dev/null
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
results=$(mktemp -d)
status=0
hung=()
for dll in tests/*/bin/*/Debug/*.Tests.dll; do
  name=$(basename "$dll" .dll)
  # WinForms tests need a display: each assembly runs under its own virtual X server. A Mono
  # process may hang at shutdown or while unloading the tests' app domain, so each run has a time
  # limit and the results files, not the exit codes, say what passed. A run that wrote none is
  # named with the last test it started and run once more; a second run without results fails.
  for try in 1 2; do
    timeout -k 10 300 xvfb-run -a mono "$runner" "$dll" -noshadow -parallel none -verbose -xml "$results/$name.xml" > "$results/$name.log" 2>&1 || true
    grep -v -E '\[(STARTING|FINISHED)\]' "$results/$name.log" || true
    [ -s "$results/$name.xml" ] && break
    hung+=("$name: no results (run $try); $(grep -c '\[FINISHED\]' "$results/$name.log") tests finished, the last one started: $(sed -n 's/^ *\(.*\) \[STARTING\]$/\1/p' "$results/$name.log" | tail -1)")
  done
  [ -s "$results/$name.xml" ] || status=1
done
python3 - "$results" <<'PY' || status=1
import glob, sys, xml.etree.ElementTree as ET
passed = failed = skipped = 0
for f in glob.glob(sys.argv[1] + "/*.xml"):
    for a in ET.parse(f).getroot().iter("assembly"):
        passed += int(a.get("passed", 0)); failed += int(a.get("failed", 0)) + int(a.get("errors", 0)); skipped += int(a.get("skipped", 0))
print(f"{passed} passed, {failed} failed" + (f", {skipped} skipped" if skipped else ""))
sys.exit(1 if failed else 0)
PY
for line in "${hung[@]}"; do echo "$line"; done
exit $status
