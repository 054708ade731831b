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
        public bool UseDefault;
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
        public void EnvChange(byte type, string newV, string oldV) => _w.EnvChange(type, newV, oldV);
        public void ReturnStatus(int v) => _w.ReturnStatus(v);
        public void ReturnValue(int ord, string name, SqlType t, object v) => _w.ReturnValue(ord, name, t, v);
    }

    /// <summary>
    /// One client connection. Plain TDS packets, or with MultipleActiveResultSets the session multiplexing layer
    /// (16-byte headers starting 0x53: SYN opens a session, DATA carries its TDS packets, ACK moves the window, FIN ends it).
    /// </summary>
    sealed class TdsSession
    {
        static int _nextId = 51;
        readonly TcpClient _client;
        readonly Engine _engine;
        public readonly Session State;
        Stream _stream;
        bool _tlsPending;
        int _packetSize = 4096;
        bool _marsOn;
        readonly Assembler _plain = new Assembler();
        readonly Dictionary<ushort, MarsSession> _mars = new Dictionary<ushort, MarsSession>();

        /// <summary>Collects TDS packets until a message is complete.</summary>
        sealed class Assembler
        {
            readonly List<byte> _pending = new List<byte>();
            readonly MemoryStream _msg = new MemoryStream();
            byte _type; bool _reset;

            public void Add(byte[] data, int offset, int count) { for (int i = 0; i < count; i++) _pending.Add(data[offset + i]); }

            public bool TryTake(out byte type, out byte[] message, out bool reset)
            {
                type = 0; message = null; reset = false;
                while (_pending.Count >= 8)
                {
                    int len = (_pending[2] << 8) | _pending[3];
                    if (_pending.Count < len) return false;
                    if (_msg.Length == 0) { _type = _pending[0]; _reset = (_pending[1] & 0x08) != 0; }
                    bool eom = (_pending[1] & 0x01) != 0;
                    _msg.Write(_pending.GetRange(8, len - 8).ToArray(), 0, len - 8);
                    _pending.RemoveRange(0, len);
                    if (eom)
                    {
                        type = _type; reset = _reset; message = _msg.ToArray(); _msg.SetLength(0);
                        return true;
                    }
                }
                return false;
            }
        }

        sealed class MarsSession
        {
            public readonly Assembler In = new Assembler();
            public uint Seq, ClientSeq, Advertised = 4;
        }

        public TdsSession(TcpClient client, Engine engine)
        {
            _client = client; _engine = engine;
            State = new Session(System.Threading.Interlocked.Increment(ref _nextId));
        }

        public void Run()
        {
            using (_client)
            {
                _stream = _client.GetStream();
                try
                {
                    var first = new byte[1];
                    while (ReadExact(first, 0, 1))
                    {
                        if (_marsOn && first[0] == 0x53) { Smp(); continue; }
                        var head = new byte[8]; head[0] = first[0];
                        if (!ReadExact(head, 1, 7)) break;
                        int len = (head[2] << 8) | head[3];
                        var body = new byte[len - 8];
                        if (!ReadExact(body, 0, body.Length)) break;
                        _plain.Add(head, 0, 8); _plain.Add(body, 0, body.Length);
                        while (_plain.TryTake(out byte type, out byte[] msg, out bool reset))
                        {
                            foreach (var pk in Handle(type, msg, reset)) _stream.Write(pk, 0, pk.Length);
                            _stream.Flush();
                            if (_tlsPending) { _tlsPending = false; StartTls(); }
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

        /// <summary>
        /// Encrypt=True: the TLS handshake travels inside PRELOGIN packets, then everything that follows is TLS.
        /// The certificate is a self-signed one made at start (clients need TrustServerCertificate=True).
        /// </summary>
        void StartTls()
        {
            var framing = new PreLoginFraming(_stream);
            var ssl = new System.Net.Security.SslStream(framing, false);
            ssl.AuthenticateAsServer(Certificate.Value, false, System.Security.Authentication.SslProtocols.Tls12, false);
            framing.HandshakeDone = true;
            _stream = ssl;
        }

        static readonly Lazy<System.Security.Cryptography.X509Certificates.X509Certificate2> Certificate = new Lazy<System.Security.Cryptography.X509Certificates.X509Certificate2>(() =>
        {
            using var rsa = System.Security.Cryptography.RSA.Create(2048);
            var req = new System.Security.Cryptography.X509Certificates.CertificateRequest("CN=localhost", rsa,
                System.Security.Cryptography.HashAlgorithmName.SHA256, System.Security.Cryptography.RSASignaturePadding.Pkcs1);
            using var cert = req.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(1));
            return System.Security.Cryptography.X509Certificates.X509CertificateLoader.LoadPkcs12(
                cert.Export(System.Security.Cryptography.X509Certificates.X509ContentType.Pfx), null);
        });

        /// <summary>During the TLS handshake each TLS write goes out as a PRELOGIN packet and reads take the packets' contents.</summary>
        sealed class PreLoginFraming : Stream
        {
            readonly Stream _inner;
            int _left;
            public bool HandshakeDone;
            public PreLoginFraming(Stream inner) { _inner = inner; }

            public override int Read(byte[] buffer, int offset, int count)
            {
                if (HandshakeDone) return _inner.Read(buffer, offset, count);
                if (_left == 0)
                {
                    var head = new byte[8]; int got = 0;
                    while (got < 8) { int r = _inner.Read(head, got, 8 - got); if (r <= 0) return 0; got += r; }
                    _left = ((head[2] << 8) | head[3]) - 8;
                }
                int n = _inner.Read(buffer, offset, Math.Min(count, _left));
                if (n > 0) _left -= n;
                return n;
            }

            public override void Write(byte[] buffer, int offset, int count)
            {
                if (HandshakeDone) { _inner.Write(buffer, offset, count); return; }
                var pk = new byte[count + 8];
                pk[0] = TdsType.PreLogin; pk[1] = 1; pk[2] = (byte)((count + 8) >> 8); pk[3] = (byte)(count + 8);
                Buffer.BlockCopy(buffer, offset, pk, 8, count);
                _inner.Write(pk, 0, pk.Length);
            }

            public override void Flush() => _inner.Flush();
            public override bool CanRead => true;
            public override bool CanWrite => true;
            public override bool CanSeek => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
        }

        bool ReadExact(byte[] buf, int offset, int n)
        {
            int got = 0;
            while (got < n)
            {
                int r = _stream.Read(buf, offset + got, n - got);
                if (r <= 0) return false;
                got += r;
            }
            return true;
        }

        const byte Syn = 0x01, Ack = 0x02, Fin = 0x04, Data = 0x08;

        void Smp()
        {
            var h = new byte[16]; h[0] = 0x53;
            if (!ReadExact(h, 1, 15)) throw new IOException("connection closed");
            byte flags = h[1];
            ushort sid = BitConverter.ToUInt16(h, 2);
            int len = BitConverter.ToInt32(h, 4);
            uint seq = BitConverter.ToUInt32(h, 8);
            var payload = new byte[len - 16];
            if (!ReadExact(payload, 0, payload.Length)) throw new IOException("connection closed");
            if ((flags & Syn) != 0) { _mars[sid] = new MarsSession(); return; }
            if (!_mars.TryGetValue(sid, out var m)) return;
            if ((flags & Fin) != 0) { _mars.Remove(sid); return; }
            if ((flags & Data) == 0) return; // ACK: the client's window is not waited for; it queues what it gets
            m.ClientSeq = seq;
            m.In.Add(payload, 0, payload.Length);
            bool answered = false;
            while (m.In.TryTake(out byte type, out byte[] msg, out bool reset))
            {
                foreach (var pk in Handle(type, msg, reset)) SendSmp(sid, m, Data, pk);
                answered = true;
            }
            if (!answered && seq + 2 >= m.Advertised) SendSmp(sid, m, Ack, Array.Empty<byte>());
            _stream.Flush();
        }

        void SendSmp(ushort sid, MarsSession m, byte flags, byte[] payload)
        {
            m.Advertised = m.ClientSeq + 16;
            var h = new byte[16 + payload.Length];
            h[0] = 0x53; h[1] = flags;
            BitConverter.GetBytes(sid).CopyTo(h, 2);
            BitConverter.GetBytes(h.Length).CopyTo(h, 4);
            BitConverter.GetBytes(flags == Data ? ++m.Seq : m.Seq).CopyTo(h, 8);
            BitConverter.GetBytes(m.Advertised).CopyTo(h, 12);
            payload.CopyTo(h, 16);
            _stream.Write(h, 0, h.Length);
        }

        /// <summary>Answers one TDS message; returns the reply packets.</summary>
        List<byte[]> Handle(byte type, byte[] msg, bool reset)
        {
            var w = new TdsWriter { PacketSize = _packetSize };
            if (reset) _engine.Reset(State);
            switch (type)
            {
                case TdsType.PreLogin: PreLogin(msg, w); break;
                case TdsType.Login7: Login(msg, w); break;
                case TdsType.SqlBatch: Batch(msg, w); break;
                case TdsType.Rpc: Rpc(msg, w); break;
                case TdsType.BulkLoad: BulkLoad(msg, w); break;
                case TdsType.TransactionManager: Tran(msg, w); break;
                case TdsType.Attention: w.Done(0xFD, TdsWriter.DoneAttn, 0, 0); break;
                default:
                    w.Message(true, 4002, 1, 16, "The stand-in does not handle TDS message type " + type + ".", null, 0);
                    w.Done(0xFD, TdsWriter.DoneError, 0, 0); break;
            }
            var packets = w.TakePackets();
            if (type == TdsType.Login7) _packetSize = w.PacketSize;
            return packets;
        }

        void PreLogin(byte[] msg, TdsWriter w)
        {
            // the client's MARS option (token 4) is granted as asked; encryption (token 1) only when it is required
            bool mars = false, encrypt = false;
            for (int i = 0; i + 4 < msg.Length && msg[i] != 0xFF; i += 5)
            {
                int at = (msg[i + 1] << 8) | msg[i + 2];
                if (at >= msg.Length) continue;
                if (msg[i] == 4) mars = msg[at] == 1;
                if (msg[i] == 1) encrypt = msg[at] == 1 || msg[at] == 3;
            }
            _marsOn = mars;
            _tlsPending = encrypt;
            // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS, terminator
            var opts = new List<(byte token, byte[] data)>
            {
                (0, new byte[] { 16, 0, 0x10, 0x00, 0, 0 }),
                (1, new byte[] { (byte)(encrypt ? 1 : 2) }),
                (2, new byte[] { 0 }),
                (3, new byte[0]),
                (4, new byte[] { (byte)(mars ? 1 : 0) }),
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
                    p.UseDefault = (flags & 2) != 0;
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
