#!/usr/bin/env bash
# Builds if needed, starts the app's server stand-in (unless one already answers at its address) and runs
# the app on the device stand-in, which takes its commands from stdin (piped in or typed).
# Usage: ./run.sh renvaLor|MeltaTor [device options]
set -e
app=$1; shift
cd "$(dirname "$0")"
case "$app" in
	renvaLor) var=RENVALOR_SERVER; url=${RENVALOR_SERVER:-http://127.0.0.1:8085/} ;;
	MeltaTor) var=MELTATOR_SERVER; url=${MELTATOR_SERVER:-http://127.0.0.1:8086/} ;;
	*) echo "usage: $0 renvaLor|MeltaTor" >&2; exit 2 ;;
esac
export "$var=$url"
dotnet build -nologo -v q Apps.slnx >&2
if ! curl -s -o /dev/null "${url}ping" ; then
	mono "stubs/${app}Server/bin/Debug/net48/${app}Server.exe" --url "$url" > "/tmp/${app}Server.log" 2>&1 &
	server=$!
	trap 'kill $server' EXIT
	sleep 1
fi
mono stubs/Android/Device/bin/Debug/net48/Device.exe "$app/bin/Debug/net48/$app.dll" "$@"
