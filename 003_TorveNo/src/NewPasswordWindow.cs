/*
 * Shows a modal dialog that collects a new password for either a member's web account or an
 * employee, with one of the two set per instance. A public ShowFor overload builds the window,
 * runs it with ShowDialog and returns Saved once the window closes. The confirm button and the
 * Enter key both lead to Confirm, which checks the length, and for an employee also a club
 * minimum, before applying the password. Only a run without refusal or exception sets Saved and
 * closes the window. MarkRed and ClearRed switch the error state on and off, and any edit of the
 * password clears it.
 */
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// "Nieuw wachtwoord" dialoog voor het webaccount van een lid of voor een medewerker.
    /// </summary>
    internal sealed class NewPasswordWindow : ConfigWindow
    {
        /// <summary>
        /// Used only in the employee path, to read the minimum-length parameter for the current
        /// club.
        /// </summary>
        private readonly ConnectedUser _user;
        /// <summary>
        /// Exactly one of _member and _employee is non-null, because both ShowFor overloads pass
        /// null for the other one, and Confirm picks its branch by testing _member.
        /// </summary>
        private readonly Member        _member;     // voor het webaccount van een lid
        private readonly Employee      _employee;   // of voor een medewerker

        /// <summary>True wanneer er een paswoord werd bevestigd en opgeslagen.</summary>
        public bool Saved { get; private set; }

        /// <summary>
        /// MaxLength stops typing beyond 30 characters, the same limit Confirm checks again.
        /// </summary>
        private readonly PasswordBox _password = new PasswordBox { MaxLength = 30 };
        /// <summary>
        /// Starts collapsed, and MarkRed shows it only when there is message text.
        /// </summary>
        private readonly TextBlock   _error    = new TextBlock
        {
            FontSize  = 12.5,
            Margin    = new Thickness(0, 6, 0, 0),
            TextWrapping = TextWrapping.Wrap,
            Visibility   = Visibility.Collapsed,
        };

        private NewPasswordWindow(Window aOwner, ConnectedUser aUser, Member aMember,
                                  Employee aEmployee, string aName)
        {
            // A null or hidden owner is not attached, and the dialog is centered on the screen
            // instead.
            if (aOwner != null && aOwner.IsVisible) { Owner = aOwner; }
            else                                    { WindowStartupLocation = WindowStartupLocation.CenterScreen; }
            _user     = aUser;
            _member   = aMember;
            _employee = aEmployee;
            // A non-null member selects the web-account wording for the heading line.
            Build(aName, aForMember: aMember != null);
        }

        private void Build(string aName, bool aForMember)
        {
            Title = T.Or("lblnewpassword", "Nieuw wachtwoord");
            Width = 480;
            SizeToContent   = SizeToContent.Height;
            ResizeMode      = ResizeMode.NoResize;
            Icon = MemberExtrasUi.Png("MemberReservations/lock_member.png");

            /* Balk: Bevestigen (ConfigPrimary) + Annuleren (ConfigButton). */
            var lActions = new StackPanel { Orientation = Orientation.Horizontal };
            // The tooltip refers to Enter, which the window's key handler maps to the same
            // Confirm.
            var lConfirm = new Button { ToolTip = "Enter" };
            lConfirm.SetResourceReference(FrameworkElement.StyleProperty, "ConfigPrimary");
            var lConfirmContent = new StackPanel { Orientation = Orientation.Horizontal };
            lConfirmContent.Children.Add(new MahApps.Metro.IconPacks.PackIconLucide
            {
                Kind                = MahApps.Metro.IconPacks.PackIconLucideKind.Check,
                Width               = 14,
                Height              = 14,
                Margin              = new Thickness(0, 0, 6, 0),
                VerticalAlignment   = VerticalAlignment.Center,
            });
            lConfirmContent.Children.Add(new TextBlock { Text = T.Or("lblConfirm", "Bevestigen") });
            lConfirm.Content = lConfirmContent;
            AutomationProperties.SetAutomationId(lConfirm, "btnConfirm");
            lConfirm.Click += (s, e) => Confirm();
            lActions.Children.Add(lConfirm);

            var lCancel = new Button { Content = T.Or("btnNeoCancel", "Annuleren") };
            lCancel.SetResourceReference(FrameworkElement.StyleProperty, "ConfigButton");
            AutomationProperties.SetAutomationId(lCancel, "btnCancel");
            lCancel.Click += (s, e) => Close();
            lActions.Children.Add(lCancel);
            // Assigned to the inherited CommandBar rather than added to the content panel.
            CommandBar = lActions;

            var lPanel = new StackPanel();

            // A null name becomes an empty string and surrounding spaces are trimmed before it
            // fills {0}.
            var lFor = new TextBlock
            {
                /* {0} → naam van het lid of de medewerker. */
                Text         = string.Format(aForMember ? T.Or("lblForWebAccountOf", "Voor het webaccount van {0}.")
                                                        : T.Or("lblForAccountOf", "Voor het account van {0}."),
                                             (aName ?? string.Empty).Trim()),
                FontSize     = 12.667,
                TextWrapping = TextWrapping.Wrap,
                Margin       = new Thickness(0, 0, 0, 12),
            };
            lFor.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lPanel.Children.Add(lFor);

            var lLabel = new TextBlock
            {
                Text       = T.Or("lblpassword", "Wachtwoord"),
                FontSize   = 12.667,
                FontWeight = FontWeights.SemiBold,
                Margin     = new Thickness(0, 0, 0, 4),
            };
            lPanel.Children.Add(lLabel);

            _password.SetResourceReference(FrameworkElement.StyleProperty, "ExePasswordBox");
            _password.Height   = 32;
            _password.FontSize = 14;
            AutomationProperties.SetAutomationId(_password, "txtPassword");
            lPanel.Children.Add(_password);

            _error.SetResourceReference(TextBlock.ForegroundProperty, "ChipRedText");
            lPanel.Children.Add(_error);

            /* Maximaal 30 tekens toegestaan. */
            var lHint = new TextBlock
            {
                Text         = T.Or("lblNewPasswordHint", "Kies een wachtwoord (max. 30 tekens). Enter = bevestigen."),
                FontSize     = 12,
                TextWrapping = TextWrapping.Wrap,
                Margin       = new Thickness(0, 6, 0, 0),
            };
            lHint.SetResourceReference(TextBlock.ForegroundProperty, "CardGridMuted");
            lPanel.Children.Add(lHint);
            Content = lPanel;

            // Any edit resets the red border and hides the message, so an error disappears as soon
            // as the user types.
            _password.PasswordChanged += (s, e) => ClearRed();
            // Handled at window level in the preview phase, so Return and Escape act whichever
            // control has focus, and marking them handled stops them from reaching that control.
            PreviewKeyDown += (s, e) =>
            {
                if (e.Key == System.Windows.Input.Key.Return) { e.Handled = true; Confirm(); }
                else if (e.Key == System.Windows.Input.Key.Escape) { e.Handled = true; Close(); }
            };
            // Puts focus in the password box once the window is shown, so typing can start at
            // once.
            Loaded += (s, e) => _password.Focus();
        }

        /// <summary>
        /// Opent de dialoog voor een lid en zet bij bevestiging het nieuwe paswoord.
        /// Geeft <c>true</c> wanneer er bevestigd werd.
        /// </summary>
        public static bool ShowFor(Window aOwner, ConnectedUser aUser, Member aMember)
        {
            // A null member opens no dialog and reports false.
            if (aMember == null) { return false; }
            var lWindow = new NewPasswordWindow(aOwner, aUser, aMember, null, aMember.FullName);
            lWindow.ShowDialog();
            // Saved is still false if the user cancelled, pressed Escape, closed the window or hit
            // an error.
            return lWindow.Saved;
        }

        /// <summary>Opent de dialoog voor een medewerker en slaat het paswoord bij bevestiging op.</summary>
        public static bool ShowFor(Window aOwner, ConnectedUser aUser, Employee aEmployee)
        {
            if (aEmployee == null) { return false; }
            var lWindow = new NewPasswordWindow(aOwner, aUser, null, aEmployee, aEmployee.FullName);
            lWindow.ShowDialog();
            return lWindow.Saved;
        }

        /// <summary>Controleert de lengte (max. 30 tekens) en zet het paswoord van het lid of de medewerker.</summary>
        private void Confirm()
        {
            string lPassword = _password.Password;
            // Normally not reached by typing because of MaxLength; the null message gives only the
            // red border, with no text.
            if (lPassword.Length > 30)
            {
                MarkRed(null);
                return;
            }            

            try
            {
                // For a member the password is assigned without any minimum-length check.
                if (_member != null)
                {
                    _member.Password = lPassword;
                }
                else
                {
                    /* Minimale lengte voor een medewerkerpaswoord uit de clubparameters. */
            int lMinLength = 0;
                    // Any failure reading or parsing the parameter leaves the minimum at 0, so no
                    // minimum applies; for example "8" gives 8, while a missing or non-numeric
                    // value gives 0.
                    try
                    {
                        string lMinValue = _user.GetParameterValue(
                            "min_length_emp_pwd", _user.CurrentClub?.Id ?? 0) ?? string.Empty;
                        if (int.TryParse(lMinValue.Trim(), out int lParsedMin)) { lMinLength = lParsedMin; }
                    }
                    catch { }
                    // An empty password skips this check; with a minimum of 8, a 5-character
                    // password is refused, while 0 characters or 8 and more pass.
                    if (lPassword.Length > 0 && lPassword.Length < lMinLength)
                    {
                        // The configured minimum is substituted into the translated text, and the
                        // dialog stays open for another try.
                        MarkRed(T.Get("msgPwdMinLengthOnline").Replace("5", lMinLength.ToString()));
                        return;
                    }
                    // Sets the password and then calls Update with an empty string; an exception
                    // from either lands in the catch below, so Saved stays false.
                    _employee.SetPassword(lPassword);
                    _employee.Update("");
                }
            }
            catch (Exception lEx)
            {
                // The exception message is shown as a warning owned by this window, and the dialog
                // stays open.
                MessageDialog.Warn(this, lEx.Message, null);
                return;
            }

            // Reached only when no check refused the password and no exception was thrown.
            Saved = true;
            Close();
        }

        /// <summary>Rood venster + melding onder het paswoord.</summary>
        private void MarkRed(string aMessage)
        {
            // Uses a resource reference, so the border follows the ChipRedText resource until
            // ClearRed removes it.
            _password.SetResourceReference(BorderBrushProperty, "ChipRedText");
            _error.Text       = aMessage ?? string.Empty;
            // A null or empty message keeps the line collapsed.
            _error.Visibility = string.IsNullOrEmpty(aMessage) ? Visibility.Collapsed : Visibility.Visible;
            // Returns focus to the box so the user can correct the password right away.
            _password.Focus();
        }

        private void ClearRed()
        {
            // ClearValue drops the red reference, so the border falls back to the brush from the
            // style.
            _password.ClearValue(BorderBrushProperty);
            _error.Visibility = Visibility.Collapsed;
        }
    }
}
