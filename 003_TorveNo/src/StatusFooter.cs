/*
 * Drives a shared status footer with three parts: a connection line, the name of this device's
 * check-in point, and a rotating dashboard of club counts. The connection line is built once in
 * the constructor. The check-in label is read from the client settings, falling back to point 3,
 * and is refreshed whenever a point is chosen. Start checks the employee's dashboard permission,
 * resets the cached counts, shows the first part and starts a one-minute timer. Each tick calls
 * Next, which shows one of six messages in turn and re-queries the server only on certain rounds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;

namespace TorveNo
{
    /// <summary>Gedeelde voettekst: verbindingsbalk + roterende dashboard.</summary>
    internal sealed class StatusFooter : ObservableObject
    {
        private readonly ConnectedUser _user;
        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread that created it, so the handler
        /// may set bound properties directly.
        /// </summary>
        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromMinutes(1) };
        /// <summary>
        /// Index from 0 to 5 of the next dashboard part; Next advances it modulo 6.
        /// </summary>
        private int _mode;          // welk deel van het dashboard nu getoond wordt
        /// <summary>
        /// Incremented only when part 0 runs, so it counts full rotations. Entering part 0 at 0 or
        /// 5 triggers a recount and sets it to 1, so the sequence is 0,1,2,3,4,5,1,2… Parts 1, 2, 4
        /// and 5 re-query only when it equals 1.
        /// </summary>
        private int _refresh;       // na 5 rondes opnieuw tellen op de server
        /// <summary>
        /// Set for the whole of Next, including its awaits, so a tick that arrives mid-query is
        /// dropped instead of running a second pass.
        /// </summary>
        private bool _busy;

        // ---- tellingen ----
        private int _active         = -1;
        /// <summary>
        /// A value of -1 means the count has not been fetched yet and forces a query whatever
        /// _refresh is. _active is also the denominator in Perc.
        /// </summary>
        private int _activeTurns    = -1;
        private int _newThisMonth   = -1;
        private int _active7        = -1;
        private int _active30       = -1;

        public StatusFooter(ConnectedUser aUser)
        {
            _user = aUser;
            _timer.Tick += (s, e) =>
            {
                // The timer keeps running all day, but ticks by the user's clock before 08:00 or
                // from 23:00 on do nothing, so the rotation pauses overnight.
                int lHour = _user.Now.Hour;
                if (lHour < 8 || lHour >= 23) return;
                Next();
            };

            ConnectionText = Connection(aUser);
        }

        /// <summary>De client-instellingen van de app.</summary>
        private static ClientSettings Settings => App.Current is App lApp ? lApp.ClientSettings : null;

        // --------------------------------------------------------------
        // Check-in-punt: wie er aanmeldt, hangt op dat punt
        // --------------------------------------------------------------

        private string _checkInPointText = string.Empty;
        public string CheckInPointText
        {
            get => _checkInPointText;
            private set => Set(ref _checkInPointText, value);
        }

        /// <summary>Toont hoe het check-in-punt op dit toestel heet. De klant kan het hier meteen wijzigen.</summary>
        public void RefreshCheckInPoint()
        {
            try
            {
                var lPoints = _user.ClientDisplays;
                // An empty or null point list gets a fixed message, and Current is never consulted
                // in that case.
                if (lPoints == null || lPoints.Count == 0)
                {
                    CheckInPointText = "No Check-In Points Available";
                    return;
                }
                var lCurrent = Current();
                string lName = lCurrent?.Description;
                CheckInPointText = string.IsNullOrEmpty(lName) ? "Select Check-In Point" : lName;
            }
            catch (Exception ex) { CheckInPointText = "Error"; DebugLog.Warn("check-in punt: " + ex.Message, "Footer"); }
        }

        /// <summary>Het check-in-punt van dit toestel: wat in de instellingen staat, anders punt 3, anders geen.</summary>
        private ClientDisplay Current()
        {
            int lWanted = 0;
            // Missing settings, or a failure reading them, become 0. The result then depends on
            // whether the list contains id 0; otherwise it falls through to point 3.
            try { lWanted = Settings?.TorveNoDisplayId ?? 0; } catch { }
            if (_user.ClientDisplays.Contains(lWanted)) return _user.ClientDisplays.FindById(lWanted);
            if (_user.ClientDisplays.Contains(3)) return _user.ClientDisplays.FindById(3);
            return null;
        }

        /// <summary>De beschikbare check-in-punten, want de klant wijzigt die hier meteen.</summary>
        public List<(int Id, string Name, bool Selected)> CheckInPoints()
        {
            var lResult = new List<(int, string, bool)>();
            try
            {
                // -1 is used when no current point exists, so no entry is marked selected unless
                // an id equals -1.
                int lCurrent = Current()?.Id ?? -1;
                foreach (ClientDisplay lPoint in _user.ClientDisplays)
                {
                    lResult.Add((lPoint.Id, string.IsNullOrEmpty(lPoint.Description) ? "Unnamed Check-In Point"
                                                                                    : lPoint.Description,
                                 lPoint.Id == lCurrent));
                }
            }
            catch (Exception ex) { DebugLog.Warn("check-in punten: " + ex.Message, "Footer"); }
            // If enumeration throws, the points added so far are still returned.
            return lResult;
        }

        /// <summary>Het gekozen punt onthouden en de taakbalk meteen bijwerken.</summary>
        public void ChooseCheckInPoint(int aId)
        {
            // Without settings the choice is not stored, yet the label is still refreshed from
            // whatever Current finds.
            try { if (Settings != null) Settings.TorveNoDisplayId = aId; }
            catch (Exception ex) { DebugLog.Warn("check-in punt kiezen: " + ex.Message, "Footer"); }
            RefreshCheckInPoint();
        }

        // --------------------------------------------------------------
        // Verbindingsbalk
        // --------------------------------------------------------------

        public string ConnectionText { get; }

        private static string Connection(ConnectedUser aUser)
        {
            string lServer = aUser?.DatabaseServer ?? string.Empty;
            string lDatabase = aUser?.DatabaseName ?? string.Empty;
            // The match ignores case, and the AWS check wins if a server name contains both
            // markers. For example, server "db1.database.windows.net" with database "Club" gives
            // "Club on Azure".
            if (lServer.ToUpperInvariant().Contains("AMAZON")) return lDatabase + " on AWS";
            if (lServer.ToUpperInvariant().Contains("WINDOWS.NET")) return lDatabase + " on Azure";
            return lDatabase + " on " + lServer;
        }

        // --------------------------------------------------------------
        // Dashboard
        // --------------------------------------------------------------

        private bool _dashboardVisible;
        public bool DashboardVisible
        {
            get => _dashboardVisible;
            private set => Set(ref _dashboardVisible, value);
        }

        private string _dashboardText = string.Empty;
        public string DashboardText
        {
            get => _dashboardText;
            private set => Set(ref _dashboardText, value);
        }

        private bool _dashboardIsLink;
        /// <summary>Is de zin een doorklikbare telling?</summary>
        public bool DashboardIsLink
        {
            get => _dashboardIsLink;
            private set => Set(ref _dashboardIsLink, value);
        }

        /// <summary>Toon het dashboard en laat het roteren, alleen als de medewerker dat mag.</summary>
        public void Start()
        {
            RefreshCheckInPoint();
            bool lAllowed;
            // Any failure reading the permission hides the dashboard.
            try { lAllowed = _user.CurrentEmployee?.AllowDashBoardMembers ?? false; } catch { lAllowed = false; }
            DashboardVisible = lAllowed;

            // Stopping and unsubscribing first means repeated Start calls never attach the handler
            // twice, and a denied employee ends with the timer stopped.
            _timer.Stop();
            MemberViewModel.SubscriptionSaved -= SubscriptionSaved;
            if (!lAllowed) return;

            MemberViewModel.SubscriptionSaved += SubscriptionSaved;
            _mode = 0;
            _refresh = 0;
            // Clearing every cache forces each part to query the server again on its first
            // showing.
            _active = _activeTurns = _newThisMonth = _active7 = _active30 = -1;
            // Must follow setting DashboardVisible, because Next returns at once while the
            // dashboard is hidden.
            Next();
            _timer.Start();
        }

        public void Stop()
        {
            _timer.Stop();
            MemberViewModel.SubscriptionSaved -= SubscriptionSaved;
            DashboardVisible = false;
        }

        /// <summary>
        /// Resetting to 0 makes the next part 0 recount active members, which also sets _refresh to
        /// 1 so the other cached counts reload.
        /// </summary>
        private void SubscriptionSaved() => _refresh = 0;

        /// <summary>Het volgende deel van het dashboard.</summary>
        public async void Next()
        {
            if (_busy || !DashboardVisible) return;
            _busy = true;
            try
            {
                var lClub = _user.CurrentClub;
                // Returning here leaves _mode unchanged, so the same part is retried on the next
                // tick.
                if (lClub == null) return;

                // This is true on the first round and on every fifth round after it, when _refresh
                // reaches 5.
                bool lRecount = _refresh == 0 || _refresh > 4;
                string lText = null;
                bool lLink = false;
                switch (_mode)
                {
                    case 0:
                        if (lRecount || _active == -1)
                            _active = await Task.Run(() => lClub.ActiveUsers(false));
                        _refresh = _refresh > 4 ? 1 : _refresh + 1;
                        lText = T.Get("msgActiveMembers", _active, "", "");
                        lLink = true;
                        break;

                    case 1:     // alleen als iemand recupereert
                        bool lRecovers = await Task.Run(() => _user.Subscriptions.Cast<Subscription>()
                                                  .Any(s => s.Active && s.SubscriptionType == SubType.VisitsLimited));
                        // With no active visit-limited subscription, part 2 is shown instead. The
                        // rotation step below then moves to part 3, so part 2 is not shown twice
                        // in a row.
                        if (!lRecovers) { _mode = 2; goto case 2; }
                        if (_refresh == 1 || _activeTurns == -1)
                            _activeTurns = await Task.Run(() => lClub.ActiveUsersTurnCards());
                        lText = Perc(_activeTurns, 2) + "% " + T.Get("lblTurncards");
                        break;

                    case 2:     // sinds het begin van deze maand
                        // Counts start from the first day of the user's current month.
                        var lMonth = new DateTime(_user.Today.Year, _user.Today.Month, 1);
                        if (_refresh == 1 || _newThisMonth == -1)
                            _newThisMonth = await Task.Run(() => lClub.NewUsersSince(lMonth));
                        lText = T.Get("msgActiveMembersMonth", _newThisMonth.ToString(),
                                      System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(lMonth.Month), "");
                        break;

                    case 3:     // check-ins vandaag, enkel als de club check-ins bijhoudt
                        // Today's check-ins are queried on every showing, not cached. If the club
                        // does not track check-ins, no text is produced and the previous message
                        // stays visible.
                        if (lClub.AllowCheckIn)
                        {
                            int lTodayCount = await Task.Run(() => lClub.CheckInsToday());
                            lText = T.Get("msgCheckinTotalToday", lTodayCount, "", "");
                        }
                        break;

                    case 4:     // wie de voorbije week ingecheckt is
                        if (_refresh == 1 || _active7 == -1)
                            _active7 = await Task.Run(() => lClub.CountCheckInActiveBeforeDays(_user.Today.AddDays(-7)).GetValueOrDefault());
                        lText = T.Get("msgPercActiveInDays", Perc(_active7, 0).ToString(),
                                      lClub.Description, "7");
                        break;

                    case 5:
                        if (_refresh == 1 || _active30 == -1)
                            _active30 = await Task.Run(() => lClub.CountCheckInActiveBeforeDays(_user.Today.AddDays(-30)).GetValueOrDefault());
                        lText = T.Get("msgPercActiveInDays", Perc(_active30, 0).ToString(),
                                      lClub.Description, "30");
                        break;
                }

                // The part advances even when it produced no text.
                _mode = (_mode + 1) % 6;     // rotate
                if (lText != null)
                {
                    DashboardText = lText;
                    DashboardIsLink = lLink;
                }
            }
            catch (Exception ex)
            {
                DebugLog.Warn("dashboard: " + ex.Message, "Footer");
            }
            finally
            {
                _busy = false;
            }
        }

        /// <summary>Percentage van het aantal tegenover het totaal aantal actieve leden.</summary>
        private decimal Perc(int aCount, int aDecimals)
        {
            // With no known active members, every percentage is 0, which also avoids dividing by
            // zero.
            if (_active <= 0) return 0m;
            // Example: 37 of 200 active members gives 100*37/200 = 18.5. With 0 decimals this
            // rounds to 18, because Math.Round defaults to rounding halves to even; with 2
            // decimals it stays 18.5.
            return (decimal)Math.Round((double)(100 * aCount) / _active, aDecimals);
        }
    }
}
