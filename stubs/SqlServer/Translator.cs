// Stand-in for Microsoft SQL Server: turns T-SQL fragments (parsed by ScriptDom) into SQLite SQL.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    /// <summary>
    /// Emits the tokens of a fragment with rewrites: schema.table names become one SQLite table "schema.table",
    /// T-SQL functions/CAST/CONVERT/TOP/string + and the like become their SQLite forms. Variables stay @name
    /// (bound as SQLite parameters).
    /// </summary>
    sealed class Translator
    {
        readonly Engine _engine;
        readonly Scope _scope;
        IList<TSqlParserToken> _tokens;
        readonly Dictionary<int, List<(int end, Func<string> make)>> _replace = new Dictionary<int, List<(int, Func<string>)>>();
        readonly Dictionary<int, List<Func<string>>> _append = new Dictionary<int, List<Func<string>>>();
        void AddAppend(int i, Func<string> f, bool first = false) { if (!_append.TryGetValue(i, out var l)) _append[i] = l = new List<Func<string>>(); l.Insert(first ? 0 : l.Count, f); }
        readonly HashSet<int> _appended = new HashSet<int>();
        void Appends(StringBuilder sb, int i) { if (_append.TryGetValue(i, out var l) && _appended.Add(i)) foreach (var f in l) sb.Append(f()); }
        readonly HashSet<(int, int)> _active = new HashSet<(int, int)>();
        readonly HashSet<string> _cteNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        readonly List<string> _tablesInQuery = new List<string>();
        // alias -> table, so a.col takes the type of a's column (null: the alias names two tables)
        readonly Dictionary<string, string> _aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public Dictionary<string, string> VarSubstitutions;
        public Session Session;

        public Translator(Engine engine, Scope scope) { _engine = engine; _scope = scope; }

        public string Translate(TSqlFragment f) => Translate(f, f.FirstTokenIndex, f.LastTokenIndex);

        /// <summary>Readies the rewrites of a whole statement, for callers that emit its parts one by one.</summary>
        public void Init(TSqlFragment root)
        {
            _tokens = root.ScriptTokenStream;
            Prepare(root);
        }

        public string Translate(TSqlFragment root, int first, int last)
        {
            Init(root);
            var sb = new StringBuilder();
            Emit(sb, first, last);
            return sb.ToString().Trim().TrimEnd(';').Trim();
        }

        /// <summary>Registers an extra replacement of a fragment (used by the interpreter, e.g. for SELECT @v = expr).</summary>
        public void Replace(TSqlFragment f, Func<string> make) => Add(f.FirstTokenIndex, f.LastTokenIndex, make);
        public void Replace(int first, int last, Func<string> make) => Add(first, last, make);

        public string EmitFragment(TSqlFragment f)
        {
            if (f == null) return "NULL";
            var sb = new StringBuilder();
            Emit(sb, f.FirstTokenIndex, f.LastTokenIndex);
            return sb.ToString().Trim();
        }

        void Add(int first, int last, Func<string> make)
        {
            if (!_replace.TryGetValue(first, out var l)) _replace[first] = l = new List<(int, Func<string>)>();
            l.Add((last, make));
            l.Sort((a, b) => b.end.CompareTo(a.end));
        }

        bool _prepared;
        void Prepare(TSqlFragment root)
        {
            if (_prepared) return;
            _prepared = true;
            root.Accept(new ApplyCollector(this));
            var v = new Collector(this);
            root.Accept(v);
        }

        void Emit(StringBuilder sb, int first, int last)
        {
            for (int i = first; i <= last && i < _tokens.Count; i++)
            {
                if (_replace.TryGetValue(i, out var list))
                {
                    var pick = list.FirstOrDefault(r => r.end <= last && !_active.Contains((i, r.end)));
                    if (pick.make != null)
                    {
                        _active.Add((i, pick.end));
                        sb.Append(' ').Append(pick.make()).Append(' ');
                        _active.Remove((i, pick.end));
                        Appends(sb, pick.end);
                        i = pick.end;
                        continue;
                    }
                }
                var t = _tokens[i];
                // query hints: OPTION (MAXRECURSION 0) and the like
                if (t.TokenType == TSqlTokenType.Option && Next(i) >= 0 && _tokens[Next(i)].TokenType == TSqlTokenType.LeftParenthesis)
                {
                    int depth = 0, k = Next(i);
                    for (; k <= last; k++)
                    {
                        if (_tokens[k].TokenType == TSqlTokenType.LeftParenthesis) depth++;
                        else if (_tokens[k].TokenType == TSqlTokenType.RightParenthesis && --depth == 0) break;
                    }
                    i = k; continue;
                }
                // table hints: WITH (NOLOCK) / (NOLOCK)
                if ((t.TokenType == TSqlTokenType.With || t.TokenType == TSqlTokenType.LeftParenthesis) && IsHint(i, out int hintEnd)) { i = hintEnd; continue; }
                sb.Append(TokenText(i));
                Appends(sb, i);
            }
        }

        static readonly HashSet<string> Hints = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "NOLOCK", "READUNCOMMITTED", "ROWLOCK", "UPDLOCK", "HOLDLOCK", "READPAST", "PAGLOCK", "TABLOCK", "TABLOCKX", "XLOCK", "NOWAIT", "READCOMMITTED", "SERIALIZABLE", "REPEATABLEREAD" };

        bool IsHint(int i, out int end)
        {
            end = i;
            int j = Next(i);
            if (_tokens[i].TokenType == TSqlTokenType.With)
            {
                if (j < 0 || _tokens[j].TokenType != TSqlTokenType.LeftParenthesis) return false;
            }
            else j = i;
            int k = Next(j);
            if (k < 0 || !Hints.Contains(_tokens[k].Text)) return false;
            while (k >= 0 && _tokens[k].TokenType != TSqlTokenType.RightParenthesis) k = Next(k);
            if (k < 0) return false;
            end = k; return true;
        }

        int Next(int i)
        {
            for (int j = i + 1; j < _tokens.Count; j++)
            {
                var tt = _tokens[j].TokenType;
                if (tt != TSqlTokenType.WhiteSpace && tt != TSqlTokenType.SingleLineComment && tt != TSqlTokenType.MultilineComment) return j;
            }
            return -1;
        }

        static readonly Dictionary<string, string> FunctionNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["ISNULL"] = "ifnull", ["SUBSTRING"] = "substr", ["LEN"] = "tsql_len", ["CURRENT_TIMESTAMP"] = "getdate()",
            ["LEFT"] = "tsql_left", ["RIGHT"] = "tsql_right", ["CHARINDEX"] = "tsql_charindex", ["FLOOR"] = "tsql_floor",
            ["CEILING"] = "tsql_ceiling", ["ROUND"] = "tsql_round", ["REPLICATE"] = "tsql_replicate", ["SPACE"] = "tsql_space",
            ["POWER"] = "tsql_power", ["SQRT"] = "tsql_sqrt", ["STR"] = "tsql_str", ["REVERSE"] = "tsql_reverse",
            ["FORMAT"] = "tsql_format", ["DATALENGTH"] = "tsql_datalength", ["STUFF"] = "tsql_stuff", ["RAND"] = "tsql_rand",
            ["ISNUMERIC"] = "tsql_isnumeric", ["ISDATE"] = "tsql_isdate", ["ASCII"] = "unicode", ["NCHAR"] = "char",
            ["PATINDEX"] = "tsql_patindex", ["LOG"] = "tsql_log", ["CONCAT"] = "tsql_concat", ["STRING_AGG"] = "group_concat", ["COUNT_BIG"] = "count", ["JSON_VALUE"] = "tsql_json_value", ["JSON_QUERY"] = "json_extract",
        };

        string TokenText(int i)
        {
            var t = _tokens[i];
            switch (t.TokenType)
            {
                case TSqlTokenType.WhiteSpace: return t.Text;
                case TSqlTokenType.SingleLineComment:
                case TSqlTokenType.MultilineComment: return " ";
                case TSqlTokenType.QuotedIdentifier: return Quote(Unquote(t.Text));
                case TSqlTokenType.UnicodeStringLiteral: return t.Text.Substring(1);
                case TSqlTokenType.Variable:
                    {
                        string name = t.Text.ToLowerInvariant();
                        if (VarSubstitutions != null && VarSubstitutions.TryGetValue(name, out var sub)) return sub;
                        return name;
                    }
                case TSqlTokenType.Identifier:
                case TSqlTokenType.Left:
                case TSqlTokenType.Right:
                    {
                        if (FunctionNames.TryGetValue(t.Text, out var fn))
                        {
                            int n = Next(i);
                            if (t.Text.Equals("CURRENT_TIMESTAMP", StringComparison.OrdinalIgnoreCase)) return fn;
                            if (n >= 0 && _tokens[n].TokenType == TSqlTokenType.LeftParenthesis) return fn;
                        }
                        return t.Text;
                    }
                default:
                    if (t.Text.Equals("CURRENT_TIMESTAMP", StringComparison.OrdinalIgnoreCase)) return "getdate()";
                    return t.Text;
            }
        }

        public static string Unquote(string s)
        {
            if (s.Length >= 2 && s[0] == '[' && s[s.Length - 1] == ']') return s.Substring(1, s.Length - 2).Replace("]]", "]");
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') return s.Substring(1, s.Length - 2).Replace("\"\"", "\"");
            return s;
        }

        public static string Quote(string s) => "\"" + s.Replace("\"", "\"\"") + "\"";
        public static string Literal(string s) => s == null ? "NULL" : "'" + s.Replace("'", "''") + "'";

        string TokensText(TSqlFragment f)
        {
            var sb = new StringBuilder();
            for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++)
            {
                var t = _tokens[i];
                if (t.TokenType == TSqlTokenType.WhiteSpace || t.TokenType == TSqlTokenType.SingleLineComment || t.TokenType == TSqlTokenType.MultilineComment) continue;
                sb.Append(t.TokenType == TSqlTokenType.QuotedIdentifier ? Unquote(t.Text) : t.Text);
            }
            return sb.ToString();
        }

        public static string TypeText(DataTypeReference d)
        {
            if (d == null) return "sql_variant";
            var sb = new StringBuilder(d.Name.BaseIdentifier.Value);
            if (d is ParameterizedDataTypeReference p && p.Parameters.Count > 0)
                sb.Append('(').Append(string.Join(",", p.Parameters.Select(x => x.Value))).Append(')');
            return sb.ToString();
        }

        /// <summary>The SQLite name of a table/view/function given as T-SQL SchemaObjectName.</summary>
        public string ObjectName(SchemaObjectName n, out string exposed)
        {
            string name = n.BaseIdentifier.Value;
            exposed = name;
            if (n.SchemaIdentifier == null)
            {
                if (name.StartsWith("#")) return "temp." + Quote(Session != null ? Session.Temp(name) : name);
                if (name.StartsWith("@") || _cteNames.Contains(name)) return Quote(name);
                if (_scope != null && _scope.TableVars.TryGetValue(name, out var captured)) return "temp." + Quote(captured); // a trigger's inserted/deleted
                return Quote(_engine.ResolveName(null, name));
            }
            return Quote(_engine.ResolveName(n.SchemaIdentifier.Value, name));
        }

        // ---------------- type inference ----------------

        public SqlType InferType(ScalarExpression e)
        {
            switch (e)
            {
                case null: return null;
                case IntegerLiteral _: return SqlType.Of(SqlKind.Int);
                case NumericLiteral n:
                    {
                        int dot = n.Value.IndexOf('.');
                        return new SqlType(SqlKind.Decimal, 38, dot < 0 ? 0 : n.Value.Length - dot - 1);
                    }
                case RealLiteral _: return SqlType.Of(SqlKind.Float);
                case MoneyLiteral _: return SqlType.Of(SqlKind.Money);
                case StringLiteral _: return SqlType.Of(SqlKind.NVarChar);
                case BinaryLiteral _: return SqlType.Of(SqlKind.Binary);
                case NullLiteral _: return null;
                case VariableReference v:
                    {
                        if (VarSubstitutions != null) return null;
                        var x = _scope?.Find(v.Name);
                        return x?.Type;
                    }
                case GlobalVariableExpression g:
                    return g.Name.Equals("@@IDENTITY", StringComparison.OrdinalIgnoreCase) ? new SqlType(SqlKind.Decimal, 38, 0)
                        : g.Name.StartsWith("@@VERSION", StringComparison.OrdinalIgnoreCase) || g.Name.Equals("@@SERVERNAME", StringComparison.OrdinalIgnoreCase) ? SqlType.Of(SqlKind.NVarChar)
                        : SqlType.Of(SqlKind.Int);
                case ColumnReferenceExpression c:
                    {
                        if (c.MultiPartIdentifier == null) return null;
                        var ids = c.MultiPartIdentifier.Identifiers;
                        string col = ids[ids.Count - 1].Value;
                        if (ids.Count >= 2 && _aliases.TryGetValue(ids[ids.Count - 2].Value, out var at) && at != null && _engine.ColumnType(at, col) is SqlType aty) return aty;
                        foreach (var t in _tablesInQuery) { var ty = _engine.ColumnType(t, col); if (ty != null) return ty; }
                        return _engine.AnyColumnType(col);
                    }
                case ParenthesisExpression p: return InferType(p.Expression);
                case UnaryExpression u: return InferType(u.Expression);
                case CastCall cc: return SqlType.Parse(TypeText(cc.DataType));
                case ConvertCall cv: return SqlType.Parse(TypeText(cv.DataType));
                case TryCastCall tc: return SqlType.Parse(TypeText(tc.DataType));
                case TryConvertCall tv: return SqlType.Parse(TypeText(tv.DataType));
                case IIfCall ii: return InferType(ii.ThenExpression) ?? InferType(ii.ElseExpression);
                case CoalesceExpression co: return co.Expressions.Select(InferType).FirstOrDefault(x => x != null);
                case NullIfExpression ni: return InferType(ni.FirstExpression);
                case SearchedCaseExpression sc: return sc.WhenClauses.Select(w => InferType(w.ThenExpression)).FirstOrDefault(x => x != null) ?? InferType(sc.ElseExpression);
                case SimpleCaseExpression si: return si.WhenClauses.Select(w => InferType(w.ThenExpression)).FirstOrDefault(x => x != null) ?? InferType(si.ElseExpression);
                case ScalarSubquery sq:
                    {
                        var qs = FirstSpec(sq.QueryExpression);
                        if (qs != null && qs.SelectElements.Count > 0 && qs.SelectElements[0] is SelectScalarExpression se)
                        {
                            foreach (var tr in TableNames(qs)) _tablesInQuery.Add(tr);
                            return InferType(se.Expression);
                        }
                        return null;
                    }
                case LeftFunctionCall _: case RightFunctionCall _: return SqlType.Of(SqlKind.NVarChar);
                case NextValueForExpression _: return SqlType.Of(SqlKind.BigInt);
                case BinaryExpression b:
                    {
                        var l = InferType(b.FirstExpression); var r = InferType(b.SecondExpression);
                        if (l == null) return r; if (r == null) return l;
                        if (l.IsString || r.IsString) return b.BinaryExpressionType == BinaryExpressionType.Add ? SqlType.Of(SqlKind.NVarChar) : (l.IsString ? r : l);
                        if (l.IsDate) return l; if (r.IsDate) return r;
                        if (l.Kind == SqlKind.Float || r.Kind == SqlKind.Float || l.Kind == SqlKind.Real || r.Kind == SqlKind.Real) return SqlType.Of(SqlKind.Float);
                        if ((l.Kind == SqlKind.Money || r.Kind == SqlKind.Money) && b.BinaryExpressionType != BinaryExpressionType.Divide) return SqlType.Of(SqlKind.Money);
                        if (l.Kind == SqlKind.Decimal || r.Kind == SqlKind.Decimal)
                        {
                            // result scale as SQL Server gives it, near enough: products add scales, quotients keep at least 6
                            int ls = l.Kind == SqlKind.Decimal ? l.Scale : 0, rs = r.Kind == SqlKind.Decimal ? r.Scale : 0;
                            int scale = b.BinaryExpressionType == BinaryExpressionType.Multiply ? Math.Min(38, ls + rs)
                                : b.BinaryExpressionType == BinaryExpressionType.Divide ? Math.Max(6, ls) : Math.Max(ls, rs);
                            return new SqlType(SqlKind.Decimal, 38, scale);
                        }
                        if (b.BinaryExpressionType == BinaryExpressionType.Divide && (l.Kind == SqlKind.Money || r.Kind == SqlKind.Money)) return new SqlType(SqlKind.Decimal, 38, 6);
                        if (l.Kind == SqlKind.BigInt || r.Kind == SqlKind.BigInt) return SqlType.Of(SqlKind.BigInt);
                        return SqlType.Of(SqlKind.Int);
                    }
                case FunctionCall f:
                    {
                        string name = f.FunctionName.Value.ToLowerInvariant();
                        if (f.CallTarget != null)
                        {
                            var fn = _engine.FindFunction(f.CallTarget is MultiPartIdentifierCallTarget mp ? mp.MultiPartIdentifier.Identifiers.Last().Value : null, f.FunctionName.Value);
                            return fn?.ReturnType;
                        }
                        SqlType Arg(int i) => f.Parameters.Count > i ? InferType(f.Parameters[i]) : null;
                        switch (name)
                        {
                            case "count": case "datediff": case "datepart": case "year": case "month": case "day": case "len": case "charindex":
                            case "datalength": case "object_id": case "col_length": case "@@rowcount": case "isnumeric": case "isdate": case "patindex": case "ascii": case "unicode": case "row_number": case "rank": case "dense_rank": case "ntile":
                                return SqlType.Of(SqlKind.Int);
                            case "count_big": return SqlType.Of(SqlKind.BigInt);
                            case "sum": case "min": case "max": case "abs": case "floor": case "ceiling": case "round":
                                { var t = Arg(0); if (name == "sum" && t != null && (t.Kind == SqlKind.TinyInt || t.Kind == SqlKind.SmallInt || t.Kind == SqlKind.Bit)) return SqlType.Of(SqlKind.Int); return t; }
                            case "avg": { var t = Arg(0); return t != null && t.Kind == SqlKind.Decimal ? new SqlType(SqlKind.Decimal, 38, 6) : t; }
                            case "isnull": case "coalesce": return Arg(0) ?? Arg(1);
                            case "nullif": return Arg(0);
                            case "getdate": case "sysdatetime": case "getutcdate": case "sysutcdatetime": case "eomonth": return name == "eomonth" ? SqlType.Of(SqlKind.Date) : SqlType.Of(SqlKind.DateTime);
                            case "dateadd": return Arg(2) ?? SqlType.Of(SqlKind.DateTime);
                            case "scope_identity": case "ident_current": return new SqlType(SqlKind.Decimal, 38, 0);
                            case "newid": return SqlType.Of(SqlKind.Guid);
                            case "hashbytes": case "crypt_gen_random": return SqlType.Of(SqlKind.Binary);
                            case "objectproperty": case "error_number": case "error_severity": case "error_state": case "error_line": case "db_id": case "schema_id": return SqlType.Of(SqlKind.Int);
                            case "next value for": return SqlType.Of(SqlKind.BigInt);
                            case "rand": case "power": case "sqrt": case "log": return SqlType.Of(SqlKind.Float);
                            case "lag": case "lead": case "first_value": case "last_value": return Arg(0);
                            default: return SqlType.Of(SqlKind.NVarChar);
                        }
                    }
                default: return null;
            }
        }

        public static QuerySpecification FirstSpec(QueryExpression q)
        {
            while (true)
            {
                switch (q)
                {
                    case QuerySpecification s: return s;
                    case BinaryQueryExpression b: q = b.FirstQueryExpression; break;
                    case QueryParenthesisExpression p: q = p.QueryExpression; break;
                    default: return null;
                }
            }
        }

        IEnumerable<string> TableNames(TSqlFragment f)
        {
            var c = new TableCollector();
            f.Accept(c);
            foreach (var n in c.Names)
            {
                if (n.SchemaIdentifier == null && (n.BaseIdentifier.Value.StartsWith("#") || _cteNames.Contains(n.BaseIdentifier.Value))) continue;
                yield return _engine.ResolveName(n.SchemaIdentifier?.Value, n.BaseIdentifier.Value);
            }
        }

        // CROSS/OUTER APPLY (SELECT ...) a: SQLite has no lateral join, so each a.col becomes a correlated scalar subquery
        readonly Dictionary<string, (QuerySpecification spec, Dictionary<string, ScalarExpression> cols)> _applies =
            new Dictionary<string, (QuerySpecification, Dictionary<string, ScalarExpression>)>(StringComparer.OrdinalIgnoreCase);

        sealed class ApplyCollector : TSqlFragmentVisitor
        {
            readonly Translator _t;
            public ApplyCollector(Translator t) { _t = t; }
            public override void Visit(UnqualifiedJoin node)
            {
                if (node.UnqualifiedJoinType != UnqualifiedJoinType.CrossApply && node.UnqualifiedJoinType != UnqualifiedJoinType.OuterApply) return;
                if (!(node.SecondTableReference is QueryDerivedTable qd) || qd.Alias == null || !(qd.QueryExpression is QuerySpecification spec)) return;
                var cols = new Dictionary<string, ScalarExpression>(StringComparer.OrdinalIgnoreCase);
                foreach (var el in spec.SelectElements.OfType<SelectScalarExpression>())
                {
                    string name = el.ColumnName?.Value ?? (el.Expression as ColumnReferenceExpression)?.MultiPartIdentifier?.Identifiers.Last().Value;
                    if (name != null) cols[name] = el.Expression;
                }
                _t._applies[qd.Alias.Value] = (spec, cols);
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => _t.EmitFragment(node.FirstTableReference));
            }
        }

        string ApplyColumn(QuerySpecification spec, ScalarExpression expr) => "(" + EmitSpecSelect(spec, () => EmitFragment(expr)) + ")";

        /// <summary>The query with its select list replaced.</summary>
        public string EmitSpecSelect(QuerySpecification spec, Func<string> select)
        {
            int first = spec.SelectElements[0].FirstTokenIndex, last = spec.SelectElements[spec.SelectElements.Count - 1].LastTokenIndex;
            Add(first, last, select);
            _appended.RemoveWhere(i => i >= spec.FirstTokenIndex && i <= spec.LastTokenIndex);
            try { return EmitFragment(spec); }
            finally
            {
                _replace[first].RemoveAll(r => r.end == last);
                _appended.RemoveWhere(i => i >= spec.FirstTokenIndex && i <= spec.LastTokenIndex);
            }
        }

        sealed class TableCollector : TSqlFragmentVisitor
        {
            public readonly List<SchemaObjectName> Names = new List<SchemaObjectName>();
            public override void Visit(NamedTableReference node) => Names.Add(node.SchemaObject);
        }

        static readonly HashSet<string> DateParts = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "dateadd", "datediff", "datepart", "datename", "datetrunc", "datediff_big" };

        /// <summary>Walks the fragment and registers the rewrites.</summary>
        sealed class Collector : TSqlFragmentVisitor
        {
            readonly Translator _t;
            public Collector(Translator t) { _t = t; }

            public override void Visit(CommonTableExpression node) => _t._cteNames.Add(node.ExpressionName.Value);

            public override void Visit(TSqlStatement node)
            {
                foreach (var n in _t.TableNames(node)) if (!_t._tablesInQuery.Contains(n)) _t._tablesInQuery.Add(n);
            }

            public override void Visit(NamedTableReference node)
            {
                if (node.Alias != null && node.SchemaObject.SchemaIdentifier != null)
                {
                    string table = _t._engine.ResolveName(node.SchemaObject.SchemaIdentifier.Value, node.SchemaObject.BaseIdentifier.Value);
                    _t._aliases[node.Alias.Value] = _t._aliases.TryGetValue(node.Alias.Value, out var had) && had != table ? null : table;
                }
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () =>
                {
                    string name = _t.ObjectName(node.SchemaObject, out var exposed);
                    string alias = node.Alias != null ? node.Alias.Value : exposed;
                    return name + " AS " + Quote(alias);
                });
            }

            public override void Visit(VariableTableReference node)
            {
                string v = node.Variable.Name;
                if (_t._scope == null || !_t._scope.TableVars.TryGetValue(v, out var table)) return;
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => "temp." + Quote(table) + " AS " + Quote(node.Alias?.Value ?? v));
            }

            public override void Visit(SchemaObjectFunctionTableReference node)
            {
                // inline table-valued function: its SELECT with the arguments put in place of the parameters
                var fn = _t._engine.FindFunction(node.SchemaObject.SchemaIdentifier?.Value, node.SchemaObject.BaseIdentifier.Value);
                if (fn != null && fn.ReturnTable != null)
                {
                    _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () =>
                        _t._engine.RunTableFunction(fn, node.Parameters.Select(_t.EmitFragment).ToList(), _t.Session, _t._scope) + " AS " + Quote(node.Alias?.Value ?? node.SchemaObject.BaseIdentifier.Value));
                    return;
                }
                if (fn == null || fn.InlineSelect == null) return;
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () =>
                {
                    var subs = new Dictionary<string, string>();
                    for (int i = 0; i < fn.Parameters.Count; i++)
                        subs[fn.Parameters[i].Name.ToLowerInvariant()] = i < node.Parameters.Count ? "(" + _t.EmitFragment(node.Parameters[i]) + ")" : "NULL";
                    var inner = new Translator(_t._engine, null) { VarSubstitutions = subs, Session = _t.Session };
                    string alias = node.Alias != null ? node.Alias.Value : node.SchemaObject.BaseIdentifier.Value;
                    return "(" + inner.Translate(fn.InlineSelect) + ") AS " + Quote(alias);
                });
            }

            public override void Visit(GlobalFunctionTableReference node)
            {
                if (!node.Name.Value.Equals("STRING_SPLIT", StringComparison.OrdinalIgnoreCase) || node.Parameters.Count < 2) return;
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () =>
                {
                    string alias = node.Alias != null ? node.Alias.Value : "string_split";
                    return "(SELECT value FROM json_each(tsql_split_json(" + _t.EmitFragment(node.Parameters[0]) + ", " + _t.EmitFragment(node.Parameters[1]) + "))) AS " + Quote(alias);
                });
            }

            public override void Visit(ColumnReferenceExpression node)
            {
                var ids = node.MultiPartIdentifier?.Identifiers;
                if (ids != null && ids.Count == 2 && (ids[0].Value.Equals("inserted", StringComparison.OrdinalIgnoreCase) || ids[0].Value.Equals("deleted", StringComparison.OrdinalIgnoreCase)))
                {
                    _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => Quote(ids[1].Value));
                    return;
                }
                if (ids != null && ids.Count == 2 && _t._applies.TryGetValue(ids[0].Value, out var ap) && ap.cols.TryGetValue(ids[1].Value, out var expr))
                {
                    _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => _t.ApplyColumn(ap.spec, expr));
                    return;
                }
                if (ids == null || ids.Count < 3) return;
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => Quote(ids[ids.Count - 2].Value) + "." + Quote(ids[ids.Count - 1].Value));
            }

            public override void Visit(InsertSpecification node)
            {
                // date literals written into date columns are kept in the stored date form
                if (!(node.Target is NamedTableReference nt)) return;
                string table = _t._engine.ResolveName(nt.SchemaObject.SchemaIdentifier?.Value, nt.SchemaObject.BaseIdentifier.Value);
                var info = _t._engine.Table(table);
                if (info == null) return;
                // the target columns in order: those named, else all but the identity
                var cols = node.Columns.Count > 0 ? node.Columns.Select(c => c.MultiPartIdentifier.Identifiers.Last().Value).ToList()
                    : info.Order.Where(c => !c.Equals(info.Identity, StringComparison.OrdinalIgnoreCase)).ToList();
                IEnumerable<IList<ScalarExpression>> rows = node.InsertSource is ValuesInsertSource vs ? vs.RowValues.Select(r => r.ColumnValues)
                    : node.InsertSource is SelectInsertSource sel && FirstSpec(sel.Select) is QuerySpecification qs
                        ? new[] { (IList<ScalarExpression>)qs.SelectElements.Select(e => (e as SelectScalarExpression)?.Expression).ToList() }
                        : Enumerable.Empty<IList<ScalarExpression>>();
                foreach (var row in rows)
                    for (int i = 0; i < row.Count && i < cols.Count; i++)
                        if (row[i] != null && info.Cols.TryGetValue(cols[i], out var ct)) DateValue(ct, row[i]);
            }

            void DateValue(SqlType type, ScalarExpression lit)
            {
                if (type == null || !type.IsDate || !(lit is StringLiteral s) || !SqlType.TryParseDate(s.Value, out var dt)) return;
                _t.Add(lit.FirstTokenIndex, lit.LastTokenIndex, () => Literal(dt.ToString(SqlType.DateFormat, System.Globalization.CultureInfo.InvariantCulture)));
            }

            public override void Visit(AssignmentSetClause node)
            {
                if (node.Column?.MultiPartIdentifier != null)
                    DateValue(_t.InferType(node.Column), node.NewValue);
                var ids = node.Column?.MultiPartIdentifier?.Identifiers;
                if (ids == null || ids.Count < 2) return;
                _t.Add(node.Column.FirstTokenIndex, node.Column.LastTokenIndex, () => Quote(ids[ids.Count - 1].Value));
            }

            public override void Visit(FunctionCall node)
            {
                string name = node.FunctionName.Value;
                if (node.CallTarget is MultiPartIdentifierCallTarget mp)
                {
                    string schema = mp.MultiPartIdentifier.Identifiers.Last().Value;
                    _t.Add(node.CallTarget.FirstTokenIndex, node.FunctionName.LastTokenIndex, () => Quote(_t._engine.ResolveName(schema, name)));
                    return;
                }
                if (DateParts.Contains(name) && node.Parameters.Count > 0)
                {
                    var p0 = node.Parameters[0];
                    _t.Add(p0.FirstTokenIndex, p0.LastTokenIndex, () => Literal(_t.TokensText(p0).Trim('\'')));
                    return;
                }
                if (name.Equals("OBJECT_ID", StringComparison.OrdinalIgnoreCase) || name.Equals("GETDATE", StringComparison.OrdinalIgnoreCase)) return;
            }

            public override void Visit(GlobalVariableExpression node)
            {
                string n = node.Name.ToUpperInvariant();
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => n switch
                {
                    "@@ROWCOUNT" => "@__rowcount",
                    "@@IDENTITY" => "scope_identity()",
                    "@@TRANCOUNT" => "@__trancount",
                    "@@ERROR" => "@__error",
                    "@@SPID" => "@__spid",
                    "@@FETCH_STATUS" => "@__fetch",
                    "@@SERVERNAME" => "'TORVENO'",
                    "@@VERSION" => "'Microsoft SQL Server (TorveNo stand-in)'",
                    "@@DATEFIRST" => "7",
                    _ => "NULL",
                });
            }

            public override void Visit(CastCall node) => Conv(node, node.DataType, node.Parameter, null, false);
            public override void Visit(ConvertCall node) => Conv(node, node.DataType, node.Parameter, node.Style, false);
            public override void Visit(TryCastCall node) => Conv(node, node.DataType, node.Parameter, null, true);
            public override void Visit(TryConvertCall node) => Conv(node, node.DataType, node.Parameter, node.Style, true);

            void Conv(TSqlFragment node, DataTypeReference type, ScalarExpression value, ScalarExpression style, bool tryIt)
            {
                // a date turned into text without a style takes SQL Server's default form for its type
                string defaultStyle = "NULL";
                if (style == null && SqlType.Parse(TypeText(type)).IsString)
                {
                    var from = _t.InferType(value);
                    if (from != null) defaultStyle = from.Kind == SqlKind.Date ? "23" : from.Kind == SqlKind.DateTime ? "0" : from.Kind == SqlKind.DateTime2 ? "121" : "NULL";
                }
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () =>
                    (tryIt ? "tsql_try_convert(" : "tsql_convert(") + Literal(TypeText(type)) + ", " + _t.EmitFragment(value) + ", " + (style == null ? defaultStyle : _t.EmitFragment(style)) + ")");
            }

            public override void Visit(BinaryLiteral node)
            {
                string hex = node.Value.StartsWith("0x", StringComparison.OrdinalIgnoreCase) ? node.Value.Substring(2) : node.Value;
                if (hex.Length % 2 == 1) hex = "0" + hex;
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => "X'" + hex + "'");
            }

            public override void Visit(BinaryExpression node)
            {
                if (node.BinaryExpressionType == BinaryExpressionType.Divide)
                {
                    // SQLite gives NULL for x / 0; SQL Server stops with an error
                    _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => "tsql_div(" + _t.EmitFragment(node.FirstExpression) + ", " + _t.EmitFragment(node.SecondExpression) + ")");
                    return;
                }
                bool add = node.BinaryExpressionType == BinaryExpressionType.Add;
                if (!add && node.BinaryExpressionType != BinaryExpressionType.Subtract) return;
                var l = _t.InferType(node.FirstExpression); var r = _t.InferType(node.SecondExpression);
                // datetime + n / datetime - n: n days
                if (l != null && l.IsDate && r != null && !r.IsDate && !r.IsString)
                {
                    _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => "dateadd('day', " + (add ? "" : "-") + "(" + _t.EmitFragment(node.SecondExpression) + "), " + _t.EmitFragment(node.FirstExpression) + ")");
                    return;
                }
                if (!add) return;
                if (!((l != null && l.IsString) || (r != null && r.IsString))) return;
                for (int i = node.FirstExpression.LastTokenIndex + 1; i < node.SecondExpression.FirstTokenIndex; i++)
                    if (_t._tokens[i].TokenType == TSqlTokenType.Plus) { _t.Add(i, i, () => "||"); break; }
            }

            public override void Visit(BooleanComparisonExpression node)
            {
                DateLiteral(node.FirstExpression, node.SecondExpression);
                DateLiteral(node.SecondExpression, node.FirstExpression);
                if (!(node.FirstExpression is ColumnReferenceExpression)) NoCase(node.SecondExpression);
            }

            // SQL Server's default collation ignores case. Columns of text are NOCASE; a comparison or IN that no column
            // leads (literals, variables, expressions) is made so too.
            void NoCase(ScalarExpression e)
            {
                if (!(e is ColumnReferenceExpression)) _t.AddAppend(e.LastTokenIndex, () => " COLLATE NOCASE", true);
            }

            public override void Visit(InPredicate node) => NoCase(node.Expression);

            public override void Visit(BooleanTernaryExpression node)
            {
                DateLiteral(node.FirstExpression, node.SecondExpression);
                DateLiteral(node.FirstExpression, node.ThirdExpression);
            }

            void DateLiteral(ScalarExpression typed, ScalarExpression lit)
            {
                if (!(lit is StringLiteral s)) return;
                var t = _t.InferType(typed);
                if (t == null || !t.IsDate || !SqlType.TryParseDate(s.Value, out var dt)) return;
                _t.Add(lit.FirstTokenIndex, lit.LastTokenIndex, () => Literal(dt.ToString(SqlType.DateFormat, System.Globalization.CultureInfo.InvariantCulture)));
            }

            public override void Visit(SelectScalarExpression node)
            {
                if (node.ColumnName == null || node.ColumnName.FirstTokenIndex < 0 || node.ColumnName.FirstTokenIndex > node.Expression.FirstTokenIndex) return;
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => _t.EmitFragment(node.Expression) + " AS " + Quote(node.ColumnName.Value));
            }

            public override void Visit(OpenJsonTableReference node)
            {
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () =>
                {
                    string each = "json_each(" + _t.EmitFragment(node.Variable) + (node.RowPattern is StringLiteral rp ? ", " + Literal(rp.Value) : "") + ")";
                    string alias = Quote(node.Alias?.Value ?? "openjson");
                    if (node.SchemaDeclarationItems.Count == 0) return each + " AS " + alias;
                    var cols = node.SchemaDeclarationItems.Select(c =>
                    {
                        string name = c.ColumnDefinition.ColumnIdentifier.Value;
                        string path = c.Mapping is StringLiteral sl ? sl.Value : "$." + name;
                        return "json_extract(value, " + Literal(path) + ") AS " + Quote(name);
                    });
                    return "(SELECT " + string.Join(", ", cols) + " FROM " + each + ") AS " + alias;
                });
            }

            // UPDATE(column) in a trigger: every column counts as updated
            public override void Visit(UpdateCall node) => _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => "1 = 1");

            public override void Visit(NextValueForExpression node)
            {
                var n = node.SequenceName;
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () => "tsql_next_value(" + Literal(_t._engine.ResolveName(n.SchemaIdentifier?.Value, n.BaseIdentifier.Value)) + ")");
            }

            public override void Visit(InlineDerivedTable node)
            {
                if (node.Alias == null) return;
                _t.Add(node.FirstTokenIndex, node.LastTokenIndex, () =>
                {
                    var cols = node.Columns.Select((c, i) => "column" + (i + 1) + " AS " + Quote(c.Value));
                    var rows = node.RowValues.Select(r => "(" + string.Join(", ", r.ColumnValues.Select(_t.EmitFragment)) + ")");
                    return "(SELECT " + (node.Columns.Count > 0 ? string.Join(", ", cols) : "*") + " FROM (VALUES " + string.Join(", ", rows) + ")) AS " + Quote(node.Alias.Value);
                });
            }

            public override void Visit(QuerySpecification node)
            {
                if (node.ForClause is JsonForClause json)
                {
                    // FOR JSON PATH[, WITHOUT_ARRAY_WRAPPER]: json_object per row, json_group_array around them
                    bool single = json.Options.Any(o => o.OptionKind == JsonForClauseOptions.WithoutArrayWrapper);
                    var els = node.SelectElements.OfType<SelectScalarExpression>().ToList();
                    int first = node.SelectElements[0].FirstTokenIndex, last = node.SelectElements[node.SelectElements.Count - 1].LastTokenIndex;
                    _t.Add(first, last, () =>
                    {
                        string obj = "json_object(" + string.Join(", ", els.Select(e => Literal(e.ColumnName?.Value ?? (e.Expression as ColumnReferenceExpression)?.MultiPartIdentifier.Identifiers.Last().Value ?? "") + ", " + _t.EmitFragment(e.Expression))) + ")";
                        return single ? obj : "json_group_array(json(" + obj + "))";
                    });
                    int f = json.FirstTokenIndex;
                    while (f > 0 && _t._tokens[f].TokenType != TSqlTokenType.For) f--;
                    _t.Add(f, json.LastTokenIndex, () => "");
                }
                if (node.TopRowFilter != null)
                {
                    var top = node.TopRowFilter;
                    _t.Add(top.FirstTokenIndex, top.LastTokenIndex, () => "");
                    // TOP n PERCENT (views write TOP 100 PERCENT to allow ORDER BY): no limit
                    if (!top.Percent) _t.AddAppend(node.LastTokenIndex, () => " LIMIT (" + _t.EmitFragment(top.Expression) + ")");
                }
                // ORDER BY name that SQL Server binds to a select-list column first (a.created_on): qualify it as that column
                foreach (var e in node.OrderByClause?.OrderByElements ?? new List<ExpressionWithSortOrder>())
                {
                    if (!(e.Expression is ColumnReferenceExpression c) || c.MultiPartIdentifier?.Identifiers.Count != 1) continue;
                    string name = c.MultiPartIdentifier.Identifiers[0].Value;
                    var hits = node.SelectElements.OfType<SelectScalarExpression>().Where(x => x.ColumnName == null && x.Expression is ColumnReferenceExpression r
                        && r.MultiPartIdentifier?.Identifiers.Count >= 2 && r.MultiPartIdentifier.Identifiers.Last().Value.Equals(name, StringComparison.OrdinalIgnoreCase)).ToList();
                    if (hits.Count == 1) _t.Add(c.FirstTokenIndex, c.LastTokenIndex, () => _t.EmitFragment(hits[0].Expression));
                }
                if (node.OffsetClause != null)
                {
                    var o = node.OffsetClause;
                    _t.Add(o.FirstTokenIndex, o.LastTokenIndex, () => " LIMIT (" + (o.FetchExpression == null ? "-1" : _t.EmitFragment(o.FetchExpression)) + ") OFFSET (" + _t.EmitFragment(o.OffsetExpression) + ")");
                }
            }
        }
    }
}
