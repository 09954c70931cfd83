#!/bin/sh
# Makes a throw-away root CA and a server certificate it signs, for the HTTPS stand-in (https_standin.py).
# usage: make-certs.sh <folder> <server CN> [more DNS names...]
# Writes <folder>/root.pem (the root certificate, DER in root.cer), <folder>/chain.pem (server certificate, then
# the root) and <folder>/server.key. The root's serial is the one the installers' certificate check expects of the
# maker's root CA (HttpHelpers.SetupCustomSslValidation), unless ROOT_SERIAL gives another one.
set -e
dir=$1; cn=$2; shift 2
mkdir -p "$dir"; cd "$dir"
san="DNS:$cn"; for name in "$@"; do san="$san,DNS:$name"; done
openssl req -x509 -newkey rsa:2048 -nodes -keyout root.key -out root.pem -days 2 -subj "/CN=Stand-in Root CA" \
  -set_serial "${ROOT_SERIAL:-0xD32E4FEEF4A2B093}" 2>/dev/null
openssl req -newkey rsa:2048 -nodes -keyout server.key -out server.csr -subj "/CN=$cn" 2>/dev/null
printf 'subjectAltName=%s\nbasicConstraints=CA:FALSE\n' "$san" > server.ext
openssl x509 -req -in server.csr -CA root.pem -CAkey root.key -set_serial 2 -days 2 -extfile server.ext \
  -out server.pem 2>/dev/null
openssl x509 -in root.pem -outform DER -out root.cer
cat server.pem root.pem > chain.pem
rm -f root.key server.csr server.ext
