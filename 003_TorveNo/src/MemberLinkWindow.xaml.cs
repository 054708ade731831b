/*
 * Shows the links of one member in a dialog with three tabs: links the member owns, links in which
 * it is the linked member, and members through whom it gets something via a company or family.
 * Load fills three observable collections of MemberLinkRow that the grids bind to. Only the first
 * set is kept in _links and edited. Its rows wrap their data row, so edits to Note and Reduction
 * land in the data set that Save pushes through _links.Update. Add and Remove change both _links
 * and _linkRows, and SetHeaders then refreshes the tab counts and the empty placeholders.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
	/// <summary>
	/// Een koppeling van het geselecteerde lid met een ander lid, zoals getoond in de koppelingen-grids.
	/// </summary>
	internal sealed class MemberLinkRow : ObservableObject
	{
		/// <summary>
		/// The data row that edits are written into. It is null for rows on the read-only tabs, so
		/// their setters only change the shown value.
		/// </summary>
		private readonly DLMember.STMEMBERLINKRow _row;
		private bool _reduction;
		private bool _canCheckIn;
		private string _note = string.Empty;
		private string _name = string.Empty;

		public MemberLinkRow(DLMember.STMEMBERLINKRow aEditableRow)
		{
			_row = aEditableRow;
		}

		/// <summary>
		/// The other member in the link: linked_member_id on the first tab and member_id on the
		/// linked-in tab. It drives the name lookup, the duplicate check in Add and Delete.
		/// </summary>
		public int MemberId { get; set; }

		public string Name
		{
			get { return _name; }
			set { Set(ref _name, value ?? string.Empty, "Name"); }
		}

		public DateTime? CreatedOn { get; set; }
		public string CreatedBy { get; set; } = string.Empty;

		/// Of het gelinkte lid aan de kassa mag inchecken.
		public bool CanCheckIn
		{
			get { return _canCheckIn; }
			set { Set(ref _canCheckIn, value, "CanCheckIn"); }
		}

		public string ByText => NoBy ? "-" : CreatedBy;
		public bool NoBy => string.IsNullOrWhiteSpace(CreatedBy);

		/// Opmerking bij de koppeling (max 50 tekens).
		public string Note
		{
			get { return _note; }
			set
			{
				// Example: a pasted 60-character note is cut to its first 50 characters before the
				// comparison, so only those 50 reach the row.
				var v = value ?? string.Empty;
				if (v.Length > 50)
					v = v.Substring(0, 50);

				// Ongewijzigde waarde: niets door te zetten.
				if (!Set(ref _note, v, "Note"))
					return;

				// A DataRow marked Deleted throws on writes to its fields, so a row removed in the
				// meantime is left alone.
				if (_row != null && _row.RowState != System.Data.DataRowState.Deleted)
					_row.note = v;
			}
		}

		public bool Reduction
		{
			get { return _reduction; }
			set
			{
				if (!Set(ref _reduction, value, "Reduction"))
					return;

				// Anders hangt de wijziging alleen in het rij-object van de binding
				// en neemt de opslag haar niet mee.
				if (_row != null && _row.RowState != System.Data.DataRowState.Deleted)
					_row.reduction = value;
			}
		}

		/// <summary>
		/// Fills the backing fields directly, bypassing Set, so there is no change notification and
		/// nothing is written back into the row. The type checks turn DBNull into empty, false or
		/// null instead of going through the typed accessors.
		/// </summary>
		public void LoadFrom(DLMember.STMEMBERLINKRow aRow)
		{
			_note = aRow["note"] as string ?? string.Empty;
			_reduction = aRow["reduction"] is bool b && b;
			CreatedBy = aRow["created_by"] as string ?? string.Empty;
			CreatedOn = aRow["created_on"] is DateTime dt ? dt : (DateTime?)null;
		}
	}

	/// <summary>
	/// Alle koppelingen van het geselecteerde lid: relaties, waar het gelinkt in zit,
	/// en langs welk bedrijf/gezin het lid iets krijgt.
	/// </summary>
	internal sealed partial class MemberLinkWindow : ConfigWindow
	{
		/// <summary>
		/// Tab indexes accepted by Open. SelectTab clamps values outside 0–2.
		/// </summary>
		public const int TabLinks = 0;
		public const int TabLinkedIn = 1;
		public const int TabVia = 2;

		private readonly ConnectedUser _user;
		private readonly Member _member;
		private MemberLinks _links;
		private readonly ObservableCollection<MemberLinkRow> _linkRows = new ObservableCollection<MemberLinkRow>();
		private readonly ObservableCollection<MemberLinkRow> _asChildRows = new ObservableCollection<MemberLinkRow>();
		private readonly ObservableCollection<MemberLinkRow> _viaRows = new ObservableCollection<MemberLinkRow>();

		public bool Saved { get; private set; }

		/// <summary>
		/// Returns true only when a Save succeeded while the dialog was open. It returns false when
		/// the user or member is null or the window could not be built.
		/// </summary>
		public static bool Open(Window aOwner, ConnectedUser aUser, Member aMember, int aTab = TabLinks)
		{
			if (aUser == null || aMember == null) return false;
			var owner = aOwner ?? MemberExtrasUi.ActiveOwner();
			// The wait cursor covers the constructor, which loads all the data. The finally block
			// clears it before ShowDialog, also on success.
			Mouse.OverrideCursor = Cursors.Wait;
			MemberLinkWindow lWindow;
			try { lWindow = new MemberLinkWindow(owner, aUser, aMember, aTab); }
			catch (System.Exception ex)
			{
				// Zonder dit melden blijft de dialoog in wachtstand en de knop reageert niet meer.
				Mouse.OverrideCursor = null;
				DebugLog.Warn("koppelingen: openen: " + ex, "Member");
				MessageDialog.Warn(owner, ex.Message);
				return false;
			}
			finally { Mouse.OverrideCursor = null; }
			lWindow.ShowDialog();
			return lWindow.Saved;
		}

		private MemberLinkWindow(Window aOwner, ConnectedUser aUser, Member aMember, int aTab)
		{
			InitializeComponent();
			// A hidden owner is not used; the window is then centred on the screen instead.
			if (aOwner != null && aOwner.IsVisible) Owner = aOwner;
			else WindowStartupLocation = WindowStartupLocation.CenterScreen;
			_user = aUser;
			_member = aMember;
			// InitUi binds the grids before Load fills their collections, and SelectTab runs last
			// so that ShowPage sets the button states.
			InitUi(aMember.FullName, aMember.MemberId);
			Load();
			SelectTab(aTab);
		}

		private void InitUi(string aFullName, int aMemberId)
		{
			Title = MemberHeader.WindowTitle(T.Or("lblMemberLinks", "Koppelingen"), aFullName);
			header.FullName = aFullName;
			header.MemberId = aMemberId;
			gridLinks.ItemsSource = _linkRows;
			gridLinkedIn.ItemsSource = _asChildRows;
			gridVia.ItemsSource = _viaRows;
			gridLinks.PreviewGotKeyboardFocus += (s, e) =>
			{
				// WPF-DataGrid: een cel krijgt het toetsenbord zonder dat de rij ervan geselecteerd
				// wordt. Toevoegen/verwijderen werken op de geselecteerde rij, dus die wordt hier
				// gelijkgetrokken — anders vroeg Verwijderen om “een rij te selecteren”.
				var row = MemberExtrasUi.FindParent<System.Windows.Controls.DataGridRow>(e.NewFocus as DependencyObject);
				if (row != null && gridLinks.SelectedItem != row.Item) gridLinks.SelectedItem = row.Item;
			};
			PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
			// Save and Add requests from the base window go through the same enabled check as the
			// buttons, so they do nothing on the read-only tabs.
			SaveRequested += () => { if (btnSave.IsEnabled) Save(); };
			AddRequested += () => { if (btnAdd.IsEnabled) Add(); };
		}

		private void SelectTab(int aTab)
		{
			// Example: aTab 5 gives Min(2,5)=2, the via tab; aTab -1 gives Max(0,-1)=0, the links
			// tab.
			switch (System.Math.Max(TabLinks, System.Math.Min(TabVia, aTab)))
			{
				case TabLinkedIn:
					tabLinkedIn.IsChecked = true;
					break;
				case TabVia:
					tabVia.IsChecked = true;
					break;
				default:
					tabLinks.IsChecked = true;
					break;
			}
			ShowPage();
		}

		private void Tab_Checked(object sender, RoutedEventArgs e)
		{
			// Checked can fire during InitializeComponent, before the pages exist; the guard skips
			// ShowPage until then.
			if (IsInitialized && pageLinks != null) ShowPage();
		}

		private void ShowPage()
		{
			pageLinks.Visibility = tabLinks.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
			pageLinkedIn.Visibility = tabLinkedIn.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
			pageVia.Visibility = tabVia.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
			// Alleen het relaties-tabblad is bewerkbaar.
			var editable = tabLinks.IsChecked == true;
			btnSave.IsEnabled = editable;
			btnAdd.IsEnabled = editable;
			btnRemove.IsEnabled = editable;
		}

		private void Load()
		{
			// The false argument loads the member's own links; the set at 271 passes true and
			// yields the rows in which the member is the linked one.
			_links = new MemberLinks(_user, _member.Id, false);
			_linkRows.Clear();
			foreach (DLMember.STMEMBERLINKRow row in _links.GetData.Rows)
			{
				if (row.RowState != System.Data.DataRowState.Deleted)
					_linkRows.Add(LinkRow(row, row.linked_member_id, aEditable: true));
			}

			// This set is never saved, and its rows get no data row, so nothing edited on this tab
			// is written back.
			var asChild = new MemberLinks(_user, _member.Id, true);
			_asChildRows.Clear();
			foreach (DLMember.STMEMBERLINKRow row in asChild.GetData.Rows)
			{
				if (row.RowState != System.Data.DataRowState.Deleted)
					_asChildRows.Add(LinkRow(row, row.member_id, aEditable: false));
			}

			_viaRows.Clear();
			foreach (Member via in _links.GetViaViewData())
			{
				_viaRows.Add(new MemberLinkRow(null)
				{
					MemberId = via.Id,
					Name = via.FullName,
					CreatedOn = via.CreatedOn,
					CreatedBy = via.CreatedBy
				});
			}
			SetHeaders();
		}

		private MemberLinkRow LinkRow(DLMember.STMEMBERLINKRow aRow, int aMemberId, bool aEditable)
		{
			// Read-only rows get no data row to write into, but LoadFrom still reads the source
			// row.
			var row = new MemberLinkRow(aEditable ? aRow : null) { MemberId = aMemberId };
			row.LoadFrom(aRow);
			FillName(row);
			return row;
		}

		/// <summary>
		/// Builds one Member per row. On failure the error is logged and the row keeps an empty
		/// name with CanCheckIn false.
		/// </summary>
		private void FillName(MemberLinkRow aRow)
		{
			try
			{
				var member = new Member(_user, aRow.MemberId);
				aRow.Name = member.FullName;
				// Niet-aanmelden gelinkt lid (bv. kind dat via het kaartje van een ouder mee
				// het complex in mag) mag niet met eigen inschrijving aan de kassa verschijnen.
				aRow.CanCheckIn = member.CheckIn(true) != CheckInResultType.NotCheckedIn;
			}
			catch (System.Exception ex)
			{
				DebugLog.Warn($"koppelingen: lid {aRow.MemberId}: {ex.Message}", "Member");
			}
		}

		private void SetHeaders()
		{
			// Example: three link rows give "Relaties (3)".
			txtTabLinks.Text = T.Or("lblLinks", "Relaties") + $" ({_linkRows.Count})";
			txtTabLinkedIn.Text = T.Or("lblLinkedIn", "Gelinkt in") + $" ({_asChildRows.Count})";
			txtTabVia.Text = T.Or("lblViaCompanyFamily", "Via bedrijf/gezin") + $" ({_viaRows.Count})";
			emptyLinks.Visibility = _linkRows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
			emptyLinkedIn.Visibility = _asChildRows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
			emptyVia.Visibility = _viaRows.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
		}

		private void Save_Click(object sender, RoutedEventArgs e) => Save();
		private void Add_Click(object sender, RoutedEventArgs e) => Add();
		private void Remove_Click(object sender, RoutedEventArgs e) => Remove();

		private void CommitEdits()
		{
			// Een nog openstaande cel eerst doorvoeren, anders gaat haar wijziging verloren.
			var active = Keyboard.FocusedElement as TextBox;
			active?.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
			gridLinks.CommitEdit(DataGridEditingUnit.Row, true);
		}

		private void Save()
		{
			CommitEdits();
			// On failure Saved keeps its value and the dialog stays open with the edits intact.
			try { _links.Update(); }
			catch (System.Exception ex)
			{
				DebugLog.Warn("koppelingen: opslaan: " + ex, "Member");
				MessageDialog.Warn(this, ex.Message);
				return;
			}
			// Saved stays true even if a later save in the same dialog fails.
			Saved = true;
			SetHeaders();
		}

		private void Add()
		{
			try
			{
				CommitEdits();
				int? memberId = BarMemberPickWindow.Ask(this, _user);
				if (memberId == null || memberId.Value <= 0) return;
				int lId = memberId.Value;

				// A member that is already listed is ignored without a message.
				if (_linkRows.Any(r => r.MemberId == lId)) return;

				// Eerder verwijderde koppeling terughalen i.p.v. een nieuwe rij (die zou bij
				// opslaan DUPLICATE_MEMBERLINK geven op de unieke combinatie).
				DLMember.STMEMBERLINKRow row;
				// The Original version is read because the current values of a deleted row are not
				// accessible.
				var deleted = _links.GetData.Rows.Cast<DLMember.STMEMBERLINKRow>()
					.FirstOrDefault(r => r.RowState == System.Data.DataRowState.Deleted
					                     && System.Convert.ToInt32(r["linked_member_id", System.Data.DataRowVersion.Original]) == lId);
				if (deleted != null)
				{
					// RejectChanges restores the row's original values and state, so its earlier
					// note and reduction come back as well.
					deleted.RejectChanges();
					row = deleted;
				}
				else
				{
					// The new row is looked up by the (member, linked member) key. If it is not
					// found, nothing is added to the grid.
					_links.AddNew(lId, string.Empty, _user.CurrentEmployee?.FullName ?? string.Empty);
					row = _links.GetData.FindBymember_idlinked_member_id(_member.Id, lId);
					if (row == null) return;
					// Set before LinkRow reads the row, so the grid shows a new link with
					// reduction already on.
					row.reduction = true;
				}

				var item = LinkRow(row, lId, aEditable: true);
				_linkRows.Add(item);
				gridLinks.SelectedItem = item;
				gridLinks.ScrollIntoView(item);
				SetHeaders();
			}
			catch (System.Exception ex)
			{
				DebugLog.Warn("koppelingen: toevoegen: " + ex, "Member");
				MessageDialog.Warn(this, ex.Message);
			}
		}

		private void Remove()
		{
			try
			{
				CommitEdits();
				// SelectedItem is kept in step with the focused cell by the handler in InitUi.
				if (!(gridLinks.SelectedItem is MemberLinkRow row))
				{
					MessageDialog.Info(this, T.Get("msgSelectRow"));
					return;
				}
				// The row leaves the grid only when Delete reports success. The counts are
				// refreshed either way.
				if (_links.Delete(row.MemberId))
					_linkRows.Remove(row);
				SetHeaders();
			}
			catch (System.Exception ex)
			{
				DebugLog.Warn("koppelingen: verwijderen: " + ex, "Member");
				MessageDialog.Warn(this, ex.Message);
			}
		}

		private void MemberId_Click(object sender, MouseButtonEventArgs e)
		{
			if (!((sender as FrameworkElement)?.DataContext is MemberLinkRow row) || row.MemberId <= 0) return;
			// De leden van dezelfde lijst gaan mee als context voor het lidvenster.
			System.Collections.Generic.IEnumerable<MemberLinkRow> src = _viaRows.Contains(row) ? _viaRows
				: (_asChildRows.Contains(row) ? (System.Collections.Generic.IEnumerable<MemberLinkRow>)_asChildRows : _linkRows);
			var context = src.Select(x => x.MemberId).Distinct().ToList();
			// The OpenMemberWindow delegate is used when it is set; otherwise the call goes to
			// ShellLinks.OpenMember.
			if (ShellLinks.OpenMemberWindow != null) ShellLinks.OpenMemberWindow(row.MemberId, context);
			else ShellLinks.OpenMember(row.MemberId, context);
		}
	}
}
