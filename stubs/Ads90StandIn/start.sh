#!/bin/bash
# Starts the ADS90 stand-in on one end of a pty pair (socat) and prints how to start the program
# so that its AdsLink reaches it: the shim lets Mono's SerialPort open the other end.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
run=${ADS90_DIR:-/tmp/ads90}
mkdir -p "$run"
gcc -shared -fPIC -o "$run/ioctl-shim.so" "$here/ioctl-shim.c" -ldl
socat pty,raw,echo=0,link="$run/device" pty,raw,echo=0,link="$run/port" &
trap "kill $!" EXIT
sleep 1
stty -F "$run/device" raw -echo
echo "Program: LD_PRELOAD=$run/ioctl-shim.so xvfb-run -a mono Prolog.exe; port: $(readlink "$run/port")"
mono "$here/bin/Release/Ads90StandIn.exe" "$run/device"
