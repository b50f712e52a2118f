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
timeout 2700 xvfb-run -a mono "$runner" tests/bin/Tests.dll -noshadow -parallel none -xml "$t/tests.xml" | tee "$t/tests.log"
rc=$?
set -e
python3 - "$t/tests.xml" <<'PY'
import sys, xml.etree.ElementTree as E
a = E.parse(sys.argv[1]).getroot().find('assembly')
print('%s passed, %s failed' % (a.get('passed'), int(a.get('failed')) + int(a.get('errors', '0'))))
PY
exit $rc
