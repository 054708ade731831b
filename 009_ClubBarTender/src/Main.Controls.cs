/*
 * Exposes the form's child controls, timers, background worker and print documents through
 * properties whose setters move event subscriptions along with the stored reference. Each setter
 * that has handlers first detaches them from the instance in its backing field, then stores the
 * new value, then attaches the same handlers to the new instance. Assigning null therefore unhooks
 * a control, and assigning a replacement rewires it. Every setter is marked Synchronized, which
 * for an instance member locks on the form object while the set runs. Properties whose setters
 * only store the value wire no events when assigned.
 */
using System;
using System.Drawing.Printing;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Drabezo.Utilities.SmartCard;
using CTEPDotNetLib;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.Win32;
using SecuGen.FDxSDKPro.Windows;
using Application = System.Windows.Forms.Application;
using MessageBox = System.Windows.Forms.MessageBox;
using Timer = System.Windows.Forms.Timer;

namespace ClubBarTender
{
    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        #region DesignerGenerated

        /// <summary>
        /// Holds the bar layout control and routes its three events to the form. ShowOtherPanel
        /// goes to BarLayoutCtrl1_ShowOtherPanel and AddItem goes to BarLayoutCtrl1_AddItem.
        /// AddSubscritionItem goes to AddSubscriptionItem, a handler that does not use the
        /// BarLayoutCtrl1_ prefix the other two share.
        /// </summary>
        internal virtual BarLayoutCtrl BarLayoutCtrl1
        {
            get { return _BarLayoutCtrl1; }

            // Synchronized on an instance accessor locks on the form itself. Two threads setting
            // this property at once cannot interleave the detach, store and attach steps, but the
            // getter takes no lock.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The handler delegates are built fresh on every call. Removing them from the old
                // control still works because delegate equality compares the target object and
                // method, not the delegate instance.
                BarLayoutCtrl.ShowOtherPanelEventHandler
                    ShowOtherPanelEventHandler = BarLayoutCtrl1_ShowOtherPanel;
                BarLayoutCtrl.AddItemEventHandler AddItemEventHandler = BarLayoutCtrl1_AddItem;
                BarLayoutCtrl.AddSubscritionItemEventHandler AddSubscritionItemEventHandler =
                    AddSubscriptionItem;
                // The old value is read into a local before the field is overwritten. Once
                // _BarLayoutCtrl1 holds the new control, there is no other way left to reach the
                // old one to unsubscribe it.
                var withEventsField__BarLayoutCtrl1 = _BarLayoutCtrl1;
                // This null check covers the first assignment, when the field has never been set,
                // and any earlier assignment of null.
                if (withEventsField__BarLayoutCtrl1 != null)
                {
                    // Detaching drops the old control's references to this form's methods, so a
                    // replaced control stops calling into the form when its events fire.
                    withEventsField__BarLayoutCtrl1.ShowOtherPanel -= ShowOtherPanelEventHandler;
                    withEventsField__BarLayoutCtrl1.AddItem -= AddItemEventHandler;
                    withEventsField__BarLayoutCtrl1.AddSubscritionItem -= AddSubscritionItemEventHandler;
                }

                // The store happens strictly between detach and attach. Swapping it with the
                // detach step would remove handlers from the new control instead of the old one.
                _BarLayoutCtrl1 = value;
                withEventsField__BarLayoutCtrl1 = _BarLayoutCtrl1;
                // Example: assigning the same control twice removes its three handlers, then adds
                // them back, leaving one subscription per event. Without the removal step each
                // event would run its handler twice. Assigning null leaves nothing attached.
                if (withEventsField__BarLayoutCtrl1 != null)
                {
                    withEventsField__BarLayoutCtrl1.ShowOtherPanel += ShowOtherPanelEventHandler;
                    withEventsField__BarLayoutCtrl1.AddItem += AddItemEventHandler;
                    withEventsField__BarLayoutCtrl1.AddSubscritionItem += AddSubscritionItemEventHandler;
                }
            }
        }

        /// <summary>
        /// Member id text box. Key presses go to txtMemberId_KeyDown, and every change of its Text
        /// goes to txtMemberId_TextChanged. TextChanged is also raised when code assigns Text, not
        /// only when someone types, so setting the box's text from this form runs that handler too.
        /// </summary>
        internal virtual TextBox txtMemberId
        {
            get { return _txtMemberId; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Both delegates are created before the field is touched, so the same pair is used
                // to remove from the old box and add to the new one.
                KeyEventHandler KeyEventHandler = txtMemberId_KeyDown;
                EventHandler EventHandler = txtMemberId_TextChanged;
                // The sequence of capturing the old box, detaching, storing and re-reading the
                // field matches the BarLayoutCtrl1 setter. Keep that sequence if another event is
                // added here.
                var withEventsField__txtMemberId = _txtMemberId;
                if (withEventsField__txtMemberId != null)
                {
                    withEventsField__txtMemberId.KeyDown -= KeyEventHandler;
                    withEventsField__txtMemberId.TextChanged -= EventHandler;
                }

                _txtMemberId = value;
                withEventsField__txtMemberId = _txtMemberId;
                if (withEventsField__txtMemberId != null)
                {
                    withEventsField__txtMemberId.KeyDown += KeyEventHandler;
                    withEventsField__txtMemberId.TextChanged += EventHandler;
                }
            }
        }

        /// <summary>
        /// DLPos reference held by the form. The setter only stores it and wires no events, so
        /// replacing it changes no subscriptions.
        /// </summary>
        internal virtual DLPos Pos1
        {
            get { return _Pos1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Pos1 = value; }
        }

        /// <summary>
        /// Sale grid. SelectionChanged runs DataGridViewSale_SelectionChanged and CellFormatting
        /// runs DataGridViewSale_CellFormatting. DataGridView raises CellFormatting for each cell
        /// it is about to display, so that handler runs many times on every repaint and scroll, and
        /// slow work there slows the grid.
        /// </summary>
        internal virtual DataGridView DataGridViewSale
        {
            get { return _DataGridViewSale; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The CellFormatting delegate is declared with its specific
                // DataGridViewCellFormattingEventHandler type because that event does not take a
                // plain EventHandler.
                EventHandler SelectionChangedEventHandler = DataGridViewSale_SelectionChanged;
                DataGridViewCellFormattingEventHandler DataGridViewCellFormattingEventHandler =
                    DataGridViewSale_CellFormatting;
                var withEventsField__DataGridViewSale = _DataGridViewSale;
                if (withEventsField__DataGridViewSale != null)
                {
                    // Both events are removed from the old grid, so a replaced grid stops calling
                    // this form's selection and formatting handlers.
                    withEventsField__DataGridViewSale.SelectionChanged -= SelectionChangedEventHandler;
                    withEventsField__DataGridViewSale.CellFormatting -= DataGridViewCellFormattingEventHandler;
                }

                _DataGridViewSale = value;
                withEventsField__DataGridViewSale = _DataGridViewSale;
                if (withEventsField__DataGridViewSale != null)
                {
                    withEventsField__DataGridViewSale.SelectionChanged += SelectionChangedEventHandler;
                    withEventsField__DataGridViewSale.CellFormatting += DataGridViewCellFormattingEventHandler;
                }
            }
        }

        /// <summary>
        /// Label stored without event wiring. It is a different control from the txtTotal label
        /// declared further down, despite the similar purpose suggested by the names.
        /// </summary>
        internal virtual Label lbltotal
        {
            get { return _lbltotal; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _lbltotal = value; }
        }

        /// <summary>
        /// Button3 through Button12 share one pattern: each setter binds Click to the handler with
        /// the same number, so Button3 maps to Button3_Click. Each detaches from the previous
        /// button first, so swapping a button never leaves two buttons calling the same handler.
        /// </summary>
        internal virtual Button Button3
        {
            get { return _Button3; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button3_Click;
                var withEventsField__Button3 = _Button3;
                if (withEventsField__Button3 != null)
                {
                    // Removing the handler from the outgoing button means a button that is
                    // replaced but left on screen no longer runs Button3_Click.
                    withEventsField__Button3.Click -= EventHandler;
                }

                _Button3 = value;
                withEventsField__Button3 = _Button3;
                if (withEventsField__Button3 != null)
                {
                    withEventsField__Button3.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button4_Click, in the same detach, store, attach order used by Button3.
        /// </summary>
        internal virtual Button Button4
        {
            get { return _Button4; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button4_Click;
                var withEventsField__Button4 = _Button4;
                if (withEventsField__Button4 != null)
                {
                    withEventsField__Button4.Click -= EventHandler;
                }

                _Button4 = value;
                withEventsField__Button4 = _Button4;
                if (withEventsField__Button4 != null)
                {
                    withEventsField__Button4.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button5_Click. Setting this property to null leaves Button5_Click with no
        /// subscriber from this property.
        /// </summary>
        internal virtual Button Button5
        {
            get { return _Button5; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button5_Click;
                var withEventsField__Button5 = _Button5;
                if (withEventsField__Button5 != null)
                {
                    withEventsField__Button5.Click -= EventHandler;
                }

                _Button5 = value;
                withEventsField__Button5 = _Button5;
                if (withEventsField__Button5 != null)
                {
                    withEventsField__Button5.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button6_Click.
        /// </summary>
        internal virtual Button Button6
        {
            get { return _Button6; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button6_Click;
                var withEventsField__Button6 = _Button6;
                if (withEventsField__Button6 != null)
                {
                    withEventsField__Button6.Click -= EventHandler;
                }

                _Button6 = value;
                withEventsField__Button6 = _Button6;
                if (withEventsField__Button6 != null)
                {
                    withEventsField__Button6.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button7_Click.
        /// </summary>
        internal virtual Button Button7
        {
            get { return _Button7; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button7_Click;
                var withEventsField__Button7 = _Button7;
                if (withEventsField__Button7 != null)
                {
                    withEventsField__Button7.Click -= EventHandler;
                }

                _Button7 = value;
                withEventsField__Button7 = _Button7;
                if (withEventsField__Button7 != null)
                {
                    withEventsField__Button7.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button8_Click.
        /// </summary>
        internal virtual Button Button8
        {
            get { return _Button8; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button8_Click;
                var withEventsField__Button8 = _Button8;
                if (withEventsField__Button8 != null)
                {
                    withEventsField__Button8.Click -= EventHandler;
                }

                _Button8 = value;
                withEventsField__Button8 = _Button8;
                if (withEventsField__Button8 != null)
                {
                    withEventsField__Button8.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button9_Click.
        /// </summary>
        internal virtual Button Button9
        {
            get { return _Button9; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button9_Click;
                var withEventsField__Button9 = _Button9;
                if (withEventsField__Button9 != null)
                {
                    withEventsField__Button9.Click -= EventHandler;
                }

                _Button9 = value;
                withEventsField__Button9 = _Button9;
                if (withEventsField__Button9 != null)
                {
                    withEventsField__Button9.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button10_Click.
        /// </summary>
        internal virtual Button Button10
        {
            get { return _Button10; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button10_Click;
                var withEventsField__Button10 = _Button10;
                if (withEventsField__Button10 != null)
                {
                    withEventsField__Button10.Click -= EventHandler;
                }

                _Button10 = value;
                withEventsField__Button10 = _Button10;
                if (withEventsField__Button10 != null)
                {
                    withEventsField__Button10.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button11_Click.
        /// </summary>
        internal virtual Button Button11
        {
            get { return _Button11; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button11_Click;
                var withEventsField__Button11 = _Button11;
                if (withEventsField__Button11 != null)
                {
                    withEventsField__Button11.Click -= EventHandler;
                }

                _Button11 = value;
                withEventsField__Button11 = _Button11;
                if (withEventsField__Button11 != null)
                {
                    withEventsField__Button11.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs Button12_Click. This is the last of the numbered buttons with Click wiring in
        /// this group.
        /// </summary>
        internal virtual Button Button12
        {
            get { return _Button12; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = Button12_Click;
                var withEventsField__Button12 = _Button12;
                if (withEventsField__Button12 != null)
                {
                    withEventsField__Button12.Click -= EventHandler;
                }

                _Button12 = value;
                withEventsField__Button12 = _Button12;
                if (withEventsField__Button12 != null)
                {
                    withEventsField__Button12.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Windows Forms timer whose Tick runs MainTimer_Tick on the UI thread, so that handler can
        /// update controls directly. The setter neither starts nor stops the timer; it only moves
        /// the Tick subscription.
        /// </summary>
        internal virtual Timer MainTimer
        {
            get { return _MainTimer; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = MainTimer_Tick;
                var withEventsField__MainTimer = _MainTimer;
                if (withEventsField__MainTimer != null)
                {
                    // If the old timer is still enabled when it is replaced, it keeps ticking but,
                    // once detached here, no longer calls MainTimer_Tick.
                    withEventsField__MainTimer.Tick -= EventHandler;
                }

                _MainTimer = value;
                withEventsField__MainTimer = _MainTimer;
                if (withEventsField__MainTimer != null)
                {
                    withEventsField__MainTimer.Tick += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs btnAddCredit_Click.
        /// </summary>
        internal virtual Button btnAddCredit
        {
            get { return _btnAddCredit; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = btnAddCredit_Click;
                var withEventsField__btnAddCredit = _btnAddCredit;
                if (withEventsField__btnAddCredit != null)
                {
                    withEventsField__btnAddCredit.Click -= EventHandler;
                }

                _btnAddCredit = value;
                withEventsField__btnAddCredit = _btnAddCredit;
                if (withEventsField__btnAddCredit != null)
                {
                    withEventsField__btnAddCredit.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs btnCheckIn_Click.
        /// </summary>
        internal virtual Button btnCheckIn
        {
            get { return _btnCheckIn; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = btnCheckIn_Click;
                var withEventsField__btnCheckIn = _btnCheckIn;
                if (withEventsField__btnCheckIn != null)
                {
                    withEventsField__btnCheckIn.Click -= EventHandler;
                }

                _btnCheckIn = value;
                withEventsField__btnCheckIn = _btnCheckIn;
                if (withEventsField__btnCheckIn != null)
                {
                    withEventsField__btnCheckIn.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// ToolTip component stored without events. Tip texts are registered per control on the
        /// ToolTip instance itself, so assigning a new ToolTip here does not carry over texts set
        /// on the old one.
        /// </summary>
        internal virtual ToolTip ToolTip1
        {
            get { return _ToolTip1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _ToolTip1 = value; }
        }

        /// <summary>
        /// Click runs BtnShowCheckInToday_Click. The handler name starts with a capital B, unlike
        /// the property, and the method name is what gets bound.
        /// </summary>
        internal virtual Button btnShowCheckInToday
        {
            get { return _btnShowCheckInToday; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = BtnShowCheckInToday_Click;
                var withEventsField__btnShowCheckInToday = _btnShowCheckInToday;
                if (withEventsField__btnShowCheckInToday != null)
                {
                    withEventsField__btnShowCheckInToday.Click -= EventHandler;
                }

                _btnShowCheckInToday = value;
                withEventsField__btnShowCheckInToday = _btnShowCheckInToday;
                if (withEventsField__btnShowCheckInToday != null)
                {
                    withEventsField__btnShowCheckInToday.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Credit label stored without events.
        /// </summary>
        internal virtual Label lblCredit
        {
            get { return _lblCredit; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _lblCredit = value; }
        }

        /// <summary>
        /// Second Windows Forms timer, its Tick bound to TimerMiFare_Tick. Like MainTimer it raises
        /// Tick on the UI thread, and the setter leaves Interval and Enabled untouched.
        /// </summary>
        internal virtual Timer TimerMiFare
        {
            get { return _TimerMiFare; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = TimerMiFare_Tick;
                var withEventsField__TimerMiFare = _TimerMiFare;
                if (withEventsField__TimerMiFare != null)
                {
                    // Detaching before the store keeps a replaced, still-running timer from
                    // continuing to run TimerMiFare_Tick.
                    withEventsField__TimerMiFare.Tick -= EventHandler;
                }

                _TimerMiFare = value;
                withEventsField__TimerMiFare = _TimerMiFare;
                if (withEventsField__TimerMiFare != null)
                {
                    withEventsField__TimerMiFare.Tick += EventHandler;
                }
            }
        }

        /// <summary>
        /// Only DoWork is wired. BackgroundWorker1_DoWork runs on a thread-pool thread once
        /// RunWorkerAsync is called, so that handler must not touch controls directly. This setter
        /// does not attach ProgressChanged or RunWorkerCompleted.
        /// </summary>
        internal virtual System.ComponentModel.BackgroundWorker BackgroundWorker1
        {
            get { return _BackgroundWorker1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // DoWork needs a DoWorkEventHandler delegate, which receives DoWorkEventArgs
                // carrying the argument passed to RunWorkerAsync and a Result slot.
                System.ComponentModel.DoWorkEventHandler DoWorkEventHandler = BackgroundWorker1_DoWork;
                var withEventsField__BackgroundWorker1 = _BackgroundWorker1;
                if (withEventsField__BackgroundWorker1 != null)
                {
                    // Removing the handler does not stop work already in progress on the old
                    // worker. It only prevents that worker's later RunWorkerAsync calls from
                    // running this handler.
                    withEventsField__BackgroundWorker1.DoWork -= DoWorkEventHandler;
                }

                _BackgroundWorker1 = value;
                withEventsField__BackgroundWorker1 = _BackgroundWorker1;
                if (withEventsField__BackgroundWorker1 != null)
                {
                    withEventsField__BackgroundWorker1.DoWork += DoWorkEventHandler;
                }
            }
        }

        /// <summary>
        /// Print document for a ticket. Each page produced by Print raises PrintPage, handled by
        /// PrintTicket_PrintPage, which draws on the supplied Graphics and sets HasMorePages to
        /// request another page.
        /// </summary>
        internal virtual PrintDocument PrintTicket
        {
            get { return _PrintTicket; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                PrintPageEventHandler PrintPageEventHandler = PrintTicket_PrintPage;
                var withEventsField__PrintTicket = _PrintTicket;
                if (withEventsField__PrintTicket != null)
                {
                    // Unhooking the old document means printing through a replaced PrintDocument
                    // no longer calls PrintTicket_PrintPage.
                    withEventsField__PrintTicket.PrintPage -= PrintPageEventHandler;
                }

                _PrintTicket = value;
                withEventsField__PrintTicket = _PrintTicket;
                if (withEventsField__PrintTicket != null)
                {
                    withEventsField__PrintTicket.PrintPage += PrintPageEventHandler;
                }
            }
        }

        /// <summary>
        /// Container panel stored without event wiring.
        /// </summary>
        internal virtual Panel PanelBody
        {
            get { return _PanelBody; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _PanelBody = value; }
        }

        /// <summary>
        /// Picture box stored without events. The setter only swaps the reference and does nothing
        /// with any image held by the previous box.
        /// </summary>
        internal virtual PictureBox MemberPicture
        {
            get { return _MemberPicture; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _MemberPicture = value; }
        }

        /// <summary>
        /// A second, separate PrintDocument with its own handler, PrintTableTicket_PrintPage. Each
        /// PrintDocument carries its own printer and page settings, so values set on PrintTicket do
        /// not apply here.
        /// </summary>
        internal virtual PrintDocument PrintTableTicket
        {
            get { return _PrintTableTicket; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                PrintPageEventHandler PrintPageEventHandler = PrintTableTicket_PrintPage;
                var withEventsField__PrintTableTicket = _PrintTableTicket;
                if (withEventsField__PrintTableTicket != null)
                {
                    withEventsField__PrintTableTicket.PrintPage -= PrintPageEventHandler;
                }

                _PrintTableTicket = value;
                withEventsField__PrintTableTicket = _PrintTableTicket;
                if (withEventsField__PrintTableTicket != null)
                {
                    withEventsField__PrintTableTicket.PrintPage += PrintPageEventHandler;
                }
            }
        }

        /// <summary>
        /// Status strip stored without event wiring. The status labels that follow are separate
        /// properties.
        /// </summary>
        internal virtual StatusStrip StatusStrip1
        {
            get { return _StatusStrip1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _StatusStrip1 = value; }
        }

        /// <summary>
        /// Despite the txt prefix, this and txtClient and txtLastTx are ToolStripStatusLabel items,
        /// not text boxes, and their setters attach no events.
        /// </summary>
        internal virtual ToolStripStatusLabel txtEmployee
        {
            get { return _txtEmployee; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtEmployee = value; }
        }

        internal virtual ToolStripStatusLabel txtClient
        {
            get { return _txtClient; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtClient = value; }
        }

        internal virtual ToolStripStatusLabel txtLastTx
        {
            get { return _txtLastTx; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtLastTx = value; }
        }

        /// <summary>
        /// Status label stored without events, like the other status labels.
        /// </summary>
        internal virtual ToolStripStatusLabel ToolStripDashBoard
        {
            get { return _ToolStripDashBoard; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _ToolStripDashBoard = value; }
        }

        /// <summary>
        /// The digit-named buttons btn0 to btn9 use plain setters that wire no Click handler,
        /// unlike Button3 through Button12, whose setters bind Click.
        /// </summary>
        internal virtual Button btn5
        {
            get { return _btn5; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn5 = value; }
        }

        internal virtual Button btn4
        {
            get { return _btn4; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn4 = value; }
        }

        internal virtual Button btn3
        {
            get { return _btn3; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn3 = value; }
        }

        internal virtual Button btn2
        {
            get { return _btn2; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn2 = value; }
        }

        internal virtual Button btn1
        {
            get { return _btn1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn1 = value; }
        }

        internal virtual Button btn6
        {
            get { return _btn6; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn6 = value; }
        }

        /// <summary>
        /// Click runs btnRemove_Click. Among the btn0 to btn9 buttons declared around it, this is
        /// the only one whose setter attaches a handler.
        /// </summary>
        internal virtual Button btnRemove
        {
            get { return _btnRemove; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = btnRemove_Click;
                var withEventsField__btnRemove = _btnRemove;
                if (withEventsField__btnRemove != null)
                {
                    withEventsField__btnRemove.Click -= EventHandler;
                }

                _btnRemove = value;
                withEventsField__btnRemove = _btnRemove;
                if (withEventsField__btnRemove != null)
                {
                    withEventsField__btnRemove.Click += EventHandler;
                }
            }
        }

        internal virtual Button btn9
        {
            get { return _btn9; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn9 = value; }
        }

        internal virtual Button btn8
        {
            get { return _btn8; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn8 = value; }
        }

        internal virtual Button btn7
        {
            get { return _btn7; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn7 = value; }
        }

        /// <summary>
        /// Panel stored without event wiring.
        /// </summary>
        internal virtual Panel Panel1
        {
            get { return _Panel1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _Panel1 = value; }
        }

        internal virtual Button btn0
        {
            get { return _btn0; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btn0 = value; }
        }

        /// <summary>
        /// Despite the txt prefix, this is a Label, stored without events.
        /// </summary>
        internal virtual Label txtTotal
        {
            get { return _txtTotal; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _txtTotal = value; }
        }

        /// <summary>
        /// Tool strip container stored without event wiring.
        /// </summary>
        internal virtual ToolStripContainer ToolStripContainer2
        {
            get { return _ToolStripContainer2; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _ToolStripContainer2 = value; }
        }

        /// <summary>
        /// Tool strip stored without events. The tool strip items below are separate properties
        /// with their own wiring.
        /// </summary>
        internal virtual ToolStrip BottomToolstrip
        {
            get { return _BottomToolstrip; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _BottomToolstrip = value; }
        }

        /// <summary>
        /// ToolStripButton is a ToolStripItem rather than a Control, but its Click event is
        /// subscribed the same way. This one is bound to btnPayWithCredit_Click.
        /// </summary>
        internal virtual ToolStripButton btnPayWithCredit
        {
            get { return _btnPayWithCredit; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = btnPayWithCredit_Click;
                var withEventsField__btnPayWithCredit = _btnPayWithCredit;
                if (withEventsField__btnPayWithCredit != null)
                {
                    withEventsField__btnPayWithCredit.Click -= EventHandler;
                }

                _btnPayWithCredit = value;
                withEventsField__btnPayWithCredit = _btnPayWithCredit;
                if (withEventsField__btnPayWithCredit != null)
                {
                    withEventsField__btnPayWithCredit.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Named like a label, but it is a clickable ToolStripButton whose Click runs
        /// lblOpen_Click.
        /// </summary>
        internal virtual ToolStripButton lblOpen
        {
            get { return _lblOpen; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = lblOpen_Click;
                var withEventsField__lblOpen = _lblOpen;
                if (withEventsField__lblOpen != null)
                {
                    withEventsField__lblOpen.Click -= EventHandler;
                }

                _lblOpen = value;
                withEventsField__lblOpen = _lblOpen;
                if (withEventsField__lblOpen != null)
                {
                    withEventsField__lblOpen.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Click runs btnUndo_Click, detaching from any earlier ToolStripButton held in _btnUndo
        /// first.
        /// </summary>
        internal virtual ToolStripButton btnUndo
        {
            get { return _btnUndo; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = btnUndo_Click;
                var withEventsField__btnUndo = _btnUndo;
                if (withEventsField__btnUndo != null)
                {
                    withEventsField__btnUndo.Click -= EventHandler;
                }

                _btnUndo = value;
                withEventsField__btnUndo = _btnUndo;
                if (withEventsField__btnUndo != null)
                {
                    withEventsField__btnUndo.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Named like a label, but it is a ToolStripButton whose Click runs lblDiscount_Click.
        /// </summary>
        internal virtual ToolStripButton lblDiscount
        {
            get { return _lblDiscount; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = lblDiscount_Click;
                var withEventsField__lblDiscount = _lblDiscount;
                if (withEventsField__lblDiscount != null)
                {
                    withEventsField__lblDiscount.Click -= EventHandler;
                }

                _lblDiscount = value;
                withEventsField__lblDiscount = _lblDiscount;
                if (withEventsField__lblDiscount != null)
                {
                    withEventsField__lblDiscount.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// Separators are stored by plain setters with no event wiring.
        /// </summary>
        internal virtual ToolStripSeparator ToolStripSeparatorToTable
        {
            get { return _ToolStripSeparatorToTable; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _ToolStripSeparatorToTable = value; }
        }

        /// <summary>
        /// Click runs BtnToTable_Click, whose name starts with a capital B unlike the property.
        /// </summary>
        internal virtual ToolStripButton btnToTable
        {
            get { return _btnToTable; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                EventHandler EventHandler = BtnToTable_Click;
                var withEventsField__btnToTable = _btnToTable;
                if (withEventsField__btnToTable != null)
                {
                    withEventsField__btnToTable.Click -= EventHandler;
                }

                _btnToTable = value;
                withEventsField__btnToTable = _btnToTable;
                if (withEventsField__btnToTable != null)
                {
                    withEventsField__btnToTable.Click += EventHandler;
                }
            }
        }

        /// <summary>
        /// No Click handler is attached by this setter or by btnPay3's, unlike btnPayWithCredit,
        /// whose setter binds btnPayWithCredit_Click.
        /// </summary>
        internal virtual ToolStripButton btnPay2
        {
            get { return _btnPay2; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnPay2 = value; }
        }

        internal virtual ToolStripButton btnPay3
        {
            get { return _btnPay3; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _btnPay3 = value; }
        }

        /// <summary>
        /// Separators stored by plain setters with no event wiring, like ToolStripSeparatorToTable.
        /// </summary>
        internal virtual ToolStripSeparator ToolStripSeparatorBtnPay1
        {
            get { return _ToolStripSeparatorBtnPay1; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _ToolStripSeparatorBtnPay1 = value; }
        }

        internal virtual ToolStripSeparator ToolStripSeparator4
        {
            get { return _ToolStripSeparator4; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _ToolStripSeparator4 = value; }
        }

        internal virtual ToolStripSeparator ToolStripSeparatorBtnPay3
        {
            get { return _ToolStripSeparatorBtnPay3; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _ToolStripSeparatorBtnPay3 = value; }
        }

        /// <summary>
        /// Top tool strip stored without event wiring, like BottomToolstrip.
        /// </summary>
        internal virtual ToolStrip TopToolstrip
        {
            get { return _TopToolstrip; }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set { _TopToolstrip = value; }
        }

        #endregion
    }
}
