#!/usr/bin/env bash
# The start: brings up the config server stand-in, then plays the game in the host on typed input
# (standard input). The player's data stays in ./data between runs (or DATA=folder). The server stops with the host.
cd "$(dirname "$0")/.."
stubs/config-server/serve.sh >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/18765) 2>/dev/null && break; sleep 0.1; done
dotnet run --project host -v q -- --data "${DATA:-data}"
