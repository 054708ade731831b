/*
 * Maintains the steps of the sales process in a WPF window: the constructor loads the step table
 * from a StepMaintenance object into a DataView, which feeds a DataGrid with a toolbar (save, add,
 * remove) and a search box above it. The search box filters that view through its RowFilter. Grid
 * edits, one-click checkboxes and the child dialogs (results, call script and pop-up text, mail
 * template preview) report back through SetButtons or MarkEdited, which enable Save and set
 * RecordState. The set of plannable step ids is fetched once and decides whether the invite column
 * is dimmed and editable. Save commits pending grid edits, calls Update and closes only when that
 * succeeds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
    /// <summary>
    /// Onderhoud van de processtappen van het verkoopproces: zoekvak, werkbalk en een
    /// raster met de stappen.
    /// </summary>
    internal sealed class SalesStepsWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly StepMaintenance _steps;
        private DataView _view;
        /// <summary>
        /// Column references kept so that handlers can recognise the current or edited column by
        /// identity and so that Add can open the new row on the description cell.
        /// </summary>
        private DataGridColumn _description, _invite, _duration;
        /// <summary>De stappen die kunnen inschrijven; null als dat niet werd kunnen vaststellen.</summary>
        private HashSet<int> _plannable;
        /// <summary>
        /// Once set by MarkEdited, this flag keeps Save enabled even when the table itself reports
        /// no real changes; nothing in this class clears it.
        /// </summary>
        private bool _edited;

        /// <summary>
        /// Becomes true only after a successful Update in Save, just before the window closes, so
        /// the caller can read it afterwards.
        /// </summary>
        public bool Saved { get; private set; }
        /// <summary>
        /// The grid instance is created with the field initialisers, so AddColumns and the width
        /// calculation in the constructor can use it before the data is attached.
        /// </summary>
        private readonly DataGrid _grid = SalesConfigGrid.NewGrid();

        private readonly Button _save = new Button { IsEnabled = false };
        private readonly Button _add = new Button();
        private readonly Button _remove = new Button();
        private readonly TextBox _filter = new TextBox { MaxLength = 50 };

        public SalesStepsWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;

            Width = 1240; Height = 600; MinWidth = 820; MinHeight = 420;
            Owner = aOwner;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner
                                                   : WindowStartupLocation.CenterScreen;
            // A missing or unloadable icon is ignored; the window simply keeps the default icon.
            try { Icon = AppIcons.Source("Sales/sales32.png", null); } catch { }

            IScreenInfo lInfo = null;
            // The screen info only feeds the title and the subtitle; if reading it fails, lInfo
            // stays null and TitleOf falls back to the translated default text.
            try { lInfo = aUser.Steps; }
            catch (Exception ex) { DebugLog.Warn("processtappen: stappen: " + ex.Message, "Sales"); }
            Title = SalesConfigGrid.TitleOf(lInfo, T.Or("lblProcessSteps", "Processtappen"));

            // If loading fails, the constructor returns here: no toolbar, content or ItemsSource
            // is set, and Close is hooked to Loaded so the window closes as soon as it is shown.
            try { _steps = new StepMaintenance(aUser); }
            catch (Exception ex)
            {
                DebugLog.Warn("processtappen: laden: " + ex, "Sales");
                MessageDialog.Warn(aOwner, ex.Message);
                Loaded += (s, e) => Close();
                return;
            }
            // A null set means "unknown"; CanCarryAppointment then treats every step as plannable,
            // so the invite column stays usable instead of being locked everywhere.
            try { _plannable = _steps.PlannableStepIds(); }
            catch (Exception ex) { _plannable = null; DebugLog.Warn("processtappen: planbare stappen: " + ex.Message, "Sales"); }

            CommandBar = BuildCommandBar();
            ContentScrolls = false;
            Content = Build(lInfo);

            // De kolommen eerst, dan de vensterbreedte: die moet de breedste regel halen.
            double lNatural = _grid.Columns.Sum(c => Math.Max(c.MinWidth, c.Width.IsAbsolute ? c.Width.Value : 0));
            Width = Math.Min(SystemParameters.WorkArea.Width - 40, Math.Max(Width, lNatural + 80));

            // The grid shows this view, while SetButtons asks GetData again for the underlying
            // table to decide whether anything changed.
            _view = _steps.GetData().DefaultView;
            _grid.ItemsSource = _view;
            // Called after binding so that Save and RecordState start out in line with the freshly
            // loaded table.
            SetButtons();

            PreviewKeyDown += Window_PreviewKeyDown;
            // The shortcut handlers check IsEnabled, so Ctrl+S or Ctrl+N do nothing while the
            // matching button is disabled.
            SaveRequested += () => { if (_save.IsEnabled) Save(); };
            SaveBeforeClose = Save;
            AddRequested += () => { if (_add.IsEnabled) Add(); };
        }

        // ------------------------------------------------------------------
        //  Werkbalk en zoekvak
        // ------------------------------------------------------------------
        private UIElement BuildCommandBar()
        {
            StackPanel lBar = new StackPanel { Orientation = Orientation.Horizontal };

            _save.SetResourceReference(StyleProperty, "ConfigPrimary");
            _save.Content = BarContent(T.Or("btnSaveAndClose", "Opslaan en sluiten"), PackIconLucideKind.Save);
            _save.ToolTip = "Ctrl+S";
            _save.Click += (s, e) => Save();
            lBar.Children.Add(_save);
            lBar.Children.Add(BarSeparator());

            _add.SetResourceReference(StyleProperty, "ConfigButton");
            _add.Content = BarContent(T.Or("btnAdd", "Toevoegen"), PackIconLucideKind.Plus,
                new SolidColorBrush(Color.FromRgb(0x2E, 0x7D, 0x32)));
            _add.ToolTip = "Ctrl+N";
            // Add and Remove start disabled and are enabled only by the admin chord in
            // Window_PreviewKeyDown; SetButtons never touches them.
            _add.IsEnabled = false;
            _add.Click += (s, e) => Add();
            lBar.Children.Add(_add);

            _remove.SetResourceReference(StyleProperty, "ConfigDanger");
            _remove.Content = BarContent(T.Or("btndelete", "Verwijderen"), PackIconLucideKind.Trash2);
            _remove.IsEnabled = false;
            _remove.Click += (s, e) => Remove();
            lBar.Children.Add(_remove);
            lBar.Children.Add(BarSeparator());

            lBar.Children.Add(SearchPill());
            return lBar;
        }

        private static StackPanel BarContent(string aText, PackIconLucideKind aIcon, Brush aIconBrush = null)
        {
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            PackIconLucide lIcon = new PackIconLucide
            {
                Kind = aIcon, Width = 14, Height = 14,
                Margin = new Thickness(0, 0, 6, 0), VerticalAlignment = VerticalAlignment.Center
            };
            // Without a brush the icon keeps its style's foreground; only the Add button passes
            // one, a fixed green.
            if (aIconBrush != null) lIcon.Foreground = aIconBrush;
            lPanel.Children.Add(lIcon);
            lPanel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
            return lPanel;
        }

        private static System.Windows.Shapes.Rectangle BarSeparator()
        {
            System.Windows.Shapes.Rectangle lSep = new System.Windows.Shapes.Rectangle();
            lSep.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSep");
            return lSep;
        }

        // ------------------------------------------------------------------
        //  Raster
        // ------------------------------------------------------------------
        private UIElement Build(IScreenInfo aInfo)
        {
            DockPanel lRoot = new DockPanel { Children = { SalesConfigGrid.Subtitle(aInfo) } };

            _grid.SetResourceReference(StyleProperty, "ExeCardGrid");
            _grid.RowHeight = 32;
            AddColumns();
            // CellEditEnding is raised before the edited value reaches the row, so the check is
            // deferred until the dispatcher is idle and then sees the committed value.
            _grid.CellEditEnding += (s, e) => SetButtonsLater();
            _grid.PreviewTextInput += Grid_PreviewTextInput;
            _grid.BeginningEdit += Grid_BeginningEdit;
            // Checkbox columns are toggled with a single click, and SetButtons runs after each
            // toggle to refresh the Save state.
            SalesConfigGrid.OneClickChecks(_grid, SetButtons);

            Border lCard = new Border { Child = _grid };
            lCard.SetResourceReference(StyleProperty, "ExeCardGridCard");
            lRoot.Children.Add(lCard);
            return lRoot;
        }

        /// <summary>Het zoekvak in de werkbalk.</summary>
        private UIElement SearchPill()
        {
            Border lPill = new Border
            {
                Width = 220, Height = 32, CornerRadius = new CornerRadius(6),
                BorderThickness = new Thickness(1), VerticalAlignment = VerticalAlignment.Center
            };
            lPill.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            lPill.SetResourceReference(Border.BorderBrushProperty, "CardToolBorder");

            DockPanel lRow = new DockPanel { Margin = new Thickness(10, 0, 10, 0) };
            PackIconLucide lMag = new PackIconLucide
            {
                Kind = PackIconLucideKind.Search, Width = 14, Height = 14,
                VerticalAlignment = VerticalAlignment.Center
            };
            lMag.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty, "Text3");
            lRow.Children.Add(lMag);

            _filter.BorderThickness = new Thickness(0);
            _filter.Background = Brushes.Transparent;
            _filter.VerticalContentAlignment = VerticalAlignment.Center;
            _filter.Margin = new Thickness(6, 0, 0, 0);
            _filter.ToolTip = T.Or("BTNSEARCH", "Zoeken");
            // Every keystroke re-filters the view; MaxLength on the field keeps the filter
            // expression to at most 50 typed characters before escaping.
            _filter.TextChanged += (s, e) => ApplyFilter();
            lRow.Children.Add(_filter);

            lPill.Child = lRow;
            return lPill;
        }

        // ------------------------------------------------------------------
        //  Kolommen
        // ------------------------------------------------------------------
        private void AddColumns()
        {
            // The step id column; _grid.Columns order here is the on-screen column order.
            _grid.Columns.Add(SalesConfigGrid.TextColumn(T.Or("lblsequenceno", "Volg Nr."),
                "step_id", 60, true, 0, true, null));

            _description = SalesConfigGrid.FillColumn(T.Or("lbldescription", "Omschrijving"),
                "description", 200, 100);
            _grid.Columns.Add(_description);

            // The results pill has no value binding; clicking it opens the results dialog for that
            // row.
            _grid.Columns.Add(SalesConfigGrid.PillColumn(T.Or("lblresults", "Resultaten"), null,
                r => OpenResults(r)));

            _grid.Columns.Add(SalesConfigGrid.CheckColumn(T.Or("lblbegin", "Begin"), "is_begin", 70));
            _grid.Columns.Add(SalesConfigGrid.CheckColumn(T.Or("lblend", "Einde"), "is_end", 70));
            _grid.Columns.Add(SalesConfigGrid.CheckColumn(T.Or("LBLPLANNER", "Planner"), "is_planning", 70));
            _grid.Columns.Add(SalesConfigGrid.CheckColumn(T.Or("lblLeadTour", "Rondleiding"), "is_tour_execution", 70));
            _grid.Columns.Add(SalesConfigGrid.CheckColumn(T.Or("lblFreeTrialRegistration", "Gratis proefles"), "is_trial_lesson", 70));

            _duration = DurationColumn();
            _grid.Columns.Add(_duration);

            _grid.Columns.Add(SalesConfigGrid.CheckColumn(T.Or("lblreferrals", "Referenties"), "is_referral", 70));

            // The pill is bound through HasText, so its look reflects whether the row already has
            // a call script; clicking opens the text editor.
            _grid.Columns.Add(SalesConfigGrid.PillColumn(T.Or("lblSalesCallScript", "Belscript verkoopsgesprek"),
                new Binding("call_script") { Converter = SalesConfigGrid.HasText },
                r => EditText(r, "call_script", T.Or("lblSalesCallScript", "Belscript verkoopsgesprek"), "CALLSCRIPT")));
            _grid.Columns.Add(SalesConfigGrid.PillColumn(T.Or("lblpopup", "Pop-up"),
                new Binding("popup_text") { Converter = SalesConfigGrid.HasText },
                r => EditText(r, "popup_text", T.Or("lblpopup", "Pop-up"), "POPUPTEXT")));

            _grid.Columns.Add(MailColumn());
            _invite = InviteColumn();
            _grid.Columns.Add(_invite);
            _grid.Columns.Add(PreviewColumn());
        }

        /// <summary>Tijdsduur in minuten; stappen zonder waarde tonen als leeg, niet "0".</summary>
        private DataGridTextColumn DurationColumn()
        {
            DataGridTextColumn lCol = SalesConfigGrid.TextColumn(T.Or("lblduration", "Tijdsduur"),
                "duration", 70, false, 4, true, null);
            // The binding from TextColumn is replaced to control how empty values convert.
            // Forward, null or DBNull shows as "" and anything else goes through Convert.ToString.
            // Backward, "45" stores the int 45, a blank cell stores DBNull, and text that
            // int.TryParse rejects, such as an overflowing "99999999999", returns
            // Binding.DoNothing so the row keeps its old value.
            lCol.Binding = new Binding("duration")
            {
                Converter = new SalesConfigGrid.Fn(
                    v => v == null || v is DBNull ? "" : Convert.ToString(v),
                    v =>
                    {
                        if (!string.IsNullOrWhiteSpace(v as string))
                        {
                            int lValue;
                            return int.TryParse((string)v, out lValue) ? (object)lValue : Binding.DoNothing;
                        }
                        return DBNull.Value;
                    })
            };
            return lCol;
        }

        /// <summary>
        /// "E-Mail" — het sjabloon dat bij de stap hoort.
        /// </summary>
        private DataGridComboBoxColumn MailColumn()
        {
            List<KeyValuePair<int, string>> lTemplates;
            // On failure the list holds one entry with key 0 and empty text, so the combo can
            // still bind; key 0 also counts as "no template" for HasMail.
            try { lTemplates = _steps.MailTemplates(); }
            catch (Exception ex)
            {
                DebugLog.Warn("processtappen: sjablonen: " + ex.Message, "Sales");
                lTemplates = new List<KeyValuePair<int, string>> { new KeyValuePair<int, string>(0, "") };
            }

            Style lFont = SalesConfigGrid.ComboFont();
            return new DataGridComboBoxColumn
            {
                Header = T.Or("LBLEMAIL", "E-Mail"),
                ItemsSource = lTemplates,
                SelectedValuePath = "Key",
                DisplayMemberPath = "Value",
                SelectedValueBinding = new Binding("mail_id"),
                Width = 200,
                ElementStyle = lFont,
                EditingElementStyle = lFont
            };
        }

        /// <summary>
        /// Lead uitnodigen — tekst in de cel, een keuzelijst bij het bewerken; gedimd voor
        /// stappen die niet kunnen inschrijven.
        /// </summary>
        private DataGridTemplateColumn InviteColumn()
        {
            // Stored invite_lead values: 0 never, 1 ask, 2 always.
            List<KeyValuePair<int, string>> lModes = new List<KeyValuePair<int, string>>
            {
                new KeyValuePair<int, string>(0, T.Or("lblnever", "Nooit")),
                new KeyValuePair<int, string>(1, T.Or("lblask", "Vragen")),
                new KeyValuePair<int, string>(2, T.Or("lblAlways", "Altijd"))
            };

            FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock), "invite");
            MultiBinding lTextBinding = new MultiBinding
            {
                Converter = new SalesConfigGrid.MultiFn(vs =>
                {
                    // Voor een stap die niet kan inschrijven blijft de keuze bewaard; ze wordt
                    // enkel leeg getoond.
                    if (!CanCarryAppointment(vs.Length > 1 ? vs[1] : null)) return "";
                    // vs[0] is invite_lead; a non-int value such as DBNull is read as 0, which
                    // shows "Never". An unknown mode such as 5 finds no entry, and the default
                    // pair's null Value becomes "".
                    int lMode = vs[0] is int ? (int)vs[0] : 0;
                    return lModes.FirstOrDefault(m => m.Key == lMode).Value ?? "";
                })
            };
            lTextBinding.Bindings.Add(new Binding("invite_lead"));
            lTextBinding.Bindings.Add(new Binding("step_id"));
            lText.SetBinding(TextBlock.TextProperty, lTextBinding);
            lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.CharacterEllipsis);

            FrameworkElementFactory lCombo = new FrameworkElementFactory(typeof(ComboBox), "inviteEdit");
            lCombo.SetValue(ItemsControl.ItemsSourceProperty, lModes);
            lCombo.SetValue(Selector.SelectedValuePathProperty, "Key");
            lCombo.SetValue(ItemsControl.DisplayMemberPathProperty, "Value");
            // PropertyChanged writes the chosen mode to the row as soon as the selection changes,
            // rather than waiting for the combo to lose focus.
            lCombo.SetBinding(Selector.SelectedValueProperty,
                new Binding("invite_lead") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            lCombo.SetValue(FrameworkElement.StyleProperty, SalesConfigGrid.ComboFont());

            // De celstijl van het raster als basis.
            Style lBase = Application.Current?.TryFindResource("ExeCardGrid")
                as Style;
            // The new cell style is based on the CellStyle setter of the ExeCardGrid style, so the
            // column keeps the grid's look; if that resource or setter is missing, BasedOn is
            // null.
            Setter lBaseSetter = lBase?.Setters.OfType<Setter>()
                .FirstOrDefault(x => x.Property == DataGrid.CellStyleProperty);
            Style lDisabledStyle = new Style(typeof(DataGridCell), lBaseSetter?.Value as Style);

            // Een stap die niet kan inschrijven heeft geen afspraak, dus ook geen uitnodiging.
            DataTrigger lNotPlannable = new DataTrigger
            {
                Binding = new Binding("step_id") { Converter = new SalesConfigGrid.Fn(
                    v => !CanCarryAppointment(v), null) },
                Value = true
            };
            // Grey at alpha 64 of 255, about a quarter opaque. Freezing makes the brush read-only
            // so it can be shared by every cell the trigger applies to.
            SolidColorBrush lDim = new SolidColorBrush(Color.FromArgb(64, 128, 128, 128));
            lDim.Freeze();
            lNotPlannable.Setters.Add(new Setter(System.Windows.Controls.Control.BackgroundProperty, lDim));
            lDisabledStyle.Triggers.Add(lNotPlannable);

            return new DataGridTemplateColumn
            {
                Header = T.Or("lblInviteLead", "Lead uitnodigen"),
                CellTemplate = new DataTemplate { VisualTree = lText },
                CellEditingTemplate = new DataTemplate { VisualTree = lCombo },
                CellStyle = lDisabledStyle,
                Width = 150
            };
        }

        /// <summary>De knop "bekijk-template" — alleen zichtbaar met sjabloon.</summary>
        private DataGridTemplateColumn PreviewColumn()
        {
            FrameworkElementFactory lButton = new FrameworkElementFactory(typeof(Button), "preview");
            // Strakker rond het icoon (24x22, geen marge).
            lButton.SetValue(WidthProperty, 24.0);
            lButton.SetValue(HeightProperty, 22.0);
            lButton.SetValue(PaddingProperty, new Thickness(0));
            lButton.SetValue(FocusableProperty, false);
            lButton.SetValue(CursorProperty, Cursors.Hand);
            lButton.SetValue(ToolTipProperty, T.Or("btnPreview", "Preview"));
            // Links uitgelijnd, net als de andere celkolommen.
            lButton.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Left);
            lButton.SetResourceReference(StyleProperty, "ExeFlatButton");
            // Hidden rather than Collapsed keeps the button's space, so rows with and without a
            // template stay aligned.
            lButton.SetBinding(UIElement.VisibilityProperty, new Binding("mail_id")
            {
                Converter = new SalesConfigGrid.Fn(v => HasMail(v) ? Visibility.Visible : Visibility.Hidden, null)
            });

            FrameworkElementFactory lIcon = new FrameworkElementFactory(typeof(PackIconLucide), "previewicon");
            lIcon.SetValue(PackIconLucide.KindProperty, PackIconLucideKind.EyeClosed);
            lIcon.SetValue(WidthProperty, 14.0);
            lIcon.SetValue(HeightProperty, 14.0);
            lButton.AppendChild(lIcon);

            // The handler is added on the factory so every generated button shares it; the row
            // comes from the button's DataContext.
            lButton.AddHandler(Button.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                if ((s as FrameworkElement)?.DataContext is DataRowView lRow) Preview(lRow);
            }));

            // De kolom is minstens zo breed als de titel.
            string lHeader = T.Or("btnPreview", "Preview");
            // Example: a header measuring 50 pixels at 12.5 gives 74, and a very short header
            // still gets the 40 minimum; MinWidth equals Width so the user cannot shrink the
            // column below the header.
            double lWidth = Math.Max(40, SalesConfigGrid.TextWidth(lHeader, 12.5) + 24);
            return new DataGridTemplateColumn
            {
                Header = lHeader,
                CellTemplate = new DataTemplate { VisualTree = lButton },
                Width = lWidth,
                MinWidth = lWidth
            };
        }

        private static bool HasMail(object aValue)
        {
            // Only a boxed int above zero counts. DBNull, null, 0 or a value of another numeric
            // type all mean "no template", which also keeps the (int) cast in Preview from
            // failing.
            return aValue is int && (int)aValue > 0;
        }

        /// <summary>True als deze stap kan inschrijven — of we dat niet hebben kunnen vaststellen.</summary>
        private bool CanCarryAppointment(object aStepId)
        {
            // An unknown plannable set, or a row without a step id yet (a new row), is allowed
            // rather than blocked.
            if (_plannable == null || aStepId == null || aStepId is DBNull) return true;
            int lId;
            // The id goes through a string so that any numeric type parses. Example: step_id 7
            // with a set {3, 7} gives true, and step_id 5 gives false.
            return int.TryParse(Convert.ToString(aStepId), out lId) && _plannable.Contains(lId);
        }

        // ------------------------------------------------------------------
        //  Invoergedrag
        // ------------------------------------------------------------------
        private void SetButtons()
        {
            bool lChanged;
            // An exception from the change check is treated as "no changes", so Save is enabled
            // only if _edited is set.
            try { lChanged = ConfigChanges.HasRealChanges(_steps.GetData()); }
            catch { lChanged = false; }
            _save.IsEnabled = _edited || lChanged;
            RecordState = _save.IsEnabled ? ConfigRecordState.Dirty : ConfigRecordState.Saved;
        }

        private void SetButtonsLater()
        {
            // Background priority lets the grid finish committing the cell or keystroke before the
            // Save state is recalculated.
            Dispatcher.BeginInvoke(new Action(SetButtons), System.Windows.Threading.DispatcherPriority.Background);
        }

        private void MarkEdited()
        {
            // Used when a child dialog may have saved changes that the step table does not show as
            // row changes.
            _edited = true;
            _save.IsEnabled = true;
            RecordState = ConfigRecordState.Dirty;
        }

        private void Grid_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            SetButtonsLater();
            // Marking the event handled drops a non-digit character in the duration column before
            // it reaches the cell editor; other columns accept any text.
            if (_grid.CurrentColumn == _duration && !SalesConfigGrid.IsDigits(e.Text)) e.Handled = true;
        }

        /// <summary>
        /// Uitnodigen alleen voor stappen die ook kunnen inschrijven.
        /// </summary>
        private void Grid_BeginningEdit(object sender, DataGridBeginningEditEventArgs e)
        {
            if (e.Column != _invite) return;
            DataRowView lRow = e.Row.Item as DataRowView;
            // Cancelling here keeps the invite combo closed for rows that are dimmed by the cell
            // style trigger, so the stored mode cannot be changed for them.
            if (lRow != null && !CanCarryAppointment(lRow["step_id"])) e.Cancel = true;
        }

        /// <summary>Het zoekvak: bij elke toetsaanslag het raster filteren.</summary>
        private void ApplyFilter()
        {
            if (_view == null) return;
            try
            {
                string lSearch = _filter.Text;
                if (lSearch.Length > 0)
                {
                    // Quotes are doubled for the string literal, and [, * and % are wrapped in
                    // brackets so the DataView LIKE treats them as literal characters. Example:
                    // typing 50% gives description LIKE '*50[%]*', with the same pattern tested on
                    // call_script and popup_text.
                    string lExpression = lSearch.Replace("'", "''")
                        .Replace("[", "[[]").Replace("*", "[*]").Replace("%", "[%]");
                    _view.RowFilter = "description LIKE '*" + lExpression + "*'"
                        + " OR call_script LIKE '*" + lExpression + "*'"
                        + " OR popup_text LIKE '*" + lExpression + "*'";
                }
                else _view.RowFilter = "";
            }
            catch (Exception ex) { DebugLog.Warn("processtappen: filter: " + ex.Message, "Sales"); }
        }

        // ------------------------------------------------------------------
        //  Werkacties
        // ------------------------------------------------------------------
        private void Window_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The admin chord enables Add and Remove for the rest of this window's life; no code
            // in this class disables them again.
            if (AdminHotkey.IsChord(e, _user))
            {
                e.Handled = true;
                _add.IsEnabled = true;
                _remove.IsEnabled = true;
                return;
            }
            if (e.Key == Key.Escape) { e.Handled = true; Close(); }
        }

        private void Save()
        {
            // Pending cell edits are committed first so Update also stores the value still being
            // typed.
            SalesConfigGrid.CommitEdits(_grid);
            try { _steps.Update(); }
            catch (Exception ex)
            {
                DebugLog.Warn("processtappen: opslaan: " + ex, "Sales");
                MessageDialog.Warn(this, ex.Message);
                // On failure the window stays open and Saved stays false, so the user can correct
                // and retry.
                return;
            }
            Saved = true;
            CloseSaved();
        }

        /// <summary>"Nieuwe Processtap" — na het invoegen meteen inline op de omschrijving.</summary>
        private void Add()
        {
            try
            {
                SalesConfigGrid.CommitEdits(_grid);
                // The new row is added through StepMaintenance; SelectAndEdit then selects it in
                // the view and opens the description cell for typing.
                DLSales.STSTEPRow lRow = _steps.AddNew();
                SalesConfigGrid.SelectAndEdit(_grid, _view, lRow, _description);
                SetButtons();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("processtappen: toevoegen: " + ex, "Sales");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        private void Remove()
        {
            try
            {
                SalesConfigGrid.CommitEdits(_grid);
                DataRowView lRow = _grid.SelectedItem as DataRowView;
                if (lRow == null)
                {
                    MessageDialog.Info(this, T.Or("msgSelectRow", "Gelieve een rij te selecteren"));
                    return;
                }
                int lStepId = SalesConfigGrid.IdOf(lRow, "step_id");
                // Buttons are refreshed only when Delete reports true; otherwise the grid and Save
                // state are left alone.
                if (_steps.Delete(lStepId)) SetButtons();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("processtappen: verwijderen: " + ex, "Sales");
                MessageDialog.Warn(this, ex.Message);
            }
        }

        /// <summary>Het resultatenoverzicht van de stap.</summary>
        private void OpenResults(DataRowView aRow)
        {
            SalesConfigGrid.CommitEdits(_grid);
            int lStepId = SalesConfigGrid.IdOf(aRow, "step_id");
            // Rows that are Added or Detached are not stored yet, so the results dialog is refused
            // with a request to save first.
            if (aRow.Row.RowState == DataRowState.Added || aRow.Row.RowState == DataRowState.Detached)
            {
                MessageDialog.Info(this, T.Or("msgSaveFirst", "Gelieve de rij eerst op te slaan"));
                return;
            }
            Step lStep;
            try { lStep = new Step(_user, lStepId); }
            catch (Exception ex)
            {
                DebugLog.Warn("processtappen: stap " + lStepId + ": " + ex.Message, "Sales");
                MessageDialog.Warn(this, ex.Message);
                return;
            }
            new SalesStepResultsWindow(this, _user, lStep).ShowDialog();
            // Runs after the modal dialog closes whatever happened in it, so Save stays enabled
            // through _edited from then on.
            MarkEdited();
        }

        /// <summary>Belscript en pop-up uit het raster bewerken.</summary>
        private void EditText(DataRowView aRow, string aField, string aTitle, string aType)
        {
            SalesConfigGrid.CommitEdits(_grid);
            string lText = aRow[aField] as string ?? "";
            // Een rij die nog niet is opgeslagen heeft geen id.
            Step lStep = null;
            int lStepId = SalesConfigGrid.IdOf(aRow, "step_id");
            try { if (lStepId > 0) lStep = _user.Steps.FindById(lStepId); }
            catch (Exception ex) { DebugLog.Warn("processtappen: stap: " + ex.Message, "Sales"); }
            SalesCallScriptWindow lWin = new SalesCallScriptWindow(this, _user, lText, aTitle, lStep, aType);
            lWin.ShowDialog();
            if (lWin.Saved)
            {
                // The value is written inside BeginEdit/EndEdit so the row change is committed,
                // and Refresh redraws the pills whose look depends on the text.
                aRow.BeginEdit();
                aRow[aField] = lWin.ScriptText;
                aRow.EndEdit();
                SalesConfigGrid.Refresh(_grid);
            }
            // Also runs when the dialog was cancelled; it then only recomputes the same state.
            SetButtons();
        }

        /// <summary>
        /// De knop "bekijk-template" — opent het geselecteerde sjabloon.
        /// Enkel als er effectief een sjabloon is gekozen (de knop is anders onzichtbaar).
        /// </summary>
        private void Preview(DataRowView aRow)
        {
            // Repeats the check behind the button's visibility, so the (int) cast on the next line
            // only sees a positive int.
            if (!HasMail(aRow["mail_id"])) return;
            MessageComposer.EditTemplate(this, _user, (int)aRow["mail_id"]);
        }
    }
}
