#!/usr/bin/env python3
# Stand-in for the CRM download server of the larger program: it serves
# /downloads/<version>/WOServicePack.exe for any version, a small service pack
# built from WOServicePack.cs. Usage: CrmDownloads.py <port> <WOServicePack.exe>
import http.server
import sys


class Handler(http.server.BaseHTTPRequestHandler):
    def do_GET(self):
        parts = self.path.strip("/").split("/")
        if len(parts) != 3 or parts[0] != "downloads" or parts[2] != "WOServicePack.exe":
            self.send_error(404)
            return
        with open(sys.argv[2], "rb") as pack:
            data = pack.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/octet-stream")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


http.server.ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
