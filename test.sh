#!/bin/bash
# Builds and starts the site with start.sh, then runs the tests against it.
set -e
cd "$(dirname "$0")"
./start.sh
dotnet test tests/Sample.Tests
