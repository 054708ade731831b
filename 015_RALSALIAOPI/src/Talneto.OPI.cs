/*
 * Frames and exchanges byte messages over two TCP channels: channel 0 is an outgoing connection to
 * the given address, and channel 1 is a local listener that accepts connections from the other
 * side. Every message is written and read with a 4-byte length prefix, most significant byte
 * first. InitializeChannels must run first. A request is then sent on channel 0, and
 * WaitDataFromChannels polls both sides. It returns either a device request read from a newly
 * accepted channel 1 connection or the final response from channel 0, and a device request is
 * answered with SendDataToChannel1.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace RALSALIA.OPI
{
	/// <summary>
	/// The outgoing client, the listener and the latest accepted client live in shared fields used
	/// by every method, and each step is logged through the EventPad.
	/// </summary>
	internal class TCPCommunication
	{
		/// <summary>
		/// Records how far the current exchange has got; each method sets it after a successful
		/// step, and Error is set only when a send fails.
		/// </summary>
		public enum TCPCommunicationStatus
		{
			Idle						= 0x00,
			ChannelsReady				= 0x01,
			InitialRequestSent			= 0x02,
			DeviceRequestReceived		= 0x03,
			DeviceResponseSent			= 0x04,
			FinalResponseRecieved		= 0x05,
			Error						= 0x06
		}
		private IPAddress m_IPAddress;
		private int m_IPPort0;
		private int m_IPPort1;
		private TcpClient m_Channel0;
		private TcpClient m_Channel1;
		private TcpListener m_Listener1;
		private TCPCommunicationStatus m_TCPCommunicationStatus;
		private EventPad m_EP;

		/// <summary>
		/// IPAddress.Parse throws on a malformed address string; no socket is opened until
		/// InitializeChannels runs.
		/// </summary>
		public TCPCommunication(string TerminalIPAddress, int IPPort0, int IPPort1, EventPad EP)
		{
			m_IPAddress = IPAddress.Parse(TerminalIPAddress);
			m_IPPort0 = IPPort0;
			m_IPPort1 = IPPort1;
			m_EP = EP;
			m_EP.WriteEvent(EventPad.EventType.Info, "Set status to idle", true, 0);
			m_TCPCommunicationStatus = TCPCommunicationStatus.Idle;
		}
		/// <summary>
		/// Stops the listener so its port is released; an exception escaping a finalizer would end
		/// the process, so any error here is swallowed.
		/// </summary>
		~TCPCommunication()
		{
			try
			{
				m_EP.WriteEvent(EventPad.EventType.Info, "Destroying TCPCommunication", true, 0);
				if (m_Listener1 != null)
				{
					m_Listener1.Stop();
				}
			}
			catch
			{
			}
		}
		public TCPCommunicationStatus CommunicationStatus
		{
			get
			{
				return m_TCPCommunicationStatus;
			}
		}
		public TcpClient Channel0
		{
			get
			{
				return m_Channel0;
			}
		}
		public TcpClient Channel1
		{
			get
			{
				return m_Channel1;
			}
		}
		/// <summary>
		/// Connects channel 0 synchronously, so a failed connect throws and the status is left
		/// unchanged. It then replaces any earlier listener with a new one on all local interfaces
		/// at IPPort1. Whenever it returns, it returns true.
		/// </summary>
		public bool InitializeChannels()
		{
			m_Channel0 = new TcpClient();
			m_Channel0.Connect(m_IPAddress, m_IPPort0);
			m_EP.WriteEvent(EventPad.EventType.Info, "Client connected", true, 0);

			// An earlier listener still holds the port, so it is stopped before the new listener
			// binds to the same port.
			if (m_Listener1 != null)
			{
				try
				{
					m_Listener1.Stop();
				}
				catch
				{
				}
			}
			m_Listener1 = new TcpListener(IPAddress.Parse("0.0.0.0"), m_IPPort1);
			m_Listener1.Start();
			m_EP.WriteEvent(EventPad.EventType.Info, "Listener ready", true, 0);

			m_EP.WriteEvent(EventPad.EventType.Info, "Set status to channels ready", true, 0);
			m_TCPCommunicationStatus = TCPCommunicationStatus.ChannelsReady;
			return true;
		}	
		/// <summary>
		/// Prepends the data length as 4 bytes, most significant first: 300 bytes gives 0x00 0x00
		/// 0x01 0x2C, since 300 = 1*256 + 44. GetStream sits outside the try, so a channel that is
		/// not connected throws to the caller; a failed write, or one that exceeds the 1-second
		/// write timeout, returns false and sets Error.
		/// </summary>
		public bool SendDataToChannel0(byte[] Data)
		{
			int l_iLength = Data.Length;
			byte l_cLengthByte0 = (byte)((l_iLength / 16777216));
			byte l_cLengthByte1 = (byte)((l_iLength / 65536) % 256);
			byte l_cLengthByte2 = (byte)((l_iLength / 256) % 256);
			byte l_cLengthByte3 = (byte)(l_iLength % 256);
			ByteArray l_BA = new ByteArray();
			l_BA.Add(l_cLengthByte0);
			l_BA.Add(l_cLengthByte1);
			l_BA.Add(l_cLengthByte2);
			l_BA.Add(l_cLengthByte3);
			l_BA.Add(Data);

			NetworkStream Stream = m_Channel0.GetStream();
			try
			{
				Stream.WriteTimeout = 1000;
				Stream.Write(l_BA.Value, 0, l_BA.Length);
				Stream.Flush();
				m_EP.WriteEvent(EventPad.EventType.Info, "Data sent (channel 0)", true, 1);
				m_EP.WriteEvent(EventPad.EventType.Info, l_BA.Text, false, 1);
				m_EP.WriteEvent(EventPad.EventType.Info, "Set status to initial request sent", true, 0);
				m_TCPCommunicationStatus = TCPCommunicationStatus.InitialRequestSent;
				Thread.Sleep(50);
				return true;
			}
			catch
			{
				m_EP.WriteEvent(EventPad.EventType.Error, "Data not sent (channel 0)", true, 2);
				m_EP.WriteEvent(EventPad.EventType.Info, "Set status to error", true, 0);
				m_TCPCommunicationStatus = TCPCommunicationStatus.Error;
				Thread.Sleep(500);
				return false;
			}
		}
		/// <summary>
		/// Uses the same framing as SendDataToChannel0 but writes to the client accepted in
		/// WaitDataFromChannels, so it needs a prior device request. The accepted client is closed
		/// on both success and failure, so each accepted connection carries exactly one reply.
		/// </summary>
		public bool SendDataToChannel1(byte[] Data)
		{
			int l_iLength = Data.Length;
			byte l_cLengthByte0 = (byte)((l_iLength / 16777216));
			byte l_cLengthByte1 = (byte)((l_iLength / 65536) % 256);
			byte l_cLengthByte2 = (byte)((l_iLength / 256) % 256);
			byte l_cLengthByte3 = (byte)(l_iLength % 256);
			ByteArray l_BA = new ByteArray();
			l_BA.Add(l_cLengthByte0);
			l_BA.Add(l_cLengthByte1);
			l_BA.Add(l_cLengthByte2);
			l_BA.Add(l_cLengthByte3);
			l_BA.Add(Data);

			NetworkStream Stream = m_Channel1.GetStream();
			try
			{
				Stream.WriteTimeout = 1000;
				Stream.Write(l_BA.Value, 0, l_BA.Length);
				Stream.Flush();
				m_EP.WriteEvent(EventPad.EventType.Info, "Data sent (channel 1)", true, 1);
				m_EP.WriteEvent(EventPad.EventType.Info, l_BA.Text, false, 1);
				m_EP.WriteEvent(EventPad.EventType.Info, "Set status to device response sent", true, 0);
				m_TCPCommunicationStatus = TCPCommunicationStatus.DeviceResponseSent;
				Thread.Sleep(50);
				m_Channel1.Close();
				m_EP.WriteEvent(EventPad.EventType.Info, "Channel 1 closed", true, 0);
				return true;
			}
			catch
			{
				m_EP.WriteEvent(EventPad.EventType.Error, "Data not sent (channel 1)", true, 2);
				m_EP.WriteEvent(EventPad.EventType.Info, "Set status to error", true, 0);
				m_TCPCommunicationStatus = TCPCommunicationStatus.Error;
				m_Channel1.Close();
				m_EP.WriteEvent(EventPad.EventType.Info, "Channel 1 closed", true, 0);
				Thread.Sleep(500);
				return false;
			}
		}
		/// <summary>
		/// Polls for up to one second (10,000,000 ticks of 100 ns), checked only between passes, so
		/// a read that has already started can run longer. Each pass returns the first complete
		/// payload with its prefix removed, and the method returns null if the second passes
		/// without one.
		/// </summary>
		public byte[] WaitDataFromChannels()
		{
			long l_TimeStart = DateTime.Now.Ticks;
			m_EP.WriteEvent(EventPad.EventType.Info, "Wait data from channels", true, 0);
			while ((DateTime.Now.Ticks - l_TimeStart) < 10000000)
			{
				//check if data is available on channel1
				m_EP.WriteEvent(EventPad.EventType.Info, "Listening channel 1", true, 0);
				// A pending connection is checked first, so a device request on channel 1 is
				// handled before a final response waiting on channel 0.
				if (m_Listener1.Pending())
				{
					m_Channel1 = m_Listener1.AcceptTcpClient();
					m_EP.WriteEvent(EventPad.EventType.Info, "Connection accepted (channel 1)", true, 1);
					// When this read yields null, the loop keeps polling, and a later accept
					// overwrites m_Channel1.
					byte[] l_Return1 = WaitDataFromChannel1();
					if (l_Return1 != null)
					{
						m_EP.WriteEvent(EventPad.EventType.Info, "Set status to device request received", true, 0);
						m_TCPCommunicationStatus = TCPCommunicationStatus.DeviceRequestReceived;
						return l_Return1;
					}
				}
				else
				{
					byte[] l_Return0 = WaitDataFromChannel0();
					if (l_Return0 != null)
					{
						m_EP.WriteEvent(EventPad.EventType.Info, "Set status to final response recieved", true, 0);
						m_TCPCommunicationStatus = TCPCommunicationStatus.FinalResponseRecieved;
						return l_Return0;
					}
					else
					{
						m_EP.WriteEvent(EventPad.EventType.Info, "No data received (channel 0)", true, 1);
					}
				}
				
				m_EP.WriteEvent(EventPad.EventType.Info, "System.Threading.Thread.Sleep(50)", true, 0);
				Thread.Sleep(50);
			}
			return null;
		}
		/// <summary>
		/// Reads channel 0 in chunks of up to 4096 bytes until a full frame is buffered. The idle
		/// counter starts at 1, so if no data is there on the first check the method returns null
		/// at once, without sleeping. Once bytes arrive the counter resets to 100, which allows 100
		/// idle polls 50 ms apart (about 5 s) before it gives up.
		/// </summary>
		private byte[] WaitDataFromChannel0()
		{
			byte[] l_ReceivedData = new byte[4096];
			ByteArray l_BA = new ByteArray();

			if (m_Channel0.Connected == false)
			{
				m_EP.WriteEvent(EventPad.EventType.Warning, "Channel 0 not connected", true, 2);
				return null;
			}

			NetworkStream stream = m_Channel0.GetStream();
			int l_iBytesRead = 0;
			int l_iTimeOut = 1;
			while (true)
			{
				//data available for read
				if (stream.DataAvailable)
				{
					m_EP.WriteEvent(EventPad.EventType.Info, "Read data from channel 0", true, 0);
					l_iBytesRead = stream.Read(l_ReceivedData, 0, l_ReceivedData.Length);
					m_EP.WriteEvent(EventPad.EventType.Info, "Byte read (channel 0) = " + l_iBytesRead.ToString(), true, 0);
					if (l_iBytesRead > 0)
					{
						m_EP.WriteEvent(EventPad.EventType.Info, "Data received (channel 0)", true, 1);
						l_BA.Add(ByteArray.GetSubArray(l_ReceivedData, 0, l_iBytesRead));
						l_iTimeOut = 100;
					}
				}
				else
				{
					m_EP.WriteEvent(EventPad.EventType.Info, "Byte read = 0", true, 0);
					// A frame is complete once the bytes after the prefix reach the declared
					// length. For example, the prefix 0x00 0x00 0x00 0x0A declares 10, so 14
					// buffered bytes complete the frame, and everything after the prefix is
					// returned.
					if (l_BA.Length > 4)
					{
						//transform first bytes to int
						byte l_b0 = l_BA.Value[0];
						byte l_b1 = l_BA.Value[1];
						byte l_b2 = l_BA.Value[2];
						byte l_b3 = l_BA.Value[3];
						int l_iLength = l_b3 + 256 * l_b2 + 65536 * l_b1 + 16777216 * l_b0;
						if ((l_BA.Length - 4) >= l_iLength)
						{
							m_EP.WriteEvent(EventPad.EventType.Info, l_BA.Text, false, 1);
							return ByteArray.GetSubArray(l_BA.Value, 4, l_BA.Length - 4);
						}
					}

					m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication l_TimeOut = " + l_iTimeOut.ToString(), true, 1);
					if (--l_iTimeOut == 0)
					{
						m_EP.WriteEvent(EventPad.EventType.Info, "WaitDataFromChannel0 timed out", true, 1);
						return null;
					}
				}
				m_EP.WriteEvent(EventPad.EventType.Info, "System.Threading.Thread.Sleep(50)", true, 0);
				Thread.Sleep(50);
			}	
		}	
		/// <summary>
		/// Reads the same way as WaitDataFromChannel0, except that the idle counter starts at 100,
		/// so the newly accepted client has about 5 s to start sending.
		/// </summary>
		private byte[] WaitDataFromChannel1()
		{
			byte[] l_ReceivedData = new byte[4096];
			ByteArray l_BA = new ByteArray();

			if (m_Channel1.Connected == false)
			{
				m_EP.WriteEvent(EventPad.EventType.Warning, "Channel 1 not connected", true, 2);
				return null;
			}
			
			m_EP.WriteEvent(EventPad.EventType.Info, "Wait data from channel 1", true, 0);
			NetworkStream l_Stream = m_Channel1.GetStream();
			int l_iBytesRead = 0;
			int l_iTimeOut = 100;
			while (true)
			{
				//data available for read
				if (l_Stream.DataAvailable)
				{
					m_EP.WriteEvent(EventPad.EventType.Info, "Read data from channel 1", true, 0);
					l_iBytesRead = l_Stream.Read(l_ReceivedData, 0, l_ReceivedData.Length);
					m_EP.WriteEvent(EventPad.EventType.Info, "Byte read (channel 1) = " + l_iBytesRead.ToString(), true, 0);
					if (l_iBytesRead > 0)
					{
						m_EP.WriteEvent(EventPad.EventType.Info, "Data received (channel 1)", true, 1);
						l_BA.Add(ByteArray.GetSubArray(l_ReceivedData, 0, l_iBytesRead));
						l_iTimeOut = 100;
					}
				}
				else
				{
					m_EP.WriteEvent(EventPad.EventType.Info, "Byte read = 0", true, 0);
					if (l_BA.Length > 4)
					{
						//transform first bytes to int
						byte l_b0 = l_BA.Value[0];
						byte l_b1 = l_BA.Value[1];
						byte l_b2 = l_BA.Value[2];
						byte l_b3 = l_BA.Value[3];
						int l_iLength = l_b3 + 256 * l_b2 + 65536 * l_b1 + 16777216 * l_b0;
						if ((l_BA.Length - 4) >= l_iLength)
						{
							m_EP.WriteEvent(EventPad.EventType.Info, l_BA.Text, false, 1);
							return ByteArray.GetSubArray(l_BA.Value, 4, l_BA.Length - 4);
						}
					}

					m_EP.WriteEvent(EventPad.EventType.Info, "TCPCommunication l_TimeOut = " + l_iTimeOut.ToString(), true, 1);
					if (--l_iTimeOut <= 0)
					{
						m_EP.WriteEvent(EventPad.EventType.Info, "WaitDataFromChannel1 timed out", true, 1);
						return null;
					}
				}
				m_EP.WriteEvent(EventPad.EventType.Info, "System.Threading.Thread.Sleep(50)", true, 0);
				Thread.Sleep(50);
			}	
		}
		/// <summary>
		/// Closes channel 0 and stops the listener; the status is not reset, and m_Channel1 is
		/// closed only by SendDataToChannel1.
		/// </summary>
		public void CloseChannels()
		{
			m_EP.WriteEvent(EventPad.EventType.Info, "Closing communication channel", true, 0);
			m_Channel0.Close();
			try
			{
				m_Listener1.Stop();
			}
			catch
			{
			}
		}
	}
}
