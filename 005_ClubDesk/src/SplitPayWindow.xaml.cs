/*
 * Splits a fixed total across payment tenders and returns the non-zero parts as tender and amount
 * pairs. The constructor creates one part per tender. The user enters amounts on a number pad, and
 * AddPart inserts another part of the same tender right after that tender's last part. After each
 * change Refresh recomputes the open remainder, the total minus the sum of all parts, and enables
 * Pay only when the remainder is exactly zero and some part has an amount. Renumber keeps the
 * "(2)", "(3)" labels in step whenever parts are inserted or removed.
 */
using Club_Desk;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Club_Desk
{
    /// <summary>Jedan dio podijeljenog plaćanja: način plaćanja i iznos. Potvrda je
    /// zaključana dok ostatak != 0.</summary>
    public class SplitPartVm : ObservableObject
    {
        private decimal _amount;
        /// <summary>Način plaćanja za ovaj dio.</summary>
        public TenderVm Tender { get; set; }
        public string Name { get { return Tender?.Name; } }
        public string Glyph { get { return Tender?.Glyph; } }
        /// <summary>Redni broj unutar iste rute: "Cash", "Cash (2)", …</summary>
        private int _index = 1;
        public int Index
        {
            get { return _index; }
            set { if (Set(ref _index, value, "Index")) OnPropertyChanged("Label"); }
        }
        /// <summary>
        /// Index 1 shows the bare tender name; the third Cash part reads "Cash (3)".
        /// </summary>
        public string Label { get { return Index <= 1 ? Name : $"{Name} ({Index})"; } }
        public decimal Amount
        {
            get { return _amount; }
            set { if (Set(ref _amount, value, "Amount")) { OnPropertyChanged("AmountFmt"); OnPropertyChanged("HasAmount"); } }
        }
        public bool HasAmount { get { return Amount > 0m; } }
        public string AmountFmt { get { return HasAmount ? Currency.Fmt(Amount) : "—"; } }
    }

    public partial class SplitPayWindow : Window
    {
        private readonly decimal _total;
        private readonly ObservableCollection<SplitPartVm> _parts;
        public List<Tuple<TenderVm, decimal>> Result { get; private set; }

        public SplitPayWindow(decimal total, IEnumerable<TenderVm> tenders)
        {
            InitializeComponent();
            _total = total;
            _parts = new ObservableCollection<SplitPartVm>((tenders ?? Enumerable.Empty<TenderVm>()).Select((TenderVm t) => new SplitPartVm { Tender = t }));
            list.ItemsSource = _parts;
            lblTotal.Text = T.Get("lblTotal") + " " + Currency.Fmt(total);
            Refresh();
        }

        /// <summary>
        /// Recomputed on every read; e.g. a total of 100 with parts of 60 and 50 gives -10, which
        /// Refresh colours "Bad".
        /// </summary>
        private decimal Open { get { return _total - _parts.Sum((SplitPartVm p) => p.Amount); } }

        private void Refresh()
        {
            decimal open = Open;
            lblOpen.Text = Currency.Fmt(open);
            // The colour is a dynamic resource: a zero remainder uses "Good", an overpaid one
            // "Bad", and an amount still owed "Text".
            lblOpen.SetResourceReference(TextBlock.ForegroundProperty, open == 0m ? "Good" : (open < 0m ? "Bad" : "Text"));
            // A non-zero part is also required, so a total of 0 with nothing entered keeps Pay
            // disabled.
            btnPay.IsEnabled = open == 0m && _parts.Any((SplitPartVm p) => p.HasAmount);
            lblPay.Text = (T.Get("lblPay") ?? string.Empty).Trim() + " · " + Currency.Fmt(_total);
        }

        private void Row_Click(object sender, RoutedEventArgs e)
        {
            var p = (sender as FrameworkElement)?.DataContext as SplitPartVm;
            DebugLog.Method($"{p?.Name} · {Currency.Fmt(p?.Amount ?? 0m)} · open {Currency.Fmt(Open)}");
            if (p == null) return;
            AskAmount(p);
        }

        private void AddPart_Click(object sender, RoutedEventArgs e)
        {
            var p = (sender as FrameworkElement)?.DataContext as SplitPartVm;
            DebugLog.Method($"{p?.Name} · open {Currency.Fmt(Open)}");
            if (p == null) return;
            // The anchor is the tender's last existing part, so siblings stay together; clicking
            // the first Cash in [Cash, Cash (2), Card] inserts at index 2.
            int anchor = _parts.IndexOf(_parts.Last((SplitPartVm x) => x.Tender == p.Tender));
            var next = new SplitPartVm { Tender = p.Tender };
            _parts.Insert(anchor + 1, next);
            Renumber();
            // A cancelled or zero entry removes the new part, so no empty extra parts are left
            // behind.
            if (!AskAmount(next) || !next.HasAmount) RemoveExtra(next);
        }

        /// <summary>Predloženi iznos: trenutni iznos reda, inače ostatak (min 0).
        /// false = korisnik je otkazao unos.</summary>
        private bool AskAmount(SplitPartVm p)
        {
            // Example: with a total of 100 and Cash at 60, a new Card part suggests 40; when
            // overpaid, the suggestion is 0.
            decimal eligible = p.HasAmount ? p.Amount : Math.Max(0m, Open);
            var pad = new NumPadWindow(p.Label, NumPadMode.Amount, eligible) { Owner = this };
            if (pad.ShowDialog() != true) return false;
            // Negative input is clamped to 0 and the value is rounded to two decimals with
            // midpoint-to-even, so 12.345 becomes 12.34.
            p.Amount = Math.Max(0m, Math.Round(pad.Value, 2));
            // Only extra parts are dropped when cleared; the first part of each tender stays and
            // shows a dash.
            if (!p.HasAmount && p.Index > 1) RemoveExtra(p);
            Refresh();
            return true;
        }

        private void RemoveExtra(SplitPartVm p)
        {
            _parts.Remove(p);
            Renumber();
            Refresh();
        }

        /// <summary>Ponovni brojevi "(2)", "(3)" unutar svake rute, ovisno o redu.</summary>
        private void Renumber()
        {
            // GroupBy keeps source order within each group, so the numbers follow each part's
            // position in the list.
            foreach (var grp in _parts.GroupBy((SplitPartVm x) => x.Tender))
            {
                int i = 1;
                foreach (SplitPartVm q in grp) q.Index = i++;
            }
        }

        private void Pay_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method(string.Join(" + ", _parts.Where((SplitPartVm p) => p.HasAmount).Select((SplitPartVm p) => p.Name + " " + Currency.Fmt(p.Amount))));
            // Checks the remainder again even though Refresh already disables the button when it
            // is non-zero.
            if (Open != 0m) return;
            // Empty parts are dropped, so Result holds one entry per non-zero part, possibly
            // several for the same tender.
            Result = _parts.Where((SplitPartVm p) => p.HasAmount).Select((SplitPartVm p) => Tuple.Create(p.Tender, p.Amount)).ToList();
            DialogResult = true;
        }

        /// <summary>
        /// Result stays null when the dialog is cancelled.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }
    }
}
