/*
 * Builds the HTML of the printable subscriptions handout from a view model's formatted KPI texts
 * and its Raw series, with no further queries. Every section is appended in page order to the one
 * StringBuilder that DashboardHandout.Begin returns, and End turns it into the result. Page one
 * holds the KPI block, the key-point sentences and the active-members and MRR charts. NewPage then
 * starts page two: net MRR change beside churn, the type shares, and the duration and
 * billed-amount charts. Points and Churn both treat the last churn entry as the running month and
 * leave it out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Builds the printable version of the subscriptions report ("Handout") from the data already shown
    /// on the Subscriptions tab: the KPIs with their change, a short summary in plain language, and the
    /// history behind them. Uses the shared handout helpers in <see cref="DashboardHandout"/>; needs no
    /// further queries.
    /// </summary>
    internal static class SubscriptionDashboardHandout
    {
        /// <summary>The file name shown in the print dialog and in the browser's print header.</summary>
        public static string ReportName => T.Or("lblSubscriptionsReport", "Abonnementenrapport");

        /// <summary>
        /// KPI headlines, subtitles and trends come from the view model's properties, while the
        /// charts, tables and key points come from the raw series, so the two parts agree only when
        /// both come from the same load.
        /// </summary>
        public static string BuildHtml(ConnectedUser aUser, SubscriptionDashboardViewModel aVm)
        {
            // When Raw is null a default Data instance takes its place, so the code below never
            // has to check d itself for null.
            var d = aVm.Raw ?? new SubscriptionDashboardViewModel.Data();
            var culture = CultureInfo.CurrentCulture;

            // Amounts are shown as whole numbers with group separators after the currency code,
            // e.g. currency "EUR" and 1234.4m give "EUR 1,234" in an English culture.
            Func<decimal, string> money = a => d.Currency + " " + a.ToString("N0");
            // Chart values arrive as doubles; casting back to decimal gives chart labels the same
            // format as the money text elsewhere.
            Func<double, string> moneyD = v => money((decimal)v);

            // Month labels starting at the first month of the cards.
            List<string> Months(int aCount) =>
                Enumerable.Range(0, aCount).Select(i => d.CardFrom.AddMonths(i).ToString("MMM yy", culture).Replace(".", "")).ToList();

            // Today is the user's date; the machine date is the fallback.
            DateTime lToday;
            // The catch also sends an exception thrown while reading the user's Today to the
            // machine date, not only a null user; .Date drops any time part.
            try { lToday = aUser != null ? aUser.Today.Date : DateTime.Today; }
            catch { lToday = DateTime.Today; }
            // Going back eleven months from the first of this month spans twelve calendar months
            // including the running one, e.g. a today in March gives the first of April of the
            // year before.
            var lCardFrom  = new DateTime(lToday.Year, lToday.Month, 1).AddMonths(-11);
            // Only the heading uses this range; chart labels come from d's label lists or from
            // d.CardFrom.
            string lPeriod = T.Or("lblLast12Months", "Laatste 12 maanden") + " (" + lCardFrom.ToString("d MMMM yyyy", culture) +
                             " – " + lToday.ToString("d MMMM yyyy", culture) + ")";
            // This note is written only under the active-members chart, although every Columns
            // call here dims the last column with aLastRunning.
            string lCamerar = T.Or("lblHandoutCurrentMonthNote", "De laatste maand loopt nog (lichter getoond).");

            // h is the builder that every later call writes into; nothing is reordered afterwards,
            // so the order of calls below is the order on paper.
            var h = DashboardHandout.Begin(aUser, ReportName, lPeriod, null);

            // Each Kpi call passes caption, headline, subtitle, colour, delta and trend; all four
            // KPIs sit between KpisBegin and KpisEnd.
            DashboardHandout.KpisBegin(h);
            DashboardHandout.Kpi(h, T.Or("lblActiveMembers", "Actieve leden"),
                                 aVm.ActiveMembers, aVm.ActiveMembersSub, "#1F2328", aVm.ActiveMembersDelta, aVm.ActiveMembersTrend);
            DashboardHandout.Kpi(h, T.Or("lblMRR", "MRR"),
                                 aVm.Mrr, aVm.MrrSub, "#1F2328", aVm.MrrDelta, aVm.MrrTrend);
            // The caption comes from the view model when it has one; the subtitle is a fixed
            // "higher is worse" text rather than a view model value.
            DashboardHandout.Kpi(h, aVm.ChurnCaption ?? T.Or("lblChurnRate", "Churn"),
                                 aVm.Churn, T.Or("lblHigherIsWorse", "hoger = slechter"), "#1F2328", aVm.ChurnDelta, aVm.ChurnTrend);
            DashboardHandout.Kpi(h, T.Or("lblAvgMembershipDuration", "Gem. duur lidmaatschap"),
                                 aVm.DurationHeadline, aVm.DurationDetail, "#1F2328", aVm.DurationDelta, aVm.DurationTrend);
            DashboardHandout.KpisEnd(h);

            // Points escapes its templates and values itself and marks highlights with B, so the
            // strings passed here are already HTML fragments.
            DashboardHandout.KeyPoints(h, Points(d, money));

            DashboardHandout.CardBegin(h, T.Or("lblActiveMembers", "Actieve leden"), T.Or("lblHandoutPerMonthLast12", "Per maand, laatste 12 maanden"));
            // Member counts are ints and MRR values decimals; both become doubles because Columns
            // takes a double list, and the formatter turns each value back into label text.
            h.Append(DashboardHandout.Columns(d.ActiveLabels, d.Active.Select(x => (double)x).ToList(),
                                              v => v.ToString("N0"), "#0078D4", aHeight: 270, aLastRunning: true));
            DashboardHandout.Note(h, lCamerar);
            DashboardHandout.CardEnd(h);

            // The subtitle joins the MRR meaning with the per-month text, lowered in the current
            // culture.
            DashboardHandout.CardBegin(h, T.Or("lblMRR", "MRR"),
                T.Or("lblMonthlyRecurringRevenue", "maandelijks terugkerende omzet") + " · " + T.Or("lblHandoutPerMonthLast12", "Per maand, laatste 12 maanden").ToLower(culture));
            h.Append(DashboardHandout.Columns(d.MrrLabels, d.Mrr.Select(x => (double)x).ToList(), moneyD, "#008B5C",
                                              aHeight: 270, aLastRunning: true));
            DashboardHandout.CardEnd(h);

            // ── Page 2: net MRR change, churn, distribution ───
            DashboardHandout.NewPage(h, aUser, ReportName, lPeriod);
            // TwoBegin, TwoMiddle and TwoEnd place the net-MRR card and the churn card side by
            // side; TwoMiddle must stay between the two cards.
            DashboardHandout.TwoBegin(h);

            // Taking the absolute value makes lost MRR always count against the total whatever its
            // stored sign, e.g. NewMrr 500 with LostMrr 200 or −200 gives net 300.
            decimal lLoss = Math.Abs(d.LostMrr);
            decimal lNetMrr = d.NewMrr - lLoss;
            DashboardHandout.CardBegin(h, T.Or("lblNetMRRChange", "Netto MRR-wijziging"), T.Or("lblthismonth", "Deze maand"));
            // The CSS class and the sign prefix both follow the sign of the net value, and zero
            // gets neither; the minus is the typographic minus sign, not a hyphen.
            h.Append("<div class=\"big ").Append(lNetMrr > 0 ? "good" : lNetMrr < 0 ? "bad" : "").Append("\">")
             .Append(DashboardHandout.E((lNetMrr > 0 ? "+ " : lNetMrr < 0 ? "− " : "") + money(Math.Abs(lNetMrr)))).Append("</div>")
             .Append("<table class=\"rows\">")
             .Append("<tr><td class=\"label\">").Append(DashboardHandout.E(T.Or("lblNewMRR", "Nieuwe MRR"))).Append("</td><td class=\"num strong good\">+ ").Append(DashboardHandout.E(money(d.NewMrr))).Append("</td></tr>")
             .Append("<tr><td class=\"label\">").Append(DashboardHandout.E(T.Or("lblLostMRR", "Verloren MRR"))).Append("</td><td class=\"num strong bad\">− ").Append(DashboardHandout.E(money(lLoss))).Append("</td></tr>")
             .Append("<tr><td class=\"label\">").Append(DashboardHandout.E(T.Or("lblJoinThisMonth", "Ingeschreven deze maand"))).Append("</td><td class=\"num\">").Append(d.Joiners.ToString("N0")).Append("</td></tr>")
             .Append("<tr><td class=\"label\">").Append(DashboardHandout.E(T.Or("lblLeaverThisMonth", "Uitgeschreven deze maand"))).Append("</td><td class=\"num\">").Append(d.Leavers.ToString("N0")).Append("</td></tr>")
             .Append("</table>");
            DashboardHandout.CardEnd(h);

            DashboardHandout.TwoMiddle(h);

            // The subtitle says per complete month because Churn leaves out the running month.
            DashboardHandout.CardBegin(h, T.Or("lblChurnRate", "Churn"), T.Or("lblHandoutChurnPerMonth", "Per volledige maand, hoger = slechter"));
            // Churn writes either its table or the no-data block into the open card.
            Churn(h, d);
            DashboardHandout.CardEnd(h);
            DashboardHandout.TwoEnd(h);

            // The view model's TypesTotal is shown after the subtitle.
            DashboardHandout.CardBegin(h, T.Or("lblMembershipTypeDistribution", "Verdeling lidmaatschapstypes"),
                T.Or("lblActiveSubscriptionsPerType", "Actieve abonnementen per type") + " · " + aVm.TypesTotal);
            // Types are sorted by count, largest first; OrderByDescending is stable, so equal
            // counts keep their list order.
            DashboardHandout.Shares(h, d.Types.OrderByDescending(t => t.Count).Select(t => (t.Name, t.Count)).ToList());
            DashboardHandout.CardEnd(h);

            // The {0} placeholder receives the day value rounded to a whole number.
            string lDays = T.Or("lblDaysShort", "{0} d");
            DashboardHandout.CardBegin(h, T.Or("lblAvgMembershipDuration", "Gem. duur lidmaatschap"), aVm.DurationSubtitle);
            // Months builds as many labels as there are values, starting at d.CardFrom and
            // stripping periods that some cultures put in abbreviated month names.
            h.Append(DashboardHandout.Columns(Months(d.DurationTrend.Count),
                d.DurationTrend.Select(x => (double)x).ToList(), v => string.Format(lDays, v.ToString("0")), "#0078D4", aHeight: 230, aLastRunning: true));
            DashboardHandout.CardEnd(h);

            // The separator and BilledDetail are added only when BilledDetail is not null or
            // empty.
            DashboardHandout.CardBegin(h, T.Or("msgAvgMonthlyBilledAmountPerActive", "Gem. maandelijks aangerekend bedrag per actief lid"),
                aVm.BilledSubtitle + (string.IsNullOrEmpty(aVm.BilledDetail) ? string.Empty : "  ·  " + aVm.BilledDetail));
            // Billed amounts keep two decimals, unlike the whole amounts that money gives.
            h.Append(DashboardHandout.Columns(Months(d.Billed.Count),
                d.Billed.Select(x => (double)x).ToList(), v => d.Currency + " " + ((decimal)v).ToString("N2"), "#008B5C", aHeight: 230, aLastRunning: true));
            DashboardHandout.CardEnd(h);

            // End closes the document held in h and returns the finished HTML text.
            return DashboardHandout.End(h);
        }

        /// <summary>
        /// Churn of the last (up to six) complete months, most recent first, followed by the average over
        /// all complete months.
        /// </summary>
        private static void Churn(StringBuilder h, SubscriptionDashboardViewModel.Data d)
        {
            // The last entry is the running month, so the count is the shorter list's length minus
            // one, e.g. 12 values and 12 labels give 11 complete months; empty lists give −1.
            int lCount = Math.Min(d.Churn.Count, d.ChurnLabels.Count) - 1;   // complete months only
            // Stopping here at zero or fewer complete months keeps Max and Average below from
            // running on an empty sequence, which would throw.
            if (lCount <= 0)
            {
                DashboardHandout.NoData(h);
                return;
            }

            // Indexes run down from the latest complete month and keep at most six, e.g. lCount 11
            // gives 10, 9, 8, 7, 6, 5.
            var lMonths = Enumerable.Range(0, lCount).Reverse().Take(6).ToList();
            // Bars are scaled to the highest shown month, with a floor of 0.1 so all-zero months
            // never divide by zero; with a maximum of 2.5, a month at 1.25 gets a bar ratio of
            // 0.5.
            decimal lMax = Math.Max(0.1m, lMonths.Max(i => d.Churn[i]));

            h.Append("<table class=\"rows\"><tr class=\"th\"><td></td><td></td><td class=\"num\">%</td><td class=\"num\">")
             .Append(DashboardHandout.E(T.Or("lblleavers", "Leavers"))).Append("</td></tr>");
            foreach (int i in lMonths)
            {
                // The leavers cell is left blank when ChurnLeavers has no entry at that index.
                h.Append("<tr><td class=\"label\">").Append(DashboardHandout.E(d.ChurnLabels[i])).Append("</td><td class=\"barcell small\">")
                 .Append(DashboardHandout.Bar((double)(d.Churn[i] / lMax), "#C8393A", 10)).Append("</td><td class=\"num strong\">")
                 .Append(d.Churn[i].ToString("0.0")).Append("%</td><td class=\"num muted\">")
                 .Append(i < d.ChurnLeavers.Count ? d.ChurnLeavers[i].ToString("N0") : "").Append("</td></tr>");
            }

            // The average covers every complete month, not only the six shown, so with 11 complete
            // months the row reads "11 maanden".
            decimal lAverage = Enumerable.Range(0, lCount).Average(i => d.Churn[i]);
            h.Append("<tr><td class=\"label muted\">")
             .Append(DashboardHandout.E(string.Format(T.Or("lblHandoutAverageOverMonths", "Gemiddeld ({0} maanden)"), lCount)))
             .Append("</td><td></td><td class=\"num muted\">").Append(lAverage.ToString("0.0")).Append("%</td><td></td></tr></table>");
        }

        // ── KeyPoints ────────────────────────────────────────────────────────────────

        /// <summary>
        /// The summary sentences of the handout: active members and MRR against the first month, this
        /// month's joiners and leavers, the latest complete month's churn against the average, and the
        /// biggest membership type.
        /// </summary>
        private static List<string> Points(SubscriptionDashboardViewModel.Data d, Func<decimal, string> aMoney)
        {
            // Change gives the change in percent against the older value, with a typographic
            // minus, e.g. 110 against 100 gives "+10.0%", 90 against 100 gives "−10.0%" and equal
            // values give "+0.0%"; a zero base gives an empty string.
            string Change(decimal aNow, decimal aThen) =>
                aThen == 0 ? string.Empty : (aNow >= aThen ? "+" : "−") + Math.Abs((aNow - aThen) / aThen * 100m).ToString("0.0") + "%";

            var lOut = new List<string>();
            // Any exception ends the list early: it is logged as a warning and the sentences built
            // so far are still returned.
            try
            {
                // The sentence needs at least two values, a label for the first month and a
                // positive start value, and compares the last month with the first.
                if (d.Active.Count >= 2 && d.ActiveLabels.Count >= 1 && d.Active[0] > 0)
                {
                    int lEinde = d.Active[d.Active.Count - 1], lBegin = d.Active[0];
                    // The template is escaped before formatting; names and labels are escaped or
                    // wrapped with B, and the N0 number strings go in as they are.
                    lOut.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutActiveMembers", "Actieve leden: {0}, {1} t.o.v. {2} ({3}).")), DashboardHandout.B(lEinde.ToString("N0")),
                                           Change(lEinde, lBegin), DashboardHandout.E(d.ActiveLabels[0]), lBegin.ToString("N0")));
                }
                // Same rules as for members: at least two values, a first label and a start amount
                // above zero.
                if (d.Mrr.Count >= 2 && d.MrrLabels.Count >= 1 && d.Mrr[0] > 0m)
                {
                    decimal lEinde = d.Mrr[d.Mrr.Count - 1], lBegin = d.Mrr[0];
                    lOut.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutMrr", "MRR: {0}, {1} t.o.v. {2} ({3}).")), DashboardHandout.B(aMoney(lEinde)),
                                           Change(lEinde, lBegin), DashboardHandout.E(d.MrrLabels[0]), DashboardHandout.E(aMoney(lBegin))));
                }

                // Net MRR is worked out the same way as in the net-MRR card, so sentence and card
                // show the same amount.
                decimal lLoss = Math.Abs(d.LostMrr), lNet = d.NewMrr - lLoss;
                // The sentence appears only when something happened this month: any joiner or
                // leaver, or any new or lost MRR.
                if (d.Joiners + d.Leavers > 0 || d.NewMrr + lLoss > 0m)
                    lOut.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutThisMonth", "Deze maand: {0} ingeschreven en {1} uitgeschreven, netto MRR {2}.")),
                                           DashboardHandout.B(d.Joiners.ToString("N0")), DashboardHandout.B(d.Leavers.ToString("N0")),
                                           DashboardHandout.B((lNet > 0 ? "+ " : lNet < 0 ? "− " : "") + aMoney(Math.Abs(lNet)))));

                // Same complete-month count as in Churn; at least two complete months are needed
                // so the latest can be set against an average of several.
                int lChurnCount = Math.Min(d.Churn.Count, d.ChurnLabels.Count) - 1;   // complete months only
                if (lChurnCount >= 2)
                    lOut.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutChurn", "Churn {0}: {1}, gemiddeld {2} over de laatste {3} volledige maanden.")),
                                           DashboardHandout.E(d.ChurnLabels[lChurnCount - 1]), DashboardHandout.B(d.Churn[lChurnCount - 1].ToString("0.0") + "%"),
                                           Enumerable.Range(0, lChurnCount).Average(i => d.Churn[i]).ToString("0.0") + "%", lChurnCount));

                // First keeps the first of the types sharing the highest count; Pct gives its
                // share of the total over all types.
                if (d.Types.Count > 0)
                {
                    var lTop = d.Types.OrderByDescending(x => x.Count).First();
                    int lSum = d.Types.Sum(x => x.Count);
                    lOut.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutTopType", "Grootste type: {0} met {1} van de {2} actieve abonnementen ({3}).")),
                                           DashboardHandout.B(lTop.Name), lTop.Count.ToString("N0"), lSum.ToString("N0"),
                                           DashboardHandout.Pct(lTop.Count, lSum)));
                }
            }
            catch (Exception e) { DebugLog.Warn("subscriptionhandout: key points: " + e, "Subscriptions"); }
            // The list may be empty, both when no condition holds and after an exception.
            return lOut;
        }
    }
}
