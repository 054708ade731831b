/*
 * Runs request and response exchanges with a remote host over a pair of TCP channels: a script
 * flow, an activation flow that checks status first, and an older menu-driven activation flow.
 * StartFlexoScriptFlow and StartActivationFlowV09 each send one service request on channel 0, then
 * loop reading from both channels. Each device request that arrives is passed to the matching
 * On... handler and answered with a device response on channel 1, until a final service response
 * arrives or the idle counter runs out. StartActivationFlow does no I/O itself; it chains
 * StartGetStatusFlow, StartActivationFlowV10 and StartGetStatusFlow again, or falls back to
 * StartActivationFlowV09 when the status request reports ValidationError. Outcomes the code
 * decides itself, such as a timeout or a connection error, are returned as small built
 * ServiceResponse documents that carry only an OverallResult word.
 */
using System;
using System.Collections.Specialized;
using System.Security.Cryptography;
using RALSALIA.OPI.Message;

namespace RALSALIA.OPI
{
    /// <summary>
    /// Class FlowManager
    /// </summary>
    public partial class FlowManager
    {
        /// <summary>
        /// Method StartFlexoScriptFlow
        /// </summary>
        /// <param name="WorkstationID"></param>
        /// <param name="LanguageCode"></param>
        /// <param name="PrinterStatus"></param>
        /// <param name="FlexoServiceName"></param>
        /// <param name="FlexoScriptName"></param>
        /// <param name="FlexoParams"></param>
        /// <returns></returns>
        public ServiceResponse StartFlexoScriptFlow(string WorkstationID, string LanguageCode, string PrinterStatus, string FlexoServiceName, string FlexoScriptName, StringCollection FlexoParams)
        {
            // l_Result starts as "Error" and ends up holding one of three things: a status word
            // such as "ConnectionError" or "FlowTimedOut", the full XML text of the final server
            // response, or a whole built response document. The code that reads it later must know
            // which of these it holds.
            ServiceResponse l_ServiceResponse;
            string l_Result = "Error";
            ServiceRequest l_ServiceRequest;
            TCPCommunication l_TCPCommunication;
            FlowManagerEventArgs l_EventArgs;
            int l_TimeOut;
            DeviceRequest l_DeviceRequest;
            DeviceResponse l_DeviceResponse;
            string l_DeviceResponseOut1;
            string l_DeviceResponseOut2;
            string l_DeviceResponseIn;
            ByteArray l_ByteArray;
            // A new TCPCommunication is built for every call from the shared address, two port
            // fields and event pad. Nothing from an earlier exchange's connection is reused, and
            // each exit path below must dispose of this instance itself.
            l_TCPCommunication = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);
            // The request ID is taken before the connection is tried, so even the connection-error
            // document below carries the ID this call consumed. Every call uses up one ID, whether
            // or not anything is sent.
            int l_iRequestID = GetNextRequestID();
            m_EP.WriteEvent(EventPad.EventType.Info, "Flexo script started", true, 2);
            try
            {
                // Any exception from opening the channels is caught here and turned into a result
                // word. It is not passed on to the caller.
                l_TCPCommunication.InitializeChannels();
            }
            catch
            {
                // This path returns straight away without calling CloseCommunicationChannel,
                // because the channels never came up. It reports the failure through the
                // OverallResult attribute rather than through an exception.
                l_Result = "ConnectionError";
                m_EP.WriteEvent(EventPad.EventType.Info, "Flexo script ended - Result = " + l_Result, true, 2); ;
                // The built document fixes ApplicationID to Flexo and RequestType to OnlineAgent,
                // matching the request that would have been sent. The caller can therefore read it
                // the same way as a real server reply, with only OverallResult differing.
                l_ServiceResponse = new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                        "<ServiceResponse WorkstationID=\"" +
                                                        WorkstationID +
                                                        "\" " +
                                                        "RequestID=\"" +
                                                        (l_iRequestID).ToString() +
                                                        "\" " +
                                                        "ApplicationID=\"Flexo\" " +
                                                        "RequestType=\"OnlineAgent\" " +
                                                        "OverallResult=\"" +
                                                        l_Result +
                                                        "\" " +
                                                        "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                        "</ServiceResponse>\r\n");
                return l_ServiceResponse;
            }

            // Send start service request
            l_ServiceRequest = new ServiceRequest(
                WorkstationID,                                          // WorkstationID
                l_iRequestID.ToString(),                                // RequestID RequestID
                ServiceApplicationID.Flexo.ToString(),                  // ApplicationID
                ServiceRequestType.OnlineAgent.ToString(),              // RequestType
                LanguageCode,                                           // UserInterfaceInfo LanguageCode
                "0",                                                    // TerminalID No
                PrinterStatus,                                          // TerminalCapabilities PrinterStatus
                (string)null,                                           // CurrentStateInfo CurrentState
                FlexoServiceName,                                       // OnlineAgentAdd ServiceName
                FlexoScriptName,                                        // ScriptName
                FlexoParams);                                           // FlexoParams
            // The request's XML is turned into bytes and written on channel 0. When this send
            // reports false, the whole read loop is skipped and the else branch wraps "Error" in a
            // built document.
            if (l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value))
            {
                // The first wait budget comes from m_TimeOutGetStatus, so the first reply may take
                // longer to arrive than later ones. After the first received data, the shorter
                // m_TimeOut applies.
                l_TimeOut = m_TimeOutGetStatus;
                // The counter is decremented before each test, so a budget of N allows N-1 passes
                // through the loop. For example, a budget of 3 runs two passes and leaves the loop
                // with l_TimeOut at 0. A break out of the loop leaves the counter at whatever
                // value it was reset to.
                while ((l_TimeOut = l_TimeOut - 1) > 0)
                {
                    // Each pass blocks in WaitDataFromChannels. A pass that returns no bytes only
                    // uses up one unit of the budget, and none of the status handling below runs
                    // for it.
                    l_ByteArray = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
                    if (l_ByteArray.Length > 0)
                    {
                        // Any data resets the budget, so the limit counts empty waits since the
                        // last data, not total time. Say m_TimeOut is 3: after a message, two more
                        // empty waits are allowed before the loop ends with l_TimeOut at 0.
                        l_TimeOut = m_TimeOut;
                        // The branch is chosen from CommunicationStatus as TCPCommunication left
                        // it after the last receive, not from the content of the bytes. Idle,
                        // ChannelsReady and InitialRequestSent only write a log entry and continue
                        // waiting.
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
                            // Only this status and FinalResponseRecieved act on the received
                            // bytes. This one parses them as a device request and must always send
                            // back exactly one device response on channel 1.
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, 0);
                            // The received text is parsed into a DeviceRequest whose
                            // OutDeviceTarget selects the handler below. The raw text is also
                            // handed to every handler through the event args.
                            l_DeviceRequest = new DeviceRequest(l_ByteArray.Text);
                            m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, 0);
                            // Targets are matched by exact, case-sensitive string comparison. Any
                            // target not named in these branches goes to OnUnknown, so an unlisted
                            // or differently cased target still gets a reply.
                            if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
                            {
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, 0);
                                // The event args are created with Success set to false. The
                                // response sent below is "Success" only if the OnCashierDisplay
                                // handler sets Success to true.
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                // The handler is raised before the response is built. It runs on
                                // this thread, and the loop waits for it to finish before
                                // answering on channel 1.
                                OnCashierDisplay(l_EventArgs);
                                // In this flow the cashier display reply never carries output or
                                // input values. All three are null whichever result the handler
                                // reports.
                                l_DeviceResponseOut1 = null;
                                l_DeviceResponseOut2 = null;
                                l_DeviceResponseIn = null;
                                if (l_EventArgs.Success)
                                {
                                    // The reply echoes WorkstationID, RequestID and RequestType
                                    // from the request, so the server can match it. It sets the
                                    // overall, output and input results alike to "Success", and
                                    // passes on the request's InDeviceTarget.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
                                                                          l_DeviceRequest.RequestID,
                                                                          l_DeviceRequest.RequestType,
                                                                          "Success",
                                                                          l_DeviceRequest.OutDeviceTarget,
                                                                          "Success",
                                                                          l_DeviceRequest.InDeviceTarget,
                                                                          "Success",
                                                                          l_DeviceResponseOut1,
                                                                          l_DeviceResponseOut2,
                                                                          l_DeviceResponseIn);
                                }
                                else
                                {
                                    // This is the same reply as the success case, with all three
                                    // results set to "Failure". It is still sent, so the server
                                    // receives an answer even when the handler did not succeed.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
                                                                          l_DeviceRequest.RequestID,
                                                                          l_DeviceRequest.RequestType,
                                                                          "Failure",
                                                                          l_DeviceRequest.OutDeviceTarget,
                                                                          "Failure",
                                                                          l_DeviceRequest.InDeviceTarget,
                                                                          "Failure",
                                                                          l_DeviceResponseOut1,
                                                                          l_DeviceResponseOut2,
                                                                          l_DeviceResponseIn);
                                }
                                // The device reply goes on channel 1, not channel 0. Its return
                                // value is ignored, so a failed send here shows up only as later
                                // timeouts or error statuses in the loop.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "Printer")
                            {
                                // The printer branch follows the cashier pattern, but its reply
                                // has no input target and no values. The handler's Success flag
                                // alone decides "Success" or "Failure".
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, 0);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                // OnPrinter gets the parsed request and the raw text. Its only
                                // effect on the reply is the Success flag it leaves on the event
                                // args.
                                OnPrinter(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // Only the output side is filled in: the request's
                                    // OutDeviceTarget and "Success". The input target, input
                                    // result and the three value fields stay null.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // This failure reply mirrors the success reply field for
                                    // field, with "Failure" in the two result positions.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // Like every branch, this one ends with exactly one send on
                                // channel 1. This keeps one device request paired with one device
                                // response.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")   // 1.1.0A
                            {
                                // The JournalPrinter branch works exactly like the printer branch,
                                // but raises OnJournalPrinter instead.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, 0);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                OnJournalPrinter(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // This reply has the same output-only shape as the printer
                                    // reply.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply, sent when OnJournalPrinter leaves Success
                                    // false.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")   // 1.1.0D
                            {
                                // The target string "E-Journal", including its hyphen, must match
                                // exactly to reach OnEJournal. Otherwise the request falls through
                                // to OnUnknown.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, 0);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                OnEJournal(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // This reply has the same output-only shape as the printer
                                    // reply.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply, sent when OnEJournal leaves Success
                                    // false.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")  // v1.1 (Delivery Box - 20190528)
                            {
                                // The DeliveryBox branch raises OnDeliveryBox and answers with the
                                // output-only reply shape.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, 0);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                OnDeliveryBox(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // This is the success reply for the delivery box. It carries
                                    // the output target only.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply, sent when OnDeliveryBox leaves Success
                                    // false.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else
                            {
                                // Unmatched targets are logged at level 2, where the named targets
                                // use level 0, so they stand out in the event log. The request is
                                // still answered.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, 2);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                // OnUnknown can still report success. When it does, the server
                                // receives "Success" for a target this code does not recognise.
                                OnUnknown(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // The reply echoes the unrecognised OutDeviceTarget back
                                    // unchanged.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply for an unrecognised target. This is the
                                    // default when no handler sets Success.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                        }
                        else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
                        {
                            // This status only writes a log entry. The loop carries on waiting for
                            // the next message.
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, 0);
                        }
                        else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
                        {
                            // The final service response ends the exchange. This is the only way
                            // the loop ends early.
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, 0);
                            // The received text is parsed, and l_Result keeps the parsed object's
                            // XMLData, not just its OverallResult. The server's whole reply
                            // therefore reaches the caller.
                            l_ServiceResponse = new ServiceResponse(l_ByteArray.Text);
                            l_Result = l_ServiceResponse.XMLData;
                            // After the break, l_TimeOut holds the value it was reset to when this
                            // message arrived, so the timeout check below does not fire as long as
                            // that reset value is not 0.
                            break;
                        }
                        else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
                        {
                            // An Error status is only logged. The loop does not stop, and keeps
                            // waiting until a final response arrives or the budget runs out.
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, 2);
                        }
                        else
                        {
                            // Any status not handled above is logged as an error, and the loop
                            // also carries on.
                            m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, 2);
                        }
                    }
                    // The remaining budget is logged on every pass, including passes that returned
                    // no data.
                    m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_TimeOut, true, 0);
                }
                // The loop's own exit leaves the counter at exactly 0 when it started positive,
                // which tells a timeout apart from the break on a final response.
                if (l_TimeOut == 0)
                {
                    m_EP.WriteEvent(EventPad.EventType.Info, "Flexo script ended - Flow has timed out", true, 2);
                    // The channels are closed before the early return, so a timeout does not leave
                    // them open.
                    CloseCommunicationChannel(l_TCPCommunication);
                    l_Result = "FlowTimedOut";
                    m_EP.WriteEvent(EventPad.EventType.Info, "Flexo script ended - Result = " + l_Result, true, 2);
                    // The document is built with the same attributes as the connection-error one,
                    // with OverallResult set to "FlowTimedOut".
                    return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                "<ServiceResponse WorkstationID=\"" +
                                                WorkstationID +
                                                "\" " +
                                                "RequestID=\"" +
                                                (l_iRequestID).ToString() +
                                                "\" " +
                                                "ApplicationID=\"Flexo\" " +
                                                "RequestType=\"OnlineAgent\" " +
                                                "OverallResult=\"" +
                                                l_Result +
                                                "\" " +
                                                "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                "</ServiceResponse>\r\n"));
                }
            }
            else
            {
                // In the send-failure path, this replaces the result word with a whole document.
                // The shared return below can then parse l_Result the same way it parses the
                // server's XML after a final response.
                l_Result = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                           "<ServiceResponse WorkstationID=\"" +
                           WorkstationID +
                           "\" " +
                           "RequestID=\"" +
                           (l_iRequestID).ToString() +
                           "\" " +
                           "ApplicationID=\"Flexo\" " +
                           "RequestType=\"OnlineAgent\" " +
                           "OverallResult=\"" +
                           l_Result +
                           "\" " +
                           "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                           "</ServiceResponse>\r\n";
            }
            // This is reached after a final response or after a failed send on channel 0. In the
            // second case l_Result holds a built response whose OverallResult is "Error".
            CloseCommunicationChannel(l_TCPCommunication);
            // l_Result holds XML by this point, so the log entry contains the whole response
            // document, not a single word.
            m_EP.WriteEvent(EventPad.EventType.Info, "Flexo script ended - Result = " + l_Result, true, 2);
            // Both paths that reach here wrap XML text in a new ServiceResponse. The caller reads
            // OverallResult the same way for real and built replies.
            return (new ServiceResponse(l_Result));
        }

        /// <summary>
        /// Method StartActivationFlow
        /// </summary>
        /// <param name="WorkstationID"></param>
        /// <param name="LanguageCode"></param>
        /// <param name="PrinterStatus"></param>
        /// <returns></returns>
        public ServiceResponse StartActivationFlow(string WorkstationID,
                                                   LanguageCode LanguageCode,
                                                   PrinterStatus PrinterStatus)
        {
            // The enum overload passes each value's ToString form, which is its member name, as
            // the string arguments. All the work happens in the string overload.
            return (StartActivationFlow(WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString()));
        }

        /// <summary>
        /// Method StartActivationFlow
        /// </summary>
        /// <param name="WorkstationID"></param>
        /// <param name="LanguageCode"></param>
        /// <param name="PrinterStatus"></param>
        /// <returns></returns>
        public ServiceResponse StartActivationFlow(string WorkstationID,
                                                   string LanguageCode,
                                                   string PrinterStatus)
        {
            // The built documents in this method have no ApplicationID attribute and use
            // RequestType StartMenu. Their RequestID comes from GetCurrentRequestID, not from a
            // new ID.
            string l_Result = "Error";
            ServiceResponse l_ServiceResponse = null;
            bool l_bGetStatusFlowOK = false;

            // Send start service request
            l_ServiceResponse = StartGetStatusFlow(WorkstationID,
                                                   LanguageCode,
                                                   PrinterStatus);
            // The first status request decides the route. Success goes to the status-based
            // activation below, and ValidationError goes to the older menu-driven activation. Any
            // other result, such as a connection error or timeout, is returned to the caller
            // unchanged.
            if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.Success.ToString())
                l_bGetStatusFlowOK = true;
            else if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.ValidationError.ToString())
                l_bGetStatusFlowOK = false;
            else
                return (l_ServiceResponse);

            // l_bGetStatusFlowOK is true only when the status request succeeded. The
            // ValidationError case reaches the else branch at the end.
            if (l_bGetStatusFlowOK)
            {
                // GetStatus service OK. Activation using 1.0 specifications
                m_EP.WriteEvent(EventPad.EventType.Info, "Activation started", true, 2);
                // Idle with Ok means nothing has to be done. No activation request is sent, and
                // the caller gets a built "Activated" document.
                if ((l_ServiceResponse.TerminalStatus == "Idle") && (l_ServiceResponse.TerminalSubStatus == "Ok"))
                {
                    l_Result = "Activated";
                    m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, 2);
                    return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                "<ServiceResponse WorkstationID=\"" +
                                                WorkstationID +
                                                "\" " +
                                                "RequestID=\"" +
                                                (GetCurrentRequestID()).ToString() +
                                                "\" " +
                                                "RequestType=\"StartMenu\" " +
                                                "OverallResult=\"" +
                                                l_Result +
                                                "\" " +
                                                "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                "</ServiceResponse>\r\n"));
                }
                else if ((l_ServiceResponse.TerminalStatus == "Loggedout") &&
                         (l_ServiceResponse.TerminalSubStatus == "Deactivated"))
                {
                    // For Loggedout with Deactivated, the version 1.0 activation runs. Its result
                    // alone decides whether the status is checked again.
                    l_ServiceResponse = StartActivationFlowV10(WorkstationID,
                                                               LanguageCode,
                                                               PrinterStatus);
                    // A failed activation is returned as it came from StartActivationFlowV10, with
                    // no second status request.
                    if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.Success.ToString())
                    {
                        // The second status request checks whether activation actually changed the
                        // terminal state, instead of trusting the activation reply alone.
                        l_ServiceResponse = StartGetStatusFlow(WorkstationID,
                                                               LanguageCode,
                                                               PrinterStatus);
                        // When the second status request itself fails, its response is returned as
                        // it is, at the else below.
                        if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.Success.ToString())
                        {
                            // After activation, Idle with Ok returns the status response itself,
                            // not a built "Activated" document. The caller gets the same
                            // OverallResult "Success" that StartGetStatusFlow produced.
                            if ((l_ServiceResponse.TerminalStatus == "Idle") &&
                                (l_ServiceResponse.TerminalSubStatus == "Ok"))
                            {
                                return (l_ServiceResponse);
                            }
                            else if ((l_ServiceResponse.TerminalStatus == "Loggedout") &&
                                     (l_ServiceResponse.TerminalSubStatus == "Deactivated"))
                            {
                                // The status is still Loggedout with Deactivated after activation,
                                // so the result word "Deactivated" reports that activation had no
                                // effect.
                                l_Result = "Deactivated";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, 2);
                                return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                            "<ServiceResponse WorkstationID=\"" +
                                                            WorkstationID +
                                                            "\" " +
                                                            "RequestID=\"" +
                                                            (GetCurrentRequestID()).ToString() +
                                                            "\" " +
                                                            "RequestType=\"StartMenu\" " +
                                                            "OverallResult=\"" +
                                                            l_Result +
                                                            "\" " +
                                                            "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                            "</ServiceResponse>\r\n"));
                            }
                            else if ((l_ServiceResponse.TerminalStatus == "Inoperable") &&
                                     (l_ServiceResponse.TerminalSubStatus == "DayClosed"))
                            {
                                // Activation succeeded, but the terminal now reports Inoperable
                                // with DayClosed, and that pair becomes the result "DayClosed".
                                l_Result = "DayClosed";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, 2);
                                return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                            "<ServiceResponse WorkstationID=\"" +
                                                            WorkstationID +
                                                            "\" " +
                                                            "RequestID=\"" +
                                                            (GetCurrentRequestID()).ToString() +
                                                            "\" " +
                                                            "RequestType=\"StartMenu\" " +
                                                            "OverallResult=\"" +
                                                            l_Result +
                                                            "\" " +
                                                            "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                            "</ServiceResponse>\r\n"));
                            }
                            else
                            {
                                // Any other status pair after activation becomes "UnknownStatus".
                                // The actual status values do not appear in the built document.
                                l_Result = "UnknownStatus";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, 2);
                                return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                            "<ServiceResponse WorkstationID=\"" +
                                                            WorkstationID +
                                                            "\" " +
                                                            "RequestID=\"" +
                                                            (GetCurrentRequestID()).ToString() +
                                                            "\" " +
                                                            "RequestType=\"StartMenu\" " +
                                                            "OverallResult=\"" +
                                                            l_Result +
                                                            "\" " +
                                                            "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                            "</ServiceResponse>\r\n"));
                            }
                        }
                        else
                        {
                            // A failure of the second status request is passed through unchanged.
                            return (l_ServiceResponse);
                        }
                    }
                    else
                    {
                        // A failure of the activation request is passed through unchanged.
                        return (l_ServiceResponse);
                    }
                }
                else if ((l_ServiceResponse.TerminalStatus == "Inoperable") &&
                         (l_ServiceResponse.TerminalSubStatus == "DayClosed"))
                {
                    // Inoperable with DayClosed follows the same sequence as the Loggedout case:
                    // activation, a second status request, then the same mapping of status pairs
                    // to results.
                    l_ServiceResponse = StartActivationFlowV10(WorkstationID,
                                                               LanguageCode,
                                                               PrinterStatus);
                    // A failed activation is returned as it is, with no second status request.
                    if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.Success.ToString())
                    {
                        // The status is requested again so the result reflects the state after
                        // activation.
                        l_ServiceResponse = StartGetStatusFlow(WorkstationID,
                                                               LanguageCode,
                                                               PrinterStatus);
                        if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.Success.ToString())
                        {
                            // When Idle with Ok is reached, the status response is returned as the
                            // result.
                            if ((l_ServiceResponse.TerminalStatus == "Idle") &&
                                (l_ServiceResponse.TerminalSubStatus == "Ok"))
                            {
                                return (l_ServiceResponse);
                            }
                            else if ((l_ServiceResponse.TerminalStatus == "Loggedout") &&
                                     (l_ServiceResponse.TerminalSubStatus == "Deactivated"))
                            {
                                // The terminal is still or newly Loggedout with Deactivated after
                                // activation, which is reported as "Deactivated".
                                l_Result = "Deactivated";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, 2);
                                return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                            "<ServiceResponse WorkstationID=\"" +
                                                            WorkstationID +
                                                            "\" " +
                                                            "RequestID=\"" +
                                                            (GetCurrentRequestID()).ToString() +
                                                            "\" " +
                                                            "RequestType=\"StartMenu\" " +
                                                            "OverallResult=\"" +
                                                            l_Result +
                                                            "\" " +
                                                            "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                            "</ServiceResponse>\r\n"));
                            }
                            else if ((l_ServiceResponse.TerminalStatus == "Inoperable") &&
                                     (l_ServiceResponse.TerminalSubStatus == "DayClosed"))
                            {
                                // Inoperable with DayClosed again after activation means this
                                // activation did not help. The result is "DayClosed".
                                l_Result = "DayClosed";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, 2);
                                return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                            "<ServiceResponse WorkstationID=\"" +
                                                            WorkstationID +
                                                            "\" " +
                                                            "RequestID=\"" +
                                                            (GetCurrentRequestID()).ToString() +
                                                            "\" " +
                                                            "RequestType=\"StartMenu\" " +
                                                            "OverallResult=\"" +
                                                            l_Result +
                                                            "\" " +
                                                            "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                            "</ServiceResponse>\r\n"));
                            }
                            else
                            {
                                // Status pairs that are not handled become "UnknownStatus".
                                l_Result = "UnknownStatus";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, 2);
                                return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                            "<ServiceResponse WorkstationID=\"" +
                                                            WorkstationID +
                                                            "\" " +
                                                            "RequestID=\"" +
                                                            (GetCurrentRequestID()).ToString() +
                                                            "\" " +
                                                            "RequestType=\"StartMenu\" " +
                                                            "OverallResult=\"" +
                                                            l_Result +
                                                            "\" " +
                                                            "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                            "</ServiceResponse>\r\n"));
                            }
                        }
                        else
                        {
                            // A failure of the second status request is passed through unchanged.
                            return (l_ServiceResponse);
                        }
                    }
                    else
                    {
                        // A failure of the activation request is passed through unchanged.
                        return (l_ServiceResponse);
                    }
                }
                else
                {
                    // The first status request succeeded but reported a pair none of the branches
                    // handle. No activation is tried, and the result is "UnknownStatus".
                    l_Result = "UnknownStatus";
                    m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, 2);
                    return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                "<ServiceResponse WorkstationID=\"" +
                                                WorkstationID +
                                                "\" " +
                                                "RequestID=\"" +
                                                (GetCurrentRequestID()).ToString() +
                                                "\" " +
                                                "RequestType=\"StartMenu\" " +
                                                "OverallResult=\"" +
                                                l_Result +
                                                "\" " +
                                                "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                "</ServiceResponse>\r\n"));
                }
            }
            else
            {
                // Only a ValidationError from the status request reaches here. The older
                // menu-driven activation then runs, and its result is returned as it is.
                return (StartActivationFlowV09(WorkstationID,
                                               LanguageCode,
                                               PrinterStatus));
            }
        }

        /// <summary>
        /// Method StartActivationFlowV09
        /// </summary>
        /// <param name="WorkstationID"></param>
        /// <param name="LanguageCode"></param>
        /// <param name="PrinterStatus"></param>
        /// <returns></returns>
        private ServiceResponse StartActivationFlowV09(string WorkstationID,
                                                       string LanguageCode,
                                                       string PrinterStatus)
        {
            // Unlike the script flow, this method always builds its own response document at the
            // end. Only the server's OverallResult word is kept, not its XML.
            ServiceResponse l_ServiceResponse;
            string l_Result = "Error";
            ServiceRequest l_ServiceRequest;
            TCPCommunication l_TCPCommunication;
            FlowManagerEventArgs l_EventArgs;
            int l_TimeOut;
            DeviceRequest l_DeviceRequest;
            DeviceResponse l_DeviceResponse;
            string l_DeviceResponseOut1;
            string l_DeviceResponseOut2;
            string l_DeviceResponseIn;
            ByteArray l_ByteArray;
            l_TCPCommunication = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);
            // A fresh request ID is used for the StartMenu request and also for any AbortRequest
            // sent later in the same exchange.
            int l_iRequestID = GetNextRequestID();
            m_EP.WriteEvent(EventPad.EventType.Info, "Activation started (v9)", true, 2);
            // 1.1.0N
            int l_iCurrent = 0;
            try
            {
                l_TCPCommunication.InitializeChannels();
            }
            catch
            {
                // Opening the channels failed, so the method returns a "ConnectionError" document
                // without closing anything. This is logged as an Error event, where the script
                // flow logs it as Info.
                l_Result = "ConnectionError";
                m_EP.WriteEvent(EventPad.EventType.Error, "Activation ended (v9) - Result = " + l_Result, true, 2);
                l_ServiceResponse = new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                                        "<ServiceResponse WorkstationID=\"" +
                                                        WorkstationID +
                                                        "\" " +
                                                        "RequestID=\"" +
                                                        (l_iRequestID).ToString() +
                                                        "\" " +
                                                        "RequestType=\"StartMenu\" " +
                                                        "OverallResult=\"" +
                                                        l_Result +
                                                        "\" " +
                                                        "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                                        "</ServiceResponse>\r\n");
                return l_ServiceResponse;
            }

            // Send start service request
            l_ServiceRequest = new ServiceRequest(
                WorkstationID,                                          // WorkstationID
                l_iRequestID.ToString(),                                // RequestID RequestID
                "StartMenu",                                            // RequestType
                LanguageCode,                                           // UserInterfaceInfo LanguageCode
                "0",                                                    // TerminalID No
                PrinterStatus,                                          // TerminalCapabilities PrinterStatus
                "Extern");                                              // StartMenu StartType
            // l_iCurrent counts the GetMenu requests already answered, and it picks which menu
            // choice is sent next. Resetting it just before the send ties the count to this
            // exchange.
            l_iCurrent = 0;                                             // 1.1.0N
            // When this send fails, the loop is skipped and l_Result stays "Error". The channels
            // are still closed at the shared exit below.
            if (l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value))
            {
                // The first wait budget here comes from m_TimeOutGetMenu. After each received
                // message, the budget becomes m_TimeOut.
                l_TimeOut = m_TimeOutGetMenu;
                // The counter is decremented before the test, as in the script flow, so a budget
                // of N allows N-1 passes, and the loop leaves l_TimeOut at 0 when the budget runs
                // out.
                while ((l_TimeOut = l_TimeOut - 1) > 0)
                {
                    // A pass that returns no bytes only uses up budget.
                    l_ByteArray = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
                    if (l_ByteArray.Length > 0)
                    {
                        // Any data resets the budget to m_TimeOut, so the limit applies to
                        // consecutive empty waits.
                        l_TimeOut = m_TimeOut;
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
                            l_DeviceRequest = new DeviceRequest(l_ByteArray.Text);
                            m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, 0);
                            // Only the cashier display branch differs from the script flow. It
                            // fills in output or input values according to the request's Command
                            // before replying.
                            if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
                            {
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, 0);
                                // Success starts as false, and the OnCashierDisplay handler
                                // decides the result sent back.
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                // The handler runs before the menu choice, hash or confirmation
                                // below is worked out, so it cannot see those values. It can only
                                // affect the Success flag and the value read back as
                                // DeviceResponseInBoolean.
                                OnCashierDisplay(l_EventArgs);
                                l_DeviceResponseOut1 = null;
                                l_DeviceResponseOut2 = null;
                                l_DeviceResponseIn = null;
                                // Each GetMenu request is answered by choosing a menu entry in
                                // l_DeviceResponseOut1. The path is fixed: "2", then "2", then
                                // "1", then a checked "1". For example, the third GetMenu finds
                                // l_iCurrent at 2 and sends "1".
                                if (l_DeviceRequest.Command == "GetMenu")
                                {
                                    // First menu: choose "2".
                                    if (l_iCurrent == 0)
                                    {
                                        l_DeviceResponseOut1 = "2";
                                        l_iCurrent++;
                                    }
                                    else if (l_iCurrent == 1)
                                    {
                                        // Second menu: choose "2" again.
                                        l_DeviceResponseOut1 = "2";
                                        l_iCurrent++;
                                    }
                                    else if (l_iCurrent == 2)
                                    {
                                        // Third menu: choose "1".
                                        l_DeviceResponseOut1 = "1";
                                        l_iCurrent++;
                                    }
                                    else if (l_iCurrent == 3)
                                    {
                                        // On the fourth menu, the choice is "1" only if the
                                        // request's OutputXML contains one of the listed texts
                                        // right after a '>' character. The search is exact and
                                        // case-sensitive.
                                        if ((l_DeviceRequest.OutputXML.IndexOf(">ACTIVER TERMINAL") != -1) ||               // French
                                            (l_DeviceRequest.OutputXML.IndexOf(">TERMINAL AKTIVIEREN") != -1) ||            // German
                                            (l_DeviceRequest.OutputXML.IndexOf(">ATTIVARE TERMINALE") != -1) ||             // Italian
                                            (l_DeviceRequest.OutputXML.IndexOf(">ATTIVARA TERMINALE") != -1) ||             // Romanian
                                            (l_DeviceRequest.OutputXML.IndexOf(">ACTIVATE TERMINAL") != -1) ||              // English (1.1.0I)
                                            (l_DeviceRequest.OutputXML.IndexOf(">DAGOPENING") != -1))                       // Dutch (1.1.0K)
                                        {
                                            // Counting on to 4 means a fifth or later GetMenu
                                            // matches none of the branches, and is answered with
                                            // no menu choice at all.
                                            l_DeviceResponseOut1 = "1";
                                            l_iCurrent++;
                                        }
                                        else
                                        {
                                            // None of the texts was found, so an AbortRequest is
                                            // built with the same request ID and sent on channel
                                            // 0. l_iCurrent is not advanced, so a further GetMenu
                                            // would run this check again.
                                            l_ServiceRequest = new ServiceRequest(
                                                WorkstationID,                                          // WorkstationID
                                                l_iRequestID.ToString(),                                // RequestID RequestID
                                                "AbortRequest",                                         // RequestType
                                                LanguageCode,                                           // UserInterfaceInfo LanguageCode
                                                "0",                                                    // TerminalID No
                                                PrinterStatus,                                          // TerminalCapabilities PrinterStatus
                                                (string)null);                                          // StartMenu StartType
                                            // The return value of this send is ignored. The
                                            // exchange goes on regardless, and this GetMenu still
                                            // gets a device reply on channel 1, with no menu
                                            // choice.
                                            l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value);        // AbortRequest
                                            // "AlreadyActivated" is set here and kept only if the
                                            // server's final OverallResult is "Success". This is
                                            // checked when the final response arrives.
                                            l_Result = "AlreadyActivated";
                                        }
                                    }
                                }
                                else if (l_DeviceRequest.Command == "GetChar")
                                {
                                    // The unpredictable number from the request is prefixed with
                                    // the fixed string shown, and the whole string is hashed.
                                    string l_sUnpredictableNumber = "99999" + l_DeviceRequest.UnpredictableNumber;          // Not yet 5th current
                                    ByteArray l_ByteUnpredictableNumber = new ByteArray(l_sUnpredictableNumber);            // SHA256 needs bytes
                                    // SHA-256 always gives 32 bytes, whatever the length of the
                                    // input.
                                    byte[] l_EncryptedUnpredictableNumber = SHA256.Create().ComputeHash(l_ByteUnpredictableNumber.Value);    // SHA256 hash
                                    string l_sEncryptedUnpredictableNumber = "";
                                    int l_iIndex;
                                    // Each byte becomes two uppercase hex digits, so the 32 bytes
                                    // give a 64-character string. For example, byte 10 becomes
                                    // "0A" and byte 255 becomes "FF".
                                    for (l_iIndex = 0; l_iIndex < l_EncryptedUnpredictableNumber.Length; l_iIndex++)
                                    {
                                        l_sEncryptedUnpredictableNumber = l_sEncryptedUnpredictableNumber +
                                           l_EncryptedUnpredictableNumber[l_iIndex].ToString("X2");         // Hexa
                                    }
                                    // The hash is sent as the second output value, while the menu
                                    // choice uses the first. For GetChar, the first output value
                                    // stays null.
                                    l_DeviceResponseOut2 = l_sEncryptedUnpredictableNumber;
                                }
                                else if (l_DeviceRequest.Command == "GetConfirmation")
                                {
                                    // For GetConfirmation, the input value is the string form of
                                    // whatever the handler left in DeviceResponseInBoolean. Any
                                    // other command leaves all three values null.
                                    l_DeviceResponseIn = l_EventArgs.DeviceResponseInBoolean.ToString();
                                }
                                // The menu choice, hash or confirmation is sent whatever the
                                // handler reports. Success only switches the three result fields
                                // between "Success" and "Failure".
                                if (l_EventArgs.Success)
                                {
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
                                                                          l_DeviceRequest.RequestID,
                                                                          l_DeviceRequest.RequestType,
                                                                          "Success",
                                                                          l_DeviceRequest.OutDeviceTarget,
                                                                          "Success",
                                                                          l_DeviceRequest.InDeviceTarget,
                                                                          "Success",
                                                                          l_DeviceResponseOut1,
                                                                          l_DeviceResponseOut2,
                                                                          l_DeviceResponseIn);
                                }
                                else
                                {
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
                                                                          l_DeviceRequest.RequestID,
                                                                          l_DeviceRequest.RequestType,
                                                                          "Failure",
                                                                          l_DeviceRequest.OutDeviceTarget,
                                                                          "Failure",
                                                                          l_DeviceRequest.InDeviceTarget,
                                                                          "Failure",
                                                                          l_DeviceResponseOut1,
                                                                          l_DeviceResponseOut2,
                                                                          l_DeviceResponseIn);
                                }
                                // The reply is written on channel 1 and the return value is
                                // ignored. In the abort path, this reply follows the AbortRequest
                                // already sent on channel 0.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "Printer")
                            {
                                // The printer branch is the same as in the script flow:
                                // OnPrinter's Success flag picks the result, and the reply carries
                                // only the output target.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, 0);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                OnPrinter(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // This reply has the output-only shape: the input target and
                                    // all values are null.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply, sent when OnPrinter leaves Success false.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")   // 1.1.0A
                            {
                                // The JournalPrinter branch works like the printer branch, but
                                // raises OnJournalPrinter.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, 0);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                OnJournalPrinter(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // This reply has the same output-only shape as the printer
                                    // reply.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply, sent when OnJournalPrinter leaves Success
                                    // false.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")   // 1.1.0D
                            {
                                // The exact string "E-Journal" routes the request to OnEJournal.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, 0);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                OnEJournal(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // This reply has the same output-only shape as the printer
                                    // reply.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply, sent when OnEJournal leaves Success
                                    // false.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")  // v1.1 (Delivery Box - 20190528)
                            {
                                // The DeliveryBox branch raises OnDeliveryBox and answers with the
                                // output-only reply.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, 0);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                OnDeliveryBox(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // The success reply for the delivery box.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply, sent when OnDeliveryBox leaves Success
                                    // false.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                            else
                            {
                                // Unmatched targets are logged at level 2 and handed to OnUnknown,
                                // so every device request still gets an answer.
                                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, 2);
                                l_EventArgs = new FlowManagerEventArgs(l_ByteArray.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                OnUnknown(l_EventArgs);
                                if (l_EventArgs.Success)
                                {
                                    // The reply echoes the unrecognised OutDeviceTarget.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                    // The failure reply is the default when no handler sets
                                    // Success.
                                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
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
                                // The reply is written on channel 1 and the return value is
                                // ignored.
                                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                            }
                        }
                        else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
                        {
                            // This status is only logged, and waiting continues.
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, 0);
                        }
                        else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
                        {
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, 0);
                            // Only the OverallResult of this parsed response is used below. The
                            // server's XML is dropped, because the method returns a document it
                            // builds itself.
                            l_ServiceResponse = new ServiceResponse(l_ByteArray.Text);
                            // "AlreadyActivated" survives only together with a server "Success".
                            // If the abort was sent and the server then reports, for example,
                            // "Failure", that word replaces it. Without an abort, the server's
                            // word is always taken.
                            if ((l_Result != "AlreadyActivated") || (l_ServiceResponse.OverallResult != "Success"))
                            {
                                l_Result = l_ServiceResponse.OverallResult;
                            }
                            // The break leaves l_TimeOut at its reset value, so the timeout check
                            // below does not overwrite the result.
                            break;
                        }
                        else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
                        {
                            // An Error status is only logged, and the loop keeps waiting.
                            m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, 2);
                        }
                        else
                        {
                            // Any status not handled above is logged as an error, and waiting
                            // continues.
                            m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, 2);
                        }
                    }
                    // The remaining budget is logged on every pass.
                    m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_TimeOut, true, 0);
                }
                // A counter of exactly 0 means the loop ran out of budget without a final
                // response.
                if (l_TimeOut == 0)
                {
                    m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended (v9) - Flow has timed out", true, 2);
                    // Unlike the script flow, there is no early return here. The timeout result
                    // goes through the same close and build steps as every other outcome after a
                    // connection.
                    l_Result = "FlowTimedOut";
                }
            }
            // The channels are closed on every path that got past InitializeChannels, including a
            // failed initial send.
            CloseCommunicationChannel(l_TCPCommunication);
            m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended (v9) - Result = " + l_Result, true, 2);
            // The returned document always has RequestType StartMenu and this call's request ID,
            // and its OverallResult is one of three things: the server's word, "AlreadyActivated",
            // "FlowTimedOut", or "Error".
            return (new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
                                        "<ServiceResponse WorkstationID=\"" +
                                        WorkstationID +
                                        "\" " +
                                        "RequestID=\"" +
                                        (l_iRequestID).ToString() +
                                        "\" " +
                                        "RequestType=\"StartMenu\" " +
                                        "OverallResult=\"" +
                                        l_Result +
                                        "\" " +
                                        "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
                                        "</ServiceResponse>\r\n"));
        }
    }
}
