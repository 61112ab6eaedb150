#!/usr/bin/env bash
# Stops what scripts/start.sh started, by pid.
RUN=$(cd "$(dirname "$0")/.." && pwd)/.run
for p in nginx mono smtp mariadb; do
	[ -f "$RUN/$p.pid" ] && kill "$(cat "$RUN/$p.pid")" 2>/dev/null
	rm -f "$RUN/$p.pid"
done
exit 0
