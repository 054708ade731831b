using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Ctep;
using Drabezo.TorveNo.Logon;
using static System.Environment;

namespace TorveNo
{
    /// <summary>
    /// Zoekt een openstaand debet-verzoek en opent het kaartje van de terminal die het
    /// afhandelt. Is de <see cref="TerminalGateway"/> bezig, dan slaat deze het over.
    /// </summary>
    public sealed class TerminalBridge
    {
        /// <summary>
        /// One shared instance, so only one waiting card can be open at a time across all debit
        /// requests.
        /// </summary>
        public static TerminalBridge Instance { get; } = new TerminalBridge();

        private Window _card;

        private static ClientSettings Settings =>
            (App.Current as App)?.ClientSettings;

        private static ConnectedUser User =>
            (App.Current as App)?.ConnectedUser;

        /// <summary>
        /// Geconfigureerd als er een COM-poort of een IP-adres voor een terminal is ingesteld.
        /// </summary>
        public static bool Configured
        {
            get
            {
                ClientSettings lSettings = Settings;
                if (lSettings == null)
                    return false;
                try
                {
                    // Needs at least two non-blank characters in either the COM port or the
                    // terminal IP; a single character does not count as configured.
                    return (lSettings.ComPortBanksys ?? string.Empty).Trim().Length > 1
                           || (lSettings.BankTerminalIp ?? string.Empty).Trim().Length > 1;
                }
                catch { return false; }
            }
        }

        public bool Busy => _card != null;

        /// <summary>
        /// De sein kwam binnen: het eerste openstaande debet zoeken en afhandelen.
        /// </summary>
        public void HandleDebitRequest()
        {
            // Returns early while a card is open or the gateway is busy, so each debit is shown
            // once; closing the card calls this method again.
            if (_card != null || TerminalGateway.Busy)
                return;

            ConnectedUser lCU = User;
            ClientSettings lSettings = Settings;
            if (lCU?.CurrentClub == null || lSettings == null)
                return;

            Transaction lOpen;
            try
            {
                string lTermId = (lSettings.BanksysTerminalId ?? string.Empty).Trim();
                // With the multiclub parameter set to "1", club 0 is passed, which searches across
                // clubs instead of only the current one.
                int lClub = lCU.GetParameterValue("banksys_multiclub_pay", lCU.CurrentClub.Id) == "1"
                    ? 0
                    : lCU.CurrentClub.Id;
                // Only open debits from the last four hours (by the user's clock) for this
                // terminal id are considered.
                lOpen = lCU.TransactionFactory.FindOpen(lTermId, lClub, lCU.Now.AddHours(-4));
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("terminalbridge: open transactie zoeken mislukt: " + lEx.Message, "Terminal");
                return;
            }

            if (lOpen == null)
                return;

            // Geen gekozen toestel: het protocol uit de instelling volgen
            string lProtocol = (lSettings.BankTerminalProtocol ?? string.Empty).Trim().ToUpperInvariant();
            string lModel;
            switch (lProtocol)
            {
                case "PAX": lModel = "Pax"; break;
                case "ZVT": lModel = "ZVT"; break;
                case "CCV": lModel = "CCV"; break;
                default:
                    CtepTerminalInfo lTerminal = CtepHost.Instance.Terminal;
                    // With the C-TEP default, an unconnected terminal leaves the transaction open
                    // and unclaimed, so a later request can still pick it up.
                    if (!CtepHost.Instance.Connected)
                    {
                        DebugLog.Info("terminalbridge: C-TEP-terminal nog niet verbonden — transactie "
                                      + lOpen.Id + " blijft open", "Terminal");
                        return;
                    }
                    // Falls back to "C-TEP" as the model name when the connected terminal reports
                    // none.
                    lModel = string.IsNullOrEmpty(lTerminal?.Model) ? "C-TEP" : lTerminal.Model;
                    break;
            }

            // Opeisen vóór het kaartje opent, zodat geen tweede toestel dezelfde transactie oppakt
            bool lClaimed;
            try
            {
                // Claiming can lose the race to another machine; false means someone else took it,
                // and no card is opened.
                lClaimed = lCU.TransactionFactory.Claim(lOpen.Id, MachineName, lModel);
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("terminalbridge: transactie " + lOpen.Id + " opeisen mislukt: " + lEx.Message, "Terminal");
                return;
            }
            if (!lClaimed)
            {
                DebugLog.Info("terminalbridge: transactie " + lOpen.Id + " al genomen", "Terminal");
                return;
            }

            Window lCard;
            // The protocol is switched on twice, first for the model name before claiming, then
            // for the window after, so the claim is recorded before any window exists.
            switch (lProtocol)
            {
                case "PAX":
                    lCard = new PaxWaitWindow(lCU, lOpen.MemberId, lOpen.Amount, null) { ExistingTransactionId = lOpen.Id };
                    break;
                case "ZVT":
                    lCard = new ZvtWaitWindow(lCU, lOpen.MemberId, lOpen.Amount, null) { ExistingTransactionId = lOpen.Id };
                    break;
                case "CCV":
                    lCard = new CcvWaitWindow(lCU, lOpen.MemberId, lOpen.Amount) { ExistingTransactionId = lOpen.Id };
                    break;
                default:
                    lCard = new CtepWaitWindow(lCU, lOpen.MemberId, lOpen.Amount) { ExistingTransactionId = lOpen.Id };
                    break;
            }

            DebugLog.Info("terminalbridge: transactie " + lOpen.Id + " (" + Currency.Fmt(lOpen.Amount)
                          + " voor " + lOpen.SendFrom + ") via " + lModel, "Terminal");
            ShowCard(lCard, "Processing payment " + Currency.Fmt(lOpen.Amount) + " for [" + lOpen.SendFrom + "]");
        }

        /// <summary>
        /// Het kaartje rechtsonder als eigen venster tonen.
        /// </summary>
        private void ShowCard(Window aCard, string aTitle)
        {
            aCard.Title = aTitle;
            aCard.WindowState = WindowState.Normal;
            aCard.SizeToContent = SizeToContent.WidthAndHeight;
            aCard.WindowStartupLocation = WindowStartupLocation.Manual;
            aCard.ShowInTaskbar = true;
            aCard.Topmost = true;

            // Transparant: de schaduw-marge van de XAML wordt anders een zichtbare grijze rand
            // om het kaartje
            if (aCard.Content is System.Windows.Controls.Panel lPanel)
                lPanel.Background = System.Windows.Media.Brushes.Transparent;

            // Eerst buiten beeld opmeten, dan pas plaatsen: anders flitst het kaartje linksboven
            // en valt het pas later rechtsonder — dat oogt als slordig
            aCard.Left = -10000;
            // Positioned only after Loaded, once ActualWidth and ActualHeight are known: 24 px in
            // from the bottom-right corner of the work area.
            aCard.Loaded += (s, e) =>
            {
                Rect lArea = SystemParameters.WorkArea;
                aCard.Left = lArea.Right - aCard.ActualWidth - 24;
                aCard.Top = lArea.Bottom - aCard.ActualHeight - 24;
            };
            // Na het kaartje opnieuw een openstaand verzoek proberen op te halen
            aCard.Closed += (s, e) =>
            {
                // Cleared before the retry, otherwise HandleDebitRequest would see a card still
                // open and return.
                _card = null;
                HandleDebitRequest();
            };
            // Set before Show so a request arriving during showing is already blocked.
            _card = aCard;
            aCard.Show();
        }
    }
}
