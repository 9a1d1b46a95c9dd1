#!/usr/bin/env bash
# Builds everything, then runs all tests with xunit's console runner under mono, in a virtual
# display (the window's tests need one).
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build All.slnx -nologo -v q
runner="$(dotnet nuget locals global-packages --list | sed 's/^global-packages: //')xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
export MONO_IOMAP=all
cd bin
# Six stand-in dongles of EnkyLCDongle's default vendor key, serial numbers 1001 to 1006, for its
# own tests; none of the window's vendor key (0).
ENKYLC_DONGLES=44454D4F:1001,44454D4F:1002,44454D4F:1003,44454D4F:1004,44454D4F:1005,44454D4F:1006 \
    xvfb-run -a mono "$runner" Tests.dll -noshadow -parallel none -notrait Dongles=Attached
# One stand-in dongle of the window's vendor key.
ENKYLC_DONGLES=0:2001 xvfb-run -a mono "$runner" Tests.dll -noshadow -parallel none -trait Dongles=Attached
