/*
 * Builds the context menu for a search row one item at a time and then tidies its separators. Item
 * adds a translated entry with an optional icon, and errors from its click become a warning. Later
 * adds an entry that only shows a notice. Tidy is meant to run after all items and separators are
 * added.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    //Het contextmenu van een rij uit een zoekscherm.
    public sealed class SearchRowMenu
    {
        private readonly ContextMenu _menu;

        internal SearchRowMenu(ContextMenu aMenu) { _menu = aMenu; }

        public MenuItem Item(string aKey, string aFallback, string aIcon, Action aClick, bool aVisible = true, bool aEnabled = true)
        {
            var m = new MenuItem
            {
                Header = T.Or(aKey, aFallback),
                IsEnabled = aEnabled,
                Visibility = aVisible ? Visibility.Visible : Visibility.Collapsed
            };
            if (aIcon != null)
            {
                // An icon that can't be made leaves the item without one instead of failing the
                // whole menu.
                try { m.Icon = RecordMenu.Icon(aIcon); }
                catch { /* geen icoon */ }
            }
            m.Click += (s, e) =>
            {
                try { aClick?.Invoke(); }
                catch (Exception ex) { MessageDialog.Warn(Window.GetWindow(_menu.PlacementTarget ?? m), ex.Message, null); }
            };
            _menu.Items.Add(m);
            return m;
        }

        //Wat nog niet bestaat: toont een melding met die naam.
        public MenuItem Later(string aKey, string aFallback, string aIcon, bool aVisible = true, bool aEnabled = true)
            => Item(aKey, aFallback, aIcon, () => ShellLinks.Notice(aKey, aFallback), aVisible, aEnabled);

        public void Separator() { _menu.Items.Add(new Separator()); }

        //Verbergt een lijn bovenaan, een lijn tegen een lijn en een lijn onderaan.
        internal bool Tidy()
        {
            bool any = false; Separator pending = null;
            foreach (object it in _menu.Items)
            {
                if (it is Separator s)
                {
                    s.Visibility = Visibility.Collapsed;
                    if (any) pending = s;
                }
                else if (it is UIElement u && u.Visibility == Visibility.Visible)
                {
                    if (pending != null) { pending.Visibility = Visibility.Visible; pending = null; }
                    any = true;
                }
            }
            // True only if at least one non-separator item is visible.
            return any;
        }
    }
}
