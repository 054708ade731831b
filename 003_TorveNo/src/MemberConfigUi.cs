using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// De stijlstellers voor de instelschermen voor het
    /// lidmaatschap: dezelfde opzet als de schermen van de verkoop
    /// (<see cref="SalesConfigGrid"/>) maar dan met eigen stellers,
    /// zodat de twee onderdelen onafhankelijk van elkaar blijven.
    /// Het skelet van een lijst-scherm, een celomzetter en de
    /// opmaak van een instelling.
    /// </summary>
    internal static class MemberConfigUi
    {
        /// <summary>het venster van een instelling: eigenaar, afmeting
        /// en icoon</summary>
        public static void SetupWindow(Window aWindow, Window aOwner, string aIconPath, double aWidth,
            double aHeight, double aMinWidth, double aMinHeight)
        {
            aWindow.Owner = aOwner;
            aWindow.Width = aWidth;
            aWindow.Height = aHeight;
            aWindow.MinWidth = aMinWidth;
            aWindow.MinHeight = aMinHeight;
            // Without an owner the window centres on the screen, since CenterOwner has nothing to
            // centre on.
            aWindow.WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            // Kept off the taskbar so the settings window only appears as a child of its owner.
            aWindow.ShowInTaskbar = false;
            aWindow.UseLayoutRounding = true;
            // dezelfde stijl als de overige instellingen
            PosConfigUi.ConfigWindowLook(aWindow);
            // het pictogram van de instelling; een ontbrekend icoon is geen fout
            try { aWindow.Icon = AppIcons.Source(aIconPath); }
            catch { }
        }

        public static TextBlock ScreenTitle(string aText)
        {
            TextBlock aBlock = PosConfigUi.ConfigTitle(aText);
            DockPanel.SetDock(aBlock, Dock.Top);
            return aBlock;
        }

        public static TextBlock Subtitle(string aText)
        {
            TextBlock aBlock = PosConfigUi.ConfigSubtitle(aText);
            DockPanel.SetDock(aBlock, Dock.Bottom);
            return aBlock;
        }

        public static Button SaveButton()
        {
            return PosConfigUi.ConfigSave(T.Or("btnSaveAndClose", "Opslaan en sluiten"));
        }

        public static Button AddButton()
        {
            return ConfigCode.Add(null, false);
        }

        public static Button RemoveButton()
        {
            return ConfigCode.Delete();
        }

        /// <summary>een onderknop met een pictogram</summary>
        public static Button BarButton(string aText, UIElement aIcon)
        {
            return PosConfigUi.ConfigBarButton(aText, aIcon);
        }

        public static TextBlock PickerLabel(string aText)
        {
            TextBlock aBlock = ConfigCode.BarLabel(aText);
            aBlock.Margin = new Thickness(10, 0, 8, 0);
            return aBlock;
        }

        public static ComboBox PickerCombo(double aWidth)
        {
            ComboBox aBox = new ComboBox { Width = aWidth, VerticalAlignment = VerticalAlignment.Center };
            aBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCombo");
            return aBox;
        }

        /// <summary>een bevroren afbeelding uit het pakket; null als
        /// ze niet te laden is</summary>
        public static ImageSource Png(string aPath)
        {
            try
            {
                ImageSource aImage = AppIcons.Source(aPath);
                // Frozen so the image can be shared and read from any thread; if loading or
                // freezing throws, the caller gets null instead of an exception.
                aImage.Freeze();
                return aImage;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>de rasterweergave in de kaartstijl van de lijst-
        /// schermen, met een enkele rij als selectie</summary>
        public static void StyleGrid(DataGrid aGrid)
        {
            aGrid.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGrid");
            // Columns are always added by hand, so the grid never generates its own from the bound
            // table.
            aGrid.AutoGenerateColumns = false;
            // Rows are only added and removed through the bar buttons, never through the grid's
            // empty new-row line or the Delete key.
            aGrid.CanUserAddRows = false;
            aGrid.CanUserDeleteRows = false;
            aGrid.SelectionMode = DataGridSelectionMode.Single;
            aGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
        }

        /// <summary>na de indeling van <see cref="StyleGrid"/>: het
        /// raster op een kaart.</summary>
        public static Border GridCard(UIElement aGrid)
        {
            Border aCard = new Border { Child = aGrid };
            aCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardGridCard");
            return aCard;
        }

        public static DataGridCheckBoxColumn CheckColumn(string aHeader, string aField, double aWidth)
        {
            return new DataGridCheckBoxColumn
            {
                Header = aHeader,
                Binding = new Binding(aField) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = aWidth
            };
        }

        public static DataGridTextColumn TextColumn(string aHeader, string aField, double aWidth, int aMaxLength = 0,
            MemberConfigCellConverter aConverter = null, string aKind = null, bool aRight = false)
        {
            Binding aBinding = new Binding(aField);
            if (aConverter != null)
            {
                aBinding.Converter = aConverter;
                // The kind goes to the converter as its parameter, so "d", "g", "money" or "int"
                // decide both the display format and how typed text is read back.
                aBinding.ConverterParameter = aKind;
            }
            DataGridTextColumn aColumn = new DataGridTextColumn
            {
                Header = aHeader,
                Binding = aBinding,
                Width = aWidth > 0 ? new DataGridLength(aWidth)
                    : new DataGridLength(1, DataGridLengthUnitType.Star)
            };
            if (aWidth <= 0) aColumn.MinWidth = 200;
            // A maximum length of zero means no limit, so the edit box keeps its default style.
            if (aMaxLength > 0) aColumn.EditingElementStyle = MaxLength(aMaxLength);
            if (aRight)
            {
                Style aStyle = new Style(typeof(TextBlock));
                aStyle.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
                aColumn.ElementStyle = aStyle;
            }
            return aColumn;
        }

        public static DataGridComboBoxColumn ComboColumn(string aHeader, string aField, IEnumerable aItems,
            string aValuePath, string aDisplayPath, double aWidth)
        {
            // dezelfde lettergrootte als de rest van het raster
            Style aStyle = new Style(typeof(ComboBox));
            // A combo box in a cell does not inherit the grid's font size, so it is bound to the
            // FontSize of the nearest DataGrid above it.
            aStyle.Setters.Add(new Setter(Control.FontSizeProperty,
                new Binding("FontSize") { RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor, typeof(DataGrid), 1) }));
            return new DataGridComboBoxColumn
            {
                Header = aHeader,
                ItemsSource = aItems,
                SelectedValuePath = aValuePath,
                DisplayMemberPath = aDisplayPath,
                SelectedValueBinding = new Binding(aField) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
                Width = aWidth,
                ElementStyle = aStyle,
                EditingElementStyle = aStyle,
                // de compacte celhoogte van de overige kolommen
                CellStyle = PosConfigUi.ConfigCompactCell()
            };
        }

        /// <summary>
        /// Een kolom met een knop per regel: <paramref name="aCaption"/>
        /// brengt de tekst per regel, anders geldt <paramref name="aText"/>
        /// zoals meegegeven. Een klik geeft de rij door aan
        /// <paramref name="aClick"/>.
        /// </summary>
        public static DataGridTemplateColumn ButtonColumn(string aHeader, string aText, string aToolTip,
            double aWidth, Action<DataRowView> aClick, BindingBase aCaption = null)
        {
            FrameworkElementFactory aButton = new FrameworkElementFactory(typeof(Button));
            // A caption binding wins over the fixed text; with neither, the button is empty.
            if (aCaption != null) aButton.SetBinding(ContentControl.ContentProperty, aCaption);
            else aButton.SetValue(ContentControl.ContentProperty, aText);
            if (!string.IsNullOrEmpty(aToolTip)) aButton.SetValue(FrameworkElement.ToolTipProperty, aToolTip);
            aButton.SetValue(FrameworkElement.HeightProperty, 22d);
            aButton.SetValue(FrameworkElement.MinWidthProperty, 26d);
            aButton.SetValue(Control.PaddingProperty, new Thickness(6, 0, 6, 0));
            aButton.SetValue(FrameworkElement.MarginProperty, new Thickness(0));
            // geen toetsenbordfocus op de knop
            aButton.SetValue(UIElement.FocusableProperty, false);
            aButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
            aButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler((aSender, aArguments) =>
            {
                // The click only fires for rows bound to a DataRowView; other items are ignored.
                if ((aSender as FrameworkElement)?.DataContext is DataRowView aRow) aClick(aRow);
            }));
            // de compacte celhoogte van de overige rasters
            return new DataGridTemplateColumn
            {
                Header = aHeader ?? string.Empty,
                CellTemplate = new DataTemplate { VisualTree = aButton },
                Width = aWidth,
                CellStyle = PosConfigUi.ConfigCompactCell()
            };
        }

        /// <summary>
        /// Een klik in een bewerkbare vinkjescel keert het veld meteen
        /// om, zonder eerst de cel te moeten selecteren.
        /// </summary>
        public static void OneClickChecks(DataGrid aGrid, Action<DataRowView, string, bool> aSet)
        {
            aGrid.PreviewMouseLeftButtonDown += (_, aEvent) =>
            {
                // Only editable checkbox columns are handled. A click directly on the CheckBox is
                // left to WPF, otherwise the value would flip twice.
                if (!(FindParent<DataGridCell>(aEvent.OriginalSource as DependencyObject) is DataGridCell aCell)
                    || !(aCell.Column is DataGridCheckBoxColumn aColumn) || aColumn.IsReadOnly
                    || aEvent.OriginalSource is CheckBox) return;
                if (!(aCell.DataContext is DataRowView aRow)) return;
                // The column may be bound as "[field]", which is indexer syntax, so the brackets
                // are trimmed to get the bare column name.
                string aField = ((aColumn.Binding as Binding)?.Path?.Path ?? string.Empty).Trim('[', ']');
                if (aField.Length == 0) return;
                // DBNull and any value that is not a bool count as false, so the first click on
                // such a cell sets it to true.
                aSet(aRow, aField, !(aRow[aField] is bool && (bool)aRow[aField]));
                // Marking the event handled stops the grid from selecting the cell or starting an
                // edit that would undo the flip.
                aEvent.Handled = true;
            };
        }

        /// <summary>een waarde in de rij zetten; null wordt DBNull</summary>
        public static void SetValue(DataRowView aRow, string aField, object aValue)
        {
            aRow.BeginEdit();
            // A DataRow column does not accept null, so null is stored as DBNull.
            aRow[aField] = aValue ?? DBNull.Value;
            aRow.EndEdit();
        }

        /// <summary>rijen grijs tonen zolang de voorwaarde de opgegeven
        /// waarde heeft</summary>
        public static void GreyRowsWhen(DataGrid aGrid, BindingBase aCondition, object aValue)
        {
            Style aStyle = PosConfigUi.ConfigRowStyle(aGrid);
            DataTrigger aTrigger = new DataTrigger { Binding = aCondition, Value = aValue };
            aTrigger.Setters.Add(new Setter(Control.ForegroundProperty, Brushes.LightGray));
            aStyle.Triggers.Add(aTrigger);
            aGrid.RowStyle = aStyle;
        }

        public static Style MaxLength(int aLength)
        {
            return new Style(typeof(TextBox)) { Setters = { new Setter(TextBox.MaxLengthProperty, aLength) } };
        }

        /// <summary>
        /// De celeditors schrijven niet mee, tenzij de rij verlaten
        /// wordt.
        /// </summary>
        public static void CommitEdits(DataGrid aGrid)
        {
            // The cell is committed first so its pending value reaches the row before the row
            // commit writes the row to the view.
            aGrid.CommitEdit(DataGridEditingUnit.Cell, true);
            aGrid.CommitEdit(DataGridEditingUnit.Row, true);
        }

        /// <summary>
        /// Na het toevoegen of kopieren: de rij in beeld, geselecteerd,
        /// en in bewerking in de opgegeven kolom, zodat je meteen kunt typen.
        /// </summary>
        public static void FocusRow(DataGrid aGrid, object aItem, DataGridColumn aColumn)
        {
            if (aItem == null) return;
            aGrid.SelectedItem = aItem;
            aGrid.ScrollIntoView(aItem);
            if (aColumn == null) return;
            // Without a column the row is only selected and scrolled to; editing needs a current
            // cell.
            aGrid.CurrentCell = new DataGridCellInfo(aItem, aColumn);
            aGrid.Focus();
            // BeginEdit waits for a background dispatch, after the scrolled row has been laid out
            // and its cells exist.
            aGrid.Dispatcher.BeginInvoke(new Action(() => aGrid.BeginEdit()), System.Windows.Threading.DispatcherPriority.Background);
        }

        /// <summary>het eerste bovenliggende element van het gevraagde
        /// type, via de visuele of anders de logische boom</summary>
        public static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
        {
            for (DependencyObject aObject = aChild; aObject != null;
                aObject = aObject is System.Windows.Media.Visual || aObject is System.Windows.Media.Media3D.Visual3D
                    ? System.Windows.Media.VisualTreeHelper.GetParent(aObject) : LogicalTreeHelper.GetParent(aObject))
                if (aObject is TParent aParent) return aParent;
            // Null when no ancestor of the requested type is found, and also when the start
            // element is null.
            return null;
        }

        public static bool IsDigits(string aText)
        {
            // Null and empty text both count as all digits and return true. char.IsDigit also
            // accepts Unicode digits outside 0 to 9.
            string aValue = aText ?? string.Empty;
            for (int aIndex = 0; aIndex < aValue.Length; aIndex++)
                if (!char.IsDigit(aValue[aIndex])) return false;
            return true;
        }
    }

    /// <summary>
    /// De celomzetter van de instelschermen: datums, bedragen en
    /// overige waarden in de huidige cultuur. Lege invoer wordt DBNull,
    /// invoer die niet inleest wordt niet teruggeschreven.
    /// </summary>
    internal sealed class MemberConfigCellConverter : System.Windows.Data.IValueConverter
    {
        private readonly int _decimals;

        /// <summary>
        /// Het aantal decimalen voor een kolom met een bedrag,
        /// standaard twee.
        /// </summary>
        public MemberConfigCellConverter(int aDecimals = 2)
        {
            // A negative number of decimals falls back to two; zero is allowed.
            _decimals = aDecimals < 0 ? 2 : aDecimals;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The current culture is used on purpose, not the binding's culture argument; WPF
            // otherwise passes the element's Language, which is en-US by default.
            CultureInfo aCulture = CultureInfo.CurrentCulture;
            string aKind = parameter as string;
            if (value == null || value is DBNull) return string.Empty;
            // Kind "g" shows the date with its time; every other kind, including none, shows the
            // short date only.
            if (value is DateTime) return ((DateTime)value).ToString(aKind == "g" ? "g" : "d", aCulture);
            if (value is decimal)
            {
                decimal aDecimal = (decimal)value;
                // bedragen met een vast aantal decimalen
                return aKind == "money" ? DecimalInput.Format(aDecimal, _decimals) : aDecimal.ToString(aCulture);
            }
            if (value is IFormattable) return ((IFormattable)value).ToString(null, aCulture);
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string aText = (value as string ?? string.Empty).Trim();
            // Cleared text stores DBNull, so a field can be emptied again.
            if (aText.Length == 0) return DBNull.Value;
            CultureInfo aCulture = CultureInfo.CurrentCulture;
            switch (parameter as string)
            {
                // een datum met of zonder tijd; een waarde die niet
                // inleest blijft staan en wordt niet opgeslagen
                case "d":
                case "g":
                    return DateTime.TryParse(aText, aCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime aTime)
                            ? aTime : Binding.DoNothing;
                case "int":
                    return int.TryParse(aText, NumberStyles.Integer, aCulture, out int aInteger) ? (object)aInteger
                            : Binding.DoNothing;
                default:
                    // Every kind other than a date or "int", including "money" and no kind at all,
                    // is read back as a decimal. Text that cannot be parsed returns DoNothing and
                    // leaves the source value as it was.
                    return DecimalInput.TryParse(aText, out decimal aDecimal) ? (object)aDecimal : Binding.DoNothing;
            }
        }
    }
}
