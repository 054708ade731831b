/*
 * Builds a day report for one pos point and owner, either live or for a closed balance. Get fills
 * the header, picks a balance, sets the time window and fetches the day's payment rows. It then
 * aggregates those rows into item, VAT, ticket, refund and pay-method totals and finally adds
 * balance figures, expected cash and a report number. SetPeriod must run before Aggregate, because
 * Aggregate drops rows outside the window. ApplyBalance must run after it, because expected cash
 * builds on the cash balance that BuildPays computes. CashInDrawer reuses the same steps for the
 * cash taken in after a closed balance.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    // Bedrag is inclusief BTW; VatAmount is het BTW-deel daarvan.
    public class DayStateItem
    {
        public string Name { get; set; } = string.Empty;
        public int Qty { get; set; }
        public decimal Amount { get; set; }
        public decimal VatRate { get; set; }
        /// <summary>
        /// Takes the VAT share out of an inclusive amount: Amount 121 at VatRate 21 gives
        /// 121*21/121 = 21.00, rounded to cents with halves away from zero.
        /// </summary>
        public decimal VatAmount
        {
            get
            {
                return Math.Round(Amount * VatRate /
                    (100 + VatRate), 2, MidpointRounding.AwayFromZero);
            }
        }
    }

    // Ontvangen middel: bedrag, aantal transacties en of het de lade opent.
    public class DayStatePay
    {
        public int PayId { get; set; }
        public string Name { get; set; } = string.Empty;
        public decimal Amount { get; set; }
        public int Count { get; set; }
        /// <summary>
        /// BuildPays always sets this explicitly.
        /// </summary>
        public bool UsedInBar { get; set; } = true;
        public bool OpensDrawer { get; set; }
    }

    public class DayStateVat
    {
        public decimal Rate { get; set; }
        public decimal Incl { get; set; }
        public decimal Vat { get; set; }
        public decimal Excl
        {
            // Incl 121 with Vat 21 gives Excl 100.
            get { return Incl - Vat; }
        }
    }

    // Eén dagstaat, ofwel live (dag nog niet afgesloten) ofwel definitief
    // (balans afgesloten). Geen IBusinessObject: dit is een
    // snapshot, geen entiteit die bewaard wordt.
    public class DayStateModel
    {
        public int PosPointId { get; set; }
        public int OwnerId { get; set; }
        public DateTime Day { get; set; }
        public DateTime When { get; set; }
        public bool IsFinal { get; set; }
        public bool TotalsInHeader { get; set; }
        public int BalanceId { get; set; }
        public DateTime PeriodFrom { get; set; }
        public DateTime PeriodTo { get; set; }
        public string PosPointName { get; set; } = string.Empty;
        public string Currency { get; set; } = string.Empty;
        public string EmployeeName { get; set; } = string.Empty;
        public string[] HeaderLines { get; set; } = new string[0];
        public string ReportNo { get; set; } = string.Empty;
        public string ClosedBy { get; set; } = string.Empty;

        public int TotalQty { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalVat { get; set; }
        public int TicketCount { get; set; }
        public int FirstBill { get; set; }
        public int LastBill { get; set; }
        public decimal AverageTicket
        {
            get
            {
                // 250.00 over 4 tickets gives 62.50; with no tickets it is 0 instead of a division
                // by zero.
                return TicketCount > 0
                    ? Math.Round(TotalAmount / TicketCount, 2, MidpointRounding.AwayFromZero)
                    : 0;
            }
        }
        public int RefundCount { get; set; }
        public decimal RefundAmount { get; set; }

        // Laden-balans: null wanneer er geen balans gewerkt wordt.
        public decimal? StartBalance { get; set; }
        public decimal? EndBalance { get; set; }
        public decimal MoneyInOut { get; set; }
        public decimal CashSales { get; set; }
        public decimal CashBalance { get; set; }
        public decimal ExpectedCash { get; set; }
        public decimal? CountedCash { get; set; }
        public decimal CashDifference
        {
            // A missing count is taken as 0: counted 295 against 300 expected gives -5, and with
            // no count it is -300.
            get { return (CountedCash ?? 0) - ExpectedCash; }
        }
        public decimal TotalReceived
        {
            get
            {
                decimal vS = 0;
                // Sums every pay line, including zero lines; MoneyInOut is not part of it.
                foreach (var vP in Pays) { vS += vP.Amount; }
                return vS;
            }
        }

        /// <summary>
        /// Lines appear in the order their item is first met in the rows.
        /// </summary>
        public List<DayStateItem> Items { get; } = new List<DayStateItem>();
        /// <summary>
        /// Ordered from the highest rate down.
        /// </summary>
        public List<DayStateVat> Vat { get; } = new List<DayStateVat>();
        /// <summary>
        /// Methods with turnover come first, by id, then zero lines for unused bar methods, also by
        /// id.
        /// </summary>
        public List<DayStatePay> Pays { get; } = new List<DayStatePay>();
    }

    public class DayStateFactory : BusinessObject
    {
        #region Constructors

        public DayStateFactory(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        #endregion Constructors

        #region Methods

        public DayStateModel GetToday(int aPosPointId, int aOwnerId)
        {
            return Get(aPosPointId, aOwnerId, Now.Date, null);
        }

        // Wat er in de lade hoort te zitten. Is de dag al afgesloten, dan telt
        // alleen de kas die na de afsluiting binnenkwam.
        public decimal CashInDrawer(int aPosPointId, int aOwnerId)
        {
            var vToday = GetToday(aPosPointId, aOwnerId);
            // While the balance is still open, the full expected drawer amount already is the
            // answer.
            if (!vToday.IsFinal)
            { return vToday.ExpectedCash; }

            var vAfter = new DayStateModel
            {
                PosPointId = aPosPointId,
                OwnerId = aOwnerId,
                Day = vToday.Day,
                PeriodFrom = vToday.PeriodTo.AddMilliseconds(1),
                PeriodTo = Now
            };
            // Only rows of the same calendar day are fetched, so cash after the closing on a later
            // day is not counted here.
            var vRows = GetRows(aPosPointId, aOwnerId, vAfter.Day);
            Aggregate(vAfter, vRows);
            // ApplyBalance is not run for this model, so the result is money in/out plus
            // drawer-opening sales, without a start balance.
            return vAfter.CashBalance;
        }

        // aBalance mag null zijn: dan afleiden uit de actuele balans of de
        // nieuwste balans van die dag. Een lege dag is geen uitzondering.
        public DayStateModel Get(int aPosPointId, int aOwnerId, DateTime aDay,
            Balance aBalance)
        {
            var vModel = new DayStateModel
            {
                PosPointId = aPosPointId,
                OwnerId = aOwnerId,
                Day = aDay.Date,
                When = Now,
                Currency = Currency,
                PosPointName = ConnectedUser.PosPoints?.
                    FindById(aPosPointId)?.Description ?? string.Empty,
                EmployeeName = ConnectedUser.CurrentEmployee?.FullName ?? string.Empty,
                TotalsInHeader = GetParameterValue("daystate_header_totals", aOwnerId) == "1"
            };

            // A null result means the report covers the whole calendar day.
            var vBalance = ResolveBalance(aPosPointId, aOwnerId, vModel.Day, aBalance);
            SetPeriod(vModel, vBalance);

            var vRows = GetRows(aPosPointId, aOwnerId, vModel.Day);
            Aggregate(vModel, vRows);

            ApplyBalance(vModel, vBalance);
            return vModel;
        }

        private Balance ResolveBalance(int aPosPointId, int aOwnerId, DateTime aDay,
            Balance aBalance)
        {
            // A balance passed in by the caller always wins over a lookup.
            if (aBalance != null)
            { return aBalance; }
            if (ConnectedUser.Balance == null)
            { return null; }

            try
            {
                // Eerst de actuele, nog openstaande balans.
                var vActive = ConnectedUser.Balance.GetBalance(aPosPointId, aOwnerId, false).Item1;
                if (vActive != null)
                { return vActive; }

                // Anders de meest recente balans, maar alleen als die op aDay begon.
                var vLatest = ConnectedUser.Balance.GetBalance(aPosPointId, aOwnerId, true).Item1;
                // A closed balance from an earlier day is not used, so that day's report falls
                // back to the whole calendar day.
                return vLatest != null && vLatest.StartDate.Date == aDay.Date ? vLatest : null;
            }
            catch (Exception aEx)
            {
                // Lookup errors are logged and treated as having no balance.
                InsertLoggingError(aEx, "ResolveBalance", string.Empty);
                return null;
            }
        }

        // Zonder balans: de hele kalenderdag. Met balans: vanaf het einde van de
        // vorige balans van die dag tot de afsluiting (of nu, als die nog open is).
        private void SetPeriod(DayStateModel aModel, Balance aBalance)
        {
            aModel.PeriodFrom = aModel.Day;
            // Midnight up to the last millisecond of the day, 23:59:59.999.
            aModel.PeriodTo = aModel.Day.AddDays(1).AddMilliseconds(-1);
            if (aBalance == null)
            { return; }

            // An open balance runs up to now.
            aModel.PeriodTo = aBalance.EndDate ?? Now;
            try
            {
                var vIntervals = ConnectedUser.Balance.GetForDay(
                    aModel.PosPointId, aModel.OwnerId, aModel.Day);
                Balance vPrevious = null;
                // Remembers the interval just before aBalance in the returned order; if
                // aBalance.Id is not in the list, the last interval is used.
                foreach (var vInterval in vIntervals)
                {
                    if (vInterval.Id == aBalance.Id)
                    { break; }
                    vPrevious = vInterval;
                }
                if (vPrevious != null)
                { aModel.PeriodFrom = vPrevious.EndDate ?? vPrevious.StartDate; }
            }
            catch (Exception aEx)
            { InsertLoggingError(aEx, "SetPeriod", string.Empty); }
        }

        // Alle verkoop-, credit- en kasmutatieregels van de dag.
        private DataTable GetRows(int aPosPointId, int aOwnerId, DateTime aDay)
        {
            try
            {
                // Rows are fetched for the whole day; Aggregate narrows them down to the balance
                // window.
                var vList = new List<FilterKeyValueOperator>
                {
                    new FilterKeyValueOperator("OWNERID", aOwnerId, FilterOperatorType.Equals),
                    new FilterKeyValueOperator("CREATEDONFROM", aDay, FilterOperatorType.Equals),
                    new FilterKeyValueOperator("POSPOINTID", aPosPointId, FilterOperatorType.Equals)
                };
                return ConnectedUser.PaymentFactory.GetDataByQuery(
                    SearchPosMode.SalesAndCreditAndCashInOut, vList, false);
            }
            catch (Exception aEx)
            {
                InsertLoggingError(aEx, "GetRows", string.Empty);
                // Rethrown, so Get and CashInDrawer fail rather than report an empty day.
                throw;
            }
        }

        private void Aggregate(DayStateModel aModel, DataTable aRows)
        {
            var vItems = new Dictionary<string, DayStateItem>();
            var vVat = new Dictionary<decimal, DayStateVat>();
            var vBills = new HashSet<int>();
            var vBillsPerPay = new Dictionary<int, HashSet<int>>();
            var vRowsPerPay = new Dictionary<int, int>();
            var vSums = new Dictionary<int, decimal>();
            decimal vMoneyInOut = 0;

            foreach (DataRow vRow in aRows.Rows)
            {
                var vCreated = Date(aRows, vRow, "created_on");
                // Rows without created_on are kept, whatever the window.
                if (vCreated != DateTime.MinValue &&
                    (vCreated < aModel.PeriodFrom || vCreated > aModel.PeriodTo))
                { continue; }

                var vAmount = Dec(aRows, vRow, "amount");

                // Kasopname / stortingsregels: kasmutatie, niet omzet.
                if (Int(aRows, vRow, "credit_sequence_no") == -2)
                { vMoneyInOut += vAmount; continue; }

                var vPayId = Int(aRows, vRow, "pay_id");
                // Rows without a positive pay id are left out of every remaining total.
                if (vPayId <= 0)
                { continue; }
                if (vSums.TryGetValue(vPayId, out var vPaySum))
                { vSums[vPayId] = vPaySum + vAmount; }
                else
                { vSums[vPayId] = vAmount; }

                var vBill = Int(aRows, vRow, "bill_id");
                // A pay's count is its distinct bills; rows without a bill are counted one by one,
                // but BuildPays uses that row count only when the pay has no bill rows at all.
                if (vBill > 0)
                {
                    vBills.Add(vBill);
                    if (!vBillsPerPay.TryGetValue(vPayId, out var vForPay))
                        vBillsPerPay[vPayId] = vForPay = new HashSet<int>();
                    vForPay.Add(vBill);
                }
                else if (vRowsPerPay.TryGetValue(vPayId, out var vCount))
                { vRowsPerPay[vPayId] = vCount + 1; }
                else
                { vRowsPerPay[vPayId] = 1; }

                var vName = Str(aRows, vRow, "item_name");
                if (string.IsNullOrEmpty(vName)) { vName = "-"; }
                // Rows with the same item id and name merge into one line; an empty name becomes
                // "-".
                var vKey = Int(aRows, vRow, "item_id") + "|" + vName;
                DayStateItem vItem;
                if (!vItems.TryGetValue(vKey, out vItem))
                {
                    vItem = new DayStateItem
                    {
                        Name = Truncate(vName, 50),
                        VatRate = Dec(aRows, vRow, "vat")
                    };
                    vItems[vKey] = vItem;
                    aModel.Items.Add(vItem);
                }
                vItem.Qty += Int(aRows, vRow, "quantity");
                vItem.Amount += vAmount;

                // VAT buckets use each row's own rate, so one item can feed more than one bucket.
                var vRate = Dec(aRows, vRow, "vat");
                DayStateVat vBucket;
                if (!vVat.TryGetValue(vRate, out vBucket))
                    vVat[vRate] = vBucket = new DayStateVat { Rate = vRate };
                vBucket.Incl += vAmount;

                // Each negative row counts as one refund, not each bill.
                if (vAmount < 0)
                {
                    aModel.RefundCount += 1;
                    aModel.RefundAmount += vAmount;
                }
            }

            foreach (var vItem in aModel.Items)
            {
                aModel.TotalQty += vItem.Qty;
                aModel.TotalAmount += vItem.Amount;
                // TotalVat adds the rounded VAT per item, so it can differ by cents from the sum
                // of the bucket VAT figures.
                aModel.TotalVat += vItem.VatAmount;
            }
            foreach (var vBucket in vVat.Values.OrderByDescending(x => x.Rate))
            {
                // Bucket VAT is rounded once, on the bucket total, with the same formula as
                // DayStateItem.VatAmount.
                vBucket.Vat = Math.Round(vBucket.Incl * vBucket.Rate /
                    (100 + vBucket.Rate), 2, MidpointRounding.AwayFromZero);
                aModel.Vat.Add(vBucket);
            }

            // Tickets are distinct bill ids with at least one row in the window; FirstBill and
            // LastBill stay 0 when there are none.
            aModel.TicketCount = vBills.Count;
            if (vBills.Count > 0)
            {
                aModel.FirstBill = vBills.Min();
                aModel.LastBill = vBills.Max();
            }

            aModel.MoneyInOut = vMoneyInOut;
            BuildPays(aModel, vSums, vBillsPerPay, vRowsPerPay, vMoneyInOut);
        }

        // Een regel per ontvangen middel, gesorteerd op id. Middelen zonder omzet
        // die in de bar gebruikt worden en clubtoegang hebben, staan op nul.
        private void BuildPays(DayStateModel aModel, Dictionary<int, decimal> aSums,
            Dictionary<int, HashSet<int>> aBills, Dictionary<int, int> aRowCounts,
            decimal aMoneyInOut)
        {
            // Cash starts from money in/out, then grows by the sums of drawer-opening pay methods.
            var vCash = aMoneyInOut;
            var vMethods = new Dictionary<int, PayMethod>();
            if (ConnectedUser.PayMethods != null)
            {
                foreach (var vPm in ConnectedUser.PayMethods)
                {
                    // Null entries are skipped, and for a duplicate id the first method wins.
                    if (vPm == null || vMethods.ContainsKey(vPm.Id)) { continue; }
                    vMethods[vPm.Id] = vPm;
                }
            }

            var vShown = new HashSet<int>();
            foreach (var vKeyValue in aSums.OrderBy(x => x.Key))
            {
                vMethods.TryGetValue(vKeyValue.Key, out var vMethod);
                var vPay = new DayStatePay
                {
                    PayId = vKeyValue.Key,
                    Name = vMethod?.Description ?? "#" + vKeyValue.Key,
                    Amount = vKeyValue.Value,
                    Count = aBills.TryGetValue(vKeyValue.Key, out var vBills) ? vBills.Count
                        : (aRowCounts.TryGetValue(vKeyValue.Key, out var vRowsOfPay) ? vRowsOfPay : 0),
                    UsedInBar = vMethod != null && vMethod.UsedInBar && vMethod.HasClubAccess(aModel.OwnerId),
                    OpensDrawer = vMethod != null && vMethod.OpenDrawer
                };
                aModel.Pays.Add(vPay);
                vShown.Add(vKeyValue.Key);

                if (vMethod != null && vMethod.OpenDrawer)
                {
                    vCash += vKeyValue.Value;
                    aModel.CashSales += vKeyValue.Value;
                }
            }

            foreach (var vKeyValue in vMethods.OrderBy(x => x.Key))
            {
                var vMethod = vKeyValue.Value;
                if (vShown.Contains(vMethod.Id)) { continue; }
                // Zero lines are added only for bar methods the owner has club access to.
                if (!vMethod.UsedInBar || !vMethod.HasClubAccess(aModel.OwnerId)) { continue; }
                aModel.Pays.Add(new DayStatePay
                {
                    PayId = vMethod.Id,
                    Name = vMethod.Description,
                    Amount = 0,
                    Count = 0,
                    UsedInBar = true,
                    OpensDrawer = vMethod.OpenDrawer
                });
            }

            aModel.CashBalance = vCash;
        }

        private void ApplyBalance(DayStateModel aModel, Balance aBalance)
        {
            if (aBalance != null)
            {
                aModel.BalanceId = aBalance.Id;
                aModel.StartBalance = aBalance.StartAmount;
                aModel.EndBalance = aBalance.EndAmount;
                if (aBalance.EndDate.HasValue)
                {
                    // Only a balance with an end date makes the report final; an open balance
                    // keeps it live.
                    aModel.IsFinal = true;
                    // The counted cash is the balance's end amount.
                    aModel.CountedCash = aBalance.EndAmount;
                    aModel.ClosedBy = aBalance.EndCreatedBy ?? string.Empty;
                }
            }
            // Verwachte lade: beginsaldo + kasverkoop + kasmutaties (incl.
            // kasstortingen). Het verschil met de getelde kas is het kasverschil.
            aModel.ExpectedCash = (aModel.StartBalance ?? 0) + aModel.CashBalance;
            // A final report with a balance becomes "Z-" plus the balance id; otherwise it is "X-"
            // plus the creation time as yyyyMMdd-HHmm.
            aModel.ReportNo = aModel.IsFinal && aModel.BalanceId > 0
                ? "Z-" + aModel.BalanceId
                : "X-" + aModel.When.ToString("yyyyMMdd-HHmm");
        }

        #endregion Methods

        #region Helpers

        private static decimal Dec(DataTable aTable, DataRow aRow, string aColumn)
        {
            // A missing column or DBNull gives 0, so rows from queries without this column still
            // aggregate.
            if (!aTable.Columns.Contains(aColumn) || aRow.IsNull(aColumn))
            { return 0; }
            return Convert.ToDecimal(aRow[aColumn]);
        }

        private static int Int(DataTable aTable, DataRow aRow, string aColumn, int aDefault = 0)
        {
            // A missing column or DBNull gives aDefault, 0 unless the caller passes another value.
            if (!aTable.Columns.Contains(aColumn) || aRow.IsNull(aColumn))
            { return aDefault; }
            return Convert.ToInt32(aRow[aColumn]);
        }

        private static string Str(DataTable aTable, DataRow aRow, string aColumn)
        {
            if (!aTable.Columns.Contains(aColumn) || aRow.IsNull(aColumn))
            { return string.Empty; }
            return Convert.ToString(aRow[aColumn]);
        }

        private static DateTime Date(DataTable aTable, DataRow aRow, string aColumn)
        {
            // DateTime.MinValue is the "no date" marker that Aggregate uses to keep undated rows.
            if (!aTable.Columns.Contains(aColumn) || aRow.IsNull(aColumn))
            { return DateTime.MinValue; }
            return Convert.ToDateTime(aRow[aColumn]);
        }

        #endregion Helpers
    }
}
