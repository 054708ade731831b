using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;

namespace TorveNo
{
	public partial class MailView : UserControl
	{
		public event Action<string> NoticeRequested;

		private readonly MailViewModel _vm;
		private readonly ConnectedUser _user;

		public MailView( MailViewModel aVm, ConnectedUser aUser )
		{
			InitializeComponent();

			_vm = aVm;
			_user = aUser;
			DataContext = aVm;

			statsPanel.Init( aUser );
			statsPanel.CloseRequested += () => statsPanel.Visibility = Visibility.Collapsed;

			// The composer raises this after a run it launched itself; subscribing at show time, not in the
			// constructor, keeps refreshing the list only while the list is actually shown.
			Loaded += ( s, e ) => { MessageComposer.MessageSent -= OnMessageSent; MessageComposer.MessageSent += OnMessageSent; };
			Unloaded += ( s, e ) => MessageComposer.MessageSent -= OnMessageSent;
		}

		// Refresh the list so the run's records show up. Nothing is switched: the user may be reading another folder and must not
		// be bounced out of it just because a send finished.
		private void OnMessageSent()
		{
			// Only Outbox and Sent change after a send; Inbox and Chats are left alone, and a
			// control that is no longer loaded does no work.
			if ( !IsLoaded || (( _vm.Folder != MailFolder.Outbox ) && ( _vm.Folder != MailFolder.Sent )) ) return;

			_ = _vm.RefreshAsync();
		}

		// Sidebar entry or shell notice → folder.
		public void ShowFolder( string aSidebarKey )
		{
			_vm.Folder = MailViewModel.FolderFor( aSidebarKey );
			HidePane();
			// The statistics belong to Sent and are hidden in every other folder.
			if ( _vm.Folder != MailFolder.Sent )
				statsPanel.Visibility = Visibility.Collapsed;

			_ = _vm.RefreshAsync();
		}

		private Window Owner => Window.GetWindow( this );

		// The DataGrid of the current folder.
		private DataGrid ActiveGrid => _vm.Folder switch
			{
				MailFolder.Sent => gridSent,
				MailFolder.Outbox => gridOutbox,
				MailFolder.Chats => gridChats,
				_ => gridInbox,
			};

		private List<T> Selected<T>() => ActiveGrid.SelectedItems.OfType<T>().ToList();

		// ---- toolbar ------------------------------------------------

		private async void Refresh_Click( object sender, RoutedEventArgs e )
		{
			await _vm.ReloadAsync();
		}

		private async void Delete_Click( object sender, RoutedEventArgs e )
		{
			// Chats cannot be deleted, so neither the button nor the Delete key acts there.
			if ( _vm.IsChats ) return;
			var lRows = ActiveGrid.SelectedItems.Cast<object>().ToList();
			if ( lRows.Count == 0 ) return;

			var lWarning = await _vm.DeleteAsync( lRows );
			if ( lWarning != null )
				MessageDialog.Warn( Owner, lWarning );
		}

		// Empty the list: confirmation first, then empty out.
		private async void EmptyAll_Click( object sender, RoutedEventArgs e )
		{
			if ( !_vm.CanEmpty ) return;
			if ( !MessageDialog.Ask( Owner, T.Get( "msgDeleteMessages" ) ) ) return;

			var lWarning = await _vm.EmptyAllAsync();
			if ( lWarning != null )
				MessageDialog.Warn( Owner, lWarning );
		}

		private void Channel_Click( object sender, RoutedEventArgs e )
		{
			// An unknown or missing tag, which is the case for the "Alle" button, clears the
			// channel filter.
			_vm.ChannelFilter = ( ( sender as FrameworkElement )?.Tag as string ) switch
				{
					"email" => (MailChannel?) MailChannel.Email,
					"sms" => MailChannel.Sms,
					_ => null,
				};
		}

		// "Show system mails" — back to the standard view, everything is shown again.
		private void ShowSystem_Click( object sender, RoutedEventArgs e )
		{
			_vm.HideSystem = false;
		}

		// "Other period" in the filter strip: opens the period menu immediately.
		private void OtherPeriod_Click( object sender, RoutedEventArgs e )
		{
			Range_Click( btnRange, e );
		}

		private void More_Click( object sender, RoutedEventArgs e )
		{
			// Menu with Empty and, in Sent, Statistics.
			var lMnu = new ContextMenu();

			// The handlers are called with null event args; this works because EmptyAll_Click and
			// Stats_Click never read them.
			lMnu.Items.Add( RecordMenu.Item( "lblEmpty", "Leegmaken", "Trash2", () => EmptyAll_Click( this, null ), _vm.CanEmpty ) );

			if ( _vm.IsSent )
				lMnu.Items.Add( RecordMenu.Item( "mnumailstats", "Statistieken", "ChartColumn", () => Stats_Click( this, null ),
					gridSent.SelectedItem is SentRowVm ) );

			RecordMenu.Drop( btnMore, lMnu );
		}

		private void Resend_Click( object sender, RoutedEventArgs e )
		{
			// Set the selected outbox messages back to open.
			Reset_Click( sender, e );
		}

		// Row button: an SMS with a missing number opens the member to fix the number; otherwise the message is reset.
		private async void RowAction_Click( object sender, RoutedEventArgs e )
		{
			if ( ( sender as FrameworkElement )?.DataContext is not OutboxRowVm lRow ) return;

			// A row whose SMS number needs fixing but has no member id falls through to a plain
			// reset, because there is no record to open.
			if ( lRow.NeedsNumberFix && lRow.MemberId is > 0 ) { OpenMember( lRow.MemberId.Value ); return; }

			var lWarning = await _vm.ResetAsync( new[] { lRow } );
			if ( lWarning != null )
				MessageDialog.Warn( Owner, lWarning );
		}

		// Period menu below the range button; the active period is checked.
		private void Range_Click( object sender, RoutedEventArgs e )
		{
			var lMnu = new ContextMenu { PlacementTarget = btnRange, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
			foreach ( var lr in new[] { MailRange.Today, MailRange.Yesterday, MailRange.ThisWeek, MailRange.ThisMonth, MailRange.LastMonth, MailRange.Custom } )
			{
				var lItem = new MenuItem { Header = MailViewModel.RangeCaption( lr ), IsCheckable = true, IsChecked = _vm.Range == lr };
				// The loop variable is copied so that each menu item keeps its own range.
				var lPick = lr;
				lItem.Click += ( s, a ) => _vm.SetRange( lPick );
				lMnu.Items.Add( lItem );
			}
			lMnu.IsOpen = true;
		}

		private void Filter_KeyDown( object sender, KeyEventArgs e )
		{
			if ( e.Key == Key.Escape )
			{
				_vm.FilterText = string.Empty;
				e.Handled = true;
			}
		}

		// ---- list ---------------------------------------------------

		// Selection changed: pass the count on; without a selection the pane closes.
		private void Grid_SelectionChanged( object sender, SelectionChangedEventArgs e )
		{
			// Only the grid of the current folder counts.
			if ( !ReferenceEquals( sender, ActiveGrid ) ) return;

			_vm.SelectedCount = ActiveGrid.SelectedItems.Count;
			if ( ActiveGrid.SelectedItems.Count == 0 )
				HidePane();
		}

		// A click on the subject opens the reading pane; with Ctrl/Shift the grid handles multi-selection.
		private void Subject_Click( object sender, MouseButtonEventArgs e )
		{
			if ( Keyboard.Modifiers.HasFlag( ModifierKeys.Control ) || Keyboard.Modifiers.HasFlag( ModifierKeys.Shift ) ) return;
			if ( ( sender as FrameworkElement )?.DataContext is not { } lRow ) return;

			e.Handled = true;
			ShowPane( lRow );
		}

		// Open: shows the current row (or else the selected one) in the reading pane.
		private void Open_Click( object sender, RoutedEventArgs e )
		{
			var lGrid = ActiveGrid;
			// CurrentItem comes first because it follows the keyboard focus row. The new-item
			// placeholder is not a message, so it must not open the pane.
			var lRow = lGrid.CurrentItem ?? lGrid.SelectedItem;
			if ( lRow != null && !ReferenceEquals( lRow, CollectionView.NewItemPlaceholder ) )
				ShowPane( lRow );
		}

		private void ClosePane_Click( object sender, RoutedEventArgs e ) => HidePane();

		private void HidePane()
		{
			paneWeb.Visibility = Visibility.Collapsed;
			pane.Visibility = Visibility.Collapsed;
		}

		// Reading pane for Sent, Outbox, Inbox or Chats.
		private void ShowPane( object aRow )
		{
			statsPanel.Visibility = Visibility.Collapsed;
			paneActions.Children.Clear();
			var lBody = string.Empty;

			switch ( aRow )
			{
				case SentRowVm lSent:
					paneSubject.Text = lSent.Text;
					paneWho.Text = $"{T.Or( "lblrecipient", "Aan" )} {lSent.Address}{( lSent.IsNamed ? " · " + lSent.DisplayName : string.Empty )}";
					paneWhen.Text = T.Or("LBLSENTON", "Verstuurd op") + " " + lSent.SentOn.ToString( "dd/MM/yyyy HH:mm" )
						+ ( lSent.ReadOn is { } lRead ? " · " + T.Or("lblreadon", "Gelezen").ToLower() + " " + lRead.ToString("HH:mm") : string.Empty );
					// Loading the stored item can fail, and the error text is then shown in place
					// of the body so the pane still opens.
					try { lBody = new SentItem( _user, lSent.Id ).BodyForDisplay; }
					catch ( Exception lEx ) { lBody = lEx.Message; }

					// Resend, and for e-mail also forward.
					PaneAction( T.Or( "btnNeoResend", "Opnieuw versturen" ), () => ResendSent( lSent ) );
					if ( lSent.Channel == MailChannel.Email )
						PaneAction( T.Or( "lblforward", "Doorsturen" ), () => { if ( MessageComposer.Forward( Owner, _user, lSent.Id ) ) _ = _vm.RefreshAsync(); } );

					// Link to the recipient's member record.
					if ( lSent.MemberId > 0 )
						PaneAction( T.Or( "lblsourcememberfile", "Ledenfiche" ), () => OpenMember( lSent.MemberId ) );

					break;

				case OutboxRowVm lOut:
					// An empty subject means an SMS, so the body text takes its place, as it does
					// in the list.
					paneSubject.Text = lOut.Subject.Length > 0 ? lOut.Subject : lOut.Text; // e-mail: subject, SMS: body, as in the list
					paneWho.Text = $"{T.Or( "lblrecipient", "Aan" )} {lOut.Address}";
					paneWhen.Text = lOut.CreatedOn.ToString( "dd/MM/yyyy HH:mm" ) + ( lOut.HasError ? " · " + lOut.ErrorText : string.Empty );
					lBody = lOut.Message;

					// On failure: the same action as the row button (fix the number or reset).
					if ( lOut.HasError )
						PaneAction( lOut.NeedsNumberFix ? T.Or( "lbleditnumber", "Nummer aanpassen" ) : T.Or( "btnNeoResend", "Opnieuw versturen" ),
							() => RowAction_Click( new FrameworkElement { DataContext = lOut }, null ) );

					if ( lOut.MemberId is > 0 && !lOut.NeedsNumberFix )
						PaneAction( T.Or( "lblsourcememberfile", "Ledenfiche" ), () => OpenMember( lOut.MemberId.Value ) );

					break;

				case InboxRowVm lIn:
					paneSubject.Text = lIn.Subject.Length > 0 ? lIn.Subject : lIn.DisplayName;
					paneWho.Text = T.Or("LBLFROM", "Van") + " " + lIn.DisplayName + ( lIn.Address.Length > 0 ? " · " + lIn.Address : string.Empty );
					paneWhen.Text = T.Or("lblreceived", "Ontvangen") + " " + lIn.ReceivedOn.ToString( "dd/MM/yyyy HH:mm" );
					lBody = lIn.Message;

					PaneAction( T.Or( "lblanswer", "Beantwoorden" ), () => Reply_Click( lIn, null ) );

					// An unread message can be marked as read from here.
					if ( lIn.IsUnread )
						PaneAction( T.Or( "LBLPROCESSED", "Verwerkt" ), () => _vm.MarkRead( new[] { lIn } ) );

					// Link to the sender's member record.
					if ( lIn.MemberId is > 0 )
						PaneAction( T.Or( "lblsourcememberfile", "Ledenfiche" ), () => OpenMember( lIn.MemberId.Value ) );

					break;

				case ChatRowVm lChat:
					paneSubject.Text = lChat.Preview;
					paneWho.Text = lChat.HasOutcome ? $"{T.Or( "lblOutcome", "Resultaat" )}: {lChat.Outcome}" : string.Empty;
					paneWhen.Text = lChat.Created.ToString( "dd/MM/yyyy HH:mm" );
					ShowChatInPane( lChat );
					return;

				default:
					HidePane();
					return;
			}

			paneWho.Visibility = string.IsNullOrEmpty( paneWho.Text ) ? Visibility.Collapsed : Visibility.Visible;
			// The chat view and its items are cleared because the pane may still hold the previous
			// chat.
			paneChat.Visibility = Visibility.Collapsed;
			paneChatItems.ItemsSource = null;

			// HTML bodies go to the browser; plain text stays in the text box.
			var lIsHtml = lBody?.TrimStart().StartsWith( "<" ) == true && lBody.TrimEnd().EndsWith( ">" );
			paneText.Visibility = lIsHtml ? Visibility.Collapsed : Visibility.Visible;
			paneWeb.Visibility = lIsHtml ? Visibility.Visible : Visibility.Collapsed;
			pane.Visibility = Visibility.Visible;

			if ( lIsHtml )
			{
				// A body that already carries a meta tag is sent to the browser unchanged. Any
				// other body is wrapped so that the embedded browser renders in edge mode with
				// UTF-8 and a readable default font.
				var lHtml = lBody.IndexOf( "<meta", StringComparison.OrdinalIgnoreCase ) >= 0
					? lBody
					: "<html><head><meta http-equiv='X-UA-Compatible' content='IE=edge'><meta charset='utf-8'></head><body style='font-family:Segoe UI;font-size:13px'>" + lBody + "</body></html>";
				try
				{
					paneWeb.NavigateToString( lHtml );
				}
				catch
				{
					paneText.Text = lBody;
					paneText.Visibility = Visibility.Visible;
					paneWeb.Visibility = Visibility.Collapsed;
				}
			}
			else
			{
				paneText.Text = lBody ?? string.Empty;
			}
		}

		// An extra action (send again / forward) in the reading pane — the same style as the other buttons at the bottom.
		private void PaneAction( string aText, Action aClick )
		{
			var lBtn = new Button { Content = aText, Margin = new Thickness( 0, 0, 6, 6 ) };
			lBtn.SetResourceReference( StyleProperty, "CardToolButton" );
			lBtn.Click += ( s, e ) => aClick();
			paneActions.Children.Add( lBtn );
		}

		// Same resend as in the list: e-mail via the composer, SMS via the message window.
		private void ResendSent( SentRowVm aRow )
		{
			if ( aRow.Channel == MailChannel.Email )
			{
				if ( MessageComposer.Resend( Owner, _user, aRow.Id ) )
					_ = _vm.RefreshAsync();
				return;
			}

			OpenSent( aRow );
		}

		private void ShowChatInPane( ChatRowVm aRow )
		{
			paneWho.Visibility = string.IsNullOrEmpty( paneWho.Text ) ? Visibility.Collapsed : Visibility.Visible;
			paneWeb.Visibility = Visibility.Collapsed;
			try
			{
				var lConversation = new AssistantConversationStore( _user ).Load( aRow.ConversationId, _user.CurrentEmployee?.Id ?? 0 );
				paneChatItems.ItemsSource = lConversation == null ? null : ChatBubble.From( LeadBotChatTranscript.ToDisplayMessages( lConversation.Messages ) );
				paneText.Visibility = Visibility.Collapsed;
				paneChat.Visibility = Visibility.Visible;
				// The chat scrolls to the top because the bubbles are listed oldest first.
				paneChat.ScrollToHome(); // oldest first, like the popup
			}
			catch ( Exception lEx ) { paneChat.Visibility = Visibility.Collapsed; paneText.Text = lEx.Message; paneText.Visibility = Visibility.Visible; }

			pane.Visibility = Visibility.Visible;
		}

		private void Grid_KeyDown( object sender, KeyEventArgs e )
		{
			// Delete removes the selected rows (not in Chats).
			if ( e.Key != Key.Delete || _vm.IsChats ) return;

			e.Handled = true;
			Delete_Click( sender, e );
		}

		// Double click on a row opens detail: Sent for resending, Outbox for editing, Chats for reading.
		private void Grid_DoubleClick( object sender, MouseButtonEventArgs e )
		{
			var lRow = FindAncestor<DataGridRow>( e.OriginalSource as DependencyObject );
			if ( lRow == null ) return;

			switch ( lRow.Item )
			{
				case SentRowVm lSent: OpenSent( lSent ); break;
				case OutboxRowVm lOut: OpenOutbox( lOut ); break;
				case ChatRowVm lChat: OpenChat( lChat ); break;
			}
		}

		private void OpenSent( SentRowVm aRow )
		{
			SentItem lItem;
			try
			{
				lItem = new SentItem( _user, aRow.Id );
			}
			catch ( Exception lEx )
			{
				MessageDialog.Warn( Owner, lEx.Message );
				return;
			}

			var lWin = MessageWindow.ForSentItem( lItem );
			lWin.Owner = Owner;
			// Only a confirmed dialog where the user asked to resend leads to a send; the task
			// runs without being awaited.
			if ( lWin.ShowDialog() == true && lWin.ResendRequested )
				_ = _vm.ResendSmsAsync( lWin.ToText, lWin.BodyText );
		}

		private void OpenOutbox( OutboxRowVm aRow )
		{
			OutboxItem lItem;
			try
			{
				lItem = new OutboxItem( _user, aRow.Id );
			}
			catch ( BLException lblError )
			{
				// A business-layer failure carries only an error code, and that code is what the
				// user is shown.
				MessageDialog.Warn( Owner, lblError.ErrorCode.ToString() );
				return;
			}
			catch ( Exception lEx )
			{
				MessageDialog.Warn( Owner, lEx.Message );
				return;
			}

			var lWin = MessageWindow.ForOutboxItem( lItem );
			lWin.Owner = Owner;
			lWin.ShowDialog();
		}

		private void OpenChat( ChatRowVm aRow )
		{
			try
			{
				// The wait cursor is cleared on both the normal path and the error path. Without
				// that, an exception would leave the override cursor stuck for the whole
				// application.
				Mouse.OverrideCursor = Cursors.Wait;
				var lConversation = new AssistantConversationStore( _user ).Load( aRow.ConversationId, _user.CurrentEmployee?.Id ?? 0 );
				Mouse.OverrideCursor = null;

				// A conversation that belongs to another club than the current one is not shown;
				// with no current club the id compares against 0.
				if ( lConversation == null || lConversation.ClubId != ( _user.CurrentClub?.Id ?? 0 ) )
					return;

				new ChatViewerWindow( LeadBotChatTranscript.ToDisplayMessages( lConversation.Messages ) ) { Owner = Owner }.ShowDialog();
			}
			catch ( Exception lEx )
			{
				Mouse.OverrideCursor = null;
				MessageDialog.Warn( Owner, lEx.Message );
			}
		}

		// Link in a row: the address opens the composer, a name opens the member, employee or lead record.
		private void Link_Click( object sender, MouseButtonEventArgs e )
		{
			if ( sender is not TextBlock lTb || string.IsNullOrEmpty( lTb.Text ) ) return;

			var lWhich = lTb.Tag as string;
			var lRow = lTb.DataContext;
			e.Handled = true;

			bool lMembers;
			// Reading the rights can throw, for example when no club is selected; any failure is
			// treated as having no access.
			try { lMembers = _user.CurrentClub?.AllowMembers ?? false; }
			catch { lMembers = false; }

			bool lEmployees;
			try { lEmployees = _user.CurrentEmployee?.AllowEmployee ?? false; }
			catch { lEmployees = false; }

			switch ( lRow )
			{
				case SentRowVm lSent when lWhich == "address":
					// Only addresses that contain "@" are e-mail addresses; clicking an SMS number
					// does nothing.
					if ( lMembers && lSent.Address.Contains( "@" ) )
						MessageComposer.ToAddress( Owner, _user, lSent.Address, lSent.MemberId );
					break;

				case SentRowVm lSent when lMembers:
					// Order lead › employee › member; the navigation list comes from the rows of the folder.
					if ( lSent.SaleId is > 0 ) OpenLead( lSent.SaleId.Value );
					else if ( lSent.EmployeeId is > 0 ) { if ( lEmployees ) OpenEmployee( lSent.EmployeeId.Value, Ids( gridSent.Items.OfType<SentRowVm>().Select( x => x.EmployeeId ) ) ); }
					else if ( lSent.MemberId > 0 ) OpenMember( lSent.MemberId, Ids( gridSent.Items.OfType<SentRowVm>().Select( x => (int?) x.MemberId ) ) );
					break;

				case InboxRowVm lIn when lMembers:
					// Sender — order member › employee › lead; the navigation list comes from the rows of the folder.
					var lInbox = gridInbox.Items.OfType<InboxRowVm>().ToList();
					// A member id that is present but not positive still stops the search here, so
					// an employee or lead link is never tried for that sender.
					if ( lIn.MemberId.HasValue ) { if ( lIn.MemberId > 0 ) OpenMember( lIn.MemberId.Value, Ids( lInbox.Select( x => x.MemberId ) ) ); }
					else if ( lIn.EmployeeId is > 0 ) OpenEmployee( lIn.EmployeeId.Value, Ids( lInbox.Select( x => x.EmployeeId ) ) );
					else if ( lIn.SaleId is > 0 ) OpenLead( lIn.SaleId.Value, Ids( lInbox.Select( x => x.SaleId ) ) );
					break;

				case OutboxRowVm lOut when lWhich == "member" && lOut.MemberId is > 0:
					OpenMember( lOut.MemberId.Value, Ids( gridOutbox.Items.OfType<OutboxRowVm>().Select( x => x.MemberId ) ) );
					break;

				case OutboxRowVm lOut when lWhich == "employee" && lOut.EmployeeId is > 0 && lEmployees:
					OpenEmployee( lOut.EmployeeId.Value, Ids( gridOutbox.Items.OfType<OutboxRowVm>().Select( x => x.EmployeeId ) ) );
					break;
			}
		}

		/// <summary>
		/// Nulls, zero and negative ids are dropped and duplicates removed, while the order of the
		/// rows is kept. For example 3, null, 3, 0, 5 becomes [3, 5].
		/// </summary>
		private static List<int> Ids( IEnumerable<int?> aIds ) => aIds.Where( i => i > 0 ).Select( i => i!.Value ).Distinct().ToList();

		// Navigation from the mail screen goes via ShellLinks — the registered window opener when there is one, otherwise the plain one.
		private static void OpenMember( int aId, List<int>? aList = null )
		{
			if ( ShellLinks.OpenMemberWindow != null ) ShellLinks.OpenMemberWindow( aId, aList );
			else ShellLinks.OpenMember( aId, aList );
		}

		private static void OpenEmployee( int aId, List<int>? aList )
		{
			if ( ShellLinks.OpenEmployeeWindow != null ) ShellLinks.OpenEmployeeWindow( aId, aList );
			else ShellLinks.OpenEmployee( aId, aList );
		}

		private static void OpenLead( int aId, List<int>? aList = null )
		{
			if ( ShellLinks.OpenLeadWindow != null ) ShellLinks.OpenLeadWindow( aId, aList );
			else ShellLinks.OpenLead?.Invoke( aId, aList );
		}

		// Items tagged "needsRows" are only enabled when the list shows rows.
		private void Menu_Opened( object sender, RoutedEventArgs e )
		{
			var lHasRows = _vm.VisibleCount > 0;
			foreach ( var lItem in ( (ContextMenu) sender ).Items.OfType<MenuItem>() )
				if ( lItem.Tag as string == "needsRows" )
					lItem.IsEnabled = lHasRows;
		}

		// Reply by SMS to the selected incoming messages, or to the message shown in the reading pane.
		private async void Reply_Click( object sender, RoutedEventArgs e )
		{
			var lRows = sender is InboxRowVm lShown ? new List<InboxRowVm> { lShown } : Selected<InboxRowVm>();
			if ( lRows.Count == 0 ) return;

			// Answering is also opening: the received messages are marked as read.
			_vm.MarkRead( lRows );

			// Senders with an empty address are left out of the recipient list; with none left,
			// the dialog opens without recipients.
			var lDialog = MessageWindow.ForSmsReply( string.Join( ";", lRows.Where( r => r.Address.Length > 0 ).Select( r => r.Address ) ), _user );
			lDialog.Owner = Owner;
			if ( lDialog.ShowDialog() != true ) return;

			// Send (or queue) and report honestly: an inbox reply runs into the same daily limit as a new message.
			var lQueued = await _vm.ReplyAsync( lRows, lDialog.BodyText, lDialog.SaveCopy, lDialog.UseHomeClub );
			// The returned count is the number of replies held back by the daily limit rather than
			// sent now; the wording of the notice follows that count as singular or plural.
			if ( lQueued > 0 )
				MessageDialog.Warn( Owner, ClubUtilities.ResolvePlural( T.Get( "msgSmsDailyLimit", lQueued ), lQueued ) );
		}

		// Mark the selected incoming messages as read.
		private void MarkRead_Click( object sender, RoutedEventArgs e )
		{
			_vm.MarkRead( Selected<InboxRowVm>() );
		}

		// Set the selected outbox messages back to open so they are sent again.
		private async void Reset_Click( object sender, RoutedEventArgs e )
		{
			var lRows = Selected<OutboxRowVm>();
			if ( lRows.Count == 0 ) return;

			var lWarning = await _vm.ResetAsync( lRows );
			if ( lWarning != null )
				MessageDialog.Warn( Owner, lWarning );
		}

		// ---- statistics ---------------------------------------------

		private void Stats_Click( object sender, RoutedEventArgs e )
		{
			// The selection takes precedence; the current item is used only when nothing is
			// selected. Ids of 0 or lower do not name a stored message.
			var lRow = gridSent.SelectedItem as SentRowVm ?? gridSent.CurrentItem as SentRowVm;

			if ( lRow == null || lRow.Id <= 0 ) return;

			HidePane();
			statsPanel.Visibility = Visibility.Visible;
			statsPanel.ShowFor( lRow.Id );
		}

		// ---- header filter ------------------------------------------

		// ▼ in header: distinct values of the clicked property; button stays down while a filter is active.
		private void FilterButton_Click( object sender, RoutedEventArgs e )
		{
			e.Handled = true;
			if ( sender is not Button lButton ) return;

			var lHeader = FindAncestor<DataGridColumnHeader>( lButton );
			if ( lHeader?.Column == null ) return;

			// Only columns that declare a SortMemberPath can be filtered; the path names the row
			// property whose values are listed.
			var lProperty = lHeader.Column.SortMemberPath;
			if ( string.IsNullOrEmpty( lProperty ) ) return;

			var lFolder = _vm.Folder;
			var lCurrent = _vm.GetColumnFilter( lFolder, lProperty );

			var lMenu = new ContextMenu { PlacementTarget = lButton, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom, MaxHeight = 420 };

			// 'all' clears, then blanks / non-blanks, then the specific values.
			void Add( string aCaption, string? aValue )
			{
				var lItem = new MenuItem { Header = aCaption, IsCheckable = true, IsChecked = lCurrent == aValue };
				lItem.Click += ( s, a ) =>
				{
					_vm.SetColumnFilter( lFolder, lProperty, aValue );
					// A non-null Tag marks the header button as having an active filter; choosing
					// "all" (null) clears the mark.
					lButton.Tag = aValue == null ? null : "on";
				};
				lMenu.Items.Add( lItem );
			}

			Add( T.Get( "lblfilterall" ), null );
			Add( T.Get( "lblfilterblanks" ), "\u0001blank" );
			Add( T.Get( "lblfilternonblanks" ), "\u0001nonblank" );
			lMenu.Items.Add( new Separator() );

			// At most 500 distinct values are listed so the menu stays usable. Values past that
			// point can still be matched with the free-text filter.
			foreach ( var lValue in _vm.DistinctValues( lFolder, lProperty ).Take( 500 ) )
				Add( lValue, lValue );

			lMenu.IsOpen = true;
		}

		private static T? FindAncestor<T>( DependencyObject aStart ) where T : DependencyObject
		{
			// Content elements such as a Hyperlink or Run are not Visuals, so
			// VisualTreeHelper.GetParent would throw on them; they are walked up the logical tree
			// instead, and the walk switches back to the visual tree once it reaches a Visual.
			for ( DependencyObject? d = aStart; d != null; d = d is Visual or System.Windows.Media.Media3D.Visual3D
				? VisualTreeHelper.GetParent( d ) : LogicalTreeHelper.GetParent( d ) )
				if ( d is T lResult ) return lResult;

			return null;
		}
	}
}
