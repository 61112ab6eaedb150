#!/usr/bin/env bash
# Builds and starts the portal (scripts/start.sh), then runs the end-to-end tests against it.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
# the news and weather modules read the stand-in feeds in stubs/ (the app reads this file when it starts)
mkdir -p "$ROOT/.run"
cat >"$ROOT/.run/Intranet.appSettings.config" <<EOF
<appSettings>
	<add key="NewsFeedURL" value="http://127.0.0.1:8080/stubs/news/{0}.xml" />
	<add key="WeatherFeedURL" value="http://127.0.0.1:8080/stubs/weather/{0}.xml" />
</appSettings>
EOF
"$ROOT/scripts/start.sh"
cd "$ROOT/tests/IntranetTests"
dotnet test -nologo "$@"
