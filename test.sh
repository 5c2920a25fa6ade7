#!/usr/bin/env bash
# Installs what is missing, builds everything and runs all tests under Xvfb, with a POP3 server
# (dovecot) on 127.0.0.1:110 for the mail tests; the tests start their SMTP server themselves.
set -euo pipefail
cd "$(dirname "$0")"

packages="mono-devel libmono-system-windows-forms4.0-cil libgdiplus xvfb xauth dovecot-pop3d python3-aiosmtpd"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q $missing
fi

pop3=$(mktemp -d)
mkdir -p "$pop3/mail"
chmod 755 "$pop3"
chown nobody:nogroup "$pop3/mail"
sed "s|@DIR@|$pop3|g" tests/dovecot.conf > "$pop3/dovecot.conf"
cp tests/dovecot.passwd "$pop3/passwd"
dovecot -c "$pop3/dovecot.conf"
trap 'dovecot -c "$pop3/dovecot.conf" stop; rm -rf "$pop3"' EXIT

dotnet build Teldatia.sln
xvfb-run -a dotnet test tests/Tests.csproj --no-build
