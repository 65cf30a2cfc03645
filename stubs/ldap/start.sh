#!/bin/sh
# Stand-in for Active Directory: start.sh <workdir> makes a fresh slapd database in <workdir>
# from seed.ldif and serves it on ldap://127.0.0.1:<port, default 3890>/ (bind as cn=admin,dc=corp,dc=local
# with password "secret", or as a user's DN with its userPassword).
set -e
here=$(cd "$(dirname "$0")" && pwd)
mkdir -p "$1"; w=$(cd "$1" && pwd)
if [ -f "$w/slapd.pid" ]; then
  p=$(cat "$w/slapd.pid"); kill "$p" 2>/dev/null || true
  while kill -0 "$p" 2>/dev/null; do sleep 0.1; done
fi
rm -rf "$w/db"; mkdir -p "$w/db"
cat > "$w/slapd.conf" <<CONF
include /etc/ldap/schema/core.schema
include /etc/ldap/schema/cosine.schema
include /etc/ldap/schema/inetorgperson.schema
include $here/ad.schema
pidfile $w/slapd.pid
modulepath /usr/lib/ldap
moduleload back_mdb
database mdb
maxsize 16777216
suffix "dc=corp,dc=local"
rootdn "cn=admin,dc=corp,dc=local"
rootpw secret
directory $w/db
access to attrs=userPassword by anonymous auth by self write by * none
access to * by users read by * none
CONF
slapadd -q -f "$w/slapd.conf" -l "$here/seed.ldif"
slapd -f "$w/slapd.conf" -h ldap://127.0.0.1:${2:-3890}/
