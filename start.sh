#!/bin/bash
# Starts the site on http://127.0.0.1:8080/ :
#   the stand-in SQL Server on 127.0.0.1:14330 (fresh database from db/schema.sql and db/sample.sql),
#   fastcgi-mono-server4 with the site root web/ on 127.0.0.1:9000,
#   nginx on 127.0.0.1:8080 passing every request to mono (/ serves Homepage.aspx).
# Runtime files (database, logs, pid files, nginx config) go to .run/.
#
# Usage: start.sh               run in the foreground until Ctrl-C / SIGTERM (stops all three)
#        start.sh --background  start, wait until the site answers, then return (or START_BACKGROUND=1)
#        start.sh --stop        stop an instance started earlier
# Mono is restarted when it exits (it may when web/bin changes under it).

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
RUN="$ROOT/.run"
SITE_URL="http://127.0.0.1:8080/"
SQL_PORT=14330
MONO_PORT=9000
HTTP_PORT=8080
CRM_PORT=8090
cd "$ROOT" || exit 1

log() { echo "[start.sh] $*"; }

alive() { [ -n "$1" ] && kill -0 "$1" 2>/dev/null; }

port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

# Stop the process whose id is in .run/<name>.pid, if it is still the one we started
# (its command line contains <pattern>).
stop_pidfile() {
    local name="$1" pattern="$2" pid
    pid="$(cat "$RUN/$name.pid" 2>/dev/null)"
    rm -f "$RUN/$name.pid"
    alive "$pid" || return 0
    tr '\0' ' ' < "/proc/$pid/cmdline" 2>/dev/null | grep -q -- "$pattern" || return 0
    kill -TERM "$pid" 2>/dev/null
    for _ in $(seq 1 50); do alive "$pid" || return 0; sleep 0.1; done
    kill -KILL "$pid" 2>/dev/null
}

stop_children() {
    stop_pidfile nginx "nginx"
    stop_pidfile mono "fastcgi-mono-server4"
    stop_pidfile sqlserver "SqlServer.dll"
    stop_pidfile crm "CrmDownloads.py"
}

wait_port() {
    local port="$1" seconds="$2" pid="$3"
    for _ in $(seq 1 $((seconds * 4))); do
        port_open "$port" && return 0
        [ -n "$pid" ] && ! alive "$pid" && return 1
        sleep 0.25
    done
    return 1
}

start_mono() {
    # run from .run/ so that a crash report lands there, not in the working tree
    (cd "$RUN" && MONO_CRASH_NOFILE=1 exec fastcgi-mono-server4 "/applications=/:$ROOT/web/" \
        "/socket=tcp:127.0.0.1:$MONO_PORT" >> "$RUN/mono.log" 2>&1 < /dev/null) &
    echo $! > "$RUN/mono.pid"
}

write_nginx_conf() {
    mkdir -p "$RUN/nginx"
    local user_line=""
    if [ "$(id -u)" = 0 ] && id www-data >/dev/null 2>&1; then user_line="user www-data;"; fi
    cat > "$RUN/nginx.conf" <<EOF
$user_line
worker_processes 1;
daemon off;
pid $RUN/nginx/nginx.pid;
error_log $RUN/nginx/error.log;
events { worker_connections 256; }
http {
    access_log $RUN/nginx/access.log;
    client_body_temp_path $RUN/nginx/client_body;
    fastcgi_temp_path $RUN/nginx/fastcgi;
    proxy_temp_path $RUN/nginx/proxy;
    uwsgi_temp_path $RUN/nginx/uwsgi;
    scgi_temp_path $RUN/nginx/scgi;
    client_max_body_size 20m;
    server {
        listen 127.0.0.1:$HTTP_PORT;
        server_name localhost;
        root $ROOT/web;
        location = / {
            rewrite ^ /Homepage.aspx last;
        }
        location / {
            fastcgi_pass 127.0.0.1:$MONO_PORT;
            include /etc/nginx/fastcgi_params;
            # mono splits the path itself (/OrderService.svc/GetUserDetails/5): full path in SCRIPT_NAME, no PATH_INFO
            fastcgi_param PATH_INFO "";
            fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
            fastcgi_read_timeout 300;
        }
    }
}
EOF
}

supervise() {
    local sql_pid nginx_pid mono_pid code
    echo $$ > "$RUN/start.pid"
    rm -f "$RUN/ready"
    trap 'log "stopping"; stop_children; rm -f "$RUN/start.pid" "$RUN/ready"; exit 0' INT TERM
    fail() { log "$*"; stop_children; rm -f "$RUN/start.pid"; exit 1; }

    if [ ! -f web/bin/WebOrder.dll ]; then
        log "building the site"
        dotnet build WebOrder.csproj -c Release || fail "the site's build failed"
    fi
    mkdir -p web/Log

    for port in $SQL_PORT $MONO_PORT $HTTP_PORT $CRM_PORT; do
        port_open "$port" && fail "port $port is already in use"
    done

    log "starting the stand-in SQL Server on 127.0.0.1:$SQL_PORT"
    dotnet build stubs/SqlServer -c Release || fail "the stand-in SQL Server's build failed"
    rm -f "$RUN"/calleria.db "$RUN"/calleria.db-*
    dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll $SQL_PORT .run/calleria.db db/schema.sql db/sample.sql \
        > "$RUN/sqlserver.log" 2>&1 < /dev/null &
    sql_pid=$!
    echo $sql_pid > "$RUN/sqlserver.pid"
    wait_port $SQL_PORT 60 $sql_pid || fail "the stand-in SQL Server did not start (see .run/sqlserver.log)"

    log "starting the stand-in CRM download server on 127.0.0.1:$CRM_PORT"
    mcs -out:"$RUN/WOServicePack.exe" stubs/CrmDownloads/WOServicePack.cs || fail "the service pack's build failed"
    python3 stubs/CrmDownloads/CrmDownloads.py $CRM_PORT "$RUN/WOServicePack.exe" > "$RUN/crm.log" 2>&1 < /dev/null &
    echo $! > "$RUN/crm.pid"
    wait_port $CRM_PORT 20 "$(cat "$RUN/crm.pid")" || fail "the CRM download server did not start (see .run/crm.log)"

    log "starting fastcgi-mono-server4 on 127.0.0.1:$MONO_PORT"
    : > "$RUN/mono.log"
    start_mono
    wait_port $MONO_PORT 60 "$(cat "$RUN/mono.pid")" || fail "fastcgi-mono-server4 did not start (see .run/mono.log)"

    log "starting nginx on 127.0.0.1:$HTTP_PORT"
    write_nginx_conf
    nginx -p "$RUN/nginx/" -c "$RUN/nginx.conf" -e "$RUN/nginx/error.log" < /dev/null &
    nginx_pid=$!
    echo $nginx_pid > "$RUN/nginx.pid"
    wait_port $HTTP_PORT 20 $nginx_pid || fail "nginx did not start (see .run/nginx/error.log)"

    log "waiting for $SITE_URL"
    for _ in $(seq 1 120); do
        code="$(curl -s -o /dev/null -m 60 -w '%{http_code}' "$SITE_URL")"
        case "$code" in 000|502|503|504) sleep 1 ;; *) break ;; esac
    done
    case "$code" in 000|502|503|504) fail "the site does not answer ($code)" ;; esac
    log "site ready on $SITE_URL (HTTP $code)"
    touch "$RUN/ready"

    while true; do
        sleep 1 & wait $!
        alive "$sql_pid" || fail "the stand-in SQL Server exited (see .run/sqlserver.log)"
        alive "$nginx_pid" || fail "nginx exited (see .run/nginx/error.log)"
        mono_pid="$(cat "$RUN/mono.pid" 2>/dev/null)"
        if ! alive "$mono_pid"; then
            log "fastcgi-mono-server4 exited; restarting it"
            for _ in $(seq 1 40); do port_open $MONO_PORT || break; sleep 0.25; done
            start_mono
        fi
    done
}

mode=foreground
[ -n "$START_BACKGROUND" ] && [ "$START_BACKGROUND" != 0 ] && mode=background
case "$1" in
    --background|-b) mode=background ;;
    --stop) mode=stop ;;
    --supervise) mode=supervise ;;
    "") ;;
    *) echo "usage: $0 [--background|--stop]" >&2; exit 2 ;;
esac

mkdir -p "$RUN"
running="$(cat "$RUN/start.pid" 2>/dev/null)"
if ! alive "$running"; then running=""; fi

case "$mode" in
    stop)
        if [ -n "$running" ]; then
            kill -TERM "$running"
            for _ in $(seq 1 100); do alive "$running" || break; sleep 0.1; done
        fi
        stop_children
        rm -f "$RUN/start.pid" "$RUN/ready"
        log "stopped"
        ;;
    foreground|supervise)
        [ -n "$running" ] && { log "already running (pid $running); stop it with $0 --stop"; exit 1; }
        stop_children
        supervise
        ;;
    background)
        [ -n "$running" ] && { log "already running (pid $running); stop it with $0 --stop"; exit 1; }
        stop_children
        rm -f "$RUN/ready"
        setsid "$0" --supervise > "$RUN/start.log" 2>&1 < /dev/null &
        child=$!
        while ! [ -f "$RUN/ready" ]; do
            if ! alive "$child"; then
                cat "$RUN/start.log" >&2
                exit 1
            fi
            sleep 0.5
        done
        log "site ready on $SITE_URL (log: .run/start.log; stop: $0 --stop)"
        ;;
esac
