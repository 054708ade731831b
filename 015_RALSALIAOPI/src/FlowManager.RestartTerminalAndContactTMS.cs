/*
 * Runs two terminal maintenance flows over the OPI link and reports how each one ended. Each flow
 * opens a TCPCommunication pair, sends a StartMenu ServiceRequest on channel 0, then loops over
 * incoming messages. The loop answers each DeviceRequest on channel 1 and stops when the final
 * ServiceResponse arrives or when no data has come in for too long. Device requests go to the
 * OnCashierDisplay, OnPrinter, OnJournalPrinter, OnEJournal, OnDeliveryBox or OnUnknown handlers,
 * whose Success flag picks the reply. Menu prompts are answered from a fixed sequence of
 * selections instead of the handlers, and password prompts are answered with a hash.
 */
using System;
using System.IO;

using System.Xml.Serialization;

using RALSALIA.OPI.Message;

namespace RALSALIA.OPI
{
  public partial class FlowManager
  {
    //   -----------------------------------------------------------
    //   Class methods
    //   -----------------------------------------------------------

    public ServiceResponse StartRestartTerminalFlow(String WorkstationID, String LanguageCode, String PrinterStatus)
    {
      // Stays "Error" unless the terminal's final response, a connection failure or a timeout
      // replaces it, so a failed initial send also ends with this value. Whatever value it ends
      // with is the only part of the terminal's outcome that reaches the caller.
      String l_OverallResult = "Error";
      ServiceRequest l_ServiceRequest;
      ServiceResponse l_ServiceResponse;
      DeviceRequest l_DeviceRequest;
      // Starts as null, so the "Start the Flow" block below is entered. After that it holds the
      // most recent reply that was sent back to the terminal.
      DeviceResponse l_DeviceResponse = null;

      ByteArray l_ByteArray_Received;

      // Each call builds its own channel object from the shared address, the two port fields and
      // the event pad. Its CommunicationStatus is what the loop below reads after every receive.
      TCPCommunication l_TCPComm = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);

      // The request ID is taken before connecting, so a flow that fails to connect still uses up
      // an ID, and that ID is echoed in the ConnectionError response.
      Int32 l_RequestID = GetNextRequestID();
      m_EP.WriteEvent(EventPad.EventType.Info, "Restart terminal started", true, EventPad.Severity.Flow);

      try
      {
        // Any exception from opening the channels is caught without being inspected and becomes a
        // ConnectionError result. This return happens before CloseCommunicationChannel is reached.
        l_TCPComm.InitializeChannels();
      }
      catch
      {
        l_OverallResult = "ConnectionError";
        m_EP.WriteEvent(EventPad.EventType.Info, "Restart terminal ended - Result = " + l_OverallResult, true, EventPad.Severity.Flow);

        // The response is put together as literal XML instead of coming from the terminal. Only
        // WorkstationID, the request ID and OverallResult change, and RequestType is always
        // StartMenu.
        return new ServiceResponse(
      "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
      "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" " +
        "RequestID=\"" + l_RequestID + "\" " +
        "RequestType=\"StartMenu\" " +
        "OverallResult=\"" + l_OverallResult + "\" " +
        "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
      "</ServiceResponse>\r\n");
      }

      // Start the Flow
      if (l_DeviceResponse == null)
      {
        // The flow starts as a StartMenu service request with the fixed values "0" and "Extern".
        // It is the same request that StartContactTMSFlow sends, so only the menu answers below
        // make the two flows differ.
        l_ServiceRequest = new ServiceRequest(WorkstationID, l_RequestID.ToString(), "StartMenu", LanguageCode, "0", PrinterStatus, "Extern");
        // Counts the GetMenu prompts answered so far in this flow. It decides which fixed
        // selection goes into the next reply.
        int l_NumberOfMenus = 0;
        // The service request goes out on channel 0 and device replies go out on channel 1. If
        // this send returns false, the loop is skipped, the channels are closed and the result
        // stays "Error".
        if (l_TCPComm.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value) == true)
        {
          // The first deadline uses m_TimeOutGetMenu. Each non-empty receive then resets the
          // counter to m_TimeOut.
          int l_Timeout = m_TimeOutGetMenu;
          // The counter is decremented before the test. With a start value of 3 and no data, the
          // loop waits twice (counter 2, then 1) and exits when the counter reaches 0, which is
          // the value the timeout check below looks for. A start value of 0 or less gives -1, so
          // the loop never runs and the result stays "Error".
          while (--l_Timeout > 0)
          {
            // Each call yields whatever one wait on the channels returned, and CommunicationStatus
            // is read only after it. An empty result just lets the counter run down.
            l_ByteArray_Received = new ByteArray(l_TCPComm.WaitDataFromChannels());
            if (l_ByteArray_Received.Length > 0)
            {
              // Any data counts as activity, so a long flow can run as long as messages keep
              // arriving within m_TimeOut iterations of each other.
              l_Timeout = m_TimeOut;
              // Most statuses are only logged. Only DeviceRequestReceived sends a reply, and only
              // FinalResponseRecieved ends the loop early.
              if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, EventPad.Severity.Detail);
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.ChannelsReady)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, EventPad.Severity.Detail);
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", true, EventPad.Severity.Detail);
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, EventPad.Severity.Detail);

                // The received text is parsed as a DeviceRequest. Its WorkstationID, RequestID and
                // RequestType are copied into the reply so the terminal can match the reply to its
                // request.
                l_DeviceRequest = new DeviceRequest(l_ByteArray_Received.Text);

                m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, EventPad.Severity.Detail);

                // Dispatch is an exact, case-sensitive string comparison on OutDeviceTarget. Any
                // value not listed, null included, falls through to the Unknown branch.
                if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, EventPad.Severity.Detail);

                  // A new event args object carries the raw request text and the parsed request to
                  // the handler. The handler reports back through Success and, for confirmations,
                  // DeviceResponseInBoolean.
                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  // The handler runs before the reply fields are filled in, so values it sets on
                  // e, such as DeviceResponseInBoolean, are already there when they are read
                  // below.
                  OnCashierDisplay(e);

                  String InPINInput = null;
                  String DeviceResponseInString = null;
                  String DeviceResponseInBoolean = null;

                  // Menu prompts get their answer from the counter, not from the handler. For the
                  // first four GetMenu requests the selections are "2", "2", "1" and then "6".
                  // From the fifth request on, no branch matches, so InPINInput stays null and the
                  // counter stops at 4.
                  if (l_DeviceRequest.Command == "GetMenu")
                  {
                    if (l_NumberOfMenus == 0)
                    {
                      InPINInput = "2";
                      l_NumberOfMenus++;
                    }
                    else if (l_NumberOfMenus == 1)
                    {
                      InPINInput = "2";
                      l_NumberOfMenus++;
                    }
                    else if (l_NumberOfMenus == 2)
                    {
                      InPINInput = "1";
                      l_NumberOfMenus++;
                    }
                    else if (l_NumberOfMenus == 3)
                    {
                      InPINInput = "6";
                      l_NumberOfMenus++;
                    }
                  }

                  else if (l_DeviceRequest.Command == "GetChar")
                  {
                    // The value hashed is m_MerchantPassword followed directly by the request's
                    // UnpredictableNumber. The answer therefore depends on the value the terminal
                    // sent with this request.
                    String PINConc = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
                    ByteArray PINConcBytes = new ByteArray(PINConc);

                    // A new SHA256 instance is created for every GetChar request, and it hashes
                    // the bytes ByteArray produces from the joined string.
                    byte[] theSHA256ValBytes = System.Security.Cryptography.SHA256.Create().ComputeHash(PINConcBytes.Value);
                    String theSHA256ValHex = "";
                    for (int i = 0; i < theSHA256ValBytes.Length; i++)
                    {
                      // "X2" gives two uppercase hex digits per byte, so the 32-byte SHA-256
                      // digest becomes a 64-character string, for example byte 0x0A becomes "0A".
                      theSHA256ValHex += theSHA256ValBytes[i].ToString("X2");
                    }

                    DeviceResponseInString = theSHA256ValHex;
                  }
                  else if (l_DeviceRequest.Command == "GetConfirmation")
                  {
                    // The boolean is read from e after OnCashierDisplay has run, so the handler
                    // decides the confirmation answer. For any command other than these three, all
                    // three input fields stay null.
                    DeviceResponseInBoolean = e.DeviceResponseInBoolean.ToString();
                  }

                  // Only the handler's Success flag chooses between the two replies. Both the
                  // output and input result fields take the same value.
                  if (e.Success == true)
                  {
                    // Only CashierDisplay replies carry InDeviceTarget and the three input values.
                    // The other targets below send null for all five of those fields.
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", l_DeviceRequest.InDeviceTarget, "Success", InPINInput,
                      DeviceResponseInString, DeviceResponseInBoolean);
                  }
                  else
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", l_DeviceRequest.InDeviceTarget, "Failure", InPINInput,
                      DeviceResponseInString, DeviceResponseInBoolean);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);

                }
                else if (l_DeviceRequest.OutDeviceTarget == "Printer")
                {
                  // Printer, JournalPrinter, E-Journal, DeliveryBox and Unknown share one pattern:
                  // call the handler, then send a reply whose result is "Success" or "Failure"
                  // from e.Success, with the input fields set to null.
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnPrinter(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    // A failed print is still answered, so the terminal gets a reply and the flow
                    // goes on toward its final response instead of stalling until the timeout.
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
                else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnJournalPrinter(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    // The reply is sent even when it reports failure, so the terminal always gets
                    // an answer to a JournalPrinter request.
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
                else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnEJournal(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    // The failure reply names E-Journal as OutDeviceTarget and leaves out any
                    // input target, the same as the other output-only devices.
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
                else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnDeliveryBox(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    // DeliveryBox failures are reported back to the terminal the same way as
                    // printer failures, and the flow is not stopped here.
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
                else
                {
                  // An unrecognised target is logged with Error severity but still answered
                  // through OnUnknown. The terminal gets a reply, and the handler may still report
                  // Success.
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, EventPad.Severity.Error);
                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnUnknown(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, EventPad.Severity.Detail);
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
              {
                // This status comes with the terminal's closing ServiceResponse. It is the only
                // way out of the loop other than running out of time.
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, EventPad.Severity.Detail);

                l_ServiceResponse = new ServiceResponse(l_ByteArray_Received.Text);
                // The terminal's OverallResult is copied as it is, and the break leaves l_Timeout
                // above 0, so the timeout check below does not overwrite it.
                l_OverallResult = l_ServiceResponse.OverallResult;

                break;
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
              {
                // A communication error is only logged. The loop keeps waiting, and because the
                // error came with data it resets the deadline to m_TimeOut.
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, EventPad.Severity.Error);
              }
              else
              {
                m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, EventPad.Severity.Error);
              }
            }
            // Logged on every iteration, including empty waits, so the log shows the counter
            // counting down toward the timeout.
            m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_Timeout.ToString(), true, EventPad.Severity.Detail);

          }

          // Process Timeout?
          if (l_Timeout == 0)
          {
            // Reached only when the pre-decrement ran the counter down to exactly 0, which never
            // happens after the break above.
            m_EP.WriteEvent(EventPad.EventType.Info, "Restart terminal ended - Flow has timed out", true, EventPad.Severity.Flow);
            l_OverallResult = "FlowTimedOut";
          }
        }
      }


      // The channels are closed here on every path past the connection step: after a final
      // response, after a timeout, and when the initial send failed.
      CloseCommunicationChannel(l_TCPComm);

      m_EP.WriteEvent(EventPad.EventType.Info, "Restart terminal ended - Result = " + l_OverallResult, true, EventPad.Severity.Flow);

      // The caller gets a new StartMenu-shaped response carrying only OverallResult. Everything
      // else in the terminal's final response is discarded here.
      return new ServiceResponse(
      "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
      "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" " +
        "RequestID=\"" + l_RequestID + "\" " +
        "RequestType=\"StartMenu\" " +
        "OverallResult=\"" + l_OverallResult + "\" " +
        "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
      "</ServiceResponse>\r\n");
    }

    /// <summary>
    /// Turns both enums into their names with ToString and passes them to the string overload
    /// below.
    /// </summary>
    public ServiceResponse StartContactTMSFlow(String WorkstationID, LanguageCode LanguageCode, PrinterStatus PrinterStatus)
    {
      return StartContactTMSFlow(WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString());
    }

    /// <summary>
    /// Works step for step like StartRestartTerminalFlow: the same request, the same loop, the same
    /// dispatch and the same closing response. The only difference is the fourth menu selection and
    /// the text of the log messages.
    /// </summary>
    public ServiceResponse StartContactTMSFlow(String WorkstationID, String LanguageCode, String PrinterStatus)
    {
      // Keeps "Error" if the StartMenu request cannot be sent on channel 0, because the receive
      // loop is then skipped.
      String l_OverallResult = "Error";
      ServiceRequest l_ServiceRequest;
      ServiceResponse l_ServiceResponse;
      DeviceRequest l_DeviceRequest;
      DeviceResponse l_DeviceResponse = null;

      ByteArray l_ByteArray_Received;

      TCPCommunication l_TCPComm = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);

      // The ID is taken from the same counter the other flows use, before any connection attempt.
      Int32 l_RequestID = GetNextRequestID();
      m_EP.WriteEvent(EventPad.EventType.Info, "Contact TMS started", true, EventPad.Severity.Flow);

      try
      {
        // A failure here ends the flow at once with ConnectionError, as in the restart flow.
        l_TCPComm.InitializeChannels();
      }
      catch
      {
        l_OverallResult = "ConnectionError";
        m_EP.WriteEvent(EventPad.EventType.Info, "Contact TMS ended - Result = " + l_OverallResult, true, EventPad.Severity.Flow);

        return new ServiceResponse(
      "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
      "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" " +
        "RequestID=\"" + l_RequestID + "\" " +
        "RequestType=\"StartMenu\" " +
        "OverallResult=\"" + l_OverallResult + "\" " +
        "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
      "</ServiceResponse>\r\n");
      }

      // Start the Flow
      if (l_DeviceResponse == null)
      {
        // The parameters are the same as in the restart flow, so the terminal can only tell the
        // two flows apart by the menu selections sent later.
        l_ServiceRequest = new ServiceRequest(WorkstationID, l_RequestID.ToString(), "StartMenu", LanguageCode, "0", PrinterStatus, "Extern");
        int l_NumberOfMenus = 0;
        if (l_TCPComm.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value) == true)
        {
          int l_Timeout = m_TimeOutGetMenu;
          // The same pre-decrement countdown as above: data resets it to m_TimeOut, and reaching
          // exactly 0 means the flow timed out.
          while (--l_Timeout > 0)
          {
            l_ByteArray_Received = new ByteArray(l_TCPComm.WaitDataFromChannels());
            if (l_ByteArray_Received.Length > 0)
            {
              l_Timeout = m_TimeOut;
              if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, EventPad.Severity.Detail);
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.ChannelsReady)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, EventPad.Severity.Detail);
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", true, EventPad.Severity.Detail);
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, EventPad.Severity.Detail);

                // Parsing happens only for DeviceRequestReceived. Other statuses never treat the
                // received text as a device request.
                l_DeviceRequest = new DeviceRequest(l_ByteArray_Received.Text);

                m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, EventPad.Severity.Detail);

                if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnCashierDisplay(e);

                  String InPINInput = null;
                  String DeviceResponseInString = null;
                  String DeviceResponseInBoolean = null;

                  // The first three selections, "2", "2" and "1", match the restart flow. Only the
                  // fourth answer differs.
                  if (l_DeviceRequest.Command == "GetMenu")
                  {
                    if (l_NumberOfMenus == 0)
                    {
                      InPINInput = "2";
                      l_NumberOfMenus++;
                    }
                    else if (l_NumberOfMenus == 1)
                    {
                      InPINInput = "2";
                      l_NumberOfMenus++;
                    }
                    else if (l_NumberOfMenus == 2)
                    {
                      InPINInput = "1";
                      l_NumberOfMenus++;
                    }
                    else if (l_NumberOfMenus == 3)
                    {
                      // This fourth selection is the only difference in behaviour from
                      // StartRestartTerminalFlow. Any GetMenu request after it gets a null
                      // InPINInput.
                      InPINInput = "3";
                      l_NumberOfMenus++;
                    }
                  }

                  else if (l_DeviceRequest.Command == "GetChar")
                  {
                    // The password hash is built the same way as in the restart flow, from
                    // m_MerchantPassword followed by this request's UnpredictableNumber.
                    String PINConc = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
                    ByteArray PINConcBytes = new ByteArray(PINConc);

                    byte[] theSHA256ValBytes = System.Security.Cryptography.SHA256.Create().ComputeHash(PINConcBytes.Value);
                    String theSHA256ValHex = "";
                    for (int i = 0; i < theSHA256ValBytes.Length; i++)
                    {
                      theSHA256ValHex += theSHA256ValBytes[i].ToString("X2");
                    }

                    DeviceResponseInString = theSHA256ValHex;
                  }
                  else if (l_DeviceRequest.Command == "GetConfirmation")
                  {
                    // The handler's answer is turned into a string with bool.ToString, giving
                    // "True" or "False".
                    DeviceResponseInBoolean = e.DeviceResponseInBoolean.ToString();
                  }

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", l_DeviceRequest.InDeviceTarget, "Success", InPINInput,
                      DeviceResponseInString, DeviceResponseInBoolean);
                  }
                  else
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", l_DeviceRequest.InDeviceTarget, "Failure", InPINInput,
                      DeviceResponseInString, DeviceResponseInBoolean);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);

                }
                else if (l_DeviceRequest.OutDeviceTarget == "Printer")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnPrinter(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
                else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnJournalPrinter(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
                else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnEJournal(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
                else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, EventPad.Severity.Detail);

                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  OnDeliveryBox(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
                else
                {
                  m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, EventPad.Severity.Error);
                  FlowManagerEventArgs e = new FlowManagerEventArgs(l_ByteArray_Received.Text, l_DeviceRequest, false, DeviceResponseInputType.None, 0, "", false);
                  // Unknown targets get a reply as well, so an unexpected request does not block
                  // the flow until the timeout.
                  OnUnknown(e);

                  if (e.Success == true)
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", null, null, null, null, null);
                  }
                  else
                  {
                    l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType,
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", null, null, null, null, null);
                  }

                  // Send echo to EP
                  // EP sends to ECR
                  l_TCPComm.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
                }
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, EventPad.Severity.Detail);
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, EventPad.Severity.Detail);

                l_ServiceResponse = new ServiceResponse(l_ByteArray_Received.Text);
                // The terminal's own OverallResult becomes the flow result, and the loop ends with
                // l_Timeout still positive.
                l_OverallResult = l_ServiceResponse.OverallResult;

                break;
              }
              else if (l_TCPComm.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
              {
                // Error status does not end the flow. The loop runs until a final response or the
                // timeout.
                m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, EventPad.Severity.Error);
              }
              else
              {
                m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, EventPad.Severity.Error);
              }
            }
            m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_Timeout.ToString(), true, EventPad.Severity.Detail);

          }

          // Process Timeout?
          if (l_Timeout == 0)
          {
            // Reached only when the countdown ran out without a final response.
            m_EP.WriteEvent(EventPad.EventType.Info, "Contact TMS ended - Flow has timed out", true, EventPad.Severity.Flow);
            l_OverallResult = "FlowTimedOut";
          }
        }
      }


      // Called on every path except the early ConnectionError return above.
      CloseCommunicationChannel(l_TCPComm);

      m_EP.WriteEvent(EventPad.EventType.Info, "Contact TMS ended - Result = " + l_OverallResult, true, EventPad.Severity.Flow);

      // As in the restart flow, RequestType is always StartMenu and only OverallResult reflects
      // the outcome.
      return new ServiceResponse(
      "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
      "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" " +
        "RequestID=\"" + l_RequestID + "\" " +
        "RequestType=\"StartMenu\" " +
        "OverallResult=\"" + l_OverallResult + "\" " +
        "xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
      "</ServiceResponse>\r\n");
    }

    /// <summary>
    /// Turns both enums into their names with ToString and hands them to the string overload of
    /// StartTestAllConnectionsFlow.
    /// </summary>
    public ServiceResponse StartTestAllConnectionsFlow(String WorkstationID, LanguageCode LanguageCode, PrinterStatus PrinterStatus)
    {
      return StartTestAllConnectionsFlow(WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString());
    }

  } // End of class
} // End of namespace
