// Stand-in for Microsoft SQL Server: T-SQL built-in functions registered as SQLite functions.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    sealed partial class Engine
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        void Fn(string name, Func<object[], object> f, bool deterministic = false) => _db.CreateFunction<object>(name, args => Null(f(args.Select(a => a is DBNull ? null : a).ToArray())), deterministic);
        static object Null(object v) => v is DBNull ? null : v;

        void RegisterFunctions()
        {
            Fn("getdate", a => Fmt(Grid(DateTime.Now)));
            Fn("sysdatetime", a => Fmt(Grid(DateTime.Now)));
            Fn("getutcdate", a => Fmt(Grid(DateTime.UtcNow)));
            Fn("sysutcdatetime", a => Fmt(DateTime.UtcNow));
            Fn("sysdatetimeoffset", a => Fmt(DateTime.Now));
            Fn("newid", a => Guid.NewGuid().ToString("D").ToUpperInvariant());
            Fn("tsql_len", a => a[0] == null ? null : (object)(long)S(a[0]).TrimEnd(' ').Length);
            Fn("tsql_datalength", a => a[0] == null ? null : a[0] is byte[] b ? b.Length : a[0] is long ? 4L : (object)(long)(S(a[0]).Length * 2));
            Fn("tsql_left", a => a[0] == null || a[1] == null ? null : Left(S(a[0]), (int)L(a[1])));
            Fn("tsql_right", a => { if (a[0] == null || a[1] == null) return null; var s = S(a[0]); int n = (int)Math.Min(L(a[1]), s.Length); return s.Substring(s.Length - Math.Max(0, n)); });
            Fn("tsql_charindex", a =>
            {
                if (a[0] == null || a[1] == null) return null;
                int start = a.Length > 2 && a[2] != null ? Math.Max(1, (int)L(a[2])) : 1;
                string s = S(a[1]);
                if (start > s.Length) return 0L;
                return (long)(s.IndexOf(S(a[0]), start - 1, StringComparison.OrdinalIgnoreCase) + 1);
            });
            Fn("tsql_patindex", a =>
            {
                if (a[0] == null || a[1] == null) return null;
                string re = Regex.Escape(S(a[0])).Replace("%", ".*").Replace("_", ".").Replace("\\[", "[").Replace("]", "]");
                var m = Regex.Match(S(a[1]), "^" + re.TrimStart('.', '*'), RegexOptions.IgnoreCase);
                var m2 = Regex.Match(S(a[1]), re.StartsWith(".*") ? re.Substring(2).TrimEnd('*').TrimEnd('.') : "^" + re, RegexOptions.IgnoreCase);
                return m2.Success ? (long)(m2.Index + 1) : 0L;
            });
            Fn("tsql_floor", a => a[0] == null ? null : a[0] is long ? a[0] : (object)Math.Floor(D(a[0])));
            Fn("tsql_ceiling", a => a[0] == null ? null : a[0] is long ? a[0] : (object)Math.Ceiling(D(a[0])));
            Fn("tsql_round", a =>
            {
                if (a[0] == null) return null;
                int n = a.Length > 1 && a[1] != null ? (int)L(a[1]) : 0;
                bool trunc = a.Length > 2 && a[2] != null && L(a[2]) != 0;
                decimal v = Convert.ToDecimal(D(a[0]));
                decimal f = (decimal)Math.Pow(10, n);
                decimal r = trunc ? Math.Truncate(v * f) / f : Math.Round(v * f, MidpointRounding.AwayFromZero) / f;
                return a[0] is long ? (object)(long)r : (double)r;
            });
            Fn("tsql_power", a => a[0] == null || a[1] == null ? null : (object)Math.Pow(D(a[0]), D(a[1])));
            Fn("tsql_sqrt", a => a[0] == null ? null : (object)Math.Sqrt(D(a[0])));
            Fn("tsql_log", a => a[0] == null ? null : (object)(a.Length > 1 && a[1] != null ? Math.Log(D(a[0]), D(a[1])) : Math.Log(D(a[0]))));
            Fn("tsql_rand", a => Random.Shared.NextDouble());
            Fn("tsql_replicate", a => a[0] == null || a[1] == null ? null : string.Concat(Enumerable.Repeat(S(a[0]), (int)Math.Max(0, L(a[1])))));
            Fn("tsql_space", a => a[0] == null ? null : new string(' ', (int)Math.Max(0, L(a[0]))));
            Fn("tsql_reverse", a => a[0] == null ? null : new string(S(a[0]).Reverse().ToArray()));
            Fn("tsql_stuff", a =>
            {
                if (a[0] == null) return null;
                string s = S(a[0]); int start = (int)L(a[1]) - 1, len = (int)L(a[2]);
                if (start < 0 || start > s.Length) return null;
                return s.Substring(0, start) + S(a[3]) + s.Substring(Math.Min(s.Length, start + len));
            });
            Fn("tsql_str", a =>
            {
                if (a[0] == null) return null;
                int len = a.Length > 1 && a[1] != null ? (int)L(a[1]) : 10, dec = a.Length > 2 && a[2] != null ? (int)L(a[2]) : 0;
                string s = Math.Round(D(a[0]), dec, MidpointRounding.AwayFromZero).ToString("F" + dec, Inv);
                return s.Length > len ? new string('*', len) : s.PadLeft(len);
            });
            Fn("tsql_concat", a => string.Concat(a.Select(x => x == null ? "" : ToText(x))));
            Fn("tsql_format", a =>
            {
                if (a[0] == null) return null;
                var culture = a.Length > 2 && a[2] != null ? CultureInfo.GetCultureInfo(S(a[2])) : CultureInfo.CurrentCulture;
                string fmt = S(a[1]);
                if (a[0] is string s && SqlType.TryParseDate(s, out var dt)) return dt.ToString(fmt, culture);
                if (a[0] is long l) return l.ToString(fmt, culture);
                return D(a[0]).ToString(fmt, culture);
            });
            Fn("tsql_isnumeric", a => a[0] != null && (a[0] is long || a[0] is double || double.TryParse(S(a[0]), NumberStyles.Float, Inv, out _)) ? 1L : 0L);
            Fn("tsql_isdate", a => a[0] is string s && SqlType.TryParseDate(s, out _) ? 1L : 0L);
            Fn("year", a => Dt(a[0])?.Year);
            Fn("month", a => Dt(a[0])?.Month);
            Fn("day", a => Dt(a[0])?.Day);
            Fn("eomonth", a => { var d = Dt(a[0]); if (d == null) return null; var m = d.Value.AddMonths(a.Length > 1 && a[1] != null ? (int)L(a[1]) : 0); return Fmt(new DateTime(m.Year, m.Month, DateTime.DaysInMonth(m.Year, m.Month))); });
            Fn("datefromparts", a => a.Any(x => x == null) ? null : Fmt(new DateTime((int)L(a[0]), (int)L(a[1]), (int)L(a[2]))));
            Fn("dateadd", a =>
            {
                var d = Dt(a[2]); if (d == null || a[1] == null) return null;
                double n = D(a[1]); int i = (int)n;
                DateTime r = Part(S(a[0])) switch
                {
                    "year" => d.Value.AddYears(i), "quarter" => d.Value.AddMonths(3 * i), "month" => d.Value.AddMonths(i),
                    "dayofyear" or "day" or "weekday" => d.Value.AddDays(i), "week" => d.Value.AddDays(7 * i),
                    "hour" => d.Value.AddHours(i), "minute" => d.Value.AddMinutes(i), "second" => d.Value.AddSeconds(i),
                    "millisecond" => d.Value.AddMilliseconds(i), _ => throw new InvalidOperationException("dateadd part " + a[0]),
                };
                return Fmt(r);
            });
            Fn("datediff", a =>
            {
                var x = Dt(a[1]); var y = Dt(a[2]); if (x == null || y == null) return null;
                DateTime s = x.Value, e = y.Value;
                return Part(S(a[0])) switch
                {
                    "year" => (long)(e.Year - s.Year),
                    "quarter" => (long)((e.Year - s.Year) * 4 + (e.Month - 1) / 3 - (s.Month - 1) / 3),
                    "month" => (long)((e.Year - s.Year) * 12 + e.Month - s.Month),
                    "dayofyear" or "day" or "weekday" => (long)(e.Date - s.Date).TotalDays,
                    "week" => (long)((e.Date.AddDays(-(int)e.DayOfWeek) - s.Date.AddDays(-(int)s.DayOfWeek)).TotalDays / 7),
                    "hour" => (long)(Trunc(e, TimeSpan.TicksPerHour) - Trunc(s, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour,
                    "minute" => (long)(Trunc(e, TimeSpan.TicksPerMinute) - Trunc(s, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute,
                    "second" => (long)(Trunc(e, TimeSpan.TicksPerSecond) - Trunc(s, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond,
                    "millisecond" => (long)(e - s).TotalMilliseconds,
                    _ => throw new InvalidOperationException("datediff part " + a[0]),
                };
            });
            Fn("datepart", a => { var d = Dt(a[1]); return d == null ? null : (object)DatePart(S(a[0]), d.Value); });
            Fn("datename", a =>
            {
                var d = Dt(a[1]); if (d == null) return null;
                string p = Part(S(a[0]));
                return p == "month" ? d.Value.ToString("MMMM", Inv) : p == "weekday" ? d.Value.ToString("dddd", Inv) : DatePart(p, d.Value).ToString(Inv);
            });
            Fn("tsql_convert", a => ConvertTo(S(a[0]), a[1], a[2], false), true);
            Fn("tsql_try_convert", a => ConvertTo(S(a[0]), a[1], a[2], true));
            Fn("object_id", a => a[0] == null ? null : ObjectId(S(a[0])));
            Fn("object_definition", a => ObjectDefinition(a[0]));
            Fn("db_id", a => 5L);
            Fn("tsql_div", a =>
            {
                if (a[0] == null || a[1] == null) return null;
                if (a[1] is long lb && a[0] is long la) { if (lb == 0) throw new InvalidOperationException("Divide by zero error encountered."); return la / lb; }
                double db = D(a[1]);
                if (db == 0) throw new InvalidOperationException("Divide by zero error encountered.");
                return D(a[0]) / db;
            });
            Fn("hashbytes", a =>
            {
                if (a[1] == null) return null;
                byte[] data = a[1] is byte[] b ? b : Encoding.Unicode.GetBytes(S(a[1]));
                switch (S(a[0]).ToUpperInvariant())
                {
                    case "MD5": return System.Security.Cryptography.MD5.HashData(data);
                    case "SHA": case "SHA1": return System.Security.Cryptography.SHA1.HashData(data);
                    case "SHA2_512": return System.Security.Cryptography.SHA512.HashData(data);
                    default: return System.Security.Cryptography.SHA256.HashData(data);
                }
            });
            Fn("objectproperty", a =>
            {
                if (a[0] == null || a[1] == null) return null;
                long id = L(a[0]);
                string kind = null;
                using (var c = _db.CreateCommand())
                {
                    c.CommandText = "SELECT type FROM \"sys.objects\" WHERE object_id = @id";
                    c.Parameters.AddWithValue("@id", id);
                    kind = c.ExecuteScalar() as string;
                }
                if (kind == null) return null;
                switch (S(a[1]).ToLowerInvariant())
                {
                    case "isprocedure": return kind == "P" ? 1L : 0L;
                    case "istable": case "isusertable": return kind == "U" ? 1L : 0L;
                    case "isview": return kind == "V" ? 1L : 0L;
                    case "isscalarfunction": return kind == "FN" ? 1L : 0L;
                    case "isinlinefunction": return kind == "IF" ? 1L : 0L;
                    default: return 0L;
                }
            });
            Fn("schema_name", a => a.Length == 0 || a[0] == null ? "dbo" : (object)(L(a[0]) >= 1 && L(a[0]) <= Schemas.Length ? Schemas[L(a[0]) - 1] : null));
            Fn("choose", a => a[0] == null || L(a[0]) < 1 || L(a[0]) >= a.Length ? null : a[L(a[0])]);
            Fn("update", a => 1L);
            Fn("session_context", a => a[0] != null && _current != null && _current.Context.TryGetValue(S(a[0]), out var v) && !(v is DBNull) ? v : null);
            Fn("is_rolemember", a => 1L);
            Fn("is_member", a => 1L);
            Fn("object_name", a => ObjectName(a[0], false));
            Fn("object_schema_name", a => ObjectName(a[0], true));
            Fn("databasepropertyex", a => null);
            Fn("serverproperty", a => S(a[0])?.ToLowerInvariant() switch { "productversion" => "16.0.1000.6", "edition" => "Developer Edition (64-bit)", "servername" => "TORVENO", "machinename" => "TORVENO", _ => null });
            Fn("db_name", a => _current?.Database ?? "TorveNo");
            Fn("user_name", a => "dbo");
            Fn("suser_sname", a => "sa");
            Fn("suser_name", a => "sa");
            Fn("system_user", a => "sa");
            Fn("host_name", a => Environment.MachineName);
            Fn("app_name", a => "");
            Fn("scope_identity", a => _current?.LastIdentity is DBNull ? null : _current?.LastIdentity);
            Fn("ident_current", a =>
            {
                using var c = _db.CreateCommand();
                c.CommandText = "SELECT seq FROM sqlite_sequence WHERE name = @n";
                c.Parameters.AddWithValue("@n", ResolveName(null, S(a[0]).Split('.').Last()));
                var parts = S(a[0]).Split('.');
                c.Parameters["@n"].Value = ResolveName(parts.Length > 1 ? parts[parts.Length - 2] : null, parts.Last());
                return c.ExecuteScalar();
            });
            Fn("error_message", a => _currentCtx?.Scope.CaughtError?.Message);
            Fn("error_number", a => (long?)_currentCtx?.Scope.CaughtError?.Number);
            Fn("error_severity", a => (long?)_currentCtx?.Scope.CaughtError?.Class);
            Fn("error_state", a => _currentCtx?.Scope.CaughtError == null ? null : (object)1L);
            Fn("error_line", a => _currentCtx?.Scope.CaughtError == null ? null : (object)1L);
            Fn("error_procedure", a => _currentCtx?.ProcName);
            Fn("tsql_split_json", a => a[0] == null ? "[]" : "[" + string.Join(",", S(a[0]).Split(S(a[1]))
                .Select(x => "\"" + x.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")) + "]");
            Fn("tsql_schema_id", a => { var n = S(a[0]); int i = Array.FindIndex(Schemas, x => n != null && n.StartsWith(x + ".", StringComparison.OrdinalIgnoreCase)); return i < 0 ? null : (object)(long)(i + 1); });
            Fn("col_length", a =>
            {
                if (a[0] == null || a[1] == null) return null;
                var parts = S(a[0]).Split('.').Select(x => Translator.Unquote(x.Trim())).ToArray();
                string table = ResolveName(parts.Length > 1 ? parts[parts.Length - 2] : null, parts.Last());
                using var c = _db.CreateCommand();
                c.CommandText = "SELECT count(*) FROM pragma_table_info(@t) WHERE name = @c COLLATE NOCASE";
                c.Parameters.AddWithValue("@t", table); c.Parameters.AddWithValue("@c", S(a[1]));
                return Convert.ToInt64(c.ExecuteScalar()) > 0 ? (object)8L : null;
            });
            Fn("isjson", a => { if (a[0] == null) return null; try { using var d = System.Text.Json.JsonDocument.Parse(S(a[0])); return 1L; } catch (System.Text.Json.JsonException) { return 0L; } });
            // JSON_VALUE: the scalar at the path as text (true/false for booleans), NULL for objects, arrays and missing paths
            Fn("tsql_json_value", a =>
            {
                if (a[0] == null || a[1] == null) return null;
                System.Text.Json.JsonDocument doc;
                try { doc = System.Text.Json.JsonDocument.Parse(S(a[0])); } catch (System.Text.Json.JsonException) { return null; }
                using (doc)
                {
                    var e = doc.RootElement;
                    string path = Regex.Replace(S(a[1]).Trim(), "^(lax|strict)\\s+", "", RegexOptions.IgnoreCase);
                    foreach (Match m in Regex.Matches(path.TrimStart('$'), "\\.\"([^\"]*)\"|\\.([^.\\[]+)|\\[(\\d+)\\]"))
                    {
                        if (m.Groups[3].Success)
                        {
                            int i = int.Parse(m.Groups[3].Value, Inv);
                            if (e.ValueKind != System.Text.Json.JsonValueKind.Array || i >= e.GetArrayLength()) return null;
                            e = e[i];
                        }
                        else if (e.ValueKind != System.Text.Json.JsonValueKind.Object || !e.TryGetProperty(m.Groups[1].Success ? m.Groups[1].Value : m.Groups[2].Value, out e)) return null;
                    }
                    switch (e.ValueKind)
                    {
                        case System.Text.Json.JsonValueKind.String: return e.GetString();
                        case System.Text.Json.JsonValueKind.Number: return e.GetRawText();
                        case System.Text.Json.JsonValueKind.True: return "true";
                        case System.Text.Json.JsonValueKind.False: return "false";
                        default: return null;
                    }
                }
            });
            Fn("crypt_gen_random", a => { var b = new byte[(int)L(a[0])]; System.Security.Cryptography.RandomNumberGenerator.Fill(b); return b; });
            Fn("tsql_next_value", a =>
            {
                using var c = _db.CreateCommand();
                c.CommandText = "UPDATE \"sys._sequences\" SET value = value + increment WHERE name = @n RETURNING value - increment";
                c.Parameters.AddWithValue("@n", S(a[0]));
                return c.ExecuteScalar() ?? throw new InvalidOperationException("Invalid object name '" + S(a[0]) + "'.");
            });
            Fn("tsql_column_flag", a => _tables.TryGetValue(S(a[0]) ?? "", out var t) && S(a[2]) == "identity" && string.Equals(t.Identity, S(a[1]), StringComparison.OrdinalIgnoreCase) ? 1L : 0L);
            Fn("quotename", a => a[0] == null ? null : "[" + S(a[0]).Replace("]", "]]") + "]");
            Fn("tsql_column_type", a => ColumnTypeName(S(a[0]), S(a[1])));
        }

        /// <summary>The time on the 1/300 s steps of a datetime, so that it reads back and compares as the same value.</summary>
        static DateTime Grid(DateTime d)
        {
            const double step = TimeSpan.TicksPerMillisecond * 10 / 3.0;
            long n = (long)Math.Round((d - d.Date).Ticks / step);
            return d.Date.AddTicks((long)Math.Round(n * step));
        }

        static long Trunc(DateTime d, long unit) => d.Ticks / unit * unit;
        static string S(object v) => v == null ? null : ToText(v);
        static string ToText(object v) => v is double d ? d.ToString("0.############", Inv) : v is byte[] b ? Encoding.UTF8.GetString(b) : Convert.ToString(v, Inv);
        static long L(object v) => v is long l ? l : v is double d ? (long)d : long.Parse(S(v).Trim(), Inv);
        static double D(object v) => v is double d ? d : v is long l ? l : double.Parse(S(v).Trim(), Inv);
        static string Left(string s, int n) => s.Substring(0, Math.Max(0, Math.Min(n, s.Length)));
        static string Fmt(DateTime d) => d.ToString(SqlType.DateFormat, Inv);

        static DateTime? Dt(object v)
        {
            if (v == null) return null;
            if (v is long l) return new DateTime(1900, 1, 1).AddDays(l);
            if (v is double d) return new DateTime(1900, 1, 1).AddDays(d);
            if (SqlType.TryParseDate(S(v), out var dt)) return dt;
            throw new InvalidOperationException("Conversion failed when converting date and/or time from character string.");
        }

        static string Part(string p)
        {
            switch (p.Trim().Trim('\'').ToLowerInvariant())
            {
                case "yy": case "yyyy": case "year": return "year";
                case "qq": case "q": case "quarter": return "quarter";
                case "mm": case "m": case "month": return "month";
                case "dy": case "y": case "dayofyear": return "dayofyear";
                case "dd": case "d": case "day": return "day";
                case "wk": case "ww": case "week": case "isowk": case "isoww": case "iso_week": return "week";
                case "dw": case "w": case "weekday": return "weekday";
                case "hh": case "hour": return "hour";
                case "mi": case "n": case "minute": return "minute";
                case "ss": case "s": case "second": return "second";
                case "ms": case "millisecond": return "millisecond";
                default: return p.ToLowerInvariant();
            }
        }

        static long DatePart(string part, DateTime d)
        {
            return Part(part) switch
            {
                "year" => d.Year, "quarter" => (d.Month - 1) / 3 + 1, "month" => d.Month, "dayofyear" => d.DayOfYear, "day" => d.Day,
                "week" => CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday),
                "weekday" => (int)d.DayOfWeek + 1, "hour" => d.Hour, "minute" => d.Minute, "second" => d.Second, "millisecond" => d.Millisecond,
                _ => throw new InvalidOperationException("datepart " + part),
            };
        }

        static readonly (int style, string format)[] Styles =
        {
            (1, "MM/dd/yy"), (101, "MM/dd/yyyy"), (2, "yy.MM.dd"), (102, "yyyy.MM.dd"), (3, "dd/MM/yy"), (103, "dd/MM/yyyy"),
            (4, "dd.MM.yy"), (104, "dd.MM.yyyy"), (5, "dd-MM-yy"), (105, "dd-MM-yyyy"), (6, "dd MMM yy"), (106, "dd MMM yyyy"),
            (7, "MMM dd, yy"), (107, "MMM dd, yyyy"), (8, "HH:mm:ss"), (108, "HH:mm:ss"), (10, "MM-dd-yy"), (110, "MM-dd-yyyy"),
            (11, "yy/MM/dd"), (111, "yyyy/MM/dd"), (12, "yyMMdd"), (112, "yyyyMMdd"), (13, "dd MMM yyyy HH:mm:ss:fff"), (113, "dd MMM yyyy HH:mm:ss:fff"),
            (14, "HH:mm:ss:fff"), (114, "HH:mm:ss:fff"), (20, "yyyy-MM-dd HH:mm:ss"), (120, "yyyy-MM-dd HH:mm:ss"),
            (21, "yyyy-MM-dd HH:mm:ss.fff"), (121, "yyyy-MM-dd HH:mm:ss.fff"), (23, "yyyy-MM-dd"), (25, "yyyy-MM-dd HH:mm:ss.fff"),
            (126, "yyyy-MM-ddTHH:mm:ss.fff"), (127, "yyyy-MM-ddTHH:mm:ss.fff"),
        };

        static object ConvertTo(string typeName, object v, object style, bool tryIt)
        {
            if (v == null) return null;
            var t = SqlType.Parse(typeName);
            int st = style == null ? -1 : (int)L(style);
            try
            {
                switch (t.Kind)
                {
                    case SqlKind.TinyInt: case SqlKind.SmallInt: case SqlKind.Int: case SqlKind.BigInt:
                        if (v is long) return v;
                        if (v is double dd) return (long)Math.Truncate(dd);
                        {
                            var s = S(v).Trim();
                            if (long.TryParse(s, NumberStyles.Integer, Inv, out var l)) return l;
                            if (v is string && decimal.TryParse(s, NumberStyles.Float, Inv, out var dm) && !s.Contains('.')) return (long)dm;
                            throw new InvalidOperationException("Conversion failed when converting the nvarchar value '" + s + "' to data type " + t + ".");
                        }
                    case SqlKind.Bit:
                        if (v is string bs) { if (bs.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L; if (bs.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L; }
                        return D(v) != 0 ? 1L : 0L;
                    case SqlKind.Decimal: case SqlKind.Money: case SqlKind.SmallMoney:
                        {
                            decimal d = v is double x ? (decimal)x : v is long lx ? lx : decimal.Parse(S(v).Trim(), NumberStyles.Float, Inv);
                            int scale = t.Kind == SqlKind.Decimal ? t.Scale : 4;
                            d = Math.Round(d, scale, MidpointRounding.AwayFromZero);
                            return scale == 0 ? (object)(long)d : (double)d;
                        }
                    case SqlKind.Float: case SqlKind.Real:
                        // a datetime as float: days since 1900-01-01, the time as the fraction
                        if (v is string fs && SqlType.TryParseDate(fs, out var fd)) return (fd - new DateTime(1900, 1, 1)).TotalDays;
                        return D(v);
                    case SqlKind.Date: case SqlKind.DateTime: case SqlKind.DateTime2:
                        {
                            DateTime d;
                            var fmt = Styles.FirstOrDefault(x => x.style == st).format;
                            if (v is string s && fmt != null && DateTime.TryParseExact(s.Trim(), fmt, Inv, DateTimeStyles.None, out var pe)) d = pe;
                            else d = Dt(v).Value;
                            return Fmt(t.Kind == SqlKind.Date ? d.Date : d);
                        }
                    case SqlKind.Time: return Dt(v).Value.TimeOfDay.ToString("c", Inv);
                    case SqlKind.Guid: return Guid.Parse(S(v)).ToString("D").ToUpperInvariant();
                    case SqlKind.Binary: return v is byte[] ? v : Encoding.Unicode.GetBytes(S(v));
                    default:
                        {
                            string s;
                            var fmt = Styles.FirstOrDefault(x => x.style == st).format;
                            if ((st == 0 || st == 100) && v is string ds0 && SqlType.TryParseDate(ds0, out var d0))
                                s = d0.ToString("MMM", Inv) + " " + d0.Day.ToString(Inv).PadLeft(2) + " " + d0.Year + " " + (d0.Hour % 12 == 0 ? 12 : d0.Hour % 12).ToString(Inv).PadLeft(2) + ":" + d0.ToString("mm", Inv) + (d0.Hour < 12 ? "AM" : "PM");
                            else if (fmt != null && v is string ds && SqlType.TryParseDate(ds, out var dt)) s = dt.ToString(fmt, Inv);
                            else s = ToText(v);
                            int open = typeName.IndexOf('(');
                            if (open > 0 && int.TryParse(typeName.Substring(open + 1).TrimEnd(')', ' '), out var n) && n > 0 && s.Length > n) s = s.Substring(0, n);
                            else if (open < 0 && s.Length > 30) s = s.Substring(0, 30);
                            return s;
                        }
                }
            }
            catch (Exception e) when (tryIt && !(e is TsqlError)) { return null; }
            catch (Exception e) when (!(e is InvalidOperationException)) { throw new InvalidOperationException("Conversion failed when converting the value '" + S(v) + "' to data type " + t + "."); }
        }
    }
}
