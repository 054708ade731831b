/*
 * Shows a sales timeline grid whose figures all come from SalesTimelineViewModel, and handles its
 * interaction. Each DataChanged event runs BuildColumns, which removes the previously generated
 * columns and adds a frozen total column plus one column per data column. It records each column's
 * data key in _keys. The cell mouse handlers use that key to light drillable or percent-source
 * cells, tracked in _lit so they can be reset, and to open drilldown windows on click. Selection
 * changes send the selected numbers to the view model. The unit switch and the view model's Unit
 * are kept in step both ways, and Excel, print and PDF exports run with failures shown as
 * warnings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Sales;
using Colors = System.Windows.Media.Colors;

namespace TorveNo
{
    /// <summary>
    /// Verkoop-analyse: een tabel met per kolom een dag, week of maand van de
    /// verkoopstappen. Alle cijfers bouwt het viewmodel; deze view toont ze en
    /// verzorgt de acties (Excel, print en PDF).
    /// </summary>
    public partial class SalesTimelineView : UserControl
    {
        // Solide penselen, één keer gemaakt en bevroren, gedeeld door alle cellen.
        private static readonly Brush HoverBack = Frozen(Color.FromRgb(0xFF, 0xE8, 0xC8));
        /// <summary>
        /// Background for the cells a hovered percentage is computed from, while HoverBack marks
        /// the hovered cell itself; frozen so every cell can share the instance.
        /// </summary>
        private static readonly Brush SourceBack = Frozen(Color.FromRgb(0xFF, 0xF5, 0xE2));
        // Een gearceerde achtergrond voor het weekend.
        private static readonly Brush WeekendBack = Hatch();

        /// <summary>
        /// Created once in the constructor; everything in the grid binds to it through DataContext.
        /// </summary>
        private readonly SalesTimelineViewModel _vm;
        private readonly ConnectedUser _user;
        /// <summary>
        /// Path of the last successful Excel save, offered again as the suggested name; null until
        /// then, so ExportName is used first.
        /// </summary>
        private string _lastExcel;

        // De sleutel per kolom, eenmaal opgezocht.
        private readonly Dictionary<DataGridColumn, string> _keys = new Dictionary<DataGridColumn, string>();
        // Alleen wat we zelf lichtten, niet de hele tabel bij elke muisbeweging.
        private readonly List<DataGridCell> _lit = new List<DataGridCell>();

        public SalesTimelineView(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            // View-model warnings are shown in a dialog owned by the window that hosts this
            // control.
            _vm = new SalesTimelineViewModel(aUser) { Warn = (text) => MessageDialog.Warn(Window.GetWindow(this), text) };
            // Columns depend on the loaded data, so they are rebuilt on every data change rather
            // than declared in XAML.
            _vm.DataChanged += BuildColumns;
            DataContext = _vm;

            // De getallen van de geselecteerde cellen gaan naar het viewmodel,
            // wat je ook selecteert.
            grid.SelectedCellsChanged += (s, e) => ShowSelectedSum();
            // De schakel kiest de eenheid van de tijdlijn.
            SyncUnitSwitch();
            // If setting Selected in SyncUnitSwitch raises ViewChosen, Unit_Chosen sees the same
            // unit and returns, so no extra SetUnit call follows.
            btnUnit.ViewChosen += Unit_Chosen;
            // Van buitenaf gekozen: de schakel volgt mee.
            _vm.PropertyChanged += (s, e) => { if (e.PropertyName == "Unit") SyncUnitSwitch(); };
        }

        private static Brush Frozen(Color c)
        {
            var b = new SolidColorBrush(c);
            // A frozen brush is read-only, so the one instance can be set on many cells without
            // being changed through any of them.
            b.Freeze();
            return b;
        }

        // Dunne, doorschijnende lijntjes onder 45 graden.
        private static Brush Hatch()
        {
            // With absolute mapping the gradient spans 5 by 5 units diagonally, and Repeat tiles
            // it, giving stripes at 45 degrees with a period of that length.
            var b = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(5, 5),
                MappingMode = BrushMappingMode.Absolute,
                SpreadMethod = GradientSpreadMethod.Repeat
            };
            var lijn = Color.FromArgb(0x22, 0x80, 0x80, 0x80);
            // Two stops at 0.6 create a hard edge: the first 60 percent of each period is
            // transparent and the last 40 percent is the translucent grey line.
            b.GradientStops.Add(new GradientStop(Colors.Transparent, 0.0));
            b.GradientStops.Add(new GradientStop(Colors.Transparent, 0.6));
            b.GradientStops.Add(new GradientStop(lijn, 0.6));
            b.GradientStops.Add(new GradientStop(lijn, 1.0));
            b.Freeze();
            return b;
        }

        // ── Tijdlijn ─────────────────────────────────────────────────────────────
        private void Prev_Click(object sender, RoutedEventArgs e) { _vm.Step(-1); }
        private void Next_Click(object sender, RoutedEventArgs e) { _vm.Step(1); }

        // De schakel toont de gekozen eenheid alleen zolang het een tijdlijn is;
        // in trend staat ze uit.
        private void SyncUnitSwitch()
        {
            // The casts here and in Unit_Chosen rely on TimelineUnit and ViewSwitchKind sharing
            // underlying values for every unit except Trend, which clears the selection.
            btnUnit.Selected = _vm.Unit == TimelineUnit.Trend ? null : (ViewSwitchKind?)_vm.Unit;
        }

        private void Unit_Chosen(ViewSwitchKind aView)
        {
            var lUnit = (TimelineUnit)aView;
            // Choosing the unit already shown does nothing, which avoids a needless reload.
            if (_vm.Unit == lUnit) return;
            _vm.SetUnit(lUnit);
        }

        private void Period_Click(object sender, RoutedEventArgs e)
        {
            // De kalender toont welke dag de tijdlijn toont (Anchor), en
            // welke maand erin staat (DisplayDate)
            periodCalendar.SelectedDatesChanged -= PeriodCalendar_SelectedDatesChanged;
            periodCalendar.SelectedDate = _vm.Anchor;
            periodCalendar.DisplayDate = _vm.Anchor;
            periodCalendar.SelectedDatesChanged += PeriodCalendar_SelectedDatesChanged;
            periodPopup.IsOpen = true;
        }

        private void PeriodCalendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            // A cleared selection gives null and is ignored, leaving the popup open.
            if (!(periodCalendar.SelectedDate is DateTime lDate)) return;
            periodPopup.IsOpen = false;
            _vm.GoTo(lDate);
        }

        // Trend: de eenheid staat in de Tag van de knop, het getal in het Id van de keuze
        private void Trend_Click(object sender, RoutedEventArgs e)
        {
            // All three parts must be present: the clicked element, a SearchChoice as its data and
            // a string Tag; otherwise the click is ignored.
            if (!(sender is FrameworkElement lItem) || !(lItem.DataContext is SearchChoice lChoice)
                || !(lItem.Tag is string lUnit)) return;
            periodPopup.IsOpen = false;
            _vm.SetTrend(lUnit, (int)lChoice.Id);
        }

        // ── Getallen van de selectie ─────────────────────────────────────────────
        // Alleen echte getallen tellen; het aantal geselecteerde cellen gaat mee.
        private void ShowSelectedSum()
        {
            // Example: five selected cells of which three hold a decimal raw value pass three
            // numbers and a count of five.
            var lNumbers = new List<decimal>();
            foreach (DataGridCellInfo lInfo in grid.SelectedCells)
            {
                if (!(lInfo.Item is TimelineRowVm lRow) || lInfo.Column == null
                    || !_keys.TryGetValue(lInfo.Column, out string lKey)) continue;
                if (lRow.Raw(lKey) is decimal lReal) lNumbers.Add(lReal);
            }
            _vm.ShowSelectedSum(lNumbers, grid.SelectedCells.Count);
        }

        // ── Excel, via de gedeelde helper ────────────────────────────────────────
        private void Excel_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // ClientSettings is passed as null when the current application is not the App
                // class.
                var lPath = ExcelExport.Save(Window.GetWindow(this), grid, _lastExcel ?? _vm.ExportName,
                    (App.Current as App)?.ClientSettings, _vm.ExportName, _vm.ExcelTitle());
                // A null path leaves the previous suggestion in place.
                if (lPath != null) _lastExcel = lPath;
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Window.GetWindow(this), ex.Message);
            }
        }

        // ── Kolommen: een per kolom van de gegevens, bandkolom apart ─────────────
        private void BuildColumns()
        {
            // De vorige kolommen eerst weg
            foreach (var lOld in _keys.Keys.ToList()) grid.Columns.Remove(lOld);
            // Only generated columns are removed, so columns defined in XAML stay; the map is
            // cleared after all removals.
            _keys.Clear();

            SalesTimelineData lData = _vm.Data;
            // Without data only the XAML columns remain.
            if (lData == null) return;

            // Total column: fixed key, width 70, no subheader and only the total flag set.
            AddColumn("__total__", T.Get("lbltotal"), null, 70, false, false, false, true);
            // Set right after adding the total, so it freezes the total and every column before it
            // while the timeline columns scroll.
            grid.FrozenColumnCount = grid.Columns.Count;    // het totaal en de bandkolom

            bool lFirst = true;
            foreach (SalesTimelineColumn lCol in lData.Columns)
            {
                // In een dagtabel: zaterdag en zondag gearceerd, en een lijn voor
                // elke maandag behalve in de eerste kolom.
                DateTime? lDay = lData.Mode == "DAY" ? SalesTimelineViewModel.DayOf(lCol.Key) : (DateTime?)null;
                bool lWeekend = lDay.HasValue && (lDay.Value.DayOfWeek == DayOfWeek.Saturday
                    || lDay.Value.DayOfWeek == DayOfWeek.Sunday);
                // lFirst keeps the leading column free of a separator even when it is a Monday.
                bool lWeekSep = !lFirst && lDay.HasValue && lDay.Value.DayOfWeek == DayOfWeek.Monday;
                // Widths: 40 for days, 56 for weeks and 60 for any other mode.
                AddColumn(lCol.Key, lCol.HeaderTop, lCol.HeaderSub,
                    lData.Mode == "DAY" ? 40 : (lData.Mode == "WEEK" ? 56 : 60),
                    lCol.IsCurrent, lWeekend, lWeekSep, false);
                lFirst = false;
            }
        }

        private void AddColumn(string aKey, string aTop, string aSub, double aWidth,
                               bool aToday, bool aWeekend, bool aMonday, bool aTotal)
        {
            // With a subheader the header gets two lines, e.g. top text and sub text joined by a
            // newline.
            string lHeader = aSub == null ? aTop : aTop + "\n" + aSub;

            // Based on the grid's header style, or on the implicit one, so its existing setters
            // still apply under the added ones.
            var lHeaderStyle = new Style(typeof(DataGridColumnHeader), grid.ColumnHeaderStyle
                ?? (Style)grid.TryFindResource(typeof(DataGridColumnHeader)));
            lHeaderStyle.Setters.Add(new Setter(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Center));
            lHeaderStyle.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(2, 0, 2, 0)));
            var lTop = new FrameworkElementFactory(typeof(TextBlock));
            // An empty binding binds the template's TextBlock to the header content itself, the
            // lHeader string.
            lTop.SetBinding(TextBlock.TextProperty, new Binding());
            lTop.SetValue(FrameworkElement.StyleProperty, grid.TryFindResource("ExeGridHeaderText"));
            lTop.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Center);
            // The current column's look takes precedence over the weekend hatch in the header.
            if (aToday)
            {
                // De kop van de huidige kolom in de hoofdkleur
                lTop.SetValue(TextBlock.ForegroundProperty, System.Windows.Media.Brushes.White);
                lTop.SetValue(TextBlock.FontWeightProperty, FontWeights.SemiBold);
                lHeaderStyle.Setters.Add(new Setter(Control.BackgroundProperty,
                    new DynamicResourceExtension("CardPrimary")));
            }
            else if (aWeekend)
                lHeaderStyle.Setters.Add(new Setter(Control.BackgroundProperty, WeekendBack));
            lHeaderStyle.Setters.Add(new Setter(ContentControl.ContentTemplateProperty,
                new DataTemplate { VisualTree = lTop }));
            // Een lijn links van de maandag scheidt twee weken
            if (aMonday)
                lHeaderStyle.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(2, 0, 0, 1)));

            // Cellen: tooltip, oplichten en doorklikken
            var lCellStyle = new Style(typeof(DataGridCell), grid.CellStyle);
            lCellStyle.Setters.Add(new Setter(Control.PaddingProperty, new Thickness(1, 0, 1, 0)));
            lCellStyle.Setters.Add(new Setter(FrameworkElement.ToolTipProperty,
                new Binding("T[" + aKey + "]")));
            // The same three handlers serve every generated column; they find the column's key
            // through _keys.
            lCellStyle.Setters.Add(new EventSetter(FrameworkElement.MouseEnterEvent, new MouseEventHandler(Cell_Enter)));
            lCellStyle.Setters.Add(new EventSetter(FrameworkElement.MouseLeaveEvent, new MouseEventHandler(Cell_Leave)));
            lCellStyle.Setters.Add(new EventSetter(FrameworkElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(Cell_Click)));
            // Weekend cells share the single frozen hatch brush.
            if (aWeekend) lCellStyle.Setters.Add(new Setter(Control.BackgroundProperty, WeekendBack));
            if (aMonday)
            {
                lCellStyle.Setters.Add(new Setter(Control.BorderBrushProperty, new DynamicResourceExtension("CardGridBorder")));
                lCellStyle.Setters.Add(new Setter(Control.BorderThicknessProperty, new Thickness(2, 0, 0, 0)));
            }
            // Percent rows show bold in the total column and muted at normal weight in the
            // timeline columns.
            if (aTotal)
            {
                var lBoldCell = new DataTrigger { Binding = new Binding("IsPercent"), Value = true };
                lBoldCell.Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Bold));
                lCellStyle.Triggers.Add(lBoldCell);
            }
            else
            {
                // Percentages gedempt en niet vet
                var lMutedCell = new DataTrigger { Binding = new Binding("IsPercent"), Value = true };
                lMutedCell.Setters.Add(new Setter(Control.ForegroundProperty, new DynamicResourceExtension("CardGridMuted")));
                lMutedCell.Setters.Add(new Setter(Control.FontWeightProperty, FontWeights.Normal));
                lCellStyle.Triggers.Add(lMutedCell);
            }

            var lElement = new Style(typeof(TextBlock));
            lElement.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Center));

            // Sorting is disabled on every generated column.
            var lColumn = new DataGridTextColumn
            {
                Header = lHeader,
                HeaderStyle = lHeaderStyle,
                Binding = new Binding("V[" + aKey + "]"),
                Width = new DataGridLength(aWidth),
                CellStyle = lCellStyle,
                ElementStyle = lElement,
                CanUserSort = false
            };
            // Recorded before the column is added, so the handlers can look up the key of any
            // generated column.
            _keys[lColumn] = aKey;
            grid.Columns.Add(lColumn);
        }

        // ── Een rij open- en dichtklappen ────────────────────────────────────────
        private void Type_Click(object sender, MouseButtonEventArgs e)
        {
            // Clicks whose sender has no row as its data context are ignored.
            if ((sender as FrameworkElement)?.DataContext is TimelineRowVm lRow) _vm.Toggle(lRow);
        }

        // Bij een getal met drilldown licht de cel op als link; bij een percentage
        // lichten ook de getallen op waaruit het berekend is.
        private void Cell_Enter(object sender, MouseEventArgs e)
        {
            // Clearing first keeps only the cells of the current hover lit, even if a leave event
            // was missed.
            Unlight();
            if (!(sender is DataGridCell lCell) || !(lCell.DataContext is TimelineRowVm lRow)
                || !_keys.TryGetValue(lCell.Column, out string lKey)) return;
            // Empty cells get no highlight.
            if (lRow.V[lKey] == null) return;

            if (lRow.IsDrillRow)
            {
                // Zero or non-decimal values are not shown as links; Cell_Click applies the same
                // check, so only clickable cells look clickable.
                if (!(lRow.Raw(lKey) is decimal lN) || lN == 0) return;
                Light(lCell, HoverBack, true);
                lCell.Cursor = Cursors.Hand;
            }
            else if (lRow.IsPercent)
            {
                Light(lCell, HoverBack, false);
                foreach (TimelineRowVm lSource in _vm.PercentSources(lRow))
                {
                    // Rows without a generated container, such as virtualized ones out of view,
                    // return null and are left unlit.
                    var lContainer = grid.ItemContainerGenerator.ContainerFromItem(lSource) as DataGridRow;
                    // The cell content's parent is the DataGridCell that hosts it, which is what
                    // Light needs.
                    if (lContainer != null && lCell.Column.GetCellContent(lContainer)?.Parent is DataGridCell lSourceCell)
                        Light(lSourceCell, SourceBack, false);
                }
            }
        }

        private void Cell_Leave(object sender, MouseEventArgs e) { Unlight(); }

        // Een cel oplichten, eventueel als link, en onthouden om terug te zetten
        private void Light(DataGridCell aCell, Brush aBack, bool aLink)
        {
            // A local value overrides the style's background; Unlight clears it so style values
            // such as the weekend hatch return.
            aCell.Background = aBack;
            if (aLink && aCell.Content is TextBlock lText)
            {
                lText.TextDecorations = TextDecorations.Underline;
                // A resource reference, so the link colour follows theme changes.
                lText.SetResourceReference(TextBlock.ForegroundProperty, "CardGridLink");
            }
            _lit.Add(aCell);
        }

        private void Unlight()
        {
            foreach (DataGridCell lCell in _lit)
            {
                // ClearValue removes only the local values set by Light, leaving style and trigger
                // values in force.
                lCell.ClearValue(Control.BackgroundProperty);
                if (lCell.Content is TextBlock lText)
                {
                    lText.TextDecorations = null;
                    lText.ClearValue(TextBlock.ForegroundProperty);
                }
            }
            _lit.Clear();
        }

        // Doorklikken op een getal: de geplande uren of de leads erachter
        private void Cell_Click(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is DataGridCell lCell) || !(lCell.DataContext is TimelineRowVm lRow)
                || !_keys.TryGetValue(lCell.Column, out string lKey)) return;
            // Same guard as Cell_Enter: only drill rows with a non-zero decimal value open a
            // drilldown.
            if (!lRow.IsDrillRow || !(lRow.Raw(lKey) is decimal lN) || lN == 0) return;

            (DateTime? aDay, DateTime aFrom, DateTime aTo, string aLabel) lScope = _vm.Scope(lKey);
            var lParent = Window.GetWindow(this);
            try
            {
                // A result type of -1 marks the planned-hours row.
                if (lRow.ResultType == -1)
            {
                // Geplande uren hebben hun eigen drilldown
                SalesDrilldownWindow.PlannedHours(lParent, _user, lScope.aDay, lScope.aFrom, lScope.aTo,
                    _vm.SelectedClubIds, _vm.SelectedEmployeeIds, T.Get("lblPlannedHours"), lScope.aLabel);
                return;
            }
            // Anders de leads van dit resultaat; bij een kleinkind het resultaat van
            // de ouder met de omschrijving als variant.
            int? lResultId = null;
            string lVariant = null;
            // A child passes its own result id; a grandchild passes its parent's result id plus
            // its description as variant; any other row passes neither.
            if (lRow.Row.IsChild == 1) lResultId = lRow.ResultId;
            else if (lRow.IsGrandchild) { lResultId = lRow.Row.ParentResultId; lVariant = lRow.CleanDescription; }

            SalesDrilldownWindow.Leads(lParent, _user,
                lRow.ResultType, lResultId, lScope.aDay, lScope.aFrom, lScope.aTo,
                _vm.SelectedClubIds, _vm.SelectedEmployeeIds,
                lRow.CleanDescription, lScope.aLabel, lVariant);
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(lParent, ex.Message);
            }
        }

        // ── Print en PDF ─────────────────────────────────────────────────────────
        private void Print_Click(object sender, RoutedEventArgs e)
        {
            // Print goes through a temporary file in the system temp folder.
            string lPath = WritePdf(System.IO.Path.GetTempPath());
            if (lPath == null) return;
            try
            {
                // The shell's print verb sends the file to the associated application; if that
                // fails, the file is opened instead so it can be printed by hand.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lPath)
                { UseShellExecute = true, Verb = "print" });
            }
            catch
            {
                OpenPdf(lPath);
            }
        }

        private void Pdf_Click(object sender, RoutedEventArgs e)
        {
            // Saved under Downloads in the user profile; WritePdf creates the folder if it is
            // missing.
            string lPath = WritePdf(System.IO.Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "Downloads"));
            if (lPath != null) OpenPdf(lPath);
        }

        private string WritePdf(string aFolder)
        {
            try
            {
                byte[] lBytes = _vm.Pdf();
                // A null result writes no file and shows no message.
                if (lBytes == null) return null;
                System.IO.Directory.CreateDirectory(aFolder);
                // The name has minute precision, so a second export in the same minute overwrites
                // the first.
                string lPath = System.IO.Path.Combine(aFolder, "Tijdlijn_" + DateTime.Now.ToString("yyyyMMdd_HHmm") + ".pdf");
                System.IO.File.WriteAllBytes(lPath, lBytes);
                return lPath;
            }
            catch (Exception ex)
            {
                // On failure the caller gets null and stops without opening anything.
                MessageDialog.Warn(Window.GetWindow(this), ex.Message);
                return null;
            }
        }

        private void OpenPdf(string aFile)
        {
            try
            {
                // UseShellExecute lets the shell open the file with the program associated with
                // PDF files.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(aFile) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageDialog.Warn(Window.GetWindow(this), ex.Message);
            }
        }
    }
}
