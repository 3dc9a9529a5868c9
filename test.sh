#!/usr/bin/env bash
# Builds everything, starts the route service stand-in, runs the route client's suite and
# GarraDor's suite (which drives the control panel, under xvfb-run) against it, and stops the
# stand-in.
cd "$(dirname "$0")"
set -o pipefail
dotnet build stubs/RouteServer/RouteServer.csproj -nologo -v q || exit 1
dotnet build daldavel.GarraDor/GarraDor.csproj -nologo -v q || exit 1
mono stubs/RouteServer/bin/Debug/net48/RouteServer.exe > route-server.log 2>&1 &
server=$!
trap 'kill $server' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/8231) 2>/dev/null && break; sleep 0.2; done
export MONO_IOMAP=all
status=0
(cd daldavel.XMLRouteClient/bin/Debug/net48 && HOME=$(mktemp -d) mono XMLRouteClient.exe) | tee test-output.log || status=1
(cd daldavel.GarraDor/bin/Debug/net48 && HOME=$(mktemp -d) xvfb-run -a mono dotUnit.exe GarraDor.exe daldavel.GarraDor.MainTestSuite) | tee -a test-output.log || status=1
# both suites together
grep -E '^[0-9]+ passed, [0-9]+ failed$' test-output.log | awk '{p += $1; f += $3} END {print p " passed, " f " failed"}'
exit $status
