/*
 * Exposes the main form's toolbar buttons, drop-downs, menu items, separators, labels, grid
 * columns and a print document as properties over private backing fields, so that swapping any of
 * them in or out keeps its event wiring correct. For the members that carry a handler, each setter
 * unsubscribes that handler from whatever object the field held, stores the new object, and then
 * subscribes the handler to it, so one subscription follows the current instance. Most of these
 * use Click, while btnReceive, btnDown, btnUp and btnStock use MouseDown and PrintQR uses
 * PrintPage. The remaining members, such as the separators and the pay buttons, only store the
 * value, and every setter is synchronized on the form instance while the getters are not.
 */
using System.Runtime.CompilerServices;
using Drabezo.TorveNo.DataLayer;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace ClubBarTender
{
    public partial class Main : BaseForm, CTEPDotNetLib.IServiceListener
    {
        /// <summary>
        /// Close button property; its setter ties btnClose_Click to whichever ToolStripButton the
        /// field holds, so code that replaces the button through this property keeps the handler
        /// working without wiring it again.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnClose
        {
            // The getter returns the field as it is, with no lock, so a read during another
            // thread's setter sees either the old or the new button, never a partial state.
            get
            {
                return _btnClose;
            }

            // Synchronized on an instance member locks the form object itself for the whole
            // setter, so two concurrent assignments cannot interleave their unsubscribe and
            // subscribe steps and leave the handler attached to both buttons or to neither.
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // The field is read once into a local so that the unsubscribe below acts on the
                // exact object held when the setter began, even though the field is overwritten a
                // few lines later.
                var withEventsField__btnClose = _btnClose;
                // On the first assignment the field is still null, so there is nothing to detach
                // and this branch is skipped.
                if (withEventsField__btnClose is object)
                {
                    // Detaching before the field changes matters: if the old button were dropped
                    // while still subscribed, it would keep calling btnClose_Click on this form
                    // whenever it was clicked anywhere it still lives.
                    withEventsField__btnClose.Click -= btnClose_Click;
                }

                // Assigning null is allowed; the old button is detached above and the null check
                // below then attaches nothing, which leaves the form with no close button wired.
                _btnClose = value;
                // Reassigning the same button also works out: the handler is removed from it and
                // then added again, so it ends with one subscription, not two, and a click runs
                // btnClose_Click once.
                if (_btnClose is object)
                {
                    _btnClose.Click += btnClose_Click;
                }
            }
        }

        /// <summary>
        /// Same detach, store, attach pattern as btnClose, binding btnResetWindow_Click to the
        /// current reset button.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnResetWindow
        {
            get
            {
                return _btnResetWindow;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                // Local snapshot of the outgoing button, so the handler is removed from the
                // instance being replaced.
                var withEventsField__btnResetWindow = _btnResetWindow;
                if (withEventsField__btnResetWindow is object)
                {
                    withEventsField__btnResetWindow.Click -= btnResetWindow_Click;
                }

                _btnResetWindow = value;
                if (_btnResetWindow is object)
                {
                    _btnResetWindow.Click += btnResetWindow_Click;
                }
            }
        }

        /// <summary>
        /// Separator property with a plain store; separators raise no events here, so replacing one
        /// needs no unsubscribe step.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator8
        {
            get
            {
                return _ToolStripSeparator8;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator8 = value;
            }
        }

        /// <summary>
        /// Lock button property; btnLock_Click follows the current instance through the same
        /// unsubscribe-then-subscribe sequence.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnLock
        {
            get
            {
                return _btnLock;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnLock = _btnLock;
                if (withEventsField__btnLock is object)
                {
                    // Removing the handler from the old lock button first keeps a replaced button
                    // from still triggering btnLock_Click.
                    withEventsField__btnLock.Click -= btnLock_Click;
                }

                _btnLock = value;
                if (_btnLock is object)
                {
                    _btnLock.Click += btnLock_Click;
                }
            }
        }

        /// <summary>
        /// The cash-operations drop-down stores its value only, so nothing in this property reacts
        /// when the drop-down button itself is clicked.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripDropDownButton btnCashOperations
        {
            get
            {
                return _btnCashOperations;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnCashOperations = value;
            }
        }

        /// <summary>
        /// Money-in menu item; the setter moves BtnMoneyIn_Click from the old item to the new one,
        /// so a fresh item assigned here is live immediately.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem BtnMoneyIn
        {
            get
            {
                return _BtnMoneyIn;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__BtnMoneyIn = _BtnMoneyIn;
                if (withEventsField__BtnMoneyIn is object)
                {
                    // Detach from the previous money-in item before replacing it; without this
                    // step both the old and the new item could fire the handler.
                    withEventsField__BtnMoneyIn.Click -= BtnMoneyIn_Click;
                }

                _BtnMoneyIn = value;
                if (_BtnMoneyIn is object)
                {
                    _BtnMoneyIn.Click += BtnMoneyIn_Click;
                }
            }
        }

        /// <summary>
        /// Money-out menu item wired to BtnMoneyOut_Click in the same way as BtnMoneyIn.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem BtnMoneyOut
        {
            get
            {
                return _BtnMoneyOut;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__BtnMoneyOut = _BtnMoneyOut;
                if (withEventsField__BtnMoneyOut is object)
                {
                    // The old money-out item loses its subscription before the field is
                    // overwritten.
                    withEventsField__BtnMoneyOut.Click -= BtnMoneyOut_Click;
                }

                _BtnMoneyOut = value;
                if (_BtnMoneyOut is object)
                {
                    _BtnMoneyOut.Click += BtnMoneyOut_Click;
                }
            }
        }

        /// <summary>
        /// Plain separator store, no wiring.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator9
        {
            get
            {
                return _ToolStripSeparator9;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator9 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator10
        {
            get
            {
                return _ToolStripSeparator10;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator10 = value;
            }
        }

        /// <summary>
        /// Ticket button; btnTicket_Click is detached from the outgoing button and attached to the
        /// incoming one.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnTicket
        {
            get
            {
                return _btnTicket;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnTicket = _btnTicket;
                if (withEventsField__btnTicket is object)
                {
                    // Unsubscribing from the snapshot, not from the field, targets the button
                    // being replaced even though the field changes on the next step.
                    withEventsField__btnTicket.Click -= btnTicket_Click;
                }

                _btnTicket = value;
                if (_btnTicket is object)
                {
                    _btnTicket.Click += btnTicket_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator11
        {
            get
            {
                return _ToolStripSeparator11;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator11 = value;
            }
        }

        /// <summary>
        /// Gate button wired to btnOpenGate_Click; the handler name differs in case from the
        /// property name, and since C# names are case-sensitive, a rename must match the handler
        /// exactly.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnOpengate
        {
            get
            {
                return _btnOpengate;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnOpengate = _btnOpengate;
                if (withEventsField__btnOpengate is object)
                {
                    // The previous gate button is detached first, so it cannot still run
                    // btnOpenGate_Click after being replaced.
                    withEventsField__btnOpengate.Click -= btnOpenGate_Click;
                }

                _btnOpengate = value;
                if (_btnOpengate is object)
                {
                    _btnOpengate.Click += btnOpenGate_Click;
                }
            }
        }

        /// <summary>
        /// Second gate button with its own handler, btnOpenGateOut_Click, kept separate from
        /// btnOpengate's handler.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnOpenGateOut
        {
            get
            {
                return _btnOpenGateOut;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnOpenGateOut = _btnOpenGateOut;
                if (withEventsField__btnOpenGateOut is object)
                {
                    withEventsField__btnOpenGateOut.Click -= btnOpenGateOut_Click;
                }

                _btnOpenGateOut = value;
                if (_btnOpenGateOut is object)
                {
                    _btnOpenGateOut.Click += btnOpenGateOut_Click;
                }
            }
        }

        /// <summary>
        /// Although prefixed like a label, this is a ToolStripButton whose Click runs
        /// lblMember_Click, so it responds to clicks like the other toolbar buttons.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton lblMember
        {
            get
            {
                return _lblMember;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__lblMember = _lblMember;
                if (withEventsField__lblMember is object)
                {
                    // Detach lblMember_Click from the replaced item so a discarded instance no
                    // longer calls back into the form.
                    withEventsField__lblMember.Click -= lblMember_Click;
                }

                _lblMember = value;
                if (_lblMember is object)
                {
                    _lblMember.Click += lblMember_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator12
        {
            get
            {
                return _ToolStripSeparator12;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator12 = value;
            }
        }

        /// <summary>
        /// Search button; btnSearch_Click follows the current instance through the detach, store,
        /// attach sequence.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnSearch
        {
            get
            {
                return _btnSearch;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnSearch = _btnSearch;
                if (withEventsField__btnSearch is object)
                {
                    withEventsField__btnSearch.Click -= btnSearch_Click;
                }

                _btnSearch = value;
                if (_btnSearch is object)
                {
                    _btnSearch.Click += btnSearch_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator13
        {
            get
            {
                return _ToolStripSeparator13;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator13 = value;
            }
        }

        /// <summary>
        /// Number-pad clear button wired to btnClearNumPad_Click with the same pattern.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnClearNumPad
        {
            get
            {
                return _btnClearNumPad;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnClearNumPad = _btnClearNumPad;
                if (withEventsField__btnClearNumPad is object)
                {
                    // The handler is removed from the outgoing button before the new one is
                    // stored.
                    withEventsField__btnClearNumPad.Click -= btnClearNumPad_Click;
                }

                _btnClearNumPad = value;
                if (_btnClearNumPad is object)
                {
                    _btnClearNumPad.Click += btnClearNumPad_Click;
                }
            }
        }

        /// <summary>
        /// Separator property with a plain store.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorBtnPay2
        {
            get
            {
                return _ToolStripSeparatorBtnPay2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorBtnPay2 = value;
            }
        }

        /// <summary>
        /// The pay button setter only stores the value, so assigning a new instance through this
        /// property attaches no handler to it.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnPay4
        {
            get
            {
                return _btnPay4;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnPay4 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorBtnPay4
        {
            get
            {
                return _ToolStripSeparatorBtnPay4;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorBtnPay4 = value;
            }
        }

        /// <summary>
        /// Like btnPay4, btnPay1 is stored without any event wiring in this property.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnPay1
        {
            get
            {
                return _btnPay1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnPay1 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorUndo
        {
            get
            {
                return _ToolStripSeparatorUndo;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorUndo = value;
            }
        }

        /// <summary>
        /// btnPay5 follows the same store-only pattern as the other pay buttons.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnPay5
        {
            get
            {
                return _btnPay5;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnPay5 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorBtnPay5
        {
            get
            {
                return _ToolStripSeparatorBtnPay5;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorBtnPay5 = value;
            }
        }

        /// <summary>
        /// Separator property with a plain store, no event wiring.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorOpenDrawer
        {
            get
            {
                return _ToolStripSeparatorOpenDrawer;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorOpenDrawer = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator5
        {
            get
            {
                return _ToolStripSeparator5;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator5 = value;
            }
        }

        /// <summary>
        /// Start-balance menu item; lblstartbalance_Click is moved to the new item so only the
        /// current one responds.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem lblstartbalance
        {
            get
            {
                return _lblstartbalance;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__lblstartbalance = _lblstartbalance;
                if (withEventsField__lblstartbalance is object)
                {
                    // Unsubscribe from the old start-balance item first, which keeps the handler
                    // from running twice if both items remain reachable.
                    withEventsField__lblstartbalance.Click -= lblstartbalance_Click;
                }

                _lblstartbalance = value;
                if (_lblstartbalance is object)
                {
                    _lblstartbalance.Click += lblstartbalance_Click;
                }
            }
        }

        /// <summary>
        /// End-balance menu item wired to lblendbalance_Click in the same way as the start-balance
        /// item.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem lblendbalance
        {
            get
            {
                return _lblendbalance;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__lblendbalance = _lblendbalance;
                if (withEventsField__lblendbalance is object)
                {
                    // The previous end-balance item is detached before being replaced.
                    withEventsField__lblendbalance.Click -= lblendbalance_Click;
                }

                _lblendbalance = value;
                if (_lblendbalance is object)
                {
                    _lblendbalance.Click += lblendbalance_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorFilterToday1
        {
            get
            {
                return _ToolStripSeparatorFilterToday1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorFilterToday1 = value;
            }
        }

        /// <summary>
        /// This filter drop-down has no handler in its setter; it only holds the current instance.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripDropDownButton btnFilterToday1
        {
            get
            {
                return _btnFilterToday1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnFilterToday1 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorFilterToday2
        {
            get
            {
                return _ToolStripSeparatorFilterToday2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorFilterToday2 = value;
            }
        }

        /// <summary>
        /// Second filter drop-down, also store-only.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripDropDownButton btnFilterToday2
        {
            get
            {
                return _btnFilterToday2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnFilterToday2 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator7
        {
            get
            {
                return _ToolStripSeparator7;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator7 = value;
            }
        }

        /// <summary>
        /// Labels such as lblreturnmoney hold no event wiring here; replacing one simply swaps the
        /// reference.
        /// </summary>
        internal virtual System.Windows.Forms.Label lblreturnmoney
        {
            get
            {
                return _lblreturnmoney;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblreturnmoney = value;
            }
        }

        /// <summary>
        /// Despite the txt prefix this is a Label, not a TextBox, so it shows text and takes no
        /// typed input.
        /// </summary>
        internal virtual System.Windows.Forms.Label txtreturned
        {
            get
            {
                return _txtreturned;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtreturned = value;
            }
        }

        internal virtual System.Windows.Forms.Label lblreceived
        {
            get
            {
                return _lblreceived;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblreceived = value;
            }
        }

        /// <summary>
        /// txtReceived is likewise a Label, stored without any wiring.
        /// </summary>
        internal virtual System.Windows.Forms.Label txtReceived
        {
            get
            {
                return _txtReceived;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _txtReceived = value;
            }
        }

        /// <summary>
        /// The receive button hooks MouseDown rather than Click, so btnReceive_Click runs as soon
        /// as a mouse button is pressed, before release, and for any mouse button, not only the
        /// left one. The handler must therefore match MouseEventHandler and takes MouseEventArgs.
        /// </summary>
        internal virtual System.Windows.Forms.Button btnReceive
        {
            get
            {
                return _btnReceive;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnReceive = _btnReceive;
                if (withEventsField__btnReceive is object)
                {
                    // Detaching the MouseDown handler from the old button uses the same event it
                    // was attached to; removing it from Click instead would leave it subscribed.
                    withEventsField__btnReceive.MouseDown -= btnReceive_Click;
                }

                _btnReceive = value;
                if (_btnReceive is object)
                {
                    // Since only MouseDown is subscribed, triggering the button in code through
                    // PerformClick raises Click and does not reach btnReceive_Click.
                    _btnReceive.MouseDown += btnReceive_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorStock
        {
            get
            {
                return _ToolStripSeparatorStock;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorStock = value;
            }
        }

        /// <summary>
        /// btnDown is also wired on MouseDown, so its handler fires on the press and receives the
        /// pressed button and cursor position in MouseEventArgs.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnDown
        {
            get
            {
                return _btnDown;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnDown = _btnDown;
                if (withEventsField__btnDown is object)
                {
                    // The old down button loses its MouseDown subscription before the field is
                    // overwritten.
                    withEventsField__btnDown.MouseDown -= btnDown_Click;
                }

                _btnDown = value;
                if (_btnDown is object)
                {
                    _btnDown.MouseDown += btnDown_Click;
                }
            }
        }

        /// <summary>
        /// btnUp mirrors btnDown, subscribing btnUp_Click to MouseDown on the current instance.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnUp
        {
            get
            {
                return _btnUp;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnUp = _btnUp;
                if (withEventsField__btnUp is object)
                {
                    // Detach from the outgoing up button first, so a replaced button cannot still
                    // move anything through btnUp_Click.
                    withEventsField__btnUp.MouseDown -= btnUp_Click;
                }

                _btnUp = value;
                if (_btnUp is object)
                {
                    _btnUp.MouseDown += btnUp_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorCredit
        {
            get
            {
                return _ToolStripSeparatorCredit;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorCredit = value;
            }
        }

        /// <summary>
        /// Stock button wired on MouseDown as well, so btnStock_Click responds to the press rather
        /// than to a completed click.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnStock
        {
            get
            {
                return _btnStock;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnStock = _btnStock;
                if (withEventsField__btnStock is object)
                {
                    // The previous stock button is detached from MouseDown before replacement.
                    withEventsField__btnStock.MouseDown -= btnStock_Click;
                }

                _btnStock = value;
                if (_btnStock is object)
                {
                    _btnStock.MouseDown += btnStock_Click;
                }
            }
        }

        /// <summary>
        /// The print drop-down stores its value only; no handler is attached through this property.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripDropDownButton btnPrint
        {
            get
            {
                return _btnPrint;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnPrint = value;
            }
        }

        /// <summary>
        /// Day-state menu item; LblDaystate_Click moves with the instance so only the item
        /// currently held responds.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem LblDaystate
        {
            get
            {
                return _LblDaystate;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__LblDaystate = _LblDaystate;
                if (withEventsField__LblDaystate is object)
                {
                    // Detach from the outgoing day-state item before it is replaced.
                    withEventsField__LblDaystate.Click -= LblDaystate_Click;
                }

                _LblDaystate = value;
                if (_LblDaystate is object)
                {
                    _LblDaystate.Click += LblDaystate_Click;
                }
            }
        }

        /// <summary>
        /// Menu item wired to lbllast_Click through the same detach, store, attach sequence.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem lbllast
        {
            get
            {
                return _lbllast;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__lbllast = _lbllast;
                if (withEventsField__lbllast is object)
                {
                    withEventsField__lbllast.Click -= lbllast_Click;
                }

                _lbllast = value;
                if (_lbllast is object)
                {
                    _lbllast.Click += lbllast_Click;
                }
            }
        }

        /// <summary>
        /// btnPay6 is store-only, like the other pay buttons.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnPay6
        {
            get
            {
                return _btnPay6;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnPay6 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorBtnPay6
        {
            get
            {
                return _ToolStripSeparatorBtnPay6;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorBtnPay6 = value;
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparatorPrint2
        {
            get
            {
                return _ToolStripSeparatorPrint2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparatorPrint2 = value;
            }
        }

        /// <summary>
        /// Second print button, wired on Click to btnPrint2_Click, unlike the btnPrint drop-down
        /// above, which has no handler here.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnPrint2
        {
            get
            {
                return _btnPrint2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnPrint2 = _btnPrint2;
                if (withEventsField__btnPrint2 is object)
                {
                    // The old button is detached first so btnPrint2_Click is not raised by a
                    // replaced instance.
                    withEventsField__btnPrint2.Click -= btnPrint2_Click;
                }

                _btnPrint2 = value;
                if (_btnPrint2 is object)
                {
                    _btnPrint2.Click += btnPrint2_Click;
                }
            }
        }

        internal virtual System.Windows.Forms.ToolStripSeparator ToolStripSeparator1
        {
            get
            {
                return _ToolStripSeparator1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _ToolStripSeparator1 = value;
            }
        }

        /// <summary>
        /// Shop master button wired to btnShopMaster_Click with the standard pattern.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripButton btnShopMaster
        {
            get
            {
                return _btnShopMaster;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnShopMaster = _btnShopMaster;
                if (withEventsField__btnShopMaster is object)
                {
                    // Unsubscribe from the previous button before storing the new one.
                    withEventsField__btnShopMaster.Click -= btnShopMaster_Click;
                }

                _btnShopMaster = value;
                if (_btnShopMaster is object)
                {
                    _btnShopMaster.Click += btnShopMaster_Click;
                }
            }
        }

        /// <summary>
        /// Coupon drop-down, store-only; its click behaviour is not set by this property.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripDropDownButton btnCoupon
        {
            get
            {
                return _btnCoupon;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _btnCoupon = value;
            }
        }

        /// <summary>
        /// Despite its name, btnAdd is a ToolStripMenuItem whose Click runs btnAdd_Click.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem btnAdd
        {
            get
            {
                return _btnAdd;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__btnAdd = _btnAdd;
                if (withEventsField__btnAdd is object)
                {
                    // Detach btnAdd_Click from the replaced menu item.
                    withEventsField__btnAdd.Click -= btnAdd_Click;
                }

                _btnAdd = value;
                if (_btnAdd is object)
                {
                    _btnAdd.Click += btnAdd_Click;
                }
            }
        }

        /// <summary>
        /// Menu item wired to lblusecoupon_Click; reassigning it through this property moves the
        /// handler to the new item.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripMenuItem lblusecoupon
        {
            get
            {
                return _lblusecoupon;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__lblusecoupon = _lblusecoupon;
                if (withEventsField__lblusecoupon is object)
                {
                    withEventsField__lblusecoupon.Click -= lblusecoupon_Click;
                }

                _lblusecoupon = value;
                if (_lblusecoupon is object)
                {
                    _lblusecoupon.Click += lblusecoupon_Click;
                }
            }
        }

        /// <summary>
        /// PrintQR is a PrintDocument, and its setter keeps PrintQR_PrintPage subscribed to
        /// PrintPage. PrintPage is raised once per page while the document prints, and the handler
        /// does the drawing for each page through PrintPageEventArgs.
        /// </summary>
        internal virtual System.Drawing.Printing.PrintDocument PrintQR
        {
            get
            {
                return _PrintQR;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var withEventsField__PrintQR = _PrintQR;
                if (withEventsField__PrintQR is object)
                {
                    // Removing PrintQR_PrintPage from the old document first means that printing a
                    // discarded document no longer runs this form's page handler.
                    withEventsField__PrintQR.PrintPage -= PrintQR_PrintPage;
                }

                _PrintQR = value;
                if (_PrintQR is object)
                {
                    // Once attached, a print call on the new document routes every page through
                    // PrintQR_PrintPage until the document is replaced.
                    _PrintQR.PrintPage += PrintQR_PrintPage;
                }
            }
        }

        /// <summary>
        /// Module drop-down held without event wiring.
        /// </summary>
        internal virtual System.Windows.Forms.ToolStripDropDownButton lblModule
        {
            get
            {
                return _lblModule;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblModule = value;
            }
        }

        /// <summary>
        /// Grid column property with a plain store; the column raises no events here, so replacing
        /// it only swaps the reference.
        /// </summary>
        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn quantity
        {
            get
            {
                return _quantity;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _quantity = value;
            }
        }

        /// <summary>
        /// Another grid column, before_discount, also store-only like quantity.
        /// </summary>
        internal virtual System.Windows.Forms.DataGridViewTextBoxColumn before_discount
        {
            get
            {
                return _before_discount;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _before_discount = value;
            }
        }
    }
}
