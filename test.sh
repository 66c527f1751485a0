#!/usr/bin/env bash
# Builds every project of Embedded.sln into bin/ and runs all the xunit tests under Xvfb and Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Embedded.sln -nologo -v q
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
export MONO_IOMAP=all
xvfb-run -a mono "$runner" bin/*Tests.dll -noshadow | tee bin/test-output.txt
grep -E "^ +[A-Za-z]+Tests +Total" bin/test-output.txt | awk '{t+=$3; e+=$5; f+=$7} END {gsub(",","",t); print "Total: " t-e-f " passed, " f+e " failed"}'
