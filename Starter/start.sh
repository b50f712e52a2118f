#!/usr/bin/env bash
# Starts the instrument as it boots, or one of its programs on its own:
#   Starter/start.sh [Starter|Initialization|SuperSverker|AutoExec]   (default Starter)
# Lays out /SDMemory (its SD card) with the built programs in /SDMemory/SuperSverker and the
# registry backup RegBackUp.txt, then runs the program under Mono with the stand-ins (Windows CE,
# the boards on the CAN bus) on $DISPLAY, or on an Xvfb display when none is set. The registry
# starts empty, as on the device; Starter restores it from the backup (RegBackUp_A.txt, written at
# the power button, wins over the factory RegBackUp.txt), and for a program started on its own the
# same restore (Halloween's RegistryWrapper.RegLoad, as Starter calls it) runs first.
# Run ./build.sh first.
set -eo pipefail
cd "$(dirname "$0")/.."
program=${1:-Starter}
sd=/SDMemory
mkdir -p "$sd/SuperSverker" "$sd/Logs"
cp -a bin/. "$sd/SuperSverker/"
cp Starter/RegBackUp.txt "$sd/RegBackUp.txt"
export MONO_IOMAP=all MONO_REGISTRY_PATH="$PWD/run/starter-registry" WINCE_DIR="$PWD/run/starter-wince"
export CAN_BUS="Boards.BoardsCan, Boards"
rm -rf "$MONO_REGISTRY_PATH" "$WINCE_DIR"
mkdir -p "$WINCE_DIR/events"
if [ "$program" != Starter ]; then
  (cd "$sd/SuperSverker" && csharp -r:Halloween.dll -e 'new RegistryWrapper.RegLoad(@"\SDMemory\RegBackUp");' >/dev/null)
fi
# With MULTIMETER_PORT set, the boards' stand-in starts the multimeter's stand-in on loopback at that
# port (the factory calibration's meter), and the program runs in a network namespace of its own
# (needs root) whose loopback has a second address, 127.0.0.2: the instrument's second interface.
netns=()
if [ -n "$MULTIMETER_PORT" ]; then
  netns=(unshare -n sh -c 'ip link set lo up && ip addr add 127.0.0.2/8 dev lo && exec "$@"' netns)
fi
if [ -n "$DISPLAY" ]; then
  exec "${netns[@]}" mono "$sd/SuperSverker/$program.exe"
fi
exec "${netns[@]}" xvfb-run -a -s "-screen 0 1024x768x24" mono "$sd/SuperSverker/$program.exe"
