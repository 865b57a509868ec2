#!/usr/bin/env bash
# Prepares a working copy of the stand-in host in <workdir> (outside git; fresh on every run):
#   <workdir>/host       copy of stubs/host, plus Programs/Runtime/a4wapi.dll (out/, from
#                        tools/build.sh) and Programs/Runtime/accpac.exe (built from stubs/host-src)
#   <workdir>/registry   HKEY_LOCAL_MACHINE values in Mono's registry layout: the host's
#                        Programs, SharedData and Edition, and the system ODBC DSN A4WDSN.
# Run programs against it with MONO_REGISTRY_PATH=<workdir>/registry.
set -e
cd "$(dirname "$0")/.."
[ $# -eq 1 ] || { echo "usage: tools/prepare-host.sh <workdir>" >&2; exit 2; }
[ -f out/a4wapi.dll ] || { echo "out/a4wapi.dll is missing: run tools/build.sh first" >&2; exit 1; }
mkdir -p "$1"
work="$(cd "$1" && pwd)"
host="$work/host"
registry="$work/registry"

rm -rf "$host" "$registry"
cp -r stubs/host "$host"
mkdir -p "$host/SharedData/COMPANY"
cp out/a4wapi.dll "$host/Programs/Runtime/a4wapi.dll"
mcs -nologo -target:exe -out:"$host/Programs/Runtime/accpac.exe" stubs/host-src/accpac.cs

# Escapes text for an XML value.
xml() {
    printf '%s' "$1" | sed -e 's/&/\&amp;/g' -e 's/</\&lt;/g' -e 's/>/\&gt;/g' -e 's/"/\&quot;/g'
}

# Writes one key: reg_key <key path, lower case, '/' separated> <name> <type> <value> ...
reg_key() {
    local dir="$registry/LocalMachine/$1"
    shift
    mkdir -p "$dir"
    {
        echo "<values>"
        while [ $# -ge 3 ]; do
            printf '<value name="%s"\ntype="%s">%s</value>\n' "$(xml "$1")" "$2" "$(xml "$3")"
            shift 3
        done
        echo "</values>"
    } > "$dir/values.xml"
}

reg_key "software/accpac international, inc./accpac/configuration" \
    Programs string "$host/Programs" \
    SharedData string "$host/SharedData" \
    Edition int 3
reg_key "software/odbc/odbc.ini/a4wdsn" \
    Driver string "SQL Server" \
    Server string "DSNSRV01" \
    Database string "master"
echo "stand-in host ready in $work"
