#!/usr/bin/env bash
# Starts the game: the host plays the engine's part and reads commands from standard input.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build host -v q -nologo > /dev/null
exec dotnet host/bin/Debug/net10.0/Host.dll
