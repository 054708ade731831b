/*
 * Restricts a TextBox to short date text once the attached IsEnabled property is set true on it:
 * at most ten characters, made of digits, '/', '-', '.' or the current culture's date separator.
 * Typed input goes through the text-input check, the Space key is refused at key-down, and pasted
 * text is filtered and trimmed to the space left. Each change of the property first detaches all
 * three handlers and attaches them again only when the new value is true.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClubMaintenance {
  public static class DateInputFilter {
    private const int MaxDateLength = 10;

    public static readonly DependencyProperty IsEnabledProperty =
        DependencyProperty.RegisterAttached("IsEnabled", typeof(bool),
            typeof(DateInputFilter), new PropertyMetadata(false, OnIsEnabledChanged));

    public static bool GetIsEnabled(DependencyObject d) {
      return (bool)d.GetValue(IsEnabledProperty);
    }

    public static void SetIsEnabled(DependencyObject d, bool value) {
      d.SetValue(IsEnabledProperty, value);
    }

    private static void OnIsEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
      TextBox lBox = d as TextBox;
      if (lBox == null) {
        return;
      }
      // Removing before adding means setting true twice never subscribes twice, and setting false
      // leaves the box with no filtering.
      lBox.PreviewTextInput -= Box_PreviewTextInput;
      lBox.PreviewKeyDown -= Box_PreviewKeyDown;
      DataObject.RemovePastingHandler(lBox, Box_Pasting);
      if (!(bool)e.NewValue) {
        return;
      }
      lBox.PreviewTextInput += Box_PreviewTextInput;
      lBox.PreviewKeyDown += Box_PreviewKeyDown;
      DataObject.AddPastingHandler(lBox, Box_Pasting);
    }

    private static bool IsAllowed(char aChar) {
      if (char.IsDigit(aChar)) {
        return true;
      }
      // The date separator is a string and may have more than one character, so any of its
      // characters is accepted.
      return aChar == '/' || aChar == '-' || aChar == '.'
          || CultureInfo.CurrentCulture.DateTimeFormat.DateSeparator.IndexOf(aChar) >= 0;
    }

    private static string Clean(string aText) {
      return new string((aText ?? "").Where(IsAllowed).ToArray());
    }

    // Room for the rest of the date honours the caret, so typing over a selection
    // replaces it rather than being refused against the full field length.
    private static int Room(TextBox aBox) {
      // With "01/02/2024" (10 chars) and 4 characters selected, the room is 10 - (10 - 4) = 4.
      return MaxDateLength - (aBox.Text.Length - aBox.SelectionLength);
    }

    private static void Box_PreviewTextInput(object sender, TextCompositionEventArgs e) {
      TextBox lBox = (TextBox)sender;
      // Typed text is refused as a whole if any character is disallowed or it would overflow the
      // room; it is never cut down.
      e.Handled = e.Text.Any(c => !IsAllowed(c))
          || e.Text.Length > Room(lBox);
    }

    private static void Box_PreviewKeyDown(object sender, KeyEventArgs e) {
      if (e.Key == Key.Space) {
        e.Handled = true;
      }
    }

    private static void Box_Pasting(object sender, DataObjectPastingEventArgs e) {
      TextBox lBox = (TextBox)sender;
      // The built-in paste is always cancelled, so only the cleaned text inserted below reaches
      // the box; non-text or fully filtered data pastes nothing.
      e.CancelCommand();
      if (!e.DataObject.GetDataPresent(DataFormats.UnicodeText)) {
        return;
      }
      string lText = Clean(e.DataObject.GetData(DataFormats.UnicodeText) as string);
      int lRoom = Room(lBox);
      if (lRoom <= 0 || lText.Length == 0) {
        return;
      }
      if (lText.Length > lRoom) {
        // In an empty box, "2024-03-15 09:00" cleans to "2024-03-150900" (14 chars) and is cut to
        // "2024-03-15".
        lText = lText.Substring(0, lRoom);
      }
      lBox.SelectedText = lText;
      // Setting SelectedText leaves the inserted text selected, so the caret is moved to its end
      // and the selection cleared.
      lBox.CaretIndex = lBox.SelectionStart + lText.Length;
      lBox.SelectionLength = 0;
    }
  }
}
