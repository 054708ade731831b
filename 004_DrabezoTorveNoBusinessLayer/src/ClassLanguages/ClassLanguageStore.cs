using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Microsoft.Data.SqlClient;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer.ClassLanguages
{
    /// <summary>
    /// Class languages. An employee can speak several languages; a calendar item
    /// normally shows all languages the assigned coach speaks, but foreign-language
    /// classes (an international class with a non-Dutch teacher) can set the
    /// language of the whole class explicitly.
    ///
    /// Everything here is read in one query per request and cached per database
    /// for a short time: the planner reads thousands of calendar items and the
    /// information barely changes during a session.
    ///
    /// The feature stays invisible until:
    ///   - the parameters and tables exist (the code is installed independently
    ///     of the script)
    ///   - the feature parameter feature_class_languages is on
    ///   - the club has switched it on themselves (planner_languages_enabled)
    /// </summary>
    public class ClassLanguageStore : BusinessObject
    {
        /// <summary>
        /// Global feature parameter: is there code behind this at all. Keeps the
        /// feature out of sight until the tables and this release are both online.
        /// </summary>
        public const string FeatureParameter = "feature_class_languages";

        /// <summary>Per-club switch</summary>
        public const string ClubParameter = "planner_languages_enabled";

        /// <summary>Enabled languages of the club, comma separated ISO 639-1</summary>
        public const string CodesParameter = "planner_language_codes";

        /// <summary>May a coach edit their own languages</summary>
        public const string SelfEditParameter = "planner_languages_self_edit";

        /// <summary>Show flag icons next to language names in planner and calendar</summary>
        public const string FlagsParameter = "planner_language_flags";

        /// <summary>Mail template sent when a class language is changed (optional)</summary>
        public const string ChangedMailParameter = "class_language_changed_mail_id";

        /// <summary>Maximum length of a coach's free text per language</summary>
        public const int MaxBioLength = 300;

        private static readonly TimeSpan CacheTime = TimeSpan.FromSeconds(30);
        private static readonly ConcurrentDictionary<string, DatabaseCache> mCaches =
            new ConcurrentDictionary<string, DatabaseCache>(StringComparer.OrdinalIgnoreCase);

        public ClassLanguageStore(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        private sealed class DatabaseCache
        {
            public DateTime LoadedAt;
            public bool Available;
            public Dictionary<int, List<string>> Employees;
            public HashSet<int> Hidden;
            public Dictionary<int, string> Classes;
            public bool FeatureOn;
            public bool ClubOn;
            public bool SelfEdit;
            public bool Flags;
            public List<string> Codes;
        }

        private string CacheKey
        {
            // A null connection string maps to the empty key, so all such users share a single
            // cache entry.
            get { return ConnectedUser.ConnectionString ?? string.Empty; }
        }

        public void Invalidate()
        {
            DatabaseCache lOldCache;
            mCaches.TryRemove(CacheKey, out lOldCache);
        }

        private DatabaseCache Cache
        {
            get
            {
                DatabaseCache lCache;
                // A cached entry is reused only while younger than CacheTime (30 s); an expired
                // one is rebuilt in full, and concurrent callers may each rebuild it, the last
                // write winning.
                if (mCaches.TryGetValue(CacheKey, out lCache) && DateTime.UtcNow - lCache.LoadedAt < CacheTime) return lCache;
                lCache = new DatabaseCache
                {
                    LoadedAt = DateTime.UtcNow,
                    Employees = new Dictionary<int, List<string>>(),
                    Hidden = new HashSet<int>(),
                    Classes = new Dictionary<int, string>(),
                    Codes = new List<string>()
                };
                try
                {
                    using (SqlConnection lConnection = ConnectedUser.GetConnection())
                    using (SqlCommand lCommand = new SqlCommand(@"
SELECT name, value FROM General.STPARAMETER WHERE owner_id = 0 AND name IN (@feature, @club, @codes, @selfedit, @flags);
SELECT emp_id, lang_code FROM Employee.STEMPLANG ORDER BY emp_id, sort_order, lang_code;
SELECT emp_id FROM Employee.STEMPPROFILE WHERE show_languages = 0;
SELECT cal_id, lang_code FROM Planner.STCALENDARLANG;", lConnection))
                    {
                        lCommand.CommandTimeout = 30;
                        lCommand.Parameters.Add("@feature", SqlDbType.NVarChar, 100).Value = FeatureParameter;
                        lCommand.Parameters.Add("@club", SqlDbType.NVarChar, 100).Value = ClubParameter;
                        lCommand.Parameters.Add("@codes", SqlDbType.NVarChar, 100).Value = CodesParameter;
                        lCommand.Parameters.Add("@selfedit", SqlDbType.NVarChar, 100).Value = SelfEditParameter;
                        lCommand.Parameters.Add("@flags", SqlDbType.NVarChar, 100).Value = FlagsParameter;
                        using (SqlDataReader lReader = lCommand.ExecuteReader())
                        {
                            while (lReader.Read())
                            {
                                string lName = Convert.ToString(lReader["name"]).Trim();
                                // A NULL value reads as empty, so a switch stored as NULL counts
                                // as off, and a NULL codes value falls back to the defaults
                                // further down.
                                string lValue = ((lReader["value"] as string) ?? string.Empty).Trim();
                                if (string.Equals(lName, FeatureParameter, StringComparison.OrdinalIgnoreCase)) lCache.FeatureOn = lValue == "1";
                                else if (string.Equals(lName, ClubParameter, StringComparison.OrdinalIgnoreCase)) lCache.ClubOn = lValue == "1";
                                else if (string.Equals(lName, SelfEditParameter, StringComparison.OrdinalIgnoreCase)) lCache.SelfEdit = lValue == "1";
                                else if (string.Equals(lName, FlagsParameter, StringComparison.OrdinalIgnoreCase)) lCache.Flags = lValue == "1";
                                else lCache.Codes = LanguageCatalog.ParseList(lValue);
                            }
                            // The four result sets must be read in the order the batch selects
                            // them; moving a SELECT in the SQL text requires moving the matching
                            // read loop here.
                            lReader.NextResult();
                            while (lReader.Read())
                            {
                                string lCode = LanguageCatalog.Normalize(Convert.ToString(lReader["lang_code"]));
                                if (lCode == null) continue;
                                int lEmployee = Convert.ToInt32(lReader["emp_id"]);
                                List<string> lList;
                                // Rows arrive ordered by emp_id, sort_order, lang_code, so each
                                // list keeps the coach's ranking. Codes that Normalize rejects are
                                // skipped, and a code repeated after normalizing is kept only at
                                // its first position.
                                if (!lCache.Employees.TryGetValue(lEmployee, out lList)) lCache.Employees[lEmployee] = lList = new List<string>();
                                if (!lList.Contains(lCode)) lList.Add(lCode);
                            }
                            lReader.NextResult();
                            while (lReader.Read()) lCache.Hidden.Add(Convert.ToInt32(lReader["emp_id"]));
                            lReader.NextResult();
                            while (lReader.Read())
                            {
                                string lCode = LanguageCatalog.Normalize(Convert.ToString(lReader["lang_code"]));
                                // With more than one row for a calendar item, the last row read
                                // wins.
                                if (lCode != null) lCache.Classes[Convert.ToInt32(lReader["cal_id"])] = lCode;
                            }
                        }
                        // Only mark the cache available once the whole batch has read cleanly.
                        lCache.Available = true;
                    }
                }
                catch (SqlException lException) when (lException.Number == 207 || lException.Number == 208)
                {
                    // Feature tables not installed yet: nothing is available and the
                    // feature stays in the shipped-but-invisible state.
                    lCache.Employees.Clear();
                    lCache.Hidden.Clear();
                    lCache.Classes.Clear();
                }
                // An empty or unreadable codes setting, or a failed read, falls back to the
                // catalog defaults, so EnabledCodes is never empty.
                if (lCache.Codes.Count == 0) lCache.Codes = LanguageCatalog.DefaultEnabled.ToList();
                // The cache is stored even after a missing-table error, so a database without the
                // tables is not queried again until the entry expires.
                mCaches[CacheKey] = lCache;
                return lCache;
            }
        }

        /// <summary>The tables exist and could be read</summary>
        public bool Available
        {
            get { return Cache.Available; }
        }

        /// <summary>Feature is on for this database (parameter, independent of the club switch)</summary>
        public bool FeatureOn
        {
            // Available is checked first, so a database without the tables always reports the
            // feature as off, whatever the parameter says.
            get { return Cache.Available && Cache.FeatureOn; }
        }

        /// <summary>The club itself has switched the feature on</summary>
        public bool ClubOn
        {
            // Unlike FeatureOn, this reads the saved switch without checking Available, so the
            // settings page can show the club's choice on its own.
            get { return Cache.ClubOn; }
        }

        /// <summary>Feature on and club on: visible and editable for this club</summary>
        public bool Enabled
        {
            get { return FeatureOn && ClubOn; }
        }

        /// <summary>Coaches or classes have anything recorded at all</summary>
        public bool AnyInUse
        {
            get
            {
                DatabaseCache lCache = Cache;
                return lCache.Employees.Count > 0 || lCache.Classes.Count > 0;
            }
        }

        /// <summary>
        /// The language codes that actually occur in this database: those read
        /// from the enabled-languages setting that are really used by a visible
        /// coach or a class, then every remaining used language code not in the
        /// setting (ordinal order). Empty when the feature is off.
        /// </summary>
        public List<string> CodesInUse
        {
            get
            {
                if (!Enabled) return new List<string>();
                DatabaseCache lCache = Cache;
                // Languages of coaches who have hidden them are left out, but class overrides
                // always count. Example: setting "en,de,fr", with en and es in use, gives en, then
                // es.
                HashSet<string> lUsed = new HashSet<string>(lCache.Employees
                    .Where(e => !lCache.Hidden.Contains(e.Key))
                    .SelectMany(e => e.Value), StringComparer.OrdinalIgnoreCase);
                lUsed.UnionWith(lCache.Classes.Values);
                // The setting's own order comes first; used codes outside the setting follow in
                // ordinal order.
                return lCache.Codes.Where(lUsed.Contains)
                    .Concat(lUsed.Except(lCache.Codes).OrderBy(c => c, StringComparer.Ordinal))
                    .ToList();
            }
        }

        public bool InUse
        {
            get { return Enabled && AnyInUse; }
        }

        /// <summary>Coaches may edit their own languages</summary>
        public bool SelfEdit
        {
            get { return Enabled && Cache.SelfEdit; }
        }

        /// <summary>The saved self-edit switch, independent of the club and feature switches (settings page)</summary>
        public bool SelfEditSetting
        {
            get { return Cache.SelfEdit; }
        }

        /// <summary>Flag icons next to language names</summary>
        public bool ShowFlags
        {
            get { return Cache.Flags; }
        }

        /// <summary>Enabled language codes of the club</summary>
        public IReadOnlyList<string> EnabledCodes
        {
            get { return Cache.Codes; }
        }

        /// <summary>Switch the feature on or off for this club only</summary>
        public void SetClubOn(bool aOn, string aEmployee)
        {
            SaveParameter(ClubParameter, aOn ? "1" : "0", aEmployee);
        }

        /// <summary>Save the whole settings page at once.</summary>
        public void SaveSettings(bool aOn, IEnumerable<string> aCodes, bool aSelfEdit, bool aFlags, string aEmployee)
        {
            // Codes are normalized and de-duplicated before saving, and invalid ones are dropped
            // silently, so an empty or fully invalid list saves an empty string, which reads back
            // as the defaults.
            List<string> lCodes = (aCodes ?? Enumerable.Empty<string>()).Select(LanguageCatalog.Normalize).Where(c => c != null).Distinct().ToList();
            ConnectedUser.Parameters.SetParameterValueInDatabase(ClubParameter, aOn ? "1" : "0", aEmployee);
            ConnectedUser.Parameters.SetParameterValueInDatabase(CodesParameter, string.Join(",", lCodes), aEmployee);
            ConnectedUser.Parameters.SetParameterValueInDatabase(SelfEditParameter, aSelfEdit ? "1" : "0", aEmployee);
            ConnectedUser.Parameters.SetParameterValueInDatabase(FlagsParameter, aFlags ? "1" : "0", aEmployee);
            // The cache is dropped only in this process; other servers pick up the change only
            // when their 30-second entry expires.
            Invalidate();
        }

        private void SaveParameter(string aName, string aValue, string aEmployee)
        {
            ConnectedUser.Parameters.SetParameterValueInDatabase(aName, aValue, aEmployee);
            Invalidate();
        }

        /// <summary>
        /// Normalized filter value from the stored text. Empty when the feature
        /// is not in use (then the planner filter stays invisible).
        /// </summary>
        public HashSet<string> ParseFilter(string aText)
        {
            // When the feature is not in use, any stored filter text yields an empty set, so the
            // planner never filters on languages the club cannot see.
            if (!InUse) return new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            return new HashSet<string>(LanguageCatalog.ParseList(aText), StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>Coach languages, in the order the coach ranked them</summary>
        public List<string> EmployeeLanguages(int aEmployeeId)
        {
            List<string> lList;
            // A copy is returned so callers cannot change the cached list shared by every request.
            return aEmployeeId > 0 && Cache.Employees.TryGetValue(aEmployeeId, out lList)
                ? new List<string>(lList)
                : new List<string>();
        }

        /// <summary>May this coach's languages be shown at all (show_languages)</summary>
        public bool ShowsLanguages(int aEmployeeId)
        {
            // Only coaches with a profile row where show_languages = 0 are hidden; a coach with no
            // profile row shows their languages.
            return !Cache.Hidden.Contains(aEmployeeId);
        }

        /// <summary>
        /// What this coach exposes to others: nothing while the feature is off
        /// for the club or the coach has switched public display off, otherwise
        /// their languages.
        /// </summary>
        public List<string> VisibleEmployeeLanguages(int aEmployeeId)
        {
            if (!Enabled || !ShowsLanguages(aEmployeeId)) return new List<string>();
            return EmployeeLanguages(aEmployeeId);
        }

        /// <summary>
        /// Replace the coach's languages. Returns the coach's previous languages,
        /// comma separated, for the before-value of the change tracker. A coach
        /// has no fixed language: any enabled code may be added.
        /// </summary>
        public string SaveEmployeeLanguages(int aEmployeeId, IEnumerable<string> aCodes)
        {
            if (aEmployeeId <= 0) return string.Empty;
            // The before-value is taken from the cache and can be up to 30 seconds older than the
            // database.
            string lBefore = string.Join(",", EmployeeLanguages(aEmployeeId));
            List<string> lCodes = (aCodes ?? Enumerable.Empty<string>()).Select(LanguageCatalog.Normalize).Where(c => c != null).Distinct().ToList();
            // The delete and the inserts run in one transaction, so a failure part-way leaves the
            // previous languages in place. The sort order is the position in the given list: the
            // first code becomes 0.
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlTransaction lTransaction = lConnection.BeginTransaction())
            {
                using (SqlCommand lDelete = new SqlCommand("DELETE FROM Employee.STEMPLANG WHERE emp_id = @emp", lConnection, lTransaction))
                {
                    lDelete.CommandTimeout = 30;
                    lDelete.Parameters.Add("@emp", SqlDbType.Int).Value = aEmployeeId;
                    lDelete.ExecuteNonQuery();
                }
                for (int i = 0; i < lCodes.Count; i++)
                {
                    using (SqlCommand lInsert = new SqlCommand("INSERT INTO Employee.STEMPLANG (emp_id, lang_code, sort_order) VALUES (@emp, @code, @sort)", lConnection, lTransaction))
                    {
                        lInsert.CommandTimeout = 30;
                        lInsert.Parameters.Add("@emp", SqlDbType.Int).Value = aEmployeeId;
                        lInsert.Parameters.Add("@code", SqlDbType.VarChar, 3).Value = lCodes[i];
                        lInsert.Parameters.Add("@sort", SqlDbType.Int).Value = i;
                        lInsert.ExecuteNonQuery();
                    }
                }
                lTransaction.Commit();
            }
            Invalidate();
            return lBefore;
        }

        /// <summary>A coach's own public profile: languages and free text</summary>
        public CoachProfile LoadProfile(int aEmployeeId)
        {
            // The defaults (shown, no text, cached languages) are returned as they are when there
            // is no profile row, when the tables are missing, or when the read fails.
            CoachProfile lProfile = new CoachProfile { EmployeeId = aEmployeeId, ShowLanguages = true, Languages = EmployeeLanguages(aEmployeeId) };
            if (aEmployeeId <= 0 || !Available) return lProfile;
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("SELECT show_languages, public_bio FROM Employee.STEMPPROFILE WHERE emp_id = @emp", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@emp", SqlDbType.Int).Value = aEmployeeId;
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        if (lReader.Read())
                        {
                            lProfile.ShowLanguages = Convert.ToBoolean(lReader["show_languages"]);
                            lProfile.Bio = ParseBio(lReader["public_bio"] as string);
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                // A read error is logged and the defaults are returned, so a profile page still
                // renders.
                InsertLoggingError(lException, "LoadProfile", "");
            }
            return lProfile;
        }

        /// <summary>
        /// Free texts of a set of coaches (public pages): emp_id -> lang_code ->
        /// text. Coaches without text are simply missing.
        /// </summary>
        public Dictionary<int, Dictionary<string, string>> LoadBios(IEnumerable<int> aEmployeeIds)
        {
            Dictionary<int, Dictionary<string, string>> lBios = new Dictionary<int, Dictionary<string, string>>();
            List<int> lIds = (aEmployeeIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
            if (lIds.Count == 0 || !Available) return lBios;
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("SELECT emp_id, public_bio FROM Employee.STEMPPROFILE WHERE public_bio IS NOT NULL AND emp_id IN (" + string.Join(",", lIds) + ")", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read())
                        {
                            Dictionary<string, string> lBio = ParseBio(lReader["public_bio"] as string);
                            // Coaches whose stored text parses to nothing are left out, the same
                            // as coaches without text.
                            if (lBio.Count > 0) lBios[Convert.ToInt32(lReader["emp_id"])] = lBio;
                        }
                    }
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "LoadBios", "");
            }
            return lBios;
        }

        /// <summary>Save show/hide and the free texts. Empty texts are taken out.</summary>
        public void SaveProfile(int aEmployeeId, bool aShowLanguages, Dictionary<string, string> aBio, string aChangedBy)
        {
            if (aEmployeeId <= 0) return;
            Dictionary<string, string> lClean = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> lEntry in aBio ?? new Dictionary<string, string>())
            {
                // Codes are only trimmed and lower-cased here, not checked against the catalog, so
                // any non-empty key is stored.
                string lCode = (lEntry.Key ?? string.Empty).Trim().ToLowerInvariant();
                string lText = (lEntry.Value ?? string.Empty).Trim();
                if (lCode.Length == 0 || lText.Length == 0) continue;
                // Texts are cut to MaxBioLength characters; for example, a 350-character text
                // keeps its first 300.
                lClean[lCode] = lText.Length > MaxBioLength ? lText.Substring(0, MaxBioLength) : lText;
            }
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand(@"
UPDATE Employee.STEMPPROFILE SET show_languages = @show, public_bio = @bio, changed_on = @now, changed_by = @by WHERE emp_id = @emp;
IF @@ROWCOUNT = 0
    INSERT INTO Employee.STEMPPROFILE (emp_id, show_languages, public_bio, changed_on, changed_by) VALUES (@emp, @show, @bio, @now, @by);", lConnection))
            {
                lCommand.CommandTimeout = 30;
                lCommand.Parameters.Add("@emp", SqlDbType.Int).Value = aEmployeeId;
                lCommand.Parameters.Add("@show", SqlDbType.Bit).Value = aShowLanguages;
                // With no texts left, the column is set to NULL rather than "{}", which keeps
                // LoadBios' IS NOT NULL filter meaningful.
                lCommand.Parameters.Add("@bio", SqlDbType.NVarChar, -1).Value = lClean.Count == 0 ? (object)System.DBNull.Value : JsonConvert.SerializeObject(lClean);
                lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
                lCommand.ExecuteNonQuery();
                Invalidate();
            }
        }

        /// <summary>
        /// The free text in the member's own language: their website language,
        /// then the club language, then whatever one is there.
        /// </summary>
        public static string BioIn(Dictionary<string, string> aBio, string aLanguageId, string aClubLanguageId)
        {
            if (aBio == null || aBio.Count == 0) return string.Empty;
            foreach (string lPreferred in new[] { aLanguageId, aClubLanguageId })
            {
                string lText;
                // A preferred language counts only when it has non-blank text; otherwise the
                // search moves on to the next preference.
                if (!string.IsNullOrWhiteSpace(lPreferred) && aBio.TryGetValue(lPreferred.Trim().ToLowerInvariant(), out lText) && !string.IsNullOrWhiteSpace(lText)) return lText;
            }
            // The last resort takes the first non-blank value in the dictionary's enumeration
            // order, which is not guaranteed to be any particular language.
            return aBio.Values.FirstOrDefault(v => !string.IsNullOrWhiteSpace(v)) ?? string.Empty;
        }

        private static Dictionary<string, string> ParseBio(string aJson)
        {
            Dictionary<string, string> lResult = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (string.IsNullOrWhiteSpace(aJson)) return lResult;
            try
            {
                Dictionary<string, string> lRaw = JsonConvert.DeserializeObject<Dictionary<string, string>>(aJson);
                // Keys are lower-cased and blank texts dropped, so lookups in BioIn match however
                // the codes were stored.
                if (lRaw != null) foreach (KeyValuePair<string, string> lEntry in lRaw.Where(e => !string.IsNullOrWhiteSpace(e.Value))) lResult[lEntry.Key.Trim().ToLowerInvariant()] = lEntry.Value.Trim();
            }
            catch
            {
                // Unreadable stored text shows nothing rather than breaking the page.
            }
            return lResult;
        }

        /// <summary>The class's own language, or null when it follows the coach</summary>
        public string OverrideFor(int aCalendarItemId)
        {
            string lCode;
            return aCalendarItemId > 0 && Cache.Classes.TryGetValue(aCalendarItemId, out lCode) ? lCode : null;
        }

        /// <summary>Languages of the class itself (override, or coach fallback)</summary>
        public List<string> EffectiveLanguages(int aCalendarItemId, int? aEmployeeId)
        {
            string lOverride = OverrideFor(aCalendarItemId);
            if (lOverride != null) return new List<string> { lOverride };
            return aEmployeeId.HasValue ? EmployeeLanguages(aEmployeeId.Value) : new List<string>();
        }

        /// <summary>Languages a class is shown in, everywhere: empty when the club feature is off, otherwise ShownLanguages</summary>
        public List<string> DisplayLanguages(int aCalendarItemId, int? aEmployeeId)
        {
            if (!Enabled) return new List<string>();
            return ShownLanguages(OverrideFor(aCalendarItemId), aEmployeeId);
        }

        /// <summary>
        /// What a class is shown in: its own language when the class has one,
        /// otherwise all languages of its coach. Empty when the coach speaks
        /// none or has switched public display of languages off.
        /// </summary>
        public List<string> ShownLanguages(string aOverride, int? aEmployeeId)
        {
            // A passed override is normalized here, so an invalid value behaves the same as no
            // override.
            string lOverride = LanguageCatalog.Normalize(aOverride);
            if (lOverride != null) return new List<string> { lOverride };
            if (!aEmployeeId.HasValue || aEmployeeId.Value <= 0 || !ShowsLanguages(aEmployeeId.Value)) return new List<string>();
            return EmployeeLanguages(aEmployeeId.Value);
        }

        /// <summary>Languages a calendar item is shown in: its own language, or all languages of its coach</summary>
        public List<string> DisplayLanguages(CalendarItem aCalendarItem)
        {
            return aCalendarItem == null ? new List<string>() : DisplayLanguages(aCalendarItem.Id, aCalendarItem.EmployeeId);
        }

        public void SaveOverride(int aCalendarItemId, string aCode, string aChangedBy)
        {
            SaveOverrides(new[] { aCalendarItemId }, aCode, aChangedBy);
        }

        /// <summary>One statement per batch, not one call per calendar item</summary>
        public void SaveOverrides(IEnumerable<int> aCalendarItemIds, string aCode, string aChangedBy)
        {
            List<int> lIds = (aCalendarItemIds ?? Enumerable.Empty<int>()).Where(i => i > 0).Distinct().ToList();
            if (lIds.Count == 0) return;
            string lCode = LanguageCatalog.Normalize(aCode);
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                // Ids are sent in chunks of 500 per statement, which keeps each IN list bounded;
                // 1200 ids make three statements (500, 500, 200).
                for (int lIndex = 0; lIndex < lIds.Count; lIndex += 500)
                {
                    string lList = string.Join(",", lIds.Skip(lIndex).Take(500));
                    // A null code, whether passed in or rejected by Normalize, removes the
                    // overrides so the classes fall back to their coach.
                    string lSql = lCode == null
                        ? "DELETE FROM Planner.STCALENDARLANG WHERE cal_id IN (" + lList + ");"
                        : @"
UPDATE Planner.STCALENDARLANG SET lang_code = @code, changed_on = @now, changed_by = @by WHERE cal_id IN (" + lList + @");
INSERT INTO Planner.STCALENDARLANG (cal_id, lang_code, changed_on, changed_by)
SELECT c.cal_id, @code, @now, @by FROM Planner.STCALENDAR c
WHERE c.cal_id IN (" + lList + @") AND NOT EXISTS (SELECT 1 FROM Planner.STCALENDARLANG l WHERE l.cal_id = c.cal_id);";
                    using (SqlCommand lCommand = new SqlCommand(lSql, lConnection))
                    {
                        lCommand.CommandTimeout = 60;
                        if (lCode != null)
                        {
                            lCommand.Parameters.Add("@code", SqlDbType.VarChar, 3).Value = lCode;
                            lCommand.Parameters.Add("@now", SqlDbType.DateTime).Value = Now;
                            lCommand.Parameters.Add("@by", SqlDbType.NVarChar, 100).Value = Truncate(aChangedBy ?? string.Empty, 100);
                        }
                        lCommand.ExecuteNonQuery();
                    }
                }
                // Chunks are not in one transaction: if one fails, the earlier chunks stay saved
                // and the cache is not invalidated.
                Invalidate();
            }
        }

        /// <summary>
        /// Copy the class's own language onto following repeats (choice "this
        /// and following"). Best-effort: the save itself already succeeded, a
        /// failed copy is logged and left to be set per occurrence.
        /// </summary>
        public void CopyOverride(int aFromCalendarItemId, IEnumerable<int> aToCalendarItemIds, string aChangedBy)
        {
            try
            {
                string lCode = OverrideFor(aFromCalendarItemId);
                if (lCode != null) SaveOverrides(aToCalendarItemIds, lCode, aChangedBy);
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "CopyOverride", "");
            }
        }

        /// <summary>
        /// Apply a class-language change to the following occurrences of the
        /// same series. Only occurrences that followed the old override are
        /// changed; hand-changed ones are left out.
        /// </summary>
        public int ApplyOverrideToFollowing(IEnumerable<CalendarItem> aFollowing, string aOldOverride, string aNewOverride, string aChangedBy)
        {
            string lOld = LanguageCatalog.Normalize(aOldOverride);
            string lNew = LanguageCatalog.Normalize(aNewOverride);
            // Comparison is after normalizing, so "EN" to "en", or two invalid codes, counts as no
            // change and nothing is written.
            if (lOld == lNew) return 0;
            // The old override is read from the cache, so items changed by hand within the last 30
            // seconds may not be recognised as changed.
            List<int> lIds = (aFollowing ?? Enumerable.Empty<CalendarItem>()).Where(i => i != null && OverrideFor(i.Id) == lOld).Select(i => i.Id).ToList();
            SaveOverrides(lIds, lNew, aChangedBy);
            return lIds.Count;
        }

        /// <summary>
        /// Keep the class language after its coach was swapped for another one:
        /// the override survives when the new coach speaks it, otherwise the
        /// class falls back to the languages of the coach.
        /// </summary>
        public string OverrideAfterCoachChange(string aOverride, int? aNewEmployeeId)
        {
            string lCode = LanguageCatalog.Normalize(aOverride);
            if (lCode == null || !aNewEmployeeId.HasValue || aNewEmployeeId.Value <= 0) return lCode;
            // Without a new coach the override is kept; with a coach who does not speak it, null
            // is returned, so the class follows the coach.
            return EmployeeLanguages(aNewEmployeeId.Value).Contains(lCode) ? lCode : null;
        }

        // ---- booking stamp (Member.STMEMBERSET.languages_at_booking) ----

        public void StampReservation(int aReservationId, CalendarItem aCalendarItem)
        {
            try
            {
                // Nothing is written when the feature is not in use, so languages_at_booking stays
                // NULL and the booking is left out of LanguagesAtBooking.
                if (aReservationId <= 0 || aCalendarItem == null || !InUse) return;
                List<string> lLanguages = DisplayLanguages(aCalendarItem);
                if (lLanguages.Count == 0) return;
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("UPDATE Member.STMEMBERSET SET languages_at_booking = @langs WHERE set_sequence_no = @id", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    // The column holds at most 30 characters; a longer joined list is cut there,
                    // and a code cut in half is read back by ParseList.
                    lCommand.Parameters.Add("@langs", SqlDbType.VarChar, 30).Value = Truncate(string.Join(",", lLanguages), 30);
                    lCommand.Parameters.Add("@id", SqlDbType.Int).Value = aReservationId;
                    lCommand.ExecuteNonQuery();
                }
            }
            catch (Exception lException)
            {
                // Stamping must never fail a booking, so errors are only logged.
                InsertLoggingError(lException, "StampReservation", "");
            }
        }

        /// <summary>Booking-time languages per participant for a class</summary>
        public Dictionary<int, List<string>> LanguagesAtBooking(int aCalendarItemId)
        {
            Dictionary<int, List<string>> lResult = new Dictionary<int, List<string>>();
            if (aCalendarItemId <= 0 || !Available) return lResult;
            try
            {
                using (SqlConnection lConnection = ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("SELECT set_sequence_no, languages_at_booking FROM Member.STMEMBERSET WHERE cal_id = @cal_id AND languages_at_booking IS NOT NULL", lConnection))
                {
                    lCommand.CommandTimeout = 30;
                    lCommand.Parameters.Add("@cal_id", SqlDbType.Int).Value = aCalendarItemId;
                    using (SqlDataReader lReader = lCommand.ExecuteReader())
                    {
                        while (lReader.Read()) lResult[Convert.ToInt32(lReader["set_sequence_no"])] = LanguageCatalog.ParseList(Convert.ToString(lReader["languages_at_booking"]));
                    }
                }
            }
            catch (Exception lException)
            {
                InsertLoggingError(lException, "LanguagesAtBooking", "");
            }
            return lResult;
        }

        /// <summary>Caption of the class language in the planner, translatable</summary>
        public string LanguageCaption()
        {
            string lText = Translate("lblclasslanguage");
            // When the translation lookup returns the key itself or nothing, the English caption
            // is used instead.
            return string.IsNullOrWhiteSpace(lText) || string.Equals(lText.Trim(), "lblclasslanguage", StringComparison.OrdinalIgnoreCase)
                ? "Class language"
                : lText.Trim();
        }

        /// <summary>Text of a class's own-language cell: the language, or "all languages of the coach"</summary>
        public string OverrideText(string aOverride)
        {
            string lOverride = LanguageCatalog.Normalize(aOverride);
            if (lOverride != null) return LanguageCatalog.Name(lOverride, ConnectedUser.CultureId);
            string lText = Translate("lblallcoachlanguages");
            return string.IsNullOrWhiteSpace(lText) || string.Equals(lText.Trim(), "lblallcoachlanguages", StringComparison.OrdinalIgnoreCase)
                ? "(all languages of the coach)"
                : "(" + lText.Trim() + ")";
        }
    }
}
