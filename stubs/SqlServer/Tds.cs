// Stand-in for SQL Server used to run the site here: the TDS 7.4 side that System.Data.SqlClient talks to.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    sealed class TokenWriter
    {
        readonly MemoryStream stream = new MemoryStream();

        public int Length => (int)stream.Length;
        public byte[] ToArray() => stream.ToArray();
        public void Byte(int v) => stream.WriteByte((byte)v);
        public void Bytes(byte[] b) => stream.Write(b, 0, b.Length);
        public void UShort(int v) => Bytes(BitConverter.GetBytes((ushort)v));
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));

        public void BVarChar(string s)
        {
            Byte(s.Length);
            Bytes(Encoding.Unicode.GetBytes(s));
        }

        // A token whose body follows its USHORT length.
        public void Token(int type, Action<TokenWriter> body)
        {
            var b = new TokenWriter();
            body(b);
            Byte(type);
            UShort(b.Length);
            Bytes(b.ToArray());
        }

        public void Done(int token, int status, int command, long count)
        {
            Byte(token);
            UShort(status);
            UShort(command);
            Long(count);
        }
    }

    sealed class Session
    {
        const int Done = 0xFD, DoneProc = 0xFE, DoneInProc = 0xFF, DoneMore = 0x01, DoneError = 0x02, DoneCount = 0x10;
        static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        static readonly byte[] Version = { 11, 0, 0x08, 0x34 };
        enum Kind { Int, BigInt, Bit, Float, Text, Binary }

        readonly TcpClient client;
        readonly Stream stream;
        SqliteConnection db;
        int packetSize = 4096;

        Session(TcpClient client)
        {
            this.client = client;
            stream = client.GetStream();
        }

        public static void Serve(int port)
        {
            var listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("listening on 127.0.0.1:" + port);
            while (true)
            {
                var session = new Session(listener.AcceptTcpClient());
                new Thread(session.Run) { IsBackground = true }.Start();
            }
        }

        void Run()
        {
            try
            {
                using (client)
                using (db = Engine.Open())
                {
                    while (true)
                    {
                        byte[] m = Read(out int type);
                        var w = new TokenWriter();
                        try
                        {
                            if (type == 0x12) Prelogin(w);
                            else if (type == 0x10) Login(w, m);
                            else if (type == 0x01) Results(w, Engine.Run(db, Encoding.Unicode.GetString(m, Headers(m), m.Length - Headers(m)), new List<Param>()), false);
                            else if (type == 0x03) Rpc(w, m);
                            else if (type == 0x06) w.Done(Done, 0x20, 0, 0);
                            else if (type == 0x0E) Transaction(w, m);
                            else throw new NotSupportedException("request type " + type + " is not supported by the stand-in");
                        }
                        catch (Exception ex) when (ex is NotSupportedException || ex is InvalidCastException || ex is ArgumentException)
                        {
                            w = new TokenWriter();
                            Error(w, ex.Message);
                            w.Done(Done, DoneError, 0, 0);
                        }
                        Send(w.ToArray());
                    }
                }
            }
            catch (IOException)
            {
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine(ex);
            }
        }

        // A request starts with ALL_HEADERS, skipped.
        static int Headers(byte[] m) => BitConverter.ToInt32(m, 0);

        byte[] Read(out int type)
        {
            var body = new MemoryStream();
            var header = new byte[8];
            while (true)
            {
                stream.ReadExactly(header);
                type = header[0];
                var data = new byte[(header[2] << 8 | header[3]) - 8];
                stream.ReadExactly(data);
                body.Write(data);
                if ((header[1] & 1) != 0) return body.ToArray();
            }
        }

        void Send(byte[] data)
        {
            int offset = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(packetSize - 8, data.Length - offset);
                bool last = offset + n == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x33, id++, 0 });
                stream.Write(data, offset, n);
                offset += n;
            }
            while (offset < data.Length);
            stream.Flush();
        }

        // VERSION, ENCRYPTION not supported, INSTOPT, THREADID (empty), MARS off.
        static void Prelogin(TokenWriter w)
        {
            byte[][] options = { Version.Concat(new byte[2]).ToArray(), new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Bytes(new[] { (byte)i, (byte)(offset >> 8), (byte)offset, (byte)0, (byte)options[i].Length });
                offset += options[i].Length;
            }
            w.Byte(0xFF);
            foreach (byte[] o in options) w.Bytes(o);
        }

        // Any login: ENVCHANGE database and collation, LOGINACK (TDS 7.4, server 11.0.2100), ENVCHANGE packet size, DONE.
        void Login(TokenWriter w, byte[] m)
        {
            int requested = BitConverter.ToInt32(m, 8);
            string database = Encoding.Unicode.GetString(m, BitConverter.ToUInt16(m, 68), BitConverter.ToUInt16(m, 70) * 2);
            // The requested database name is only echoed back in the ENVCHANGE. The user name and
            // password are never read, so, unlike SQL Server, no credential can fail.
            w.Token(0xE3, e => { e.Byte(1); e.BVarChar(database.Length > 0 ? database : "master"); e.BVarChar("master"); });
            w.Token(0xE3, e => { e.Byte(7); e.Byte(Collation.Length); e.Bytes(Collation); e.Byte(0); });
            w.Token(0xAD, e => { e.Byte(1); e.Bytes(new byte[] { 0x74, 0, 0, 0x04 }); e.BVarChar("Microsoft SQL Server"); e.Bytes(Version); });
            int size = requested >= 512 && requested <= 32767 ? requested : 4096;
            w.Token(0xE3, e => { e.Byte(4); e.BVarChar(size.ToString(CultureInfo.InvariantCulture)); e.BVarChar(packetSize.ToString(CultureInfo.InvariantCulture)); });
            packetSize = size;
            w.Done(Done, 0, 0, 0);
        }

        // TM_BEGIN_XACT (BEGIN IMMEDIATE: writers wait for each other), TM_COMMIT_XACT, TM_ROLLBACK_XACT on the session's connection:
        // ENVCHANGE 8 with the transaction descriptor as new value, 9 or 10 with it as old value, DONE.
        void Transaction(TokenWriter w, byte[] m)
        {
            int request = BitConverter.ToUInt16(m, Headers(m));
            // The isolation level and name in a begin request are not read, and every transaction
            // gets descriptor 1. SQL Server honours the level and hands out distinct descriptors.
            string sql = request == 5 ? "BEGIN IMMEDIATE" : request == 7 ? "COMMIT" : request == 8 ? "ROLLBACK" : throw new NotSupportedException("transaction request " + request + " is not supported by the stand-in");
            List<Result> results = Engine.Run(db, sql, new List<Param>());
            byte[] id = BitConverter.GetBytes(1L), none = new byte[0];
            if (results[0].Error == null) w.Token(0xE3, e => { e.Byte(request == 5 ? 8 : request + 2); foreach (byte[] v in request == 5 ? new[] { id, none } : new[] { none, id }) { e.Byte(v.Length); e.Bytes(v); } });
            Results(w, results, false);
        }

        // sp_executesql (by id 10 or name) with its statement and typed parameters, or a kept procedure by name.
        void Rpc(TokenWriter w, byte[] m)
        {
            var r = new ParamReader(m, Headers(m));
            int nameLength = r.UShort();
            // Of the procedure ids, only 10 is recognised. Any other id, such as those for
            // sp_prepare or sp_execute, leaves the name empty and is passed to Engine.Call as
            // such, unlike SQL Server.
            string name = nameLength == 0xFFFF ? (r.UShort() == 10 ? "sp_executesql" : "") : r.Chars(nameLength);
            r.UShort();
            var args = new List<Param>();
            while (!r.End && r.Peek() != 0x80 && r.Peek() != 0xFF)
            {
                string pname = r.Chars(r.Byte());
                // The parameter status byte is skipped, so output parameters never get a value
                // back, unlike SQL Server.
                r.Byte();
                args.Add(new Param { Name = pname, Value = r.Value() });
            }
            bool sql = name.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase);
            Results(w, sql ? Engine.Run(db, (string)args[0].Value, args.Skip(2).ToList()) : Engine.Call(db, name, args), true);
        }

        // Per statement COLMETADATA, ROW..., DONE with its count; a failed one ERROR and DONE with the error bit.
        static void Results(TokenWriter w, List<Result> results, bool rpc)
        {
            bool failed = false;
            for (int i = 0; i < results.Count; i++)
            {
                Result r = results[i];
                int more = rpc || i < results.Count - 1 ? DoneMore : 0;
                failed |= r.Error != null;
                if (r.Error != null) Error(w, r.Error);
                else if (r.Names != null) ResultSet(w, r);
                int status = more | (r.Error != null ? DoneError : r.Count >= 0 ? DoneCount : 0);
                w.Done(rpc ? DoneInProc : Done, status, r.Command, Math.Max(r.Count, 0));
            }
            if (rpc)
            {
                w.Byte(0x79);
                w.Int(failed ? -6 : 0);
                w.Done(DoneProc, failed ? DoneError : 0, 0, 0);
            }
            else if (results.Count == 0)
            {
                w.Done(Done, 0, 0, 0);
            }
        }

        static void Error(TokenWriter w, string message)
        {
            w.Token(0xAA, e =>
            {
                // Every error carries number 50000, state 1 and class 16, so SqlException.Number
                // is the same for any failure, where SQL Server reports the specific error number.
                e.Int(50000);
                e.Byte(1);
                e.Byte(16);
                e.UShort(message.Length);
                e.Bytes(Encoding.Unicode.GetBytes(message));
                e.BVarChar("STANDIN");
                e.BVarChar("");
                e.Int(1);
            });
        }

        static void ResultSet(TokenWriter w, Result r)
        {
            int n = r.Names.Length;
            var kinds = new Kind[n];
            var large = new bool[n];
            w.Byte(0x81);
            w.UShort(n);
            for (int c = 0; c < n; c++)
            {
                // Column types come from the values returned, not the schema, and no column is
                // ever sent as decimal, money or datetime. Reals arrive as FLOAT, and a
                // whole-number column is INT or BIGINT depending on the values in that result,
                // unlike SQL Server.
                kinds[c] = Infer(r, c);
                large[c] = r.Rows.Any(row => row[c] != null && kinds[c] >= Kind.Text && Encode(kinds[c], row[c]).Length > 8000);
                w.Int(0);
                w.UShort(0x0001);
                byte[] info = kinds[c] switch
                {
                    Kind.Int => new byte[] { 0x26, 4 },
                    Kind.BigInt => new byte[] { 0x26, 8 },
                    Kind.Bit => new byte[] { 0x68, 1 },
                    Kind.Float => new byte[] { 0x6D, 8 },
                    Kind.Text => new byte[] { 0xE7, (byte)(large[c] ? 0xFF : 0x40), (byte)(large[c] ? 0xFF : 0x1F) }.Concat(Collation).ToArray(),
                    _ => new byte[] { 0xA5, (byte)(large[c] ? 0xFF : 0x40), (byte)(large[c] ? 0xFF : 0x1F) }
                };
                w.Bytes(info);
                w.BVarChar(r.Names[c]);
            }
            foreach (object[] row in r.Rows)
            {
                w.Byte(0xD1);
                for (int c = 0; c < n; c++)
                {
                    object v = row[c];
                    if (kinds[c] >= Kind.Text)
                    {
                        Variable(w, v == null ? null : Encode(kinds[c], v), large[c]);
                        continue;
                    }
                    byte[] data = v == null ? new byte[0] : kinds[c] switch
                    {
                        Kind.Int => BitConverter.GetBytes(Convert.ToInt32(v)),
                        Kind.BigInt => BitConverter.GetBytes(Convert.ToInt64(v)),
                        Kind.Bit => new[] { (byte)(Convert.ToInt64(v) != 0 ? 1 : 0) },
                        _ => BitConverter.GetBytes(Convert.ToDouble(v))
                    };
                    w.Byte(data.Length);
                    w.Bytes(data);
                }
            }
        }

        // Up to 8000 bytes with a USHORT length; longer columns as PLP (total length, one chunk, terminator).
        static void Variable(TokenWriter w, byte[] data, bool large)
        {
            if (!large)
            {
                w.UShort(data == null ? 0xFFFF : data.Length);
            }
            else
            {
                w.Long(data == null ? -1 : data.Length);
                if (data != null && data.Length > 0) w.Int(data.Length);
            }
            if (data != null) w.Bytes(data);
            if (large && data != null) w.Int(0);
        }

        static byte[] Encode(Kind kind, object v)
        {
            if (kind == Kind.Binary) return (byte[])v;
            return Encoding.Unicode.GetBytes(v is double d ? d.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(v, CultureInfo.InvariantCulture));
        }

        // INT when every integer fits, else BIGINT; reals FLOAT; text NVARCHAR; blobs VARBINARY; all-null columns by declared type.
        static Kind Infer(Result r, int c)
        {
            bool whole = false, real = false, text = false, blob = false, fits = true, bits = true;
            foreach (object v in r.Rows.Select(row => row[c]))
            {
                whole |= v is long;
                real |= v is double;
                text |= v is string;
                blob |= v is byte[];
                if (v is long l)
                {
                    fits &= l >= int.MinValue && l <= int.MaxValue;
                    bits &= l == 0 || l == 1;
                }
            }
            string declared = (r.DeclaredTypes[c] ?? "").ToUpperInvariant();
            if (text || (blob && (whole || real))) return Kind.Text;
            if (blob) return Kind.Binary;
            if (real) return Kind.Float;
            if (whole) return declared.StartsWith("BIT") && bits ? Kind.Bit : fits ? Kind.Int : Kind.BigInt;
            if (declared.StartsWith("BIT")) return Kind.Bit;
            if (declared.Contains("INT")) return declared.Contains("BIGINT") ? Kind.BigInt : Kind.Int;
            if (declared.Contains("FLOAT") || declared.Contains("REAL")) return Kind.Float;
            return declared.Contains("BINARY") ? Kind.Binary : Kind.Text;
        }
    }

    // Reads RPC parameter values: TYPE_INFO, then the value.
    sealed class ParamReader
    {
        readonly byte[] m;
        int pos;

        public ParamReader(byte[] m, int pos)
        {
            this.m = m;
            this.pos = pos;
        }

        public bool End => pos >= m.Length;
        public int Peek() => m[pos];
        public int Byte() => m[pos++];
        public int UShort() => Byte() | Byte() << 8;
        public string Chars(int n) => Encoding.Unicode.GetString(Bytes(n * 2));

        public byte[] Bytes(int n)
        {
            var b = new byte[n];
            Array.Copy(m, pos, b, 0, n);
            pos += n;
            return b;
        }

        // INTN, BITN, FLTN, DATETIMN, DECIMALN/NUMERICN, NVARCHAR, VARBINARY: what AddWithValue sends.
        public object Value()
        {
            int type = Byte();
            if (type == 0x26 || type == 0x68 || type == 0x6D || type == 0x6F)
            {
                Byte();
                int n = Byte();
                if (n == 0) return null;
                byte[] b = Bytes(n);
                if (type == 0x26) return n == 1 ? b[0] : n == 2 ? BitConverter.ToInt16(b) : n == 4 ? BitConverter.ToInt32(b) : BitConverter.ToInt64(b);
                if (type == 0x68) return b[0] != 0;
                if (type == 0x6D) return n == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
                return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(b, 0)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) * 10 / 3.0));
            }
            if (type == 0x6A || type == 0x6C)
            {
                Bytes(2);
                int scale = Byte();
                int n = Byte();
                if (n == 0) return null;
                bool positive = Byte() == 1;
                var digits = new byte[16];
                Array.Copy(Bytes(n - 1), digits, Math.Min(n - 1, 16));
                return new decimal(BitConverter.ToInt32(digits, 0), BitConverter.ToInt32(digits, 4), BitConverter.ToInt32(digits, 8), !positive, (byte)scale);
            }
            // Types not listed, such as uniqueidentifier, date or datetime2, are refused with an
            // error, where SQL Server accepts them.
            if (type != 0xE7 && type != 0xA5) throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
            int max = UShort();
            if (type == 0xE7) Bytes(5);
            byte[] data = max == 0xFFFF ? Plp() : Sized();
            return data == null || type == 0xA5 ? data : Encoding.Unicode.GetString(data);
        }

        byte[] Sized()
        {
            int n = UShort();
            return n == 0xFFFF ? null : Bytes(n);
        }

        byte[] Plp()
        {
            if (BitConverter.ToInt64(Bytes(8)) == -1) return null;
            var data = new MemoryStream();
            for (int n = BitConverter.ToInt32(Bytes(4)); n > 0; n = BitConverter.ToInt32(Bytes(4))) data.Write(Bytes(n));
            return data.ToArray();
        }
    }
}
