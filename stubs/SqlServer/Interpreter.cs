// Stand-in for Microsoft SQL Server: runs T-SQL statements (queries, DML, variables, control flow, DDL, EXEC).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Microsoft.SqlServer.TransactSql.ScriptDom;

namespace SqlServerStandIn
{
    sealed partial class Engine
    {
        Translator Tr(Ctx ctx) => new Translator(this, ctx.Scope) { Session = ctx.S };

        internal Flow Run(IList<TSqlStatement> statements, Ctx ctx)
        {
            foreach (var st in statements)
            {
                Flow f;
                try { f = RunOne(st, ctx); }
                catch (TsqlError e) when (ctx.TryDepth == 0 && !ctx.S.XactAbort && e.EndsStatementOnly)
                {
                    // as in SQL Server, RAISERROR and broken constraints end the statement, and the batch goes on
                    if (!e.Reported) { ctx.Sink.Error(e.Number, e.Message, e.Procedure ?? ctx.ProcName, e.Class); e.Reported = true; }
                    ctx.S.LastError = e.Number;
                    continue;
                }
                catch (TsqlError) when (ctx.S.XactAbort && ctx.S.TranCount > 0)
                {
                    RollbackTran(ctx.S, ctx.Sink); // SET XACT_ABORT ON: the transaction goes with the batch
                    throw;
                }
                ctx.S.LastError = 0;
                if (f != Flow.Normal) return f;
            }
            return Flow.Normal;
        }

        Flow RunOne(TSqlStatement st, Ctx ctx)
        {
            if (!(st is SelectStatement || st is DataModificationStatement || st is DeclareVariableStatement || st is SetVariableStatement
                || st is IfStatement || st is WhileStatement || st is BeginEndBlockStatement || st is ExecuteStatement || st is PredicateSetStatement
                || st is ReturnStatement || st is TryCatchStatement || st is PrintStatement))
                _originCache.Clear(); // the schema may change
            switch (st)
            {
                case SelectStatement s: Select(s, ctx); return Flow.Normal;
                case InsertStatement s: Dml(s, s.InsertSpecification, 0xC3, ctx); return Flow.Normal;
                case UpdateStatement s: Dml(s, s.UpdateSpecification, 0xC5, ctx); return Flow.Normal;
                case DeleteStatement s: Dml(s, s.DeleteSpecification, 0xC4, ctx); return Flow.Normal;
                case MergeStatement s: Merge(s, ctx); return Flow.Normal;
                // cursors: OPEN reads all the rows of the query, FETCH hands them out one by one
                case DeclareCursorStatement s:
                    ctx.Scope.Cursors[s.Name.Value] = new Cursor { Query = s.CursorDefinition.Select };
                    return Flow.Normal;
                case OpenCursorStatement s:
                    {
                        var c = FindCursor(ctx, s.Cursor);
                        c.Rows = Query(ctx, Tr(ctx).Translate(c.Query)).rows;
                        c.Position = -1;
                        return Flow.Normal;
                    }
                case FetchCursorStatement s:
                    {
                        var c = FindCursor(ctx, s.Cursor);
                        if (c.Rows == null) throw new TsqlError(16917, "Cursor is not open.");
                        var o = s.FetchType?.Orientation ?? FetchOrientation.None;
                        c.Position = o == FetchOrientation.First ? 0 : o == FetchOrientation.Last ? c.Rows.Count - 1 : o == FetchOrientation.Prior ? c.Position - 1
                            : o == FetchOrientation.Absolute ? Convert.ToInt32(Eval(s.FetchType.RowOffset, ctx)) - 1
                            : o == FetchOrientation.Relative ? c.Position + Convert.ToInt32(Eval(s.FetchType.RowOffset, ctx)) : c.Position + 1;
                        bool ok = c.Position >= 0 && c.Position < c.Rows.Count;
                        ctx.S.FetchStatus = ok ? 0 : -1;
                        if (ok)
                            for (int i = 0; i < s.IntoVariables.Count && i < c.Rows[c.Position].Length; i++)
                            {
                                var v = ctx.Scope.Find(s.IntoVariables[i].Name) ?? throw new TsqlError(137, "Must declare the scalar variable \"" + s.IntoVariables[i].Name + "\".", 15);
                                v.Value = Store(c.Rows[c.Position][i] ?? DBNull.Value, v.Type);
                            }
                        return Flow.Normal;
                    }
                case CloseCursorStatement s: FindCursor(ctx, s.Cursor).Rows = null; return Flow.Normal;
                case DeallocateCursorStatement s: ctx.Scope.Cursors.Remove(s.Cursor.Name.Value.ToString()); return Flow.Normal;
                case InsertBulkStatement s:
                    {
                        string bare = s.To.BaseIdentifier.Value;
                        ctx.S.BulkTarget = bare.StartsWith("#") ? "temp." + Translator.Quote(ctx.S.Temp(bare)) : Translator.Quote(ResolveName(s.To.SchemaIdentifier?.Value, bare));
                        return Flow.Normal;
                    }
                case CreateTypeTableStatement s:
                    {
                        string key = CreateName(s.Name);
                        _tableTypes[key] = s.Definition;
                        _objects[key] = key;
                        return Flow.Normal;
                    }
                case DeclareVariableStatement s:
                    foreach (var d in s.Declarations)
                    {
                        var tn = d.DataType?.Name;
                        if (tn != null && _tableTypes.TryGetValue(ResolveName(tn.SchemaIdentifier?.Value, tn.BaseIdentifier.Value), out var tdef))
                        {
                            string table = d.VariableName.Value + "#" + ctx.S.Id;
                            ctx.Scope.TableVars[d.VariableName.Value] = table;
                            CreateTableFrom(tdef, "temp." + Translator.Quote(table), table, ctx);
                            continue;
                        }
                        var v = new Var { Type = SqlType.Parse(Translator.TypeText(d.DataType)) };
                        if (d.Value != null) v.Value = Store(Eval(d.Value, ctx), v.Type);
                        ctx.Scope.Vars[d.VariableName.Value] = v;
                    }
                    return Flow.Normal;
                case DeclareTableVariableStatement s:
                    {
                        string name = s.Body.VariableName.Value;
                        string table = name + "#" + ctx.S.Id;
                        ctx.Scope.TableVars[name] = table;
                        CreateTableFrom(s.Body.Definition, "temp." + Translator.Quote(table), table, ctx);
                        return Flow.Normal;
                    }
                case SetVariableStatement s:
                    {
                        var v = ctx.Scope.Find(s.Variable.Name) ?? throw new TsqlError(137, "Must declare the scalar variable \"" + s.Variable.Name + "\".", 15);
                        object val = Eval(s.Expression, ctx);
                        v.Value = Store(Compound(s.AssignmentKind, v, val), v.Type);
                        return Flow.Normal;
                    }
                case PredicateSetStatement s:
                    if ((s.Options & SetOptions.NoCount) != 0) ctx.S.NoCount = s.IsOn;
                    if ((s.Options & SetOptions.FmtOnly) != 0) ctx.S.FmtOnly = s.IsOn;
                    if ((s.Options & SetOptions.XactAbort) != 0) ctx.S.XactAbort = s.IsOn;
                    return Flow.Normal;
                case UseStatement s:
                    ctx.Sink.EnvChange(1, s.DatabaseName.Value, ctx.S.Database);
                    ctx.S.Database = s.DatabaseName.Value;
                    return Flow.Normal;
                case SetOnOffStatement _:
                case SetTransactionIsolationLevelStatement _:
                case SetRowCountStatement _:
                case SetCommandStatement _:
                case CreateIndexStatement _:
                case CreateSchemaStatement _:
                case CreateStatisticsStatement _:
                case UpdateStatisticsStatement _:
                case AlterIndexStatement _:
                case DropIndexStatement _:
                case CreateTypeStatement _:
                case GrantStatement _:
                case DenyStatement _:
                case RevokeStatement _:
                case CheckpointStatement _:
                // server administration that has nothing to keep here: databases, logins, users, roles
                case CreateDatabaseStatement _:
                case AlterDatabaseStatement _:
                case CreateLoginStatement _:
                case AlterLoginStatement _:
                case DropLoginStatement _:
                case CreateUserStatement _:
                case AlterUserStatement _:
                case DropUserStatement _:
                case CreateRoleStatement _:
                case AlterRoleStatement _:
                case AlterAuthorizationStatement _:
                case ExecuteAsStatement _:
                case RevertStatement _:
                case DbccStatement _:
                    return Flow.Normal;
                case WaitForStatement s:
                    if (s.WaitForOption == WaitForOption.Delay && Eval(s.Parameter, ctx) is string delay && TimeSpan.TryParse(delay, out var span))
                        System.Threading.Thread.Sleep(span > TimeSpan.FromSeconds(5) ? TimeSpan.FromSeconds(5) : span);
                    return Flow.Normal;
                case IfStatement s:
                    if (Predicate(s.Predicate, ctx, s)) return RunOne(s.ThenStatement, ctx);
                    return s.ElseStatement != null ? RunOne(s.ElseStatement, ctx) : Flow.Normal;
                case WhileStatement s:
                    {
                        int guard = 0;
                        while (Predicate(s.Predicate, ctx, s))
                        {
                            if (++guard > 1000000) throw new TsqlError(50000, "WHILE loop ran too long in the stand-in.");
                            var f = RunOne(s.Statement, ctx);
                            if (f == Flow.Break) break;
                            if (f == Flow.Return) return f;
                        }
                        return Flow.Normal;
                    }
                case BreakStatement _: return Flow.Break;
                case ContinueStatement _: return Flow.Continue;
                case BeginEndBlockStatement s: return Run(s.StatementList.Statements, ctx);
                case TryCatchStatement s:
                    ctx.TryDepth++;
                    try { return Run(s.TryStatements.Statements, ctx); }
                    catch (TsqlError e)
                    {
                        ctx.TryDepth--;
                        if (ctx.TryDepth < 0) ctx.TryDepth = 0;
                        var prev = ctx.Scope.CaughtError;
                        ctx.Scope.CaughtError = e;
                        try { return Run(s.CatchStatements.Statements, ctx); }
                        finally { ctx.Scope.CaughtError = prev; ctx.TryDepth++; }
                    }
                    finally { ctx.TryDepth--; }
                case ReturnStatement s:
                    ctx.ReturnValue = s.Expression != null ? Eval(s.Expression, ctx) : 0L;
                    return Flow.Return;
                case PrintStatement s: ctx.Sink.Info(Convert.ToString(Eval(s.Expression, ctx), System.Globalization.CultureInfo.InvariantCulture)); return Flow.Normal;
                case RaiseErrorStatement s:
                    {
                        var msgv = Eval(s.FirstParameter, ctx);
                        int sev = Convert.ToInt32(Eval(s.SecondParameter, ctx));
                        string msg = msgv is long n ? "Error " + n : Format(Convert.ToString(msgv), s.OptionalParameters.Select(p => Eval(p, ctx)).ToList());
                        if (sev > 10) throw new TsqlError(msgv is long n2 ? (int)n2 : 50000, msg, (byte)Math.Min(sev, 16)) { EndsStatementOnly = true };
                        ctx.Sink.Info(msg); return Flow.Normal;
                    }
                case ThrowStatement s:
                    if (s.ErrorNumber == null) throw ctx.Scope.CaughtError ?? new TsqlError(50000, "THROW without an error.");
                    throw new TsqlError(Convert.ToInt32(Eval(s.ErrorNumber, ctx)), Convert.ToString(Eval(s.Message, ctx)));
                case BeginTransactionStatement _: BeginTran(ctx.S, ctx.Sink); return Flow.Normal;
                case CommitTransactionStatement _: CommitTran(ctx.S, ctx.Sink); return Flow.Normal;
                case RollbackTransactionStatement s:
                    if (s.Name != null && ctx.S.TranCount > 0 && s.Name.Identifier != null && !s.Name.Identifier.Value.StartsWith("tran", StringComparison.OrdinalIgnoreCase)) return Flow.Normal;
                    RollbackTran(ctx.S, ctx.Sink); return Flow.Normal;
                case SaveTransactionStatement _: return Flow.Normal;
                case ExecuteStatement s: Execute(s, ctx); return Flow.Normal;
                case CreateTableStatement s: CreateTable(s, ctx); return Flow.Normal;
                case ViewStatementBody s: CreateView(s, ctx); return Flow.Normal;
                case ProcedureStatementBody s: CreateProcedure(s); return Flow.Normal;
                case FunctionStatementBody s: CreateFunction(s); return Flow.Normal;
                case DropObjectsStatement s: Drop(s, ctx); return Flow.Normal;
                case TriggerStatementBody s: CreateTrigger(s, ctx); return Flow.Normal;
                case CreateSequenceStatement s:
                    {
                        string key = CreateName(s.Name);
                        long start = 1, inc = 1;
                        foreach (var o in s.SequenceOptions.OfType<ScalarExpressionSequenceOption>())
                        {
                            if (o.OptionKind == SequenceOptionKind.Start) start = Convert.ToInt64(Eval(o.OptionValue, ctx));
                            if (o.OptionKind == SequenceOptionKind.Increment) inc = Convert.ToInt64(Eval(o.OptionValue, ctx));
                        }
                        ctx.Scope.Vars["@__n"] = new Var { Value = key }; ctx.Scope.Vars["@__v"] = new Var { Value = start }; ctx.Scope.Vars["@__i"] = new Var { Value = inc };
                        Exec(ctx, "INSERT OR REPLACE INTO \"sys._sequences\" (name, value, increment) VALUES (@__n, @__v, @__i)");
                        foreach (var n in new[] { "@__n", "@__v", "@__i" }) ctx.Scope.Vars.Remove(n);
                        _objects[key] = key;
                        return Flow.Normal;
                    }
                case AlterTableAddTableElementStatement s: AlterAdd(s, ctx); return Flow.Normal;
                case AlterTableAlterColumnStatement s:
                    {
                        // SQLite keeps any value in any column: only the SQL Server type in the catalogue changes
                        string key = ResolveName(s.SchemaObjectName.SchemaIdentifier?.Value, s.SchemaObjectName.BaseIdentifier.Value);
                        if (s.DataType != null && _tables.TryGetValue(key, out var info)) info.Cols[s.ColumnIdentifier.Value] = SqlType.Parse(Translator.TypeText(s.DataType));
                        return Flow.Normal;
                    }
                case AlterTableDropTableElementStatement s:
                    {
                        string key = ResolveName(s.SchemaObjectName.SchemaIdentifier?.Value, s.SchemaObjectName.BaseIdentifier.Value);
                        foreach (var e in s.AlterTableDropTableElements.Where(e => e.TableElementType == TableElementType.Column))
                        {
                            Exec(ctx, "ALTER TABLE " + Translator.Quote(key) + " DROP COLUMN " + Translator.Quote(e.Name.Value));
                            if (_tables.TryGetValue(key, out var info)) info.Cols.Remove(e.Name.Value);
                        }
                        return Flow.Normal;
                    }
                case AlterTableStatement _: return Flow.Normal;
                case TruncateTableStatement s:
                    {
                        var t = Tr(ctx);
                        string name = t.ObjectName(s.TableName, out _);
                        Exec(ctx, "DELETE FROM " + name);
                        // TRUNCATE fires no trigger
                        if (_triggers.Any(tg => tg.Table.Equals(Translator.Unquote(name), StringComparison.OrdinalIgnoreCase)))
                            Exec(ctx, "DELETE FROM temp." + Translator.Quote("deleted#" + Translator.Unquote(name)));
                        // TRUNCATE starts the identity again at its seed
                        ctx.Scope.Vars["@__t"] = new Var { Value = Translator.Unquote(name) };
                        try { Exec(ctx, "DELETE FROM sqlite_sequence WHERE name = @__t"); } catch (TsqlError) { }
                        ctx.Scope.Vars.Remove("@__t");
                        return Flow.Normal;
                    }
                case BackupDatabaseStatement s:
                    {
                        // BACKUP DATABASE ... TO DISK = file: a full copy of the data in that file
                        var dev = s.Devices.FirstOrDefault() ?? throw new TsqlError(3201, "No backup device given.");
                        string file = dev.PhysicalDevice != null ? Convert.ToString(Eval(dev.PhysicalDevice, ctx))
                            : Convert.ToString(Scalar(ctx, "SELECT physical_name FROM \"sys._backup_devices\" WHERE name = " + Translator.Literal(dev.LogicalDevice?.Identifier?.Value ?? Convert.ToString(Eval(dev.LogicalDevice.ValueExpression, ctx)))));
                        if (string.IsNullOrEmpty(file)) throw new TsqlError(3201, "Cannot open backup device ''.");
                        if (System.IO.File.Exists(file)) System.IO.File.Delete(file);
                        Exec(ctx, "VACUUM INTO " + Translator.Literal(file));
                        return Flow.Normal;
                    }
                default:
                    throw new TsqlError(50000, "The SQL Server stand-in does not run " + st.GetType().Name + " statements.");
            }
        }

        Cursor FindCursor(Ctx ctx, CursorId id)
        {
            string name = id.Name.Identifier?.Value ?? Convert.ToString(ctx.Scope.Find(id.Name.ValueExpression?.ToString() ?? "")?.Value);
            return ctx.Scope.Cursors.TryGetValue(name, out var c) ? c : throw new TsqlError(16916, "A cursor with the name '" + name + "' does not exist.");
        }

        static object Compound(AssignmentKind k, Var v, object val)
        {
            if (k == AssignmentKind.Equals) return val;
            if (v.Value is DBNull || val is DBNull) return DBNull.Value;
            if (v.Type.IsString && k == AssignmentKind.AddEquals) return Convert.ToString(v.Value) + Convert.ToString(val);
            double a = Convert.ToDouble(v.Value), b = Convert.ToDouble(val);
            double r = k switch { AssignmentKind.AddEquals => a + b, AssignmentKind.SubtractEquals => a - b, AssignmentKind.MultiplyEquals => a * b, AssignmentKind.DivideEquals => a / b, _ => a };
            return v.Type.IsInteger ? (object)(long)r : r;
        }

        static string Format(string msg, List<object> args)
        {
            var sb = new StringBuilder(); int a = 0;
            for (int i = 0; i < msg.Length; i++)
            {
                if (msg[i] == '%' && i + 1 < msg.Length)
                {
                    int j = i + 1;
                    while (j < msg.Length && !char.IsLetter(msg[j])) j++;
                    if (j < msg.Length && "sdiuS".IndexOf(msg[j]) >= 0) { sb.Append(a < args.Count ? Convert.ToString(args[a++]) : ""); i = j; continue; }
                }
                sb.Append(msg[i]);
            }
            return sb.ToString();
        }

        internal object Eval(ScalarExpression e, Ctx ctx)
        {
            if (e == null) return DBNull.Value;
            return Scalar(ctx, "SELECT " + Tr(ctx).Translate(e));
        }

        bool Predicate(BooleanExpression p, Ctx ctx, TSqlStatement owner = null)
        {
            // the predicate's own range can leave out a leading EXISTS; the statement's keyword is just before it
            int first = owner != null ? FirstReal(owner.ScriptTokenStream, owner.FirstTokenIndex) + 1 : p.FirstTokenIndex;
            var v = Scalar(ctx, "SELECT CASE WHEN " + Tr(ctx).Translate(p, first, p.LastTokenIndex) + " THEN 1 ELSE 0 END");
            return Convert.ToInt64(v) == 1;
        }

        // ---------------- queries ----------------

        void Select(SelectStatement s, Ctx ctx)
        {
            var tr = Tr(ctx);
            var spec = Translator.FirstSpec(s.QueryExpression);
            var setVars = spec?.SelectElements.OfType<SelectSetVariable>().ToList() ?? new List<SelectSetVariable>();
            if (s.Into != null)
            {
                string target = tr.ObjectName(s.Into, out _);
                tr.Replace(s.Into.FirstTokenIndex - 1 >= 0 ? IntoStart(s) : s.Into.FirstTokenIndex, s.Into.LastTokenIndex, () => "");
                string q = tr.Translate(s);
                Exec(ctx, "CREATE TABLE " + target + " AS " + q);
                _originCache.Clear();
                bool temp = s.Into.BaseIdentifier.Value.StartsWith("#");
                string key = temp ? ctx.S.Temp(s.Into.BaseIdentifier.Value) : Translator.Unquote(target);
                if (temp) ctx.S.TempTables.Add(key); else _objects[key] = key;
                _tables[key] = new TableInfo { Name = key };
                return;
            }
            foreach (var sv in setVars) tr.Replace(sv, () => tr.EmitFragment(sv.Expression));
            string sql = tr.Translate(s);
            List<(string, SqlType)> stat = null;
            if (spec != null && !spec.SelectElements.OfType<SelectStarExpression>().Any())
            {
                stat = new List<(string, SqlType)>();
                foreach (var el in spec.SelectElements)
                {
                    if (el is SelectScalarExpression se)
                        stat.Add((se.ColumnName?.Value ?? (se.Expression is ColumnReferenceExpression cr ? cr.MultiPartIdentifier?.Identifiers.Last().Value : ""), tr.InferType(se.Expression)));
                    else stat.Add((null, null));
                }
            }
            var (names, rows, origin, affected) = Query(ctx, sql);
            ctx.S.RowCount = rows.Count;
            if (setVars.Count > 0)
            {
                if (rows.Count > 0)
                {
                    var last = rows[rows.Count - 1];
                    for (int i = 0; i < setVars.Count && i < last.Length; i++)
                    {
                        var v = ctx.Scope.Find(setVars[i].Variable.Name) ?? throw new TsqlError(137, "Must declare the scalar variable \"" + setVars[i].Variable.Name + "\".", 15);
                        v.Value = Store(Compound(setVars[i].AssignmentKind, v, last[i] ?? DBNull.Value), v.Type);
                    }
                }
                return;
            }
            if (ctx.S.FmtOnly) rows.Clear();
            var (cols, outRows) = Shape(names, rows, origin, stat);
            ctx.Sink.ResultSet(cols, outRows);
            ctx.Sink.Done(ctx.S.NoCount ? (long?)null : rows.Count, 0xC1);
        }

        static int IntoStart(SelectStatement s)
        {
            var toks = s.ScriptTokenStream;
            for (int i = s.Into.FirstTokenIndex - 1; i >= 0; i--)
                if (toks[i].TokenType == TSqlTokenType.Into) return i;
            return s.Into.FirstTokenIndex;
        }

        void Dml(TSqlStatement st, DataModificationSpecification spec, ushort curCmd, Ctx ctx)
        {
            var tr = Tr(ctx);
            string returning = null;
            var outCols = spec.OutputIntoClause?.SelectColumns ?? spec.OutputClause?.SelectColumns;
            if (outCols != null)
            {
                if (spec.OutputClause != null) tr.Replace(spec.OutputClause, () => "");
                if (spec.OutputIntoClause != null) tr.Replace(spec.OutputIntoClause, () => "");
            }
            if (spec is UpdateSpecification || spec is DeleteSpecification)
            {
                var top = (spec as UpdateSpecification)?.TopRowFilter ?? (spec as DeleteSpecification)?.TopRowFilter;
                if (top != null) tr.Replace(top, () => "");
            }
            string target = null;
            if (spec.Target is NamedTableReference nt) target = Translator.Unquote(tr.ObjectName(nt.SchemaObject, out _));
            var toks = st.ScriptTokenStream;
            int first = FirstReal(toks, spec.FirstTokenIndex);
            var cteWhere = CteTarget(tr, (DataModificationStatement)st, spec);
            if (spec is InsertSpecification ins)
            {
                int next = FirstReal(toks, first + 1);
                if (toks[next].TokenType != TSqlTokenType.Into) tr.Replace(first, first, () => "INSERT INTO");
                if (ins.InsertSource is ExecuteInsertSource) throw new TsqlError(50000, "INSERT ... EXEC is not run by the SQL Server stand-in.");
            }
            if (spec is DeleteSpecification del)
            {
                // DELETE TOP (n) FROM: the word after the removed TOP decides
                int next = FirstReal(toks, (del.TopRowFilter?.LastTokenIndex ?? first) + 1);
                if (toks[next].TokenType != TSqlTokenType.From) tr.Replace(first, first, () => "DELETE FROM");
                if (del.FromClause != null && cteWhere == null) AliasTarget(tr, del.Target, del.FromClause, del.WhereClause, null, ctx, true);
            }
            if (spec is UpdateSpecification upd && upd.FromClause != null && cteWhere == null)
                AliasTarget(tr, upd.Target, upd.FromClause, upd.WhereClause, upd.SetClauses, ctx, false);
            string sql = tr.Translate(st);
            if (cteWhere != null) sql += cteWhere();
            if (outCols != null) sql += " RETURNING " + string.Join(", ", outCols.Select(c => c is SelectStarExpression ? "*" : tr.EmitFragment(c)));
            var (names, rows, origin, affected) = Query(ctx, sql);
            ctx.S.RowCount = affected;
            if (spec is InsertSpecification && target != null && affected > 0 && _tables.TryGetValue(target, out var info) && info.Identity != null)
                ctx.S.LastIdentity = Scalar(ctx, "SELECT last_insert_rowid()");
            if (spec.OutputIntoClause != null) OutputInto(spec.OutputIntoClause, rows, ctx);
            else if (names.Count > 0)
            {
                var (cols, outRows) = Shape(names, rows, origin, null);
                ctx.Sink.ResultSet(cols, outRows);
            }
            ctx.Sink.Done(ctx.S.NoCount ? (long?)null : affected, curCmd);
            FireTriggers(ctx);
        }

        /// <summary>
        /// WITH c AS (SELECT [TOP n] ... FROM T WHERE ...) UPDATE/DELETE c ...: the rows of T that the CTE selects, by rowid.
        /// Returns null when the target is no such CTE, else what to append after the statement (a WHERE, when it had none).
        /// </summary>
        Func<string> CteTarget(Translator tr, DataModificationStatement st, DataModificationSpecification spec)
        {
            var ctes = st.WithCtesAndXmlNamespaces?.CommonTableExpressions;
            if (ctes == null || !(spec.Target is NamedTableReference nt) || nt.SchemaObject.SchemaIdentifier != null) return null;
            var cte = ctes.FirstOrDefault(c => c.ExpressionName.Value.Equals(nt.SchemaObject.BaseIdentifier.Value, StringComparison.OrdinalIgnoreCase));
            if (cte == null || !(cte.QueryExpression is QuerySpecification qs) || qs.FromClause?.TableReferences.Count != 1 || !(qs.FromClause.TableReferences[0] is NamedTableReference real)) return null;
            string name = cte.ExpressionName.Value;
            tr.Replace(st.WithCtesAndXmlNamespaces, () => "");
            tr.Replace(nt, () => tr.ObjectName(real.SchemaObject, out _) + " AS " + Translator.Quote(name));
            string Inner() => "rowid IN (" + tr.EmitSpecSelect(qs, () => Translator.Quote(real.Alias?.Value ?? real.SchemaObject.BaseIdentifier.Value) + ".rowid") + ")";
            var where = (spec as UpdateSpecification)?.WhereClause ?? (spec as DeleteSpecification)?.WhereClause;
            if (where != null) { tr.Replace(where, () => "WHERE " + Inner() + " AND (" + tr.EmitFragment(where.SearchCondition) + ")"); return () => ""; }
            return () => " WHERE " + Inner();
        }

        /// <summary>OUTPUT ... INTO @t / table: the returned rows are inserted there.</summary>
        void OutputInto(OutputIntoClause into, List<object[]> rows, Ctx ctx)
        {
            var tr = Tr(ctx);
            string target;
            if (into.IntoTable is VariableTableReference vt && ctx.Scope.TableVars.TryGetValue(vt.Variable.Name, out var tv)) target = "temp." + Translator.Quote(tv);
            else if (into.IntoTable is NamedTableReference nt) target = tr.ObjectName(nt.SchemaObject, out _);
            else throw new TsqlError(1087, "Must declare the table variable used in OUTPUT INTO.");
            string cols = into.IntoTableColumns.Count > 0 ? "(" + string.Join(", ", into.IntoTableColumns.Select(c => Translator.Quote(c.MultiPartIdentifier.Identifiers.Last().Value))) + ") " : "";
            foreach (var r in rows)
            {
                var names = new List<string>();
                for (int i = 0; i < r.Length; i++) { ctx.Scope.Vars["@__o" + i] = new Var { Value = r[i] ?? DBNull.Value }; names.Add("@__o" + i); }
                try { Exec(ctx, "INSERT INTO " + target + " " + cols + "VALUES (" + string.Join(", ", names) + ")"); }
                finally { foreach (var n in names) ctx.Scope.Vars.Remove(n); }
            }
        }

        static int FirstReal(IList<TSqlParserToken> toks, int i)
        {
            while (i < toks.Count && (toks[i].TokenType == TSqlTokenType.WhiteSpace || toks[i].TokenType == TSqlTokenType.SingleLineComment || toks[i].TokenType == TSqlTokenType.MultilineComment)) i++;
            return i;
        }

        /// <summary>
        /// UPDATE/DELETE whose target is a table named again (often by alias) in its FROM: SQLite names the target outside
        /// its FROM, so the target gets its own alias and is tied to the FROM's row by rowid.
        /// </summary>
        void AliasTarget(Translator tr, TableReference target, FromClause from, WhereClause where, IList<SetClause> setClauses, Ctx ctx, bool delete)
        {
            if (!(target is NamedTableReference nt) || from.TableReferences.Count != 1) return;
            string alias = nt.SchemaObject.BaseIdentifier.Value;
            string targetName = tr.ObjectName(nt.SchemaObject, out _);
            bool Matches(TableReference t) => t is NamedTableReference n &&
                (n.Alias != null ? nt.SchemaObject.SchemaIdentifier == null && n.Alias.Value.Equals(alias, StringComparison.OrdinalIgnoreCase)
                                 : tr.ObjectName(n.SchemaObject, out _).Equals(targetName, StringComparison.OrdinalIgnoreCase));
            // The target is the table of that name anywhere in the joins (FROM @list c JOIN T ON ... names it second).
            NamedTableReference Find(TableReference t) => Matches(t) ? (NamedTableReference)t
                : t is JoinTableReference j ? Find(j.FirstTableReference) ?? Find(j.SecondTableReference) : null;
            NamedTableReference real = Find(from.TableReferences[0]);
            if (real == null) return;
            if (real.Alias != null) alias = real.Alias.Value; else alias = real.SchemaObject.BaseIdentifier.Value;
            string self = Translator.Quote(alias + "_t");
            if (delete)
            {
                // DELETE a FROM T a JOIN B ... WHERE w  becomes  DELETE FROM T AS a_t WHERE rowid IN (SELECT a.rowid FROM T a JOIN B ... WHERE w)
                tr.Replace(nt.FirstTokenIndex, where != null ? where.LastTokenIndex : from.LastTokenIndex, () =>
                    tr.ObjectName(real.SchemaObject, out _) + " AS " + self + " WHERE rowid IN (SELECT " + Translator.Quote(alias) + ".rowid " + tr.EmitFragment(from) + (where != null ? " " + tr.EmitFragment(where) : "") + ")");
                return;
            }
            // UPDATE a SET c = e FROM T a JOIN B ... WHERE w  becomes
            // UPDATE T AS a_t SET c = x.c0 FROM (SELECT a.rowid AS rid, e AS c0 FROM T a JOIN B ... WHERE w) AS x WHERE a_t.rowid = x.rid
                        tr.Replace(nt.FirstTokenIndex, where != null ? where.LastTokenIndex : from.LastTokenIndex, () =>
            {
                var list = setClauses.OfType<AssignmentSetClause>().Where(c => c.Column != null).ToList();
                var sb = new System.Text.StringBuilder();
                sb.Append(tr.ObjectName(real.SchemaObject, out _) + " AS " + self + " SET ");
                sb.Append(string.Join(", ", list.Select((c, i) => Translator.Quote(c.Column.MultiPartIdentifier.Identifiers.Last().Value) + " = \"x__\".\"c" + i + "\"")));
                sb.Append(" FROM (SELECT " + Translator.Quote(alias) + ".rowid AS \"rid\"");
                for (int i = 0; i < list.Count; i++) sb.Append(", " + tr.EmitFragment(list[i].NewValue) + " AS \"c" + i + "\"");
                sb.Append(" " + tr.EmitFragment(from) + (where != null ? " " + tr.EmitFragment(where) : "") + ") AS \"x__\" WHERE " + self + ".rowid = \"x__\".\"rid\"");
                return sb.ToString();
            });
        }

        /// <summary>
        /// MERGE t USING s ON cond WHEN MATCHED THEN UPDATE/DELETE ... WHEN NOT MATCHED THEN INSERT ...:
        /// run as an UPDATE (or DELETE) of the matched rows, then an INSERT of the source rows that match none.
        /// </summary>
        void Merge(MergeStatement st, Ctx ctx)
        {
            var m = st.MergeSpecification;
            var tr = Tr(ctx);
            tr.Init(st);
            if (!(m.Target is NamedTableReference nt)) throw new TsqlError(50000, "MERGE target must be a table in the SQL Server stand-in.");
            string table = tr.ObjectName(nt.SchemaObject, out var exposed);
            string alias = Translator.Quote(m.TableAlias?.Value ?? nt.Alias?.Value ?? exposed);
            string source = tr.EmitFragment(m.TableReference);
            string on = tr.EmitFragment(m.SearchCondition);
            long total = 0;
            foreach (var clause in m.ActionClauses)
            {
                string extra = clause.SearchCondition != null ? " AND (" + tr.EmitFragment(clause.SearchCondition) + ")" : "";
                string sql;
                switch (clause.Condition)
                {
                    case MergeCondition.Matched when clause.Action is UpdateMergeAction u:
                        sql = "UPDATE " + table + " AS " + alias + " SET " + string.Join(", ", u.SetClauses.OfType<AssignmentSetClause>().Select(c =>
                            Translator.Quote(c.Column.MultiPartIdentifier.Identifiers.Last().Value) + " = " + tr.EmitFragment(c.NewValue))) +
                            " FROM " + source + " WHERE (" + on + ")" + extra;
                        break;
                    case MergeCondition.Matched when clause.Action is DeleteMergeAction:
                        sql = "DELETE FROM " + table + " AS " + alias + " WHERE EXISTS (SELECT 1 FROM " + source + " WHERE (" + on + ")" + extra + ")";
                        break;
                    case MergeCondition.NotMatched when clause.Action is InsertMergeAction ins:
                    case MergeCondition.NotMatchedByTarget when clause.Action is InsertMergeAction ins2:
                        {
                            var ia = (InsertMergeAction)clause.Action;
                            string cols = ia.Columns.Count > 0 ? " (" + string.Join(", ", ia.Columns.Select(c => Translator.Quote(c.MultiPartIdentifier.Identifiers.Last().Value))) + ")" : "";
                            string values = ia.Source is ValuesInsertSource vs && vs.RowValues.Count == 1
                                ? string.Join(", ", vs.RowValues[0].ColumnValues.Select(tr.EmitFragment)) : throw new TsqlError(50000, "MERGE INSERT needs one VALUES row in the SQL Server stand-in.");
                            sql = "INSERT INTO " + table + cols + " SELECT " + values + " FROM " + source + " WHERE NOT EXISTS (SELECT 1 FROM " + table + " AS " + alias + " WHERE " + on + ")" + extra;
                            break;
                        }
                    default:
                        throw new TsqlError(50000, "The SQL Server stand-in does not run MERGE ... " + clause.Condition + ".");
                }
                var (_, _, _, affected) = Query(ctx, sql);
                total += affected;
                if (clause.Action is InsertMergeAction && affected > 0 && _tables.TryGetValue(Translator.Unquote(table), out var info) && info.Identity != null)
                    ctx.S.LastIdentity = Scalar(ctx, "SELECT last_insert_rowid()");
            }
            ctx.S.RowCount = total;
            ctx.Sink.Done(ctx.S.NoCount ? (long?)null : total, 0xC3);
            FireTriggers(ctx);
        }

        // ---------------- triggers ----------------

        sealed class TriggerInfo { public string Name, Table; public bool Insert, Update, Delete; public StatementList Body; }
        readonly List<TriggerInfo> _triggers = new List<TriggerInfo>();
        int _triggerDepth;

        /// <summary>
        /// CREATE TRIGGER ... AFTER INSERT/UPDATE/DELETE: SQLite triggers copy the NEW and OLD rows into temp tables, and the
        /// T-SQL body runs after the statement with those tables as inserted and deleted.
        /// </summary>
        void CreateTrigger(TriggerStatementBody s, Ctx ctx)
        {
            if (!(s.TriggerObject?.Name is SchemaObjectName tn)) return;
            if (s.TriggerType == TriggerType.InsteadOf) throw new TsqlError(50000, "The SQL Server stand-in does not run INSTEAD OF triggers.");
            string table = ResolveName(tn.SchemaIdentifier?.Value, tn.BaseIdentifier.Value);
            string name = CreateName(s.Name);
            _triggers.RemoveAll(t => t.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
            var info = new TriggerInfo { Name = name, Table = table, Body = s.StatementList };
            foreach (var a in s.TriggerActions)
            {
                if (a.TriggerActionType == TriggerActionType.Insert) info.Insert = true;
                if (a.TriggerActionType == TriggerActionType.Update) info.Update = true;
                if (a.TriggerActionType == TriggerActionType.Delete) info.Delete = true;
            }
            _triggers.Add(info);
            _objects[name] = name;
            _definitions[name] = Text(s);
            var cols = new List<string>();
            ctx.Scope.Vars["@__t"] = new Var { Value = table };
            try { foreach (var r in Query(ctx, "SELECT name FROM pragma_table_info(@__t) ORDER BY cid").rows) cols.Add(Convert.ToString(r[0])); }
            finally { ctx.Scope.Vars.Remove("@__t"); }
            string ins = Translator.Quote("inserted#" + table), del = Translator.Quote("deleted#" + table), q = Translator.Quote(table);
            string list = string.Join(", ", cols.Select(Translator.Quote));
            Exec(ctx, "CREATE TEMP TABLE IF NOT EXISTS " + ins + " AS SELECT * FROM " + q + " WHERE 0");
            Exec(ctx, "CREATE TEMP TABLE IF NOT EXISTS " + del + " AS SELECT * FROM " + q + " WHERE 0");
            string New(string prefix) => string.Join(", ", cols.Select(c => prefix + "." + Translator.Quote(c)));
            Exec(ctx, "CREATE TEMP TRIGGER IF NOT EXISTS " + Translator.Quote("ti#" + table) + " AFTER INSERT ON main." + q + " BEGIN INSERT INTO " + ins + " (" + list + ") VALUES (" + New("NEW") + "); END");
            Exec(ctx, "CREATE TEMP TRIGGER IF NOT EXISTS " + Translator.Quote("tu#" + table) + " AFTER UPDATE ON main." + q + " BEGIN INSERT INTO " + ins + " (" + list + ") VALUES (" + New("NEW") + "); INSERT INTO " + del + " (" + list + ") VALUES (" + New("OLD") + "); END");
            Exec(ctx, "CREATE TEMP TRIGGER IF NOT EXISTS " + Translator.Quote("td#" + table) + " AFTER DELETE ON main." + q + " BEGIN INSERT INTO " + del + " (" + list + ") VALUES (" + New("OLD") + "); END");
        }

        readonly HashSet<string> _runningTriggers = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>After a statement: runs the triggers of every table whose rows it changed.</summary>
        void FireTriggers(Ctx ctx)
        {
            if (_triggers.Count == 0) return;
            foreach (var table in _triggers.Select(t => t.Table).Distinct(StringComparer.OrdinalIgnoreCase).ToList()) FireTriggers(table, ctx);
        }

        void FireTriggers(string table, Ctx ctx)
        {
            // a trigger's own changes do not start it again (RECURSIVE_TRIGGERS is off)
            var list = _triggers.Where(t => t.Table.Equals(table, StringComparison.OrdinalIgnoreCase) && !_runningTriggers.Contains(t.Name)).ToList();
            string ins = "inserted#" + table, del = "deleted#" + table;
            long nIns = Convert.ToInt64(Scalar(ctx, "SELECT count(*) FROM temp." + Translator.Quote(ins)));
            long nDel = Convert.ToInt64(Scalar(ctx, "SELECT count(*) FROM temp." + Translator.Quote(del)));
            if (nIns == 0 && nDel == 0) return;
            // the rows of this statement move to tables of their own, so that the bodies' own statements capture afresh
            string tag = "#" + (++_triggerDepth);
            try
            {
                if (_triggerDepth > 32) throw new TsqlError(217, "Maximum stored procedure, function, trigger, or view nesting level exceeded (limit 32).");
                Exec(ctx, "CREATE TEMP TABLE " + Translator.Quote(ins + tag) + " AS SELECT * FROM temp." + Translator.Quote(ins));
                Exec(ctx, "CREATE TEMP TABLE " + Translator.Quote(del + tag) + " AS SELECT * FROM temp." + Translator.Quote(del));
                Exec(ctx, "DELETE FROM temp." + Translator.Quote(ins));
                Exec(ctx, "DELETE FROM temp." + Translator.Quote(del));
                bool isUpdate = nIns > 0 && nDel > 0, isInsert = nIns > 0 && nDel == 0, isDelete = nDel > 0 && nIns == 0;
                foreach (var t in list.Where(t => (isUpdate && t.Update) || (isInsert && t.Insert) || (isDelete && t.Delete)))
                {
                    var scope = new Scope();
                    scope.TableVars["inserted"] = ins + tag; scope.TableVars["deleted"] = del + tag;
                    var inner = new Ctx { S = ctx.S, Scope = scope, Sink = ctx.Sink, ProcName = t.Name, TryDepth = ctx.TryDepth };
                    bool wasInProc = ctx.Sink.InProc, noCount = ctx.S.NoCount;
                    long rowCount = ctx.S.RowCount;
                    object identity = ctx.S.LastIdentity; // SCOPE_IDENTITY() does not see a trigger's inserts
                    ctx.Sink.InProc = true;
                    _runningTriggers.Add(t.Name);
                    try { Run(t.Body.Statements, inner); }
                    finally { _runningTriggers.Remove(t.Name); ctx.Sink.InProc = wasInProc; ctx.S.NoCount = noCount; ctx.S.RowCount = rowCount; ctx.S.LastIdentity = identity; }
                }
            }
            finally
            {
                try { Raw("DROP TABLE IF EXISTS temp." + Translator.Quote(ins + tag)); Raw("DROP TABLE IF EXISTS temp." + Translator.Quote(del + tag)); } catch (Microsoft.Data.Sqlite.SqliteException) { }
                _triggerDepth--;
            }
        }

        // ---------------- EXEC ----------------

        void Execute(ExecuteStatement s, Ctx ctx)
        {
            var spec = s.ExecuteSpecification;
            if (spec.ExecutableEntity is ExecutableStringList sl)
            {
                string sql = string.Concat(sl.Strings.Select(x => Convert.ToString(Eval(x, ctx))));
                var inner = new Ctx { S = ctx.S, Scope = new Scope(), Sink = ctx.Sink };
                RunSql(sql, inner);
                return;
            }
            if (!(spec.ExecutableEntity is ExecutableProcedureReference pr)) throw new TsqlError(50000, "Unsupported EXEC form.");
            var pname = pr.ProcedureReference?.ProcedureReference?.Name;
            string name = pname != null ? (pname.SchemaIdentifier != null ? pname.SchemaIdentifier.Value + "." : "") + pname.BaseIdentifier.Value
                : Convert.ToString(ctx.Scope.Find(pr.ProcedureReference.ProcedureVariable.Name)?.Value);
            var args = new List<Arg>();
            foreach (var p in pr.Parameters)
            {
                var a = new Arg { Name = p.Variable?.Name, Output = p.IsOutput };
                a.Value = p.ParameterValue is ColumnReferenceExpression cr && cr.ColumnType == Microsoft.SqlServer.TransactSql.ScriptDom.ColumnType.Regular && cr.MultiPartIdentifier?.Count == 1
                    ? cr.MultiPartIdentifier.Identifiers[0].Value   // EXEC p abc: a bare word is a string
                    : p.ParameterValue is DefaultLiteral ? null : Eval(p.ParameterValue, ctx);
                if (p.IsOutput && p.ParameterValue is VariableReference vr)
                {
                    var target = ctx.Scope.Find(vr.Name);
                    a.WriteBack = v => { if (target != null) target.Value = Store(v, target.Type); };
                }
                args.Add(a);
            }
            string bare = name.Split('.').Last();
            if (bare.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
            {
                var rpc = args.Skip(2).Select(a => new RpcParam { Name = a.Name, Output = a.Output, Value = a.Value, Type = SqlType.Of(SqlKind.NVarChar) }).ToList();
                var inner = new Ctx { S = ctx.S, Scope = new Scope(), Sink = ctx.Sink };
                Dynamic(inner, Convert.ToString(args.ElementAtOrDefault(0)?.Value), Convert.ToString(args.ElementAtOrDefault(1)?.Value), rpc);
                for (int i = 0; i < rpc.Count; i++) if (rpc[i].Output) args[i + 2].WriteBack?.Invoke(SqlType.ToStorage(rpc[i].Value));
                return;
            }
            int status = CallProcedure(ctx, name, args);
            foreach (var a in args) if (a.Output) a.WriteBack?.Invoke(a.Value);
            if (spec.Variable != null) { var v = ctx.Scope.Find(spec.Variable.Name); if (v != null) v.Value = (long)status; }
        }

        int CallProcedure(Ctx ctx, string name, List<Arg> args)
        {
            string bare = name.Split('.').Last().Trim('[', ']');
            switch (bare.ToLowerInvariant())
            {
                case "sp_tablecollations_100":
                case "sp_tablecollations_90":
                    TableCollations(ctx, Convert.ToString(args.FirstOrDefault()?.Value));
                    return 0;
                case "sp_set_session_context":
                    if (args.Count > 0) ctx.S.Context[Convert.ToString(args[0].Value)] = args.Count > 1 ? args[1].Value ?? DBNull.Value : DBNull.Value;
                    return 0;
                case "sp_rename":
                    {
                        var from = Convert.ToString(args.ElementAtOrDefault(0)?.Value).Split('.').Select(x => Translator.Unquote(x.Trim())).ToArray();
                        string to = Convert.ToString(args.ElementAtOrDefault(1)?.Value);
                        string kind = Convert.ToString(args.ElementAtOrDefault(2)?.Value);
                        if (string.Equals(kind, "COLUMN", StringComparison.OrdinalIgnoreCase) && from.Length >= 2)
                        {
                            string table = ResolveName(from.Length > 2 ? from[from.Length - 3] : null, from[from.Length - 2]);
                            Exec(ctx, "ALTER TABLE " + Translator.Quote(table) + " RENAME COLUMN " + Translator.Quote(from.Last()) + " TO " + Translator.Quote(to));
                            if (_tables.TryGetValue(table, out var ti) && ti.Cols.Remove(from.Last(), out var ty)) ti.Cols[to] = ty;
                        }
                        else if (string.IsNullOrEmpty(kind) || kind.Equals("OBJECT", StringComparison.OrdinalIgnoreCase))
                        {
                            string table = ResolveName(from.Length > 1 ? from[from.Length - 2] : null, from.Last());
                            string target = table.Substring(0, table.IndexOf('.') + 1) + to;
                            Exec(ctx, "ALTER TABLE " + Translator.Quote(table) + " RENAME TO " + Translator.Quote(target));
                            _objects.Remove(table); _objects[target] = target;
                            if (_tables.Remove(table, out var ti)) { ti.Name = target; _tables[target] = ti; }
                        }
                        return 0;
                    }
                case "sp_addumpdevice":
                case "sp_dropdevice":
                    {
                        string Named(string n) => Convert.ToString(args.FirstOrDefault(a => a.Name != null && Norm(a.Name).Equals(n, StringComparison.OrdinalIgnoreCase))?.Value);
                        ctx.Scope.Vars["@__n"] = new Var { Value = Named("@logicalname") };
                        ctx.Scope.Vars["@__p"] = new Var { Value = Named("@physicalname") };
                        Exec(ctx, bare.ToLowerInvariant() == "sp_dropdevice" ? "DELETE FROM \"sys._backup_devices\" WHERE name = @__n"
                            : "INSERT INTO \"sys._backup_devices\" (name, physical_name, type) VALUES (@__n, @__p, 2)");
                        ctx.Scope.Vars.Remove("@__n"); ctx.Scope.Vars.Remove("@__p");
                        return 0;
                    }
                case "sp_getapplock": case "sp_releaseapplock": case "sp_setapprole": case "sp_recompile": case "sp_updatestats":
                    return 0;
            }
            var parts = name.Split('.').Select(p => Translator.Unquote(p.Trim())).ToArray();
            string key = ResolveName(parts.Length >= 2 ? parts[parts.Length - 2] : null, parts[parts.Length - 1]);
            if (!_procs.TryGetValue(key, out var proc)) throw new TsqlError(2812, "Could not find stored procedure '" + name + "'.");
            var scope = new Scope();
            var used = new bool[args.Count];
            int pos = 0;
            var bound = new List<(FuncParam p, int arg)>();
            foreach (var p in proc.Parameters)
            {
                var v = new Var { Type = p.Type };
                int ai = args.FindIndex(a => a.Name != null && Norm(a.Name).Equals(p.Name, StringComparison.OrdinalIgnoreCase));
                if (ai < 0) { while (pos < args.Count && args[pos].Name != null) pos++; if (pos < args.Count) ai = pos++; }
                if ((ai >= 0 && args[ai].Value is TableValue) || (p.TypeName != null && _tableTypes.ContainsKey(ResolveName(p.TypeName.SchemaIdentifier?.Value, p.TypeName.BaseIdentifier.Value))))
                {
                    var tv = ai >= 0 && args[ai].Value is TableValue given ? given : new TableValue { TypeName = p.TypeName.SchemaIdentifier?.Value + "." + p.TypeName.BaseIdentifier.Value };
                    TableParameter(new Ctx { S = ctx.S, Scope = scope, Sink = ctx.Sink }, p.Name, tv);
                    continue;
                }
                if (ai >= 0 && args[ai].Value != null) v.Value = Store(args[ai].Value, p.Type);
                else if (p.Default != null) v.Value = Store(Eval(p.Default, ctx), p.Type);
                else if (ai < 0 && !p.Output) throw new TsqlError(201, "Procedure or function '" + proc.Name + "' expects parameter '" + p.Name + "', which was not supplied.");
                scope.Vars[p.Name] = v;
                if (ai >= 0) bound.Add((p, ai));
            }
            var inner = new Ctx { S = ctx.S, Scope = scope, Sink = ctx.Sink, ProcName = proc.Name, TryDepth = ctx.TryDepth };
            bool wasInProc = ctx.Sink.InProc, noCount = ctx.S.NoCount;
            int temps = ctx.S.TempTables.Count;
            ctx.Sink.InProc = true;
            try { Run(proc.Body.Statements, inner); }
            catch (TsqlError e) { e.Procedure ??= proc.Name.Substring(proc.Name.IndexOf('.') + 1); throw; }
            finally { ctx.Sink.InProc = wasInProc; ctx.S.NoCount = noCount; DropTableVars(scope); DropTemps(ctx.S, temps); }
            foreach (var (p, ai) in bound) if (args[ai].Output) args[ai].Value = scope.Vars[p.Name].Value;
            return inner.ReturnValue == null || inner.ReturnValue is DBNull ? 0 : Convert.ToInt32(inner.ReturnValue);
        }

        /// <summary>sp_tablecollations_100 'table': one row per column (colid, name, tds_collation, collation_name), as a bulk copy reads it.</summary>
        void TableCollations(Ctx ctx, string table)
        {
            var parts = table.Split('.').Select(p => Translator.Unquote(p.Trim())).Where(p => p.Length > 0).ToArray();
            string bare = parts.Last();
            string key = bare.StartsWith("#") ? ctx.S.Temp(bare) : ResolveName(parts.Length > 1 ? parts[parts.Length - 2] : null, bare);
            _tables.TryGetValue(key, out var info);
            var rows = new List<object[]>();
            ctx.Scope.Vars["@__t"] = new Var { Value = key };
            var (_, cols, _, _) = Query(ctx, "SELECT cid, name FROM pragma_table_info(@__t) ORDER BY cid");
            ctx.Scope.Vars.Remove("@__t");
            foreach (var c in cols)
            {
                string name = Convert.ToString(c[1]);
                bool text = info == null || !info.Cols.TryGetValue(name, out var t) || t.IsString;
                rows.Add(new object[] { Convert.ToInt32(c[0]) + 1, name, text ? TdsWriter.Collation : null, text ? "SQL_Latin1_General_CP1_CI_AS" : null });
            }
            var meta = new List<Column>
            {
                new Column { Name = "colid", Type = SqlType.Of(SqlKind.Int) },
                new Column { Name = "name", Type = SqlType.Of(SqlKind.NVarChar) },
                new Column { Name = "tds_collation", Type = SqlType.Of(SqlKind.Binary) },
                new Column { Name = "collation_name", Type = SqlType.Of(SqlKind.NVarChar) },
            };
            ctx.Sink.ResultSet(meta, rows);
            ctx.Sink.Done(rows.Count, 0xC1);
        }

        // ---------------- DDL ----------------

        string CreateName(SchemaObjectName n)
        {
            string schema = n.SchemaIdentifier?.Value ?? "dbo";
            schema = Schemas.FirstOrDefault(x => x.Equals(schema, StringComparison.OrdinalIgnoreCase)) ?? schema;
            return schema + "." + n.BaseIdentifier.Value;
        }

        void CreateTable(CreateTableStatement s, Ctx ctx)
        {
            string bare = s.SchemaObjectName.BaseIdentifier.Value;
            if (bare.StartsWith("#"))
            {
                string temp = ctx.S.Temp(bare);
                CreateTableFrom(s.Definition, "temp." + Translator.Quote(temp), temp, ctx);
                ctx.S.TempTables.Add(temp);
                return;
            }
            string key = CreateName(s.SchemaObjectName);
            _objects[key] = key;
            CreateTableFrom(s.Definition, Translator.Quote(key), key, ctx);
        }

        void CreateTableFrom(TableDefinition def, string sqliteName, string key, Ctx ctx)
        {
            var info = new TableInfo { Name = key };
            var pk = new List<string>();
            var uniques = new List<List<string>>();
            foreach (var c in def.TableConstraints.OfType<UniqueConstraintDefinition>())
            {
                var cols = c.Columns.Select(x => x.Column.MultiPartIdentifier.Identifiers.Last().Value).ToList();
                if (c.IsPrimaryKey) pk = cols; else uniques.Add(cols);
            }
            foreach (var col in def.ColumnDefinitions)
            {
                foreach (var c in col.Constraints.OfType<UniqueConstraintDefinition>())
                    if (c.IsPrimaryKey) pk = new List<string> { col.ColumnIdentifier.Value }; else uniques.Add(new List<string> { col.ColumnIdentifier.Value });
                if (col.IdentityOptions != null) info.Identity = col.ColumnIdentifier.Value;
            }
            var tr = Tr(ctx);
            var defs = new List<string>();
            string seedSql = null;
            foreach (var col in def.ColumnDefinitions)
            {
                string name = col.ColumnIdentifier.Value;
                if (col.ComputedColumnExpression != null)
                {
                    var ct = Tr(ctx);
                    info.Cols[name] = ct.InferType(col.ComputedColumnExpression) ?? SqlType.Of(SqlKind.NVarChar);
                    info.Order.Add(name);
                    defs.Add(Translator.Quote(name) + " AS (" + ct.Translate(col.ComputedColumnExpression) + ")");
                    continue;
                }
                var type = SqlType.Parse(Translator.TypeText(col.DataType));
                info.Cols[name] = name.Equals(info.Identity, StringComparison.OrdinalIgnoreCase) ? type.AsIdentity() : type;
                info.Order.Add(name);
                bool identity = name.Equals(info.Identity, StringComparison.OrdinalIgnoreCase);
                var sb = new StringBuilder(Translator.Quote(name) + " " + (identity ? "INTEGER" : type.SqliteAffinity));
                if (identity)
                {
                    sb.Append(" PRIMARY KEY AUTOINCREMENT");
                    if (col.IdentityOptions.IdentitySeed != null)
                    {
                        long seed = Convert.ToInt64(Eval(col.IdentityOptions.IdentitySeed, ctx));
                        if (seed != 1) seedSql = "INSERT INTO sqlite_sequence(name, seq) VALUES(" + Translator.Literal(key) + ", " + (seed - 1) + ")";
                    }
                }
                else
                {
                    if (pk.Count == 1 && info.Identity == null && pk[0].Equals(name, StringComparison.OrdinalIgnoreCase)) sb.Append(" PRIMARY KEY");
                    if (col.Constraints.OfType<NullableConstraintDefinition>().Any(n => !n.Nullable)) sb.Append(" NOT NULL");
                    if (col.DefaultConstraint != null) sb.Append(" DEFAULT (" + Tr(ctx).Translate(col.DefaultConstraint.Expression) + ")");
                    if (type.SqliteAffinity == "TEXT") sb.Append(" COLLATE NOCASE");
                }
                defs.Add(sb.ToString());
            }
            if (pk.Count > 1 || (pk.Count == 1 && info.Identity != null && !pk[0].Equals(info.Identity, StringComparison.OrdinalIgnoreCase)))
                defs.Add((info.Identity != null ? "UNIQUE(" : "PRIMARY KEY(") + string.Join(", ", pk.Select(Translator.Quote)) + ")");
            foreach (var u in uniques) defs.Add("UNIQUE(" + string.Join(", ", u.Select(Translator.Quote)) + ")");
            Exec(ctx, "CREATE TABLE " + sqliteName + " (" + string.Join(", ", defs) + ")");
            if (seedSql != null) Exec(ctx, seedSql);
            _tables[key] = info;
        }

        void AlterAdd(AlterTableAddTableElementStatement s, Ctx ctx)
        {
            string key = ResolveName(s.SchemaObjectName.SchemaIdentifier?.Value, s.SchemaObjectName.BaseIdentifier.Value);
            _tables.TryGetValue(key, out var info);
            foreach (var col in s.Definition.ColumnDefinitions)
            {
                var type = SqlType.Parse(Translator.TypeText(col.DataType));
                if (info != null && info.Cols.TryAdd(col.ColumnIdentifier.Value, type)) info.Order.Add(col.ColumnIdentifier.Value);
                string sql = "ALTER TABLE " + Translator.Quote(key) + " ADD COLUMN " + Translator.Quote(col.ColumnIdentifier.Value) + " " + type.SqliteAffinity;
                if (col.DefaultConstraint != null) sql += " DEFAULT (" + Tr(ctx).Translate(col.DefaultConstraint.Expression) + ")";
                if (type.SqliteAffinity == "TEXT") sql += " COLLATE NOCASE";
                Exec(ctx, sql);
            }
        }

        void CreateView(ViewStatementBody s, Ctx ctx)
        {
            string key = CreateName(s.SchemaObjectName);
            if (!(s is CreateViewStatement) || _objects.ContainsKey(key)) Exec(ctx, "DROP VIEW IF EXISTS " + Translator.Quote(key));
            string cols = s.Columns.Count > 0 ? " (" + string.Join(", ", s.Columns.Select(c => Translator.Quote(c.Value))) + ")" : "";
            Exec(ctx, "CREATE VIEW " + Translator.Quote(key) + cols + " AS " + Tr(ctx).Translate(s.SelectStatement));
            _objects[key] = key;
            _definitions[key] = Text(s);
        }

        static string Text(TSqlFragment f)
        {
            var sb = new StringBuilder();
            for (int i = f.FirstTokenIndex; i <= f.LastTokenIndex; i++) sb.Append(f.ScriptTokenStream[i].Text);
            return sb.ToString();
        }

        static List<FuncParam> Params(IList<ProcedureParameter> ps) => ps.Select(p => new FuncParam
        {
            Name = p.VariableName.Value,
            Type = SqlType.Parse(Translator.TypeText(p.DataType)),
            Default = p.Value,
            Output = p.Modifier == ParameterModifier.Output,
            TypeName = p.DataType?.Name,
        }).ToList();

        void CreateProcedure(ProcedureStatementBody s)
        {
            string key = CreateName(s.ProcedureReference.Name);
            _procs[key] = new ProcInfo { Name = key, Parameters = Params(s.Parameters), Body = s.StatementList ?? new StatementList() };
            Routine(key, "P", _procs[key].Parameters);
            _objects[key] = key;
            _definitions[key] = Text(s);
        }

        bool TempExists(string name)
        {
            using var c = _db.CreateCommand();
            c.CommandText = "SELECT count(*) FROM sqlite_temp_master WHERE name = @n";
            c.Parameters.AddWithValue("@n", name);
            return Convert.ToInt64(c.ExecuteScalar()) > 0;
        }

        /// <summary>Lists a procedure or function in sys.objects / sys.parameters.</summary>
        void Routine(string key, string type, List<FuncParam> ps)
        {
            long id = Convert.ToInt64(ObjectId(key) is DBNull ? (key.ToLowerInvariant().GetHashCode() & 0x7FFFFFFF) : ObjectId(key));
            var c = new Ctx { S = new Session(0), Scope = new Scope() };
            c.Scope.Vars["@n"] = new Var { Value = key }; c.Scope.Vars["@id"] = new Var { Value = id }; c.Scope.Vars["@t"] = new Var { Value = type };
            Exec(c, "DELETE FROM \"sys._routines\" WHERE name = @n; ");
            Exec(c, "DELETE FROM \"sys._params\" WHERE object_id = @id");
            Exec(c, "INSERT INTO \"sys._routines\" (name, object_id, type) VALUES (@n, @id, @t)");
            for (int i = 0; i < ps.Count; i++)
            {
                c.Scope.Vars["@p"] = new Var { Value = ps[i].Name }; c.Scope.Vars["@i"] = new Var { Value = (long)(i + 1) };
                Exec(c, "INSERT INTO \"sys._params\" (object_id, name, parameter_id) VALUES (@id, @p, @i)");
            }
        }

        void CreateFunction(FunctionStatementBody s)
        {
            string key = CreateName(s.Name);
            var f = new FunctionInfo { Name = key, Parameters = Params(s.Parameters), Body = s.StatementList };
            Routine(key, s.ReturnType is ScalarFunctionReturnType ? "FN" : "IF", f.Parameters);
            if (s.ReturnType is ScalarFunctionReturnType sr) f.ReturnType = SqlType.Parse(Translator.TypeText(sr.DataType));
            else if (s.ReturnType is SelectFunctionReturnType sel) f.InlineSelect = sel.SelectStatement;
            else if (s.ReturnType is TableValuedFunctionReturnType tvr) f.ReturnTable = tvr.DeclareTableVariableBody;
            _functions[key] = f;
            _objects[key] = key;
            _definitions[key] = Text(s);
            if (f.ReturnType != null)
                _db.CreateFunction(key, (object[] args) => CallFunction(f, args), false);
        }

        object CallFunction(FunctionInfo f, object[] args)
        {
            var outer = _currentCtx;
            var scope = new Scope();
            for (int i = 0; i < f.Parameters.Count; i++)
                scope.Vars[f.Parameters[i].Name] = new Var { Type = f.Parameters[i].Type, Value = Store(i < args.Length ? args[i] ?? DBNull.Value : DBNull.Value, f.Parameters[i].Type) };
            var ctx = new Ctx { S = outer?.S ?? new Session(0), Scope = scope, Sink = outer?.Sink ?? new Sink(new TdsWriter()), ProcName = f.Name };
            Run(f.Body.Statements, ctx);
            var v = Store(ctx.ReturnValue ?? DBNull.Value, f.ReturnType);
            return v is DBNull ? null : v;
        }

        int _tvfCount;

        /// <summary>
        /// A multi-statement table function in a FROM: it runs with the arguments' values and fills its table; the query reads
        /// that table, which goes when the calling batch ends.
        /// </summary>
        internal string RunTableFunction(FunctionInfo f, List<string> args, Session session, Scope callerScope)
        {
            var caller = new Ctx { S = session, Scope = callerScope ?? new Scope(), Sink = new Sink(new TdsWriter()) };
            var values = args.Select(a => Scalar(caller, "SELECT " + a)).ToList();
            var scope = new Scope();
            for (int i = 0; i < f.Parameters.Count; i++)
                scope.Vars[f.Parameters[i].Name] = new Var { Type = f.Parameters[i].Type, Value = Store(i < values.Count ? values[i] : DBNull.Value, f.Parameters[i].Type) };
            string table = "tvf#" + session.Id + "_" + (++_tvfCount);
            var ctx = new Ctx { S = session, Scope = scope, Sink = caller.Sink, ProcName = f.Name };
            CreateTableFrom(f.ReturnTable.Definition, "temp." + Translator.Quote(table), table, ctx);
            scope.TableVars[f.ReturnTable.VariableName.Value] = table;
            try { Run(f.Body.Statements, ctx); }
            finally
            {
                scope.TableVars.Remove(f.ReturnTable.VariableName.Value);
                DropTableVars(scope);
                caller.Scope.TableVars["#" + table] = table; // dropped with the caller's table variables
            }
            return "temp." + Translator.Quote(table);
        }

        void Drop(DropObjectsStatement s, Ctx ctx)
        {
            foreach (var o in s.Objects)
            {
                string bare = o.BaseIdentifier.Value;
                string key = bare.StartsWith("#") ? ctx.S.Temp(bare) : ResolveName(o.SchemaIdentifier?.Value, bare);
                bool exists = bare.StartsWith("#") || _objects.ContainsKey(key);
                if (!exists)
                {
                    if (s.IsIfExists) continue;
                    throw new TsqlError(3701, "Cannot drop the object '" + key + "', because it does not exist or you do not have permission.");
                }
                switch (s)
                {
                    case DropTableStatement _:
                        if (bare.StartsWith("#") && !TempExists(key)) { if (s.IsIfExists) continue; throw new TsqlError(3701, "Cannot drop the table '" + bare + "', because it does not exist or you do not have permission."); }
                        Exec(ctx, "DROP TABLE IF EXISTS " + (bare.StartsWith("#") ? "temp." : "") + Translator.Quote(key)); _tables.Remove(key); ctx.S.TempTables.Remove(key); break;
                    case DropViewStatement _: Exec(ctx, "DROP VIEW IF EXISTS " + Translator.Quote(key)); break;
                    case DropProcedureStatement _: _procs.Remove(key); break;
                    case DropFunctionStatement _: _functions.Remove(key); break;
                    case DropTriggerStatement _: _triggers.RemoveAll(t => t.Name.Equals(key, StringComparison.OrdinalIgnoreCase)); break;
                }
                _objects.Remove(key); _definitions.Remove(key);
            }
        }
    }
}
