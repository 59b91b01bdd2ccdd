#!/usr/bin/env bash
# Serves the configuration and geocoding on 127.0.0.1:8765, runs the example (plain|pony|advanced|test|one; commands on stdin), stops it.
root="$(cd "$(dirname "$0")/.." && pwd)"
python3 "$root/stubs/config_server.py" 8765 "$root/Assets/config" >/dev/null 2>&1 &
server=$!
trap 'kill $server 2>/dev/null' EXIT
for _ in $(seq 50); do
  (exec 3<>/dev/tcp/127.0.0.1/8765) 2>/dev/null && break
  sleep 0.1
done
dotnet run --project "$root/example" -- "$@"
