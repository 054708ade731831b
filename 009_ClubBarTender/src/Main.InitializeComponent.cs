using System.Drawing;
using System.Windows.Forms;
using Drabezo.TorveNo.DataLayer;

namespace ClubBarTender
{
    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        /// <summary>
        /// Creates the controls Main declares and lays them out: the tool strips at top and bottom,
        /// the bar layout on the left and the sale with totals and pads on the right. Assigning each
        /// control to its property hooks its events. Texts are set after logon (Translate).
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough()]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            lblModule = new ToolStripDropDownButton();
            ToolStripSeparator1 = new ToolStripSeparator();
            btnLock = new ToolStripButton();
            ToolStripSeparator4 = new ToolStripSeparator();
            lblMember = new ToolStripButton();
            btnSearch = new ToolStripButton();
            ToolStripSeparator5 = new ToolStripSeparator();
            btnOpengate = new ToolStripButton();
            btnOpenGateOut = new ToolStripButton();
            ToolStripSeparatorOpenDrawer = new ToolStripSeparator();
            btnCashOperations = new ToolStripDropDownButton();
            ToolStripSeparator7 = new ToolStripSeparator();
            btnCoupon = new ToolStripDropDownButton();
            ToolStripSeparator8 = new ToolStripSeparator();
            btnPrint = new ToolStripDropDownButton();
            ToolStripSeparatorPrint2 = new ToolStripSeparator();
            btnFilterToday1 = new ToolStripDropDownButton();
            ToolStripSeparatorFilterToday1 = new ToolStripSeparator();
            btnFilterToday2 = new ToolStripDropDownButton();
            ToolStripSeparatorFilterToday2 = new ToolStripSeparator();
            btnStock = new ToolStripButton();
            ToolStripSeparatorStock = new ToolStripSeparator();
            btnShopMaster = new ToolStripButton();
            ToolStripSeparator9 = new ToolStripSeparator();
            btnResetWindow = new ToolStripButton();
            ToolStripSeparator10 = new ToolStripSeparator();
            btnClose = new ToolStripButton();
            btnUp = new ToolStripButton();
            btnDown = new ToolStripButton();
            ToolStripSeparator11 = new ToolStripSeparator();
            btnUndo = new ToolStripButton();
            ToolStripSeparatorUndo = new ToolStripSeparator();
            lblDiscount = new ToolStripButton();
            ToolStripSeparator12 = new ToolStripSeparator();
            btnToTable = new ToolStripButton();
            ToolStripSeparatorToTable = new ToolStripSeparator();
            lblOpen = new ToolStripButton();
            ToolStripSeparator13 = new ToolStripSeparator();
            btnTicket = new ToolStripButton();
            btnPrint2 = new ToolStripButton();
            btnClearNumPad = new ToolStripButton();
            ToolStripSeparatorCredit = new ToolStripSeparator();
            btnPayWithCredit = new ToolStripButton();
            ToolStripSeparatorBtnPay1 = new ToolStripSeparator();
            btnPay1 = new ToolStripButton();
            ToolStripSeparatorBtnPay2 = new ToolStripSeparator();
            btnPay2 = new ToolStripButton();
            ToolStripSeparatorBtnPay3 = new ToolStripSeparator();
            btnPay3 = new ToolStripButton();
            ToolStripSeparatorBtnPay4 = new ToolStripSeparator();
            btnPay4 = new ToolStripButton();
            ToolStripSeparatorBtnPay5 = new ToolStripSeparator();
            btnPay5 = new ToolStripButton();
            ToolStripSeparatorBtnPay6 = new ToolStripSeparator();
            btnPay6 = new ToolStripButton();
            BtnMoneyIn = new ToolStripMenuItem();
            BtnMoneyOut = new ToolStripMenuItem();
            LblDaystate = new ToolStripMenuItem();
            lblstartbalance = new ToolStripMenuItem();
            lblendbalance = new ToolStripMenuItem();
            lbllast = new ToolStripMenuItem();
            btnAdd = new ToolStripMenuItem();
            lblusecoupon = new ToolStripMenuItem();
            ToolStripMenuItem1 = new ToolStripMenuItem();
            txtEmployee = new ToolStripStatusLabel();
            txtClient = new ToolStripStatusLabel();
            txtLastTx = new ToolStripStatusLabel();
            ToolStripDashBoard = new ToolStripStatusLabel();
            item_id = new DataGridViewTextBoxColumn();
            quantity = new DataGridViewTextBoxColumn();
            paintedname = new DataGridViewTextBoxColumn();
            price = new DataGridViewTextBoxColumn();
            pos_name = new DataGridViewTextBoxColumn();
            vat = new DataGridViewTextBoxColumn();
            discount = new DataGridViewTextBoxColumn();
            before_discount = new DataGridViewTextBoxColumn();
            pay_sequence_no = new DataGridViewTextBoxColumn();
            set_sequence_no = new DataGridViewTextBoxColumn();
            revenueid = new DataGridViewTextBoxColumn();
            revenue = new DataGridViewCheckBoxColumn();
            popup = new DataGridViewCheckBoxColumn();
            popup_default = new DataGridViewTextBoxColumn();
            substract_stock = new DataGridViewCheckBoxColumn();
            timer_item_id = new DataGridViewTextBoxColumn();
            is_coupon = new DataGridViewCheckBoxColumn();
            btnRemove = new Button();
            btn1 = new Button();
            btn2 = new Button();
            btn3 = new Button();
            btn4 = new Button();
            btn5 = new Button();
            btn6 = new Button();
            btn7 = new Button();
            btn8 = new Button();
            btn9 = new Button();
            btn0 = new Button();
            Button3 = new Button();
            Button4 = new Button();
            Button5 = new Button();
            Button6 = new Button();
            Button7 = new Button();
            Button8 = new Button();
            Button11 = new Button();
            Button10 = new Button();
            Button9 = new Button();
            Button12 = new Button();
            lbltotal = new Label();
            txtTotal = new Label();
            lblreceived = new Label();
            txtReceived = new Label();
            lblreturnmoney = new Label();
            txtreturned = new Label();
            lblCredit = new Label();
            btnReceive = new Button();
            btnAddCredit = new Button();
            btnCheckIn = new Button();
            btnShowCheckInToday = new Button();
            ToolStripContainer2 = new ToolStripContainer();
            TopToolstrip = new ToolStrip();
            BottomToolstrip = new ToolStrip();
            StatusStrip1 = new StatusStrip();
            PanelMain = new Panel();
            PanelBody = new Panel();
            Panel1 = new Panel();
            DataGridViewSale = new DataGridView();
            MemberPicture = new PictureBox();
            txtMemberId = new TextBox();
            BarLayoutCtrl1 = new BarLayoutCtrl();
            Pos1 = new DLPos();
            BackgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            PrintQR = new System.Drawing.Printing.PrintDocument();
            PrintTableTicket = new System.Drawing.Printing.PrintDocument();
            PrintTicket = new System.Drawing.Printing.PrintDocument();
            PrintTicketCoupon = new System.Drawing.Printing.PrintDocument();
            MainTimer = new Timer(components);
            TimerMiFare = new Timer(components);
            TimerOrders = new Timer(components);
            ToolTip1 = new ToolTip(components);
            ToolStripContainer2.ContentPanel.SuspendLayout();
            ToolStripContainer2.TopToolStripPanel.SuspendLayout();
            ToolStripContainer2.BottomToolStripPanel.SuspendLayout();
            ToolStripContainer2.SuspendLayout();
            TopToolstrip.SuspendLayout();
            BottomToolstrip.SuspendLayout();
            StatusStrip1.SuspendLayout();
            PanelMain.SuspendLayout();
            PanelBody.SuspendLayout();
            Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)DataGridViewSale).BeginInit();
            ((System.ComponentModel.ISupportInitialize)MemberPicture).BeginInit();
            ((System.ComponentModel.ISupportInitialize)Pos1).BeginInit();
            SuspendLayout();
            // 
            // TopToolstrip
            // 
            TopToolstrip.Dock = DockStyle.None;
            TopToolstrip.GripStyle = ToolStripGripStyle.Hidden;
            TopToolstrip.ImageScalingSize = new Size(32, 32);
            TopToolstrip.Font = new Font("Tahoma", 10f);
            TopToolstrip.Items.AddRange(new ToolStripItem[] { lblModule, ToolStripSeparator1, btnLock, ToolStripSeparator4, lblMember, btnSearch, ToolStripSeparator5, btnOpengate, btnOpenGateOut, ToolStripSeparatorOpenDrawer, btnCashOperations, ToolStripSeparator7, btnCoupon, ToolStripSeparator8, btnPrint, ToolStripSeparatorPrint2, btnFilterToday1, ToolStripSeparatorFilterToday1, btnFilterToday2, ToolStripSeparatorFilterToday2, btnStock, ToolStripSeparatorStock, btnShopMaster, ToolStripSeparator9, btnResetWindow, ToolStripSeparator10, btnClose });
            TopToolstrip.Location = new Point(0, 0);
            TopToolstrip.Name = "TopToolstrip";
            TopToolstrip.Stretch = true;
            TopToolstrip.TabIndex = 0;
            // 
            // lblModule
            // 
            lblModule.Name = "lblModule";
            lblModule.Text = "lblModule";
            lblModule.TextImageRelation = TextImageRelation.ImageAboveText;
            lblModule.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparator1
            // 
            ToolStripSeparator1.Name = "ToolStripSeparator1";
            ToolStripSeparator1.Size = new Size(6, 48);
            // 
            // btnLock
            // 
            btnLock.Name = "btnLock";
            btnLock.Text = "btnLock";
            btnLock.TextImageRelation = TextImageRelation.ImageAboveText;
            btnLock.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparator4
            // 
            ToolStripSeparator4.Name = "ToolStripSeparator4";
            ToolStripSeparator4.Size = new Size(6, 48);
            // 
            // lblMember
            // 
            lblMember.Name = "lblMember";
            lblMember.Text = "";
            lblMember.TextImageRelation = TextImageRelation.ImageAboveText;
            lblMember.ImageTransparentColor = Color.Magenta;
            // 
            // btnSearch
            // 
            btnSearch.Name = "btnSearch";
            btnSearch.Text = "btnSearch";
            btnSearch.TextImageRelation = TextImageRelation.ImageAboveText;
            btnSearch.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparator5
            // 
            ToolStripSeparator5.Name = "ToolStripSeparator5";
            ToolStripSeparator5.Size = new Size(6, 48);
            // 
            // btnOpengate
            // 
            btnOpengate.Name = "btnOpengate";
            btnOpengate.Text = "btnOpengate";
            btnOpengate.TextImageRelation = TextImageRelation.ImageAboveText;
            btnOpengate.ImageTransparentColor = Color.Magenta;
            // 
            // btnOpenGateOut
            // 
            btnOpenGateOut.Name = "btnOpenGateOut";
            btnOpenGateOut.Text = "btnOpenGateOut";
            btnOpenGateOut.TextImageRelation = TextImageRelation.ImageAboveText;
            btnOpenGateOut.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorOpenDrawer
            // 
            ToolStripSeparatorOpenDrawer.Name = "ToolStripSeparatorOpenDrawer";
            ToolStripSeparatorOpenDrawer.Size = new Size(6, 48);
            // 
            // btnCashOperations
            // 
            btnCashOperations.Name = "btnCashOperations";
            btnCashOperations.Text = "btnCashOperations";
            btnCashOperations.TextImageRelation = TextImageRelation.ImageAboveText;
            btnCashOperations.ImageTransparentColor = Color.Magenta;
            btnCashOperations.DropDownItems.AddRange(new ToolStripItem[] { BtnMoneyIn, BtnMoneyOut, LblDaystate, lblstartbalance, lblendbalance, lbllast });
            // 
            // BtnMoneyIn
            // 
            BtnMoneyIn.Name = "BtnMoneyIn";
            BtnMoneyIn.Text = "BtnMoneyIn";
            BtnMoneyIn.Size = new Size(220, 32);
            // 
            // BtnMoneyOut
            // 
            BtnMoneyOut.Name = "BtnMoneyOut";
            BtnMoneyOut.Text = "BtnMoneyOut";
            BtnMoneyOut.Size = new Size(220, 32);
            // 
            // LblDaystate
            // 
            LblDaystate.Name = "LblDaystate";
            LblDaystate.Text = "LblDaystate";
            LblDaystate.Size = new Size(220, 32);
            // 
            // lblstartbalance
            // 
            lblstartbalance.Name = "lblstartbalance";
            lblstartbalance.Text = "lblstartbalance";
            lblstartbalance.Size = new Size(220, 32);
            // 
            // lblendbalance
            // 
            lblendbalance.Name = "lblendbalance";
            lblendbalance.Text = "lblendbalance";
            lblendbalance.Size = new Size(220, 32);
            // 
            // lbllast
            // 
            lbllast.Name = "lbllast";
            lbllast.Text = "lbllast";
            lbllast.Size = new Size(220, 32);
            // 
            // ToolStripSeparator7
            // 
            ToolStripSeparator7.Name = "ToolStripSeparator7";
            ToolStripSeparator7.Size = new Size(6, 48);
            // 
            // btnCoupon
            // 
            btnCoupon.Name = "btnCoupon";
            btnCoupon.Text = "btnCoupon";
            btnCoupon.TextImageRelation = TextImageRelation.ImageAboveText;
            btnCoupon.ImageTransparentColor = Color.Magenta;
            btnCoupon.DropDownItems.AddRange(new ToolStripItem[] { btnAdd, lblusecoupon });
            // 
            // btnAdd
            // 
            btnAdd.Name = "btnAdd";
            btnAdd.Text = "btnAdd";
            btnAdd.Size = new Size(220, 32);
            // 
            // lblusecoupon
            // 
            lblusecoupon.Name = "lblusecoupon";
            lblusecoupon.Text = "lblusecoupon";
            lblusecoupon.Size = new Size(220, 32);
            // 
            // ToolStripSeparator8
            // 
            ToolStripSeparator8.Name = "ToolStripSeparator8";
            ToolStripSeparator8.Size = new Size(6, 48);
            // 
            // btnPrint
            // 
            btnPrint.Name = "btnPrint";
            btnPrint.Text = "btnPrint";
            btnPrint.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPrint.ImageTransparentColor = Color.Magenta;
            btnPrint.DropDownItems.AddRange(new ToolStripItem[] { ToolStripMenuItem1 });
            // 
            // ToolStripMenuItem1
            // 
            ToolStripMenuItem1.Name = "ToolStripMenuItem1";
            ToolStripMenuItem1.Text = "ToolStripMenuItem1";
            ToolStripMenuItem1.Size = new Size(220, 32);
            // 
            // ToolStripSeparatorPrint2
            // 
            ToolStripSeparatorPrint2.Name = "ToolStripSeparatorPrint2";
            ToolStripSeparatorPrint2.Size = new Size(6, 48);
            // 
            // btnFilterToday1
            // 
            btnFilterToday1.Name = "btnFilterToday1";
            btnFilterToday1.Text = "btnFilterToday1";
            btnFilterToday1.TextImageRelation = TextImageRelation.ImageAboveText;
            btnFilterToday1.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorFilterToday1
            // 
            ToolStripSeparatorFilterToday1.Name = "ToolStripSeparatorFilterToday1";
            ToolStripSeparatorFilterToday1.Size = new Size(6, 48);
            // 
            // btnFilterToday2
            // 
            btnFilterToday2.Name = "btnFilterToday2";
            btnFilterToday2.Text = "btnFilterToday2";
            btnFilterToday2.TextImageRelation = TextImageRelation.ImageAboveText;
            btnFilterToday2.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorFilterToday2
            // 
            ToolStripSeparatorFilterToday2.Name = "ToolStripSeparatorFilterToday2";
            ToolStripSeparatorFilterToday2.Size = new Size(6, 48);
            // 
            // btnStock
            // 
            btnStock.Name = "btnStock";
            btnStock.Text = "";
            btnStock.TextImageRelation = TextImageRelation.ImageAboveText;
            btnStock.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorStock
            // 
            ToolStripSeparatorStock.Name = "ToolStripSeparatorStock";
            ToolStripSeparatorStock.Size = new Size(6, 48);
            // 
            // btnShopMaster
            // 
            btnShopMaster.Name = "btnShopMaster";
            btnShopMaster.Text = "btnShopMaster";
            btnShopMaster.TextImageRelation = TextImageRelation.ImageAboveText;
            btnShopMaster.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparator9
            // 
            ToolStripSeparator9.Name = "ToolStripSeparator9";
            ToolStripSeparator9.Size = new Size(6, 48);
            // 
            // btnResetWindow
            // 
            btnResetWindow.Name = "btnResetWindow";
            btnResetWindow.Text = "btnResetWindow";
            btnResetWindow.TextImageRelation = TextImageRelation.ImageAboveText;
            btnResetWindow.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparator10
            // 
            ToolStripSeparator10.Name = "ToolStripSeparator10";
            ToolStripSeparator10.Size = new Size(6, 48);
            // 
            // btnClose
            // 
            btnClose.Name = "btnClose";
            btnClose.Text = "btnClose";
            btnClose.TextImageRelation = TextImageRelation.ImageAboveText;
            btnClose.ImageTransparentColor = Color.Magenta;
            btnPrint.Image = global::ClubBarTender.My.Resources.Resources.Printer;
            btnCashOperations.Image = global::ClubBarTender.My.Resources.Resources.Euro;
            btnCoupon.Image = global::ClubBarTender.My.Resources.Resources.gift_box;
            btnSearch.Image = global::ClubBarTender.My.Resources.Resources.FindUser;
            btnStock.Image = global::ClubBarTender.My.Resources.Resources.Inventory;
            btnUp.Image = global::ClubBarTender.My.Resources.Resources.Arrowhead_Up;
            btnDown.Image = global::ClubBarTender.My.Resources.Resources.Arrowhead_Down;
            btnUndo.Image = global::ClubBarTender.My.Resources.Resources.Delete;
            lblDiscount.Image = global::ClubBarTender.My.Resources.Resources.Discount;
            btnToTable.Image = global::ClubBarTender.My.Resources.Resources.table2;
            btnTicket.Image = global::ClubBarTender.My.Resources.Resources.Printer;
            btnPayWithCredit.Image = global::ClubBarTender.My.Resources.Resources.Credit_Card;
            btnClose.Alignment = ToolStripItemAlignment.Right;
            btnResetWindow.Alignment = ToolStripItemAlignment.Right;
            ToolStripSeparator10.Alignment = ToolStripItemAlignment.Right;
            ToolStripSeparatorBtnPay1.Visible = false;
            btnPay1.Visible = false;
            ToolStripSeparatorBtnPay2.Visible = false;
            btnPay2.Visible = false;
            ToolStripSeparatorBtnPay3.Visible = false;
            btnPay3.Visible = false;
            ToolStripSeparatorBtnPay4.Visible = false;
            btnPay4.Visible = false;
            ToolStripSeparatorBtnPay5.Visible = false;
            btnPay5.Visible = false;
            ToolStripSeparatorBtnPay6.Visible = false;
            btnPay6.Visible = false;
            // 
            // BottomToolstrip
            // 
            BottomToolstrip.Dock = DockStyle.None;
            BottomToolstrip.GripStyle = ToolStripGripStyle.Hidden;
            BottomToolstrip.ImageScalingSize = new Size(32, 32);
            BottomToolstrip.Font = new Font("Tahoma", 10f);
            BottomToolstrip.Items.AddRange(new ToolStripItem[] { btnUp, btnDown, ToolStripSeparator11, btnUndo, ToolStripSeparatorUndo, lblDiscount, ToolStripSeparator12, btnToTable, ToolStripSeparatorToTable, lblOpen, ToolStripSeparator13, btnTicket, btnPrint2, btnClearNumPad, ToolStripSeparatorCredit, btnPayWithCredit, ToolStripSeparatorBtnPay1, btnPay1, ToolStripSeparatorBtnPay2, btnPay2, ToolStripSeparatorBtnPay3, btnPay3, ToolStripSeparatorBtnPay4, btnPay4, ToolStripSeparatorBtnPay5, btnPay5, ToolStripSeparatorBtnPay6, btnPay6 });
            BottomToolstrip.Location = new Point(0, 0);
            BottomToolstrip.Name = "BottomToolstrip";
            BottomToolstrip.Stretch = true;
            BottomToolstrip.TabIndex = 0;
            // 
            // btnUp
            // 
            btnUp.Name = "btnUp";
            btnUp.Text = "";
            btnUp.TextImageRelation = TextImageRelation.ImageAboveText;
            btnUp.ImageTransparentColor = Color.Magenta;
            // 
            // btnDown
            // 
            btnDown.Name = "btnDown";
            btnDown.Text = "";
            btnDown.TextImageRelation = TextImageRelation.ImageAboveText;
            btnDown.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparator11
            // 
            ToolStripSeparator11.Name = "ToolStripSeparator11";
            ToolStripSeparator11.Size = new Size(6, 48);
            // 
            // btnUndo
            // 
            btnUndo.Name = "btnUndo";
            btnUndo.Text = "btnUndo";
            btnUndo.TextImageRelation = TextImageRelation.ImageAboveText;
            btnUndo.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorUndo
            // 
            ToolStripSeparatorUndo.Name = "ToolStripSeparatorUndo";
            ToolStripSeparatorUndo.Size = new Size(6, 48);
            // 
            // lblDiscount
            // 
            lblDiscount.Name = "lblDiscount";
            lblDiscount.Text = "lblDiscount";
            lblDiscount.TextImageRelation = TextImageRelation.ImageAboveText;
            lblDiscount.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparator12
            // 
            ToolStripSeparator12.Name = "ToolStripSeparator12";
            ToolStripSeparator12.Size = new Size(6, 48);
            // 
            // btnToTable
            // 
            btnToTable.Name = "btnToTable";
            btnToTable.Text = "btnToTable";
            btnToTable.TextImageRelation = TextImageRelation.ImageAboveText;
            btnToTable.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorToTable
            // 
            ToolStripSeparatorToTable.Name = "ToolStripSeparatorToTable";
            ToolStripSeparatorToTable.Size = new Size(6, 48);
            // 
            // lblOpen
            // 
            lblOpen.Name = "lblOpen";
            lblOpen.Text = "lblOpen";
            lblOpen.TextImageRelation = TextImageRelation.ImageAboveText;
            lblOpen.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparator13
            // 
            ToolStripSeparator13.Name = "ToolStripSeparator13";
            ToolStripSeparator13.Size = new Size(6, 48);
            // 
            // btnTicket
            // 
            btnTicket.Name = "btnTicket";
            btnTicket.Text = "btnTicket";
            btnTicket.TextImageRelation = TextImageRelation.ImageAboveText;
            btnTicket.ImageTransparentColor = Color.Magenta;
            // 
            // btnPrint2
            // 
            btnPrint2.Name = "btnPrint2";
            btnPrint2.Text = "btnPrint2";
            btnPrint2.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPrint2.ImageTransparentColor = Color.Magenta;
            // 
            // btnClearNumPad
            // 
            btnClearNumPad.Name = "btnClearNumPad";
            btnClearNumPad.Text = "C";
            btnClearNumPad.TextImageRelation = TextImageRelation.ImageAboveText;
            btnClearNumPad.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorCredit
            // 
            ToolStripSeparatorCredit.Name = "ToolStripSeparatorCredit";
            ToolStripSeparatorCredit.Size = new Size(6, 48);
            // 
            // btnPayWithCredit
            // 
            btnPayWithCredit.Name = "btnPayWithCredit";
            btnPayWithCredit.Text = "btnPayWithCredit";
            btnPayWithCredit.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPayWithCredit.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorBtnPay1
            // 
            ToolStripSeparatorBtnPay1.Name = "ToolStripSeparatorbtnPay1"; // the name Main looks it up by
            ToolStripSeparatorBtnPay1.Size = new Size(6, 48);
            // 
            // btnPay1
            // 
            btnPay1.Name = "btnPay1";
            btnPay1.Text = "btnPay1";
            btnPay1.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPay1.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorBtnPay2
            // 
            ToolStripSeparatorBtnPay2.Name = "ToolStripSeparatorbtnPay2"; // the name Main looks it up by
            ToolStripSeparatorBtnPay2.Size = new Size(6, 48);
            // 
            // btnPay2
            // 
            btnPay2.Name = "btnPay2";
            btnPay2.Text = "btnPay2";
            btnPay2.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPay2.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorBtnPay3
            // 
            ToolStripSeparatorBtnPay3.Name = "ToolStripSeparatorbtnPay3"; // the name Main looks it up by
            ToolStripSeparatorBtnPay3.Size = new Size(6, 48);
            // 
            // btnPay3
            // 
            btnPay3.Name = "btnPay3";
            btnPay3.Text = "btnPay3";
            btnPay3.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPay3.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorBtnPay4
            // 
            ToolStripSeparatorBtnPay4.Name = "ToolStripSeparatorbtnPay4"; // the name Main looks it up by
            ToolStripSeparatorBtnPay4.Size = new Size(6, 48);
            // 
            // btnPay4
            // 
            btnPay4.Name = "btnPay4";
            btnPay4.Text = "btnPay4";
            btnPay4.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPay4.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorBtnPay5
            // 
            ToolStripSeparatorBtnPay5.Name = "ToolStripSeparatorbtnPay5"; // the name Main looks it up by
            ToolStripSeparatorBtnPay5.Size = new Size(6, 48);
            // 
            // btnPay5
            // 
            btnPay5.Name = "btnPay5";
            btnPay5.Text = "btnPay5";
            btnPay5.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPay5.ImageTransparentColor = Color.Magenta;
            // 
            // ToolStripSeparatorBtnPay6
            // 
            ToolStripSeparatorBtnPay6.Name = "ToolStripSeparatorbtnPay6"; // the name Main looks it up by
            ToolStripSeparatorBtnPay6.Size = new Size(6, 48);
            // 
            // btnPay6
            // 
            btnPay6.Name = "btnPay6";
            btnPay6.Text = "btnPay6";
            btnPay6.TextImageRelation = TextImageRelation.ImageAboveText;
            btnPay6.ImageTransparentColor = Color.Magenta;
            // 
            // StatusStrip1
            // 
            StatusStrip1.Items.AddRange(new ToolStripItem[] { txtEmployee, txtClient, txtLastTx, ToolStripDashBoard });
            StatusStrip1.Name = "StatusStrip1";
            StatusStrip1.Dock = DockStyle.Bottom;
            txtEmployee.Name = "txtEmployee";
            txtEmployee.Text = "";
            txtClient.Name = "txtClient";
            txtClient.Text = "";
            txtLastTx.Name = "txtLastTx";
            txtLastTx.Text = "";
            ToolStripDashBoard.Name = "ToolStripDashBoard";
            ToolStripDashBoard.Text = "";
            ToolStripDashBoard.Spring = true;
            ToolStripDashBoard.TextAlign = ContentAlignment.MiddleRight;
            // 
            // DataGridViewSale
            // 
            DataGridViewSale.AllowUserToAddRows = false;
            DataGridViewSale.AllowUserToDeleteRows = false;
            DataGridViewSale.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            DataGridViewSale.BackgroundColor = Color.White;
            DataGridViewSale.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridViewSale.Columns.AddRange(new DataGridViewColumn[] { item_id, quantity, paintedname, price, pos_name, vat, discount, before_discount, pay_sequence_no, set_sequence_no, revenueid, revenue, popup, popup_default, substract_stock, timer_item_id, is_coupon });
            DataGridViewSale.Dock = DockStyle.Fill;
            DataGridViewSale.MultiSelect = false;
            DataGridViewSale.Name = "DataGridViewSale";
            DataGridViewSale.ReadOnly = true;
            DataGridViewSale.RowHeadersVisible = false;
            DataGridViewSale.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DataGridViewSale.TabIndex = 1;
            // 
            // item_id
            // 
            item_id.HeaderText = "item_id";
            item_id.Name = "item_id";
            item_id.Visible = false;
            // 
            // quantity
            // 
            quantity.HeaderText = "quantity";
            quantity.Name = "quantity";
            // 
            // paintedname
            // 
            paintedname.HeaderText = "paintedname";
            paintedname.Name = "paintedname";
            // 
            // price
            // 
            price.HeaderText = "price";
            price.Name = "price";
            // 
            // pos_name
            // 
            pos_name.HeaderText = "pos_name";
            pos_name.Name = "pos_name";
            pos_name.Visible = false;
            // 
            // vat
            // 
            vat.HeaderText = "vat";
            vat.Name = "vat";
            vat.Visible = false;
            // 
            // discount
            // 
            discount.HeaderText = "discount";
            discount.Name = "discount";
            discount.Visible = false;
            // 
            // before_discount
            // 
            before_discount.HeaderText = "before_discount";
            before_discount.Name = "before_discount";
            before_discount.Visible = false;
            // 
            // pay_sequence_no
            // 
            pay_sequence_no.HeaderText = "pay_sequence_no";
            pay_sequence_no.Name = "pay_sequence_no";
            pay_sequence_no.Visible = false;
            // 
            // set_sequence_no
            // 
            set_sequence_no.HeaderText = "set_sequence_no";
            set_sequence_no.Name = "set_sequence_no";
            set_sequence_no.Visible = false;
            // 
            // revenueid
            // 
            revenueid.HeaderText = "revenueid";
            revenueid.Name = "revenueid";
            revenueid.Visible = false;
            // 
            // revenue
            // 
            revenue.HeaderText = "revenue";
            revenue.Name = "revenue";
            revenue.Visible = false;
            // 
            // popup
            // 
            popup.HeaderText = "popup";
            popup.Name = "popup";
            popup.Visible = false;
            // 
            // popup_default
            // 
            popup_default.HeaderText = "popup_default";
            popup_default.Name = "popup_default";
            popup_default.Visible = false;
            // 
            // substract_stock
            // 
            substract_stock.HeaderText = "substract_stock";
            substract_stock.Name = "substract_stock";
            substract_stock.Visible = false;
            // 
            // timer_item_id
            // 
            timer_item_id.HeaderText = "timer_item_id";
            timer_item_id.Name = "timer_item_id";
            timer_item_id.Visible = false;
            // 
            // is_coupon
            // 
            is_coupon.HeaderText = "is_coupon";
            is_coupon.Name = "is_coupon";
            is_coupon.Visible = false;
            quantity.FillWeight = 20f;
            paintedname.FillWeight = 60f;
            price.FillWeight = 30f;
            price.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
            // 
            // Panel1 (quantity buttons; ResizeQuantityButtons spreads them over its height)
            // 
            Panel1.Controls.AddRange(new Control[] { btnRemove, btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn0 });
            Panel1.Dock = DockStyle.Right;
            Panel1.Name = "Panel1";
            Panel1.Width = 60;
            // 
            // btnRemove
            // 
            btnRemove.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btnRemove.Location = new Point(0, 0);
            btnRemove.Name = "btnRemove";
            btnRemove.Size = new Size(60, 40);
            btnRemove.Text = "X";
            btnRemove.UseVisualStyleBackColor = true;
            // 
            // btn1
            // 
            btn1.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn1.Location = new Point(0, 41);
            btn1.Name = "btn1";
            btn1.Size = new Size(60, 40);
            btn1.Text = "1";
            btn1.UseVisualStyleBackColor = true;
            // 
            // btn2
            // 
            btn2.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn2.Location = new Point(0, 82);
            btn2.Name = "btn2";
            btn2.Size = new Size(60, 40);
            btn2.Text = "2";
            btn2.UseVisualStyleBackColor = true;
            // 
            // btn3
            // 
            btn3.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn3.Location = new Point(0, 123);
            btn3.Name = "btn3";
            btn3.Size = new Size(60, 40);
            btn3.Text = "3";
            btn3.UseVisualStyleBackColor = true;
            // 
            // btn4
            // 
            btn4.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn4.Location = new Point(0, 164);
            btn4.Name = "btn4";
            btn4.Size = new Size(60, 40);
            btn4.Text = "4";
            btn4.UseVisualStyleBackColor = true;
            // 
            // btn5
            // 
            btn5.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn5.Location = new Point(0, 205);
            btn5.Name = "btn5";
            btn5.Size = new Size(60, 40);
            btn5.Text = "5";
            btn5.UseVisualStyleBackColor = true;
            // 
            // btn6
            // 
            btn6.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn6.Location = new Point(0, 246);
            btn6.Name = "btn6";
            btn6.Size = new Size(60, 40);
            btn6.Text = "6";
            btn6.UseVisualStyleBackColor = true;
            // 
            // btn7
            // 
            btn7.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn7.Location = new Point(0, 287);
            btn7.Name = "btn7";
            btn7.Size = new Size(60, 40);
            btn7.Text = "7";
            btn7.UseVisualStyleBackColor = true;
            // 
            // btn8
            // 
            btn8.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn8.Location = new Point(0, 328);
            btn8.Name = "btn8";
            btn8.Size = new Size(60, 40);
            btn8.Text = "8";
            btn8.UseVisualStyleBackColor = true;
            // 
            // btn9
            // 
            btn9.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn9.Location = new Point(0, 369);
            btn9.Name = "btn9";
            btn9.Size = new Size(60, 40);
            btn9.Text = "9";
            btn9.UseVisualStyleBackColor = true;
            // 
            // btn0
            // 
            btn0.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            btn0.Location = new Point(0, 410);
            btn0.Name = "btn0";
            btn0.Size = new Size(60, 40);
            btn0.Text = "0";
            btn0.UseVisualStyleBackColor = true;
            // 
            // PanelBody (member, sale, totals and numeric pad)
            // 
            PanelBody.Dock = DockStyle.Right;
            PanelBody.Name = "PanelBody";
            PanelBody.Width = 420;
            var lPanelTop = new Panel { Dock = DockStyle.Top, Height = 96 };
            var lPanelTotals = new Panel { Dock = DockStyle.Bottom, Height = 360 };
            lPanelTop.Controls.AddRange(new Control[] { MemberPicture, txtMemberId, lblCredit });
            MemberPicture.Location = new Point(4, 4);
            MemberPicture.Name = "MemberPicture";
            MemberPicture.Size = new Size(88, 88);
            MemberPicture.SizeMode = PictureBoxSizeMode.Zoom;
            txtMemberId.Font = new Font("Tahoma", 14f);
            txtMemberId.Location = new Point(100, 8);
            txtMemberId.Name = "txtMemberId";
            txtMemberId.Size = new Size(310, 30);
            txtMemberId.TabIndex = 0;
            lblCredit.Location = new Point(100, 48);
            lblCredit.Name = "lblCredit";
            lblCredit.Size = new Size(310, 40);
            lblCredit.Font = new Font("Tahoma", 12f, FontStyle.Bold);
            lPanelTotals.Controls.AddRange(new Control[] { lbltotal, txtTotal, lblreceived, txtReceived, lblreturnmoney, txtreturned, btnReceive, btnAddCredit, btnCheckIn, btnShowCheckInToday, Button3, Button4, Button5, Button6, Button7, Button8, Button11, Button10, Button9, Button12 });
            // 
            // lbltotal
            // 
            lbltotal.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            lbltotal.Location = new Point(4, 4);
            lbltotal.Name = "lbltotal";
            lbltotal.Size = new Size(200, 32);
            lbltotal.Text = "lbltotal";
            // 
            // txtTotal
            // 
            txtTotal.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            txtTotal.Location = new Point(210, 4);
            txtTotal.Name = "txtTotal";
            txtTotal.Size = new Size(200, 32);
            txtTotal.Text = "0";
            txtTotal.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblreceived
            // 
            lblreceived.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            lblreceived.Location = new Point(4, 40);
            lblreceived.Name = "lblreceived";
            lblreceived.Size = new Size(200, 32);
            lblreceived.Text = "lblreceived";
            // 
            // txtReceived
            // 
            txtReceived.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            txtReceived.Location = new Point(210, 40);
            txtReceived.Name = "txtReceived";
            txtReceived.Size = new Size(200, 32);
            txtReceived.Text = "0";
            txtReceived.TextAlign = ContentAlignment.MiddleRight;
            // 
            // lblreturnmoney
            // 
            lblreturnmoney.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            lblreturnmoney.Location = new Point(4, 76);
            lblreturnmoney.Name = "lblreturnmoney";
            lblreturnmoney.Size = new Size(200, 32);
            lblreturnmoney.Text = "lblreturnmoney";
            // 
            // txtreturned
            // 
            txtreturned.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            txtreturned.Location = new Point(210, 76);
            txtreturned.Name = "txtreturned";
            txtreturned.Size = new Size(200, 32);
            txtreturned.Text = "0";
            txtreturned.TextAlign = ContentAlignment.MiddleRight;
            // 
            // btnReceive
            // 
            btnReceive.Location = new Point(4, 116);
            btnReceive.Name = "btnReceive";
            btnReceive.Size = new Size(200, 48);
            btnReceive.Text = "btnReceive";
            btnReceive.UseVisualStyleBackColor = true;
            // 
            // btnAddCredit
            // 
            btnAddCredit.Location = new Point(210, 116);
            btnAddCredit.Name = "btnAddCredit";
            btnAddCredit.Size = new Size(200, 48);
            btnAddCredit.Text = "btnAddCredit";
            btnAddCredit.UseVisualStyleBackColor = true;
            // 
            // btnCheckIn
            // 
            btnCheckIn.Location = new Point(4, 168);
            btnCheckIn.Name = "btnCheckIn";
            btnCheckIn.Size = new Size(200, 48);
            btnCheckIn.Text = "btnCheckIn";
            btnCheckIn.UseVisualStyleBackColor = true;
            // 
            // btnShowCheckInToday
            // 
            btnShowCheckInToday.Location = new Point(210, 168);
            btnShowCheckInToday.Name = "btnShowCheckInToday";
            btnShowCheckInToday.Size = new Size(200, 48);
            btnShowCheckInToday.Text = "btnShowCheckInToday";
            btnShowCheckInToday.UseVisualStyleBackColor = true;
            // 
            // Button3
            // 
            Button3.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button3.Location = new Point(4, 224);
            Button3.Name = "Button3";
            Button3.Size = new Size(78, 60);
            Button3.Text = "1";
            Button3.UseVisualStyleBackColor = true;
            // 
            // Button4
            // 
            Button4.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button4.Location = new Point(86, 224);
            Button4.Name = "Button4";
            Button4.Size = new Size(78, 60);
            Button4.Text = "2";
            Button4.UseVisualStyleBackColor = true;
            // 
            // Button5
            // 
            Button5.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button5.Location = new Point(168, 224);
            Button5.Name = "Button5";
            Button5.Size = new Size(78, 60);
            Button5.Text = "3";
            Button5.UseVisualStyleBackColor = true;
            // 
            // Button6
            // 
            Button6.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button6.Location = new Point(250, 224);
            Button6.Name = "Button6";
            Button6.Size = new Size(78, 60);
            Button6.Text = "4";
            Button6.UseVisualStyleBackColor = true;
            // 
            // Button7
            // 
            Button7.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button7.Location = new Point(332, 224);
            Button7.Name = "Button7";
            Button7.Size = new Size(78, 60);
            Button7.Text = "5";
            Button7.UseVisualStyleBackColor = true;
            // 
            // Button8
            // 
            Button8.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button8.Location = new Point(4, 288);
            Button8.Name = "Button8";
            Button8.Size = new Size(78, 60);
            Button8.Text = "6";
            Button8.UseVisualStyleBackColor = true;
            // 
            // Button11
            // 
            Button11.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button11.Location = new Point(86, 288);
            Button11.Name = "Button11";
            Button11.Size = new Size(78, 60);
            Button11.Text = "7";
            Button11.UseVisualStyleBackColor = true;
            // 
            // Button10
            // 
            Button10.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button10.Location = new Point(168, 288);
            Button10.Name = "Button10";
            Button10.Size = new Size(78, 60);
            Button10.Text = "8";
            Button10.UseVisualStyleBackColor = true;
            // 
            // Button9
            // 
            Button9.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button9.Location = new Point(250, 288);
            Button9.Name = "Button9";
            Button9.Size = new Size(78, 60);
            Button9.Text = "9";
            Button9.UseVisualStyleBackColor = true;
            // 
            // Button12
            // 
            Button12.Font = new Font("Tahoma", 14f, FontStyle.Bold);
            Button12.Location = new Point(332, 288);
            Button12.Name = "Button12";
            Button12.Size = new Size(78, 60);
            Button12.Text = "0";
            Button12.UseVisualStyleBackColor = true;
            btnReceive.Image = global::ClubBarTender.My.Resources.Resources.Cashier;
            btnReceive.TextImageRelation = TextImageRelation.ImageBeforeText;
            PanelBody.Controls.Add(DataGridViewSale);
            PanelBody.Controls.Add(Panel1);
            PanelBody.Controls.Add(lPanelTotals);
            PanelBody.Controls.Add(lPanelTop);
            // 
            // BarLayoutCtrl1 (the layout of tables and item buttons)
            // 
            BarLayoutCtrl1.Dock = DockStyle.Fill;
            BarLayoutCtrl1.Name = "BarLayoutCtrl1";
            BarLayoutCtrl1.TabIndex = 2;
            // 
            // PanelMain
            // 
            PanelMain.Controls.Add(BarLayoutCtrl1);
            PanelMain.Controls.Add(PanelBody);
            PanelMain.Dock = DockStyle.Fill;
            PanelMain.Name = "PanelMain";
            // 
            // ToolStripContainer2
            // 
            ToolStripContainer2.ContentPanel.Controls.Add(PanelMain);
            ToolStripContainer2.TopToolStripPanel.Controls.Add(TopToolstrip);
            ToolStripContainer2.BottomToolStripPanel.Controls.Add(BottomToolstrip);
            ToolStripContainer2.Dock = DockStyle.Fill;
            ToolStripContainer2.Name = "ToolStripContainer2";
            // 
            // Pos1
            // 
            Pos1.DataSetName = "DLPos";
            Pos1.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // Timers, printing, background work
            // 
            MainTimer.Interval = 30000;
            TimerMiFare.Interval = 500;
            TimerOrders.Interval = 30000;
            BackgroundWorker1.WorkerReportsProgress = true;
            PrintQR.DocumentName = "QR";
            PrintTableTicket.DocumentName = "TableTicket";
            PrintTicket.DocumentName = "Ticket";
            PrintTicketCoupon.DocumentName = "Coupon";
            // 
            // Main
            // 
            AutoScaleDimensions = new SizeF(6f, 13f);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(1024, 768);
            Controls.Add(ToolStripContainer2);
            Controls.Add(StatusStrip1);
            KeyPreview = true;
            Name = "Main";
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Club BarTender";
            ((System.ComponentModel.ISupportInitialize)DataGridViewSale).EndInit();
            ((System.ComponentModel.ISupportInitialize)MemberPicture).EndInit();
            ((System.ComponentModel.ISupportInitialize)Pos1).EndInit();
            Panel1.ResumeLayout(false);
            PanelBody.ResumeLayout(false);
            PanelMain.ResumeLayout(false);
            StatusStrip1.ResumeLayout(false);
            StatusStrip1.PerformLayout();
            TopToolstrip.ResumeLayout(false);
            TopToolstrip.PerformLayout();
            BottomToolstrip.ResumeLayout(false);
            BottomToolstrip.PerformLayout();
            ToolStripContainer2.ContentPanel.ResumeLayout(false);
            ToolStripContainer2.TopToolStripPanel.ResumeLayout(false);
            ToolStripContainer2.TopToolStripPanel.PerformLayout();
            ToolStripContainer2.BottomToolStripPanel.ResumeLayout(false);
            ToolStripContainer2.BottomToolStripPanel.PerformLayout();
            ToolStripContainer2.ResumeLayout(false);
            ToolStripContainer2.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
