// Stand-in for Microsoft SQL Server: SQL Server column types, their SQLite storage and value conversions.
using System;
using System.Globalization;

namespace SqlServerStandIn
{
    enum SqlKind { NVarChar, TinyInt, SmallInt, Int, BigInt, Bit, Decimal, Money, SmallMoney, Float, Real, DateTime, Date, DateTime2, Time, Guid, Binary }

    sealed class SqlType
    {
        public readonly SqlKind Kind;
        public readonly int Precision, Scale;
        public SqlType(SqlKind kind, int precision = 18, int scale = 0) { Kind = kind; Precision = precision; Scale = scale; }

        /// <summary>The table's identity column (reported as such in result metadata).</summary>
        public bool Identity { get; private set; }
        public SqlType AsIdentity() => new SqlType(Kind, Precision, Scale) { Identity = true, Offset = Offset };
        /// <summary>A datetimeoffset column: reported as such, its clock time kept with offset +00:00.</summary>
        public bool Offset { get; private set; }
        public static SqlType Of(SqlKind k) => new SqlType(k);

        public bool IsString => Kind == SqlKind.NVarChar;
        public bool IsBinary => Kind == SqlKind.Binary;
        public bool IsInteger => Kind == SqlKind.TinyInt || Kind == SqlKind.SmallInt || Kind == SqlKind.Int || Kind == SqlKind.BigInt || Kind == SqlKind.Bit;
        public bool IsDate => Kind == SqlKind.DateTime || Kind == SqlKind.Date || Kind == SqlKind.DateTime2;
        public bool IsExact => Kind == SqlKind.Decimal || Kind == SqlKind.Money || Kind == SqlKind.SmallMoney;

        /// <summary>Parses a T-SQL type name such as "nvarchar(50)", "decimal(10, 2)", "datetime".</summary>
        public static SqlType Parse(string name)
        {
            name = (name ?? "").Trim().ToLowerInvariant().Replace("[", "").Replace("]", "");
            int p = name.IndexOf('(');
            string baseName = (p < 0 ? name : name.Substring(0, p)).Trim();
            int dot = baseName.LastIndexOf('.'); if (dot >= 0) baseName = baseName.Substring(dot + 1);
            int prec = 18, scale = 0;
            if (p >= 0)
            {
                var args = name.Substring(p + 1).TrimEnd(')', ' ').Split(',');
                int.TryParse(args[0].Trim(), out prec);
                if (args.Length > 1) int.TryParse(args[1].Trim(), out scale);
            }
            switch (baseName)
            {
                case "tinyint": return Of(SqlKind.TinyInt);
                case "smallint": return Of(SqlKind.SmallInt);
                case "int": case "integer": return Of(SqlKind.Int);
                case "bigint": return Of(SqlKind.BigInt);
                case "bit": return Of(SqlKind.Bit);
                case "decimal": case "numeric": return new SqlType(SqlKind.Decimal, prec == 0 ? 18 : prec, scale);
                case "money": return Of(SqlKind.Money);
                case "smallmoney": return Of(SqlKind.SmallMoney);
                case "float": return Of(SqlKind.Float);
                case "real": return Of(SqlKind.Real);
                case "datetime": case "smalldatetime": return Of(SqlKind.DateTime);
                case "date": return Of(SqlKind.Date);
                case "datetime2": return Of(SqlKind.DateTime2);
                case "datetimeoffset": return new SqlType(SqlKind.DateTime2) { Offset = true };
                case "time": return Of(SqlKind.Time);
                case "uniqueidentifier": return Of(SqlKind.Guid);
                case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": return Of(SqlKind.Binary);
                default: return Of(SqlKind.NVarChar);
            }
        }

        public string SqliteAffinity
        {
            get
            {
                if (IsInteger) return "INTEGER";
                if (Kind == SqlKind.Float || Kind == SqlKind.Real || IsExact) return "REAL";
                if (IsBinary) return "BLOB";
                return "TEXT";
            }
        }

        public const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";

        /// <summary>A .NET value (from the wire) as stored in SQLite.</summary>
        public static object ToStorage(object v)
        {
            switch (v)
            {
                case null: case DBNull _: return DBNull.Value;
                case bool b: return b ? 1L : 0L;
                case byte _: case short _: case int _: case long _: return Convert.ToInt64(v);
                case decimal d: return (double)d;
                case float f: return (double)f;
                case DateTime dt: return dt.ToString(DateFormat, CultureInfo.InvariantCulture);
                case DateTimeOffset dto: return dto.DateTime.ToString(DateFormat, CultureInfo.InvariantCulture);
                case TimeSpan ts: return ts.ToString("c", CultureInfo.InvariantCulture);
                case Guid g: return g.ToString("D").ToUpperInvariant();
                default: return v;
            }
        }

        public static bool TryParseDate(string s, out DateTime dt)
        {
            return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt)
                || DateTime.TryParseExact(s, new[] { "yyyyMMdd", "yyyyMMdd HH:mm:ss", "dd/MM/yyyy", "dd-MM-yyyy", "dd/MM/yyyy HH:mm:ss" }, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dt);
        }

        /// <summary>A SQLite value converted to this type's .NET value; false when it does not fit.</summary>
        public bool TryFromStorage(object v, out object result)
        {
            result = DBNull.Value;
            if (v == null || v is DBNull) return true;
            try
            {
                switch (Kind)
                {
                    case SqlKind.TinyInt: result = Convert.ToByte(Num(v)); return true;
                    case SqlKind.SmallInt: result = Convert.ToInt16(Num(v)); return true;
                    case SqlKind.Int: result = Convert.ToInt32(Num(v)); return true;
                    case SqlKind.BigInt: result = Convert.ToInt64(Num(v)); return true;
                    case SqlKind.Bit:
                        if (v is string bs) { if (bs.Equals("true", StringComparison.OrdinalIgnoreCase)) { result = true; return true; } if (bs.Equals("false", StringComparison.OrdinalIgnoreCase)) { result = false; return true; } }
                        result = Convert.ToDouble(Num(v)) != 0; return true;
                    case SqlKind.Decimal: case SqlKind.Money: case SqlKind.SmallMoney:
                        result = Convert.ToDecimal(Num(v)); return true;
                    case SqlKind.Float: result = Convert.ToDouble(Num(v)); return true;
                    case SqlKind.Real: result = Convert.ToSingle(Num(v)); return true;
                    case SqlKind.DateTime: case SqlKind.Date: case SqlKind.DateTime2:
                        {
                            if (v is string s && TryParseDate(s, out var dt)) { result = Kind == SqlKind.Date ? dt.Date : dt; return true; }
                            if (v is string e && e.Trim().Length == 0) { result = new DateTime(1900, 1, 1); return true; } // '' is 1900-01-01 as in SQL Server
                            if (v is long l) { result = new DateTime(1900, 1, 1).AddDays(l); return true; }
                            if (v is double dd) { result = new DateTime(1900, 1, 1).AddDays(dd); return true; }
                            return false;
                        }
                    case SqlKind.Time:
                        {
                            if (v is string s && TimeSpan.TryParse(s, CultureInfo.InvariantCulture, out var ts)) { result = ts; return true; }
                            if (v is string s2 && TryParseDate(s2, out var dt2)) { result = dt2.TimeOfDay; return true; }
                            return false;
                        }
                    case SqlKind.Guid:
                        if (v is byte[] gb && gb.Length == 16) { result = new Guid(gb); return true; }
                        if (v is string gs && Guid.TryParse(gs, out var g)) { result = g; return true; }
                        return false;
                    case SqlKind.Binary:
                        if (v is byte[] b) { result = b; return true; }
                        if (v is string bs2) { result = System.Text.Encoding.Unicode.GetBytes(bs2); return true; }
                        return false;
                    default:
                        if (v is byte[]) return false;
                        if (v is double dv) { result = dv.ToString("0.############", CultureInfo.InvariantCulture); return true; }
                        result = Convert.ToString(v, CultureInfo.InvariantCulture); return true;
                }
            }
            catch (Exception) { return false; }
        }

        static object Num(object v)
        {
            if (v is string s)
            {
                s = s.Trim();
                if (s.Length == 0) return 0L; // '' converts to 0 as in SQL Server
                if (long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var l)) return l;
                if (decimal.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var d)) return d;
                if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return 1L;
                if (s.Equals("false", StringComparison.OrdinalIgnoreCase)) return 0L;
                throw new FormatException();
            }
            if (v is byte[]) throw new FormatException();
            return v;
        }

        public override string ToString() => Kind == SqlKind.Decimal ? $"decimal({Precision},{Scale})" : Kind.ToString().ToLowerInvariant();
    }

    sealed class Column
    {
        public string Name;
        public SqlType Type;
        public bool Long;
    }
}
