#!/bin/sh
# Stands in for the game's config server: serves config.json from this folder on 127.0.0.1:18765.
cd "$(dirname "$0")" && exec python3 -m http.server 18765 --bind 127.0.0.1
