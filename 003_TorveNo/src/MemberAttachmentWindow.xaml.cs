/*
 * Shows one member's attachment table in a grid and lets the user edit, open, replace, add, remove
 * and export its rows. `Open` builds the dialog and runs it modally, and its result is the `Saved`
 * flag. All actions work on `_member.Attachments`, and the grid shows that table through `_view`.
 * Most actions first call `CommitEdits` so that text still being typed reaches the table. Only
 * `Save` sets `_saved`, and `Closing` reads it to decide whether pending changes get refreshed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Microsoft.Win32;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
	/// <summary>Beheer van de bijlagen van ÉÉN lid: tonen en bewerken, openen, vervangen, toevoegen,
	/// verwijderen en exporteren.
	///
	/// Opslaan gebeurt via <c>Attachments.Update()</c>. Sluiten zonder opslaan ververst de bijlagen
	/// wanneer er nog niet-opgeslagen wijzigingen zijn.</summary>
	internal sealed partial class MemberAttachmentWindow : ConfigWindow
	{
		/// <summary>
		/// Kept for `MemberAttachmentFiles.Open` and `AddWithDialog`, which receive it when a row
		/// is opened or files are added.
		/// </summary>
		private readonly ConnectedUser _user;
		private readonly Member _member;
		/// <summary>
		/// A view over `_member.Attachments.Data`; `Bind` recreates it and `Closed` disposes it.
		/// </summary>
		private DataView _view;
		/// <summary>
		/// Becomes true only after `Attachments.Update()` succeeds, so closing by any other route
		/// leaves it false.
		/// </summary>
		private bool _saved;

		/// <summary>True — alle wijzigingen zijn weggeschreven.</summary>
		public bool Saved { get { return _saved; } }

		/// <summary>Opent het venster en geeft of er bijlagen zijn bewaard (voor wie het aanriep).</summary>
		public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember)
		{
			// With no member no window is shown, and the caller gets false.
			if (aMember == null) return false;
			try
			{
				var lWindow = new MemberAttachmentWindow(aOwner, aUser, aMember);
				lWindow.ShowDialog();
				return lWindow.Saved;
			}
			catch (Exception ex)
			{
				DebugLog.Warn("bijlagen: openen: " + ex, "Member");
				MessageDialog.Warn(aOwner, ex.Message);
				return false;
			}
		}

		private MemberAttachmentWindow(Window aOwner, ConnectedUser aUser, Member aMember)
		{
			_user = aUser;
			_member = aMember;
			InitializeComponent();

			Owner = aOwner;
			// Without an owner the dialog cannot centre on one, so it centres on the screen
			// instead.
			if (aOwner == null) WindowStartupLocation = WindowStartupLocation.CenterScreen;
			Title = MemberHeader.WindowTitle(T.Or("lblattachments", "Bijlagen"), aMember.FullName);
			hdr.FullName = aMember.FullName;
			hdr.MemberId = aMember.MemberId;
			try
			{
				// If the subtitle cannot be built, it is only hidden; the window still opens.
				var lSubtitle = aMember.Attachments.ScreenSubtitle();
				txtSubtitle.Text = lSubtitle ?? string.Empty;
				txtSubtitle.Visibility = string.IsNullOrWhiteSpace(lSubtitle) ? Visibility.Collapsed : Visibility.Visible;
			}
			catch { txtSubtitle.Visibility = Visibility.Collapsed; }

			Bind();

			Closing += (s, e) =>
			{
				// After a successful save nothing is pending, so the refresh is skipped.
				if (_saved) return;
				try
				{
					// Edits are committed first so that text still in a box counts as a change in
					// `GetChanges()`. Errors are logged only, so closing never stops.
					CommitEdits();
					if (_member.Attachments.Data?.GetChanges() != null) _member.Attachments.Refresh();
				}
				catch (Exception ex) { DebugLog.Warn("bijlagen: verversen: " + ex.Message, "Member"); }
			};
			Closed += (s, e) =>
			{
				// The grid is detached before the view is disposed, so it no longer binds to a
				// disposed view.
				grid.ItemsSource = null;
				_view?.Dispose();
				_view = null;
			};

			PreviewKeyDown += (s, e) =>
			{
				// Escape closes the window only when no grid text box has focus, so Escape while
				// typing stays with the editor.
				if (e.Key == Key.Escape && !IsEditing()) { e.Handled = true; Close(); }
			};
			SaveRequested += Save;
			AddRequested += Add;
		}

		// ── gegevens: op de tabel van het lid ────────────────────────────────

		private void Bind()
		{
			// The previous view is disposed before a new one is built over the current table
			// object.
			_view?.Dispose();
			_view = new DataView(_member.Attachments.Data);
			ShowRows(_view);
		}

		private void ShowRows(DataView aView)
		{
			grid.ItemsSource = aView;
			if (aView.Count > 0) grid.SelectedIndex = 0;
			SetButtons();
		}

		private static int IdOf(DataRowView aRow)
		{
			// Null, deleted or detached rows give 0, and so does an id that does not parse; a
			// DBNull becomes an empty string and fails `TryParse`. Example: "12" gives 12.
			if (aRow?.Row == null || aRow.Row.RowState == DataRowState.Deleted || aRow.Row.RowState == DataRowState.Detached) return 0;
			int lId;
			return int.TryParse(Convert.ToString(aRow["attachment_sequence_id"], CultureInfo.InvariantCulture), out lId) ? lId : 0;
		}

		private List<DataRowView> SelectedRows()
		{
			// Rows without a positive id are left out, so `Remove` and `Export` never act on them.
			return grid.SelectedItems.OfType<DataRowView>().Where(r => IdOf(r) > 0).ToList();
		}

		private void SetButtons()
		{
			var lN = grid.SelectedItems.Count;
			btnRemove.IsEnabled = lN > 0;
			btnExport.IsEnabled = lN > 0;
			// Example: three selected rows show "Verwijderen (3)", while a single row shows no
			// count.
			txtRemove.Text = T.Or("BtnRemove", "Verwijderen") + (lN > 1 ? " (" + lN + ")" : string.Empty);
			txtEmpty.Visibility = grid.Items.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
		}

		// ── grid: selectie (Ctrl), leeg-overlay ──────────────────────────────

		private void Grid_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			SetButtons();
		}

		private void Grid_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
		{
			// Clicking into a text box inside a row selects that row. With Ctrl held the row is
			// added to the selection, and an already selected row is left alone so a
			// multi-selection survives.
			if (!(e.NewFocus is System.Windows.Controls.TextBox tb && tb.DataContext is DataRowView lRow)) return;
			if (grid.SelectedItems.Contains(lRow)) return;
			if ((Keyboard.Modifiers & ModifierKeys.Control) != 0) grid.SelectedItems.Add(lRow);
			else grid.SelectedItem = lRow;
		}

		private bool IsEditing()
		{
			return Keyboard.FocusedElement is System.Windows.Controls.TextBox && grid.IsKeyboardFocusWithin;
		}

		/// <summary>Het bewerken van een cel/rij tot bron laten doorstromen (bestandsnaam, pagina, toegang, notitie).</summary>
		private void CommitEdits()
		{
			(Keyboard.FocusedElement as System.Windows.Controls.TextBox)?.GetBindingExpression(System.Windows.Controls.TextBox.TextProperty)?.UpdateSource();
			// The focused box is pushed to its source first, then the cell edit and then the row
			// edit are committed, so `DataRowView` edits reach the `DataTable`.
			grid.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Cell, true);
			grid.CommitEdit(System.Windows.Controls.DataGridEditingUnit.Row, true);
		}

		// ── knop-handlers ────────────────────────────────────────────────────

		private static DataRowView RowOf(object aSender)
		{
			// Row buttons sit inside the row template, so their `DataContext` is the row itself.
			return (aSender as FrameworkElement)?.DataContext as DataRowView;
		}

		private void Save_Click(object aSender, RoutedEventArgs e) { Save(); }
		private void Cancel_Click(object aSender, RoutedEventArgs e) { Close(); }
		private void Add_Click(object aSender, RoutedEventArgs e) { Add(); }
		private void Remove_Click(object aSender, RoutedEventArgs e) { Remove(); }
		private void Export_Click(object aSender, RoutedEventArgs e) { Export(); }
		private void OpenRow_Click(object aSender, RoutedEventArgs e) { OpenRow(RowOf(aSender)); }
		private void ReplaceRow_Click(object aSender, RoutedEventArgs e) { Replace(RowOf(aSender)); }

		/// <summary>Vervangt de gekozen bijlage door een nieuw bestand (OpenFileDialog).</summary>
		private void Replace(DataRowView aRow)
		{
			var lId = IdOf(aRow);
			if (lId <= 0) return;
			grid.SelectedItem = aRow;

			var lDlg = new OpenFileDialog { Filter = "All Files|*.*", FilterIndex = 1 };
			if (!lDlg.ShowDialog(this).GetValueOrDefault()) return;

			// `grid.Items.Refresh()` redraws the cells after the row's data is rewritten.
			MemberAttachmentFiles.WriteBack(this, _member, lId, lDlg.FileName);
			grid.Items.Refresh();
		}

		/// <summary>Opent de gekozen bijlage via het standaardprogramma.</summary>
		private void OpenRow(DataRowView aRow)
		{
			var lId = IdOf(aRow);
			if (lId <= 0) return;
			grid.SelectedItem = aRow;

			MemberAttachment lAtt = null;
			// A failed lookup is treated like a missing attachment, and nothing is opened.
			try { lAtt = _member.Attachments.FindAttachmentById(lId); } catch { }
			if (lAtt == null) return;
			MemberAttachmentFiles.Open(this, _user, _member, lAtt);
		}

		/// <summary>Kiest via het besturingssysteem bestand(en) en koppelt ze aan het lid — de laatste
		/// rij wordt daarna geselecteerd.</summary>
		private void Add()
		{
			CommitEdits();
			if (MemberAttachmentFiles.AddWithDialog(this, _user, _member, false))
			{
				// If adding replaced the table object, the view still points at the old one, so it
				// is rebound. The last row of the view is then taken as the newest.
				if (!ReferenceEquals(_view?.Table, _member.Attachments.Data)) Bind();
				var lNewRow = _view?.Cast<DataRowView>().LastOrDefault();
				if (lNewRow != null) { grid.SelectedItem = lNewRow; grid.ScrollIntoView(lNewRow); }
			}
			SetButtons();
		}

		/// <summary>Verwijdert de geselecteerde bijlage(n) na bevestiging.</summary>
		private void Remove()
		{
			CommitEdits();
			var lRows = SelectedRows();
			if (lRows.Count == 0) { MessageDialog.Info(this, T.Get("msgSelectRow")); return; }
			if (!MessageDialog.Ask(this, T.Get("msgAskDelRecords"))) return;

			try
			{
				// Ids are collected before any removal, because once a row is deleted `IdOf`
				// returns 0 for it.
				foreach (var lId in lRows.Select(IdOf).ToList()) _member.Attachments.RemoveAttachment(lId);
				// After removal the last remaining row, if any, is selected.
				var lNext = _view?.Cast<DataRowView>().LastOrDefault();
				if (lNext != null) { grid.SelectedItem = lNext; grid.ScrollIntoView(lNext); }
			}
			catch (Exception ex)
			{
				DebugLog.Warn("bijlagen: verwijderen: " + ex, "Member");
				MessageDialog.Warn(this, ex.Message);
			}
			SetButtons();
		}

		/// <summary>Schrijft de geselecteerde bijlage(n) weg naar een gekozen locatie.</summary>
		private void Export()
		{
			CommitEdits();
			var lRows = SelectedRows();
			if (lRows.Count == 0) { MessageDialog.Info(this, T.Get("msgSelectRow")); return; }

			try
			{
				foreach (var lRow in lRows)
				{
					var lId = IdOf(lRow);
					var lName = Convert.ToString(lRow["filename"], CultureInfo.InvariantCulture);
					var lDlg = new SaveFileDialog { FileName = lName, Filter = "All Files (*.*)|*.*", FilterIndex = 1 };
					// Each selected row gets its own save dialog; cancelling one skips only that
					// file.
					if (!lDlg.ShowDialog(this).GetValueOrDefault()) continue;

					// Nothing is written when the attachment is missing or holds no bytes.
					var lData = _member.Attachments.FindAttachmentById(lId)?.Attachment;
					if (lData != null) File.WriteAllBytes(lDlg.FileName, lData);
				}
			}
			catch (Exception ex)
			{
				DebugLog.Warn("bijlagen: exporteren: " + ex, "Member");
				MessageDialog.Warn(this, ex.Message);
			}
		}

		/// <summary>Schrijft de (bewerkte) bijlagegegevens weg — kolommen van de dataset.</summary>
		private void Save()
		{
			CommitEdits();
			// If the update fails, the window stays open and `_saved` stays false, so the user can
			// retry.
			try { _member.Attachments.Update(); }
			catch (Exception ex)
			{
				DebugLog.Warn("bijlagen: opslaan: " + ex, "Member");
				MessageDialog.Warn(this, ex.Message);
				return;
			}
			_saved = true;
			Close();
		}

		public static readonly System.Windows.Data.IValueConverter FileIcon =
			new DocFuncConverter(v =>
			{
				// Matching is case-insensitive through upper-casing. Example: "scan.Jpeg" becomes
				// "SCAN.JPEG", which gives Image, while null gives the generic File icon.
				var lName = (v as string ?? string.Empty).ToUpperInvariant();
				if (lName.EndsWith(".PDF")) return PackIconLucideKind.FileText;
				if (lName.EndsWith(".PNG") || lName.EndsWith(".GIF") || lName.EndsWith(".JPG") || lName.EndsWith(".JPEG") || lName.EndsWith(".BMP") || lName.EndsWith(".TIF")) return PackIconLucideKind.Image;
				return PackIconLucideKind.File;
			});
	}
}
