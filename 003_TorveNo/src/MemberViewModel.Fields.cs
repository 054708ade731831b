/*
 * Holds the state and rules behind a member edit screen: the choice lists, backing fields and
 * computed flags that the bound controls read. The constructor stores the connected user and
 * settings and then fills the lists, so everything that reads `_user` or club parameters relies on
 * that order. The computed flags combine the current employee's rights, the current club and club
 * parameter values to decide what is shown and what can be edited. Setters normalize input, raise
 * notifications for dependent properties and call Dirty, which records unsaved changes only while
 * no load is running.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    public partial class MemberViewModel : ObservableObject, IRecordPhoto
    {
        /// <summary>
        /// A plain List rather than an observable one: it always gets its four fixed entries in
        /// FillLists and is never changed afterwards, and GuessGender looks up the Female entry in
        /// it.
        /// </summary>
        public List<SearchChoice> Genders { get; } = new List<SearchChoice>();
        public ObservableCollection<SearchChoice> Languages { get; } = new ObservableCollection<SearchChoice>();
        public ObservableCollection<SearchChoice> Statuses { get; } = new ObservableCollection<SearchChoice>();
        public ObservableCollection<SearchChoice> Clubs { get; } = new ObservableCollection<SearchChoice>();
        public ObservableCollection<string> CreatedByNames { get; } = new ObservableCollection<string>();
        public ObservableCollection<MemberInfoFieldVm> InfoFields { get; } = new ObservableCollection<MemberInfoFieldVm>();

        /// <summary>Het ledenfoto-kader wordt hier niet beheerd; wel de vaste info-velden.</summary>
        public bool CanCheckIn => HasMember && !_blocked;

        public ObservableCollection<MemberInfoFieldVm> PinnedInfoFields { get; } =
            new ObservableCollection<MemberInfoFieldVm>();

        string _invoiceSearch = string.Empty;
        string _infoFieldSearch = string.Empty;
        string _suspendOverlapText = string.Empty;
        string _communicationSearch = string.Empty;
        bool _infoHideEmpty = true;
        int _infoColumns = 1;

        public ObservableCollection<SearchChoice> PayLinePayMethods { get; } =
            new ObservableCollection<SearchChoice>();
        public ObservableCollection<MemberBillRowVm> BillRows { get; } = new ObservableCollection<MemberBillRowVm>();
        string _billSearch = string.Empty;

        public ObservableCollection<MemberTestRowVm> TestRows { get; } = new ObservableCollection<MemberTestRowVm>();

        public ObservableCollection<SearchChoice> TestTypeChoices { get; } =
            new ObservableCollection<SearchChoice>();
        public ObservableCollection<string> TestEmployees { get; } = new ObservableCollection<string>();
        /// <summary>
        /// Builds twenty numeric test fields, numbered 1 to 20 with keys "num1" to "num20"; the
        /// list below adds five text fields keyed "info1" to "info5".
        /// </summary>
        public List<MemberTestField> TestNumFields { get; } = Enumerable
            .Range(1, 20)
            .Select(i => new MemberTestField { Number = i, Key = "num" + i })
            .ToList();
        public List<MemberTestField> TestInfoFields { get; } = Enumerable
            .Range(1, 5)
            .Select(i => new MemberTestField
            {
                Number = i,
                Key = "info" + i,
                IsText = true
            })
            .ToList();
        private string _testNote = "";
        private string _testEmployee = "";

        /// <summary>
        /// These fixed measurement fields carry only a key and no Number, unlike the numbered
        /// fields above.
        /// </summary>
        private readonly MemberTestField _fWeight = new MemberTestField { Key = "weight" };
        private readonly MemberTestField _fBMI = new MemberTestField { Key = "bmi" };
        private readonly MemberTestField _fFat = new MemberTestField { Key = "fat" };
        private readonly MemberTestField _fVO2Max = new MemberTestField { Key = "vo2max" };
        private readonly MemberTestField _fVisceralFat = new MemberTestField { Key = "visceral" };
        private readonly MemberTestField _fFluid = new MemberTestField { Key = "fluid" };
        private readonly MemberTestField _fMuscle = new MemberTestField { Key = "muscle" };
        private readonly MemberTestField _fMetabolicAge = new MemberTestField { Key = "metage" };

        /// <summary>
        /// As a HashSet, each field key is held at most once, however often it is added.
        /// </summary>
        public HashSet<string> TestFilledKeys { get; } = new HashSet<string>();

        public ObservableCollection<MemberTestField> TestEditorFields { get; } =
            new ObservableCollection<MemberTestField>();

        public ObservableCollection<MemberSuspendRowVm> SuspendRows { get; } = new ObservableCollection<MemberSuspendRowVm>();

        public ObservableCollection<SearchChoice> SuspendTypeChoices { get; } =
            new ObservableCollection<SearchChoice>();
        private string _suspNote = "";

        public ObservableCollection<SubTypeChoice> SubTypes { get; } = new ObservableCollection<SubTypeChoice>();
        public ObservableCollection<MemberSubRowVm> SubRows { get; } = new ObservableCollection<MemberSubRowVm>();
        public ObservableCollection<MemberPaymentRowVm> PayRows { get; } = new ObservableCollection<MemberPaymentRowVm>();

        int[] _subCounts = new int[4];
        SubType _subType = SubType.Subscription;
        bool _payTypeAllowed = true;
        readonly ObservableCollection<SearchChoice> _subActions = new ObservableCollection<SearchChoice>();
        public ObservableCollection<SearchChoice> SubPayMethods { get; } = new ObservableCollection<SearchChoice>();
        bool _subHasEnd = true;
        /// <summary>
        /// All subscription inputs are kept as text; discount and visits start at "0", and the
        /// others start empty.
        /// </summary>
        string _subPrice = "", _subProRata = "", _subOptions = "", _subDiscount = "0", _subPaid = "",
               _subRemainder = "", _subRef = "", _subNote = "", _subVisits = "0";
        /// <summary>
        /// The two captions are fetched once, when the view model is created, and the list keeps
        /// that order: the cash label first, then the periodic label.
        /// </summary>
        public List<string> PayTypes { get; } = new List<string> { T.Get("lblContant"), T.Get("lblPeriodic") };

        public ObservableCollection<SearchChoice> PayMethods { get; } = new ObservableCollection<SearchChoice>();

        public ObservableCollection<SearchChoice> InvoiceRelations { get; } = new ObservableCollection<SearchChoice>();

        private string _idText = "";
        private string _nationalId = "";
        private string _barcode = "";
        private string _parentText = "";
        private string _firstName = "";
        private string _lastName = "";
        private string _street = "";
        private string _city = "";
        private string _zip = "";
        private string _country = "";
        private string _phone = "";
        private string _mobile = "";
        private string _email = "";
        private string _note = "";
        private string _createdBy = "";
        private string _counter = "";
        private string _parentName = string.Empty;

        /// <summary>
        /// FillLists must run after `_user` is assigned, because every list and info field is read
        /// from the user. Any change to SubRows re-raises four pane flags so that bound visibility
        /// is re-read whenever rows are added, removed or cleared.
        /// </summary>
        public MemberViewModel(ConnectedUser aUser, ClientSettings aSettings)
        {
            _user = aUser;
            _settings = aSettings;
            FillLists();
            SubRows.CollectionChanged += (s, e) =>
            {
                OnPropertyChanged("HasPaymentsPane");
                OnPropertyChanged("ShowPaymentsGrid");
                OnPropertyChanged("SubsIdleEmpty");
                OnPropertyChanged("ShowSubBar");
            };
        }

        /// <summary>
        /// These helpers are null-safe: with no user or club they yield null, and ClubId yields 0,
        /// so parameter lookups then use club 0.
        /// </summary>
        Employee Emp => _user?.CurrentEmployee;
        Club CurrentClub => _user?.CurrentClub;
        int ClubId => CurrentClub?.Id ?? 0;
        /// <summary>
        /// Turns both a null result and any thrown exception into an empty string, so callers
        /// compare text without null checks. For example, a failing "multi_club_type" lookup reads
        /// as "", which makes ShowClub true.
        /// </summary>
        string Param(string aName)
        {
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }
        /// <summary>
        /// If the lookup throws, the slot counts as active, so its info field is still shown.
        /// </summary>
        bool FieldInactive(int aSlot)
        {
            try { return _user.MemberFieldInactive(aSlot, ClubId); }
            catch { return false; }
        }

        string EmpName => Emp?.FullName ?? string.Empty;

        public bool CanNew => Emp?.AllowMemberNew ?? false;
        public bool CanUpdate => Emp?.AllowMemberUpdate ?? false;
        public bool CanChangeCard => Emp?.AllowMemberChangeID ?? false;
        /// <summary>
        /// A new record needs the AllowMemberNew right, and an existing record needs
        /// AllowMemberUpdate.
        /// </summary>
        public bool CanEdit => (_member != null) ? CanUpdate : CanNew;
        public bool HasMember => _member != null;
        internal Drabezo.TorveNo.BusinessLayer.Member CurrentMember => _member;
        public bool IsDirty => _dirty;
        /// <summary>
        /// Saving needs unsaved changes plus either the create/update right for the record or the
        /// card-change right, so an employee with only AllowMemberChangeID can still save.
        /// </summary>
        public bool CanSave => _dirty && ((_member != null) ? (CanUpdate || CanChangeCard) : (CanNew || CanChangeCard));
        public bool ShowSave => CanUpdate || CanNew;
        public bool CanDelete => HasMember && (Emp?.AllowMemberDelete ?? false);
        public bool ShowDelete => Emp?.AllowMemberDelete ?? false;
        public bool ShowBlock => Emp?.AllowMemberBlock ?? false;
        /// <summary>
        /// The member id can only be typed while creating a member, never on an existing one.
        /// </summary>
        public bool CanEditId => (_member == null && CanNew) && (Emp?.AllowChangeMemberId ?? false);
        public bool CanEditStatus => CanEdit && (Emp?.AllowMemberPay ?? false)
                                             && (CurrentClub?.AllowMemberSubscriptions ?? false);
        public bool CanEditCreatedBy => CanEdit && (Emp?.AllowMemberChangeEmployee ?? false);
        /// <summary>
        /// Any value other than "0" shows the club, but only "1" makes it editable: with "2" the
        /// club is visible and read-only.
        /// </summary>
        public bool ShowClub => Param("multi_club_type") != "0";
        public bool CanEditClub => CanEdit && Param("multi_club_type") == "1"
                                           && (Emp?.AllowMemberChangeHomeClub ?? false);
        /// <summary>
        /// The birth date stays editable when the parameter is "0" if the employee has the settings
        /// right.
        /// </summary>
        public bool CanEditBirthDate => CanEdit && (Param("member_birthdate_enabled") != "0"
                                                    || (Emp?.AllowSettings ?? false));
        public bool CanSms => Emp?.AllowSms ?? false;
        public bool ShowCheckIn => Param("enable_member_checkin") == "1"
                                   && (CurrentClub?.AllowCheckIn ?? false) && (Emp?.AllowCheckIn ?? false);
        /// <summary>
        /// True for any non-empty value other than "0". CanEditNationalId below needs exactly "2",
        /// so a value of "1" shows the field read-only.
        /// </summary>
        public bool ShowNationalId
        {
            get
            {
                string type = Param("national_id_type");
                return type != null && type.Length > 0 && type != "0";
            }
        }
        public bool CanEditNationalId => CanEdit && Param("national_id_type") == "2";

        /// <summary>
        /// Masking applies only to a loaded member, only when "max_members_restricted" parses as an
        /// integer (including "0"), and only when the employee lacks the export right. While
        /// masked, the contact getters return Mask and their setters ignore writes.
        /// </summary>
        public bool Masked
        {
            get
            {
                if (_member == null || !int.TryParse(Param("max_members_restricted"), out _)) return false;
                return !(Emp?.AllowExportMember ?? false);
            }
        }
        public bool CanEditContact => CanEdit && !Masked;

        /// <summary>
        /// Notifies only on the clean-to-dirty transition and never while `_loading` is set, so
        /// values assigned during a load do not count as edits. Clean always notifies, even when
        /// already clean.
        /// </summary>
        void Dirty() { if (!_loading && !_dirty) { _dirty = true; OnPropertyChanged("IsDirty"); OnPropertyChanged("CanSave"); } }
        void Clean() { _dirty = false; OnPropertyChanged("IsDirty"); OnPropertyChanged("CanSave"); }

        public bool HasInfoFields => InfoFields.Count > 0;

        /// <summary>
        /// The genders are added before the user check, so they exist even with no user; an early
        /// return then leaves the other lists, the default invoice relation and the info fields
        /// unset. Each source sits in its own try block, so a failure leaves that list partly
        /// filled without stopping the others.
        /// </summary>
        void FillLists()
        {
            // Geslacht: onbekend / v. / m. / ander.
            Genders.Add(new SearchChoice { Id = GenderType.Unknown, Text = T.Get("lblUnknown") });
            Genders.Add(new SearchChoice { Id = GenderType.Female, Text = T.Get("chkFemale") });
            Genders.Add(new SearchChoice { Id = GenderType.Male, Text = T.Get("chkMale") });
            Genders.Add(new SearchChoice { Id = GenderType.Others, Text = T.Get("lblothers") });
            if (_user == null) return;
            try
            {
                foreach (Language la in _user.Languages)
                    Languages.Add(new SearchChoice { Id = la.Id, Text = la.Description });
            }
            catch { }
            try
            {
                // Keeps clubs with a positive id that are active; when there is no employee, the
                // access check is skipped and every such club is listed.
                foreach (Club cb in _user.Clubs)
                    if (cb.Id > 0 && cb.Active && (Emp == null || Emp.HasClubAccess(cb.Id)))
                        Clubs.Add(new SearchChoice { Id = cb.Id, Text = cb.Description });
            }
            catch { }
            try
            {
                // An empty first entry lets the field be blank. Names are sorted ignoring case,
                // and a full name shared by two employees is added only once.
                CreatedByNames.Add(string.Empty);
                foreach (Employee em in _user.Employees.Cast<Employee>()
                    .Where(e => e.Id > 0 && e.Active && e.HasClubAccess(ClubId))
                    .OrderBy(e => e.FullName, StringComparer.CurrentCultureIgnoreCase))
                    if (!CreatedByNames.Contains(em.FullName))
                        CreatedByNames.Add(em.FullName);
            }
            catch { }
            try
            {
                // Entry 0 with empty text stands for no pay method. Only methods flagged
                // ShowMemberSub and accessible in the current club follow it, and only a failure
                // here is logged.
                PayMethods.Add(new SearchChoice { Id = 0, Text = string.Empty });
                foreach (PayMethod pm in _user.PayMethods.Cast<PayMethod>()
                    .Where(p => p.Id > 0 && p.HasClubAccess(ClubId) && p.ShowMemberSub))
                    PayMethods.Add(new SearchChoice { Id = pm.Id, Text = pm.Description });
            }
            catch (Exception ex)
            {
                DebugLog.Warn("betaalwijzen clubsaldo: " + ex.Message, "Members");
            }
            // Each item id is converted with Convert.ToInt32, and the default relation is chosen
            // only after the list is filled.
            foreach (MultiSelectItem it in SearchSources.InvoiceRelations(_user))
                InvoiceRelations.Add(new SearchChoice { Id = Convert.ToInt32(it.Id), Text = it.Text });
            _invoiceRelation = DefaultInvoiceRelation();

            FillInfoFields();
        }

        /// <summary>
        /// Scans info-field slots 1 to 30 and skips any slot whose caption parameter is empty or
        /// which the user marks inactive. A layout lookup failure falls back to plain text. A
        /// "mand" value of "1" makes the field mandatory and "2" makes it read-only. A width is
        /// used only above 40, so "30" keeps the default width.
        /// </summary>
        void FillInfoFields()
        {
            for (int n = 1; n <= 30; n++)
            {
                string text = Param($"member_fields_{n}_text");
                if (text.Length == 0 || FieldInactive(n)) continue;
                var vm = new MemberInfoFieldVm { Number = n, Caption = text };
                try { vm.Layout = _user.GetLayoutType(n, ClubId); }
                catch { vm.Layout = MemberFieldLayout.Text; }
                string mand = Param($"member_fields_{n}_mand");
                vm.Mandatory = mand == "1";
                vm.ReadOnly = mand == "2";
                if (int.TryParse(Param($"member_fields_{n}_width"), out var w) && w > 40)
                    vm.FieldWidth = w;
                // Combo and list fields get an empty first option so they can be cleared;
                // multi-select fields do not. Only active options are added. Each field's Changed
                // event is hooked to Dirty, so editing any info field marks the record unsaved.
                if (vm.IsCombo || vm.IsList || vm.IsMulti)
                {
                    try
                    {
                        if (vm.IsCombo || vm.IsList) vm.Options.Add(string.Empty);
                        foreach (InfoField o in _user.InfoFields(n).Cast<InfoField>().Where(o => o.Active))
                            vm.Options.Add(o.Description);
                    }
                    catch { }
                }
                vm.Changed += Dirty;
                InfoFields.Add(vm);
            }
        }

        /// <summary>
        /// Rebuilds the list from scratch with an empty first entry. An inactive status is kept
        /// when it is `aCurrent`, so a member already on a retired status still shows it. The rest
        /// are sorted by description, ignoring case.
        /// </summary>
        void FillStatuses(int aCurrent)
        {
            Statuses.Clear();
            Statuses.Add(new SearchChoice { Id = 0, Text = string.Empty });
            try
            {
                foreach (Status st in _user.Statusses.GetList(false).Cast<Status>()
                    .Where(s => s.Active || s.Id == aCurrent)
                    .OrderBy(s => s.Description, StringComparer.CurrentCultureIgnoreCase))
                    Statuses.Add(new SearchChoice { Id = st.Id, Text = st.Description });
            }
            catch { }
        }

        /// <summary>
        /// Null becomes "" and the id is trimmed before the comparison, so typing only spaces
        /// around an unchanged id does not mark the record dirty.
        /// </summary>
        public string IdText { get => _idText; set { if (Set(ref _idText, (value ?? "").Trim())) Dirty(); } }
        public string NationalId { get => _nationalId; set { if (Set(ref _nationalId, value ?? "")) { OnPropertyChanged("NationalIdLinkText"); Dirty(); } } }
        public string Barcode { get => _barcode; set { if (Set(ref _barcode, value ?? "")) { OnPropertyChanged("CanUnlinkBarcode"); Dirty(); } } }

        /// <summary>
        /// A barcode can be unlinked only when it is non-empty and differs from the default. The
        /// default is the "idcard_barcode_prefix" parameter followed by the member id: prefix "M"
        /// and id 42 give "M42". Unlinking assigns through the Barcode setter, so it notifies and
        /// marks the record dirty.
        /// </summary>
        public bool CanUnlinkBarcode => CanChangeCard && _barcode.Length > 0 && _barcode != DefaultBarcode;
        string DefaultBarcode => (_member != null) ? Param("idcard_barcode_prefix") + _member.Id.ToString() : string.Empty;
        public void UnlinkBarcode() => Barcode = DefaultBarcode;
        public string FirstName
        {
            get => _firstName;
            set
            {
                // The value is capitalized before the comparison. A real change clears the red
                // marker, lets the gender be guessed and refreshes the summary name.
                if (Set(ref _firstName, Capitalize(value)))
                {
                    FirstNameRed = false;
                    GuessGender();
                    OnPropertyChanged(nameof(SummaryName));
                    Dirty();
                }
            }
        }

        public string LastName { get => _lastName; set { if (Set(ref _lastName, Capitalize(value))) { LastNameRed = false; OnPropertyChanged(nameof(SummaryName)); Dirty(); } } }
        /// <summary>
        /// Upper-cases only a lowercase first character and leaves the rest as typed: "jan" gives
        /// "Jan", "mcDonald" gives "McDonald", and null gives "".
        /// </summary>
        static string Capitalize(string aText)
        {
            string s = aText ?? string.Empty;
            return (s.Length > 0 && char.IsLower(s[0])) ? char.ToUpper(s[0]) + s.Substring(1) : s;
        }

        /// <summary>
        /// Guesses only for a new member outside a load. It compares the upper-cased first name
        /// with FemaleNames and FemalePrefixes and can only pick Female, never undo that choice. It
        /// writes `_gender` directly, so the guess alone does not mark the record dirty.
        /// </summary>
        void GuessGender()
        {
            if (_loading || _member != null) return;
            string f = _firstName.ToUpperInvariant();
            if (f.Length == 0) return;
            if (FemaleNames.Contains(f) || FemalePrefixes.Any(p => f.StartsWith(p)))
                _gender = Genders.First(g => (GenderType)g.Id == GenderType.Female);
            OnPropertyChanged(nameof(Gender));
        }

        public string ParentText
        {
            get => _parentText;
            set
            {
                // The text is trimmed and a no-op change returns early; otherwise the parent name,
                // link flag and chip text are refreshed.
                if (!Set(ref _parentText, (value ?? "").Trim())) return;
                OnPropertyChanged("ParentName"); OnPropertyChanged("HasParentLink");
                OnPropertyChanged("ParentChipText"); Dirty();
            }
        }
        /// <summary>Het ouder-id, null zodra het veld leeg staat of naar het lid zelf wijst.</summary>
        int? ParentId
        {
            get
            {
                // Non-numeric text, 0 or a negative number gives null, and so does the member's
                // own id: with a member id of 12, "12" yields null.
                if (!int.TryParse(_parentText, out int id) || id <= 0) return null;
                return id == (_member?.Id ?? 0) ? null : (int?)id;
            }
        }

        /// <summary>Het veld is open als het lid geen kinderen heeft; met kinderen alleen als er al een ouder is.</summary>
        public bool CanEditParent => CanEdit && (_childCount == 0 || ParentId != null);

        /// <summary>
        /// The masked getters return Mask, and the setters ignore writes while masked, so the mask
        /// text shown in a control is never stored over the real value.
        /// </summary>
        public string Street { get => Masked ? Mask : _street; set { if (!Masked && Set(ref _street, Capitalize(value))) { StreetRed = false; Dirty(); } } }
        /// <summary>
        /// Phone and Mobile both clear the same PhoneRed marker.
        /// </summary>
        public string Phone { get => Masked ? Mask : _phone; set { if (!Masked) { if (Set(ref _phone, value ?? "")) { PhoneRed = false; OnPropertyChanged(nameof(HasPhone)); OnPropertyChanged(nameof(ShowClearPhone)); Dirty(); } } } }
        public bool HasPhone => !Masked && _phone.Trim().Length > 0;
        public bool ShowClearPhone => HasPhone && CanEditContact;
        public bool ShowIdCards => HasMember && CanChangeCard;
        public string Mobile { get => Masked ? Mask : _mobile; set { if (!Masked) { if (Set(ref _mobile, value ?? "")) { PhoneRed = false; OnPropertyChanged(nameof(HasMobile)); OnPropertyChanged(nameof(ShowValidateSms)); Dirty(); } } } }
        public bool HasMobile => !Masked && _mobile.Trim().Length > 0;
        public string Email { get => Masked ? Mask : _email; set { if (!Masked) { if (Set(ref _email, value ?? "")) { EmailRed = false; OnPropertyChanged(nameof(CanSendEmail)); OnPropertyChanged(nameof(ShowValidateEmail)); Dirty(); } } } }
        /// <summary>
        /// Only a loose check: the address needs an "@" and a "." anywhere, so "a.b@c" passes.
        /// </summary>
        public bool CanSendEmail => HasMember && !Masked && _email.Contains("@") && _email.Contains(".");

        public bool Newsletter
        {
            get => _newsletter;
            set { if (Set(ref _newsletter, value)) Dirty(); }
        }
        public SearchChoice Gender
        {
            get => _gender;
            set { if (Set(ref _gender, value)) { OnPropertyChanged(nameof(IsFemale)); Dirty(); } }
        }

        /// <summary>
        /// False when no gender is chosen or when its Id is not a GenderType value.
        /// </summary>
        public bool IsFemale => _gender?.Id is GenderType g && g == GenderType.Female;
        public SearchChoice Language { get => _language; set { if (Set(ref _language, value)) Dirty(); } }
        public SearchChoice Status { get => _status; set { if (Set(ref _status, value)) { StatusRed = false; Dirty(); } } }
        public SearchChoice Club { get => _club; set { if (Set(ref _club, value)) Dirty(); } }
        public string Country { get => _country; set { if (Set(ref _country, value ?? "")) Dirty(); } }

        public string Note { get => _note; set { if (Set(ref _note, value ?? "")) Dirty(); } }
        public string CreatedBy { get => _createdBy; set { if (Set(ref _createdBy, value ?? "")) Dirty(); } }
        public DateTime? CreatedOn { get => _createdOn; set { if (Set(ref _createdOn, value)) Dirty(); } }
        public string Counter { get => _counter; set { if (Set(ref _counter, value ?? "")) Dirty(); } }

        /// <summary>
        /// A last visit in year 1900 or earlier counts as no visit and gives empty text.
        /// </summary>
        public string LastVisitText => (_member == null || _member.LastVisit.Year <= 1900)
            ? string.Empty : _member.LastVisit.ToString("dd/MM/yyyy HH:mm");

        /// <summary>
        /// Empty without a member. Otherwise it is " · " followed by the last-visit label and date,
        /// or by the no-visit label when LastVisitText is empty.
        /// </summary>
        public string LastVisitHeader => (_member == null) ? string.Empty
            : " · " + (LastVisitText.Length > 0
                ? $"{T.Or("lblLastVisit", "Laatste bezoek")} {LastVisitText}"
                : T.Or("lblnovisityet", "Nog geen bezoek"));
        public DateTime? BirthDate
        {
            get => _birthDate;
            // Changing the birth date also refreshes AgeText.
            set { if (Set(ref _birthDate, value)) { BirthDateRed = false; OnPropertyChanged(nameof(AgeText)); Dirty(); } }
        }

        public string AgeText
        {
            get
            {
                // Returns empty for no date, a year of 1900 or earlier, or a negative age such as
                // a future birth date. Otherwise "{0}" in the plural form chosen for the count is
                // replaced by the number of years.
                if (!_birthDate.HasValue || _birthDate.Value.Year <= 1900) return string.Empty;
                int years = ClubUtilities.GetAge(_birthDate.Value);
                return years < 0 ? string.Empty
                    : ClubUtilities.ResolvePlural(T.Or("lblageyears", "{0} jaar"), years).Replace("{0}", years.ToString());
            }
        }

        /// <summary>Het lid is vandaag jarig.</summary>
        public bool IsBirthDay { get { try { return _member?.IsBirthDay ?? false; } catch { return false; } } }

        public ObservableCollection<LinkedAccount> LinkedAccounts { get; } = new ObservableCollection<LinkedAccount>();
        List<string> _zipCities = new List<string>();
        string _retScore = string.Empty;
        /// <summary>
        /// The screen starts on the info tab, and each tab name is recorded once in `_loadedTabs`.
        /// </summary>
        string _currentTab = TabInfo;
        readonly HashSet<string> _loadedTabs = new HashSet<string>();

        /// <summary>
        /// These row collections are get-only and created once, so bindings to them stay valid
        /// while rows are added or cleared.
        /// </summary>
        public ObservableCollection<MemberCreditRowVm> CreditRows { get; } = new ObservableCollection<MemberCreditRowVm>();
        string _creditAmount = "";
        string _creditNote = "";
        public ObservableCollection<MemberOpenItemRowVm> OpenItemRows { get; } = new ObservableCollection<MemberOpenItemRowVm>();
        public ObservableCollection<MemberInvoiceRowVm> InvoiceRows { get; } = new ObservableCollection<MemberInvoiceRowVm>();
        public ObservableCollection<MemberCommunicationRowVm> CommunicationRows { get; } = new ObservableCollection<MemberCommunicationRowVm>();
    }
}
