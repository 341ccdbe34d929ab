#!/usr/bin/env python3
"""Stand-in for the game server's RCon port: a UDP server answering the packets the RCon panel
sends (four 0xFF bytes, 0x02, then "\\\\rcon <password> <command>"). It keeps the player list
given at its start and acts on status, say, clientname and directkick; a wrong password gets
"Bad rconpassword.". Each command it accepts is appended to --log.

Usage: rconserver.py --password PASS [--port 12203] [--log FILE] [--player NUM:NAME:IP:PORT ...]
"""
import argparse
import socket

HEADER = "--- ----- ---- --------------- ------- --------------------- ----- -----"


def status_line(num, name, address):
    # The panel reads the name from column 72 up to 8 characters before the address.
    return ("%3s %5d %4d " % (num, 0, 50)).ljust(len(HEADER)) + name + "%7d " % 0 + address


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--port", type=int, default=12203)
    parser.add_argument("--password", required=True)
    parser.add_argument("--log", default="")
    parser.add_argument("--player", action="append", default=[])
    options = parser.parse_args()
    players = {}
    for player in options.player:
        num, name, ip, port = player.split(":")
        players[num] = (name, ip + ":" + port)
    sock = socket.socket(socket.AF_INET, socket.SOCK_DGRAM)
    sock.bind(("127.0.0.1", options.port))
    while True:
        data, peer = sock.recvfrom(65535)
        if not data.startswith(b"\xff\xff\xff\xff\x02"):
            continue
        words = data[5:].decode("ascii", "replace").lstrip("\\").split(" ", 2)
        if len(words) < 2 or words[0] != "rcon":
            continue
        if words[1] != options.password:
            sock.sendto(b"\xff\xff\xff\xffprint\nBad rconpassword.\n", peer)
            continue
        command = words[2] if len(words) > 2 else ""
        verb, _, argument = command.partition(" ")
        if options.log:
            with open(options.log, "a") as log:
                log.write(command + "\n")
        if verb == "status":
            text = "map: obj/obj_team1\nnum score ping name            lastmsg address               qport rate\n" + HEADER + "\n"
            text += "".join(status_line(num, name, address) + "\n" for num, (name, address) in sorted(players.items()))
        elif verb == "directkick" and argument in players:
            text = players.pop(argument)[0] + " was kicked\n"
        elif verb == "clientname":
            found = [p for p in players.values() if p[0].replace(" ", "") == argument]
            text = "".join("%s %s\n" % p for p in found) or "No such player\n"
        elif verb == "say":
            text = "console: " + argument + "\n"
        else:
            text = "Unknown command: " + verb + "\n"
        sock.sendto(b"\xff\xff\xff\xffprint\n" + text.encode("ascii", "replace"), peer)


if __name__ == "__main__":
    main()
