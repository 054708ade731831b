/*
 * Reads and writes per-activity spot settings and per-room floor plans in SQL Server, and
 * publishes plans as numbered, immutable versions. Settings with spots on and each room's active
 * plan sit in a shared per-database cache that expires after 30 seconds and is dropped by every
 * write method here except SyncCapacity, while drafts and history are always read straight from
 * the database. A draft moves from Create through SaveDraft (optimistic, revision-checked),
 * DiscardDraft or RestoreVersion, then CheckPublish and Publish. Publish inserts the version in a
 * transaction, then lowers class capacity and hands the room's bookings to SpotEngine.
 */
#nullable disable

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer.Spots
{
    /// <summary>
    /// Store for floor plans: one plan per room, versioned. Published versions are
    /// immutable snapshots, and the draft is saved optimistically against its revision.
    /// </summary>
    public class FloorPlanStore : BusinessObject
    {
        /// <summary>Per-database cache (settings + one active plan per room). Any save
        /// invalidates. The draft layout is deliberately not cached.</summary>
        private sealed class DatabaseCache
        {
            /// <summary>
            /// Stamped before the queries run, so the 30-second window counts from the start of the
            /// rebuild.
            /// </summary>
            public DateTime LoadedAt;
            public Dictionary<string, ActivitySpotSettings> Settings;
            /// <summary>
            /// Keyed by room ID; if a room has more than one non-archived plan, the last row read
            /// overwrites the earlier ones.
            /// </summary>
            public Dictionary<int, FloorPlanRecord> PlansByRoom;
        }

        /// <summary>
        /// How long a built cache is served before the next read rebuilds it, even when nothing has
        /// changed.
        /// </summary>
        private static readonly TimeSpan CacheTime = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Keyed by connection string, ignoring case, so users on the same database share one cache
        /// entry.
        /// </summary>
        private static readonly ConcurrentDictionary<string, DatabaseCache> mCaches = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>Process-wide cache of per-version records, keyed by database + version
        /// id (IDs are unique within a database).</summary>
        private static readonly ConcurrentDictionary<string, FloorPlanVersionRecord> mVersions = new(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Keys handled by Template; "empty" has no case of its own and gets the default 12 by 8
        /// grid with no elements.
        /// </summary>
        public static readonly string[] TemplateKeys = { "empty", "spin30", "spin40", "reformer8", "mats20" };

        public FloorPlanStore(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// A null connection string maps to an empty key, so all such users share a single cache
        /// entry.
        /// </summary>
        private string CacheKey => ConnectedUser.ConnectionString ?? string.Empty;

        /// <summary>Drop the cached view of this database (after any config change).</summary>
        public void Invalidate()
        {
            // Removes only the settings and plans cache; versions in mVersions stay cached.
            mCaches.TryRemove(CacheKey, out _);
        }

        private DatabaseCache Cache
        {
            get
            {
                // Served from the cache only while it is younger than CacheTime; an expired or
                // missing entry is rebuilt from scratch.
                if (mCaches.TryGetValue(CacheKey, out DatabaseCache lCache) && DateTime.UtcNow - lCache.LoadedAt < CacheTime)
                    return lCache;
                // Two threads can rebuild at the same time; each builds its own object and the
                // last one stored wins.
                lCache = new DatabaseCache
                {
                    LoadedAt = DateTime.UtcNow,
                    Settings = new Dictionary<string, ActivitySpotSettings>(StringComparer.OrdinalIgnoreCase),
                    PlansByRoom = new Dictionary<int, FloorPlanRecord>()
                };
                // Only SQL error 208 is swallowed; any other failure propagates and leaves the old
                // entry in place.
                try
                {
                    using SqlConnection lConnection = ConnectedUser.GetConnection();

                    using SqlCommand lCommand = new SqlCommand(@"
SELECT set_id, spot_mode, spot_label, spot_label_translations, capacity_follows_plan, change_until_minutes
FROM Planner.STSETSPOT WHERE spot_mode <> 0", lConnection)
                    { CommandTimeout = 30 };
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                        while (lReader.Read())
                        {
                            ActivitySpotSettings lSettings = ReadSettings(lReader);
                            // Only rows with spot_mode other than 0 are loaded, so a missing key
                            // in GetSettings means spots are off.
                            lCache.Settings[lSettings.SetId] = lSettings;
                        }

                    using SqlCommand lPlanCommand = new SqlCommand(PlanSelectNoDraft + " WHERE p.archived = 0", lConnection)
                    { CommandTimeout = 30 };
                    using (SqlDataReader lReader = lPlanCommand.ExecuteReader())
                        while (lReader.Read())
                        {
                            FloorPlanRecord lPlan = ReadPlan(lReader, false);
                            // Draft layouts are never loaded here: PlanSelectNoDraft puts NULL in
                            // their column.
                            lCache.PlansByRoom[lPlan.RoomId] = lPlan;
                        }
                }
                catch (SqlException lException) when (lException.Number == 208) /* tables missing: spots not installed */
                {
                }
                // Stored even after error 208, so a database without the spot tables keeps an
                // empty cache and AnyActive stays false until it expires.
                mCaches[CacheKey] = lCache;
                return lCache;
            }
        }

        /// <summary>True if anything in this database is using spots — lets shared read
        /// paths act exactly as before by default.</summary>
        public bool AnyActive
        {
            get
            {
                DatabaseCache lCache = Cache;
                // Both must be non-empty: settings without any active plan, or plans without any
                // activity using spots, count as inactive.
                return lCache.Settings.Count > 0 && lCache.PlansByRoom.Count > 0;
            }
        }

        /// <summary>Current spot settings for an activity (cached; defaults to off).</summary>
        public ActivitySpotSettings GetSettings(string aSetId)
        {
            // Null or empty IDs get the off settings without touching the cache.
            if (string.IsNullOrEmpty(aSetId))
                return ActivitySpotSettings.Off(aSetId);
            // The lookup key is trimmed because ReadSettings trims set_id, but Off receives the
            // untrimmed ID.
            return Cache.Settings.TryGetValue(aSetId.Trim(), out ActivitySpotSettings lSettings)
                ? lSettings
                : ActivitySpotSettings.Off(aSetId);
        }

        /// <summary>Settings straight from the database (the admin editor needs current
        /// values, not a cached view).</summary>
        public ActivitySpotSettings LoadSettings(string aSetId)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
SELECT set_id, spot_mode, spot_label, spot_label_translations, capacity_follows_plan, change_until_minutes
FROM Planner.STSETSPOT WHERE set_id = @set_id", lConnection) { CommandTimeout = 30 };
            // A null ID is sent as an empty string, which normally matches no row, so the off
            // settings come back.
            lCommand.Parameters.Add("@set_id", SqlDbType.NVarChar, 50).Value = aSetId ?? string.Empty;
            using SqlDataReader lReader = lCommand.ExecuteReader();
            // With no row the activity has never been configured, and a fresh object with Mode Off
            // is returned instead of the shared Off helper.
            if (!lReader.Read())
                return new ActivitySpotSettings { SetId = aSetId, Mode = SpotMode.Off };
            return ReadSettings(lReader);
        }

        public void SaveSettings(ActivitySpotSettings aSettings, string aChangedBy)
        {
            // Returns quietly without writing anything when there is no usable set ID.
            if (aSettings == null || string.IsNullOrWhiteSpace(aSettings.SetId))
                return;
            // Blank translations are dropped, keys lowercased and values trimmed, e.g. {"NL": "
            // Fiets ", "FR": ""} becomes {"nl":"Fiets"}. If every value is blank the result is
            // "{}", not NULL. Keys that differ only in case would collide in ToDictionary and
            // throw before anything is written.
            string lTranslationsJson = aSettings.SpotLabelTranslations != null && aSettings.SpotLabelTranslations.Count > 0
                ? Newtonsoft.Json.JsonConvert.SerializeObject(aSettings.SpotLabelTranslations
                    .Where(kv => !string.IsNullOrWhiteSpace(kv.Value))
                    .ToDictionary(kv => kv.Key.ToLowerInvariant(), kv => kv.Value.Trim()))
                : null;

            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
UPDATE Planner.STSETSPOT SET spot_mode = @spot_mode, spot_label = @spot_label, spot_label_translations = @translations,
    capacity_follows_plan = @follows, change_until_minutes = @change_until, changed_on = @now, changed_by = @by
WHERE set_id = @set_id;
IF @@ROWCOUNT = 0
    INSERT INTO Planner.STSETSPOT (set_id, spot_mode, spot_label, spot_label_translations, capacity_follows_plan, change_until_minutes, changed_on, changed_by)
    VALUES (@set_id, @spot_mode, @spot_label, @translations, @follows, @change_until, @now, @by);", lConnection)
            { CommandTimeout = 30 };
            // The SQL is update-then-insert: when the UPDATE touches no row, the INSERT adds one,
            // so the call works for new and existing activities alike.
            lCommand.Parameters.Add("@set_id", SqlDbType.NVarChar, 50).Value = aSettings.SetId.Trim();
            lCommand.Parameters.Add("@spot_mode", SqlDbType.TinyInt).Value = (byte)aSettings.Mode;
            lCommand.Parameters.Add("@spot_label", SqlDbType.NVarChar, 50).Value =
                string.IsNullOrWhiteSpace(aSettings.SpotLabel) ? (object)DBNull.Value : Truncate(aSettings.SpotLabel.Trim(), 50);
            lCommand.Parameters.Add("@translations", SqlDbType.NVarChar, 400).Value =
                lTranslationsJson == null ? (object)DBNull.Value : lTranslationsJson;
            lCommand.Parameters.Add("@follows", SqlDbType.Bit).Value = aSettings.CapacityFollowsPlan;
            // Negative minutes are stored as 0.
            lCommand.Parameters.Add("@change_until", SqlDbType.Int).Value = Math.Max(0, aSettings.ChangeUntilMinutes);
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
            lCommand.ExecuteNonQuery();
            // Invalidated before SyncCapacity so later cached reads see the new settings.
            Invalidate();
            // Capacity is only lowered when spots are on and capacity follows the plan; switching
            // either off leaves earlier reductions in place.
            if (aSettings.IsOn && aSettings.CapacityFollowsPlan)
                SyncCapacity(aSettings.SetId);
        }

        /// <summary>
        /// Maps one STSETSPOT row, shared by the cache build and LoadSettings; both queries select
        /// the same six columns.
        /// </summary>
        private static ActivitySpotSettings ReadSettings(IDataRecord aRecord)
        {
            ActivitySpotSettings lResult = new ActivitySpotSettings
            {
                SetId = Convert.ToString(aRecord["set_id"]).Trim(),
                Mode = (SpotMode)Convert.ToInt32(aRecord["spot_mode"]),
                SpotLabel = aRecord["spot_label"] as string,
                CapacityFollowsPlan = Convert.ToBoolean(aRecord["capacity_follows_plan"]),
                ChangeUntilMinutes = Convert.ToInt32(aRecord["change_until_minutes"])
            };

            // A NULL column gives null through the as-cast, and blank text is skipped, so
            // SpotLabelTranslations keeps its default in both cases.
            string lTranslationsJson = aRecord["spot_label_translations"] as string;
            if (lTranslationsJson != null && !string.IsNullOrWhiteSpace(lTranslationsJson))
            {
                try
                {
                    Dictionary<string, string> lTranslations = Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, string>>(lTranslationsJson);
                    // The copy uses a case-insensitive comparer, so lookups work whatever the case
                    // of the language code.
                    if (lTranslations != null)
                        lResult.SpotLabelTranslations = new Dictionary<string, string>(lTranslations, StringComparer.OrdinalIgnoreCase);
                }
                catch
                {
                    /* ongeldige JSON: geen vertalingen */
                }
            }

            return lResult;
        }

        /// <summary>Lower the capacity of upcoming, non-cancelled classes to the spot count
        /// of their room's current plan where it exceeds it. <paramref name="aSetId"/>
        /// null = all activities with capacity-follows; <paramref name="aRoomId"/> null = all rooms.
        /// Returns the number of classes changed.</summary>
        public int SyncCapacity(string aSetId = null, int? aRoomId = null)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
UPDATE c SET c.max_items = v.spot_count
FROM Planner.STCALENDAR c
JOIN Planner.STSETSPOT s ON s.set_id = c.plan_set_id AND s.spot_mode <> 0 AND s.capacity_follows_plan = 1
JOIN Planner.STFLOORPLAN p ON p.room_id = c.room_id AND p.archived = 0
JOIN Planner.STFLOORPLANVERSION v ON v.version_id = p.current_version_id
WHERE c.start_date > @now AND ISNULL(c.cancelled, 0) = 0 AND c.max_items > v.spot_count
  AND (@set_id IS NULL OR c.plan_set_id = @set_id) AND (@room_id IS NULL OR c.room_id = @room_id)", lConnection)
            { CommandTimeout = 120 };
            // Only classes starting after this moment are touched; classes already started keep
            // their capacity.
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            // A null set ID is sent as NULL, and the SQL then drops that filter and covers every
            // activity whose capacity follows the plan.
            lCommand.Parameters.Add("@set_id", SqlDbType.NVarChar, 50).Value = aSetId?.Trim() ?? (object)DBNull.Value;
            // Same for the room: NULL means every room with an active plan and a current version.
            lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = (object)aRoomId ?? DBNull.Value;
            // Returns the rows changed. The update only lowers: a class with max 35 in a 30-spot
            // room goes to 30, a class with max 25 stays at 25. A room without a current version
            // is skipped by the inner join.
            return lCommand.ExecuteNonQuery();
        }

        //
        // Floor plans
        //

        private const string PlanSelect = @"
SELECT p.floorplan_id, p.owner_id, p.room_id, r.room_name, p.name, p.fill_order, p.draft_revision, p.current_version_id,
       p.archived, p.created_on, p.changed_on, p.changed_by, v.version_no, v.spot_count, v.published_on,
       CASE WHEN v.version_id IS NULL OR ISNULL(p.draft_layout, N'') <> ISNULL(v.layout, N'') THEN 1 ELSE 0 END AS has_changes,
       {0}
FROM Planner.STFLOORPLAN p
LEFT JOIN Planner.STROOM r ON r.room_id = p.room_id
LEFT JOIN Planner.STFLOORPLANVERSION v ON v.version_id = p.current_version_id";

        /// <summary>
        /// Fills the {0} slot with either the real draft column or a typed NULL named draft_layout,
        /// so ReadPlan finds that column in both forms.
        /// </summary>
        private static string PlanSelectWith(bool aDraft) => PlanSelect.Replace("{0}", aDraft ? "p.draft_layout" : "CAST(NULL AS nvarchar(max)) AS draft_layout");
        private static string PlanSelectNoDraft => PlanSelectWith(false);

        /// <summary>
        /// Nullable columns use as-casts; a plan with no published version reads CurrentSpotCount 0
        /// and a null version number. has_changes is 1 when there is no version yet or the draft
        /// text differs from the published layout, so even whitespace differences count as
        /// unpublished changes.
        /// </summary>
        private static FloorPlanRecord ReadPlan(IDataRecord aRecord, bool aWithDraft) => new FloorPlanRecord
        {
            FloorPlanId = Convert.ToInt32(aRecord["floorplan_id"]),
            OwnerId = Convert.ToInt32(aRecord["owner_id"]),
            RoomId = Convert.ToInt32(aRecord["room_id"]),
            RoomName = (aRecord["room_name"] as string)?.Trim(),
            Name = aRecord["name"] as string,
            FillOrder = (SpotFillOrder)Convert.ToInt32(aRecord["fill_order"]),
            DraftRevision = Convert.ToInt32(aRecord["draft_revision"]),
            CurrentVersionId = aRecord["current_version_id"] as int?,
            CurrentVersionNo = aRecord["version_no"] as int?,
            CurrentSpotCount = aRecord["spot_count"] is int lSpotCount ? lSpotCount : 0,
            PublishedOn = aRecord["published_on"] as DateTime?,
            Archived = Convert.ToBoolean(aRecord["archived"]),
            CreatedOn = Convert.ToDateTime(aRecord["created_on"]),
            ChangedOn = aRecord["changed_on"] as DateTime?,
            ChangedBy = aRecord["changed_by"] as string,
            HasUnpublishedChanges = Convert.ToInt32(aRecord["has_changes"]) == 1,
            DraftLayout = aWithDraft ? aRecord["draft_layout"] as string : null
        };

        /// <summary>The active plan of a room (cached).</summary>
        public FloorPlanRecord GetByRoom(int aRoomId)
        {
            // IDs of zero or less return null without building the cache; the record returned is
            // the cached instance, shared across callers.
            return aRoomId > 0 && Cache.PlansByRoom.TryGetValue(aRoomId, out FloorPlanRecord lPlan) ? lPlan : null;
        }

        /// <summary>All active plans (editor tab, plan library).</summary>
        public List<FloorPlanRecord> List()
        {
            List<FloorPlanRecord> lResult = new List<FloorPlanRecord>();
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(PlanSelectNoDraft + " WHERE p.archived = 0 ORDER BY r.order_seq_no, r.room_name", lConnection) { CommandTimeout = 30 };
            using SqlDataReader lReader = lCommand.ExecuteReader();
            // Ordered by the room's order_seq_no, then room name; the draft is not loaded.
            while (lReader.Read())
                lResult.Add(ReadPlan(lReader, false));
            return lResult;
        }

        /// <summary>A plan including its draft (editor).</summary>
        public FloorPlanRecord Get(int aFloorPlanId)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(PlanSelectWith(true) + " WHERE p.floorplan_id = @id", lConnection) { CommandTimeout = 30 };
            // The only plan read here that loads the draft, and it also finds archived plans.
            lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aFloorPlanId;
            using SqlDataReader lReader = lCommand.ExecuteReader();
            return lReader.Read() ? ReadPlan(lReader, true) : null;
        }

        /// <summary>A version record, including its layout. Cached per database + version:
        /// a published version is immutable. Callers must treat the record as read-only.</summary>
        public FloorPlanVersionRecord GetVersion(int aVersionId)
        {
            // Version IDs are unique only within a database, so the key pairs the connection
            // string with the ID.
            string lKey = CacheKey + "|" + aVersionId.ToString();
            // Cached records never expire and Invalidate does not clear them; that rests on
            // published versions never being updated.
            if (mVersions.TryGetValue(lKey, out FloorPlanVersionRecord lCachedVersion))
                return lCachedVersion;
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
SELECT version_id, floorplan_id, version_no, layout, spot_count, published_on, published_by
FROM Planner.STFLOORPLANVERSION WHERE version_id = @id", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aVersionId;
            using SqlDataReader lReader = lCommand.ExecuteReader();
            // Unknown IDs are not cached, so every miss goes back to the database.
            if (!lReader.Read())
                return null;
            FloorPlanVersionRecord lResult = ReadVersion(lReader);
            mVersions[lKey] = lResult; /* published version: immutable */
            return lResult;
        }

        /// <summary>Versions of a plan, newest first, without their layouts (history view).</summary>
        public List<FloorPlanVersionRecord> GetVersions(int aFloorPlanId)
        {
            // These records carry a NULL layout and are never put in mVersions, so GetVersion
            // can't hand out a layout-less copy.
            List<FloorPlanVersionRecord> lResult = new List<FloorPlanVersionRecord>();
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
SELECT version_id, floorplan_id, version_no, CAST(NULL AS nvarchar(max)) AS layout, spot_count, published_on, published_by
FROM Planner.STFLOORPLANVERSION WHERE floorplan_id = @id ORDER BY version_no DESC", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aFloorPlanId;
            using SqlDataReader lReader = lCommand.ExecuteReader();
            while (lReader.Read())
                lResult.Add(ReadVersion(lReader));
            return lResult;
        }

        /// <summary>
        /// Shared by GetVersion and GetVersions; the layout is null when the query casts it away.
        /// </summary>
        private static FloorPlanVersionRecord ReadVersion(IDataRecord aRecord) => new FloorPlanVersionRecord
        {
            VersionId = Convert.ToInt32(aRecord["version_id"]),
            FloorPlanId = Convert.ToInt32(aRecord["floorplan_id"]),
            VersionNo = Convert.ToInt32(aRecord["version_no"]),
            Layout = aRecord["layout"] as string,
            SpotCount = Convert.ToInt32(aRecord["spot_count"]),
            PublishedOn = Convert.ToDateTime(aRecord["published_on"]),
            PublishedBy = aRecord["published_by"] as string
        };

        /// <summary>Create the room's plan from a template; a room that already has an
        /// active plan gets that plan's ID back.</summary>
        public int Create(int aRoomId, string aName, string aTemplate, string aCreatedBy)
        {
            // Checked against the database, not the cache, so a plan created moments ago by
            // another request is found instead of being created twice.
            FloorPlanRecord lExisting = GetByRoomUncached(aRoomId);
            if (lExisting != null)
                return lExisting.FloorPlanId;
            // When the room is not found, owner 0 is stored and the name falls back to "Floor
            // plan".
            Room lRoom = ConnectedUser.Rooms.FindById(aRoomId);
            FloorPlanLayout lLayout = Template(aTemplate);
            // Only the mats20 template defaults to filling spots by number; every other template
            // fills front first.
            SpotFillOrder lFillOrder = aTemplate == "mats20" ? SpotFillOrder.NumberSequence : SpotFillOrder.FrontFirst;
            // A blank name takes the room description; otherwise the given name is trimmed.
            string lName = string.IsNullOrWhiteSpace(aName) ? lRoom?.Description ?? "Floor plan" : aName.Trim();

            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
INSERT INTO Planner.STFLOORPLAN (owner_id, room_id, name, fill_order, draft_layout, draft_revision, created_on, created_by, changed_on, changed_by)
OUTPUT INSERTED.floorplan_id
VALUES (@owner_id, @room_id, @name, @fill, @layout, 1, @now, @by, @now, @by)", lConnection) { CommandTimeout = 30 };
            // Draft revision starts at 1 and current_version_id stays NULL, so the new plan reads
            // as having unpublished changes until its first publish.
            lCommand.Parameters.Add("@owner_id", SqlDbType.Int).Value = lRoom?.OwnerId ?? 0;
            lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = aRoomId;
            lCommand.Parameters.Add("@name", SqlDbType.NVarChar, 100).Value = Truncate(lName, 100);
            lCommand.Parameters.Add("@fill", SqlDbType.TinyInt).Value = (byte)lFillOrder;
            lCommand.Parameters.Add("@layout", SqlDbType.NVarChar, -1).Value = lLayout.ToJson();
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aCreatedBy ?? string.Empty, 100);
            // OUTPUT INSERTED returns the new identity from the same statement.
            int lFloorPlanId = Convert.ToInt32(lCommand.ExecuteScalar());
            Invalidate();
            return lFloorPlanId;
        }

        /// <summary>
        /// Same query as the cache build, for one room, without the 30-second delay.
        /// </summary>
        private FloorPlanRecord GetByRoomUncached(int aRoomId)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(PlanSelectNoDraft + " WHERE p.room_id = @room_id AND p.archived = 0", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = aRoomId;
            using SqlDataReader lReader = lCommand.ExecuteReader();
            return lReader.Read() ? ReadPlan(lReader, false) : null;
        }

        /// <summary>Autosave the draft. Returns the new revision, or -1 on a conflict (the
        /// caller reloads).</summary>
        public int SaveDraft(int aFloorPlanId, string aLayoutJson, string aName, SpotFillOrder aFillOrder, int aExpectedRevision, string aChangedBy)
        {
            // Parse and ToJson normalise the stored JSON to what FloorPlanLayout writes.
            FloorPlanLayout lLayout = FloorPlanLayout.Parse(aLayoutJson);
            // Grid size is clamped to 1..40 each way: 0 columns becomes 1, 55 becomes 40.
            lLayout.Cols = Math.Max(1, Math.Min(40, lLayout.Cols));
            lLayout.Rows = Math.Max(1, Math.Min(40, lLayout.Rows));

            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
UPDATE Planner.STFLOORPLAN SET draft_layout = @layout, name = @name, fill_order = @fill, draft_revision = draft_revision + 1,
    changed_on = @now, changed_by = @by
OUTPUT INSERTED.draft_revision
WHERE floorplan_id = @id AND draft_revision = @revision AND archived = 0", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aFloorPlanId;
            lCommand.Parameters.Add("@revision", SqlDbType.Int).Value = aExpectedRevision;
            lCommand.Parameters.Add("@layout", SqlDbType.NVarChar, -1).Value = lLayout.ToJson();
            lCommand.Parameters.Add("@name", SqlDbType.NVarChar, 100).Value = Truncate(string.IsNullOrWhiteSpace(aName) ? "Floor plan" : aName.Trim(), 100);
            lCommand.Parameters.Add("@fill", SqlDbType.TinyInt).Value = (byte)aFillOrder;
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
            // The update only matches when the caller's revision is current and the plan is not
            // archived; OUTPUT then gives the new revision. E.g. stored 7 and expected 7 returns
            // 8; a second editor still holding 7 matches no row and gets -1.
            object lRevision = lCommand.ExecuteScalar();
            Invalidate();
            // A null scalar means no row matched: either a revision conflict or an archived or
            // missing plan.
            return lRevision == null ? -1 : Convert.ToInt32(lRevision);
        }

        /// <summary>Throw away the draft: back to the live version.</summary>
        public bool DiscardDraft(int aFloorPlanId, string aChangedBy)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"
UPDATE p SET p.draft_layout = v.layout, p.draft_revision = p.draft_revision + 1, p.changed_on = @now, p.changed_by = @by
FROM Planner.STFLOORPLAN p JOIN Planner.STFLOORPLANVERSION v ON v.version_id = p.current_version_id
WHERE p.floorplan_id = @id", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aFloorPlanId;
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
            // The inner join on the current version means a plan that was never published matches
            // no row and returns false. The revision is bumped so editors holding the old revision
            // get -1 on their next SaveDraft.
            bool lChanged = lCommand.ExecuteNonQuery() > 0;
            Invalidate();
            return lChanged;
        }

        //
        // Publish / restore
        //

        /// <summary>Everything the editor shows before the instructor confirms a publish.</summary>
        public FloorPlanPublishCheck CheckPublish(int aFloorPlanId, string aLanguageId)
        {
            FloorPlanPublishCheck lResult = new FloorPlanPublishCheck();
            // Get loads the draft, which is what gets checked, not the published layout.
            FloorPlanRecord lPlan = Get(aFloorPlanId);
            if (lPlan == null)
            {
                lResult.Errors.Add(Translate("msgFloorPlanNotFound", aLanguageId));
                return lResult;
            }
            // Validate yields a message key and one argument per problem, each translated into the
            // caller's language.
            FloorPlanLayout lLayout = FloorPlanLayout.Parse(lPlan.DraftLayout);
            foreach ((string lMessageKey, string lx) in lLayout.Validate())
                lResult.Errors.Add(Translate(lMessageKey, aLanguageId, lx));
            // The same spot count is used for the overbooking check and the published spot_count.
            int lSpotCount = lLayout.BookableSpots.Count();
            lResult.SpotCount = lSpotCount;

            using SqlConnection lConnection = ConnectedUser.GetConnection();
            // Sums the quantities of non-cancelled memberships per upcoming, non-cancelled class
            // in this room whose activity uses spots, and keeps classes above the new spot count.
            using (SqlCommand lCommand = new SqlCommand(@"SELECT c.cal_id, c.start_date, c.cal_description, SUM(m.quantity) AS places FROM Planner.STCALENDAR c 
                JOIN Planner.STSETSPOT s ON s.set_id = c.plan_set_id AND s.spot_mode <> 0 
                JOIN Member.STMEMBERSET m ON m.cal_id = c.cal_id AND ISNULL(m.cancelled, 0) = 0 
                WHERE c.room_id = @room_id AND c.start_date > @now AND ISNULL(c.cancelled, 0) = 0 
                GROUP BY c.cal_id, c.start_date, c.cal_description HAVING SUM(m.quantity) > @spots 
                ORDER BY c.start_date", lConnection) { CommandTimeout = 60 })
            {
                lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = lPlan.RoomId;
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lCommand.Parameters.Add("@spots", SqlDbType.Int).Value = lSpotCount;
                using SqlDataReader lReader = lCommand.ExecuteReader();
                // Listed as e.g. "14/03 18:30 Spinning (32/30)" for 32 booked places against 30
                // spots; the "/" in the format is the current culture's date separator.
                while (lReader.Read())
                    lResult.Overbooked.Add($"{Convert.ToDateTime(lReader["start_date"]):dd/MM HH:mm} {lReader["cal_description"]} ({lReader["places"]}/{lSpotCount})");
            }

            // Affected reservations: spots in state 2 on upcoming classes whose element is no longer bookable in the draft.
            List<string> lSpotIds = lLayout.BookableSpots.Select(s => s.Id.ToString(CultureInfo.InvariantCulture)).ToList();
            // The spot IDs are integers formatted invariantly, joined into the NOT IN list. With
            // no bookable spots the filter is left off, so every matching reservation in the room
            // counts.
            using (SqlCommand lCommand = new SqlCommand(@"SELECT COUNT(DISTINCT s.set_sequence_no) FROM Planner.STCALENDARSPOT s
                JOIN Planner.STCALENDAR c ON c.cal_id = s.cal_id
                WHERE c.room_id = @room_id AND c.start_date > @now AND ISNULL(c.cancelled, 0) = 0 AND s.state = 2" +
                (lSpotIds.Count > 0 ? " AND s.element_id NOT IN (" + string.Join(",", lSpotIds) + ")" : string.Empty), lConnection)
                { CommandTimeout = 60 })
            {
                lCommand.Parameters.Add("@room_id", SqlDbType.Int).Value = lPlan.RoomId;
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                // COUNT(DISTINCT set_sequence_no) counts each reservation once even if it has
                // several rows.
                lResult.AffectedReservations = Convert.ToInt32(lCommand.ExecuteScalar());
            }
            return lResult;
        }

        /// <summary>Restore an older version into the draft (history "restore").</summary>
        public int RestoreVersion(int aFloorPlanId, int aVersionId, string aChangedBy)
        {
            FloorPlanRecord lPlan = Get(aFloorPlanId);
            FloorPlanVersionRecord lVersion = GetVersion(aVersionId);
            // Rejects a version that belongs to another plan, so history can only be restored
            // within its own plan.
            if (lPlan == null || lVersion == null || lVersion.FloorPlanId != aFloorPlanId)
                return -1;
            // Uses the revision just read, so this only fails if another save lands in between; it
            // returns the new revision or -1, and nothing is published.
            return SaveDraft(aFloorPlanId, lVersion.Layout, lPlan.Name, lPlan.FillOrder, lPlan.DraftRevision, aChangedBy);
        }

        /// <summary>Publish a version: snapshot the draft, make it the room's current plan,
        /// align class capacity and migrate the bookings of the room. Blocked by errors or by
        /// an overbooked class unless the instructor explicitly asks to reassign.</summary>
        public FloorPlanPublishResult Publish(int aFloorPlanId, bool aReassign, string aPublishedBy, string aLanguageId)
        {
            FloorPlanPublishCheck lCheck = CheckPublish(aFloorPlanId, aLanguageId);
            FloorPlanPublishResult lResult = new FloorPlanPublishResult { Check = lCheck };
            // Reassign only lifts the overbooking block; validation errors always stop the
            // publish, with Published left false.
            if (lCheck.Errors.Count > 0 || (lCheck.Overbooked.Count > 0 && !aReassign))
                return lResult;

            // Re-read after the check, so a draft saved in between is what gets published.
            FloorPlanRecord lBefore = Get(aFloorPlanId);
            FloorPlanLayout lNewLayout = FloorPlanLayout.Parse(lBefore.DraftLayout);
            // The same normalised JSON is stored in the version and written back to the draft, so
            // has_changes reads 0 straight after publishing.
            string lLayoutJson = lNewLayout.ToJson();

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlTransaction lTransaction = lConnection.BeginTransaction())
            {
                try
                {
                    // UPDLOCK with HOLDLOCK holds the range until commit, so two publishes of one
                    // plan queue up instead of taking the same number. E.g. with versions 1 to 3
                    // the next is 4; with none it is 1.
                    using (SqlCommand lCommand = new SqlCommand(@"
                        DECLARE @version_no int = (SELECT ISNULL(MAX(version_no), 0) + 1 FROM Planner.STFLOORPLANVERSION WITH (UPDLOCK, HOLDLOCK) WHERE floorplan_id = @id);
                        INSERT INTO Planner.STFLOORPLANVERSION (floorplan_id, version_no, layout, spot_count, published_on, published_by)
                        OUTPUT INSERTED.version_id
                        VALUES (@id, @version_no, @layout, @spots, @now, @by);",
                        lConnection, lTransaction)
                    { CommandTimeout = 30 })
                    {
                        lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aFloorPlanId;
                        lCommand.Parameters.Add("@layout", SqlDbType.NVarChar, -1).Value = lLayoutJson;
                        lCommand.Parameters.Add("@spots", SqlDbType.Int).Value = lNewLayout.BookableSpots.Count();
                        lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                        lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aPublishedBy ?? string.Empty, 100);
                        lResult.VersionId = Convert.ToInt32(lCommand.ExecuteScalar());
                    }
                    // Points the plan at the new version. Draft revision is not bumped, so open
                    // editors can keep autosaving.
                    using (SqlCommand lCommand = new SqlCommand(@"
                        UPDATE Planner.STFLOORPLAN SET current_version_id = @version_id, draft_layout = @layout, changed_on = @now, changed_by = @by
                        WHERE floorplan_id = @id", lConnection, lTransaction) 
                    { CommandTimeout = 30 })
                    {
                        lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aFloorPlanId;
                        lCommand.Parameters.Add("@version_id", SqlDbType.Int).Value = lResult.VersionId;
                        lCommand.Parameters.Add("@layout", SqlDbType.NVarChar, -1).Value = lLayoutJson;
                        lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                        lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aPublishedBy ?? string.Empty, 100);
                        lCommand.ExecuteNonQuery();
                    }
                    // Only the version insert and the plan update are covered by the transaction;
                    // the steps below run after the commit.
                    lTransaction.Commit();
                }
                catch
                {
                    // A failed rollback is ignored so the original exception is rethrown.
                    try { lTransaction.Rollback(); }
                    catch { }
                    throw;
                }
            }

            // Invalidated before the capacity sync so later cached reads see the new current
            // version.
            Invalidate();
            lResult.Published = true;
            // Limited to this room, and only for activities whose capacity follows the plan;
            // returns the number of classes lowered.
            lResult.CapacityUpdated = SyncCapacity(aRoomId: lBefore.RoomId);
            // Loading the version here also caches it for later readers.
            FloorPlanVersionRecord lVersion = GetVersion(lResult.VersionId);
            // Runs after the commit, so if migration throws, the version stays published and
            // capacity stays lowered.
            lResult.Migration = new SpotEngine(ConnectedUser).MigrateRoom(lBefore.RoomId, lVersion, aPublishedBy);
            return lResult;
        }

        /// <summary>Copy a plan's draft into the plan of another room (created if missing).
        /// Nothing is published.</summary>
        public int Duplicate(
            int aFloorPlanId,
            int aTargetRoomId,
            string aChangedBy)
        {
            // A missing source plan raises a BLException with TransactionNotFound.
            FloorPlanRecord lFloorPlan = Get(aFloorPlanId) ?? throw new BLException(ReturnCodes.TransactionNotFound);
            // If the target room already has an active plan, Create returns its ID and that plan's
            // draft is overwritten below.
            int lNewFloorPlanId = Create(aTargetRoomId, null, "empty", aChangedBy);
            FloorPlanRecord lNewFloorPlan = Get(lNewFloorPlanId);
            // The target keeps its own name but takes the source's layout and fill order. The
            // revision SaveDraft returns is not used; the plan ID is returned either way.
            SaveDraft(lNewFloorPlanId, lFloorPlan.DraftLayout, lNewFloorPlan.Name, lFloorPlan.FillOrder, lNewFloorPlan.DraftRevision, aChangedBy);
            return lNewFloorPlanId;
        }

        /// <summary>
        /// Counts upcoming, non-cancelled classes in the plan's room whose activity uses spots; the
        /// plan's archived flag is not checked.
        /// </summary>
        public int CountUpcomingClasses(int aFloorPlanId)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"SELECT COUNT(*) FROM Planner.STCALENDAR c JOIN Planner.STFLOORPLAN p ON p.room_id = c.room_id AND p.floorplan_id = @id
JOIN Planner.STSETSPOT s ON s.set_id = c.plan_set_id AND s.spot_mode <> 0
WHERE c.start_date > @now AND ISNULL(c.cancelled, 0) = 0", lConnection){ CommandTimeout = 30 };
            lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aFloorPlanId;
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            return Convert.ToInt32(lCommand.ExecuteScalar());
        }

        /// <summary>Archive a plan (hidden from the selector, versions kept).</summary>
        public void Archive(int aFloorPlanId, string aChangedBy)
        {
            using SqlConnection lConnection = ConnectedUser.GetConnection();
            using SqlCommand lCommand = new SqlCommand(@"UPDATE Planner.STFLOORPLAN SET archived = 1, changed_on = @now, changed_by = @by WHERE floorplan_id = @id", lConnection) { CommandTimeout = 30 };
            lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aFloorPlanId;
            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
            lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
            // Versions stay in place; once the cache is dropped, GetByRoom stops returning this
            // plan, and Create for that room makes a new one.
            lCommand.ExecuteNonQuery();
            Invalidate();
        }

        /// <summary>Starter layouts; spots are numbered row by row.</summary>
        public static FloorPlanLayout Template(string aKey)
        {
            // Ids are handed out in creation order across every element, instructor and objects
            // included, so spot IDs don't start at 1 in most templates.
            FloorPlanLayout lLayout = new FloorPlanLayout();
            int lId = 1;
            string lTypeKey;
            // Local helper that adds a spot at the given cell and takes the next ID from the
            // shared counter.
            void Spot(int x, int y, int w = 1, int h = 1) => lLayout.Elements.Add(new FloorPlanElement
            {
                Id = lId++,
                Kind = "spot",
                X = x,
                Y = y,
                W = w,
                H = h
            });
            switch (aKey)
            {
                case "spin30":
                case "spin40":
                    // spin30 gives 6 columns by 5 rows = 30 spots, spin40 8 by 5 = 40.
                    int lCount = aKey == "spin30" ? 6 : 8;
                    int lColumns = lCount;
                    int lRows = 5;
                    // Three extra columns hold the aisle and the two speaker corners, and two
                    // extra rows hold the instructor and the door, e.g. 9 by 7 for spin30.
                    lLayout.Cols = lColumns + 3;
                    lLayout.Rows = lRows + 2;
                    // Centred two cells wide: spin30 puts it at X = 9 / 2 - 1 = 3, spin40 at 11 /
                    // 2 - 1 = 4.
                    lLayout.Elements.Add(new FloorPlanElement { Id = lId++, Kind = "instructor", X = lLayout.Cols / 2 - 1, Y = 0, W = 2, H = 1 });
                    lLayout.Elements.Add(new FloorPlanElement { Id = lId++, Kind = "object", Icon = "speaker", X = 0, Y = 0 });
                    lLayout.Elements.Add(new FloorPlanElement { Id = lId++, Kind = "object", Icon = "speaker", X = lLayout.Cols - 1, Y = 0 });
                    // Columns in the right half shift one cell to leave an aisle: for spin30, x
                    // runs 1, 2, 3, then 5, 6, 7, and rows y run 1 to 5.
                    for (int j = 0; j < lRows; j++)
                        for (int i = 0; i < lColumns; i++)
                            Spot(1 + i + (i >= lColumns / 2 ? 1 : 0), 1 + j);
                    // The door sits in the bottom-right corner, below the last spot row.
                    lLayout.Elements.Add(new FloorPlanElement { Id = lId++, Kind = "object", Icon = "door", X = lLayout.Cols - 1, Y = lLayout.Rows - 1 });
                    lTypeKey = "bike";
                    break;
                case "reformer8":
                    // Eight spots, each one cell wide and two tall, at x 1, 3, 5, 7 on rows 1-2
                    // and 4-5.
                    lLayout.Cols = 9;
                    lLayout.Rows = 6;
                    lLayout.Elements.Add(new FloorPlanElement { Id = lId++, Kind = "instructor", X = 4, Y = 0 });
                    for (int j = 0; j < 2; j++)
                        for (int i = 0; i < 4; i++)
                            Spot(i * 2 + 1, 1 + j * 3, 1, 2);
                    lTypeKey = "reformer";
                    break;
                case "mats20":
                    lLayout.Cols = 9;
                    lLayout.Rows = 8;
                    lLayout.Elements.Add(new FloorPlanElement { Id = lId++, Kind = "instructor", X = 4, Y = 0 });
                    // A 5 by 4 grid of single cells at x 0, 2, 4, 6, 8 and y 1, 3, 5, 7 gives 20
                    // spots.
                    for (int j = 0; j < 4; j++)
                        for (int i = 0; i < 5; i++)
                            Spot(i * 2, 1 + j * 2);
                    lTypeKey = "mat";
                    break;
                // Any unknown key, and "empty", gives a blank 12 by 8 grid with no elements.
                default:
                    lLayout.Cols = 12;
                    lLayout.Rows = 8;
                    lTypeKey = "bike";
                    break;
            }
            int lNumber = 1;
            // Numbers follow rows top to bottom, then left to right, regardless of ID order; in
            // spin30 the spot at (5,1) is number 4.
            foreach (FloorPlanElement lSpot in lLayout.Spots.OrderBy(s => s.Y).ThenBy(s => s.X))
            {
                // Numbers are strings, and every spot in a template gets the same type key.
                lSpot.Number = (lNumber++).ToString();
                lSpot.TypeKey = lTypeKey;
            }
            return lLayout;
        }
    }
}
