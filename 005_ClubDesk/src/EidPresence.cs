using System;
using System.Collections.Generic;
using System.Windows.Threading;

namespace Club_Desk
{
    /// <summary>
    /// Wijst uit of er nu een eID in een contactlezer zit, door de lezers op de UI-thread
    /// geregeld te peilen.
    /// </summary>
    internal static class EidPresence
    {
        /// <summary>
        /// De contactlezers die er volgens Windows zijn; om de <see cref="RescanMs"/> opnieuw opgevraagd.
        /// </summary>
        static List<string> _readers = new List<string>();
        static DateTime _confirmedAt = DateTime.MinValue;
        static DateTime _scannedAt = DateTime.MinValue;

        /// <summary>
        /// Wordt aangeroepen als de kaart er ineens niet meer is of juist aankomt.
        /// </summary>
        public static event Action<bool> PresenceChanged;

        /// <summary>Om de hoeveel tijd de lezers gepeild worden.</summary>
        const int PollMs = 350;

        /// <summary>
        /// <see cref="CardPresent"/> gaat terug naar false zodra de laatste bevestiging
        /// ouder is dan deze drempel.
        /// </summary>
        const double StaleMs = 2500;

        /// <summary>
        /// Om de hoeveel tijd de lezers opnieuw opgevraagd worden, zodat een nieuw ingeprikte
        /// lezer meegenomen wordt.
        /// </summary>
        const double RescanMs = 5000;

        static DispatcherTimer _timer;
        static bool _present;
        static uint _ctx;
        static bool _haveCtx;

        /// <summary>
        /// Counts as present regardless of polling.
        /// </summary>
        static bool _previewLatch;

        /// <summary>Zit er volgens de laatste, recente peiling een kaart in een lezer.</summary>
        public static bool CardPresent => _previewLatch || (_present && (DateTime.Now - _confirmedAt).TotalMilliseconds <= StaleMs);
        public static bool Watching => _timer != null;

        /// <summary>
        /// Start de bewaking op de UI-thread.
        /// </summary>
        public static void Start()
        {
            var dispatcher = System.Windows.Application.Current?.Dispatcher;
            if (dispatcher == null) return;
            // The timer and the state are owned by the UI thread; calls from other threads are
            // marshalled there.
            if (!dispatcher.CheckAccess()) { dispatcher.Invoke((Action)Start); return; }

            // Stop first so a second Start does not leave two timers or a leaked context.
            Stop();
            Rescan();
            if (_readers.Count == 0)
                DebugLog.Info("eID-aanwezigheid niet bewaakt: geen contactlezer aangesloten", "Scanner");

            _timer = new DispatcherTimer(DispatcherPriority.Normal) { Interval = TimeSpan.FromMilliseconds(PollMs) };
            _timer.Tick += (s, e) => Poll();
            _timer.Start();
            DebugLog.Info("eID-aanwezigheid bewaakt op: " + (_readers.Count == 0 ? "(nog geen lezer)" : string.Join(", ", _readers.ToArray())), "Scanner");
        }

        public static void Stop()
        {
            if (_timer != null) { try { _timer.Stop(); } catch { } _timer = null; }
            ReleaseContext();
            _present = false;
            _confirmedAt = DateTime.MinValue;
            _scannedAt = DateTime.MinValue;
            _readers = new List<string>();
        }

        static void Poll()
        {
            try
            {
                // De lezers slechts om de RescanMs opnieuw opvragen.
                if ((DateTime.Now - _scannedAt).TotalMilliseconds > RescanMs) Rescan();

                // With no reader or no context the card counts as absent, so blocked actions are
                // released.
                if (_readers.Count == 0) { ProbeFailed(); return; }

                if (!EnsureContext()) { ProbeFailed(); return; }

                var states = new SCARD_READERSTATE[_readers.Count];
                for (int i = 0; i < _readers.Count; i++)
                    states[i] = new SCARD_READERSTATE { szReader = _readers[i], dwCurrentState = 0, rgbAtr = new byte[36] };  // SCARD_STATE_UNAWARE

                // Mislukt de aanroep, dan kan de context ongeldig geworden zijn (lezer eruitgetrokken,
                // service herstart); vrijgeven zodat de volgende tick een nieuwe opzet.
                if (ValvozoSCardI2C.SCardGetStatusChange(_ctx, 0, states, (uint)states.Length) != 0)
                {
                    ReleaseContext();
                    ProbeFailed();
                    return;
                }

                bool any = false;
                foreach (var st in states)
                    // 0x04 | 0x08: SCARD_STATE_UNKNOWN | SCARD_STATE_UNAVAILABLE; 0x20: SCARD_STATE_PRESENT
                    if ((st.dwEventState & 0x0Cu) == 0 && (st.dwEventState & 0x20u) != 0)
                    { any = true; break; }
                SetPresent(any);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("eID-aanwezigheid pollen mislukt: " + ex.Message, "Scanner");
                ReleaseContext();
                ProbeFailed();
            }
        }

        /// <summary>
        /// Vraagt de aangesloten contactlezers opnieuw op.
        /// </summary>
        static void Rescan()
        {
            _scannedAt = DateTime.Now;
            try
            {
                var now = SmartCardReader.AttachedContactReaders();
                if (now.Count != _readers.Count)
                    DebugLog.Info("eID-aanwezigheid: contactlezers nu " + (now.Count == 0 ? "(geen)" : string.Join(", ", now.ToArray())), "Scanner");
                _readers = now;
            }
            catch (Exception ex) { DebugLog.Warn("contactlezers herlezen mislukt: " + ex.Message, "Scanner"); }
        }

        static void SetPresent(bool aPresent)
        {
            // Read before the update so Announce can report only real transitions, including
            // expiry through staleness.
            bool was = CardPresent;
            _present = aPresent; _confirmedAt = DateTime.Now;
            Announce(was);
        }

        /// <summary>Een mislukte peiling telt als geen kaart.</summary>
        static void ProbeFailed() { bool was = CardPresent; _present = false; Announce(was); }

        static void Announce(bool aWas)
        {
            bool now = CardPresent;
            if (now == aWas) return;
            DebugLog.Info("eID-lezer: " + (now ? "kaart ingestoken" : "kaart verwijderd"), "Scanner");
            // Handler exceptions are logged so one bad subscriber cannot stop polling.
            try { PresenceChanged?.Invoke(now); }
            catch (Exception ex) { DebugLog.Warn("aanwezigheid-handler faalde: " + ex.Message, "Scanner"); }
        }

        /// <summary>Zet de context eenmalig op, niet bij elke tick.</summary>
        static bool EnsureContext()
        {
            if (_haveCtx) return true;
            uint ctx = 0;
            if (ValvozoSCardI2C.SCardEstablishContext(2, 0, 0, ref ctx) != 0) return false;  // SCARD_SCOPE_SYSTEM
            _ctx = ctx; _haveCtx = true;
            return true;
        }

        static void ReleaseContext()
        {
            if (!_haveCtx) return;
            try { ValvozoSCardI2C.SCardReleaseContext(_ctx); } catch { }
            _haveCtx = false; _ctx = 0;
        }
    }
}
