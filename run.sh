#!/usr/bin/env bash
# Start: builds the loader and the accounting stand-in into bin/, serves updates/ as newest version
# ${1:-1.0.0.0} with the update service stand-in, and runs the loader from bin/.
cd "$(dirname "$0")" || exit 2
dotnet build src -c Release -o bin -nologo -v q >/dev/null && mcs -out:bin/GARRERIAAccounting.exe stubs/Accounting.cs || exit 1
mkdir -p updates
python3 stubs/update_service.py 18080 updates "${1:-1.0.0.0}" & server=$!
trap 'kill $server' EXIT
sleep 1
cd bin && MONO_IOMAP=all http_proxy=http://127.0.0.1:18080 mono Loader.exe
