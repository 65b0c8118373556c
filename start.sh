#!/usr/bin/env bash
# Starts Adsense-Alert here under Xvfb with the stand-ins from stubs/: server.py (the web servers,
# reached through http_proxy, and SMTP on port 25) and dnsmasq (MX of alerts.test is localhost,
# asked through DNS_SERVER). Usage: ./start.sh [USER [PASSWORD [AMOUNT]]]
set -e
cd "$(dirname "$0")"
dotnet build src/Program.csproj -nologo -v q
trap 'kill $(jobs -p) 2>/dev/null' EXIT
python3 stubs/server.py 8080 "${1:-me@alerts.test}" "${2:-secret}" "${3:-12.34}" 25 &
dnsmasq -k --no-resolv --no-hosts --bind-interfaces --listen-address=127.0.0.1 --pid-file --port=5354 --mx-host=alerts.test,localhost,10 &
DNS_SERVER=127.0.0.1:5354 http_proxy=http://127.0.0.1:8080 xvfb-run -a mono src/bin/Debug/net48/Program.exe
