// Stand-in for SQL Server: the TDS side (packets, login, batches, RPC, bulk load, transactions, result tokens).
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Serves one TDS client connection. A reader thread gathers whole messages into a queue, counts
/// attention signals as they arrive, and interrupts a running SQLite statement when one comes in.
/// Run then handles each message in turn. It builds the reply tokens in a memory buffer, and Flush
/// splits that buffer into packets of the negotiated size.
/// </summary>
class Col
{
    public string Name; public char K; public int Len; public byte P = 18, S; public bool Ident;
}

class TI { public byte T; public int Len, Var; public byte P, S; }

class Tds
{
    readonly TcpClient client; readonly NetworkStream ns; readonly string dir;
    Session s; int pkt = 4096; string bulkTable; long txId;
    readonly MemoryStream ms = new(); readonly BinaryWriter w;
    static readonly byte[] Coll = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public Tds(TcpClient c, string dir) { client = c; ns = c.GetStream(); this.dir = dir; w = new BinaryWriter(ms); }

    readonly System.Collections.Concurrent.BlockingCollection<(int, int, byte[], int)> q = new();
    volatile bool busy; int attnSeen, attnAcked;

    void Reader()
    {
        try
        {
            while (true)
            {
                var (type, status, d) = Read();
                if (d == null) break;
                int n = 0;
                if (type == 6)
                {
                    n = Interlocked.Increment(ref attnSeen);
                    if (busy) try { SQLitePCL.raw.sqlite3_interrupt(s.C.Handle); } catch { }
                }
                q.Add((type, status, d, n));
            }
        }
        catch (Exception) { }
        q.CompleteAdding();
    }

    public void Run()
    {
        new Thread(Reader) { IsBackground = true }.Start();
        try
        {
            foreach (var (type, status, d, n) in q.GetConsumingEnumerable())
            {
                if (type == 6) { if (n > attnAcked) { attnAcked = n; Done(0xFD, 0x20, 0, 0); Flush(); } continue; }
                if ((status & 0x18) != 0 && s != null) s.Reset();
                busy = true;
                try
                {
                    switch (type)
                    {
                        case 0x12: Prelogin(); break;
                        case 0x10: Login(d); break;
                        case 1: Batch(d); break;
                        case 3: Rpc(d); break;
                        case 14: Tm(d); break;
                        case 7: Bulk(d); break;
                        default: throw new SqlErr(50000, "Unsupported TDS packet type " + type);
                    }
                }
                catch (SqlErr e) { Error(e); Done(type == 3 ? 0xFE : 0xFD, 2, 0, 0); }
                finally { busy = false; }
                int seen = attnSeen;
                if (seen > attnAcked) { attnAcked = seen; ms.SetLength(0); Done(0xFD, 0x20, 0, 0); }
                Flush();
            }
        }
        catch (Exception e) when (e is IOException or SocketException or ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally { client.Close(); s?.Dispose(); }
    }

    (int, int, byte[]) Read()
    {
        var body = new MemoryStream(); var h = new byte[8]; int type = 0, status = 0; bool first = true;
        while (true)
        {
            if (!Fill(h, 8)) return (0, 0, null);
            if (first) { type = h[0]; status = h[1]; first = false; }
            int len = (h[2] << 8 | h[3]) - 8; var b = new byte[len];
            if (!Fill(b, len)) return (0, 0, null);
            body.Write(b);
            if ((h[1] & 1) != 0) return (type, status, body.ToArray());
        }
    }

    bool Fill(byte[] b, int n)
    {
        for (int o = 0; o < n;) { int r = ns.Read(b, o, n - o); if (r <= 0) return false; o += r; }
        return true;
    }

    void Flush()
    {
        var data = ms.ToArray(); ms.SetLength(0); int o = 0; byte id = 1;
        do
        {
            int n = Math.Min(pkt - 8, data.Length - o); bool last = o + n >= data.Length;
            var h = new byte[] { 4, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0, id++, 0 };
            ns.Write(h); ns.Write(data, o, n); o += n;
        } while (o < data.Length);
    }

    void Prelogin()
    {
        // The reply is a fixed byte sequence and the client's prelogin options are never read. SQL
        // Server instead answers according to what the client asks for, such as encryption.
        w.Write(new byte[] { 0, 0, 26, 0, 6, 1, 0, 32, 0, 1, 2, 0, 33, 0, 1, 3, 0, 34, 0, 0, 4, 0, 34, 0, 1, 0xFF,
            10, 50, 0x06, 0x40, 0, 0, 2, 0, 0 });
    }

    static int U16(byte[] d, int o) => d[o] | d[o + 1] << 8;
    static string LStr(byte[] d, int at) => Encoding.Unicode.GetString(d, U16(d, at), U16(d, at + 2) * 2);

    void Login(byte[] d)
    {
        // Only the packet size and the database name are read from the login record. The user name
        // and password are never checked, whereas SQL Server authenticates them.
        pkt = Math.Clamp(BitConverter.ToInt32(d, 8), 512, 32767);
        var db = LStr(d, 68); if (db == "") db = "master";
        s?.Dispose();
        s = new Session(dir, db) { O = this };
        EnvStr(1, db, "master");
        w.Write((byte)0xE3); w.Write((ushort)8); w.Write((byte)7); w.Write((byte)5); w.Write(Coll); w.Write((byte)0);
        EnvStr(2, "us_english", "");
        var name = "Microsoft SQL Server";
        w.Write((byte)0xAD); w.Write((ushort)(10 + 1 + name.Length * 2)); w.Write((byte)1);
        w.Write(new byte[] { 0x73, 0x0B, 0x00, 0x03 }); BStr(name); w.Write(new byte[] { 10, 50, 0x06, 0x40 });
        EnvStr(4, pkt.ToString(), "4096");
        Done(0xFD, 0, 0, 0);
    }

    static int Headers(byte[] d) => BitConverter.ToInt32(d, 0);

    void Batch(byte[] d)
    {
        Need();
        var sql = Encoding.Unicode.GetString(d, Headers(d), d.Length - Headers(d));
        var m = Regex.Match(sql, @"^\s*insert\s+bulk\s+((?:\[[^\]]*\]|[^\s(\[.]+)(?:\s*\.\s*(?:\[[^\]]*\]|[^\s(\[.]+))*)", RegexOptions.IgnoreCase);
        if (m.Success)
        {
            bulkTable = Regex.Match(m.Groups[1].Value, @"(\[[^\]]*\]|[^\s.\[\]]+)\s*$").Value.Trim('[', ']', ' ');
            Done(0xFD, 0, 0, 0); return;
        }
        s.Execute(sql, null, false);
        Done(0xFD, 0, 0, 0);
    }

    void Need() { if (s == null) throw new SqlErr(18456, "Login required"); }

    void Rpc(byte[] d)
    {
        Need();
        int p = Headers(d), nl = U16(d, p); p += 2; string proc;
        if (nl == 0xFFFF) { int id = U16(d, p); p += 2; proc = id == 10 ? "sp_executesql" : "#" + id; }
        else { proc = Encoding.Unicode.GetString(d, p, nl * 2); p += nl * 2; }
        p += 2;
        var ps = new List<(string, object)>();
        while (p < d.Length && d[p] != 0x80 && d[p] != 0xFF)
        {
            var name = Encoding.Unicode.GetString(d, p + 1, d[p] * 2); p += 1 + d[p] * 2; p++;
            var ti = ReadTI(d, ref p); ps.Add((name, ReadVal(d, ref p, ti, false)));
        }
        // Only sp_executesql, given by name or by procedure ID 10, can run here. Any other
        // procedure gives error 2812, while SQL Server would run it if it exists.
        if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) || ps.Count == 0)
            throw new SqlErr(2812, $"Could not find stored procedure '{proc}'.");
        var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        // The parameter-declaration argument is skipped, so the values are never checked against
        // their declared types as SQL Server does.
        foreach (var (n, v) in ps.Skip(2)) args[n] = v;
        s.Execute((string)ps[0].Item2, args, true);
        // The return status sent back is always 0, whatever the statement did.
        w.Write((byte)0x79); w.Write(0);
        Done(0xFE, 0, 0, 0);
    }

    void Tm(byte[] d)
    {
        Need();
        int p = Headers(d), t = U16(d, p);
        // A save request (type 9) is acknowledged without doing anything, whereas SQL Server
        // creates a savepoint for it.
        if (t == 5) { s.Begin(); EnvTx(8, true); }
        else if (t == 7) { s.Commit(); EnvTx(9, false); }
        else if (t == 8) { s.Rollback(); EnvTx(10, false); }
        else if (t != 9 && t != 0) throw new SqlErr(50000, "Unsupported transaction request " + t);
        Done(0xFD, 0, 0, 0);
    }

    public void EnvTx(byte type, bool begin)
    {
        if (begin) txId++;
        w.Write((byte)0xE3); w.Write((ushort)11); w.Write(type);
        if (begin) { w.Write((byte)8); w.Write(txId); w.Write((byte)0); }
        else { w.Write((byte)0); w.Write((byte)8); w.Write(txId); }
    }

    void Bulk(byte[] d)
    {
        Need();
        int p = 0; var cols = new List<(string, TI)>(); var rows = new List<object[]>();
        if (d[p++] != 0x81) throw new SqlErr(4819, "Bulk load data without column metadata");
        int n = U16(d, p); p += 2;
        for (int i = 0; i < n; i++)
        {
            p += 6; var ti = ReadTI(d, ref p);
            if (ti.Var == 4) { int parts = d[p++]; for (int k = 0; k < parts; k++) p += 2 + U16(d, p) * 2; }
            var name = Encoding.Unicode.GetString(d, p + 1, d[p] * 2); p += 1 + d[p] * 2;
            cols.Add((name, ti));
        }
        while (p < d.Length && d[p] == 0xD1)
        {
            p++; var r = new object[n];
            for (int i = 0; i < n; i++) r[i] = ReadVal(d, ref p, cols[i].Item2, true);
            rows.Add(r);
        }
        var t = bulkTable ?? throw new SqlErr(4819, "INSERT BULK was not sent before the bulk data");
        s.BulkInsert(t, cols.Select(c => c.Item1).ToList(), rows);
        Done(0xFD, 0x10, 0xF0, rows.Count);
    }

    static TI ReadTI(byte[] d, ref int p)
    {
        var t = new TI { T = d[p++] };
        switch (t.T)
        {
            case 0x1F: break;
            case 0x30: case 0x32: t.Len = 1; break;
            case 0x34: t.Len = 2; break;
            case 0x38: case 0x3A: case 0x3B: case 0x7A: t.Len = 4; break;
            case 0x7F: case 0x3C: case 0x3D: case 0x3E: t.Len = 8; break;
            case 0x24: case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x25: case 0x2D: case 0x27: case 0x2F:
                t.Len = d[p++]; t.Var = 1; break;
            case 0x6A: case 0x6C: case 0x37: case 0x3F: t.Len = d[p++]; t.P = d[p++]; t.S = d[p++]; t.Var = 1; break;
            case 0x28: t.Var = 1; break;
            case 0x29: case 0x2A: case 0x2B: t.S = d[p++]; t.Var = 1; break;
            case 0xA5: case 0xAD: t.Len = U16(d, p); p += 2; t.Var = 2; break;
            case 0xA7: case 0xAF: case 0xE7: case 0xEF: t.Len = U16(d, p); p += 7; t.Var = 2; break;
            case 0x22: case 0x23: case 0x63: t.Len = BitConverter.ToInt32(d, p); p += t.T == 0x22 ? 4 : 9; t.Var = 4; break;
            default: throw new SqlErr(8016, $"TDS type 0x{t.T:X2} is not supported by this stand-in");
        }
        return t;
    }

    static readonly DateTime D1900 = new(1900, 1, 1);

    static object ReadVal(byte[] d, ref int p, TI t, bool row)
    {
        byte[] b;
        if (t.Var == 2 && t.Len == 0xFFFF)
        {
            if (BitConverter.ToUInt64(d, p) == ulong.MaxValue) { p += 8; return null; }
            p += 8; var m = new MemoryStream();
            for (int c; (c = BitConverter.ToInt32(d, p)) != 0; p += 4 + c) m.Write(d, p + 4, c);
            p += 4; b = m.ToArray();
        }
        else
        {
            int len = t.Len;
            if (t.Var == 1) { len = d[p++]; if (len == 0) return null; }
            else if (t.Var == 2) { len = U16(d, p); p += 2; if (len == 0xFFFF) return null; }
            else if (t.Var == 4)
            {
                if (row) { int tp = d[p++]; if (tp == 0) return null; p += tp + 8; }
                len = BitConverter.ToInt32(d, p); p += 4; if (len == -1) return null;
            }
            b = d.AsSpan(p, len).ToArray(); p += len;
        }
        switch (t.T)
        {
            case 0x1F: return null;
            case 0x32: case 0x68: return b[0] != 0;
            case 0x30: case 0x34: case 0x38: case 0x7F: case 0x26:
                return b.Length switch { 1 => (long)b[0], 2 => BitConverter.ToInt16(b), 4 => BitConverter.ToInt32(b), _ => BitConverter.ToInt64(b) };
            case 0x3B: case 0x3E: case 0x6D: return b.Length == 4 ? BitConverter.ToSingle(b) : BitConverter.ToDouble(b);
            case 0x3C: case 0x7A: case 0x6E:
                return b.Length == 4 ? BitConverter.ToInt32(b) / 10000m : ((long)BitConverter.ToInt32(b) << 32 | BitConverter.ToUInt32(b, 4)) / 10000m;
            case 0x3A: case 0x3D: case 0x6F:
                return b.Length == 4 ? D1900.AddDays(BitConverter.ToUInt16(b)).AddMinutes(BitConverter.ToUInt16(b, 2))
                    : D1900.AddDays(BitConverter.ToInt32(b)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(b, 4) / 0.3));
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
                {
                    var v = (decimal)new BigInteger(b.AsSpan(1), true) / (decimal)Math.Pow(10, t.S);
                    return b[0] == 1 ? v : -v;
                }
            case 0x24: return new Guid(b);
            case 0x28: return DateTime.MinValue.AddDays(b[0] | b[1] << 8 | b[2] << 16);
            case 0x29: case 0x2A: case 0x2B:
                {
                    int tl = t.T == 0x29 ? b.Length : b.Length - 3 - (t.T == 0x2B ? 2 : 0);
                    long ticks = 0; for (int i = tl - 1; i >= 0; i--) ticks = ticks << 8 | b[i];
                    for (int i = t.S; i < 7; i++) ticks *= 10;
                    if (t.T == 0x29) return new DateTime(1900, 1, 1).AddTicks(ticks);
                    var dt = DateTime.MinValue.AddDays(b[tl] | b[tl + 1] << 8 | b[tl + 2] << 16).AddTicks(ticks);
                    return t.T == 0x2B ? dt.AddMinutes(BitConverter.ToInt16(b, tl + 3)) : dt;
                }
            case 0xE7: case 0xEF: case 0x63: return Encoding.Unicode.GetString(b);
            case 0xA7: case 0xAF: case 0x23: case 0x27: case 0x2F: return Encoding.Latin1.GetString(b);
            default: return b;
        }
    }

    void BStr(string v) { w.Write((byte)v.Length); w.Write(Encoding.Unicode.GetBytes(v)); }

    void EnvStr(byte type, string nv, string ov)
    {
        w.Write((byte)0xE3); w.Write((ushort)(3 + 2 * (nv.Length + ov.Length))); w.Write(type); BStr(nv); BStr(ov);
    }

    public void EnvDb(string nv, string ov) => EnvStr(1, nv, ov);

    public void Done(int token, int status, int cmd, long count)
    {
        w.Write((byte)token); w.Write((ushort)status); w.Write((ushort)cmd); w.Write(count);
    }

    void Error(SqlErr e)
    {
        var msg = e.Message.Length > 4000 ? e.Message[..4000] : e.Message; const string srv = "sqlserver-stand-in";
        w.Write((byte)0xAA); w.Write((ushort)(4 + 1 + 1 + 2 + msg.Length * 2 + 1 + srv.Length * 2 + 1 + 4));
        w.Write(e.Number); w.Write((byte)1); w.Write((byte)16);
        w.Write((ushort)msg.Length); w.Write(Encoding.Unicode.GetBytes(msg)); BStr(srv); BStr(""); w.Write(1);
    }

    public void Result(Col[] cols, List<object[]> rows)
    {
        w.Write((byte)0x81); w.Write((ushort)cols.Length);
        foreach (var c in cols)
        {
            w.Write(0); w.Write((ushort)(c.Ident ? 0x10 : 0x09));
            switch (c.K)
            {
                case 'i': w.Write((byte)0x26); w.Write((byte)4); break;
                case 'l': w.Write((byte)0x26); w.Write((byte)8); break;
                case 'b': w.Write((byte)0x68); w.Write((byte)1); break;
                case 'f': w.Write((byte)0x6D); w.Write((byte)8); break;
                case 't': w.Write((byte)0x6F); w.Write((byte)8); break;
                case 'g': w.Write((byte)0x24); w.Write((byte)16); break;
                case 'd': w.Write((byte)0x6A); w.Write((byte)17); w.Write(c.P); w.Write(c.S); break;
                case 'x': w.Write((byte)0xA5); w.Write((ushort)0xFFFF); break;
                default: w.Write((byte)0xE7); w.Write((ushort)(c.Len > 0 ? c.Len * 2 : 0xFFFF)); w.Write(Coll); break;
            }
            BStr(c.Name.Length > 128 ? c.Name[..128] : c.Name);
        }
        foreach (var r in rows)
        {
            w.Write((byte)0xD1);
            for (int i = 0; i < cols.Length; i++) WriteVal(cols[i], r[i]);
        }
    }

    void WriteVal(Col c, object v)
    {
        if (v != null && c.K != 's' && c.K != 'x') v = Conv.To(v, c.K);
        switch (c.K)
        {
            case 'i': if (v == null) w.Write((byte)0); else { w.Write((byte)4); w.Write((int)(long)v); } break;
            case 'l': if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write((long)v); } break;
            case 'b': if (v == null) w.Write((byte)0); else { w.Write((byte)1); w.Write((byte)((long)v != 0 ? 1 : 0)); } break;
            case 'f': if (v == null) w.Write((byte)0); else { w.Write((byte)8); w.Write((double)v); } break;
            case 'g': if (v == null) w.Write((byte)0); else { w.Write((byte)16); w.Write(((Guid)v).ToByteArray()); } break;
            case 't':
                if (v == null) { w.Write((byte)0); break; }
                // Dates before 1900 are raised to 1900-01-01 here. SQL Server's datetime reaches
                // back to 1753 by using negative day counts.
                var dt = (DateTime)v; if (dt < D1900) dt = D1900;
                int days = (dt.Date - D1900).Days; long tk = (long)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3);
                if (tk >= 25920000) { days++; tk = 0; }
                w.Write((byte)8); w.Write(days); w.Write((uint)tk); break;
            case 'd':
                {
                    if (v == null) { w.Write((byte)0); break; }
                    var m = Math.Round((decimal)(double)v, c.S, MidpointRounding.AwayFromZero);
                    var bi = new BigInteger(Math.Abs(m) * (decimal)Math.Pow(10, c.S));
                    const byte len = 17; var bytes = new byte[16]; bi.TryWriteBytes(bytes, out _, true);
                    w.Write(len); w.Write((byte)(m < 0 ? 0 : 1)); w.Write(bytes); break;
                }
            case 'x': Plp(v == null ? null : v as byte[] ?? Encoding.UTF8.GetBytes(Conv.Str(v))); break;
            default:
                {
                    var bytes = v == null ? null : Encoding.Unicode.GetBytes(Conv.Str(v));
                    if (c.Len <= 0) { Plp(bytes); break; }
                    if (bytes == null) w.Write((ushort)0xFFFF);
                    else { if (bytes.Length > 65534) bytes = bytes[..65534]; w.Write((ushort)bytes.Length); w.Write(bytes); }
                    break;
                }
        }
    }

    void Plp(byte[] b)
    {
        if (b == null) { w.Write(ulong.MaxValue); return; }
        w.Write((ulong)b.Length);
        if (b.Length > 0) { w.Write(b.Length); w.Write(b); }
        w.Write(0);
    }
}
