# Stand-in for the Instapaper Full API (https://www.instapaper.com/api/1/, OAuth 1.0a with xAuth) and for the update feed
# http://www.readersync.example/version.xml (reached through http_proxy). Usage: python3 web.py PORT DATAFILE VERSIONFILE
# DATAFILE: {"accounts": [{username, password, user_id}], "folders": [{folder_id, title}], "bookmarks": [{bookmark_id, title, url, folder ("unread", "starred" or a folder_id as text), html (null: get_text fails with 1550)}]}
import base64, hashlib, hmac, json, secrets, sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, quote, unquote, urlsplit

CONSUMER_KEY = "CONSUMER_KEY_PLACEHOLDER"
CONSUMER_SECRET = "CONSUMER_SECRET_PLACEHOLDER"
data = json.load(open(sys.argv[2], encoding="utf-8"))
version_file = sys.argv[3]
tokens = {}  # token -> (secret, account)
subscribed = set()  # usernames, changed only by POST /stub/subscribe
failing = set()  # API paths answering 500, changed only by POST /stub/fail


def q(s):
    return quote(s, safe="~")


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, *args):
        pass

    def answer(self, status, body, kind="application/json"):
        if not isinstance(body, str):
            body = json.dumps(body)
        raw = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", kind + "; charset=utf-8")
        self.send_header("Content-Length", str(len(raw)))
        self.end_headers()
        self.wfile.write(raw)

    def error(self, code, message):
        self.answer(400, [{"type": "error", "error_code": code, "message": message}])

    def do_GET(self):
        if urlsplit(self.path).path == "/version.xml":
            self.answer(200, open(version_file, encoding="utf-8").read(), "text/xml")
        else:
            self.answer(404, "Not found", "text/plain")

    def do_POST(self):
        url = urlsplit(self.path)
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8")
        form = dict(parse_qsl(body, keep_blank_values=True))
        if url.path == "/stub/subscribe":
            subscribed.add(form["username"])
            return self.answer(200, "ok", "text/plain")
        if url.path == "/stub/fail":
            (failing.add if form["on"] == "1" else failing.discard)(form["path"])
            return self.answer(200, "ok", "text/plain")
        if not url.path.startswith("/api/1/"):
            return self.answer(404, "Not found", "text/plain")
        path = url.path[len("/api/1/"):]
        if path in failing:
            return self.answer(500, "Internal server error", "text/plain")
        account = self.signed(url, form, path == "oauth/access_token")
        if account is None:
            return self.answer(401, "Invalid OAuth signature or token", "text/plain")
        if path == "oauth/access_token":
            account = next((a for a in data["accounts"] if a["username"] == form.get("x_auth_username")
                            and a["password"] == form.get("x_auth_password")), None)
            if account is None or form.get("x_auth_mode") != "client_auth":
                return self.answer(401, "Invalid xAuth credentials.", "text/plain")
            token, secret = secrets.token_hex(10), secrets.token_hex(10)
            tokens[token] = (secret, account)
            return self.answer(200, "oauth_token=%s&oauth_token_secret=%s" % (token, secret), "text/plain")
        user = {"type": "user", "user_id": account["user_id"], "username": account["username"],
                "subscription_is_active": "1" if account["username"] in subscribed else "0"}
        if path == "account/verify_credentials":
            return self.answer(200, [user])
        if path == "folders/list":
            return self.answer(200, [{"type": "folder", "folder_id": f["folder_id"], "title": f["title"]} for f in data["folders"]])
        if path == "bookmarks/list":
            folder, limit = form.get("folder_id", "unread"), int(form.get("limit", "25"))
            marks = [b for b in data["bookmarks"] if b["folder"] == folder][:limit]
            return self.answer(200, [user] + [{"type": "bookmark", "bookmark_id": b["bookmark_id"], "title": b["title"],
                                               "url": b["url"]} for b in marks])
        mark = next((b for b in data["bookmarks"] if str(b["bookmark_id"]) == form.get("bookmark_id")), None)
        if path in ("bookmarks/get_text", "bookmarks/archive") and mark is None:
            return self.error(1241, "Invalid or missing bookmark_id")
        if path == "bookmarks/get_text":
            if mark["html"] is None:
                return self.error(1550, "Error generating text version of this URL")
            return self.answer(200, mark["html"], "text/html")
        if path == "bookmarks/archive":
            mark["folder"] = "archive"
            return self.answer(200, [{"type": "bookmark", "bookmark_id": mark["bookmark_id"], "title": mark["title"], "url": mark["url"]}])
        self.answer(404, "Not found", "text/plain")

    def signed(self, url, form, login):
        """The account whose token signed this request (an empty dict for a good xAuth request), or None."""
        header = self.headers.get("Authorization", "")
        if not header.startswith("OAuth "):
            return None
        oauth = {}
        for part in header[6:].split(","):
            key, _, value = part.strip().partition("=")
            oauth[unquote(key)] = unquote(value.strip('"'))
        signature = oauth.pop("oauth_signature", None)
        oauth.pop("realm", None)
        if login:
            secret, account = "", {}
        elif oauth.get("oauth_token") in tokens:
            secret, account = tokens[oauth["oauth_token"]]
        else:
            return None
        params = sorted((q(k), q(v)) for k, v in list(oauth.items()) + list(form.items()) + parse_qsl(url.query, keep_blank_values=True))
        base = "&".join(["POST", q("http://" + self.headers["Host"] + url.path), q("&".join(k + "=" + v for k, v in params))])
        key = (q(CONSUMER_SECRET) + "&" + q(secret)).encode()
        expected = base64.b64encode(hmac.new(key, base.encode(), hashlib.sha1).digest()).decode()
        if oauth.get("oauth_consumer_key") != CONSUMER_KEY or not hmac.compare_digest(expected, signature or ""):
            return None
        return account


ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Handler).serve_forever()
