#!/bin/sh
# Makes a package for the msi stand-in (msi.c): the 8 bytes of an MSI header, a line break, then one property per
# line. Sign it with ../wintrust/sign.sh.
# usage: make-package.sh <file> ProductCode={...} UpgradeCode={...} ProductVersion=1.2.3 ProductName=Name [Name=Value...]
set -e
file=$1; shift
printf '\320\317\021\340\241\261\032\341\n' > "$file"
for property in "$@"; do printf '%s\n' "$property" >> "$file"; done
