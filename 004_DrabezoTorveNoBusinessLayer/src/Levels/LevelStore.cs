using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.Levels
{
    // Business-layer data access for the level filter: one cached read of the level data, typed accessors,
    // and club-wide parameters for the on/off switches and the texts.
    public class LevelStore : BusinessObject
    {
        // Per-language texts for labels and descriptions - JSON {languageKey: {culture: text}}, stored
        // in dedicated club-wide parameters.
        public const string LabelsParameter = "planner_level_labels";
        public const string DescriptionsParameter = "planner_level_descriptions";

        // Feature on/off and the club's own on/off. The planner uses the combination.
        public const string FeatureParameter = "feature_levels";
        public const string ClubParameter = "planner_levels_enabled";

        public LevelStore( ConnectedUser aConnectedUser )
        {
            ConnectedUser = aConnectedUser;
        }

        private string CacheKey
        {
            // The cache is keyed per database connection string, shared by all users of the same
            // database, and a null connection string shares the empty key.
            get { return ConnectedUser.ConnectionString ?? string.Empty; }
        }

        // Invalidates the cache - after saving from the administrator screen.
        public void Invalidate()
        {
            DatabaseCache ignore;
            // Only this database's entry is removed; other databases keep their cache until it
            // expires.
            mCaches.TryRemove( CacheKey, out ignore );
        }

        private DatabaseCache Cache
        {
            get
            {
                DatabaseCache cached;
                // A stale entry is kept until it is overwritten below; two threads that miss
                // together both query the database, and the last write wins.
                if ( mCaches.TryGetValue( CacheKey, out cached ) && DateTime.UtcNow - cached.LoadedAt < CacheTime )
                {
                    return cached;
                }
                var loaded = new DatabaseCache
                {
                    LoadedAt = DateTime.UtcNow,
                    Activities = new Dictionary<string, ClassLevel>( StringComparer.OrdinalIgnoreCase ),
                    Overrides = new Dictionary<int, ClassLevel>(),
                    History = new Dictionary<string, List<Tuple<DateTime, ClassLevel>>>( StringComparer.OrdinalIgnoreCase ),
                    Texts = new LevelTexts()
                };
                try
                {
                    using ( var connection = ConnectedUser.GetConnection() )
                    using ( var command = new SqlCommand(
                        "SELECT set_id, class_level FROM Planner.STSET WHERE class_level <> 0;" +
                        "SELECT cal_id, class_level FROM Planner.STCALENDARLEVEL;" +
                        "SELECT name, value FROM General.STPARAMETER WHERE owner_id = 0 AND name IN (@labels, @descriptions, @feature, @club);" +
                        "SELECT set_id, class_level, valid_from FROM Planner.STSETLEVELLOG ORDER BY set_id, valid_from, log_id;",
                        connection ) { CommandTimeout = 30 } )
                    {
                        command.Parameters.Add( "@labels", SqlDbType.NVarChar, 100 ).Value = LabelsParameter;
                        command.Parameters.Add( "@descriptions", SqlDbType.NVarChar, 100 ).Value = DescriptionsParameter;
                        command.Parameters.Add( "@feature", SqlDbType.NVarChar, 100 ).Value = FeatureParameter;
                        command.Parameters.Add( "@club", SqlDbType.NVarChar, 100 ).Value = ClubParameter;
                        using ( var reader = command.ExecuteReader() )
                        {
                            while ( reader.Read() )
                            {
                                // Set ids are trimmed and compared case-insensitively, and lookups
                                // trim the same way. A duplicate key after trimming keeps the last
                                // row read.
                                loaded.Activities[Convert.ToString( reader["set_id"] ).Trim()] = Convert.ToInt32( reader["class_level"] ).FromValue();
                            }
                            reader.NextResult();
                            while ( reader.Read() )
                            {
                                loaded.Overrides[Convert.ToInt32( reader["cal_id"] )] = Convert.ToInt32( reader["class_level"] ).FromValue();
                            }
                            reader.NextResult();
                            while ( reader.Read() )
                            {
                                var name = Convert.ToString( reader["name"] ).Trim();
                                var value = reader["value"] as string;
                                if ( string.Equals( name, FeatureParameter, StringComparison.OrdinalIgnoreCase ) )
                                {
                                    // Only the exact text "1" after trimming turns a switch on; a
                                    // missing parameter, null, "true" or "yes" all mean off.
                                    loaded.FeatureOn = ( value ?? string.Empty ).Trim() == "1";
                                }
                                else if ( string.Equals( name, ClubParameter, StringComparison.OrdinalIgnoreCase ) )
                                {
                                    loaded.ClubOn = ( value ?? string.Empty ).Trim() == "1";
                                }
                                else if ( string.Equals( name, LabelsParameter, StringComparison.OrdinalIgnoreCase ) )
                                {
                                    loaded.Texts.Labels = ParseTexts( value );
                                }
                                else
                                {
                                    loaded.Texts.Descriptions = ParseTexts( value );
                                }
                            }
                            reader.NextResult();
                            while ( reader.Read() )
                            {
                                var setId = Convert.ToString( reader["set_id"] ).Trim();
                                List<Tuple<DateTime, ClassLevel>> points;
                                if ( !loaded.History.TryGetValue( setId, out points ) )
                                {
                                    loaded.History[setId] = points = new List<Tuple<DateTime, ClassLevel>>();
                                }
                                points.Add( Tuple.Create( Convert.ToDateTime( reader["valid_from"] ), Convert.ToInt32( reader["class_level"] ).FromValue() ) );
                            }
                            // Available is set only when every result set was read; FeatureOn,
                            // LevelsAtBooking and the other readers treat false as "levels not
                            // installed".
                            loaded.Available = true;
                        }
                    }
                }
                catch ( SqlException ex )
                {
                    // SQL Server error 207 is an invalid column name and 208 an invalid object
                    // name, so a database without the level columns or tables still yields a cache
                    // entry instead of an exception; any other SQL error is rethrown and nothing
                    // is cached.
                    if ( ex.Number != 207 && ex.Number != 208 )
                        throw;
                    // Partial results from the first result sets are discarded, so AnyInUse
                    // reports false; Available stays false because it is only set after all four
                    // result sets have been read.
                    loaded.Activities.Clear();
                    loaded.Overrides.Clear();
                }
                // The entry is stored even after a tolerated schema error, so a database without
                // the schema is asked again at most once per CacheTime.
                mCaches[CacheKey] = loaded;
                return loaded;
            }
        }

        public bool Available
        {
            get { return Cache.Available; }
        }

        // The parameter values: availability (feature) and the club's own preference.
        public bool FeatureOn
        {
            // FeatureOn is also gated on Available, so a database without the level schema counts
            // as switched off even if the parameter says "1".
            get { return Cache.Available && Cache.FeatureOn; }
        }

        public bool ClubOn
        {
            get { return Cache.ClubOn; }
        }

        // Off by default: both the feature and the club's own preference have to be on for anything
        // to be visible.
        public bool Enabled
        {
            get { return FeatureOn && Cache.ClubOn; }
        }

        // The filter is only offered when levels are in use - otherwise the tab stays as it was.
        public bool FilterOffered
        {
            get { return Enabled && AnyInUse; }
        }

        public void SetClubOn( bool aOn, string aEmployee )
        {
            ConnectedUser.Parameters.SetParameterValueInDatabase( ClubParameter, aOn ? "1" : "0", aEmployee );
            // The cache is invalidated so the new switch value takes effect at once instead of
            // after up to CacheTime.
            Invalidate();
        }

        // Empty selection = everything - also when the feature is off.
        public HashSet<ClassLevel> ParseFilter( string aText )
        {
            // When levels are off, every filter text parses to the empty set, which means no
            // restriction.
            return Enabled ? ClassLevelExtensions.ParseFilter( aText ) : new HashSet<ClassLevel>();
        }

        // True when at least one activity or lesson carries a level at all.
        public bool AnyInUse
        {
            get
            {
                var cache = Cache;
                // Only activity rows with class_level <> 0 are loaded, so any activity entry
                // counts. Overrides may hold None explicitly, so those are checked by value.
                return cache.Activities.Count > 0 || cache.Overrides.Values.Any( l => l != ClassLevel.None );
            }
        }

        // The activity level by set id (ClassLevel.None when unset).
        public ClassLevel ActivityLevel( string aSetId )
        {
            if ( string.IsNullOrWhiteSpace( aSetId ) )
                return ClassLevel.None;
            ClassLevel level;
            return Cache.Activities.TryGetValue( aSetId.Trim(), out level ) ? level : ClassLevel.None;
        }

        // The activity level valid at a given moment - the level in force at the lesson's start time,
        // from the club's level history; without a start time (or no history for the activity): the
        // current level.
        public ClassLevel ActivityLevelAt( string aSetId, DateTime? aMoment )
        {
            if ( string.IsNullOrWhiteSpace( aSetId ) )
                return ClassLevel.None;
            var cache = Cache;
            List<Tuple<DateTime, ClassLevel>> points;
            // The history is used only when a moment is given and points exist for this set id;
            // otherwise the current level from STSET applies, which may differ from the last
            // logged point.
            if ( aMoment.HasValue && cache.History.TryGetValue( aSetId.Trim(), out points ) && points.Count > 0 )
            {
                // Log sorted ascending by validity start: the last point at or before the moment
                // rules; before the first point: the oldest known level.
                var level = points[0].Item2;
                foreach ( var point in points )
                {
                    // Points are in ascending order because the query sorts by set_id, valid_from,
                    // log_id, so the loop can stop at the first later point. Points with equal
                    // times keep insertion order, and the last of them wins.
                    if ( point.Item1 > aMoment.Value )
                        break;
                    level = point.Item2;
                }
                return level;
            }
            return ActivityLevel( aSetId );
        }

        // Saves the activity level and records a history point when the level changed: the first change
        // also stores the old level as valid from 1900, then every change is logged with the current time
        // and the employee as changed_by.
        public void SaveActivityLevel( string aSetId, ClassLevel aLevel, string aChangedBy = "" )
        {
            if ( string.IsNullOrWhiteSpace( aSetId ) )
                return;
            // The history is written only when the row exists and the level really changes. The
            // first change also back-fills the old level from 1900, so lessons before the change
            // keep their old level in ActivityLevelAt. The update always runs, so saving the same
            // level writes no log row.
            using ( var connection = ConnectedUser.GetConnection() )
            using ( var command = new SqlCommand( @"
DECLARE @old tinyint = (SELECT TOP 1 class_level FROM Planner.STSET WHERE set_id = @set_id);
IF @old IS NOT NULL AND @old <> @level
BEGIN
    IF NOT EXISTS (SELECT 1 FROM Planner.STSETLEVELLOG WHERE set_id = @set_id)
        INSERT INTO Planner.STSETLEVELLOG (set_id, class_level, valid_from, changed_by) VALUES (@set_id, @old, '19000101', NULL);
    INSERT INTO Planner.STSETLEVELLOG (set_id, class_level, valid_from, changed_by) VALUES (@set_id, @level, @now, @by);
END
UPDATE Planner.STSET SET class_level = @level WHERE set_id = @set_id;", connection ) { CommandTimeout = 30 } )
            {
                command.Parameters.Add( "@level", SqlDbType.TinyInt ).Value = (byte)aLevel;
                command.Parameters.Add( "@set_id", SqlDbType.NVarChar, 100 ).Value = aSetId.Trim();
                // The change is logged with Now, so a lesson starting at or after this moment sees
                // the new level, and earlier lessons see the old one.
                command.Parameters.Add( "@now", SqlDbType.DateTime ).Value = Now;
                // The value is cut to 100 characters to fit the declared parameter size.
                command.Parameters.Add( "@by", SqlDbType.NVarChar, 100 ).Value = Truncate( aChangedBy ?? string.Empty, 100 );
                command.ExecuteNonQuery();
                Invalidate();
            }
        }

        // Renames a set id in the level history too.
        public void RenameActivity( string aOldSetId, string aNewSetId )
        {
            if ( string.IsNullOrWhiteSpace( aOldSetId ) || string.IsNullOrWhiteSpace( aNewSetId ) || aOldSetId == aNewSetId )
                return;
            try
            {
                using ( var connection = ConnectedUser.GetConnection() )
                using ( var command = new SqlCommand( "UPDATE Planner.STSETLEVELLOG SET set_id = @new WHERE set_id = @old", connection ) { CommandTimeout = 30 } )
                {
                    command.Parameters.Add( "@new", SqlDbType.NVarChar, 100 ).Value = aNewSetId.Trim();
                    command.Parameters.Add( "@old", SqlDbType.NVarChar, 100 ).Value = aOldSetId.Trim();
                    command.ExecuteNonQuery();
                    Invalidate();
                }
            }
            catch ( SqlException ex )
            {
                if ( ex.Number != 208 )
                    throw;
            }
        }

        // The lesson override (null = none). ClassLevel.None is a real override and different from none.
        public ClassLevel? OverrideFor( int aCalendarItemId )
        {
            // Ids of zero or below are treated as a lesson without an override and return null.
            if ( aCalendarItemId <= 0 )
                return null;
            ClassLevel level;
            return Cache.Overrides.TryGetValue( aCalendarItemId, out level ) ? (ClassLevel?)level : null;
        }

        // The level of a lesson - the override, otherwise the activity level at the lesson's start time
        // (the level in force at that moment, from the club's level history).
        public ClassLevel EffectiveLevel( int aCalendarItemId, string aSetId, DateTime? aStart = null )
        {
            // An override, even None, takes precedence; only null falls back to the activity
            // level.
            return OverrideFor( aCalendarItemId ) ?? ActivityLevelAt( aSetId, aStart );
        }

        public ClassLevel EffectiveLevel( CalendarItem aCalendarItem )
        {
            return aCalendarItem == null
                ? ClassLevel.None
                : EffectiveLevel( aCalendarItem.Id, aCalendarItem.SetId, aCalendarItem.StartTime );
        }

        public ClassLevel VisibleLevel( int aCalendarItemId, string aSetId, DateTime? aStart )
        {
            // The stored level is hidden when levels are off, but the data is not changed.
            return Enabled ? EffectiveLevel( aCalendarItemId, aSetId, aStart ) : ClassLevel.None;
        }

        // Saves (or clears) the lesson override.
        public void SaveOverride( int aCalendarItemId, ClassLevel? aLevel, string aChangedBy )
        {
            SaveOverrides( new[] { aCalendarItemId }, aLevel, aChangedBy );
        }

        // Saves the same lesson override for many lessons (the repetition copy): the ids go in chunks
        // of 500.
        public void SaveOverrides( IEnumerable<int> aCalendarItemIds, ClassLevel? aLevel, string aChangedBy )
        {
            var ids = ( aCalendarItemIds ?? Enumerable.Empty<int>() ).Where( i => i > 0 ).Distinct().ToList();
            // Non-positive ids are dropped and duplicates removed before chunking. An empty or
            // null list returns without opening a connection.
            if ( ids.Count == 0 )
                return;
            using ( var connection = ConnectedUser.GetConnection() )
            {
                // Each chunk of at most 500 ids runs as its own statement on a shared connection
                // with no transaction, so a failure midway leaves the earlier chunks written.
                for ( int offset = 0; offset < ids.Count; offset += 500 )
                {
                    var chunk = string.Join( ",", ids.Skip( offset ).Take( 500 ) );
                    using ( var command = new SqlCommand(
                        aLevel.HasValue
                            ? "UPDATE Planner.STCALENDARLEVEL SET class_level = @level, changed_on = @now, changed_by = @by WHERE cal_id IN (" + chunk + ");" +
                              "INSERT INTO Planner.STCALENDARLEVEL (cal_id, class_level, changed_on, changed_by)" +
                              " SELECT c.cal_id, @level, @now, @by FROM Planner.STCALENDAR c" +
                              " WHERE c.cal_id IN (" + chunk + ") AND NOT EXISTS (SELECT 1 FROM Planner.STCALENDARLEVEL l WHERE l.cal_id = c.cal_id);"
                            : "DELETE FROM Planner.STCALENDARLEVEL WHERE cal_id IN (" + chunk + ");", connection )
                        {
                            CommandTimeout = 60
                        } )
                    {
                        if ( aLevel.HasValue )
                        {
                            command.Parameters.Add( "@level", SqlDbType.TinyInt ).Value = (byte)aLevel.Value;
                            command.Parameters.Add( "@now", SqlDbType.DateTime ).Value = Now;
                            command.Parameters.Add( "@by", SqlDbType.NVarChar, 100 ).Value = Truncate( aChangedBy ?? string.Empty, 100 );
                        }
                        command.ExecuteNonQuery();
                    }
                }
                // The cache is cleared once after all chunks; an exception in a chunk skips this,
                // and stale overrides may be served for up to CacheTime.
                Invalidate();
            }
        }

        // The level override of a lesson copied onto other lessons, when it has one - for a unique
        // setting with 'apply on next ones' and for the repetition copy (all new lessons).
        public void CopyOverride( int aFromCalendarItemId, IEnumerable<int> aToCalendarItemIds, string aChangedBy )
        {
            // Without an override on the source lesson nothing is copied, so target lessons keep
            // their own overrides rather than being cleared.
            ClassLevel? level = OverrideFor( aFromCalendarItemId );
            if ( level.HasValue )
                SaveOverrides( aToCalendarItemIds, level, aChangedBy );
        }

        // Applies one lesson's override (or removal) to the following lessons that currently carry the
        // same override - returns the number of changed lessons.
        public int ApplyOverrideToFollowing( IEnumerable<CalendarItem> aFollowing, ClassLevel? aOldOverride, ClassLevel? aNewOverride, string aChangedBy )
        {
            // Nothing changes when the old and new override are equal, including both null.
            if ( aOldOverride == aNewOverride )
                return 0;
            var ids = ( aFollowing ?? Enumerable.Empty<CalendarItem>() )
                .Where( i => i != null && OverrideFor( i.Id ) == aOldOverride )
                .Select( i => i.Id )
                .ToList();
            SaveOverrides( ids, aNewOverride, aChangedBy );
            // The count is the number of matching lessons passed to SaveOverrides, not the number
            // of rows the database changed.
            return ids.Count;
        }

        // Stamps the lesson's effective level onto a new booking; errors are logged, never thrown.
        // Nothing is written when the feature is off or the lesson has no level.
        public void StampReservation( int aReservationId, CalendarItem aCalendarItem )
        {
            try
            {
                // The checks are inside the try, so even a cache load failure is only logged; a
                // booking must never fail because of levels.
                if ( aReservationId <= 0 || aCalendarItem == null )
                    return;
                if (!Enabled)
                    return;
                var level = EffectiveLevel( aCalendarItem );
                // None is not stamped, so level_at_booking stays NULL, and LevelsAtBooking treats
                // that as "no level".
                if ( level == ClassLevel.None )
                    return;
                using ( var connection = ConnectedUser.GetConnection() )
                using ( var command = new SqlCommand( "UPDATE Member.STMEMBERSET SET level_at_booking = @level WHERE set_sequence_no = @id", connection ) { CommandTimeout = 30 } )
                {
                    command.Parameters.Add( "@level", SqlDbType.TinyInt ).Value = (byte)level;
                    command.Parameters.Add( "@id", SqlDbType.Int ).Value = aReservationId;
                    command.ExecuteNonQuery();
                }
            }
            catch ( Exception ex )
            {
                InsertLoggingError( ex, "StampReservation", string.Empty );
            }
        }

        // The level stamped on each reservation of a lesson (reservation id -> level).
        public Dictionary<int, ClassLevel> LevelsAtBooking( int aCalendarItemId )
        {
            var result = new Dictionary<int, ClassLevel>();
            // Without the level schema the query would fail on the missing column, so it is
            // skipped and an empty result is returned.
            if ( aCalendarItemId <= 0 || !Available )
                return result;
            try
            {
                using ( var connection = ConnectedUser.GetConnection() )
                using ( var command = new SqlCommand( "SELECT set_sequence_no, level_at_booking FROM Member.STMEMBERSET WHERE cal_id = @cal_id AND level_at_booking IS NOT NULL", connection ) { CommandTimeout = 30 } )
                {
                    command.Parameters.Add( "@cal_id", SqlDbType.Int ).Value = aCalendarItemId;
                    using ( var reader = command.ExecuteReader() )
                    {
                        while ( reader.Read() )
                        {
                            result[Convert.ToInt32( reader["set_sequence_no"] )] = Convert.ToInt32( reader["level_at_booking"] ).FromValue();
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                InsertLoggingError( ex, "LevelsAtBooking", string.Empty );
            }
            return result;
        }

        // The levels of a batch of reservations (reservation id -> level) - one read for the participants
        // pane instead of one per participant, in chunks of 1000 ids.
        public Dictionary<int, ClassLevel> LevelsAtBookingFor( IEnumerable<int> aReservationIds )
        {
            var result = new Dictionary<int, ClassLevel>();
            var ids = ( aReservationIds ?? Enumerable.Empty<int>() ).Where( i => i > 0 ).Distinct().ToList();
            // A gate on AnyInUse rather than Enabled means stamped levels are still read after the
            // feature is switched off, as long as some level data exists.
            if ( ids.Count == 0 || !AnyInUse )
                return result;
            try
            {
                using ( var connection = ConnectedUser.GetConnection() )
                {
                    // The ids are sent in chunks of 1000. They are positive ints joined directly
                    // into the IN list, with one query per chunk on a single connection.
                    for ( int offset = 0; offset < ids.Count; offset += 1000 )
                    {
                        var chunk = string.Join( ",", ids.Skip( offset ).Take( 1000 ) );
                        using ( var command = new SqlCommand( "SELECT set_sequence_no, level_at_booking FROM Member.STMEMBERSET WHERE level_at_booking IS NOT NULL AND set_sequence_no IN (" + chunk + ")", connection ) { CommandTimeout = 60 } )
                        using ( var reader = command.ExecuteReader() )
                        {
                            while ( reader.Read() )
                            {
                                result[Convert.ToInt32( reader["set_sequence_no"] )] = Convert.ToInt32( reader["level_at_booking"] ).FromValue();
                            }
                        }
                    }
                }
            }
            catch ( Exception ex )
            {
                // On failure the ids read so far are returned, so the result can be partial rather
                // than empty.
                InsertLoggingError( ex, "LevelsAtBookingFor", string.Empty );
            }
            return result;
        }

        // The texts from the cached club parameters.
        public LevelTexts Texts
        {
            get { return Cache.Texts; }
        }

        // The text shown for a level in a culture: the club's own text when configured, otherwise the
        // platform's default for the language, and as a last resort the club's text in the user's culture.
        public string LabelFor( ClassLevel aLevel, string aLanguageId )
        {
            if ( aLevel == ClassLevel.None )
                return string.Empty;
            // An empty language means the user's culture. The order is the club text in that
            // language, then the platform default, then the club text in the user's culture.
            var langId = string.IsNullOrWhiteSpace( aLanguageId ) ? ConnectedUser.CultureId : aLanguageId.Trim();
            var text = Texts.Label( aLevel, langId );
            if ( text.Length > 0 )
                return text;
            text = DefaultLabel( aLevel, langId );
            // DefaultLabel falls back to the built-in text, so the last step only applies when
            // that built-in text is empty.
            return text.Length > 0 ? text : Texts.Label( aLevel, ConnectedUser.CultureId );
        }

        // The platform default for a level in a culture: the translation of the level's resource key,
        // otherwise the built-in default text.
        public string DefaultLabel( ClassLevel aLevel, string aLanguageId )
        {
            var langId = string.IsNullOrWhiteSpace( aLanguageId ) ? ConnectedUser.CultureId : aLanguageId.Trim();
            var text = string.Empty;
            try
            {
                // Translation errors are swallowed so that a label never breaks the screen; the
                // built-in default is used instead.
                text = Translate( aLevel.ResourceKey(), langId ) ?? string.Empty;
            }
            catch
            {
            }
            // A translation that returns the key itself counts as untranslated.
            if ( text.Trim().Length == 0 || string.Equals( text.Trim(), aLevel.ResourceKey(), StringComparison.OrdinalIgnoreCase ) )
                text = aLevel.DefaultLabel( langId );
            return text.Trim();
        }

        // The caption for levels - the translation of 'lbllevel', "Level" when there is none.
        public string LevelCaption()
        {
            var text = Translate( "lbllevel" ) ?? string.Empty;
            // As with DefaultLabel, a translation equal to the key itself is treated as missing.
            return text.Trim().Length == 0 || string.Equals( text.Trim(), "lbllevel", StringComparison.OrdinalIgnoreCase ) ? "Level" : text.Trim();
        }

        // The override display: an override shows its own text ('No level' for None); without an
        // override the activity's level is shown between brackets.
        public string OverrideText( ClassLevel? aOverride, string aSetId )
        {
            if ( aOverride.HasValue )
                return aOverride.Value == ClassLevel.None ? DefaultLabel( ClassLevel.None, ConnectedUser.CultureId ) : LabelFor( aOverride.Value, ConnectedUser.CultureId );
            var level = ActivityLevel( aSetId );
            // Without an override the current activity level is shown, not the level at the
            // lesson's start time, and it appears in brackets to mark it as inherited.
            return "(" + ( level == ClassLevel.None ? DefaultLabel( ClassLevel.None, ConnectedUser.CultureId ) : LabelFor( level, ConnectedUser.CultureId ) ) + ")";
        }

        // The text shown for a level description in a culture: the club's own text when configured,
        // otherwise the club's text in the user's culture.
        public string DescriptionFor( ClassLevel aLevel, string aLanguageId )
        {
            if ( aLevel == ClassLevel.None )
                return string.Empty;
            var langId = string.IsNullOrWhiteSpace( aLanguageId ) ? ConnectedUser.CultureId : aLanguageId.Trim();
            var text = Texts.Description( aLevel, langId );
            return text.Length > 0 ? text : Texts.Description( aLevel, ConnectedUser.CultureId );
        }

        // Loads the texts fresh from the database.
        public LevelTexts LoadTexts()
        {
            // This reads the database directly and bypasses the cache, so an administrator screen
            // sees values saved less than CacheTime ago.
            return new LevelTexts
            {
                Labels = ParseTexts( ConnectedUser.Parameters.GetParameterValueFromDatabase( LabelsParameter, 0 ) ),
                Descriptions = ParseTexts( ConnectedUser.Parameters.GetParameterValueFromDatabase( DescriptionsParameter, 0 ) )
            };
        }

        // Saves the texts in the club-wide parameters (empty string when there are none).
        public void SaveTexts( LevelTexts aTexts, string aEmployee )
        {
            if ( aTexts == null )
            {
                aTexts = new LevelTexts();
            }
            // Empty collections are stored as an empty string rather than "{}"; ParseTexts reads
            // both the same way.
            ConnectedUser.Parameters.SetParameterValueInDatabase( LabelsParameter, aTexts.Labels.Count == 0 ? string.Empty : JsonConvert.SerializeObject( aTexts.Labels ), aEmployee );
            ConnectedUser.Parameters.SetParameterValueInDatabase( DescriptionsParameter, aTexts.Descriptions.Count == 0 ? string.Empty : JsonConvert.SerializeObject( aTexts.Descriptions ), aEmployee );
            Invalidate();
        }

        private static Dictionary<string, Dictionary<string, string>> ParseTexts( string aJson )
        {
            var result = new Dictionary<string, Dictionary<string, string>>( StringComparer.OrdinalIgnoreCase );
            if ( string.IsNullOrWhiteSpace( aJson ) )
            {
                return result;
            }
            try
            {
                // Invalid JSON gives empty texts instead of an error. Null inner maps are dropped,
                // and the inner maps are copied to be case-insensitive on culture.
                var parsed = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>( aJson );
                if ( parsed != null )
                {
                    foreach ( var pair in parsed.Where( p => p.Value != null ) )
                    {
                        result[pair.Key] = new Dictionary<string, string>( pair.Value, StringComparer.OrdinalIgnoreCase );
                    }
                }
            }
            catch
            {
            }
            return result;
        }

        // Name-based suggestions for active activities without a level - the rows are only suggestions.
        // Whole-word matching on a padded lower-case name (never 'start' inside 'restart').
        public List<LevelSuggestion> SuggestFromNames()
        {
            var result = new List<LevelSuggestion>();
            foreach ( var activity in ConnectedUser.Activities.GetActiveList( null ) )
            {
                // Activities that already have a level are never suggested.
                if ( ActivityLevel( activity.SetId ) != ClassLevel.None )
                    continue;
                // The name is lower-cased with the invariant culture, and matching is ordinal, so
                // the hint words must be written in lower case.
                var name = " " + ( activity.Description ?? string.Empty ).ToLowerInvariant() + " ";
                foreach ( var hint in mNameHints )
                {
                    var matched = hint.Item2.FirstOrDefault( w => ContainsWord( name, w ) );
                    if ( matched != null )
                    {
                        result.Add( new LevelSuggestion
                        {
                            ActivityId = activity.Id,
                            SetId = activity.SetId,
                            Description = activity.Description,
                            Suggested = hint.Item1,
                            MatchedWord = matched
                        } );
                        // Only the first matching hint counts, so each activity gets at most one
                        // suggestion.
                        break;
                    }
                }
            }
            return result.OrderBy( s => s.Description, StringComparer.CurrentCultureIgnoreCase ).ToList();
        }

        // Whole-word match on a name padded with spaces at both ends (callers pass the padded name).
        private static bool ContainsWord( string aPaddedLowerName, string aWord )
        {
            for ( int position = aPaddedLowerName.IndexOf( aWord, StringComparison.Ordinal ); position >= 0;
                  position = aPaddedLowerName.IndexOf( aWord, position + 1, StringComparison.Ordinal ) )
            {
                // The caller pads the name with a space at both ends, so for a word that does not
                // start or end with a space, position - 1 and position + length stay inside the
                // string. For example, "start" in " restart " has 'e' before it and is skipped.
                var before = aPaddedLowerName[position - 1];
                var after = aPaddedLowerName[position + aWord.Length];
                if ( !char.IsLetterOrDigit( before ) && !char.IsLetterOrDigit( after ) )
                    return true;
            }
            return false;
        }

        // Conservative level keywords in the club's languages (nl, en, fr, de) - only obvious words;
        // the first matching level wins, anything not obvious stays unset.
        private static readonly (ClassLevel Level, string[] Words)[] mNameHints = new[]
        {
            ( ClassLevel.AllLevels, new[] { "all levels", "all level", "alle niveaus", "alle niveau", "tous niveaux", "tout niveau", "alle level", "open level" } ),
            ( ClassLevel.Beginner, new[] { "beginner", "beginners", "starter", "starters", "start to", "start2", "débutant", "debutant", "débutants", "debutants", "anfänger", "anfanger", "basic", "basis", "level 1", "niveau 1", "intro" } ),
            ( ClassLevel.Advanced, new[] { "advanced", "gevorderd", "gevorderden", "avancé", "avance", "avancés", "fortgeschritten", "fortgeschrittene", "expert", "level 3", "niveau 3", "pro" } ),
            ( ClassLevel.Medium, new[] { "medium", "intermediate", "gemiddeld", "intermédiaire", "intermediaire", "mittel", "mittelstufe", "level 2", "niveau 2" } )
        };

        /// <summary>
        /// This is a snapshot shared between threads through mCaches; it is filled before
        /// publishing and only replaced, never changed afterward, except through the Texts object
        /// that is handed out.
        /// </summary>
        private sealed class DatabaseCache
        {
            public DateTime LoadedAt;
            public bool Available;
            public Dictionary<string, ClassLevel> Activities;
            public Dictionary<int, ClassLevel> Overrides;
            public Dictionary<string, List<Tuple<DateTime, ClassLevel>>> History;
            public LevelTexts Texts;
            public bool FeatureOn;
            public bool ClubOn;
        }

        /// <summary>
        /// Changes saved by other servers or processes can take up to 30 seconds to appear, because
        /// only this process's Invalidate clears the cache.
        /// </summary>
        private static readonly TimeSpan CacheTime = TimeSpan.FromSeconds( 30 );
        private static readonly ConcurrentDictionary<string, DatabaseCache> mCaches = new ConcurrentDictionary<string, DatabaseCache>( StringComparer.OrdinalIgnoreCase );
    }
}
