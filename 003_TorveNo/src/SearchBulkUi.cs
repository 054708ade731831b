/*
 * Static helpers that build the parts of small modal dialogs in code: window setup, title and
 * toolbar elements, cards, a two-column form grid, themed input controls, and helpers for
 * validation and lookups. Styles and brushes are attached with SetResourceReference, so they
 * resolve by key from the application resources and follow changes to those resources. A dialog
 * calls InitWindow first, then builds a Grid with Rows and fills it through AddRow and AddSection.
 * Each of those appends a RowDefinition and places its elements at the new index, so rows appear
 * in call order. Number boxes from MakeNumberBox are checked with TryNumber, and combos filled
 * from Choices or Clubs are read back with ChosenId.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    // Shared chrome for the small bulk dialogs: a Window with a title, a grid
    // of form rows and a save button, styled through dynamic resource references.
    internal static class SearchBulkUi
    {
        // Window chrome shared by every dialog: centred on its owner, themed
        // brushes, crisp text and escape-to-close.
        public static void InitWindow(Window aWindow, Window aOwner, string aTitle, string aIcon)
        {
            aWindow.Owner = aOwner;
            aWindow.Title = aTitle;
            // Without an owner there is nothing to centre on, so the window falls back to the
            // centre of the screen.
            aWindow.WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            aWindow.ShowInTaskbar = false;
            aWindow.UseLayoutRounding = true;
            // With SizeToContent and NoResize the window takes the size of its content, and
            // MinWidth 520 sets the floor for narrow forms.
            aWindow.SizeToContent = SizeToContent.WidthAndHeight;
            aWindow.ResizeMode = ResizeMode.NoResize;
            aWindow.MinWidth = 520;
            aWindow.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            System.Windows.Media.TextOptions.SetTextFormattingMode(aWindow, System.Windows.Media.TextFormattingMode.Display);
            // TextElement.Foreground is an inherited property, so setting it on the window gives
            // every descendant text the "Text" brush unless a style overrides it.
            aWindow.SetResourceReference(System.Windows.Controls.Control.BackgroundProperty, "Bg");
            aWindow.SetResourceReference(System.Windows.Documents.TextElement.ForegroundProperty, "Text");
            if (!string.IsNullOrEmpty(aIcon))
            {
                // A failed icon load is swallowed, and the window keeps its default icon instead
                // of failing to open.
                try { aWindow.Icon = AppIcons.Source(aIcon, null); }
                catch { }
            }
            // PreviewKeyDown tunnels from the window down, so Escape reaches this handler before
            // the focused control. Marking it handled stops child controls from also reacting to
            // the key.
            aWindow.PreviewKeyDown += delegate (object s, System.Windows.Input.KeyEventArgs e)
            {
                if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; aWindow.Close(); }
            };
        }

        // Screen title - the head of every dialog card (matches the page header).
        public static TextBlock ScreenTitle(string aText)
        {
            TextBlock lTitle = new TextBlock { Text = aText ?? string.Empty, Margin = new Thickness(0, 0, 0, 8) };
            lTitle.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenTitle");
            // The Dock setting only takes effect when the caller places the title in a DockPanel.
            DockPanel.SetDock(lTitle, Dock.Top);
            return lTitle;
        }

        // Toolbar strip under a dialog title.
        public static StackPanel Bar()
        {
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 10) };
            DockPanel.SetDock(lPanel, Dock.Top);
            return lPanel;
        }

        // Subtitle right of the title on a dialog's first line.
        public static TextBlock Subtitle(string aText = null)
        {
            TextBlock lText = new TextBlock { Text = aText ?? string.Empty, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(18, 0, 0, 0) };
            lText.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenSubtitle");
            return lText;
        }

        // Toolbar button with an optional icon before its text.
        public static Button BarButton(string aText, string aIcon)
        {
            Button lButton = new Button { Margin = new Thickness(0, 0, 6, 0) };
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            // Png returns null for an empty path or a failed load, and then the button shows text
            // only.
            ImageSource lIcon = Png(aIcon);
            if (lIcon != null)
            {
                lPanel.Children.Add(new Image { Source = lIcon, Width = 16, Height = 16, Margin = new Thickness(0, 0, 7, 0), VerticalAlignment = VerticalAlignment.Center });
            }
            lPanel.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
            lButton.Content = lPanel;
            return lButton;
        }

        public static Button SaveButton()
        {
            Button lButton = new Button { Content = T.Or("btnSaveAndClose", "Opslaan en sluiten"), HorizontalAlignment = HorizontalAlignment.Left };
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeSaveButton");
            return lButton;
        }

        // A card holding one block of a dialog (optionally with its heading).
        public static Border Card(string aHeading, UIElement aContent)
        {
            StackPanel lStack = new StackPanel();
            if (!string.IsNullOrEmpty(aHeading))
            {
                TextBlock lHead = new TextBlock { Text = aHeading, Margin = new Thickness(0, 0, 0, 8) };
                lHead.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardHeading");
                lStack.Children.Add(lHead);
            }
            lStack.Children.Add(aContent);
            Border lCard = new Border { Child = lStack };
            lCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCard");
            return lCard;
        }

        // A grid of form rows: a caption column and a field column.
        public static Grid Rows(double aCaptionWidth = 150)
        {
            // The caption column has a fixed width so captions line up across rows. The field
            // column is Auto, so it grows to the widest field host.
            return new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = new GridLength(aCaptionWidth) },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
        }

        // One form row: caption + fields; returns the field host panel.
        // A NaN aHeight gives an auto-sized row.
        public static StackPanel AddRow(Grid aRows, string aCaption, params UIElement[] aFields)
        {
            // This overload gives a fixed 34-pixel row. Callers that need an auto-sized row pass
            // double.NaN to the overload below.
            return AddRow(aRows, aCaption, 34, aFields);
        }

        public static StackPanel AddRow(Grid aRows, string aCaption, double aHeight, params UIElement[] aFields)
        {
            // The count is read before the add, so it equals the new row's zero-based index. For
            // example, with two rows already present the new caption and fields go into row 2.
            int lIndex = aRows.RowDefinitions.Count;
            aRows.RowDefinitions.Add(new RowDefinition { Height = double.IsNaN(aHeight) ? GridLength.Auto : new GridLength(aHeight) });
            // Long captions are cut with an ellipsis, and the tooltip still shows the full text.
            TextBlock lCaption = new TextBlock { Text = aCaption ?? string.Empty, TextTrimming = TextTrimming.CharacterEllipsis, ToolTip = aCaption };
            lCaption.SetResourceReference(FrameworkElement.StyleProperty, "ExeFieldLabel");
            // In an auto-sized row the caption is pinned to the top, so it lines up with the first
            // line of a tall field such as a text area.
            if (double.IsNaN(aHeight)) lCaption.VerticalAlignment = VerticalAlignment.Top;
            Grid.SetRow(lCaption, lIndex);
            aRows.Children.Add(lCaption);

            StackPanel lFields = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            if (double.IsNaN(aHeight)) lFields.Margin = new Thickness(0, 3, 0, 3);
            foreach (UIElement lField in aFields)
            {
                lFields.Children.Add(lField);
            }
            Grid.SetRow(lFields, lIndex);
            // The caption stays in the default column 0 and the fields go into column 1.
            Grid.SetColumn(lFields, 1);
            aRows.Children.Add(lFields);
            return lFields;
        }

        // A small bold caption spanning both columns (a subgroup inside a card).
        public static TextBlock AddSection(Grid aRows, string aText)
        {
            int lIndex = aRows.RowDefinitions.Count;
            aRows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            TextBlock lHead = new TextBlock { Text = aText ?? string.Empty, Margin = new Thickness(0, 10, 0, 4) };
            lHead.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardHeading");
            Grid.SetRow(lHead, lIndex);
            // Spanning both columns lets the heading run over the caption column instead of being
            // cut at its fixed width.
            Grid.SetColumnSpan(lHead, 2);
            aRows.Children.Add(lHead);
            return lHead;
        }

        public static TextBox MakeTextBox(double aWidth, int aMaxLength = 0)
        {
            // A MaxLength of 0 is WPF's value for no length limit, so the default leaves input
            // unbounded.
            TextBox lBox = new TextBox { Width = aWidth, MaxLength = aMaxLength };
            lBox.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
            return lBox;
        }

        public static TextBox MakeTextArea(double aWidth, double aHeight, int aMaxLength = 0)
        {
            TextBox lBox = new TextBox { Width = aWidth, Height = aHeight, MaxLength = aMaxLength };
            lBox.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextArea");
            return lBox;
        }

        // Numeric box: digits, separators and optionally a minus sign, and
        // select-all on focus so a new number replaces the old one at once.
        public static TextBox MakeNumberBox(double aWidth, bool aNegative = false)
        {
            // The box is limited to 12 characters and starts at "0", so an untouched box already
            // holds a valid number.
            TextBox lBox = MakeTextBox(aWidth, 12);
            lBox.Text = "0";
            lBox.HorizontalContentAlignment = HorizontalAlignment.Right;
            lBox.PreviewTextInput += delegate (object s, System.Windows.Input.TextCompositionEventArgs e)
            {
                // The whole typed composition is rejected if any one character falls outside the
                // digits, comma, period and, when allowed, minus. Typing "a" is therefore never
                // inserted.
                e.Handled = !e.Text.All(delegate (char ch)
                {
                    return char.IsDigit(ch) || ch == ',' || ch == '.' || (aNegative && ch == '-');
                });
            };
            // Selecting everything on focus means the first keystroke replaces the current value
            // rather than appending to it.
            lBox.GotKeyboardFocus += delegate (object s, System.Windows.Input.KeyboardFocusChangedEventArgs e)
            {
                lBox.SelectAll();
            };
            return lBox;
        }

        public static ComboBox MakeComboBox(double aWidth)
        {
            ComboBox lCombo = new ComboBox { Width = aWidth };
            lCombo.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboBox");
            return lCombo;
        }

        // A themed checkbox, typically paired with the fields it enables.
        public static CheckBox MakeCheckBox(bool aChecked = false)
        {
            CheckBox lCheck = new CheckBox { IsChecked = aChecked, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 10, 0) };
            lCheck.SetResourceReference(FrameworkElement.StyleProperty, "ExeCheckBox");
            return lCheck;
        }

        public static DatePicker MakeDatePicker(double aWidth)
        {
            DatePicker lPicker = new DatePicker { Width = aWidth };
            lPicker.SetResourceReference(FrameworkElement.StyleProperty, "ExeDatePicker");
            return lPicker;
        }

        public static void Enables(CheckBox aTick, params UIElement[] aFields)
        {
            // Fields start in step with the checkbox's current state. An indeterminate state
            // (null) counts as unticked, and from then on the Checked and Unchecked handlers keep
            // them in step.
            foreach (UIElement lField in aFields) lField.IsEnabled = aTick.IsChecked == true;
            aTick.Checked += delegate (object s, RoutedEventArgs e)
            {
                foreach (UIElement lField in aFields) lField.IsEnabled = true;
            };
            aTick.Unchecked += delegate (object s, RoutedEventArgs e)
            {
                foreach (UIElement lField in aFields) lField.IsEnabled = false;
            };
        }

        // Validates a number box - accepted within [aMin,aMax], rounded and
        // reformatted, otherwise refused with a warning.
        public static bool TryNumber(Window aOwner, TextBox aBox, decimal aMin, decimal aMax, int aDecimals, out decimal aValue)
        {
            aValue = 0;
            string lText = (aBox.Text ?? string.Empty).Trim();
            // Empty text counts as parsed with value 0, so it passes only when 0 lies within the
            // range. With aMin 1, an empty box is refused with the range message.
            bool lOk = lText.Length == 0 || TryNumber(lText, out aValue);
            if (lOk && aValue >= aMin && aValue <= aMax)
            {
                // The range is checked on the unrounded value, and rounding comes after. With
                // aDecimals 2, 2.345 becomes 2.35 (midpoint away from zero), and a negative
                // aDecimals is treated as 0.
                aValue = Math.Round(aValue, Math.Max(0, aDecimals), MidpointRounding.AwayFromZero);
                // Tag is cleared on acceptance and set to true on refusal, which marks the box's
                // validation state for anything that reads it.
                aBox.Tag = null;
                // The box is rewritten with the rounded value in the current culture's format, so
                // what the user sees matches the value returned.
                aBox.Text = aValue.ToString(CultureInfo.CurrentCulture);
                return true;
            }
            // On refusal the out value is reset to 0, so a caller never gets a number that parsed
            // but fell outside the range.
            aValue = 0;
            aBox.Tag = true;
            aBox.Focus();
            // A text that parsed but was out of range gets the range message with both bounds. A
            // text that did not parse gets the not-numeric message.
            MessageDialog.Warn(aOwner, lOk ? string.Format(T.Or("msgNumberBetween", "Geef een getal tussen {0} en {1}."), aMin.ToString(CultureInfo.CurrentCulture), aMax.ToString(CultureInfo.CurrentCulture)) : T.Or("msgNotNumeric", "Geen geldig getal."));
            return false;
        }

        // Parses a typed amount ("12,50", "12.50", "12").
        public static bool TryNumber(string aText, out decimal aValue)
        {
            return DecimalInput.TryParse(aText, out aValue);
        }

        // Builds combo choices from an id and a text column of a table, optionally sorted.
        public static List<SearchChoice> Choices(DataTable aTable, string aIdColumn, string aTextColumn, string aSort = null)
        {
            List<SearchChoice> lResult = new List<SearchChoice>();
            if (aTable == null) return lResult;
            // DataTable.Select with an empty filter returns every row, ordered by the sort
            // expression given in aSort.
            IEnumerable<DataRow> lRows = string.IsNullOrEmpty(aSort) ? aTable.Rows.Cast<DataRow>() : aTable.Select(string.Empty, aSort);
            foreach (DataRow lRow in lRows)
            {
                // Deleted rows are skipped because reading the current values of a deleted DataRow
                // throws.
                if (lRow.RowState == DataRowState.Deleted) continue;
                // A DBNull id becomes null, which ChosenId maps to 0. A DBNull text becomes an
                // empty string.
                lResult.Add(new SearchChoice { Id = lRow[aIdColumn] is DBNull ? null : lRow[aIdColumn], Text = lRow[aTextColumn] is DBNull ? string.Empty : Convert.ToString(lRow[aTextColumn]) });
            }
            return lResult;
        }

        // The selected choice's id as an int (0 for the empty choice).
        public static int ChosenId(ComboBox aCombo)
        {
            // A null combo, no selection, a selected item that is not a SearchChoice, or a null id
            // all give 0.
            if (!(aCombo?.SelectedItem is SearchChoice lChoice) || lChoice.Id == null) return 0;
            // An id that cannot be converted to an int also gives 0 rather than throwing.
            try { return Convert.ToInt32(lChoice.Id); }
            catch { return 0; }
        }

        // An empty choice followed by the active clubs the current employee may access.
        public static List<SearchChoice> Clubs(ConnectedUser aUser)
        {
            // The leading empty choice has Id 0, so choosing no club reads back as 0 through
            // ChosenId.
            List<SearchChoice> lResult = new List<SearchChoice> { new SearchChoice { Id = 0, Text = string.Empty } };
            try
            {
                Employee lEmployee = aUser.CurrentEmployee;
                foreach (Club lClub in aUser.Clubs)
                {
                    // With no current employee every active club is listed. Otherwise only active
                    // clubs the employee has access to are listed.
                    if (lClub.Active && (lEmployee == null || lEmployee.HasClubAccess(lClub.Id)))
                        lResult.Add(new SearchChoice { Id = lClub.Id, Text = lClub.Description });
                }
            }
            catch (Exception lException)
            {
                // Any failure while reading the clubs is logged, and the list built so far is
                // returned, which always holds at least the empty choice.
                DebugLog.Warn("bulk: clubs: " + lException.Message, "Search");
            }
            return lResult;
        }

        // Loads an icon into a frozen image source (null when unavailable).
        public static ImageSource Png(string aPath)
        {
            if (string.IsNullOrEmpty(aPath)) return null;
            try
            {
                ImageSource lImage = AppIcons.Source(aPath, null);
                // Freezing makes the image immutable and usable from other threads. If the source
                // comes back null or cannot be frozen, the catch turns that into a null result.
                lImage.Freeze();
                return lImage;
            }
            catch
            {
                return null;
            }
        }
    }
}
