/*
 * Backs a single sales-lead tab: it copies a Sale into bindable fields, tracks edits, saves them
 * back, and moves the lead through its configured flow of steps and results. Load and New both end
 * by rebuilding the step state (BuildStep, then AfterBuildStep) and raising change notifications,
 * and most actions that alter the lead finish by calling Load again so the screen is re-read from
 * the stored sale. While fields are filled by code, _suppressDirty makes their setters skip
 * dirty-marking and side effects such as the gender guess or the zip-to-city lookup. Planning goes
 * through the plan panel, whose ApplyPlan writes the _planned* fields that ClickResult files with
 * the next step. Dialogs and navigation are delegates the shell assigns; an unset one is skipped
 * or counts as a no or cancel answer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.BusinessLayer.Sales;
using static Drabezo.TorveNo.DataLayer.DLSales;
using Drabezo.TorveNo.Logon;
using Calendar = Drabezo.TorveNo.BusinessLayer.Sales.Calendar;

namespace TorveNo;

/// <summary>The sales lead screen: one lead per open tab.</summary>
public class LeadViewModel : ObservableObject, IRecordPhoto
{
    /// <summary>
    /// The logged-in session: source of the current employee and club, the lookup lists (clubs,
    /// employees, cities, steps, config items) and the factories used for every read and write
    /// here.
    /// </summary>
    private readonly ConnectedUser _user;
    private readonly ClientSettings _settings;
    /// <summary>
    /// Null for a new, unsaved lead; IsNew, HasSale and many getters key off that, and Save creates
    /// the sale on the first save.
    /// </summary>
    private Sale _sale;
    /// <summary>
    /// The lead's latest stored step as read by BuildStep; planning, moving an appointment and
    /// filing a result act on this row.
    /// </summary>
    private SaleStep _lastSaleStep;
    /// <summary>
    /// Flow step definition of _lastSaleStep, or the begin step when the lead has none; its active
    /// results become the result buttons.
    /// </summary>
    private Step _step;
    /// <summary>
    /// True while Load, New or ApplyCurrentEmployeeDefault set fields from code, so the setters
    /// neither mark the tab dirty nor run their user-only side effects.
    /// </summary>
    private bool _suppressDirty;

    // Prev / next/ record list (sales list order)
    private List<int> _list;

    public LeadViewModel(ConnectedUser aUser, ClientSettings aSettings)
    {
        _user = aUser;
        _settings = aSettings;
        // Combo lists that don't depend on the lead (gender, language, club) are filled once here;
        // the employee list is refilled per lead by FillEmployees.
        FillLists();
    }

    private Employee Emp => _user.CurrentEmployee;

    private string Culture => T.LanguageId;

    /// <summary>
    /// Reads a club parameter for WorkClubId. A missing value or any exception gives an empty
    /// string, so callers can compare with "0" or test Length without null checks.
    /// </summary>
    private string Param(string aName)
    {
        try
        {
            return _user.GetParameterValue(aName, WorkClubId) ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }

    /// <summary>The club the screen works for: the current club, else the lead's,
    /// else the picked one.</summary>
    internal int WorkClubId
    {
        get
        {
            // Example: a login without a current club (id 0) on a lead owned by club 7 gives 7;
            // with no lead either, the id of the picked Club option, else 0.
            int lCurrent = _user.CurrentClub?.Id ?? 0;
            if (lCurrent > 0)
                return lCurrent;
            if ((_sale?.OwnerId ?? 0) > 0)
                return _sale.OwnerId;
            return _club?.Id is int lPicked ? lPicked : 0;
        }
    }

    /// <summary>
    /// Resolves the club object: the current club when it has a positive id, else the club found
    /// for WorkClubId; when that lookup throws or finds nothing it returns the current club, which
    /// may be null.
    /// </summary>
    private Club WorkClub
    {
        get
        {
            Club lCurrent = _user.CurrentClub;
            if (lCurrent != null && lCurrent.Id > 0)
                return lCurrent;
            Club lClub = null;
            try
            {
                lClub = _user.Clubs.FindByClubId(WorkClubId);
            }
            catch { }
            return lClub ?? lCurrent;
        }
    }

    public int SaleId => _sale?.Id ?? 0;

    public bool HasSale => _sale != null;

    public bool IsNew => _sale == null;

    public bool CanUpdate => Emp?.AllowSalesUpdate ?? false;

    public bool CanDelete => Emp?.AllowSalesDelete ?? false;

    public bool CanSteps => Emp?.AllowSalesSteps ?? false;

    public bool CanSms => Emp?.AllowSms ?? false;

    /// <summary>
    /// Shown only to employees who may update, when the work club's country code is exactly "BE"; a
    /// null club counts as no country.
    /// </summary>
    public bool ShowReadId => CanUpdate && (WorkClub?.CountryCode ?? string.Empty) == "BE";

    /// <summary>
    /// Needs a saved lead, update rights and both club parameters non-empty; Param turns a failing
    /// read into an empty string, which hides the button.
    /// </summary>
    public bool ShowLeadgains => HasSale && CanUpdate && Param("leadgains_location_id").Length > 0
                                 && Param("leadgains_authorization").Length > 0;

    /// <summary>
    /// Any multi_club_type other than "0" shows the club field, an empty parameter included; only
    /// "1" makes it editable.
    /// </summary>
    public bool ShowClub => Param("multi_club_type") != "0";

    public bool ClubEditable => Param("multi_club_type") == "1";

    /// <summary>
    /// A new lead can be saved by an employee with update rights even when untouched; an existing
    /// one only once something changed.
    /// </summary>
    public bool CanSave => CanUpdate && (IsDirty || _sale == null);

    // ------------------------------------------------------------------ dialogs delegated to the shell

    /// <summary>Yes / no → true / false, cancel (or escape) → null.</summary>
    public Func<string, bool?> AskYesNoCancel { get; set; }

    /// <summary>Question yes/no.</summary>
    public Func<string, bool> Ask { get; set; }

    public Action<string> Warn { get; set; }

    public Action<string> Info { get; set; }

    public Action<string> NotAvailable { get; set; }

    /// <summary>Pick a free slot (the slot calendar) — sets the planned date /
    /// employee/ note/color on the step.</summary>
    public Func<Sale, SaleStep, bool> PlanSlot { get; set; }

    /// <summary>An appointment was moved — shows the drafted mails.</summary>
    public Action<int, List<ComposedMail>> PromptMoveMails { get; set; }

    /// <summary>Opens the member the lead was converted into.</summary>
    public Action<int> OpenMemberFile { get; set; }

    /// <summary>Something changed so the shell re-reads the tab caption/state.</summary>
    public event Action StateChanged;

    /// <summary>The lead count changed so the shell refreshes its badge.</summary>
    public event Action CountChanged;

    // ================================================================== combo sources

    public ObservableCollection<LeadOption> Genders { get; } = new();

    public ObservableCollection<LeadOption> Languages { get; } = new();

    public ObservableCollection<LeadOption> Clubs { get; } = new();

    public ObservableCollection<LeadOption> Employees { get; } = new();

    private void FillLists()
    {
        // The order matters: New and Show fall back to Genders[0] (Unknown), and the FirstName
        // setter picks Genders[1] (Female) by index.
        Genders.Add(new LeadOption { Id = GenderType.Unknown, Text = T.Get("lblUnknown") });
        Genders.Add(new LeadOption { Id = GenderType.Female, Text = T.Get("chkFemale") });
        Genders.Add(new LeadOption { Id = GenderType.Male, Text = T.Get("chkMale") });
        Genders.Add(new LeadOption { Id = GenderType.Others, Text = T.Get("lblothers") });

        // Language and club lists are best effort: an exception ends the loop quietly and keeps
        // whatever was added so far.
        try
        {
            foreach (Language lang in _user.Languages)
                Languages.Add(new LeadOption { Id = lang.Id, Text = lang.Description });
        }
        catch { }

        try
        {
            foreach (Club club in _user.Clubs)
            {
                // Only active clubs with a positive id the employee may access are offered; with
                // no current employee every active club is offered.
                if (club.Id > 0 && club.Active)
                    if (Emp == null || Emp.HasClubAccess(club.Id))
                        Clubs.Add(new LeadOption { Id = club.Id, Text = club.Description });
            }
        }
        catch { }
    }

    /// <summary>
    /// Rebuilds the employee combo for the current lead, so it must run after _sale is set: a blank
    /// first entry, then the eligible employees sorted by full name, ignoring case.
    /// </summary>
    private void FillEmployees()
    {
        Employees.Clear();
        // The blank entry has Id 0, which Save stores as no employee (a null EmployeeId).
        Employees.Add(new LeadOption { Id = 0, Text = string.Empty });
        // Inactive employees stay in the list when the lead is theirs already
        List<Employee> lEmployees = new List<Employee>();
        try
        {
            foreach (Employee emp in _user.Employees)
            {
                if (emp.Id <= 0)
                    continue;
                // Example: inactive employee 12 stays listed when _sale.EmployeeId is 12, so Show
                // can still select the lead's current owner; for a new lead (_sale null) no
                // inactive or non-sales employee passes.
                if ((!emp.Active || !emp.AllowSales) && emp.Id != _sale?.EmployeeId)
                    continue;
                lEmployees.Add(emp);
            }
        }
        catch { }
        foreach (Employee emp in lEmployees.OrderBy(e => e.FullName, StringComparer.OrdinalIgnoreCase))
            Employees.Add(new LeadOption { Id = emp.Id, Text = emp.FullName });
    }

    // ================================================================== fields

    private string _firstName = "";
    public string FirstName
    {
        get => _firstName;
        set
        {
            if (!Set(ref _firstName, value ?? string.Empty)) return;
            // SummaryName is built from both names, so it is re-raised here. The gender guess
            // below runs only for user typing on a new lead, and when the name looks female it
            // selects Female whatever gender is already chosen.
            OnPropertyChanged(nameof(SummaryName));
            // Only for a new lead, when the sex isn't known yet
            if (!_suppressDirty && _sale == null && SaleGenderGuess.IsLikelyFemale(_firstName))
                Gender = Genders[1];
            Dirty();
        }
    }

    private string _lastName = "";
    public string LastName
    {
        get => _lastName;
        set { if (Set(ref _lastName, value ?? string.Empty)) { OnPropertyChanged(nameof(SummaryName)); Dirty(); } }
    }

    private string _mobile = "";
    public string Mobile
    {
        get => _mobile;
        set { if (Set(ref _mobile, value ?? string.Empty)) Dirty(); }
    }

    private string _phone = "";
    public string Phone
    {
        get => _phone;
        set { if (Set(ref _phone, value ?? string.Empty)) Dirty(); }
    }

    private string _email = "";
    public string Email
    {
        get => _email;
        set { if (Set(ref _email, value ?? string.Empty)) Dirty(); }
    }

    private string _street = "";
    public string Street
    {
        get => _street;
        set { if (Set(ref _street, value ?? string.Empty)) Dirty(); }
    }

    /// <summary>
    /// The City and Zip properties sit further down; the Zip setter writes _city directly.
    /// </summary>
    private string _city = "";
    private string _zip = "";

    private string _nationalId = "";
    public string NationalId
    {
        get => _nationalId;
        set { if (Set(ref _nationalId, value ?? string.Empty)) Dirty(); }
    }

    private string _remarks = "";
    public string Remarks
    {
        get => _remarks;
        set { if (Set(ref _remarks, value ?? string.Empty)) Dirty(); }
    }

    /// <summary>Date-stamped remark line for the current employee (the STAMP
    /// button next to the remarks).</summary>
    public void AppendRemark()
    {
        // The stamp is today's short date, then the employee's initials between dashes and a
        // trailing space; with no employee the initials part is empty.
        string stamp = DateTime.Today.ToShortDateString() + " -" + (Emp?.Initials ?? string.Empty) + "- ";
        // Trailing whitespace and blank lines are dropped first, so the stamp starts a new line
        // right after the last text, or becomes the whole remark when none is left.
        string current = _remarks.TrimEnd();
        // Going through the Remarks setter raises the change and marks the tab dirty.
        Remarks = current.Length == 0 ? stamp : current + Environment.NewLine + stamp;
    }

    private DateTime? _birthDate;
    public DateTime? BirthDate
    {
        get => _birthDate;
        set { if (Set(ref _birthDate, value)) Dirty(); }
    }

    private LeadOption _gender;
    public LeadOption Gender
    {
        get => _gender;
        set { if (Set(ref _gender, value)) Dirty(); }
    }

    private LeadOption _language;
    public LeadOption Language
    {
        get => _language;
        set { if (Set(ref _language, value)) Dirty(); }
    }

    private string _country = string.Empty;
    public string Country
    {
        get => _country;
        set { if (Set(ref _country, value ?? string.Empty)) Dirty(); }
    }

    private LeadOption _club;
    public LeadOption Club
    {
        get => _club;
        set { if (Set(ref _club, value)) Dirty(); }
    }

    private LeadOption _employee;
    private bool _employeePicked;
    public LeadOption Employee
    {
        get => _employee;
        set
        {
            // Only a user pick sets _employeePicked; sets made by Load and New run with
            // _suppressDirty, leave it false, and so ApplyCurrentEmployeeDefault may still replace
            // that default later.
            if (Set(ref _employee, value))
            {
                // A lead drawn by opening Leads keeps whoever it is already
                // assigned to even if they're gone since
                if (!_suppressDirty)
                    _employeePicked = true;
                Dirty();
            }
        }
    }

    /// <summary>Logging in refreshes the employee list — a new lead drawn by
    /// opening the tab would otherwise carry the previous login's face.</summary>
    public void ApplyCurrentEmployeeDefault()
    {
        // Only a new lead whose employee wasn't picked by hand is re-pointed at the logged-in
        // employee; a saved lead or a manual choice is left alone.
        if (_sale != null || _employeePicked || Emp == null)
            return;
        // The match is looked up in the current Employees list; when the login isn't listed (for
        // example without sales rights) or is already selected, nothing changes.
        LeadOption current = Employees.FirstOrDefault(e => (int)e.Id == Emp.Id);
        if (current == null || current == _employee)
            return;
        // The change comes from code, so dirty-marking is suppressed and _employeePicked stays
        // false; finally restores the flag even if a setter throws.
        _suppressDirty = true;
        try
        {
            Employee = current;
        }
        finally
        {
            _suppressDirty = false;
        }
    }

    public string Zip
    {
        get => _zip;
        set
        {
            if (!Set(ref _zip, value ?? string.Empty))
                return;
            // The lookup runs only for user input; during Load the stored city is kept as it is
            // and Show sets ZipCities itself.
            if (!_suppressDirty)
            {
                // The zip books the city: a single city fills in on its own,
                // several get listed under the field as a chip to pick from
                List<string> lCities = CitiesForZip(_zip);
                // A non-empty zip with no matching city sets ZipUnknown; an empty zip clears it.
                ZipUnknown = _zip.Length > 0 && lCities.Count == 0;
                // With matches, the first city replaces the current one unless it already equals
                // it ignoring case. _city is written directly and City raised by hand; Dirty()
                // below marks the change.
                if (lCities.Count > 0 && !string.Equals(_city, lCities[0], StringComparison.OrdinalIgnoreCase))
                {
                    _city = lCities[0];
                    OnPropertyChanged(nameof(City));
                }
                // The whole list is kept; ZipCityCount shows "[n]" only for two or more, e.g.
                // three cities sharing the zip give "[3]".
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

    /// <summary>A city was picked or typed in — books the matching zip.</summary>
    public void CityValidated()
    {
        // An empty city is not flagged unknown and leaves the zip untouched.
        if (_city.Length == 0)
        {
            CityUnknown = false;
            return;
        }
        City lCity = null;
        try
        {
            // Cities are matched by name ignoring case and the first match supplies the zip; a
            // failing lookup leaves lCity null, which flags the city unknown.
            lCity = _user.Cities.FirstOrDefault(c => string.Equals(c.Name, _city, StringComparison.OrdinalIgnoreCase));
        }
        catch { }
        CityUnknown = lCity == null;
        // Setting Zip runs its own city lookup, which may take the zip's first city; the
        // validated city is put back after it.
        if (lCity != null && _zip != lCity.Zip)
        {
            // Example: a typed city whose zip is shared by two cities: the Zip setter takes the
            // zip's first city, which may not be the typed one, so the typed text is restored
            // through City afterwards.
            string lTyped = _city;
            Zip = lCity.Zip;
            City = lTyped;
        }
    }

    /// <summary>The cities a zip belongs to — a few zips serve two or more.</summary>
    private List<string> CitiesForZip(string aZip)
    {
        // A blank zip yields an empty list; otherwise the trimmed zip is matched exactly against
        // each city's zip and repeated names are dropped, keeping first-seen order.
        if (string.IsNullOrWhiteSpace(aZip))
            return new List<string>();
        try
        {
            return _user.Cities.Where(c => c.Zip == aZip.Trim()).Select(c => c.Name).Distinct().ToList();
        }
        catch { return new List<string>(); }
    }

    private List<string> _zipCities = new List<string>();
    /// <summary>Cities that share the current zip — the picker chips under the
    /// address field, only drawn with more than one.</summary>
    public List<string> ZipCities
    {
        get => _zipCities;
        private set { if (Set(ref _zipCities, value)) OnPropertyChanged(nameof(ZipCityCount)); }
    }

    public string ZipCityCount => _zipCities.Count > 1 ? $"[{_zipCities.Count}]" : string.Empty;

    private bool _zipUnknown;
    /// <summary>The typed zip isn't a city's — shown behind the zip field.</summary>
    public bool ZipUnknown
    {
        get => _zipUnknown;
        // ZipUnknown and CityUnknown both feed AddressInvalid, so each setter re-raises it.
        private set { if (Set(ref _zipUnknown, value)) OnPropertyChanged(nameof(AddressInvalid)); }
    }

    private bool _cityUnknown;
    /// <summary>The typed city isn't one the club knows — shown behind the
    /// city field; it still gets saved as typed.</summary>
    public bool CityUnknown
    {
        get => _cityUnknown;
        private set { if (Set(ref _cityUnknown, value)) OnPropertyChanged(nameof(AddressInvalid)); }
    }

    public bool AddressInvalid => _zipUnknown || _cityUnknown;

    // ------------------------------------------------------------------ red fields (mandatory)

    private bool _firstRed;
    /// <summary>
    /// The *Red flags mark fields the view shows in red: empty mandatory fields found by Save, or
    /// e-mail and mobile problems found by Show and ClickResult; ClearRed resets them.
    /// </summary>
    public bool FirstNameRed
    {
        get => _firstRed;
        private set => Set(ref _firstRed, value);
    }

    private bool _lastRed;
    public bool LastNameRed
    {
        get => _lastRed;
        private set => Set(ref _lastRed, value);
    }

    private bool _emailRed;
    public bool EmailRed
    {
        get => _emailRed;
        private set => Set(ref _emailRed, value);
    }

    private bool _mobileRed;
    public bool MobileRed
    {
        get => _mobileRed;
        private set => Set(ref _mobileRed, value);
    }

    // ------------------------------------------------------------------ photo

    private ImageSource _photo;
    public ImageSource Photo
    {
        get => _photo;
        private set { if (Set(ref _photo, value)) OnPropertyChanged(nameof(HasPhoto)); }
    }

    public bool HasPhoto => _photo != null;

    private byte[] _photoBytes;
    public byte[] PhotoBytes => _photoBytes;

    public string PhotoTitle => Subtitle;

    public bool CanEditPhoto => CanUpdate;

    private System.Drawing.Image _newPicture;
    private bool _pictureChanged;

    /// <summary>
    /// Keeps the image object, written to the sale on the next Save, and the raw bytes shown now;
    /// _pictureChanged tells Save to call UpdateImage. Null bytes clear the shown photo.
    /// </summary>
    public void SetPicture(System.Drawing.Image aImage, byte[] aBytes)
    {
        _newPicture = aImage;
        _pictureChanged = true;
        _photoBytes = aBytes;
        Photo = aBytes == null ? null : CheckInIcons.FromBytes(aBytes);
        Dirty();
    }

    // ------------------------------------------------------------------ header

    /// <summary>The tab caption — the lead's full name, or "Nieuw" for a new
    /// lead not saved yet.</summary>
    public string TabCaption => _sale?.FullName is { Length: > 0 } n ? n : T.Or("lblnew", "Nieuw");

    /// <summary>The tab's face glyph — the lead's initials.</summary>
    public string TabInitials => MemberHeader.MakeInitials(_sale?.FullName);

    /// <summary>Header subtitle: the full name once saved.</summary>
    public string Subtitle => _sale?.FullName is { Length: > 0 } n ? n : T.Get("lblNewLead");

    public string SaleIdText => _sale?.Id.ToString() ?? string.Empty;

    public string SummaryId => _sale == null ? T.Or("lblnew", "Nieuw") : _sale.Id.ToString();

    /// <summary>
    /// Trim drops the separating space when one name is empty, so a lead with only a first name
    /// shows just that name.
    /// </summary>
    public string SummaryName => (_firstName + " " + _lastName).Trim();

    /// <summary>Info bar: status of the lead.</summary>
    public string StatusText => _sale?.Status switch
    {
        SaleStatusType.Interrupted => T.Get("lblInterrupted"),
        SaleStatusType.Finished => T.Get("lblFinished"),
        SaleStatusType.Planned => T.Get("lblPlanned"),
        _ => T.Get("lblNew")
    };

    public Color StatusColor
    {
        get
        {
            // A neutral colour while no lead is loaded, else a fixed colour per status;
            // StatusBrush and StatusTextBrush both derive from it.
            if (_sale == null)
                return Color.FromRgb(156, 163, 175);
            return _sale.Status switch
            {
                SaleStatusType.Interrupted => Color.FromRgb(239, 68, 68),
                SaleStatusType.Finished => Color.FromRgb(34, 197, 94),
                SaleStatusType.Planned => Color.FromRgb(249, 115, 22),
                _ => Color.FromRgb(59, 130, 246)
            };
        }
    }

    public Brush StatusBrush => Frozen(new SolidColorBrush(StatusColor));

    public Brush StatusTextBrush
    {
        get
        {
            Color c = StatusColor;
            // Weighted luminance picks the text colour. Example: (59, 130, 246) gives 17.6 + 76.3
            // + 28.0 = 122, under 140, so white; (249, 115, 22) gives 74.5 + 67.5 + 2.5 = 144.5,
            // so black.
            double lum = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
            return lum < 140 ? Brushes.White : Brushes.Black;
        }
    }

    /// <summary>
    /// A frozen brush can no longer change, which lets WPF share it and use it across threads.
    /// </summary>
    private static Brush Frozen(Brush b)
    {
        b.Freeze();
        return b;
    }

    public string CreatedOnText => _sale != null ? _sale.CreatedOn.ToString("dd/MM/yyyy HH:mm") : string.Empty;

    public string CreatedBy => _sale?.CreatedBy ?? string.Empty;

    public string LastStatusDate =>
        _lastSaleStep != null ? _lastSaleStep.CreatedOn.ToString("dd/MM/yyyy HH:mm") : string.Empty;

    public string LastStatusBy => _lastSaleStep?.CreatedBy ?? string.Empty;

    // ================================================================== dirty / actions

    private bool _dirty;
    public bool IsDirty
    {
        get => _dirty;
        // CanSave depends on the flag, so it is raised with it to keep the save button in step.
        private set { if (Set(ref _dirty, value)) OnPropertyChanged(nameof(CanSave)); }
    }

    /// <summary>
    /// Most field setters funnel here; while _suppressDirty is set the call does nothing, which is
    /// how Load and New fill the fields without dirtying the tab.
    /// </summary>
    private void Dirty()
    {
        if (!_suppressDirty)
            IsDirty = true;
    }

    // ================================================================== prev / next (sales list order)

    public bool HasList => _list != null && _list.Count > 1;

    /// <summary>Position of the current lead in the list — the UI hides it when
    /// there is none.</summary>
    public string NavText =>
        HasList && _sale != null ? $"{_list.IndexOf(_sale.Id) + 1} / {_list.Count}" : string.Empty;

    /// <summary>
    /// Without a list both buttons stay enabled and fall back to database order; with a list the
    /// first lead can't go back and the last can't go forward. Example: list [5, 9, 12] on lead 9
    /// enables both, on lead 5 only Next.
    /// </summary>
    public bool CanPrev => !HasList || (_sale != null && _list.IndexOf(_sale.Id) > 0);

    public bool CanNext => !HasList || (_sale != null && _list.IndexOf(_sale.Id) < _list.Count - 1);

    /// <summary>The lead list order (First/last follow it).</summary>
    public void SetNavigationList(List<int> aList)
    {
        // A list of zero or one id counts as none, so navigation uses database order; a longer
        // list is copied into a new list owned by this view model.
        _list = aList != null && aList.Count > 1 ? new List<int>(aList) : null;
        RaiseNav();
    }

    private void RaiseNav()
    {
        OnPropertyChanged(nameof(HasList));
        OnPropertyChanged(nameof(NavText));
        OnPropertyChanged(nameof(CanPrev));
        OnPropertyChanged(nameof(CanNext));
    }

    public void GoFirst()
    {
        // Each move settles unsaved edits first through CheckChanged; only a save that was chosen
        // and failed keeps the current lead.
        if (!CheckChanged())
            return;
        // Without a list the factory's first id is used; SafeId turns a failure into 0, which Load
        // rejects, so the screen stays put.
        int lId = HasList ? _list[0] : SafeId(() => _user.SaleSaleFactory.SelectFirstId());
        Load(lId);
    }

    public void GoLast()
    {
        if (!CheckChanged())
            return;
        int lId = HasList ? _list[_list.Count - 1] : SafeId(() => _user.SaleSaleFactory.SelectLastId(0));
        Load(lId);
    }

    public void GoPrevious()
    {
        if (!CheckChanged())
            return;
        if (HasList)
        {
            // An id missing from the list gives -1 and a new lead 0; neither is above 0, so
            // nothing loads.
            int lPos = _sale == null ? 0 : _list.IndexOf(_sale.Id);
            if (lPos > 0)
                Load(_list[lPos - 1]);
            return;
        }
        // Without a list a new lead jumps to the last lead, otherwise to the id the factory
        // reports before the current one.
        Load(_sale == null ? SafeId(() => _user.SaleSaleFactory.SelectLastId(0))
            : SafeId(() => _user.SaleSaleFactory.SelectPreviousId(_sale.Id)));
    }

    public void GoNext()
    {
        if (!CheckChanged())
            return;
        if (HasList)
        {
            // A new lead starts at -1, so the first list entry loads; an id not in the list also
            // gives -1 and so jumps to the first entry.
            int lPos = _sale == null ? -1 : _list.IndexOf(_sale.Id);
            if (lPos < _list.Count - 1)
                Load(_list[lPos + 1]);
            return;
        }
        Load(_sale == null ? SafeId(() => _user.SaleSaleFactory.SelectLastId(0))
            : SafeId(() => _user.SaleSaleFactory.SelectNextId(_sale.Id)));
    }

    /// <summary>
    /// Any exception from the lookup becomes 0, which Load treats as no lead.
    /// </summary>
    private static int SafeId(Func<int> aFunc)
    {
        try
        {
            return aFunc();
        }
        catch { return 0; }
    }

    /// <summary>
    /// Ids below 1, SafeId's 0 included, return false silently; an id that doesn't exist warns
    /// first. On success a new Sale object is built for the id, replacing the previous one and
    /// whatever was set on it.
    /// </summary>
    public bool Load(int aSaleId)
    {
        if (aSaleId < 1)
            return false;
        if (!_user.SaleSaleFactory.ExistsId(aSaleId))
        {
            Warn?.Invoke(T.Get("msgNotFound", aSaleId.ToString()));
            return false;
        }
        _sale = new Sale(_user, aSaleId);
        Show();
        return true;
    }

    public void New()
    {
        _sale = null;
        _lastSaleStep = null;
        // All sets below run with _suppressDirty on, so the blanking neither dirties the tab nor
        // triggers the gender guess or the zip lookup.
        _suppressDirty = true;
        try
        {
            FillEmployees();
            // City and Zip are cleared together; with suppression on, the Zip setter skips its
            // city lookup, so both simply end empty.
            FirstName = LastName = Mobile = Phone = Email = Street = City = Zip = Remarks = NationalId = string.Empty;
            BirthDate = null;
            GenderType lDefault = GenderType.Unknown;
            try
            {
                lDefault = _user.DefaultGender;
            }
            catch { }
            // The session's default gender is used when it is in the list, else Unknown
            // (Genders[0]); an exception reading it also gives Unknown.
            Gender = Genders.FirstOrDefault(g => (GenderType)g.Id == lDefault) ?? Genders[0];
            // The current club if it is among the offered clubs, else the first offered club, or
            // null when none are offered.
            Club = Clubs.FirstOrDefault(c => (int)c.Id == (_user.CurrentClub?.Id ?? 0)) ?? Clubs.FirstOrDefault();
            // A new lead goes to whoever is logged in
            Employee = Employees.FirstOrDefault(e => (int)e.Id == (Emp?.Id ?? 0));
            // Reset after the default is set, so a later login can still replace the employee
            // through ApplyCurrentEmployeeDefault.
            _employeePicked = false;
            Country = WorkClub?.CountryCode ?? string.Empty;
            // Language is only defaulted when none is selected, so a new lead opened after another
            // one keeps the language already selected.
            if (Language == null)
                Language = LanguageFor(null);
            Photo = null;
            _photoBytes = null;
            _newPicture = null;
            _pictureChanged = false;
            ClearRed();
        }
        finally
        {
            _suppressDirty = false;
        }
        // Cleared outside the suppression block because Dirty() skipped nothing here, but earlier
        // edits may have left the flag true.
        IsDirty = false;
        // Tabs are cleared rather than loaded: a new lead has no history, referrals, mails or
        // agenda yet.
        ClearTabs();
        BuildStep();
        RaiseAll();
    }

    /// <summary>Guests and new leads default to the club language.</summary>
    private LeadOption LanguageFor(string aLangId)
    {
        // Example: a lead with language id "fr" picks that entry; an id not in the list falls back
        // to the client settings' language, then to the first language, and gives null when the
        // list is empty.
        string lDefault = null;
        try
        {
            lDefault = _settings?.Language;
        }
        catch { }
        return Languages.FirstOrDefault(l => string.Equals((string)l.Id, aLangId, StringComparison.OrdinalIgnoreCase))
               ?? Languages.FirstOrDefault(l => string.Equals((string)l.Id, lDefault, StringComparison.OrdinalIgnoreCase))
               ?? Languages.FirstOrDefault();
    }

    private void Show()
    {
        _suppressDirty = true;
        try
        {
            FillEmployees();
            FirstName = _sale.Firstname;
            LastName = _sale.Description;
            Mobile = _sale.MobileNumber;
            Phone = _sale.TelephoneNumber;
            Email = _sale.EmailAddress;
            Street = _sale.AddressLine;
            // Zip is set before City, and with suppression the zip lookup is skipped, so the
            // stored city survives even when the zip maps to a different one.
            Zip = _sale.Zip;
            City = _sale.City;
            // Set directly because the suppressed Zip setter doesn't refresh the city chips.
            ZipCities = CitiesForZip(_sale.Zip);
            NationalId = _sale.NationalId;
            Remarks = _sale.Remarks;
            // Birth dates with a year of 1900 or earlier show as empty.
            BirthDate = _sale.BirthDate.HasValue && _sale.BirthDate.Value.Year > 1900 ? _sale.BirthDate.Value : null;
            Gender = Genders.FirstOrDefault(g => (GenderType)g.Id == _sale.Gender) ?? Genders[0];
            Language = LanguageFor(_sale.LanguageId);
            // A lead without a country code takes the work club's code, and an empty string when
            // there is no club.
            string lCountryCode = string.IsNullOrEmpty(_sale.CountryCode) ? WorkClub?.CountryCode : _sale.CountryCode;
            Country = lCountryCode ?? string.Empty;
            // Null when the lead's club isn't among the offered clubs; WorkClubId then still falls
            // back on the lead's owner id.
            Club = Clubs.FirstOrDefault(c => (int)c.Id == _sale.OwnerId);
            // The lead's employee, else the blank first entry when it has none or isn't listed.
            Employee = Employees.FirstOrDefault(e => (int)e.Id == (_sale.EmployeeId ?? 0))
                       ?? Employees.FirstOrDefault();
            try
            {
                // A photo that can't be read leaves the photo empty instead of failing the load.
                _photoBytes = _sale.HasImage ? _sale.ImageRaw : null;
                Photo = CheckInIcons.FromBytes(_photoBytes);
            }
            catch
            {
                _photoBytes = null;
                Photo = null;
            }
            _newPicture = null;
            _pictureChanged = false;
            ClearRed();
            // Mandatory e-mail for web form leads without a real address
            EmailRed = _sale.SaleSource == SaleSourceType.MailIn && !_sale.EmailAddress.Contains("@");
            MobileRed = _sale.SaleSource == SaleSourceType.Prospect && (_sale.TelephoneNumber + _sale.MobileNumber).Length < 6;
        }
        finally
        {
            _suppressDirty = false;
        }
        IsDirty = false;
        // BuildStep must follow the field fill because it reads _sale to rebuild step, sources,
        // results and plan panel. LoadTabsAsync is started without awaiting, so the tabs fill in
        // later.
        BuildStep();
        LoadTabsAsync();
        RaiseAll();
    }

    private void ClearRed()
    {
        FirstNameRed = LastNameRed = EmailRed = MobileRed = ZipUnknown = CityUnknown = false;
    }

    /// <summary>
    /// Raises every header and state property derived from _sale in one go, then the navigation
    /// ones, and lets the shell re-read caption and state.
    /// </summary>
    private void RaiseAll()
    {
        foreach (string p in new[]
                 {
                     nameof(SaleId), nameof(HasSale), nameof(IsNew), nameof(TabCaption), nameof(Subtitle),
                     nameof(SaleIdText), nameof(SummaryId), nameof(SummaryName), nameof(StatusText),
                     nameof(StatusBrush), nameof(StatusTextBrush), nameof(CreatedOnText), nameof(CreatedBy),
                     nameof(LastStatusDate), nameof(LastStatusBy), nameof(CanSave), nameof(ShowLeadgains),
                     nameof(ZipCityCount),
                     nameof(HeaderTitle), nameof(SourceChipText), nameof(CreatedHeaderText),
                     nameof(CreatedLine), nameof(LastStatusLine)
                 })
            OnPropertyChanged(p);
        RaiseNav();
        StateChanged?.Invoke();
    }

    /// <summary>Moving to another lead with unsaved changes asks first.</summary>
    public bool CheckChanged()
    {
        // Returns false only when the user chose to save and that save failed; declining, or
        // having no Ask delegate, drops the dirty flag and lets the move go on.
        if (!IsDirty)
            return true;
        // Declining the question discards the edits. A save that fails keeps the current lead
        // open.
        if (Ask != null && Ask(T.Get("msgSaveChanges")))
            return Save();
        else
            IsDirty = false;
        return true;
    }

    public bool Save()
    {
        // Without update rights nothing is saved and false is returned; SavePendingFirst checks
        // CanUpdate itself, so it treats that case as nothing to save.
        if (!CanUpdate)
            return false;

        // The club parameter tells which fields are mandatory
        string lMandatory = Param("sale_mandatory_fields");
        // Positions are 0-based indexes into the parameter and position 0 is never read. Example:
        // "011001" makes first name, last name and source mandatory, not e-mail or mobile; a
        // shorter string leaves the later positions optional.
        bool Req(int aPos) => lMandatory.Length > aPos && lMandatory[aPos] == '1';

        // Earlier red marks are cleared so only the fields missing now show red.
        ClearRed();
        bool lMissing = false;
        if (Req(1) && _firstName.Trim().Length == 0) { FirstNameRed = true; lMissing = true; }
        if (Req(2) && _lastName.Trim().Length == 0) { LastNameRed = true; lMissing = true; }
        if (Req(3) && _email.Trim().Length == 0) { EmailRed = true; lMissing = true; }
        if (Req(4) && _mobile.Trim().Length == 0) { MobileRed = true; lMissing = true; }
        // The source is only checked for a saved lead; a missing one sets no red mark here, it
        // only blocks the save.
        if (Req(5) && _sale != null && ShowSource && (string.IsNullOrEmpty(_sale.ProspectSource)
                                                      || (ShowSubSource && string.IsNullOrEmpty(_sale.ProspectSubSource))))
            lMissing = true;
        if (lMissing)
        {
            Warn?.Invoke(T.Get("msgNotAllFieldsFilledIn"));
            return false;
        }

        // Runs for a new lead unless add_sale_check_duplicate is "0"; an empty parameter still
        // checks.
        if (_sale == null && Param("add_sale_check_duplicate") != "0")
        {
            int? lDup = null;
            try
            {
                lDup = _user.SaleSaleFactory.GetSalesIdBySameName(_lastName, _firstName);
            }
            catch { }
            if (lDup is > 0)
            {
                // Yes opens the existing lead instead and the typed data is not saved; cancel, or
                // no dialog at all, aborts; No goes on and adds the new lead anyway.
                bool? lAnswer = AskYesNoCancel?.Invoke(T.Get("msgDuplicateName", lDup.Value.ToString()));
                if (lAnswer == null)
                    return false;
                if (lAnswer.Value)
                {
                    Load(lDup.Value);
                    return false;
                }
            }
        }

        // The logged-in employee replaces an untouched default before the values are read.
        ApplyCurrentEmployeeDefault();
        // Example: no club picked stores club 1; the blank employee (Id 0) stores null; the
        // language falls back to the client settings' language, then empty.
        int clubId = Club?.Id is int cid ? cid : 1;
        string langId = (string)Language?.Id ?? _settings?.Language ?? string.Empty;
        GenderType gender = Gender?.Id is GenderType g ? g : GenderType.Unknown;
        int? employee = Employee?.Id is int e && e > 0 ? e : (int?)null;
        string clubCountry = _country ?? string.Empty;

        try
        {
            if (_sale == null)
            {
                // A new lead is added with the current step, or the begin step when none was
                // built; then the sales team is notified and the id is kept in the client
                // settings, with failures of those two ignored.
                _sale = _user.SaleSaleFactory.Add(_firstName, _lastName, _street, _city, _zip, _birthDate,
                    _phone, _mobile, _email, gender, clubId, Emp?.FullName ?? string.Empty, _remarks, string.Empty,
                    _step ?? _user.Steps.GetBegin(), false, langId, _nationalId, employee,
                    string.Empty, clubCountry);
                try
                {
                    _sale.NotifySalesTeam(Emp?.FullName ?? string.Empty, Emp?.EmailAddress ?? string.Empty);
                }
                catch { }
                try
                {
                    if (_settings != null)
                        _settings.LastSaleIdShown = _sale.Id;
                }
                catch { }
                CountChanged?.Invoke();
            }
            else
            {
                // An existing lead gets every field copied back and one Update call; a non-OK
                // result with a message only warns, and the save still goes on.
                _sale.Firstname = _firstName;
                _sale.Description = _lastName;
                _sale.AddressLine = _street;
                _sale.City = _city;
                _sale.Zip = _zip;
                _sale.CountryCode = clubCountry;
                _sale.LanguageId = langId;
                _sale.TelephoneNumber = _phone;
                _sale.MobileNumber = _mobile;
                _sale.EmailAddress = _email;
                _sale.Gender = gender;
                _sale.Remarks = _remarks;
                _sale.BirthDate = _birthDate;
                _sale.OwnerId = clubId;
                _sale.NationalId = _nationalId;
                _sale.EmployeeId = employee;
                ReturnModel lReturn = _sale.Update(Emp?.FullName ?? string.Empty);
                if (lReturn != null && lReturn.ReturnCode != ReturnCodes.OK && !string.IsNullOrEmpty(lReturn.Message))
                    Warn?.Invoke(lReturn.Message);
            }
            // The picture is written once the lead exists, so a new lead's photo also goes through
            // UpdateImage.
            if (_pictureChanged)
            {
                _sale.Image = _newPicture;
                _sale.UpdateImage();
            }
        }
        catch (Exception ex)
        {
            // Any exception from add, update or image returns before the dirty flag is cleared, so
            // the edits stay pending.
            Warn?.Invoke(ex.Message);
            return false;
        }
        IsDirty = false;
        // A pending referral filled in the tab is doorverwezen too
        if (!SavePendingReferrals())
        {
            // Either way the lead is reloaded so the screen shows what was stored; a referral
            // failure makes Save report false even though the lead itself was saved.
            Load(_sale.Id);
            return false;
        }
        Load(_sale.Id);
        return true;
    }

    public bool Delete()
    {
        if (_sale == null)
            return false;
        if (!CanDelete)
        {
            Warn?.Invoke(T.Get("msgEmployeeNoAccess"));
            return false;
        }
        // A missing Ask delegate counts as No, so nothing is deleted without a confirmation.
        if (Ask == null || !Ask(T.Get("msgAskRemoveSale", _sale.Id.ToString())))
            return false;
        try
        {
            _user.SaleSaleFactory.Delete(_sale.Id, Emp?.FullName ?? string.Empty);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
            return false;
        }
        // Example: list [4, 7, 9]: deleting 9 (position 2) leaves [4, 7] and loads 7; deleting 4
        // (position 0) loads the new first entry, 7.
        int lId = _sale.Id;
        CountChanged?.Invoke();
        if (HasList)
        {
            int lPos = _list.IndexOf(lId);
            _list.Remove(lId);
            if (_list.Count > 0)
            {
                Load(_list[Math.Min(Math.Max(0, lPos), _list.Count - 1)]);
                return true;
            }
        }
        // With no list, or once the last id is gone, the tab turns into a blank new lead.
        _list = null;
        New();
        return true;
    }

    public void Refresh()
    {
        // Unsaved edits are settled first; a failed save keeps the edited screen instead of
        // reloading.
        if (_sale != null && CheckChanged())
            Load(_sale.Id);
    }

    /// <summary>
    /// Sends the stored lead, not the edited fields. The returned message shows as info on OK, else
    /// as a warning, and an exception becomes a warning too.
    /// </summary>
    public async Task SendToLeadgainsAsync()
    {
        if (_sale == null || Emp == null)
            return;
        try
        {
            ReturnModel lReturn = await _sale.Send2LeadgainsAsync(Emp);
            if (lReturn.ReturnCode == ReturnCodes.OK)
                Info?.Invoke(lReturn.Message);
            else
                Warn?.Invoke(lReturn.Message);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
        }
    }

    // ================================================================== flow

    private bool _buildingStep;

    /// <summary>
    /// Each main list starts with a blank option (Id 0); the sub lists are refilled whenever their
    /// main pick changes.
    /// </summary>
    public ObservableCollection<LeadOption> Sources { get; } = new();

    public ObservableCollection<LeadOption> SubSources { get; } = new();

    public ObservableCollection<LeadOption> Reasons { get; } = new();

    public ObservableCollection<LeadOption> SubReasons { get; } = new();

    public ObservableCollection<LeadResultVm> Results { get; } = new();

    public bool ShowSource => _sale != null;

    /// <summary>
    /// FillSub adds the blank entry first, so more than one entry means real sub options exist.
    /// </summary>
    public bool ShowSubSource => SubSources.Count > 1;

    /// <summary>
    /// Reasons only apply to a lead whose result is NoInscription.
    /// </summary>
    public bool ShowReason => _sale?.SaleResult == SaleResultType.NoInscription;

    public bool ShowSubReason => SubReasons.Count > 1;

    private LeadOption _source;
    public LeadOption Source
    {
        get => _source;
        set
        {
            if (!Set(ref _source, value))
                return;
            // While BuildStep fills the combos, or without a lead, the setter only stores the
            // pick; otherwise it writes the source into the sale, empties the sub source and
            // selects the blank sub entry.
            if (_buildingStep || _sale == null)
                return;
            // The sale keeps the text, not the id; a stored text not found in the config list
            // shows as an extra option with Id -1 (see FillMain).
            _sale.ProspectSource = value?.Text ?? string.Empty;
            _sale.ProspectSubSource = string.Empty;
            FillSub(SubSources, ConfigItemType.Source, value, null);
            _subSource = SubSources.FirstOrDefault();
            OnPropertyChanged(nameof(SubSource));
            OnPropertyChanged(nameof(ShowSubSource));
            // IsDirty is set directly rather than through Dirty(); RefreshResultStates then
            // re-evaluates the result buttons that wait for a source.
            IsDirty = true;
            OnPropertyChanged(nameof(SourceChipText));
            RefreshResultStates();
        }
    }

    private LeadOption _subSource;
    public LeadOption SubSource
    {
        get => _subSource;
        set
        {
            if (!Set(ref _subSource, value))
                return;
            if (_buildingStep || _sale == null)
                return;
            _sale.ProspectSubSource = value?.Text ?? string.Empty;
            IsDirty = true;
            OnPropertyChanged(nameof(SourceChipText));
            RefreshResultStates();
        }
    }

    private LeadOption _reason;
    public LeadOption Reason
    {
        get => _reason;
        set
        {
            if (!Set(ref _reason, value))
                return;
            if (_buildingStep || _sale == null)
                return;
            // Same pattern as Source, without RefreshResultStates, since reasons don't gate the
            // result buttons.
            _sale.Reason = value?.Text ?? string.Empty;
            _sale.SubReason = string.Empty;
            FillSub(SubReasons, ConfigItemType.ReasonNotSignIn, value, null);
            _subReason = SubReasons.FirstOrDefault();
            OnPropertyChanged(nameof(SubReason));
            OnPropertyChanged(nameof(ShowSubReason));
            IsDirty = true;
        }
    }

    private LeadOption _subReason;
    public LeadOption SubReason
    {
        get => _subReason;
        set
        {
            if (!Set(ref _subReason, value))
                return;
            if (_buildingStep || _sale == null)
                return;
            _sale.SubReason = value?.Text ?? string.Empty;
            IsDirty = true;
        }
    }

    private string _stepTitle;
    public string StepTitle
    {
        get => _stepTitle;
        private set => Set(ref _stepTitle, value);
    }

    private string _plannedText;
    public string PlannedText
    {
        get => _plannedText;
        private set => Set(ref _plannedText, value);
    }

    private string _callScript;
    public string CallScript
    {
        get => _callScript;
        private set
        {
            // A changed script rebuilds CallScriptLines right away.
            if (Set(ref _callScript, value))
            {
                OnPropertyChanged(nameof(HasCallScript));
                BuildScriptLines();
            }
        }
    }

    public bool HasCallScript => !string.IsNullOrWhiteSpace(_callScript);

    private string _memberText;
    public string MemberText
    {
        get => _memberText;
        private set => Set(ref _memberText, value);
    }

    /// <summary>
    /// True only when the linked member could be read; MemberButton opens the member only then, and
    /// otherwise goes on to add a new one.
    /// </summary>
    private bool _memberFound;

    private bool _showMember;
    public bool ShowMember
    {
        get => _showMember;
        private set => Set(ref _showMember, value);
    }

    private bool _showAddMember;
    public bool ShowAddMember
    {
        get => _showAddMember;
        private set => Set(ref _showAddMember, value);
    }

    // ------------------------------------------------------------------ step→lid panel

    private string _linkedMemberName;
    /// <summary>The linked member's name.</summary>
    public string LinkedMemberName
    {
        get => _linkedMemberName;
        private set => Set(ref _linkedMemberName, value);
    }

    private string _linkedMemberNumber;
    /// <summary>Large member number line inside the panel.</summary>
    public string LinkedMemberNumber
    {
        get => _linkedMemberNumber;
        private set => Set(ref _linkedMemberNumber, value);
    }

    /// <summary>Koppelen stays up until a lid is linked.</summary>
    public bool CanLinkMember => CanUpdate && !ShowMember;

    /// <summary>Opens the lids pick list (shows the names) — the shell plugs it
    /// up, the id it comes back with is linked.</summary>
    public Func<int?> PickMember { get; set; }

    /// <summary>Koppelen → choose an existing lid.</summary>
    public void LinkMember()
    {
        if (!CanUpdate || PickMember == null)
            return;
        // Pending edits in the fields are saved first
        if (!SavePendingFirst())
            return;
        // A new lead is saved first because the link is stored on the sale; a failed save, or one
        // that leaves no lead, stops here.
        if (_sale == null && !Save())
            return;
        if (_sale == null)
            return;
        int? lPicked = PickMember();
        // A cancelled pick (null) or a non-positive id links nothing.
        if (!(lPicked > 0))
            return;
        // The id is written and the lead updated directly, outside Save; Load then rebuilds the
        // member panel.
        _sale.MemberId = lPicked.Value;
        try
        {
            _sale.Update(Emp?.FullName ?? string.Empty);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
            return;
        }
        Load(_sale.Id);
    }

    // ------------------------------------------------------------------ date picker (pick a slot)

    private int? _plannedFor;
    /// <summary>
    /// The _planned* fields hold the planning the next filed step gets; ApplyPlan and SelectDate
    /// fill them, ResetPlanned clears them, and _plannedStepId is the sale step they were picked
    /// for.
    /// </summary>
    private DateTime? _plannedDate;
    private DateTime? _plannedDateEnd;
    private string _plannedNote = string.Empty;
    private int _plannedColor;
    private int _plannedStepId;

    private bool _showPlan;
    public bool ShowPlan
    {
        get => _showPlan;
        private set => Set(ref _showPlan, value);
    }

    private string _selectDateText;
    public string SelectDateText
    {
        get => _selectDateText;
        private set => Set(ref _selectDateText, value);
    }

    /// <summary>Clears whatever was planned — the current status stayed in
    /// place.</summary>
    private void ResetPlanned()
    {
        _plannedFor = null;
        _plannedDate = null;
        _plannedDateEnd = null;
        _plannedNote = string.Empty;
        _plannedColor = 0;
        _plannedStepId = 0;
    }

    public void SelectDate()
    {
        // Needs a loaded lead with a last step and a PlanSlot dialog; otherwise nothing happens.
        if (_sale == null || _lastSaleStep == null || PlanSlot == null)
            return;
        if (!CanSteps)
        {
            Warn?.Invoke(T.Get("msgEmployeeNoAccess"));
            return;
        }
        // PlanSlot writes the pick onto _lastSaleStep itself; false means cancelled and nothing is
        // copied.
        if (!PlanSlot(_sale, _lastSaleStep))
            return;
        _plannedFor = _lastSaleStep.PlannedFor;
        _plannedDate = _lastSaleStep.PlannedDate;
        _plannedDateEnd = _lastSaleStep.PlannedDateEnd;
        _plannedNote = _lastSaleStep.Note ?? string.Empty;
        _plannedColor = _lastSaleStep.ColorId;
        // Ties the plan to this step; BuildStep drops the plan once the last step is a different
        // one.
        _plannedStepId = _lastSaleStep.Id;
        string lEmployee = string.Empty;
        try
        {
            lEmployee = _plannedFor.HasValue ? _user.Employees.FindById(_plannedFor.Value)?.FullName ?? string.Empty : string.Empty;
        }
        catch { }
        // The button text becomes three lines: the label, the planned employee's name and the
        // picked day and time.
        SelectDateText = T.Get("LBLSELECTDATE") + Environment.NewLine + lEmployee + Environment.NewLine
                         + (_plannedDate?.ToString("ddd dd/MM/yyyy HH:mm") ?? string.Empty);
        // Mirrors the dialog's pick into the plan panel fields.
        ShowPickedPlan();
        // A step with a single outcome is not a choice — it files on its own
        if (_step?.Results.Count == 1)
        {
            // With exactly one result on the step, picking a date files it at once through
            // ClickResult.
            LeadResultVm lOnly = Results.FirstOrDefault();
            if (lOnly != null)
                ClickResult(lOnly);
        }
    }

    private bool _showReferral;
    public bool ShowReferral
    {
        get => _showReferral;
        private set => Set(ref _showReferral, value);
    }

    private bool _showStepBack;
    public bool ShowStepBack
    {
        get => _showStepBack;
        private set => Set(ref _showStepBack, value);
    }

    // ================================================================== build step

    private void BuildStep()
    {
        // Keeps the source and reason setters from writing to the sale or marking dirty while the
        // combos are refilled; finally clears it even after an exception.
        _buildingStep = true;
        try
        {
            _lastSaleStep = null;
            try
            {
                // A failure reading the last step leaves it null, so the flow starts from the
                // begin step.
                _lastSaleStep = _sale?.GetLastSaleStep();
            }
            catch { }

            _step = null;
            try
            {
                _step = _lastSaleStep != null ? _user.Steps.FindById(_lastSaleStep.StepId) : null;
                // A step id that isn't found also falls back to the begin step.
                _step ??= _user.Steps.GetBegin();
            }
            catch { }
            // Only when not even a begin step exists is the default data installed; that may
            // return null as well, and the null checks below allow for it.
            if (_step == null)
                _step = InstallDefaultSalesData();

            Sources.Clear();
            if (_sale != null)
            {
                FillMain(Sources, ConfigItemType.Source, _sale.ProspectSource);
                // The backing field is set directly so nothing is written back to the sale; a
                // stored text not in the list was appended by FillMain, so the match by text still
                // finds it.
                _source = Sources.FirstOrDefault(s => s.Text == (_sale.ProspectSource ?? string.Empty)) ?? Sources.FirstOrDefault();
                FillSub(SubSources, ConfigItemType.Source, _source, _sale.ProspectSubSource);
                _subSource = SubSources.FirstOrDefault(s => s.Text == (_sale.ProspectSubSource ?? string.Empty)) ?? SubSources.FirstOrDefault();
            }
            else
            {
                SubSources.Clear();
                _source = null;
                _subSource = null;
            }

            Reasons.Clear();
            SubReasons.Clear();
            _reason = null;
            _subReason = null;
            // The reason lists are emptied first, so a lead without a NoInscription result shows
            // none.
            if (ShowReason)
            {
                FillMain(Reasons, ConfigItemType.ReasonNotSignIn, _sale.Reason);
                _reason = Reasons.FirstOrDefault(s => s.Text == (_sale.Reason ?? string.Empty)) ?? Reasons.FirstOrDefault();
                FillSub(SubReasons, ConfigItemType.ReasonNotSignIn, _reason, _sale.SubReason);
                _subReason = SubReasons.FirstOrDefault(s => s.Text == (_sale.SubReason ?? string.Empty)) ?? SubReasons.FirstOrDefault();
            }

            StepTitle = _step?.DescriptionTranslation(Culture) ?? string.Empty;
            // Shown only for a planned lead whose last step has a date.
            PlannedText = _sale?.Status == SaleStatusType.Planned && _lastSaleStep?.PlannedDate != null
                ? T.Get("lblplanned") + " " + _lastSaleStep.PlannedDate.Value.ToString("dd-MM-yyyy HH:mm")
                : string.Empty;

            // ShowMember only needs a member id; whether that member can be read is tracked
            // separately in _memberFound.
            ShowMember = _sale?.MemberId != null;
            _memberFound = false;
            if (ShowMember)
            {
                string lName;
                try
                {
                    lName = new Member(_user, _sale.MemberId.Value).FullName;
                    _memberFound = true;
                }
                catch
                {
                    // A member id that can't be read shows a not-found text with the id, so the
                    // panel stays visible.
                    lName = T.Get("msgMemberNotFound", _sale.MemberId.ToString());
                }
                // The button label, the member name and the id in brackets, on separate lines.
                MemberText = T.Get("BTNNEWMEMBER") + Environment.NewLine + lName + " [" + _sale.MemberId + "]";
                LinkedMemberName = lName;
                LinkedMemberNumber = T.Or("lblMemberId2", "Lid nr.") + " " + _sale.MemberId;
            }
            else
            {
                LinkedMemberName = string.Empty;
                LinkedMemberNumber = string.Empty;
            }
            OnPropertyChanged(nameof(CanLinkMember));
            // The add-member button shows for a saved lead without a linked member.
            ShowAddMember = _sale != null && !ShowMember;

            ShowPlan = _step?.IsPlanning == true;
            // A pending plan only holds while the status stays the one it came
            // for — back from an appointment and it's gone
            if (_plannedStepId != (_lastSaleStep?.Id ?? 0))
                ResetPlanned();
            // The date button label is reset on each rebuild; SelectDate adds the chosen employee
            // and time to it.
            SelectDateText = T.Get("LBLSELECTDATE");
            ShowReferral = _step?.IsReferral == true;
            Results.Clear();
            if (_step != null)
            {
                foreach (StepResult r in _step.Results)
                {
                    // Inactive results are skipped; a next step that can't be found leaves Next
                    // null, with no icon.
                    if (!r.Active)
                        continue;
                    Step next = null;
                    try
                    {
                        next = r.NextStepId != null ? _user.Steps.FindById(r.NextStepId.Value) : null;
                    }
                    catch { }
                    // The icon follows the next step's kind, checked in the order planning, end,
                    // referral; Enabled starts from the step rights and RefreshResultStates
                    // narrows it later.
                    Results.Add(new LeadResultVm
                    {
                        Result = r,
                        Text = r.DescriptionTranslation(Culture),
                        IconFile = next == null ? null : next.IsPlanning ? "event_32.png" : next.IsEnd ? "finish_flag_32.png" : next.IsReferral ? "people.png" : null,
                        Next = next,
                        Enabled = CanSteps
                    });
                }
            }
            // Stepping back is offered once a stored step exists and the current step isn't the
            // begin step.
            ShowStepBack = _lastSaleStep != null && _step is { IsBegin: false };
            CallScript = BuildCallScript();
        }
        finally
        {
            _buildingStep = false;
        }
        // Raised after the try block because the backing fields above were set directly.
        foreach (string p in new[]
                 {
                     nameof(Source), nameof(SubSource), nameof(Reason), nameof(SubReason),
                     nameof(ShowSource), nameof(ShowSubSource), nameof(ShowReason), nameof(ShowSubReason),
                     nameof(LastStatusDate), nameof(LastStatusBy)
                 })
            OnPropertyChanged(p);
        // AfterBuildStep must run last: it needs ShowPlan, Results and ShowReferral as set above.
        AfterBuildStep();
    }

    /// <summary>No step data at all — install the standard data once.</summary>
    private Step InstallDefaultSalesData()
    {
        // Runs the SalesData SQL script through the upgrade factory, clears _user.Steps and reads
        // the begin step again; errors are only logged, and a missing begin step ends in a
        // warning.
        Step lBegin = null;
        try
        {
            DebugLog.Warn("No sales data found, installing default data..", "Sales");
            _user.UpgradeFactory.RunSQLScript("SalesData");
            _user.Steps = null;
            lBegin = _user.Steps.GetBegin();
        }
        catch (Exception ex)
        {
            DebugLog.Warn("standaard salesdata: " + ex.Message, "Sales");
        }
        if (lBegin == null)
            Warn?.Invoke("No begin step found for type <Sale>.");
        return lBegin;
    }

    /// <summary>Steps and results save the lead's current status first — a
    /// pending edit in the fields is saved too.</summary>
    private bool SavePendingFirst()
    {
        // True when nothing is dirty or the user can't update, in which case the edits simply stay
        // unsaved; otherwise the outcome of Save.
        return !IsDirty || !CanUpdate || Save();
    }

    private void FillMain(ObservableCollection<LeadOption> aTarget, ConfigItemType aType, string aCurrent)
    {
        aTarget.Clear();
        aTarget.Add(new LeadOption { Id = 0, Text = string.Empty });
        try
        {
            foreach (ConfigItem item in _user.SaleConfigItems)
            {
                if (item.ConfigType == aType && item.Active)
                    aTarget.Add(new LeadOption { Id = item.Id, Text = item.DescriptionTranslation(Culture) });
            }
        }
        catch { }
        // A stored text that no active item matches is kept as an extra option with Id -1, so the
        // current value still shows; because the match is on translated text, a value stored in
        // another language also lands here.
        if (!string.IsNullOrEmpty(aCurrent) && aTarget.All(o => o.Text != aCurrent))
            aTarget.Add(new LeadOption { Id = -1, Text = aCurrent });
    }

    private void FillSub(ObservableCollection<LeadOption> aTarget, ConfigItemType aType, LeadOption aMain, string aCurrent)
    {
        aTarget.Clear();
        aTarget.Add(new LeadOption { Id = 0, Text = string.Empty });
        // Sub items load only for a main option with a positive id; the blank entry (0) and an
        // appended stored text (-1) have none.
        if (aMain?.Id is int lMain && lMain > 0)
        {
            try
            {
                foreach (SubConfigItem item in _user.SaleSubConfigItems)
                {
                    if (item.ConfigId == lMain && item.Active)
                        aTarget.Add(new LeadOption { Id = item.Id, Text = item.DescriptionTranslation(Culture) });
                }
            }
            catch { }
        }
        if (!string.IsNullOrEmpty(aCurrent) && aTarget.All(o => o.Text != aCurrent))
            aTarget.Add(new LeadOption { Id = -1, Text = aCurrent });
    }

    /// <summary>The call script the operator reads, in the shown language with
    /// its placeholders filled in.</summary>
    private string BuildCallScript()
    {
        if (_step == null)
            return string.Empty;
        string lScript;
        try
        {
            lScript = _step.CallScriptTranslation(Culture) ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
        if (lScript.Length == 0)
            return lScript;

        int lHour = DateTime.Now.Hour;
        // Example: 13:xx gives the noon greeting, 18:00 and later the evening one, before 05:00
        // the night one.
        string lGreet = T.Get(lHour < 5 ? "lblgreetnight" : lHour < 12 ? "lblgreetmorning" : lHour < 14
            ? "lblgreetnoon" : lHour < 18 ? "lblgreetafternoon" : "lblgreetevening");

        string lReferral = string.Empty;
        try
        {
            // The referral source is the full name of the lead that referred this one; no referral
            // id, or one that can't be read, shows the not-found text.
            lReferral = _sale?.ReferralId is int rid
                ? new Sale(_user, rid).FullName
                : T.Get("msgNotFound", "-");
        }
        catch
        {
            lReferral = T.Get("msgNotFound", "-");
        }

        // Placeholders are replaced literally and case-sensitively; the names come from the saved
        // lead, or from the typed fields before the first save. The salutation is the sir text
        // only for a male sale, otherwise the madam text, a new lead included.
        return lScript
            .Replace("[SALEFIRSTNAME]", _sale?.Firstname ?? _firstName)
            .Replace("[SALELASTNAME]", _sale?.Description ?? _lastName)
            .Replace("[EMPLOYEENAME]", Emp?.FullName ?? string.Empty)
            .Replace("[CLUBNAME]", WorkClub?.Description ?? string.Empty)
            .Replace("[GREETING]", lGreet)
            .Replace("[SALUTATION]", _sale?.Male == true ? T.Get("lblsir") : T.Get("lblmadam"))
            .Replace("[PROSPECTSOURCE]", (_sale?.ProspectSource ?? string.Empty)
                                         + (string.IsNullOrEmpty(_sale?.ProspectSubSource) ? string.Empty : " (" + _sale.ProspectSubSource + ")"))
            .Replace("[REFERRALSOURCE]", lReferral);
    }

    // ================================================================== result picked

    public void ClickResult(LeadResultVm aResult)
    {
        if (aResult == null)
            return;
        if (!CanSteps)
        {
            Warn?.Invoke(T.Get("msgEmployeeNoAccess"));
            return;
        }
        // Result types that only make sense with an e-mail / a phone number
        int lResultType = aResult.Result.ResultType;
        // These checks run before the lead check, so they can mark fields red even on an unsaved
        // lead. Example: phone "12" plus mobile "345" is 5 characters, which blocks a type 2
        // result.
        if (lResultType == 4 && !_email.Contains("@")) // no e-mail
        {
            EmailRed = true;
            Warn?.Invoke(T.Get("msgNotAllFieldsFilledIn"));
            return;
        }
        if (lResultType == 2 && (_phone + _mobile).Length < 6) // no phone
        {
            MobileRed = true;
            Warn?.Invoke(T.Get("msgNotAllFieldsFilledIn"));
            return;
        }
        // Nothing is filed for an unsaved lead.
        if (_sale == null)
            return;
        // Result moving a planned appointment (not planning the lead anew)
        if (aResult.Result.IsMove && _lastSaleStep?.PlannedDate != null)
        {
            MoveViaPicker();
            return;
        }
        // A step filing needs what the step requires first — the missing bits
        // get marked red and focused
        if (SourceMissing || (aResult.NeedsSlot && !_plannedDate.HasValue))
        {
            ShowWhatIsMissing(aResult);
            return;
        }
        // A result without a next step files nothing; it only drops the pending plan.
        if (aResult.Result.NextStepId == null)
        {
            ResetPlanned();
            return;
        }
        if (IsDirty)
        {
            // Save reloads the lead, which resets the plan panel, so the picked plan is kept
            // across it.
            var lPlan = (_plannedFor, _plannedDate, _plannedDateEnd, _plannedNote, _plannedColor, _plannedStepId, _planDurationTouched);
            // A failed save stops the filing and keeps the pending plan on screen.
            if (!Save())
                return;
            (_plannedFor, _plannedDate, _plannedDateEnd, _plannedNote, _plannedColor, _plannedStepId, _planDurationTouched) = lPlan;
        }
        try
        {
            // Order matters: the result's duration is applied, the current step is closed with
            // this result, then the next step is inserted with the plan.
            Step lNext = _user.Steps.FindById(aResult.Result.NextStepId.Value);
            ApplyResultDuration(aResult);
            if (_lastSaleStep != null)
                _sale.UpdateStepResult(_lastSaleStep.Id, aResult.Result, Emp);
            bool? lInvite = InviteFor(lNext);
            var lMailInfo = _sale.InsertStep(lNext, null, Emp?.FullName ?? string.Empty,
                _plannedDate, _plannedDateEnd, _plannedFor, _plannedNote, _plannedColor, false, MailMode.Auto, null,
                lInvite)?.BalloonInfo;
            // Notify shows the mail info when the shell set it; otherwise Info does.
            if (!string.IsNullOrWhiteSpace(lMailInfo))
                (Notify ?? Info)?.Invoke(lMailInfo);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
        }
        // One planning only — a later step must pick its own slot
        ResetPlanned();
        // Even after an error the plan is dropped and the lead reloaded, so the screen matches
        // what got stored.
        Load(_sale.Id);
    }

    /// <summary>A planned lead was picked: de date picker opens — the step
    /// goes right, the mails are decided after.</summary>
    private void MoveViaPicker()
    {
        if (PlanSlot == null)
            return;
        SaleStep lStep = _lastSaleStep;
        DateTime? lWasDate = lStep.PlannedDate;
        DateTime? lWasDateEnd = lStep.PlannedDateEnd;
        int? lWasEmp = lStep.PlannedFor;
        // PlanSlot writes the new slot into the step object; the old values were kept above to
        // restore it.
        if (!PlanSlot(_sale, lStep))
            return;
        // The new slot is read before the pending save, which may reload the lead.
        DateTime lFrom = lStep.PlannedDate.Value;
        DateTime lTo = lStep.PlannedDateEnd.Value;
        // If saving pending edits fails, the step object is put back as it was and nothing moves.
        if (!SavePendingFirst())
        {
            lStep.PlannedDate = lWasDate;
            lStep.PlannedDateEnd = lWasDateEnd;
            lStep.PlannedFor = lWasEmp;
            return;
        }
        int lEmp = lStep.PlannedFor.Value;
        // The old values go back onto the step object before MoveAppointment, which receives the
        // new slot as arguments.
        lStep.PlannedDate = lWasDate;
        lStep.PlannedDateEnd = lWasDateEnd;
        lStep.PlannedFor = lWasEmp;
        try
        {
            var lMails = new List<ComposedMail>();
            ReturnModel lReturn = lStep.MoveAppointment(lFrom, lTo, lEmp, Emp, MailMode.Auto, lMails);
            if (!string.IsNullOrWhiteSpace(lReturn?.BalloonInfo))
                (Notify ?? Info)?.Invoke(lReturn.BalloonInfo);
            // The drafted mails go to the shell with the lead id, even when the list is empty.
            PromptMoveMails?.Invoke(_sale.Id, lMails);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
        }
        ResetPlanned();
        Load(_sale.Id);
    }

    public void StepBack()
    {
        if (_sale == null || !CanSteps)
            return;
        // Asks first; no Ask delegate counts as No.
        if (Ask == null || !Ask(T.Get("msgRemoveStep")))
            return;
        if (!SavePendingFirst())
            return;
        try
        {
            _sale.StepBack();
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
        }
        // Reloaded even when StepBack failed, so the screen matches the stored state.
        Load(_sale.Id);
    }

    public void MemberButton()
    {
        if (_sale == null)
            return;
        // A linked member that could be read opens; a linked id that couldn't be read falls
        // through to adding a new member.
        if (_sale.MemberId != null && _memberFound)
        {
            OpenMemberFile?.Invoke(_sale.MemberId.Value);
            return;
        }
        if (!SavePendingFirst())
            return;
        AddMember();
    }

    private void AddMember()
    {
        // A lead without a birth date passes the fixed placeholder date built here.
        DateTime lBirth = _sale.BirthDate?.Date ?? new DateTime(1900, 1, 1);

        // Does this member exist already? A match opens the member and asks
        // to link it to the lead
        if (Param("sales_check_duplicate") != "0")
        {
            int? lDup = null;
            try
            {
                // Matched by name first, then by e-mail when the lead has a valid one; a lookup
                // error is only logged and the member is created.
                lDup = _user.MemberFactory.GetMemberIdBySameName(_sale.Description, _sale.Firstname);
                if (lDup == null && _sale.HasValidEmail)
                    lDup = _user.MemberFactory.GetMemberIdByEmailId(_sale.EmailAddress);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lead → lid: dubbels: " + ex.Message, "Sales");
            }
            if (lDup is > 0)
            {
                // Yes opens the existing member and offers to link it, and returns whether or not
                // the link is accepted; No creates a new member anyway; cancel, or no dialog,
                // stops.
                bool? lAnswer = AskYesNoCancel?.Invoke(T.Get("msgDuplicateName", lDup.Value.ToString()));
                if (lAnswer == null)
                    return;
                if (lAnswer.Value)
                {
                    OpenMemberFile?.Invoke(lDup.Value);
                    if (Ask != null && Ask(T.Get("msgAddLink")))
                    {
                        _sale.MemberId = lDup.Value;
                        try
                        {
                            _sale.Update(Emp?.FullName ?? string.Empty);
                        }
                        catch (Exception ex)
                        {
                            Warn?.Invoke(ex.Message);
                        }
                        Load(_sale.Id);
                    }
                    return;
                }
            }
        }

        int? lNewId = null;
        ReturnModel<Member> lModel;
        try
        {
            // The new member takes the lead's stored data (not unsaved edits), the club_culture
            // parameter, and WorkClubId, or club 1 when that is 0.
            lModel = _user.MemberFactory.AddMember(ref lNewId, string.Empty, _sale.Firstname, _sale.Description,
                _sale.AddressLine, _sale.Zip, _sale.City, lBirth, _sale.TelephoneNumber, _sale.MobileNumber,
                _sale.EmailAddress, string.Empty, Param("club_culture"), _sale.Gender,
                Emp?.FullName ?? string.Empty, WorkClubId > 0 ? WorkClubId : 1,
                null, null, null, null, _sale.NationalId, string.Empty, true, _sale.Image, false);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
            return;
        }
        if (lModel.ReturnCode != ReturnCodes.OK)
        {
            Warn?.Invoke(lModel.Message);
            return;
        }
        try
        {
            // The link is stored before the member opens, and the reload runs even if the update
            // threw.
            _sale.MemberId = lModel.IdCreated;
            _sale.Update(Emp?.FullName ?? string.Empty);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
        }
        Load(_sale.Id);
        OpenMemberFile?.Invoke(lModel.IdCreated);
    }

    // ================================================================== tabs (referrals / communication / agenda)

    public ObservableCollection<LeadHistoryRow> History { get; } = new();

    public ObservableCollection<LeadReferralRow> Referrals { get; } = new();

    public ObservableCollection<LeadMailRow> Mails { get; } = new();

    public ObservableCollection<LeadAgendaRow> Agenda { get; } = new();

    /// <summary>A doorverwijzing row was added — refresh the count.</summary>
    public void ReferralAdded() => LoadTabsAsync();

    /// <summary>Opens an agenda entry (or a referral's activity).</summary>
    public Action<int> OpenActivity { get; set; }

    /// <summary>Plans an agenda appointment anew: the date picker opens for the
    /// appointment's sale step.</summary>
    public Func<Sale, SaleStep, bool> ReplanSlot { get; set; }

    public void OpenAgendaRow(LeadAgendaRow aRow)
    {
        if (aRow == null || _sale == null)
            return;
        // Rows that aren't appointments open their calendar item when they have one, then the tabs
        // reload.
        if (!aRow.IsAppointment)
        {
            if (aRow.CalendarItemId > 0)
            {
                OpenActivity?.Invoke(aRow.CalendarItemId);
                LoadTabsAsync();
            }
            return;
        }
        // Appointments can only be moved when they are still to come
        if (!aRow.Upcoming || ReplanSlot == null)
            return;
        SaleStep lSeqStep;
        try
        {
            // The appointment's sale step is read by the row's sequence number.
            lSeqStep = new SaleStep(_user, aRow.SetSequenceNo);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
            return;
        }
        if (!ReplanSlot(_sale, lSeqStep))
            return;
        // After the replan, the reload happens only when pending edits saved; a failed save skips
        // it so the edits stay on screen.
        if (SavePendingFirst())
            Load(_sale.Id);
    }

    public void UnlinkMember()
    {
        if (_sale == null)
            return;
        if (Ask == null || !Ask(T.Get("msgRemoveLink")))
            return;
        if (!SavePendingFirst())
            return;
        // The link is cleared and updated directly; the reload follows even when the update
        // failed.
        _sale.MemberId = null;
        try
        {
            _sale.Update(Emp?.FullName ?? string.Empty);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
        }
        Load(_sale.Id);
    }

    // ------------------------------------------------------------------ counts for the tab labels

    public int HistoryCount => History.Count;
    public int ReferralCount => Referrals.Count;
    public int MailCount => Mails.Count;
    public int AgendaCount => Agenda.Count;

    /// <summary>Header line on the mail tab.</summary>
    public string MailboxCountText => ClubUtilities.ResolvePlural(T.Get("msgFoundMsg", Mails.Count.ToString()), Mails.Count);

    private void ClearTabs()
    {
        History.Clear();
        Referrals.Clear();
        Mails.Clear();
        Agenda.Clear();
        RaiseCounts();
    }

    private void RaiseCounts()
    {
        foreach (string p in new[] { nameof(HistoryCount), nameof(ReferralCount), nameof(MailCount), nameof(AgendaCount),
                     nameof(MailboxCountText), nameof(HistoryCaption), nameof(ReferralsCaption),
                     nameof(MailsCaption), nameof(AgendaCaption) })
            OnPropertyChanged(p);
    }

    /// <summary>Loads the tab lists for the current lead in the background
    /// after the lead shows.</summary>
    public async Task LoadTabsAsync()
    {
        // The lead and its id are captured before the background work so a later switch of lead
        // can be detected.
        Sale lSale = _sale;
        if (lSale == null)
        {
            ClearTabs();
            return;
        }
        int lId = lSale.Id;
        // Result kinds are built on the calling thread, before Task.Run.
        Dictionary<string, int> lKinds = ResultKinds();
        try
        {
            (List<LeadHistoryRow> history, List<LeadReferralRow> referrals, List<LeadMailRow> mails,
                List<LeadAgendaRow> agenda) = await Task.Run(() =>
            {
                // Tijdlijn (only stored result history)
                var lHistory = new List<LeadHistoryRow>();
                try
                {
                    // Each list is read in its own try block, so one failing source leaves just
                    // that list empty.
                    var lReports = new SaleStepReports(_user, lId);
                    foreach (SaleStepReport report in lReports.ToList)
                    {
                        lHistory.Add(new LeadHistoryRow
                        {
                            Step = report.Step,
                            Result = report.Result,
                            PlannedFor = report.PlannedForEmployee,
                            PlannedDate = report.PlannedDate,
                            FinishedBy = report.FinishByEmp,
                            FinishedDate = report.FinishedDate,
                            ResultKind = lKinds.TryGetValue((report.Result ?? string.Empty).Trim(), out int k) ? k : 0
                        });
                    }
                }
                catch { }

                // Referrenties
                var lReferrals = new List<LeadReferralRow>();
                try
                {
                    lSale.Referrals = null; // force a fresh read
                    foreach (STSALERow row in lSale.Referrals)
                    {
                        int lStatus = row.sale_status;
                        string lResult = string.Empty;
                        try
                        {
                            // The result name is looked up only when the row has one; an unknown
                            // id gives an empty text.
                            if (!row.Issale_resultNull())
                                lResult = _user.SaleResultTypes.FindById(row.sale_result)?.Description ?? string.Empty;
                        }
                        catch { }
                        lReferrals.Add(new LeadReferralRow
                        {
                            SaleId = row.sale_id,
                            FirstName = row.IsfirstnameNull() ? string.Empty : row.firstname,
                            LastName = row.IslastnameNull() ? string.Empty : row.lastname,
                            Status = lStatus switch
                            {
                                (int)SaleStatusType.Finished => T.Get("lblFinished"),
                                (int)SaleStatusType.Planned => T.Get("lblplanned"),
                                (int)SaleStatusType.Interrupted => T.Get("lblInterrupted"),
                                _ => string.Empty
                            },
                            Result = lResult,
                            Finished = lStatus == (int)SaleStatusType.Finished
                        });
                    }
                }
                catch { }

                // Communicatie
                var lMails = new List<LeadMailRow>();
                try
                {
                    foreach (Communication.CommunicationItem item in new Communication(_user, -1, lId))
                    {
                        // Mailbox type 3 rows get light grey text, type 2 dark green, others the
                        // default colour.
                        lMails.Add(new LeadMailRow
                        {
                            Type = item.ItemType,
                            Subject = item.Subject,
                            Address = item.Address,
                            Date = item.ItemDate,
                            MailBoxType = item.MailBoxType,
                            MessageId = item.MessageId,
                            Fore = item.MailBoxType == 3 ? Brushes.LightGray : item.MailBoxType == 2 ? Brushes.DarkGreen : null
                        });
                    }
                }
                catch { }

                // Agenda — appointments and calendar items
                var lAgenda = new List<LeadAgendaRow>();
                try
                {
                    IEnumerable<LeadReservationItem> lItems = new SaleReservations(_user, lSale).GetReservations();
                    foreach (LeadReservationItem item in lItems)
                    {
                        // The start shows date and time, the stop only its time. State shows
                        // cancelled first, then present, then for appointments the result.
                        lAgenda.Add(new LeadAgendaRow
                        {
                            When = item.StartTime.ToString("dd/MM/yyyy HH:mm") + "-" + item.StopTime.ToString("HH:mm"),
                            Activity = item.IsAppointment
                                ? T.Get("lblappointment") + ": " + item.Description
                                : item.Description,
                            Status = item.IsAppointment
                                ? item.BookingStatus + (string.IsNullOrEmpty(item.EmployeeName) ? string.Empty : " · " + item.EmployeeName)
                                : item.BookingStatus,
                            State = item.Cancelled ? T.Get("LBLCANCELLED")
                                : item.Present ? T.Get("LBLPRESENT")
                                : item.IsAppointment ? item.Result
                                : string.Empty,
                            Cancelled = item.Cancelled,
                            Upcoming = item.Upcoming,
                            IsAppointment = item.IsAppointment,
                            SetSequenceNo = item.SetSequenceNo,
                            CalendarItemId = item.CalendarItemId
                        });
                    }
                }
                catch { }

                return (lHistory, lReferrals, lMails, lAgenda);
            });

            // If another lead was loaded, or the tab was cleared, while reading, the results are
            // dropped.
            if (_sale == null || _sale.Id != lId)
                return; // the operator moved on
            // After the await the collections are replaced on the caller's context; counts and
            // captions are raised once at the end.
            History.Clear();
            foreach (LeadHistoryRow r in history) History.Add(r);
            Referrals.Clear();
            foreach (LeadReferralRow r in referrals) Referrals.Add(r);
            Mails.Clear();
            foreach (LeadMailRow m in mails) Mails.Add(m);
            Agenda.Clear();
            foreach (LeadAgendaRow r in agenda) Agenda.Add(r);
            RaiseCounts();
        }
        catch { }
    }

    /// <summary>Result kind by result description — colours the timeline rows
    /// after the result type.</summary>
    private Dictionary<string, int> ResultKinds()
    {
        // Keys compare ignoring case in the current culture; both the base description and its
        // translation become keys, trimmed.
        var lKinds = new Dictionary<string, int>(StringComparer.CurrentCultureIgnoreCase);
        try
        {
            foreach (Step lStep in _user.Steps)
            {
                foreach (StepResult lResult in lStep.Results)
                {
                    int lType = lResult.ResultType;
                    // Example: result type 3 gives kind 1, type 7 gives 2, type 9 gives 3, types 8
                    // or 0 give 0.
                    int lKind = lType >= 1 && lType <= 5 ? 1 : lType is 6 or 7 ? 2 : lType == 9 ? 3 : 0;
                    foreach (string lText in new[] { lResult.Description, lResult.DescriptionTranslation(Culture) })
                    {
                        // The first result with a given text wins; a later one with the same text
                        // keeps the earlier kind.
                        if (!string.IsNullOrWhiteSpace(lText) && !lKinds.ContainsKey(lText.Trim()))
                            lKinds[lText.Trim()] = lKind;
                    }
                }
            }
        }
        catch (Exception ex)
        {
            DebugLog.Warn("lead: resultaattypes: " + ex.Message, "Sales");
        }
        return lKinds;
    }

    /// <summary>Deletes a referral link (the referred lead stays intact).</summary>
    public void RemoveReferral(LeadReferralRow aRow)
    {
        if (_sale == null || aRow == null)
            return;
        if (Ask == null || !Ask(T.Get("msgRemoveLink")))
            return;
        try
        {
            _sale.RemoveReferral(aRow.SaleId);
        }
        catch (Exception ex)
        {
            Warn?.Invoke(ex.Message);
        }
        // The tabs reload even after a failed removal.
        LoadTabsAsync();
    }

    public bool CanMail => _sale?.HasValidEmail == true;

    /// <summary>
    /// More than 4 characters in the stored mobile number enables texting; unsaved edits don't
    /// count.
    /// </summary>
    public bool CanText => (_sale?.MobileNumber ?? string.Empty).Length > 4;

    public Action<string> Notify { get; set; }

    // ================================================================== header texts

    /// <summary>A dash for an empty text.</summary>
    private static string Dash(string aText) => string.IsNullOrWhiteSpace(aText) ? "-" : aText.Trim();

    private static string Upper(string aText) => (aText ?? string.Empty).ToUpper(CultureInfo.CurrentCulture);

    /// <summary>
    /// Example: saved lead 42 reads as the translated lead label, " 42 | " and the full name.
    /// </summary>
    public string HeaderTitle => _sale != null
        ? T.Or("lbllead", "Lead") + " " + _sale.Id + " | " + _sale.FullName
        : T.Get("lblNewLead");

    /// <summary>Source badge in the subtitle: "Source: value (subvalue)".</summary>
    public string SourceChipText
    {
        get
        {
            string lSource = _sale?.ProspectSource ?? string.Empty;
            if (lSource.Length == 0)
                return string.Empty;
            string lSub = _sale.ProspectSubSource ?? string.Empty;
            return T.Or("lblsource", "Bron") + ": " + lSource + (lSub.Length > 0 ? " (" + lSub + ")" : string.Empty);
        }
    }

    /// <summary>Created-on header — the create text and date.</summary>
    public string CreatedHeaderText => _sale != null
        ? T.Or("lblCreated", "Aangemaakt") + " " + _sale.CreatedOn.ToString("dd/MM/yyyy HH:mm")
        : string.Empty;

    public string CreatedLine => _sale != null ? JoinBy(_sale.CreatedOn.ToString("dd/MM/yyyy HH:mm"), _sale.CreatedBy) : "-";

    public string LastStatusLine => _lastSaleStep != null
        ? JoinBy(_lastSaleStep.CreatedOn.ToString("dd/MM/yyyy HH:mm"), _lastSaleStep.CreatedBy)
        : "-";

    /// <summary>
    /// The author is left off when empty. Example: a creator "API.x" shows as the translated web
    /// form text after a " · " separator; any other author is shown trimmed.
    /// </summary>
    private static string JoinBy(string aWhen, string aBy)
    {
        return string.IsNullOrWhiteSpace(aBy) ? aWhen : aWhen + " · " + ReadableBy(aBy);
    }

    /// <summary>"API.x" is how a web form API key shows itself in the database —
    /// read it as the API it is.</summary>
    private static string ReadableBy(string aBy)
    {
        string lBy = aBy.Trim();
        return lBy.StartsWith("API.", StringComparison.OrdinalIgnoreCase)
            ? T.Or("lblapiwebform", "API (webformulier)")
            : lBy;
    }

    // ------------------------------------------------------------------ section banners (all UPPERCASE)

    public string SectionContact => Upper(T.Or("lblsectioncontact", "Contact"));
    public string SectionAddress => Upper(T.Or("lblsectionaddress", "Adres"));
    public string SectionHistory => Upper(T.Or("lblHistory", "Geschiedenis"));
    public string SectionPlan => Upper(T.Or("lblPlanAppointment", "Afspraak plannen"));
    public string SectionExtraInfo => Upper(T.Or("lblExtraInfo", "Extra info"));
    public string SectionReferrals => Upper(T.Or("lblleadreferrals", "Doorverwijzingen"));

    /// <summary>Caption with the count behind it once there are rows.</summary>
    private static string CountCaption(string aText, int aCount)
    {
        // Example: History with 3 rows reads "History (3)"; with none, just the text.
        return aCount > 0 ? $"{aText} ({aCount})" : aText;
    }

    public string HistoryCaption => CountCaption(T.Or("lblHistory", "Geschiedenis"), History.Count);
    public string ReferralsCaption => CountCaption(T.Or("lblreferrals", "Referenties"), Referrals.Count);
    public string MailsCaption => CountCaption(T.Or("lblcommunication", "Communicatie"), Mails.Count);
    public string AgendaCaption => CountCaption(T.Or("lblAgenda", "Agenda"), Agenda.Count);

    // ------------------------------------------------------------------ flow step detail

    /// <summary>There is a current step.</summary>
    public bool HasFlow => _step != null;

    public string StepTypeText => _step?.StepType switch
    {
        StepType.Sale => T.Or("lblsteptypesale", "Verkoop"),
        StepType.Reference => T.Or("lblsteptypereferral", "Doorverwijzing"),
        StepType.ServiceCall => T.Or("lblsteptypeservicecall", "Servicecall"),
        StepType.ExitTalk => T.Or("lblsteptypeexittalk", "Exitgesprek"),
        _ => string.Empty
    };

    public bool IsBeginStep => _step?.IsBegin == true;

    public bool IsEndStep => _step?.IsEnd == true;

    // ------------------------------------------------------------------ mandatory sources step

    /// <summary>A "1" at position `aPosition` of the club's mandatory fields
    /// parameter (1 first name, 2 last name, 3 e-mail, 4 mobile, 5 source).</summary>
    private bool MandatoryField(int aPosition)
    {
        // Reads the parameter anew on each call, with the same index rule as Save's Req, so
        // position 0 is unused.
        string lFields = Param("sale_mandatory_fields");
        return lFields.Length > aPosition && lFields[aPosition] == '1';
    }

    public bool FirstNameMandatory => MandatoryField(1);

    public bool LastNameMandatory => MandatoryField(2);

    public bool EmailMandatory => MandatoryField(3);

    public bool MobileMandatory => MandatoryField(4);

    public bool SourceMandatory => MandatoryField(5);

    /// <summary>The source is mandatory and wasn't filled in yet → the result
    /// buttons wait.</summary>
    public bool SourceMissing
    {
        get
        {
            // Only for a saved lead with the source mandatory. Example: a source set while the sub
            // list has options but no sub source is chosen still counts as missing.
            if (!ShowSource || !SourceMandatory)
                return false;
            if (string.IsNullOrEmpty(_sale?.ProspectSource))
                return true;
            return ShowSubSource && string.IsNullOrEmpty(_sale?.ProspectSubSource);
        }
    }

    /// <summary>Per result button: usable right now — planning asks for a slot,
    /// a source that hasn't been filled in yet waits for it.</summary>
    private void RefreshResultStates()
    {
        bool lBlocked = false;
        bool lNeedsSlot = false;
        List<(string Prop, string Name)> lMissing;
        foreach (LeadResultVm r in Results)
        {
            // A button is usable with step rights, no missing source and, when it needs a slot, a
            // planned date.
            bool lOk = CanSteps && !SourceMissing && (!r.NeedsSlot || _plannedDate.HasValue);
            r.Enabled = lOk;
            // lBlocked only counts buttons blocked by source or slot; missing step rights alone
            // never show the hint.
            if (!lOk && CanSteps)
                lBlocked = true;
            if (!lOk && r.NeedsSlot && !_plannedDate.HasValue)
                lNeedsSlot = true;
        }
        lMissing = MissingFields(lNeedsSlot);
        // The hint shows only when something blocks and there is something nameable to fill in.
        ShowResultsHint = lBlocked && lMissing.Count > 0;
        // The {0} in the translated text is replaced by the joined names, e.g. source and hour
        // joined with the translated word for 'and'.
        ResultsHintText = lMissing.Count == 0
            ? string.Empty
            : T.Or("msgfillfirst", "Vul eerst {0} in.").Replace("{0}", JoinNames(lMissing.Select(m => m.Name).ToList()));
        // A field that got filled in stays usable — mark only the gaps left
        if (lMissing.All(m => m.Prop != "source"))
            SourceRed = false;
        if (lMissing.All(m => m.Prop != "subsource"))
            SubSourceRed = false;
        if (lMissing.All(m => m.Prop != "planemployee"))
            PlanEmployeeRed = false;
        if (lMissing.All(m => m.Prop != "plantime"))
            PlanTimeRed = false;
        OnPropertyChanged(nameof(SourceMissing));
    }

    private bool _showResultsHint;
    /// <summary>Result rows that can't be filed yet because of the hint below.</summary>
    public bool ShowResultsHint
    {
        get => _showResultsHint;
        private set => Set(ref _showResultsHint, value);
    }

    private string _resultsHintText = string.Empty;
    /// <summary>What's still missing — "Vul eerst {0} in.".</summary>
    public string ResultsHintText
    {
        get => _resultsHintText;
        private set => Set(ref _resultsHintText, value);
    }

    private bool _sourceRed;
    /// <summary>Source step (or the source field) waits for a value — red like a mandatory field.</summary>
    public bool SourceRed
    {
        get => _sourceRed;
        private set => Set(ref _sourceRed, value);
    }

    private bool _subSourceRed;
    public bool SubSourceRed
    {
        get => _subSourceRed;
        private set => Set(ref _subSourceRed, value);
    }

    private bool _planEmployeeRed;
    public bool PlanEmployeeRed
    {
        get => _planEmployeeRed;
        private set => Set(ref _planEmployeeRed, value);
    }

    private bool _planTimeRed;
    public bool PlanTimeRed
    {
        get => _planTimeRed;
        private set => Set(ref _planTimeRed, value);
    }

    /// <summary>The UI scrolls to a red field and focuses it.</summary>
    public event Action<string> FocusField;

    /// <summary>What the step still waits for — a source is needed first, then
    /// (for a planning step) a slot.</summary>
    private List<(string Prop, string Name)> MissingFields(bool aSlot)
    {
        // Returns pairs of a key, used by ShowWhatIsMissing and FocusField, and a translated label
        // for the hint; the sub source is only named once the main source is there.
        var lMissing = new List<(string, string)>();
        if (SourceMissing)
        {
            if (string.IsNullOrEmpty(_sale?.ProspectSource))
                lMissing.Add(("source", T.Or("lblSalesSource", "Bron")));
            else
                lMissing.Add(("subsource", T.Or("lblsubsource", "Subbron")));
        }
        if (aSlot)
        {
            // Employee and time are only asked for when a slot is needed.
            if (_planEmployee == null)
                lMissing.Add(("planemployee", T.Or("lblemployee", "Medewerker")));
            if (string.IsNullOrEmpty(_planTime))
                lMissing.Add(("plantime", PlanHourCaption));
        }
        return lMissing;
    }

    /// <summary>
    /// Example: [A] gives "A"; [A, B, C] gives "A, B", the translated 'and', then "C"; an empty
    /// list gives an empty string.
    /// </summary>
    private static string JoinNames(List<string> aNames)
    {
        if (aNames.Count <= 1)
            return aNames.FirstOrDefault() ?? string.Empty;
        return string.Join(", ", aNames.Take(aNames.Count - 1)) + " " + T.Or("lblAnd", "en") + " " + aNames[aNames.Count - 1];
    }

    /// <summary>Marks the missing fields red and focuses the first one.</summary>
    /// <param name="aResult">null → the needed slot counts when any of the
    /// results waits for one.</param>
    public void ShowWhatIsMissing(LeadResultVm aResult = null)
    {
        // Example: with no planned date, a result that needs a slot adds the missing plan employee
        // and time; once a date is planned, only the source can be missing.
        bool lNeedsSlot = (aResult == null
            ? Results.Any(r => r.NeedsSlot)
            : aResult.NeedsSlot) && !_plannedDate.HasValue;
        List<(string Prop, string Name)> lMissing = MissingFields(lNeedsSlot);
        if (lMissing.Count == 0)
            return;
        foreach ((string lProp, _) in lMissing)
        {
            switch (lProp)
            {
                case "source":
                    SourceRed = true;
                    break;
                case "subsource":
                    SubSourceRed = true;
                    break;
                case "planemployee":
                    PlanEmployeeRed = true;
                    break;
                case "plantime":
                    PlanTimeRed = true;
                    break;
            }
        }
        // Gets the key of the first missing entry, so the source comes before the plan fields.
        FocusField?.Invoke(lMissing[0].Prop);
    }

    // ------------------------------------------------------------------ plan slot (employee / date / time / duration)

    private bool _planSync;
    /// <summary>
    /// Set when the user changes the duration, or a picked plan sets one, so ApplyResultDuration
    /// keeps that length; _planSync above mutes PlanChanged while code sets the panel fields.
    /// </summary>
    private bool _planDurationTouched;

    private LeadOption _planEmployee;
    /// <summary>"Plan met" — the employees of the sales calendar.</summary>
    public LeadOption PlanEmployee
    {
        get => _planEmployee;
        // Employee, day and duration changes reload the free slots; a time change only re-applies
        // the plan.
        set { if (Set(ref _planEmployee, value)) PlanChanged(true); }
    }

    private DateTime? _planDate;
    /// <summary>Day of the appointment.</summary>
    public DateTime? PlanDate
    {
        get => _planDate;
        set { if (Set(ref _planDate, value)) PlanChanged(true); }
    }

    private string _planTime;
    /// <summary>Free slots of the picked employee, day and duration.</summary>
    public ObservableCollection<string> PlanTimes { get; } = new();

    /// <summary>"HH:mm" — empty when the employee has no free slots on the day.</summary>
    public string PlanTime
    {
        get => _planTime;
        set { if (Set(ref _planTime, value)) PlanChanged(false); }
    }

    /// <summary>The durations on offer — plus the step's own duration,
    /// so a step asking for an uneven length still gets a value in the list.</summary>
    public ObservableCollection<int> PlanDurations { get; } = new() { 15, 30, 45, 60, 90, 120 };

    /// <summary>
    /// 30 minutes is the length used when the step defines none.
    /// </summary>
    private int _planDuration = 30;
    /// <summary>Appointment length in minutes.</summary>
    public int PlanDuration
    {
        get => _planDuration;
        set
        {
            if (Set(ref _planDuration, value))
            {
                if (!_planSync)
                    _planDurationTouched = true;
                PlanChanged(true);
            }
        }
    }

    /// <summary>The sales calendar of the lead's club — null when there is none,
    /// the slot can't be chosen then.</summary>
    private Calendar _planCalendar;

    /// <summary>The slot panel is drawn only when there's one to draw.</summary>
    public bool HasPlanCalendar => _planCalendar != null;

    /// <summary>Hour caption with a capital first letter.</summary>
    public string PlanHourCaption
    {
        get
        {
            string lText = T.Or("lblhour", "Uur");
            // Example: "uur" becomes "Uur"; an empty text stays empty.
            return lText.Length == 0 ? lText : char.ToUpper(lText[0], CultureInfo.CurrentCulture) + lText.Substring(1);
        }
    }

    public ObservableCollection<LeadOption> PlanEmployees { get; } = new();

    /// <summary>The day and employee are picked but there's no free slot left —
    /// an empty ComboBox would only read as unfinished.</summary>
    public bool NoFreeSlots => HasPlanCalendar && _planEmployee != null && _planDate != null && PlanTimes.Count == 0;

    /// <summary>Why no slot is showing: no calendar for the club, no employees
    /// on it, no employee picked, or just a full day.</summary>
    public string PlanHint
    {
        get
        {
            // The checks run in order, so the first cause found is the one shown; null means no
            // hint.
            if (!HasPlanCalendar) return T.Or("lblnosalescalendar", "Geen salesagenda voor deze club");
            if (PlanEmployees.Count == 0) return T.Or("lblnosalescalendaremployees", "Geen medewerkers gekoppeld aan de salesagenda");
            if (_planEmployee == null) return T.Or("lblplanchooseemployee", "Kies eerst een medewerker, dan verschijnen de vrije uren");
            if (NoFreeSlots) return T.Or("lblnofreeslots", "Geen vrije sloten op deze dag");
            return null;
        }
    }

    /// <summary>Resets the panel: the lead's sales calendar, the current
    /// employee, today, the step's own duration.</summary>
    private void InitPlan()
    {
        // Mutes the setters while the defaults are set; notifications follow afterwards and
        // RefreshSlots runs once at the end.
        _planSync = true;
        try
        {
            _planCalendar = null;
            try
            {
                // The calendar of the lead's club when there is one, else the first
                int lClub = _sale?.OwnerId ?? WorkClubId;
                // Example: calendars owned by clubs 3 and 5 with the lead in club 5 pick the
                // second; a lead in club 8 gets the first one, club 3's.
                foreach (Calendar lCal in _user.SalesCalendars)
                {
                    _planCalendar ??= lCal;
                    if (lCal.OwnerId == lClub)
                    {
                        _planCalendar = lCal;
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lead: salesagenda: " + ex.Message, "Sales");
            }
            PlanEmployees.Clear();
            try
            {
                if (_planCalendar != null)
                    foreach (Employee emp in _planCalendar.Employees)
                        PlanEmployees.Add(new LeadOption { Id = emp.EmployeeId, Text = emp.FullName });
            }
            catch { }
            // The logged-in employee is preselected when on the calendar; otherwise a lone
            // employee is, else none.
            int lMe = Emp?.EmployeeId ?? 0;
            _planEmployee = PlanEmployees.FirstOrDefault(e => (int)e.Id == lMe)
                            ?? (PlanEmployees.Count == 1 ? PlanEmployees[0] : null);
            // The day starts from the session's current date.
            _planDate = _user.Now.Date;
            int lDuration = _step?.Duration > 0 ? _step.Duration.Value : 30;
            SetPlanDuration(lDuration);
            _planDurationTouched = false;
            _planTime = null;
        }
        finally
        {
            _planSync = false;
        }
        foreach (string p in new[] { nameof(PlanEmployee), nameof(PlanDate), nameof(PlanDuration), nameof(HasPlanCalendar) })
            OnPropertyChanged(p);
        RefreshSlots();
    }

    /// <summary>The step's duration may not be one of the combo's fixed lengths
    /// — keep it in the list in position.</summary>
    private void SetPlanDuration(int aMinutes)
    {
        // Example: a 20-minute step inserts 20 between 15 and 30; 150 goes at the end. Zero or
        // negative leaves the duration unchanged.
        if (aMinutes <= 0)
            return;
        if (!PlanDurations.Contains(aMinutes))
        {
            int lPos = 0;
            while (lPos < PlanDurations.Count && PlanDurations[lPos] < aMinutes)
                lPos++;
            PlanDurations.Insert(lPos, aMinutes);
        }
        // Set through the field, so _planDurationTouched stays as it is and no slot refresh runs.
        _planDuration = aMinutes;
        OnPropertyChanged(nameof(PlanDuration));
    }

    /// <summary>Employee, day or duration picked → the free slots of the day.</summary>
    private void PlanChanged(bool aSlots)
    {
        if (_planSync)
            return;
        if (aSlots)
            RefreshSlots();
        else
            ApplyPlan();
    }

    /// <summary>Fills the slot list with the picked employee's free slots on
    /// the day.</summary>
    private void RefreshSlots(string aKeep = null)
    {
        // The current time stays selected only while it is still among the listed slots; otherwise
        // the selection is cleared.
        string lKeep = aKeep ?? _planTime;
        PlanTimes.Clear();
        if (_planCalendar != null && _planEmployee?.Id is int lEmp && lEmp > 0
            && _planDate != null && _planDuration > 0)
        {
            try
            {
                // Slots come as ranges; only the part before '-' is kept, repeats dropped and
                // sorted as text. Example: "09:00-09:30" and "09:00-10:00" yield one "09:00".
                foreach (string lTime in _planCalendar.GetFreeTimeslots(_planDate.Value.Date, _planDuration, lEmp)
                             .Select(s => s.FreeSlots.Split('-')[0])
                             .Distinct(StringComparer.Ordinal)
                             .OrderBy(s => s, StringComparer.Ordinal))
                    PlanTimes.Add(lTime);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lead: vrije sloten: " + ex.Message, "Sales");
            }
        }
        // A slot handed in explicitly stays a choice even when it isn't free
        if (aKeep != null && !PlanTimes.Contains(aKeep))
        {
            // Example: keeping "10:15" among ["09:00", "11:00"] inserts it between them.
            int lPos = 0;
            while (lPos < PlanTimes.Count && string.CompareOrdinal(PlanTimes[lPos], aKeep) < 0)
                lPos++;
            PlanTimes.Insert(lPos, aKeep);
        }
        _planTime = lKeep != null && PlanTimes.Contains(lKeep) ? lKeep : null;
        OnPropertyChanged(nameof(PlanTime));
        OnPropertyChanged(nameof(NoFreeSlots));
        OnPropertyChanged(nameof(PlanHint));
        // ApplyPlan follows so the planned fields match what the panel shows.
        ApplyPlan();
    }

    /// <summary>The panel's pick → the planning that will be filed as the step's.</summary>
    private void ApplyPlan()
    {
        // A plan needs a positive employee id, a day and a time parsing exactly as hh:mm. Example:
        // "14:30" with 45 minutes plans 14:30 to 15:15 on that day. Anything less clears the plan,
        // leaving note and colour.
        if (_planEmployee?.Id is int lEmp && lEmp > 0 && _planDate != null
            && TimeSpan.TryParseExact(_planTime ?? string.Empty, @"hh\:mm", CultureInfo.InvariantCulture, out TimeSpan lClock))
        {
            _plannedFor = lEmp;
            _plannedDate = _planDate.Value.Date + lClock;
            _plannedDateEnd = _plannedDate.Value.AddMinutes(_planDuration);
            // Tied to the current last step, so BuildStep keeps the plan only while that step is
            // still current.
            _plannedStepId = _lastSaleStep?.Id ?? 0;
        }
        else
        {
            _plannedFor = null;
            _plannedDate = null;
            _plannedDateEnd = null;
        }
        // The employee/time marking clears the moment a value comes in
        RefreshResultStates();
    }

    /// <summary>The pick dialog planned the lead — the panel shows it.</summary>
    private void ShowPickedPlan()
    {
        if (!_plannedDate.HasValue)
            return;
        _planSync = true;
        try
        {
            // The picked employee is matched in the calendar list; an unknown one keeps the
            // panel's current employee.
            _planEmployee = PlanEmployees.FirstOrDefault(e => (int)e.Id == (_plannedFor ?? 0)) ?? _planEmployee;
            _planDate = _plannedDate.Value.Date;
            // Example: a pick from 10:00 to 11:10 sets a 70-minute duration, added to the list if
            // new.
            if (_plannedDateEnd.HasValue)
                SetPlanDuration((int)Math.Round((_plannedDateEnd.Value - _plannedDate.Value).TotalMinutes));
            _planDurationTouched = true;
        }
        finally
        {
            _planSync = false;
        }
        OnPropertyChanged(nameof(PlanEmployee));
        OnPropertyChanged(nameof(PlanDate));
        // Note and colour from the dialog are held across RefreshSlots and written back after it.
        string lNote = _plannedNote;
        int lColor = _plannedColor;
        // The picked time is passed as the one to keep, so it stays selectable even when the
        // calendar doesn't list it as free.
        RefreshSlots(_plannedDate.Value.ToString("HH:mm"));
        _plannedNote = lNote;
        _plannedColor = lColor;
    }

    /// <summary>The result's own minutes when the operator didn't pick a
    /// length of his own for this filing.</summary>
    private void ApplyResultDuration(LeadResultVm aResult)
    {
        // Example: a result of 60 minutes on a plan from 10:00 moves the end to 11:00, unless the
        // user set the duration or no date is planned.
        if ((aResult?.Result?.Duration ?? 0) is int lMinutes and > 0
            && !_planDurationTouched && _plannedDate.HasValue)
            _plannedDateEnd = _plannedDate.Value.AddMinutes(lMinutes);
    }

    // ------------------------------------------------------------------ invite lead

    private bool _inviteLead;
    /// <summary>"E-mail de lead op de hoogte brengen" — filing a planned step.</summary>
    public bool InviteLead
    {
        get => _inviteLead;
        set => Set(ref _inviteLead, value);
    }

    private bool _showInviteCheck;
    /// <summary>Setting asks per file ("Ask").</summary>
    public bool ShowInviteCheck
    {
        get => _showInviteCheck;
        private set => Set(ref _showInviteCheck, value);
    }

    private bool _showInviteAlways;
    /// <summary>Setting invites every file — shown for information.</summary>
    public bool ShowInviteAlways
    {
        get => _showInviteAlways;
        private set => Set(ref _showInviteAlways, value);
    }

    /// <summary>Checkbox state per the next steps' setting: "Ask" shows the
    /// checkbox, "Always" shows the information line.</summary>
    private void InitInvite()
    {
        bool lAsk = false;
        bool lAlways = false;
        if (ShowPlan && _sale != null)
        {
            foreach (LeadResultVm lRest in Results)
            {
                if (lRest.Next == null)
                    continue;
                try
                {
                    // Any next step that must ask shows the checkbox; an exception counts as not
                    // asking.
                    if (_sale.MustAskInviteLead(lRest.Next))
                        lAsk = true;
                }
                catch { }
                if (lRest.Next.InviteLead == InviteLeadMode.Always)
                    lAlways = true;
            }
        }
        // The checkbox starts unticked on every rebuild.
        InviteLead = false;
        ShowInviteCheck = lAsk;
        // The always line only shows when no step asks and the lead has a valid e-mail.
        ShowInviteAlways = !lAsk && lAlways && _sale?.HasValidEmail == true;
    }

    /// <summary>The flag a planned step files with: null when it needn't be
    /// asked, the checkbox state otherwise.</summary>
    private bool? InviteFor(Step aNext)
    {
        if (!_plannedDate.HasValue || aNext == null || _sale == null)
            return null;
        try
        {
            // The checkbox value is passed only for a next step that must ask; otherwise null.
            return _sale.MustAskInviteLead(aNext) ? _inviteLead : null;
        }
        catch
        {
            return null;
        }
    }

    // ------------------------------------------------------------------ doorverwijzing

    public ObservableCollection<LeadReferralEntry> ReferralEntries { get; } = new();

    /// <summary>
    /// Each entry's Changed event marks the tab dirty, so typing a referral enables Save.
    /// </summary>
    public void AddReferralEntry()
    {
        var lEntry = new LeadReferralEntry();
        lEntry.Changed += Dirty;
        ReferralEntries.Add(lEntry);
    }

    public void RemoveReferralEntry(LeadReferralEntry aEntry)
    {
        if (aEntry == null)
            return;
        ReferralEntries.Remove(aEntry);
        // Removing the last entry adds a blank one, so at least one row remains after a removal.
        if (ReferralEntries.Count == 0)
            AddReferralEntry();
    }

    /// <summary>Doorverwijzing step in the flow → one blank entry to start with.</summary>
    private void InitReferralEntries()
    {
        ReferralEntries.Clear();
        if (ShowReferral)
            AddReferralEntry();
    }

    /// <summary>Every filled-in entry becomes a referral lead for this lead.</summary>
    private bool SavePendingReferrals()
    {
        // True when there is nothing to save; false on a missing first name or a failed add, which
        // Save passes on.
        if (_sale == null || Emp == null)
            return true;
        var lEntries = ReferralEntries.Where(e => !e.IsEmpty).ToList();
        if (lEntries.Count == 0)
            return true;

        // Every filled entry needs a first name before any of them is added.
        var lMissing = lEntries.Where(e => e.FirstName.Trim().Length == 0).ToList();
        if (lMissing.Count > 0)
        {
            foreach (LeadReferralEntry lEntry in lMissing)
                lEntry.FirstRed = true;
            Warn?.Invoke(T.Get("msgNotAllFieldsFilledIn"));
            return false;
        }

        foreach (LeadReferralEntry lEntry in lEntries)
        {
            string lContact = lEntry.Contact.Trim();
            // Contact text with an @ goes in as e-mail, anything else as phone. Example: "a@b" is
            // stored as e-mail, "12345" as phone.
            bool lIsMail = lContact.Contains("@");
            try
            {
                _user.SaleSaleFactory.AddReferral(lEntry.FirstName.Trim(), lEntry.LastName.Trim(),
                    string.Empty,                            // street
                    lIsMail ? string.Empty : lContact,       // phone
                    lIsMail ? lContact : string.Empty,       // e-mail
                    GenderType.Unknown,
                    _sale.OwnerId, Emp, string.Empty, _sale.Id);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("lead: doorverwijzing: " + ex, "Sales");
                Warn?.Invoke(ex.Message);
                return false;
            }
            // Each saved entry is removed at once, so after a failure midway only the unsaved ones
            // remain and a retry doesn't add the saved ones twice.
            ReferralEntries.Remove(lEntry);
        }
        if (ReferralEntries.Count == 0 && ShowReferral)
            AddReferralEntry();
        CountChanged?.Invoke();
        ReferralsSaved?.Invoke();
        LoadTabsAsync();
        return true;
    }

    /// <summary>Fired when filled-in referrals were saved.</summary>
    public event Action ReferralsSaved;

    /// <summary>Short language word for the script box' flag ("NL").</summary>
    public string CallScriptLanguage => (Culture ?? string.Empty).Length >= 2
        ? Culture.Substring(0, 2).ToUpperInvariant()
        : Culture ?? string.Empty;

    // ------------------------------------------------------------------ call script

    private void BuildScriptLines()
    {
        // Example: a line "(pause)" is a direction; a lone "(" is not.
        CallScriptLines.Clear();
        // Both CRLF and LF breaks split the script into lines.
        foreach (string lLine in (CallScript ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
        {
            string lTrim = lLine.Trim();
            CallScriptLines.Add(new LeadScriptLine
            {
                Text = lLine.TrimEnd(),
                // Stage directions in brackets stand out
                IsDirection = lTrim.Length > 1 && lTrim.StartsWith("(") && lTrim.EndsWith(")")
            });
        }
        // Trailing empty lines are removed; blank lines inside the script stay.
        while (CallScriptLines.Count > 0 && CallScriptLines[CallScriptLines.Count - 1].Text.Length == 0)
            CallScriptLines.RemoveAt(CallScriptLines.Count - 1);
    }

    public ObservableCollection<LeadScriptLine> CallScriptLines { get; } = new();

    /// <summary>
    /// Example: employee 7 uses "lead_callscript_collapsed_7"; with no employee the suffix is 0.
    /// </summary>
    private string ScriptKey => "lead_callscript_collapsed_" + (Emp?.Id ?? 0);

    private bool? _scriptCollapsed;
    /// <summary>Script box collapsed — remembered per logged in employee in the
    /// client settings.</summary>
    public bool CallScriptCollapsed
    {
        get
        {
            // Read once from the ini file; "1" means collapsed, anything else or an error means
            // expanded.
            if (_scriptCollapsed == null)
            {
                try
                {
                    _scriptCollapsed = (_settings?.INIRead(_settings.IniFilePath, "Gui", ScriptKey) ?? string.Empty) == "1";
                }
                catch
                {
                    _scriptCollapsed = false;
                }
            }
            return _scriptCollapsed.Value;
        }
        set
        {
            if (value == CallScriptCollapsed)
                return;
            _scriptCollapsed = value;
            try
            {
                // The new state is kept in memory even when writing it fails.
                _settings?.WriteGuiClientSetting(ScriptKey, value ? "1" : "0");
            }
            catch { }
            OnPropertyChanged(nameof(CallScriptCollapsed));
            OnPropertyChanged(nameof(CallScriptExpanded));
        }
    }

    public bool CallScriptExpanded => !CallScriptCollapsed;

    private void AfterBuildStep()
    {
        // On a planning step every result leading to a non-end step needs a slot.
        foreach (LeadResultVm lResult in Results)
            lResult.NeedsSlot = ShowPlan && lResult.Next != null && !lResult.Next.IsEnd;
        // On a non-planning step the calendar is dropped and the slot list emptied, so NoFreeSlots
        // and PlanHint report no stale calendar.
        if (ShowPlan)
            InitPlan();
        else
        {
            _planCalendar = null;
            PlanTimes.Clear();
        }
        InitInvite();
        InitReferralEntries();
        BuildScriptLines();
        // Runs after NeedsSlot and the plan panel are set, so the buttons reflect them.
        RefreshResultStates();
        foreach (string p in new[]
                 {
                     nameof(HasFlow), nameof(StepTypeText), nameof(IsBeginStep), nameof(IsEndStep),
                     nameof(SourceMandatory), nameof(SourceMissing), nameof(HasPlanCalendar),
                     nameof(NoFreeSlots), nameof(PlanHint), nameof(CallScriptLanguage), nameof(SourceChipText),
                     nameof(LastStatusLine)
                 })
            OnPropertyChanged(p);
    }
}
