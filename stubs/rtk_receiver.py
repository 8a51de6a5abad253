#!/usr/bin/env python3
"""Stand-in for the RTK receiver that COM_update upgrades, for machines without one.

Opens a pseudo-terminal in raw mode, links its slave at a /dev/ttyUSB* name so that
SerialPort.GetPortNames lists it, and answers COM_update's commands:
  RTK__reboot     no reply
  RTK_connect     "Connect Sucess"
  version_get     "version:" and the version
  update_RTK_APP  then the image in one burst, a pause, and its CRC-32 as signed decimal text:
                  "CRC32 check right" and, after flashing, "update_OK" when the CRC-32 of the
                  bytes received here matches; "CRC32 check error" when it does not.
Each reply ends with CR LF (Form1 drops a connect reply once it is over 15 characters) and goes
out in one write, or in pieces of a given size 20 ms apart, as a serial line may deliver it.
Usage: rtk_receiver.py [link, default /dev/ttyUSB0] [version, default V2.1.0.7] [piece size]
"""
import os
import select
import signal
import sys
import time
import tty
import zlib

COMMANDS = (b"RTK__reboot", b"RTK_connect", b"version_get", b"update_RTK_APP")
PIECE = int(sys.argv[3]) if len(sys.argv) > 3 else 0


def reply(fd, data):
    data += b"\r\n"
    size = PIECE or len(data)
    for at in range(0, len(data), size):
        os.write(fd, data[at:at + size])
        time.sleep(0.02 if PIECE else 0)


def read_until_quiet(fd, pending, quiet):
    """Waits for bytes if none are pending, then reads until the line is quiet for `quiet` s."""
    data = pending or os.read(fd, 4096)
    while select.select([fd], [], [], quiet)[0]:
        data += os.read(fd, 4096)
    return data


def upgrade(fd, pending):
    image = read_until_quiet(fd, pending, 0.2)
    text = read_until_quiet(fd, b"", 0.1)
    crc = zlib.crc32(image)
    if crc >= 2 ** 31:
        crc -= 2 ** 32
    try:
        right = int(text.decode("ascii")) == crc
    except ValueError:
        right = False
    if not right:
        reply(fd, b"CRC32 check error")
        return
    reply(fd, b"CRC32 check right")
    time.sleep(1)
    reply(fd, b"update_OK")


def serve(fd, version):
    buffer = b""
    while True:
        buffer += os.read(fd, 4096)
        while True:
            found = [(buffer.find(c), c) for c in COMMANDS if c in buffer]
            if not found:
                buffer = buffer[-len(COMMANDS[-1]):]
                break
            at, command = min(found)
            buffer = buffer[at + len(command):]
            if command == b"RTK_connect":
                reply(fd, b"Connect Sucess")
            elif command == b"version_get":
                reply(fd, b"version:" + version)
            elif command == b"update_RTK_APP":
                upgrade(fd, buffer)
                buffer = b""


def main():
    link = sys.argv[1] if len(sys.argv) > 1 else "/dev/ttyUSB0"
    version = (sys.argv[2] if len(sys.argv) > 2 else "V2.1.0.7").encode("ascii")
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(link):
        os.unlink(link)
    os.symlink(os.ttyname(slave), link)
    signal.signal(signal.SIGTERM, lambda *args: sys.exit(0))
    print("RTK receiver stand-in on", link, flush=True)
    try:
        serve(master, version)
    finally:
        os.unlink(link)


if __name__ == "__main__":
    main()
