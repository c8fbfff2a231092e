#!/usr/bin/env python3
# Stands in for the product's update service, which cannot be had here: a tiny HTTP server on this
# machine that answers every GET with the newest version number as plain text.
# Usage: update_service.py [port [version]]   (defaults: 8765, 1.0.0.0; the program's setting
# UpdateServiceAddress points at http://localhost:8765/). It listens on the loopback address only.
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

PORT = int(sys.argv[1]) if len(sys.argv) > 1 else 8765
VERSION = sys.argv[2] if len(sys.argv) > 2 else "1.0.0.0"


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        body = VERSION.encode("ascii")
        self.send_response(200)
        self.send_header("Content-Type", "text/plain")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


HTTPServer(("localhost", PORT), Handler).serve_forever()
