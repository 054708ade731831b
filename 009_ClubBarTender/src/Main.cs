/*
 * Holds the state of a Windows Forms point-of-sale form, `Main`, which derives from `BaseForm` and
 * implements `IServiceListener`. It declares the form's business objects, serial ports, smart-card
 * and fingerprint devices, UDP sockets, a static SignalR hub connection, designer controls and
 * imports of user32 window functions. Because the class is `partial`, its other declarations
 * compile into this same type and share these fields. Fields without a modifier are private;
 * `internal` ones are visible across the assembly, and `public` ones everywhere.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing.Printing;
using System.IO;
using System.Management;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Forms;
using CTEPDotNetLib;
using Microsoft.AspNet.SignalR.Client;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using static System.Net.Mime.MediaTypeNames;
using Club_BarTender_Wpf.Models;

namespace ClubBarTender
{
    public partial class Main : BaseForm, IServiceListener
    {
        /// <summary>
        /// Current and print-time business objects. They are reference fields, so each starts as
        /// null until assigned.
        /// </summary>
        internal Drabezo.TorveNo.BusinessLayer.Member mMember;
        Drabezo.TorveNo.BusinessLayer.Member mPrintMember;
        List<PrintLine> mPrintLines;
        internal Drabezo.TorveNo.BusinessLayer.PosPoint mPosPoint;
        /// <summary>
        /// Two independent `SerialPort` objects are kept. An open `SerialPort` holds an
        /// operating-system handle, so each must be closed or disposed on its own.
        /// </summary>
        private System.IO.Ports.SerialPort _mComPort;
        private System.IO.Ports.SerialPort _mComPortDrawer;
        private string mBarStandbyText;
        private FreeForm mFree;
        /// <summary>
        /// Win32 extended window style bits: `WS_EX_TRANSPARENT` is 0x20 and `WS_EX_NOPARENTNOTIFY`
        /// is 0x4. They combine with bitwise OR, for example 32 | 4 = 36. `SetWindowLong` below
        /// takes an `int`, so these `long` values need a cast before they are passed to it.
        /// </summary>
        public const long WS_EX_TRANSPARENT = 32L;
        public const long WS_EX_NOPARENTNOTIFY = 4L;
        /// <summary>
        /// `SetWindowPos` flags for its `wFlags` argument: 0x40 shows the window and 0x80 hides it.
        /// </summary>
        public const int SWP_SHOWWINDOW = 64; // &H40
        public const int SWP_HIDEWINDOW = 128; // &H80
        /// <summary>
        /// Stored as an `int` to match the `int hwnd` parameters of the user32 imports below.
        /// </summary>
        int hwnd1;
        Drabezo.TorveNo.BusinessLayer.PayMethod mPayMethod;
        /// <summary>
        /// A Windows Forms timer raises `Tick` on the UI thread, so its handler can touch controls
        /// without `Invoke`.
        /// </summary>
        private System.Windows.Forms.Timer _mImageTimer;
        int mLastMemberIdUsed;
        string mLastMemberNameUsed;
        PrintTableTicket mPrintTableTicket;
        string mPrintTableTicketPrinter;

        /// <summary>
        /// Two parallel card slots. Each `CardNative` pairs with the reader name string of the same
        /// number.
        /// </summary>
        Drabezo.Utilities.SmartCard.CardNative mSmartCard1;
        Drabezo.Utilities.SmartCard.CardNative mSmartCard2;
        internal string mSmartCardReader1;
        internal string mSmartCardReader2;
        internal bool mPrintEnabled;
        internal DateTime mLastActionTimeStamp;
        /// <summary>
        /// `decimal` keeps cash amounts exact in base ten: 0.10 + 0.20 is exactly 0.30, which a
        /// `double` does not give.
        /// </summary>
        decimal mReceivedAmount;
        private SecuGen.FDxSDKPro.Windows.SGFingerPrintManager mSecugenFingerPrintManager;
        internal SecuGen.FDxSDKPro.Windows.SGFPMDeviceList[] mSecugenDeviceList;


        /// <summary>
        /// Pixel dimensions kept as plain ints; both start at 0 until assigned.
        /// </summary>
        private int m_ImageWidth;
        private int m_ImageHeight;

        /// <summary>
        /// Windows Forms wrapper around an ActiveX control. ActiveX controls need the form's thread
        /// to be a single-threaded apartment (STA).
        /// </summary>
        private AxGrFingerXLib.AxGrFingerXCtrl _AxGrFingerXCtrl1;
        internal Drabezo.TorveNo.BusinessLayer.FingerPrintManager mFingerPrints;

        /// <summary>
        /// Starts as `false`, like every `bool` field.
        /// </summary>
        bool mFingerOnDevice;
        BanksysMessageForm mMessageFormBanksys;
        string mBarcodeOngoing;
        internal bool mBalanceChecked;
        public Drabezo.TorveNo.Logon.ClubLogon lForm;
        /// <summary>
        /// `FileSystemWatcher` raises its events on thread-pool threads unless
        /// `SynchronizingObject` is set. Handlers that update controls must therefore marshal back
        /// to the UI thread.
        /// </summary>
        private System.IO.FileSystemWatcher _mWatchfolder;

        public Drabezo.TorveNo.BusinessLayer.Coupon mCoupon;
        /// <summary>
        /// Starts at 0 until assigned.
        /// </summary>
        private int mMiFareHandle;
        string lLastScanned;
        Drabezo.TorveNo.BusinessLayer.PosItem mQRPosItem;
        /// <summary>
        /// `UdpClient.Receive` blocks until a datagram arrives and overwrites the `IPEndPoint`
        /// passed by `ref` with the sender's address. Run on the UI thread, that blocking call
        /// would freeze the form, which is what a separate `Thread` field allows it to avoid. All
        /// three fields are public.
        /// </summary>
        public UdpClient receivingUdpClient;
        public IPEndPoint RemoteIpEndPoint;
        public Thread ThreadReceive;
        private BuildStringType _BS;

        /// <summary>
        /// A second `UdpClient`, separate from `receivingUdpClient`, with a byte buffer beside it.
        /// Each client owns its own socket.
        /// </summary>
        byte[] bytCommand;
        UdpClient udpClient;
        /// <summary>
        /// A `DateTime` field starts at `DateTime.MinValue`. An elapsed-time check against it
        /// before the first assignment therefore sees a very large span.
        /// </summary>
        DateTime mLastbtnChangeQuantity_Click;
        /// <summary>
        /// Public card-payment results. The strings start as null and the amount as 0 until set.
        /// </summary>
        public string mBanksysCard;
        public string mBanksysBrand;
        public decimal mBanksysAmount;
        public string mTicketBanksys;
        public string mBanksysError;
        /// <summary>
        /// Static, so one hub connection and one proxy are shared by every `Main` instance. With
        /// the ASP.NET SignalR client, proxies from `CreateHubProxy` must be created before `Start`
        /// is called on the connection.
        /// </summary>
        public static HubConnection hubConnection;
        public static IHubProxy chatHubProxy;
        /// <summary>
        /// Per-instance flag, while the connection it sits beside is static and shared by all
        /// instances.
        /// </summary>
        bool mHubConnected;

        /// <summary>
        /// Designer container that collects components so they can be disposed together with the
        /// form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private BarLayoutCtrl _BarLayoutCtrl1;
        private System.Windows.Forms.TextBox _txtMemberId;
        private Drabezo.TorveNo.DataLayer.DLPos _Pos1;
        private System.Windows.Forms.DataGridView _DataGridViewSale;
        private System.Windows.Forms.Label _lbltotal;
        private System.Windows.Forms.Button _Button3;
        private System.Windows.Forms.Button _Button4;
        private System.Windows.Forms.Button _Button5;
        private System.Windows.Forms.Button _Button6;
        private System.Windows.Forms.Button _Button7;
        private System.Windows.Forms.Button _Button8;
        private System.Windows.Forms.Button _Button9;
        private System.Windows.Forms.Button _Button10;
        private System.Windows.Forms.Button _Button11;
        private System.Windows.Forms.Button _Button12;
        /// <summary>
        /// Windows Forms timers: each `Tick` handler runs on the UI thread and never overlaps
        /// another handler on that thread.
        /// </summary>
        private System.Windows.Forms.Timer _MainTimer;
        private System.Windows.Forms.Button _btnAddCredit;
        private System.Windows.Forms.Button _btnCheckIn;
        private System.Windows.Forms.ToolTip _ToolTip1;
        private System.Windows.Forms.Button _btnShowCheckInToday;
        private System.Windows.Forms.Label _lblCredit;
        private System.Windows.Forms.Timer _TimerMiFare;
        /// <summary>
        /// `DoWork` runs on a thread-pool thread. `ProgressChanged` and `RunWorkerCompleted` are
        /// raised on the synchronization context captured at `RunWorkerAsync`, normally the UI
        /// thread.
        /// </summary>
        private System.ComponentModel.BackgroundWorker _BackgroundWorker1;
        /// <summary>
        /// A `PrintDocument` raises `PrintPage` once per page. The handler sets `HasMorePages` to
        /// true to request another page; otherwise printing ends after the current page.
        /// </summary>
        private System.Drawing.Printing.PrintDocument _PrintTicket;
        private System.Windows.Forms.Panel _PanelBody;
        private System.Windows.Forms.PictureBox _MemberPicture;
        private System.Drawing.Printing.PrintDocument _PrintTableTicket;
        private System.Windows.Forms.StatusStrip _StatusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel _txtEmployee;
        private System.Windows.Forms.ToolStripStatusLabel _txtClient;
        private System.Windows.Forms.ToolStripStatusLabel _txtLastTx;
        private System.Windows.Forms.ToolStripStatusLabel _ToolStripDashBoard;
        private System.Windows.Forms.Button _btn5;
        private System.Windows.Forms.Button _btn4;
        private System.Windows.Forms.Button _btn3;
        private System.Windows.Forms.Button _btn2;
        private System.Windows.Forms.Button _btn1;
        private System.Windows.Forms.Button _btn6;
        private System.Windows.Forms.Button _btnRemove;
        private System.Windows.Forms.Button _btn9;
        private System.Windows.Forms.Button _btn8;
        private System.Windows.Forms.Button _btn7;
        private System.Windows.Forms.Panel _Panel1;
        private System.Windows.Forms.Button _btn0;
        private System.Windows.Forms.Label _txtTotal;
        private System.Windows.Forms.ToolStripContainer _ToolStripContainer2;
        private System.Windows.Forms.ToolStrip _BottomToolstrip;
        private System.Windows.Forms.ToolStripButton _btnPayWithCredit;
        private System.Windows.Forms.ToolStripButton _lblOpen;
        private System.Windows.Forms.ToolStripButton _btnUndo;
        private System.Windows.Forms.ToolStripButton _lblDiscount;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorToTable;
        private System.Windows.Forms.ToolStripButton _btnToTable;
        private System.Windows.Forms.ToolStripButton _btnPay2;
        private System.Windows.Forms.ToolStripButton _btnPay3;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorBtnPay1;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorBtnPay3;
        private System.Windows.Forms.ToolStrip _TopToolstrip;
        private System.Windows.Forms.ToolStripButton _btnClose;
        private System.Windows.Forms.ToolStripButton _btnResetWindow;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator8;
        private System.Windows.Forms.ToolStripButton _btnLock;
        private System.Windows.Forms.ToolStripDropDownButton _btnCashOperations;
        private System.Windows.Forms.ToolStripMenuItem _BtnMoneyIn;
        private System.Windows.Forms.ToolStripMenuItem _BtnMoneyOut;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator9;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator10;
        private System.Windows.Forms.ToolStripButton _btnTicket;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator11;
        private System.Windows.Forms.ToolStripButton _btnOpengate;
        private System.Windows.Forms.ToolStripButton _btnOpenGateOut;
        private System.Windows.Forms.ToolStripButton _lblMember;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator12;
        private System.Windows.Forms.ToolStripButton _btnSearch;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator13;
        private System.Windows.Forms.ToolStripButton _btnClearNumPad;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorBtnPay2;
        private System.Windows.Forms.ToolStripButton _btnPay4;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorBtnPay4;
        private System.Windows.Forms.ToolStripButton _btnPay1;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorUndo;
        private System.Windows.Forms.ToolStripButton _btnPay5;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorBtnPay5;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorOpenDrawer;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem _lblstartbalance;
        private System.Windows.Forms.ToolStripMenuItem _lblendbalance;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorFilterToday1;
        private System.Windows.Forms.ToolStripDropDownButton _btnFilterToday1;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorFilterToday2;
        private System.Windows.Forms.ToolStripDropDownButton _btnFilterToday2;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator7;
        private System.Windows.Forms.Label _lblreturnmoney;
        private System.Windows.Forms.Label _txtreturned;
        private System.Windows.Forms.Label _lblreceived;
        private System.Windows.Forms.Label _txtReceived;
        private System.Windows.Forms.Button _btnReceive;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorStock;
        private System.Windows.Forms.ToolStripButton _btnDown;
        private System.Windows.Forms.ToolStripButton _btnUp;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorCredit;
        private System.Windows.Forms.ToolStripButton _btnStock;
        private System.Windows.Forms.ToolStripDropDownButton _btnPrint;
        private System.Windows.Forms.ToolStripMenuItem _LblDaystate;
        private System.Windows.Forms.ToolStripMenuItem _lbllast;
        private System.Windows.Forms.ToolStripButton _btnPay6;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorBtnPay6;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparatorPrint2;
        private System.Windows.Forms.ToolStripButton _btnPrint2;
        private System.Windows.Forms.ToolStripSeparator _ToolStripSeparator1;
        private System.Windows.Forms.ToolStripButton _btnShopMaster;
        private System.Windows.Forms.ToolStripDropDownButton _btnCoupon;
        private System.Windows.Forms.ToolStripMenuItem _btnAdd;
        private System.Windows.Forms.ToolStripMenuItem _lblusecoupon;
        private System.Drawing.Printing.PrintDocument _PrintQR;
        private System.Windows.Forms.ToolStripDropDownButton _lblModule;
        /// <summary>
        /// Grid column objects. Text-box columns display cell values as text, and check-box columns
        /// hold boolean cell values.
        /// </summary>
        private System.Windows.Forms.DataGridViewTextBoxColumn _quantity;
        private System.Windows.Forms.DataGridViewTextBoxColumn _before_discount;
        private System.Windows.Forms.DataGridViewTextBoxColumn _paintedname;
        private System.Windows.Forms.DataGridViewTextBoxColumn _pos_name;
        private System.Windows.Forms.DataGridViewTextBoxColumn _price;
        private System.Windows.Forms.DataGridViewTextBoxColumn _item_id;
        private System.Windows.Forms.DataGridViewTextBoxColumn _pay_sequence_no;
        private System.Windows.Forms.DataGridViewTextBoxColumn _revenueid;
        private System.Windows.Forms.DataGridViewTextBoxColumn _vat;
        private System.Windows.Forms.DataGridViewTextBoxColumn _timer_item_id;
        private System.Windows.Forms.DataGridViewCheckBoxColumn _revenue;
        private System.Windows.Forms.DataGridViewCheckBoxColumn _popup;
        private System.Windows.Forms.DataGridViewTextBoxColumn _popup_default;
        private System.Windows.Forms.DataGridViewTextBoxColumn _discount;
        private System.Windows.Forms.DataGridViewCheckBoxColumn _substract_stock;
        private System.Windows.Forms.DataGridViewCheckBoxColumn _is_coupon;
        private System.Windows.Forms.DataGridViewTextBoxColumn _set_sequence_no;
        private System.Drawing.Printing.PrintDocument _PrintTicketCoupon;
        private System.Windows.Forms.Timer _TimerOrders;
        private System.Windows.Forms.ToolStripMenuItem _ToolStripMenuItem1;
        private System.Windows.Forms.Panel _PanelMain;

        /// <summary>
        /// Binds to the ANSI export `SetWindowLongA`. It returns the previous value, or 0 on
        /// failure. With `SetLastError = true`, the cause can then be read through
        /// `Marshal.GetLastWin32Error`. An `nIndex` of -20 (GWL_EXSTYLE) addresses the extended
        /// style bits defined above.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetWindowLongA", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern int SetWindowLong(int hwnd, int nIndex, int dwNewLong);

        /// <summary>
        /// `hWndInsertAfter` selects the Z-order position. The SWP constants above go into
        /// `wFlags`, for example 64 to show the window.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetWindowPos", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern long SetWindowPos(int hwnd, int hWndInsertAfter, int x, int y, int cx, int cy, int wFlags);


        /// <summary>
        /// `FindWindowA` matches the class name and window title exactly and returns 0 when no
        /// window matches. `VBByRefStr` marshals each string by reference, in the manner of Visual
        /// Basic string arguments.
        /// </summary>
        [DllImport("user32", EntryPoint = "FindWindowA", ExactSpelling = true, SetLastError = true, CharSet = CharSet.Ansi)]
        public static extern int FindWindow([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpClassName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpWindowName);
    }
}
