/*
 * Runs OPI menu dialogues with a payment terminal over two TCP channels, plus the deactivation
 * entry point that chooses which dialogue to run. StartDeactivationFlow first asks for the
 * terminal status through StartGetStatusFlow. A Success answer leads to StartDeactivationFlowV10
 * and a second status check, but only when the terminal reports Idle/Ok; a ValidationError answer
 * falls back to StartDeactivationFlowV09. StartActivationFlowV10 and StartDeactivationFlowV09
 * follow one pattern: open the channels, send a StartMenu service request on channel 0, then loop
 * on incoming messages, answer each device request on channel 1 through the On… event raisers, and
 * stop at a final response or when the countdown runs out. When the outcome is decided here, the
 * result is a hand-built ServiceResponse XML whose OverallResult carries the result word, and the
 * class fields for address, ports, timeouts, merchant password and event pad m_EP are shared by
 * all flows.
 */
using System;
using System.Security.Cryptography;
using RALSALIA.OPI.Message;
using System.Net.Sockets;

namespace RALSALIA.OPI
{
    public partial class FlowManager
    {
        /// <summary>
        /// Drives a StartMenu dialogue in which the terminal's menu prompts are answered by a fixed
        /// script. Returns a ServiceResponse whose OverallResult is the terminal's final
        /// OverallResult, or ConnectionError when the channels cannot be opened, FlowTimedOut when
        /// the countdown reaches zero, or Error when the initial send fails. Each call builds and
        /// closes its own TCPCommunication, so calls do not share connection state.
        /// </summary>
        private ServiceResponse StartActivationFlowV10(String WorkstationID, String LanguageCode, String PrinterStatus) 
        //Fonction de démarrage de la communication avec le POS
        {
            String l_Result, l_CashierStatus;
            ServiceRequest l_ServiceRequest;
            ServiceResponse l_ServiceResponse;
            DeviceRequest l_DeviceRequest;
            DeviceResponse l_DeviceResponse;
            ByteArray BA;
            TCPCommunication l_TCPCommunication;
            // l_TimeOutLoop is both the countdown and the marker tested after the loop, where zero
            // means the time ran out.
            int l_ServiceRequestID, l_TimeOutLoop, l_VarTime;
            // Set only when the final response arrives; it is what breaks the wait loop early.
            bool l_FlowEnded = false;
            // Default outcome. It survives when SendDataToChannel0 returns false, because the loop
            // and the timeout check are then skipped.
            l_Result = "Error";

            // A fresh connection object for this flow only, built from the shared address, the two
            // ports and the event pad used for logging.
            l_TCPCommunication = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);
            // The ID is drawn before the channels open, so the ConnectionError reply and the
            // normal reply both carry the same RequestID as the request that is sent.
            l_ServiceRequestID = GetNextRequestID();

            // Any exception from InitializeChannels, of any type, is turned into a ConnectionError
            // reply; nothing has been sent to the terminal at that point.
            try //Initialisation des canaux de communication
            {
                l_TCPCommunication.InitializeChannels();
            }
            catch
            {
                l_Result = "ConnectionError";
                m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
                // The reply is assembled as text: an XML header, then a ServiceResponse element
                // with WorkstationID, RequestID, a RequestType fixed to StartMenu, the result word
                // and the namespace. For example, ID 7 with a failed connection yields
                // RequestID="7" OverallResult="ConnectionError", and ServiceResponse then parses
                // that text.
                return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_ServiceRequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
            }

                // The StartMenu request carries the caller's workstation, language and printer
                // status. Its XMLData is wrapped in a ByteArray to get the bytes that go out on
                // channel 0.
                l_ServiceRequest = new ServiceRequest(WorkstationID, l_ServiceRequestID.ToString(), "StartMenu", LanguageCode, "0", PrinterStatus, "Extern");
                // Counts the GetMenu prompts answered so far: "0" before the first and "4" after
                // the fourth. Each answer advances it by one step.
                l_CashierStatus = "0";
                // Only a successful send starts the loop. On false, control goes straight to
                // closing the channels, and the result remains Error.
                if (l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value)) //Envoi de l'activation

            // Debut de la boucle
                {
                    // The countdown starts at m_TimeOutGetMenu and is decremented before each
                    // test. A start of 3 gives two passes (3→2 and 2→1) and stops at 0, and a
                    // start of 1 gives no pass at all, which reports FlowTimedOut.
                    for (l_TimeOutLoop = m_TimeOutGetMenu; --l_TimeOutLoop > 0; ) //Début du compte à rebours de time out
                    {
                        // Blocks in WaitDataFromChannels for the next message. An empty result
                        // only costs one tick of the countdown.
                        BA = new ByteArray(l_TCPCommunication.WaitDataFromChannels()); //Attente d'un message du POS
                        if (BA.Length > 0) //Lecture du message envoyé par le POS
                        {
                            // Any received message, even one that is only logged, restarts the
                            // countdown from m_TimeOut. From then on the budget per message is
                            // m_TimeOut instead of m_TimeOutGetMenu.
                            l_TimeOutLoop = m_TimeOut; //Remise du time out à la valeur prédéfinie pour le suivi du flow

                        // CommunicationStatus is read after the wait, so it classifies the message
                        // now held in BA. Only DeviceRequestReceived and FinalResponseRecieved act
                        // on it; the other statuses are just logged.
                        switch (l_TCPCommunication.CommunicationStatus) //Traitement du message en fonction de son statut
                        {
                            case TCPCommunication.TCPCommunicationStatus.Idle:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, EventPad.Classify.NotRelatedToIntegration);
                                break;

                            case TCPCommunication.TCPCommunicationStatus.ChannelsReady:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, EventPad.Classify.NotRelatedToIntegration);
                                break;

                            case TCPCommunication.TCPCommunicationStatus.InitialRequestSent:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", true, EventPad.Classify.NotRelatedToIntegration);
                                break;

                            // The terminal asks the POS to drive one of its devices. Each branch
                            // below sends exactly one DeviceResponse on channel 1, chosen by the
                            // request's OutDeviceTarget.
                            case TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived://Requête reçue du POS
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, EventPad.Classify.NotRelatedToIntegration);
                                l_DeviceRequest = new DeviceRequest(BA.Text); //Lecture de la requête envoyée par le POS
                                m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, EventPad.Classify.NotRelatedToIntegration);
                                if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay") //Requête vers l'afficheur caissier
                                {
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, EventPad.Classify.NotRelatedToIntegration);
                                    // The event args carry the raw XML text and the parsed
                                    // request. After OnCashierDisplay returns, the same object is
                                    // read for Success and DeviceResponseInBoolean, so whatever
                                    // the handler left there decides the reply.
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnCashierDisplay(l_FEA);
                                    // Only the field that matches the command gets a value. The
                                    // other two stay null and go into the DeviceResponse as null.
                                    String l_InputStatus = null;
                                    String l_InputInHex = null;
                                    String l_InputResponse = null;
                                    // Menu prompts are answered by script, not by the handler. The
                                    // choice depends only on how many GetMenu prompts came before.
                                    if (l_DeviceRequest.Command == "GetMenu") //Choix dans le menu affiché par le POS
                                    {
                                        // The sequence is: first prompt "2", second "2", third
                                        // "1", fourth "1". A fifth prompt finds status "4",
                                        // matches no branch and is answered with a null
                                        // InputStatus.
                                        if (l_CashierStatus == "0")
                                        {
                                            l_InputStatus = "2";
                                            l_CashierStatus = "1";
                                        }
                                        else if (l_CashierStatus == "1")
                                        {
                                            l_InputStatus = "2";
                                            l_CashierStatus = "2";
                                        }
                                        else if (l_CashierStatus == "2")
                                        {
                                            l_InputStatus = "1";
                                            l_CashierStatus = "3";
                                        }
                                        else if (l_CashierStatus == "3")
                                        {
                                            l_InputStatus = "1";
                                            l_CashierStatus = "4";
                                        }

                                    }
                                    else if (l_DeviceRequest.Command == "GetChar") //Transmission d'un hash au POS
                                    {
                                        // The challenge text from the request is appended to the
                                        // shared merchant password before hashing, so the same
                                        // challenge always produces the same answer.
                                        String l_PublicValueInString = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
                                        ByteArray l_PublicValueInByteArray = new ByteArray(l_PublicValueInString);
                                        // SHA256.Create() returns a new hasher on each call. The
                                        // 32-byte digest is computed over the bytes that ByteArray
                                        // produces from the combined string.
                                        byte[] l_hashValue = SHA256.Create().ComputeHash(l_PublicValueInByteArray.Value);
                                        String l_UnpredictableNumber = "";
                                        // Each byte becomes two uppercase hex digits through "X2",
                                        // for example 0x0A → "0A". The 32 bytes therefore give a
                                        // 64-character string.
                                        for (int i = 0; i < l_hashValue.Length; i++)
                                        {
                                            l_UnpredictableNumber += l_hashValue[i].ToString("X2");
                                        }
                                        l_InputInHex = l_UnpredictableNumber;
                                    }
                                    else if (l_DeviceRequest.Command == "GetConfirmation") //Transmission de la confirmation
                                    {
                                        // The confirmation is the handler's boolean turned to
                                        // text, "True" or "False". It is read after
                                        // OnCashierDisplay has run.
                                        l_InputResponse = l_FEA.DeviceResponseInBoolean.ToString();
                                    }

                                        // One Success flag sets the overall, output and input
                                        // results together. The scripted input values are sent
                                        // either way.
                                        if (l_FEA.Success)
                                        {
                                            l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", l_DeviceRequest.InDeviceTarget, "Success", l_InputStatus, l_InputInHex, l_InputResponse);
                                        }
                                        else
                                        {
                                            l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", l_DeviceRequest.InDeviceTarget, "Failure", l_InputStatus, l_InputInHex, l_InputResponse);
                                        }

                                    // Device responses always go out on channel 1, while service
                                    // requests use channel 0.
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "Printer") //Requête vers l'imprimante du POS
                                {
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, EventPad.Classify.NotRelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnPrinter(l_FEA);
                                    // Printer replies carry only the output result. The input
                                    // target and every input field are null, because no input is
                                    // collected for a print request.
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter") //Requête vers l'imprimante de journal du POS
                                {
                                    // Same pattern as the printer branch; OnJournalPrinter's
                                    // handler decides Success or Failure.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, EventPad.Classify.NotRelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnJournalPrinter(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "E-Journal") //Requête vers e-journal du POS
                                {
                                    // Same pattern; the E-Journal target is routed to OnEJournal.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, EventPad.Classify.NotRelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnEJournal(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox") //Requête vers la module de livraison du POS
                                {
                                    // Same pattern; the DeliveryBox target is routed to
                                    // OnDeliveryBox.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, EventPad.Classify.NotRelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnDeliveryBox(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else //Requête vers un module inconnu du POS
                                {
                                    // A target matching none of the known names is still answered,
                                    // so the terminal gets a reply. The event is logged as
                                    // integration-related, and OnUnknown decides the result.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, EventPad.Classify.RelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnUnknown(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                // The switch is left after the reply is sent, and the flow waits
                                // for the next message.
                                break;
                            case TCPCommunication.TCPCommunicationStatus.DeviceResponseSent:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, EventPad.Classify.NotRelatedToIntegration);
                                break;
                            case TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved://Réception de la réponse finale du POS
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, EventPad.Classify.NotRelatedToIntegration);
                                // The final message is parsed as the terminal's ServiceResponse.
                                // From here on, its OverallResult is what the method reports.
                                l_ServiceResponse = new ServiceResponse(BA.Text); //Lecture de la réponse OPI du POS
                                if ((l_Result == "AlreadyActivated") && (l_ServiceResponse.OverallResult == "Success"))
                                {
                                    l_FlowEnded = true;
                                }
                                else
                                {
                                    // For example, a final OverallResult of "Success" becomes the
                                    // returned result word. Either way the flow is marked as
                                    // ended.
                                    l_Result = l_ServiceResponse.OverallResult;
                                    l_FlowEnded = true;
                                }
                                break;
                            // A communication error is only logged. The loop keeps waiting until a
                            // final response arrives or the countdown reaches zero.
                            case TCPCommunication.TCPCommunicationStatus.Error:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, EventPad.Classify.RelatedToIntegration);
                                break;

                            // Any status value not listed above is logged as an error and
                            // otherwise ignored.
                            default:
                                m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, EventPad.Classify.RelatedToIntegration);
                                break;
                        }
                            // This break leaves the for loop itself, not just the switch. The
                            // counter then holds m_TimeOut rather than 0, so the timeout check
                            // below does not fire.
                            if (l_FlowEnded)
                            {
                                break;
                            }

                        }
                        // Logs the remaining count on every pass that does not end the flow, which
                        // makes the countdown visible in the event pad.
                        l_VarTime = l_TimeOutLoop;
                        m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_VarTime.ToString(), true, EventPad.Classify.NotRelatedToIntegration);
                    }

                    // The counter can only be zero here when the loop condition failed, meaning
                    // the countdown ran out without a final response. That replaces whatever
                    // result was held.
                    if (l_TimeOutLoop == 0)
                    {
                        m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Flow has timed out", true, EventPad.Classify.RelatedToIntegration);
                        l_Result = "FlowTimedOut";
                    }
                }
            // Runs after a normal end, a timeout, or a failed initial send. It is skipped only by
            // the ConnectionError return earlier.
            CloseCommunicationChannel(l_TCPCommunication);
            m_EP.WriteEvent(EventPad.EventType.Info, "Activation ended - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
            // Builds the reply with the same layout as the ConnectionError case, carrying the
            // final result word and the request ID drawn at the start.
            return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_ServiceRequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");

        }

        /// <summary>
        /// Convenience overload: the enum values are passed on as their names through ToString().
        /// </summary>
        public ServiceResponse StartDeactivationFlow(String WorkstationID, LanguageCode LanguageCode, PrinterStatus PrinterStatus) 

        {
            return StartDeactivationFlow(WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString());
        }
        /// <summary>
        /// Decides how to deactivate from a prior status query and maps the terminal's states to
        /// result words. Successful deactivations are verified with a second status query.
        /// </summary>
        public ServiceResponse StartDeactivationFlow(String WorkstationID, String LanguageCode, String PrinterStatus) //Démarrage de la désactivation du terminal
        {
            String l_Result;
            ServiceResponse l_ServiceResponse;
            l_Result = "Error";
            // True selects the status-aware path; false selects the V09 menu dialogue.
            bool l_BoolGetStatus = false;
            l_ServiceResponse = null;

            // The status query comes first. Its OverallResult decides the route, and its terminal
            // status fields decide what to do next.
            l_ServiceResponse = StartGetStatusFlow(WorkstationID, LanguageCode, PrinterStatus); //Lecture de l'état du terminal
            // Results are compared as strings against the enum names, for example "Success" and
            // "ValidationError".
            if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.Success.ToString())
            {
                l_BoolGetStatus = true;
            }
            else if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.ValidationError.ToString())
            {
                l_BoolGetStatus = false;
            }
            else
            {
                // Any other status result, such as a connection failure, is handed back unchanged,
                // and no deactivation is attempted.
                return l_ServiceResponse;
            }

            if (l_BoolGetStatus)
            {
                m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation started", true, EventPad.Classify.RelatedToIntegration);
                // Only a terminal that reports Idle with sub-status Ok is sent a deactivation.
                // Every other state is answered locally without contacting the terminal again.
                if (!((l_ServiceResponse.TerminalStatus == "Idle") && (l_ServiceResponse.TerminalSubStatus == "Ok"))) //Terminal pas prêt : retour en fonction de son état
                {
                    // A terminal already Loggedout/Deactivated is reported as "Deactivated".
                    if ((l_ServiceResponse.TerminalStatus == "Loggedout") && (l_ServiceResponse.TerminalSubStatus == "Deactivated"))
                    {
                        l_Result = "Deactivated";
                        m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
                        // The local replies take their RequestID from GetCurrentRequestID rather
                        // than drawing a new one with GetNextRequestID.
                        return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                    }
                    else
                        if ((l_ServiceResponse.TerminalStatus == "Inoperable") && (l_ServiceResponse.TerminalSubStatus == "DayClosed"))
                    {
                        l_Result = "DayClosed";
                        m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
                        return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                    }
                    else 
                    { 
                        // Any other pair of status and sub-status is reported as "UnknownStatus".
                        l_Result = "UnknownStatus";
                        m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
                        return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                    }
                }
                else //Cas Ok et lancement de la désactivation
                {
                    // The deactivation runs with the same workstation, language and printer status
                    // that were used for the status query.
                    l_ServiceResponse = StartDeactivationFlowV10(WorkstationID, LanguageCode, PrinterStatus);
                    if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.Success.ToString())
                    {
                        // A second status query checks what the terminal reports after the
                        // deactivation succeeded.
                        l_ServiceResponse = StartGetStatusFlow(WorkstationID, LanguageCode, PrinterStatus);
                        if (l_ServiceResponse.OverallResult == ServiceResponseOverallResult.Success.ToString())
                        {
                            // A terminal still Idle/Ok after a successful deactivation is reported
                            // as "Activated".
                            if ((l_ServiceResponse.TerminalStatus == "Idle") && (l_ServiceResponse.TerminalSubStatus == "Ok"))
                            {
                                l_Result = "Activated";
                                m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
                                return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                            }
                            else
                                if ((l_ServiceResponse.TerminalStatus == "Loggedout") && (l_ServiceResponse.TerminalSubStatus == "Deactivated"))
                                {
                                    // In the expected case, the status response itself is
                                    // returned. Its OverallResult is Success, and its terminal
                                    // fields read Loggedout/Deactivated.
                                    return l_ServiceResponse;
                                }
                                else
                                    if ((l_ServiceResponse.TerminalStatus == "Inoperable") && (l_ServiceResponse.TerminalSubStatus == "DayClosed"))
                                    {
                                        // A day closure seen after the deactivation is reported as
                                        // "DayClosed", as in the pre-check.
                                        l_Result = "DayClosed";
                                        m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
                                        return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                                    }
                                    else
                                    {
                                        // Any other combination of states after deactivation gives
                                        // "UnknownStatus".
                                        l_Result = "UnknownStatus";
                                        m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
                                        return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + GetCurrentRequestID() + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
                                    }
                        }
                            // The second status query did not return Success, so its response is
                            // passed back as it is.
                            return l_ServiceResponse; //en cas d'erreur sur le status HOST
                    }
                    // The deactivation itself did not return Success, so its response is returned,
                    // and no status check follows.
                    return l_ServiceResponse; //en cas d'erreur sur la désactivation HOST
                }
            }
            else //cas si ancien POS
            {
                // Reached when the status query answered ValidationError; the menu-driven V09
                // dialogue is used instead.
                return StartDeactivationFlowV09(WorkstationID, LanguageCode, PrinterStatus);
            }
        }

        /// <summary>
        /// Same StartMenu dialogue as the activation flow, but the fourth menu prompt is checked
        /// against known menu labels. If none of them appears, the dialogue is aborted and reported
        /// as AlreadyDeactivated; otherwise the result is the terminal's final OverallResult,
        /// ConnectionError, FlowTimedOut, or Error when the initial send fails.
        /// </summary>
        private ServiceResponse StartDeactivationFlowV09(String WorkstationID, String LanguageCode, String PrinterStatus) 
        //reprise du bloc V09
        {
            String l_Result, l_CashierStatus;
            ServiceRequest l_ServiceRequest;
            ServiceResponse l_ServiceResponse;
            DeviceRequest l_DeviceRequest;
            DeviceResponse l_DeviceResponse;
            ByteArray BA;
            TCPCommunication l_TCPCommunication;
            int l_ServiceRequestID, l_TimeOutLoop, l_VarTime;
            bool l_FlowEnded = false;
            l_Result = "Error";
            l_TCPCommunication = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);
            // The request ID is drawn before the channels open, so every reply of this flow,
            // including the abort request, carries the same ID.
            l_ServiceRequestID = GetNextRequestID();

            m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation started (v9)", true, EventPad.Classify.RelatedToIntegration);
            // A failure to open the channels ends the flow at once with ConnectionError, and
            // nothing is sent.
            try
            {
                l_TCPCommunication.InitializeChannels();
            }
            catch
            {
                l_Result = "ConnectionError";
                m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended (v9) - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
                return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_ServiceRequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
            }

                // The initial StartMenu request is built just as in activation, and its bytes are
                // sent on channel 0.
                l_ServiceRequest = new ServiceRequest(WorkstationID, l_ServiceRequestID.ToString(), "StartMenu", LanguageCode, "0", PrinterStatus, "Extern");
                l_CashierStatus = "0";
                // If the send fails, the loop is skipped, the channels are closed, and the result
                // stays Error.
                if (l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value))

                {
                    // Same countdown as in activation: it starts at m_TimeOutGetMenu and is reset
                    // to m_TimeOut whenever a message arrives.
                    for (l_TimeOutLoop = m_TimeOutGetMenu; --l_TimeOutLoop > 0; )
                    {
                        BA = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
                        if (BA.Length > 0)
                        {
                            l_TimeOutLoop = m_TimeOut;

                        // The status read after each wait classifies the message held in BA, as in
                        // the activation loop.
                        switch (l_TCPCommunication.CommunicationStatus)
                        {
                            case TCPCommunication.TCPCommunicationStatus.Idle:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, EventPad.Classify.NotRelatedToIntegration);
                                break;

                            case TCPCommunication.TCPCommunicationStatus.ChannelsReady:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, EventPad.Classify.NotRelatedToIntegration);
                                break;

                            case TCPCommunication.TCPCommunicationStatus.InitialRequestSent:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", true, EventPad.Classify.NotRelatedToIntegration);
                                break;

                            // Device requests are parsed and dispatched by OutDeviceTarget, and
                            // each one gets a single reply on channel 1.
                            case TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, EventPad.Classify.NotRelatedToIntegration);
                                l_DeviceRequest = new DeviceRequest(BA.Text);
                                m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, EventPad.Classify.NotRelatedToIntegration);
                                if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
                                {
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, EventPad.Classify.NotRelatedToIntegration);
                                    // Whatever the handler leaves in the event args (Success,
                                    // DeviceResponseInBoolean) decides the reply once
                                    // OnCashierDisplay returns.
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnCashierDisplay(l_FEA);
                                    String l_InputStatus = null;
                                    String l_InputInHex = null;
                                    String l_InputResponse = null;
                                    if (l_DeviceRequest.Command == "GetMenu")
                                    {
                                        // The first three prompts are answered "2", "2", "1", as
                                        // in activation. Only the fourth prompt differs.
                                        if (l_CashierStatus == "0")
                                        {
                                            l_InputStatus = "2";
                                            l_CashierStatus = "1";
                                        }
                                        else if (l_CashierStatus == "1")
                                        {
                                            l_InputStatus = "2";
                                            l_CashierStatus = "2";
                                        }
                                        else if (l_CashierStatus == "2")
                                        {
                                            l_InputStatus = "1";
                                            l_CashierStatus = "3";
                                        }
                                        else if (l_CashierStatus == "3")
                                        {
                                            // The fourth prompt is searched in its OutputXML for
                                            // one of five labels, each preceded by '>' so that
                                            // only text at the start of an element's content
                                            // matches. Any match answers "1" and moves the count
                                            // to "4".
                                            if ((l_DeviceRequest.OutputXML.IndexOf(">DESACTIVER TERM") != -1) || (l_DeviceRequest.OutputXML.IndexOf(">TERM DEAKTIVIEREN") != -1) || (l_DeviceRequest.OutputXML.IndexOf(">DISATTIVARE TERM") != -1) || (l_DeviceRequest.OutputXML.IndexOf(">DEACTIVATE TERM") != -1) || (l_DeviceRequest.OutputXML.IndexOf(">DAGAFSLUITING") != -1))
                                            {
                                                l_InputStatus = "1";
                                                l_CashierStatus = "4";
                                            }
                                            else
                                            {
                                                // When no label is present, an AbortRequest is sent
                                                // on channel 0 with the original request ID, and the
                                                // result becomes AlreadyDeactivated. The prompt's
                                                // reply below still goes out, with a null
                                                // InputStatus.
                                                l_ServiceRequest = new ServiceRequest(WorkstationID, l_ServiceRequestID.ToString(), "AbortRequest", LanguageCode, "0", "Available", null);
                                                l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value);
                                                l_Result = "AlreadyDeactivated";
                                            }
                                        }

                                    }
                                    else if (l_DeviceRequest.Command == "GetChar")
                                    {
                                        // The merchant password is joined with the terminal's
                                        // challenge and hashed with SHA-256.
                                        String l_PublicValueInString = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
                                        ByteArray l_PublicValueInByteArray = new ByteArray(l_PublicValueInString);
                                        byte[] l_hashValue = SHA256.Create().ComputeHash(l_PublicValueInByteArray.Value);
                                        String l_UnpredictableNumber = "";
                                        // Each of the 32 digest bytes becomes two uppercase hex
                                        // digits, giving the 64-character answer.
                                        for (int i = 0; i < l_hashValue.Length; i++)
                                        {
                                            l_UnpredictableNumber += l_hashValue[i].ToString("X2");
                                        }
                                        l_InputInHex = l_UnpredictableNumber;
                                    }
                                    else if (l_DeviceRequest.Command == "GetConfirmation")
                                    {
                                        // The handler's boolean answer is sent as "True" or
                                        // "False".
                                        l_InputResponse = l_FEA.DeviceResponseInBoolean.ToString();
                                    }
                                    // A single Success flag decides all three result fields of the
                                    // reply.
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", l_DeviceRequest.InDeviceTarget, "Success", l_InputStatus, l_InputInHex, l_InputResponse);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", l_DeviceRequest.InDeviceTarget, "Failure", l_InputStatus, l_InputInHex, l_InputResponse);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "Printer")
                                {
                                    // Printer, journal printer, e-journal, delivery box and
                                    // unknown targets each raise their own event and reply with
                                    // output fields only.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, EventPad.Classify.NotRelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnPrinter(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
                                {
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, EventPad.Classify.NotRelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnJournalPrinter(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
                                {
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, EventPad.Classify.NotRelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnEJournal(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
                                {
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, EventPad.Classify.NotRelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnDeliveryBox(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                else
                                {
                                    // An unrecognized target is logged as integration-related and
                                    // is still answered.
                                    m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, EventPad.Classify.RelatedToIntegration);
                                    FlowManagerEventArgs l_FEA = new FlowManagerEventArgs(BA.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                                    OnUnknown(l_FEA);
                                    if (l_FEA.Success)
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                                    }
                                    else
                                    {
                                        l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                                    }
                                    l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                                }
                                break;
                            case TCPCommunication.TCPCommunicationStatus.DeviceResponseSent:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, EventPad.Classify.NotRelatedToIntegration);
                                break;
                            case TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, EventPad.Classify.NotRelatedToIntegration);
                                // The terminal's final ServiceResponse ends the dialogue.
                                l_ServiceResponse = new ServiceResponse(BA.Text);
                                // After an abort, a final OverallResult of Success keeps the local
                                // result. For example, no matching label followed by a final
                                // Success returns AlreadyDeactivated; any other final result
                                // overwrites it.
                                if ((l_Result == "AlreadyDeactivated") && (l_ServiceResponse.OverallResult == "Success"))
                                {
                                    l_FlowEnded = true;
                                }
                                else
                                {
                                    l_Result = l_ServiceResponse.OverallResult;
                                    l_FlowEnded = true;
                                }
                                break;
                            // A communication error is logged, and the loop keeps counting down.
                            case TCPCommunication.TCPCommunicationStatus.Error:
                                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, EventPad.Classify.RelatedToIntegration);
                                break;

                            default:
                                m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, EventPad.Classify.RelatedToIntegration);
                                break;
                        }
                            // Leaves the for loop with the counter at m_TimeOut, so the timeout
                            // check below does not match.
                            if (l_FlowEnded)
                            {
                                break;
                            }
                        }
                        // Logs the remaining count on each pass that does not end the flow.
                        l_VarTime = l_TimeOutLoop;
                        m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_VarTime.ToString(), true, EventPad.Classify.NotRelatedToIntegration);
                    }

                    // A zero counter means the countdown ran out before a final response; this
                    // replaces the held result with FlowTimedOut.
                    if (l_TimeOutLoop == 0)
                    {
                        m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended (v9) - Flow has timed out", true, EventPad.Classify.RelatedToIntegration);
                        l_Result = "FlowTimedOut";
                    }
                }
            // Closes the channels after a normal end, a timeout, or a failed initial send.
            CloseCommunicationChannel(l_TCPCommunication);
            m_EP.WriteEvent(EventPad.EventType.Info, "Deactivation ended (v9) - Result = " + l_Result, true, EventPad.Classify.RelatedToIntegration);
            // Reports the result word in the same hand-built layout, still using RequestType
            // StartMenu and the ID drawn at the start.
            return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_ServiceRequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result + "\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n</ServiceResponse>\r\n");
        }

    }
}
