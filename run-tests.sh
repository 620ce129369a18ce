#!/usr/bin/env bash
# Builds BRIRIBEX and runs all its tests under Mono and Xvfb, with HOME in a fresh temporary folder.
set -e
cd "$(dirname "$0")"
dotnet build BRIRIBEX.sln -v q -nologo
packages="${NUGET_PACKAGES:-$HOME/.nuget/packages}"
export HOME="$(mktemp -d)"
# The stand-ins for the Windows programs the console starts (explorer.exe, code, where); they log to BRIRIBEX_STUB_LOG
export PATH="$PWD/stubs/bin:$PATH" BRIRIBEX_STUB_LOG="$HOME/stub-calls.log"
xvfb-run -a mono "$packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe" \
  tests/bin/Debug/net48/BRIRIBEX.Tests.dll -noshadow "$@"
