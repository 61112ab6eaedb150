# Stand-in for the mail server the code sends to (System.Web.Mail to SMTP on localhost):
# a small SMTP receiver that writes each message it receives to a file in a folder.
# Usage: python3 smtp_sink.py HOST PORT FOLDER
import asyncore, os, smtpd, sys, time, warnings
warnings.simplefilter("ignore")

class Sink(smtpd.SMTPServer):
	def process_message(self, peer, mailfrom, rcpttos, data, **kwargs):
		if isinstance(data, bytes):
			data = data.decode("utf-8", "replace")
		name = os.path.join(self.folder, "%.6f.eml" % time.time())
		with open(name, "w") as f:
			f.write("X-Rcpt-To: %s\n%s" % (", ".join(rcpttos), data))

host, port, folder = sys.argv[1], int(sys.argv[2]), sys.argv[3]
os.makedirs(folder, exist_ok=True)
Sink.folder = folder
Sink((host, port), None, decode_data=True)
asyncore.loop()
