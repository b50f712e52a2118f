#!/usr/bin/env bash
# Builds every assembly into bin/ and runs the tests under Mono with an Xvfb display.
# Last line: "N passed, N failed"; exits non-zero on a failure.
set -eo pipefail
cd "$(dirname "$0")"
stubs/wince/build.sh
dotnet build Relay.sln -nologo -v:q
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
# Each run keeps its registry, device state and results in a folder of its own.
t="$PWD/run/test-$$"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$t/registry" WINCE_DIR="$t/wince"
rm -rf "$t"; mkdir -p "$t"
set +e
# The tests run in a network namespace of their own whose loopback has a second address, as
# Starter/start.sh runs the program with MULTIMETER_PORT set (the factory calibration's test).
# The programs' own threads (state machine, meters) keep a process alive as on the device, so
# the runner is ended once it has written its results.
timeout 2700 unshare -n sh -c 'ip link set lo up && ip addr add 127.0.0.2/8 dev lo && exec "$@"' netns xvfb-run -a mono "$runner" tests/bin/Tests.dll -noshadow -noappdomain -parallel none -xml "$t/tests.xml" > "$t/tests.log" 2>&1 &
runner_pid=$!
tail -f "$t/tests.log" --pid=$runner_pid &
while kill -0 $runner_pid 2>/dev/null && [ ! -s "$t/tests.xml" ]; do sleep 2; done
for i in $(seq 15); do kill -0 $runner_pid 2>/dev/null && sleep 1; done
pkill -P $runner_pid 2>/dev/null; pkill -f "xunit.console.exe tests/bin/Tests.dll -noshadow -noappdomain -parallel none -xml $t/" 2>/dev/null
wait $runner_pid
set -e
python3 - "$t/tests.xml" <<'PY'
import sys, xml.etree.ElementTree as E
a = E.parse(sys.argv[1]).getroot().find('assembly')
failed = int(a.get('failed')) + int(a.get('errors', '0'))
print('%s passed, %s failed' % (a.get('passed'), failed))
sys.exit(1 if failed else 0)
PY
