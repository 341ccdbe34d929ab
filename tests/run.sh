#!/usr/bin/env bash
# Builds the program, its native stand-ins and the tests, then runs the tests under Mono and Xvfb.
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
bash "$top/stubs/native/build.sh"
dotnet build "$top/tests/MOHAAC.Tests.csproj" -c Release -nologo -v q
cd "$top/tests/bin/Release/net48"
export MONO_IOMAP=all LD_LIBRARY_PATH="$top/stubs/bin" MONO_CONFIG="$top/stubs/bin/mono-config" windir="$top/stubs/windir"
xvfb-run -a -s "-screen 0 1280x1024x24" mono xunit.console.exe MOHAAC.Tests.dll -noappdomain -parallel none "$@"
