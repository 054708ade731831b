/*
 * Runs three terminal flows for a FlowManager: a private deactivation flow, a public transmission
 * flow and a public final balance flow. The deactivation and transmission flows each open a fresh
 * TCPCommunication and send one StartMenu ServiceRequest on channel 0. They then loop over
 * incoming data, raise the handler for each device request's OutDeviceTarget and reply on channel
 * 1, answering menu prompts with a fixed sequence and password prompts with a SHA-256 digest. They
 * stop on the final response or when a countdown reaches zero, close the channels and return a
 * ServiceResponse built from one XML template. The final balance flow instead chains
 * StartGetStatusFlow with StartFinalBalanceFlowV10 or StartFinalBalanceFlowV09 and maps the
 * reported terminal status pair to a result string.
 */
namespace RALSALIA.OPI
{
    public partial class FlowManager
    {
        /// <summary>
        /// Drives the terminal's menu through a deactivation run and reports the outcome as a
        /// ServiceResponse whose OverallResult is ConnectionError, Error, FlowTimedOut or whatever
        /// OverallResult the terminal sent in its final response.
        /// </summary>
        private OPI.Message.ServiceResponse StartDeactivationFlowV10(string WorkstationID, string LanguageCode, string PrinterStatus)
		{
			// Stays "Error" unless the channels fail to open, the final response arrives or the
			// countdown runs out, so a failed send on channel 0 ends with "Error".
			string l_Result = "Error";
			OPI.Message.ServiceRequest l_RequestMessage;
			OPI.Message.ServiceResponse l_ResponseMessage;
			OPI.Message.DeviceRequest l_DeviceRequest;
			OPI.Message.DeviceResponse l_DeviceResponse;
			ByteArray l_ResponseData;
			// A new connection object is made on every call from the shared address, the two port
			// fields and the event pad, so nothing from an earlier flow's connection carries over.
			TCPCommunication l_TCPCommunication = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);
			// The ID is drawn before connecting, so even the ConnectionError reply carries a fresh
			// request ID and the counter advances on every call.
			int l_RequestID = GetNextRequestID();
            int l_DisplayIndex;
            int l_TimeOut;
            FlowManagerEventArgs l_FlowManagerArgs;
            string l_DeviceResponseCharacter;
            string l_DeviceResponseConfirmation;
            string l_DeviceResponseMenu;
            string l_MerchantPasswordWithUnpredictableNumber;
            ByteArray l_ByteArray;
            byte[] l_Hash;
            string l_HashToByte;
            int l_Index0b;
            FlowManagerEventArgs l_FlowManagerArgsPrinter;
            FlowManagerEventArgs l_FlowManagerArgsJournalPrinter;
            FlowManagerEventArgs l_FlowManagerArgsEJournal;
            FlowManagerEventArgs l_FlowManagerArgsDeliveryBox;
            FlowManagerEventArgs l_FlowManagerArgsUnknown;

			try
			{
                // Any exception thrown while opening the two channels is caught below and turned
                // into a ConnectionError reply; nothing is sent in that case.
                l_TCPCommunication.InitializeChannels();
            }
			catch
			{
				l_Result = "ConnectionError";
                m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Result = " + l_Result, true, 2);
                // The reply is built by string concatenation into a fixed XML template, with
                // RequestType always "StartMenu" and the caller's WorkstationID inserted as given.
                return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
            }

			// The request reuses the same numeric request ID that the returned ServiceResponse
			// will carry, so the caller can match the two.
			l_RequestMessage = new OPI.Message.ServiceRequest(WorkstationID, l_RequestID.ToString(), "StartMenu", LanguageCode, "0", PrinterStatus, "Extern");

			// Counts GetMenu prompts answered during this call; it starts at zero on every call
			// and picks the next fixed menu answer below.
			l_DisplayIndex = 0;

			// When the send fails the whole loop is skipped, l_Result stays "Error" and the
			// channels are still closed before returning.
			if (l_TCPCommunication.SendDataToChannel0(new ByteArray(l_RequestMessage.XMLData).Value))
			{
				// The first wait uses m_TimeOutGetMenu; once any data arrives the budget switches
				// to m_TimeOut. Example: with m_TimeOutGetMenu = 3 and no data, the body runs with
				// 2 and 1, then the decrement reaches 0, the loop ends and the result becomes
				// FlowTimedOut.
				l_TimeOut = m_TimeOutGetMenu;

                // The value is decremented before the test, so a start value of N gives N - 1
                // reads; a start value of zero or less skips the loop and leaves l_TimeOut below
                // zero, so the timeout branch does not fire and the result stays "Error".
                while (--l_TimeOut > 0)
				{
					// An empty read costs one tick of the countdown and is otherwise ignored; only
					// a non-empty read is examined against the connection status.
					l_ResponseData = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
					if (l_ResponseData.Length > 0)
					{
                        // Any non-empty read refills the countdown, so the flow only times out
                        // after m_TimeOut consecutive empty reads following the last message.
                        l_TimeOut = m_TimeOut;

                        // The connection's status after the read tells what kind of data arrived;
                        // only DeviceRequestReceived and FinalResponseRecieved act on it, the
                        // other states are just logged and the loop keeps waiting.
                        if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
                        {
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, 0);
                        }
						else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.ChannelsReady)
						{
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, 0);
                        }
						else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
						{
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", true, 0);
                        }
						else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
						{
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, 0);
                            // The raw text is parsed into a DeviceRequest, whose OutDeviceTarget,
                            // Command, request IDs and UnpredictableNumber drive the reply below.
                            l_DeviceRequest = new OPI.Message.DeviceRequest(l_ResponseData.Text);
                            m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, 0);
                            // Targets are matched as exact, case-sensitive strings; any value not
                            // listed here falls to the final branch and goes to OnUnknown.
                            if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, 0);
                                // The handler receives both the raw text and the parsed request;
                                // whatever Success holds after it returns decides whether Success
                                // or Failure is sent back.
                                l_FlowManagerArgs = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                OnCashierDisplay(l_FlowManagerArgs);
                                // Cleared for every cashier-display request, so input fields for
                                // commands other than the one received go out as null.
                                l_DeviceResponseCharacter = null;
                                l_DeviceResponseConfirmation = null;
                                l_DeviceResponseMenu = null;
								if (l_DeviceRequest.Command == "GetMenu")
								{
									// Fixed answers by prompt order: the first and second GetMenu
									// get "2", the third and fourth get "1". A fifth prompt
									// matches none of these branches, so its menu answer stays
									// null while the response is still sent.
									if (l_DisplayIndex == 0)
                                    {
                                        l_DeviceResponseMenu = "2";
                                        l_DisplayIndex++;
                                    }
                                    else if (l_DisplayIndex == 1)
                                    {
                                        l_DeviceResponseMenu = "2";
                                        l_DisplayIndex++;
                                    }
                                    else if (l_DisplayIndex == 2)
                                    {
                                        l_DeviceResponseMenu = "1";
                                        l_DisplayIndex++;
                                    }
                                    else if (l_DisplayIndex == 3)
                                    {
                                        l_DeviceResponseMenu = "1";
                                        l_DisplayIndex++;
                                    }
                                }
								else if (l_DeviceRequest.Command == "GetChar")
								{
                                    // The merchant password is joined with the terminal's
                                    // UnpredictableNumber, so the digest changes with every
                                    // challenge and must be recomputed per request.
                                    l_MerchantPasswordWithUnpredictableNumber = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
                                    l_ByteArray = new ByteArray(l_MerchantPasswordWithUnpredictableNumber);
                                    // A new SHA-256 instance hashes the bytes that ByteArray
                                    // produces from the joined string.
                                    l_Hash = System.Security.Cryptography.SHA256.Create().ComputeHash(l_ByteArray.Value);
                                    l_HashToByte = "";
                                    // Turns the 32-byte digest into 64 uppercase hex characters,
                                    // two per byte; for example 0x0A becomes "0A" and 0xFF becomes
                                    // "FF".
                                    for (l_Index0b = 0; l_Index0b < l_Hash.Length; l_Index0b++)
									{
                                        l_HashToByte += l_Hash[l_Index0b].ToString("X2");
                                    }
                                    // The hex digest is sent as the character input in place of
                                    // typed characters.
                                    l_DeviceResponseCharacter = l_HashToByte;
                                }
								else if (l_DeviceRequest.Command == "GetConfirmation")
								{
                                    // Unlike menu and password prompts, the confirmation comes
                                    // from the handler's DeviceResponseInBoolean, and
                                    // bool.ToString sends "True" or "False".
                                    l_DeviceResponseConfirmation = l_FlowManagerArgs.DeviceResponseInBoolean.ToString();
								}
                                // A cashier-display reply echoes InDeviceTarget and sets all three
                                // result fields to the same value, along with whichever input
                                // field was filled above.
                                if (l_FlowManagerArgs.Success)
								{
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", l_DeviceRequest.InDeviceTarget, "Success", l_DeviceResponseMenu, l_DeviceResponseCharacter, l_DeviceResponseConfirmation);
                                }
								else
								{
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", l_DeviceRequest.InDeviceTarget, "Failure", l_DeviceResponseMenu, l_DeviceResponseCharacter, l_DeviceResponseConfirmation);
                                }
                                // Device replies go on channel 1, while the initial service
                                // request went on channel 0.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
							else if (l_DeviceRequest.OutDeviceTarget == "Printer")
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, 0);
                                l_FlowManagerArgsPrinter = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                OnPrinter(l_FlowManagerArgsPrinter);
                                if (l_FlowManagerArgsPrinter.Success)
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                }
                                else
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                }
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
							else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, 0);
                                l_FlowManagerArgsJournalPrinter = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                OnJournalPrinter(l_FlowManagerArgsJournalPrinter);
                                if (l_FlowManagerArgsJournalPrinter.Success)
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                }
                                else
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                }
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
							else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, 0);
                                l_FlowManagerArgsEJournal = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                OnEJournal(l_FlowManagerArgsEJournal);
                                if (l_FlowManagerArgsEJournal.Success)
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                }
                                else
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                }
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
                            {
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, 0);
                                l_FlowManagerArgsDeliveryBox = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                OnDeliveryBox(l_FlowManagerArgsDeliveryBox);
                                if (l_FlowManagerArgsDeliveryBox.Success)
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                }
                                else
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                }
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else
                            {
                                // Unknown targets are logged at level 2, while the known targets
                                // log at level 0.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, 2);
                                l_FlowManagerArgsUnknown = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                OnUnknown(l_FlowManagerArgsUnknown);
                                if (l_FlowManagerArgsUnknown.Success)
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                }
                                else
                                {
                                    l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                }
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
						}
						else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
						{
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, 0);
                        }
						else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
						{
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, 0);
                            // The final response is parsed so that its OverallResult can become
                            // this flow's result.
                            l_ResponseMessage = new OPI.Message.ServiceResponse(l_ResponseData.Text);
                            if ((l_Result == "AlreadyDeactivated") && (l_ResponseMessage.OverallResult == "Success"))
                            {
                                // Either branch leaves the loop with l_TimeOut still above zero,
                                // so the timeout check after the loop does not overwrite the
                                // result.
                                break;
                            }
							else
                            {
                                l_Result = l_ResponseMessage.OverallResult;
                                break;
                            }
						}
						else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
						{
                            // An error status is only logged; the loop keeps reading until the
                            // final response arrives or the countdown runs out.
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, 2);
                        }
						else
                        {
                            m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, 2);
                        }
                    }
                    // Logged on every pass, including empty reads, so the log shows the countdown
                    // falling.
                    m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_TimeOut.ToString(), true, 0);
                }
				// l_TimeOut reaches exactly zero only when the loop condition ran out; a break
				// always leaves it positive.
				if (l_TimeOut == 0)
                {
                    m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Flow has timed out", true, 2);
                    l_Result = "FlowTimedOut";
                }
			}
			// Runs on every path that got past channel setup, whether the flow finished, timed out
			// or never sent its request.
			CloseCommunicationChannel(l_TCPCommunication);
            m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Result = " + l_Result, true, 2);
            // The caller gets a synthesized ServiceResponse holding only the result string, not
            // the terminal's own final message.
            return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
        
        }

        /// <summary>
        /// Enum overload: the enum member names become the strings passed to the string overload.
        /// </summary>
        public OPI.Message.ServiceResponse StartTransmissionFlow(string WorkstationID, OPI.Message.LanguageCode LanguageCode, OPI.Message.PrinterStatus PrinterStatus)
        {
            return StartTransmissionFlow(WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString());
        }
        /// <summary>
        /// Runs a transmission through the terminal menu with the same connection, device-request
        /// handling and timeout rules as the deactivation flow, but with a different fixed menu
        /// sequence and the final OverallResult taken over directly.
        /// </summary>
        public OPI.Message.ServiceResponse StartTransmissionFlow(string WorkstationID, string LanguageCode, string PrinterStatus)
		{
			string l_Result = "Error";
			OPI.Message.ServiceRequest l_RequestMessage;
			OPI.Message.ServiceResponse l_ResponseMessage;
			OPI.Message.DeviceRequest l_DeviceRequest;
			// Starts as null, so the null check before the request is sent passes on entry.
			OPI.Message.DeviceResponse l_DeviceResponse = null;
			ByteArray l_ResponseData;
			TCPCommunication l_TCPCommunication = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);
			// Drawn before connecting, so the ConnectionError reply also carries a fresh ID.
			int l_RequestID = GetNextRequestID();

            // Logged before the connection attempt, so a ConnectionError still appears after a
            // start entry in the log.
            m_EP.WriteEvent(EventPad.EventType.Info, "Transmission started", true, 2);

			int l_DisplayIndex;
            int l_TimeOut;
            FlowManagerEventArgs l_FlowManagerArgs;
            string l_DeviceResponseCharacter;
            string l_DeviceResponseConfirmation;
            string l_DeviceResponseMenu;
            string l_MerchantPasswordWithUnpredictableNumber;
            ByteArray l_ByteArray;
            byte[] l_Hash;
            string l_HashToByte;
            int l_Index0b;
            FlowManagerEventArgs l_FlowManagerArgsPrinter;
            FlowManagerEventArgs l_FlowManagerArgsJournalPrinter;
            FlowManagerEventArgs l_FlowManagerArgsEJournal;
            FlowManagerEventArgs l_FlowManagerArgsDeliveryBox;
            FlowManagerEventArgs l_FlowManagerArgsUnknown;

			try
			{
                // An exception here turns into a ConnectionError reply without any request being
                // sent.
                l_TCPCommunication.InitializeChannels();
            }
			catch
			{
				l_Result = "ConnectionError";
                m_EP.WriteEvent(EventPad.EventType.Info, "Transmission ended - Result = " + l_Result, true, 2);
                return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
            }

			// l_DeviceResponse is still null here on every call, so this block always runs.
			if ((l_DeviceResponse == null))
			{
				l_RequestMessage = new OPI.Message.ServiceRequest(WorkstationID, l_RequestID.ToString(), "StartMenu", LanguageCode, "0", PrinterStatus, "Extern");

				// Counts GetMenu prompts answered during this call and restarts at zero on every
				// call.
				l_DisplayIndex = 0;

				// When the send fails, the loop is skipped, l_Result stays "Error" and the
				// channels are still closed afterwards.
				if (l_TCPCommunication.SendDataToChannel0(new ByteArray(l_RequestMessage.XMLData).Value))
				{
					// Same countdown as in the deactivation flow: m_TimeOutGetMenu for the first
					// wait, then m_TimeOut after each non-empty read.
					l_TimeOut = m_TimeOutGetMenu;

                    // With a start value of N there are N - 1 reads; a start value of zero or less
                    // skips the loop and keeps "Error".
                    while (--l_TimeOut > 0)
					{
						// Empty reads only cost a tick of the countdown.
						l_ResponseData = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
						if (l_ResponseData.Length > 0)
						{
                            // Each message refills the countdown, so only m_TimeOut consecutive
                            // empty reads end the flow.
                            l_TimeOut = m_TimeOut;

                            // Only DeviceRequestReceived and FinalResponseRecieved act on the
                            // data; the other states are logged and the loop continues.
                            if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
                            {
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, 0);
                            }
							else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.ChannelsReady)
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, 0);
                            }
							else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", true, 0);
                            }
							else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, 0);
                                // The parsed request supplies the IDs, target, command and
                                // UnpredictableNumber used in the reply.
                                l_DeviceRequest = new OPI.Message.DeviceRequest(l_ResponseData.Text);
                                m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, 0);
                                // Exact string matching on OutDeviceTarget; unlisted targets go to
                                // OnUnknown in the last branch.
                                if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
								{
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, 0);
                                    // Success as left by the handler decides whether Success or
                                    // Failure is sent back.
                                    l_FlowManagerArgs = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                    OnCashierDisplay(l_FlowManagerArgs);
                                    // Reset per request so unrelated input fields stay null in the
                                    // reply.
                                    l_DeviceResponseCharacter = null;
                                    l_DeviceResponseConfirmation = null;
                                    l_DeviceResponseMenu = null;
									if (l_DeviceRequest.Command == "GetMenu")
									{
										// Fixed answers by prompt order for this flow: the first
										// three GetMenu prompts get "2" and the fourth gets "1"; a
										// fifth prompt leaves the menu answer null.
										if (l_DisplayIndex == 0)
                                        {
                                            l_DeviceResponseMenu = "2";
                                            l_DisplayIndex++;
                                        }
                                        else if (l_DisplayIndex == 1)
                                        {
                                            l_DeviceResponseMenu = "2";
                                            l_DisplayIndex++;
                                        }
                                        else if (l_DisplayIndex == 2)
                                        {
                                            l_DeviceResponseMenu = "2";
                                            l_DisplayIndex++;
                                        }
                                        else if (l_DisplayIndex == 3)
                                        {
                                            l_DeviceResponseMenu = "1";
                                            l_DisplayIndex++;
                                        }
                                    }
									else if (l_DeviceRequest.Command == "GetChar")
									{
                                        // The password is joined with this request's
                                        // UnpredictableNumber, so each challenge needs its own
                                        // digest.
                                        l_MerchantPasswordWithUnpredictableNumber = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
                                        l_ByteArray = new ByteArray(l_MerchantPasswordWithUnpredictableNumber);
                                        // SHA-256 over the bytes that ByteArray produces from the
                                        // joined string.
                                        l_Hash = System.Security.Cryptography.SHA256.Create().ComputeHash(l_ByteArray.Value);
                                        l_HashToByte = "";
                                        // Produces 64 uppercase hex characters from the 32-byte
                                        // digest, for example 0x3C becomes "3C".
                                        for (l_Index0b = 0; l_Index0b < l_Hash.Length; l_Index0b++)
										{
                                            l_HashToByte += l_Hash[l_Index0b].ToString("X2");
                                        }
                                        l_DeviceResponseCharacter = l_HashToByte;
                                    }
									else if (l_DeviceRequest.Command == "GetConfirmation")
									{
                                        // Taken from the handler's DeviceResponseInBoolean and
                                        // sent as "True" or "False".
                                        l_DeviceResponseConfirmation = l_FlowManagerArgs.DeviceResponseInBoolean.ToString();
									}
                                    // The cashier-display reply echoes InDeviceTarget and carries
                                    // the filled input field; all three result fields share one
                                    // value.
                                    if (l_FlowManagerArgs.Success)
									{
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", l_DeviceRequest.InDeviceTarget, "Success", l_DeviceResponseMenu, l_DeviceResponseCharacter, l_DeviceResponseConfirmation);
                                    }
									else
									{
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", l_DeviceRequest.InDeviceTarget, "Failure", l_DeviceResponseMenu, l_DeviceResponseCharacter, l_DeviceResponseConfirmation);
                                    }
                                    // Replies travel on channel 1; channel 0 carried only the
                                    // initial request.
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
								else if (l_DeviceRequest.OutDeviceTarget == "Printer")
								{
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, 0);
                                    l_FlowManagerArgsPrinter = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                    OnPrinter(l_FlowManagerArgsPrinter);
                                    if (l_FlowManagerArgsPrinter.Success)
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
								else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
								{
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, 0);
                                    l_FlowManagerArgsJournalPrinter = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                    OnJournalPrinter(l_FlowManagerArgsJournalPrinter);
                                    if (l_FlowManagerArgsJournalPrinter.Success)
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
								else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
								{
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, 0);
                                    l_FlowManagerArgsEJournal = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                    OnEJournal(l_FlowManagerArgsEJournal);
                                    if (l_FlowManagerArgsEJournal.Success)
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
                                {
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, 0);
                                    l_FlowManagerArgsDeliveryBox = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                    OnDeliveryBox(l_FlowManagerArgsDeliveryBox);
                                    if (l_FlowManagerArgsDeliveryBox.Success)
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else
                                {
                                    // Logged at level 2, unlike the known targets, which log at
                                    // level 0.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, 2);
                                    l_FlowManagerArgsUnknown = new FlowManagerEventArgs(l_ResponseData.Text, l_DeviceRequest, false, OPI.Message.DeviceResponseInputType.None, 0M, "", false);
                                    OnUnknown(l_FlowManagerArgsUnknown);
                                    if (l_FlowManagerArgsUnknown.Success)
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new OPI.Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
							}
							else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, 0);
                            }
							else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
							{
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, 0);
                                // The final message is parsed so its OverallResult can be copied
                                // below.
                                l_ResponseMessage = new OPI.Message.ServiceResponse(l_ResponseData.Text);
                                // The terminal's OverallResult becomes the result as is; the break
                                // leaves l_TimeOut positive, so the timeout check does not replace
                                // it.
                                l_Result = l_ResponseMessage.OverallResult;
                                break;
                            }
							else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
							{
                                // Only logged; the flow keeps waiting until a final response
                                // arrives or the countdown runs out.
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, 2);
                            }
							else
                            {
                                m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, 2);
                            }
                        }
                        // Logged each pass, including empty reads.
                        m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_TimeOut.ToString(), true, 0);
                    }
					// Zero is reached only when the countdown ran out, never after a break.
					if (l_TimeOut == 0)
                    {
                        m_EP.WriteEvent(EventPad.EventType.Info, "Transmission ended - Flow has timed out", true, 2);
                        l_Result = "FlowTimedOut";
                    }
				}
			}
			// Closes the channels on every path past channel setup.
			CloseCommunicationChannel(l_TCPCommunication);
            m_EP.WriteEvent(EventPad.EventType.Info, "Transmission ended - Result = " + l_Result, true, 2);
            // Returns a synthesized reply holding the result string, with RequestType "StartMenu"
            // and this call's request ID.
            return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
        
        }

        /// <summary>
        /// Enum overload: the enum member names are passed on as strings.
        /// </summary>
        public OPI.Message.ServiceResponse StartFinalBalanceFlow(string WorkstationID, OPI.Message.LanguageCode LanguageCode, OPI.Message.PrinterStatus PrinterStatus)
        {
            return StartFinalBalanceFlow(WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString());
        }
        /// <summary>
        /// Queries the terminal status first and only runs a final balance when the terminal
        /// reports Loggedout/Deactivated. A ValidationError from the status query hands the whole
        /// job to StartFinalBalanceFlowV09. Result strings are Activated, Deactivated, DayClosed or
        /// UnknownStatus, or an unchanged response from one of the called flows.
        /// </summary>
        public OPI.Message.ServiceResponse StartFinalBalanceFlow(string WorkstationID, string LanguageCode, string PrinterStatus)
		{
			string l_Result = "Error";
			OPI.Message.ServiceResponse l_ResponseMessage = null;
			bool l_bGetStatusFlowOK = false;

			// The status query decides which path follows, so it must run before any final balance
			// is attempted.
			l_ResponseMessage = StartGetStatusFlow(WorkstationID, LanguageCode, PrinterStatus);
            // Results are compared with the enum member names, so "Success" and "ValidationError"
            // must match those names exactly.
            if (l_ResponseMessage.OverallResult == OPI.Message.ServiceResponseOverallResult.Success.ToString())
            {
                l_bGetStatusFlowOK = true;
            }
			else if (l_ResponseMessage.OverallResult == OPI.Message.ServiceResponseOverallResult.ValidationError.ToString())
            {
                // A ValidationError is treated as a status flow the terminal does not accept,
                // which sends the call down the V09 path at the end.
                l_bGetStatusFlowOK = false;
            }
            else
			{
                // Any other result, such as a connection error or timeout, is returned unchanged,
                // and no final balance is attempted.
                return l_ResponseMessage;
            }

			if (l_bGetStatusFlowOK)
			{
				OPI.Message.ServiceResponse l_ResponseMessageFinalBalance;

                m_EP.WriteEvent(EventPad.EventType.Info, "Final balance started", true, 2);
               
                // A terminal already at Idle/Ok is reported as Activated without running a final
                // balance.
                if ((l_ResponseMessage.TerminalStatus == "Idle") && (l_ResponseMessage.TerminalSubStatus == "Ok"))
				{
                    l_Result = "Activated";
                    m_EP.WriteEvent(EventPad.EventType.Info, "Final balance ended - Result = " + l_Result, true, 2);
                    // These replies take their RequestID from GetCurrentRequestID rather than
                    // drawing a new one with GetNextRequestID.
                    return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                }
				else if ((l_ResponseMessage.TerminalStatus == "Loggedout") && (l_ResponseMessage.TerminalSubStatus == "Deactivated"))
				{
                    l_ResponseMessageFinalBalance = StartFinalBalanceFlowV10(WorkstationID, LanguageCode, PrinterStatus);
                    // A V10 result other than Success is returned unchanged, and the status is not
                    // checked again.
                    if (l_ResponseMessageFinalBalance.OverallResult == OPI.Message.ServiceResponseOverallResult.Success.ToString())
                    {
                        // The second query's response replaces the first one, so the checks below
                        // see the state after the final balance.
                        l_ResponseMessage = StartGetStatusFlow(WorkstationID, LanguageCode, PrinterStatus);
                        if (l_ResponseMessage.OverallResult == OPI.Message.ServiceResponseOverallResult.Success.ToString())
                        {
                            // Example: Loggedout/Deactivated before, Idle/Ok after, gives
                            // "Activated"; Loggedout/Deactivated both times gives "Deactivated".
                            if ((l_ResponseMessage.TerminalStatus == "Idle") && (l_ResponseMessage.TerminalSubStatus == "Ok"))
                            {
                                l_Result = "Activated";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Final balance ended - Result = " + l_Result, true, 2);
                                return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                            }
                            else if ((l_ResponseMessage.TerminalStatus == "Loggedout") && (l_ResponseMessage.TerminalSubStatus == "Deactivated"))
                            {
                                l_Result = "Deactivated";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Final balance ended - Result = " + l_Result, true, 2);
                                return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                            }
                            else if ((l_ResponseMessage.TerminalStatus == "Inoperable") && (l_ResponseMessage.TerminalSubStatus == "DayClosed"))
                            {
                                // After a final balance, an Inoperable/DayClosed status returns
                                // the status response itself, whereas the same state found before
                                // any final balance returns a synthesized "DayClosed" reply.
                                return l_ResponseMessage;
                            }
                            else
                            {
                                // Any other status pair after the final balance is reported as
                                // UnknownStatus.
                                l_Result = "UnknownStatus";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Final balance ended - Result = " + l_Result, true, 2);
                                return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                            }
                        }
                        else
                        {
                            // A failed second status query is returned as is.
                            return l_ResponseMessage;
                        }
                    }
                    else
                    {
                        return l_ResponseMessageFinalBalance;
                    }
                }
                else if ((l_ResponseMessage.TerminalStatus == "Inoperable") && (l_ResponseMessage.TerminalSubStatus == "DayClosed"))
				{
                    l_Result = "DayClosed";
                    m_EP.WriteEvent(EventPad.EventType.Info, "Final balance ended - Result = " + l_Result, true, 2);
                    return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                }
                else
                {
                    // Any status pair not matched above is reported as UnknownStatus, and no final
                    // balance is attempted.
                    l_Result = "UnknownStatus";
                    m_EP.WriteEvent(EventPad.EventType.Info, "Final balance ended - Result = " + l_Result, true, 2);
                    return new OPI.Message.ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                }
            }
			else
            {
                // Reached only when the first status query returned ValidationError; the V09 flow
                // then does all the work and its response is returned unchanged.
                return StartFinalBalanceFlowV09(WorkstationID, LanguageCode, PrinterStatus);
            }
        }
	}
}
