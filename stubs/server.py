#!/usr/bin/env python3
# Stand-in for the game's web server (levels, high scores, analytics hits); not the real one.
"""Answers proxied requests on 127.0.0.1 (absolute URL in the request line, or a plain path).

  .../deathship/levels/version.txt   the --version text, text/plain, no newline
  .../deathship/levels/levelNN.txt   that file from the --levels folder, 404 if missing
  .../deathship/scores.txt           first line the count of distinct player ids, then one row a
                                     line, best score first: difficulty TAB id TAB score TAB name
  .../deathship/savescore.txt?id=&name=&difficulty=&score=
                                     stores or replaces the row for (id, difficulty); "OK";
                                     400 if a field is missing
  /__utm.gif?...                     prints "hit <query>" to standard output; 200 "GIF89a"
  anything else                      404

On start prints "listening 127.0.0.1:<port>". Scores live in memory only.
"""
import argparse
import os
import re
import signal
import sys
import threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

LEVEL_NAME = re.compile(r"^level\d\d\.txt$")
scores = {}  # (id, difficulty) -> (difficulty, id, score, name)
scores_lock = threading.Lock()
print_lock = threading.Lock()  # print writes the text and the newline apart: one line at a time


def score_value(score):
    try:
        return float(score.strip().rstrip("%").replace(",", "."))
    except ValueError:
        return float("-inf")


class Handler(BaseHTTPRequestHandler):
    def log_message(self, format, *args):
        pass

    def answer(self, code, body, content_type="text/plain"):
        data = body.encode("utf-8") if isinstance(body, str) else body
        self.send_response(code)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def do_GET(self):
        url = urlsplit(self.path)  # works for "http://host/path?q" and "/path?q"
        path, query = url.path, url.query
        if path.endswith("/__utm.gif"):
            with print_lock:
                print("hit " + query, flush=True)
            return self.answer(200, b"GIF89a", "image/gif")
        if path.endswith("/deathship/levels/version.txt"):
            return self.answer(200, str(self.server.version))
        if "/deathship/levels/" in path:
            name = path.rsplit("/", 1)[1]
            file = os.path.join(self.server.levels, name)
            if LEVEL_NAME.match(name) and os.path.isfile(file):
                with open(file, "rb") as f:
                    return self.answer(200, f.read())
            return self.answer(404, "not found")
        if path.endswith("/deathship/scores.txt"):
            with scores_lock:
                rows = sorted(scores.values(), key=lambda r: -score_value(r[2]))
                players = len({r[1] for r in rows})
            lines = [str(players)] + ["%d\t%s\t%s\t%s" % r for r in rows]
            return self.answer(200, "\n".join(lines) + "\n")
        if path.endswith("/deathship/savescore.txt"):
            fields = parse_qs(query, keep_blank_values=True)
            try:
                pid, name = fields["id"][0], fields["name"][0]
                difficulty, score = int(fields["difficulty"][0]), fields["score"][0]
            except (KeyError, ValueError):
                return self.answer(400, "missing field")
            # Tabs and line breaks would break the list's rows; they become spaces.
            pid, score, name = (re.sub(r"[\t\r\n]", " ", s) for s in (pid, score, name))
            with scores_lock:
                scores[(pid, difficulty)] = (difficulty, pid, score, name)
            return self.answer(200, "OK")
        return self.answer(404, "not found")


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    parser = argparse.ArgumentParser(description="Stand-in for the game's web server.")
    parser.add_argument("--port", type=int, default=0)
    parser.add_argument("--version", default="1")
    parser.add_argument("--levels", default=os.path.join(here, "..", "Scripts", "Resources"))
    args = parser.parse_args()

    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.daemon_threads = True
    server.version = args.version
    server.levels = os.path.abspath(args.levels)

    def stop(signum, frame):
        threading.Thread(target=server.shutdown).start()
    signal.signal(signal.SIGTERM, stop)
    signal.signal(signal.SIGINT, stop)

    print("listening 127.0.0.1:%d" % server.server_address[1], flush=True)
    server.serve_forever()
    server.server_close()


if __name__ == "__main__":
    sys.exit(main())
