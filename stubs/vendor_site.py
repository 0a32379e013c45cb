# Stand-in for the vendor's site, which can't be had here: an HTTP server on 127.0.0.1 that takes
# requests as a proxy does (point http_proxy at it). For /version/CurrentVersion.php it answers
# the version recorded in versions.txt beside it ('name=version' lines) for the product named in
# ?product=, and an empty body for a product it does not know.
# Usage: python3 vendor_site.py [PORT]   (0 picks a free port; the port is printed once bound)
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), 'versions.txt')) as f:
    VERSIONS = dict(line.strip().split('=', 1) for line in f if '=' in line)


class Site(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlsplit(self.path)
        if url.path != '/version/CurrentVersion.php':
            self.send_error(404)
            return
        product = parse_qs(url.query).get('product', [''])[0]
        body = VERSIONS.get(product, '').encode()
        self.send_response(200)
        self.send_header('Content-Type', 'text/plain')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


server = ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1]) if len(sys.argv) > 1 else 8080), Site)
print(server.server_address[1], flush=True)
server.serve_forever()
