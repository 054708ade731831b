/*
 * Builds the hardware settings window for this PC: a HardwarePanel inside a padded scroller, a
 * command bar with only a Close button, and a checkbox that stores this PC's terminal id as the
 * club parameter "mollie_terminal_id". The constructor records the club's saved id, the local id
 * and a serial-port snapshot as they are at open. The checkbox saves at once through
 * SaveClubWideTerminal. Closing asks for confirmation when the panel fails validation. Closed
 * saves the club terminal again if the local id changed, and reconnects the card readers if the
 * serial-port snapshot changed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /*
     * Het venster "Hardware" van deze pc, met het vinkje om de gekozen
     * terminal voor de hele club te gebruiken.
     */
    internal sealed class HardwareWindow : ConfigWindow
    {
        private readonly ConnectedUser     _user;
        private readonly HardwarePanel     _panel;
        private readonly CheckBox          _clubWide  = new CheckBox();
        /// <summary>
        /// Snapshot of the serial-port settings taken at open, compared again in
        /// ReconnectSerialPortsIfChanged; null means no reconnect is ever attempted.
        /// </summary>
        private readonly string            _serialPortsAtOpen;

        /// <summary>
        /// While true, SaveClubWideTerminal returns at once, so setting IsChecked from code does
        /// not write a parameter.
        /// </summary>
        private bool   _loadingClubWide;
        /// <summary>
        /// The club's terminal id as last read or successfully written; the Closed handler compares
        /// against it to avoid saving the same value twice.
        /// </summary>
        private string _clubMollieSaved;
        /// <summary>
        /// This PC's terminal id at open, used in the Closed handler to tell whether the user
        /// picked another terminal.
        /// </summary>
        private string _mollieAtOpen;

        public HardwareWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;

            string machine = MachineName();
            string title = T.Or("lblHardware", "Hardware") + (machine.Length > 0 ? " · " + machine : string.Empty);

            CouponScreenParts.InitWindow(this, aOwner, title, 940, 820, "Settings/preferences.ico");
            MinWidth  = 820;
            MinHeight = 520;

            // Het venster scrollt niet zelf: de inhoud krijgt hieronder een eigen scroller.
            ContentScrolls = false;

            // Param yields an empty string when the parameter is missing, so Length checks below
            // never meet null.
            _clubMollieSaved = Param("mollie_terminal_id");
            _mollieAtOpen    = CurrentMollieId();

            // "Gebruik deze terminal op alle pc's binnen deze club." Het vinkje kan
            // alleen als de club met Mollie verbonden is.
            bool connected = Param("mollie_refresh_token").Length > 0
                          || _clubMollieSaved.Length > 0;

            _clubWide.SetResourceReference(StyleProperty, "ExeCheckBox");
            _clubWide.Content     = T.Or("lblusesameterminal", "Gebruik deze terminal op alle pc's binnen deze club.");
            _loadingClubWide      = true;
            _clubWide.IsChecked   = _clubMollieSaved.Length > 0;
            _loadingClubWide      = false;
            // Enabled only when the club has a stored refresh token or already a saved terminal
            // id; otherwise the checkbox shows but cannot be changed.
            _clubWide.IsEnabled   = connected;
            _clubWide.Checked   += (s, e) => SaveClubWideTerminal();
            _clubWide.Unchecked += (s, e) => SaveClubWideTerminal();

            // The panel receives the saved club id and the checkbox itself, so it can place the
            // checkbox on a card.
            _panel = new HardwarePanel(_clubMollieSaved, _clubWide);

            CommandBar = BuildCommandBar();

            var scroll = new ScrollViewer
            {
                VerticalScrollBarVisibility   = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled,
                Focusable                     = false,
                Padding                       = new Thickness(16),
                Content                       = _panel
            };

            var body = new Border { Child = scroll };
            body.SetResourceReference(Border.BackgroundProperty, "CardGridHeader");
            Content = body;

            _serialPortsAtOpen = TorveNo.Helpers.CardReaders.SerialPortSnapshot(
                (Application.Current as App)?.ClientSettings);

            Closing += Window_Closing;
            Closed  += (s, e) =>
            {
                string now = CurrentMollieId();
                // Example: at open the local id and the club id are both "A", the box is checked,
                // and the user picks "B" in the panel; now is "B", which differs from both, so "B"
                // is saved for the whole club.
                if (_clubWide.IsChecked == true && now != _mollieAtOpen && now != _clubMollieSaved)
                {
                    SaveClubWideTerminal();
                }

                ReconnectSerialPortsIfChanged();
            };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The window template's own scroller gets no padding, because the content already sits
            // in a ScrollViewer with 16 of padding.
            if (GetTemplateChild("scroll") is ScrollViewer scroll) scroll.Padding = new Thickness(0);
        }

        private static string MachineName()
        {
            // Any failure just drops the " · machine" suffix from the title.
            try { return Environment.MachineName ?? string.Empty; } catch { return string.Empty; }
        }

        private Club Club          => _user.CurrentClub;
        /// <summary>
        /// Without a current club the lookup uses club id 0; a null result becomes an empty string.
        /// </summary>
        private string Param(string aName) => _user.GetParameterValue(aName, Club?.Id ?? 0) ?? string.Empty;
        private string Employee    => _user.CurrentEmployee?.FullName ?? string.Empty;

        private static string CurrentMollieId()
        {
            // Returns the trimmed local id, or an empty string when there is no App, no settings,
            // or an exception.
            try { return ((Application.Current as App)?.ClientSettings?.MollieTerminalId ?? string.Empty).Trim(); }
            catch { return string.Empty; }
        }

        /* ----- Onderkant ----- */

        private UIElement BuildCommandBar()
        {
            var close = new Button
            {
                Content = new TextBlock
                {
                    Text              = T.Or("btnClose", "Sluiten"),
                    VerticalAlignment = VerticalAlignment.Center
                }
            };
            close.SetResourceReference(StyleProperty, "ConfigPrimary");
            close.Click += (s, e) => Close();

            var note = ConfigCode.Note(T.Or("msgAllSavedAlready", "Alles is al bewaard"));
            note.VerticalAlignment = VerticalAlignment.Center;

            // There is no save button, because every change is written as it is made, as the note
            // says.
            return ClubRuleList.CommandBar(new UIElement[] { close }, new UIElement[] { note });
        }

        /* ----- Club-brede terminal ----- */

        private void SaveClubWideTerminal()
        {
            if (_loadingClubWide || Club == null) return;

            string id   = CurrentMollieId();
            // Unchecked, or checked with no local id, writes an empty string, which clears the
            // club-wide terminal; checked with local id "A" writes "A".
            string save = _clubWide.IsChecked == true && id.Length > 0 ? id : string.Empty;

            try
            {
                _user.Parameters.Update(save,
                                        "mollie_terminal_id",
                                        Employee,
                                        Club.Id);

                // Updated only after Update succeeds, so after a failure the old value stays and
                // the Closed check can try again.
                _clubMollieSaved = save;
                _user.RefreshMyTorveNo("PARAMETER");
                _user.Parameters.Refresh();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("hardware: club-brede terminal bewaren: " + ex.Message, "Settings");
                // Called from the Closed handler the window is no longer visible, so the warning
                // goes to the owner.
                MessageDialog.Warn(IsVisible ? (Window)this : Owner, ex.Message);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // A valid panel lets the close go ahead without asking.
            if (_panel.TryValidate(out FrameworkElement offending)) return;

            var keep = MessageDialog.Ask(this,
                T.Or("msgDeviceNotSetCloseAnyway",
                     "Een toestel is nog niet ingesteld en wordt niet bewaard. Toch sluiten?"));

            // Confirming closes anyway, and the device that is not set up is not stored.
            if (keep) return;

            // Otherwise the close is cancelled and the failing field is scrolled into view.
            e.Cancel = true;
            offending?.BringIntoView();
        }

        private void ReconnectSerialPortsIfChanged()
        {
            string now = TorveNo.Helpers.CardReaders.SerialPortSnapshot(
                (Application.Current as App)?.ClientSettings);

            // Nothing to do when no snapshot was taken or the port settings are the same.
            if (_serialPortsAtOpen == null || now == _serialPortsAtOpen) return;

            // The wait cursor covers the reconnect; finally restores it even when
            // ReconnectSerialPorts throws.
            Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
            try
            {
                TorveNo.Helpers.CardReaders.Instance.ReconnectSerialPorts(Owner);
            }
            catch (Exception ex)
            {
                DebugLog.Warn("hardware: poorten opnieuw verbinden: " + ex.Message, "Settings");
                MessageDialog.Warn(Owner,
                                   T.Or("lblHardware", "Hardware") + ": " + ex.Message);
            }
            finally
            {
                Mouse.OverrideCursor = null;
            }
        }
    }
}
