/*
 * Window code-behind for editing activity records; all data work goes to ActivityProgramViewModel,
 * and the window keeps the picker list, tabs, record-state indicator and dialogs in step with it.
 * Switching records runs through GoTo, Add_Click or Copy_Click, which first call ConfirmLeave to
 * commit pending grid edits and offer to save, then let the view model load or create a record,
 * and end with SelectPicker so the list shows the current record. Save, delete and filter changes
 * run inside Quiet, whose _syncPicker flag makes the group and active-only handlers ignore the
 * events raised meanwhile. View-model PropertyChanged events keep the record state and the visible
 * tab current.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace TorveNo
{
	/// <summary>
	/// Veld- en tabonderhoud van het activiteitenprogramma.
	/// Alle logica staat in <see cref="ActivityProgramViewModel"/>.
	/// </summary>
	public partial class ActivityProgramWindow : ConfigWindow
	{
		#region Attributen

		private readonly ConnectedUser _user;
		private readonly ActivityProgramViewModel _vm;
		/// <summary>
		/// Activity to open once the window has loaded; 0 means none, and an id that is not in the
		/// view model's Records is ignored in favour of the first record.
		/// </summary>
		private readonly int _startId;

		/// <summary>Onderdrukt de filterhandlers tijdens programmatische wijzigingen.</summary>
		private bool _syncPicker;

		#endregion

		#region Openbare eigenschappen

		//true als er opgeslagen werd
		public bool Saved => _vm.Saved;

		#endregion

		#region Constructor

		/// <summary>
		/// Opent het programma, eventueel op de opgegeven activiteit.
		/// </summary>
		public ActivityProgramWindow(Window aOwner, ConnectedUser aUser, int aActivityId = 0)
		{
			InitializeComponent();

			this.Owner = aOwner;
			_user = aUser;
			_startId = aActivityId;

			_vm = new ActivityProgramViewModel(aUser);

			// The view model is initialised and given a blank record under a wait cursor; the
			// finally block resets the cursor even when Init throws.
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				_vm.Init();
				_vm.NewRecord(false);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			// Handlers are attached only after Init and NewRecord, so the setup itself raises no
			// picks or state updates.
			lstActivities.Picked += Activity_Picked;

			this.DataContext = _vm;

			SetPageInfos();
			SyncRecordState();

			_vm.PropertyChanged += Vm_PropertyChanged;

			this.PreviewKeyDown += Window_PreviewKeyDown;
			this.Closing += Window_Closing;

			// Keyboard requests from the base window go to the same handlers as the buttons, but
			// save only fires when the view model allows it.
			SaveRequested += delegate
			{
				if (_vm.CanSave) Save_Click(btnSave, null);
			};
			AddRequested += delegate { Add_Click(btnAdd, null); };
			PreviousRequested += delegate { Step(-1); };
			NextRequested += delegate { Step(1); };

			this.Loaded += delegate
			{
				// Group 0 is selected inside Quiet so Groups_SelectionChanged skips its filter and
				// picker refresh during start-up.
				Quiet(() => cmbGroups.SelectedIndex = 0);

				if (_startId > 0 && _vm.Records.Any(p => p.Id == _startId)) LoadRecord(_startId);
				else ShowFirstOrNew();

				txtDescription.Focus();
			};
		}

		#endregion

		#region Functies

		/// <summary>
		/// Escape sluit het programma — maar niet als er een keuzelijst openstaat, die valt gewoon toe.
		/// </summary>
		private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Any other key passes through untouched.
			if (e.Key != Key.Escape) return;
			if (IsDropDownOpen(e)) return;

			e.Handled = true;
			this.Close();
		}

		/// <summary>
		/// Is er een keuzelijst open — zowel in de picker als in een veld op een open tab?
		/// </summary>
		private bool IsDropDownOpen(KeyEventArgs e)
		{
			if (cmbGroups.IsDropDownOpen) return true;

			// A key from a visual hosted in another presentation source, such as a drop-down popup
			// inside a grid, counts as an open list, so Escape only closes that list.
			PresentationSource lSource = e.OriginalSource is Visual lVisual ? PresentationSource.FromVisual(lVisual) : null;

			return lSource != null && lSource != PresentationSource.FromVisual(this);
		}

		private void SyncRecordState()
		{
			// New takes precedence over Dirty, so a new record with edits still shows as New.
			RecordState = _vm.IsNew ? ConfigRecordState.New : _vm.IsDirty ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Pending grid edits are committed first so IsDirty also reflects them.
			CommitGrids();

			// A record without a description is closed without asking, and its changes are
			// dropped.
			if (!_vm.IsDirty || _vm.DescriptionMissing) return;

			bool? lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));

			// Null (dialog dismissed) keeps the window open, false closes without saving, and true
			// closes only when the save succeeds.
			if (lAnswer == null) e.Cancel = true;
			else if (lAnswer == false) { }
			else if (!SaveRecord(true)) e.Cancel = true;
		}

		#region Tabs

		/// <summary>
		/// Both arrays are rebuilt on every access; TabButtons lists tabSubscriptions twice so that
		/// indexes 5 and 6 both point at the memberships tab, and it has one more entry than Pages.
		/// </summary>
		private FrameworkElement[] Pages => new FrameworkElement[] { pageMain, pageFinancial, pagePrices, pageEmployees, pageRooms, pageMemberships, pageStatuses, pageWebshop };
		private RadioButton[] TabButtons => new RadioButton[] { tabMain, tabFinancial, tabPrices, tabEmployees, tabRooms, tabSubscriptions, tabSubscriptions, tabStatuses, tabWebshop };

		private void Tab_Checked(object sender, RoutedEventArgs e)
		{
			// Checked can fire during InitializeComponent, before the pages exist, hence the
			// IsInitialized guard.
			if (this.IsInitialized == false || sender is not RadioButton lButton) return;

			foreach (FrameworkElement lPage in Pages)
			{
				if (lPage == null) continue;
				// Each tab button's Tag holds the Name of the page it shows; every other page is
				// collapsed.
				lPage.Visibility = (lPage.Name == ((string)lButton.Tag) ? Visibility.Visible : Visibility.Collapsed);
			}
		}

		/// <summary>
		/// Kiest een tab op index. Index 5 en 6 zitten onder het Lidmaatschappen-tabblad.
		/// </summary>
		private void ShowTab(int aIndex)
		{
			RadioButton[] lButtons = TabButtons;

			if (aIndex >= 0 && aIndex < lButtons.Length)
				lButtons[aIndex].IsChecked = true;

			// Index 5 opens the memberships sub-page and 6 the options sub-page, after the shared
			// memberships tab was checked above.
			if (aIndex == 5) subTabSubscriptions.IsChecked = true;
			else if (aIndex == 6) subTabOptions.IsChecked = true;
		}

		/// <summary>
		/// Het tabblad met de onderliggende tabbladen — alleen de regel eronder wisselt mee.
		/// </summary>
		private void SubTab_Checked(object sender, RoutedEventArgs e)
		{
			if (this.IsInitialized == false) return;

			// Any sender other than subTabOptions shows the memberships page.
			bool lIsOptions = sender == subTabOptions;

			pageSubscriptions.Visibility = lIsOptions ? Visibility.Collapsed : Visibility.Visible;
			pageOptions.Visibility = lIsOptions ? Visibility.Visible : Visibility.Collapsed;
		}

		private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsDirty" || e.PropertyName == "IsNew" || e.PropertyName == "RecordId") SyncRecordState();
			// A new RecordId also refreshes the count shown for the extra text fields.
			if (e.PropertyName == "RecordId") _vm.RefreshPopupValueCount();

			if (e.PropertyName != "ShowConfigTabs" && e.PropertyName != "ShowSubscriptionsTab") return;

			// The check is queued at Loaded priority so it runs after bindings have updated the
			// tab visibility; if the checked tab has just been hidden, the main tab is shown.
			Dispatcher.BeginInvoke(new Action(delegate
			{
				RadioButton lChecked = TabButtons.FirstOrDefault(t => t.IsChecked == true);
				if (lChecked != null && lChecked.Visibility != Visibility.Visible) ShowTab(0);
			}), System.Windows.Threading.DispatcherPriority.Loaded);
		}

		#endregion

		#region Dragbalk

		/// <summary>
		/// Vult de informatieregels boven de tabbladen.
		/// </summary>
		private void SetPageInfos()
		{
			try
			{
				// The prices subtitle comes from the business layer; any exception leaves the line
				// empty instead of failing window construction.
				infoPrices.Text = new ActivityPrices(_user, string.Empty).ScreenSubtitle(null) ?? string.Empty;
			}
			catch
			{
				infoPrices.Text = string.Empty;
			}

			infoEmployees.Text = T.Or("lblEmployeeSubtitle", string.Empty);
			infoRooms.Text = T.Or("lblLocationSubtitle", string.Empty);

			infoSubscriptions.Text = AccessInfo(T.Or("lblmemberships", "Lidmaatschappen"));
			infoOptions.Text = AccessInfo(T.Or("lbloption", "Optie"));
			infoStatuses.Text = AccessInfo(T.Or("lblStatuses", "Statussen"));

			//lege informatieregels verbergen
			foreach (TextBlock lInfo in new TextBlock[] { infoPrices, infoEmployees, infoRooms, infoSubscriptions, infoOptions, infoStatuses })
				lInfo.Visibility = (string.IsNullOrWhiteSpace(lInfo.Text) ? Visibility.Collapsed : Visibility.Visible);
		}

		/// <summary>
		/// De vertaalde toegangsinfo, leeg als de tekst ontbreekt.
		/// </summary>
		private static string AccessInfo(string aWhat)
		{
			string lNote = T.Get("msgActivityAccessInfo", aWhat, "", "");
			// A result equal to the key is treated as a missing translation and yields an empty
			// line.
			return (lNote == "msgActivityAccessInfo" ? string.Empty : lNote);
		}

		#endregion

		#region Invoer corrigeren

		private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Typed text is blocked unless every character is a digit; pasted text does not pass
			// through PreviewTextInput.
			e.Handled = !e.Text.All(char.IsDigit);
		}

		private void Money_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Only digits, both decimal separators and a minus sign are accepted, in any order;
			// the value itself is checked elsewhere.
			e.Handled = !e.Text.All(ch => char.IsDigit(ch) || ch == ',' || ch == '.' || ch == '-');
		}

		/// <summary>
		/// De tijdvelden herleiden naar een vast formaat.
		/// </summary>
		private void Time_LostFocus(object sender, RoutedEventArgs e)
		{
			if (sender is not TextBox lBox) return;

			// Unparseable text is left as typed; parsed text is rewritten in the view model's
			// format, and only when it differs, to avoid a needless change.
			if (ActivityProgramViewModel.TryParseTime(lBox.Text, 99, out int lMinutes))
			{
				string lText = ActivityProgramViewModel.FormatMinutes(lMinutes);
				if (lText != lBox.Text) lBox.Text = lText;
			}
		}

		/// <summary>
		/// De eerste ingave in een lege omschrijving komt in hoofdletters.
		/// </summary>
		private void Description_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			// Only the first character typed into an empty box is changed; for example typing "a"
			// yields "A" with the caret after it.
			if (txtDescription.Text.Length > 0 || string.IsNullOrEmpty(e.Text)) return;

			string lText = e.Text.ToUpper(CultureInfo.CurrentCulture);
			// Text that is unchanged by upper-casing, such as digits, takes the normal input path.
			if (lText == e.Text) return;

			e.Handled = true;
			txtDescription.Text = lText;
			txtDescription.CaretIndex = lText.Length;
		}

		#endregion

		#region Picker

		/// <summary>
		/// Vult de picker met de records en selecteert de aangeduide record.
		/// </summary>
		private void SelectPicker(int aId)
		{
			// Each record becomes a list item whose extra column shows the duration, for example
			// 45 becomes "45 min", and is empty for 0 or less.
			IEnumerable<ConfigRecordListItem> lItems = _vm.Records.Select(p => new ConfigRecordListItem { Id = p.Id, Name = p.Text, SubLine = p.Group, Extra = (p.DurationMinutes > 0 ? p.DurationMinutes + " min" : string.Empty), Dot = DotOf(p.ColorArgb), Inactive = p.Inactive });
			// A new record gets an unsaved placeholder entry with the "new activity" label; for a
			// saved record none is passed.
			string lUnsaved = (_vm.IsNew ? T.Or("lblNewActivity", "Nieuwe activiteit") : null);

			lstActivities.SetItems(lItems, aId, lUnsaved);
		}

		private static Brush DotOf(int aArgb)
		{
			System.Drawing.Color lColor = System.Drawing.Color.FromArgb(aArgb);

			//geen of een (bijna) witte kleur krijgt een grijze stip
			if (aArgb == 0 || (lColor.R > 245 && lColor.G > 245 && lColor.B > 245))
				return new SolidColorBrush(Color.FromRgb(203, 210, 217));

			return new SolidColorBrush(Color.FromRgb(lColor.R, lColor.G, lColor.B));
		}

		private void Quiet(Action aAction)
		{
			// While the flag is set, Groups_SelectionChanged and OnlyActive_Toggled return at
			// once; finally clears it even when the action throws.
			_syncPicker = true;
			try
			{
				aAction();
			}
			finally
			{
				_syncPicker = false;
			}
		}

		/// <summary>
		/// Opent het programma op de eerste activiteit van de lijst — leeg formulier, als hij geen activiteiten heeft.
		/// </summary>
		private void ShowFirstOrNew()
		{
			// The current record, or the placeholder when it is new, is selected first so
			// Neighbour(1) returns the entry after it.
			SelectPicker(_vm.IsNew ? 0 : _vm.RecordId);

			int lNext = lstActivities.Neighbour(1);
			// A positive id is loaded; otherwise the list is treated as empty and a blank record
			// with its placeholder is shown.
			if (lNext > 0)
			{
				LoadRecord(lNext);
				return;
			}

			if (_vm.IsNew == false) _vm.NewRecord(false);
			SelectPicker(0);
		}

		/// <summary>
		/// Bladert naar de vorige of volgende record in de picker.
		/// </summary>
		private void Step(int aStep)
		{
			int lNext = lstActivities.Neighbour(aStep);
			// No positive neighbour (start or end of the list) means nothing happens.
			if (lNext > 0) GoTo(lNext);
		}

		private void Groups_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_syncPicker) return;
			// A selection without an int value is ignored.
			if (cmbGroups.SelectedValue is not int lGroupId) return;

			Quiet(() => _vm.SetGroupFilter(lGroupId));
			// The picker is refilled after filtering and keeps the current record selected when it
			// is still in the list.
			SelectPicker(_vm.RecordId);
		}

		private void OnlyActive_Toggled(object sender, RoutedEventArgs e)
		{
			// The toggle can fire during InitializeComponent, before _vm is assigned in the
			// constructor.
			if (_syncPicker || _vm == null) return;

			Quiet(() => _vm.ToggleFilter());
			SelectPicker(_vm.RecordId);
		}

		/// <summary>
		/// Een record vanuit de picker laden.
		/// </summary>
		private void Activity_Picked(int aId)
		{
			// Picking the record already open does not reload it; the list is simply refilled with
			// it selected.
			if (_vm.IsNew == false && aId == _vm.RecordId)
			{
				SelectPicker(aId);
				return;
			}

			GoTo(aId);
		}

		/// <summary>
		/// Het actief record achterlaten — eerst controleren op niet-opgeslagen wijzigingen.
		/// </summary>
		private void GoTo(int aId)
		{
			// If the user declines, the changes are abandoned by the load below. If the chosen save
			// fails, the current record stays loaded and the picker returns to it.
			if (!ConfirmLeave())
			{
				// A failed save keeps the current record, and the picker is reset to it, or to the
				// placeholder when the record is new.
				SelectPicker(_vm.IsNew ? 0 : _vm.RecordId);
				return;
			}
			LoadRecord(aId);
		}

		/// <summary>
		/// Laadt één record.
		/// </summary>
		private void LoadRecord(int aId)
		{
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// A failed load is logged and reported, and the cursor is reset before the dialog;
				// the picker is then refreshed with whatever RecordId the view model holds.
				_vm.LoadRecord(aId);
			}
			catch (Exception e)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("activiteit laden: " + e.ToString(), "Activity");
				MessageDialog.Warn(this, e.Message);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			SelectPicker(_vm.RecordId);
		}

		/// <summary>
		/// Vraagt om niet-opgeslagen wijzigingen te bewaren; zonder omschrijving wordt niet gevraagd.
		/// Geeft false als de gekozen opslag mislukt.
		/// </summary>
		private bool ConfirmLeave()
		{
			CommitGrids();

			// Nothing to save, or no description, lets the caller go on without a question.
			if (_vm.IsDirty == false || _vm.DescriptionMissing) return true;

			// Answering no returns true at once; answering yes returns the outcome of the save.
			return !MessageDialog.Ask(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?")) || SaveRecord(true);
		}

		private void CommitGrids()
		{
			foreach (DataGrid lGrid in new DataGrid[] { gridEmployees, gridRooms, gridSubscriptions, gridOptions })
			{
				try
				{
					// A row that fails to commit is cancelled so the grid does not stay in edit
					// mode; exceptions are swallowed so one grid cannot stop the others.
					if (lGrid.CommitEdit(DataGridEditingUnit.Row, true) == false) lGrid.CancelEdit(DataGridEditingUnit.Row);
				}
				catch { }
			}
		}

		#endregion

		#region Opslaan

		/// <summary>
		/// Controleert en bewaart — <c>aFromChanging = true</c> bij het achterlaten van een record.
		/// </summary>
		private bool SaveRecord(bool aFromChanging)
		{
			CommitGrids();

			Mouse.OverrideCursor = Cursors.Wait;
			string lKey;
			int lTab;
			string lField;
			try
			{
				// Validate returns null when valid, or a message key plus the tab index and field
				// name of the first problem.
				lKey = _vm.Validate(out lTab, out lField);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			if (lKey != null)
			{
				// The warning falls back to the field name, then to the key itself, when no
				// translation exists.
				MessageDialog.Warn(this, T.Or(lKey, lField ?? lKey));

				ShowTab(lTab);

				if (lTab == 0)
				{
					// For a duplicate-key error on an existing record, the description is set back
					// to the record's RecordSetId before focusing it.
					if (lKey == "msgUniqueKey" && _vm.IsNew == false) _vm.Description = _vm.RecordSetId;
					txtDescription.Focus();
				}

				return false;
			}

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// Save runs inside Quiet so filter and picker events raised while the list changes
				// do not trigger the handlers.
				Quiet(() => _vm.Save());
			}
			catch (System.Data.DBConcurrencyException)
			{
				Mouse.OverrideCursor = null;
				MessageDialog.Warn(this, T.Or("msgDataChangedByOtherUser", "De gegevens werden intussen door een andere gebruiker gewijzigd."));

				// When leaving a record, 0 is selected because the caller goes on to load or
				// create another record.
				SelectPicker(aFromChanging ? 0 : _vm.RecordId);
				return false;
			}
			catch (Exception e)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("activiteit opslaan: " + e.ToString(), "Activity");
				MessageDialog.Warn(this, e.Message);

				SelectPicker(aFromChanging ? 0 : _vm.RecordId);
				return false;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			SelectPicker(aFromChanging ? 0 : _vm.RecordId);

			return true;
		}

		private void Save_Click(object sender, RoutedEventArgs e)
		{
			//zonder omschrijving niet opslaan
			if (_vm.DescriptionMissing) return;
			// SaveRecord reports its own errors; its result is not needed here.
			SaveRecord(false);
		}

		#endregion

		#region Record-acties

		private void Add_Click(object sender, RoutedEventArgs e)
		{
			ConfirmLeave();
			// The current record is replaced whatever ConfirmLeave returned.
			_vm.NewRecord(false);
			SelectPicker(0);
			ShowTab(0);
			txtDescription.Focus();
		}

		/// <summary>
		/// Nieuw record als kopie van het lopende.
		/// </summary>
		private void Copy_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.IsNew) return;

			ConfirmLeave();
			// NewRecord(true) starts the new record from the current one, and the caret is placed
			// after the copied description.
			_vm.NewRecord(true);

			SelectPicker(0);
			ShowTab(0);
			txtDescription.Focus();
			txtDescription.CaretIndex = txtDescription.Text.Length;
		}

		private void Remove_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.IsNew) return;
			// The confirmation shows the record's RecordSetId; declining leaves everything
			// unchanged.
			if (MessageDialog.Ask(this, _vm.RecordSetId, T.Or("lblRemove", "Verwijderen?")) == false) return;

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// A failed delete is logged and reported, and the current record stays open.
				Quiet(() => _vm.Delete());
			}
			catch (Exception lEx)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("activiteit verwijderen: " + lEx.ToString(), "Activity");
				MessageDialog.Warn(this, lEx.Message);
				return;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			// A blank record is created first so ShowFirstOrNew starts from the placeholder and
			// opens the first remaining record.
			_vm.NewRecord(false);
			ShowFirstOrNew();
			ShowTab(0);
		}

		private void Translate_Click(object sender, RoutedEventArgs e)
		{
			// Translations need a saved record, which CanTranslate reports.
			if (_vm.CanTranslate == false)
			{
				MessageDialog.Info(this, T.Or("msgSaveFirst", "Eerst opslaan"));
				return;
			}

			TranslationWindow.ShowFor(this, _user, _vm.Record);
		}

		private void History_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.IsNew) return;

			HistoryWindow.Entity(this, _user, "ACTIVITY", _vm.RecordId, _vm.RecordSetId);
		}

		#endregion

		#region Aanvullende teksten

		/// <summary>
		/// Opent de speciale tekstvelden van de activiteit en ververst daarna het aantal.
		/// </summary>
		private void PopupValues_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.CanPopupValues == false)
			{
				MessageDialog.Info(this, T.Or("msgSaveFirst", "Eerst opslaan"));
				return;
			}

			// The dialog is modal, so the count is refreshed only after it closes.
			new ActivityProgramPopupValuesWindow(this, _user, _vm.Record).ShowDialog();
			_vm.RefreshPopupValueCount();
		}

		#endregion

		#region Beeld

		private void Color_Click(object sender, RoutedEventArgs e)
		{
			// The palette callback writes the chosen colour straight into the view model.
			ColorPalette.Show(sender as UIElement, _vm.ColorArgb, true, true, c => _vm.ColorArgb = c);
		}

		/// <summary>
		/// Klikken op de foto opent hem in het knipvenster wanneer er een is, anders kiest men een foto.
		/// </summary>
		private void Picture_Click(object sender, MouseButtonEventArgs e)
		{
			if (_vm.HasPicture) AdjustPicture();
			else PickPicture();
		}

		private void AdjustPicture_Click(object sender, RoutedEventArgs e)
		{
			AdjustPicture();
		}

		/// <summary>
		/// De lopende foto in het knipvenster openen en de uitgesneden foto aan het beeld geven.
		/// </summary>
		private void AdjustPicture()
		{
			System.Drawing.Image lImage = RecordPhotoWindow.CropImage(this, _vm.Image, 1);
			// A null crop result leaves the picture unchanged.
			if (lImage != null) _vm.SetImage(lImage);
		}

		private void AddPicture_Click(object sender, RoutedEventArgs e)
		{
			PickPicture();
		}

		private void PickPicture()
		{
			var lDlg = new Microsoft.Win32.OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff;*.webp;*.heic;*.heif;*.avif|*.*|*.*", FilterIndex = 1 };

			// Cancelling the file dialog or the crop window leaves the picture unchanged.
			if (lDlg.ShowDialog(this) != true) return;

			string lFile = RecordPhotoWindow.CropFile(this, lDlg.FileName, 1);
			if (lFile == null) return;

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				// Read or decode errors, including those of the WIC fallback, are shown as a
				// warning.
				_vm.SetImage(LoadImage(lFile));
			}
			catch (Exception lEx)
			{
				Mouse.OverrideCursor = null;
				MessageDialog.Warn(this, lEx.Message);
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}
		}

		private void RemovePicture_Click(object sender, RoutedEventArgs e)
		{
			_vm.SetImage(null);
		}

		/// <summary>
		/// Laadt het bestand via System.Drawing; lukt dat niet, dan eerst via WIC naar PNG omgezet.
		/// </summary>
		private static System.Drawing.Image LoadImage(string aFile)
		{
			// The bytes are read up front so the file is closed before decoding, and both decoders
			// can work from memory.
			byte[] lBytes = File.ReadAllBytes(aFile);

			try
			{
				using (var lStream = new MemoryStream(lBytes))
				using (System.Drawing.Image lOriginal = System.Drawing.Image.FromStream(lStream))
				{
					// Copying into a new Bitmap frees the image from the stream, which
					// System.Drawing needs kept open, so the stream can be disposed.
					return new System.Drawing.Bitmap(lOriginal);
				}
			}
			catch (Exception e) when (e is ArgumentException || e is OutOfMemoryException || e is System.Runtime.InteropServices.ExternalException)
			{
				//wat System.Drawing weigert, via de WIC-decoder proberen
				using (var lIn = new MemoryStream(lBytes))
				{
					// OnLoad decodes fully before the stream is closed; the frame is then
					// re-encoded as PNG, which System.Drawing can read. Formats that no installed
					// WIC decoder handles throw here.
					BitmapFrame lFrame = BitmapFrame.Create(lIn, BitmapCreateOptions.None, BitmapCacheOption.OnLoad);

					var lEncoder = new PngBitmapEncoder();
					lEncoder.Frames.Add(lFrame);

					using (var lOut = new MemoryStream())
					{
						lEncoder.Save(lOut);
						lOut.Position = 0;

						using (System.Drawing.Image lOriginal = System.Drawing.Image.FromStream(lOut))
						{
							return new System.Drawing.Bitmap(lOriginal);
						}
					}
				}
			}
		}

		#endregion

		#region Tabs met donker kopje

		/// <summary>Keuzemenu onder de filterknop van het medewerkerstabblad.</summary>
		private void EmployeeFilter_Click(object sender, RoutedEventArgs e)
		{
			ShowMenu(btnEmployeeFilter, T.Or("CHKACTIVE", "Actief"), "Filter", () => _vm.SetEmployeeFilter(true), T.Or("btnNoFilter", "Geen filter"), "FilterX", () => _vm.SetEmployeeFilter(false));
		}

		private void EmployeeSelect_Click(object sender, RoutedEventArgs e)
		{
			ShowMenu(btnEmployeeSelect, T.Or("lblSelectAll", "Alles selecteren"), "ListChecks", () => _vm.SetAll(_vm.EmployeesView, true), T.Or("lbldeselect", "Niets"), "Square", () => _vm.SetAll(_vm.EmployeesView, false));
		}

		private void SubscriptionFilter_Click(object sender, RoutedEventArgs e)
		{
			ShowMenu(btnSubscriptionFilter, T.Or("CHKACTIVE", "Actief"), "Filter", () => _vm.SetSubscriptionFilter(true), T.Or("btnNoFilter", "Geen filter"), "FilterX", () => _vm.SetSubscriptionFilter(false));
		}

		private void SubscriptionSelect_Click(object sender, RoutedEventArgs e)
		{
			ShowMenu(btnSubscriptionSelect, T.Or("lblSelectAll", "Alles selecteren"), "ListChecks", () => _vm.SetAll(_vm.SubscriptionsView, true), T.Or("lbldeselect", "Niets"), "Square", () => _vm.SetAll(_vm.SubscriptionsView, false));
		}

		/// <summary>Rondt de lopende roosterbewerking af en toont een menu met twee keuzes onder de knop.</summary>
		private void ShowMenu(Button aButton, string aText1, string aIcon1, Action aPick1, string aText2, string aIcon2, Action aPick2)
		{
			// Pending grid edits are committed before the filter or selection is applied.
			CommitGrids();

			var lMenu = new ContextMenu { PlacementTarget = aButton, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };

			var lItem1 = new MenuItem { Header = aText1, Icon = AppIcons.Element(aIcon1, 15) };
			lItem1.Click += delegate { aPick1(); };
			lMenu.Items.Add(lItem1);

			var lItem2 = new MenuItem { Header = aText2, Icon = AppIcons.Element(aIcon2, 15) };
			lItem2.Click += delegate { aPick2(); };
			lMenu.Items.Add(lItem2);

			lMenu.IsOpen = true;
		}

		#endregion

		#region Tabelregels

		private void AddStatus_Click(object sender, RoutedEventArgs e)
		{
			ActivityProgramStatusRow lRow = _vm.AddStatusLine();
			// AddStatusLine can return null, in which case nothing is focused.
			if (lRow != null) FocusRow(lstStatuses, lRow);
		}

		private void RemoveStatus_Click(object sender, RoutedEventArgs e)
		{
			// The remove button's DataContext is the row it belongs to.
			if ((sender as FrameworkElement)?.DataContext is ActivityProgramStatusRow lRow) _vm.Statuses.Remove(lRow);
		}

		private void AddPrice_Click(object sender, RoutedEventArgs e)
		{
			ActivityProgramPriceRow lRow = _vm.AddPriceLine();
			FocusRow(lstPrices, lRow);
		}

		private void RemovePrice_Click(object sender, RoutedEventArgs e)
		{
			if ((sender as FrameworkElement)?.DataContext is ActivityProgramPriceRow lRow) _vm.Prices.Remove(lRow);
		}

		private void FocusRow(ItemsControl aList, object aRow)
		{
			// Queued at Loaded priority so the list has generated the new row's container; if it
			// has none, nothing happens.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				if (aList.ItemContainerGenerator.ContainerFromItem(aRow) is not FrameworkElement lContainer) return;

				lContainer.BringIntoView();

				Control lField = FirstField(lContainer);
				lField?.Focus();
				// Text is selected so typing replaces the new row's default value.
				if (lField is TextBox lBox) lBox.SelectAll();

			}), System.Windows.Threading.DispatcherPriority.Loaded);
		}

		/// <summary>
		/// Depth-first search of the visual tree: each child is checked, then searched in full,
		/// before its next sibling, so the first TextBox or ComboBox in visual order is returned,
		/// or null.
		/// </summary>
		private static Control FirstField(DependencyObject aParent)
		{
			for (int i = 0; i < System.Windows.Media.VisualTreeHelper.GetChildrenCount(aParent); i++)
			{
				DependencyObject lChild = System.Windows.Media.VisualTreeHelper.GetChild(aParent, i);

				if (lChild is TextBox or ComboBox) return (Control)lChild;

				Control lNested = FirstField(lChild);
				if (lNested != null) return lNested;
			}

			return null;
		}

		#endregion

		#endregion
	}
}
