/*
 * Wraps a native bridge library in one process-wide managed service that opens a connection on a
 * port, reports terminal state and runs sale and cancel requests as tasks. Start must succeed
 * before Terminal, SaleAsync or CancelAsync do anything useful. Strings go to native code as
 * NUL-terminated UTF-8 byte arrays, and JSON comes back that DataContractJsonSerializer maps onto
 * the result classes. Each sale or cancel takes an id from one shared counter and parks its
 * TaskCompletionSource in a dictionary until the native callback returns that id. Stop and
 * ResetTransaction complete any still-pending task with a failed result.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Runtime.Serialization.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Drabezo.TorveNo.Ctep
{
    public sealed class CtepOptions
    {
        public bool TraceLogging { get; set; }
        public bool CertificationLogging { get; set; }
        public string LogPath { get; set; }
        public int HeartbeatMs { get; set; }
        public string Currency { get; set; }

        /// <summary>
        /// The JSON is built by hand. Both booleans are always written, logPath only when
        /// non-empty, heartbeatMs only when positive, and currency only when non-empty. For
        /// example, TraceLogging=true and LogPath C:\x with nothing else set gives
        /// {"traceLogging":true,"certificationLogging":false,"logPath":"C:\\x"}.
        /// </summary>
        internal string ToJson()
        {
            var s = new System.Text.StringBuilder("{");
            s.Append("\"traceLogging\":").Append(TraceLogging ? "true" : "false");
            s.Append(",\"certificationLogging\":").Append(CertificationLogging ? "true" : "false");
            // Backslashes are doubled before quotes are escaped, so the backslash added in front
            // of each quote is not doubled again.
            if (!string.IsNullOrEmpty(LogPath)) s.Append(",\"logPath\":\"").Append(LogPath.Replace("\\", "\\\\").Replace("\"", "\\\"")).Append('"');
            if (HeartbeatMs > 0) s.Append(",\"heartbeatMs\":").Append(HeartbeatMs);
            if (!string.IsNullOrEmpty(Currency)) s.Append(",\"currency\":\"").Append(Currency).Append('"');
            return s.Append('}').ToString();
        }
    }

    /// <summary>
    /// Filled from JSON that the native side writes into the terminal-info buffer or sends with a
    /// terminal-connect event. Members bind by the DataMember names, not by the property names.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public sealed class CtepTerminalInfo
    {
        [System.Runtime.Serialization.DataMember(Name = "connected")] public bool Connected { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "terminalId")] public string TerminalId { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "model")] public string Model { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "serialNumber")] public string SerialNumber { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "deviceType")] public string DeviceType { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "softwareVersion")] public string SoftwareVersion { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "connection")] public string Connection { get; set; }
        /// <summary>
        /// When connected, a missing Model leaves a leading space, which Trim removes, so only the
        /// id shows.
        /// </summary>
        public override string ToString() => Connected ? (Model + " " + TerminalId).Trim() : "(not connected)";
    }

    /// <summary>
    /// Used directly for cancel results and service-error events, and as the base of sale results.
    /// RequestId comes from the JSON, or is set here when the managed side builds a failure itself.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class CtepResult
    {
        [System.Runtime.Serialization.DataMember(Name = "requestId")] public long RequestId { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "ok")] public bool Ok { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "errorCode")] public int ErrorCode { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "causeCode")] public int CauseCode { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "description")] public string Description { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "exception")] public string Exception { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "terminalId")] public string TerminalId { get; set; }
    }

    [System.Runtime.Serialization.DataContract]
    public sealed class CtepSaleResult : CtepResult
    {
        [System.Runtime.Serialization.DataMember(Name = "authorizedAmount")] public decimal AuthorizedAmount { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "authorizationCode")] public string AuthorizationCode { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "cardBrandName")] public string CardBrandName { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "cardBrandIdentifier")] public string CardBrandIdentifier { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "clippedPan")] public string ClippedPan { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "merchantText")] public string MerchantText { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "clientTicket")] public string ClientTicket { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "merchantTicket")] public string MerchantTicket { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "signatureRequired")] public bool SignatureRequired { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "contactless")] public bool Contactless { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "backupMode")] public bool BackupMode { get; set; }
        [System.Runtime.Serialization.DataMember(Name = "saleSystemActionId")] public long SaleSystemActionId { get; set; }
    }

    [System.Runtime.Serialization.DataContract]
    public sealed class CtepTerminalEvent
    {
        [System.Runtime.Serialization.DataMember(Name = "terminalId")] public string TerminalId { get; set; }
        /// <summary>
        /// The events payload is kept as a raw string and is not parsed further.
        /// </summary>
        [System.Runtime.Serialization.DataMember(Name = "events")] public string Events { get; set; }
    }

    internal static class CtepJson
    {
        /// <summary>
        /// A null or empty input returns null instead of throwing. Malformed JSON throws from
        /// ReadObject, and every caller catches that. The text is re-encoded as UTF-8 because the
        /// serializer reads from a byte stream.
        /// </summary>
        internal static T Parse<T>(string json) where T : class
        {
            if (string.IsNullOrEmpty(json)) return null;
            var ser = new DataContractJsonSerializer(typeof(T));
            using (var ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(json)))
                return (T)ser.ReadObject(ms);
        }
    }

    public sealed class CtepService : IDisposable
    {
        /// <summary>
        /// The constructor is private, so the event handlers, the pending tables and the started
        /// flag are shared by the whole process.
        /// </summary>
        public static CtepService Instance { get; } = new CtepService();

        /// <summary>
        /// The native side keeps raw function pointers to these delegates. Holding them in fields
        /// of the static instance keeps them reachable, so the garbage collector cannot free a
        /// callback that native code still calls.
        /// </summary>
        private readonly NativeMethods.EventCallback _eventCallback;
        private readonly NativeMethods.ResultCallback _saleCallback;
        private readonly NativeMethods.ResultCallback _cancelCallback;
        /// <summary>
        /// One counter serves both sales and cancels. Interlocked.Increment makes the first id 1
        /// and keeps ids unique across both tables.
        /// </summary>
        private long _nextRequestId;
        private bool _started;

        public event Action ServiceStarted;
        public event Action ServiceStopped;
        public event Action<CtepResult> ServiceError;
        public event Action<CtepTerminalInfo> TerminalConnected;
        public event Action<string> TerminalDisconnected;
        public event Action<CtepTerminalEvent> TerminalEvent;

        /// <summary>
        /// An entry is added before the native call and removed exactly once: by the result
        /// callback, by a failed native call, or by FailPending. Because each of these uses
        /// TryRemove, only the one that removes the entry completes its task.
        /// </summary>
        private readonly ConcurrentDictionary<long, TaskCompletionSource<CtepSaleResult>> _pendingSales =
            new ConcurrentDictionary<long, TaskCompletionSource<CtepSaleResult>>();
        private readonly ConcurrentDictionary<long, TaskCompletionSource<CtepResult>> _pendingCancels =
            new ConcurrentDictionary<long, TaskCompletionSource<CtepResult>>();

        private CtepService()
        {
            _eventCallback = OnNativeEvent;
            _saleCallback = OnNativeSaleResult;
            _cancelCallback = OnNativeCancelResult;
        }

        public static string LibraryVersion
        {
            get { NativeMethods.EnsureLoaded(); return NativeMethods.FromUtf8(NativeMethods.ctepb_version()); }
        }

        public static string NativeDirectory => NativeMethods.NativeDirectory;
        /// <summary>
        /// This is null unless OldRuntimeLoaded finds the runtime version it checks for.
        /// </summary>
        public static string RuntimeWarning => NativeMethods.OldRuntimeLoaded();
        public bool IsStarted => _started;

        /// <summary>
        /// A null options value serializes to just the two false booleans. A non-zero native return
        /// means failure, and the message is read from the 512-byte err buffer up to its first NUL.
        /// _started is set only after the native start succeeds.
        /// </summary>
        public void Start(string port, CtepOptions options = null)
        {
            NativeMethods.EnsureLoaded();
            var err = new byte[512];
            if (NativeMethods.ctepb_start(NativeMethods.Utf8(port), NativeMethods.Utf8((options ?? new CtepOptions()).ToJson()),
                                          _eventCallback, err, err.Length) != 0)
                throw new InvalidOperationException("C-TEP start failed: " + NativeMethods.FromUtf8(err));
            _started = true;
        }

        /// <summary>
        /// Repeated calls are harmless because of the _started check. Pending tasks are completed
        /// with Ok=false and "service stopped", so code awaiting them gets a result instead of
        /// waiting forever.
        /// </summary>
        public void Stop()
        {
            if (!_started) return;
            _started = false;
            NativeMethods.ctepb_stop();
            FailPending("service stopped");
        }

        public void Dispose() => Stop();

        /// <summary>
        /// Each read makes a native call and parses the buffer again. It returns null when the
        /// service is not started or when the native call returns anything other than 1.
        /// </summary>
        public CtepTerminalInfo Terminal
        {
            get
            {
                if (!_started) return null;
                var buf = new byte[2048];
                return NativeMethods.ctepb_terminal_info(buf, buf.Length) == 1
                     ? CtepJson.Parse<CtepTerminalInfo>(NativeMethods.FromUtf8(buf)) : null;
            }
        }

        public bool IsTerminalConnected => Terminal != null;

        /// <summary>
        /// The amount is rounded with decimal.Round's default to-even rule and formatted in the
        /// invariant culture, so 12.345 becomes "12.34", 12.355 becomes "12.36" and 7 becomes
        /// "7.00".
        /// </summary>
        public Task<CtepSaleResult> SaleAsync(decimal amount, string merchantText = null,
                                              uint saleSystemActionId = 0, CancellationToken ct = default)
        {
            if (!_started) throw new InvalidOperationException("C-TEP service not started");
            if (amount <= 0) throw new ArgumentOutOfRangeException(nameof(amount));

            long id = Interlocked.Increment(ref _nextRequestId);
            // Continuations run asynchronously, so code awaiting the task does not run on the
            // native callback thread inside TrySetResult.
            var tcs = new TaskCompletionSource<CtepSaleResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The entry is registered before the native call, so a callback that arrives at once
            // on another thread still finds it.
            _pendingSales[id] = tcs;

            var err = new byte[512];
            string amountText = decimal.Round(amount, 2).ToString("0.00", CultureInfo.InvariantCulture);
            if (NativeMethods.ctepb_sale(NativeMethods.Utf8(amountText), NativeMethods.Utf8(merchantText),
                                         saleSystemActionId, id, _saleCallback, err, err.Length) != 0) {
                _pendingSales.TryRemove(id, out _);
                throw new InvalidOperationException("C-TEP sale failed: " + NativeMethods.FromUtf8(err));
            }

            // The token does not cancel the task itself. It asks the terminal to cancel, and the
            // sale task completes only when the native side reports back. If the token is already
            // cancelled, Register runs the callback immediately. The registration is disposed once
            // the sale task finishes.
            if (ct.CanBeCanceled) {
                var reg = ct.Register(() => { try { CancelAsync(); } catch { /* terminal cancel is best-effort */ } });
                tcs.Task.ContinueWith(_ => reg.Dispose(), TaskScheduler.Default);
            }
            return tcs.Task;
        }

        /// <summary>
        /// The native cancel receives only its own new request id, not the id of any sale. Its
        /// result arrives through the separate cancel table and callback.
        /// </summary>
        public Task<CtepResult> CancelAsync()
        {
            if (!_started) throw new InvalidOperationException("C-TEP service not started");
            long id = Interlocked.Increment(ref _nextRequestId);
            var tcs = new TaskCompletionSource<CtepResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pendingCancels[id] = tcs;
            var err = new byte[512];
            if (NativeMethods.ctepb_cancel(id, _cancelCallback, err, err.Length) != 0) {
                _pendingCancels.TryRemove(id, out _);
                throw new InvalidOperationException("C-TEP cancel failed: " + NativeMethods.FromUtf8(err));
            }
            return tcs.Task;
        }

        /// <summary>
        /// The result is false when the service is not started or the native reset returns
        /// non-zero. Pending tasks are failed with "transaction reset" in either case.
        /// </summary>
        public bool ResetTransaction()
        {
            bool ok = _started && NativeMethods.ctepb_reset_transaction() == 0;
            FailPending("transaction reset");
            return ok;
        }

        /// <summary>
        /// ConcurrentDictionary.Keys returns a snapshot, so the loop is not disturbed by concurrent
        /// removals. If a native callback removes the same id first, it delivers the real result
        /// and this loop skips that id. Callers always get a result object rather than an
        /// exception, so they must check Ok.
        /// </summary>
        private void FailPending(string reason)
        {
            foreach (var id in _pendingSales.Keys)
                if (_pendingSales.TryRemove(id, out var t))
                    t.TrySetResult(new CtepSaleResult { RequestId = id, Ok = false, Description = reason });
            foreach (var id in _pendingCancels.Keys)
                if (_pendingCancels.TryRemove(id, out var t))
                    t.TrySetResult(new CtepResult { RequestId = id, Ok = false, Description = reason });
        }

        /// <summary>
        /// Handlers run synchronously on the native caller's thread. Unknown type codes are
        /// ignored. For a disconnect, only TerminalId is passed on, and it is null when the JSON is
        /// empty.
        /// </summary>
        private void OnNativeEvent(int type, IntPtr utf8Json)
        {
            try {
                var json = NativeMethods.FromUtf8(utf8Json);
                switch (type)
                {
                    case NativeMethods.EvtServiceStart: ServiceStarted?.Invoke(); break;
                    case NativeMethods.EvtServiceStop: ServiceStopped?.Invoke(); break;
                    case NativeMethods.EvtServiceError: ServiceError?.Invoke(CtepJson.Parse<CtepResult>(json)); break;
                    case NativeMethods.EvtTerminalConnect: TerminalConnected?.Invoke(CtepJson.Parse<CtepTerminalInfo>(json)); break;
                    case NativeMethods.EvtTerminalDisconnect: TerminalDisconnected?.Invoke(CtepJson.Parse<CtepTerminalEvent>(json)?.TerminalId); break;
                    case NativeMethods.EvtTerminalEvent: TerminalEvent?.Invoke(CtepJson.Parse<CtepTerminalEvent>(json)); break;
                }
            } catch { /* never let an exception cross back into the native dispatch thread */ }
        }

        /// <summary>
        /// An id that is unknown or already removed, for example after FailPending, is ignored. A
        /// parse failure is turned into a failed result carrying the exception message. An empty
        /// payload parses to null, so the task then completes with null.
        /// </summary>
        private void OnNativeSaleResult(long requestId, IntPtr utf8Json)
        {
            try {
                if (!_pendingSales.TryRemove(requestId, out var tcs)) return;
                CtepSaleResult r;
                try { r = CtepJson.Parse<CtepSaleResult>(NativeMethods.FromUtf8(utf8Json)); }
                catch (Exception ex) { r = new CtepSaleResult { RequestId = requestId, Ok = false, Exception = ex.Message }; }
                tcs.TrySetResult(r);
            } catch { }
        }

        /// <summary>
        /// Follows the same pattern as the sale callback, but uses the cancel table and the base
        /// result type.
        /// </summary>
        private void OnNativeCancelResult(long requestId, IntPtr utf8Json)
        {
            try {
                if (!_pendingCancels.TryRemove(requestId, out var tcs)) return;
                CtepResult r;
                try { r = CtepJson.Parse<CtepResult>(NativeMethods.FromUtf8(utf8Json)); }
                catch (Exception ex) { r = new CtepResult { RequestId = requestId, Ok = false, Exception = ex.Message }; }
                tcs.TrySetResult(r);
            } catch { }
        }
    }

    // ---------------- Native bridge ----------------

    internal static class NativeMethods
    {
        /// <summary>
        /// DllImport resolves this name to the module that EnsureLoaded already loaded by its full
        /// path.
        /// </summary>
        private const string Dll = "CtepBridge";

        /// <summary>
        /// These codes are matched against the eventType value that the native event callback
        /// passes.
        /// </summary>
        internal const int EvtServiceStart = 1, EvtServiceStop = 2, EvtServiceError = 3,
                           EvtTerminalConnect = 4, EvtTerminalDisconnect = 5, EvtTerminalEvent = 6;

        /// <summary>
        /// These use Cdecl to match the imports, and long crosses the boundary as a 64-bit integer.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void EventCallback(int eventType, IntPtr utf8Json);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)] internal delegate void ResultCallback(long requestId, IntPtr utf8Json);

        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern IntPtr ctepb_version();
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ctepb_start(byte[] port, byte[] optionsJson, EventCallback cb, byte[] err, int errLen);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern void ctepb_stop();
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern int ctepb_terminal_info(byte[] buf, int len);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ctepb_sale(byte[] amount, byte[] merchantText, uint saleSystemActionId, long requestId,
                                              ResultCallback cb, byte[] err, int errLen);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)]
        internal static extern int ctepb_cancel(long requestId, ResultCallback cb, byte[] err, int errLen);
        [DllImport(Dll, CallingConvention = CallingConvention.Cdecl)] internal static extern int ctepb_reset_transaction();

        [DllImport("kernel32", SetLastError = true, CharSet = CharSet.Unicode)]
        private static extern IntPtr LoadLibraryEx(string path, IntPtr file, uint flags);
        [DllImport("kernel32", CharSet = CharSet.Unicode)] private static extern IntPtr GetModuleHandle(string moduleName);
        [DllImport("kernel32", CharSet = CharSet.Unicode)]
        private static extern int GetModuleFileName(IntPtr module, System.Text.StringBuilder fileName, int size);

        /// <summary>
        /// When LoadLibraryEx is given an absolute path with this flag, it searches for that DLL's
        /// own dependencies starting in the DLL's directory, so the bridge picks up the runtime
        /// files placed beside it.
        /// </summary>
        private const uint LOAD_WITH_ALTERED_SEARCH_PATH = 8;
        private static readonly string[] Runtime =
        {
            "vcruntime140.dll", "vcruntime140_1.dll", "msvcp140.dll", "msvcp140_1.dll"
        };

        /// <summary>
        /// This resolves native\x64 or native\x86 under the application base, for example
        /// C:\App\native\x64 in a 64-bit process. If the bridge is not there, it falls back to the
        /// same subfolder beside this assembly without checking that it exists, and EnsureLoaded
        /// then reports a missing file.
        /// </summary>
        internal static string NativeDirectory
        {
            get
            {
                string arch = Environment.Is64BitProcess ? "x64" : "x86";
                string baseDir = AppDomain.CurrentDomain.BaseDirectory;
                string nextToAssembly = Path.Combine(baseDir, "native", arch);
                if (File.Exists(Path.Combine(nextToAssembly, Dll + ".dll"))) return nextToAssembly;
                return Path.Combine(Path.GetDirectoryName(typeof(NativeMethods).Assembly.Location) ?? string.Empty,
                                    "native", arch);
            }
        }

        /// <summary>
        /// The lock makes concurrent first callers wait for a single load, and _loaded stays false
        /// after a failure so the next call retries.
        /// </summary>
        private static readonly object LoadLock = new object();
        private static bool _loaded;

        /// <summary>
        /// It throws DllNotFoundException when the file is missing or LoadLibraryEx fails,
        /// including the Win32 error code. Results of the runtime pre-loads are ignored. Only Start
        /// and LibraryVersion call this, so the other native calls depend on Start having run
        /// first.
        /// </summary>
        internal static void EnsureLoaded()
        {
            lock (LoadLock) {
                if (_loaded) return;
                string dir = NativeDirectory;
                string dll = Path.Combine(dir, Dll + ".dll");
                if (!File.Exists(dll)) throw new DllNotFoundException("C-TEP bridge not found: " + dll);

                // Pre-load the CRT beside the bridge (only if not already in the process; never swap it in under a loaded CRT).
                foreach (var r in Runtime) {
                    string p = Path.Combine(dir, r);
                    // A runtime DLL is loaded from the native folder only if that file exists and
                    // no module with the same name is already in the process.
                    if (File.Exists(p) && GetModuleHandle(r) == IntPtr.Zero) LoadLibraryEx(p, IntPtr.Zero, LOAD_WITH_ALTERED_SEARCH_PATH);
                }
                if (LoadLibraryEx(dll, IntPtr.Zero, LOAD_WITH_ALTERED_SEARCH_PATH) == IntPtr.Zero)
                    throw new DllNotFoundException("C-TEP bridge could not be loaded (" + Marshal.GetLastWin32Error() + "): " + dll);
                _loaded = true;
            }
        }

        /// <summary>
        /// This inspects whichever msvcp140.dll the process already holds. It returns its path and
        /// FileVersion when the major part is 14 and the minor part is below 51, so 14.29 returns
        /// text and 14.51 returns null. It also returns null when the DLL is not loaded or its path
        /// or version cannot be read.
        /// </summary>
        internal static string OldRuntimeLoaded()
        {
            var h = GetModuleHandle("msvcp140.dll");
            if (h == IntPtr.Zero) return null;
            var sb = new System.Text.StringBuilder(1024);
            if (GetModuleFileName(h, sb, sb.Capacity) == 0) return null;
            try {
                var v = System.Diagnostics.FileVersionInfo.GetVersionInfo(sb.ToString());
                return (v.FileMajorPart == 14 && v.FileMinorPart < 51) ? sb + " " + v.FileVersion : null;
            } catch { return null; }
        }

        /// <summary>
        /// The appended NUL gives native code a C string. A null input stays null, so an optional
        /// merchantText is passed as a null pointer.
        /// </summary>
        internal static byte[] Utf8(string s) => s != null ? System.Text.Encoding.UTF8.GetBytes(s + "\0") : null;

        /// <summary>
        /// This scans byte by byte for the terminating zero, then copies and decodes that many
        /// bytes. The native memory is not freed here.
        /// </summary>
        internal static string FromUtf8(IntPtr p)
        {
            if (p == IntPtr.Zero) return null;
            int len = 0;
            while (Marshal.ReadByte(p, len) != 0) len++;
            var buf = new byte[len];
            Marshal.Copy(p, buf, 0, len);
            return System.Text.Encoding.UTF8.GetString(buf);
        }

        /// <summary>
        /// This decodes up to the first zero byte, or the whole buffer if there is none. For
        /// example, an err buffer holding "timeout" followed by zeros yields "timeout".
        /// </summary>
        internal static string FromUtf8(byte[] buf)
        {
            int len = Array.IndexOf(buf, (byte)0);
            return System.Text.Encoding.UTF8.GetString(buf, 0, len < 0 ? buf.Length : len);
        }
    }
}
