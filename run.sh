#!/bin/bash
# ./run.sh test  builds, starts the replacement server (and Xvfb when there is no display) and runs the tests.
# ./run.sh start does the same and starts the program instead.
set -euo pipefail
cd "$(dirname "$0")"

grep -q "www.portal.example" /etc/hosts ||
  echo "127.0.0.1 www.portal.example www.friendsapp.example www.solridor.example" >> /etc/hosts
mkdir -p stubs/feed
[ -f stubs/feed/Silk.NET.WebGPU.Extensions.WGPU.2.23.0.nupkg ] ||
  dotnet pack stubs/Silk.NET.WebGPU.Extensions.WGPU -o stubs/feed
dotnet build stubs/server
dotnet build tests

run_dir=$(mktemp -d)
export SSL_CERT_FILE="$run_dir/server.pem" STUB_SERVER_LOG="$run_dir/server.log"
dotnet stubs/server/bin/Debug/net10.0/Server.dll "$SSL_CERT_FILE" > "$STUB_SERVER_LOG" 2>&1 &
started=$!
trap 'kill $started 2>/dev/null || true' EXIT
for _ in $(seq 100); do [ -s "$SSL_CERT_FILE" ] && (exec 3<>/dev/tcp/127.0.0.1/443) 2>/dev/null && break; sleep 0.2; done
if [ -z "${DISPLAY:-}" ]; then
  Xvfb -displayfd 1 -screen 0 1280x900x24 > "$run_dir/display" &
  started="$started $!"
  until [ -s "$run_dir/display" ]; do sleep 0.2; done
  export DISPLAY=":$(cat "$run_dir/display")"
fi

case "${1:-}" in
  test) dotnet test tests --no-build ;;
  start) dotnet src/bin/Debug/net10.0-desktop/Solridor.dll ;;
  *) echo "usage: $0 test|start" >&2; exit 2 ;;
esac
