// Stand-in for CTEPDotNetLib: the terminal service of a machine with no payment terminal attached.
namespace CTEPDotNetLib
{
    /// <summary>What the service reports to the program.</summary>
    public interface IServiceListener
    {
        void OnServiceStart();
        void OnServiceStop();
        void OnServiceError();
        void OnTerminalConnect(Terminal terminal);
        void OnTerminalDisconnect(Terminal terminal);
    }

    /// <summary>
    /// Waits for payment terminals on a serial port number or a TCP port. No terminal is attached,
    /// so OnTerminalConnect is never raised.
    /// </summary>
    public class Service
    {
        private readonly IServiceListener mListener;
        private bool mStarted;

        public Service(int port, IServiceListener listener)
            : this(port.ToString(), listener)
        {
        }

        public Service(string port, IServiceListener listener)
        {
            Port = port;
            mListener = listener;
        }

        public string Port { get; }

        public void startService()
        {
            if (mStarted) return;
            mStarted = true;
            mListener?.OnServiceStart();
        }

        public void stopService()
        {
            if (!mStarted) return;
            mStarted = false;
            mListener?.OnServiceStop();
        }
    }

    /// <summary>A terminal the service found; only the service makes them, and here it finds none.</summary>
    public class Terminal : System.IDisposable
    {
        private readonly string mModel;
        private readonly string mIdentifier;
        private readonly bool mConnected;

        internal Terminal(string aModel, string aIdentifier, bool aConnected)
        {
            mModel = aModel;
            mIdentifier = aIdentifier;
            mConnected = aConnected;
        }

        public string model() => mModel;

        public string identifier() => mIdentifier;

        public bool connected() => mConnected;

        public void Dispose()
        {
        }
    }
}
