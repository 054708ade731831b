using System;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
    //gekleurd kiesdialoogvenster: keuze uit een aantal opties ("Opsplitsen", "Kopie",...)
    //gewoon het bestaande Card-dialoogstyle, enkel met een opgegeven (vertaalbare) titel/tekst
    public sealed class CommandLinkWindow : CardWindow
    {
        /// <summary>
        /// Stays -1 unless a choice button is clicked, so closing the dialog any other way makes
        /// Ask return -1.
        /// </summary>
        private int _choice = -1;

        private CommandLinkWindow(Window aOwner, string aTitle, string aSubtitle, string aText, string[] aChoices)
            : base(aOwner, aTitle, aSubtitle, null, 64, 64, 480)
        {
            StackPanel attStack = new StackPanel();

            if (!string.IsNullOrEmpty(aText))
            {
                TextBlock att = new TextBlock { Text = aText, TextWrapping = TextWrapping.Wrap, FontSize = 12.5, Margin = new Thickness(0, 0, 0, 12) };
                att.SetResourceReference(TextBlock.ForegroundProperty, "Text2");
                attStack.Children.Add(att);
            }

            for (int i = 0; i < aChoices.Length; i++) attStack.Children.Add(Choice(aChoices[i], i));

            Body = attStack;
        }

        private Button Choice(string aText, int aIndex)
        {
            // A literal backslash-n from a translation counts as a line break; only the first
            // break splits, so the title is the first line and everything after it is the
            // description.
            string[] attLines = (aText ?? string.Empty).Replace("\\n", "\n").Split(new[] { '\n' }, 2);

            StackPanel attSp = new StackPanel { Margin = new Thickness(4, 6, 4, 6) }; //marge tezelf: padding zou de grootte van de knop beinvloeden
            attSp.Children.Add(new TextBlock { Text = attLines[0].Trim(), FontWeight = FontWeights.SemiBold, FontSize = 13 });

            if (attLines.Length > 1)
            {
                TextBlock attDesc = new TextBlock { Text = attLines[1].Trim(), FontSize = 11.5, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 2, 0, 0) };
                attDesc.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
                attSp.Children.Add(attDesc);
            }

            Button b = new Button
            {
                Content = attSp,
                HorizontalContentAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(0, 0, 0, 8),
                Padding = new Thickness(12, 4, 12, 4)
            };
            b.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
            b.Height = double.NaN; //auto: volgens inhoud, niet de vaste hoogte van een knop

            //de tekst leeft samen met de knop: wikkelt altijd op de beschikbare breedte (ook na het verslepen van de dialoog) en omvat zo met de werkelijke hoogte
            b.SizeChanged += delegate { attSp.Width = Math.Max(0, b.ActualWidth - 34); }; //- padding + randen
            // The index is captured per button, so the returned value is the position of the
            // choice in the array passed to Ask.
            b.Click += delegate { _choice = aIndex; DialogResult = true; };
            return b;
        }

        //0-based keuze (eerste optie=0, tweede=1,...); -1 als er niets gekozen werd
        public static int Ask(Window aOwner, string aTitle, string aSubtitle, string aText, params string[] aChoices)
        {
            CommandLinkWindow attWin = new CommandLinkWindow(aOwner, aTitle, aSubtitle, aText, aChoices);
            attWin.ShowDialog();
            return attWin._choice;
        }
    }
}
