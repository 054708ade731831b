/*
 * Builds a printable HTML leads report from a LeadsDashboardViewModel by appending every section
 * to the one builder that DashboardHandout.Begin returns, and DashboardHandout.End turns it into
 * the result string. Each section opens with CardBegin and must be closed by CardEnd. Side-by-side
 * pairs sit between TwoBegin, TwoMiddle and TwoEnd. NewPage starts the second page with the same
 * title and period as the first. Points turns the view model's figures into key-point sentences,
 * and Stacked draws the three-colour outcome bar for each source row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo {
    // Printable leads report (HTML), built from the same figures as the screen (<LeadsDashboardViewModel>):
    // four KPI cards, key points, the funnel with share and drop between steps, new leads per month,
    // leads per source and per type, outcome per source with stacked bars, conversion per salesperson,
    // appointment follow-through and the average time to first action.
    internal static class LeadsDashboardHandout {

        /// <summary>
        /// Translated title with a Dutch fallback, used on the header of both pages.
        /// </summary>
        public static string ReportName {
            get { return T.Or("lblLeadsReport", "Leadsrapport"); }
        }

        public static string BuildHtml(ConnectedUser aUser, LeadsDashboardViewModel aVm) {
            var aC = System.Globalization.CultureInfo.CurrentCulture;
            // The period text is built once and reused for both page headers; the two dates are
            // formatted in the current culture.
            string aPeriodText = aVm.PeriodName + " (" + aVm.PeriodFrom.ToString("d MMMM yyyy", aC) + " – " + aVm.PeriodTo.ToString("d MMMM yyyy", aC) + ")";
            // Returns the builder that every later call appends to; nothing is written before this
            // call.
            var aSb = DashboardHandout.Begin(aUser, LeadsDashboardHandout.ReportName, aPeriodText);

            // KPI's
            DashboardHandout.KpisBegin(aSb);
            // KPI values and sub-lines arrive already formatted as text from the view model; only
            // the conversion card gets the green accent colour.
            DashboardHandout.Kpi(aSb, T.Or("lblNewLeads", "Nieuwe leads"), aVm.NewLeads, aVm.NewLeadsSub, "#1F2328");
            DashboardHandout.Kpi(aSb, T.Or("lblMeetingBooked", "Afspraak geboekt"), aVm.Booked, aVm.BookedSub, "#1F2328");
            DashboardHandout.Kpi(aSb, T.Or("lblConversionRate", "Conversieratio"), aVm.Conversion, aVm.ConversionSub, "#008B5C");
            DashboardHandout.Kpi(aSb, T.Or("lblAvgLeadConversionTime", "Gem. conversietijd"), aVm.ConversionTime, aVm.ConversionTimeSub, "#1F2328");
            DashboardHandout.KpisEnd(aSb);

            // Points catches its own exceptions and returns whatever sentences it collected before
            // the failure, so a bad figure never stops the report.
            DashboardHandout.KeyPoints(aSb, Points(aVm));

            // funnel (with drop versus the previous step)
            DashboardHandout.CardBegin(aSb, T.Or("lblLeadConversionFunnel", "Leadconversie-funnel"), T.Or("lblHomeWhereLeadsDropOff", "Waar leads afhaken"));
            // Header row with two empty cells for the label and bar columns, then quantity, share
            // of new leads and change versus the previous step.
            aSb.Append("<table class=\"rows funnel\"><tr class=\"th\"><td></td><td></td><td class=\"num\">" + DashboardHandout.E(T.Or("lblquantity", "Aantal")) + "</td><td class=\"num\">" + DashboardHandout.E(T.Or("lblOfNewLeads", "van nieuwe leads")) + "</td><td class=\"num\">" + DashboardHandout.E(T.Or("lblVsPreviousStep", "t.o.v. vorige stap")) + "</td></tr>");
            // Copied to a list so each row can read the previous stage by index.
            var aFunnel = aVm.Funnel.ToList();
            for (int aI = 0; aI < aFunnel.Count; aI++) {
                var aF = aFunnel[aI];
                // Drop is the share lost against the previous step, for example 200 then 150 gives
                // Pct(50, 200) with a minus sign. The first row and any row after an empty step
                // get no text, which avoids dividing by zero.
                string aDrop = aI == 0 || aFunnel[aI - 1].Count == 0 ? "" : "−" + DashboardHandout.Pct(aFunnel[aI - 1].Count - aF.Count, aFunnel[aI - 1].Count);
                // The first stage is the base, so it always shows 100% instead of its PercentText;
                // Share sets the bar length.
                aSb.Append("<tr><td class=\"label\">" + DashboardHandout.E(aF.Label) + "</td><td class=\"barcell\">" + DashboardHandout.Bar(aF.Share, "#0078D4", 18) + "</td><td class=\"num strong\">" + DashboardHandout.E(aF.ValueText) + "</td><td class=\"num\">" + DashboardHandout.E(aI == 0 ? "100%" : aF.PercentText) + "</td><td class=\"num muted\">" + DashboardHandout.E(aDrop) + "</td></tr>");
            }
            aSb.Append("</table>");
            DashboardHandout.CardEnd(aSb);

            // new leads per month (full width)
            DashboardHandout.CardBegin(aSb, T.Or("lblNewLeads", "Nieuwe leads"), T.Or("lblHomeLast12MonthsPerMonth", "Per maand, laatste 12 maanden"));
            // Monthly new-lead columns, with values printed as whole numbers with group
            // separators.
            aSb.Append(DashboardHandout.Columns(aVm.NewLeadsLabels, aVm.NewLeadsValues, v => v.ToString("N0"), "#0078D4", 300, true));
            DashboardHandout.Note(aSb, T.Or("lblHandoutCurrentMonthNote", "De laatste maand loopt nog (lichter getoond)."));
            DashboardHandout.CardEnd(aSb);

            // next page: per source, per type, outcome per source, conversion per salesperson
            DashboardHandout.NewPage(aSb, aUser, LeadsDashboardHandout.ReportName, aPeriodText);
            DashboardHandout.TwoBegin(aSb);
            DashboardHandout.CardBegin(aSb, T.Or("lblLeadsBySourceCampaign", "Leads per bron"), T.Or("lblWhereLeadsComeFrom", "Waar leads vandaan komen"));
            // Only label and count are passed on; the third item of each source entry is not used
            // here.
            DashboardHandout.Shares(aSb, aVm.SourceData.Select(x => (x.Item1, x.Item2)).ToList());
            DashboardHandout.CardEnd(aSb);
            DashboardHandout.TwoMiddle(aSb);
            DashboardHandout.CardBegin(aSb, T.Or("lblLeadsByType", "Leads per type"), T.Or("lblWalkInMailInCallIn", "Walk-in, mail-in, call-in …"));
            DashboardHandout.Shares(aSb, aVm.TypeData.Select(x => (x.Item1, x.Item2)).ToList());
            DashboardHandout.CardEnd(aSb);
            DashboardHandout.TwoEnd(aSb);

            DashboardHandout.CardBegin(aSb, T.Or("lblLeadSourceOutcome", "Resultaat per bron"), T.Or("lblQualityPerSourceNotJustVolume", "Kwaliteit per bron, niet enkel volume"));
            var aOutcomes = aVm.Outcomes.ToList();
            if (aOutcomes.Count == 0) DashboardHandout.NoData(aSb); else {
                // The largest total becomes the scale, so that row's bar fills the track and the
                // others are shorter. Max would throw on an empty list, which the Count check
                // above prevents.
                int aMax = aOutcomes.Max(r => r.Total);
                // Legend dots use the same three colours, in the same order, as Stacked.
                aSb.Append("<table class=\"rows\"><tr class=\"th\"><td></td><td><span class=\"dot\" style=\"background:" + "#008B5C" + "\"></span>" + DashboardHandout.E(T.Or("lblConverted", "Omgezet")) + " &nbsp; <span class=\"dot\" style=\"background:" + "#C48225" + "\"></span>" + DashboardHandout.E(T.Or("lblPending", "Lopend")) + " &nbsp; <span class=\"dot\" style=\"background:" + "#C8393A" + "\"></span>" + DashboardHandout.E(T.Or("lblLost", "Verloren")) + "</td>" +
                    "<td class=\"num\">" + DashboardHandout.E(T.Or("lblConverted", "Omgezet")) + "</td><td class=\"num\">" + DashboardHandout.E(T.Or("lblPending", "Lopend")) + "</td><td class=\"num\">" + DashboardHandout.E(T.Or("lblLost", "Verloren")) + "</td><td class=\"num\">" + DashboardHandout.E(T.Or("lbltotal", "Totaal")) + "</td><td class=\"num\">" + DashboardHandout.E(T.Or("lblConversion", "Conversie")) + "</td></tr>");
                foreach (var aR in aOutcomes) {
                    // Per-source conversion is Pct(Converted, Total) of that row.
                    aSb.Append("<tr><td class=\"label\">" + DashboardHandout.E(aR.Label) + "</td><td class=\"barcell\">" + LeadsDashboardHandout.Stacked(aR, aMax) + "</td><td class=\"num\">" + aR.Converted.ToString("N0") + "</td><td class=\"num\">" + aR.Pending.ToString("N0") + "</td><td class=\"num\">" + aR.Lost.ToString("N0") + "</td>" +
                        "<td class=\"num strong\">" + aR.Total.ToString("N0") + "</td><td class=\"num\">" + DashboardHandout.Pct(aR.Converted, aR.Total) + "</td></tr>");
                }
                aSb.Append("</table>");
            }
            DashboardHandout.CardEnd(aSb);

            DashboardHandout.TwoBegin(aSb);
            DashboardHandout.CardBegin(aSb, T.Or("lblHomeConversionPerSalesperson", "Conversie per verkoper"), T.Or("lblHomeShareOfLeadsSignedUp", "Deel van de leads dat inschreef"));
            // Each entry holds name, lead count, converted count and conversion percent (0 to
            // 100). Bar takes a fraction, so 42.5 becomes 0.425.
            if (aVm.SalespeopleData.Count == 0) DashboardHandout.NoData(aSb); else {
                aSb.Append("<table class=\"rows\"><tr class=\"th\"><td></td><td class=\"num\">" + DashboardHandout.E(T.Or("lblLeads", "Leads")) + "</td><td class=\"num\">" + DashboardHandout.E(T.Or("lblConverted", "Omgezet")) + "</td><td></td><td class=\"num\">%</td></tr>");
                foreach (var aS in aVm.SalespeopleData)
                    aSb.Append("<tr><td class=\"label\">" + DashboardHandout.E(aS.Item1) + "</td><td class=\"num\">" + aS.Item2.ToString("N0") + "</td><td class=\"num\">" + aS.Item3.ToString("N0") + "</td><td class=\"barcell small\">" + DashboardHandout.Bar(aS.Item4 / 100.0, "#008B5C", 10) + "</td><td class=\"num strong\">" + aS.Item4.ToString("0.0") + "%</td></tr>");
                aSb.Append("</table>");
            }
            DashboardHandout.CardEnd(aSb);
            DashboardHandout.TwoMiddle(aSb);
            DashboardHandout.CardBegin(aSb, T.Or("lblAppointmentFollowThrough", "Opvolging afspraken"), aVm.FollowThroughSub);
            if (aVm.FollowThroughData.Count == 0) DashboardHandout.NoData(aSb); else {
                aSb.Append("<table class=\"rows\">");
                // Shows Item2 against Item3 as "x / y", with Item4 as the percent bar; the same
                // divide-by-100 applies.
                foreach (var aS in aVm.FollowThroughData)
                    aSb.Append("<tr><td class=\"label\">" + DashboardHandout.E(aS.Item1) + "</td><td class=\"num muted\">" + aS.Item2.ToString("N0") + " / " + aS.Item3.ToString("N0") + "</td><td class=\"barcell small\">" + DashboardHandout.Bar(aS.Item4 / 100.0, "#0078D4", 10) + "</td><td class=\"num strong\">" + aS.Item4.ToString("0.0") + "%</td></tr>");
                aSb.Append("</table>");
            }
            DashboardHandout.CardEnd(aSb);
            DashboardHandout.TwoEnd(aSb);

            DashboardHandout.CardBegin(aSb, T.Or("lblAvgTimeToFirstAction", "Gem. tijd tot eerste actie"), T.Or("lblHomeHoursPerMonth", "In uren, per maand"));
            // Translatable format with one placeholder for the hours; "0.#" prints 4.0 as "4" and
            // 2.5 as "2.5".
            string aHours = T.Or("lblHoursShort", "{0} u");
            aSb.Append(DashboardHandout.Columns(aVm.FirstActionLabels, aVm.FirstActionValues, v => string.Format(aHours, v.ToString("0.#")), "#C48225", 260, true));
            DashboardHandout.CardEnd(aSb);

            // Closes the document and returns the complete HTML string.
            return DashboardHandout.End(aSb);
        }

        // gestapelde balk van een rij: omgezet (groen) | lopend (oranje) | verloren (rood), breedtes t.o.v. het grootste totaal
        private static string Stacked(LeadOutcomeRow r, int aMax) {
            // Segment width as a percentage of aMax, for example 30 of 120 gives "25%". Invariant
            // culture keeps the decimal point valid in CSS. It is only called after the guard
            // below, so aMax is never zero here.
            string P(int n) => ((n * 100.0) / aMax).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + "%";
            // With no positive maximum there is nothing to scale against, so no bar is drawn.
            if (aMax <= 0) return string.Empty;
            // The three segments sit inline in a no-wrap track with font-size 0, so no gaps appear
            // between them. A row smaller than the maximum leaves the rest of the track empty.
            return "<div class=\"track\" style=\"height:12px;white-space:nowrap;font-size:0\"><div style=\"display:inline-block;height:12px;width:" + P(r.Converted) + ";background:#008B5C\"></div><div style=\"display:inline-block;height:12px;width:" + P(r.Pending) + ";background:#C48225\"></div><div style=\"display:inline-block;height:12px;width:" + P(r.Lost) + ";background:#C8393A\"></div></div>";
        }

        // sleutelcijfers: grootste bron, best converterende bron, grootste uitval in de funnel,
        // hoogste conversie per verkoper en de vorige maand t.o.v. de maand ervoor
        private static List<string> Points(LeadsDashboardViewModel aVm) {
            // Each sentence is added only when its figures qualify, so the list can be shorter
            // than five or empty.
            var aP = new List<string>();
            try {
                // The first source entry is reported as the top source; its Item3 is printed as a
                // whole percent.
                if (aVm.SourceData.Count > 0) { var aT = aVm.SourceData[0]; aP.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutTopSource", "Grootste bron: {0} met {1} leads ({2} van het totaal).")), DashboardHandout.B(aT.Item1), aT.Item2.ToString("N0"), aT.Item3.ToString("0") + "%")); }
                // Only sources with at least 5 leads compete; the highest converted ratio wins,
                // and ties go to the larger total. For example, 4 of 5 (80%) beats 6 of 10 (60%).
                var aBestOut = aVm.Outcomes.Where(r => r.Total >= 5).OrderByDescending(r => (double)r.Converted / r.Total).ThenByDescending(r => r.Total).FirstOrDefault();
                // Skipped when even the best source converted nothing.
                if (aBestOut != null && aBestOut.Converted > 0) aP.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutBestSource", "Best converterende bron: {0}, {1} van {2} leads omgezet ({3}).")), DashboardHandout.B(aBestOut.Label), aBestOut.Converted.ToString("N0"), aBestOut.Total.ToString("N0"), DashboardHandout.Pct(aBestOut.Converted, aBestOut.Total)));
                var aFun = aVm.Funnel.ToList();
                int aDrop = -1; double aDropOff = 0;
                // aGone is the fraction lost between consecutive stages, and steps after an empty
                // stage are skipped. For example, 200 to 150 gives 0.25 and 150 to 60 gives 0.6,
                // so the second step wins; strict > keeps the earlier step on ties.
                for (int i = 1; i < aFun.Count; i++) if (aFun[i - 1].Count > 0) { var aGone = 1 - (double)aFun[i].Count / aFun[i - 1].Count; if (aGone > aDropOff) { aDropOff = aGone; aDrop = i; } }
                // aDrop stays -1 unless some step loses a positive share. Stage labels are
                // lowercased so they read inside the sentence.
                if (aDrop > 0) aP.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutBiggestDrop", "Grootste uitval tussen {0} en {1}: {2} van de leads gaat daar verloren.")), DashboardHandout.B(aFun[aDrop - 1].Label.ToLower(System.Globalization.CultureInfo.CurrentCulture)), DashboardHandout.B(aFun[aDrop].Label.ToLower(System.Globalization.CultureInfo.CurrentCulture)), (aDropOff * 100).ToString("0") + "%"));
                // Only salespeople with at least 5 leads compete, ranked by conversion percent.
                var aBestSp = aVm.SalespeopleData.Where(p => p.Item2 >= 5).OrderByDescending(p => p.Item4).FirstOrDefault();
                // When no one qualifies, FirstOrDefault yields a default entry whose Item1 is
                // null, and this check skips the sentence.
                if (aBestSp.Item1 != null && aBestSp.Item3 > 0) aP.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutTopSalesperson", "Hoogste conversie per verkoper: {0} met {1} ({2} van {3} leads).")), DashboardHandout.B(aBestSp.Item1), aBestSp.Item4.ToString("0.0") + "%", aBestSp.Item3.ToString("N0"), aBestSp.Item2.ToString("N0")));
                var aMonths = aVm.NewLeadsValues;
                // Uses the second-to-last month as "last month", because the final month is still
                // running. It needs three months, and the earlier month must be non-zero to divide
                // by.
                if (aMonths.Count >= 3 && aMonths[aMonths.Count - 3] > 0) {
                    double aCur = aMonths[aMonths.Count - 2], aPrior = aMonths[aMonths.Count - 3];
                    // Percentage change, for example a prior month of 40 with 50 gives +25%, and
                    // 30 gives −25%.
                    double aDelta = (aCur - aPrior) / aPrior * 100;
                    aP.Add(string.Format(DashboardHandout.E(T.Or("msgHandoutLastMonth", "Vorige maand ({0}): {1} nieuwe leads, {2} t.o.v. de maand ervoor.")), DashboardHandout.E(aVm.NewLeadsLabels[aMonths.Count - 2]), DashboardHandout.B(aCur.ToString("N0")), (aDelta >= 0 ? "+" : "−") + Math.Abs(aDelta).ToString("0") + "%"));
                }
            }
            catch (Exception aEx) { DebugLog.Warn("leadshandout: key points: " + aEx, "Sales"); }
            return aP;
        }

    }//LeadsDashboardHandout
}//TorveNo
