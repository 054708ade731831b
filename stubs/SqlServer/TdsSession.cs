// Stand-in for Microsoft SQL Server: one client connection (pre-login, login, batches, RPC, transactions, attention).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStandIn
{
    sealed class RpcParam
    {
        public string Name;
        public bool Output;
        public SqlType Type;
        public object Value;
    }

    /// <summary>Receives what a statement produces and writes it as TDS tokens.</summary>
    sealed class Sink
    {
        readonly TdsWriter _w;
        public bool InProc;
        public bool Failed;
        public Sink(TdsWriter w) { _w = w; }

        public void ResultSet(List<Column> cols, List<object[]> rows)
        {
            _w.ColMetadata(cols);
            foreach (var r in rows) _w.Row(cols, r);
        }

        public void Done(long? count, ushort curCmd)
        {
            ushort st = TdsWriter.DoneMore;
            if (count.HasValue) st |= TdsWriter.DoneCount;
            _w.Done(InProc ? (byte)0xFF : (byte)0xFD, st, curCmd, count ?? 0);
        }

        public void Error(int number, string text, string proc = null, byte cls = 16, int line = 1)
        {
            Failed = true;
            _w.Message(true, number, 1, cls, text, proc, line);
        }

        public void Info(string text) => _w.Message(false, 0, 1, 0, text, null, 1);

        public void EnvChangeBin(byte type, byte[] newV, byte[] oldV) => _w.EnvChangeBin(type, newV, oldV);
        public void ReturnStatus(int v) => _w.ReturnStatus(v);
        public void ReturnValue(int ord, string name, SqlType t, object v) => _w.ReturnValue(ord, name, t, v);
    }

    sealed class TdsSession
    {
        static int _nextId = 51;
        readonly TcpClient _client;
        readonly Engine _engine;
        public readonly Session State;

        public TdsSession(TcpClient client, Engine engine)
        {
            _client = client; _engine = engine;
            State = new Session(System.Threading.Interlocked.Increment(ref _nextId));
        }

        public void Run()
        {
            using (_client)
            {
                var stream = _client.GetStream();
                var reader = new TdsReader(stream);
                var w = new TdsWriter();
                try
                {
                    while (true)
                    {
                        var msg = reader.ReadMessage(out byte type);
                        if (msg == null) break;
                        if (reader.ResetConnection) _engine.Reset(State);
                        switch (type)
                        {
                            case TdsType.PreLogin: PreLogin(w); w.Send(stream); break;
                            case TdsType.Login7: Login(msg, w); w.Send(stream); break;
                            case TdsType.SqlBatch: Batch(msg, w); w.Send(stream); break;
                            case TdsType.Rpc: Rpc(msg, w); w.Send(stream); break;
                            case TdsType.BulkLoad: BulkLoad(msg, w); w.Send(stream); break;
                            case TdsType.TransactionManager: Tran(msg, w); w.Send(stream); break;
                            case TdsType.Attention: w.Done(0xFD, TdsWriter.DoneAttn, 0, 0); w.Send(stream); break;
                            default:
                                w.Message(true, 4002, 1, 16, "The stand-in does not handle TDS message type " + type + ".", null, 0);
                                w.Done(0xFD, TdsWriter.DoneError, 0, 0); w.Send(stream); break;
                        }
                    }
                }
                catch (IOException) { }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
                catch (Exception e) { Console.Error.WriteLine(e); }
                finally { _engine.Disconnect(State); }
            }
        }

        static void PreLogin(TdsWriter w)
        {
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator
            var opts = new List<(byte token, byte[] data)>
            {
                (0, new byte[] { 16, 0, 0x10, 0x00, 0, 0 }),
                (1, new byte[] { 2 }),
                (2, new byte[] { 0 }),
                (3, new byte[0]),
                (4, new byte[] { 0 }),
            };
            int off = opts.Count * 5 + 1;
            foreach (var o in opts) { w.Byte(o.token); w.Byte((byte)(off >> 8)); w.Byte((byte)off); w.Byte((byte)(o.data.Length >> 8)); w.Byte((byte)o.data.Length); off += o.data.Length; }
            w.Byte(0xFF);
            foreach (var o in opts) w.Bytes(o.data);
        }

        void Login(byte[] msg, TdsWriter w)
        {
            int packetSize = BitConverter.ToInt32(msg, 8);
            int dbOff = BitConverter.ToUInt16(msg, 68), dbLen = BitConverter.ToUInt16(msg, 70);
            string db = dbLen > 0 ? Encoding.Unicode.GetString(msg, dbOff, dbLen * 2) : "TorveNo";
            if (packetSize < 512 || packetSize > 32767) packetSize = 8000;
            State.Database = db;
            w.EnvChange(1, db, "master");
            w.EnvChangeBin(7, TdsWriter.Collation, null);
            w.EnvChange(2, "us_english", "");
            w.LoginAck();
            w.EnvChange(4, packetSize.ToString(), "4096");
            w.Done(0xFD, 0, 0, 0);
            w.PacketSize = packetSize;
        }

        void Batch(byte[] msg, TdsWriter w)
        {
            var r = new PayloadReader(msg);
            r.SkipAllHeaders();
            string sql = r.Rest();
            var sink = new Sink(w);
            _engine.ExecuteBatch(State, sql, sink);
            w.Done(0xFD, sink.Failed ? TdsWriter.DoneError : (ushort)0, 0, 0);
        }

        void Rpc(byte[] msg, TdsWriter w)
        {
            var r = new PayloadReader(msg);
            r.SkipAllHeaders();
            var sink = new Sink(w) { InProc = true };
            while (!r.Eof)
            {
                string name;
                int nameLen = r.UShort();
                if (nameLen == 0xFFFF)
                {
                    int id = r.UShort();
                    name = id switch { 10 => "sp_executesql", 11 => "sp_prepare", 12 => "sp_execute", 13 => "sp_prepexec", 15 => "sp_unprepare", 1 => "sp_cursor", _ => "sp_proc" + id };
                }
                else name = r.Unicode(nameLen);
                r.UShort(); // option flags
                var ps = new List<RpcParam>();
                while (!r.Eof)
                {
                    byte b = r.Byte();
                    if (b == 0xFF || b == 0xFE || b == 0x80) break;
                    r.Pos--;
                    var p = new RpcParam { Name = r.BVarChar() };
                    byte flags = r.Byte();
                    p.Output = (flags & 1) != 0;
                    p.Value = r.TypedValue(out p.Type);
                    ps.Add(p);
                }
                sink.Failed = false;
                int status = _engine.ExecuteRpc(State, name, ps, sink);
                if (!sink.Failed)
                {
                    sink.ReturnStatus(status);
                    int ord = 0;
                    foreach (var p in ps)
                    {
                        if (p.Output) sink.ReturnValue(ord, p.Name.StartsWith("@") ? p.Name : "@" + p.Name, p.Type, p.Value);
                        ord++;
                    }
                }
                ushort st = (ushort)((r.Eof ? 0 : TdsWriter.DoneMore) | (sink.Failed ? TdsWriter.DoneError : 0));
                w.Done(0xFE, st, 0xE0, 0);
            }
        }

        /// <summary>The rows of a bulk copy (after its "insert bulk" batch): COLMETADATA, ROW tokens, DONE.</summary>
        void BulkLoad(byte[] msg, TdsWriter w)
        {
            var r = new PayloadReader(msg);
            var names = new List<string>(); var types = new List<byte[]>(); var rows = new List<object[]>();
            while (!r.Eof)
            {
                byte token = r.Byte();
                if (token == 0x81)
                {
                    int n = r.UShort();
                    for (int i = 0; i < n; i++) { r.Int(); r.UShort(); types.Add(r.TypeInfoBytes()); names.Add(r.BVarChar()); }
                }
                else if (token == 0xD1)
                {
                    var row = new object[types.Count];
                    for (int i = 0; i < types.Count; i++) row[i] = r.ValueOf(types[i], out _);
                    rows.Add(row);
                }
                else break; // DONE
            }
            var sink = new Sink(w);
            long count = _engine.BulkInsert(State, names, rows, sink);
            w.Done(0xFD, (ushort)(TdsWriter.DoneCount | (sink.Failed ? TdsWriter.DoneError : 0)), 0, count);
        }

        void Tran(byte[] msg, TdsWriter w)
        {
            var r = new PayloadReader(msg);
            r.SkipAllHeaders();
            int req = r.UShort();
            var sink = new Sink(w);
            switch (req)
            {
                case 5: _engine.BeginTran(State, sink); break;
                case 7: _engine.CommitTran(State, sink); break;
                case 8: _engine.RollbackTran(State, sink); break;
                case 9: break; // save point: nothing kept
            }
            w.Done(0xFD, sink.Failed ? TdsWriter.DoneError : (ushort)0, 0, 0);
        }
    }
}
