#!/usr/bin/python3
"""Stand-in for SQL Server, which can't be had here. Speaks enough TDS 7.4 on 127.0.0.1:1433
for the site's System.Data.SqlClient and hands each statement on to PostgreSQL, which does the
work. Any login is accepted. It bridges only what the site's SQL uses: [name] quoting, @name
parameters (passed on as parameters) and + joining strings, through an operator made below."""
import datetime
import re
import socketserver
import struct

import psycopg2

DSN = 'dbname=sample'
SETUP = """
CREATE OR REPLACE FUNCTION tds_concat(text, text) RETURNS text AS 'SELECT $1 || $2' LANGUAGE SQL IMMUTABLE;
DO $$ BEGIN
    CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tds_concat);
EXCEPTION WHEN duplicate_function THEN NULL;
END $$;
"""
COLLATION = bytes.fromhex('0904d00034')
PACKET_SIZE = 4096
TOKENS = re.compile(r"('(?:[^']|'')*')|\[(\w+)\]|@(\w+)|%")


def b_varchar(text):
    return bytes([len(text)]) + text.encode('utf-16-le')


def us_varchar(text):
    return struct.pack('<H', len(text)) + text.encode('utf-16-le')


def token(kind, body):
    return bytes([kind]) + struct.pack('<H', len(body)) + body


def done(status, count):
    return struct.pack('<BHHQ', 0xFD, status, 0, count)


def prelogin():
    # VERSION, then ENCRYPTION = NOT_SUP so that no TLS follows.
    options = [(0, bytes.fromhex('0f0007d00000')), (1, b'\x02')]
    head, body = b'', b''
    for kind, value in options:
        head += struct.pack('>BHH', kind, len(options) * 5 + 1 + len(body), len(value))
        body += value
    return head + b'\xff' + body


def login():
    return (token(0xE3, b'\x01' + b_varchar('Sample') + b_varchar('master'))
            + token(0xE3, b'\x04' + b_varchar(str(PACKET_SIZE)) + b_varchar(str(PACKET_SIZE)))
            + token(0xE3, b'\x07\x05' + COLLATION + b'\x00')
            + token(0xAD, b'\x01' + bytes.fromhex('74000004') + b_varchar('SQL Server stand-in') + bytes.fromhex('0f0007d0'))
            + done(0, 0))


def error(message):
    body = struct.pack('<iBB', 50000, 1, 16) + us_varchar(message) + b_varchar('sqlserver') + b_varchar('') + struct.pack('<i', 1)
    return token(0xAA, body) + done(0x02, 0)


def sql_batch(data):
    return data[struct.unpack_from('<I', data)[0]:].decode('utf-16-le'), {}


def rpc(data):
    """sp_executesql: @stmt, @params, then the values."""
    pos = struct.unpack_from('<I', data)[0]
    pos += 4 if data[pos:pos + 2] == b'\xff\xff' else 2 + 2 * struct.unpack_from('<H', data, pos)[0]
    pos += 2
    params = []
    while pos < len(data):
        length = data[pos]
        name = data[pos + 1:pos + 1 + 2 * length].decode('utf-16-le')
        pos += 2 + 2 * length
        kind = data[pos]
        if kind == 0x26:  # INTN
            size = data[pos + 2]
            value = int.from_bytes(data[pos + 3:pos + 3 + size], 'little', signed=True) if size else None
            pos += 3 + size
        elif kind == 0xE7 and data[pos + 1:pos + 3] != b'\xff\xff':  # NVARCHAR
            size = struct.unpack_from('<H', data, pos + 8)[0]
            value = None if size == 0xFFFF else data[pos + 10:pos + 10 + size].decode('utf-16-le')
            pos += 10 + (0 if size == 0xFFFF else size)
        else:
            raise ValueError('parameter type 0x%02x is not bridged' % kind)
        params.append((name.lstrip('@'), value))
    return params[0][1], dict(params[2:])


def translate(sql):
    def bridge(match):
        literal, quoted, parameter = match.groups()
        if literal:
            return literal.replace('%', '%%')
        if quoted:
            return quoted
        return '%%(%s)s' % parameter if parameter else '%%'
    return TOKENS.sub(bridge, sql)


def datetime_bytes(value):
    moment = value if isinstance(value, datetime.datetime) else datetime.datetime.combine(value, datetime.time())
    delta = moment - datetime.datetime(1900, 1, 1)
    return b'\x08' + struct.pack('<iI', delta.days, round(delta.seconds * 300 + delta.microseconds * 3 / 10000))


def nvarchar_bytes(value):
    data = str(value).encode('utf-16-le')
    return struct.pack('<H', len(data)) + data


def column(type_code):
    """TYPE_INFO and the encoder of one value, from the PostgreSQL type."""
    if type_code in (21, 23):
        return b'\x26\x04', lambda value: b'\x04' + struct.pack('<i', value), b'\x00'
    if type_code in (1082, 1114):
        return b'\x6f\x08', datetime_bytes, b'\x00'
    return b'\xe7' + struct.pack('<H', 8000) + COLLATION, nvarchar_bytes, b'\xff\xff'


def results(cursor):
    if cursor.description is None:
        return done(0x10, max(cursor.rowcount, 0))
    columns = [column(c.type_code) for c in cursor.description]
    reply = b'\x81' + struct.pack('<H', len(columns))
    for c, (type_info, _, _) in zip(cursor.description, columns):
        reply += struct.pack('<IH', 0, 1) + type_info + b_varchar(c.name)
    rows = cursor.fetchall()
    for row in rows:
        reply += b'\xd1' + b''.join(null if value is None else encode(value) for value, (_, encode, null) in zip(row, columns))
    return reply + done(0x10, len(rows))


class Connection(socketserver.BaseRequestHandler):
    def read(self, size):
        data = b''
        while len(data) < size:
            chunk = self.request.recv(size - len(data))
            if not chunk:
                raise EOFError
            data += chunk
        return data

    def read_message(self):
        data = b''
        while True:
            header = self.read(8)
            data += self.read(struct.unpack_from('>H', header, 2)[0] - 8)
            if header[1] & 1:
                return header[0], data

    def send_message(self, payload):
        size = PACKET_SIZE - 8
        for start in range(0, max(len(payload), 1), size):
            chunk = payload[start:start + size]
            last = start + size >= len(payload)
            self.request.sendall(struct.pack('>BBHHBB', 4, 1 if last else 0, len(chunk) + 8, 0, 1, 0) + chunk)

    def handle(self):
        database = None
        try:
            while True:
                kind, data = self.read_message()
                if kind == 18:
                    reply = prelogin()
                elif kind == 16:
                    reply = login()
                elif kind == 6:
                    reply = done(0x20, 0)
                else:
                    try:
                        sql, values = (sql_batch if kind == 1 else rpc)(data)
                        if database is None:
                            database = psycopg2.connect(DSN)
                            database.autocommit = True
                        with database.cursor() as cursor:
                            cursor.execute(translate(sql), values)
                            reply = results(cursor)
                    except Exception as e:
                        reply = error(str(e).strip())
                self.send_message(reply)
        except (EOFError, ConnectionError):
            pass
        finally:
            if database is not None:
                database.close()


if __name__ == '__main__':
    with psycopg2.connect(DSN) as setup, setup.cursor() as cursor:
        cursor.execute(SETUP)
    socketserver.ThreadingTCPServer.allow_reuse_address = True
    socketserver.ThreadingTCPServer.daemon_threads = True
    socketserver.ThreadingTCPServer(('127.0.0.1', 1433), Connection).serve_forever()
