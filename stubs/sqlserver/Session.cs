// Stand-in for SQL Server: one client session. Runs control flow (DECLARE/SET/IF/BEGIN…END, USE, BACKUP,
// transactions) itself and hands every query and change to SQLite through the translator.
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

class Session : IDisposable
{
    readonly string dir, loginDb; readonly Tr tr;
    public string Db; public SqliteConnection C; public Tds O;
    public int TranCount; public long RowCount;
    public bool Inserted; // a row was inserted in this batch: SCOPE_IDENTITY() is NULL until then
    bool noCount, fmtOnly, inProc;
    static readonly bool Trace = Environment.GetEnvironmentVariable("SQLSTUB_TRACE") == "1";
    Dictionary<string, object> V = new(StringComparer.OrdinalIgnoreCase);
    Dictionary<string, string> VT = new(StringComparer.OrdinalIgnoreCase);

    const string Catalog =
        "CREATE TEMP VIEW IF NOT EXISTS sysobjects AS SELECT name, tsql_oid(name) AS id, CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS type, " +
        "CASE type WHEN 'table' THEN 'U' ELSE 'V' END AS xtype, 1 AS uid FROM main.sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%';" +
        "CREATE TEMP VIEW IF NOT EXISTS syscolumns AS SELECT tsql_oid(m.name) AS id, p.name AS name, p.cid + 1 AS colid, tsql_xtype(p.type) AS xtype " +
        "FROM main.sqlite_master m JOIN pragma_table_info(m.name) p WHERE m.type IN ('table','view') AND m.name NOT LIKE 'sqlite%';";

    public Session(string dir, string db) { this.dir = dir; loginDb = db; tr = new Tr(this); Open(db); }

    void Open(string db)
    {
        if (TranCount > 0) throw new SqlErr(226, "USE is not allowed inside a transaction in this stand-in.");
        C?.Dispose(); Db = db; Directory.CreateDirectory(dir);
        C = Connect(db);
    }

    SqliteConnection Connect(string db)
    {
        var c = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = Path.Combine(dir, Path.GetFileName(db) + ".db"), Pooling = false, DefaultTimeout = 60 }.ToString());
        c.Open(); Conv.Register(c);
        c.CreateCollation("SQLCI", (a, b) => string.Compare(a.TrimEnd(' '), b.TrimEnd(' '), StringComparison.OrdinalIgnoreCase));
        using var cmd = c.CreateCommand();
        cmd.CommandText = "PRAGMA busy_timeout=60000; PRAGMA journal_mode=WAL; " + Catalog;
        cmd.ExecuteNonQuery();
        return c;
    }

    public void Dispose() { try { if (TranCount > 0) Raw("ROLLBACK"); } catch { } C?.Dispose(); }

    public void Reset()
    {
        if (TranCount > 0) Rollback();
        noCount = fmtOnly = false;
        if (!Db.Equals(loginDb, StringComparison.OrdinalIgnoreCase)) Open(loginDb);
    }

    public void Begin() { if (TranCount == 0) Raw("BEGIN IMMEDIATE"); TranCount++; }
    public void Commit() { if (TranCount == 0) throw new SqlErr(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION."); if (--TranCount == 0) Raw("COMMIT"); }
    public void Rollback() { if (TranCount == 0) throw new SqlErr(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION."); TranCount = 0; Raw("ROLLBACK"); }

    void Raw(string sql) { using var cmd = C.CreateCommand(); cmd.CommandText = sql; Wrap(() => cmd.ExecuteNonQuery()); }

    static T Wrap<T>(Func<T> f)
    {
        try { return f(); }
        catch (SqliteException e) when (Conv.Last is SqlErr x && e.Message.Contains(x.Message)) { Conv.Last = null; throw x; }
        catch (SqliteException e)
        {
            var m = e.Message;
            throw new SqlErr(m.Contains("no such table") ? 208 : m.Contains("no such column") ? 207 : m.Contains("UNIQUE constraint") ? 2627
                : m.Contains("NOT NULL constraint") ? 515 : m.Contains("syntax error") ? 102 : 50000, m);
        }
    }

    SqliteCommand Cmd(string sql)
    {
        var cmd = C.CreateCommand(); cmd.CommandText = sql;
        if (Trace) Console.Error.WriteLine("sqlite> " + sql);
        foreach (var (k, v) in V) cmd.Parameters.AddWithValue("@" + k.TrimStart('@').ToLowerInvariant(), Conv.Bind(v));
        return cmd;
    }

    int NonQuery(string sql) { using var cmd = Cmd(sql); return Wrap(() => cmd.ExecuteNonQuery()); }

    object Eval(ScalarExpression e) { using var cmd = Cmd("SELECT " + tr.T(e)); var v = Wrap(() => cmd.ExecuteScalar()); return v is DBNull ? null : v; }

    bool Test(BooleanExpression e) { using var cmd = Cmd("SELECT CASE WHEN " + (e is ExistsPredicate ? "EXISTS " : "") + tr.T(e) + " THEN 1 ELSE 0 END"); return (long)Wrap(() => cmd.ExecuteScalar()) == 1; }

    public void Execute(string sql, Dictionary<string, object> args, bool rpc)
    {
        inProc = rpc; V.Clear(); VT.Clear();
        if (args != null) foreach (var (k, v) in args) V[k.TrimStart('@')] = v;
        var script = (TSqlScript)new TSql160Parser(true).Parse(new StringReader(sql), out var errs);
        if (errs.Count > 0) throw new SqlErr(102, $"Incorrect syntax near line {errs[0].Line}: {errs[0].Message}");
        // Batches split by GO run one after another, whereas SQL Server itself rejects GO, which
        // only client tools treat as a separator.
        foreach (var b in script.Batches)
        {
            if (args == null) { V.Clear(); VT.Clear(); }
            Inserted = false;
            foreach (var st in b.Statements) Run(st);
        }
    }

    void Done(int cmd, long n) => O?.Done(inProc ? 0xFF : 0xFD, 1 | (noCount ? 0 : 0x10), cmd, n);

    void Assign(string name, object v)
    {
        name = name.TrimStart('@');
        if (!V.ContainsKey(name)) throw new SqlErr(137, $"Must declare the scalar variable \"@{name}\".");
        V[name] = VT.TryGetValue(name, out var t) ? Conv.Cast(v, t, null) : v;
    }

    void Run(TSqlStatement st)
    {
        switch (st)
        {
            case SelectStatement ss when ss.QueryExpression is QuerySpecification q && q.SelectElements.Any(e => e is SelectSetVariable):
                {
                    var vars = q.SelectElements.Cast<SelectSetVariable>().Select(e => e.Variable.Name).ToList();
                    var (_, rows) = Query(tr.T(ss), true);
                    foreach (var r in rows) for (int i = 0; i < vars.Count; i++) Assign(vars[i], r[i]);
                    RowCount = rows.Count; break;
                }
            case SelectStatement ss:
                {
                    var (cols, rows) = Query(tr.T(ss), !fmtOnly);
                    O?.Result(cols, rows); RowCount = rows.Count; Done(0xC1, rows.Count); break;
                }
            case InsertStatement or UpdateStatement or DeleteStatement:
                {
                    if (fmtOnly) break;
                    var n = NonQuery(tr.T(st)); RowCount = n; Inserted |= st is InsertStatement && n > 0;
                    Done(st is InsertStatement ? 0xC3 : st is UpdateStatement ? 0xC5 : 0xC4, n); break;
                }
            case DeclareVariableStatement d:
                foreach (var e in d.Declarations)
                {
                    var n = e.VariableName.Value.TrimStart('@'); var t = Tr.TypeName(e.DataType);
                    V[n] = null; VT[n] = t;
                    if (e.Value != null) Assign(n, Eval(e.Value));
                }
                break;
            case SetVariableStatement sv:
                if (sv.AssignmentKind != AssignmentKind.Equals) throw new SqlErr(50000, "Compound assignment is not supported by this stand-in");
                Assign(sv.Variable.Name, Eval(sv.Expression)); break;
            case IfStatement i:
                if (Test(i.Predicate)) Run(i.ThenStatement); else if (i.ElseStatement != null) Run(i.ElseStatement);
                break;
            case BeginEndBlockStatement b: foreach (var x in b.StatementList.Statements) Run(x); break;
            case PredicateSetStatement p:
                if (p.Options.HasFlag(SetOptions.NoCount)) noCount = p.IsOn;
                if (p.Options.HasFlag(SetOptions.FmtOnly)) fmtOnly = p.IsOn;
                break;
            // These are accepted and ignored: PRINT sends no message, the isolation level stays
            // SQLite's own, and IDENTITY_INSERT is not enforced here.
            case SetTransactionIsolationLevelStatement or SetCommandStatement or SetIdentityInsertStatement or PrintStatement: break;
            case UseStatement u:
                { var old = Db; Open(u.DatabaseName.Value); O?.EnvDb(Db, old); break; }
            case BackupDatabaseStatement bk: Backup(bk); break;
            case TruncateTableStatement t:
                {
                    var name = t.TableName.BaseIdentifier.Value; NonQuery("DELETE FROM " + Tr.Q(name));
                    V["__t"] = name;
                    if (Query("SELECT 1 FROM sqlite_master WHERE name = 'sqlite_sequence'", true).Item2.Count > 0) NonQuery("DELETE FROM sqlite_sequence WHERE name = @__t COLLATE NOCASE");
                    V.Remove("__t"); break;
                }
            case ExecuteStatement ex: Exec(ex); break;
            case BeginTransactionStatement: Begin(); O?.EnvTx(8, true); break;
            case CommitTransactionStatement: Commit(); if (TranCount == 0) O?.EnvTx(9, false); break;
            case RollbackTransactionStatement: Rollback(); O?.EnvTx(10, false); break;
            default: NonQuery(tr.T(st)); break;
        }
    }

    (Col[], List<object[]>) Query(string sql, bool fetch)
    {
        using var cmd = Cmd(sql);
        return Wrap(() =>
        {
            using var r = cmd.ExecuteReader();
            var rows = new List<object[]>(); int n = r.FieldCount;
            var decl = new string[n];
            for (int i = 0; i < n; i++) try { decl[i] = r.GetDataTypeName(i); } catch { }
            while (fetch && r.Read())
            {
                var row = new object[n];
                for (int i = 0; i < n; i++) row[i] = r.IsDBNull(i) ? null : r.GetValue(i);
                rows.Add(row);
            }
            var cols = new Col[n];
            for (int i = 0; i < n; i++) cols[i] = MakeCol(r.GetName(i), decl[i], rows.Select(x => x[i]));
            if (!fetch && n > 0)
                foreach (System.Data.DataRow sr in r.GetSchemaTable().Rows)
                    if (sr["IsAutoIncrement"] is true) cols[(int)sr["ColumnOrdinal"]].Ident = true;
            return (cols, rows);
        });
    }

    static Col MakeCol(string name, string decl, IEnumerable<object> vals)
    {
        var c = new Col { Name = name };
        if (decl != null && decl != "TEXT")
        {
            c.K = Conv.Kind(decl, out c.Len, out c.P, out c.S);
            if (c.K == 'i' && vals.Any(v => v is long l && (l < int.MinValue || l > int.MaxValue))) c.K = 'l';
            if (c.K != '?') return c;
        }
        bool any = false, allLong = true, allNum = true, allDt = true, fits = true, blob = false;
        foreach (var v in vals)
        {
            if (v == null) continue;
            any = true;
            if (v is long l) { allDt = false; if (l < int.MinValue || l > int.MaxValue) fits = false; }
            else if (v is double) { allLong = false; allDt = false; }
            else if (v is string s) { allLong = allNum = false; if (!Conv.IsDtText(s)) allDt = false; }
            else { blob = true; allLong = allNum = allDt = false; }
        }
        c.Len = -1;
        // A column with no non-null values is reported as a string of unknown length, whereas SQL
        // Server reports the declared or computed type whether or not rows come back.
        c.K = !any ? 's' : blob ? 'x' : allLong ? (fits ? 'i' : 'l') : allNum ? 'f' : allDt ? 't' : 's';
        return c;
    }

    void Backup(BackupDatabaseStatement b)
    {
        // Only the first device, given as a literal TO DISK path, is used, and the file written is
        // a SQLite database, not a SQL Server backup set.
        var path = (b.Devices.FirstOrDefault()?.PhysicalDevice as StringLiteral)?.Value ?? throw new SqlErr(3201, "BACKUP needs TO DISK='file' in this stand-in.");
        var db = b.DatabaseName.Value;
        var full = Path.GetFullPath(path);
        Directory.CreateDirectory(Path.GetDirectoryName(full));
        // An existing file is replaced, whereas SQL Server's default NOINIT appends a new backup
        // set to it.
        if (File.Exists(full)) File.Delete(full);
        var c = db.Equals(Db, StringComparison.OrdinalIgnoreCase) ? C : Connect(db);
        try { using var cmd = c.CreateCommand(); cmd.CommandText = "VACUUM INTO @f"; cmd.Parameters.AddWithValue("@f", full); Wrap(() => cmd.ExecuteNonQuery()); }
        finally { if (c != C) c.Dispose(); }
    }

    void Exec(ExecuteStatement ex)
    {
        var pr = (ex.ExecuteSpecification.ExecutableEntity as ExecutableProcedureReference)?.ProcedureReference?.ProcedureReference?.Name;
        var name = pr?.BaseIdentifier.Value ?? "";
        if (name.StartsWith("sp_tablecollations", StringComparison.OrdinalIgnoreCase))
        {
            var arg = ex.ExecuteSpecification.ExecutableEntity.Parameters.FirstOrDefault()?.ParameterValue;
            var table = (arg is StringLiteral sl ? sl.Value : Conv.Str(Eval(arg))).Split('.').Last().Trim('[', ']', ' ');
            V["__t"] = table;
            var (cols, rows) = Query("SELECT cid + 1 AS colid, name AS name, CAST(NULL AS BLOB) AS tds_collation_100, CAST(NULL AS TEXT) AS collation_name FROM pragma_table_info(@__t) ORDER BY cid", true);
            V.Remove("__t");
            // The collation columns are always NULL, whereas SQL Server fills them with each
            // character column's collation.
            cols[0].K = 'i'; cols[1].K = 's'; cols[1].Len = 128; cols[2].K = 'x'; cols[3].K = 's'; cols[3].Len = 128;
            O?.Result(cols, rows); Done(0xC1, rows.Count);
            return;
        }
        throw new SqlErr(2812, $"Could not find stored procedure '{name}'.");
    }

    public List<string> InsertCols(string table)
    {
        V["__t"] = table;
        try
        {
            var rows = Query("SELECT name, upper(type) = 'INTEGER' AND pk = 1 FROM pragma_table_info(@__t) ORDER BY cid", true).Item2;
            return rows.Any(r => (long)r[1] == 1) ? rows.Where(r => (long)r[1] == 0).Select(r => (string)r[0]).ToList() : null;
        }
        finally { V.Remove("__t"); }
    }

    public void BulkInsert(string table, List<string> cols, List<object[]> rows)
    {
        bool own = TranCount == 0;
        if (own) Raw("BEGIN IMMEDIATE");
        try
        {
            using var cmd = C.CreateCommand();
            cmd.CommandText = $"INSERT INTO {Tr.Q(table)} ({string.Join(", ", cols.Select(Tr.Q))}) VALUES ({string.Join(", ", cols.Select((_, i) => "@b" + i))})";
            var ps = cols.Select((_, i) => cmd.Parameters.Add(new SqliteParameter("@b" + i, DBNull.Value))).ToList();
            foreach (var r in rows)
            {
                for (int i = 0; i < ps.Count; i++) ps[i].Value = Conv.Bind(r[i]);
                Wrap(() => cmd.ExecuteNonQuery());
            }
            if (own) Raw("COMMIT");
        }
        catch { if (own) Raw("ROLLBACK"); throw; }
    }
}
