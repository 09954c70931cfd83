#!/usr/bin/env python3
"""Stands in for the maker's HTTPS backends (provisioning server, updater backend, metrics receiver).

Answers from files under a data folder and records every request:
- the reply to METHOD on /a/b/ is the file <data>/a/b/METHOD (GET also serves a plain file <data>/a/b),
  else 404; a reply starting with { or [ goes out as application/json;
- each request is appended as one JSON line (method, path, query, headers, body) to <data>/requests.jsonl;
  with --client-ca it asks for a client certificate issued by those CAs and records its common name (client).
TLS with the given certificate chain and key. It also takes CONNECT, so a client whose proxy setting
(http_proxy) names this server reaches it under any host name and port; plain TLS works on the same port.
Prints "listening on <port>" once it accepts connections (--port 0 picks a free one).
"""
import argparse
import json
import os
import socket
import ssl
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def log_message(self, fmt, *args):
        pass

    def do_CONNECT(self):
        self.send_response(200, "Connection established")
        self.end_headers()
        self.wfile.flush()
        self.connection = self.server.tls.wrap_socket(self.connection, server_side=True)
        self.setup_streams()
        self.close_connection = False

    def setup_streams(self):
        self.rfile = self.connection.makefile("rb")
        self.wfile = self.connection.makefile("wb", buffering=0)

    def answer(self):
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length) if length else b""
        path, _, query = self.path.partition("?")
        peer = self.connection.getpeercert() if isinstance(self.connection, ssl.SSLSocket) else None
        with self.server.lock_log() as log:
            try:
                text = body.decode("utf-8")
            except UnicodeDecodeError:
                text = body.hex()
            entry = {"method": self.command, "path": path, "query": query, "headers": dict(self.headers.items()), "body": text}
            if peer:
                entry["client"] = dict(x[0] for x in peer["subject"]).get("commonName")
            log.write(json.dumps(entry) + "\n")
        local = os.path.join(self.server.data, *[p for p in path.split("/") if p not in ("", ".", "..")])
        reply = None
        for candidate in (os.path.join(local, self.command), local if self.command == "GET" else None):
            if candidate and os.path.isfile(candidate):
                with open(candidate, "rb") as f:
                    reply = f.read()
                break
        status = 200 if reply is not None else 404
        reply = reply if reply is not None else b"not found: " + path.encode()
        json_like = reply.lstrip()[:1] in (b"{", b"[")
        self.send_response(status)
        self.send_header("Content-Type", "application/json" if json_like else "application/octet-stream")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(reply)

    do_GET = do_POST = do_PATCH = do_PUT = do_DELETE = do_HEAD = answer


class Server(ThreadingHTTPServer):
    daemon_threads = True

    def __init__(self, port, data, tls):
        super().__init__(("localhost", port), Handler)
        self.data = data
        self.tls = tls
        import threading
        self._lock = threading.Lock()

    def lock_log(self):
        server = self

        class Log:
            def __enter__(self):
                server._lock.acquire()
                self.f = open(os.path.join(server.data, "requests.jsonl"), "a")
                return self.f

            def __exit__(self, *exc):
                self.f.close()
                server._lock.release()
        return Log()

    def get_request(self):
        sock, address = super().get_request()
        # A TLS handshake starts with 0x16; anything else is plain HTTP (a CONNECT from a proxy client).
        if sock.recv(1, socket.MSG_PEEK) == b"\x16":
            sock = self.tls.wrap_socket(sock, server_side=True)
        return sock, address


def main():
    parser = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    parser.add_argument("--port", type=int, default=0)
    parser.add_argument("--data", required=True, help="folder with the replies; requests.jsonl is written there")
    parser.add_argument("--cert", required=True, help="PEM chain: server certificate, then its issuers")
    parser.add_argument("--key", required=True)
    parser.add_argument("--client-ca", help="PEM of the issuers of client certificates: asks the client for one")
    args = parser.parse_args()
    tls = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
    tls.load_cert_chain(args.cert, args.key)
    if args.client_ca:
        tls.verify_mode = ssl.CERT_OPTIONAL
        tls.load_verify_locations(args.client_ca)
    server = Server(args.port, os.path.abspath(args.data), tls)
    print("listening on %d" % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == "__main__":
    sys.exit(main())
