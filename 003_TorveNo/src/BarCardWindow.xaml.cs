/*
 * A card dialog: the caller sets the title, icon and optional subtitle, puts its content into
 * Body, then adds footer buttons whose clicks run the given actions. Escape and the close button
 * both end the dialog with a false result. Footer buttons line up left to right, one grid column
 * per button, in the order they are added.
 */
using System;
using MahApps.Metro.IconPacks;
using System.Windows;
using System.Windows.Media;

namespace TorveNo
{
    public partial class BarCardWindow
    {
        public BarCardWindow(Window aOwner, string aTitle, PackIconLucideKind aIcon, string aSubtitle = null)
        {
            this.InitializeComponent();
            this.Owner = aOwner;
            this.lblTitle.Text = aTitle;
            this.icon.Kind = aIcon;
            // The subtitle is only made visible when there is text; otherwise it keeps the
            // visibility set in the markup.
            if (!string.IsNullOrEmpty(aSubtitle))
            {
                this.lblSubtitle.Text = aSubtitle;
                this.lblSubtitle.Visibility = Visibility.Visible;
            }

            // Escape is caught in the preview pass and marked handled, so focused controls inside
            // the body never see it.
            this.PreviewKeyDown += (s, e) =>
                                       {
                                           if (e.Key == System.Windows.Input.Key.Escape)
                                           {
                                               this.DialogResult = false;
                                               e.Handled = true;
                                           }
                                       };
        }

        public object Body
        {
            get { return this.body.Content; }
            set { this.body.Content = value; }
        }

        /// <summary>Adds a button at the bottom, an accent button takes the remaining width.</summary>
        public System.Windows.Controls.Button AddButton(string aText, bool aAccent, Action aClick)
        {
            System.Windows.Controls.Button button = new System.Windows.Controls.Button
                                                        {
                                                            Content = aText,
                                                            Style = (Style)this.FindResource(aAccent ? "ExeAccentButton" : "ExeCancelButton"),
                                                            Height = 52,
                                                            MinWidth = 130,
                                                            FontSize = 15,
                                                            Margin = new Thickness(this.footer.Children.Count > 0 ? 10 : 0, 0, 0, 0),
                                                            IsDefault = aAccent
                                                        };
            button.Click += (s, e) => aClick();
            // One column is added per child, so Children.Count is the new column's index: with two
            // buttons there, the third goes in column 2. An accent column takes the leftover
            // width.
            this.footer.ColumnDefinitions.Add(new System.Windows.Controls.ColumnDefinition { Width = aAccent ? new GridLength(1, GridUnitType.Star) : GridLength.Auto });
            System.Windows.Controls.Grid.SetColumn(button, this.footer.Children.Count);
            this.footer.Children.Add(button);
            return button;
        }

        public System.Windows.Controls.Button AddLink(string aText, Action aClick)
        {
            System.Windows.Controls.Button button = this.AddButton(aText, false, aClick);
            button.Style = (Style)this.FindResource("ExeCancelButton");
            // The foreground is a resource reference to "Bad", so it follows the resource if that
            // changes.
            button.SetResourceReference(System.Windows.Controls.Control.ForegroundProperty, "Bad");
            return button;
        }

        public void HideClose() { this.btnClose.Visibility = Visibility.Collapsed; }

        public void SetIconColors(Brush aBack, Brush aFore)
        {
            // The icon box shows only once colours are set.
            this.iconBox.Visibility = Visibility.Visible;
            this.iconBox.Background = aBack;
            this.icon.Foreground = aFore;
        }

        private void Close_Click(object sender, RoutedEventArgs e) { this.DialogResult = false; }
    }
}
