/*
 * Shows a filterable list of articles and passes each clicked one to the caller. The constructor
 * builds the full row list once. It takes the connected user's active POS items, or only vouchers
 * when voucherOnly is set, and uses a fixed sample list when no user is given. Each change to the
 * filter box rebinds the displayed rows from that list. A click hands the row and its amount to
 * the onPick callback, first asking for the amount on a numeric pad when the row needs one. The
 * outcome appears in a status panel, and the window stays open until Close is pressed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>Een rij in <see cref="ArticlePickerWindow"/>; <see cref="PriceFmt"/> voor de tegel.</summary>
    public class ArticleRowVm
    {
        /// <summary>
        /// Null for the sample rows built when no connected user is given.
        /// </summary>
        public PosItem Item { get; set; }
        public string Name { get; set; }
        public decimal Price { get; set; }
        public bool AskPrice { get; set; }
        public bool Disabled { get; set; }
        /// <summary>
        /// Disabled takes precedence over AskPrice, so an excluded free-price row still shows "Al
        /// toegevoegd" rather than "prijs?".
        /// </summary>
        public string PriceFmt { get => Disabled ? "Al toegevoegd" : (AskPrice ? "prijs?" : Currency.Fmt(Price)); }
    }

    /// <summary>
    /// Artikel kiezen voor het actieve lid. Filterbalk erboven, klik per artikel (vraagt bij
    /// vrije-prijsartikelen om het bedrag). De kiezer blijft open tot er op sluiten gedrukt wordt.
    /// </summary>
    public partial class ArticlePickerWindow : Window
    {
        private readonly Action<ArticleRowVm, decimal> _onPick;
        private readonly bool _layoutPick;
        /// <summary>
        /// Filled only in the constructor; ApplyFilter reads it and never changes it.
        /// </summary>
        private readonly List<ArticleRowVm> _all = new List<ArticleRowVm>();

        /// <param name="excludeIds">Item-ids die al toegevoegd zijn: zichtbaar maar grijs en niet
        /// aan te klikken.</param>
        public ArticlePickerWindow(ConnectedUser cu, Action<ArticleRowVm, decimal> onPick, ISet<int> excludeIds = null, bool layoutPick = false, bool voucherOnly = false)
        {
            InitializeComponent();
            _onPick = onPick;
            _layoutPick = layoutPick;
            // Focus goes to the filter once the window is shown, so typing narrows the list
            // straight away.
            Loaded += (s, e) => txtFilter.Focus();
            if (layoutPick)
                lblSubtitle.Text = T.Get("msgFilterTapArticleForTab");
            // Checked after layoutPick, so when both flags are set the voucher subtitle wins.
            if (voucherOnly)   // verkoop vanuit 'Vouchers': alleen echte cadeaubon-artikelen kiezen
                lblSubtitle.Text = T.Get("msgFilterTapArticleForVoucher");
            if (cu != null)
            {
                try
                {
                    foreach (var i in cu.PosItems.List)
                    {
                        // Null and inactive items never get a row.
                        if (i == null || !i.Active)
                            continue;
                        if (voucherOnly && !i.Voucher)
                            continue;
                        // Excluded ids still get a row, kept visible but disabled; a null
                        // excludeIds disables nothing.
                        _all.Add(new ArticleRowVm
                        {
                            Item = i,
                            Name = i.ShortDescription,
                            Price = i.TotalCost,
                            // Producttabblad: nooit om een prijs vragen; TotalCost -1 = vrije prijs.
                            AskPrice = !_layoutPick && (i.AskPrice || i.TotalCost == decimal.MinusOne),
                            Disabled = excludeIds != null && excludeIds.Contains(i.Id)
                        });
                    }
                }
                catch
                {
                    // Artikelenlijst niet beschikbaar — de lijst blijft zoals ze is.
                }
            }
            else
            {
                // Sample rows for running without a connection; with layoutPick the first and
                // sixth are disabled, and the massage row asks for its price.
                _all.Add(new ArticleRowVm { Name = "Cappuccino", Price = 2.8m, Disabled = _layoutPick });
                _all.Add(new ArticleRowVm { Name = "Cola Zero", Price = 2.5m });
                _all.Add(new ArticleRowVm { Name = "Eiwitshake", Price = 4m });
                _all.Add(new ArticleRowVm { Name = "Handdoek huur", Price = 1.5m });
                _all.Add(new ArticleRowVm { Name = "Massage 25'", Price = 0m, AskPrice = true });
                _all.Add(new ArticleRowVm { Name = "Proteïnereep", Price = 3.2m, Disabled = _layoutPick });
                _all.Add(new ArticleRowVm { Name = "Spa water", Price = 2.2m });
            }
            // Also reached when loading the items threw, because the catch leaves the list empty.
            if (voucherOnly && _all.Count == 0)
                lblSubtitle.Text = T.Get("msgNoVoucherArticles");
            ApplyFilter();
        }

        private void Filter_TextChanged(object sender, TextChangedEventArgs e) => ApplyFilter();

        private void ApplyFilter()
        {
            DebugLog.Method("filter '" + (txtFilter.Text ?? string.Empty).Trim() + "'");
            string f = (txtFilter.Text ?? string.Empty).Trim();
            // An empty filter binds the full list itself; otherwise a new list holds rows whose
            // Name contains the text, ignoring case, so "cola" matches "Cola Zero" and rows
            // without a name drop out.
            icArticles.ItemsSource = f.Length == 0
                ? (IEnumerable<ArticleRowVm>)_all
                : _all.Where(a => a.Name != null && a.Name.IndexOf(f, StringComparison.OrdinalIgnoreCase) >= 0).ToList();
        }

        private void Article_Click(object sender, RoutedEventArgs e)
        {
            // The row travels in the clicked element's Tag; anything else gives null and the click
            // is ignored.
            var a = (sender as FrameworkElement)?.Tag as ArticleRowVm;
            DebugLog.Method("item " + (a?.Item?.Id ?? 0) + " · " + a?.Name + " · " + Currency.Fmt(a?.Price ?? 0m));
            if (a == null || a.Disabled)  // al toegevoegd
                return;
            decimal amount = a.Price;
            // The pad starts at 0; cancelling it returns before the callback and without any
            // feedback.
            if (a.AskPrice)
            {
                var dlg = new NumPadWindow("Bedrag · " + a.Name, NumPadMode.Amount, 0m) { Owner = this };
                if (dlg.ShowDialog() != true)
                    return;
                amount = dlg.Value;
            }
            try
            {
                // With no callback given, nothing is invoked but the success message still
                // appears.
                _onPick?.Invoke(a, amount);
            }
            catch (Exception ex)
            {
                // A throwing callback shows its message as a warning and the picker stays open for
                // another try.
                Feedback(T.Get("msgFailedReason", ex.Message), false);
                return;
            }
            Feedback(T.Get("msgAddedItem", a.Name, Currency.Fmt(amount)), true);
        }

        /// <summary>Status onder de lijst — de kiezer blijft open na een tik.</summary>
        private void Feedback(string aMessage, bool aOk)
        {
            lblAdded.Text = aMessage;
            icoAdded.Text = aOk ? "\uF0BE" : "\uE88E";
            // The border and both text foregrounds share one resource key, and the background uses
            // its Soft variant; resource references follow the brushes if the resources change.
            string brush = aOk ? "Good" : "Warn";
            pnlAdded.SetResourceReference(Border.BackgroundProperty, aOk ? "GoodSoft" : "WarnSoft");
            pnlAdded.SetResourceReference(Border.BorderBrushProperty, brush);
            icoAdded.SetResourceReference(TextBlock.ForegroundProperty, brush);
            lblAdded.SetResourceReference(TextBlock.ForegroundProperty, brush);
            pnlAdded.Visibility = Visibility.Visible;
        }

        private void Close_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult throws when the window was not opened with ShowDialog, so Close
            // is the fallback.
            try { DialogResult = true; }  // sluiten is "klaar"
            catch (InvalidOperationException) { Close(); }
        }
    }
}
