/*
 * View model for one sidebar column. It holds display data (text, an image or glyph icon with
 * optional color), its groups, the last used item, a selection flag, a nested loading flag and a
 * numeric badge. The selection and badge setters go through Set, and the badge setter also
 * notifies its derived properties so bindings refresh.
 */
using MahApps.Metro.IconPacks;
using System.Collections.ObjectModel;
using System.Windows.Media;

namespace TorveNo
{
    /// <summary>Eén hoofdkolom in de sidebar (dashboard / reservaties / inloggen…).</summary>
    public class SidebarModuleVm : ObservableObject
    {
        public string                           Key          { get; set; }   // bv. "logon"
        public string                           Text         { get; set; }
        public ImageSource                      Icon         { get; set; }
        public PackIconLucideKind?              Glyph        { get; set; }
        public Brush                            GlyphColor   { get; set; }
        public bool                             HasGlyph     => Glyph.HasValue;
        public bool                             HasGlyphColor => GlyphColor != null;
        public bool                             IsAction     { get; set; }   // top/extra actieknop (geen submenu)
        /// <summary>
        /// Counts overlapping loads so IsLoading stays true until every BeginLoading has its
        /// EndLoading; for example Begin, Begin, End leaves 1, still loading.
        /// </summary>
        private int                             _loading = 0;
        public bool                             IsLoading        => _loading > 0;
        /// <summary>
        /// Notifies only on the 0 to 1 step, not on nested calls.
        /// </summary>
        public void                             BeginLoading()  { if (++_loading == 1) OnPropertyChanged(nameof(IsLoading)); }
        /// <summary>
        /// The guard keeps an unmatched EndLoading from driving the count below zero; it notifies
        /// only on the 1 to 0 step.
        /// </summary>
        public void                             EndLoading()    { if (_loading > 0 && --_loading == 0) OnPropertyChanged(nameof(IsLoading)); }
        public ObservableCollection<SidebarGroupVm> Groups   { get; } = new ObservableCollection<SidebarGroupVm>();
        public SidebarItemVm                    LastItem     { get; set; }   // laatste gebruikt item (flyout-prominentie)

        private bool _isSelected;
        public bool IsSelected
        {
            get => _isSelected;
            set => Set(ref _isSelected, value);
        }

        private int _badge;
        /// <summary>Getal in de badge rechtsboven het icoon (0 = verborgen).</summary>
        public int Badge
        {
            get => _badge;
            set
            {
                // HasBadge and BadgeText read _badge, so they are renotified only when Set reports
                // a change.
                if (Set(ref _badge, value))
                {
                    OnPropertyChanged(nameof(HasBadge));
                    OnPropertyChanged(nameof(BadgeText));
                }
            }
        }
        /// <summary>
        /// Zero and negative counts both hide the badge.
        /// </summary>
        public bool   HasBadge  => _badge > 0;
        /// <summary>
        /// Caps the label, so 1000 shows "999+" while 42 shows "42".
        /// </summary>
        public string BadgeText => _badge > 999 ? "999+" : _badge.ToString();
    }
}
