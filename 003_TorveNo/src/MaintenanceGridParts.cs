/*
 * Builds the WPF DataGrid columns, toolbar buttons and icons for maintenance grids whose rows are
 * DataRowView items, plus converters that translate between row values (including DBNull) and what
 * the cell controls show and accept. Text columns go through MaintenanceCellText, whose
 * FormatException on bad input is caught by the binding's ValidatesOnExceptions and marks the cell
 * invalid. Check and date columns use MaintenanceDbNull so empty database values round-trip as
 * null. OneClickChecks uses FindParent to find the clicked cell and writes the toggled bool
 * straight into the DataRow. SelectAndEdit finds the DataRowView for a DataRow in the grid's
 * DataView and defers BeginEdit through the dispatcher. Styles are looked up by resource key, so
 * those keys must exist in resources the controls can reach.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using MahApps.Metro.IconPacks;

namespace TorveNo
{
  /// <summary>
  /// Bouwblokken voor de maintenance-rasters: toolbar-knop, iconen,
  /// TextBox-kolom, checkbox-kolom, DatePicker-kolom en enkele
  /// gedrags-hulpen (header wrappen, één klik schakelt checkbox).
  /// </summary>
  internal static class MaintenanceGridParts
  {
    /// <summary>Toolbar-knop met vlakke-knop-stijl, icoon en tekst.</summary>
    public static Button BarButton(string aText, UIElement aIcon)
    {
      // SetResourceReference works like a DynamicResource: the style is looked up by key once the
      // button is in the tree, and it follows later changes to that resource.
      Button lButton = new Button { Margin = new Thickness(0, 0, 6, 0) };
      lButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");

      StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
      // Margin and alignment are set only when the icon is a FrameworkElement. Any other UIElement
      // is added unchanged, and a null icon gives a button with text only.
      if (aIcon is FrameworkElement lFe)
      {
        lFe.Margin = new Thickness(0, 0, 7, 0);
        lFe.VerticalAlignment = VerticalAlignment.Center;
      }

      if (aIcon != null)
      {
        lPanel.Children.Add(aIcon);
      }

      lPanel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
      lButton.Content = lPanel;
      return lButton;
    }

    /// <summary>Compacte icoonknop op werkbalk of in een rij-paneel.</summary>
    public static Button IconButton(UIElement aIcon, string aToolTip)
    {
      Button lButton = new Button { ToolTip = aToolTip, Content = aIcon };
      lButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeBarIconButton");
      return lButton;
    }

    public static UIElement AddIcon()
    {
      // A fixed 16×16 plus glyph with a hard-coded green brush, unlike the delete and Excel icons,
      // which take their look from styles.
      return new PackIconLucide
      {
        Kind = PackIconLucideKind.Plus,
        Width = 16,
        Height = 16,
        Foreground = new SolidColorBrush(Color.FromRgb(0x16, 0xA3, 0x4A)),
      };
    }

    public static UIElement DeleteIcon()
    {
      Path lPath = new Path();
      lPath.SetResourceReference(FrameworkElement.StyleProperty, "ExeDeleteIcon");
      return lPath;
    }

    public static UIElement ExcelIcon()
    {
      PackIconLucide lIcon = new PackIconLucide();
      lIcon.SetResourceReference(FrameworkElement.StyleProperty, "ExeExcelGlyph");
      return lIcon;
    }

    /// <summary>Vierkante afbeelding zonder vervorming (uniform in het vak).</summary>
    public static Image Picture(string aPath, double aSize)
    {
      // Uniform stretch keeps the aspect ratio inside the square of aSize by aSize.
      Image lImage = new Image { Width = aSize, Height = aSize, Stretch = System.Windows.Media.Stretch.Uniform };
      RenderOptions.SetBitmapScalingMode(lImage, BitmapScalingMode.HighQuality);
      try
      {
        // If loading fails, the error is logged and the Image is returned without a Source, so the
        // layout still reserves the empty square.
        lImage.Source = AppIcons.Source(aPath, null);
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("icoon " + aPath + ": " + lEx.Message, "Maintenance");
      }

      return lImage;
    }

    public static DataGridTextColumn TextColumn(string aHeader, string aField, double aWidth, bool aReadOnly = false, bool aRight = false, int aMaxLength = 0, string aFormat = null, bool aConvert = false)
    {
      // A converter is attached only when aConvert is set or a format is given; otherwise WPF's
      // default conversion applies. ValidatesOnExceptions turns parse errors into a validation
      // error on the cell instead of an unhandled exception.
      Binding lBinding = new Binding(aField) { ValidatesOnExceptions = true };
      if (aConvert || aFormat != null)
      {
        lBinding.Converter = new MaintenanceCellText(aFormat);
      }

      DataGridTextColumn lColumn = new DataGridTextColumn
      {
        Header = aHeader,
        Binding = lBinding,
        IsReadOnly = aReadOnly,
        SortMemberPath = aField,
      };
      // A width of 0 or less gives a 1* star width, so the column takes a share of the remaining
      // space.
      lColumn.Width = aWidth > 0 ? new DataGridLength(aWidth) : new DataGridLength(1, DataGridLengthUnitType.Star);

      if (aRight)
      {
        // ElementStyle only affects the display TextBlock; the editing TextBox needs its own
        // alignment setter below so the text does not jump left while editing.
        Style lAlign = new Style(typeof(TextBlock));
        lAlign.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
        lColumn.ElementStyle = lAlign;
      }

      // The editing style is created only when there is a max length or right alignment to apply,
      // leaving the default TextBox style otherwise.
      if (aMaxLength > 0 || aRight)
      {
        Style lEdit = new Style(typeof(TextBox));
        if (aMaxLength > 0)
        {
          lEdit.Setters.Add(new Setter(TextBox.MaxLengthProperty, aMaxLength));
        }

        if (aRight)
        {
          lEdit.Setters.Add(new Setter(TextBox.TextAlignmentProperty, TextAlignment.Right));
        }

        lColumn.EditingElementStyle = lEdit;
      }

      return lColumn;
    }

    public static DataGridCheckBoxColumn CheckColumn(string aHeader, string aField, double aWidth)
    {
      return new DataGridCheckBoxColumn
      {
        Header = aHeader,
        Binding = new Binding(aField) { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new MaintenanceDbNull() },
        Width = aWidth,
        SortMemberPath = aField,
      };
    }

    public static DataGridTemplateColumn DateColumn(string aHeader, string aField, double aWidth)
    {
      FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
      // The display binding formats the date for reading only; editing goes through the DatePicker
      // template below.
      lText.SetBinding(TextBlock.TextProperty, new Binding(aField) { Converter = new MaintenanceCellText("dd/MM/yyyy") });
      lText.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

      FrameworkElementFactory lPicker = new FrameworkElementFactory(typeof(DatePicker));
      lPicker.SetResourceReference(FrameworkElement.StyleProperty, "ExeDatePicker");
      lPicker.SetValue(FrameworkElement.HeightProperty, 24d);
      // MaintenanceDbNull is needed because SelectedDate cannot take DBNull; clearing the picker
      // writes DBNull back into the row.
      lPicker.SetBinding(DatePicker.SelectedDateProperty, new Binding(aField)
      {
        Mode = BindingMode.TwoWay,
        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
        ValidatesOnExceptions = true,
        Converter = new MaintenanceDbNull(),
      });

      return new DataGridTemplateColumn
      {
        Header = aHeader,
        Width = aWidth,
        SortMemberPath = aField,
        CellTemplate = new DataTemplate { VisualTree = lText },
        CellEditingTemplate = new DataTemplate { VisualTree = lPicker },
      };
    }

    /// <summary>Kop laten wrappen en eigen uistijl gebruiken.</summary>
    public static void WrapHeader(DataGridColumn aColumn)
    {
      FrameworkElementFactory lText = new FrameworkElementFactory(typeof(TextBlock));
      // A Binding with no path binds to the header content itself, which is the header string set
      // on the column.
      lText.SetBinding(TextBlock.TextProperty, new Binding());
      lText.SetResourceReference(FrameworkElement.StyleProperty, "ExeGridHeaderText");
      lText.SetValue(TextBlock.TextWrappingProperty, TextWrapping.Wrap);
      lText.SetValue(TextBlock.TextTrimmingProperty, TextTrimming.None);
      aColumn.HeaderTemplate = new DataTemplate { VisualTree = lText };
    }

    /// <summary>
    /// Eén klik op een checkbox-cel schakelt de waarde.
    /// </summary>
    public static void OneClickChecks(DataGrid aGrid, Action<DataRowView, string> aChanged)
    {
      // The Preview event tunnels, so this handler runs before the cell or the CheckBox reacts to
      // the click.
      aGrid.PreviewMouseLeftButtonDown += (s, e) =>
      {
        DataGridCell lCell = FindParent<DataGridCell>(e.OriginalSource as DependencyObject);
        // Clicks that land on the CheckBox itself are left alone so it toggles by its own
        // handling; only clicks elsewhere in the cell are handled here.
        if (lCell?.Column is not DataGridCheckBoxColumn lBoxColumn || lBoxColumn.IsReadOnly || e.OriginalSource is CheckBox)
        {
          return;
        }

        if (lCell.DataContext is not DataRowView lRow)
        {
          return;
        }

        // The column name comes from the binding path, which may be written with indexer brackets:
        // "[Active]" becomes "Active". Paths that do not match a table column leave the click to
        // normal handling.
        string lPath = (lBoxColumn.Binding as Binding)?.Path?.Path ?? string.Empty;
        lPath = lPath.Trim('[', ']');
        if (lPath.Length == 0 || !lRow.Row.Table.Columns.Contains(lPath))
        {
          return;
        }

        // DBNull or any non-bool value counts as false, so the first click on an empty cell stores
        // true.
        bool lCurrent = lRow[lPath] is bool lValue && lValue;
        bool lNext = !lCurrent;
        // BeginEdit/EndEdit on the DataRowView commits the new value to the DataRow right away.
        lRow.BeginEdit();
        lRow[lPath] = lNext;
        lRow.EndEdit();
        // Marking the event handled stops the grid's usual click handling from running on top of
        // the toggle.
        e.Handled = true;
        // The callback runs only after the value is stored and gets the row and the trimmed column
        // name.
        aChanged?.Invoke(lRow, lPath);
      };
    }

    /// <summary>EndEdit/CommitEdit die geen uitzondering maken.</summary>
    public static void CommitEdits(DataGrid aGrid)
    {
      try
      {
        // The cell is committed first so its edited value reaches the row, then the row edit
        // itself is ended. An exception from either step is logged rather than passed on.
        aGrid.CommitEdit(DataGridEditingUnit.Cell, true);
        aGrid.CommitEdit(DataGridEditingUnit.Row, true);
      }
      catch (Exception lEx)
      {
        DebugLog.Warn("grid commit: " + lEx.Message, "Maintenance");
      }
    }

    /// <summary>Probeert een getal uit het veld te halen.</summary>
    public static bool TryInt(object aValue, out int aResult)
    {
      aResult = 0;
      if (aValue == null || aValue is DBNull)
      {
        return false;
      }

      if (aValue is int lValue)
      {
        aResult = lValue;
        return true;
      }

      // Other types are converted through invariant text and rounded. Math.Round uses banker's
      // rounding, so "2.5" gives 2 and "3.5" gives 4.
      if (double.TryParse(Convert.ToString(aValue, System.Globalization.CultureInfo.InvariantCulture), NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double lDouble))
      {
        aResult = (int)Math.Round(lDouble);
        return true;
      }

      return false;
    }

    /// <summary>Selecteert de rij in de grid, maakt de gevraagde zichtbare kolom
    /// de huidige cel en zet die in EDIT-modus, zodat de gebruiker meteen kan
    /// typen.</summary>
    public static void SelectAndEdit(DataGrid aGrid, DataRow aRow, int aColumn)
    {
      // Only a grid bound to a DataView is supported; any other ItemsSource makes this a no-op.
      if (aRow == null || aGrid.ItemsSource is not DataView lView)
      {
        return;
      }

      // The search walks the view, so a row hidden by the view's filter or absent from it is not
      // found and nothing happens.
      DataRowView lFound = lView.Cast<DataRowView>().FirstOrDefault(v => v.Row == aRow);
      if (lFound == null)
      {
        return;
      }

      aGrid.SelectedItem = lFound;
      aGrid.ScrollIntoView(lFound);
      // aColumn is a zero-based index among visible columns in display order. With columns A
      // (hidden), B and C, an aColumn of 1 selects C.
      DataGridColumn lColumn = aGrid.Columns.Where(c => c.Visibility == System.Windows.Visibility.Visible).OrderBy(c => c.DisplayIndex).Skip(aColumn).FirstOrDefault();
      if (lColumn == null)
      {
        return;
      }

      aGrid.CurrentCell = new DataGridCellInfo(lFound, lColumn);
      aGrid.Focus();
      // BeginEdit is queued at Background priority so it runs after the layout pending from
      // ScrollIntoView and Focus; called directly, the cell for the row may not exist yet.
      aGrid.Dispatcher.BeginInvoke(new Action(() => aGrid.BeginEdit()), System.Windows.Threading.DispatcherPriority.Background);
    }

    /// <summary>Eerste voorouder van het opgegeven DependencyObject-type.</summary>
    public static TParent FindParent<TParent>(DependencyObject aChild) where TParent : DependencyObject
    {
      DependencyObject lCurrent = aChild;
      while (lCurrent != null)
      {
        if (lCurrent is TParent lParent)
        {
          return lParent;
        }

        // VisualTreeHelper accepts only Visual and Visual3D objects, so other elements, such as
        // content inside text, are walked through the logical tree. The start object itself is
        // returned if it already matches.
        lCurrent = lCurrent is System.Windows.Media.Visual || lCurrent is System.Windows.Media.Media3D.Visual3D
          ? VisualTreeHelper.GetParent(lCurrent)
          : LogicalTreeHelper.GetParent(lCurrent);
      }

      return null;
    }
  }

  /// <summary>Zichtbaarheid o.b.v. int>0.</summary>
  internal sealed class MaintenancePositiveToVis : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Null, DBNull and unparsable values collapse. "0.6" rounds to 1 and is visible, while "0.4"
      // rounds to 0 and collapses.
      return MaintenanceGridParts.TryInt(value, out int lValue) && lValue > 0 ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Visibility is never written back to the source.
      return Binding.DoNothing;
    }
  }

  /// <summary>
  /// Opmaak en validering van cel-waarden bij lezen/schrijven.
  /// Lees: IFormattable ToString(format); TimeSpan ToString(format) (anders TimeSpan.ToString()).
  /// Terugschrijven: lege string → DBNull (of lege string), string → TimeSpan via TryParse,
  /// string → DateTime via formaat of TryParse, overige casts via Convert.ChangeType;
  /// een foute invoer gooit een FormatException die de Validation.Error-markering activeert.
  /// </summary>
  internal sealed class MaintenanceCellText : IValueConverter
  {
    private readonly string _format;

    public MaintenanceCellText(string aFormat = null)
    {
      _format = aFormat;
    }

    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      if (value == null || value is DBNull)
      {
        return string.Empty;
      }

      if (value is TimeSpan lSpan)
      {
        // TimeSpan is checked before the general IFormattable case because it also needs handling
        // when no format is set: ToString() gives the constant form. With a format it must be a
        // TimeSpan custom format such as @"hh\:mm".
        return string.IsNullOrEmpty(_format) ? lSpan.ToString() : lSpan.ToString(_format, culture);
      }

      if (!string.IsNullOrEmpty(_format) && value is IFormattable lFormattable)
      {
        return lFormattable.ToString(_format, culture);
      }

      return System.Convert.ToString(value, culture);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Trimming first makes input that is only whitespace count as empty.
      string lText = (System.Convert.ToString(value, culture) ?? string.Empty).Trim();
      // Nullable targets are unwrapped, so int? is parsed as int.
      Type lTarget = Nullable.GetUnderlyingType(targetType) ?? targetType;

      if (lText.Length == 0)
      {
        // Empty input clears the value: an empty string for text targets, DBNull for every other
        // type, so the row stores a database null instead of failing to parse.
        return lTarget == typeof(string) ? string.Empty : (object)DBNull.Value;
      }

      if (lTarget == typeof(string) || lTarget == typeof(object))
      {
        return lText;
      }

      if (lTarget == typeof(TimeSpan))
      {
        // Invoer kan ook HHmm zonder scheidingsteken zijn ("0945").
        if (lText.Length == 4 && lText.All(char.IsDigit))
        {
          // Four digits are read as HHmm: "0945" becomes "09:45", which is 9 hours 45 minutes.
          lText = lText.Substring(0, 2) + ":" + lText.Substring(2);
        }

        // The exact hour-minute formats are tried first; TryParse then accepts other forms such as
        // "1.02:00:00".
        if (TimeSpan.TryParseExact(lText, new[] { @"h\:mm", @"hh\:mm", @"h\:mm\:ss", @"hh\:mm\:ss" }, CultureInfo.InvariantCulture, out TimeSpan lSpan)
          || TimeSpan.TryParse(lText, CultureInfo.InvariantCulture, out lSpan))
        {
          return lSpan;
        }

        // The binding catches this exception through ValidatesOnExceptions, leaves the source
        // unchanged and flags the cell.
        throw new FormatException(lText);
      }

      if (lTarget == typeof(DateTime))
      {
        // The column's own format is tried first, so a date column with "dd/MM/yyyy" reads day
        // before month. Other input falls back to the culture's parsing rules.
        if (!string.IsNullOrEmpty(_format) && DateTime.TryParseExact(lText, _format, culture, DateTimeStyles.None, out DateTime lDate))
        {
          return lDate;
        }

        if (DateTime.TryParse(lText, culture, DateTimeStyles.None, out lDate))
        {
          return lDate;
        }

        throw new FormatException(lText);
      }

      // Numeric and other types go through ChangeType with the binding culture. A failure throws,
      // and the validation flag is set the same way.
      return System.Convert.ChangeType(lText, lTarget, culture);
    }
  }

  /// <summary>DBNull ⇄ null converter voor DatePicker en CheckBox bindings aan DataRowView.</summary>
  internal sealed class MaintenanceDbNull : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // Controls get null instead of DBNull, which they cannot take as a value.
      return value is DBNull ? null : value;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
      // A cleared control (null) is stored as DBNull so the DataRow holds a database null.
      return value ?? DBNull.Value;
    }
  }
}
