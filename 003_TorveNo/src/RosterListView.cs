/*
 * Lists roster entries for a date range in a DataGrid, filtered by period, employees, groups,
 * entry type and memo text, and shown flat, per employee or per day. Each filter change triggers
 * Search; the memo box does so 350 ms after the last keystroke. Search loads data on a background
 * task, drops results overtaken by a newer search through the _gen counter, refills _rows, then
 * reapplies grouping, totals and selection state in that order. Checked rows, or the grid
 * selection when nothing is checked, feed the delete action, which searches again afterwards.
 * Excel and Print walk the same rows and grouping to write subtotals and a grand total.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Microsoft.Win32;
using ClosedXML.Excel;

namespace TorveNo
{
    /// <summary>Ingebedde rooster-lijstview met groepering/filter; dubbelklik opent een regel.</summary>
    internal sealed class RosterListView : UserControl
    {
        /// <summary>
        /// Connected user passed to data loading, shift deletion, schedule item deletion and
        /// printing.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Optional roster that supplies the people, club id, employee filter ids and the CanEdit
        /// flag. When it is null there are no people to filter on, deleting is disabled and
        /// double-click does nothing.
        /// </summary>
        private readonly EmployeeRosterView? _roster;
        private readonly System.Windows.Controls.DatePicker _from;
        private readonly System.Windows.Controls.DatePicker _to;
        private readonly System.Windows.Controls.Button _delete;
        /// <summary>
        /// Grouping mode chosen in the segment control: 0 is flat, 1 groups by Name, 2 groups by
        /// DayGroup. ApplyGrouping, Excel and Print all read it.
        /// </summary>
        private int _grouping;
        /// <summary>
        /// Search generation counter. Each Search increments it and keeps its own copy, so a result
        /// that finishes after a newer search has started is thrown away.
        /// </summary>
        private int _gen;
        /// <summary>
        /// Set by Show, so the Loaded handler does not replace a period that was already opened
        /// from outside.
        /// </summary>
        private bool _shown;
        /// <summary>
        /// Raised by the back button, which only exists when a roster is given and aShowBack is
        /// true.
        /// </summary>
        public event Action? Closed;
        /// <summary>
        /// Items source of the grid. Search clears and refills it, and totals, selection, export
        /// and print all read from it.
        /// </summary>
        private readonly System.Collections.ObjectModel.ObservableCollection<RosterListRow> _rows = new System.Collections.ObjectModel.ObservableCollection<RosterListRow>();
        private readonly System.Windows.Controls.DataGrid _grid = new System.Windows.Controls.DataGrid();
        /// <summary>
        /// Employee filter whose item Ids are person Ids. Search reads SelectedIds and keeps only
        /// the int values.
        /// </summary>
        private readonly MultiSelectCombo _emps = new MultiSelectCombo { Width = 210 };
        /// <summary>
        /// Group filter whose item Ids are GroupId values, one item per distinct group.
        /// </summary>
        private readonly MultiSelectCombo _groups = new MultiSelectCombo { Width = 230 };
        /// <summary>
        /// Type filter. Index 0 means all, 1 shift, 2 orphan break and 3 memo, matching the checks
        /// in Search.
        /// </summary>
        private readonly System.Windows.Controls.ComboBox _type = RosterUi.Combo(150);
        /// <summary>
        /// Memo substring filter, debounced by the timer set up in the constructor.
        /// </summary>
        private readonly System.Windows.Controls.TextBox _memo = RosterUi.TextField("", null);
        /// <summary>
        /// Shows the number of rows that Checked() returns, and stays empty when that number is
        /// zero.
        /// </summary>
        private readonly System.Windows.Controls.TextBlock _selCount = RosterUi.Muted(string.Empty, 12.5);
        /// <summary>
        /// Total row count, placed below the first columns of the grid.
        /// </summary>
        private readonly System.Windows.Controls.TextBlock _totRows = RosterUi.Label(string.Empty, 12.5, true, "CardGridText");
        /// <summary>
        /// Total net hours, placed exactly under the Net column by the 598-pixel first column of
        /// the total band.
        /// </summary>
        private readonly System.Windows.Controls.TextBlock _totNet = RosterUi.Label(string.Empty, 12.5, true, "CardGridText");
        /// <summary>
        /// Per-person net hours, trimmed with an ellipsis when they do not fit.
        /// </summary>
        private readonly System.Windows.Controls.TextBlock _totPer = RosterUi.Muted(string.Empty, 12.5);
        /// <summary>
        /// Thin indeterminate bar laid over the top edge of the grid. It is visible while a search
        /// is loading.
        /// </summary>
        private readonly System.Windows.Controls.ProgressBar _busy = new System.Windows.Controls.ProgressBar
        {
            IsIndeterminate = true, Height = 3, VerticalAlignment = System.Windows.VerticalAlignment.Top,
            BorderThickness = new System.Windows.Thickness(0), Visibility = Visibility.Collapsed
        };
        /// <summary>
        /// Builds the whole layout in code. aShowBack both adds the back button (when a roster
        /// exists) and, when false, makes the control load the current week on first Loaded.
        /// </summary>
        public RosterListView(ConnectedUser aUser, EmployeeRosterView? aRoster, bool aShowBack = true)
        {
            _user = aUser;
            _roster = aRoster;
            FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            SetResourceReference(BackgroundProperty, "Bg");

            var lRoot = new DockPanel();
            var lTop = new DockPanel { LastChildFill = false, Margin = new System.Windows.Thickness(16, 12, 16, 10) };
            var lLeft = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            // The back button needs both a roster and aShowBack; without it, Closed is never
            // raised from this control.
            if (aRoster != null && aShowBack)
            {
                lLeft.Children.Add(RosterUi.Tool(T.Or("lblschedule", "Rooster"), (_, _) => Closed?.Invoke(), "CalendarDays"));
                lLeft.Children.Add(RosterUi.ToolSep());
            }
            // The output group wires the Print and Excel methods below as the export actions.
            lLeft.Children.Add(OutputGroup.Create(Print, null, Excel));
            lLeft.Children.Add(RosterUi.ToolSep());
            _selCount.Margin = new System.Windows.Thickness(0, 0, 8, 0);
            lLeft.Children.Add(_selCount);
            // The delete button starts visible, but UpdateSelection hides it at the end of the
            // constructor until rows are selected and the roster allows editing.
            _delete = RosterUi.Tool(T.Or("lblDeleteChecked", "Verwijderen"), (_, _) => DeleteChecked());
            _delete.SetResourceReference(FrameworkElement.StyleProperty, "CardToolDanger");
            lLeft.Children.Add(_delete);
            DockPanel.SetDock(lLeft, System.Windows.Controls.Dock.Left);
            lTop.Children.Add(lLeft);
            // The reload button and F5 both run Search with the current filters.
            var lReload = RosterUi.Tool(string.Empty, (_, _) => Search(), "RefreshCw");
            RefreshSpin.OnButton(lReload);
            lReload.Width = 38;
            lReload.Margin = new System.Windows.Thickness(0);
            lReload.ToolTip = T.Or("lblreload", "Vernieuwen") + " (F5)";
            DockPanel.SetDock(lReload, System.Windows.Controls.Dock.Right);
            lTop.Children.Add(lReload);
            DockPanel.SetDock(lTop, System.Windows.Controls.Dock.Top);
            lRoot.Children.Add(lTop);

            var lFlt = new DockPanel { LastChildFill = false, Margin = new System.Windows.Thickness(16, 0, 16, 12) };
            var lLeftFlt = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            // Both dates start at today, so the first search without Show covers a single day.
            _from = RosterUi.DateBox(DateTime.Today, 130);
            _to = RosterUi.DateBox(DateTime.Today, 130);
            var lRange = new System.Windows.Controls.StackPanel { Orientation = System.Windows.Controls.Orientation.Horizontal };
            lRange.Children.Add(_from);
            lRange.Children.Add(new System.Windows.Controls.TextBlock { Text = "–", Margin = new System.Windows.Thickness(6, 0, 6, 0), VerticalAlignment = System.Windows.VerticalAlignment.Center });
            lRange.Children.Add(_to);
            lLeftFlt.Children.Add(Filter(T.Or("lblperiod", "Periode"), lRange));
            // With no roster the loop runs over an empty list, so the employee filter is empty.
            foreach (RosterPerson lPerson in aRoster?.People ?? new System.Collections.Generic.List<RosterPerson>())
            {
                _emps.Items.Add(new MultiSelectItem { Id = lPerson.Id, Text = lPerson.Name });
            }
            lLeftFlt.Children.Add(Filter(T.Or("lblemployees", "Medewerkers"), _emps));
            // People without a group (GroupId 0 or less) are skipped. One item is made per
            // GroupId, labelled and sorted by the first member's Group text; people with GroupIds
            // 3, 3 and 5 give two items.
            foreach (IGrouping<int, RosterPerson> lGroup in (aRoster?.People ?? new System.Collections.Generic.List<RosterPerson>()).Where(p => p.GroupId > 0).GroupBy(p => p.GroupId).OrderBy(g => g.First().Group))
            {
                _groups.Items.Add(new MultiSelectItem { Id = lGroup.Key, Text = lGroup.First().Group });
            }
            lLeftFlt.Children.Add(Filter(T.Or("lblgroups", "Groepen"), _groups));
            // The order of these four labels fixes the indexes 0 to 3 that Search tests, so
            // reordering them changes the filter.
            foreach (string lType in new[]
            {
                T.Or("lblFilterAll", "Alle"), T.Or("lblshift", "Shift"), T.Or("lbladdbreak", "Pauze"),
                T.Or("lblmemo", "Memo")
            })
            {
                _type.Items.Add(lType);
            }
            _type.SelectedIndex = 0;
            lLeftFlt.Children.Add(Filter(T.Or("lbltype", "Type"), _type));
            _memo.Width = 200;
            lLeftFlt.Children.Add(Filter(T.Or("lblmemocontains", "Memo bevat"), _memo));
            DockPanel.SetDock(lLeftFlt, System.Windows.Controls.Dock.Left);
            lFlt.Children.Add(lLeftFlt);
            // Starts on flat (index 0). Changing the segment only regroups the rows already
            // loaded; it does not search again.
            var lSeg = RosterUi.Segments(new[]
            {
                T.Or("lblflat", "Plat"), T.Or("lblperemployee", "Per medewerker"),
                T.Or("lblperday", "Per dag")
            }, 0, i =>
            {
                _grouping = i;
                ApplyGrouping();
            }, out _);
            lSeg.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
            DockPanel.SetDock(lSeg, System.Windows.Controls.Dock.Right);
            lFlt.Children.Add(lSeg);
            DockPanel.SetDock(lFlt, System.Windows.Controls.Dock.Top);
            lRoot.Children.Add(lFlt);

            // Footer hint docked at the bottom, added before the grid so the grid fills the rest.
            var lHint = RosterUi.Muted(T.Or("lbllisthint", "Dubbelklik = openen · Delete = geselecteerde verwijderen (met bevestiging) · Excel en Afdrukken nemen de filters en totalen mee."), 12);
            lHint.Margin = new System.Windows.Thickness(16, 0, 16, 12);
            DockPanel.SetDock(lHint, System.Windows.Controls.Dock.Bottom);
            lRoot.Children.Add(lHint);

            // The grid's columns must exist before the total band below is sized to line up with
            // them.
            BuildGrid();
            var lTotalRow = new System.Windows.Controls.Grid { Margin = new System.Windows.Thickness(0) };
            // 598 is the sum of the widths of the checkbox, employee, date, from and to columns
            // (48 + 220 + 170 + 80 + 80). The next 90-pixel column therefore sits under the Net
            // column.
            lTotalRow.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(598) });
            lTotalRow.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(90) });
            lTotalRow.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = new System.Windows.GridLength(1, GridUnitType.Star) });
            // The 60-pixel left margin starts the row count to the right of the checkbox column.
            _totRows.Margin = new System.Windows.Thickness(60, 10, 0, 10);
            lTotalRow.Children.Add(_totRows);
            _totNet.Margin = new System.Windows.Thickness(0, 10, 0, 10);
            System.Windows.Controls.Grid.SetColumn(_totNet, 1);
            lTotalRow.Children.Add(_totNet);
            _totPer.Margin = new System.Windows.Thickness(8, 10, 12, 10);
            _totPer.TextTrimming = System.Windows.TextTrimming.CharacterEllipsis;
            System.Windows.Controls.Grid.SetColumn(_totPer, 2);
            lTotalRow.Children.Add(_totPer);

            // Only a top border, which separates the totals from the last grid row.
            var lTotalBand = new System.Windows.Controls.Border
                { Child = lTotalRow, BorderThickness = new System.Windows.Thickness(0, 1, 0, 0) };
            lTotalBand.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "CardGridHeader");
            lTotalBand.SetResourceReference(System.Windows.Controls.Border.BorderBrushProperty, "CardGridBorder");
            var lGridPanel = new DockPanel();
            DockPanel.SetDock(lTotalBand, System.Windows.Controls.Dock.Bottom);
            lGridPanel.Children.Add(lTotalBand);
            // The grid and the progress bar share one cell, so the bar overlays the grid's top
            // edge instead of taking up space.
            var lOverlay = new Grid();
            lOverlay.Children.Add(_grid);
            lOverlay.Children.Add(_busy);
            lGridPanel.Children.Add(lOverlay);
            var lFrame = new System.Windows.Controls.Border
            {
                CornerRadius = new CornerRadius(10), BorderThickness = new System.Windows.Thickness(1),
                Margin = new System.Windows.Thickness(16, 0, 16, 8), Child = lGridPanel
            };
            lFrame.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "CardGridRow");
            lFrame.SetResourceReference(System.Windows.Controls.Border.BorderBrushProperty, "CardGridBorder");
            // Clips the content to the 10-pixel rounded corners of the frame.
            RoundedClip.SetRadius(lFrame, 10);
            lRoot.Children.Add(lFrame);

            Content = lRoot;
            // Each date change starts a new search; overlapping searches are settled by _gen in
            // Search.
            _from.SelectedDateChanged += (_, _) => Search();
            _to.SelectedDateChanged += (_, _) => Search();
            // The multi-select combos raise a plain SelectionChanged action, so Search is attached
            // directly.
            _emps.SelectionChanged += Search;
            _groups.SelectionChanged += Search;
            _type.SelectionChanged += (_, _) => Search();
            // Debounce for the memo box. Each keystroke restarts the timer, so Search runs once,
            // 350 ms after the last keystroke, and Tick stops the timer so it does not repeat.
            var lTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(350) };
            lTimer.Tick += (_, _) =>
            {
                lTimer.Stop();
                Search();
            };
            _memo.TextChanged += (_, _) =>
            {
                lTimer.Stop();
                lTimer.Start();
            };
            // Preview handler at control level. F5 reloads from anywhere inside the control.
            PreviewKeyDown += (_, e) =>
            {
                if (e.Key == System.Windows.Input.Key.F5)
                {
                    Search();
                    e.Handled = true;
                }
                else if (e.Key == System.Windows.Input.Key.Delete
                         && e.OriginalSource is not System.Windows.Controls.TextBox)
                {
                    DeleteChecked();
                    e.Handled = true;
                }
            };
            // Nothing is loaded yet, so this hides the delete button and clears the selection
            // count.
            UpdateSelection();
            // Used when the list is embedded without a back button: it opens the current week as
            // soon as it is loaded.
            if (!aShowBack)
            {
                // Zonder terugknop: toon meteen de huidige week.
                Loaded += (_, _) =>
                {
                    // Loaded can fire again when the control is re-added to the visual tree; once
                    // Show has run, the period set by the user or the caller is kept.
                    if (_shown)
                    {
                        return;
                    }
                    // Seven days: from the date RosterFormat.MondayOf returns up to six days
                    // later.
                    var lFrom = RosterFormat.MondayOf(DateTime.Today);
                    Show(lFrom, lFrom.AddDays(6));
                };
            }
        }
        /// <summary>
        /// Stacks a field label above its input, with a 14-pixel gap to the next filter.
        /// </summary>
        private static System.Windows.Controls.StackPanel Filter(string aLabel, System.Windows.UIElement aInput)
        {
            return new System.Windows.Controls.StackPanel
            {
                Margin = new System.Windows.Thickness(0, 0, 14, 0),
                Children = { RosterUi.FieldLabel(aLabel), aInput }
            };
        }

        /// <summary>Opent een periode (vanuit het rooster) en zoekt meteen.</summary>
        public void Show(DateTime aFrom, DateTime aTo)
        {
            // Setting each date raises SelectedDateChanged when its value changes, which already
            // calls Search. The explicit Search at the end gets a newer generation, so only its
            // result is applied.
            _shown = true;
            _from.SelectedDate = aFrom;
            _to.SelectedDate = aTo;
            // Takes over the roster's employee filter so the list shows the same people as the
            // roster view.
            if (_roster?.FilterIds != null)
            {
                _emps.Select(_roster.FilterIds.Cast<object>());
            }
            Search();
        }
        /// <summary>
        /// Builds the grid's columns, templates and grouping header in code. The column widths here
        /// must stay in step with the 598 and 90 widths of the total band.
        /// </summary>
        private void BuildGrid()
        {
            _grid.SetResourceReference(FrameworkElement.StyleProperty, "ExeDataGrid");
            _grid.AutoGenerateColumns = false;
            _grid.CanUserAddRows = false;
            // The grid itself is editable so the checkbox template can write Checked back; each
            // text column is made read-only in TextCol.
            _grid.IsReadOnly = false;
            _grid.HeadersVisibility = System.Windows.Controls.DataGridHeadersVisibility.Column;
            _grid.SelectionMode = System.Windows.Controls.DataGridSelectionMode.Extended;
            _grid.BorderThickness = new System.Windows.Thickness(0);
            _grid.RowHeight = 40;
            // Checkbox column bound two-way to the row's Checked property, updated on every change
            // so the selection count follows each click at once.
            var lCheck = new System.Windows.Controls.DataGridTemplateColumn { Width = 48, Header = string.Empty };
            var lBox = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.CheckBox));
            lBox.SetBinding(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty,
                new System.Windows.Data.Binding("Checked")
                    { Mode = System.Windows.Data.BindingMode.TwoWay, UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged });
            lBox.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lBox.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            // A checkbox click re-evaluates the selection; rows also report Checked changes
            // through the PropertyChanged handler attached in Search.
            lBox.AddHandler(ButtonBase.ClickEvent, new System.Windows.RoutedEventHandler((_, _) => UpdateSelection()));
            lCheck.CellTemplate = new System.Windows.DataTemplate { VisualTree = lBox };
            _grid.Columns.Add(lCheck);
            // Employee cell shows a round avatar with initials next to the name, and the column
            // sorts on Name.
            var lEmp = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = T.Or("lblEmployee", "Medewerker").ToUpperInvariant(), Width = 220,
                SortMemberPath = "Name"
            };
            var lEmpPanel = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
            lEmpPanel.SetValue(System.Windows.Controls.StackPanel.OrientationProperty, System.Windows.Controls.Orientation.Horizontal);
            lEmpPanel.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            var lAvatar = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.Border));
            lAvatar.SetValue(FrameworkElement.WidthProperty, 26.0);
            lAvatar.SetValue(FrameworkElement.HeightProperty, 26.0);
            lAvatar.SetValue(System.Windows.Controls.Border.CornerRadiusProperty, new System.Windows.CornerRadius(13));
            lAvatar.SetResourceReference(System.Windows.Controls.Border.BackgroundProperty, "ChipBlueBg");
            lAvatar.SetValue(FrameworkElement.MarginProperty, new System.Windows.Thickness(0, 0, 10, 0));
            var lInitialsTxt = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            lInitialsTxt.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding("Initials"));
            lInitialsTxt.SetValue(System.Windows.Controls.TextBlock.FontSizeProperty, 10.5);
            lInitialsTxt.SetValue(System.Windows.Controls.TextBlock.FontWeightProperty, System.Windows.FontWeights.SemiBold);
            lInitialsTxt.SetResourceReference(System.Windows.Controls.TextBlock.ForegroundProperty, "ChipBlueText");
            lInitialsTxt.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Center);
            lInitialsTxt.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lAvatar.AppendChild(lInitialsTxt);
            lEmpPanel.AppendChild(lAvatar);
            var lEmpTxt = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            lEmpTxt.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding("Name"));
            lEmpTxt.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lEmpPanel.AppendChild(lEmpTxt);
            lEmp.CellTemplate = new System.Windows.DataTemplate { VisualTree = lEmpPanel };
            _grid.Columns.Add(lEmp);
            // Shows DateText but sorts on Date, so sorting is chronological rather than by the
            // formatted text.
            _grid.Columns.Add(TextCol(T.Or("lbldate", "Datum"), "DateText", 170, aSort: "Date"));
            _grid.Columns.Add(TextCol(T.Or("lblFrom", "Van"), "From", 80));
            _grid.Columns.Add(TextCol(T.Or("lblTo", "Tot"), "To", 80));
            // Net is shown bold, and sorts on the numeric NetMinutes rather than the formatted
            // text.
            _grid.Columns.Add(TextCol(T.Or("lblnet", "Netto"), "Net", 90, aBold: true, aSort: "NetMinutes"));
            // Type column draws a rounded pill whose background and text colour come from the
            // row's TypeBack and TypeFore.
            var lType = new System.Windows.Controls.DataGridTemplateColumn
            {
                Header = T.Or("lbltype", "Type").ToUpperInvariant(), Width = 120, SortMemberPath = "TypeText"
            };
            var lTypePill = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.Border));
            lTypePill.SetValue(System.Windows.Controls.Border.CornerRadiusProperty, new System.Windows.CornerRadius(10));
            lTypePill.SetValue(System.Windows.Controls.Border.PaddingProperty, new System.Windows.Thickness(9, 2, 9, 2));
            lTypePill.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
            lTypePill.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lTypePill.SetBinding(Border.BackgroundProperty, new System.Windows.Data.Binding("TypeBack"));
            var lTypeTxt = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            lTypeTxt.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding("TypeText"));
            lTypeTxt.SetBinding(System.Windows.Controls.TextBlock.ForegroundProperty, new System.Windows.Data.Binding("TypeFore"));
            lTypeTxt.SetValue(System.Windows.Controls.TextBlock.FontSizeProperty, 11.5);
            lTypeTxt.SetValue(System.Windows.Controls.TextBlock.FontWeightProperty, System.Windows.FontWeights.SemiBold);
            lTypePill.AppendChild(lTypeTxt);
            lType.CellTemplate = new System.Windows.DataTemplate { VisualTree = lTypePill };
            _grid.Columns.Add(lType);
            // A width of 0 makes TextCol use a star width, so the memo column fills the remaining
            // space.
            _grid.Columns.Add(TextCol(T.Or("lblmemo", "Memo"), "Memo", 0));
            // Group header text comes from GroupHeaderConverter and is only used when
            // ApplyGrouping adds a group description.
            var lGroup = new System.Windows.Controls.GroupStyle();
            var lGroupHeader = new System.Windows.FrameworkElementFactory(typeof(System.Windows.Controls.TextBlock));
            lGroupHeader.SetBinding(System.Windows.Controls.TextBlock.TextProperty, new System.Windows.Data.Binding(".")
                { Converter = new GroupHeaderConverter() });
            lGroupHeader.SetValue(System.Windows.Controls.TextBlock.FontWeightProperty, System.Windows.FontWeights.SemiBold);
            lGroupHeader.SetValue(FrameworkElement.MarginProperty, new System.Windows.Thickness(14, 10, 0, 6));
            lGroupHeader.SetResourceReference(System.Windows.Controls.TextBlock.ForegroundProperty, "CardGridHeaderText");
            lGroup.HeaderTemplate = new System.Windows.DataTemplate { VisualTree = lGroupHeader };
            _grid.GroupStyle.Add(lGroup);
            // With _rows as the ItemsSource, the grid shows the default collection view of _rows,
            // which ApplyGrouping changes.
            _grid.ItemsSource = _rows;
            // Opens the selected entry in the shift editor, and reloads only when the editor
            // returns true. Nothing happens without a roster.
            _grid.MouseDoubleClick += (_, _) =>
            {
                if (_grid.SelectedItem is RosterListRow lRow && _roster != null
                    && ShiftEditWindow.Run(System.Windows.Window.GetWindow(this), _roster, lRow.Entry))
                {
                    Search();
                }
            };
            // Checked() falls back to the grid selection, so a selection change can change the
            // count and the visibility of the delete button.
            _grid.SelectionChanged += (_, _) => UpdateSelection();
        }
        /// <summary>
        /// Read-only text column with an upper-case header. A width of 0 or less gives a star
        /// width, and the sort path defaults to the binding path.
        /// </summary>
        private static System.Windows.Controls.DataGridTextColumn TextCol(string aHeader, string aPath, double aWidth,
            bool aBold = false, string? aSort = null)
        {
            var lColumn = new System.Windows.Controls.DataGridTextColumn
            {
                Header = aHeader.ToUpperInvariant(), Binding = new System.Windows.Data.Binding(aPath), IsReadOnly = true
            };
            lColumn.SortMemberPath = aSort ?? aPath;
            lColumn.Width = aWidth > 0 ? new System.Windows.Controls.DataGridLength(aWidth) : new System.Windows.Controls.DataGridLength(1, System.Windows.Controls.DataGridLengthUnitType.Star);
            var lStyle = new System.Windows.Style(typeof(System.Windows.Controls.TextBlock));
            lStyle.Setters.Add(new System.Windows.Setter(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center));
            lStyle.Setters.Add(new System.Windows.Setter(System.Windows.Controls.TextBlock.TextTrimmingProperty, System.Windows.TextTrimming.CharacterEllipsis));
            if (aBold)
            {
                lStyle.Setters.Add(new System.Windows.Setter(System.Windows.Controls.TextBlock.FontWeightProperty, System.Windows.FontWeights.Bold));
            }
            lColumn.ElementStyle = lStyle;
            return lColumn;
        }

        /// <summary>
        /// async void: it runs on the UI thread, awaits the load on a worker thread and resumes on
        /// the UI thread to fill _rows. Any error is caught inside, so none escapes the method.
        /// </summary>
        private async void Search()
        {
            // Takes the next generation; a newer Search changes _gen, and this call then discards
            // its result.
            var lGen = ++_gen;
            // A missing start date becomes today and a missing end date becomes the start date. An
            // end date before the start is clamped, so 10 to 8 becomes a single-day search on the
            // 10th.
            var lFrom = (_from.SelectedDate ?? DateTime.Today).Date;
            var lTo = (_to.SelectedDate ?? lFrom).Date;
            if (lTo < lFrom)
            {
                lTo = lFrom;
            }
            // Employee and group filters both apply. With employees {1, 2} and group {7}, only
            // those of persons 1 and 2 who are in group 7 remain; with no filter, everyone is
            // kept.
            List<RosterPerson> lPeople = (_roster?.People ?? new System.Collections.Generic.List<RosterPerson>()).ToList();
            var lEmpIds = _emps.SelectedIds.OfType<int>().ToList();
            var lGroupIds = _groups.SelectedIds.OfType<int>().ToList();
            if (lEmpIds.Count > 0)
            {
                lPeople = lPeople.Where(p => lEmpIds.Contains(p.Id)).ToList();
            }
            if (lGroupIds.Count > 0)
            {
                lPeople = lPeople.Where(p => lGroupIds.Contains(p.GroupId)).ToList();
            }
            // All filter values are read here on the UI thread, so the background load uses copies
            // and touches no controls.
            var lType = _type.SelectedIndex;
            var lMemo = (_memo.Text ?? string.Empty).Trim();
            // Club 0 is passed when there is no roster.
            var lClub = _roster?.ClubId ?? 0;
            _busy.Visibility = Visibility.Visible;
            try
            {
                // The day after the end date is passed as the upper bound, so a range from the 5th
                // to the 5th asks for the 5th to the 6th.
                var lData = await System.Threading.Tasks.Task.Run(() =>
                    RosterData.Load(_user, lFrom, lTo.AddDays(1), lPeople, lClub));
                // A newer search has started in the meantime; leaving _rows untouched lets that
                // search's result win.
                if (lGen != _gen)
                {
                    return; // nieuwere zoekopdracht
                }
                // Person Ids must be unique here, because ToDictionary throws on a duplicate key
                // and that lands in the catch below.
                var lByPerson = lPeople.ToDictionary(p => p.Id);
                _rows.Clear();
                // Absences are never listed. Entries are ordered by start time and then by person
                // name; an entry whose employee is not among the filtered people sorts with an
                // empty name.
                foreach (RosterEntry lEntry in lData.Entries.Where(x => !x.IsAbsence)
                             .OrderBy(x => x.Start).ThenBy(x => lByPerson.TryGetValue(x.EmployeeId, out var p) ? p.Name : string.Empty))
                {
                    // Type indexes 1 to 3 each keep one RosterKind; index 0 keeps every kind.
                    if (lType == 1 && lEntry.Kind != RosterKind.Shift)
                    {
                        continue;
                    }
                    if (lType == 2 && lEntry.Kind != RosterKind.OrphanBreak)
                    {
                        continue;
                    }
                    if (lType == 3 && lEntry.Kind != RosterKind.Memo)
                    {
                        continue;
                    }
                    // Case-insensitive substring match in the current culture. A null memo counts
                    // as empty, so such an entry is dropped whenever the memo filter is not empty.
                    if (lMemo.Length > 0 && (lEntry.Memo ?? string.Empty)
                            .IndexOf(lMemo, StringComparison.CurrentCultureIgnoreCase) < 0)
                    {
                        continue;
                    }
                    // Person stays null when the entry's employee is not among the filtered
                    // people; the totals then group it under Id 0.
                    var lRow = new RosterListRow
                    {
                        Entry = lEntry, Person = lByPerson.TryGetValue(lEntry.EmployeeId, out var p) ? p : null
                    };
                    // Each new row reports checkbox changes so the selection count and delete
                    // button stay current. The old rows are discarded by Clear along with their
                    // handlers.
                    lRow.PropertyChanged += (_, e) =>
                    {
                        if (e.PropertyName == nameof(RosterListRow.Checked))
                        {
                            UpdateSelection();
                        }
                    };
                    _rows.Add(lRow);
                }
                // Grouping first, then totals and selection, all computed from the newly filled
                // _rows.
                ApplyGrouping();
                UpdateTotals();
                UpdateSelection();
            }
            catch (Exception ex)
            {
                // If the load fails, _rows still holds the previous result; the error is logged in
                // full and its message shown to the user.
                DebugLog.Warn("rooster: lijst: " + ex, "Roster");
                MessageDialog.Warn(System.Windows.Window.GetWindow(this), ex.Message);
            }
            finally
            {
                // Only the newest search hides the progress bar. A superseded one still runs this
                // finally block but leaves the bar visible for the search that is still loading.
                if (lGen == _gen)
                {
                    _busy.Visibility = Visibility.Collapsed;
                }
            }
        }
        /// <summary>
        /// Works on the same default view that the grid shows. Clearing first means mode 0 ends up
        /// with no grouping at all.
        /// </summary>
        private void ApplyGrouping()
        {
            var lView = System.Windows.Data.CollectionViewSource.GetDefaultView(_rows);
            lView.GroupDescriptions.Clear();
            if (_grouping == 1)
            {
                lView.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription(nameof(RosterListRow.Name)));
            }
            else if (_grouping == 2)
            {
                lView.GroupDescriptions.Add(new System.Windows.Data.PropertyGroupDescription(nameof(RosterListRow.DayGroup)));
            }
        }
        /// <summary>
        /// Totals over all loaded rows, not over the grid selection. Per person, rows are grouped
        /// by person Id, or 0 when Person is null, and shown as the first word of the name plus the
        /// summed hours; rows of 90 and 150 minutes show RosterFormat.Hours(240).
        /// </summary>
        private void UpdateTotals()
        {
            _totRows.Text = _rows.Count + " " + ClubUtilities.ResolvePlural(T.Or("lblrows2", "regels"), _rows.Count);
            _totNet.Text = RosterFormat.Hours(_rows.Sum(r => r.NetMinutes));
            _totPer.Text = string.Join(" · ", _rows.GroupBy(r => r.Person?.Id ?? 0)
                .Select(g => (g.First().Person?.Name ?? string.Empty).Split(' ')[0] + " " + RosterFormat.Hours(g.Sum(r => r.NetMinutes))));
        }

        /// <summary>
        /// Ticked rows take priority; only when none are ticked does the highlighted grid selection
        /// count, so selecting rows is enough to delete them.
        /// </summary>
        private List<RosterListRow> Checked()
        {
            var lChecked = _rows.Where(r => r.Checked).ToList();
            return lChecked.Count > 0 ? lChecked : _grid.SelectedItems.OfType<RosterListRow>().ToList();
        }
        /// <summary>
        /// The count text is pluralised first, and then {0} is replaced by the number. The delete
        /// button shows only when there is something to delete and the roster allows editing.
        /// </summary>
        private void UpdateSelection()
        {
            var lCount = Checked().Count;
            var lCanEdit = _roster?.CanEdit ?? false;
            _selCount.Text = lCount > 0
                ? ClubUtilities.ResolvePlural(T.Or("lblnselected", "{0} geselecteerd"), lCount).Replace("{0}", lCount.ToString())
                : string.Empty;
            _delete.Visibility = lCount > 0 && lCanEdit ? Visibility.Visible : Visibility.Collapsed;
        }
        /// <summary>
        /// Deletes the rows from Checked() after a confirmation that defaults to No. Without edit
        /// rights it returns quietly, which also covers the Delete key path.
        /// </summary>
        private void DeleteChecked()
        {
            if (_roster?.CanEdit != true)
            {
                return;
            }
            List<RosterListRow> lChecked = Checked();
            if (lChecked.Count == 0)
            {
                return;
            }
            if (!MessageDialog.AskDefaultNo(
                    System.Windows.Window.GetWindow(this), ClubUtilities.ResolvePlural(T.Get("msgAskNbrItemsDelete",
                        lChecked.Count.ToString(), "", ""), lChecked.Count)))
            {
                return;
            }
            // Shifts go through the staff schedule factory; every other kind is deleted as a
            // ScheduleItem. Both use Entry.Block.Id.
            foreach (RosterListRow lRow in lChecked)
            {
                // Each row has its own try, so one failed delete is only logged and the remaining
                // rows are still processed.
                try
                {
                    if (lRow.Entry.Kind == RosterKind.Shift)
                    {
                        _user.StaffScheduleFactory.DeleteShift(lRow.Entry.Block.Id);
                    }
                    else
                    {
                        new ScheduleItem(_user, lRow.Entry.Block.Id).Delete();
                    }
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("rooster: lijst verwijderen: " + ex.Message, "Roster");
                }
            }
            // Reloads afterwards so deleted rows disappear and totals and the selection are
            // recomputed.
            Search();
        }
        /// <summary>
        /// Period for export and print headings in dd/MM/yyyy. Either missing date is shown as
        /// today.
        /// </summary>
        private string PeriodText
        {
            get
            {
                return $"{_from.SelectedDate ?? DateTime.Today:dd/MM/yyyy}" + " – "
                       + $"{_to.SelectedDate ?? DateTime.Today:dd/MM/yyyy}";
            }
        }
        /// <summary>
        /// Writes the current rows to an .xlsx file: title with the period in row 1, headers in row
        /// 3, data from row 4, with group headers and subtotals when grouped, then a total after
        /// one empty row.
        /// </summary>
        private void Excel()
        {
            var lDialog = new SaveFileDialog
            {
                FileName = T.Or("lblschedule", "Uurrooster") + ".xlsx", DefaultExt = ".xlsx", Filter = "Excel (*.xlsx)|*.xlsx"
            };
            if (lDialog.ShowDialog(System.Windows.Window.GetWindow(this)) != true)
            {
                return;
            }
            try
            {
                using var lWorkbook = new XLWorkbook();
                var lSheet = lWorkbook.Worksheets.Add(T.Or("lblschedule", "Uurrooster"));
                lSheet.Cell(1, 1).Value = T.Or("lblschedule", "Uurrooster") + " · " + PeriodText;
                lSheet.Cell(1, 1).Style.Font.SetBold();
                string[] lHeaders =
                {
                    T.Or("lblEmployee", "Medewerker"), T.Or("lbldate", "Datum"), T.Or("lblFrom", "Van"), T.Or("lblTo", "Tot"),
                    T.Or("lblnet", "Netto (u)"), T.Or("lbltype", "Type"), T.Or("lblmemo", "Memo")
                };
                for (var lCol = 0; lCol < lHeaders.Length; lCol++)
                {
                    lSheet.Cell(3, lCol + 1).Value = lHeaders[lCol];
                    lSheet.Cell(3, lCol + 1).Style.Font.SetBold();
                }
                var lRow = 4;
                // Follows the grid's grouping mode. Flat mode puts everything under one empty key,
                // which gets no header or subtotal row. GroupBy keeps first-appearance order,
                // which follows the start-time order from Search.
                IEnumerable<IGrouping<string, RosterListRow>> lGroups = _grouping == 1
                    ? _rows.GroupBy(x => x.Name)
                    : _grouping == 2 ? _rows.GroupBy(x => x.DayGroup) : _rows.GroupBy(_ => string.Empty);
                foreach (IGrouping<string, RosterListRow> lGroup in lGroups)
                {
                    if (lGroup.Key.Length > 0)
                    {
                        lSheet.Cell(lRow, 1).Value = lGroup.Key;
                        lSheet.Cell(lRow, 1).Style.Font.SetBold();
                        lRow++;
                    }
                    foreach (RosterListRow lData in lGroup)
                    {
                        lSheet.Cell(lRow, 1).Value = lData.Name;
                        // The date is written as a real date value with a date format, so the
                        // spreadsheet can sort and calculate with it.
                        lSheet.Cell(lRow, 2).Value = lData.Date;
                        lSheet.Cell(lRow, 2).Style.DateFormat.Format = "dd/MM/yyyy";
                        lSheet.Cell(lRow, 3).Value = lData.From;
                        lSheet.Cell(lRow, 4).Value = lData.To;
                        // Net minutes become decimal hours rounded to two places, so 100 minutes
                        // gives 1.67 and 135 gives 2.25.
                        lSheet.Cell(lRow, 5).Value = Math.Round(lData.NetMinutes / 60.0, 2);
                        lSheet.Cell(lRow, 6).Value = lData.TypeText;
                        lSheet.Cell(lRow, 7).Value = lData.Memo;
                        lRow++;
                    }
                    if (lGroup.Key.Length > 0)
                    {
                        // Subtotal label in the To column, with the group's hours beside it in the
                        // Net column.
                        lSheet.Cell(lRow, 4).Value = T.Or("lblsubtotal", "Subtotaal");
                        lSheet.Cell(lRow, 5).Value = Math.Round(lGroup.Sum(x => x.NetMinutes) / 60.0, 2);
                        lSheet.Range(lRow, 4, lRow, 5).Style.Font.SetBold();
                        lRow++;
                    }
                }
                // lRow + 1 leaves one empty row between the data and the grand total line.
                lSheet.Cell(lRow + 1, 1).Value = _rows.Count + " " + ClubUtilities.ResolvePlural(T.Or("lblrows2", "regels"), _rows.Count);
                lSheet.Cell(lRow + 1, 4).Value = T.Or("lbltotal", "Totaal");
                lSheet.Cell(lRow + 1, 5).Value = Math.Round(_rows.Sum(x => x.NetMinutes) / 60.0, 2);
                lSheet.Range(lRow + 1, 1, lRow + 1, 5).Style.Font.SetBold();
                // Columns are sized to their contents before saving. Any error while building or
                // saving is shown to the user and nothing else happens.
                lSheet.Columns().AdjustToContents();
                lWorkbook.SaveAs(lDialog.FileName);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(System.Windows.Window.GetWindow(this), ex.Message);
            }
        }
        /// <summary>
        /// Builds string rows for RosterPrinter with the same grouping as the grid. Group headers
        /// are one-element rows starting with "#", and subtotal rows carry an eighth element "!"
        /// after the seven columns.
        /// </summary>
        private void Print()
        {
            string[] lHeaders =
            {
                T.Or("lblEmployee", "Medewerker"), T.Or("lbldate", "Datum"), T.Or("lblFrom", "Van"), T.Or("lblTo", "Tot"),
                T.Or("lblnet", "Netto"), T.Or("lbltype", "Type"), T.Or("lblmemo", "Memo")
            };
            var lRows = new List<string[]>();
            IEnumerable<IGrouping<string, RosterListRow>> lGroups = _grouping == 1
                ? _rows.GroupBy(x => x.Name)
                : _grouping == 2 ? _rows.GroupBy(x => x.DayGroup) : _rows.GroupBy(_ => string.Empty);
            foreach (IGrouping<string, RosterListRow> lGroup in lGroups)
            {
                if (lGroup.Key.Length > 0)
                {
                    lRows.Add(new[] { "#" + lGroup.Key });
                }
                foreach (RosterListRow lData in lGroup)
                {
                    // Uses the formatted display texts (DateText, Net), unlike Excel, which writes
                    // raw dates and decimal hours.
                    lRows.Add(new[] { lData.Name, lData.DateText, lData.From, lData.To, lData.Net, lData.TypeText, lData.Memo });
                }
                if (lGroup.Key.Length > 0)
                {
                    lRows.Add(new[] { string.Empty, string.Empty, string.Empty, T.Or("lblsubtotal", "Subtotaal"),
                        RosterFormat.Hours(lGroup.Sum(x => x.NetMinutes)), string.Empty, string.Empty, "!" });
                }
            }
            // One line with the row count and total net hours for the whole list.
            var lTotals = _rows.Count + " " + ClubUtilities.ResolvePlural(T.Or("lblrows2", "regels"), _rows.Count) + " · " + T.Or("lbltotal", "Totaal")
                          + " " + RosterFormat.Hours(_rows.Sum(x => x.NetMinutes));
            RosterPrinter.PrintTable(System.Windows.Window.GetWindow(this), _user,
                T.Or("lblschedule", "Uurrooster") + " – " + T.Or("lbllistview", "lijst"), PeriodText, lHeaders,
                new[] { 2.2f, 1.6f, 0.7f, 0.7f, 0.8f, 1f, 2.6f }, lRows, lTotals, true, false);
        }

        /// <summary>Groepskop met aantal regels en netto uren van de groep.</summary>
        private sealed class GroupHeaderConverter : System.Windows.Data.IValueConverter
        {
            /// <summary>
            /// The header binding passes the CollectionViewGroup itself. It shows the group name,
            /// the row count and the summed hours; a group of 3 rows totalling 450 minutes shows
            /// the name, "3" with the plural label, and RosterFormat.Hours(450).
            /// </summary>
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                if (value is not CollectionViewGroup lGroup)
                {
                    return string.Empty;
                }
                List<RosterListRow> lRows = lGroup.Items.OfType<RosterListRow>().ToList();
                return lGroup.Name + "  ·  " + lRows.Count + " " + ClubUtilities.ResolvePlural(T.Or("lblrows2", "regels"), lRows.Count)
                       + " · " + RosterFormat.Hours(lRows.Sum(r => r.NetMinutes));
            }
            /// <summary>
            /// Group headers are display-only, so there is nothing to convert back.
            /// </summary>
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                throw new NotSupportedException();
            }
        }
    }
}
