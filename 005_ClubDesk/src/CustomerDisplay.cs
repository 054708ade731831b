/*
 * Drives a second window that shows customers the current member, a refusal or the shopping cart.
 * Every public action except Close goes through Run, which logs and swallows exceptions, and most
 * of them check Enabled first, which reads the screen number from the client settings. Ensure
 * creates the window lazily from the connected user, the client settings and a check-in point, and
 * keeps it in _window until it closes. Close, Reload and the window's Closed handler reset that
 * field. ScreenIndex turns the screen setting and a club parameter into a screen index for
 * callers.
 */
using System;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;
using Logon = Drabezo.TorveNo.Logon;

namespace Club_Desk
{
    /// <summary>Klantenscherm: toont het lid, een weigering of het winkelmandje op een apart scherm.</summary>
    internal static class CustomerDisplay
    {
        /// <summary>
        /// Screen setting that switches the display off; Enabled treats this value and anything
        /// lower as off, so -1 still means on.
        /// </summary>
        public const Int32 Off = -2;

        /// <summary>
        /// Check-in point used when none is configured or when the configured one is not among the
        /// user's client displays.
        /// </summary>
        private const Int32 DefaultCheckInPointId = 3;

        private static CustomerDisplayWindow _window;

        private static App CurrentApp => System.Windows.Application.Current as App;
        private static Logon.ClientSettings Settings => CurrentApp?.ClientSettings;

        /// <summary>Uit bij de UI-preview, bij schermnr -2 (of lager) en bij een fout.</summary>
        public static Boolean Enabled
        {
            get
            {
                if (App.UiPreview)
                {
                    return false;
                }
                try
                {
                    // A missing app or missing settings count as Off. Example: setting -1 gives -1
                    // > -2, so enabled; setting -2 gives false.
                    return (Settings?.ClubDeskClientScreenId ?? Off) > Off;
                }
                catch
                {
                    /// Bij twijfel liever geen klantenscherm.
                    return false;
                }
            }
        }

        /// <summary>aSetting 0..n-1: dat scherm; anders de clubparameter (leeg of -1 = het laatste scherm).
        /// null = geen geldig scherm.</summary>
        public static Int32? ScreenIndex(Int32 aSetting, String aClubParam, Int32 aScreens)
        {
            // Examples with 3 screens: setting 1 gives 1 and setting 3 gives null. Setting -1 with
            // club parameter empty or "-1" gives 2, with "1" gives 1, and with "5" or "x" gives
            // null.
            if (aScreens <= 0)
            {
                return null;
            }
            if (aSetting >= 0)
            {
                return aSetting < aScreens ? aSetting : (Int32?)null;
            }
            if (String.IsNullOrWhiteSpace(aClubParam) || aClubParam.Trim() == "-1")
            {
                return aScreens - 1; /// het laatste scherm
            }
            return Int32.TryParse(aClubParam, out Int32 lIndex) && lIndex >= 0 && lIndex < aScreens ? lIndex : (Int32?)null;
        }

        private static ClientDisplay Point(ConnectedUser aUser)
        {
            try
            {
                Int32 lPointId = Settings?.ClubDeskCheckInPointId ?? DefaultCheckInPointId;
                // Uses the configured point if the user has it, otherwise point 3; any exception
                // returns null, which makes Ensure give up.
                return aUser.ClientDisplays.Contains(lPointId) ? aUser.ClientDisplays.FindById(lPointId) : aUser.ClientDisplays.FindById(DefaultCheckInPointId);
            }
            catch
            {
                return null;
            }
        }

        private static CustomerDisplayWindow Ensure()
        {
            if (_window != null)
            {
                return _window;
            }
            // Without a connected user no window is created; callers then skip their action
            // through the null-conditional call on Ensure.
            if (!(CurrentApp?.ConnectedUser is ConnectedUser lUser))
            {
                return null;
            }
            ClientDisplay lPoint = Point(lUser);
            if (lPoint == null)
            {
                DebugLog.Info("klantenscherm: geen check-in-punt voor deze pc", "CustomerDisplay");
                return null;
            }
            try
            {
                CustomerDisplayWindow lWindow = new CustomerDisplayWindow(lUser, CurrentApp.ClientSettings, lPoint);
                // Clears _window only if it still points at this window, so an older window
                // closing later does not reset a newer one that replaced it.
                lWindow.Closed += (s, e) => { if (ReferenceEquals(_window, lWindow)) { _window = null; } };
                _window = lWindow;
                lWindow.Show();
                DebugLog.Info("klantenscherm geopend (scherm " + CurrentApp.ClientSettings?.ClubDeskClientScreenId + ")", "CustomerDisplay");
                return lWindow;
            }
            catch (Exception lEx)
            {
                /// Een scherm dat niet wil openen is geen reden om de kassa plat te leggen.
                DebugLog.Warn("klantenscherm openen mislukt: " + lEx.Message, "CustomerDisplay");
                _window = null;
                return null;
            }
        }

        public static void Startup() { Run(() => { if (Enabled) { Ensure(); } }); }

        /// <summary>Na het wijzigen van de instellingen: sluiten, openen of naar het ingestelde scherm verplaatsen.</summary>
        public static void Apply()
        {
            Run(() =>
            {
                if (!Enabled)
                {
                    Close();
                    return;
                }
                // True when no window existed yet. Only a window that was already open is moved;
                // one created by this Ensure call is left as created.
                Boolean lWasOpen = _window == null;
                CustomerDisplayWindow lWindow = Ensure();
                if (lWindow != null && !lWasOpen)
                {
                    lWindow.MoveToConfiguredScreen();
                }
            });
        }

        /// <summary>Opnieuw openen, maar alleen als het scherm al open is.</summary>
        public static void Reload()
        {
            Run(() =>
            {
                // Does nothing when no window is open, so a reload never opens a display that was
                // not showing.
                if (_window == null)
                {
                    return;
                }
                Close();
                if (Enabled)
                {
                    Ensure();
                }
            });
        }

        public static void Close()
        {
            // _window is cleared before closing, so the Closed handler finds no match and leaves
            // the field alone; errors while closing are ignored.
            CustomerDisplayWindow lWindow = _window;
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
            Run(() => { if (Enabled && aMember != null) { Ensure()?.SetMember(aMember); } });
        }

        /// <summary>Toont een weigering, met de voornaam en de taal van het lid.</summary>
        public static void ShowRefused(Member aMember)
        {
            Run(() =>
            {
                if (!Enabled)
                {
                    return;
                }
                // If reading the member's properties throws, the refusal is shown without name or
                // language.
                String lFirstName = null;
                String lLanguage = null;
                try
                {
                    lFirstName = aMember?.Firstname;
                    lLanguage = aMember?.LanguageId;
                }
                catch
                {
                }
                Ensure()?.SetRefused(lFirstName, lLanguage);
            });
        }

        public static void ShowCart(System.Collections.Generic.IList<CustomerDisplayLine> aLines, Decimal aTotal, Int32 aMemberId)
        {
            Run(() => { if (Enabled) { Ensure()?.ShowCart(aLines, aTotal, aMemberId); } });
        }

        /// <summary>Wist het mandje, alleen als het scherm er een toont.</summary>
        public static void ClearCart()
        {
            // Does not call Ensure, so it never opens the display, and it leaves other content
            // such as a member or a refusal in place.
            Run(() => { if (_window?.ShowingCart == true) { _window.ClearClientArea(); } });
        }

        public static CustomerDisplayLine Line(Int32 aQty, String aName, Decimal aAmount)
        {
            // Example: 3, "Cola\nZero", 2.5 gives Qty "3 ×" and Name "Cola · Zero"; Currency.Fmt
            // formats the amount.
            return new CustomerDisplayLine
            {
                Qty = aQty.ToString() + " ×",
                Name = (aName ?? String.Empty).Replace("\r\n", " · ").Replace("\n", " · "),
                Amount = Currency.Fmt(aAmount)
            };
        }

        private static void Run(Action aAction)
        {
            try
            {
                // Exceptions from any display action are logged as a warning, so display problems
                // never reach the caller.
                aAction();
            }
            catch (Exception lEx)
            {
                DebugLog.Warn("klantenscherm: " + lEx.Message, "CustomerDisplay");
            }
        }
    }
}
