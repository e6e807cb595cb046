#!/usr/bin/env bash
# Builds the program, the stand-ins and the tests, then runs the tests (under Xvfb when there is no display).
set -eo pipefail
cd "$(dirname "$0")"
dotnet build -nologo -v q AgileNotesTouch.Tests.csproj
runner="$HOME/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
if [ -z "${DISPLAY:-}" ]; then
	display=97
	while [ -e /tmp/.X$display-lock ]; do display=$((display + 1)); done
	Xvfb :$display -screen 0 480x640x24 -noreset >/dev/null 2>&1 &
	xvfb=$!
	trap 'kill $xvfb' EXIT
	export DISPLAY=:$display
	sleep 1
fi
cd bin/Debug/net48
log="$(mktemp)"
status=0
# A home of its own, so that the settings the tests store leave the user's alone.
HOME="$(mktemp -d)" mono "$runner" AgileNotesTouch.Tests.dll -noshadow -parallel none | tee "$log" || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\).*/echo "$((\1 - \2 - \3)) passed, $((\2 + \3)) failed"/p' "$log" | sh
exit $status
