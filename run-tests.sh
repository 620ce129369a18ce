#!/usr/bin/env bash
# Builds BRIRIBEX and runs all its tests under Mono and Xvfb, with HOME in a fresh temporary folder.
set -e
cd "$(dirname "$0")"
dotnet build BRIRIBEX.sln -v q -nologo
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
export HOME="$(mktemp -d)"
# No sound card here: message boxes' system sounds go to ALSA's null device
printf 'pcm.!default { type null }\n' > "$HOME/.asoundrc"
# The update checks every MainForm starts go to this machine, not to the vendor (nothing listens there)
export BRIRIBEX_UPDATE_URL="http://127.0.0.1:9/"
log="$HOME/xunit.log"
: > "$log"   # there before tail follows it
# The stand-ins for the Windows programs the console starts (explorer.exe, code, where); they log to BRIRIBEX_STUB_LOG
export PATH="$PWD/stubs/bin:$PATH" BRIRIBEX_STUB_LOG="$HOME/stub-calls.log"
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/BRIRIBEX.Tests.dll -noshadow -appdomains denied "$@" > "$log" 2>&1 &
runner=$!
tail -n +1 -f "$log" --pid=$runner &
# Mono sometimes lingers after the runner has printed its summary: give it 10 s, then end it
while kill -0 $runner 2>/dev/null; do
  if grep -q "Total: [0-9]*, Errors:" "$log"; then
    for _ in $(seq 10); do kill -0 $runner 2>/dev/null && sleep 1; done
    pkill -P $runner 2>/dev/null || true; kill $runner 2>/dev/null || true
    break
  fi
  sleep 1
done
wait $runner 2>/dev/null || true
sleep 1
grep -Eq "Total: [0-9]+, Errors: 0, Failed: 0," "$log"
