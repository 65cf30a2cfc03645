// Stand-in for SQL Server: value conversions and the T-SQL functions registered on each SQLite connection.
using System.Globalization;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

class SqlErr : Exception { public int Number; public SqlErr(int n, string m) : base(m) { Number = n; } }

static class Conv
{
    static readonly CultureInfo IC = CultureInfo.InvariantCulture;
    public const string DtFmt = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly Regex DtRx = new(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d\.\d{3}$");
    public static bool IsDtText(object v) => v is string s && DtRx.IsMatch(s);

    public static object Bind(object v) => v switch
    {
        null => DBNull.Value,
        DateTime d => d.ToString(DtFmt, IC),
        bool b => b ? 1L : 0L,
        decimal m => (double)m,
        float f => (double)f,
        Guid g => g.ToString().ToUpperInvariant(),
        int or short or byte => Convert.ToInt64(v),
        _ => v
    };

    public static string Str(object v) => v switch
    {
        null => null,
        double d => d.ToString(IC),
        byte[] b => Convert.ToHexString(b),
        _ => Convert.ToString(v, IC)
    };

    public static DateTime? Date(object v)
    {
        if (v is string s)
        {
            s = s.Trim();
            if (s == "") return new DateTime(1900, 1, 1);
            if (DateTime.TryParseExact(s, new[] { DtFmt, "yyyy-MM-dd HH:mm:ss", "yyyyMMdd", "yyyy-M-d", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy/M/d", "yyyy/M/d H:m:s" }, IC, DateTimeStyles.AllowWhiteSpaces, out var d)
                || DateTime.TryParse(s, IC, DateTimeStyles.AllowWhiteSpaces, out d)) return d;
            return null;
        }
        if (v is byte[] { Length: 8 } b)
            return new DateTime(1900, 1, 1).AddDays(b[0] << 24 | b[1] << 16 | b[2] << 8 | b[3]).AddMilliseconds(Math.Round((uint)(b[4] << 24 | b[5] << 16 | b[6] << 8 | b[7]) / 0.3));
        if (v is long l) return new DateTime(1900, 1, 1).AddDays(l);
        if (v is double x) return new DateTime(1900, 1, 1).AddDays(x);
        return null;
    }

    static double? Num(object v)
    {
        if (v is long l) return l;
        if (v is double d) return d;
        if (v is string s && double.TryParse(s.Trim(), NumberStyles.Float, IC, out var r)) return r;
        return null;
    }

    public static object To(object v, char k)
    {
        if (v == null || v is DBNull) return null;
        switch (k)
        {
            case 'i': case 'l': case 'b':
                if (v is long) return v;
                if (v is string e && e.Trim() == "") return 0L;
                // Text such as '1.5' is parsed as a number and truncated to 1, whereas SQL Server
                // fails to convert a varchar that holds a fraction to int.
                var n = Num(v); return n == null ? null : (long)Math.Truncate(n.Value);
            case 'f': case 'd': return Num(v);
            case 't': return Date(v);
            case 'g': return Guid.TryParse(Str(v), out var g) ? g : null;
            default: return v;
        }
    }

    public static char Kind(string type, out int len, out byte p, out byte s)
    {
        var parts = type.ToLowerInvariant().Replace("(", "_").Replace(")", "").Replace(",", "_").Replace(" ", "").Split('_');
        len = -1; p = 18; s = 0;
        switch (parts[0])
        {
            case "int": case "smallint": case "tinyint": case "integer": return 'i';
            case "bigint": return 'l';
            case "bit": return 'b';
            case "decimal": case "numeric":
                if (parts.Length > 1) p = byte.Parse(parts[1]);
                if (parts.Length > 2) s = byte.Parse(parts[2]);
                return 'd';
            case "money": p = 19; s = 4; return 'd';
            case "smallmoney": p = 10; s = 4; return 'd';
            case "float": case "real": return 'f';
            case "datetime": case "smalldatetime": case "date": case "datetime2": case "datetimeoffset": return 't';
            case "uniqueidentifier": return 'g';
            case "varbinary": case "binary": case "image": case "timestamp": case "rowversion": return 'x';
            case "nvarchar": case "varchar": case "nchar": case "char": case "ntext": case "text": case "sysname": case "xml":
                if (parts.Length > 1 && int.TryParse(parts[1], out var n) && n <= 4000) len = n;
                if (parts[0] == "sysname") len = 128;
                return 's';
            default: return '?';
        }
    }

    public static object Cast(object v, string type, object style)
    {
        if (v == null || v is DBNull) return null;
        var k = Kind(type, out var len, out _, out var sc);
        switch (k)
        {
            case 'i': case 'l':
                var r = To(v, 'i'); if (r == null) Fail(v, type); return r;
            // Text 'true' or 'false' fails here with error 245, although SQL Server converts it to
            // bit 1 or 0.
            case 'b': r = To(v, 'i'); if (r == null) Fail(v, type); return (long)r != 0 ? 1L : 0L;
            case 'f': r = To(v, 'f'); if (r == null) Fail(v, type); return r;
            // Decimals stay doubles rounded to the scale, and precision is never enforced, so a
            // value too wide for decimal(p,s) passes where SQL Server raises an arithmetic
            // overflow.
            case 'd': r = To(v, 'f'); if (r == null) Fail(v, type); return Math.Round((double)r, sc, MidpointRounding.AwayFromZero);
            case 't':
                var d = Date(v); if (d == null) Fail(v, type);
                // Only type date drops the time; smalldatetime keeps its seconds and milliseconds,
                // whereas SQL Server rounds it to the minute.
                return (type.StartsWith("date", StringComparison.OrdinalIgnoreCase) && type.Length == 4 ? d.Value.Date : d.Value).ToString(DtFmt, IC);
            // The text is upper-cased without any check, so an invalid uniqueidentifier passes
            // where SQL Server raises a conversion error.
            case 'g': return Str(v).ToUpperInvariant();
            case 's':
                string t;
                // Styles not listed below, the default 0 and 100 among them, give yyyy-MM-dd
                // HH:mm:ss, whereas SQL Server writes its month-name form.
                if (style != null && v is string && Date(v) is DateTime dt)
                    t = Convert.ToInt32(style) switch
                    {
                        23 => dt.ToString("yyyy-MM-dd", IC),
                        111 => dt.ToString("yyyy/MM/dd", IC),
                        112 => dt.ToString("yyyyMMdd", IC),
                        108 or 8 => dt.ToString("HH:mm:ss", IC),
                        121 or 21 or 126 => dt.ToString(DtFmt, IC),
                        _ => dt.ToString("yyyy-MM-dd HH:mm:ss", IC)
                    };
                else t = Str(v);
                var tp = type.Split('_');
                len = tp.Length > 1 && int.TryParse(tp[1], out var l) ? l : tp.Length > 1 || type.Contains("text") || type == "xml" ? -1 : 30;
                return len > 0 && t.Length > len ? t[..len] : t;
            default: return v;
        }
    }

    /// <summary>The last conversion error of this thread, so that one raised inside SQLite keeps its number (Session.Wrap).</summary>
    [ThreadStatic] public static SqlErr Last;

    static void Fail(object v, string type) => throw (Last = Kind(type, out _, out _, out _) switch
    {
        'd' or 'f' => new SqlErr(8114, $"Error converting data type varchar to {(type.StartsWith("f") || type.StartsWith("r") ? "float" : "numeric")}."),
        't' => new SqlErr(241, "Conversion failed when converting date and/or time from character string."),
        _ => new SqlErr(245, $"Conversion failed when converting the varchar value '{Str(v)}' to data type {type.Split('_')[0]}.")
    });

    public static long Oid(string name)
    {
        uint h = 2166136261;
        foreach (var c in name.ToLowerInvariant()) h = (h ^ c) * 16777619;
        return (h & 0x3FFFFFFF) + 1000;
    }

    static string Part(string p) => p.ToLowerInvariant() switch
    {
        "yy" or "yyyy" or "year" => "y", "qq" or "q" or "quarter" => "q", "mm" or "m" or "month" => "m",
        "dd" or "d" or "day" or "dy" or "y" or "dayofyear" => "d", "wk" or "ww" or "week" => "w", "hh" or "hour" => "h",
        "mi" or "n" or "minute" => "n", "ss" or "s" or "second" => "s", "ms" or "millisecond" => "ms", "dw" or "weekday" => "dw",
        _ => throw new SqlErr(155, $"'{p}' is not a recognized datepart option.")
    };

    static object DateAdd(string part, object n, object v)
    {
        var d = Date(v); var k = To(n, 'f');
        if (d == null || k == null) return null;
        double x = (double)k; int i = (int)Math.Truncate(x);
        var r = Part(part) switch
        {
            "y" => d.Value.AddYears(i), "q" => d.Value.AddMonths(3 * i), "m" => d.Value.AddMonths(i), "w" => d.Value.AddDays(7 * i),
            "h" => d.Value.AddHours(i), "n" => d.Value.AddMinutes(i), "s" => d.Value.AddSeconds(i), "ms" => d.Value.AddMilliseconds(i),
            _ => d.Value.AddDays(i)
        };
        return r.ToString(DtFmt, IC);
    }

    static object DateDiff(string part, object a, object b)
    {
        var x = Date(a); var y = Date(b);
        if (x == null || y == null) return null;
        DateTime p = x.Value, q = y.Value;
        // Seconds and milliseconds count whole elapsed units and weeks are whole days over seven,
        // whereas SQL Server counts boundaries crossed, so Saturday to the next Sunday gives 0
        // weeks here but 1 there.
        return Part(part) switch
        {
            "y" => (long)(q.Year - p.Year), "q" => (long)((q.Year * 12 + q.Month - 1) / 3 - (p.Year * 12 + p.Month - 1) / 3),
            "m" => (long)(q.Year * 12 + q.Month - p.Year * 12 - p.Month), "w" => (long)Math.Floor((q.Date - p.Date).Days / 7.0),
            "h" => (long)Math.Floor((q - p.Date.AddHours(p.Hour)).TotalHours), "n" => (long)Math.Floor((q - p.Date.AddHours(p.Hour).AddMinutes(p.Minute)).TotalMinutes),
            "s" => (long)(q - p).TotalSeconds, "ms" => (long)(q - p).TotalMilliseconds,
            _ => (long)(q.Date - p.Date).TotalDays
        };
    }

    static object DatePart(string part, object v)
    {
        var d = Date(v); if (d == null) return null; var t = d.Value;
        return Part(part) switch
        {
            "y" => t.Year, "q" => (t.Month + 2) / 3, "m" => t.Month, "w" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(t, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
            "h" => t.Hour, "n" => t.Minute, "s" => t.Second, "ms" => t.Millisecond, "dw" => (int)t.DayOfWeek + 1, _ => (long)t.Day
        };
    }

    static object Add(object a, object b)
    {
        if (a == null || b == null) return null;
        if (a is string || b is string)
        {
            if (a is string && b is string) return (string)a + (string)b;
            var na = Num(a); var nb = Num(b);
            if (na != null && nb != null)
                return a is double || b is double || a is string s1 && s1.Contains('.') || b is string s2 && s2.Contains('.') ? na + nb : (object)(long)(na + nb);
            // A string that is not a number is concatenated with the number, whereas SQL Server
            // tries to convert it and fails with error 245.
            return Str(a) + Str(b);
        }
        if (a is long x && b is long y) return x + y;
        if (a is byte[] || b is byte[]) return null;
        return Convert.ToDouble(a) + Convert.ToDouble(b);
    }

    public static void Register(SqliteConnection c)
    {
        c.CreateFunction("tsql_add", (object a, object b) => Add(a, b));
        c.CreateFunction("tsql_cast", (object v, string t, object st) => Cast(v, t, st));
        c.CreateFunction("tsql_dt", (object v) => v is string s && Date(s) is DateTime d ? d.ToString(DtFmt, IC) : v);
        c.CreateFunction("getdate", () => DateTime.Now.ToString(DtFmt, IC), false);
        c.CreateFunction("getutcdate", () => DateTime.UtcNow.ToString(DtFmt, IC), false);
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction("tsql_len", (object v) => v == null ? null : (object)(long)Str(v).TrimEnd(' ').Length);
        c.CreateFunction("tsql_charindex", (object f, object s) => f == null || s == null ? null : (object)(long)(Str(s).IndexOf(Str(f), StringComparison.OrdinalIgnoreCase) + 1));
        c.CreateFunction("tsql_charindex", (object f, object s, object st) =>
        {
            if (f == null || s == null) return null;
            var t = Str(s); int from = Math.Clamp((int)((long?)To(st, 'i') ?? 1) - 1, 0, t.Length);
            return (object)(long)(t.IndexOf(Str(f), from, StringComparison.OrdinalIgnoreCase) + 1);
        });
        // A negative length is clamped to 0 and gives an empty string, whereas SQL Server's LEFT
        // raises an invalid length error; tsql_right does the same.
        c.CreateFunction("tsql_left", (object v, object n) => v == null || n == null ? null : Str(v)[..Math.Clamp((int)(long)To(n, 'i'), 0, Str(v).Length)]);
        c.CreateFunction("tsql_right", (object v, object n) => { if (v == null || n == null) return null; var t = Str(v); return t[(t.Length - Math.Clamp((int)(long)To(n, 'i'), 0, t.Length))..]; });
        c.CreateFunction("reverse", (object v) => v == null ? null : new string(Str(v).Reverse().ToArray()));
        c.CreateFunction("year", (object v) => (object)Date(v)?.Year);
        c.CreateFunction("month", (object v) => (object)Date(v)?.Month);
        c.CreateFunction("day", (object v) => (object)Date(v)?.Day);
        c.CreateFunction("tsql_dateadd", (string p, object n, object v) => DateAdd(p, n, v));
        c.CreateFunction("tsql_datediff", (string p, object a, object b) => DateDiff(p, a, b));
        c.CreateFunction("tsql_datepart", (string p, object v) => DatePart(p, v));
        c.CreateFunction("tsql_oid", (string n) => Oid(n));
        c.CreateFunction("floor", (double? v) => v == null ? null : (double?)Math.Floor(v.Value));
        c.CreateFunction("ceiling", (double? v) => v == null ? null : (double?)Math.Ceiling(v.Value));
        c.CreateFunction("tsql_xtype", (string t) => Kind(t ?? "", out var l, out _, out _) switch
        {
            'i' => t.StartsWith("int", StringComparison.OrdinalIgnoreCase) ? 56L : 52L, 'l' => 127L, 'b' => 104L, 'd' => 106L, 'f' => 62L,
            't' => 61L, 'g' => 36L, 'x' => 165L, _ => 231L
        });
    }
}
