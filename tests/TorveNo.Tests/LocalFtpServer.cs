using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace TorveNo.Tests
{
    /// <summary>
    /// A small FTP server on 127.0.0.1 for the tests: passive mode, any sign-in, lists and serves the files of
    /// one folder.
    /// </summary>
    internal sealed class LocalFtpServer : IDisposable
    {
        private readonly TcpListener mListener = new TcpListener(IPAddress.Loopback, 0);
        private readonly string mFolder;

        public LocalFtpServer(string aFolder)
        {
            mFolder = aFolder;
            mListener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public string Host { get { return "127.0.0.1:" + ((IPEndPoint)mListener.LocalEndpoint).Port; } }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient lClient = mListener.AcceptTcpClient();
                    new Thread(() => Serve(lClient)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        private void Serve(TcpClient aClient)
        {
            using (aClient)
            using (NetworkStream lStream = aClient.GetStream())
            using (StreamReader lIn = new StreamReader(lStream, Encoding.ASCII))
            using (StreamWriter lOut = new StreamWriter(lStream, Encoding.ASCII) { NewLine = "\r\n", AutoFlush = true })
            {
                TcpListener lData = null;
                lOut.WriteLine("220 ready");
                string lLine;
                while ((lLine = lIn.ReadLine()) != null)
                {
                    int lSpace = lLine.IndexOf(' ');
                    string lCommand = (lSpace < 0 ? lLine : lLine.Substring(0, lSpace)).ToUpperInvariant();
                    string lArgument = lSpace < 0 ? string.Empty : lLine.Substring(lSpace + 1);
                    string lPath = Path.Combine(mFolder, Path.GetFileName(lArgument.TrimEnd('/')));
                    switch (lCommand)
                    {
                        case "USER": lOut.WriteLine("331 password please"); break;
                        case "PASS": lOut.WriteLine("230 signed in"); break;
                        case "PWD": lOut.WriteLine("257 \"/\""); break;
                        case "SYST": lOut.WriteLine("215 UNIX"); break;
                        case "QUIT": lOut.WriteLine("221 bye"); return;
                        case "SIZE":
                            lOut.WriteLine(File.Exists(lPath) ? "213 " + new FileInfo(lPath).Length : "550 no such file");
                            break;
                        case "PASV":
                            lData = new TcpListener(IPAddress.Loopback, 0);
                            lData.Start();
                            int lPort = ((IPEndPoint)lData.LocalEndpoint).Port;
                            lOut.WriteLine("227 passive (127,0,0,1," + (lPort / 256) + "," + (lPort % 256) + ")");
                            break;
                        case "NLST":
                        case "RETR":
                            if (lCommand == "RETR" && !File.Exists(lPath))
                            {
                                lOut.WriteLine("550 no such file");
                                break;
                            }
                            lOut.WriteLine("150 data follows");
                            using (TcpClient lDataClient = lData.AcceptTcpClient())
                            using (NetworkStream lDataStream = lDataClient.GetStream())
                            {
                                byte[] lBytes = lCommand == "RETR"
                                    ? File.ReadAllBytes(lPath)
                                    : Encoding.ASCII.GetBytes(string.Join("\r\n", Array.ConvertAll(Directory.GetFiles(mFolder), Path.GetFileName)) + "\r\n");
                                lDataStream.Write(lBytes, 0, lBytes.Length);
                            }
                            lData.Stop();
                            lOut.WriteLine("226 done");
                            break;
                        default: lOut.WriteLine("200 ok"); break;
                    }
                }
            }
        }

        public void Dispose()
        {
            mListener.Stop();
        }
    }
}
