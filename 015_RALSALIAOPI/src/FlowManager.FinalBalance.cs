/*
 * Runs the end-of-day final balance exchange with a payment terminal over two TCP channels, in a
 * v9 and a v10 variant whose code differs only in log text and in the scripted menu answers. Each
 * variant opens the channels and sends a StartMenu ServiceRequest on channel 0. It then loops on
 * WaitDataFromChannels, raising the matching On… handler for each device request and answering it
 * on channel 1, until the final service response arrives or a countdown reaches zero.
 * CashierDisplay requests are also answered from local state: a scripted choice per GetMenu, a
 * SHA-256 hex digest for GetChar, and the handler's value for GetConfirmation. Both variants
 * return a newly built ServiceResponse that carries the workstation, the request ID and an
 * OverallResult. A short overload at the end turns restart-terminal enum arguments into text and
 * forwards them.
 */
using System.Text;
using System.Security.Cryptography;
using RALSALIA.OPI.Message;

namespace RALSALIA.OPI
{
	/// <summary>
	/// FlowManager
	/// </summary>
	public partial class FlowManager
	{
		/// <summary>
		/// Start Final Balance Flow end of day V09
		/// </summary>
		/// <param name="WorkstationID"></param>
		/// <param name="LanguageCode"></param>
		/// <param name="PrinterStatus"></param>
		/// <returns></returns>
		private ServiceResponse StartFinalBalanceFlowV09(
															   string WorkstationID
															 , string LanguageCode
															 , string PrinterStatus )
		{
			
			 // Starts as "Error" and keeps that value when the channel-0 send fails. Otherwise it
			 // is replaced by "ConnectionError", by the terminal's OverallResult or by
			 // "FlowTimedOut", and it always ends up in the returned XML.
			 string                   l_Result = "Error";
			 ServiceRequest           l_ServiceRequest;   //untouchedMessage
			 ServiceResponse          l_ServiceResponse;
			
			 DeviceRequest             l_DeviceRequest;
			 DeviceResponse            l_DeviceResponse;   //untouchedMessage
			 
			 // A new connection is built for each call from the FlowManager's address, the two
			 // port fields and the event pad, so flows share no socket state. It is closed through
			 // CloseCommunicationChannel on every path except the connection-error return.
			 TCPCommunication          l_TCPCommunication = new TCPCommunication(this.m_IPAddress,this.m_IPPort0b,this.m_IPPort1b,this.m_EP);
			 ByteArray                  l_ReceiveBA;   //untouchedMessage
			 // Taken once and used both in the outgoing ServiceRequest and in the returned
			 // ServiceResponse, so the caller's result carries the same request ID that was sent
			 // to the terminal.
			 int                        l_RequestID = GetNextRequestID();
			
			 // Only the v9 variant logs a start event; both variants log the end.
			 m_EP.WriteEvent(EventPad.EventType.Info,"Final balance started (v9)", true, (int)MessageDirection.None);

			try
			{
				// Any exception while opening the channels is caught here, whatever its type, and
				// is reported only as "ConnectionError".
				l_TCPCommunication.InitializeChannels();
			}
			catch
			{
				// This early return skips CloseCommunicationChannel and sends nothing to the
				// terminal. The XML has the same shape as the normal result, so callers parse both
				// cases the same way.
				l_Result = "ConnectionError";
				m_EP.WriteEvent(EventPad.EventType.Info,"Final balance ended (v9) - Result = " + l_Result, true, (int)MessageDirection.None);
				return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
				                           "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result +"\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
				                           "</ServiceResponse>\r\n");
			}

			// The flow is started as a StartMenu request. The literal "0" and "Extern" arguments
			// are the same on every call; only the workstation, request ID, language and printer
			// status vary.
			l_ServiceRequest = new ServiceRequest(WorkstationID,l_RequestID.ToString(),"StartMenu",LanguageCode,"0",PrinterStatus,"Extern");
			// Declared outside the receive loop so that it counts answered GetMenu requests across
			// the whole flow. Each new menu therefore gets the next answer in the script rather
			// than the first one again.
			int l_NumberOfMenus = 0;
			// Only the send's boolean result is checked. On false the loop is skipped, the
			// channels are closed and the caller gets the initial "Error" result.
			if(l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value))
			{
				// Waiting for the first reply uses the m_TimeOutGetMenu budget; after any data
				// arrives the budget switches to m_TimeOut. Example: with a start value of 3, the
				// checks give 2 and then 1, so two empty reads run before the third decrement hits
				// 0 and the loop ends.
				int l_TimeOut = m_TimeOutGetMenu;
				
				// The pre-decrement runs before each test, so a start value of N allows N-1
				// passes. A start value of 1 or less never enters the loop and goes straight to
				// the timed-out check.
				while((--l_TimeOut)>0)
				{
					// Each pass takes whatever WaitDataFromChannels returns from either channel.
					// An empty result changes nothing except to use up one tick of the countdown.
					l_ReceiveBA = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
					
					if (l_ReceiveBA.Length > 0)

				    {
						// Any non-empty message refills the countdown, so a long exchange of
						// device requests cannot time out while the terminal keeps sending.
						l_TimeOut = m_TimeOut;
						
						// The status is read after the receive, so the branch reflects what
						// TCPCommunication recorded for this message. The Idle, ChannelsReady and
						// InitialRequestSent branches only log and let the loop continue.
						if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.Idle", true, (int)MessageDirection.Incoming);
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.ChannelsReady)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, (int)MessageDirection.Incoming);

						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.InitialRequestSent", true, (int)MessageDirection.Incoming);
							
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
						{
							m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, (int)MessageDirection.Incoming);
							// The received text is parsed as a device request. Its OutDeviceTarget
							// picks the branch below, and its WorkstationID, RequestID and
							// RequestType are echoed back in the response.
							l_DeviceRequest = new DeviceRequest(l_ReceiveBA.Text);
							m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, (int)MessageDirection.Incoming);
														
										
							// Targets are matched by exact, case-sensitive string comparison. Any
							// value not listed falls through to the Unknown branch, which still
							// sends a response.
							if(l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = CashierDisplay", true, (int)MessageDirection.Incoming);

								// The args carry the raw message and the parsed request to the
								// handler. The handler can change fields such as Success, which
								// are read back after the call.
								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The handler runs before the local answers are worked out, so a
								// value it sets, such as the one read for GetConfirmation, is
								// already in place below.
								OnCashierDisplay(l_Args );
								// All three start as null and only the one matching the command
								// gets a value. The others go into the DeviceResponse as null.
								string l_CodeResponse = null;
								string l_EncryptedPassword = null;
								string l_ConfirmationCodeResponse = null;

								// Commands are compared as exact strings; any command other than
								// these three leaves all three answers null.
								if (l_DeviceRequest.Command == "GetMenu")
								{
									// The answers go by GetMenu count: the first three get "2" and
									// the fourth gets "3". From the fifth GetMenu on, no branch
									// matches, so l_CodeResponse stays null and l_NumberOfMenus stops
									// growing.
									if (l_NumberOfMenus == 0)
									{
										l_CodeResponse = "2";
										l_NumberOfMenus = l_NumberOfMenus + 1;
									}
									else if (l_NumberOfMenus == 1)
									{
										l_CodeResponse = "2";
										l_NumberOfMenus = l_NumberOfMenus + 1;
									}
									else if (l_NumberOfMenus == 2)
									{
										l_CodeResponse = "2";
										l_NumberOfMenus = l_NumberOfMenus + 1;
									}
									else if (l_NumberOfMenus == 3)
									{
										l_CodeResponse = "3";
										l_NumberOfMenus = l_NumberOfMenus + 1;
									}
								}
								else if (l_DeviceRequest.Command == "GetChar")
								{
									// The hashed text is the merchant password followed directly
									// by the request's unpredictable number. For example, a
									// password "abc" and a number "123" give "abc123", so the
									// digest changes with every request.
									string l_Password = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
									// The bytes that get hashed come from ByteArray's text-to-byte
									// conversion. Changing that conversion changes the digest the
									// terminal receives.
									ByteArray Ba = new ByteArray(l_Password);
									// SHA-256 always yields 32 bytes, whatever the length of the
									// input.
									byte[] hashedBytes =  SHA256.Create().ComputeHash(Ba.Value);
      
                                    // convert the byte array to hexadecimal text
                                    StringBuilder stringBuilder = new StringBuilder(hashedBytes.Length * 2);
									// 32 bytes become exactly 64 uppercase hex characters,
									// matching the builder's capacity. For example, bytes 0x0A and
									// 0xFF give "0AFF".
									for (int i = 0; i < hashedBytes.Length; i++)
                                    {
                                        // specifies base 16 (hex) and to pad with zeros 2 characters
                                        stringBuilder.Append(hashedBytes[i].ToString("X2"));
                                    }
								    // Only the digest is sent in the response; the merchant
								    // password itself is never written to the channel.
								    l_EncryptedPassword = stringBuilder.ToString();
								}
								else if (l_DeviceRequest.Command == "GetConfirmation")
								{
									// Takes the value the CashierDisplay handler left in
									// DeviceResponseInBoolean and sends it as text.
									l_ConfirmationCodeResponse = l_Args.DeviceResponseInBoolean.ToString();
								}

								// Success sets all three result fields together: overall, output
								// device and input device are all "Success" or all "Failure".
								if(l_Args.Success)
								{
									// The CashierDisplay response uses the longer constructor,
									// which adds the input device target and the three command
									// answers.
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success",
									                                              l_DeviceRequest.InDeviceTarget,
									                                              "Success",
									                                              l_CodeResponse,
									                                              l_EncryptedPassword,
                                                                                  l_ConfirmationCodeResponse);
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
									                                              l_CodeResponse,
									                                              l_EncryptedPassword,
                                                                                  l_ConfirmationCodeResponse);
								}

								// The response goes on channel 1, the same channel the device
								// requests arrive on. The send result is not checked and the loop
								// keeps waiting for the next message.
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);						    				
							}
							else if (l_DeviceRequest.OutDeviceTarget == "Printer")
							{
								// Printer, JournalPrinter, E-Journal, DeliveryBox and unknown
								// targets all follow one pattern: raise the handler, then answer
								// with the short response form. That form has no input device and
								// no command answers.
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = Printer", true, (int)MessageDirection.Incoming);

								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The printer handler's Success alone decides whether the terminal
								// is told the print worked.
								OnPrinter(l_Args );

								if(l_Args.Success)
								{
									// Six-argument form: the overall result and the output device
									// result both take the same Success or Failure text.
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}

								// The response is sent on channel 1 without checking the send
								// result.
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
							else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = JournalPrinter", true, (int)MessageDirection.Incoming);

								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The journal printer handler decides Success, just as for the
								// printer.
								OnJournalPrinter(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}
								
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
							else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = E-Journal", true, (int)MessageDirection.Incoming);
															
								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The electronic journal request is passed to its own handler; the
								// reply logic is the same as for the printer.
								OnEJournal(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}
								
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
							else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = DeliveryBox", true, (int)MessageDirection.Incoming);

								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The delivery box handler decides Success, just as for the other
								// devices.
								OnDeliveryBox(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}
								
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
							else
							{
								// Logged with no message direction, unlike the known targets. The
								// request is still handed to OnUnknown and answered, so the
								// terminal always gets a reply.
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = Unknown", true, (int)MessageDirection.None);
								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The handler can mark an unrecognised target as handled by
								// setting Success; otherwise a Failure response is sent.
								OnUnknown(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}
								
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.DeviceResponseSent", true, (int)MessageDirection.Incoming);
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.FinalResponseRecieved", true, (int)MessageDirection.Incoming);
							
							// Only the OverallResult of the terminal's final response is kept; the
							// rest of the parsed message is not returned.
							l_ServiceResponse = new ServiceResponse(l_ReceiveBA.Text);
							l_Result = l_ServiceResponse.OverallResult;
							// Leaving through break keeps the refilled countdown value, so the
							// timed-out check below does not overwrite the terminal's result.
							break;
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
						{
							// An Error status is only logged. The loop does not stop on it and
							// keeps waiting until the final response arrives or the countdown runs
							// out.
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.Error", true, (int)MessageDirection.None);
						}
                        else
                        {
                            // A status not covered by the branches above is logged as an error,
                            // and the loop continues.
                            m_EP.WriteEvent(EventPad.EventType.Error,"Unknown error (OPIFlow)", true, (int)MessageDirection.None);
                        }
					}
                    // Logged on every pass, including empty reads, so the log shows the countdown
                    // tick by tick.
                    m_EP.WriteEvent(EventPad.EventType.Info,"OPIFlow l_TimeOut = " + l_TimeOut.ToString(), true, (int)MessageDirection.Incoming);
				}

				// The countdown reaches zero only when it runs out; a break leaves it at the
				// refilled value.
				if (l_TimeOut==0)
				{
					m_EP.WriteEvent(EventPad.EventType.Info,"Final balance ended (v9) - Flow has timed out", true, (int)MessageDirection.None);
					l_Result = "FlowTimedOut";
				}
			}

			// Reached after both a completed exchange and a failed initial send, so the channels
			// are released on both paths.
			CloseCommunicationChannel(l_TCPCommunication);
					
			m_EP.WriteEvent(EventPad.EventType.Info,"Final balance ended (v9) - Result = " + l_Result, true, (int)MessageDirection.None);

			// The result XML is rebuilt from the caller's workstation ID, this flow's request ID
			// and l_Result. RequestType is always "StartMenu", whatever the terminal replied.
			return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
				                           "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result +"\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
				                           "</ServiceResponse>\r\n");
		}
		
		/// <summary>
		/// Start Final Balance Flow end of day V10
		/// </summary>
		/// <param name="WorkstationID"></param>
		/// <param name="LanguageCode"></param>
		/// <param name="PrinterStatus"></param>
		/// <returns></returns>
		private ServiceResponse StartFinalBalanceFlowV10(
															   string WorkstationID
															 , string LanguageCode
															 , string PrinterStatus )
		{
			
			 // Same result handling as in the v9 flow: "Error" unless it is replaced by
			 // "ConnectionError", the terminal's OverallResult or "FlowTimedOut".
			 string                   l_Result = "Error";
			 ServiceRequest           l_ServiceRequest;   //untouchedMessage
			 ServiceResponse          l_ServiceResponse;
			
			 DeviceRequest             l_DeviceRequest;
			 DeviceResponse            l_DeviceResponse;   //untouchedMessage
			 
			 // Each call gets its own connection, built from the same FlowManager fields as the v9
			 // flow.
			 TCPCommunication          l_TCPCommunication = new TCPCommunication(this.m_IPAddress,this.m_IPPort0b,this.m_IPPort1b,this.m_EP);
			 ByteArray                  l_ReceiveBA;   //untouchedMessage
			 // One request ID is used for both the request sent to the terminal and the result
			 // returned to the caller.
			 int                        l_RequestID = GetNextRequestID();

			try
			{
				// Unlike the v9 flow, no start event is logged before the channels open.
				l_TCPCommunication.InitializeChannels();
			}
			catch
			{
				// Any exception while opening the channels becomes "ConnectionError". The method
				// then returns without sending anything and without calling
				// CloseCommunicationChannel.
				l_Result = "ConnectionError";
				m_EP.WriteEvent(EventPad.EventType.Info,"Final balance ended - Result = " + l_Result, true, (int)MessageDirection.None);
				return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
				                           "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result +"\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
				                           "</ServiceResponse>\r\n");
			}

			// This is the same StartMenu request, with the same fixed arguments, as in the v9
			// flow.
			l_ServiceRequest = new ServiceRequest(WorkstationID,l_RequestID.ToString(),"StartMenu",LanguageCode,"0",PrinterStatus,"Extern");
			// Persists across loop passes so that each GetMenu request receives the next scripted
			// answer.
			int l_NumberOfMenus = 0;
			
			// If this send fails, the loop is skipped and the caller receives "Error" after the
			// channels are closed.
			if(l_TCPCommunication.SendDataToChannel0(new ByteArray(l_ServiceRequest.XMLData).Value))
			{
				// With a start value of N, N-1 empty reads are allowed before the flow times out.
				// Any received data refills the count from m_TimeOut.
				int l_TimeOut = m_TimeOutGetMenu;
				
				while((--l_TimeOut)>0)
				{
					// An empty read only uses up one tick of the countdown.
					l_ReceiveBA = new ByteArray(l_TCPCommunication.WaitDataFromChannels());
					
					if (l_ReceiveBA.Length > 0)
				    {
						// Refilled on every non-empty message, so the flow times out only after a
						// run of empty reads.
						l_TimeOut = m_TimeOut;
						
						// The status recorded after this receive picks the branch. The first three
						// statuses are only logged.
						if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Idle)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.Idle", true, (int)MessageDirection.Incoming);
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.ChannelsReady)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunication.TCPCommunicationStatus.ChannelsReady", true, (int)MessageDirection.Incoming);
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.InitialRequestSent)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.InitialRequestSent", true, (int)MessageDirection.Incoming);
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceRequestReceived)
						{
							m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunicationStatus.DeviceRequestReceived", true, (int)MessageDirection.Incoming);
							// The parsed request's OutDeviceTarget chooses the handler, and its
							// IDs are echoed back in the response.
							l_DeviceRequest = new DeviceRequest(l_ReceiveBA.Text);
							m_EP.WriteEvent(EventPad.EventType.Info, "RequestID = " + l_DeviceRequest.RequestID, true, (int)MessageDirection.Incoming);
														
										
							// Exact string match; unlisted targets go to OnUnknown.
							if(l_DeviceRequest.OutDeviceTarget == "CashierDisplay")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = CashierDisplay", true, (int)MessageDirection.Incoming);

								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// Runs before the answers are worked out, so the handler's outcome
								// is available to the GetConfirmation branch and the Success
								// check.
								OnCashierDisplay(l_Args );
								string l_CodeResponse = null;
								string l_EncryptedPassword = null;
								string l_ConfirmationCodeResponse = null;

								if (l_DeviceRequest.Command == "GetMenu")
								{
									// The v10 script answers by GetMenu count: "2", "2", "1", then
									// "2". From the fifth GetMenu on, no branch matches,
									// l_CodeResponse stays null and the counter stops at 4.
									if (l_NumberOfMenus == 0)
									{
										l_CodeResponse = "2";
										l_NumberOfMenus = l_NumberOfMenus + 1;
									}
									else if (l_NumberOfMenus == 1)
									{
										l_CodeResponse = "2";
										l_NumberOfMenus = l_NumberOfMenus + 1;
									}
									else if (l_NumberOfMenus == 2)
									{
										l_CodeResponse = "1";
										l_NumberOfMenus = l_NumberOfMenus + 1;
									}
									else if (l_NumberOfMenus == 3)
									{
										l_CodeResponse = "2";
										l_NumberOfMenus = l_NumberOfMenus + 1;
									}
								}
								else if (l_DeviceRequest.Command == "GetChar")
								{
									// The password is again followed by the request's
									// unpredictable number, so each challenge produces a different
									// digest.
									string l_Password = m_MerchantPassword + l_DeviceRequest.UnpredictableNumber;
									ByteArray Ba = new ByteArray(l_Password);
									// Gives a 32-byte digest of the combined text; the hex loop
									// below turns it into 64 characters.
									byte[] hashedBytes =  SHA256.Create().ComputeHash(Ba.Value);
      
                                    // convert the byte array to hexadecimal text
                                    StringBuilder stringBuilder = new StringBuilder(hashedBytes.Length * 2);
									for (int i = 0; i < hashedBytes.Length; i++)
                                    {
                                        // specifies base 16 (hex) and to pad with zeros 2 characters
                                        stringBuilder.Append(hashedBytes[i].ToString("X2"));
                                    }
								    l_EncryptedPassword = stringBuilder.ToString();
								}
								else if (l_DeviceRequest.Command == "GetConfirmation")
								{
									// Sends, as text, whatever the CashierDisplay handler left in
									// DeviceResponseInBoolean.
									l_ConfirmationCodeResponse = l_Args.DeviceResponseInBoolean.ToString();
								}

								// One flag sets the overall, output and input results together.
								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success",
									                                              l_DeviceRequest.InDeviceTarget,
									                                              "Success",
									                                              l_CodeResponse,
									                                              l_EncryptedPassword,
                                                                                  l_ConfirmationCodeResponse);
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
									                                              l_CodeResponse,
									                                              l_EncryptedPassword,
                                                                                  l_ConfirmationCodeResponse);
								}

								// Sent on channel 1 with the send result unchecked; the loop then
								// waits for the next message.
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);						    				
							}
							else if (l_DeviceRequest.OutDeviceTarget == "Printer")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = Printer", true, (int)MessageDirection.Incoming);

								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The printer handler's Success decides the reported result.
								OnPrinter(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}

								// The response goes on channel 1; a failed send is not detected
								// here.
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
							else if (l_DeviceRequest.OutDeviceTarget == "JournalPrinter")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = JournalPrinter", true, (int)MessageDirection.Incoming);

								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The journal printer is handled the same way as the printer.
								OnJournalPrinter(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}
								
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
							else if (l_DeviceRequest.OutDeviceTarget == "E-Journal")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = E-Journal", true, (int)MessageDirection.Incoming);
															
								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The electronic journal request is handled the same way as the
								// printer.
								OnEJournal(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}
								
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
							else if (l_DeviceRequest.OutDeviceTarget == "DeliveryBox")
							{
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = DeliveryBox", true, (int)MessageDirection.Incoming);

								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// The delivery box request is handled the same way as the printer.
								OnDeliveryBox(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}
								
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
							else
							{
								// Logged with no message direction. The request is still answered
								// so the exchange can carry on.
								m_EP.WriteEvent(EventPad.EventType.Info,"Device request = Unknown", true, (int)MessageDirection.None);
								FlowManagerEventArgs l_Args = new FlowManagerEventArgs(
								                                                            l_ReceiveBA.Text,
								                                                            l_DeviceRequest,
								                                                            false,
								                                                            DeviceResponseInputType.None,
								                                                            0m,
								                                                            "",
								                                                            false );
								// Success remains false unless OnUnknown sets it, in which case a
								// Success response is sent.
								OnUnknown(l_Args );

								if(l_Args.Success)
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Success",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Success" );
								}
								else
								{
									l_DeviceResponse = new DeviceResponse(l_DeviceRequest.WorkstationID,
									                                              l_DeviceRequest.RequestID,
									                                              l_DeviceRequest.RequestType,
									                                              "Failure",
									                                              l_DeviceRequest.OutDeviceTarget,
									                                              "Failure" );
								}
								
								l_TCPCommunication.SendDataToChannel1( new ByteArray(l_DeviceResponse.XMLData).Value);								
							}
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.DeviceResponseSent)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.DeviceResponseSent", true, (int)MessageDirection.Incoming);
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.FinalResponseRecieved)
						{
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.FinalResponseRecieved", true, (int)MessageDirection.Incoming);
							
							// Only the OverallResult is taken from the terminal's final response.
							l_ServiceResponse = new ServiceResponse(l_ReceiveBA.Text);
							l_Result = l_ServiceResponse.OverallResult;
							// The break keeps the refilled countdown above zero, so the result is
							// not replaced by "FlowTimedOut".
							break;
						}
						else if(l_TCPCommunication.CommunicationStatus == TCPCommunication.TCPCommunicationStatus.Error)
						{
							// An Error status is only logged; waiting continues.
							m_EP.WriteEvent(EventPad.EventType.Info,"TCPCommunicationStatus.Error", true, (int)MessageDirection.None);
						}
                        else
                        {
                            // Unlisted statuses are logged as errors, and the loop carries on.
                            m_EP.WriteEvent(EventPad.EventType.Error,"Unknown error (OPIFlow)", true, (int)MessageDirection.None);
                        }
					}
                    // Logs the countdown on every pass.
                    m_EP.WriteEvent(EventPad.EventType.Info,"OPIFlow l_TimeOut = " + l_TimeOut.ToString(), true, (int)MessageDirection.Incoming);
				}

				// Zero means the countdown ran out without a final response.
				if (l_TimeOut==0)
				{
					m_EP.WriteEvent(EventPad.EventType.Info,"Final balance ended - Flow has timed out", true, (int)MessageDirection.None);
					l_Result = "FlowTimedOut";
				}
			}

			// Closes the channels after both a finished exchange and a failed initial send.
			CloseCommunicationChannel(l_TCPCommunication);
					
			m_EP.WriteEvent(EventPad.EventType.Info,"Final balance ended - Result = " + l_Result, true, (int)MessageDirection.None);

			// Returns only the workstation, request ID and result; RequestType is always
			// "StartMenu".
			return new ServiceResponse("<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n" +
				                           "<ServiceResponse WorkstationID=\"" + WorkstationID + "\" RequestID=\"" + l_RequestID + "\" RequestType=\"StartMenu\" OverallResult=\"" + l_Result +"\" xmlns=\"http://www.nrf-arts.org/IXRetail/namespace\">\r\n" +
				                           "</ServiceResponse>\r\n");
		}

		/// <summary>
		/// Start Restart Terminal Flow
		/// </summary>
		/// <param name="WorkstationID"></param>
		/// <param name="LanguageCode"></param>
		/// <param name="PrinterStatus"></param>
		/// <returns></returns>
		public ServiceResponse StartRestartTerminalFlow(
															string WorkstationID
															, RALSALIA.OPI.Message.LanguageCode LanguageCode
															, RALSALIA.OPI.Message.PrinterStatus PrinterStatus)
		{
			// ToString on the enum values passes their member names as text to the
			// string-parameter overload.
			return StartRestartTerminalFlow(
			                                WorkstationID
			                                , LanguageCode.ToString()
			                                , PrinterStatus.ToString());
		}
	}
}
