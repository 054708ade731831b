/*
 * Shows a modal, read-only list of sent messages for one member, employee or sale, and lets the
 * user open any of them. Each static entry point builds the window with a loader delegate that
 * runs the matching query. When the window loads, Fill runs that loader, flattens and shortens
 * each message body into display rows, and binds them to the grid. Double-click or Enter on a row
 * calls Open, which loads the full item and shows it in a message window. After that window
 * closes, Open either refills the list after a mail resend or queues an SMS resend in the
 * background.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
	public sealed class MemberSentItemsWindow : Window
	{
		/// <summary>
		/// Longer bodies are cut to this many characters plus an ellipsis: a 450-character message
		/// shows its first 300 characters followed by "…".
		/// </summary>
		private const int MessageDisplayLength = 300;

		private readonly ConnectedUser _user;
		/// <summary>
		/// Query chosen by the entry point; it is called on every Fill, so a refill after a resend
		/// fetches fresh data.
		/// </summary>
		private readonly Func<List<SentItemListRow>> _load;
		private readonly DataGrid _grid = new DataGrid();
		private readonly TextBlock _count = new TextBlock();
		/// <summary>
		/// Backing list for the grid; Fill clears and refills it, so it holds the latest load, or
		/// nothing if that load failed at once.
		/// </summary>
		private readonly List<MemberSentItemRow> _rows = new List<MemberSentItemRow>();

		private MemberSentItemsWindow(Window aOwner, ConnectedUser aUser, String aWho, Func<List<SentItemListRow>> aLoad)
		{
			_user = aUser;
			_load = aLoad;
			Owner = aOwner;
			// Appends " - " and the name only when a non-blank name was passed.
			Title = T.Or("lblMailOut", "Verzonden berichten") + (String.IsNullOrWhiteSpace(aWho) ? String.Empty : " - " + aWho);
			Width = 1000;
			Height = 580;
			MinWidth = 760;
			MinHeight = 420;
			WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
			ShowInTaskbar = false;
			UseLayoutRounding = true;
			FontFamily = new FontFamily("Segoe UI");
			SetResourceReference(BackgroundProperty, "Bg");
			SetResourceReference(TextElement.ForegroundProperty, "Text");
			// A missing or unloadable icon is ignored so the window still opens.
			try { Icon = AppIcons.Source("Sidebar/Mailbox32.png"); } catch { }

			Content = Build(aWho);
			Loaded += delegate { Fill(); };
			// Handling the preview event at window level lets Escape close the dialog whichever
			// child has focus.
			PreviewKeyDown += delegate(Object s, KeyEventArgs e)
			{
				if (e.Key == Key.Escape)
				{
					e.Handled = true;
					Close();
				}
			};
		}

		/// <summary>
		/// Returns without showing anything when no user is given; ForEmployee also requires an
		/// employee.
		/// </summary>
		public static void ForMember(Window aOwner, ConnectedUser aUser, Int32 aMemberId, String aName)
		{
			if (aUser == null)
				return;
			new MemberSentItemsWindow(aOwner, aUser, aName, delegate { return aUser.SentItemsFactory.GetListByMemberId(aMemberId); }).ShowDialog();
		}

		public static void ForEmployee(Window aOwner, ConnectedUser aUser, Employee aEmployee)
		{
			if (aUser == null || aEmployee == null)
				return;
			// The loader captures this copied id rather than the employee object.
			Int32 lId = aEmployee.EmployeeId;
			new MemberSentItemsWindow(aOwner, aUser, aEmployee.FullName, delegate { return aUser.SentItemsFactory.GetListByEmployeeId(lId); }).ShowDialog();
		}

		public static void ForSale(Window aOwner, ConnectedUser aUser, Int32 aSaleId, String aName)
		{
			if (aUser == null)
				return;
			new MemberSentItemsWindow(aOwner, aUser, aName, delegate { return aUser.SentItemsFactory.GetListBySaleId(aSaleId); }).ShowDialog();
		}

		private UIElement Build(String aWho)
		{
			DockPanel lRoot = new DockPanel { Margin = new Thickness(12) };

			DockPanel lHead = new DockPanel { Margin = new Thickness(0, 0, 0, 8) };
			DockPanel.SetDock(lHead, Dock.Top);
			// Docked right and added before the title, so the title takes the remaining space and
			// a long name is trimmed with an ellipsis past 420 pixels.
			TextBlock lName = new TextBlock { Text = aWho ?? String.Empty, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(12, 0, 0, 0), TextTrimming = TextTrimming.CharacterEllipsis, MaxWidth = 420 };
			lName.SetResourceReference(StyleProperty, "ExeScreenSubtitle");
			DockPanel.SetDock(lName, Dock.Right);
			lHead.Children.Add(lName);
			TextBlock lTitle = new TextBlock { Text = T.Or("lblMailOut", "Verzonden berichten") };
			lTitle.SetResourceReference(StyleProperty, "ExeScreenTitle");
			lHead.Children.Add(lTitle);
			lRoot.Children.Add(lHead);

			_count.Margin = new Thickness(2, 8, 2, 0);
			_count.FontSize = 12;
			_count.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
			// Added before the grid card because a DockPanel lets its last child fill the
			// remaining space, which here is the card.
			DockPanel.SetDock(_count, Dock.Bottom);
			lRoot.Children.Add(_count);

			_grid.SetResourceReference(StyleProperty, "ExeDataGrid");
			_grid.AutoGenerateColumns = false;
			_grid.IsReadOnly = true;
			_grid.CanUserAddRows = false;
			_grid.CanUserDeleteRows = false;
			_grid.SelectionMode = DataGridSelectionMode.Single;
			_grid.SelectionUnit = DataGridSelectionUnit.FullRow;
			// Day-first date format, shown the same whatever the culture.
			_grid.Columns.Add(new DataGridTextColumn { Header = T.Or("lblsenton", "Verzonden op"), Binding = new System.Windows.Data.Binding("SentOn") { StringFormat = "dd/MM/yyyy HH:mm" }, Width = 130.0 });
			_grid.Columns.Add(new DataGridTextColumn { Header = T.Or("lbladdress", "Adres"), Binding = new System.Windows.Data.Binding("Address"), Width = 200.0 });
			_grid.Columns.Add(new DataGridTextColumn { Header = T.Or("lblsubject", "Onderwerp"), Binding = new System.Windows.Data.Binding("Subject"), Width = 220.0 });
			// Star width gives the message column all remaining width, but never less than 200.
			_grid.Columns.Add(new DataGridTextColumn { Header = T.Or("lblmessage", "Bericht"), Binding = new System.Windows.Data.Binding("Message"), Width = new DataGridLength(1, DataGridLengthUnitType.Star), MinWidth = 200 });
			_grid.MouseDoubleClick += Grid_MouseDoubleClick;
			_grid.PreviewKeyDown += delegate(Object s, KeyEventArgs e)
			{
				// Marking the key handled stops the grid's own Enter handling, so Enter only opens
				// the selected row.
				if (e.Key == Key.Return && _grid.SelectedItem is MemberSentItemRow lRow)
				{
					e.Handled = true;
					Open(lRow);
				}
			};
			Border lCard = new Border { Child = _grid };
			lCard.SetResourceReference(StyleProperty, "ExeGridCard");
			lRoot.Children.Add(lCard);

			return lRoot;
		}

		private void Fill()
		{
			// Cleared before loading so a failed load cannot leave old rows behind.
			_rows.Clear();
			try
			{
				Mouse.OverrideCursor = Cursors.Wait;
				foreach (SentItemListRow lItem in _load())
				{
					// Line breaks become spaces so each body stays on one grid line.
					String lText = lItem.Message == null ? String.Empty : lItem.Message.Replace("\r", " ").Replace("\n", " ");
					if (lText.Length > MessageDisplayLength)
						lText = lText.Substring(0, MessageDisplayLength) + "…";
					_rows.Add(new MemberSentItemRow { Id = lItem.MessageOutId, SentOn = lItem.SentOn, Address = lItem.RecipientAddress ?? String.Empty, Subject = lItem.Subject ?? String.Empty, Message = lText });
				}
			}
			catch (Exception e)
			{
				// The error is logged and shown; rows added before the failure stay in the list.
				DebugLog.Warn("verzonden items: laden: " + e, "Messages");
				MessageDialog.Warn(this, e.Message);
			}
			finally
			{
				// Restores the cursor even when loading fails.
				Mouse.OverrideCursor = null;
			}
			// Setting null first makes the grid re-read the same list instance, which raises no
			// change events itself.
			_grid.ItemsSource = null;
			_grid.ItemsSource = _rows;
			_count.Text = ClubUtilities.ResolvePlural(T.Get("msgRecordsFound", _rows.Count), _rows.Count);
		}

		private void Grid_MouseDoubleClick(Object sender, MouseButtonEventArgs e)
		{
			// The click source may be a cell's inner element; walking up finds its row, and clicks
			// outside any row, such as on a header, find none and do nothing.
			if (FindAncestor<DataGridRow>(e.OriginalSource as DependencyObject)?.Item is MemberSentItemRow lRow)
				Open(lRow);
		}

		private void Open(MemberSentItemRow aRow)
		{
			SentItem lItem;
			// If the full item cannot be loaded, the error is shown and nothing opens.
			try { lItem = new SentItem(_user, aRow.Id); }
			catch (Exception e) { MessageDialog.Warn(this, e.Message); return; }
			MessageWindow lWin = MessageWindow.ForSentItem(lItem);
			lWin.Owner = this;
			// A false or null dialog result ends here.
			if (!(lWin.ShowDialog() ?? false))
				return;
			if (lWin.MailResent)
			{
				Fill();
				return;
			}
			// Only SMS items are requeued below; an address containing "@" counts as e-mail and
			// nothing more happens.
			if (!lWin.ResendRequested)
				return;
			// SMS bericht: als sms opnieuw in uitgaande wachtrij zetten
			if ((lItem.RecipientAddress ?? String.Empty).Contains("@"))
				return;
			String lText = lWin.BodyText;
			// Numbers come from the edited To field, split on semicolons with blanks dropped:
			// "0612; ;0623" gives two numbers.
			List<String> lNumbers = (lWin.ToText ?? String.Empty).Split(';').Select(a => a.Trim()).Where(a => a.Length > 0).ToList();
			Int32 lClubId = _user.CurrentClub?.Id ?? 0;
			// Queuing runs off the UI thread and each number is tried separately, so one failure
			// is only logged and the rest are still queued.
			Task.Run(delegate
			{
				foreach (String lNumber in lNumbers)
				{
					try { _user.OutboxFactory.QueueMessage(lText, lNumber, lClubId, String.Empty, true, 0, 0, null, null, false, null, false, true); }
					catch (Exception e) { DebugLog.Warn("verzonden items: opnieuw versturen: " + e, "Messages"); }
				}
			});
		}

		/// <summary>
		/// Uses the visual tree where possible and the logical tree for elements that are not
		/// visuals, such as text runs, since VisualTreeHelper rejects those; returns null when no
		/// ancestor of type T exists.
		/// </summary>
		private static T FindAncestor<T>(DependencyObject aChild) where T : DependencyObject
		{
			for (DependencyObject lItem = aChild; lItem != null; lItem = lItem is Visual || lItem is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(lItem) : LogicalTreeHelper.GetParent(lItem))
			{
				if (lItem is T lMatch)
					return lMatch;
			}
			return null;
		}
	}
}
