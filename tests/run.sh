#!/usr/bin/env bash
# Builds the loader, then runs each case end to end as a user does: mono Loader.exe under Xvfb.
cd "$(dirname "$0")/.." || exit 2
tmp=$(mktemp -d) pids=() pass=0 fail=0
trap 'kill "${pids[@]}" 2>/dev/null; rm -rf "$tmp"' EXIT
dotnet build src -c Release -o bin -nologo -v q >/dev/null || exit 1
mcs -out:bin/GARRERIAAccounting.exe stubs/Accounting.cs || exit 1
# the update zip: a 2.0.0.0 build of the accounting stand-in and a file in a subfolder
mkdir -p "$tmp/zip/data" "$tmp/updates" "$tmp/none"
sed s/1.0.0.0/2.0.0.0/ stubs/Accounting.cs >"$tmp/A2.cs" && mcs -out:"$tmp/zip/GARRERIAAccounting.exe" "$tmp/A2.cs"
echo new >"$tmp/zip/data/notes.txt"
(cd "$tmp/zip" && python3 -m zipfile -c "$tmp/updates/GARRERIAUpdate.Zip" *)
Xvfb -displayfd 3 3>"$tmp/display" 2>/dev/null & pids+=($!)
until [ -s "$tmp/display" ]; do sleep .1; done
export DISPLAY=:$(cat "$tmp/display") MONO_IOMAP=all

# prepare NAME: a fresh folder $dir holding the loader and the 1.0.0.0 program; the output goes to $out
prepare() {
  dir=$tmp/$1 out=$tmp/$1.out; mkdir "$dir"; cp bin/Loader.exe bin/GARRERIAAccounting.exe "$dir"
}
# start [VERSION FOLDER]: the update service stand-in on FOLDER at VERSION (none: a closed port), then the loader
start() {
  port=1
  if [ "$1" ]; then
    port=$(python3 -c 'import socket; s = socket.socket(); s.bind(("", 0)); print(s.getsockname()[1])')
    python3 stubs/update_service.py $port "$2" $1 2>/dev/null & pids+=($!)
    for i in $(seq 50); do (exec 3<>/dev/tcp/127.0.0.1/$port) 2>/dev/null && break; sleep .1; done
  fi
  (cd "$dir" && http_proxy=http://127.0.0.1:$port exec mono Loader.exe >"$out" 2>&1) & loader=$!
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
# ran VERSION: the accounting program of VERSION printed its line, run in $dir
ran() {
  for i in $(seq 50); do grep -qx "Accounting $1 in $dir" "$out" && return; sleep .2; done
  return 1
}
check() {
  if eval "$2"; then pass=$((pass + 1)); echo "ok: $1"; else fail=$((fail + 1)); echo "FAIL: $1"; fi
}

prepare missing; rm "$dir/GARRERIAAccounting.exe"; start
ok Lỗi; box=$?; wait $loader
check "missing program: error box, nothing started" '[ $box = 0 ] && ! grep -q Accounting "$out"'

prepare launch; start 1.0.0.0 "$tmp/updates"; wait $loader
check "launch: no update, the program started in its folder" 'ran 1.0.0.0 && [ ! -e "$dir/GARRERIAUpdate.Zip" ]'

prepare update; start 2.0.0.0 "$tmp/updates"
ok "Cập nhật"; wait $loader
check "update: zip written and unpacked, the new program started" 'ran 2.0.0.0 && [ -f "$dir/data/notes.txt" ] &&
  cmp -s "$dir/GARRERIAUpdate.Zip" "$tmp/updates/GARRERIAUpdate.Zip"'

prepare unreachable; start; wait $loader
check "server unreachable: the program still started" 'ran 1.0.0.0'

prepare nofile; start 2.0.0.0 "$tmp/none"
ok "Cập nhật"; wait $loader
check "file missing on the server: nothing written, the program still started" 'ran 1.0.0.0 && [ $(ls "$dir" | wc -l) = 2 ]'

echo "$pass passed, $fail failed"
[ $fail = 0 ]
