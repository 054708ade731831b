/*
 * Works out which numbered relay gates should be on, for a given owner, calendar group or all
 * ongoing items. GetLights starts from the all-off list made by InitLights. When a parameter
 * enables it, started POS items claim gates first; ongoing calendar rows are then mapped to a gate
 * through their room's or program's contact number, in one of two parameter-selected passes. A
 * gate number recorded in the started list is skipped by later rows. In caching mode, calendar
 * rows come from a static per-club table that GetCachedAllGroups reuses for up to 29 seconds and
 * that GetLights discards when it fails.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.API.Models.CheckIOApp;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Lights : BusinessObject
    {
        public Lights(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }


        /// <summary>
        /// Gate count used when the extended policy applies; otherwise InitLights creates 8 gates.
        /// </summary>
        public const int MaxGates = 32;


        /// <summary>
        /// Gates are numbered from 1, so gate n sits at index n-1. Extended mode needs
        /// club_group_policy to have a fifth character other than '2': 11112, a null value or one
        /// of four characters or fewer gives 8 gates, while 11111 gives 32.
        /// </summary>
        private List<LightModule> InitLights()
        {
            string lGeneralPrefs = ConnectedUser.GetParameterValue("club_group_policy") ?? string.Empty;
            bool lExtended = lGeneralPrefs.Length > 4 && lGeneralPrefs[4] != '2';
            int lGates = lExtended ? MaxGates : 8;
            return Enumerable.Range(1, lGates)
                .Select(i => new LightModule { GateNumber = i, IsOn = false }).ToList();
        }


        /// <summary>
        /// An owner of -1 logs the client under the current club; any other value, including 0, is
        /// used as given.
        /// </summary>
        public void Connect(string clientName, string ip, string version, int owner)
        {
            int iOwner = (owner == -1) ? this.ConnectedUser.CurrentClub.Id : owner;
            this.ConnectedUser.CurrentClub.InsertClientLogon(clientName, "IOApp", ip, version, iOwner);
        }


        /// <summary>
        /// Returns the gate list with IsOn, MemberName and DeviceName filled in. An owner above 0
        /// takes precedence over calgroupid, and when both are at or below 0 all ongoing items are
        /// read. Exceptions are rethrown after the club's cache entry is removed.
        /// </summary>
        public List<LightModule> GetLights(int owner, int calgroupid)
        {
            List<LightModule> lGates = InitLights();
            try
            {
                var calendarItems = new STCALENDARDataTable();
                DateTime lStart = ConnectedUser.Now;
                DateTime lStop = lStart;
                if (ConnectedUser.LoggingMode == LoggingMode.Full)
                {
                    ConnectedUser.InsertLoggingInformation($"owner: {owner} calgroupid: {calgroupid}");
                }

                // Parameter lookups use owner 0 for any owner at or below 0.
                int lOwner = owner > 0 ? owner : 0;
                double lMinBefore;
                // lStart moves forward by ethernet_relay_min_before and lStop moves back by
                // ethernet_relay_min_after; for example, at 18:00 with 10 and 5 the window passed
                // to the fills is 18:10 and 17:55.
                if (ConnectedUser.CurrentClub.Parameters.TryGetParameterDouble("ethernet_relay_min_before", lOwner, out lMinBefore))
                {
                    lStart = lStart.AddMinutes(lMinBefore);
                }

                double lMinAfter;
                if (ConnectedUser.CurrentClub.Parameters.TryGetParameterDouble("ethernet_relay_min_after", lOwner, out lMinAfter))
                {
                    lStop = lStop.AddMinutes(-1 * lMinAfter);
                }

                using (var calendarTableAdapters = ConnectedUser.TableAdapters.CalendarTableAdapter)
                {
                    if (owner > 0)
                    {
                        calendarTableAdapters.FillByOngoingOwner(calendarItems, lStart, lStop, owner);
                    }
                    else if (calgroupid > 0)
                    {
                        // An unknown group, or a window outside today's start and stop hours for
                        // the group, leaves calendarItems empty, so only POS items can turn gates
                        // on.
                        if (ConnectedUser.CalendarGroups.Contains(calgroupid))
                        {
                            var lCalGroup = ConnectedUser.CalendarGroups.FindById(calgroupid);
                            if ((lStart >= DateTime.Today.AddHours(lCalGroup.StartHour).AddMinutes(lCalGroup.StartMinute))
                                && (lStop <= DateTime.Today.AddHours(lCalGroup.StopHour).AddMinutes(lCalGroup.StopMinute)))
                            {
                                if (ConnectedUser.GetParameterValue("ethernet_relay_only_when_present").Equals("2"))
                                {
                                    // Every row whose timeframe overlaps lStart-lStop, regardless of presence. The
                                    // logic below decides ON vs OFF per row.
                                    calendarTableAdapters.FillByBetweenLights(calendarItems, calgroupid, lStart, lStop);
                                }
                                else if (ConnectedUser.GetParameterValue("ethernet_relay_caching").Equals("1"))
                                {
                                    // The cached table holds the all-groups fetch and may be
                                    // shared with other requests from the same club, so the
                                    // cal_group_id test in the loops below keeps only this group's
                                    // rows.
                                    calendarItems = GetCachedAllGroups(calendarTableAdapters, lStart, lStop);
                                }
                                else
                                {
                                    calendarTableAdapters.FillByBetweenLightsPresent(calendarItems, calgroupid, lStart, lStop);
                                }
                            }
                        }
                    }
                    else
                    {
                        ConnectedUser.WithConnection(cn =>
                                DLCalendarItems.FillByOngoing(cn, calendarItems, lStart, lStop));
                    }

                    // Collects gate numbers that are already taken: first by POS items, even
                    // numbers outside the gate range, then by gates turned on from calendar rows.
                    var started = new List<int>();

                    try
                    {
                        if (ConnectedUser.GetParameterValue("ethernet_relay_positems").Equals("1"))
                        {
                            using (var positems = new STPOSITEMDataTable())
                            {
                                using (var connection = ConnectedUser.GetConnection())
                                {
                                    DLPosItems.FillByStarted(connection, positems);
                                }

                                foreach (STPOSITEMRow row in positems)
                                {
                                    if (!row.Isstarted_gate_nbrNull())
                                    {
                                        started.Add(row.started_gate_nbr);
                                        // Out-of-range gate numbers are still recorded in started
                                        // but change no light. In this branch MemberName holds the
                                        // member id as text.
                                        if ((row.started_gate_nbr > 0) && (row.started_gate_nbr <= lGates.Count))
                                        {
                                            LightModule light = lGates[row.started_gate_nbr - 1];
                                            // When several POS items start the same gate, the
                                            // first one keeps the device and member names.
                                            if (!light.IsOn)
                                            {
                                                light.DeviceName = row.pos_name;
                                                light.MemberName = row.started_member_id.ToString();
                                                light.IsOn = true;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (ConnectedUser.GetParameterValue("ethernet_relay_only_when_present").Equals("2"))
                        {
                            // Turn a gate ON when any non-cancelled reservation is attached, regardless of presence.
                            // Bookings without reservations use their description.
                            foreach (STCALENDARRow row in calendarItems.Rows)
                            {
                                // An owner above 0 or a calgroupid of 0 accepts every row;
                                // otherwise the row's group must match.
                                if ((row.cal_group_id == calgroupid) || (calgroupid == 0) || (owner > 0))
                                {
                                    CalendarItem calItem = new CalendarItem(ConnectedUser, row);
                                    int lTargetContactNumber = 0;
                                    // The room's contact number wins over the program's. When
                                    // neither is positive the target stays 0 and the row is
                                    // skipped.
                                    if ((calItem.RoomId > 0) && calItem.Room.ContactNumber.HasValue && (calItem.Room.ContactNumber.Value > 0))
                                    {
                                        lTargetContactNumber = calItem.Room.ContactNumber.Value;
                                    }
                                    else if (calItem.HasProgram && (calItem.Program.ContactNumber > 0))
                                    {
                                        lTargetContactNumber = calItem.Program.ContactNumber;
                                    }

                                    // Unlike the other pass, this one also handles bookings
                                    // without booked items.
                                    if (!calItem.Cancelled && (lTargetContactNumber > 0) && !started.Contains(lTargetContactNumber)
                                        && (lTargetContactNumber <= lGates.Count))
                                    {
                                        LightModule light = lGates[lTargetContactNumber - 1];
                                        string lReservationFullName;
                                        if (calItem.BookedItems > 0)
                                        {
                                            // The last non-cancelled reservation names the gate;
                                            // when all are cancelled the name is null.
                                            Reservation lActiveReservation = calItem.Reservations
                                                .OfType<Reservation>()
                                                .LastOrDefault(r => !r.Cancelled);
                                            lReservationFullName = lActiveReservation?.FullName;
                                        }
                                        else
                                        {
                                            lReservationFullName = calItem.Description;
                                        }

                                        // IsOn is only decided when the gate has no name yet or
                                        // the same name, but both names are overwritten whatever
                                        // the outcome. So after a row leaves a gate off, a later
                                        // row with a different name cannot change its IsOn.
                                        if (string.IsNullOrEmpty(light.MemberName) || (light.MemberName == lReservationFullName))
                                        {
                                            // A gate turned on is added to started, so later rows
                                            // for it are skipped.
                                            light.IsOn = calItem.TurnLightOnCustom();
                                            if (light.IsOn)
                                            {
                                                started.Add(light.GateNumber);
                                            }
                                        }

                                        light.MemberName = lReservationFullName;
                                        light.DeviceName = calItem.Description;
                                    }
                                }
                            }
                        }
                        else
                        {
                            foreach (STCALENDARRow row in calendarItems.Rows)
                            {
                                if ((row.cal_group_id == calgroupid) || (calgroupid == 0) || (owner > 0))
                                {
                                    CalendarItem calItem = new CalendarItem(ConnectedUser, row);
                                    int lTargetContactNumber = 0;
                                    if ((calItem.RoomId > 0) && calItem.Room.ContactNumber.HasValue && (calItem.Room.ContactNumber.Value > 0))
                                    {
                                        lTargetContactNumber = calItem.Room.ContactNumber.Value;
                                    }
                                    else if (calItem.HasProgram && (calItem.Program.ContactNumber > 0))
                                    {
                                        lTargetContactNumber = calItem.Program.ContactNumber;
                                    }

                                    // This pass only lights bookings that have booked items.
                                    if (!calItem.Cancelled && (lTargetContactNumber > 0) && !started.Contains(lTargetContactNumber)
                                        && (calItem.BookedItems > 0)
                                        && (lTargetContactNumber <= lGates.Count))
                                    {
                                        LightModule light = lGates[lTargetContactNumber - 1];
                                        // 1 (only when present): skip entirely when nobody is physically in the room
                                        if (this.ConnectedUser.GetParameterValue("ethernet_relay_only_when_present").Equals("1")
                                            && !calItem.Reservations.OfType<Reservation>()
                                                    .Any(reservation => !reservation.Cancelled && reservation.Present))
                                        {
                                            // The row is skipped without touching DeviceName or
                                            // MemberName.
                                            continue;
                                        }

                                        Reservation lReservation = calItem.Reservations.OfType<Reservation>()
                                            .LastOrDefault(r => !r.Cancelled);
                                        string lReservationFullName = lReservation?.FullName;
                                        // Here MemberName changes only when the gate turns on,
                                        // while DeviceName is written for every row that gets this
                                        // far, even when IsOn is left alone.
                                        if (string.IsNullOrEmpty(light.MemberName) || light.MemberName.Equals(lReservationFullName))
                                        {
                                            light.IsOn = calItem.TurnLightOnCustom();
                                            if (light.IsOn)
                                            {
                                                started.Add(light.GateNumber);
                                                light.MemberName = lReservationFullName;
                                            }
                                        }

                                        light.DeviceName = calItem.Description;
                                    }
                                }
                            }
                        }
                    }
                    catch
                    {
                        throw;
                    }

                    return lGates;
                }
            }
            catch
            {
                // Drop the per-club cache so the next request retries instead of being stuck on the error
                _calCache.TryRemove(ConnectedUser.CurrentClub.Id, out _);
                throw;
            }
        }


        // Short per-club cache for the fill-all-groups fetch (param ethernet_relay_caching = 1),
        // so repeated requests within the polling interval share one all-groups query.
        private static readonly ConcurrentDictionary<int, CalCache> _calCache = new ConcurrentDictionary<int, CalCache>();

        /// <summary>
        /// Timestamp and Data are only read or written while GetCachedAllGroups holds the lock on
        /// the entry.
        /// </summary>
        private sealed class CalCache
        {
            public DateTime Timestamp;
            public STCALENDARDataTable Data;
        }

        /// <summary>
        /// GetOrAdd gives each club one entry, and locking it makes concurrent callers from the
        /// same club wait for one fetch and then reuse its table. The entry is refilled when it is
        /// empty or older than 29 seconds by ConnectedUser.Now; for example, a table fetched at
        /// 18:00:00 is reused at 18:00:20 and refetched at 18:00:30. A reused table covers the
        /// window of the request that filled it, not the caller's aStart and aStop.
        /// </summary>
        private STCALENDARDataTable GetCachedAllGroups(STCALENDARTableAdapter aAdapter, DateTime aStart, DateTime aStop)
        {
            var lEntry = _calCache.GetOrAdd(ConnectedUser.CurrentClub.Id, _ => new CalCache());
            lock (lEntry)
            {
                if (lEntry.Data == null
                    || lEntry.Timestamp == default
                    || ConnectedUser.Now.Subtract(lEntry.Timestamp).TotalSeconds > 29)
                {
                    var lFresh = new STCALENDARDataTable();
                    aAdapter.FillByBetweenLightsPresent(lFresh, 0, aStart, aStop);
                    lEntry.Data = lFresh;
                    lEntry.Timestamp = ConnectedUser.Now;
                }
                return lEntry.Data;
            }
        }
    }
}
