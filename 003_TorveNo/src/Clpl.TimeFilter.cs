/*
 * Provides two filter controls built on the shared operator parts. TimeFilterField wraps one
 * OperatorField set up for clock input and relays its Operator, Text and Text2 to its own Mode,
 * From and To through two-way bindings; TryTime turns those texts into times on today's date.
 * OperatorMultiField puts an OperatorChip in front of a MultiSelectCombo and sets '=' once items
 * are ticked without an operator.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TorveNo
{
  // -----------------------------------------------------------------------------
  // Time-of-day filter — an inline operator field for clock values: a single
  // clock means "before" or "from", the 'Between' operator shows a second
  // clock for the range. Mode/From/To carry the operator and the HH:mm texts.
  // -----------------------------------------------------------------------------

  public class TimeFilterField : StackPanel
  {
    public static readonly DependencyProperty ModeProperty =
      DependencyProperty.Register("Mode", typeof(string), typeof(TimeFilterField),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public static readonly DependencyProperty FromProperty =
      DependencyProperty.Register("From", typeof(string), typeof(TimeFilterField),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));
    public static readonly DependencyProperty ToProperty =
      DependencyProperty.Register("To", typeof(string), typeof(TimeFilterField),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

    public string Mode { get => (string)GetValue(ModeProperty); set => SetValue(ModeProperty, value); }
    public string From { get => (string)GetValue(FromProperty); set => SetValue(FromProperty, value); }
    public string To { get => (string)GetValue(ToProperty); set => SetValue(ToProperty, value); }

    /// <summary>
    /// Limits typing to digits and ':' with the numeric max length of 12, in boxes 60 wide. The
    /// empty entry in Operators is the unset state and is skipped in the chip menu, which therefore
    /// shows '&lt;', '&gt;=' and '..'. Typing while unset selects '&gt;='.
    /// </summary>
    private readonly OperatorField _field = new OperatorField
    {
      AllowBetween = true,
      DefaultOperator = ">=", // OpFrom — single clock = "from …" on
      BoxWidth = 60,
      ExtraChars = ":",
      Operators = new System.Collections.Generic.List<string> { string.Empty, "<", ">=", ".." }
    };

    public TimeFilterField()
    {
      Orientation = Orientation.Horizontal;
      // These captions replace the generic ones for the three listed operators only; any other
      // would fall back to OperatorChip.Caption.
      _field.Captions = new System.Collections.Generic.Dictionary<string, string>
      {
        ["<"] = T.Or("OPBEFORE", "Voor"),
        [">="] = T.Or("OpFrom", "Vanaf"),
        [".."] = T.Or("lblBetween", "Tussen")
      };
      // Each pair is two-way, so a value set on either side reaches the other.
      _field.SetBinding(OperatorField.OperatorProperty, new Binding("Mode") { Source = this, Mode = BindingMode.TwoWay });
      _field.SetBinding(OperatorField.TextProperty, new Binding("From") { Source = this, Mode = BindingMode.TwoWay });
      _field.SetBinding(OperatorField.Text2Property, new Binding("To") { Source = this, Mode = BindingMode.TwoWay });
      Children.Add(_field);
    }

    // "H" / "H:m" / "H:mm" → today at H:m
    public static bool TryTime(string aText, out DateTime aTime)
    {
      // Parses hours and optional minutes: '8', '8:' and '8:0' give 08:00, and '8:5' gives 08:05.
      // '24', '8:60', '' and non-numbers return false with aTime left at MinValue. Parts after a
      // second colon are ignored.
      aTime = DateTime.MinValue;
      string[] lParts = (aText ?? string.Empty).Trim().Split(':');
      if (lParts.Length == 0 || !int.TryParse(lParts[0], out int lHour) || lHour < 0 || lHour > 23)
        return false;
      int lMinute = 0;
      if (lParts.Length > 1 && lParts[1].Length > 0 && (!int.TryParse(lParts[1], out lMinute) || lMinute < 0 || lMinute > 59))
        return false;
      // The result is on today's date, in local time.
      aTime = DateTime.Today.AddHours(lHour).AddMinutes(lMinute);
      return true;
    }
  }

  // -----------------------------------------------------------------------------
  // Multi-select operator field — an OPERATOR CHIP leading a multi-select list:
  // pick the operator (in / not in), then tick the items. Ticking an item while
  // no operator is chosen selects '='.
  // -----------------------------------------------------------------------------

  public class OperatorMultiField : Grid
  {
    /// <summary>
    /// The change callback only redraws the chip.
    /// </summary>
    public static readonly DependencyProperty OperatorProperty =
      DependencyProperty.Register("Operator", typeof(string), typeof(OperatorMultiField),
        new FrameworkPropertyMetadata(string.Empty, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
          (d, _) => ((OperatorMultiField)d)._chip?.Refresh()));
    /// <summary>
    /// Each new source is passed straight to the inner list.
    /// </summary>
    public static readonly DependencyProperty ItemsSourceProperty =
      DependencyProperty.Register("ItemsSource", typeof(System.Collections.Generic.IEnumerable<MultiSelectItem>), typeof(OperatorMultiField),
        new PropertyMetadata(null, (d, e) => ((OperatorMultiField)d)._list.ItemsSource = (System.Collections.Generic.IEnumerable<MultiSelectItem>)e.NewValue));

    public string Operator { get => (string)GetValue(OperatorProperty); set => SetValue(OperatorProperty, value); }
    public System.Collections.Generic.IEnumerable<MultiSelectItem> ItemsSource { get => (System.Collections.Generic.IEnumerable<MultiSelectItem>)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
    public bool ShowActiveFilter { get => _list.ShowActiveFilter; set => _list.ShowActiveFilter = value; }

    /// <summary>
    /// A shared static list. The empty entry is the unset state and is skipped in the chip menu,
    /// leaving '=' and '&lt;&gt;'.
    /// </summary>
    public static System.Collections.Generic.List<string> InOperators { get; } =
      new System.Collections.Generic.List<string> { string.Empty, "=", "<>" }; // in / not in

    private readonly OperatorChip _chip;
    private readonly MultiSelectCombo _list = new MultiSelectCombo();

    public OperatorMultiField()
    {
      // While unset, the chip shows a greyed '=' and uses the generic captions.
      _chip = new OperatorChip(() => InOperators, OperatorChip.Caption, () => Operator, o => Operator = o, () => "=");
      _list.SetLeading(_chip);
      // Each SelectionChanged sets '=' only while Operator is still empty; a chosen '<>' is kept.
      _list.SelectionChanged += () => { if (string.IsNullOrEmpty(Operator)) Operator = "="; };
      Children.Add(_list);
    }
  }
}
