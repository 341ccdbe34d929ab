#!/usr/bin/env bash
# Starts the web service stand-in and the program with the other stand-ins in place
# (http_proxy, LD_LIBRARY_PATH, MONO_CONFIG, windir, MONO_IOMAP); under Xvfb when there is no display.
set -euo pipefail
top=$(cd "$(dirname "$0")/.." && pwd)
bash "$top/stubs/native/build.sh"
dotnet build "$top/MOHAAC.csproj" -c Release -nologo -v q
python3 "$top/stubs/webservice.py" --port 8080 --account player:secret &
trap 'kill $!' EXIT
export http_proxy=http://127.0.0.1:8080 MONO_IOMAP=all LD_LIBRARY_PATH="$top/stubs/bin" MONO_CONFIG="$top/stubs/bin/mono-config" windir="$top/stubs/windir"
cd "$top/bin/Release/net48"
if [ -n "${DISPLAY:-}" ]; then mono MOHAAC.exe; else xvfb-run -a -s "-screen 0 1280x1024x24" mono MOHAAC.exe; fi
