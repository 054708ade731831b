/*
 * Modal dialog that shows the figures of a day state or day close and lets the user pick an output
 * action, which Ask returns. Ask fills the labels through Setup, blocks on ShowDialog, and reads
 * Action back once a button handler has set it and closed the window.
 */
using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    public partial class DayCloseWindow : Window
    {
        /// <summary>
        /// Set only by the button handlers; if the window is closed without a button it keeps its
        /// default value.
        /// </summary>
        internal DayCloseAction Action { get; private set; }

        public DayCloseWindow()
        {
            InitializeComponent();
        }

        private void PrintA4_Click(object sender, RoutedEventArgs e)
        {
            Action = DayCloseAction.PrintA4;
            // Setting DialogResult closes the modal window and makes ShowDialog return true.
            DialogResult = true;
        }

        private void PrintTicket_Click(object sender, RoutedEventArgs e)
        {
            Action = DayCloseAction.PrintTicket;
            DialogResult = true;
        }

        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            Action = DayCloseAction.Pdf;
            DialogResult = true;
        }

        private void Skip_Click(object sender, RoutedEventArgs e)
        {
            Action = DayCloseAction.None;
            // False also closes the window, so skipping and closing both end with ShowDialog
            // returning false.
            DialogResult = false;
        }

        private void Setup(DayStateModel m)
        {
            lblTitle.Text = T.Get(m.IsFinal ? "lblDayCloseTitle" : "lblDayStateTitle");
            lblSub.Text = T.Get("msgDayCloseSub", m.PosPointName, m.ReportNo, "");
            lblTurnover.Text = Currency.Fmt(m.TotalAmount);
            lblTickets.Text = m.TicketCount.ToString();
            lblExpected.Text = Currency.Fmt(m.ExpectedCash);
            // Counted cash and its difference are shown only when cash was counted. The difference
            // gets the "Good" brush only when it is exactly zero; 0.50 over or 0.50 under both get
            // "Bad".
            if (m.CountedCash.HasValue)
            {
                lblCounted.Text = Currency.Fmt(m.CountedCash.Value);
                lblDiff.Text = Currency.Fmt(m.CashDifference);
                lblDiff.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty,
                    m.CashDifference == 0m ? "Good" : "Bad");
            }
            else
            {
                // Chained assignment collapses all four labels and their captions at once.
                lblCountedCap.Visibility =
                    lblCounted.Visibility =
                    lblDiffCap.Visibility =
                    lblDiff.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>Toont de popup modaal · geeft de gekozen actie terug (None bij Overslaan of sluiten).</summary>
        internal static DayCloseAction Ask(Window owner, DayStateModel m)
        {
            DebugLog.Method(m?.ReportNo ?? "", "Ask");
            // A null model returns None without ever showing the window.
            if (m == null) return DayCloseAction.None;
            var w = new DayCloseWindow();
            // WPF refuses an owner window that has not been shown yet, so the owner is set only
            // while it is visible.
            if (owner != null && owner.IsVisible) w.Owner = owner;
            // Labels must be filled before ShowDialog, because that call blocks until the dialog
            // closes.
            w.Setup(m);
            w.ShowDialog();
            DebugLog.Ui("dagafsluiting " + m.ReportNo + " => " + w.Action, "DayCloseWindow");
            return w.Action;
        }
    }
}
