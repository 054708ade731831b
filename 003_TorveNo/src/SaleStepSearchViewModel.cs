/*
 * Runs a filterable search over sale steps. The constructor turns the result types into checkable
 * filter items, sorted by description, and then resets the filters. PrepareQuery reads the date
 * period, the checked result ids, the club and the user into locals. It returns a function that
 * runs one step query per result id and gives every row a running key. The base class sorts the
 * rows by creation date and identifies them by that key. SaleIds collects the distinct positive
 * sale ids from the loaded rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>Eén rij: een verkoopstap met zijn resultaat, planning en afronding.</summary>
    public class SaleStepSearchRow
    {
        /// <summary>
        /// Not a database id: it is a running number given by the query function, unique only
        /// within one load; KeyOf returns it.
        /// </summary>
        public int Key { get; set; }
        public int SaleId { get; set; }
        public DateTime? CreatedOn { get; set; }
        public string Step { get; set; }
        public string Result { get; set; }
        public string PlannedFor { get; set; }
        public DateTime? PlannedDate { get; set; }
        public string FinishedBy { get; set; }
        public DateTime? FinishedDate { get; set; }
    }

    /// <summary>Zoekscherm van de stappen: periode, club en resultaat.</summary>
    public class SaleStepSearchViewModel : SearchViewModelBase<SaleStepSearchRow>
    {
        /// <summary>
        /// Starts on SearchPeriod.Today, and ClearFilters puts it back there through Reset.
        /// </summary>
        public PeriodSelection Created { get; } = new PeriodSelection(SearchPeriod.Today);
        public System.Collections.ObjectModel.ObservableCollection<MultiSelectItem> ResultItems { get; } = new System.Collections.ObjectModel.ObservableCollection<MultiSelectItem>();

        public SaleStepSearchViewModel(ConnectedUser aUser) : base(aUser)
        {
            try
            {
                // Any failure while loading or reading the types is swallowed by the catch below,
                // leaving ResultItems empty but the screen usable.
                var lTypes = (DataTable)aUser.SaleResultTypes.GetData(true);
                foreach (DataRow r in lTypes.Rows)
                {
                    int lId = Convert.ToInt32(r["result_type"]);
                    // Because ids of zero or below are never offered, the 0 that PrepareQuery adds
                    // when nothing is checked cannot clash with a real item.
                    if (lId <= 0) continue; // alleen positieve types als filteroptie
                    ResultItems.Add(new MultiSelectItem { Id = lId, Text = Convert.ToString(r["description"]) });
                }

                // op omschrijving sorteren
                var lSorted = ResultItems.OrderBy(i => i.Text, StringComparer.CurrentCultureIgnoreCase).ToList();
                // The sorted copy is written back into the same collection instead of replacing
                // it, since the property has only a getter.
                ResultItems.Clear();
                foreach (var item in lSorted) ResultItems.Add(item);
            }
            catch { /* zonder types blijft de lijst leeg */ }
            // Runs after the items exist, so Untick starts every loaded item unchecked.
            ClearFilters();
        }

        public override string Title { get { return T.Or("lblProcessSteps", "Processtappen"); } }
        public override string ExportName { get { return T.Or("lblProcessSteps", "Processtappen"); } }
        protected override bool ExcelAllowed { get { return true; } }

        public override void ClearFilters()
        {
            Created.Reset();
            Untick(ResultItems);
        }

        protected override Func<IEnumerable<SaleStepSearchRow>> PrepareQuery()
        {
            // Fallback bounds used when the period has no range, so the query always receives two
            // dates.
            var lFrom = new DateTime(2000, 1, 1);
            var lTo = new DateTime(2099, 12, 31);
            if (Created.HasRange) { var (a, b) = Created.Range(); lFrom = a; lTo = b; }

            // Niets aangevinkt: één query met result_type 0.
            var lResults = ResultItems.Where(i => i.IsChecked).Select(i => (int)i.Id).ToList();
            // Example: nothing checked gives [0] and one query; checking ids 3 and 7 gives two
            // queries whose rows are concatenated.
            if (lResults.Count == 0) lResults.Add(0);

            // Copied into locals so the returned function uses the filter values as they were when
            // PrepareQuery ran.
            int lClub = ClubId;
            var lUser = User;

            return () =>
            {
                var lList = new List<SaleStepSearchRow>();
                // Pre-increment makes the first key 1, and the counter runs on across results:
                // four rows for result 3 and two for result 7 get keys 1 to 6.
                int lKey = 0;
                foreach (int lResult in lResults)    // de query neemt één resultaat tegelijk
                    foreach (DataRow r in lUser.SaleSaleFactory.GetDataStepsByQuery(lFrom, lTo, lClub, lResult).Rows)
                        lList.Add(ToRow(r, ++lKey));
                return lList;
            };
        }

        protected override object KeyOf(SaleStepSearchRow r) { return r.Key; }
        /// <summary>
        /// Nullable dates sort with nulls first under the default comparer.
        /// </summary>
        protected override IEnumerable<SaleStepSearchRow> Sort(IEnumerable<SaleStepSearchRow> aRows)
        { return aRows.OrderBy(r => r.CreatedOn); }

        /// <summary>
        /// A null sale id becomes 0, which SaleIds filters out with its check for ids above zero.
        /// </summary>
        private static SaleStepSearchRow ToRow(DataRow r, int aKey) => new SaleStepSearchRow
        {
            Key = aKey,
            SaleId = SearchRowValues.I(r, "sale_id") ?? 0,
            CreatedOn = SearchRowValues.D(r, "created_on"),
            Step = SearchRowValues.S(r, "step"),
            Result = SearchRowValues.S(r, "result"),
            PlannedFor = SearchRowValues.S(r, "planned_for_emp"),
            PlannedDate = SearchRowValues.D(r, "planned_date"),
            FinishedBy = SearchRowValues.S(r, "finished_by_emp"),
            FinishedDate = SearchRowValues.D(r, "finished_date")
        };

        // De unieke verkopen in de gevonden rijen
        public System.Collections.Generic.List<int> SaleIds() =>
            Rows.Select(r => r.SaleId).Where(i => i > 0).Distinct().ToList();
    }
}
