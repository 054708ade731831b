using System;
using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>
    /// The customer display. When ClientSettings.Checkin2ndDisplay is enabled and a
    /// check-in screen is configured in TorveNoClientCheckinScreenId, check-in
    /// results are shown on a separate screen. Failures never reach the operator:
    /// a customer display that does not open is not a reason to block check-in.
    /// </summary>
    internal static class CustomerDisplay
    {
        /// <summary>
        /// The open window, or null; cleared by its Closed handler and by Close.
        /// </summary>
        private static CheckInClientWindow _window;
        private static bool _started;

        private static App App
        {
            get
            {
                return Application.Current as App;
            }
        }

        private static ClientSettings Settings
        {
            get
            {
                return App?.ClientSettings;
            }
        }

        /// <summary>True when a screen and a check-in point are configured</summary>
        public static bool Enabled
        {
            get
            {
                try
                {
                    // Any failure reading the settings counts as disabled.
                    return Settings?.Checkin2ndDisplay == true
                        && Settings.TorveNoClientCheckinScreenId != -2;
                }
                catch
                {
                    return false;
                }
            }
        }

        public static CheckInClientWindow Current
        {
            get
            {
                return _window;
            }
        }

        private static ClientDisplay Point(ConnectedUser aUser)
        {
            try
            {
                // Without settings id 0 is looked up. An id that is not in the user's displays
                // falls back to display 3.
                int lId = Settings?.TorveNoDisplayId ?? 0;
                return aUser.ClientDisplays.Contains(lId)
                    ? aUser.ClientDisplays.FindById(lId)
                    : aUser.ClientDisplays.FindById(3);
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Called once at logon. Opens the display when more than one screen is
        /// present; otherwise it is opened lazily on the first check-in.
        /// </summary>
        public static void Startup()
        {
            // Runs once per process; Apply also sets this, so a later Startup does nothing.
            if (_started)
                return;
            if (App?.ConnectedUser == null)
                return;

            _started = true;

            if (!Enabled)
            {
                Close();
                return;
            }

            // With one screen the window waits until ForCheckIn sees a second screen.
            if (_window == null && CheckInClientWindow.ScreenCount > 1)
                Ensure();
        }

        /// <summary>Opens the window when it isn't open yet</summary>
        public static CheckInClientWindow Ensure()
        {
            if (_window != null)
                return _window;

            ConnectedUser lUser = App?.ConnectedUser;
            ClientDisplay lDisplay = lUser == null ? null : Point(lUser);
            if (lDisplay == null)
            {
                DebugLog.Info("klantenscherm: geen check-in-punt voor deze pc", "CheckIn");
                return null;
            }

            try
            {
                CheckInClientWindow lWindow = new CheckInClientWindow(lUser, Settings, lDisplay);
                lWindow.Closed += delegate
                {
                    // Clears only if no newer window has replaced this one since, so an old window
                    // closing late cannot drop the current one.
                    if (ReferenceEquals(_window, lWindow))
                        _window = null;
                };
                // Set before Show, so a failure in Show is handled by the catch, which clears it
                // again.
                _window = lWindow;
                lWindow.Show();
                return lWindow;
            }
            catch (Exception ex)
            {
                DebugLog.Warn("klantenscherm openen mislukt: " + ex.Message, "CheckIn");
                // Left null so the next call tries to open the window again.
                _window = null;
                return null;
            }
        }

        /// <summary>
        /// The window for a check-in result: opens it if its screen came up since,
        /// and returns null when there is only one screen.
        /// </summary>
        private static CheckInClientWindow ForCheckIn()
        {
            CheckInClientWindow lWindow = _window;
            if (lWindow == null)
            {
                // With a single screen nothing is opened, and the result is dropped.
                if (CheckInClientWindow.ScreenCount <= 1)
                    return null;
                lWindow = Ensure();
            }
            return lWindow;
        }

        /// <summary>
        /// Re-reads the settings and brings the window to the right place.
        /// </summary>
        public static void Apply()
        {
            if (App?.ConnectedUser == null)
                return;

            _started = true;

            if (!Enabled)
            {
                Close();
                return;
            }

            Run(delegate
            {
                // A window opened just now is not moved; only a window that was already open is
                // moved to the configured screen.
                bool lNew = _window == null;
                CheckInClientWindow lWindow = Ensure();
                if (lWindow != null && !lNew)
                    lWindow.MoveToConfiguredScreen();
            });
        }

        public static void Close()
        {
            CheckInClientWindow lWindow = _window;
            // Cleared before closing, so the Closed handler does not match it and Ensure cannot
            // hand out a window that is closing.
            _window = null;
            try
            {
                lWindow?.Close();
            }
            catch
            {
            }
        }

        public static void ShowMember(Member aMember)
        {
            Run(delegate
            {
                if (Enabled && aMember != null)
                    ForCheckIn()?.SetMember(aMember);
            });
        }

        public static void ShowPreMember(int aMemberId, string aName, string aMessage, CheckInResultType aResult)
        {
            Run(delegate
            {
                if (Enabled)
                    ForCheckIn()?.SetPreMember(aMemberId, aName, aMessage, aResult);
            });
        }

        public static void ShowUnknownId()
        {
            Run(delegate
            {
                if (Enabled)
                    ForCheckIn()?.SetUnknownId();
            });
        }

        /// <summary>
        /// Sends the member to reception. The member's details are optional.
        /// </summary>
        public static void ShowGoToReception(string aFirstName = null, string aLanguageId = null)
        {
            Run(delegate
            {
                if (Enabled)
                    ForCheckIn()?.SetGoToReception(aFirstName, aLanguageId);
            });
        }

        public static void ShowRefused(string aMessage)
        {
            Run(delegate
            {
                if (Enabled)
                    ForCheckIn()?.SetMessage(aMessage);
            });
        }

        public static void ShowEmployee(int aEmployeeId)
        {
            Run(delegate
            {
                // Employee, cart and gate messages go only to an already open window and never
                // open one.
                _window?.SetEmployee(aEmployeeId);
            });
        }

        public static void ShowCart(System.Collections.Generic.IList<System.Tuple<int, string, decimal>> aLines, decimal aTotal, decimal? aCredit)
        {
            Run(delegate
            {
                _window?.ShowCart(aLines, aTotal, aCredit);
            });
        }

        public static void ShowFingerPrint(ImageSource aImage)
        {
            Run(delegate
            {
                if (Enabled && aImage != null)
                    ForCheckIn()?.ShowFingerPrint(aImage);
            });
        }

        public static void ShowGateFailed()
        {
            Run(delegate
            {
                if (Enabled)
                    _window?.SetTopText("Writing to steering unit failed");
            });
        }

        /// <summary>The display must never throw into a hardware callback</summary>
        private static void Run(Action aAction)
        {
            // Every exception is logged here, so callers on hardware or UDP callbacks never see
            // one.
            try
            {
                aAction();
            }
            catch (Exception ex)
            {
                DebugLog.Warn("klantenscherm: " + ex.Message, "CheckIn");
            }
        }
    }
}
