/*
 * Receives text commands from another process as a stream of WM_USER window messages, one byte per
 * message, and raises CommandReceived with the decoded text. Attach hooks WndProc into the message
 * loop of one WPF window. WndProc collects the low byte of each LParam in a shared buffer until a
 * zero byte arrives, then decodes the bytes as UTF-8 and fires the event. Detach removes the hook
 * and drops any half-received command. Only the first successful Attach takes effect until Detach
 * runs.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace Club_Desk
{
    /// <summary>
    /// Kanaal van een andere exe naar ClubDesk via WM_USER-berichten. Elk bericht brengt in LParam één byte van een
    /// UTF-8-opdracht; een 0 sluit de opdracht af, waarna CommandReceived de volledige tekst krijgt.
    /// </summary>
    internal static class BarMessageListener
    {
        /// <summary>
        /// 0x0400 is the Win32 WM_USER value; every message with this number counts as one command
        /// byte, whatever its WParam.
        /// </summary>
        private const int WmBarCommand = 0x0400;
        private const int MaxCommandBytes = 512;

        private static HwndSource _source;
        /// <summary>
        /// Shared by WndProc and Detach under lock; holds the bytes of the command being received
        /// and is emptied after each terminator, overflow or error.
        /// </summary>
        private static readonly List<byte> _buffer = new List<byte>();

        public static event Action<string> CommandReceived;

        public static void Attach(Window aWindow)
        {
            DebugLog.Method();
            // A second Attach while a hook is in place does nothing, so the hook is never added
            // twice.
            if (aWindow == null || _source != null)
            {
                return;
            }
            try
            {
                // EnsureHandle creates the Win32 window if it does not exist yet, so this also
                // works before the window has been shown.
                _source = HwndSource.FromHwnd(new WindowInteropHelper(aWindow).EnsureHandle());
                if (_source == null)
                {
                    DebugLog.Warn("berichtenkanaal met de exe niet actief: geen vensterhandle", "AppMsg");
                    return;
                }
                _source.AddHook(WndProc);
                DebugLog.Info("berichtenkanaal met de exe actief (WM_USER)", "AppMsg");
            }
            catch (Exception lEx)
            {
                _source = null;
                DebugLog.Error("berichtenkanaal starten mislukt: " + lEx.Message, "AppMsg");
            }
        }

        public static void Detach()
        {
            DebugLog.Method();
            try
            {
                _source?.RemoveHook(WndProc);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("berichtenkanaal stoppen mislukt: " + lEx.Message, "AppMsg");
            }
            _source = null;
            lock (_buffer)
            {
                _buffer.Clear();
            }
        }

        private static IntPtr WndProc(IntPtr aHwnd, Int32 aMsg, IntPtr aWParam, IntPtr aLParam, ref Boolean aHandled)
        {
            if (aMsg != WmBarCommand)
            {
                return IntPtr.Zero;
            }
            String lCommand = null;
            try
            {
                // Only the low byte of LParam counts: an LParam of 0x141 yields 0x41.
                Byte lCode = (Byte)aLParam.ToInt64(); // 0 = laatste, niet-nul = volgend deel
                lock (_buffer)
                {
                    if (lCode != 0)
                    {
                        // With 512 bytes already collected, the next non-zero byte is dropped
                        // together with the collected ones; later bytes start a new collection, so
                        // the terminator then delivers only what arrived after the overflow.
                        if (_buffer.Count >= MaxCommandBytes)
                        {
                            DebugLog.Warn("bericht van de exe te lang - genegeerd", "AppMsg");
                            _buffer.Clear();
                        }
                        else
                        {
                            _buffer.Add(lCode);
                        }
                    }
                    else
                    {
                        // Bytes are decoded only at the terminator, so a multi-byte UTF-8
                        // character spread over several messages comes out whole; surrounding
                        // whitespace is trimmed.
                        lCommand = Encoding.UTF8.GetString(_buffer.ToArray()).Trim();
                        _buffer.Clear();
                    }
                }
            }
            catch (Exception lEx)
            {
                lock (_buffer)
                {
                    _buffer.Clear();
                }
                DebugLog.Error("bericht van de exe lezen mislukt: " + lEx.Message, "AppMsg");
            }
            // Every WM_USER message is marked handled, also when reading it failed.
            aHandled = true;
            // A terminator with nothing collected, or with only whitespace, raises no event.
            if (!String.IsNullOrEmpty(lCommand))
            {
                DebugLog.Info("bericht van de exe: " + lCommand, "AppMsg");
                try
                {
                    // Handlers run on the window's thread outside the lock, and their exceptions
                    // are logged instead of reaching the message loop.
                    CommandReceived?.Invoke(lCommand);
                }
                catch (Exception lEx)
                {
                    DebugLog.Error("bericht '" + lCommand + "' mislukt: " + lEx.Message, "AppMsg");
                }
            }
            return IntPtr.Zero;
        }
    }
}
