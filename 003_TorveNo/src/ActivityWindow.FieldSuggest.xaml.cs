/*
 * Builds an autocompletion dropdown for a text box: a popup holding a styled list of `_quickPick`
 * names that start with the typed text. Each text change rebuilds the list; arrow keys move the
 * highlight, and Return or a mouse click commits a name, writing it into the box and passing its
 * `_quickPick` id to the callback. The `picking` flag shared by the handlers stops the commit's
 * own text assignment from reopening the popup. When focus moves outside the popup's border,
 * `IsInsideSuggest` decides this and the popup closes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    public partial class ActivityWindow : Window
    {
        private static readonly string[] ToggleColumns =
        {
            "ci.name", "lblQuantity", "ci.status", "ci.substatus", "ci.payment", "lblBookedOn",
            "lblcreation", "ci.order", "ci.memberid", "ci.present", "ci.amount", "ci.paid",
            "ci.ticket", "ci.lead", "ci.cancelled", "ci.cancelledon", "ci.bookingstatus",
            "ci.confirmation", "ci.reminder", "ci.options", "ci.note"
        };

        // Field autocompletion. Attaches a ListBox popup under a TextBox that suggests names from the quick-pick list
        // while typing and returns the picked id through `onPick`; closes the popup once the box loses all focus.
        private void Suggest(TextBox box, dynamic entries, Action<int> onPick)
        {
            // Set only while `commit` writes `box.Text`; TextChanged fires during that assignment
            // and must see it so it closes rather than reopens the list.
            bool picking = false;

            System.Windows.Controls.Primitives.Popup popup = new System.Windows.Controls.Primitives.Popup();
            ListBox list = new ListBox
            {
                BorderThickness = new Thickness(0),
                Background = ThemeBrush("WinBg"),
                FocusVisualStyle = null,
                Padding = new Thickness(0),
                MaxHeight = 250
            };
            // Each item is rendered as a TextBlock bound to the item itself ("."), since the items
            // are plain strings.
            list.ItemTemplate = new System.Windows.DataTemplate();
            list.ItemTemplate.VisualTree = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            list.ItemTemplate.VisualTree.SetValue(System.Windows.Controls.TextBlock.MarginProperty, new Thickness(10, 7, 10, 7));
            list.ItemTemplate.VisualTree.SetValue(System.Windows.Controls.TextBlock.ForegroundProperty, ThemeBrush("TextDark"));
            list.ItemTemplate.VisualTree.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding("."));

            Border border = new Border
            {
                Child = list,
                CornerRadius = new CornerRadius(6),
                BorderBrush = ThemeBrush("TipBd"),
                BorderThickness = new Thickness(1),
                Background = ThemeBrush("WinBg")
            };
            border.Effect = new System.Windows.Media.Effects.DropShadowEffect { BlurRadius = 14, ShadowDepth = 2, Opacity = 0.25 };

            popup.Child = border;
            popup.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
            popup.PlacementTarget = box;
            // With StaysOpen true the popup does not close on outside clicks by itself, so commit,
            // TextChanged, Return and focus loss each close it explicitly.
            popup.StaysOpen = true;
            popup.AllowsTransparency = true;

            // Applies the picked suggestion and reports its id.
            Action<string> commit = name =>
            {
                // The popup closes before the null check, so a null name simply dismisses the
                // list.
                popup.IsOpen = false;
                if (name == null)
                {
                    return;
                }

                picking = true;
                box.Text = name;
                // Puts the caret after the inserted name so typing continues at the end.
                box.CaretIndex = name.Length;
                picking = false;

                int id;
                // A name missing from `_quickPick` still lands in the box, but no id is reported.
                if (onPick != null && _quickPick != null && _quickPick.TryGetValue(name, out id))
                {
                    onPick(id);
                }
            };

            list.PreviewMouseLeftButtonUp += (s, e) =>
            {
                // The template's TextBlock carries the string item as its DataContext; a click
                // whose source has no string DataContext is ignored.
                string name = (e.OriginalSource as FrameworkElement)?.DataContext as string;
                if (name != null)
                {
                    commit(name);
                }
            };

            box.TextChanged += (s, e) =>
            {
                // A programmatic assignment in _loading (or while the pick is being applied) must not (re)open the list.
                if (picking || _loading || !box.IsKeyboardFocusWithin || _quickPick == null)
                {
                    popup.IsOpen = false;
                    return;
                }

                string query = (box.Text ?? string.Empty).Trim();
                // For example "a" (too short) and "12" (all digits) close the list, while "Ab"
                // goes on to matching.
                if (query.Length < 2 || System.Linq.Enumerable.All(query, char.IsDigit))
                {
                    popup.IsOpen = false;
                    return;
                }

                // Case-insensitive prefix match on the quick-pick names, sorted case-insensitively
                // and capped at 50 entries.
                System.Collections.Generic.List<string> matches = System.Linq.Enumerable.ToList(
                    System.Linq.Enumerable.Take(
                        System.Linq.Enumerable.OrderBy(
                            System.Linq.Enumerable.Where(_quickPick.Keys, n => n.StartsWith(query, StringComparison.CurrentCultureIgnoreCase)),
                            n => n, System.StringComparer.CurrentCultureIgnoreCase),
                        50));
                // A lone match equal to the query, such as typing "anna" when only "Anna" matches,
                // leaves nothing to complete, so the list stays closed.
                if (matches.Count == 0 || (matches.Count == 1 && string.Equals(matches[0], query, StringComparison.CurrentCultureIgnoreCase)))
                {
                    popup.IsOpen = false;
                    return;
                }

                list.ItemsSource = matches;
                // Nothing is highlighted at first, so Return pressed before any arrow key closes
                // the list without picking.
                list.SelectedIndex = -1;
                // Keeps the dropdown at least as wide as the text box.
                popup.MinWidth = box.ActualWidth;
                popup.IsOpen = true;
            };

            box.PreviewKeyDown += (s, e) =>
            {
                if (!popup.IsOpen)
                {
                    return;
                }

                int count = list.Items.Count;

                switch (e.Key)
                {
                case Key.Down:
                    // From the unselected state (-1) Down goes to the first item; at the last item
                    // it stays there.
                    list.SelectedIndex = Math.Min(count - 1, list.SelectedIndex + 1);
                    break;
                case Key.Up:
                    // Up from the unselected state or from the first item lands on index 0.
                    list.SelectedIndex = Math.Max(0, list.SelectedIndex - 1);
                    break;
                case Key.Return:
                    string highlighted = list.SelectedItem as string;
                    if (highlighted != null)
                    {
                        commit(highlighted);
                        // Return is marked handled only when a name was committed; otherwise the
                        // key still reaches the box.
                        e.Handled = true;
                    }
                    else
                    {
                        popup.IsOpen = false;
                    }
                    return;
                default:
                    return;
                }

                // Arrow keys scroll the highlight into view and are marked handled so the caret in
                // the box does not move.
                if (list.SelectedItem != null)
                {
                    list.ScrollIntoView(list.SelectedItem);
                }
                e.Handled = true;
            };

            box.PreviewLostKeyboardFocus += (s, e) =>
            {
                DependencyObject newFocus = e.NewFocus as DependencyObject;
                // Focus going nowhere, or to any element outside the popup's border, closes the
                // list. Focus moving into the list keeps it open for a mouse pick.
                if (newFocus == null || !IsInsideSuggest(newFocus, border))
                {
                    popup.IsOpen = false;
                }
            };
        }
    }
}
