/*
 * Attaches a type-ahead suggestion popup to a text box, filled from a given list of strings.
 * TextChanged filters the list by case-insensitive prefix, can fill in the rest of the first match
 * inline, and opens or closes the popup. PreviewKeyDown moves through the list while the popup is
 * open, and Return or a click writes the chosen value back through Apply. All state lives in
 * locals captured by these handlers, so each call gets its own popup and flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Colors = System.Windows.Media.Colors;

namespace TorveNo
{
  // ---- Cel-autosuggestie: invullen vanuit je eigen gegevens. -------------
  internal static class InvoiceCellSuggest
  {
    /// <summary>Koppelt een suggestielijst aan een celvak. aAppend = de tekst ná de cursor als
    /// automatische aanvulling tonen.</summary>
    public static void Attach( TextBox aBox, IList<string> aSource, bool aAppend )
    {
      // A null box, or a null or empty source, attaches nothing.
      if ( aBox == null || aSource == null || aSource.Count == 0 )
      {
        return;
      }
      ListBox lList = new ListBox
      {
        BorderThickness = new Thickness( 0 ),
        Background = Brushes.Transparent,
        MaxHeight = 220,
        Focusable = false
      };
      ScrollViewer.SetHorizontalScrollBarVisibility( lList, ScrollBarVisibility.Disabled );
      Border lChrome = new Border
      {
        Margin = new Thickness( 0, 0, 8, 10 ),
        CornerRadius = new CornerRadius( 6 ),
        Padding = new Thickness( 3 ),
        BorderThickness = new Thickness( 1 ),
        Child = lList,
        Effect = new System.Windows.Media.Effects.DropShadowEffect { BlurRadius = 10, ShadowDepth = 2, Direction = 270, Opacity = 0.16, Color = Colors.Black }
      };
      lChrome.SetResourceReference( Border.BackgroundProperty, "ExeFieldBg" );
      lChrome.SetResourceReference( Border.BorderBrushProperty, "ExeFieldBorder" );
      lList.SetResourceReference( Control.ForegroundProperty, "ExeFieldText" );
      Popup lPopup = new Popup
      {
        PlacementTarget = aBox,
        Placement = PlacementMode.Bottom,
        VerticalOffset = 2,
        AllowsTransparency = true,
        StaysOpen = false,
        Focusable = false,
        Child = lChrome
      };
      // Set while this code writes aBox.Text, so the TextChanged handler ignores its own edits and
      // does not filter again.
      bool lBusy = false;
      // Lets TextChanged tell typing from deleting. Inline completion happens only when the text
      // grew, so Backspace over a completed tail does not bring it back.
      int lLastLength = aBox.Text?.Length ?? 0;

      void Apply( string aValue )
      {
        lPopup.IsOpen = false;
        if ( aValue == null )
        {
          return;
        }
        lBusy = true;
        aBox.Text = aValue;
        aBox.CaretIndex = aValue.Length;
        lBusy = false;
      }
      aBox.TextChanged += ( s, e ) =>
      {
        if ( lBusy )
        {
          return;
        }
        string lText = aBox.Text ?? string.Empty;
        // For example, going from "Ab" to "Abc" counts as typed, and going from "Abc" to "Ab" does
        // not.
        bool lTyped = lText.Length > lLastLength;
        lLastLength = lText.Length;
        if ( lText.Trim().Length == 0 )
        {
          lPopup.IsOpen = false;
          return;
        }
        // Keeps at most 50 matches in source order. Duplicates that differ only by case keep their
        // first form.
        List<string> lMatches = aSource.Where( v => v != null && v.StartsWith( lText, StringComparison.CurrentCultureIgnoreCase ) )
                                        .Distinct( StringComparer.CurrentCultureIgnoreCase )
                                        .Take( 50 ).ToList();
        // For example, typed text "Ge" with first match "Gent" and the caret at 2 turns the box
        // into "Gent" with "nt" selected. It only completes when the caret is at the end of the
        // text.
        if ( aAppend && lTyped && lMatches.Count > 0 && lMatches[0].Length > lText.Length && aBox.CaretIndex == lText.Length )
        {
          // Aanvullend: inline aanvullen, de rest geselecteerd zodat elke toets ze vervangt.
          lBusy = true;
          aBox.Text = lText + lMatches[0].Substring( lText.Length );
          aBox.Select( lText.Length, lMatches[0].Length - lText.Length );
          lBusy = false;
        }
        // lText still holds only what was typed. The popup stays closed when nothing matches or
        // when the single match equals the typed text.
        if ( lMatches.Count == 0 || ( lMatches.Count == 1 && string.Equals( lMatches[0], lText, StringComparison.CurrentCultureIgnoreCase ) ) )
        {
          lPopup.IsOpen = false;
          return;
        }
        lList.ItemsSource = lMatches;
        // Nothing is preselected, so Return before any arrow key just closes the popup and lets
        // the key through.
        lList.SelectedIndex = -1;
        lPopup.MinWidth = Math.Max( aBox.ActualWidth, 80 );
        lPopup.IsOpen = true;
      };
      aBox.PreviewKeyDown += ( s, e ) =>
      {
        if ( !lPopup.IsOpen )
        {
          return;
        }
        int lCount = lList.Items.Count;
        switch ( e.Key )
        {
          case Key.Down:
            // The first Down goes from -1 to 0, and further presses stop at the last item.
            lList.SelectedIndex = Math.Min( lCount - 1, lList.SelectedIndex + 1 );
            break;
          case Key.Up:
            // Up from no selection also lands on the first item.
            lList.SelectedIndex = Math.Max( 0, lList.SelectedIndex - 1 );
            break;
          case Key.Escape:
            lPopup.IsOpen = false;
            break;
          case Key.Return:
            if ( lList.SelectedItem is string lPick ) { Apply( lPick ); e.Handled = true; }
            else lPopup.IsOpen = false;
            // Return is marked handled only when a value was applied. Otherwise the key continues
            // to the box's other handlers.
            return;
          default:
            // Other keys are left unhandled so typing reaches the text box.
            return;
        }
        if ( lList.SelectedItem != null ) lList.ScrollIntoView( lList.SelectedItem );
        e.Handled = true;
      };
      lList.PreviewMouseLeftButtonUp += ( s, e ) =>
      {
        // The clicked element's DataContext is the string item, so this applies the clicked
        // suggestion.
        if ( ( e.OriginalSource as FrameworkElement )?.DataContext is string lPick ) Apply( lPick );
      };
      // Closes the popup when the box unloads.
      aBox.Unloaded += ( s, e ) => lPopup.IsOpen = false;
    }
  }
}
