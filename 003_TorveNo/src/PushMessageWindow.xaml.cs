/*
 * Implements a modal WPF dialog that sends a text push notification with an optional title and an
 * optional expiry date to one member, a set of members, the members linked to selected leads, or a
 * set of employees. The static entry points each build a recipient id list, open the dialog
 * modally and return whether at least one send succeeded. Send_Click locks the UI, sends to each
 * recipient in turn on a background task and updates a progress bar after each one. It then
 * reports any failures and closes the window. The file also defines plain and change-notifying row
 * types for subscription maintenance lists.
 */
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.BusinessLayer.Notifications;
using Drabezo.TorveNo.BusinessLayer.Sales;
using ClubUtilities = Drabezo.TorveNo.BusinessLayer.ClubUtilities;

using Newtonsoft.Json;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;



namespace TorveNo {


	// Pushbericht naar een lid, naar geselecteerde leden, naar de leden gekoppeld aan geselecteerde leads
	// of naar geselecteerde personeelsleden.

	public partial class PushMessageWindow : ConfigWindow {


		// True zodra minstens één ontvanger het bericht kreeg
		public bool Sent { get; private set; }


		/// <summary>
		/// Only the single-member entry point sets _member, and Send_Click then takes that member's
		/// owner directly instead of looking it up.
		/// </summary>
		private readonly ConnectedUser _user;
		private readonly Member _member;
		/// <summary>
		/// The factory methods always fill exactly one of _memberIds and _employeeIds. Send_Click
		/// treats a non-null _employeeIds as employee mode.
		/// </summary>
		private readonly List<int> _memberIds;
		private readonly List<int> _employeeIds;
		/// <summary>
		/// Set for the whole send loop. Escape, Cancel and window closing all check it, so the
		/// window cannot close while sends are still awaited.
		/// </summary>
		private bool _sending;



		private PushMessageWindow( Window aOwner, ConnectedUser aUser, Member aMember, List<int> aMemberIds,
				List<int> aEmployeeIds, string aRecipients )
		{
			InitializeComponent();

			Owner = aOwner;
			// Without an owner there is nothing to centre on, so the dialog centres on the screen.
			if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;

			_user = aUser;
			_member = aMember;
			_memberIds = aMemberIds;
			_employeeIds = aEmployeeIds;


			string lAppText = T.Or("lblPushAlsoInCenter", "komt ook in het meldingencentrum van hun app.");

			if (aMember != null) {
				Title = MemberHeader.WindowTitle(T.Or("lblpushmessage","Pushbericht"), aMember.FullName);
				hdr.FullName = aMember.FullName;
				hdr.MemberId = aMember.MemberId;
				hdr.Visibility = Visibility.Visible;
				txtRecipients.Text = T.Or("lblPushAlsoInCenterOne", "Het bericht komt ook in het meldingencentrum van de app.");
			}
			else {
				Title = T.Or("lblpushmessage","Pushbericht");
				// Employee mode takes precedence. ResolvePlural picks the text form by recipient
				// count, and aRecipients fills {0}: it is the count as text in every
				// multi-recipient entry point.
				string lCount = aEmployeeIds != null ? string.Format(ClubUtilities.ResolvePlural(T.Or("lblPushToEmployees", "Naar {0} personeelsleden"), aEmployeeIds.Count), aRecipients)
																							:  string.Format(ClubUtilities.ResolvePlural(T.Or("lblPushToMembers", "Naar {0} leden"), aMemberIds?.Count ?? 0), aRecipients);
				txtRecipients.Text = lCount + " · " + lAppText;
			}

			DateTime lToday = Today();
			// Dates before the user's today cannot be picked. The expiry date defaults to one week
			// ahead but only takes effect when the end-date checkbox is ticked.
			dpValidUntil.DisplayDateStart = lToday;
			dpValidUntil.SelectedDate = lToday.AddDays(7);

			lblTitleHint.Text  = T.Or("lbloptional", "optioneel");
			runOptional.Text = T.Or("lbloptional", "optioneel");
			txtCounter.Text = "0 / " + txtMessage.MaxLength.ToString();



			// The "optional" hint overlays the title box only while the box is empty.
			txtTitle.TextChanged += (s, e) => { lblTitleHint.Visibility = txtTitle.Text.Length == 0 ? Visibility.Visible : Visibility.Collapsed; };

			PreviewKeyDown += (s, e) => {
				if (e.Key == Key.Escape && !_sending) { e.Handled = true; Close(); }
			};
			Closing += Window_Closing;
			Loaded += (s, e) => { txtMessage.Focus(); };
		}


		// ---------------------------------------------------------------- open vanuit de modules



		// Bericht naar één lid
		public static bool ForMember( Window aOwner, ConnectedUser aUser, Member aMember )
		{
			// A null member returns false without opening the dialog or showing a warning.
			if (aMember == null) return false;
			return Show(new PushMessageWindow(aOwner, aUser, aMember, new List<int>{ aMember.MemberId }, null, aMember.FullName));
		}



		// Bericht naar alle geselecteerde leden
		public static bool ForMembers( Window aOwner, ConnectedUser aUser, IEnumerable<int> aMemberIds )
		{
			// Duplicates are removed. Unlike the lead and employee entry points, ids of zero or
			// below are not filtered out.
			List<int> lIds = (aMemberIds ?? Enumerable.Empty<int>()).Distinct().ToList();
			if (lIds.Count == 0) { MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"), null); return false; }
			return Show(new PushMessageWindow(aOwner, aUser, null, lIds, null, lIds.Count.ToString()));
		}



		// Bericht naar alle geselecteerde leads: we halen per lead het gekoppelde lid op.
		public static bool ForSales( Window aOwner, ConnectedUser aUser, IEnumerable<int> aSaleIds )
		{
			List<int> lLeadIds = (aSaleIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
			if (lLeadIds.Count == 0) { MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"), null); return false; }

			List<int> lIds = new List<int>();
			try {
				Mouse.OverrideCursor = Cursors.Wait;
				foreach (int lId in lLeadIds) {
					// Each lead is loaded and disposed one by one. Linked member ids are collected
					// without duplicates, so two leads for the same member give one push.
					using (Sale lLead = new Sale(aUser, lId)) {
						// 'MemberId' is nullable: null = niet gekoppeld
						if (lLead.MemberId.HasValue && lLead.MemberId.Value > 0 && !lIds.Contains(lLead.MemberId.Value)) lIds.Add(lLead.MemberId.Value);
					}
				}
			}
			catch (Exception aExc) {
				DebugLog.Warn("notificatie: leads laden: " + aExc, "Messages");
				MessageDialog.Warn(aOwner, aExc.Message, null);
				return false;
			}
			finally {
				Mouse.OverrideCursor = null;
			}

			// If none of the leads has a linked member, the method returns false without a
			// message.
			if (lIds.Count == 0) return false;
			return Show(new PushMessageWindow(aOwner, aUser, null, lIds, null, lIds.Count.ToString()));
		}


		public static bool ForEmployees( Window aOwner, ConnectedUser aUser, IEnumerable<int> aEmployeeIds )
		{
			List<int> lIds = (aEmployeeIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
			if (lIds.Count == 0) { MessageDialog.Warn(aOwner, T.Get("msgNoRowsSelected"), null); return false; }
			return Show(new PushMessageWindow(aOwner, aUser, null, null, lIds, lIds.Count.ToString()));
		}



		/// <summary>
		/// Blocks until the dialog closes. It reports success only if at least one recipient
		/// received the message.
		/// </summary>
		private static bool Show( PushMessageWindow aWindow )
		{
			aWindow.ShowDialog();
			return aWindow.Sent;
		}


		/// <summary>
		/// Prefers the date from the connected user's clock and falls back to the local machine
		/// date if reading it throws.
		/// </summary>
		private DateTime Today()
		{
			try {
				return _user.Now.Date;
			}
			catch {
				return DateTime.Today;
			}
		}

		private void Window_Closing( object sender, CancelEventArgs e )
		{
			// Tijdens het verzenden niet sluiten
			if (_sending) e.Cancel = true;
		}
 
		private void UseEndDate_Changed( object sender, RoutedEventArgs e )
		{
			dpValidUntil.IsEnabled = chkUseEndDate.IsChecked == true;
		}

		private void Message_TextChanged( object sender, TextChangedEventArgs e )
		{
			txtCounter.Text = txtMessage.Text.Length.ToString() + " / " + txtMessage.MaxLength.ToString();
		}

		private void Cancel_Click( object sender, RoutedEventArgs e )
		{
			if (!_sending) Close();
		}


		private void ShowProgress( int aDone, int aTotal )
		{
			// The maximum is kept at 1 or more so an empty list still gives a valid bar. For
			// example, 3 of 10 gives Maximum 10, Value 3 and the text "3 van 10 verstuurd".
			prgSend.Maximum = Math.Max(1, aTotal);
			prgSend.Value = Math.Min(prgSend.Maximum, aDone);
			txtProgress.Text = string.Format(ClubUtilities.ResolvePlural(T.Or("lblSentOf", "{0} van {1} verstuurd"), aTotal), aDone, aTotal);
		}


		// -1 = zonder einddatum
		private int GetDays()
		{
			// Returns -1 (no expiry) when the checkbox is off or no date is chosen.
			if (chkUseEndDate.IsChecked != true || !dpValidUntil.SelectedDate.HasValue) return -1;
			// Counts whole days from today to the chosen date. For example, today the 10th and a
			// chosen date of the 17th gives 7, and today itself gives 0. A date already past gives
			// a negative value, which is mapped to -1.
			int lDays = (int)Math.Round((dpValidUntil.SelectedDate.Value.Date - Today()).TotalDays);
			return lDays >= 0 ? lDays : -1;
		}



		private async void Send_Click( object sender, RoutedEventArgs e )
		{
			// Stops a second click from starting a parallel send run.
			if (_sending) return;

			string lBaseUrl;
			// The base URL is only checked here. A missing, failing or shorter-than-5-character
			// value blocks sending before any UI is locked.
			try { lBaseUrl = _user.GetParameterValue("web_baseurl_core", 0) ?? string.Empty; }
			catch { lBaseUrl = string.Empty; }
			if (lBaseUrl.Length < 5) { MessageDialog.Warn(this, "<web_baseurl_core> not configured.", null); return; }

			string lText = txtMessage.Text;
			string lTitle = txtTitle.Text;
			int lDays = GetDays();
			// Employees take precedence, matching the constructor. The empty-list fallback lets
			// the loop simply run zero times.
			List<int> lIds = _employeeIds ?? _memberIds ?? new List<int>();

			// Title and message become read-only so the values already captured for the sends
			// cannot be edited during the loop.
			_sending = true;
			btnSend.IsEnabled = false;
			btnCancel.IsEnabled = false;
			txtTitle.IsReadOnly = true;
			txtMessage.IsReadOnly = true;
			pnlProgress.Visibility = Visibility.Visible;
			int lDone = 0;
			ShowProgress(0, lIds.Count);
			Mouse.OverrideCursor = Cursors.Wait;
			int lFailed = 0;
			// Idle suppression is released in the finally block, together with the cursor and the
			// sending flag.
			IDisposable lNoIdle = ClubUtilities.Win32.SuspendIdle();

			try {
				// Per lid de eigenaar
				Dictionary<int, int> lOwners = null;
				// Owner ids are needed only for members. A single member supplies its own OwnerId,
				// and a list is resolved in one lookup off the UI thread.
				if (_employeeIds == null) {
					try {
						lOwners = _member != null
							? new Dictionary<int, int> { { _member.MemberId, _member.OwnerId } }
							: await Task.Run(() => _user.MemberFactory.GetOwnerIdsByIds(lIds));
					}
					catch (Exception aExc) {
						DebugLog.Warn("notificatie: owners: " + aExc, "Messages");
						try { _user.InsertLoggingError(aExc, "Send_Click", @"D:\Git\wt-release-7090\TorveNo\Screens\Members\Messages\PushMessageWindow.xaml.cs", 224); } catch { }
						// If the lookup fails, the map is left empty, so every member fails at
						// TryGetValue and is counted as failed rather than aborting the run.
						lOwners = new Dictionary<int, int>();
					}
				}

				// Recipients are processed one at a time: each send is awaited before the next
				// starts, and progress is updated after each one.
				foreach (int lId in lIds) {
					bool lOk;
					try {
						if (_employeeIds != null) {
							Employee lEmployee = _user.Employees.FindById(lId);
							// An unknown employee id counts as a failure without attempting a
							// send.
							lOk = lEmployee != null && await Task.Run(() => lEmployee.SendPushMessage(lText, lTitle, lDays));
							if (!lOk) DebugLog.Warn("push failed for employee " + lId.ToString(), "Messages");
						}
						else {
							// A member missing from the owner map is counted as failed.
							lOk = lOwners.TryGetValue(lId, out int lOwnerId) && await Task.Run(() => SendToMember(lId, lOwnerId, lText, lTitle, lDays));
							if (!lOk) DebugLog.Warn("push failed for member " + lId.ToString(), "Messages");
						}
					}
					catch (Exception aExc) {
						// An exception affects only this recipient, and the loop continues with
						// the next id.
						lOk = false;
						DebugLog.Warn("notificatie: " + aExc, "Messages");
						try { _user.InsertLoggingError(aExc, "Send_Click", @"D:\Git\wt-release-7090\TorveNo\Screens\Members\Messages\PushMessageWindow.xaml.cs", 254); } catch { }
					}

					// One success is enough to mark the whole dialog as sent, even if others fail.
					if (lOk) Sent = true; else lFailed ++;
					ShowProgress(++ lDone, lIds.Count);
				}
			}
			finally {
				lNoIdle.Dispose();
				Mouse.OverrideCursor = null;
				_sending = false;
			}

			// Failures are reported after the loop. The window then closes whether sends failed or
			// not.
			if (lFailed > 0) MessageDialog.Warn(this, ClubUtilities.ResolvePlural(string.Format("{0} push notification(s) could not be sent.", lFailed), lFailed), null);
			Close();
		}


		// Pushbericht naar één lid, met lid en eigenaar als JSON-afzender
		private bool SendToMember( int aMemberId, int aOwnerId, string aText, string aTitle, int aDays )
		{
			// Serialises the sender as {"id":memberId,"oi":ownerId}. For example, member 42 with
			// owner 3 gives {"id":42,"oi":3}.
			var lSender = JsonConvert.SerializeObject(new { id = aMemberId, oi = aOwnerId });
			return
				Member.SendPushMessage(_user, aMemberId, aOwnerId, aText, aTitle, aDays,
										NotificationType.TextNotification, null, lSender);
		}


	}



	// Keuze voor een selectielijst
	public sealed class SubscriptionMaintainOption	{ public int Id { get; set; } public string Text { get; set; }

		/// <summary>
		/// List controls show Text as the option's label.
		/// </summary>
		public override string ToString() { return Text; }
	}



	// Eén lijn van het overzicht
	public sealed class SubscriptionMaintainRow	{
		public int		Id				{ get; set; }
		public string	Description		{ get; set; }
		public string	GroupText		{ get; set; }
		public int		Quantity		{ get; set; }
		public string	UnitText		{ get; set; }
		public decimal	Price			{ get; set; }
		public bool		ProRata			{ get; set; }
		public int		TypeId			{ get; set; }
		public string	TypeText		{ get; set; }
		public System.Windows.Media.Brush TypeBack { get; set; }
		public System.Windows.Media.Brush TypeFore { get; set; }
		public int? 	MaxVisits		{ get; set; }
		public bool		OpenGate		{ get; set; }
		public bool		WebVisible		{ get; set; }
		public bool		Active			{ get; set; }
		public bool		CountAsActive	{ get; set; }
		public int		GroupId         { get; set; }
		public string	GroupHeader     { get; set; }
		public int		GroupOrder      { get; set; }
		public int		Order		    { get; set; }
		public string	SubText		    { get; set; }
	}



	// Een club met verkoop en toegang
	public sealed class SubscriptionMaintainClubRow : ObservableObject	{
		private bool _include;
		private bool _sales;
		private bool _checkIn;

		public int		OwnerId		{ get; set; }
		public string	Name		{ get; set; }
		/// <summary>
		/// Include, Sales and CheckIn raise change notifications through Set, while OwnerId and
		/// Name do not.
		/// </summary>
		public bool		Include		{ get { return _include; }		set { Set(ref _include, value, "Include"); } }
		public bool		Sales		{ get { return _sales; }		set { Set(ref _sales, value, "Sales"); } }
		public bool		CheckIn		{ get { return _checkIn; }		set { Set(ref _checkIn, value, "CheckIn"); } }
	}



	// Een toegang
	public sealed class SubscriptionMaintainAccessRow : ObservableObject	{
		private bool _include;
		private bool _hasDetails;

		public int		DisplayId	{ get; set; }
		public string	Name		{ get; set; }
		/// <summary>
		/// Only Include and HasDetails notify bound views when they change.
		/// </summary>
		public bool		Include		{ get { return _include; }		set { Set(ref _include, value, "Include"); } }
		public bool		HasDetails	{ get { return _hasDetails; }	set { Set(ref _hasDetails, value, "HasDetails"); } }
	}



	// Eén status met een percentage of een bedrag (niet beide)
	public sealed class SubscriptionMaintainStatusRow : ObservableObject	{
		private int _statusId;
		private decimal? _perc;
		private decimal? _amount;

		public int		StatusId	{ get { return _statusId; }	set { Set(ref _statusId, value, "StatusId"); } }
		public decimal?	Perc		{ get { return _perc; }		set {
			// Zero is stored as null, so "0" in the grid means no value.
			if (value == 0) value = null;
			// Stops when Set reports no change, so unchanged input never clears the amount.
			if (!Set(ref _perc, value, "Perc")) return;
			// A percentage and an amount cannot both be set. For example, with Amount 5, setting
			// Perc to 10 clears Amount and notifies its binding.
			if (value.HasValue && _amount.HasValue) { _amount = null; OnPropertyChanged("Amount"); }
		} }
		public decimal?	Amount		{ get { return _amount; }	set {
			if (value == 0) value = null;
			if (!Set(ref _amount, value, "Amount")) return;
			// The mirror rule: setting an amount clears any percentage and notifies its binding.
			if (value.HasValue && _perc.HasValue) { _perc = null; OnPropertyChanged("Perc"); }
		} }

		/// <summary>
		/// Links the row to its underlying data-layer status record.
		/// </summary>
		internal Drabezo.TorveNo.DataLayer.DLMember.STSUBSTATUSRow Row { get; set; }
	}



	// Eén keuze
	public sealed class SubscriptionMaintainOptionRow : ObservableObject	{
		private int _optionId;
		private bool _exclusive;
		private bool _webVisible;
		private decimal? _perc;
		private decimal? _amount;
		private decimal? _vat;

		public int		SequenceNo	{ get; set; }
		public int		OwnerId		{ get; set; }
		// M-symbool bij eigenaar 0
		public string	SharedMark	{ get { return OwnerId == 0 ? "M" : string.Empty; } }
		public bool		IsReadOnly	{ get; set; }

		public int		OptionId	{ get { return _optionId; }		set { Set(ref _optionId, value, "OptionId"); } }
		public bool		Exclusive	{ get { return _exclusive; }	set { Set(ref _exclusive, value, "Exclusive"); } }
		/// <summary>
		/// Unlike the status row, Perc and Amount here do not clear each other, and zero is kept as
		/// zero.
		/// </summary>
		public decimal?	Perc		{ get { return _perc; }		    set { Set(ref _perc, value, "Perc"); } }
		public decimal?	Amount		{ get { return _amount; }	    set { Set(ref _amount, value, "Amount"); } }
		public decimal?	Vat			{ get { return _vat; }		    set { Set(ref _vat, value, "Vat"); } }
		public bool		WebVisible	{ get { return _webVisible; }	set { Set(ref _webVisible, value, "WebVisible"); } }
	}



	// Eén actie
	public sealed class SubscriptionMaintainActionRow : ObservableObject	{
		private int _actionId;

		public int OwnerId { get; set; }
		// M-symbool bij eigenaar 0
		public string SharedMark { get { return OwnerId == 0 ? "M" : string.Empty; } }

		public int	ActionId { get { return _actionId; } set { Set(ref _actionId, value, "ActionId"); } }

		/// <summary>
		/// Links the row to its underlying data-layer action record.
		/// </summary>
		internal Drabezo.TorveNo.DataLayer.DLMember.STSUBACTIONRow Row { get; set; }
	}


}
