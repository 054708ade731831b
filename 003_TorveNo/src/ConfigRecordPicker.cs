/*
 * A clickable box that shows the current choice and, on click or on Return, Space or Down, opens a
 * popup beneath itself holding a search box and a filtered list. The owner supplies rows with
 * SetItems, sets Selected, and may replace TextOf and IsMuted. Filter rebuilds the visible
 * ListBoxItems from the stored rows whenever the popup opens or the search text changes. Choosing
 * a row by mouse or Return closes the popup and raises Picked with the row object, but does not
 * change Selected, so the owner must set Selected to show the new choice.
 */
namespace TorveNo;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.IconPacks;

///<summary>Klasse ConfigRecordPicker, de nette naam-keuze: een doosje met op klik een lijstje er onder.</summary>
public class ConfigRecordPicker : Border
{
  private readonly TextBlock _text = new TextBlock() { VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis, FontSize = 13.0 };
  /// <summary>
  /// StaysOpen false lets a click outside the popup close it without raising Picked.
  /// </summary>
  private readonly Popup _popup = new Popup() { StaysOpen = false, Placement = PlacementMode.Bottom, AllowsTransparency = true };
  private readonly TextBox _search = new TextBox();
  private readonly ListBox _list = new ListBox();
  /// <summary>
  /// Holds every row; the ListBox holds only ListBoxItems for the rows that match, each with its
  /// row object in Tag.
  /// </summary>
  private IList<object> _items = new List<object>();
  private object _selected;

  ///<summary>Klasse ConfigRecordPicker - maakt het doosje</summary>
  public ConfigRecordPicker()
  {
    Height = 32;
    Width = 280;
    CornerRadius = new CornerRadius(6);
    BorderThickness = new Thickness(1);
    Padding = new Thickness(10, 0, 8, 0);
    Cursor = Cursors.Hand;
    Focusable = true;
    SetResourceReference(BackgroundProperty, "CardGridRow");
    SetResourceReference(BorderBrushProperty, "CardToolBorder");
    // Every picker gets the same fixed automation name.
    AutomationProperties_Name(this, "record");

    // The search icon docks left and the chevron right; _text is added last, so the DockPanel
    // gives it the remaining width.
    DockPanel doos = new DockPanel();
    PackIconLucide rechts = new PackIconLucide() { Kind = PackIconLucideKind.Search, Width = 14, Height = 14, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 8, 0) };
    rechts.SetResourceReference(Control.ForegroundProperty, "Text3");
    DockPanel.SetDock(rechts, Dock.Left);
    PackIconLucide omlaag = new PackIconLucide() { Kind = PackIconLucideKind.ChevronDown, Width = 13, Height = 13, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(8, 0, 0, 0) };
    omlaag.SetResourceReference(Control.ForegroundProperty, "CardGridHeaderText");
    DockPanel.SetDock(omlaag, Dock.Right);
    doos.Children.Add(rechts);
    doos.Children.Add(omlaag);
    doos.Children.Add(_text);
    Child = doos;

    _search.SetResourceReference(StyleProperty, "ConfigText");
    _search.Margin = new Thickness(8, 8, 8, 6);
    _search.TextChanged += (s, e) => Filter();
    _search.PreviewKeyDown += Search_Keys;

    _list.MaxHeight = 420;
    _list.BorderThickness = new Thickness(0);
    _list.Background = Brushes.Transparent;
    _list.Margin = new Thickness(4, 0, 4, 6);
    ScrollViewer.SetHorizontalScrollBarVisibility(_list, ScrollBarVisibility.Disabled);
    // The click is traced up to its ListBoxItem, so clicks on the scrollbar or on empty list space
    // find no row and choose nothing.
    _list.PreviewMouseLeftButtonUp += (s, e) =>
    {
      object lT = ItemFromEvent(e.OriginalSource);
      if (lT != null) Choose(lT);
    };
    _list.PreviewKeyDown += (s, e) =>
    {
      if (e.Key == Key.Return && _list.SelectedItem is ListBoxItem lLi)
      {
        Choose(lLi.Tag);
        e.Handled = true;
      }
    };

    DockPanel panel = new DockPanel() { Width = 360 };
    DockPanel.SetDock(_search, Dock.Top);
    panel.Children.Add(_search);
    panel.Children.Add(_list);
    Border wolk = new Border()
                  {
                    CornerRadius = new CornerRadius(8),
                    BorderThickness = new Thickness(1),
                    Child = panel,
                    Margin = new Thickness(0, 4, 8, 8)
                  };
    wolk.SetResourceReference(BackgroundProperty, "CardGridRow");
    wolk.SetResourceReference(BorderBrushProperty, "CardToolBorder");
    wolk.Effect = new System.Windows.Media.Effects.DropShadowEffect() { BlurRadius = 12, ShadowDepth = 2, Opacity = 0.18 };
    _popup.Child = wolk;
    _popup.PlacementTarget = this;
    // Opening always starts from an empty search. Filter is called explicitly because clearing
    // text that is already empty raises no TextChanged, and the list must still reflect the
    // current rows and Selected.
    _popup.Opened += (s, e) =>
    {
      _search.Text = string.Empty;
      Filter();
      _search.Focus();
    };

    MouseLeftButtonUp += (s, e) => Open();
    KeyDown += (s, e) =>
    {
      if (e.Key == Key.Return || e.Key == Key.Space || e.Key == Key.Down)
      {
        Open();
        e.Handled = true;
      }
    };
  }

  ///<summary>Event Picked, er is een keuze gedaan (Nothing om te wissen)</summary>
  public event Action<object> Picked;

  ///<summary>Eigenschap TextOf, de tekst van een rij</summary>
  public Func<object, string> TextOf { get; set; } = o => (o != null ? o.ToString() : null) ?? string.Empty;

  ///<summary>Eigenschap IsMuted, grijs tonen of het rij vervallen is</summary>
  public Func<object, bool> IsMuted { get; set; } = o => false;

  ///<summary>Eigenschap Placeholder, de tekst als er niets gekozen is</summary>
  public string Placeholder { get; set; } = string.Empty;

  ///<summary>Eigenschap Selected, het gekozen rij (Nothing maakt leeg)</summary>
  public object Selected
  {
    get
    {
      return _selected;
    }
    set
    {
      _selected = value;
      // Placeholder and TextOf are read only here, so changing them later has no effect until
      // Selected is set again.
      _text.Text = value == null ? Placeholder : TextOf(value);
      _text.SetResourceReference(TextBlock.ForegroundProperty, value == null ? "Text3" : "CardGridText");
    }
  }

  ///<summary>Methode SetItems, vul de lijst</summary>
  ///<param name="aItems">de rijen (de tekst komt uit TextOf)</param>
  ///<returns>Niets (void)</returns>
  public void SetItems(System.Collections.IEnumerable aItems)
  {
    // The rows are copied, so later changes to the source collection go unseen until the next
    // SetItems; null gives an empty list. A closed popup is not refiltered because opening it
    // calls Filter.
    _items = aItems?.Cast<object>().ToList() ?? new List<object>();
    if (_popup.IsOpen) Filter();
  }

  ///<summary>Methode Open, maak het lijstje open</summary>
  ///<returns>Niets (void)</returns>
  public void Open()
  {
    // A disabled box ignores clicks and keys.
    if (!IsEnabled) return;
    _popup.IsOpen = true;
  }

  ///<summary>Methode Filter, de lijst laten zoals de zoekterm</summary>
  ///<returns>Niets (void)</returns>
  private void Filter()
  {
    string lQ = (_search.Text ?? string.Empty).Trim();
    _list.Items.Clear();
    foreach (object lO in _items)
    {
      string lTxt = TextOf(lO);
      // The match is a case-insensitive substring test in the current culture; the query "an"
      // keeps "Jan" and "Anna".
      if (lQ.Length > 0 && lTxt.IndexOf(lQ, StringComparison.CurrentCultureIgnoreCase) < 0) continue;
      ListBoxItem lLi = new ListBoxItem()
                        {
                          Content = lTxt,
                          Tag = lO,
                          Padding = new Thickness(8, 5, 8, 5),
                          FontSize = 13
                        };
      lLi.SetResourceReference(Control.ForegroundProperty, IsMuted(lO) ? "Text3" : "CardGridText");
      // The selected row is shown in semibold whether or not it becomes the highlighted item.
      if (lO == _selected || object.Equals(lO, _selected)) lLi.FontWeight = FontWeights.SemiBold;
      _list.Items.Add(lLi);
    }
    // Geopend en niets gezocht: het gekozen staat aangewezen
    ListBoxItem lCur = _list.Items.OfType<ListBoxItem>().FirstOrDefault(li => object.Equals(li.Tag, _selected));
    // With an empty query the selected row is highlighted and scrolled into view; otherwise the
    // first match is highlighted, so typing and pressing Return picks the top result.
    if (lCur != null && lQ.Length == 0)
    {
      _list.SelectedItem = lCur;
      _list.ScrollIntoView(lCur);
    }
    else if (_list.Items.Count > 0)
    {
      _list.SelectedIndex = 0;
    }
  }

  private void Search_Keys(object sender, KeyEventArgs e)
  {
    if (e.Key == Key.Down || e.Key == Key.Up)
    {
      // The index is clamped to the list: Down on the last row stays there, and Up with nothing
      // highlighted gives Max(0, Min(count-1, -2)), which is 0.
      int lIx = Math.Max(0, Math.Min(_list.Items.Count - 1, _list.SelectedIndex + (e.Key == Key.Down ? 1 : -1)));
      if (_list.Items.Count > 0)
      {
        _list.SelectedIndex = lIx;
        _list.ScrollIntoView(_list.SelectedItem);
      }
      e.Handled = true;
    }
    else if (e.Key == Key.Return)
    {
      // Return with nothing highlighted is still swallowed, so the key does not reach the parent.
      if (_list.SelectedItem is ListBoxItem lLi) Choose(lLi.Tag);
      e.Handled = true;
    }
    else if (e.Key == Key.Escape)
    {
      // Escape closes the popup without raising Picked.
      _popup.IsOpen = false;
      e.Handled = true;
    }
  }

  private object ItemFromEvent(object aSource)
  {
    // Returns null when the source is not inside a ListBoxItem.
    for (DependencyObject lD = aSource as DependencyObject; lD != null; lD = System.Windows.Media.VisualTreeHelper.GetParent(lD))
    {
      if (lD is ListBoxItem lLi) return lLi.Tag;
    }
    return null;
  }

  private void Choose(object o)
  {
    // The popup closes before Picked is raised, so a handler already sees it closed.
    _popup.IsOpen = false;
    Picked?.Invoke(o);
  }

  private static void AutomationProperties_Name(DependencyObject d, string n)
  {
    System.Windows.Automation.AutomationProperties.SetName(d, n);
  }
}
