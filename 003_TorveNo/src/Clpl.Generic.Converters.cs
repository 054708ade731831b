/*
 * Builds filter inputs that pair a comparison operator with one or two text boxes. OperatorField
 * starts as a grid holding a ComboBox and two boxes. On Loaded it fills the operator list, sets
 * lengths and widths, and, when Inline is on, rebuilds itself once into a framed strip of chip,
 * box, dash and box. The Operator property decides which boxes show, through OperatorChanged and
 * Columns, and typing into a field with no operator picks DefaultOperator. OperatorChip reads and
 * writes the operator only through delegates its owner passes in, and its static Symbol, Caption
 * and Frame helpers are shared with other fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer;
using System.IO;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace TorveNo
{
  // -----------------------------------------------------------------------------
  // Operator field — a field that prefixes an operator chip (= ≥ ≤ <> …).
  // Templates bind Operator/Text/Text2. Captions maps operator value ->
  // translated tooltip (missing entries get the generic caption).
  // -----------------------------------------------------------------------------

  public class OperatorField : Grid
  {
    /// <summary>
    /// Set only by BuildInline; null means the loose layout, and OperatorChanged, Columns and the
    /// Loaded handler all branch on it.
    /// </summary>
    private System.Windows.Controls.Border _frame;
    /// <summary>
    /// The chip and the dash exist only in the inline layout and are touched only when _frame is
    /// non-null.
    /// </summary>
    private OperatorChip _chip;
    private TextBlock _dash;

    // Left part is a chip button showing the selected operator; a
    // caret on its right opens the operator menu.
    public static readonly DependencyProperty OperatorProperty =
      DependencyProperty.Register("Operator", typeof(string), typeof(OperatorField),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
          (d, _) => ((OperatorField)d).OperatorChanged()));
    /// <summary>
    /// Text is the first box and Text2 the second, used only by the Between operator '..'. Both are
    /// bound two-way from the boxes with PropertyChanged updates, so the source sees each
    /// keystroke.
    /// </summary>
    public static readonly DependencyProperty TextProperty =
      DependencyProperty.Register("Text", typeof(string), typeof(OperatorField),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public static readonly DependencyProperty Text2Property =
      DependencyProperty.Register("Text2", typeof(string), typeof(OperatorField),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public string Operator { get => (string)GetValue(OperatorProperty); set => SetValue(OperatorProperty, value); }
    public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
    public string Text2 { get => (string)GetValue(Text2Property); set => SetValue(Text2Property, value); }
    /// <summary>
    /// Plain CLR properties with no change notification. Operators and the max lengths are applied
    /// in the Loaded handler, while FreeText, Decimal and ExtraChars are read anew on each
    /// keystroke.
    /// </summary>
    public bool AllowBetween { get; set; }
    public bool Decimal { get; set; }
    public bool FreeText { get; set; }
    /// <summary>
    /// When null, the Loaded handler falls back to the shared lists of SearchViewModelBase, taking
    /// the Between variant when AllowBetween is set.
    /// </summary>
    public System.Collections.IEnumerable Operators { get; set; }
    public string ExtraChars { get; set; } = string.Empty;
    // Operator an operator-less input falls back to (and that is pre-selected
    // while typing); default '='. Time filters use From-or-later ('>=').
    public string DefaultOperator { get; set; } = "=";

    // Width of a filter input; <= 0 = fill the remaining space. Compact filters
    // set it so the operator chip and the box sit closely together.
    public double BoxWidth { get; set; } = 110;

    // Inline layout (the filter chip): the operator picker and the filter box
    // become one framed control, with a dash between the two boxes.
    // Off = the classic loose layout.
    public bool Inline { get; set; } = true;

    /// <summary>
    /// Shown only in the loose layout. The inline layout removes it from the grid, but its
    /// ItemsSource still feeds the chip's menu.
    /// </summary>
    private readonly ComboBox _op = new ComboBox
    {
      Width = 56, // keeps a second, "between" box visible at filter width
      Margin = new Thickness(0, 0, 6, 0)
    };
    private readonly TextBox _box = new TextBox { Margin = new Thickness(0, 0, 6, 0) };
    private readonly TextBox _box2 = new TextBox { Margin = new Thickness(0), Visibility = Visibility.Collapsed };
    /// <summary>
    /// _boxCol, _box2Col and _restCol are the outer grid's columns in the loose layout. The inline
    /// layout reuses _boxCol and _restCol around the frame and sizes the boxes through the two
    /// inner _inline columns.
    /// </summary>
    private readonly ColumnDefinition _boxCol = new ColumnDefinition { Width = GridLength.Auto };
    private readonly ColumnDefinition _box2Col = new ColumnDefinition { Width = GridLength.Auto };
    private readonly ColumnDefinition _restCol = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
    private readonly ColumnDefinition _inlineBoxCol = new ColumnDefinition { Width = GridLength.Auto };
    private readonly ColumnDefinition _inlineBox2Col = new ColumnDefinition { Width = GridLength.Auto };

    public OperatorField()
    {
      // Column 0 (Auto) holds the ComboBox, which gets no explicit column and so defaults to 0.
      ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      ColumnDefinitions.Add(_boxCol);
      ColumnDefinitions.Add(_box2Col);
      ColumnDefinitions.Add(_restCol);
      Grid.SetColumn(_box, 1);
      Grid.SetColumn(_box2, 2);
      _op.SetResourceReference(StyleProperty, "ExeComboBox");
      _op.Margin = new Thickness(0, 0, 6, 0);
      foreach (TextBox lTextBox in new[] { _box, _box2 })
      {
        lTextBox.SetResourceReference(StyleProperty, "ExeTextBox");
        lTextBox.PreviewTextInput += (_, e) => // number fields only keep numeric input
        {
          // Handled = true rejects the typed text. Every character must be a digit, or, with
          // Decimal, one of ',', '.', '-', or appear in ExtraChars. For example, with ExtraChars
          // ':' the input '8:30' passes and 'a' is dropped. FreeText turns the check off.
          e.Handled = !FreeText && !e.Text.All(c => (char.IsDigit(c) || (Decimal && (c == ',' || c == '.' || c == '-'))) 
                                                     || (ExtraChars ?? string.Empty).IndexOf(c) >= 0);
        };
      }
      _box.Margin = new Thickness(0, 0, 6, 0);
      _box2.Margin = new Thickness(0);
      Children.Add(_op);
      Children.Add(_box);
      Children.Add(_box2);
      _op.SetBinding(Selector.SelectedItemProperty, new Binding("Operator") { Source = this, Mode = BindingMode.TwoWay });
      _box.SetBinding(TextBox.TextProperty, new Binding("Text") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
      _box2.SetBinding(TextBox.TextProperty, new Binding("Text2") { Source = this, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
      // Typing into the first box while Operator is empty selects DefaultOperator, so typing '9'
      // into a time filter yields '>=' without opening the menu.
      _box.TextChanged += (_, e) =>
      {
        if (_box.Text.Length > 0 && string.IsNullOrEmpty(Operator))
          Operator = DefaultOperator;
      };
      Loaded += (_, e) =>
      {
        // Loaded can fire again when the control is re-attached; the null check and the _frame
        // check keep the list and the inline rebuild from being applied twice.
        if (_op.ItemsSource == null)
          _op.ItemsSource = Operators ?? (AllowBetween ? SearchViewModelBase<object>.BetweenOperators : SearchViewModelBase<object>.Operators);
        // Free text allows 100 characters, numeric input 12.
        _box.MaxLength = _box2.MaxLength = FreeText ? 100 : 12;
        // ItemsSource must already be set here, because the chip's menu reads its operators from
        // _op.ItemsSource.
        if (Inline && _frame == null)
          BuildInline();
        if (BoxWidth > 0)
          _box.Width = _box2.Width = BoxWidth;
        // Columns runs here because the widths and the frame may have changed. OperatorChanged
        // then sets the second box's visibility and runs Columns again with it.
        Columns();
        OperatorChanged();
      };
    }

    /// <summary>
    /// Runs on every Operator change, including changes made before Loaded, when no frame exists
    /// yet. Between shows only when AllowBetween is set and Operator is '..'. Switching away hides
    /// the second box but leaves Text2 as it was.
    /// </summary>
    private void OperatorChanged()
    {
      bool lBetween = AllowBetween && Operator == "..";
      _box2.Visibility = lBetween ? Visibility.Visible : Visibility.Collapsed;
      if (_frame != null)
      {
        _dash.Visibility = _box2.Visibility;
        _chip.Refresh();
      }
      Columns();
    }

    /// <summary>
    /// Sizes the columns from BoxWidth and from whether the second box shows. With BoxWidth 110 the
    /// boxes are Auto (each 110 wide) and the star rest column takes the leftover width. With
    /// BoxWidth 0 the boxes take the star share and the rest column shrinks to 0, and when Between
    /// shows, the two boxes split that space equally.
    /// </summary>
    private void Columns()
    {
      // INLINE layout: the boxes fill (split, like the dialog's from/till);
      // loose layout: every single value takes the entire remainder.
      bool lFill = BoxWidth <= 0;
      bool lBetween = _box2.Visibility == Visibility.Visible;
      if (_frame != null)
      {
        // Inline: the inner columns size the boxes inside the frame, and _boxCol holds the frame
        // itself; _box2Col is not part of the grid in this layout.
        _inlineBoxCol.Width = lFill ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
        _inlineBox2Col.Width = lFill && lBetween ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
        _boxCol.Width = lFill ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
        _restCol.Width = lFill ? new GridLength(0) : new GridLength(1, GridUnitType.Star);
        return;
      }
      _boxCol.Width = lFill ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
      _box2Col.Width = lFill && lBetween ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
      _restCol.Width = lFill ? new GridLength(0) : new GridLength(1, GridUnitType.Star);
    }

    // ---------------------------------------------------------------------
    // Inline build: operator chip | box [ – box ] framed as one input.

    public System.Collections.Generic.IDictionary<string, string> Captions { get; set; }

    /// <summary>
    /// Replaces the loose layout once. The outer grid keeps only _boxCol, which holds the frame in
    /// the default column 0, and _restCol, and the ComboBox is dropped from the children.
    /// </summary>
    private void BuildInline()
    {
      Children.Clear();
      ColumnDefinitions.Clear();
      ColumnDefinitions.Add(_boxCol);
      ColumnDefinitions.Add(_restCol);
      Grid lInner = new Grid();
      lInner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      lInner.ColumnDefinitions.Add(_inlineBoxCol);
      lInner.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      lInner.ColumnDefinitions.Add(_inlineBox2Col);
      // The chip gets delegates rather than values, so it always reads the current ItemsSource,
      // Operator and DefaultOperator. A caption from Captions wins; otherwise the generic
      // OperatorChip.Caption is used.
      _chip = new OperatorChip(() => _op.ItemsSource, o => Captions != null && Captions.TryGetValue(o, out string lT) ? lT : OperatorChip.Caption(o), () => Operator, o => Operator = o, () => DefaultOperator);
      _chip.Picked += lOp =>
      {
        // Picking Between while the first box already holds text moves focus to the second box;
        // any other pick goes to the first. The focus is queued at Input priority instead of
        // running inside the menu's Click handler.
        var lNext = lOp == ".." && _box.Text.Length > 0 ? _box2 : _box;
        Dispatcher.BeginInvoke(new Action(() => { lNext.Focus(); lNext.SelectAll(); }), System.Windows.Threading.DispatcherPriority.Input);
      };
      lInner.Children.Add(_chip);
      _dash = new TextBlock { Text = "–", Margin = new Thickness(2, 0, 2, 0), VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };
      _dash.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
      Grid.SetColumn(_dash, 2);
      foreach (TextBox lTextBox in new[] { _box, _box2 })
      {
        // Inside the frame the boxes drop their own border and background, so the frame draws the
        // single outline.
        lTextBox.BorderThickness = new Thickness(0);
        lTextBox.Background = Brushes.Transparent;
        lTextBox.Margin = new Thickness(0);
        // 24 is the frame's height of 26 less its 1px border at top and bottom.
        lTextBox.Height = 24; // matches the chip's content height (26px chip)
      }
      Grid.SetColumn(_box, 1);
      Grid.SetColumn(_box2, 3);
      lInner.Children.Add(_box);
      lInner.Children.Add(_dash);
      lInner.Children.Add(_box2);
      _frame = OperatorChip.Frame(lInner);
      _frame.MouseLeftButtonDown += (_, e) => // whitespace between chip and input extends the frame's click area
      {
        // A click on the frame while neither box has focus sends focus to the first box; a box
        // that is already focused keeps it.
        if (!_box.IsKeyboardFocusWithin && !_box2.IsKeyboardFocusWithin)
          _box.Focus();
      };
      Children.Add(_frame);
    }
  }

  // -----------------------------------------------------------------------------
  // Operator chip — the interactive operator symbol at the start of an
  // inline filter input. Click → context menu with every operator
  // (shown as its symbol, labelled with its caption).
  // -----------------------------------------------------------------------------

  public class OperatorChip : Grid
  {
    /// <summary>
    /// Owner-supplied delegates. The chip keeps no operator of its own: it reads and writes it only
    /// through _get and _set, and falls back to _default for display when it is empty.
    /// </summary>
    private readonly Func<System.Collections.IEnumerable> _operators;
    private readonly Func<string, string> _caption;
    private readonly Func<string> _get;
    private readonly Func<string> _default;
    private readonly Action<string> _set;
    private readonly System.Windows.Controls.Button _button;
    private readonly TextBlock _symbol = new TextBlock { FontSize = 12.5, VerticalAlignment = VerticalAlignment.Center, MinWidth = 10, TextAlignment = TextAlignment.Center };
    /// <summary>
    /// Raised after a menu pick, once the operator has been set and the chip redrawn.
    /// </summary>
    public event Action<string> Picked;

    public OperatorChip(Func<System.Collections.IEnumerable> aOperators, Func<string, string> aCaption,
      Func<string> aGet, Action<string> aSet, Func<string> aDefault)
    {
      _operators = aOperators;
      _caption = aCaption;
      _get = aGet;
      _set = aSet;
      _default = aDefault;
      ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
      // a caret behind the symbol marks the chip as the menu opener
      System.Windows.Shapes.Path lCaret = new System.Windows.Shapes.Path();
      lCaret.SetResourceReference(StyleProperty, "ExeDropArrow");
      lCaret.Margin = new Thickness(5, 1, 0, 0);
      StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
      lPanel.Children.Add(_symbol);
      lPanel.Children.Add(lCaret);
      // Focusable false keeps the button from taking keyboard focus when it is clicked.
      _button = new System.Windows.Controls.Button
      {
        Content = lPanel,
        Cursor = Cursors.Hand,
        Focusable = false,
        Template = ChipTemplate()
      };
      AutomationProperties.SetName(_button, T.Or("lblOperator", "Operator"));
      _button.Click += (_, e) => ShowMenu();
      Children.Add(_button);
      // A 1px separator in the second column divides the chip from the input, inset 5px at top and
      // bottom.
      Border lSep = new Border { Width = 1, Margin = new Thickness(0, 5, 0, 5) };
      lSep.SetResourceReference(Border.BackgroundProperty, "ExeFieldBorder");
      Grid.SetColumn(lSep, 1);
      Children.Add(lSep);
      // Refreshes on load, so the symbol matches an operator that was set before the chip was
      // shown.
      Loaded += (_, e) => Refresh();
    }

    /// <summary>
    /// An empty operator shows the default's symbol in the muted brush with the generic tooltip; an
    /// empty time filter, for example, shows a greyed '≥'. A set operator shows its own symbol and
    /// caption.
    /// </summary>
    public void Refresh()
    {
      string lOp = _get();
      bool lEmpty = string.IsNullOrEmpty(lOp);
      _symbol.Text = Symbol(lEmpty ? _default() : lOp);
      _symbol.SetResourceReference(TextBlock.ForegroundProperty, lEmpty ? "CardGridMuted" : "ExeFieldText");
      _button.ToolTip = lEmpty ? T.Or("lblOperator", "Operator") : _caption(lOp);
    }

    /// <summary>
    /// Maps stored operators to display glyphs. '=', '&lt;', '&gt;' and unknown values pass through
    /// unchanged, and an empty or null value shows '='.
    /// </summary>
    public static string Symbol(string aOp)
    {
      switch (aOp)
      {
        case ">=": return "≥";
        case "<=": return "≤";
        case "<>": return "≠";
        case "..": return "↔";
        default: return string.IsNullOrEmpty(aOp) ? "=" : aOp;
      }
    }

    /// <summary>
    /// Unknown operators are returned as their own caption.
    /// </summary>
    public static string Caption(string aOp)
    {
      switch (aOp)
      {
        case "=": return T.Or("OPEQUALS", "Gelijk aan");
        case "<>": return T.Or("OPINEQUALS", "Niet gelijk aan");
        case ">": return T.Or("OPGREATER", "Groter dan");
        case ">=": return T.Or("OPGREATEROREQUAL", "Groter dan of gelijk aan");
        case "<": return T.Or("OPSMALLER", "Kleiner dan");
        case "<=": return T.Or("OPSMALLEROREQUAL", "Kleiner dan of gelijk aan");
        case "..": return T.Or("lblBetween", "Tussen");
        default: return aOp;
      }
    }

    // The shared "one inline control" surface: frame, focus ring, and a click
    // anywhere on it moving the text caret into the embedded input.
    public static System.Windows.Controls.Border Frame(UIElement aChild)
    {
      Border lFrame = new Border
      {
        BorderThickness = new Thickness(1),
        CornerRadius = new CornerRadius(3),
        Height = 26,
        Child = aChild,
        Cursor = Cursors.IBeam
      };
      lFrame.SetResourceReference(Border.BackgroundProperty, "ExeFieldBg");
      lFrame.SetResourceReference(Border.BorderBrushProperty, "ExeFieldBorder");
      // The border brush switches to the focus brush while any element inside holds keyboard
      // focus, and back when focus leaves.
      lFrame.IsKeyboardFocusWithinChanged += (_, e) =>
        lFrame.SetResourceReference(Border.BorderBrushProperty, lFrame.IsKeyboardFocusWithin ? "ExeFieldFocus" : "ExeFieldBorder");
      return lFrame;
    }

    /// <summary>
    /// The template is a transparent border, rounded on the left, around the content. Naming it 'b'
    /// lets the hover trigger target it with the dynamic hover brush.
    /// </summary>
    private static System.Windows.Controls.ControlTemplate ChipTemplate()
    {
      ControlTemplate lTemplate = new ControlTemplate(typeof(System.Windows.Controls.Button));
      FrameworkElementFactory lBorder = new FrameworkElementFactory(typeof(Border), "b");
      lBorder.SetValue(Border.BackgroundProperty, Brushes.Transparent);
      lBorder.SetValue(Border.PaddingProperty, new Thickness(8, 0, 7, 0));
      lBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(3, 0, 0, 3));
      lBorder.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
      lTemplate.VisualTree = lBorder;
      Trigger lTrigger = new Trigger { Property = UIElement.IsMouseOverProperty, Value = true };
      lTrigger.Setters.Add(new Setter(Border.BackgroundProperty, new DynamicResourceExtension("ExeFlatHover"), "b"));
      lTemplate.Triggers.Add(lTrigger);
      return lTemplate;
    }

    /// <summary>
    /// Builds a new menu on each click, with the current operator checked. Non-string and empty
    /// entries are skipped, so the empty entry that stands for no operator never appears. Picking
    /// sets the operator, refreshes and raises Picked. With no usable entries the menu does not
    /// open.
    /// </summary>
    private void ShowMenu()
    {
      ContextMenu lMenu = new ContextMenu { PlacementTarget = _button, Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom };
      string lCurrent = _get();
      foreach (object lEntry in _operators() ?? Array.Empty<string>())
      {
        string lOp = lEntry as string;
        if (string.IsNullOrEmpty(lOp))
          continue;
        string lLocal = lOp;
        StackPanel lRow = new StackPanel { Orientation = Orientation.Horizontal };
        lRow.Children.Add(new TextBlock { Text = Symbol(lOp), Width = 18, TextAlignment = TextAlignment.Center, FontWeight = System.Windows.FontWeights.SemiBold });
        lRow.Children.Add(new TextBlock { Text = _caption(lOp), Margin = new Thickness(8, 0, 0, 0) });
        MenuItem lItem = new MenuItem { Header = lRow, IsCheckable = true, IsChecked = lOp == lCurrent };
        lItem.Click += (_, e) => { _set(lLocal); Refresh(); Picked?.Invoke(lLocal); };
        lMenu.Items.Add(lItem);
      }
      lMenu.IsOpen = lMenu.Items.Count > 0;
    }
  }
}
