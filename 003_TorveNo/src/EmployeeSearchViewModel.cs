/*
 * Turns the filter fields into a list of FilterKeyValueOperator conditions and returns a deferred
 * function that runs SearchQueries.Employees and maps each DataRow to an EmployeeSearchRow. The
 * constructor caches the user's access groups and employee groups, both in dictionaries and in
 * tick-box lists. ToRow later resolves names and colours from those dictionaries. A row whose
 * access or group id was not cached therefore shows an empty name and no colour. KeyOf, Sort and
 * OnCountChanged plug this search into SearchViewModelBase.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>One matching employee — the columns the list shows.</summary>
    public class EmployeeSearchRow
    {
        /// <summary>
        /// Used by KeyOf and Sort; 0 when emp_id is null.
        /// </summary>
        public int Id { get; set; }
        public bool Active { get; set; }
        public string? Barcode { get; set; }
        public string GroupName { get; set; }
        /// <summary>
        /// Never null: empty when the row's access id is not in _access.
        /// </summary>
        public string AccessName { get; set; }

        // the colour of this employee's access rights — back and fore
        public System.Windows.Media.Brush? AccessBack { get; set; }
        /// <summary>
        /// Null, together with AccessBack, when the access id is unknown or building the colours
        /// failed.
        /// </summary>
        public System.Windows.Media.Brush? AccessFore { get; set; }
        public string? Name { get; set; }
        public string? FirstName { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string? Street { get; set; }
        public DateTime? Birthday { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string? Telephone { get; set; }
        public string? Mobile { get; set; }
        public string? Email { get; set; }
        public string? Note { get; set; }
        public bool Male { get; set; }
        public DateTime? LastVisit { get; set; }
        public string? AccountNumber { get; set; }
        public string? VatNumber { get; set; }
        public string? CreatedBy { get; set; }
    }

    /// <summary>Employee search as one row per employee.
    /// Filters: name starts with, employee number (from/to, or =, &gt;, &lt;), access rights and groups (tick boxes), active only.</summary>
    public class EmployeeSearchViewModel : SearchViewModelBase<EmployeeSearchRow>
    {
        /// <summary>
        /// Keyed by access group id, holding only ids above 0, and filled once in the constructor.
        /// ToRow reads each group's Description and Color from it.
        /// </summary>
        private readonly Dictionary<int, AccessGroup> _access = new Dictionary<int, AccessGroup>();
        /// <summary>
        /// Group id to description, filled once in the constructor and read by ToRow for GroupName.
        /// </summary>
        private readonly Dictionary<int, string> _groups = new Dictionary<int, string>();

        /// <summary>The access rights choices, ticked in the panel.</summary>
        public ObservableCollection<MultiSelectItem> AccessItems { get; } = new ObservableCollection<MultiSelectItem>();

        /// <summary>The employee groups choices, ticked in the panel.</summary>
        public ObservableCollection<MultiSelectItem> GroupItems { get; } = new ObservableCollection<MultiSelectItem>();

        /// <summary>
        /// Every text setter turns null into "", so PrepareQuery can trim these fields without a
        /// null check.
        /// </summary>
        private string _name = "";
        /// <summary>Filter: the employee name starts with this.</summary>
        public string Name { get => _name; set => Set(ref _name, value ?? ""); }

        /// <summary>
        /// Passed unchanged to AddNumber along with both numbers.
        /// </summary>
        private string _idOp = "";
        /// <summary>Filter on the employee number: blank means between, or one of = &gt; &lt;.</summary>
        public string IdOp { get => _idOp; set => Set(ref _idOp, value ?? ""); }

        private string _id = "";
        /// <summary>The employee number.</summary>
        public string EmpId { get => _id; set => Set(ref _id, value ?? ""); }

        private string _id2 = "";
        /// <summary>The employee number, to.</summary>
        public string EmpId2 { get => _id2; set => Set(ref _id2, value ?? ""); }

        /// <summary>
        /// ClearFilters sets this to true, so a new screen searches active employees only.
        /// </summary>
        private bool _onlyActive;
        /// <summary>Tick: only active employees.</summary>
        public bool OnlyActive { get => _onlyActive; set => Set(ref _onlyActive, value); }

        // the tasks button: rows found and the user may add tasks
        public bool CanTasks => HasRows && (Emp?.AllowTasks ?? false);

        public override string Title => T.Get("BTNEMPLOYEES");
        public override string ExportName => T.Get("BTNEMPLOYEES");
        protected override string CountKey => "lblEmpsFound";
        protected override bool ExcelAllowed => true;

        public EmployeeSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            // With a null user, both tick lists stay empty and ClearFilters still runs.
            if (aUser != null)
            {
                // every access right, sorted by description
                try
                {
                    // Ids of 0 or below are skipped, and entries are sorted by description,
                    // ignoring case, under the current culture. For a repeated id, the dictionary
                    // keeps the last group while AccessItems gets one entry for each.
                    foreach (AccessGroup lAccess in aUser.AccessGroups.Cast<AccessGroup>()
                                                                       .Where(a => a.Id > 0)
                                                                       .OrderBy(a => a.Description, StringComparer.CurrentCultureIgnoreCase))
                    {
                        _access[lAccess.Id] = lAccess;
                        AccessItems.Add(new MultiSelectItem { Id = lAccess.Id, Text = lAccess.Description });
                    }
                }
                catch { }
                // As above, any exception ends loading and is swallowed, keeping the groups added
                // before it.
                try
                {
                    foreach (EmployeeGroup lGroup in aUser.EmployeeGroups.Cast<EmployeeGroup>()
                                                                          .Where(g => g.Id > 0)
                                                                          .OrderBy(g => g.Description, StringComparer.CurrentCultureIgnoreCase))
                    {
                        _groups[lGroup.Id] = lGroup.Description;
                        GroupItems.Add(new MultiSelectItem { Id = lGroup.Id, Text = lGroup.Description });
                    }
                }
                catch { }
            }
            ClearFilters();
        }

        public override void ClearFilters()
        {
            // Each assignment goes through its setter, so Set runs once for each of the four
            // fields.
            Name = IdOp = EmpId = EmpId2 = string.Empty;
            OnlyActive = true;
            Untick(AccessItems, GroupItems);
        }

        protected override Func<IEnumerable<EmployeeSearchRow>> PrepareQuery()
        {
            var lFilters = new List<FilterKeyValueOperator>();
            // The trimmed name plus "%" becomes a Like pattern. For example, " Jan " gives "Jan%",
            // which matches names beginning with Jan. A blank or whitespace-only name adds no
            // filter.
            if (_name.Trim().Length > 0) lFilters.Add(new FilterKeyValueOperator("NAME", _name.Trim() + "%", FilterOperatorType.Like));
            AddNumber(lFilters, "EMPID", _idOp, _id, _id2);
            // A null result from InList adds no ACCESSID condition; the same holds for groups
            // below.
            string lAccess = InList(AccessItems);
            if (lAccess != null) lFilters.Add(new FilterKeyValueOperator("ACCESSID", lAccess, FilterOperatorType.In));
            string lGroup = InList(GroupItems);
            if (lGroup != null) lFilters.Add(new FilterKeyValueOperator("GROUPID", lGroup, FilterOperatorType.In));
            // When unticked, no ACTIVE condition is added, so both active and inactive employees
            // are returned.
            if (_onlyActive) lFilters.Add(new FilterKeyValueOperator("ACTIVE", 1, FilterOperatorType.Equals));

            // User and ClubId are read now into locals, so the returned function uses these values
            // even if the properties change before it runs.
            var lUser = User;
            var lClub = ClubId;
            // Nothing is queried here; the database is hit only when the returned function is
            // invoked.
            return () => SearchQueries.Employees(lUser, lClub, lFilters).Rows.Cast<System.Data.DataRow>().Select(ToRow).ToList();
        }

        protected override object KeyOf(EmployeeSearchRow aRow) => aRow.Id;
        protected override IEnumerable<EmployeeSearchRow> Sort(IEnumerable<EmployeeSearchRow> aRows) => aRows.OrderBy(r => r.Id);
        /// <summary>
        /// Raising CanTasks here lets the Tasks button update its state whenever the base class
        /// reports a count change.
        /// </summary>
        protected override void OnCountChanged(IList<EmployeeSearchRow> aSelected) => OnPropertyChanged(nameof(CanTasks));

        private EmployeeSearchRow ToRow(System.Data.DataRow r)
        {
            // A null access_id becomes 0. Because _access holds only ids above 0, such rows get no
            // access name or colour.
            var lAccessId = SearchRowValues.I(r, "access_id") ?? 0;
            var lGroupId = SearchRowValues.I(r, "group_id") ?? 0;
            System.Windows.Media.Brush? lBack = null, lFore = null;
            if (_access.TryGetValue(lAccessId, out var lAccess))
            {
                // Pill turns the group's Color into background and foreground brushes; if it
                // throws, both stay null.
                try { (lBack, lFore) = SearchRowValues.Pill(lAccess.Color); } catch { }
            }
            return new EmployeeSearchRow
            {
                Id = SearchRowValues.I(r, "emp_id") ?? 0,
                Active = SearchRowValues.B(r, "active"),
                Barcode = SearchRowValues.S(r, "barcode"),
                GroupName = _groups.TryGetValue(lGroupId, out var g) ? g : "",
                AccessName = lAccess?.Description ?? "",
                AccessBack = lBack,
                AccessFore = lFore,
                Name = SearchRowValues.S(r, "name"),
                FirstName = SearchRowValues.S(r, "firstname"),
                Zip = SearchRowValues.S(r, "zip"),
                City = SearchRowValues.S(r, "city"),
                Street = SearchRowValues.S(r, "street"),
                Birthday = SearchRowValues.D(r, "birthday"),
                CreatedOn = SearchRowValues.D(r, "created_on"),
                Telephone = SearchRowValues.S(r, "telephone_nbr"),
                Mobile = SearchRowValues.S(r, "mobile_nbr"),
                Email = SearchRowValues.S(r, "email_address"),
                Note = SearchRowValues.S(r, "note"),
                Male = SearchRowValues.B(r, "male"),
                LastVisit = SearchRowValues.D(r, "last_visit"),
                AccountNumber = SearchRowValues.S(r, "fin_account_nbr"),
                VatNumber = SearchRowValues.S(r, "fin_vat_nbr"),
                CreatedBy = SearchRowValues.S(r, "created_by"),
            };
        }
    }
}
