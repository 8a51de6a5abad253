#!/bin/sh
# Starts COM_update here, where there is no RTK receiver and Mono leaves two serial gaps: builds
# the stand-ins, starts the receiver stand-in (arguments: port link and version, passed on to
# rtk_receiver.py), runs the program through SerialEvents.exe with ptyserial.so preloaded, and
# stops the receiver stand-in when the window closes.
set -e
cd "$(dirname "$0")/.."
gcc -shared -fPIC -o stubs/ptyserial.so stubs/ptyserial.c -ldl
dotnet build stubs/SerialEvents.csproj >/dev/null
python3 stubs/rtk_receiver.py "$@" &
trap 'kill $!' EXIT
LD_PRELOAD="$PWD/stubs/ptyserial.so" mono stubs/bin/Debug/net48/SerialEvents.exe
