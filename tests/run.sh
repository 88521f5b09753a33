#!/usr/bin/env bash
# End-to-end test: starts the site with start.sh and reads the hospital page over HTTP as a visitor.
root=$(cd "$(dirname "$0")/.." && pwd)
log=$(mktemp)
"$root/start.sh" > "$log" 2>&1 &
site=$!
trap 'kill $site; wait $site' EXIT
for i in $(seq 300); do
    curl -sf -o /dev/null http://127.0.0.1:8080/image/placeholder-600.jpg && break
    sleep 1
done
passed=0
failed=0
# visit NAME PATH TEXT...: opens PATH with a new cookie jar and looks for each TEXT in the page,
# which ends with "HTTP " and the status code.
visit() {
    local name=$1 jar html
    jar=$(mktemp)
    html=$(curl -s -L -c "$jar" -b "$jar" -w 'HTTP %{http_code}' "http://127.0.0.1:8080/$2")
    shift 2
    for text in "$@"; do
        if [[ $html != *"$text"* ]]; then
            echo "FAIL $name: no '$text' in the page"
            failed=$((failed + 1))
            return
        fi
    done
    echo "ok $name"
    passed=$((passed + 1))
}
visit "hospital with every field" "Default.aspx?hid=1" \
    'lbl_hos_name">City Care Hospital<' 'lbl_hos_name1">City Care Hospital<' \
    'lblemergency_no">020-555-0101<' 'lblemergency_no1">020-555-0101<' \
    'lblabout_us">&nbsp;&nbsp;Since 1985 we treat the city &amp;&nbsp;its people.<br>Beds &lt;&nbsp;200, doctors &gt;&nbsp;40.<' \
    'lbladdress">12 Park Road, Pune<' 'lblland_mark">Opposite Central Bus Stand<' \
    'lblambu">Available<' 'lbl_blood_bank">Not Available<' 'lblmedi">All major insurers<' \
    'lblnotice">OPD closed on Sunday.<' 'src="image/hospital-1.jpg" id="Image1"'
visit "hospital with empty fields" "Default.aspx?hid=2" \
    'lbl_hos_name">Green Valley Clinic<' 'lblemergency_no">Not Mentioned<' 'lblemergency_no1">Not Mentioned<' \
    'lblabout_us">Not Mentioned<' 'lblambu">Not Mentioned<' 'lbl_blood_bank">Not Mentioned<' \
    'lblmedi">No Information Found<' 'lblnotice">No Notice For Now<' 'src="image/placeholder-600.jpg" id="Image1"'
visit "no hid in the session" "show_hospital_details_new.aspx" 'HTTP 500'
[ $failed = 0 ] || cat "$log"
echo "$passed passed, $failed failed"
[ $failed = 0 ]
