#!/usr/bin/env python3
"""Stand-in for the VelneLio upload service, which can't be had here.

Takes a file as WebClient.UploadFile sends it (a multipart POST to /upload with an "ApiKey"
header), stores it in a folder of its own and answers with the download link, which serves
the stored file on GET. Started with --key, it refuses an upload with any other key (403).

    python3 stubs/upload_service.py [PORT] [--key KEY] [--folder FOLDER]
"""
import argparse
import email.parser
import email.policy
import http.server
import os
import tempfile
import uuid
from urllib.parse import quote, unquote


class Handler(http.server.BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, status, body, content_type="text/plain; charset=utf-8"):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        length = int(self.headers.get("Content-Length", 0))
        body = self.rfile.read(length)
        if len(body) < length:
            self.close_connection = True
            return self.log_message("%s cut off: the client cancelled", self.requestline)
        if self.path.split("?")[0] != "/upload":
            return self.answer(404, b"not found")
        if self.server.key is not None and self.headers.get("ApiKey") != self.server.key:
            return self.answer(403, b"API key refused")
        header = b"Content-Type: " + self.headers.get("Content-Type", "").encode() + b"\r\n\r\n"
        message = email.parser.BytesParser(policy=email.policy.HTTP).parsebytes(header + body)
        files = [part for part in message.iter_parts() if part.get_filename()] if message.is_multipart() else []
        if not files:
            return self.answer(400, b"no file in the upload")
        name = os.path.basename(files[0].get_filename())
        id = uuid.uuid4().hex
        os.makedirs(os.path.join(self.server.folder, id))
        with open(os.path.join(self.server.folder, id, name), "wb") as stored:
            stored.write(files[0].get_payload(decode=True))
        link = "http://%s/files/%s/%s" % (self.headers.get("Host"), id, quote(name))
        self.answer(200, link.encode())

    def do_GET(self):
        parts = unquote(self.path.split("?")[0]).split("/")
        if len(parts) != 4 or parts[1] != "files" or not parts[2].isalnum():
            return self.answer(404, b"not found")
        path = os.path.join(self.server.folder, parts[2], os.path.basename(parts[3]))
        if not os.path.isfile(path):
            return self.answer(404, b"not found")
        with open(path, "rb") as stored:
            self.answer(200, stored.read(), "application/octet-stream")


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the VelneLio upload service.")
    parser.add_argument("port", nargs="?", type=int, default=8125)
    parser.add_argument("--key", help="the only API key taken; any key when not given")
    parser.add_argument("--folder", help="where uploads are stored; a new temporary folder when not given")
    args = parser.parse_args()
    server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.key = args.key
    server.folder = args.folder or tempfile.mkdtemp(prefix="velnelio-uploads-")
    print("listening on http://localhost:%d/upload, storing in %s" % (args.port, server.folder), flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
