/*
 * Backs an editable sheet for one employee. Load copies an Employee from the business layer into
 * bindable fields, and New fills those fields with defaults. Save validates the fields and writes
 * them back, and the sheet also carries the employee's presence lines, tasks and leave. Load and
 * New set the fields while _loading is on, so the setters do not mark the sheet dirty. After that,
 * edits to the record set _dirty through Dirty(), and edits to presence lines set the separate
 * _timeDirty. Save writes the record, the picture, the login code, the clubs and then the time
 * lines, and it ends by reloading. The view supplies Ask, Warn and Info for prompts, and each
 * public navigation method calls CheckChanged before it moves.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    public class EmployeeViewModel : ObservableObject, IRecordPhoto
    {
        /// <summary>
        /// Supplies the logged-on employee, the current club, parameters, lookup lists and the
        /// factories that every load and save goes through.
        /// </summary>
        private readonly ConnectedUser _user;
        private readonly ClientSettings _settings;
        /// <summary>
        /// Null while the sheet holds a new, unsaved employee. Many derived properties switch on
        /// this, such as HasEmployee, StatusText and CanDelete.
        /// </summary>
        private Employee _employee;
        /// <summary>
        /// True while Load or New fills the fields. The setters still raise change notifications,
        /// but Dirty() and the zip lookup stay quiet during that time.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Pending edits to the employee record itself. Pending presence-line edits are tracked
        /// apart in _timeDirty, and IsDirty and CanSave combine the two.
        /// </summary>
        private bool _dirty;
        /// <summary>
        /// The ids to navigate through, in the caller's order. The field is null when no list of
        /// two or more ids was handed over, and navigation then falls back on database order.
        /// </summary>
        private List<int> _list;

        /// <summary>
        /// Yes/no prompt supplied by the view. Every caller treats a missing Ask as a "no", so
        /// nothing gets saved, deleted or decided without one.
        /// </summary>
        public Func<string, bool> Ask;
        public Action<string> Warn;
        public Action<string> Info;
        public Action<string> NotAvailable;

        /// <summary>
        /// StateChanged fires from RaiseState, after the active flag changes or a new record is
        /// loaded. Deleted fires only after the factory delete has succeeded.
        /// </summary>
        public event Action StateChanged;
        public event Action Deleted;

        // ----------------------------------------------------------------
        //  Lists
        // ----------------------------------------------------------------
        public List<SearchChoice> Genders { get; } = new List<SearchChoice>();

        /// <summary>
        /// Filled once by FillLists in the constructor from the user's lookup data. None of these
        /// lists is refreshed while the sheet lives.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<SearchChoice> Languages { get; } =
            new System.Collections.ObjectModel.ObservableCollection<SearchChoice>();

        public System.Collections.ObjectModel.ObservableCollection<SearchChoice> Clubs { get; } =
            new System.Collections.ObjectModel.ObservableCollection<SearchChoice>();

        public System.Collections.ObjectModel.ObservableCollection<SearchChoice> Groups { get; } =
            new System.Collections.ObjectModel.ObservableCollection<SearchChoice>();

        public System.Collections.ObjectModel.ObservableCollection<SearchChoice> AccessGroups { get; } =
            new System.Collections.ObjectModel.ObservableCollection<SearchChoice>();

        /// <summary>
        /// One checkbox row per club with a positive id. Save rewrites the employee's club links
        /// from the checked rows when ShowClubs is true.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EmployeeClubVm> ClubRows { get; } =
            new System.Collections.ObjectModel.ObservableCollection<EmployeeClubVm>();

        public System.Collections.ObjectModel.ObservableCollection<SearchChoice> TimeClubs { get; } =
            new System.Collections.ObjectModel.ObservableCollection<SearchChoice>();

        /// <summary>
        /// Entry 0 is "none" with Argb 0. The other entries store the same ARGB integer that
        /// ColorId holds, so a palette choice and a loaded colour compare directly.
        /// </summary>
        public List<EmployeeColorVm> Palette { get; } = new List<EmployeeColorVm>();

        // ----------------------------------------------------------------
        //  Constructor
        // ----------------------------------------------------------------
        public EmployeeViewModel(ConnectedUser aUser, ClientSettings aSettings)
        {
            // Both references are set before FillLists, because the lists read _user, and
            // LanguageFor later reads _settings.
            _user = aUser;
            _settings = aSettings;
            FillLists();
            // Subscribed after FillLists so that the list filling cannot trigger it. The handler
            // reacts only to the period selection or its bounds changing.
            Period.PropertyChanged += (s, e) =>
            {
                // Ignored while loading and on a new sheet, since a new sheet has no presence
                // lines to fetch.
                if (_loading || _employee == null) return;
                if (e.PropertyName != "Period" && e.PropertyName != "From" && e.PropertyName != "To") return;
                // Unsaved time lines are offered for saving first. On the save path, Save itself
                // reloads the lines, through Load or LoadTime, so LoadTime is not called a second
                // time.
                if (_timeDirty && CanUpdate && Ask != null && Ask.Invoke(T.Get("msgSaveChanges")))
                {
                    Save();
                    return;
                }
                // Reached when there is nothing to save or the user declines. The lines for the
                // new period replace the current ones, and pending time edits are dropped.
                LoadTime();
            };
        }

        // ================================================================
        //  Permissions and state
        // ================================================================
        private Employee Emp => _user?.CurrentEmployee;

        /// <summary>
        /// Zero when no user or club is known. Param, new time lines, the leave summary and
        /// allowance calls all pass this value on.
        /// </summary>
        int ClubId => _user?.CurrentClub?.Id ?? 0;

        string Param(string aName)
        {
            // Any failure or a null parameter value becomes an empty string. The string checks in
            // ShowClubs, FirstNameMandatory and Save therefore never see null.
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; } catch { return string.Empty; }
        }

        /// <summary>
        /// Rights come from the logged-on employee (Emp), not from the employee on the sheet.
        /// Without a logged-on employee every right is false.
        /// </summary>
        public bool CanUpdate => Emp?.AllowEmployeeUpdate ?? false;
        public bool CanSeeWage => CanUpdate;
        public bool CanTasks => Emp?.AllowTasks ?? false;
        public bool CanSms => Emp?.AllowSms ?? false;

        public bool HasEmployee => _employee != null;
        internal Employee CurrentEmployee => _employee;
        /// <summary>
        /// True after any record edit or time edit, but only for a user with update rights. New
        /// sets _dirty at once, so a fresh sheet can be saved straight away.
        /// </summary>
        public bool CanSave => CanUpdate && (_dirty || _timeDirty);

        /// <summary>
        /// Employee id 1 can never be deleted. FirstNameMandatory and Save also exempt it from the
        /// first-name rule.
        /// </summary>
        public bool CanDelete => HasEmployee && CanUpdate && _employee.Id != 1;

        /// <summary>
        /// The id can be typed only for a new employee. After creation the id comes from the stored
        /// record.
        /// </summary>
        public bool CanEditId => _employee == null && CanUpdate;
        public bool CanCheckIn => HasEmployee && CanUpdate;

        /// <summary>
        /// Any value other than "0" shows the club section, including the empty string that Param
        /// returns on failure.
        /// </summary>
        public bool ShowClubs => Param("multi_club_type") != "0";
        public bool IsDirty => _dirty || _timeDirty;

        public bool FirstNameMandatory
        {
            get
            {
                // Each character of this parameter is a flag. Index 1 is the first name, and Save
                // also reads index 2 for the last name. For example, "0110" makes both mandatory,
                // while "01" makes only the first name mandatory.
                string f = Param("member_mandatory_fields");
                return f.Length > 1 && f[1] == '1' && (_employee == null || _employee.Id != 1);
            }
        }

        /// <summary>
        /// Stops while loading, so that fields filled by Load and New do not count as edits. It
        /// also stops when already dirty, which keeps edits from raising IsDirty and CanSave again
        /// and again.
        /// </summary>
        void Dirty()
        {
            if (_loading || _dirty) return;
            _dirty = true;
            OnPropertyChanged(nameof(IsDirty));
            OnPropertyChanged(nameof(CanSave));
        }

        /// <summary>
        /// Resets only the record flag. Callers clear _timeDirty separately, through SetTimeDirty,
        /// LoadTime or CheckChanged.
        /// </summary>
        void Clean()
        {
            _dirty = false;
            OnPropertyChanged(nameof(IsDirty));
            OnPropertyChanged(nameof(CanSave));
        }

        // ================================================================
        //  Lists
        // ================================================================
        void FillLists()
        {
            // Male comes first on purpose: New and Load fall back on Genders[0]. These four
            // entries do not need a user, so they are added before the null check.
            Genders.Add(new SearchChoice { Id = GenderType.Male, Text = T.Get("chkMale") });
            Genders.Add(new SearchChoice { Id = GenderType.Female, Text = T.Get("chkFemale") });
            Genders.Add(new SearchChoice { Id = GenderType.Others, Text = T.Get("lblothers") });
            Genders.Add(new SearchChoice { Id = GenderType.Unknown, Text = T.Get("lblUnknown") });

            // Without a user only the gender list exists. All other lists stay empty, and so do
            // the palette entries below.
            if (_user == null) return;
            // Each list has its own try/catch. A failure leaves that list as far as it got, and
            // the lists that follow are still filled.
            try
            {
                foreach (Language lLang in _user.Languages)
                    Languages.Add(new SearchChoice { Id = lLang.Id, Text = lLang.Description });
            }
            catch { }
            try
            {
                // Id 0 heads the list as the "all clubs" choice. Save passes the selected Id
                // straight on as the owner club, so choosing it stores 0.
                Clubs.Add(new SearchChoice { Id = 0, Text = T.Or("lblallclubs", "Alle clubs") });
                foreach (Club lClub in _user.Clubs)
                {
                    // TimeClubs holds every club with a positive id, including inactive clubs and
                    // clubs the logged-on employee cannot access, so existing presence lines can
                    // always show their club.
                    if (lClub.Id > 0)
                        TimeClubs.Add(new SearchChoice { Id = lClub.Id, Text = lClub.Description });
                    // The owner-club choice is narrower than TimeClubs. It lists only active
                    // clubs, and only those the logged-on employee may access, unless nobody is
                    // logged on.
                    if (lClub.Id > 0 && lClub.Active && (Emp == null || Emp.HasClubAccess(lClub.Id)))
                        Clubs.Add(new SearchChoice { Id = lClub.Id, Text = lClub.Description });
                }
            }
            catch { }
            try
            {
                foreach (EmployeeGroup lGroup in _user.EmployeeGroups)
                    Groups.Add(new SearchChoice { Id = lGroup.Id, Text = lGroup.Description });
            }
            catch { }
            try
            {
                // The blank entry with Id 0 stands for "no access group". Save turns Id 0 into a
                // null AccessGroupId.
                AccessGroups.Add(new SearchChoice { Id = 0, Text = string.Empty });
                foreach (AccessGroup lAccess in _user.AccessGroups)
                {
                    if (lAccess.Id > 0) AccessGroups.Add(new SearchChoice { Id = lAccess.Id, Text = lAccess.Description });
                }
            }
            catch { }
            try
            {
                // Club id 0 or below gets no checkbox row, which matches the filter on the club
                // lists above.
                foreach (Club lClub in _user.Clubs.Cast<Club>().Where(c => c.Id > 0))
                {
                    EmployeeClubVm lRow = new EmployeeClubVm { Id = lClub.Id, Name = lClub.Description };
                    // Ticking a club row marks the sheet dirty and updates the count in
                    // ClubsCaption. While loading, Dirty() ignores the event.
                    lRow.Changed += () => { Dirty(); OnPropertyChanged(nameof(ClubsCaption)); };
                    ClubRows.Add(lRow);
                }
            }
            catch { }

            // The colours: “none” first, then the palette.
            Palette.Add(new EmployeeColorVm { Argb = 0, Text = T.Or("lblnone", "Geen") });
            // A hex string that ColorConverter cannot parse throws here. This loop has no
            // try/catch, so the exception reaches the constructor.
            foreach (string lHex in ColorPalette.Hex)
            {
                // Converted to System.Drawing so that Argb holds the same signed integer that
                // ToArgb gives and that ColorId stores.
                System.Windows.Media.Color lWin = (System.Windows.Media.Color)
                    System.Windows.Media.ColorConverter.ConvertFromString(lHex);
                System.Windows.Media.SolidColorBrush lBrush = new System.Windows.Media.SolidColorBrush(lWin);
                // A frozen brush cannot be changed afterwards and can be used from other threads,
                // so the palette entries can be shared safely by the UI.
                lBrush.Freeze();
                Palette.Add(new EmployeeColorVm
                {
                    Argb = System.Drawing.Color.FromArgb(lWin.A, lWin.R, lWin.G, lWin.B).ToArgb(),
                    Brush = lBrush, Text = lHex
                });
            }
        }

        // ================================================================
        //  Bound text
        //  Each setter marks the sheet dirty only on a real change.
        // ================================================================
        string _idText = "", _firstName = "", _lastName = "", _initials = "";
        string _email = "", _displayName = "", _mobile = "", _phone = "";
        string _street = "", _zip = "", _city = "", _barcode = "", _loginCode = "", _note = "";
        string _contractHours = "", _hourlyWage = "";

        public string IdText
        {
            get => _idText;
            // The id text is trimmed before comparing, so typing surrounding spaces is no change.
            // Save parses this text only for a new employee.
            set { if (Set(ref _idText, (value ?? "").Trim())) Dirty(); }
        }

        public string FirstName
        {
            get => _firstName;
            // A typed first name clears the red mandatory mark that a failed Save set. The header,
            // summary and photo initials are raised because they are built from the name.
            set { if (Set(ref _firstName, value ?? "")) { if (_firstName.Length > 0) FirstNameRed = false; OnPropertyChanged(nameof(SummaryName)); OnPropertyChanged(nameof(HeaderTitle)); OnPropertyChanged(nameof(PhotoInitials)); Dirty(); } }
        }

        public string LastName
        {
            get => _lastName;
            // Same pattern as FirstName. Clearing the name does not bring the red mark back; only
            // the next Save can set it again.
            set { if (Set(ref _lastName, value ?? "")) { if (_lastName.Length > 0) LastNameRed = false; OnPropertyChanged(nameof(SummaryName)); OnPropertyChanged(nameof(HeaderTitle)); OnPropertyChanged(nameof(PhotoInitials)); Dirty(); } }
        }

        public string Initials
        {
            get => _initials;
            set { if (Set(ref _initials, value ?? "")) { OnPropertyChanged(nameof(PhotoInitials)); Dirty(); } }
        }

        /// <summary>
        /// These selections are objects taken from the lists above. Load and New always pick an
        /// entry from the list, so a bound selector can match it.
        /// </summary>
        SearchChoice _gender, _language, _club, _group, _access;

        public SearchChoice Gender
        {
            get => _gender;
            set { if (Set(ref _gender, value)) Dirty(); }
        }

        DateTime? _birthDate;

        public DateTime? BirthDate
        {
            get => _birthDate;
            // AgeText depends on the date, so it is raised along with it.
            set { if (Set(ref _birthDate, value)) { OnPropertyChanged(nameof(AgeText)); Dirty(); } }
        }

        /// <summary>The age, in square brackets, next to the date of birth.</summary>
        public string AgeText
        {
            get
            {
                // A year of 1900 or earlier is treated as "no birth date". Save stores exactly 1
                // January 1900 when the date is empty, so such a value round-trips as blank.
                if (_birthDate == null || _birthDate.Value.Year <= 1900) return string.Empty;
                int lAge = ClubUtilities.GetAge(_birthDate.Value);
                // A negative age, for example from a birth date in the future, shows nothing
                // rather than "[-1]".
                return lAge < 0 ? string.Empty : $"[{lAge}]";
            }
        }

        public SearchChoice Language
        {
            get => _language;
            set { if (Set(ref _language, value)) Dirty(); }
        }

        public string Email
        {
            get => _email;
            set { if (Set(ref _email, value ?? "")) Dirty(); }
        }

        public string DisplayName
        {
            get => _displayName;
            set { if (Set(ref _displayName, value ?? "")) Dirty(); }
        }

        public string Mobile
        {
            get => _mobile;
            set { if (Set(ref _mobile, value ?? "")) { OnPropertyChanged(nameof(HasMobile)); Dirty(); } }
        }

        /// <summary>
        /// Whitespace alone counts as no mobile number.
        /// </summary>
        public bool HasMobile => _mobile.Trim().Length > 0;

        public string Phone
        {
            get => _phone;
            set { if (Set(ref _phone, value ?? "")) { OnPropertyChanged(nameof(HasPhone)); OnPropertyChanged(nameof(CanClearPhone)); Dirty(); } }
        }

        public bool HasPhone => _phone.Trim().Length > 0;
        /// <summary>
        /// Only users with update rights get the clear action, and only when there is a number to
        /// clear.
        /// </summary>
        public bool CanClearPhone => HasPhone && CanUpdate;

        public string Street
        {
            get => _street;
            set { if (Set(ref _street, value ?? "")) Dirty(); }
        }

        public string Note
        {
            get => _note;
            set { if (Set(ref _note, value ?? "")) Dirty(); }
        }

        public string Barcode
        {
            get => _barcode;
            set { if (Set(ref _barcode, value ?? "")) { OnPropertyChanged(nameof(CanUnlinkBarcode)); Dirty(); } }
        }

        /// <summary>
        /// The automatic barcode has the form "EMP" plus the id, for example "EMP42" for employee
        /// 42. That value cannot be unlinked, because UnlinkBarcode would only restore it.
        /// </summary>
        public bool CanUnlinkBarcode =>
            _employee != null && _barcode.Length > 0 && _barcode != "EMP" + _employee.Id;

        public string LoginCode
        {
            get => _loginCode;
            set { if (Set(ref _loginCode, value ?? "")) Dirty(); }
        }

        public SearchChoice Club
        {
            get => _club;
            set { if (Set(ref _club, value)) Dirty(); }
        }

        public SearchChoice Group
        {
            get => _group;
            set { if (Set(ref _group, value)) Dirty(); }
        }

        public SearchChoice Access
        {
            get => _access;
            set { if (Set(ref _access, value)) Dirty(); }
        }

        // ================================================================
        //  Toggles
        // ================================================================
        bool _active = true, _manualCheckIn, _schedule;

        public bool Active
        {
            get => _active;
            // RaiseState refreshes the status text, the dot colour and the tile state, and it
            // fires StateChanged so the host can update the tab.
            set { if (Set(ref _active, value)) { RaiseState(); Dirty(); } }
        }

        public bool ManualCheckIn
        {
            get => _manualCheckIn;
            set { if (Set(ref _manualCheckIn, value)) Dirty(); }
        }

        public bool Schedule
        {
            get => _schedule;
            set { if (Set(ref _schedule, value)) Dirty(); }
        }

        DateTime? _employedSince;
        string _country = string.Empty;
        List<string> _zipCities = new List<string>();

        /// <summary>Nullable on purpose: it travels as a null when the date field is left empty.</summary>
        public DateTime? EmployedSince
        {
            get => _employedSince;
            set { if (Set(ref _employedSince, value)) Dirty(); }
        }

        public string ContractHours
        {
            get => _contractHours;
            set { if (Set(ref _contractHours, value ?? "")) Dirty(); }
        }

        public string HourlyWage
        {
            get => _hourlyWage;
            set { if (Set(ref _hourlyWage, value ?? "")) Dirty(); }
        }

        /// <summary>
        /// Formatted with a fixed day/month/year pattern under the current culture. No record, or
        /// no creation time, gives an empty string.
        /// </summary>
        public string CreatedOnText => _employee == null ? string.Empty : (_employee.CreatedOn?.ToString("dd/MM/yyyy HH:mm") ?? string.Empty);

        /// <summary>At most three characters, from the initials or else from the names.</summary>
        public string PhotoInitials
        {
            get
            {
                // Typed initials take priority. Otherwise the first letters of the names are used:
                // first name "anna" and last name "de vries" give "AD".
                string lIni = _initials.Trim();
                if (lIni.Length == 0)
                    lIni = (_firstName.Trim().Length > 0 ? _firstName.Trim().Substring(0, 1) : "")
                           + (_lastName.Trim().Length > 0 ? _lastName.Trim().Substring(0, 1) : "");
                // Longer initials are cut to three characters, so "abcd" shows as "ABC".
                return lIni.Length <= 3 ? lIni.ToUpper() : lIni.Substring(0, 3).ToUpper();
            }
        }

        // ================================================================
        //  Contact and address
        // ================================================================
        public string LastVisitText =>
            _employee == null || (_employee.LastVisit?.Year ?? 0) <= 1900
                ? string.Empty
                : _employee.LastVisit.Value.ToString("dd/MM/yyyy HH:mm");

        /// <summary>
        /// Holds a System.Drawing ARGB integer, and 0 means no colour. Load fills it from the
        /// employee, and Save writes it back unchanged.
        /// </summary>
        int _colorId;
        public int ColorId
        {
            get => _colorId;
            set { if (Set(ref _colorId, value)) { OnPropertyChanged(nameof(ColorBrush)); OnPropertyChanged(nameof(HasColor)); Dirty(); } }
        }

        public bool HasColor => _colorId != 0;

        /// <summary>Blank when there is no colour: a filled dot would read as “black”, not as “none”.</summary>
        public System.Windows.Media.Brush ColorBrush
        {
            get
            {
                // Transparent is used instead of a brush built from 0, which would be fully
                // transparent black.
                if (_colorId == 0) return System.Windows.Media.Brushes.Transparent;
                // Only R, G and B are taken from the stored value, and alpha is forced to 255 so
                // that any stored colour draws fully opaque.
                System.Drawing.Color lColor = System.Drawing.Color.FromArgb(_colorId);
                System.Windows.Media.SolidColorBrush lBrush = new System.Windows.Media.SolidColorBrush(
                    System.Windows.Media.Color.FromArgb(255, lColor.R, lColor.G, lColor.B));
                lBrush.Freeze();
                return lBrush;
            }
        }

        /// <summary>
        /// The account number goes through ClubUtilities.CheckAccountNbr, and an exception from
        /// that check counts as "no account".
        /// </summary>
        public bool HasAccount => _employee != null && SafeCheckAccount(_employee.AccountNbr);

        public string AccountText => _employee?.AccountNbr ?? string.Empty;

        public bool HasCompany => _employee != null && !string.IsNullOrEmpty(_employee.CompanyName);
        public string CompanyText => _employee?.CompanyName ?? string.Empty;

        static bool SafeCheckAccount(string a)
        {
            try { return ClubUtilities.CheckAccountNbr(a, false); } catch { return false; }
        }

        /// <summary>Called by the view once a bank or company dialog has stored its part directly.</summary>
        public void AfterBankOrCompany()
        {
            // These four properties read straight from _employee, which the dialogs changed. No
            // local field tracks them, so they are simply raised again.
            foreach (string lName in new[] { nameof(HasAccount), nameof(AccountText), nameof(HasCompany), nameof(CompanyText) })
                OnPropertyChanged(lName);
        }

        public string Zip
        {
            get => _zip;
            set
            {
                // A zip equal to the current one, after null becomes "", ends here without a
                // lookup and without marking the sheet dirty.
                if (!Set(ref _zip, value ?? string.Empty)) return;
                // Load sets Zip and City one after the other while _loading is on. Skipping the
                // lookup here keeps the stored city from being replaced by the zip's first town.
                if (!_loading)
                {
                    // A zip may stand for more than one town: the first match
                    // fills the city, which is left alone when there is none.
                    List<string> lCities = CitiesForZip(_zip);
                    // Only a non-empty zip with no matching town counts as unknown. Clearing the
                    // zip clears the flag.
                    ZipUnknown = _zip.Length > 0 && lCities.Count == 0;
                    // Example: zip "1000" with towns "Brussel" and "Bruxelles" sets the city to
                    // "Brussel" unless the city already reads "brussel" in any case. ZipCities
                    // then holds both towns, so ZipCityCount shows "[2]".
                    if (lCities.Count > 0 && !string.Equals(_city, lCities[0], StringComparison.OrdinalIgnoreCase))
                    {
                        _city = lCities[0];
                        OnPropertyChanged(nameof(City));
                    }
                    // The backing field _city was written directly above, so City's own Dirty()
                    // does not run; the Dirty() below covers both fields.
                    ZipCities = lCities;
                }
                Dirty();
            }
        }

        public string City
        {
            get => _city;
            set { if (Set(ref _city, value ?? string.Empty)) Dirty(); }
        }

        public string Country
        {
            get => _country;
            set { if (Set(ref _country, value ?? string.Empty)) Dirty(); }
        }

        /// <summary>A city from the list brings its own zip along.</summary>
        public void CityValidated()
        {
            // An empty city has nothing to validate.
            if (_city.Length == 0) return;
            // The Zip setter would overwrite _city with the zip's first town, so the typed city is
            // kept and set again afterwards. A city that is already on the current zip leaves the
            // zip alone.
            try
            {
                // A city of that name on the zip already entered is preferred, so its zip stays.
                City lCity = _user.Cities.FirstOrDefault(c =>
                    string.Equals(c.Name, _city.Trim(), StringComparison.OrdinalIgnoreCase) && c.Zip == _zip)
                    ?? _user.Cities.FirstOrDefault(c =>
                    string.Equals(c.Name, _city.Trim(), StringComparison.OrdinalIgnoreCase));
                // Setting Zip runs its own lookup, which may take the zip's first city; the
                // validated city is put back after it.
                if (lCity != null && _zip != lCity.Zip) { string lTyped = _city; Zip = lCity.Zip; City = lTyped; }
            }
            catch { }
        }

        /// <summary>Every town a zip stands for: one zip often covers an entire area.</summary>
        List<string> CitiesForZip(string aZip)
        {
            // A blank zip matches no town. This keeps ZipUnknown false and ZipCities empty.
            if (string.IsNullOrWhiteSpace(aZip)) return new List<string>();
            try
            {
                // The zip is trimmed before comparing, and duplicate town names are removed, so
                // the count in ZipCityCount counts distinct names.
                return _user.Cities.Where(c => c.Zip == aZip.Trim()).Select(c => c.Name).Distinct().ToList();
            }
            catch { return new List<string>(); }
        }

        /// <summary>Shown next to the zip so that a multi-town postcode is not acted on by surprise.</summary>
        public List<string> ZipCities
        {
            get => _zipCities;
            private set { if (Set(ref _zipCities, value)) OnPropertyChanged(nameof(ZipCityCount)); }
        }

        /// <summary>
        /// A zip with one town or none shows no count. Only two or more towns get the "[n]" hint.
        /// </summary>
        public string ZipCityCount => _zipCities.Count <= 1 ? string.Empty : $"[{_zipCities.Count}]";

        bool _zipUnknown;

        /// <summary>A typed zip that matches no known city; shown, never a refusal to save.</summary>
        public bool ZipUnknown
        {
            get => _zipUnknown;
            private set => Set(ref _zipUnknown, value);
        }

        // ================================================================
        //  Mandatory fields: red when a save has asked for them
        // ================================================================
        bool _firstNameRed, _lastNameRed;
        /// <summary>
        /// Set only by Save when a mandatory name is missing. Typing a name clears the mark, and
        /// Load and New reset it.
        /// </summary>
        public bool FirstNameRed { get => _firstNameRed; private set => Set(ref _firstNameRed, value); }
        public bool LastNameRed { get => _lastNameRed; private set => Set(ref _lastNameRed, value); }

        // ================================================================
        //  The photo
        // ================================================================
        Image _newPicture;
        /// <summary>
        /// Holds the picture until the next Save. _newPicture and _photoBytes both change in
        /// SetPicture, while Save only reads _newPicture through _pictureChanged.
        /// </summary>
        bool _pictureChanged;
        ImageSource _photo;
        byte[] _photoBytes;

        /// <summary>
        /// Derived from the raw bytes, either the loaded image or the one handed to SetPicture. A
        /// null value means no picture, which drives HasPhoto and CanRemovePicture.
        /// </summary>
        public ImageSource Photo
        {
            get => _photo;
            private set { if (Set(ref _photo, value)) { OnPropertyChanged(nameof(HasPhoto)); OnPropertyChanged(nameof(CanRemovePicture)); } }
        }

        public bool HasPhoto => _photo != null;

        public byte[] PhotoBytes => _photoBytes;
        public string PhotoTitle => HeaderTitle;
        public bool CanEditPhoto => CanUpdate;

        /// <summary>Shown at once, stored on the next save.</summary>
        public void SetPicture(Image aImage, byte[] aBytes)
        {
            // A null image with null bytes removes the picture. Photo becomes null, and Save later
            // writes a null Image.
            _newPicture = aImage;
            _pictureChanged = true;
            _photoBytes = aBytes;
            Photo = aBytes == null ? null : CheckInIcons.FromBytes(aBytes);
            Dirty();
        }

        // ================================================================
        //  Tab and header
        // ================================================================
        public string TabCaption
        {
            get
            {
                // A new employee shows a fixed caption. A stored employee with an empty full name
                // falls back on the id.
                if (_employee == null) return T.Or("btnNewEmployee", "Nieuw personeelslid");
                return _employee.FullName.Length > 0 ? _employee.FullName : _employee.Id.ToString();
            }
        }

        /// <summary>
        /// Null rather than empty for a new employee.
        /// </summary>
        public string TabInitials => _employee == null ? null : MemberHeader.MakeInitials(_employee.FullName);

        /// <summary>
        /// Built from the loaded record, so the id shows only after the first successful Save.
        /// </summary>
        public string SummaryId => _employee == null ? (T.Or("lblnew", "Nieuw")) : _employee.Id.ToString();
        public string SummaryName => (_firstName + " " + _lastName).Trim();

        public string StatusText =>
            _employee == null ? T.Or("lblnew", "Nieuw") : (_active ? T.Get("chkactive") : T.Get("CHKNONACTIVE"));

        /// <summary>
        /// A frozen brush, safe to keep in a static field and share across all sheets.
        /// </summary>
        static System.Windows.Media.Brush Frozen(System.Windows.Media.Color c)
        { var b = new System.Windows.Media.SolidColorBrush(c); b.Freeze(); return b; }

        static readonly System.Windows.Media.Brush GreenDot = Frozen(System.Windows.Media.Color.FromRgb(0x2E, 0x7D, 0x32));
        static readonly System.Windows.Media.Brush RedDot = Frozen(System.Windows.Media.Color.FromRgb(0xC6, 0x28, 0x28));
        static readonly System.Windows.Media.Brush GreyDot = Frozen(System.Windows.Media.Color.FromRgb(0xA0, 0xA0, 0xA0));

        /// <summary>The small dot next to the id.</summary>
        public System.Windows.Media.Brush StatusBrush =>
            _employee == null ? GreyDot : (_active ? GreenDot : RedDot);

        /// <summary>Style trigger for the three tile colours: "active", "inactive" or "new".</summary>
        public string IdState =>
            _employee == null ? "new" : (_active ? "active" : "inactive");
        /// <summary>
        /// Depends on both the user's rights and Photo, and the Photo setter raises it.
        /// </summary>
        public bool CanRemovePicture => CanUpdate && HasPhoto;

        public string HeaderTitle
        {
            get
            {
                // An existing employee reads "Employee 42 | first last", or only "Employee 42"
                // when both names are empty.
                if (_employee == null) return (T.Or("btnNewEmployee", "Nieuw personeelslid"));
                string lName = SummaryName;
                string lNbr = (T.Or("lblEmployee", "Personeelslid")) + " " + _employee.Id;
                return lName.Length > 0 ? lNbr + " | " + lName : lNbr;
            }
        }

        /// <summary>
        /// Raised through RaiseState and RaiseAll, because it depends on _employee only.
        /// </summary>
        public string CreatedHeaderText =>
            _employee == null ? string.Empty : (T.Or("lblCreated", "Aangemaakt").ToLower()) + " " + _employee.CreatedOn?.ToString("dd/MM/yyyy");

        public string SectionContact => (T.Or("lblContactInfo", "Contactgegevens")).ToUpper();
        public string SectionAddress => (T.Or("lbladdress", "Adres")).ToUpper();
        public string SectionHistory => (T.Or("lblhistory", "Geschiedenis")).ToUpper();

        // ----------------------------------------------------------------
        //  Generic
        // ----------------------------------------------------------------
        void RaiseState()
        {
            // Everything that depends on _employee and _active for the status and the header.
            foreach (string lName in new[] { nameof(StatusText), nameof(StatusBrush), nameof(IdState), nameof(TabCaption),
                nameof(SummaryId), nameof(HeaderTitle), nameof(CreatedHeaderText) }) OnPropertyChanged(lName);
            // Raised after the property notifications, so a host reading the properties in the
            // handler sees the new values.
            StateChanged?.Invoke();
        }

        void RaiseAll()
        {
            // Raises every property that depends only on _employee or on the lists, because those
            // change together when Load or New swaps the record.
            foreach (string lName in new[] { nameof(HasEmployee), nameof(EmployeeId), nameof(CanDelete), nameof(CanEditId), nameof(CanCheckIn), nameof(CreatedOnText), nameof(LastVisitText), nameof(HasAccount), nameof(AccountText), nameof(HasCompany), nameof(CompanyText), nameof(CanUnlinkBarcode), nameof(ClubsCaption), nameof(SummaryName), nameof(TaskCount), nameof(LeaveCaption), nameof(TasksCaption),
                nameof(HeaderTitle), nameof(CreatedHeaderText), nameof(FirstNameMandatory), nameof(PhotoInitials) }) OnPropertyChanged(lName);
            // RaiseNav comes first so the navigation arrows use the new _employee and can fetch
            // fresh database bounds when there is no list.
            RaiseNav();
            RaiseState();
        }

        // ================================================================
        //  New / Load
        // ================================================================
        /// <summary>Starts a new employee with the defaults.</summary>
        public void New()
        {
            // Every setter below runs with _loading on, so none of them marks the sheet dirty and
            // the zip lookup stays off.
            _loading = true;
            try
            {
                // Cleared first, so setters and properties that test _employee already see a new
                // sheet.
                _employee = null;
                // A chained assignment: each property gets string.Empty in turn. Zip is set after
                // City, and since _loading is on, the zip lookup does not run.
                IdText = FirstName = LastName = Initials = Email = DisplayName =
                    Mobile = Phone = Street = City = Zip = Barcode = LoginCode = Note = ContractHours = HourlyWage = string.Empty;
                // A new employee starts with the first gender, and LanguageFor(null) falls back on
                // the settings language, then on the first language.
                Gender = Genders[0];
                BirthDate = null;
                EmployedSince = null;
                Language = LanguageFor(null);
                // A new employee takes the country of the current club.
                Country = _user.CurrentClub?.CountryCode ?? string.Empty;
                // The current club is preferred. When it is missing from Clubs (inactive, no
                // access or id 0), the first entry is used, which is the "all clubs" choice with
                // Id 0.
                Club = Clubs.FirstOrDefault(c => (int)c.Id == ClubId) ?? Clubs.FirstOrDefault();
                Group = Groups.FirstOrDefault();
                Access = AccessGroups.FirstOrDefault();
                Active = true;
                ManualCheckIn = Schedule = false;
                ColorId = 0;
                // The backing fields are cleared directly, and _pictureChanged is reset so Save
                // does not write an empty image.
                Photo = null; _photoBytes = null; _newPicture = null; _pictureChanged = false;
                ZipCities = new List<string>(); ZipUnknown = false;
                FirstNameRed = LastNameRed = false;
                // No clubs are ticked for a new employee, so a save with ShowClubs removes all
                // club links.
                foreach (EmployeeClubVm lRow in ClubRows) lRow.IsChecked = false;
                TimeRows.Clear();
                _deletedTime.Clear();
                _timeDirty = false;
                TaskRows.Clear();
                AbsenceRows.Clear();
                // A new employee has no leave data, so every tile shows "-".
                SetLeaveTiles(null, false);
            }
            finally { _loading = false; }
            // Marked dirty after _loading ends, so a new sheet can be saved at once. CheckChanged
            // still lets a blank new sheet go without a prompt.
            _dirty = true;
            OnPropertyChanged(nameof(IsDirty));
            OnPropertyChanged(nameof(CanSave));
            RaiseAll();
        }

        SearchChoice LanguageFor(string aLangId)
        {
            string lDefault = null;
            try { lDefault = _settings?.Language; } catch { }
            // Three steps: the employee's own language, then the settings language, then the first
            // language. Each step compares ids ignoring case, and the result is null only when
            // Languages is empty.
            return Languages.FirstOrDefault(l => string.Equals((string)l.Id, aLangId, StringComparison.OrdinalIgnoreCase))
                   ?? Languages.FirstOrDefault(l => string.Equals((string)l.Id, lDefault, StringComparison.OrdinalIgnoreCase))
                   ?? Languages.FirstOrDefault();
        }

        /// <summary>Open an employee. Keeps `_user.CurrentEmployee` untouched.</summary>
        public bool Load(int aEmployeeId)
        {
            // Nothing on the sheet changes until the employee has loaded without error, so a
            // failed Load leaves the current record and fields in place.
            Employee lEmployee;
            try
            {
                // A missing id warns with the id in the message and returns false without touching
                // the sheet.
                if (!_user.EmployeeFactory.ExistsId(aEmployeeId)) {
                    Warn?.Invoke(T.Get("msgEmployeeNotFound", aEmployeeId.ToString(), "", ""));
                    return false;
                }
                lEmployee = new Employee(_user, aEmployeeId);
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); return false; }

            // From here the fields are overwritten while the setters stay quiet. The finally block
            // clears _loading even when a setter throws.
            _loading = true;
            try
            {
                _employee = lEmployee;
                IdText = lEmployee.Id.ToString();
                FirstName = lEmployee.FirstName;
                LastName = lEmployee.Name;
                Initials = lEmployee.Initials;
                // An unknown gender value falls back on the first entry, the same default as New.
                Gender = Genders.FirstOrDefault(g => (GenderType)g.Id == lEmployee.Gender) ?? Genders[0];
                // A birth date in 1900 or earlier becomes empty, matching AgeText and the default
                // that Save writes.
                BirthDate = lEmployee.BirthDate?.Year > 1900 ? lEmployee.BirthDate : (DateTime?)null;
                Language = LanguageFor(lEmployee.LanguageId);
                Email = lEmployee.EmailAddress;
                DisplayName = lEmployee.EmailDisplayName;
                Mobile = lEmployee.MobileNumber;
                Phone = lEmployee.TelephoneNumber;
                Street = lEmployee.Street;
                // Zip comes before City, and with _loading on, the stored city survives. ZipCities
                // is set directly below, because the setter skipped the lookup.
                Zip = lEmployee.Zip;
                City = lEmployee.City;
                // A failing country lookup falls back on the current club's country, which is also
                // what New uses.
                try { Country = lEmployee.CountryCode ?? string.Empty; } catch { Country = _user.CurrentClub?.CountryCode ?? string.Empty; }
                ZipCities = CitiesForZip(lEmployee.Zip);
                // Loaded as it is: flagging an unknown zip here would read as a problem with the employee.
                ZipUnknown = false;
                Barcode = lEmployee.Barcode;
                // Stored as a number and shown padded to four digits, so 42 reads "0042". Save
                // parses it back to 42.
                LoginCode = lEmployee.HasLoginCode ? lEmployee.LoginCode.ToString("D4") : string.Empty;
                // An owner club that is not in Clubs, because it is inactive or not accessible,
                // falls back on the first entry.
                Club = Clubs.FirstOrDefault(c => (int)c.Id == lEmployee.OwnerId) ?? Clubs.FirstOrDefault();
                Group = Groups.FirstOrDefault(g => (int)g.Id == lEmployee.GroupId) ?? Groups.FirstOrDefault();
                // A null access group maps to the blank entry with Id 0.
                Access = AccessGroups.FirstOrDefault(a => (int)a.Id == (lEmployee.AccessGroupId ?? 0))
                         ?? AccessGroups.FirstOrDefault();
                Active = lEmployee.Active;
                ManualCheckIn = lEmployee.CheckInType == 1;
                Schedule = lEmployee.Schedule;
                ColorId = lEmployee.ColorId;
                EmployedSince = lEmployee.EmployedSince;
                // Zero or no value shows an empty box. Hours keep at most one decimal, for example
                // 38.5, and the wage always shows two, for example 12.50.
                ContractHours = lEmployee.ContractHours is decimal lH && lH > 0 ? lH.ToString("0.#") : string.Empty;
                HourlyWage = lEmployee.HourlyWage is decimal lW && lW > 0 ? lW.ToString("0.00") : string.Empty;
                Note = lEmployee.Note;

                // A picture that cannot be read clears the photo instead of failing the whole
                // load.
                try
                {
                    // The raw bytes are kept so the view can show them through PhotoBytes.
                    // _newPicture stays null until SetPicture is called.
                    _photoBytes = lEmployee.HasImage ? lEmployee.ImageRaw : null;
                    Photo = CheckInIcons.FromBytes(_photoBytes);
                }
                catch { _photoBytes = null; Photo = null; }
                _newPicture = null; _pictureChanged = false;
                FirstNameRed = LastNameRed = false;

                // A failure while reading the employee's clubs leaves every club row unticked.
                HashSet<int> lClubs = new HashSet<int>();
                try { foreach (var lCl in lEmployee.Clubs) lClubs.Add(lCl); } catch { }
                foreach (EmployeeClubVm lRow in ClubRows) lRow.IsChecked = lClubs.Contains(lRow.Id);
            }
            finally { _loading = false; }
            // Clean runs after _loading ends, so the sheet starts unchanged. LoadTime also resets
            // the time flag.
            Clean();
            // The presence lines, tasks and leave are loaded for the new record before RaiseAll,
            // so the captions and counts that RaiseAll raises are already current.
            LoadTime();
            LoadTasks();
            LoadLeave();
            RaiseAll();
            return true;
        }

        /// <summary>Reloads this employee from the server, after the usual prompt for pending changes.</summary>
        public void Refresh()
        {
            // A declined prompt discards the edits and returns true, and the reload still happens.
            // Only a failed save keeps the sheet as it is.
            if (_employee != null && CheckChanged())
                Load(_employee.Id);
        }

        // ================================================================
        //  Save
        //  Success means the record was created or updated; on failure the
        //  library's own message is shown.
        // ================================================================
        public bool Save()
        {
            // Without update rights Save only returns false, with no message.
            if (!CanUpdate) return false;

            // Invalid time lines block the save.
            if (_timeDirty)
            {
                if (TimeRows.Any(r => !r.IsValid)) { Warn?.Invoke(T.Get("msgInvalidDate")); return false; }
            }
            // An unchanged record is not written again: only the time lines are.
            if (!_dirty && _employee != null)
            {
                // Save then ends with LoadTime. The lines are reloaded from the server and
                // _timeDirty is cleared, both after a time save and when there was nothing to
                // write.
                if (_timeDirty && !SaveTimeLines()) return false;
                LoadTime();
                return true;
            }

            // Index 1 of this parameter is the first-name flag and index 2 the last-name flag. A
            // shorter string makes that field optional.
            string lM = Param("member_mandatory_fields");
            bool lMissing = false;
            // Both marks are reassigned on each save, so a mark from an earlier attempt disappears
            // once its field is filled.
            LastNameRed = _lastName.Trim().Length == 0 && lM.Length > 2 && lM[2] == '1';
            FirstNameRed = (_employee == null || _employee.Id != 1) &&
                           (_firstName.Trim().Length == 0 && lM.Length > 1 && lM[1] == '1');
            lMissing = LastNameRed || FirstNameRed;
            // An empty last name is refused whatever the parameter says.
            if (_lastName.Trim().Length == 0) { LastNameRed = true; lMissing = true; }
            if (lMissing) { Warn?.Invoke(T.Get("msgNotAllFieldsFilledIn")); return false; }

            // The logincode is four digits: the field's own rule.
            string lLogin = _loginCode.Trim();
            // An empty code is allowed and clears any stored code further down. Otherwise the code
            // must be exactly four digits: "0042" passes, while "42" and "12a4" fail.
            if (lLogin.Length > 0 && (lLogin.Length != 4 || !lLogin.All(char.IsDigit)))
            { Warn?.Invoke(T.Or("msgLoginCodeFourDigits", "De logincode moet 4 cijfers zijn.")); return false; }

            // A decimal comma is accepted.
            if (!TryHours(_contractHours, 80, out decimal? lHours) || !TryHours(_hourlyWage, 1000, out decimal? lWage))
            { Warn?.Invoke(T.Get("msgFillInAllFields")); return false; }

            // Spaces and hyphens are formatting, not part of the number.
            string lMobile = new string(_mobile.Where(ch => " .-/:_".IndexOf(ch) < 0).ToArray());

            // The selected ids are unboxed with pattern checks, so a missing selection gives a
            // default: an empty language, club 0, group 0, no access group, or Male.
            string lLanguage = (string)_language?.Id ?? string.Empty;
            int lClubId = _club?.Id is int lC ? lC : 0;
            int lGroupId = _group?.Id is int lG ? lG : 0;
            // The blank access entry with Id 0 becomes null, which means no access group.
            int? lAccess = _access?.Id is int lA && lA > 0 ? lA : (int?)null;
            GenderType lGender = _gender?.Id is GenderType lGe ? lGe : GenderType.Male;
            // An empty birth date is stored as 1 January 1900, which Load and AgeText read back as
            // "none".
            DateTime lBirth = _birthDate?.Date ?? new DateTime(1900, 1, 1);

            try
            {
                // A new employee is created in one factory call, and an existing one is changed in
                // place and then saved with Update.
                if (_employee == null)
                {
                    int? lWantedId = null;
                    // An empty id lets the factory choose the id. A non-numeric id is refused
                    // before any call is made.
                    if (_idText.Length > 0)
                    {
                        if (!int.TryParse(_idText, out int lWanted)) { Warn?.Invoke("EmployeeId must be empty or between 1 and 999999"); return false; }
                        lWantedId = lWanted;
                    }
                    // The name of the logged-on employee is passed on with the record. The
                    // employment fields are not among these arguments, so they are written just
                    // below.
                    var lResult = _user.EmployeeFactory.AddEmployee(lWantedId, _barcode.Trim(),
                        _firstName.Trim(), _lastName.Trim(), _street, _zip, _city, lBirth, _phone, lMobile,
                        _email.Trim(), _note, lLanguage, lGroupId, lGender, Emp, _active, lClubId, _colorId, lAccess,
                        _initials.Trim(), "", _schedule, "", _displayName, _manualCheckIn ? 1 : 0);
                    // A non-success return code shows the factory's message, and the sheet stays a
                    // new, unsaved one.
                    if (lResult.ReturnCode != ReturnCodes.NoError) { Warn?.Invoke(lResult.Message); return false; }
                    _employee = lResult.BusinessObjectCreated;
                    // The new record is updated a second time only when there are employment
                    // details to store. The wage counts only for users who may see it.
                    if (_employedSince.HasValue || lHours.HasValue || (CanSeeWage && lWage.HasValue))
                    {
                        ApplyEmployment(lHours, lWage);
                        _employee.Update(Emp?.FullName ?? string.Empty);
                    }
                }
                else
                {
                    // Barcode uniqueness is checked before an update.
                    string lBarcode = _barcode.Trim().Length > 0 ? _barcode.Trim() : "EMP" + _employee.Id;
                    // An empty barcode becomes "EMP" plus the id before the uniqueness check. For
                    // an existing employee, a barcode is always written.
                    var lDuplicate = _user.EmployeeFactory.BarcodeInUse(_employee.Id, lBarcode);
                    // When another record already uses the barcode, the factory returns a message
                    // key and a number, and both are shown.
                    if (lDuplicate != null) { Warn?.Invoke(T.Get(lDuplicate.Value.Item1, lDuplicate.Value.Item2.ToString(), "", "")); return false; }

                    _employee.Name = _lastName.Trim();
                    _employee.FirstName = _firstName.Trim();
                    _employee.Street = _street;
                    _employee.City = _city;
                    _employee.Zip = _zip;
                    // An empty country leaves the stored country code as it is.
                    if (_country.Length > 0) _employee.CountryCode = _country;
                    _employee.BirthDate = lBirth;
                    _employee.Initials = _initials.Trim();
                    _employee.TelephoneNumber = _phone;
                    _employee.MobileNumber = lMobile;
                    _employee.EmailAddress = _email.Trim();
                    _employee.EmailDisplayName = _displayName;
                    _employee.Note = _note;
                    _employee.Barcode = lBarcode;
                    _employee.Gender = lGender;
                    _employee.GroupId = lGroupId;
                    _employee.Schedule = _schedule;
                    _employee.OwnerId = lClubId;
                    _employee.CheckInType = _manualCheckIn ? 1 : 0;
                    _employee.LanguageId = lLanguage;
                    _employee.ColorId = _colorId;
                    _employee.AccessGroupId = lAccess;
                    _employee.Active = _active;
                    // ApplyEmployment also runs when nothing in employment changed, so cleared
                    // boxes write 0 and no date.
                    ApplyEmployment(lHours, lWage);
                    _employee.Update(Emp?.FullName ?? string.Empty);
                }

                // The picture is written only when SetPicture was called after the last load or
                // save.
                if (_pictureChanged)
                {
                    // The picture is stored on its own, not by Update().
                    _employee.Image = _newPicture;
                    _employee.UpdateImage();
                    _pictureChanged = false;
                }

                // A login code is cleared only when one exists, and set only when it differs. For
                // example, a stored 42 compared with "0042" causes no write.
                if (lLogin.Length == 0) { if (_employee.HasLoginCode) _employee.ClearLoginCode(); }
                else if (!_employee.HasLoginCode || _employee.LoginCode != int.Parse(lLogin)) _employee.SetLoginCode(int.Parse(lLogin));

                // When multiple clubs are shown, the links are replaced as a whole, so unticking a
                // club removes its link.
                if (ShowClubs)
                {
                    _employee.RemoveAllClubs();
                    foreach (EmployeeClubVm lClub in ClubRows.Where(c => c.IsChecked))
                        _employee.AddClub(lClub.Id);
                }

                // When the logged-on employee edited their own record, the user's copy is replaced
                // so that rights and names read from Emp are current.
                if (Emp != null && Emp.Id == _employee.Id) _user.CurrentEmployee = _employee;
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); return false; }

            // The time lines are written once the employee record is stored.
            if (_timeDirty && !SaveTimeLines())
            {
                // The record is already stored at this point, so only its flag is cleared.
                // _timeDirty stays set, and the lines remain on the sheet for another save.
                Clean();
                return false;
            }

            // Cleared before Load; Load then reads everything back from the server and also
            // reloads the time lines.
            _dirty = false;
            Load(_employee.Id);   // refresh from the server
            return true;
        }

        /// <summary>
        /// Empty boxes write a contract of 0 hours and no employment date. The wage is written only
        /// for users who may see it, so it cannot be cleared by users who cannot.
        /// </summary>
        void ApplyEmployment(decimal? aHours, decimal? aWage)
        {
            _employee.EmployedSince = _employedSince?.Date;
            _employee.ContractHours = aHours ?? 0m;
            // Without the right, the stored wage is left as it was, even when the box was filled.
            if (CanSeeWage) _employee.HourlyWage = aWage ?? 0m;
        }

        /// <summary>A number box may be empty, and a wage of a million is not serious.</summary>
        static bool TryHours(string aText, decimal aMax, out decimal? aValue)
        {
            aValue = null;
            // A decimal comma becomes a point, so "7,5" is read as 7.5 under the invariant
            // culture.
            string lText = (aText ?? string.Empty).Trim().Replace(',', '.');
            // An empty box is valid and gives null.
            if (lText.Length == 0) return true;
            // Negative values and values above the limit fail. Save allows at most 80 contract
            // hours and a wage of at most 1000, so "90" hours is refused.
            if (!decimal.TryParse(lText, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal lVal) || lVal < 0 || lVal > aMax) return false;
            // Zero is valid but becomes null, so "0" and an empty box are stored the same way.
            aValue = lVal > 0 ? lVal : (decimal?)null;
            return true;
        }

        /// <summary>
        /// Offers to save pending changes before the sheet moves on.
        /// Returns false when the caller must stay where it is.
        /// </summary>
        public bool CheckChanged()
        {
            // Time lines count too, or switching to another tab would drop them.
            if (!_dirty && !_timeDirty) return true;
            // Users without update rights have nothing to lose, so they move on without a prompt.
            if (!CanUpdate) return true;
            // A new sheet with no name, email or mobile counts as untouched, even though New
            // marked it dirty.
            if (_employee == null && SummaryName.Length == 0 && _email.Length == 0 && _mobile.Length == 0) return true;
            // Answering yes returns Save's result, so a failed save keeps the caller where it is.
            if (Ask != null && Ask.Invoke(T.Get("msgSaveChanges"))) return Save();
            // Answering no drops both flags, so the caller can move on. The fields and rows stay
            // as edited until the next Load.
            _timeDirty = false; OnPropertyChanged(nameof(CanSaveTime)); Clean(); return true;
        }

        // ================================================================
        //  Delete — confirmed, and never on a record still in use
        // ================================================================
        public void Delete()
        {
            // With no record loaded, the user is asked to choose an employee first, and nothing is
            // deleted.
            if (_employee == null) { Warn?.Invoke(T.Get("msgPleaseSelectEmployee")); return; }
            if (!(Ask?.Invoke(T.Get("msgAskRemoveEmployee")) ?? false)) return;
            // The logged-on employee cannot delete their own record; this is checked only after
            // the confirmation.
            if (Emp != null && Emp.Id == _employee.Id) { Warn?.Invoke(T.Get("mskSubInUseCannotDelete")); return; }
            try
            {
                _user.EmployeeFactory.Delete(_employee.Id);
                _user.Employees = null;
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); return; }
            // The sheet is no longer dirty, so a host that closes or reloads it on Deleted gets no
            // save prompt.
            _dirty = false;
            Deleted?.Invoke();
        }

        // ================================================================
        //  Small actions
        // ================================================================
        public void AppendNote()
        {
            // A date stamp with the initials of the employee who is logged on.
            string lStamp = DateTime.Today.ToShortDateString() + " -" + (Emp?.Initials ?? string.Empty) + "- ";
            // The stamp goes on a new line after any existing text: the short date, then the
            // logged-on employee's initials between hyphens. It passes through the Note setter and
            // so marks the sheet dirty.
            Note = _note.Length == 0 ? lStamp : _note + Environment.NewLine + lStamp;
        }

        public void UnlinkBarcode()
        {
            // Goes back to the automatic barcode, "EMP" plus the id.
            if (_employee != null) Barcode = "EMP" + _employee.Id;
        }

        /// <summary>Address suggestions: the known domains after a typed "@", otherwise built from both names.</summary>
        public List<string> EmailSuggestions()
        {
            List<string> lResult = new List<string>();
            try
            {
                // A typed "jan@" gives one suggestion for each known domain longer than four
                // characters, with any leading "@" removed.
                if (_email.EndsWith("@"))
                {
                    foreach (string lDomain in _user.EmailDomains())
                        if (lDomain.Length > 4) lResult.Add(_email + lDomain.TrimStart('@'));
                }
                else if (_firstName.Trim().Length > 0 && _lastName.Trim().Length > 0)
                {
                    // Otherwise both names are passed through ClubUtilities.MakeAnsi, lowercased
                    // and stripped of spaces. "Jan" and "De Smet" give "jan@", "jandesmet@" and
                    // "jan.desmet@".
                    string lFirst = ClubUtilities.MakeAnsi(_firstName.Trim()).ToLowerInvariant().Replace(" ", "");
                    string lLast = ClubUtilities.MakeAnsi(_lastName.Trim()).ToLowerInvariant().Replace(" ", "");
                    lResult.Add(lFirst + "@");
                    lResult.Add(lFirst + lLast + "@");
                    lResult.Add(lFirst + "." + lLast + "@");
                }
            }
            catch { }
            return lResult;
        }

        /// <summary>The invitation itself is sent by the employee object; the sheet only reports back.</summary>
        public void Invite()
        {
            // The check uses the stored record's email, so an address typed but not yet saved does
            // not count.
            if (_employee == null) { Warn?.Invoke(T.Get("msgPleaseSelectEmployee")); return; }
            if (!_employee.HasValidEmail) { Warn?.Invoke(T.Get("msgInvalidEmail")); return; }
            try
            {
                _employee.Invite(_user.CurrentClub);
                Info?.Invoke(T.Get("msgInviteSentViaEmp", _employee.FullName, _user.CurrentClub?.Description ?? string.Empty, ""));
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
        }

        /// <summary>Multi-club rows carry their checkbox; the caption says how many.</summary>
        public string ClubsCaption
        {
            // Three ticked clubs read " (3)"; with none ticked the caption reads " (Multi-Club)".
            get { int lN = ClubRows.Count(c => c.IsChecked); return (T.Get("lblclubs")) + (lN > 0 ? $" ({lN})" : " (Multi-Club)"); }
        }

        // ================================================================
        //  Presence lines for the selected period; changes are kept until
        //  they are saved.
        // ================================================================
        public PeriodSelection Period { get; } = new PeriodSelection(SearchPeriod.ThisMonth);

        /// <summary>
        /// Holds the presence lines of the selected period. Edits stay in these rows, and deleted
        /// ids go to _deletedTime, until SaveTimeLines writes them.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<EmployeeTimeVm> TimeRows { get; } =
            new System.Collections.ObjectModel.ObservableCollection<EmployeeTimeVm>();

        /// <summary>
        /// Ids of stored lines that were removed from TimeRows and still need deleting on the
        /// server.
        /// </summary>
        private readonly List<int> _deletedTime = new List<int>();
        private bool _timeDirty;

        public string OpenCheckOutText => "(" + (T.Or("lblopen", "open")).ToLower() + ")";

        /// <summary>
        /// Saving the time lines needs pending edits, update rights, and every row valid.
        /// </summary>
        public bool CanSaveTime => _timeDirty && CanUpdate && TimeRows.All(r => r.IsValid);

        public string TimeCountText => TimeRows.Count == 0 ? string.Empty
            : $"{TimeRows.Count} {T.Or("lblRegistrations", "registraties")} · {T.Or("lbltotal", "Totaal").ToLower()} ";

        public string TimeTotal
        {
            get
            {
                // Only rows with both times, and a check-out after the check-in, count. Open lines
                // add nothing.
                TimeSpan lSpent = TimeSpan.Zero;
                foreach (EmployeeTimeVm lR in TimeRows)
                    if (lR.CheckIn != null && lR.CheckOut != null && lR.CheckOut > lR.CheckIn)
                        lSpent += lR.CheckOut.Value - lR.CheckIn.Value;
                // Whole hours are not wrapped at 24. Lines of 09:00–17:30 and 18:00–19:15 give
                // 9h45m, shown "09:45", and 100 hours show as "100:00".
                return TimeRows.Count == 0 ? string.Empty : $"{(int)lSpent.TotalHours:00}:{lSpent.Minutes:00}";
            }
        }

        void RaiseTimeTotal() { OnPropertyChanged(nameof(TimeTotal)); OnPropertyChanged(nameof(TimeCountText)); }

        public void LoadTime()
        {
            // Pending deletes and edits are dropped along with the rows.
            TimeRows.Clear();
            _deletedTime.Clear();
            SetTimeDirty(false);
            // A new sheet has no lines, but the totals are raised so they clear.
            if (_employee == null) { RaiseTimeTotal(); return; }
            DateTime lFrom, lTo;
            // Without a range only today is shown. The end date gets one day added, so lines on
            // the last day are included.
            if (!Period.HasRange) { lFrom = lTo = DateTime.Today; }
            else { var (f, t) = Period.Range(); lFrom = f; lTo = t; }
            try
            {
                // The lines are sorted by check-in. A failure while fetching leaves only the rows
                // added so far.
                foreach (EmployeePresence lP in new EmployeePresences(_user, _employee.Id, lFrom.Date, lTo.Date.AddDays(1))
                             .OrderBy(p => p.CheckIn))
                {
                    EmployeeTimeVm lRow = new EmployeeTimeVm { Presence = lP, Location = lP.Location };
                    // Each row keeps its Presence object, which SaveTimeLines updates in place for
                    // lines that already exist.
                    lRow.Load(lP.CheckIn, lP.CheckOutTime, lP.Message, lP.OwnerId);
                    AddTimeRow(lRow);
                }
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
            RaiseTimeTotal();
        }

        /// <summary>
        /// Rows added here mark the time as dirty on each edit and update the totals. Rows that
        /// LoadTime adds this way start clean.
        /// </summary>
        void AddTimeRow(EmployeeTimeVm r) { r.Edited += () => { SetTimeDirty(true); RaiseTimeTotal(); }; TimeRows.Add(r); }

        void SetTimeDirty(bool aDirty)
        {
            _timeDirty = aDirty;
            OnPropertyChanged(nameof(CanSaveTime));
            OnPropertyChanged(nameof(IsDirty));
            OnPropertyChanged(nameof(CanSave));
        }

        /// <summary>
        /// A new line starts now, for the current club, with no check-out, and is flagged Changed
        /// so SaveTimeLines adds it.
        /// </summary>
        public EmployeeTimeVm AddTime()
        {
            var lRow = new EmployeeTimeVm { Location = string.Empty };
            lRow.Load(_user.Now, null, string.Empty, ClubId);
            lRow.Changed = true;
            AddTimeRow(lRow);
            SetTimeDirty(true);
            RaiseTimeTotal();
            return lRow;
        }

        /// <summary>Nothing is removed behind the user's back: one prompt, and the lines only go on Save.</summary>
        public void RemoveTime(System.Collections.Generic.IList<EmployeeTimeVm> aRows)
        {
            // With nothing selected, a warning is shown and no prompt follows.
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            if (!(Ask?.Invoke(T.Get("msgAskDelRecords")) ?? false)) return;
            // The loop runs over a copy, so it is not affected if aRows changes as rows leave
            // TimeRows.
            foreach (EmployeeTimeVm lRow in aRows.ToList())
            {
                // Unsaved rows simply disappear. Stored ones are queued by id and deleted on the
                // next save.
                if (!lRow.IsNew) _deletedTime.Add(lRow.Id);
                TimeRows.Remove(lRow);
            }
            SetTimeDirty(true);
            RaiseTimeTotal();
        }

        /// <summary>Writes the removed, new and changed time lines.</summary>
        bool SaveTimeLines()
        {
            // A new employee has no lines to write, which counts as success.
            if (_employee == null) return true;
            if (TimeRows.Any(r => !r.IsValid)) { Warn?.Invoke(T.Get("msgInvalidDate")); return false; }
            try
            {
                // Deletes come first. Each id leaves the queue once deleted, so after a failure
                // halfway only the remaining ids are tried again.
                var lPresences = new EmployeePresences(_user, _employee.Id);
                foreach (int lId in _deletedTime.ToList())
                {
                    lPresences.DeletePresence(lId);
                    _deletedTime.Remove(lId);
                }
                int lDisplayId = 0;
                // The display id is sent with every new line, and it is 0 when the settings cannot
                // supply it.
                try { lDisplayId = _settings?.TorveNoDisplayId ?? 0; } catch { }
                // Only rows flagged Changed are written. New rows are added, and existing rows
                // update their own Presence object.
                foreach (EmployeeTimeVm lRow in TimeRows.Where(r => r.Changed))
                {
                    if (lRow.IsNew) lPresences.AddPresence(lRow.CheckIn.Value, lRow.CheckOut, string.Empty, lDisplayId, lRow.OwnerId, lRow.Message);
                    else
                    {
                        lRow.Presence.CheckIn = lRow.CheckIn.Value;
                        lRow.Presence.CheckOutTime = lRow.CheckOut;
                        lRow.Presence.Message = lRow.Message;
                        lRow.Presence.SetOwnerId(lRow.OwnerId);
                        lRow.Presence.Update();
                    }
                    // Cleared per row, so after a failure the rows already written are not written
                    // again. _timeDirty is left for the caller to reset.
                    lRow.Changed = false;
                }
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); return false; }
            return true;
        }

        // ================================================================
        //  Tasks — own tab in the person-header
        // ================================================================
        public System.Collections.ObjectModel.ObservableCollection<EmployeeTaskVm> TaskRows { get; } =
            new System.Collections.ObjectModel.ObservableCollection<EmployeeTaskVm>();

        /// <summary>
        /// Counts unfinished tasks only, and TasksCaption reports that count.
        /// </summary>
        public int TaskCount => TaskRows.Count(t => !t.IsFinished);

        public void LoadTasks()
        {
            TaskRows.Clear();
            if (_employee != null)
            {
                try
                {
                    // ExtendTasks runs on the employee before the tasks are listed. A failure in
                    // either step warns and leaves the list empty.
                    _employee.ExtendTasks();
                    foreach (EmployeeTask lTask in EmployeeTasks.ForEmployee(_user, _employee.Id))
                        TaskRows.Add(new EmployeeTaskVm { Task = lTask });
                }
                catch (Exception ex) { Warn?.Invoke(ex.Message); }
            }
            OnPropertyChanged(nameof(TaskCount));
            OnPropertyChanged(nameof(TasksCaption));
        }

        public void RemoveTasks(System.Collections.Generic.IList<EmployeeTaskVm> aRows)
        {
            if (aRows.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
            if (!(Ask?.Invoke(T.Get("msgAskDelRecords")) ?? false)) return;
            foreach (EmployeeTaskVm lRow in aRows.ToList())
            {
                // Each task is deleted on its own, and a failure warns and keeps that row. The
                // other selected tasks are still tried.
                try { lRow.Task.Delete(""); TaskRows.Remove(lRow); }
                catch (Exception ex) { Warn?.Invoke(ex.Message); }
            }
            OnPropertyChanged(nameof(TaskCount));
            OnPropertyChanged(nameof(TasksCaption));
        }

        /// <summary>Checks a task off or on again. A recurring task is left alone.</summary>
        public void ToggleTask(EmployeeTaskVm aRow)
        {
            if (aRow == null) { Warn?.Invoke(T.Get("msgSelectRow")); return; }
            // Recurring tasks are skipped without a message.
            if (aRow.IsRecurring) return;
            // The logged-on employee's id is passed to SetDone, or 0 when nobody is logged on. The
            // row then refreshes its own state.
            try { aRow.Task.SetDone(!aRow.IsFinished, _user.CurrentEmployee?.EmployeeId ?? 0); aRow.Refresh(); }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
            OnPropertyChanged(nameof(TaskCount));
            OnPropertyChanged(nameof(TasksCaption));
        }

        // ================================================================
        //  Leave  —  own tab in the person-header
        // ================================================================
        public List<int> LeaveYears { get; } = Enumerable.Range(DateTime.Today.Year - 2, 4).ToList();

        /// <summary>
        /// LeaveYears covers two years back up to next year, four in all, and the current year is
        /// selected at first.
        /// </summary>
        private int _leaveYear = DateTime.Today.Year;

        public System.Collections.ObjectModel.ObservableCollection<EmployeeAbsenceVm> AbsenceRows { get; } =
            new System.Collections.ObjectModel.ObservableCollection<EmployeeAbsenceVm>();

        private string _leaveAllowance = "";
        private string _leaveUsed = "";
        private string _leaveRemaining = "";
        private string _leaveSick = "";
        private string _leavePending = "";

        public int LeaveYear
        {
            get => _leaveYear;
            // Choosing another year reloads the tiles and the absence rows for that year.
            set { if (Set(ref _leaveYear, value)) LoadLeave(); }
        }

        /// <summary>The employee’s own allowance, or the club default when there is none.</summary>
        public string LeaveAllowanceText
        {
            get => _leaveAllowance;
            private set => Set(ref _leaveAllowance, value ?? "");
        }

        bool _leaveAllowanceIsDefault;
        /// <summary>
        /// True when the shown allowance is the club default because the employee has no explicit
        /// value for the year.
        /// </summary>
        public bool LeaveAllowanceIsDefault
        {
            get => _leaveAllowanceIsDefault;
            private set => Set(ref _leaveAllowanceIsDefault, value);
        }
        public string LeaveUsedText
        {
            get => _leaveUsed;
            private set => Set(ref _leaveUsed, value ?? "");
        }
        public string LeaveRemainingText
        {
            get => _leaveRemaining;
            private set => Set(ref _leaveRemaining, value ?? "");
        }
        public string LeaveSickText
        {
            get => _leaveSick;
            private set => Set(ref _leaveSick, value ?? "");
        }
        public string LeavePendingText
        {
            get => _leavePending;
            private set => Set(ref _leavePending, value ?? "");
        }

        /// <summary>
        /// For example, 3 shows as "3 d" and 1.5 as "1.5 d", or with a comma under a culture that
        /// uses one.
        /// </summary>
        static string DaysUnit(decimal d) => Days(d) + " " + T.Or("lblDayShort", "d");

        void SetLeaveTiles(EmployeeLeaveSummary s, bool aExplicit)
        {
            // A null summary shows "-" on every tile and clears the default marker.
            LeaveAllowanceText = s == null ? "-" : DaysUnit(s.Allowance);
            LeaveAllowanceIsDefault = s != null && !aExplicit;
            LeaveUsedText = s == null ? "-" : DaysUnit(s.UsedDays);
            LeaveRemainingText = s == null ? "-" : DaysUnit(s.Remaining);
            LeaveSickText = s == null ? "-" : DaysUnit(s.SickDays);
            LeavePendingText = s == null ? "-" : DaysUnit(s.PendingDays);
        }

        /// <summary>
        /// LeaveCaption counts the pending rows of the selected year only.
        /// </summary>
        public int PendingCount => AbsenceRows.Count(a => a.IsPending);

        /// <summary>The tab itself counts what is waiting for decision.</summary>
        public string LeaveCaption => (T.Or("lblleave", "Verlof")) + (PendingCount > 0 ? $" ({PendingCount})" : string.Empty);

        public string TasksCaption => (T.Or("lblTasks", "Taken")) + (TaskCount > 0 ? $" ({TaskCount})" : string.Empty);

        /// <summary>
        /// Deciding absences and setting the allowance need a stored employee and update rights.
        /// </summary>
        public bool CanLeave => _employee != null && CanUpdate;

        /// <summary>
        /// Whole numbers drop the decimals, and other values keep up to two, so 2.25 stays "2.25"
        /// while 2.0 shows as "2".
        /// </summary>
        static string Days(decimal d) =>
            d.ToString(d == Math.Round(d) ? "0" : "0.##"); // 1,5 d — 3 d

        /// <summary>
        /// Only the first character is raised, so "goedgekeurd" becomes "Goedgekeurd".
        /// </summary>
        static string Capital(string s) => string.IsNullOrEmpty(s) ? s : char.ToUpper(s[0]) + s.Substring(1);

        public void LoadLeave()
        {
            // The tiles are reset before the fetch, so a failure shows dashes rather than the
            // previous year's numbers.
            AbsenceRows.Clear();
            SetLeaveTiles(null, false);
            if (_employee != null)
            {
                try
                {
                    int lEmpId = _employee.Id;
                    int lYear = _leaveYear;
                    EmployeeLeaves lLeaves = new EmployeeLeaves(_user, lEmpId);
                    // The summary and the explicit-allowance check both use the selected year. The
                    // summary also uses the current club.
                    SetLeaveTiles(lLeaves.GetSummary(lYear, ClubId), lLeaves.HasExplicitAllowance(lYear));
                    // Absences dated in the selected calendar year are listed, newest start date
                    // first.
                    foreach (EmployeeAbsence lAb in EmployeeAbsences.GetForEmployee(_user, lEmpId,
                                 new DateTime(lYear, 1, 1), new DateTime(lYear, 12, 31)).OrderByDescending(a => a.FromDate))
                    {
                        // Any status other than pending or rejected is shown as approved.
                        bool lPend = lAb.Status == EmployeeAbsence.AbsenceStatusType.Pending;
                        bool lRej = lAb.Status == EmployeeAbsence.AbsenceStatusType.Rejected;
                        AbsenceRows.Add(new EmployeeAbsenceVm
                        {
                            Id = lAb.Id,
                            TypeText = AbsenceTypeText(lAb),
                            From = lAb.FromDate,
                            To = lAb.ToDate,
                            Days = Days(EmployeeLeaves.CountDays(lAb.FromDate, lAb.ToDate, lAb.Part, lYear)),
                            StatusText = lPend ? (T.Or("lblPending", "In aanvraag")) : (lRej ? (T.Or("lblRejected", "Geweigerd")) : Capital((T.Or("lblapproved", "Goedgekeurd")))),
                            StatusKind = lPend ? "pending" : (lRej ? "rejected" : "approved"),
                            // Who took it: from the request itself, never from the current user.
                            RecordedBy = _user.Employees.FindById(lAb.CreatedByEmpId)?.FullName ?? string.Empty,
                            IsPending = lPend
                        });
                    }
                }
                catch (Exception ex) { Warn?.Invoke(ex.Message); }
            }
            OnPropertyChanged(nameof(PendingCount));
            OnPropertyChanged(nameof(LeaveCaption));
            OnPropertyChanged(nameof(CanLeave));
        }

        static string AbsenceTypeText(EmployeeAbsence a)
        {
            // Sickness comes before the subtype. Otherwise recup and unpaid leave get their own
            // text, and any other subtype reads as vacation.
            string lText = a.AbsenceType == EmployeeAbsence.AbsenceTypeType.Sick
                ? (T.Or("lblTasksSickness", "Ziekte"))
                : ((a.SubType == EmployeeAbsence.AbsenceSubType.Recup) ? (T.Or("lblTasksRecup", "Recup / overuren"))
                    : (a.SubType == EmployeeAbsence.AbsenceSubType.Unpaid ? (T.Or("lblTasksUnpaid", "Onbetaald verlof")) : (T.Or("lblTasksVacation", "Vakantie"))));
            // Half-day absences get the morning or afternoon suffix, and a full day gets none.
            if (a.Part == EmployeeAbsence.AbsencePartType.Morning) lText += " (" + (T.Or("lblmorning", "voormiddag")) + ")";
            else if (a.Part == EmployeeAbsence.AbsencePartType.Afternoon) lText += " (" + (T.Or("lblafternoon", "namiddag")) + ")";
            return lText;
        }

        public void DecideAbsence(EmployeeAbsenceVm aRow, bool aApprove)
        {
            // Only pending rows can be decided, and only by a user with update rights on a stored
            // employee.
            if (aRow == null || !aRow.IsPending || !CanLeave) return;
            string lKind = aApprove ? (T.Or("lblapprove", "Goedkeuren")) : (T.Or("lblreject", "Weigeren"));
            // The prompt is just the action name followed by a question mark.
            if (!(Ask?.Invoke($"{lKind}?") ?? false)) return;
            try
            {
                // The logged-on employee is recorded as the one who decided, and an approval also
                // passes the current club.
                if (aApprove) _user.TaskOverviewFactory.ApproveAbsence(aRow.Id, Emp.Id, ClubId, null);
                else _user.TaskOverviewFactory.RejectAbsence(aRow.Id, Emp.Id);
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
            // The list and tiles reload even after a failed decision, so they show the server's
            // state.
            LoadLeave();
        }

        /// <summary>The employee’s allowance for the selected year, from the always-visible box next to the tiles.</summary>
        public void SetAllowance(string aText)
        {
            // A null text is ignored without a message.
            if (!CanLeave || aText == null) return;
            // A comma is accepted, and the value must lie between 0 and 400 days: "12,5" passes,
            // "-1" and "500" do not.
            if (!decimal.TryParse(aText.Trim().Replace(',', '.'), NumberStyles.Number,
                    CultureInfo.InvariantCulture, out decimal lVal) || lVal < 0 || lVal > 400)
            { Warn?.Invoke(T.Get("msgFillInAllFields")); return; }
            try
            {
                var lLeaves = new EmployeeLeaves(_user, _employee.Id);
                // The old value is read first so that the change log can record the old and new
                // values, both formatted like the tiles.
                decimal lOld = lLeaves.AllowanceFor(_leaveYear, ClubId);
                lLeaves.SetAllowance(_leaveYear, lVal, ClubId, Emp.Id);
                new EmployeeChangeLog(_user, _employee.Id).Log("leave_allowance",
                    Days(lOld), Days(lVal), Emp.Id, ClubId);
            }
            catch (Exception ex) { Warn?.Invoke(ex.Message); }
            LoadLeave();
        }

        /// <summary>What the box should offer: the employee’s own value when there is one, else the club default.</summary>
        public string CurrentAllowance
        {
            get
            {
                // Read fresh from the server on each get, and empty for a new sheet or after an
                // error.
                try
                {
                    return _employee == null ? string.Empty
                        : Days(new EmployeeLeaves(_user, _employee.Id).AllowanceFor(_leaveYear, ClubId));
                }
                catch { return string.Empty; }
            }
        }

        // ================================================================
        //  Navigation
        //
        //  Through the list the caller hands over, in its own order; without
        //  one, through the database by employee id.
        // ================================================================
        public int EmployeeId => _employee?.Id ?? 0;

        /// <summary>True while the sheet holds a real list rather than falling back on the database.</summary>
        public bool HasList => _list != null && _list.Count > 1;

        /// <summary>“3 / 47” — hidden until the set is known, so it never reads “1 / 1” by accident.</summary>
        public string NavText => HasList && _employee != null ? $"{_list.IndexOf(_employee.Id) + 1} / {_list.Count}" : string.Empty;

        /// <summary>Without a list it falls back on the database bounds.</summary>
        public bool CanPrev => HasList ? _employee != null && _list.IndexOf(_employee.Id) > 0
            : _employee == null || _firstId == 0 || _employee.Id > _firstId;

        /// <summary>
        /// With a list, the arrows follow the position in it. NavText shows "2 / 3" for id 9 in the
        /// list [5, 9, 12]. Without a list, an unknown bound (0) keeps the arrow enabled.
        /// </summary>
        public bool CanNext => HasList ? _employee != null && _list.IndexOf(_employee.Id) < _list.Count - 1
            : _employee == null || _lastId == 0 || _employee.Id < _lastId;

        /// <summary>
        /// The lowest and highest employee ids in the database, refreshed by RaiseNav when no list
        /// is in use. A value of 0 means the bound is unknown.
        /// </summary>
        int _firstId, _lastId;

        /// <summary>Hands the sheet the list it should move through, and — when there is none — the database bounds.</summary>
        public void SetNavigationList(System.Collections.Generic.List<int> aList)
        {
            // The list is copied, so later changes to the caller's list do not move the sheet. A
            // list of zero or one id counts as no list.
            _list = aList != null && aList.Count > 1 ? new System.Collections.Generic.List<int>(aList) : null;
            RaiseNav();
        }

        void RaiseNav()
        {
            // The database bounds are fetched only when no list is in use and an employee is
            // loaded.
            if (!HasList && _employee != null && _user != null)
            {
                _firstId = SafeId(() => _user.EmployeeFactory.SelectFirstEmpId());
                _lastId = SafeId(() => _user.EmployeeFactory.SelectLastEmpId());
            }
            OnPropertyChanged(nameof(HasList)); OnPropertyChanged(nameof(NavText));
            OnPropertyChanged(nameof(CanPrev)); OnPropertyChanged(nameof(CanNext));
        }

        /// <summary>A lookup error leaves the optimistic "yes" in place rather than wiping the arrows.</summary>
        static int SafeId(Func<int> f) { try { return f(); } catch { return 0; } }

        /// <summary>
        /// Id 0, which SafeId returns after a failure, and the current id are both ignored.
        /// </summary>
        void Go(int aId)
        {
            if (aId > 0 && aId != EmployeeId) Load(aId);
        }

        /// <summary>
        /// Without a list this goes to id 1, and Load warns when that id does not exist.
        /// </summary>
        public void GoFirst() { if (CheckChanged()) Go(HasList ? _list[0] : 1); }

        public void GoLast()
        {
            if (CheckChanged()) Go(HasList ? _list[_list.Count - 1] : SafeId(() => _user.EmployeeFactory.SelectLastEmpId()));
        }

        public void GoPrevious()
        {
            if (!CheckChanged()) return;
            if (HasList)
            {
                // An employee that is not in the list gives -1, so Previous does nothing. On a new
                // sheet the position is 0, so Previous also does nothing.
                int lAt = _employee == null ? 0 : _list.IndexOf(_employee.Id);
                if (lAt > 0) Go(_list[lAt - 1]);
                return;
            }
            // Without a list a new sheet jumps to the first id, and a loaded employee asks the
            // factory for the previous id.
            Go(_employee == null ? SafeId(() => _user.EmployeeFactory.SelectFirstEmpId()) : SafeId(() => _user.EmployeeFactory.SelectPreviousEmpId(_employee.Id)));
        }

        public void GoNext()
        {
            if (!CheckChanged()) return;
            if (HasList)
            {
                // A new sheet, and an employee missing from the list, both start at -1, so Next
                // opens the first id in the list.
                int lAt = _employee == null ? -1 : _list.IndexOf(_employee.Id);
                if (lAt < _list.Count - 1) Go(_list[lAt + 1]);
                return;
            }
            // Without a list a new sheet jumps to the last id, and a loaded employee asks the
            // factory for the next id.
            Go(_employee == null ? SafeId(() => _user.EmployeeFactory.SelectLastEmpId()) : SafeId(() => _user.EmployeeFactory.SelectNextEmpId(_employee.Id)));
        }
    }
}
