using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace TorveNo
{
    /// <summary>
    /// Shared pieces of the design baseline for the screens and dialogs: the titlebar icon, the screen title plus
    /// header action bar, the compact content card, the field builders and the dialog bottom bar.
    /// </summary>
    internal static class InvoiceCreateUi
    {
        /// <summary>
        /// Common shell for the modeless screens and dialogs: owner, title and icon, sized to its content and not
        /// resizable, on the baseline background and text colours.
        /// </summary>
        public static void InitWindow(Window aWindow, Window aOwner, string aTitle, string aIcon)
        {
            aWindow.Owner = aOwner;
            aWindow.Title = aTitle;
            // A window without an owner is centred on the screen instead.
            aWindow.WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            aWindow.ShowInTaskbar = false;
            aWindow.UseLayoutRounding = true;
            // Sizing to content together with NoResize means the layout fixes the window size, so
            // content widths decide how wide the dialog is.
            aWindow.SizeToContent = SizeToContent.WidthAndHeight;
            aWindow.ResizeMode = ResizeMode.NoResize;
            aWindow.FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            // Resource references are used rather than fixed brushes, so a change of theme
            // resources recolours open windows as well.
            aWindow.SetResourceReference(Control.BackgroundProperty, "Bg");
            aWindow.SetResourceReference(TextElement.ForegroundProperty, "Text");
            if (!string.IsNullOrEmpty(aIcon))
            {
                // If the icon cannot be loaded, the window keeps the default icon and still opens.
                try { aWindow.Icon = AppIcons.Source(aIcon, null); }
                catch { }
            }
        }

        /// <summary>The dialog/screen heading, docked to the top when placed in a DockPanel.</summary>
        public static TextBlock ScreenTitle(string aText)
        {
            // A null text shows as empty rather than leaving the heading unset.
            var vText = new TextBlock { Text = aText ?? string.Empty, Margin = new Thickness(0, 0, 0, 8) };
            vText.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenTitle");
            // The dock setting only takes effect when the title is placed in a DockPanel;
            // elsewhere it is ignored.
            DockPanel.SetDock(vText, Dock.Top);
            return vText;
        }

        /// <summary>The subtitle beside the title when a screen has a current context.</summary>
        public static TextBlock Subtitle()
        {
            var vText = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(18, 0, 0, 0) };
            vText.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenSubtitle");
            return vText;
        }

        /// <summary>The small header action button: a 16 px icon next to its text on the flat button style.</summary>
        public static Button BarButton(string aText, string aIcon)
        {
            var vButton = new Button { Margin = new Thickness(0, 0, 6, 0) };
            vButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
            var vContent = new StackPanel { Orientation = Orientation.Horizontal };
            if (!string.IsNullOrEmpty(aIcon))
            {
                try
                {
                    // If the icon fails to load, the button still shows its text, only without the
                    // image.
                    vContent.Children.Add(new Image
                    {
                        Source = AppIcons.Source(aIcon, null), Width = 16, Height = 16,
                        Margin = new Thickness(0, 0, 7, 0), VerticalAlignment = VerticalAlignment.Center,
                    });
                }
                catch { }
            }
            vContent.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
            vButton.Content = vContent;
            return vButton;
        }

        /// <summary>The content card: an optional small heading over the rows, on the card style.</summary>
        public static Border Card(string aHeading, UIElement aRows)
        {
            var vStack = new StackPanel();
            if (!string.IsNullOrEmpty(aHeading))
            {
                var vHeading = new TextBlock { Text = aHeading, Margin = new Thickness(0, 0, 0, 8) };
                vHeading.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardHeading");
                vStack.Children.Add(vHeading);
            }
            vStack.Children.Add(aRows);
            var vCard = new Border { Child = vStack };
            vCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCard");
            return vCard;
        }

        /// <summary>A compact two-column grid for rows: a caption column and a value column.</summary>
        public static Grid Rows(double aCaptionWidth = 150)
        {
            return new Grid
            {
                ColumnDefinitions = { new ColumnDefinition { Width = new GridLength(aCaptionWidth) }, new ColumnDefinition { Width = GridLength.Auto } },
            };
        }

        /// <summary>Adds a caption/value row: the caption in the first column, the fields side by side in the second.</summary>
        public static void AddRow(Grid aRows, string aCaption, params UIElement[] aFields)
        {
            // The index is read before the new definition is added, so it is the zero-based index
            // of the row being created. For example, a grid with 3 rows puts the new row at 3.
            var vRow = aRows.RowDefinitions.Count;
            // A fixed 34 px height keeps caption/value rows evenly spaced whatever the fields
            // inside them are.
            aRows.RowDefinitions.Add(new RowDefinition { Height = new GridLength(34) });
            var vLabel = new TextBlock { Text = aCaption ?? string.Empty };
            vLabel.SetResourceReference(FrameworkElement.StyleProperty, "ExeFieldLabel");
            Grid.SetRow(vLabel, vRow);
            aRows.Children.Add(vLabel);
            var vValue = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center};
            // With no fields, the row shows only the caption and an empty value cell.
            foreach (var vField in aFields)
            {
                vValue.Children.Add(vField);
            }
            Grid.SetRow(vValue, vRow);
            Grid.SetColumn(vValue, 1);
            aRows.Children.Add(vValue);
        }

        /// <summary>Adds a small heading row (a subsection inside the card), spanning both columns.</summary>
        public static void AddSection(Grid aRows, string aText)
        {
            var vRow = aRows.RowDefinitions.Count;
            // Unlike AddRow, section rows size to their text, so the heading's 10/4 margins set
            // the spacing.
            aRows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            var vText = new TextBlock { Text = aText ?? string.Empty, Margin = new Thickness(0, 10, 0, 4) };
            vText.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardHeading");
            Grid.SetRow(vText, vRow);
            // The heading spans both columns so a long heading is not cut to the caption width.
            Grid.SetColumnSpan(vText, 2);
            aRows.Children.Add(vText);
        }

        /// <summary>A single-line text box on the field style, optionally read-only for computed values.</summary>
        public static TextBox MakeTextBox(double aWidth, bool aReadOnly = false)
        {
            var vBox = new TextBox { Width = aWidth, IsReadOnly = aReadOnly };
            // Read-only boxes use a separate style so computed values look different from editable
            // ones.
            vBox.SetResourceReference(FrameworkElement.StyleProperty, aReadOnly ? "ExeReadOnlyBox" : "ExeTextBox");
            return vBox;
        }

        /// <summary>A combo box on the field style; the caller fills Items.</summary>
        public static ComboBox MakeComboBox(double aWidth)
        {
            var vBox = new ComboBox { Width = aWidth };
            vBox.SetResourceReference(FrameworkElement.StyleProperty, "ExeComboBox");
            return vBox;
        }

        /// <summary>A check box on the field style.</summary>
        public static CheckBox MakeCheckBox(bool aChecked)
        {
            var vCheck = new CheckBox { IsChecked = aChecked, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 10, 0) };
            vCheck.SetResourceReference(FrameworkElement.StyleProperty, "ExeCheckBox");
            return vCheck;
        }

        /// <summary>A date box on the field style.</summary>
        public static DatePicker MakeDatePicker(double aWidth)
        {
            var vDate = new DatePicker { Width = aWidth };
            vDate.SetResourceReference(FrameworkElement.StyleProperty, "ExeDatePicker");
            return vDate;
        }

        /// <summary>
        /// Common shell for the configuration windows: icon, title and ownership, sized to content. Unlike
        /// <see cref="InitWindow"/> the background and font are left to the window's own style.
        /// </summary>
        public static void InitConfig(ConfigWindow aWindow, Window aOwner, string aTitle, string aIcon)
        {
            aWindow.Owner = aOwner;
            aWindow.Title = aTitle;
            aWindow.WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            aWindow.SizeToContent = SizeToContent.WidthAndHeight;
            aWindow.ResizeMode = ResizeMode.NoResize;
            if (!string.IsNullOrEmpty(aIcon))
            {
                // This uses the same rule as InitWindow: an icon that fails to load is ignored and
                // the window opens without it.
                try { aWindow.Icon = AppIcons.Source(aIcon, null); }
                catch { }
            }
        }

        /// <summary>
        /// The shared dialog bottom bar: <paramref name="aRight"/> docked to the right and <paramref name="aLeft"/>
        /// left aligned. Null entries are skipped.
        /// </summary>
        public static UIElement CommandBar(UIElement[] aLeft, params UIElement[] aRight)
        {
            // With LastChildFill off, the left stack keeps its natural width and is not stretched
            // across the middle of the bar.
            var vBar = new DockPanel { LastChildFill = false };
            // The 24 px left margin keeps a gap between the right-hand buttons and the left group
            // when the window is narrow.
            var vRight = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(24, 0, 0, 0) };
            foreach (var vButton in aRight)
            {
                if (vButton != null)
                {
                    vRight.Children.Add(vButton);
                }
            }
            // The right stack is added to the DockPanel before the left one, so it claims the
            // right edge first. The left stack then takes what remains, from the left.
            DockPanel.SetDock(vRight, Dock.Right);
            vBar.Children.Add(vRight);
            var vLeft = new StackPanel { Orientation = Orientation.Horizontal };
            // Only aRight is params, so aLeft must be an array; pass an empty one when there are
            // no left buttons. Null entries inside either array are skipped.
            foreach (var vButton in aLeft)
            {
                if (vButton != null)
                {
                    vLeft.Children.Add(vButton);
                }
            }
            vBar.Children.Add(vLeft);
            return vBar;
        }

        /// <summary>A primary action button built on <c>ConfigPrimary</c>.</summary>
        public static Button PrimaryButton(string aText)
        {
            var vButton = new Button { Content = aText };
            vButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigPrimary");
            return vButton;
        }

        /// <summary>A secondary text button built on <c>ConfigButton</c>.</summary>
        public static Button TextButton(string aText)
        {
            var vButton = new Button { Content = aText };
            vButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
            return vButton;
        }

        /// <summary>A small status chip: a text on the given chip style.</summary>
        public static Border Chip(string aText, string aStyle = "ChipBlue")
        {
            // A null text gives an empty chip. The style key is looked up as a resource, so an
            // unknown key leaves the chip unstyled.
            var vBorder = new Border { Child = new TextBlock { Text = aText ?? string.Empty } };
            vBorder.SetResourceReference(FrameworkElement.StyleProperty, aStyle);
            return vBorder;
        }

        /// <summary>A secondary-text note, wrapping to the available width. The caller sets margins.</summary>
        public static TextBlock Note(string aText, double aSize = 12)
        {
            var vText = new TextBlock { Text = aText ?? string.Empty, FontSize = aSize, TextWrapping = TextWrapping.Wrap };
            vText.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            return vText;
        }

        /// <summary>The small form-field caption (12.5px, semibold) above an input.</summary>
        public static TextBlock FieldLabel(string aText)
        {
            var vLabel = new TextBlock { Text = aText ?? string.Empty, FontSize = 12.5, FontWeight = System.Windows.FontWeights.SemiBold, Margin = new Thickness(0, 0, 0, 5) };
            vLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            return vLabel;
        }

        /// <summary>A labelled input: optional caption above the control, an optional hint (second text, 12px) below.</summary>
        public static StackPanel Field(string aCaption, UIElement aField, string aHint = null, double aBottom = 14)
        {
            // aBottom sets the gap to the next field, 14 px by default.
            var vStack = new StackPanel { Margin = new Thickness(0, 0, 0, aBottom) };
            // A null caption skips the label, but an empty string still adds an empty label that
            // takes up space. The hint below, by contrast, is skipped for both null and empty.
            if (aCaption != null)
            {
                vStack.Children.Add(FieldLabel(aCaption));
            }
            vStack.Children.Add(aField);
            if (!string.IsNullOrEmpty(aHint))
            {
                var vHint = Note(aHint, 12);
                // This replaces Note's margins, which the caller would otherwise set, to put the
                // hint 4 px under the field.
                vHint.Margin = new Thickness(0, 4, 0, 0);
                vStack.Children.Add(vHint);
            }
            return vStack;
        }

        /// <summary>
        /// A tinted notice block: blue info normally, orange when it warns. Content may be a wrapping text or any
        /// panel of several lines.
        /// </summary>
        public static Border Notice(UIElement aContent, bool aWarn = false)
        {
            var vNotice = new Border { CornerRadius = new CornerRadius(6), Padding = new Thickness(12, 9, 12, 9), Child = aContent };
            // Both background and foreground switch together, so warn and info notices each keep
            // their own matching text colour.
            vNotice.SetResourceReference(Border.BackgroundProperty, aWarn ? "ChipOrangeBg" : "ChipBlueBg");
            vNotice.SetResourceReference(TextElement.ForegroundProperty, aWarn ? "ChipOrangeText" : "ChipBlueText");
            return vNotice;
        }

        /// <summary>A single-paragraph notice, wrapping to the available width.</summary>
        public static Border Notice(string aText, bool aWarn = false)
        {
            // A null text gives an empty notice rather than no content.
            return Notice(new TextBlock { Text = aText ?? string.Empty, TextWrapping = TextWrapping.Wrap, FontSize = 12.5 }, aWarn);
        }

        /// <summary>A bordered panel around a group of rows (default padding 16 6 16 6), on the CardGrid colours.</summary>
        public static Border Panel(UIElement aChild, Thickness? aPadding = null)
        {
            // Padding falls back to 16,6,16,6 only when none is passed; an explicit Thickness,
            // including zero, is used as it is.
            var vBorder = new Border { CornerRadius = new CornerRadius(8), BorderThickness = new Thickness(1), Padding = aPadding ?? new Thickness(16, 6, 16, 6), Child = aChild };
            vBorder.SetResourceReference(Border.BorderBrushProperty, "CardGridBorder");
            vBorder.SetResourceReference(Border.BackgroundProperty, "CardGridRow");
            return vBorder;
        }

        /// <summary>A toggle: a check box on the <c>ConfigSwitch</c> style.</summary>
        public static CheckBox Switch(bool aOn)
        {
            var vSwitch = new CheckBox { IsChecked = aOn, VerticalAlignment = VerticalAlignment.Center };
            vSwitch.SetResourceReference(FrameworkElement.StyleProperty, "ConfigSwitch");
            return vSwitch;
        }

        /// <summary>A single-line text box on the config form (<c>ConfigText</c>). <paramref name="aRight"/> right-aligns (amounts).</summary>
        public static TextBox ConfigTextBox(double aWidth, bool aRight = false)
        {
            // Right alignment is meant for amounts, so digits line up at the right edge.
            var vBox = new TextBox { Width = aWidth, TextAlignment = aRight ? System.Windows.TextAlignment.Right : System.Windows.TextAlignment.Left };
            vBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigText");
            return vBox;
        }

        /// <summary>A combo box on the config form (<c>ConfigCombo</c>); the caller fills Items.</summary>
        public static ComboBox ConfigComboBox(double aWidth)
        {
            var vBox = new ComboBox { Width = aWidth };
            vBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCombo");
            return vBox;
        }

        /// <summary>A date box on the config form (<c>ConfigDate</c>).</summary>
        public static DatePicker ConfigDatePicker(double aWidth)
        {
            var vDate = new DatePicker { Width = aWidth };
            vDate.SetResourceReference(FrameworkElement.StyleProperty, "ConfigDate");
            return vDate;
        }
    }

    /// <summary>
    /// The segmented-pill choice of the baseline: a bordered row of radio buttons on the "CompactSegment" style,
    /// the first one checked at start.
    /// </summary>
    internal sealed class SegmentedChoice : Border
    {
        private static int _groups;
        public event Action Changed;

        private readonly System.Collections.Generic.List<RadioButton> _buttons = new System.Collections.Generic.List<RadioButton>();

        public SegmentedChoice(params string[] aOptions)
        {
            SetResourceReference(FrameworkElement.StyleProperty, "CompactSegments");
            var vRow = new StackPanel { Orientation = Orientation.Horizontal };
            // Each instance takes its own group name from a static counter, so radio buttons in
            // two SegmentedChoice controls on the same window never uncheck each other. For
            // example, the second control built uses "seg2".
            var vGroup = "seg" + (++_groups);
            foreach (var vOption in aOptions)
            {
                var vButton = new RadioButton { Content = vOption, GroupName = vGroup, Height = 28 };
                vButton.SetResourceReference(FrameworkElement.StyleProperty, "CompactSegment");
                // Changed is raised only from Checked, not Unchecked, so one change of selection
                // raises it once. It is also raised when the constructor checks the first button,
                // before any caller could subscribe, so it is null at that point.
                vButton.Checked += (s, e) => Changed?.Invoke();
                _buttons.Add(vButton);
                vRow.Children.Add(vButton);
            }
            Child = vRow;
            if (_buttons.Count > 0)
            {
                // This is set after the handlers are attached, so the initial selection goes
                // through the same Checked path. With no options nothing is checked, and
                // SelectedIndex stays -1.
                _buttons[0].IsChecked = true;
            }
        }

        public int SelectedIndex
        {
            // Returns -1 when no button is checked, for example when there are no options.
            get => _buttons.FindIndex(b => b.IsChecked == true);
            // Out-of-range values are ignored. Setting the index that is already checked does
            // nothing, so Changed is not raised again.
            set { if (value >= 0 && value < _buttons.Count && _buttons[value].IsChecked != true) { _buttons[value].IsChecked = true; } }
        }

        /// <summary>
        /// This is null when nothing is selected or when the option content is not a string.
        /// </summary>
        public string SelectedText => SelectedIndex < 0 ? null : _buttons[SelectedIndex].Content as string;
    }
}
