using System;
using System.Net.Sockets;
using System.Net.NetworkInformation;

namespace RALSALIA.OPI
{
    /// <summary>
    /// The flow manager handles the OPI flow between the ECR and POI, so the ECR application doesn't
    /// have worry about low level socket protocols, timeouts and retransmissions.<br/>
    /// It also logs all events needed for debugging purposes.
    /// </summary>
    public partial class FlowManager
    {
        private string m_IPAddress;
        private int m_IPPort0a;
        private int m_IPPort1a;
        private int m_IPPort0b;
        private int m_IPPort1b;
        /// <summary>
        /// These initial values are the defaults before InitializeFlowManager runs. Only the main
        /// timeout and the password are overwritten there.
        /// </summary>
        private int m_TimeOut = 60;
        /// <summary>
        /// These per-request timeouts are never set by any constructor. They keep these initial
        /// values unless changed elsewhere in the class.
        /// </summary>
        private int m_TimeOutInitialDeviceRequest = 10;
        private int m_TimeOutGetStatus = 3;
        private int m_TimeOutGetMenu = 3;
        /// <summary>
        /// This is the same default password that InitializeFlowManager applies when an empty
        /// string is passed.
        /// </summary>
        private string m_MerchantPassword = "99999";
        private EventPad m_EP;
        /// <summary>
        /// This field is static, so every FlowManager in the process shares one request counter.
        /// Creating a second instance resets the counter for all of them.
        /// </summary>
        private static int m_RequestID;

        #region Public events
        /// <summary>CashierDisplay event.</summary>
        public event FlowManagerEventHandler CashierDisplay;
        /// <summary>Printer event.</summary>
        public event FlowManagerEventHandler Printer;
        /// <summary>JournalPrinter event.</summary>
        public event FlowManagerEventHandler JournalPrinter;
        /// <summary>EJournal event.</summary>
        public event FlowManagerEventHandler EJournal;
        /// <summary>DeliveryBox event.</summary>
        public event FlowManagerEventHandler DeliveryBox;
        /// <summary>Unknown event.</summary>
        public event FlowManagerEventHandler Unknown;
        #endregion

        #region Event-invoking methods
        /// <summary>CashierDisplay</summary>
        /// <param name="e">FlowManagerEventArgs</param>
        protected virtual void OnCashierDisplay(FlowManagerEventArgs e)
        {
            // Each event is invoked only when it has subscribers. With no handler attached,
            // raising it does nothing instead of throwing.
            if (CashierDisplay != null)
            {
                // Handlers run on the thread that raises the event, with this FlowManager as the
                // sender.
                CashierDisplay(this, e);
            }
        }
        /// <summary>Printer</summary>
        /// <param name="e">FlowManagerEventArgs</param>
        protected virtual void OnPrinter(FlowManagerEventArgs e)
        {
            if (Printer != null)
            {
                Printer(this, e);
            }
        }
        /// <summary>JournalPrinter</summary>
        /// <param name="e">FlowManagerEventArgs</param>
        protected virtual void OnJournalPrinter(FlowManagerEventArgs e)
        {
            if (JournalPrinter != null)
            {
                JournalPrinter(this, e);
            }
        }
        /// <summary>EJournal</summary>
        /// <param name="e">FlowManagerEventArgs</param>
        protected virtual void OnEJournal(FlowManagerEventArgs e)
        {
            if (EJournal != null)
            {
                EJournal(this, e);
            }
        }
        /// <summary>DeliveryBox</summary>
        /// <param name="e">FlowManagerEventArgs</param>
        protected virtual void OnDeliveryBox(FlowManagerEventArgs e)
        {
            if (DeliveryBox != null)
            {
                DeliveryBox(this, e);
            }
        }
        /// <summary>Unknown</summary>
        /// <param name="e">FlowManagerEventArgs</param>
        protected virtual void OnUnknown(FlowManagerEventArgs e)
        {
            // The Unknown event works the same way as the others: it does nothing when there is no
            // subscriber.
            if (Unknown != null)
            {
                Unknown(this, e);
            }
        }
        #endregion

        #region Public constructors
        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0">The IP port (0 - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1">The IP port (1 - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        public FlowManager(string TerminalIPAddress, int IPPort0, int IPPort1, int Timeout, string LogFileName)
        {
            // The constructors that take two ports pass them twice, so the "a" and "b" port pairs
            // are the same. The four-port constructors are the only way to give them different
            // values.
            InitializeFlowManager(TerminalIPAddress, IPPort0, IPPort1, IPPort0, IPPort1, Timeout, 0, LogFileName, 1, 2, "99999");
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0">The IP port (0 - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1">The IP port (1 - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="MerchantPassword">The merchant system management password. If none is specified then the default 99999 is used.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0, int IPPort1, int Timeout, string LogFileName, string MerchantPassword)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0, IPPort1, IPPort0, IPPort1, Timeout, 0, LogFileName, 1, 2, MerchantPassword);
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0">The IP port (0 - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1">The IP port (1 - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="InitialRequestID">The initial (next in row) request ID.</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        public FlowManager(string TerminalIPAddress, int IPPort0, int IPPort1, int Timeout, int InitialRequestID, string LogFileName)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0, IPPort1, IPPort0, IPPort1, Timeout, InitialRequestID, LogFileName, 1, 2, "99999");
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0">The IP port (0 - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1">The IP port (1 - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="InitialRequestID">The initial (next in row) request ID.</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="MerchantPassword">The merchant system management password. If none is specified then the default 99999 is used.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0, int IPPort1, int Timeout, int InitialRequestID, string LogFileName, string MerchantPassword)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0, IPPort1, IPPort0, IPPort1, Timeout, InitialRequestID, LogFileName, 1, 2, MerchantPassword);
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0">The IP port (0 - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1">The IP port (1 - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="LogLevel">Valid values 0 to 2. 0: Logs only Info, Error & Exception events. 1: Logs Info, Error, Exception, In & Out events. 2: Logs Info, Error, Exception, In, Out, Transaction & Debug events.</param>
        /// <param name="LogSplitSize">The size of the log files before rolling it over to a new file. Minimum value 0 (not split), maximum value 10. Value is multiplied by 2MB.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0, int IPPort1, int Timeout, string LogFileName, int LogLevel, int LogSplitSize)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0, IPPort1, IPPort0, IPPort1, Timeout, 0, LogFileName, LogLevel, LogSplitSize, "99999");
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0">The IP port (0 - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1">The IP port (1 - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="LogLevel">Valid values 0 to 2. 0: Logs only Info, Error & Exception events. 1: Logs Info, Error, Exception, In & Out events. 2: Logs Info, Error, Exception, In, Out, Transaction & Debug events.</param>
        /// <param name="LogSplitSize">The size of the log files before rolling it over to a new file. Minimum value 0 (not split), maximum value 10. Value is multiplied by 2MB.</param>
        /// <param name="MerchantPassword">The merchant system management password. If none is specified then the default 99999 is used.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0, int IPPort1, int Timeout, string LogFileName, int LogLevel, int LogSplitSize, string MerchantPassword)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0, IPPort1, IPPort0, IPPort1, Timeout, 0, LogFileName, LogLevel, LogSplitSize, MerchantPassword);
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0">The IP port (0 - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1">The IP port (1 - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="InitialRequestID">The initial (next in row) request ID.</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="LogLevel">Valid values 0 to 2. 0: Logs only Info, Error & Exception events. 1: Logs Info, Error, Exception, In & Out events. 2: Logs Info, Error, Exception, In, Out, Transaction & Debug events.</param>
        /// <param name="LogSplitSize">The size of the log files before rolling it over to a new file. Minimum value 0 (not split), maximum value 10. Value is multiplied by 2MB.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0, int IPPort1, int Timeout, int InitialRequestID, string LogFileName, int LogLevel, int LogSplitSize)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0, IPPort1, IPPort0, IPPort1, Timeout, InitialRequestID, LogFileName, LogLevel, LogSplitSize, "99999");
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0">The IP port (0 - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1">The IP port (1 - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="InitialRequestID">The initial (next in row) request ID.</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="LogLevel">Valid values 0 to 2. 0: Logs only Info, Error & Exception events. 1: Logs Info, Error, Exception, In & Out events. 2: Logs Info, Error, Exception, In, Out, Transaction & Debug events.</param>
        /// <param name="LogSplitSize">The size of the log files before rolling it over to a new file. Minimum value 0 (not split), maximum value 10. Value is multiplied by 2MB.</param>
        /// <param name="MerchantPassword">The merchant system management password. If none is specified then the default 99999 is used.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0, int IPPort1, int Timeout, int InitialRequestID, string LogFileName, int LogLevel, int LogSplitSize, string MerchantPassword)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0, IPPort1, IPPort0, IPPort1, Timeout, InitialRequestID, LogFileName, LogLevel, LogSplitSize, MerchantPassword);
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0a">The IP port (0a - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1a">The IP port (1a - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0b">The IP port (0b - e.g. "1005") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1b">The IP port (1b - e.g. "1006") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        public FlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, string LogFileName)
        {
            // With four ports, each pair is stored separately as 0a/1a and 0b/1b. Nothing else is
            // checked or changed.
            InitializeFlowManager(TerminalIPAddress, IPPort0a, IPPort1a, IPPort0b, IPPort1b, Timeout, 0, LogFileName, 1, 2, "99999");
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0a">The IP port (0a - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1a">The IP port (1a - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0b">The IP port (0b - e.g. "1005") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1b">The IP port (1b - e.g. "1006") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="MerchantPassword">The merchant system management password. If none is specified then the default 99999 is used.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, string LogFileName, string MerchantPassword)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0a, IPPort1a, IPPort0b, IPPort1b, Timeout, 0, LogFileName, 1, 2, MerchantPassword);
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0a">The IP port (0a - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1a">The IP port (1a - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0b">The IP port (0b - e.g. "1005") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1b">The IP port (1b - e.g. "1006") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="InitialRequestID">The initial (next in row) request ID.</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        public FlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, int InitialRequestID, string LogFileName)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0a, IPPort1a, IPPort0b, IPPort1b, Timeout, InitialRequestID, LogFileName, 1, 2, "99999");
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0a">The IP port (0a - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1a">The IP port (1a - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0b">The IP port (0b - e.g. "1005") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1b">The IP port (1b - e.g. "1006") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="InitialRequestID">The initial (next in row) request ID.</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="MerchantPassword">The merchant system management password. If none is specified then the default 99999 is used.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, int InitialRequestID, string LogFileName, string MerchantPassword)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0a, IPPort1a, IPPort0b, IPPort1b, Timeout, InitialRequestID, LogFileName, 1, 2, MerchantPassword);
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0a">The IP port (0a - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1a">The IP port (1a - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0b">The IP port (0b - e.g. "1005") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1b">The IP port (1b - e.g. "1006") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="LogLevel">Valid values 0 to 2. 0: Logs only Info, Error & Exception events. 1: Logs Info, Error, Exception, In & Out events. 2: Logs Info, Error, Exception, In, Out, Transaction & Debug events.</param>
        /// <param name="LogSplitSize">The size of the log files before rolling it over to a new file. Minimum value 0 (not split), maximum value 10. Value is multiplied by 2MB.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, string LogFileName, int LogLevel, int LogSplitSize)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0a, IPPort1a, IPPort0b, IPPort1b, Timeout, 0, LogFileName, LogLevel, LogSplitSize, "99999");
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0a">The IP port (0a - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1a">The IP port (1a - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0b">The IP port (0b - e.g. "1005") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1b">The IP port (1b - e.g. "1006") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="LogLevel">Valid values 0 to 2. 0: Logs only Info, Error & Exception events. 1: Logs Info, Error, Exception, In & Out events. 2: Logs Info, Error, Exception, In, Out, Transaction & Debug events.</param>
        /// <param name="LogSplitSize">The size of the log files before rolling it over to a new file. Minimum value 0 (not split), maximum value 10. Value is multiplied by 2MB.</param>
        /// <param name="MerchantPassword">The merchant system management password. If none is specified then the default 99999 is used.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, string LogFileName, int LogLevel, int LogSplitSize, string MerchantPassword)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0a, IPPort1a, IPPort0b, IPPort1b, Timeout, 0, LogFileName, LogLevel, LogSplitSize, MerchantPassword);
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0a">The IP port (0a - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1a">The IP port (1a - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0b">The IP port (0b - e.g. "1005") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1b">The IP port (1b - e.g. "1006") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="InitialRequestID">The initial (next in row) request ID.</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="LogLevel">Valid values 0 to 2. 0: Logs only Info, Error & Exception events. 1: Logs Info, Error, Exception, In & Out events. 2: Logs Info, Error, Exception, In, Out, Transaction & Debug events.</param>
        /// <param name="LogSplitSize">The size of the log files before rolling it over to a new file. Minimum value 0 (not split), maximum value 10. Value is multiplied by 2MB.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, int InitialRequestID, string LogFileName, int LogLevel, int LogSplitSize)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0a, IPPort1a, IPPort0b, IPPort1b, Timeout, InitialRequestID, LogFileName, LogLevel, LogSplitSize, "99999");
        }

        /// <summary>Creates a flow manager object.</summary>
        /// <param name="TerminalIPAddress">The IP address (e.g. "192.0.0.10") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0a">The IP port (0a - e.g. "1003") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1a">The IP port (1a - e.g. "1004") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort0b">The IP port (0b - e.g. "1005") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="IPPort1b">The IP port (1b - e.g. "1006") of the Terminal (this will be used by the sockets connection).</param>
        /// <param name="Timeout">The timeout (in seconds) between the ECR and the Terminal. Minimum 60 seconds (if less, it will default to 60 seconds).</param>
        /// <param name="InitialRequestID">The initial (next in row) request ID.</param>
        /// <param name="LogFileName">The fully qualified filename for event log, including directory, filename and extension (e.g. "c:\\temp\\flow.log").</param>
        /// <param name="LogLevel">Valid values 0 to 2. 0: Logs only Info, Error & Exception events. 1: Logs Info, Error, Exception, In & Out events. 2: Logs Info, Error, Exception, In, Out, Transaction & Debug events.</param>
        /// <param name="LogSplitSize">The size of the log files before rolling it over to a new file. Minimum value 0 (not split), maximum value 10. Value is multiplied by 2MB.</param>
        /// <param name="MerchantPassword">The merchant system management password. If none is specified then the default 99999 is used.</param>
        public FlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, int InitialRequestID, string LogFileName, int LogLevel, int LogSplitSize, string MerchantPassword)
        {
            InitializeFlowManager(TerminalIPAddress, IPPort0a, IPPort1a, IPPort0b, IPPort1b, Timeout, InitialRequestID, LogFileName, LogLevel, LogSplitSize, MerchantPassword);
        }
        #endregion

        /// <summary>
        /// All constructors come through here, so any clamping or defaulting added later applies to
        /// every overload. The order is: store the ports and timeout, set the request counter,
        /// clamp the log settings, choose the password, then open the log and record the result.
        /// </summary>
        private void InitializeFlowManager(string TerminalIPAddress, int IPPort0a, int IPPort1a, int IPPort0b, int IPPort1b, int Timeout, int InitialRequestID, string LogFileName, int LogLevel, int LogSplitSize, string MerchantPassword)
        {
            // The address is stored as given, with no check. A bad address shows up only when the
            // terminal is pinged or connected.
            m_IPAddress = TerminalIPAddress;
            m_IPPort0a = IPPort0a;
            m_IPPort1a = IPPort1a;
            m_IPPort0b = IPPort0b;
            m_IPPort1b = IPPort1b;
            // Timeouts below 60 seconds are raised to 60, so m_TimeOut is never less than 60. For
            // example, 30 becomes 60, and 90 stays 90.
            if (Timeout >= 60)
            {
                m_TimeOut = Timeout;
            }
            else
            {
                m_TimeOut = 60;
            }
            // The stored value is one below the requested start, so the next ID handed out equals
            // InitialRequestID. For example, an InitialRequestID of 5 stores 4.
            if (InitialRequestID > 0)
            {
                // The stored value is the last ID used, not the next one. Any code that reads
                // m_RequestID must add one before using it, as the log line below does.
                m_RequestID = InitialRequestID - 1;
            }
            else
            {
                // Zero or a negative value restarts the count. The next request ID is then 1.
                m_RequestID = 0;
            }
            // LogLevel is clamped to the range 0 to 2 before it reaches EventPad. For example, -1
            // becomes 0 and 7 becomes 2. The clamped value is the one that gets logged.
            if (LogLevel < 0)
            {
                LogLevel = 0;
            }
            else if (LogLevel > 2)
            {
                LogLevel = 2;
            }
            // LogSplitSize is clamped to the range 0 to 10. The parameter docs say the value is
            // multiplied by 2MB, so the largest file before rollover is 20MB, and 0 means the log
            // is not split.
            if (LogSplitSize < 0)
            {
                LogSplitSize = 0;
            }
            else if (LogSplitSize > 10)
            {
                LogSplitSize = 10;
            }
            // Only an empty string gets the default password. A null argument does not equal ""
            // and is stored as null.
            if (MerchantPassword == "")
            {
                m_MerchantPassword = "99999";
            }
            else
            {
                m_MerchantPassword = MerchantPassword;
            }
            // The logger has to be created after the clamping above, because it receives the
            // clamped LogLevel and LogSplitSize. Every later WriteEvent call in this class relies
            // on m_EP being set here.
            m_EP = new EventPad(LogFileName, true, "yyyy.MM.dd HH:mm:ss", LogLevel, LogSplitSize);
            // These banner and settings lines are written at level 2 with the same flags. They
            // record the values that were actually applied, not the raw arguments.
            m_EP.WriteEvent(EventPad.EventType.Info, "------------------------------------", true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "----- Flow manager initialized -----", true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "------------------------------------", true, 2);
            // The version comes from the assembly that holds this class, which is the library, not
            // the calling application.
            m_EP.WriteEvent(EventPad.EventType.Info, "Version =             " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString(), true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "Terminal IP address = " + m_IPAddress, true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "IP port 0a =          " + m_IPPort0a.ToString(), true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "IP port 1a =          " + m_IPPort1a.ToString(), true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "IP port 0b =          " + m_IPPort0b.ToString(), true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "IP port 1b =          " + m_IPPort1b.ToString(), true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "Timeout =             " + m_TimeOut.ToString(), true, 2);
            // One is added so the log shows the next ID to be used, not the stored last ID.
            m_EP.WriteEvent(EventPad.EventType.Info, "Initial request ID =  " + (m_RequestID + 1).ToString(), true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "Log filename =        " + LogFileName, true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "Log level =           " + LogLevel.ToString(), true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "Log split size =      " + LogSplitSize.ToString(), true, 2);
            m_EP.WriteEvent(EventPad.EventType.Info, "------------------------------------", true, 2);
        }

        #region "Public methods"

        /// <summary>Pings the IP address for an existing Terminal. Returns true if successful, otherwise returns false.
        /// </summary>
        public bool PingTerminal()
        {
            // The overload without a timeout uses Ping.Send's own default wait.
            bool Result = false;
            Ping p = new Ping();
            try
            {
                PingReply r;
                // Ping.Send can throw, for example on a null or unresolvable address. The catch
                // below turns any such exception into false, so this method never throws.
                r = p.Send(m_IPAddress);
                // A reply other than Success, such as TimedOut or DestinationHostUnreachable, also
                // gives false. Only an echo reply counts as reachable.
                if (r.Status == IPStatus.Success)
                {
                    Result = true;
                }
                else
                {
                    Result = false;
                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>Pings the IP address for an existing Terminal. Returns true if successful, otherwise returns false.
        /// </summary>
        /// <param name="Timeout">A time value in milliseconds. If a response is not received within this time, false is returned.</param>
        public bool PingTerminal(int Timeout)
        {
            // This works like PingTerminal() but with a caller-chosen wait.
            bool Result = false;
            Ping p = new Ping();
            try
            {
                PingReply r;
                // Timeout is in milliseconds here, unlike the constructor timeout, which is in
                // seconds. A negative value makes Ping.Send throw, and the catch then returns
                // false.
                r = p.Send(m_IPAddress, Timeout);
                if (r.Status == IPStatus.Success)
                {
                    Result = true;
                }
                else
                {
                    Result = false;
                }
            }
            catch
            {
                Result = false;
            }
            return Result;
        }

        /// <summary>Starts the flow with external devices, e.g. printers. Returns CardServiceResponse.</summary>
        /// <param name="WorkstationID">The ID of the POS. E.g. "ECR0001". Must consist of exactly 7 decimals or characters (case sensitive).</param> 
        /// <param name="RequestType">Only valid value is Default.</param>
        /// <param name="LanguageCode">Printing language of the Terminal.</param> 
        /// <param name="ShiftNumber">Shift number. The ECR's current shift number. 0-999 (i.e. max 3 digits)</param>
        /// <param name="ClerkID">Clerk ID. The ID of the ECR operator that initiated the request. 0-999 (i.e. max 3 digits)</param> 
        /// <param name="PrinterStatus">Ticket printer status of the ECR.</param> 
        /// <param name="JournalPrinterStatus">Journal printer status of the ECR.</param> 
        /// <param name="EJournalStatus">Electronic journaling status of the ECR.</param> 
        /// <param name="Currency">Currency code of TotalAmount.</param> 
        /// <param name="TotalAmount">Must be zero.</param>
        public RALSALIA.OPI.Message.CardServiceResponse StartCardServiceFlow(string WorkstationID, Message.CardServiceRequestType RequestType, Message.LanguageCode LanguageCode, int ShiftNumber, int ClerkID, Message.PrinterStatus PrinterStatus, Message.JournalPrinterStatus JournalPrinterStatus, Message.EJournalStatus EJournalStatus, Message.Currency Currency, decimal TotalAmount)
        {
            // The amount is written with two decimals and no group separators, and any comma is
            // turned into a point, so the text does not depend on the current culture. For
            // example, 12.5 in a culture that uses a comma becomes "12,50" and then "12.50"; 0
            // becomes "0.00".
            return StartCardServiceFlow(WorkstationID, RequestType.ToString(), LanguageCode.ToString(), ShiftNumber.ToString(), ClerkID.ToString(), PrinterStatus.ToString(), JournalPrinterStatus.ToString(), EJournalStatus.ToString(), null, null, null, null, null, null, null, null, null, null, Currency.ToString(), TotalAmount.ToString("#########0.00").Replace(",", "."));
        }

        /// <summary>Starts the flow with external devices, e.g. printers. Returns CardServiceResponse.</summary>
        /// <param name="WorkstationID">The ID of the POS. E.g. "ECR0001". Must consist of exactly 7 decimals or characters (case sensitive).</param> 
        /// <param name="RequestType">Only valid value is Default.</param>
        /// <param name="LanguageCode">Printing language of the Terminal.</param> 
        /// <param name="ShiftNumber">Shift number. The ECR's current shift number. 0-999 (i.e. max 3 digits)</param>
        /// <param name="ClerkID">Clerk ID. The ID of the ECR operator that initiated the request. 0-999 (i.e. max 3 digits)</param> 
        /// <param name="PrinterStatus">Ticket printer status of the ECR.</param> 
        /// <param name="JournalPrinterStatus">Journal printer status of the ECR.</param> 
        /// <param name="EJournalStatus">Electronic journaling status of the ECR.</param>
        /// <param name="PrinterTicketHeader1">Ticket printer header print line.</param>
        /// <param name="PrinterTicketHeader2">Ticket printer header print line.</param>
        /// <param name="PrinterTicketHeader3">Ticket printer header print line.</param>
        /// <param name="PrinterTicketHeader4">Ticket printer header print line.</param>
        /// <param name="PrinterTicketHeader5">Ticket printer header print line.</param>
        /// <param name="PrinterTicketFooter1">Ticket printer footer print line.</param>
        /// <param name="PrinterTicketFooter2">Ticket printer footer print line.</param>
        /// <param name="PrinterTicketFooter3">Ticket printer footer print line.</param>
        /// <param name="PrinterTicketFooter4">Ticket printer footer print line.</param>
        /// <param name="PrinterTicketFooter5">Ticket printer footer print line.</param>
        /// <param name="Currency">Currency code of TotalAmount.</param> 
        /// <param name="TotalAmount">Must be zero.</param>
        public RALSALIA.OPI.Message.CardServiceResponse StartCardServiceFlow(string WorkstationID, Message.CardServiceRequestType RequestType, Message.LanguageCode LanguageCode, int ShiftNumber, int ClerkID, Message.PrinterStatus PrinterStatus, Message.JournalPrinterStatus JournalPrinterStatus, Message.EJournalStatus EJournalStatus, Message.Element.TextLine PrinterTicketHeader1, Message.Element.TextLine PrinterTicketHeader2, Message.Element.TextLine PrinterTicketHeader3, Message.Element.TextLine PrinterTicketHeader4, Message.Element.TextLine PrinterTicketHeader5, Message.Element.TextLine PrinterTicketFooter1, Message.Element.TextLine PrinterTicketFooter2, Message.Element.TextLine PrinterTicketFooter3, Message.Element.TextLine PrinterTicketFooter4, Message.Element.TextLine PrinterTicketFooter5, Message.Currency Currency, decimal TotalAmount)
        {
            // Each TextLine is read through XMLData, so every one of the ten header and footer
            // arguments has to be a non-null object here. To leave a line out, use the string
            // overload and pass null.
            return StartCardServiceFlow(WorkstationID, RequestType.ToString(), LanguageCode.ToString(), ShiftNumber.ToString(), ClerkID.ToString(), PrinterStatus.ToString(), JournalPrinterStatus.ToString(), EJournalStatus.ToString(), PrinterTicketHeader1.XMLData, PrinterTicketHeader2.XMLData, PrinterTicketHeader3.XMLData, PrinterTicketHeader4.XMLData, PrinterTicketHeader5.XMLData, PrinterTicketFooter1.XMLData, PrinterTicketFooter2.XMLData, PrinterTicketFooter3.XMLData, PrinterTicketFooter4.XMLData, PrinterTicketFooter5.XMLData, Currency.ToString(), TotalAmount.ToString("#########0.00").Replace(",", "."));
        }

        /// <summary>Starts the flow with external devices, e.g. printers. Returns CardServiceResponse.</summary>
        /// <param name="WorkstationID">The ID of the POS. E.g. "ECR0001". Must consist of exactly 7 decimals or characters (case sensitive).</param> 
        /// <param name="RequestType">Only valid value is Default.</param>
        /// <param name="LanguageCode">Printing language of the Terminal.</param> 
        /// <param name="ShiftNumber">Shift number. The ECR's current shift number. 0-999 (i.e. max 3 digits)</param>
        /// <param name="ClerkID">Clerk ID. The ID of the ECR operator that initiated the request. 0-999 (i.e. max 3 digits)</param> 
        /// <param name="PrinterStatus">Ticket printer status of the ECR.</param> 
        /// <param name="JournalPrinterStatus">Journal printer status of the ECR.</param> 
        /// <param name="EJournalStatus">Electronic journaling status of the ECR.</param>
        /// <param name="PrinterTicketHeader1">(Optional) Ticket printer header print line. Null means not specified.</param>
        /// <param name="PrinterTicketHeader2">(Optional) Ticket printer header print line. Null means not specified.</param>
        /// <param name="PrinterTicketHeader3">(Optional) Ticket printer header print line. Null means not specified.</param>
        /// <param name="PrinterTicketHeader4">(Optional) Ticket printer header print line. Null means not specified.</param>
        /// <param name="PrinterTicketHeader5">(Optional) Ticket printer header print line. Null means not specified.</param>
        /// <param name="PrinterTicketFooter1">(Optional) Ticket printer footer print line. Null means not specified.</param>
        /// <param name="PrinterTicketFooter2">(Optional) Ticket printer footer print line. Null means not specified.</param>
        /// <param name="PrinterTicketFooter3">(Optional) Ticket printer footer print line. Null means not specified.</param>
        /// <param name="PrinterTicketFooter4">(Optional) Ticket printer footer print line. Null means not specified.</param>
        /// <param name="PrinterTicketFooter5">(Optional) Ticket printer footer print line. Null means not specified.</param>
        /// <param name="Currency">Currency code of TotalAmount.</param> 
        /// <param name="TotalAmount">Must be zero.</param>
        public RALSALIA.OPI.Message.CardServiceResponse StartCardServiceFlow(string WorkstationID, Message.CardServiceRequestType RequestType, Message.LanguageCode LanguageCode, int ShiftNumber, int ClerkID, Message.PrinterStatus PrinterStatus, Message.JournalPrinterStatus JournalPrinterStatus, Message.EJournalStatus EJournalStatus, string PrinterTicketHeader1, string PrinterTicketHeader2, string PrinterTicketHeader3, string PrinterTicketHeader4, string PrinterTicketHeader5, string PrinterTicketFooter1, string PrinterTicketFooter2, string PrinterTicketFooter3, string PrinterTicketFooter4, string PrinterTicketFooter5, Message.Currency Currency, decimal TotalAmount)
        {
            // The header and footer strings are passed on unchanged, null included. Only the enum,
            // int and decimal arguments are turned into text here.
            return StartCardServiceFlow(WorkstationID, RequestType.ToString(), LanguageCode.ToString(), ShiftNumber.ToString(), ClerkID.ToString(), PrinterStatus.ToString(), JournalPrinterStatus.ToString(), EJournalStatus.ToString(), PrinterTicketHeader1, PrinterTicketHeader2, PrinterTicketHeader3, PrinterTicketHeader4, PrinterTicketHeader5, PrinterTicketFooter1, PrinterTicketFooter2, PrinterTicketFooter3, PrinterTicketFooter4, PrinterTicketFooter5, Currency.ToString(), TotalAmount.ToString("#########0.00").Replace(",", "."));
        }
        #endregion
    }
}
