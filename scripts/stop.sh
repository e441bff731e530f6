#!/usr/bin/env bash
# Stops the site that scripts/start.sh started, by the process ids it wrote.
cd "$(dirname "$0")/.."
RUN="$(pwd)/.run"
for f in "$RUN/nginx.pid" "$RUN/fastcgi.pid"; do
    [ -f "$f" ] && kill "$(cat "$f")" 2>/dev/null
    rm -f "$f"
done
exit 0
