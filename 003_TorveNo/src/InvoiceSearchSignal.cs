/*
 * Two helpers for the invoice search view. InvoiceSearchSignal relays the static ShellLinks
 * invoice-changed and invoice-removed events to a view it holds only weakly, so the subscription
 * does not keep the view alive. The first event after the view is gone unsubscribes the relay.
 * InvoiceSearchChart sets up the day, week, month and year mode buttons with month preselected.
 * Its Fill method groups rows by ValidFrom date into period buckets and sends a revenue series and
 * a count series to the chart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
    /// <summary>
    /// Holding the view weakly lets it be collected even while the static ShellLinks events keep
    /// this relay reachable.
    /// </summary>
    internal sealed class InvoiceSearchSignal
    {
        private readonly WeakReference<InvoiceSearchView> _view;

        private InvoiceSearchSignal(InvoiceSearchView aView)
        {
            _view = new WeakReference<InvoiceSearchView>(aView);
        }

        public static void Attach(InvoiceSearchView aView)
        {
            // The relay is referenced only by its two event subscriptions.
            var lSignal = new InvoiceSearchSignal(aView);
            ShellLinks.InvoiceChanged += lSignal.Changed;
            ShellLinks.InvoiceRemoved += lSignal.Removed;
        }

        /// <summary>
        /// Once the view is gone, the next incoming event unsubscribes the relay so it can be
        /// collected as well.
        /// </summary>
        private void Changed(int aId)
        {
            InvoiceSearchView lView;
            if (_view.TryGetTarget(out lView))
                lView.OnInvoiceChanged(aId);
            else
                Detach();
        }

        private void Removed(int aId)
        {
            InvoiceSearchView lView;
            if (_view.TryGetTarget(out lView))
                lView.OnInvoiceRemoved(aId);
            else
                Detach();
        }

        private void Detach()
        {
            // Removing by method group works because delegates compare equal by target and method.
            ShellLinks.InvoiceChanged -= Changed;
            ShellLinks.InvoiceRemoved -= Removed;
        }
    }

    internal static class InvoiceSearchChart
    {
        /// <summary>
        /// Mode indices are 0 day, 1 week, 2 month and 3 year, matching the order passed to
        /// SetModes and the switches in Fill.
        /// </summary>
        public const int ModeMonth = 2;

        public static void Init(SearchChartPanel aPanel)
        {
            aPanel.SetModes(new[]
            {
                T.Or("lblday", "Dag"),
                T.Or("lblweek", "Week"),
                T.Or("lblmonth", "Maand"),
                T.Or("lblyear", "Jaar"),
            });

            // Checks the third radio button in the panel's first child row, if such a row exists,
            // so month mode starts selected.
            if (aPanel.Children.Count > 0 && aPanel.Children[0] is Panel lRow)
            {
                RadioButton lMonth = lRow.Children.OfType<RadioButton>().ElementAtOrDefault(ModeMonth);
                if (lMonth != null) lMonth.IsChecked = true;
            }
        }

        public static void Fill(SearchBarChart aChart, IEnumerable<InvoiceSearchRow> aRows, int aMode)
        {
            // Rows without ValidFrom are left out of the chart.
            var lRows = aRows.Where(r => r.ValidFrom.HasValue).ToList();

            var lLabels = new List<string>();
            if (lRows.Count == 0)
            {
                // With no dated rows the chart gets empty labels and no series.
                aChart.SetData(lLabels, new SearchChartSeries[0], false);
                return;
            }

            // The range uses dates only, so the time of day never shifts a bucket.
            DateTime lFrom = lRows.Min(r => r.ValidFrom.Value).Date;
            DateTime lTo = lRows.Max(r => r.ValidFrom.Value).Date;

            var lBucketStarts = new List<DateTime>();
            switch (aMode)
            {
                case 0:
                    for (DateTime d = lFrom; d <= lTo; d = d.AddDays(1))
                        lBucketStarts.Add(d);
                    break;

                case 1:
                    // Weeks are 7-day steps from the earliest date, not calendar weeks.
                    for (DateTime d = lFrom; d <= lTo; d = d.AddDays(7))
                        lBucketStarts.Add(d);
                    break;

                case 3:
                    for (int y = lFrom.Year; y <= lTo.Year; y++)
                        lBucketStarts.Add(new DateTime(y, 1, 1));
                    break;

                default:
                    // Month mode and any unknown mode value use calendar months, starting on the
                    // first of lFrom's month.
                    for (DateTime d = new DateTime(lFrom.Year, lFrom.Month, 1); d <= lTo; d = d.AddMonths(1))
                        lBucketStarts.Add(d);
                    break;
            }

            var lOmzet = new decimal[lBucketStarts.Count];
            var lAantal = new int[lBucketStarts.Count];

            foreach (InvoiceSearchRow lRow in lRows)
            {
                DateTime d = lRow.ValidFrom.Value.Date;

                int lIndex;
                switch (aMode)
                {
                    case 0: lIndex = (int)(d - lFrom).TotalDays; break;
                    // Example, week: with lFrom on 1 Jan, a row on 15 Jan gives 14 / 7 = index 2.
                    case 1: lIndex = (int)(d - lFrom).TotalDays / 7; break;
                    case 3: lIndex = d.Year - lFrom.Year; break;
                    // Example, month: with lFrom 20 Nov 2023, a row on 3 Feb 2024 gives 1*12 +
                    // (2-11) = 3, the bucket after Nov, Dec and Jan.
                    default: lIndex = (d.Year - lFrom.Year) * 12 + (d.Month - lFrom.Month); break;
                }

                // Indices outside the bucket list are skipped instead of throwing.
                if (lIndex < 0 || lIndex >= lBucketStarts.Count) continue;

                lOmzet[lIndex] += lRow.Amount;
                lAantal[lIndex]++;
            }

            bool lOneYear = lFrom.Year == lTo.Year;
            foreach (DateTime lStart in lBucketStarts)
            {
                switch (aMode)
                {
                    case 0: lLabels.Add(lStart.ToString("dd/MM", System.Globalization.CultureInfo.InvariantCulture)); break;
                    case 1: lLabels.Add(lStart.ToString("dd/MM", System.Globalization.CultureInfo.InvariantCulture)); break;
                    case 3: lLabels.Add(lStart.Year.ToString(System.Globalization.CultureInfo.InvariantCulture)); break;
                    // Month labels use the full month name when all rows fall in one year, and
                    // otherwise a short month with a two-digit year, in the current culture.
                    default: lLabels.Add(lStart.ToString(lOneYear ? "MMMM" : "MMM yy", System.Globalization.CultureInfo.CurrentCulture)); break;
                }
            }

            // The count series names the Good brush resource and carries a fixed green brush as
            // fallback.
            var lSeries = new[]
            {
                new SearchChartSeries
                {
                    // Revenue is rounded to whole units away from zero, so 12.5 becomes 13 and
                    // -12.5 becomes -13.
                    Name = T.Or("lblrevenue", "Omzet"),
                    Values = lOmzet.Select(a => (int)Math.Round(a, MidpointRounding.AwayFromZero)).ToArray(),
                },
                new SearchChartSeries
                {
                    Name = T.Or("lblcount", "Aantal"),
                    BrushKey = "Good",
                    Fallback = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Color.FromRgb(33, 140, 80)),
                    Values = lAantal,
                },
            };

            aChart.SetData(lLabels, lSeries, true);
        }
    }
}
