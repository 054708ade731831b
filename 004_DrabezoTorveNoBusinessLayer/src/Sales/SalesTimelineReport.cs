/*
 * Turns sales-report rows into a pivot of counts over time buckets and can render that pivot as a
 * landscape PDF table. ResolvePeriod maps the request's operator to a half-open date range, a
 * bucket mode (day, week or month) and a label. BuildPivot fetches raw counts for that range
 * through SalesReports, creates one column per bucket and one row per (result_type, result_id,
 * ischild) triple, and sums each row's counts into its bucket cells and a total. It then converts
 * or adds percentage rows that divide one row's values by another's, so those steps must run after
 * all base counts are in. RenderPdf only reads the finished SalesTimelineData, and GeneratePdf
 * chains the two.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// Business object whose connected user supplies the culture for column headers and is passed
    /// on to SalesReports when data is fetched.
    /// </summary>
    public class SalesTimelineReport : BusinessObject
    {
        /// <summary>
        /// Stores the user. BuildPivot reads its CultureId, so the user must not be null before
        /// BuildPivot or GeneratePdf is called.
        /// </summary>
        public SalesTimelineReport(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        // ---------------------------------------------------------
        // Periode-resolving
        // ---------------------------------------------------------
        public static (DateTime lFrom, DateTime lTo, string Mode, string Label) ResolvePeriod(SalesTimelineRequest aReq)
        {
            // Uses today's local date at midnight as the reference. Every returned range is
            // half-open: From is inclusive and To is exclusive. aReq must not be null, because
            // Operator is read directly.
            var lNow = DateTime.Today;
            // An operator not listed below, including null, falls into the default branch and is
            // treated as BETWEEN.
            string op = aReq.Operator;
            switch (op)
            {
                case "MONTHLY":
                {
                    // The month is always taken in the current year, and a value outside 1 to 12
                    // makes the DateTime constructor throw. The range runs from the 1st to the 1st
                    // of the next month with daily buckets, and the label uses the current thread
                    // culture.
                    int lMonth = aReq.Month ?? lNow.Month;
                    DateTime lF = new DateTime(lNow.Year, lMonth, 1);
                    DateTime lT = lF.AddMonths(1);
                    return (lF, lT, "DAY", lF.ToString("MMMM yyyy"));
                }
                case "WEEKLY":
                {
                    int lWeeks = aReq.Weeks ?? 4;
                    // Days since Monday: Sunday gives (0 - 1 + 7) % 7 = 6, Monday gives 0 and
                    // Wednesday gives 2.
                    int lDow = ((int)lNow.DayOfWeek - 1 + 7) % 7;
                    DateTime lThisMonday = lNow.AddDays(-lDow);
                    // With the default of 4 weeks and today a Wednesday, From is the Monday three
                    // weeks before this week's Monday and To is next Monday, so four full weeks
                    // including the current one are covered. Weeks of 0 makes From equal To, which
                    // leaves no columns.
                    DateTime lF = lThisMonday.AddDays(-7 * (lWeeks - 1));
                    DateTime lT = lThisMonday.AddDays(7);
                    return (lF, lT, "WEEK", string.Format("{0} weken", lWeeks));
                }
                case "MONTHLY-N":
                {
                    int lMonths = aReq.MonthsN ?? 4;
                    // The current month counts as one of the N: with 4, From is the 1st of the
                    // month three months back and To is the 1st of next month.
                    DateTime lF = new DateTime(lNow.Year, lNow.Month, 1).AddMonths(-(lMonths - 1));
                    DateTime lT = new DateTime(lNow.Year, lNow.Month, 1).AddMonths(1);
                    return (lF, lT, "MONTH", string.Format("{0} maanden", lMonths));
                }
                case "=":
                {
                    // Covers a single day; without From it falls back to today, and any time part
                    // is dropped.
                    DateTime lDay = (aReq.From ?? lNow).Date;
                    return (lDay, lDay.AddDays(1), "DAY", lDay.ToString("dd-MM-yyyy"));
                }
                case "BETWEEN":
                default:
                {
                    DateTime lF = (aReq.From ?? lNow).Date;
                    // To is inclusive in the request, so one day is added to make it exclusive. A
                    // missing To gives a one-day range starting at From, and a To before From is
                    // also reset to that one day.
                    DateTime lT = (aReq.To ?? lF).Date.AddDays(1);
                    if (lT <= lF) lT = lF.AddDays(1);
                    // The label shows the inclusive last day: From on the 1st and To on the 3rd
                    // give lT on the 4th and (lT - lF).Days = 3, so the label ends at the 1st plus
                    // 2 days.
                    return (lF, lT, "DAY", string.Format("{0:dd-MM-yyyy} - {1:dd-MM-yyyy}", lF, lF.AddDays((lT - lF).Days - 1)));
                }
            }
        }

        // ---------------------------------------------------------
        // Hoofd-bouwlijst
        // ---------------------------------------------------------
        public SalesTimelineData BuildPivot(SalesTimelineRequest aReq)
        {
            // A null request is replaced by a fresh one, so ResolvePeriod and the filter reads
            // below never dereference null.
            if (aReq == null) aReq = new SalesTimelineRequest();
            var (lFrom, lTo, lMode, lPeriodLabel) = ResolvePeriod(aReq);

            SalesReports lRep = new SalesReports(this.ConnectedUser);
            // Null filter lists are passed as empty lists; how an empty list filters is decided
            // inside GetSalesReport. The range passed is the half-open one from ResolvePeriod.
            DataTable lData = lRep.GetSalesReport(
                aReq.ResultTypes ?? new List<int>(),
                aReq.OwnerIds ?? new List<int>(),
                aReq.EmployeeIds ?? new List<int>(),
                lFrom, lTo,
                aProspectSource: aReq.ProspectSource,
                aSaleSource: aReq.SaleSource,
                aFunnelStage: aReq.FunnelStage);

            SalesTimelineData lResult = new SalesTimelineData
            {
                Mode = lMode,
                PeriodLabel = lPeriodLabel,
                From = lFrom,
                To = lTo
            };

            // Bouw kolommen (buckets) op basis van CultureInfo
            CultureInfo lCulture = string.IsNullOrEmpty(this.ConnectedUser.CultureId)
                ? CultureInfo.CurrentCulture
                : CultureInfo.GetCultureInfo(this.ConnectedUser.CultureId);
            // Only used for week numbers; day and month names are formatted with lCulture
            // directly.
            System.Globalization.Calendar lCalendar = lCulture.Calendar;

            // Bucket-sleutel-functie
            DateTime DayBucket(DateTime d)
            {
                // Maps a date to the first date of its bucket: the 1st of the month, the Monday of
                // its week (the same offset formula as WEEKLY), or the date itself. Column keys
                // and cell keys are both derived from this, so both must keep using it.
                switch (lMode)
                {
                    case "MONTH":  return new DateTime(d.Year, d.Month, 1);
                    case "WEEK":   return d.Date.AddDays(-(((int)d.DayOfWeek - 1 + 7) % 7));
                    default:       return d.Date;
                }
            }

            // Kolommen aanmaken
            DateTime lThisBucket = DayBucket(DateTime.Today);
            // Walks every day of the half-open range and keeps only the first occurrence of each
            // bucket, so columns come out in ascending order without duplicates. WEEK ranges start
            // on a Monday and MONTH ranges on the 1st, so no bucket starts before From.
            List<DateTime> lAllBuckets = new List<DateTime>();
            HashSet<DateTime> lBucketSet = new HashSet<DateTime>();
            for (DateTime d = lFrom.Date; d < lTo.Date; d = d.AddDays(1))
            {
                DateTime b = DayBucket(d);
                if (lBucketSet.Add(b)) lAllBuckets.Add(b);
            }

            foreach (var lB in lAllBuckets)
            {
                string lKey;
                string lTop;   // groot
                string lSub;   // klein onderaan
                bool lIsCur;
                bool lIsBold;
                if (lMode == "MONTH")
                {
                    // Month keys hold only year and month. The same "m_yyyyMM" format is rebuilt
                    // for cells further down, so changing one format without the other leaves
                    // cells unmatched.
                    lKey = "m_" + lB.ToString("yyyyMM");
                    lTop = lB.ToString("MMM", lCulture).TrimEnd('.');
                    lSub = lB.ToString("yy");
                    lIsCur = lB == lThisBucket;
                    lIsBold = lB == lThisBucket;
                }
                else if (lMode == "WEEK")
                {
                    // Week numbers use Monday-start weeks where week 1 has at least four days in
                    // the new year, computed with the user culture's calendar. The key holds the
                    // Monday's date rather than the week number, so weeks that cross a year end
                    // still get distinct keys.
                    int lWeek = lCalendar.GetWeekOfYear(lB, CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);
                    lKey = "w_" + lB.ToString("yyyyMMdd");
                    lTop = Translate("lblWeekShort") + lWeek.ToString();
                    lSub = lB.ToString("yy");
                    lIsCur = lB == lThisBucket;
                    lIsBold = lB == lThisBucket;
                }
                else
                {
                    // Day columns show the day number above a short weekday name. Mondays get a
                    // bold header, and only today's column is marked as current.
                    lKey = "d_" + lB.ToString("yyyyMMdd");
                    lTop = lB.Day.ToString();
                    lSub = lB.ToString("ddd", lCulture).TrimEnd('.');
                    lIsCur = lB.Date == DateTime.Today;
                    lIsBold = lB.DayOfWeek == DayOfWeek.Monday;
                }
                lResult.Columns.Add(new SalesTimelineColumn
                {
                    Key = lKey,
                    HeaderTop = lTop,
                    HeaderSub = lSub,
                    IsCurrent = lIsCur,
                    IsBoldHeader = lIsBold
                });
            }

            // ---------------------------------------------------------
            // Rijen opbouwen MET filter:
            // - result_type -1 (uren) alleen tonen als ShowPlannedHours aan staat
            // - beschrijving met lbl-prefix laten vertalen
            // ---------------------------------------------------------
            Dictionary<(int rt, int rid, int ic), SalesTimelineRow> lRows = new Dictionary<(int, int, int), SalesTimelineRow>();
            // The first source row of each key fixes the description, unit and parent id; later
            // rows with the same key only add counts. Rows are listed in the order their key first
            // appears. result_type, result_id, ischild, description, unit, day and cnt are read
            // without a column check, while description_std, parent_result_id and is_appt_source
            // are optional.
            foreach (DataRow r in lData.Rows)
            {
                int lRt = Convert.ToInt32(r["result_type"]);
                // Filter: result_type = -1 (uren) alleen wanneer ShowPlannedHours true is
                if (lRt == -1 && !aReq.ShowPlannedHours) continue;

                // A null result_id becomes 0, so rows of the same type and child level that have
                // no id share one timeline row.
                int lRid = r["result_id"] == DBNull.Value ? 0 : Convert.ToInt32(r["result_id"]);
                int lIc = Convert.ToInt32(r["ischild"]);
                string lDesc = r["description"] == DBNull.Value ? "" : Convert.ToString(r["description"]);

                // Soft-translate: kolommen description in SalesReports kunnen 'lbl...' teruggeven;
                // zonder vertaling wordt description_std gebruikt als die bestaat.
                if (!string.IsNullOrEmpty(lDesc) && lDesc.StartsWith("lbl"))
                {
                    // An empty translation counts as missing. The description then falls back to
                    // description_std when that column exists and is non-empty; otherwise it keeps
                    // the raw lbl key.
                    string lTr = Translate(lDesc);
                    if (!string.IsNullOrEmpty(lTr)) lDesc = lTr;
                    else if (lData.Columns.Contains("description_std") &&
                             r["description_std"] != DBNull.Value &&
                             !string.IsNullOrEmpty(Convert.ToString(r["description_std"])))
                    {
                        lDesc = Convert.ToString(r["description_std"]);
                    }
                }
                // A missing unit defaults to count. FormatCell and the PDF styling treat only
                // "percent" and "hours" specially.
                string lUnit = r["unit"] == DBNull.Value ? "count" : Convert.ToString(r["unit"]);

                // Parent-id (voor toggle-hiërarchie)
                int? lParent = (lData.Columns.Contains("parent_result_id") &&
                                r["parent_result_id"] != DBNull.Value)
                    ? (int?)Convert.ToInt32(r["parent_result_id"]) : (int?)null;

                var lKey = (lRt, lRid, lIc);
                if (!lRows.TryGetValue(lKey, out SalesTimelineRow lRow))
                {
                    lRow = new SalesTimelineRow
                    {
                        ResultType = lRt,
                        ResultId = lRid,
                        IsChild = lIc,
                        Description = lDesc,
                        Unit = lUnit,
                        ParentResultId = lParent
                    };
                    lRows[lKey] = lRow;
                    lResult.Rows.Add(lRow);
                }

                // is_appt_source doorgeven
                if (lData.Columns.Contains("is_appt_source") &&
                    r["is_appt_source"] != DBNull.Value &&
                    Convert.ToInt32(r["is_appt_source"]) == 1)
                {
                    // Once any source row of a key has is_appt_source = 1, the flag stays true and
                    // is never reset. AppendShowUpRateRow uses this flag to pick its denominator
                    // rows.
                    lRow.IsApptSource = true;
                }

                // A source row with a null day still creates its timeline row, but it adds neither
                // a cell nor anything to the total.
                if (r["day"] != DBNull.Value)
                {
                    DateTime lDay = ((DateTime)r["day"]).Date;
                    decimal lCnt = r["cnt"] == DBNull.Value ? 0m : Convert.ToDecimal(r["cnt"]);
                    DateTime lBucket = DayBucket(lDay);
                    string lColKey;
                    switch (lMode)
                    {
                        case "MONTH":  lColKey = "m_" + lBucket.ToString("yyyyMM"); break;
                        case "WEEK":   lColKey = "w_" + lBucket.ToString("yyyyMMdd"); break;
                        // In DAY mode the bucket equals the date, so using lDay gives the same key
                        // as the column built above.
                        default:       lColKey = "d_" + lDay.ToString("yyyyMMdd"); break;
                    }
                    // Several source rows can fall into one bucket, such as seven daily rows in
                    // one week, so their values are summed. Total grows with every cnt, even when
                    // the key matches no column.
                    if (lRow.Cells.TryGetValue(lColKey, out decimal lExisting))
                        lRow.Cells[lColKey] = lExisting + lCnt;
                    else
                        lRow.Cells[lColKey] = lCnt;
                    lRow.Total += lCnt;
                }
            }

            // ---------------------------------------------------------
            // Afgeleide rijen: afspraakpercentage / show-up-rate / closing-rates.
            // Wordt uitgevoerd NA ophalen van alle base-data omdat ze er op rekenen.
            // ---------------------------------------------------------
            AppendAppointmentRateRow(lResult);
            // The show-up and close-rate steps read the -5/-51 row, which none of these steps
            // modifies. The appointment rate only touches the -10 and -3 rows.
            AppendShowUpRateRow(lResult);
            AppendFinalCloseRateRow(lResult);
            // The close rates use the result_type -8 rows as child denominators, so those rows are
            // removed only after this call. Tooltip keys are assigned after the success-ratio row
            // is added, so that row gets a key too.
            AppendDirectCloseRateRow(lResult);

            // Verberg children die zonder ouder-bloks zinloos zouden zijn: rt=-8 'Blijft actief/passief' niet apart tonen
            lResult.Rows.RemoveAll(r => r.ResultType == -8);

            // Succes-ratio : Inschrijvingen (13) / (Inschrijvingen + Definitief geen lid (14))
            AppendSuccessRatioRow(lResult);

            // 7.0.0.26: tooltip-keys behoort bij de parent-categorie; markeer na opbouw de parent-rows
            AssignParentTooltipKeys(lResult);

            // Rows are in data order, with synthetic rows inserted by rank and the success ratio
            // last. Percentage rows hold whole-number percentages in Cells and Total, and their
            // CellTooltips are keyed by column key plus "__total__".
            return lResult;
        }

        /// <summary>
        /// Inserts the row before the first row whose rank is higher than its own, and appends it
        /// when there is none. Ranks come from ReportOrderRanks, with 199 for unranked types.
        /// Because base rows keep data order, the position depends on the first higher rank found,
        /// not on a fully sorted list. Example: -11 (rank 120) lands before the first row ranked
        /// above 120, such as -9 (150) or any unranked row (199).
        /// </summary>
        private static void InsertRowInReportOrder(SalesTimelineData aData, SalesTimelineRow aRow)
        {
            int lIdx = aData.Rows.FindIndex(r => ReportOrderSort(r) > ReportOrderSort(aRow));
            if (lIdx < 0)
            {
                aData.Rows.Add(aRow);
            }
            else
            {
                aData.Rows.Insert(lIdx, aRow);
            }
        }

        // 7.0.0.26: parent-rows krijgen hun categorie-tooltip-key (in plaats van generieke cel-key)
        private static void AssignParentTooltipKeys(SalesTimelineData aData)
        {
            // Only parent rows (IsChild 0) whose result type appears in ParentTooltipKeys get a
            // key; all other rows keep whatever TooltipKey they already had.
            foreach (var lRow in aData.Rows)
            {
                if (lRow.IsChild == 0 && ParentTooltipKeys.TryGetValue(lRow.ResultType, out string lKey))
                {
                    lRow.TooltipKey = lKey;
                }
            }
        }

        /// <summary>
        /// Converts the -10/-10 row from appointment counts into a percentage of reached prospects
        /// (-3/-3). When the data has no -10 row, an empty one is created, so every bucket that has
        /// reached prospects shows 0. When -3 is missing the method returns early, and -10 keeps
        /// its raw counts and unit.
        /// </summary>
        private void AppendAppointmentRateRow(SalesTimelineData aData)
        {
            // Bereikte prospects = result_type -3 (BASE)
            // Afspraakpercentage = rt=-10:
            //   teller = eigen waarde van rt=-10
            //   noemer = Bereikte prospects (rt=-3)
            SalesTimelineRow lBase = aData.Rows.FirstOrDefault(r => r.ResultType == -3 && r.ResultId == -3);
            SalesTimelineRow lNum  = aData.Rows.FirstOrDefault(r => r.ResultType == -10 && r.ResultId == -10);
            if (lBase == null) return;

            // Row aanmaken indien afwezig
            if (lNum == null)
            {
                lNum = new SalesTimelineRow
                {
                    ResultType = -10, ResultId = -10, IsChild = 0,
                    Description = "lblAppointmentRate"
                };
                InsertRowInReportOrder(aData, lNum);
            }

            // Switching the unit to percent changes how FormatCell and RenderPdf treat this row.
            lNum.Unit = "percent";
            string lLabel = Translate("lblAppointmentRate");
            if (!string.IsNullOrEmpty(lLabel)) lNum.Description = lLabel;

            string lNumLbl = Translate("lblAppointmentsAfterReachedCall");
            // Only a null description on the base row uses the fallback text; an empty one stays
            // empty.
            string lReachedLbl = lBase.Description?.Trim() ?? "Bereikte prospects";

            // Follows the same rule as the class-level Pct: a whole-number percentage using
            // Math.Round's default to-even rounding. For example, 7 of 30 gives 23.33, which
            // rounds to 23, and 1 of 8 gives 12.5, which rounds to 12.
            decimal Pct(decimal n, decimal k) => k > 0 ? Math.Round((n * 100m) / k, 0) : 0m;

            void SetCell(string aKey, decimal aN, decimal aD)
            {
                // Cells without reached prospects are removed, so they render blank instead of
                // showing a count or 0%. The tooltip is still written and ends in a dash.
                if (aD > 0)
                    lNum.Cells[aKey] = Pct(aN, aD);
                else
                    lNum.Cells.Remove(aKey);
                lNum.CellTooltips[aKey] = string.Format("{0}: {1:0.##}\r\n", lNumLbl, aN)
                    + string.Format("{0}: {1:0.##}\r\n", lReachedLbl, aD)
                    + string.Format("{0:0.##} / {1:0.##} = ", aN, aD)
                    + (aD > 0 ? Pct(aN, aD).ToString("0") + "%" : "—");
            }

            // SetCell captures lNumLbl as a variable, so this fallback still reaches the tooltips
            // SetCell builds in the loop below.
            if (string.IsNullOrEmpty(lNumLbl)) lNumLbl = "Afspraken na bereikte call";

            // Totals are read before Total is overwritten: 12 appointments and 40 reached
            // prospects make Total 30.
            decimal lTotNum = lNum.Total;
            decimal lTotDen = lBase.Total;
            lNum.Total = lTotDen > 0 ? Pct(lTotNum, lTotDen) : 0m;
            lNum.CellTooltips["__total__"] = string.Format("{0}: {1:0.##}\r\n", lNumLbl, lTotNum)
                + string.Format("{0}: {1:0.##}\r\n", lReachedLbl, lTotDen)
                + string.Format("{0:0.##} / {1:0.##} = ", lTotNum, lTotDen)
                + (lTotDen > 0 ? Pct(lTotNum, lTotDen).ToString("0") + "%" : "—");

            foreach (var lCol in aData.Columns)
            {
                // A missing cell reads as 0 through TryGetValue, so a bucket with appointments but
                // no reached prospects loses its cell.
                lBase.Cells.TryGetValue(lCol.Key, out decimal lD);
                lNum.Cells.TryGetValue(lCol.Key, out decimal lN);
                SetCell(lCol.Key, lN, lD);
            }
        }

        /// <summary>
        /// Always adds a new -11 row and never looks for an existing one. It returns without adding
        /// a row when no call child row is flagged as an appointment source; a missing tour row
        /// only makes the numerator 0.
        /// </summary>
        private void AppendShowUpRateRow(SalesTimelineData aData)
        {
            // Show-up-rate = rt=-11:
            //   teller = Klant kreeg rondleiding (rt=-5 / -51)
            //   noemer = Afspraken gemaakt via belmoment (som van rt=16 children met is_appt_source=1)
            var lSources = aData.Rows.Where(r => r.ResultType == 16 && r.IsChild == 1 && r.IsApptSource).ToList();
            SalesTimelineRow lShownRow = aData.Rows.FirstOrDefault(r => r.ResultType == -5 && r.ResultId == -51);

            if (lSources.Count == 0) return;

            SalesTimelineRow lRow = new SalesTimelineRow
            {
                ResultType = -11, ResultId = -11, IsChild = 0, Unit = "percent"
            };
            string lLabel = Translate("lblShowUpRate");
            lRow.Description = string.IsNullOrEmpty(lLabel) ? "lblShowUpRate" : lLabel;

            string lNumLbl = lShownRow?.Description?.Trim() ?? "Klant kreeg rondleiding";
            string lDenLbl = Translate("lblAppointmentsMadeByCall");
            if (string.IsNullOrEmpty(lDenLbl)) lDenLbl = "Afspraken gemaakt via belmoment";

            decimal Pct(decimal n, decimal m) => m > 0 ? Math.Round((n * 100m) / m, 0) : 0m;

            void SetCell(string aKey, decimal aN, decimal aD)
            {
                // Unlike the appointment rate, no cell is removed here. The row is new, so buckets
                // without a denominator simply have no cell.
                if (aD > 0)
                    lRow.Cells[aKey] = Pct(aN, aD);
                lRow.CellTooltips[aKey] = string.Format("{0}: {1:0.##}\r\n", lNumLbl, aN)
                    + string.Format("{0}: {1:0.##}\r\n", lDenLbl, aD)
                    + string.Format("{0:0.##} / {1:0.##} = ", aN, aD)
                    + (aD > 0 ? Pct(aN, aD).ToString("0") + "%" : "—");
            }

            decimal lTotN = lShownRow?.Total ?? 0m;
            // The denominator is the sum over all flagged source rows. For example, two sources
            // with totals 10 and 6 and 12 tours give 12 / 16 = 75%.
            decimal lTotD = lSources.Sum(r => r.Total);
            lRow.Total = lTotD > 0 ? Pct(lTotN, lTotD) : 0m;
            lRow.CellTooltips["__total__"] = string.Format("{0}: {1:0.##}\r\n", lNumLbl, lTotN)
                + string.Format("{0}: {1:0.##}\r\n", lDenLbl, lTotD)
                + string.Format("{0:0.##} / {1:0.##} = ", lTotN, lTotD)
                + (lTotD > 0 ? Pct(lTotN, lTotD).ToString("0") + "%" : "—");

            foreach (var lCol in aData.Columns)
            {
                decimal lD = lSources.Sum(r => r.Cells.TryGetValue(lCol.Key, out decimal d) ? d : 0m);
                decimal lN = lShownRow != null && lShownRow.Cells.TryGetValue(lCol.Key, out decimal n) ? n : 0m;
                SetCell(lCol.Key, lN, lD);
            }

            // The row is inserted only after its cells are filled. Rank 120 places it after rows
            // ranked 120 or lower, such as the appointment-rate row (110).
            InsertRowInReportOrder(aData, lRow);
        }

        private void AppendDirectCloseRateRow(SalesTimelineData aData)
        {
            // Direct closing uses -7, whose children have result ids -71 and -72.
            AppendCloseRateRow(aData, -7, "lblDirectCloseRate", "lblSignupsOnTourDay", "Inschrijvingen op dag rondleiding");
        }

        private void AppendFinalCloseRateRow(SalesTimelineData aData)
        {
            // Final closing uses -9, whose children have result ids -91 and -92.
            AppendCloseRateRow(aData, -9, "lblFinalCloseRate", "lblSignupsAfterTourEver", "Inschrijvingen na rondleiding (ooit)");
        }

        // 7.0.0.20: gedeelde berekening voor close-rates. numRt = -7 (Directe closing) of -9 (Finale closing).
        // Parent draagt waarde zelf; children Actief (rt*10-1) / Passief (rt*10-2).
        private void AppendCloseRateRow(SalesTimelineData aData, int numRt, string labelKey, string tooltipPrefixKey, string tooltipPrefixFallback)
        {
            // Converts the numRt rows in place. The parent becomes a percentage of the tour row
            // (-5/-51), the active child a percentage of the -8/-71 row, and the passive child a
            // percentage of the -8/-72 row; both close rates use the same two -8 rows. Without a
            // tour row nothing changes and no parent is created.
            string tooltipPrefix = Translate(tooltipPrefixKey);
            if (string.IsNullOrEmpty(tooltipPrefix)) tooltipPrefix = tooltipPrefixFallback;

            SalesTimelineRow lSign   = aData.Rows.FirstOrDefault(r => r.ResultType == -5 && r.ResultId == -51);
            SalesTimelineRow lRow    = aData.Rows.FirstOrDefault(r => r.ResultType == numRt && r.ResultId == numRt);
            SalesTimelineRow lActive = aData.Rows.FirstOrDefault(r => r.ResultType == numRt && r.ResultId == numRt * 10 - 1);
            SalesTimelineRow lPass   = aData.Rows.FirstOrDefault(r => r.ResultType == numRt && r.ResultId == numRt * 10 - 2);
            SalesTimelineRow lTell   = aData.Rows.FirstOrDefault(r => r.ResultType == -8 && r.ResultId == -71);
            SalesTimelineRow lNote   = aData.Rows.FirstOrDefault(r => r.ResultType == -8 && r.ResultId == -72);

            if (lSign == null) return;

            // Parent aanmaken indien afwezig
            if (lRow == null)
            {
                // A created parent starts without counts, so every bucket with tours becomes 0%.
                // Its description stays the label key unless a translation exists.
                lRow = new SalesTimelineRow
                {
                    ResultType = numRt,
                    ResultId   = numRt,
                    IsChild    = 0,
                    Description = labelKey
                };
                InsertRowInReportOrder(aData, lRow);
            }

            string lNumNameRaw = lSign.Description?.Trim();
            // The fallback is used only when the description is null, empty, or blank after Trim.
            string lNumName = !string.IsNullOrEmpty(lNumNameRaw) ? lNumNameRaw : "Klant kreeg rondleiding";

            string lActiveLbl  = Translate("lblActive");
            string lPassiveLbl = Translate("lblPassive");
            if (string.IsNullOrEmpty(lActiveLbl))  lActiveLbl  = "Actief";
            if (string.IsNullOrEmpty(lPassiveLbl)) lPassiveLbl = "Passief";

            void SetRow(SalesTimelineRow aOutRow, SalesTimelineRow aDen, string aLabelKey, string aDenLabel)
            {
                // Both the row to convert and its denominator must exist; otherwise the row keeps
                // its raw counts and unit.
                if (aOutRow == null || aDen == null) return;
                aOutRow.Unit = "percent";
                string lL = Translate(aLabelKey);
                if (!string.IsNullOrEmpty(lL)) aOutRow.Description = lL;

                // The numerator is the row's own count total, read before Total is replaced by the
                // percentage.
                decimal lTotN = aOutRow.Total;
                decimal lTotD = aDen.Total;
                aOutRow.Total = lTotD > 0 ? Pct(lTotN, lTotD) : 0m;
                aOutRow.CellTooltips["__total__"] = string.Format("{0}: {1:0.##}\r\n", tooltipPrefix, lTotN)
                    + string.Format("{0}: {1:0.##}\r\n", aDenLabel, lTotD)
                    + string.Format("{0:0.##} / {1:0.##} = ", lTotN, lTotD)
                    + (lTotD > 0 ? Pct(lTotN, lTotD).ToString("0") + "%" : "—");

                foreach (var lC in aData.Columns)
                {
                    // Each count is read just before SetCell overwrites the same key, column by
                    // column, so each cell is divided exactly once.
                    aDen.Cells.TryGetValue(lC.Key, out decimal lD);
                    aOutRow.Cells.TryGetValue(lC.Key, out decimal lN);
                    SetCell(lC.Key, lN, lD);
                }

                // Declared after its use, which C# allows for local functions. It captures aOutRow
                // and aDenLabel from the enclosing SetRow call, plus tooltipPrefix from the
                // method.
                void SetCell(string aKey, decimal aN, decimal aD)
                {
                    if (aD > 0) aOutRow.Cells[aKey] = Pct(aN, aD); else aOutRow.Cells.Remove(aKey);
                    aOutRow.CellTooltips[aKey] = string.Format("{0}: {1:0.##}\r\n", tooltipPrefix, aN)
                        + string.Format("{0}: {1:0.##}\r\n", aDenLabel, aD)
                        + string.Format("{0:0.##} / {1:0.##} = ", aN, aD)
                        + (aD > 0 ? Pct(aN, aD).ToString("0") + "%" : "—");
                }
            }

            // Parent rt=-7/-9
            SetRow(lRow, lSign, labelKey, lNumName);
            // Children actief / passief
            SetRow(lActive, lTell, "lblActive", lNumName + " (" + lActiveLbl + ")");
            // Children get the translated lblActive or lblPassive text as their description. Their
            // denominator label is the tour description followed by the active or passive word in
            // parentheses.
            SetRow(lPass,   lNote, "lblPassive", lNumName + " (" + lPassiveLbl + ")");
        }

        /// <summary>
        /// Used by the close-rate and success-ratio code. A zero or negative denominator gives 0
        /// instead of dividing.
        /// </summary>
        private static decimal Pct(decimal p, decimal q) => q > 0 ? Math.Round((p * 100m) / q, 0) : 0m;

        /// <summary>
        /// Adds a -2 row showing signups (13) as a share of signups plus definite no-members (14).
        /// It takes the first parent row of each type, whatever its result id. Either row may be
        /// missing and then counts as 0; nothing is added only when both are missing.
        /// </summary>
        private void AppendSuccessRatioRow(SalesTimelineData aData)
        {
            SalesTimelineRow lIns  = aData.Rows.FirstOrDefault(r => r.IsChild == 0 && r.ResultType == 13);
            SalesTimelineRow lNoMem = aData.Rows.FirstOrDefault(r => r.IsChild == 0 && r.ResultType == 14);
            if (lIns == null && lNoMem == null) return;

            SalesTimelineRow lRow = new SalesTimelineRow
            {
                ResultType = -2, ResultId = -2, IsChild = 0, Unit = "percent"
            };
            string lLabel = Translate("lblSuccessRatio");
            lRow.Description = string.IsNullOrEmpty(lLabel) ? "lblSuccessRatio" : lLabel;

            string lInschLbl = lIns?.Description?.Trim() ?? "Inschrijvingen";
            string lNoMemLbl = lNoMem?.Description?.Trim() ?? "Definitief geen lid";

            void SetCell(string aKey, decimal aI, decimal aN)
            {
                // Example: 6 signups and 2 no-members give 6 / (6 + 2) = 75%. With both at 0, no
                // cell is set and the tooltip ends in a dash.
                decimal lDen = aI + aN;
                if (lDen > 0)
                    lRow.Cells[aKey] = Pct(aI, lDen);
                lRow.CellTooltips[aKey] = string.Format("{0}: {1:0.##}\r\n", lInschLbl, aI)
                    + string.Format("{0}: {1:0.##}\r\n", lNoMemLbl, aN)
                    + string.Format("{0:0.##} / ({1:0.##} + {2:0.##}) = {3}", aI, aI, aN,
                        lDen > 0 ? Pct(aI, lDen).ToString("0") + "%" : "—");
            }

            decimal lTotI = lIns?.Total ?? 0m;
            decimal lTotN = lNoMem?.Total ?? 0m;
            decimal lTotD = lTotI + lTotN;
            lRow.Total = lTotD > 0 ? Pct(lTotI, lTotD) : 0m;
            lRow.CellTooltips["__total__"] = string.Format("{0}: {1:0.##}\r\n", lInschLbl, lTotI) + string.Format("{0}: {1:0.##}\r\n", lNoMemLbl, lTotN) + string.Format("{0:0.##} / ({1:0.##} + {2:0.##}) = ", lTotI, lTotI, lTotN) + (lTotD > 0 ? Pct(lTotI, lTotD).ToString("0") + "%" : "—");

            foreach (var lCol in aData.Columns)
            {
                decimal lI = lIns != null && lIns.Cells.TryGetValue(lCol.Key, out decimal i) ? i : 0m;
                decimal lN = lNoMem != null && lNoMem.Cells.TryGetValue(lCol.Key, out decimal n) ? n : 0m;
                SetCell(lCol.Key, lI, lN);
            }

            // Appended rather than inserted by rank, so it is always the last row.
            aData.Rows.Add(lRow);   // Aan het eind
        }

        /// <summary>
        /// Zero renders as an empty string in every unit, so 0% cells look the same as missing
        /// ones. Hours are split into whole hours and rounded minutes, so 2.25 becomes "2:15".
        /// Whole numbers print without decimals; other values print with up to two decimals in the
        /// current culture's format.
        /// </summary>
        private static string FormatCell(decimal aValue, string aUnit)
        {
            if (aValue == 0) return "";
            if (aUnit == "percent") return Math.Round(aValue, 0).ToString("0") + "%";
            if (aUnit == "hours")
            {
                int lH = (int)Math.Floor(aValue);
                int lM = (int)Math.Round((aValue - lH) * 60);
                return lH.ToString() + ":" + lM.ToString("D2");
            }
            if (aValue == Math.Floor(aValue)) return ((int)aValue).ToString();
            return aValue.ToString("0.##");
        }

        // 7.0.0.26: TooltipKey per rijcategorie.
        private static readonly Dictionary<int, string> ParentTooltipKeys = new Dictionary<int, string>
        {
            { 11,  "lblLeads_tt" },
            { 13,  "lblInschrijvingen_tt" },
            { 14,  "lblNoMember_tt" },
            { 15,  "lblAantalLeadsGebeld_tt" },
            { 16,  "lblAantalKeerGebeld_tt" },
            { -1,  "lblPlannedHours_tt" },
            { -2,  "lblSuccessRatio_tt" },
            { -3,  "lblReachedProspects_tt" },
            { -4,  "lblEnteredProspects_tt" },
            { -5,  "lblFirstTours_tt" },
            { -6,  "lblAppointmentsFirstTour_tt" },
            { -7,  "lblDirectCloseRate_tt" },
            { -9,  "lblFinalCloseRate_tt" },
            { -10, "lblAppointmentRate_tt" },
            { -11, "lblShowUpRate_tt" },
        };

        // 7.0.0.24: rapport-volgorde waarin synthetische rijen geïnjecteerd worden.
        private static readonly Dictionary<int, int> ReportOrderRanks = new Dictionary<int, int>
        {
            { -1,  10 },   // Totaal Uren (plan + registratie)
            { -4,  20 },   // Entered prospects (ingevoerd)
            { 11,  30 },
            { 15,  40 },   // Gebelde prospects
            { -3,  50 },   // Reached prospects (bereikt)
            { 16,  60 },   // Calls (belmomenten)
            { -6,  70 },   // Rondleidingen geboekt
            { -5,  80 },   // Rondleidingen gehouden
            { 13,  90 },   // Klanten Inschrijvingen
            { 14, 100 },   // Klanten Definitief geen lid
            { -10, 110 },  // Afspraakpercentage (synthetisch)
            { -11, 120 },  // Show-up rate (synthetisch)
            { -9, 150 },   // Finale closing-rate (synthetisch)
            { -7, 200 },   // Directe closing-rate (synthetisch)
            { -8, 201 },
        };

        /// <summary>
        /// Gives the rank used when inserting synthetic rows. Types missing from ReportOrderRanks
        /// rank 199, which falls between the final close rate (150) and the direct close rate
        /// (200); -8 ranks just after the direct close rate.
        /// </summary>
        private static int ReportOrderSort(SalesTimelineRow r) => ReportOrderRanks.TryGetValue(r.ResultType, out int n) ? n : 199;

        // ---------------------------------------------------------
        // PDF-generatie via iTextSharp
        // ---------------------------------------------------------
        public byte[] GeneratePdf(SalesTimelineRequest aReq)
        {
            // Always rebuilds the pivot from the request; RenderPdf can be called directly with
            // data that was built earlier.
            var lData = BuildPivot(aReq);
            return RenderPdf(lData);
        }

        /// <summary>
        /// Renders a single table with a description column, a total column and one column per
        /// bucket; the header row repeats on every page.
        /// </summary>
        public byte[] RenderPdf(SalesTimelineData aData)
        {
            MemoryStream lMs = new MemoryStream();
            try
            {
                // Liggend A4
                iTextSharp.text.Document lDoc = new iTextSharp.text.Document(new Rectangle(PageSize.A4.Rotate()), 24f, 24f, 36f, 28f);
                // A4 landscape, with 24pt left and right margins, a 36pt top margin and a 28pt
                // bottom margin, written into the in-memory stream.
                PdfWriter lWriter = PdfWriter.GetInstance(lDoc, lMs);
                lWriter.CloseStream = false;   // stream blijft open na Close()
                lDoc.Open();

                // Standard Helvetica with Windows-1252 encoding, not embedded; every font style
                // below uses this same base font.
                BaseFont lBf = BaseFont.CreateFont(BaseFont.HELVETICA, BaseFont.CP1252, false);
                Font lH1 = new Font(lBf, 14f, Font.BOLD);
                Font lSub = new Font(lBf, 9f, Font.NORMAL, new BaseColor(90, 90, 90));
                Font lHead = new Font(lBf, 7f, Font.BOLD);   // 3 regels onder elkaar passen niet bij 9pt in smalle kolom
                PdfPCell HeadCell(string aText)
                    => new PdfPCell(new Phrase(aText, lHead))
                    {
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        VerticalAlignment = Element.ALIGN_MIDDLE,
                        BackgroundColor = new BaseColor(235, 238, 245),
                        Padding = 3f
                    };
                Font lBold = new Font(lBf, 7f, Font.BOLD);
                Font lLine = new Font(lBf, 7f, Font.ITALIC);
                Font lPct  = new Font(lBf, 7f, Font.BOLD, new BaseColor(30, 100, 220));

                // Titel
                string lClub = aData.ClubLabel ?? "";
                // The title is the translated lblTimeline, followed by a dash and the club label
                // when one is set. The period line below it is skipped when its label is empty.
                Paragraph lTitle = new Paragraph(Translate("lblTimeline") + (string.IsNullOrEmpty(lClub) ? "" : " — " + lClub), lH1);
                lTitle.SpacingAfter = 2f;
                lDoc.Add(lTitle);
                if (!string.IsNullOrEmpty(aData.PeriodLabel))
                {
                    Paragraph lP = new Paragraph(aData.PeriodLabel, lSub);
                    lP.SpacingAfter = 8f;
                    lDoc.Add(lP);
                }

                // Kolom-breedtes
                int lCols = 1 + 1 + aData.Columns.Count;
                float[] lWidths = new float[lCols];
                lWidths[0] = 5.5f;   // beschrijving
                lWidths[1] = 1.5f;   // totaal
                // Widths are relative: with 31 day columns the units add up to 38, so the
                // description column gets 5.5 / 38, about 14.5% of the table width.
                for (int i = 0; i < aData.Columns.Count; i++) lWidths[2 + i] = 1f;

                PdfPTable lTable = new PdfPTable(lCols);
                lTable.WidthPercentage = 100f;
                // The first row is the header, and it is repeated on every page the table spans.
                lTable.HeaderRows = 1;
                lTable.SetWidths(lWidths);

                // Header-rij
                lTable.AddCell(new PdfPCell(new Phrase(Translate("lbltype"), lHead))
                {
                    HorizontalAlignment = Element.ALIGN_LEFT,
                    VerticalAlignment = Element.ALIGN_MIDDLE,
                    BackgroundColor = new BaseColor(235, 238, 245),
                    Padding = 3f
                });
                lTable.AddCell(HeadCell(Translate("lbltotal")));
                // Each bucket header stacks HeaderTop over HeaderSub on two lines.
                foreach (var lCol in aData.Columns)
                    lTable.AddCell(HeadCell(lCol.HeaderTop + "\n" + lCol.HeaderSub));

                // Data-rijen
                foreach (var lRow in aData.Rows)
                {
                    // Percentage rows get the blue bold font on a light background, whatever their
                    // level. Other parents are bold on white, and children are italic on light
                    // grey.
                    Font lFont = lRow.Unit == "percent" ? lPct : (lRow.IsChild == 0 ? lBold : lLine);
                    BaseColor lBg = lRow.Unit == "percent" ? new BaseColor(255, 245, 220)
                        : (lRow.IsChild == 0 ? BaseColor.White : new BaseColor(250, 250, 250));
                    // Indentation follows IsChild: 3 spaces for level 1, 6 for level 2 and none
                    // otherwise.
                    string lPrefix = lRow.IsChild == 2 ? "      " : (lRow.IsChild == 1 ? "   " : "");
                    lTable.AddCell(new PdfPCell(new Phrase(lPrefix + lRow.Description, lFont))
                    {
                        HorizontalAlignment = Element.ALIGN_LEFT,
                        VerticalAlignment = Element.ALIGN_MIDDLE,
                        BackgroundColor = lBg,
                        Padding = 2f
                    });
                    lTable.AddCell(new PdfPCell(new Phrase(FormatCell(lRow.Total, lRow.Unit), lFont))
                    {
                        HorizontalAlignment = Element.ALIGN_CENTER,
                        VerticalAlignment = Element.ALIGN_MIDDLE,
                        BackgroundColor = lBg,
                        Padding = 2f
                    });
                    foreach (var lCol in aData.Columns)
                    {
                        // A missing cell is passed as 0, which FormatCell turns into an empty
                        // string.
                        decimal lV = lRow.Cells.TryGetValue(lCol.Key, out decimal d) ? d : 0m;
                        lTable.AddCell(new PdfPCell(new Phrase(FormatCell(lV, lRow.Unit), lFont))
                        {
                            HorizontalAlignment = Element.ALIGN_CENTER,
                            VerticalAlignment = Element.ALIGN_MIDDLE,
                            BackgroundColor = lBg,
                            Padding = 2f
                        });
                    }
                }

                lDoc.Add(lTable);
                // Closing the document writes the remaining PDF content, so the bytes are copied
                // only after this call.
                lDoc.Close();
                return lMs.ToArray();
            }
            finally
            {
                // The stream is disposed whether rendering succeeds or throws; on success, ToArray
                // has already copied the bytes.
                lMs.Dispose();
            }
        }
    }
}
