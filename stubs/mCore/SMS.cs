// Stand-in for mCore: SMS through a GSM modem on a serial port, on a machine with no modem attached.
using System;
using System.Collections;
using System.Collections.Generic;

namespace mCore
{
    public enum FlowControl { Hardware }
    public enum BaudRate { BaudRate_115200 }
    public enum DataBits { Eight }
    public enum Parity { None }
    public enum StopBits { One }
    public enum Encoding { Unicode_16Bit }
    public enum MessageMemory { PhoneMemory }
    public enum MessageType { All }

    /// <summary>The licence details the program sets; kept, never checked here, and never making anything pass.</summary>
    public class License
    {
        public string Company { get; set; }
        public string LicenseType { get; set; }
        public string Key { get; set; }
    }

    /// <summary>A received SMS.</summary>
    public class Message
    {
        public string Phone { get; set; }
        public string Text { get; set; }
    }

    /// <summary>The messages on the modem.</summary>
    public class Inbox : IEnumerable<Message>
    {
        private readonly SMS mOwner;
        private readonly List<Message> mMessages = new List<Message>();

        internal Inbox(SMS aOwner)
        {
            mOwner = aOwner;
        }

        public int Count => mMessages.Count;

        /// <summary>Reads the messages from the modem; throws when no modem is connected.</summary>
        public void Refresh(MessageType aType)
        {
            mOwner.CheckConnected();
            mMessages.Clear();
        }

        public void Clear()
        {
            mOwner.CheckConnected();
            mMessages.Clear();
        }

        public IEnumerator<Message> GetEnumerator() => mMessages.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NewMessageReceivedEventArgs : EventArgs
    {
        public string Phone { get; set; }
        public string TextMessage { get; set; }
        public int ReferenceNumber { get; set; }
        public int SequenceNumber { get; set; }
        public int TotalParts { get; set; }
    }

    public delegate void NewMessageReceivedEventHandler(object sender, NewMessageReceivedEventArgs e);

    /// <summary>A GSM modem on a serial port. No modem answers on any port here, so Connect throws.</summary>
    public class SMS : IDisposable
    {
        private readonly License mLicense = new License();

        public event NewMessageReceivedEventHandler NewMessageReceived;

        public string Port { get; set; }
        public FlowControl FlowControl { get; set; }
        public BaudRate BaudRate { get; set; }
        public DataBits DataBits { get; set; }
        public Parity Parity { get; set; }
        public StopBits StopBits { get; set; }
        public Encoding Encoding { get; set; }
        public MessageMemory MessageMemory { get; set; }
        public string PIN { get; set; }
        public int DelayAfterPIN { get; set; }
        public bool DisableCheckPIN { get; set; }
        public bool NewMessageIndication { get; set; }
        public bool AutoDeleteNewMessage { get; set; }

        public bool IsConnected { get; private set; }

        /// <summary>Modem model, network and signal: empty while not connected.</summary>
        public string Model => string.Empty;
        public string Network => string.Empty;
        public int SignalStrength => 0;

        public License License() => mLicense;

        public void Connect()
        {
            throw new InvalidOperationException("No GSM modem answers on " + (string.IsNullOrEmpty(Port) ? "(no port)" : Port) + ".");
        }

        public void Disconnect()
        {
            IsConnected = false;
        }

        public Inbox Inbox() => new Inbox(this);

        public void SendSMS(string aNumbers, string aText)
        {
            CheckConnected();
        }

        public void Dispose()
        {
            Disconnect();
        }

        internal void CheckConnected()
        {
            if (!IsConnected) throw new InvalidOperationException("The GSM modem is not connected.");
        }
    }
}
