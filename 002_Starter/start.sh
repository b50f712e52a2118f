#!/usr/bin/env bash
# Starts the instrument as it boots: lays out /SDMemory (its SD card) with the built programs in
# /SDMemory/SuperSverker and the registry backup RegBackUp.txt, then runs Starter.exe under Mono
# with the stand-ins (Windows CE, the boards on the CAN bus) on $DISPLAY, or on an Xvfb display
# when none is set. The registry starts empty, as on the device, and Starter restores it from the
# backup (RegBackUp_A.txt, written at the power button, wins over the factory RegBackUp.txt).
# Run ./build.sh first.
set -eo pipefail
cd "$(dirname "$0")/.."
sd=/SDMemory
mkdir -p "$sd/SuperSverker" "$sd/Logs"
cp -a bin/. "$sd/SuperSverker/"
cp 002_Starter/RegBackUp.txt "$sd/RegBackUp.txt"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$PWD/run/starter-registry" WINCE_DIR="$PWD/run/starter-wince"
export CAN_BUS="Boards.BoardsCan, Boards"
rm -rf "$MONO_REGISTRY_PATH" "$WINCE_DIR"
mkdir -p "$WINCE_DIR/events"
if [ -n "$DISPLAY" ]; then
  exec mono "$sd/SuperSverker/Starter.exe"
fi
exec xvfb-run -a mono "$sd/SuperSverker/Starter.exe"
