/*
 * Lets staff stop a membership line only once a stop request is signed, or, as an exception, with
 * a mandatory reason. It also holds a small static class that signals changes. Ask shows the
 * window modally, and on Loaded the line's open request from OpenFor is displayed. The user can
 * have the member sign on site in an embedded WebView2 that a two-second timer polls, send the
 * form by e-mail, or open the override reason box. RefreshStop keeps the stop button enabled only
 * for a signed request or a filled-in reason. Stop sets Result and closes, and Ask returns that
 * Result. MemberFileSignals raises per-kind change events, each paired with a counter that it
 * increments first.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Threading;
using Drabezo.Utilities.General;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.BusinessLayer.Forms;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace TorveNo
{
    /// <summary>Stopzetting van een lidmaatschap laten ondertekenen: ter plaatse in een ingebed webformulier
    /// of door het formulier per e-mail naar het lid te sturen.</summary>
    internal sealed class StopSignatureWindow : ConfigWindow
    {
        private readonly ConnectedUser _user;
        private readonly MemberSubscription _line;
        private readonly DateTime _stopDate;
        private readonly string _employee;
        private readonly MembershipStopSignature _signature;
        private readonly FormRecord _form;            // stopformulier van het regelabonnement (null = niet gepubliceerd)
        /// <summary>
        /// The request currently shown; ShowState and StartDeskAsync replace it, and IsSigned and
        /// the poll timer read it.
        /// </summary>
        private MembershipStopRequest _request;
        private WebView2 _web;                        // zelfde control voor elke volgende aanmaak
        /// <summary>
        /// Created on the first StartPolling call only, then stopped once a signature is seen or
        /// when the window closes.
        /// </summary>
        private DispatcherTimer _poll;

        /// <summary>Het ondertekende of goedgekeurde verzoek; null wanneer het venster zonder stopzetting werd gesloten.</summary>
        public MembershipStopRequest Result { get; private set; }

        /// <summary>Toont het venster modaal en geeft het verzoek terug waarmee de stopzetting mag doorgaan, of null.</summary>
        public static MembershipStopRequest Ask(Window aOwner, ConnectedUser aUser, Member aMember, MemberSubscription aLine,
            DateTime aStopDate, string aEmployee)
        {
            // ShowDialog blocks until the window closes, so Result stays null unless Stop assigned
            // it first, for example after Escape or Cancel.
            StopSignatureWindow lDlg = new StopSignatureWindow(aOwner, aUser, aMember, aLine, aStopDate, aEmployee);
            lDlg.ShowDialog();
            return lDlg.Result;
        }

        /// <summary>
        /// Stays collapsed until ShowStatus receives non-empty text.
        /// </summary>
        private readonly TextBlock _status = new TextBlock { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 12), Visibility = Visibility.Collapsed };
        private readonly StackPanel _choice = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 0, 0, 12) };
        /// <summary>
        /// Holds the WebView2 as its child and stays collapsed until on-site signing starts.
        /// </summary>
        private readonly Border _webHost = new Border { Height = 520, Margin = new Thickness(0, 0, 0, 12), Visibility = Visibility.Collapsed,
            CornerRadius = new CornerRadius(6), BorderThickness = new Thickness(1) };
        private readonly TextBlock _overrideLink = new TextBlock { Margin = new Thickness(0, 4, 0, 0) };
        /// <summary>
        /// Its visibility doubles as the override switch, because RefreshStop only accepts a reason
        /// while this box is visible.
        /// </summary>
        private readonly StackPanel _reasonBox = new StackPanel { Visibility = Visibility.Collapsed, Margin = new Thickness(0, 6, 0, 0) };
        private readonly TextBox _reason = new TextBox { MaxLength = 500, Height = 72, AcceptsReturn = true,
            TextWrapping = TextWrapping.Wrap, VerticalScrollBarVisibility = ScrollBarVisibility.Auto };
        /// <summary>
        /// Starts disabled in BuildCommandBar, and only RefreshStop enables it.
        /// </summary>
        private readonly Button _stop = new Button();

        private StopSignatureWindow(Window aOwner, ConnectedUser aUser, Member aMember, MemberSubscription aLine,
            DateTime aStopDate, string aEmployee)
        {
            _user = aUser;
            _line = aLine;
            // The time part is dropped, so the end date shown and the date passed to Create and
            // CheckStop are the same midnight value.
            _stopDate = aStopDate.Date;
            _employee = aEmployee;
            _signature = new MembershipStopSignature(aUser);
            // When this is null, ShowState offers only the override path.
            _form = _signature.StopFormFor(aLine);

            Owner = aOwner;
            Title = MemberHeader.WindowTitle(T.Or("lblEndMembership", "Lidmaatschap stopzetten"), aMember?.FullName ?? string.Empty);
            Width = 760; Height = 860; MinWidth = 560; MinHeight = 480;
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            // Any failure loading the icon is swallowed, so the window still opens without it.
            try { Icon = AppIcons.Source("CheckIn/stop_icon.png", null); } catch { }
            CommandBar = BuildCommandBar();

            StackPanel lPanel = new StackPanel();
            lPanel.Children.Add(new MemberHeader { FullName = aMember?.FullName ?? string.Empty, MemberId = aLine.MemberId,
                Margin = new Thickness(0, 0, 0, 12) });
            TextBlock lWhich = new TextBlock { Text = (aLine.Subscription?.Description ?? string.Empty) + " · "
                + T.Or("lblenddate", "Einddatum") + " " + _stopDate.ToString("dd/MM/yyyy"),
                FontWeight = FontWeights.SemiBold, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 4) };
            lPanel.Children.Add(lWhich);
            TextBlock lExplain = new TextBlock { Text = T.Or("msgStopSignatureNeeded",
                    "Voor dit lidmaatschap moet het lid de stopzetting ondertekenen."),
                TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 12) };
            lExplain.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lPanel.Children.Add(lExplain);
            lPanel.Children.Add(_status);

            Button lDesk = ChoiceButton(T.Or("btnStopSignOnSite", "Ter plaatse laten ondertekenen"), "btnStopSignOnSite");
            // The button is passed along so StartDeskAsync can disable it while working and
            // re-enable it after a failure.
            lDesk.Click += async (s, e) => await StartDeskAsync(lDesk);
            Button lEmail = ChoiceButton(T.Or("btnStopSendToMember", "Naar lid versturen"), "btnStopSendToMember");
            lEmail.Click += (s, e) => SendToMember();
            _choice.Children.Add(lDesk);
            _choice.Children.Add(lEmail);
            lPanel.Children.Add(_choice);

            _webHost.SetResourceReference(Border.BorderBrushProperty, "ExeCardBorder");
            lPanel.Children.Add(_webHost);

            // Uitzondering: zonder handtekening stopzetten met een verplichte reden
            Hyperlink lOverride = new Hyperlink(new Run(T.Or("btnStopWithoutSignature", "Toch stopzetten zonder handtekening")));
            lOverride.SetResourceReference(TextElement.ForegroundProperty, "BadText");
            lOverride.Click += (s, e) =>
            {
                // Clicking the link toggles the reason box, so hiding it again disables stopping
                // even if a reason is still typed.
                _reasonBox.Visibility = _reasonBox.Visibility == Visibility.Visible ? Visibility.Collapsed : Visibility.Visible;
                if (_reasonBox.Visibility == Visibility.Visible) _reason.Focus();
                RefreshStop();
            };
            _overrideLink.Inlines.Add(lOverride);
            lPanel.Children.Add(_overrideLink);
            _reason.SetResourceReference(StyleProperty, "ConfigArea");
            AutomationProperties.SetAutomationId(_reason, "txtStopOverrideReason");
            // Each edit re-evaluates the stop button, so clearing the text disables it
            // immediately.
            _reason.TextChanged += (s, e) => RefreshStop();
            _reasonBox.Children.Add(new TextBlock { Text = T.Or("lblStopOverrideReason", "Reden (verplicht, komt in de historiek)"),
                FontWeight = FontWeights.SemiBold, Margin = new Thickness(0, 0, 0, 4) });
            _reasonBox.Children.Add(_reason);
            lPanel.Children.Add(_reasonBox);

            // Scrolling comes from the ScrollViewer set next, with horizontal scrolling disabled
            // so long texts wrap instead.
            ContentScrolls = false;
            Content = new ScrollViewer { VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
                HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled, Focusable = false, Content = lPanel };
            // Stop checks the button's IsEnabled itself, so this route cannot stop a line that the
            // button would refuse.
            SaveRequested += Stop;
            // Escape closes without setting Result, which makes Ask return null.
            PreviewKeyDown += (_, lEv) => { if (lEv.Key == System.Windows.Input.Key.Escape) { lEv.Handled = true; Close(); } };
            // Loading the open request at this point shows an earlier signature or e-mail right
            // away, and RefreshStop may enable stopping at once.
            Loaded += (s, e) => ShowState(_signature.OpenFor(_line.Id));
        }

        private Button ChoiceButton(string aText, string aId)
        {
            Button lButton = new Button { Content = new TextBlock { Text = aText }, Margin = new Thickness(0, 0, 8, 0) };
            lButton.SetResourceReference(StyleProperty, "ConfigButton");
            AutomationProperties.SetAutomationId(lButton, aId);
            return lButton;
        }

        private UIElement BuildCommandBar()
        {
            StackPanel lBar = new StackPanel { Orientation = Orientation.Horizontal };
            _stop.Content = new TextBlock { Text = T.Or("btnstopsubscription", "Lidmaatschap stopzetten") };
            _stop.SetResourceReference(StyleProperty, "ConfigPrimary");
            AutomationProperties.SetAutomationId(_stop, "btnStop");
            _stop.IsEnabled = false;
            _stop.Click += (s, e) => Stop();
            lBar.Children.Add(_stop);
            Button lCancel = new Button { Content = new TextBlock { Text = T.Or("btnCancel", "Annuleren") }, IsCancel = true };
            lCancel.SetResourceReference(StyleProperty, "ConfigButton");
            AutomationProperties.SetAutomationId(lCancel, "btnCancel");
            lCancel.Click += (s, e) => Close();
            lBar.Children.Add(lCancel);
            return lBar;
        }

        /// <summary>
        /// A status of 1 counts as signed, both here and in the poll timer.
        /// </summary>
        private bool IsSigned => _request != null && _request.Status == 1;

        /// <summary>Toont de toestand van het open verzoek: ondertekend, per e-mail verstuurd of geen
        /// gepubliceerd stopformulier.</summary>
        private void ShowState(MembershipStopRequest aOpen)
        {
            _request = aOpen;
            // A signed request ends the choice, so both signing buttons and the override are
            // hidden.
            if (IsSigned)
            {
                ShowStatus(T.Get("msgStopSignedOn", _request.SignedOn?.ToString("dd/MM/yyyy HH:mm") ?? string.Empty,
                    _request.StopDate.ToString("dd/MM/yyyy"), ""), true);
                _choice.Visibility = _reasonBox.Visibility = _overrideLink.Visibility = Visibility.Collapsed;
            }
            else if (_request != null && _request.Channel == "email" && _request.SentOn.HasValue)
                ShowStatus(T.Get("msgStopSignatureSent", _request.SentTo ?? string.Empty,
                    _request.SentOn.Value.ToString("dd/MM/yyyy HH:mm"), _request.StopDate.ToString("dd/MM/yyyy")), false);
            // Without a published form, only the override remains. This message overwrites a
            // "sent" message shown just above it.
            if (_form == null && !IsSigned)
            {
                _choice.Visibility = Visibility.Collapsed;
                _reasonBox.Visibility = Visibility.Visible;   // de override is de enige uitweg
                ShowStatus(T.Or("msgStopFormUnavailable",
                    "Het stopformulier van dit abonnement is niet gepubliceerd."), false);
            }
            // Runs on every path, so the button matches the request that was just shown.
            RefreshStop();
        }

        private void ShowStatus(string aText, bool aGood)
        {
            _status.Text = aText;
            _status.SetResourceReference(TextBlock.ForegroundProperty, aGood ? "GoodText" : "WarnText");
            // Empty text hides the status line instead of leaving a blank gap.
            _status.Visibility = String.IsNullOrEmpty(aText) ? Visibility.Collapsed : Visibility.Visible;
        }

        private void RefreshStop()
        {
            // A reason counts only when the box is visible and its trimmed text is non-empty, so "
            // " keeps the button disabled.
            bool lReasonOk = _reasonBox.Visibility == Visibility.Visible && (_reason.Text ?? string.Empty).Trim().Length > 0;
            _stop.IsEnabled = IsSigned || lReasonOk;
        }

        private async Task StartDeskAsync(Button aButton)
        {
            aButton.IsEnabled = false;
            try
            {
                // A request on the "desk" channel is created before the browser is prepared. A
                // retry after a failure calls Create again.
                _request = _signature.Create(_line, _form, _stopDate, "desk", _employee);
                string lUrl = _signature.FormUrl(_request, _form, true, null);
                // The WebView2 control and its environment are set up on the first call only, and
                // later calls reuse _web.
                if (_web == null)
                {
                    _web = new WebView2();
                    _webHost.Child = _web;
                    // The browser profile lives under LocalApplicationData\TorveNo\WebView2, and
                    // CreateDirectory does nothing if the folder already exists.
                    string lUserData = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                        "TorveNo", "WebView2");
                    Directory.CreateDirectory(lUserData);
                    // A null browser folder makes WebView2 use the installed runtime.
                    CoreWebView2Environment lEnvironment = await CoreWebView2Environment.CreateAsync(null, lUserData);
                    await _web.EnsureCoreWebView2Async(lEnvironment);
                    _web.CoreWebView2.Settings.AreDefaultContextMenusEnabled = false;   // geen standaard contextmenu in dit scherm
                    _web.CoreWebView2.Settings.IsStatusBarEnabled = false;
                    // Pop-ups never open inside the app. Only absolute http or https links go to
                    // the default browser through the shell, other schemes are dropped, and launch
                    // errors are ignored.
                    _web.CoreWebView2.NewWindowRequested += (_, lEv) => { lEv.Handled = true;
                        Uri lTarget;
                        if (!Uri.TryCreate(lEv.Uri, UriKind.Absolute, out lTarget)
                            || (lTarget.Scheme != Uri.UriSchemeHttp && lTarget.Scheme != Uri.UriSchemeHttps)) return;
                        try { System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(lTarget.AbsoluteUri) { UseShellExecute = true }); } catch { } };
                }
                _webHost.Visibility = Visibility.Visible;
                // The choice buttons and any earlier status are hidden while the form is on
                // screen.
                _choice.Visibility = Visibility.Collapsed;
                _status.Visibility = Visibility.Collapsed;
                _web.CoreWebView2.Navigate(lUrl);
                // Signing happens in the web form, so the window only learns of it by polling the
                // stored request.
                StartPolling();
            }
            catch (Exception lEx)
            {
                // On failure the button is usable again and the exception text is shown, leaving
                // the choices visible.
                aButton.IsEnabled = true;
                MessageDialog.Warn(this, lEx.Message, null);
            }
        }

        /// <summary>Controleert om de twee seconden of het huidige verzoek ondertekend is en toont dan de nieuwe toestand.</summary>
        private void StartPolling()
        {
            // A second call would attach a second timer, so an existing one is kept.
            if (_poll != null) return;
            _poll = new DispatcherTimer { Interval = TimeSpan.FromSeconds(2) };
            _poll.Tick += async (s, e) =>
            {
                if (_request == null) return;
                // The id is copied before the await, and the lookup runs on the thread pool so the
                // UI stays responsive.
                int lId = _request.RequestId;
                MembershipStopRequest lOpen;
                try { lOpen = await Task.Run(() => _signature.Get(lId)); }
                catch { return; }
                if (lOpen == null || lOpen.Status != 1) return;
                // The timer stops before ShowState, so the signed state is shown once.
                _poll.Stop();
                ShowState(lOpen);
            };
            _poll.Start();
        }

        private void SendToMember()
        {
            try
            {
                // Each click creates a new request on the "email" channel.
                MembershipStopRequest lRequest = _signature.Create(_line, _form, _stopDate, "email", _employee);
                string lSent = _signature.SendToMember(lRequest, _form);
                // A null result means no mail was sent, and the message blames a missing valid
                // address.
                if (lSent == null)
                {
                    MessageDialog.Warn(this, T.Or("msgStopMemberNoEmail", "Dit lid heeft geen geldig e-mailadres."), null);
                    return;
                }
                MessageDialog.Info(this, T.Get("msgStopSignatureSentNow", lSent, "", ""), null);
                // The request is reloaded so ShowState sees the stored SentTo and SentOn values
                // and shows the "sent" status.
                ShowState(_signature.Get(lRequest.RequestId));
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message, null);
            }
        }

        private void Stop()
        {
            // Needed because SaveRequested can reach Stop while the button is disabled.
            if (!_stop.IsEnabled) return;
            // A signed request is returned as is, without any reason.
            if (IsSigned)
            {
                Result = _request;
                Close();
                return;
            }
            string lReason = (_reason.Text ?? string.Empty).Trim();
            if (lReason.Length == 0) return;
            string lError;
            // CheckStop validates the unsigned stop. A non-null error aborts, is shown through
            // T.Or with itself as fallback, and leaves the window open.
            MembershipStopRequest lChecked = _signature.CheckStop(_line, _stopDate, lReason, _employee, out lError);
            if (lError != null)
            {
                MessageDialog.Warn(this, T.Or(lError, lError), null);
                return;
            }
            // For an override, the result is the request that CheckStop returned, not _request.
            Result = lChecked;
            Close();
        }

        protected override void OnClosed(EventArgs e)
        {
            // Stopping the timer prevents ticks after closing. Disposal errors of the browser are
            // swallowed so closing always finishes.
            _poll?.Stop();
            try { _web?.Dispose(); } catch { }
            base.OnClosed(e);
        }
    }

    /// <summary>Meldingen dat de schorsingstypes of testtypes gewijzigd zijn, met een versieteller per soort.</summary>
    public static class MemberFileSignals
    {
        public static event Action SuspendTypesChanged;
        public static event Action TestTypesChanged;

        /// <summary>
        /// Each counter increases before its event fires, so handlers and later readers can compare
        /// versions to spot a change they missed.
        /// </summary>
        public static int SuspendTypesVersion { get; private set; }
        public static int TestTypesVersion { get; private set; }

        public static void RaiseSuspendTypesChanged()
        {
            SuspendTypesVersion++;
            SuspendTypesChanged?.Invoke();
        }

        public static void RaiseTestTypesChanged()
        {
            TestTypesVersion++;
            TestTypesChanged?.Invoke();
        }
    }
}
