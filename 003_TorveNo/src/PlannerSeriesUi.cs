/*
 * Builds the WPF pieces that the planning wizards share: cards, caption rows, small input boxes,
 * command buttons and a sentence with one bold span. It also has helpers that read times and
 * weekdays. Colours and styles are attached with SetResourceReference, so they come from whatever
 * resources are in scope at runtime. Progress wraps a bar and a count: a wizard calls Set when a
 * run starts or ends, and Report or Step for each item. CoachClashPrompt runs a save, and if it
 * fails with the EmployeeAlreadyPlanned code, asks the user whether to plan anyway, skip or
 * cancel. It then repeats the save once inside a CoachDoubleBooking override scope.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using MahApps.Metro.IconPacks;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// Shared dialog building blocks for the planning wizards, so they look and behave alike. Each wizard
    /// still owns its own flow and its own progress bar.
    /// </summary>
    internal static class PlannerSeriesUi
    {
        /// <summary>The "enter the time as hh:mm" message, shared by the wizards so the wording cannot drift.</summary>
        public static string TimeFormatMessage
        {
            get { return T.Or("msgEnterTimeHHmm", "Geef een uur in als uu:mm"); }
        }

        /// <summary>Gives the window's body the grid header background.</summary>
        public static void GreyBody(ConfigWindow aWindow)
        {
            // Before the template is applied, Template is null and FindName is not tried. A
            // missing "body" part, or one that is not a Border, leaves the window unchanged.
            Border lBody = aWindow.Template == null ? null : aWindow.Template.FindName("body", aWindow) as Border;
            if (lBody != null)
            {
                // A resource reference, unlike a fixed brush, picks up a new value when the
                // resource is replaced.
                lBody.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
            }
        }

        /// <summary>
        /// The heading is left out when null or empty, so a card can hold only a body. The bottom
        /// margin of 12 spaces cards that are stacked one under another.
        /// </summary>
        public static Border Card(string aHeading, UIElement aBody)
        {
            StackPanel lStack = new StackPanel();
            if (!string.IsNullOrEmpty(aHeading))
            {
                lStack.Children.Add(Heading(aHeading, 10));
            }
            lStack.Children.Add(aBody);

            Border lBorder = InvoiceCreateUi.Panel(lStack, new Thickness(16, 14, 16, 14));
            lBorder.Margin = new Thickness(0, 0, 0, 12);
            return lBorder;
        }

        public static TextBlock Heading(string aText, double aBottom)
        {
            TextBlock lHeading = new TextBlock
            {
                Text = aText ?? string.Empty,
                FontSize = 13.5,
                FontWeight = FontWeights.SemiBold,
                Margin = new Thickness(0, 0, 0, aBottom),
                TextWrapping = TextWrapping.Wrap
            };
            lHeading.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            return lHeading;
        }

        /// <summary>
        /// A two-column row: the caption with its hint underneath on the left, its controls on the right.
        /// </summary>
        public static Grid Row(string aCaption, string aHint, params UIElement[] aFields)
        {
            // The first column is fixed at 130 so that captions line up across rows. The second
            // column takes the remaining width.
            Grid lGrid = new Grid { MinHeight = 40, Margin = new Thickness(0, 0, 0, 6) };
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(130) });
            lGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            StackPanel lCaption = new StackPanel { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(0, 0, 12, 0) };
            TextBlock lLabel = new TextBlock
            {
                Text = aCaption ?? string.Empty,
                FontSize = 13,
                FontWeight = FontWeights.SemiBold,
                TextWrapping = TextWrapping.Wrap
            };
            lLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lCaption.Children.Add(lLabel);
            if (!string.IsNullOrEmpty(aHint))
            {
                lCaption.Children.Add(InvoiceCreateUi.Note(aHint, 11.5));
            }

            lGrid.Children.Add(lCaption);

            StackPanel lFields = new StackPanel { Orientation = Orientation.Horizontal, VerticalAlignment = VerticalAlignment.Center };
            // Null entries are skipped, so callers can pass an optional control as null without a
            // check.
            foreach (UIElement lField in aFields)
            {
                if (lField != null)
                {
                    lFields.Children.Add(lField);
                }
            }
            // The fields go into column 1. The caption stays in the default column 0.
            Grid.SetColumn(lFields, 1);
            lGrid.Children.Add(lFields);

            return lGrid;
        }

        public static TextBlock Muted(string aText, Thickness aMargin)
        {
            TextBlock lMuted = InvoiceCreateUi.Note(aText, 12.5);
            lMuted.VerticalAlignment = VerticalAlignment.Center;
            lMuted.Margin = aMargin;
            return lMuted;
        }

        public static TextBox ReadOnly(string aText, double aWidth)
        {
            TextBox lBox = new TextBox { Text = aText ?? string.Empty, Width = aWidth };
            lBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigReadOnly");
            lBox.TextAlignment = TextAlignment.Left;
            return lBox;
        }

        public static CheckBox Check(string aText)
        {
            CheckBox lCheck = new CheckBox { Content = aText, VerticalAlignment = VerticalAlignment.Center };
            lCheck.SetResourceReference(FrameworkElement.StyleProperty, "ConfigCheck");
            return lCheck;
        }

        public static TextBox NumberBox(double aWidth)
        {
            // MaxLength caps the entry at four characters.
            TextBox lBox = new TextBox { Width = aWidth, MaxLength = 4 };
            lBox.SetResourceReference(FrameworkElement.StyleProperty, "ConfigNumber");
            // Digits only.
            InputFilter.SetMode(lBox, InputFilterMode.Digits);
            // Selecting everything on focus lets typing replace the old number instead of adding
            // to it.
            lBox.GotKeyboardFocus += delegate { lBox.SelectAll(); };
            return lBox;
        }

        public static TextBox TimeBox(double aWidth)
        {
            TextBox lBox = InvoiceCreateUi.ConfigTextBox(aWidth, false);
            // Five characters is exactly the length of "hh:mm".
            lBox.MaxLength = 5;
            lBox.HorizontalContentAlignment = HorizontalAlignment.Center;
            InputFilter.SetMode(lBox, InputFilterMode.Time);
            return lBox;
        }

        /// <summary>Reads a time as "hh:mm", under a day.</summary>
        public static bool TryTime(string aText, out TimeSpan aTime)
        {
            aTime = TimeSpan.Zero;
            // '.' and 'u' are treated as separators, so "9.30", "9u30" and "09:30" read the same.
            // For example, " 9u5 " becomes "9:5", which the "h\:m" format reads as 09:05.
            string lText = (aText ?? string.Empty).Trim().Replace('.', ':').Replace('u', ':');
            // In custom TimeSpan formats the colon must be escaped. The check after parsing makes
            // the method return false for any value of a day or more, so a true result is always a
            // time of day.
            return TimeSpan.TryParseExact(lText, new[] { "h\\:mm", "hh\\:mm", "h\\:m" }, System.Globalization.CultureInfo.InvariantCulture, out aTime)
                && aTime < TimeSpan.FromDays(1);
        }

        /// <summary>
        /// The day as Monday = 1 ... Sunday = 7.
        /// </summary>
        public static int Iso(DayOfWeek aDay)
        {
            // DayOfWeek numbers Sunday 0, Monday 1 to Saturday 6, so only Sunday needs remapping.
            // Sunday gives 7 and Wednesday stays 3.
            return aDay == DayOfWeek.Sunday ? 7 : (int)aDay;
        }

        public static bool IsOn(RosterUi.DayChips aChips, DayOfWeek aDay)
        {
            // Selected is matched against Iso numbers, so a chip set stores its days as Monday = 1
            // to Sunday = 7.
            return aChips.Selected.Contains(Iso(aDay));
        }

        /// <summary>The wizards' primary command, with icon and text.</summary>
        public static Button Primary(string aText, PackIconLucideKind aIcon)
        {
            // The button is made without text, and its content is then replaced by the
            // icon-and-text panel.
            Button lButton = InvoiceCreateUi.PrimaryButton(null);
            lButton.Content = IconText(aIcon, aText);
            return lButton;
        }

        /// <summary>
        /// A red primary command: the primary button with its CardPrimary brush overridden.
        /// </summary>
        public static Button RedPrimary(string aText)
        {
            Button lButton = InvoiceCreateUi.PrimaryButton(aText);
            // Freezing makes the brush unchangeable, so it can be shared without change tracking.
            SolidColorBrush lRed = new SolidColorBrush(Color.FromRgb(0xC6, 0x28, 0x28));
            lRed.Freeze();
            // A local "CardPrimary" entry shadows the one further up. A CardPrimary resource
            // reference that is looked up from inside the button's style finds this brush first.
            lButton.Resources["CardPrimary"] = lRed;
            return lButton;
        }

        /// <summary>A red command (<c>ConfigDanger</c>) for destructive actions.</summary>
        public static Button DangerButton(string aText)
        {
            Button lButton = new Button { Content = aText };
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ConfigDanger");
            return lButton;
        }

        public static Button StopButton()
        {
            // Same pattern as Primary: the button is made without text, then given the
            // icon-and-text panel.
            Button lButton = InvoiceCreateUi.TextButton(null);
            lButton.Content = IconText(PackIconLucideKind.CircleStop, T.Or("btnStop", "Stop"));
            return lButton;
        }

        private static StackPanel IconText(PackIconLucideKind aIcon, string aText)
        {
            StackPanel lPanel = new StackPanel { Orientation = Orientation.Horizontal };
            lPanel.Children.Add(new PackIconLucide
            {
                Kind = aIcon,
                Width = 13,
                Height = 13,
                Margin = new Thickness(0, 0, 6, 0),
                VerticalAlignment = VerticalAlignment.Center
            });
            lPanel.Children.Add(new TextBlock { Text = aText ?? string.Empty, VerticalAlignment = VerticalAlignment.Center });
            return lPanel;
        }

        /// <summary>
        /// A sentence with one bold part in it, placed at the template's "{0}".
        /// </summary>
        public static TextBlock BoldPart(string aTemplate, string aBold)
        {
            TextBlock lText = new TextBlock { FontSize = 12.5, TextWrapping = TextWrapping.Wrap };
            Fill(lText, aTemplate, aBold);
            return lText;
        }

        /// <summary>As <see cref="BoldPart"/>, but on a TextBlock already in use - keeps its colour and size.</summary>
        public static void Fill(TextBlock aText, string aTemplate, string aBold)
        {
            // Clearing first makes a repeat call replace the sentence instead of adding to it.
            aText.Inlines.Clear();
            string lTemplate = aTemplate ?? string.Empty;
            // Only the first "{0}" is replaced. Any later one stays as literal text. A template
            // without a placeholder is shown whole, with nothing bold.
            int lIndex = lTemplate.IndexOf("{0}", StringComparison.Ordinal);
            if (lIndex < 0)
            {
                aText.Inlines.Add(new Run(lTemplate));
                return;
            }
            // Empty runs are skipped when the placeholder is at the start or end. For "Plan {0}
            // now" with "3 lessons": index 5 gives "Plan ", then "3 lessons" in bold, then " now"
            // from index 8.
            if (lIndex > 0)
            {
                aText.Inlines.Add(new Run(lTemplate.Substring(0, lIndex)));
            }
            aText.Inlines.Add(new Run(aBold ?? string.Empty) { FontWeight = FontWeights.SemiBold });
            // Adding 3 steps past the three characters of "{0}".
            if (lIndex + 3 < lTemplate.Length)
            {
                aText.Inlines.Add(new Run(lTemplate.Substring(lIndex + 3)));
            }
        }

        /// <summary>
        /// The wizards' progress bar: an optional stop button, a caption, the bar and a "value / maximum" count.
        /// </summary>
        public sealed class Progress
        {
            /// <summary>
            /// The bar, the count and the optional stop button live as long as the instance. Set,
            /// Report and Step update them in place.
            /// </summary>
            private readonly ProgressBar _Bar = new ProgressBar { Height = 8, VerticalAlignment = VerticalAlignment.Center, BorderThickness = new Thickness(0) };
            private readonly TextBlock _Text = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 0, 0), FontSize = 12.5, MinWidth = 50, TextAlignment = TextAlignment.Right };
            private readonly Button _Stop;

            /// <summary>
            /// The wizard places this element in its layout. It stays collapsed until Set is called
            /// with aRunning true.
            /// </summary>
            public Border Row { get; }

            public Progress(Button aStop)
            {
                _Stop = aStop;

                _Bar.SetResourceReference(Control.ForegroundProperty, "CardPrimary");
                _Bar.SetResourceReference(Control.BackgroundProperty, "CardGridRowLine");

                // In the DockPanel, the stop button and the caption dock left and the count docks
                // right. The bar is added last, so it fills the remaining space, which is why it
                // must stay the last child.
                DockPanel lRow = new DockPanel();
                if (_Stop != null)
                {
                    DockPanel.SetDock(_Stop, Dock.Left);
                    lRow.Children.Add(_Stop);
                }
                TextBlock lCaption = InvoiceCreateUi.Note(T.Or("lblprogress", "Vooruitgang"), 12.5);
                lCaption.VerticalAlignment = VerticalAlignment.Center;
                // Without a stop button there is no gap to leave, so the left margin drops to 0.
                lCaption.Margin = new Thickness(_Stop != null ? 6 : 0, 0, 12, 0);
                DockPanel.SetDock(lCaption, Dock.Left);
                lRow.Children.Add(lCaption);

                _Text.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
                DockPanel.SetDock(_Text, Dock.Right);
                lRow.Children.Add(_Text);

                lRow.Children.Add(_Bar);

                Row = new Border { Child = lRow, Visibility = Visibility.Collapsed, Margin = new Thickness(0, 0, 0, 4) };
            }

            /// <summary>
            /// Set starts or ends a run and always resets the value to 0.
            /// </summary>
            public void Set(bool aRunning, int aMaximum, bool aCanStop)
            {
                if (_Stop != null)
                {
                    // Stop is enabled only while a run is going and the caller allows it to be
                    // stopped.
                    _Stop.IsEnabled = aRunning && aCanStop;
                }

                _Bar.Minimum = 0;
                // The maximum is at least 1, so a zero or negative maximum still gives a valid
                // range. While running with such a maximum, the bar is indeterminate and the count
                // is empty. For example, Set(true, 20, true) shows "0 / 20", while Set(true, 0,
                // true) shows a moving bar and no count.
                _Bar.Maximum = Math.Max(1, aMaximum);
                _Bar.Value = 0;
                _Bar.IsIndeterminate = aRunning && aMaximum <= 0;
                // Tag keeps the maximum as requested, which may be zero or negative, unlike
                // _Bar.Maximum.
                _Text.Tag = aMaximum;
                _Text.Text = aMaximum > 0 ? "0 / " + aMaximum : string.Empty;
                Row.Visibility = aRunning ? Visibility.Visible : Visibility.Collapsed;
            }

            public void Report(int aValue)
            {
                // Values above the maximum are ignored, so extra reports leave the bar and the
                // count at their last accepted values.
                if (aValue > _Bar.Maximum)
                {
                    return;
                }

                _Bar.Value = aValue;
                // The count uses the bar's maximum, which is at least 1.
                _Text.Text = aValue + " / " + (int)_Bar.Maximum;
            }

            public void Step()
            {
                // Step adds one to the current value. Once the value equals the maximum, further
                // steps are dropped by Report's check.
                Report((int)_Bar.Value + 1);
            }
        }
    }

    /// <summary>
    /// The smart planner's refusal of a coach double booking (error code 761): ask whether to plan anyway,
    /// skip or cancel, rather than a hard stop.
    /// </summary>
    internal static class CoachClashPrompt
    {
        public static bool IsClash(Exception aException)
        {
            // Any other exception type, or a BLException with another code, counts as no clash.
            BLException lError = aException as BLException;
            // A refusal is recognised by its error code only, the same EmployeeAlreadyPlanned that Save catches.
            return lError != null && lError.ErrorCode == ReturnCodes.EmployeeAlreadyPlanned;
        }

        public static CoachClashMode Ask(Window aOwner, ConnectedUser aUser, string aMessage, bool aCanSkip, string aText = null)
        {
            // "Plan anyway" is offered only when MayOverride allows it for the current employee.
            // Without a user, a null employee is passed. When skipping is possible, the wording
            // covers all bookings.
            string lPlanAll = CoachDoubleBooking.MayOverride(aUser?.CurrentEmployee)
                ? (aCanSkip ? T.Or("lblNsetPlanAllAnyway", "Toch alles inplannen") : T.Or("lblNsetPlanAnyway", "Toch inplannen"))
                : null;
            string lSkip = aCanSkip ? T.Or("btnSkip", "Overslaan") : null;
            // If there is no other answer, the dialog only informs, so its one button is labelled
            // close instead of cancel.
            string lCancel = lPlanAll != null || lSkip != null
                ? T.Or("btnNeoCancel", "Annuleren")
                : T.Or("btnNeoClose", "Sluiten");

            // Clears any cursor override still set from the save, so the dialog is not shown under
            // it.
            Mouse.OverrideCursor = null;

            if (aCanSkip)
            {
                // The answers are matched by position: 1 is skip and 2 is plan anyway. Any other
                // result, including cancel, is a refusal.
                switch (MessageDialog.AskAnswers(aOwner, aMessage, aText, lSkip, lPlanAll, lCancel))
                {
                    case 2: return CoachClashMode.Allow;
                    case 1: return CoachClashMode.Skip;
                    default: return CoachClashMode.Refuse;
                }
            }

            // Only plan anyway and cancel.
            if (MessageDialog.AskAnswers(aOwner, aMessage, aText, lPlanAll, null, lCancel) != 1)
            {
                return CoachClashMode.Refuse;
            }

            return CoachClashMode.Allow;
        }

        public static CoachClashMode Ask(Window aOwner, ConnectedUser aUser, BLException aRefusal)
        {
            // If Detail is not a CoachClashDetail, no skip is offered. The exception's message is
            // shown with no extra text.
            CoachClashDetail lDetail = aRefusal.Detail as CoachClashDetail;
            return Ask(aOwner, aUser, aRefusal.Message, lDetail != null && lDetail.CanSkip, null);
        }

        /// <summary>
        /// Save, and - the smart planner having refused a coach double booking - ask and save again with the
        /// chosen override (<see cref="CoachDoubleBooking"/>).
        /// </summary>
        public static bool Save(Window aOwner, ConnectedUser aUser, Action aSave)
        {
            // Only the EmployeeAlreadyPlanned error is caught. Any other exception from aSave
            // reaches the caller.
            try
            {
                aSave();
                return true;
            }
            catch (BLException lError) when (lError.ErrorCode == ReturnCodes.EmployeeAlreadyPlanned)
            {
                CoachClashMode lMode = Ask(aOwner, aUser, lError);
                if (lMode == CoachClashMode.Refuse)
                {
                    return false;
                }

                // The retry runs inside the override scope, which is disposed afterwards, so the
                // override covers only the second save. Exceptions from the retry, including
                // another clash, are not caught here.
                using (CoachDoubleBooking.Override(aUser?.CurrentEmployee, lMode))
                {
                    aSave();
                }
                return true;
            }
        }

        /// <summary>
        /// Works the same as Save, for an asynchronous save.
        /// </summary>
        public static async Task<bool> SaveAsync(Window aOwner, ConnectedUser aUser, Func<Task> aSave)
        {
            try
            {
                await aSave();
                return true;
            }
            catch (BLException lError) when (lError.ErrorCode == ReturnCodes.EmployeeAlreadyPlanned)
            {
                CoachClashMode lMode = Ask(aOwner, aUser, lError);
                if (lMode == CoachClashMode.Refuse)
                {
                    return false;
                }

                // The scope spans the await, so the override stays in place until the retried task
                // has finished.
                using (CoachDoubleBooking.Override(aUser?.CurrentEmployee, lMode))
                {
                    await aSave();
                }
                return true;
            }
        }
    }
}
