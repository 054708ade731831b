using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Drabezo.TorveNo.DataLayer;

namespace ClubCheckIn
{
	public partial class Main
	{
		// The controls of the main form that Main.Buttons.Designer.cs does not declare; a setter
		// hooks the control's handler to it, as the designer does.

		internal virtual PictureBox MemberPicture
		{
			get
			{
				return _MemberPicture;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemberPicture = value;
			}
		}

		internal virtual Label txtWelcome
		{
			get
			{
				return _txtWelcome;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtWelcome = value;
			}
		}

		internal virtual Label txtValid
		{
			get
			{
				return _txtValid;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtValid = value;
			}
		}

		internal virtual System.Windows.Forms.Timer Timer1
		{
			get
			{
				return _Timer1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = Timer1_Tick;
				if (_Timer1 != null)
				{
					_Timer1.Tick -= handler0;
				}

				_Timer1 = value;
				if (_Timer1 != null)
				{
					_Timer1.Tick += handler0;
				}
			}
		}

		internal virtual Panel PanelCheckIn
		{
			get
			{
				return _PanelCheckIn;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				PaintEventHandler handler0 = PanelCheckIn_Paint;
				if (_PanelCheckIn != null)
				{
					_PanelCheckIn.Paint -= handler0;
				}

				_PanelCheckIn = value;
				if (_PanelCheckIn != null)
				{
					_PanelCheckIn.Paint += handler0;
				}
			}
		}

		internal virtual Panel PanelReservation
		{
			get
			{
				return _PanelReservation;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelReservation = value;
			}
		}

		internal virtual BindingSource BindingSource1
		{
			get
			{
				return _BindingSource1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSource1 = value;
			}
		}

		internal virtual DLPlanner DLPlanner1
		{
			get
			{
				return _DLPlanner1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DLPlanner1 = value;
			}
		}

		internal virtual Panel PanelCancel
		{
			get
			{
				return _PanelCancel;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelCancel = value;
			}
		}

		internal virtual Panel PanelMember
		{
			get
			{
				return _PanelMember;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelMember = value;
			}
		}

		internal virtual TextBox memberAddress
		{
			get
			{
				return _memberAddress;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_memberAddress = value;
			}
		}

		internal virtual Label lblAddress
		{
			get
			{
				return _lblAddress;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblAddress = value;
			}
		}

		internal virtual Label lblLastVisit
		{
			get
			{
				return _lblLastVisit;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblLastVisit = value;
			}
		}

		internal virtual Label lblMemberSince
		{
			get
			{
				return _lblMemberSince;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblMemberSince = value;
			}
		}

		internal virtual TextBox MemberLastVisit
		{
			get
			{
				return _MemberLastVisit;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemberLastVisit = value;
			}
		}

		internal virtual TextBox MemberCreatedOn
		{
			get
			{
				return _MemberCreatedOn;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemberCreatedOn = value;
			}
		}

		internal virtual Label lblMemberId
		{
			get
			{
				return _lblMemberId;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblMemberId = value;
			}
		}

		internal virtual TextBox MemberId
		{
			get
			{
				return _MemberId;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemberId = value;
			}
		}

		internal virtual Label lblDayOfBirth
		{
			get
			{
				return _lblDayOfBirth;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblDayOfBirth = value;
			}
		}

		internal virtual TextBox MemberName
		{
			get
			{
				return _MemberName;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemberName = value;
			}
		}

		internal virtual Label lblName
		{
			get
			{
				return _lblName;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblName = value;
			}
		}

		internal virtual Label lblEmail
		{
			get
			{
				return _lblEmail;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblEmail = value;
			}
		}

		internal virtual TextBox MemberEmail
		{
			get
			{
				return _MemberEmail;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemberEmail = value;
			}
		}

		internal virtual Label lblMobile
		{
			get
			{
				return _lblMobile;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblMobile = value;
			}
		}

		internal virtual Label lblTelephone
		{
			get
			{
				return _lblTelephone;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblTelephone = value;
			}
		}

		internal virtual TextBox MemberPhoneNbr
		{
			get
			{
				return _MemberPhoneNbr;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_MemberPhoneNbr = value;
			}
		}

		internal virtual TextBox Membermobile
		{
			get
			{
				return _Membermobile;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Membermobile = value;
			}
		}

		internal virtual Label lblCurrentSubscription
		{
			get
			{
				return _lblCurrentSubscription;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblCurrentSubscription = value;
			}
		}

		internal virtual DLMember DLMember1
		{
			get
			{
				return _DLMember1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DLMember1 = value;
			}
		}

		internal virtual Label txtClock
		{
			get
			{
				return _txtClock;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = txtClock_DoubleClick;
				if (_txtClock != null)
				{
					_txtClock.DoubleClick -= handler0;
				}

				_txtClock = value;
				if (_txtClock != null)
				{
					_txtClock.DoubleClick += handler0;
				}
			}
		}

		internal virtual TextBox memberCredit
		{
			get
			{
				return _memberCredit;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_memberCredit = value;
			}
		}

		internal virtual Label lblCredit
		{
			get
			{
				return _lblCredit;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblCredit = value;
			}
		}

		internal virtual Panel PanelTop
		{
			get
			{
				return _PanelTop;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelTop = value;
			}
		}

		internal virtual Panel PanelMain
		{
			get
			{
				return _PanelMain;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PanelMain = value;
			}
		}

		internal virtual DataGridView DataGridView1
		{
			get
			{
				return _DataGridView1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DataGridView1 = value;
			}
		}

		internal virtual BindingSource BindingSource2
		{
			get
			{
				return _BindingSource2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_BindingSource2 = value;
			}
		}

		internal virtual TextBox memberBirthday
		{
			get
			{
				return _memberBirthday;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_memberBirthday = value;
			}
		}

		internal virtual Label lblStatus
		{
			get
			{
				return _lblStatus;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblStatus = value;
			}
		}

		internal virtual TextBox memberSub
		{
			get
			{
				return _memberSub;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_memberSub = value;
			}
		}

		internal virtual DLGeneral General1
		{
			get
			{
				return _General1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_General1 = value;
			}
		}

		internal virtual Label txtMessageToAll
		{
			get
			{
				return _txtMessageToAll;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtMessageToAll = value;
			}
		}

		internal virtual TextBox MaskId
		{
			get
			{
				return _MaskId;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				KeyEventHandler handler0 = MaskId_KeyDown;
				if (_MaskId != null)
				{
					_MaskId.KeyDown -= handler0;
				}

				_MaskId = value;
				if (_MaskId != null)
				{
					_MaskId.KeyDown += handler0;
				}
			}
		}

		internal virtual PrintDocument printReservation
		{
			get
			{
				return _printReservation;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				PrintPageEventHandler handler0 = printReservation_PrintPage;
				if (_printReservation != null)
				{
					_printReservation.PrintPage -= handler0;
				}

				_printReservation = value;
				if (_printReservation != null)
				{
					_printReservation.PrintPage += handler0;
				}
			}
		}

		internal virtual PrintDocument PrintCurrentReservations
		{
			get
			{
				return _PrintCurrentReservations;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				PrintPageEventHandler handler0 = PrintCurrentReservations_PrintPage;
				if (_PrintCurrentReservations != null)
				{
					_PrintCurrentReservations.PrintPage -= handler0;
				}

				_PrintCurrentReservations = value;
				if (_PrintCurrentReservations != null)
				{
					_PrintCurrentReservations.PrintPage += handler0;
				}
			}
		}

		internal virtual Label Label4
		{
			get
			{
				return _Label4;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_Label4 = value;
			}
		}

		internal virtual TextBox txtStatus
		{
			get
			{
				return _txtStatus;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtStatus = value;
			}
		}

		internal virtual BackgroundWorker BackgroundWorker1
		{
			get
			{
				return _BackgroundWorker1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				DoWorkEventHandler handler0 = BackgroundWorker1_DoWork;
				if (_BackgroundWorker1 != null)
				{
					_BackgroundWorker1.DoWork -= handler0;
				}

				_BackgroundWorker1 = value;
				if (_BackgroundWorker1 != null)
				{
					_BackgroundWorker1.DoWork += handler0;
				}
			}
		}

		internal virtual PictureBox PictureBoxFingerPrint
		{
			get
			{
				return _PictureBoxFingerPrint;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBoxFingerPrint = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn set_sequence_no
		{
			get
			{
				return _set_sequence_no;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_set_sequence_no = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblDate
		{
			get
			{
				return _lblDate;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblDate = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblStart
		{
			get
			{
				return _lblStart;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblStart = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblDescription
		{
			get
			{
				return _lblDescription;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblDescription = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblroom
		{
			get
			{
				return _lblroom;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblroom = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblQuantity
		{
			get
			{
				return _lblQuantity;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblQuantity = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn lblBookedOn
		{
			get
			{
				return _lblBookedOn;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblBookedOn = value;
			}
		}

		internal virtual DataGridViewTextBoxColumn cal_id
		{
			get
			{
				return _cal_id;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_cal_id = value;
			}
		}

		internal virtual System.Windows.Forms.Timer TimerMiFare
		{
			get
			{
				return _TimerMiFare;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = TimerMiFare_Tick;
				if (_TimerMiFare != null)
				{
					_TimerMiFare.Tick -= handler0;
				}

				_TimerMiFare = value;
				if (_TimerMiFare != null)
				{
					_TimerMiFare.Tick += handler0;
				}
			}
		}

		internal virtual ProgressBar ProgressBarFingerPrints
		{
			get
			{
				return _ProgressBarFingerPrints;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_ProgressBarFingerPrints = value;
			}
		}

		internal virtual System.Windows.Forms.Timer TimerGateOpen
		{
			get
			{
				return _TimerGateOpen;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = TimerGateOpen_Tick;
				if (_TimerGateOpen != null)
				{
					_TimerGateOpen.Tick -= handler0;
				}

				_TimerGateOpen = value;
				if (_TimerGateOpen != null)
				{
					_TimerGateOpen.Tick += handler0;
				}
			}
		}

		internal virtual Pabo.Calendar.MonthCalendar MonthReservationCalendar
		{
			get
			{
				return _MonthReservationCalendar;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				Pabo.Calendar.DaySelectedEventHandler handler0 = MonthReservationCalendar_DaySelected;
				Pabo.Calendar.MonthChangedEventHandler handler1 = MonthReservationCalendar_MonthChanged;
				if (_MonthReservationCalendar != null)
				{
					_MonthReservationCalendar.DaySelected -= handler0;
					_MonthReservationCalendar.MonthChanged -= handler1;
				}

				_MonthReservationCalendar = value;
				if (_MonthReservationCalendar != null)
				{
					_MonthReservationCalendar.DaySelected += handler0;
					_MonthReservationCalendar.MonthChanged += handler1;
				}
			}
		}

		internal virtual TextBox memberPoints
		{
			get
			{
				return _memberPoints;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_memberPoints = value;
			}
		}

		internal virtual Label lblpoints
		{
			get
			{
				return _lblpoints;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblpoints = value;
			}
		}

		internal virtual Label LabelPoints
		{
			get
			{
				return _LabelPoints;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_LabelPoints = value;
			}
		}

		internal virtual Label txtValid2
		{
			get
			{
				return _txtValid2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtValid2 = value;
			}
		}

		internal virtual PictureBox PictureMovie
		{
			get
			{
				return _PictureMovie;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureMovie = value;
			}
		}

		internal virtual CalendarGroupButton CalendarGroupButton1
		{
			get
			{
				return _CalendarGroupButton1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = btnCalGroupId_Click;
				if (_CalendarGroupButton1 != null)
				{
					_CalendarGroupButton1.Click -= handler0;
				}

				_CalendarGroupButton1 = value;
				if (_CalendarGroupButton1 != null)
				{
					_CalendarGroupButton1.Click += handler0;
				}
			}
		}

		internal virtual CalendarGroupButton CalendarGroupButton2
		{
			get
			{
				return _CalendarGroupButton2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = btnCalGroupId_Click;
				if (_CalendarGroupButton2 != null)
				{
					_CalendarGroupButton2.Click -= handler0;
				}

				_CalendarGroupButton2 = value;
				if (_CalendarGroupButton2 != null)
				{
					_CalendarGroupButton2.Click += handler0;
				}
			}
		}

		internal virtual CalendarGroupButton CalendarGroupButton8
		{
			get
			{
				return _CalendarGroupButton8;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = btnCalGroupId_Click;
				if (_CalendarGroupButton8 != null)
				{
					_CalendarGroupButton8.Click -= handler0;
				}

				_CalendarGroupButton8 = value;
				if (_CalendarGroupButton8 != null)
				{
					_CalendarGroupButton8.Click += handler0;
				}
			}
		}

		internal virtual CalendarGroupButton CalendarGroupButton7
		{
			get
			{
				return _CalendarGroupButton7;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = btnCalGroupId_Click;
				if (_CalendarGroupButton7 != null)
				{
					_CalendarGroupButton7.Click -= handler0;
				}

				_CalendarGroupButton7 = value;
				if (_CalendarGroupButton7 != null)
				{
					_CalendarGroupButton7.Click += handler0;
				}
			}
		}

		internal virtual CalendarGroupButton CalendarGroupButton6
		{
			get
			{
				return _CalendarGroupButton6;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = btnCalGroupId_Click;
				if (_CalendarGroupButton6 != null)
				{
					_CalendarGroupButton6.Click -= handler0;
				}

				_CalendarGroupButton6 = value;
				if (_CalendarGroupButton6 != null)
				{
					_CalendarGroupButton6.Click += handler0;
				}
			}
		}

		internal virtual CalendarGroupButton CalendarGroupButton5
		{
			get
			{
				return _CalendarGroupButton5;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler handler0 = btnCalGroupId_Click;
				if (_CalendarGroupButton5 != null)
				{
					_CalendarGroupButton5.Click -= handler0;
				}

				_CalendarGroupButton5 = value;
				if (_CalendarGroupButton5 != null)
				{
					_CalendarGroupButton5.Click += handler0;
				}
			}
		}
	}
}
