#!/bin/bash
# Builds the site, the stand-ins and the tests, then runs every test under Mono.
set -e
cd "$(dirname "$0")"
exec 9>/tmp/purchase-build.lock; flock 9  # one build at a time on this machine
npm install --no-audit --no-fund --silent
dotnet build stubs/sqlserver -c Release -o stubs/sqlserver/out -v q -nologo
dotnet build stubs/mail -c Release -o stubs/mail/out -v q -nologo
dotnet build tests/Purchase.Tests.csproj -v q -nologo
flock -u 9
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
set +e
MONO_IOMAP=all mono "$runner" tests/bin/Debug/net48/Purchase.Tests.dll -noappdomain -parallel none "$@" | tee /tmp/purchase-tests-$$.log
rc=${PIPESTATUS[0]}
# The plain closing line: passed and failed counts from xunit's summary.
grep -o 'Total: [0-9]*, Errors: [0-9]*, Failed: [0-9]*, Skipped: [0-9]*' /tmp/purchase-tests-$$.log | tail -1 |
  awk -F'[:,] *' '{ printf "%d passed, %d failed, %d skipped\n", $2-$4-$6-$8, $4+$6, $8 }'
exit $rc
