#!/bin/sh
# Signs a file for the wintrust stand-in (wintrust.c), as signtool would for Windows: appends the line
# "#signature sha256=<SHA-256 of every byte before that line>". A file that does not end with a line break gets one
# first.
# usage: sign.sh <file>
set -e
[ -z "$(tail -c 1 "$1")" ] || printf '\n' >> "$1"
printf '#signature sha256=%s\n' "$(sha256sum < "$1" | cut -c1-64)" >> "$1"
