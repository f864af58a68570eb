#!/usr/bin/env python3
"""Stand-in for the themes site English.Inet reads (url_themes in EnglishInet/src/Main.cs).

The program reaches it through its own proxy setting, SetProxy("127.0.0.1", port), so the
address in the code stays. Every request is answered by its path, whatever its host, from a
folder: a path ending in '/' gives that folder's index.xml (for /pr/themes/<version>/ the
catalogue GetThemes parses), any other path the file it names, and 404 what the folder lacks.

    python3 site.py <port> [folder]        (folder: www/ beside this file)

www/pr/themes/files/Demo.cab is a real theme package: the theme folder tests/Helpers.cs
(ThemeFiles) writes, packed with Debian's gcab: gcab -c -z Demo.cab <the theme's files>.
"""
import os
import sys
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import unquote, urlsplit


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        path = unquote(urlsplit(self.path).path)
        if path.endswith('/'):
            path += 'index.xml'
        file = os.path.join(root, path.lstrip('/'))
        if not os.path.isfile(file):
            self.send_error(404)
            return
        with open(file, 'rb') as f:
            data = f.read()
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8' if file.endswith('.xml') else 'application/octet-stream')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)


root = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), 'www')
ThreadingHTTPServer(('127.0.0.1', int(sys.argv[1])), Handler).serve_forever()
