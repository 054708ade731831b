/*
 * Handles the attendee side of an activity: adding members or leads, removing, emptying, moving,
 * waiting-list moves, printing, bar handoff, payment-link mails and opening member or order
 * screens. The constructor either reloads a saved item by id or keeps a new one, then builds the
 * grid columns and screen under the `_loading` flag. `MemberIdChanged` is the main booking path.
 * It saves the screen's maximum, loads the member and checks access, then updates the existing
 * row, adds a reservation, or adds a waiting-list entry. Most handlers act through business
 * objects, then call `Touched` and `SetAvailability(false)`, and several catch exceptions into
 * `ShowError`.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net.Mail;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.Logon;
using TorveNo.Helpers;
using Microsoft.Win32;

namespace TorveNo
{
    public partial class ActivityWindow : Window
    {
        /// <summary>
        /// Only set to true in this part when `MemberIdChanged` saves a changed maximum of
        /// reservations.
        /// </summary>
        public bool DataChanged { get; private set; }

        /// <summary>
        /// For an item with an id above 0 this is the copy reloaded in the constructor, not the
        /// object the caller passed.
        /// </summary>
        public CalendarItem Item
        {
            get { return _item; }
        }

        private readonly List<Popup> _nameSuggestPopups = new List<Popup>();

        private readonly DispatcherTimer _uiTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(400) };

        /// <summary>
        /// Waiting-list rows; only their count is used here, for the printed list.
        /// </summary>
        private List<ActivityWaitRow> _waitRows = new List<ActivityWaitRow>();
        /// <summary>
        /// Attendee rows. Duplicate checks, `Empty_Click`, printing and double-click navigation
        /// read from this list.
        /// </summary>
        private List<ActivityReservationRow> _reservations = new List<ActivityReservationRow>();

        private readonly Dictionary<string, DataGridColumn> _columns = new Dictionary<string, DataGridColumn>();
        // which columns the member wants to see
        private readonly Dictionary<string, bool> _userVisible = new Dictionary<string, bool>();
        private readonly Dictionary<string, double> _layoutWidths = new Dictionary<string, double>();
        private bool _allowReservation = true;
        private bool _allowUpdate = true;
        /// <summary>
        /// A one-shot timer: its Tick handler, set in the constructor, stops it and hides the toast
        /// after 7 seconds.
        /// </summary>
        private readonly DispatcherTimer _toastTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(7) };

        private readonly List<decimal> _priceOptions = new List<decimal>();

        /// <summary>
        /// An exception while building is logged, shown and leaves `_failed` set. Event hooks and
        /// quick booking are attached afterwards in both cases.
        /// </summary>
        public ActivityWindow(Window aOwner, ConnectedUser aUser, CalendarItem aItem)
        {
            InitializeComponent();
            Owner = aOwner;
            _user = aUser;

            _loading = true;
            try
            {
                // A saved item (id > 0) is read fresh for the user; an unsaved one keeps the
                // passed object.
                _item = aItem.Id > 0 ? new CalendarItem(aUser, aItem.Id) : aItem;
                _group = aItem.Id > 0 ? _item.CalendarGroup : aItem.CalendarGroup;
                // Writes the chosen group back, so a reloaded item and a new one both carry a
                // group after construction.
                _item.CalendarGroup = _group;

                BuildReservationColumns();
                Construct();
            }
            catch (Exception x)
            {
                DebugLog.Warn("activiteit openen: " + x, "Activity");
                MessageDialog.Warn(aOwner, x.Message);
                _failed = true;
            }
            finally
            {
                // Cleared in `finally` so the flag also drops when construction throws.
                _loading = false;
            }

            _toastTimer.Tick += (s, e) => { _toastTimer.Stop(); toast.Visibility = Visibility.Collapsed; };
            PreviewKeyDown += Window_PreviewKeyDown;
            Loaded += Window_Loaded;
            HookFieldEvents();
            SetupQuickBooking();
        }

        /// <summary>
        /// Same as the full overload, with its out value discarded.
        /// </summary>
        public static bool Open(Window aOwner, ConnectedUser aUser, CalendarItem aItem)
        {
            return Open(aOwner, aUser, aItem, out _);
        }

		/// <summary>
		/// `aRow` is null when the member comes from the picker rather than an existing grid row.
		/// `aTypedName` then gives the entered text.
		/// </summary>
		private void MemberIdChanged(ActivityReservationRow aRow, int aNewMemberId, string aTypedName = null)
		{
			Member myMember;
			try
			{
				// The maximum shown on screen is saved before booking, so the capacity check below
				// works on that value. `_snapMax` records what was stored.
				if (GetMaxItems() != _item.MaxReservations)
				{
					_item.MaxReservations = GetMaxItems();
					_item.Update(EmployeeName);
					_snapMax = _item.MaxReservations;
                    DataChanged = true;
                }

				myMember = new Member(_user, new MemberLoader(_user, 0, aNewMemberId), aNewMemberId > 0, Point, Club?.Id ?? 0);
				// The access check also runs for id 0. Its outcome is only a warning, and booking
				// goes on either way.
				if (aNewMemberId >= 0)
                {
					// Check valid subscriptions or members links to parent_id via parents only for RESERVATIONS
					DateTime day = ScreenItem.StartTime.Date;
					string myDate = day.ToString("dd/MM/yyyy");
					// With parameter "member_use_parent" set to "1", a member with a parent is
					// checked against the parent's subscriptions instead of their own.
					if (_user.GetParameterValue("member_use_parent", 0) == "1" && myMember.HasParentMemberId)
					{ 
						Member VirtParent = new Member(_user, new MemberLoader(_user, 0, myMember.ParentMemberId.Value), true, Point, Club?.Id ?? 0);
						VirtParent.FilterByCalendarItem(ScreenItem);
						if (!ScreenItem.HasAccessReservation(VirtParent))
						{ 
							MessageDialog.Warn(this, T.Get("msgnovalidsubfoundondate", myDate));
						}
					}
					else
                    {
						myMember.FilterByCalendarItem(ScreenItem);
						if (!ScreenItem.HasAccessReservation(myMember))
						{
							MessageDialog.Warn(this, T.Get("msgnovalidsubfoundondate", myDate));
						}
					}
				}
			}
			catch
			{
				// Any failure above, in saving the maximum or loading the member, ends here.
				// Nothing is booked.
				MessageDialog.Warn(this, T.Get("msgMemberNotFound", aNewMemberId.ToString()));
				SetAvailability(false);
				return;
			}

			string myEntered = (aRow?.Name ?? aTypedName) ?? string.Empty;
			// A known member (id > 0) or empty text takes the member's full name; otherwise the
			// typed text stays. Example: id 0 with "Guest" typed keeps "Guest".
			string myMemberName = myEntered.Length == 0 || myMember.MemberId > 0 ? myMember.FullName : myEntered;
			// Present is only set for a known member who is marked present, on an activity
			// starting today.
			bool myPresent = myMember.MemberId > 0 && myMember.Present && Today(_item.StartTime);
            {
				// A block with an end date only produces a warning; the booking itself is not
				// stopped here.
				if (myMember.IsReservationBlocked) 
				{
					if (myMember.ReservationsBlockedEndDate != null) { 
						MessageDialog.Warn(this, T.Get("msgWarningReservationsBlocked", myMember.ReservationsBlockedEndDate.Value.ToLongDateString()));
                    }
				}
			}
			string myAnswer = aRow?.PopupAnswer ?? string.Empty;
			string myNote = aRow?.Note ?? string.Empty;

            // A saved row is updated in place rather than booked again.
            if (aRow != null && aRow.Id > 0)
			{
				try
				{
					// Take the stored quantity into account, so a quantity remains the same
					try
					{
						// A `BLException` while loading the stored reservation is swallowed, so
						// the member update below still runs.
						Reservation myReservation = new Reservation(_user, aRow.Id);
						if (myReservation.Quantity != aRow.Quantity) myReservation.Quantity = aRow.Quantity;
					}
					catch (BLException)
					{ }
					aRow.Reservation.UpdateMember(aNewMemberId, myMemberName, aRow.Quantity, myPresent, aRow.Paid, aRow.Refunded, myAnswer, myNote);
					Touched();
				}
				catch (Exception x)
				{
					ShowError(x);
				}
			}
			else
			{
				try
				{
					// Capacity check for one more place. Example: max 10 with 10 booked gives
					// 10-10-1 = -1, so the waiting list is offered. With 9 booked the result is 0
					// and the member is booked. If the user declines the offer, the `else if`
					// branch still books through `AddReservation`.
					int nextNo = _item.CountCurrentReservations;
					if (GetMaxItems() - nextNo - 1 < 0 && 
						MessageDialog.Ask(this, T.Get("msgNoPlacesFreeAddWait")))
					{
						WaitingList myWait = new WaitingList(_user, _item.Id);
						// The waiting-list entry always has quantity 1 and an undefined log type.
						myWait.Add(aNewMemberId, myMemberName, 1, LogType.Undefined, myAnswer);
						Touched();
					}
					else if (AddReservation(myMember, myMemberName, myAnswer, myNote))
					{
						Touched();
					}
				}
				catch (Exception x)
				{
					string myErrMsg = x.Message;
					// Messages are cut at their first period, except those starting with
					// "drabezo" in any casing. Example: "Class full. Try later" shows as "Class
					// full".
					if (myErrMsg.IndexOf('.') > 0 && !myErrMsg.ToLower().StartsWith("drabezo"))
					{
						myErrMsg = myErrMsg.Substring(0, myErrMsg.IndexOf('.') );
					}
					MessageDialog.Warn(this, myErrMsg);
				}
			}
			// The row shows the resolved name even when adding failed.
			aRow?.SetName(myMemberName);
			SetAvailability(false);
		}

		// Books the member: a choice window first, unless the member is the configured
		// unpaid shortcut. True when the reservation was added.
		private bool AddReservation(Member aMember, string aName, string aAnswer, string aNote)
		{
			// Presence comes from the screen checkbox, not from the member's own present state
			// used in `MemberIdChanged`.
			bool myPresent = chkPresent1.IsChecked == true;
			Employee myEmployee = CurrentEmployee;
			if (IsUnpaidShortcutMember(aMember))
			{
				// The shortcut member skips the choice window. It is booked unpaid for quantity 1,
				// and no balloon is shown.
				ReturnModel myFastModel = new MemberReservations(_user, aMember, false).AddAsEmployee(ReservationByEmployeeType.AddAsUnpaid, ScreenItem, 1, myEmployee,
																myPresent, aName, aAnswer, null, true, null, aNote, null, false);
				if (myFastModel.ReturnCode != ReturnCodes.Ok)
				{
					MessageDialog.Warn(this, myFastModel.Message);
					return false;
				}
				return true;
			}
			ReservationChooseWindow myWindow = ReservationChooseWindow.Ask(this, _user, aMember, ScreenItem);
			// A null window means the choice was cancelled.
			if (myWindow == null) return false;
			// The wait cursor is reset in `finally`, so an exception in `AddAsEmployee` does not
			// leave it stuck.
			Mouse.OverrideCursor = Cursors.Wait;
			ReturnModel myModel;
			try
			{
				// A subscription is passed only when the choice is `UseGivenSubscription`; any
				// other choice passes null.
				myModel = new MemberReservations(_user, aMember, false).AddAsEmployee(myWindow.Choice, ScreenItem, myWindow.Quantity, myEmployee,
												myPresent, aName, aAnswer, null, true,
												myWindow.Choice == ReservationByEmployeeType.UseGivenSubscription ? myWindow.Subscription : null, aNote, myWindow.Price, false);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
			if (myModel.ReturnCode != ReturnCodes.Ok)
			{
				MessageDialog.Warn(this, myModel.Message);
				return false;
			}
			Balloon(myModel, aMember.FullName);
			return true;
		}

		/// <summary>
		/// The parameter is parsed as an invariant-culture number and rounded. "42" and "41.6" both
		/// match member 42. Unparseable text never matches.
		/// </summary>
		private bool IsUnpaidShortcutMember(Member aMember)
		{
			if (aMember == null) return false;
			return double.TryParse(_user.GetParameterValue("add_reservation_unpaid_member_id", 0),
								   NumberStyles.Any,
								   CultureInfo.InvariantCulture,
								   out double myConfiguredId)
				   && aMember.Id == (int)Math.Round(myConfiguredId);
		}

		// Opens the member picker; the chosen member lands in the attendee list.
		private void Add_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			// The past-date warning only informs; adding continues.
			if (StartValue.Date < _user.Now.Date)
			{
				MessageDialog.Warn(this, T.Get("msgActivityPast"));
			}
			// Pending grid edits are committed before the modal picker opens.
			CommitGrids();
			int? myId = BarMemberPickWindow.Ask(this, _user);
			if (myId == null) return;
			// An existing reservation for the member only triggers a warning; `MemberIdChanged` is
			// still called.
			if (_reservations.Any(r => r.MemberId == myId.Value))
			{
				MessageDialog.Warn(this, T.Get("msgAlreadyReservation", myId.Value.ToString(), _item.Description));
			}
			MemberIdChanged(null, myId.Value);
		}

		// Adds a lead to the class as one sale reservation; a full class offers
		// the waiting list.
		private void AddLead_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			int? myPicked = PickLead();
			if (myPicked == null || myPicked.Value <= 0) return;
			try
			{
				Sale mySale = new Sale(_user, myPicked.Value);
				// Books one place for the sale on this activity.
				ReturnModel<Reservation> myModel = new SaleReservations(_user, mySale)
					.Add(ScreenItem.Id, 1, CurrentEmployee, "");
				// Only `MaxPlacesReached` offers the waiting list. If the user declines, the `else
				// if` shows that result instead.
				if (myModel.ReturnCode == ReturnCodes.MaxPlacesReached && MessageDialog.Ask(this, T.Get("msgNoPlacesFreeAddWait")))
				{
						ReturnModel myWaitModel = new SaleReservations(_user, mySale).AddToWaitingList(ScreenItem.Id, CurrentEmployee);
						if (myWaitModel.ReturnCode != ReturnCodes.Ok) ShowModel(myWaitModel);
				}
				else if (myModel.ReturnCode != ReturnCodes.Ok)
				{
					ShowModel(new ReturnModel(myModel.Message, myModel.ReturnCode));
				}
				// Runs after any non-throwing outcome, failed return codes included.
				Touched();
			}
			catch (Exception x)
			{
				ShowError(x);
			}
			SetAvailability(false);
		}

		// The lead search as a picker: the chosen lead is returned instead of opened.
		private int? PickLead()
		{
			// The open-lead and open-lead-window events both record the id and close the card,
			// turning the search into a picker. The result is null unless the dialog returns true.
			int? myPicked = null;
			BarCardWindow myCard = new BarCardWindow(this, T.Or("lblSearchLeads", "Leads zoeken"), PackIconLucideKind.Users);
			SalesSearchView mySearch = new SalesSearchView(_user, Settings) { Width = 1100, Height = 640 };
			mySearch.OpenLead += (myId, myList) => { myPicked = myId; myCard.DialogResult = true; };
			mySearch.OpenLeadWindow += (myId, myList) => { myPicked = myId; myCard.DialogResult = true; };
			myCard.Body = mySearch;
			return myCard.ShowDialog() == true ? myPicked : null;
		}

		// The selected reservations leave the activity after confirmation.
		private void Remove_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			// Only a warning; removal still proceeds.
			if (StartValue.Date < _user.Now.Date)
			{
				MessageDialog.Warn(this, T.Get("msgActivityPast"));
			}
			List<ActivityReservationRow> mySelection = SelectedReservations();
			if (mySelection.Count == 0)
			{
				MessageDialog.Info(this, T.Get("msgSelectRow"));
				return;
			}
			// The plural form is resolved first; `{0}` is then replaced with the selection count.
			string myMessage = ClubUtilities.ResolvePlural(T.Or("msgAskDeleteReservations", "{0} reservatie(s) verwijderen?"), mySelection.Count)
								.Replace("{0}", mySelection.Count.ToString());
			if (!MessageDialog.Ask(this, myMessage)) return;
			try
			{
				// `Touched` runs only when `DeleteReservations` reports success.
				if (DeleteReservations(mySelection.Select(r => r.Reservation).ToList())) Touched();
			}
			catch (Exception x)
			{
				ShowError(x);
			}
			SetAvailability(false);
		}

		// Removes all reservations after confirmation.
		private void Empty_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			if (!MessageDialog.Ask(this, T.Get("msgAskDeleteAllReservations"))) return;
			try
			{
				// Takes every row in `_reservations`, not just the selected ones.
				if (DeleteReservations(_reservations.Select(r => r.Reservation).ToList())) Touched();
			}
			catch (Exception x)
			{
				ShowError(x);
			}
			SetAvailability(false);
		}

		// Previews the attendee list for printing.
		private void Print_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			CommitGrids();
			// The employee text is null when no employee is selected. The waiting list is passed
			// only as a count.
			ActivityPrint.PreviewList(this, _user, ScreenItem, (cmbEmployee.SelectedItem as ActivityOption)?.Text, _reservations, _waitRows.Count);
		}

		// Each selected reservation prints on the ticket printer.
		private void PrintTicket_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			// Nothing is printed when no printer is available.
			if (!ActivityPrint.HasPrinters(this)) return;
			try
			{
				foreach (ActivityReservationRow myRow in SelectedReservations())
				{
                    // Rows with no saved id are skipped, since a ticket needs a stored
                    // reservation.
                    if (myRow.Id <= 0) continue;
                    Reservation myReservation = new Reservation(_user, myRow.Id);
                    // The row flag is set before printing. An exception stops the loop, so later
                    // rows stay unprinted, but `RefreshRows` still runs.
                    myRow.TicketPrinted = true;
					ActivityPrint.PrintTicket(_user, Settings?.TicketPrinter ?? string.Empty, myReservation, Point);
					myReservation.PrintTicket();
					Touched();
				}
			}
			catch (Exception x)
			{
				ShowError(x);
			}
			RefreshRows();
		}

		/// <summary>
		/// Requires a selection; the QR printer name falls back to an empty string when unset.
		/// </summary>
		private void QrCode_Click(object aSender, RoutedEventArgs aEventArgs)
		{
            List<ActivityReservationRow> mySelection = SelectedReservations();
            if (mySelection.Count == 0)
            {
                MessageDialog.Info(this, T.Get("msgSelectRow"));
                return;
            }
            ActivityPrint.PrintQrCodes(this, Settings?.QRCodePrinter ?? string.Empty, mySelection);
		}

		private void Bartender_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			// Only saved rows whose `Paid` has a value of exactly 0 are sent; null `Paid` is left
			// out.
			List<int> myIds = SelectedReservations()
				.Where(r => r.Id > 0 && r.Paid.HasValue && r.Paid.Value == 0)
				.Select(r => r.Id)
				.ToList();
			// Parameter value "2" hands the rows to the bar module in this application; any other
			// value sends text commands to a separate bartender process.
			if (_user.GetParameterValue("enable_bartender_launch", 0) == "2")
			{
				AddReservationsToBarModule(myIds);
				return;
			}
			// Every id is attempted. One warning follows if any send failed; an empty list sends
			// nothing and warns nothing.
			bool mySent = true;
			foreach (int myId in myIds)
			{
				if (!CashDrawer.SendToBartender("ADD RESERVATION " + myId))
				{
					mySent = false;
				}
			}
			if (!mySent)
			{
				MessageDialog.Warn(this, T.Or("msgBartenderNotRunning", "De bartender is niet gestart. Open die eerst en probeer opnieuw."));
			}
		}

		/// <summary>
		/// Needs the bar right on the current employee and a wired `AddReservationToBar` callback.
		/// Ids that throw are logged and skipped.
		/// </summary>
		private void AddReservationsToBarModule(List<int> aIds)
		{
			if (!(CurrentEmployee?.AllowBarTender ?? false))
			{
				MessageDialog.Warn(this, T.Or("msgNoAccessBarModule", "Je hebt geen toegang tot de bar."));
				return;
			}
			// Copied to a local so the null check and the calls below use the same delegate.
			var myAdd = AddReservationToBar;
			if (myAdd == null)
			{
				DebugLog.Warn("activiteit: bar: AddReservationToBar is not wired by the shell", "Activity");
				return;
			}
			int myAdded = 0;
			foreach (int myId in aIds)
			{
				try
				{
					if (myAdd(myId)) myAdded++;
				}
				catch (Exception myError)
				{
					DebugLog.Warn("activiteit: naar de bar: " + myError.Message, "Activity");
				}
			}
			// With nothing added, the window stays open and the bar is not shown.
			if (myAdded == 0) return;
			// The bar takes over: close the card, then open the bar afterwards.
			Close();
			// If closing was cancelled and the window is still visible, the bar is not opened.
			if (IsVisible) return;
			Action myShow = ShowBar;
			// Queued at Background priority, so the bar opens after the close has been processed.
			if (myShow != null) Dispatcher.BeginInvoke(myShow, System.Windows.Threading.DispatcherPriority.Background);
		}

		// Mails a payment link for the selected unpaid reservations (each member counted once).
		private void PayLink_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			try
			{
				List<int> mySelected = SelectedUnpaidIds();
				string myNoLink = T.Or("msgNoUnpaidReservationSelected", "Selecteer eerst een reservatie met een openstaand bedrag.");
				if (mySelected.Count == 0)
				{
					MessageDialog.Warn(this, myNoLink);
					return;
				}
				// Reloaded so cancellation and remainder reflect stored values before filtering.
				_item.Reservations.Refresh();
				List<Reservation> myForMails = new List<Reservation>();
				// The member set only sizes the question, so each member counts once there. Every
				// matching reservation still goes into the mail list.
				HashSet<int> myMemberIds = new HashSet<int>();
				foreach (Reservation myReservation in _item.Reservations.Items)
				{
					// A reservation qualifies only if selected, not cancelled, linked to a member
					// and with a remainder above 0.
					if (mySelected.Contains(myReservation.Id) && !myReservation.Cancelled && myReservation.MemberId > 0 && myReservation.Remainder > 0)
					{
						myForMails.Add(myReservation);
						myMemberIds.Add(myReservation.MemberId);
					}
				}
				if (myForMails.Count == 0)
				{
					MessageDialog.Warn(this, myNoLink);
					// Buttons are refreshed when the selection held no mailable reservation.
					SetButtons();
					return;
				}
				string myQuestion = ClubUtilities.ResolvePlural(T.Get("msgAskMailPaymentLink", myMemberIds.Count.ToString()), myMemberIds.Count);
				if (!MessageDialog.Ask(this, myQuestion)) return;
				ReturnModel myModel;
				Mouse.OverrideCursor = Cursors.Wait;
				try
				{
					myModel = ScreenItem.SendPaymentRequestMails(myForMails, CurrentEmployee);
				}
				finally
				{
					Mouse.OverrideCursor = null;
				}
				ShowModel(myModel);
			}
			catch (Exception x)
			{
				ShowError(x);
			}
		}

		// The selected reservations move to the waiting list.
		private void ToWaitList_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			List<ActivityReservationRow> mySelection = SelectedReservations();
			if (mySelection.Count == 0)
			{
				MessageDialog.Info(this, T.Get("msgSelectRow"));
				return;
			}
			try
			{
				int myNotMoved = 0;
				foreach (ActivityReservationRow myRow in mySelection)
				{
					// Failures are counted and reported by one message after the loop, not per
					// row.
					if (!myRow.Reservation.MoveToWaitingList(EmployeeName)) myNotMoved++;
				}
				Touched();
				if (myNotMoved > 0)
				{
					MessageDialog.Info(this, T.Get("msgSpotReservationCancelled"));
				}
			}
			catch (Exception x)
			{
				ShowError(x);
			}
			SetAvailability(false);
		}

		// The selected reservations move to another class; the members' mails
		// are offered afterwards.
		private void Move_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			List<ActivityReservationRow> mySelection = SelectedReservations();
			if (mySelection.Count == 0)
			{
				MessageDialog.Info(this, T.Get("msgSelectRow"));
				return;
			}
			CalendarItem myTarget = SelectCalendarItemWindow.Ask(this, _user, _group);
			if (myTarget == null) return;
			var myMails = new List<KeyValuePair<Member, ComposedMail>>();
			try
			{
				foreach (ActivityReservationRow myRow in mySelection)
				{
					// Each reservation is reloaded by id. `Move` may replace `myTarget`, since it
					// is passed by ref. Mails are collected rather than sent and paired with their
					// member.
					Reservation myReservation = new Reservation(_user, myRow.Id);
					var myOutboxMails = new List<ComposedMail>();
					myReservation.Move(ref myTarget, MailMode.Collect, myOutboxMails);
					foreach (ComposedMail myComposedMail in myOutboxMails)
					{
						myMails.Add(new KeyValuePair<Member, ComposedMail>(myReservation.Member, myComposedMail));
					}
				}
				Touched();
			}
			catch (Exception x)
			{
				ShowError(x);
			}
			// These run even after an exception, so mails for reservations moved before the
			// failure are still offered.
			SetAvailability(false);
			LoadPOS();
			MemberMoveMailPrompt.AskMembers(this, _user, myMails);
		}

		// Double-click on an attendee opens its member screen.
		private void GridReservations_MouseDoubleClick(object aSender, MouseButtonEventArgs aEventArgs)
		{
			// Cancelled or unsaved activities and employees without member rights get no
			// navigation.
			if (_item.Cancelled || _item.Id <= 0) return;
			if (!(CurrentEmployee?.AllowMember ?? false)) return;
			DataGridCell myCell = (aEventArgs.OriginalSource as DependencyObject) is DependencyObject myOrigin
								? FindParent<DataGridCell>(myOrigin) : null;
			// Only read-only or template cells that are not being edited react. Editable cells
			// keep the double-click for editing.
			if (myCell == null || myCell.IsEditing || (!myCell.IsReadOnly && !(myCell.Column is DataGridTemplateColumn))) return;
			if (!(myCell.DataContext is ActivityReservationRow myRow) || myRow.MemberId <= 0) return;
			CancelGridEdits();
			// The distinct member ids of all rows are passed along with the clicked member.
			List<int> myIds = _reservations.Where(x => x.MemberId > 0).Select(x => x.MemberId).Distinct().ToList();
			OpenMember(myRow.MemberId.ToString(), myIds);
		}

		// The magnifier of a row: an attendee gets a member picker, a lead the
		// lead search.
		private void SearchRow_Click(object aSender, RoutedEventArgs aEventArgs)
		{
			// Rows of cancelled or unsaved activities cannot be searched.
			if (_item.Cancelled || _item.Id <= 0) return;
			ActivityReservationRow myRow = (aSender as FrameworkElement)?.DataContext as ActivityReservationRow;
			if (myRow == null) return;
			if (myRow.IsSale)
			{
				int? myId = PickLead();
				if (myId != null && myId.Value > 0) ChangeLead(myRow, myId.Value);
				return;
			}
			int? myMemberId = BarMemberPickWindow.Ask(this, _user);
			if (myMemberId != null && myMemberId.Value > 0)
			{
				// The row gets the new id before `MemberIdChanged`, which updates a saved row in
				// place.
				myRow.SetMemberId(myMemberId.Value);
				MemberIdChanged(myRow, myMemberId.Value);
			}
		}

		// The sales column names the order; a click opens that order's view.
		private void OrderLink_Click(object aSender, MouseButtonEventArgs aEventArgs)
		{
			ActivityReservationRow myRow = (aSender as FrameworkElement)?.DataContext as ActivityReservationRow;
			if (myRow != null && myRow.OrderId > 0)
			{
				// Marking the event handled stops the click from bubbling further to the grid.
				aEventArgs.Handled = true;
				WebOrderWindow.Open(this, _user, myRow.OrderId.Value);
			}
		}

		private void PaymentOrder_Click(object sender, MouseButtonEventArgs e)
		{
			ActivityPaymentRow myRow = (sender as FrameworkElement)?.DataContext as ActivityPaymentRow;
			if (myRow != null && myRow.OrderId > 0)
			{
				e.Handled = true;
				WebOrderWindow.Open(this, _user, myRow.OrderId.Value);
			}
		}

		private void PaymentMember_Click(object sender, MouseButtonEventArgs e)
		{
			if (_item.Cancelled || _item.Id <= 0) return;
			ActivityPaymentRow myRow = (sender as FrameworkElement)?.DataContext as ActivityPaymentRow;
			if (myRow == null || myRow.MemberId <= 0) return;
			// The ids come from the payment grid's list. If its source is not a
			// `List<ActivityPaymentRow>`, null is passed.
			List<int> myIds = (gridPayments.ItemsSource as List<ActivityPaymentRow>)
				?.Where(x => x.MemberId > 0)
				.Select(x => x.MemberId)
				.Distinct()
				.ToList();
			OpenMember(myRow.MemberId.ToString(), myIds);
		}
    }
}
