# Stand-in for the remote configuration and geocoding servers: serves a folder (the game's configuration files) and
# answers the geocoding path with the caller's own address and no known country, as CSV (address, country code, ...,
# zip code at index 6). Usage: config_server.py PORT FOLDER (bound to 127.0.0.1).
import functools
import http.server
import sys


class Handler(http.server.SimpleHTTPRequestHandler):
    def do_GET(self):
        if self.path.split("?")[0] != "/geo/csv":
            return super().do_GET()
        body = ",".join([self.client_address[0]] + [""] * 6).encode()
        self.send_response(200)
        self.send_header("Content-Type", "text/csv")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


port, folder = int(sys.argv[1]), sys.argv[2]
http.server.ThreadingHTTPServer(("127.0.0.1", port), functools.partial(Handler, directory=folder)).serve_forever()
