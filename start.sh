#!/usr/bin/env bash
# Starts the server stand-in on 127.0.0.1 and the game in the host stand-in against it.
# Type commands on standard input (see the README): look, click PATH [right|middle], type PATH TEXT,
# drag FROM TO (TO a path or screen points X,Y ...), choose PATH OPTION, key KEY, link URL, wait SECONDS, quit.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/Server/Server.csproj -v:q -nologo >&2
dotnet build stubs/Host/Host.csproj -v:q -nologo >&2
dotnet stubs/Server/bin/Debug/net10.0/Server.dll --port "${MIRAGE_SERVER_PORT:-8090}" < /dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
sleep 1
dotnet stubs/Host/bin/Debug/net10.0/MirageHost.dll
