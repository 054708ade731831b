/*
 * Shows a modal two-choice dialog and turns the user's answer into a SaleStepDeletionChoice. Ask
 * splits one '|'-separated text into parts: the first goes to the base window, the second and
 * third describe the move and interrupt cards, and the fourth becomes a hint under them. Each card
 * wraps a radio button, and the confirm button reads which radio is checked, stores Choice and
 * sets DialogResult. Closing the window any other way leaves Choice at Cancel, and Ask returns
 * Cancel unless ShowDialog reports true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace TorveNo
{
    /// <summary>
    /// Asks whether appointments on deleted days are moved or interrupted: a choice of two radio
    /// cards in the planner's own dialog grammar. The answer comes back as a SaleStepDeletionChoice,
    /// Cancel when the dialog is closed without confirming.
    /// </summary>
    internal sealed class SaleStepDeletionWindow : CardWindow
    {
        /// <summary>
        /// Both radios share one GroupName, so checking one clears the other; move starts checked,
        /// so confirming without a click yields Move.
        /// </summary>
        private readonly RadioButton _move = new RadioButton {GroupName = "salestepdelete", IsChecked = true};
        private readonly RadioButton _interrupt = new RadioButton {GroupName = "salestepdelete"};

        /// <summary>
        /// Starts at Cancel and changes only in the confirm handler.
        /// </summary>
        public SaleStepDeletionChoice Choice { get; private set; } = SaleStepDeletionChoice.Cancel;

        private SaleStepDeletionWindow(Window aOwner, string[] aTexts)
            : base(aOwner, T.Or("lblappointment", "Afspraak"), Part(aTexts, 0), null, 64, 64, 480)
        {
            var lStack = new StackPanel();
            lStack.Children.Add(Option(_move, T.Or("lblmove", "Verplaatsen"), Part(aTexts, 1)));
            lStack.Children.Add(Option(_interrupt, T.Or("lblInterrupted", "Onderbreken"), Part(aTexts, 2)));
            string lHint = Part(aTexts, 3);
            // An empty or missing fourth part adds no hint line at all, so the cards sit directly
            // above the footer.
            if (lHint.Length > 0)
            {
                var lTip = new TextBlock {Text = lHint, TextWrapping = TextWrapping.Wrap,
                    FontSize = 11.5, Margin = new Thickness(2, 4, 0, 0)};
                lTip.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                lStack.Children.Add(lTip);
            }
            Body = lStack;

            var lButtons = new StackPanel
            {
                Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 14, 0, 0)
            };
            // Cancel only closes the window without setting DialogResult, so Choice keeps its
            // Cancel value.
            lButtons.Children.Add(DialogButton(T.Or("btnCancel", "Annuleer"), (s, e) => Close(), false));
            lButtons.Children.Add(DialogButton(T.Or("lblconfirm", "Bevestigen"), (s, e) =>
            {
                Choice = _interrupt.IsChecked == true ? SaleStepDeletionChoice.Interrupt : SaleStepDeletionChoice.Move;
                // Setting DialogResult on a modal window closes it and makes ShowDialog return
                // true, which Ask relies on.
                DialogResult = true;
            }, true));
            Footer = lButtons;
        }

        /// <summary>
        /// A missing part becomes an empty string. With the built-in fallback text, which ends in
        /// three bars, Split yields the message and three empty parts, so both cards show only
        /// their titles and no hint appears.
        /// </summary>
        private static string Part(string[] aTexts, int aIndex)
            => aTexts.Length > aIndex ? aTexts[aIndex].Trim() : string.Empty;

        private static Border Option(RadioButton aRadio, string aTitle, string aText)
        {
            var lCard = new Border
            {
                CornerRadius = new CornerRadius(8), BorderThickness = new Thickness(1),
                Padding = new Thickness(12, 10, 12, 10),
                Margin = new Thickness(0, 0, 0, 8), Cursor = Cursors.Hand
            };
            // SetResourceReference ties the brush to the named resource, so it follows a change of
            // that resource at run time.
            lCard.SetResourceReference(Border.BorderBrushProperty, "Border");

            var lGrid = new Grid();
            lGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = GridLength.Auto});
            lGrid.ColumnDefinitions.Add(new ColumnDefinition {Width = new GridLength(1, GridUnitType.Star)});
            aRadio.VerticalAlignment = VerticalAlignment.Top;
            aRadio.Margin = new Thickness(0, 2, 10, 0);
            lGrid.Children.Add(aRadio);

            var lText = new StackPanel();
            Grid.SetColumn(lText, 1);
            lText.Children.Add(new TextBlock {Text = aTitle, FontWeight = FontWeights.SemiBold, FontSize = 13});
            if (aText.Length > 0)
            {
                var lDesc = new TextBlock {Text = aText, TextWrapping = TextWrapping.Wrap,
                    FontSize = 12, Margin = new Thickness(0, 3, 0, 0)};
                lDesc.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
                lText.Children.Add(lDesc);
            }
            lGrid.Children.Add(lText);
            lCard.Child = lGrid;

            // One card = one decision: clicking the card selects its radio.
            void Paint() => lCard.SetResourceReference(Border.BackgroundProperty,
                aRadio.IsChecked == true ? "NavSelected" : "BgElev");
            lCard.MouseLeftButtonUp += (s, e) => aRadio.IsChecked = true;
            // Repainting on Unchecked as well as Checked matters: when the other card is chosen,
            // the group clears this radio and its background falls back to BgElev.
            aRadio.Checked += (s, e) => Paint();
            aRadio.Unchecked += (s, e) => Paint();
            // The first paint matches the radio's starting state, so the move card opens
            // highlighted.
            Paint();
            return lCard;
        }

        public static SaleStepDeletionChoice Ask(Window aOwner)
        {
            var lDialog = new SaleStepDeletionWindow(aOwner, T.Or(
                    "msgAskMoveOrInterruptAppointment",
                    "Op om 1 of meerdere verwijderde dagen zijn er nog afspraken ingepland.\nWilt u deze afspraken verplaatsen of onderbreken?|||")
                .Split('|'));
            return lDialog.ShowDialog() == true ? lDialog.Choice : SaleStepDeletionChoice.Cancel;
        }
    }
}
