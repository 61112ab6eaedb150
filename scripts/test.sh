#!/usr/bin/env bash
# Builds and starts the portal (scripts/start.sh), then runs the end-to-end tests against it.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
"$ROOT/scripts/start.sh"
cd "$ROOT/tests/IntranetTests"
dotnet test -nologo "$@"
