#!/usr/bin/env bash
# Starts one stand-in phone with the app: ./start.sh --data DIR [--locale LOCALE]
# Builds, starts the server stand-in in the background unless it already answers on SERVER_PORT (default 8888),
# points the phone at it, and reads the phone's console commands from standard input (see README).
set -euo pipefail
cd "$(dirname "$0")"
port=${SERVER_PORT:-8888}
run=$PWD/.run
mkdir -p "$run"
for project in example stubs/Server; do
	out=$(dotnet build "$project" -v q -nologo 2>&1) || { echo "$out" >&2; exit 1; }
done
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
	SERVER_PORT=$port SERVER_CA_FILE="$run/ca.pem" nohup dotnet stubs/Server/bin/Debug/net10.0/Server.dll >"$run/server.log" 2>&1 &
	for _ in $(seq 100); do
		grep -q "listening on" "$run/server.log" 2>/dev/null && break
		sleep 0.1
	done
fi
export HTTP_PROXY=http://127.0.0.1:$port HTTPS_PROXY=http://127.0.0.1:$port SSL_CERT_FILE=$run/ca.pem
exec dotnet example/bin/Debug/net10.0/example.dll "$@"
