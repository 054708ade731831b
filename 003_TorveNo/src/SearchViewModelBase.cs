/*
 * Shared logic for search screens over one row type. Derived classes supply the query, a key per
 * row and the filters; this base runs the query in the background and replaces, merges or extracts
 * Rows. It also keeps the count text and the unsaved-edit state current, and runs cancellable bulk
 * actions through BulkRun. The static Add helpers turn filter fields into FilterKeyValueOperator
 * entries for PrepareQuery. Errors and notes reach the user only through the Warn and Info
 * callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    //Gedeelde basis voor de zoekschermen: het filterblok, het zoeken, de telling en de
    //acties over meer rijen. Het ViewModel houdt alleen wat er echt eigen aan is (welke
    //query, welke sleutel per rij).
    public abstract class SearchViewModelBase<TRow> : ObservableObject, ISearchViewModel
    {
        protected readonly ConnectedUser User;

        public System.Func<string, bool> Ask;       //ja/nee (true = ja)
        /// <summary>
        /// Set by the view to show messages; when left null, warnings and notes are not shown.
        /// </summary>
        public System.Action<string> Warn, Info;

        private bool _isBusy, _searched;

        public abstract string Title { get; }
        public abstract string ExportName { get; }
        protected abstract Func<IEnumerable<TRow>> PrepareQuery();
        protected abstract object KeyOf(TRow aRow);
        public abstract void ClearFilters();

        public ObservableCollection<TRow> Rows { get; } = new ObservableCollection<TRow>();
        public BulkRun Bulk { get; } = new BulkRun();

        private string _countText = string.Empty;

        protected SearchViewModelBase(ConnectedUser aUser)
        {
            User = aUser;
            // Added rows that track edits are subscribed, so HasRowEdits follows their Changed
            // flag; removed rows are unsubscribed.
            Rows.CollectionChanged += (s, e) =>
            {
                //Wat van het aantal rijen afhangt volgt HasRows/IsEmpty.
                OnPropertyChanged(nameof(HasRows)); OnPropertyChanged(nameof(IsEmpty)); OnPropertyChanged(nameof(CanExcel));
                if (e.NewItems != null)
                    foreach (var r in e.NewItems.OfType<IEditedRow>()) r.PropertyChanged += Row_PropertyChanged;
                if (e.OldItems != null)
                    foreach (var r in e.OldItems.OfType<IEditedRow>()) r.PropertyChanged -= Row_PropertyChanged;
                RaiseRowEdits();
            };
        }

        //Is er een rij gewijzigd die nog niet is opgeslagen?
        public bool HasRowEdits => Rows.OfType<IEditedRow>().Any(r => r.Changed);

        private void Row_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of Changed affects the unsaved-edits state.
            if (e.PropertyName == nameof(IEditedRow.Changed)) RaiseRowEdits();
        }

        protected void RaiseRowEdits()
        {
            OnPropertyChanged(nameof(HasRowEdits));
            // CanSave is raised by name as well, so a save binding re-checks together with
            // HasRowEdits.
            OnPropertyChanged("CanSave");
        }

        protected Employee Emp => User?.CurrentEmployee;
        /// <summary>
        /// Is 0 when there is no user or no current club.
        /// </summary>
        protected int ClubId => User?.CurrentClub?.Id ?? 0;
        /// <summary>
        /// Any failure or null value reads as an empty string, so callers need no null check.
        /// </summary>
        protected string Param(string aName) { try { return User.GetParameterValue(aName, ClubId) ?? string.Empty; } catch { return string.Empty; } }
        /// <summary>
        /// If the user's rounding fails, the amount falls back to N2 formatting with two decimals.
        /// </summary>
        protected string Money(decimal a) { try { return User.RoundMoneyNoRuleCurrency(a); } catch { return a.ToString("N2"); } }

        public void RaiseTitle() => OnPropertyChanged(nameof(Title));

        //De titel volgt het aan- en uitvinken van deze keuzes.
        protected void TitleFollows(IEnumerable<MultiSelectItem> aItems)
        {
            foreach (MultiSelectItem item in aItems)
                item.PropertyChanged += (s, e) => { if (e.PropertyName == "IsChecked") RaiseTitle(); };
        }

        public virtual string FilterCaption => T.Or("Filtercriteria", "Filtercriteria");
        public virtual bool CanSearch => true;
        public virtual bool CanClearFilters => true;

        protected virtual bool ExcelAllowed => Emp?.AllowExportPos ?? false;
        public bool CanExcel => HasRows && ExcelAllowed;

        /// <summary>
        /// The empty operator, "=", ".." and anything unknown all map to Equals, so ".." must be
        /// handled before calling this.
        /// </summary>
        public static FilterOperatorType Op(string aOp)
        {
            switch (aOp)
            {
                case ">": return FilterOperatorType.GreaterThan;
                case ">=": return FilterOperatorType.GreaterThanEqual;
                case "<=": return FilterOperatorType.LessThanEqual;
                case "<": return FilterOperatorType.LessThan;
                case "<>": return FilterOperatorType.NotEquals;
                default: return FilterOperatorType.Equals;
            }
        }

        //Een getal (of bedrag) met zijn operator; ".." geeft een interval van aText tot aText2.
        protected static void AddNumber(List<FilterKeyValueOperator> f, string aKey, string aOp, string aText, string aText2 = null, bool aAsDecimal = false)
        {
            // An empty operator means the field is not filtered; unparsable text also adds
            // nothing.
            if (string.IsNullOrEmpty(aOp)) return;
            if (aAsDecimal)
            {
                if (!TryAmount(aText, out decimal from)) return;
                // An interval becomes two inclusive entries in the order typed, e.g. 10 .. 50
                // gives >= 10 and <= 50.
                if (aOp == "..")
                {
                    if (!TryAmount(aText2, out decimal to)) return;
                    f.Add(new FilterKeyValueOperator(aKey, from, FilterOperatorType.GreaterThanEqual));
                    f.Add(new FilterKeyValueOperator(aKey, to, FilterOperatorType.LessThanEqual));
                    return;
                }
                f.Add(new FilterKeyValueOperator(aKey, from, Op(aOp)));
                return;
            }
            // Whole numbers are trimmed and passed on as strings, e.g. " 42 " with ">" gives "42"
            // GreaterThan.
            if (!long.TryParse((aText ?? "").Trim(), out long number)) return;
            if (aOp == "..")
            {
                if (!long.TryParse((aText2 ?? "").Trim(), out long number2)) return;
                f.Add(new FilterKeyValueOperator(aKey, number.ToString(), FilterOperatorType.GreaterThanEqual));
                f.Add(new FilterKeyValueOperator(aKey, number2.ToString(), FilterOperatorType.LessThanEqual));
                return;
            }
            f.Add(new FilterKeyValueOperator(aKey, number.ToString(), Op(aOp)));
        }

        //Een lidnummer; zonder operator geldt "=", en "= 0" telt alleen mee als aAllowZero.
        protected static void AddMemberId(List<FilterKeyValueOperator> f, string aOp, string aText, string aText2, bool aAllowZero = false, string aKey = "MEMBERID")
        {
            // A negative or unparsable first number adds nothing.
            if (!int.TryParse((aText ?? "").Trim(), out int id) || id < 0) return;
            string op = string.IsNullOrEmpty(aOp) ? "=" : aOp;
            if (op == "..")
            {
                if (!int.TryParse((aText2 ?? "").Trim(), out int id2)) return;
                // The bounds are put in order, so 50 .. 10 filters from 10 to 50.
                f.Add(new FilterKeyValueOperator(aKey, Math.Min(id, id2), FilterOperatorType.GreaterThanEqual));
                f.Add(new FilterKeyValueOperator(aKey, Math.Max(id, id2), FilterOperatorType.LessThanEqual));
                return;
            }
            // With an empty operator and text "0" nothing is added, but ">" with "0" still adds a
            // filter.
            if (op == "=" && id == 0 && !aAllowZero) return;
            f.Add(new FilterKeyValueOperator(aKey, id, Op(op)));
        }

        protected static void AddDecimal(List<FilterKeyValueOperator> f, string aKey, string aOp, string aText, string aText2 = null)
            => AddNumber(f, aKey, aOp, aText, aText2, true);

        protected static bool TryAmount(string aText, out decimal aValue) => DecimalInput.TryParse(aText, out aValue);

        //Een tijdstip: "<" voor ervoor, anders vanaf; ".." voegt het einde toe.
        protected static void AddTime(List<FilterKeyValueOperator> f, string aMode, string aFrom, string aTo)
        {
            // Nothing is added without a mode or a readable start time.
            if (string.IsNullOrEmpty(aMode) || !TimeFilterField.TryTime(aFrom, out DateTime from)) return;
            if (aMode == "<")
                f.Add(new FilterKeyValueOperator("TIMEBEFORE", from, FilterOperatorType.LessThan));
            else
                f.Add(new FilterKeyValueOperator("TIMEFROM", from, FilterOperatorType.GreaterThanEqual));
            if (aMode == ".." && TimeFilterField.TryTime(aTo, out DateTime to))
                f.Add(new FilterKeyValueOperator("TIMETO", to, FilterOperatorType.LessThan));
        }

        protected static void AddPeriod(List<FilterKeyValueOperator> f, string aKey, PeriodSelection aPeriod)
        {
            // A period without a range adds nothing; otherwise the key gets FROM and TO suffixes,
            // both inclusive.
            if (aPeriod == null || !aPeriod.HasRange) return;
            var (from, to) = aPeriod.Range();
            f.Add(new FilterKeyValueOperator(aKey + "FROM", from, FilterOperatorType.GreaterThanEqual));
            f.Add(new FilterKeyValueOperator(aKey + "TO", to, FilterOperatorType.LessThanEqual));
        }

        //De aangevinkte keuzes als "(1,2,3)", of null als er niets is aangevinkt.
        protected static string InList(IEnumerable<MultiSelectItem> aItems)
        {
            // Each checked id is turned into text with Convert.ToString; unchecked items are
            // skipped and the order is kept.
            List<string> ids = aItems.Where(i => i.IsChecked).Select(i => Convert.ToString(i.Id)).ToList();
            if (ids.Count != 0) return "(" + string.Join(",", ids) + ")";
            return null;
        }

        protected static void Untick(params IEnumerable<MultiSelectItem>[] aLists)
        {
            foreach (IEnumerable<MultiSelectItem> list in aLists)
                foreach (MultiSelectItem item in list) item.IsChecked = false;
        }

        public bool HasRows => Rows.Count > 0;
        public bool IsEmpty => Rows.Count == 0;

        public bool IsBusy
        {
            get => _isBusy;
            private set => Set(ref _isBusy, value, nameof(IsBusy));
        }

        public bool HasSearched
        {
            get => _searched;
            private set => Set(ref _searched, value, nameof(HasSearched));
        }

        /// <summary>
        /// Used only when merging in Add mode; the default keeps the current rows first and the new
        /// ones after.
        /// </summary>
        protected virtual IEnumerable<TRow> Sort(IEnumerable<TRow> aRows) => aRows;

        //Zoekt in de achtergrond. Extract haalt de gevonden rijen uit de lijst, Add voegt de
        //nieuwe toe aan wat er al staat, anders vervangt het resultaat de lijst.
        public async Task SearchAsync(SearchMode aMode)
        {
            // A search already running, a screen that can't search or a failed connection test
            // ends the call without a message.
            if (IsBusy || !CanSearch) return;
            if (!ConnectionGuard.Test()) return;
            Func<IEnumerable<TRow>> query;
            // PrepareQuery runs on the calling thread, so it can read the filter fields. Its
            // errors go to Warn, and a null query means there is nothing to search.
            try { query = PrepareQuery(); }
            catch (Exception ex) { Warn?.Invoke(ex.Message); return; }
            if (query == null) return;
            IsBusy = true;
            try
            {
                try
                {
                    // Only the query delegate runs on a worker thread, and a null result counts as
                    // an empty list. Rows is changed back on the calling thread after the await.
                    List<TRow> found = await Task.Run(() =>
                    {
                        IEnumerable<TRow> q = query();
                        return q == null ? null : q.ToList();
                    }) ?? new List<TRow>();
                    if (aMode == SearchMode.Extract)
                    {
                        // Rows are matched by KeyOf, so keys of the same record must be equal by
                        // Equals across searches.
                        var keys = new HashSet<object>(found.Select(KeyOf));
                        foreach (TRow r in Rows.Where(r => keys.Contains(KeyOf(r))).ToList()) Rows.Remove(r);
                    }
                    else
                    {
                        IEnumerable<TRow> result = found;
                        if (aMode == SearchMode.Add)
                        {
                            // Add keeps all current rows and appends found rows whose key is not
                            // yet present, e.g. current keys 1,2 and found 2,3 give 1,2,3 before
                            // Sort.
                            var have = new HashSet<object>(Rows.Select(KeyOf));
                            result = Sort(Rows.Concat(found.Where(r => !have.Contains(KeyOf(r)))).ToList());
                        }
                        List<TRow> list = result.ToList();
                        // Rows is cleared and refilled one row at a time, so every row passes
                        // through the CollectionChanged handler.
                        Rows.Clear();
                        foreach (TRow r in list) Rows.Add(r);
                    }
                    // HasSearched is set only on success; it decides whether an empty list reads
                    // as no results.
                    HasSearched = true;
                    AfterSearch();
                }
                catch (Exception ex) { Warn?.Invoke(ex.Message); }
            }
            finally
            {
                IsBusy = false;
                // The count is rebuilt as if nothing is selected, also after a failed search.
                UpdateCount(new List<TRow>());
            }
        }

        protected virtual void AfterSearch() { }

        /// <summary>
        /// A synchronous step is wrapped in a completed task, so both overloads share one loop.
        /// </summary>
        public Task<bool> RunBulkAsync<T>(string aTitle, IList<T> aItems, Func<T, bool> aEach)
            => RunBulkAsync<T>(aTitle, aItems, x => Task.FromResult(aEach(x)));

        //Loopt over de items tot alles af is, een item false geeft of er gestopt wordt.
        public async Task<bool> RunBulkAsync<T>(string aTitle, IList<T> aItems, Func<T, Task<bool>> aEach)
        {
            // Returns false only when another bulk run is active. A run stopped early or ended by
            // a false item still returns true.
            if (!Bulk.Start(aTitle, aItems.Count)) return false;
            string note;
            try
            {
                foreach (T item in aItems)
                {
                    // Stop is checked before each item, so the item in progress always finishes
                    // and is counted.
                    if (Bulk.Stopping) break;
                    bool ok = await aEach(item);
                    Bulk.Step();
                    if (!ok) break;
                    // Yielding at background priority lets the UI draw the progress and handle a
                    // Stop click between items.
                    await Dispatcher.Yield(DispatcherPriority.Background);
                }
            }
            finally
            {
                // End runs even when an item throws, so the run is always closed; the exception
                // still reaches the caller.
                note = Bulk.End();
            }
            // The note goes to Info, or to Warn when Info is unset.
            if (note != null) (Info ?? Warn)?.Invoke(note);
            return true;
        }

        public string CountText
        {
            get => _countText;
            protected set => Set(ref _countText, value, nameof(CountText));
        }

        void ISearchViewModel.UpdateCount(IList aSelected) => UpdateCount(aSelected.OfType<TRow>().ToList());

        public void UpdateCount(IList<TRow> aSelected)
        {
            if (!HasRows)
            {
                // With no rows the text is the no-results message after a search and is empty
                // before the first one.
                CountText = _searched ? T.Get("msgnoresultsfound") : string.Empty;
                OnCountChanged(aSelected);
                return;
            }
            // With more than one row selected the count shows selected/total, e.g. 3 of 40 gives
            // "3/40"; otherwise it shows the total. The plural form always follows the total row
            // count.
            string count = ClubUtilities.ResolvePlural(aSelected.Count > 1
                ? T.Get(CountKey, aSelected.Count.ToString() + "/" + Rows.Count.ToString(), "", "")
                : T.Get(CountKey, Rows.Count, "", ""), Rows.Count);
            string totals = Totals(aSelected);
            // Totals from a derived class are appended as they are, so they bring their own
            // separator.
            CountText = string.IsNullOrEmpty(totals) ? count : count + totals;
            OnCountChanged(aSelected);
        }

        protected virtual string CountKey => "msgRecordsFound";

        protected virtual string Totals(IList<TRow> aSelected) => string.Empty;

        protected string AmountTotals(IList<TRow> aSelected, Func<TRow, decimal> aAmount)
        {
            string text = string.Empty;
            // The selected total appears only when more than one row is selected; the total of all
            // rows is always added.
            if (aSelected.Count > 1)
                text = text + "  •  " + T.Get("lblTotalSelected") + " " + Money(aSelected.Sum(aAmount));
            return text + "  •  " + T.Get("lblTotal") + " " + Money(Rows.Sum(aAmount));
        }

        protected virtual void OnCountChanged(IList<TRow> aSelected) { }

        //De operatoren voor een getalveld in een zoekraster: leeg (geen filter) plus de
        //vergelijkingen.
        public static System.Collections.Generic.List<string> Operators { get; }
            = new System.Collections.Generic.List<string> { string.Empty, "=", ">", ">=", "<=", "<", "<>" };

        //Zelfde lijst met ".." voor velden die een interval kunnen hebben.
        public static System.Collections.Generic.List<string> BetweenOperators { get; }
            = new System.Collections.Generic.List<string> { string.Empty, "=", ">", ">=", "<=", "<", "<>", ".." };
    }
}
