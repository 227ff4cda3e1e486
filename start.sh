#!/bin/bash
# Starts the program under Mono; arguments go to the program (e.g. /DataDir=<folder>).
cd "$(dirname "$0")"
export MONO_IOMAP=all
export ProgramData="${ProgramData:-$HOME/.local/share}"
export PATH="$PWD/stubs/Explorer:$PATH"   # the explorer.exe stand-in
exe=Prolog/bin/Release/Prolog.exe
[ -f "$exe" ] || dotnet build Prolog.slnx -c Release -nologo -v q || exit 1
if [ -z "$DISPLAY" ]; then exec xvfb-run -a mono "$exe" "$@"; else exec mono "$exe" "$@"; fi
