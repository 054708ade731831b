/*
 * Loads the inbox, sent items, outbox and chat overviews for one date range and one club, and
 * filters and sorts them on the client for the mail screen. RefreshAsync copies the folder, dates
 * and club, runs Load on a background thread, then hands the result to Apply, which rebuilds the
 * four row collections, sets the totals and the unread count, and refreshes the views. Each view's
 * filter calls Matches, which checks the channel filter, the search text and the per-folder column
 * filters. Setters that change a filter call RefreshViews, which also recomputes the count texts.
 * The delete, empty, reset, reply and resend operations run their database calls on a background
 * thread and then call RefreshAsync.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.Logon;
using MahApps.Metro.IconPacks;
using Microsoft.Data.SqlClient;

namespace TorveNo
{
    // ------------------------------- Xaml binding
    /// <summary>Data voor het mail-scherm.</summary>
    /// <remarks>
    /// Haalt inbox, postvak UIT en outbox op via
    /// <see cref="InboxFactory"/>, <see cref="SentItemsFactory"/> en <see cref="OutboxFactory"/>. De queries draaien op een achtergronddraad.
    /// 
    /// Zoeken, kanaal en "systeemberichten" worden NIET server-side gefilterd: een <see cref="CollectionViewSource"/>-filter
    /// bepaalt de getoonde rijen. Datum-kolommen ordenen via een getypte <see cref="DateTime"/>-property, niet via tekst.
    /// </remarks>
    public class MailViewModel : ObservableObject
    {
        /// <summary>
        /// May be null, because the constructor uses null-conditional access on it; RefreshAsync
        /// then returns without loading.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Becomes 0 when there is no user or no current club, and is passed unchanged as the owner
        /// to every query.
        /// </summary>
        private readonly int _clubId;
        /// <summary>
        /// True only when the "multi_club_type" parameter, trimmed, equals "1". A missing value or
        /// an exception gives false.
        /// </summary>
        private readonly bool _multiClub;
        /// <summary>
        /// Blocks overlapping refreshes. It is separate from IsLoading, which only drives the bound
        /// busy state.
        /// </summary>
        private bool _loading;

        /// <summary>Een kolomfilter op een lege kolom: kolommen zonder waarde zelf erbij toelaten, of juist weren.</summary>
        public const string FilterBlanks = "\u0001blank";
        /// <summary>
        /// Both sentinels begin with a control character, and Matches tests for them before the
        /// exact text comparison. A real cell value can only be taken for a sentinel if it holds
        /// that same text.
        /// </summary>
        public const string FilterNonBlanks = "\u0001nonblank";

        /// <summary>
        /// Raised at the end of each Apply and after each processed toggle, once totals and Unread
        /// are already updated.
        /// </summary>
        public event Action BadgesChanged;
        /// <summary>
        /// The arguments are the sender (its name, or its address when the name is empty), the
        /// number of inbox rows received today, and the newest message text.
        /// </summary>
        public event Action<string, int, string> NewMessage;

        public MailViewModel(ConnectedUser aUser)
        {
            _user = aUser;
            // Falls back to 0 when the user or the current club is null, so the queries then run
            // with owner 0.
            _clubId = aUser?.CurrentClub?.Id ?? 0;

            // The null-conditional chain turns a missing parameter into false. The catch covers a
            // lookup that throws.
            try { _multiClub = aUser?.GetParameterValue("multi_club_type", _clubId)?.Trim() == "1"; }
            catch { _multiClub = false; }

            // The default view is shared by every binding to the same collection, so the filters
            // and sorts set here show wherever these collections are bound.
            InboxView = CollectionViewSource.GetDefaultView(InboxRows);
            SentView = CollectionViewSource.GetDefaultView(SentRows);
            OutboxView = CollectionViewSource.GetDefaultView(OutboxRows);
            ChatView = CollectionViewSource.GetDefaultView(ChatRows);
            // Each filter casts to its own row type because each view only ever holds one row
            // type. The arguments after the channel are the texts that the search term is matched
            // against.
            InboxView.Filter = o => Matches(MailFolder.Inbox, o, ((InboxRowVm)o).Channel, ((InboxRowVm)o).Name, ((InboxRowVm)o).Subject, ((InboxRowVm)o).Message, ((InboxRowVm)o).Address);
            // The sent view also drops system rows while _hideSystem is true, before any other
            // check runs.
            SentView.Filter = o => !(_hideSystem && ((SentRowVm)o).IsSystem) && Matches(MailFolder.Sent, o, ((SentRowVm)o).Channel, ((SentRowVm)o).Name, ((SentRowVm)o).Text, ((SentRowVm)o).Address);
            OutboxView.Filter = o => Matches(MailFolder.Outbox, o, ((OutboxRowVm)o).Channel, ((OutboxRowVm)o).Subject, ((OutboxRowVm)o).Message, ((OutboxRowVm)o).Address);
            // Chats pass a null channel, so the channel filter never hides a chat row.
            ChatView.Filter = o => Matches(MailFolder.Chats, o, null, ((ChatRowVm)o).Preview);
            // Sorts on the typed date properties, newest first, so ordering is chronological
            // rather than alphabetical on formatted text.
            InboxView.SortDescriptions.Add(new SortDescription(nameof(InboxRowVm.ReceivedOn), ListSortDirection.Descending));
            SentView.SortDescriptions.Add(new SortDescription(nameof(SentRowVm.SentOn), ListSortDirection.Descending));
            OutboxView.SortDescriptions.Add(new SortDescription(nameof(OutboxRowVm.CreatedOn), ListSortDirection.Descending));
            ChatView.SortDescriptions.Add(new SortDescription(nameof(ChatRowVm.Created), ListSortDirection.Descending));

            // Sets today's dates without querying. Rows appear only after a later RefreshAsync
            // call.
            SetRange(MailRange.Today, false);
        }

        /// <summary>Het volledige overzicht — het postvak, postvak UIT en het outbox-raster.</summary>
        public ObservableCollection<InboxRowVm> InboxRows { get; } = new ObservableCollection<InboxRowVm>();
        public ObservableCollection<SentRowVm> SentRows { get; } = new ObservableCollection<SentRowVm>();
        public ObservableCollection<OutboxRowVm> OutboxRows { get; } = new ObservableCollection<OutboxRowVm>();
        public ObservableCollection<ChatRowVm> ChatRows { get; } = new ObservableCollection<ChatRowVm>();

        public ICollectionView InboxView { get; }
        public ICollectionView SentView { get; }
        public ICollectionView OutboxView { get; }
        public ICollectionView ChatView { get; }

        // ------------------------------- Filters

        private MailFolder _folder = MailFolder.Inbox;
        /// <summary>
        /// Switching the folder raises every folder-dependent property, clears the selection count
        /// that belonged to the previous grid, and recounts. It does not query the database itself.
        /// </summary>
        public MailFolder Folder
        {
            get => _folder;
            // Set returns false when the value is unchanged, which skips all notifications and the
            // recount.
            set { if(!Set(ref _folder, value)) return; OnPropertyChanged(nameof(Title)); OnPropertyChanged(nameof(IsInbox)); OnPropertyChanged(nameof(IsSent)); OnPropertyChanged(nameof(IsOutbox)); OnPropertyChanged(nameof(IsChats)); OnPropertyChanged(nameof(CanDelete)); OnPropertyChanged(nameof(EmptyTitle)); OnPropertyChanged(nameof(EmptyText)); OnPropertyChanged(nameof(EmptyGlyph)); SelectedCount = 0; UpdateCounts(); }
        }
        public bool IsInbox => _folder == MailFolder.Inbox;
        public bool IsSent => _folder == MailFolder.Sent;
        public bool IsOutbox => _folder == MailFolder.Outbox;
        public bool IsChats => _folder == MailFolder.Chats;
        /// <summary>
        /// Any folder that is not Sent, Outbox or Chats gets the inbox title.
        /// </summary>
        public string Title => _folder == MailFolder.Sent ? T.Get("lblMailOut") : _folder == MailFolder.Outbox ? T.Get("LBLOUTBOX") : _folder == MailFolder.Chats ? T.Get("lblChats") : T.Get("lblMailIn");

        /// <summary>De inhoudsblok waarop het scherm springt vanuit het menu.</summary>
        public static MailFolder FolderFor(string aSidebarKey)
            => aSidebarKey == "MAILSENT" ? MailFolder.Sent : aSidebarKey == "MAILOUT" ? MailFolder.Outbox : aSidebarKey == "MAILCHATS" ? MailFolder.Chats : MailFolder.Inbox;
        /// <summary>De info-kolom "Club" alleen bij multiclub.</summary>
        public bool ShowClubColumn => _multiClub;
        /// <summary>De leden-kolom: alleen als de club leden toelaat.</summary>
        public bool ShowMemberColumn
        {
            // Shows the column when there is no current club, and also when reading the club
            // throws.
            get
            {
                try { return _user.CurrentClub?.AllowMembers ?? true; }
                catch { return true; }
            }
        }

        /// <summary>
        /// Set in Apply from whether any loaded sent row has a ReadOn value.
        /// </summary>
        private bool _showReadOn;
        /// <summary>
        /// "Gelezen" op het postvak UIT — alleen als één van de geladen berichten gelezen is.
        /// </summary>
        public bool ShowReadOn { get => _showReadOn; private set => Set(ref _showReadOn, value); }

        // ------------------------------- Datum
        private MailRange _range;
        public MailRange Range
        {
            get => _range;
            // Private, so only SetRange changes the range. The caption and the custom flag are
            // raised only on an actual change.
            private set { if (Set(ref _range, value)) { OnPropertyChanged(nameof(RangeText)); OnPropertyChanged(nameof(IsCustomRange)); } }
        }

        public bool IsCustomRange => _range == MailRange.Custom;
        public string RangeText => RangeCaption(_range);

        /// <summary>
        /// The default arm covers Today and any other value.
        /// </summary>
        public static string RangeCaption(MailRange aRange) => aRange switch
        {
            MailRange.Yesterday => T.Get("lblyesterday"),
            MailRange.ThisWeek => T.Get("lblthisweek"),
            MailRange.ThisMonth => T.Get("lblthismonth"),
            MailRange.LastMonth => T.Or("lbllastmonth", "Vorige maand"),
            MailRange.Custom => T.Or("lblcustomrange", "Aangepast bereik"),
            _ => T.Get("lbltoday"),
        };

        /// <summary>
        /// Both dates start as the machine's date. The constructor's SetRange call replaces them at
        /// once using the user's clock.
        /// </summary>
        private DateTime _from = DateTime.Today;
        private DateTime _to = DateTime.Today;
        public DateTime FromDate
        {
            get => _from;
            // Only the date part is stored. If To is now earlier than From, To is pulled up to
            // match, so the range is never inverted: with To on the 5th, setting From to the 10th
            // makes both the 10th. The reload fires only for a custom range, because RefreshAsync
            // overwrites preset dates anyway.
            set { if (!Set(ref _from, value.Date)) return; if (_to < _from) { _to = _from; OnPropertyChanged(nameof(ToDate)); } if (_range == MailRange.Custom) _ = RefreshAsync(); }
        }
        public DateTime ToDate
        {
            get => _to;
            // The mirror of FromDate: an earlier To pulls From down to it, and the reload happens
            // only for a custom range.
            set { if (!Set(ref _to, value.Date)) return; if (_to < _from) { _from = _to; OnPropertyChanged(nameof(FromDate)); } if (_range == MailRange.Custom) _ = RefreshAsync(); }
        }

        /// <summary>Een voorkeursperiode kiezen (of een aangepaste invullen).</summary>
        public void SetRange(MailRange aRange, bool aRefresh = true)
        {
            Range = aRange;
            // A custom range keeps whatever FromDate and ToDate already hold.
            if (aRange != MailRange.Custom) ApplyPreset();
            // Fire-and-forget. Errors are logged inside RefreshAsync, and a call made while a load
            // is running is dropped.
            if (aRefresh) _ = RefreshAsync();
        }

        private void ApplyPreset()
        {
            // Uses the user's clock when there is a user, otherwise the machine's date.
            DateTime lToday = _user?.Now.Date ?? DateTime.Today;
            DateTime lFrom;
            DateTime lTo;
            switch (_range)
            {
                case MailRange.Yesterday: lFrom = lTo = lToday.AddDays(-1); break;
                case MailRange.ThisWeek: (lFrom, lTo) = WeekOf(lToday); break;
                // Runs from the 1st to the day before the 1st of next month, so a 30-day month
                // gives the 1st to the 30th and a February gives its own last day.
                case MailRange.ThisMonth: lFrom = new DateTime(lToday.Year, lToday.Month, 1); lTo = new DateTime(lToday.Year, lToday.Month, 1).AddMonths(1).AddDays(-1); break;
                // To is the day before this month's 1st, that is, the last day of last month. From
                // is this month's 1st moved back one month.
                case MailRange.LastMonth: lTo = new DateTime(lToday.Year, lToday.Month, 1).AddDays(-1); lFrom = new DateTime(lToday.Year, lToday.Month, 1).AddMonths(-1); break;
                // Covers Today and any other value.
                default: lFrom = lTo = lToday; break;
            }
            // The fields are written directly, bypassing the setters, so no clamping or reload
            // runs here. The two notifications are raised by hand instead.
            _from = lFrom;
            _to = lTo;
            OnPropertyChanged(nameof(FromDate));
            OnPropertyChanged(nameof(ToDate));
        }

        /// <summary>
        /// De maandag en de zondag van de week waarin deze dag valt.
        /// </summary>
        private static (DateTime From, DateTime To) WeekOf(DateTime aDay)
        {
            // DayOfWeek counts Sunday as 0. Adding 6 modulo 7 makes Monday 0 and Sunday 6. A
            // Wednesday (3) gives 9 % 7 = 2, two days back to Monday; a Sunday (0) gives 6, six
            // days back.
            int lOffset = ((int)aDay.DayOfWeek + 6) % 7;
            DateTime lMonday = aDay.AddDays(-lOffset);
            return (lMonday, lMonday.AddDays(6));
        }

        // ------------------------------- Filters

        private string _filterText = string.Empty;
        /// <summary>Het zoekveld: de getoonde berichten bevatten allemaal deze tekst.</summary>
        public string FilterText
        {
            get => _filterText;
            // Null is stored as empty. CanEmpty is raised because an active search blocks
            // emptying.
            set { if (Set(ref _filterText, value ?? string.Empty)) { RefreshViews(); OnPropertyChanged(nameof(CanEmpty)); } }
        }
        /// <summary>
        /// Whitespace alone does not count as a search. Matches trims the term, so such text also
        /// filters nothing.
        /// </summary>
        private bool QuickFilterActive => !string.IsNullOrWhiteSpace(_filterText);

        private MailChannel? _channel;
        /// <summary>Alleen dit kanaal (<c>null</c> = beide). Het type is een gewoon filter, geen apart tabblad.</summary>
        public MailChannel? ChannelFilter { get => _channel; set { if (Set(ref _channel, value)) { OnPropertyChanged(nameof(IsAllChannels)); OnPropertyChanged(nameof(IsEmailOnly)); OnPropertyChanged(nameof(IsSmsOnly)); RefreshViews(); } } }
        public bool IsAllChannels { get => _channel == null; }
        public bool IsEmailOnly { get => _channel == MailChannel.Email; }
        public bool IsSmsOnly { get => _channel == MailChannel.Sms; }

        /// <summary>
        /// Starts true, so system rows are hidden from the sent view until the user unticks it.
        /// </summary>
        private bool _hideSystem = true;
        /// <summary>De "systeemmeldingen" standaard weg.</summary>
        public bool HideSystem { get => _hideSystem; set { if (Set(ref _hideSystem, value)) { RefreshViews(); OnPropertyChanged(nameof(HiddenSystemText)); OnPropertyChanged(nameof(HasHiddenSystem)); } } }
        /// <summary>Aantal systeemmeldingen onder de geladen berichten — voor het vinkje en de verborgen-melding.</summary>
        public int SystemCount => SentRows.Count(r => r.IsSystem);
        /// <summary>
        /// The count covers all loaded sent rows, not just the visible ones.
        /// </summary>
        public string HideSystemText => $"{T.Or("lblhidesystemmessages", "Systeemmeldingen verbergen")} ({SystemCount})";
        /// <summary>
        /// The {0} placeholder in the text returned by ResolvePlural is replaced by the same count.
        /// </summary>
        public string HiddenSystemText => ClubUtilities.ResolvePlural(T.Or("lblsystemmessageshidden", "{0} systeemmeldingen verborgen"), SystemCount).Replace("{0}", SystemCount.ToString());
        /// <summary>
        /// Only shown in the sent folder, because only the sent view applies the system filter.
        /// </summary>
        public bool HasHiddenSystem => IsSent && _hideSystem && SystemCount > 0;

        /// <summary>
        /// De gemeenschappelijke logica: het kanaal, de vrije tekst en de excel-filters per kolom.
        /// </summary>
        private bool Matches(MailFolder aFolder, object aRow, MailChannel? aChannel, params string[] aTexts)
        {
            // A row is rejected only when a channel filter is set and the row has a different,
            // non-null channel. Rows without a channel always pass this check.
            if (_channel != null && aChannel != null && aChannel != _channel) return false;
            // An empty term after trimming skips the text check entirely.
            string lTerm = _filterText.Trim();
            // The row passes when any one of its texts contains the term, ignoring case in the
            // current culture. Null texts count as empty.
            if (lTerm.Length > 0 && !aTexts.Any(t => (t ?? string.Empty).IndexOf(lTerm, StringComparison.CurrentCultureIgnoreCase) >= 0)) return false;
            // Every column filter of the folder must pass, so filters on several columns combine
            // as AND.
            Dictionary<string, string> lFilters = _columnFilters[aFolder];
            foreach (KeyValuePair<string, string> lFilter in lFilters)
            {
                // The value is the displayed text from ColumnText, so a date column filters on its
                // formatted string.
                string lValue = ColumnText(aRow, lFilter.Key);
                // Blank here means an empty string, and ColumnText returns empty for a null value.
                if (lFilter.Value == FilterBlanks) { if (lValue.Length > 0) return false; continue; }
                if (lFilter.Value == FilterNonBlanks) { if (lValue.Length == 0) return false; continue; }
                // Unlike the search text, a column value must match exactly and case-sensitively
                // in the current culture.
                if (!string.Equals(lValue, lFilter.Value, StringComparison.CurrentCulture)) return false;
            }
            return true;
        }

        /// <summary>De tekst die de kolom voor deze rij toont — het kolomfilter filtert op precies deze tekst.</summary>
        public static string ColumnText(object aRow, string aProperty)
        {
            // Reads the property by name through reflection. An unknown property name or a null
            // value yields an empty string, which passes the blanks filter and fails any value
            // filter.
            object lValue = aRow?.GetType().GetProperty(aProperty)?.GetValue(aRow);
            return lValue?.ToString() ?? string.Empty;
        }

        #region Excel-kolomfilters

        /// <summary>
        /// One filter map per folder, keyed by property name, holding either a cell text or one of
        /// the two sentinels. All four folders are pre-created, so the indexer finds an entry for
        /// each of them.
        /// </summary>
        private readonly Dictionary<MailFolder, Dictionary<string, string>> _columnFilters = new() { [MailFolder.Inbox] = new(), [MailFolder.Sent] = new(), [MailFolder.Outbox] = new(), [MailFolder.Chats] = new() };

        /// <summary>Het actieve kolomfilter, of <c>null</c> als de kolom niets filtert.</summary>
        public string GetColumnFilter(MailFolder aFolder, string aProperty)
            => _columnFilters[aFolder].TryGetValue(aProperty, out string lValue) ? lValue : null;

        /// <summary><c>null</c> wist het filter op de kolom.</summary>
        public void SetColumnFilter(MailFolder aFolder, string aProperty, string aValue)
        {
            // Removing a key that is not present does nothing, so clearing an unfiltered column is
            // harmless.
            if (aValue == null) _columnFilters[aFolder].Remove(aProperty);
            else _columnFilters[aFolder][aProperty] = aValue;
            // Refreshes every view, not just the edited folder's, and recomputes the counts.
            RefreshViews();
        }

        /// <summary>
        /// De unieke niet-lege waardes in deze kolom, alfabetisch gesorteerd — zoals excel ze aanbiedt.
        /// </summary>
        public List<string> DistinctValues(MailFolder aFolder, string aProperty)
            => RowsOf(aFolder).Cast<object>().Select(r => ColumnText(r, aProperty)).Where(v => v.Length > 0).Distinct().OrderBy(v => v, StringComparer.CurrentCultureIgnoreCase).ToList();

        /// <summary>
        /// Any folder that is not Sent, Outbox or Chats maps to the inbox rows. ViewOf below uses
        /// the same mapping.
        /// </summary>
        private IEnumerable RowsOf(MailFolder aFolder) => aFolder == MailFolder.Sent ? (IEnumerable)SentRows : aFolder == MailFolder.Outbox ? OutboxRows : aFolder == MailFolder.Chats ? ChatRows : InboxRows;
        private ICollectionView ViewOf(MailFolder aFolder) => aFolder == MailFolder.Sent ? SentView : aFolder == MailFolder.Outbox ? OutboxView : aFolder == MailFolder.Chats ? ChatView : InboxView;
        #endregion

        /// <summary>
        /// Re-runs all four filters, then recomputes the counts and the dependent flags for the
        /// active folder.
        /// </summary>
        private void RefreshViews() { InboxView.Refresh(); SentView.Refresh(); OutboxView.Refresh(); ChatView.Refresh(); UpdateCounts(); }

        // ------------------------------- Tellingen en toestand

        /// <summary>Het aantal geladen rijen van het actieve blok.</summary>
        public int TotalCount => ((ICollection)RowsOf(_folder)).Count;
        /// <summary>Het aantal rijen van het actieve blok dat de filters doorlaat.</summary>
        public int VisibleCount => ViewOf(_folder).Cast<object>().Count();

        /// <summary>
        /// Holds the visible count plus the range caption, joined by a middle dot.
        /// </summary>
        private string _countText = string.Empty;
        public string CountText { get => _countText; private set => Set(ref _countText, value); }

        /// <summary>
        /// Starts true so the empty state shows before the first load.
        /// </summary>
        private bool _isEmpty = true;
        public bool IsEmpty { get => _isEmpty; private set => Set(ref _isEmpty, value); }

        /// <summary>
        /// Leegmaken kan niet bij chats, niet bij een leeg blok en niet terwijl er gezocht of op kanaal of kolom gefilterd wordt.
        /// </summary>
        public bool CanEmpty => !IsChats && TotalCount > 0 && !QuickFilterActive && _channel == null && _columnFilters[_folder].Count == 0;

        /// <summary>
        /// Selection has no effect on chats, so deleting is never offered there.
        /// </summary>
        public bool CanDelete => !IsChats && _selected > 0;
        /// <summary>
        /// True when any loaded chat has an outcome; raised by hand from Apply.
        /// </summary>
        public bool ShowChatOutcome => ChatRows.Any(r => r.HasOutcome);

        private void UpdateCounts()
        {
            // Enumerates the active folder's filtered view, so it reflects the channel, text and
            // column filters.
            int lVisible = VisibleCount;
            // One row gets its own text. Any other number, including 0, goes through ResolvePlural
            // and is formatted with "N0", so 1234 shows with a group separator, such as "1,234" in
            // English culture.
            string lCount = lVisible == 1 ? T.Or("lblonemessage", "1 bericht") : ClubUtilities.ResolvePlural(T.Or("lblmessagescount", "{0} berichten"), lVisible).Replace("{0}", lVisible.ToString("N0"));
            CountText = $"{lCount} · {RangeText}";
            IsEmpty = lVisible == 0;
            // These flags depend on the counts or the filters but have no setters, so they are
            // raised here by hand.
            OnPropertyChanged(nameof(CanEmpty));
            OnPropertyChanged(nameof(CanDelete));
            OnPropertyChanged(nameof(HideSystemText));
            OnPropertyChanged(nameof(HiddenSystemText));
            OnPropertyChanged(nameof(HasHiddenSystem));
        }

        private int _selected;
        public int SelectedCount
        {
            get => _selected;
            // Set from outside, presumably the grid's selection. The button texts and enabled
            // states follow it.
            set { if (!Set(ref _selected, value)) return; OnPropertyChanged(nameof(CanDelete)); OnPropertyChanged(nameof(DeleteText)); OnPropertyChanged(nameof(ResendText)); OnPropertyChanged(nameof(CanResend)); }
        }
        public string DeleteText => T.Or("btndelete", "Verwijderen") + (_selected > 0 ? $" ({_selected})" : string.Empty);
        public string ResendText => T.Or("btnNeoResend", "Opnieuw versturen") + (_selected > 0 ? $" ({_selected})" : string.Empty);
        /// <summary>
        /// Resending only applies to outbox rows.
        /// </summary>
        public bool CanResend => IsOutbox && _selected > 0;

        public string EmptyTitle => IsOutbox ? T.Or("lblallsent", "Alles is verstuurd") : T.Or("lblnomessagesfound", "Geen berichten gevonden.");
        public string EmptyText => IsOutbox ? T.Or("msgallsent", "Geen berichten in de wachtrij of mislukt in deze periode.") : string.Empty;
        /// <summary>
        /// The icon shown in the empty state for each folder.
        /// </summary>
        public PackIconLucideKind EmptyGlyph => IsOutbox ? PackIconLucideKind.Check : IsChats ? PackIconLucideKind.MessagesSquare : PackIconLucideKind.MailOpen;
        /// <summary>De medewerker-kolom alleen als een bericht in de outbox een medewerker heeft.</summary>
        public bool ShowOutboxEmployee => OutboxRows.Any(r => r.EmployeeId != null);
        /// <summary>Hoeveel berichten in de outbox een fout hebben.</summary>
        public int OutboxFailed { get; private set; }

        /// <summary>De tellingen op de menu-knoppen voor de gekozen periode.</summary>
        public int InboxTotal { get; private set; }
        /// <summary>
        /// Set in Apply from the load counts, which do not depend on the client-side filters. These
        /// properties raise no change notification of their own.
        /// </summary>
        public int SentTotal { get; private set; }
        public int OutboxTotal { get; private set; }
        public int ChatsTotal { get; private set; }
        /// <summary>Nog te verwerken berichten in het postvak.</summary>
        public int Unread { get; private set; }

        /// <summary>
        /// Bound busy flag. _loading is the flag that actually guards against a second load.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading { get => _isLoading; private set => Set(ref _isLoading, value); }

        // ------------------------------- Opvragen

        public async Task RefreshAsync()
        {
            // A call made during a load returns at once without new data, even when the caller
            // awaits it.
            if (_loading || _user == null) return;
            _loading = true;
            IsLoading = true;
            try
            {
                // Re-applying the preset lets a preset range follow the clock, for example "today"
                // after midnight.
                if (Range != MailRange.Custom) ApplyPreset();
                // De schermtoestand naar lokale variabelen kopiëren voordat de
                // achtergronddraad start, zodat een wijziging tijdens het lezen
                // de query niet beïnvloedt.
                MailFolder lFolder = _folder;
                DateTime lFrom = _from;
                DateTime lTo = _to;
                int lOwner = _clubId;
                // Load runs on the thread pool. The await resumes on the captured context, so in
                // the normal WPF flow Apply updates the bound collections on the UI thread.
                LoadResult lResult = await Task.Run(() => Load(lFolder, lFrom, lTo, lOwner));
                Apply(lFolder, lResult);
            }
            catch (Exception ex) { try { _user.InsertLoggingError(ex, nameof(RefreshAsync)); } catch { } }
            finally { _loading = false; IsLoading = false; }
        }

        /// <summary>
        /// De tabellen ophalen — op de achtergronddraad.
        /// </summary>
        private LoadResult Load(MailFolder aFolder, DateTime aFrom, DateTime aTo, int aOwner)
        {
            // All four counts are always filled in, but only the active folder's sent or chat rows
            // are fetched in full.
            LoadResult lResult = new();
            // The inbox is always loaded in full because the unread count and the new-message
            // popup need its rows.
            lResult.Inbox = _user.InboxFactory.GetTableByDate(aFrom, aTo, aOwner);
            lResult.InboxCount = lResult.Inbox.Rows.Count;
            // Sent rows are fetched only for the sent folder. Other folders get just a count, so
            // SentRows stays empty there.
            if (aFolder == MailFolder.Sent)
            {
                lResult.Sent = _user.SentItemsFactory.GetOverviewTableByDate(aFrom, aTo, aOwner);
                lResult.SentCount = lResult.Sent.Rows.Count;
            }
            else lResult.SentCount = _user.SentItemsFactory.CountByDate(aFrom, aTo, aOwner);
            // The outbox is always loaded in full. OutboxFailed and the employee column come from
            // these rows.
            lResult.Outbox = _user.OutboxFactory.GetByDate(aFrom, aTo, aOwner);
            lResult.OutboxCount = lResult.Outbox.Rows.Count;
            LeadBotUsageStore lChats = new(_user);
            // Same pattern as the sent items: full chat overviews only for the chats folder,
            // otherwise only the count.
            if (aFolder == MailFolder.Chats)
            {
                lResult.Chats = lChats.GetChatOverviews(aOwner, aFrom, aTo, false);
                lResult.ChatsCount = lResult.Chats.Count;
            }
            else lResult.ChatsCount = lChats.CountChats(aOwner, aFrom, aTo, false);
            return lResult;
        }

        private void Apply(MailFolder aFolder, LoadResult r)
        {
            // Handlers are unhooked before clearing so the old rows stop writing their processed
            // state back through OnProcessedChanged.
            foreach (InboxRowVm lRow in InboxRows) lRow.ProcessedChanged -= OnProcessedChanged;
            InboxRows.Clear();
            foreach (STINBOXRow lMessage in r.Inbox)
            {
                // The club name is empty unless multiclub is on.
                InboxRowVm lRow = new(lMessage) { ClubName = ClubName(lMessage.owner_id) };
                // Hooked so that toggling Processed on a row saves it and updates the unread
                // badge.
                lRow.ProcessedChanged += OnProcessedChanged;
                InboxRows.Add(lRow);
            }
            SentRows.Clear();
            if (r.Sent != null)
                foreach (STSENTITEMSOVERVIEWRow lMessage in r.Sent)
                    SentRows.Add(new SentRowVm(lMessage, EmployeeIsMale));
            // Checks every loaded sent row. When the sent folder is not active the list is empty,
            // so this becomes false.
            ShowReadOn = SentRows.Any(s => s.ReadOn != null);
            OutboxRows.Clear();
            if (r.Outbox != null)
                foreach (STOUTBOXRow lMessage in r.Outbox)
                    OutboxRows.Add(new OutboxRowVm(lMessage));
            // Only agent threads carry an outcome. Other chats get code 0, which maps to empty
            // text.
            ChatRows.Clear();
            if (r.Chats != null)
                foreach (LeadBotChatOverview lChat in r.Chats)
                    ChatRows.Add(new ChatRowVm
                    {
                        ConversationId = lChat.ConversationId,
                        Created = lChat.Created,
                        Preview = lChat.Preview,
                        Questions = lChat.Questions,
                        Outcome = OutcomeText(lChat.IsAgentThread ? lChat.Outcome : 0),
                    });
            // Raised by hand because the property is computed from ChatRows.
            OnPropertyChanged(nameof(ShowChatOutcome));
            // Counts outbox rows with an error. The property raises no notification of its own,
            // and BadgesChanged follows at the end of this method.
            OutboxFailed = OutboxRows.Count(o => o.HasError);
            OnPropertyChanged(nameof(ShowOutboxEmployee));
            // Totals come from the load counts, not from the filtered views, so the menu badges
            // ignore the search and column filters.
            InboxTotal = r.InboxCount;
            SentTotal = r.SentCount;
            OutboxTotal = r.OutboxCount;
            ChatsTotal = r.ChatsCount;
            // Must run after InboxRows has been rebuilt, because it reads the new rows.
            ComputeUnreadAndPopup();
            // De getoonde rijen zijn herladen en de tellingen veranderd — filters opnieuw op alles.
            RefreshViews();
            // Raised last so that handlers see the final totals and Unread.
            BadgesChanged?.Invoke();
        }

        /// <summary>
        /// Telt de onverwerkte berichten en meldt het nieuwste bericht van vandaag (zonder verkoop) via
        /// <see cref="NewMessage"/>, als het nog niet getoond is en de medewerker de mailbox mag zien.
        /// </summary>
        private void ComputeUnreadAndPopup()
        {
            // Uses the user's clock, the same one that ApplyPreset uses.
            DateTime lToday = _user.Now.Date;
            int lUnread = 0;
            int lNewCount = 0;
            int lNewestId = 0;
            string lNewestMessage = string.Empty;
            string lNewestFrom = string.Empty;
            foreach (InboxRowVm lRow in InboxRows)
            {
                // Unread counts every loaded unprocessed row, whatever its date in the range.
                if (!lRow.Processed) lUnread++;
                // Only rows received today feed the new-message count and the newest message.
                if (lRow.ReceivedOn.Date != lToday) continue;
                lNewCount++;
                // The newest message is the highest Id among today's rows without a SaleId. Rows
                // with a SaleId still add to the count: today's Ids 5 (with sale), 7 and 6 give
                // newest Id 7 and a count of 3.
                if (lRow.Id <= lNewestId || lRow.SaleId != null) continue;
                lNewestId = lRow.Id;
                lNewestMessage = lRow.Message;
                // Falls back to the address when the name is empty.
                lNewestFrom = lRow.Name.Length > 0 ? lRow.Name : lRow.Address;
            }
            Unread = lUnread;
            try
            {
                // When the current application is not App, or has no settings, no popup is raised.
                ClientSettings lClient = (System.Windows.Application.Current as App)?.ClientSettings;
                bool lCanSee = _user.CurrentEmployee?.AllowMailBox == true;
                // Requires a newest Id above the last one shown, so each message triggers the
                // popup at most once across refreshes.
                if (lClient != null && lCanSee && lNewestId > 0 && lNewestId > lClient.LastSMSIdShown && lClient.ShowPopupSMS)
                {
                    // The Id is stored before the event is raised, so a refresh started from a
                    // handler does not raise the same popup again.
                    lClient.LastSMSIdShown = lNewestId;
                    NewMessage?.Invoke(lNewestFrom, lNewCount, lNewestMessage);
                }
            }
            catch { }
        }

        /// <summary>
        /// Codes 1 to 7 get a label. Code 0 and unknown codes give empty text.
        /// </summary>
        private static string OutcomeText(int aOutcome) => aOutcome switch
        {
            1 => T.Or("lblAgentOutcomeAppointment", "Afspraak"),
            2 => T.Or("lblAgentOutcomeDeclined", "Geen interesse"),
            3 => T.Or("lblAgentOutcomeNoReply", "Geen antwoord"),
            4 => T.Or("lblAgentOutcomeOptedOut", "Uitgeschreven"),
            5 => T.Or("lblAgentOutcomeReactivated", "Terug lid"),
            6 => T.Or("lblAgentOutcomeHandedOver", "Overgedragen"),
            7 => T.Or("lblFailed", "Mislukt"),
            _ => string.Empty,
        };

        /// <summary>
        /// Club names only matter with multiclub. Otherwise the column is hidden and no lookup is
        /// done.
        /// </summary>
        private string ClubName(int aOwnerId)
        {
            if (!_multiClub) return string.Empty;
            // An unknown club or a failed lookup gives an empty name.
            try { return _user.Clubs.FindByClubId(aOwnerId)?.Description ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>Het geslacht van de medewerker, of <c>null</c> als die niet gevonden wordt.</summary>
        private bool? EmployeeIsMale(int aEmployeeId)
        {
            // Passed to SentRowVm as a lookup function, not called here.
            Employee lEmployee = null;
            try { lEmployee = _user.Employees.FindById(aEmployeeId); } catch { return null; }
            // Male is stored as an int and compared with the GenderType.Male value.
            return lEmployee == null ? (bool?)null : lEmployee.Male == (int)GenderType.Male;
        }

        /// <summary>
        /// Writes the row's new Processed value to the database. On failure the error is logged,
        /// and the row keeps its local value.
        /// </summary>
        private void OnProcessedChanged(InboxRowVm aRow)
        {
            try { new InboxItem(_user, aRow.Row).SetProcessed(aRow.Processed); }
            catch (Exception ex) { try { _user.InsertLoggingError(ex, nameof(OnProcessedChanged)); } catch { } }
            // Recounted from the rows instead of adjusted by one, so it stays correct whichever
            // way the flag was toggled.
            Unread = InboxRows.Count(r => !r.Processed);
            BadgesChanged?.Invoke();
        }

        // ------------------------------- Bewerkingen

        /// <summary>De opgegeven rijen als verwerkt markeren.</summary>
        public void MarkRead(IEnumerable<InboxRowVm> aRows)
        {
            // ToList takes a snapshot of the input before any row is changed.
            foreach (InboxRowVm lRow in aRows.ToList()) lRow.Processed = true;
        }

        /// <summary>
        /// De gemarkeerde rijen weg. Geeft de foutmelding van de database terug, of <c>null</c>.
        /// </summary>
        public async Task<string> DeleteAsync(IList aRows)
        {
            // Unknown row types and non-positive Ids are dropped. Chat rows map to 0, so they are
            // never deleted.
            List<int> lIds = aRows.Cast<object>().Select(IdOf).Where(i => i > 0).ToList();
            // Copied before the await so that switching folders during the delete does not change
            // the target table.
            MailFolder lFolder = _folder;
            string lError = await Task.Run(() =>
            {
                // Stops at the first SqlException with number 50000 and returns its message. Rows
                // deleted before it stay deleted, and other exceptions propagate to the caller.
                foreach (int lId in lIds)
                {
                    try
                    {
                        switch (lFolder)
                        {
                            // The chats folder has no case, so nothing is deleted there.
                            case MailFolder.Inbox: _user.InboxFactory.DeleteItem(lId); break;
                            case MailFolder.Sent: _user.SentItemsFactory.DeleteItem(lId); break;
                            case MailFolder.Outbox: _user.OutboxFactory.DeleteItem(lId); break;
                        }
                    }
                    catch (SqlException ex) when (ex.Number == 50000) { return ex.Message; }
                }
                return null;
            });
            // Reloads whether or not an error message was returned.
            await RefreshAsync();
            return lError;
        }

        /// <summary>
        /// Het hele blok weg in de huidige periode (de outbox helemaal).
        /// </summary>
        public async Task<string> EmptyAllAsync()
        {
            // Copied before the background work so that changes made during the call do not affect
            // the target.
            MailFolder lFolder = _folder;
            DateTime lFrom = _from;
            DateTime lTo = _to;
            string lError = await Task.Run(() =>
            {
                try
                {
                    switch (lFolder)
                    {
                        // Inbox and sent items are removed for the current dates and club.
                        case MailFolder.Inbox: _user.InboxFactory.RemoveAll(lFrom, lTo, _clubId); break;
                        case MailFolder.Sent: _user.SentItemsFactory.RemoveAll(lFrom, lTo, _clubId); break;
                        // The outbox is cleared for the club without a date range.
                        case MailFolder.Outbox: _user.OutboxFactory.RemoveAll(_clubId); break;
                    }
                    return null;
                }
                catch (SqlException ex) when (ex.Number == 50000) { return ex.Message; }
            });
            // Reloads whether or not an error message was returned.
            await RefreshAsync();
            return lError;
        }

        /// <summary>
        /// De gemarkeerde berichten weer in de wachtrij zetten — op de opnieuw-versturen-knop van de gemarkeerde rijen, in het postvak UIT.
        /// </summary>
        public async Task<string> ResetAsync(IEnumerable<OutboxRowVm> aRows)
        {
            // The Ids are taken up front, before the background work starts.
            List<int> lIds = aRows.Select(r => r.Id).ToList();
            string lError = await Task.Run(() =>
            {
                foreach (int lId in lIds)
                {
                    // Each row goes through SetFailed with an empty text and false. The first
                    // SqlException with number 50000 stops the loop, and earlier rows keep their
                    // new state.
                    try { _user.OutboxFactory.SetFailed(lId, string.Empty, false); }
                    catch (SqlException ex) when (ex.Number == 50000) { return ex.Message; }
                }
                return null;
            });
            // Reloads whether or not an error message was returned.
            await RefreshAsync();
            return lError;
        }

        /// <summary>
        /// Opnieuw ophalen: eerst de outbox verversen, daarna de lijsten.
        /// </summary>
        public async Task ReloadAsync()
        {
            // The outbox refresh is attempted first, and its failure is ignored so the lists still
            // reload.
            try { _user.RefreshMyTorveNo("OUTBOX"); } catch { }
            await RefreshAsync();
        }

        /// <summary>
        /// Antwoorden op de gemarkeerde berichten — via de wachtrij. Geeft terug hoeveel berichten
        /// door de verzendlimiet niet in de wachtrij kwamen.
        /// </summary>
        public async Task<int> ReplyAsync(IEnumerable<InboxRowVm> aRows, string aText, bool aSaveCopy, bool aUseHomeClub)
        {
            // Rows without an address are skipped, and a missing MemberId is sent as 0.
            List<(string Address, int MemberId)> lTargets = aRows.Where(r => r.Address.Length > 0).Select(r => (r.Address, r.MemberId ?? 0)).ToList();
            int lLimited = await Task.Run(() =>
            {
                // Only the DailyLimitReached result is counted. Other results pass silently.
                int lCount = 0;
                foreach (var lTarget in lTargets)
                    if (_user.OutboxFactory.QueueMessage(aText, lTarget.Address, _clubId, string.Empty, aSaveCopy, lTarget.MemberId, 0, null, null, false, null, aUseHomeClub, true) == OutboxFactory.QueueResult.DailyLimitReached) lCount++;
                return lCount;
            });
            // Refreshes the outbox before reloading so the new queued messages can show up.
            try { _user.RefreshMyTorveNo("OUTBOX"); } catch { }
            await RefreshAsync();
            return lLimited;
        }

        /// <summary>De tekst nogmaals in de wachtrij voor elk adres in de puntkomma-gescheiden lijst.</summary>
        public async Task ResendSmsAsync(string aTo, string aText)
        {
            // Splits on semicolons, trims, and drops empty parts: " a ; ;b" gives "a" and "b". A
            // null list queues nothing.
            List<string> lAddresses = (aTo ?? string.Empty).Split(';').Select(a => a.Trim()).Where(a => a.Length > 0).ToList();
            // The QueueMessage results are not checked here, so a daily-limit refusal is not
            // reported to the caller.
            await Task.Run(() =>
            {
                foreach (string lAddress in lAddresses)
                    _user.OutboxFactory.QueueMessage(aText, lAddress, _clubId, string.Empty, true, 0, 0, null, null, false, null, false, true);
            });
            // Reloads once after all addresses have been queued.
            await RefreshAsync();
        }

        /// <summary>
        /// Chat rows and any other type give 0, which DeleteAsync filters out.
        /// </summary>
        private static int IdOf(object aRow) => aRow switch
        {
            InboxRowVm r => r.Id,
            SentRowVm r => r.Id,
            OutboxRowVm r => r.Id,
            _ => 0,
        };

        /// <summary>Het resultaat van een achtergrond-load — publicaties allemaal op de UI-thread.</summary>
        private sealed class LoadResult
        {
            /// <summary>
            /// Filled on the background thread and read only in Apply.
            /// </summary>
            public STINBOXDataTable Inbox;
            /// <summary>
            /// Stays null unless the sent folder was active, and Apply then leaves SentRows empty.
            /// </summary>
            public STSENTITEMSOVERVIEWDataTable Sent;
            public STOUTBOXDataTable Outbox;
            /// <summary>
            /// Stays null unless the chats folder was active.
            /// </summary>
            public List<LeadBotChatOverview> Chats;
            /// <summary>
            /// The counts are always set, whether or not the rows were fetched.
            /// </summary>
            public int InboxCount;
            public int SentCount;
            public int OutboxCount;
            public int ChatsCount;
        }
    }
}
