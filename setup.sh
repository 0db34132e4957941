#!/usr/bin/env bash
# Setup: Debian's wamerican word list (/usr/share/dict/words), the game's dictionary.
set -euo pipefail
if [ ! -f /usr/share/dict/words ]; then
  apt-get update -qq
  apt-get install -y -qq wamerican >/dev/null
fi
