#!/usr/bin/env bash
# Builds everything and runs all tests under Xvfb: ./test.sh
set -e
here=$(cd "$(dirname "$0")" && pwd)
dotnet build "$here/JallaNia.sln" -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
export MONO_IOMAP=all
set +e
xvfb-run -a -s "-screen 0 1280x1024x24" \
    mono "$runner" "$here/tests/JallaNia.Tests/bin/Debug/net48/JallaNia.Tests.dll" -parallel none -noshadow | tee /tmp/jallania-tests.log
rc=${PIPESTATUS[0]}
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' /tmp/jallania-tests.log | tail -1 |
    while read total errors failed skipped; do echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; done
exit $rc
