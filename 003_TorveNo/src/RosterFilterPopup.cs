/*
 * Shows a popup below a target element for picking which roster people are visible. It copies the
 * view's filter into a local set, lOn, and every control edits only that set: group chips, row
 * checkboxes, per-row "only" links, and the everyone, nobody and only-me links. Three delegates
 * repaint parts of the panel. lLightRefresh redraws the chips and counter, lListOnly rebuilds the
 * person list, and lRefresh does both plus the counter. When the popup closes, the set is saved to
 * the view and the view reloads, but only if the set differs from where it started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The 'Select employee' panel: search + per-group toggles + list of checkboxes.
    /// State lives in the view, not in the popup.
    /// </summary>
    internal static class RosterFilterPopup
    {
        public static void Show(EmployeeRosterView aView, UIElement aTarget)
        {
            List<RosterPerson> lPeople = aView.People;
            // Copies the view's filter, or every current person when there is none. Ids no longer
            // in the roster are then dropped, so a filter {3, 7, 9} over people 3 and 7 becomes
            // {3, 7}.
            HashSet<int> lOn = new HashSet<int>(aView.FilterIds ?? new HashSet<int>(lPeople.Select(p => p.Id)));
            lOn.IntersectWith(lPeople.Select(p => p.Id));
            if (aView.FilterIds == null)
            {
                lOn = new HashSet<int>(lPeople.Select(p => p.Id));
            }
            // Only saved when SOMETHING changed — closing it as it was left no trace either way.
            HashSet<int> lBefore = new HashSet<int>(lOn);

            StackPanel panel = new StackPanel { Width = 400 };
            // The text after the symbol is placeholder text; the box itself starts empty.
            TextBox lSearch = RosterUi.TextField(string.Empty, "⌕  " + T.Or("lblsearchemployee", "Medewerker zoeken…"));
            lSearch.Margin = new Thickness(14, 14, 14, 8);
            panel.Children.Add(lSearch);

            StackPanel actions = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(14, 0, 14, 8) };
            panel.Children.Add(actions);
            WrapPanel lGroups = new WrapPanel { Margin = new Thickness(14, 0, 14, 8) };
            panel.Children.Add(lGroups);

            Border line = new Border { Height = 1 };
            line.SetResourceReference(Border.BackgroundProperty, "CardGridRowLine");
            panel.Children.Add(line);

            StackPanel lList = new StackPanel();
            // The list scrolls once it passes 380 units tall. Focusable is off, so the scroller
            // does not take focus from the search box.
            panel.Children.Add(new ScrollViewer { Content = lList, MaxHeight = 380, VerticalScrollBarVisibility = ScrollBarVisibility.Auto, Focusable = false });

            // The panel closes when you click elsewhere (like a native filter menu). The hint is
            // only a hint.
            DockPanel foot = new DockPanel { Margin = new Thickness(14, 10, 14, 12) };
            // Docked right, so the counter added next fills the remaining width on the left.
            TextBlock note = RosterUi.Muted(T.Or("lblrememberperuser", "onthouden per gebruiker en club"), 11.5);
            DockPanel.SetDock(note, Dock.Right);
            foot.Children.Add(note);
            TextBlock lCount = RosterUi.Muted(string.Empty, 12);
            foot.Children.Add(lCount);
            Border line2 = new Border { Height = 1 };
            line2.SetResourceReference(Border.BackgroundProperty, "CardGridRowLine");
            panel.Children.Add(line2);
            panel.Children.Add(foot);

            // Both are declared null first because closures below call them before assignment.
            // They are filled in further down, before the first refresh or any click can run.
            Action lRefresh = null;
            Action lLight = null;

            // The groups are DERIVED from the roster itself, so this is not hardcoded.
            List<(int Id, string Name)> lGroupIds = lPeople.Where(p => p.GroupId > 0).GroupBy(p => p.GroupId)
                .Select(g => (Id: g.Key, Name: g.First().Group)).OrderBy(g => g.Name).ToList();

            // One chip per group: fully on, partly on or off; a click toggles the whole group.
            Action lGroupChips = () =>
            {
                // Chips are rebuilt from scratch each time, so each one's look and click action
                // match the current lOn.
                lGroups.Children.Clear();
                foreach ((int Id, string Name) lGroup in lGroupIds)
                {
                    int lGroupId = lGroup.Id;
                    List<int> lMembers = lPeople.Where(p => p.GroupId == lGroupId).Select(p => p.Id).ToList();
                    // For example, a group of 4 with 2 selected is neither all nor none, so it
                    // shows "◐" with the soft accent colours.
                    int lOnCount = lMembers.Count(lOn.Contains);
                    bool lAll = lOnCount == lMembers.Count;
                    bool lNone = lOnCount == 0;
                    Border chip = new Border
                    {
                        CornerRadius = new CornerRadius(14),
                        BorderThickness = new Thickness(1),
                        Padding = new Thickness(12, 4, 12, 4),
                        Margin = new Thickness(0, 0, 6, 6),
                        Cursor = Cursors.Hand
                    };
                    TextBlock chipText = new TextBlock { Text = (lAll ? "✓ " : lNone ? string.Empty : "◐ ") + lGroup.Name, FontSize = 12.5 };
                    chip.Child = chipText;
                    chip.SetResourceReference(Border.BackgroundProperty, lAll ? "CardPrimary" : lNone ? "CardGridRow" : "AccentSoft");
                    chip.SetResourceReference(Border.BorderBrushProperty, lAll ? "CardPrimary" : lNone ? "CardToolBorder" : "CardGridLink");
                    if (lAll)
                    {
                        chipText.Foreground = Brushes.White;
                    }
                    else
                    {
                        chipText.SetResourceReference(TextBlock.ForegroundProperty, lNone ? "CardToolText" : "CardGridLink");
                    }
                    chip.MouseLeftButtonUp += (s, e) =>
                    {
                        // Clicking a fully selected group clears all its members. A partly
                        // selected or empty group selects all of them.
                        if (lAll)
                        {
                            foreach (int id in lMembers)
                            {
                                lOn.Remove(id);
                            }
                        }
                        else
                        {
                            foreach (int id in lMembers)
                            {
                                lOn.Add(id);
                            }
                        }
                        // A full refresh, so the row checkboxes follow the group change.
                        lRefresh();
                    };
                    lGroups.Children.Add(chip);
                }
                // When no person has a GroupId above zero, the chip row is hidden entirely.
                lGroups.Visibility = lGroupIds.Count == 0 ? Visibility.Collapsed : Visibility.Visible;
            };

            // Repaints only the group chips and the counter — cheap, the search does NOT lose focus.
            Action lLightRefresh = () =>
            {
                lGroupChips();
                // The plural form follows the total number of people, not the selected count. With
                // 3 of 10 selected, the text reads "3 van 10 medewerkers".
                lCount.Text = ClubUtilities.ResolvePlural(
                    T.Or("lblxofyemployees", "{0} van {1} medewerkers"), lPeople.Count)
                    .Replace("{0}", lOn.Count.ToString()).Replace("{1}", lPeople.Count.ToString());
            };

            // Rebuilds the list UNDER the search box and WITHOUT rewriting the search box —
            // rewriting the text field while being typed into threw the focus away.
            Action lListOnly = () =>
            {
                // Matches the trimmed query against both name and group name, case-insensitively
                // in the current culture. An empty query lists everyone.
                lList.Children.Clear();
                string q = (lSearch.Text ?? string.Empty).Trim();
                foreach (RosterPerson lPerson in lPeople.Where(x => q.Length == 0
                    || x.Name.IndexOf(q, StringComparison.CurrentCultureIgnoreCase) >= 0
                    || x.Group.IndexOf(q, StringComparison.CurrentCultureIgnoreCase) >= 0))
                {
                    // A per-row copy for the closures below.
                    RosterPerson person = lPerson;
                    DockPanel row = new DockPanel { Margin = new Thickness(14, 6, 14, 6), Background = Brushes.Transparent };
                    // Narrows the selection to just this person, then repaints everything so the
                    // other checkboxes clear.
                    Button only = RosterUi.Link(T.Or("lblonly", "Enkel"), (s, e) => { lOn.Clear(); lOn.Add(person.Id); lRefresh(); }, "CardGridLink");
                    DockPanel.SetDock(only, Dock.Right);
                    row.Children.Add(only);
                    // Starts from the current set. Later changes to IsChecked raise Checked or
                    // Unchecked, which keep lOn in step.
                    CheckBox lCheck = RosterUi.Check(string.Empty, lOn.Contains(person.Id));
                    lCheck.VerticalAlignment = VerticalAlignment.Center;
                    // Only the light refresh runs here, because rebuilding the list would replace
                    // the row whose checkbox is being clicked.
                    lCheck.Checked += (s, e) => { lOn.Add(person.Id); lLight(); };
                    lCheck.Unchecked += (s, e) => { lOn.Remove(person.Id); lLight(); };
                    DockPanel.SetDock(lCheck, Dock.Left);
                    row.Children.Add(lCheck);
                    FrameworkElement avatar = RosterUi.Avatar(person, 30);
                    avatar.Margin = new Thickness(8, 0, 10, 0);
                    DockPanel.SetDock(avatar, Dock.Left);
                    row.Children.Add(avatar);
                    StackPanel text = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
                    text.Children.Add(RosterUi.Label(person.Name, 13, false, "CardGridText"));
                    if (!string.IsNullOrEmpty(person.Role))
                    {
                        text.Children.Add(RosterUi.Muted(person.Role, 11.5));
                    }
                    row.Children.Add(text);
                    // A click anywhere on the row toggles the checkbox, except on the box or the link.
                    row.MouseLeftButtonUp += (s, e) =>
                    {
                        // The checkbox toggles itself and the link has its own action, so only
                        // clicks elsewhere on the row flip the box.
                        if (!(e.OriginalSource is CheckBox) && FindLink(e.OriginalSource as DependencyObject) == null)
                        {
                            // Flipping IsChecked fires the handlers above, which update lOn and
                            // the counter.
                            lCheck.IsChecked = lCheck.IsChecked != true;
                        }
                    };
                    lList.Children.Add(row);
                }
            };

            // The assignments here complete the forward references declared earlier.
            lLight = lLightRefresh;
            lRefresh = () =>
            {
                lGroupChips();
                lListOnly();
                lCount.Text = ClubUtilities.ResolvePlural(
                    T.Or("lblxofyemployees", "{0} van {1} medewerkers"), lPeople.Count)
                    .Replace("{0}", lOn.Count.ToString()).Replace("{1}", lPeople.Count.ToString());
            };

            // Falls back to 0 when there is no current employee. The "only me" link appears only
            // when that id is among the roster's people.
            int lMe = aView.User?.CurrentEmployee?.EmployeeId ?? 0;
            actions.Children.Add(RosterUi.Link(T.Or("lbleveryone", "Iedereen"), (s, e) => { foreach (var p in lPeople) { lOn.Add(p.Id); } lRefresh(); }, "CardGridLink"));
            actions.Children.Add(RosterUi.Muted("  ·  ", 12.5));
            actions.Children.Add(RosterUi.Link(T.Or("lblnobody", "Niemand"), (s, e) => { lOn.Clear(); lRefresh(); }, "CardGridLink"));
            if (lPeople.Any(p => p.Id == lMe))
            {
                actions.Children.Add(RosterUi.Muted("  ·  ", 12.5));
                actions.Children.Add(RosterUi.Link(T.Or("lblonlyme", "Enkel ik"), (s, e) => { lOn.Clear(); lOn.Add(lMe); lRefresh(); }, "CardGridLink"));
            }

            // A search changes what is listed, not lOn, so only the list is rebuilt and the box
            // keeps focus.
            lSearch.TextChanged += (s, e) => lListOnly();

            // Paints the chips, list and counter once before the popup opens.
            lRefresh();

            Border box = new Border
            {
                CornerRadius = new CornerRadius(10),
                BorderThickness = new Thickness(1),
                Child = panel,
                Margin = new Thickness(8),
                Effect = new DropShadowEffect { BlurRadius = 18, ShadowDepth = 3, Opacity = 0.2 }
            };
            box.SetResourceReference(Border.BackgroundProperty, "BgElev");
            box.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");

            // StaysOpen false closes the popup on a click outside it. The box is shifted 230 units
            // left of the target's position.
            Popup popup = new Popup
            {
                Child = box,
                PlacementTarget = aTarget,
                Placement = PlacementMode.Bottom,
                StaysOpen = false,
                AllowsTransparency = true,
                HorizontalOffset = -230
            };
            popup.Closed += (s, e) =>
            {
                // The sets are compared by content, so selecting and then deselecting the same
                // person counts as no change, and nothing is saved or reloaded.
                if (lOn.SetEquals(lBefore))
                {
                    return;
                }
                // The view receives its own copy of the set, then its selection is cleared and it
                // reloads.
                aView.SaveFilter(new HashSet<int>(lOn));
                aView.ClearSelection();
                aView.Reload();
            };
            popup.IsOpen = true;
            // Focus goes to the search box so typing filters the list at once.
            lSearch.Focus();
        }

        /// <summary>The Button above a click's source — a click on a row's link must not toggle its checkbox.</summary>
        private static Button FindLink(DependencyObject o)
        {
            // Walks up from the click source to the nearest Button, or returns null. Visuals use
            // the visual tree; other elements, such as text runs, use the logical tree.
            while (o != null)
            {
                if (o is Button b)
                {
                    return b;
                }
                o = o is Visual ? VisualTreeHelper.GetParent(o) : LogicalTreeHelper.GetParent(o);
            }
            return null;
        }
    }
}
