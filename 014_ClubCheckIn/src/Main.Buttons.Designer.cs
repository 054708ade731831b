using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic;
using System;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.General;
using System.Threading;
using System.Diagnostics.Eventing.Reader;
using System.Timers;
using Drabezo.Utilities.SmartCard;
using System.Xml.Serialization;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

using System.Drawing.Text;
using System.Drawing.Drawing2D;
namespace ClubCheckIn
{
	public partial class Main : Form
	{

		internal virtual CalendarGroupButton CalendarGroupButton4
		{
			get
			{
				return _CalendarGroupButton4;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_CalendarGroupButton4 = value;
			}
		}

		internal virtual CalendarGroupButton CalendarGroupButton3
		{
			get
			{
				return _CalendarGroupButton3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_CalendarGroupButton3 = value;
			}
		}

		internal virtual CalendarGroupButton btnUpAct
		{
			get
			{
				return _btnUpAct;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnUpAct_Click;
				if (_btnUpAct != null)
					_btnUpAct.Click -= eventHandler;
				_btnUpAct = value;
				if (_btnUpAct != null)
					_btnUpAct.Click += eventHandler;
			}
		}

		internal virtual CalendarGroupButton btnDownAct
		{
			get
			{
				return _btnDownAct;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnDownAct_Click;
				if (_btnDownAct != null)
					_btnDownAct.Click -= eventHandler;
				_btnDownAct = value;
				if (_btnDownAct != null)
					_btnDownAct.Click += eventHandler;
			}
		}

		internal virtual Label lblSelectActivity
		{
			get
			{
				return _lblSelectActivity;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblSelectActivity = value;
			}
		}

		internal virtual Label lblSelectType
		{
			get
			{
				return _lblSelectType;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblSelectType = value;
			}
		}

		internal virtual Button btnMyReservations
		{
			get
			{
				return _btnMyReservations;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnMyReservations_Click;
				if (_btnMyReservations != null)
					_btnMyReservations.Click -= eventHandler;
				_btnMyReservations = value;
				if (_btnMyReservations != null)
					_btnMyReservations.Click += eventHandler;
			}
		}

		internal virtual Button btnMemberInfo
		{
			get
			{
				return _btnMemberInfo;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnMemberInfo_Click;
				if (_btnMemberInfo != null)
					_btnMemberInfo.Click -= eventHandler;
				_btnMemberInfo = value;
				if (_btnMemberInfo != null)
					_btnMemberInfo.Click += eventHandler;
			}
		}

		internal virtual Button btnReady
		{
			get
			{
				return _btnReady;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnReadyCheckIn_Click;
				if (_btnReady != null)
					_btnReady.Click -= eventHandler;
				_btnReady = value;
				if (_btnReady != null)
					_btnReady.Click += eventHandler;
			}
		}

		internal virtual Button btnBook
		{
			get
			{
				return _btnBook;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnBook_Click;
				if (_btnBook != null)
					_btnBook.Click -= eventHandler;
				_btnBook = value;
				if (_btnBook != null)
					_btnBook.Click += eventHandler;
			}
		}

		internal virtual Button btnready4
		{
			get
			{
				return _btnready4;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnReadyMember_Click;
				if (_btnready4 != null)
					_btnready4.Click -= eventHandler;
				_btnready4 = value;
				if (_btnready4 != null)
					_btnready4.Click += eventHandler;
			}
		}

		internal virtual Button btnConfirm
		{
			get
			{
				return _btnConfirm;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnConfirm_Click;
				if (_btnConfirm != null)
					_btnConfirm.Click -= eventHandler;
				_btnConfirm = value;
				if (_btnConfirm != null)
					_btnConfirm.Click += eventHandler;
			}
		}

		internal virtual Button btnTicket
		{
			get
			{
				return _btnTicket;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnPrint_Click;
				if (_btnTicket != null)
					_btnTicket.Click -= eventHandler;
				_btnTicket = value;
				if (_btnTicket != null)
					_btnTicket.Click += eventHandler;
			}
		}

		internal virtual Button btnCancel
		{
			get
			{
				return _btnCancel;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnCancel_Click;
				if (_btnCancel != null)
					_btnCancel.Click -= eventHandler;
				_btnCancel = value;
				if (_btnCancel != null)
					_btnCancel.Click += eventHandler;
			}
		}

		internal virtual Button btnready5
		{
			get
			{
				return _btnready5;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnReadyMember_Click;
				if (_btnready5 != null)
					_btnready5.Click -= eventHandler;
				_btnready5 = value;
				if (_btnready5 != null)
					_btnready5.Click += eventHandler;
			}
		}

		internal virtual Button btnReady2
		{
			get
			{
				return _btnReady2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnReadyMember_Click;
				if (_btnReady2 != null)
					_btnReady2.Click -= eventHandler;
				_btnReady2 = value;
				if (_btnReady2 != null)
					_btnReady2.Click += eventHandler;
			}
		}

		internal virtual Button btnClose
		{
			get
			{
				return _btnClose;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnClose_Click;
				if (_btnClose != null)
					_btnClose.Click -= eventHandler;
				_btnClose = value;
				if (_btnClose != null)
					_btnClose.Click += eventHandler;
			}
		}

		internal virtual Button btnClose2
		{
			get
			{
				return _btnClose2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnClose2_Click;
				if (_btnClose2 != null)
					_btnClose2.Click -= eventHandler;
				_btnClose2 = value;
				if (_btnClose2 != null)
					_btnClose2.Click += eventHandler;
			}
		}

		internal virtual Button btnInfo
		{
			get
			{
				return _btnInfo;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnInfo_Click;
				if (_btnInfo != null)
					_btnInfo.Click -= eventHandler;
				_btnInfo = value;
				if (_btnInfo != null)
					_btnInfo.Click += eventHandler;
			}
		}

		internal virtual DialogCtrl DialogCtrl1
		{
			get
			{
				return _DialogCtrl1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_DialogCtrl1 = value;
			}
		}

		internal virtual CalendarGroupButton btnPreviousDate
		{
			get
			{
				return _btnPreviousDate;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnPreviousDate_Click;
				if (_btnPreviousDate != null)
					_btnPreviousDate.Click -= eventHandler;
				_btnPreviousDate = value;
				if (_btnPreviousDate != null)
					_btnPreviousDate.Click += eventHandler;
			}
		}

		internal virtual CalendarGroupButton btnNextDate
		{
			get
			{
				return _btnNextDate;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnNextDate_Click;
				if (_btnNextDate != null)
					_btnNextDate.Click -= eventHandler;
				_btnNextDate = value;
				if (_btnNextDate != null)
					_btnNextDate.Click += eventHandler;
			}
		}

		internal virtual RichTextBox txtLogging
		{
			get
			{
				return _txtLogging;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_txtLogging = value;
			}
		}

		internal virtual NotifyIcon NotifyIcon1
		{
			get
			{
				return _NotifyIcon1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				MouseEventHandler eventHandler = NotifyIcon1_MouseClick;
				MouseEventHandler evCtx = NotifyIcon1_MouseClick;
				if (_NotifyIcon1 != null)
				{
					_NotifyIcon1.MouseClick -= eventHandler;
					_NotifyIcon1.MouseDoubleClick -= evCtx;
				}

				_NotifyIcon1 = value;
				if (_NotifyIcon1 != null)
				{
					_NotifyIcon1.MouseClick += eventHandler;
					_NotifyIcon1.MouseDoubleClick += evCtx;
				}
			}
		}

		internal virtual System.Windows.Forms.Timer Timer3
		{
			get
			{
				return _Timer3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = Timer3_Tick;
				if (_Timer3 != null)
					_Timer3.Tick -= eventHandler;
				_Timer3 = value;
				if (_Timer3 != null)
					_Timer3.Tick += eventHandler;
			}
		}

		internal virtual Button btnEmpCheckIn
		{
			get
			{
				return _btnEmpCheckIn;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnEmpCheckIn_Click;
				if (_btnEmpCheckIn != null)
					_btnEmpCheckIn.Click -= eventHandler;
				_btnEmpCheckIn = value;
				if (_btnEmpCheckIn != null)
					_btnEmpCheckIn.Click += eventHandler;
			}
		}

		internal virtual Button btnEmpCheckOut
		{
			get
			{
				return _btnEmpCheckOut;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				EventHandler eventHandler = btnEmpCheckOut_Click;
				if (_btnEmpCheckOut != null)
					_btnEmpCheckOut.Click -= eventHandler;
				_btnEmpCheckOut = value;
				if (_btnEmpCheckOut != null)
					_btnEmpCheckOut.Click += eventHandler;
			}
		}

		internal virtual CalendarGroupButton btn1
		{
			get
			{
				return _btn1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btn1 = value;
			}
		}

		internal virtual CalendarGroupButton btn8
		{
			get
			{
				return _btn8;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btn8 = value;
			}
		}

		internal virtual CalendarGroupButton btn7
		{
			get
			{
				return _btn7;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btn7 = value;
			}
		}

		internal virtual CalendarGroupButton btn6
		{
			get
			{
				return _btn6;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btn6 = value;
			}
		}

		internal virtual CalendarGroupButton btn5
		{
			get
			{
				return _btn5;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btn5 = value;
			}
		}

		internal virtual CalendarGroupButton btn4
		{
			get
			{
				return _btn4;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btn4 = value;
			}
		}

		internal virtual CalendarGroupButton btn3
		{
			get
			{
				return _btn3;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btn3 = value;
			}
		}

		internal virtual CalendarGroupButton btn2
		{
			get
			{
				return _btn2;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_btn2 = value;
			}
		}

		internal virtual Label lblSelectDate
		{
			get
			{
				return _lblSelectDate;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblSelectDate = value;
			}
		}

		internal virtual PictureBox PictureBox1
		{
			get
			{
				return _PictureBox1;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_PictureBox1 = value;
			}
		}

		internal virtual Label lblgreeting
		{
			get
			{
				return _lblgreeting;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_lblgreeting = value;
			}
		}

		internal virtual PictureBox picDalvezo
		{
			get
			{
				return _picDalvezo;
			}

			[MethodImpl(MethodImplOptions.Synchronized)]
			set
			{
				_picDalvezo = value;
			}
		}
	}
}
