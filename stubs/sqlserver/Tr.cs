// Stand-in for SQL Server: turns parsed T-SQL (ScriptDom) into SQLite SQL text. Nodes without a rule
// are copied token by token, with their child nodes translated.
using System.Collections;
using System.Reflection;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

/// <summary>
/// Translates T-SQL syntax trees into SQLite text by recursion in T. Node types with a rule get
/// their own translation, and Generic rebuilds any other node from its tokens, putting each child
/// node's translation in place of that child's tokens. Session supplies the row and transaction
/// counts, the insert column list, and whether an insert has run.
/// </summary>
class Tr
{
    readonly Session s;
    public Tr(Session s) { this.s = s; }

    static readonly Dictionary<Type, PropertyInfo[]> Props = new();

    static IEnumerable<TSqlFragment> Children(TSqlFragment f)
    {
        PropertyInfo[] ps;
        lock (Props)
            if (!Props.TryGetValue(f.GetType(), out ps))
                Props[f.GetType()] = ps = f.GetType().GetProperties().Where(p => p.GetIndexParameters().Length == 0 &&
                    (typeof(TSqlFragment).IsAssignableFrom(p.PropertyType) || typeof(IEnumerable).IsAssignableFrom(p.PropertyType) && p.PropertyType.IsGenericType
                     && typeof(TSqlFragment).IsAssignableFrom(p.PropertyType.GetGenericArguments()[0]))).ToArray();
        foreach (var p in ps)
        {
            var v = p.GetValue(f);
            if (v is TSqlFragment c) yield return c;
            else if (v is IEnumerable e) foreach (var x in e) if (x is TSqlFragment y) yield return y;
        }
    }

    /// <summary>
    /// A ']' inside a name is removed rather than kept, so two names that differ only by ']' become
    /// the same SQLite name.
    /// </summary>
    public static string Q(string id) => "[" + id.Replace("]", "") + "]";
    public static string Q(Identifier i) => Q(i.Value);
    static string Lit(string v) => "'" + v.Replace("'", "''") + "'";

    string Generic(TSqlFragment f, TSqlFragment skip = null)
    {
        var kids = Children(f).Where(c => c != skip && c.FirstTokenIndex >= 0).OrderBy(c => c.FirstTokenIndex).ToList();
        var sb = new StringBuilder(); int k = 0;
        for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++)
        {
            while (k < kids.Count && kids[k].FirstTokenIndex < i) k++;
            if (skip != null && i == skip.FirstTokenIndex) { i = skip.LastTokenIndex; continue; }
            if (k < kids.Count && kids[k].FirstTokenIndex == i)
            {
                sb.Append(' ').Append(T(kids[k])).Append(' ');
                i = kids[k].LastTokenIndex; k++; continue;
            }
            var t = f.ScriptTokenStream[i];
            sb.Append(t.TokenType is TSqlTokenType.SingleLineComment or TSqlTokenType.MultilineComment ? " " : t.Text);
        }
        return sb.ToString();
    }

    public string T(TSqlFragment f)
    {
        switch (f)
        {
            case null: return "";
            // Only the last part of the name is kept, so schema and database qualifiers are
            // dropped. As a result dbo.T and other.T name the same table, unlike in SQL Server.
            case SchemaObjectName n: return Q(n.BaseIdentifier);
            case NamedTableReference n: return Q(n.SchemaObject.BaseIdentifier) + (n.Alias != null ? " AS " + Q(n.Alias) : "");
            case Identifier i: return Q(i);
            case ColumnReferenceExpression c:
                {
                    var ids = c.MultiPartIdentifier?.Identifiers ?? new List<Identifier>();
                    var parts = ids.Skip(Math.Max(0, ids.Count - (c.ColumnType == ColumnType.Wildcard ? 1 : 2))).Select(Q).ToList();
                    if (c.ColumnType == ColumnType.Wildcard) parts.Add("*");
                    return string.Join(".", parts);
                }
            case StringLiteral l: return Lit(l.Value);
            case BinaryLiteral b: return "X'" + b.Value[2..] + (b.Value.Length % 2 == 1 ? "0" : "") + "'";
            case MoneyLiteral m: return m.Value.TrimStart('$');
            case VariableReference v: return "@" + v.Name[1..].ToLowerInvariant();
            case GlobalVariableExpression g:
                return g.Name.ToUpperInvariant() switch
                {
                    "@@IDENTITY" => "last_insert_rowid()", "@@ROWCOUNT" => s.RowCount.ToString(), "@@TRANCOUNT" => s.TranCount.ToString(),
                    "@@ERROR" => "0", "@@VERSION" => "'Microsoft SQL Server 2008 R2 (stand-in on SQLite)'", "@@SPID" => "51",
                    _ => throw new SqlErr(137, $"Must declare the scalar variable \"{g.Name}\".")
                };
            case BinaryExpression b when b.BinaryExpressionType == BinaryExpressionType.Add:
                return "tsql_add(" + T(b.FirstExpression) + ", " + T(b.SecondExpression) + ")";
            case CastCall c: return Cast(c.Parameter, c.DataType, null);
            case ConvertCall c: return Cast(c.Parameter, c.DataType, c.Style);
            case TryCastCall c: return Cast(c.Parameter, c.DataType, null);
            case TryConvertCall c: return Cast(c.Parameter, c.DataType, c.Style);
            case LeftFunctionCall l: return "tsql_left(" + string.Join(", ", l.Parameters.Select(T)) + ")";
            case RightFunctionCall r: return "tsql_right(" + string.Join(", ", r.Parameters.Select(T)) + ")";
            case IIfCall c: return "(CASE WHEN " + T(c.Predicate) + " THEN " + T(c.ThenExpression) + " ELSE " + T(c.ElseExpression) + " END)";
            case FunctionCall fc: return Func(fc);
            case SelectSetVariable sv: return T(sv.Expression);
            case SelectScalarExpression se:
                {
                    var e = se.Expression is IntegerLiteral il ? "CAST(" + il.Value + " AS INTEGER)" : se.Expression is NumericLiteral nl ? "CAST(" + nl.Value + " AS REAL)" : T(se.Expression);
                    return se.ColumnName != null ? e + " AS " + Q(se.ColumnName.Value) : se.Expression is IntegerLiteral or NumericLiteral ? e + " AS " + Q(((Literal)se.Expression).Value)
                        : se.Expression is ColumnReferenceExpression { MultiPartIdentifier: { } mp } ? e + " AS " + Q(mp.Identifiers[^1]) : e;
                }
            case QuerySpecification q:
                if (q.TopRowFilter == null) return Generic(q);
                if (q.TopRowFilter.Percent && T(q.TopRowFilter.Expression).Trim(' ', '(', ')') == "100") return Generic(q, q.TopRowFilter);
                if (q.TopRowFilter.Percent) throw new SqlErr(50000, "TOP n PERCENT is not supported by this stand-in");
                return Generic(q, q.TopRowFilter) + " LIMIT " + T(q.TopRowFilter.Expression);
            case InsertSpecification i:
                if (i.Columns.Count == 0 && i.InsertSource != null && i.Target is NamedTableReference nt && s.InsertCols(nt.SchemaObject.BaseIdentifier.Value) is List<string> ic)
                    return "INSERT INTO " + T(i.Target) + " (" + string.Join(", ", ic.Select(Q)) + ") " + T(i.InsertSource);
                return "INSERT INTO " + T(i.Target) + (i.Columns.Count > 0 ? " (" + string.Join(", ", i.Columns.Select(c => Q(c.MultiPartIdentifier.Identifiers.Last()))) + ")" : "")
                    + " " + (i.InsertSource == null ? "DEFAULT VALUES" : T(i.InsertSource));
            case DeleteSpecification d:
                if (d.FromClause != null) throw new SqlErr(50000, "DELETE … FROM … is not supported by this stand-in");
                return "DELETE FROM " + T(d.Target) + (d.WhereClause != null ? " " + T(d.WhereClause) : "");
            case UpdateSpecification u: return Update(u);
            case AssignmentSetClause a:
                return a.Column != null ? Q(a.Column.MultiPartIdentifier.Identifiers.Last()) + " = " + T(a.NewValue) : throw new SqlErr(50000, "UPDATE SET @variable is not supported by this stand-in");
            case CreateTableStatement c: return CreateTable(c);
            case CreateViewStatement v:
                return "CREATE VIEW " + T(v.SchemaObjectName) + (v.Columns.Count > 0 ? " (" + string.Join(", ", v.Columns.Select(Q)) + ")" : "") + " AS " + T(v.SelectStatement.QueryExpression);
            case DropTableStatement d: return string.Join("; ", d.Objects.Select(o => "DROP TABLE " + (d.IsIfExists ? "IF EXISTS " : "") + T(o)));
            case DropViewStatement d: return string.Join("; ", d.Objects.Select(o => "DROP VIEW " + (d.IsIfExists ? "IF EXISTS " : "") + T(o)));
            case CreateIndexStatement ci:
                // Only column names carry over, so descending order, INCLUDE columns and index
                // filters are dropped.
                return "CREATE " + (ci.Unique ? "UNIQUE " : "") + "INDEX " + Q(ci.Name) + " ON " + T(ci.OnName) + " (" + string.Join(", ", ci.Columns.Select(c => T(c.Column))) + ")";
            case AlterTableAddTableElementStatement a:
                return string.Join("; ", a.Definition.ColumnDefinitions.Select(c => "ALTER TABLE " + T(a.SchemaObjectName) + " ADD COLUMN " + ColDef(c, out _)));
            default: return Generic(f);
        }
    }

    string Cast(ScalarExpression e, DataTypeReference dt, ScalarExpression style) =>
        "tsql_cast(" + T(e) + ", '" + TypeName(dt) + "', " + (style == null ? "NULL" : T(style)) + ")";

    public static string TypeName(DataTypeReference dt)
    {
        if (dt is SqlDataTypeReference s)
        {
            var n = s.SqlDataTypeOption.ToString().ToLowerInvariant();
            return s.Parameters.Count == 0 ? n : n + "_" + string.Join("_", s.Parameters.Select(p => p is MaxLiteral ? "max" : p.Value));
        }
        return dt.Name.BaseIdentifier.Value.ToLowerInvariant();
    }

    static readonly Dictionary<string, string> Rename = new(StringComparer.OrdinalIgnoreCase)
    {
        ["isnull"] = "ifnull", ["substring"] = "substr", ["len"] = "tsql_len", ["charindex"] = "tsql_charindex",
        ["scope_identity"] = "last_insert_rowid", ["ident_current"] = "last_insert_rowid", ["sysdatetime"] = "getdate",
        ["current_timestamp"] = "getdate", ["datalength"] = "length", ["ceiling"] = "ceiling", ["power"] = "pow",
    };

    string Func(FunctionCall fc)
    {
        var name = fc.FunctionName.Value; var lname = name.ToLowerInvariant();
        if (fc.CallTarget != null) throw new SqlErr(50000, $"Calls on a target ({name}) are not supported by this stand-in");
        if (lname is "dateadd" or "datediff" or "datepart")
        {
            var part = fc.Parameters[0] is ColumnReferenceExpression c ? c.MultiPartIdentifier.Identifiers.Last().Value : ((Literal)fc.Parameters[0]).Value;
            return "tsql_" + lname + "(" + Lit(part) + ", " + string.Join(", ", fc.Parameters.Skip(1).Select(T)) + ")";
        }
        if (lname == "object_id")
        {
            var arg = fc.Parameters[0] is StringLiteral sl ? sl.Value : null;
            if (arg == null) throw new SqlErr(50000, "OBJECT_ID takes a literal name in this stand-in");
            // Only the last part of the name is looked up, and an object-type argument is ignored.
            var nm = arg.Split('.').Last().Trim('[', ']', '"', ' ');
            return "(SELECT id FROM sysobjects WHERE name = " + Lit(nm) + ")";
        }
        if (lname == "scope_identity" && !s.Inserted) return "NULL";
        // The table argument of IDENT_CURRENT is ignored. It returns the connection's last
        // inserted rowid from any table, not the named table's current identity.
        if (lname == "scope_identity" || lname == "ident_current") return "last_insert_rowid()";
        var args = fc.Parameters.Count == 1 && fc.Parameters[0] is ColumnReferenceExpression { ColumnType: ColumnType.Wildcard } ? "*" : string.Join(", ", fc.Parameters.Select(T));
        var sb = new StringBuilder(Rename.TryGetValue(name, out var r) ? r : name).Append('(');
        if (fc.UniqueRowFilter == UniqueRowFilter.Distinct) sb.Append("DISTINCT ");
        sb.Append(args).Append(')');
        if (fc.OverClause != null) sb.Append(' ').Append(T(fc.OverClause));
        return sb.ToString();
    }

    string Update(UpdateSpecification u)
    {
        var sb = new StringBuilder("UPDATE ");
        var target = u.Target as NamedTableReference ?? throw new SqlErr(50000, "UPDATE target not supported by this stand-in");
        var refs = u.FromClause?.TableReferences.ToList() ?? new List<TableReference>();
        string tname = target.SchemaObject.BaseIdentifier.Value; string alias = null; string extraOn = null;
        if (refs.Count == 1 && target.Alias == null)
        {
            var flat = Flatten(refs[0]);
            var hit = flat.FirstOrDefault(x => x.Item1 is NamedTableReference n && (n.Alias?.Value ?? n.SchemaObject.BaseIdentifier.Value).Equals(tname, StringComparison.OrdinalIgnoreCase));
            if (hit.Item1 is NamedTableReference nt)
            {
                tname = nt.SchemaObject.BaseIdentifier.Value; alias = nt.Alias?.Value;
                var rest = flat.Where(x => x.Item1 != nt).ToList();
                refs = rest.Select(x => x.Item1).ToList();
                extraOn = string.Join(" AND ", flat.Where(x => x.Item2 != null).Select(x => "(" + T(x.Item2) + ")"));
            }
        }
        sb.Append(Q(tname)).Append(alias != null ? " AS " + Q(alias) : "").Append(" SET ").Append(string.Join(", ", u.SetClauses.Select(T)));
        if (refs.Count > 0) sb.Append(" FROM ").Append(string.Join(", ", refs.Select(T)));
        var where = new List<string>();
        if (!string.IsNullOrEmpty(extraOn)) where.Add(extraOn);
        if (u.WhereClause != null) where.Add("(" + T(u.WhereClause.SearchCondition) + ")");
        if (where.Count > 0) sb.Append(" WHERE ").Append(string.Join(" AND ", where));
        return sb.ToString();
    }

    static List<(TableReference, BooleanExpression)> Flatten(TableReference t)
    {
        if (t is QualifiedJoin j && j.QualifiedJoinType == QualifiedJoinType.Inner)
        {
            var l = Flatten(j.FirstTableReference); var r = Flatten(j.SecondTableReference);
            r[0] = (r[0].Item1, j.SearchCondition);
            return l.Concat(r).ToList();
        }
        return new() { (t, null) };
    }

    string ColDef(ColumnDefinition c, out bool ident)
    {
        ident = c.IdentityOptions != null;
        // The identity seed and increment are not read. The column becomes SQLite's
        // autoincrementing rowid, starting at 1 and stepping by 1, and is made the primary key
        // even when the T-SQL declares no key.
        if (ident) return Q(c.ColumnIdentifier) + " integer PRIMARY KEY AUTOINCREMENT";
        var type = c.DataType == null ? "" : TypeName(c.DataType);
        var sb = new StringBuilder(Q(c.ColumnIdentifier)).Append(' ').Append(type);
        if (Conv.Kind(type, out _, out _, out _) == 's') sb.Append(" COLLATE SQLCI");
        // Only NOT NULL, PRIMARY KEY and UNIQUE column constraints carry over. CHECK and FOREIGN
        // KEY constraints are dropped, so rows SQL Server would reject are accepted here.
        foreach (var k in c.Constraints)
            if (k is NullableConstraintDefinition { Nullable: false }) sb.Append(" NOT NULL");
            else if (k is UniqueConstraintDefinition u) sb.Append(u.IsPrimaryKey ? " PRIMARY KEY" : " UNIQUE");
        if (c.DefaultConstraint != null) sb.Append(" DEFAULT (").Append(T(c.DefaultConstraint.Expression)).Append(')');
        return sb.ToString();
    }

    string CreateTable(CreateTableStatement c)
    {
        var name = T(c.SchemaObjectName); var defs = new List<string>(); var typed = new List<(string, string)>(); string identCol = null;
        foreach (var col in c.Definition.ColumnDefinitions)
        {
            defs.Add(ColDef(col, out var id));
            if (id) identCol = col.ColumnIdentifier.Value;
            else if (col.DataType != null && Conv.Kind(TypeName(col.DataType), out _, out _, out _) is 'i' or 'l' or 'b' or 'd' or 'f' or 't')
                typed.Add((Q(col.ColumnIdentifier), TypeName(col.DataType)));
        }
        // Only PRIMARY KEY and UNIQUE table constraints are kept. CHECK and FOREIGN KEY table
        // constraints are dropped.
        foreach (var k in c.Definition.TableConstraints.OfType<UniqueConstraintDefinition>())
        {
            var cols = k.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList();
            if (identCol != null && k.IsPrimaryKey) continue;
            defs.Add((k.IsPrimaryKey ? "PRIMARY KEY (" : "UNIQUE (") + string.Join(", ", cols.Select(Q)) + ")");
        }
        var sql = "CREATE TABLE " + name + " (" + string.Join(", ", defs) + ")";
        // Inserted and updated values are converted to their column's type as SQL Server does: a value that does
        // not convert raises its error (Conv.Cast) and the statement writes nothing.
        if (typed.Count > 0)
        {
            var set = string.Join(", ", typed.Select(t => t.Item1 + " = tsql_cast(" + t.Item1 + ", '" + t.Item2 + "', NULL)"));
            var tn = c.SchemaObjectName.BaseIdentifier.Value;
            sql += $"; CREATE TRIGGER {Q(tn + "__dti")} AFTER INSERT ON {name} BEGIN UPDATE {name} SET {set} WHERE rowid = NEW.rowid; END"
                 + $"; CREATE TRIGGER {Q(tn + "__dtu")} AFTER UPDATE OF {string.Join(", ", typed.Select(t => t.Item1))} ON {name} BEGIN UPDATE {name} SET {set} WHERE rowid = NEW.rowid; END";
        }
        return sql;
    }
}
