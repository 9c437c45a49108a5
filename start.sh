#!/usr/bin/env bash
# Starts one stand-in phone with the app: ./start.sh --data DIR [--locale LOCALE]
# The phone's console commands are read from standard input (see README).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build example -v q -nologo >&2
exec dotnet example/bin/Debug/net10.0/example.dll "$@"
