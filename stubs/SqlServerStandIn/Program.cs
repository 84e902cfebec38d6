// Stand-in for SQL Server, which can't be had here: a small server on 127.0.0.1 that speaks the
// TDS protocol as Mono's System.Data.SqlClient uses it (with MARS) and hands each statement to
// SQLite, one database file per Initial Catalog in the data directory. It supports only what the
// site sends: plain statements, sp_executesql with named parameters, `select top N`,
// `contains(column, @k)` as a case-insensitive substring match and `select version()`.
// Usage: SqlServerStandIn PORT DATADIR
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

static class Program
{
    public static string DataDir;

    static void Main(string[] args)
    {
        DataDir = args[1];
        Directory.CreateDirectory(DataDir);
        TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
        listener.Start();
        Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + args[0] + ", data in " + DataDir);
        while (true)
        {
            TcpClient client = listener.AcceptTcpClient();
            new Thread(() => new Connection(client).Run()) { IsBackground = true }.Start();
        }
    }
}

class Session
{
    public int Id = -1;   // MARS session id; -1 without MARS
    public uint SendSeq, RecvSeq;
    public MemoryStream Packets = new MemoryStream();
    public MemoryStream Message = new MemoryStream();
}

class Connection
{
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
    readonly TcpClient client;
    readonly NetworkStream stream;
    readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
    SqliteConnection db;
    byte packetId;

    public Connection(TcpClient client)
    {
        this.client = client;
        stream = client.GetStream();
    }

    public void Run()
    {
        try
        {
            while (true)
            {
                byte[] head = ReadExact(8);
                if (head[0] == 0x53)
                {
                    head = Concat(head, ReadExact(8));
                    int sid = BitConverter.ToUInt16(head, 2);
                    byte[] payload = ReadExact((int)BitConverter.ToUInt32(head, 4) - 16);
                    if (!sessions.TryGetValue(sid, out Session s))
                        sessions[sid] = s = new Session { Id = sid };
                    if (head[1] != 0x08)
                        continue;   // SYN, ACK and FIN need no answer
                    s.RecvSeq = BitConverter.ToUInt32(head, 8);
                    s.Packets.Write(payload, 0, payload.Length);
                    if (!TakePackets(s))
                        SendSmp(s, 0x02, new byte[0]);
                }
                else
                {
                    if (!sessions.TryGetValue(-1, out Session s))
                        sessions[-1] = s = new Session();
                    s.Packets.Write(head, 0, 8);
                    byte[] rest = ReadExact(((head[2] << 8) | head[3]) - 8);
                    s.Packets.Write(rest, 0, rest.Length);
                    TakePackets(s);
                }
            }
        }
        catch (IOException) { }
        finally
        {
            db?.Dispose();
            client.Close();
        }
    }

    // Takes the whole TDS packets out of a session's stream; a request ends with the EOM status.
    bool TakePackets(Session s)
    {
        bool eom = false;
        byte[] buf = s.Packets.ToArray();
        int p = 0;
        while (buf.Length - p >= 8 && buf.Length - p >= ((buf[p + 2] << 8) | buf[p + 3]))
        {
            int len = (buf[p + 2] << 8) | buf[p + 3];
            s.Message.Write(buf, p + 8, len - 8);
            if ((buf[p + 1] & 0x01) != 0)
            {
                eom = true;
                byte[] msg = s.Message.ToArray();
                s.Message = new MemoryStream();
                Handle(s, buf[p], msg);
            }
            p += len;
        }
        s.Packets = new MemoryStream();
        s.Packets.Write(buf, p, buf.Length - p);
        return eom;
    }

    void Handle(Session s, byte type, byte[] msg)
    {
        TokenWriter w = new TokenWriter();
        switch (type)
        {
            case 0x12:
                Send(s, PreloginReply(msg));
                return;
            case 0x10:
                Login(w, msg);
                break;
            case 0x01:
                Execute(w, Ucs2(msg, AllHeaders(msg), msg.Length - AllHeaders(msg)), new List<KeyValuePair<string, object>>());
                break;
            case 0x03:
                Rpc(w, msg);
                break;
            case 0x06:
                w.Done(0x20, 0, 0);
                break;
            default:
                w.Done(0, 0, 0);
                break;
        }
        Send(s, w.ToArray());
    }

    static byte[] PreloginReply(byte[] msg)
    {
        byte mars = 0;
        for (int p = 0; msg[p] != 0xFF; p += 5)
            if (msg[p] == 0x04)
                mars = msg[(msg[p + 1] << 8) | msg[p + 2]];
        // Always answers ENCRYPT_NOT_SUP and version 15.0.2000, whatever the client sends. SQL
        // Server reports its real version and can negotiate encryption.
        return new byte[] {
            0x00, 0, 16, 0, 6,  0x01, 0, 22, 0, 1,  0x04, 0, 23, 0, 1,  0xFF,
            15, 0, 0x07, 0xD0, 0, 0,   // VERSION 15.0.2000
            2,                         // ENCRYPT_NOT_SUP
            mars };
    }

    /// <summary>
    /// Ignores the user name and password, and opens the SQLite file named by Initial Catalog,
    /// creating it if absent. SQL Server rejects bad credentials and an unknown database.
    /// </summary>
    void Login(TokenWriter w, byte[] msg)
    {
        string catalog = Ucs2(msg, BitConverter.ToUInt16(msg, 68), BitConverter.ToUInt16(msg, 70) * 2);
        db = new SqliteConnection("Data Source=" + Path.Combine(Program.DataDir, catalog + ".db"));
        db.Open();
        // This is a plain case-insensitive substring test. SQL Server's CONTAINS is a full-text
        // predicate that matches words or prefixes and needs a full-text index.
        db.CreateFunction("contains", (string column, string word) =>
            column != null && word != null && column.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
        int[] v = Array.ConvertAll(db.ServerVersion.Split('.'), int.Parse);
        int version = v[0] * 1000000 + v[1] * 1000 + v[2];
        db.CreateFunction("version", () => version);

        TokenWriter ack = new TokenWriter();
        ack.Byte(1);
        ack.Bytes(0x74, 0x00, 0x00, 0x04);
        ack.BVarChar("SQLite");
        ack.Bytes((byte)v[0], (byte)v[1], 0, (byte)v[2]);
        w.Byte(0xAD);
        w.Token(ack);
        TokenWriter env = new TokenWriter();
        env.Byte(7);
        env.Byte(5);
        env.Bytes(Collation);
        env.Byte(0);
        w.Byte(0xE3);
        w.Token(env);
        w.Done(0, 0, 0);
    }

    // sp_executesql: parameter 0 is the statement, 1 the declarations, the rest the values.
    void Rpc(TokenWriter w, byte[] msg)
    {
        int p = AllHeaders(msg);
        int nameLength = BitConverter.ToUInt16(msg, p);
        p += nameLength == 0xFFFF ? 4 : 2 + nameLength * 2;
        p += 2;
        List<KeyValuePair<string, object>> values = new List<KeyValuePair<string, object>>();
        while (p < msg.Length && msg[p] != 0x80 && msg[p] != 0xFF)
        {
            string name = Ucs2(msg, p + 1, msg[p] * 2);
            p += 1 + msg[p] * 2 + 1;
            values.Add(new KeyValuePair<string, object>(name, ReadValue(msg, ref p)));
        }
        string sql = (string)values[0].Value;
        values.RemoveRange(0, Math.Min(2, values.Count));
        Execute(w, sql, values);
    }

    static object ReadValue(byte[] msg, ref int p)
    {
        byte type = msg[p++];
        int len;
        switch (type)
        {
            case 0x26:   // INTN
            case 0x68:   // BITN
                p++;
                len = msg[p++];
                p += len;
                return len == 0 ? null : len == 1 ? msg[p - 1] : len == 2 ? BitConverter.ToInt16(msg, p - 2)
                    : len == 4 ? (object)BitConverter.ToInt32(msg, p - 4) : BitConverter.ToInt64(msg, p - 8);
            case 0x6D:   // FLTN
                p++;
                len = msg[p++];
                p += len;
                return len == 0 ? null : len == 4 ? BitConverter.ToSingle(msg, p - 4) : (object)BitConverter.ToDouble(msg, p - 8);
            case 0xE7:   // NVARCHAR
            case 0xEF:   // NCHAR
                int max = BitConverter.ToUInt16(msg, p);
                p += 7;
                if (max != 0xFFFF)
                {
                    len = BitConverter.ToUInt16(msg, p);
                    p += 2;
                    if (len == 0xFFFF)
                        return null;
                    p += len;
                    return Ucs2(msg, p - len, len);
                }
                if (BitConverter.ToUInt64(msg, p) == ulong.MaxValue)
                {
                    p += 8;
                    return null;
                }
                MemoryStream plp = new MemoryStream();
                for (p += 8; (len = (int)BitConverter.ToUInt32(msg, p)) != 0; p += 4 + len)
                    plp.Write(msg, p + 4, len);
                p += 4;
                return Encoding.Unicode.GetString(plp.ToArray());
            default:
                throw new NotSupportedException("parameter type 0x" + type.ToString("X2"));
        }
    }

    void Execute(TokenWriter w, string sql, List<KeyValuePair<string, object>> values)
    {
        // Only a leading "select top N" with a plain number becomes limit. SQL Server also accepts
        // top (N).
        Match top = Regex.Match(sql, @"^\s*select\s+top\s+(\d+)\s", RegexOptions.IgnoreCase);
        if (top.Success)
            sql = "select " + sql.Substring(top.Length) + " limit " + top.Groups[1].Value;
        try
        {
            using (SqliteCommand cmd = db.CreateCommand())
            {
                cmd.CommandText = sql;
                foreach (KeyValuePair<string, object> v in values)
                    cmd.Parameters.AddWithValue(v.Key, v.Value ?? DBNull.Value);
                TokenWriter results = new TokenWriter();
                int affected;
                using (SqliteDataReader r = cmd.ExecuteReader())
                {
                    do
                        if (r.FieldCount > 0)
                            WriteResult(results, r);
                    while (r.NextResult());
                    affected = r.RecordsAffected;
                }
                w.Bytes(results.ToArray());
                w.Done(0x10, 0, affected < 0 ? 0 : affected);
            }
        }
        catch (Exception e) when (e is SqliteException || e is InvalidOperationException || e is FormatException)
        {
            Console.Error.WriteLine(e.Message + " in: " + sql);
            TokenWriter error = new TokenWriter();
            // Every error goes out as class 16, numbered 50000 when it is not from SQLite. SQL
            // Server sends its own numbers and severities.
            error.Int(e is SqliteException se ? se.SqliteErrorCode : 50000);
            error.Byte(1);
            error.Byte(16);
            error.UsVarChar(e.Message);
            error.BVarChar("SqlServerStandIn");
            error.BVarChar("");
            error.Int(1);
            w.Byte(0xAA);
            w.Token(error);
            w.Done(0x02, 0, 0);
        }
    }

    // The result is read whole, then described: a column of Int32 integers goes out as INTN 4,
    // other integers INTN 8, reals FLTN 8, text and mixed columns NVARCHAR.
    static void WriteResult(TokenWriter w, SqliteDataReader r)
    {
        int n = r.FieldCount;
        List<object[]> rows = new List<object[]>();
        while (r.Read())
        {
            object[] row = new object[n];
            r.GetValues(row);
            rows.Add(row);
        }
        int[] kinds = new int[n];   // 0 only nulls, 1 int, 2 bigint, 3 real, 4 text
        for (int i = 0; i < n; i++)
        {
            foreach (object[] row in rows)
            {
                object v = row[i];
                int k = v is DBNull ? 0 : v is long l ? (l >= int.MinValue && l <= int.MaxValue ? 1 : 2) : v is double ? 3 : 4;
                kinds[i] = kinds[i] == 0 || k == 0 ? Math.Max(kinds[i], k) : kinds[i] == k ? k : kinds[i] <= 2 && k <= 2 ? 2 : 4;
            }
            if (kinds[i] == 0)
                kinds[i] = 4;
        }
        w.Byte(0x81);
        w.UShort(n);
        for (int i = 0; i < n; i++)
        {
            w.Int(0);
            w.UShort(1);
            if (kinds[i] == 4)
            {
                w.Bytes(0xE7, 0x40, 0x1F);
                w.Bytes(Collation);
            }
            else
                w.Bytes(kinds[i] == 3 ? (byte)0x6D : (byte)0x26, kinds[i] == 1 ? (byte)4 : (byte)8);
            string name = r.GetName(i);
            w.BVarChar(name.Length > 128 ? name.Substring(0, 128) : name);
        }
        foreach (object[] row in rows)
        {
            w.Byte(0xD1);
            for (int i = 0; i < n; i++)
            {
                object v = row[i];
                if (kinds[i] == 4)
                {
                    if (v is DBNull)
                        w.UShort(0xFFFF);
                    else
                    {
                        byte[] text = Encoding.Unicode.GetBytes(v is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                        w.UShort(text.Length);
                        w.Bytes(text);
                    }
                }
                else if (v is DBNull)
                    w.Byte(0);
                else if (kinds[i] == 1)
                {
                    w.Byte(4);
                    w.Int((int)(long)v);
                }
                else
                {
                    w.Byte(8);
                    w.Bytes(kinds[i] == 3 ? BitConverter.GetBytes((double)v) : BitConverter.GetBytes((long)v));
                }
            }
        }
        w.Done(0x11, 0xC1, rows.Count);
    }

    // A reply goes out in TDS packets of at most 4096 bytes; under MARS each in a DATA packet.
    void Send(Session s, byte[] data)
    {
        for (int p = 0; p == 0 || p < data.Length; p += 4088)
        {
            int len = Math.Min(4088, data.Length - p);
            byte[] packet = new byte[len + 8];
            packet[0] = 0x04;
            packet[1] = (byte)(p + len >= data.Length ? 0x01 : 0x00);
            packet[2] = (byte)((len + 8) >> 8);
            packet[3] = (byte)(len + 8);
            packet[6] = ++packetId;
            Array.Copy(data, p, packet, 8, len);
            if (s.Id < 0)
                stream.Write(packet, 0, packet.Length);
            else
            {
                s.SendSeq++;
                SendSmp(s, 0x08, packet);
            }
        }
    }

    void SendSmp(Session s, byte flags, byte[] payload)
    {
        byte[] head = new byte[16];
        head[0] = 0x53;
        head[1] = flags;
        BitConverter.GetBytes((ushort)s.Id).CopyTo(head, 2);
        BitConverter.GetBytes((uint)(16 + payload.Length)).CopyTo(head, 4);
        BitConverter.GetBytes(s.SendSeq).CopyTo(head, 8);
        BitConverter.GetBytes(s.RecvSeq + 4).CopyTo(head, 12);
        stream.Write(Concat(head, payload), 0, 16 + payload.Length);
    }

    byte[] ReadExact(int n)
    {
        byte[] buf = new byte[n];
        for (int got = 0, r; got < n; got += r)
            if ((r = stream.Read(buf, got, n - got)) == 0)
                throw new EndOfStreamException();
        return buf;
    }

    static int AllHeaders(byte[] msg)
    {
        return msg.Length >= 4 ? (int)BitConverter.ToUInt32(msg, 0) : 0;
    }

    static string Ucs2(byte[] msg, int offset, int bytes)
    {
        return Encoding.Unicode.GetString(msg, offset, bytes);
    }

    static byte[] Concat(byte[] a, byte[] b)
    {
        byte[] all = new byte[a.Length + b.Length];
        a.CopyTo(all, 0);
        b.CopyTo(all, a.Length);
        return all;
    }
}

class TokenWriter
{
    readonly MemoryStream m = new MemoryStream();

    public void Byte(byte b) { m.WriteByte(b); }
    public void Bytes(params byte[] b) { m.Write(b, 0, b.Length); }
    public void UShort(int v) { Bytes(BitConverter.GetBytes((ushort)v)); }
    public void Int(int v) { Bytes(BitConverter.GetBytes(v)); }
    public void BVarChar(string s) { Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVarChar(string s) { UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void Token(TokenWriter body) { UShort((int)body.m.Length); Bytes(body.ToArray()); }
    public byte[] ToArray() { return m.ToArray(); }

    public void Done(int status, int command, long rows)
    {
        Byte(0xFD);
        UShort(status);
        UShort(command);
        Bytes(BitConverter.GetBytes(rows));
    }
}
