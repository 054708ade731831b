/*
 * Adds city-name suggestions to a text box. Attach builds a borderless list inside a shadowed
 * border in a popup below the box, then wires handlers: typing filters the names by prefix, arrow
 * keys move the selection, and Enter or a mouse click writes the chosen name back through the
 * binding. Names supplies the sorted list from a static cache that all attached boxes share.
 * IsInside lets focus move into the popup without closing it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using Drabezo.TorveNo.BusinessLayer;
using Colors = System.Windows.Media.Colors;

namespace TorveNo
{
  /// <summary>
  /// Autocomplete voor een stad-tekstveld: bij het typen verschijnen
  /// gelijkende plaatsnamen uit de stedenlijst van de gebruiker (ConnectedUser.Cities).
  /// </summary>
  public static class CityAutoComplete
  {
    /// <summary>
    /// Weak reference to the Cities object the cache was built from, so the cache does not keep
    /// that object alive.
    /// </summary>
    private static WeakReference _source;
    private static List<string> _names = new List<string>();

    /// <summary>De (gecachte) gesorteerde stedenlijst van de gebruiker.</summary>
    private static List<string> Names(ConnectedUser aUser)
    {
      try
      {
        Cities lCities = aUser?.Cities;
        if (lCities == null) { return new List<string>(); }
        // The cache is reused only for the very same Cities instance, compared by reference, so a
        // new instance rebuilds it.
        if (_source != null && _source.Target == lCities) { return _names; }
        // Blank names are dropped, case-only duplicates collapse to one, and the result is sorted
        // case-insensitively in the current culture; for example "Gent", "gent" and " " become
        // just "Gent".
        _names = lCities.Cast<City>().Select(c => c.Name)
            .Where(n => !string.IsNullOrWhiteSpace(n))
            .Distinct(StringComparer.CurrentCultureIgnoreCase)
            .OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase).ToList();
        _source = new WeakReference(lCities);
      }
      catch (Exception ex) { DebugLog.Warn("steden: " + ex.Message, "CityAutoComplete"); }
      // After an exception the previous list is returned, which starts out empty.
      return _names;
    }

    /// <summary>Koppelt het autocompletegedrag aan een stad-tekstveld.</summary>
    public static void Attach(TextBox aBox, ConnectedUser aUser, Func<bool> aActive = null)
    {
      if (aBox == null) { return; }

      ListBox lList = new ListBox
      {
        BorderThickness = new Thickness(0),
        Background = Brushes.Transparent,
        MaxHeight = 260,
        Focusable = false,
      };
      ScrollViewer.SetHorizontalScrollBarVisibility(lList, ScrollBarVisibility.Disabled);

      Border lBorder = new Border
      {
        Margin = new Thickness(0, 0, 8, 10),  // ruimte voor de schaduw
        CornerRadius = new CornerRadius(6),
        Padding = new Thickness(3),
        BorderThickness = new Thickness(1),
        Child = lList,
        Effect = new DropShadowEffect
        {
          BlurRadius = 10,
          ShadowDepth = 2,
          Direction = 270,
          Opacity = 0.16,
          Color = Colors.Black,
        },
      };
      lBorder.SetResourceReference(Border.BackgroundProperty, "ExeFieldBg");
      lBorder.SetResourceReference(Border.BorderBrushProperty, "ExeFieldBorder");
      lList.SetResourceReference(Control.ForegroundProperty, "ExeFieldText");

      Popup lPopup = new Popup
      {
        PlacementTarget = aBox,
        Placement = PlacementMode.Bottom,
        VerticalOffset = 2,
        AllowsTransparency = true,
        StaysOpen = false,
        Focusable = false,
        Child = lBorder,
      };

      // Set while ApplyText writes the box so the resulting TextChanged does not reopen the popup.
      bool lPicking = false;

      void ApplyText(string aName)
      {
        lPopup.IsOpen = false;
        if (aName == null) { return; }
        lPicking = true;
        aBox.Text = aName;
        aBox.CaretIndex = aName.Length;
        // forceer de bron-update van de binding
        aBox.GetBindingExpression(TextBox.TextProperty)?.UpdateSource();
        lPicking = false;
      }

      aBox.TextChanged += (s, e) =>
      {
        // Only user typing counts: text changes while the box lacks keyboard focus, such as
        // binding updates, never open the popup.
        if (lPicking || !aBox.IsKeyboardFocusWithin) { return; }
        string lText = aBox.Text.Trim();
        // A null aActive means suggestions are always allowed.
        if (lText.Length == 0 || (aActive != null && !aActive()))
        {
          lPopup.IsOpen = false;
          return;
        }
        List<string> lMatches = Names(aUser)
            .Where(n => n.StartsWith(lText, StringComparison.CurrentCultureIgnoreCase))
            .Take(50).ToList();
        // Nothing is shown when the only match already equals the typed text: "Gen" with "Gent"
        // and "Genk" opens the list, but "Gent" matching only "Gent" does not.
        if (lMatches.Count == 0 || (lMatches.Count == 1
            && string.Equals(lMatches[0], lText, StringComparison.CurrentCultureIgnoreCase)))
        {
          lPopup.IsOpen = false;
          return;
        }
        lList.ItemsSource = lMatches;
        lList.SelectedIndex = -1;
        lPopup.MinWidth = aBox.ActualWidth;
        lPopup.IsOpen = true;
      };
      aBox.PreviewKeyDown += (s, e) =>
      {
        if (!lPopup.IsOpen) { return; }
        int lCount = lList.Items.Count;
        switch (e.Key)
        {
          case Key.Down:
            // From no selection (-1), Down selects the first item; at the last item it stays put.
            lList.SelectedIndex = Math.Min(lCount - 1, lList.SelectedIndex + 1);
            break;
          case Key.Up:
            // Up from no selection gives Max(0, -2), which is the first item.
            lList.SelectedIndex = Math.Max(0, lList.SelectedIndex - 1);
            break;
          case Key.Return:
            if (lList.SelectedItem is string lPick)
            {
              ApplyText(lPick);
              e.Handled = true;
            }
            else
            {
              // Enter without a selection closes the list but is left unhandled, so the box still
              // receives the key.
              lPopup.IsOpen = false;
            }
            return;
          case Key.Escape:
            lPopup.IsOpen = false;
            break;
          default:
            return;
        }
        // Up, Down and Escape are marked handled so the text box does not also act on them.
        if (lList.SelectedItem != null) { lList.ScrollIntoView(lList.SelectedItem); }
        e.Handled = true;
      };
      aBox.LostKeyboardFocus += (s, e) =>
      {
        // focus in de popup zelf telt niet als verlaten
        DependencyObject lNew = e.NewFocus as DependencyObject;
        if (lNew == null || !IsInside(lNew, lBorder)) { lPopup.IsOpen = false; }
      };
      lList.PreviewMouseLeftButtonUp += (s, e) =>
      {
        // A click anywhere inside an item's template counts, because that element's DataContext is
        // the item string.
        if (e.OriginalSource is FrameworkElement lElement
            && lElement.DataContext is string lPick)
        {
          ApplyText(lPick);
        }
      };
    }

    private static bool IsInside(DependencyObject aElement, DependencyObject aParent)
    {
      // Visual elements climb through VisualTreeHelper and other elements through
      // LogicalTreeHelper; from inside the popup the walk reaches lBorder before the popup's own
      // root.
      for (DependencyObject lCurrent = aElement; lCurrent != null;
          lCurrent = lCurrent is Visual
              ? VisualTreeHelper.GetParent(lCurrent) : LogicalTreeHelper.GetParent(lCurrent))
      {
        if (lCurrent == aParent) { return true; }
      }
      return false;
    }
  }
}
