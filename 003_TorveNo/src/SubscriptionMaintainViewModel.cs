/*
 * Drives a maintenance screen for subscription types: a searchable list on the right and one
 * editable detail card whose text-backed fields are converted and written back on save. Init fills
 * the choice lists once under the _loading guard and then builds the list. LoadRecord copies one
 * Subscription into the fields, and NewRecord prepares add mode. Save either creates a record
 * through SubscriptionFactory or updates the loaded one, then stores clubs, accesses and child
 * rows. Every editable setter goes through Field, which marks the card dirty unless _loading is
 * set, so loads and programmatic refills never look like user edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using WpfBrush = System.Windows.Media.Brush;
using WpfColor = System.Windows.Media.Color;

namespace TorveNo
{
    /// <summary>
    /// ABONNEMENT — ViewModel van het onderhoudsscherm voor abonnementen.
    /// Eén detailformulier met rechts een zoek-/selectielijst.
    /// </summary>
    internal sealed class SubscriptionMaintainViewModel : ObservableObject
    {
        /// <summary>
        /// Source of every service this view model reads or writes: parameters, lookup lists, the
        /// current club and employee, and the subscription factory.
        /// </summary>
        private readonly ConnectedUser _user;
        private Subscription _record;    // geladen/aangemaakt element (null in toevoeg­modus zonder record)
        /// <summary>
        /// Set during Init, LoadRecord and NewRecord, and saved and restored by RefreshGroups and
        /// FillMandatoryCosts. While it is true, Touch ignores changes and several setters skip
        /// side effects such as ApplyTypeChange or clearing dependent fields. RefreshGroups and
        /// FillMandatoryCosts restore the previous value, so they can also run inside a load.
        /// </summary>
        private bool _loading;           // tijdens laden/init geen 'dirty'

        public SubscriptionMaintainViewModel(ConnectedUser aUser)
        {
            _user = aUser;
            // The child grids update their counts and mark the card dirty when rows are added or
            // removed. On Clear, e.NewItems is null, which WireRows tolerates. Touch does nothing
            // while loading, so LoadChildren's Clear and Add calls leave IsDirty alone. Clubs and
            // Accesses have no such hook; Init wires their rows once instead.
            Statuses.CollectionChanged += (s, e) => { WireRows(e.NewItems); OnPropertyChanged(nameof(DiscountCount)); Touch(); };
            Options.CollectionChanged += (s, e) => { WireRows(e.NewItems); OnPropertyChanged(nameof(OptionCount)); Touch(); };
            Actions.CollectionChanged += (s, e) => { WireRows(e.NewItems); OnPropertyChanged(nameof(ActionCount)); Touch(); };
            // Derived read-only properties have no setters that could notify, so this handler
            // re-raises them when an input changes. HeaderTitle follows the description and add
            // mode, SummaryText follows any name in SummaryInputs, and MandatoryCount follows the
            // three mandatory-cost slots.
            PropertyChanged += (s, e) =>
            {
                if (e.PropertyName == nameof(Description) || e.PropertyName == nameof(AddMode)) OnPropertyChanged(nameof(HeaderTitle));
                if (SummaryInputs.Contains(e.PropertyName)) OnPropertyChanged(nameof(SummaryText));
                if (e.PropertyName == nameof(Mandatory1) || e.PropertyName == nameof(Mandatory2) || e.PropertyName == nameof(Mandatory3))
                    OnPropertyChanged(nameof(MandatoryCount));
            };
        }

        #region Advies- en keuzelijsten

        /// <summary>Soort: lidmaatschap / proefabonnement / ander.</summary>
        public List<SubscriptionMaintainOption> KindOptions { get; } = new List<SubscriptionMaintainOption>
        {
            new SubscriptionMaintainOption { Id = 1, Text = T.Or("lblNsetSubKindMembership", "Lidmaatschap (actief lid)") },
            new SubscriptionMaintainOption { Id = 2, Text = T.Or("lblNsetSubKindTrial", "Proefabonnement") },
            new SubscriptionMaintainOption { Id = 3, Text = T.Or("lblNsetSubKindOther", "Ander (telt niet als lid)") }
        };
        /// <summary>
        /// These lists stay empty until Init fills them once. Groups, MandatoryCosts, Contracts,
        /// the VAT lists and the child-choice lists are observable collections because later calls
        /// clear, extend or refill them.
        /// </summary>
        public List<SubscriptionMaintainOption> Types { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> PeriodUnits { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> VisitsUnits { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> ContractUnits { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> PayPeriodUnits { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> TurnCardTypes { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> SuspendTypes { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> Tags { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> MaxSuspendUnits { get; } = new List<SubscriptionMaintainOption>();
        public ObservableCollection<SubscriptionMaintainOption> Groups { get; } = new ObservableCollection<SubscriptionMaintainOption>();
        public ObservableCollection<SubscriptionMaintainOption> MandatoryCosts { get; } = new ObservableCollection<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> PayMethods { get; } = new List<SubscriptionMaintainOption>();
        public List<SubscriptionMaintainOption> RevenueGroups { get; } = new List<SubscriptionMaintainOption>();
        public ObservableCollection<string> Contracts { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> VatOptions1 { get; } = new ObservableCollection<string>();
        public ObservableCollection<string> VatOptions2 { get; } = new ObservableCollection<string>();
        public ObservableCollection<SubscriptionMaintainOption> StatusChoices { get; } = new ObservableCollection<SubscriptionMaintainOption>();
        public ObservableCollection<SubscriptionMaintainOption> OptionChoices { get; } = new ObservableCollection<SubscriptionMaintainOption>();
        public ObservableCollection<SubscriptionMaintainOption> ActionChoices { get; } = new ObservableCollection<SubscriptionMaintainOption>();

        /// <summary>Standaardachtergrond-afbeeldingen voor de webshop.</summary>
        public List<string> Backgrounds { get; } = new List<string>
        {
            "https://media.example/subscription/Spinning.jpg",
            "https://media.example/subscription/Padel.jpg",
            "https://media.example/subscription/Boulder.jpg",
            "https://media.example/subscription/Boxing.jpg",
            "https://media.example/subscription/Climbing.jpg",
            "https://media.example/subscription/Crossfit.jpg",
            "https://media.example/subscription/Fitness.jpg",
            "https://media.example/subscription/MartialArts.jpg",
            "https://media.example/subscription/Swimming.jpg",
            "https://media.example/subscription/Tennis.jpg",
            "https://media.example/subscription/Trampoline.jpg",
            "https://media.example/subscription/Wellness.jpg",
            "https://media.example/subscription/Yoga.jpg",
            "https://media.example/subscription/Nutrition.jpg",
            "https://media.example/subscription/Running.jpg",
            "https://media.example/subscription/Dance.jpg",
            "https://media.example/subscription/GroupClasses.jpg",
            "https://media.example/subscription/PT.jpg"
        };

        /// <summary>Aantal verplichte kosten (max. 3) — samenvattingsregel.</summary>
        public int MandatoryCount => new[] { _mandatory1, _mandatory2, _mandatory3 }.Count(m => m.GetValueOrDefault() > 0);

        /// <summary>Titel van de detailkaart: de omschrijving, of "nieuw" in toevoegmodus.</summary>
        public string HeaderTitle
        {
            // Trimming only decides whether a description exists; a non-blank description is
            // returned untrimmed. A blank or whitespace-only description shows the new-type
            // caption in add mode and an empty title for a loaded record.
            get
            {
                if (_description.Trim().Length > 0) return _description;
                return _addMode ? T.Or("lblNewMembershipType", "Nieuw lidmaatschapstype") : string.Empty;
            }
        }

        /// <summary>Samenvattingsregel van duur, prijs, betaalperiode, clubs en webshop.</summary>
        public string SummaryText
        {
            get
            {
                // The type decides the parts. A turn card shows its visit count and price, and a
                // cost shows only the price. Unit 5, the Altijd entry of AddUnits, shows a fixed
                // word and the price. Anything else shows quantity and unit. Example with the
                // fallback texts: quantity "1", unit 3 and Total 25.00 give "1 maand" and "€ 25.00
                // per maand"; quantity "12" gives "12 maanden" and the bare price.
                var parts = new List<string>();
                string price = "€ " + Total;
                // IntOf folds unparsable or out-of-range text into 0..100000. A null unit is read
                // as 3, the month entry, which matches the field's default.
                int quantity = IntOf(_periodQuantity, 0, 100000);
                int unit = _periodUnit ?? 3;
                if (IsTurnCard)
                {
                    parts.Add(IntOf(_maxVisits, 0, 1000000) + " " + NumberVisitsCaption.ToLower());
                    parts.Add(price);
                }
                else if (IsCost) parts.Add(price);
                else if (unit == 5)
                {
                    parts.Add(T.Or("lblAlways", "Altijd").ToLower());
                    parts.Add(price);
                }
                else
                {
                    parts.Add(quantity + " " + UnitWord(unit, quantity));
                    parts.Add(quantity == 1 ? price + " " + T.Or("lblForEach", "per") + " " + UnitWord(unit, 1) : price);
                }
                // The pay-period part appears only when the checkbox is on and the number is
                // positive. The unit word is singular only for 1, so PayPeriod "2" with unit 2
                // uses the plural week word.
                int payPeriod = IntOf(_payPeriod, 0, 1000);
                if (_payPeriodOn && payPeriod > 0)
                    parts.Add(T.Or("lblPayPer", "betalen per") + " " + payPeriod + " " + UnitWord(_payPeriodUnit, payPeriod));
                // With the clubs tab shown, zero ticked clubs reads as all clubs, in line with
                // ClubsLimited being false when nothing is ticked.
                if (ShowClubsTab)
                    parts.Add(ClubCount > 0
                        ? ClubCount + " " + ClubUtilities.ResolvePlural(T.Or("lblclubs", "Clubs"), ClubCount).ToLower()
                        : T.Or("lblAllClubs", "Alle clubs").ToLower());
                if (ShowWebshopTab && _webVisible) parts.Add("webshop");
                // Parts are joined with a middle dot, e.g. "1 maand · € 25.00 per maand ·
                // webshop".
                return string.Join(" · ", parts);
            }
        }

        /// <summary>Eenheid als woord, enkelvoud bij aantal 1.</summary>
        internal static string UnitWord(int aUnit, int aQuantity)
        {
            // The int is cast straight to TimeTypes.Type and matched against days through years.
            // Any other value, including the Altijd id, yields an empty word; SummaryText handles
            // unit 5 separately before it gets here.
            bool single = aQuantity == 1;
            switch ((TimeTypes.Type)aUnit)
            {
                case TimeTypes.Type.Days: return single ? T.Or("lblUnitDay", "dag") : T.Or("lblAutomationUnit_days", "dagen");
                case TimeTypes.Type.Weeks: return single ? T.Or("lblUnitWeek", "week") : T.Or("lblAutomationUnit_weeks", "weken");
                case TimeTypes.Type.Months: return single ? T.Or("lblUnitMonth", "maand") : T.Or("lblAutomationUnit_months", "maanden");
                case TimeTypes.Type.Years: return single ? T.Or("lblUnitYear", "jaar") : T.Or("lblAutomationUnit_years", "jaar");
                default: return string.Empty;
            }
        }
        #endregion

        #region Lijst (rechterkant: zoeken + editeerbare rijgrid)

        /// <summary>Alle rijen (ongefilterd); de gefilterde weergave staat in Rows.</summary>
        private readonly List<SubscriptionMaintainRow> _allRows = new List<SubscriptionMaintainRow>();

        /// <summary>De gefilterde lijst die in de rechtergrid wordt afgebeeld.</summary>
        public ObservableCollection<SubscriptionMaintainRow> Rows { get; } = new ObservableCollection<SubscriptionMaintainRow>();
        /// <summary>
        /// _onlyActive starts true, so the list first shows only active subscriptions. A
        /// _typeFilter of -1 and a _groupFilter of 0 both mean no filter, matching the Alle entries
        /// that TypeFilterChoices and GroupFilterChoices put first.
        /// </summary>
        private bool _onlyActive = true;
        private string _searchText = string.Empty;
        private int _typeFilter = -1;   // -1 = alle, anders int(SubType) waarde
        private string _countText = string.Empty;
        #endregion

        #region Kind-tabbladen (clubs, klantenscherm, statussen, opties, acties)

        /// <summary>Filiaal-/clubtoewijzing: alle clubs met opneemvlag + verkoop + incheck.</summary>
        public ObservableCollection<SubscriptionMaintainClubRow> Clubs { get; } = new ObservableCollection<SubscriptionMaintainClubRow>();
        /// <summary>Toegang via klantenscherm(en): alle schermen met opneemvlag.</summary>
        public ObservableCollection<SubscriptionMaintainAccessRow> Accesses { get; } = new ObservableCollection<SubscriptionMaintainAccessRow>();
        public ObservableCollection<SubscriptionMaintainStatusRow> Statuses { get; } = new ObservableCollection<SubscriptionMaintainStatusRow>();
        public ObservableCollection<SubscriptionMaintainOptionRow> Options { get; } = new ObservableCollection<SubscriptionMaintainOptionRow>();
        public ObservableCollection<SubscriptionMaintainActionRow> Actions { get; } = new ObservableCollection<SubscriptionMaintainActionRow>();
        /// <summary>
        /// These flags mirror whether any row is ticked. SyncLimited writes them directly so the
        /// setters' clearing logic does not run.
        /// </summary>
        private bool _clubsLimited;
        private bool _accessLimited;
        /// <summary>
        /// Keep the DataTables the child rows were read from, so SaveChildren can delete, update
        /// and add rows in those same tables. Both are null for a new record; SaveChildren then
        /// falls back to tables taken from the Subscription.
        /// </summary>
        private STSUBSTATUSTable _statusTable;
        private DLMember.STSUBACTIONDataTable _actionTable;

        /// <summary>Beperking tot bepaalde clubs; uitzetten wist alle vinkjes.</summary>
        public bool ClubsLimited
        {
            get => _clubsLimited;
            set
            {
                // Set reports whether the value changed, so only a real switch from on to off,
                // outside a load, clears the ticks. Each cleared row raises its own Include
                // change, which WireRows turns into a ClubCount refresh and a dirty mark.
                if (Set(ref _clubsLimited, value) && !value && !_loading)
                    foreach (SubscriptionMaintainClubRow c in Clubs) c.Include = false;
            }
        }

        /// <summary>Beperking tot bepaalde klantenschermen; uitzetten wist alle vinkjes.</summary>
        public bool AccessLimited
        {
            get => _accessLimited;
            set
            {
                // Same rule as ClubsLimited, applied to the customer-screen rows and AccessCount.
                if (Set(ref _accessLimited, value) && !value && !_loading)
                    foreach (SubscriptionMaintainAccessRow a in Accesses) a.Include = false;
            }
        }

        /// <summary>Synchroniseert “limiteren”-vlaggen met aantal aangevinkt/gevuld (na laden of rij-wijziging).</summary>
        private void SyncLimited()
        {
            // Writes the backing fields instead of the properties, so turning a flag off here
            // never clears rows and never marks the card dirty. The two notifications still let
            // the checkboxes follow. Example: a record with two ticked clubs and no accesses
            // yields ClubsLimited true and AccessLimited false.
            _clubsLimited = ClubCount > 0;
            _accessLimited = AccessCount > 0;
            OnPropertyChanged(nameof(ClubsLimited));
            OnPropertyChanged(nameof(AccessLimited));
        }

        /// <summary>Koppelt rijwijzigingen aan de tellers en de 'dirty'-vlag.</summary>
        private void WireRows(System.Collections.IList aRows)
        {
            // Takes any IList, so it serves both e.NewItems from the CollectionChanged handlers
            // and the full Clubs and Accesses collections. Items that don't implement
            // INotifyPropertyChanged are skipped by OfType.
            if (aRows == null) return;
            foreach (System.ComponentModel.INotifyPropertyChanged row in aRows.OfType<System.ComponentModel.INotifyPropertyChanged>())
            {
                row.PropertyChanged += (s, e) =>
                {
                    // Only Include affects the counters. HasDetails is set by LoadClubsAndAccesses
                    // from stored data, so it returns before Touch. Every other row property
                    // change marks the card dirty, subject to the _loading guard.
                    if (s is SubscriptionMaintainClubRow && e.PropertyName == "Include") OnPropertyChanged(nameof(ClubCount));
                    if (s is SubscriptionMaintainAccessRow && e.PropertyName == "Include") OnPropertyChanged(nameof(AccessCount));
                    if (e.PropertyName == "HasDetails") return;
                    Touch();
                };
            }
        }
        #endregion

        #region Toestand

        /// <summary>Club-id van de ingelogde gebruiker.</summary>
        private int ClubId => _user.CurrentClub?.Id ?? 0;

        /// <summary>"voornaam naam" van de medewerker voor historiek en wijzigingsspoor.</summary>
        private string Emp => _user.CurrentEmployee?.FullName ?? string.Empty;

        /// <summary>
        /// This permission gates saving, adding, copying and removing. A missing employee, or any
        /// exception while reading it, counts as no permission and disables those commands.
        /// </summary>
        private bool AllowMemberPay
        {
            get { try { return _user.CurrentEmployee?.AllowMemberPay ?? false; } catch { return false; } }
        }

        /// <summary>Parameterwaarde voor de huidige club.</summary>
        private string Param(string aName)
        {
            // Any failure or null value becomes an empty string, so callers can Trim, Split or
            // test Length without null checks. For example, a missing multi-club parameter makes
            // ShowClubsTab true, because "" differs from "0".
            try { return _user.GetParameterValue(aName, ClubId) ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>Aantal decimalen voor prijsweergave.</summary>
        private int Decimals { get { try { return Math.Max(0, _user.NumberOfDecimals); } catch { return 2; } } }
        #endregion

        #region Eigenschappen — zoeken/filteren (lijstgrid rechts)

        /// <summary>
        /// Each filter setter calls ApplyFilter only when the value really changes. OnlyActive also
        /// refreshes FilterCaption, which is shown above the list.
        /// </summary>
        public bool OnlyActive
        {
            get => _onlyActive;
            set { if (Set(ref _onlyActive, value)) { OnPropertyChanged(nameof(FilterCaption)); ApplyFilter(); } }
        }
        /// <summary>Bovenaan weergegeven actieve filter.</summary>
        public string FilterCaption => _onlyActive ? T.Or("chkactive", "Actief") : T.Or("btnnoFilter", "Geen filter");

        public int GroupFilter
        {
            get => _groupFilter;
            set { if (Set(ref _groupFilter, value)) ApplyFilter(); }
        }
        private int _groupFilter;

        public int TypeFilter
        {
            get => _typeFilter;
            set { if (Set(ref _typeFilter, value)) ApplyFilter(); }
        }
        /// <summary>Filtercombo begint met "Alle" (filter uit) gevolgd door de groepen.</summary>
        public List<SubscriptionMaintainOption> GroupFilterChoices =>
            new[] { new SubscriptionMaintainOption { Id = 0, Text = T.Or("lblall", "Alle") } }
                .Concat(Groups.Where(g => g.Id > 0)).ToList();
        /// <summary>Filtercombo: "Alle" (-1) + de drie subtypes.</summary>
        public List<SubscriptionMaintainOption> TypeFilterChoices =>
            new[] { new SubscriptionMaintainOption { Id = -1, Text = T.Or("lblall", "Alle") } }.Concat(Types).ToList();

        /// <summary>
        /// Null is stored as an empty string, so ApplyFilter can Trim it without checks. An
        /// all-whitespace search acts as no search.
        /// </summary>
        public string SearchText
        {
            get => _searchText;
            set { if (Set(ref _searchText, value ?? string.Empty)) ApplyFilter(); }
        }

        /// <summary>
        /// Counts all loaded rows, not just the filtered ones; LoadList sets it.
        /// </summary>
        public string CountText { get => _countText; private set => Set(ref _countText, value); }

        /// <summary>
        /// Both are fixed in Init from club parameters. They raise no change notification of their
        /// own.
        /// </summary>
        public bool ShowClubsTab { get; private set; }
        public bool ShowWebshopTab { get; private set; }
        /// <summary>Opties-/Acties-tabblad alleen tonen bij ≥ 1 configuratie.</summary>
        public bool ShowOptionsTab { get => _showOptionsTab; private set => Set(ref _showOptionsTab, value); }
        private bool _showOptionsTab;
        public bool ShowActionsTab { get => _showActionsTab; private set => Set(ref _showActionsTab, value); }
        private bool _showActionsTab;

        /// <summary>
        /// Counts for the tab headers. The constructor's CollectionChanged handlers raise the first
        /// three, and WireRows raises the club and access counts.
        /// </summary>
        public int DiscountCount => Statuses.Count;
        public int OptionCount => Options.Count;
        public int ActionCount => Actions.Count;
        public int ClubCount => Clubs.Count(c => c.Include);
        public int AccessCount => Accesses.Count(a => a.Include);
        private bool _dirty;
        /// <summary>
        /// CanSave and ShowDirtyChip depend on this flag, so they are re-raised only when it
        /// actually changes. The setter is private: Touch sets it, while loading, saving,
        /// cancelling and deleting clear it, and NewRecord sets it explicitly.
        /// </summary>
        public bool IsDirty
        {
            get => _dirty;
            private set { if (Set(ref _dirty, value)) { OnPropertyChanged(nameof(CanSave)); OnPropertyChanged(nameof(ShowDirtyChip)); } }
        }

        /// <summary>"Onopgeslagen wijzigingen"-chip — niet bij nieuw aanmaken.</summary>
        public bool ShowDirtyChip => _dirty && !_addMode;
        private bool _addMode;
        /// <summary>True sinds "Voeg toe" en tot het opslaan; vult de detailkolom met een leeg nieuw record.</summary>
        public bool AddMode { get => _addMode; private set { if (Set(ref _addMode, value)) RaiseState(); } }

        /// <summary>Detailkaart toont een bestaand record of nieuw aanmaken.</summary>
        public bool HasRecord => _addMode || _record != null;

        /// <summary>ID van het huidige (of nieuwe) record — voor weergave in de detailkaart.</summary>
        public int RecordId => _addMode ? 0 : (_record?.Id ?? 0);
        /// <summary>Beschrijving van het geladen record.</summary>
        public string RecordDescription => _record?.Description ?? string.Empty;
        private bool _isUsed;

        /// <summary>
        /// In add mode removal is always allowed, because removing then means discarding the
        /// unsaved card. For a stored record it needs permission and a record that IsUsed reported
        /// as unused. Copy and history need a loaded record and are off in add mode.
        /// </summary>
        public bool CanSave => _dirty && AllowMemberPay;
        public bool CanAdd => AllowMemberPay && !_addMode;
        public bool CanCopy => AllowMemberPay && !_addMode && _record != null;
        public bool CanRemove => _addMode || (AllowMemberPay && _record != null && !_isUsed);
        public bool CanHistory => !_addMode && _record != null;

        /// <summary>Kindtabbladen (klantenscherm, kortingen, …) pas na opslaan — detailkaart heeft eerst een Id nodig.</summary>
        public bool ChildTabsEnabled => !_addMode;

        /// <summary>Type niet wijzigbaar zolang het abonnement in gebruik is.</summary>
        public bool TypeEnabled => _addMode || !_isUsed;

        /// <summary>Pagina-URL van de publieke webshopwizard voor dit abonnement (leeg bij nieuw, zonder record of inactief).</summary>
        public string WebshopLink => _addMode || _record == null || !_active ? string.Empty : SafeBaseUrl() + "/client/registration/webshopwizard?subscriptionId=" + _record.Id;

        /// <summary>
        /// Returns an empty base when the base URL can't be read, which leaves only the relative
        /// path in WebshopLink.
        /// </summary>
        private string SafeBaseUrl()
        {
            try { return _user.GetBaseUrlCore(ClubId, true); }
            catch { return string.Empty; }
        }

        /// <summary>
        /// Re-raises every property derived from add mode, the loaded record and permissions. It is
        /// called after changes to _record or AddMode, because _record has no notification of its
        /// own.
        /// </summary>
        private void RaiseState()
        {
            OnPropertyChanged(nameof(ShowDirtyChip));
            OnPropertyChanged(nameof(HasRecord)); OnPropertyChanged(nameof(RecordId)); OnPropertyChanged(nameof(RecordDescription));
            OnPropertyChanged(nameof(CanSave));
            OnPropertyChanged(nameof(CanAdd)); OnPropertyChanged(nameof(CanCopy)); OnPropertyChanged(nameof(CanRemove));
            OnPropertyChanged(nameof(CanHistory)); OnPropertyChanged(nameof(ChildTabsEnabled)); OnPropertyChanged(nameof(TypeEnabled)); OnPropertyChanged(nameof(WebshopLink));
        }

        /// <summary>Elke gebruikerswijziging markeert het record als gewijzigd.</summary>
        private void Touch() { if (_loading) return; IsDirty = true; }
        /// <summary>
        /// Shared setter for editable fields. It stores the value through Set under the caller's
        /// property name and marks the card dirty only if the value changed. It returns whether the
        /// value changed, so setters can chain side effects, e.g. Price1 re-raising Total.
        /// </summary>
        private bool Field<TValue>(ref TValue aField, TValue aValue, [System.Runtime.CompilerServices.CallerMemberName] string aName = null)
            { if (!Set(ref aField, aValue, aName)) return false; Touch(); return true; }
        #endregion

        #region Eigenschappen — detailkaart (top)

        public string Description
        {
            get => _description;
            // Re-raising DescriptionMissing keeps the label binding in step. The flag itself only
            // changes in Validate, LoadRecord and NewRecord.
            set { if (Field(ref _description, value ?? string.Empty)) OnPropertyChanged(nameof(DescriptionMissing)); }
        }
        private string _description = string.Empty;
        public bool DescriptionMissing { get => _descriptionMissing; private set => Set(ref _descriptionMissing, value); }   // label turns red until filled
        private bool _descriptionMissing;

        public bool Active
        {
            get => _active;
            set { if (Field(ref _active, value)) OnPropertyChanged(nameof(WebshopLink)); }   // webshopwizard-link appears when active
        }
        private bool _active = true;

        public int? GroupId { get => _groupId; set => Field(ref _groupId, value); }
        private int? _groupId;
        public bool OpenGate { get => _openGate; set => Field(ref _openGate, value); }
        private bool _openGate = true;
        public bool Max1CheckIn { get => _max1CheckIn; set => Field(ref _max1CheckIn, value); }
        private bool _max1CheckIn;
        public bool SkipAccessCheck { get => _skipAccessCheck; set => Field(ref _skipAccessCheck, value); }
        private bool _skipAccessCheck;
        #endregion

        #region Eigenschappen — Abonnement (top, links)

        public int SubTypeId
        {
            get => _subTypeId;
            set
            {
                // Outside loads, a type switch runs ApplyTypeChange to reset the visit and cost
                // fields. RaiseTypeState runs either way, because the Show and Enabled flags
                // depend on the type. During LoadRecord the loaded visit values must survive, so
                // ApplyTypeChange is skipped then.
                if (!Field(ref _subTypeId, value)) return;
                if (!_loading) ApplyTypeChange();
                RaiseTypeState();
            }
        }
        /// <summary>
        /// Defaults to 1, the Abonnement entry of Types.
        /// </summary>
        private int _subTypeId = 1;

        /// <summary>
        /// NumberVisitsCaption switches to the credits label when a turn card uses the Credits
        /// type, so it is re-raised here.
        /// </summary>
        public int TurnCardType { get => _turnCardType; set { if (Field(ref _turnCardType, value)) OnPropertyChanged(nameof(NumberVisitsCaption)); } }
        private int _turnCardType;

        public string PeriodQuantity { get => _periodQuantity; set => Field(ref _periodQuantity, value ?? string.Empty); }
        /// <summary>
        /// Quantities, prices and limits are kept as the raw text the user typed. They are
        /// converted by IntOf or TryNumber only when read, so bad text never throws in a setter.
        /// </summary>
        private string _periodQuantity = "1";

        public int? PeriodUnit
        {
            get => _periodUnit;
            set
            {
                if (!Field(ref _periodUnit, value)) return;
                // Unit 5 is the Altijd entry; outside loads its quantity is set to "0" and the
                // quantity box is disabled. During loads the stored quantity is kept.
                if (!_loading && value == 5) PeriodQuantity = "0";   // Altijd: aantal ongedefinieerd
                OnPropertyChanged(nameof(PeriodQuantityEnabled));
            }
        }
        private int? _periodUnit = 3;
        public bool PeriodQuantityEnabled => _periodUnit != 5;

        public bool PayPeriodOn
        {
            get => _payPeriodOn;
            // Switching the pay period off outside a load empties the number, so SummaryText and
            // Save see no pay period.
            set { if (Field(ref _payPeriodOn, value) && !value && !_loading) PayPeriod = string.Empty; }
        }
        private bool _payPeriodOn;
        /// <summary>
        /// A minus sign is stripped because PayPeriodUnit carries the sign. Save stores weeks (unit
        /// 2) as a negative number and months as positive, and LoadRecord reverses this. Example: a
        /// stored -4 loads as "4" with unit 2 and saves back as -4.
        /// </summary>
        public string PayPeriod { get => _payPeriod; set => Field(ref _payPeriod, (value ?? string.Empty).Replace("-", string.Empty)); }
        private string _payPeriod = string.Empty;
        public int PayPeriodUnit { get => _payPeriodUnit; set => Field(ref _payPeriodUnit, value); }
        private int _payPeriodUnit = 3;

        public bool LimitVisits
        {
            get => _limitVisits;
            set
            {
                if (!Field(ref _limitVisits, value)) return;
                // Outside loads, the visits unit is kept only for a subscription-type card with
                // limiting switched on. Every other combination clears it.
                if (!_loading && !(IsSubscriptionType && value)) VisitsUnit = null;
                // A turn card can't be unlimited. Unticking is undone by writing the backing field
                // and re-raising LimitVisits, so the checkbox snaps back, while the dirty mark
                // from Field remains.
                if (!_loading && IsTurnCard && !value) { _limitVisits = true; OnPropertyChanged(nameof(LimitVisits)); }  // beurtenkaart: altijd gelimiteerd
                RaiseTypeState();
            }
        }
        private bool _limitVisits;
        public string MaxVisits { get => _maxVisits; set => Field(ref _maxVisits, value ?? string.Empty); }
        private string _maxVisits = "0";
        public string LimitedQuantity { get => _limitedQuantity; set => Field(ref _limitedQuantity, value ?? string.Empty); }
        private string _limitedQuantity = "0";
        public int? VisitsUnit { get => _visitsUnit; set => Field(ref _visitsUnit, value); }
        private int? _visitsUnit;

        public string Note { get => _note; set => Field(ref _note, value ?? string.Empty); }
        private string _note = string.Empty;
        public bool ShowNote { get => _showNote; set => Field(ref _showNote, value); }   // zichtbaar op abonnementenscherm
        private bool _showNote;
        /// <summary>
        /// The three type tests compare SubTypeId against SubType values. The Show and Enabled
        /// flags below derive from them, from _limitVisits and from _turnCardType, so
        /// RaiseTypeState notifies them together.
        /// </summary>
        public bool IsSubscriptionType => _subTypeId == (int)SubType.Subscription;
        public bool IsTurnCard => _subTypeId == (int)SubType.VisitsLimited;
        public bool IsCost => _subTypeId == (int)SubType.Cost;
        public bool ShowVisits => !IsCost;   // kost: geen max. bezoeken
        public bool ShowVisitsLimit => IsSubscriptionType;
        public bool ShowTurnCardType => IsTurnCard;
        public bool ShowCountAsActive => !IsCost;   // kost: telt niet als actief lid
        /// <summary>
        /// MaxVisitsEnabled needs limiting on and a type other than cost. LimitedEnabled
        /// additionally requires the subscription type.
        /// </summary>
        public bool MaxVisitsEnabled => _limitVisits && !IsCost;
        public bool LimitedEnabled => IsSubscriptionType && _limitVisits;
        public bool MandatoriesEnabled => !IsCost;    // geen verplichte kosten bij een kost
        public string NumberVisitsCaption => IsTurnCard && _turnCardType == (int)Drabezo.TorveNo.BusinessLayer.TurnCardType.Credits ? T.Or("lblcredits", "Credits") : T.Or("lblNumberVisits", "Aantal bezoeken");
        #endregion

        #region Eigenschappen — type

        /// <summary>
        /// Radio-button adapters: a checked button sets its type id and an unchecked one is
        /// ignored. The deselect from the previous button therefore never overwrites the new
        /// choice.
        /// </summary>
        public bool TypeSubscription { get => IsSubscriptionType; set { if (value) SubTypeId = 1; } }
        public bool TypeTurnCard { get => IsTurnCard; set { if (value) SubTypeId = 2; } }
        public bool TypeCost { get => IsCost; set { if (value) SubTypeId = 3; } }

        /// <summary>
        /// Notifies every property that depends on SubTypeId, _limitVisits or _turnCardType. It
        /// runs after type or limit changes and at the end of LoadRecord and NewRecord.
        /// </summary>
        private void RaiseTypeState()
        {
            OnPropertyChanged(nameof(TypeSubscription)); OnPropertyChanged(nameof(TypeTurnCard)); OnPropertyChanged(nameof(TypeCost));
            OnPropertyChanged(nameof(IsSubscriptionType)); OnPropertyChanged(nameof(IsTurnCard)); OnPropertyChanged(nameof(IsCost));
            OnPropertyChanged(nameof(ShowVisits)); OnPropertyChanged(nameof(ShowVisitsLimit)); OnPropertyChanged(nameof(ShowTurnCardType)); OnPropertyChanged(nameof(ShowCountAsActive));
            OnPropertyChanged(nameof(MaxVisitsEnabled)); OnPropertyChanged(nameof(LimitedEnabled)); OnPropertyChanged(nameof(MandatoriesEnabled));
            OnPropertyChanged(nameof(NumberVisitsCaption));
        }
        #endregion

        #region Eigenschappen — prijs

        /// <summary>Past de bezoekvelden en verplichte kosten aan na een typewissel.</summary>
        private void ApplyTypeChange()
        {
            // A turn card is always limited and has no period limit, and a maximum that reads as 0
            // is raised to 10. A cost has no visits and no mandatory costs. Switching to a plain
            // subscription leaves the fields unchanged. _limitVisits is written directly so the
            // LimitVisits setter's own rules don't run again.
            if (IsTurnCard)
            {
                LimitedQuantity = "0"; VisitsUnit = null;
                _limitVisits = true; OnPropertyChanged(nameof(LimitVisits));
                if (IntOf(_maxVisits, 0, 100000) == 0) MaxVisits = "10";
            }
            else if (IsCost)
            {
                _limitVisits = false; OnPropertyChanged(nameof(LimitVisits));
                MaxVisits = "0"; LimitedQuantity = "0"; VisitsUnit = null;
                Mandatory1 = Mandatory2 = Mandatory3 = 0;
            }
        }

        /// <summary>
        /// Only the two prices feed Total, so only their setters re-raise it.
        /// </summary>
        public string Price1 { get => _price1; set { if (Field(ref _price1, value ?? string.Empty)) OnPropertyChanged(nameof(Total)); } }
        public string Price2 { get => _price2; set { if (Field(ref _price2, value ?? string.Empty)) OnPropertyChanged(nameof(Total)); } }
        public string Vat1 { get => _vat1; set => Field(ref _vat1, value); }
        public string Vat2 { get => _vat2; set => Field(ref _vat2, value); }
        private string _price1 = "0", _price2 = "0", _vat1, _vat2 = "0";
        /// <summary>Som van beide prijzen, opgemaakt met het aantal decimalen.</summary>
        public string Total
        {
            get
            {
                // Both prices are parsed with any euro sign removed and then added. The sum is
                // formatted with N and the user's decimals, so it includes group separators.
                // Example: 12.5 and 2.5 with Decimals 2 give the N2 text of 15.
                TryNumber(_price1, out decimal a); TryNumber(_price2, out decimal b);
                decimal c = a + b;
                return c.ToString("N" + Decimals, System.Globalization.CultureInfo.CurrentCulture);
            }
        }

        public bool ProRata { get => _proRata; set => Field(ref _proRata, value); }
        private bool _proRata;
        public bool MarkRevenue { get => _markRevenue; set => Field(ref _markRevenue, value); }
        private bool _markRevenue = true;
        public bool CountAsActive { get => _countAsActive; set => Field(ref _countAsActive, value); }
        private bool _countAsActive = true;

        /// <summary>Soort; zet ook CountAsActive.</summary>
        public int Kind { get => _kind; set { if (Field(ref _kind, value)) CountAsActive = value == 1; } }
        /// <summary>
        /// Through the Kind setter, 1 sets CountAsActive true and any other value sets it false.
        /// LoadRecord and NewRecord write _kind directly, so the CountAsActive value they set is
        /// not overwritten.
        /// </summary>
        private int _kind = 1;   // 1 = lidmaatschap, 2 = proefabonnement, 3 = ander

        public int? PayId { get => _payId; set => Field(ref _payId, value); }
        public int? RevenueId { get => _revenueId; set => Field(ref _revenueId, value); }
        private int? _payId;
        private int? _revenueId;
        #endregion

        #region Eigenschappen — verplicht & contract

        public string ContractPeriod { get => _contractPeriod; set => Field(ref _contractPeriod, value ?? string.Empty); }
        private string _contractPeriod = string.Empty;
        public int? ContractUnit { get => _contractUnit; set => Field(ref _contractUnit, value); }
        private int? _contractUnit = 3;
        public string ContractHtml { get => _contractHtml; set => Field(ref _contractHtml, value ?? string.Empty); }
        private string _contractHtml = string.Empty;

        /// <summary>Lijnomschrijving op de factuur.</summary>
        public string InvoiceDescription { get => _invoiceDescription; set => Field(ref _invoiceDescription, value ?? string.Empty); }
        private string _invoiceDescription = string.Empty;

        /// <summary>
        /// 0 means no mandatory cost and matches the empty first entry of MandatoryCosts.
        /// MandatoryCount counts the slots above 0.
        /// </summary>
        public int? Mandatory1 { get => _mandatory1; set => Field(ref _mandatory1, value); }
        public int? Mandatory2 { get => _mandatory2; set => Field(ref _mandatory2, value); }
        public int? Mandatory3 { get => _mandatory3; set => Field(ref _mandatory3, value); }
        private int? _mandatory1 = 0, _mandatory2 = 0, _mandatory3 = 0;
        #endregion

        #region Eigenschappen — webshop

        public bool WebVisible { get => _webVisible; set => Field(ref _webVisible, value); }
        private bool _webVisible;
        public string WebTitle { get => _webTitle; set => Field(ref _webTitle, value ?? string.Empty); }
        private string _webTitle = string.Empty;
        public string WebNote { get => _webNote; set => Field(ref _webNote, value ?? string.Empty); }
        private string _webNote = string.Empty;
        public int TagIndex { get => _tagIndex; set => Field(ref _tagIndex, value); }
        private int _tagIndex;
        public string Background { get => _background; set => Field(ref _background, value ?? string.Empty); }
        private string _background = string.Empty;
        /// <summary>
        /// With OrderOn off, SequenceNo is ignored and Save stores -1. LoadRecord turns OrderOn on
        /// for any stored number other than -1.
        /// </summary>
        public bool OrderOn { get => _orderOn; set => Field(ref _orderOn, value); }
        private bool _orderOn;
        public string SequenceNo { get => _sequenceNo; set => Field(ref _sequenceNo, value ?? string.Empty); }
        private string _sequenceNo = "-1";
        public bool AltCostOn { get => _altCostOn; set => Field(ref _altCostOn, value); }
        private bool _altCostOn;
        public string WebCost { get => _webCost; set => Field(ref _webCost, value ?? string.Empty); }
        private string _webCost = "0";
        /// <summary>
        /// Turning the maximum off outside loads empties the number. Save stores empty text as no
        /// maximum because it doesn't parse as an integer.
        /// </summary>
        public bool MaxActiveOn { get => _maxActiveOn; set { if (Field(ref _maxActiveOn, value) && !value && !_loading) MaxActive = string.Empty; } }
        private bool _maxActiveOn;
        public string MaxActive { get => _maxActive; set => Field(ref _maxActive, value ?? string.Empty); }
        private string _maxActive = string.Empty;
        public bool SingleUse { get => _singleUse; set => Field(ref _singleUse, value); }
        private bool _singleUse;
        /// <summary>
        /// Ages stay free text; Save keeps only positive integers and stores anything else as null.
        /// </summary>
        public string MinAge { get => _minAge; set => Field(ref _minAge, value ?? string.Empty); }
        private string _minAge = string.Empty;
        public string MaxAge { get => _maxAge; set => Field(ref _maxAge, value ?? string.Empty); }
        private string _maxAge = string.Empty;
        public bool Egym { get => _egym; set => Field(ref _egym, value); }
        private bool _egym = true;
        public bool Technogym { get => _technogym; set => Field(ref _technogym, value); }
        private bool _technogym = true;
        #endregion

        #region Eigenschappen — stopzetten

        public bool StopByMember { get => _stopByMember; set => Field(ref _stopByMember, value); }
        private bool _stopByMember;
        public bool SuspendMember { get => _suspendMember; set => Field(ref _suspendMember, value); }
        private bool _suspendMember;
        public bool FixedStartOn
        {
            get => _fixedStartOn;
            // Ticking a fixed start that has no date pre-fills today from the user's clock. A date
            // that was already set is kept.
            set { if (Field(ref _fixedStartOn, value) && value && _fixedStart == null) FixedStart = Today; }
        }
        private bool _fixedStartOn;
        public DateTime? FixedStart { get => _fixedStart; set => Field(ref _fixedStart, value); }
        private DateTime? _fixedStart;
        /// <summary>
        /// Year1 and Year2 decide whether Save keeps the year of the fixed dates; without them only
        /// month and day are stored.
        /// </summary>
        public bool Year1 { get => _year1; set => Field(ref _year1, value); }
        private bool _year1;
        public bool FixedEndOn
        {
            get => _fixedEndOn;
            // Same pre-fill for the fixed end date.
            set { if (Field(ref _fixedEndOn, value) && value && _fixedEnd == null) FixedEnd = Today; }
        }
        private bool _fixedEndOn;
        public DateTime? FixedEnd { get => _fixedEnd; set => Field(ref _fixedEnd, value); }
        private DateTime? _fixedEnd;
        public bool Year2 { get => _year2; set => Field(ref _year2, value); }
        private bool _year2;
        public int SuspendType { get => _suspendType; set => Field(ref _suspendType, value); }   // SuspendProcessType
        private int _suspendType;
        public string MinStop { get => _minStop; set => Field(ref _minStop, value ?? string.Empty); }
        /// <summary>
        /// Starts at "1"; Save raises anything lower to 1 through IntOf.
        /// </summary>
        private string _minStop = "1";
        public bool MaxSuspendOn { get => _maxSuspendOn; set => Field(ref _maxSuspendOn, value); }   // vinkje leeft los van het getal
        private bool _maxSuspendOn;
        public string MaxStop { get => _maxStop; set => Field(ref _maxStop, value ?? string.Empty); }
        private string _maxStop = "0";

        public bool SuspendMaxFieldsOn
        {
            get => _suspendMaxFieldsOn;
            set
            {
                // Outside loads, switching the group off resets every dependent suspend field,
                // including the days checkbox, whose own setter then writes "0". Switching it on
                // re-ticks the days box when a positive day count is still present.
                if (!Field(ref _suspendMaxFieldsOn, value) || _loading) return;
                if (!value)   // onderliggende velden leegmaken
                {
                    MaxSuspendLimitedQuantity = "0"; MaxSuspendQuantity = "0"; SuspendMaxDays = "0";
                    MaxSuspendUnit = 1; SuspendMaxDaysOn = false;
                }
                else if (IntOf(_suspendMaxDays, 0, 100000) > 0) SuspendMaxDaysOn = true;
            }
        }
        private bool _suspendMaxFieldsOn;
        public string MaxSuspendQuantity { get => _maxSuspendQuantity; set => Field(ref _maxSuspendQuantity, value ?? string.Empty); }
        private string _maxSuspendQuantity = "0";
        public string MaxSuspendLimitedQuantity { get => _maxSuspendLimitedQuantity; set => Field(ref _maxSuspendLimitedQuantity, value ?? string.Empty); }
        /// <summary>
        /// Starts at "1", and _maxSuspendUnit starts at 1, the day entry of MaxSuspendUnits.
        /// </summary>
        private string _maxSuspendLimitedQuantity = "1";
        public int? MaxSuspendUnit { get => _maxSuspendUnit; set => Field(ref _maxSuspendUnit, value); }
        private int? _maxSuspendUnit = 1;
        public bool SuspendMaxDaysOn
        {
            get => _suspendMaxDaysOn;
            // Unticking the day limit outside loads writes "0", which Save stores as 0 days.
            set { if (Field(ref _suspendMaxDaysOn, value) && !value && !_loading) SuspendMaxDays = "0"; }
        }
        private bool _suspendMaxDaysOn;
        public string SuspendMaxDays { get => _suspendMaxDays; set => Field(ref _suspendMaxDays, value ?? string.Empty); }
        private string _suspendMaxDays = "0";
        #endregion

        #region Laden en lijst vullen

        /// <summary>Kalenderdag "vandaag" volgens de gebruiker; anders DateTime.Today.</summary>
        private DateTime Today { get { try { return _user.Now.Date; } catch { return DateTime.Today; } } }

        /// <summary>Eenmalige vulling van alle keuzelijsten en de lijst.</summary>
        public void Init()
        {
            // The _loading guard covers the whole fill, so default selections and row additions
            // don't mark the card dirty, and finally restores the flag even if a step throws.
            // Types and Groups must be filled before LoadList, which reads them for type and group
            // texts. Each external source is read in its own try, so one failure only leaves that
            // list short and logs a warning.
            _loading = true;
            try
            {
                // The clubs tab appears unless the parameter is exactly "0" after trimming. The
                // webshop tab needs a non-empty webshop key parameter.
                ShowClubsTab = Param("multi_club_type").Trim() != "0";
                ShowWebshopTab = Param("webshop_api_key").Length > 0;

                Types.Add(new SubscriptionMaintainOption { Id = 1, Text = T.Or("lblSubscription", "Abonnement") });
                Types.Add(new SubscriptionMaintainOption { Id = 2, Text = T.Or("lblTurnCard", "Beurtenkaart") });
                Types.Add(new SubscriptionMaintainOption { Id = 3, Text = T.Or("lblCost", "Kost") });

                // Periods and maximum-suspend units get the extra Altijd entry (id 5); visits and
                // contract units stop at years. The pay-period list offers only weeks and months,
                // the two units Save encodes as the sign of the stored number.
                AddUnits(PeriodUnits, true);
                AddUnits(VisitsUnits, false);
                AddUnits(ContractUnits, false);
                AddUnits(MaxSuspendUnits, true);
                PayPeriodUnits.Add(new SubscriptionMaintainOption { Id = 2, Text = T.Or("lblWeeks", "Weken") });
                PayPeriodUnits.Add(new SubscriptionMaintainOption { Id = 3, Text = T.Or("lblMonths", "Maanden") });

                // Turn-card ids are 0, 1 and 3. LoadRecord maps every stored type other than
                // Reservations and Credits to 0.
                TurnCardTypes.Add(new SubscriptionMaintainOption { Id = 0, Text = T.Or("lblVisits", "Bezoeken") });
                TurnCardTypes.Add(new SubscriptionMaintainOption { Id = 1, Text = T.Or("lblReservations", "Reservaties") });
                TurnCardTypes.Add(new SubscriptionMaintainOption { Id = 3, Text = T.Or("lblcredits", "Credits") });

                SuspendTypes.Add(new SubscriptionMaintainOption { Id = 0, Text = T.Or("lblnoaction", "Geen actie") });
                SuspendTypes.Add(new SubscriptionMaintainOption { Id = 1, Text = T.Or("chkAskExtend", "Verlengen vragen") });
                SuspendTypes.Add(new SubscriptionMaintainOption { Id = 2, Text = T.Or("LBLPRORATA", "Pro rata") });
                SuspendTypes.Add(new SubscriptionMaintainOption { Id = 3, Text = T.Or("lblsuspendnewpayline", "Nieuwe gratis lijn") });

                // A first entry with id 0 and empty text gives the combo a none choice. Tags,
                // Groups, PayMethods and MandatoryCosts have one; RevenueGroups does not.
                Tags.Add(new SubscriptionMaintainOption { Id = 0, Text = string.Empty });
                Tags.Add(new SubscriptionMaintainOption { Id = 1, Text = T.Or("lblpopular", "Populair") });
                Tags.Add(new SubscriptionMaintainOption { Id = 2, Text = T.Or("lblmostchoosen", "Meest gekozen") });
                Tags.Add(new SubscriptionMaintainOption { Id = 3, Text = T.Or("lblnearlysoldout", "Bijna uitverkocht") });

                Groups.Add(new SubscriptionMaintainOption { Id = 0, Text = string.Empty });
                try { foreach (SubscriptionGroup g in _user.SubscriptionGroups.GetList) Groups.Add(new SubscriptionMaintainOption { Id = g.Id, Text = g.Description }); }
                catch (Exception ex) { DebugLog.Warn("abonnementen: groepen: " + ex.Message, "Subscriptions"); }

                PayMethods.Add(new SubscriptionMaintainOption { Id = 0, Text = string.Empty });
                try { foreach (PayMethod pm in _user.PayMethods) PayMethods.Add(new SubscriptionMaintainOption { Id = pm.Id, Text = pm.Description }); }
                catch (Exception ex) { DebugLog.Warn("abonnementen: betaalwijzen: " + ex.Message, "Subscriptions"); }
                try { foreach (RevenueGroup rg in _user.RevenueGroups) RevenueGroups.Add(new SubscriptionMaintainOption { Id = rg.Id, Text = rg.Description }); }
                catch (Exception ex) { DebugLog.Warn("abonnementen: omzetgroepen: " + ex.Message, "Subscriptions"); }

                // An empty first entry means no contract. Rows are skipped when deleted or without
                // html_id, and duplicates are dropped case-insensitively, so "A1" and "a1" appear
                // once.
                Contracts.Add(string.Empty);
                try
                {
                    var seenHtml = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                    foreach (System.Data.DataRow row in _user.Htmls.GetData().Rows)
                        if (row.RowState != System.Data.DataRowState.Deleted && !row.IsNull("html_id"))
                        { string htmlId = Convert.ToString(row["html_id"]); if (seenHtml.Add(htmlId)) Contracts.Add(htmlId); }
                }
                catch (Exception ex) { DebugLog.Warn("abonnementen: contracten: " + ex.Message, "Subscriptions"); }
                // The VAT parameter is a semicolon list whose entries are trimmed, with blanks
                // dropped. Example: "21; 6;;0" gives 21, 6 and 0 in both lists. The two lists
                // start equal but can diverge, because SetVat adds a loaded rate to only one of
                // them.
                foreach (string vat in Param("vat_options").Split(';').Select(x => x.Trim()).Where(x => x.Length > 0))
                { VatOptions1.Add(vat); VatOptions2.Add(vat); }

                if (ShowClubsTab)
                {
                    // Club rows exist only when the tab is shown. WireRows is called once on the
                    // full collection because Clubs has no CollectionChanged hook.
                    try { foreach (Club club in _user.Clubs) Clubs.Add(new SubscriptionMaintainClubRow { OwnerId = club.Id, Name = club.Description }); }
                    catch (Exception ex) { DebugLog.Warn("abonnementen: clubs: " + ex.Message, "Subscriptions"); }
                    WireRows(Clubs);
                }
                try
                {
                    foreach (System.Data.DataRow row in _user.ClientDisplays.GetData().Rows)
                    {
                        if (row.RowState == System.Data.DataRowState.Deleted) continue;
                        // Deleted rows are skipped, and a null display name becomes an empty
                        // string.
                        Accesses.Add(new SubscriptionMaintainAccessRow { DisplayId = Convert.ToInt32(row["display_id"]), Name = row.IsNull("display_name") ? string.Empty : Convert.ToString(row["display_name"]) });
                    }
                }
                catch (Exception ex) { DebugLog.Warn("abonnementen: klantenschermen: " + ex.Message, "Subscriptions"); }
                WireRows(Accesses);

                // Filling the child choice lists also decides ShowOptionsTab and ShowActionsTab.
                // LoadList then builds the grid, and FillMandatoryCosts fills the cost combos from
                // the stored subscriptions.
                RefreshStatuses(); RefreshOptions(); RefreshActions();

                LoadList();
                FillMandatoryCosts();
            }
            finally { _loading = false; }
        }

        /// <summary>
        /// Ids 1 to 4 run from days to years and 5 is Altijd. These are the ids UnitWord casts to
        /// TimeTypes.Type and PeriodUnit treats as always.
        /// </summary>
        private static void AddUnits(System.Collections.Generic.List<SubscriptionMaintainOption> aList, bool aWithAlways)
        {
            aList.Add(new SubscriptionMaintainOption { Id = 1, Text = T.Or("lblDays", "Dagen") });
            aList.Add(new SubscriptionMaintainOption { Id = 2, Text = T.Or("lblWeeks", "Weken") });
            aList.Add(new SubscriptionMaintainOption { Id = 3, Text = T.Or("lblMonths", "Maanden") });
            aList.Add(new SubscriptionMaintainOption { Id = 4, Text = T.Or("lblYears", "Jaren") });
            if (aWithAlways) aList.Add(new SubscriptionMaintainOption { Id = 5, Text = T.Or("lblAlways", "Altijd") });
        }

        /// <summary>
        /// Plural labels for the grid's unit column. Unlike UnitWord, it has a case for Always.
        /// </summary>
        private static string UnitText(TimeTypes.Type aUnit)
        {
            switch (aUnit)
            {
                case TimeTypes.Type.Days: return T.Or("lblDays", "Dagen");
                case TimeTypes.Type.Weeks: return T.Or("lblWeeks", "Weken");
                case TimeTypes.Type.Months: return T.Or("lblMonths", "Maanden");
                case TimeTypes.Type.Years: return T.Or("lblYears", "Jaren");
                case TimeTypes.Type.Always: return T.Or("lblAlways", "Altijd");
                default: return string.Empty;
            }
        }

        /// <summary>Herlaadt de statuslijst (o.a. na aanmaak of verwijdering van een status).</summary>
        public void RefreshStatuses()
        {
            // Cleared and refilled in place, so bound combos keep the same collection. A failing
            // read leaves the list empty and logs a warning.
            StatusChoices.Clear();
            try { foreach (Status st in _user.Statusses.GetList(false)) StatusChoices.Add(new SubscriptionMaintainOption { Id = st.Id, Text = st.Description }); }
            catch (Exception ex) { DebugLog.Warn("abonnementen: statussen: " + ex.Message, "Subscriptions"); }
        }

        public void RefreshOptions()
        {
            OptionChoices.Clear();
            try { foreach (DLMember.STOPTIONRow row in _user.Options.GetData(false).Rows)
                    if (row.RowState != System.Data.DataRowState.Deleted) OptionChoices.Add(new SubscriptionMaintainOption { Id = row.option_id, Text = Convert.ToString(row["option_name"]) }); }
            catch (Exception ex) { DebugLog.Warn("abonnementen: opties: " + ex.Message, "Subscriptions"); }
            // The tab is hidden whenever no option choices were loaded, whether none exist or the
            // read failed.
            ShowOptionsTab = OptionChoices.Count > 0;
        }

        public void RefreshActions()
        {
            ActionChoices.Clear();
            // _user.Actions is set to null before GetData is read, the same pattern LoadList
            // applies to Subscriptions and SubscriptionClubs.
            try { _user.Actions = null; foreach (DLMember.STACTIONRow row in _user.Actions.GetData.Rows)
                    if (row.RowState != System.Data.DataRowState.Deleted) ActionChoices.Add(new SubscriptionMaintainOption { Id = row.action_id, Text = Convert.ToString(row["action_name"]) }); }
            catch (Exception ex) { DebugLog.Warn("abonnementen: acties: " + ex.Message, "Subscriptions"); }
            ShowActionsTab = ActionChoices.Count > 0;
        }

        /// <summary>Groepenlijst opnieuw vullen en de huidige groepskeuze behouden.</summary>
        public void RefreshGroups()
        {
            // The selection is kept by id. _groupId is cleared and GroupId is then reassigned, so
            // Field sees a change and raises GroupId, letting the combo bind to the new item with
            // that id. _loading is forced on and then restored, so this neither marks the card
            // dirty nor ends an enclosing load.
            int? keep = _groupId; bool wasLoading = _loading; _loading = true;
            try
            {
                Groups.Clear(); Groups.Add(new SubscriptionMaintainOption { Id = 0, Text = string.Empty });
                try { foreach (SubscriptionGroup g in _user.SubscriptionGroups.GetList) Groups.Add(new SubscriptionMaintainOption { Id = g.Id, Text = g.Description }); }
                catch (Exception ex) { DebugLog.Warn("abonnementen: groepen: " + ex.Message, "Subscriptions"); }
                _groupId = null; GroupId = keep;
            }
            finally { _loading = wasLoading; }
            // Reloads the list so group headers and group order follow renamed or reordered
            // groups.
            LoadList();
        }

        /// <summary>Combo's verplichte kosten vullen met de abonnementen van type Kost; de huidige keuzes blijven behouden.</summary>
        public void FillMandatoryCosts()
        {
            // Uses the same keep-and-reassign approach as RefreshGroups for all three slots. Only
            // rows with sub_type 3, the Kost type, are offered, and deleted rows are skipped. A
            // kept id that is no longer offered still stays in its slot.
            var keep = new[] { _mandatory1, _mandatory2, _mandatory3 };
            bool wasLoading = _loading; _loading = true;
            try
            {
                MandatoryCosts.Clear();
                MandatoryCosts.Add(new SubscriptionMaintainOption { Id = 0, Text = string.Empty });
                try
                {
                    foreach (DLMember.STSUBRow s in _user.Subscriptions.GetData(false).Rows)
                        if (s.RowState != System.Data.DataRowState.Deleted && s.sub_type == 3)
                            MandatoryCosts.Add(new SubscriptionMaintainOption { Id = s.sub_id, Text = s.description });
                }
                catch (Exception ex) { DebugLog.Warn("abonnementen: kosten: " + ex.Message, "Subscriptions"); }
                _mandatory1 = null; Mandatory1 = keep[0];
                _mandatory2 = null; Mandatory2 = keep[1];
                _mandatory3 = null; Mandatory3 = keep[2];
            }
            finally { _loading = wasLoading; }
        }

        /// <summary>Laadt de hele lijst opnieuw en past het filter toe.</summary>
        public void LoadList()
        {
            // _allRows is cleared before the try. A failing read therefore leaves only the rows
            // gathered before the failure, and CountText and the filter are still updated
            // afterwards.
            _allRows.Clear();
            try
            {
                // These cached lists are set to null before reading. In multi-club mode, a
                // Subscriptions list built for the current club replaces the user's list.
                _user.Subscriptions = null;
                _user.SubscriptionClubs = null;
                // In multi-clubmodus: abonnementen van de huidige club ophalen.
                Subscriptions subs = Param("multi_club_type").Trim() != "0" ? new Subscriptions(_user, ClubId) : _user.Subscriptions;

                var groupTexts = Groups.Where(g => g.Id > 0).ToDictionary(g => g.Id, g => g.Text);
                // Group texts and positions come from Groups, skipping the empty entry. GroupOrder
                // is a group's index in that list, and rows whose group isn't there get
                // int.MaxValue. Example: groups 7 and 4, in that order, give 7→0 and 4→1.
                var groupOrder = Groups.Where(g => g.Id > 0).Select((g, i) => new { g.Id, i }).ToDictionary(x => x.Id, x => x.i);
                string noGroup = T.Or("lblNoGroup", "Geen groep");

                // Order records each row's position in the sequence returned by subs.
                int sortIndex = 0;
                foreach (Subscription s in subs)
                {
                    SubType type = s.SubscriptionType;
                    (WpfBrush pillBack, WpfBrush pillFore) = SearchRowValues.Pill(Colors.GetColorSubscriptionType(type));
                    // A subscription whose group is 0 or unknown has no group text and falls under
                    // the no-group header.
                    groupTexts.TryGetValue(s.GroupId, out string groupText);
                    _allRows.Add(new SubscriptionMaintainRow
                    {
                        Id = s.Id,
                        Description = s.Description,
                        GroupText = groupText ?? string.Empty,
                        GroupHeader = string.IsNullOrWhiteSpace(groupText) ? noGroup : groupText,
                        GroupOrder = groupOrder.TryGetValue(s.GroupId, out int gi) ? gi : int.MaxValue,
                        Order = sortIndex++,
                        SubText = RowSubText(s, type),
                        GroupId = s.GroupId,
                        Quantity = s.Quantity,
                        UnitText = SafeUnit(s),
                        Price = s.DefaultCostTotal,
                        ProRata = s.ProRata,
                        TypeId = (int)type,
                        TypeText = Types.FirstOrDefault(t => t.Id == (int)type)?.Text ?? string.Empty,
                        TypeBack = pillBack,
                        TypeFore = pillFore,
                        MaxVisits = s.MaximumVisits,
                        OpenGate = s.OpenGate,
                        WebVisible = s.WebVisible,
                        Active = s.Active,
                        CountAsActive = s.CountAsActiveMember
                    });
                }
            }
            catch (Exception ex) { DebugLog.Warn("abonnementen: lijst: " + ex.Message, "Subscriptions"); }
            // CountText counts every loaded row regardless of filters, with the plural form
            // resolved for that number.
            CountText = _allRows.Count + " " + ClubUtilities.ResolvePlural(T.Or("NODESUBS", "abonnementen"), _allRows.Count);
            ApplyFilter();
        }

        private string RowSubText(Subscription s, SubType aType)
        {
            // Builds text such as "Abonnement · € 25.00 / maand" for a monthly subscription: the
            // type text, the price with the user's decimals, and a per-unit suffix. The suffix is
            // added only for subscription-type rows with quantity 1 and a unit other than Always.
            // Any exception gives an empty subtitle.
            try
            {
                string type = Types.FirstOrDefault(t => t.Id == (int)aType)?.Text ?? string.Empty;
                string text = type + " · € " + s.DefaultCostTotal.ToString("N" + Decimals, System.Globalization.CultureInfo.CurrentCulture);
                if (aType == SubType.Subscription && s.Quantity == 1 && s.DurationUnit != TimeTypes.Type.Always)
                    text += " / " + UnitWord((int)s.DurationUnit, 1);
                return text;
            }
            catch { return string.Empty; }
        }

        /// <summary>
        /// A failure while reading DurationUnit gives an empty unit text instead of ending
        /// LoadList's loop.
        /// </summary>
        private static string SafeUnit(Subscription s) { try { return UnitText(s.DurationUnit); } catch { return string.Empty; } }

        private void ApplyFilter()
        {
            // Rebuilds Rows from _allRows, keeping only rows that pass every active filter. These
            // are group (when above 0), type (when 0 or more), a case-insensitive substring of the
            // description, and active state. Example: type filter 2 with search "10" keeps active
            // turn cards whose description contains 10.
            string text = _searchText.Trim();
            Rows.Clear();
            foreach (SubscriptionMaintainRow row in _allRows)
            {
                if (_groupFilter > 0 && row.GroupId != _groupFilter) continue;
                if (_typeFilter >= 0 && row.TypeId != _typeFilter) continue;
                if (text.Length > 0 && (row.Description ?? string.Empty).IndexOf(text, StringComparison.CurrentCultureIgnoreCase) < 0) continue;
                if (_onlyActive && !row.Active) continue;
                Rows.Add(row);
            }
        }
        #endregion

        #region Eigenschappen — record laden / aanmaken / kopieer

        /// <summary>Laadt het geselecteerde element.</summary>
        public void LoadRecord(int aId)
        {
            // _record is assigned before _loading is set, and AddMode is switched off first inside
            // the guard.
            Subscription s = new Subscription(_user, aId);
            _record = s;
            _loading = true;
            try
            {
                AddMode = false;
                // If checking IsUsed fails, the record is treated as used, which disables removal
                // and locks the type.
                try { _isUsed = s.IsUsed; }
                catch (Exception ex) { _isUsed = true; DebugLog.Warn("abonnementen: in gebruik: " + ex.Message, "Subscriptions"); }
                DescriptionMissing = false;
                Description = s.Description ?? string.Empty;
                InvoiceDescription = s.InvoiceDescription ?? string.Empty;
                Note = s.Note ?? string.Empty;
                WebTitle = s.WebTitle ?? string.Empty;
                WebNote = s.WebNote ?? string.Empty;
                WebVisible = s.WebVisible;
                Active = s.Active;
                ShowNote = s.ShowNote;
                CountAsActive = s.CountAsActiveMember;
                // Kind is read from SubscriptionKinds and, if that fails, derived from the
                // count-as-active switch. It is written to _kind directly so the Kind setter
                // doesn't overwrite the CountAsActive value just loaded.
                try { _kind = (int)new SubscriptionKinds(_user).Get(s.Id, s.CountAsActiveMember); }
                catch (Exception ex) { _kind = (int)SubscriptionKinds.FromSwitch(s.CountAsActiveMember); DebugLog.Warn("abonnementen: soort: " + ex.Message, "Subscriptions"); }
                OnPropertyChanged(nameof(Kind));
                SingleUse = s.SingleUse;
                AltCostOn = s.HasWebCost;
                // Without an alternative web cost, the field shows 0 in Money format.
                WebCost = Money(s.HasWebCost ? s.WebCost ?? 0 : 0);
                // A stored webshop sequence of -1 means no fixed order.
                OrderOn = s.WebshopSequenceNo != -1;
                SequenceNo = s.WebshopSequenceNo.ToString(System.Globalization.CultureInfo.CurrentCulture);
                ContractPeriod = s.HasContractPeriod ? s.ContractDurationQuantity?.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty : string.Empty;
                ContractUnit = (int)s.ContractDurationUnit;
                string contract = s.ContractHtmlId ?? string.Empty;
                // A stored contract id that is missing from the list is added, so the combo can
                // still show it.
                if (contract.Length > 0 && !Contracts.Contains(contract)) Contracts.Add(contract);
                ContractHtml = contract;
                // SubTypeId is set while _loading is true, so ApplyTypeChange doesn't reset the
                // visit fields loaded afterwards. The LimitVisits line below relies on IsTurnCard
                // already being correct.
                SubTypeId = (int)s.SubscriptionType;
                TagIndex = (int)s.WebTag;
                Egym = s.eGymInterface;
                Technogym = s.TechnogymInterface;
                PeriodUnit = (int)s.DurationUnit;
                PeriodQuantity = s.Quantity.ToString(System.Globalization.CultureInfo.CurrentCulture);
                VisitsUnit = s.HasLimitedDurationUnit ? (int?)s.LimitedDurationUnit : null;
                // Only Reservations and Credits are kept as they are; every other turn card type is
                // shown as 0 (visits).
                TurnCardType = s.TurncardType == Drabezo.TorveNo.BusinessLayer.TurnCardType.Reservations || s.TurncardType == Drabezo.TorveNo.BusinessLayer.TurnCardType.Credits ? (int)s.TurncardType : 0;
                // Pay-method ids that aren't positive become 0, the empty entry; revenue ids that
                // aren't positive become null.
                int payId = s.PayMethodId ?? 0; PayId = payId > 0 ? payId : 0;
                int? revenueId = s.RevenueId > 0 ? s.RevenueId : (int?)null; RevenueId = revenueId;
                ProRata = s.ProRata;
                OpenGate = s.OpenGate;
                SkipAccessCheck = s.SkipsAccessCheck;
                MarkRevenue = s.Revenue;

                Price1 = Money(s.DefaultCostVat1 ?? 0);
                // SetVat adds a stored rate that is missing from the parameter list, so the combo
                // can display it.
                Vat1 = SetVat(VatOptions1, VatText(s.Vat1 ?? 0));
                Price2 = Money(s.DefaultCostVat2 ?? 0);
                // The second rate is shown as 0 when the second price or its rate is null.
                Vat2 = SetVat(VatOptions2, VatText(s.DefaultCostVat2 == null || s.Vat2 == null ? 0 : s.Vat2.Value));
                MaxVisits = s.HasMaximumVisits ? s.MaximumVisits.Value.ToString(System.Globalization.CultureInfo.CurrentCulture) : "0";
                LimitedQuantity = s.HasLimitedQuantity ? s.LimitedQuantity.Value.ToString(System.Globalization.CultureInfo.CurrentCulture) : "0";
                PayPeriodOn = s.HasPayPeriod;
                // Example: PayPeriodMonths -3 loads as PayPeriod "3" with unit 2 (weeks), and 6
                // loads as "6" with unit 3 (months). No pay period leaves the text empty and the
                // unit at months.
                int period = s.HasPayPeriod ? s.PayPeriodMonths ?? 0 : 0;
                PayPeriod = period == 0 ? string.Empty : Math.Abs(period).ToString(System.Globalization.CultureInfo.CurrentCulture);
                PayPeriodUnit = period < 0 ? 2 : 3;
                // A turn card is always shown as limited, even without a stored maximum.
                LimitVisits = s.HasMaximumVisits || IsTurnCard;
                Mandatory1 = s.HasMandatoryCost1 ? s.MandatoryCost1 : (int?)0;
                Mandatory2 = s.HasMandatoryCost2 ? s.MandatoryCost2 : (int?)0;
                Mandatory3 = s.HasMandatoryCost3 ? s.MandatoryCost3 : (int?)0;
                // MaxSuspendOn follows whether a maximum exists. MaxStop below shows 0 when none
                // is stored.
                MaxSuspendOn = s.SuspendMax != null;
                SuspendMaxDaysOn = s.SuspendMaxDays > 0;
                SuspendMaxDays = s.SuspendMaxDays.ToString(System.Globalization.CultureInfo.CurrentCulture);
                FixedStartOn = s.FixedStartDate != null;
                FixedStart = s.FixedStartDate;
                Year1 = s.FixedStartDateHasYear;
                FixedEndOn = s.FixedEndDate != null;
                FixedEnd = s.FixedEndDate;
                Year2 = s.FixedEndDateHasYear;
                MaxStop = (s.SuspendMax ?? 0).ToString(System.Globalization.CultureInfo.CurrentCulture);
                MinStop = s.SuspendMin.ToString(System.Globalization.CultureInfo.CurrentCulture);
                SuspendType = (int)s.SuspendType;
                Max1CheckIn = s.Max1CheckInPerDay == MaxCheckInType.UniqueCheckin;
                Background = s.WebShopBackgroundImage ?? string.Empty;
                MaxActiveOn = s.MaximumActive.HasValue;
                MaxActive = s.MaximumActive?.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;

                MinAge = s.MinimumAge?.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;
                MaxAge = s.MaximumAge?.ToString(System.Globalization.CultureInfo.CurrentCulture) ?? string.Empty;

                GroupId = s.GroupId > 0 ? s.GroupId : 0;
                StopByMember = s.MemberStop;
                SuspendMember = s.MemberSuspend;
                MaxSuspendLimitedQuantity = s.SuspendMaxLimitedQuantity.ToString(System.Globalization.CultureInfo.CurrentCulture);
                MaxSuspendQuantity = s.SuspendMaxQuantity.ToString(System.Globalization.CultureInfo.CurrentCulture);
                MaxSuspendUnit = (int)s.SuspendMaxLimitedDurationUnit;
                // Set last. During loads its setter returns early, so the dependent suspend fields
                // keep the values just loaded.
                SuspendMaxFieldsOn = s.SuspendMaxQuantity > 0;

                // Club, access and child rows are filled inside the guard, so their Include and
                // collection changes don't mark the card dirty.
                LoadClubsAndAccesses(s);
                LoadChildren(s);
            }
            finally { _loading = false; }
            // Runs after the guard: notifications for type- and record-dependent state, then
            // IsDirty is cleared, which also drops a dirty mark left from a previous record.
            RaiseTypeState();
            RaiseState();
            IsDirty = false;
        }

        /// <summary>Club-vinkjes en toegang-vinkjes uit de gekoppelde records.</summary>
        private void LoadClubsAndAccesses(Subscription s)
        {
            // Every club row is reset, then rows linked to the record are ticked with their sales
            // and check-in flags. Links to owners that are not in Clubs are ignored, and club
            // links are read only when the clubs tab exists.
            foreach (SubscriptionMaintainClubRow c in Clubs) { c.Include = false; c.Sales = false; c.CheckIn = false; }
            if (ShowClubsTab)
            {
                try
                {
                    foreach (DLMember.STSUBOWNERRow row in s.Clubs.Rows)
                    {
                        SubscriptionMaintainClubRow line = Clubs.FirstOrDefault(c => c.OwnerId == row.owner_id);
                        if (line != null) { line.Include = true; line.Sales = row.sales; line.CheckIn = row.checkin; }
                    }
                }
                catch (Exception ex) { DebugLog.Warn("abonnementen: clubs van abonnement: " + ex.Message, "Subscriptions"); }
            }
            foreach (SubscriptionMaintainAccessRow a in Accesses) { a.Include = false; a.HasDetails = false; }
            try
            {
                // Access ticks come from the record's access list, and HasDetails marks screens
                // that have access details stored. A failure partway leaves the remaining rows
                // unticked and is logged.
                var ids = new HashSet<int>(s.AccessList().Select(a => a.DisplayId));
                foreach (SubscriptionMaintainAccessRow a in Accesses)
                {
                    a.Include = ids.Contains(a.DisplayId);
                    a.HasDetails = s.AccessDetailsList(a.DisplayId, false).Count > 0;
                }
            }
            catch (Exception ex) { DebugLog.Warn("abonnementen: toegang: " + ex.Message, "Subscriptions"); }
            // Counts are re-raised and the limit flags synced to the new ticks without running the
            // setters' clearing logic.
            OnPropertyChanged(nameof(ClubCount)); OnPropertyChanged(nameof(AccessCount));
            SyncLimited();
        }

        /// <summary>Kindlijsten laden: kortingen per status, opties en acties.</summary>
        private void LoadChildren(Subscription s)
        {
            // Each status row keeps its DataRow so SaveChildren can edit it in place, and null
            // columns become null percentages and amounts. _statusTable is reset first, so after a
            // failed read SaveChildren falls back to s.Statusses.
            Statuses.Clear();
            _statusTable = null;
            try
            {
                _statusTable = new STSUBSTATUSTable(s.Statusses);
                foreach (DLMember.STSUBSTATUSRow row in _statusTable.Table.Rows)
                {
                    if (row.RowState == System.Data.DataRowState.Deleted) continue;
                    Statuses.Add(new SubscriptionMaintainStatusRow
                    {
                        Row = row,
                        StatusId = row.status_id,
                        Perc = row.IsNull("reduction_perc") ? (decimal?)null : row.reduction_perc,
                        Amount = row.IsNull("reduction_amount") ? (decimal?)null : row.reduction_amount
                    });
                }
            }
            catch (Exception ex) { DebugLog.Warn("abonnementen: kortingen: " + ex.Message, "Subscriptions"); }

            Options.Clear();
            try
            {
                // Options come from the list maintained for the current club. IsReadOnly marks
                // rows this club may not maintain.
                foreach (SubscriptionOption option in s.get_MaintainOptionList(ClubId))
                {
                    DLMember.STSUBOPTIONRow row = option.DataRow;
                    Options.Add(new SubscriptionMaintainOptionRow
                    {
                        SequenceNo = row.sequence_no,
                        OwnerId = row.owner_id,
                        IsReadOnly = !s.IsOptionMaintainable(row.owner_id, ClubId),
                        OptionId = row.option_id,
                        Perc = row.IsNull("perc") ? (decimal?)null : row.perc,
                        Amount = row.IsNull("amount") ? (decimal?)null : row.amount,
                        Exclusive = row.exclusive,
                        Vat = row.IsNull("vat") ? (decimal?)null : row.vat,
                        WebVisible = row.web_visible
                    });
                }
            }
            catch (Exception ex) { DebugLog.Warn("abonnementen: opties van abonnement: " + ex.Message, "Subscriptions"); }

            Actions.Clear();
            _actionTable = null;
            try
            {
                // Action rows keep their DataRow, and the table is kept too; SaveChildren edits
                // both and writes the table back with set_Actions.
                _actionTable = s.get_Actions(ClubId);
                foreach (DLMember.STSUBACTIONRow row in _actionTable.Rows)
                {
                    if (row.RowState == System.Data.DataRowState.Deleted) continue;
                    Actions.Add(new SubscriptionMaintainActionRow { Row = row, OwnerId = row.owner_id, ActionId = row.action_id });
                }
            }
            catch (Exception ex) { DebugLog.Warn("abonnementen: acties van abonnement: " + ex.Message, "Subscriptions"); }
        }
        /// <summary>Nieuw record of kopie van het huidige in toevoeg­modus.</summary>
        public void NewRecord(bool aCopy)
        {
            _loading = true;
            try
            {
                // With aCopy false, the fields get their defaults; with aCopy true, the loaded
                // values stay so the new record starts as a copy. Both paths clear the webshop
                // order and the child rows and tables, because child tabs stay disabled until the
                // new record has its own Id.
                if (!aCopy)   // standaardwaarden bij nieuw aanmaken
                {
                    Description = string.Empty; InvoiceDescription = string.Empty; TagIndex = 0;
                    SubTypeId = 1; Note = string.Empty; WebNote = string.Empty; WebTitle = string.Empty; ContractPeriod = string.Empty; ContractHtml = string.Empty;
                    CountAsActive = true; _kind = 1; OnPropertyChanged(nameof(Kind));
                    WebVisible = false;
                    // Vat1 takes the default subscription rate parameter; an empty parameter makes
                    // SetVat return null.
                    Price1 = Money(0); Vat1 = SetVat(VatOptions1, Param("vat_default_subscription")); Price2 = Money(0); Vat2 = SetVat(VatOptions2, "0");
                    LimitVisits = false; PeriodQuantity = "1"; PeriodUnit = 3; Active = true; ProRata = false; SingleUse = false;
                    Egym = Technogym = true; Mandatory1 = Mandatory2 = Mandatory3 = 0;
                    SuspendType = 0; MaxSuspendOn = false; FixedStartOn = FixedEndOn = false; Year1 = Year2 = false; MaxStop = "0"; MinStop = "1";
                    OpenGate = true; AltCostOn = false; WebCost = Money(0); Background = string.Empty;
                    // The default group is the first real group (index 1, after the empty entry),
                    // or 0 when no groups exist.
                    GroupId = Groups.Count > 1 ? Groups[1].Id : 0; MarkRevenue = true; Max1CheckIn = false; SkipAccessCheck = false;
                    foreach (SubscriptionMaintainClubRow c in Clubs) { c.Include = false; c.Sales = false; c.CheckIn = false; }
                    foreach (SubscriptionMaintainAccessRow a in Accesses) { a.Include = false; a.HasDetails = false; }
                    MaxActiveOn = false; MaxActive = string.Empty; MinAge = string.Empty; MaxAge = string.Empty;
                    StopByMember = false;
                }
                OrderOn = false;
                SequenceNo = "-1";
                Statuses.Clear(); Options.Clear(); Actions.Clear();
                _statusTable = null; _actionTable = null;
                DescriptionMissing = false;
                AddMode = true;
            }
            finally { _loading = false; }
            // Notifications run after the guard. IsDirty is set to true so CanSave is on from the
            // start, while ShowDirtyChip stays off in add mode.
            RaiseTypeState();
            RaiseState();
            OnPropertyChanged(nameof(ClubCount)); OnPropertyChanged(nameof(AccessCount));
            SyncLimited();
            IsDirty = true;
        }

        /// <summary>"Annuleren" tijdens "Voeg toe".</summary>
        public void CancelAdd()
        {
            // The previously loaded record is released as well, so HasRecord becomes false until
            // LoadRecord runs again.
            AddMode = false;
            _record = null;
            IsDirty = false;
            RaiseState();
        }

        /// <summary>Huidig record loslaten.</summary>
        public void ClearRecord()
        {
            // Field values stay in place; only the state flags change, and HasRecord becomes
            // false.
            _record = null; AddMode = false; IsDirty = false; RaiseState();
        }

        /// <summary>Lege statusrij toevoegen en meteen openen.</summary>
        public SubscriptionMaintainStatusRow AddStatusLine()
        {
            // Returns null when no statuses exist. The new row has no DataRow yet and defaults to
            // the first status; SaveChildren creates its table row. Adding it raises
            // CollectionChanged, which updates DiscountCount and marks the card dirty.
            SubscriptionMaintainOption first = StatusChoices.FirstOrDefault();
            if (first == null) return null;
            SubscriptionMaintainStatusRow row = new SubscriptionMaintainStatusRow { StatusId = first.Id };
            Statuses.Add(row);
            return row;
        }

        public SubscriptionMaintainOptionRow AddOptionLine()
        {
            SubscriptionMaintainOption first = OptionChoices.FirstOrDefault();
            if (first == null) return null;
            // New option rows belong to the current club, are non-exclusive and are visible on the
            // web; SequenceNo keeps its default.
            SubscriptionMaintainOptionRow row = new SubscriptionMaintainOptionRow { OptionId = first.Id, OwnerId = ClubId, Exclusive = false, WebVisible = true };
            Options.Add(row);
            return row;
        }

        public SubscriptionMaintainActionRow AddActionLine()
        {
            SubscriptionMaintainOption first = ActionChoices.FirstOrDefault();
            if (first == null) return null;
            // New action rows belong to the current club. Validate rejects a second row with the
            // same action and owner.
            SubscriptionMaintainActionRow row = new SubscriptionMaintainActionRow { ActionId = first.Id, OwnerId = ClubId };
            Actions.Add(row);
            return row;
        }
        #endregion

        #region Opslaan / Verwijderen / Log

        /// <summary>Validatie vóór het opslaan; geeft een foutmelding of null.</summary>
        public string Validate(out int aTab, out bool aFocusQuantity)
        {
            // Child rows are checked only for stored records, since their tabs are disabled in add
            // mode. aTab names the tab of the first error (4 statuses, 6 options, 7 actions, 0 the
            // card), and aFocusQuantity requests focus on the quantity box.
            aTab = 0; aFocusQuantity = false;
            if (!_addMode)
            {
                aTab = 4;   // Statussen
                foreach (SubscriptionMaintainStatusRow r in Statuses)
                {
                    // A status row passes with a percentage from 0 to 100, or, without a
                    // percentage, with an amount of 0 or more. A row with neither fails. Example:
                    // Perc null with Amount 5 passes, while Perc 120 fails even with an amount.
                    if (r.Perc.HasValue)
                    {
                        if (r.Perc.Value >= 0 && r.Perc.Value <= 100) continue;
                        return T.Get("msgNotAllFieldsFilledIn");
                    }
                    if (r.Amount.HasValue && r.Amount.Value >= 0) continue;
                    return T.Get("msgNotAllFieldsFilledIn");
                }
                // Each status may appear once, and each action and owner pair may appear once.
                if (Statuses.GroupBy(r => r.StatusId).Any(g => g.Count() > 1)) return T.Get("msgUniqueKey");
                aTab = 6;   // Opties
                if (Options.Any(o => o.OptionId <= 0)) return T.Get("msgNotAllFieldsFilledIn");
                aTab = 7;   // Acties
                if (Actions.Any(a => a.ActionId <= 0)) return T.Get("msgNotAllFieldsFilledIn");
                if (Actions.GroupBy(a => new { A = a.ActionId, O = a.OwnerId }).Any(g => g.Count() > 1)) return T.Get("msgUniqueKey");
            }

            aTab = 0;
            if (string.IsNullOrEmpty(_description)) { DescriptionMissing = true; return T.Get("msgNotAllFieldsFilledIn"); }
            DescriptionMissing = false;
            // The configuration check receives the quantity clamped to 0..1000 and the unit id as
            // invariant text, which is 0 when no unit is chosen.
            var valid = _user.SubscriptionFactory.ValidateConfiguration(
                IntOf(_periodQuantity, 0, 1000), (_periodUnit ?? 0).ToString(System.Globalization.CultureInfo.InvariantCulture), "");
            if (valid.ReturnCode != ReturnCodes.Success) { aFocusQuantity = true; return valid.Message; }

            if (_addMode)
            {
                try
                {
                    // In add mode, the description must differ, ignoring case, from every existing
                    // subscription. If the list can't be read, the check is skipped with a
                    // warning.
                    foreach (Subscription other in _user.Subscriptions)
                        if (string.Equals(_description, other.Description ?? string.Empty, StringComparison.CurrentCultureIgnoreCase))
                            return T.Get("msgUniqueKey");
                }
                catch (Exception ex) { DebugLog.Warn("abonnementen: uniek: " + ex.Message, "Subscriptions"); }
            }
            return null;
        }

        /// <summary>Slaat het record op. Na succes AddMode uit en een nieuw geladen record (met Id).</summary>
        public string Save()
        {
            // All text fields are converted before anything is written. Example: _minStop "0"
            // becomes 1, and with the maximum checkbox off, maxStop is null.
            int minStop = IntOf(_minStop, 1, 100000);
            int? maxStop = _maxSuspendOn ? (int?)IntOf(_maxStop, 0, 100000) : null;
            int suspendType = _suspendType;
            DateTime? fixedStart = null, fixedEnd = null;
            // Without the year flag, a fixed date keeps only its month and day, rebuilt on one
            // fixed year.
            if (_fixedStartOn && _fixedStart.HasValue) { fixedStart = _fixedStart.Value.Date; if (!_year1) fixedStart = new DateTime(2000, fixedStart.Value.Month, fixedStart.Value.Day); }
            if (_fixedEndOn && _fixedEnd.HasValue) { fixedEnd = _fixedEnd.Value.Date; if (!_year2) fixedEnd = new DateTime(2000, fixedEnd.Value.Month, fixedEnd.Value.Day); }
            int? payPeriod = null;
            // A pay period is set only when the text is an integer, and weeks (unit 2) become
            // negative. Example: "3" with unit 2 gives -3, and "-3" with unit 3 gives 3.
            if (int.TryParse(_payPeriod.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out int payDigits))
                payPeriod = _payPeriodUnit == 2 ? -Math.Abs(payDigits) : Math.Abs(payDigits);
            int? visits = null, limitedQty = null;
            string visitsUnit = string.Empty;
            // Visit limits are sent only when limiting is on. The period limit is sent only for
            // the subscription type, and the visits unit only as an id from 1 to 4; otherwise it
            // stays empty.
            if (_limitVisits)
            {
                visits = IntOf(_maxVisits, 0, 100000);
                if (IsSubscriptionType) limitedQty = IntOf(_limitedQuantity, 0, 1000);
                if (_visitsUnit.HasValue && _visitsUnit.Value >= 1 && _visitsUnit.Value <= 4) visitsUnit = _visitsUnit.Value.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }

            // Unparsable VAT text counts as 0. Prices are clamped to plus or minus 1,000,000,000
            // before saving.
            decimal? vat1 = TryNumber(_vat1, out decimal vat1Value) ? (decimal?)vat1Value : 0;
            decimal vat2 = TryNumber(_vat2, out decimal vat2Value) ? vat2Value : 0;
            TryNumber(_price1, out decimal price1); TryNumber(_price2, out decimal price2);
            price1 = Clamp(price1); price2 = Clamp(price2);
            int mCost1 = _mandatory1 ?? 0, mCost2 = _mandatory2 ?? 0, mCost3 = _mandatory3 ?? 0;
            int subType = _subTypeId, turnCardType = IsTurnCard ? _turnCardType : 0;
            string unit = (_periodUnit ?? 0).ToString(System.Globalization.CultureInfo.InvariantCulture);
            decimal? webCost = null;
            // The web cost stays null unless the alternative cost is enabled.
            if (_altCostOn) { TryNumber(_webCost, out decimal wc); webCost = Clamp(wc); }
            int payId = _payId ?? 0, revenueId = _revenueId ?? 0;
            int? contractQty = int.TryParse(_contractPeriod.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out int cpVal) ? (int?)cpVal : null;
            // Contract units outside 1..4 fall back to months.
            TimeTypes.Type contractUnit = _contractUnit.HasValue && _contractUnit.Value >= 1 && _contractUnit.Value <= 4 ? (TimeTypes.Type)_contractUnit.Value : TimeTypes.Type.Months;
            int? maxActive = int.TryParse(_maxActive.Trim(), System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.CurrentCulture, out int actVal) ? (int?)actVal : null;
            TimeTypes.Type maxSuspendLimUnit = (TimeTypes.Type)(_maxSuspendUnit ?? 0);
            // With ordering off, the sequence is -1; otherwise it is clamped to -1..1000.
            int webOrder = _orderOn ? IntOf(_sequenceNo, -1, 1000) : -1;
            // Ages are kept only as positive integers; 0, negatives and non-numeric text become
            // null.
            int? minAge = int.TryParse(_minAge.Trim(), out int minAgeVal) && minAgeVal > 0 ? (int?)minAgeVal : null;
            int? maxAge = int.TryParse(_maxAge.Trim(), out int maxAgeVal) && maxAgeVal > 0 ? (int?)maxAgeVal : null;
            int groupId = _groupId ?? 0;

            if (_addMode)
            {
                // A new turn card always sends a visit count, 0 if limiting produced none.
                if (subType == (int)SubType.VisitsLimited && visits == null) visits = 0;        // beurtenkaart zonder gelimiteerd bezoekmaximum
                // The factory creates the record, which becomes _record. SaveChildren is not
                // called on this path, and the child tabs are disabled in add mode.
                _record = _user.SubscriptionFactory.Add(_description, IntOf(_periodQuantity, 0, 1000), unit, _active, price1, _proRata, visits, subType,
                    vat1, limitedQty, visitsUnit, mCost1, mCost2, mCost3, _note, payId, _openGate, revenueId, payPeriod, turnCardType, _markRevenue, suspendType,
                    minStop, maxStop, fixedStart, fixedEnd, _max1CheckIn ? 1 : 0, _showNote, _webVisible, groupId, _webTitle, _webNote, webCost, price2, vat2, 1,
                    _countAsActive, contractQty, (int)contractUnit, _contractHtml ?? string.Empty, _singleUse, maxActive, _background ?? string.Empty, _tagIndex,
                    _egym, _technogym, _invoiceDescription, _suspendMember, IntOf(_maxSuspendQuantity, 0, 10000), IntOf(_maxSuspendLimitedQuantity, 0, 1000), (int)maxSuspendLimUnit,
                    IntOf(_suspendMaxDays, 0, 100000), _stopByMember, false, string.Empty, webOrder, Emp, minAge, maxAge);
            }
            else
            {
                Subscription s = _record;
                // In edit mode, a missing record makes Save return null without writing anything.
                if (s == null) return null;
                s.Description = _description;
                s.Quantity = IntOf(_periodQuantity, 0, 1000);
                s.DurationUnit = (TimeTypes.Type)(_periodUnit ?? 0);
                s.Active = _active;
                s.DefaultCostVat1 = price1;
                s.DefaultCostVat2 = price2;
                s.Vat1 = vat1;
                s.Vat2 = vat2;
                s.ProRata = _proRata;
                s.ProRataMonths = 1;
                s.MaximumVisits = visits;
                s.SubscriptionType = (SubType)subType;
                s.LimitedQuantity = limitedQty;
                // The period-limit unit is assigned only when one was chosen; otherwise the
                // record's property is left as it was.
                if (!string.IsNullOrEmpty(visitsUnit)) s.LimitedDurationUnit = (TimeTypes.Type)int.Parse(visitsUnit, System.Globalization.CultureInfo.InvariantCulture);
                s.DefaultCostAlt1 = 0;
                s.DefaultCostAlt2 = 0;
                s.DefaultCostAlt3 = 0;
                s.MandatoryCost1 = mCost1;
                s.MandatoryCost2 = mCost2;
                s.MandatoryCost3 = mCost3;
                s.Note = _note;
                s.PayMethodId = payId;
                s.OpenGate = _openGate;
                s.RevenueId = revenueId;
                s.PayPeriodMonths = payPeriod;
                s.TurncardType = (TurnCardType)turnCardType;
                s.Revenue = _markRevenue;
                s.SuspendType = (SuspendProcessType)suspendType;
                s.SuspendMin = minStop;
                s.SuspendMax = maxStop;
                s.FixedStartDate = fixedStart;
                s.FixedEndDate = fixedEnd;
                s.Max1CheckInPerDay = _max1CheckIn ? MaxCheckInType.UniqueCheckin : MaxCheckInType.None;
                s.ShowNote = _showNote;
                s.GroupId = groupId;
                s.WebVisible = _webVisible;
                s.WebTitle = _webTitle;
                s.WebNote = _webNote;
                s.WebCost = webCost;
                s.WebCostVat2 = null;
                s.CountAsActiveMember = _countAsActive;
                s.ContractDurationQuantity = contractQty;
                s.ContractDurationUnit = contractUnit;
                s.ContractHtmlId = _contractHtml ?? string.Empty;
                s.SingleUse = _singleUse;
                s.MaximumActive = maxActive;
                s.WebShopBackgroundImage = _background ?? string.Empty;
                s.WebTag = (TagType)_tagIndex;
                s.eGymInterface = _egym;
                s.TechnogymInterface = _technogym;
                s.InvoiceDescription = _invoiceDescription;
                s.MemberSuspend = _suspendMember;
                s.MemberStop = _stopByMember;
                s.SuspendMaxQuantity = IntOf(_maxSuspendQuantity, 0, 10000);
                s.SuspendMaxLimitedQuantity = IntOf(_maxSuspendLimitedQuantity, 0, 1000);
                s.SuspendMaxLimitedDurationUnit = maxSuspendLimUnit;
                s.SuspendMaxDays = IntOf(_suspendMaxDays, 0, 100000);
                s.WebshopSequenceNo = webOrder;
                s.MinimumAge = minAge;
                s.MaximumAge = maxAge;
                // Update runs before SaveChildren. On failure its message, or a generic one, is
                // returned, and no child rows, club links or access links are written, so the card
                // stays dirty.
                var result = s.Update(Emp);
                if (result.ReturnCode != ReturnCodes.Success)
                    return string.IsNullOrEmpty(result.Message) ? T.Get("msgNotAllFieldsFilledIn") : result.Message;
                SaveChildren(s);
            }

            // On both paths, once a record exists, its kind, club links (only with the clubs tab),
            // access links and skip-access flag are written. The skip flag is stored as true only
            // for cost-type records.
            if (_record != null)
            {
                try { new SubscriptionKinds(_user).Set(_record.Id, (SubscriptionKind)_kind); }
                catch (Exception ex) { DebugLog.Warn("abonnementen: soort bewaren: " + ex.Message, "Subscriptions"); }
                if (ShowClubsTab)
                    _record.SetClubs(Clubs.Where(c => c.Include).Select(c => (c.OwnerId, c.Sales, c.CheckIn)).ToList(), Emp);
                _record.SetAccesses(Accesses.Where(a => a.Include).Select(a => a.DisplayId).ToList(), Emp);
                _record.SetSkipsAccessCheck(IsCost && _skipAccessCheck, Emp);
            }

            // Saved is only ever set to true here and in Delete. Afterwards add mode ends, the
            // list reloads, the web side is refreshed and the mandatory-cost choices are rebuilt,
            // since a saved cost may have been added or renamed.
            Saved = true;
            if (_addMode) AddMode = false;
            IsDirty = false;
            LoadList();
            try { _user.RefreshMyTorveNo("SUBSCRIPTION"); }
            catch (Exception ex) { DebugLog.Warn("abonnementen: web verversen: " + ex.Message, "Subscriptions"); }
            FillMandatoryCosts();
            return null;
        }
        public bool Saved { get; private set; }

        private void SaveChildren(Subscription s)
        {
            // Status rows no longer in the grid are found by DataRow identity and deleted first.
            // The rows are copied with ToList because Delete removes Added rows from the
            // collection. Each grid row is then updated in place or, without a live DataRow,
            // created and added, and the reference is stored back so the next save updates it
            // rather than adding it again.
            DLMember.STSUBSTATUSDataTable statusTable = _statusTable?.Table ?? s.Statusses;
            var statusRowsDone = new HashSet<DLMember.STSUBSTATUSRow>(Statuses.Where(r => r.Row != null).Select(r => r.Row));
            foreach (DLMember.STSUBSTATUSRow row in statusTable.Rows.Cast<DLMember.STSUBSTATUSRow>().ToList())
                if (row.RowState != System.Data.DataRowState.Deleted && !statusRowsDone.Contains(row)) row.Delete();
            foreach (SubscriptionMaintainStatusRow r in Statuses)
            {
                DLMember.STSUBSTATUSRow row = r.Row;
                if (row == null || row.RowState == System.Data.DataRowState.Deleted)
                {
                    row = statusTable.NewSTSUBSTATUSRow();
                    row.sub_id = s.Id;
                    row.status_id = r.StatusId;
                }
                else if (row.status_id != r.StatusId) row.status_id = r.StatusId;
                // A null percentage or amount is written as a database null.
                if (r.Perc.HasValue) row.reduction_perc = r.Perc.Value; else row.Setreduction_percNull();
                if (r.Amount.HasValue) row.reduction_amount = r.Amount.Value; else row.Setreduction_amountNull();
                if (row.RowState == System.Data.DataRowState.Detached) statusTable.Rows.Add(row);
                r.Row = row;
            }
            s.Statusses = statusTable;

            // Options are written when the tab exists or rows are present. A read-only row is sent
            // only if it already has a positive sequence number. _user.Actions is then set to
            // null.
            if (ShowOptionsTab || Options.Count > 0)
            {
                s.SetOptions(ClubId, Options.Where(o => !o.IsReadOnly || o.SequenceNo > 0)
                    .Select(o => (o.SequenceNo, o.OptionId, o.Perc, o.Amount, o.Exclusive, o.Vat, o.WebVisible)).ToList(), Emp);
                _user.Actions = null;
            }

            // Actions follow the same delete-then-add pattern as statuses. An existing row only
            // has its action id updated, never its owner.
            DLMember.STSUBACTIONDataTable actionTable = _actionTable ?? s.get_Actions(ClubId);
            var actionRowsDone = new HashSet<DLMember.STSUBACTIONRow>(Actions.Where(a => a.Row != null).Select(a => a.Row));
            foreach (DLMember.STSUBACTIONRow row in actionTable.Rows.Cast<DLMember.STSUBACTIONRow>().ToList())
                if (row.RowState != System.Data.DataRowState.Deleted && !actionRowsDone.Contains(row)) row.Delete();
            foreach (SubscriptionMaintainActionRow a in Actions)
            {
                DLMember.STSUBACTIONRow row = a.Row;
                if (row == null || row.RowState == System.Data.DataRowState.Deleted)
                {
                    row = actionTable.NewSTSUBACTIONRow();
                    row.sub_id = s.Id;
                    row.owner_id = a.OwnerId;
                    row.action_id = a.ActionId;
                    actionTable.Rows.Add(row);
                    a.Row = row;
                }
                else if (row.action_id != a.ActionId) row.action_id = a.ActionId;
            }
            s.set_Actions(ClubId, actionTable);
        }

        /// <summary>Verwijdert het geselecteerde element; geeft false als het element in gebruik is.</summary>
        public bool Delete()
        {
            // No loaded record counts as success, while a record in use is refused with false.
            // After deleting, the list and the mandatory-cost choices reload, since the deleted
            // record may have been a cost.
            if (_record == null) return true;
            if (_record.IsUsed) return false;
            _record.Delete(Emp);
            _record = null;
            Saved = true;
            IsDirty = false;
            LoadList();
            FillMandatoryCosts();
            RaiseState();
            return true;
        }

        /// <summary>
        /// Null when no record is loaded.
        /// </summary>
        public SubscriptionLoggings Loggings => _record?.Loggings;
        #endregion

        #region Hulpmiddelen

        /// <summary>
        /// Money uses fixed-point F format without group separators, unlike the N format used by
        /// Total and RowSubText.
        /// </summary>
        private string Money(decimal aValue) => aValue.ToString("F" + Decimals, System.Globalization.CultureInfo.CurrentCulture);
        private static decimal Clamp(decimal aValue) => Math.Max(-1000000000m, Math.Min(1000000000m, aValue));
        /// <summary>
        /// Removes a ".00" or ",00" wherever it occurs in the text. Example: 21.00 becomes 21,
        /// while 6.50 stays 6.50.
        /// </summary>
        private static string VatText(decimal aValue)
        {
            string text = aValue.ToString(System.Globalization.CultureInfo.CurrentCulture);
            return text.Replace(".00", string.Empty).Replace(",00", string.Empty);
        }
        /// <summary>Zet een BTW-tarief in de keuzelijst (toevoegen als het niet voorkomt) en geeft het terug.</summary>
        private static string SetVat(ObservableCollection<string> aOptions, string aValue)
        {
            // Empty input gives null, meaning no selection. Any other value is added when missing,
            // so the combo can select it.
            if (string.IsNullOrEmpty(aValue)) return null;
            if (!aOptions.Contains(aValue)) aOptions.Add(aValue);
            return aValue;
        }
        /// <summary>Leest een bedrag uit vrije invoer; het euroteken wordt genegeerd.</summary>
        internal static bool TryNumber(string aText, out decimal aValue)
        { 
            // Null becomes empty text, and every euro sign is removed, so "€12" and "12" reach
            // DecimalInput as the same text.
            return DecimalInput.TryParse((aText ?? string.Empty).Replace("€", string.Empty), out aValue);
        }
        /// <summary>
        /// Names of the inputs SummaryText reads; a change to any of them re-raises SummaryText
        /// through the constructor's handler.
        /// </summary>
        private static readonly System.Collections.Generic.HashSet<string> SummaryInputs =
            new System.Collections.Generic.HashSet<string> { "PeriodQuantity", "PeriodUnit", "Total", "SubTypeId", "MaxVisits", "TurnCardType", "PayPeriodOn", "PayPeriod", "PayPeriodUnit", "ClubCount", "WebVisible" };

        /// <summary>Gehele invoer afgerond en begrensd tussen aMin en aMax; ongeldige invoer telt als 0.</summary>
        private static int IntOf(string aText, int aMin, int aMax)
        {
            // Invalid text gives 0 pulled into the range, e.g. IntOf("x", 1, 100000) gives 1.
            // Valid numbers are rounded with Math.Round's default to-even rule and then clamped.
            // So 2.5 gives 2, 3.5 gives 4, and 5000 with a maximum of 1000 gives 1000.
            if (!TryNumber(aText, out decimal d)) return Math.Max(aMin, Math.Min(aMax, 0));
            return (int)Math.Max(aMin, Math.Min(aMax, Math.Round(d)));
        }
        #endregion

        /// <summary>
        /// Holds the status DataTable that LoadChildren read, so SaveChildren edits those same rows
        /// and keeps their row states.
        /// </summary>
        private sealed class STSUBSTATUSTable
        {
            public DLMember.STSUBSTATUSDataTable Table { get; }
            public STSUBSTATUSTable(DLMember.STSUBSTATUSDataTable aTable) { Table = aTable; }
        }
    }
}
