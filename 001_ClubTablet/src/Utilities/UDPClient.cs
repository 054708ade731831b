/*
 * Sends and receives ASCII text over UDP. Given a port, it binds to it and keeps an asynchronous
 * receive loop going that passes each datagram to IncommingMessage; without one it only sends, to
 * port 15000 by default. Send runs on a worker task, drops a broadcast made within five seconds of
 * the previous send, and swallows all errors.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace ClubTablet.Utilities
{
    public class UDPClient
    {
        public Action<string> IncommingMessage;
        private int PORT_NUMBER = 15000;
        private DateTime? lastsend = null;
        private System.Threading.Thread t = null;
        private readonly UdpClient udp = null;
        private IAsyncResult ar_ = null;

        public UDPClient(int? _port)
        {
            if (t != null)
            {
                throw new Exception("Already started, stop first");
            }
            if (_port != null)
            {
                this.PORT_NUMBER = _port.Value;
                try
                {
                    this.udp = new UdpClient(this.PORT_NUMBER);
                }
                catch
                {
                    // A bind failure, usually the port already in use, is rethrown as a plain
                    // Exception without the socket error.
                    throw new Exception("Instance of Softphone already running.");
                }
                this.StartListening();
            }
            else
            {
                this.PORT_NUMBER = 15000;
                this.udp = new UdpClient();
            }
        }

        public void Dispose()
        {
            try
            {
                // Closing makes the pending receive complete; EndReceive then throws, the next
                // BeginReceive fails and is swallowed, and the loop ends.
                this.udp.Close();
            }
            catch
            {
            }
        }

        // Start listening for broadcast messages
        private void StartListening()
        {
            try
            {
                // Only one receive is pending at a time; the callback starts the next one.
                this.ar_ = this.udp.BeginReceive(Receive, new object());
            }
            catch
            {
            }
        }

        // Processing received messages
        private void Receive(IAsyncResult ar)
        {
            try
            {
                // EndReceive overwrites this endpoint with the sender's; the initial value only
                // fills the ref parameter.
                var ip = new IPEndPoint(IPAddress.Any, this.PORT_NUMBER);
                var bytes = this.udp.EndReceive(ar, ref ip);
                string message = Encoding.ASCII.GetString(bytes);
                this.IncommingMessage(message);
                // The loop also restarts after a failure in EndReceive or in the handler, so one
                // bad datagram does not stop listening.
                this.StartListening();
            }
            catch
            {
                this.StartListening();
            }
        }
        /// <summary>
        /// Returns to the caller at the first await; a bad address or a send error is swallowed
        /// without any report.
        /// </summary>
        public async void Send(string message, string ipaddress = "255.255.255.255", int? port = null)
        {
            try
            {
                await Task.Run(() =>
                {
                    if (lastsend != null)
                    {
                        DateTime now = DateTime.Now;
                        TimeSpan timeSpan = now.Subtract(lastsend.Value);
                        // Only broadcasts are throttled: a broadcast 3 s after any send is dropped
                        // silently, while a unicast at that moment still goes out and resets
                        // lastsend.
                        if (timeSpan.TotalSeconds < 5 && ipaddress == "255.255.255.255")
                        {
                            return;
                        }
                    }
                    var ip = IPAddress.Parse(ipaddress);
                    // A null port falls back to PORT_NUMBER, the bound port or 15000.
                    var ipep = new IPEndPoint(ip, port ?? PORT_NUMBER);
                    byte[] bytes = Encoding.ASCII.GetBytes(message);
                    this.udp.Send(bytes, bytes.Length, ipep);
                    lastsend = DateTime.Now;
                });
            }
            catch
            {
            }
        }
    }
}
