/*
 * Builds and shows a modal dialog, entirely in code, for the order board's workstation settings:
 * one switch per active sales order status, and a number box for how many days closed orders stay
 * visible. The switches start from the hidden-status list stored in ClientSettings. Save writes
 * the ids of unchecked statuses back as a comma-separated list, together with the clamped day
 * count. Edit is the entry point: it builds the dialog, blocks until it closes, and returns true
 * only when Save ran to its end without an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// Instellingen van het orderbord: welke statusgroepen getoond worden, en hoeveel dagen
    /// afgesloten orders maximaal terugkomen. Opgeslagen in Settings (per werkstation).
    /// </summary>
    public sealed class OrdersDashboardSettingsWindow : ConfigWindow
    {
        /// <summary>
        /// Upper bound for the day count. With MaxLength 4 a user can type 9999, which Days clamps
        /// to 1000.
        /// </summary>
        private const int MaxDays = 1000;

        private readonly ClientSettings _settings;
        private readonly System.Windows.Controls.TextBox _days;
        /// <summary>
        /// Only a successful Save sets this flag. Edit returns it, so Cancel, Escape or closing the
        /// window all give false.
        /// </summary>
        private bool _saved;
        /// <summary>
        /// Keyed by status id; Save reads these switches to decide which statuses are hidden.
        /// </summary>
        private readonly Dictionary<int, System.Windows.Controls.CheckBox> _switches = new Dictionary<int, System.Windows.Controls.CheckBox>();

        private OrdersDashboardSettingsWindow(Window aOwner, ConnectedUser aUser, ClientSettings aSettings)
        {
            _settings = aSettings;
            Owner = aOwner;
            Title = T.Or("lblOrderBoardSettings", "Instellingen orderbord");
            Width = 440; MinWidth = 380;
            SizeToContent = SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;

            Button lSave = new Button { ToolTip = "Ctrl+S" };
            lSave.SetResourceReference(StyleProperty, "ConfigPrimary");
            lSave.Content = new System.Windows.Controls.TextBlock { Text = T.Or("btnSaveAndClose", "Opslaan en sluiten") };
            lSave.Click += (s, e) => Save();
            Button lCancel = new Button { Content = T.Or("btnNeoCancel", "Annuleren") };
            lCancel.SetResourceReference(StyleProperty, "ConfigButton");
            lCancel.Click += (s, e) => Close();
            CommandBar = new StackPanel { Orientation = Orientation.Horizontal, Children = { lSave, lCancel } };
            // SaveRequested from the base window runs the same Save as the button.
            SaveRequested += Save;
            // Escape is marked handled before the window closes, so the key goes no further.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };

            StackPanel lPanel = new StackPanel { Margin = new Thickness(4, 0, 4, 4) };
            lPanel.Children.Add(Muted(T.Or("lblOnlyThisPc", "Enkel deze pc."), new Thickness(0, 0, 0, 12)));

            TextBlock lH1 = new TextBlock { Text = T.Or("lblShowColumns", "Kolommen tonen"), FontSize = 12.5, FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 0, 0, 6) };
            lH1.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
            lPanel.Children.Add(lH1);

            // A status is switched on unless its id is in the stored hidden list, so a status that
            // is not in that list shows up checked.
            HashSet<int> lHidden = OrdersDashboardViewModel.HiddenStatuses(aSettings);
            foreach (SalesOrderStatus lStatus in OrdersDashboardViewModel.ActiveStatuses(aUser))
            {
                CheckBox lSwitch = new CheckBox { IsChecked = !lHidden.Contains(lStatus.Id), VerticalAlignment = VerticalAlignment.Center };
                lSwitch.SetResourceReference(StyleProperty, "ConfigSwitch");
                AutomationProperties.SetName(lSwitch, lStatus.Description);

                DockPanel lRow = new DockPanel { Height = 38, Background = Brushes.Transparent, Cursor = Cursors.Hand };
                DockPanel.SetDock(lSwitch, Dock.Right);
                lRow.Children.Add(lSwitch);
                Ellipse lDot = new Ellipse { Width = 10, Height = 10, Fill = SalesOrderColors.Of(lStatus), VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(2, 0, 10, 0) };
                DockPanel.SetDock(lDot, Dock.Left);
                lRow.Children.Add(lDot);
                TextBlock lLabel = new TextBlock { Text = lStatus.Description, FontSize = 13, VerticalAlignment = VerticalAlignment.Center, TextTrimming = TextTrimming.CharacterEllipsis };
                lLabel.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");
                lRow.Children.Add(lLabel);
                // Clicking anywhere on the row toggles the switch. A click on the switch itself
                // already toggles it, so the row skips that case; otherwise the two toggles would
                // cancel out.
                lRow.MouseLeftButtonUp += (s, e) => { if (!lSwitch.IsMouseOver) lSwitch.IsChecked = !lSwitch.IsChecked.GetValueOrDefault(); };

                lPanel.Children.Add(lRow);
                // The indexer is used rather than Add, so a repeated status id keeps the last
                // switch instead of throwing.
                _switches[lStatus.Id] = lSwitch;
            }

            int lDays = 0;
            // If reading the setting fails, the value stays 0, which the tooltip presents as no
            // limit.
            try { lDays = aSettings.OrdersDashboardClosedDays; } catch { }
            // Clamp keeps a stored value outside the range from showing as it is: -5 shows as 0
            // and 5000 as 1000.
            _days = new System.Windows.Controls.TextBox { Width = 56, Margin = new Thickness(0, 0, 10, 0), MaxLength = 4, Text = Clamp(lDays).ToString(), VerticalAlignment = VerticalAlignment.Center, TextAlignment = TextAlignment.Right, ToolTip = T.Or("lblZeroIsNoLimit", "0 = geen limiet") };
            _days.SetResourceReference(StyleProperty, "ExeTextBox");
            // Only digit input gets through, so no sign or separator can be typed. Days treats any
            // text that does not parse as 0.
            _days.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
            _days.PreviewKeyDown += (s, e) =>
            {
                // Up and Down step the value by one within 0 to 1000; for example, Down at 0 gives
                // Clamp(-1) = 0.
                if (e.Key == Key.Up) { _days.Text = Clamp(Days + 1).ToString(); e.Handled = true; }
                else if (e.Key == Key.Down) { _days.Text = Clamp(Days - 1).ToString(); e.Handled = true; }
            };
            TextBlock lH2 = new TextBlock { Text = T.Or("lblcloseddaysshown", "dagen dat een afgesloten order getoond wordt"), FontSize = 12.5, VerticalAlignment = VerticalAlignment.Center, TextWrapping = TextWrapping.Wrap };
            lH2.SetResourceReference(TextBlock.ForegroundProperty, "CardGridText");

            DockPanel lRowDays = new DockPanel { Margin = new Thickness(0, 16, 0, 0) };
            DockPanel.SetDock(_days, Dock.Left);
            lRowDays.Children.Add(_days);
            lRowDays.Children.Add(lH2);
            lPanel.Children.Add(lRowDays);

            Content = lPanel;
        }

        private static TextBlock Muted(string aText, Thickness aMargin)
        {
            TextBlock l = new TextBlock { Text = aText, FontSize = 12, Margin = aMargin, TextWrapping = TextWrapping.Wrap };
            l.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            return l;
        }

        /// <summary>
        /// Limits d to 0..MaxDays: Clamp(1200) = 1000 and Clamp(-3) = 0.
        /// </summary>
        private static int Clamp(int d) => Math.Max(0, Math.Min(MaxDays, d));

        /// <summary>
        /// Empty or unparsable text counts as 0, which means no limit.
        /// </summary>
        private int Days => int.TryParse(_days.Text, out int lDays) ? Clamp(lDays) : 0;

        private void Save()
        {
            try
            {
                // Stores the ids of unchecked switches joined by commas, for example "3,7". With
                // every switch on it stores an empty string. HiddenStatuses in the view model
                // parses this format back.
                _settings.OrdersDashboardHiddenStatuses = string.Join(",", _switches.Where(kv => !kv.Value.IsChecked.GetValueOrDefault()).Select(kv => kv.Key.ToString()));
                _settings.OrdersDashboardClosedDays = Days;
                // The flag is set before Close, so Edit sees true when it reads it after
                // ShowDialog returns.
                _saved = true;
                Close();
            }
            catch (Exception lEx)
            {
                // If a write throws, the dialog stays open and shows the message. If the first
                // assignment succeeded before the failure, the hidden-status list is already
                // stored.
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        public static bool Edit(Window aOwner, ConnectedUser aUser, ClientSettings aSettings)
        {
            // Without a user or settings no dialog opens and the result is false.
            if (aUser == null || aSettings == null)
                return false;
            OrdersDashboardSettingsWindow lDialog = new OrdersDashboardSettingsWindow(aOwner, aUser, aSettings);
            lDialog.ShowDialog();
            return lDialog._saved;
        }
    }
}
