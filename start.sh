#!/usr/bin/env bash
# Builds (when needed) and starts JuGeMu Viewer: ./start.sh [file.jp2]
# Without a display it runs under Xvfb.
set -e
here=$(cd "$(dirname "$0")" && pwd)
exe="$here/002_JallaNiaViewer/bin/Debug/net48/JallaNia.Viewer.exe"
[ -f "$exe" ] || dotnet build "$here/JallaNia.sln" -nologo -v q >&2
export MONO_IOMAP=all
if [ -n "$DISPLAY" ]; then
    exec mono "$exe" "$@"
else
    exec xvfb-run -a -s "-screen 0 1280x1024x24" mono "$exe" "$@"
fi
