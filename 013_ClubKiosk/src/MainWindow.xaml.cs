/*
 * Hosts every kiosk screen in one content area and guards each visit with an idle timeout.
 * Navigate pushes the outgoing screen onto a back stack, while going to the attract screen clears
 * that stack and resets the App session. Escape pops the stack and Ctrl+Escape closes the window.
 * A one-second timer compares the clock with the last input time, shows a countdown overlay during
 * the final seconds and returns to the attract screen once the timeout runs out. Input while the
 * overlay is up does not count as activity, so only its Yes button keeps the visit going.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Club_Kiosk.Screens;

namespace Club_Kiosk
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Used when the display has no timeout, or one of zero or less.
        /// </summary>
        private const int DefaultIdleSeconds = 30;
        /// <summary>
        /// Length of the countdown window before the timeout expires.
        /// </summary>
        private const int IdleWarningSeconds = 5;

        /// <summary>
        /// Screens left by Navigate, newest on top; NavigateBack pops without pushing, so there is
        /// no forward history.
        /// </summary>
        private readonly Stack<UserControl> _backStack = new Stack<UserControl>();
        private readonly DispatcherTimer _idleTimer;
        private DateTime _lastActivity = DateTime.Now;
        private bool _warningActive;

        public MainWindow()
        {
            InitializeComponent();

            KeyDown += OnKeyDown;
            Loaded += OnLoaded;

            PreviewMouseDown += (s, e) => { if (!_warningActive) _lastActivity = DateTime.Now; };
            PreviewMouseMove += (s, e) => { if (!_warningActive) _lastActivity = DateTime.Now; };
            PreviewKeyDown += (s, e) => { if (!_warningActive) _lastActivity = DateTime.Now; };
            PreviewTouchDown += (s, e) => { if (!_warningActive) _lastActivity = DateTime.Now; };

            _idleTimer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(1) };
            _idleTimer.Tick += OnIdleCheck;
        }

        /// <summary>
        /// Shows the attract screen first, which also resets the session, and only then starts the
        /// timer.
        /// </summary>
        void OnLoaded(object sender, RoutedEventArgs e)
        {
            Navigate(new AttractScreen());
            _idleTimer.Start();
        }

        public void Navigate(UserControl screen)
        {
            HideIdleWarning();

            // Returning to the attract screen starts a new visit, dropping the previous visitor's
            // history and session data.
            if (screen is AttractScreen)
            {
                _backStack.Clear();
                ((App)Application.Current).ResetSession();
            }
            else
            {
                if (ContentHost.Content is UserControl current)
                {
                    _backStack.Push(current);
                }
            }
            ContentHost.Content = screen;
            // Any navigation counts as activity and restarts the idle period for the new screen.
            _lastActivity = DateTime.Now;
        }

        public void NavigateBack()
        {
            if (_backStack.Count == 0)
            {
                return;
            }

            UserControl previous = _backStack.Pop();
            // The attract screen can only sit at the bottom of the stack, as the first screen
            // left; going back to it also ends the visit.
            if (previous is AttractScreen)
            {
                ((App)Application.Current).ResetSession();
            }

            HideIdleWarning();
            ContentHost.Content = previous;
            _lastActivity = DateTime.Now;
        }

        /// <summary>
        /// Worked example with a 30 s timeout. At 24.5 s idle nothing happens. At 27.4 s the 25 s
        /// warning start is passed, so the overlay appears and shows ceil(2.6) = 3. At 30 s the
        /// attract screen is shown.
        /// </summary>
        void OnIdleCheck(object sender, EventArgs e)
        {
            // No timeout applies on the attract screen itself.
            if (ContentHost.Content is AttractScreen)
            {
                HideIdleWarning();
                return;
            }

            TimeSpan timeout = GetIdleTimeout();
            TimeSpan idle = DateTime.Now - _lastActivity;

            if (idle >= timeout)
            {
                Navigate(new AttractScreen());
                return;
            }

            // With a timeout of 5 s or less, warningStart is zero or negative and the overlay
            // appears on the first tick.
            TimeSpan warningStart = timeout - TimeSpan.FromSeconds(IdleWarningSeconds);
            if (idle >= warningStart)
            {
                if (!_warningActive)
                {
                    ShowIdleWarning();
                }

                int remaining = Math.Max(0, (int)Math.Ceiling((timeout - idle).TotalSeconds));
                UpdateIdleCountdown(remaining);
            }
        }

        static TimeSpan GetIdleTimeout()
        {
            // A missing display or timer value falls back to 30 seconds.
            int seconds = ((App)Application.Current).ClientDisplay?.Screensavertimer ?? DefaultIdleSeconds;
            if (seconds <= 0)
            {
                seconds = DefaultIdleSeconds;
            }
            return TimeSpan.FromSeconds(seconds);
        }

        void ShowIdleWarning()
        {
            _warningActive = true;
            ApplyIdleWarningTexts();
            IdleWarningOverlay.Visibility = Visibility.Visible;
        }

        void HideIdleWarning()
        {
            _warningActive = false;
            IdleWarningOverlay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Translate returns empty when no user is connected or a label is missing, so the built-in
        /// text is used then.
        /// </summary>
        void ApplyIdleWarningTexts()
        {
            App app = (App)Application.Current;
            IdleWarningTitle.Text = Fallback(app.Translate("lblkioskStillThere"), "Bent u er nog?");
            IdleWarningInfo.Text = Fallback(app.Translate("lblkioskStillThereInfo"), "Druk op Ja om door te gaan.");
            IdleWarningYesText.Text = Fallback(app.Translate("lblkioskStillThereYes"), "Ja, ik ben er nog");
        }

        void UpdateIdleCountdown(int remaining)
        {
            App app = (App)Application.Current;
            // The remaining seconds go in as the first argument for the translated text to insert.
            string template = app.Translate("lblkioskIdleTimeoutIn", remaining.ToString());
            if (string.IsNullOrEmpty(template))
            {
                template = $"Terug naar startscherm over {remaining} seconden…";
            }
            IdleCountdownText.Text = template;
        }

        static string Fallback(string translated, string original)
        {
            return string.IsNullOrWhiteSpace(translated) ? original : translated;
        }

        /// <summary>
        /// The only way to dismiss the warning and stay on the screen, since other input is ignored
        /// while it shows.
        /// </summary>
        void IdleWarningYes_MouseDown(object sender, MouseButtonEventArgs e)
        {
            _lastActivity = DateTime.Now;
            HideIdleWarning();
            e.Handled = true;
        }

        void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Escape)
            {
                return;
            }

            // Ctrl+Escape closes the window. Plain Escape goes back one screen, and does nothing
            // when the stack is empty.
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                Close();
            }
            else
            {
                NavigateBack();
            }
            e.Handled = true;
        }
    }
}
