# Stand-in for the game's web server: the list of the maker's other apps and their icons.
# python3 stubs/in_app_ad_server.py PORT listens on 127.0.0.1:PORT; the game reaches it through HTTP_PROXY.
# POST /in_app_ad.php answers the apps of in_app_ads.txt (platform|language|name|description|icon|url)
# whose platform and language match the posted fields, as name|description|icon|url, all joined with '|'.
# GET /icons/NAME answers stubs/icons/NAME, or 404.
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))


class Handler(BaseHTTPRequestHandler):
    def answer(self, code, body):
        self.send_response(code)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        if urlsplit(self.path).path != "/in_app_ad.php":
            return self.answer(404, b"")
        form = parse_qs(self.rfile.read(int(self.headers.get("Content-Length", 0))).decode())
        wanted = [form.get("platform", [""])[0], form.get("language", [""])[0]]
        with open(os.path.join(HERE, "in_app_ads.txt"), encoding="utf-8") as ads:
            apps = [line.rstrip("\n").split("|") for line in ads if line.strip()]
        self.answer(200, "|".join("|".join(app[2:]) for app in apps if app[:2] == wanted).encode())

    def do_GET(self):
        path = urlsplit(self.path).path
        name = path[len("/icons/"):]
        icon = os.path.join(HERE, "icons", name)
        if not path.startswith("/icons/") or "/" in name or not os.path.isfile(icon):
            return self.answer(404, b"")
        with open(icon, "rb") as data:
            self.answer(200, data.read())


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
