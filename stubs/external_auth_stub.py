"""Local stand-in for the Google, Facebook and Microsoft user-info endpoints used by external sign-in.

The real providers cannot be reached from here. This server answers the three calls the API makes:
  GET /tokeninfo?id_token=TOKEN                      (Google)    -> {"sub": id, "email": email}
  GET /me?fields=id,email&access_token=TOKEN         (Facebook)  -> {"id": id, "email": email}
  GET /v1.0/me  with header Authorization: Bearer TOKEN (Microsoft) -> {"id": id, "mail": email}
TOKEN is base64url of a JSON object {"id": "...", "email": "..."}; anything else gets 401.
Usage: python3 stubs/external_auth_stub.py PORT   (listens on 127.0.0.1:PORT)
"""
import base64
import json
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer
from urllib.parse import parse_qs, urlparse


def identity(token):
    try:
        data = json.loads(base64.urlsafe_b64decode(token + "=" * (-len(token) % 4)))
        return data if isinstance(data, dict) and data.get("id") and data.get("email") else None
    except Exception:
        return None


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        url = urlparse(self.path)
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        auth = self.headers.get("Authorization", "")
        if url.path == "/tokeninfo":
            token, keys = query.get("id_token"), ("sub", "email")
        elif url.path == "/me":
            token, keys = query.get("access_token"), ("id", "email")
        elif url.path == "/v1.0/me":
            token, keys = auth[7:] if auth.startswith("Bearer ") else None, ("id", "mail")
        else:
            return self.reply(404, {"error": "not found"})
        user = identity(token or "")
        if user is None:
            return self.reply(401, {"error": "invalid token"})
        self.reply(200, {keys[0]: user["id"], keys[1]: user["email"]})

    def reply(self, status, body):
        data = json.dumps(body).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    server = HTTPServer(("127.0.0.1", int(sys.argv[1])), Handler)
    print(f"External auth stub on http://127.0.0.1:{server.server_port}", flush=True)
    server.serve_forever()
