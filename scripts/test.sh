#!/usr/bin/env bash
# Builds, starts the site on a fresh database, runs the tests against it over HTTP, stops the site
# and prints "N passed, N failed".
set -u
cd "$(dirname "$0")/.."
export PORT=${PORT:-8080} CYVEDEX_URL="http://127.0.0.1:${PORT:-8080}"
bash scripts/stop.sh
FRESH_DB=1 bash scripts/start.sh || { bash scripts/stop.sh; echo "0 passed, 1 failed"; exit 1; }
rm -rf tests/TestResults
dotnet test tests/CyveDex.Tests/CyveDex.Tests.csproj -nologo --logger "trx;LogFileName=results.trx" --results-directory tests/TestResults ${TEST_FILTER:+--filter "$TEST_FILTER"}
rc=$?
bash scripts/stop.sh
python3 - <<'P'
import glob, re
text = "".join(open(f).read() for f in glob.glob("tests/TestResults/*.trx"))
m = re.search(r'<Counters [^>]*', text)
get = lambda k: int(re.search(k + r'="(\d+)"', m.group(0)).group(1)) if m else 0
print(f"{get('passed')} passed, {get('failed') + get('error') + get('timeout') + get('aborted')} failed")
P
exit $rc
