#!/usr/bin/env bash
# Installs what is missing (Debian: mono-complete, mono-fastcgi-server4, nginx-light), builds the site,
# starts it with its stand-ins on a fresh sample database, runs the tests and stops it again.
set -euo pipefail
cd "$(dirname "$0")"
missing=""
for package in mono-complete mono-fastcgi-server4 nginx-light; do
    dpkg -s "$package" >/dev/null 2>&1 || missing="$missing $package"
done
if [ -n "$missing" ]; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y $missing
fi
dotnet build WebOrder.csproj -c Release
./start.sh --background
trap './start.sh --stop' EXIT
dotnet test tests
