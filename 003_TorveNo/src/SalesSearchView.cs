/*
 * Runs the Search Leads screen: the view turns grid clicks, the Delete button and the Message
 * menus into events, dialogs and message windows, while the view model holds the filter fields and
 * turns them into a search. PrepareQuery reads the current form state into a list of column, value
 * and operator filters and returns a function that runs the query and maps each returned data row
 * through ToRow into a grid row. Opening a lead always passes the lead id together with the ids of
 * every row now in the grid. Deleting passes three checks in the view (selection, right,
 * confirmation) before the view model removes each lead and its grid row.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Search Leads screen: search fields on top, matching leads in the grid
    /// below. The Id column opens the lead, the first-name column opens it in
    /// its own window.
    /// </summary>
    public partial class SalesSearchView
    {
        /// <summary>
        /// Both open events carry the chosen lead id first, then the ids of all grid rows in grid
        /// order, taken from AllIds at the moment of the click.
        /// </summary>
        public event Action<int, List<int>> OpenLead;
        public event Action<int, List<int>> OpenLeadWindow;
        public event Action<string> NotAvailable;

        private readonly SalesSearchViewModel _vm;
        /// <summary>
        /// The user given to the constructor, handed only to the notification window; the SMS and
        /// e-mail path uses MessageComposer.CurrentUser instead.
        /// </summary>
        private readonly ConnectedUser _pushUser;

        public SalesSearchView(ConnectedUser aUser, ClientSettings aSettings)
        {
            InitializeComponent();
            // The Warn delegate lets the view model show warnings owned by this view's window
            // without holding a reference to the view.
            _vm = new SalesSearchViewModel(aUser)
                { Warn = text => MessageDialog.Warn(Window.GetWindow(this), text) };
            DataContext = _vm;
            _pushUser = aUser;
            // Focus goes to the name box only after the control is loaded, since focusing before
            // that has no visible element to land on.
            Loaded += (_, _) => txtName.Focus();
            // City autocomplete on the Address box, only while it searches by city.
            var lAddressBox = addressField.Children.OfType<TextBox>().FirstOrDefault();
            if (lAddressBox != null)
            {
                // The predicate is checked on use, so autocomplete follows the current choice:
                // with kinds "", City, Street, Zip, choosing Street makes it false and choosing
                // City makes it true.
                CityAutoComplete.Attach(lAddressBox, aUser,
                    () => _vm.AddressKinds.Count > 1 && _vm.AddressKind == _vm.AddressKinds[1]);
            }
        }

        /// <summary>Dashboard shortcuts land on a filtered grid – run at once.</summary>
        public void ShowStatus(int aStatus, Employee aEmployee)
        {
            // Preset must run before SearchNow so the query is built from the newly ticked status
            // and employee, not from the old filters.
            _vm.Preset(aStatus, aEmployee?.Id);
            screen.SearchNow();
        }

        private List<SaleSearchRow> Selected() => screen.Selected<SaleSearchRow>();

        /// <summary>Id column: open the lead.</summary>
        private void Id_Click(object sender, MouseButtonEventArgs e)
        {
            // Rows whose Id is zero or negative open nothing; the same guard is used by every open
            // path.
            if ((sender as FrameworkElement)?.DataContext is SaleSearchRow r && r.Id > 0)
            {
                OpenLead?.Invoke(r.Id, _vm.AllIds());
            }
        }

        /// <summary>First-name column: open the lead in its own window.</summary>
        private void FirstName_Click(object sender, MouseButtonEventArgs e)
        {
            if ((sender as FrameworkElement)?.DataContext is SaleSearchRow r && r.Id > 0)
            {
                OpenLeadWindow?.Invoke(r.Id, _vm.AllIds());
            }
        }

        /// <summary>Opens the lead of a row.</summary>
        private void Row_Open(object aRow)
        {
            // Takes the row object itself rather than a sender, so anything that is not a
            // SaleSearchRow is ignored.
            if (aRow is SaleSearchRow r && r.Id > 0)
            {
                OpenLead?.Invoke(r.Id, _vm.AllIds());
            }
        }

        /// <summary>Delete the selected leads – asks first; the deleted rows
        /// leave the grid.</summary>
        private void Delete_Click(object sender, RoutedEventArgs e)
        {
            // The three checks run in order and each failure returns before anything is deleted:
            // no selection, no delete right, then a declined confirmation.
            var rows = Selected();
            var owner = Window.GetWindow(this);
            if (rows.Count == 0)
            {
                MessageDialog.Warn(owner, T.Get("msgNoRowsSelected"));
                return;
            }
            if (!_vm.CanDelete)
            {
                MessageDialog.Warn(owner, T.Get("msgEmployeeNoAccess"));
                return;
            }
            // The row count is passed both into the message text and to ResolvePlural.
            if (!MessageDialog.Ask(owner, ClubUtilities.ResolvePlural(T.Get("msgAskRemoveSales", rows.Count, "", ""), rows.Count)))
            {
                return;
            }
            // The view model removes each deleted lead from the grid itself.
            _vm.Delete(rows);
        }

        /// <summary>"Message" opens a small menu: SMS (only when allowed),
        /// e-mail or notification for the selected leads.</summary>
        private void Message_Click(object sender, RoutedEventArgs e)
        {
            // The menu is built anew on each click and placed below the Message button, so the SMS
            // item reflects the right as it is now.
            var lMenu = new ContextMenu { PlacementTarget = btnMessage, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
            if (_vm.CanSms)
            {
                AddMenuItem(lMenu, "lblSendSMS", "SMS versturen", "SMS3.png");
            }
            AddMenuItem(lMenu, "lblSendEmail", "E-mail versturen", "New_message.png");
            // AddMenuItem wires every item to SendMessage_Click, so the notification item must
            // drop that handler before adding its own; otherwise one click would open the mail
            // composer and the notification window.
            var lPush = AddMenuItem(lMenu, "lblsendnotification", "Notificatie versturen", "cp_app_2.png");
            lPush.Click -= SendMessage_Click;   // notifications open their own window
            lPush.Click += Notification_Click;
            lMenu.IsOpen = true;
        }

        private MenuItem AddMenuItem(ContextMenu aMenu, string aKey, string aFallback, string aIcon)
        {
            // Header is the translated key or the fallback text; Tag keeps the key, which
            // SendMessage_Click reads to choose SMS or e-mail.
            var lItem = new MenuItem
            {
                Header = T.Or(aKey, aFallback),
                Tag = aKey,
                Icon = new Image { Source = SalesIcons.Get(aIcon), Width = 16, Height = 16 },
            };
            lItem.Click += SendMessage_Click;
            aMenu.Items.Add(lItem);
            return lItem;
        }

        /// <summary>The chosen entry carries its own resource key – "lblSendSMS"
        /// opens SMS, everything else mail.</summary>
        private void SendMessage_Click(object sender, RoutedEventArgs e)
        {
            // Selection is checked again here because the menu can be used after the rows were
            // deselected.
            if (Selected().Count == 0)
            {
                MessageDialog.Warn(Window.GetWindow(this), T.Get("msgNoRowsSelected"));
                return;
            }
            // Only an exact "lblSendSMS" tag gives SMS; any other tag, or none, gives e-mail.
            var lKey = (sender as FrameworkElement)?.Tag as string ?? string.Empty;
            MessageComposer.ToSales(Window.GetWindow(this), MessageComposer.CurrentUser,
                Selected().Select(r => r.Id), lKey == "lblSendSMS" ? MessageKind.Sms : MessageKind.Email);
        }

        /// <summary>Send a notification to the selected leads – own window.</summary>
        private void Notification_Click(object sender, RoutedEventArgs e)
        {
            PushMessageWindow.ForSales(Window.GetWindow(this), _pushUser, Selected().Select(r => r.Id));
        }

        /// <summary>The context menu follows the rights: Delete per the delete
        /// right, Message items when there are rows, SMS only when allowed.</summary>
        private void RowMenu_Opened(object sender, RoutedEventArgs e)
        {
            // Delete needs the delete right and rows; the separator shares its visibility so no
            // separator is left alone when Delete is hidden.
            miDelete.Visibility = _vm.CanDelete ? Visibility.Visible : Visibility.Collapsed;
            var lMessage = _vm.CanMessage;
            // Mail and notification need only rows, SMS needs rows and the SMS right.
            miSms.Visibility = lMessage && _vm.CanSms ? Visibility.Visible : Visibility.Collapsed;
            miMail.Visibility = lMessage ? Visibility.Visible : Visibility.Collapsed;
            miNotification.Visibility = lMessage ? Visibility.Visible : Visibility.Collapsed;
            miSeparator.Visibility = miDelete.Visibility;
        }
    }

    /// <summary>One lead row of the Search Leads grid.</summary>
    public class SaleSearchRow
    {
        public int Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string TypeText { get; set; }
        public string ResultText { get; set; }
        /// <summary>
        /// Raw sale_status value, or -1 when the column is null.
        /// </summary>
        public int Status { get; set; }
        public string StatusText { get; set; }
        /// <summary>Status color painted into the cell.</summary>
        public Brush StatusBack { get; set; }
        /// <summary>
        /// Black or white, picked from the brightness of StatusBack in ToRow.
        /// </summary>
        public Brush StatusFore { get; set; }
        public string Street { get; set; }
        public string EmployeeName { get; set; }
        public string Campaign { get; set; }
        public string City { get; set; }
        public string Zip { get; set; }
        public DateTime? Birthday { get; set; }
        public string Telephone { get; set; }
        public string Mobile { get; set; }
        public string Email { get; set; }
        /// <summary>
        /// True only when the male column holds 1; null or any other value gives false.
        /// </summary>
        public bool Male { get; set; }
        public string Source { get; set; }
        public string SubSource { get; set; }
        public string Reason { get; set; }
        public string SubReason { get; set; }
        public string CreatedBy { get; set; }
        public DateTime? CreatedOn { get; set; }
    }

    /// <summary>The Search Leads form state.</summary>
    public class SalesSearchViewModel : SearchViewModelBase<SaleSearchRow>
    {
        /// <summary>
        /// Result type id to description; ToRow uses it for both the Type and the Result columns.
        /// </summary>
        private readonly Dictionary<int, string> _types = new();
        /// <summary>
        /// Employee id to full name, filled only for ids above zero.
        /// </summary>
        private readonly Dictionary<int, string> _employees = new();
        /// <summary>
        /// Checkbox ids 1 to 4 are not stored status values; PrepareQuery subtracts 2 from each.
        /// </summary>
        public ObservableCollection<MultiSelectItem> StatusItems { get; } = new();
        public ObservableCollection<MultiSelectItem> EmployeeItems { get; } = new();
        public ObservableCollection<MultiSelectItem> ClubItems { get; } = new();
        public PeriodSelection Created { get; } = new(SearchPeriod.None);

        public SalesSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            // Index 0, empty, means no address search; PrepareQuery maps entries 1 to 3 to CITY,
            // STREET and ZIP by comparing the chosen text against these entries, and the city
            // autocomplete checks entry 1.
            AddressKinds = new List<string> { string.Empty, T.Get("lblCity"), T.Get("lblStreet"), T.Get("lblZip") };
            // The order must match the column array in PrepareQuery, which is indexed by the
            // position of the chosen kind; a new kind needs a column at the same position there.
            MultiKinds = new List<string>
            {
                string.Empty, T.Get("lblCampaign"), T.Get("lblmemo"), T.Get("lblemail"),
                T.Get("lblmobile"), T.Get("lblTelephone"), T.Get("lblSalesSource"), T.Get("lblSalesReason"),
            };
            // status filter
            StatusItems.Add(new MultiSelectItem { Id = 1, Text = T.Get("lblNew") });
            StatusItems.Add(new MultiSelectItem { Id = 2, Text = T.Get("lblInterrupted") });
            StatusItems.Add(new MultiSelectItem { Id = 3, Text = T.Get("lblplanned") });
            StatusItems.Add(new MultiSelectItem { Id = 4, Text = T.Get("lblFinished") });
            // With a null user the employee and club lists stay empty and both lookups stay empty,
            // so rows show blank type and employee names.
            if (aUser != null)
            {
                // Only employees with the sales right are offered as filters.
                EmployeeItems = SearchSources.Employees(aUser, e => e.AllowSales);
                ClubItems = SearchSources.Clubs(aUser);
                // A failing lookup is swallowed and leaves the dictionary as far as it got;
                // affected rows then show empty text.
                try
                {
                    foreach (var lEmp in aUser.Employees)
                    {
                        if (lEmp.Id > 0)
                        {
                            _employees[lEmp.Id] = lEmp.FullName;
                        }
                    }
                }
                catch { }
                try
                {
                    foreach (var r in aUser.SaleResultTypes.GetData(false))
                    {
                        // A null description is stored as an empty string.
                        _types[r.result_type] = r.IsNull("description") ? string.Empty : r.description;
                    }
                }
                catch { }
            }
            // ClearFilters runs last so the own-club preselection sees the club list loaded above.
            ClearFilters();
        }

        public override string Title => T.Get("btnSearch") + " Leads";
        public override string ExportName => T.Get("lblSalesSale");
        protected override string CountKey => "lblsalesfound";
        /// <summary>
        /// Export is refused when there is no employee or the export right is off.
        /// </summary>
        protected override bool ExcelAllowed => Emp?.AllowExportPlanner ?? false;

        /// <summary>Delete button and its context menu.</summary>
        public bool CanDelete => HasRows && (Emp?.AllowSalesDelete ?? false);

        /// <summary>Context menu Message block – whenever there are rows, the
        /// SMS item only when SMS is allowed too.</summary>
        public bool CanMessage => HasRows;
        public bool CanSms => Emp?.AllowSms ?? false;

        /// <summary>multi_club_type != 0 shows the Clubs group.</summary>
        public bool ShowClubs => Param("multi_club_type") != "0";

        /// <summary>Search kind options; empty = none.</summary>
        public List<string> AddressKinds { get; }
        public List<string> MultiKinds { get; }

        /// <summary>
        /// Every setter turns null into "", so the Length checks in PrepareQuery never meet null.
        /// </summary>
        private string _name = "", _addressKind = "", _addressText = "";
        private string _multiKind = "", _multiOperator = "", _multiText = "";
        public string Name { get => _name; set => Set(ref _name, value ?? ""); }
        public string AddressKind { get => _addressKind; set => Set(ref _addressKind, value ?? ""); }
        public string AddressText { get => _addressText; set => Set(ref _addressText, value ?? ""); }
        public string MultiKind
        {
            get => _multiKind;
            set
            {
                // Clearing the kind also clears the text and operator, but only when the kind
                // actually changed to empty.
                if (Set(ref _multiKind, value ?? "") && _multiKind.Length == 0)
                {
                    MultiText = "";
                    MultiOperator = "";
                }
            }
        }
        public string MultiOperator { get => _multiOperator; set => Set(ref _multiOperator, value ?? ""); }
        public string MultiText { get => _multiText; set => Set(ref _multiText, value ?? ""); }

        public override void ClearFilters()
        {
            Name = AddressText = MultiText = string.Empty;
            AddressKind = MultiKind = MultiOperator = string.Empty;
            Untick(StatusItems, EmployeeItems, ClubItems);
            Created.Reset();
            // With multi_club_type "1" and an own club, only that club is ticked; for ClubId 7,
            // the item with Id 7 is ticked and all others are unticked.
            if (Param("multi_club_type") == "1" && ClubId > 0)
            {
                foreach (var lItem in ClubItems)
                {
                    lItem.IsChecked = (int)lItem.Id == ClubId;
                }
            }
        }

        /// <summary>Dashboard shortcut – prefill the status and the employee of
        /// the clicked column.</summary>
        public void Preset(int aStatus, int? aEmployeeId)
        {
            // Clearing first keeps earlier filters from combining with the shortcut.
            ClearFilters();
            foreach (var lStatus in StatusItems)
            {
                // aStatus is compared with the checkbox ids 1 to 4, not with stored status values.
                lStatus.IsChecked = (int)lStatus.Id == aStatus;
            }
            // A null employee leaves all employees unticked, as ClearFilters left them.
            if (aEmployeeId != null)
            {
                foreach (var lEmp in EmployeeItems)
                {
                    lEmp.IsChecked = Convert.ToInt32(lEmp.Id) == aEmployeeId;
                }
            }
        }

        protected override Func<IEnumerable<SaleSearchRow>> PrepareQuery()
        {
            // The filters are built now from the form state; the returned function captures this
            // list and the factory, so later edits to the form do not change a query already
            // prepared.
            var lFilters = new List<FilterKeyValueOperator>();
            if (ShowClubs)
            {
                // A null from InList, such as with no ticked club, adds no club filter.
                var lIn = InList(ClubItems);
                if (lIn != null)
                {
                    lFilters.Add(new FilterKeyValueOperator("OWNERID", lIn, FilterOperatorType.In));
                }
            }
            // Only the first ticked employee is used, as an Equals filter; further ticks are
            // ignored.
            var lEmployee = EmployeeItems.FirstOrDefault(i => i.IsChecked);
            if (lEmployee != null)
            {
                lFilters.Add(new FilterKeyValueOperator("EMPLOYEEID", (int)lEmployee.Id, FilterOperatorType.Equals));
            }
            if (Name.Length > 0)
            {
                lFilters.Add(new FilterKeyValueOperator("NAME", Name, FilterOperatorType.Like));
            }
            if (AddressText.Length > 0)
            {
                // The kind is matched by its label text; an empty or unmatched kind gives null, so
                // typed address text then adds no filter.
                var lColumn = AddressKind == AddressKinds[1] ? "CITY"
                    : AddressKind == AddressKinds[2] ? "STREET"
                    : AddressKind == AddressKinds[3] ? "ZIP"
                    : null;
                if (lColumn != null)
                {
                    lFilters.Add(new FilterKeyValueOperator(lColumn, AddressText, FilterOperatorType.Like));
                }
            }
            // Subtracting 2 gives the stored status: New 1 to -1, Interrupted 2 to 0, Planned 3 to
            // 1, Finished 4 to 2; ticking New and Finished sends "(-1,2)".
            var lStatuses = StatusItems.Where(i => i.IsChecked).Select(i => (int)i.Id - 2).ToList();
            if (lStatuses.Count > 0)
            {
                lFilters.Add(new FilterKeyValueOperator("STATUS", "(" + string.Join(",", lStatuses) + ")",
                    FilterOperatorType.In));
            }
            if (MultiText.Length > 0 && MultiKind.Length > 0)
            {
                // Only "<>" gives NotEquals; "=" and an empty operator both give Like.
                var lOperator = MultiOperator == "<>" ? FilterOperatorType.NotEquals : FilterOperatorType.Like;
                // Position 0 is null and never used, because only an index above zero adds a
                // filter; an unknown kind gives IndexOf -1 and is skipped too.
                string[] lColumns = { null, "CAMPAIGN", "NOTE", "EMAIL", "MOBILE", "TELEPHONE", "SOURCE", "REASON" };
                var lIndex = MultiKinds.IndexOf(MultiKind);
                if (lIndex > 0)
                {
                    lFilters.Add(new FilterKeyValueOperator(lColumns[lIndex], MultiText, lOperator));
                }
            }
            // A range adds two inclusive bounds, one for the start and one for the end.
            if (Created.HasRange)
            {
                var (lFrom, lTo) = Created.Range();
                lFilters.Add(new FilterKeyValueOperator("CREATEDONFROM", lFrom, FilterOperatorType.GreaterThanEqual));
                lFilters.Add(new FilterKeyValueOperator("CREATEDONTO", lTo, FilterOperatorType.LessThanEqual));
            }
            var lFactory = User.SaleSaleFactory;
            // Nothing is fetched until the function is called; ToList then runs the query and
            // ToRow for every row at once.
            return () => lFactory.GetDataByQuery(lFilters).Cast<STSALERow>().Select(ToRow).ToList();
        }

        /// <summary>
        /// Rows are matched by lead id.
        /// </summary>
        protected override object KeyOf(SaleSearchRow r) => r.Id;

        /// <summary>
        /// Both rights depend on HasRows, so bindings are told to read them again whenever the
        /// count changes.
        /// </summary>
        protected override void OnCountChanged(IList<SaleSearchRow> aSelected)
        {
            OnPropertyChanged(nameof(CanDelete));
            OnPropertyChanged(nameof(CanMessage));
        }

        private SaleSearchRow ToRow(STSALERow r)
        {
            // The local helpers turn database null into an empty string or null instead of
            // throwing.
            string S(string aName) => r.IsNull(aName) ? string.Empty : Convert.ToString(r[aName]);
            int? I(string aName) => r.IsNull(aName) ? null : Convert.ToInt32(r[aName]);
            DateTime? D(string aName) => r.IsNull(aName) ? null : Convert.ToDateTime(r[aName]);
            string Type(int? id) => id == null || !_types.TryGetValue(id.Value, out var lText) ? string.Empty : lText;
            // A missing status becomes -1 and is still cast to SaleStatusType for the color and
            // text lookups.
            var lStatus = I("sale_status") ?? -1;
            var lType = (SaleStatusType)lStatus;
            var c = Drabezo.TorveNo.BusinessLayer.Colors.GetColorSalesStatus(lType);
            // some background colors (orange, flesh, pastels) need dark text
            var lStatusBrush = new SolidColorBrush(System.Windows.Media.Color.FromRgb(c.R, c.G, c.B));
            // A frozen brush is read-only and can be shared with rendering and other threads.
            lStatusBrush.Freeze();
            // Weighted brightness below 160 counts as a dark background and gets white text: pure
            // red gives 76245 / 1000 = 76, so white; yellow gives 225930 / 1000 = 225, so black.
            var lDarkText = ((c.R * 299 + c.G * 587 + c.B * 114) / 1000) < 160;
            string lStatusText;
            // A failing description lookup leaves the status text empty instead of failing the
            // whole row.
            try { lStatusText = User.SaleSaleFactory.GetResultTypeDescription(lType, T.LanguageId); }
            catch { lStatusText = string.Empty; }
            // The employee name comes from the dictionary built in the constructor; an unknown or
            // null id gives an empty name.
            var lEmployeeId = I("emp_id");
            return new SaleSearchRow
            {
                Id = r.sale_id,
                FirstName = S("firstname"),
                LastName = S("lastname"),
                TypeText = Type(I("sale_source")),   // the Type column = sale_source
                ResultText = Type(I("sale_result")),
                Status = lStatus,
                StatusText = lStatusText,
                StatusBack = lStatusBrush,
                StatusFore = lDarkText ? Brushes.White : Brushes.Black,
                Street = S("street"),
                EmployeeName = lEmployeeId != null && _employees.TryGetValue(lEmployeeId.Value, out var lName) ? lName : string.Empty,
                Campaign = S("campaign"),
                City = S("city"),
                Zip = S("zip"),
                Birthday = D("birthday"),
                Telephone = S("telephone_nbr"),
                Mobile = S("mobile_nbr"),
                Email = S("email_address"),
                Male = I("male") == 1,
                Source = S("prospect_source"),
                SubSource = S("prospect_sub_source"),
                Reason = S("reason"),
                SubReason = S("sub_reason"),
                CreatedBy = S("created_by"),
                CreatedOn = D("created_on"),
            };
        }

        /// <summary>Delete each selected lead, grid updated; returns the number
        /// removed.</summary>
        public async System.Threading.Tasks.Task<int> Delete(IEnumerable<SaleSearchRow> aRows)
        {
            // Only leads the factory reports as deleted are counted and leave the grid; the others
            // stay.
            var lRemoved = 0;
            // The employee's full name is passed to each delete, or an empty string when there is
            // no employee.
            var lBy = Emp?.FullName ?? string.Empty;
            // ToList copies the rows first, so removing entries from Rows cannot disturb the list
            // being walked.
            await RunBulkAsync(T.Or("btnRemove", "Verwijderen"), aRows.ToList(), r =>
            {
                if (User.SaleSaleFactory.Delete(r.Id, lBy))
                {
                    Rows.Remove(r);
                    lRemoved++;
                }
                return true;
            });
            // Passes an empty selection to UpdateCount after the deletes.
            UpdateCount(new List<SaleSearchRow>());
            return lRemoved;
        }

        /// <summary>Every lead currently in the result grid.</summary>
        public List<int> AllIds() => Rows.Select(r => r.Id).ToList();

        /// <summary>Search operator options; empty = none.</summary>
        public static List<string> MultiOperators { get; } = new() { string.Empty, "=", "<>" };
    }
}
