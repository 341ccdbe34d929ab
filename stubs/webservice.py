#!/usr/bin/env python3
"""Stand-in for the program's web service: one HTTP server on 127.0.0.1 that the program reaches
through http_proxy for every http:// host it names (reports, match service, accounts, update,
iconweb). It keeps its state in memory: matches and their allowed files, uploaded files, the
reports it received and the addresses of the clients reporting in a match. GET /state on any host
answers that state as JSON.

Usage: webservice.py [--port 8080] [--files DIR] [--account NAME:PASSWORD] [--latest-version V]
"""
import argparse
import cgi
import json
import os
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

STATE = {"matches": {}, "stored_files": {}, "uploads": [], "reports": [], "match_clients": {}, "accounts": {}}
OPTIONS = None


class Handler(BaseHTTPRequestHandler):
    def reply(self, text, status=200, content_type="text/plain"):
        body = text.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def route(self):
        url = urlsplit(self.path)
        host = (url.hostname or self.headers.get("Host", "")).split(":")[0]
        query = {k: v[0] for k, v in parse_qs(url.query, keep_blank_values=True).items()}
        return host, url.path, query

    def do_GET(self):
        host, path, q = self.route()
        if path == "/state":
            return self.reply(json.dumps(STATE), content_type="application/json")
        if host == "reports.example" and path == "/report.php":
            STATE["reports"].append(q)
            match = q.get("servername") or q.get("count")
            if match:
                clients = STATE["match_clients"].setdefault(match, [])
                if self.client_address[0] not in clients:
                    clients.append(self.client_address[0])
            return self.reply("OK")
        if host == "match.example":
            matches = STATE["matches"]
            if path == "/checkid.php":
                return self.reply("OK" if q.get("id") in matches else "INVALID_ID")
            if path == "/fileinfo.php":
                return self.reply("stored" if q.get("md5", "").lower() in STATE["stored_files"] else "file not found")
            if path == "/setfiles.php":
                matches[q.get("id", "")] = [f for f in q.get("files", "").split("|") if f]
                return self.reply("OK")
            if path == "/getfiles.php":
                files = matches.get(q.get("id"))
                return self.reply("FAILURE" if files is None else "SUCCESS\n" + "|".join(files) + "|")
            if path == "/viewmatch.php":
                files = matches.get(q.get("id"))
                if files is None:
                    return self.reply("No match " + q.get("id", ""), 404)
                clients = STATE["match_clients"].get(q.get("id"), [])
                return self.reply("Match " + q["id"] + "\nAllowed files:\n" + "\n".join(files) + "\nPlayers reporting: " + str(len(clients)))
        if host == "account.example" and path == "/changepassword.php":
            name, old, new = q.get("username", ""), q.get("old", ""), q.get("new", "")
            if STATE["accounts"].get(name) != old:
                return self.reply("Wrong account name or password.")
            STATE["accounts"][name] = new
            return self.reply("Password changed.")
        if host == "iconweb.example" and path == "/ip2.php":
            return self.reply("\n".join(STATE["match_clients"].get(q.get("file"), [])))
        if host == "update.example":
            if path == "/version.php":
                return self.reply(OPTIONS.latest_version)
            if path == "/news.php":
                return self.reply("No news.")
            if OPTIONS.files:
                local = os.path.join(OPTIONS.files, path.lstrip("/"))
                if os.path.isfile(local):
                    with open(local, "rb") as f:
                        data = f.read()
                    self.send_response(200)
                    self.send_header("Content-Length", str(len(data)))
                    self.end_headers()
                    return self.wfile.write(data)
        self.reply("Not found", 404)

    def do_POST(self):
        host, path, q = self.route()
        form = cgi.FieldStorage(fp=self.rfile, headers=self.headers, environ={"REQUEST_METHOD": "POST"})
        item = form["file"] if "file" in form else None
        data = item.file.read() if item is not None and item.file else b""
        name = item.filename if item is not None else ""
        if host == "match.example" and path == "/upload.php":
            STATE["stored_files"][q.get("md5", "").lower()] = q.get("file", name)
            return self.reply("OK")
        if host == "reports.example" and path == "/upload.php":
            STATE["uploads"].append({"type": q.get("type"), "gameid": q.get("gameid"), "username": q.get("username"), "name": name, "size": len(data)})
            return self.reply("OK")
        self.reply("Not found", 404)

    def log_message(self, *args):
        pass


def main():
    global OPTIONS
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=8080)
    parser.add_argument("--files", default="")
    parser.add_argument("--account", action="append", default=[])
    parser.add_argument("--latest-version", default="1.0.0")
    OPTIONS = parser.parse_args()
    for account in OPTIONS.account:
        name, _, password = account.partition(":")
        STATE["accounts"][name] = password
    ThreadingHTTPServer(("127.0.0.1", OPTIONS.port), Handler).serve_forever()


if __name__ == "__main__":
    main()
