using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Filtering a search on the members of another search's results. Each search screen registers
    /// its live result rows under its source; another search offers those sources as options and,
    /// for the checked ones, keeps only the rows of members found there.
    /// </summary>
    public class SearchFilterOnFilter
    {
        private static readonly Dictionary<SearchMemberSource, (ConnectedUser User, Func<IEnumerable<int>> Members)> _registered =
            new Dictionary<SearchMemberSource, (ConnectedUser, Func<IEnumerable<int>>)>();

        private readonly Dictionary<object, SearchMemberSource> _sources = new Dictionary<object, SearchMemberSource>();

        /// <summary>The options, one per source, checked when the search is to be filtered on it.</summary>
        public ObservableCollection<MultiSelectItem> Items { get; } = new ObservableCollection<MultiSelectItem>();

        /// <summary>
        /// Adds an option. With aNeedsResult it can only be checked once that search has results;
        /// else an option without results filters nothing.
        /// </summary>
        public SearchFilterOnFilter Add(int aId, string aTextId, string aFallback, SearchMemberSource aSource, bool aNeedsResult)
        {
            MultiSelectItem lItem = new MultiSelectItem { Id = aId, Text = T.Or(aTextId, aFallback) };
            if (aNeedsResult)
            {
                lItem.Available = () => HasResult(aSource);
                lItem.UnavailableHint = T.Or("msgSearchFirst", "Zoek eerst in dat scherm");
            }
            _sources[aId] = aSource;
            Items.Add(lItem);
            return this;
        }

        public void Clear()
        {
            foreach (MultiSelectItem lItem in Items) lItem.IsChecked = false;
        }

        /// <summary>The members the checked options allow (in all of them), or null when nothing restricts.</summary>
        public HashSet<int> MemberSet(ConnectedUser aUser)
        {
            HashSet<int> lSet = null;
            foreach (MultiSelectItem lItem in Items.Where(i => i.IsChecked))
            {
                HashSet<int> lMembers = MembersOf(aUser, _sources[lItem.Id]);
                if (lMembers == null) continue;
                if (lSet == null) lSet = lMembers; else lSet.IntersectWith(lMembers);
            }
            return lSet;
        }

        /// <summary>A search's result rows become the member set of its source, read live when asked.</summary>
        public static void Register<TRow>(ConnectedUser aUser, SearchMemberSource aSource, IEnumerable<TRow> aRows, Func<TRow, int?> aMemberId)
        {
            lock (_registered)
                _registered[aSource] = (aUser, () => aRows.ToList().Select(aMemberId).Where(m => m.HasValue && m.Value > 0).Select(m => m.Value));
        }

        /// <summary>The members in the source's current results, or null when it has none registered for this user.</summary>
        public static HashSet<int> MembersOf(ConnectedUser aUser, SearchMemberSource aSource)
        {
            (ConnectedUser User, Func<IEnumerable<int>> Members) lEntry;
            lock (_registered)
                if (!_registered.TryGetValue(aSource, out lEntry) || lEntry.User != aUser) return null;
            return new HashSet<int>(lEntry.Members());
        }

        /// <summary>The rows whose member is in aOnly; all rows when aOnly is null.</summary>
        public static IEnumerable<TRow> Keep<TRow>(IEnumerable<TRow> aRows, HashSet<int> aOnly, Func<TRow, int?> aMemberId)
        {
            if (aOnly == null) return aRows;
            return aRows.Where(r => { int? lId = aMemberId(r); return lId.HasValue && aOnly.Contains(lId.Value); });
        }

        private static bool HasResult(SearchMemberSource aSource)
        {
            lock (_registered)
                return _registered.TryGetValue(aSource, out var lEntry) && lEntry.Members().Any();
        }
    }

    /// <summary>The check boxes of a SearchFilterOnFilter's options.</summary>
    public class SearchFilterOnOptions : StackPanel
    {
        public static readonly DependencyProperty FiltersProperty = DependencyProperty.Register(
            "Filters", typeof(SearchFilterOnFilter), typeof(SearchFilterOnOptions),
            new PropertyMetadata(null, (d, e) => ((SearchFilterOnOptions)d).Build()));

        public SearchFilterOnFilter Filters
        {
            get { return (SearchFilterOnFilter)GetValue(FiltersProperty); }
            set { SetValue(FiltersProperty, value); }
        }

        /// <summary>The vertical alignment of the check boxes.</summary>
        public VerticalAlignment VerticalOptions { get; set; } = VerticalAlignment.Top;

        public SearchFilterOnOptions()
        {
            // Options that need another search's result are looked at again each time the screen shows.
            IsVisibleChanged += (s, e) => { if (IsVisible) Build(); };
        }

        private void Build()
        {
            Children.Clear();
            if (Filters == null) return;
            foreach (MultiSelectItem lItem in Filters.Items)
            {
                CheckBox lCheck = new CheckBox { Content = lItem.Text, Margin = new Thickness(0, 0, 0, 4), VerticalAlignment = VerticalOptions };
                lCheck.SetResourceReference(StyleProperty, "ExeCheckBox");
                lCheck.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
                    new System.Windows.Data.Binding(nameof(MultiSelectItem.IsChecked)) { Source = lItem, Mode = System.Windows.Data.BindingMode.TwoWay });
                if (!lItem.IsChecked && lItem.Available != null && !lItem.Available())
                {
                    lCheck.IsEnabled = false;
                    lCheck.ToolTip = lItem.UnavailableHint;
                    ToolTipService.SetShowOnDisabled(lCheck, true);
                }
                Children.Add(lCheck);
            }
        }
    }
}
