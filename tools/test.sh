#!/usr/bin/env bash
# Builds everything, prepares a working copy of the stand-in host and runs every test project.
set -e
cd "$(dirname "$0")/.."
tools/build.sh
work="$PWD/out/testhost"
tools/prepare-host.sh "$work"
export MONO_REGISTRY_PATH="$work/registry" MONO_IOMAP=all
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
status=0 passed=0 failed=0
for dll in tests/*/bin/Debug/net48/*Tests.dll; do
    # The runner runs from the tests' folder: under Mono, Application.StartupPath (where the
    # program finds Applications.xml and Descriptors) is the folder of the process's exe.
    cp "$(dirname "$runner")"/xunit.console.exe* "$(dirname "$runner")"/xunit.runner.*.dll "$(dirname "$dll")/"
    xvfb-run -a mono "$(dirname "$dll")/xunit.console.exe" "$dll" -noappdomain -parallel none | tee out/xunit.log || status=1
    set -- $(sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' out/xunit.log | tail -n 1)
    [ $# -eq 4 ] || { status=1; continue; }
    passed=$((passed + $1 - $2 - $3 - $4)) failed=$((failed + $2 + $3))
done
echo "tests: $passed passed, $failed failed"
[ "$failed" -eq 0 ] && exit $status || exit 1
