using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace TorveNo
{
    public class NavNodeVm : ObservableObject
    {
        public string Key { get; set; }

        public NavKind Kind { get; set; }

        public string Action { get; set; }

        public PackIconLucideKind Glyph { get; set; } = PackIconLucideKind.Box;

        public ObservableCollection<NavNodeVm> Children { get; } = new ObservableCollection<NavNodeVm>();

        public NavNodeVm Parent { get; set; }

        public bool HasChildren { get { return Children.Count > 0; } }

        /// <summary>The group this leaf renders under.</summary>
        public string Group { get; set; }

        /// <summary>Section header shown above this leaf when non-empty.</summary>
        public string GroupHeader
        {
            get { return _groupHeader; }
            // HasGroupHeader is computed, so it is raised only when the header actually changes.
            set { if (Set(ref _groupHeader, value)) OnPropertyChanged(nameof(HasGroupHeader)); }
        }
        private string _groupHeader;
        public bool HasGroupHeader { get { return !string.IsNullOrEmpty(_groupHeader); } }

        /// <summary>Extra words the sidebar search matches against.</summary>
        public List<string> Synonyms { get; } = new List<string>();

        /// <summary>Path from the root.</summary>
        public string Path { get; set; }

        /// <summary>Live source for catalog leaves, so the badge mirrors the numbers already computed
        /// elsewhere. Null on commands and on the branch nodes.</summary>
        public SidebarItemVm Item
        {
            get { return _item; }
            set
            {
                // Unhooking the old source first keeps a replaced item from still driving this
                // node's notifications and from holding it alive through the event.
                if (_item != null) _item.PropertyChanged -= Source_PropertyChanged;
                _item = value;
                if (_item != null) _item.PropertyChanged += Source_PropertyChanged;
            }
        }
        private SidebarItemVm _item;

        /// <summary>A branch whose own Item carries no badge draws its module's total instead, so the
        /// headline stays visible while the group is folded.</summary>
        public SidebarModuleVm BadgeModule
        {
            get { return _module; }
            set
            {
                // Same swap rule as Item: detach from the previous module before attaching to the
                // new one.
                if (_module != null) _module.PropertyChanged -= Source_PropertyChanged;
                _module = value;
                if (_module != null) _module.PropertyChanged += Source_PropertyChanged;
            }
        }
        private SidebarModuleVm _module;

        public TopMenuItemVm Command { get; set; }

        private string _text;

        public string Text
        {
            // Precedence is explicit text, then the catalog item, then the command, then empty, so
            // Text is never null.
            get { return _text ?? _item?.Text ?? Command?.Text ?? string.Empty; }
            set
            {
                // Setting null hands Text back to the item or command fallback.
                _text = value;
                OnPropertyChanged(nameof(Text));
                OnPropertyChanged(nameof(Tooltip));
            }
        }

        /// <summary>Leaf's own count; a branch falls back to its module's headline when it has none.</summary>
        public int Badge
        {
            get
            {
                // The item wins only when it reports a badge; otherwise the module's headline
                // shows, and 0 when neither has one.
                if (_item != null && _item.HasBadge) return _item.Badge;
                return _module != null && _module.HasBadge ? _module.Badge : 0;
            }
        }

        public bool HasBadge { get { return Badge > 0; } }

        public string BadgeText
        {
            // When the item has no badge and there is no module, the text is empty rather than
            // null.
            get { return _item != null && _item.HasBadge ? _item.BadgeText : _module?.BadgeText ?? string.Empty; }
        }

        public bool BadgeAlert { get { return _item != null && _item.BadgeAlert; } }

        public string Tooltip
        {
            // Example: Text "Members" with BadgeText "3" gives "Members · 3"; without a badge the
            // tooltip is just the text.
            get { return HasBadge ? Text + " · " + BadgeText : Text; }
        }

        // ---------- tree state ----------

        private bool _isExpanded;

        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { Set(ref _isExpanded, value); }
        }

        private bool _isSelected;

        public bool IsSelected
        {
            get { return _isSelected; }
            set { Set(ref _isSelected, value); }
        }

        /// <summary>True when something deeper under this node is selected, so a collapsed parent still
        /// shows where you are.</summary>
        private bool _isActiveParent;

        public bool IsActiveParent
        {
            get { return _isActiveParent; }
            set { Set(ref _isActiveParent, value); }
        }

        /// <summary>True while the group this node leads is folded.</summary>
        public bool GroupCollapsed
        {
            get { return _groupCollapsed; }
            set { Set(ref _groupCollapsed, value); }
        }
        private bool _groupCollapsed;

        /// <summary>Badge shown for the group this node leads.</summary>
        public string GroupBadge
        {
            get { return _groupBadge; }
            // HasGroupBadge is computed from the backing field and is raised alongside a real
            // change.
            set { if (Set(ref _groupBadge, value)) OnPropertyChanged(nameof(HasGroupBadge)); }
        }
        private string _groupBadge;
        public bool HasGroupBadge { get { return !string.IsNullOrEmpty(_groupBadge); } }

        public bool IsInFoldedGroup { get { return _isInFoldedGroup; } set { Set(ref _isInFoldedGroup, value); } }
        private bool _isInFoldedGroup;

        /// <summary>Set while a sidebar search is active and this leaf does not match.</summary>
        public bool IsFilteredOut { get { return _isFilteredOut; } set { Set(ref _isFilteredOut, value); } }
        private bool _isFilteredOut;

        /// <summary>
        /// Yields only this node and its direct children, not grandchildren.
        /// </summary>
        public IEnumerable<NavNodeVm> SelfAndChildren()
        {
            yield return this;
            foreach (NavNodeVm child in Children) yield return child;
        }

        /// <summary>Relays text and badge changes of the item or module.</summary>
        private void Source_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // An explicit Text overrides the source's text, so a source Text change must not
                // raise a notification that would show nothing new.
                case nameof(Text) when _text != null: return;
                case nameof(Text):
                    OnPropertyChanged(nameof(Text));
                    OnPropertyChanged(nameof(Tooltip));
                    break;
                // Any badge-related change raises all five dependent properties, because Badge,
                // HasBadge, BadgeText and Tooltip each read both the item and the module.
                case nameof(SidebarItemVm.Badge):
                case nameof(SidebarItemVm.BadgeText):
                case nameof(SidebarItemVm.BadgeAlert):
                    OnPropertyChanged(nameof(Badge));
                    OnPropertyChanged(nameof(HasBadge));
                    OnPropertyChanged(nameof(BadgeText));
                    OnPropertyChanged(nameof(BadgeAlert));
                    OnPropertyChanged(nameof(Tooltip));
                    break;
            }
        }
    }

    /// <summary>
    /// A section header for the navigation tree, with its nodes and collapse state.
    /// </summary>
    public class NavGroupVm : ObservableObject
    {
        public string Key { get; set; }

        public string Header { get; set; }

        public ObservableCollection<NavNodeVm> Nodes { get; } = new ObservableCollection<NavNodeVm>();

        private bool _isCollapsed;

        public bool IsCollapsed
        {
            get { return _isCollapsed; }
            set { Set(ref _isCollapsed, value); }
        }
    }

    /// <summary>
    /// One user-made tool group: a display title plus member items in order.
    /// </summary>
    public class NavSettingsGroup : ObservableObject
    {
        /// <summary>Display title.</summary>
        public string Header { get; set; }

        public bool IsStacked { get; set; }

        public PackIconLucideKind Glyph { get; set; } = PackIconLucideKind.LayoutDashboard;

        public ObservableCollection<NavNodeVm> Items { get; } = new ObservableCollection<NavNodeVm>();

        private bool _isVisible = true;

        public bool IsVisible
        {
            get { return _isVisible; }
            set { Set(ref _isVisible, value); }
        }

        /// <summary>
        /// Computed from Items with no change notification, so a bound view does not refresh it
        /// when members are added or removed.
        /// </summary>
        public int Count { get { return Items.Count; } }

        public string OldName { get; set; }
    }

    /// <summary>One segment of the breadcrumb bar above the content pane.</summary>
    public class NavCrumb
    {
        public string Text { get; set; }

        public bool IsLast { get; set; }

        public bool ShowSeparator { get; set; }
    }

    public class NavStartChoice
    {
        public string Key { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// The text is returned so a combo box without a template shows the choice's label.
        /// </summary>
        public override string ToString() { return Text; }
    }
}
