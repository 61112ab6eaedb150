#!/usr/bin/env bash
# Starts the portal (each server in a session of its own, so it outlives the shell that started it): MariaDB on 127.0.0.1:3306 (schema loaded on first run), the SMTP receiver on 127.0.0.1:25,
# fastcgi-mono-server4 with the three apps, and nginx on 127.0.0.1:8080. scripts/stop.sh stops them.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=$ROOT/.run
mkdir -p "$RUN/nginx_tmp" "$RUN/mail"
# this machine reaches no outside feed: the news and weather modules read the stand-in feeds in stubs/ (the app reads this file when it starts)
cat >"$RUN/Intranet.appSettings.config" <<EOF
<appSettings>
	<add key="NewsFeedURL" value="http://127.0.0.1:8080/stubs/news/{0}.xml" />
	<add key="WeatherFeedURL" value="http://127.0.0.1:8080/stubs/weather/{0}.xml" />
</appSettings>
EOF
need=""
command -v mono >/dev/null || need="$need mono-complete"
command -v fastcgi-mono-server4 >/dev/null || need="$need mono-fastcgi-server4"
command -v nginx >/dev/null || need="$need nginx-light"
command -v mariadbd >/dev/null || need="$need mariadb-server"
if [ -n "$need" ]; then
	apt-get update -qq && DEBIAN_FRONTEND=noninteractive apt-get install -y -qq $need >/dev/null
fi
alive() { [ -f "$RUN/$1.pid" ] && kill -0 "$(cat "$RUN/$1.pid")" 2>/dev/null; }

# database
DB=$RUN/db
if [ ! -d "$DB/mysql" ]; then
	mkdir -p "$DB"
	mysql_install_db --user="$(id -un)" --datadir="$DB" --lower-case-table-names=1 --auth-root-authentication-method=normal >"$RUN/db_install.log" 2>&1
	fresh=1
fi
if ! alive mariadb; then
	# the apps' five connection strings pool up to 100 connections each; the server closes one left idle (a page that failed) after 5 minutes
	setsid mariadbd --user="$(id -un)" --datadir="$DB" --socket="$DB/mysql.sock" --port=3306 --bind-address=127.0.0.1 \
		--lower-case-table-names=1 --pid-file="$DB/mariadbd.pid" --max-connections=1000 --wait-timeout=300 >"$RUN/mariadb.log" 2>&1 &
	echo $! >"$RUN/mariadb.pid"
	for i in $(seq 60); do mariadb --socket="$DB/mysql.sock" -uroot -e "select 1" >/dev/null 2>&1 && break; sleep 1; done
fi
if [ -n "$fresh" ]; then
	mariadb --socket="$DB/mysql.sock" -uroot <<SQL
CREATE DATABASE intranet;
CREATE USER 'user1'@'localhost' IDENTIFIED VIA mysql_native_password USING PASSWORD('YOUR_PASSWORD');
CREATE USER 'user1'@'127.0.0.1' IDENTIFIED VIA mysql_native_password USING PASSWORD('YOUR_PASSWORD');
GRANT ALL ON intranet.* TO 'user1'@'localhost';
GRANT ALL ON intranet.* TO 'user1'@'127.0.0.1';
SQL
	mariadb --socket="$DB/mysql.sock" -uroot intranet <"$ROOT/db/intranet.sql"
fi

# build, and the folders the code writes to
(cd "$ROOT" && flock "$RUN/build.lock" dotnet build Intranet.sln -nologo -v q >"$RUN/build.log" 2>&1) || { tail -30 "$RUN/build.log"; exit 1; }
for d in Documents Attachments PMAttachments PhotoAlbum Reports TabContent TabContent/graphics Logo Forms; do mkdir -p "$ROOT/001_Intranet/src/$d"; done
mkdir -p "$ROOT/003_IntranetAppsRequestWorkflow/src/Attachments"

# mail receiver
if ! alive smtp; then
	setsid python3 "$ROOT/stubs/smtp_sink.py" 127.0.0.1 25 "$RUN/mail" >"$RUN/smtp.log" 2>&1 &
	echo $! >"$RUN/smtp.pid"
fi

# web server
if ! alive mono; then
	# this Mono's OleDb throws "not implemented" even from OleDbConnection's finalizer; the legacy policy keeps that from ending the server
	sed 's#<configuration>#<configuration><runtime><legacyUnhandledExceptionPolicy enabled="1"/></runtime>#' /etc/mono/config >"$RUN/mono.config"
	export MONO_IOMAP=all MONO_OPTIONS="--debug --config $RUN/mono.config ${MONO_TRACE:+--trace=E:all}" MONO_EVENTLOG_TYPE=local:$RUN/eventlog
	setsid fastcgi-mono-server4 --socket=tcp:127.0.0.1:9000 --applications=/Intranet:$ROOT/001_Intranet/src,/IntranetAdmin:$ROOT/002_IntranetAdmin/src,/IntranetApps/RequestWorkflow:$ROOT/003_IntranetAppsRequestWorkflow/src \
		>"$RUN/mono.log" 2>&1 &
	echo $! >"$RUN/mono.pid"
fi
if ! alive nginx; then
	sed "s#@ROOT@#$ROOT#g; s#@RUN@#$RUN#g" "$ROOT/conf/nginx.conf" >"$RUN/nginx.conf"
	setsid nginx -c "$RUN/nginx.conf" >"$RUN/nginx.log" 2>&1 &
	echo $! >"$RUN/nginx.pid"
fi
for i in $(seq 120); do
	case "$(curl -s -o /dev/null -w '%{http_code}' http://127.0.0.1:8080/Intranet/login.aspx)" in 200|302) break;; esac; sleep 1
done
echo "The portal: http://127.0.0.1:8080/Intranet/login.aspx"
