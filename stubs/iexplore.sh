#!/bin/sh
# Stand-in for the device's browser, \Windows\iexplore.exe (installed as /Windows/iexplore.exe,
# where Mono looks for that path): prints the URL it is given, and appends it to the file named
# by IEXPLORE_LOG when that is set.
echo "$1"
if [ -n "$IEXPLORE_LOG" ]; then
	echo "$1" >> "$IEXPLORE_LOG"
fi
