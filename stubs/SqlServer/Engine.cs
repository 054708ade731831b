// Stand-in for Microsoft SQL Server: the database engine (catalogue, T-SQL interpreter, procedures, transactions) over SQLite.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    sealed class TsqlError : Exception
    {
        public readonly int Number;
        public readonly byte Class;
        public string Procedure;
        public bool EndsStatementOnly, Reported;
        public TsqlError(int number, string message, byte cls = 16) : base(message) { Number = number; Class = cls; }
    }

    sealed class Var { public SqlType Type; public object Value = DBNull.Value; }

    sealed class Cursor { public SelectStatement Query; public List<object[]> Rows; public int Position = -1; }

    sealed class Scope
    {
        public readonly Dictionary<string, Cursor> Cursors = new Dictionary<string, Cursor>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, Var> Vars = new Dictionary<string, Var>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<string, string> TableVars = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public TsqlError CaughtError;
        public Var Find(string name) => Vars.TryGetValue(name, out var v) ? v : null;
    }

    sealed class Session
    {
        public readonly int Id;
        public string Database = "TorveNo";
        public bool NoCount;
        public bool FmtOnly, XactAbort;
        public int LastError;
        public int FetchStatus = -1;
        public readonly Dictionary<string, object> Context = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public string BulkTarget;
        public int TranCount;
        public object LastIdentity = DBNull.Value;
        public long RowCount;
        /// <summary>This connection's #temp tables, by their SQLite names; dropped when it ends or is reset.</summary>
        public readonly List<string> TempTables = new List<string>();
        public string Temp(string bare) => bare + "@" + Id;
        public readonly Dictionary<int, (string decl, string sql)> Prepared = new Dictionary<int, (string, string)>();
        public Session(int id) { Id = id; }
    }

    sealed class TableInfo
    {
        public string Name;
        public readonly Dictionary<string, SqlType> Cols = new Dictionary<string, SqlType>(StringComparer.OrdinalIgnoreCase);
        public readonly List<string> Order = new List<string>();
        public string Identity;
    }

    sealed class FuncParam { public string Name; public SqlType Type; public ScalarExpression Default; public bool Output; public SchemaObjectName TypeName; }

    sealed class FunctionInfo
    {
        public string Name;
        public List<FuncParam> Parameters = new List<FuncParam>();
        public SqlType ReturnType;
        public StatementList Body;
        public SelectStatement InlineSelect;
        public DeclareTableVariableBody ReturnTable;
    }

    sealed class ProcInfo
    {
        public string Name;
        public List<FuncParam> Parameters = new List<FuncParam>();
        public StatementList Body;
    }

    enum Flow { Normal, Return, Break, Continue }

    sealed class Ctx
    {
        public Session S;
        public Scope Scope;
        public Sink Sink;
        public object ReturnValue;
        public string ProcName;
        public int TryDepth;
    }

    sealed partial class Engine
    {
        readonly SqliteConnection _db;
        readonly object _lock = new object();
        readonly Dictionary<string, string> _objects = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, TableInfo> _tables = new Dictionary<string, TableInfo>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, ProcInfo> _procs = new Dictionary<string, ProcInfo>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, FunctionInfo> _functions = new Dictionary<string, FunctionInfo>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, TableDefinition> _tableTypes = new Dictionary<string, TableDefinition>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, string> _definitions = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        /// <summary>Result column types by statement text; emptied by any change of the schema.</summary>
        internal readonly Dictionary<string, List<SqlType>> _originCache = new Dictionary<string, List<SqlType>>();
        Session _current;
        Ctx _currentCtx;

        public static readonly string[] Schemas = { "Member", "General", "Planner", "Pos", "Fitness", "Employee", "Sales", "Automation", "Engagement", "Forms", "Website", "dbo" };

        public Engine()
        {
            _db = new SqliteConnection("Data Source=:memory:");
            _db.Open();
            RegisterFunctions();
            Raw("CREATE VIEW \"INFORMATION_SCHEMA.TABLES\" AS SELECT 'TorveNo' COLLATE NOCASE AS TABLE_CATALOG, substr(name, 1, instr(name, '.') - 1) COLLATE NOCASE AS TABLE_SCHEMA, " +
                "substr(name, instr(name, '.') + 1) COLLATE NOCASE AS TABLE_NAME, CASE type WHEN 'table' THEN 'BASE TABLE' ELSE 'VIEW' END COLLATE NOCASE AS TABLE_TYPE " +
                "FROM sqlite_master WHERE type IN ('table', 'view') AND instr(name, '.') > 0 AND name NOT LIKE 'INFORMATION_SCHEMA.%'");
            Raw("CREATE VIEW \"INFORMATION_SCHEMA.COLUMNS\" AS SELECT 'TorveNo' COLLATE NOCASE AS TABLE_CATALOG, substr(m.name, 1, instr(m.name, '.') - 1) COLLATE NOCASE AS TABLE_SCHEMA, " +
                "substr(m.name, instr(m.name, '.') + 1) COLLATE NOCASE AS TABLE_NAME, p.name COLLATE NOCASE AS COLUMN_NAME, p.cid + 1 AS ORDINAL_POSITION, CASE p.\"notnull\" WHEN 1 THEN 'NO' ELSE 'YES' END AS IS_NULLABLE, " +
                "tsql_column_type(m.name, p.name) AS DATA_TYPE FROM sqlite_master m, pragma_table_info(m.name) p WHERE m.type IN ('table', 'view') AND instr(m.name, '.') > 0 AND m.name NOT LIKE 'INFORMATION_SCHEMA.%'");
            foreach (var v in new[] { "TABLES", "COLUMNS" }) _objects["INFORMATION_SCHEMA." + v] = "INFORMATION_SCHEMA." + v;
            // the sys catalogue views the code reads
            Raw("CREATE TABLE \"sys._routines\" (name TEXT COLLATE NOCASE, object_id INTEGER, type TEXT COLLATE NOCASE)");
            Raw("CREATE TABLE \"sys._sequences\" (name TEXT PRIMARY KEY COLLATE NOCASE, value INTEGER, increment INTEGER)");
            Raw("CREATE TABLE \"sys._params\" (object_id INTEGER, name TEXT COLLATE NOCASE, parameter_id INTEGER)");
            Raw("CREATE VIEW \"sys.schemas\" AS SELECT column1 AS schema_id, column2 COLLATE NOCASE AS name FROM (VALUES " + string.Join(", ", Schemas.Select((x, i) => "(" + (i + 1) + ", '" + x + "')")) + ")");
            const string userObjects = "FROM sqlite_master WHERE instr(name, '.') > 0 AND name NOT LIKE 'INFORMATION_SCHEMA.%' AND name NOT LIKE 'sys.%'";
            Raw("CREATE VIEW \"sys.tables\" AS SELECT substr(name, instr(name, '.') + 1) COLLATE NOCASE AS name, object_id(name) AS object_id, tsql_schema_id(name) AS schema_id, 'U' AS type, 'USER_TABLE' AS type_desc, 0 AS is_ms_shipped " + userObjects + " AND type = 'table'");
            Raw("CREATE VIEW \"sys.views\" AS SELECT substr(name, instr(name, '.') + 1) COLLATE NOCASE AS name, object_id(name) AS object_id, tsql_schema_id(name) AS schema_id, 'V' AS type " + userObjects + " AND type = 'view'");
            Raw("CREATE VIEW \"sys.objects\" AS SELECT substr(name, instr(name, '.') + 1) COLLATE NOCASE AS name, object_id(name) AS object_id, tsql_schema_id(name) AS schema_id, CASE type WHEN 'table' THEN 'U' ELSE 'V' END COLLATE NOCASE AS type, 0 AS is_ms_shipped " + userObjects + " AND type IN ('table', 'view') " +
                "UNION ALL SELECT substr(name, instr(name, '.') + 1), object_id, tsql_schema_id(name), type, 0 FROM \"sys._routines\"");
            Raw("CREATE VIEW \"sys.procedures\" AS SELECT * FROM \"sys.objects\" WHERE type = 'P'");
            Raw("CREATE VIEW \"sys.columns\" AS SELECT object_id(m.name) AS object_id, p.name COLLATE NOCASE AS name, p.cid + 1 AS column_id, CASE p.\"notnull\" WHEN 1 THEN 0 ELSE 1 END AS is_nullable, " +
                "tsql_column_flag(m.name, p.name, 'identity') AS is_identity, CASE WHEN p.hidden IN (2, 3) THEN 1 ELSE 0 END AS is_computed, tsql_column_type(m.name, p.name) AS type_name " +
                "FROM sqlite_master m, pragma_table_xinfo(m.name) p WHERE m.type IN ('table', 'view') AND instr(m.name, '.') > 0");
            Raw("CREATE VIEW \"sys.indexes\" AS SELECT name COLLATE NOCASE AS name, object_id(tbl_name) AS object_id, 0 AS is_primary_key FROM sqlite_master WHERE type = 'index'");
            Raw("CREATE VIEW \"sys.parameters\" AS SELECT object_id, name, parameter_id FROM \"sys._params\"");
            Raw("CREATE VIEW \"sys.databases\" AS SELECT 'TorveNo' COLLATE NOCASE AS name, 5 AS database_id, '" + DateTime.Now.ToString(SqlType.DateFormat, System.Globalization.CultureInfo.InvariantCulture) + "' AS create_date, 150 AS compatibility_level, 'SIMPLE' AS recovery_model_desc, 0 AS is_read_only, 'ONLINE' AS state_desc");
            // catalogue views of server administration: present, and empty here
            Raw("CREATE VIEW \"sys.database_principals\" AS SELECT 'dbo' AS name, 'S' AS type, 1 AS principal_id WHERE 0");
            // backup devices: what sp_addumpdevice registers (BACKUP DATABASE writes a copy of the data there)
            Raw("CREATE TABLE \"sys._backup_devices\" (name TEXT PRIMARY KEY COLLATE NOCASE, physical_name TEXT, type INTEGER)");
            Raw("CREATE VIEW \"sys.backup_devices\" AS SELECT name, physical_name, type FROM \"sys._backup_devices\"");
            Raw("CREATE VIEW \"sys.partitions\" AS SELECT 0 AS object_id, 0 AS index_id, 0 AS partition_id, 0 AS rows WHERE 0");
            Raw("CREATE VIEW \"sys.allocation_units\" AS SELECT 0 AS container_id, 0 AS type, 0 AS total_pages, 0 AS used_pages WHERE 0");
            Raw("CREATE VIEW \"sys.identity_columns\" AS SELECT object_id(name) AS object_id, seq AS last_value FROM sqlite_sequence");
            Raw("CREATE VIEW \"sys.dm_db_partition_stats\" AS SELECT 0 AS object_id, 0 AS reserved_page_count, 0 AS row_count WHERE 0");
            Raw("CREATE VIEW \"sys.default_constraints\" AS SELECT '' AS name, 0 AS parent_object_id, 0 AS parent_column_id, '' AS definition WHERE 0");
            Raw("CREATE VIEW \"sys.database_service_objectives\" AS SELECT 5 AS database_id, '' AS edition, '' AS service_objective WHERE 0");
            // SQL Server types of the catalogue view columns that are not int or text
            var colsInfo = new TableInfo { Name = "sys.columns" };
            foreach (var c in new[] { "is_nullable", "is_identity", "is_computed" }) colsInfo.Cols[c] = SqlType.Of(SqlKind.Bit);
            _tables["sys.columns"] = colsInfo;
            var idxInfo = new TableInfo { Name = "sys.indexes" };
            idxInfo.Cols["is_primary_key"] = SqlType.Of(SqlKind.Bit);
            _tables["sys.indexes"] = idxInfo;
            foreach (var v in new[] { "schemas", "tables", "views", "objects", "procedures", "columns", "indexes", "parameters", "databases",
                "database_principals", "backup_devices", "partitions", "allocation_units", "dm_db_partition_stats", "default_constraints", "database_service_objectives" }) _objects["sys." + v] = "sys." + v;
        }

        static bool IsDdl(string sql)
        {
            var t = sql.TrimStart();
            return t.StartsWith("CREATE", StringComparison.OrdinalIgnoreCase) || t.StartsWith("ALTER", StringComparison.OrdinalIgnoreCase) || t.StartsWith("DROP", StringComparison.OrdinalIgnoreCase);
        }

        void Raw(string sql)
        {
            if (_originCache != null && IsDdl(sql)) _originCache.Clear();
            using var c = _db.CreateCommand();
            c.CommandText = sql;
            c.ExecuteNonQuery();
        }

        // ---------------- names and catalogue ----------------

        public string ResolveName(string schema, string name)
        {
            if (_objects.TryGetValue((schema ?? "dbo") + "." + name, out var canon)) return canon;
            if (schema == null)
            {
                var hits = _objects.Keys.Where(k => k.EndsWith("." + name, StringComparison.OrdinalIgnoreCase)).ToList();
                if (hits.Count == 1) return _objects[hits[0]];
            }
            else
            {
                var hit = _objects.Keys.FirstOrDefault(k => k.Equals(schema + "." + name, StringComparison.OrdinalIgnoreCase));
                if (hit != null) return _objects[hit];
                string s = Schemas.FirstOrDefault(x => x.Equals(schema, StringComparison.OrdinalIgnoreCase)) ?? schema;
                return s + "." + name;
            }
            return "dbo." + name;
        }

        public SqlType ColumnType(string table, string col)
        {
            if (table != null && _tables.TryGetValue(table, out var t) && t.Cols.TryGetValue(col, out var ty)) return ty;
            return null;
        }

        public SqlType AnyColumnType(string col)
        {
            foreach (var t in _tables.Values) if (t.Cols.TryGetValue(col, out var ty)) return ty;
            return null;
        }

        public TableInfo Table(string key) => key != null && _tables.TryGetValue(key, out var t) ? t : null;

        public FunctionInfo FindFunction(string schema, string name)
        {
            _functions.TryGetValue(ResolveName(schema, name), out var f);
            return f;
        }

        internal string ColumnTypeName(string table, string col) => ColumnType(table, col)?.ToString();

        internal object ObjectId(string name)
        {
            if (string.IsNullOrEmpty(name)) return DBNull.Value;
            var parts = name.Split('.').Select(p => Translator.Unquote(p.Trim())).ToArray();
            string schema = parts.Length >= 2 ? parts[parts.Length - 2] : null, n = parts[parts.Length - 1];
            if (n.StartsWith("#"))
            {
                using var c = _db.CreateCommand();
                c.CommandText = "SELECT count(*) FROM sqlite_temp_master WHERE name = @n"; c.Parameters.AddWithValue("@n", _current != null ? _current.Temp(n) : n);
                return Convert.ToInt64(c.ExecuteScalar()) > 0 ? (object)(long)(n.ToLowerInvariant().GetHashCode() & 0x7FFFFFFF) : DBNull.Value;
            }
            string full = ResolveName(schema, n);
            if (!_objects.ContainsKey(full)) return DBNull.Value;
            return (long)(full.ToLowerInvariant().GetHashCode() & 0x7FFFFFFF);
        }

        internal object ObjectName(object id, bool schema)
        {
            if (id == null || id is DBNull) return DBNull.Value;
            long l = Convert.ToInt64(id);
            foreach (var k in _objects.Values)
                if ((k.ToLowerInvariant().GetHashCode() & 0x7FFFFFFF) == l) { int dot = k.IndexOf('.'); return schema ? k.Substring(0, dot) : k.Substring(dot + 1); }
            return DBNull.Value;
        }

        internal object ObjectDefinition(object id)
        {
            if (id == null || id is DBNull) return DBNull.Value;
            long l = Convert.ToInt64(id);
            foreach (var kv in _definitions) if ((kv.Key.ToLowerInvariant().GetHashCode() & 0x7FFFFFFF) == l) return kv.Value;
            return DBNull.Value;
        }

        // ---------------- sessions and transactions ----------------

        public void Reset(Session s)
        {
            lock (_lock)
            {
                if (s.TranCount > 0) RollbackSavepoint(s);
                DropTemps(s, 0);
                s.NoCount = false; s.FmtOnly = false; s.XactAbort = false; s.LastIdentity = DBNull.Value; s.Prepared.Clear(); s.Context.Clear(); s.BulkTarget = null;
            }
        }

        public void Disconnect(Session s) => Reset(s);

        /// <summary>Drops the session's #temp tables made after the first <paramref name="keep"/>.</summary>
        internal void DropTemps(Session s, int keep)
        {
            while (s.TempTables.Count > keep)
            {
                string t = s.TempTables[s.TempTables.Count - 1];
                s.TempTables.RemoveAt(s.TempTables.Count - 1);
                try { Raw("DROP TABLE IF EXISTS temp." + Translator.Quote(t)); } catch (SqliteException) { }
                _tables.Remove(t);
            }
        }

        static byte[] Descriptor(Session s) => BitConverter.GetBytes((long)s.Id);

        public void BeginTran(Session s, Sink sink)
        {
            lock (_lock)
            {
                if (s.TranCount == 0) { Raw("SAVEPOINT tran_" + s.Id); sink?.EnvChangeBin(8, Descriptor(s), null); }
                s.TranCount++;
            }
        }

        public void CommitTran(Session s, Sink sink)
        {
            lock (_lock)
            {
                if (s.TranCount == 0) { sink?.Error(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION."); return; }
                if (--s.TranCount == 0)
                {
                    try { Raw("RELEASE tran_" + s.Id); } catch (SqliteException) { }
                    sink?.EnvChangeBin(9, null, Descriptor(s));
                }
            }
        }

        public void RollbackTran(Session s, Sink sink)
        {
            lock (_lock)
            {
                if (s.TranCount == 0) { sink?.Error(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION."); return; }
                RollbackSavepoint(s);
                sink?.EnvChangeBin(10, null, Descriptor(s));
            }
        }

        void RollbackSavepoint(Session s)
        {
            try { Raw("ROLLBACK TO tran_" + s.Id); Raw("RELEASE tran_" + s.Id); } catch (SqliteException) { }
            s.TranCount = 0;
        }

        // ---------------- entry points ----------------

        public void ExecuteBatch(Session s, string sql, Sink sink)
        {
            lock (_lock)
            {
                var ctx = new Ctx { S = s, Scope = new Scope(), Sink = sink };
                _current = s; _currentCtx = ctx;
                try { RunSql(sql, ctx); }
                catch (TsqlError e) { if (!e.Reported) sink.Error(e.Number, e.Message, e.Procedure ?? ctx.ProcName, e.Class); }
                catch (Exception e) { sink.Error(50000, "SQL Server stand-in: " + e.Message); Console.Error.WriteLine(e); }
                finally { DropTableVars(ctx.Scope); }
            }
        }

        public int ExecuteRpc(Session s, string name, List<RpcParam> ps, Sink sink)
        {
            lock (_lock)
            {
                var ctx = new Ctx { S = s, Scope = new Scope(), Sink = sink };
                try
                {
                    string bare = name.Split('.').Last().Trim('[', ']');
                    switch (bare.ToLowerInvariant())
                    {
                        case "sp_executesql":
                            Dynamic(ctx, Str(ps.ElementAtOrDefault(0)?.Value), Str(ps.ElementAtOrDefault(1)?.Value), ps.Skip(2).ToList());
                            return 0;
                        case "sp_prepexec":
                            {
                                int h = s.Prepared.Count + 1;
                                s.Prepared[h] = (Str(ps[1].Value), Str(ps[2].Value));
                                ps[0].Value = h; ps[0].Type = SqlType.Of(SqlKind.Int);
                                Dynamic(ctx, Str(ps[2].Value), Str(ps[1].Value), ps.Skip(3).ToList());
                                return 0;
                            }
                        case "sp_prepare":
                            {
                                int h = s.Prepared.Count + 1;
                                s.Prepared[h] = (Str(ps[1].Value), Str(ps[2].Value));
                                ps[0].Value = h; ps[0].Type = SqlType.Of(SqlKind.Int);
                                return 0;
                            }
                        case "sp_execute":
                            {
                                var p = s.Prepared[Convert.ToInt32(ps[0].Value)];
                                Dynamic(ctx, p.sql, p.decl, ps.Skip(1).ToList());
                                return 0;
                            }
                        case "sp_unprepare": return 0;
                    }
                    var args = ps.Select(p => new Arg { Name = p.Name, Value = p.UseDefault ? null : p.Value is TableValue ? p.Value : SqlType.ToStorage(p.Value), Output = p.Output }).ToList();
                    int status = CallProcedure(ctx, name, args);
                    for (int i = 0; i < ps.Count; i++)
                        if (ps[i].Output) ps[i].Value = ps[i].Type.TryFromStorage(args[i].Value, out var r) ? r : DBNull.Value;
                    return status;
                }
                catch (TsqlError e) { if (!e.Reported) sink.Error(e.Number, e.Message, e.Procedure ?? ctx.ProcName, e.Class); return 0; }
                catch (KeyNotFoundException) { sink.Error(8179, "Could not find prepared statement with handle."); return 0; }
                catch (Exception e) { sink.Error(50000, "SQL Server stand-in: " + e.Message); Console.Error.WriteLine(e); return 0; }
                finally { DropTableVars(ctx.Scope); }
            }
        }

        /// <summary>Inserts the rows of a bulk load into the table its "insert bulk" named.</summary>
        public long BulkInsert(Session s, List<string> names, List<object[]> rows, Sink sink)
        {
            lock (_lock)
            {
                var ctx = new Ctx { S = s, Scope = new Scope(), Sink = sink };
                if (s.BulkTarget == null) { sink.Error(4861, "Bulk load without an INSERT BULK."); return 0; }
                try
                {
                    var ps = names.Select((n, i) => "@__b" + i).ToList();
                    string sql = "INSERT INTO " + s.BulkTarget + " (" + string.Join(", ", names.Select(Translator.Quote)) + ") VALUES (" + string.Join(", ", ps) + ")";
                    foreach (var row in rows)
                    {
                        for (int i = 0; i < row.Length; i++) ctx.Scope.Vars[ps[i]] = new Var { Value = SqlType.ToStorage(row[i]) };
                        Exec(ctx, sql);
                    }
                    return rows.Count;
                }
                catch (TsqlError e) { sink.Error(e.Number, e.Message); return 0; }
            }
        }

        static string Str(object v) => v == null || v is DBNull ? "" : v.ToString();

        void Dynamic(Ctx ctx, string sql, string decl, List<RpcParam> values)
        {
            int position = 0;
            foreach (var (pname, type, output) in ParseDeclarations(decl))
            {
                var v = new Var { Type = type };
                var given = values.FirstOrDefault(p => string.Equals(Norm(p.Name), pname, StringComparison.OrdinalIgnoreCase));
                if (given == null && position < values.Count && string.IsNullOrEmpty(values[position].Name)) { given = values[position]; given.Name = pname; }
                position++;
                if (given?.Value is TableValue tv) { TableParameter(ctx, pname, tv); continue; }
                if (given != null) v.Value = Store(SqlType.ToStorage(given.Value), type);
                ctx.Scope.Vars[pname] = v;
            }
            try { RunSql(sql, ctx); }
            finally
            {
                foreach (var p in values.Where(p => p.Output))
                {
                    var v = ctx.Scope.Find(Norm(p.Name));
                    if (v != null) p.Value = p.Type.TryFromStorage(v.Value, out var r) ? r : DBNull.Value;
                }
            }
        }

        /// <summary>A table-valued parameter: a table variable of its table type holding the rows sent.</summary>
        internal void TableParameter(Ctx ctx, string name, TableValue tv)
        {
            string table = name + "#" + ctx.S.Id + "_" + ctx.GetHashCode();
            ctx.Scope.TableVars[name] = table;
            var parts = (tv.TypeName ?? "").Split('.');
            List<string> cols;
            if (_tableTypes.TryGetValue(ResolveName(parts.Length > 1 ? parts[0] : null, parts.Last()), out var def))
            {
                CreateTableFrom(def, "temp." + Translator.Quote(table), table, ctx);
                cols = def.ColumnDefinitions.Select(c => c.ColumnIdentifier.Value).ToList();
            }
            else
            {
                cols = tv.Columns.Select((c, i) => string.IsNullOrEmpty(c) ? "column" + (i + 1) : c).ToList();
                Exec(ctx, "CREATE TABLE temp." + Translator.Quote(table) + " (" + string.Join(", ", cols.Select(Translator.Quote)) + ")");
            }
            foreach (var row in tv.Rows)
            {
                var names = new List<string>();
                for (int i = 0; i < row.Length && i < cols.Count; i++) { ctx.Scope.Vars["@__tv" + i] = new Var { Value = SqlType.ToStorage(row[i]) }; names.Add("@__tv" + i); }
                try { Exec(ctx, "INSERT INTO temp." + Translator.Quote(table) + " (" + string.Join(", ", cols.Take(names.Count).Select(Translator.Quote)) + ") VALUES (" + string.Join(", ", names) + ")"); }
                finally { foreach (var n in names) ctx.Scope.Vars.Remove(n); }
            }
        }

        static string Norm(string name) => string.IsNullOrEmpty(name) ? name : name.StartsWith("@") ? name : "@" + name;

        static IEnumerable<(string, SqlType, bool)> ParseDeclarations(string decl)
        {
            if (string.IsNullOrWhiteSpace(decl)) yield break;
            int depth = 0, start = 0;
            var parts = new List<string>();
            for (int i = 0; i < decl.Length; i++)
            {
                if (decl[i] == '(') depth++;
                else if (decl[i] == ')') depth--;
                else if (decl[i] == ',' && depth == 0) { parts.Add(decl.Substring(start, i - start)); start = i + 1; }
            }
            parts.Add(decl.Substring(start));
            foreach (var p in parts)
            {
                var t = p.Trim();
                if (t.Length == 0) continue;
                int sp = t.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                if (sp < 0) continue;
                string name = t.Substring(0, sp), rest = t.Substring(sp).Trim();
                bool output = false;
                var words = rest.Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
                if (words.Count > 1 && (words.Last().Equals("OUTPUT", StringComparison.OrdinalIgnoreCase) || words.Last().Equals("OUT", StringComparison.OrdinalIgnoreCase)))
                { output = true; words.RemoveAt(words.Count - 1); }
                int eq = words.IndexOf("="); if (eq >= 0) words = words.Take(eq).ToList();
                if (words.Count > 0 && words[0].Equals("AS", StringComparison.OrdinalIgnoreCase)) words.RemoveAt(0);
                words.RemoveAll(x => x.Equals("READONLY", StringComparison.OrdinalIgnoreCase));
                yield return (name, SqlType.Parse(string.Join("", words)), output);
            }
        }

        // ---------------- parsing ----------------

        static TSqlScript Parse(string sql)
        {
            var parser = new TSql160Parser(true);
            var f = parser.Parse(new StringReader(sql ?? ""), out IList<ParseError> errors);
            if (errors.Count > 0) throw new TsqlError(102, errors[0].Message + " (line " + errors[0].Line + ")", 15);
            return (TSqlScript)f;
        }

        internal void RunSql(string sql, Ctx ctx)
        {
            var script = Parse(sql);
            for (int i = 0; i < script.Batches.Count; i++)
            {
                if (i > 0) { DropTableVars(ctx.Scope); ctx.Scope = new Scope(); } // GO: variables last one batch
                Run(script.Batches[i].Statements, ctx);
            }
        }

        /// <summary>Runs a script file of GO-separated batches at start; reports failures to stderr.</summary>
        public void RunScriptFile(string path)
        {
            var text = File.ReadAllText(path);
            var s = new Session(1);
            var w = new TdsWriter();
            TSqlScript script;
            try { script = Parse(text); }
            catch (TsqlError e) { Console.Error.WriteLine(Path.GetFileName(path) + ": " + e.Message); return; }
            foreach (var b in script.Batches)
            {
                lock (_lock)
                {
                    var sink = new Sink(w);
                    var ctx = new Ctx { S = s, Scope = new Scope(), Sink = sink };
                    try { Run(b.Statements, ctx); }
                    catch (TsqlError e) { Console.Error.WriteLine(Path.GetFileName(path) + ": " + e.Message); }
                    w.Send(Stream.Null);
                }
            }
        }

        void DropTableVars(Scope scope)
        {
            foreach (var t in scope.TableVars.Values) { try { Raw("DROP TABLE IF EXISTS temp." + Translator.Quote(t)); } catch (SqliteException) { } }
            scope.TableVars.Clear();
        }

        // ---------------- SQLite access ----------------

        SqliteCommand Command(Ctx ctx, string sql)
        {
            var c = _db.CreateCommand();
            c.CommandText = sql;
            foreach (var kv in ctx.Scope.Vars) c.Parameters.AddWithValue(kv.Key.ToLowerInvariant(), kv.Value.Value ?? DBNull.Value);
            c.Parameters.AddWithValue("@__rowcount", ctx.S.RowCount);
            c.Parameters.AddWithValue("@__trancount", ctx.S.TranCount);
            c.Parameters.AddWithValue("@__error", ctx.Scope.CaughtError?.Number ?? ctx.S.LastError);
            c.Parameters.AddWithValue("@__spid", ctx.S.Id);
            c.Parameters.AddWithValue("@__fetch", ctx.S.FetchStatus);
            return c;
        }

        internal object Scalar(Ctx ctx, string sql)
        {
            var prev = Enter(ctx);
            try
            {
                using var c = Command(ctx, sql);
                var v = c.ExecuteScalar();
                return v ?? DBNull.Value;
            }
            catch (SqliteException e) { throw Map(e, sql); }
            finally { Leave(prev); }
        }

        (Session, Ctx) Enter(Ctx ctx) { var p = (_current, _currentCtx); _current = ctx.S; _currentCtx = ctx; return p; }
        void Leave((Session, Ctx) p) { _current = p.Item1; _currentCtx = p.Item2; }

        /// <summary>Runs one SQLite statement; returns rows (when it yields columns) and the count of rows changed or read.</summary>
        internal (List<string> names, List<object[]> rows, List<SqlType> origin, long affected) Query(Ctx ctx, string sql)
        {
            var prev = Enter(ctx);
            try
            {
                using var c = Command(ctx, sql);
                using var r = c.ExecuteReader();
                var names = new List<string>(); var rows = new List<object[]>(); var origin = new List<SqlType>();
                int fields = r.FieldCount;
                if (fields > 0)
                {
                    for (int i = 0; i < r.FieldCount; i++) names.Add(r.GetName(i));
                    // the table columns behind the result columns (read once per statement text: it costs a query per column)
                    if (_originCache.TryGetValue(sql, out var cached)) origin.AddRange(cached);
                    else
                    {
                        try
                        {
                            var st = r.GetSchemaTable();
                            foreach (System.Data.DataRow row in st.Rows)
                                origin.Add(row["BaseTableName"] is string bt && row["BaseColumnName"] is string bc ? ColumnType(bt, bc) : null);
                        }
                        catch (Exception) { origin.Clear(); }
                        if (_originCache.Count > 5000) _originCache.Clear();
                        _originCache[sql] = origin.ToList();
                    }
                    while (r.Read())
                    {
                        var vals = new object[r.FieldCount];
                        r.GetValues(vals);
                        rows.Add(vals);
                    }
                }
                r.Close();
                long affected = fields > 0 && !IsDml(sql) ? rows.Count : Math.Max(r.RecordsAffected, 0);
                return (names, rows, origin, affected);
            }
            catch (SqliteException e) { throw Map(e, sql); }
            finally { Leave(prev); }
        }

        static bool IsDml(string sql)
        {
            var t = sql.TrimStart().ToUpperInvariant();
            return t.StartsWith("INSERT") || t.StartsWith("UPDATE") || t.StartsWith("DELETE");
        }

        internal void Exec(Ctx ctx, string sql)
        {
            if (IsDdl(sql)) _originCache.Clear();
            var prev = Enter(ctx);
            try { using var c = Command(ctx, sql); c.ExecuteNonQuery(); }
            catch (SqliteException e) { throw Map(e, sql); }
            finally { Leave(prev); }
        }

        static TsqlError Map(SqliteException e, string sql)
        {
            string m = e.Message;
            int i = m.IndexOf("'", StringComparison.Ordinal);
            string msg = e.SqliteErrorCode == 1 || e.SqliteErrorCode == 19 ? m.Substring(m.IndexOf(':') + 1).Trim().Trim('\'', '.') : m;
            if (msg.StartsWith("SQLite Error")) msg = msg.Substring(msg.IndexOf(':') + 1).Trim();
            if (msg.StartsWith("table ") && msg.EndsWith("already exists")) return new TsqlError(2714, "There is already an object named '" + msg.Substring(6, msg.Length - 6 - 15).Trim().Trim('"') + "' in the database.");
            if (msg.StartsWith("view ") && msg.EndsWith("already exists")) return new TsqlError(2714, "There is already an object named '" + msg.Substring(5, msg.Length - 5 - 15).Trim().Trim('"') + "' in the database.");
            if (msg.StartsWith("no such table:")) return new TsqlError(208, "Invalid object name '" + msg.Substring(14).Trim() + "'.");
            var noCol = System.Text.RegularExpressions.Regex.Match(msg, "^table (.+) has no column named (.+)$");
            if (noCol.Success) return new TsqlError(207, "Invalid column name '" + noCol.Groups[2].Value + "'.");
            if (msg.StartsWith("no such column:")) return new TsqlError(207, "Invalid column name '" + msg.Substring(15).Trim() + "'.");
            if (msg.StartsWith("no such function:")) return new TsqlError(195, "'" + msg.Substring(17).Trim() + "' is not a recognized built-in function name.");
            if (msg.StartsWith("UNIQUE constraint failed:")) return new TsqlError(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key (" + msg.Substring(25).Trim() + ").", 14) { EndsStatementOnly = true };
            if (msg.StartsWith("NOT NULL constraint failed:")) return new TsqlError(515, "Cannot insert the value NULL into column '" + msg.Substring(27).Trim() + "'; column does not allow nulls.") { EndsStatementOnly = true };
            if (msg.Contains("Conversion failed")) return new TsqlError(245, msg);
            if (msg.Contains("Divide by zero")) return new TsqlError(8134, "Divide by zero error encountered.") { EndsStatementOnly = true };
            if (msg.Contains("syntax error")) return new TsqlError(102, "Incorrect syntax: " + msg, 15);
            return new TsqlError(50000, msg + " [SQLite: " + sql + "]");
        }

        /// <summary>A SQLite value stored into a variable or column of the given type.</summary>
        internal static object Store(object v, SqlType t)
        {
            if (v == null || v is DBNull) return DBNull.Value;
            if (t == null) return v;
            if (!t.TryFromStorage(v, out var r))
                throw new TsqlError(245, "Conversion failed when converting the value '" + Convert.ToString(v, CultureInfo.InvariantCulture) + "' to data type " + t + ".");
            return SqlType.ToStorage(r);
        }

        /// <summary>Builds the result set columns: SQL Server types from the catalogue, the T-SQL expressions, else the values.</summary>
        internal static (List<Column>, List<object[]>) Shape(List<string> names, List<object[]> rows, List<SqlType> origin, List<(string name, SqlType type)> stat)
        {
            var cols = new List<Column>();
            var outRows = rows.Select(r => new object[r.Length]).ToList();
            for (int i = 0; i < names.Count; i++)
            {
                SqlType t = (origin.Count > i ? origin[i] : null) ?? (stat != null && stat.Count == names.Count ? stat[i].type : null);
                string name = stat != null && stat.Count == names.Count && stat[i].name != null ? stat[i].name : names[i];
                bool ok = t != null;
                if (ok)
                    for (int r = 0; r < rows.Count; r++)
                        if (!t.TryFromStorage(rows[r][i], out outRows[r][i])) { ok = false; break; }
                if (!ok)
                {
                    t = ByValue(rows, i);
                    for (int r = 0; r < rows.Count; r++) t.TryFromStorage(rows[r][i], out outRows[r][i]);
                }
                bool lng = false;
                foreach (var r in outRows)
                    if ((r[i] is string s && s.Length > 4000) || (r[i] is byte[] b && b.Length > 8000)) { lng = true; break; }
                cols.Add(new Column { Name = name, Type = t, Long = lng });
            }
            return (cols, outRows);
        }

        static readonly System.Text.RegularExpressions.Regex StoredDate = new System.Text.RegularExpressions.Regex(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

        static SqlType ByValue(List<object[]> rows, int i)
        {
            bool big = false; SqlKind? k = null;
            foreach (var r in rows)
            {
                var v = r[i];
                if (v is long l) { if (l > int.MaxValue || l < int.MinValue) big = true; k ??= SqlKind.Int; }
                else if (v is double) { if (k == null || k == SqlKind.Int) k = SqlKind.Float; }
                else if (v is string) { k = SqlKind.NVarChar; break; }
                else if (v is byte[]) { k = SqlKind.Binary; break; }
            }
            if (k == SqlKind.Int && big) k = SqlKind.BigInt;
            // text in the stored date form is a date (dates are kept as 'yyyy-MM-dd HH:mm:ss.fff')
            if (k == SqlKind.NVarChar && rows.All(r => r[i] == null || r[i] is DBNull || (r[i] is string s && StoredDate.IsMatch(s)))) k = SqlKind.DateTime;
            return SqlType.Of(k ?? SqlKind.Int);
        }
    }

    sealed class Arg { public string Name; public object Value; public bool Output; public Action<object> WriteBack; }
}
