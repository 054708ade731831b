using System;
using System.Threading;

namespace Drabezo.Utilities.SmartCard
{
    /// <summary>
    /// A smart-card reader through PC/SC: lists the readers, connects to a card, and watches one
    /// reader for cards being inserted or removed. Each instance holds its own PC/SC context.
    /// </summary>
    public class CardNative
    {
        private IntPtr mContext = IntPtr.Zero;
        private IntPtr mCard = IntPtr.Zero;
        private int mActiveProtocol;
        private Thread mWatchThread;
        private volatile bool mWatching;
        private IntPtr mWatchContext = IntPtr.Zero;

        public event CardInsertedEventHandler OnCardInserted;
        public event CardRemovedEventHandler OnCardRemoved;

        /// <summary>
        /// The names of the readers attached. No readers, or no smart-card service to ask, gives an
        /// empty array.
        /// </summary>
        public string[] ListReaders()
        {
            if (!EstablishContext()) return new string[0];
            int rc = PcscNative.ListReaders(mContext, out string[] readers);
            if (rc == PcscNative.SCARD_S_SUCCESS) return readers;
            if (rc == PcscNative.SCARD_E_NO_SERVICE) ReleaseContext();
            return new string[0];
        }

        /// <summary>Connects to the card in aReader; throws when there is no card or the reader refuses.</summary>
        public void Connect(string aReader, SHARE aShare, PROTOCOL aProtocol)
        {
            if (!EstablishContext()) throw Failure("No smart card service", PcscNative.SCARD_E_NO_SERVICE);
            if (mCard != IntPtr.Zero) Disconnect(DISCONNECT.Leave);
            int rc = PcscNative.Connect(mContext, aReader, (int)aShare, (int)aProtocol, out mCard, out mActiveProtocol);
            if (rc != PcscNative.SCARD_S_SUCCESS)
            {
                mCard = IntPtr.Zero;
                throw Failure("Connect to '" + aReader + "' failed", rc);
            }
        }

        public void Disconnect(DISCONNECT aDisposition)
        {
            if (mCard == IntPtr.Zero) return;
            PcscNative.Disconnect(mCard, (int)aDisposition);
            mCard = IntPtr.Zero;
        }

        public void ReleaseContext()
        {
            if (mCard != IntPtr.Zero) Disconnect(DISCONNECT.Leave);
            if (mContext == IntPtr.Zero) return;
            PcscNative.ReleaseContext(mContext);
            mContext = IntPtr.Zero;
        }

        /// <summary>
        /// Watches aReader on a background thread and raises OnCardInserted/OnCardRemoved there,
        /// with aTag as the argument. A card already in the reader raises OnCardInserted first.
        /// </summary>
        public void StartCardEvents(string aReader, object aTag)
        {
            StopCardEvents();
            if (PcscNative.EstablishContext(out IntPtr watchContext) != PcscNative.SCARD_S_SUCCESS)
                throw Failure("No smart card service", PcscNative.SCARD_E_NO_SERVICE);
            mWatchContext = watchContext;
            mWatching = true;
            mWatchThread = new Thread(() => WatchReader(watchContext, aReader, aTag)) { IsBackground = true, Name = "CardEvents " + aReader };
            mWatchThread.Start();
        }

        public void StopCardEvents()
        {
            Thread thread = mWatchThread;
            IntPtr context = mWatchContext;
            mWatching = false;
            mWatchThread = null;
            mWatchContext = IntPtr.Zero;
            if (thread == null) return;
            try { PcscNative.Cancel(context); } catch (Exception) { }
            thread.Join(3000);
            PcscNative.ReleaseContext(context);
        }

        /// <summary>Sends one APDU to the connected card and returns the answer with its status word.</summary>
        internal byte[] Transmit(byte[] aApdu)
        {
            if (mCard == IntPtr.Zero) throw Failure("Not connected", 0);
            int rc = PcscNative.Transmit(mCard, mActiveProtocol, aApdu, out byte[] answer);
            if (rc != PcscNative.SCARD_S_SUCCESS) throw Failure("Transmit failed", rc);
            return answer;
        }

        private static InvalidOperationException Failure(string aMessage, int aCode) =>
            new InvalidOperationException(aMessage + string.Format(" (PC/SC 0x{0:X8})", aCode));

        private bool EstablishContext()
        {
            if (mContext != IntPtr.Zero) return true;
            try
            {
                if (PcscNative.EstablishContext(out mContext) == PcscNative.SCARD_S_SUCCESS) return true;
            }
            catch (DllNotFoundException)
            {
                // no PC/SC library on this machine: the same as no service
            }
            mContext = IntPtr.Zero;
            return false;
        }

        private void WatchReader(IntPtr aContext, string aReader, object aTag)
        {
            int current = PcscNative.SCARD_STATE_UNAWARE;
            bool present = false;
            while (mWatching)
            {
                int rc = PcscNative.GetStatusChange(aContext, aReader, 1000, current, out int eventState);
                if (rc == PcscNative.SCARD_E_TIMEOUT) continue;
                if (rc != PcscNative.SCARD_S_SUCCESS)
                {
                    // Cancelled by StopCardEvents, or the reader went away: stop watching.
                    if (rc == PcscNative.SCARD_E_CANCELLED || !mWatching) return;
                    Thread.Sleep(1000);
                    continue;
                }
                current = eventState & ~PcscNative.SCARD_STATE_CHANGED;
                bool nowPresent = (eventState & PcscNative.SCARD_STATE_PRESENT) != 0;
                if (nowPresent == present || !mWatching) continue;
                present = nowPresent;
                if (present) OnCardInserted?.Invoke(aTag);
                else OnCardRemoved?.Invoke(aTag);
            }
        }
    }
}
