/*
 * Hosts a sales order as a tab: the code-behind wires a SalesOrderViewModel to dialogs, grid
 * selection and tab events, and forwards button, menu and keyboard actions to it. Most actions
 * first commit any pending grid row edit, so the view model sees typed values before it saves,
 * navigates, prints or checks for changes. The view model's Written and Deleted events are
 * relayed, and its OrderId and StatusBrush changes raise the tab-changed event that refreshes
 * caption and colour dot. The collapsed state of the details panel is stored per employee in the
 * client GUI settings and applied by Prepare, which also runs after an in-place new order or copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.Logon;
using Microsoft.Win32;

namespace TorveNo
{
	public partial class SalesOrderView : UserControl, IRecordTab
	{
		private readonly ConnectedUser _user;

		public event Action NewOrder;
		public event Action<int> CopyOrder;

		/// <summary>
		/// Explicit interface event backed by a private event, so only this class raises it, from
		/// Vm_PropertyChanged.
		/// </summary>
		event Action IRecordTab.TabChanged { add => _tabChanged += value; remove => _tabChanged -= value; }
		private event Action _tabChanged;

		object IRecordTab.RecordKey => Vm.OrderId;
		/// <summary>
		/// A saved order shows its number; an order with OrderId 0 or less shows the translated
		/// new-record label.
		/// </summary>
		string IRecordTab.TabCaption => Vm.OrderId > 0 ? Vm.OrderId.ToString() : T.Or("lblnew", "Nieuw");
		Brush IRecordTab.TabDot => Vm.StatusBrush;
		string IRecordTab.TabInitials => null;
		/// <summary>
		/// Commits a pending row edit first so CheckChanged judges the latest cell values; closing
		/// goes ahead only when CheckChanged returns true.
		/// </summary>
		bool IRecordTab.CanClose() { CommitEdits(); return Vm.CheckChanged(); }

		public SalesOrderView(ConnectedUser aUser)
		{
			InitializeComponent();
			_user = aUser;
			// The dialog callbacks read Owner when they run, not now, because during construction
			// the control may not yet be inside a window.
			Vm = new SalesOrderViewModel(aUser)
			{
				Ask = text => MessageDialog.Ask(Owner, text),
				Warn = text => MessageDialog.Warn(Owner, text),
				Info = text => MessageDialog.Info(Owner, text),
				PickRelation = () => SalesOrderInvoicing.PickRelation(Owner, _user)
			};
			// Adding, removing or reordering lines can move the selected line to or from the first
			// or last position, so the Up/Down buttons are re-evaluated.
			Vm.Lines.CollectionChanged += (s, e) => UpdateMoveButtons();
			Vm.Deleted += () => Deleted?.Invoke();
			Vm.Written += () => Written?.Invoke();
			Vm.ExpandDetails += () =>
			{
				ApplyDetailsCollapsed(false);
				txtMemberId.Focus();
			};
			Vm.PropertyChanged += Vm_PropertyChanged;
			DataContext = Vm;
			colDiscount.Header = T.Get("lblDiscount") + " %";
			SearchColumns.Attach(gridLines, ViewType.NoLayout, _user);
		}

		private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only these two properties feed TabCaption and TabDot, so other property changes
			// don't refresh the tab.
			if (e.PropertyName == "OrderId" || e.PropertyName == "StatusBrush")
				_tabChanged?.Invoke();
		}

		public event Action Deleted;
		public event Action Written;
		public SalesOrderViewModel Vm { get; }
		private Window Owner => Window.GetWindow(this);

		/// <summary>
		/// Reapplies the stored collapsed state and the move-button state; New and MakeCopy call it
		/// after replacing the order in place.
		/// </summary>
		public void Prepare()
		{
			ApplyDetailsCollapsed(DetailsCollapsedSetting);
			UpdateMoveButtons();
		}

		#region Bewerken

		/// <summary>
		/// Commits the row being edited in the lines grid, pushing cell values into the line view
		/// models, so the action that follows does not work on stale data.
		/// </summary>
		public void CommitEdits() => gridLines.CommitEdit(DataGridEditingUnit.Row, true);

		private void OrderMenu_Click(object sender, RoutedEventArgs e)
		{
			// Built fresh on every click so enabled states reflect the order at that moment; the
			// delete section appears only when ShowDelete is true.
			var menu = new ContextMenu();
			menu.Items.Add(RecordMenu.Item("lblNewSalesOrder", "Nieuwe order", "FilePlus", NewOrder_Click, Vm.CanOpen));
			menu.Items.Add(RecordMenu.Item("lblcopy", "Kopie", "Copy", CopyOrder_Click, Vm.CanOpen && Vm.HasOrder));
			menu.Items.Add(new Separator());
			menu.Items.Add(RecordMenu.Item("btnRefresh", "Vernieuwen", "RefreshCw", () => Refresh_Click(this, null), Vm.HasOrder));
			menu.Items.Add(RecordMenu.Item("ttlHistoryChanges", "Wijzigingen", "History", () => History_Click(this, null), Vm.HasOrder));
			if (Vm.ShowDelete)
			{
				menu.Items.Add(new Separator());
				menu.Items.Add(RecordMenu.Item("btnRemove", "Verwijderen", "Trash2", () => Delete_Click(this, null), Vm.CanDelete));
			}
			RecordMenu.Drop(hdr.MenuButton, menu);
		}

		private void NewOrder_Click()
		{
			CommitEdits();
			// When a host subscribes, it handles the new order and this view stays unchanged;
			// otherwise the order is replaced in place once CheckChanged allows it.
			if (NewOrder != null) { NewOrder(); return; }
			if (!Vm.CheckChanged()) return;
			Vm.New();
			Prepare();
		}

		private void CopyOrder_Click()
		{
			CommitEdits();
			if (CopyOrder != null) { CopyOrder(Vm.OrderId); return; }
			if (!Vm.CheckChanged()) return;
			Vm.MakeCopy();
			Prepare();
		}

		private void Save_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			// The finally block restores the cursor even when Save throws.
			Mouse.OverrideCursor = Cursors.Wait;
			try { Vm.Save(); }
			finally { Mouse.OverrideCursor = null; }
		}

		private void Refresh_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Vm.Refresh();
		}

		private void Delete_Click(object sender, RoutedEventArgs e) => Vm.Delete();
		#endregion

		#region Details

		// Per gebruiker bewaard
		private string DetailsCollapsedKey => "salesorder_details_collapsed_" + (_user?.CurrentEmployee?.Id.ToString() ?? "");

		/// <summary>
		/// Reads true only when the stored value is exactly "1"; missing settings, any other value
		/// or any exception mean expanded. Write failures are logged, not shown.
		/// </summary>
		private bool DetailsCollapsedSetting
		{
			get
			{
				try
				{
					var settings = (System.Windows.Application.Current as App)?.ClientSettings;
					return settings != null && settings.INIRead(settings.IniFilePath, "Gui", DetailsCollapsedKey) == "1";
				}
				catch { return false; }
			}
			set
			{
				try { (System.Windows.Application.Current as App)?.ClientSettings?.WriteGuiClientSetting(DetailsCollapsedKey, value ? "1" : "0"); }
				catch (Exception ex) { DebugLog.Warn("order inklappen: " + ex.Message, "Pos"); }
			}
		}

		private void ApplyDetailsCollapsed(bool aCollapsed)
		{
			detailsPanels.Visibility = aCollapsed ? Visibility.Collapsed : Visibility.Visible;
			detailsSummary.Visibility = aCollapsed ? Visibility.Visible : Visibility.Collapsed;
			btnCollapse.ToolTip = aCollapsed ? T.Or("lblExpandDetails", "Details uitklappen") : T.Or("lblCollapseDetails", "Details inklappen");
			icoCollapse.Kind = aCollapsed ? MahApps.Metro.IconPacks.PackIconLucideKind.ChevronsUpDown : MahApps.Metro.IconPacks.PackIconLucideKind.ChevronsDownUp;
		}

		private void CollapseDetails_Click(object sender, RoutedEventArgs e)
		{
			// Toggles the current state: a click while expanded collapses the panel and stores
			// "1", a click while collapsed stores "0".
			bool collapse = detailsPanels.Visibility == Visibility.Visible;
			ApplyDetailsCollapsed(collapse);
			DetailsCollapsedSetting = collapse;
		}

		private void DetailsSummary_Click(object sender, MouseButtonEventArgs e)
		{
			ApplyDetailsCollapsed(false);
			DetailsCollapsedSetting = false;
		}

		private void Tab_Checked(object sender, RoutedEventArgs e)
		{
			// Checked can fire while InitializeComponent is still loading the XAML, before
			// gridLines is assigned.
			if (gridLines == null) return;
			bool showLines = tabLines.IsChecked == true;
			// Leaving the lines tab commits a half-typed cell before the grid is hidden.
			if (!showLines) CommitEdits();
			gridLines.Visibility = showLines ? Visibility.Visible : Visibility.Collapsed;
			lineButtons.Visibility = showLines ? Visibility.Visible : Visibility.Collapsed;
			notePanel.Visibility = showLines ? Visibility.Collapsed : Visibility.Visible;
		}
		#endregion

		#region Tekst typen in het lid- en orderveld

		// Alleen cijfers
		private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
			=> e.Handled = !e.Text.All(char.IsDigit);

		// Binding stuurt pas naar de viewmodel bij weggaan van het veld; zo wordt ingetypt nummer meteen gebruikt
		private void MemberId_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key != Key.Return) return;
			txtMemberId.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
			Vm.MemberEntered();
			// Marks Return handled so the key goes no further once the member number has been
			// applied.
			e.Handled = true;
		}

		private void MemberId_LostFocus(object sender, RoutedEventArgs e) => Vm.MemberEntered();

		private void SearchMember_Click(object sender, RoutedEventArgs e)
		{
			// Only a positive picked id is applied; a null, 0 or negative result is ignored.
			int? memberId = BarMemberPickWindow.Ask(Owner, _user);
			if (memberId.HasValue && memberId.Value > 0) Vm.SetMemberId(memberId.Value);
		}

		private void OpenMember_Click(object sender, RoutedEventArgs e)
		{
			int memberId = Vm.MemberId;
			if (memberId <= 0) return;
			if (ShellLinks.OpenMemberWindow != null) ShellLinks.OpenMemberWindow(memberId, null);
			else ShellLinks.OpenMember(memberId, null);
		}
		#endregion

		#region Navigeren, afdrukken en e-mail

		/// <summary>
		/// Each move commits pending grid edits first so they belong to the order being left.
		/// </summary>
		private void First_Click(object sender, RoutedEventArgs e) { CommitEdits(); Vm.GoFirst(); }
		private void Previous_Click(object sender, RoutedEventArgs e) { CommitEdits(); Vm.GoPrevious(); }
		private void Next_Click(object sender, RoutedEventArgs e) { CommitEdits(); Vm.GoNext(); }
		private void Last_Click(object sender, RoutedEventArgs e) { CommitEdits(); Vm.GoLast(); }

		private void History_Click(object sender, RoutedEventArgs e)
		{
			if (Vm.OrderId <= 0) return;
			try { HistoryWindow.SalesOrder(Owner, _user, Vm.OrderId); }
			catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); }
		}

		private void CreateInvoice_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Mouse.OverrideCursor = Cursors.Wait;
			try { Vm.CreateInvoice(); }
			finally { Mouse.OverrideCursor = null; }
		}

		private void Print_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Mouse.OverrideCursor = Cursors.Wait;
			byte[] pdf;
			try { pdf = Vm.GetPdf(); }
			finally { Mouse.OverrideCursor = null; }
			// A null result stops here without a message.
			if (pdf == null) return;

			string path;
			try
			{
				// The file goes to the Downloads folder under the user profile, named after the
				// order, so order 1234 becomes 1234.pdf, overwriting any earlier file of that
				// name.
				path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads", $"{Vm.OrderId}.pdf");
				File.WriteAllBytes(path, pdf);
			}
			catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); return; }

			try
			{
				// Asks the shell to print the file with its print verb; if that throws, the file
				// is opened instead, and only a failure of that second attempt is shown to the
				// user.
				Process.Start(new ProcessStartInfo { FileName = path, Verb = "print", CreateNoWindow = true, WindowStyle = ProcessWindowStyle.Hidden, UseShellExecute = true })?.Dispose();
			}
			catch
			{
				try { Process.Start(new ProcessStartInfo(path) { UseShellExecute = true })?.Dispose(); }
				catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); }
			}
		}

		private void Pdf_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			Mouse.OverrideCursor = Cursors.Wait;
			byte[] pdf;
			try { pdf = Vm.GetPdf(); }
			finally { Mouse.OverrideCursor = null; }
			if (pdf == null) return;

			var dlg = new SaveFileDialog
			{
				FileName = $"{Vm.OrderId}.pdf",
				DefaultExt = ".pdf",
				Filter = "All Files (*.pdf)|*.pdf",
				FilterIndex = 1
			};
			if (dlg.ShowDialog(Owner) != true) return;

			try { File.WriteAllBytes(dlg.FileName, pdf); }
			catch (Exception ex) { MessageDialog.Warn(Owner, ex.Message); }
		}

		private void Mail_Click(object sender, RoutedEventArgs e)
		{
			// The address is checked before the PDF is built, so an invalid address never triggers
			// a PDF render.
			if (!Vm.EmailValid) { MessageDialog.Warn(Owner, T.Get("msgInvalidEmail")); return; }
			CommitEdits();
			Mouse.OverrideCursor = Cursors.Wait;
			byte[] pdf;
			try { pdf = Vm.GetPdf(); }
			finally { Mouse.OverrideCursor = null; }
			var attachments = new List<EmailAttachment>();
			// Without a PDF the user is warned, but the composer still opens, with no attachment.
			if (pdf != null) attachments.Add(new EmailAttachment { FileName = Vm.OrderId + ".pdf", Content = pdf, InvoiceId = Vm.OrderId });
			else MessageDialog.Warn(Owner, T.Get("msgNotFound", "PDF", "", ""));
			MessageComposer.ToMember(Owner, _user, Vm.MemberId, MessageKind.Email, Vm.Email.Trim(), attachments);
		}
		#endregion

		#region Status

		private void NextStatus_Click(object sender, RoutedEventArgs e)
		{
			// Each next-status button carries its SalesOrderNextStatus as DataContext; any other
			// sender is ignored.
			if (!(sender is FrameworkElement element) || !(element.DataContext is SalesOrderNextStatus step)) return;
			CommitEdits();
			Vm.SetStatusTo(step);
		}

		private void OpenInvoice_Click(object sender, RoutedEventArgs e)
		{
			// Does nothing when InvoicedId is 0 or less.
			int invoiceId = Vm.InvoicedId;
			if (invoiceId <= 0) return;
			if (ShellLinks.OpenInvoiceWindow != null) ShellLinks.OpenInvoiceWindow(invoiceId, null);
			else ShellLinks.OpenInvoice?.Invoke(invoiceId, null);
		}
		#endregion

		#region Regels

		private SalesOrderLineVm CurrentLine => gridLines.SelectedItem as SalesOrderLineVm;
		private List<SalesOrderLineVm> SelectedLines => gridLines.SelectedItems.OfType<SalesOrderLineVm>().ToList();

		/// <summary>
		/// Selects the line, scrolls it into view and makes the given column current before
		/// starting the edit.
		/// </summary>
		private void EditLine(SalesOrderLineVm aLine, int aColumn)
		{
			gridLines.SelectedItem = aLine;
			gridLines.ScrollIntoView(aLine);
			gridLines.CurrentCell = new DataGridCellInfo(aLine, gridLines.Columns[aColumn]);
			gridLines.Focus();
			// BeginEdit is queued at Background priority so it runs after the grid has generated
			// and laid out the scrolled-to row; called directly it could find no cell to edit.
			Dispatcher.BeginInvoke(new Action(() => gridLines.BeginEdit()), DispatcherPriority.Background);
		}

		private void AddLine_Click(object sender, RoutedEventArgs e)
		{
			CommitEdits();
			// The new line is placed relative to the current line, and editing starts in column 1.
			EditLine(Vm.AddLine(CurrentLine), 1);
		}

		private void RemoveLines_Click(object sender, RoutedEventArgs e)
		{
			var selected = SelectedLines;
			if (selected.Count == 0) return;
			// Cancels rather than commits an open edit, since the edited row may be among those
			// removed.
			gridLines.CancelEdit();
			Vm.RemoveLines(selected);
		}

		private void Up_Click(object sender, RoutedEventArgs e) => MoveLines(-1);
		private void Down_Click(object sender, RoutedEventArgs e) => MoveLines(1);

		private void MoveLines(int aDelta)
		{
			var selected = SelectedLines;
			if (selected.Count == 0) return;
			CommitEdits();
			Vm.Move(selected, aDelta);
			// Reselects the captured lines so the same lines stay selected after the move and can
			// be moved again.
			gridLines.SelectedItems.Clear();
			foreach (var line in selected) gridLines.SelectedItems.Add(line);
			UpdateMoveButtons();
		}

		private void Lines_SelectionChanged(object sender, SelectionChangedEventArgs e) => UpdateMoveButtons();

		private void UpdateMoveButtons()
		{
			// Uses the grid's SelectedItem only. Example: with 3 lines, index 0 enables only Down,
			// index 2 only Up, and no selection (-1) disables both.
			int index = CurrentLine == null ? -1 : Vm.Lines.IndexOf(CurrentLine);
			btnUp.IsEnabled = Vm.Lines.Count > 1 && index > 0;
			btnDown.IsEnabled = Vm.Lines.Count > 1 && index >= 0 && index < Vm.Lines.Count - 1;
		}
		#endregion

		#region Artikelen

		private void Articles_Click(object sender, RoutedEventArgs e)
		{
			// Per categorie onder een submenu
			var menu = new ContextMenu { PlacementTarget = btnArticles, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom, MaxHeight = 600 };
			ImageSource folderIcon = null;
			// A failed icon load is ignored; category submenus are then shown without an icon.
			try { folderIcon = AppIcons.Source("Invoices/folder.png"); } catch { }
			foreach ((string category, List<PosItem> items) in Vm.ArticleGroups())
			{
				// Articles with an empty category name go straight into the top-level menu instead
				// of a submenu.
				if (category.Length == 0)
				{
					foreach (PosItem item in items) menu.Items.Add(ArticleMenuItem(item));
					continue;
				}
				var group = new MenuItem { Header = category, Icon = folderIcon == null ? null : new Image { Source = folderIcon, Width = 16, Height = 16 } };
				foreach (PosItem item in items) group.Items.Add(ArticleMenuItem(item));
				menu.Items.Add(group);
			}
			// With no articles the menu is not opened at all.
			if (menu.Items.Count == 0) return;
			menu.IsOpen = true;

			MenuItem ArticleMenuItem(PosItem item)
			{
				var leaf = new MenuItem { Header = item.Description };
				// Each click commits pending edits, adds the article relative to the current line
				// and selects and scrolls to the new line.
				leaf.Click += (s, r) =>
				{
					CommitEdits();
					SalesOrderLineVm added = Vm.AddArticle(item, CurrentLine);
					gridLines.SelectedItem = added;
					gridLines.ScrollIntoView(added);
				};
				return leaf;
			}
		}
		#endregion
	}
}
