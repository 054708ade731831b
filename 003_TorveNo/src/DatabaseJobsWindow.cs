/*
 * Edits scheduled database jobs in a master-detail window: a filtered list of job rows on the left
 * and cards on the right for the procedure, the mail template, the schedule and the run status.
 * Rows come from the shared Jobs object as an STJOBDataTable. Bind records each job's failure flag
 * and takes an ItemArray snapshot of every row. Every user edit goes through SetValue, which
 * writes the row, recomputes dirtiness against that snapshot and refreshes the list, the header
 * and the run card. Code that fills controls sets _loading so their change handlers don't write
 * back. Save pushes all rows through _jobs.Update and reloads, while deleting a saved job and
 * running a job act on the database at once.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Threading;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace TorveNo
{
    /// <summary>
    /// Database job onderhoud (master-detail) in het lichte maintenance-patroon.
    /// Lijst links met filter, herkenbare kaarten rechts. Stored procedure met
    /// verificatie, planning per weekdag, tijdstip of interval, geldigheid en
    /// mailsjabloon.
    /// 
    /// Jobs kunnen fysiek verwijderd worden (DeleteJob); die ingreep staat op
    /// zichzelf in de databank, dus ze verdwijnt ook bij later niet opslaan.
    /// </summary>
    internal sealed class DatabaseJobsWindow : ConfigWindow
    {
        /// <summary>
        /// Item of the template combo, which shows Name and uses Id as SelectedValue. Id 0 is the
        /// "none" choice, and it is also what message_id holds when no template is picked.
        /// </summary>
        private sealed class TemplateChoice
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public override string ToString() { return Name; }
        }

        /// <summary>Lijstsleutel van nieuwe rijen: NewKeyBase - job_id.</summary>
        private const int NewKeyBase = 1000000000;

        /// <summary>
        /// The filter segments are created in this enum order, and SetFilter relies on that by
        /// indexing the segment buttons with the enum value.
        /// </summary>
        private enum ListFilter { All, Active, Inactive, Failed }

        /// <summary>
        /// Frozen brushes for the status dot of each list item. FillList uses DotRed for a failed
        /// last run, otherwise DotGreen for a running job, otherwise DotGrey.
        /// </summary>
        private static readonly Brush DotGreen = Frozen(67, 160, 71);
        private static readonly Brush DotRed = Frozen(229, 57, 53);
        private static readonly Brush DotGrey = Frozen(154, 165, 177);

        /// <summary>
        /// Weekday flag columns, Monday first. Index i matches toggle _days[i]. NextRun maps a
        /// DayOfWeek to the same index with (DayOfWeek + 6) % 7, so Sunday (0) becomes 6 and Monday
        /// (1) becomes 0.
        /// </summary>
        private static readonly string[] DayColumns =
            { "monday", "tuesday", "wednesday", "thursday", "friday", "saturday", "sunday" };

        /// <summary>Toegelaten invoer voor tijdstip en interval.</summary>
        private static readonly string[] TimeFormats =
            { @"h\:mm", @"hh\:mm", @"h\:mm\:ss", @"hh\:mm\:ss", "hhmm", "hmm" };

        private readonly ConnectedUser _user;
        private readonly Jobs _jobs;

        /// <summary>
        /// _table is the data set by the last Bind; _current is the row shown in the detail pane,
        /// or null when nothing is selected.
        /// </summary>
        private STJOBDataTable _table;
        private STJOBRow _current;
        private ListFilter _filter;
        private List<string> _procedures = new List<string>();
        private List<TemplateChoice> _templates = new List<TemplateChoice>();
        /// <summary>
        /// Last-run failure flag per saved job_id, as read by Bind. The failure display uses this
        /// rather than the live row, so it shows the state of the last load.
        /// </summary>
        private readonly Dictionary<int, bool> _failedAsRead = new Dictionary<int, bool>();
        /// <summary>
        /// ItemArray snapshot per row, taken after each load. HasEdits compares against it and
        /// ModeChanged restores schedule values from it.
        /// </summary>
        private Dictionary<DataRow, object[]> _loaded = new Dictionary<DataRow, object[]>();
        /// <summary>
        /// Results of procedure existence checks, keyed by name without regard to case. They are
        /// kept for the window's lifetime, so selecting a job with an already checked procedure
        /// shows the answer without a new query.
        /// </summary>
        private readonly Dictionary<string, bool> _procedureExists = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// While true, the control change handlers return early, so filling controls from a row
        /// never writes back into it. _busy blocks most actions during a job run; _dirty mirrors
        /// HasEdits and drives Save and Undo.
        /// </summary>
        private bool _loading;
        private bool _busy;
        private bool _dirty;

        private readonly Button _save = new Button();
        private readonly Button _undo = new Button();
        private readonly Button _remove = new Button();
        private readonly ConfigRecordList _list = new ConfigRecordList();
        private readonly Grid _detailHost = new Grid();
        private readonly FrameworkElement _detail;
        private readonly EmptyState _emptyDetail = new EmptyState { Icon = PackIconLucideKind.Timer };

        // Kop
        private readonly TextBlock _name = new TextBlock();
        private readonly TextBlock _number = new TextBlock();
        private readonly Border _chipActive = new Border();
        private readonly Border _chipValidity = new Border();
        private readonly Border _chipFailed = new Border();
        private readonly Button _run = new Button();
        private readonly Button _history = new Button();

        // Mislukt
        private readonly Border _notice = new Border();
        private readonly TextBlock _noticeText = new TextBlock();

        // Werk
        private readonly TextBox _description = new TextBox();
        private readonly ComboBox _procedure = new ComboBox();
        private readonly TextBlock _procedureState = new TextBlock();
        private readonly CheckBox _active = new CheckBox();
        /// <summary>
        /// Debounce for the procedure check: ProcedureChanged restarts it on each change, so
        /// CheckProcedure runs 400 ms after the last change.
        /// </summary>
        private readonly DispatcherTimer _procedureTimer = new DispatcherTimer
        { Interval = TimeSpan.FromMilliseconds(400) };

        // E-mail
        private readonly ComboBox _template = new ComboBox();
        private readonly Button _openTemplate = new Button();

        // Planning
        private readonly RadioButton _modeTime = new RadioButton();
        private readonly RadioButton _modeInterval = new RadioButton();
        private readonly TextBlock _timeLabel = new TextBlock();
        private readonly TextBlock _timeHelp = new TextBlock();
        private readonly TextBox _time = new TextBox();
        /// <summary>
        /// Seven weekday toggles in DayColumns order, created in PlanningCard.
        /// </summary>
        private readonly ToggleButton[] _days = new ToggleButton[7];
        private readonly DatePicker _validFrom = new DatePicker();
        private readonly DatePicker _validTo = new DatePicker();

        // Uitvoering
        private readonly TextBlock _lastRun = new TextBlock();
        private readonly Border _lastRunChip = new Border();
        private readonly TextBlock _lastRunChipText = new TextBlock();
        private readonly Border _runningChip = new Border();
        private readonly TextBlock _nextRun = new TextBlock();

        private readonly Grid _cards = new Grid();
        private readonly StackPanel _leftCards = new StackPanel();
        private readonly StackPanel _rightCards = new StackPanel();

        /// <summary>
        /// Steps run in order: lookups, then controls, then event wiring; the job data itself loads
        /// only after the window has appeared.
        /// </summary>
        public DatabaseJobsWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            _jobs = aUser.Jobs;
            Owner = aOwner;
            if (aOwner == null)
            {
                WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }

            Title = T.Or("lblNavDatabaseJobs", "Database jobs");
            // The size is capped at 1500 by 860 and otherwise fills the work area minus 40 pixels
            // in each direction.
            Width = Math.Min(1500, SystemParameters.WorkArea.Width - 40);
            Height = Math.Min(860, SystemParameters.WorkArea.Height - 40);
            MinWidth = 1000;
            MinHeight = 600;

            // Must come before BuildDetail: the combos take the list instances in _procedures and
            // _templates as ItemsSource when they are built, and LoadLookups assigns new lists.
            LoadLookups();

            _detail = BuildDetail();
            CommandBar = BuildCommandBar();
            RecordList = BuildList();
            RecordListWidth = 300;
            Content = BuildContent();

            // The tick stops the timer first, so one burst of typing leads to a single check.
            _procedureTimer.Tick += (s, e) => { _procedureTimer.Stop(); CheckProcedure(); };

            // Save requests from the base window only save when something changed.
            SaveRequested += () => { if (_dirty) Save(); };
            AddRequested += Add;

            Loaded += (s, e) =>
            {
                // Background priority lets the window render before the data loads; key 0 selects
                // the first listed job.
                Dispatcher.BeginInvoke(new Action(() => RefreshData(0)), DispatcherPriority.Background);
            };
            Closing += Window_Closing;

            PreviewKeyDown += (s, e) =>
            {
                // Escape closes the window unless a run is in progress; Window_Closing still asks
                // about unsaved edits.
                if (e.Key == Key.Escape && !_busy)
                {
                    e.Handled = true;
                    Close();
                }
            };
        }

        /// <summary>
        /// Creates a solid brush and freezes it, so the static instances can be used by every list
        /// item.
        /// </summary>
        private static Brush Frozen(byte r, byte g, byte b)
        {
            var lBrush = new SolidColorBrush(Color.FromRgb(r, g, b));
            lBrush.Freeze();
            return lBrush;
        }

        /// <summary>
        /// Loads the procedure name suggestions and the template choices. Failures are only logged,
        /// leaving an empty suggestion list or only the none choice, so the window still opens.
        /// </summary>
        private void LoadLookups()
        {
            try
            {
                // Names are sorted without regard to case for the editable combo's suggestions.
                _procedures = _jobs.GetStoredProcedureNames().OrderBy(p => p, StringComparer.OrdinalIgnoreCase).ToList();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: procedures: " + ex.Message);
            }

            // The none choice comes first with Id 0, matching the 0 that Bind writes into null
            // message_id values.
            _templates = new List<TemplateChoice> { new TemplateChoice { Id = 0, Name = T.Or("lblNoneDash", "(geen)") } };
            try
            {
                // Only templates whose message_type is not 1 are listed, sorted by description.
                // Rows whose message_id is not a positive integer are skipped.
                using (var lView = new DataView(_user.EmailTemplates.get_Getdata(true), "message_type <> 1", "description", DataViewRowState.CurrentRows))
                {
                    foreach (DataRowView lRow in lView)
                    {
                        int lId;
                        if (MaintenanceGridParts.TryInt(lRow["message_id"], out lId) && lId > 0)
                        {
                            _templates.Add(new TemplateChoice { Id = lId, Name = Convert.ToString(lRow["description"]) });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: sjablonen: " + ex.Message);
            }
        }

        // ------------------------------------------------------------------ build

        private UIElement BuildCommandBar()
        {
            // Save and Undo start disabled; UpdateState enables them while _dirty is set.
            var lBar = new StackPanel { Orientation = Orientation.Horizontal };

            _save.SetResourceReference(StyleProperty, "ConfigPrimary");
            _save.Content = T.Or("btnSave", "Opslaan");
            _save.ToolTip = "Ctrl+S";
            _save.IsEnabled = false;
            _save.Click += (s, e) => Save();
            lBar.Children.Add(_save);

            _undo.SetResourceReference(StyleProperty, "ConfigButton");
            _undo.Content = CommandContent(PackIconLucideKind.RotateCcw,
                T.Or("btnUndoChanges", "Wijzigingen ongedaan maken"), null);
            _undo.IsEnabled = false;
            _undo.Click += (s, e) => Undo();
            lBar.Children.Add(_undo);

            lBar.Children.Add(Separator());

            var lAdd = new Button
            {
                Content = CommandContent(PackIconLucideKind.Plus, T.Or("BtnAdd", "Toevoegen"), Frozen(46, 125, 50)),
                ToolTip = "Ctrl+N"
            };
            lAdd.SetResourceReference(StyleProperty, "ConfigButton");
            lAdd.Click += (s, e) => Add();
            lBar.Children.Add(lAdd);

            _remove.SetResourceReference(StyleProperty, "ConfigDanger");
            _remove.Content = CommandContent(PackIconLucideKind.Trash2, T.Or("btnDeleteRecord", "Verwijderen"), null);
            _remove.Click += (s, e) => Remove();
            lBar.Children.Add(_remove);

            return lBar;
        }

        /// <summary>
        /// The detail scroller and the empty state share one grid cell, and Select makes only one
        /// of them visible.
        /// </summary>
        private UIElement BuildContent()
        {
            _emptyDetail.Title = T.Or("lblNoJobsYetTitle", "Nog geen jobs");
            _emptyDetail.Text = T.Or("msgListEmptyAddHint", "Klik op Toevoegen om er een aan te maken.");
            _emptyDetail.Visibility = Visibility.Collapsed;
            // Scrolling is left to the ScrollViewer that wraps the detail below.
            ContentScrolls = false;

            _detailHost.Children.Add(new ScrollViewer
            {
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable = false,
                Content = _detail
            });
            _detailHost.Children.Add(_emptyDetail);
            return _detailHost;
        }

        private UIElement BuildList()
        {
            _list.Title = T.Or("lblJobs", "Jobs");
            _list.SearchHint = T.Or("lblSearchDots", "Zoeken…");
            _list.EmptyText = T.Or("lblNoJobsFound", "Geen jobs gevonden.");
            // A pick from the list selects the row by its key. A key that matches no row gives
            // null, and Select then shows the empty state.
            _list.Picked += id => Select(RowByKey(id));

            var lSegments = new UniformGrid { Rows = 1 };
            // Creates one filter segment; only the All segment starts checked.
            Action<ListFilter, string> lAddSegment = (filter, text) =>
            {
                var lRadio = new RadioButton
                {
                    Content = text,
                    GroupName = "jobsFilter",
                    IsChecked = filter == ListFilter.All,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    Padding = new Thickness(4, 0, 4, 0)
                };
                lRadio.SetResourceReference(StyleProperty, "CardSegment");
                if (filter == ListFilter.All)
                    lRadio.BorderThickness = new Thickness(0);
                // Checking a segment stores the filter and refills the list. The job in the detail
                // pane stays selected even when it no longer passes the filter.
                lRadio.Checked += (s, e) => { _filter = filter; FillList(); };
                lSegments.Children.Add(lRadio);
            };

            // Segments are added in ListFilter order, so the child index equals the enum value.
            lAddSegment(ListFilter.All, T.Or("lblfilterall", "Alle").Trim('(', ')'));
            lAddSegment(ListFilter.Active, T.Or("CHKACTIVE", "Actief"));
            lAddSegment(ListFilter.Inactive, T.Or("lblInactive", "Inactief"));
            lAddSegment(ListFilter.Failed, T.Or("lblFailed", "Mislukt"));
            var lFilters = new Border { Child = lSegments };
            lFilters.SetResourceReference(StyleProperty, "CardSegments");
            _list.Filters = lFilters;

            var lLegend = new WrapPanel();
            Action<Brush, string> lAddDot = (dot, text) =>
            {
                var lPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 10, 2) };
                lPanel.Children.Add(new Ellipse
                {
                    Width = 8,
                    Height = 8,
                    Fill = dot,
                    Margin = new Thickness(0, 1, 5, 0),
                    VerticalAlignment = VerticalAlignment.Center
                });
                var lLabel = new TextBlock { Text = text, FontSize = 11.5, VerticalAlignment = VerticalAlignment.Center };
                lLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                lPanel.Children.Add(lLabel);
                lLegend.Children.Add(lPanel);
            };
            lAddDot(DotGreen, T.Or("lblJobLegendActive", "actief"));
            lAddDot(DotRed, T.Or("lblJobLegendFailed", "laatste uitvoering mislukt"));
            lAddDot(DotGrey, T.Or("lblJobLegendInactive", "inactief of buiten geldigheid"));
            _list.Footer = lLegend;

            return _list;
        }

        /// <summary>
        /// Builds the detail pane: a header with name, number, status chips and actions, a failure
        /// notice, then the four cards in a grid that LayoutCards rearranges by width, and an
        /// optional subtitle.
        /// </summary>
        private FrameworkElement BuildDetail()
        {
            var lStack = new StackPanel { Margin = new Thickness(2, 2, 2, 4) };

            // Kop
            var lHead = new DockPanel { Margin = new Thickness(0, 0, 0, 12) };
            var lActions = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center
            };
            _run.SetResourceReference(StyleProperty, "ConfigButton");
            _run.Content = CommandContent(PackIconLucideKind.Play, T.Or("btnRunNow", "Nu starten"), null);
            _run.Click += (s, e) => Run();
            lActions.Children.Add(_run);

            _history.SetResourceReference(StyleProperty, "ConfigButton");
            _history.Content = CommandContent(PackIconLucideKind.History, T.Or("ttlHistoryChanges", "Wijzigingen"), null);
            _history.Margin = new Thickness(0);
            _history.Click += (s, e) => History();
            lActions.Children.Add(_history);

            DockPanel.SetDock(lActions, Dock.Right);
            lHead.Children.Add(lActions);

            var lTitle = new WrapPanel { VerticalAlignment = VerticalAlignment.Center };
            _name.FontSize = 18;
            _name.FontWeight = FontWeights.SemiBold;
            _name.VerticalAlignment = VerticalAlignment.Center;
            _name.TextTrimming = TextTrimming.CharacterEllipsis;
            _name.MaxWidth = 420;
            lTitle.Children.Add(_name);
            _number.FontSize = 12.5;
            _number.Margin = new Thickness(10, 3, 12, 0);
            _number.VerticalAlignment = VerticalAlignment.Center;
            _number.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lTitle.Children.Add(_number);
            // Each chip gets an empty TextBlock here; ShowHead fills the text and sets visibility
            // per job.
            foreach (var lChip in new[] { _chipActive, _chipValidity, _chipFailed })
            {
                lChip.Margin = new Thickness(0, 2, 6, 0);
                lChip.Child = new TextBlock();
                lTitle.Children.Add(lChip);
            }
            _chipFailed.SetResourceReference(StyleProperty, "ChipRed");
            ((TextBlock)_chipFailed.Child).Text = T.Or("lblLastRunFailed", "Laatste uitvoering mislukt");
            _chipValidity.SetResourceReference(StyleProperty, "ChipGrey");
            lHead.Children.Add(lTitle);
            lStack.Children.Add(lHead);

            // Mislukt
            _notice.SetResourceReference(StyleProperty, "CardWarningBar");
            _notice.Margin = new Thickness(0, 0, 0, 14);
            var lNoticePanel = new DockPanel();
            var lIcon = new PackIconLucide
            {
                Kind = PackIconLucideKind.TriangleAlert,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 1, 8, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            lIcon.SetResourceReference(Control.ForegroundProperty, "ChipOrangeText");
            DockPanel.SetDock(lIcon, Dock.Left);
            lNoticePanel.Children.Add(lIcon);
            lNoticePanel.Children.Add(_noticeText);
            _notice.Child = lNoticePanel;
            lStack.Children.Add(_notice);

            // De kaarten, tweekolommig maar enkelkolommig in de smalle editor.
            _cards.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _cards.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(16) });
            _cards.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            _cards.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            _cards.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            _leftCards.Children.Add(JobCard());
            _leftCards.Children.Add(MailCard());
            _rightCards.Children.Add(PlanningCard());
            _rightCards.Children.Add(RunCard());
            _cards.Children.Add(_leftCards);
            Grid.SetColumn(_rightCards, 2);
            _cards.Children.Add(_rightCards);
            // Every resize re-evaluates the layout, so crossing 860 px switches between two
            // columns and one.
            _cards.SizeChanged += (s, e) => LayoutCards(e.NewSize.Width);
            lStack.Children.Add(_cards);

            try
            {
                // A failure to get the subtitle leaves it out and doesn't stop the window from
                // building.
                var lSubtitle = _jobs.ScreenSubtitle();
                if (!string.IsNullOrWhiteSpace(lSubtitle))
                {
                    var lHint = new TextBlock
                    {
                        Text = lSubtitle,
                        TextWrapping = TextWrapping.Wrap,
                        FontSize = 12,
                        Margin = new Thickness(2, 6, 2, 0)
                    };
                    lHint.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                    lStack.Children.Add(lHint);
                }
            }
            catch
            {
                // De ondertitel is hulp, het scherm werkt ook zonder.
            }
            return lStack;
        }

        /// <summary>Twee kolommen; onder 860 px staan de kaarten onder elkaar.</summary>
        private void LayoutCards(double aWidth)
        {
            // Example: at 700 px the right stack moves to column 0, row 1, both stacks span all
            // three columns, and columns 1 and 2 shrink to zero width. At 900 px everything
            // returns to two columns with the gutter.
            var lStack = aWidth < 860;
            Grid.SetColumn(_rightCards, lStack ? 0 : 2);
            Grid.SetRow(_rightCards, lStack ? 1 : 0);
            Grid.SetColumnSpan(_leftCards, lStack ? 3 : 1);
            Grid.SetColumnSpan(_rightCards, lStack ? 3 : 1);
            _cards.ColumnDefinitions[1].Width = new GridLength(lStack ? 0 : 16);
            _cards.ColumnDefinitions[2].Width = lStack
                ? new GridLength(0)
                : new GridLength(1, GridUnitType.Star);
        }

        /// <summary>
        /// Wraps a titled body in a styled card with 16 px spacing below.
        /// </summary>
        private static Border Card(string aTitle, UIElement aBody)
        {
            var lStack = new StackPanel();
            var lTitle = new TextBlock { Text = aTitle };
            lTitle.SetResourceReference(StyleProperty, "ConfigDetailCardTitle");
            lStack.Children.Add(lTitle);
            lStack.Children.Add(aBody);
            var lCard = new Border { Child = lStack, Margin = new Thickness(0, 0, 0, 16) };
            lCard.SetResourceReference(StyleProperty, "ConfigDetailCard");
            return lCard;
        }

        /// <summary>
        /// Adds a caption-and-field row to aRows and returns it, so callers can trim its margin. A
        /// TextBlock label is used as it is, keeping its inlines; any other label is converted to
        /// text. aTop aligns the caption to the top for tall fields. The caption StackPanel is
        /// always child 0 of the row, and PlanningCard relies on that to add help text later.
        /// </summary>
        private static Grid FieldRow(StackPanel aRows, object aLabel, string aHelp, UIElement aField, bool aTop = false)
        {
            var lGrid = new Grid { Margin = new Thickness(0, 0, 0, 12) };
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(160) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            var lCaption = new StackPanel
            {
                VerticalAlignment = aTop ? VerticalAlignment.Top : VerticalAlignment.Center,
                Margin = new Thickness(0, aTop ? 6 : 0, 12, 0)
            };
            var lLabel = aLabel as TextBlock ?? new TextBlock { Text = Convert.ToString(aLabel) };
            lLabel.FontWeight = FontWeights.SemiBold;
            lLabel.TextWrapping = TextWrapping.Wrap;
            lLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lCaption.Children.Add(lLabel);
            if (!string.IsNullOrEmpty(aHelp))
            {
                var lHelp = new TextBlock { Text = aHelp, FontSize = 12, TextWrapping = TextWrapping.Wrap };
                lHelp.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
                lCaption.Children.Add(lHelp);
            }
            lGrid.Children.Add(lCaption);
            Grid.SetColumn(aField, 1);
            lGrid.Children.Add(aField);
            aRows.Children.Add(lGrid);
            return lGrid;
        }

        /// <summary>
        /// Builds the card for description, stored procedure and active flag.
        /// </summary>
        private UIElement JobCard()
        {
            var lStack = new StackPanel();

            var lNameLabel = new TextBlock();
            lNameLabel.Inlines.Add(new Run(T.Or("lbldescription", "Omschrijving")));
            // Red asterisk after the description label, marking the field as required.
            var lPaidFields = new Run(" *");
            lPaidFields.SetResourceReference(TextElement.ForegroundProperty, "ChipRedText");
            lNameLabel.Inlines.Add(lPaidFields);
            _description.SetResourceReference(StyleProperty, "ConfigText");
            // The description is limited to 50 characters.
            _description.MaxLength = 50;
            _description.VerticalContentAlignment = VerticalAlignment.Center;
            // Writes the name through SetValue and stores in Tag whether the description is empty
            // or blank; Select resets Tag to false when it loads a job.
            _description.TextChanged += (s, e) =>
            {
                if (_loading || _current == null) return;
                SetValue("job_name", _description.Text);
                _description.Tag = string.IsNullOrWhiteSpace(_description.Text);
            };
            FieldRow(lStack, lNameLabel, null, _description);

            var lProcedureRow = new DockPanel();
            _procedureState.FontSize = 12.5;
            _procedureState.Margin = new Thickness(10, 0, 0, 0);
            _procedureState.VerticalAlignment = VerticalAlignment.Center;
            DockPanel.SetDock(_procedureState, Dock.Right);
            lProcedureRow.Children.Add(_procedureState);
            _procedure.SetResourceReference(StyleProperty, "ConfigCombo");
            // Editable, so any procedure name can be typed; the loaded names only serve as
            // suggestions.
            _procedure.IsEditable = true;
            _procedure.IsTextSearchEnabled = true;
            _procedure.ItemsSource = _procedures;
            _procedure.MaxDropDownHeight = 300;
            _procedure.FontFamily = new FontFamily("Consolas");
            _procedure.FontSize = 13.5;
            // Typed input is blocked once the text reaches 100 characters.
            _procedure.AddHandler(UIElement.PreviewTextInputEvent, new TextCompositionEventHandler((s, e) =>
            {
                if ((_procedure.Text ?? string.Empty).Length >= 100) e.Handled = true;
            }));
            // Typing in the editable combo raises TextChanged from its inner text box, which is
            // caught here as a routed event.
            _procedure.AddHandler(TextBoxBase.TextChangedEvent, new TextChangedEventHandler((s, e) => ProcedureChanged()));
            // Deferred to Input priority, so ProcedureChanged reads Text after the combo has
            // copied the picked item into it.
            _procedure.SelectionChanged += (s, e) =>
                Dispatcher.BeginInvoke(new Action(ProcedureChanged), DispatcherPriority.Input);
            lProcedureRow.Children.Add(_procedure);
            FieldRow(lStack, "Stored procedure", T.Or("lblProcedureSuggestions", "suggesties uit de database"), lProcedureRow);

            _active.SetResourceReference(StyleProperty, "ConfigSwitch");
            // Click fires only on user interaction, not when Select sets IsChecked.
            _active.Click += (s, e) =>
            {
                if (!_loading && _current != null)
                    SetValue("active", _active.IsChecked == true);
            };
            var lActiveRow = FieldRow(lStack, T.Or("CHKACTIVE", "Actief"), null, _active);
            lActiveRow.Margin = new Thickness(0);

            return Card(T.Or("lblJob", "Job"), lStack);
        }

        private UIElement MailCard()
        {
            var lStack = new StackPanel();

            var lRow = new DockPanel();
            _openTemplate.SetResourceReference(StyleProperty, "ConfigIconButton");
            _openTemplate.Content = Glyph(PackIconLucideKind.ExternalLink);
            _openTemplate.ToolTip = T.Or("lblOpenTemplate", "Sjabloon openen");
            _openTemplate.Margin = new Thickness(8, 0, 0, 0);
            // Opens the template editor only for a real template id; with none chosen nothing
            // happens.
            _openTemplate.Click += (s, e) =>
            {
                var lNumber = _template.SelectedValue as int?;
                if ((lNumber ?? 0) > 0)
                {
                    MessageComposer.EditTemplate(this, _user, lNumber.Value);
                }
            };
            DockPanel.SetDock(_openTemplate, Dock.Right);
            lRow.Children.Add(_openTemplate);

            _template.SetResourceReference(StyleProperty, "ConfigCombo");
            _template.DisplayMemberPath = "Name";
            _template.SelectedValuePath = "Id";
            _template.ItemsSource = _templates;
            // Stores the selected id, using 0 for none or for no selection. The open button
            // follows the id even while loading; the row is only written outside loading.
            _template.SelectionChanged += (s, e) =>
            {
                var lNumber = _template.SelectedValue is int lValue ? lValue : 0;
                _openTemplate.IsEnabled = lNumber > 0;
                if (!_loading && _current != null)
                    SetValue("message_id", lNumber);
            };
            lRow.Children.Add(_template);
            var lRow2 = FieldRow(lStack, T.Or("lblTemplate", "Sjabloon"), T.Or("lblOptional", "optioneel"), lRow);
            lRow2.Margin = new Thickness(0);

            return Card(T.Or("lblemail", "E-mail"), lStack);
        }

        private UIElement PlanningCard()
        {
            var lStack = new StackPanel();

            // Wanneer
            var lMode = new StackPanel { Orientation = Orientation.Horizontal };
            _modeTime.Content = T.Or("lblAtFixedTime", "Op vast tijdstip");
            _modeInterval.Content = T.Or("lblRepeatEvery", "Herhalen om de");
            foreach (var lRadio in new[] { _modeTime, _modeInterval })
            {
                // The group name carries this instance's hash code, giving the two mode buttons a
                // group of their own.
                lRadio.GroupName = "jobMode" + GetHashCode();
                lRadio.SetResourceReference(StyleProperty, "CardSegment");
                lMode.Children.Add(lRadio);
            }
            _modeTime.BorderThickness = new Thickness(0);
            // Mode switches go through ModeChanged, which returns early while Select sets these
            // buttons.
            _modeTime.Checked += (s, e) => ModeChanged(false);
            _modeInterval.Checked += (s, e) => ModeChanged(true);
            var lModeBorder = new Border
            {
                Child = lMode,
                HorizontalAlignment = HorizontalAlignment.Left
            };
            lModeBorder.SetResourceReference(StyleProperty, "CardSegments");
            FieldRow(lStack, T.Or("lblExecute", "Uitvoeren"), null, lModeBorder);

            _time.SetResourceReference(StyleProperty, "ConfigText");
            _time.Width = 110;
            _time.HorizontalAlignment = HorizontalAlignment.Left;
            _time.TextAlignment = TextAlignment.Right;
            _time.VerticalContentAlignment = VerticalAlignment.Center;
            _time.FontFamily = new FontFamily("Segoe UI");
            Typography.SetNumeralAlignment(_time, FontNumeralAlignment.Tabular);
            // Each change parses the text. On losing focus the stored value is shown again in its
            // normal format, which replaces text that didn't parse.
            _time.TextChanged += (s, e) => TimeChanged();
            _time.LostFocus += (s, e) => ShowTime();
            var lTimeRow = FieldRow(lStack, _timeLabel, null, _time);
            _timeHelp.FontSize = 12;
            _timeHelp.TextWrapping = TextWrapping.Wrap;
            _timeHelp.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            ((StackPanel)lTimeRow.Children[0]).Children.Add(_timeHelp);

            // Welke dagen
            var lDays = new WrapPanel();
            var lDayNames = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
            for (int lIndex = 0; lIndex < 7; lIndex++)
            {
                // Toggle i is day (i + 1) % 7 as a DayOfWeek: i = 0 gives Monday (1) and i = 6
                // gives Sunday (0), matching the Monday-first DayColumns.
                var lDayOfWeek = (DayOfWeek)(((lIndex + 1) % 7));
                var lDay = new ToggleButton
                {
                    Content = lDayNames.GetShortestDayName(lDayOfWeek).ToLower(System.Globalization.CultureInfo.CurrentCulture),
                    ToolTip = lDayNames.GetDayName(lDayOfWeek),
                    Margin = new Thickness(0, 0, 6, 4)
                };
                lDay.SetResourceReference(StyleProperty, "ConfigDayChip");
                // Copied for each iteration, so every click handler writes its own day column.
                string lColumn = DayColumns[lIndex];
                lDay.Click += (s, e) =>
                {
                    if (!_loading && _current != null)
                        SetValue(lColumn, lDay.IsChecked == true);
                };
                _days[lIndex] = lDay;
                lDays.Children.Add(lDay);
            }
            FieldRow(lStack, T.Or("lblDays", "Dagen"), null, lDays);

            // Datumvenster
            var lDates = new StackPanel { Orientation = Orientation.Horizontal };
            foreach (var lDate in new[] { _validFrom, _validTo })
            {
                lDate.SetResourceReference(StyleProperty, "ConfigDate");
                lDate.Width = 150;
            }
            // Only the date part is stored; clearing the picker writes DBNull through SetValue.
            _validFrom.SelectedDateChanged += (s, e) =>
            {
                if (!_loading && _current != null)
                    SetValue("valid_from", _validFrom.SelectedDate?.Date);
            };
            _validTo.SelectedDateChanged += (s, e) =>
            {
                if (!_loading && _current != null)
                    SetValue("valid_to", _validTo.SelectedDate?.Date);
            };
            lDates.Children.Add(_validFrom);
            var lUntil = new TextBlock
            {
                Text = T.Or("lblUntilShort", "tot"),
                Margin = new Thickness(10, 0, 10, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            lUntil.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lDates.Children.Add(lUntil);
            lDates.Children.Add(_validTo);
            var lValidRow = FieldRow(lStack, T.Or("lblValid", "Geldig"), T.Or("lblEmptyIsAlways", "leeg = altijd"), lDates);
            lValidRow.Margin = new Thickness(0);

            return Card(T.Or("lblPlanning", "Planning"), lStack);
        }

        /// <summary>
        /// Builds the card with the last run, its result, the running chip and the estimated next
        /// run.
        /// </summary>
        private UIElement RunCard()
        {
            var lStack = new StackPanel();

            var lLastRow = new WrapPanel();
            _lastRun.FontSize = 15;
            _lastRun.VerticalAlignment = VerticalAlignment.Center;
            Typography.SetNumeralAlignment(_lastRun, FontNumeralAlignment.Tabular);
            lLastRow.Children.Add(_lastRun);
            _lastRunChip.Margin = new Thickness(10, 1, 0, 0);
            _lastRunChip.Child = _lastRunChipText;
            lLastRow.Children.Add(_lastRunChip);
            _runningChip.SetResourceReference(StyleProperty, "ChipBlue");
            _runningChip.Margin = new Thickness(6, 1, 0, 0);
            _runningChip.Child = new TextBlock { Text = T.Or("lblRunning", "bezig") };
            lLastRow.Children.Add(_runningChip);
            FieldRow(lStack, T.Or("lblLastTime", "Laatste keer"), null, lLastRow);

            _nextRun.TextWrapping = TextWrapping.Wrap;
            _nextRun.VerticalAlignment = VerticalAlignment.Center;
            _nextRun.ToolTip = T.Or("lblNextRunEstimateHelp", "Berekend uit de dagen, de geldigheid, het tijdstip of interval en de laatste uitvoering. Het exacte moment hangt af van wanneer de planner de jobs controleert.");
            var lNextRow = FieldRow(lStack, T.Or("lblNext", "Volgende"), T.Or("lblEstimate", "schatting"), _nextRun);
            lNextRow.Margin = new Thickness(0);

            return Card(T.Or("lblExecution", "Uitvoering"), lStack);
        }

        /// <summary>
        /// Icon followed by text for a command button; without a brush the icon keeps its style's
        /// foreground.
        /// </summary>
        private static StackPanel CommandContent(PackIconLucideKind aKind, string aText, Brush aIconBrush)
        {
            var lIcon = new PackIconLucide
            {
                Kind = aKind,
                Width = 14,
                Height = 14,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            if (aIconBrush != null)
                lIcon.Foreground = aIconBrush;
            return new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Children =
                {
                    lIcon,
                    new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center }
                }
            };
        }

        private static PackIconLucide Glyph(PackIconLucideKind aKind)
        {
            var lIcon = new PackIconLucide { Kind = aKind };
            lIcon.SetResourceReference(StyleProperty, "ConfigGlyph");
            return lIcon;
        }

        private static Rectangle Separator()
        {
            var lRect = new Rectangle();
            lRect.SetResourceReference(StyleProperty, "ConfigSep");
            return lRect;
        }

        // ------------------------------------------------------------------ data

        private void RefreshData(int aSelectKey)
        {
            // Reloads all jobs and reselects the row with key aSelectKey, or else the first listed
            // one. When a step fails, the steps after it don't run and the message is logged and
            // shown.
            try
            {
                _jobs.Refresh();
                Bind(_jobs.Getdata(), true);
                Select(RowByKey(aSelectKey) ?? FirstListed());
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: laden: " + ex);
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>
        /// Makes aTable the current data and resets the read state: it records each row's failure
        /// flag, replaces a null message_id with 0, and only then takes the snapshot, so that
        /// change doesn't count as an edit.
        /// </summary>
        private void Bind(STJOBDataTable aTable, bool aCheckProcedures)
        {
            _table = aTable;
            _failedAsRead.Clear();
            foreach (STJOBRow lRow in _table.Rows)
            {
                if (lRow.RowState == DataRowState.Deleted)
                    continue;
                // The failure flag is keyed by job_id, which is why Failed only applies to saved
                // rows.
                _failedAsRead[lRow.job_id] = lRow.last_run_fail;
                if (lRow.Ismessage_idNull())
                    lRow.message_id = 0;
            }
            // Remove passes false, so deleting a job doesn't repeat the missing-procedure
            // warnings.
            if (aCheckProcedures)
            {
                TestProcedures();
            }
            TakeSnapshot();
            _dirty = false;
            UpdateState();
        }

        /// <summary>
        /// Shows a warning for each active job whose stored procedure check returns false; inactive
        /// jobs are not checked. A check that throws is logged and that job is skipped. The
        /// warnings don't stop the caller.
        /// </summary>
        private void TestProcedures()
        {
            foreach (Job lJob in _jobs)
            {
                bool lExists;
                try
                {
                    // Een uitgeschakelde job wordt niet gecontroleerd.
                    lExists = !lJob.Active || lJob.ExistsProcedure();
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("database jobs: procedure-check: " + ex.Message);
                    continue;
                }
                if (!lExists)
                {
                    // The name is shown in upper case with the DBO. prefix removed, e.g.
                    // dbo.DoWork appears as DOWORK.
                    MessageDialog.Warn(this,
                        "Stored Procedure <" + (lJob.JobContent ?? string.Empty).ToUpper().Replace("DBO.", "") +
                        "> does not exist in schema DBO.");
                }
            }
        }

        /// <summary>
        /// ItemArray returns a new array on each call, so the stored values don't follow later
        /// edits. Deleted rows are skipped.
        /// </summary>
        private void TakeSnapshot()
        {
            _loaded = new Dictionary<DataRow, object[]>();
            if (_table == null)
                return;
            foreach (DataRow lRow in _table.Rows)
            {
                if (lRow.RowState != DataRowState.Deleted)
                    _loaded[lRow] = lRow.ItemArray;
            }
        }

        /// <summary>Of er iets verschilt van de ingelezen toestand; verwijderde en nieuwe rijen tellen als wijziging.</summary>
        private bool HasEdits()
        {
            // A deleted row, or a row without a snapshot such as one made by Add, counts as a
            // change at once. Other rows are compared value by value up to the shorter of the two
            // arrays.
            if (_table == null)
                return false;
            foreach (DataRow lRow in _table.Rows)
            {
                object[] lItems;
                if (lRow.RowState == DataRowState.Deleted || !_loaded.TryGetValue(lRow, out lItems))
                    return true;
                var lCurrent = lRow.ItemArray;
                for (int lIndex = 0; lIndex < lCurrent.Length && lIndex < lItems.Length; lIndex++)
                {
                    if (!ConfigChanges.SameValue(lItems[lIndex], lCurrent[lIndex]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>Wijzigt alleen bij echte verschillen.</summary>
        private void SetValue(string aColumn, object aValue)
        {
            // A null value is stored as DBNull. Equal values return early, so control events that
            // repeat the stored value don't trigger refreshes. After a real write, dirtiness is
            // recomputed from the snapshot, so typing a field back to its loaded value makes the
            // window clean again.
            if (_current == null)
                return;
            object lValue = aValue ?? DBNull.Value;
            if (ConfigChanges.SameValue(_current[aColumn], lValue))
                return;
            _current[aColumn] = lValue;
            _dirty = HasEdits();
            UpdateState();
            FillList();
            ShowHead();
            ShowRun();
        }

        /// <summary>
        /// Keeps Save, Undo and the record state in line with _dirty.
        /// </summary>
        private void UpdateState()
        {
            _save.IsEnabled = _dirty;
            _undo.IsEnabled = _dirty;
            RecordState = _dirty ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        // ------------------------------------------------------------------ lijst

        private static int KeyOf(STJOBRow aRow)
        {
            // Saved rows use their job_id. New rows have a job_id of 0 or less and map to
            // NewKeyBase or above, e.g. -1 gives 1000000001, so list keys differ from saved ids
            // while those stay below 1000000000.
            return aRow.job_id > 0 ? aRow.job_id : NewKeyBase - aRow.job_id;
        }

        private IEnumerable<STJOBRow> Rows()
        {
            if (_table == null)
                return Enumerable.Empty<STJOBRow>();
            // Deleted rows are left out everywhere in the list and in lookups.
            return _table.Rows.Cast<STJOBRow>().Where(r => r.RowState != DataRowState.Deleted);
        }

        private STJOBRow RowByKey(int aKey)
        {
            // Key 0 means no selection and gives null.
            return aKey == 0 ? null : Rows().FirstOrDefault(r => KeyOf(r) == aKey);
        }

        /// <summary>Nieuwe rijen bovenaan, daarna alfabetisch op omschrijving.</summary>
        private IEnumerable<STJOBRow> Ordered()
        {
            // The first key puts new rows (0) before saved ones (1). New rows then sort by job_id,
            // e.g. -3 before -1. Saved rows all get 0 for the second key and fall through to the
            // name, compared without case in the current culture.
            return Rows().OrderBy(r => r.job_id > 0 ? 1 : 0)
                .ThenBy(r => r.job_id > 0 ? 0 : r.job_id)
                .ThenBy(r => Text(r, "job_name"), StringComparer.CurrentCultureIgnoreCase);
        }

        private STJOBRow FirstListed()
        {
            // Takes the first row that passes the filter, otherwise the first row at all; gives
            // null only for an empty table.
            return Ordered().FirstOrDefault(Passes) ?? Ordered().FirstOrDefault();
        }

        private bool Failed(STJOBRow aRow)
        {
            bool lFailed;
            // New rows are never failed, so the Failed filter never shows them.
            return aRow.job_id > 0 && _failedAsRead.TryGetValue(aRow.job_id, out lFailed) && lFailed;
        }

        /// <summary>Verlopen betekent geldig-tot kalenderdag verstreken.</summary>
        private bool Expired(STJOBRow aRow)
        {
            // Only the date part counts, so a job whose valid_to is today is not yet expired.
            return !aRow.Isvalid_toNull() && aRow.valid_to.Date < _user.Today;
        }

        private bool NotYetValid(STJOBRow aRow)
        {
            return !aRow.Isvalid_fromNull() && aRow.valid_from.Date > _user.Today;
        }

        /// <summary>Aangezet, niet verlopen en al geldig.</summary>
        private bool Running(STJOBRow aRow)
        {
            // Example: an active job with valid_from tomorrow is not running; the Active filter
            // hides it and its dot is grey.
            return aRow.active && !Expired(aRow) && !NotYetValid(aRow);
        }

        private bool Passes(STJOBRow aRow)
        {
            switch (_filter)
            {
                case ListFilter.Active: return Running(aRow);
                case ListFilter.Inactive: return !Running(aRow);
                case ListFilter.Failed: return Failed(aRow);
                default: return true;
            }
        }

        /// <summary>
        /// Null becomes an empty string, so callers can trim and compare without null checks.
        /// </summary>
        private static string Text(DataRow aRow, string aColumn)
        {
            return aRow.IsNull(aColumn) ? string.Empty : Convert.ToString(aRow[aColumn]);
        }

        private static bool HasInterval(STJOBRow aRow)
        {
            // An interval of zero minutes counts as none, and the job is then treated as running
            // at a fixed time.
            return !aRow.IsintervalNull() && aRow.interval.TotalMinutes > 0;
        }

        private static string Every(TimeSpan aInterval)
        {
            // For 01:30:00 this gives the word for "every", then 1 with the hour unit and 30 with
            // the minute unit. Zero parts are left out and days are ignored; TimeChanged only
            // accepts intervals below one day.
            var lParts = new List<string>();
            if (aInterval.Hours > 0)
                lParts.Add(aInterval.Hours + " " + T.Or("lblHourShort", "u"));
            if (aInterval.Minutes > 0)
                lParts.Add(aInterval.Minutes + " " + T.Or("lblminutesshort", "min"));
            if (aInterval.Seconds > 0)
                lParts.Add(aInterval.Seconds + " s");
            return T.Or("lblEvery", "elke") + " " + string.Join(" ", lParts);
        }

        /// <summary>
        /// Joins the procedure name, the interval or fixed time (hh:mm) and a validity note with "
        /// · ". An expired job shows the expired label even when its valid_from also lies in the
        /// future.
        /// </summary>
        private string SubLine(STJOBRow aRow)
        {
            var lParts = new List<string>();
            string lJob = Text(aRow, "job");
            if (lJob.Length > 0)
                lParts.Add(lJob);
            if (HasInterval(aRow))
                lParts.Add(Every(aRow.interval));
            else if (!aRow.Isrun_timestampNull())
                lParts.Add(aRow.run_timestamp.ToString(@"hh\:mm"));
            if (Expired(aRow))
                lParts.Add(T.Or("lblExpiredLower", "verlopen"));
            else if (NotYetValid(aRow))
                lParts.Add(T.Or("lblFrom", "vanaf") + " " + aRow.valid_from.ToString("dd/MM/yyyy"));
            return string.Join(" · ", lParts);
        }

        /// <summary>
        /// A blank name shows a placeholder that differs for saved and new jobs.
        /// </summary>
        private string DisplayName(STJOBRow aRow)
        {
            string lName = Text(aRow, "job_name").Trim();
            if (lName.Length > 0)
                return lName;
            return aRow.job_id > 0
                ? T.Or("lblNoDescription", "(zonder omschrijving)")
                : T.Or("lblNewJob", "Nieuwe job");
        }

        /// <summary>
        /// Rebuilds every list item from the current rows on each call, so SetValue can keep the
        /// list in step with each edit. The current row's key, or 0, is passed to SetItems as the
        /// selected key.
        /// </summary>
        private void FillList()
        {
            var lItems = Ordered().Where(Passes).Select(r => new ConfigRecordListItem
            {
                Id = KeyOf(r),
                Name = DisplayName(r),
                SubLine = SubLine(r),
                Dot = Failed(r) ? DotRed : (Running(r) ? DotGreen : DotGrey),
                Inactive = !Running(r),
                Chip = Failed(r) ? T.Or("lblFailed", "Mislukt") : null
            }).ToList();

            _list.SetItems(lItems, _current == null ? 0 : KeyOf(_current), null);
        }

        // ------------------------------------------------------------------ detail

        private void Select(STJOBRow aRow)
        {
            // Shows aRow in the detail pane, or the empty state for null. Control filling runs
            // under _loading so change handlers don't write back, and the finally clears the flag
            // even if a field throws. The header, the run card and the procedure check follow
            // after loading.
            _current = aRow;
            FillList();

            bool lShow = _current != null;
            _detail.Visibility = lShow ? Visibility.Visible : Visibility.Collapsed;
            _emptyDetail.Visibility = lShow ? Visibility.Collapsed : Visibility.Visible;
            _remove.IsEnabled = lShow;
            if (!lShow)
                return;

            _loading = true;
            try
            {
                STJOBRow lRow = _current;
                _description.Text = Text(lRow, "job_name");
                _description.Tag = false;
                _procedure.Text = Text(lRow, "job");
                _active.IsChecked = lRow.active;

                int lTemplate = lRow.Ismessage_idNull() ? 0 : lRow.message_id;
                // Een sjabloon dat niet meer in de lijst staat toch weergeven.
                if (lTemplate > 0 && _templates.All(t => t.Id != lTemplate))
                {
                    // The choices are a plain List, so the combo needs Items.Refresh to see the
                    // added entry before SelectedValue can match it.
                    _templates.Add(new TemplateChoice { Id = lTemplate, Name = T.Or("lblTemplate", "Sjabloon") + " " + lTemplate });
                    _template.Items.Refresh();
                }
                // Value 0 selects the none choice.
                _template.SelectedValue = lTemplate;
                _openTemplate.IsEnabled = lTemplate > 0;

                bool lInterval = HasInterval(lRow);
                // Setting the mode buttons raises ModeChanged, which returns while _loading is
                // set; ShowMode and ShowTime then display the stored column.
                _modeInterval.IsChecked = lInterval;
                _modeTime.IsChecked = !lInterval;
                ShowMode(lInterval);
                ShowTime();

                for (int lIndex = 0; lIndex < 7; lIndex++)
                {
                    // A null or non-bool day column counts as off.
                    bool lOn = lRow[DayColumns[lIndex]] is bool b && b;
                    _days[lIndex].IsChecked = lOn;
                }
                _validFrom.SelectedDate = lRow.Isvalid_fromNull() ? (DateTime?)null : lRow.valid_from;
                _validTo.SelectedDate = lRow.Isvalid_toNull() ? (DateTime?)null : lRow.valid_to;
            }
            finally
            {
                _loading = false;
            }

            ShowHead();
            ShowRun();
            // Runs outside the loading block; it shows a cached answer at once or starts a
            // background query.
            CheckProcedure();
        }

        /// <summary>
        /// Refreshes the header and the failure notice from _current. SetValue calls it after each
        /// edit, so the name and chips follow the fields.
        /// </summary>
        private void ShowHead()
        {
            STJOBRow lRow = _current;
            if (lRow == null)
                return;

            _name.Text = DisplayName(lRow);
            _number.Text = lRow.job_id > 0 ? T.Or("lblNrShort", "Nr") + " " + lRow.job_id : T.Or("lblnew", "Nieuw");

            // The chip style switches with the active flag as edited, not as saved.
            _chipActive.SetResourceReference(StyleProperty, lRow.active ? "ChipGreen" : "ChipGrey");
            ((TextBlock)_chipActive.Child).Text = lRow.active
                ? T.Or("CHKACTIVE", "Actief")
                : T.Or("lblInactive", "Inactief");
            // When both would apply, the chip text says expired.
            bool lOutOfRange = Expired(lRow) || NotYetValid(lRow);
            _chipValidity.Visibility = lOutOfRange ? Visibility.Visible : Visibility.Collapsed;
            ((TextBlock)_chipValidity.Child).Text = Expired(lRow)
                ? T.Or("lblExpired", "Verlopen")
                : T.Or("lblNotYetValid", "Nog niet geldig");

            bool lFailed = Failed(lRow);
            _chipFailed.Visibility = lFailed ? Visibility.Visible : Visibility.Collapsed;
            // Running and history need a saved job_id.
            _run.IsEnabled = lRow.job_id > 0;
            _history.IsEnabled = lRow.job_id > 0;

            _notice.Visibility = lFailed ? Visibility.Visible : Visibility.Collapsed;
            if (lFailed)
            {
                // The notice inlines are rebuilt on each call, so the hyperlink is never added
                // twice.
                _noticeText.Inlines.Clear();
                string lWhen = lRow.Islast_run_timestampNull()
                    ? T.Or("msgJobLastRunFailed", "De laatste uitvoering is mislukt.")
                    : string.Format(T.Or("msgJobLastRunFailedAt", "Laatste uitvoering op {0} is mislukt."),
                        lRow.last_run_timestamp.ToString("dd/MM/yyyy HH:mm:ss"));
                _noticeText.Inlines.Add(new Run(lWhen + " " + T.Or("lblDetailsIn", "Details in") + " "));
                var lLink = new Hyperlink(new Run(T.Or("ttlHistoryChanges", "Wijzigingen")))
                {
                    FontWeight = FontWeights.SemiBold,
                    Cursor = Cursors.Hand
                };
                lLink.SetResourceReference(TextElement.ForegroundProperty, "ChipOrangeText");
                lLink.Click += (s, e) => History();
                _noticeText.Inlines.Add(lLink);
                _noticeText.Inlines.Add(new Run("."));
            }
        }

        private void ShowRun()
        {
            STJOBRow lRow = _current;
            if (lRow == null)
                return;

            bool lHasRun = !lRow.Islast_run_timestampNull();
            _lastRun.Text = lHasRun
                ? lRow.last_run_timestamp.ToString("dd/MM/yyyy HH:mm:ss")
                : T.Or("lblNeverRun", "nog nooit");
            _lastRun.SetResourceReference(TextBlock.ForegroundProperty, lHasRun ? "CardGridText" : "CardGridMuted");
            // The ok or failed chip appears only for saved jobs that have run at least once.
            _lastRunChip.Visibility = lHasRun && lRow.job_id > 0 ? Visibility.Visible : Visibility.Collapsed;
            _lastRunChip.SetResourceReference(StyleProperty, Failed(lRow) ? "ChipRed" : "ChipGreen");
            _lastRunChipText.Text = Failed(lRow) ? T.Or("lblFailedLower", "mislukt") : "ok";

            // Bezig als executing minder dan een uur geleden gezet is.
            bool lExecuting = !lRow.IsexecutingNull() && (_user.Now - lRow.executing).TotalMinutes < 60;
            // Example: executing set 20 minutes ago shows the running chip; set 90 minutes ago, it
            // is hidden.
            _runningChip.Visibility = lExecuting ? Visibility.Visible : Visibility.Collapsed;

            _nextRun.Text = NextRun(lRow);
            // Parenthesized states and "-" are shown muted, real moments in normal text.
            _nextRun.SetResourceReference(TextBlock.ForegroundProperty,
                _nextRun.Text == "-" || _nextRun.Text.StartsWith("(") ? "CardGridMuted" : "CardGridText");
        }

        /// <summary>Schatting van de volgende uitvoering; de echte planner beslist.</summary>
        private string NextRun(STJOBRow aRow)
        {
            // Gives a parenthesized state for an inactive job, a missing time or an expired job,
            // and "-" when no allowed day is found within 370 days. Otherwise it walks forward day
            // by day from the first allowed date, and lRunsOn checks the weekday flag and the
            // validity window.
            if (!aRow.active)
                return "(" + T.Or("lblInactive", "Inactief").ToLower(System.Globalization.CultureInfo.CurrentCulture) + ")";
            bool lInterval = HasInterval(aRow);
            if (!lInterval && aRow.Isrun_timestampNull())
                return "(" + T.Or("lblNoTimeSet", "geen tijdstip") + ")";

            DateTime lNow = _user.Now;
            DateTime lToday = _user.Today;
            DateTime? lFrom = aRow.Isvalid_fromNull() ? (DateTime?)null : aRow.valid_from.Date;
            DateTime? lTo = aRow.Isvalid_toNull() ? (DateTime?)null : aRow.valid_to.Date;
            if (lTo.HasValue && lTo.Value < lToday)
                return "(" + T.Or("lblExpiredLower", "verlopen") + ")";
            DateTime? lLastRun = aRow.Islast_run_timestampNull() ? (DateTime?)null : aRow.last_run_timestamp;
            // lEarliest is today, or valid_from when that lies in the future.
            DateTime lEarliest = lFrom.HasValue && lFrom.Value > lToday ? lFrom.Value : lToday;

            Func<DateTime, bool> lRunsOn = d =>
            {
                int lIndex = ((int)d.DayOfWeek + 6) % 7;
                bool lOn = aRow[DayColumns[lIndex]] is bool b && b;
                return lOn && (!lFrom.HasValue || d >= lFrom.Value) && (!lTo.HasValue || d <= lTo.Value);
            };

            if (lInterval)
            {
                // In interval mode the next moment is last run plus interval, but never before now
                // or before lEarliest. Example: last run 10:00 today, interval 00:30 and now 10:45
                // give 10:30, raised to 10:45, which Moment reports as the next check.
                DateTime lEarliest2 = lLastRun.HasValue ? lLastRun.Value + aRow.interval : lNow;
                if (lEarliest2 < lNow)
                    lEarliest2 = lNow;
                if (lEarliest2 < lEarliest)
                    lEarliest2 = lEarliest;
                for (int lOffset = 0; lOffset < 370; lOffset++)
                {
                    DateTime lDay = lEarliest2.Date.AddDays(lOffset);
                    if (lRunsOn(lDay))
                        return Moment(lOffset == 0 ? lEarliest2 : lDay, lNow);
                }
                return "-";
            }

            // In fixed-time mode run_timestamp is added to the first allowed day.
            for (int lOffset = 0; lOffset < 370; lOffset++)
            {
                DateTime lDay = lEarliest.AddDays(lOffset);
                if (!lRunsOn(lDay))
                    continue;
                // Vandaag al gedraaid, dan de volgende geschikte dag.
                if (lDay == lToday && lLastRun.HasValue && lLastRun.Value.Date >= lToday)
                    continue;
                // Example: run_timestamp 06:00, today allowed but already run at 06:01, tomorrow
                // allowed: today is skipped and the result reads tomorrow 06:00. Without a run
                // today and with now at 08:00, today 06:00 lies in the past and Moment reports the
                // next check.
                return Moment(lDay + aRow.run_timestamp, lNow);
            }
            return "-";
        }

        /// <summary>
        /// Anything up to 30 seconds after now, past moments included, is reported as the next
        /// check. Later moments read as today, tomorrow or weekday with date, each followed by the
        /// time. With now at 14:00, 14:00:20 gives the next-check text and 18:00 the same day gives
        /// today 18:00.
        /// </summary>
        private string Moment(DateTime aWhen, DateTime aNow)
        {
            if (aWhen <= aNow.AddSeconds(30))
                return T.Or("lblAtNextCheck", "bij de volgende controle");
            string lTime = aWhen.ToString("HH:mm");
            if (aWhen.Date == aNow.Date)
                return T.Or("lbltoday", "Vandaag").ToLower(System.Globalization.CultureInfo.CurrentCulture) + " " + lTime;
            if (aWhen.Date == aNow.Date.AddDays(1))
                return T.Or("lblTomorrow", "Morgen").ToLower(System.Globalization.CultureInfo.CurrentCulture) + " " + lTime;
            return aWhen.ToString("ddd dd/MM/yyyy", System.Globalization.CultureInfo.CurrentCulture) + " " + lTime;
        }

        // ---------------------------------------------------------------- procedure

        private void ProcedureChanged()
        {
            // Fed by both the text and the selection events of the combo. It returns when the
            // trimmed text equals the stored job, so the repeated events of one change write only
            // once. Each real change clears the state text and restarts the debounce timer.
            if (_loading || _current == null)
                return;
            string lText = (_procedure.Text ?? string.Empty).Trim();
            if (lText == Text(_current, "job").Trim())
                return;
            SetValue("job", lText);
            _procedureState.Text = string.Empty;
            _procedureTimer.Stop();
            _procedureTimer.Start();
        }

        /// <summary>
        /// Shows whether the current job's procedure exists. An empty name clears the state and a
        /// cached name shows at once. Otherwise the check runs on the thread pool with a new Job,
        /// and the continuation goes back to the UI thread through the Dispatcher. A check that
        /// throws is logged, shows nothing and is not cached, so the next check tries again.
        /// </summary>
        private void CheckProcedure()
        {
            string lName = (_current == null ? string.Empty : Text(_current, "job")).Trim();
            if (lName.Length == 0)
            {
                _procedureState.Text = string.Empty;
                return;
            }
            bool lKnown;
            if (_procedureExists.TryGetValue(lName, out lKnown))
            {
                ShowProcedureState(lName, lKnown);
                return;
            }
            ConnectedUser lUser = _user;
            Task.Run(() => new Job(lUser) { JobContent = lName }.ExistsProcedure())
                .ContinueWith(t => Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (t.IsFaulted)
                    {
                        DebugLog.Warn("database jobs: procedure bestaat: " + t.Exception?.GetBaseException().Message);
                        return;
                    }
                    _procedureExists[lName] = t.Result;
                    ShowProcedureState(lName, t.Result);
                })));
        }

        private void ShowProcedureState(string aName, bool aExists)
        {
            // Drops results for a name that is no longer the current job's procedure, e.g. when
            // the user switched jobs or kept typing while the query ran.
            if (_current == null || !string.Equals(Text(_current, "job").Trim(), aName, StringComparison.OrdinalIgnoreCase))
                return;
            _procedureState.Text = aExists ? "✓ " + T.Or("lblExists", "bestaat") : T.Or("lblDoesNotExist", "bestaat niet");
            _procedureState.SetResourceReference(TextBlock.ForegroundProperty,
                aExists ? "ChipGreenText" : "ChipRedText");
        }

        // -------------------------------------------------------------- planning

        /// <summary>Tijdstip en interval zijn één veld met naamswissel; de tegenhanger wordt leeg.</summary>
        private void ModeChanged(bool aInterval)
        {
            if (_loading || _current == null)
                return;
            _loading = true;
            try
            {
                // lActiveColumn is the column of the mode being left and is cleared; lOtherColumn
                // belongs to the chosen mode and gets its loaded value back if it is empty.
                string lActiveColumn = aInterval ? "run_timestamp" : "interval";
                string lOtherColumn = aInterval ? "interval" : "run_timestamp";
                // Terugkiezen herstelt het eerder ingelezen.
                object[] lLoadedItems;
                if (_current.IsNull(lOtherColumn) && _loaded.TryGetValue(_current, out lLoadedItems))
                {
                    object lLoaded = lLoadedItems[_table.Columns[lOtherColumn].Ordinal];
                    // A loaded interval of zero minutes is not restored, in line with HasInterval,
                    // which treats it as no interval.
                    if (!(lLoaded is DBNull) && (!aInterval || !(lLoaded is TimeSpan lSpan) || lSpan.TotalMinutes > 0))
                        _current[lOtherColumn] = lLoaded;
                }
                _current[lActiveColumn] = DBNull.Value;
                ShowMode(aInterval);
                ShowTime();
            }
            finally
            {
                _loading = false;
            }
            // Example: a job loaded with 06:00 and no interval. Switching to interval clears
            // run_timestamp and leaves interval empty; switching back restores 06:00, and HasEdits
            // then finds no difference, so the job is clean again.
            _dirty = HasEdits();
            UpdateState();
            FillList();
            ShowRun();
        }

        /// <summary>
        /// Reads the radio button, not the row, so ShowTime and TimeChanged follow the mode on
        /// screen.
        /// </summary>
        private bool IntervalMode
        {
            get { return _modeInterval.IsChecked == true; }
        }

        private void ShowMode(bool aInterval)
        {
            _timeLabel.Text = aInterval ? T.Or("lblinterval", "Interval") : T.Or("lblTime", "Tijdstip");
            _timeHelp.Text = aInterval ? T.Or("lblIntervalHelp", "uu:mm:ss, bv. 00:05:00") : T.Or("lblTimeHelp", "uu:mm");
        }

        /// <summary>
        /// Shows the column of the current mode, an interval as hh:mm:ss and a time as hh:mm, e.g.
        /// 00:05:00 and 06:00. _loading is put back to its earlier value rather than cleared,
        /// because Select and ModeChanged call this while already loading.
        /// </summary>
        private void ShowTime()
        {
            if (_current == null)
                return;
            bool lPrev = _loading;
            _loading = true;
            try
            {
                string lColumn = IntervalMode ? "interval" : "run_timestamp";
                _time.Text = _current.IsNull(lColumn)
                    ? string.Empty
                    : ((TimeSpan)_current[lColumn]).ToString(IntervalMode ? @"hh\:mm\:ss" : @"hh\:mm");
                _time.Tag = false;
            }
            finally
            {
                _loading = lPrev;
            }
        }

        /// <summary>Ongeldige tekst wordt gemarkeerd en wijzigt niets; leeg maakt het veld leeg.</summary>
        private void TimeChanged()
        {
            // Dots become colons, so 9.30 reads as 9:30. Accepted forms include 9:30, 09:30:15 and
            // 0930, and the value must stay below one day. An invalid entry only sets Tag to true
            // and leaves the stored value as it was.
            if (_loading || _current == null)
                return;
            string lText = (_time.Text ?? string.Empty).Trim().Replace('.', ':');
            string lColumn = IntervalMode ? "interval" : "run_timestamp";
            if (lText.Length == 0)
            {
                _time.Tag = false;
                SetValue(lColumn, null);
                return;
            }
            TimeSpan lValue;
            bool lOk = TimeSpan.TryParseExact(lText, TimeFormats, CultureInfo.InvariantCulture, out lValue)
                && lValue >= TimeSpan.Zero && lValue < TimeSpan.FromDays(1);
            // Het tijdstip krijgt nul seconden, het interval houdt ze.
            if (lOk && !IntervalMode)
                lValue = new TimeSpan(lValue.Hours, lValue.Minutes, 0);
            _time.Tag = !lOk;
            if (lOk)
                SetValue(lColumn, lValue);
        }

        // ------------------------------------------------------------- opslaan

        private bool Save()
        {
            // Returns false when busy or on failure; Run and Window_Closing use that to stop. It
            // warns about missing procedures, writes all changes with _jobs.Update, reloads,
            // rebinds and reselects. A new row has no stable id until saved, so it is found again
            // by its name; with several equal names the highest job_id wins. A failure in
            // RefreshMyTorveNo afterward is only logged and still returns true.
            if (_busy)
                return false;
            try
            {
                int lKeep = _current == null ? 0 : _current.job_id;
                // Een nieuwe rij wordt na het verversen op omschrijving teruggezocht.
                string lNewName = _current != null && _current.job_id <= 0 ? Text(_current, "job_name") : null;
                TestProcedures();
                _jobs.Update();
                _jobs.Refresh();
                Bind(_jobs.Getdata(), true);
                STJOBRow lAfter = lKeep > 0
                    ? Rows().FirstOrDefault(r => r.job_id == lKeep)
                    : (lNewName != null
                        ? Rows().Where(r => Text(r, "job_name") == lNewName).OrderByDescending(r => r.job_id).FirstOrDefault()
                        : null);
                Select(lAfter ?? FirstListed());
                try
                {
                    // Called only after the update and reload have succeeded.
                    _user.RefreshMyTorveNo("JOBS");
                }
                catch (Exception ex)
                {
                    DebugLog.Warn("database jobs: mycp: " + ex.Message);
                }
                return true;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: opslaan: " + ex);
                MessageDialog.Warn(this, ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Discards edits by reloading everything. A saved current job stays selected; a new one
        /// falls back to the first listed row.
        /// </summary>
        private void Undo()
        {
            if (_busy || !_dirty)
                return;
            RefreshData(_current != null && _current.job_id > 0 ? _current.job_id : 0);
        }

        /// <summary>Nieuwe job: actief, elke dag, geldig vanaf vandaag.</summary>
        private void Add()
        {
            // The new row only goes into the table; nothing reaches the database before Save.
            // job_id is not set here, and the rest of the window treats a job_id of 0 or less as
            // new. _dirty is set directly, as HasEdits would also count a row without a snapshot.
            if (_table == null || _busy)
                return;
            try
            {
                STJOBRow lRow = _table.NewSTJOBRow();
                lRow.active = true;
                lRow.valid_from = _user.Today;
                lRow.job = string.Empty;
                lRow.job_name = string.Empty;
                lRow.job_type = 0;
                lRow.monday = true;
                lRow.tuesday = true;
                lRow.wednesday = true;
                lRow.thursday = true;
                lRow.friday = true;
                lRow.saturday = true;
                lRow.sunday = true;
                lRow.message_id = 0;
                lRow.created_by = _user.CurrentEmployee?.FullName ?? string.Empty;
                lRow.created_on = _user.Now;
                lRow.last_run_fail = false;
                _table.Rows.Add(lRow);

                _dirty = true;
                UpdateState();

                // Een nieuwe job die meteen ergens verdwijnt voelt gek, dan weer alles tonen.
                if (_filter != ListFilter.All && !Passes(lRow))
                    SetFilter(ListFilter.All);
                // With Inactive or Failed chosen the new active row would be hidden, and Failed
                // never shows unsaved rows, so the filter falls back to All before the row is
                // selected.
                Select(lRow);

                // Focus is deferred to Input priority so it lands after the detail pane has become
                // visible.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    _description.Focus();
                    Keyboard.Focus(_description);
                }), DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: toevoegen: " + ex);
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>
        /// Checks the segment at index aFilter, whose Checked handler refills the list; if the
        /// buttons can't be found, only _filter changes.
        /// </summary>
        private void SetFilter(ListFilter aFilter)
        {
            _filter = aFilter;
            var lBorder = _list.Filters as Border;
            var lSegments = lBorder?.Child as UniformGrid;
            if (lSegments != null && lSegments.Children.Count > (int)aFilter)
            {
                var lRadio = lSegments.Children[(int)aFilter] as RadioButton;
                if (lRadio != null)
                    lRadio.IsChecked = true;
            }
        }

        /// <summary>Een opgeslagen job verdwijnt direct uit de databank; een nieuwe wordt
        /// gewoon uit de tabel gehaald.</summary>
        private void Remove()
        {
            // Asks with No as the default, adding a warning when a saved job is removed while
            // other edits are pending. A saved job is deleted in the database at once and the
            // table is rebound without the procedure check. A new row is removed with Delete,
            // which takes a never-saved row out of the table; dirtiness is then recomputed, so
            // removing the only edit leaves the window clean.
            if (_busy || _current == null)
                return;
            STJOBRow lRow = _current;
            string lQuestion = string.Format(T.Or("msgDeleteJob", "Job '{0}' verwijderen?"), DisplayName(lRow));
            if (lRow.job_id > 0 && _dirty)
            {
                lQuestion += Environment.NewLine + T.Or("msgDeleteJobDropsChanges",
                    "De andere niet-opgeslagen wijzigingen gaan verloren.");
            }
            if (!MessageDialog.AskDefaultNo(this, lQuestion))
                return;
            try
            {
                if (lRow.job_id > 0)
                {
                    _jobs.DeleteJob(lRow.job_id);
                    Bind(_jobs.Getdata(), false);
                }
                else
                {
                    lRow.Delete();
                    _dirty = HasEdits();
                    UpdateState();
                }
                Select(FirstListed());
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: verwijderen: " + ex);
                MessageDialog.Warn(this, ex.Message);
            }
        }

        // ----------------------------------------------------------- uitvoering

        /// <summary>Nu uitvoeren vraagt eerst om te bewaren en daarna om de procedure echt te draaien.</summary>
        private async void Run()
        {
            // Asks to save pending edits first; declining reloads the table and discards them. lId
            // is taken before saving, and the button is disabled for new jobs, so only a job
            // already saved when the button was pressed runs. After a second confirmation the
            // procedure runs on the thread pool while the window is disabled, and the table
            // reloads afterward, also after an error, so the last run and its result are up to
            // date.
            if (_busy || _current == null)
                return;
            int lId = _current.job_id;
            try
            {
                if (_dirty)
                {
                    if (MessageDialog.Ask(this, T.Get("msgSaveChanges")))
                    {
                        if (!Save())
                            return;
                    }
                    else
                    {
                        RefreshData(lId);
                    }
                }
                if (lId <= 0 || !MessageDialog.Ask(this, T.Get("msgAskDeleteContinue")))
                    return;

                var lJob = new Job(_user, lId);
                // A job without a procedure name is not run; an information message names the
                // field instead.
                if ((lJob.JobContent ?? string.Empty).Length == 0)
                {
                    MessageDialog.Info(this, T.Get("lblmandatoryfield") + ": Job");
                    return;
                }

                _busy = true;
                IsEnabled = false;
                Mouse.OverrideCursor = Cursors.Wait;
                string lBy = _user.CurrentEmployee?.FullName ?? string.Empty;
                // Awaited on the thread pool, so the UI thread stays free while the procedure
                // runs.
                await Task.Run(() => lJob.RunJob(lBy));
                RefreshData(lId);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: uitvoeren: " + ex);
                // The wait cursor goes before the dialog appears; finally clears _busy and
                // re-enables the window however the run ends.
                Mouse.OverrideCursor = null;
                MessageDialog.Warn(this, ex.Message);
                RefreshData(lId);
            }
            finally
            {
                _busy = false;
                IsEnabled = true;
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Opens the history of a saved job as a modal dialog; the delegate hands the window
        /// GetHistory of a Job loaded by id.
        /// </summary>
        private void History()
        {
            if (_current == null || _current.job_id <= 0)
                return;
            try
            {
                var lJob = new Job(_user, _current.job_id);
                new HistoryWindow(this, _user, () => lJob.GetHistory, HistoryWindow.LogColumns, 820, lJob.Description).ShowDialog();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: historiek: " + ex);
                MessageDialog.Warn(this, ex.Message);
            }
        }

        // --------------------------------------------------------------- sluiten

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Blocks closing during a run. With edits, the three-way question cancels when it gets
            // no answer, saves on yes and cancels if saving fails, or discards on no. After that
            // the debounce timer stops.
            if (_busy)
            {
                e.Cancel = true;
                return;
            }
            if (_dirty)
            {
                bool? lAnswer = MessageDialog.AskChoice(this, T.Or("msgSaveChanges", "Wijzigingen opslaan?"),
                    null, T.Or("btnSave", "Opslaan"), T.Or("btnDontSave", "Niet opslaan"));
                if (lAnswer == null || (lAnswer == true && !Save()))
                {
                    e.Cancel = true;
                    return;
                }
                _dirty = false;
            }
            _procedureTimer.Stop();
            try
            {
                // Runs when the table still holds uncommitted changes, e.g. after choosing not to
                // save; a failure here is only logged and doesn't stop the close.
                if (_table?.GetChanges() != null)
                    _jobs.Refresh();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("database jobs: verversen: " + ex.Message);
            }
        }
    }
}
