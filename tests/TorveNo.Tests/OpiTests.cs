using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Linq;
using RALSALIA.OPI;
using RALSALIA.OPI.Message;
using Xunit;

namespace TorveNo.Tests
{
    /// <summary>
    /// Card payments through RALSALIA.OPI's FlowManager over TCP, against a terminal played by the test on 127.0.0.1:
    /// the request goes out on channel 0, the terminal calls back on channel 1 with a device request, and the final
    /// CardServiceResponse comes back on channel 0.
    /// </summary>
    public class OpiTests
    {
        private static readonly XNamespace Ns = "http://www.nrf-arts.org/IXRetail/namespace";

        [Fact]
        public async Task CardPayment_IsSentToTheTerminal_AndItsAnswerIsParsed()
        {
            using (var terminal = new FakeTerminal())
            {
                var flow = terminal.NewFlowManager();
                string shownOnDisplay = null;
                flow.CashierDisplay += (s, e) => { shownOnDisplay = e.DeviceRequest.OutputXML; e.Success = true; };

                var terminalSide = Task.Run(() =>
                {
                    var request = terminal.AcceptRequest();
                    string deviceResponse = terminal.DeviceRequest("CashierDisplay", "<TextLine>Insert card</TextLine>");
                    terminal.Answer(request, "Success", "<Authorisation ApprovalCode=\"A1B2C3\" MaskedCardNumber=\"1234********5678\" />");
                    return (request, deviceResponse);
                });

                var response = flow.StartCardServiceFlow("POS0001", CardServiceRequestType.CardPayment, LanguageCode.nl, 1, 7,
                    PrinterStatus.Available, JournalPrinterStatus.Available, EJournalStatus.Available, Currency.EUR, 12.5m);

                var (sent, deviceResponse) = await terminalSide;
                Assert.Equal("CardPayment", (string)sent.Root.Attribute("RequestType"));
                Assert.Equal("12.50", (string)Element(sent, "TotalAmount"));
                Assert.Equal("EUR", (string)Element(sent, "TotalAmount").Attribute("Currency"));
                Assert.Contains("Insert card", shownOnDisplay);
                Assert.Equal("Success", (string)XDocument.Parse(deviceResponse).Root.Attribute("OverallResult"));

                Assert.Equal("Success", response.OverallResult);
                Assert.Equal("A1B2C3", response.ApprovalCode);
                Assert.Equal("12.50", response.TotalAmount);
                Assert.Equal((string)sent.Root.Attribute("RequestID"), response.RequestID);
            }
        }

        [Fact]
        public async Task DeviceRequestNobodyServes_IsAnsweredFailure_AndTheDeclineComesBack()
        {
            using (var terminal = new FakeTerminal())
            {
                var flow = terminal.NewFlowManager(); // no Printer handler: nothing sets Success

                var terminalSide = Task.Run(() =>
                {
                    var request = terminal.AcceptRequest();
                    string deviceResponse = terminal.DeviceRequest("Printer", "<TextLine>Receipt</TextLine>");
                    terminal.Answer(request, "Failure", "");
                    return deviceResponse;
                });

                var response = flow.StartCardServiceFlow("POS0001", CardServiceRequestType.CardPayment, LanguageCode.nl, 1, 7,
                    PrinterStatus.Available, JournalPrinterStatus.Available, EJournalStatus.Available, Currency.EUR, 3m);

                var printerAnswer = XDocument.Parse(await terminalSide).Root;
                Assert.Equal("Failure", (string)printerAnswer.Attribute("OverallResult"));
                Assert.Equal("Failure", (string)printerAnswer.Elements().Single(e => e.Name.LocalName == "Output").Attribute("OutResult"));
                Assert.Equal("Failure", response.OverallResult);
                Assert.Null(response.ApprovalCode);
            }
        }

        [Fact]
        public void NoTerminalListening_GivesConnectionError_WithTheRequestedAmount()
        {
            int port0 = FakeTerminal.FreePort(), port1 = FakeTerminal.FreePort();
            var flow = new FlowManager("127.0.0.1", port0, port1, 60, Path.Combine(Path.GetTempPath(), "opi-test-noterminal.log"));

            var response = flow.StartCardServiceFlow("POS0001", CardServiceRequestType.CardPayment, LanguageCode.nl, 1, 7,
                PrinterStatus.Available, JournalPrinterStatus.Available, EJournalStatus.Available, Currency.EUR, 9.99m);

            Assert.Equal("ConnectionError", response.OverallResult);
            Assert.Equal("CardPayment", response.RequestType);
            Assert.Equal("9.99", response.TotalAmount);
        }

        [Fact]
        public void CompactCardServiceResponse_KeepsTheAuthorisationAfterTheAmount()
        {
            var response = new CardServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?><CardServiceResponse WorkstationID=\"POS0001\" RequestID=\"5\""
                + " RequestType=\"CardPayment\" OverallResult=\"Success\" xmlns=\"" + Ns.NamespaceName + "\"><Terminal TerminalID=\"T1\" STAN=\"1\" /><Tender>"
                + "<TotalAmount Currency=\"EUR\">12.50</TotalAmount><Authorisation ApprovalCode=\"A1B2C3\" MaskedCardNumber=\"1234********5678\" /></Tender></CardServiceResponse>");

            Assert.Equal("12.50", response.TotalAmount);
            Assert.Equal("A1B2C3", response.ApprovalCode);
            Assert.Equal("1234********5678", response.MaskedCardNumber);
        }

        [Fact]
        public void CompactDeviceRequest_KeepsTheInputAfterTheOutput()
        {
            var request = new DeviceRequest("<?xml version=\"1.0\" encoding=\"UTF-8\"?><DeviceRequest WorkstationID=\"POS0001\" RequestID=\"9\" RequestType=\"Input\""
                + " xmlns=\"" + Ns.NamespaceName + "\"><Output OutDeviceTarget=\"CashierDisplay\"><TextLine>Amount?</TextLine></Output>"
                + "<Input InDeviceTarget=\"CashierKeyboard\"><Command>GetDecimals</Command></Input></DeviceRequest>");

            Assert.Equal("CashierDisplay", request.OutDeviceTarget);
            Assert.Equal("CashierKeyboard", request.InDeviceTarget);
            Assert.Equal("GetDecimals", request.Command);
        }

        private static XElement Element(XDocument doc, string name) => doc.Descendants().Single(e => e.Name.LocalName == name);

        /// <summary>The terminal side of the OPI exchange: frames are a 4-byte big-endian length and the XML.</summary>
        private sealed class FakeTerminal : IDisposable
        {
            private readonly TcpListener _channel0 = new TcpListener(IPAddress.Loopback, 0);
            private readonly int _port1 = FreePort();
            private TcpClient _pos;

            public FakeTerminal() { _channel0.Start(); }

            public FlowManager NewFlowManager()
            {
                int port0 = ((IPEndPoint)_channel0.LocalEndpoint).Port;
                return new FlowManager("127.0.0.1", port0, _port1, 60, Path.Combine(Path.GetTempPath(), "opi-test-" + port0 + ".log"));
            }

            public XDocument AcceptRequest()
            {
                _pos = _channel0.AcceptTcpClient();
                return XDocument.Parse(ReadFrame(_pos.GetStream()));
            }

            /// <summary>Calls the POS back on channel 1 with one output device request and returns its answer.</summary>
            public string DeviceRequest(string target, string output)
            {
                using (var device = new TcpClient())
                {
                    device.Connect(IPAddress.Loopback, _port1);
                    WriteFrame(device.GetStream(),
                        "<?xml version=\"1.0\" encoding=\"UTF-8\"?><DeviceRequest WorkstationID=\"POS0001\" RequestID=\"9\" RequestType=\"Output\" xmlns=\""
                        + Ns.NamespaceName + "\"><Output OutDeviceTarget=\"" + target + "\">" + output + "</Output></DeviceRequest>");
                    return ReadFrame(device.GetStream());
                }
            }

            public void Answer(XDocument request, string overallResult, string body)
            {
                var amount = Element(request, "TotalAmount");
                WriteFrame(_pos.GetStream(),
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?><CardServiceResponse WorkstationID=\"" + (string)request.Root.Attribute("WorkstationID")
                    + "\" RequestID=\"" + (string)request.Root.Attribute("RequestID") + "\" RequestType=\"" + (string)request.Root.Attribute("RequestType")
                    + "\" OverallResult=\"" + overallResult + "\" xmlns=\"" + Ns.NamespaceName + "\">\r\n  <Terminal TerminalID=\"T1\" STAN=\"1\" />\r\n  <Tender>\r\n"
                    + "    <TotalAmount Currency=\"" + (string)amount.Attribute("Currency") + "\">" + amount.Value + "</TotalAmount>\r\n    " + body
                    + "\r\n  </Tender>\r\n</CardServiceResponse>\r\n");
            }

            public static int FreePort()
            {
                var l = new TcpListener(IPAddress.Loopback, 0);
                l.Start();
                int port = ((IPEndPoint)l.LocalEndpoint).Port;
                l.Stop();
                return port;
            }

            private static string ReadFrame(NetworkStream stream)
            {
                stream.ReadTimeout = 20000;
                byte[] head = ReadExactly(stream, 4);
                int length = (head[0] << 24) | (head[1] << 16) | (head[2] << 8) | head[3];
                return Encoding.UTF8.GetString(ReadExactly(stream, length));
            }

            private static byte[] ReadExactly(NetworkStream stream, int count)
            {
                var buffer = new byte[count];
                for (int read = 0; read < count; )
                {
                    int n = stream.Read(buffer, read, count - read);
                    if (n == 0) throw new EndOfStreamException();
                    read += n;
                }
                return buffer;
            }

            private static void WriteFrame(NetworkStream stream, string xml)
            {
                byte[] body = Encoding.UTF8.GetBytes(xml);
                var frame = new byte[body.Length + 4];
                frame[0] = (byte)(body.Length >> 24); frame[1] = (byte)(body.Length >> 16);
                frame[2] = (byte)(body.Length >> 8); frame[3] = (byte)body.Length;
                Buffer.BlockCopy(body, 0, frame, 4, body.Length);
                stream.Write(frame, 0, frame.Length);
                stream.Flush();
            }

            public void Dispose()
            {
                _pos?.Close();
                _channel0.Stop();
            }
        }
    }
}
