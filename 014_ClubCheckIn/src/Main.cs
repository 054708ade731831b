/*
 * Declares the state of the club check-in form. It holds Win32 imports and constants for window
 * styles and positioning, and fields for the attached hardware: four serial ports, two smart card
 * readers, SecuGen and GrFingerX fingerprint devices and a camera. It also holds UDP clients with
 * a receive thread, several Windows Forms timers, and the designer-placed panels, labels, text
 * boxes, buttons and grid columns. Session values such as the member, employee and calendar item
 * are plain fields, so any method of the form can read or replace them. Serial events and the
 * receive thread run off the UI thread.
 */
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using AxGrFingerXLib;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.Camera;
using Drabezo.Utilities.SmartCard;
using Newtonsoft.Json;
using Pabo.Calendar;
using SecuGen.FDxSDKPro.Windows;

namespace ClubCheckIn
{
    [DesignerGenerated()]
    public partial class Main : Form
    {
        private int hwnd1;

        private int numIows;
        public bool IOUNITVersion2Installed = true;
        internal string mSNIoUNIT;
        /// <summary>
        /// 32 is 0x20, the Win32 WS_EX_TRANSPARENT extended style bit, and 4 is
        /// WS_EX_NOPARENTNOTIFY. Both are declared long, so they need an explicit cast before they
        /// can be passed as the int dwNewLong of SetWindowLong.
        /// </summary>
        public const long WS_EX_TRANSPARENT = 32L;
        public const long WS_EX_NOPARENTNOTIFY = 4L;
        private Camera _mCamera;

        private string mSoundBirthday;

        /// <summary>
        /// These are SetWindowPos wFlags bits: 0x40 shows the window and 0x80 hides it. They can be
        /// combined by OR with other SWP flags.
        /// </summary>
        public const int SWP_SHOWWINDOW = 0x40;
        public const int SWP_HIDEWINDOW = 0x80;
        private string mConnectedText;
        private CardNative mSmartCard1;
        private CardNative mSmartCard2;
        private string mSmartCardReader1;
        private string mSmartCardReader2;
        /// <summary>
        /// Binds the ANSI entry point by its exact name. With SetLastError set, a failed call can
        /// be inspected through Marshal.GetLastWin32Error. The call returns the previous value of
        /// the changed window long, or 0 on failure.
        /// </summary>
        [DllImport("user32", EntryPoint = "SetWindowLongA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int SetWindowLong([MarshalAs(UnmanagedType.I4)] int hwnd, int nIndex, int dwNewLong);

        [DllImport("user32", EntryPoint = "SetWindowPos", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern long SetWindowPos([MarshalAs(UnmanagedType.I4)] int hwnd, [MarshalAs(UnmanagedType.I4)] int hWndInsertAfter, [MarshalAs(UnmanagedType.I4)] int x, [MarshalAs(UnmanagedType.I4)] int y, [MarshalAs(UnmanagedType.I4)] int cx, [MarshalAs(UnmanagedType.I4)] int cy, [MarshalAs(UnmanagedType.I4)] int wFlags);

        /// <summary>
        /// VBByRefStr passes each string by reference the way a Visual Basic ByRef String does, so
        /// callers must pass string variables. The call returns 0 when no top-level window matches.
        /// </summary>
        [DllImport("user32", EntryPoint = "FindWindowA", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        public static extern int FindWindow([MarshalAs(UnmanagedType.VBByRefStr)] ref string lpClassName, [MarshalAs(UnmanagedType.VBByRefStr)] ref string lpWindowName);

        /// <summary>
        /// Every device context obtained here must be handed back through ReleaseDC with the same
        /// window handle. ReleaseDC returns 1 when the context was released and 0 otherwise.
        /// </summary>
        [DllImport("user32", EntryPoint = "GetDC", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int GetDC([MarshalAs(UnmanagedType.I4)] int hwnd);

        [DllImport("user32", EntryPoint = "ReleaseDC", ExactSpelling = true, CharSet = CharSet.Ansi, SetLastError = true)]
        private static extern int ReleaseDC([MarshalAs(UnmanagedType.I4)] int hwnd, [MarshalAs(UnmanagedType.I4)] int hdc);

        /// <summary>
        /// These start as null, so any reader must handle the case where no member, employee or
        /// calendar item has been assigned yet.
        /// </summary>
        internal Member mMember = null;
        internal Employee mEmployee = null;
        private int mNbrOfReservations;
        internal CalendarItem mCalendarItem = null;


        private int mSeconds;
        private string mPrintText;
        private string mBarcodeOngoing;
        private int mMaxDaysAhead;

        private int mTimer;

        /// <summary>
        /// SerialPort raises DataReceived on a secondary thread. A handler for these ports must
        /// therefore marshal to the UI thread, for example with Invoke, before touching controls.
        /// An open port stays held until it is closed or disposed.
        /// </summary>
        private SerialPort _mComPort1;

        private SerialPort _mComPort2;

        private SerialPort _mComPort3;

        private SerialPort _mComPort4;

        private CalendarGroups mCalGroups;
        private int mCalGroupId;
        private string mSoundOk;
        private string mSoundNok;
        private string mSoundCredit;
        private int mCntActStart;
        private int mCntActMax;
        private bool mPrintMultipleTickets;
        private byte[] data;
        /// <summary>
        /// This is fully qualified because both System.Threading and System.Windows.Forms are
        /// imported and each defines a Timer. These Forms timers raise Tick on the UI thread, so
        /// their handlers may update controls directly.
        /// </summary>
        private System.Windows.Forms.Timer _BannerTimer;

        private System.Windows.Forms.Timer _MainApplicationTimer;

        private System.Windows.Forms.Timer _AutoRoomPlannerText;

        private bool MifareSerial;
        /// <summary>
        /// Until assigned, each of these DateTime fields holds DateTime.MinValue, so any
        /// elapsed-time comparison against them sees a very large gap at first.
        /// </summary>
        private DateTime mLastFingerOK;
        private DateTime mLastDateDailyTimer;
        private int mFingerPrintsOneMember;
        private DateTime mLastBarcodeTimeStamp;
        private string mStandbyText;
        private DateTime mLastComPortTimeStamp1;
        private DateTime mLastComPortTimeStamp3;
        private DateTime mLastComPortTimeStamp4;

        // ------------------------------------------------------------------------------
        // SecuGen Device instance
        // ------------------------------------------------------------------------------
        private SGFingerPrintManager mSecugenFingerPrintManager;

        /// <summary>
        /// This array is null until a device list is assigned, so code indexing it must first check
        /// that it has been set.
        /// </summary>
        internal SGFPMDeviceList[] mSecugenDeviceList;

        private int m_ImageWidth;
        private int m_ImageHeight;

        private bool mFingerOnDevice;
        private bool mFingerLedOn;

        private AxGrFingerXCtrl _AxGrFingerXCtrl1;

        internal FingerPrintManager mFingerPrints;
        private string mLastUIDScanned;

        private Materials mMaterials;
        private Muscles mMuscles;
        private ExerciseGroups mGroups;
        private Exercises mExercises;
        private int mMuscleId;
        private int mMaterialId;
        public ClubLogon lForm;
        private Drabezo.TorveNo.DataLayer.DLFitness.STEXERCISEMUSCLEDataTable mMuscleExercises;
        private Drabezo.TorveNo.DataLayer.DLFitness.STEXERCISEMATERIALDataTable mMaterialExercises;
        private int mProgram;
        private MemberScheme mMemberSchemeProgram;
        private bool mValid;
        private int mLastGate;
        private int mLastGate2;
        private IPAddress GLOIP;
        private int GLOINTPORT;
        private byte[] bytCommand;
        /// <summary>
        /// Each UdpClient owns a socket, and that local port stays bound until the client is closed
        /// or disposed.
        /// </summary>
        private UdpClient udpClient;
        private UdpClient udpClientClient;
        private int textLeft;
        private int mMiFareHandle;
        private string lLastScanned;
        private PictureBox _MemberPicture;

        private Label _txtWelcome;

        private Label _txtValid;
        private System.Windows.Forms.Timer _Timer1;

        private Panel _PanelCheckIn;

        private Panel _PanelReservation;

        private BindingSource _BindingSource1;

        private DLPlanner _DLPlanner1;

        private Panel _PanelCancel;

        private Panel _PanelMember;

        private TextBox _memberAddress;

        private Label _lblAddress;

        private Label _lblLastVisit;

        private Label _lblMemberSince;

        private TextBox _MemberLastVisit;

        private TextBox _MemberCreatedOn;

        private Label _lblMemberId;

        private TextBox _MemberId;

        private Label _lblDayOfBirth;

        private TextBox _MemberName;

        private Label _lblName;

        private Label _lblEmail;

        private TextBox _MemberEmail;

        private Label _lblMobile;

        private Label _lblTelephone;

        private TextBox _MemberPhoneNbr;

        private TextBox _Membermobile;

        private Label _lblCurrentSubscription;
        private DLMember _DLMember1;

        private Label _txtClock;
        private TextBox _memberCredit;

        private Label _lblCredit;

        private Panel _PanelTop;

        private Panel _PanelMain;

        private DataGridView _DataGridView1;

        private BindingSource _BindingSource2;

        private TextBox _memberBirthday;

        private Label _lblStatus;

        private TextBox _memberSub;

        private DLGeneral _General1;

        private Label _txtMessageToAll;

        private TextBox _MaskId;

        private PrintDocument _printReservation;

        private PrintDocument _PrintCurrentReservations;

        private Label _Label4;

        private TextBox _txtStatus;

        /// <summary>
        /// BackgroundWorker runs DoWork on a thread-pool thread. When the worker is started from
        /// the UI thread, ProgressChanged and RunWorkerCompleted are raised back on the UI thread.
        /// </summary>
        private BackgroundWorker _BackgroundWorker1;

        private PictureBox _PictureBoxFingerPrint;

        private DataGridViewTextBoxColumn _set_sequence_no;

        private DataGridViewTextBoxColumn _lblDate;

        private DataGridViewTextBoxColumn _lblStart;

        private DataGridViewTextBoxColumn _lblDescription;

        private DataGridViewTextBoxColumn _lblroom;

        private DataGridViewTextBoxColumn _lblQuantity;

        private DataGridViewTextBoxColumn _lblBookedOn;

        private DataGridViewTextBoxColumn _cal_id;

        /// <summary>
        /// Like the banner and main timers, these Forms timers tick on the UI thread. A
        /// long-running Tick handler therefore delays input and repainting.
        /// </summary>
        private System.Windows.Forms.Timer _TimerMiFare;

        private ProgressBar _ProgressBarFingerPrints;

        private System.Windows.Forms.Timer _TimerGateOpen;

        /// <summary>
        /// This is fully qualified because System.Windows.Forms, which is also imported, defines
        /// its own MonthCalendar. Without the qualifier, the name would be ambiguous alongside the
        /// Pabo.Calendar import.
        /// </summary>
        private Pabo.Calendar.MonthCalendar _MonthReservationCalendar;

        private TextBox _memberPoints;

        private Label _lblpoints;

        private Label _LabelPoints;

        private Label _txtValid2;

        private PictureBox _PictureMovie;

        private CalendarGroupButton _CalendarGroupButton1;

        private CalendarGroupButton _CalendarGroupButton2;

        private CalendarGroupButton _CalendarGroupButton8;

        private CalendarGroupButton _CalendarGroupButton7;

        private CalendarGroupButton _CalendarGroupButton6;

        private CalendarGroupButton _CalendarGroupButton5;

        private CalendarGroupButton _CalendarGroupButton4;

        private CalendarGroupButton _CalendarGroupButton3;

        private CalendarGroupButton _btnUpAct;

        private CalendarGroupButton _btnDownAct;

        private Label _lblSelectActivity;

        private Label _lblSelectType;

        private Button _btnMyReservations;

        private Button _btnMemberInfo;

        private Button _btnReady;

        private Button _btnBook;

        private Button _btnready4;

        private Button _btnConfirm;

        private Button _btnTicket;

        private Button _btnCancel;

        private Button _btnready5;

        private Button _btnReady2;

        private Button _btnClose;

        private Button _btnClose2;

        private Button _btnInfo;

        private DialogCtrl _DialogCtrl1;

        private CalendarGroupButton _btnPreviousDate;

        private CalendarGroupButton _btnNextDate;

        private RichTextBox _txtLogging;

        private NotifyIcon _NotifyIcon1;

        private System.Windows.Forms.Timer _Timer3;

        private Button _btnEmpCheckIn;

        private Button _btnEmpCheckOut;

        private CalendarGroupButton _btn1;

        private CalendarGroupButton _btn8;

        private CalendarGroupButton _btn7;

        private CalendarGroupButton _btn6;

        private CalendarGroupButton _btn5;

        private CalendarGroupButton _btn4;

        private CalendarGroupButton _btn3;

        private CalendarGroupButton _btn2;

        private Label _lblSelectDate;

        private PictureBox _PictureBox1;

        private Label _lblgreeting;

        private PictureBox _picDalvezo;


        /// <summary>
        /// A new Thread is a foreground thread unless IsBackground is set. If left that way, a
        /// thread blocked in a UDP receive keeps the process alive after the form closes. Work it
        /// does on controls must go through Invoke.
        /// </summary>
        public Thread ThreadReceive;

        /// <summary>
        /// UdpClient.Receive takes an IPEndPoint by reference and overwrites it with the sender's
        /// address and port for each datagram. The value therefore reflects only the most recent
        /// sender.
        /// </summary>
        public IPEndPoint RemoteIpEndPoint;
        public UdpClient receivingUdpClient;
        private Font _VersionMainFont;
        /// <summary>
        /// This is the designer's component container. Disposing it disposes every component that
        /// was added to it.
        /// </summary>
        private IContainer components;
    }
}
