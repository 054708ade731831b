#nullable disable

using System;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;

namespace TorveNo
{
	/// <summary>
	/// Beheert de eenvoudige sales-lijsten (bronnen, redenen, ...). Alle soorten hebben dezelfde kolommen en worden
	/// via ConfigItemMaintenance (businesslayer) onderhouden; het soort bepaalt de titel en of er sub-items zijn.
	/// Het scherm volgt de vaste configuratie-opbouw.
	/// </summary>
	internal sealed class SalesConfigItemWindow : ConfigWindow
	{
		private readonly ConnectedUser _user;
		private readonly ConfigItemType _kind;
		private readonly ConfigItemMaintenance _items;
		private readonly DataGrid _grid = SalesConfigGrid.NewGrid();
		private readonly Button _save = new() { IsEnabled = false };
		private DataView _view;
		private DataGridColumn _description;
		private string _subCaption;

		public bool Saved { get; private set; }

		public SalesConfigItemWindow(Window aOwner, ConnectedUser aUser, ConfigItemType aKind)
		{
			_user = aUser;
			_kind = aKind;
			Width = 820;
			Height = 520;
			MinWidth = 620;
			MinHeight = 380;
			Owner = aOwner;
			WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
			try { Icon = AppIcons.Source("Settings/preferences.ico"); } catch { /* icoon niet gevonden */ }

			// de scherminfo voor de venstertitel (met terugval op de titel van het soort)
			IScreenInfo lInfo = null;
			try { lInfo = new ConfigItems(aUser) { ScreenType = aKind }; }
			catch (Exception lEx) { DebugLog.Warn("salesinstellingen: scherm: " + lEx.Message, "Sales"); }
			Title = SalesConfigGrid.TitleOf(lInfo, KindTitle(aKind));
			// titel van de sub-items-kolom volgt het soort scherm (Bron → Sub-Bronnen; anders Sub-Redenen)
			_subCaption = aKind == ConfigItemType.Source ? T.Or("lblSalesSubSources", "Sub-Bronnen") : T.Or("lblSalesSubReasons", "Sub-Redenen");

			// If the maintenance object cannot be built, the window closes itself once loaded; the
			// early return leaves the grid, command bar and keys unset, so nothing else may run
			// against a null _items.
			try { _items = new ConfigItemMaintenance(aUser, aKind); }
			catch (Exception lEx) { DebugLog.Warn("salesinstellingen: laden: " + lEx, "Sales"); MessageDialog.Warn(aOwner, lEx.Message); Loaded += (_, _) => Close(); return; }

			CommandBar = BuildCommandBar();
			ContentScrolls = false;
			Content = Build(lInfo);
			// The view is taken from the same table that SetButtons checks for changes, so edits
			// in the grid show up as dirty state without copying.
			_view = _items.GetData().DefaultView;
			_grid.ItemsSource = _view;
			SetButtons();

			// Escape sluit het scherm
			PreviewKeyDown += (_, e) => { if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; Close(); } };
			// Ctrl+S slaat op, Ctrl+N voegt een rij toe (D45567)
			SaveRequested += () => { if (_save.IsEnabled) Save(); };
			// Opslaan ook bij gebruik van X, Escape of Sluiten (D45567)
			SaveBeforeClose = Save;
			AddRequested += Add;
		}

		private static string KindTitle(ConfigItemType aKind)
		{
			return aKind switch
			{
				ConfigItemType.Source => T.Or("lblSalesSources", "Bronnen"),
				ConfigItemType.ReasonNotSignIn => T.Or("lblSalesReasonNotSignIn", "Reden om niet in te schrijven"),
				ConfigItemType.ReasonNotProlong => T.Or("lblSalesReasonNotProlong", "Reden om niet te verlengen"),
				ConfigItemType.MethodOfExit => T.Or("lblSalesExitMethod", "Wijze van opzegging"),
				ConfigItemType.ReasonForExit => T.Or("lblSalesReasonSignOut", "Reden om op te zeggen"),
				ConfigItemType.CallScriptSales => T.Or("lblSalesCallScript", "Belscript verkoopsgesprek"),
				ConfigItemType.CallScriptSignOut => T.Or("lblSalesExits", "Exitgesprek"),
				_ => T.Or("lblStatuses", "Instellingen")
			};
		}

		// Command bar: Opslaan en sluiten, dan Toevoegen en Verwijderen (D46231).
		private UIElement BuildCommandBar()
		{
			var lBar = new StackPanel { Orientation = Orientation.Horizontal };
			// Opslaan en sluiten: primaire knop die het scherm sluit na opslaan (D46231)
			_save.SetResourceReference(FrameworkElement.StyleProperty, "ConfigPrimary");
			_save.Content = BarContent(T.Or("btnSaveAndClose", "Opslaan en sluiten"), MahApps.Metro.IconPacks.PackIconLucideKind.Save);
			_save.ToolTip = "Ctrl+S";
			_save.Click += (_, _) => Save();
			lBar.Children.Add(_save);
			// scheidingslijn tussen Opslaan en Toevoegen
			var lSep = new System.Windows.Shapes.Rectangle();
			lSep.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSep");
			lBar.Children.Add(lSep);
			var lAdd = new Button { Content = BarContent(T.Or("btnAdd", "Toevoegen"), MahApps.Metro.IconPacks.PackIconLucideKind.Plus, new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(0x2E, 0x7D, 0x32))), ToolTip = "Ctrl+N" };
			lAdd.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
			lAdd.Click += (_, _) => Add();
			lBar.Children.Add(lAdd);
			var lRemove = new Button { Content = BarContent(T.Or("btndelete", "Verwijderen"), MahApps.Metro.IconPacks.PackIconLucideKind.Trash2) };
			lRemove.SetResourceReference(FrameworkElement.StyleProperty, "ConfigDanger");
			lRemove.Click += (_, _) => Remove();
			lBar.Children.Add(lRemove);
			return lBar;
		}

		// inhoud van een icoon+tekst-knop
		private static StackPanel BarContent(string aText, MahApps.Metro.IconPacks.PackIconLucideKind aIcon, System.Windows.Media.Brush aIconBrush = null)
		{
			var lPanel = new StackPanel { Orientation = Orientation.Horizontal };
			var lIcon = new MahApps.Metro.IconPacks.PackIconLucide { Kind = aIcon, Width = 14, Height = 14, Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center };
			if (aIconBrush != null) lIcon.Foreground = aIconBrush;
			lPanel.Children.Add(lIcon);
			lPanel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
			return lPanel;
		}

		// Ondertitel plus het raster met de kolommen (D45311). Opslaan staat in de command bar (D46231).
		private UIElement Build(IScreenInfo aInfo)
		{
			var lRoot = new DockPanel();
			lRoot.Children.Add(SalesConfigGrid.Subtitle(aInfo));

			// het raster gebruikt de vaste kaartvorm (ExeCardGrid)
			_grid.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGrid");
			_grid.RowHeight = 32;
			_grid.Columns.Add(SalesConfigGrid.CheckColumn(T.Or("chkActive", "Actief"), "active", 60));
			_description = SalesConfigGrid.FillColumn(T.Or("lbldescription", "Omschrijving"), "description", 200, 150);
			_grid.Columns.Add(_description);
			if (_items.HasSubItemsList)
			{
				// de pil opent de sub-items van de rij in een dialoog
				_grid.Columns.Add(SalesConfigGrid.PillColumn(_subCaption, new System.Windows.Data.Binding("config_id") { Converter = new SalesConfigGrid.Fn(HasSubItems) }, OpenSubItems));
			}
			// laatste twee kolommen zonder fill (D45065)
			_grid.Columns.Add(SalesConfigGrid.TextColumn(T.Or("lblCreation", "Aanmaak"), "created_by", 150));
			_grid.Columns.Add(SalesConfigGrid.TextColumn(T.Or("lblCreatedOn", "Aanmaakdatum"), "created_on", 130, aFormat: "dd-MM-yyyy HH:mm"));
			// niet-actieve rijen grijs (als in de andere configuratieschermen)
			var lRowStyle = new Style(typeof(DataGridRow), _grid.TryFindResource("ExeCardGridRow") as Style);
			var lOff = new DataTrigger { Binding = new System.Windows.Data.Binding("active"), Value = false };
			lOff.Setters.Add(new Setter(Control.ForegroundProperty, System.Windows.Media.Brushes.DarkGray));
			lRowStyle.Triggers.Add(lOff);
			_grid.RowStyle = lRowStyle;
			// knopstatus wordt na het bewerken nagekeken (uitgesteld; D45348)
			_grid.CellEditEnding += (_, _) => SetButtonsLater();
			_grid.PreviewTextInput += (_, _) => SetButtonsLater();
			// één klik schakelt een vinkje om
			SalesConfigGrid.OneClickChecks(_grid, SetButtons);

			var lCard = new Border { Child = _grid };
			lCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
			lRoot.Children.Add(lCard);
			return lRoot;
		}

		// converter voor de pil: waar zodra de rij sub-items heeft
		private object HasSubItems(object aConfigId)
		{
			// Only a positive int id is looked up; a new row with no id yet, or a DBNull id, shows
			// the pill as empty instead of throwing.
			try { return aConfigId is int lId && lId > 0 && _user.SaleSubConfigItems.HasSubItems(lId); }
			catch (Exception lEx) { DebugLog.Warn("salesinstellingen: subitems: " + lEx.Message, "Sales"); return false; }
		}

		private void SetButtons()
		{
			bool lDirty;
			// A failing change check counts as clean, so the save button stays disabled rather
			// than offering a save that may not be needed.
			try { lDirty = ConfigChanges.HasRealChanges(_items.GetData()); }
			catch { lDirty = false; }
			// Opslaan en sluiten alleen actief wanneer er echt iets gewijzigd is (D46171/D46231)
			_save.IsEnabled = lDirty;
			// RecordState follows the button, so the base window's close handling sees the same
			// dirty flag as the user.
			RecordState = _save.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
		}

		private void SetButtonsLater()
		{
			// Background priority runs the check after the grid has pushed the edited value into
			// the row; checking inside CellEditEnding would still see the old value.
			Dispatcher.BeginInvoke(new Action(SetButtons), System.Windows.Threading.DispatcherPriority.Background);
		}

		// Eerst lopende bewerkingen in het raster vastleggen, anders gaat een nog bewerkte cel verloren (D46190).
		private void Save()
		{
			// Without this commit, a cell still in edit mode is not yet in the DataTable and
			// Update would skip it.
			SalesConfigGrid.CommitEdits(_grid);
			try { _items.Update(); }
			catch (Exception lEx) { DebugLog.Warn("salesinstellingen: opslaan: " + lEx, "Sales"); MessageDialog.Warn(this, lEx.Message); return; }
			// Saved is set only when Update did not throw; on failure the window stays open with
			// the edits intact.
			Saved = true;
			CloseSaved();
		}

		// Voeg een rij toe, selecteer ze en ga meteen in bewerkingsmodus op de omschrijving.
		private void Add()
		{
			try
			{
				// The pending edit is committed first so the new row does not start while another
				// cell is still open.
				SalesConfigGrid.CommitEdits(_grid);
				SalesConfigGrid.SelectAndEdit(_grid, _view, _items.AddNew(SalesConfigGrid.EmployeeName(_user)), _description);
				SetButtons();
			}
			catch (Exception lEx) { DebugLog.Warn("salesinstellingen: toevoegen: " + lEx, "Sales"); MessageDialog.Warn(this, lEx.Message); }
		}

		private void Remove()
		{
			try
			{
				SalesConfigGrid.CommitEdits(_grid);
				// An id of 0 means no row is selected or the selected row has no id.
				int lId = SalesConfigGrid.IdOf(_grid.SelectedItem as DataRowView, "config_id");
				if (lId == 0) { MessageDialog.Info(this, T.Or("msgSelectRow", "Gelieve een rij te selecteren")); return; }
				// The buttons are refreshed only when Delete reports that a row was removed.
				if (_items.Delete(lId)) SetButtons();
			}
			catch (Exception lEx) { DebugLog.Warn("salesinstellingen: verwijderen: " + lEx, "Sales"); MessageDialog.Warn(this, lEx.Message); }
		}

		// De pil opent de sub-items van de rij (id = config_id) in een modaal dialoogvenster; een nieuwe rij moet eerst opgeslagen zijn.
		private void OpenSubItems(DataRowView aRow)
		{
			SalesConfigGrid.CommitEdits(_grid); // lopende bewerking niet verliezen
			int lId = SalesConfigGrid.IdOf(aRow, "config_id");
			// Sub-items hang on the stored config_id, so a row that was only added in memory
			// cannot have any yet.
			if (aRow.Row.RowState == DataRowState.Added || aRow.Row.RowState == DataRowState.Detached)
			{
				MessageDialog.Info(this, T.Or("msgSaveFirst", "Gelieve de rij eerst op te slaan"));
				return;
			}
			new SalesSubConfigItemWindow(this, _user, lId, _kind).ShowDialog();
			// de in-memory sub-items opnieuw laten inlezen
			_user.SaleSubConfigItems = null;
			// de pil toont opnieuw of de rij sub-items heeft
			SalesConfigGrid.Refresh(_grid);
		}
	}
}
