/*
 * Manages seat spots on a room's floor plan for each calendar item. Members hold a spot for a
 * short time, and a hold becomes a reservation when a booking is created. Staff can move, block or
 * release spots, and a new floor plan version is carried over onto future items. Each write first
 * resolves a SpotContext through GetContext, then opens a Session via Lock, which takes an
 * exclusive application lock on the item inside a transaction. It then runs Cleanup, reloads rows
 * with LoadRows, derives per-spot states with States, writes and commits. Assign is the shared
 * placement routine, and push messages about moved spots go out only after the commit, on a
 * background task.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer.Spots
{
    /// <summary>
    /// Regie van de plaatsjesmodule.
    ///
    /// Alle schrijfacties per agenda-item worden geserialiseerd via sp_getapplock en in één
    /// transactie uitgevoerd: tellen → opruimen → toewijzen. Dat maakt het onmogelijk dat twee
    /// leden hetzelfde plaatsje krijgen, en dat een reservering in een tussenstand zichtbaar is.
    /// </summary>
    public class SpotEngine : BusinessObject
    {
        /// <summary>
        /// Lifetime of a member's hold, in seconds. Hold adds it to Now to get hold_expires_on,
        /// GetMap passes it to the map model, and Cleanup deletes holds whose expiry has passed.
        /// With 180, a hold made at 10:00:00 expires at 10:03:00.
        /// </summary>
        public const int HoldSeconds = 180;

        /// <summary>
        /// Floor plan and settings reader used by every lookup in this class. It is created once
        /// per engine for the same connected user and is also exposed through Store.
        /// </summary>
        private readonly FloorPlanStore mStore;

        public SpotEngine(ConnectedUser aConnectedUser)
        {
            // Every query in this class opens its connection through this connected user, so it
            // must be set before any other member is used.
            ConnectedUser = aConnectedUser;
            mStore = new FloorPlanStore(aConnectedUser);
        }

        public FloorPlanStore Store => mStore;

        /// <summary>
        /// Instellingen voor een activiteit. Zonder agenda-item: uit.
        /// </summary>
        public ActivitySpotSettings SettingsFor(CalendarItem aItem)
        {
            // A null item yields the Off settings without touching the store. Otherwise settings
            // are looked up by the item's SetId, so all items of one set share one configuration.
            return aItem == null ? ActivitySpotSettings.Off(null) : mStore.GetSettings(aItem.SetId);
        }

        /// <summary>
        /// De plattegrond die op dit item van toepassing is, of null als de activiteit geen
        /// plaatsjes gebruikt of de zaal geen actuele plattegrond heeft.
        /// </summary>
        public SpotContext GetContext(CalendarItem aItem)
        {
            // Each check below returns null rather than throwing, and callers read null as "no
            // floor plan applies". Hold and ChangeSpot then fail with SPOTNOTAPPLICABLE, while
            // HasFreeSpots and ConfirmHold simply succeed.
            if (aItem == null)
                return null;

            ActivitySpotSettings lSettings = SettingsFor(aItem);

            // A room id of zero or below means the item has no usable room, so spots stay off even
            // when the set has them switched on.
            if (!lSettings.IsOn || aItem.RoomId <= 0)
                return null;

            FloorPlanRecord lPlan = mStore.GetByRoom(aItem.RoomId);

            // A room without a plan, or a plan without a current version, also ends the lookup.
            // The current version is what later decides element ids and numbers.
            if (lPlan?.CurrentVersionId == null)
                return null;

            FloorPlanVersionRecord lVersion = mStore.GetVersion(lPlan.CurrentVersionId.Value);

            if (lVersion == null)
                return null;

            // The context bundles item, settings, plan and version. The Layout, SpotsInCapacity
            // and Capacity used by States, GetMap and Assign are read from this object.
            return new SpotContext {CalendarItem = aItem, Settings = lSettings, FloorPlan = lPlan, Version = lVersion};
        }

        /// <summary>
        /// De modus van de plaatsjes voor deze set in deze zaal; uit als de set geen plaatsjes
        /// gebruikt of de zaal geen actuele plattegrond heeft.
        /// </summary>
        public SpotMode ModeFor(string aSetId, int aRoomId)
        {
            // Unlike GetContext, this works from a set id and room id without a calendar item. Any
            // failure is logged and turned into Off, so a broken configuration never stops the
            // caller.
            try
            {
                ActivitySpotSettings lSettings = mStore.GetSettings(aSetId);

                // Returns the configured mode only when the set has spots on, the room id is
                // positive and the room's plan has a current version. It does not load the version
                // itself.
                return lSettings.IsOn && aRoomId > 0 && mStore.GetByRoom(aRoomId)?.CurrentVersionId != null ? lSettings.Mode : SpotMode.Off;
            }
            catch (Exception aException)
            {
                InsertLoggingError(aException, "ModeFor");
                return SpotMode.Off;
            }
        }

        /// <summary>Is er een plattegrond van toepassing?</summary>
        public bool Applies(CalendarItem aItem)
        {
            // Any exception while building the context is logged and reported as "no plan
            // applies".
            try { return GetContext(aItem) != null; }
            catch (Exception aException)
            {
                InsertLoggingError(aException, "Applies");
                return false;
            }
        }

        /// <summary>
        /// Het woord voor zo'n plaatsje, in de taal van het lid.
        ///
        /// Een eigen naam uit de instellingen wint. Alleen waar zo'n naam ontbreekt, kijkt het
        /// systeem naar het dominante plaatsje op de plattegrond, of anders naar lblSpot.
        /// </summary>
        public string LabelFor(ActivitySpotSettings aSettings, string aLanguageId, FloorPlanLayout aLayout = null)
        {
            // Resolution order: the settings' own label for the language first, then the dominant
            // spot on the layout, then the generic lblSpot resource. A null settings or layout
            // just skips that step.
            string lOwn = aSettings?.LabelFor(aLanguageId);

            if (!string.IsNullOrWhiteSpace(lOwn))
                return lOwn;

            FloorPlanElement lDominant = aLayout?.DominantSpot;

            if (lDominant != null)
            {
                // Eigen tekst gaat vóór een vertaling.
                if (lDominant.TypeKey == "custom" && !string.IsNullOrWhiteSpace(lDominant.TypeName))
                    return lDominant.TypeName.Trim();

                // For a non-custom type, or a custom one without a name, the type key is mapped to
                // a resource key and translated. An empty translation falls through to the generic
                // label.
                string lName = Translate(FloorPlanEquipment.ResourceKey(lDominant.TypeKey), aLanguageId);

                if (!string.IsNullOrWhiteSpace(lName))
                    return lName;
            }

            return Translate("lblSpot", aLanguageId);
        }

        public string LabelFor(CalendarItem aItem, string aLanguageId)
        {
            // The context is null when no plan applies. The settings are then loaded directly so
            // an own label still wins, and the layout step is skipped.
            SpotContext lContext = GetContext(aItem);

            return LabelFor(lContext?.Settings ?? SettingsFor(aItem), aLanguageId, lContext?.Layout);
        }

        // ------------------------------------------------------------------
        //  Basis
        // ------------------------------------------------------------------
        private Session Lock(int aCalId)
        {
            // Each Session owns one new connection and one transaction, and callers dispose it in
            // a using block. Work not committed is rolled back when the transaction is disposed.
            Session lSession = new Session {Connection = ConnectedUser.GetConnection()};

            try
            {
                lSession.Transaction = lSession.Connection.BeginTransaction();

                // With LockOwner Transaction, the application lock is held until the transaction
                // ends, so other Lock calls for the same item wait here for up to 15000 ms. A
                // negative return code is raised as a severity 16 error, which surfaces as a
                // SqlException.
                using (SqlCommand lCommand = lSession.Command(
                    "\r\n" + @"DECLARE @r int;
EXEC @r = sp_getapplock @Resource = @resource, @LockMode = 'Exclusive', @LockOwner = 'Transaction', @LockTimeout = 15000;
IF @r < 0 RAISERROR('spot lock timeout', 16, 1);"))
                {
                    // The resource name is the prefix plus the calendar id, so locking is per
                    // item. Different items never block each other, while all writers to one item
                    // run one at a time.
                    lCommand.Parameters.Add("@resource", SqlDbType.NVarChar, 64).Value = "CPSPOT_" + aCalId;
                    lCommand.ExecuteNonQuery();
                }
            }
            catch
            {
                // On any failure, including a lock timeout, connection and transaction are
                // released before rethrowing, because the caller never receives a Session to
                // dispose.
                lSession.Dispose();
                throw;
            }

            return lSession;
        }

        /// <summary>Losse reserveringen opruimen en verlopen holds weggooien.</summary>
        private void Cleanup(Session aSession, int aCalId, int aRoomId)
        {
            // Two statements in the caller's transaction. The first drops expired holds. The
            // second deletes reservation rows whose reservation is no longer live (missing or
            // cancelled in the member set table), and OUTPUT INTO copies each deleted row to
            // history in the same step, with the given room and 'cleanup' as author. Every locked
            // operation runs this before LoadRows, so stale rows never count as occupied.
            using (SqlCommand lCommand = aSession.Command(@"
DELETE FROM Planner.STCALENDARSPOT WHERE cal_id = @cal_id AND state = 1 AND hold_expires_on < @now;
DELETE s
OUTPUT DELETED.cal_id, @room_id, DELETED.set_sequence_no, DELETED.member_id, DELETED.element_id, DELETED.spot_number, 3, DELETED.assigned_by, @now, N'cleanup'
INTO Planner.STCALENDARSPOTHISTORY (cal_id, room_id, set_sequence_no, member_id, element_id, spot_number, action, assigned_by, created_on, created_by)
FROM Planner.STCALENDARSPOT s
WHERE s.cal_id = @cal_id AND s.state = 2
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSET m WHERE m.set_sequence_no = s.set_sequence_no AND m.cal_id = s.cal_id AND ISNULL(m.cancelled, 0) = 0);"))
            {
                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
                lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = aRoomId;
                // Now is the single cut-off for both deletes. The comparison is strict, so a hold
                // expiring exactly at Now survives this pass.
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Reads every spot row of the item in any state, inside the caller's transaction, so the
        /// result matches what the lock protects.
        /// </summary>
        private static List<CalendarSpotRow> LoadRows(Session aSession, int aCalId)
        {
            List<CalendarSpotRow> lRows = new List<CalendarSpotRow>();

            using (SqlCommand lCommand = aSession.Command(@"
SELECT cal_id, element_id, state, member_id, set_sequence_no, version_id, spot_number, hold_expires_on, assigned_by, assigned_on
FROM Planner.STCALENDARSPOT WHERE cal_id = @cal_id"))
            {
                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                    while (lReader.Read())
                        lRows.Add(ReadRow(lReader));
            }

            return lRows;
        }

        /// <summary>
        /// Nullable columns are read with as/is patterns, so DBNull becomes null. state and
        /// assigned_on are converted directly, and a NULL there would make the conversion throw.
        /// assigned_by is taken only when it arrives as a byte.
        /// </summary>
        private static CalendarSpotRow ReadRow(IDataRecord aRecord)
        {
            return new CalendarSpotRow
            {
                CalId          = Convert.ToInt32(aRecord["cal_id"]),
                ElementId      = Convert.ToInt32(aRecord["element_id"]),
                State          = (SpotRowState) Convert.ToInt32(aRecord["state"]),
                MemberId       = aRecord["member_id"] as int?,
                ReservationId  = aRecord["set_sequence_no"] as int?,
                VersionId      = aRecord["version_id"] as int?,
                SpotNumber     = aRecord["spot_number"] as string,
                HoldExpiresOn  = aRecord["hold_expires_on"] as DateTime?,
                AssignedBy     = aRecord["assigned_by"] is byte lBy ? (SpotAssignedBy?) lBy : null,
                AssignedOn     = Convert.ToDateTime(aRecord["assigned_on"])
            };
        }

        /// <summary>
        /// In-memory view of one non-cancelled reservation of the item, joined with its member
        /// record. Name comes from the reservation, FirstName from the member's surname column, and
        /// Quantity is at least 1.
        /// </summary>
        private sealed class LiveReservation
        {
            public int Id;
            public int MemberId;
            public string Name;
            public string FirstName;
            public int Quantity;
            public bool Present;
            public DateTime? BookedOn;
            public string CreatedBy;
            public string ImageHash;
        }

        /// <summary>
        /// Rows are ordered by set_sequence_no, which is the order AutoAssign and MigrateRoom fill
        /// reservations in. Earlier bookings therefore pick from the free spots first.
        /// </summary>
        private static List<LiveReservation> LoadReservations(Session aSession, int aCalId)
        {
            List<LiveReservation> lReservations = new List<LiveReservation>();

            using (SqlCommand lCommand = aSession.Command(@"
SELECT s.set_sequence_no, s.member_id, s.name, s.quantity, s.present, s.booked_on, s.created_by, m.surname, m.picture_hash
FROM Member.STMEMBERSET s
LEFT JOIN Member.STMEMBER m ON m.member_id = s.member_id
WHERE s.cal_id = @cal_id AND ISNULL(s.cancelled, 0) = 0 ORDER BY s.set_sequence_no"))
            {
                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                    while (lReader.Read())
                        lReservations.Add(new LiveReservation
                                          {
                                              Id       = Convert.ToInt32(lReader["set_sequence_no"]),
                                              MemberId = Convert.ToInt32(lReader["member_id"]),
                                              Name     = (lReader["name"] as string)?.Trim(),
                                              FirstName = (lReader["surname"] as string)?.Trim(),
                                              Quantity = Math.Max(1, lReader["quantity"] is int lQ ? lQ : 1),
                                              Present  = lReader["present"] is bool lP && lP,
                                              BookedOn = lReader["booked_on"] as DateTime?,
                                              CreatedBy = (lReader["created_by"] as string)?.Trim(),
                                              ImageHash = lReader["picture_hash"] is DBNull ? null : Convert.ToString(lReader["picture_hash"])
                                          });
            }

            return lReservations;
        }

        /// <summary>
        /// Writes one spot row tied to the current plan version, copying the element's number cut
        /// to 10 characters. The caller removes any existing row for the element first, since the
        /// lookups in this class keep only the first row per element.
        /// </summary>
        private void InsertRow(Session aSession, SpotContext aContext, FloorPlanElement aElement, SpotRowState aState,
                               int? aMemberId, int? aReservationId, DateTime? aExpires, SpotAssignedBy? aBy, string aChangedBy)
        {
            using (SqlCommand lCommand = aSession.Command(@"
INSERT INTO Planner.STCALENDARSPOT (cal_id, element_id, state, member_id, set_sequence_no, version_id, spot_number, hold_expires_on, assigned_by, assigned_on, changed_by)
VALUES (@cal_id, @element_id, @state, @member_id, @reservation_id, @version_id, @number, @expires, @by, @now, @changed_by)"))
            {
                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aContext.CalendarItem.Id;
                lCommand.Parameters.Add("@element_id", SqlDbType.Int).Value = aElement.Id;
                lCommand.Parameters.Add("@state", SqlDbType.TinyInt).Value = (byte)aState;
                lCommand.Parameters.Add("@member_id", SqlDbType.Int).Value = (object)aMemberId ?? DBNull.Value;
                lCommand.Parameters.Add("@reservation_id", SqlDbType.Int).Value = (object)aReservationId ?? DBNull.Value;
                lCommand.Parameters.Add("@version_id", SqlDbType.Int).Value = aContext.Version.VersionId;
                lCommand.Parameters.Add("@number", SqlDbType.NVarChar, 10).Value = (object) Truncate(aElement.Number, 10) ?? DBNull.Value;
                lCommand.Parameters.Add("@expires", SqlDbType.DateTime).Value = (object)aExpires ?? DBNull.Value;
                lCommand.Parameters.Add("@by", SqlDbType.TinyInt).Value = aBy.HasValue ? (object) (byte) aBy.Value : DBNull.Value;
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                // A null author is stored as an empty string, and any author is cut to 100
                // characters.
                lCommand.Parameters.Add("@changed_by", SqlDbType.NVarChar, 100).Value = (object) Truncate(aChangedBy ?? string.Empty, 100);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes whatever row the element has for the item, regardless of state or owner. Callers
        /// decide beforehand whether that is allowed.
        /// </summary>
        private void DeleteRow(Session aSession, int aCalId, int aElementId)
        {
            using (SqlCommand lCommand = aSession.Command(
                "DELETE FROM Planner.STCALENDARSPOT WHERE cal_id = @cal_id AND element_id = @element_id"))
            {
                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
                lCommand.Parameters.Add("@element_id", SqlDbType.Int).Value = aElementId;
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Appends one audit entry in the caller's transaction, so it commits or rolls back
        /// together with the change it describes. A null element stores NULL element and number;
        /// Assign and MigrateRoom use this to record a reservation left without a spot.
        /// </summary>
        private void History(Session aSession, SpotContext aContext, int? aReservationId, int? aMemberId,
                             FloorPlanElement aElement, SpotHistoryAction aAction, SpotAssignedBy? aBy, string aCreatedBy)
        {
            using (SqlCommand lCommand = aSession.Command(@"
INSERT INTO Planner.STCALENDARSPOTHISTORY (cal_id, room_id, set_sequence_no, member_id, element_id, spot_number, action, assigned_by, created_on, created_by)
VALUES (@cal_id, @room_id, @reservation_id, @member_id, @element_id, @number, @action, @by, @now, @created_by)"))
            {
                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aContext.CalendarItem.Id;
                lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = aContext.CalendarItem.RoomId;
                lCommand.Parameters.Add("@reservation_id", SqlDbType.Int).Value = (object)aReservationId ?? DBNull.Value;
                lCommand.Parameters.Add("@member_id", SqlDbType.Int).Value = (object)aMemberId ?? DBNull.Value;
                lCommand.Parameters.Add("@element_id", SqlDbType.Int).Value = (object)aElement?.Id ?? DBNull.Value;
                lCommand.Parameters.Add("@number", SqlDbType.NVarChar, 10).Value = (object) Truncate(aElement?.Number, 10) ?? DBNull.Value;
                lCommand.Parameters.Add("@action", SqlDbType.TinyInt).Value = (byte)aAction;
                lCommand.Parameters.Add("@by", SqlDbType.TinyInt).Value = aBy.HasValue ? (object) (byte) aBy.Value : DBNull.Value;
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lCommand.Parameters.Add("@created_by", SqlDbType.NVarChar, 100).Value = (object) Truncate(aCreatedBy ?? string.Empty, 100);
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Status per plaatsje. Een eigen hold telt voor het lid als vrij; een plaatsje dat buiten de
        /// klassengrootte valt staat op <see cref="SpotState.NotInClass"/>.
        /// </summary>
        private Dictionary<int, SpotState> States(SpotContext aContext, List<CalendarSpotRow> aRows, int? aMemberId, bool aStaff)
        {
            // Spots inside the class capacity. A spot outside this set that would otherwise be
            // free becomes NotInClass instead of Free.
            HashSet<int> lInCapacity = aContext.SpotsInCapacity;
            Dictionary<int, SpotState> lStates = new Dictionary<int, SpotState>();

            // If one element has several rows, only the first one read counts.
            Dictionary<int, CalendarSpotRow> lRows = aRows.GroupBy(r => r.ElementId).ToDictionary(g => g.Key, g => g.First());

            foreach (FloorPlanElement lElement in aContext.Layout.Spots)
            {
                // Hidden spots get no entry at all, and callers treat a missing entry as unusable.
                // For example, Hold rejects such a spot and GetMap shows it as Unavailable.
                if (lElement.Status == "hidden")
                    continue;

                SpotState lState;

                // An existing row decides the state before any property of the element. A member's
                // own hold reads as Free for that member so Hold can re-pick it. Another member's
                // hold is Held, a reservation is Reserved, and any other row state, such as a
                // block, is Blocked. Example: while member 7 holds element 12, member 7 sees it as
                // Free and member 8 as Held.
                if (lRows.TryGetValue(lElement.Id, out CalendarSpotRow lRow))
                {
                    lState = lRow.State switch
                    {
                        SpotRowState.Held     => (aMemberId.HasValue && lRow.MemberId == aMemberId) ? SpotState.Free : SpotState.Held,
                        SpotRowState.Reserved => SpotState.Reserved,
                        _                     => SpotState.Blocked
                    };
                }
                else if (!lElement.IsBookable || (!lElement.Online && !aStaff))
                {
                    // Without a row, a non-bookable element is Unavailable, and so is an offline
                    // one when the caller is not staff. Staff can therefore see offline spots as
                    // Free or NotInClass.
                    lState = SpotState.Unavailable;
                }
                else if (!lInCapacity.Contains(lElement.Id))
                {
                    lState = SpotState.NotInClass;
                }
                else
                {
                    lState = SpotState.Free;
                }

                lStates[lElement.Id] = lState;
            }

            return lStates;
        }

        /// <summary>Zijn er genoeg plaatsjes vrij? Zonder plattegrond altijd.</summary>
        public bool HasFreeSpots(CalendarItem aItem, int? aMemberId, int aQuantity)
        {
            // No context means no plan, so there is no limit and the answer is true for any
            // quantity. Otherwise the member's own hold counts as free, so it does not count
            // against their own request.
            SpotContext lContext = GetContext(aItem);

            return lContext == null || CountFree(lContext, aMemberId) >= aQuantity;
        }

        public int CountFree(SpotContext aContext, int? aMemberId)
        {
            // Takes the item lock even though it only counts, because Cleanup deletes stale rows
            // and must not interleave with writers. The commit keeps those deletions. Counting
            // uses the member view, so offline spots are not counted.
            using (Session lSession = Lock(aContext.CalendarItem.Id))
            {
                Cleanup(lSession, aContext.CalendarItem.Id, aContext.CalendarItem.RoomId);
                List<CalendarSpotRow> lRows = LoadRows(lSession, aContext.CalendarItem.Id);
                lSession.Commit();

                return States(aContext, lRows, aMemberId, false).Count(kv => kv.Value == SpotState.Free);
            }
        }

        /// <summary>De plattegrond voor de app of de kassa.</summary>
        public SpotMapModel GetMap(CalendarItem aItem, Member aMember, bool aStaff, string aLanguageId)
        {
            // Returns null when no plan applies, so callers must handle a missing map.
            SpotContext lContext = GetContext(aItem);

            if (lContext == null)
                return null;

            int? lMemberId = aMember?.MemberId;

            List<CalendarSpotRow> lRows;
            List<LiveReservation> lReservations;

            // Rows and reservations are read under the lock after Cleanup, and the transaction is
            // committed at once. Everything after this block works on that snapshot without
            // holding the lock.
            using (Session lSession = Lock(aItem.Id))
            {
                Cleanup(lSession, aItem.Id, aItem.RoomId);
                lRows = LoadRows(lSession, aItem.Id);
                lReservations = LoadReservations(lSession, aItem.Id);
                lSession.Commit();
            }

            Dictionary<int, SpotState> lStates = States(lContext, lRows, lMemberId, aStaff);
            // These lookups keep only the first row per element and the first reservation per id.
            Dictionary<int, CalendarSpotRow> lRowsById = lRows.GroupBy(r => r.ElementId).ToDictionary(g => g.Key, g => g.First());
            Dictionary<int, LiveReservation> lReservationsById = lReservations.GroupBy(r => r.Id).ToDictionary(g => g.Key, g => g.First());

            // The change deadline is the start time minus the configured minutes. For example, an
            // 18:00 class with 60 minutes gives 17:00, and CanChange is true only before that.
            DateTime lChangeUntil = aItem.StartTime.AddMinutes(-lContext.Settings.ChangeUntilMinutes);

            // ClassSpotCount never goes below zero. PlanSpotCount counts every bookable spot on
            // the plan, regardless of capacity.
            SpotMapModel lMap = new SpotMapModel
                                {
                                    CalendarItemId = aItem.Id,
                                    Mode           = lContext.Settings.Mode,
                                    SpotLabel      = LabelFor(lContext.Settings, aLanguageId, lContext.Layout),
                                    VersionId      = lContext.Version.VersionId,
                                    RoomName       = aItem.Room?.Description,
                                    Cols           = lContext.Layout.Cols,
                                    Rows           = lContext.Layout.Rows,
                                    ChangeUntil    = lChangeUntil,
                                    CanChange      = Now < lChangeUntil,
                                    HoldSeconds    = HoldSeconds,
                                    InstructorName = aItem.Employee?.FirstName?.Trim(),
                                    PlanSpotCount  = lContext.Layout.BookableSpots.Count(),
                                    ClassSpotCount = Math.Max(0, lContext.Capacity)
                                };

            // Every layout element is sent, not only spots, so the client can draw the whole room.
            // Hidden spots are left out for members but kept for staff; since States gives them no
            // entry, they show as Unavailable.
            foreach (FloorPlanElement lElement in lContext.Layout.Elements)
            {
                if (lElement.Kind == "spot" && lElement.Status == "hidden" && !aStaff)
                    continue;

                SpotMapElementModel lModel = new SpotMapElementModel
                                             {
                                                 Id        = lElement.Id,
                                                 Kind      = lElement.Kind,
                                                 X         = lElement.X,
                                                 Y         = lElement.Y,
                                                 W         = lElement.W,
                                                 H         = lElement.H,
                                                 Rotation  = lElement.Rotation,
                                                 Number    = lElement.Number,
                                                 Label     = lElement.Label,
                                                 SpotType  = lElement.SpotType,
                                                 Icon      = lElement.Icon,
                                                 Text      = lElement.Text,
                                                 TypeKey   = lElement.TypeKey,
                                                 TypeName  = lElement.TypeName,
                                                 Zone      = lElement.Zone,
                                                 Online    = lElement.Online
                                             };

                if (lElement.Kind == "spot")
                {
                    // Spots missing from the state dictionary, which are the hidden ones, default
                    // to Unavailable.
                    lModel.State = lStates.TryGetValue(lElement.Id, out SpotState lState) ? lState : SpotState.Unavailable;

                    if (lRowsById.TryGetValue(lElement.Id, out CalendarSpotRow lRow))
                    {
                        // IsMine is set only for the member's reserved rows, not for a hold. A
                        // hold is reported once, through HeldElementId and HoldExpiresOn.
                        lModel.IsMine = lMemberId != null && lRow.MemberId == lMemberId && lRow.State == SpotRowState.Reserved;

                        if (lMemberId != null && lRow.MemberId == lMemberId && lRow.State == SpotRowState.Held)
                        {
                            lMap.HeldElementId = lElement.Id;
                            lMap.HoldExpiresOn = lRow.HoldExpiresOn;
                        }

                        // Only staff get the occupant's ids, names, picture hash and presence. In
                        // a member's map, other occupants appear only as states.
                        if (aStaff && lRow.State == SpotRowState.Reserved)
                        {
                            lModel.MemberId = lRow.MemberId;
                            lModel.ReservationId = lRow.ReservationId;

                            if (lRow.ReservationId is int lReservationId && lReservationsById.TryGetValue(lReservationId, out LiveReservation lLive))
                            {
                                lModel.MemberName = lLive.Name;
                                lModel.MemberShortName = ShortName(lLive.Name);
                                lModel.MemberInitials = Initials(lLive.Name);
                                lModel.MemberFirstName = FirstNameOf(lLive);
                                lModel.MemberImageHash = lLive.ImageHash;
                                lModel.Present = lLive.Present;
                            }
                        }
                    }

                    if (aStaff)
                        lModel.Note = lElement.Note;

                    // With several reserved spots, MyElementIds collects them all, and
                    // MyReservationId ends up as the reservation id of the last one in layout
                    // order.
                    if (lModel.IsMine)
                    {
                        lMap.MyElementIds.Add(lElement.Id);
                        lMap.MyReservationId = lRowsById[lElement.Id].ReservationId;
                    }
                }

                lMap.Elements.Add(lModel);
            }

            // Joins the numbers of the member's spots; elements numbered 4 and 5 give "4, 5".
            lMap.MyNumbers = string.Join(", ", lMap.MyElementIds.Select(id => lContext.Layout.FindById(id)?.Number));
            // FreeCount counts only free spots that are offered online, even in the staff view
            // where offline spots can also be Free.
            lMap.FreeCount = lStates.Count(kv => kv.Value == SpotState.Free && (lContext.Layout.FindById(kv.Key)?.Online ?? false));

            if (lMemberId != null)
            {
                // Het plaatsje dat dit lid in deze zaal vaak had.
                int? lUsual = UsualElement(lMemberId.Value, aItem.RoomId, aItem.Id);

                // The usual spot is looked up outside the lock and excludes this item. It is
                // offered only if the element still exists in the current layout and is bookable,
                // whatever its state now.
                FloorPlanElement lElem = lUsual == null ? null : lContext.Layout.FindById(lUsual.Value);

                if (lElem != null && lElem.IsBookable)
                {
                    lMap.UsualElementId = lElem.Id;
                    lMap.UsualNumber    = lElem.Number;
                }

                // A member with no placed spot still gets the id of their first live reservation,
                // so the map also identifies a booking that has no spot yet.
                if (lMap.MyReservationId == null)
                {
                    LiveReservation lMine = lReservations.FirstOrDefault(r => r.MemberId == lMemberId.Value);

                    if (lMine != null && lMine.Id > 0)
                        lMap.MyReservationId = lMine.Id;
                }
            }

            if (aStaff)
            {
                // The staff-only part adds room and plan ids, the participant list with each
                // participant's spots, and the waiting list.
                lMap.RoomId = aItem.RoomId;
                lMap.FloorPlanId = lContext.FloorPlan.FloorPlanId;
                lMap.InstructorFullName = aItem.Employee?.FullName?.Trim();

                // Each participant's spots come from the snapshot rows reserved for that
                // reservation, and rows whose element is gone from the layout are dropped.
                // Non-numeric numbers sort after all numeric ones and then by text, so "2", "10",
                // "A1" come out in that order.
                lMap.Participants = lReservations.Select(r =>
                {
                    // Numeriek gesorteerd, want NVARCHAR zet "10" vóór "2".
                    List<FloorPlanElement> lSpots = lRows
                        .Where(x => x.State == SpotRowState.Reserved && x.ReservationId == r.Id)
                        .Select(x => lContext.Layout.FindById(x.ElementId))
                        .Where(e => e != null)
                        .OrderBy(e => int.TryParse(e.Number, out int lNumber) ? lNumber : int.MaxValue)
                        .ThenBy(e => e.Number)
                        .ToList();

                    // ByStaff is true when a creator is recorded and it differs from the
                    // reservation name, ignoring case. An empty creator counts as not by staff.
                    return new SpotParticipantModel
                           {
                               ReservationId = r.Id,
                               MemberId  = r.MemberId,
                               Name      = r.Name,
                               FirstName = FirstNameOf(r),
                               ImageHash = r.ImageHash,
                               Initials  = Initials(r.Name),
                               Present   = r.Present,
                               Quantity  = r.Quantity,
                               BookedOn  = r.BookedOn,
                               ByStaff   = !string.IsNullOrEmpty(r.CreatedBy) && !string.Equals(r.CreatedBy, r.Name, StringComparison.OrdinalIgnoreCase),
                               ElementIds = lSpots.Select(e => e.Id).ToList(),
                               Numbers    = lSpots.Select(e => e.Number).ToList()
                           };
                }).ToList();

                // The waiting list is read on a separate connection, outside the lock and the
                // snapshot above.
                lMap.Waitlist = LoadWaitlist(aItem.Id);
            }

            // The ETag is computed last, once the staff-only fields are filled, because
            // participants and waiting list feed the hash.
            lMap.ETag = ETag(lMap);

            return lMap;
        }

        private static string FirstNameOf(LiveReservation aReservation)
        {
            // The member's surname column is preferred. Otherwise the first space-separated word
            // of the reservation name is used, and a null or empty name gives an empty string.
            if (!string.IsNullOrWhiteSpace(aReservation.FirstName))
                return aReservation.FirstName;

            return (aReservation.Name ?? string.Empty).Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
        }

        /// <summary>
        /// Builds waiting-list entries in set_sequence_no order. A NULL member id becomes 0, and
        /// quantity follows the same at-least-one rule as live reservations.
        /// </summary>
        private List<SpotParticipantModel> LoadWaitlist(int aCalId)
        {
            List<SpotParticipantModel> lList = new List<SpotParticipantModel>();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT w.set_sequence_no, w.member_id, w.name, w.quantity, w.booked_on, m.surname
FROM Member.STMEMBERSETWAIT w
LEFT JOIN Member.STMEMBER m ON m.member_id = w.member_id
WHERE w.cal_id = @cal_id ORDER BY w.set_sequence_no", lConnection) {CommandTimeout = 30})
            {
                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                    while (lReader.Read())
                    {
                        string lName = (lReader["name"] as string)?.Trim();
                        string lFirst = (lReader["surname"] as string)?.Trim();

                        lList.Add(new SpotParticipantModel
                                  {
                                      ReservationId = Convert.ToInt32(lReader["set_sequence_no"]),
                                      MemberId = lReader["member_id"] is int lM ? lM : 0,
                                      Name     = lName,
                                      FirstName = FirstNameOf(new LiveReservation {Name = lName, FirstName = lFirst}),
                                      Initials = Initials(lName),
                                      Quantity = Math.Max(1, lReader["quantity"] is int lQ ? lQ : 1),
                                      BookedOn = lReader["booked_on"] as DateTime?
                                  });
                    }
            }

            return lList;
        }

        // ------------------------------------------------------------------
        //  Namen
        // ------------------------------------------------------------------
        private static string ShortName(string aName)
        {
            // Voornaam + eerste letter van de achternaam.
            if (string.IsNullOrWhiteSpace(aName))
                return string.Empty;

            // Example: "Anna de Vries" gives "Anna V."; middle words are skipped, and a single
            // word is returned as is.
            string[] lParts = aName.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);

            return lParts.Length <= 1 ? lParts[0] : lParts[0] + " " + lParts[lParts.Length - 1].Substring(0, 1).ToUpperInvariant() + ".";
        }

        private static string Initials(string aName)
        {
            if (string.IsNullOrWhiteSpace(aName))
                return string.Empty;

            string[] lParts = aName.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);

            // Takes the first letter of the first and last words, upper-cased. "anna de vries"
            // gives "AV", and a single word "anna" gives "A".
            return lParts.Length <= 1
                       ? lParts[0].Substring(0, 1).ToUpperInvariant()
                       : (lParts[0].Substring(0, 1) + lParts[lParts.Length - 1].Substring(0, 1)).ToUpperInvariant();
        }

        // ------------------------------------------------------------------
        //  ETag: alleen plaatsjes (status/lid/aanwezigheid), deelnemers en wachtlijst gaan in de hash.
        // ------------------------------------------------------------------
        private static string ETag(SpotMapModel aMap)
        {
            System.Text.StringBuilder lBuilder = new System.Text.StringBuilder();

            // The hash input covers the plan version, the member's hold and whether changes are
            // still allowed. Per spot it adds id, state, own flag, reservation id and presence,
            // and it also takes in participants and waiting list. Names and other display texts
            // are not part of it, so changing only those keeps the ETag.
            lBuilder.Append(aMap.VersionId).Append('|').Append(aMap.HeldElementId).Append('|').Append(aMap.CanChange);

            foreach (SpotMapElementModel lElement in aMap.Elements.Where(e => e.Kind == "spot"))
                lBuilder.Append('|').Append(lElement.Id).Append(':').Append((int) lElement.State)
                        .Append(lElement.IsMine ? "m" : "").Append(lElement.ReservationId).Append(lElement.Present == true ? "p" : "");

            if (aMap.Participants != null)
                foreach (SpotParticipantModel lPart in aMap.Participants)
                    lBuilder.Append("|r").Append(lPart.ReservationId).Append(lPart.Present ? "p" : "").Append(lPart.ElementIds.Count);

            if (aMap.Waitlist != null)
                foreach (SpotParticipantModel lWait in aMap.Waitlist)
                    lBuilder.Append("|w").Append(lWait.ReservationId);

            // FNV-1a 32-bit, als 8-cijferige hex.
            unchecked
            {
                // unchecked keeps the multiplication wrapping modulo 2^32 even when overflow
                // checking is on for the build. Each UTF-16 character, not each byte, is XORed in
                // before the multiply.
                uint lHash = 2166136261;

                foreach (char lChar in lBuilder.ToString())
                {
                    lHash ^= lChar;
                    lHash *= 16777619;
                }

                return lHash.ToString("x8");
            }
        }

        /// <summary>
        /// Het plaatsje dat dit lid in zijn laatste tien geboekte lessen in deze zaal het vaakst had.
        /// </summary>
        public int? UsualElement(int aMemberId, int aRoomId, int aExceptCalId = 0)
        {
            // Without a valid room there is nothing to compare against, so there is no usual spot.
            if (aRoomId <= 0)
                return null;

            // The inner query takes the member's ten most recent state 2 spot rows in this room,
            // excluding the given item. The outer query picks the element seen most often, with
            // the most recent use breaking ties. Example: elements 5, 5, 8, 8, 3 with 8 used last
            // give 8. Rows from other plan versions count too, so callers check that the element
            // still exists.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT TOP 1 x.element_id FROM (
    SELECT TOP 10 s.element_id, c.start_date
    FROM Planner.STCALENDARSPOT s
    JOIN Planner.STCALENDAR c ON c.cal_id = s.cal_id
    WHERE s.member_id = @member_id AND s.state = 2 AND c.room_id = @room_id AND s.cal_id <> @except
    ORDER BY c.start_date DESC) x
GROUP BY x.element_id
ORDER BY COUNT(*) DESC, MAX(x.start_date) DESC", lConnection) {CommandTimeout = 30})
            {
                lCommand.Parameters.Add("@member_id", SqlDbType.Int).Value = aMemberId;
                lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = aRoomId;
                lCommand.Parameters.Add("@except", SqlDbType.Int).Value = aExceptCalId;

                // No matching row yields null.
                return lCommand.ExecuteScalar() is int lElementId ? lElementId : (int?) null;
            }
        }

        // ------------------------------------------------------------------
        //  Holds
        // ------------------------------------------------------------------
        public SpotHoldResult Hold(CalendarItem aItem, Member aMember, int aElementId, string aLanguageId = null)
        {
            // An explicit language wins; otherwise the member's language is used for failure
            // messages.
            string lLanguageId = !string.IsNullOrEmpty(aLanguageId) ? aLanguageId : aMember?.LanguageId;

            SpotContext lContext = GetContext(aItem);

            if (lContext == null)
                return Fail("SPOTNOTAPPLICABLE", "msgSpotNotApplicable", lLanguageId);

            FloorPlanElement lTarget = lContext.Layout.FindById(aElementId);

            // These checks run before the lock, on the layout alone. A missing, non-bookable or
            // offline element can never be held by a member.
            if (lTarget == null || !lTarget.IsBookable || !lTarget.Online)
                return Fail("SPOTUNAVAILABLE", "msgSpotUnavailable", lLanguageId, lTarget?.Number);

            using (Session lSession = Lock(aItem.Id))
            {
                Cleanup(lSession, aItem.Id, aItem.RoomId);
                List<CalendarSpotRow> lRows = LoadRows(lSession, aItem.Id);
                // States uses the member view, so the member's current hold counts as Free.
                // Re-holding the same spot and switching to another both pass.
                Dictionary<int, SpotState> lStates = States(lContext, lRows, aMember.MemberId, false);

                // A refused request still commits, so the cleanup above is kept. Unavailable,
                // Blocked and NotInClass are reported as unavailable; Held and Reserved are
                // reported as taken, with the spot label in the message.
                if (!lStates.TryGetValue(aElementId, out SpotState lState) || lState != SpotState.Free)
                {
                    lSession.Commit();

                    return lState == SpotState.Unavailable || lState == SpotState.Blocked || lState == SpotState.NotInClass
                               ? Fail("SPOTUNAVAILABLE", "msgSpotUnavailable", lLanguageId, lTarget.Number)
                               : Fail("SPOTTAKEN", "msgSpotTaken", lLanguageId, lTarget.Number, LabelFor(lContext.Settings, lLanguageId, lContext.Layout));
                }

                // A member has at most one hold per item. Any previous hold, including one on this
                // same element, is deleted before the new row goes in, which also keeps the
                // element at one row.
                using (SqlCommand lReleaseCommand = lSession.Command(
                    "DELETE FROM Planner.STCALENDARSPOT WHERE cal_id = @cal_id AND member_id = @member_id AND state = 1"))
                {
                    lReleaseCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aItem.Id;
                    lReleaseCommand.Parameters.Add("@member_id", SqlDbType.Int).Value = aMember.MemberId;
                    lReleaseCommand.ExecuteNonQuery();
                }

                // Renewing a hold restarts the full HoldSeconds from now.
                DateTime lExpires = Now.AddSeconds(HoldSeconds);
                InsertRow(lSession, lContext, lTarget, SpotRowState.Held, aMember.MemberId, null, lExpires, SpotAssignedBy.Member, aMember.FullName);
                lSession.Commit();

                return new SpotHoldResult {Success = true, ElementId = lTarget.Id, Number = lTarget.Number, ExpiresOn = lExpires, HoldSeconds = HoldSeconds};
            }
        }

        /// <summary>
        /// Removes the member's hold without the item lock or cleanup. When no hold exists, the
        /// delete changes nothing.
        /// </summary>
        public void ReleaseHold(int aCalId, int aMemberId)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(
                "DELETE FROM Planner.STCALENDARSPOT WHERE cal_id = @cal_id AND member_id = @member_id AND state = 1", lConnection) {CommandTimeout = 30})
            {
                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;
                lCommand.Parameters.Add("@member_id", SqlDbType.Int).Value = aMemberId;
                lCommand.ExecuteNonQuery();
            }
        }

        /// <summary>Bevestigt de hold opnieuw; zonder plattegrond altijd geslaagd.</summary>
        public SpotHoldResult ConfirmHold(CalendarItem aItem, Member aMember, int aElementId, string aLanguageId = null)
        {
            // With a plan, this repeats the full Hold, which renews the expiry and fails if the
            // spot was lost meanwhile. Without a plan it simply succeeds.
            return GetContext(aItem) == null ? new SpotHoldResult {Success = true} : Hold(aItem, aMember, aElementId, aLanguageId);
        }

        /// <summary>
        /// Builds a failed result whose message is the translated key filled with up to two
        /// arguments. Null arguments become empty strings.
        /// </summary>
        private SpotHoldResult Fail(string aType, string aMessageKey, string aLanguageId, string aArg1 = "", string aArg2 = "")
        {
            return new SpotHoldResult
                   {
                       Success   = false,
                       ErrorType = aType,
                       Message   = Translate(aMessageKey, aLanguageId, aArg1 ?? string.Empty, aArg2 ?? string.Empty)
                   };
        }

        /// <summary>Het nummer (of de nummers) van de plaatsjes van een reservering.</summary>
        public string SpotNumberText(int aReservationId)
        {
            // A reservation without reserved spots is absent from the dictionary and gives an
            // empty string.
            return GetReservationSpots(new[] { aReservationId }).TryGetValue(aReservationId, out ReservationSpotInfo lInfo)
                ? lInfo.NumberText
                : string.Empty;
        }

        /// <summary>
        /// De geboekte plaatsjes bij een reeks aanmeldingen. Stille no-op zolang de tabel er nog niet is.
        /// </summary>
        public Dictionary<int, ReservationSpotInfo> GetReservationSpots(IEnumerable<int> aReservationIds)
        {
            Dictionary<int, ReservationSpotInfo> lResult = new Dictionary<int, ReservationSpotInfo>();
            // Ids of zero or below are dropped and duplicates removed. A null or empty input
            // returns an empty dictionary without opening a connection.
            List<int> lIds = aReservationIds?.Where(i => i > 0).Distinct().ToList() ?? new List<int>();

            if (lIds.Count == 0)
                return lResult;

            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                {
                    // Ids are queried in chunks of 500 to keep the IN list bounded. The values are
                    // ints joined with commas into the SQL text.
                    foreach (List<int> lChunk in Chunk(lIds, 500))
                    {
                        string lSql = "SELECT set_sequence_no, cal_id, element_id, spot_number" +
                                      " FROM Planner.STCALENDARSPOT WHERE state = 2 AND set_sequence_no IN (" + string.Join(",", lChunk) + ")" +
                                      " ORDER BY set_sequence_no, spot_number";

                        using (SqlCommand lCommand = new SqlCommand(lSql, lConnection) {CommandTimeout = 30})
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                            while (lReader.Read())
                            {
                                int lResId = Convert.ToInt32(lReader["set_sequence_no"]);

                                // Rows are grouped per reservation in ORDER BY order, so
                                // ElementIds and Numbers stay aligned index by index.
                                if (!lResult.TryGetValue(lResId, out ReservationSpotInfo lInfo))
                                    lResult[lResId] = lInfo = new ReservationSpotInfo
                                                              {
                                                                  ReservationId = lResId,
                                                                  CalId = Convert.ToInt32(lReader["cal_id"])
                                                              };

                                lInfo.ElementIds.Add(Convert.ToInt32(lReader["element_id"]));
                                lInfo.Numbers.Add(lReader["spot_number"] as string);
                            }
                    }
                }
            }
            catch (SqlException aException) when (aException.Number == 208)
            {
                // Invalid object name: tabel nog niet aangemaakt.
            }

            return lResult;
        }

        /// <summary>
        /// Alle geboekte plaatsjes van een agenda-item in één query. Stille no-op
        /// zolang de tabel er nog niet is.
        /// </summary>
        public Dictionary<int, ReservationSpotInfo> GetCalendarItemSpots(int aCalId)
        {
            Dictionary<int, ReservationSpotInfo> lResult = new Dictionary<int, ReservationSpotInfo>();

            try
            {
                // Same grouping as GetReservationSpots, filtered by item instead, with CalId taken
                // from the argument. It uses the same state 2 filter.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "SELECT set_sequence_no, cal_id, element_id, spot_number FROM Planner.STCALENDARSPOT" +
                    " WHERE state = 2 AND cal_id = @cal_id ORDER BY set_sequence_no, spot_number", lConnection) {CommandTimeout = 30})
                {
                    lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalId;

                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                        while (lReader.Read())
                        {
                            int lResId = Convert.ToInt32(lReader["set_sequence_no"]);

                            if (!lResult.TryGetValue(lResId, out ReservationSpotInfo lInfo))
                                lResult[lResId] = lInfo = new ReservationSpotInfo
                                                          {
                                                              ReservationId = lResId,
                                                              CalId = aCalId
                                                          };

                            lInfo.ElementIds.Add(Convert.ToInt32(lReader["element_id"]));
                            lInfo.Numbers.Add(lReader["spot_number"] as string);
                        }
                }
            }
            catch (SqlException aException) when (aException.Number == 208)
            {
                // Invalid object name: tabel nog niet aangemaakt.
            }

            return lResult;
        }

        // ------------------------------------------------------------------
        //  Hooks vanuit de reserveringsflow — een spot-fout breekt de boeking niet
        // ------------------------------------------------------------------
        /// <summary>Na het aanmaken van een reservering: holds bevestigen of omzetten, en opvullen.</summary>
        public ReservationSpotInfo AfterReservationCreated(CalendarItem aItem, Reservation aReservation, bool aByStaff, string aCreatedBy)
        {
            // Runs inside the booking flow, so every exception is logged and turned into null, and
            // the reservation itself stays in place.
            try
            {
                if (aItem == null || aReservation == null)
                    return null;

                SpotContext lContext = GetContext(aItem);

                if (lContext == null)
                    return null;

                using (Session lSession = Lock(aItem.Id))
                {
                    Cleanup(lSession, aItem.Id, aItem.RoomId);
                    List<CalendarSpotRow> lRows = LoadRows(lSession, aItem.Id);
                    // A quantity below 1 is treated as 1. Staff bookings are marked as assigned by
                    // staff and others as automatic, and the staff choice also makes Assign use
                    // the staff view of spot states.
                    ReservationSpotInfo lInfo = Assign(lSession, lContext, lRows, aReservation.Id, aReservation.MemberId, Math.Max(1, aReservation.Quantity), aByStaff ? SpotAssignedBy.Staff : SpotAssignedBy.Auto, aCreatedBy);
                    lSession.Commit();

                    return lInfo;
                }
            }
            catch (Exception aException)
            {
                InsertLoggingError(aException, false, nameof(SpotEngine) + "." + nameof(AfterReservationCreated), $"cal {aItem?.Id} reservation {aReservation?.Id}");
                return null;
            }
        }

        /// <summary>
        /// Wijst plaatsjes toe: eerst wat de aanmelding al heeft, dan de hold van het lid, dan
        /// (als er nog niets geplaatst is) het gebruikelijke plaatsje van het lid, en de rest in
        /// invulvolgorde zo dicht mogelijk bij het eerste plaatsje. Wat niet lukt, wordt in de
        /// historie als niet toegewezen vastgelegd.
        /// </summary>
        private ReservationSpotInfo Assign(Session aSession, SpotContext aContext, List<CalendarSpotRow> aRows,
                                           int aReservationId, int aMemberId, int aQuantity, SpotAssignedBy aBy, string aCreatedBy)
        {
            // Works on the caller's open Session and row snapshot and never commits. It keeps
            // lStates in step with its own writes, so one call never places a reservation twice on
            // the same spot.
            ReservationSpotInfo lInfo = new ReservationSpotInfo {ReservationId = aReservationId, CalId = aContext.CalendarItem.Id};

            // Spots the reservation already has count towards its quantity. With quantity 3 and
            // one existing row, lMissing is 2; once the quantity is met, nothing is written.
            List<CalendarSpotRow> lMine = aRows.Where(r => r.State == SpotRowState.Reserved && r.ReservationId == aReservationId).ToList();

            foreach (CalendarSpotRow lRow in lMine)
            {
                lInfo.ElementIds.Add(lRow.ElementId);
                lInfo.Numbers.Add(lRow.SpotNumber);
            }

            int lMissing = aQuantity - lMine.Count;

            if (lMissing <= 0)
                return lInfo;

            // States for this member: their own hold reads as Free, and a staff assignment also
            // sees offline spots.
            Dictionary<int, SpotState> lStates = States(aContext, aRows, aMemberId, aBy == SpotAssignedBy.Staff);
            List<FloorPlanElement> lPlaced = new List<FloorPlanElement>();

            // 1. De hold van het lid wordt omgezet in een reservering.
            CalendarSpotRow lChosen = aRows.FirstOrDefault(r => r.State == SpotRowState.Held && r.MemberId == aMemberId);

            // The UPDATE repeats the hold conditions in its WHERE clause, so it changes only a row
            // still held by this member. With zero affected rows, nothing is recorded and the hold
            // is not counted.
            if (lChosen != null)
            {
                FloorPlanElement lElement = aContext.Layout.FindById(lChosen.ElementId);

                if (lElement != null)
                    using (SqlCommand lCommand = aSession.Command(@"
UPDATE Planner.STCALENDARSPOT SET state = 2, set_sequence_no = @reservation_id, hold_expires_on = NULL, assigned_by = 0,
    assigned_on = @now, version_id = @version_id, spot_number = @number
WHERE cal_id = @cal_id AND element_id = @element_id AND state = 1 AND member_id = @member_id"))
                    {
                        lCommand.Parameters.Add("@reservation_id", SqlDbType.Int).Value = aReservationId;
                        lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                        lCommand.Parameters.Add("@version_id", SqlDbType.Int).Value = aContext.Version.VersionId;
                        lCommand.Parameters.Add("@number", SqlDbType.NVarChar, 10).Value = (object) Truncate(lElement.Number, 10) ?? DBNull.Value;
                        lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aContext.CalendarItem.Id;
                        lCommand.Parameters.Add("@element_id", SqlDbType.Int).Value = lElement.Id;
                        lCommand.Parameters.Add("@member_id", SqlDbType.Int).Value = aMemberId;

                        if (lCommand.ExecuteNonQuery() > 0)
                        {
                            // The history entry for a converted hold names the member as assigner,
                            // whatever aBy was.
                            History(aSession, aContext, aReservationId, aMemberId, lElement, SpotHistoryAction.Assigned, SpotAssignedBy.Member, aCreatedBy);
                            lInfo.ElementIds.Add(lElement.Id);
                            lInfo.Numbers.Add(lElement.Number);
                            lStates[lElement.Id] = SpotState.Reserved;
                            lPlaced.Add(lElement);
                            lMissing--;
                        }
                    }
            }

            // 2. De rest, in invulvolgorde.
            if (lMissing > 0)
            {
                // The fill order comes from the layout, driven by the plan's own fill-order
                // setting.
                List<FloorPlanElement> lFillOrder = aContext.Layout.FillOrder(aContext.FloorPlan.FillOrder);

                // The usual spot is tried only when the hold placed nothing, and only if it is
                // Free for this member. If taken, it becomes the anchor for the remaining spots.
                if (lPlaced.Count == 0)
                {
                    // Eerst het plaatsje dat dit lid vaak kiest, zolang het nog vrij is.
                    int? lUsual = UsualElement(aMemberId, aContext.CalendarItem.RoomId, aContext.CalendarItem.Id);
                    FloorPlanElement lUsualElement = lUsual == null ? null : aContext.Layout.FindById(lUsual.Value);

                    if (lUsualElement != null && lStates.TryGetValue(lUsualElement.Id, out SpotState lUsualState) && lUsualState == SpotState.Free)
                    {
                        lPlaced.Add(lUsualElement);
                        lStates[lUsualElement.Id] = SpotState.Reserved;
                        Place(lUsualElement, ref lMissing);
                    }
                }

                // Gewone plaatsjes vóór premium; daarbinnen zo dicht mogelijk bij het eerste plaatsje,
                // waarbij een rij verschil zwaarder weegt dan een kolom.
                while (lMissing > 0)
                {
                    // Each round rebuilds the free pool from lStates, where this call's placements
                    // are already Reserved. An empty pool ends the loop with spots still missing.
                    List<FloorPlanElement> lPool = lFillOrder.Where(x => lStates.TryGetValue(x.Id, out SpotState lSs) && lSs == SpotState.Free).ToList();

                    if (lPool.Count == 0)
                        break;

                    // The anchor is the first placed spot or, failing that, the first non-premium
                    // spot in fill order. OrderBy is stable, so fill order decides among equals.
                    FloorPlanElement lAnchor = lPlaced.Count > 0 ? lPlaced[0] : lPool.OrderBy(x => x.IsPremium ? 1 : 0).First();
                    // Non-premium spots always come first, and among them one row of distance
                    // weighs as much as three columns. Example: with the anchor at X 4, Y 2, a
                    // candidate at (5, 2) scores 1 and one at (4, 3) scores 3, so the same-row
                    // neighbour wins. Equal scores fall back to fill order.
                    FloorPlanElement lNext = lPool.OrderBy(x => x.IsPremium ? 1 : 0).ThenBy(x => Math.Abs(x.Y - lAnchor.Y) * 3 + Math.Abs(x.X - lAnchor.X)).First();

                    lPlaced.Add(lNext);
                    lStates[lNext.Id] = SpotState.Reserved;
                    Place(lNext, ref lMissing);
                }
            }

            // Local helper that inserts the reserved row, records it in history, adds it to the
            // result and counts down the missing number passed by reference.
            void Place(FloorPlanElement lElement, ref int aMissingRef)
            {
                InsertRow(aSession, aContext, lElement, SpotRowState.Reserved, aMemberId, aReservationId, null, aBy, aCreatedBy);
                History(aSession, aContext, aReservationId, aMemberId, lElement, SpotHistoryAction.Assigned, aBy, aCreatedBy);
                lInfo.ElementIds.Add(lElement.Id);
                lInfo.Numbers.Add(lElement.Number);
                aMissingRef--;
            }

            // Niet genoeg vrije plaatsjes: vastleggen dat de aanmelding er (deels) geen kreeg.
            if (lMissing > 0)
                History(aSession, aContext, aReservationId, aMemberId, null, SpotHistoryAction.Unassigned, aBy, aCreatedBy);

            // The result lists existing spots first, then the converted hold, then new placements.
            // Fewer entries than the quantity means the reservation is short.
            return lInfo;
        }

        /// <summary>Achterlopers krijgen alsnog een plaatsje; geeft het aantal toegekende plaatsjes terug.</summary>
        public int EnsureAssignments(CalendarItem aItem, string aCreatedBy)
        {
            // Counts only newly placed spots, not the spots reservations already had.
            return AutoAssign(aItem, aCreatedBy).Count;
        }

        /// <summary>
        /// Alsnog toekennen — geeft terug wie er welk plaatsje kreeg, zodat de aanroeper het
        /// nummer kan melden.
        /// </summary>
        public List<SpotAssignment> AutoAssign(CalendarItem aItem, string aCreatedBy)
        {
            List<SpotAssignment> lResult = new List<SpotAssignment>();
            SpotContext lContext = GetContext(aItem);

            if (lContext == null)
                return lResult;

            // All reservations are handled under one lock and one transaction. If any step throws,
            // no assignment from this call is kept.
            using (Session lSession = Lock(aItem.Id))
            {
                Cleanup(lSession, aItem.Id, aItem.RoomId);
                List<CalendarSpotRow> lRows = LoadRows(lSession, aItem.Id);

                foreach (LiveReservation lReservation in LoadReservations(lSession, aItem.Id))
                {
                    // Reservations already at their quantity are skipped. For the others, the
                    // elements they had before are remembered so only new placements are reported.
                    HashSet<int> lHave = new HashSet<int>(lRows.Where(r => r.State == SpotRowState.Reserved && r.ReservationId == lReservation.Id).Select(r => r.ElementId));

                    if (lHave.Count >= lReservation.Quantity)
                        continue;

                    ReservationSpotInfo lInfo = Assign(lSession, lContext, lRows, lReservation.Id, lReservation.MemberId, lReservation.Quantity, SpotAssignedBy.Auto, aCreatedBy);

                    // Assign also returns existing spots, so only element ids not in the earlier
                    // set are reported, each with the number at the same index.
                    for (int i = 0; i < lInfo.ElementIds.Count; i++)
                        if (!lHave.Contains(lInfo.ElementIds[i]))
                            lResult.Add(new SpotAssignment {ReservationId = lReservation.Id, ElementId = lInfo.ElementIds[i], Number = lInfo.Numbers[i]});

                    // Rows are reloaded after each reservation, because the next reservation's
                    // states must see the rows Assign just wrote.
                    lRows = LoadRows(lSession, aItem.Id);
                }

                lSession.Commit();
                return lResult;
            }
        }

        /// <summary>
        /// Haalt de plaatsjes van een aanmelding weg (of alleen het opgegeven plaatsje).
        /// </summary>
        public bool Unassign(CalendarItem aItem, int aReservationId, int? aElementId, string aChangedBy)
        {
            SpotContext lContext = GetContext(aItem);

            if (lContext == null)
                return false;

            using (Session lSession = Lock(aItem.Id))
            {
                Cleanup(lSession, aItem.Id, aItem.RoomId);
                // With an element id, only that spot of the reservation is removed; without one,
                // all its reserved spots are. Holds and blocks are never touched here.
                List<CalendarSpotRow> lRows = LoadRows(lSession, aItem.Id)
                    .Where(r => r.State == SpotRowState.Reserved && r.ReservationId == aReservationId && (!aElementId.HasValue || r.ElementId == aElementId.Value))
                    .ToList();

                foreach (CalendarSpotRow lRow in lRows)
                {
                    DeleteRow(lSession, aItem.Id, lRow.ElementId);
                    History(lSession, lContext, lRow.ReservationId, lRow.MemberId, lContext.Layout.FindById(lRow.ElementId), SpotHistoryAction.Released, SpotAssignedBy.Staff, aChangedBy);
                }

                lSession.Commit();
                // True only when at least one spot was removed.
                return lRows.Count > 0;
            }
        }

        /// <summary>Één plaatsje voor een aanmelding vastleggen (staff), zonder melding aan het lid.</summary>
        public SpotHoldResult PlaceChosen(Reservation aReservation, int aElementId, string aChangedBy, string aLanguageId)
        {
            // Checks under the lock that the spot is free or already belongs to this reservation,
            // then hands the move to ChangeSpot as staff, without a push message. The lock is
            // released between the check and ChangeSpot, which locks and checks again itself.
            CalendarItem lItem = aReservation.CalendarItem;
            SpotContext lContext = GetContext(lItem);

            if (lContext == null)
                return Fail("SPOTNOTAPPLICABLE", "msgSpotNotApplicable", aLanguageId);

            using (Session lSession = Lock(lItem.Id))
            {
                Cleanup(lSession, lItem.Id, lItem.RoomId);
                CalendarSpotRow lRow = LoadRows(lSession, lItem.Id).FirstOrDefault(r => r.ElementId == aElementId);
                lSession.Commit();

                // Any row for the element other than this reservation's own reservation counts as
                // taken here, including holds and blocks.
                if (lRow != null && (lRow.State != SpotRowState.Reserved || lRow.ReservationId != aReservation.Id))
                    return Fail("SPOTTAKEN", "msgSpotTaken", aLanguageId, lContext.Layout.FindById(aElementId)?.Number, LabelFor(lContext.Settings, aLanguageId, lContext.Layout));
            }

            return ChangeSpot(aReservation, aElementId, true, aChangedBy, aLanguageId, null, false);
        }

        /// <summary>
        /// Public entry point; staff moves made through it always notify the member.
        /// </summary>
        public SpotHoldResult ChangeSpot(Reservation aReservation, int aElementId, bool aByStaff, string aChangedBy, string aLanguageId, int? aFromElementId = null)
        {
            return ChangeSpot(aReservation, aElementId, aByStaff, aChangedBy, aLanguageId, aFromElementId, true);
        }

        private SpotHoldResult ChangeSpot(Reservation aReservation, int aElementId, bool aByStaff, string aChangedBy, string aLanguageId, int? aFromElementId, bool aNotify)
        {
            CalendarItem lItem = aReservation.CalendarItem;
            SpotContext lContext = GetContext(lItem);

            if (lContext == null)
                return Fail("SPOTNOTAPPLICABLE", "msgSpotNotApplicable", aLanguageId);

            // A cancelled reservation cannot get a spot.
            if (aReservation.Cancelled)
                return Fail("NOTFOUND", "msgSpotReservationCancelled", aLanguageId);

            // Members can change only before the deadline of start time minus ChangeUntilMinutes;
            // staff can change at any time.
            if (!aByStaff && Now >= lItem.StartTime.AddMinutes(-lContext.Settings.ChangeUntilMinutes))
                return Fail("SPOTCHANGECLOSED", "msgSpotChangeClosed", aLanguageId, LabelFor(lContext.Settings, aLanguageId, lContext.Layout).ToLower());

            FloorPlanElement lTarget = lContext.Layout.FindById(aElementId);

            // Staff may place on offline spots but members may not. An unknown or non-bookable
            // element is refused for everyone.
            if (lTarget == null || !lTarget.IsBookable || (!aByStaff && !lTarget.Online))
                return Fail("SPOTUNAVAILABLE", "msgSpotUnavailable", aLanguageId, lTarget?.Number);

            using (Session lSession = Lock(lItem.Id))
            {
                Cleanup(lSession, lItem.Id, lItem.RoomId);
                List<CalendarSpotRow> lRows = LoadRows(lSession, lItem.Id);

                List<CalendarSpotRow> lMine = lRows.Where(r => r.State == SpotRowState.Reserved && r.ReservationId == aReservation.Id).ToList();
                // The spot being replaced is the given from-element if it belongs to this
                // reservation, otherwise the reservation's first spot. When lFrom is null, the
                // reservation gains a spot instead of moving one.
                CalendarSpotRow lFrom = aFromElementId.HasValue ? lMine.FirstOrDefault(r => r.ElementId == aFromElementId.Value) : lMine.FirstOrDefault();

                // Choosing the spot the reservation already has is a successful no-op.
                if (lFrom != null && lFrom.ElementId == aElementId)
                {
                    lSession.Commit();
                    return new SpotHoldResult {Success = true, ElementId = lTarget.Id, Number = lTarget.Number};
                }

                CalendarSpotRow lTargetRow = lRows.FirstOrDefault(r => r.ElementId == aElementId);
                Dictionary<int, SpotState> lStates = States(lContext, lRows, aReservation.MemberId, aByStaff);

                SpotAssignedBy lBy = aByStaff ? SpotAssignedBy.Staff : SpotAssignedBy.Member;

                // When the target has a row, branches are tried in order. A hold of this member is
                // dropped and the target is then used. A staff request on a reservation, when
                // there is a spot to give back, becomes a swap. Without one, it removes the other
                // reservation. Members, and staff on non-hold rows such as blocks, are refused.
                // Staff may override another member's hold.
                if (lTargetRow != null)
                {
                    if (lTargetRow.State == SpotRowState.Held && lTargetRow.MemberId == aReservation.MemberId)
                    {
                        DeleteRow(lSession, lItem.Id, aElementId);
                    }
                    else if (aByStaff && lTargetRow.State == SpotRowState.Reserved && lFrom != null)
                    {
                        // Swap: the other reservation gets the spot this one gives up. Both
                        // deletes, both inserts, both history entries and the commit happen
                        // together, and the other member is notified only afterwards.
                        FloorPlanElement lDisplacedElement = lContext.Layout.FindById(lFrom.ElementId);

                        DeleteRow(lSession, lItem.Id, lFrom.ElementId);
                        DeleteRow(lSession, lItem.Id, aElementId);
                        InsertRow(lSession, lContext, lTarget, SpotRowState.Reserved, aReservation.MemberId, aReservation.Id, null, lBy, aChangedBy);
                        InsertRow(lSession, lContext, lDisplacedElement, SpotRowState.Reserved, lTargetRow.MemberId, lTargetRow.ReservationId, null, lBy, aChangedBy);
                        History(lSession, lContext, aReservation.Id, aReservation.MemberId, lTarget, SpotHistoryAction.Changed, lBy, aChangedBy);
                        History(lSession, lContext, lTargetRow.ReservationId, lTargetRow.MemberId, lDisplacedElement, SpotHistoryAction.Changed, lBy, aChangedBy);
                        lSession.Commit();

                        // Only the displaced member is notified on this path, not the one who
                        // moved.
                        NotifyMoved(lTargetRow.MemberId, lItem, lContext, lDisplacedElement.Number);

                        return new SpotHoldResult {Success = true, ElementId = lTarget.Id, Number = lTarget.Number};
                    }
                    else if (aByStaff && lTargetRow.State == SpotRowState.Reserved && lTargetRow.ReservationId != aReservation.Id)
                    {
                        // Staff take the spot from another reservation when this one has nothing
                        // to give back. The other reservation loses it, recorded as released, with
                        // no replacement or notification.
                        DeleteRow(lSession, lItem.Id, aElementId);
                        History(lSession, lContext, lTargetRow.ReservationId, lTargetRow.MemberId, lTarget, SpotHistoryAction.Released, lBy, aChangedBy);
                    }
                    else if (!aByStaff || lTargetRow.State != SpotRowState.Held)
                    {
                        lSession.Commit();
                        return Fail("SPOTTAKEN", "msgSpotTaken", aLanguageId, lTarget.Number, LabelFor(lContext.Settings, aLanguageId, lContext.Layout));
                    }
                    else
                    {
                        DeleteRow(lSession, lItem.Id, aElementId);
                    }
                }
                else if (!lStates.TryGetValue(aElementId, out SpotState lState) || (lState != SpotState.Free && !(aByStaff && (lState == SpotState.Unavailable || lState == SpotState.NotInClass))))
                {
                    // Reached when the target has no row and is not usable. Members need Free, and
                    // staff may also take Unavailable or NotInClass spots; hidden spots have no
                    // state and always end up here.
                    lSession.Commit();
                    return Fail("SPOTUNAVAILABLE", "msgSpotUnavailable", aLanguageId, lTarget.Number);
                }

                // The old spot is freed only now, after every check passed, so a refused change
                // leaves the reservation where it was.
                if (lFrom != null)
                    DeleteRow(lSession, lItem.Id, lFrom.ElementId);

                InsertRow(lSession, lContext, lTarget, SpotRowState.Reserved, aReservation.MemberId, aReservation.Id, null, lBy, aChangedBy);
                // History records Assigned when there was no spot to move from, and Changed
                // otherwise.
                History(lSession, lContext, aReservation.Id, aReservation.MemberId, lTarget, lFrom == null ? SpotHistoryAction.Assigned : SpotHistoryAction.Changed, lBy, aChangedBy);
                lSession.Commit();

                // The member is told only about staff moves, and PlaceChosen turns even that off.
                if (aByStaff && aNotify)
                    NotifyMoved(aReservation.MemberId, lItem, lContext, lTarget.Number);

                return new SpotHoldResult {Success = true, ElementId = lTarget.Id, Number = lTarget.Number};
            }
        }

        /// <summary>
        /// Blokkeert of deblokkeert een plaatsje (staff). Een houder van het plaatsje gaat los;
        /// met <b>aReassign</b> krijgt die aanmelding meteen een ander plaatsje.
        /// </summary>
        public bool SetBlocked(CalendarItem aItem, int aElementId, bool aBlocked, string aChangedBy, bool aReassign = true)
        {
            SpotContext lContext = GetContext(aItem);
            // A missing context, or an element that is not a spot, makes the call return false
            // without writing.
            FloorPlanElement lElement = lContext?.Layout.FindById(aElementId);

            if (lElement == null || lElement.Kind != "spot")
                return false;

            CalendarSpotRow lDisplaced = null;
            ReservationSpotInfo lReassigned = null;

            using (Session lSession = Lock(aItem.Id))
            {
                Cleanup(lSession, aItem.Id, aItem.RoomId);
                List<CalendarSpotRow> lRows = LoadRows(lSession, aItem.Id);
                CalendarSpotRow lRow = lRows.FirstOrDefault(r => r.ElementId == aElementId);

                // Unblocking removes only a block row. A hold or reservation on the spot is left
                // alone, and the call reports true either way.
                if (!aBlocked)
                {
                    if (lRow != null && lRow.State == SpotRowState.Blocked)
                        DeleteRow(lSession, aItem.Id, aElementId);
                    lSession.Commit();
                    return true;
                }

                // Blocking an already blocked spot is a no-op that returns true.
                if (lRow != null && lRow.State == SpotRowState.Blocked)
                {
                    lSession.Commit();
                    return true;
                }

                // Whatever occupies the spot, hold or reservation, is removed. Only a reservation
                // is remembered, for the release entry and for reassignment.
                if (lRow != null)
                {
                    DeleteRow(lSession, aItem.Id, aElementId);

                    if (lRow.State == SpotRowState.Reserved)
                        lDisplaced = lRow;
                }

                InsertRow(lSession, lContext, lElement, SpotRowState.Blocked, null, null, null, SpotAssignedBy.Staff, aChangedBy);

                if (lDisplaced?.ReservationId != null)
                    History(lSession, lContext, lDisplaced.ReservationId, lDisplaced.MemberId, lElement, SpotHistoryAction.Released, SpotAssignedBy.Staff, aChangedBy);

                if (lDisplaced?.ReservationId != null && aReassign)
                {
                    lRows = LoadRows(lSession, aItem.Id);
                    // The quantity passed to Assign is the number of rows still carrying this
                    // reservation plus one for the spot just blocked, so it looks for exactly one
                    // replacement. A reservation that had 3 spots keeps 2 and asks for 3.
                    int lQuantity = lRows.Count(r => r.ReservationId == lDisplaced.ReservationId) + 1;
                    // A NULL member id is passed to Assign as 0.
                    lReassigned = Assign(lSession, lContext, lRows, lDisplaced.ReservationId.Value, lDisplaced.MemberId ?? 0, lQuantity, SpotAssignedBy.Migration, aChangedBy);
                }

                lSession.Commit();
            }

            // The displaced member gets the last number Assign returned, or the removal message
            // when nothing was placed. With aReassign off, nobody is notified.
            if (lDisplaced != null && aReassign)
                NotifyMoved(lDisplaced.MemberId, aItem, lContext, lReassigned?.Numbers.LastOrDefault());

            return true;
        }

        /// <summary>
        /// Na het annuleren: plaatsjes van de aanmelding vrijgeven en in de historie vastleggen.
        /// </summary>
        public void AfterReservationCancelled(Reservation aReservation, string aChangedBy)
        {
            try
            {
                if (aReservation == null)
                    return;

                // Runs without the item lock. It deletes every spot row of the reservation on any
                // item, but only where no non-cancelled member set row with that id exists for
                // that item. Each deleted row is copied to history, with the room taken from the
                // calendar.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(@"
DELETE s
OUTPUT DELETED.cal_id, c.room_id, DELETED.set_sequence_no, DELETED.member_id, DELETED.element_id, DELETED.spot_number, 3, DELETED.assigned_by, @now, @by
INTO Planner.STCALENDARSPOTHISTORY (cal_id, room_id, set_sequence_no, member_id, element_id, spot_number, action, assigned_by, created_on, created_by)
FROM Planner.STCALENDARSPOT s
LEFT JOIN Planner.STCALENDAR c ON c.cal_id = s.cal_id
WHERE s.set_sequence_no = @reservation_id
  AND NOT EXISTS (SELECT 1 FROM Member.STMEMBERSET m WHERE m.set_sequence_no = s.set_sequence_no AND m.cal_id = s.cal_id AND ISNULL(m.cancelled, 0) = 0)", lConnection) {CommandTimeout = 30})
                {
                    lCommand.Parameters.Add("@reservation_id", SqlDbType.Int).Value = aReservation.Id;
                    lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                    lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = (object) Truncate(aChangedBy ?? string.Empty, 100);
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (SqlException aException) when (aException.Number == 208)
            {
                // Invalid object name: de plaatsjes-tabellen bestaan nog niet.
            }
            catch (Exception aException)
            {
                InsertLoggingError(aException, false, nameof(SpotEngine) + "." + nameof(AfterReservationCancelled), $"reservation {aReservation?.Id}");
            }
        }

        /// <summary>Een aanmelding hoort bij een ander agenda-item.</summary>
        public void AfterReservationMoved(int aOldCalId, Reservation aReservation, CalendarItem aNewItem, string aChangedBy)
        {
            try
            {
                // Deletes every row of the reservation on the old item, without lock or history,
                // then places it on the new item as a staff booking. AfterReservationCreated
                // handles its own locking and errors.
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand(
                    "DELETE FROM Planner.STCALENDARSPOT WHERE cal_id = @cal_id AND set_sequence_no = @reservation_id", lConnection) {CommandTimeout = 30})
                {
                    lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aOldCalId;
                    lCommand.Parameters.Add("@reservation_id", SqlDbType.Int).Value = aReservation.Id;
                    lCommand.ExecuteNonQuery();
                }

                AfterReservationCreated(aNewItem, aReservation, true, aChangedBy);
            }
            catch (SqlException aException) when (aException.Number == 208)
            {
                // Invalid object name: de plaatsjes-tabellen bestaan nog niet.
            }
            catch (Exception aException)
            {
                InsertLoggingError(aException, false, nameof(SpotEngine) + "." + nameof(AfterReservationMoved), $"reservation {aReservation?.Id}");
            }
        }

        /// <summary>Splitst een lijst in stukken van hoogstens aSize elementen.</summary>
        private static IEnumerable<List<int>> Chunk(List<int> aList, int aSize)
        {
            // Example: 1200 ids with size 500 give ranges of 500, 500 and 200, each as a new list.
            for (int lIndex = 0; lIndex < aList.Count; lIndex += aSize)
                yield return aList.GetRange(lIndex, Math.Min(aSize, aList.Count - lIndex));
        }

        /// <summary>Na een nieuwe versie van de plattegrond: alle komende planningen van de ruimte migreren.</summary>
        public SpotMigrationResult MigrateRoom(int aRoomId, FloorPlanVersionRecord aVersion, string aChangedBy)
        {
            // A null version migrates nothing and returns an empty result.
            SpotMigrationResult lResult = new SpotMigrationResult();

            if (aVersion == null)
                return lResult;

            // Alleen de toekomst.
            List<int> lCalIds = new List<int>();

            // Candidate items are future, not cancelled and in this room. Each either already has
            // spot rows or belongs to a set with a nonzero spot mode, and they are handled in
            // order of start time, earliest first.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
SELECT c.cal_id FROM Planner.STCALENDAR c
WHERE c.room_id = @room_id AND c.start_date > @now AND ISNULL(c.cancelled, 0) = 0
  AND (EXISTS (SELECT 1 FROM Planner.STCALENDARSPOT s WHERE s.cal_id = c.cal_id)
       OR EXISTS (SELECT 1 FROM Planner.STSETSPOT x WHERE x.set_id = c.plan_set_id AND x.spot_mode <> 0))
ORDER BY c.start_date", lConnection) {CommandTimeout = 120})
            {
                lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = aRoomId;
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;

                using (SqlDataReader lReader = lCommand.ExecuteReader())
                    while (lReader.Read())
                        lCalIds.Add(lReader.GetInt32(0));
            }

            FloorPlanLayout lLayout = aVersion.Parsed;
            List<(int? MemberId, CalendarItem Item, SpotContext Context, string Number)> lNotify = new List<(int?, CalendarItem, SpotContext, string)>();

            foreach (int lCalId in lCalIds)
            {
                CalendarItem lItem;

                try
                {
                    // Items that fail to load are skipped without logging.
                    lItem = new CalendarItem(ConnectedUser, lCalId, 0);
                }
                catch
                {
                    continue;
                }

                SpotContext lContext = GetContext(lItem);

                // Only items whose current plan is exactly the given version are migrated. An item
                // whose settings are off, or whose room shows another version, is left alone.
                if (lContext == null || lContext.Version.VersionId != aVersion.VersionId)
                    continue;

                lResult.CalendarItems++;

                // Each item runs under its own lock and transaction. If one throws, earlier items
                // stay committed and no queued notification is sent.
                using (Session lSession = Lock(lCalId))
                {
                    Cleanup(lSession, lCalId, aRoomId);
                    List<CalendarSpotRow> lRows = LoadRows(lSession, lCalId);
                    List<CalendarSpotRow> lDisplaced = new List<CalendarSpotRow>();

                    foreach (CalendarSpotRow lRow in lRows)
                    {
                        FloorPlanElement lElement = lLayout.FindById(lRow.ElementId);
                        // A spot still books when the new layout has an element with the same id
                        // and that element is bookable.
                        bool lStillBooks = lElement is {IsBookable: true};

                        // Every hold is dropped, while a block is dropped only when its element no
                        // longer books. Other non-reserved rows stay.
                        if (lRow.State == SpotRowState.Held || (lRow.State == SpotRowState.Blocked && !lStillBooks))
                        {
                            DeleteRow(lSession, lCalId, lRow.ElementId);
                            continue;
                        }

                        if (lRow.State != SpotRowState.Reserved)
                            continue;

                        if (lStillBooks)
                        {
                            // A number that differs, ignoring case, counts as renumbered. The row
                            // moves to the new version, and its member is queued for a message
                            // with the new number.
                            bool lRenumbered = !string.Equals(lRow.SpotNumber, lElement.Number, StringComparison.OrdinalIgnoreCase);

                            using (SqlCommand lCommand = lSession.Command(
                                "UPDATE Planner.STCALENDARSPOT SET version_id = @version_id, spot_number = @number WHERE cal_id = @cal_id AND element_id = @element_id"))
                            {
                                lCommand.Parameters.Add("@version_id", SqlDbType.Int).Value = aVersion.VersionId;
                                lCommand.Parameters.Add("@number", SqlDbType.NVarChar, 10).Value = (object) Truncate(lElement.Number, 10) ?? DBNull.Value;
                                lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = lCalId;
                                lCommand.Parameters.Add("@element_id", SqlDbType.Int).Value = lRow.ElementId;
                                lCommand.ExecuteNonQuery();

                                if (lRenumbered)
                                {
                                    lResult.Renumbered++;
                                    History(lSession, lContext, lRow.ReservationId, lRow.MemberId, lElement, SpotHistoryAction.Changed, SpotAssignedBy.Migration, aChangedBy);
                                    lNotify.Add((lRow.MemberId, lItem, lContext, lElement.Number));
                                }
                                else
                                {
                                    lResult.Kept++;
                                }
                            }
                        }
                        else
                        {
                            // A reservation whose element disappeared loses the row, gets a
                            // release entry without an element, and is remembered so it can be
                            // reported as reassigned below.
                            DeleteRow(lSession, lCalId, lRow.ElementId);
                            History(lSession, lContext, lRow.ReservationId, lRow.MemberId, null, SpotHistoryAction.Released, SpotAssignedBy.Migration, aChangedBy);
                            lDisplaced.Add(lRow);
                        }
                    }

                    // After this pass, rows are reloaded and each live reservation short of its
                    // quantity is refilled in booking order via Assign, which sees the new layout
                    // through the context.
                    lRows = LoadRows(lSession, lCalId);

                    foreach (LiveReservation lReservation in LoadReservations(lSession, lCalId))
                    {
                        int lHaveCount = lRows.Count(r => r.State == SpotRowState.Reserved && r.ReservationId == lReservation.Id);

                        if (lHaveCount < lReservation.Quantity)
                        {
                            ReservationSpotInfo lInfo = Assign(lSession, lContext, lRows, lReservation.Id, lReservation.MemberId, lReservation.Quantity, SpotAssignedBy.Migration, aChangedBy);
                            lRows = LoadRows(lSession, lCalId);

                            // WithoutSpot counts reservations still short after Assign. Reassigned
                            // counts only those that lost a spot in this migration, and their
                            // members are sent the last number Assign returned, or the removal
                            // message when there is none.
                            if (lInfo.ElementIds.Count < lReservation.Quantity)
                                lResult.WithoutSpot++;

                            if (lDisplaced.Any(d => d.ReservationId == lReservation.Id))
                            {
                                lResult.Reassigned++;
                                lNotify.Add((lReservation.MemberId, lItem, lContext, lInfo.Numbers.LastOrDefault()));
                            }
                        }
                    }

                    lSession.Commit();
                }
            }

            // Notifications go out only after all items have committed, so no message reports a
            // change that was rolled back.
            foreach ((int? lMemberId, CalendarItem lItem, SpotContext lContext, string lNumber) in lNotify)
                NotifyMoved(lMemberId, lItem, lContext, lNumber);

            return lResult;
        }

        private void NotifyMoved(int? aMemberId, CalendarItem aItem, SpotContext aContext, string aNumber)
        {
            // Nothing is sent for a missing or non-positive member id, a missing item, or an item
            // that has already started.
            if (aMemberId is not (> 0) || aItem == null || aItem.StartTime <= Now)
                return;

            // The connected user is captured before the task starts. The task loads the member,
            // builds the message in the member's language and culture, and sends the push. The
            // caller does not wait, and failures are only logged.
            ConnectedUser lConnectedUser = ConnectedUser;

            _ = System.Threading.Tasks.Task.Run(() =>
            {
                try
                {
                    Member lMember = new Member(lConnectedUser, aMemberId.Value, false, 0);
                    string lLabel = LabelFor(aContext.Settings, lMember.LanguageId, aContext.Layout);
                    string lWhen = aItem.StartTime.ToString("ddd dd/MM HH:mm", lMember.GetCultureInfo);

                    string lMessage = string.IsNullOrEmpty(aNumber)
                                          ? Translate("msgSpotRemovedPush", lMember.LanguageId, lLabel, aItem.Description, lWhen)
                                          : Translate("msgSpotMovedPush", lMember.LanguageId, lLabel, aItem.Description, lWhen, aNumber);

                    lMember.SendPushMessage(lMessage, aItem.Description);
                }
                catch (Exception aException)
                {
                    InsertLoggingError(aException, false, nameof(SpotEngine) + "." + nameof(NotifyMoved), $"member {aMemberId} cal {aItem.Id}");
                }
            });
        }

        /// <summary>
        /// Pairs the connection and transaction opened by Lock. Command binds each statement to
        /// that transaction with a 30-second timeout. Commit must be called explicitly; otherwise
        /// the work is rolled back on Dispose.
        /// </summary>
        private sealed class Session : IDisposable
        {
            public SqlConnection Connection;
            public SqlTransaction Transaction;

            public SqlCommand Command(string aSql)
            {
                return new SqlCommand(aSql, Connection, Transaction) {CommandTimeout = 30};
            }

            public void Commit()
            {
                Transaction.Commit();
            }

            public void Dispose()
            {
                // Errors during disposal are swallowed, so disposing after a failed commit or a
                // broken connection never replaces the exception already in flight.
                try
                {
                    Transaction?.Dispose();
                }
                catch
                {
                }

                try
                {
                    Connection?.Dispose();
                }
                catch
                {
                }
            }
        }
    }
}
