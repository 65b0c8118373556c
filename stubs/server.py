#!/usr/bin/env python3
"""Stand-in, on loopback, for the servers that Adsense-Alert talks to (for runs and tests here).

An HTTP proxy (the program reaches it through http_proxy) that answers:
  www.microsoft.com         the connection check
  www.google.com            the sign-in page; a posted sign-in with the account given below gets
                            the report page with today's amount, any other gets the sign-in page
  www.earningsboard.example posts to /AdsenseUpdate.aspx: prints the decoded fields
and an SMTP server that prints each message's sender, recipients, subject and body.

Usage: server.py HTTP_PORT USER PASSWORD AMOUNT [SMTP_PORT]"""
import warnings
warnings.simplefilter('ignore', DeprecationWarning)
import asyncore, base64, email, smtpd, sys, threading
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, urlsplit

port, user, password, amount = int(sys.argv[1]), sys.argv[2], sys.argv[3], sys.argv[4]
SIGN_IN = ('<html><body><h1>Sign in to Adsense</h1>'
           '<form action="/accounts/ServiceLoginAuth" method="post">'
           '<input type="text" name="Email"> <input type="password" name="Passwd">'
           '<input type="submit" name="null" value="Sign in"></form></body></html>')
REPORT = ('<html><body><h1>Adsense report</h1><table><tr><td>Today so far</td>'
          '<td><span style="color: green; ">$%s&nbsp;USD</span></td></tr></table></body></html>' % amount)


class Proxy(BaseHTTPRequestHandler):
    def do_GET(self):
        self.answer({})

    def do_POST(self):
        body = self.rfile.read(int(self.headers['Content-Length'])).decode()
        self.answer({k: v[0] for k, v in parse_qs(body, keep_blank_values=True).items()})

    def answer(self, form):
        host, path = urlsplit(self.path).hostname, urlsplit(self.path).path
        if host == 'www.microsoft.com':
            page = 'online'
        elif host == 'www.google.com':
            signed_in = form.get('Email') == user and form.get('Passwd') == password
            page = REPORT if signed_in else SIGN_IN
        elif host == 'www.earningsboard.example' and path == '/AdsenseUpdate.aspx' and form:
            print('board:', ' '.join('%s=%s' % (k, base64.b64decode(v).decode()) for k, v in form.items()), flush=True)
            page = 'ok'
        else:
            return self.send_error(404)
        data = page.encode()
        self.send_response(200)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


class Mail(smtpd.SMTPServer):
    def process_message(self, peer, mailfrom, rcpttos, data, **kwargs):
        message = email.message_from_bytes(data)
        body = message.get_payload(decode=True).decode()
        print('mail: from=%s to=%s subject=%s body=%s' % (mailfrom, ','.join(rcpttos), message['Subject'], body), flush=True)


if len(sys.argv) > 5:
    Mail(('127.0.0.1', int(sys.argv[5])), None)
    threading.Thread(target=asyncore.loop, daemon=True).start()
server = ThreadingHTTPServer(('127.0.0.1', port), Proxy)
print('listening on', server.server_address[1], flush=True)
server.serve_forever()
