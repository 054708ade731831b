/*
 * View models for the app's navigation chrome: sidebar rows in groups with an optional filter box,
 * and top tabs whose dropdowns hold grouped menu items, sub-items and a footer. Setters raise
 * PropertyChanged for derived flags such as HasBadge, BadgeText, HasMore and HasSubtitle when
 * their backing value changes. Plain auto-properties like Glyph, ColorBar and Icon raise no
 * notification, so they should be set before the view binds to them. Each sidebar group filters
 * its items through a lazily created collection view, refreshed when the filter text changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Data;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
	// One sidebar row.
	public class SidebarItemVm : ObservableObject
	{
		public string Key { get; set; }
		public SidebarModuleVm Module { get; set; }

		bool _isSelected;
		public bool IsSelected { get { return _isSelected; } set { Set(ref _isSelected, value, "IsSelected"); } }

		string _text;
		string _tooltip;
		/// <summary>
		/// Tooltip falls back to Text, so a Text change is also announced as a Tooltip change.
		/// </summary>
		public string Text { get { return _text; } set { if (Set(ref _text, value, nameof(Text))) OnPropertyChanged(nameof(Tooltip)); } }
		/// <summary>
		/// The setter raises no notification, so an own tooltip should be set before the row is
		/// shown.
		/// </summary>
		public string Tooltip { get { return _tooltip ?? _text; } set { _tooltip = value; } }
		public ImageSource Icon { get; set; }
		// Line-art glyph (Lucide) instead of an image.
		public PackIconLucideKind? Glyph { get; set; }
		/// <summary>
		/// HasGlyph, HasGlyphColor and HasColorBar are read on demand and are not notified.
		/// </summary>
		public bool HasGlyph { get { return Glyph != null; } }
		public Brush GlyphColor { get; set; }
		public bool HasGlyphColor { get { return GlyphColor != null; } }
		// Color bar shown instead of an image.
		public Brush ColorBar { get; set; }
		public bool HasColorBar { get { return ColorBar != null; } }

		bool _canRemove;
		public bool CanRemove { get { return _canRemove; } set { Set(ref _canRemove, value, nameof(CanRemove)); } }

		// Notification badge. 0 = hidden; above 999 renders as "999+".
		int _badge;
		/// <summary>
		/// Changing the count also notifies HasBadge and BadgeText, which both derive from it.
		/// </summary>
		public int Badge { get { return _badge; } set { if (Set(ref _badge, value, nameof(Badge))) { OnPropertyChanged(nameof(HasBadge)); OnPropertyChanged(nameof(BadgeText)); } } }
		public bool HasBadge { get { return _badge > 0; } }
		/// <summary>
		/// 5 gives "5"; 1500 with the suffix "new" gives "999+ new". A zero or negative count hides
		/// the badge through HasBadge.
		/// </summary>
		public string BadgeText { get { return (_badge > 999 ? "999+" : _badge.ToString()) + (string.IsNullOrEmpty(_badgeSuffix) ? string.Empty : " " + _badgeSuffix); } }
		string _badgeSuffix;
		/// <summary>
		/// A suffix change re-announces BadgeText, which appends the suffix after a space.
		/// </summary>
		public string BadgeSuffix { get { return _badgeSuffix; } set { if (Set(ref _badgeSuffix, value, nameof(BadgeSuffix))) OnPropertyChanged(nameof(BadgeText)); } }
		bool _badgeAlert;
		public bool BadgeAlert { get { return _badgeAlert; } set { Set(ref _badgeAlert, value, nameof(BadgeAlert)); } }
	}

	public class TopTabVm : ObservableObject
	{
		public string Key { get; set; }
		public string Text { get; set; }
		public string ModuleKey { get; set; }
		public ObservableCollection<TopMenuGroupVm> Groups { get; } = new ObservableCollection<TopMenuGroupVm>();
		public ObservableCollection<TopMenuItemVm> Footer { get; } = new ObservableCollection<TopMenuItemVm>();
		bool _isActive;
		public bool IsActive { get { return _isActive; } set { Set(ref _isActive, value, nameof(IsActive)); } }
		/// <summary>
		/// HasMenu and HasFooter read the collections on demand and raise no notification when
		/// items are added.
		/// </summary>
		public bool HasMenu { get { return Groups.Count > 0; } }

		// Split for the dropdown layout: configuration groups apart from the others.
		public IEnumerable<TopMenuGroupVm> MainGroups { get { return Groups.Where(g => !g.IsConfig); } }
		public IEnumerable<TopMenuGroupVm> ConfigGroups { get { return Groups.Where(g => g.IsConfig); } }
		public bool HasConfigGroups { get { return Groups.Any(g => g.IsConfig); } }

		public bool HasFooter { get { return Footer.Count > 0; } }
		public bool IsReports { get; set; }

		string _search = string.Empty;
		/// <summary>
		/// Null is stored as an empty string.
		/// </summary>
		public string Search { get { return _search; } set { Set(ref _search, value ?? string.Empty, nameof(Search)); } }

		/// <summary>
		/// Returns the first item with the key, searching groups in order and then the footer;
		/// Children are not searched, and null means no match.
		/// </summary>
		public TopMenuItemVm Find(string aKey)
		{
			foreach (TopMenuGroupVm g in Groups)
				foreach (TopMenuItemVm it in g.Items)
					if (it.Key == aKey) return it;
			foreach (TopMenuItemVm it in Footer) if (it.Key == aKey) return it;
			return null;
		}
	}

	public class TopMenuGroupVm : ObservableObject
	{
		public string Header { get; set; }
		public bool ShowHeader { get; set; } = true;
		public bool IsConfig { get; set; }
		bool _isVisible = true;
		public bool IsVisible { get { return _isVisible; } set { Set(ref _isVisible, value, "IsVisible"); } }
		public int Limit { get; set; }
		bool _showAll;
		public bool ShowAll { get { return _showAll; } set { Set(ref _showAll, value, "ShowAll"); } }
		string _moreText;
		/// <summary>
		/// HasMore derives from MoreText and is notified with it.
		/// </summary>
		public string MoreText { get { return _moreText; } set { if (Set(ref _moreText, value, "MoreText")) OnPropertyChanged("HasMore"); } }
		public bool HasMore { get { return !string.IsNullOrEmpty(_moreText); } }
		public ObservableCollection<TopMenuItemVm> Items { get; } = new ObservableCollection<TopMenuItemVm>();
	}

	public class TopMenuItemVm : ObservableObject
	{
		public string Key { get; set; }
		public string Text { get; set; }
		public ImageSource Icon { get; set; }
		public PackIconLucideKind? Glyph { get; set; }
		public bool HasGlyph { get { return Glyph != null; } }

		bool _isCurrent;
		public bool IsCurrent { get { return _isCurrent; } set { Set(ref _isCurrent, value, "IsCurrent"); } }
		// Second line with the current value; null keeps single-line rows.
		string _subtitle;
		/// <summary>
		/// HasSubtitle is notified together with Subtitle, switching the row between one and two
		/// lines.
		/// </summary>
		public string Subtitle { get { return _subtitle; } set { if (Set(ref _subtitle, value, "Subtitle")) OnPropertyChanged("HasSubtitle"); } }
		public bool HasSubtitle { get { return !string.IsNullOrEmpty(_subtitle); } }
		bool _isVisible = true;
		public bool IsVisible { get { return _isVisible; } set { Set(ref _isVisible, value, "IsVisible"); } }
		public object Tag { get; set; }

		// Second level: sub-menu items.
		public ObservableCollection<TopMenuItemVm> Children { get; } = new ObservableCollection<TopMenuItemVm>();
		/// <summary>
		/// HasChildren reads Children.Count on demand and is not notified.
		/// </summary>
		public bool HasChildren { get { return Children.Count > 0; } }
		bool _isExpanded;
		public bool IsExpanded { get { return _isExpanded; } set { Set(ref _isExpanded, value, "IsExpanded"); } }
	}

	public class SidebarGroupVm : ObservableObject
	{
		/// <summary>
		/// A group with 9 or more items shows the filter box; 8 items do not.
		/// </summary>
		public const int FilterFrom = 9; // more entries than fit: show a filter box

		public string Header { get; set; }
		public ObservableCollection<SidebarItemVm> Items { get; } = new ObservableCollection<SidebarItemVm>();

		ICollectionView _view;
		string _filter = string.Empty;
		public SidebarGroupVm()
		{
			// ShowFilter is re-announced on every add, remove or reset, because it derives from
			// the item count.
			Items.CollectionChanged += (s, e) => OnPropertyChanged("ShowFilter");
		}

		public bool ShowFilter { get { return Items.Count >= FilterFrom; } }
		public string FilterHint { get { return T.Or("BTNSEARCH", "Zoeken") + "…"; } }
		public ICollectionView View
		{
			get
			{
				// Created on first read and wrapped around Items, so the filter applies to the
				// live collection.
				if (_view == null)
				{
					_view = new ListCollectionView(Items);
					_view.Filter = o =>
					{
						// An empty filter shows every row; otherwise it is a case-insensitive
						// substring match on Text, and rows with null Text are hidden.
						if (_filter.Length == 0) return true;
						string text = (o as SidebarItemVm)?.Text ?? string.Empty;
						return text.IndexOf(_filter, StringComparison.CurrentCultureIgnoreCase) >= 0;
					};
				}
				return _view;
			}
		}
		/// <summary>
		/// Input is trimmed and null becomes empty, so "  Bar " is stored as "Bar". The view
		/// refreshes only when the stored value changes and the view already exists.
		/// </summary>
		public string FilterText { get { return _filter; } set { if (Set(ref _filter, (value ?? string.Empty).Trim(), "FilterText")) _view?.Refresh(); } }

		bool _isCollapsed;
		public bool IsCollapsed { get { return _isCollapsed; } set { Set(ref _isCollapsed, value, "IsCollapsed"); } }
		bool _showAdd;
		public bool ShowAdd { get { return _showAdd; } set { Set(ref _showAdd, value, "ShowAdd"); } }
		public string AddText { get; set; }
	}
}
