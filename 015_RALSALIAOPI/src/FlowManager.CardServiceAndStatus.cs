/*
 * Runs two request flows against a terminal, a card service request and a status request, each
 * over a new TCPCommunication that is opened, used for one exchange and then closed. Each flow
 * takes a fresh RequestID, opens the channels, sends its request on channel 0 and then loops on
 * WaitDataFromChannels. After each wait, the channel's CommunicationStatus decides whether the
 * received text is a device request or the final response that ends the loop. Device requests are
 * passed by their OutDeviceTarget to OnCashierDisplay, OnPrinter, OnJournalPrinter, OnEJournal,
 * OnDeliveryBox or OnUnknown, and the reply is sent on channel 1, built mostly from the Success
 * value the handler leaves in its FlowManagerEventArgs. The card flow uses the a ports and the
 * status flow the b ports, with the address, timeouts and event log taken from instance fields.
 * The enum overloads only turn their values into names and call the string versions.
 */
using System;

namespace RALSALIA.OPI
{
  //***********************************************************************************
	public partial class FlowManager
  {	
    /// <summary>
    /// Runs one card service exchange over a new pair of TCP channels built on the "a" ports. The
    /// initial request goes out on channel 0, device responses go back on channel 1, and the loop
    /// ends on the final response or on timeout. The returned response always wraps either the
    /// terminal's final XML or a locally built XML reply with OverallResult ConnectionError,
    /// FlowTimedOut, or Error when the initial send fails.
    /// </summary>
    public Message.CardServiceResponse StartCardServiceFlow(string WorkstationID, string RequestType, 
      string LanguageCode, string ShiftNumber, string ClerkID, 
      string PrinterStatus, string JournalPrinterStatus, string EJournalStatus, 
      string PrinterTicketHeader1, string PrinterTicketHeader2, string PrinterTicketHeader3, 
      string PrinterTicketHeader4, string PrinterTicketHeader5, string PrinterTicketFooter1, 
      string PrinterTicketFooter2, string PrinterTicketFooter3, string PrinterTicketFooter4, 
      string PrinterTicketFooter5, string Currency, string TotalAmount)
    {
      // Stays "Error" only when SendDataToChannel0 returns false. In that case the response at the
      // end is built as XML with this OverallResult.
      String l_Result = "Error";

      // Create of the communication channel
      TCPCommunication l_TCPCommunication = new TCPCommunication(m_IPAddress, m_IPPort0a, m_IPPort1a, m_EP);

      // Get a new flow RequestID
      int l_RequestID = GetNextRequestID();

      // Logged at level 2, like the end-of-flow message, while most of the per-message trace below
      // uses level 0.
      m_EP.WriteEvent(EventPad.EventType.Info, "CardService flow started", true, 2); 


      // Initialize the channals
      try
      {
        // Any exception from opening the channels is caught without being inspected and leads to
        // the ConnectionError reply, and no request is sent. The RequestID was taken first, so a
        // failed connection still uses up one id and reports it in the reply.
        l_TCPCommunication.InitializeChannels();
      }
      catch
      {
        l_Result    = "ConnectionError";
        // Returned before the CardDetection reset below, so this reply carries TotalAmount exactly
        // as passed in, for example 12.50 even for a card detection. The Tender LanguageCode is
        // the fixed value fr whatever LanguageCode was given, and no end-of-flow event is logged
        // on this path.
        return new OPI.Message.CardServiceResponse(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<CardServiceResponse WorkstationID=""" + WorkstationID + @""" RequestID=""" + l_RequestID + @""" RequestType=""" + RequestType + @""" OverallResult=""" + l_Result + @""" xmlns=""http://www.nrf-arts.org/IXRetail/namespace"">
  <Terminal>
  </Terminal>
  <Tender LanguageCode=""fr"">
    <TotalAmount Currency=""" + Currency + @""">" + TotalAmount + @"</TotalAmount>
  </Tender>
</CardServiceResponse>
");
      }
      
      // Clear the total amount for a card detection
      if (RequestType == OPI.Message.CardServiceRequestType.CardDetection.ToString()) TotalAmount = "0.00";
      // Built after the CardDetection reset, so a card detection called with TotalAmount 25.00
      // goes out with 0.00; the timeout and send-failure replies further down read the same reset
      // value. The RequestID is sent as its decimal text.
      Message.CardServiceRequest l_CardServiceRequest = new OPI.Message.CardServiceRequest(WorkstationID, l_RequestID.ToString(), RequestType, LanguageCode, ShiftNumber, 
        ClerkID, PrinterStatus, JournalPrinterStatus, EJournalStatus, PrinterTicketHeader1, PrinterTicketHeader2, PrinterTicketHeader3, PrinterTicketHeader4, 
        PrinterTicketHeader5, PrinterTicketFooter1, PrinterTicketFooter2, PrinterTicketFooter3, PrinterTicketFooter4, PrinterTicketFooter5, 
        Currency, TotalAmount);
          
      // Send initial data (CardServiceRequest)
      if (l_TCPCommunication.SendDataToChannel0(new ByteArray(l_CardServiceRequest.XMLData).Value))
      {
        // Wait for data and then process it
        int l_TimeOut = m_TimeOutInitialDeviceRequest;
        // Pre-decrement countdown: starting from m_TimeOutInitialDeviceRequest = 5, the body runs
        // with 4, 3, 2 and 1, then the test drops the counter to 0 and the loop ends, so four
        // empty waits lead to the timeout branch. It counts waits that bring nothing, not elapsed
        // time; how long one wait lasts is decided inside WaitDataFromChannels.
        while ((--l_TimeOut) > 0)
        {
          // Wait for the response
          ByteArray l_ByteArray = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
          // An empty result means nothing arrived during this wait. The status is then not looked
          // at, and the counter keeps running down.
          if (l_ByteArray.Length > 0)
          {
            // Any received data restarts the count from m_TimeOut rather than from the initial
            // value, so after the first message m_TimeOut sets how many empty waits in a row are
            // allowed. The flow stays alive as long as data keeps arriving.
            l_TimeOut = m_TimeOut;

            // Idle
            if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
            {
              // The status read after the wait decides how the received bytes are used. This one,
              // like ChannelsReady, InitialRequestSent, DeviceResponseSent and Error below, is
              // only logged and the loop keeps waiting; only the final response breaks out.
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, 0);
            }
            
            // ChannelsReady
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.ChannelsReady)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, 0);
            }
            
            // InitialRequestSent
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", true, 0);
            }
            // DeviceRequestReceived
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, 0);
              // The received text is parsed as a device request. Its OutDeviceTarget selects a
              // handler below by exact, case-sensitive string equality, and any other value, null
              // included, falls through to OnUnknown.
              OPI.Message.DeviceRequest l_DeviceRequest = new OPI.Message.DeviceRequest(l_ByteArray.Text);
              // This RequestID comes from the terminal's device request, and the reply sent back
              // echoes it.
              m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, 0);  
              if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, 0);
                // Each handler gets new event args holding the raw XML text and the parsed
                // request. The outcome is read back from this same object after the handler
                // returns, so a handler reports its result by setting values on it rather than by
                // returning one.
                FlowManagerEventArgs l_FlowManagerEventArgsCashierDisplay = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                // The reply is built only after OnCashierDisplay returns, and no wait or countdown
                // happens while the handler runs.
                OnCashierDisplay(l_FlowManagerEventArgsCashierDisplay);
                
                // Unlike the other targets, the cashier display reply comes from
                // GetDeviceResponse, which gets both the request and the args the handler filled
                // in, instead of a plain Success or Failure choice made here.
                Message.DeviceResponse l_DeviceResponse = GetDeviceResponse(l_DeviceRequest, l_FlowManagerEventArgsCashierDisplay);
                // Replies to device requests go out on channel 1. In this method, channel 0
                // carries only the initial CardServiceRequest.
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else if (l_DeviceRequest.OutDeviceTarget == "Printer")
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsPrinter = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest,
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnPrinter(l_FlowManagerEventArgsPrinter);
                Message.DeviceResponse l_DeviceResponse;
                // Success chooses both the overall result and the output device result of the
                // reply, so a handler that leaves it false makes the reply report Failure in both
                // places. The five trailing nulls leave the input target, its result and the three
                // list values unset.
                if (l_FlowManagerEventArgsPrinter.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                // After sending, the loop returns to waiting; the terminal's next message or the
                // final response arrives in a later pass.
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
              {
                // The journal printer branch follows the printer branch exactly: the reply echoes
                // the request's WorkstationID, RequestID, RequestType and OutDeviceTarget.
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsJournalPrinter = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnJournalPrinter(l_FlowManagerEventArgsJournalPrinter);
                Message.DeviceResponse l_DeviceResponse;
                if (l_FlowManagerEventArgsJournalPrinter.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
              {
                // E-Journal is matched with its hyphen, so a target spelled without it goes to
                // OnUnknown.
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsEJournal = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnEJournal(l_FlowManagerEventArgsEJournal);
                Message.DeviceResponse l_DeviceResponse;
                if (l_FlowManagerEventArgsEJournal.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
              {
                // DeliveryBox uses the same Success-to-Success/Failure mapping and the same
                // channel 1 reply as the printer targets.
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsDeliveryBox = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false,
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnDeliveryBox(l_FlowManagerEventArgsDeliveryBox);
                Message.DeviceResponse l_DeviceResponse;
                if (l_FlowManagerEventArgsDeliveryBox.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else
              {
                // Logged at level 2 instead of 0 so unmatched targets stand out. OnUnknown can
                // still answer, and its Success decides the reply just as for known targets.
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, 2);
                FlowManagerEventArgs l_FlowManagerEventArgsUnknown = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnUnknown(l_FlowManagerEventArgsUnknown);
                Message.DeviceResponse l_DeviceResponse;
                if (l_FlowManagerEventArgsUnknown.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
            }
            // DeviceResponseSent
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, 0);
            }
            // FinalResponseRecieved
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, 0);
              // The final response is parsed and its XMLData becomes the result. The break leaves
              // the counter at the value it was just reset to, so the timeout branch is skipped
              // and the shared close below runs.
              OPI.Message.CardServiceResponse l_CardServiceResponse = new OPI.Message.CardServiceResponse(l_ByteArray.Text);
              l_Result = l_CardServiceResponse.XMLData;
              break;
            }
            // Error
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
            {
              // A reported Error doesn't end the flow. The loop keeps waiting until a final
              // response arrives or the countdown runs out.
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, 2);
            }
            // Unknown error
            else
            {
              // Reached when CommunicationStatus holds a value that none of the branches above
              // names. It is logged as an error and the loop goes on.
              m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, 2);
            }
          }
          // Written on every pass, empty waits included, so the log shows each step of the
          // countdown and each reset.
          m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_TimeOut, true, 0);
        }
        // Exactly 0 means the loop used up its waits; a break after the final response leaves the
        // counter positive.
        if (l_TimeOut == 0)
        {
          m_EP.WriteEvent(EventPad.EventType.Info, "CardService flow ended - Flow has timed out", true, 2);
          // This path closes the channels and returns by itself, so the shared close and the
          // result log below are not reached.
          CloseCommunicationChannel(l_TCPCommunication);
          l_Result = "FlowTimedOut";
          // The reply is built from the caller's WorkstationID, RequestType and Currency, this
          // flow's RequestID and the TotalAmount after the CardDetection reset, with an empty
          // Terminal element.
          return new OPI.Message.CardServiceResponse(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<CardServiceResponse WorkstationID=""" + WorkstationID + @""" RequestID=""" + l_RequestID + @""" RequestType=""" + RequestType + @""" OverallResult=""" + l_Result + @""" xmlns=""http://www.nrf-arts.org/IXRetail/namespace"">
  <Terminal>
  </Terminal>
  <Tender LanguageCode=""fr"">
    <TotalAmount Currency=""" + Currency + @""">" + TotalAmount + @"</TotalAmount>
  </Tender>
</CardServiceResponse>
");
        }
      }
      else
      {
        // The initial send failed. The concatenation reads l_Result while it still holds Error, so
        // OverallResult is Error, and l_Result is then replaced by the whole XML so the shared
        // path below wraps it like a terminal reply.
        l_Result = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<CardServiceResponse WorkstationID=""" + WorkstationID + @""" RequestID=""" + l_RequestID + @""" RequestType=""" + RequestType + @""" OverallResult=""" + l_Result + @""" xmlns=""http://www.nrf-arts.org/IXRetail/namespace"">
  <Terminal>
  </Terminal>
  <Tender LanguageCode=""fr"">
    <TotalAmount Currency=""" + Currency + @""">" + TotalAmount + @"</TotalAmount>
  </Tender>
</CardServiceResponse>
";
      }
      
      // Close the channels
      CloseCommunicationChannel(l_TCPCommunication);

      // By this point l_Result holds either the terminal's final XML or the Error reply, so the
      // full XML text goes into the log.
      m_EP.WriteEvent(EventPad.EventType.Info, "CardService flow ended - Result = " + l_Result, true, 2); 
     
      return new OPI.Message.CardServiceResponse(l_Result);
    }     
    
    //==============================================================================
    public Message.ServiceResponse StartGetStatusFlow(string WorkstationID, Message.LanguageCode LanguageCode, Message.PrinterStatus PrinterStatus)
    {
      // Each enum value is passed by its ToString name, so this overload behaves exactly like the
      // string overload given those names.
      return StartGetStatusFlow(WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString());
    }

    //==============================================================================
    public Message.ServiceResponse StartGetStatusFlow(string WorkstationID, string LanguageCode, string PrinterStatus)
    {
      // As in the card flow, this holds Error until it is replaced and feeds the OverallResult of
      // the reply built when the initial send fails.
      String l_Result = "Error";

      // Create of the communication channel
      TCPCommunication l_TCPCommunication = new TCPCommunication(m_IPAddress, m_IPPort0b, m_IPPort1b, m_EP);

      // Get a new flow RequestID
      int l_RequestID = GetNextRequestID();

      // The status flow opens the b port pair and counts down from m_TimeOutGetStatus, so it does
      // not share ports with the card service flow's a pair.
      m_EP.WriteEvent(EventPad.EventType.Info, "Get status started", true, 2); 


      // Initialize the channels
      try
      {
        // Any exception here leads to the ConnectionError reply. Unlike the card flow, the end of
        // the flow is logged before returning.
        l_TCPCommunication.InitializeChannels(); 
      }
      catch
      {
        l_Result = "ConnectionError";
        m_EP.WriteEvent(EventPad.EventType.Info, "Get status ended - Result = " + l_Result, true, 2); 
        // The ConnectionError reply has RequestType fixed to GetStatus and no child elements.
        return new OPI.Message.ServiceResponse(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<ServiceResponse WorkstationID=""" + WorkstationID + @""" RequestID=""" + l_RequestID + @""" RequestType=""GetStatus"" OverallResult=""" + l_Result + @""" xmlns=""http://www.nrf-arts.org/IXRetail/namespace"">
</ServiceResponse>
");
      }
        
      // RequestType is fixed to GetStatus, and the "0" and "Extern" values are the same constants
      // for every status request; only WorkstationID, LanguageCode and PrinterStatus come from the
      // caller.
      Message.ServiceRequest l_ServiceRequest = new OPI.Message.ServiceRequest(WorkstationID, l_RequestID.ToString(), "GetStatus", LanguageCode, "0", 
        PrinterStatus, "Extern");

      // Send initial data (ServiceRequest)
      if (l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value))
      {
        // Wait for data and then process it
        int l_TimeOut = m_TimeOutGetStatus;
        // Same countdown as the card flow, seeded from m_TimeOutGetStatus: a start of 3 allows two
        // empty waits before the timeout branch, and any received data resets the counter to
        // m_TimeOut.
        while ((--l_TimeOut) > 0)
        {
          // Wait for the response
          ByteArray l_ByteArray = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
          if( l_ByteArray.Length > 0)
          {
            l_TimeOut = m_TimeOut;

            // Idle
            if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Idle", true, 0);
            }
            
            // ChannelsReady
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.ChannelsReady)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, 0);
            }
            
            // InitialRequestSent
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.InitialRequestSent", true, 0);
            }
            // DeviceRequestReceived
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, 0);
              // Device requests can arrive during a status request too, and they are dispatched by
              // the same target names as in the card flow.
              OPI.Message.DeviceRequest l_DeviceRequest = new OPI.Message.DeviceRequest(l_ByteArray.Text);
              m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, 0);  
              if (l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = CashierDisplay", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsCashierDisplay = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnCashierDisplay(l_FlowManagerEventArgsCashierDisplay);
                String l_MaintenanceList, l_PaymentEnvList, l_BanknoteList;
                // All three list values are null and are passed in both outcomes.
                l_MaintenanceList = l_PaymentEnvList = l_BanknoteList = null;
                Message.DeviceResponse l_DeviceResponse;
                // Unlike the card flow, this cashier display reply is built here. Success sets
                // Success or Failure for the overall result, the output target and the request's
                // InDeviceTarget together.
                if (l_FlowManagerEventArgsCashierDisplay.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", l_DeviceRequest.InDeviceTarget, "Success",  
                    l_MaintenanceList, l_PaymentEnvList, l_BanknoteList);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", l_DeviceRequest.InDeviceTarget, "Failure", 
                    l_MaintenanceList, l_PaymentEnvList, l_BanknoteList);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else if (l_DeviceRequest.OutDeviceTarget == "Printer")
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Printer", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsPrinter = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnPrinter(l_FlowManagerEventArgsPrinter);
                Message.DeviceResponse l_DeviceResponse;
                // The printer, journal printer, E-Journal, DeliveryBox and unknown branches here
                // match their card flow counterparts: Success sets both results and the input and
                // list values stay null.
                if (l_FlowManagerEventArgsPrinter.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = JournalPrinter", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsJournalPrinter = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnJournalPrinter(l_FlowManagerEventArgsJournalPrinter);
                Message.DeviceResponse l_DeviceResponse;
                if (l_FlowManagerEventArgsJournalPrinter.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = E-Journal", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsEJournal = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnEJournal(l_FlowManagerEventArgsEJournal);
                Message.DeviceResponse l_DeviceResponse;
                if (l_FlowManagerEventArgsEJournal.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
              {
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = DeliveryBox", true, 0);
                FlowManagerEventArgs l_FlowManagerEventArgsDeliveryBox = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest,
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnDeliveryBox(l_FlowManagerEventArgsDeliveryBox);
                Message.DeviceResponse l_DeviceResponse;
                if (l_FlowManagerEventArgsDeliveryBox.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success", 
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
              else
              {
                // Unmatched targets are logged at level 2 and still answered on channel 1,
                // according to what OnUnknown sets.
                m_EP.WriteEvent(EventPad.EventType.Info, "Device request = Unknown", true, 2);
                FlowManagerEventArgs l_FlowManagerEventArgsUnknown = new FlowManagerEventArgs(
                  l_ByteArray.Text, 
                  l_DeviceRequest, 
                  false, 
                  Message.DeviceResponseInputType.None,
                  new Decimal(0), 
                  "",
                  false); 
                OnUnknown(l_FlowManagerEventArgsUnknown);
                Message.DeviceResponse l_DeviceResponse;
                if (l_FlowManagerEventArgsUnknown.Success) 
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Success", l_DeviceRequest.OutDeviceTarget, "Success",  
                    null, null, null, null, null);
                else
                  l_DeviceResponse = new Message.DeviceResponse(l_DeviceRequest.WorkstationID, l_DeviceRequest.RequestID, l_DeviceRequest.RequestType, 
                    "Failure", l_DeviceRequest.OutDeviceTarget, "Failure", 
                    null, null, null, null, null);
                l_TCPCommunication.SendDataToChannel1(new ByteArray(l_DeviceResponse.XMLData).Value);
              }
            }
            // DeviceResponseSent
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceResponseSent", true, 0);
            }
            // FinalResponseRecieved
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
            {
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.FinalResponseRecieved", true, 0);
              // The terminal's ServiceResponse text becomes the result. The break leaves the
              // counter positive, so the timeout reply is skipped.
              OPI.Message.ServiceResponse l_ServiceResponse = new OPI.Message.ServiceResponse(l_ByteArray.Text);
              l_Result = l_ServiceResponse.XMLData;
              break;
            }
            // Error
            else if (l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
            {
              // As in the card flow, Error is only logged and the wait continues.
              m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.Error", true, 2);
            }
            // Unknown error
            else
            {
              m_EP.WriteEvent(EventPad.EventType.Error, "Unknown error (OPIFlow)", true, 2);
            }
          }
          m_EP.WriteEvent(EventPad.EventType.Info, "OPIFlow l_TimeOut = " + l_TimeOut, true, 0);
        }
        if (l_TimeOut == 0)
        {
          m_EP.WriteEvent(EventPad.EventType.Info, "Get status ended - Flow has timed out", true, 2);
          // The channels are closed here before the timeout reply is returned, because the shared
          // close below is not reached on this path.
          CloseCommunicationChannel(l_TCPCommunication);
          l_Result = "FlowTimedOut";
          // This flow also logs the result on timeout, so a timed-out status request leaves both
          // the timeout message and a FlowTimedOut result line.
          m_EP.WriteEvent(EventPad.EventType.Info, "Get status ended - Result = " + l_Result, true, 2); 
          return new OPI.Message.ServiceResponse(@"<?xml version=""1.0"" encoding=""UTF-8""?>
<ServiceResponse WorkstationID=""" + WorkstationID + @""" RequestID=""" + l_RequestID + @""" RequestType=""GetStatus"" OverallResult=""" + l_Result + @""" xmlns=""http://www.nrf-arts.org/IXRetail/namespace"">
</ServiceResponse>
");
        }
      }
      else
      {
        // OverallResult takes Error from l_Result before the whole XML replaces it, and the shared
        // path below then closes, logs and wraps that text.
        l_Result = @"<?xml version=""1.0"" encoding=""UTF-8""?>
<ServiceResponse WorkstationID=""" + WorkstationID + @""" RequestID=""" + l_RequestID + @""" RequestType=""GetStatus"" OverallResult=""" + l_Result + @""" xmlns=""http://www.nrf-arts.org/IXRetail/namespace"">
</ServiceResponse>
";
      }
      
      // Close the channel
      CloseCommunicationChannel(l_TCPCommunication);

      // Logs either the terminal's ServiceResponse XML or the locally built Error reply.
      m_EP.WriteEvent(EventPad.EventType.Info, "Get status ended - Result = " + l_Result, true, 2); 
     
      // When the initial send failed this wraps the built reply with OverallResult Error.
      return new OPI.Message.ServiceResponse(l_Result);
    }     

    //==============================================================================
    public Message.ServiceResponse StartFlexoScriptFlow(string WorkstationID, Message.LanguageCode LanguageCode, Message.PrinterStatus PrinterStatus, Message.FlexoServiceName FlexoServiceName, Message.FlexoScriptName FlexoScriptName, System.Collections.Specialized.StringCollection FlexoParams)
    {
      // Each enum value is passed by its ToString name to the string overload, and FlexoParams is
      // passed on as given.
      return StartFlexoScriptFlow(WorkstationID, LanguageCode.ToString(), PrinterStatus.ToString(), FlexoServiceName.ToString(), FlexoScriptName.ToString(), FlexoParams);
    }
	}
}
