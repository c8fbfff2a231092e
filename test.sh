#!/usr/bin/env bash
# Builds the program and its tests, then runs the tests under Mono with a virtual display.
set -uo pipefail
cd "$(dirname "$0")"
dotnet build tests/MBCWin.Tests.csproj -c Release -nologo -v:q -clp:NoSummary || exit 1
runner=$(ls -d "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
log=$(mktemp)
MONO_IOMAP=all xvfb-run -a mono "$runner" tests/bin/Release/net48/MBCWin.Tests.dll -noappdomain -parallel none "$@" 2>&1 | tee "$log"
rc=${PIPESTATUS[0]}
# The plain summary line: N passed, N failed.
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" |
  awk '{ printf "%d passed, %d failed, %d skipped\n", $1-$2-$3-$4, $2+$3, $4 }'
rm -f "$log"
exit $rc
