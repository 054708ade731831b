/*
 * Runs two scripted sessions with a terminal over a pair of TCP channels and turns each one into a
 * returned ServiceResponse. Each flow opens the channels and sends a StartMenu request on channel
 * 0. It then loops on WaitDataFromChannels, sends each device request to a handler event chosen by
 * OutDeviceTarget, and answers on channel 1, until a final response arrives or a countdown of
 * empty waits runs out. Cashier display prompts are answered from a per-flow step counter rather
 * than by a person: one short script tests the connections, and a longer one supplies static IP
 * fields and then aborts. Both flows draw request IDs from the shared m_RequestID and close the
 * channels before returning, except when opening the channels throws.
 */
using System;
using RALSALIA.OPI.Message;

namespace RALSALIA.OPI
{
    public partial class FlowManager
    {
        /// <summary>
        /// Runs the connection-test script and returns a ServiceResponse built from scratch. Its
        /// OverallResult is ConnectionError, Error, FlowTimedOut, or whatever value the terminal's
        /// final response carried. WorkstationID, LanguageCode and PrinterStatus go unchanged into
        /// the initial StartMenu request, and WorkstationID is also echoed in the returned XML.
        /// </summary>
        public ServiceResponse StartTestAllConnectionsFlow
            (string WorkstationID, string LanguageCode, string PrinterStatus)
        {
            // Default outcome. It survives when the initial send on channel 0 reports false, or
            // when the loop ends with neither a final response nor the countdown reaching exactly
            // zero.
            string l_OverallResult = "Error";
            //Communication objects initialization
            ServiceRequest l_ServiceRequest;
            // Assigned only when the terminal's final response arrives. Only its OverallResult is
            // used; the returned object is a new one built from a literal XML string.
            ServiceResponse l_ServiceResponse;
            // Rebuilt from the raw text of each device request, so nothing carries over between
            // requests apart from currentStep.
            DeviceRequest l_DeviceRequest;
            // Starts as null so the scenario guard below passes. Afterwards it holds whichever
            // device response was last built and sent on channel 1.
            DeviceResponse l_DeviceResponse = null;
            // Reused for every chunk read from the channels. Its Text is parsed as a device
            // request or as the final response, depending on the status TCPCommunication reports
            // after the read.
            ByteArray l_ByteArray;
            // One connection object per flow, built from this instance's address, two ports and
            // event pad. The flow has sole use of it until CloseCommunicationChannel.
            TCPCommunication TCPComm = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);
            // Drawn once, so the StartMenu request and the returned response carry the same ID.
            // For example, if m_RequestID was 7, both use 8.
            int l_RequestID = GetNextRequestID();
            // Start marker that pairs with one of the end-of-flow log lines below, so a run can be
            // bracketed in the event log.
            m_EP.WriteEvent(EventPad.EventType.Info, "Test all connections started", true, 2);
            //-----SCENARIO-----
            //Open Communication Channels
            try
            {
                // Any exception here ends the flow at once. The early return below skips
                // CloseCommunicationChannel and never sends a request.
                TCPComm.InitializeChannels();
            }
            catch (Exception ex)
            {
                // The caller can tell a failure to open the channels apart from a later protocol
                // Error or a timeout.
                l_OverallResult = "ConnectionError";
                // Logged with the same text as the normal exit, so both paths leave a matching end
                // line.
                m_EP.WriteEvent(EventPad.EventType.Info, "Test all connections ended - Result = " + l_OverallResult, 
                    true, 2);
                // Same XML shape as the normal exit at the bottom, so callers parse one format
                // whatever happened. Only WorkstationID, the request ID and OverallResult vary.
                return new ServiceResponse(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                    "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID 
                        + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_OverallResult + "\" " +
                    "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                    "</ServiceResponse>\r\n");

            }

            // l_DeviceResponse is still null here, so this block always runs. It contains the
            // whole exchange: the StartMenu request with the caller's language and printer status,
            // then the receive loop.
            if (l_DeviceResponse == null)
            {
                //Send ServiceRequest to ReqChannel
                l_ServiceRequest = new ServiceRequest
                    (
                    WorkstationID, l_RequestID.ToString(), "StartMenu",
                    LanguageCode, "0", PrinterStatus, "Extern");
                // Logged before the send, so a failed send still shows that a request was built.
                m_EP.WriteEvent(EventPad.EventType.Info, "ServiceRequest", true, 0);

                // Position in the cashier display script. It advances once per GetMenu and picks
                // the canned menu answer: the first GetMenu gets 2 and the second gets 4.
                int currentStep = 0;


                // Service requests go out on channel 0 and device responses on channel 1. If this
                // send reports false, the whole loop is skipped and the result stays Error.
                if (TCPComm.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value))
                {

                    //Do while there are requests
                    int l_TimeOut = m_TimeOutGetMenu;

                    // Countdown of waits. It starts at m_TimeOutGetMenu and is decremented before
                    // each test, so a start of 3 allows two waits before the loop exits at 0. A
                    // start of 1 never enters the loop and gives FlowTimedOut.
                    while (--l_TimeOut > 0)
                    {

                        // Takes data from whichever channel delivered it. An empty result counts
                        // as one tick of the countdown and touches nothing else.
                        l_ByteArray = new ByteArray(TCPComm.WaitDataFromChannels());

                        // Only non-empty reads reach the status checks. CommunicationStatus is
                        // read after the wait, so it reflects how TCPCommunication classified the
                        // data just received.
                        if (l_ByteArray.Length > 0)
                        {
                            // Each message resets the countdown to m_TimeOut rather than to the
                            // starting value, giving the terminal a fresh allowance after every
                            // message. For example, with m_TimeOut 5 the next four empty waits are
                            // tolerated.
                            l_TimeOut = m_TimeOut;
                            //Determines Communication
                            if (TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
                            {
                                // Idle, ChannelsReady and InitialRequestSent are only logged. The
                                // flow keeps waiting, and the data read with them is discarded.
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, 0);
                            }
                            else if (
                                    TCPComm.CommunicationStatus ==
                                    TCPCommunication.TCPCommunicationStatus.ChannelsReady)
                            {
                                // Logged only. No response is owed on channel 1 for this status.
                                m_EP.WriteEvent(EventPad.EventType.Info,
                                    "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, 0);
                            }
                            else if (
                                    TCPComm.CommunicationStatus ==
                                    TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
                            {
                                // Logged only. This status marks that the StartMenu request went
                                // out and no device request has been classified yet.
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", 
                                    true, 0);

                            }
                            else if (
                                    TCPComm.CommunicationStatus ==
                                    TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
                            {
                                // Device request path: parse the text, dispatch by
                                // OutDeviceTarget, build a DeviceResponse, and send it on channel
                                // 1 before the next wait. Every target, known or not, gets exactly
                                // one response per request.
                                m_EP.WriteEvent(EventPad.EventType.Info, 
                                    "TCPCommunicationStatus.DeviceRequestReceived", true, 0);

                                // Command, OutDeviceTarget, InDeviceTarget, UnpredictableNumber,
                                // WorkstationID, RequestID and RequestType all come from this
                                // parse and are echoed back in the response.
                                l_DeviceRequest = new DeviceRequest(l_ByteArray.Text);
                                // Logging the terminal's RequestID lets a device response be
                                // matched to its request in the log.
                                m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, 
                                    true, 0);

                                //Create Respond
                                //Send Respond
                                //Device Response must be sent here because FlowManager must have exclusive
                                //ownership of the Channels 

                                //1. Handle EventArgs; sets l_DeviceResponse
                                if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
                                {
                                    // The cashier display branch is the only one that fills the
                                    // three output values. All other targets answer with just
                                    // overall and out-device results.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", 
                                        true, 0);

                                    // The args start with Success false and no input. After the
                                    // handler runs, only Success and DeviceResponseInBoolean are
                                    // read back; the menu number and the character string come
                                    // from the script.
                                    FlowManagerEventArgs CashierDisplayEventArgs = new FlowManagerEventArgs
                                        (l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    //Calls CashierDisplay Handler
                                    OnCashierDisplay(CashierDisplayEventArgs);

                                    // Set from Command below. At most one of the three gets a
                                    // value, and any left null is passed to DeviceResponse as
                                    // null.
                                    string lDROutNumber = null;
                                    // Filled only for GetChar, with the hashed challenge answer.
                                    string lDROutString = null;
                                    // Filled only for GetConfirmation, from the handler's
                                    // DeviceResponseInBoolean.
                                    string lDROutBoolean = null;

                                    // GetMenu is answered by position. Steps 0 to 4 give 2, 4, 1,
                                    // 1, 1 in that order. From the sixth GetMenu on, currentStep
                                    // stays 5, no branch matches, and the number goes out null.
                                    if (l_DeviceRequest.Command == "GetMenu")
                                    {
                                        // The step is checked before it is incremented, so the
                                        // first GetMenu of the session takes this branch.
                                        if (currentStep == 0)
                                        {
                                            // Answer to the first menu prompt.
                                            lDROutNumber = "2";

                                            // Advancing here, not after sending, means a failed
                                            // handler still moves the script on.
                                            currentStep++;
                                        }
                                        else if (currentStep == 1)
                                        {
                                            // Answer to the second menu prompt.
                                            lDROutNumber = "4";

                                            // The third GetMenu will take the next branch.
                                            currentStep++;
                                        }
                                        else if (currentStep == 2)
                                        {
                                            // The third, fourth and fifth prompts all answer 1.
                                            lDROutNumber = "1";

                                            // Moves to step 3.
                                            currentStep++;
                                        }
                                        else if (currentStep == 3)
                                        {
                                            // Fourth prompt.
                                            lDROutNumber = "1";

                                            // Moves to step 4.
                                            currentStep++;
                                        }
                                        else if (currentStep == 4)
                                        {
                                            // Fifth and last scripted answer of this flow.
                                            lDROutNumber = "1";

                                            // Leaves currentStep at 5, which no branch handles, so
                                            // later GetMenu requests get a null number.
                                            currentStep++;
                                        }
                                    }
                                    else if (l_DeviceRequest.Command == "GetChar")
                                    {
                                        // The GetChar answer is the merchant password with the
                                        // terminal's UnpredictableNumber appended, then hashed.
                                        // The value changes with each challenge, and the password
                                        // itself is not placed in the response.
                                        string l_AccessPassword = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
                                        
                                        // The hash covers the bytes ByteArray produces for this
                                        // string, so the terminal must encode the same text the
                                        // same way to match.
                                        ByteArray lbyteLine = new ByteArray(l_AccessPassword);
                                        // SHA-256 always yields 32 bytes, whatever the password
                                        // length.
                                        byte[] lbyteLineHash = System.Security.Cryptography.SHA256.Create().ComputeHash(lbyteLine.Value);
                                        // Built up byte by byte in the loop below.
                                        string lDROutStringx = "";
                                        // Runs 32 times, once per hash byte.
                                        for (int i = 0; i < lbyteLineHash.Length; i++) 
                                        {
                                            // X2 gives two uppercase hex digits per byte, keeping
                                            // the leading zero: byte 10 becomes 0A. 32 bytes
                                            // therefore give a 64-character string.
                                            lDROutStringx += lbyteLineHash[i].ToString("X2");
                                        }

                                        // Only the hex text goes into the response; lDROutNumber
                                        // and lDROutBoolean stay null.
                                        lDROutString = lDROutStringx;
                                    }
                                    else if(l_DeviceRequest.Command == "GetConfirmation")
                                    {
                                        // GetConfirmation passes on whatever the display handler
                                        // put in DeviceResponseInBoolean, converted with ToString.
                                        lDROutBoolean = CashierDisplayEventArgs.DeviceResponseInBoolean.ToString();
                                    }

                                    //Return sucessfully
                                    if (CashierDisplayEventArgs.Success)
                                    {

                                        // Success marks all three result fields Success and echoes
                                        // InDeviceTarget. The script's number, string or boolean
                                        // travels with it.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         l_DeviceRequest.InDeviceTarget,
                                         "Success",
                                         lDROutNumber,
                                         lDROutString,
                                         lDROutBoolean);

                                    }
                                    else
                                    {
                                        // When the handler left Success false, the same outputs
                                        // still go out, with all three result fields set to
                                        // Failure.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         l_DeviceRequest.InDeviceTarget,
                                         "Failure",
                                         lDROutNumber,
                                         lDROutString,
                                         lDROutBoolean);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);

                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "Printer")
                                {
                                    // Printer follows the shape used by every non-display target.
                                    // The handler runs, then the response fills only the overall
                                    // and out-device results; InDeviceTarget and the three outputs
                                    // are null.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, 0);

                                    // Args are built exactly as for the display branch, so a
                                    // printer handler sees the full raw request text and the
                                    // parsed request.
                                    FlowManagerEventArgs PrinterEventArgs = 
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, 
                                        DeviceResponseInputType.None, 0, "", false);
                                    //Calls Printer Handler
                                    OnPrinter(PrinterEventArgs);

                                    //Return sucessfully
                                    if (PrinterEventArgs.Success)
                                    {
                                        // No input is reported back for printing, only that the
                                        // out-device succeeded.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // A handler that leaves Success false produces a Failure
                                        // response, but the flow carries on waiting for the next
                                        // message.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
                                {
                                    // JournalPrinter is answered the same way as Printer, through
                                    // its own handler event.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, 0);

                                    // Fresh args per request, so nothing a handler sets leaks into
                                    // the next one.
                                    FlowManagerEventArgs JournalPrinterEventArgs =
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    // The response below depends only on the Success this handler
                                    // leaves in the args.
                                    OnJournalPrinter(JournalPrinterEventArgs);

                                    //Return sucessfully
                                    if (JournalPrinterEventArgs.Success)
                                    {
                                        // Success with out-device result only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Failure with out-device result only; the loop continues
                                        // afterwards.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
                                {
                                    // The exact string E-Journal selects this branch. Matching is
                                    // case-sensitive string equality, so any other spelling falls
                                    // to the unknown branch.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, 0);

                                    // Same args construction as the other targets.
                                    FlowManagerEventArgs E_JournalEventArgs =
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    // The E-Journal handler decides Success.
                                    OnEJournal(E_JournalEventArgs);

                                    //Return sucessfully
                                    if (E_JournalEventArgs.Success)
                                    {
                                        // Success response, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Failure response, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
                                {
                                    // DeliveryBox uses the same request and response pattern as
                                    // the printers.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, 0);

                                    // Same args construction as the other targets.
                                    FlowManagerEventArgs DeliveryBoxEventArgs =
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    // The DeliveryBox handler decides Success.
                                    OnDeliveryBox(DeliveryBoxEventArgs);

                                    //Return sucessfully
                                    if (DeliveryBoxEventArgs.Success)
                                    {
                                        // Success response, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Failure response, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else
                                {
                                    // Any unmatched OutDeviceTarget still gets a handler call and
                                    // a response, so the terminal is not left waiting on this
                                    // request.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, 2);

                                    // Args are built as for known targets, so OnUnknown receives
                                    // the full raw text and can inspect the target itself.
                                    FlowManagerEventArgs E_JournalEventArgs =
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    // Success from OnUnknown is reported to the terminal as if the
                                    // target were known.
                                    OnUnknown(E_JournalEventArgs);

                                    //Return sucessfully
                                    if (E_JournalEventArgs.Success)
                                    {

                                        // The unmatched OutDeviceTarget value is echoed back
                                        // unchanged.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Failure keeps the same unmatched target value.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                            }
                            else if (TCPComm.CommunicationStatus ==
                                     TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
                            {
                                // Logged only. The response was already sent from inside the
                                // device request branch.
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", 
                                    true, 0);
                            }
                            else if (TCPComm.CommunicationStatus ==
                                     TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
                            {
                                // The terminal's closing ServiceResponse on the request channel
                                // ends the exchange.
                                m_EP.WriteEvent(EventPad.EventType.Info, 
                                    "TCPCommunicationStatus.FinalResponseRecieved", true, 0);

                                //This is the final response from the terminal
                                l_ServiceResponse = new ServiceResponse(l_ByteArray.Text);

                                // The terminal's verdict replaces the default. The break leaves
                                // the countdown at its reset value, which is above zero whenever
                                // m_TimeOut is, so the timeout check below does not overwrite it.
                                l_OverallResult = l_ServiceResponse.OverallResult;

                                //Exit the outer Do While loop
                                break;
                            }
                            else if (TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
                            {
                                // An Error status is logged but does not end the loop. Only the
                                // countdown or a final response ends it.
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, 2);
                            }
                            else
                            {
                                // Any status not listed above is logged as an error, and the loop
                                // keeps running.
                                m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, 2);
                            }
                        }
                        // Logged on every pass, including empty waits, so the log shows the
                        // countdown falling and resetting.
                        m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_TimeOut.ToString(), 
                            true, 0);

                    }

                    //This is in case the Flow Timed Out
                    if (l_TimeOut == 0)
                    {
                        // Zero is reached only when the while condition failed after its
                        // decrement. An exit by break keeps the value set by the last reset.
                        m_EP.WriteEvent(EventPad.EventType.Info, 
                            "Test all connections ended - Flow has timed out", true, 2);

                        // Replaces Error, so callers can tell silence from the terminal apart from
                        // a refused send.
                        l_OverallResult = "FlowTimedOut";
                    }
                }
            }
            //----END SCENARIO----

            //Close Communication Channel
            CloseCommunicationChannel(TCPComm);
            // Logged after the channels are closed, so it is the last event of the flow.
            m_EP.WriteEvent(EventPad.EventType.Info, "Test all connections ended - Result = " 
                + l_OverallResult, true, 2);

            //Return ServiceResponse
            return new ServiceResponse(
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID 
                + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_OverallResult + "\" " +
            "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
            "</ServiceResponse>\r\n");
        }

        /// <summary>
        /// Convenience overload. The enum arguments are turned into their member names with
        /// ToString, so those names must be the exact text the terminal expects.
        /// </summary>
        public ServiceResponse StartSetStaticIPConfigurationFlow
            (string WorkstationID,
            LanguageCode LanguageCode, PrinterStatus PrinterStatus,
            string IPAddress, string Mask, string Gateway, string DNS1, string DNS2)
        {
            // Everything else is passed through unchanged to the string overload.
            return StartSetStaticIPConfigurationFlow
            (WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString(),
             IPAddress, Mask, Gateway, DNS1, DNS2);
        }

        /// <summary>
        /// Runs the static IP script. It answers menu prompts with canned numbers and answers the
        /// password challenge. It then supplies IPAddress, Mask, Gateway, DNS1 and DNS2 in that
        /// order and finally sends an AbortRequest. A null or empty field is answered with an
        /// Aborted device response instead of its value.
        /// </summary>
        public ServiceResponse StartSetStaticIPConfigurationFlow
            (string WorkstationID,
            string LanguageCode, string PrinterStatus,
            string IPAddress, string Mask, string Gateway, string DNS1, string DNS2)
        {
            // Default outcome. FlowEnded is set when the script reaches its end, but a later final
            // response or a countdown to zero overwrites it.
            string l_OverallResult = "Error";
            //Communication objects initialization
            ServiceRequest l_ServiceRequest;
            // Only its OverallResult is copied out when the final response arrives.
            ServiceResponse l_ServiceResponse;
            // Parsed anew from each device request's raw text.
            DeviceRequest l_DeviceRequest;
            // Null at start, so the scenario guard passes. Afterwards it holds the response last
            // sent on channel 1.
            DeviceResponse l_DeviceResponse = null;
            // Holds each chunk read from the channels.
            ByteArray l_ByteArray;
            // One connection object per flow, with sole use until CloseCommunicationChannel.
            TCPCommunication TCPComm = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);
            // The same ID is used for the StartMenu request, the later AbortRequest and the
            // returned XML.
            int l_ReqRequestID = GetNextRequestID();
            // Start marker paired with the end-of-flow log lines below.
            m_EP.WriteEvent(EventPad.EventType.Info, "Set static ip configuration started", true, 2);
            //-----SCENARIO-----
            //Open Communication Channels
            try
            {
                // A failure here returns at once, without sending or closing.
                TCPComm.InitializeChannels();
            }
            catch (Exception ex)
            {
                // Lets the caller tell a channel-open failure apart from a protocol failure.
                l_OverallResult = "ConnectionError";
                // Same end-of-flow text as the normal exit.
                m_EP.WriteEvent(EventPad.EventType.Info, "Set static ip configuration ended - Result = " 
                    + l_OverallResult, true, 2);
                // Same XML shape as the normal exit.
                return new ServiceResponse(
                    "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                    "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_ReqRequestID 
                        + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_OverallResult + "\" " +
                    "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                    "</ServiceResponse>\r\n");

            }

            // Always true here, since l_DeviceResponse was just set to null. The block builds the
            // StartMenu request with the caller's strings and runs the exchange.
            if (l_DeviceResponse == null)
            {
                //Send ServiceRequest to ReqChannel
                l_ServiceRequest = new ServiceRequest
                    (
                    WorkstationID, l_ReqRequestID.ToString(), "StartMenu",
                    LanguageCode, "0", PrinterStatus, "Extern");
                // Logged before the send is attempted.
                m_EP.WriteEvent(EventPad.EventType.Info, "ServiceRequest", true, 0);

                // Twelve script positions, 0 to 11. Besides choosing GetMenu answers, this counter
                // also decides the GetChar answer, whether the display handler runs, and how the
                // response result is judged, so the order of GetMenu requests drives the whole
                // script.
                int currentStep = 0;
                // A false return skips the loop and leaves the result Error.
                if (TCPComm.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value))
                {

                    //Do while there are requests
                    int l_TimeOut = m_TimeOutGetMenu;

                    // The same countdown as the connection test: it starts at m_TimeOutGetMenu,
                    // loses one per pass, and stops at zero.
                    while (--l_TimeOut > 0)
                    {

                        // An empty read only costs one tick.
                        l_ByteArray = new ByteArray(TCPComm.WaitDataFromChannels());

                        // Only real data is classified.
                        if (l_ByteArray.Length > 0)
                        {
                            // Every message resets the allowance to m_TimeOut.
                            l_TimeOut = m_TimeOut;
                            //Determines Communication
                            if (TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
                            {
                                // Logged only.
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, 0);
                            }
                            else if (
                                    TCPComm.CommunicationStatus ==
                                    TCPCommunication.TCPCommunicationStatus.ChannelsReady)
                            {
                                // Logged only.
                                m_EP.WriteEvent(EventPad.EventType.Info, 
                                    "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, 0);
                            }
                            else if (
                                    TCPComm.CommunicationStatus ==
                                    TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
                            {
                                // Logged only.
                                m_EP.WriteEvent(EventPad.EventType.Info, 
                                    "TCPCommunicationStatus.InitialRequestSent", true, 0);

                            }
                            else if (
                                    TCPComm.CommunicationStatus ==
                                    TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
                            {
                                // Device request path with the scripted display logic below.
                                m_EP.WriteEvent(EventPad.EventType.Info, 
                                    "TCPCommunicationStatus.DeviceRequestReceived", true, 0);

                                // Command and UnpredictableNumber from this parse drive the
                                // script.
                                l_DeviceRequest = new DeviceRequest(l_ByteArray.Text);
                                // Logs the terminal's RequestID for tracing.
                                m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, 
                                    true, 0);

                                //Create Respond
                                //Send Respond
                                //Device Response must be sent here because FlowManager must have exclusive
                                //ownership of the Channels 

                                //1. Handle EventArgs; sets l_DeviceResponse
                                if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
                                {
                                    // Display requests carry the whole static IP script; the other
                                    // targets behave as in the connection test.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", 
                                        true, 0);

                                    // The args start with Success false. The handler, when it
                                    // runs, sets what is read back.
                                    FlowManagerEventArgs CashierDisplayEventArgs = new FlowManagerEventArgs
                                        (l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    
                                    // The display handler runs only while currentStep is at most
                                    // 5. This is checked before this request's GetMenu increment,
                                    // so from the seventh GetMenu (currentStep 6) on, display
                                    // requests are answered without calling it.
                                    if (currentStep <= 5)
                                    {
                                        //Calls CashierDisplay Handler
                                        OnCashierDisplay(CashierDisplayEventArgs);
                                    }


                                    // Stays null except when this request is a GetMenu at step 0
                                    // to 10.
                                    string lDROutNumber = null;
                                    // Either the hash, a configuration field, the text null as a
                                    // sentinel, or a real null.
                                    string lDROutString = null;
                                    // Filled only for GetConfirmation.
                                    string lDROutBoolean = null;

                                    // GetMenu script: steps 0 to 10 answer 2, 3, 1, 1, 1, 2, 1, 2,
                                    // 3, 4, 5 and advance. Step 11 does not advance, so every
                                    // later GetMenu sends the abort again.
                                    if (l_DeviceRequest.Command == "GetMenu")
                                    {
                                        // First prompt of the session.
                                        if (currentStep == 0)
                                        {
                                            // The first answer is the same as in the connection
                                            // test.
                                            lDROutNumber = "2";

                                            // A GetChar arriving now sees 1 and gets the password
                                            // hash.
                                            currentStep++;
                                        }
                                        else if (currentStep == 1)
                                        {
                                            // Second answer; it differs from the connection test's
                                            // 4.
                                            lDROutNumber = "3";

                                            // Moves to step 2, where GetChar gets no string.
                                            currentStep++;
                                        }
                                        else if (currentStep == 2)
                                        {
                                            // Steps 2 to 4 all answer 1.
                                            lDROutNumber = "1";

                                            // Moves to step 3.
                                            currentStep++;
                                        }
                                        else if (currentStep == 3)
                                        {
                                            // Fourth prompt.
                                            lDROutNumber = "1";

                                            // Moves to step 4.
                                            currentStep++;
                                        }
                                        else if (currentStep == 4)
                                        {
                                            // Fifth prompt.
                                            lDROutNumber = "1";

                                            // Moves to step 5, the last position at which the
                                            // display handler runs.
                                            currentStep++;
                                        }
                                        else if (currentStep == 5)
                                        {
                                            // Sixth prompt. The handler ran for it, but after this
                                            // increment the result is judged by the non-handler
                                            // branch.
                                            lDROutNumber = "2";

                                            // From here on, display requests skip
                                            // OnCashierDisplay.
                                            currentStep++;
                                        }
                                        else if (currentStep == 6)
                                        {
                                            // Seventh prompt.
                                            lDROutNumber = "1";

                                            // At 7, a GetChar returns IPAddress.
                                            currentStep++;
                                        }
                                        else if (currentStep == 7)
                                        {
                                            // Eighth prompt.
                                            lDROutNumber = "2";

                                            // At 8, a GetChar returns Mask.
                                            currentStep++;
                                        }
                                        else if (currentStep == 8)
                                        {
                                            // Ninth prompt.
                                            lDROutNumber = "3";

                                            // At 9, a GetChar returns Gateway.
                                            currentStep++;
                                        }
                                        else if (currentStep == 9)
                                        {
                                            // Tenth prompt.
                                            lDROutNumber = "4";
                                            
                                            // At 10, a GetChar returns DNS1.
                                            currentStep++;
                                        }
                                        else if (currentStep == 10)
                                        {
                                            // Eleventh prompt.
                                            lDROutNumber = "5";

                                            // At 11, a GetChar returns DNS2 and the next GetMenu
                                            // aborts.
                                            currentStep++;
                                        }
                                        else if (currentStep == 11)
                                        {
                                            // back (abort)
                                            l_ServiceRequest = new ServiceRequest
                                                (
                                                WorkstationID, l_ReqRequestID.ToString(), "AbortRequest",
                                                LanguageCode, "0", "Available", null);

                                            // The abort goes out on channel 0 as a new service
                                            // request that reuses the flow's request ID. The
                                            // current device request is still answered on channel
                                            // 1 below, with no number.
                                            TCPComm.SendDataToChannel0(
                                                new ByteArray(l_ServiceRequest.XMLData).Value);

                                            // Marks that the script ran to its end. It is kept
                                            // only if neither a final response nor the timeout
                                            // follows.
                                            l_OverallResult = "FlowEnded";
                                        }
                                    }
                                    else if (l_DeviceRequest.Command == "GetChar")
                                    {
                                        // The GetChar answer depends on where the GetMenu counter
                                        // stands. 1 gives the password hash; 7 to 11 give
                                        // IPAddress, Mask, Gateway, DNS1 and DNS2. Any other
                                        // position leaves the string null, which is sent as
                                        // Success once past step 5.
                                        if (currentStep == 1)
                                        {
                                            // The same challenge answer as in the connection test,
                                            // but sent only after exactly one GetMenu.
                                            string l_AccessPassword = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;

                                            // The terminal must hash the same bytes for the answer
                                            // to match.
                                            ByteArray lbyteLine = new ByteArray(l_AccessPassword);
                                            // SHA-256 gives 32 bytes.
                                            byte[] lbyteLineHash = System.Security.Cryptography.SHA256.Create().ComputeHash(lbyteLine.Value);
                                            // Built up by the loop into 64 hex characters.
                                            string lDROutStringx = "";
                                            // Runs once per hash byte.
                                            for (int i = 0; i < lbyteLineHash.Length; i++)
                                            {
                                                // Two uppercase hex digits per byte, with leading
                                                // zeros kept.
                                                lDROutStringx += lbyteLineHash[i].ToString("X2");
                                            }

                                            // Sent with the handler's Success, since currentStep
                                            // is 1 here.
                                            lDROutString = lDROutStringx;
                                        }
                                        else if (currentStep == 7)
                                        {
                                            //IPAddress

                                            if (IPAddress == null || IPAddress == "")
                                            {
                                                // A missing value becomes the literal text null. The
                                                // response branch below treats it as a sentinel and
                                                // sends Aborted instead of a value.
                                                lDROutString = "null";
                                            }
                                            else
                                            {
                                                // A supplied value is passed through unchanged; its
                                                // format is not checked here.
                                                lDROutString = IPAddress;
                                            }
                                            
                                        }
                                        else if (currentStep == 8)
                                        {
                                            //Mask

                                            if (Mask == null || Mask == "")
                                            {
                                                // Same sentinel rule for Mask.
                                                lDROutString = "null";
                                            }
                                            else
                                            {
                                                // Mask goes through unchanged.
                                                lDROutString = Mask;
                                            }
                                        }
                                        else if (currentStep == 9)
                                        {
                                            //Gateway

                                            if (Gateway == null || Gateway == "")
                                            {
                                                // Same sentinel rule for Gateway.
                                                lDROutString = "null";
                                            }
                                            else
                                            {
                                                // Gateway goes through unchanged.
                                                lDROutString = Gateway;
                                            }
                                        }
                                        else if (currentStep == 10)
                                        {
                                            //DNS1

                                            if (DNS1 == null || DNS1 == "")
                                            {
                                                // Same sentinel rule for DNS1.
                                                lDROutString = "null";
                                            }
                                            else
                                            {
                                                // DNS1 goes through unchanged.
                                                lDROutString = DNS1;
                                            }
                                        }
                                        else if (currentStep == 11)
                                        {
                                            //DNS2

                                            if (DNS2 == null || DNS2 == "")
                                            {
                                                // Same sentinel rule for DNS2.
                                                lDROutString = "null";
                                            }
                                            else
                                            {
                                                // DNS2 goes through unchanged.
                                                lDROutString = DNS2;
                                            }
                                        }
                                    }
                                    else if (l_DeviceRequest.Command == "GetConfirmation")
                                    {
                                        // From step 6 on the handler is not called, so this reads
                                        // whatever the args held from construction.
                                        lDROutBoolean = CashierDisplayEventArgs.DeviceResponseInBoolean.ToString();
                                    }
                                    
                                    //Return sucessfully
                                    if (currentStep <= 5)
                                    {
                                        // currentStep is tested after this request's increment. Up
                                        // to 5, the handler's Success decides the result, so the
                                        // sixth GetMenu (moved to 6) is judged by the branch below
                                        // even though its handler ran.
                                        if (CashierDisplayEventArgs.Success)
                                        {
                                            // Success echoes InDeviceTarget with the scripted
                                            // output.
                                            l_DeviceResponse
                                                = new DeviceResponse
                                            (l_DeviceRequest.WorkstationID,
                                             l_DeviceRequest.RequestID,
                                             l_DeviceRequest.RequestType,
                                             "Success",
                                             l_DeviceRequest.OutDeviceTarget,
                                             "Success",
                                             l_DeviceRequest.InDeviceTarget,
                                             "Success",
                                             lDROutNumber,
                                             lDROutString,
                                             lDROutBoolean);

                                        }
                                        else
                                        {
                                            // Failure still carries the scripted outputs.
                                            l_DeviceResponse
                                                = new DeviceResponse
                                            (l_DeviceRequest.WorkstationID,
                                             l_DeviceRequest.RequestID,
                                             l_DeviceRequest.RequestType,
                                             "Failure",
                                             l_DeviceRequest.OutDeviceTarget,
                                             "Failure",
                                             l_DeviceRequest.InDeviceTarget,
                                             "Failure",
                                             lDROutNumber,
                                             lDROutString,
                                             lDROutBoolean);
                                        }
                                    }
                                    else
                                    {
                                        // Past step 5 the handler result is ignored: the answer is
                                        // Success unless the string is the null sentinel. A
                                        // GetMenu here leaves lDROutString a real null, not the
                                        // text, so the seventh GetMenu answers 1 with Success.
                                        if (lDROutString != "null")
                                        {
                                            // Success with the field value or menu number.
                                            l_DeviceResponse
                                            = new DeviceResponse
                                            (l_DeviceRequest.WorkstationID,
                                               l_DeviceRequest.RequestID,
                                               l_DeviceRequest.RequestType,
                                               "Success",
                                               l_DeviceRequest.OutDeviceTarget,
                                               "Success",
                                               l_DeviceRequest.InDeviceTarget,
                                               "Success",
                                               lDROutNumber,
                                               lDROutString,
                                               lDROutBoolean);
                                        }
                                        else
                                        {
                                            // Aborted fills all three result fields and drops
                                            // every output, so the terminal gets no value for the
                                            // empty field. The script still advances on the next
                                            // GetMenu.
                                            l_DeviceResponse
                                                = new DeviceResponse
                                            (l_DeviceRequest.WorkstationID,
                                             l_DeviceRequest.RequestID,
                                             l_DeviceRequest.RequestType,
                                             "Aborted",
                                             l_DeviceRequest.OutDeviceTarget,
                                             "Aborted",
                                             l_DeviceRequest.InDeviceTarget,
                                             "Aborted",
                                             null,
                                             null,
                                             null);
                                        }
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);

                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "Printer")
                                {
                                    // Printer requests are handled as in the connection test and
                                    // do not touch currentStep.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, 0);

                                    // Fresh args per request.
                                    FlowManagerEventArgs PrinterEventArgs = new FlowManagerEventArgs
                                        (l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    //Calls Printer Handler
                                    OnPrinter(PrinterEventArgs);

                                    //Return sucessfully
                                    if (PrinterEventArgs.Success)
                                    {
                                        // Out-device Success only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Out-device Failure only; the loop keeps running.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
                                {
                                    // JournalPrinter is handled the same way as Printer.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, 0);

                                    // Same args construction.
                                    FlowManagerEventArgs JournalPrinterEventArgs =
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    // The handler's Success decides the result below.
                                    OnJournalPrinter(JournalPrinterEventArgs);

                                    //Return sucessfully
                                    if (JournalPrinterEventArgs.Success)
                                    {
                                        // Success, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Failure, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
                                {
                                    // E-Journal is matched by exact string.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, 0);

                                    // Same args construction.
                                    FlowManagerEventArgs E_JournalEventArgs =
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    // The handler decides Success.
                                    OnEJournal(E_JournalEventArgs);

                                    //Return sucessfully
                                    if (E_JournalEventArgs.Success)
                                    {
                                        // Success, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Failure, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
                                {
                                    // DeliveryBox is handled as in the connection test.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, 0);

                                    // Same args construction.
                                    FlowManagerEventArgs DeliveryBoxEventArgs =
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    // The handler decides Success.
                                    OnDeliveryBox(DeliveryBoxEventArgs);

                                    //Return sucessfully
                                    if (DeliveryBoxEventArgs.Success)
                                    {
                                        // Success, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Failure, out-device part only.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else
                                {
                                    // Unmatched targets are still answered, so no request is left
                                    // open.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, 2);

                                    // OnUnknown receives the raw text to inspect.
                                    FlowManagerEventArgs E_JournalEventArgs =
                                        new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false,
                                        DeviceResponseInputType.None, 0, "", false);
                                    // Its Success is reported as for a known target.
                                    OnUnknown(E_JournalEventArgs);

                                    //Return sucessfully
                                    if (E_JournalEventArgs.Success)
                                    {

                                        // Echoes the unmatched target value.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Success",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Success",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);

                                    }
                                    else
                                    {
                                        // Failure for the unmatched target.
                                        l_DeviceResponse
                                            = new DeviceResponse
                                        (l_DeviceRequest.WorkstationID,
                                         l_DeviceRequest.RequestID,
                                         l_DeviceRequest.RequestType,
                                         "Failure",
                                         l_DeviceRequest.OutDeviceTarget,
                                         "Failure",
                                         null,
                                         null,
                                         null,
                                         null,
                                         null);
                                    }
                                    //Send Response
                                    TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                            }
                            else if (TCPComm.CommunicationStatus ==
                                     TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
                            {
                                // Logged only.
                                m_EP.WriteEvent(EventPad.EventType.Info, 
                                    "TCPCommunicationStatus.DeviceResponseSent", true, 0);
                            }
                            else if (TCPComm.CommunicationStatus ==
                                     TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
                            {
                                // The terminal's closing response, possibly the reply to the
                                // AbortRequest sent earlier.
                                m_EP.WriteEvent(EventPad.EventType.Info, 
                                    "TCPCommunicationStatus.FinalResponseRecieved", true, 0);

                                //This is the final response from the terminal
                                l_ServiceResponse = new ServiceResponse(l_ByteArray.Text);

                                // Overwrites FlowEnded or Error with the terminal's verdict. The
                                // break keeps the countdown at its reset value.
                                l_OverallResult = l_ServiceResponse.OverallResult;

                                //Exit the outer Do While loop
                                break;
                            }
                            else if (TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
                            {
                                // Logged only; the loop continues until the countdown runs out.
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, 2);
                            }
                            else
                            {
                                // Unlisted statuses are logged as errors, and the loop continues.
                                m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, 2);
                            }
                        }
                        // Logged on every pass, so the log shows the countdown.
                        m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_TimeOut.ToString(), 
                            true, 0);

                    }

                    //This is in case the Flow Timed Out
                    if (l_TimeOut == 0)
                    {
                        // Reached only when the countdown hit zero rather than through break.
                        m_EP.WriteEvent(EventPad.EventType.Info, 
                            "Set static ip configuration ended - Flow has timed out", true, 2);

                        // Replaces FlowEnded if the script had finished but no final response
                        // came.
                        l_OverallResult = "FlowTimedOut";
                    }
                }
            }
            //----END SCENARIO----

            //Close Communication Channel
            CloseCommunicationChannel(TCPComm);
            // Written after the channels are closed, as the last event of the flow.
            m_EP.WriteEvent(EventPad.EventType.Info, "Set static ip configuration ended - Result = " 
                + l_OverallResult, true, 2);

            //Return ServiceResponse
            return new ServiceResponse(
            "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
            "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" " +
                "RequestID=\"" + l_ReqRequestID + "\" " +
                "RequestType=\"StartMenu\" OverallResult=\"" + l_OverallResult + "\" " +
                "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
            "</ServiceResponse>\r\n");
        }

        /// <summary>
        /// Pre-increments the instance field shared by both flows, so each flow started on this
        /// object gets a new number.
        /// </summary>
        private int GetNextRequestID()
        {
            // The incremented value is both stored and returned: a field at 7 yields 8.
            return ++m_RequestID;
        }

        /// <summary>
        /// Reads the last issued ID without changing it.
        /// </summary>
        private int GetCurrentRequestID()
        {
            // Equals the ID most recently returned by GetNextRequestID.
            return m_RequestID;
        }

        /// <summary>
        /// Builds a DeviceResponse from handler args using DeviceResponseInputType: None, Failure,
        /// Number, String or Boolean. When Success is false, the input type is ignored.
        /// </summary>
        private DeviceResponse GetDeviceResponse(DeviceRequest DeviceRequest, 
            FlowManagerEventArgs EventArgs)
        {
            // Stays null when Success is true but the input type matches none of the five
            // branches.
            DeviceResponse MyDeviceResponse = null;
            //Return sucessfully
            if (EventArgs.Success)
            {
                // None: overall and out-device Success only, with no in-device part.
                if (EventArgs.DeviceResponseInputType == DeviceResponseInputType.None)
                {
                    // Fits targets such as printers that return no input.
                    MyDeviceResponse
                        = new DeviceResponse
                    (DeviceRequest.WorkstationID,
                     DeviceRequest.RequestID,
                     DeviceRequest.RequestType,
                     "Success",
                     DeviceRequest.OutDeviceTarget,
                     "Success",
                     null,
                     null,
                     null,
                     null,
                     null);
                }
                else if (EventArgs.DeviceResponseInputType == DeviceResponseInputType.Failure)
                {
                    // Failure input still reports overall and out-device Success; only the
                    // in-device result is Failure and no value is sent.
                    MyDeviceResponse
                        = new DeviceResponse
                    (DeviceRequest.WorkstationID,
                     DeviceRequest.RequestID,
                     DeviceRequest.RequestType,
                     "Success",
                     DeviceRequest.OutDeviceTarget,
                     "Success",
                     DeviceRequest.InDeviceTarget,
                     "Failure",
                     null,
                     null,
                     null);
                }
                else if (EventArgs.DeviceResponseInputType == DeviceResponseInputType.Number)
                {
                    // Number: DeviceResponseInNumber is converted with ToString, so 3 becomes "3",
                    // and passed as the number output.
                    MyDeviceResponse
                        = new DeviceResponse
                    (DeviceRequest.WorkstationID,
                     DeviceRequest.RequestID,
                     DeviceRequest.RequestType,
                     "Success",
                     DeviceRequest.OutDeviceTarget,
                     "Success",
                     DeviceRequest.InDeviceTarget,
                     "Success",
                     EventArgs.DeviceResponseInNumber.ToString(),
                     null,
                     null);
                }
                else if (EventArgs.DeviceResponseInputType == DeviceResponseInputType.String)
                {
                    // String: DeviceResponseInString is passed unchanged as the string output.
                    MyDeviceResponse
                        = new DeviceResponse
                    (DeviceRequest.WorkstationID,
                     DeviceRequest.RequestID,
                     DeviceRequest.RequestType,
                     "Success",
                     DeviceRequest.OutDeviceTarget,
                     "Success",
                     DeviceRequest.InDeviceTarget,
                     "Success",
                     null,
                     EventArgs.DeviceResponseInString,
                     null);

                }
                else if (EventArgs.DeviceResponseInputType == DeviceResponseInputType.Boolean)
                {
                    // Boolean: DeviceResponseInBoolean is converted with ToString and passed as
                    // the boolean output.
                    MyDeviceResponse
                        = new DeviceResponse
                    (DeviceRequest.WorkstationID,
                     DeviceRequest.RequestID,
                     DeviceRequest.RequestType,
                     "Success",
                     DeviceRequest.OutDeviceTarget,
                     "Success",
                     DeviceRequest.InDeviceTarget,
                     "Success",
                     null,
                     null,
                     EventArgs.DeviceResponseInBoolean.ToString());

                }
            }
            else
            {
                // Success false gives Failure with no in-device part, whatever input type was set.
                MyDeviceResponse
                    = new DeviceResponse
                (DeviceRequest.WorkstationID,
                 DeviceRequest.RequestID,
                 DeviceRequest.RequestType,
                 "Failure",
                 DeviceRequest.OutDeviceTarget,
                 "Failure",
                 null,
                 null,
                 null,
                 null,
                 null);
            }
            // May be null; see the note at the declaration.
            return MyDeviceResponse;

        }

        /// <summary>
        /// Tolerates null, and swallows any exception from CloseChannels, so a failing close cannot
        /// stop the caller from logging and returning its response.
        /// </summary>
        private void CloseCommunicationChannel(TCPCommunication TCPComm)
        {
            // A null connection is skipped without error.
            if (TCPComm != null)
            {
                // Guards only the close call.
                try
                {
                    // Closes both channels opened by InitializeChannels.
                    TCPComm.CloseChannels();

                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
