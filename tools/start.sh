#!/usr/bin/env bash
# Starts CopyCompany on the stand-in host, the way a user starts it:
#   - builds everything (tools/build.sh) when the program is missing or a source is newer;
#   - prepares a fresh working copy of the stand-in host in out/host-start (tools/prepare-host.sh);
#   - copies the build output to out/host-start/app and points its Check for Updates address
#     (setting URLCheckForUpdates) at the stand-in notice stubs/updates/latest.xml;
#   - runs `mono CopyCompany.exe` there with MONO_IOMAP=all and MONO_REGISTRY_PATH set,
#     under xvfb-run when there is no display.
# Arguments are passed on to the program.
set -e
cd "$(dirname "$0")/.."
root="$PWD"
bin="CopyCompany/bin/Debug/net48"
exe="$bin/CopyCompany.exe"

if [ ! -f "$exe" ] || [ ! -f out/a4wapi.dll ] || [ -n "$(find CopyCompany LansaTra.AccpacAPI stubs \
        -type f -newer "$exe" -not -path '*/bin/*' -not -path '*/obj/*' -print -quit)" ]; then
    tools/build.sh
fi

work="$root/out/host-start"
tools/prepare-host.sh "$work"

app="$work/app"
rm -rf "$app"
cp -r "$bin" "$app"
notice="file://$root/stubs/updates/latest.xml"
sed -i "/name=\"URLCheckForUpdates\"/{n;s#<value>.*</value>#<value>${notice// /%20}</value>#}" "$app/CopyCompany.exe.config"

export MONO_IOMAP=all MONO_REGISTRY_PATH="$work/registry"
cd "$app"
if [ -n "$DISPLAY" ]; then
    exec mono CopyCompany.exe "$@"
else
    exec xvfb-run -a mono CopyCompany.exe "$@"
fi
