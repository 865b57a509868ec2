#!/usr/bin/env bash
# Builds the native stand-in of the host's API, the library, the program and the test projects.
set -e
cd "$(dirname "$0")/.."
mkdir -p out
gcc -shared -fPIC -O2 -Wall -o out/a4wapi.dll stubs/a4wapi/a4wapi.c
for proj in LansaTra.AccpacAPI/LansaTra.AccpacAPI.csproj CopyCompany/CopyCompany.csproj tests/*/*.csproj; do
    [ -f "$proj" ] || continue
    dotnet build -nologo -v q -clp:ErrorsOnly "$proj"
done
