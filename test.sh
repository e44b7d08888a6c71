#!/usr/bin/env bash
# Builds and starts the site (start.sh), lays the tests' own documents and runs the tests against it.
set -eu
cd "$(dirname "$0")"
bash start.sh
mariadb --no-defaults --socket=.data/mysql.sock <tests/seed.sql
dotnet test tests/CompareTransferDocument.Tests.csproj -nologo
