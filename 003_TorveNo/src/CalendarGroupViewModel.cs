/*
 * Backs the detail window of one calendar group. It loads the group's settings into bindable
 * properties, keeps dependent flags consistent inside the property setters, and writes everything
 * back on save. Load must run once after construction: it builds the choice lists and template
 * views, then copies the group's fields with conversions (stored codes to choices, minutes to day
 * and time text, clamped numbers). It also fills the subscription, option, room, employee,
 * authorisation, activity and mirror lists from the user's data tables. Validate is meant to run
 * before Save and returns a language key plus a tab index when input is incomplete. Save parses
 * and clamps the text fields back into the group, calls Update, then stores message settings,
 * mirrors, access rows and links, and makes the user's calendar groups reload.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Data;
using RWImage = System.Drawing.Image;
using RWMedia = System.Windows.Media;

namespace TorveNo
{
	/// <summary>
    /// MVVM ViewModel voor de detailpagina van een kalendergroep:
    /// rooster, activiteit, boektoegang, info, toegang, bestellingen, back-office.
    /// </summary>
    internal sealed class CalendarGroupViewModel : ObservableObject
	{
        /// <summary>
        /// Supplies the current club, the mail templates, the data tables and the SMS provider
        /// flag; Save clears its calendar group list and asks it to refresh afterwards.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// The single business object being edited. It is created in the constructor from the id
        /// and written back field by field in Save.
        /// </summary>
        private readonly CalendarGroup _group;

        // ---------------------------------------------------------------
        // Keuzelijsten
        // ---------------------------------------------------------------
        public List<int> Timespans { get; } = new List<int>() { 5, 10, 15, 20, 30, 60 };
        /// <summary>
        /// Load keeps the stored WeeksInMonth only when it is one of these values 1 to 10; anything
        /// else becomes null, and Save writes null back as 0.
        /// </summary>
        public List<int> WeeksChoices { get; } = Enumerable.Range(1, 10).ToList();

        /// <summary>
        /// Filled by BuildChoices with ids 4, 0, 1, 2 in that order. Load accepts a stored period
        /// unit only when its id is in this list.
        /// </summary>
        public List<CalendarGroupWindowChoice> PeriodUnits { get; } = new List<CalendarGroupWindowChoice>();
        /// <summary>
        /// Starts as a copy of PeriodUnits for the per-subscription rows. FillAccess appends an
        /// extra id 3 entry when an included subscription row uses unit 3.
        /// </summary>
        public List<CalendarGroupWindowChoice> UnitChoices { get; } = new List<CalendarGroupWindowChoice>();
        /// <summary>
        /// Each of these id/text lists is filled by BuildChoices; the ids are exactly the integers
        /// that the matching int properties (WizardType, QrType, Deduct, PayManner, WizardNote)
        /// hold.
        /// </summary>
        public List<CalendarGroupWindowChoice> WizardTypes { get; } = new List<CalendarGroupWindowChoice>();
        public List<CalendarGroupWindowChoice> QrTypes { get; } = new List<CalendarGroupWindowChoice>();
        public List<CalendarGroupWindowChoice> DeductChoices { get; } = new List<CalendarGroupWindowChoice>();
        public List<CalendarGroupWindowChoice> PayManners { get; } = new List<CalendarGroupWindowChoice>();
        public List<CalendarGroupWindowChoice> WizardNotes { get; } = new List<CalendarGroupWindowChoice>();
        /// <summary>
        /// Filled by BuildTemplates, starting with an empty entry with id 0 so that "no SMS" can be
        /// chosen.
        /// </summary>
        public List<TemplateOption> SmsTemplates { get; } = new List<TemplateOption>();
        /// <summary>
        /// Ids 1 to 3, which is the range that Channel passes through unchanged when saving.
        /// </summary>
        public List<CalendarGroupWindowChoice> MessageChannels { get; } = new List<CalendarGroupWindowChoice>();
        /// <summary>
        /// Every other calendar group of the user, sorted by description, as filled by FillMirrors.
        /// </summary>
        public List<CalendarGroupWindowChoice> MirrorChoices { get; } = new List<CalendarGroupWindowChoice>();
        /// <summary>
        /// Replaced as a whole by FillMirrors, without change notification. Save takes the selected
        /// mirror ids as a parameter instead of reading this list.
        /// </summary>
        public List<int> MirrorIds { get; private set; } = new List<int>();

        // Koppelingen (vinkjes)
        public ObservableCollection<CalendarGroupWindowLinkRow> Rooms { get; } = new ObservableCollection<CalendarGroupWindowLinkRow>();
        /// <summary>
        /// Holds every listed employee; EmployeesView applies the active filter on top. The count
        /// properties count over this full collection, not over the view.
        /// </summary>
        public ObservableCollection<CalendarGroupWindowLinkRow> Employees { get; } = new ObservableCollection<CalendarGroupWindowLinkRow>();
        public ObservableCollection<CalendarGroupWindowLinkRow> Activities { get; } = new ObservableCollection<CalendarGroupWindowLinkRow>();
        /// <summary>
        /// Each row's Include change raises the matching count property through the handler that
        /// LinkRow attaches.
        /// </summary>
        public ObservableCollection<CalendarGroupWindowLinkRow> Authorisations { get; } = new ObservableCollection<CalendarGroupWindowLinkRow>();

        // Toegang tot lidmaatschappen / opties
        public ObservableCollection<CalendarGroupWindowSubRow> Subscriptions { get; } = new ObservableCollection<CalendarGroupWindowSubRow>();
        /// <summary>
        /// Options has no filtered view; all option rows are shown.
        /// </summary>
        public ObservableCollection<CalendarGroupWindowOptionRow> Options { get; } = new ObservableCollection<CalendarGroupWindowOptionRow>();
        /// <summary>
        /// Subtitle texts taken from the group's access collections in FillAccess. They are set
        /// once and raise no change notification.
        /// </summary>
        public string SubscriptionInfo { get; private set; } = string.Empty;
        public string OptionInfo { get; private set; } = string.Empty;

        /// <summary>Url van de boekwizard.</summary>
        public string WizardUrl { get; private set; } = string.Empty;

        /// <summary>
        /// Only creates the business object and the two filtered views; no property reflects the
        /// group until Load runs.
        /// </summary>
        public CalendarGroupViewModel(ConnectedUser aUser, int aCalGroupId)
        {
            _user = aUser;
            _group = new CalendarGroup(aUser, aCalGroupId);
            // The views exist before any rows are added, so bindings can attach immediately. Their
            // filters read _empOnlyActive and _subsOnlyActive, which both start true.
            EmployeesView = new ListCollectionView(Employees) { Filter = EmployeeVisible };
            SubscriptionsView = new ListCollectionView(Subscriptions) { Filter = SubscriptionVisible };
        }

        public CalendarGroup Group => _group;
        public int Id => _group.Id;
        /// <summary>
        /// Is 0 when there is no current club. It is used as the owner of a new group and to decide
        /// which employees belong to this club.
        /// </summary>
        private int ClubId => _user.CurrentClub?.Id ?? 0;

        /// <summary>Keuzelijsten met mailsjablonen (soort e-mail of e-mail+SMS), gegroepeerd per map.</summary>
        public ListCollectionView ReservationMails { get; private set; }
        /// <summary>
        /// These four views and ReservationMails all wrap the same _templates list. Each is a
        /// separate view, so each combo box keeps its own current item.
        /// </summary>
        public ListCollectionView CancellationMails { get; private set; }
        public ListCollectionView WizardMails { get; private set; }
        public ListCollectionView ReminderMails { get; private set; }
        // ---------------------------------------------------------------
        // Samenvatting
        // ---------------------------------------------------------------
        public int RoomCount => Rooms.Count(r => r.Include);
        /// <summary>
        /// Computed on every read. The UI only updates because each row's Include change raises
        /// this property name.
        /// </summary>
        public int EmployeeCount => Employees.Count(r => r.Include);
        public int ActivityCount => Activities.Count(r => r.Include);
        public int AuthorisationCount => Authorisations.Count(r => r.Include);
        public int SubscriptionCount => Subscriptions.Count(r => r.Include);
        public int OptionCount => Options.Count(r => r.Include);

        /// <summary>
        /// The label text followed by the included count in parentheses. The FillAccess row handler
        /// raises it together with SubscriptionCount.
        /// </summary>
        public string SubscriptionCaption => T.Or("LBLMEMBERSHIPS", "Lidmaatschappen") + " (" + SubscriptionCount.ToString() + ")";
        public string OptionCaption => T.Or("lbloptions", "Opties") + " (" + OptionCount.ToString() + ")";

        // ---------------------------------------------------------------
        // Informatie
        // ---------------------------------------------------------------
        private string _description = string.Empty;
        public string Description
        {
            get => _description;
            // A null value is stored as empty. A real change also raises DescriptionMissing, so
            // the warning disappears as soon as text is typed.
            set { if (Set(ref _description, value ?? string.Empty)) OnPropertyChanged("DescriptionMissing"); }
        }

        private string _longDescription = string.Empty;
        public string LongDescription { get => _longDescription; set => Set(ref _longDescription, value ?? string.Empty); }

        private bool _descriptionMissing; // wordt pas getoond na een mislukte opslagpoging
        public bool DescriptionMissing
        {
            // The warning shows only while the flag is set and the description is still empty.
            // Typing hides it without clearing the flag, so erasing the text again shows it once
            // more.
            get { return _descriptionMissing && _description.Length == 0; }
            set { _descriptionMissing = value; OnPropertyChanged("DescriptionMissing"); }
        }

        /// <summary>
        /// A new group (id 0) shows no id text.
        /// </summary>
        public string IdText => _group.Id > 0 ? "ID " + _group.Id.ToString() : string.Empty;

        /// <summary>
        /// Null when the stored code matches none of the Timespans choices. In that case Save
        /// leaves the group's stored code untouched.
        /// </summary>
        private int? _timespan;
        public int? Timespan { get => _timespan; set => Set(ref _timespan, value); }

        /// <summary>
        /// These defaults only last until Load replaces them with the stored start and stop times.
        /// </summary>
        private string _fromText = "9:00";
        public string FromText { get => _fromText; set => Set(ref _fromText, value ?? string.Empty); }

        private string _toText = "22:00";
        public string ToText { get => _toText; set => Set(ref _toText, value ?? string.Empty); }

        private int? _weeksInMonth;
        public int? WeeksInMonth { get => _weeksInMonth; set => Set(ref _weeksInMonth, value); }

        private bool _showAvailable;
        /// <summary>
        /// Switching ShowAvailable off also switches ShowCount off, so the count option cannot stay
        /// on while availability is hidden. ShowCountVisible is raised with every change.
        /// </summary>
        public bool ShowAvailable { get => _showAvailable; set { if (Set(ref _showAvailable, value)) { if (!value) ShowCount = false; OnPropertyChanged("ShowCountVisible"); } } }
        public bool ShowCountVisible => _showAvailable;

        private bool _showCount;
        public bool ShowCount { get => _showCount; set => Set(ref _showCount, value); }

        private bool _printTicket;
        public bool PrintTicket { get => _printTicket; set => Set(ref _printTicket, value); }

        private bool _employeeView;
        public bool EmployeeView
        {
            get => _employeeView;
            // Switching EmployeeView off clears MirrorSales and EmpSchedule. For the same reason,
            // Load assigns those two only after EmployeeView and clears them again at its end when
            // EmployeeView is off.
            set { if (Set(ref _employeeView, value)) { if (!value) { MirrorSales = false; EmpSchedule = false; } OnPropertyChanged("EmployeeViewOn"); } }
        }
        public bool EmployeeViewOn => _employeeView;

        private bool _descriptionBelow;
        /// <summary>Nee = ledenlijst boven de beschrijving. Ja = omgekeerd.</summary>
        public bool DescriptionBelow { get => _descriptionBelow; set => Set(ref _descriptionBelow, value); }

        private bool _onlyNote;
        public bool OnlyNote
        {
            get => _onlyNote;
            // Switching OnlyNote on forces ShowAvailable off, which in turn forces ShowCount off.
            // ShowAvailableEnabled then disables that control.
            set { if (Set(ref _onlyNote, value)) { if (value) ShowAvailable = false; OnPropertyChanged("ShowAvailableEnabled"); } }
        }
        public bool ShowAvailableEnabled => !_onlyNote;

        private bool _memoOnline;
        public bool MemoOnline { get => _memoOnline; set => Set(ref _memoOnline, value); }

        private bool _empSchedule;
        public bool EmpSchedule { get => _empSchedule; set => Set(ref _empSchedule, value); }

        private bool _footer;
        public bool Footer { get => _footer; set => Set(ref _footer, value); }

        private bool _racketsport;
        public bool Racketsport { get => _racketsport; set => Set(ref _racketsport, value); }

        private bool _colorMode;
        public bool ColorMode { get => _colorMode; set => Set(ref _colorMode, value); }

        private bool _empMandatory;
        public bool EmpMandatory { get => _empMandatory; set => Set(ref _empMandatory, value); }

        // Berichten (bevestiging en herinnering)
        private int _confirmChannel = 1; // CalendarMessageChannel: 1 = E-mail
        /// <summary>
        /// Holds a MessageChannels id. Save passes it through Channel, which turns any value
        /// outside the valid range into mail.
        /// </summary>
        public int ConfirmChannel { get => _confirmChannel; set => Set(ref _confirmChannel, value); }

        /// <summary>
        /// 0 selects the empty SMS entry. Load resets a stored id to 0 when it is not in
        /// SmsTemplates.
        /// </summary>
        private int _confirmSmsId;
        public int ConfirmSmsId { get => _confirmSmsId; set => Set(ref _confirmSmsId, value); }
        /// <summary>
        /// Kept as text. Save parses it, clamps it to 0 to 336 and uses 0 for non-numeric input.
        /// </summary>
        private string _reminderHours = "0";
        /// <summary>Herinnering H uur vóór de activiteit (0 = geen).</summary>
        public string ReminderHours { get => _reminderHours; set => Set(ref _reminderHours, value); }

        private int _reminderChannel = 1; // CalendarMessageChannel: 1 = E-mail
        public int ReminderChannel { get => _reminderChannel; set => Set(ref _reminderChannel, value); }

        private int _reminderMailId;
        /// <summary>
        /// Load checks it against _templates through TemplateId, so an id missing from the list
        /// shows as the empty entry.
        /// </summary>
        public int ReminderMailId { get => _reminderMailId; set => Set(ref _reminderMailId, value); }

        private int _reminderSmsId;
        public int ReminderSmsId { get => _reminderSmsId; set => Set(ref _reminderSmsId, value); }

        /// <summary>
        /// Mirrors CancelSmsEnabled, which Load sets from the user's SMS provider flag. Neither
        /// property raises change notification.
        /// </summary>
        public bool SmsEnabled => CancelSmsEnabled;

        private bool _oneTwoMemberMode;
        public bool OneTwoMemberMode { get => _oneTwoMemberMode; set => Set(ref _oneTwoMemberMode, value); }

        private bool _mirrorSales;
        public bool MirrorSales { get => _mirrorSales; set => Set(ref _mirrorSales, value); }

        // ---------------------------------------------------------------
        // Boektoegang
        // ---------------------------------------------------------------
        private string _maxDays = "0";
        public string MaxDays
        {
            get => _maxDays;
            // Both visibility properties derive from this text, so a real change raises both.
            set { if (Set(ref _maxDays, value ?? string.Empty)) { OnPropertyChanged("UpfrontTimeVisible"); OnPropertyChanged("DaysFromStartTimeVisible"); } }
        }
        /// <summary>Tijdsvoorsprong getoond wanneer het aantal dagen vooraf 0 is.</summary>
        public bool UpfrontTimeVisible => ParseInt(_maxDays, 0, 999, 0) == 0;

        private bool _daysFromStartTime;
        public bool DaysFromStartTime { get => _daysFromStartTime; set => Set(ref _daysFromStartTime, value); }
        /// <summary>
        /// The inverse of UpfrontTimeVisible. For example, "0" shows the upfront time and "3" shows
        /// this checkbox; "abc" falls back to 0 and "-5" clamps to 0, so both of those show the
        /// upfront time.
        /// </summary>
        public bool DaysFromStartTimeVisible => !UpfrontTimeVisible;

        private string _upfrontTime = "0:00";
        /// <summary>
        /// Save stores it only when the parsed MaxDays is 0; otherwise it writes 0 hours and 0
        /// minutes.
        /// </summary>
        public string UpfrontTime { get => _upfrontTime; set => Set(ref _upfrontTime, value ?? string.Empty); }

        private string _maxPlaces = "1";
        /// <summary>
        /// Clamped to 1 to 999 both on load and on save; non-numeric text saves as 1.
        /// </summary>
        public string MaxPlaces { get => _maxPlaces; set => Set(ref _maxPlaces, value ?? string.Empty); }

        private string _minAge = "0";
        public string MinAge { get => _minAge; set => Set(ref _minAge, value ?? string.Empty); }

        private bool _limitPeriod;
        public bool LimitPeriod
        {
            get => _limitPeriod;
            // Unchecking clears PeriodUnit. Save writes zero for all three period fields when the
            // limit is off, whatever the text boxes contain.
            set { if (Set(ref _limitPeriod, value) && !value) PeriodUnit = null; }
        }

        private string _maxPeriodPlaces = "0";
        /// <summary>
        /// MaxPeriodPlaces and PeriodQty are each clamped to 0 to 1000 on save, and non-numeric
        /// text becomes 0.
        /// </summary>
        public string MaxPeriodPlaces { get => _maxPeriodPlaces; set => Set(ref _maxPeriodPlaces, value ?? string.Empty); }

        private string _periodQty = "0";
        public string PeriodQty { get => _periodQty; set => Set(ref _periodQty, value ?? string.Empty); }

        private int? _periodUnit;
        /// <summary>TimeUnit: 0 dagen, 1 weken, 2 maanden, 4 uren.</summary>
        public int? PeriodUnit { get => _periodUnit; set => Set(ref _periodUnit, value); }

        private string _minBefore = "0";
        /// <summary>
        /// Saved as ReservationUntilMinutes, clamped to -99999 to 99999.
        /// </summary>
        public string MinBefore { get => _minBefore; set => Set(ref _minBefore, value ?? string.Empty); }

        private string _cancelDays = "0";
        private string _cancelTime = "0:00";
        /// <summary>Annuleren tot x dagen/tijd vooraf (opgeslagen als dagen + minuten).</summary>
        public string CancelDays { get => _cancelDays; set => Set(ref _cancelDays, value ?? string.Empty); }
        /// <summary>
        /// Together with CancelDays this is one minute count split into whole days and a time of
        /// day; Load splits it and Save joins it back.
        /// </summary>
        public string CancelTime { get => _cancelTime; set => Set(ref _cancelTime, value ?? string.Empty); }

        private bool _maxTotalOn;
        /// <summary>
        /// Load fills MaxTotal only when this flag is stored on. Save writes a null total when the
        /// flag is off.
        /// </summary>
        public bool MaxTotalOn { get => _maxTotalOn; set => Set(ref _maxTotalOn, value); }

        private string _maxTotal = "1";
        /// <summary>
        /// Clamped to 0 to 999 on load and save.
        /// </summary>
        public string MaxTotal { get => _maxTotal; set => Set(ref _maxTotal, value ?? string.Empty); }

        private bool _waitListMember;
        public bool WaitListMember { get => _waitListMember; set => Set(ref _waitListMember, value); }

        private bool _autoShift;
        public bool AutoShift { get => _autoShift; set => Set(ref _autoShift, value); }

        private string _waitListTime = "1:00";
        /// <summary>
        /// Stored as minutes. For example, 90 loads as "1:30" and saves back as 1*60+30 = 90. Text
        /// that fails TryTime saves as 0.
        /// </summary>
        public string WaitListTime { get => _waitListTime; set => Set(ref _waitListTime, value ?? string.Empty); }

        private bool _substractVisit;
        private bool _substractVisitImmediate;
        /// <summary>0 = geen, 1 = bij check-in, 2 = bij reservatie.</summary>
        public bool SubstractVisit { get => _substractVisit; set { if (Set(ref _substractVisit, value)) { if (value) SubstractVisitImmediate = false; OnPropertyChanged("Deduct"); } } }
        public bool SubstractVisitImmediate { get => _substractVisitImmediate; set { if (Set(ref _substractVisitImmediate, value)) { if (value) SubstractVisit = false; OnPropertyChanged("Deduct"); } } }
        public int Deduct
        {
            // Immediate wins: 2 when SubstractVisitImmediate is set, 1 when only SubstractVisit is
            // set, 0 otherwise.
            get => SubstractVisitImmediate ? 2 : (SubstractVisit ? 1 : 0);
            // For example, Deduct = 2 first sets SubstractVisit false, then sets
            // SubstractVisitImmediate true. Any value other than 1 or 2 clears both flags.
            set { SubstractVisit = value == 1; SubstractVisitImmediate = value == 2; }
        }

        private bool _accessLeads;
        public bool AccessLeads { get => _accessLeads; set => Set(ref _accessLeads, value); }

        private bool _bookDuringActivity;
        public bool BookDuringActivity { get => _bookDuringActivity; set => Set(ref _bookDuringActivity, value); }

        private bool _web;
        /// <summary>
        /// Web and Mobile both raise ShowOthersVisible, because that property depends on either of
        /// them.
        /// </summary>
        public bool Web { get => _web; set { if (Set(ref _web, value)) OnPropertyChanged("ShowOthersVisible"); } }

        private bool _mobile;
        public bool Mobile { get => _mobile; set { if (Set(ref _mobile, value)) OnPropertyChanged("ShowOthersVisible"); } }
        /// <summary>
        /// ShowOthers is only offered when the group is visible on web or mobile. Its value is
        /// saved regardless.
        /// </summary>
        public bool ShowOthersVisible => _web || _mobile;

        private bool _touchscreen;
        public bool Touchscreen { get => _touchscreen; set => Set(ref _touchscreen, value); }

        private bool _showQuantity;
        public bool ShowQuantity { get => _showQuantity; set => Set(ref _showQuantity, value); }

        private bool _showOthers;
        public bool ShowOthers { get => _showOthers; set => Set(ref _showOthers, value); }

        private bool _showRoom;
        public bool ShowRoom { get => _showRoom; set => Set(ref _showRoom, value); }

        private bool _showEmp;
        public bool ShowEmp { get => _showEmp; set => Set(ref _showEmp, value); }

        private int _reservationMailId;
        /// <summary>
        /// Preview needs a real template; id 0 is the empty entry.
        /// </summary>
        public int ReservationMailId { get => _reservationMailId; set { if (Set(ref _reservationMailId, value)) OnPropertyChanged("CanPreviewReservation"); } }
        public bool CanPreviewReservation => _reservationMailId > 0;

        private int _cancellationMailId;
        public int CancellationMailId { get => _cancellationMailId; set { if (Set(ref _cancellationMailId, value)) OnPropertyChanged("CanPreviewCancellation"); } }
        public bool CanPreviewCancellation => _cancellationMailId > 0;

        // ---------------------------------------------------------------
        // Toegang (wizard)
        // ---------------------------------------------------------------
        private int _wizardMailId;
        public int WizardMailId { get => _wizardMailId; set { if (Set(ref _wizardMailId, value)) OnPropertyChanged("CanPreviewWizard"); } }
        public bool CanPreviewWizard => _wizardMailId > 0;

        private int _qrType;
        /// <summary>QRCalendarType: 0 nee, 1 reservatie-QR, 2 check-in-QR.</summary>
        public int QrType { get => _qrType; set => Set(ref _qrType, value); }

        /// <summary>
        /// Set once in Load from the user's SMS provider flag.
        /// </summary>
        public bool CancelSmsEnabled { get; private set; }
        private bool _cancelSms;
        public bool CancelSms { get => _cancelSms; set => Set(ref _cancelSms, value); }

        private bool _icsFile;
        public bool IcsFile { get => _icsFile; set => Set(ref _icsFile, value); }

        // ---------------------------------------------------------------
        // Toegang (bestellingen)
        // ---------------------------------------------------------------
        private int _wizardType;
        /// <summary>BookingWizardType: 0 nee, 1 reservatiewizard, 2 timeslotlijst.</summary>
        public int WizardType { get => _wizardType; set { if (Set(ref _wizardType, value)) OnPropertyChanged("WizardLinkVisible"); } }
        /// <summary>
        /// Shown for any wizard type above 0. Save derives the group's BookingWizard flag from the
        /// same test.
        /// </summary>
        public bool WizardLinkVisible => _wizardType > 0;

        /// <summary>0 = online, 1 = online/aan de balie, 2 = aan de balie.</summary>
        private int _payManner;
        /// <summary>
        /// Load maps Online to 0, OnlineAndOffline to 1 and any other stored option to 2. Save maps
        /// 0 to 2 back; any other value leaves the stored option unchanged.
        /// </summary>
        public int PayManner { get => _payManner; set => Set(ref _payManner, value); }

        private int _wizardNote;
        /// <summary>
        /// An index into WizardNotes (visible, disabled, mandatory). Load clamps the stored value
        /// to 0 to 2.
        /// </summary>
        public int WizardNote { get => _wizardNote; set => Set(ref _wizardNote, value); }

        private bool _showWaivers;
        public bool ShowWaivers { get => _showWaivers; set => Set(ref _showWaivers, value); }
        private bool _onlyViaLink;
        public bool OnlyViaLink { get => _onlyViaLink; set => Set(ref _onlyViaLink, value); }
        private bool _showPrice;
        public bool ShowPrice { get => _showPrice; set => Set(ref _showPrice, value); }
        private bool _listview;
        /// <summary>
        /// Switching list view on clears StartDateOn and CalendarVisible and hides those controls
        /// through NotListview. Switching it off does not restore them.
        /// </summary>
        public bool Listview { get => _listview; set { if (Set(ref _listview, value)) { if (value) { StartDateOn = false; CalendarVisible = false; } OnPropertyChanged("NotListview"); } } }
        public bool NotListview => !_listview;

        private bool _startDateOn;
        public bool StartDateOn { get => _startDateOn; set => Set(ref _startDateOn, value); }
        private System.DateTime? _startDate;
        /// <summary>
        /// Kept even while StartDateOn is off. Save stores the date only when the flag is on and a
        /// date is present, otherwise null.
        /// </summary>
        public System.DateTime? StartDate { get => _startDate; set => Set(ref _startDate, value); }
        /// <summary>
        /// A fixed lower bound for the date picker.
        /// </summary>
        public System.DateTime StartDateMin => new System.DateTime(2022, 1, 1);

        private bool _calendarVisible;
        public bool CalendarVisible { get => _calendarVisible; set => Set(ref _calendarVisible, value); }

        private string _redirectUrl = string.Empty;
        public string RedirectUrl { get => _redirectUrl; set => Set(ref _redirectUrl, value ?? string.Empty); }

        private RWMedia.ImageSource _picture;
        public RWMedia.ImageSource Picture
        {
            get => _picture;
            // Only SetImage and Load replace it; a real change raises HasPicture.
            private set { if (Set(ref _picture, value)) OnPropertyChanged("HasPicture"); }
        }
        public bool HasPicture => _picture != null;

        // ---------------------------------------------------------------
        // Filters
        // ---------------------------------------------------------------
        public string EmployeeFilterCaption
        {
            // Shows the "active" label while the active-only filter is on and "no filter"
            // otherwise. SetEmployeeFilter raises it.
            get { return _empOnlyActive ? T.Or("chkactive", "Actief") : T.Or("btnNoFilter", "Geen filter"); }
        }
        public bool EmployeeFilterOn { get { return _empOnlyActive; } }

        public string SubscriptionFilterCaption
        {
            get { return _subsOnlyActive ? T.Or("chkactive", "Actief") : T.Or("btnNoFilter", "Geen filter"); }
        }
        public bool SubscriptionFilterOn { get { return _subsOnlyActive; } }

        /// <summary>
        /// Both filters start on, so the views show active rows plus the rows that were included
        /// when the filter was last applied.
        /// </summary>
        private bool _empOnlyActive = true;
        private bool _subsOnlyActive = true;
        /// <summary>
        /// Snapshots of the included ids taken at filter time. They keep a linked but inactive row
        /// visible. Because the snapshot is not live, unchecking such a row keeps it visible until
        /// the filter is applied again.
        /// </summary>
        private readonly HashSet<int> _empIncludedAtFilter = new HashSet<int>();
        private readonly HashSet<int> _subIncludedAtFilter = new HashSet<int>();

        private bool EmployeeVisible(object aRow)
        {
            var lRow = aRow as CalendarGroupWindowLinkRow;
            // A row passes when the filter is off, the row is active, or its id is in the
            // snapshot. Objects that are not link rows are hidden.
            return lRow != null && (!_empOnlyActive || lRow.Active || _empIncludedAtFilter.Contains(lRow.Id));
        }
        private bool SubscriptionVisible(object aRow)
        {
            var lRow = aRow as CalendarGroupWindowSubRow;
            return lRow != null && (!_subsOnlyActive || lRow.Active || _subIncludedAtFilter.Contains(lRow.SubId));
        }

        // Gefilterde weergaven
        public ListCollectionView EmployeesView { get; }
        public ListCollectionView SubscriptionsView { get; }

        /// <summary>
        /// Retakes the snapshot before refreshing, so switching the filter picks up the current
        /// check marks.
        /// </summary>
        public void SetEmployeeFilter(bool aOnlyActive)
        {
            _empOnlyActive = aOnlyActive;
            ApplyEmployeeFilter();
            OnPropertyChanged("EmployeeFilterCaption");
            OnPropertyChanged("EmployeeFilterOn");
        }

        public void SetSubscriptionFilter(bool aOnlyActive)
        {
            _subsOnlyActive = aOnlyActive;
            ApplySubscriptionFilter();
            OnPropertyChanged("SubscriptionFilterCaption");
            OnPropertyChanged("SubscriptionFilterOn");
        }

        private void ApplyEmployeeFilter()
        {
            // Called by FillLinks after the employees are added and by SetEmployeeFilter. The
            // snapshot is rebuilt from scratch each time.
            _empIncludedAtFilter.Clear();
            foreach (CalendarGroupWindowLinkRow lRow in Employees.Where(e => e.Include))
                _empIncludedAtFilter.Add(lRow.Id);
            Refresh(EmployeesView);
        }

        private void ApplySubscriptionFilter()
        {
            // Same snapshot rule as for employees, keyed by SubId. It is called from FillAccess
            // and SetSubscriptionFilter.
            _subIncludedAtFilter.Clear();
            foreach (CalendarGroupWindowSubRow lRow in Subscriptions.Where(s => s.Include))
                _subIncludedAtFilter.Add(lRow.SubId);
            Refresh(SubscriptionsView);
        }

        private static void Refresh(ListCollectionView aView)
        {
            try
            {
                // ListCollectionView.Refresh throws while an add or edit transaction is open, for
                // example from a grid, so pending ones are committed first. Any exception is
                // logged and the view stays as it was.
                if (aView.IsAddingNew) aView.CommitNew();
                if (aView.IsEditingItem) aView.CommitEdit();
                aView.Refresh();
            }
            catch (Exception ex) { DebugLog.Warn("kalender: filter: " + ex.Message, "Planner"); }
        }

        public void SetAllEmployees(bool aSelected)
        {
            // Changes only the rows currently visible in the view, so filtered-out inactive
            // employees keep their state. The list copy keeps the enumeration independent of the
            // view while each Include change raises events.
            foreach (CalendarGroupWindowLinkRow lRow in EmployeesView.OfType<CalendarGroupWindowLinkRow>().ToList())
                lRow.Include = aSelected;
        }

        public void SetAllSubscriptions(bool aSelected)
        {
            foreach (CalendarGroupWindowSubRow lRow in SubscriptionsView.OfType<CalendarGroupWindowSubRow>().ToList())
                lRow.Include = aSelected;
        }

        /// <summary>
        /// The image currently held: either the one loaded by Load or the last one passed to
        /// SetImage.
        /// </summary>
        public RWImage Image => _image;

        public void SetImage(RWImage aImage)
        {
            _image = aImage;
            // Marks the image as changed so Save writes it. A null image clears Picture and
            // HasPicture, and Save then writes null.
            _imageChanged = true;
            Picture = ToSource(aImage);
        }

        private RWImage _image;
        private bool _imageChanged;

        /// <summary>null = geldig; lege waarde = beschrijving ontbreekt; anders de taalsleutel van de melding.</summary>
        public string Validate(out int aPlace)
        {
            // -1 means the message belongs to no particular tab; 0 is the information tab, 1 the
            // subscriptions and 2 the options.
            aPlace = -1;
            // At least one room or one employee must be linked.
            if ((RoomCount + EmployeeCount) == 0)
                return "msgSelectRoomEmp";
            // An empty description sets the warning flag and returns an empty string, which is
            // distinct from null (valid).
            if (Description.Length == 0)
            {
                DescriptionMissing = true;
                aPlace = 0; // Informatie
                return string.Empty;
            }
            // Cleared here so the warning stays hidden once the description check has passed.
            DescriptionMissing = false;

            foreach (CalendarGroupWindowSubRow lRow in Subscriptions.Where(s => s.Include))
            {
                // A blank value is allowed. Otherwise the trimmed text must parse as an integer: "
                // 7 " passes, "7d" fails.
                if (lRow.DaysUpfront.Trim().Length > 0 && !IsInt(lRow.DaysUpfront))
                { aPlace = 1; return "msgNotNumeric"; }

                // Begrenzing per periode: de drie velden moeten er alle drie zijn
                int? lMax = TryInt(lRow.MaxAmount), lEvery = TryInt(lRow.ForEach);
                int? lUnit = lRow.Unit;
                // The period limit is all or nothing. For example, MaxAmount "2" with ForEach
                // blank and Unit 1 fails; all three blank or null passes.
                if (lMax.HasValue || lEvery.HasValue || lUnit.HasValue)
                {
                    if (!lMax.HasValue || !lEvery.HasValue || !lUnit.HasValue)
                    { aPlace = 1; return "msgNotAllFieldsFilledIn"; }
                }
            }
            // Included options are only checked for their days field.
            foreach (CalendarGroupWindowOptionRow lRow in Options.Where(o => o.Include))
            {
                if (lRow.DaysUpfront.Trim().Length > 0 && !IsInt(lRow.DaysUpfront))
                { aPlace = 2; return "msgNotNumeric"; }
            }
            // null means every check passed.
            return null;
        }

        // ---------------------------------------------------------------
        // Laden
        // ---------------------------------------------------------------
        private bool _loading;

        private void BuildChoices()
        {
            // Local helper that builds one id/text choice.
            CalendarGroupWindowChoice C(int aId, string aText) { return new CalendarGroupWindowChoice() { Id = aId, Text = aText }; }

            // The order added here is the order shown in the combo boxes; hours (id 4) comes
            // first.
            PeriodUnits.Add(C(4, T.Or("lblHours", "Uren"))); // TimeUnit.hours (aantal reservaties per X uren)
            PeriodUnits.Add(C(0, T.Or("lbldays", "Dagen")));
            PeriodUnits.Add(C(1, T.Or("lblWeeks", "Weken")));
            PeriodUnits.Add(C(2, T.Or("lblMonths", "Maanden")));
            // UnitChoices receives the same four choice objects, not copies.
            UnitChoices.AddRange(PeriodUnits);

            // Wizard and QR types use fixed, untranslated texts.
            WizardTypes.Add(C(0, "Disabled"));
            WizardTypes.Add(C(1, "BookingWizard"));
            WizardTypes.Add(C(2, "SlotWizard"));

            QrTypes.Add(C(0, "Disabled"));
            QrTypes.Add(C(1, "ReservationQR"));
            QrTypes.Add(C(2, "CheckinQR"));

            DeductChoices.Add(C(0, T.Or("lblticketoptionnone", "Geen")));
            DeductChoices.Add(C(1, T.Or("lblmpshowatcheckin", "Bij check-in")));
            DeductChoices.Add(C(2, T.Or("lblNsetAtBooking", "Bij reservatie")));

            string lOnline = T.Or("btnpayonline", "Online betalen");
            string lReception = T.Or("btnpayreception", "Betalen aan de balie");
            PayManners.Add(C(0, lOnline));
            // The middle payment choice joins the two labels with a slash.
            PayManners.Add(C(1, lOnline + "/" + lReception));
            PayManners.Add(C(2, lReception));

            WizardNotes.Add(C(0, T.Or("lblVisible", "Zichtbaar")));
            WizardNotes.Add(C(1, T.Or("lblDisabled", "Uitgeschakeld")));
            WizardNotes.Add(C(2, T.Or("lblmandatoryfield", "Verplicht veld")));
            // Channel ids start at 1; there is no id 0 choice.
            MessageChannels.Add(C(1, T.Or("lblCalMsgChannelMail", "E-mail")));
            MessageChannels.Add(C(2, T.Or("lblsms", "SMS")));
            MessageChannels.Add(C(3, T.Or("lblCalMsgChannelBoth", "E-mail en SMS")));
        }

        /// <summary>
        /// The shared source list for the four mail views. Its first entry is the empty id 0
        /// option.
        /// </summary>
        private readonly List<TemplateOption> _templates = new List<TemplateOption>();

        private void BuildTemplates()
        {
            // Each call makes a new view over _templates, grouped by the Group property;
            // root-level templates have an empty group.
            System.Windows.Data.ListCollectionView View()
            {
                return new System.Windows.Data.ListCollectionView(_templates)
                {
                    GroupDescriptions = { new System.Windows.Data.PropertyGroupDescription("Group") }
                };
            }

            // Added first so "none" is selectable. TemplateId treats 0 as "none" as well.
            _templates.Add(new TemplateOption() { Id = 0, Display = string.Empty, Group = string.Empty });
            // Reads text and e-mail templates from the root folder (id 0), then from each folder,
            // labelling them with the folder description. An exception stops further adding but
            // keeps the entries already added.
            try
            {
                // Sjablonen in de hoofdmap
                foreach (Template lTemplate in _user.EmailTemplates.GetItemsInFolder(0).Where(
                    x => x.Type == TemplateType.Text || x.Type == TemplateType.Email))
                    _templates.Add(new TemplateOption() { Id = lTemplate.Id, Display = lTemplate.Description, Group = string.Empty });
                // Folders are taken in the order of the user's template collection.
                foreach (Template lFolder in _user.EmailTemplates.Where(x => x.Type == TemplateType.Folder))
                {
                    foreach (Template lTemplate in _user.EmailTemplates.GetItemsInFolder(lFolder.Id).Where(
                        x => x.Type == TemplateType.Text || x.Type == TemplateType.Email))
                        _templates.Add(new TemplateOption() { Id = lTemplate.Id, Display = lTemplate.Description, Group = lFolder.Description });
                }
            }
            catch (Exception ex) { DebugLog.Warn("kalender: sjablonen: " + ex.Message, "Planner"); }
            // The views are built outside the try block, so they exist even when reading the
            // templates failed.
            ReservationMails = View();
            CancellationMails = View();
            WizardMails = View();
            ReminderMails = View();

            SmsTemplates.Add(new TemplateOption() { Id = 0, Display = string.Empty, Group = string.Empty });
            // The SMS list takes non-deleted SMS templates plus e-mail templates whose message is
            // shorter than 320 characters (a null message counts as empty). It is sorted by
            // description and not grouped.
            try
            {
                // Bestaande tekstberichten en e-mails korter dan 320 tekens (smssjabloon)
                foreach (Template lTemplate in _user.EmailTemplates.OfType<Template>().Where(
                    x => !x.IsDeleted && (x.Type == TemplateType.SMS
                        || (x.Type == TemplateType.Email && (x.Message ?? string.Empty).Length < 320)))
                    .OrderBy(x => x.Description))
                    SmsTemplates.Add(new TemplateOption() { Id = lTemplate.Id, Display = lTemplate.Description, Group = string.Empty });
            }
            catch (Exception ex) { DebugLog.Warn("kalender: sms-sjablonen: " + ex.Message, "Planner"); }
        }

        private int TemplateId(int aId)
        {
            // Returns the id only when _templates contains it, otherwise 0. A stored id that is
            // not listed therefore shows as empty, and Save then writes 0.
            return aId > 0 && _templates.Any(t => t.Id == aId) ? aId : 0;
        }

        public void Load()
        {
            // The flag is reset in finally even when an unguarded step throws; such exceptions
            // reach the caller.
            _loading = true;
            try
            {
                CalendarGroup lGroup = _group;
                // Read before the template lists are built.
                CancelSmsEnabled = _user.HasSMSProvider;
                BuildChoices();
                // Must run before any template id is assigned, because TemplateId and the SMS id
                // checks search the lists it fills.
                BuildTemplates();

                // Goes through the setters, so null becomes empty and DescriptionMissing is
                // raised.
                Description = lGroup.Description;
                LongDescription = lGroup.LongDescription;

                // The reverse of the switch in Save; for example, a stored 2048 gives 15. A code
                // outside these six leaves Timespan null.
                Timespan = lGroup.Timespan switch
                {
                    16384 => 5, 4096 => 10, 2048 => 15, 1024 => 20, 512 => 30, 256 => 60,
                    _ => (int?)null
                };

                // Setting LimitPeriod true first matters, because its setter only clears
                // PeriodUnit when switched off. A stored unit missing from PeriodUnits, such as 3,
                // becomes null.
                if (lGroup.HasMaxPlacesInPeriod)
                {
                    LimitPeriod = true;
                    // Eenheid van het quotum: een keuze uit de lijst, anders niets aanvinken
                    int lUnit = (int)lGroup.MaxPlacesUnitInPeriod;
                    PeriodUnit = PeriodUnits.Any(c => c.Id == lUnit) ? lUnit : (int?)null;
                    PeriodQty = lGroup.MaxPlacesInPeriodQuantity.ToString(CultureInfo.InvariantCulture);
                    MaxPeriodPlaces = lGroup.MaxPlacesInPeriod.ToString(CultureInfo.InvariantCulture);
                }
                else
                    LimitPeriod = false;

                // Each time text is built by adding the stored hours and minutes to today's
                // midnight and formatting as H:mm. For example, StartHour 8 and StartMinute 5 give
                // "8:05".
                DateTime lMidnight = DateTime.Today;
                ToText = TimeText(lMidnight.AddHours(lGroup.StopHour).AddMinutes(lGroup.StopMinute));
                lMidnight = DateTime.Today;
                FromText = TimeText(lMidnight.AddHours(lGroup.StartHour).AddMinutes(lGroup.StartMinute));

                // Splits the stored minutes into days plus a time of day. For example, 1590
                // minutes is 1 day 2:30, giving CancelDays "1" and CancelTime "2:30"; Save
                // rebuilds 1*1440 + 2*60 + 30 = 1590.
                TimeSpan lCancel = TimeSpan.FromMinutes(lGroup.CancelUntilMinutes);
                CancelDays = Clamp(lCancel.Days, -1, 999).ToString(CultureInfo.InvariantCulture);
                lMidnight = DateTime.Today;
                CancelTime = TimeText(lMidnight.AddHours(lCancel.Hours).AddMinutes(lCancel.Minutes));

                // De foto apart: een mislukte foto mag de hele kaart niet blokkeren
                RWImage lImage = null;
                // Reading the picture has its own guard; on failure the picture stays null.
                // _imageChanged stays false, so Save does not rewrite a loaded image.
                try { lImage = lGroup.Image; }
                catch (Exception ex) { DebugLog.Warn("kalender: foto laden: " + ex.Message, "Planner"); }
                _image = lImage;
                Picture = ToSource(lImage);

                lMidnight = DateTime.Today;
                UpfrontTime = TimeText(lMidnight.AddHours(lGroup.HoursUpfront).AddMinutes(lGroup.MinutesUpfront));

                Touchscreen = lGroup.VisibleTouchscreen;
                Web = lGroup.VisibleWeb;
                Mobile = lGroup.VisibleMobile;
                // Stored as the opposite flag; Save inverts it back.
                DescriptionBelow = !lGroup.ShowMemberAboveDescription;
                SubstractVisit = lGroup.SubstractVisit;
                // When both deduction flags are stored true, the second assignment clears the
                // first, so the immediate one wins.
                SubstractVisitImmediate = lGroup.SubstractVisitImmediate;
                PrintTicket = lGroup.PrintTicket;
                Footer = lGroup.ShowFooter;
                AutoShift = lGroup.AutoShiftWaitingList;
                WaitListMember = lGroup.WaitingListMember;
                OnlyNote = lGroup.OnlyNote;
                ShowAvailable = lGroup.ShowMaxAvailable;
                ShowCount = lGroup.ShowCountReservations;
                MemoOnline = lGroup.ShowMemoOnline;
                Racketsport = lGroup.RacketsportMode;
                EmpMandatory = lGroup.EmployeeMandatory;
                OneTwoMemberMode = lGroup.ShowOneTwoMemberMode;
                ShowQuantity = lGroup.WebShowCountBookings;
                ShowEmp = lGroup.WebShowEmployee;
                ShowRoom = lGroup.WebShowRooms;
                ShowOthers = lGroup.WebShowReservationOthers;
                CancelSms = lGroup.CancelSendSMS;
                ColorMode = lGroup.FullColorMode;
                AccessLeads = lGroup.AllowsLeadBookings;
                MaxTotalOn = lGroup.HasMaxReservationsTotal;
                // MaxTotal is only assigned when the flag is on; otherwise it keeps its default
                // "1".
                if (lGroup.HasMaxReservationsTotal)
                    MaxTotal = Clamp(lGroup.MaxReservationsTotal ?? 0, 0, 999).ToString(CultureInfo.InvariantCulture);
                // Loaded numbers are clamped to the same ranges Save uses. For example,
                // DaysUpfront 1200 shows "999" and MaxReservationsMember 0 shows "1".
                MaxDays = Clamp(lGroup.DaysUpfront, 0, 999).ToString(CultureInfo.InvariantCulture);
                MaxPlaces = Clamp(lGroup.MaxReservationsMember, 1, 999).ToString(CultureInfo.InvariantCulture);
                WeeksInMonth = WeeksChoices.Contains(lGroup.WeeksInMonth)
                    ? lGroup.WeeksInMonth : (int?)null;
                MinAge = Clamp(lGroup.MinimumAge, 0, 99).ToString(CultureInfo.InvariantCulture);
                MinBefore = Clamp(lGroup.ReservationUntilMinutes, -99999, 99999).ToString(CultureInfo.InvariantCulture);
                BookDuringActivity = lGroup.BookingWizardDuringActivity;
                DaysFromStartTime = lGroup.ReservationWindowFromStartTime;
                // The enum values are held as plain ints matching the WizardTypes and QrTypes ids.
                WizardType = (int)lGroup.BookingWizardType;
                QrType = (int)lGroup.QRCalendarType;
                ShowWaivers = lGroup.BookingWizardShowWaivers;
                ShowPrice = lGroup.BookingWizardShowPrices;
                OnlyViaLink = lGroup.BookingWizardOnlyViaLink;
                IcsFile = lGroup.AddICSToEmail;
                PayManner = lGroup.BookingWizardPaymentOptions switch
                { WizardPayOptions.Online => 0, WizardPayOptions.OnlineAndOffline => 1, _ => 2 };
                // Built from the owner's base URL and the group id. A failure is logged and leaves
                // WizardUrl empty.
                try { WizardUrl = string.Format("{0}/client/registration/bookingwizard/{1}", _user.GetBaseUrlCore(lGroup.OwnerId, true), lGroup.Id); }
                catch (Exception ex) { DebugLog.Warn("kalender: wizard-url: " + ex.Message, "Planner"); }

                // Fills the access lists and then the link lists; each applies its filter snapshot
                // after filling.
                FillAccess();
                FillLinks();
                // Assigned before EmpSchedule and MirrorSales, because switching EmployeeView off
                // clears those two.
                EmployeeView = lGroup.EmployeeView;
                EmpSchedule = lGroup.ShowEmployeeSchedule;
                MirrorSales = lGroup.ShowMirrorSales;
                FillMirrors();
                lMidnight = DateTime.Today;
                // For example, 90 stored minutes show as "1:30".
                WaitListTime = TimeText(lMidnight.AddMinutes(lGroup.MinutesShiftWaitlist));
                WizardMailId = TemplateId(lGroup.WebshopEmailId);
                ReservationMailId = TemplateId(lGroup.ReservationEmailId);
                CancellationMailId = TemplateId(lGroup.CancellationEmailId);

                // Berichten
                CalendarGroupMessageSettings lMessages = CalendarGroupMessageSettings.Get(_user, lGroup.Id);
                // The message settings are read separately by group id. Channels are held as ints
                // matching the MessageChannels ids.
                ConfirmChannel = (int)lMessages.ConfirmChannel;
                // SMS ids are checked against SmsTemplates, not _templates. A missing id falls
                // back to the empty entry 0.
                ConfirmSmsId = SmsTemplates.Any(t => t.Id == lMessages.ConfirmSmsId) ? lMessages.ConfirmSmsId : 0;
                ReminderHours = lMessages.ReminderHours.ToString(CultureInfo.InvariantCulture);
                ReminderChannel = (int)lMessages.ReminderChannel;
                ReminderMailId = TemplateId(lMessages.ReminderMailId);
                ReminderSmsId = SmsTemplates.Any(t => t.Id == lMessages.ReminderSmsId) ? lMessages.ReminderSmsId : 0;
                StartDateOn = lGroup.ReservationStartDate.HasValue;
                // StartDate defaults to today when none is stored, so the picker has a value;
                // StartDateOn records whether one existed.
                StartDate = lGroup.ReservationStartDate.HasValue ? lGroup.ReservationStartDate.Value.Date : DateTime.Today;
                CalendarVisible = lGroup.BookingWizardShowCalendar;
                // Assigned after StartDateOn and CalendarVisible, so that a stored list view
                // clears both of them.
                Listview = lGroup.BookingWizardListview;
                if (Listview)
                {
                    StartDateOn = false;
                    CalendarVisible = false;
                }
                RedirectUrl = lGroup.BookingWizardRedirectUrl;
                // Clamped to the three WizardNotes choices.
                WizardNote = Clamp(lGroup.WizardNote, 0, 2);
                // Applies the EmployeeView rule to the stored values, whatever order they were
                // read in.
                if (!EmployeeView)
                {
                    MirrorSales = false;
                    EmpSchedule = false;
                }

                // Keeps the unit empty whenever the period limit is off.
                if (!LimitPeriod)
                    PeriodUnit = null;
            }
            finally { _loading = false; }
        }

        private void FillAccess()
        {
            // Maps the group's current subscription rows by sub_id; a later row with the same id
            // replaces an earlier one. If reading fails, the map stays empty and every
            // subscription row loads unchecked.
            Dictionary<int, DataRow> lCurrentSubs = new Dictionary<int, DataRow>();
            try
            {
                foreach (DataRow lRow in _group.CalendarGroupSubscriptions.GetData().Rows)
                    if (lRow.RowState != DataRowState.Deleted)
                        lCurrentSubs[IntOf(lRow["sub_id"])] = lRow;
            }
            catch (Exception ex) { DebugLog.Warn("kalender: toegang lidmaatschappen: " + ex.Message, "Planner"); }

            // Becomes true when any included row uses unit 3; it decides whether UnitChoices gets
            // the extra entry.
            bool lMonths = false;
            try
            {
                // One row per non-deleted subscription of the user, checked when the group
                // currently has it.
                foreach (DataRow lRow in _user.Subscriptions.GetData(false).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted)
                        continue;
                    int lId = IntOf(lRow["sub_id"]);
                    Subscription lSubscription = null;
                    // If the lookup fails, Active stays false, so the row is hidden by the active
                    // filter unless it is included.
                    try { lSubscription = _user.Subscriptions.FindSubscriptionById(lId); } catch { /* overblijfsel zonder object */ }
                    var lRowItem = new CalendarGroupWindowSubRow()
                    {
                        SubId = lId,
                        Name = StrOf(lRow["description"]),
                        Active = lSubscription != null && lSubscription.Active
                    };
                    DataRow lCurrent;
                    if (lCurrentSubs.TryGetValue(lId, out lCurrent))
                    {
                        lRowItem.Include = true;
                        // Numeric columns are shown as text; DBNull becomes an empty string, which
                        // Validate and Save treat as "not set".
                        lRowItem.DaysUpfront = NullableText(lCurrent["days_upfront"]);
                        lRowItem.MaxAmount = NullableText(lCurrent["max_reservations"]);
                        lRowItem.ForEach = NullableText(lCurrent["max_places_time_quantity"]);
                        int? lUnit = NullableInt(lCurrent["max_places_time_unit"]);
                        if (lUnit == 3) lMonths = true;
                        // The stored unit is kept only when TimeUnit defines it and it is
                        // non-negative; otherwise it becomes null.
                        lRowItem.Unit = lUnit != null && Enum.IsDefined(typeof(TimeUnit), lUnit.Value) && lUnit.Value >= 0
                            ? lUnit : (int?)null;
                        // Carried through unchanged into the access tuple in Save.
                        lRowItem.CancelUntilMin = NullableInt(lCurrent["cancel_until_min"]);
                    }
                    // Keeps the count and the caption current when a row is checked or unchecked.
                    lRowItem.PropertyChanged += (s, e) => { if (e.PropertyName == "Include") { OnPropertyChanged("SubscriptionCount"); OnPropertyChanged("SubscriptionCaption"); } };
                    Subscriptions.Add(lRowItem);
                }
            }
            catch (Exception ex) { DebugLog.Warn("kalender: lidmaatschappen: " + ex.Message, "Planner"); }
            // Per eenheid van de beperking kan ook in jaren gekozen worden
            if (lMonths)
                UnitChoices.Add(new CalendarGroupWindowChoice() { Id = 3, Text = T.Or("lblYears", "Jaren") });

            // Options follow the same pattern as subscriptions, keyed by option_id, with only a
            // days field.
            var lCurrentOptions = new Dictionary<int, DataRow>();
            try
            {
                foreach (DataRow lRow in _group.CalendarGroupOptions.GetData().Rows)
                    if (lRow.RowState != DataRowState.Deleted)
                        lCurrentOptions[IntOf(lRow["option_id"])] = lRow;
            }
            catch (Exception ex) { DebugLog.Warn("kalender: toegang opties: " + ex.Message, "Planner"); }
            try
            {
                foreach (DataRow lRow in _user.Options.GetData(false).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted)
                        continue;
                    int lId = IntOf(lRow["option_id"]);
                    var lRowItem = new CalendarGroupWindowOptionRow()
                    {
                        OptionId = lId,
                        Name = StrOf(lRow["option_name"])
                    };
                    DataRow lCurrent;
                    if (lCurrentOptions.TryGetValue(lId, out lCurrent))
                    {
                        lRowItem.Include = true;
                        lRowItem.DaysUpfront = NullableText(lCurrent["days_upfront"]);
                    }
                    lRowItem.PropertyChanged += (s, e) => { if (e.PropertyName == "Include") { OnPropertyChanged("OptionCount"); OnPropertyChanged("OptionCaption"); } };
                    Options.Add(lRowItem);
                }
            }
            catch (Exception ex) { DebugLog.Warn("kalender: opties: " + ex.Message, "Planner"); }

            try
            {
                // Subtitle texts shown under the access lists; null becomes empty.
                SubscriptionInfo = _group.CalendarGroupSubscriptions.ScreenSubtitle() ?? string.Empty;
                OptionInfo = _group.CalendarGroupOptions.ScreenSubtitle() ?? string.Empty;
            }
            catch (Exception ex) { DebugLog.Warn("kalender: scherminfo: " + ex.Message, "Planner"); }
            // Runs after filling, so included inactive subscriptions are in the snapshot and stay
            // visible.
            ApplySubscriptionFilter();
        }

        private CalendarGroupWindowLinkRow LinkRow(CalendarGroupWindowLinkRow aRow, string aCountProperty)
        {
            // Attaches a handler that raises the given count property on Include changes, and
            // returns the row so it can be added inline.
            aRow.PropertyChanged += (s, e) => { if (e.PropertyName == "Include") OnPropertyChanged(aCountProperty); };
            return aRow;
        }

        /// <summary>
        /// Each of the four lists has its own try block, so one failing list does not stop the
        /// others.
        /// </summary>
        private void FillLinks()
        {
            // Locaties
            try
            {
                // Rows are checked when the group already links the room. Rooms with id 0 are
                // skipped.
                var lLinked = new HashSet<int>();
                foreach (Drabezo.TorveNo.BusinessLayer.Room lRoom in _group.Rooms)
                    lLinked.Add(lRoom.Id);
                foreach (DataRow lRow in _user.Rooms.GetData(false).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted)
                        continue;
                    int lId = IntOf(lRow["room_id"]);
                    if (lId == 0)
                        continue;
                    Rooms.Add(LinkRow(new CalendarGroupWindowLinkRow() { Id = lId, Name = StrOf(lRow["room_name"]), Include = lLinked.Contains(lId) }, "RoomCount"));
                }
            }
            catch (Exception ex) { DebugLog.Warn("kalender: locaties: " + ex.Message, "Planner"); }

            // Medewerkers van de eigen club of zonder thuisclub
            try
            {
                var lLinked = new HashSet<int>();
                // A new group (id 0) has no linked employees to read.
                if (_group.Id != 0)
                    foreach (Drabezo.TorveNo.BusinessLayer.Employee lEmployee in _group.Employees)
                        lLinked.Add(lEmployee.EmployeeId);
                foreach (DataRow lRow in _user.Employees.GetData(false).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted)
                        continue;
                    int lId = IntOf(lRow["emp_id"]);
                    // The home_owner_id column is optional; when it is missing, each employee
                    // counts as having no home club.
                    int lHome = lRow.Table.Columns.Contains("home_owner_id") ? IntOf(lRow["home_owner_id"]) : 0;
                    if (lId <= 0)
                        continue;
                    // Keeps employees with no home club or with the current club as home. For
                    // example, with ClubId 5, home 0 and home 5 are listed and home 7 is skipped;
                    // with no current club, only home 0 is listed.
                    if (lHome != 0 && lHome != ClubId)
                        continue;
                    Employee lEmployee2 = null;
                    // A failed lookup leaves the employee inactive for the filter.
                    try { lEmployee2 = _user.Employees.FindById(lId); } catch { /* overblijfsel zonder object */ }
                    Employees.Add(LinkRow(new CalendarGroupWindowLinkRow() { Id = lId, Name = StrOf(lRow["fullname"]), Active = lEmployee2 != null && lEmployee2.Active, Include = lLinked.Contains(lId) }, "EmployeeCount"));
                }
            }
            catch (Exception ex) { DebugLog.Warn("kalender: medewerkers: " + ex.Message, "Planner"); }
            // Outside the try block, so the snapshot and refresh happen even when filling failed.
            ApplyEmployeeFilter();

            // Autorisatiegroepen
            try
            {
                var lLinked = new HashSet<int>();
                // Unlike rooms, authorisation ids are not checked for 0.
                foreach (AccessGroup lGroup in _group.CalendarAuthorisations)
                    lLinked.Add(lGroup.Id);
                foreach (DataRow lRow in _user.AccessGroups.GetData(false).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted)
                        continue;
                    int lId = IntOf(lRow["access_id"]);
                    Authorisations.Add(LinkRow(new CalendarGroupWindowLinkRow() { Id = lId, Name = StrOf(lRow["description"]), Include = lLinked.Contains(lId) }, "AuthorisationCount"));
                }
            }
            catch (Exception ex) { DebugLog.Warn("kalender: autorisatiegroepen: " + ex.Message, "Planner"); }

            // Activiteiten (sets)
            try
            {
                // Activities are keyed by their string set id with case-sensitive ordinal
                // comparison. Null set ids are ignored, and each row shows its code as its name.
                var lLinked = new HashSet<string>(StringComparer.Ordinal);
                foreach (CalendarGroupSet lSet in _group.CalendarGroupSets)
                    if (lSet.SetId != null) lLinked.Add(lSet.SetId);
                foreach (DataRow lRow in _user.Activities.GetData(false).Rows)
                {
                    if (lRow.RowState == DataRowState.Deleted)
                        continue;
                    string lCode = StrOf(lRow["set_id"]);
                    Activities.Add(LinkRow(new CalendarGroupWindowLinkRow() { Code = lCode, Name = lCode, Include = lLinked.Contains(lCode) }, "ActivityCount"));
                }
            }
            catch (Exception ex) { DebugLog.Warn("kalender: activiteiten: " + ex.Message, "Planner"); }
        }

        private void FillMirrors()
        {
            try
            {
                // Excludes this group itself. A new group gets an empty MirrorIds list.
                foreach (CalendarGroup lOther in _user.CalendarGroups.CalendarGroupList
                    .Where(c => c.Id != _group.Id).OrderBy(c => c.Description))
                    MirrorChoices.Add(new CalendarGroupWindowChoice() { Id = lOther.Id, Text = lOther.Description });
                MirrorIds = _group.Id > 0 ? _group.Mirrors.PlannerCalendarIds.ToList() : new List<int>();
            }
            catch (Exception ex) { DebugLog.Warn("kalender: spiegels: " + ex.Message, "Planner"); }
        }

        /// <summary>Slaat op. <paramref name="aMirrorIds"/>: gespiegelde kalenders.</summary>
        public void Save(IEnumerable<int> aMirrorIds)
        {
            // Expects Validate to have passed. Writes the group's fields first and persists them
            // with Update; the dependent saves that follow use the group's Id and OwnerId.
            CalendarGroup lGroup = _group;
            lGroup.BookingWizardRedirectUrl = RedirectUrl;
            lGroup.Description = Description;
            lGroup.LongDescription = LongDescription;
            // A new group is owned by the current club, or by 0 when there is none.
            if (lGroup.Id == 0)
                lGroup.OwnerId = ClubId;

            // A null Timespan, or a value outside the six choices, leaves the stored code
            // unchanged.
            switch (Timespan)
            {
                case 5: lGroup.Timespan = 16384; break;
                case 10: lGroup.Timespan = 4096; break;
                case 15: lGroup.Timespan = 2048; break;
                case 20: lGroup.Timespan = 1024; break;
                case 30: lGroup.Timespan = 512; break;
                case 60: lGroup.Timespan = 256; break;
            }

            // The parse result is ignored: unparsable text saves as 0:00. For example, "9.30"
            // saves as hour 9, minute 30.
            TryTime(FromText, out TimeSpan lFrom);
            TryTime(ToText, out TimeSpan lTo);
            lGroup.StartHour = lFrom.Hours;
            lGroup.StopHour = lTo.Hours;
            lGroup.StartMinute = lFrom.Minutes;
            lGroup.StopMinute = lTo.Minutes;

            lGroup.VisibleTouchscreen = Touchscreen;
            lGroup.VisibleWeb = Web;
            lGroup.VisibleMobile = Mobile;

            // Kept in lDays because the upfront time below is only saved when this is 0.
            int lDays = ParseInt(MaxDays, 0, 999, 0);
            lGroup.DaysUpfront = lDays;
            lGroup.MaxReservationsMember = ParseInt(MaxPlaces, 1, 999, 1);
            lGroup.ShowMaxAvailable = ShowAvailable;
            lGroup.WeeksInMonth = WeeksInMonth ?? 0;
            lGroup.MinimumAge = ParseInt(MinAge, 0, 99, 0);
            lGroup.EmployeeMandatory = EmpMandatory;
            lGroup.ShowMemberAboveDescription = !DescriptionBelow;
            lGroup.SubstractVisit = SubstractVisit;
            lGroup.SubstractVisitImmediate = SubstractVisitImmediate;
            lGroup.PrintTicket = PrintTicket;

            TryTime(CancelTime, out TimeSpan lCancelTime);
            // Days times 1440 plus the time in minutes. For example, CancelDays "2" and CancelTime
            // "1:15" give 2880 + 75 = 2955; "-1" contributes -1440.
            lGroup.CancelUntilMinutes = ParseInt(CancelDays, -1, 999, 0) * 24 * 60
                + lCancelTime.Hours * 60 + lCancelTime.Minutes;

            lGroup.ShowFooter = Footer;
            lGroup.AutoShiftWaitingList = AutoShift;
            lGroup.WaitingListMember = WaitListMember;
            // Written only when SetImage replaced the image since the last load or save.
            if (_imageChanged)
                lGroup.Image = _image;
            lGroup.ShowCountReservations = ShowCount;
            lGroup.OnlyNote = OnlyNote;
            lGroup.ShowMemoOnline = MemoOnline;
            lGroup.RacketsportMode = Racketsport;
            lGroup.WebShowCountBookings = ShowQuantity;
            lGroup.WebShowEmployee = ShowEmp;
            lGroup.WebShowRooms = ShowRoom;
            lGroup.WebShowReservationOthers = ShowOthers;

            TryTime(WaitListTime, out TimeSpan lWait);
            // An unparsable time saves as 0 minutes.
            lGroup.MinutesShiftWaitlist = lWait.Hours * 60 + lWait.Minutes;

            lGroup.EmployeeView = EmployeeView;
            lGroup.FullColorMode = ColorMode;
            lGroup.ReservationUntilMinutes = ParseInt(MinBefore, -99999, 99999, 0);
            lGroup.BookingWizardDuringActivity = BookDuringActivity;
            lGroup.ReservationWindowFromStartTime = DaysFromStartTime;
            lGroup.BookingWizardType = (BookingWizardType)WizardType;
            // The wizard flag follows the type: any type above 0 turns it on.
            lGroup.BookingWizard = WizardType > 0;
            lGroup.QRCalendarType = (QRCalendarType)QrType;
            lGroup.BookingWizardShowWaivers = ShowWaivers;
            lGroup.BookingWizardShowPrices = ShowPrice;
            lGroup.ShowOneTwoMemberMode = OneTwoMemberMode;
            lGroup.BookingWizardOnlyViaLink = OnlyViaLink;

            // 0 means no mail template.
            lGroup.ReservationEmailId = ReservationMailId;
            lGroup.CancellationEmailId = CancellationMailId;
            lGroup.WebshopEmailId = WizardMailId;
            lGroup.BookingWizardShowCalendar = CalendarVisible;
            lGroup.BookingWizardListview = Listview;
            lGroup.CancelSendSMS = CancelSms;
            lGroup.AddICSToEmail = IcsFile;
            lGroup.WizardNote = WizardNote;
            lGroup.ShowEmployeeSchedule = EmpSchedule;
            lGroup.ShowMirrorSales = MirrorSales;
            // Saves 1 when AccessLeads is on and 0 when it is off.
            lGroup.MaxLeadBookings = AccessLeads ? 1 : 0;
            // A null total means no overall limit.
            lGroup.MaxReservationsTotal = MaxTotalOn ? ParseInt(MaxTotal, 0, 999, 0) : (int?)null;
            if (LimitPeriod)
            {
                lGroup.MaxPlacesInPeriod = ParseInt(MaxPeriodPlaces, 0, 1000, 0);
                lGroup.MaxPlacesInPeriodQuantity = ParseInt(PeriodQty, 0, 1000, 0);
                // A missing unit saves as 0.
                lGroup.MaxPlacesUnitInPeriod = (TimeUnit)(PeriodUnit ?? 0);
            }
            else
            {
                lGroup.MaxPlacesInPeriod = 0;
                lGroup.MaxPlacesInPeriodQuantity = 0;
                lGroup.MaxPlacesUnitInPeriod = 0;
            }

            // For example, MaxDays "0" with UpfrontTime "2:30" saves 2 hours 30 minutes; MaxDays
            // "3" saves 0 and 0.
            if (lDays == 0)
            {
                TryTime(UpfrontTime, out TimeSpan lUpfront);
                lGroup.HoursUpfront = lUpfront.Hours;
                lGroup.MinutesUpfront = lUpfront.Minutes;
            }
            else
            { lGroup.HoursUpfront = 0; lGroup.MinutesUpfront = 0; }

            // Only the date part is stored; a date entered while StartDateOn is off is dropped.
            lGroup.ReservationStartDate = StartDateOn && StartDate != null ? StartDate.Value.Date : (DateTime?)null;

            // Values outside 0 to 2 leave the stored payment option as it was.
            switch (PayManner)
            {
                case 0: lGroup.BookingWizardPaymentOptions = WizardPayOptions.Online; break;
                case 1: lGroup.BookingWizardPaymentOptions = WizardPayOptions.OnlineAndOffline; break;
                case 2: lGroup.BookingWizardPaymentOptions = WizardPayOptions.Offline; break;
            }
            // Persists the group fields. The message settings, mirrors and links below are stored
            // afterwards.
            lGroup.Update("");
            // Reset so that a later save without a new image does not write it again.
            _imageChanged = false;

            // Berichten
            new CalendarGroupMessageSettings()
            {
                // A fresh settings object. Channels are normalised through Channel and reminder
                // hours are clamped to 0 to 336. It is saved with the group owner and the current
                // employee's name, or null when there is no current employee.
                CalGroupId = lGroup.Id,
                ConfirmChannel = Channel(ConfirmChannel),
                ConfirmSmsId = ConfirmSmsId,
                ReminderHours = ParseInt(ReminderHours, 0, 336, 0),
                ReminderChannel = Channel(ReminderChannel),
                ReminderMailId = ReminderMailId,
                ReminderSmsId = ReminderSmsId
            }.Save(_user, lGroup.OwnerId, _user.CurrentEmployee?.FullName);
            // Adds and removes mirrors against the group's current set.
            SaveMirrors(aMirrorIds);

            var lSubscription = new List<(int, int?, int?, int?, int?, int?)>();
            foreach (CalendarGroupWindowSubRow lRow in Subscriptions.Where(s => s.Include))
            {
                int? lMax = TryInt(lRow.ForEach);
                // The tuple holds sub id, days, max amount, the parsed ForEach quantity (lMax) and
                // a unit. The unit defaults to 1 when a quantity is given without one and is null
                // when there is no quantity. For example, ForEach "2" with Unit null sends unit 1,
                // and ForEach "" sends null even when Unit is set.
                lSubscription.Add((lRow.SubId, TryInt(lRow.DaysUpfront), TryInt(lRow.MaxAmount), lMax, lMax.HasValue ? lRow.Unit ?? 1 : (int?)null, lRow.CancelUntilMin));
            }
            // Option access holds only the id and the parsed days; blank days become null.
            var lOption = Options.Where(o => o.Include).Select(o => (o.OptionId, TryInt(o.DaysUpfront))).ToList();
            // Each setter receives the complete list of currently included ids or codes.
            lGroup.SetAccess(lSubscription, lOption);
            lGroup.SetRooms(Rooms.Where(r => r.Include).Select(r => r.Id).ToList());
            lGroup.SetEmployees(Employees.Where(r => r.Include).Select(r => r.Id).ToList());
            // A null activity code is sent as an empty string.
            lGroup.SetSets(Activities.Where(r => r.Include).Select(r => r.Code ?? string.Empty).ToList());
            lGroup.SetAuthorisations(Authorisations.Where(r => r.Include).Select(r => r.Id).ToList());

            // Kalendergroepen opnieuw laden
            _user.CalendarGroups = null;
            // Runs after the cached group list is cleared, so it is rebuilt with the saved
            // changes.
            _user.RefreshMyTorveNo("CALENDARGROUP");
        }

        private void SaveMirrors(IEnumerable<int> aSelected)
        {
            // A null selection counts as empty, which removes every current mirror. Ids in the
            // selection but not current are added; current ids not selected are removed.
            List<int> lSel = (aSelected ?? Enumerable.Empty<int>()).ToList();
            List<int> lCur = _group.Mirrors.PlannerCalendarIds.ToList();
            foreach (int lAdd in lSel.Where(id => !lCur.Contains(id)).ToList())
                _group.AddMirror(MirrorSourceType.Planner, lAdd);
            foreach (int lRemove in lCur.Where(id => !lSel.Contains(id)).ToList())
                _group.RemoveMirror(MirrorSourceType.Planner, lRemove);
        }

        public static string TimeText(DateTime aTime)
        {
            // A 24-hour clock without a leading zero on the hour, for example 9:05 or 22:00.
            return aTime.ToString("H:mm", CultureInfo.InvariantCulture);
        }

        public static bool TryTime(string aText, out TimeSpan aTime)
        {
            // Normalises the input: dots and the letter h become colons.
            string lText = (aText ?? string.Empty).Trim().Replace('.', ':').Replace('h', ':');
            // One or two bare digits mean whole hours, so "9" becomes "9:00".
            if (lText.Length > 0 && lText.IndexOf(':') < 0 && lText.Length <= 2)
                lText += ":00";
            // Three or four bare digits are split before the last two, so "930" becomes "9:30" and
            // "1745" becomes "17:45". Five or more digits stay as they are and fail to parse.
            if (lText.Length >= 3 && lText.Length <= 4 && lText.IndexOf(':') < 0)
                lText = lText.Substring(0, lText.Length - 2) + ":" + lText.Substring(lText.Length - 2);
            // Accepts one- or two-digit hours and single-digit minutes ("9:5" is 9:05). The result
            // must be less than one day.
            if (TimeSpan.TryParseExact(lText, new[] { "h\\:mm", "hh\\:mm", "h\\:m" }, CultureInfo.InvariantCulture, out aTime) && aTime < TimeSpan.FromDays(1))
                return true;
            // On failure the time is zero and the method returns false; several callers ignore the
            // result and save this zero.
            aTime = TimeSpan.Zero;
            return false;
        }

        public static int ParseInt(string aText, int aMin, int aMax, int aFallback)
        {
            int lValue;
            // Trimmed and parsed as an invariant integer. Invalid text takes the fallback, which
            // is then clamped as well. For example, ("abc", 1, 999, 1) gives 1 and ("1500", 0,
            // 999, 0) gives 999.
            if (!int.TryParse((aText ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue))
                lValue = aFallback;
            return Clamp(lValue, aMin, aMax);
        }

        private static int Clamp(int aValue, int aMin, int aMax)
        {
            // For example, Clamp(1200, 0, 999) is 999 and Clamp(-3, 0, 999) is 0.
            return Math.Max(aMin, Math.Min(aMax, aValue));
        }

        private static bool IsInt(string aText)
        {
            int lValue;
            // Same parsing rules as ParseInt, but only reports success. Blank text is not an
            // integer.
            return int.TryParse((aText ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue);
        }

        private static int? TryInt(string aText)
        {
            int lValue;
            // Null for blank or invalid text, so an empty field reaches the business layer as "not
            // set".
            return int.TryParse((aText ?? string.Empty).Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out lValue) ? lValue : (int?)null;
        }

        private static int IntOf(object aValue)
        {
            // DBNull and null become 0. Convert.ToInt32 throws on non-numeric values, and those
            // exceptions reach the surrounding try blocks.
            return aValue == null || aValue == DBNull.Value ? 0 : Convert.ToInt32(aValue, CultureInfo.InvariantCulture);
        }

        private static int? NullableInt(object aValue)
        {
            // Keeps DBNull and null as null, so "not set" can be told apart from 0.
            return aValue == null || aValue == DBNull.Value ? (int?)null : Convert.ToInt32(aValue, CultureInfo.InvariantCulture);
        }

        private static string NullableText(object aValue)
        {
            // Uses the invariant culture because the text is parsed back as an invariant integer.
            return aValue == null || aValue == DBNull.Value ? string.Empty : Convert.ToString(aValue, CultureInfo.InvariantCulture);
        }

        private static string StrOf(object aValue)
        {
            // Uses the current culture because these strings are only shown as names.
            return aValue == null || aValue == DBNull.Value ? string.Empty : Convert.ToString(aValue, CultureInfo.CurrentCulture);
        }

        /// <summary>Zet een afbeelding om naar een WPF-afbeeldingsbron.</summary>
        public static RWMedia.ImageSource ToSource(RWImage aImage)
        {
            // No image gives no source, so HasPicture becomes false.
            if (aImage == null)
                return null;
            try
            {
                using (var stream = new System.IO.MemoryStream())
                {
                    // Copies the image into a new Bitmap and saves it as PNG into memory, so the
                    // WPF decoder reads a known format.
                    using (var bitmap = new System.Drawing.Bitmap(aImage))
                        bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                    // Rewound so the decoder reads from the start of the PNG data.
                    stream.Position = 0;
                    var source = new System.Windows.Media.Imaging.BitmapImage();
                    source.BeginInit();
                    // OnLoad makes BitmapImage read all the data during EndInit, which is why the
                    // stream can be disposed when the using block ends.
                    source.CacheOption = System.Windows.Media.Imaging.BitmapCacheOption.OnLoad;
                    source.StreamSource = stream;
                    source.EndInit();
                    // A frozen source is immutable and can be used from other threads.
                    source.Freeze();
                    return source;
                }
            }
            catch (Exception ex) { DebugLog.Warn("kalender: foto tonen: " + ex.Message, "Planner"); return null; }
        }

        /// <summary>Zet een keuze om naar een berichtkanaal; een ongeldige waarde wordt e-mail.</summary>
        internal static CalendarMessageChannel Channel(int aValue)
        {
            // Values inside the enum's range from Mail to MailAndSms are cast unchanged; anything
            // else, such as 0 or 7, becomes Mail.
            return aValue >= (int)CalendarMessageChannel.Mail && aValue <= (int)CalendarMessageChannel.MailAndSms
                ? (CalendarMessageChannel)aValue : CalendarMessageChannel.Mail;
        }
    }
}
