// Stand-in for PayWorld.API: the TCP link to a PAX/PayWorld terminal. Where no terminal listens, the connection fails.
using System;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace PayWorld.API
{
    /// <summary>
    /// Connects to the terminal at an address and port, sends one XML message, and raises
    /// MessageReceived for each message that comes back while ContinueListening holds.
    /// </summary>
    public class PayWorldTcpClient : IDisposable
    {
        private readonly TcpClient mClient;
        private Thread mReader;

        /// <summary>Opens the connection; throws a SocketException when no terminal answers within aTimeoutMs.</summary>
        public PayWorldTcpClient(string aAddress, int aPort, int aTimeoutMs)
        {
            mClient = new TcpClient();
            IAsyncResult connecting = mClient.BeginConnect(aAddress, aPort, null, null);
            if (!connecting.AsyncWaitHandle.WaitOne(aTimeoutMs) || !mClient.Connected)
            {
                mClient.Close();
                throw new SocketException((int)SocketError.TimedOut);
            }
            mClient.EndConnect(connecting);
            mClient.ReceiveTimeout = aTimeoutMs;
        }

        public event EventHandler MessageReceived;

        /// <summary>Keep reading messages after this one.</summary>
        public bool ContinueListening { get; set; } = true;

        public string LastMassageReveived { get; private set; }

        public void SendMessage(string aMessage)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(aMessage);
            mClient.GetStream().Write(bytes, 0, bytes.Length);
            if (mReader != null) return;
            mReader = new Thread(ReadMessages) { IsBackground = true, Name = "PayWorldTcpClient" };
            mReader.Start();
        }

        /// <summary>Stops listening and closes the connection.</summary>
        public void Abort(string aReason)
        {
            ContinueListening = false;
            mClient.Close();
        }

        public void Dispose()
        {
            Abort("Dispose");
        }

        private void ReadMessages()
        {
            var buffer = new byte[8192];
            try
            {
                NetworkStream stream = mClient.GetStream();
                while (ContinueListening)
                {
                    int count = stream.Read(buffer, 0, buffer.Length);
                    if (count <= 0) return;
                    LastMassageReveived = Encoding.UTF8.GetString(buffer, 0, count);
                    MessageReceived?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (IOException)
            {
                // closed by Abort or by the terminal
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
