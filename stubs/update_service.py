#!/usr/bin/env python3
# Stand-in for the update web service (ASMX, SOAP document/literal under http://tempuri.org/).
# Usage: update_service.py PORT FOLDER VERSION. Serves on 127.0.0.1:PORT, any path (it is reached
# as the loader's proxy): CheckForUpdate(version) is true when VERSION is newer; GetFile(fileName)
# returns the file's bytes from FOLDER, and no result when it is absent.
import base64, os, sys
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

port, folder, newest = sys.argv[1:4]
NS = '{http://tempuri.org/}'


def numbers(version):
    return [int(n) for n in version.split('.')]


class Handler(BaseHTTPRequestHandler):
    protocol_version = 'HTTP/1.1'

    def do_POST(self):
        envelope = ET.fromstring(self.rfile.read(int(self.headers['Content-Length'])))
        call = envelope.find('{http://schemas.xmlsoap.org/soap/envelope/}Body')[0]
        method, arg = call.tag[len(NS):], call.find('*').text or ''
        if method == 'CheckForUpdate':
            result = str(numbers(newest) > numbers(arg)).lower()
        else:
            path = os.path.join(folder, os.path.basename(arg))
            result = os.path.isfile(path) and base64.b64encode(open(path, 'rb').read()).decode()
        result = '<%sResult>%s</%sResult>' % (method, result, method) if result is not False else ''
        body = ('<?xml version="1.0" encoding="utf-8"?><soap:Envelope xmlns:soap='
                '"http://schemas.xmlsoap.org/soap/envelope/"><soap:Body><%sResponse xmlns='
                '"http://tempuri.org/">%s</%sResponse></soap:Body></soap:Envelope>'
                % (method, result, method)).encode()
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(body)))
        self.end_headers()
        self.wfile.write(body)


ThreadingHTTPServer(('127.0.0.1', int(port)), Handler).serve_forever()
