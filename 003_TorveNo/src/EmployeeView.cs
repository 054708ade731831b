using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The employee record: names, contact, address, club, group, access, contract and note, with save, new and
    /// delete; the record tab of the employees screen.
    /// </summary>
    public class EmployeeView : UserControl, IRecordTab
    {
        private readonly Grid _form = new Grid { Margin = new Thickness(16) };

        public EmployeeViewModel Vm { get; }

        /// <summary>A part of the record that this desktop does not offer yet.</summary>
        public event Action<string> NotAvailable;

        public event Action NewRequested;

        public event Action Deleted;

        public EmployeeView(ConnectedUser aUser, ClientSettings aSettings)
        {
            Vm = new EmployeeViewModel(aUser, aSettings)
            {
                Ask = aText => MessageDialog.Ask(Window.GetWindow(this), aText),
                Warn = aText => MessageDialog.Warn(Window.GetWindow(this), aText),
                Info = aText => MessageDialog.Info(Window.GetWindow(this), aText),
                NotAvailable = aText => NotAvailable?.Invoke(aText)
            };
            Vm.Deleted += () => Deleted?.Invoke();
            DataContext = Vm;

            _form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(170) });
            _form.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star), MaxWidth = 420 });
            Text(T.Or("lblEmployeeId", "Nummer"), nameof(Vm.IdText));
            ((FrameworkElement)_form.Children[_form.Children.Count - 1]).SetBinding(IsEnabledProperty, new Binding(nameof(Vm.CanEditId)));
            Text(T.Or("lblFirstName", "Voornaam"), nameof(Vm.FirstName));
            Red(nameof(Vm.FirstNameRed));
            Text(T.Or("lblLastName", "Naam"), nameof(Vm.LastName));
            Red(nameof(Vm.LastNameRed));
            Text(T.Or("lblInitials", "Initialen"), nameof(Vm.Initials));
            var lPhoto = new Image { Width = 80, Height = 80, HorizontalAlignment = HorizontalAlignment.Left, Cursor = System.Windows.Input.Cursors.Hand };
            lPhoto.SetBinding(Image.SourceProperty, new Binding(nameof(Vm.Photo)));
            lPhoto.MouseLeftButtonUp += (s, e) => RecordPhotoWindow.View(Window.GetWindow(this), Vm);
            var lPhotoPanel = new StackPanel { Orientation = Orientation.Horizontal };
            lPhotoPanel.Children.Add(lPhoto);
            lPhotoPanel.Children.Add(Button(T.Or("btnAddPicture", "Foto kiezen"), () => AddPicture(), nameof(Vm.CanEditPhoto)));
            lPhotoPanel.Children.Add(Button(T.Or("btnRemovePicture", "Foto wissen"), () => Vm.SetPicture(null, null), nameof(Vm.CanRemovePicture)));
            Field(T.Or("lblPicture", "Foto"), lPhotoPanel);
            Choice(T.Or("lblGender", "Geslacht"), nameof(Vm.Genders), nameof(Vm.Gender));
            Field(T.Or("lblBirthDate", "Geboortedatum"), Beside(Bound(new DatePicker(), DatePicker.SelectedDateProperty, nameof(Vm.BirthDate)), Label(nameof(Vm.AgeText))));
            Choice(T.Or("lblLanguage", "Taal"), nameof(Vm.Languages), nameof(Vm.Language));
            // The address suggestions are built when the list opens, from what is typed so far.
            var lEmail = new ComboBox { IsEditable = true };
            lEmail.DropDownOpened += (s, e) => lEmail.ItemsSource = Vm.EmailSuggestions();
            Field(T.Or("lblEmail", "E-mail"), Bound(lEmail, ComboBox.TextProperty, nameof(Vm.Email)));
            Text(T.Or("lblDisplayName", "Weergavenaam"), nameof(Vm.DisplayName));
            Text(T.Or("lblMobile", "Gsm"), nameof(Vm.Mobile));
            Field(T.Or("lblPhone", "Telefoon"), Beside(Bound(new TextBox(), TextBox.TextProperty, nameof(Vm.Phone)), Button("x", () => Vm.Phone = string.Empty, nameof(Vm.CanClearPhone))));
            Text(T.Or("lblStreet", "Straat"), nameof(Vm.Street));
            // The towns of the typed zip: counted next to it and offered in the town box; an unknown zip is only shown.
            var lUnknown = Label(null, T.Or("lblUnknown", "Onbekend"));
            lUnknown.SetBinding(VisibilityProperty, new Binding(nameof(Vm.ZipUnknown)) { Converter = new BooleanToVisibilityConverter() });
            Field(T.Or("lblZip", "Postcode"), Beside(Bound(new TextBox(), TextBox.TextProperty, nameof(Vm.Zip)), Label(nameof(Vm.ZipCityCount)), lUnknown));
            var lCity = new ComboBox { IsEditable = true };
            lCity.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(Vm.ZipCities)));
            lCity.LostFocus += (s, e) => Vm.CityValidated();
            Field(T.Or("lblCity", "Gemeente"), Bound(lCity, ComboBox.TextProperty, nameof(Vm.City)));
            Text(T.Or("lblCountry", "Land"), nameof(Vm.Country));
            Choice(T.Or("lblClub", "Club"), nameof(Vm.Clubs), nameof(Vm.Club));
            Choice(T.Or("lblGroup", "Groep"), nameof(Vm.Groups), nameof(Vm.Group));
            var lColor = new ComboBox { DisplayMemberPath = nameof(EmployeeColorVm.Text), SelectedValuePath = nameof(EmployeeColorVm.Argb) };
            lColor.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(Vm.Palette)));
            Field(T.Or("lblColor", "Kleur"), Bound(lColor, System.Windows.Controls.Primitives.Selector.SelectedValueProperty, nameof(Vm.ColorId)));
            Choice(T.Or("lblAccess", "Toegang"), nameof(Vm.AccessGroups), nameof(Vm.Access));
            Text(T.Or("lblBarcode", "Barcode"), nameof(Vm.Barcode));
            Text(T.Or("lblLoginCode", "Inlogcode"), nameof(Vm.LoginCode));
            Field(T.Or("lblActive", "Actief"), Bound(new CheckBox(), ToggleButtonChecked, nameof(Vm.Active)));
            Field(T.Or("lblManualCheckIn", "Manueel inchecken"), Bound(new CheckBox(), ToggleButtonChecked, nameof(Vm.ManualCheckIn)));
            Field(T.Or("lblSchedule", "Uurrooster"), Bound(new CheckBox(), ToggleButtonChecked, nameof(Vm.Schedule)));
            Field(T.Or("lblEmployedSince", "In dienst sinds"), Bound(new DatePicker(), DatePicker.SelectedDateProperty, nameof(Vm.EmployedSince)));
            Text(T.Or("lblContractHours", "Contracturen"), nameof(Vm.ContractHours));
            Text(T.Or("lblHourlyWage", "Uurloon"), nameof(Vm.HourlyWage));
            ((FrameworkElement)_form.Children[_form.Children.Count - 1]).SetBinding(IsEnabledProperty, new Binding(nameof(Vm.CanSeeWage)));
            var lNote = new DockPanel();
            var lStamp = Button(T.Or("btnAddNote", "Datum"), () => Vm.AppendNote(), nameof(Vm.CanUpdate));
            lStamp.Margin = new Thickness(8, 0, 0, 0);
            DockPanel.SetDock(lStamp, Dock.Right);
            lNote.Children.Add(lStamp);
            lNote.Children.Add(Bound(new TextBox { AcceptsReturn = true, MinHeight = 60, TextWrapping = TextWrapping.Wrap }, TextBox.TextProperty, nameof(Vm.Note)));
            Field(T.Or("lblNote", "Memo"), lNote);
            Field(T.Or("lblBankAccount", "Bankrekening"), Label(nameof(Vm.AccountText)));
            Field(T.Or("lblCompany", "Bedrijf"), Label(nameof(Vm.CompanyText)));
            Field(T.Or("lblCreatedOn", "Aangemaakt op"), Label(nameof(Vm.CreatedOnText)));
            Field(T.Or("lblLastVisit", "Laatste bezoek"), Label(nameof(Vm.LastVisitText)));

            var lButtons = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(16, 0, 16, 16) };
            lButtons.Children.Add(Button(T.Or("btnSave", "Opslaan"), () => Vm.Save(), nameof(Vm.CanSave)));
            lButtons.Children.Add(Button(T.Or("btnNew", "Nieuw"), () => NewRequested?.Invoke(), nameof(Vm.CanUpdate)));
            lButtons.Children.Add(Button(T.Or("btnDelete", "Verwijderen"), () => Vm.Delete(), nameof(Vm.CanDelete)));
            lButtons.Children.Add(Button(T.Or("lblBankAccount", "Bankrekening"), () => { if (EmployeeSepaWindow.Open(Window.GetWindow(this), aUser, Vm.CurrentEmployee)) Vm.AfterBankOrCompany(); }, nameof(Vm.HasEmployee)));
            lButtons.Children.Add(Button(T.Or("lblCompany", "Bedrijf"), () => { if (MemberCompanyWindow.Open(Window.GetWindow(this), aUser, Vm.CurrentEmployee)) Vm.AfterBankOrCompany(); }, nameof(Vm.HasEmployee)));
            lButtons.Children.Add(Button(T.Or("lblFingerPrint", "Vingerafdruk"), () => FingerPrintWindow.ShowFor(Window.GetWindow(this), aUser, Vm.CurrentEmployee), nameof(Vm.HasEmployee)));

            var lRoot = new DockPanel();
            var lTitle = new TextBlock { FontSize = 18, FontWeight = FontWeights.Bold, Margin = new Thickness(16, 16, 16, 0) };
            lTitle.SetBinding(TextBlock.TextProperty, new Binding(nameof(Vm.HeaderTitle)));
            DockPanel.SetDock(lTitle, Dock.Top);
            lRoot.Children.Add(lTitle);
            DockPanel.SetDock(lButtons, Dock.Bottom);
            lRoot.Children.Add(lButtons);
            lButtons.Children.Add(Button("|<", () => Vm.GoFirst(), nameof(Vm.CanPrev)));
            lButtons.Children.Add(Button("<", () => Vm.GoPrevious(), nameof(Vm.CanPrev)));
            lButtons.Children.Add(Button(">", () => Vm.GoNext(), nameof(Vm.CanNext)));
            lButtons.Children.Add(Button(">|", () => Vm.GoLast(), nameof(Vm.CanNext)));
            lButtons.Children.Add(Label(nameof(Vm.NavText)));
            lButtons.Children.Add(Button(T.Or("btnRefresh", "Vernieuwen"), () => Vm.Refresh(), nameof(Vm.HasEmployee)));
            lButtons.Children.Add(Button(T.Or("btnInvite", "Uitnodigen"), () => Vm.Invite(), nameof(Vm.HasEmployee)));
            lButtons.Children.Add(Button(T.Or("btnUnlinkBarcode", "Barcode loskoppelen"), () => Vm.UnlinkBarcode(), nameof(Vm.CanUnlinkBarcode)));

            // The record's lists: clubs, working times, tasks and leave, each loaded by the view-model.
            var lTabs = new TabControl();
            lTabs.Items.Add(new TabItem { Header = T.Or("lblGeneral", "Algemeen"), Content = new ScrollViewer { Content = _form, VerticalScrollBarVisibility = ScrollBarVisibility.Auto } });
            // The clubs: the tick that puts the employee in the club (while the record may be changed), and its name.
            var lClubTick = new FrameworkElementFactory(typeof(CheckBox));
            lClubTick.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lClubTick.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty, new Binding(nameof(EmployeeClubVm.IsChecked)) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            lClubTick.SetBinding(IsEnabledProperty, new Binding("DataContext." + nameof(Vm.CanUpdate)) { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1) });
            lTabs.Items.Add(Tab(nameof(Vm.ClubsCaption), nameof(Vm.ClubRows), false, null,
                new DataGridTemplateColumn { Width = 40, CellTemplate = new DataTemplate { VisualTree = lClubTick } },
                Column(T.Or("lblClub", "Club"), nameof(EmployeeClubVm.Name), null, true, new DataGridLength(1, DataGridLengthUnitType.Star))));
            // The time lines: the club, picked from the time clubs, which also hold the clubs no longer active; in and
            // out as text; the duration; the message; the location.
            TabItem lTimeTab = Tab(null, nameof(Vm.TimeRows), true, T.Or("lblTime", "Uren"),
                new DataGridComboBoxColumn { Header = T.Or("lblClub", "Club"), Width = 160, ItemsSource = Vm.TimeClubs, DisplayMemberPath = nameof(SearchChoice.Text), SelectedValuePath = nameof(SearchChoice.Id), SelectedValueBinding = new Binding(nameof(EmployeeTimeVm.OwnerId)) { Mode = BindingMode.TwoWay } },
                Column(T.Or("lblCheckIn", "Check-in"), nameof(EmployeeTimeVm.CheckInText), null, false, new DataGridLength(130)),
                Column(T.Or("lblCheckOut", "Check-out"), nameof(EmployeeTimeVm.CheckOutText), null, false, new DataGridLength(130)),
                Column(T.Or("lblDuration", "Duur"), nameof(EmployeeTimeVm.Duration), null, true, new DataGridLength(70)),
                Column(T.Or("lblmessage", "Bericht"), nameof(EmployeeTimeVm.Message), null, false, new DataGridLength(1, DataGridLengthUnitType.Star)),
                Column(T.Or("lblLocation", "Locatie"), nameof(EmployeeTimeVm.Location), null, true, new DataGridLength(120)));
            var lTime = (DataGrid)((DockPanel)lTimeTab.Content).Children[0];
            Bar(lTimeTab, new PeriodFilter { Selection = Vm.Period },
                Button(T.Or("btnAdd", "Toevoegen"), () => Vm.AddTime(), nameof(Vm.CanUpdate)),
                Button(T.Or("btnDelete", "Verwijderen"), () => Vm.RemoveTime(lTime.SelectedItems.OfType<EmployeeTimeVm>().ToList()), nameof(Vm.CanUpdate)),
                Button(T.Or("btnSave", "Opslaan"), () => Vm.Save(), nameof(Vm.CanSaveTime)),
                Label(nameof(Vm.TimeCountText)), Label(nameof(Vm.TimeTotal)));
            lTabs.Items.Add(lTimeTab);
            DataGrid lTasks = null;
            // The tasks: done or not (a double click turns it), the subject, when it is due, and who made it when.
            TabItem lTaskTab = Tab(nameof(Vm.TasksCaption), nameof(Vm.TaskRows), false, null,
                new DataGridCheckBoxColumn { Header = T.Or("lblFinished", "Afgewerkt"), Width = 80, Binding = new Binding(nameof(EmployeeTaskVm.IsFinished)) { Mode = BindingMode.OneWay } },
                Column(T.Or("lblsubject", "Onderwerp"), nameof(EmployeeTaskVm.Subject), null, true, new DataGridLength(1, DataGridLengthUnitType.Star)),
                Column(T.Or("lblDueDate", "Vervaldatum"), nameof(EmployeeTaskVm.DueDate), "dd/MM/yyyy", true, new DataGridLength(100)),
                Column(T.Or("lblCreatedOn", "Aangemaakt op"), nameof(EmployeeTaskVm.CreatedOn), "dd/MM/yyyy HH:mm", true, new DataGridLength(130)),
                Column(T.Or("lblCreatedBy", "Aangemaakt door"), nameof(EmployeeTaskVm.CreatedBy), null, true, new DataGridLength(140)));
            lTasks = (DataGrid)((DockPanel)lTaskTab.Content).Children[0];
            lTasks.MouseDoubleClick += (s, e) => { if (lTasks.SelectedItem is EmployeeTaskVm lTask) Vm.ToggleTask(lTask); };
            Bar(lTaskTab, Button(T.Or("btnDelete", "Verwijderen"), () => Vm.RemoveTasks(lTasks.SelectedItems.OfType<EmployeeTaskVm>().ToList()), nameof(Vm.CanTasks)));
            lTabs.Items.Add(lTaskTab);
            // The leave requests: type, period, days asked, where they stand, and who recorded them.
            TabItem lLeaveTab = Tab(nameof(Vm.LeaveCaption), nameof(Vm.AbsenceRows), false, null,
                Column(T.Or("lbltype", "Type"), nameof(EmployeeAbsenceVm.TypeText), null, true, new DataGridLength(140)),
                Column(T.Or("lblFrom", "Van"), nameof(EmployeeAbsenceVm.From), "dd/MM/yyyy", true, new DataGridLength(100)),
                Column(T.Or("lblTo", "Tot"), nameof(EmployeeAbsenceVm.To), "dd/MM/yyyy", true, new DataGridLength(100)),
                Column(T.Or("lblDays", "Dagen"), nameof(EmployeeAbsenceVm.Days), null, true, new DataGridLength(70)),
                Column(T.Or("lblstatus", "Status"), nameof(EmployeeAbsenceVm.StatusText), null, true, new DataGridLength(120)),
                Column(T.Or("lblRecordedBy", "Ingevoerd door"), nameof(EmployeeAbsenceVm.RecordedBy), null, true, new DataGridLength(1, DataGridLengthUnitType.Star)));
            var lLeave = (DataGrid)((DockPanel)lLeaveTab.Content).Children[0];
            var lYear = new ComboBox { MinWidth = 80, Margin = new Thickness(0, 0, 8, 0) };
            lYear.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(nameof(Vm.LeaveYears)));
            lYear.SetBinding(System.Windows.Controls.Primitives.Selector.SelectedItemProperty, new Binding(nameof(Vm.LeaveYear)) { Mode = BindingMode.TwoWay });
            Bar(lLeaveTab, lYear,
                Button(T.Or("btnApprove", "Goedkeuren"), () => { if (lLeave.SelectedItem is EmployeeAbsenceVm lRow) Vm.DecideAbsence(lRow, true); }, nameof(Vm.CanLeave)),
                Button(T.Or("btnDeny", "Weigeren"), () => { if (lLeave.SelectedItem is EmployeeAbsenceVm lRow) Vm.DecideAbsence(lRow, false); }, nameof(Vm.CanLeave)));
            // The year's tiles, and the box that sets the employee's own allowance for that year.
            var lAllowance = new TextBox { MinWidth = 60, Margin = new Thickness(0, 0, 8, 0) };
            Vm.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Vm.LeaveAllowanceText)) lAllowance.Text = Vm.CurrentAllowance; };
            var lDefault = new TextBlock { Text = "(" + T.Or("lblDefault", "standaard") + ")", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 16, 0) };
            lDefault.SetBinding(VisibilityProperty, new Binding(nameof(Vm.LeaveAllowanceIsDefault)) { Converter = new BooleanToVisibilityConverter() });
            Bar(lLeaveTab,
                Label(null, T.Or("lblLeaveAllowance", "Recht")), Label(nameof(Vm.LeaveAllowanceText)), lDefault,
                Label(null, T.Or("lblLeaveUsed", "Opgenomen")), Label(nameof(Vm.LeaveUsedText)),
                Label(null, T.Or("lblLeaveRemaining", "Saldo")), Label(nameof(Vm.LeaveRemainingText)),
                Label(null, T.Or("lblPending", "In aanvraag")), Label(nameof(Vm.LeavePendingText)),
                Label(null, T.Or("lblTasksSickness", "Ziekte")), Label(nameof(Vm.LeaveSickText)),
                lAllowance, Button(T.Or("btnSetAllowance", "Recht instellen"), () => Vm.SetAllowance(lAllowance.Text), nameof(Vm.CanLeave)));
            lTabs.Items.Add(lLeaveTab);
            lRoot.Children.Add(lTabs);
            Content = lRoot;
        }

        private static void Bar(TabItem aTab, params UIElement[] aParts)
        {
            var lBar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(8, 0, 8, 8) };
            foreach (UIElement lPart in aParts) lBar.Children.Add(lPart);
            DockPanel.SetDock(lBar, Dock.Bottom);
            ((DockPanel)aTab.Content).Children.Insert(0, lBar);
        }

        private static TextBlock Label(string aPath, string aText = null)
        {
            var lLabel = new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 8, 0) };
            if (aPath != null) lLabel.SetBinding(TextBlock.TextProperty, new Binding(aPath));
            return lLabel;
        }

        /// <summary>The last field turns red while its view-model flag says a save asked for it.</summary>
        private void Red(string aFlagPath)
        {
            var lStyle = new Style(typeof(TextBox), TryFindResource(typeof(TextBox)) as Style);
            var lTrigger = new DataTrigger { Binding = new Binding(aFlagPath), Value = true };
            lTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Red));
            lStyle.Triggers.Add(lTrigger);
            ((FrameworkElement)_form.Children[_form.Children.Count - 1]).Style = lStyle;
        }

        private static DockPanel Beside(FrameworkElement aEditor, params FrameworkElement[] aAfter)
        {
            var lPanel = new DockPanel();
            foreach (FrameworkElement lPart in aAfter)
            {
                lPart.Margin = new Thickness(8, 0, 0, 0);
                DockPanel.SetDock(lPart, Dock.Right);
                lPanel.Children.Add(lPart);
            }
            lPanel.Children.Add(aEditor);
            return lPanel;
        }

        private void AddPicture()
        {
            var lDialog = new Microsoft.Win32.OpenFileDialog { Filter = "Images|*.jpg;*.jpeg;*.png;*.bmp;*.gif" };
            if (lDialog.ShowDialog(Window.GetWindow(this)) != true) return;
            try
            {
                byte[] lBytes = System.IO.File.ReadAllBytes(lDialog.FileName);
                System.Drawing.Image lImage;
                using (var lStream = new System.IO.MemoryStream(lBytes))
                using (System.Drawing.Image lLoaded = System.Drawing.Image.FromStream(lStream))
                    lImage = new System.Drawing.Bitmap(lLoaded);
                RecordPhotoWindow.EditNew(Window.GetWindow(this), Vm, lImage, lBytes);
            }
            catch (Exception ex) { MessageDialog.Warn(Window.GetWindow(this), ex.Message); }
        }

        private static TabItem Tab(string aCaptionPath, string aRowsPath, bool aEditable, string aCaption, params DataGridColumn[] aColumns)
        {
            var lGrid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = !aEditable, CanUserAddRows = false, Margin = new Thickness(8) };
            foreach (DataGridColumn lColumn in aColumns) lGrid.Columns.Add(lColumn);
            lGrid.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(aRowsPath));
            var lPanel = new DockPanel();
            lPanel.Children.Add(lGrid);
            var lTab = new TabItem { Content = lPanel };
            if (aCaptionPath != null) lTab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(aCaptionPath));
            else lTab.Header = aCaption;
            return lTab;
        }

        /// <summary>A text column of a list tab; aFormat formats a date.</summary>
        private static DataGridTextColumn Column(string aHeader, string aPath, string aFormat, bool aReadOnly, DataGridLength aWidth)
        {
            return new DataGridTextColumn
            {
                Header = aHeader, Width = aWidth, IsReadOnly = aReadOnly,
                Binding = new Binding(aPath) { Mode = aReadOnly ? BindingMode.OneWay : BindingMode.TwoWay, StringFormat = aFormat }
            };
        }

        private static readonly DependencyProperty ToggleButtonChecked = System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty;

        private static T Bound<T>(T aControl, DependencyProperty aProperty, string aPath) where T : FrameworkElement
        {
            aControl.SetBinding(aProperty, new Binding(aPath) { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            return aControl;
        }

        private void Text(string aCaption, string aPath) => Field(aCaption, Bound(new TextBox(), TextBox.TextProperty, aPath));

        private void Choice(string aCaption, string aItems, string aSelected)
        {
            var lCombo = new ComboBox { DisplayMemberPath = nameof(SearchChoice.Text) };
            lCombo.SetBinding(ItemsControl.ItemsSourceProperty, new Binding(aItems));
            Field(aCaption, Bound(lCombo, System.Windows.Controls.Primitives.Selector.SelectedItemProperty, aSelected));
        }

        private void Field(string aCaption, FrameworkElement aEditor)
        {
            int lRow = _form.RowDefinitions.Count;
            _form.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var lLabel = new TextBlock { Text = aCaption, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 4, 8, 4) };
            aEditor.Margin = new Thickness(0, 4, 0, 4);
            aEditor.SetBinding(IsEnabledProperty, new Binding(nameof(Vm.CanUpdate)));
            Grid.SetRow(lLabel, lRow);
            Grid.SetRow(aEditor, lRow);
            Grid.SetColumn(aEditor, 1);
            _form.Children.Add(lLabel);
            _form.Children.Add(aEditor);
        }

        private static Button Button(string aText, Action aClick, string aEnabledPath)
        {
            var lButton = new Button { Content = aText, MinWidth = 100, Margin = new Thickness(0, 0, 8, 0) };
            lButton.SetBinding(IsEnabledProperty, new Binding(aEnabledPath));
            lButton.Click += (s, e) => aClick();
            return lButton;
        }

        object IRecordTab.RecordKey => Vm.HasEmployee ? (object)Vm.EmployeeId : null;

        string IRecordTab.TabCaption => Vm.TabCaption;

        Brush IRecordTab.TabDot => null;

        string IRecordTab.TabInitials => Vm.TabInitials;

        event Action IRecordTab.TabChanged
        {
            add { Vm.StateChanged += value; }
            remove { Vm.StateChanged -= value; }
        }

        bool IRecordTab.CanClose() => Vm.CheckChanged();
    }
}
