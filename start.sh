#!/usr/bin/env bash
# Starts the game: the game-server stand-in on 127.0.0.1 in the background, and the host, which
# plays the engine's part and reads commands from standard input. GAME_SERVER_PORT picks the port.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Game.slnx -v q -nologo > /dev/null
port="${GAME_SERVER_PORT:-8284}"
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll "$port" > /dev/null &
server=$!
trap 'kill $server 2>/dev/null' EXIT
export GAME_SERVER_URL="http://127.0.0.1:$port/AT4/"
for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep 0.1; done
dotnet host/bin/Debug/net10.0/Host.dll
