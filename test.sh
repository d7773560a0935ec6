#!/usr/bin/env bash
# Builds every program (PrintUI, LanriZo, ValdeVel, the stand-ins in stubs/) and runs all tests under Mono,
# under Xvfb when no display is set. Ends with the line "N passed, N failed".
set -uo pipefail
cd "$(dirname "$0")"
dotnet build 002_LanriZo/src/ValdeVel/ValdeVel.csproj -nologo -v q || exit 1
dotnet build tests/Tests.csproj -nologo -v q || exit 1
xvfb=""
[ -z "${DISPLAY:-}" ] && xvfb="xvfb-run -a"
out=$(mktemp)
$xvfb mono "${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe" tests/bin/Debug/net48/Tests.dll | tee "$out"
status=$?
awk -F'[:,] *' '/Total:/ { print $2 - $4 - $6 - $8 " passed, " $4 + $6 " failed" }' "$out"
rm -f "$out"
exit $status
