/*
 * Drives the desk's attendance list from three in-memory lists: present members, members checked
 * out today and today's reservations. ApplyFilter picks one list by Tab, filters it by Search,
 * sorts it by SortColumn and copies the result into Checkins. Every change to tab, search, sort or
 * data ends in ApplyFilter, which raises all derived properties. After each Reload the member
 * status of rows without one is fetched one row at a time at background dispatcher priority. A
 * pass counter stops older chains once a newer load starts. CheckOut and ApplyCheckIn move members
 * between the present and checked-out lists and mark every row of that member, reservation rows
 * included.
 */
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Club_Desk
{
    public class DeskViewModel : ObservableObject
    {
        /// <summary>
        /// Values of Tab. ApplyFilter and the label switches map them; any other value falls to the
        /// present list.
        /// </summary>
        private const int TabPresent   = 0;
        private const int TabCheckedOut = 1;
        private const int TabReservations = 2;

        /// <summary>
        /// Replaced by Reload; PresentRow looks only here, so a checked-out member yields null.
        /// </summary>
        private List<CheckinVm> _all = new List<CheckinVm>();       // aanwezig nu
        private List<CheckinVm> _checkedOut = new List<CheckinVm>();
        /// <summary>
        /// Can be null if the loader returns null; every reader guards it with ?? or ?..
        /// </summary>
        private List<CheckinVm> _reservations; // reservaties vandaag, niet-ingecheckt
        private readonly ConnectedUser _cu;
        private BandIndex _bands;
        /// <summary>
        /// Comes from the loader and is raised once per person in CheckOut; it is not recomputed
        /// from _checkedOut.
        /// </summary>
        private int _checkedOutToday;

        public ObservableCollection<CheckinVm> Checkins { get; } = new ObservableCollection<CheckinVm>();

        /// <summary>De aanwezige rij van dit lid, of null.</summary>
        internal CheckinVm PresentRow(int aMemberId)
        {
            return _all.FirstOrDefault(r => r != null && r.MemberId == aMemberId);
        }

        // ── Sortering — kolom-klik op de lijst ──
        public const string ColBand   = "band";
        /// <summary>
        /// Column keys passed to SortCommand as its parameter; SortBy and MarkFor compare against
        /// them.
        /// </summary>
        public const string ColName   = "name";
        public const string ColTime   = "time";
        public const string ColTab    = "tab";
        public const string ColStatus = "status";

        /// <summary>Actieve sorteer-kolom; leeg = volgorde zoals geladen.</summary>
        public string SortColumn { get; private set; } = string.Empty;
        public bool SortDescending { get; private set; }

        public string SortMarkBand { get { return MarkFor(ColBand); } }
        public string SortMarkName { get { return MarkFor(ColName); } }
        public string SortMarkTime { get { return MarkFor(ColTime); } }
        public string SortMarkTab { get { return MarkFor(ColTab); } }
        public string SortMarkStatus { get { return MarkFor(ColStatus); } }

        // dynamisch opgehaalde status van het lid — na het ophalen opnieuw sorteren als de kolom gesorteerd staat
        private bool _resortWhenStatusReady;
        /// <summary>
        /// Raised by each ResolveOpenStatuses; queued callbacks carrying an older value stop
        /// without touching rows.
        /// </summary>
        private int _statusPass;

        private string MarkFor(string aColumn)
        {
            if (SortColumn != aColumn) return string.Empty;
            return SortDescending ? " ▼" : " ▲";
        }

        /// <summary>Kolom-header: sorteren op die kolom; tweede druk = omgekeerd.</summary>
        private void SortBy(string aColumn)
        {
            // A first click on a column sorts ascending, a second click on the same column
            // descending, and a click on another column starts that one ascending.
            if (string.IsNullOrEmpty(aColumn)) return;
            DebugLog.Method(aColumn + (SortColumn == aColumn && !SortDescending ? " ↓" : " ↑"));
            if (SortColumn == aColumn) SortDescending = !SortDescending;
            else { SortColumn = aColumn; SortDescending = false; }
            ApplyFilter();
            // status-kolom: de dynamische status is pas na het ophalen beschikbaar → nadien resorteren
            if (SortColumn == ColStatus) _resortWhenStatusReady = true;
        }

        // ── command: checkout ──
        public ICommand CheckOutCommand { get; }
        // polsband koppelen aan die rij
        public ICommand LinkBraceletCommand { get; }
        public event Action<CheckinVm> LinkRequested;
        public event Action<string> CheckedOut;   // → snackbar "Uitgecheckt: …"
        public event Action<string> Failed;       // → snackbar-fout (bv. weigering van de server)
        public ICommand RefreshCommand { get; }
        public ICommand SortCommand { get; }

        public DeskViewModel()
        {
            var app = Application.Current as App;
            // Without an App or connected user the view model runs on sample data; Reload fills
            // the lists before anything binds.
            _cu = app?.ConnectedUser;

            CheckOutCommand = new RelayCommand(o => CheckOut(o as CheckinVm));
            LinkBraceletCommand = new RelayCommand(o => { var c = o as CheckinVm; if (c != null) LinkRequested?.Invoke(c); });
            RefreshCommand = new RelayCommand(() => Reload());
            SortCommand = new RelayCommand(o => SortBy(o as string));
            Reload();
        }

        // ── tabs / search ──
        private int _tab;
        public int Tab
        {
            get => _tab;
            set { if (Set(ref _tab, value)) ApplyFilter(); }
        }

        private string _search = "";
        public string Search
        {
            get => _search;
            set { if (Set(ref _search, value)) ApplyFilter(); }
        }

        /// <summary>
        /// Trimmed, so a search of only spaces counts as no filter.
        /// </summary>
        private string Query => (_search ?? string.Empty).Trim();
        private bool Filtering => Query.Length > 0;

        public int Count => Checkins.Count;     // tab-zichtbaar na filter
        public bool IsEmpty => Checkins.Count == 0;
        /// <summary>
        /// Count follows the visible tab after filtering, while PresentCount is the whole present
        /// list.
        /// </summary>
        public int PresentCount => _all.Count;  // onafhankelijk van de tab-filter
        public int ResCount => _reservations?.Count ?? 0;

        /// <summary>
        /// Each badge applies the current search to its own list, so all tabs show how many rows
        /// match. ResBadge counts persons, not rows.
        /// </summary>
        public string PresentBadge => Filter(_all).Count.ToString();
        public string OutBadge => Filter(_checkedOut).Count.ToString();
        public string ResBadge => PersonsIn(Filter(_reservations)).ToString();

        /// <summary>
        /// Personen in een (gefilterde) lijst rijen: de grootte van het reservatiegezelschap, anders 1 per rij.
        /// </summary>
        private static int PersonsIn(List<CheckinVm> rows)
        {
            // Example: rows with ResPersons 4, 0 and 2 give 4 + 1 + 2 = 7. A null list gives 0.
            return rows?.Sum(r => r?.ResPersons > 0 ? r.ResPersons : 1) ?? 0;
        }

        /// <summary>Totaal gezelschapsgrootte van de reservatielijst — personen, niet rijen.</summary>
        public int ResPersonsTotal => PersonsIn(_reservations);

        public string SubtitleLine =>
            Tab == TabReservations
                ? ResCount + " reservaties · " + ResPersonsTotal + " personen verwacht vandaag"
                : _all.Count + " aanwezig · " + _checkedOutToday + " uitgecheckt vandaag · live aanwezigheid";

        public string SearchHint => "Filter op naam, lidnummer of polsband…";

        /// <summary>Kolomkop van de tijd-kolom: per tabblad wat die rij aangeeft.</summary>
        public string TimeColumnHeader
        {
            get
            {
                // The reservations tab falls back to the check-in header, like the present tab.
                switch (_tab)
                {
                    case TabCheckedOut: return "UITGECHECKT";
                    case TabReservations: return "INGECHECKT";
                    default: return "INGECHECKT";
                }
            }
        }

        // ── lege-staat ──
        private string ScopeLabel
        {
            get
            {
                switch (_tab)
                {
                    case TabCheckedOut: return "Uitgecheckt";
                    case TabReservations: return "Reservaties";
                    default: return "Aanwezig";
                }
            }
        }

        public string EmptyIcon
        {
            get
            {
                // While a search is active the search empty state wins over the per-tab one.
                if (Filtering) return "\uEF7A";
                switch (_tab)
                {
                    case TabCheckedOut: return "\uE9BA";
                    case TabReservations: return "\uEFD6";
                    default: return "\uE174";
                }
            }
        }

        public string EmptyTitle
        {
            get
            {
                if (Filtering) return "Geen resultaten in " + ScopeLabel;
                switch (_tab)
                {
                    case TabCheckedOut: return "Niemand uitgecheckt vandaag";
                    case TabReservations: return "Geen reservaties vandaag";
                    default: return "Niemand ingecheckt";
                }
            }
        }

        public string EmptySub
        {
            get
            {
                if (Filtering) return "Zoek met \"Zoeken\" in alle leden";
                switch (_tab)
                {
                    case TabCheckedOut: return "Leden die vandaag vertrokken zijn verschijnen hier";
                    case TabReservations: return "Leden met een reservatie vandaag verschijnen hier";
                    default: return "Ingecheckte leden verschijnen hier";
                }
            }
        }

        public bool ShowEmptyButton => !Filtering;
        public bool ShowSearchButton => Filtering;

        // ── data ──

        private void Reload()
        {
            // Live data only outside UI preview and with a user; otherwise sample lists with a
            // fixed count of 6, and _bands is left unchanged.
            if (!App.UiPreview && _cu != null)
            {
                var d = PosCheckinsLoader.Load(_cu);
                _all = d.Present;
                _checkedOut = d.CheckedOut;
                _checkedOutToday = d.CheckedOutToday;
                _bands = d.Bands;
            }
            else
            {
                _all = SampleData.Checkins();
                _checkedOut = SampleData.CheckedOut();
                _checkedOutToday = 6;
            }
            // Loaded after the present and checked-out lists, because the loader receives them and
            // the band index.
            _reservations = (!App.UiPreview && _cu != null)
                ? PosCheckinsLoader.LoadReservations(_cu, _all, _bands, _checkedOut)
                : SampleData.Reservations(_all);
            // The list is shown first; the slow per-row status fetch follows.
            ApplyFilter();
            // dynamische status per rij, na het scherm ophalen
            ResolveOpenStatuses();
        }

        /// <summary>Haalt de dynamische status van alle rijen zonder status op, één rij per keer
        /// op een lage prioriteit, na het weergeven.</summary>
        private void ResolveOpenStatuses()
        {
            // No status fetching in preview or without a user.
            if (App.UiPreview || _cu == null) return;
            var open = new List<CheckinVm>();
            // Reservation rows are queued first, then present rows.
            foreach (var c in _reservations ?? new List<CheckinVm>())
                if (c != null && !c.StatusKnown) open.Add(c);
            foreach (var c in _all) // ook de aanwezigen
                if (c != null && !c.StatusKnown) open.Add(c);
            if (open.Count == 0) return;
            // Starting a new pass invalidates every callback still queued from an earlier one.
            var pass = ++_statusPass;
            DebugLog.Info(open.Count + " rijen zonder status — na het scherm ophalen");
            EnrichAt(0, pass, open);
        }

        /// <summary>
        /// Processes the open rows as a chain. Each step is queued on the dispatcher at Background
        /// priority, so rendering and input go first, and each finished row schedules the next one.
        /// At the end a pending status sort is applied once.
        /// </summary>
        private void EnrichAt(int i, int pass, List<CheckinVm> open)
        {
            if (pass != _statusPass) return;
            if (i >= open.Count)
            {
                if (_resortWhenStatusReady && SortColumn == ColStatus)
                {
                    _resortWhenStatusReady = false;
                    ApplyFilter();
                }
                return;
            }
            // When Application.Current or its Dispatcher is null nothing is queued and the chain
            // ends there.
            Application.Current?.Dispatcher?.BeginInvoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() =>
            {
                if (pass != _statusPass) return;   // ondertussen opnieuw geladen
                // A failure on one row is ignored so the chain still reaches the remaining rows.
                try { PosCheckinsLoader.EnrichStatus(_cu, open[i]); } catch { /* status is optioneel */ }
                EnrichAt(i + 1, pass, open);
            }));
        }

        private void ApplyFilter()
        {
            List<CheckinVm> src;
            switch (_tab)
            {
                case TabCheckedOut: src = _checkedOut; break;
                case TabReservations: src = _reservations; break;
                default: src = _all; break;
            }
            // Filter always returns a new list, so clearing and refilling Checkins never changes
            // the source lists.
            var rows = SortRows(Filter(src));
            Checkins.Clear();
            foreach (var c in rows) Checkins.Add(c);
            RaiseAll();
        }

        /// <summary>Sorteert de (gefilterde) lijst volgens <see cref="SortColumn"/>. Zonder kolom-keuze →
        /// de doorgegeven volgorde.</summary>
        private List<CheckinVm> SortRows(List<CheckinVm> rows)
        {
            if (rows == null) return new List<CheckinVm>();
            // With fewer than two rows or no sort column the filtered order is kept.
            if (rows.Count < 2 || SortColumn.Length == 0) return rows;
            bool desc = SortDescending;
            IEnumerable<CheckinVm> q;
            IOrderedEnumerable<CheckinVm> ordered;
            switch (SortColumn)
            {
                case ColBand:   // rijen zonder polsband onderaan, ook bij omgekeerd
                    // The first key is always ascending, so rows without a band stay at the bottom
                    // in both directions.
                    ordered = rows.OrderBy(r => r.HasBand ? 0 : 1);
                    q = desc ? ordered.ThenByDescending(r => BandKey(r))
                             : ordered.ThenBy(r => BandKey(r));
                    break;
                case ColName:
                    q = desc ? rows.OrderByDescending(r => r.Name ?? string.Empty, StringComparer.CurrentCultureIgnoreCase)
                             : rows.OrderBy(r => r.Name ?? string.Empty, StringComparer.CurrentCultureIgnoreCase);
                    break;
                case ColTime:
                    ordered = rows.OrderBy(r => TimeKey(r).HasValue ? 0 : 1);
                    q = desc ? ordered.ThenByDescending(r => TimeKey(r) ?? DateTime.MinValue)
                             : ordered.ThenBy(r => TimeKey(r) ?? DateTime.MinValue);
                    break;
                case ColTab:
                    q = desc ? rows.OrderByDescending(r => r.OpenTab) : rows.OrderBy(r => r.OpenTab);
                    break;
                case ColStatus:   // lege status onderaan, ook bij omgekeerd
                    // Same approach as the band column: rows with an empty status sort last in
                    // both directions.
                    ordered = rows.OrderBy(r => string.IsNullOrWhiteSpace(r.MemberStatusText) ? 1 : 0);
                    q = desc ? ordered.ThenByDescending(r => r.MemberStatusText ?? string.Empty, StringComparer.CurrentCultureIgnoreCase)
                             : ordered.ThenBy(r => r.MemberStatusText ?? string.Empty, StringComparer.CurrentCultureIgnoreCase);
                    break;
                default:
                    return rows;
            }
            return q.ToList();
        }

        private static string BandKey(CheckinVm r)
        {
            // A numeric bracelet is padded to nine digits, so "9" becomes "000000009" and sorts
            // before "10" as "000000010". A non-numeric bracelet keeps its trimmed text.
            var b = (r?.Bracelet ?? string.Empty).Trim();
            if (b.Length == 0) return string.Empty;
            if (!int.TryParse(b, out int n)) return b;
            return n.ToString("D9");   // numeriek met voorloopnullen, zodat 9 vóór 10 komt
        }

        /// <summary>Sorteersleutel van de tijd-kolom: uitscheck-tijd bij uitgecheckt, anders inscheck-tijd.</summary>
        private static DateTime? TimeKey(CheckinVm r)
        {
            // Checkout time wins over check-in time. Rows that are neither checked in nor out get
            // null and sort last.
            if (r == null) return null;
            if (r.HasCheckOut) return r.CheckOutTime;
            return r.IsCheckedIn ? (DateTime?)r.CheckInTime : null;
        }

        private List<CheckinVm> Filter(List<CheckinVm> src)
        {
            if (src == null) return new List<CheckinVm>();
            var q = Query;
            // Without a query it still returns a copy, not the source list itself.
            if (q.Length == 0) return src.ToList();
            return src.Where(c => Matches(c, q)).ToList();
        }

        private static bool Matches(CheckinVm c, string q)
        {
            // A case-insensitive substring match on name, member number or bracelet; any one hit
            // is enough.
            if ((c.Name ?? string.Empty).IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0) return true;
            if (c.Num.IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0) return true;       // lidnummer
            if ((c.Bracelet ?? string.Empty).IndexOf(q, StringComparison.OrdinalIgnoreCase) >= 0) return true; // polsband
            return false;
        }

        /// <summary>
        /// Checkout: het lid wordt uitgecheckt, samen met de aanwezigen die via dit lid aangemeld zijn
        /// (LoggedOnMemberId). Alle rijen van die leden worden als uitgecheckt gemarkeerd.
        /// </summary>
        private void CheckOut(CheckinVm c)
        {
            if (c == null) return;
            // Present members whose LoggedOnMemberId points at c go with c; c itself is excluded
            // by its MemberId.
            var extras = _all.Where(x => x != null && x.MemberId != c.MemberId
                                         && x.LoggedOnMemberId == c.MemberId).ToList();
            var toCheckOut = c.IsCheckedIn;   // enkel wie zelf ingecheckt is
            // Nothing happens when c is not checked in and brought no one in.
            if (!toCheckOut && extras.Count == 0) return;
            // The server call is made only for c. If it fails, Failed is raised and no local list
            // changes.
            if (!App.UiPreview && _cu != null && !PosCheckinsLoader.CheckOut(_cu, c.MemberId))
            {
                Failed?.Invoke(T.Get("msgCheckOutFailed")); return;
            }
            var batch = new List<CheckinVm>();
            if (toCheckOut) batch.Add(c);
            batch.AddRange(extras);   // daarna de via dit lid aangemelde leden
            // One timestamp for the whole batch, so c and the extras share the same checkout time.
            DateTime stamp = DateTime.Now;
            foreach (var person in batch)
            {
                // Present rows are removed before AllRowsFor runs, so person is appended to make
                // sure it is still marked; Distinct drops it again when it is one of the rows
                // found.
                _all.RemoveAll(x => x.MemberId == person.MemberId);
                _checkedOutToday++;
                foreach (var row in AllRowsFor(person.MemberId).Concat(new[] { person }).Distinct())
                    row.MarkCheckedOut(stamp);
                // eens uitgecheckt: bovenaan in de "Uitgecheckt"-tab tonen
                if (_checkedOut.All(x => x.MemberId != person.MemberId)) _checkedOut.Insert(0, person);
            }
            ApplyFilter();
            // snackbar: naam bij één persoon, anders het aantal
            CheckedOut?.Invoke(batch.Count == 1
                ? T.Get("msgCheckedOutName", batch[0].Name)
                : T.Get("msgCheckedOutCount", batch.Count));
        }

        /// <summary>
        /// Na een check-in: alle rijen van dit lid als ingecheckt markeren, het lid bij de aanwezigen
        /// zetten en uit de Uitgecheckt-lijst halen.
        /// </summary>
        public void ApplyCheckIn(CheckinVm c)
        {
            if (c == null) return;
            // Same row-marking as CheckOut. The member goes to the top of the present list if
            // missing and leaves the checked-out list. _checkedOutToday is not lowered.
            foreach (var row in AllRowsFor(c.MemberId).Concat(new[] { c }).Distinct())
                row.MarkCheckedIn(DateTime.Now);
            if (_all.All(x => x.MemberId != c.MemberId)) _all.Insert(0, c);
            _checkedOut.RemoveAll(x => x.MemberId == c.MemberId);
            ApplyFilter();
        }

        /// <summary>Alle rijen die naar dit lid verwijzen (aanwezig, uitgecheckt, reservaties).</summary>
        private IEnumerable<CheckinVm> AllRowsFor(int memberId)
        {
            // Evaluated lazily, so it sees the lists as they are while the caller enumerates it.
            return _all.Where(x => x.MemberId == memberId)
                .Concat(_checkedOut.Where(x => x.MemberId == memberId))
                .Concat((_reservations ?? new List<CheckinVm>()).Where(x => x.MemberId == memberId));
        }

        private void RaiseAll()
        {
            // Every derived property depends on the lists, tab, search or sort, so all are raised
            // together after each ApplyFilter.
            OnPropertyChanged(nameof(Count));
            OnPropertyChanged(nameof(IsEmpty));
            OnPropertyChanged(nameof(PresentCount));
            OnPropertyChanged(nameof(ResCount));
            OnPropertyChanged(nameof(PresentBadge));
            OnPropertyChanged(nameof(OutBadge));
            OnPropertyChanged(nameof(ResBadge));
            OnPropertyChanged(nameof(TimeColumnHeader));
            OnPropertyChanged(nameof(SubtitleLine));
            OnPropertyChanged(nameof(SearchHint));
            OnPropertyChanged(nameof(EmptyIcon));
            OnPropertyChanged(nameof(EmptyTitle));
            OnPropertyChanged(nameof(EmptySub));
            OnPropertyChanged(nameof(ShowEmptyButton));
            OnPropertyChanged(nameof(ShowSearchButton));
            OnPropertyChanged(nameof(SortMarkBand));
            OnPropertyChanged(nameof(SortMarkName));
            OnPropertyChanged(nameof(SortMarkTime));
            OnPropertyChanged(nameof(SortMarkTab));
            OnPropertyChanged(nameof(SortMarkStatus));
        }
    }
}
