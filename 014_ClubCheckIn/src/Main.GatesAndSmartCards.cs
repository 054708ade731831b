/*
 * Opens and releases check-in gates, reads member and employee identities from smart card readers,
 * and scrolls a standby banner. OpenGate sends the open command in one of three ways: a UDP
 * message built from client settings, a bitmask written to the I/O device at iowHandles[0], or a
 * UDP "CO" command to the address in the parameters. It then starts TimerGateOpen, whose tick
 * sends the matching release using mLastGate and mLastGate2. ConnectSmartCard subscribes to
 * card-insert events on up to two readers, and each event is marshalled into CheckSmartCard, which
 * tries ReadValvozoCard, then a UID read through ReadMifareViaApdu, then the NationalId from
 * ReadData; a successful read ends in CheckIn or CheckInEmployee. The data buffer, the UDP
 * clients, GLOIP and bytCommand are form fields that every call reuses and overwrites.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
namespace ClubCheckIn
{
    public partial class Main
    {
        /// <summary>
        /// Opens one gate, or two when aGateNumber2 is above zero, and records them in mLastGate
        /// and mLastGate2 so that TimerGateOpen_Tick can release the same gates later. An
        /// aGateNumber2 of 0 matches no gate in the bitmask below, so it means "no second gate".
        /// Every path except a rejected gate number or a failed device write ends by restarting
        /// TimerGateOpen and showing a short TouchDialog.
        /// </summary>
        public void OpenGate(int aGateNumber, int aGateNumber2 = 0)
        {
            mLastGate = aGateNumber;
            mLastGate2 = aGateNumber2;
            AddLog("OpenGate " + Conversions.ToString(aGateNumber));
            // The non-short-circuit | evaluates all three tests. Gate 0 and any gate above 16 are
            // refused, as is any call while ClientDisplay.OpenGate is false; in that case nothing
            // is sent and the timer is not restarted.
            if (!ClubCheckIn.My.MyProject.Application.ClientDisplay.OpenGate | aGateNumber > 16 | aGateNumber == 0)
            {
                ClubCheckIn.My.MyProject.Application.InsertLoggingError("Gatenumber not possible: " + Conversions.ToString(aGateNumber));
                return;
            }

            // The client setting takes priority over the "ethernet_relay_checkin" parameter. In
            // this path only aGateNumber is sent, and aGateNumber2 is ignored.
            if (ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckIn == 1)
            {
                // A configured text is used as a prefix. For example, a text "OPEN" and gate 3
                // send "OPEN 3"; an empty text falls back to "OPENGATE 3".
                if (ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInText.Length > 0)
                    SendMessageIPRelayClient(ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInText + " " + Conversions.ToString(aGateNumber));
                else
                {
                    SendMessageIPRelayClient("OPENGATE " + Conversions.ToString(aGateNumber));
                }
            }
            else if (Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("ethernet_relay_checkin"), "0", false) == 0)
            {
                // Parameter value "0" selects the USB I/O device path; any other value falls
                // through to the UDP "CO" path further down.
                int numberOfRelays = 0, mChas, RetVal;
                string relayHex;
                int byteNumber, i, i2;

                relayHex = string.Empty;

                byteNumber = 0;
                i2 = 0;
                // The gate bits are active-low: a weight is added for every gate that is not being
                // opened, so only the opened gates end with a cleared bit. For example, gate 3
                // alone leaves weight 4 out of byteNumber, while i2 keeps all of its weights
                // because gates 9 to 16 are untouched.
                if (aGateNumber != 1 && !(aGateNumber2 == 1))
                    byteNumber = 1;
                if (aGateNumber != 2 && !(aGateNumber2 == 2))
                    byteNumber = byteNumber + 2;
                if (aGateNumber != 3 && !(aGateNumber2 == 3))
                    byteNumber = byteNumber + 4;
                if (aGateNumber != 4 && !(aGateNumber2 == 4))
                    byteNumber = byteNumber + 8;
                if (aGateNumber != 5 && !(aGateNumber2 == 5))
                    byteNumber = byteNumber + 16;
                if (aGateNumber != 6 && !(aGateNumber2 == 6))
                    byteNumber = byteNumber + 32;
                if (aGateNumber != 7 && !(aGateNumber2 == 7))
                    byteNumber = byteNumber + SWP_SHOWWINDOW;
                if (aGateNumber != 8 && !(aGateNumber2 == 8))
                    byteNumber = byteNumber + SWP_HIDEWINDOW;

                // i2 carries gates 9 to 16 with the same weights as byteNumber; it is only written
                // when IOUNITVersion2Installed is false.
                if (aGateNumber != 9 && !(aGateNumber2 == 9))
                    i2 = 1;
                if (aGateNumber != 10 && !(aGateNumber2 == 10))
                    i2 = i2 + 2;
                if (aGateNumber != 11 && !(aGateNumber2 == 11))
                    i2 = i2 + 4;
                if (aGateNumber != 12 && !(aGateNumber2 == 12))
                    i2 = i2 + 8;
                if (aGateNumber != 13 && !(aGateNumber2 == 13))
                    i2 = i2 + 16;
                if (aGateNumber != 14 && !(aGateNumber2 == 14))
                    i2 = i2 + 32;
                if (aGateNumber != 15 && !(aGateNumber2 == 15))
                    i2 = i2 + SWP_SHOWWINDOW;
                if (aGateNumber != 16 && !(aGateNumber2 == 16))
                    i2 = i2 + SWP_HIDEWINDOW;

                // The product id decides the report length passed to IowKitWrite: 5377 gives 3
                // bytes, 5376 gives 5 and 5379 gives 8. Any other id leaves numberOfRelays at 0.
                mChas = Drabezo.Utilities.General.ioKit.IowKitGetProductId(ClubCheckIn.My.MyProject.Application.iowHandles[0]); // Work out which chip is inside the device
                if (mChas == 5377)
                    numberOfRelays = 3;
                else if (mChas == 5376)
                    numberOfRelays = 5;
                else if (mChas == 5379)
                    numberOfRelays = 8;

                // The two unit versions place the gate mask at different offsets of the shared
                // data buffer. Version 2 uses data[1] and zeroes data[2] and data[3], so gates 9
                // to 16 are not driven there.
                if (IOUNITVersion2Installed)
                {
                    data[0] = 0;
                    data[1] = Conversions.ToByte(byteNumber);
                    data[2] = 0;
                    data[3] = 0;
                }
                else
                {
                    data[0] = 0;
                    data[1] = 0;
                    data[2] = Conversions.ToByte(byteNumber);
                    data[3] = Conversions.ToByte(i2);
                }
                // The timer is stopped before the write so that a pending release tick cannot run
                // between this open and the restart at the end.
                TimerGateOpen.Stop();
                RetVal = Drabezo.Utilities.General.ioKit.IowKitWrite(ClubCheckIn.My.MyProject.Application.iowHandles[0], 0, ref data[0], numberOfRelays);
                // The status text is cut back at the previous "Last Check-In" entry so it holds
                // only one check-in block. A match at index 0 is not cut, because the test is i >
                // 0.
                i = mConnectedText.IndexOf("Last Check-In");
                if (i > 0)
                    mConnectedText = mConnectedText.Substring(0, i);
                if (mMember is not null)
                    mConnectedText = mConnectedText + "Last Check-In " + mMember.FullName + ", member id =" + Conversions.ToString(mMember.MemberId) + "\r\n";
                else if (mEmployee is not null)
                    mConnectedText = mConnectedText + "Last Check-In " + mEmployee.FullName + ", employee id =" + Conversions.ToString(mEmployee.EmployeeId) + "\r\n";
                mConnectedText = mConnectedText + txtValid.Text + "\r\n";
                mConnectedText = mConnectedText + "Opened gate " + Conversions.ToString(aGateNumber) + " at " + Conversions.ToDate(DateAndTime.Now).ToShortTimeString() + "\r\n";
                // A short write counts as failure: the error is logged, shown in a modal
                // TouchDialog and stored, and the method returns before TimerGateOpen is
                // restarted, so no release tick follows.
                if (RetVal != numberOfRelays)
                {
                    AddLogError("Writing to steering unit failed");
                    mConnectedText = mConnectedText + "Writing to steering unit failed  at " + Conversions.ToDate(DateAndTime.Now).ToShortTimeString() + "\r\n";
                    var oTouchDialog = new TouchDialog("Writing to steering unit failed", true, false, 800, 0, 2500);
                    oTouchDialog.ShowDialog();
                    oTouchDialog.Dispose();
                    string sMessageText;
                    sMessageText = "Writing to steering unit failed  at " + Conversions.ToDate(DateAndTime.Now).ToShortTimeString();
                    ClubCheckIn.My.MyProject.Application.InsertLoggingError(sMessageText);
                    return;
                }
            }
            else
            {
                // Each gate gets its own "CO" message with the value 120; TimerGateOpen_Tick later
                // sends the same gate numbers with 000.
                SendMessageIPRelay("{CO|0|" + Conversions.ToString(aGateNumber) + "|120}");
                if (aGateNumber2 > 0)
                    SendMessageIPRelay("{CO|0|" + Conversions.ToString(aGateNumber2) + "|120}");
                int i = mConnectedText.IndexOf("Last Check-In");
                if (i > 0)
                    mConnectedText = mConnectedText.Substring(0, i);
                if (mMember is not null)
                    mConnectedText = mConnectedText + "Last Check-In " + mMember.FullName + ", member id =" + Conversions.ToString(mMember.MemberId) + "\r\n";
                else if (mEmployee is not null)
                    mConnectedText = mConnectedText + "Last Check-In " + mEmployee.FullName + ", employee id =" + Conversions.ToString(mEmployee.EmployeeId) + "\r\n";
                mConnectedText = mConnectedText + txtValid.Text + "\r\n";
                mConnectedText = mConnectedText + "Opened gate " + Conversions.ToString(aGateNumber) + " at " + Conversions.ToDate(DateAndTime.Now).ToShortTimeString() + "\r\n";
            }
            // Restarting the timer schedules the single release tick; the tick handler stops the
            // timer itself.
            TimerGateOpen.Start();
            // The dialog is shown modeless with this form as owner, so OpenGate returns without
            // waiting for it.
            var oTD = new TouchDialog("", true, true, 300, 1, 2500) { StartPosition = FormStartPosition.CenterScreen };
            oTD.Show(this);
        }

        /// <summary>
        /// Releases the gates opened by the last OpenGate call. It runs once per OpenGate call,
        /// because it stops its own timer first.
        /// </summary>
        private void TimerGateOpen_Tick(object sender, EventArgs e)
        {
            string lList;
            int relays = 0, RetVal;

            TimerGateOpen.Stop();
            // The release path is chosen only by whether the parameter equals "1"; the client
            // setting that OpenGate checks first is not consulted here.
            if (Operators.CompareString(ClubCheckIn.My.MyProject.Application.GetParameterValue("ethernet_relay_checkin"), "1", false) == 0)
            {
                // The release is addressed to mLastGate and, when one was given, mLastGate2: the
                // gate numbers of the latest OpenGate call.
                SendMessageIPRelay("{CO|0|" + Conversions.ToString(mLastGate) + "|000}");
                SendMessageIPRelay("{RO|0|" + Conversions.ToString(mLastGate) + "|000}");
                if (mLastGate2 > 0)
                {
                    SendMessageIPRelay("{CO|0|" + Conversions.ToString(mLastGate2) + "|000}");
                    SendMessageIPRelay("{RO|0|" + Conversions.ToString(mLastGate2) + "|000}");
                }
            }
            else
            {
                int mChas;

                lList = string.Empty;
                // The same product-id-to-length mapping as in OpenGate; an unknown id gives a
                // write length of 0.
                mChas = Drabezo.Utilities.General.ioKit.IowKitGetProductId(ClubCheckIn.My.MyProject.Application.iowHandles[0]); // Work out which chip is inside the device
                if (mChas == 5377)
                    relays = 3;
                else if (mChas == 5376)
                    relays = 5;
                else if (mChas == 5379)
                    relays = 8;

                // Setting every mask byte to 255 sets all the active-low gate bits, which means no
                // gate is selected.
                data[0] = 0;
                data[1] = 255;
                data[2] = 255;
                data[3] = 255;
                RetVal = Drabezo.Utilities.General.ioKit.IowKitWrite(ClubCheckIn.My.MyProject.Application.iowHandles[0], 0, ref data[0], relays);
            }
        }

        /// <summary>
        /// Writes Value into the last byte of the output report of every attached I/O device. The
        /// other bytes are filled with 255, and Value is only read.
        /// </summary>
        private void WriteLEDs(ref byte Value)
        {
            int RetVal;
            int i;
            int mChas;
            // data[0] is set once before the loop and is not touched inside it, so every device
            // receives 0 as its first report byte.
            data[0] = 0;
            int loopTo = numIows - 1;
            for (i = 0; i <= loopTo; i++)
            {
                data[1] = 255;
                data[2] = 255;
                data[3] = 255;
                data[4] = 255;
                data[5] = 255;
                data[6] = 255;
                data[7] = 255;
                // Each device's product id selects both the byte that carries Value and the write
                // length. For example, id 5376 puts Value in data[4] and writes 5 bytes. Devices
                // with other ids are skipped.
                mChas = Drabezo.Utilities.General.ioKit.IowKitGetProductId(ClubCheckIn.My.MyProject.Application.iowHandles[i]);
                if (mChas == 5377)
                {
                    data[1] = Value;
                    RetVal = Drabezo.Utilities.General.ioKit.IowKitWrite(ClubCheckIn.My.MyProject.Application.iowHandles[i], 0, ref data[0], 3);
                }
                else if (mChas == 5376)
                {
                    data[4] = Value;
                    RetVal = Drabezo.Utilities.General.ioKit.IowKitWrite(ClubCheckIn.My.MyProject.Application.iowHandles[i], 0, ref data[0], 5);
                }
                else if (mChas == 5379)
                {
                    data[7] = Value;
                    RetVal = Drabezo.Utilities.General.ioKit.IowKitWrite(ClubCheckIn.My.MyProject.Application.iowHandles[i], 0, ref data[0], 8);
                }
            }
        }

        /// <summary>
        /// Sends an ASCII UDP datagram to the address and port in the "ethernet_relay_ip_address"
        /// and "ethernet_relay_port" parameters. Any exception, such as an unparsable address or
        /// port, is logged and not rethrown.
        /// </summary>
        private void SendMessageIPRelay(string aMessage)
        {
            int intBytesSent;
            AddLog("SendMessageIPRelay: " + aMessage);
            try
            {
                string strIPAddress = ClubCheckIn.My.MyProject.Application.GetParameterValue("ethernet_relay_ip_address");
                // The socket is created on the first call only, and its address family is fixed
                // from the address at that time. An address containing "::" gets an IPv6 socket
                // and one containing "." gets the default socket; any other text returns without
                // sending and without logging.
                if (udpClient is null)
                {
                    if (strIPAddress.Contains("::"))
                    {
                        udpClient = new System.Net.Sockets.UdpClient(System.Net.Sockets.AddressFamily.InterNetworkV6); // setting the AddressFamily to InterNetworkV6 will create an IPv6 socket
                    }
                    else if (strIPAddress.Contains("."))
                    {
                        udpClient = new System.Net.Sockets.UdpClient();
                    }
                    else
                    {
                        return;
                    }
                }

                // The address and port are parsed again on every call, and Connect sets the
                // default remote endpoint that Send uses.
                GLOIP = System.Net.IPAddress.Parse(strIPAddress);
                GLOINTPORT = Conversions.ToInteger(ClubCheckIn.My.MyProject.Application.GetParameterValue("ethernet_relay_port"));
                udpClient.Connect(GLOIP, GLOINTPORT);
                bytCommand = System.Text.Encoding.ASCII.GetBytes(aMessage);
                intBytesSent = udpClient.Send(bytCommand, bytCommand.Length);
                AddDebugLog("Message {" + aMessage + "} sent to " + strIPAddress);
            }
            catch (Exception ex)
            {
                AddDebugLog("error SendMessageIPRelay: " + ex.Message);
                ConnectedUser.InsertLoggingError(ex);
            }
        }

        /// <summary>
        /// Like SendMessageIPRelay, but it uses the check-in relay address and port from
        /// ClientSettings and its own socket, udpClientClient.
        /// </summary>
        private void SendMessageIPRelayClient(string aMessage)
        {
            int intBytesSent;
            AddLog("SendMessageIPRelayClient: " + aMessage);
            try
            {
                string strIPAddress = ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInIP;
                // An empty address hands the message to SendMessage with only the port, and no
                // socket is created.
                if (Operators.CompareString(strIPAddress, "", false) == 0)
                    SendMessage(aMessage, ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInPort);
                else
                {
                    // The same lazy creation rule as udpClient applies: "::" gives IPv6, "." gives
                    // the default socket, and anything else returns without sending.
                    if (udpClientClient is null)
                    {
                        if (strIPAddress.Contains("::"))
                        {
                            udpClientClient = new System.Net.Sockets.UdpClient(System.Net.Sockets.AddressFamily.InterNetworkV6); // setting the AddressFamily to InterNetworkV6 will create an IPv6 socket
                        }
                        else if (strIPAddress.Contains("."))
                        {
                            udpClientClient = new System.Net.Sockets.UdpClient();
                        }
                        else
                        {
                            return;
                        }
                    }

                    GLOIP = System.Net.IPAddress.Parse(strIPAddress);
                    udpClientClient.Connect(GLOIP, ClubCheckIn.My.MyProject.Application.ClientSettings.EthernetRelayCheckInPort);
                    bytCommand = System.Text.Encoding.ASCII.GetBytes(aMessage);
                    intBytesSent = udpClientClient.Send(bytCommand, bytCommand.Length);
                    AddDebugLog("Message {" + aMessage + "} sent to " + strIPAddress);
                }
            }
            catch (Exception ex)
            {
                AddDebugLog("error SendMessageIPRelayClient: " + ex.Message);
                ConnectedUser.InsertLoggingError(ex);
            }
        }

        /// <summary>
        /// Handler for insert events on the first reader. Invoke runs CheckSmartCard with reader
        /// index 1 on the form's thread and waits for it. Any exception raised there, including
        /// ones from deeper card reads, is swallowed here.
        /// </summary>
        private void CardInserted1(object aObject)
        {
            CheckSmartCardDelegate oCheckSmartCard = new CheckSmartCardDelegate(CheckSmartCard);
            try
            {
                object[] newParams = new object[] { 1 };
                this.Invoke(oCheckSmartCard, newParams);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Same as CardInserted1, but it passes reader index 2 for the second reader.
        /// </summary>
        private void CardInserted2(object aObject)
        {
            CheckSmartCardDelegate oCheckSmartCard = new CheckSmartCardDelegate(CheckSmartCard);
            try
            {
                object[] newParams = new object[] { 2 };
                this.Invoke(oCheckSmartCard, newParams);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sets up card-insert events for at most the first two readers that ListReaders returns.
        /// When setup fails, the affected field is set to null; when no readers are present, or an
        /// exception reaches the outer catch, both fields are set to null.
        /// </summary>
        private void ConnectSmartCard()
        {
            try
            {
                mSmartCard1 = new Drabezo.Utilities.SmartCard.CardNative();
                mSmartCard2 = new Drabezo.Utilities.SmartCard.CardNative();
                string[] readers = mSmartCard1.ListReaders();
                // A null reader list returns early and leaves both CardNative objects assigned.
                if (readers is null)
                    return;

                if (mSmartCard1.ListReaders().Length > 0)
                {
                    try
                    {
                        mConnectedText = mConnectedText + "Smartcardreader connected: " + readers[0] + "\r\n";
                        AddLog("Smartcardreader connected: " + readers[0]);
                        // Connect failures are ignored. Event setup in the next block is attempted
                        // regardless, and only a failure there disables the reader.
                        mSmartCard1.Connect(readers[0], Drabezo.Utilities.SmartCard.SHARE.Shared, Drabezo.Utilities.SmartCard.PROTOCOL.T0 | Drabezo.Utilities.SmartCard.PROTOCOL.T1);
                    }
                    catch (Exception ex)
                    {
                    }

                    try
                    {
                        AddDebugLog("7.3");
                        mSmartCardReader1 = readers[0];
                        AddDebugLog("7.3.1");
                        // The reader name is stored in mSmartCardReader1 before the events start,
                        // because CheckSmartCard and ReadValvozoCard later use that name to choose
                        // a read method and to connect.
                        mSmartCard1.StartCardEvents(mSmartCardReader1, ConnectedUser);
                        AddDebugLog("7.3.2");
                        mSmartCard1.OnCardInserted += new Drabezo.Utilities.SmartCard.CardInsertedEventHandler(CardInserted1);
                    }
                    catch (Exception ex)
                    {
                        mSmartCard1 = null;
                    }

                    // If the first reader's event setup failed, mSmartCard1 is null here and this
                    // call throws; the outer catch then clears both readers.
                    if (mSmartCard1.ListReaders().Length > 1)
                    {
                        try
                        {
                            AddDebugLog("7.5");
                            mConnectedText = mConnectedText + "Smartcardreader connected: " + readers[1] + "\r\n";
                            AddLog("Smartcardreader connected: " + readers[1]);
                            mSmartCard2.Connect(readers[1], Drabezo.Utilities.SmartCard.SHARE.Shared, Drabezo.Utilities.SmartCard.PROTOCOL.T0 | Drabezo.Utilities.SmartCard.PROTOCOL.T1);
                        }
                        catch (Exception ex)
                        {
                        }

                        try
                        {
                            AddDebugLog("7.6");
                            mSmartCardReader2 = readers[1];
                            AddDebugLog("7.7");
                            mSmartCard2.StartCardEvents(mSmartCardReader2, ConnectedUser);
                            AddDebugLog("7.8");
                            mSmartCard2.OnCardInserted += new Drabezo.Utilities.SmartCard.CardInsertedEventHandler(CardInserted2);
                        }
                        catch (Exception ex)
                        {
                            mSmartCard2 = null;
                        }
                    }
                }
                else
                {
                    mSmartCard1 = null;
                    mSmartCard2 = null;
                }
            }
            catch (Exception ex)
            {
                mSmartCard1 = null;
                mSmartCard2 = null;
            }
        }

        /// <summary>
        /// Identifies whoever presented a card on reader 1 or 2 and checks them in. It tries up to
        /// three read methods in order, and a method that reports success ends the attempt. It does
        /// nothing when the SQL connection test fails.
        /// </summary>
        private void CheckSmartCard(int aSmartcardReader)
        {
            string barcode;
            Drabezo.Utilities.Beid.ReadData oReadData;
            Drabezo.Utilities.Beid.EidInfo oEidInfo;
            AddLog("CheckSmartCard: " + Conversions.ToString(aSmartcardReader));
            if (!TestConnection.TestSqlConnection(false))
                return;
            // For ChipSmartcardCheckin 1 or 2, ReadValvozoCard runs first. It returns true
            // whenever it read a non-empty value, even if no employee or member matched, and in
            // that case the other read methods are skipped.
            if (ClubCheckIn.My.MyProject.Application.ClientSettings.ChipSmartcardCheckin == Conversions.ToDouble("1") | ClubCheckIn.My.MyProject.Application.ClientSettings.ChipSmartcardCheckin == Conversions.ToDouble("2"))
            {
                if (ReadValvozoCard() == true)
                    return;
            }

            // The reader's name decides the UID route: a name containing "122", "128" or "125"
            // goes to ReadMifareViaApdu, and any other reader falls through to ReadData.
            if (aSmartcardReader == 1 && (mSmartCardReader1.Contains("122") | mSmartCardReader1.Contains("128") | mSmartCardReader1.Contains("125")))
                ReadMifareViaApdu(aSmartcardReader);
            else if (aSmartcardReader == 2 && (mSmartCardReader2.Contains("122") | mSmartCardReader2.Contains("128") | mSmartCardReader2.Contains("125")))
                ReadMifareViaApdu(aSmartcardReader);
            else
            {
                try
                {
                    oReadData = new Drabezo.Utilities.Beid.ReadData();
                    oEidInfo = oReadData.GetInfo();
                    barcode = oEidInfo.NationalId;
                    // Reading the same NationalId as the member already loaded returns without
                    // checking in again. A different id replaces mMember.
                    if (mMember is not null)
                    {
                        if (Operators.CompareString(barcode, mMember.Barcode, false) == 0)
                            return;
                        mMember = null;
                    }

                    // The member is loaded by barcode before CheckIn runs. Any exception on this
                    // route is swallowed, so an unreadable card produces no message.
                    mMember = new Drabezo.TorveNo.BusinessLayer.Member(ConnectedUser, barcode, Drabezo.TorveNo.BusinessLayer.IdType.Barcode, true);
                    CheckIn(barcode, true);
                }
                catch (Exception ex)
                {
                }
            }
        }

        /// <summary>
        /// Reads a card UID through the reader chosen by aSmartcardReader and checks in with it as
        /// the barcode. Failures of the status call are only logged; the finally block releases the
        /// card handle and the context even when an exception occurs.
        /// </summary>
        private void ReadMifareViaApdu(int aSmartcardReader)
        {
            uint rc;
            uint hCard = 0;
            uint hContext = 0;
            string ReaderList;
            string readerName = null;
            uint activeProtocol;
            uint cbReaderLen;
            uint pdwState;
            uint pcbAtrLen;
            byte[] pbAtr;
            string lUID;
            bool readerIsDevice1;
            if (aSmartcardReader == 1)
            {
                readerIsDevice1 = true;
                ReaderList = mSmartCardReader1;
            }
            else
            {
                readerIsDevice1 = false;
                ReaderList = mSmartCardReader2;
            }

            // A failed context call is logged and triggers Debugger.Break, and execution then
            // continues with that context.
            rc = ValvozoSCardI2C.SCardEstablishContext(0, 0, 0, ref hContext);
            if (rc != 0)
            {
                AddLog("ReadMifareViaApdu " + Conversions.ToString(ReaderList) + " rc1: " + Conversions.ToString(rc));
                Debugger.Break();
            }

            try
            {
                activeProtocol = 0;
                // A connect failure is only logged; the following SCardStatus call then reports
                // its own return code, logged as rc3.
                rc = ValvozoSCardI2C.SCardConnect(hContext, ref ReaderList, 2, 2, ref hCard, ref activeProtocol);
                if (rc != 0)
                {
                    AddLog("ReadMifareViaApdu.SCardConnect " + Conversions.ToString(ReaderList) + " rc2: " + Conversions.ToString(rc));
                }

                cbReaderLen = (uint)ReaderList.Length;
                pdwState = 34;
                pcbAtrLen = 33;
                // The status buffer holds pcbAtrLen + 1, which is 34 bytes.
                pbAtr = new byte[pcbAtrLen + 1];
                rc = ValvozoSCardI2C.SCardStatus(hCard, ref readerName, ref cbReaderLen, ref pdwState, ref activeProtocol, ref pbAtr[0], ref pcbAtrLen);
                if (rc == 0)
                {
                    lUID = TransmitAPDU(hCard);
                    AddLog("ReadMifareViaApdu " + Conversions.ToString(ReaderList) + " lUID: " + Conversions.ToString(lUID));
                    // Only a non-empty UID that, once trimmed, is not "6300" is checked in.
                    if (lUID.Length > 0 && Operators.CompareString(lUID.Trim(), "6300", false) != 0)
                    {
                        CheckIn(lUID, true);
                    }
                }
                else
                {
                    AddLog("ReadMifareViaApdu " + Conversions.ToString(ReaderList) + " rc3: " + Conversions.ToString(rc));
                }
            }
            finally
            {
                // The card handle and the context of this read are released again.
                if (hCard != 0)
                    ValvozoSCardI2C.SCardDisconnect(hCard, 0);
                ValvozoSCardI2C.SCardReleaseContext(hContext);
            }
        }

        /// <summary>
        /// Sends a fixed five-byte command to the connected card and returns the response as
        /// upper-case hex with its last two bytes removed. The return code of SCardTransmit is not
        /// checked; the length it reports decides how many bytes are converted.
        /// </summary>
        private string TransmitAPDU(uint hCard)
        {
            SCARD_IO_REQUEST rSendPci = default, rRecvPci = default;
            byte[] pbSendBuffer = new byte[261], pbRecvBuffer = new byte[258];
            int cbSendLength;
            rSendPci.dwProtocol = 2;
            // Both request structures carry protocol value 2 and a length measured by Strings.Len
            // on the structure itself.
            rSendPci.cbPciLength = Strings.Len(rSendPci);
            rRecvPci.dwProtocol = 2;
            rRecvPci.cbPciLength = Strings.Len(rRecvPci);
            // At most 255 response bytes are accepted, although the receive buffer holds 258.
            int pcbRecvLength = 255;
            cbSendLength = 5;
            pbSendBuffer[0] = 255;
            pbSendBuffer[1] = 202;
            pbSendBuffer[2] = 0;
            pbSendBuffer[3] = 0;
            pbSendBuffer[4] = 0;
            uint recvLength = (uint)pcbRecvLength;
            uint rc = ValvozoSCardI2C.SCardTransmit(hCard, ref rSendPci, ref pbSendBuffer[0], (uint)cbSendLength, ref rRecvPci, ref pbRecvBuffer[0], ref recvLength);
            pcbRecvLength = (int)recvLength;
            int i;
            string UID;
            string Element;
            int StatusSW;
            StatusSW = (int)rc;
            UID = "";
            int loopTo = pcbRecvLength - 1;
            for (i = 0; i <= loopTo; i++)
            {
                // Each byte becomes two hex digits: for example, 0x0A becomes "0A" and 0xF3 stays
                // "F3".
                Element = Conversion.Hex(pbRecvBuffer[i]);
                if (Element.Length == 1)
                    Element = "0" + Element;
                UID = UID + Element;
            }

            // Dropping the last four hex characters removes the final two response bytes. For
            // example, bytes 04 A1 B2 C3 90 00 give "04A1B2C3". A response shorter than two bytes
            // makes Substring throw, and nothing in this method catches it.
            UID = UID.Substring(0, UID.Length - 4);
            return UID;
        }

        /// <summary>
        /// Reads a value from a card on the first reader, whichever reader raised the event, and
        /// checks in the matching employee or member. It returns false only when the SQL test fails
        /// or the value read is empty, which lets CheckSmartCard go on to its other read methods.
        /// </summary>
        private bool ReadValvozoCard()
        {
            AddLog("ReadValvozoCard - ChipSmartcardCheckin type = " + Conversions.ToString(ClubCheckIn.My.MyProject.Application.ClientSettings.ChipSmartcardCheckin));
            long rc;
            byte[] pbData;
            long pcbDataLen = 19;
            // The buffer has pcbDataLen + 1, which is 20 bytes, and the read call asks for 19 of
            // them.
            pbData = new byte[(int)pcbDataLen + 1];
            long hContext = default, hCard, dwAuthState;
            string strValue;
            int? EmpId, MemberId;
            if (!TestConnection.TestSqlConnection(false))
                return false;
            dwAuthState = 1307956L;
            hCard = 0L;
            uint contextHandle = (uint)hContext;
            rc = ValvozoSCardI2C.SCardEstablishContext(0, 0, 0, ref contextHandle);
            hContext = contextHandle;
            uint cardHandle = (uint)hCard;
            uint activeProtocol = 0;
            // The return codes of the context, connect, init and read calls are stored in rc but
            // never checked, so a failed read leaves the buffer zero-filled.
            rc = ValvozoSCardI2C.SCardConnect((uint)hContext, ref mSmartCardReader1, 2, 1, ref cardHandle, ref activeProtocol);
            hCard = cardHandle;
            uint authState = (uint)dwAuthState;
            rc = ValvozoSCardI2C.SCardI2CInit((uint)hCard, ref authState, 17);
            dwAuthState = authState;
            rc = ValvozoSCardI2C.SCardI2CReadData((uint)hCard, ref pbData[0], (uint)pcbDataLen, 2028, (uint)pcbDataLen);
            // The card handle and the context are released once the data is read.
            ValvozoSCardI2C.SCardDisconnect(cardHandle, 0);
            ValvozoSCardI2C.SCardReleaseContext(contextHandle);
            strValue = string.Empty;
            // Type 2 stores a number as a little-endian UInt16 in bytes 10 and 11. For example,
            // bytes 0x39 and 0x30 give "12345".
            if (ClubCheckIn.My.MyProject.Application.ClientSettings.ChipSmartcardCheckin == Conversions.ToDouble("2"))
                strValue = Conversions.ToString(BitConverter.ToUInt16(pbData, 10));
            else
            {
                // Every nonzero byte is kept as a character and every zero byte is skipped,
                // wherever it occurs. For example, bytes 'A', 'B', 0, 'C' give "ABC", and an
                // all-zero buffer gives an empty string.
                foreach (byte b in pbData)
                {
                    if (b > 0)
                        strValue = strValue + Conversions.ToString(Strings.Chr(b));
                }
            }

            // Type 2 never produces an empty string: an all-zero buffer gives "0", which is then
            // looked up as a barcode.
            if (Operators.CompareString(strValue, string.Empty, false) == 0)
            {
                AddLog("ReadValvozoCard: lString = String.Empty", Color.Red);
                return false;
            }
            else
            {
                AddLog("ReadValvozoCard: lString = " + strValue, Color.Green);
                // Employee barcodes are checked before member barcodes, so a value found in both
                // tables checks in the employee.
                EmpId = ConnectedUser.TableAdapters.EmployeeTableAdapter.GetEmpIdByBarcode(strValue);
                if (EmpId is not null)
                {
                    AddLog("ReadValvozoCard: GetEmpIdByBarcode = " + Conversions.ToString(EmpId.Value));
                    CheckInEmployee(Conversions.ToString(EmpId.Value), false);
                    return true;
                }
                else
                {
                    // A member id counts only when it is present and greater than zero.
                    MemberId = ConnectedUser.TableAdapters.MemberTableAdapter.GetMemberIdByBarcode(strValue);
                    if (MemberId is not null && MemberId > 0)
                    {
                        AddLog("ReadValvozoCard: GetMemberIdByBarcode = " + Conversions.ToString(MemberId.Value));
                        CheckIn(Conversions.ToString(MemberId.Value), false);
                        return true;
                    }
                    else
                    {
                        // An unknown barcode still returns true, so CheckSmartCard does not try
                        // the other read methods for this card.
                        AddLog("ReadValvozoCard: barcode <" + strValue + "> not found", Color.Red);
                        return true;
                    }
                }
            }
        }

        /// <summary>
        /// Starts scrolling from textLeft 0 when the banner is not already running; a call while
        /// BannerTimer is enabled changes nothing.
        /// </summary>
        private void StartBanner()
        {
            if (!BannerTimer.Enabled)
            {
                // Unwire the handler while the banner moves around
                txtWelcome.Paint -= new PaintEventHandler(txtWelcome_Paint);
                // The Text property is cleared because the banner draws mStandbyText itself in
                // txtWelcome_Paint.
                textLeft = 0;
                txtWelcome.Text = string.Empty;
                BannerTimer.Start();

                // Re-wire up the paint handler to resume drawing the text
                txtWelcome.Paint += new PaintEventHandler(txtWelcome_Paint);
            }
        }

        /// <summary>
        /// Stops the scrolling and detaches the paint handler, so mStandbyText is no longer drawn
        /// on txtWelcome. Removing the handler before StartBanner adds it again keeps a single
        /// subscription across stop and start cycles.
        /// </summary>
        private void StopBanner()
        {
            txtWelcome.Text = string.Empty;
            BannerTimer.Stop();
            // Unwire the handler while the banner moves around
            txtWelcome.Paint -= new PaintEventHandler(txtWelcome_Paint);
        }

        /// <summary>
        /// Each tick moves the text 2 pixels to the left. It invalidates both the old and the new
        /// text rectangles, then forces an immediate repaint with Update. Any exception during a
        /// tick is ignored.
        /// </summary>
        private void BannerTimer_Tick(object sender, EventArgs e)
        {
            // Invalidate the banner rectangle to cause a repaint of that area
            try
            {
                var rectangleF = GetTextArea();
                txtWelcome.Invalidate(new Region(rectangleF));

                // Adjust for text movement as needed
                textLeft -= 2;
                rectangleF = GetTextArea();
                // When the right edge of the text passes the left border, textLeft is set to the
                // control's width so the text enters again from the right. For example, a
                // 300-pixel control restarts the text at x = 300.
                if (rectangleF.Right <= 0f)
                {
                    textLeft = txtWelcome.Width;
                    rectangleF = GetTextArea();
                }

                txtWelcome.Invalidate(new Region(rectangleF));
                txtWelcome.Update();
            }
            catch
            {
            }
        }

        private void txtWelcome_Paint(object sender, PaintEventArgs e)
        {
            // This is where we paint the text
            // Get a reference to the Graphics object used to draw
            Graphics g = e.Graphics;

            // Attempt to make the banner smoother and look better
            g.InterpolationMode = global::System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
            g.SmoothingMode = global::System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            g.PixelOffsetMode = global::System.Drawing.Drawing2D.PixelOffsetMode.HighQuality;
            g.TextRenderingHint = global::System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            // Setting g to null only drops the local reference; the quality settings stay on
            // e.Graphics, which DrawString then uses.
            g = null;

            // Update the location of the text being drawn.
            // Calculated in BannerTimer_Tick
            e.Graphics.DrawString(mStandbyText, txtWelcome.Font, new SolidBrush(txtWelcome.ForeColor), textLeft, 2f);
        }

        /// <summary>
        /// Measures mStandbyText in txtWelcome's font at the current textLeft. The y of 2 matches
        /// the y used by DrawString, so the invalidated area covers the drawn text. The temporary
        /// Graphics object is disposed by the using block.
        /// </summary>
        private RectangleF GetTextArea()
        {
            using (var g = txtWelcome.CreateGraphics())
            {
                var sz = g.MeasureString(mStandbyText, txtWelcome.Font, new PointF(textLeft, 2f), StringFormat.GenericDefault);
                return new RectangleF(textLeft, 2f, sz.Width, sz.Height);
            }
        }

        /// <summary>
        /// Closes mMiFareHandle only when a COM port is configured in ClientSettings.
        /// </summary>
        private void CloseMiFareReader()
        {
            string sPortName = ClubCheckIn.My.MyProject.Application.ClientSettings.ComPort;
            if (sPortName.Length > 0)
                ACR120.ACR120_Close(mMiFareHandle);
        }

        /// <summary>
        /// A tick that finds BackgroundWorker1 still busy is skipped, so background runs never
        /// overlap and RunWorkerAsync is never called while the worker is busy.
        /// </summary>
        private void TimerMiFare_Tick(object sender, EventArgs e)
        {
            if (!BackgroundWorker1.IsBusy)
                BackgroundWorker1.RunWorkerAsync();
        }
    }
}
