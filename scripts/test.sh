#!/usr/bin/env bash
# Installs what is missing (Debian: mono-complete, mono-fastcgi-server4, nginx-light, curl),
# builds the module, the stand-in host and the tests, and runs the tests.
set -euo pipefail
cd "$(dirname "$0")/.."
missing=""
command -v mono > /dev/null || missing="$missing mono-complete"
command -v fastcgi-mono-server4 > /dev/null || missing="$missing mono-fastcgi-server4"
command -v nginx > /dev/null || missing="$missing nginx-light"
command -v curl > /dev/null || missing="$missing curl"
if [ -n "$missing" ]; then
  sudo=""
  [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q $missing
fi
dotnet build Welririx.CDR.Use.sln -nologo
# Mono's test host now and then crashes in the runtime itself (seen once in CI, on arm64), before
# any test fails: the servers it started are stopped and the tests are run once more.
out=$(mktemp)
if ! dotnet test Welririx.CDR.Use.sln -nologo --no-build 2>&1 | tee "$out"; then
  grep -q "Test host process crashed" "$out" || exit 1
  for run in .run/*/; do WX_PORT=$(basename "$run") bash scripts/stop.sh; done
  dotnet test Welririx.CDR.Use.sln -nologo --no-build
fi
