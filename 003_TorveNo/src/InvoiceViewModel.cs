/*
 * Backs an invoice editing screen. It loads a stored invoice, or starts a blank, prefilled or
 * copied document, into observable fields and collections, tracks edits, and on Save validates the
 * input, writes header, lines and payments back, then reloads. Edits go through property setters
 * that call Dirty. Every load path sets _loading while it fills fields, so loading never counts as
 * an edit. Totals, reverse-charge hints and summary texts are computed when read, and batches of
 * PropertyChanged calls (RaiseTotals, RaiseAll, RaisePeppol) refresh them. VAT-register and Peppol
 * calls run asynchronously and drop their result if another invoice was loaded meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Globalization;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.Logon;
using Colors = System.Windows.Media.Colors;

namespace TorveNo;

/// <summary>
/// The view model holds at most one invoice at a time. Setters act only when Set returns true, and
/// the view talks back through the Ask and Warn callbacks and the StateChanged, FocusRequested and
/// Deleted events.
/// </summary>
public class InvoiceViewModel : ObservableObject
{
    /// <summary>
    /// Source of permissions, lookup lists, parameters, factories and the current club. Most
    /// members use it without a null check.
    /// </summary>
    private readonly ConnectedUser _user;
    /// <summary>
    /// Read only when counterbooking, to get the POS point id.
    /// </summary>
    private readonly ClientSettings? _settings;
    /// <summary>
    /// Null means a new, unsaved document. Many Can* flags, captions and Save branch on this.
    /// </summary>
    private Invoice? _invoice;
    /// <summary>
    /// The dossier behind the document. It decides the allowed types, mandatory member and status,
    /// the default template and the allowed templates. It is changed only through SetRelation.
    /// </summary>
    private InvoiceRelation? _relation;
    /// <summary>
    /// Ids for list navigation. Kept only when there are more than one, so a single-id list falls
    /// back to dossier-wide navigation.
    /// </summary>
    private List<int>? _list;
    /// <summary>
    /// _loading stops Dirty and the zip-to-city lookup. _peppolSending locks editing while a send
    /// runs. _loadingReminders stops ReminderChosen while the reminder state is loaded. _navHidden
    /// hides navigation for prefilled and copied documents.
    /// </summary>
    private bool _loading, _dirty, _peppolSending, _loadingReminders, _dossierRemindersOn, _navHidden;
    private Member? _member;
    private DateTime? _validFrom, _validTo;
    private bool _noVat;
    /// <summary>
    /// The selected options. _type carries an InvoiceType in Id, while dossier, status and club
    /// carry int ids.
    /// </summary>
    private InvoiceOption? _dossier, _type, _status, _club;
    /// <summary>
    /// Red marks for invalid or missing input. Save clears them through ClearRed and sets them
    /// again per failing check.
    /// </summary>
    private bool _customerRed, _memberRed, _statusRed, _clubRed, _zipUnknown, _cityUnknown;

    /// <summary>
    /// Yes/no question to the user. Where it is null, the `?? false` checks treat every question as
    /// answered no.
    /// </summary>
    public Func<string, bool>? Ask;
    /// <summary>
    /// Warn is the only route by which failures reach the user. When it is null, errors are dropped
    /// without notice.
    /// </summary>
    public Action<string>? Warn, Info, NotAvailable;
    /// <summary>
    /// Raised after a type or status change and at the end of RaiseAll, so the view can recheck
    /// layout that depends on them.
    /// </summary>
    public event Action? StateChanged;
    /// <summary>
    /// Receives the key of the first missing field from Save: "customer", "member", "status" or
    /// "club".
    /// </summary>
    public event Action<string>? FocusRequested;
    /// <summary>
    /// Comes from the dossier. Without a dossier it is false.
    /// </summary>
    public bool StatusMandatory => _relation?.MandatoryStatus ?? false;

    /// <summary>
    /// Raised only after a confirmed, successful delete.
    /// </summary>
    public event Action? Deleted;

    /// <summary>
    /// The dataset whose STINVOICEPAYMENT table holds the payment rows wrapped by Payments. Adding,
    /// deleting and saving payments all go through this table. New replaces it, and Load swaps in
    /// the invoice's own dataset.
    /// </summary>
    private DLPos _data = new DLPos();

    /// <summary>
    /// Dossiers, Clubs, Employees, PayMethods and Reminders are filled once in FillLists.
    /// SetRelation may still add an inactive dossier to Dossiers, and Load may add an employee
    /// name.
    /// </summary>
    public ObservableCollection<InvoiceOption> Dossiers { get; } = new ObservableCollection<InvoiceOption>();
    public ObservableCollection<InvoiceOption> Types { get; } = new ObservableCollection<InvoiceOption>();
    public ObservableCollection<InvoiceOption> Statuses { get; } = new ObservableCollection<InvoiceOption>();
    public ObservableCollection<InvoiceOption> Clubs { get; } = new ObservableCollection<InvoiceOption>();
    public ObservableCollection<string> Employees { get; } = new ObservableCollection<string>();
    /// <summary>
    /// Fixed ids 0 (automatic), 1 (off for this invoice) and 2 (off for this customer).
    /// LoadReminderState and ReminderChosen rely on these exact ids.
    /// </summary>
    public ObservableCollection<InvoiceOption> Reminders { get; } = new ObservableCollection<InvoiceOption>();
    public ObservableCollection<InvoiceOption> PayMethods { get; } = new ObservableCollection<InvoiceOption>();
    /// <summary>
    /// Every change updates the line count, caption, counterbook flag and totals through the
    /// handler added in the constructor.
    /// </summary>
    public ObservableCollection<InvoiceLineVm> Lines { get; } = new ObservableCollection<InvoiceLineVm>();
    public ObservableCollection<InvoicePaymentVm> Payments { get; } = new ObservableCollection<InvoicePaymentVm>();
    public ObservableCollection<InvoiceMailVm> Mails { get; } = new ObservableCollection<InvoiceMailVm>();
    /// <summary>
    /// Filled from the semicolon-separated "vat_options" parameter.
    /// </summary>
    public List<string> VatOptions { get; } = new List<string>();

    /// <summary>
    /// Backing fields for the editable header. Setters coalesce null to "", so these are never
    /// null.
    /// </summary>
    private string _idText = "", _memberIdText = "", _memberName = "", _vat = "", _email = "", _street = "", _city = "", _zip = "",
                   _country = "", _customer = "", _refOurs = "", _refYours = "", _note = "", _employee = "", _template = "", _structuredMsg = "";
    private List<string> _zipCities = new List<string>();
    /// <summary>
    /// _peppolText holds the raw status code. _peppolIcon is an image path, and PeppolSummary and
    /// PeppolState also compare it with the error icon to tell that an error happened.
    /// </summary>
    private string _peppolText = "", _peppolTip = "", _peppolIcon = "", _reminderInfo = "";


    /// <summary>
    /// Only wires the handlers and fills the lookups. No document is shown until New, NewFor,
    /// NewCopy or Load is called.
    /// </summary>
    public InvoiceViewModel(ConnectedUser aUser, ClientSettings? aSettings)
    {
        _user = aUser;
        _settings = aSettings;

        // Line changes feed the caption, the count, the counterbook flag and all totals, including
        // the reverse-charge flags through RaiseTotals.
        Lines.CollectionChanged += (s, e) => { OnPropertyChanged(nameof(LineCount));
                                               OnPropertyChanged(nameof(LinesCaption));
                                               OnPropertyChanged(nameof(CanCounterbook));
                                               RaiseTotals(); };
        Payments.CollectionChanged += (s, e) => { OnPropertyChanged(nameof(PaymentCount));
                                                  OnPropertyChanged(nameof(PaymentsCaption)); RaiseTotals(); };
        // Any change to a property outside OverviewNames re-raises every overview property, so the
        // collapsed header cards stay current without each setter naming them. The early return on
        // those names prevents endless recursion, because raising them enters this handler again.
        // A null name is skipped too.
        PropertyChanged += (s, e) =>
        {
            if (e.PropertyName == null || OverviewNames.Contains(e.PropertyName))
            {
                return;
            }
            foreach (var lName in OverviewNames)
                OnPropertyChanged(lName);
        };
        // FillStatuses(null) at the end of FillLists lists only active statuses until a document
        // is loaded.
        FillLists();
    }

    private Employee? Emp => _user?.CurrentEmployee;

    /// <summary>
    /// 0 when there is no current club. Dossier, employee and parameter lookups then run against
    /// club 0.
    /// </summary>
    private int ClubId => _user?.CurrentClub?.Id ?? 0;

    /// <summary>
    /// A missing parameter, or one that throws, reads as "", so callers' TryParse falls back to
    /// their own defaults.
    /// </summary>
    private string Param(string aName)
    {
        try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
        catch { return string.Empty; }
    }

    /// <summary>
    /// Zero is formatted by hand as currency plus N2 of zero. Other values use the user's rounding
    /// helper. If either throws, a plain N2 string without currency is returned.
    /// </summary>
    private string Money(decimal aValue)
    {
        try { return aValue != decimal.Zero ? _user.RoundMoneyNoRuleCurrency(aValue) : string.Format("{0} {1:N2}", _user.Currency, decimal.Zero); }
        catch { return aValue.ToString("N2"); }
    }

    // ----- what is shown -----
    public bool CanView => Emp?.AllowInvoices ?? false;
    public bool CanUpdate => Emp?.AllowInvoiceUpdate ?? false;
    public bool ShowDelete => Emp?.AllowInvoiceDelete ?? false;
    /// <summary>
    /// Hidden for prefilled and copied documents (_navHidden), and for employees without search
    /// rights.
    /// </summary>
    public bool ShowNav => !_navHidden && (Emp?.AllowInvoicesSearch ?? false);

    public bool HasInvoice => _invoice != null;
    /// <summary>
    /// True while a Peppol send is running, and also when the stored invoice reports itself
    /// read-only.
    /// </summary>
    public bool IsReadOnly => _peppolSending || (_invoice?.IsReadOnly ?? false);
    public bool CanEditLocked => CanUpdate && !IsReadOnly;
    /// <summary>
    /// Checks the invoice's IsReadOnlyByPeppolOrStatus rather than IsReadOnly. For a new document
    /// (null invoice) only the update right and the send flag count.
    /// </summary>
    public bool CanEditCustomer => CanUpdate && !_peppolSending && !(_invoice?.IsReadOnlyByPeppolOrStatus ?? false);
    public bool CanSave => CanUpdate && _dirty && !_peppolSending;
    /// <summary>
    /// The `?? true` default makes a new, unsaved document never deletable.
    /// </summary>
    public bool CanDelete => HasInvoice && ShowDelete && !(_invoice?.IsReadOnlyByPeppolOrStatus ?? true);
    public bool CanEditLines => CanUpdate && !IsReadOnly;
    public bool CanEditPayments => CanUpdate;
    /// <summary>
    /// The id can only be typed before the first save. After that it comes from the stored invoice.
    /// </summary>
    public bool CanEditId => _invoice == null && (Emp?.AllowInvoiceChangeInvoiceId ?? false) && CanUpdate;
    /// <summary>
    /// Needs a new document and more than one dossier to pick from.
    /// </summary>
    public bool CanChangeDossier => _invoice == null && CanUpdate && Dossiers.Count > 1;

    public bool IsDirty => _dirty;

    /// <summary>
    /// Ignored while loading. Only the first change raises IsDirty and CanSave, because after that
    /// the flag stays true until a save, discard or reload.
    /// </summary>
    private void Dirty()
    {
        if (_loading) return;
        if (!_dirty)
        { _dirty = true; OnPropertyChanged(nameof(IsDirty)); OnPropertyChanged(nameof(CanSave)); }
    }

    // ----- lookups -----
    private void FillLists()
    {
        // Without a user, all lookups stay empty.
        if (_user == null) return;

        // Each lookup has its own try, so one failing source leaves the other lists filled. A
        // failing source simply stays empty.
        try
        {
            // Only active dossiers the current employee may use in the current club.
            foreach (InvoiceRelation lR in _user.InvoiceRelations)
                if (lR.Active && lR.HasClubAccess(ClubId, Emp))
                    Dossiers.Add(new InvoiceOption { Id = lR.Id, Text = lR.Description });
        }
        catch { }

        try
        {
            // Club ids of 0 or less are skipped.
            foreach (Club lClub in _user.Clubs)
                if (lClub.Id > 0 && lClub.Active)
                    Clubs.Add(new InvoiceOption { Id = lClub.Id, Text = lClub.Description });
        }
        catch { }

        try
        {
            // A blank first entry lets the employee be left empty.
            Employees.Add(string.Empty);
            // Sorted by full name, ignoring case.
            foreach (Employee lEmp in _user.Employees.Cast<Employee>().Where(e => e.Id > 0 && e.Active && e.HasClubAccess(ClubId))
                                                                       .OrderBy(e => e.FullName, StringComparer.OrdinalIgnoreCase))
                Employees.Add(lEmp.FullName);
        }
        catch { }

        try
        {
            // Pay method id 0 is a blank choice.
            PayMethods.Add(new InvoiceOption { Id = 0, Text = string.Empty });
            foreach (PayMethod lP in _user.PayMethods)
                PayMethods.Add(new InvoiceOption { Id = lP.Id, Text = lP.Description });
        }
        catch { }

        // Reminder options are added in id order 0, 1, 2.
        Reminders.Add(new InvoiceOption { Id = 0, Text = T.Or("lblreminderauto", "Automatisch") });
        Reminders.Add(new InvoiceOption { Id = 1, Text = T.Or("lblreminderoffinvoice", "Uit voor deze factuur") });
        Reminders.Add(new InvoiceOption { Id = 2, Text = T.Or("lblreminderoffcustomer", "Uit voor deze klant") });

        // Empty and whitespace entries are dropped. For example, "21; 6;;0" gives "21", "6" and
        // "0".
        foreach (string lVat in Param("vat_options").Split(';'))
            if (lVat.Trim().Length > 0) VatOptions.Add(lVat.Trim());

        FillStatuses(null);
    }

    /// Vullen met de ACTIEVE statussen (van de applicatie). Een reeds
    /// gekoppelde, maar inmiddels inactief gemaakte status komt nog bij,
    /// om ze niet stilzwijgend te verliezen bij het opslaan.
    private void FillStatuses(int? aCurrent)
    {
        // Rebuilt on every call. Load passes the invoice's status id so an inactive current status
        // remains selectable.
        Statuses.Clear();
        try
        {
            foreach (InvoiceStatus lS in _user.InvoiceStatusses)
            {
                // When aCurrent is null, int != null is always true, so every inactive status is
                // skipped.
                if (!lS.Active && lS.Id != aCurrent) continue;
                Statuses.Add(new InvoiceOption { Id = lS.Id, Text = lS.Description, Dot = StatusBrushOf(lS.Color) });
            }
        }
        catch { }
    }

    /// <summary>
    /// Takes a colour packed as 0xRRGGBB. For example, 0x3366CC gives R 51, G 102, B 204. The value
    /// 0 maps to the grey 156/163/175 that is also used when there is no status. The brush is
    /// frozen so one immutable instance can be shared.
    /// </summary>
    private static Brush StatusBrushOf(int aColor)
    {
        var lBrush = new SolidColorBrush(aColor == 0
            ? Color.FromRgb(156, 163, 175)
            : Color.FromRgb((byte)((aColor >> 16) & 0xFF), (byte)((aColor >> 8) & 0xFF), (byte)(aColor & 0xFF)));
        lBrush.Freeze();
        return lBrush;
    }

    /// <summary>
    /// Rebuilds Types from the dossier's allowed document types. A type that is not allowed is
    /// still listed when it equals aCurrent, so a stored document never loses its type. Without a
    /// dossier only Invoice is listed.
    /// </summary>
    private void FillTypes(InvoiceType? aCurrent)
    {
        Types.Clear();
        var lRelation = _relation;

        void Add(bool aAllowed, InvoiceType aType, string aKey)
        {
            if (aAllowed || aType == aCurrent)
                Types.Add(new InvoiceOption { Id = aType, Text = T.Get(aKey) });
        }

        Add(lRelation?.InvoiceType ?? true, InvoiceType.Invoice, "lblInvoice");
        Add(lRelation?.CreditNoteType ?? false, InvoiceType.CreditNote, "lblcreditnote");
        Add(lRelation?.QuoteType ?? false, InvoiceType.Quote, "lblquote");
        Add(lRelation?.ProformaType ?? false, InvoiceType.Proforma, "lblProformaInvoice");
        Add(lRelation?.OthersType ?? false, InvoiceType.Other, "lblothers");
        Add(lRelation?.SelfBillingType ?? false, InvoiceType.SelfBilling, "lblselfbillinginvoice");

        // Prefers the type already selected, then aCurrent, then the first listed type. For
        // example, with only Invoice and Quote allowed and no earlier selection, a CreditNote
        // passed as aCurrent is listed and selected.
        _type = Types.FirstOrDefault(t => Equals(t.Id, (_type?.Id ?? (object?)aCurrent)))
             ?? Types.FirstOrDefault();

        // Set through the field rather than the Type setter, so rebuilding the list neither marks
        // the document dirty nor raises StateChanged.
        OnPropertyChanged(nameof(Type));
    }

    // ----- editable header fields -----
    public string InvoiceIdText
    {
        get => _idText;
        // Trimmed before storing. A change recomputes the structured message, which only applies
        // to new documents.
        set { if (Set(ref _idText, (value ?? "").Trim(), nameof(InvoiceIdText))) { UpdateStructuredMsg(); Dirty(); } }
    }
    public string MemberIdText
    {
        get => _memberIdText;
        // Only stores the text. Resolving the member and filling the customer fields happens in
        // MemberEntered.
        set { if (Set(ref _memberIdText, (value ?? "").Trim(), nameof(MemberIdText))) Dirty(); }
    }
    public string MemberName { get => _memberName; private set => Set(ref _memberName, value ?? "", nameof(MemberName)); }
    public string VatNumber
    {
        get => _vat;
        set
        {
            // A change re-evaluates the red VAT mark and the reverse-charge flags, since both
            // depend on the number.
            if (Set(ref _vat, value ?? "", nameof(VatNumber)))
            {
                OnPropertyChanged(nameof(VatRed));
                RaiseReverseCharge();
                Dirty();
            }
        }
    }

    /// <summary>
    /// Marks that the customer has no VAT number. Turning it on clears VatNumber, which runs that
    /// setter and its Dirty as well.
    /// </summary>
    public bool NoVat
    {
        get => _noVat;
        set
        {
            // Set returns false when the value did not change, so nothing below runs twice.
            if (!Set(ref _noVat, value, nameof(NoVat))) return;
            if (value)
                VatNumber = string.Empty;
            OnPropertyChanged(nameof(VatRed));
            OnPropertyChanged(nameof(CanEditVat));
            RaiseReverseCharge();
            Dirty();
        }
    }

    public bool CanEditVat => CanEditCustomer && !_noVat;

    /// <summary>
    /// Red only when NoVat is off, a number was typed, the customer is editable, and validation
    /// fails. An empty number is never red here; Save checks that case separately.
    /// </summary>
    public bool VatRed
        => !_noVat
            && _vat.Trim().Length > 0 && CanEditCustomer && !SafeValidVat(_vat, _country);

    /// <summary>
    /// Belgian numbers ("BE", any case) use the modulo-97 check, and all others use the generic
    /// check. An exception counts as valid, so a failing check neither marks the field red nor
    /// blocks Save.
    /// </summary>
    private static bool SafeValidVat(string v, string country)
    {
        try
        {
            return string.Equals(country, "BE", StringComparison.OrdinalIgnoreCase)
                ? ClubUtilities.CheckVATNbrModulo97(v)
                : ClubUtilities.IsValidVat(v);
        }
        catch { return true; }
    }

    public string Email { get => _email; set { if (Set(ref _email, value ?? "", nameof(Email))) Dirty(); } }
    public string Street { get => _street; set { if (Set(ref _street, value ?? "", nameof(Street))) Dirty(); } }
    /// <summary>
    /// A non-empty name clears its red mark and updates the header title and the customer summary.
    /// </summary>
    public string Customer { get => _customer; set { if (Set(ref _customer, value ?? "", nameof(Customer))) { if (_customer.Length > 0) CustomerRed = false; OnPropertyChanged(nameof(SummaryCustomer)); OnPropertyChanged(nameof(HeaderTitle)); Dirty(); } } }

    public string RefOurs { get => _refOurs; set { if (Set(ref _refOurs, value ?? "", nameof(RefOurs))) Dirty(); } }
    public string RefYours { get => _refYours; set { if (Set(ref _refYours, value ?? "", nameof(RefYours))) Dirty(); } }
    public string Note { get => _note; set { if (Set(ref _note, value ?? "", nameof(Note))) Dirty(); } }

    public DateTime? ValidFrom { get => _validFrom; set { if (Set(ref _validFrom, value, nameof(ValidFrom))) Dirty(); } }
    public DateTime? ValidTo { get => _validTo; set { if (Set(ref _validTo, value, nameof(ValidTo))) Dirty(); } }
    public string EmployeeText { get => _employee; set { if (Set(ref _employee, value ?? "", nameof(EmployeeText))) Dirty(); } }
    /// <summary>
    /// The country takes part in VAT validation and in the reverse-charge decision, so both are
    /// raised again.
    /// </summary>
    public string Country { get => _country; set { if (Set(ref _country, value ?? "", nameof(Country))) { OnPropertyChanged(nameof(VatRed)); RaiseReverseCharge(); Dirty(); } } }
    /// <summary>
    /// Private: filled from the id on new documents and from the stored invoice on loaded ones.
    /// </summary>
    public string StructuredMsg { get => _structuredMsg; private set => Set(ref _structuredMsg, value ?? "", nameof(StructuredMsg)); }

    // ----- dropdown selections -----
    public InvoiceOption? Dossier
    {
        get => _dossier;
        set
        {
            // Does nothing while loading or for a null value. A dossier that fails to construct
            // keeps the previous relation. In both cases the template is reset to the current
            // dossier's default.
            if (!Set(ref _dossier, value, nameof(Dossier)) || _loading || value == null) return;
            try { SetRelation(new InvoiceRelation(_user, (int)value.Id)); } catch { }
            _template = _relation?.DefaultTemplate ?? string.Empty; Dirty();
        }
    }

    public InvoiceOption? Type
    {
        get => _type;
        set
        {
            // Type decides whether Peppol is shown and feeds the header and summary texts.
            if (Set(ref _type, value, nameof(Type)))
            {
                OnPropertyChanged(nameof(ShowPeppol));
                OnPropertyChanged(nameof(SummaryType));
                OnPropertyChanged(nameof(HeaderTitle));
                StateChanged?.Invoke();
                Dirty();
            }
        }
    }
    public InvoiceOption? Status
    {
        get => _status;
        set
        {
            // Picking any status clears its red mark.
            if (Set(ref _status, value, nameof(Status)))
            {
                if (value != null) StatusRed = false;
                OnPropertyChanged(nameof(StatusBrush));
                OnPropertyChanged(nameof(StatusText));
                OnPropertyChanged(nameof(StatusTextBrush));
                StateChanged?.Invoke();
                Dirty();
            }
        }
    }
    public InvoiceOption? Club
    {
        get => _club;
        // The club takes part in the seller-country lookup, so the reverse-charge flags are raised
        // again.
        set { if (Set(ref _club, value, nameof(Club))) { if (value != null) ClubRed = false; RaiseReverseCharge(); Dirty(); } }
    }

    /// Het land waarop de btw-berekening van dit document steunt — op opgeslagen
    /// documenten dat van de verkoper, anders dat van de club.
    private string SellerCountry
    {
        get
        {
            try
            {
                // A stored document keeps the seller country recorded on the invoice, so changing
                // the club later does not change its VAT basis.
                if (_invoice != null) return _invoice.SellerCountryCode;
                // Uses the selected club's id, or the current club when nothing usable is
                // selected.
                int lClub = _club?.Id is int li ? li : ClubId;
                string? lCountry = _user.Clubs.FindByClubId(lClub)?.CountryCode;
                // An unknown or empty club country, or any exception, falls back to "BE".
                return string.IsNullOrWhiteSpace(lCountry) ? "BE" : lCountry;
            }
            catch
            {
                return "BE";
            }
        }
    }

    public bool IsReverseCharge
    {
        get
        {
            if (_noVat) return false; // expliciet geen btw-nr.
            // The rule lives in Invoice.IsReverseChargeFor, which gets the seller country, the
            // customer country and the VAT number. An exception means no reverse charge.
            try { return Invoice.IsReverseChargeFor(SellerCountry, _country, _vat); }
            catch { return false; }
        }
    }

    /// <summary>
    /// True when at least one line has a VAT rate and every line with a rate has zero. For example,
    /// rates 0, 0 and empty give true. Rates 0 and 21 give false. Only empty rates give false.
    /// </summary>
    public bool ReverseChargeApplied => IsReverseCharge && Lines.Any(l => l.Vat.HasValue)
                                        && !Lines.Any(l => l.Vat.HasValue && l.Vat.Value != decimal.Zero);

    public string ReverseChargeText => ReverseChargeApplied
        ? T.Or("lblReverseCharge", "Btw verlegd")
        : T.Or("lblReverseChargeSuggest", "Btw verlegd?");

    /// <summary>
    /// Shown while reverse charge applies and at least one editable line still has a non-zero rate.
    /// </summary>
    public bool ShowReverseChargeHint => IsReverseCharge && CanEditLines
                                         && Lines.Any(l => l.Vat.HasValue && l.Vat.Value != decimal.Zero);

    public bool ReverseChargeVatInvalid => IsReverseCharge && VatRed;

    /// <summary>
    /// Sets every non-zero rate to 0 and records the user's choice, so lines added later also start
    /// at 0 through NewLinesAtZero.
    /// </summary>
    public void ApplyReverseCharge()
    {
        foreach (var lLine in Lines.Where(l => l.Vat.HasValue && l.Vat.Value != decimal.Zero).ToList())
            lLine.Vat = 0;
        _reverseChargeChosen = true;
        RaiseReverseCharge();
        RaiseTotals();
        Dirty();
    }

    /// <summary>
    /// Set only in ApplyReverseCharge. NewLinesAtZero reads it.
    /// </summary>
    private bool _reverseChargeChosen;

    /// Nieuwe regels op 0, op voorwaarde dat de gebruiker de beslissing heeft
    /// genomen of alle regels al op 0 staan.
    private bool NewLinesAtZero => IsReverseCharge && (_reverseChargeChosen || ReverseChargeApplied);

    /// <summary>
    /// The five reverse-charge properties are all computed on read, so any input they depend on
    /// must call this.
    /// </summary>
    private void RaiseReverseCharge()
    {
        foreach (var i in new[] { nameof(IsReverseCharge), nameof(ReverseChargeApplied), nameof(ReverseChargeText),
                                  nameof(ShowReverseChargeHint), nameof(ReverseChargeVatInvalid) })
            OnPropertyChanged(i);
    }
    public string Zip
    {
        get => _zip;
        set
        {
            // While loading, the city lookup and the red mark are skipped, so stored addresses
            // stay exactly as saved.
            if (Set(ref _zip, value ?? "", nameof(Zip)))
            {
                if (!_loading)
                {
                    var lCities = CitiesForZip(_zip);
                    // Red only for a non-empty zip with no known city.
                    ZipUnknown = _zip.Length > 0 && lCities.Count == 0;
                    // Only the first city is compared. For example, if the zip has cities "X" and
                    // "Y" and City is "y", City becomes "X". City is written through its field,
                    // and Dirty below covers the change.
                    if (lCities.Count > 0 && !string.Equals(_city, lCities[0], StringComparison.OrdinalIgnoreCase))
                    {
                        _city = lCities[0];
                        OnPropertyChanged(nameof(City));
                        CityUnknown = false;
                    }
                    ZipCities = lCities;
                }
                Dirty();
            }
        }
    }

    public string City { get => _city; set { if (Set(ref _city, value ?? "", nameof(City))) Dirty(); } }

    /// <summary>
    /// An empty city clears the mark. A city not in the list is marked unknown only when the
    /// address country equals the current club's country, which defaults to "BE".
    /// </summary>
    public void CityValidated()
    {
        if (_city.Length == 0) { CityUnknown = false; return; }

        City? lFound = null;
        try { lFound = _user.Cities.FirstOrDefault(c => string.Equals(c.Name, _city, StringComparison.OrdinalIgnoreCase)); }
        catch { }
        CityUnknown = lFound == null && string.Equals(_country, _user?.CurrentClub?.CountryCode ?? "BE", StringComparison.OrdinalIgnoreCase);

        // A known city whose zip differs pulls in its zip. Zip is set under _loading so its setter
        // does not replace the city with the first city of that zip. The zip mark, the city list
        // and Dirty are then done here, because the setter skipped them.
        if (lFound != null && _zip != lFound.Zip)
        {
            _loading = true; try { Zip = lFound.Zip; } finally { _loading = false; }
            var lCities = CitiesForZip(_zip);
            ZipUnknown = _zip.Length > 0 && lCities.Count == 0;
            ZipCities = lCities;
            Dirty();
        }
    }

    /// Alle gemeentes met deze postcode.
    private List<string> CitiesForZip(string aZip)
    {
        // Blank input returns an empty list without touching the city data.
        if (string.IsNullOrWhiteSpace(aZip)) return new List<string>();
        try
        {
            // Compares the trimmed zip exactly and drops duplicate names. Any exception gives an
            // empty list.
            return _user.Cities.Where(c => c.Zip == aZip.Trim()).Select(c => c.Name).Distinct().ToList();
        }
        catch { return new List<string>(); }
    }

    /// <summary>
    /// A changed list also raises ZipCityCount.
    /// </summary>
    public List<string> ZipCities { get => _zipCities; private set { if (Set(ref _zipCities, value, nameof(ZipCities))) OnPropertyChanged(nameof(ZipCityCount)); } }
    /// Het aantal keuzes naast de postcode. Onzichtbaar bij één of geen.
    public string ZipCityCount => _zipCities.Count > 1 ? $"[{_zipCities.Count}]" : string.Empty;

    // ----- red-marking (invalid input) -----
    public bool CustomerRed { get => _customerRed; private set => Set(ref _customerRed, value, nameof(CustomerRed)); }
    public bool MemberRed { get => _memberRed; private set => Set(ref _memberRed, value, nameof(MemberRed)); }
    public bool StatusRed { get => _statusRed; private set => Set(ref _statusRed, value, nameof(StatusRed)); }
    public bool ClubRed { get => _clubRed; private set => Set(ref _clubRed, value, nameof(ClubRed)); }
    /// <summary>
    /// Both unknown flags feed AddressInvalid, so each setter raises it.
    /// </summary>
    public bool ZipUnknown { get => _zipUnknown; private set { if (Set(ref _zipUnknown, value, nameof(ZipUnknown))) OnPropertyChanged(nameof(AddressInvalid)); } }
    public bool CityUnknown { get => _cityUnknown; private set { if (Set(ref _cityUnknown, value, nameof(CityUnknown))) OnPropertyChanged(nameof(AddressInvalid)); } }
    public bool AddressInvalid => _zipUnknown || _cityUnknown;

    /// <summary>
    /// Only for new documents. For example, a typed id "125" gives the message computed from 125.
    /// An empty, zero, negative or non-numeric id, or an exception, clears it.
    /// </summary>
    private void UpdateStructuredMsg()
    {
        if (_invoice != null) return; // existing: structured msg comes from the invoice
        try
        {
            StructuredMsg = int.TryParse(_idText, out int lId) && lId > 0
                ? ClubUtilities.CalculatedStructuredMsg(lId)
                : string.Empty;
        }
        catch { StructuredMsg = string.Empty; }
    }

    /// <summary>
    /// Appends a line with today's short date (current culture) and the employee's initials. For
    /// example, note "abc" with initials "XY" becomes "abc", a newline, then "&lt;date&gt; -XY- ".
    /// The Note setter marks the document dirty.
    /// </summary>
    public void AppendNote()
    {
        string lInitials = string.Empty;
        try { lInitials = Emp?.Initials ?? string.Empty; } catch { }
        string lAdd = $"{DateTime.Today:d} -{lInitials}- ";
        Note = string.IsNullOrEmpty(_note) ? lAdd : _note + Environment.NewLine + lAdd;
    }

    // ----- summary texts -----
    public string TabCaption
    {
        // New documents show the new-document label. Stored ones show the first letter of the type
        // text in upper case plus the id, so type text "offerte" and id 42 give "O42".
        get
        {
            if (_invoice == null) return T.Or("lblnew", "Nieuw");
            string lTypeName = _type?.Text ?? string.Empty;
            return (lTypeName.Length > 0 ? lTypeName.Substring(0, 1).ToUpper() : string.Empty) + _invoice.Id.ToString();
        }
    }
    public string SummaryType => _type?.Text ?? string.Empty;
    public string SummaryId => _invoice != null ? _invoice.Id.ToString() : T.Or("lblnew", "Nieuw");
    public string SummaryCustomer => _customer;
    public string StatusText => _status?.Text ?? string.Empty;
    /// <summary>
    /// Grey when no status is selected.
    /// </summary>
    public Brush StatusBrush => _status?.Dot ?? StatusBrushOf(0);
    /// <summary>
    /// Picks white or black text from the status colour's weighted luma. For example, the default
    /// grey 156/163/175 gives 0.299*156 + 0.587*163 + 0.114*175 = 162.3, which is 140 or more, so
    /// the text is black.
    /// </summary>
    public Brush StatusTextBrush
    {
        get
        {
            var lColor = (StatusBrush as SolidColorBrush)?.Color ?? Colors.Gray;
            double lLuma = 0.299 * lColor.R + 0.587 * lColor.G + 0.114 * lColor.B;
            return lLuma < 140 ? Brushes.White : Brushes.Black;
        }
    }

    /// <summary>
    /// The customer part is added only when the customer name is not blank.
    /// </summary>
    public string HeaderTitle
    {
        get
        {
            if (_invoice == null) return T.Or("lblNewInvoice", "Nieuw document");
            string lKind = _type?.Text ?? T.Or("lbldocument", "Document");
            return !string.IsNullOrWhiteSpace(_customer)
                ? $"{lKind} {_invoice.Id} | {_customer}"
                : $"{lKind} {_invoice.Id}";
        }
    }

    /// <summary>
    /// Empty for new documents, and also when formatting the creation time throws.
    /// </summary>
    public string CreatedHeaderText
    {
        get
        {
            if (_invoice == null) return string.Empty;
            try
            {
                return T.Or("lblCreated", "Aangemaakt") + " " + _invoice.CreatedOn.ToString("dd/MM/yyyy HH:mm");
            }
            catch { return string.Empty; }
        }
    }

    /// De kop op het adressenvak.
    public string SectionAddress => T.Or("lbladdress", "Adres").ToUpper();

    /// <summary>
    /// A count of 0 shows only the text. For example, a count of 3 gives "text (3)".
    /// </summary>
    private static string Caption(string aText, int aCount) =>
        aCount > 0 ? $"{aText} ({aCount})" : aText;

    public string LinesCaption => Caption(T.Or("lblinvoicelines", "Factuurregels"), Lines.Count);
    public string PaymentsCaption => Caption(T.Or("NODEPAYS", "Betalingen"), Payments.Count);
    public string MailsCaption => Caption(T.Or("lblemail", "E-mail"), Mails.Count);

    /// Verzonden naar Peppol → de bedragen van de factuur zelf.
    private (decimal Amount, decimal Vat) Computed()
    {
        // Once sent to Peppol, the stored amounts are shown, so totals stay equal to what was
        // sent. Otherwise the totals are computed from the current lines. Amount includes VAT, as
        // VatBaseText subtracts Vat from it.
        if (_invoice != null && _invoice.IsSentToPeppol)
            return (_invoice.Amount, _invoice.VatAmount);
        return InvoiceLineCalc.Totals(Lines.Select(l => new InvoiceLineCalc.Line(l.Quantity, l.UnitPrice, l.Vat, l.Discount)));
    }

    /// <summary>
    /// Sums every payment VM, negative amounts included.
    /// </summary>
    private decimal Paid => Payments.Sum(p => p.Amount);

    /// Btw-grondslag (excl. btw).
    public string VatBaseText => Money(Computed().Amount - Computed().Vat);
    /// <summary>
    /// Each of these getters calls Computed again, so totals always follow the current lines.
    /// </summary>
    public string VatText => Money(Computed().Vat);
    public string TotalText => Money(Computed().Amount);
    public string RemainderText => Money(Computed().Amount - Paid);
    /// <summary>
    /// The remainder is rounded to cents first. For example, 0.004 rounds to 0.00 and is not red,
    /// while 0.006 rounds to 0.01 and is red. Overpayment (a negative remainder) is never red.
    /// </summary>
    public bool RemainderRed => Math.Round(Computed().Amount - Paid, 2) > 0; // rood tot (bijna) betaald

    public int LineCount => Lines.Count;
    public int PaymentCount => Payments.Count;
    public int MailCount => Mails.Count;
    public string PaidText => Money(Paid);
    /// <summary>
    /// Settled means not red, so an overpaid document also counts as settled.
    /// </summary>
    public bool IsSettled => !RemainderRed;

    // ----- header-card summaries -----
    public string AddressSummary
    {
        // Street and "zip city" joined by a comma, with empty parts dropped. For example, "Main
        // 1", "1000" and an empty city give "Main 1, 1000". When everything is empty the result is
        // "-".
        get
        {
            string lCityLine = (_zip + " " + _city).Trim();
            string lAll = string.Join(", ", new[] { _street.Trim(), lCityLine }.Where(s => s.Length > 0));
            return lAll.Length > 0 ? lAll : "-";
        }
    }
    /// <summary>
    /// The flag brush comes from the country code.
    /// </summary>
    public Brush CountryFlag => CountryFlags.Get(_country);

    public string PeppolSummary
    {
        get
        {
            // Empty for new documents, which have no Peppol state.
            if (_invoice == null) return string.Empty;
            string lCode = (_peppolText ?? string.Empty).Trim();
            // With no status code, the error icon means a validation or refresh error was
            // recorded. Otherwise the document was simply not sent.
            if (lCode.Length == 0) return _peppolIcon == "Invoices/Error64.png" ? T.Or("lblError", "Fout") : T.Or("lblNotSent", "Niet verstuurd");
            if (lCode.Equals("sent", StringComparison.OrdinalIgnoreCase))
            {
                // dd/MM HH:mm met fallback — formatering mag de header nooit breken
                try { return $"{T.Or("lblSent", "Verstuurd")} {_invoice.PeppolSentOn:dd/MM HH:mm}".Trim(); }
                catch { return T.Or("lblSent", "Verstuurd"); }
            }
            // Any other status code is shown as stored.
            return lCode; // created / not-registered / send-error meteen leesbaar
        }
    }
    /// <summary>
    /// 2 for error, 1 for sent, 0 otherwise. The error icon wins even when the text says "sent".
    /// </summary>
    public int PeppolState => _peppolIcon == "Invoices/Error64.png" ? 2
        : ((_peppolText ?? string.Empty).Equals("sent", StringComparison.OrdinalIgnoreCase) ? 1 : 0);

    public bool HasNote => (_note ?? string.Empty).Trim().Length > 0;

    /// <summary>
    /// Shows the first non-empty line of the note, cut to 40 characters. " …" is appended whenever
    /// anything was left out. For example, "Call back\nre invoice" gives "Call back …".
    /// </summary>
    public string NotePreview
    {
        get
        {
            string lText = (_note ?? string.Empty).Trim();
            if (lText.Length == 0) return string.Empty;
            string lFirst = lText.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)[0].Trim();
            if (lFirst.Length > 40) lFirst = lFirst.Substring(0, 40).TrimEnd();
            return lFirst.Length >= lText.Length ? lFirst : lFirst + " …";
        }
    }

    /// <summary>
    /// Customer, type and id (or the new-document label), start date, and open amount or paid
    /// label, joined with " · ". Customer and date are left out when empty.
    /// </summary>
    public string CollapsedSummary
    {
        get
        {
            var lParts = new List<string>();
            if (!string.IsNullOrWhiteSpace(_customer)) lParts.Add(_customer.Trim());
            lParts.Add(_invoice != null ? $"{_type?.Text ?? T.Or("lbldocument", "Document")} {_invoice.Id}" : T.Or("lblNewInvoice", "Nieuw document"));
            if (_validFrom.HasValue) lParts.Add(_validFrom.Value.ToString("dd/MM/yyyy"));
            lParts.Add(RemainderRed ? RemainderText + " " + T.Or("lblOpenShort", "open") : T.Or("lblpaid", "Betaald"));
            return string.Join(" · ", lParts);
        }
    }

    /// <summary>
    /// All totals are computed on read, and the reverse-charge flags depend on line rates, so both
    /// groups are raised together.
    /// </summary>
    private void RaiseTotals()
    {
        foreach (var lName in new[] { nameof(VatBaseText), nameof(VatText), nameof(TotalText), nameof(RemainderText), nameof(RemainderRed) })
            OnPropertyChanged(lName);
        RaiseReverseCharge();
    }

    /// <summary>
    /// Refreshes every computed property after a whole document was loaded or reset, followed by
    /// the totals, the navigation flags and StateChanged.
    /// </summary>
    private void RaiseAll()
    {
        foreach (var lName in new[] { nameof(HasInvoice), nameof(StatusMandatory), nameof(IsReadOnly), nameof(CanEditLocked), nameof(CanEditCustomer), nameof(CanSave), nameof(CanDelete), nameof(CanEditLines), nameof(CanEditPayments), nameof(CanEditId), nameof(CanChangeDossier), nameof(CanEditVat), nameof(VatRed),
                                       nameof(TabCaption), nameof(SummaryType), nameof(SummaryId), nameof(SummaryCustomer), nameof(StatusText), nameof(StatusBrush), nameof(MailCount),
                                       nameof(ShowPeppol), nameof(PeppolText), nameof(PeppolTip), nameof(PeppolIcon), nameof(CanSendPeppol), nameof(IsDirty), nameof(ReminderInfo), nameof(CanChangeReminder), nameof(ShowNav), nameof(DossierName), nameof(CanCounterbook),
                                       nameof(StatusTextBrush), nameof(HeaderTitle), nameof(CreatedHeaderText),
                                       nameof(LinesCaption), nameof(PaymentsCaption), nameof(MailsCaption) })
            OnPropertyChanged(lName);
        RaiseTotals();
        RaiseNav();
        StateChanged?.Invoke();
    }

    /// <summary>
    /// FillTypes runs first, so the type list follows the dossier's rules while keeping the current
    /// type.
    /// </summary>
    private void SetRelation(InvoiceRelation? aRelation)
    {
        _relation = aRelation;
        FillTypes(_type?.Id as InvoiceType?);

        // ook een gearchiveerd dossier van dit document mag erin
        if (aRelation != null && !Dossiers.Any(d => (int)d.Id == aRelation.Id))
            Dossiers.Add(new InvoiceOption { Id = aRelation.Id, Text = aRelation.Description });

        // Set through the field, not the Dossier setter, which would reset the template and mark
        // the document dirty.
        _dossier = aRelation == null ? null : Dossiers.FirstOrDefault(d => (int)d.Id == aRelation.Id);
        OnPropertyChanged(nameof(Dossier));
    }

    /// <summary>
    /// Returns the first dossier whose relation constructs without an exception, or null when none
    /// does.
    /// </summary>
    private InvoiceRelation? FirstDossier()
    {
        foreach (InvoiceOption lOption in Dossiers)
        {
            try { return new InvoiceRelation(_user, (int)lOption.Id); }
            catch { }
        }
        return null;
    }

    /// <summary>
    /// Resets the screen to an empty new document in the given dossier, or in the first usable one.
    /// Everything runs under _loading, so no setter marks the document dirty or looks up zips. The
    /// dirty flag is then cleared explicitly.
    /// </summary>
    public void New(InvoiceRelation? aRelation = null)
    {
        _loading = true;
        try
        {
            _invoice = null;
            _member = null;
            // A fresh dataset, so payment rows of the previous invoice are never saved with the
            // new one.
            _data = new DLPos();

            SetRelation(aRelation ?? FirstDossier());
            _template = _relation?.DefaultTemplate ?? string.Empty;
            // A new document lists only active statuses.
            FillStatuses(null);

            // The first type the dossier allows, set directly for the same reason as in FillTypes.
            _type = Types.FirstOrDefault();
            OnPropertyChanged(nameof(Type));
            // Chained assignment: each setter receives the empty string. NoVat is reset so the VAT
            // number can be entered.
            InvoiceIdText = MemberIdText = VatNumber = string.Empty; Email = Street = Zip = City = Customer = Note = RefYours = RefOurs = string.Empty; MemberName = string.Empty; NoVat = false;
            EmployeeText = Emp?.FullName ?? string.Empty;
            // Country defaults to the current club's country, or "BE".
            Country = _user?.CurrentClub?.CountryCode ?? "BE";
            // The current club, else the only club when exactly one exists, else no club. Save
            // then marks the club as missing.
            Club = Clubs.FirstOrDefault(c => (int)c.Id == ClubId) ?? (Clubs.Count == 1 ? Clubs[0] : null);
            ValidFrom = DateTime.Today;
            ValidTo = DefaultValidUntil(DateTime.Today);
            // May be null when no active initial status exists.
            Status = InitialStatus();
            StructuredMsg = string.Empty;
            _peppolText = string.Empty;
            Lines.Clear(); Payments.Clear(); Mails.Clear();
            ClearRed();
            // With no invoice this only selects the first reminder option and clears the info
            // text.
            LoadReminderState();
        }
        finally { _loading = false; }
        // Cleared after the try, since a document that was edited before is now replaced.
        _dirty = false;
        RaiseAll();
    }

    /// <summary>
    /// For example, the parameter "30" gives aFrom + 30 days. An empty or non-numeric value gives
    /// aFrom + 1 month.
    /// </summary>
    private DateTime DefaultValidUntil(DateTime aFrom)
    {
        return int.TryParse(Param("invoice_days_valid_until"), out int lDays)
            ? aFrom.AddDays(lDays)
            : aFrom.AddMonths(1);
    }

    /// <summary>
    /// Returns the first active status flagged as initial, but only if it is in Statuses.
    /// Otherwise, or on an exception, null.
    /// </summary>
    private InvoiceOption? InitialStatus()
    {
        try
        {
            foreach (InvoiceStatus lStatus in _user.InvoiceStatusses)
                if (lStatus.Active && lStatus.IsInitial)
                    return Statuses.FirstOrDefault(o => (int)o.Id == lStatus.Id);
        }
        catch { }
        return null;
    }

    public string DossierName => _relation?.Description ?? string.Empty;

    /// <summary>
    /// Starts a document from prefill data on top of New and hides navigation. Company details of
    /// the member win over personal ones when they are not empty. The company e-mail is used only
    /// when it contains "@".
    /// </summary>
    public void NewFor(InvoicePrefill? aPrefill)
    {
        string S(string? aValue) => aValue ?? string.Empty;

        New(aPrefill?.Relation);
        _navHidden = true;

        // Without prefill data the blank document stays as New left it. RaiseAll is called again
        // so ShowNav picks up the hidden navigation.
        if (aPrefill == null) { RaiseAll(); return; }

        // Under _loading the setters skip Dirty and the zip lookup. That is why ZipCities is
        // filled by hand at the end.
        _loading = true;
        try
        {
            if (aPrefill.Member is Member lMember)
            {
                Customer = S(lMember.CompanyName).Length > 0 ? lMember.CompanyName : S(lMember.FullName);
                Street = S(lMember.CompanyAddress).Length > 0 ? lMember.CompanyAddress : S(lMember.AddressLine);
                Zip = S(lMember.CompanyZip).Length > 0 ? lMember.CompanyZip : S(lMember.Zip);
                City = S(lMember.CompanyCity).Length > 0 ? lMember.CompanyCity : S(lMember.City);
                Email = S(lMember.CompanyEmail).Contains("@") ? lMember.CompanyEmail : S(lMember.EmailAddress);
                VatNumber = S(lMember.CompanyVAT);
                MemberIdText = lMember.MemberId.ToString();
                _member = lMember;
                MemberName = S(lMember.FullName);
            }

            Note = string.Empty;
            RefOurs = S(aPrefill.RefOurs);
            // An owner id that matches no club keeps the club New chose.
            if (aPrefill.OwnerId is int lOwnerId)
                Club = Clubs.FirstOrDefault(c => (int)c.Id == lOwnerId) ?? Club;

            foreach (InvoicePrefillLine lLine in aPrefill.Lines)
            {
                var lNewLine = new InvoiceLineVm();
                lNewLine.Load(string.Empty, lLine.Description, lLine.Quantity, lLine.UnitPrice, lLine.Vat);
                // Index -1 appends, keeping the prefill order.
                AddLineVm(lNewLine, -1);
            }

            foreach (InvoicePrefillPayment lPayment in aPrefill.Payments)
            {
                // Payment rows get a null invoice id here. Save stamps the real id once the
                // invoice exists.
                DLPos.STINVOICEPAYMENTRow lRow = _data.STINVOICEPAYMENT.NewSTINVOICEPAYMENTRow();
                lRow.Setinvoice_idNull();
                lRow.amount = lPayment.Amount;
                lRow.pay_id = lPayment.PayMethodId;
                lRow.created_on = lPayment.CreatedOn;
                lRow.created_by = S(lPayment.CreatedBy);
                lRow.note = S(lPayment.Note);
                _data.STINVOICEPAYMENT.AddSTINVOICEPAYMENTRow(lRow);
                AddPaymentVm(new InvoicePaymentVm(lRow));
            }

            ZipCities = CitiesForZip(_zip);
        }
        finally { _loading = false; }

        // A prefilled document counts as unsaved, so leaving it triggers the save question.
        _dirty = true;
        RaiseAll();
    }

    /// <summary>
    /// Starts a new document in aRelation from a stored one. It copies customer, address,
    /// references, club, template and lines, but not payments, status, dates or note. It returns
    /// false, after warning, when the source cannot be loaded or its dossier is not accessible.
    /// </summary>
    public bool NewCopy(int aSourceId, InvoiceRelation aRelation)
    {
        if (!CanView) return false;

        Invoice lSource;
        // A business-layer exception is reported as "not found". Other exceptions show their
        // message.
        try { lSource = new Invoice(_user, aSourceId); }
        catch (BLException) { Warn?.Invoke(T.Get("msgInvoiceNotFound", aSourceId.ToString())); return false; }
        catch (Exception lEx) { Warn?.Invoke(lEx.Message); return false; }

        InvoiceRelation? lSourceRelation = null;
        try { lSourceRelation = lSource.Relation; }
        catch { }
        // A source whose dossier cannot be read skips this access check.
        if (lSourceRelation != null && !lSourceRelation.HasClubAccess(ClubId, Emp))
        {
            Warn?.Invoke(T.Get("msgNoAccessTo", lSourceRelation.Description));
            return false;
        }

        New(aRelation);
        _navHidden = true;
        _loading = true;
        try
        {
            int lMemberId = lSource.MemberId;
            MemberIdText = lMemberId > 0 ? lMemberId.ToString() : string.Empty;
            _member = null;
            MemberName = string.Empty;
            if (lMemberId > 0)
            {
                // A member that fails to load leaves the id text filled but no name shown.
                try { _member = new Member(_user, lMemberId, false, 0); MemberName = _member.FullName; }
                catch { }
            }

            VatNumber = lSource.VatNumber ?? string.Empty;
            Email = lSource.Email ?? string.Empty; Street = lSource.Street ?? string.Empty;
            Zip = lSource.Zip ?? string.Empty; City = lSource.City ?? string.Empty;
            // An empty source country falls back to the current club's country, or "BE".
            Country = !string.IsNullOrEmpty(lSource.CountryCode) ? lSource.CountryCode : (_user?.CurrentClub?.CountryCode ?? "BE");
            Customer = lSource.Customer ?? string.Empty;
            RefOurs = lSource.RefOurs ?? string.Empty;
            RefYours = lSource.RefYours ?? string.Empty;
            Club = Clubs.FirstOrDefault(c => (int)c.Id == lSource.OwnerId) ?? Club;
            _template = CopyTemplate(lSource.Template ?? string.Empty);

            // Lines are copied in stored sequence order into new line VMs.
            foreach (DLPos.STINVOICELINERow lRow in lSource.LinesAndPayments.STINVOICELINE.OrderBy(r => r.line_seq_no))
                AddLineVm(InvoiceLineVm.From(lRow), -1);

            ZipCities = CitiesForZip(_zip);
        }
        finally { _loading = false; }

        // Marked dirty so the copy is not lost without a question.
        _dirty = true;
        RaiseAll();
        return true;
    }

    /// Háár template, maar enkel als ze nog een geldig rapport voor háár dossier
    /// is — anders haar dossierstandaard.
    private string CopyTemplate(string aOriginal)
    {
        // An empty original template, or one that is not allowed, gives the dossier's default
        // template.
        string lDefault = _relation?.DefaultTemplate ?? string.Empty;
        if (aOriginal.Length == 0) return lDefault;

        try
        {
            // The dossier's semicolon-separated template list, upper-cased. An empty list allows
            // every active invoice report.
            var lAllowed = (_relation?.Templates ?? string.Empty).Split(';')
                                                                 .Where(t => t.Length > 0)
                                                                 .Select(t => t.ToUpper())
                                                                 .ToList();
            foreach (Report lReport in _user.Reports)
            {
                // The report description must equal the original exactly, while the allowed-list
                // check ignores case. For example, list "A;b" and an active invoice report "B"
                // keep "B".
                if (!lReport.Active || lReport.ReportType != ReportType.Invoice || lReport.Description != aOriginal)
                    continue;
                if (lAllowed.Count == 0 || lAllowed.Contains((lReport.Description ?? string.Empty).ToUpper()))
                    return aOriginal;
            }
        }
        catch { }
        return lDefault;
    }

    /// Een bestaande factuur inladen.
    public bool Load(int aInvoiceId)
    {
        // Without the view right nothing loads and the current document stays.
        if (!CanView) { return false; }

        Invoice lInvoice;
        // A business-layer exception is reported as "not found". Other exceptions show their
        // message.
        try { lInvoice = Invoice.LoadComplete(_user, aInvoiceId, true); }
        catch (BLException) { Warn?.Invoke(T.Get("msgInvoiceNotFound", aInvoiceId.ToString())); return false; }
        catch (Exception lEx) { Warn?.Invoke(lEx.Message); return false; }

        InvoiceRelation? lRelation = null;
        try { lRelation = lInvoice.Relation; } catch { }
        // An invoice whose dossier cannot be read is loaded without this access check.
        if (lRelation != null && !lRelation.HasClubAccess(ClubId, Emp))
        {
            Warn?.Invoke(T.Get("msgNoAccessTo", lRelation.Description));
            return false;
        }

        _loading = true;
        try
        {
            // Set before the fields, so setters such as InvoiceIdText see a stored invoice and
            // UpdateStructuredMsg leaves the message alone.
            _invoice = lInvoice;
            SetRelation(lRelation);
            // The stored type is listed even when the dossier no longer allows it, and is then
            // selected explicitly, because FillTypes prefers the previous selection.
            FillTypes((InvoiceType?)lInvoice.InvoiceType);
            _type = Types.FirstOrDefault(t => (InvoiceType)t.Id == lInvoice.InvoiceType);
            OnPropertyChanged(nameof(Type));
            // Keeps the invoice's status listed even if it was made inactive.
            FillStatuses(lInvoice.StatusId);
            Status = Statuses.FirstOrDefault(s => (int)s.Id == lInvoice.StatusId);
            InvoiceIdText = lInvoice.Id.ToString();
            int lMemberId = lInvoice.MemberId;
            MemberIdText = lMemberId > 0 ? lMemberId.ToString() : string.Empty;
            _member = null;
            MemberName = string.Empty;
            if (lMemberId > 0)
            { try { _member = lInvoice.Member; MemberName = _member?.FullName ?? string.Empty; } catch { } }

            VatNumber = lInvoice.VatNumber ?? string.Empty;
            // Runs after VatNumber: an empty stored number means no VAT. Turning NoVat on then
            // clears a number that is already empty.
            NoVat = (lInvoice.VatNumber ?? string.Empty).Length == 0;
            Email = lInvoice.Email ?? string.Empty; Street = lInvoice.Street ?? string.Empty;
            Zip = lInvoice.Zip ?? string.Empty; City = lInvoice.City ?? string.Empty; Country = lInvoice.CountryCode ?? string.Empty;
            Customer = lInvoice.Customer ?? string.Empty;
            RefOurs = lInvoice.RefOurs ?? string.Empty; RefYours = lInvoice.RefYours ?? string.Empty; Note = lInvoice.Note ?? string.Empty;
            ValidFrom = lInvoice.ValidFrom; ValidTo = lInvoice.ValidTo;
            EmployeeText = lInvoice.CreatedBy ?? string.Empty;
            // A creator name not in the employee list is added so the dropdown can show it.
            if (!Employees.Contains(_employee)) Employees.Add(_employee);
            Club = Clubs.FirstOrDefault(c => (int)c.Id == lInvoice.OwnerId);
            _template = lInvoice.Template ?? string.Empty;
            // ProcessStrucMsg runs before StructuredMsg is read. A failure there still shows
            // whatever message the invoice holds.
            try { lInvoice.ProcessStrucMsg(); } catch { }
            StructuredMsg = lInvoice.StructuredMsg ?? string.Empty;
            ZipCities = CitiesForZip(_zip);
            ClearRed();

            // Lines and payments, mails, reminder state and Peppol state are loaded in turn, all
            // still under _loading.
            LoadLinesAndPayments();
            LoadMails();
            LoadReminderState();
            LoadPeppol();
        }
        finally { _loading = false; }

        // Property setters were suppressed while loading, so the flag is cleared once, followed by
        // a full property refresh.
        _dirty = false;
        RaiseAll();
        // Fire-and-forget. RefreshPeppolAsync catches every exception itself and checks that the
        // same invoice is still shown before applying a status update.
        _ = RefreshPeppolAsync();
        return true;
    }

    /// <summary>
    /// Uses the invoice's own dataset, so new payments land in the table that UpdatePayments later
    /// saves, deleted rows included.
    /// </summary>
    private void LoadLinesAndPayments()
    {
        _data = _invoice.LinesAndPayments;

        Lines.Clear();
        foreach (DLPos.STINVOICELINERow lLine in _data.STINVOICELINE.OrderBy(l => l.line_seq_no))
            AddLineVm(InvoiceLineVm.From(lLine), -1);

        Payments.Clear();
        foreach (DataRow lRow in _data.STINVOICEPAYMENT.Rows)
            AddPaymentVm(new InvoicePaymentVm((DLPos.STINVOICEPAYMENTRow)lRow));
    }

    /// De verzonden mails.
    private void LoadMails()
    {
        Mails.Clear();
        try
        {
            // Any failure leaves the mail list empty. HasAttachment is true for a non-empty
            // attachment name.
            foreach (SentItem lItem in _invoice.SentMessages)
                Mails.Add(new InvoiceMailVm
                {
                    Id = lItem.Id,
                    SentOn = lItem.SentOn,
                    Address = lItem.RecipientAddress,
                    Subject = lItem.Subject,
                    Message = lItem.BodyForDisplay,
                    HasAttachment = lItem.AttachmentName.Length > 0
                });
        }
        catch { }
        // Mails has no change handler, so its count and caption are raised here.
        OnPropertyChanged(nameof(MailCount));
        OnPropertyChanged(nameof(MailsCaption));
    }

    /// <summary>
    /// Reloads from storage after CheckChanged. If the user chooses to save and the save fails,
    /// nothing is reloaded.
    /// </summary>
    public void Refresh()
    {
        if (_invoice == null) return;
        if (!CheckChanged()) return;
        Load(_invoice.Id);
    }

    /// <summary>
    /// Clears every red mark. Chained assignment runs each private setter.
    /// </summary>
    private void ClearRed() { ZipUnknown = CityUnknown = ClubRed = StatusRed = MemberRed = CustomerRed = false; }

    /// <summary>
    /// Resolves the typed member id and fills the customer fields from it. Without edit rights
    /// nothing happens. An empty, non-numeric or non-positive id only detaches the member and
    /// leaves the fields as they are.
    /// </summary>
    public void MemberEntered()
    {
        if (!CanEditCustomer) return;
        // invoeren zonder nummer → louter de oude klant losmaken
        if (!int.TryParse(_memberIdText, out int lId) || lId <= 0)
        { _member = null; MemberName = string.Empty; return; }
        // Re-entering the same member keeps the fields as they are.
        if (_member?.Id == lId) return; // nog hetzelfde lid

        Member lNew;
        try { lNew = new Member(_user, lId, false, 0); }
        catch
        {
            Warn?.Invoke(T.Get("msgMemberNotFound", lId.ToString()));
            // An unknown id is marked red, and the previous member and fields stay.
            MemberRed = true; return;
        }
        MemberRed = false;

        // Keeps a field the user typed and replaces only empty values or values that still equal
        // the previous member's. For example, a typed "Acme" is kept, while "foo", matching the
        // old member's "Foo" ignoring case, becomes the new member's value.
        string Pick(string aCurrent, string? aOld, string aNew) =>
            (!string.IsNullOrWhiteSpace(aCurrent) && !(aOld != null && string.Equals(aCurrent, aOld, StringComparison.OrdinalIgnoreCase)))
                ? aCurrent
                : (aNew ?? string.Empty);

        var lOld = _member;
        VatNumber = Pick(_vat, lOld?.CompanyVAT, lNew.CompanyVAT);
        Customer = Pick(_customer, lOld?.BillingName, lNew.BillingName);
        City = Pick(_city, lOld?.BillingCity, lNew.BillingCity);
        // Zip is set under _loading so its setter does not overwrite the city that was just
        // picked.
        _loading = true; try { Zip = Pick(_zip, lOld?.BillingZip, lNew.BillingZip); } finally { _loading = false; }
        Street = Pick(_street, lOld?.BillingAddress, lNew.BillingAddress);
        Email = Pick(_email, lOld?.BillingEmail, lNew.BillingEmail);
        string? lCountry = null; try { lCountry = lNew.CountryCode; } catch { }
        // The member's country, else the current club's country, else the existing country.
        Country = !string.IsNullOrEmpty(lCountry) ? lCountry : (_user?.CurrentClub?.CountryCode ?? _country);

        _member = lNew;
        MemberName = lNew.FullName;
    }

    /// <summary>
    /// Same path as typing the id and leaving the field. Ids of 0 or less are ignored.
    /// </summary>
    public void PickMember(int aMemberId)
    {
        if (!CanEditCustomer || aMemberId <= 0) return;
        MemberIdText = aMemberId.ToString();
        MemberEntered();
    }

    /// <summary>
    /// 0 when the text is empty, non-numeric or not positive.
    /// </summary>
    public int MemberIdValue => int.TryParse(_memberIdText, out int lId) && lId > 0 ? lId : 0;

    /// <summary>
    /// Looks up the typed VAT number in the register on a worker thread and fills name, address,
    /// VAT number and country from the result. An empty number does nothing. The invoice reference
    /// is taken before the await for the check below.
    /// </summary>
    public async Task CheckVatAsync()
    {
        string lNr = _vat.Trim();
        if (lNr.Length == 0) return;
        CustomerModel? lModel = null;
        var lInvoice = _invoice;
        try
        {
            lModel = await Task.Run(() => _user.InvoiceFactory.CheckVatNumber(lNr));
        }
        catch { } // verificatie kan niet gebeuren → melding hieronder

        // In de tussentijd is er een andere factuur ingeladen: dit resultaat
        // hoort bij de vorige.
        if (!ReferenceEquals(lInvoice, _invoice)) return;

        // A failed call and an invalid number both end here. Unavailable picks the "register
        // unreachable" message over "not found".
        if (lModel == null || !lModel.Valid)
        {
            Warn?.Invoke(lModel?.Unavailable == true
                ? T.Or("msgCompanyNbrRegisterUnavailable",
                       "Het btw-register is momenteel niet bereikbaar, het nummer kon niet gecontroleerd worden. Probeer het straks opnieuw of geef de gegevens handmatig in.")
                : T.Get("msgCompanyNbrNotFoundOrInvalid"));
            return;
        }
        // CustomerName is 50 lang.
        string lName = lModel.name ?? string.Empty;
        // For example, a 60-character register name keeps its first 50 characters.
        Customer = lName.Length > 50 ? lName.Substring(0, 50) : lName;
        // The street is "street number", trimmed, so a missing number leaves no trailing space.
        // Zip is set without _loading, so its own city lookup runs before the register city
        // replaces it.
        if (lModel.address is not null)
        {
            Street = $"{lModel.address.street} {lModel.address.number}".Trim();
            Zip = lModel.address.zip_code ?? string.Empty;
            City = lModel.address.city ?? string.Empty;
        }
        // The number is stored with its country code in front.
        VatNumber = (lModel.countryCode ?? string.Empty) + (lModel.vatNumber ?? string.Empty);
        if (!string.IsNullOrEmpty(lModel.countryCode)) Country = lModel.countryCode;
    }

    // ----- lines -----
    private void AddLineVm(InvoiceLineVm aLine, int aIndex)
    {
        // Each line marks the document dirty and refreshes totals when it changes, and reports
        // shortcode entry to OnShortcode.
        aLine.Changed += () => { Dirty(); RaiseTotals(); };
        aLine.ShortcodeEntered += OnShortcode;
        // A negative or out-of-range index appends.
        if (aIndex < 0 || aIndex >= Lines.Count) Lines.Add(aLine); else Lines.Insert(aIndex, aLine);
    }

    /// <summary>
    /// Adds a line with quantity 1, price 0, and the default VAT parameter, or 0 when reverse
    /// charge is already decided. The line goes after aAfter. A line not found in Lines gives
    /// IndexOf -1, so the new line is inserted at the top.
    /// </summary>
    public InvoiceLineVm AddLine(InvoiceLineVm? aAfter = null)
    {
        decimal lVat = NewLinesAtZero
            ? 0
            : (decimal.TryParse(Param("vat_default_invoice"), out decimal d) ? d : 0);
        var lLine = new InvoiceLineVm();
        lLine.Load(string.Empty, string.Empty, 1, 0, lVat);
        // A null aAfter appends.
        AddLineVm(lLine, aAfter == null ? -1 : Lines.IndexOf(aAfter) + 1);
        Dirty();
        return lLine;
    }

    /// Een helemaal lege regel.
    public InvoiceLineVm AddEmptyLine(InvoiceLineVm? aAfter = null)
    {
        var lLine = new InvoiceLineVm();
        AddLineVm(lLine, aAfter == null ? -1 : Lines.IndexOf(aAfter) + 1);
        Dirty();
        return lLine;
    }

    /// Een artikel van de kassa — de boekregel met prijs, btw en omschrijving.
    public InvoiceLineVm AddArticle(PosItem aItem, InvoiceLineVm? aAfter = null)
    {
        // AddLine supplies the position and the default VAT, and ApplyArticle then overwrites them
        // with the article's data.
        var lLine = AddLine(aAfter);
        ApplyArticle(lLine, aItem);
        return lLine;
    }

    /// <summary>
    /// Fills a line from a POS article: shortcode, description for the current member id, quantity,
    /// net price and VAT. The line's discount is kept.
    /// </summary>
    private void ApplyArticle(InvoiceLineVm aLine, PosItem aItem)
    {
        int lMemberId = int.TryParse(_memberIdText, out int lId) ? lId : 0;
        string lDescription;
        // If the member-specific text fails, the plain article description is used.
        try { lDescription = aItem.InvoiceLineText(lMemberId); }
        catch { lDescription = aItem.Description; }

        // Keeps a non-zero quantity and otherwise uses 1.
        decimal? lQty = aLine.Quantity is { } q && q != decimal.Zero ? aLine.Quantity : 1;
        decimal? lPrice = aLine.UnitPrice;
        // An existing price is kept while the line has a non-zero total. Otherwise the net price
        // is derived from the gross Cost1 and the Vat1 percentage. For example, Cost1 121 and Vat1
        // 21 give 121 - 121*21/121 = 100.
        if (aLine.LineTotal is not { } t || t == decimal.Zero)
            lPrice = aItem.Cost1 - aItem.Cost1 * aItem.Vat1 / (aItem.Vat1 + 100);
        // Reverse charge that is already decided forces VAT 0 over the article's rate.
        decimal? lVat = NewLinesAtZero ? 0 : aItem.Vat1;

        aLine.Load(aItem.Shortcode, lDescription, lQty, lPrice, lVat, aLine.Discount);
    }

    /// <summary>
    /// Runs when a shortcode is typed on a line. An article with that exact code fills the line,
    /// unless the line already shows that article's description.
    /// </summary>
    private void OnShortcode(InvoiceLineVm aLine)
    {
        string lCode = aLine.Shortcode;
        if (string.IsNullOrEmpty(lCode)) return;
        PosItem? lItem = null;
        try { lItem = _user.PosItems.Cast<PosItem>().FirstOrDefault(p => p.Shortcode == lCode); }
        catch { }
        if (lItem != null && aLine.Description != lItem.Description)
            ApplyArticle(aLine, lItem);
    }

    /// Artikelen per groep voor het zoekvenster.
    public List<(string Group, List<PosItem> Items)> ArticleGroups()
    {
        var lResult = new List<(string, List<PosItem>)>();
        try
        {
            // Only articles with a shortcode. A failing source yields an empty result.
            var lItems = _user.PosItems.Cast<PosItem>().Where(p => p.Shortcode.Length > 0).ToList();
            foreach (var lGroup in lItems.GroupBy(p => p.GroupId))
            {
                string lName = string.Empty;
                // Group key 0, or a group that cannot be found, gives an empty group name.
                if (lGroup.Key > 0)
                {
                    try { lName = _user.PosGroups.FindById(lGroup.Key)?.Description ?? string.Empty; }
                    catch { }
                }
                lResult.Add((lName, lGroup.ToList()));
            }
        }
        catch { }
        return lResult;
    }

    public List<string> Shortcodes()
    {
        // Any exception returns an empty list.
        try { return _user.PosItems.Cast<PosItem>().Where(p => p.Shortcode.Length > 0).Select(p => p.Shortcode).ToList(); }
        catch { return new List<string>(); }
    }

    public void RemoveLines(IEnumerable<InvoiceLineVm> aLines)
    {
        // Works on a snapshot, so passing Lines itself or a query over it does not change the
        // sequence while it is enumerated.
        foreach (var lLine in aLines.ToList()) Lines.Remove(lLine);
        Dirty();
    }

    public void Move(IEnumerable<InvoiceLineVm> aLines, int aDelta)
    {
        // Sorts by index times delta and reverses, so the lines nearest the move direction go
        // first. For example, selected indices 2 and 3 with delta +1 move 3 to 4 and then 2 to 3,
        // and never swap past each other.
        foreach (var lLine in aLines.OrderBy(l => Lines.IndexOf(l) * aDelta).Reverse().ToList())
        {
            int lIndex = Lines.IndexOf(lLine);
            int lTarget = lIndex + aDelta;
            // When a line would pass the first or last position, the loop returns. Dirty is then
            // not called.
            if (lIndex < 0 || lTarget < 0 || lTarget >= Lines.Count) return;
            Lines.Move(lIndex, lTarget);
        }
        Dirty();
    }

    /// <summary>
    /// Builds a new table from the current lines in display order. line_seq_no is renumbered from
    /// 1, and each line VM copies its own values into the row through Fill.
    /// </summary>
    private DLPos.STINVOICELINEDataTable BuildLineTable(int aInvoiceId)
    {
        var lTable = new DLPos.STINVOICELINEDataTable();
        int lSeq = 1;
        foreach (InvoiceLineVm lLine in Lines)
        {
            DLPos.STINVOICELINERow lRow = lTable.NewSTINVOICELINERow();
            lRow.invoice_id = aInvoiceId;
            lRow.line_seq_no = lSeq++;
            lLine.Fill(lRow);
            lTable.AddSTINVOICELINERow(lRow);
        }
        return lTable;
    }

    // ----- payments -----
    private void AddPaymentVm(InvoicePaymentVm aPayment)
    {
        // Each payment marks the document dirty and refreshes totals when it changes.
        aPayment.Changed += () => { Dirty(); RaiseTotals(); };
        Payments.Add(aPayment);
    }

    /// <summary>
    /// Adds a payment row that defaults to the open amount rounded to cents. For example, a total
    /// of 121.00 with 50.00 paid gives 71.00. New documents get a null invoice id, and Save fills
    /// it in.
    /// </summary>
    public InvoicePaymentVm AddPayment()
    {
        DLPos.STINVOICEPAYMENTRow lRow = _data.STINVOICEPAYMENT.NewSTINVOICEPAYMENTRow();
        if (_invoice != null) lRow.invoice_id = _invoice.Id; else lRow.Setinvoice_idNull();
        lRow.amount = Math.Round(Computed().Amount - Paid, 2);
        lRow.created_by = Emp?.FullName ?? string.Empty;
        // Uses the user's clock, or the local clock when there is no user.
        lRow.created_on = _user?.Now ?? DateTime.Now;
        lRow.pay_id = 0;
        lRow.note = string.Empty;
        _data.STINVOICEPAYMENT.AddSTINVOICEPAYMENTRow(lRow);

        var lPayment = new InvoicePaymentVm(lRow);
        AddPaymentVm(lPayment);
        Dirty();
        return lPayment;
    }

    public void RemovePayment(InvoicePaymentVm aPayment)
    {
        if (aPayment == null) return;
        Payments.Remove(aPayment);
        // Marks the row deleted in _data, so UpdatePayments deletes it from storage. A row that
        // was added but never saved is simply dropped by ADO.NET.
        aPayment.Row.Delete();
        Dirty();
    }

    // ----- save / delete / reload -----
    public bool Save()
    {
        // Nothing is saved without both view and update rights.
        if (!CanView || !CanUpdate) { return false; }
        ClearRed();
        var lMissingNames = new List<string>();
        string? lFirstMissing = null;
        // Collects the label of each missing field and remembers only the first field key, for
        // FocusRequested.
        void Missing(string aKey, string aFallback, string aField) { lMissingNames.Add(T.Or(aKey, aFallback)); lFirstMissing = lFirstMissing ?? aField; }
        bool lMissing = false;
        if (_customer.Trim().Length == 0)
        {
            CustomerRed = true; lMissing = true; Missing("LBLNAME", "Naam", "customer");
        }
        int lMemberId = int.TryParse(_memberIdText, out int lM) ? lM : 0;
        // An id that does not match an existing member stops the save at once, before the other
        // checks are reported.
        if (lMemberId > 0)
        {
            bool lExists = false;
            try { lExists = _user.MemberFactory.ExistsId(lMemberId); } catch { }
            if (!lExists)
            {
                MemberRed = true;
                Warn?.Invoke(T.Get("msgMemberNotFound", lMemberId.ToString()));
                return false;
            }
        }
        if ((_relation?.MandatoryMemberId ?? false) && lMemberId <= 0)
        {
            MemberRed = true; lMissing = true; Missing("LBLMEMBERID", "Lid Nr.", "member");
        }
        if ((_relation?.MandatoryStatus ?? false) && _status == null)
        {
            StatusRed = true; lMissing = true; Missing("LBLSTATUS", "Status", "status");
        }
        // The club is required only when creating. Stored invoices keep their owner.
        if (_invoice == null && !(_club?.Id is int lClubId && lClubId > 0))
        {
            ClubRed = true; lMissing = true; Missing("lblclub", "Club", "club");
        }
        // All missing fields are reported in one message, and focus goes to the first.
        if (lMissing)
        {
            Warn?.Invoke(T.Or("msgFillInFirst", "Vul eerst in: {0}").Replace("{0}", string.Join(", ", lMissingNames)));
            FocusRequested?.Invoke(lFirstMissing!);
            return false;
        }
        // For Belgian addresses, unless NoVat is set, a VAT number is required and must pass
        // validation. For example, country "be" with an empty number is rejected.
        if (!_noVat && string.Equals(_country, "BE", StringComparison.OrdinalIgnoreCase)
            && (_vat.Trim().Length == 0
                || !SafeValidVat(_vat, _country)))
        {
            Warn?.Invoke(T.Get("msgInvalidCompanyNbr"));
            return false;
        }

        (decimal lAmount, decimal lVatAmount) = Computed();
        // Computed gives the total including VAT and the VAT amount. Paid is taken once, so the
        // checks and writes below use the same values.
        decimal lPaid = Paid;
        InvoiceType lType = _type?.Id is InvoiceType lSelectedType ? lSelectedType : InvoiceType.Invoice;
        // Paying more than the total plus one cent needs confirmation, except on credit notes.
        // Refusing stops the save.
        if (lType != InvoiceType.CreditNote && lPaid > lAmount + 0.01m)
        {
            if (!(Ask?.Invoke(T.Get("msgpaymentoverpaid") + Environment.NewLine + T.Get("lblcontinue") + "?") ?? false)) { return false; }
        }
        // Status 0 means none.
        int lStatusId = _status?.Id is int lSelectedStatus ? lSelectedStatus : 0;
        // Owner is the selected club, else the stored owner, else 0.
        int lOwnerId = _club?.Id is int lSelectedClub && lSelectedClub > 0 ? lSelectedClub : (_invoice?.OwnerId ?? 0);
        DateTime lValidFrom = (_validFrom ?? DateTime.Today).Date;
        // A missing end date is derived from the start date through the dossier-independent
        // parameter.
        DateTime lValidTo = (_validTo ?? DefaultValidUntil(lValidFrom)).Date;
        string lEmployeeName = Emp?.FullName ?? string.Empty;

        try
        {
            if (_invoice == null)
            {
                // Creating: the typed id wins when positive, else the dossier's next id. An id
                // that already exists is refused.
                var lFactory = new InvoiceFactory(_user, _relation?.Id ?? 0);
                int lNewId = (int.TryParse(_idText, out int lTypedId) && lTypedId > 0) ? lTypedId : lFactory.GetNextId();
                if (lFactory.ExistsId(lNewId)) { Warn?.Invoke(T.Get("msgInvoiceExists")); return false; }
                // The remainder is stored as amount minus paid. A missing member is passed as -1.
                _invoice = lFactory.Add(lNewId, lStatusId, _customer, string.Empty, _street, _zip, _city, _vat, _note,
                    lValidFrom, lValidTo, _employee, _refOurs, _refYours, lAmount, lAmount - lPaid, lVatAmount, _email, _template, _country,
                    lMemberId > 0 ? lMemberId : -1, lType, lOwnerId);
            }
            else
            {
                // A stored invoice whose type is locked by Peppol refuses a type change.
                if (_invoice.IsTypeChangedAfterPeppol(lType))
                {
                    Warn?.Invoke(T.Get("msgInvoiceTypeLockedByPeppol"));
                    return false;
                }
                // Lines changed after a Peppol send are refused. The reload shows the stored, now
                // read-only state and drops the edits.
                if (_invoice.AreLinesChangedAfterPeppol(BuildLineTable(_invoice.Id)))
                {
                    Warn?.Invoke(T.Get("msgInvoiceLinesLockedByPeppol"));
                    Load(_invoice.Id); // factuur is intussen verzonden → terug in alleen-lezen modus
                    return false;
                }
                // The date check is skipped only when the parameter is exactly "1". A violation
                // reports the value returned by CheckValidFrom.
                if (Param("invoice_disable_date_check") != "1")
                {
                    int? lViolation = _invoice.CheckValidFrom(lValidFrom);
                    if (lViolation != null)
                    {
                        Warn?.Invoke(T.Get("msgCheckInvoiceDate", lViolation.Value.ToString()));
                        return false;
                    }
                }
                // Copies every header field onto the stored invoice before one Update call.
                _invoice.Customer = _customer; _invoice.Street = _street; _invoice.Zip = _zip; _invoice.City = _city;
                _invoice.VatNumber = _vat; _invoice.Note = _note;
                _invoice.ValidFrom = lValidFrom; _invoice.ValidTo = lValidTo;
                _invoice.RefOurs = _refOurs; _invoice.RefYours = _refYours;
                _invoice.Amount = lAmount; _invoice.VatAmount = lVatAmount; _invoice.Remainder = lAmount - lPaid;
                _invoice.StatusId = lStatusId; _invoice.Email = _email; _invoice.Template = _template;
                _invoice.CountryCode = _country; _invoice.CreatedBy = _employee;
                _invoice.OwnerId = lOwnerId;
                _invoice.InvoiceType = lType;
                if (lMemberId > 0) _invoice.MemberId = lMemberId; else _invoice.ClearMemberId();
                // Update returns null or a result. Any result other than Success aborts with its
                // message.
                ReturnModel? lUpdate = _invoice.Update(lEmployeeName);
                if (lUpdate != null && lUpdate.ReturnCode != ReturnCodes.Success)
                { Warn?.Invoke(lUpdate.Message); return false; }
            }

            // Lines are written for every invoice except one marked as coming from a bill.
            if (!_invoice.IsFromBill)
                _invoice.UpdateLines(BuildLineTable(_invoice.Id));
            // Stamps the invoice id on payment rows. Deleted rows are skipped because reading or
            // writing their fields throws in ADO.NET.
            foreach (DLPos.STINVOICEPAYMENTRow lRow in _data.STINVOICEPAYMENT.Rows.OfType<DLPos.STINVOICEPAYMENTRow>())
                if (lRow.RowState != DataRowState.Deleted) lRow.invoice_id = _invoice.Id;
            _invoice.UpdatePayments(_data.STINVOICEPAYMENT);
        }
        catch (Exception lEx) { Warn?.Invoke(lEx.Message); return false; }

        // After a successful save the document is reloaded from storage, and the invoice change is
        // announced.
        _dirty = false;
        Load(_invoice.Id);
        ShellLinks.RaiseInvoiceChanged(_invoice.Id);
        return true;
    }

    /// <summary>
    /// Returns true when the caller may leave the document. With no changes or no update right it
    /// passes at once. Otherwise the user chooses between saving, where a failed save blocks, and
    /// discarding. Discarding only clears the flag and leaves the field values in place.
    /// </summary>
    public bool CheckChanged()
    {
        if (!_dirty || !CanUpdate) { return true; }
        if (Ask != null && Ask(T.Get("msgSaveChanges"))) { return Save(); }
        _dirty = false;
        OnPropertyChanged(nameof(IsDirty));
        OnPropertyChanged(nameof(CanSave));
        return true;
    }

    /// <summary>
    /// Deletes the loaded invoice after confirmation. An invoice with stored payments is refused,
    /// and so is one whose payment lookup throws.
    /// </summary>
    public void Delete()
    {
        if (_invoice == null) { Warn?.Invoke(T.Get("msgPleaseSelectInvoice")); return; }
        try
        {
            if (_invoice.Payments.Count > 0)
            {
                Warn?.Invoke(T.Get("msgPaymentsfoundDelFirst"));
                return;
            }
        }
        catch (Exception lEx) { Warn?.Invoke(lEx.Message); return; }
        if (!(Ask?.Invoke(T.Get("msgAskRemoveInvoice")) ?? false)) { return; }
        ReturnModel? lResult;
        try { lResult = _invoice.Delete(Emp); }
        catch (Exception lEx) { Warn?.Invoke(lEx.Message); return; }
        if (lResult != null && lResult.ReturnCode != ReturnCodes.Success)
        { Warn?.Invoke(lResult.Message); return; }
        _dirty = false;
        // Listeners are told the invoice is gone. The view handles Deleted, because this object
        // still holds the deleted invoice.
        ShellLinks.RaiseInvoiceRemoved(_invoice.Id);
        Deleted?.Invoke();
    }

    // ----- counterboeking -----
    private static int? ParamInt(string aValue)
    {
        if (!decimal.TryParse(aValue, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out decimal lValue))
        {
            return null;
        }
        return (int)Math.Round(lValue);
    }

    /// <summary>
    /// Needs a stored invoice, at least one line, and a numeric "invoice_revenue_id_unbook"
    /// parameter.
    /// </summary>
    public bool CanCounterbook => _invoice != null && Lines.Count > 0
        && ParamInt(Param("invoice_revenue_id_unbook")) != null;

    public void Counterbook(IEnumerable<InvoiceLineVm> aLines)
    {
        if (!CanCounterbook) return;
        // Enkel regels met aantal, btw en bedrag.
        var lLines = (aLines ?? Enumerable.Empty<InvoiceLineVm>())
            .Where(l => l.Quantity.HasValue && l.Vat.HasValue && l.LineTotal.HasValue).ToList();
        if (lLines.Count == 0) { Warn?.Invoke(T.Get("msgNoRowsSelected")); return; }
        if (!(Ask?.Invoke(T.Get("msgCounterbook")) ?? false)) return;

        int lPayId = ParamInt(Param("invoice_pay_id_counterbook")) ?? 0;
        // The first payment's method overrides the pay-method parameter.
        if (Payments.FirstOrDefault() is { } lFirstPay) lPayId = lFirstPay.PayId;
        int lRevId = ParamInt(Param("invoice_revenue_id_unbook")) ?? 0;

        int lMemberId = 0;
        // A failing member lookup books without a member (id 0).
        try { if (_invoice!.HasMemberId) lMemberId = _invoice!.MemberId; }
        catch { }
        int lPointId = 0;
        try { lPointId = _settings?.PosPointId ?? 0; }
        catch { }
        string lEmployee = Emp?.FullName ?? string.Empty;

        try
        {
            MemberPaymentFactory lFactory = _user.PaymentFactory;
            // Each line is booked separately. An exception stops at that line, keeps the lines
            // already booked, logs, and warns.
            foreach (InvoiceLineVm lLine in lLines)
            {
                decimal lAmount = lLine.LineTotal!.Value;
                decimal lVat = lLine.Vat!.Value;
                // The amount booked is the negative gross. For example, a line total of 100 at 21%
                // gives -(100 + 100*21/100) = -121. The quantity is rounded to an int.
                lFactory.CounterbookInvoiceLine(lMemberId, -1 * (lAmount + lAmount * lVat / 100), lPayId, lPointId,
                    lLine.Description, (int)Math.Round(lLine.Quantity!.Value), lEmployee, lRevId, lVat,
                    ClubId, _invoice!.Id);
            }
        }
        catch (Exception lEx) { DebugLog.Warn("factuur tegenboeken: " + lEx.ToString(), "Invoice"); Warn?.Invoke(lEx.Message); }
    }

    /// <summary>
    /// Only a stored invoice has sent mails to reload.
    /// </summary>
    public void ReloadMails() { if (_invoice != null) LoadMails(); }

    // ----- rappels -----
    public bool CanOpenDossierReminderSettings
        => Emp != null && Emp.AllowPosSetting && Emp.AllowSettings && Emp.AllowInvoices;

    /// <summary>
    /// Null for new documents, and also when reading the relation throws.
    /// </summary>
    public InvoiceRelation? InvoiceDossier { get { try { return _invoice?.Relation; } catch { return null; } } }

    public void ReloadReminders() => LoadReminderState();

    // ----- navigatie via weergave -----
    public int InvoiceId => _invoice?.Id ?? 0;
    /// <summary>
    /// Lists of one id are never kept, so HasList implies at least two.
    /// </summary>
    public bool HasList => _list != null && _list.Count > 1;
    /// <summary>
    /// For example, the 2nd of 5 ids gives "2 / 5". The position is 1-based.
    /// </summary>
    public string NavText => HasList && _invoice != null ? $"{_list!.IndexOf(_invoice.Id) + 1} / {_list.Count}" : string.Empty;
    /// <summary>
    /// Without a list, Prev and Next stay enabled and the dossier decides whether a neighbour
    /// exists.
    /// </summary>
    public bool CanPrev => !HasList || (_invoice != null && _list!.IndexOf(_invoice.Id) > 0);
    public bool CanNext => !HasList || (_invoice != null && _list!.IndexOf(_invoice.Id) < _list.Count - 1);

    public void SetNavigationList(List<int>? aList)
    {
        // A copy is kept, so the caller's list can change without affecting navigation.
        _list = aList != null && aList.Count > 1 ? new List<int>(aList) : null;
        RaiseNav();
    }

    private void RaiseNav() { OnPropertyChanged(nameof(HasList)); OnPropertyChanged(nameof(NavText)); OnPropertyChanged(nameof(CanPrev)); OnPropertyChanged(nameof(CanNext)); }

    /// <summary>
    /// A new factory for the current dossier on each use.
    /// </summary>
    private InvoiceFactory Factory => new InvoiceFactory(_user, _relation?.Id ?? 0);

    /// <summary>
    /// Any failure gives 0, and Go ignores ids of 0 or less.
    /// </summary>
    private static int SafeId(Func<int> aFunc) { try { return aFunc(); } catch { return 0; } }

    /// <summary>
    /// Load itself checks view rights and access.
    /// </summary>
    private void Go(int aId) { if (aId > 0) Load(aId); }

    /// <summary>
    /// All navigation first lets the user save or discard. Without a list, GetNextId(0) is used as
    /// the first id of the dossier.
    /// </summary>
    public void GoFirst()
    {
        if (!CheckChanged()) return;
        if (HasList) { Go(_list![0]); return; }
        Go(SafeId(() => Factory.GetNextId(0))); // eerste in het dossier
    }
    /// <summary>
    /// Without a list, the dossier's highest id.
    /// </summary>
    public void GoLast()
    {
        if (!CheckChanged()) return;
        if (HasList) { Go(_list![_list!.Count - 1]); return; }
        Go(SafeId(() => Factory.GetMaxId()));
    }
    public void GoPrevious()
    {
        if (!CheckChanged()) return;
        // With a list, an invoice not in it (IndexOf -1) does not move. Without a list, a new
        // document jumps to the first id.
        if (HasList) { int lI = _invoice == null ? 0 : _list!.IndexOf(_invoice.Id); if (lI > 0) Go(_list![lI - 1]); return; }
        Go(_invoice == null ? SafeId(() => Factory.GetNextId(0)) : SafeId(() => Factory.GetPreviousId(_invoice.Id)));
    }
    public void GoNext()
    {
        if (!CheckChanged()) return;
        // With a list, an invoice not in it (IndexOf -1) jumps to the first list entry. Without a
        // list, a new document jumps to the highest id.
        if (HasList) { int lI = _invoice == null ? -1 : _list!.IndexOf(_invoice.Id); if (lI < _list!.Count - 1) Go(_list[lI + 1]); return; }
        Go(_invoice == null ? SafeId(() => Factory.GetMaxId()) : SafeId(() => Factory.GetNextId(_invoice.Id)));
    }

    // ----- PDF -----
    public string PdfFileName => _invoice != null ? $"{SafeTypeName()}_{_invoice.Id}.pdf" : "invoice.pdf";

    /// <summary>
    /// Used in the PDF file name. When the type name throws, "Invoice" is used.
    /// </summary>
    private string SafeTypeName()
    {
        try { return _invoice!.TypeName; }
        catch { return "Invoice"; }
    }

    /// <summary>
    /// Renders the stored invoice as PDF on a worker thread. Pending edits must be saved or
    /// discarded first. After a discard the PDF shows the stored data, not the discarded edits.
    /// </summary>
    public async Task<byte[]?> GetPdfAsync()
    {
        if (_invoice == null) { Warn?.Invoke(T.Get("msgPleaseSelectInvoice")); return null; }
        if (_dirty && !CheckChanged()) return null;
        // The invoice and employee are captured so the worker thread does not read fields that may
        // change meanwhile.
        var lInvoice = _invoice;
        string lBy = Emp?.FullName ?? string.Empty;
        try { return await Task.Run(() => lInvoice.GetReportPDF(lBy)); }
        catch (Exception lEx) { Warn?.Invoke(lEx.Message); return null; }
    }

    /// Een bijlage bij een verzonden mail.
    public byte[]? MailAttachment(int aSentItemId)
    {
        // Null when the sent item cannot be loaded.
        try { return new SentItem(_user, aSentItemId).Attachment; }
        catch { return null; }
    }

    // ================= Peppol =================
    public bool ShowPeppol
    {
        // Peppol is offered only for stored invoices, credit notes and self-billing invoices.
        get
        {
            if (_invoice != null && _type?.Id is InvoiceType lType)
                switch (lType)
                {
                    case InvoiceType.Invoice: case InvoiceType.CreditNote: case InvoiceType.SelfBilling:
                        return true;
                }
            return false;
        }
    }
    public string PeppolText => _peppolText;
    public string PeppolTip => _peppolTip;
    public string PeppolIcon => _peppolIcon;
    /// <summary>
    /// Not while a send runs. A new document (null invoice) can never send.
    /// </summary>
    public bool CanSendPeppol => ShowPeppol && !_peppolSending && !(_invoice?.IsReadOnlyByPeppolOrStatus ?? true);

    /// <summary>
    /// Distinguishes a customer that is not registered on Peppol from a lookup that failed.
    /// </summary>
    public static string PeppolCheckFailedText(ReturnModel aCheck)
        => Invoice.IsPeppolNotRegistered(aCheck)
            ? T.Get("msgPeppolNotRegistered")
            : T.Or("msgPeppolLookupFailed", "De Peppol-registratie van uw klant kon niet gecontroleerd worden. Probeer het later opnieuw of neem contact op met support.");

    /// <summary>
    /// Reads the stored Peppol status code and message. The code becomes the text. The tooltip
    /// becomes the send time for "sent" and the message otherwise. The code also picks the icon.
    /// Errors while reading give an empty code.
    /// </summary>
    private void LoadPeppol()
    {
        if (_invoice == null) { _peppolIcon = _peppolTip = _peppolText = string.Empty; return; }
        string lCode = string.Empty, lMessage = string.Empty;
        try { lCode = _invoice.PeppolStatusCode ?? string.Empty; lMessage = _invoice.PeppolStatus ?? string.Empty; } catch { }
        _peppolText = lCode;
        _peppolTip = lCode.Equals("sent", StringComparison.OrdinalIgnoreCase)
            ? $"{T.Get("LBLSENTON")} {_invoice.PeppolSentOn:dd/MM/yyyy HH:mm}"
            : lMessage;
        // Case-insensitive. "send-error" and "not-registered" share the error icon, and any other
        // non-empty code gets a generic message icon.
        switch (lCode.ToLower())
        {
            case "send-error": case "not-registered": _peppolIcon = "Invoices/Error64.png"; break;
            case "sent": _peppolIcon = "Invoices/Accept32.png"; break;
            case "created": _peppolIcon = "Invoices/hourglass.png"; break;
            default: _peppolIcon = lCode.Length > 0 ? "Sales/New_message16.png" : string.Empty; break;
        }
    }

    /// <summary>
    /// Besides the Peppol texts, this raises every edit flag, because _peppolSending and the Peppol
    /// status feed IsReadOnly and the Can* properties.
    /// </summary>
    private void RaisePeppol()
    {
        foreach (var lName in new[] { nameof(PeppolText), nameof(PeppolTip), nameof(PeppolIcon), nameof(CanSendPeppol), nameof(IsReadOnly), nameof(CanEditLocked), nameof(CanEditCustomer), nameof(CanEditVat), nameof(VatRed), nameof(CanEditLines), nameof(CanSave), nameof(CanDelete) })
            OnPropertyChanged(lName);
    }

    /// <summary>
    /// Skips documents without Peppol and those already sent. A validation error is shown on the
    /// icon. Without a Peppol id nothing is fetched. Otherwise the remote status is fetched and the
    /// stored state reloaded, unless another invoice was loaded during the await. Every exception
    /// is swallowed.
    /// </summary>
    private async Task RefreshPeppolAsync()
    {
        var lInvoice = _invoice;
        try
        {
            if (lInvoice == null || !ShowPeppol) return;
            if (string.Equals(lInvoice.PeppolStatusCode, "sent", StringComparison.OrdinalIgnoreCase)) return;
            ReturnModel? lValid = lInvoice.IsPeppolValid;
            if (lValid != null && lValid.ReturnCode == ReturnCodes.Error)
            {
                _peppolTip = lValid.Message ?? string.Empty;
                _peppolIcon = "Invoices/Error64.png";
                RaisePeppol();
                return;
            }
            if (string.IsNullOrEmpty(lInvoice.PeppolId)) return;
            ReturnModel lUpdate = await lInvoice.UpdatePeppolStatus();
            if (!ReferenceEquals(lInvoice, _invoice)) return;
            if (lUpdate != null && lUpdate.ReturnCode != ReturnCodes.Success)
            {
                _peppolText = string.Empty; _peppolTip = lUpdate.Message ?? string.Empty; _peppolIcon = "Invoices/Error64.png";
                RaisePeppol();
                return;
            }
            LoadPeppol(); RaisePeppol();
            ShellLinks.RaiseInvoiceChanged(lInvoice.Id);
        }
        catch { }
    }

    /// <summary>
    /// Saves pending edits first and stops if that fails. It then sets the seller company from the
    /// selected club, validates, asks for confirmation, checks the customer's Peppol registration,
    /// and sends.
    /// </summary>
    public async Task SendPeppolAsync()
    {
        if (_invoice == null) return;
        if (_dirty && !Save()) return;
        // A club lookup that fails leaves the company id as it was.
        try { _invoice!.CompanyId = _user.Clubs.FindByClubId(_club?.Id as int? ?? ClubId).CompanyId; } catch { }
        ReturnModel lValid = _invoice.IsPeppolValid;
        if (lValid.ReturnCode == ReturnCodes.Error) { Warn?.Invoke(lValid.Message); return; }
        if (!(Ask?.Invoke(T.Get("msgPeppolAskSend", _invoice.Id.ToString())) ?? false)) return;

        // While true, IsReadOnly and the Can* flags lock editing until the finally block resets
        // it.
        _peppolSending = true;
        RaisePeppol();
        var lInvoice = _invoice;
        try
        {
            ReturnModel lCheck = await lInvoice.CheckPeppolRegistration();
            if (lCheck.ReturnCode != ReturnCodes.Success)
            {
                // A failed registration check reloads the stored Peppol state before warning.
                LoadPeppol();
                Warn?.Invoke(PeppolCheckFailedText(lCheck));
                return;
            }
            byte[]? lPdf = null;
            // Depending on the configured base URL and database server, a PDF is rendered on a
            // worker thread and attached. Otherwise Send2Peppol receives null.
            if (_user.GetBaseUrlCore().Length == 0 || !_user.DatabaseServer.ToLower().Contains("dbhost01.example"))
            {
                string lBy = Emp?.FullName ?? string.Empty;
                lPdf = await Task.Run(() => lInvoice.GetReportPDF(lBy));
            }
            ReturnModel lSend = await lInvoice.Send2Peppol(lPdf);
            // The stored Peppol state is reloaded and the change announced whether or not the send
            // succeeded.
            LoadPeppol();
            ShellLinks.RaiseInvoiceChanged(lInvoice.Id);
            if (lSend.ReturnCode != ReturnCodes.Success) { Warn?.Invoke(lSend.Message); }
        }
        catch (Exception lEx) { Warn?.Invoke(lEx.Message); }
        finally { _peppolSending = false; RaisePeppol(); }
    }

    // ================= Rappels =================
    public string ReminderInfo => _reminderInfo;
    /// <summary>
    /// Reminder choices apply only to stored invoices.
    /// </summary>
    public bool CanChangeReminder => _invoice != null;

    /// <summary>
    /// Selected reminder option. The Reminder setter runs ReminderChosen unless LoadReminderState
    /// is filling it.
    /// </summary>
    private InvoiceOption? _reminder;

    /// Een afzonderlijke rappel aan/uitzetten voor deze factuur
    public InvoiceOption? Reminder
    {
        get => _reminder;
        // User changes run ReminderChosen. Loads set _loadingReminders so only the display
        // updates.
        set { if (Set(ref _reminder, value, nameof(Reminder)) && !_loadingReminders) ReminderChosen(); }
    }

    /// <summary>
    /// Shows that the dossier itself has reminders switched off.
    /// </summary>
    public bool DossierRemindersOff => _invoice != null && !_dossierRemindersOn;

    /// <summary>
    /// Reads the reminder state from the invoice, its member and its dossier into the dropdown and
    /// the info text. The selection is written to the field and raised in finally, so it never runs
    /// ReminderChosen.
    /// </summary>
    private void LoadReminderState()
    {
        _loadingReminders = true;
        try
        {
            _reminderInfo = string.Empty;
            // A new document selects option 0 and shows no info. The finally block still raises
            // the properties.
            if (_invoice == null) { _reminder = Reminders.FirstOrDefault(); return; }

            _dossierRemindersOn = false;
            try { _dossierRemindersOn = _invoice.Relation != null && _invoice.Relation.RemindersEnabled; } catch { }

            Member? lMember = null;
            try { lMember = _invoice.Member; } catch { }
            int lCount = 0; DateTime? lOn = null;
            InvoiceReminderStatus lStatus = InvoiceReminderStatus.Default;
            try { lStatus = _invoice.GetReminderState(out lCount, out lOn); } catch { }

            // Member-wide off (2) wins over invoice stopped (1), which wins over automatic (0).
            // Lookups that fail count as the defaults.
            int lChoice = lMember != null && lMember.ReminderStatus == MemberReminderStatus.NoReminders ? 2
                        : lStatus == InvoiceReminderStatus.Stopped ? 1
                        : 0;
            _reminder = Reminders.FirstOrDefault(r => (int)r.Id == lChoice);

            // Info text: dossier off first, then "none sent yet" for a count of 0 or less. Count 1
            // gives first, 2 gives second, and any higher count gives third, followed by the send
            // date.
            if (!_dossierRemindersOn) _reminderInfo = T.Or("msgremindersoffdossier", "Rappels staan uit voor dit dossier");
            else if (lCount <= 0) _reminderInfo = T.Or("lblnoreminderyet", "Nog geen rappel verstuurd");
            else _reminderInfo = $"{(lCount == 2 ? T.Or("lblsecondreminder", "2e rappel") : lCount == 1 ? T.Or("lblfirstreminder", "1e rappel") : T.Or("lblthirdreminder", "3e rappel"))} {T.Or("lblsenton", "verstuurd op")} {lOn:dd/MM/yyyy}".Trim();
        }
        finally
        {
            // The flag is reset before the properties are raised, so the raise shows the loaded
            // choice without acting on it.
            _loadingReminders = false;
            OnPropertyChanged(nameof(Reminder)); OnPropertyChanged(nameof(ReminderInfo));
            OnPropertyChanged(nameof(DossierRemindersOff));
        }
    }

    /// <summary>
    /// Applies the user's reminder choice. With dossier reminders off it only warns and reverts.
    /// Choice 2 needs a linked member and confirmation, and switches reminders off for all of that
    /// customer's invoices. Choices 0 and 1 first re-enable an opted-out customer after
    /// confirmation, then set the invoice status.
    /// </summary>
    private void ReminderChosen()
    {
        if (_invoice == null) return;
        if (!_dossierRemindersOn)
        {
            Warn?.Invoke(T.Or("msgremindersoffdossierreadonly", "Rappels staan uit voor dit dossier, dus deze keuze heeft nu geen effect."));
            LoadReminderState();
            return;
        }
        try
        {
            Member? lMember = _invoice.Member;
            // Read before the change, to know whether choices 0 and 1 must switch the customer
            // back on.
            bool lMemberOff = lMember != null && lMember.ReminderStatus == MemberReminderStatus.NoReminders;
            int lChoice = (int)(_reminder?.Id ?? 0);
            if (lChoice == 2) // uit voor de klant
            {
                if (lMember == null) { Warn?.Invoke(T.Or("msgnomemberoninvoice", "Deze factuur is niet aan een klantenfiche gekoppeld.")); LoadReminderState(); return; }
                if (!(Ask?.Invoke(T.Or("msgreminderoffcustomer", "Dit schakelt de rappels uit voor ALLE facturen van deze klant, ook toekomstige. Doorgaan?")) ?? false)) { LoadReminderState(); return; }
                lMember.ReminderStatus = MemberReminderStatus.NoReminders;
            }
            else
            {
                if (lMemberOff)
                {
                    if (!(Ask?.Invoke(T.Or("msgreminderoncustomer", "Dit zet de rappels weer aan voor ALLE facturen van deze klant. Doorgaan?")) ?? false)) { LoadReminderState(); return; }
                    lMember.ReminderStatus = MemberReminderStatus.Default;
                }
                // Choice 1 stops reminders for this invoice. Choice 0 restores the default.
                _invoice.ReminderStatus = lChoice == 1 ? InvoiceReminderStatus.Stopped : InvoiceReminderStatus.Default;
            }
        }
        catch (Exception lEx) { Warn?.Invoke(lEx.Message); }
        // Always reloads, so the dropdown and text show what was stored, including after a refusal
        // or an error.
        LoadReminderState();
    }

    /// <summary>
    /// Properties that show only on the collapsed header cards. The constructor's handler re-raises
    /// them after every other property change, and skips them when they themselves are raised to
    /// avoid recursion.
    /// </summary>
    private static readonly HashSet<string> OverviewNames = new HashSet<string>
    {
        nameof(PaidText), nameof(IsSettled), nameof(InvoiceId),
        nameof(AddressSummary), nameof(CountryFlag),
        nameof(PeppolSummary), nameof(PeppolState), nameof(NotePreview), nameof(HasNote),
        nameof(CollapsedSummary), nameof(DossierRemindersOff)
    };
}
