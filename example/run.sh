#!/usr/bin/env bash
# Starts the app as Android would, on the stand-in device, against the stand-in servers:
# builds what it needs, starts stubs/Services on 127.0.0.1, points the app at it, runs the
# launcher with this terminal's input, and stops the server when the app ends.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build example/example.csproj -v q -nologo >/dev/null
dotnet build stubs/Services/Services.csproj -v q -nologo >/dev/null
port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("127.0.0.1", 0)); print(s.getsockname()[1])')
dotnet stubs/Services/bin/Debug/net10.0/Services.dll --urls "http://127.0.0.1:$port" &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
export JALDERO_APPWS_URL="http://127.0.0.1:$port/Services/APP.asmx"
export JALDERO_SMSWS_URL="http://127.0.0.1:$port/Services/SMS.asmx"
dotnet example/bin/Debug/net10.0/example.dll
