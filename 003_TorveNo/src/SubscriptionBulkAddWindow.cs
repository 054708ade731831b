/*
 * Adds one chosen subscription, with an amount, a begin date and an optional end date, to a set of
 * members in one modal dialog. Open removes ids that are not positive and duplicate ids, warns
 * when none remain, shows the window and returns whether anything was added. Choosing a
 * subscription fills in its default amount and suggested end date. The Start button checks the
 * amount, then runs MemberSubscriptionBulkAdd on a background task and shows any errors before
 * closing. A shared _busy flag blocks a second start, the Escape key and closing the window while
 * that task runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	// Eén abonnement toevoegen aan alle geselecteerde leden: Abonnement, Bedrag,
	// Begin en Einde.
	internal sealed class SubscriptionBulkAddWindow : ConfigWindow
	{
		private readonly ConnectedUser _user;
		private readonly string _currency;
		private readonly List<int> _memberIds;
		private readonly Button _start;
		/// <summary>
		/// This is true only while the background add runs. StartAsync, the Closing handler and the
		/// Escape handler all check it.
		/// </summary>
		private bool _busy;

		/// <summary>
		/// This is set from the number of members actually added, so it can be true even when
		/// errors were also reported.
		/// </summary>
		public bool Saved { get; private set; }

		private readonly ComboBox _subscription = InvoiceCreateUi.ConfigComboBox( 528 );
		private readonly TextBox _amount = InvoiceCreateUi.ConfigTextBox( 150, true );
		private readonly DatePicker _begin = InvoiceCreateUi.ConfigDatePicker( 190 );
		private readonly CheckBox _chkEnd = InvoiceCreateUi.Switch( true );
		private readonly DatePicker _end = InvoiceCreateUi.ConfigDatePicker( 190 );

		private SubscriptionBulkAddWindow( Window aOwner, ConnectedUser aUser, List<int> aMemberIds )
		{
			_user = aUser;
			_memberIds = aMemberIds;
			_currency = aUser.Currency;

			InvoiceCreateUi.InitConfig( this, aOwner, T.Or( "lblsubscription", "Lidmaatschap" ), "Sidebar/memberedit.png" );

			// The button label carries the member count with a plural form chosen by ResolvePlural
			// for that count.
			_start = InvoiceCreateUi.PrimaryButton( T.Or( "LBLSTART", "Starten" ) + " · " + _memberIds.Count + " "
				+ ClubUtilities.ResolvePlural( T.Or( "lblmembers", "leden" ), _memberIds.Count ) );
			_start.Click += async delegate { await StartAsync(); };
			var lCancel = InvoiceCreateUi.TextButton( T.Or( "btncancel", "Annuleren" ) );
			lCancel.Click += delegate { Close(); };
			CommandBar = InvoiceCreateUi.CommandBar( new UIElement[] { _start, lCancel }, new UIElement[ 0 ] );

			// Alle abonnementen op omschrijving; niet-actieve in grijs.
			try
			{
				// Only subscriptions with a positive Id are listed, sorted case-insensitively by
				// description. If reading the list throws, the error is logged and the combo keeps
				// whatever items were added up to that point.
				foreach ( var lSub in aUser.Subscriptions.Cast< Subscription >()
					.Where( x => x.Id > 0 ).OrderBy( x => x.Description, StringComparer.OrdinalIgnoreCase ) )
				{
					var lItem = new ComboBoxItem { Content = lSub.Description, Tag = lSub };
					if ( !lSub.Active )
						lItem.SetResourceReference( Control.ForegroundProperty, "Text3" );
					_subscription.Items.Add( lItem );
				}
			}
			catch ( Exception ex ) { DebugLog.Warn( "abonnement toevoegen: abonnementen: " + ex.Message, "Subscription" ); }
			_subscription.SelectionChanged += delegate { SubscriptionChanged(); };

			_amount.Text = DecimalInput.Format( 0, Decimals() );
			// Editing the amount clears the true Tag that StartAsync sets when the amount is out
			// of range.
			_amount.TextChanged += delegate { _amount.Tag = false; };
			_begin.SelectedDate = aUser.Today;
			_end.SelectedDate = aUser.Today;
			_chkEnd.Checked += delegate { _end.IsEnabled = true; };
			_chkEnd.Unchecked += delegate { _end.IsEnabled = false; };
			Content = BuildContent();
			// Closing is cancelled while the add runs, so the window cannot close under the
			// running task.
			Closing += delegate( object s, System.ComponentModel.CancelEventArgs e ) { if ( _busy ) e.Cancel = true; };
			PreviewKeyDown += delegate( object s, KeyEventArgs e )
			{
				if ( e.Key == Key.Escape && !_busy )
				{
					e.Handled = true;
					Close();
				}
			};
		}

		private UIElement BuildContent()
		{
			var lPanel = new StackPanel { Width = 528 };
			var lCounts = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness( 0, 0, 0, 14 ) };
			lCounts.Children.Add( InvoiceCreateUi.Chip(
				string.Format( ClubUtilities.ResolvePlural( T.Or( "lblnmembersselected", "{0} leden geselecteerd" ), _memberIds.Count ), _memberIds.Count ), "ChipBlue" ) );
			lPanel.Children.Add( lCounts );

			lPanel.Children.Add( InvoiceCreateUi.Field( T.Or( "lblsubscription", "Lidmaatschap" ), _subscription,
				T.Or( "lblInactiveSubscriptionsGrey", "Niet-actieve abonnementen staan grijs in de lijst." ), 14 ) );

			var lAmountBox = new StackPanel { Orientation = Orientation.Horizontal };
			lAmountBox.Children.Add( _amount );
			var lHint = InvoiceCreateUi.Note( T.Or( "lblBulkAmountHint", "prijs van het abonnement, aanpasbaar (0 – 99.999)" ), 12 );
			lHint.Margin = new Thickness( 12, 0, 0, 0 );
			lHint.VerticalAlignment = VerticalAlignment.Center;
			lAmountBox.Children.Add( lHint );
			lPanel.Children.Add( InvoiceCreateUi.Field( T.Or( "LBLAMOUNT", "Bedrag" ) + " (" + _currency + ")", lAmountBox, null, 14 ) );

			// Begin/Einde op één kolommenrij; het einde heeft zijn eigen aan/uit.
			var lDates = new Grid();
			lDates.ColumnDefinitions.Add( new ColumnDefinition { Width = new GridLength( 202 ) } );
			lDates.ColumnDefinitions.Add( new ColumnDefinition { Width = GridLength.Auto } );
			var lBeginField = InvoiceCreateUi.Field( T.Or( "lblBegin3", "Begin" ), _begin, null, 0 );
			lBeginField.VerticalAlignment = VerticalAlignment.Bottom;
			lDates.Children.Add( lBeginField );
			var lEndLabel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness( 0, 0, 0, 3 ) };
			var lEndText = InvoiceCreateUi.FieldLabel( T.Or( "lblENd", "Einde" ) );
			lEndText.Margin = new Thickness( 0, 0, 8, 0 );
			lEndText.VerticalAlignment = VerticalAlignment.Center;
			lEndLabel.Children.Add( lEndText );
			lEndLabel.Children.Add( _chkEnd );
			var lEndField = new StackPanel { VerticalAlignment = VerticalAlignment.Bottom };
			lEndField.Children.Add( lEndLabel );
			lEndField.Children.Add( _end );
			Grid.SetColumn( lEndField, 1 );
			lDates.Children.Add( lEndField );
			lPanel.Children.Add( lDates );

			var lEndHint = InvoiceCreateUi.Note( T.Or( "lblBulkEndHint", "Uit = geen einddatum, het abonnement loopt door. Bij duur \"altijd\" staat Einde uit." ), 12 );
			lEndHint.Margin = new Thickness( 0, 5, 0, 14 );
			lPanel.Children.Add( lEndHint );

			lPanel.Children.Add( InvoiceCreateUi.Notice( T.Or( "lblBulkAddSkipped", "Leden die dit abonnement op de begindatum al hebben, worden overgeslagen." ), false ) );
			return lPanel;
		}

		private Subscription Selected
		{
			get { return ( _subscription.SelectedItem as ComboBoxItem )?.Tag as Subscription; }
		}

		private int Decimals()
		{
			// The user's decimal count is clamped to 0–4, and 2 is used if reading it throws. A
			// setting of 6 gives 4, and -1 gives 0.
			try { return Math.Max( 0, Math.Min( 4, _user.NumberOfDecimals ) ); }
			catch { return 2; }
		}

		// Standaardbedrag en einddatum van het gekozen abonnement.
		private void SubscriptionChanged()
		{
			var lSub = Selected;
			if ( lSub == null )
				return;
			try
			{
				// This overwrites any amount already typed. The suggested end uses the begin date
				// as it is at this moment, or today if none is set.
				_amount.Text = DecimalInput.Format( MemberSubscriptionBulkAdd.DefaultAmount( lSub ), Decimals() );
				var lEnd = MemberSubscriptionBulkAdd.SuggestedEndDate( lSub, _begin.SelectedDate ?? _user.Today );
				if ( lEnd != null )
				{
					_end.SelectedDate = lEnd;
					_chkEnd.IsChecked = true;
				}
				else
				{
					// Unchecking the switch fires its Unchecked handler, which disables the end
					// picker, so "no end date" shows at once.
					_chkEnd.IsChecked = false;
				}
			}
			catch ( Exception ex ) { DebugLog.Warn( "abonnement toevoegen: " + ex.Message, "Subscription" ); }
		}

		private async Task StartAsync()
		{
			if ( _busy )
				return;
			var lSub = Selected;
			if ( lSub == null )
			{
				// With no subscription chosen, the dropdown is opened to point the user at it, and
				// nothing runs.
				_subscription.Focus();
				_subscription.IsDropDownOpen = true;
				return;
			}
			// Leeg veld = 0; toegestaan 0 – 99.999, anders markeren + focus.
			string lAmountText = ( _amount.Text ?? string.Empty ).Trim();
			decimal lAmount = 0m;
			// An empty field counts as 0. Text that does not parse becomes -1 so that it fails the
			// range check below. For example, "abc" fails, "100000" is above 99999 and fails, and
			// "0" passes.
			if ( lAmountText.Length > 0 && !DecimalInput.TryParse( lAmountText, out lAmount ) )
				lAmount = -1;
			if ( lAmount < 0 || lAmount > 99999 )
			{
				_amount.Tag = true;
				_amount.Focus();
				return;
			}
			// Math.Round on a decimal rounds halves to even, so 12.345 with two decimals becomes
			// 12.34.
			lAmount = Math.Round( lAmount, Decimals() );
			var lBegin = ( _begin.SelectedDate ?? _user.Today ).Date;
			// With the switch on but no date picked, the end date falls back to the begin date.
			DateTime? lEnd = _chkEnd.IsChecked == true ? ( _end.SelectedDate ?? lBegin ).Date : (DateTime?)null;

			// The ids and the employee are read here, before Task.Run, so the background work uses
			// these values rather than reading controls or window state.
			var lIds = _memberIds.ToList();
			var lEmployee = _user.CurrentEmployee;
			var lBulk = new MemberSubscriptionBulkAdd( _user );
			_busy = true;
			_start.IsEnabled = false;
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// An exception thrown out of Add is added to the same Errors list that Add fills,
				// so both kinds are reported the same way.
				await Task.Run( () => lBulk.Add( lIds, lSub, lAmount, lBegin, lEnd, lEmployee ) );
			}
			catch ( Exception ex )
			{
				lBulk.Errors.Add( ex.Message );
			}
			finally
			{
				// The Start button is not re-enabled here, because the window closes after every
				// completed run.
				Mouse.OverrideCursor = null;
				_busy = false;
			}

			Saved = lBulk.Added > 0;
			if ( lBulk.Errors.Count > 0 )
			{
				foreach ( var lError in lBulk.Errors )
					DebugLog.Warn( "abonnement toevoegen: " + lError, "Subscription" );
				// Every error is logged, but only the first 20 are shown in the dialog so that it
				// stays readable.
				MessageDialog.Warn( this, string.Join( Environment.NewLine, lBulk.Errors.Take( 20 ) ), null );
			}
			Close();
		}

		public static bool Open( Window aOwner, ConnectedUser aUser, IEnumerable< int > aMemberIds )
		{
			// A null list is treated as empty. For example, {3, 0, 3, 7} becomes {3, 7}, and a
			// count of 2 is shown.
			var lMemberIds = ( aMemberIds ?? Enumerable.Empty< int >() ).Where( i => i > 0 ).Distinct().ToList();
			if ( lMemberIds.Count == 0 )
			{
				MessageDialog.Warn( aOwner, T.Get( "msgNoRowsSelected" ), null );
				return false;
			}
			var lWindow = new SubscriptionBulkAddWindow( aOwner, aUser, lMemberIds );
			lWindow.ShowDialog();
			return lWindow.Saved;
		}
	}
}
