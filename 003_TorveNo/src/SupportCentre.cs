/*
 * Shows a non-modal window with the logged sessions of one workstation, and adds two helpers: a
 * per-column value filter for DataView-backed grids and a color-to-brush converter. Open either
 * reuses the window already showing that workstation or creates one. When the window loads, Fill
 * fetches sessions for the chosen period into _all. ApplyFilter then narrows _all by the search
 * text and wraps each match in a WorkstationTrailRow for the grid. SupportGridFilter keeps the
 * chosen values per column and turns them into a RowFilter in Apply. Apply also refreshes the
 * funnel state in the headers and raises Changed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Drabezo.Utilities.General;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Integrations.Workstations;

namespace TorveNo
{
    /// <summary>Toont de registratie en het verloop van een werkpost — elke sessie wie hem bekeek,
    /// met welke toestemming, hoe lang en wanneer invoer vrij kreeg. Niet-modaal.</summary>
    internal sealed class WorkstationTrailWindow : Window {
        /// <summary>
        /// Null arguments make this return without doing anything. A window counts as the same when
        /// both DbId and Station match, ignoring case, so each workstation gets at most one trail
        /// window. Only when none matches is a new window shown with Show, which does not block the
        /// caller.
        /// </summary>
        public static void Open(ConnectedUser aUser, ClubWorkstationInfo aWorkstation) {
            if (aUser == null || aWorkstation == null) {
                return;
            }

            foreach (WorkstationTrailWindow lExisting in Application.Current.Windows.OfType<WorkstationTrailWindow>()) {
                if (string.Equals(lExisting._workstation.DbId, aWorkstation.DbId, StringComparison.OrdinalIgnoreCase)
                    && string.Equals(lExisting._workstation.Station, aWorkstation.Station, StringComparison.OrdinalIgnoreCase)) {
                    // A minimized window is restored first, because Activate alone would leave it
                    // on the taskbar.
                    if (lExisting.WindowState == WindowState.Minimized) {
                        lExisting.WindowState = WindowState.Normal;
                    }

                    lExisting.Activate();
                    return;
                }
            }

            new WorkstationTrailWindow(aUser, aWorkstation).Show();
        }

        private readonly DataGrid _grid = MemberExtrasUi.Grid(true, DataGridSelectionMode.Single);
        private readonly TextBox _search = new TextBox();
        /// <summary>
        /// The items are KeyValuePair&lt;int, string&gt;: the Value is shown, and the Key (a number
        /// of days) becomes SelectedValue, which Fill reads.
        /// </summary>
        private readonly ComboBox _period = new ComboBox {
            Width = 130,
            DisplayMemberPath = "Value",
            SelectedValuePath = "Key",
            VerticalAlignment = VerticalAlignment.Center
        };
        private readonly ConnectedUser _user;
        private readonly ClubWorkstationInfo _workstation;
        private TextBlock _count;
        /// <summary>
        /// Holds the last fetched, unfiltered result; ApplyFilter always filters from here. Fill
        /// replaces it with an empty list on a null result or an exception, so it is never null.
        /// </summary>
        private List<ClubWorkstationSessionInfo> _all = new List<ClubWorkstationSessionInfo>();

        private WorkstationTrailWindow(ConnectedUser aUser, ClubWorkstationInfo aWorkstation) {
            _user = aUser;
            _workstation = aWorkstation;
            MemberExtrasUi.InitWindow(this, null, T.Or("btnlogging", "Logging") + " - " + aWorkstation.CompanyName + " - " + aWorkstation.Station,
                "Search/Computer.ico", 1124, 580, 784, 420);
            ShowInTaskbar = true;
            Content = Build();
            // The first fetch waits for Loaded; the period handler checks IsLoaded, so nothing is
            // fetched before this point.
            Loaded += (s, e) => {
                Fill();
                _search.Focus();
            };
        }

        private UIElement Build() {
            DockPanel lRoot = new DockPanel { Margin = new Thickness(12) };
            TextBlock lTitle = MemberExtrasUi.ScreenTitle(Title);
            DockPanel.SetDock(lTitle, Dock.Top);
            lRoot.Children.Add(lTitle);

            StackPanel lToolbar = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(lToolbar, Dock.Top);
            lToolbar.Children.Add(SearchPill(_search, 220, new Thickness(0, 0, 16, 0)));
            _search.TextChanged += (s, e) => ApplyFilter();
            Button lRefresh = MemberExtrasUi.RefreshButton();
            lRefresh.Margin = new Thickness(0, 0, 16, 0);
            lRefresh.Click += (s, e) => Fill();
            lToolbar.Children.Add(lRefresh);
            _period.SetResourceReference(StyleProperty, "ExeComboBox");
            _period.Margin = new Thickness(0, 0, 24, 0);
            // The last entry selects everything by asking for a span of 36500 days.
            _period.ItemsSource = new List<KeyValuePair<int, string>> {
                new KeyValuePair<int, string>(7, T.Or("lblperiod7days", "7 dagen")),
                new KeyValuePair<int, string>(30, T.Or("lblperiod30days", "30 dagen")),
                new KeyValuePair<int, string>(90, T.Or("lblperiod90days", "90 dagen")),
                new KeyValuePair<int, string>(365, T.Or("lblperiod365days", "365 dagen")),
                new KeyValuePair<int, string>(36500, T.Or("lblperiodall", "Alles"))
            };
            // Index 1 is the 30-day entry, which matches Fill's fallback. It is set before
            // SelectionChanged is hooked up, so this does not trigger a fetch.
            _period.SelectedIndex = 1;
            _period.SelectionChanged += (s, e) => {
                if (IsLoaded) {
                    Fill();
                }
            };
            lToolbar.Children.Add(_period);
            _count = MemberExtrasUi.Subtitle(new Thickness(0));
            lToolbar.Children.Add(_count);
            lRoot.Children.Add(lToolbar);

            BuildGrid();
            lRoot.Children.Add(MemberExtrasUi.GridCard(_grid));
            return lRoot;
        }

        /// <summary>Een zoekveld in de stijl van de andere schermen:
        /// <paramref name="aBox"/> krijgt geen eigen rand maar zit in een pil met loep.</summary>
        internal static Border SearchPill(TextBox aBox, double aWidth, Thickness aMargin) {
            Border lPill = new Border {
                Width = aWidth,
                Height = 30,
                CornerRadius = new CornerRadius(15),
                BorderThickness = new Thickness(1),
                VerticalAlignment = VerticalAlignment.Center,
                Margin = aMargin
            };
            lPill.SetResourceReference(Border.BackgroundProperty, "ExeFieldBg");
            lPill.SetResourceReference(Border.BorderBrushProperty, "Border");
            DockPanel lRow = new DockPanel { Margin = new Thickness(10, 0, 10, 0) };
            MahApps.Metro.IconPacks.PackIconLucide lGlass = new MahApps.Metro.IconPacks.PackIconLucide {
                Kind = MahApps.Metro.IconPacks.PackIconLucideKind.Search,
                Width = 14,
                Height = 14,
                VerticalAlignment = VerticalAlignment.Center
            };
            lGlass.SetResourceReference(Control.ForegroundProperty, "Text3");
            lRow.Children.Add(lGlass);
            aBox.BorderThickness = new Thickness(0);
            aBox.Background = Brushes.Transparent;
            aBox.VerticalContentAlignment = VerticalAlignment.Center;
            aBox.Margin = new Thickness(6, 0, 0, 0);
            aBox.ToolTip = T.Or("BTNSEARCH", "Zoeken");
            lRow.Children.Add(aBox);
            lPill.Child = lRow;
            return lPill;
        }

        /// <summary>
        /// Each binding path must match a property name on WorkstationTrailRow. The date column
        /// shows the full date and time, while first input and end show only the time of day.
        /// </summary>
        private void BuildGrid() {
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lbldate", "Datum"), "StartedOn", 140, "dd/MM/yyyy HH:mm:ss", false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lbltype", "Type"), "Kind", 90, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblEmployee", "Medewerker"), "ViewerEmployee", 140, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblfrompc", "Vanaf pc"), "ViewerStation", 130, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblpermission", "Toestemming"), "Permission", 100, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblmode", "Modus"), "Mode", 80, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblfirstinput", "Eerste invoer"), "FirstInputOn", 90, "HH:mm:ss", false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblended", "Einde"), "EndedOn", 80, "HH:mm:ss", false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblduration", "Duur (s)"), "Duration", 110, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblendreason", "Reden"), "EndReason", 140, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblscreen", "Scherm"), "Screen", 70, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblquality", "Kwaliteit"), "Quality", 80, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblframes", "Beelden"), "FramesSent", 70, null, true));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblinputs", "Invoer"), "InputCount", 70, null, true));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblclipget", "Klembord uit"), "ClipboardGetCount", 90, null, true));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblclipset", "Klembord in"), "ClipboardSetCount", 90, null, true));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblreportedby", "Gemeld door"), "ReportedBy", 110, null, false));
            _grid.Columns.Add(MemberExtrasUi.TextColumn(T.Or("lblwindowsuser", "Windows"), "WindowsUser", 110, null, false));

            // The style is based on the implicit DataGridRow style, so the theme is kept. The
            // trigger adds a red foreground only for rows whose Running is true.
            Style lRowStyle = new Style(typeof(DataGridRow), TryFindResource(typeof(DataGridRow)) as Style);
            DataTrigger lRunningTrigger = new DataTrigger { Binding = new Binding("Running"), Value = true };
            lRunningTrigger.Setters.Add(new Setter(Control.ForegroundProperty, new SolidColorBrush(Color.FromRgb(200, 60, 40))));
            lRowStyle.Triggers.Add(lRunningTrigger);
            _grid.RowStyle = lRowStyle;
        }

        /// <summary>
        /// SelectedValue is an object and can be null, so any non-int value falls back to 30 days.
        /// The finally block resets the wait cursor even when the fetch throws. A failure is logged
        /// and shows an empty list instead of an error. ApplyFilter then re-applies whatever search
        /// text is still in the box.
        /// </summary>
        private void Fill() {
            int lDays = _period.SelectedValue is int ? (int)_period.SelectedValue : 30;
            Mouse.OverrideCursor = Cursors.Wait;
            try {
                _all = _user.GetWorkstationSessions(_workstation.Station, lDays, _workstation.DbId) ?? new List<ClubWorkstationSessionInfo>();
            } catch (Exception ex) {
                DebugLog.Warn("pc-logging: laden: " + ex.Message, "ClubAssist");
                _all = new List<ClubWorkstationSessionInfo>();
            } finally {
                Mouse.OverrideCursor = null;
            }

            ApplyFilter();
        }

        /// <summary>
        /// Empty or whitespace-only text shows every row. Otherwise a row matches when any of seven
        /// text fields, or its start date written as dd/MM/yyyy, contains the text, ignoring case.
        /// ReportedBy, Screen, Quality and the counters are not searched. The counter shows "40"
        /// when all 40 rows are shown, and "12 / 40" when 12 of them match.
        /// </summary>
        private void ApplyFilter() {
            string lText = (_search.Text ?? string.Empty).Trim();
            IEnumerable<ClubWorkstationSessionInfo> lFiltered = _all;
            if (lText.Length > 0) {
                lFiltered = _all.Where(r => Has(r.ViewerEmployee, lText) || Has(r.ViewerStation, lText) || Has(r.Kind, lText)
                    || Has(r.Permission, lText) || Has(r.Mode, lText) || Has(r.EndReason, lText) || Has(r.WindowsUser, lText)
                    || Has(r.StartedOn.ToString("dd/MM/yyyy"), lText));
            }
            // New wrapper rows and a new list are made on each call, and assigning the list makes
            // the grid rebind completely.
            List<WorkstationTrailRow> lRows = lFiltered.Select(r => new WorkstationTrailRow(r)).ToList();
            _grid.ItemsSource = lRows;
            _count.Text = lRows.Count == _all.Count ? string.Format("{0}", _all.Count) : string.Format("{0} / {1}", lRows.Count, _all.Count);
        }

        /// <summary>
        /// A null or empty field never matches, even though every string contains the empty string.
        /// </summary>
        private static bool Has(string aValue, string aText) {
            return !string.IsNullOrEmpty(aValue) && aValue.IndexOf(aText, StringComparison.OrdinalIgnoreCase) >= 0;
        }
    }

    /// <summary>Een registratieregel in <see cref="WorkstationTrailWindow"/>: een sessie of een ingreep.</summary>
    internal sealed class WorkstationTrailRow {
        /// <summary>
        /// Every property reads through to this object when it is read; nothing is cached in the
        /// row.
        /// </summary>
        private readonly ClubWorkstationSessionInfo _info;

        public WorkstationTrailRow(ClubWorkstationSessionInfo aInfo) {
            _info = aInfo;
        }

        public DateTime StartedOn {
            get { return _info.StartedOn; }
        }

        public string Kind {
            get { return _info.Kind; }
        }

        public string ViewerEmployee {
            get { return _info.ViewerEmployee; }
        }

        public string ViewerStation {
            get { return _info.ViewerStation; }
        }

        public string Permission {
            get { return _info.Permission; }
        }

        public string Mode {
            get { return _info.Mode; }
        }

        public DateTime? FirstInputOn {
            get { return _info.FirstInputOn; }
        }

        public DateTime? EndedOn {
            get { return _info.EndedOn; }
        }

        public string EndReason {
            get { return _info.EndReason; }
        }

        public string Screen {
            get { return _info.Screen; }
        }

        public string Quality {
            get { return _info.Quality; }
        }

        public int FramesSent {
            get { return _info.FramesSent; }
        }

        public int InputCount {
            get { return _info.InputCount; }
        }

        public int ClipboardGetCount {
            get { return _info.ClipboardGetCount; }
        }

        public int ClipboardSetCount {
            get { return _info.ClipboardSetCount; }
        }

        public string ReportedBy {
            get { return _info.ReportedBy; }
        }

        public string WindowsUser {
            get { return _info.WindowsUser; }
        }

        /// <summary>Een sessie die nog loopt is in het rood.</summary>
        public bool Running {
            // Only a Kind exactly equal to "session" (case-sensitive) with no EndedOn counts as
            // running; entries of any other kind are never red.
            get { return _info.Kind == "session" && !_info.EndedOn.HasValue; }
        }

        /// <summary>De duur als <c>3 minuten 20 seconden</c> in plaats van ruwe seconden.</summary>
        public string Duration {
            // With no duration the cell is empty. Under 60 seconds the seconds are shown as they
            // are, so 45 gives "45 seconden". From one minute up, the seconds are rounded into
            // whole minutes and not shown. Math.Round rounds halves to even, so 150 s (2.5 min)
            // gives 2 minutes and 90 s gives 2. At 3570 s the result rounds to 60 minutes and
            // moves to the hour branch as 1 hour with no minutes. 5400 s gives 1 hour 30 minutes.
            get {
                if (!_info.DurationSeconds.HasValue) {
                    return string.Empty;
                }

                int lSeconds = _info.DurationSeconds.GetValueOrDefault();
                if (lSeconds < 60) {
                    return lSeconds == 1 ? "1 " + T.Or("lblsecond", "seconde") : string.Format("{0} ", lSeconds) + ClubUtilities.ResolvePlural(T.Or("lblseconds", "seconden"), lSeconds);
                }

                int lMinutes = (int)Math.Round(lSeconds / 60.0);
                if (lMinutes < 60) {
                    return lMinutes == 1 ? "1 " + T.Or("lblminute", "minuut") : string.Format("{0} ", lMinutes) + ClubUtilities.ResolvePlural(T.Or("lblminutes", "minuten"), lMinutes);
                }

                int lHours = lMinutes / 60;
                lMinutes = lMinutes % 60;
                string lResult = string.Format("{0} ", lHours) + ClubUtilities.ResolvePlural(T.Or("lblhour", "uur"), lHours);
                if (lMinutes > 0) {
                    lResult += string.Format(" {0} ", lMinutes) + (lMinutes == 1 ? T.Or("lblminute", "minuut") : ClubUtilities.ResolvePlural(T.Or("lblminutes", "minuten"), lMinutes));
                }

                return lResult;
            }
        }
    }
    /// <summary>
    /// Builds a filter on the values of DataGrid columns that are bound to a DataView. Header puts
    /// a funnel button in a column header, ShowValues lists that column's distinct values in a
    /// menu, and Apply turns the choices into the view's RowFilter. View must be set before the
    /// menu can show anything.
    /// </summary>
    internal sealed class SupportGridFilter {
        /// <summary>
        /// Maps a column name to the display texts chosen for it. A column that is missing here is
        /// not filtered. The code never leaves an empty set behind; it removes the key instead.
        /// </summary>
        private readonly Dictionary<string, HashSet<string>> _values = new Dictionary<string, HashSet<string>>(StringComparer.Ordinal);
        /// <summary>
        /// Header objects registered by Header; Apply sets their Active flag so the funnel shows
        /// which columns are filtered.
        /// </summary>
        private readonly List<HistoryWindow.FilterHeader> _headers = new List<HistoryWindow.FilterHeader>();
        private DataView _view;
        /// <summary>
        /// One-character marker that ValueText uses for null, DBNull and empty text. All three
        /// therefore appear as one "(Leeg)" entry, and Apply turns the marker back into '' when
        /// building the filter.
        /// </summary>
        private const string Empty = "\u0001";

        public Action Changed { get; set; }

        public DataView View {
            get {
                return _view;
            }
            // Setting a new view applies the current choices to it at once. Choices for columns
            // the new table lacks are kept but skipped.
            set {
                _view = value;
                Apply();
            }
        }

        /// <summary>
        /// True as soon as any column has a choice, even when that column is missing from the
        /// current view.
        /// </summary>
        public bool IsFiltering {
            get {
                return _values.Count > 0;
            }
        }

        /// <summary>
        /// The column's Header becomes a FilterHeader object. The template binds its Text and
        /// Active, and the button's DataContext is that same object, which lets the click handler
        /// read Property.
        /// </summary>
        public void Header(DataGridColumn aColumn, string aText, string aProperty) {
            HistoryWindow.FilterHeader lHeader = new HistoryWindow.FilterHeader { Text = aText, Property = aProperty };
            _headers.Add(lHeader);
            FrameworkElementFactory lPanel = new FrameworkElementFactory(typeof(DockPanel));
            lPanel.SetValue(DockPanel.LastChildFillProperty, true);
            FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button));
            lButton.SetValue(DockPanel.DockProperty, Dock.Right);
            lButton.SetValue(Button.FocusableProperty, false);
            lButton.SetValue(Button.CursorProperty, System.Windows.Input.Cursors.Hand);
            lButton.SetValue(Button.MarginProperty, new Thickness(6, 0, 0, 0));
            lButton.SetValue(Button.PaddingProperty, new Thickness(2));
            lButton.SetValue(Button.TemplateProperty, FlatTemplate());
            lButton.SetValue(Button.ToolTipProperty, T.Or("lblFilter", "Filter"));
            lButton.AddHandler(Button.PreviewMouseLeftButtonDownEvent, new System.Windows.Input.MouseButtonEventHandler((sender, e) => {
                // The press is marked handled so that it is not routed on to the column header as
                // well.
                e.Handled = true;
                FrameworkElement lElement = sender as FrameworkElement;
                HistoryWindow.FilterHeader lTarget = lElement == null ? null : lElement.DataContext as HistoryWindow.FilterHeader;
                if (lTarget != null) {
                    ShowValues(lElement, lTarget.Property);
                }
            }));
            FrameworkElementFactory lFunnel = new FrameworkElementFactory(typeof(MahApps.Metro.IconPacks.PackIconLucide));
            lFunnel.SetValue(MahApps.Metro.IconPacks.PackIconLucide.KindProperty, MahApps.Metro.IconPacks.PackIconLucideKind.Filter);
            lFunnel.SetValue(FrameworkElement.WidthProperty, 11.0);
            lFunnel.SetValue(FrameworkElement.HeightProperty, 11.0);
            Style lStyle = new Style(typeof(MahApps.Metro.IconPacks.PackIconLucide));
            lStyle.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("Text3")));
            // When the header's Active is true, the funnel switches from the Text3 resource to
            // Accent.
            DataTrigger lTrigger = new DataTrigger { Binding = new Binding("Active"), Value = true };
            lTrigger.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("Accent")));
            lStyle.Triggers.Add(lTrigger);
            lFunnel.SetValue(FrameworkElement.StyleProperty, lStyle);
            lButton.AppendChild(lFunnel);
            lPanel.AppendChild(lButton);
            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
            lText.SetBinding(TextBlock.TextProperty, new Binding("Text"));
            // The header text style is looked up once, when the template is built; without an
            // Application it stays null.
            lText.SetValue(FrameworkElement.StyleProperty, Application.Current == null ? null : Application.Current.TryFindResource("ExeGridHeaderText"));
            lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);
            lText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            lPanel.AppendChild(lText);
            aColumn.HeaderTemplate = new DataTemplate { VisualTree = lPanel };
            aColumn.Header = lHeader;
        }

        /// <summary>
        /// A bare template: a transparent border around a ContentPresenter, padded by the button's
        /// Padding. A transparent brush, unlike a null one, keeps the whole area clickable.
        /// </summary>
        private static ControlTemplate FlatTemplate() {
            ControlTemplate lTemplate = new ControlTemplate(typeof(Button));
            FrameworkElementFactory lBorder = new FrameworkElementFactory(typeof(Border));
            lBorder.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            lBorder.SetValue(Border.PaddingProperty, new TemplateBindingExtension(Control.PaddingProperty));
            lBorder.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            lTemplate.VisualTree = lBorder;
            return lTemplate;
        }

        /// <summary>
        /// Formats with the table's Locale. For example, 3.5 in a Dutch locale becomes "3,5", and
        /// both DBNull and "" become the Empty marker.
        /// </summary>
        private static string ValueText(object aValue, IFormatProvider aProvider) {
            if (aValue == null || aValue == DBNull.Value) {
                return Empty;
            }

            string lText = Convert.ToString(aValue, aProvider) ?? string.Empty;
            return lText.Length == 0 ? Empty : lText;
        }

        /// <summary>
        /// Returns quietly when there is no table or the column is missing. Values come from every
        /// non-deleted row of the table rather than just the visible ones, so rows hidden by other
        /// columns' filters still offer their values. The marker sorts as an empty string, so
        /// "(Leeg)" comes first.
        /// </summary>
        private void ShowValues(FrameworkElement aAnchor, string aProperty) {
            DataTable lTable = _view == null ? null : _view.Table;
            if (lTable == null || !lTable.Columns.Contains(aProperty)) {
                return;
            }

            IFormatProvider lProvider = lTable.Locale ?? CultureInfo.InvariantCulture;
            List<string> lValues = lTable.Rows.Cast<DataRow>()
                .Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => ValueText(r[aProperty], lProvider))
                .Distinct()
                .OrderBy(v => v == Empty ? string.Empty : v, StringComparer.CurrentCultureIgnoreCase)
                .ToList();
            HashSet<string> lChosen;
            // lChosen stays null when this column has no filter, and then "(Alles)" is shown
            // checked.
            _values.TryGetValue(aProperty, out lChosen);
            ContextMenu lMenu = new ContextMenu { PlacementTarget = aAnchor, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom, StaysOpen = true };
            MenuItem lAll = new MenuItem { Header = T.Or("lblAll", "(Alles)"), IsCheckable = true, IsChecked = lChosen == null, StaysOpenOnClick = false };
            // Choosing "(Alles)" drops this column's selection and closes the menu.
            lAll.Click += (sender, e) => {
                _values.Remove(aProperty);
                Apply();
            };
            lMenu.Items.Add(lAll);
            lMenu.Items.Add(new Separator());
            foreach (string lValue in lValues) {
                string lStored = lValue;
                MenuItem lItem = new MenuItem { Header = lValue == Empty ? T.Or("lblEmpty", "(Leeg)") : lValue, IsCheckable = true, IsChecked = lChosen != null && lChosen.Contains(lValue), StaysOpenOnClick = true };
                // Because the item is checkable, WPF flips IsChecked before Click runs, so
                // IsChecked already holds the new state.
                lItem.Click += (sender, e) => {
                    HashSet<string> lSelected;
                    if (!_values.TryGetValue(aProperty, out lSelected)) {
                        _values[aProperty] = lSelected = new HashSet<string>(StringComparer.Ordinal);
                    }

                    if (lItem.IsChecked) {
                        lSelected.Add(lStored);
                    } else {
                        lSelected.Remove(lStored);
                    }
                    // Unchecking the last value removes the column's key, which is the same as
                    // choosing "(Alles)" and keeps a set from ever staying empty.
                    if (lSelected.Count == 0) {
                        _values.Remove(aProperty);
                    }
                    lAll.IsChecked = !_values.ContainsKey(aProperty);
                    Apply();
                };
                lMenu.Items.Add(lItem);
            }
            lMenu.IsOpen = true;
        }

        /// <summary>Bouwt de filter na elk gekozen vakje opnieuw op — zichtbaar wat wordt gekozen.</summary>
        public void Apply() {
            if (_view != null && _view.Table != null) {
                DataTable lTable = _view.Table;
                List<string> lClauses = new List<string>();
                foreach (KeyValuePair<string, HashSet<string>> lEntry in _values.Where(x => lTable.Columns.Contains(x.Key))) {
                    // Single quotes are doubled, as DataColumn expressions require, and the marker
                    // becomes '' to match the ISNULL fallback.
                    IEnumerable<string> lQuoted = lEntry.Value.Select(v => "'" + (v == Empty ? string.Empty : v.Replace("'", "''")) + "'");
                    lClauses.Add("ISNULL(CONVERT([" + lEntry.Key + "], 'System.String'), '') IN (" + string.Join(",", lQuoted) + ")");
                }

                // If the expression is rejected, the view falls back to no filter at all. _values
                // still holds the choices.
                try {
                    _view.RowFilter = string.Join(" AND ", lClauses);
                } catch {
                    _view.RowFilter = string.Empty;
                }
            }

            // The header flags are refreshed even when there is no view, so the funnels always
            // reflect _values.
            foreach (HistoryWindow.FilterHeader lHeader in _headers) {
                lHeader.Active = _values.ContainsKey(lHeader.Property);
            }

            Action lHandler = Changed;
            if (lHandler != null) {
                lHandler();
            }
        }

        /// <summary>
        /// Removes the choices for every column and reapplies, which also raises Changed.
        /// </summary>
        public void Clear() {
            _values.Clear();
            Apply();
        }
    }

    /// <summary>Zet de kleur die de meegegeven functie voor een waarde kiest om naar een bevroren penseel.</summary>
    internal sealed class SupportCentrePillBrush : IValueConverter {
        /// <summary>
        /// Called on every conversion with the bound value.
        /// </summary>
        private readonly Func<object, Color> _color;

        public SupportCentrePillBrush(Func<object, Color> aColor) {
            _color = aColor;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            SolidColorBrush lBrush = new SolidColorBrush(_color(value));
            // A frozen brush cannot be changed and can be shared across threads, which suits a
            // fresh brush that is returned per value.
            lBrush.Freeze();
            return lBrush;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            // One-way only: Binding.DoNothing leaves the source value unchanged.
            return Binding.DoNothing;
        }
    }
}
