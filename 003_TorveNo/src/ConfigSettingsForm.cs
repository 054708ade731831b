using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
   /// <summary>
   /// A settings form laid out on a fixed grid: a label column, four equal control columns and
   /// an optional action column, so the controls and right borders line up over the whole form.
   /// The label column is <see cref="LabelColumnWidth"/> wide and each control column
   /// <see cref="ColumnWidth"/>. Every row is as high as its tallest cell; smaller cells are
   /// centred vertically unless they are aligned to the top.
   /// </summary>
   public class ConfigForm : Panel
   {
      public const double LabelWidth = 160.0d;
      public const double FieldWidth = 120.0d;
      public const double ActionWidth = 34.0d;
      public const double ColumnGap = 12.0d;
      public const double RowGap = 10.0d;

      /// <summary>
      /// Number of control columns a control spans — 4 (the default) fills all control columns.
      /// The span is clamped to the columns left on the line.
      /// </summary>
      public static readonly DependencyProperty SpanProperty = DependencyProperty.RegisterAttached(
         "Span", typeof(int), typeof(ConfigForm), new FrameworkPropertyMetadata(4, FrameworkPropertyMetadataOptions.AffectsParentMeasure));
      public static int GetSpan (DependencyObject d) => (int) d.GetValue(SpanProperty);
      public static void SetSpan (DependencyObject d, int v) => d.SetValue(SpanProperty, v);

      /// <summary>
      /// Which column a control starts in — 0 (label), 1 … 4 (control columns) or 5 (the action
      /// column). Omit it to continue in the next free column. A label, or a control declaring a
      /// column already passed on the current line, starts a new line.
      /// </summary>
      public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached(
         "Column", typeof(int), typeof(ConfigForm), new FrameworkPropertyMetadata(-1, FrameworkPropertyMetadataOptions.AffectsParentMeasure));
      public static int GetColumn (DependencyObject d) => (int) d.GetValue(ColumnProperty);
      public static void SetColumn (DependencyObject d, int v) => d.SetValue(ColumnProperty, v);

      /// <summary>
      /// Start the next grid line at this control.
      /// </summary>
      public static readonly DependencyProperty NewRowProperty = DependencyProperty.RegisterAttached(
         "NewRow", typeof(bool), typeof(ConfigForm), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsParentMeasure));
      public static bool GetNewRow (DependencyObject d) => (bool) d.GetValue(NewRowProperty);
      public static void SetNewRow (DependencyObject d, bool v) => d.SetValue(NewRowProperty, v);

      /// <summary>
      /// Let this control take the whole form width on a line of its own.
      /// <see cref="ConfigSection"/> rows are always full width.
      /// </summary>
      public static readonly DependencyProperty FullRowProperty = DependencyProperty.RegisterAttached(
         "FullRow", typeof(bool), typeof(ConfigForm), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsParentMeasure));
      public static bool GetFullRow (DependencyObject d) => (bool) d.GetValue(FullRowProperty);
      public static void SetFullRow (DependencyObject d, bool v) => d.SetValue(FullRowProperty, v);

      #region Suffix
      /// <summary>
      /// The unit label shown after a control.
      /// </summary>
      public static readonly DependencyProperty SuffixProperty = DependencyProperty.RegisterAttached(
         "Suffix", typeof(string), typeof(ConfigForm), new FrameworkPropertyMetadata(null));
      public static string GetSuffix (DependencyObject d) => (string) d.GetValue(SuffixProperty);
      public static void SetSuffix (DependencyObject d, string v) => d.SetValue(SuffixProperty, v);
      #endregion

      /// <summary>Width of each of the four control columns.</summary>
      public static readonly DependencyProperty ColumnWidthProperty = DependencyProperty.Register(
         nameof(ColumnWidth), typeof(double), typeof(ConfigForm), new FrameworkPropertyMetadata(120.0d, FrameworkPropertyMetadataOptions.AffectsMeasure));
      public double ColumnWidth
      {
         get { return (double) GetValue(ColumnWidthProperty); }
         set { SetValue(ColumnWidthProperty, value); }
      }

      /// <summary>Width of the label column.</summary>
      public static readonly DependencyProperty LabelColumnWidthProperty = DependencyProperty.Register(
         nameof(LabelColumnWidth), typeof(double), typeof(ConfigForm), new FrameworkPropertyMetadata(160.0d, FrameworkPropertyMetadataOptions.AffectsMeasure));
      public double LabelColumnWidth
      {
         get { return (double) GetValue(LabelColumnWidthProperty); }
         set { SetValue(LabelColumnWidthProperty, value); }
      }

      public ConfigForm () {}

      /// <summary>Horizontal edge of a grid column.</summary>
      private double ColX (int aCol)
      {
         // Column 0 starts at the left edge; with the default widths column 1 starts at 172,
         // column 2 at 304 and column 4 at 568.
         return aCol <= 0 ? 0.0d : LabelColumnWidth + ColumnGap + (aCol - 1) * (ColumnWidth + ColumnGap);
      }

      /// <summary>Width of a control spanning <c>aSpan</c> columns from <c>aCol</c>.</summary>
      private double SpanWidth (int aCol, int aSpan)
      {
         // A label always takes the label column width, whatever span it asks for.
         if (aCol == 0) return LabelColumnWidth;
         // The action column is fixed at ActionWidth, not ColumnWidth.
         if (aCol == 5) return ActionWidth;
         // The span is clamped to the columns left on the line; from column 3 a span of 4 becomes
         // 2, giving 2 × 120 + 12 = 252 with the defaults.
         aSpan = Math.Max(1, Math.Min(aSpan, 5 - aCol));
         return aSpan * ColumnWidth + (aSpan - 1) * ColumnGap;
      }

      /// <summary>The form's total width — widened by the action column only when a row uses it.</summary>
      private double TotalWidth (bool aAction)
      {
         // With the defaults this is 160 + 12 + 480 + 36 = 688, or 734 when any row uses the
         // action column.
         return LabelColumnWidth + ColumnGap + 4.0d * ColumnWidth + 36.0d + (aAction ? 46.0d : 0.0d);
      }

      #region Layout
      private readonly List<Cell> _cells = new List<Cell>();
      private readonly List<double> _rowTops = new List<double>();
      private readonly List<double> _rowHeights = new List<double>();

      private sealed class Cell
      {
         public UIElement El;
         public int Row;
         public int Col;
         public int Span;
         public bool Full;
      }

      /// <summary>
      /// Places the children on the grid. A control starts at <c>ConfigForm.Column</c>
      /// (0 = label, 1..4 = control columns, 5 = action; omitted = the next free one) and spans
      /// <c>ConfigForm.Span</c> columns, clamped to the free columns. Full-width rows
      /// (<see cref="ConfigSection"/> or <c>ConfigForm.FullRow</c>) take a line of their own.
      /// </summary>
      private void Layout ()
      {
         // Layout is rebuilt on every measure; ArrangeOverride relies on the cells and row heights
         // left by the last measure.
         _cells.Clear();
         // -1 means no line started yet, so the first visible child always opens row 0.
         int lRow = -1;
         int lNext = 1;
         foreach (UIElement lChild in InternalChildren)
         {
            // Collapsed children take no cell and do not move the column cursor.
            if ((lChild == null) || (lChild.Visibility == Visibility.Collapsed)) continue;
            bool lFull = (lChild is ConfigSection) || GetFullRow(lChild);
            int lCol = GetColumn(lChild);
            if (lFull)
            {
               lRow++;
               // A full-width row always takes a line of its own, starting in column 0.
               _cells.Add(new Cell {El = lChild, Row = lRow, Col = 0, Span = 5, Full = true});
               // 99 marks the line as full, so the next control starts a new line, except one in
               // the action column.
               lNext = 99;
               continue;
            }
            // A new line for the first control, a label, an explicit request, a full line
            // (except for the action column) or a column already passed on this line.
            bool lNewLine = (lRow < 0) || (lCol == 0) || GetNewRow(lChild)
                            || ((lNext > 4) && (lCol != 5)) || ((lCol > 0) && (lCol < 5) && (lCol < lNext));
            // A new line resets the cursor to the first control column.
            if (lNewLine)
            {
               lRow++;
               lNext = 1;
            }
            if (lCol == 0)
            {
               _cells.Add(new Cell {El = lChild, Row = lRow, Col = 0, Span = 1});
               // After a label the next control without a column starts in control column 1.
               lNext = 1;
            }
            else if (lCol == 5)
            {
               _cells.Add(new Cell {El = lChild, Row = lRow, Col = 5, Span = 1});
               // The action column closes the line; a further control goes to the next line.
               lNext = 99;
            }
            else
            {
               // A column of -1 (unset) means the next free column.
               int lFrom = lCol >= 1 ? lCol : lNext;
               // For example, a default span of 4 starting in column 2 is clamped to 3 columns.
               int lSpan = Math.Max(1, Math.Min(GetSpan(lChild), 5 - lFrom));
               _cells.Add(new Cell {El = lChild, Row = lRow, Col = lFrom, Span = lSpan});
               lNext = lFrom + lSpan;
            }
         }
      }

      protected override Size MeasureOverride (Size aAvailable)
      {
         Layout();
         // The action column widens the form for every row, not just the row that uses it.
         bool lAction = _cells.Exists(x => x.Col == 5);
         double lTotal = TotalWidth(lAction);
         // Rows are numbered in order, so the last cell holds the highest row index.
         int lRows = _cells.Count == 0 ? 0 : _cells[_cells.Count - 1].Row + 1;
         _rowHeights.Clear();
         for (int i = 0; i < lRows; i++) _rowHeights.Add(0);
         foreach (Cell lCell in _cells)
         {
            double lW = lCell.Full ? lTotal : SpanWidth(lCell.Col, lCell.Span);
            // Width is fixed by the grid and height is unbounded, so each row grows to its tallest
            // cell.
            lCell.El.Measure(new Size(lW, double.PositiveInfinity));
            _rowHeights[lCell.Row] = Math.Max(_rowHeights[lCell.Row], lCell.El.DesiredSize.Height);
         }
         double lHeight = 0;
         for (int i = 0; i < lRows; i++)
         {
            // The gap goes only between rows, not above the first one.
            lHeight += _rowHeights[i] + ((i > 0) ? RowGap : 0.0d);
         }
         return new Size(lTotal, lHeight);
      }

      protected override Size ArrangeOverride (Size aFinal)
      {
         bool lAction = _cells.Exists(x => x.Col == 5);
         double lTotal = TotalWidth(lAction);
         _rowTops.Clear();
         double lY = 0;
         // Row tops come from the heights of the last measure pass.
         for (int i = 0; i < _rowHeights.Count; i++)
         {
            _rowTops.Add(lY);
            lY += _rowHeights[i] + RowGap;
         }
         foreach (Cell lCell in _cells)
         {
            double lW = lCell.Full ? lTotal : SpanWidth(lCell.Col, lCell.Span);
            // The action column starts one gap after the right edge of control column 4.
            double lX = lCell.Full ? 0.0d : (lCell.Col == 5 ? ColX(4) + ColumnWidth + ColumnGap : ColX(lCell.Col));
            double lRowHeight = _rowHeights[lCell.Row];
            // The cell is never made taller than its row.
            double lHeight = Math.Min(lRowHeight, lCell.El.DesiredSize.Height);
            // Smaller cells are centred in their row; full-width rows start at the row top.
            double lTop = _rowTops[lCell.Row] + (lCell.Full ? 0.0d : Math.Max(0, (lRowHeight - lHeight) / 2.0d));
            // A control aligned to the top sits at the top of its row instead of being centred.
            if ((lCell.El is FrameworkElement lFE) && (lFE.VerticalAlignment == VerticalAlignment.Top))
            {
               // This overrides the centring above.
               lTop = _rowTops[lCell.Row];
            }
            // A stretching non-control element (a container) fills the whole row height.
            if ((lCell.El is FrameworkElement lFE2)
                  && (lFE2.VerticalAlignment == VerticalAlignment.Stretch)
                  && (!(lCell.El is Control))
                  && (!lCell.Full))
            {
               lTop = _rowTops[lCell.Row];
               // Controls are left out so that stretch alone does not make a control row-high.
               lHeight = lRowHeight;
            }
            lCell.El.Arrange(new Rect(lX, lTop, lW, lHeight));
         }
         // The width stays at the grid width whatever width is offered, so wider space adds no
         // columns.
         return new Size(lTotal, aFinal.Height);
      }
      #endregion
   }

   /// <summary>
   /// A full-width sub-header row of a config form: an uppercase caption over a divider,
   /// separating the field groups of a settings list.
   /// </summary>
   public class ConfigSection : Border
   {
      public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
         nameof(Text), typeof(string), typeof(ConfigSection), new PropertyMetadata(string.Empty, (d, e) => { ((ConfigSection) d)._text.Text = ((e.NewValue as string) ?? string.Empty).ToUpper(); }));
      public string Text
      {
         get { return (string) GetValue(TextProperty); }
         set { SetValue(TextProperty, value); }
      }

      private readonly TextBlock _text = new TextBlock
      {
         FontSize = 11.0d,
         FontWeight = FontWeights.Bold
      };

      public ConfigSection ()
      {
         BorderThickness = new Thickness(0.0d, 0.0d, 0.0d, 1.0d);
         Padding = new Thickness(0.0d, 8.0d, 0.0d, 6.0d);
         // Resource references let the divider and caption follow a theme change.
         this.SetResourceReference(BorderBrushProperty, "CardGridBorder");
         _text.SetResourceReference(TextBlock.ForegroundProperty, "CardGridHeaderText");
         Child = _text;
      }
   }

   /// <summary>
   /// A titled card grouping settings: a title (also offered in uppercase), an optional note,
   /// icon and side content around the card's content. Its look comes from the default style.
   /// </summary>
   public class SettingsCard : ContentControl
   {
      public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
         nameof(Title), typeof(string), typeof(SettingsCard), new PropertyMetadata(string.Empty, (d, e) => { d.SetValue(UpperTitlePropertyKey, ((e.NewValue as string) ?? string.Empty).ToUpper()); }));
      public string Title
      {
         get { return (string) GetValue(TitleProperty); }
         set { SetValue(TitleProperty, value); }
      }

      private static readonly DependencyPropertyKey UpperTitlePropertyKey = DependencyProperty.RegisterReadOnly(
         nameof(UpperTitle), typeof(string), typeof(SettingsCard), new PropertyMetadata(string.Empty));
      public static readonly DependencyProperty UpperTitleProperty = UpperTitlePropertyKey.DependencyProperty;
      public string UpperTitle
      {
         get { return (string) GetValue(UpperTitlePropertyKey.DependencyProperty); }
      }

      public static readonly DependencyProperty NoteProperty = DependencyProperty.Register(
         nameof(Note), typeof(string), typeof(SettingsCard), new PropertyMetadata(null));
      public string Note
      {
         get { return (string) GetValue(NoteProperty); }
         set { SetValue(NoteProperty, value); }
      }

      public static readonly DependencyProperty IconProperty = DependencyProperty.Register(
         nameof(Icon), typeof(object), typeof(SettingsCard), new PropertyMetadata(null));
      public object Icon
      {
         get { return GetValue(IconProperty); }
         set { SetValue(IconProperty, value); }
      }

      public static readonly DependencyProperty AsideProperty = DependencyProperty.Register(
         nameof(Aside), typeof(object), typeof(SettingsCard), new PropertyMetadata(null));
      public object Aside
      {
         get { return GetValue(AsideProperty); }
         set { SetValue(AsideProperty, value); }
      }

      static SettingsCard ()
      {
         // The card has no look of its own until a default style keyed to this type is found.
         DefaultStyleKeyProperty.OverrideMetadata(typeof(SettingsCard), new FrameworkPropertyMetadata(typeof(SettingsCard)));
      }
   }

   /// <summary>
   /// One labelled settings row: a caption followed by the offered control, with an optional
   /// dependent sub-control. The row moves no value: the control binds its own property.
   /// A <see cref="Help"/> string adds a help hint to the caption.
   /// </summary>
   public class SettingRow : ContentControl
   {
      public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
         nameof(Title), typeof(string), typeof(SettingRow), new PropertyMetadata(string.Empty));
      public string Title
      {
         get { return (string) GetValue(TitleProperty); }
         set { SetValue(TitleProperty, value); }
      }

      public static readonly DependencyProperty HelpProperty = DependencyProperty.Register(
         nameof(Help), typeof(string), typeof(SettingRow), new PropertyMetadata(null));
      public string Help
      {
         get { return (string) GetValue(HelpProperty); }
         set { SetValue(HelpProperty, value); }
      }

      /// <summary>An optional control of its own nested under the main control.</summary>
      public static readonly DependencyProperty DependentProperty = DependencyProperty.Register(
         nameof(Dependent), typeof(object), typeof(SettingRow), new PropertyMetadata(null, (d, e) =>
         {
            SettingRow r = (SettingRow) d;
            // The dependent control is kept in the logical tree so that it gets inherited
            // properties and resources and takes part in name lookup.
            if (e.OldValue != null) r.RemoveLogicalChild(e.OldValue);
            if (e.NewValue != null) r.AddLogicalChild(e.NewValue);
         }));
      public object Dependent
      {
         get { return GetValue(DependentProperty); }
         set { SetValue(DependentProperty, value); }
      }

      /// <summary>
      /// The content's logical children followed by the dependent sub-control, if any.
      /// </summary>
      protected override System.Collections.IEnumerator LogicalChildren
      {
         get
         {
            List<object> lKids = new List<object>();
            // The content's children come first, so the dependent control always ends the list.
            System.Collections.IEnumerator lBase = base.LogicalChildren;
            while (lBase != null && lBase.MoveNext()) lKids.Add(lBase.Current);
            if (Dependent != null) lKids.Add(Dependent);
            return lKids.GetEnumerator();
         }
      }

      public static readonly DependencyProperty ShowDependentProperty = DependencyProperty.Register(
         nameof(ShowDependent), typeof(bool), typeof(SettingRow), new PropertyMetadata(true));
      public bool ShowDependent
      {
         get { return (bool) GetValue(ShowDependentProperty); }
         set { SetValue(ShowDependentProperty, value); }
      }

      public static readonly DependencyProperty IsFirstProperty = DependencyProperty.Register(
         nameof(IsFirst), typeof(bool), typeof(SettingRow), new PropertyMetadata(false));
      public bool IsFirst
      {
         get { return (bool) GetValue(IsFirstProperty); }
         set { SetValue(IsFirstProperty, value); }
      }

      static SettingRow ()
      {
         // Without a default style keyed to this type the row shows no caption or help.
         DefaultStyleKeyProperty.OverrideMetadata(typeof(SettingRow), new FrameworkPropertyMetadata(typeof(SettingRow)));
      }
   }

   /// <summary>
   /// Lays settings cards out in two columns once the panel is at least
   /// <see cref="TwoColumnWidth"/> wide, and in one column below that. A
   /// <see cref="SettingsColumn.Full"/> child spans both columns and starts below the longer one.
   /// </summary>
   public class SettingsColumns : Panel
   {
      public static readonly DependencyProperty ColumnProperty = DependencyProperty.RegisterAttached(
         "Column", typeof(SettingsColumn), typeof(SettingsColumns), new FrameworkPropertyMetadata(SettingsColumn.Left, FrameworkPropertyMetadataOptions.AffectsParentMeasure));
      public static SettingsColumn GetColumn (DependencyObject d) => (SettingsColumn) d.GetValue(ColumnProperty);
      public static void SetColumn (DependencyObject d, SettingsColumn v) => d.SetValue(ColumnProperty, v);

      public double Gap { get; set; } = 12.0d;
      public double TwoColumnWidth { get; set; } = 840.0d;

      private readonly List<Rect> _slots = new List<Rect>();

      public SettingsColumns () {}

      private bool TwoColumns (double aWidth)
      {
         // Unbounded width, as inside a horizontal scroller, always gives the one-column layout.
         return !double.IsInfinity(aWidth) && aWidth >= TwoColumnWidth;
      }

      protected override Size MeasureOverride (Size aAvailable)
      {
         return Layout(aAvailable.Width, true);
      }

      protected override Size ArrangeOverride (Size aFinal)
      {
         Layout(aFinal.Width, false);
         for (int i = 0; i < InternalChildren.Count; i++)
         {
            // The slots follow child order one to one; collapsed children get an empty slot, which
            // keeps the indexes aligned.
            InternalChildren[i].Arrange(_slots[i]);
         }
         return aFinal;
      }

      private Size Layout (double aWidth, bool aMeasure)
      {
         _slots.Clear();
         bool lTwo = TwoColumns(aWidth);
         double lWidth = double.IsInfinity(aWidth) ? 0.0d : aWidth;
         // For example, a 900-wide panel with a 12 gap gives two columns of 444 each.
         double lColumnWidth = lTwo ? Math.Max(0.0d, (lWidth - Gap) / 2.0d) : lWidth;
         double lTop = 0.0d;
         double lLeft = 0.0d;
         double lRight = 0.0d;
         double lDesiredWidth = 0.0d;
         foreach (UIElement lChild in InternalChildren)
         {
            if (lChild.Visibility == Visibility.Collapsed)
            {
               _slots.Add(new Rect());
               continue;
            }
            // In one column every child is laid out as Full, stacked at full width.
            SettingsColumn lColumn = lTwo ? GetColumn(lChild) : SettingsColumn.Full;
            double lW = (lColumn == SettingsColumn.Full) ? lWidth : lColumnWidth;
            if (aMeasure)
            {
               // With unbounded width children are measured at their natural width.
               lChild.Measure(new Size(double.IsInfinity(aWidth) ? double.PositiveInfinity : lW, double.PositiveInfinity));
            }
            double lH = lChild.DesiredSize.Height;
            // The widest child sets the desired width only when the width offered is unbounded.
            lDesiredWidth = Math.Max(lDesiredWidth, lChild.DesiredSize.Width);
            if (lColumn == SettingsColumn.Left)
            {
               _slots.Add(new Rect(0.0d, lTop + lLeft, lW, lH));
               lLeft += lH + Gap;
            }
            else if (lColumn == SettingsColumn.Right)
            {
               // Right-column cards start one gap after the left column, at 456 in the 900-wide
               // example.
               _slots.Add(new Rect(lColumnWidth + Gap, lTop + lRight, lW, lH));
               lRight += lH + Gap;
            }
            else
            {
               // A Full child starts below the longer of the two columns; both columns restart
               // beneath it.
               lTop += Math.Max(lLeft, lRight);
               lLeft = lRight = 0.0d;
               _slots.Add(new Rect(0.0d, lTop, lW, lH));
               lTop += lH + Gap;
            }
         }
         // The gap added after the last card is taken off again; with no children the height is 0.
         double lHeight = Math.Max(0.0d, lTop + Math.Max(lLeft, lRight) - Gap);
         return new Size(double.IsInfinity(aWidth) ? lDesiredWidth : lWidth, lHeight);
      }
   }

   /// <summary>
   /// A column assignment for <see cref="SettingsColumns"/> children. <see cref="Left"/>
   /// and <see cref="Right"/> are full-width in the narrow layout; <see cref="Full"/> spans
   /// both columns.
   /// </summary>
   public enum SettingsColumn { Left, Right, Full }
}
