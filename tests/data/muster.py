# Made muster.jpg once: python3 muster.py "0001;8000;0003_0000;0001;0000_16;28" muster.jpg (needs ImageMagick).
# Writes a small JPEG whose EXIF holds the pattern text in tag 40092 (XPComment) as its only property.
import struct, subprocess, sys
text, ziel = sys.argv[1], sys.argv[2]
subprocess.run(["convert", "-size", "16x8", "xc:black", "-strip", "/tmp/leer.jpg"], check=True)
jpg = open("/tmp/leer.jpg", "rb").read()
wert = text.encode("utf-16-le") + b"\0\0"
ifd = struct.pack("<H", 1) + struct.pack("<HHII", 40092, 1, len(wert), 26) + struct.pack("<I", 0)
tiff = b"II*\0" + struct.pack("<I", 8) + ifd + wert
app1 = b"Exif\0\0" + tiff
open(ziel, "wb").write(jpg[:2] + b"\xff\xe1" + struct.pack(">H", len(app1) + 2) + app1 + jpg[2:])
