/*
 * Builds the printable HTML presence sheet for one employee over a period, all appended to one
 * StringBuilder that DashboardHandout.Begin opens and DashboardHandout.End closes. BuildHtml
 * narrows open-ended period bounds to the dates of the rows, groups the rows per check-in day with
 * their summed worked time, and writes four KPI tiles. It then writes either a no-data card or, in
 * order, the hours chart and the registrations table. Chart and Registrations only append to the
 * builder handed to them, so their call order is the order they appear on the sheet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace TorveNo
{
  /// <summary>Bouwt de afdrukbare aanwezighedenfiche (HTML) van een medewerker over een periode.</summary>
  internal static class EmployeePresenceHandout
  {
    public static string ReportName => T.Or("TabPresent", "Aanwezigheden");


    public static string BuildHtml(Drabezo.TorveNo.BusinessLayer.ConnectedUser aUser, string aName, DateTime aFrom, DateTime aTo, IList<EmployeePresencePrintLine> aRows)
    {
      // A null list is treated as empty so the counts below work; Min and Max are only reached
      // when Count > 0 because they throw on an empty sequence.
      aRows = aRows ?? new List<EmployeePresencePrintLine>();
      // '-oneindig-' is een sentinel: toon het effectieve bereik in de koptekst.
      if (aRows.Count > 0 && aFrom <= PeriodSelection.MinDate)
      {
        // Only CheckIn dates are used, so a session checked out after midnight does not push the
        // shown range to the next day.
        aFrom = aRows.Min(r => r.CheckIn).Date;
      }

      if (aRows.Count > 0 && aTo >= PeriodSelection.MaxDate)
      {
        aTo = aRows.Max(r => r.CheckIn).Date;
      }

      // aTo can fall before aFrom when aTo was open-ended and every check-in lies before a fixed
      // aFrom; clamping keeps the header range and the chart's day loop to at least one day.
      if (aTo < aFrom)
      {
        aTo = aFrom;
      }

      // A single day is shown with its weekday; longer periods are shown as a "from – to" range,
      // formatted in the current culture.
      string tPeriod = aFrom.Date == aTo.Date ? aFrom.ToString("dddd d MMMM yyyy") : aFrom.ToString("d MMMM yyyy") + " – " + aTo.ToString("d MMMM yyyy");
      StringBuilder h = DashboardHandout.Begin(aUser, ReportName, tPeriod, aName, false);

      // Only days with at least one check-in appear; open rows add zero to a day's total, and a
      // session spanning midnight counts entirely on its check-in day.
      List<(DateTime Day, List<EmployeePresencePrintLine> Rows, TimeSpan Worked)> tDays = aRows.GroupBy(r => r.CheckIn.Date).OrderBy(g => g.Key).Select(g => (g.Key, Rows: g.OrderBy(r => r.CheckIn).ToList(), Worked: Sum(g.Select(r => r.Worked)))).ToList();
      TimeSpan tTotal = Sum(tDays.Select(d => d.Worked));
      // A day with only open sessions has zero worked time, so it is not counted here and does not
      // lower the average below.
      int tDaysActive = tDays.Count(d => d.Worked > TimeSpan.Zero);
      int tOpenCount = aRows.Count(r => r.IsOpen);
      // On an empty list this yields the default tuple with a zero Worked value, which makes the
      // longest-day tile show "-".
      var tLongest = tDays.OrderByDescending(d => d.Worked).FirstOrDefault();

      DashboardHandout.KpisBegin(h);
      DashboardHandout.Kpi(h, T.Or("lblWorked", "Gewerkt"), Hm(tTotal), aRows.Count.ToString() + " " + T.Or("lblRegistrations", "registraties"), "#0078D4");
      // The average divides total ticks by the active days, e.g. 17:30 over 2 days gives 8:45; the
      // check on tDaysActive avoids a division by zero.
      DashboardHandout.Kpi(h, T.Or("lblDaysWorked", "Dagen gewerkt"), tDaysActive.ToString(), tDaysActive > 0 ? string.Format(T.Or("lblAveragePerDay", "gemiddeld {0} per dag"), Hm(TimeSpan.FromTicks(tTotal.Ticks / tDaysActive))) : "-", "#1F2328");
      DashboardHandout.Kpi(h, T.Or("lblLongestDay", "Langste dag"), tLongest.Worked > TimeSpan.Zero ? Hm(tLongest.Worked) : "-", tLongest.Worked > TimeSpan.Zero ? tLongest.Day.ToString("ddd d/MM") : "-", "#1F2328");
      DashboardHandout.Kpi(h, T.Or("lblNotCheckedOut", "Niet uitgeklokt"), tOpenCount.ToString(), T.Or("lblCountsAsZero", "tellen als 0:00"), tOpenCount > 0 ? "#C48225" : "#1F2328");
      DashboardHandout.KpisEnd(h);

      // Without rows the sheet gets only the KPIs and an empty registrations card, and no chart or
      // table is written.
      if (aRows.Count == 0)
      {
        DashboardHandout.CardBegin(h, T.Or("lblRegistrationsTitle", "Registraties"), tPeriod);
        DashboardHandout.NoData(h);
        DashboardHandout.CardEnd(h);
        return DashboardHandout.End(h);
      }

      Chart(h, aFrom, aTo, tDays.ToDictionary(d => d.Day, d => d.Worked));
      Registrations(h, tDays, aFrom, aTo, tTotal, aRows.Any(r => !string.IsNullOrWhiteSpace(r.Message)));
      return DashboardHandout.End(h);
    }


    /// <summary>Uren per dag, of bij een periode langer dan ~5 weken: per week.</summary>
    private static void Chart(StringBuilder h, DateTime aFrom, DateTime aTo, Dictionary<DateTime, TimeSpan> aPerDay)
    {
      List<string> tLabels = new List<string>();
      List<double> tValues = new List<double>();
      // A span of 35 days or more switches to weekly columns: 1 March to 4 April is 34 days and
      // still gives 35 daily bars, while 1 March to 5 April gives weekly bars.
      bool tPerWeek = (aTo.Date - aFrom.Date).TotalDays >= 35;

      if (!tPerWeek)
      {
        // Every calendar day in the range gets a bar, with 0 hours for days without registrations,
        // so the daily axis has no gaps.
        for (DateTime tDay = aFrom.Date; tDay <= aTo.Date; tDay = tDay.AddDays(1))
        {
          tLabels.Add(tDay.Day.ToString());
          tValues.Add(aPerDay.TryGetValue(tDay, out TimeSpan tWorked) ? tWorked.TotalHours : 0);
        }
      }
      else
      {
        // Weekly columns come only from days that have entries, so a week without registrations
        // gets no column at all.
        foreach (var tWeek in aPerDay.GroupBy(p => Monday(p.Key)).OrderBy(g => g.Key))
        {
          tLabels.Add(T.Or("lblWeekShort", "w") + Week(tWeek.Key).ToString());
          tValues.Add(tWeek.Sum(p => p.Value.TotalHours));
        }
      }

      DashboardHandout.CardBegin(h, tPerWeek ? T.Or("lblHoursPerWeek", "Uren per week") : T.Or("lblHoursPerDay", "Uren per dag"), T.Or("lblHoursChartNote", "gewerkte uren (in- tot uitklokken)"));
      // Zero values get no label; daily values under 10 hours keep one decimal (7.5 stays 7.5),
      // while weekly values and values of 10 or more are rounded (10.25 becomes 10).
      h.Append(DashboardHandout.Columns(tLabels, tValues, v => v <= 0 ? string.Empty : v.ToString(v >= 10 || tPerWeek ? "0" : "0.#"), "#0078D4", 190, false));
      DashboardHandout.CardEnd(h);
    }


    /// <summary>
    /// De registraties per dag (datumkolom alleen op de eerste regel van een dag, dagtotaal
    /// op de laatste) en een weektotaal per week bij een periode over een weekgrens heen.
    /// Open sessies (niet uitgeklokt) tellen als 0:00.
    /// </summary>
    private static void Registrations(StringBuilder h, List<(DateTime Day, List<EmployeePresencePrintLine> Rows, TimeSpan Worked)> aDays, DateTime aFrom, DateTime aTo, TimeSpan aTotal, bool aMessages)
    {
      // Weektotaalregels alleen zolang de periode nog over een weekgrens loopt; bij
      // een volle week is de weektotaalregel gewoon het periodetotaal (niets dubbel).
      bool tWeekGroups = Monday(aFrom) != Monday(aTo);
      // The column count sets the colspan of the week and total rows, so their hours always land
      // under the day-total column, with or without the message column.
      int tCols = aMessages ? 6 : 5;
      h.Append("<h2 class=\"listtitle\">").Append(DashboardHandout.E(T.Or("lblRegistrationsTitle", "Registraties"))).Append("</h2>");
      h.Append("<table class=\"list\"><thead><tr><th class=\"d\">").Append(DashboardHandout.E(T.Or("lblDate", "Datum"))).Append("</th><th>").Append(DashboardHandout.E(T.Or("lblCheckIn", "Check-in"))).Append("</th><th>").Append(DashboardHandout.E(T.Or("lblCheckOut", "Check-out"))).Append("</th><th class=\"r\">").Append(DashboardHandout.E(T.Or("lblDuration", "Duur"))).Append("</th>");
      if (aMessages)
      {
        h.Append("<th>").Append(DashboardHandout.E(T.Or("lblMessage", "Bericht"))).Append("</th>");
      }

      h.Append("<th class=\"r\">").Append(DashboardHandout.E(T.Or("lblDayTotal", "Dagtotaal"))).Append("</th></tr></thead><tbody>");
      for (int i = 0; i < aDays.Count; i++)
      {
        var tDay = aDays[i];
        foreach (EmployeePresencePrintLine tLine in tDay.Rows)
        {
          // The first and last lines of a day are found by reference against that day's sorted
          // list; the date cell is filled only on the first, and the day total only on the last.
          bool tFirst = tLine == tDay.Rows[0];
          bool tLast = tLine == tDay.Rows.Last();
          h.Append("<tr class=\"").Append(tFirst ? "first" : string.Empty).Append("\"><td class=\"d\">");
          if (tFirst)
          {
            h.Append("<b>").Append(DashboardHandout.E(tDay.Day.ToString("ddd"))).Append("</b> ").Append(DashboardHandout.E(tDay.Day.ToString("dd/MM/yyyy")));
          }

          h.Append("</td><td>").Append(tLine.CheckIn.ToString("HH:mm")).Append("</td><td>");
          if (tLine.IsOpen)
          {
            h.Append("<span class=\"open\">").Append(DashboardHandout.E(T.Or("lblNotCheckedOutShort", "niet uitgeklokt"))).Append("</span>");
          }
          else
          {
            h.Append(tLine.CheckOut.Value.ToString("HH:mm"));
            // A check-out on a later date also shows that date, so an overnight session is not
            // read as ending on the check-in day.
            if (tLine.CheckOut.Value.Date != tLine.CheckIn.Date)
            {
              h.Append(" <span class=\"muted\">(").Append(DashboardHandout.E(tLine.CheckOut.Value.ToString("dd/MM"))).Append(")</span>");
            }
          }

          // Open sessions show a muted 0:00, matching the zero they add to the day total.
          h.Append("</td><td class=\"r\">").Append(tLine.IsOpen ? "<span class=\"muted\">0:00</span>" : Hm(tLine.Worked)).Append("</td>");
          if (aMessages)
          {
            h.Append("<td class=\"msg\">").Append(DashboardHandout.E(tLine.Message)).Append("</td>");
          }

          h.Append("<td class=\"r strong\">").Append(tLast ? Hm(tDay.Worked) : string.Empty).Append("</td></tr>");
        }

        // Weektotaal na de laatste dag van elke ISO-week (ma–zo).
        bool tWeekEnds = i == aDays.Count - 1 || Monday(aDays[i + 1].Day) != Monday(tDay.Day);
        // tWeekEnds is true after the last day in the list or when the next listed day starts
        // another Monday-based week.
        if (tWeekGroups && tWeekEnds)
        {
          DateTime tMonday = Monday(tDay.Day);
          // The week sum is taken again from all listed days with the same Monday; because the
          // days are sorted, these are exactly the days printed just before this row.
          TimeSpan tWeek = Sum(aDays.Where(d => Monday(d.Day) == tMonday).Select(d => d.Worked));
          // The label always spans Monday to Sunday, even when the period covers only part of that
          // week.
          h.Append("<tr class=\"week\"><td colspan=\"").Append(tCols - 1).Append("\">").Append(DashboardHandout.E(string.Format(T.Or("lblWeekTotal", "Week {0} · {1} – {2}"), Week(tMonday), tMonday.ToString("dd/MM"), tMonday.AddDays(6).ToString("dd/MM")))).Append("</td><td class=\"r\">").Append(Hm(tWeek)).Append("</td></tr>");
        }
      }

      h.Append("<tr class=\"total\"><td colspan=\"").Append(tCols - 1).Append("\">").Append(DashboardHandout.E(T.Or("lbltotal", "Totaal"))).Append("</td><td class=\"r\">").Append(Hm(aTotal)).Append("</td></tr>");
      h.Append("</tbody></table>");

      // Tabel-CSS (ook herhaalde thead op meerdere pagina's en geen snijden per rij).
      h.Append("<style>").Append(".listtitle{margin:4px 0 8px 0;}").Append(".list{font-size:12.5px;}").Append(".list thead{display:table-header-group;}").Append(".list th{font-size:11px;font-weight:600;color:").Append("#5F6B78").Append(";text-align:left;padding:0 10px 6px 0;border-bottom:1px solid #C9D1D9;}").Append(".list td{padding:4px 10px 4px 0;vertical-align:top;}").Append(".list tr{page-break-inside:avoid;break-inside:avoid;}").Append(".list tr.first td{border-top:1px solid ").Append("#EEF1F4").Append(";}").Append(".list .d{width:24%;white-space:nowrap;}").Append(".list .r{text-align:right;white-space:nowrap;}").Append(".list th.r{text-align:right;}").Append(".list .msg{color:").Append("#5F6B78").Append(";}").Append(".list .open{color:").Append("#C48225").Append(";font-weight:600;}").Append(".list tr.week td{background:#F6F8FA;font-weight:600;color:").Append("#5F6B78").Append(";padding-top:5px;padding-bottom:5px;border-top:1px solid #E3E7EC;}").Append(".list tr.week td:first-child{padding-left:8px;}").Append(".list tr.week td.r{color:").Append("#1F2328").Append(";}").Append(".list tr.total td{font-weight:700;font-size:14px;padding-top:8px;border-top:2px solid ").Append("#1F2328").Append(";}").Append("</style>");
    }


    #region Helpers

    /// <summary>
    /// Seeding the fold with TimeSpan.Zero makes an empty sequence sum to zero instead of throwing.
    /// </summary>
    private static TimeSpan Sum(IEnumerable<TimeSpan> aValues) => aValues.Aggregate(TimeSpan.Zero, (a, b) => a + b);

    /// <summary>
    /// Hours come from the truncated TotalHours, so 26 hours and 5 minutes prints as 26:05 instead
    /// of wrapping past a day.
    /// </summary>
    private static string Hm(TimeSpan t) => ((int)t.TotalHours).ToString() + ":" + t.Minutes.ToString("00");

    /// <summary>Maandag van de kalenderweek van een datum.</summary>
    private static DateTime Monday(DateTime d) => d.Date.AddDays(-((((int)d.DayOfWeek) + 6) % 7));

    /// <summary>ISO-weeknummer.</summary>
    private static int Week(DateTime d) => System.Globalization.CultureInfo.InvariantCulture.Calendar.GetWeekOfYear(Monday(d).AddDays(3), System.Globalization.CalendarWeekRule.FirstFourDayWeek, DayOfWeek.Monday);

    #endregion
  }
}
