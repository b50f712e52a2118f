#!/usr/bin/env bash
# Starts the main program alone, as Starter would after Initialization: lays out /SDMemory (its SD
# card) with the built programs in /SDMemory/SuperSverker, restores a registry of the run
# (run/supersverker) from the factory backup 002_Starter/RegBackUp.txt through the code's own
# RegistryWrapper.RegLoad, then runs SuperSverker.exe under Mono with the stand-ins (Windows CE,
# the boards on the CAN bus) on $DISPLAY, or on an Xvfb display when none is set.
# Run ./build.sh first.
set -eo pipefail
cd "$(dirname "$0")/.."
sd=/SDMemory
r="$PWD/run/supersverker"
mkdir -p "$sd/SuperSverker" "$sd/Logs"
cp -a bin/. "$sd/SuperSverker/"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$r/registry" WINCE_DIR="$r/wince"
export CAN_BUS="Boards.BoardsCan, Boards"
rm -rf "$r"
mkdir -p "$WINCE_DIR/events"
cp 002_Starter/RegBackUp.txt "$r/RegBackUp.txt"
csharp -r:"$sd/SuperSverker/Halloween.dll" -e "new RegistryWrapper.RegLoad(\"$r/RegBackUp\");" >/dev/null
cd "$sd/SuperSverker"
if [ -n "$DISPLAY" ]; then
  exec mono SuperSverker.exe
fi
exec xvfb-run -a -s "-screen 0 1024x768x24" mono SuperSverker.exe
