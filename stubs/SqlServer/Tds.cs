// Stand-in for Microsoft SQL Server: the TDS wire format (packets, tokens, typed values) that Microsoft.Data.SqlClient speaks.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    static class TdsType
    {
        public const byte SqlBatch = 1, Rpc = 3, BulkLoad = 7, Reply = 4, Attention = 6, TransactionManager = 14, Login7 = 16, PreLogin = 18;
    }

    /// <summary>Builds a reply message of tokens and sends it split into packets.</summary>
    sealed class TdsWriter
    {
        readonly MemoryStream _b = new MemoryStream();
        public int PacketSize = 4096;

        public void Byte(byte v) => _b.WriteByte(v);
        public void Bytes(byte[] v) => _b.Write(v, 0, v.Length);
        public void UShort(int v) { _b.WriteByte((byte)v); _b.WriteByte((byte)(v >> 8)); }
        public void Int(int v) => Bytes(BitConverter.GetBytes(v));
        public void UInt(uint v) => Bytes(BitConverter.GetBytes(v));
        public void Long(long v) => Bytes(BitConverter.GetBytes(v));
        public void BVarChar(string s) { s ??= ""; Byte((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void UsVarChar(string s) { s ??= ""; UShort(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public long Position => _b.Length;

        public void Send(Stream s, byte type = TdsType.Reply)
        {
            foreach (var pk in TakePackets(type)) s.Write(pk, 0, pk.Length);
            s.Flush();
        }

        /// <summary>The message built so far, cut into TDS packets of at most PacketSize bytes.</summary>
        public List<byte[]> TakePackets(byte type = TdsType.Reply)
        {
            var data = _b.ToArray();
            var list = new List<byte[]>();
            int max = PacketSize - 8, pos = 0, id = 1;
            do
            {
                int n = Math.Min(max, data.Length - pos);
                bool last = pos + n >= data.Length;
                var pk = new byte[n + 8];
                pk[0] = type; pk[1] = (byte)(last ? 1 : 0);
                pk[2] = (byte)((n + 8) >> 8); pk[3] = (byte)(n + 8);
                pk[6] = (byte)id++;
                Buffer.BlockCopy(data, pos, pk, 8, n);
                list.Add(pk);
                pos += n;
            } while (pos < data.Length);
            _b.SetLength(0);
            return list;
        }

        // ---- tokens ----
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

        public void EnvChange(byte type, string newValue, string oldValue)
        {
            var n = Encoding.Unicode.GetBytes(newValue ?? ""); var o = Encoding.Unicode.GetBytes(oldValue ?? "");
            Byte(0xE3); UShort(3 + n.Length + o.Length); Byte(type);
            Byte((byte)(newValue ?? "").Length); Bytes(n); Byte((byte)(oldValue ?? "").Length); Bytes(o);
        }

        public void EnvChangeBin(byte type, byte[] newValue, byte[] oldValue)
        {
            newValue ??= Array.Empty<byte>(); oldValue ??= Array.Empty<byte>();
            Byte(0xE3); UShort(3 + newValue.Length + oldValue.Length); Byte(type);
            Byte((byte)newValue.Length); Bytes(newValue); Byte((byte)oldValue.Length); Bytes(oldValue);
        }

        public void LoginAck()
        {
            const string prog = "Microsoft SQL Server";
            Byte(0xAD); UShort(1 + 4 + 1 + prog.Length * 2 + 4);
            Byte(1); Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 });
            BVarChar(prog); Bytes(new byte[] { 16, 0, 0x10, 0x00 });
        }

        public void Message(bool error, int number, byte state, byte cls, string text, string proc, int line)
        {
            text ??= ""; proc ??= "";
            const string server = "TORVENO";
            Byte(error ? (byte)0xAA : (byte)0xAB);
            UShort(4 + 1 + 1 + 2 + text.Length * 2 + 1 + server.Length * 2 + 1 + proc.Length * 2 + 4);
            Int(number); Byte(state); Byte(cls); UsVarChar(text); BVarChar(server); BVarChar(proc); Int(line);
        }

        public const ushort DoneMore = 0x1, DoneError = 0x2, DoneCount = 0x10, DoneAttn = 0x20;

        public void Done(byte token, ushort status, ushort curCmd, long rows)
        {
            Byte(token); UShort(status); UShort(curCmd); Long(rows);
        }

        public void ReturnStatus(int v) { Byte(0x79); Int(v); }

        public void ColMetadata(IList<Column> cols)
        {
            Byte(0x81); UShort(cols.Count);
            foreach (var c in cols)
            {
                UInt(0); UShort(c.Type.Identity ? 0x0010 | 0x0001 : 0x0001 | 0x0008); // identity: read-only (values keep their length prefix, so nullable)
                TypeInfo(c.Type, c.Long);
                BVarChar(c.Name);
            }
        }

        public void Row(IList<Column> cols, object[] values)
        {
            Byte(0xD1);
            for (int i = 0; i < cols.Count; i++) Value(cols[i].Type, cols[i].Long, values[i]);
        }

        public void ReturnValue(int ordinal, string name, SqlType t, object value)
        {
            bool lng = (t.IsString && value is string s && s.Length > 4000) || (t.IsBinary && value is byte[] b && b.Length > 8000);
            Byte(0xAC); UShort(ordinal); BVarChar(name); Byte(1); UInt(0); UShort(0x0001);
            TypeInfo(t, lng); Value(t, lng, value);
        }

        void TypeInfo(SqlType t, bool lng)
        {
            switch (t.Kind)
            {
                case SqlKind.TinyInt: Byte(0x26); Byte(1); break;
                case SqlKind.SmallInt: Byte(0x26); Byte(2); break;
                case SqlKind.Int: Byte(0x26); Byte(4); break;
                case SqlKind.BigInt: Byte(0x26); Byte(8); break;
                case SqlKind.Bit: Byte(0x68); Byte(1); break;
                case SqlKind.Decimal: Byte(0x6A); Byte(DecLen(t.Precision)); Byte((byte)t.Precision); Byte((byte)t.Scale); break;
                case SqlKind.Money: Byte(0x6E); Byte(8); break;
                case SqlKind.SmallMoney: Byte(0x6E); Byte(4); break;
                case SqlKind.Float: Byte(0x6D); Byte(8); break;
                case SqlKind.Real: Byte(0x6D); Byte(4); break;
                case SqlKind.DateTime: Byte(0x6F); Byte(8); break;
                case SqlKind.Date: Byte(0x28); break;
                case SqlKind.DateTime2: Byte(t.Offset ? (byte)0x2B : (byte)0x2A); Byte(7); break;
                case SqlKind.Time: Byte(0x29); Byte(7); break;
                case SqlKind.Guid: Byte(0x24); Byte(16); break;
                case SqlKind.Binary: Byte(0xA5); UShort(lng ? 0xFFFF : 8000); break;
                default: Byte(0xE7); UShort(lng ? 0xFFFF : 8000); Bytes(Collation); break;
            }
        }

        static byte DecLen(int p) => p <= 9 ? (byte)5 : p <= 19 ? (byte)9 : p <= 28 ? (byte)13 : (byte)17;

        void Value(SqlType t, bool lng, object v)
        {
            bool isNull = v == null || v is DBNull;
            switch (t.Kind)
            {
                case SqlKind.TinyInt: if (isNull) Byte(0); else { Byte(1); Byte(Convert.ToByte(v)); } break;
                case SqlKind.SmallInt: if (isNull) Byte(0); else { Byte(2); Bytes(BitConverter.GetBytes(Convert.ToInt16(v))); } break;
                case SqlKind.Int: if (isNull) Byte(0); else { Byte(4); Int(Convert.ToInt32(v)); } break;
                case SqlKind.BigInt: if (isNull) Byte(0); else { Byte(8); Long(Convert.ToInt64(v)); } break;
                case SqlKind.Bit: if (isNull) Byte(0); else { Byte(1); Byte(Convert.ToBoolean(v) ? (byte)1 : (byte)0); } break;
                case SqlKind.Float: if (isNull) Byte(0); else { Byte(8); Bytes(BitConverter.GetBytes(Convert.ToDouble(v))); } break;
                case SqlKind.Real: if (isNull) Byte(0); else { Byte(4); Bytes(BitConverter.GetBytes(Convert.ToSingle(v))); } break;
                case SqlKind.Money:
                case SqlKind.SmallMoney:
                    if (isNull) { Byte(0); break; }
                    long m = (long)Math.Round(Convert.ToDecimal(v) * 10000m);
                    if (t.Kind == SqlKind.SmallMoney) { Byte(4); Int((int)m); }
                    else { Byte(8); Int((int)(m >> 32)); UInt((uint)(m & 0xFFFFFFFF)); }
                    break;
                case SqlKind.Decimal:
                    {
                        if (isNull) { Byte(0); break; }
                        decimal d = Math.Round(Convert.ToDecimal(v), t.Scale, MidpointRounding.AwayFromZero);
                        int len = DecLen(t.Precision);
                        var bits = decimal.GetBits(d);
                        int curScale = (bits[3] >> 16) & 0xFF;
                        var mag = new System.Numerics.BigInteger(new byte[] {
                            (byte)bits[0], (byte)(bits[0] >> 8), (byte)(bits[0] >> 16), (byte)(bits[0] >> 24),
                            (byte)bits[1], (byte)(bits[1] >> 8), (byte)(bits[1] >> 16), (byte)(bits[1] >> 24),
                            (byte)bits[2], (byte)(bits[2] >> 8), (byte)(bits[2] >> 16), (byte)(bits[2] >> 24), 0 });
                        for (int i = curScale; i < t.Scale; i++) mag *= 10;
                        var mb = mag.ToByteArray();
                        Byte((byte)len); Byte(d < 0 ? (byte)0 : (byte)1);
                        var outb = new byte[len - 1];
                        Array.Copy(mb, outb, Math.Min(mb.Length, outb.Length));
                        Bytes(outb);
                        break;
                    }
                case SqlKind.DateTime:
                    {
                        if (isNull) { Byte(0); break; }
                        var dt = (DateTime)v;
                        int days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                        uint ticks = (uint)Math.Round((dt - dt.Date).Ticks / (TimeSpan.TicksPerMillisecond * 10 / 3.0));
                        Byte(8); Int(days); UInt(ticks);
                        break;
                    }
                case SqlKind.Date:
                    {
                        if (isNull) { Byte(0); break; }
                        int days = (((DateTime)v).Date - DateTime.MinValue).Days;
                        Byte(3); Byte((byte)days); Byte((byte)(days >> 8)); Byte((byte)(days >> 16));
                        break;
                    }
                case SqlKind.DateTime2:
                    {
                        if (isNull) { Byte(0); break; }
                        var dt = (DateTime)v;
                        long ticks = (dt - dt.Date).Ticks;
                        int days = (dt.Date - DateTime.MinValue).Days;
                        Byte(t.Offset ? (byte)10 : (byte)8); for (int i = 0; i < 5; i++) Byte((byte)(ticks >> (8 * i)));
                        Byte((byte)days); Byte((byte)(days >> 8)); Byte((byte)(days >> 16));
                        if (t.Offset) UShort(0);
                        break;
                    }
                case SqlKind.Time:
                    {
                        if (isNull) { Byte(0); break; }
                        long ticks = ((TimeSpan)v).Ticks;
                        Byte(5); for (int i = 0; i < 5; i++) Byte((byte)(ticks >> (8 * i)));
                        break;
                    }
                case SqlKind.Guid:
                    if (isNull) Byte(0); else { Byte(16); Bytes(((Guid)v).ToByteArray()); }
                    break;
                case SqlKind.Binary:
                    {
                        var b = isNull ? null : (byte[])v;
                        if (lng) Plp(b);
                        else if (b == null) UShort(0xFFFF);
                        else { UShort(b.Length); Bytes(b); }
                        break;
                    }
                default:
                    {
                        var b = isNull ? null : Encoding.Unicode.GetBytes(Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture));
                        if (lng) Plp(b);
                        else if (b == null) UShort(0xFFFF);
                        else { UShort(b.Length); Bytes(b); }
                        break;
                    }
            }
        }

        void Plp(byte[] b)
        {
            if (b == null) { Long(-1); return; }
            Long(b.Length);
            if (b.Length > 0) { Int(b.Length); Bytes(b); }
            Int(0);
        }
    }

    /// <summary>The rows of a table-valued parameter.</summary>
    sealed class TableValue
    {
        public string TypeName;
        public readonly List<string> Columns = new List<string>();
        public readonly List<object[]> Rows = new List<object[]>();
    }

    /// <summary>Reads request payloads: ALL_HEADERS, RPC parameters and their TYPE_INFO/values.</summary>
    sealed class PayloadReader
    {
        readonly byte[] _d;
        public int Pos;
        public PayloadReader(byte[] d) { _d = d; }
        public bool Eof => Pos >= _d.Length;

        // TYPE_INFO bytes read before the data (a bulk load gives them once, in its COLMETADATA)
        byte[] _pre; int _prePos; bool _bulk;

        public byte Byte() => _pre != null && _prePos < _pre.Length ? _pre[_prePos++] : _d[Pos++];
        public int UShort() { int a = Byte(); return a | (Byte() << 8); }
        public int Int() { var b = Bytes(4); return BitConverter.ToInt32(b, 0); }
        public long Long() { var b = Bytes(8); return BitConverter.ToInt64(b, 0); }
        public byte[] Bytes(int n)
        {
            var b = new byte[n];
            if (_pre != null && _prePos < _pre.Length) { for (int i = 0; i < n; i++) b[i] = Byte(); return b; }
            Buffer.BlockCopy(_d, Pos, b, 0, n); Pos += n; return b;
        }

        /// <summary>Reads a value whose TYPE_INFO (type token first) was given apart.</summary>
        public object ValueOf(byte[] typeInfo, out SqlType type)
        {
            _pre = typeInfo; _prePos = 0; _bulk = true;
            try { return TypedValue(out type); }
            finally { _pre = null; _bulk = false; }
        }

        /// <summary>Reads a TYPE_INFO (type token first) as bytes, for ValueOf.</summary>
        public byte[] TypeInfoBytes()
        {
            int start = Pos;
            byte t = Byte();
            int n;
            switch (t)
            {
                case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: case 0x29: case 0x2A: case 0x2B: n = 1; break;
                case 0x6A: case 0x6C: n = 3; break;
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: n = 7; break;
                case 0xA5: case 0xAD: n = 2; break;
                case 0xF1: n = 1; break;
                default: n = 0; break;
            }
            Pos += n;
            var b = new byte[Pos - start];
            Buffer.BlockCopy(_d, start, b, 0, b.Length);
            return b;
        }

        public string Unicode(int chars) => Encoding.Unicode.GetString(Bytes(chars * 2));
        public string BVarChar() => Unicode(Byte());
        public void SkipAllHeaders() { int total = BitConverter.ToInt32(_d, Pos); Pos += total; }
        public string Rest() => Encoding.Unicode.GetString(_d, Pos, _d.Length - Pos);

        /// <summary>Reads TYPE_INFO and the value that follows; returns the value as a .NET object (DBNull for null).</summary>
        public object TypedValue(out SqlType type)
        {
            byte t = Byte();
            switch (t)
            {
                case 0x26: { int len = Byte(); type = len == 1 ? SqlType.Of(SqlKind.TinyInt) : len == 2 ? SqlType.Of(SqlKind.SmallInt) : len == 4 ? SqlType.Of(SqlKind.Int) : SqlType.Of(SqlKind.BigInt); return FixedInt(Byte()); }
                case 0x30: type = SqlType.Of(SqlKind.TinyInt); return FixedInt(1);
                case 0x34: type = SqlType.Of(SqlKind.SmallInt); return FixedInt(2);
                case 0x38: type = SqlType.Of(SqlKind.Int); return FixedInt(4);
                case 0x7F: type = SqlType.Of(SqlKind.BigInt); return FixedInt(8);
                case 0x68: { Byte(); type = SqlType.Of(SqlKind.Bit); int n = Byte(); if (n == 0) return DBNull.Value; return Byte() != 0; }
                case 0x32: type = SqlType.Of(SqlKind.Bit); return Byte() != 0;
                case 0x6D: { int len = Byte(); type = SqlType.Of(len == 4 ? SqlKind.Real : SqlKind.Float); return Float(Byte()); }
                case 0x3E: type = SqlType.Of(SqlKind.Float); return Float(8);
                case 0x3B: type = SqlType.Of(SqlKind.Real); return Float(4);
                case 0x6E: { Byte(); type = SqlType.Of(SqlKind.Money); return Money(Byte()); }
                case 0x3C: type = SqlType.Of(SqlKind.Money); return Money(8);
                case 0x7A: type = SqlType.Of(SqlKind.SmallMoney); return Money(4);
                case 0x6F: { Byte(); type = SqlType.Of(SqlKind.DateTime); return DateTimeV(Byte()); }
                case 0x3D: type = SqlType.Of(SqlKind.DateTime); return DateTimeV(8);
                case 0x3A: type = SqlType.Of(SqlKind.DateTime); return DateTimeV(4);
                case 0x6A:
                case 0x6C:
                    {
                        Byte(); int p = Byte(), s = Byte();
                        type = new SqlType(SqlKind.Decimal, p, s);
                        int n = Byte(); if (n == 0) return DBNull.Value;
                        bool pos = Byte() == 1;
                        // a bulk load sends the full 16 bytes of magnitude whatever the length says
                        var mag = new System.Numerics.BigInteger(Combine(Bytes(_bulk ? 16 : n - 1), new byte[] { 0 }));
                        decimal d = (decimal)mag;
                        for (int i = 0; i < s; i++) d /= 10m;
                        return pos ? d : -d;
                    }
                case 0x24: { Byte(); type = SqlType.Of(SqlKind.Guid); int n = Byte(); if (n == 0) return DBNull.Value; return new Guid(Bytes(16)); }
                case 0x28: { type = SqlType.Of(SqlKind.Date); int n = Byte(); if (n == 0) return DBNull.Value; var b = Bytes(3); return DateTime.MinValue.AddDays(b[0] | (b[1] << 8) | (b[2] << 16)); }
                case 0x29: { int sc = Byte(); type = SqlType.Of(SqlKind.Time); int n = Byte(); if (n == 0) return DBNull.Value; return new TimeSpan(TimeTicks(Bytes(n), sc)); }
                case 0x2A:
                case 0x2B:
                    {
                        int sc = Byte(); type = SqlType.Of(SqlKind.DateTime2); int n = Byte(); if (n == 0) return DBNull.Value;
                        int tl = n - 3 - (t == 0x2B ? 2 : 0);
                        long ticks = TimeTicks(Bytes(tl), sc); var b = Bytes(3);
                        var dt = DateTime.MinValue.AddDays(b[0] | (b[1] << 8) | (b[2] << 16)).AddTicks(ticks);
                        if (t == 0x2B) { short off = (short)UShort(); dt = dt.AddMinutes(off); }
                        return dt;
                    }
                case 0xE7:
                case 0xEF:
                case 0xA7:
                case 0xAF:
                    {
                        int max = UShort(); Bytes(5);
                        type = SqlType.Of(SqlKind.NVarChar);
                        bool uni = t == 0xE7 || t == 0xEF;
                        byte[] b = max == 0xFFFF ? ReadPlp() : VarBytes16();
                        if (b == null) return DBNull.Value;
                        return uni ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                    }
                case 0xA5:
                case 0xAD:
                    {
                        int max = UShort(); type = SqlType.Of(SqlKind.Binary);
                        byte[] b = max == 0xFFFF ? ReadPlp() : VarBytes16();
                        return b == null ? DBNull.Value : (object)b;
                    }
                case 0xF1:
                    {
                        if (Byte() != 0) { BVarChar(); BVarChar(); Unicode(UShort()); }
                        type = SqlType.Of(SqlKind.NVarChar);
                        var b = ReadPlp(); return b == null ? DBNull.Value : Encoding.Unicode.GetString(b);
                    }
                case 0x63:
                case 0x23:
                case 0x22:
                    {
                        Int(); if (t != 0x22) Bytes(5);
                        type = SqlType.Of(t == 0x22 ? SqlKind.Binary : SqlKind.NVarChar);
                        int n = Int(); if (n == -1) return DBNull.Value;
                        var b = Bytes(n);
                        if (t == 0x22) return b;
                        return t == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b);
                    }
                case 0x62:
                    {
                        // sql_variant: base type, its properties, then the value
                        Int();
                        int len = Int();
                        type = SqlType.Of(SqlKind.NVarChar);
                        if (len == 0) return DBNull.Value;
                        byte bt = Byte(); int pc = Byte(); var props = Bytes(pc); var data = Bytes(len - 2 - pc);
                        switch (bt)
                        {
                            case 0xE7: case 0xEF: return Encoding.Unicode.GetString(data);
                            case 0xA7: case 0xAF: return Encoding.Latin1.GetString(data);
                            case 0x30: type = SqlType.Of(SqlKind.TinyInt); return data[0];
                            case 0x34: type = SqlType.Of(SqlKind.SmallInt); return BitConverter.ToInt16(data, 0);
                            case 0x38: type = SqlType.Of(SqlKind.Int); return BitConverter.ToInt32(data, 0);
                            case 0x7F: type = SqlType.Of(SqlKind.BigInt); return BitConverter.ToInt64(data, 0);
                            case 0x32: type = SqlType.Of(SqlKind.Bit); return data[0] != 0;
                            case 0x3E: type = SqlType.Of(SqlKind.Float); return BitConverter.ToDouble(data, 0);
                            case 0x24: type = SqlType.Of(SqlKind.Guid); return new Guid(data);
                            case 0xA5: case 0xAD: type = SqlType.Of(SqlKind.Binary); return data;
                            case 0x3D: type = SqlType.Of(SqlKind.DateTime); return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, 0)).AddTicks((long)Math.Round(BitConverter.ToUInt32(data, 4) * (TimeSpan.TicksPerMillisecond * 10 / 3.0)));
                            default: throw new NotSupportedException("sql_variant of TDS type 0x" + bt.ToString("X2") + " is not supported by the stand-in");
                        }
                    }
                case 0xF3:
                    {
                        // table-valued parameter: type name, column metadata, rows
                        var tv = new TableValue();
                        BVarChar(); string schema = BVarChar(); string name = BVarChar();
                        tv.TypeName = (schema.Length > 0 ? schema + "." : "") + name;
                        int n = UShort();
                        var infos = new List<byte[]>();
                        if (n != 0xFFFF)
                            for (int i = 0; i < n; i++) { Int(); UShort(); infos.Add(TypeInfoBytes()); tv.Columns.Add(BVarChar()); }
                        while (true)
                        {
                            byte tok = Byte();
                            if (tok == 0x00) break;
                            int cnt = UShort();
                            for (int i = 0; i < cnt; i++) { UShort(); if (tok == 0x10) Byte(); }
                        }
                        while (Byte() == 0x01)
                        {
                            var row = new object[infos.Count];
                            for (int i = 0; i < infos.Count; i++) row[i] = ValueOf(infos[i], out _);
                            tv.Rows.Add(row);
                        }
                        type = SqlType.Of(SqlKind.NVarChar);
                        return tv;
                    }
                default:
                    throw new NotSupportedException("TDS parameter type 0x" + t.ToString("X2") + " is not supported by the stand-in");
            }
        }

        static byte[] Combine(byte[] a, byte[] b) { var r = new byte[a.Length + b.Length]; a.CopyTo(r, 0); b.CopyTo(r, a.Length); return r; }

        static long TimeTicks(byte[] b, int scale)
        {
            long v = 0; for (int i = b.Length - 1; i >= 0; i--) v = (v << 8) | b[i];
            for (int i = scale; i < 7; i++) v *= 10;
            return v;
        }

        byte[] VarBytes16() { int n = UShort(); if (n == 0xFFFF) return null; return Bytes(n); }

        byte[] ReadPlp()
        {
            long total = Long();
            if (total == -1) return null;
            var ms = new MemoryStream();
            while (true) { int n = Int(); if (n == 0) break; ms.Write(Bytes(n), 0, n); }
            return ms.ToArray();
        }

        object FixedInt(int n)
        {
            if (n == 0) return DBNull.Value;
            switch (n)
            {
                case 1: return Byte();
                case 2: return (short)UShort();
                case 4: return Int();
                default: return Long();
            }
        }

        object Float(int n)
        {
            if (n == 0) return DBNull.Value;
            if (n == 4) return BitConverter.ToSingle(Bytes(4), 0);
            return BitConverter.ToDouble(Bytes(8), 0);
        }

        object Money(int n)
        {
            if (n == 0) return DBNull.Value;
            if (n == 4) return Int() / 10000m;
            long hi = Int(); long lo = (uint)Int();
            return ((hi << 32) | lo) / 10000m;
        }

        object DateTimeV(int n)
        {
            if (n == 0) return DBNull.Value;
            if (n == 4) { int d = UShort(); int m = UShort(); return new DateTime(1900, 1, 1).AddDays(d).AddMinutes(m); }
            int days = Int(); uint ticks = (uint)Int();
            return new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerMillisecond * 10 / 3.0)));
        }
    }
}
