using System;
using System.Windows;
using System.Windows.Controls;

namespace TorveNo
{
    /// <summary>
    /// The error dialog of ErrorReporter: the message, the error text, the full report behind an expander, a choice to
    /// send the report to support and, for an unhandled error, a choice to end the program. A plain Window, so it can
    /// still show when the application's resources or the logon are what failed.
    /// </summary>
    public sealed class ErrorWindow : Window
    {
        private readonly CheckBox _send = new CheckBox { Margin = new Thickness(0, 10, 0, 0) };
        private bool _end;

        private ErrorWindow(string aTitle, string aMessage, string aError, string aReport, string aSendText, bool aMayEnd)
        {
            Title = aTitle;
            Width = 520;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;

            StackPanel lBody = new StackPanel { Margin = new Thickness(18) };
            lBody.Children.Add(new TextBlock { Text = aMessage, FontSize = 15, FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap });
            lBody.Children.Add(new TextBlock { Text = aError, Margin = new Thickness(0, 8, 0, 0), TextWrapping = TextWrapping.Wrap });
            lBody.Children.Add(new Expander
            {
                Header = T.Or("lblDetails", "Details"),
                Margin = new Thickness(0, 10, 0, 0),
                Content = new TextBox
                {
                    Text = aReport,
                    IsReadOnly = true,
                    Height = 180,
                    FontFamily = new System.Windows.Media.FontFamily("Consolas"),
                    VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                    HorizontalScrollBarVisibility = ScrollBarVisibility.Auto
                }
            });
            _send.Content = aSendText;
            _send.IsChecked = true;
            lBody.Children.Add(_send);

            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 16, 0, 0) };
            if (aMayEnd)
            {
                Button lEnd = new Button { Content = T.Or("btnCloseProgram", "Programma afsluiten"), Padding = new Thickness(12, 4, 12, 4), Margin = new Thickness(0, 0, 8, 0) };
                lEnd.Click += (s, e) => { _end = true; DialogResult = true; };
                lButtons.Children.Add(lEnd);
            }
            Button lOk = new Button { Content = aMayEnd ? T.Or("btnContinue", "Verder werken") : "OK", Padding = new Thickness(12, 4, 12, 4), IsDefault = true, IsCancel = true };
            lOk.Click += (s, e) => DialogResult = true;
            lButtons.Children.Add(lOk);
            lBody.Children.Add(lButtons);
            Content = lBody;
        }

        /// <summary>
        /// Shows the error modally. aSend tells whether the user asks to send the report; the result is true when the
        /// user chose to end the program (only offered when aMayEnd).
        /// </summary>
        public static bool Show(Window aOwner, string aTitle, string aMessage, string aError, string aReport, string aSendText, bool aMayEnd, out bool aSend)
        {
            ErrorWindow lWindow = new ErrorWindow(aTitle, aMessage, aError, aReport, aSendText, aMayEnd);
            if (aOwner != null && aOwner.IsVisible) lWindow.Owner = aOwner;
            else lWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            lWindow.ShowDialog();
            aSend = lWindow._send.IsChecked == true;
            return lWindow._end;
        }
    }
}
