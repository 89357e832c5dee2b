# A small replacement for xkcd.com, serving strips.tsv as an HTTP proxy for http://xkcd.com/.
# Usage: python3 stubs/xkcd.com/site.py [PORT]; prints the port it listens on first.
import os
import re
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "strips.tsv")) as data:
    STRIPS = [line.rstrip("\n").split("\t") for line in data if line.strip()]

# The page as the phone's browser returns it from SaveToString
PAGE = """<HTML><HEAD><TITLE>xkcd: {1}</TITLE></HEAD><BODY>
<IMG title="{2}" alt="{1}" src="{3}">
Permanent link to this comic: http://xkcd.com/{0}/<BR>
Image URL (for hotlinking/embedding): {3}<BR>
</BODY></HTML>"""


class Site(BaseHTTPRequestHandler):
    def do_GET(self):
        match = re.fullmatch(r"http://xkcd\.com/(?:(\d+)/?)?", self.path)
        strips = [s for s in STRIPS if match and match[1] in (None, s[0])]
        # An interactive strip, with no image address, has no image URL line
        body = re.sub("Image URL .*: <BR>\n", "", PAGE.format(*strips[-1])).encode() if strips else b"Not found"
        self.send_response(200 if strips else 404)
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, *args):
        pass


server = HTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 0), Site)
print(server.server_port, flush=True)
server.serve_forever()
