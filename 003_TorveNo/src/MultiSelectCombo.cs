/*
 * A WPF Grid that shows a dropdown box for choosing one or many MultiSelectItem entries from a
 * popup. ItemsSource is mirrored into Items, and every item in Items gets a PropertyChanged
 * handler so that any IsChecked change refreshes the summary text and its "+N" chip. Checking the
 * box opens the popup, which rebuilds its rows from Items through Listed and the search text.
 * Closing the popup unchecks the box, so the next click opens it again. Rows write IsChecked
 * straight back to the items and raise SelectionChanged, while _updating suppresses per-item
 * refreshes during bulk changes made from code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;
using MahApps.Metro.IconPacks;

namespace TorveNo;

/// <summary>
/// Volledige filter: gehele cel opent popup met lijst van checkboxen.
/// Opties komen uit <see cref="ItemsSource"/>.
/// </summary>
public class MultiSelectCombo : Grid
{
   /// <summary>
   /// Resource keys are applied with SetResourceReference, so the colours follow the current theme
   /// resources and update when those change.
   /// </summary>
   private const string PopupBgKey = "ExeFieldBg";
   private const string PopupTextKey = "ExeFieldText";
   private const string FrameKey = "Border";
   private const string HoverKey = "NavHover";
   private const string SelectKey = "AccentSoft";
   private const string LinkKey = "Link";
   private const string FooterKey = "CardFooterBg";
   /// <summary>
   /// A frozen brush can be shared by every instance as one static value.
   /// </summary>
   private static readonly Brush InactiveBrush = Frozen(Color.FromRgb(150, 150, 150));

   public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
      "ItemsSource",
      typeof(IEnumerable<MultiSelectItem>),
      typeof(MultiSelectCombo),
      new PropertyMetadata(null, (d, e) => ((MultiSelectCombo) d).SourceChanged(e.OldValue, e.NewValue)));

   public IEnumerable<MultiSelectItem> ItemsSource
   {
      get => (IEnumerable<MultiSelectItem>) GetValue(ItemsSourceProperty);
      set => SetValue(ItemsSourceProperty, value);
   }

   // Volgt de bron: elke wijziging in de bron wordt naar de Items-collectie gekopieerd.
   private void SourceChanged(object aOld, object aNew)
   {
      // Moves the change subscription from the old source to the new one, then copies the new
      // source right away. The handler ignores its arguments, so passing nulls is fine.
      if (aOld is System.Collections.Specialized.INotifyCollectionChanged lOld) lOld.CollectionChanged -= Source_CollectionChanged;
      if (aNew is System.Collections.Specialized.INotifyCollectionChanged lNew) lNew.CollectionChanged += Source_CollectionChanged;
      Source_CollectionChanged(null, null);
   }

   private void Source_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
   {
      // Handlers are removed here because Items.Clear raises a Reset with no OldItems, so the
      // Items.CollectionChanged handler cannot unhook them itself. Any change in the source
      // rebuilds Items completely, and each Add hooks its item again.
      foreach (MultiSelectItem lOld in Items) lOld.PropertyChanged -= Item_PropertyChanged;
      Items.Clear();
      if (ItemsSource != null) foreach (MultiSelectItem lItem in ItemsSource) Items.Add(lItem);
   }

   private void Item_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
   {
      // Select and ClearSelection set _updating so that changing many items leads to one
      // UpdateText call instead of one call per item.
      if (!_updating) UpdateText();
   }

   public bool SingleSelect { get; set; }

   public void SetLeading(FrameworkElement aLead)
   {
      // Leading moet een uniek element zijn (geen static)
      aLead.HorizontalAlignment = HorizontalAlignment.Left;
      aLead.VerticalAlignment = VerticalAlignment.Stretch;
      aLead.Margin = new Thickness(1);
      Children.Add(aLead);
      // The summary text starts just right of the leading element. For example, an element 20 wide
      // gives a left text margin of 27.
      aLead.SizeChanged += (s, e) => { _textLeft = aLead.ActualWidth + 7; UpdateText(); };
   }

   public ObservableCollection<MultiSelectItem> Items { get; } = new();

   /// <summary>
   /// De combo toont standaard alleen niet-inactieve records.
   /// De toggle verschijnt enkel als er inactieve opties zijn.
   /// </summary>
   public bool ShowActiveFilter { get; set; } = true;
   /// <summary>
   /// Raised only by clicks in the popup rows and the deselect link. Select and ClearSelection
   /// called from code do not raise it.
   /// </summary>
   public event System.Action SelectionChanged;

   private readonly ToggleButton _box = new() { Focusable = false, Cursor = Cursors.Hand };
   private readonly TextBlock _text = new()
   {
      VerticalAlignment = VerticalAlignment.Center,
      TextTrimming = TextTrimming.CharacterEllipsis,
      FontSize = 12,
      Margin = new Thickness(6, 0, 22, 0),
      IsHitTestVisible = false
   };
   /// <summary>
   /// Shows "+N" for selected names that do not fit. UpdateText shows it only on overflow.
   /// </summary>
   private readonly Border _chip = new()
   {
      CornerRadius = new CornerRadius(9),
      Height = 18,
      Padding = new Thickness(6, 0, 6, 0),
      HorizontalAlignment = HorizontalAlignment.Right,
      VerticalAlignment = VerticalAlignment.Center,
      Margin = new Thickness(0, 0, 20, 0),
      IsHitTestVisible = false,
      Visibility = Visibility.Collapsed
   };
   private readonly TextBlock _chipText = new() { FontSize = 12, VerticalAlignment = VerticalAlignment.Center };
   /// <summary>
   /// Left margin of the summary text. It stays 6 until SetLeading reserves room for a leading
   /// element.
   /// </summary>
   private double _textLeft = 6;
   /// <summary>
   /// With StaysOpen false, a click outside closes the popup. Its Closed handler then unchecks the
   /// box.
   /// </summary>
   private readonly Popup _popup = new()
   {
      StaysOpen = false,
      Placement = PlacementMode.Bottom,
      AllowsTransparency = true
   };
   private readonly StackPanel _list = new();
   private readonly TextBox _filter = new();
   private readonly TextBlock _toggle = new() { Cursor = Cursors.Hand, FontSize = 12, VerticalAlignment = VerticalAlignment.Center };
   private readonly FrameworkElement _toggleRow;
   private readonly FrameworkElement _filterRow;
   private readonly FrameworkElement _bottomRow;
   /// <summary>
   /// Not reset in Open, so the active-only choice lasts between openings of the same instance.
   /// </summary>
   private bool _onlyActive = true;
   private bool _updating;

   public MultiSelectCombo()
   {
      Height = 26;
      // Eigen box: een losse ToggleButton-instantie per cel (geen static)
      _box.Template = BoxTemplate();
      Children.Add(_box);
      _text.SetResourceReference(TextBlock.ForegroundProperty, PopupTextKey);
      Children.Add(_text);
      _chip.SetResourceReference(Border.BackgroundProperty, SelectKey);
      _chipText.SetResourceReference(TextBlock.ForegroundProperty, PopupTextKey);
      _chip.Child = _chipText;
      Children.Add(_chip);
      _toggle.SetResourceReference(TextBlock.ForegroundProperty, LinkKey);

      DockPanel lPanel = new();
      _toggleRow = MakeToggleRow();
      DockPanel.SetDock(_toggleRow, Dock.Top);
      lPanel.Children.Add(_toggleRow);
      _filterRow = MakeFilterRow();
      DockPanel.SetDock(_filterRow, Dock.Top);
      lPanel.Children.Add(_filterRow);
      _bottomRow = MakeBottomRow();
      DockPanel.SetDock(_bottomRow, Dock.Bottom);
      lPanel.Children.Add(_bottomRow);
      lPanel.Children.Add(new ScrollViewer
      {
         Content = _list,
         MaxHeight = 240,
         VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
         Padding = new Thickness(2)
      });

      Border lFrame = new()
      {
         BorderThickness = new Thickness(1),
         Child = lPanel,
         Margin = new Thickness(0, 2, 0, 0)
      };
      lFrame.SetResourceReference(Border.BackgroundProperty, PopupBgKey);
      lFrame.SetResourceReference(Border.BorderBrushProperty, FrameKey);
      lFrame.SetResourceReference(TextElement.ForegroundProperty, PopupTextKey);
      TextElement.SetFontFamily(lFrame, new FontFamily("Segoe UI"));
      _popup.Child = lFrame;
      _popup.PlacementTarget = _box;
      Children.Add(_popup);

      _box.Checked += (s, e) => Open(lFrame);
      _popup.Closed += (s, e) => _box.IsChecked = false;

      Items.CollectionChanged += (s, e) =>
      {
         // Each added item gets one PropertyChanged handler, so a check change anywhere
         // refreshes the text. Removed items lose their handler.
         if (e.OldItems != null) foreach (object lOld in e.OldItems)
            ((MultiSelectItem) lOld).PropertyChanged -= Item_PropertyChanged;
         // Removing the handler before adding it means an item that arrives twice, or is already
         // hooked, still ends up with only one handler.
         if (e.NewItems != null) foreach (object lNew in e.NewItems)
         {
            ((MultiSelectItem) lNew).PropertyChanged -= Item_PropertyChanged;
            ((MultiSelectItem) lNew).PropertyChanged += Item_PropertyChanged;
         }
         UpdateText();
      };
      // The available width decides how many names fit, so a resize measures the text again.
      SizeChanged += (s, e) => UpdateText();
   }

   /// <summary>
   /// Ids of checked items in Items order, as a new list on each read.
   /// </summary>
   public List<object> SelectedIds => Items.Where(i => i.IsChecked).Select(i => i.Id).ToList();

   public void ClearSelection()
   {
      _updating = true;
      foreach (MultiSelectItem lItem in Items) lItem.IsChecked = false;
      _updating = false;
      UpdateText();
   }

   public void Select(IEnumerable<object> aIds)
   {
      // A null argument counts as empty and unchecks everything. Matching uses each id's Equals
      // and GetHashCode, so boxed numbers with equal values match.
      HashSet<object> lIds = new(aIds ?? Enumerable.Empty<object>());
      _updating = true;
      foreach (MultiSelectItem lItem in Items) lItem.IsChecked = lIds.Contains(lItem.Id);
      _updating = false;
      UpdateText();
   }

   private void Open(Border aFrame)
   {
      // The popup is at least 260 wide, and wider when the combo itself is wider.
      aFrame.MinWidth = Math.Max(260, ActualWidth);
      // Clearing the search resets the list on each opening. This also fires TextChanged, which
      // rebuilds the list before the Rebuild below.
      _filter.Text = string.Empty;
      bool lHasInactive = Items.Any(i => i.Inactive);
      // The active-only toggle appears only when filtering is enabled and at least one item is
      // inactive. Single select has no footer because a click already picks an item and closes the
      // popup.
      _toggleRow.Visibility = ShowActiveFilter && lHasInactive ? Visibility.Visible : Visibility.Collapsed;
      _bottomRow.Visibility = SingleSelect ? Visibility.Collapsed : Visibility.Visible;
      UpdateToggle();
      Rebuild();
      _popup.IsOpen = true;
      // Rebuild has just set the search row's visibility. Focus is deferred to Input priority so
      // it is applied after the popup has opened.
      if (_filterRow.Visibility == Visibility.Visible)
         Dispatcher.BeginInvoke(new Action(() => _filter.Focus()), System.Windows.Threading.DispatcherPriority.Input);
   }

   /// <summary>
   /// An item is listed unless filtering is on, only active items are shown, and the item is
   /// inactive and unchecked. A checked inactive item therefore stays visible so it can be
   /// unchecked.
   /// </summary>
   private bool Listed(MultiSelectItem i) => !ShowActiveFilter
                                             || !_onlyActive || !i.Inactive || i.IsChecked;

   private void Rebuild()
   {
      // The ten-item threshold counts listed items before the search text is applied. Typing a
      // narrow search therefore never hides the search box itself.
      List<MultiSelectItem> lAll = Items.Where(Listed).ToList();
      // Zoekveld verschijnt vanaf tien opties; onder de drempel is scrollen volstaan
      _filterRow.Visibility = lAll.Count >= 10 ? Visibility.Visible : Visibility.Collapsed;
      string lSearch = _filter.Text.Trim();
      _list.Children.Clear();
      foreach (MultiSelectItem lItem in lAll)
      {
         // Case-insensitive substring match in the current culture. An item with null Text is
         // hidden whenever a search is typed.
         if (lSearch.Length > 0 && (lItem.Text ?? string.Empty).IndexOf(lSearch, StringComparison.CurrentCultureIgnoreCase) < 0)
            continue;
         _list.Children.Add(SingleSelect ? SingleRow(lItem) : MultiRow(lItem));
      }
   }

   // Multi-select: klik toggelt het vinkje
   private FrameworkElement MultiRow(MultiSelectItem aItem)
   {
      // IsChecked is copied, not bound. A row shows the state from when it was built, so code that
      // changes selection while the popup is open must call Rebuild.
      CheckBox lCheck = new()
      {
         Content = aItem.Text,
         IsChecked = aItem.IsChecked,
         Margin = new Thickness(6, 0, 12, 0),
         VerticalAlignment = VerticalAlignment.Center
      };
      lCheck.SetResourceReference(StyleProperty, "ExeCheckBox");
      if (aItem.Inactive) lCheck.Foreground = InactiveBrush;
      // Niet beschikbaar en niet gekozen: niet aan te vinken
      if (!aItem.IsChecked && aItem.Available != null && !aItem.Available())
      {
         lCheck.IsEnabled = false;
         lCheck.Foreground = InactiveBrush;
         if (!string.IsNullOrEmpty(aItem.UnavailableHint))
         {
            lCheck.ToolTip = aItem.UnavailableHint;
            ToolTipService.SetShowOnDisabled(lCheck, true);
         }
      }
      lCheck.Click += (s, e) =>
      {
         // The item's own PropertyChanged also calls UpdateText, since _updating is false here.
         // The direct call refreshes the text again before listeners hear of the change.
         aItem.IsChecked = lCheck.IsChecked == true;
         UpdateText();
         SelectionChanged?.Invoke();
      };
      return HoverRow(lCheck);
   }

   // Single-select: gekozen item wordt gemarkeerd; een klik kiest en sluit de popup
   private FrameworkElement SingleRow(MultiSelectItem aItem)
   {
      TextBlock lText = new()
      {
         Text = aItem.Text,
         FontSize = 12,
         Margin = new Thickness(6, 0, 12, 0),
         VerticalAlignment = VerticalAlignment.Center
      };
      if (aItem.Inactive)
         lText.Foreground = InactiveBrush;
      else
         lText.SetResourceReference(TextBlock.ForegroundProperty, PopupTextKey);
      Border lBody = HoverRow(lText, aItem.IsChecked);
      lBody.Cursor = Cursors.Hand;
      lBody.MouseLeftButtonUp += (s, e) =>
      {
         bool lWasChecked = aItem.IsChecked;
         // Clearing all items first enforces at most one checked item. Because the new value is
         // the negation of the old one, clicking the selected item leaves nothing selected.
         foreach (MultiSelectItem lOther in Items) lOther.IsChecked = false;
         aItem.IsChecked = !lWasChecked; // nogmaals klikken = ontkiezen
         UpdateText();
         _popup.IsOpen = false;
         SelectionChanged?.Invoke();
      };
      return lBody;
   }

   /// <summary>Rij met ronde hover-achtergrond</summary>
   private static Border HoverRow(UIElement aChild, bool aSelected = false)
   {
      // A transparent background, unlike a null one, is hit-testable. Hover and clicks therefore
      // work across the whole row and not just over the text.
      Border lBody = new()
      {
         Height = 24,
         CornerRadius = new CornerRadius(4),
         Background = Brushes.Transparent,
         Child = aChild
      };
      // The captured aSelected flag keeps the selection colour on a selected row. Mouse enter and
      // leave only change rows that are not selected.
      if (aSelected) lBody.SetResourceReference(Border.BackgroundProperty, SelectKey);
      lBody.MouseEnter += (s, e) => { if (!aSelected) lBody.SetResourceReference(Border.BackgroundProperty, HoverKey); };
      lBody.MouseLeave += (s, e) => { if (!aSelected) lBody.Background = Brushes.Transparent; };
      return lBody;
   }

   // ---------- boven: filter/rest tonen ----------
   private FrameworkElement MakeToggleRow()
   {
      PackIconLucide lIcon = new()
      {
         Width = 14,
         Height = 14,
         VerticalAlignment = VerticalAlignment.Center,
         Margin = new Thickness(0, 0, 6, 0)
      };
      lIcon.SetResourceReference(Control.ForegroundProperty, LinkKey);
      // The icon is stored in Tag so UpdateToggle can switch its glyph without a separate field.
      StackPanel lRow = new()
      {
         Orientation = Orientation.Horizontal,
         Margin = new Thickness(6, 8, 6, 2),
         Tag = lIcon
      };
      lRow.Children.Add(lIcon);
      lRow.Children.Add(_toggle);
      _toggle.MouseLeftButtonUp += (s, e) =>
      {
         // Flipping the flag changes which items pass Listed, so the label and the list are
         // rebuilt together.
         _onlyActive = !_onlyActive;
         UpdateToggle();
         Rebuild();
      };
      return lRow;
   }

   private void UpdateToggle()
   {
      // The label names what the next click will do. While only active items are shown, it offers
      // to show all, with the Eye icon.
      _toggle.Text = _onlyActive ? T.Or("lblshowall", "Alles tonen") : T.Or("lblonlyactive", "Enkel actief");
      if (_toggleRow.Tag is PackIconLucide lIcon)
         lIcon.Kind = _onlyActive ? PackIconLucideKind.Eye : PackIconLucideKind.EyeOff;
   }

   // ---------- midden: zoeken ----------
   private FrameworkElement MakeFilterRow()
   {
      _filter.SetResourceReference(StyleProperty, "ExeTextBox");
      // Each keystroke rebuilds the rows from Items.
      _filter.TextChanged += (s, e) => Rebuild();
      _filter.PreviewKeyDown += (s, e) =>
      {
         if (e.Key == Key.Escape)
         {
            _popup.IsOpen = false;
            // Marking Escape handled keeps it from reaching elements outside the popup.
            e.Handled = true;
         }
      };
      // Vergrootglas rechts in het veld (niet klikbaar)
      Grid lRow = new() { Margin = new Thickness(6, 4, 6, 4) };
      lRow.Children.Add(_filter);
      lRow.Children.Add(new PackIconLucide
      {
         Kind = PackIconLucideKind.Search,
         Width = 13,
         Height = 13,
         Foreground = InactiveBrush,
         HorizontalAlignment = HorizontalAlignment.Right,
         VerticalAlignment = VerticalAlignment.Center,
         Margin = new Thickness(0, 0, 7, 0),
         IsHitTestVisible = false
      });
      return lRow;
   }

   // ---------- onder: deselecteren / bevestigen ----------
   private FrameworkElement MakeBottomRow()
   {
      Grid lRow = new() { Height = 34 };
      lRow.SetResourceReference(Panel.BackgroundProperty, FooterKey);
      TextBlock lClear = new()
      {
         Text = T.Or("lbldeselect", "Niets"),
         Cursor = Cursors.Hand,
         FontSize = 12,
         VerticalAlignment = VerticalAlignment.Center,
         Margin = new Thickness(8, 0, 0, 0)
      };
      lClear.SetResourceReference(TextBlock.ForegroundProperty, LinkKey);
      lClear.MouseLeftButtonUp += (s, e) =>
      {
         ClearSelection();
         // Rebuild is needed because the checkboxes are snapshots of IsChecked and would otherwise
         // stay ticked.
         Rebuild();
         SelectionChanged?.Invoke();
      };
      Button lOk = new()
      {
         Content = T.Or("lblconfirm", "Bevestig"),
         MinWidth = 70,
         Height = 26,
         HorizontalAlignment = HorizontalAlignment.Right,
         Margin = new Thickness(0, 0, 6, 0)
      };
      lOk.SetResourceReference(StyleProperty, "ExeAccentButton");
      // Clicks apply the selection at once, so confirming only closes the popup.
      lOk.Click += (s, e) => _popup.IsOpen = false;
      lRow.Children.Add(lClear);
      lRow.Children.Add(lOk);
      return lRow;
   }

   private void UpdateText()
   {
      // Eén waarde: tonen. Meerdere: zo veel mogelijk → elipse, rest in ronde stijl.
      List<string> lParts = Items.Where(i => i.IsChecked && !string.IsNullOrEmpty(i.Text))
                                 .Select(i => i.Text).ToList();
      _chip.Visibility = Visibility.Collapsed;
      string lTekst = string.Join(", ", lParts);
      // Width left for text is the control width minus the current text margins. For example, a
      // width of 200 with margins 6 and 22 leaves 172.
      double lBreedte = ActualWidth - _text.Margin.Left - _text.Margin.Right;
      if (lParts.Count > 1 && lBreedte > 0 && Measure(lTekst) > lBreedte)
      {
         // Room is kept for a chip as wide as "+99" plus 12. At least one name is always shown.
         // For example, if "+99" measures 20 and the width left is 172, names must fit in 140. If
         // "A, B" measures 90 and "A, B, C" measures 150, then two names show and the chip reads
         // "+2" for four parts.
         double lPassend = lBreedte - Measure("+99") - 12;
         int lAantal = 1;
         while (lAantal < lParts.Count && Measure(string.Join(", ", lParts.Take(lAantal + 1))) <= lPassend)
            lAantal++;
         lTekst = string.Join(", ", lParts.Take(lAantal));
         _chipText.Text = "+" + (lParts.Count - lAantal);
         _chip.Visibility = Visibility.Visible;
         // The right margin grows by the chip text width plus 18, so the ellipsis stops before the
         // chip.
         _text.Margin = new Thickness(_textLeft, 0, 22 + Measure(_chipText.Text) + 18, 0);
      }
      else
         _text.Margin = new Thickness(_textLeft, 0, 22, 0);
      _text.Text = lTekst;
   }

   /// <summary>
   /// Measures in Segoe UI at size 12 with one pixel per DIP. Trailing spaces count toward the
   /// width.
   /// </summary>
   private double Measure(string s) => new FormattedText(s ?? string.Empty,
      CultureInfo.CurrentUICulture, FlowDirection.LeftToRight, new Typeface("Segoe UI"), 12, Brushes.Black, 1)
      .WidthIncludingTrailingWhitespace;

   /// <summary>
   /// Eigen box: afgeronde rand met veldachtergrond en een kleine
   /// dropdown-driehoek rechts.
   /// </summary>
   private static ControlTemplate BoxTemplate()
   {
      FrameworkElementFactory lBorder = new(typeof(Border));
      lBorder.SetValue(Border.CornerRadiusProperty, new CornerRadius(3));
      lBorder.SetValue(Border.BorderThicknessProperty, new Thickness(1));
      lBorder.SetResourceReference(Border.BackgroundProperty, PopupBgKey);
      lBorder.SetResourceReference(Border.BorderBrushProperty, "ExeFieldBorder");
      // Dropdown-indicator
      FrameworkElementFactory lChevron = new(typeof(Path));
      lChevron.SetValue(Path.DataProperty, Geometry.Parse("M0,0 L7,0 L3.5,4 Z"));
      lChevron.SetValue(Path.FillProperty, new SolidColorBrush(Color.FromRgb(107, 114, 128)));
      lChevron.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Right);
      lChevron.SetValue(VerticalAlignmentProperty, VerticalAlignment.Center);
      lChevron.SetValue(MarginProperty, new Thickness(0, 0, 8, 0));
      lBorder.AppendChild(lChevron);
      ControlTemplate lTemplate = new(typeof(ToggleButton)) { VisualTree = lBorder };
      return lTemplate;
   }

   /// <summary>
   /// A frozen brush cannot be changed afterwards and can be used from any thread.
   /// </summary>
   private static Brush Frozen(Color aColor)
   {
      SolidColorBrush lBrush = new(aColor);
      lBrush.Freeze();
      return lBrush;
   }
}
