using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.API.Models;

namespace Drabezo.TorveNo.BusinessLayer.Spots
{
    /// <summary>
    /// Verrijkt (spot-)reserveringen in API-lijsten met het standplaatsnummer —
    /// "de stoel die een reservering aanbiedt is weer een spot".
    ///
    /// Datagedreven: ongeacht clubconfiguratie (spots op, standplaatsen uit).
    /// Fail-safe: draait 'ie niet, dan blijft SpotNumber null en toont de client
    /// het klassieke stoelnummer via <see cref="SpotDisplayHelper.SeatDisplay"/>.
    ///
    /// Aanroepers (service-methodes) roepen dit zelf aan na het ophalen, zodat
    /// alle consumenten (Web, app, exports…) profiteren.
    /// </summary>
    public static class SpotApiHelper
    {
        /// <summary>Vult SpotNumber op groepsreserveringen (normaal).</summary>
        public static void FillSpots(ConnectedUser aConnectedUser, List<GroupReservationModel> aList)
        {
            // A null or empty list returns early, so no spot lookup is made.
            if (aList == null || aList.Count == 0)
            {
                return;
            }
            // Waiting-list reservations are left out of the lookup because standby has no fixed
            // spot. Only booked ids are queried.
            var spots = Load(aConnectedUser, aList.Where(r => !r.IsWaitingListReservation).Select(r => r.Id));
            for (int i = 0; i < aList.Count; i++)
            {
                if (aList[i].IsWaitingListReservation)
                {
                    continue; // standby heeft geen vaste plek
                }
                // Reservations without a spot entry keep SpotNumber null.
                if (spots.TryGetValue(aList[i].Id, out var spot))
                {
                    // Copy the item, set it and write it back. If the model is a value type, the
                    // change only sticks this way; for a class the write-back changes nothing.
                    var m = aList[i];
                    m.SpotNumber = spot.NumberText;
                    aList[i] = m;
                }
            }
        }

        /// <summary>Vult SpotNumber op employee-reserveringen.</summary>
        public static void FillSpots(ConnectedUser aConnectedUser, List<GroupReservationEmployeeModel> aList)
        {
            if (aList == null || aList.Count == 0)
            {
                return;
            }
            var spots = Load(aConnectedUser, aList.Where(r => !r.IsWaitingListReservation).Select(r => r.Id));
            for (int i = 0; i < aList.Count; i++)
            {
                if (aList[i].IsWaitingListReservation)
                {
                    continue;
                }
                if (spots.TryGetValue(aList[i].Id, out var spot))
                {
                    // Same copy, set and write-back as for group reservations, so the change is
                    // stored in the list.
                    var m = aList[i];
                    m.SpotNumber = spot.NumberText;
                    aList[i] = m;
                }
            }
        }

        /// <summary>Vult SpotNumber op lid-reserveringen.</summary>
        public static void FillSpots(ConnectedUser aConnectedUser, List<MemberReservationDT> aList)
        {
            if (aList == null || aList.Count == 0)
            {
                return;
            }
            // Member reservations have no waiting-list filter, so every id is looked up.
            var spots = Load(aConnectedUser, aList.Select(r => r.Id));
            foreach (var r in aList)
            {
                if (spots.TryGetValue(r.Id, out var spot))
                {
                    r.SpotNumber = spot.NumberText;
                }
            }
        }

        private static Dictionary<int, ReservationSpotInfo> Load(ConnectedUser aConnectedUser, IEnumerable<int> aIds)
        {
            try
            {
                // A lookup failure must not break the list. It is logged and an empty map is
                // returned, so SpotNumber stays null.
                return new SpotEngine(aConnectedUser).GetReservationSpots(aIds);
            }
            catch (Exception ex)
            {
                aConnectedUser.InsertLoggingError(ex, false, "SpotApiHelper.FillSpots");
                return new Dictionary<int, ReservationSpotInfo>();
            }
        }
    }
}
