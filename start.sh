#!/bin/bash
set -e
pg_ctlcluster 15 main start 2>/dev/null || true
sql="runuser -u postgres -- psql -qXc"
$sql "create role map login password 'map'" 2>/dev/null || true
if $sql "create database map owner map" 2>/dev/null; then
    $sql "create extension postgis" map
    psql -qX postgresql://map:map@127.0.0.1/map -f src/schema.sql
fi
pkill -f fastcgi-mono-server || true
nginx -p "$PWD/" -c nginx.conf -s stop 2>/dev/null || true
dotnet build src
nohup fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 > fastcgi.log 2>&1 &
nginx -p "$PWD/" -c nginx.conf
curl -sf --retry 60 --retry-connrefused -o /dev/null 127.0.0.1:8080/Default.aspx
