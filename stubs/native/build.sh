#!/bin/sh
# Builds the native stand-ins into stubs/bin: libuser32.so, libkernel32.so and the game stand-in MOHAA.exe,
# and mono-config: Debian's Mono config without its map that sends every kernel32.dll import to
# __Internal, so that Mono loads libkernel32.so (the scripts point MONO_CONFIG at it).
set -e
here=$(cd "$(dirname "$0")" && pwd)
out="$here/../bin"
mkdir -p "$out"
cc -shared -fPIC -O2 -o "$out/libuser32.so" "$here/user32.c" -lX11
cc -shared -fPIC -O2 -o "$out/libkernel32.so" "$here/kernel32.c"
cc -O2 -o "$out/MOHAA.exe" "$here/game.c" -lX11
sed '/<dllmap dll="i:kernel32.dll">/,/<\/dllmap>/d' /etc/mono/config > "$out/mono-config"
