#!/usr/bin/env bash
# Builds the loader, then runs each job end to end as a user does: mono Loader.exe under Xvfb.
cd "$(dirname "$0")/.." || exit 2
tmp=$(mktemp -d) pids=() pass=0 fail=0
trap 'kill "${pids[@]}" 2>/dev/null; rm -rf "$tmp"' EXIT
dotnet build src -c Release -o bin -nologo -v q >/dev/null || exit 1
Xvfb -displayfd 3 3>"$tmp/display" 2>/dev/null & pids+=($!)
until [ -s "$tmp/display" ]; do sleep .1; done
export DISPLAY=:$(cat "$tmp/display") MONO_IOMAP=all

# start NAME: the loader, copied to a fresh folder $dir, run from there; it writes to $out
start() {
  dir=$tmp/$1 out=$tmp/$1.out; mkdir "$dir"; cp bin/Loader.exe "$dir"
  (cd "$dir" && http_proxy=http://127.0.0.1:1 exec mono Loader.exe >"$out" 2>&1) & loader=$!
}
# ok TITLE: waits for the box titled TITLE and presses OK on it
ok() {
  for i in $(seq 100); do
    for w in $(xdotool search --name .); do
      [ "$(xdotool getwindowname "$w")" = "$1" ] && xdotool windowfocus "$w" key Return && return
    done
    sleep .2
  done
  kill $loader; return 1
}
check() {
  if eval "$2"; then pass=$((pass + 1)); echo "ok: $1"; else fail=$((fail + 1)); echo "FAIL: $1"; fi
}

start missing
ok Lỗi; box=$?; wait $loader
check "missing program: error box, nothing started" '[ $box = 0 ] && ! grep -q Accounting "$out"'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
