#!/bin/bash
# Runs the built RegEditTool.exe as a user starts it, on its own Xvfb, with Mono's file-backed
# registry in a fresh folder per case; answers each dialog and checks the Eras values after.
[ "$1" = in-xvfb ] || exec xvfb-run -a bash "$0" in-xvfb
cd "$(dirname "$0")/.."
eras=LocalMachine/system/currentcontrolset/control/nls/calendars/japanese/eras
new='<value name="2019 05 01" type="string">令和_令_Reiwa_R</value>'
old='<value name="1989 01 08" type="string">平成_平_Heisei_H</value>'
passed=0 failed=0

# step TITLE KEY: waits for the next 確認 or 情報 dialog; unless it is TITLE, fails, else answers KEY.
step() {
  for i in $(seq 50); do
    for w in $(xdotool search --onlyvisible --name '' 2>/dev/null); do
      n=$(xdotool getwindowname $w 2>/dev/null)
      case $w:$n in $last:*) ;; *:確認|*:情報)
        last=$w; [ "$n" = "$1" ] || { why="$n came, not $1"; return 1; }
        sleep 0.5; xdotool key $2; return;;
      esac
    done
    sleep 0.2
  done
  why="no $1 came"; return 1
}
has() { grep -q "name=\"$1" $reg/$eras/values.xml; }
same() { echo "<values>$1</values>" | cmp -s - $reg/$eras/values.xml; }

# run NAME VALUES STEPS CHECK: starts the exe on VALUES (none: no Eras key), takes STEPS, then CHECK.
run() {
  reg=$(mktemp -d) last= why=
  [ -z "$2" ] || { mkdir -p $reg/$eras; echo "<values>$2</values>" > $reg/$eras/values.xml; }
  MONO_REGISTRY_PATH=$reg mono src/bin/Debug/net48/RegEditTool.exe & pid=$!
  for s in $3; do step ${s%:*} ${s#*:} || break; done
  for i in $(seq 25); do kill -0 $pid 2>/dev/null || break; sleep 0.2; done
  kill -0 $pid 2>/dev/null && { kill $pid; why=${why:-"still running"}; }
  wait $pid || why=${why:-"exit $?"}
  [ -n "$why" ] || eval "$4" || why="registry: $(cat $reg/$eras/values.xml 2>&1)"
  if [ -z "$why" ]; then passed=$((passed + 1)); echo "ok $1"; else failed=$((failed + 1)); echo "FAIL $1: $why"; fi
  rm -rf $reg
}

run delete "$new$old" "確認:Return 確認:Return 情報:Return" "! has 2019 && has 1989"
run "delete cancelled" "$new$old" "確認:Return 確認:Escape" "same \"\$new\$old\""
run "key absent" "" "確認:Return 情報:Return" "[ ! -e \$reg/\$eras ]"
run "value absent" "$old" "確認:Return 情報:Return" "same \"\$old\""
run "cancel at start" "$new" "確認:Escape" "same \"\$new\""
echo "$passed passed, $failed failed"
[ $failed = 0 ]
