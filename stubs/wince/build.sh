#!/usr/bin/env bash
# Builds the Windows CE stand-in (wince.c) into bin/libwince.so and links it, in bin/ and
# tests/bin/, under the file names Mono probes for the DLL names of the code's [DllImport]s:
# "coredll.dll" -> libcoredll.so, "I2CSDK.DLL" -> libI2CSDK.DLL.so ...
set -eo pipefail
cd "$(dirname "$0")/../.."
mkdir -p bin tests/bin
gcc -shared -fPIC -O2 -Wall -o bin/libwince.so stubs/wince/wince.c -lpthread
for dir in bin tests/bin; do
  for name in coredll Coredll SuperSverkerHW i2csdk PInvoke; do
    ln -sf "$(realpath --relative-to="$dir" bin/libwince.so)" "$dir/lib$name.so"
  done
done
