/*
 * Hosts one invoice record as a tab: the view model owns the data and rules, while this
 * code-behind wires its dialogs, focus requests and events to the window and turns clicks, keys
 * and drags into view model calls. Almost every action first commits any open row edit in the
 * lines and payments grids, so typed cell text reaches the items before the view model reads them.
 * The lines grid gets its own handling for quick add, grip drag reordering, article menus, suggest
 * lists and rejecting non-numeric input in the numeric columns. The details panel's collapsed
 * state is stored per employee in the client settings and applied on load.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
	public partial class InvoiceView : UserControl, IRecordTab
	{
		/// <summary>
		/// Created once in the constructor and also set as DataContext, so bindings and handlers
		/// work on the same instance.
		/// </summary>
		public InvoiceViewModel Vm { get; }

		/// <summary>
		/// Raised with the view model's text, which is forwarded through the delegate set in the
		/// constructor; with no listeners nothing happens.
		/// </summary>
		public event Action<string> NotAvailable;

		/// <summary>
		/// Forwarded from the view model's own Deleted event.
		/// </summary>
		public event Action Deleted;

		// the dossier handed off to a fresh invoice screen;
		// when nobody listens the view replaces its own content instead
		public event Action<InvoiceRelation> NewDocument;

		/// <summary>
		/// Used for history, member search, mail, parameters and the per-employee settings key.
		/// </summary>
		private readonly ConnectedUser _user;
		/// <summary>
		/// Mouse position in grid coordinates when a grip was pressed; the drag starts only once
		/// the pointer has moved far enough from it.
		/// </summary>
		private Point _gripStart;
		/// <summary>
		/// Line under the pressed grip, or null when no drag is pending; cleared on button release
		/// or when the drag starts.
		/// </summary>
		private InvoiceLineVm _gripLine;
		/// <summary>
		/// Shortcode suggestions, loaded on the first shortcode edit and then reused for the life
		/// of the view.
		/// </summary>
		private List<string> _shortcodes;
		/// <summary>
		/// True while a non-numeric warning is queued, so several rejected cells in a row give one
		/// dialog.
		/// </summary>
		private bool _notNumericShown;

		public InvoiceView(ConnectedUser aUser, ClientSettings aSettings)
		{
			// Named elements exist only after InitializeComponent, and the code below uses them.
			InitializeComponent();
			_user = aUser;
			// The view model's dialog delegates resolve the owning window at call time, so they
			// work even though the view is not yet in a window here.
			Vm = new InvoiceViewModel(aUser, aSettings)
			{
				Ask = text => MessageDialog.Ask(Window.GetWindow(this), text),
				Warn = text => MessageDialog.Warn(Window.GetWindow(this), text),
				Info = text => MessageDialog.Info(Window.GetWindow(this), text),
				NotAvailable = text => NotAvailable?.Invoke(text)
			};
			// Hosts subscribe to the view's event; the view model's event is relayed to it.
			Vm.Deleted += () => Deleted?.Invoke();
			// Focus is moved in a queued call at Input priority, after the details panel has been
			// expanded, because a collapsed element cannot take keyboard focus; unknown field
			// names do nothing.
			Vm.FocusRequested += focusField =>
				Dispatcher.BeginInvoke(new Action(() =>
				{
					if (focusField == "status")
					{
						ApplyDetailsCollapsed(false);
						cmbStatus.Focus();
						cmbStatus.IsDropDownOpen = true;
					}
					else if (focusField == "customer")
					{
						ApplyDetailsCollapsed(false);
						txtCustomer.Focus();
					}
					else if (focusField == "member")
					{
						ApplyDetailsCollapsed(false);
						txtMemberId.Focus();
					}
					else if (focusField == "club")
					{
						ApplyDetailsCollapsed(false);
						cmbClub.Focus();
						cmbClub.IsDropDownOpen = true;
					}
				}), System.Windows.Threading.DispatcherPriority.Input);
			// Set after Vm is fully configured, so bindings never see it without its delegates.
			DataContext = Vm;
			colDiscount.Header = T.Get("lblDiscount") + " %";
			colPriceIncl.Header = T.Or("lblUnitPrice", "Stukprijs") + " " + T.Or("lblincl", "incl.");
			// The stored collapsed state is applied on Loaded, when the view and its settings are
			// available.
			Loaded += (s, e) => ApplyDetailsCollapsed(DetailsCollapsedSetting);
			SearchColumns.Attach(gridLines, ViewType.NoLayout, _user);
			// column headers only, no row headers
			gridLines.HeadersVisibility = DataGridHeadersVisibility.Column;
			// The lambda reads CanEditCustomer on each use, so the auto-complete follows the
			// current edit rights, not those at construction.
			CityAutoComplete.Attach(txtCity, aUser, () => Vm.CanEditCustomer);
		}

		/// <summary>
		/// Window hosting the view, or null while the view is not in a window.
		/// </summary>
		private Window Owner => Window.GetWindow(this);

		object IRecordTab.RecordKey => Vm.InvoiceId;

		string IRecordTab.TabCaption => Vm.TabCaption;

		System.Windows.Media.Brush IRecordTab.TabDot => Vm.StatusBrush;

		/// <summary>
		/// No initials for invoice tabs.
		/// </summary>
		string IRecordTab.TabInitials => null;

		/// <summary>
		/// Subscribers are attached straight to the view model's StateChanged, so the tab refreshes
		/// on its changes without the view relaying them.
		/// </summary>
		event Action IRecordTab.TabChanged
		{
			add { Vm.StateChanged += value; }
			remove { Vm.StateChanged -= value; }
		}

		bool IRecordTab.CanClose()
		{
			// Pending cell edits are committed first so CheckChanged sees them as changes; its
			// result decides whether the tab may close.
			CommitEdits();
			return Vm.CheckChanged();
		}

		private void CommitEdits()
		{
			// The true flag also leaves edit mode, so a half-typed cell is pushed to its item or
			// rejected by the CellEditEnding checks.
			gridLines.CommitEdit(DataGridEditingUnit.Row, true);
			gridPayments.CommitEdit(DataGridEditingUnit.Row, true);
		}

		private void InvoiceMenu_Click(object sender, RoutedEventArgs e)
		{
			var lMenu = new ContextMenu();
			// Each item's last argument is the condition under which it is enabled; delete is
			// added only when ShowDelete is set.
			lMenu.Items.Add(RecordMenu.Item("lblNewInvoice", "Nieuw document", "FilePlus",
				NewInvoice, Vm.CanUpdate));
			lMenu.Items.Add(new Separator());
			lMenu.Items.Add(RecordMenu.Item("btnRefresh", "Vernieuwen", "RefreshCw",
				() => Refresh_Click(this, null), Vm.HasInvoice));
			lMenu.Items.Add(RecordMenu.Item("ttlHistoryChanges", "Wijzigingen", "History",
				() => History_Click(this, null), Vm.HasInvoice));
			if (Vm.ShowDelete)
			{
				lMenu.Items.Add(new Separator());
				lMenu.Items.Add(RecordMenu.Item("btnDeleteInvoice", "Verwijder document", "Trash2",
					() => Delete_Click(this, null), Vm.CanDelete));
			}
			RecordMenu.Drop(hdr.MenuButton, lMenu);
		}

		private void NewInvoice()
		{
			// The dossier is taken after the commit, so it reflects the current edits.
			CommitEdits();
			InvoiceRelation lDossier = Vm.InvoiceDossier;
			// With a listener, the host opens the new document elsewhere and this invoice stays
			// untouched, so no unsaved-change check is needed.
			if (NewDocument != null)
			{
				NewDocument(lDossier);
				return;
			}
			// Replacing the content in place loses the current invoice, so CheckChanged must allow
			// it first.
			if (!Vm.CheckChanged())
			{
				return;
			}
			Vm.New(lDossier);
		}

		private void Save_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Vm.Save();
		}

		private void Refresh_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Vm.Refresh();
		}

		private void Delete_Click(object sender, RoutedEventArgs e)
		{
			Vm.Delete();
		}

		private void First_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Vm.GoFirst();
		}

		private void Previous_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Vm.GoPrevious();
		}

		private void Next_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Vm.GoNext();
		}

		private void Last_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Vm.GoLast();
		}

		/// <summary>
		/// An id of zero or less means the invoice has never been saved, so there is no history to
		/// show.
		/// </summary>
		private void History_Click(object sender, RoutedEventArgs e)
		{
			if (Vm.InvoiceId <= 0)
			{
				return;
			}
			try
			{
				HistoryWindow.Invoice(Window.GetWindow(this), _user, Vm.InvoiceId);
			}
			catch (Exception ex)
			{
				MessageDialog.Warn(Window.GetWindow(this), ex.Message);
			}
		}

		private async void Print_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			// The file name is read before the await, so it belongs to the same invoice as the
			// request even if the view changes meanwhile.
			string lName = Vm.PdfFileName;
			byte[] lPdf = await Vm.GetPdfAsync();
			// A null result means no PDF was produced; nothing is written or opened.
			if (lPdf == null)
			{
				return;
			}
			try
			{
				// The PDF goes to the temp folder under the invoice's name, replacing any earlier
				// file of that name, and opens in the system's PDF handler.
				string lPath = Path.Combine(Path.GetTempPath(), lName);
				File.WriteAllBytes(lPath, lPdf);
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lPath) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				MessageDialog.Warn(Owner, ex.Message);
			}
		}

		private async void Pdf_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			string lName = Vm.PdfFileName;
			byte[] lPdf = await Vm.GetPdfAsync();
			if (lPdf == null)
			{
				return;
			}
			var lSave = new Microsoft.Win32.SaveFileDialog
			{
				FileName = lName,
				DefaultExt = ".pdf",
				Filter = "PDF (*.pdf)|*.pdf"
			};
			// ShowDialog returns null or false when the user cancels; both stop here.
			if (!(lSave.ShowDialog(Owner) ?? false))
			{
				return;
			}
			try
			{
				File.WriteAllBytes(lSave.FileName, lPdf);
			}
			catch (Exception ex)
			{
				MessageDialog.Warn(Owner, ex.Message);
			}
		}

		// the id box is numeric only; nothing else may reach the binding
		private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Any input with at least one non-digit character is swallowed, so "12" passes and
			// "1a" does not.
			e.Handled = !e.Text.All(char.IsDigit);
		}

		// enter updates the binding, then looks the member up
		private void MemberId_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			// The typed id is pushed to the view model before the lookup, since otherwise the
			// binding may still hold the old value.
			txtMemberId.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
			Vm.MemberEntered();
			// Marks Return as handled so it goes no further.
			e.Handled = true;
		}

		// leaving the id box picks the member up as well
		private void MemberId_LostFocus(object sender, RoutedEventArgs e)
		{
			Vm.MemberEntered();
		}

		private void SearchMember_Click(object sender, RoutedEventArgs e)
		{
			int? lPicked = BarMemberPickWindow.Ask(Owner, _user);
			// Null or a non-positive id means nothing was picked.
			if (lPicked.HasValue && lPicked.Value > 0)
			{
				Vm.PickMember(lPicked.Value);
			}
		}

		// the member card; the invoice stays as it is
		private void OpenMember_Click(object sender, RoutedEventArgs e)
		{
			int lId = Vm.MemberIdValue;
			if (lId <= 0)
			{
				return;
			}
			// The member window delegate is used when a host has set it, otherwise the plain
			// member link opens.
			if (ShellLinks.OpenMemberWindow != null)
			{
				ShellLinks.OpenMemberWindow(lId, null);
			}
			else
			{
				ShellLinks.OpenMember(lId);
			}
		}

		private async void CheckVat_Click(object sender, RoutedEventArgs e)
		{
			await Vm.CheckVatAsync();
		}

		// leaving the city box refreshes the postal code suggestion
		private void City_LostFocus(object sender, RoutedEventArgs e)
		{
			Vm.CityValidated();
		}

		// the zip button opens the cities of this postal code; picking one
		// replaces the city text
		private void ZipMenu_Click(object sender, RoutedEventArgs e)
		{
			var lMenu = new ContextMenu { PlacementTarget = btnZip, Placement = PlacementMode.Bottom };
			// Each menu item captures its own city; an empty list still opens an empty menu.
			foreach (string lCity in Vm.ZipCities)
			{
				var lItem = new MenuItem { Header = lCity };
				lItem.Click += (s, a) => Vm.City = lCity;
				lMenu.Items.Add(lItem);
			}
			lMenu.IsOpen = true;
		}

		// a note goes to the end of the note, cursor behind it
		private void Note_Click(object sender, RoutedEventArgs e)
		{
			Vm.AppendNote();
			txtNote.Focus();
			// Caret at the end after the append, so typing continues behind the added text.
			txtNote.CaretIndex = txtNote.Text.Length;
		}

		// edit fields into the document first, then the request carries the saved state
		private async void Mail_Click(object sender, RoutedEventArgs e)
		{
			// Status kind id that, like ids 1 and 2, may still be replaced by the sent status
			// after mailing.
			const int lSentStatusKindId = 9;
			string lMail = Vm.Email.Trim();
			if (lMail.Length == 0 || !lMail.Contains("@") || !lMail.Contains(".") || lMail.Contains(";"))
			{
				MessageDialog.Warn(Owner, T.Get("msgInvalidEmail"));
				return;
			}
			CommitEdits();
			// The id is captured before any await; if the user moves to another invoice while the
			// PDF loads or the mail is composed, the method stops so no status is set on the wrong
			// record.
			int lInvoiceId = Vm.InvoiceId;
			byte[] lPdf = await Vm.GetPdfAsync();
			if (lPdf == null)
			{
				return;
			}
			if (Vm.InvoiceId != lInvoiceId)
			{
				return;
			}
			// Only a mail the composer reports as sent may change the status.
			bool lSent = await MessageComposer.ForInvoice(Owner, _user, lInvoiceId, lMail, lPdf);
			if (!lSent)
			{
				return;
			}
			if (Vm.InvoiceId != lInvoiceId)
			{
				return;
			}
			string lSetting;
			try
			{
				// The parameter is read for the current club, or 0 when there is none; any failure
				// counts as empty and then fails the parse below.
				lSetting = _user.GetParameterValue("invoice_sent_status_id", _user.CurrentClub?.Id ?? 0) ?? string.Empty;
			}
			catch
			{
				lSetting = string.Empty;
			}
			if (!int.TryParse(lSetting, out int lSentId))
			{
				return;
			}
			// A null status counts as 0. Only statuses 0, 1, 2 or the sent kind are replaced:
			// status 1 moves on, status 5 stays.
			int lStatusKindId = Vm.Status?.Id is int id ? id : 0;
			if (lStatusKindId > 2 && lStatusKindId != lSentStatusKindId)
			{
				return;
			}
			// The option whose id matches the parameter becomes the status; for a parameter of
			// "7", the option with id 7, and nothing changes when none matches.
			InvoiceOption lOption = Vm.Statuses.FirstOrDefault(s => s.Id is int lId && lId == lSentId);
			if (lOption != null)
			{
				Vm.Status = lOption;
			}
		}

		private async void Peppol_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			await Vm.SendPeppolAsync();
		}

		private void Tab_Checked(object sender, RoutedEventArgs e)
		{
			// Checked can fire during InitializeComponent before gridLines is assigned; nothing
			// needs setting yet then.
			if (gridLines == null)
			{
				return;
			}
			// Each part follows its own tab button, so the line buttons and quick add go with the
			// lines tab and the payment buttons with the payments tab.
			bool lLines = tabLines.IsChecked == true;
			bool lPayments = tabPayments.IsChecked == true;
			gridLines.Visibility = lLines ? Visibility.Visible : Visibility.Collapsed;
			gridPayments.Visibility = lPayments ? Visibility.Visible : Visibility.Collapsed;
			gridMails.Visibility = tabMails.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
			memoPanel.Visibility = tabMemo.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
			lineButtons.Visibility = lLines ? Visibility.Visible : Visibility.Collapsed;
			paymentButtons.Visibility = lPayments ? Visibility.Visible : Visibility.Collapsed;
			quickAdd.Visibility = lLines ? Visibility.Visible : Visibility.Collapsed;
		}

		// remembered per user in the ini file
		private string DetailsCollapsedKey => "invoice_details_collapsed_" + (_user?.CurrentEmployee?.Id ?? 0);

		private bool DetailsCollapsedSetting
		{
			get
			{
				try
				{
					ClientSettings lSettings = (Application.Current as App)?.ClientSettings;
					// Only the stored text "1" means collapsed; any other value, no settings or a
					// read failure gives expanded.
					return lSettings != null && lSettings.INIRead(lSettings.IniFilePath, "Gui", DetailsCollapsedKey) == "1";
				}
				catch
				{
					return false;
				}
			}
			set
			{
				// The value is stored as "1" or "0"; a failed write is only logged, and the panel
				// keeps the state already applied.
				try
				{
					(Application.Current as App)?.ClientSettings?.WriteGuiClientSetting(DetailsCollapsedKey, value ? "1" : "0");
				}
				catch (Exception ex)
				{
					DebugLog.Warn("factuur inklappen: " + ex.Message, "Invoices");
				}
			}
		}

		private void ApplyDetailsCollapsed(bool aCollapsed)
		{
			// Panels and summary always have opposite visibility, so exactly one of them shows.
			detailsPanels.Visibility = aCollapsed ? Visibility.Collapsed : Visibility.Visible;
			detailsSummary.Visibility = aCollapsed ? Visibility.Visible : Visibility.Collapsed;
			btnCollapse.ToolTip = aCollapsed
				? T.Or("lblExpandDetails", "Details uitklappen")
				: T.Or("lblCollapseDetails", "Details inklappen");
			icoCollapse.Kind = aCollapsed ? PackIconLucideKind.ChevronRight : PackIconLucideKind.ChevronDown;
		}

		private void CollapseDetails_Click(object sender, RoutedEventArgs e)
		{
			// Toggles: visible panels get collapsed, collapsed ones expanded, and the new state is
			// stored.
			bool lCollapse = detailsPanels.Visibility == Visibility.Visible;
			ApplyDetailsCollapsed(lCollapse);
			DetailsCollapsedSetting = lCollapse;
		}

		private void DetailsSummary_Click(object sender, MouseButtonEventArgs e)
		{
			// Clicking the summary always expands and stores that.
			ApplyDetailsCollapsed(false);
			DetailsCollapsedSetting = false;
		}

		private void SendMenu_Click(object sender, RoutedEventArgs e)
		{
			var lMenu = new ContextMenu { PlacementTarget = btnSend, Placement = PlacementMode.Bottom };
			lMenu.Items.Add(RecordMenu.Item("btnSendViaEmail", "Versturen via e-mail", "Mail",
				() => Mail_Click(this, null), Vm.CanUpdate));
			if (Vm.ShowPeppol)
			{
				lMenu.Items.Add(RecordMenu.Item("btnSendToPeppol", "Verstuur naar Peppol", "Send",
					() => Peppol_Click(this, null), Vm.CanSendPeppol));
			}
			lMenu.IsOpen = true;
		}

		private void ReverseCharge_Click(object sender, RoutedEventArgs e)
		{
			Vm.ApplyReverseCharge();
		}

		// the memo tab opens straight into the note, cursor at the end
		private void MemoOpen_Click(object sender, RoutedEventArgs e)
		{
			// Checking the tab fires Tab_Checked and shows the memo panel; focus waits in a queued
			// call at Input priority until the panel can take it.
			tabMemo.IsChecked = true;
			Dispatcher.BeginInvoke(new Action(() =>
			{
				txtNote.Focus();
				txtNote.CaretIndex = txtNote.Text.Length;
			}), System.Windows.Threading.DispatcherPriority.Input);
		}

		// enter adds the typed text as a line behind the last line
		private void QuickAdd_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return)
			{
				return;
			}
			// Return is marked handled even when nothing is added, so it never acts as a default
			// key.
			e.Handled = true;
			string lText = txtQuickAdd.Text.Trim();
			if (lText.Length == 0 || !Vm.CanEditLines)
			{
				return;
			}
			gridLines.CommitEdit(DataGridEditingUnit.Row, true);
			// The new line is placed relative to the last line, or null when there are no lines
			// yet.
			InvoiceLineVm lLine = Vm.AddLine(Vm.Lines.LastOrDefault());
			// A null line means the view model added none; the typed text is kept in the box.
			if (lLine == null)
			{
				return;
			}
			lLine.Description = lText;
			gridLines.ScrollIntoView(lLine);
			txtQuickAdd.Clear();
		}

		private InvoiceLineVm CurrentLine => gridLines.SelectedItem as InvoiceLineVm;

		private List<InvoiceLineVm> SelectedLines => gridLines.SelectedItems.OfType<InvoiceLineVm>().ToList();

		// the new line goes into edit mode at once
		private void EditLine(InvoiceLineVm aLine, int aColumn)
		{
			gridLines.SelectedItem = aLine;
			gridLines.ScrollIntoView(aLine);
			// The given column becomes the current cell, so editing opens there.
			gridLines.CurrentCell = new DataGridCellInfo(aLine, gridLines.Columns[aColumn]);
			gridLines.Focus();
			// BeginEdit runs at Background priority, after the grid has generated and scrolled to
			// the new row.
			Dispatcher.BeginInvoke(new Action(() => gridLines.BeginEdit()),
				System.Windows.Threading.DispatcherPriority.Background);
		}

		private void AddLine_Click(object sender, RoutedEventArgs e)
		{
			gridLines.CommitEdit(DataGridEditingUnit.Row, true);
			// The new line is placed relative to the current line and opens in the description
			// column.
			EditLine(Vm.AddLine(CurrentLine), gridLines.Columns.IndexOf(colDescription));
		}

		private void EmptyLine_Click(object sender, RoutedEventArgs e)
		{
			gridLines.CommitEdit(DataGridEditingUnit.Row, true);
			EditLine(Vm.AddEmptyLine(CurrentLine), gridLines.Columns.IndexOf(colDescription));
		}

		private void RemoveLines_Click(object sender, RoutedEventArgs e)
		{
			var lLines = SelectedLines;
			if (lLines.Count == 0)
			{
				MessageDialog.Warn(Owner, T.Get("msgNoRowsSelected"));
				return;
			}
			// Any open edit is discarded first, so it is not committed into a line being removed.
			gridLines.CancelEdit();
			Vm.RemoveLines(lLines);
		}

		// drag by the ⣿ grip only, so selecting the cells themselves keeps working
		private void Grip_MouseDown(object sender, MouseButtonEventArgs e)
		{
			// Dragging is refused when lines cannot be edited or the grip is not bound to a line.
			if (!(Vm.CanEditLines && (sender as FrameworkElement)?.DataContext is InvoiceLineVm lLine))
			{
				return;
			}
			gridLines.CommitEdit(DataGridEditingUnit.Row, true);
			_gripLine = lLine;
			_gripStart = e.GetPosition(gridLines);
			gridLines.SelectedItem = lLine;
			// Handled keeps the grid from starting its own selection drag on this press.
			e.Handled = true;
		}

		private void Grip_MouseMove(object sender, MouseEventArgs e)
		{
			if (_gripLine == null)
			{
				return;
			}
			// A button released before the drag threshold cancels the pending drag.
			if (e.LeftButton != MouseButtonState.Pressed)
			{
				_gripLine = null;
				return;
			}
			Vector lMove = e.GetPosition(gridLines) - _gripStart;
			// Only vertical travel counts against the system drag threshold, since lines move up
			// and down.
			if (Math.Abs(lMove.Y) < SystemParameters.MinimumVerticalDragDistance)
			{
				return;
			}
			InvoiceLineVm lLine = _gripLine;
			// Cleared before DoDragDrop, which runs until the drop ends, so moves during the drag
			// do not start a second one.
			_gripLine = null;
			DragDrop.DoDragDrop(sender as DependencyObject, new DataObject(typeof(InvoiceLineVm), lLine), DragDropEffects.Move);
			// the reorder rebuilds the grid, keep the moved line selected
			gridLines.SelectedItem = lLine;
		}

		// live reorder, the grid follows the cursor
		private void Lines_DragOver(object sender, DragEventArgs e)
		{
			// Data other than a dragged line is refused with no effect.
			e.Effects = DragDropEffects.None;
			InvoiceLineVm lDragged = e.Data.GetData(typeof(InvoiceLineVm)) as InvoiceLineVm;
			if (lDragged == null)
			{
				return;
			}
			e.Effects = DragDropEffects.Move;
			e.Handled = true;
			InvoiceLineVm lOver = FindParent<DataGridRow>(e.OriginalSource as DependencyObject)?.Item as InvoiceLineVm;
			if (lOver == null || lOver == lDragged)
			{
				return;
			}
			// The line is moved by the index gap each time the cursor enters another row: dragging
			// index 1 over index 4 moves it by 3, and back over index 2 by -2.
			int lFrom = Vm.Lines.IndexOf(lDragged);
			int lTo = Vm.Lines.IndexOf(lOver);
			if (lFrom >= 0 && lTo >= 0)
			{
				Vm.Move(new[] { lDragged }, lTo - lFrom);
			}
		}

		private void Lines_Drop(object sender, DragEventArgs e)
		{
			// The order is already final from the drag-over moves; the drop only marks the event
			// handled.
			e.Handled = true;
		}

		/// <summary>
		/// Walks up from an element to the nearest ancestor of the requested type, or null when
		/// there is none.
		/// </summary>
		private static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
		{
			while (aChild != null && !(aChild is TParent))
			{
				// Visual parents are used for visual elements and logical parents for others, such
				// as text content inside a cell.
				aChild = aChild is System.Windows.Media.Visual || aChild is System.Windows.Media.Media3D.Visual3D
					? System.Windows.Media.VisualTreeHelper.GetParent(aChild)
					: LogicalTreeHelper.GetParent(aChild);
			}
			return aChild as TParent;
		}

		private void Up_Click(object sender, RoutedEventArgs e)
		{
			MoveLines(-1);
		}

		private void Down_Click(object sender, RoutedEventArgs e)
		{
			MoveLines(1);
		}

		/// <summary>
		/// Moves all selected lines by the given step, -1 up and 1 down.
		/// </summary>
		private void MoveLines(int aDelta)
		{
			var lLines = SelectedLines;
			if (lLines.Count == 0)
			{
				return;
			}
			gridLines.CommitEdit(DataGridEditingUnit.Row, true);
			Vm.Move(lLines, aDelta);
			// The same line objects are selected again after the move, so repeated clicks keep
			// moving the same block.
			gridLines.SelectedItems.Clear();
			foreach (InvoiceLineVm lLine in lLines)
			{
				gridLines.SelectedItems.Add(lLine);
			}
		}

		// folder description -> article description, articles without folder directly in the menu
		private void Articles_Click(object sender, RoutedEventArgs e)
		{
			// Builds one menu entry per article; clicking it adds the article relative to the
			// current line and selects the new line.
			MenuItem Leaf(PosItem aItem)
			{
				var lLeaf = new MenuItem { Header = aItem.Description };
				lLeaf.Click += (s, a) =>
				{
					gridLines.CommitEdit(DataGridEditingUnit.Row, true);
					InvoiceLineVm lNew = Vm.AddArticle(aItem, CurrentLine);
					gridLines.SelectedItem = lNew;
					gridLines.ScrollIntoView(lNew);
				};
				return lLeaf;
			}

			var lMenu = new ContextMenu
			{
				PlacementTarget = btnArticles,
				Placement = PlacementMode.Bottom,
				MaxHeight = 600
			};
			var lFolderIcon = new Image { Source = AppIcons.Source("Invoices/folder.png"), Width = 16, Height = 16 };
			// Articles of a group with an empty folder name go straight into the menu in the order
			// given; folder groups become submenus.
			foreach ((string sFolder, List<PosItem> sItems) in Vm.ArticleGroups())
			{
				if (sFolder.Length == 0)
				{
					foreach (PosItem lItem in sItems)
					{
						lMenu.Items.Add(Leaf(lItem));
					}
					continue;
				}
				var lSub = new MenuItem
				{
					Header = sFolder,
					Icon = new Image { Source = lFolderIcon.Source, Width = 16, Height = 16 }
				};
				// Within a folder, articles sort by description, ignoring case under the current
				// culture.
				foreach (PosItem lItem in sItems.OrderBy(i => i.Description, StringComparer.CurrentCultureIgnoreCase))
				{
					lSub.Items.Add(Leaf(lItem));
				}
				lMenu.Items.Add(lSub);
			}
			// With no groups or articles, no menu opens.
			if (lMenu.Items.Count == 0)
			{
				return;
			}
			lMenu.IsOpen = true;
		}

		private void Counterbook_Click(object sender, RoutedEventArgs e)
		{
			gridLines.CommitEdit(DataGridEditingUnit.Row, true);
			// Works on every selected line; an empty selection is passed on as is.
			Vm.Counterbook(SelectedLines);
		}

		// shortcode and vat get a suggest list on entering
		private void Lines_PreparingCellForEdit(object sender, DataGridPreparingCellForEditEventArgs e)
		{
			// Only text box editors get suggest lists; other editors are left alone.
			if (!(e.EditingElement is TextBox lBox))
			{
				return;
			}
			if (e.Column == colVat)
			{
				InvoiceCellSuggest.Attach(lBox, Vm.VatOptions, false);
			}
			else if (e.Column == colShortcode)
			{
				// The shortcode list is fetched on the first shortcode edit only and then reused.
				InvoiceCellSuggest.Attach(lBox, _shortcodes ?? (_shortcodes = Vm.Shortcodes()), true);
			}
		}

		private static bool IsNumeric(TextBox aBox)
		{
			// Whatever DecimalInput.Normalize reports for the box decides whether the text counts
			// as a number.
			return DecimalInput.Normalize(aBox);
		}

		// delayed, so the popup of the suggest box is gone before the dialog appears
		private void WarnNotNumeric()
		{
			// A warning already queued makes later calls return at once.
			if (_notNumericShown)
			{
				return;
			}
			_notNumericShown = true;
			Dispatcher.BeginInvoke(new Action(() =>
			{
				try
				{
					MessageDialog.Warn(Owner, T.Get("msgNotNumeric"));
				}
				finally
				{
					// Cleared in finally, so a failing warning cannot block later ones.
					_notNumericShown = false;
				}
			}));
		}

		private void Lines_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			if (!(e.EditAction == DataGridEditAction.Commit && e.EditingElement is TextBox lBox))
			{
				return;
			}
			// Only the quantity, unit price, vat and price incl. columns are checked.
			if (e.Column != colQuantity && e.Column != colUnitPrice && e.Column != colVat && e.Column != colPriceIncl)
			{
				return;
			}
			// Blank text passes, so a numeric cell can be emptied.
			if ((lBox.Text ?? string.Empty).Trim().Length == 0 || IsNumeric(lBox))
			{
				return;
			}
			// Cancelling keeps the cell in edit mode with the rejected text, so it can be
			// corrected.
			e.Cancel = true;
			WarnNotNumeric();
		}

		private void Payments_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
		{
			// Only the payment amount column is checked, and unlike the line columns blank text
			// gets no exemption.
			if (!(e.EditAction == DataGridEditAction.Commit && e.Column == colPayAmount && e.EditingElement is TextBox lBox))
			{
				return;
			}
			if (IsNumeric(lBox))
			{
				return;
			}
			e.Cancel = true;
			WarnNotNumeric();
		}

		private void AddPayment_Click(object sender, RoutedEventArgs e)
		{
			gridPayments.CommitEdit(DataGridEditingUnit.Row, true);
			InvoicePaymentVm lPayment = Vm.AddPayment();
			gridPayments.SelectedItem = lPayment;
			gridPayments.ScrollIntoView(lPayment);
			// The new payment opens on the grid's second column.
			gridPayments.CurrentCell = new DataGridCellInfo(lPayment, gridPayments.Columns[1]);
			gridPayments.Focus();
		}

		private void RemovePayment_Click(object sender, RoutedEventArgs e)
		{
			// Needs one selected payment; without one a warning shows and nothing is removed.
			if (!(gridPayments.SelectedItem is InvoicePaymentVm lPayment))
			{
				MessageDialog.Warn(Owner, T.Get("msgSelectRow"));
				return;
			}
			gridPayments.CancelEdit();
			Vm.RemovePayment(lPayment);
		}

		// the mail attachment of exactly that row, not of any other id
		private void MailPdf_Click(object sender, RoutedEventArgs e)
		{
			if (!((sender as FrameworkElement)?.DataContext is InvoiceMailVm lMail))
			{
				return;
			}
			// The attachment is fetched by the clicked row's own mail id; null or empty means
			// there is none.
			byte[] lPdf = Vm.MailAttachment(lMail.Id);
			if (lPdf == null || lPdf.Length == 0)
			{
				MessageDialog.Warn(Owner, T.Get("msgNotFound", "PDF", "", ""));
				return;
			}
			try
			{
				// The temp file is named after the mail id, so each mail's PDF has its own file,
				// rewritten on each open.
				string lPath = Path.Combine(Path.GetTempPath(), $"mail_{lMail.Id}.pdf");
				File.WriteAllBytes(lPath, lPdf);
				System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lPath) { UseShellExecute = true });
			}
			catch (Exception ex)
			{
				MessageDialog.Warn(Owner, ex.Message);
			}
		}

		// the logged mail sent again
		private void Mails_MouseDoubleClick(object sender, MouseButtonEventArgs e)
		{
			DependencyObject lSource = e.OriginalSource as DependencyObject;
			// Climbs from the clicked element to its row; double clicks on the header or empty
			// space find none and are ignored.
			while (lSource != null && !(lSource is DataGridRow))
			{
				lSource = lSource is System.Windows.Media.Visual
					? System.Windows.Media.VisualTreeHelper.GetParent(lSource)
					: LogicalTreeHelper.GetParent(lSource);
			}
			InvoiceMailVm lMail = (lSource as DataGridRow)?.Item as InvoiceMailVm;
			if (lMail == null || lMail.Id <= 0)
			{
				return;
			}
			e.Handled = true;
			// The mail list reloads only when the resend reports success.
			if (MessageComposer.Resend(Owner, _user, lMail.Id))
			{
				Vm.ReloadMails();
			}
		}

		private void Reminders_DropDownOpened(object sender, EventArgs e)
		{
			// The dropdown is intercepted only when reminders are off for the dossier; otherwise
			// it opens normally.
			if (!Vm.DossierRemindersOff || !(sender is ComboBox lCombo))
			{
				return;
			}
			// The dropdown is closed from a queued call, not inside its own opening event.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				lCombo.IsDropDownOpen = false;
				if (!Vm.CanOpenDossierReminderSettings)
				{
					MessageDialog.Warn(Owner, T.Or("msgremindersoffdossierreadonly",
						"Rappels staan uit voor dit dossier, dus deze keuze heeft nu geen effect." + Environment.NewLine + Environment.NewLine +
						"Je hebt geen rechten om de dossierinstellingen aan te passen."));
					return;
				}
				if (!MessageDialog.Ask(Owner, T.Or("msgremindersoffdossieropen",
					"Rappels staan uit voor dit dossier, dus deze keuze heeft nu geen effect." + Environment.NewLine + Environment.NewLine +
					"Wil je de rappelinstellingen van het dossier openen?")))
				{
					return;
				}
				InvoiceRelation lDossier = Vm.InvoiceDossier;
				// Dossier and edit rights are checked again after the question, before the
				// settings window opens.
				if (lDossier == null || !Vm.CanOpenDossierReminderSettings)
				{
					return;
				}
				try
				{
					new InvoiceReminderConfigWindow(Owner, _user, lDossier).ShowDialog();
				}
				catch (Exception ex)
				{
					MessageDialog.Warn(Owner, ex.Message);
				}
				// Reminders reload after the settings window closes, also when opening it failed.
				Vm.ReloadReminders();
			}));
		}
	}
}
