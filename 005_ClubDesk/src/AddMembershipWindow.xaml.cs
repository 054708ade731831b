/*
 * Shows a filterable set of purchasable cards grouped by Kind and hands the chosen card's Tag and
 * Price back through DialogResult. The constructor picks a starting kind, then SyncTabs and
 * ApplyFilter draw the first view. Tab clicks and search typing update _kind or _search and re-run
 * ApplyFilter, which rebuilds the list that is shown. A card click copies its values into
 * SelectedSub and SelectedPrice before closing with true, so callers should read them only after
 * ShowDialog returns true.
 */
using Club_Desk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace Club_Desk
{
    /// <summary>Karta jednog paketa za odabir u Add Membership modalu.</summary>
    public class SubCardVm
    {
        public string Title { get; set; }
        public string Badge { get; set; }
        public string PriceFmt { get; set; }
        public decimal Price { get; set; }
        /// <summary>
        /// Matched by exact string against the window's current kind; a card with any other value
        /// still appears when the kind is "all".
        /// </summary>
        public string Kind { get; set; }             // sub · visits · cost
        public object Tag { get; set; }
        /// <summary>Popust: izvorna cijena i naljepnica popusta.</summary>
        public string OriginalPriceFmt { get; set; }
        public bool HasDiscount { get; set; }
        public string DiscountBadge { get; set; }
        public bool HasDiscountBadge => !string.IsNullOrEmpty(DiscountBadge);
    }

    /// <summary>Add Membership modal: karte po vrsti, zadano pretplate.</summary>
    public partial class AddMembershipWindow : Window
    {
        private readonly List<SubCardVm> _all;
        private string _kind = "sub";
        private string _search = "";

        public object SelectedSub { get; private set; }
        public decimal SelectedPrice { get; private set; }

        public AddMembershipWindow(List<SubCardVm> rows)
        {
            InitializeComponent();
            _all = rows ?? new List<SubCardVm>();
            // Falls back to visits, then cost, when no subscription card exists; if none of the
            // three kinds exists, _kind stays "sub" and the empty label is shown.
            if (!_all.Any((SubCardVm c) => c.Kind == "sub"))
            {
                if (_all.Any((SubCardVm c) => c.Kind == "visits")) _kind = "visits";
                else if (_all.Any((SubCardVm c) => c.Kind == "cost")) _kind = "cost";
            }
            // Must run before the first filter so the toggle states match the chosen _kind.
            SyncTabs();
            ApplyFilter();
        }

        private void SyncTabs()
        {
            tabSub.IsChecked = _kind == "sub";
            tabVisits.IsChecked = _kind == "visits";
            tabCost.IsChecked = _kind == "cost";
            tabAll.IsChecked = _kind == "all";
        }

        private void Tab_Click(object sender, RoutedEventArgs e)
        {
            DebugLog.Method("kind " + ((sender as FrameworkElement)?.Tag as string));
            var btn = sender as ToggleButton;
            // A sender that is not a ToggleButton, or one without a string Tag, selects "all".
            _kind = (btn?.Tag as string) ?? "all";
            // A ToggleButton click flips its own IsChecked, so without this, clicking the active
            // tab would leave no tab checked.
            foreach (ToggleButton t in new[] { tabSub, tabVisits, tabCost, tabAll }) t.IsChecked = (t == btn);
            ApplyFilter();
        }

        private void Search_TextChanged(object sender, TextChangedEventArgs e)
        {
            DebugLog.Method("q '" + (txtSearch.Text ?? string.Empty).Trim() + "'");
            // Stored untrimmed; ApplyFilter trims when matching, so whitespace-only text disables
            // the search filter.
            _search = txtSearch.Text ?? string.Empty;
            ApplyFilter();
        }

        private void ApplyFilter()
        {
            DebugLog.Method("kind " + _kind + " · q '" + (_search ?? string.Empty).Trim() + "'");
            IEnumerable<SubCardVm> shown = _all;
            if (_kind != "all") shown = shown.Where((SubCardVm c) => c.Kind == _kind);
            if (!string.IsNullOrWhiteSpace(_search))
                shown = shown.Where((SubCardVm c) => (c.Title ?? string.Empty).IndexOf(_search.Trim(), StringComparison.OrdinalIgnoreCase) >= 0);
            // Materialised once so the same list feeds both ItemsSource and the empty-label check.
            List<SubCardVm> list = shown.ToList();
            cards.ItemsSource = list;
            lblEmpty.Visibility = list.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        private void Card_Click(object sender, RoutedEventArgs e)
        {
            var card = (sender as FrameworkElement)?.DataContext as SubCardVm;
            DebugLog.Method($"{card?.Title} · {Currency.Fmt(card?.Price ?? 0m)}");
            // A click whose DataContext is not a SubCardVm is ignored and the dialog stays open.
            if (card == null) return;
            SelectedSub = card.Tag;
            SelectedPrice = card.Price;
            DialogResult = true;
        }

        /// <summary>
        /// On cancel SelectedSub stays null and SelectedPrice stays 0.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e) { DialogResult = false; }
    }
}
