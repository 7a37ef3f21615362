#!/usr/bin/env python3
"""Stand-in for the vendor's servers (update server and licence server), on 127.0.0.1 only.

It is an HTTP proxy: start the program with http_proxy=http://127.0.0.1:PORT and Mono's
WebClient / WebRequest / WCF send their requests here, as absolute URIs. It answers:
  updates.example/files/NAME                 the file NAME from the files folder (versions.txt, setup)
  {www.,}product-site.example, 203.0.113.10  activate.php and deactivate.php: always refused (ERR=)
and 404 to anything else. Nothing is forwarded; it never reaches the network.
Usage: vendor_server.py [PORT (8765)] [FILES_FOLDER (files/ beside this file)]
"""
import os, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlsplit

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
FILES = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "files")
LICENCE_HOSTS = ("www.product-site.example", "product-site.example", "203.0.113.10")
REFUSAL = "ERR=The licence key could not be activated: the licence server refused it."


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # answers Expect: 100-continue, which Mono sends with a POST

    def reply(self, code, body, kind="text/plain"):
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def target(self):
        url = urlsplit(self.path)
        return (url.hostname or self.headers.get("Host", "").split(":")[0]).lower(), url.path

    def do_GET(self):
        host, path = self.target()
        name = path[len("/files/"):]
        file = os.path.join(FILES, name)
        if host == "updates.example" and path.startswith("/files/") and "/" not in name and os.path.isfile(file):
            with open(file, "rb") as f:
                return self.reply(200, f.read(), "application/octet-stream")
        self.reply(404, b"Not found")

    def do_POST(self):
        self.rfile.read(int(self.headers.get("Content-Length") or 0))
        host, path = self.target()
        if host in LICENCE_HOSTS and path == "/activate.php":
            return self.reply(200, (REFUSAL + "\n").encode())  # the client reads ERR= up to a newline
        if host in LICENCE_HOSTS and path == "/deactivate.php":
            return self.reply(200, REFUSAL.encode())  # key=value pairs; never A=DEACTIVATED
        self.reply(404, b"Not found")


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", PORT), Handler).serve_forever()
