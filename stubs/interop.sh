#!/usr/bin/env bash
# Starts or stops the stand-in for the clinical system's Interop service (stubs/InteropService) on
# https://localhost:$ALTATEC_INTEROP_PORT (default 5443), with the data of stubs/data.xml and a self-signed
# certificate for localhost that it makes once per user with openssl (in ~/.config/alnolor-stubs, so that Mono
# trusts one certificate for localhost) and trusts for Mono (cert-sync --user).
# Usage: stubs/interop.sh start | stop      (build, pid and log in stubs/run/)
set -e
cd "$(dirname "$0")"
port="${ALTATEC_INTEROP_PORT:-5443}"
cert="${XDG_CONFIG_HOME:-$HOME/.config}/alnolor-stubs"
mkdir -p run "$cert"
stop() {
    if [ -f run/interop.pid ]; then kill "$(cat run/interop.pid)" 2>/dev/null || true; rm -f run/interop.pid; fi
}
case "$1" in
start)
    stop
    if [ ! -f "$cert/localhost.pem" ]; then
        openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj /CN=localhost -addext subjectAltName=DNS:localhost \
            -keyout "$cert/localhost.key" -out "$cert/localhost.pem" 2>/dev/null
    fi
    cert-sync --user "$cert/localhost.pem" >/dev/null
    dotnet build InteropService -o run/interop --nologo -v q >run/build.log || { cat run/build.log; exit 1; }
    Kestrel__Certificates__Default__Path="$cert/localhost.pem" Kestrel__Certificates__Default__KeyPath="$cert/localhost.key" \
        nohup dotnet run/interop/InteropService.dll --urls "https://localhost:$port" --Data data.xml >run/interop.log 2>&1 &
    echo $! >run/interop.pid
    for i in $(seq 60); do
        grep -q "Now listening" run/interop.log && exit 0
        sleep 0.5
    done
    cat run/interop.log; stop; exit 1
    ;;
stop) stop ;;
*) echo "usage: $0 start|stop"; exit 2 ;;
esac
