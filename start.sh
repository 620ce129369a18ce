#!/usr/bin/env bash
# Builds BRIRIBEX as it ships (Release) and starts it with the stand-ins beside it: the AI API server
# (127.0.0.1:8765, key local-key), the update server (127.0.0.1:8766, pointed at by BRIRIBEX_UPDATE_URL)
# and stubs/bin on the PATH.
set -e
cd "$(dirname "$0")"
dotnet build BRIRIBEX.sln -c Release -v q -nologo
python3 stubs/apiserver/apiserver.py --port 8765 --key local-key &
api=$!
python3 stubs/updateserver/server.py --port 8766 &
updates=$!
trap 'kill $api $updates 2>/dev/null' EXIT
export PATH="$PWD/stubs/bin:$PATH" BRIRIBEX_UPDATE_URL="http://127.0.0.1:8766/"
if [ -n "$DISPLAY" ]; then
  mono src/bin/Release/net48/BRIRIBEX.exe "$@"
else
  xvfb-run -a mono src/bin/Release/net48/BRIRIBEX.exe "$@"
fi
