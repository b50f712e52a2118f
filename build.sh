#!/usr/bin/env bash
# Builds every assembly into bin/ and runs the tests under Mono with an Xvfb display.
# Last line: "N passed, N failed"; exits non-zero on a failure.
set -eo pipefail
cd "$(dirname "$0")"
stubs/wince/build.sh
dotnet build Relay.sln -nologo -v:q
runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
export MONO_IOMAP=all MONO_REGISTRY_PATH="$PWD/run/test-registry" WINCE_DIR="$PWD/run/test-wince"
rm -rf run/test-registry run/test-wince; mkdir -p run
set +e
xvfb-run -a mono "$runner" tests/bin/Tests.dll -noshadow -parallel none -xml run/tests.xml | tee run/tests.log
rc=$?
set -e
python3 - <<'PY'
import xml.etree.ElementTree as E
a = E.parse('run/tests.xml').getroot().find('assembly')
print('%s passed, %s failed' % (a.get('passed'), int(a.get('failed')) + int(a.get('errors', '0'))))
PY
exit $rc
