/*
 * Shows timestamped debug log lines in a rich text box, inside a control that a Popup can host.
 * AddLog splits the incoming text on newline characters and appends each piece to the end of the
 * document as a gray timestamp run, then the trimmed text, then a line break. The clear button
 * empties the document. The close button switches the client's debug mode off and then closes the
 * Popup stored in Tag.
 */
using Drabezo.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Views
{
    public partial class DebugUserControl : BaseUserControl
    {
        #region [ Constructor ]

        public DebugUserControl()
        {
            InitializeComponent();
        }
        #endregion

        #region [ Public ]

        /// <summary>
        /// Overload that passes gray as the color.
        /// </summary>
        public void AddLog(string aText)
        {
            AddLog(aText, System.Drawing.Color.Gray);
        }

        public void AddLog(string aText, System.Drawing.Color aColor)
        {
            // Any exception while appending is swallowed, so a failing log call never reaches the
            // caller.
            try
            {
                string logMsg = string.Empty;
                // Each piece between '\n' characters gets its own timestamp. For example, "a\r\nb"
                // splits into "a\r" and "b", and Trim later removes the trailing carriage return.
                // An empty string still yields one entry: a timestamp with no text.
                foreach (string item in aText.Split('\n'))
                {
                    txtLogging.CaretPosition = txtLogging.Document.ContentEnd;
                    string currentText = new TextRange(txtLogging.Document.ContentStart, txtLogging.Document.ContentEnd).Text;
                    // Two-digit day, month and four-digit year, then hours, minutes, seconds and
                    // milliseconds separated by colons, followed by one space before the message.
                    logMsg = System.DateTime.Now.ToString("dd-MM-yyyy HH:mm:ss:fff") + " ";
                    {
                        // A TextRange from ContentEnd to ContentEnd is empty, so setting its Text
                        // inserts at the document end, and ApplyPropertyValue then colors only
                        // that inserted timestamp.
                        new TextRange(txtLogging.Document.ContentEnd, txtLogging.Document.ContentEnd) { Text = logMsg }
                            .ApplyPropertyValue(TextElement.ForegroundProperty, new SolidColorBrush(Colors.Gray));
                    }
                    txtLogging.CaretPosition = txtLogging.Document.ContentEnd;
                    // The message text goes in right after the timestamp, with no foreground set
                    // on it here.
                    logMsg = item.Trim();
                    { new TextRange(txtLogging.Document.ContentEnd, txtLogging.Document.ContentEnd) { Text = logMsg }; }
                    txtLogging.CaretPosition = txtLogging.Document.ContentEnd;
                    { new TextRange(txtLogging.Document.ContentEnd, txtLogging.Document.ContentEnd) { Text = Environment.NewLine }; }
                }
            }
            catch { }
        }
        #endregion

        #region [ Events ]
        private void btnClose_Click(object sender, EventArgs e)
        {

        }

        private void lblStart_Click(object sender, EventArgs e)
        {

        }

        private void btnOnTop_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Gives the focused TextBox a light gray border; senders that are not a TextBox are
        /// ignored.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.BorderBrush = new SolidColorBrush(Colors.LightGray);
            }
        }

        #endregion
        /// <summary>
        /// Debug mode is turned off before the Popup lookup, so the setting changes even when Tag
        /// holds no Popup.
        /// </summary>
        private void btnClose_Click_1(object sender, RoutedEventArgs e)
        {
            try
            {
                ((App)Application.Current).ClubLogon.ClientSettings.DebugMode = Drabezo.TorveNo.Logon.DebugModeType.Off;
                if (this.Tag != null)
                {
                    Popup popup = this.Tag as Popup;
                    if (popup != null) { popup.IsOpen = false; }
                }
            }
            catch(Exception ex)
            {
                HandleGeneralError(ex, nameof(btnClose_Click_1));
            }
        }

        private void txtLogging_GotFocus(object sender, RoutedEventArgs e)
        {
            try { } catch(Exception ex) { HandleGeneralError(ex, nameof(txtLogging_GotFocus)); }
        }

        /// <summary>
        /// Removes every block from the log document, so later AddLog calls start from an empty
        /// body.
        /// </summary>
        private void btnClear_Click(object sender, RoutedEventArgs e)
        {
            try { txtLogging.Document.Blocks.Clear(); } catch(Exception ex) { HandleGeneralError(ex, nameof(btnClear_Click)); }
        }
    }
}
