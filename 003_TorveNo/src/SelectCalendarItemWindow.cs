/*
 * Shows a modal list of one calendar group's activities on one day so the user can pick one. Ask
 * builds the window, shows it and hands back the chosen CalendarItem only when the dialog closes
 * with a true result. The calendar combo box, the date picker and the previous and next day
 * actions all lead to RefreshData. RefreshData reads the rows, turns each into a private Line and
 * binds them, sorted by start time, to the grid. _group and the date picker's value are the state
 * that every reload reads, and _ready keeps reloads off until the constructor has wired
 * everything. Choosing goes through Select, from the Kiezen button or a double-click, while the
 * per-row open button shows ActivityWindow and reloads when that window reports changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;
using CalendarItem = Drabezo.TorveNo.BusinessLayer.CalendarItem;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>Blad met de activiteiten van een agenda voor een dag, om er een te kiezen.</summary>
    internal sealed class SelectCalendarItemWindow : ConfigWindow
    {
        /// <summary>
        /// Supplies the current time, the calendar group list, room lookup and money rounding, and
        /// is passed into every data load and into ActivityWindow.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// DisplayMemberPath makes each CalendarGroup item show its Description property.
        /// </summary>
        private readonly ComboBox _calendar = new ComboBox { Width = 240, DisplayMemberPath = "Description" };
        private readonly DatePicker _date = new DatePicker { Width = 160 };
        private readonly DataGrid _grid = new DataGrid();
        /// <summary>
        /// Sits in the same grid cell as the data card and is only made visible by RefreshData when
        /// no line was loaded.
        /// </summary>
        private readonly EmptyState _empty = new EmptyState { Icon = PackIconLucideKind.Calendar, Visibility = Visibility.Collapsed };
        /// <summary>
        /// The group whose activities are shown; when null, RefreshData does nothing.
        /// </summary>
        private CalendarGroup _group;
        /// <summary>
        /// Created in BuildCommandBar; SetButtons checks it for null before using it.
        /// </summary>
        private Button _select;
        /// <summary>
        /// RefreshData returns at once until this is set, at the end of the constructor after both
        /// selectors have their values and handlers; the first real load comes from the Loaded
        /// event.
        /// </summary>
        private bool _ready;

        /// <summary>De gekozen activiteit; alleen na "Kiezen".</summary>
        public CalendarItem Selected { get; private set; }

        /// <summary>
        /// Builds the bars and body before filling the selectors. The change handlers are attached
        /// only after the initial group and date are assigned, so those assignments cause no
        /// reload.
        /// </summary>
        private SelectCalendarItemWindow(Window aOwner, ConnectedUser aUser, CalendarGroup aGroup)
        {
            _user = aUser;
            _group = aGroup;
            Owner = aOwner;
            Title = T.Or("LBLSELECTACTIVITY", "Kies een activiteit");
            Width = 1000;
            Height = 600;
            MinWidth = 760;
            MinHeight = 380;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            _calendar.SetResourceReference(StyleProperty, "ConfigCombo");
            _date.SetResourceReference(StyleProperty, "ConfigDate");

            CommandBar = BuildCommandBar();
            RecordBar = BuildFilterRow();
            ContentScrolls = false;
            Content = BuildBody();

            // Escape closes the window without setting DialogResult, so ShowDialog does not return
            // true and Ask returns null. Marking the key handled here stops it from travelling
            // further.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == Key.Escape)
                {
                    e.Handled = true;
                    Close();
                }
            };
            // Lets the base window's previous and next requests step the day the same way as the
            // arrow buttons.
            PreviousRequested += () => MoveDay(-1);
            NextRequested += () => MoveDay(1);

            // If reading the group list throws, the error is swallowed and the combo stays empty;
            // _group still holds aGroup, so that group's activities load anyway.
            try
            {
                _calendar.ItemsSource = aUser.CalendarGroups.CalendarGroupList.ToList();
            }
            catch
            {
            }
            // Matches on Id rather than on the object itself; a null aGroup or an empty list
            // leaves nothing selected.
            _calendar.SelectedItem = (_calendar.ItemsSource as IEnumerable<CalendarGroup>)?.FirstOrDefault(g => g.Id == aGroup?.Id);
            _date.SelectedDate = aUser.Now.Date;
            // If the selection is cleared or is not a CalendarGroup, the previous group is kept
            // and reloaded instead of being set to null.
            _calendar.SelectionChanged += (s, e) => { _group = _calendar.SelectedItem as CalendarGroup ?? _group; RefreshData(); };
            _date.SelectedDateChanged += (s, e) => RefreshData();
            _ready = true;
            Loaded += (s, e) => RefreshData();
        }

        /// <summary>Opent de keuzelijst; geeft de gekozen activiteit als er één werd gekozen.</summary>
        public static CalendarItem Ask(Window aOwner, ConnectedUser aUser, CalendarGroup aGroup)
        {
            var window = new SelectCalendarItemWindow(aOwner, aUser, aGroup);
            // ShowDialog returns true only after Select has set DialogResult; Cancel, Escape and
            // the window's close all give null here.
            return window.ShowDialog() == true ? window.Selected : null;
        }

        private UIElement BuildCommandBar()
        {
            var bar = new StackPanel { Orientation = Orientation.Horizontal };
            _select = new Button { Content = T.Or("lblChoose", "Kiezen") };
            _select.SetResourceReference(StyleProperty, "ConfigPrimary");
            AutomationProperties.SetAutomationId(_select, "btnChoose");
            // Select decides whether the window closes; it stays open when no row is selected or
            // the item cannot be built.
            _select.Click += (s, e) => Select();
            bar.Children.Add(_select);
            var cancel = ConfigCode.TextButton(T.Or("btnCancel", "Annuleren"));
            // IsCancel makes WPF treat this as the dialog's cancel button as well as closing it
            // through the Click handler.
            cancel.IsCancel = true;
            AutomationProperties.SetAutomationId(cancel, "btnCancel");
            cancel.Click += (s, e) => Close();
            bar.Children.Add(cancel);
            return bar;
        }

        private UIElement BuildFilterRow()
        {
            var row = new StackPanel { Orientation = Orientation.Horizontal, Children = { ConfigCode.BarLabel(T.Or("lblCalendar", "Kalender")) } };
            AutomationProperties.SetAutomationId(_calendar, "cmbCalendar");
            row.Children.Add(_calendar);
            var day = ConfigCode.BarLabel(T.Or("lblday", "Dag"));
            day.Margin = new Thickness(20, 0, 8, 0);
            row.Children.Add(day);
            // The tooltip shows the keyboard shortcut next to the translated label.
            var previous = ConfigCode.IconButton(PackIconLucideKind.ChevronLeft, T.Or("lblPreviousDay", "Vorige dag") + " (Alt+←)");
            AutomationProperties.SetAutomationId(previous, "btnPreviousDay");
            previous.Click += (s, e) => MoveDay(-1);
            row.Children.Add(previous);
            AutomationProperties.SetAutomationId(_date, "dtDay");
            row.Children.Add(_date);
            var next = ConfigCode.IconButton(PackIconLucideKind.ChevronRight, T.Or("lblNextDay", "Volgende dag") + " (Alt+→)");
            next.Margin = new Thickness(6, 0, 0, 0);
            AutomationProperties.SetAutomationId(next, "btnNextDay");
            // Setting the date in MoveDay raises SelectedDateChanged, which triggers the reload.
            next.Click += (s, e) => MoveDay(1);
            row.Children.Add(next);
            return row;
        }

        /// <summary>
        /// Columns added through AddColumn get a key for the column chooser attached by
        /// SearchColumns; the open column is added without one. The filter and chooser are attached
        /// after all columns exist.
        /// </summary>
        private UIElement BuildBody()
        {
            _grid.IsReadOnly = true;
            _grid.SelectionMode = DataGridSelectionMode.Single;
            _grid.AutoGenerateColumns = false;
            _grid.HeadersVisibility = DataGridHeadersVisibility.Column;
            AutomationProperties.SetAutomationId(_grid, "grdActivities");
            var card = ConfigCode.GridCard(_grid);

            // Width 0 gives this column the remaining star width, so it takes up whatever space
            // the fixed-width columns leave.
            AddColumn(ActivityColumn(), "lblactivity");
            AddColumn(Text(T.Or("lblroom", "Zaal"), "Room", 140), "lblroom");
            // Displays the formatted time but sorts on the DateTime Begin, so a value shown with
            // its day and month still sorts in true time order.
            AddColumn(Text(T.Or("lblbegin", "Begin"), "BeginText", 90, "Begin"), "lblbegin");
            AddColumn(Text(T.Or("lblend", "Einde"), "EndText", 90, "End"), "lblend");
            // Shows Places, such as "12/20", but sorts on the integer Max, so sorting is numeric
            // rather than by text.
            var max = Text(T.Or("lblmax", "Max."), "Places", 80, "Max", true);
            max.HeaderStyle = RightHeader();
            AddColumn(max, "lblmax");
            AddColumn(StatusColumn(), "lblstatus");
            // Sorts on the nullable decimal Cost instead of the formatted text.
            var cost = Text(T.Or("lblcostPrice", "Prijs"), "CostText", 100, "Cost", true);
            cost.HeaderStyle = RightHeader();
            AddColumn(cost, "lblcostPrice");
            // Memo en 'door wie' staan standaard uit; de rest zet de gebruiker zelf
            // aan en uit via de titelbalken menu.
            var note = Text(T.Or("lblnote", "Memo"), "Note", 160);
            // Collapsed at the start; the user can turn it on through the column-title menu.
            note.Visibility = Visibility.Collapsed;
            AddColumn(note, "lblnote");
            // 'Aangemaakt door': wie de activiteit aanmaakte.
            var createdBy = Text(T.Or("lblCreatedBy", "Aangemaakt door"), "CreatedBy", 140);
            createdBy.Visibility = Visibility.Collapsed;
            AddColumn(createdBy, "lblCreatedBy");
            // Eén knop rechts om de activiteit te openen.
            _grid.Columns.Add(OpenColumn());
            GridValueFilter.Attach(_grid);
            // Rechtsklik op een kolomtitel om te kiezen welke kolommen zichtbaar zijn.
            SearchColumns.Attach(_grid, ViewType.CalendarItem, _user, false);
            _grid.MouseDoubleClick += Grid_MouseDoubleClick;
            // Clicks from buttons inside the cells bubble up to the grid as ButtonBase.ClickEvent,
            // so one handler serves every row; Grid_OpenClick filters them by Tag.
            _grid.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler(Grid_OpenClick));
            _grid.SelectionChanged += (s, e) => SetButtons();

            // Card and empty state share one cell, so the empty state is drawn over the grid when
            // shown.
            var grid = new Grid();
            grid.Children.Add(card);
            grid.Children.Add(_empty);

            var panel = new DockPanel();
            var help = ConfigCode.Note(T.Or("lblSelectActivityHelp", "Dubbelklik op een activiteit om ze te kiezen; ↗ opent de activiteit. Memo en Aangemaakt door zet je aan met een rechtsklik op een kolomtitel."));
            help.Margin = new Thickness(2, 10, 2, 0);
            // The help note is docked at the bottom and added first, so the grid, as the
            // DockPanel's last child, fills the rest of the space.
            DockPanel.SetDock(help, Dock.Bottom);
            panel.Children.Add(help);
            panel.Children.Add(grid);
            return panel;
        }

        /// <summary>
        /// Creates a one-way bound text column. A width of 0 or less means star width with a
        /// minimum of 200; for example, ActivityColumn passes 0 and gets 1* at least 200 wide,
        /// while Room gets a fixed 140. aSortPath replaces the default sort property. aRight
        /// applies the application's ExeCellRight style, which is null if there is no application
        /// or no such resource.
        /// </summary>
        private static DataGridTextColumn Text(string aHeader, string aPath, double aWidth, string aSortPath = null, bool aRight = false)
        {
            var column = new DataGridTextColumn
            {
                Header = aHeader,
                Binding = new Binding(aPath) { Mode = BindingMode.OneWay },
                Width = aWidth <= 0 ? new DataGridLength(1, DataGridLengthUnitType.Star) : new DataGridLength(aWidth)
            };
            if (aSortPath != null)
                column.SortMemberPath = aSortPath;
            if (aWidth <= 0)
                column.MinWidth = 200;
            if (aRight)
                column.ElementStyle = System.Windows.Application.Current?.TryFindResource("ExeCellRight") as Style;
            return column;
        }

        /// <summary>Activiteit; te lange namen worden afgekapt met (...), geannuleerde
        /// activiteiten doorgestreept.</summary>
        private static DataGridTextColumn ActivityColumn()
        {
            var column = Text(T.Or("lblactivity", "Activiteit"), "Description", 0);
            var style = new Style(typeof(TextBlock));
            style.Setters.Add(new Setter(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis));
            // The trigger binds to the row's Line, so only lines whose Cancelled is true get the
            // strikethrough and the muted colour.
            var cancelled = new DataTrigger { Binding = new Binding("Cancelled"), Value = true };
            cancelled.Setters.Add(new Setter(TextBlock.TextDecorationsProperty, TextDecorations.Strikethrough));
            // DynamicResourceExtension makes the colour follow the CardGridMuted resource wherever
            // it is resolved, rather than a fixed brush.
            cancelled.Setters.Add(new Setter(TextBlock.ForegroundProperty, new DynamicResourceExtension("CardGridMuted")));
            style.Triggers.Add(cancelled);
            column.ElementStyle = style;
            return column;
        }

        /// <summary>Een streepje, of een rode markering als de activiteit geannuleerd is.</summary>
        private static DataGridTemplateColumn StatusColumn()
        {
            // Both elements sit in one Grid cell, and their visibility comes from the same
            // Cancelled flag through converters set the opposite way. For Cancelled true, the dash
            // collapses and the red chip shows StatusText; for false, only the dash shows.
            var panel = new FrameworkElementFactory(typeof(Grid));
            var dash = new FrameworkElementFactory(typeof(TextBlock));
            dash.SetValue(TextBlock.TextProperty, "-");
            dash.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            dash.SetBinding(VisibilityProperty, new Binding("Cancelled") { Converter = new BoolToVisibility { Inverse = true } });
            dash.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            panel.AppendChild(dash);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetResourceReference(StyleProperty, "ChipRed");
            border.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            border.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
            border.SetBinding(VisibilityProperty, new Binding("Cancelled") { Converter = new BoolToVisibility() });
            var text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("StatusText"));
            border.AppendChild(text);
            panel.AppendChild(border);
            return new DataGridTemplateColumn
            {
                Header = T.Or("lblstatus", "Status"),
                CellTemplate = new DataTemplate { VisualTree = panel },
                SortMemberPath = "StatusText",
                Width = new DataGridLength(130)
            };
        }

        private static DataGridTemplateColumn OpenColumn()
        {
            var button = new FrameworkElementFactory(typeof(Button));
            button.SetResourceReference(StyleProperty, "ConfigIconButton");
            button.SetValue(HeightProperty, 26.0);
            button.SetValue(WidthProperty, 28.0);
            button.SetValue(MarginProperty, new Thickness(0));
            button.SetValue(ToolTipProperty, T.Or("mnuOpen", "Openen"));
            // Grid_OpenClick only reacts to buttons carrying this exact Tag, which tells them
            // apart from any other button in the grid.
            button.SetValue(TagProperty, "open");
            var glyph = new FrameworkElementFactory(typeof(PackIconLucide));
            glyph.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.SquareArrowOutUpRight);
            glyph.SetResourceReference(StyleProperty, "ConfigGlyph");
            button.AppendChild(glyph);
            return new DataGridTemplateColumn
            {
                Header = string.Empty,
                CellTemplate = new DataTemplate { VisualTree = button },
                Width = new DataGridLength(44),
                CanUserResize = false,
                CanUserSort = false
            };
        }

        /// <summary>
        /// Built once and then shared by every instance of this window, so it is shared by both
        /// right-aligned headers and later windows as well.
        /// </summary>
        private static Style _rightHeader;

        private static Style RightHeader()
        {
            if (_rightHeader != null)
                return _rightHeader;
            // Based on the application's ExeCardGridHeader style when it can be found, with only
            // the header alignment changed; without that resource the style has no base.
            var style = new Style(typeof(DataGridColumnHeader), System.Windows.Application.Current?.TryFindResource("ExeCardGridHeader") as Style);
            style.Setters.Add(new Setter(HorizontalContentAlignmentProperty, HorizontalAlignment.Right));
            _rightHeader = style;
            return style;
        }

        private void MoveDay(int aDays)
        {
            // Falls back to the user's current day when the picker is empty. For example, the last
            // day of a month plus 1 gives the first of the next month, since AddDays handles the
            // rollover.
            var day = (_date.SelectedDate ?? _user.Now.Date).Date;
            _date.SelectedDate = day.AddDays(aDays);
        }

        private void RefreshData()
        {
            // Skips loads triggered while the constructor is still running and any load with no
            // group chosen.
            if (!_ready || _group == null)
                return;
            var day = (_date.SelectedDate ?? _user.Now.Date).Date;
            var lines = new List<Line>();
            var cancelled = T.Or("lblcancelled", "Geannuleerd");
            try
            {
                // The wait cursor is reset in finally, so it is cleared even when loading throws.
                Mouse.OverrideCursor = Cursors.Wait;
                // Reads the calendar rows for this user, day and group id, and casts each to the
                // typed planner row.
                foreach (DLPlanner.STCALENDARRow row in new CalendarItems(_user, day, _group.Id, false, true).GetData().Rows)
                {
                    // Skips rows marked Deleted, whose values cannot be read as current data.
                    if (row.RowState == System.Data.DataRowState.Deleted)
                        continue;
                    // Nullable database columns are mapped to empty text or 0 so the grid never
                    // binds to a DBNull value.
                    var cost = row.IscostNull() ? (decimal?)null : row.cost;
                    lines.Add(new Line
                    {
                        Id = row.cal_id,
                        Description = row.Iscal_descriptionNull() ? string.Empty : row.cal_description,
                        Room = _user.Rooms.FindById(row.room_id)?.Description ?? string.Empty,
                        Begin = row.start_date,
                        End = row.stop_date,
                        BeginText = Hour(row.start_date, day),
                        EndText = Hour(row.stop_date, day),
                        Booked = row.Isbooked_itemsNull() ? 0 : row.booked_items,
                        Max = row.Ismax_itemsNull() ? 0 : row.max_items,
                        Cancelled = row.cancelled,
                        StatusText = row.cancelled ? cancelled : string.Empty,
                        Cost = cost,
                        CostText = cost.HasValue ? Money(cost.Value) : string.Empty,
                        Note = row.Iscal_noteNull() ? string.Empty : row.cal_note,
                        CreatedBy = row.Iscreated_byNull() ? string.Empty : row.created_by
                    });
                }
            }
            catch (Exception ex)
            {
                // On an error the message is logged and shown, but the lines read before the
                // failure are still bound below.
                DebugLog.Warn("activiteit kiezen: laden: " + ex.Message, "Activity");
                MessageDialog.Warn(this, ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
            // Lines are sorted by start time here, so index 0 is the earliest activity. Selecting
            // it enables Kiezen at once.
            _grid.ItemsSource = lines.OrderBy(l => l.Begin).ToList();
            if (lines.Count > 0)
                _grid.SelectedIndex = 0;
            // The empty-state text names the current group's Description through the {0}
            // placeholder, in the current culture.
            _empty.Title = string.Format(System.Globalization.CultureInfo.CurrentCulture, T.Or("lblNoActivities", "Er is geen activiteit gevonden voor {0} op deze dag"), _group.Description);
            _empty.Visibility = lines.Count == 0 ? Visibility.Visible : Visibility.Collapsed;
            SetButtons();
        }

        /// <summary>
        /// Shows only HH:mm when the time falls on the shown day. A time on another day, such as an
        /// end after midnight, also shows day and month as dd/MM HH:mm. aDay is already a date
        /// without time, so comparing with aTime.Date works.
        /// </summary>
        private static string Hour(DateTime aTime, DateTime aDay)
        {
            return aTime.Date == aDay ? aTime.ToString("HH:mm", System.Globalization.CultureInfo.CurrentCulture) : aTime.ToString("dd/MM HH:mm", System.Globalization.CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Uses the user's money rounding and, if that throws, falls back to two decimals in the
        /// current culture; for example, 12.5 becomes "12.50" where the decimal separator is a
        /// point.
        /// </summary>
        private string Money(decimal d)
        {
            try { return _user.RoundMoneyNoRuleCurrency(d); }
            catch { return d.ToString("N2", System.Globalization.CultureInfo.CurrentCulture); }
        }

        private void SetButtons()
        {
            if (_select != null)
                _select.IsEnabled = _grid.SelectedItem is Line;
        }

        /// <summary>True als we op een knop in een rij zitten.</summary>
        private static bool InButton(DependencyObject d)
        {
            while (d != null && !(d is DataGridRow))
            {
                if (d is ButtonBase)
                    return true;
                d = d is System.Windows.Media.Visual ? System.Windows.Media.VisualTreeHelper.GetParent(d) : LogicalTreeHelper.GetParent(d);
            }
            return false;
        }

        /// <summary>Dubbelklik op een rij kiest de activiteit, behalve op een knop in de rij.</summary>
        private void Grid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(e.OriginalSource is FrameworkElement element) || !(element.DataContext is Line) || InButton(element))
                return;
            // Selects the clicked line first, because Select reads the grid's SelectedItem.
            _grid.SelectedItem = element.DataContext;
            Select();
        }

        private void Grid_OpenClick(object sender, RoutedEventArgs e)
        {
            if (!(e.OriginalSource is Button b) || b.Tag as string != "open")
                return;
            if (!(b.DataContext is Line line))
                return;
            // Marks the click handled so it does not bubble further once the open button has been
            // recognised.
            e.Handled = true;
            try
            {
                var window = new ActivityWindow(this, _user, new CalendarItem(_user, line.Id, 0));
                window.ShowDialog();
                // Reloads only when the activity window reports changed data, so edits such as a
                // new time or a cancellation show up in the list.
                if (window.DataChanged)
                    RefreshData();
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>
        /// Builds the CalendarItem from the selected line's Id. If there is no selection or the
        /// build throws, a message is shown and the window stays open.
        /// </summary>
        private void Select()
        {
            if (!(_grid.SelectedItem is Line line))
            {
                MessageDialog.Info(this, T.Or("msgSelectRow", "Selecteer eerst een rij."));
                return;
            }
            try
            {
                Selected = new CalendarItem(_user, line.Id, 0);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            // Setting DialogResult closes the modal window and makes ShowDialog return true, which
            // Ask turns into Selected.
            DialogResult = true;
        }

        /// <summary>Voegt een kolom met zijn sleutel voor de kolomkeuze toe aan de lijst.</summary>
        private void AddColumn(DataGridColumn aColumn, string aKey)
        {
            // The key is set before the column is added, so it is already there when the grid
            // takes the column.
            SearchColumns.SetKey(aColumn, aKey);
            _grid.Columns.Add(aColumn);
        }

        /// <summary>
        /// Flat row model for the grid: the text fields are formatted once in RefreshData, while
        /// Begin, End, Max and Cost keep raw values for sorting.
        /// </summary>
        private sealed class Line
        {
            public int Id { get; set; }
            public string Description { get; set; }
            public string Room { get; set; }
            public DateTime Begin { get; set; }
            public DateTime End { get; set; }
            public string BeginText { get; set; }
            public string EndText { get; set; }
            public int Booked { get; set; }
            public int Max { get; set; }
            /// <summary>
            /// With Booked 12 and Max 20 this gives "12/20"; with Max 0, including a null max in
            /// the data, it gives only "12".
            /// </summary>
            public string Places => Max > 0 ? Booked + "/" + Max : Booked.ToString(System.Globalization.CultureInfo.CurrentCulture);
            public bool Cancelled { get; set; }
            public string StatusText { get; set; }
            public decimal? Cost { get; set; }
            public string CostText { get; set; }
            public string Note { get; set; }
            public string CreatedBy { get; set; }
        }

        private sealed class BoolToVisibility : System.Windows.Data.IValueConverter
        {
            public bool Inverse { get; set; }
            public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
            {
                // Any value that is not a bool counts as false. Visible results when the flag
                // differs from Inverse; for example, Inverse true with value true gives Collapsed.
                var flag = value is bool b && b;
                return (flag != Inverse) ? Visibility.Visible : Visibility.Collapsed;
            }
            public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture) => throw new NotSupportedException();
        }
    }
}
