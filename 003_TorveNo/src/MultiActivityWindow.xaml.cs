using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
	/// <summary>
	/// De arrangementen (multi-activiteiten): de lijst links, het gekozen arrangement in tabbladen rechts.
	/// Alle logica staat in <see cref="MultiActivityViewModel"/>.
	/// </summary>
	public partial class MultiActivityWindow : ConfigWindow
	{
		private readonly ConnectedUser _user;
		private readonly MultiActivityViewModel _vm;

		/// <summary>Onderdrukt de filterhandlers tijdens programmatische wijzigingen.</summary>
		private bool _syncPicker;

		//true als er opgeslagen werd
		public bool Saved => _vm.Saved;

		public MultiActivityWindow(Window aOwner, ConnectedUser aUser)
		{
			InitializeComponent();

			if (aOwner != null && aOwner.IsVisible) this.Owner = aOwner;
			WindowStartupLocation = WindowStartupLocation.CenterOwner;
			Title = T.Or("LBLARRANGEMENTS", "Arrangementen");
			// De bedragen van de regels (decimal) en de datums lezen en tonen in de taal van de gebruiker.
			Language = System.Windows.Markup.XmlLanguage.GetLanguage(CultureInfo.CurrentCulture.IetfLanguageTag);
			_user = aUser;

			_vm = new MultiActivityViewModel(aUser);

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

			lstMultiActivities.Picked += MultiActivity_Picked;

			this.DataContext = _vm;
			BuildDays();
			SyncRecordState();

			_vm.PropertyChanged += Vm_PropertyChanged;
			this.Closing += Window_Closing;

			SaveRequested += delegate
			{
				if (_vm.CanSave) Save_Click(btnSave, null);
			};
			AddRequested += delegate { if (_vm.CanAdd) Add_Click(btnAdd, null); };
			PreviousRequested += delegate { Step(-1); };
			NextRequested += delegate { Step(1); };

			this.Loaded += delegate
			{
				Quiet(() => cmbGroups.SelectedIndex = 0);
				ShowFirstOrNew();
				txtDescription.Focus();
			};
		}

		/// <summary>
		/// De weekdagen en feestdagen met hun maximum per dag, op het tabblad boekbaarheid.
		/// </summary>
		private void BuildDays()
		{
			var lDays = new List<Tuple<string, string, string>>
			{
				Tuple.Create(T.Or("chkMonday", "Maandag"), "Monday", "MondayMax"),
				Tuple.Create(T.Or("chkTuesday", "Dinsdag"), "Tuesday", "TuesdayMax"),
				Tuple.Create(T.Or("chkWednesday", "Woensdag"), "Wednesday", "WednesdayMax"),
				Tuple.Create(T.Or("chkThursday", "Donderdag"), "Thursday", "ThursdayMax"),
				Tuple.Create(T.Or("chkFriday", "Vrijdag"), "Friday", "FridayMax"),
				Tuple.Create(T.Or("chkSaturday", "Zaterdag"), "Saturday", "SaturdayMax"),
				Tuple.Create(T.Or("chkSunday", "Zondag"), "Sunday", "SundayMax"),
				Tuple.Create(T.Or("chkHoliday", "Feestdag"), "Holiday", "HolidayMax"),
				Tuple.Create(T.Or("chkHoliday2", "Feestdag 2"), "Holiday2", "HolidayMax2"),
				Tuple.Create(T.Or("chkHoliday3", "Feestdag 3"), "Holiday3", "HolidayMax3"),
				Tuple.Create(T.Or("chkHoliday4", "Feestdag 4"), "Holiday4", "HolidayMax4"),
				Tuple.Create(T.Or("chkHoliday5", "Feestdag 5"), "Holiday5", "HolidayMax5"),
				Tuple.Create(_vm.HolidayWeekendCaption6, "Holiday6", "HolidayMax6"),
				Tuple.Create(_vm.HolidayWeekendCaption7, "Holiday7", "HolidayMax7"),
				Tuple.Create(_vm.HolidayWeekendCaption8, "Holiday8", "HolidayMax8"),
				Tuple.Create(_vm.HolidayWeekendCaption9, "Holiday9", "HolidayMax9"),
				Tuple.Create(T.Or("chkHoliday10", "Feestdag 10"), "Holiday10", "HolidayMax10"),
			};

			for (int i = 0; i < lDays.Count; i++)
			{
				gridDays.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var lCheck = new CheckBox { Content = lDays[i].Item1 };
				lCheck.SetBinding(CheckBox.IsCheckedProperty, new Binding(lDays[i].Item2));
				Grid.SetRow(lCheck, i);
				gridDays.Children.Add(lCheck);

				var lMax = new TextBox();
				lMax.SetBinding(TextBox.TextProperty, new Binding(lDays[i].Item3) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
				lMax.SetBinding(UIElement.IsEnabledProperty, new Binding(lDays[i].Item2));
				lMax.PreviewTextInput += Digits_PreviewTextInput;
				Grid.SetRow(lMax, i);
				Grid.SetColumn(lMax, 1);
				gridDays.Children.Add(lMax);
			}
		}

		private void SyncRecordState()
		{
			RecordState = _vm.IsNew ? ConfigRecordState.New : _vm.IsDirty ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
		}

		private void Vm_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "IsDirty" || e.PropertyName == "IsNew" || e.PropertyName == "RecordId") SyncRecordState();
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			//zonder omschrijving niets vragen
			if (!_vm.IsDirty || _vm.DescriptionMissing) return;

			bool? lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"), null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));

			if (lAnswer == null) e.Cancel = true;
			else if (lAnswer == false) { }
			else if (!SaveRecord(true)) e.Cancel = true;
		}

		#region Tabs

		private FrameworkElement[] Pages => new FrameworkElement[] { pageMain, pagePrice, pageActivities, pageItems, pageBooking, pageWebshop, pagePictures, pageTags };

		/// <summary>
		/// In de volgorde van <see cref="MultiActivityViewModel.Validate"/>: 0 algemeen, 2 activiteiten, 3 artikels, 4 datums.
		/// </summary>
		private RadioButton[] TabButtons => new RadioButton[] { tabMain, tabPrice, tabActivities, tabItems, tabBooking, tabWebshop, tabPictures, tabTags };

		private void Tab_Checked(object sender, RoutedEventArgs e)
		{
			if (this.IsInitialized == false || sender is not RadioButton lButton) return;

			foreach (FrameworkElement lPage in Pages)
			{
				if (lPage == null) continue;
				lPage.Visibility = (lPage.Name == ((string)lButton.Tag) ? Visibility.Visible : Visibility.Collapsed);
			}
		}

		private void ShowTab(int aIndex)
		{
			RadioButton[] lButtons = TabButtons;
			if (aIndex >= 0 && aIndex < lButtons.Length) lButtons[aIndex].IsChecked = true;
		}

		#endregion

		#region Invoer corrigeren

		private void Digits_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !e.Text.All(char.IsDigit);
		}

		private void Money_PreviewTextInput(object sender, TextCompositionEventArgs e)
		{
			e.Handled = !e.Text.All(ch => char.IsDigit(ch) || ch == ',' || ch == '.' || ch == '-');
		}

		#endregion

		#region Picker

		/// <summary>
		/// Vult de picker met de records en selecteert de aangeduide record.
		/// </summary>
		private void SelectPicker(int aId)
		{
			IEnumerable<ConfigRecordListItem> lItems = _vm.Records.Select(p => new ConfigRecordListItem
			{
				Id = p.Id, Name = p.Text, SubLine = p.Group, Inactive = p.Inactive,
				Extra = p.TotalDays + " " + T.Or("lblDays", "dagen").ToLower(CultureInfo.CurrentCulture) + " · € " + p.Price.ToString("N2", CultureInfo.CurrentCulture)
			});
			string lUnsaved = (_vm.IsNew ? T.Or("lblNewMultiActivity", "Nieuw arrangement") : null);

			lstMultiActivities.SetItems(lItems, aId, lUnsaved);
		}

		private void Quiet(Action aAction)
		{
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
		/// Opent op het eerste arrangement van de lijst — leeg formulier, als er geen zijn.
		/// </summary>
		private void ShowFirstOrNew()
		{
			SelectPicker(_vm.IsNew ? 0 : _vm.RecordId);

			int lNext = lstMultiActivities.Neighbour(1);
			if (lNext > 0)
			{
				LoadRecord(lNext);
				return;
			}

			if (_vm.IsNew == false) _vm.NewRecord(false);
			SelectPicker(0);
		}

		private void Step(int aStep)
		{
			int lNext = lstMultiActivities.Neighbour(aStep);
			if (lNext > 0) GoTo(lNext);
		}

		private void Groups_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (_syncPicker || _vm == null) return;
			if (cmbGroups.SelectedValue is not int lGroupId) return;

			Quiet(() => _vm.SetGroupFilter(lGroupId));
			SelectPicker(_vm.RecordId);
		}

		/// <summary>
		/// Enkel actieve (-2), enkel webshop (-3), enkel zichtbaar online (-4).
		/// </summary>
		private void Filter_Click(object sender, RoutedEventArgs e)
		{
			if (_syncPicker || _vm == null || sender is not FrameworkElement lBox) return;

			Quiet(() => _vm.ToggleFilter(int.Parse((string)lBox.Tag, CultureInfo.InvariantCulture)));
			SelectPicker(_vm.RecordId);
		}

		private void MultiActivity_Picked(int aId)
		{
			if (_vm.IsNew == false && aId == _vm.RecordId)
			{
				SelectPicker(aId);
				return;
			}

			GoTo(aId);
		}

		private void GoTo(int aId)
		{
			ConfirmLeave();
			LoadRecord(aId);
		}

		private void LoadRecord(int aId)
		{
			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				_vm.LoadRecord(aId);
			}
			catch (Exception e)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("multi-activiteit laden: " + e.ToString(), "MultiActivity");
				MessageDialog.Warn(this, e.Message);
				// Het formulier staat half geladen: een nieuw record blijft mogelijk.
				_vm.AllowAdd();
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			SelectPicker(_vm.RecordId);
		}

		/// <summary>
		/// Vraagt om niet-opgeslagen wijzigingen te bewaren; zonder omschrijving wordt niet gevraagd.
		/// </summary>
		private void ConfirmLeave()
		{
			if (_vm.IsDirty == false || _vm.DescriptionMissing) return;

			if (MessageDialog.Ask(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?")))
				SaveRecord(true);
		}

		#endregion

		#region Opslaan

		private bool SaveRecord(bool aFromChanging)
		{
			string lMessage = _vm.Validate(out int lTab);
			if (lMessage != null)
			{
				MessageDialog.Warn(this, lMessage);
				ShowTab(lTab);
				if (lTab == 0) txtDescription.Focus();
				return false;
			}

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				Quiet(() => _vm.Save());
			}
			catch (System.Data.DBConcurrencyException)
			{
				Mouse.OverrideCursor = null;
				MessageDialog.Warn(this, T.Or("msgDataChangedByOtherUser", "De gegevens werden intussen door een andere gebruiker gewijzigd."));
				SelectPicker(aFromChanging ? 0 : _vm.RecordId);
				return false;
			}
			catch (Exception e)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("multi-activiteit opslaan: " + e.ToString(), "MultiActivity");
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
			SaveRecord(false);
		}

		#endregion

		#region Record-acties

		private void Add_Click(object sender, RoutedEventArgs e)
		{
			ConfirmLeave();
			_vm.NewRecord(false);
			SelectPicker(0);
			ShowTab(0);
			txtDescription.Focus();
		}

		private void Copy_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.CanCopy == false) return;

			ConfirmLeave();
			_vm.NewRecord(true);

			SelectPicker(0);
			ShowTab(0);
			txtDescription.Focus();
			txtDescription.CaretIndex = txtDescription.Text.Length;
		}

		private void Remove_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.CanRemove == false) return;
			if (MessageDialog.Ask(this, _vm.RecordDescription, T.Or("lblRemove", "Verwijderen?")) == false) return;

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				Quiet(() => _vm.Delete());
			}
			catch (Exception lEx)
			{
				Mouse.OverrideCursor = null;
				DebugLog.Warn("multi-activiteit verwijderen: " + lEx.ToString(), "MultiActivity");
				MessageDialog.Warn(this, lEx.Message);
				return;
			}
			finally
			{
				Mouse.OverrideCursor = null;
			}

			_vm.NewRecord(false);
			ShowFirstOrNew();
			ShowTab(0);
		}

		private void Translate_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.CanTranslate == false)
			{
				MessageDialog.Info(this, T.Or("msgSaveFirst", "Eerst opslaan"));
				return;
			}

			TranslationWindow.ShowFor(this, _user, new MultiActivity(_user, _vm.RecordId));
		}

		private void History_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.CanHistory == false) return;

			HistoryWindow.Entity(this, _user, "MULTIACTIVITY", _vm.RecordId, _vm.RecordDescription);
		}

		#endregion

		#region Regels

		private void AddActivity_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.AddActivityLine() == null) MessageDialog.Info(this, T.Or("msgNoActivities", "Er zijn geen activiteiten om te kiezen."));
		}

		private void RemoveActivity_Click(object sender, RoutedEventArgs e)
		{
			if ((sender as FrameworkElement)?.DataContext is MultiActivityLineRow lRow) _vm.Activities.Remove(lRow);
		}

		private void AddItem_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.AddItemLine() == null) MessageDialog.Info(this, T.Or("msgNoItems", "Er zijn geen artikels om te kiezen."));
		}

		private void RemoveItem_Click(object sender, RoutedEventArgs e)
		{
			if ((sender as FrameworkElement)?.DataContext is MultiActivityItemRow lRow) _vm.Items.Remove(lRow);
		}

		#endregion

		#region Foto's

		private void ImageLeft_Click(object sender, RoutedEventArgs e)
		{
			_vm.MoveImage(-1);
		}

		private void ImageRight_Click(object sender, RoutedEventArgs e)
		{
			_vm.MoveImage(1);
		}

		private void AddPicture_Click(object sender, RoutedEventArgs e)
		{
			var lDlg = new Microsoft.Win32.OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif;*.tif;*.tiff|*.*|*.*", FilterIndex = 1, Multiselect = true };
			if (lDlg.ShowDialog(this) != true) return;

			Mouse.OverrideCursor = Cursors.Wait;
			try
			{
				_vm.AddImages(lDlg.FileNames);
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

		/// <summary>
		/// De getoonde foto in het knipvenster openen en de uitgesneden foto in de plaats zetten.
		/// </summary>
		private void AdjustPicture_Click(object sender, RoutedEventArgs e)
		{
			if (_vm.CurrentImage == null) return;
			System.Drawing.Image lImage = RecordPhotoWindow.CropImage(this, _vm.CurrentImage);
			if (lImage != null) _vm.ReplaceCurrentImage(lImage);
		}

		private void RemovePicture_Click(object sender, RoutedEventArgs e)
		{
			_vm.RemoveImage();
		}

		#endregion
	}
}
