#!/bin/bash
# Builds everything and runs the tests under Mono; ends with "N passed, N failed".
set -o pipefail
cd "$(dirname "$0")"
dotnet build Prolog.slnx -c Release -nologo -v q || exit 1
runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe
export MONO_IOMAP=all
# some tests open forms: they need a display
xvfb=""; [ -z "$DISPLAY" ] && xvfb="xvfb-run -a"
# AdsLink's test opens a pty as its serial port: the shim lets Mono's SerialPort set DTR/RTS/break there
preload=""
command -v gcc >/dev/null && gcc -shared -fPIC -o tests/Prolog.Tests/bin/ioctl-shim.so stubs/Ads90StandIn/ioctl-shim.c -ldl && preload="LD_PRELOAD=$PWD/tests/Prolog.Tests/bin/ioctl-shim.so"
$xvfb env $preload mono "$runner" tests/Prolog.Tests/bin/Release/Prolog.Tests.dll -noshadow -xml tests/Prolog.Tests/bin/results.xml
rc=$?
line=$(grep -o '<assembly [^>]*' tests/Prolog.Tests/bin/results.xml 2>/dev/null | head -1)
passed=$(echo "$line" | sed -n 's/.* passed="\([0-9]*\)".*/\1/p')
failed=$(echo "$line" | sed -n 's/.* failed="\([0-9]*\)".*/\1/p')
echo "${passed:-0} passed, ${failed:-1} failed"
[ $rc -eq 0 ] && [ "${failed:-1}" = 0 ]
