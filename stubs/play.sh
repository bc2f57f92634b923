#!/usr/bin/env bash
# Starts the score service stand-in on 127.0.0.1, then the game in the console host (commands on
# standard input), with http_proxy pointing the game's score requests at the stand-in; stops the
# service at the end. Usage: bash stubs/play.sh [PORT]
set -e
cd "$(dirname "$0")/.."
port=${1:-5080}
build=$(dotnet build Beegger.slnx -v q --nologo -clp:ErrorsOnly) || { echo "$build"; exit 1; }
dotnet stubs/ScoreServer/bin/Debug/net10.0/ScoreServer.dll "http://127.0.0.1:$port" > /dev/null &
server=$!
trap 'kill $server' EXIT
until (echo > "/dev/tcp/127.0.0.1/$port") 2> /dev/null; do sleep 0.2; done
http_proxy="http://127.0.0.1:$port" dotnet stubs/SilverlightHost/bin/Debug/net10.0/SilverlightHost.dll
