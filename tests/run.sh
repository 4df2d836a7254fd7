#!/usr/bin/env bash
# The test command: installs the Debian packages that are missing, starts MariaDB and loads the
# schema into fresh gesdes and sidunea databases, builds and runs the tests under Xvfb.
set -euo pipefail
cd "$(dirname "$0")/.."

missing=""
for package in mono-devel libmono-system-servicemodel4.0a-cil libmono-system-windows-forms4.0-cil \
               libmono-system-management4.0-cil mariadb-server xvfb xauth; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi

if ! mysqladmin ping >/dev/null 2>&1; then
    service mariadb start || (mysqld_safe >/tmp/mysqld.log 2>&1 &)
    for i in $(seq 60); do mysqladmin ping >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -e "DROP DATABASE IF EXISTS gesdes; DROP DATABASE IF EXISTS sidunea;"
mysql < db/schema.sql

dotnet build tests/GDESPACHO.Servidor.Tests/GDESPACHO.Servidor.Tests.csproj -c Release
cd tests/GDESPACHO.Servidor.Tests/bin/Release/net48
# xvfb-run starts a fresh Xvfb on a free display for each run and waits until it answers (a socket
# left in /tmp/.X11-unix by an earlier server is no sign of one running); timeout ends a hung run.
xvfb=(xvfb-run -a -s "-screen 0 1024x768x24" timeout 1200)
"${xvfb[@]}" mono GDESPACHO.Servidor.Tests.exe -class- GDESPACHO.Servidor.Tests.ExitTests
"${xvfb[@]}" mono GDESPACHO.Servidor.Tests.exe -class GDESPACHO.Servidor.Tests.ExitTests
