using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using Drabezo.TorveNo.DataLayer;

namespace ClubCheckIn
{
	public partial class Main
	{
		// The check-in screen: a top bar (club logo, greeting, message, clock) over four panels
		// that take turns: check-in, booking (groups, activities, date), own bookings and
		// member details. Captions come from the translations (TranlateResources); a control
		// tagged "*" keeps the text the code gives it.
		[System.Diagnostics.DebuggerStepThrough()]
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Timer1 = new System.Windows.Forms.Timer(components);
			TimerMiFare = new System.Windows.Forms.Timer(components);
			TimerGateOpen = new System.Windows.Forms.Timer(components);
			Timer3 = new System.Windows.Forms.Timer(components);
			BindingSource1 = new BindingSource(components);
			BindingSource2 = new BindingSource(components);
			DLPlanner1 = new DLPlanner();
			DLMember1 = new DLMember();
			General1 = new DLGeneral();
			printReservation = new PrintDocument();
			PrintCurrentReservations = new PrintDocument();
			BackgroundWorker1 = new BackgroundWorker();
			NotifyIcon1 = new NotifyIcon(components);
			PanelTop = new Panel();
			PanelMain = new Panel();
			PanelCheckIn = new Panel();
			PanelReservation = new Panel();
			PanelCancel = new Panel();
			PanelMember = new Panel();
			PictureBox1 = new PictureBox();
			lblgreeting = new Label();
			picDalvezo = new PictureBox();
			txtMessageToAll = new Label();
			txtClock = new Label();
			txtLogging = new RichTextBox();
			txtWelcome = new Label();
			MemberPicture = new PictureBox();
			txtValid = new Label();
			txtValid2 = new Label();
			LabelPoints = new Label();
			DialogCtrl1 = new DialogCtrl();
			PictureBoxFingerPrint = new PictureBox();
			ProgressBarFingerPrints = new ProgressBar();
			PictureMovie = new PictureBox();
			Label4 = new Label();
			MaskId = new TextBox();
			btnBook = new Button();
			btnMyReservations = new Button();
			btnMemberInfo = new Button();
			btnReady = new Button();
			btnEmpCheckIn = new Button();
			btnEmpCheckOut = new Button();
			btnInfo = new Button();
			btnClose = new Button();
			btnClose2 = new Button();
			lblSelectType = new Label();
			lblSelectActivity = new Label();
			lblSelectDate = new Label();
			btnUpAct = new CalendarGroupButton();
			btnDownAct = new CalendarGroupButton();
			MonthReservationCalendar = new Pabo.Calendar.MonthCalendar();
			btnPreviousDate = new CalendarGroupButton();
			btnNextDate = new CalendarGroupButton();
			btnReady2 = new Button();
			DataGridView1 = new DataGridView();
			btnTicket = new Button();
			btnCancel = new Button();
			btnConfirm = new Button();
			btnready5 = new Button();
			btnready4 = new Button();
			CalendarGroupButton1 = new CalendarGroupButton();
			CalendarGroupButton2 = new CalendarGroupButton();
			CalendarGroupButton3 = new CalendarGroupButton();
			CalendarGroupButton4 = new CalendarGroupButton();
			CalendarGroupButton5 = new CalendarGroupButton();
			CalendarGroupButton6 = new CalendarGroupButton();
			CalendarGroupButton7 = new CalendarGroupButton();
			CalendarGroupButton8 = new CalendarGroupButton();
			btn1 = new CalendarGroupButton();
			btn2 = new CalendarGroupButton();
			btn3 = new CalendarGroupButton();
			btn4 = new CalendarGroupButton();
			btn5 = new CalendarGroupButton();
			btn6 = new CalendarGroupButton();
			btn7 = new CalendarGroupButton();
			btn8 = new CalendarGroupButton();
			lblName = new Label();
			MemberName = new TextBox();
			lblMemberId = new Label();
			MemberId = new TextBox();
			lblAddress = new Label();
			memberAddress = new TextBox();
			lblDayOfBirth = new Label();
			memberBirthday = new TextBox();
			lblTelephone = new Label();
			MemberPhoneNbr = new TextBox();
			lblMobile = new Label();
			Membermobile = new TextBox();
			lblEmail = new Label();
			MemberEmail = new TextBox();
			lblMemberSince = new Label();
			MemberCreatedOn = new TextBox();
			lblLastVisit = new Label();
			MemberLastVisit = new TextBox();
			lblCurrentSubscription = new Label();
			memberSub = new TextBox();
			lblCredit = new Label();
			memberCredit = new TextBox();
			lblpoints = new Label();
			memberPoints = new TextBox();
			lblStatus = new Label();
			txtStatus = new TextBox();
			set_sequence_no = new DataGridViewTextBoxColumn();
			lblDate = new DataGridViewTextBoxColumn();
			lblStart = new DataGridViewTextBoxColumn();
			lblDescription = new DataGridViewTextBoxColumn();
			lblroom = new DataGridViewTextBoxColumn();
			lblQuantity = new DataGridViewTextBoxColumn();
			lblBookedOn = new DataGridViewTextBoxColumn();
			cal_id = new DataGridViewTextBoxColumn();
			PanelTop.SuspendLayout();
			PanelMain.SuspendLayout();
			PanelCheckIn.SuspendLayout();
			PanelReservation.SuspendLayout();
			PanelCancel.SuspendLayout();
			PanelMember.SuspendLayout();
			((ISupportInitialize)DataGridView1).BeginInit();
			SuspendLayout();
			// 
			// Timer1
			// 
			Timer1.Interval = 10000;
			// 
			// TimerMiFare
			// 
			TimerMiFare.Interval = 500;
			// 
			// TimerGateOpen
			// 
			TimerGateOpen.Interval = 1500;
			// 
			// Timer3
			// 
			Timer3.Interval = 2000;
			// 
			// DLPlanner1
			// 
			DLPlanner1.DataSetName = "DLPlanner";
			// 
			// DLMember1
			// 
			DLMember1.DataSetName = "DLMember";
			// 
			// General1
			// 
			General1.DataSetName = "DLGeneral";
			// 
			// BindingSource1
			// 
			BindingSource1.DataSource = DLPlanner1;
			// 
			// BindingSource2
			// 
			BindingSource2.DataSource = DLMember1;
			// 
			// printReservation
			// 
			printReservation.DocumentName = "Reservation";
			// 
			// PrintCurrentReservations
			// 
			PrintCurrentReservations.DocumentName = "Reservations";
			// 
			// NotifyIcon1
			// 
			NotifyIcon1.Text = "Club CheckIn";
			NotifyIcon1.Visible = true;
			// 
			// PanelTop
			// 
			PanelTop.BackColor = Color.White;
			PanelTop.Dock = DockStyle.Top;
			PanelTop.Size = new Size(1024, 90);
			PanelTop.TabIndex = 0;
			PanelTop.Name = "PanelTop";
			PanelTop.Controls.Add(PictureBox1);
			PanelTop.Controls.Add(lblgreeting);
			PanelTop.Controls.Add(picDalvezo);
			PanelTop.Controls.Add(txtMessageToAll);
			PanelTop.Controls.Add(txtClock);
			// 
			// PictureBox1
			// 
			PictureBox1.Location = new Point(10, 5);
			PictureBox1.Size = new Size(160, 80);
			PictureBox1.SizeMode = PictureBoxSizeMode.Zoom;
			PictureBox1.TabStop = false;
			PictureBox1.Name = "PictureBox1";
			// 
			// lblgreeting
			// 
			lblgreeting.Font = new Font("Segoe UI", 18f, FontStyle.Bold);
			lblgreeting.Location = new Point(180, 8);
			lblgreeting.Size = new Size(560, 36);
			lblgreeting.Tag = "*";
			lblgreeting.Visible = false;
			lblgreeting.Name = "lblgreeting";
			// 
			// txtMessageToAll
			// 
			txtMessageToAll.Font = new Font("Segoe UI", 12f);
			txtMessageToAll.ForeColor = Color.DarkRed;
			txtMessageToAll.Location = new Point(180, 50);
			txtMessageToAll.Size = new Size(560, 32);
			txtMessageToAll.Tag = "*";
			txtMessageToAll.Name = "txtMessageToAll";
			// 
			// txtClock
			// 
			txtClock.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			txtClock.Font = new Font("Segoe UI", 26f, FontStyle.Bold);
			txtClock.Location = new Point(800, 5);
			txtClock.Size = new Size(210, 55);
			txtClock.Tag = "*";
			txtClock.TextAlign = ContentAlignment.MiddleRight;
			txtClock.Name = "txtClock";
			// 
			// picDalvezo
			// 
			picDalvezo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			picDalvezo.Location = new Point(750, 5);
			picDalvezo.Size = new Size(45, 80);
			picDalvezo.SizeMode = PictureBoxSizeMode.Zoom;
			picDalvezo.TabStop = false;
			picDalvezo.Visible = false;
			picDalvezo.Name = "picDalvezo";
			// 
			// PanelMain
			// 
			PanelMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			PanelMain.BackColor = Color.White;
			PanelMain.Location = new Point(0, 90);
			PanelMain.Size = new Size(1024, 678);
			PanelMain.TabIndex = 1;
			PanelMain.Name = "PanelMain";
			PanelMain.Controls.Add(PanelCheckIn);
			PanelMain.Controls.Add(PanelReservation);
			PanelMain.Controls.Add(PanelCancel);
			PanelMain.Controls.Add(PanelMember);
			// 
			// PanelCheckIn
			// 
			PanelCheckIn.Dock = DockStyle.Fill;
			PanelCheckIn.TabIndex = 0;
			PanelCheckIn.Name = "PanelCheckIn";
			PanelCheckIn.Controls.Add(DialogCtrl1);
			PanelCheckIn.Controls.Add(LabelPoints);
			PanelCheckIn.Controls.Add(txtValid);
			PanelCheckIn.Controls.Add(txtValid2);
			PanelCheckIn.Controls.Add(MemberPicture);
			PanelCheckIn.Controls.Add(txtWelcome);
			PanelCheckIn.Controls.Add(PictureBoxFingerPrint);
			PanelCheckIn.Controls.Add(ProgressBarFingerPrints);
			PanelCheckIn.Controls.Add(PictureMovie);
			PanelCheckIn.Controls.Add(Label4);
			PanelCheckIn.Controls.Add(MaskId);
			PanelCheckIn.Controls.Add(btnBook);
			PanelCheckIn.Controls.Add(btnMyReservations);
			PanelCheckIn.Controls.Add(btnMemberInfo);
			PanelCheckIn.Controls.Add(btnReady);
			PanelCheckIn.Controls.Add(btnEmpCheckIn);
			PanelCheckIn.Controls.Add(btnEmpCheckOut);
			PanelCheckIn.Controls.Add(btnInfo);
			PanelCheckIn.Controls.Add(btnClose);
			PanelCheckIn.Controls.Add(btnClose2);
			// 
			// txtWelcome
			// 
			txtWelcome.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			txtWelcome.Font = new Font("Segoe UI", 28f, FontStyle.Bold);
			txtWelcome.ForeColor = Color.SteelBlue;
			txtWelcome.Location = new Point(0, 0);
			txtWelcome.Size = new Size(1024, 180);
			txtWelcome.Tag = "*";
			txtWelcome.TextAlign = ContentAlignment.MiddleCenter;
			txtWelcome.Name = "txtWelcome";
			// 
			// MemberPicture
			// 
			MemberPicture.Location = new Point(20, 190);
			MemberPicture.Size = new Size(200, 240);
			MemberPicture.SizeMode = PictureBoxSizeMode.Zoom;
			MemberPicture.TabStop = false;
			MemberPicture.Visible = false;
			MemberPicture.Name = "MemberPicture";
			// 
			// txtValid
			// 
			txtValid.BackColor = Color.White;
			txtValid.Font = new Font("Segoe UI", 20f, FontStyle.Bold);
			txtValid.Location = new Point(240, 190);
			txtValid.Size = new Size(760, 90);
			txtValid.Tag = "*";
			txtValid.TextAlign = ContentAlignment.MiddleCenter;
			txtValid.Visible = false;
			txtValid.Name = "txtValid";
			// 
			// txtValid2
			// 
			txtValid2.Font = new Font("Segoe UI", 16f);
			txtValid2.Location = new Point(240, 290);
			txtValid2.Size = new Size(760, 60);
			txtValid2.Tag = "*";
			txtValid2.TextAlign = ContentAlignment.MiddleCenter;
			txtValid2.Visible = false;
			txtValid2.Name = "txtValid2";
			// 
			// LabelPoints
			// 
			LabelPoints.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			LabelPoints.Location = new Point(800, 360);
			LabelPoints.Size = new Size(200, 40);
			LabelPoints.Tag = "*";
			LabelPoints.TextAlign = ContentAlignment.MiddleRight;
			LabelPoints.Visible = false;
			LabelPoints.Name = "LabelPoints";
			// 
			// DialogCtrl1
			// 
			DialogCtrl1.Location = new Point(112, 420);
			DialogCtrl1.Size = new Size(799, 150);
			DialogCtrl1.Visible = false;
			DialogCtrl1.Name = "DialogCtrl1";
			// 
			// PictureBoxFingerPrint
			// 
			PictureBoxFingerPrint.Location = new Point(20, 440);
			PictureBoxFingerPrint.Size = new Size(120, 150);
			PictureBoxFingerPrint.SizeMode = PictureBoxSizeMode.Zoom;
			PictureBoxFingerPrint.TabStop = false;
			PictureBoxFingerPrint.Visible = false;
			PictureBoxFingerPrint.Name = "PictureBoxFingerPrint";
			// 
			// ProgressBarFingerPrints
			// 
			ProgressBarFingerPrints.Location = new Point(20, 600);
			ProgressBarFingerPrints.Size = new Size(200, 20);
			ProgressBarFingerPrints.Visible = false;
			ProgressBarFingerPrints.Name = "ProgressBarFingerPrints";
			// 
			// PictureMovie
			// 
			PictureMovie.Location = new Point(800, 420);
			PictureMovie.Size = new Size(200, 150);
			PictureMovie.SizeMode = PictureBoxSizeMode.Zoom;
			PictureMovie.TabStop = false;
			PictureMovie.Visible = false;
			PictureMovie.Name = "PictureMovie";
			// 
			// Label4
			// 
			Label4.Font = new Font("Segoe UI", 10f);
			Label4.Location = new Point(20, 634);
			Label4.Size = new Size(40, 22);
			Label4.Text = "Id";
			Label4.Name = "Label4";
			// 
			// MaskId
			// 
			MaskId.Font = new Font("Segoe UI", 12f);
			MaskId.Location = new Point(60, 630);
			MaskId.Size = new Size(200, 29);
			MaskId.TabIndex = 0;
			MaskId.Name = "MaskId";
			// 
			// btnBook
			// 
			btnBook.BackColor = Color.LightSkyBlue;
			btnBook.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnBook.Location = new Point(240, 560);
			btnBook.Size = new Size(180, 60);
			btnBook.Visible = false;
			btnBook.Name = "btnBook";
			// 
			// btnMyReservations
			// 
			btnMyReservations.BackColor = Color.LightSkyBlue;
			btnMyReservations.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnMyReservations.Location = new Point(430, 560);
			btnMyReservations.Size = new Size(180, 60);
			btnMyReservations.Visible = false;
			btnMyReservations.Name = "btnMyReservations";
			// 
			// btnMemberInfo
			// 
			btnMemberInfo.BackColor = Color.LightSkyBlue;
			btnMemberInfo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnMemberInfo.Location = new Point(620, 560);
			btnMemberInfo.Size = new Size(180, 60);
			btnMemberInfo.Visible = false;
			btnMemberInfo.Name = "btnMemberInfo";
			// 
			// btnReady
			// 
			btnReady.BackColor = Color.LightSkyBlue;
			btnReady.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnReady.Location = new Point(810, 560);
			btnReady.Size = new Size(180, 60);
			btnReady.Visible = false;
			btnReady.Name = "btnReady";
			// 
			// btnEmpCheckIn
			// 
			btnEmpCheckIn.BackColor = Color.LightGreen;
			btnEmpCheckIn.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnEmpCheckIn.Location = new Point(240, 480);
			btnEmpCheckIn.Size = new Size(180, 60);
			btnEmpCheckIn.Visible = false;
			btnEmpCheckIn.Name = "btnEmpCheckIn";
			// 
			// btnEmpCheckOut
			// 
			btnEmpCheckOut.BackColor = Color.LightSalmon;
			btnEmpCheckOut.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnEmpCheckOut.Location = new Point(430, 480);
			btnEmpCheckOut.Size = new Size(180, 60);
			btnEmpCheckOut.Visible = false;
			btnEmpCheckOut.Name = "btnEmpCheckOut";
			// 
			// btnInfo
			// 
			btnInfo.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnInfo.Location = new Point(810, 480);
			btnInfo.Size = new Size(180, 60);
			btnInfo.Visible = false;
			btnInfo.Name = "btnInfo";
			// 
			// btnClose
			// 
			btnClose.Font = new Font("Segoe UI", 10f);
			btnClose.Location = new Point(830, 630);
			btnClose.Size = new Size(80, 30);
			btnClose.Visible = false;
			btnClose.Name = "btnClose";
			// 
			// btnClose2
			// 
			btnClose2.Font = new Font("Segoe UI", 10f);
			btnClose2.Location = new Point(920, 630);
			btnClose2.Size = new Size(80, 30);
			btnClose2.Visible = false;
			btnClose2.Name = "btnClose2";
			// 
			// PanelReservation
			// 
			PanelReservation.Dock = DockStyle.Fill;
			PanelReservation.TabIndex = 1;
			PanelReservation.Visible = false;
			PanelReservation.Name = "PanelReservation";
			PanelReservation.Controls.Add(lblSelectType);
			PanelReservation.Controls.Add(lblSelectActivity);
			PanelReservation.Controls.Add(lblSelectDate);
			PanelReservation.Controls.Add(CalendarGroupButton1);
			PanelReservation.Controls.Add(CalendarGroupButton2);
			PanelReservation.Controls.Add(CalendarGroupButton3);
			PanelReservation.Controls.Add(CalendarGroupButton4);
			PanelReservation.Controls.Add(CalendarGroupButton5);
			PanelReservation.Controls.Add(CalendarGroupButton6);
			PanelReservation.Controls.Add(CalendarGroupButton7);
			PanelReservation.Controls.Add(CalendarGroupButton8);
			PanelReservation.Controls.Add(btn1);
			PanelReservation.Controls.Add(btn2);
			PanelReservation.Controls.Add(btn3);
			PanelReservation.Controls.Add(btn4);
			PanelReservation.Controls.Add(btn5);
			PanelReservation.Controls.Add(btn6);
			PanelReservation.Controls.Add(btn7);
			PanelReservation.Controls.Add(btn8);
			PanelReservation.Controls.Add(btnUpAct);
			PanelReservation.Controls.Add(btnDownAct);
			PanelReservation.Controls.Add(MonthReservationCalendar);
			PanelReservation.Controls.Add(btnPreviousDate);
			PanelReservation.Controls.Add(btnNextDate);
			PanelReservation.Controls.Add(btnReady2);
			// 
			// lblSelectType
			// 
			lblSelectType.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			lblSelectType.Location = new Point(20, 10);
			lblSelectType.Size = new Size(220, 30);
			lblSelectType.Name = "lblSelectType";
			// 
			// lblSelectActivity
			// 
			lblSelectActivity.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			lblSelectActivity.Location = new Point(260, 10);
			lblSelectActivity.Size = new Size(400, 30);
			lblSelectActivity.Name = "lblSelectActivity";
			// 
			// lblSelectDate
			// 
			lblSelectDate.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			lblSelectDate.Location = new Point(750, 10);
			lblSelectDate.Size = new Size(250, 30);
			lblSelectDate.Name = "lblSelectDate";
			// 
			// CalendarGroupButton1
			// 
			CalendarGroupButton1.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			CalendarGroupButton1.Location = new Point(20, 45);
			CalendarGroupButton1.Size = new Size(220, 56);
			CalendarGroupButton1.Visible = false;
			CalendarGroupButton1.Name = "CalendarGroupButton1";
			// 
			// CalendarGroupButton2
			// 
			CalendarGroupButton2.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			CalendarGroupButton2.Location = new Point(20, 107);
			CalendarGroupButton2.Size = new Size(220, 56);
			CalendarGroupButton2.Visible = false;
			CalendarGroupButton2.Name = "CalendarGroupButton2";
			// 
			// CalendarGroupButton3
			// 
			CalendarGroupButton3.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			CalendarGroupButton3.Location = new Point(20, 169);
			CalendarGroupButton3.Size = new Size(220, 56);
			CalendarGroupButton3.Visible = false;
			CalendarGroupButton3.Name = "CalendarGroupButton3";
			CalendarGroupButton3.Click += btnCalGroupId_Click;
			// 
			// CalendarGroupButton4
			// 
			CalendarGroupButton4.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			CalendarGroupButton4.Location = new Point(20, 231);
			CalendarGroupButton4.Size = new Size(220, 56);
			CalendarGroupButton4.Visible = false;
			CalendarGroupButton4.Name = "CalendarGroupButton4";
			CalendarGroupButton4.Click += btnCalGroupId_Click;
			// 
			// CalendarGroupButton5
			// 
			CalendarGroupButton5.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			CalendarGroupButton5.Location = new Point(20, 293);
			CalendarGroupButton5.Size = new Size(220, 56);
			CalendarGroupButton5.Visible = false;
			CalendarGroupButton5.Name = "CalendarGroupButton5";
			// 
			// CalendarGroupButton6
			// 
			CalendarGroupButton6.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			CalendarGroupButton6.Location = new Point(20, 355);
			CalendarGroupButton6.Size = new Size(220, 56);
			CalendarGroupButton6.Visible = false;
			CalendarGroupButton6.Name = "CalendarGroupButton6";
			// 
			// CalendarGroupButton7
			// 
			CalendarGroupButton7.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			CalendarGroupButton7.Location = new Point(20, 417);
			CalendarGroupButton7.Size = new Size(220, 56);
			CalendarGroupButton7.Visible = false;
			CalendarGroupButton7.Name = "CalendarGroupButton7";
			// 
			// CalendarGroupButton8
			// 
			CalendarGroupButton8.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			CalendarGroupButton8.Location = new Point(20, 479);
			CalendarGroupButton8.Size = new Size(220, 56);
			CalendarGroupButton8.Visible = false;
			CalendarGroupButton8.Name = "CalendarGroupButton8";
			// 
			// btn1
			// 
			btn1.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btn1.Location = new Point(260, 45);
			btn1.Size = new Size(400, 56);
			btn1.TextAlign = ContentAlignment.TopCenter;
			btn1.Visible = false;
			btn1.Name = "btn1";
			btn1.Click += btnReservation_Click;
			// 
			// btn2
			// 
			btn2.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btn2.Location = new Point(260, 107);
			btn2.Size = new Size(400, 56);
			btn2.TextAlign = ContentAlignment.TopCenter;
			btn2.Visible = false;
			btn2.Name = "btn2";
			btn2.Click += btnReservation_Click;
			// 
			// btn3
			// 
			btn3.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btn3.Location = new Point(260, 169);
			btn3.Size = new Size(400, 56);
			btn3.TextAlign = ContentAlignment.TopCenter;
			btn3.Visible = false;
			btn3.Name = "btn3";
			btn3.Click += btnReservation_Click;
			// 
			// btn4
			// 
			btn4.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btn4.Location = new Point(260, 231);
			btn4.Size = new Size(400, 56);
			btn4.TextAlign = ContentAlignment.TopCenter;
			btn4.Visible = false;
			btn4.Name = "btn4";
			btn4.Click += btnReservation_Click;
			// 
			// btn5
			// 
			btn5.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btn5.Location = new Point(260, 293);
			btn5.Size = new Size(400, 56);
			btn5.TextAlign = ContentAlignment.TopCenter;
			btn5.Visible = false;
			btn5.Name = "btn5";
			btn5.Click += btnReservation_Click;
			// 
			// btn6
			// 
			btn6.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btn6.Location = new Point(260, 355);
			btn6.Size = new Size(400, 56);
			btn6.TextAlign = ContentAlignment.TopCenter;
			btn6.Visible = false;
			btn6.Name = "btn6";
			btn6.Click += btnReservation_Click;
			// 
			// btn7
			// 
			btn7.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btn7.Location = new Point(260, 417);
			btn7.Size = new Size(400, 56);
			btn7.TextAlign = ContentAlignment.TopCenter;
			btn7.Visible = false;
			btn7.Name = "btn7";
			btn7.Click += btnReservation_Click;
			// 
			// btn8
			// 
			btn8.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btn8.Location = new Point(260, 479);
			btn8.Size = new Size(400, 56);
			btn8.TextAlign = ContentAlignment.TopCenter;
			btn8.Visible = false;
			btn8.Name = "btn8";
			btn8.Click += btnReservation_Click;
			// 
			// btnUpAct
			// 
			btnUpAct.Font = new Font("Segoe UI", 16f, FontStyle.Bold);
			btnUpAct.Location = new Point(670, 45);
			btnUpAct.Size = new Size(60, 56);
			btnUpAct.Text = "▲";
			btnUpAct.Tag = "*";
			btnUpAct.Visible = false;
			btnUpAct.Name = "btnUpAct";
			// 
			// btnDownAct
			// 
			btnDownAct.Font = new Font("Segoe UI", 16f, FontStyle.Bold);
			btnDownAct.Location = new Point(670, 479);
			btnDownAct.Size = new Size(60, 56);
			btnDownAct.Text = "▼";
			btnDownAct.Tag = "*";
			btnDownAct.Visible = false;
			btnDownAct.Name = "btnDownAct";
			// 
			// MonthReservationCalendar
			// 
			MonthReservationCalendar.Location = new Point(750, 45);
			MonthReservationCalendar.Name = "MonthReservationCalendar";
			// 
			// btnPreviousDate
			// 
			btnPreviousDate.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btnPreviousDate.Location = new Point(750, 230);
			btnPreviousDate.Size = new Size(120, 50);
			btnPreviousDate.Name = "btnPreviousDate";
			// 
			// btnNextDate
			// 
			btnNextDate.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			btnNextDate.Location = new Point(880, 230);
			btnNextDate.Size = new Size(120, 50);
			btnNextDate.Name = "btnNextDate";
			// 
			// btnReady2
			// 
			btnReady2.BackColor = Color.LightSkyBlue;
			btnReady2.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnReady2.Location = new Point(20, 600);
			btnReady2.Size = new Size(180, 60);
			btnReady2.Name = "btnReady2";
			// 
			// PanelCancel
			// 
			PanelCancel.Dock = DockStyle.Fill;
			PanelCancel.TabIndex = 2;
			PanelCancel.Visible = false;
			PanelCancel.Name = "PanelCancel";
			PanelCancel.Controls.Add(DataGridView1);
			PanelCancel.Controls.Add(btnTicket);
			PanelCancel.Controls.Add(btnCancel);
			PanelCancel.Controls.Add(btnConfirm);
			PanelCancel.Controls.Add(btnready5);
			// 
			// DataGridView1
			// 
			DataGridView1.AllowUserToAddRows = false;
			DataGridView1.AllowUserToDeleteRows = false;
			DataGridView1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			DataGridView1.BackgroundColor = Color.White;
			DataGridView1.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			DataGridView1.Font = new Font("Segoe UI", 12f);
			DataGridView1.Location = new Point(20, 20);
			DataGridView1.MultiSelect = false;
			DataGridView1.ReadOnly = true;
			DataGridView1.RowHeadersVisible = false;
			DataGridView1.RowTemplate.Height = 40;
			DataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
			DataGridView1.Size = new Size(980, 520);
			DataGridView1.Name = "DataGridView1";
			DataGridView1.Columns.AddRange(new DataGridViewColumn[] { set_sequence_no, lblDate, lblStart, lblDescription, lblroom, lblQuantity, lblBookedOn, cal_id });
			// 
			// set_sequence_no
			// 
			set_sequence_no.HeaderText = "set_sequence_no";
			set_sequence_no.Visible = false;
			set_sequence_no.Name = "set_sequence_no";
			// 
			// lblDate
			// 
			lblDate.HeaderText = "lblDate";
			lblDate.Width = 120;
			lblDate.Name = "lblDate";
			// 
			// lblStart
			// 
			lblStart.HeaderText = "lblStart";
			lblStart.Width = 90;
			lblStart.Name = "lblStart";
			// 
			// lblDescription
			// 
			lblDescription.HeaderText = "lblDescription";
			lblDescription.Width = 330;
			lblDescription.Name = "lblDescription";
			// 
			// lblroom
			// 
			lblroom.HeaderText = "lblroom";
			lblroom.Width = 170;
			lblroom.Name = "lblroom";
			// 
			// lblQuantity
			// 
			lblQuantity.HeaderText = "lblQuantity";
			lblQuantity.Width = 80;
			lblQuantity.Name = "lblQuantity";
			// 
			// lblBookedOn
			// 
			lblBookedOn.HeaderText = "lblBookedOn";
			lblBookedOn.Width = 170;
			lblBookedOn.Name = "lblBookedOn";
			// 
			// cal_id
			// 
			cal_id.HeaderText = "cal_id";
			cal_id.Visible = false;
			cal_id.Name = "cal_id";
			// 
			// btnTicket
			// 
			btnTicket.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnTicket.BackColor = Color.LightSkyBlue;
			btnTicket.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnTicket.Location = new Point(20, 560);
			btnTicket.Size = new Size(180, 60);
			btnTicket.Name = "btnTicket";
			// 
			// btnCancel
			// 
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnCancel.BackColor = Color.LightSkyBlue;
			btnCancel.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnCancel.Location = new Point(210, 560);
			btnCancel.Size = new Size(180, 60);
			btnCancel.Name = "btnCancel";
			// 
			// btnConfirm
			// 
			btnConfirm.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnConfirm.BackColor = Color.LightSkyBlue;
			btnConfirm.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnConfirm.Location = new Point(400, 560);
			btnConfirm.Size = new Size(180, 60);
			btnConfirm.Name = "btnConfirm";
			// 
			// btnready5
			// 
			btnready5.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnready5.BackColor = Color.LightSkyBlue;
			btnready5.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnready5.Location = new Point(820, 560);
			btnready5.Size = new Size(180, 60);
			btnready5.Name = "btnready5";
			// 
			// PanelMember
			// 
			PanelMember.Dock = DockStyle.Fill;
			PanelMember.TabIndex = 3;
			PanelMember.Visible = false;
			PanelMember.Name = "PanelMember";
			PanelMember.Controls.Add(lblName);
			PanelMember.Controls.Add(MemberName);
			PanelMember.Controls.Add(lblMemberId);
			PanelMember.Controls.Add(MemberId);
			PanelMember.Controls.Add(lblAddress);
			PanelMember.Controls.Add(memberAddress);
			PanelMember.Controls.Add(lblDayOfBirth);
			PanelMember.Controls.Add(memberBirthday);
			PanelMember.Controls.Add(lblTelephone);
			PanelMember.Controls.Add(MemberPhoneNbr);
			PanelMember.Controls.Add(lblMobile);
			PanelMember.Controls.Add(Membermobile);
			PanelMember.Controls.Add(lblEmail);
			PanelMember.Controls.Add(MemberEmail);
			PanelMember.Controls.Add(lblMemberSince);
			PanelMember.Controls.Add(MemberCreatedOn);
			PanelMember.Controls.Add(lblLastVisit);
			PanelMember.Controls.Add(MemberLastVisit);
			PanelMember.Controls.Add(lblCurrentSubscription);
			PanelMember.Controls.Add(memberSub);
			PanelMember.Controls.Add(lblCredit);
			PanelMember.Controls.Add(memberCredit);
			PanelMember.Controls.Add(lblpoints);
			PanelMember.Controls.Add(memberPoints);
			PanelMember.Controls.Add(lblStatus);
			PanelMember.Controls.Add(txtStatus);
			PanelMember.Controls.Add(btnready4);
			// 
			// lblName
			// 
			lblName.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblName.Location = new Point(20, 20);
			lblName.Size = new Size(250, 32);
			lblName.Name = "lblName";
			// 
			// MemberName
			// 
			MemberName.BorderStyle = BorderStyle.None;
			MemberName.Font = new Font("Segoe UI", 12f);
			MemberName.Location = new Point(280, 20);
			MemberName.ReadOnly = true;
			MemberName.Size = new Size(700, 32);
			MemberName.Name = "MemberName";
			// 
			// lblMemberId
			// 
			lblMemberId.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblMemberId.Location = new Point(20, 60);
			lblMemberId.Size = new Size(250, 32);
			lblMemberId.Name = "lblMemberId";
			// 
			// MemberId
			// 
			MemberId.BorderStyle = BorderStyle.None;
			MemberId.Font = new Font("Segoe UI", 12f);
			MemberId.Location = new Point(280, 60);
			MemberId.ReadOnly = true;
			MemberId.Size = new Size(700, 32);
			MemberId.Name = "MemberId";
			// 
			// lblAddress
			// 
			lblAddress.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblAddress.Location = new Point(20, 100);
			lblAddress.Size = new Size(250, 32);
			lblAddress.Name = "lblAddress";
			// 
			// memberAddress
			// 
			memberAddress.BorderStyle = BorderStyle.None;
			memberAddress.Font = new Font("Segoe UI", 12f);
			memberAddress.Location = new Point(280, 100);
			memberAddress.ReadOnly = true;
			memberAddress.Size = new Size(700, 32);
			memberAddress.Name = "memberAddress";
			// 
			// lblDayOfBirth
			// 
			lblDayOfBirth.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblDayOfBirth.Location = new Point(20, 140);
			lblDayOfBirth.Size = new Size(250, 32);
			lblDayOfBirth.Name = "lblDayOfBirth";
			// 
			// memberBirthday
			// 
			memberBirthday.BorderStyle = BorderStyle.None;
			memberBirthday.Font = new Font("Segoe UI", 12f);
			memberBirthday.Location = new Point(280, 140);
			memberBirthday.ReadOnly = true;
			memberBirthday.Size = new Size(700, 32);
			memberBirthday.Name = "memberBirthday";
			// 
			// lblTelephone
			// 
			lblTelephone.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblTelephone.Location = new Point(20, 180);
			lblTelephone.Size = new Size(250, 32);
			lblTelephone.Name = "lblTelephone";
			// 
			// MemberPhoneNbr
			// 
			MemberPhoneNbr.BorderStyle = BorderStyle.None;
			MemberPhoneNbr.Font = new Font("Segoe UI", 12f);
			MemberPhoneNbr.Location = new Point(280, 180);
			MemberPhoneNbr.ReadOnly = true;
			MemberPhoneNbr.Size = new Size(700, 32);
			MemberPhoneNbr.Name = "MemberPhoneNbr";
			// 
			// lblMobile
			// 
			lblMobile.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblMobile.Location = new Point(20, 220);
			lblMobile.Size = new Size(250, 32);
			lblMobile.Name = "lblMobile";
			// 
			// Membermobile
			// 
			Membermobile.BorderStyle = BorderStyle.None;
			Membermobile.Font = new Font("Segoe UI", 12f);
			Membermobile.Location = new Point(280, 220);
			Membermobile.ReadOnly = true;
			Membermobile.Size = new Size(700, 32);
			Membermobile.Name = "Membermobile";
			// 
			// lblEmail
			// 
			lblEmail.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblEmail.Location = new Point(20, 260);
			lblEmail.Size = new Size(250, 32);
			lblEmail.Name = "lblEmail";
			// 
			// MemberEmail
			// 
			MemberEmail.BorderStyle = BorderStyle.None;
			MemberEmail.Font = new Font("Segoe UI", 12f);
			MemberEmail.Location = new Point(280, 260);
			MemberEmail.ReadOnly = true;
			MemberEmail.Size = new Size(700, 32);
			MemberEmail.Name = "MemberEmail";
			// 
			// lblMemberSince
			// 
			lblMemberSince.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblMemberSince.Location = new Point(20, 300);
			lblMemberSince.Size = new Size(250, 32);
			lblMemberSince.Name = "lblMemberSince";
			// 
			// MemberCreatedOn
			// 
			MemberCreatedOn.BorderStyle = BorderStyle.None;
			MemberCreatedOn.Font = new Font("Segoe UI", 12f);
			MemberCreatedOn.Location = new Point(280, 300);
			MemberCreatedOn.ReadOnly = true;
			MemberCreatedOn.Size = new Size(700, 32);
			MemberCreatedOn.Name = "MemberCreatedOn";
			// 
			// lblLastVisit
			// 
			lblLastVisit.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblLastVisit.Location = new Point(20, 340);
			lblLastVisit.Size = new Size(250, 32);
			lblLastVisit.Name = "lblLastVisit";
			// 
			// MemberLastVisit
			// 
			MemberLastVisit.BorderStyle = BorderStyle.None;
			MemberLastVisit.Font = new Font("Segoe UI", 12f);
			MemberLastVisit.Location = new Point(280, 340);
			MemberLastVisit.ReadOnly = true;
			MemberLastVisit.Size = new Size(700, 32);
			MemberLastVisit.Name = "MemberLastVisit";
			// 
			// lblCurrentSubscription
			// 
			lblCurrentSubscription.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblCurrentSubscription.Location = new Point(20, 380);
			lblCurrentSubscription.Size = new Size(250, 32);
			lblCurrentSubscription.Name = "lblCurrentSubscription";
			// 
			// memberSub
			// 
			memberSub.BorderStyle = BorderStyle.None;
			memberSub.Font = new Font("Segoe UI", 12f);
			memberSub.Location = new Point(280, 380);
			memberSub.ReadOnly = true;
			memberSub.Size = new Size(700, 32);
			memberSub.Name = "memberSub";
			// 
			// lblCredit
			// 
			lblCredit.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblCredit.Location = new Point(20, 420);
			lblCredit.Size = new Size(250, 32);
			lblCredit.Name = "lblCredit";
			// 
			// memberCredit
			// 
			memberCredit.BorderStyle = BorderStyle.None;
			memberCredit.Font = new Font("Segoe UI", 12f);
			memberCredit.Location = new Point(280, 420);
			memberCredit.ReadOnly = true;
			memberCredit.Size = new Size(700, 32);
			memberCredit.Name = "memberCredit";
			// 
			// lblpoints
			// 
			lblpoints.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblpoints.Location = new Point(20, 460);
			lblpoints.Size = new Size(250, 32);
			lblpoints.Name = "lblpoints";
			// 
			// memberPoints
			// 
			memberPoints.BorderStyle = BorderStyle.None;
			memberPoints.Font = new Font("Segoe UI", 12f);
			memberPoints.Location = new Point(280, 460);
			memberPoints.ReadOnly = true;
			memberPoints.Size = new Size(700, 32);
			memberPoints.Name = "memberPoints";
			// 
			// lblStatus
			// 
			lblStatus.Font = new Font("Segoe UI", 12f, FontStyle.Bold);
			lblStatus.Location = new Point(20, 500);
			lblStatus.Size = new Size(250, 32);
			lblStatus.Name = "lblStatus";
			// 
			// txtStatus
			// 
			txtStatus.BorderStyle = BorderStyle.None;
			txtStatus.Font = new Font("Segoe UI", 12f);
			txtStatus.Location = new Point(280, 500);
			txtStatus.ReadOnly = true;
			txtStatus.Size = new Size(700, 32);
			txtStatus.Name = "txtStatus";
			// 
			// btnready4
			// 
			btnready4.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnready4.BackColor = Color.LightSkyBlue;
			btnready4.Font = new Font("Segoe UI", 14f, FontStyle.Bold);
			btnready4.Location = new Point(820, 560);
			btnready4.Size = new Size(180, 60);
			btnready4.Name = "btnready4";
			// 
			// txtLogging
			// 
			txtLogging.Dock = DockStyle.Bottom;
			txtLogging.Font = new Font("Consolas", 8f);
			txtLogging.ReadOnly = true;
			txtLogging.Size = new Size(1024, 150);
			txtLogging.Tag = "*";
			txtLogging.Visible = false;
			txtLogging.Name = "txtLogging";
			// 
			// Main
			// 
			AutoScaleMode = AutoScaleMode.None;
			BackColor = Color.White;
			ClientSize = new Size(1024, 768);
			Controls.Add(PanelMain);
			Controls.Add(txtLogging);
			Controls.Add(PanelTop);
			FormBorderStyle = FormBorderStyle.None;
			KeyPreview = true;
			Name = "Main";
			StartPosition = FormStartPosition.CenterScreen;
			Text = "Club CheckIn";
			((ISupportInitialize)DataGridView1).EndInit();
			PanelMember.ResumeLayout(false);
			PanelCancel.ResumeLayout(false);
			PanelReservation.ResumeLayout(false);
			PanelCheckIn.ResumeLayout(false);
			PanelMain.ResumeLayout(false);
			PanelTop.ResumeLayout(false);
			ResumeLayout(false);
		}
	}
}
