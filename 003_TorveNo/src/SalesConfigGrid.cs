using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;

namespace TorveNo
{
    /// <summary>The shared look and plumbing for an editable configuration table (sports,
    /// rates, …): the window chrome, the titles, the buttons along the bottom and the grid
    /// with its column types, so each screen only adds its own columns and callbacks.</summary>
    internal static class SalesConfigGrid
    {
        // ── The window ───────────────────────────────────────────────────────

        /// <summary>Brings a configuration window up with the house look and an icon.</summary>
        public static void Chrome(Window aWindow, Window aOwner, string aIcon)
        {
            // The owner is what centres this window while it is open; without one it sits in
            // the middle of the screen.
            aWindow.Owner = aOwner;
            // An Owner that is null gives an unowned window, which is why the start location falls
            // back to the screen centre.
            aWindow.WindowStartupLocation = aOwner != null
                ? WindowStartupLocation.CenterOwner
                : WindowStartupLocation.CenterScreen;
            aWindow.ShowInTaskbar = false;
            aWindow.UseLayoutRounding = true;
            PosConfigUi.ConfigWindowLook(aWindow);
            // An icon that fails to load must not stop the window from opening, so any exception
            // is swallowed here.
            try { aWindow.Icon = AppIcons.Source(aIcon); } catch { /* no icon → the default one shows */ }
        }

        // ── Titles (inside the window, above the toolbar) ───────────────────

        /// <summary>The title line — the screen's job.</summary>
        public static TextBlock ScreenTitle(string aText)
        {
            var block = PosConfigUi.ConfigTitle(aText);
            // The dock setting only takes effect when the block is placed in a DockPanel; the
            // title goes to the top edge.
            DockPanel.SetDock(block, Dock.Top);
            return block;
        }

        /// <summary>The small line fed by the menu's own info.</summary>
        public static TextBlock Subtitle(IScreenInfo aInfo)
        {
            var block = ConfigCode.Subtitle(aInfo);
            // The subtitle docks to the bottom edge of the same DockPanel, below the grid.
            DockPanel.SetDock(block, Dock.Bottom);
            return block;
        }

        /// <summary>The screen title as the menu knows it; the caller's word when the menu knows none.</summary>
        public static string TitleOf(IScreenInfo aInfo, string aFallback)
        {
            try
            {
                // The menu info may be null or may throw; both cases fall through to the caller's
                // fallback, as does a blank title.
                string title = aInfo?.ScreenTitle(null);
                if (!string.IsNullOrWhiteSpace(title)) return title;
            }
            catch { }
            return aFallback;
        }

        // ── The buttons along the bottom ─────────────────────────────────────

        /// <summary>The single closing button.</summary>
        public static Button SaveButton()
        {
            return PosConfigUi.ConfigSave(
                T.Or("btnSaveAndClose", "Opslaan en sluiten"), false);
        }

        /// <summary>The "new row" button.</summary>
        public static Button AddButton()
        {
            return ConfigCode.Add(null, false);
        }

        /// <summary>The delete button; what gets deleted depends on the screen.</summary>
        public static Button RemoveButton()
        {
            return ConfigCode.Delete();
        }

        /// <summary>One button of the strip: an icon, the text and an optional trailing element.</summary>
        public static Button BarButton(string aText, UIElement aIcon, UIElement aTrailing = null)
        {
            return PosConfigUi.ConfigBarButton(aText, aIcon, aTrailing);
        }

        // ── The grid ─────────────────────────────────────────────────────────

        /// <summary>An image from the application's icons, for a cell of its own.</summary>
        public static Image Png(string aPath, double aSize = 16)
        {
            var img = new Image { Width = aSize, Height = aSize };
            try { img.Source = AppIcons.Source(aPath); } catch { /* no imagery → nothing is drawn */ }
            return img;
        }

        public static DataGrid NewGrid()
        {
            var grid = new DataGrid();
            // Same chrome as the game screen's card grid.
            grid.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGrid");
            grid.AutoGenerateColumns = false;
            grid.CanUserAddRows = false;
            grid.CanUserDeleteRows = false;
            grid.SelectionMode = DataGridSelectionMode.Single;
            return grid;
        }

        /// <summary>The card around a configuration grid — same look as on the game screen.</summary>
        public static Border Card(UIElement aChild)
        {
            var card = new Border { Child = aChild };
            card.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
            return card;
        }

        /// <summary>How wide a text is in the grid's font (Segoe UI semibold), rounded up.</summary>
        public static double TextWidth(string aText, double aFontSize = 12.5)
        {
            // Null or empty text measures as 0, so the callers' "+ 28" then gives a width of
            // exactly 28.
            if (string.IsNullOrEmpty(aText)) return 0;
            var measure = new FormattedText(
                aText, CultureInfo.CurrentUICulture, FlowDirection.LeftToRight,
                new Typeface(new FontFamily("Segoe UI"), FontStyles.Normal, FontWeights.SemiBold,
                             FontStretches.Normal),
                aFontSize, Brushes.Black, 1.0);
            // Rounded up so a fractional width such as 40.2 becomes 41 and the text is never
            // clipped by a sub-pixel.
            return Math.Ceiling(measure.WidthIncludingTrailingWhitespace);
        }

        /// <summary>A checkbox column whose width follows its header, never narrower than the
        /// header text or the given minimum.</summary>
        public static DataGridCheckBoxColumn CheckColumn(string aHeader, string aField, double aMinWidth)
        {
            return new DataGridCheckBoxColumn
            {
                Header = aHeader,
                Binding = new Binding(aField) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = DataGridLength.SizeToHeader,
                MinWidth = Math.Max(aMinWidth, TextWidth(aHeader) + 28)
            };
        }

        /// <summary>A text column; EditingElementStyle carries the field's maximum length.
        /// A read-only column never goes into edit mode.</summary>
        public static DataGridTextColumn TextColumn(
            string aHeader, string aField, double aWidth, bool aReadOnly = false,
            int aMaxLength = 0, bool aRight = false, string aFormat = null)
        {
            var col = new DataGridTextColumn
            {
                Header = aHeader,
                Binding = new Binding(aField) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, StringFormat = aFormat },
                IsReadOnly = aReadOnly
            };
            // never narrower than its header text (same rule as the checkbox columns).
            if (aWidth > 0)
            {
                // Same rule as the checkbox column: with aWidth 50 and a header measuring 41, the
                // width becomes max(50, 69) = 69.
                col.Width = Math.Max(aWidth, TextWidth(aHeader) + 28);
                // The minimum equals the width, so the operator cannot drag the column narrower
                // than its header.
                col.MinWidth = col.Width.Value;
            }
            // A length of 0 or less leaves typing unlimited; only a positive length adds the
            // editing style.
            if (aMaxLength > 0) col.EditingElementStyle = MaxLength(aMaxLength);
            if (aRight)
            {
                var style = new Style(typeof(TextBlock));
                style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
                col.ElementStyle = style;
            }
            return col;
        }

        /// <summary>A text column that takes up the remaining width; MinWidth keeps it readable.</summary>
        public static DataGridTextColumn FillColumn(string aHeader, string aField, double aMinWidth, int aMaxLength = 0)
        {
            var col = TextColumn(aHeader, aField, 0, false, aMaxLength);
            // Width 0 is passed above so the fixed-width step is skipped; the star width then
            // shares out the remaining space.
            col.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
            // This minimum replaces any header-based minimum, because the fixed-width step never
            // ran for this column.
            col.MinWidth = aMinWidth;
            return col;
        }

        /// <summary>Keeps a field to its length while the operator types, on the cell's editing box.</summary>
        public static Style MaxLength(int aLength)
        {
            return new Style(typeof(TextBox))
            {
                Setters = { new Setter(TextBox.MaxLengthProperty, aLength) }
            };
        }

        /// <summary>A drop-down list takes the font size of the grid it sits in.</summary>
        public static Style ComboFont()
        {
            return new Style(typeof(ComboBox))
            {
                Setters =
                {
                    new Setter(Control.FontSizeProperty, new Binding("FontSize")
                    {
                        RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1)
                    })
                }
            };
        }

        // ── The kinds of behaviour the grids have ────────────────────────────

        /// <summary>A column with a pill button per row; a click on it hands the row to the callback.
        /// With a binding the pill takes the "ConfigPill" style and its Tag follows the row's value.</summary>
        public static DataGridTemplateColumn PillColumn(string aCaption, BindingBase aActive, Action<DataRowView> aClick)
        {
            var factory = new FrameworkElementFactory(typeof(Button), "pill");
            factory.SetValue(ContentControl.ContentProperty, aCaption);
            factory.SetValue(FrameworkElement.HeightProperty, 22d);

            // the pill: its look follows the value of this row through the Tag.
            if (aActive != null)
            {
                // A resource reference, so the pill picks up "ConfigPill" even when that style is
                // defined or replaced later.
                factory.SetResourceReference(FrameworkElement.StyleProperty, "ConfigPill");
                factory.SetBinding(FrameworkElement.TagProperty, aActive);
            }
            else
            {
                // a plain button based on the "ConfigButton" style, without margin.
                var workPill = new Style(typeof(Button), Application.Current?.TryFindResource("ConfigButton") as Style);
                workPill.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(0)));
                // Not focusable, so a click on the button does not take focus away from the grid's
                // current cell.
                factory.SetValue(Control.FocusableProperty, false);
                factory.SetValue(Control.PaddingProperty, new Thickness(10, 0, 10, 0));
                factory.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Left);
                // When "ConfigButton" is not found, the style is based on null and only the zero
                // margin applies.
                factory.SetValue(FrameworkElement.StyleProperty, workPill);
            }

            // the row comes from the DataContext of the button that was clicked.
            factory.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) =>
            {
                // A cell whose DataContext is not a DataRowView (no data row) ignores the click.
                if ((s as FrameworkElement)?.DataContext is DataRowView view) aClick(view);
            }));

            // just as wide as its caption, measured.
            double width = Math.Max(TextWidth(aCaption, 13.5) + 60, TextWidth(aCaption) + 28);
            return new DataGridTemplateColumn
            {
                Header = aCaption,
                CellTemplate = new DataTemplate { VisualTree = factory },
                Width = width, MinWidth = width, // never narrower than the text fits in
                CellStyle = PosConfigUi.ConfigCompactCell()
            };
        }

        /// <summary>A row whose field is switched off is drawn in the given brush for the whole row.</summary>
        public static void GreyWhenOff(DataGrid aGrid, string aField, Brush aBrush)
        {
            var rowStyle = PosConfigUi.ConfigRowStyle(aGrid);
            // Matches only a value that is exactly false; a DBNull field is not drawn in the
            // brush.
            var trigger = new DataTrigger { Binding = new Binding(aField), Value = false };
            trigger.Setters.Add(new Setter(Control.ForegroundProperty, aBrush));
            rowStyle.Triggers.Add(trigger);
            // The row style is replaced as a whole, so a second call for another field drops the
            // first trigger.
            aGrid.RowStyle = rowStyle;
        }

        /// <summary>"One click switches the checkbox": a click anywhere in an editable checkbox cell
        /// flips its value at once. A click on the box itself is left to the box.
        /// After the flip the screen's callback runs.</summary>
        public static void OneClickChecks(DataGrid aGrid, Action aChanged = null)
        {
            aGrid.PreviewMouseLeftButtonDown += (s, e) =>
            {
                var cell = FindParent<DataGridCell>(e.OriginalSource as DependencyObject);
                var col = cell?.Column as DataGridCheckBoxColumn;
                if (col == null ||
                    col.IsReadOnly ||
                    e.OriginalSource is CheckBox) return;                // on the box itself: the box handles it
                var row = cell.DataContext as DataRowView;
                if (row == null) return;                                 // header
                // The field name comes from the column's binding path; a column without a plain
                // Binding is skipped.
                string field = (col.Binding as Binding)?.Path?.Path ?? string.Empty;
                if (field.Length == 0) return;
                // the edit of another cell is committed first: a row still in edit mode
                // would otherwise get in the way of the change.
                CommitEdits(aGrid);
                row.BeginEdit();
                // A DBNull or non-bool value counts as false, so the first click on an empty field
                // sets it to true.
                row[field] = !(row[field] is bool b ? b : false);
                row.EndEdit();
                // The items are refreshed so that row triggers, such as GreyWhenOff, redraw with
                // the new value.
                Refresh(aGrid);
                aChanged?.Invoke();
                // Marked handled so the grid does not also select the cell or start an edit from
                // the same click.
                e.Handled = true;
            };
        }

        public static void CommitEdits(DataGrid aGrid)
        {
            // The cell is committed before the row; committing the row first would leave the
            // cell's pending text behind.
            aGrid.CommitEdit(DataGridEditingUnit.Cell, true);
            aGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>Makes the grid show what is in its rows at that moment. A drawing problem is
        /// written to the debug log.</summary>
        public static void Refresh(DataGrid aGrid)
        {
            try { aGrid.Items.Refresh(); }
            catch (Exception exc) { DebugLog.Warn("sales config: verversen: " + exc.Message, "Sales"); }
        }

        /// <summary>Selects the row, scrolls it into view and, when a column is given, makes that
        /// cell current and puts it in edit mode on the next round of the dispatcher.</summary>
        public static void SelectAndEdit(DataGrid aGrid, DataView aView, DataRow aRow, DataGridColumn aColumn)
        {
            // A row that is not in the view, for example because it is filtered out, leaves the
            // selection unchanged.
            var item = aView.Cast<DataRowView>().FirstOrDefault(v => v.Row == aRow);
            if (item == null) return;
            aGrid.SelectedItem = item;
            aGrid.ScrollIntoView(item);
            if (aColumn == null) return;
            aGrid.CurrentCell = new DataGridCellInfo(item, aColumn);
            aGrid.Focus();
            // Background priority waits until layout and focus have settled; an edit started now
            // could land on a cell that is not yet realised.
            aGrid.Dispatcher.BeginInvoke(new Action(() =>
            {
                aGrid.BeginEdit();
            }), DispatcherPriority.Background);
        }

        /// <summary>The id of a row; 0 when it is missing or not a number.</summary>
        public static int IdOf(DataRowView aRow, string aField)
        {
            try
            {
                // Parsing uses the invariant culture, so a value such as "3.0" or one with a
                // culture-specific format yields 0.
                return aRow != null && int.TryParse(Convert.ToString(aRow[aField], CultureInfo.InvariantCulture), out int id)
                    ? id : 0;
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>The full name of the logged in employee; empty when there is none.</summary>
        public static string EmployeeName(ConnectedUser aUser)
        {
            try { return aUser?.CurrentEmployee?.FullName ?? string.Empty; }
            catch { return string.Empty; }
        }

        /// <summary>True when the text is only digits.</summary>
        public static bool IsDigits(string aText)
        {
            // An empty string returns true, and null throws; callers must check for both.
            return aText.All(char.IsDigit);
        }

        // ── Value conversion ─────────────────────────────────────────────────

        /// <summary>True when the value is a non-empty string.</summary>
        public static readonly IValueConverter HasText = new Fn(v => v is string s && s.Length > 0);

        public sealed class Fn : IValueConverter
        {
            private readonly Func<object, object> _convert;
            private readonly Func<object, object> _back;

            public Fn(Func<object, object> aConvert, Func<object, object> aBack = null)
            {
                _convert = aConvert;
                _back = aBack;
            }

            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                return _convert(value);
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                // Without a back function, DoNothing leaves the source value untouched when the
                // target changes.
                return _back == null ? Binding.DoNothing : _back(value);
            }
        }

        /// <summary>A multi-value converter whose conversion is passed in as a function.</summary>
        public sealed class MultiFn : IMultiValueConverter
        {
            private readonly Func<object[], object> _convert;

            public MultiFn(Func<object[], object> aConvert)
            {
                _convert = aConvert;
            }

            public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
            {
                return _convert(values);
            }

            /// <summary>These converters are one-way.</summary>
            public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
            {
                return null;
            }
        }

        public static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
        {
            // The walk starts with the child itself. Visual parents are followed where they exist,
            // and the logical tree otherwise, so elements that are not visuals, such as a text
            // Run, still reach their cell.
            for (DependencyObject parent = aChild; parent != null;
                 parent = parent is Visual || parent is Visual3D
                     ? VisualTreeHelper.GetParent(parent)
                     : LogicalTreeHelper.GetParent(parent))
            {
                if (parent is TParent match) return match;
            }
            return null;
        }
    }
}
