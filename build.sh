#!/usr/bin/env bash
# Builds every project of SelectionTool.sln and runs every test assembly under Mono.
# Ends with one line: "tests: N passed, N failed"; exits non-zero when a build or a test fails.
set -u
cd "$(dirname "$0")"

if ! command -v mono >/dev/null 2>&1; then
  apt-get update && apt-get install -y mono-complete || exit 1
fi

dotnet build SelectionTool.sln -v quiet -nologo || exit 1

runner=$(ls "${NUGET_PACKAGES:-$HOME/.nuget/packages}"/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe)
export MONO_IOMAP=all
passed=0
failed=0
status=0
mkdir -p test-results
for dll in tests/*/bin/Debug/*.Tests.dll; do
  [ -e "$dll" ] || continue
  name=$(basename "$dll" .dll)
  rm -f "test-results/$name.xml"
  # Mono can deadlock while xunit unloads the test domain after the last test, when the domain's timer
  # thread is aborted in the middle of a sort; such a run is stopped after five minutes and run once more.
  timeout 300 mono "$runner" "$dll" -noshadow -xml "test-results/$name.xml"
  rc=$?
  if [ "$rc" -eq 124 ]; then
    timeout 300 mono "$runner" "$dll" -noshadow -xml "test-results/$name.xml"
    rc=$?
  fi
  [ "$rc" -eq 0 ] || status=1
  ok=$(grep -o 'passed="[0-9]*"' "test-results/$name.xml" | head -1 | grep -o '[0-9]*')
  fails=$(grep -o 'failed="[0-9]*"' "test-results/$name.xml" | head -1 | grep -o '[0-9]*')
  errors=$(grep -o 'errors="[0-9]*"' "test-results/$name.xml" | head -1 | grep -o '[0-9]*')
  passed=$((passed + ${ok:-0}))
  failed=$((failed + ${fails:-0} + ${errors:-0}))
done

echo "tests: $passed passed, $failed failed"
[ "$failed" -eq 0 ] && [ "$status" -eq 0 ]
