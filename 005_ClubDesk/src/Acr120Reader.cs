using System;
using System.Text;
using System.Threading;

namespace Club_Desk
{
    /// <summary>
    /// De USB-kaartlezer ACR120 in contactloze modus: leest de UID van de
    /// aangeboden kaart en meldt elke nieuwe UID één keer.
    /// </summary>
    internal sealed class Acr120Reader
    {
        /// <summary>
        /// -1 marks no open reader; Stop only closes a handle of 0 or higher.
        /// </summary>
        private int _handle = -1;
        private Thread _thread;
        private volatile bool _running;
        private Action<string> _onCode;
        /// <summary>
        /// Touched only by the poll thread; holds the UID still on the reader, so it is not
        /// reported again.
        /// </summary>
        private string _lastScanned = string.Empty;

        /// <summary>
        /// Open de reader en start de poll-lus.
        /// Geeft false als de reader ontbreekt / niet te openen is.
        /// </summary>
        public bool Start(Action<string> onCode)
        {
            DebugLog.Method();
            if (onCode == null)
            {
                return false;
            }
            _onCode = onCode;

            try
            {
                _handle = Acr120Interop.ACR120_Open(Acr120Interop.UPORTS.ACR120_USB1);
                DebugLog.Info("ACR120_Open → handle " + _handle, "Scanner");
                // A negative handle from ACR120_Open means no reader; no thread is started then.
                if (_handle < 0)
                {
                    DebugLog.Warn("ACR120 USB-lezer niet gevonden (handle " + _handle + ")", "Scanner");
                    return false;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("ACR120 openen mislukt (native laadfout?): " + ex.Message, "Scanner");
                _handle = -1;
                return false;
            }

            _running = true;
            _thread = new Thread(this.PollLoop) { IsBackground = true, Name = "ACR120" };
            _thread.Start();
            DebugLog.Info("ACR120 poll-lus gestart", "Scanner");
            return true;
        }

        public void Stop()
        {
            DebugLog.Method("handle " + _handle);
            _running = false;
            Thread t = _thread;
            _thread = null;
            try
            {
                // Waits at most 500 ms (one poll cycle is 250 ms plus the Select call); the handle
                // is closed even if the thread has not exited yet.
                t?.Join(500);
            }
            catch
            {
                // poll-lus stopt niet netjes: we sluiten toch
            }
            if (_handle >= 0)
            {
                try
                {
                    Acr120Interop.ACR120_Close(_handle);
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("ACR120_Close mislukt: " + ex.Message, "Scanner");
                }
                _handle = -1;
            }
        }

        /// <summary>
        /// Poll elke 250 ms: ACR120_Select geeft de UID van de kaart op de
        /// lezer. Tagtypes 4 en 5 hebben een UID van 7 bytes. Zolang dezelfde
        /// kaart blijft liggen wordt hij niet opnieuw gemeld.
        /// </summary>
        private void PollLoop()
        {
            while (_running)
            {
                try
                {
                    // Buffers are recreated each poll so no bytes from a previous card remain.
                    byte[] uid = new byte[11];
                    byte uidLen = 0;
                    byte[] atq = new byte[51];
                    int card = Acr120Interop.ACR120_Select(_handle, ref atq[0], ref uidLen, ref uid[0]);
                    if (card < 0)
                    {
                        // geen kaart op de lezer: de volgende kaart mag weer gemeld worden
                        _lastScanned = string.Empty;
                    }
                    else
                    {
                        // Tag types 4 and 5 always use 7 bytes, whatever uidLen reports.
                        int n = (atq[0] == 4 || atq[0] == 5) ? 7 : uidLen;
                        StringBuilder sb = new StringBuilder(n * 2);
                        // Also capped at the 11-byte buffer, so a larger uidLen cannot read past
                        // it.
                        for (int i = 0; i < n && i < uid.Length; i++)
                        {
                            sb.Append(uid[i].ToString("X2"));
                        }
                        string scanned = sb.ToString();
                        // A card that stays on the reader is reported once; it is reported again
                        // only after a poll with no card.
                        if (scanned.Length > 0 && _lastScanned != scanned)
                        {
                            _lastScanned = scanned;
                            DebugLog.Info("ACR120 scan: '" + scanned + "' (tagtype " + atq[0].ToString() + ", len " + uidLen.ToString() + ")", "Scanner");
                            try
                            {
                                // Called on the background poll thread; an exception in the
                                // callback is logged and polling continues.
                                _onCode?.Invoke(scanned);
                            }
                            catch (Exception ex)
                            {
                                DebugLog.Warn("ACR120 scan dispatchen mislukt: " + ex.Message, "Scanner");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("ACR120 poll-fout: " + ex.Message, "Scanner");
                }

                // The sleep is outside the try, so errors do not make the loop spin faster.
                Thread.Sleep(250);
            }
        }
    }
}
