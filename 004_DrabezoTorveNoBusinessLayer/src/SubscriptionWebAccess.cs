/*
 * Builds the "what's included" summary that a subscription page shows: which calendars,
 * activities, options, check-in points, visit limits, booking windows and clubs a subscription
 * gives access to. It also loads, previews and saves the per-subscription display settings behind
 * it. Settings and access rules are read from SQL Server into a Snapshot, cached per database for
 * CacheSeconds and shared across instances. ViewFor, Preview and Editor each take a snapshot and
 * pass it to BuildView or BuildSummary, which combine it with the connected user's in-memory
 * calendar groups, activities, displays and clubs. Save writes the settings and texts, then drops
 * the cached snapshot so the next read reloads.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using static Drabezo.TorveNo.DataLayer.DLMember;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionWebAccess : BusinessObject
    {
        /// <summary>
        /// Age in seconds after which a cached snapshot is no longer reused and is read again from
        /// the database.
        /// </summary>
        public const int CacheSeconds = 60;
        /// <summary>
        /// Each custom text is cut to this many characters per language by CleanTexts.
        /// </summary>
        public const int MaxTextLength = 300;
        /// <summary>
        /// The order here is the column order of every array in mTexts, so Text can index a
        /// fallback by the language's position in this array.
        /// </summary>
        public static readonly string[] Languages = new string[] { "NL", "FR", "EN", "DE" };
        /// <summary>
        /// Limit for names in a short text, for excepted activities in an "all except" text, and
        /// for the day count at which DaysText writes a range.
        /// </summary>
        private const int cShortNames = 3;
        private const int cOptionNames = 6;
        /// <summary>
        /// Look-back window in days for planned calendar sets in ReadRules; the SQL commands in
        /// this class also use it as their CommandTimeout, which counts in seconds.
        /// </summary>
        private const int cPlannedDaysBack = 30;
        /// <summary>
        /// Cached snapshots keyed by database name, ignoring case, so users of the same database
        /// share one snapshot whatever its casing.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Snapshot> mSnapshots = new ConcurrentDictionary<string, Snapshot>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Shared empty set used in place of a set of option ids; the code only reads it, and
        /// adding to it would leak values into every later summary.
        /// </summary>
        private static readonly HashSet<int> mNoIds = new HashSet<int>();
        /// <summary>
        /// Shared empty list of set ids for calendar groups without linked or planned sets; the
        /// code reads it and never changes it.
        /// </summary>
        private static readonly List<string> mNoSets = new List<string>();
        /// <summary>
        /// A hidden key is an item type digit from 1 to 4, a colon and an id of at most 9 digits,
        /// such as "2:1045". Nine digits always fit in an int, so Save can parse the parts without
        /// overflow.
        /// </summary>
        private static readonly Regex mHiddenKey = new Regex(@"^[1-4]:\d{1,9}$", RegexOptions.Compiled);
        /// <summary>
        /// Built-in fallback labels, used by Text when the language resources give no translation.
        /// Each array holds NL, FR, EN and DE in the order of Languages, and {0}/{1} are
        /// string.Format placeholders.
        /// </summary>
        private static readonly Dictionary<string, string[]> mTexts = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            ["lblWebAccessAll"] = new string[] { "Alle lessen en activiteiten", "Tous les cours et activités", "All classes and activities", "Alle Kurse und Aktivitäten" },
            ["lblWebAccessAllExcept"] = new string[] { "Alle lessen en activiteiten, behalve {0}", "Tous les cours et activités, sauf {0}", "All classes and activities, except {0}", "Alle Kurse und Aktivitäten, außer {0}" },
            ["lblWebAccessMore"] = new string[] { "+{0} meer", "+{0} de plus", "+{0} more", "+{0} weitere" },
            ["lblWebAccessTitle"] = new string[] { "Wat is inbegrepen", "Ce qui est inclus", "What's included", "Das ist inbegriffen" },
            ["lblWebAccessIncludes"] = new string[] { "Inbegrepen", "Inclus", "Includes", "Inklusive" },
            ["btnWebAccessSee"] = new string[] { "Bekijk wat inbegrepen is", "Voir ce qui est inclus", "See what's included", "Ansehen, was inbegriffen ist" },
            ["lblWebAccessOptions"] = new string[] { "Uit te breiden met een optie", "À compléter avec une option", "Add with an option", "Erweiterbar mit einer Option" },
            ["lblWebAccessCheckIn"] = new string[] { "Toegang via", "Accès via", "Access via", "Zugang über" },
            ["lblWebAccessClubs"] = new string[] { "Geldig in", "Valable à", "Valid at", "Gültig in" },
            ["msgWebAccessVisitsPer"] = new string[] { "Tot {0} bezoeken per {1}", "Jusqu'à {0} visites par {1}", "Up to {0} visits per {1}", "Bis zu {0} Besuche pro {1}" },
            ["msgWebAccessOneVisitPer"] = new string[] { "1 bezoek per {0}", "1 visite par {0}", "1 visit per {0}", "1 Besuch pro {0}" },
            ["msgWebAccessBookAhead"] = new string[] { "Boek tot {0} dagen vooraf", "Réservez jusqu'à {0} jours à l'avance", "Book up to {0} days in advance", "Bis zu {0} Tage im Voraus buchen" },
            ["msgWebAccessBookAheadOne"] = new string[] { "Boek tot 1 dag vooraf", "Réservez jusqu'à 1 jour à l'avance", "Book up to 1 day in advance", "Bis zu 1 Tag im Voraus buchen" },
            ["lblWebAccessEveryDay"] = new string[] { "Elke dag", "Tous les jours", "Every day", "Jeden Tag" },
            ["lblWebAccessRange"] = new string[] { "{0} tot {1}", "{0} à {1}", "{0} to {1}", "{0} bis {1}" },
            ["lblWebAccessFromTime"] = new string[] { "vanaf {0}", "à partir de {0}", "from {0}", "ab {0}" },
            ["lblWebAccessUntilTime"] = new string[] { "tot {0}", "jusqu'à {0}", "until {0}", "bis {0}" },
            ["lblDay"] = new string[] { "dag", "jour", "day", "Tag" },
            ["lblDays"] = new string[] { "dagen", "jours", "days", "Tage" },
            ["lblWeek"] = new string[] { "week", "semaine", "week", "Woche" },
            ["lblWeeks"] = new string[] { "weken", "semaines", "weeks", "Wochen" },
            ["lblMonth"] = new string[] { "maand", "mois", "month", "Monat" },
            ["lblMonths"] = new string[] { "maanden", "mois", "months", "Monate" },
            ["lblYear"] = new string[] { "jaar", "an", "year", "Jahr" },
            ["lblYears"] = new string[] { "jaar", "ans", "years", "Jahre" }
        };

        public SubscriptionWebAccess(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Returns the public view of a subscription, or null when it has no stored settings, its
        /// Show flag is off, nothing is left to show, or any error occurs. The snapshot is
        /// requested without forcing rules; GetSnapshot still loads them whenever any subscription
        /// shows, which covers this one.
        /// </summary>
        public WebAccessView ViewFor(Subscription aSubscription, int aOwnerId, string aLanguageId)
        {
            try
            {
                if (aSubscription == null) return null;
                Snapshot lSnapshot = GetSnapshot(false);
                WebAccessSettings lSettings;
                if (!lSnapshot.Settings.TryGetValue(aSubscription.Id, out lSettings) || !lSettings.Show) return null;
                return BuildView(aSubscription, aOwnerId, Lang(aLanguageId), lSettings, lSnapshot);
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed so that a failing summary never breaks the page
                // that embeds it; a failure in the logging itself is ignored as well.
                try { this.ConnectedUser.InsertLoggingError(ex, false, "ViewFor", string.Format("SubscriptionWebAccess.ViewFor sub {0}", aSubscription?.Id)); }
                catch { }
                return null;
            }
        }

        /// <summary>
        /// Drops the cached snapshot for the user's database so the next GetSnapshot call reads
        /// settings and rules again; a user with no database name leaves the cache untouched.
        /// </summary>
        public static void Invalidate(ConnectedUser aConnectedUser)
        {
            if (aConnectedUser != null && aConnectedUser.DatabaseName != null)
            {
                Snapshot lSnapshot;
                mSnapshots.TryRemove(aConnectedUser.DatabaseName, out lSnapshot);
            }
        }

        /// <summary>
        /// Loads the settings of one subscription for editing, with texts in every language and a
        /// summary that still lists hidden items so they can be toggled back.
        /// </summary>
        public WebAccessEditor Editor(Subscription aSubscription, int aOwnerId, string aLanguageId)
        {
            // The cache is cleared first so the editor always starts from the current database
            // state and not from a snapshot up to 60 seconds old.
            Invalidate(this.ConnectedUser);
            Snapshot lSnapshot = GetSnapshot(true);
            WebAccessSettings lSource;
            // A subscription without stored settings starts from a default settings object, so the
            // editor always has something to show.
            if (!lSnapshot.Settings.TryGetValue(aSubscription.Id, out lSource)) lSource = new WebAccessSettings { SubscriptionId = aSubscription.Id };
            // A copy is made so that edits never touch the cached snapshot that other callers
            // share. Texts are read from the stored translations for each of the four languages.
            WebAccessSettings lSettings = new WebAccessSettings
            {
                SubscriptionId = aSubscription.Id,
                Show = lSource.Show,
                Mode = lSource.Mode,
                Hidden = new HashSet<string>(lSource.Hidden, StringComparer.Ordinal),
                Texts = Languages.ToDictionary(l => l, l => this.ConnectedUser.Translations.Translate(aSubscription.Id, TranslationType.SubscriptionWebAccessText, l), StringComparer.OrdinalIgnoreCase)
            };
            return new WebAccessEditor { Settings = lSettings, Summary = BuildSummary(aSubscription, aOwnerId, Lang(aLanguageId), lSettings, lSnapshot, true) };
        }

        /// <summary>
        /// Renders unsaved settings the way ViewFor would render them once saved. The settings
        /// object passed in is changed in place: its hidden keys and texts are replaced by their
        /// cleaned forms.
        /// </summary>
        public WebAccessView Preview(Subscription aSubscription, int aOwnerId, string aLanguageId, WebAccessSettings aSettings)
        {
            if (aSubscription == null || aSettings == null || !aSettings.Show) return null;
            aSettings.Hidden = CleanHidden(aSettings.Hidden);
            aSettings.Texts = CleanTexts(aSettings.Texts);
            return BuildView(aSubscription, aOwnerId, Lang(aLanguageId), aSettings, GetSnapshot(true));
        }

        /// <summary>
        /// Saves Show, Mode and the hidden items in one transaction, then saves the texts per
        /// language, logs changes to Show and Mode, and clears the cache.
        /// </summary>
        public void Save(Subscription aSubscription, WebAccessSettings aSettings, string aEmployee)
        {
            if (aSubscription == null || aSettings == null) return;
            HashSet<string> lHidden = CleanHidden(aSettings.Hidden);
            Dictionary<string, string> lTexts = CleanTexts(aSettings.Texts);
            // The previous settings are read before anything is written, so the change log can
            // compare old and new values. A subscription that has no stored row counts as the
            // defaults of a new WebAccessSettings.
            WebAccessSettings lCurrent = ReadSettings().TryGetValue(aSubscription.Id, out WebAccessSettings lFound) ? lFound : new WebAccessSettings();
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlTransaction lTransaction = lConnection.BeginTransaction())
            {
                // The hidden items are replaced as a whole: every old row for the subscription is
                // deleted, and the cleaned keys are inserted again below inside the same
                // transaction.
                using (SqlCommand lCommand = new SqlCommand("\r\nUPDATE Member.STSUB SET web_access_show = @show, web_access_mode = @mode WHERE sub_id = @sub_id;\r\nDELETE FROM Member.STSUBWEBACCESSHIDDEN WHERE sub_id = @sub_id;", lConnection, lTransaction) { CommandTimeout = cPlannedDaysBack })
                {
                    lCommand.Parameters.AddWithValue("@sub_id", aSubscription.Id);
                    lCommand.Parameters.AddWithValue("@show", aSettings.Show);
                    lCommand.Parameters.AddWithValue("@mode", (byte)aSettings.Mode);
                    lCommand.ExecuteNonQuery();
                }
                foreach (string lKey in lHidden)
                {
                    // CleanHidden has already rejected any key that does not match mHiddenKey, so
                    // Split always gives two parts, and byte.Parse and int.Parse succeed.
                    string[] lParts = lKey.Split(':');
                    using (SqlCommand lCommand = new SqlCommand("INSERT INTO Member.STSUBWEBACCESSHIDDEN (sub_id, item_type, item_id) VALUES (@sub_id, @item_type, @item_id);", lConnection, lTransaction) { CommandTimeout = cPlannedDaysBack })
                    {
                        lCommand.Parameters.AddWithValue("@sub_id", aSubscription.Id);
                        lCommand.Parameters.AddWithValue("@item_type", byte.Parse(lParts[0]));
                        lCommand.Parameters.AddWithValue("@item_id", int.Parse(lParts[1]));
                        lCommand.ExecuteNonQuery();
                    }
                }
                // Without this commit, disposing the transaction rolls back both the update and
                // the inserted hidden rows.
                lTransaction.Commit();
            }
            // Texts are stored as translations outside the SQL transaction, one per language, and
            // only when they differ from the stored value. An empty cleaned text is written too,
            // which replaces an older non-empty one.
            foreach (string lLanguage in Languages)
            {
                string lText = lTexts.TryGetValue(lLanguage, out string lStored) ? lStored : string.Empty;
                string lCurrentText = this.ConnectedUser.Translations.Translate(aSubscription.Id, TranslationType.SubscriptionWebAccessText, lLanguage);
                if (lText != lCurrentText) this.ConnectedUser.Translations.InsertTranslation(aSubscription.Id, TranslationType.SubscriptionWebAccessText, lLanguage, lText);
            }
            // Show and Mode changes are logged with the old and new values, for example "0" to "1"
            // when Show is switched on.
            if (lCurrent.Show != aSettings.Show) aSubscription.LogChange(aEmployee, "web_access_show", lCurrent.Show ? "1" : "0", aSettings.Show ? "1" : "0");
            if (lCurrent.Mode != aSettings.Mode) aSubscription.LogChange(aEmployee, "web_access_mode", lCurrent.Mode.ToString(), aSettings.Mode.ToString());
            // Clears the cache so the saved values show up immediately instead of after up to
            // CacheSeconds.
            Invalidate(this.ConnectedUser);
        }

        /// <summary>
        /// Keeps only the non-null keys matching mHiddenKey and removes duplicates; a null input
        /// gives an empty set.
        /// </summary>
        private static HashSet<string> CleanHidden(IEnumerable<string> aHidden)
        {
            return new HashSet<string>((aHidden ?? Enumerable.Empty<string>()).Where(k => k != null && mHiddenKey.IsMatch(k)), StringComparer.Ordinal);
        }

        /// <summary>
        /// Always returns exactly one entry per language in Languages, matching keys
        /// case-insensitively. Line breaks become "\n", the text is trimmed, and it is cut at
        /// MaxTextLength; a missing or null text becomes empty.
        /// </summary>
        private static Dictionary<string, string> CleanTexts(IDictionary<string, string> aTexts)
        {
            Dictionary<string, string> lTexts = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (string lLanguage in Languages)
            {
                string lValue = null;
                if (aTexts != null) lValue = aTexts.FirstOrDefault(t => string.Equals(t.Key, lLanguage, StringComparison.OrdinalIgnoreCase)).Value;
                lValue = (lValue ?? string.Empty).Replace("\r\n", "\n").Replace('\r', '\n').Trim();
                lTexts[lLanguage] = lValue.Length > MaxTextLength ? lValue.Substring(0, MaxTextLength) : lValue;
            }
            return lTexts;
        }

        /// <summary>
        /// A cached snapshot is reused while it is under CacheSeconds old, and, when rules are
        /// required, only if it already holds them. Otherwise settings are read again, and rules
        /// are read when required or when any subscription shows. The new snapshot replaces the
        /// cached one as a whole.
        /// </summary>
        private Snapshot GetSnapshot(bool aNeedRules)
        {
            // A null database name maps to the empty key, so such users share one cache entry.
            string lKey = this.ConnectedUser.DatabaseName ?? string.Empty;
            if (mSnapshots.TryGetValue(lKey, out Snapshot lSnapshot) && (DateTime.UtcNow - lSnapshot.ReadOn).TotalSeconds < CacheSeconds && (lSnapshot.HasRules || !aNeedRules)) return lSnapshot;
            // The new snapshot's age starts now, because ReadOn is set when the Snapshot is
            // created.
            lSnapshot = new Snapshot { Settings = ReadSettings() };
            if (aNeedRules || lSnapshot.Settings.Values.Any(s => s.Show)) ReadRules(lSnapshot);
            mSnapshots[lKey] = lSnapshot;
            return lSnapshot;
        }

        /// <summary>
        /// Reads the settings of every subscription into a dictionary keyed by subscription id. On
        /// a SqlException it logs the error and returns an empty dictionary, so every view then
        /// returns null.
        /// </summary>
        private Dictionary<int, WebAccessSettings> ReadSettings()
        {
            Dictionary<int, WebAccessSettings> lSettings = new Dictionary<int, WebAccessSettings>();
            try
            {
                // The first result set returns only subscriptions whose settings differ from the
                // defaults (shown, or a mode other than 0); the second returns all hidden items.
                using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
                using (SqlCommand lCommand = new SqlCommand("\r\nSELECT sub_id, web_access_show, web_access_mode FROM Member.STSUB WHERE web_access_show = 1 OR web_access_mode <> 0;\r\nSELECT sub_id, item_type, item_id FROM Member.STSUBWEBACCESSHIDDEN;", lConnection) { CommandTimeout = cPlannedDaysBack })
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        int lId = Convert.ToInt32(lReader[0]);
                        // A mode byte that the WebAccessDisplayMode enum does not define is read
                        // as Auto, so unknown values fall back to the automatic view.
                        lSettings[lId] = new WebAccessSettings { SubscriptionId = lId, Show = Convert.ToBoolean(lReader[1]), Mode = Enum.IsDefined(typeof(WebAccessDisplayMode), Convert.ToByte(lReader[2])) ? (WebAccessDisplayMode)Convert.ToByte(lReader[2]) : WebAccessDisplayMode.Auto };
                    }
                    lReader.NextResult();
                    while (lReader.Read())
                    {
                        int lId = Convert.ToInt32(lReader[0]);
                        // A subscription may have hidden rows but no entry from the first query;
                        // it then gets a default entry, with Show off, so its hidden keys are
                        // still kept for the editor.
                        if (!lSettings.TryGetValue(lId, out WebAccessSettings lSetting))
                        {
                            lSetting = new WebAccessSettings { SubscriptionId = lId };
                            lSettings[lId] = lSetting;
                        }
                        // Rebuilds the "type:id" key in the same form that CleanHidden accepts and
                        // that Save splits again.
                        lSetting.Hidden.Add(string.Format("{0}:{1}", Convert.ToByte(lReader[1]), Convert.ToInt32(lReader[2])));
                    }
                }
            }
            catch (SqlException ex)
            {
                try { this.ConnectedUser.InsertLoggingError(ex, false, "ReadSettings", "SubscriptionWebAccess.ReadSettings"); } catch { }
                lSettings.Clear();
            }
            return lSettings;
        }

        /// <summary>
        /// Loads the access rules into the snapshot from five result sets, read in this order. They
        /// are: calendar group to subscription with optional days upfront, calendar group to
        /// option, set to subscription, set to option, and the sets recently planned on groups that
        /// have no linked sets.
        /// </summary>
        private void ReadRules(Snapshot aSnapshot)
        {
            using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
            using (SqlCommand lCommand = new SqlCommand("\r\nSELECT cal_group_id, sub_id, days_upfront FROM Planner.STCALENDARGROUPACCESS;\r\nSELECT cal_group_id, option_id FROM Planner.STCALENDARGROUPOPTIONACCESS;\r\nSELECT set_id, sub_id FROM Planner.STSETSUB;\r\nSELECT set_id, option_id FROM Planner.STSETOPTION;\r\nSELECT DISTINCT cal_group_id, plan_set_id FROM Planner.STCALENDAR\r\nWHERE start_date >= @from AND plan_set_id IS NOT NULL AND plan_set_id <> ''\r\n  AND cal_group_id NOT IN (SELECT cal_group_id FROM Planner.STCALENDARGROUPSET);", lConnection) { CommandTimeout = cPlannedDaysBack })
            {
                // Only calendar entries starting at most cPlannedDaysBack days before the date of
                // Now count as planned; for example, with today on the 31st, entries from the 1st
                // onward are used.
                lCommand.Parameters.Add("@from", SqlDbType.DateTime).Value = Now.Date.AddDays(-cPlannedDaysBack);
                using (SqlDataReader lReader = lCommand.ExecuteReader())
                {
                    while (lReader.Read())
                    {
                        int lGroup = Convert.ToInt32(lReader[0]);
                        if (!aSnapshot.CalSubs.TryGetValue(lGroup, out Dictionary<int, int?> lSubs)) aSnapshot.CalSubs[lGroup] = lSubs = new Dictionary<int, int?>();
                        // A NULL days_upfront is kept as null, so BuildSummary falls back to the
                        // calendar group's own DaysUpfront.
                        lSubs[Convert.ToInt32(lReader[1])] = lReader.IsDBNull(2) ? (int?)null : Convert.ToInt32(lReader[2]);
                    }
                    lReader.NextResult();
                    while (lReader.Read()) Add(aSnapshot.CalOptions, Convert.ToInt32(lReader[0]), Convert.ToInt32(lReader[1]));
                    lReader.NextResult();
                    while (lReader.Read()) Add(aSnapshot.SetSubs, Convert.ToString(lReader[0]), Convert.ToInt32(lReader[1]));
                    lReader.NextResult();
                    while (lReader.Read()) Add(aSnapshot.SetOptions, Convert.ToString(lReader[0]), Convert.ToInt32(lReader[1]));
                    lReader.NextResult();
                    while (lReader.Read()) Add(aSnapshot.Planned, Convert.ToInt32(lReader[0]), Convert.ToString(lReader[1]));
                }
            }
            // Calendar group to set links come from the user's cached calendar group sets, not
            // from this query; the list is copied before it is iterated.
            foreach (STCALENDARGROUPSETRow lRow in ConnectedUser.CalendarGroupSets.Cast<STCALENDARGROUPSETRow>().ToList()) Add(aSnapshot.Sets, lRow.cal_group_id, lRow.set_id);
            // Set last, so an exception during loading leaves HasRules false on this unfinished
            // snapshot.
            aSnapshot.HasRules = true;
        }

        /// <summary>
        /// Adds a value to the set stored under a key, creating the set on first use; duplicate
        /// values are ignored.
        /// </summary>
        private static void Add<TKey>(Dictionary<TKey, HashSet<int>> aMap, TKey aKey, int aValue)
        {
            if (!aMap.TryGetValue(aKey, out HashSet<int> lValues)) aMap[aKey] = lValues = new HashSet<int>();
            lValues.Add(aValue);
        }

        /// <summary>
        /// Adds a value to the list stored under a key, creating the list on first use; duplicates
        /// are kept.
        /// </summary>
        private static void Add(Dictionary<int, List<string>> aMap, int aKey, string aValue)
        {
            if (!aMap.TryGetValue(aKey, out List<string> lValues)) aMap[aKey] = lValues = new List<string>();
            lValues.Add(aValue);
        }

        /// <summary>
        /// Produces the public view, or null when the chosen mode leaves nothing to show.
        /// </summary>
        private WebAccessView BuildView(Subscription aSubscription, int aOwnerId, string aLanguage, WebAccessSettings aSettings, Snapshot aSnapshot)
        {
            // In Auto mode the custom text is ignored even when one exists.
            string lCustomText = aSettings.Mode == WebAccessDisplayMode.Auto ? string.Empty : CustomText(aSettings, aSubscription.Id, aLanguage);
            string lShortText = FirstLine(lCustomText);

            // In TextOnly mode the view holds only the headings and the custom text, and there is
            // no view at all without a text.
            if (aSettings.Mode == WebAccessDisplayMode.TextOnly)
            {
                if (lCustomText.Length == 0) return null;
                return new WebAccessView { Access = Headings(new WebAccessSummary(), aLanguage), Text = lCustomText, Short = lShortText };
            }

            WebAccessSummary lSummary = BuildSummary(aSubscription, aOwnerId, aLanguage, aSettings, aSnapshot, false);
            string lShort;
            // The short text is the "all" phrase when everything is included. Otherwise it lists
            // the distinct activity names, up to three, and lists calendar names only when no
            // calendar has an activity. Example: Yoga, Spinning, Pilates and Boxing give "Boxing,
            // Pilates, Spinning +1 more" after the per-calendar sort.
            if (lSummary.All)
            {
                lShort = lSummary.AllText;
            }
            else
            {
                List<string> lNames = lSummary.Calendars.SelectMany(c => c.Activities).Select(a => a.Name).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
                if (lNames.Count == 0) lNames = lSummary.Calendars.Select(c => c.Name).ToList();
                lShort = Join(lNames, cShortNames, aLanguage);
            }

            // Nothing is shown when every section is empty and there is no custom text.
            if (lSummary.Calendars.Count == 0 && lSummary.Options.Count == 0 && lSummary.CheckInPoints.Count == 0 && lSummary.Limits.Count == 0 && lSummary.Clubs.Count == 0 && lCustomText.Length == 0) return null;
            return new WebAccessView
            {
                Access = lSummary,
                Text = lCustomText.Length == 0 ? null : lCustomText,
                Short = lShort.Length > 0 ? lShort : lShortText.Length > 0 ? lShortText : lSummary.LimitsShort
            };
        }

        /// <summary>
        /// Fills the fixed labels of a summary in the requested language, using the same keys for
        /// the full and the text-only view.
        /// </summary>
        private WebAccessSummary Headings(WebAccessSummary aSummary, string aLanguage)
        {
            aSummary.Title = Text("lblWebAccessTitle", aLanguage);
            aSummary.IncludesLabel = Text("lblWebAccessIncludes", aLanguage);
            aSummary.LinkText = Text("btnWebAccessSee", aLanguage);
            aSummary.MoreLabel = Text("lblWebAccessMore", aLanguage);
            aSummary.OptionsTitle = Text("lblWebAccessOptions", aLanguage);
            aSummary.CheckInTitle = Text("lblWebAccessCheckIn", aLanguage);
            aSummary.ClubsTitle = Text("lblWebAccessClubs", aLanguage);
            return aSummary;
        }

        /// <summary>
        /// Decides, per calendar group and per activity set, whether the subscription includes it
        /// directly or only through one of its options. It also collects check-in points, limits
        /// and clubs. With aIncludeHidden false, items marked hidden are removed at the end.
        /// </summary>
        private WebAccessSummary BuildSummary(Subscription aSubscription, int aOwnerId, string aLanguage, WebAccessSettings aSettings, Snapshot aSnapshot, bool aIncludeHidden)
        {
            WebAccessSummary lSummary = Headings(new WebAccessSummary(), aLanguage);

            // Only web-visible options with a loaded Option are used, and an option listed twice
            // is kept once, taking its first entry.
            List<SubscriptionOption> lOptions = (aSubscription.get_OptionList(aOwnerId) ?? new List<SubscriptionOption>()).Where(o => o.WebVisible && o.Option != null).GroupBy(o => o.OptionId).Select(g => g.First()).ToList();
            HashSet<int> lOptionIds = new HashSet<int>(lOptions.Select(o => o.OptionId));
            Dictionary<int, List<string>> lOptionActivities = lOptionIds.ToDictionary(lId => lId, lId => new List<string>());
            HashSet<int> lDirectIds = new HashSet<int>();
            Dictionary<int, WebAccessItem> lRestricted = new Dictionary<int, WebAccessItem>();
            // Set when some access cannot be described as included in full; an incomplete summary
            // can never be shown as "all".
            bool lIncomplete = false;
            List<int> lDaysUpfront = new List<int>();

            foreach (CalendarGroup lGroup in ConnectedUser.CalendarGroups.CalendarGroupList.ToList())
            {
                // A group hidden on both web and mobile is left out completely. An owner id of 0,
                // on either side, matches every owner.
                if (!lGroup.VisibleWeb && !lGroup.VisibleMobile) continue;
                if (aOwnerId != 0 && lGroup.OwnerId != 0 && lGroup.OwnerId != aOwnerId) continue;
                aSnapshot.CalSubs.TryGetValue(lGroup.Id, out Dictionary<int, int?> lSubs);
                aSnapshot.CalOptions.TryGetValue(lGroup.Id, out HashSet<int> lGroupOptions);
                // A group is directly included when it has no access rules at all, or when the
                // subscription itself is listed for it. && binds tighter than ||, so the first
                // test needs both rule maps missing.
                bool lDirect = lSubs == null && lGroupOptions == null || (lSubs != null && lSubs.ContainsKey(aSubscription.Id));
                // For a group the subscription reaches only through options, these are the
                // subscription's options that open it; for a direct group no option is needed, and
                // the shared empty set is used.
                HashSet<int> lAccessOptions = lDirect || lGroupOptions == null ? mNoIds : new HashSet<int>(lGroupOptions.Where(lOptionIds.Contains));
                // A group that neither the subscription nor any of its options opens is skipped,
                // and the summary becomes incomplete.
                if (!lDirect && lAccessOptions.Count == 0)
                {
                    lIncomplete = true;
                    continue;
                }
                bool lGroupHidden = aSettings.IsHidden(WebAccessItemType.Calendar, lGroup.Id);
                WebAccessCalendar lCalendar = new WebAccessCalendar { Id = lGroup.Id, Name = lGroup.DescriptionTranslation(aLanguage), Hidden = lGroupHidden };
                // Activities come from the sets linked to the group, or else from the sets planned
                // on it recently, or else there are none.
                List<string> lSetIds = aSnapshot.Sets.TryGetValue(lGroup.Id, out List<string> lLinkedSets) ? lLinkedSets : aSnapshot.Planned.TryGetValue(lGroup.Id, out List<string> lPlannedSets) ? lPlannedSets : mNoSets;
                bool lGroupHasPublicActivity = false;

                foreach (string lSetId in lSetIds)
                {
                    Activity lActivity = ConnectedUser.Activities.FindById(lSetId);
                    // Only active, public, web-visible activities that are booked with a
                    // subscription count, with the same owner filter as for groups.
                    if (lActivity == null || !lActivity.Active || lActivity.PrivateItem || !lActivity.WebVisible || !lActivity.UseSubscription) continue;
                    if (aOwnerId != 0 && lActivity.OwnerId != 0 && lActivity.OwnerId != aOwnerId) continue;
                    lGroupHasPublicActivity = true;
                    aSnapshot.SetSubs.TryGetValue(lSetId, out HashSet<int> lSetSubs);
                    aSnapshot.SetOptions.TryGetValue(lSetId, out HashSet<int> lSetOptions);
                    // A set is open to the subscription when it has no access rules, or when the
                    // subscription is listed for it, by the same test as for groups.
                    bool lSetDirect = lSetSubs == null && lSetOptions == null || (lSetSubs != null && lSetSubs.Contains(aSubscription.Id));
                    bool lActivityHidden = aSettings.IsHidden(WebAccessItemType.Activity, lActivity.Id);
                    WebAccessItem lItem = new WebAccessItem { Id = lActivity.Id, Name = ActivityName(lActivity, aLanguage), Color = ColorOf(lActivity), Hidden = lActivityHidden };

                    // An activity counts as included only when both its group and its set are open
                    // to the subscription itself; it is added to the calendar once, even when
                    // several sets lead to it.
                    if (lDirect && lSetDirect)
                    {
                        lDirectIds.Add(lActivity.Id);
                        if (lCalendar.Activities.All(a => a.Id != lActivity.Id)) lCalendar.Activities.Add(lItem);
                        continue;
                    }

                    // Anything else is restricted, and its name is credited to each option that
                    // opens both the group and the set. Hidden groups and activities are never
                    // credited. Example: a group opened by option 5 and a set opened by option 5
                    // credit the activity to option 5 only.
                    lRestricted[lActivity.Id] = lItem;
                    foreach (int lOptionId in lOptionIds)
                    {
                        if (!(lDirect || lAccessOptions.Contains(lOptionId)) || !(lSetDirect || (lSetOptions != null && lSetOptions.Contains(lOptionId))) || lGroupHidden || lActivityHidden) continue;
                        if (!lOptionActivities[lOptionId].Contains(lItem.Name, StringComparer.OrdinalIgnoreCase)) lOptionActivities[lOptionId].Add(lItem.Name);
                    }
                }

                // A group reached only through options is never listed as included. When it has no
                // public activities, its own name is credited to each option that opens it
                // instead.
                if (!lDirect)
                {
                    lIncomplete = true;
                    if (!lGroupHasPublicActivity && !lGroupHidden) foreach (int lOptionId in lAccessOptions) lOptionActivities[lOptionId].Add(lCalendar.Name);
                    continue;
                }
                // A direct group whose public activities all need an option is left out, and the
                // summary becomes incomplete.
                if (lGroupHasPublicActivity && lCalendar.Activities.Count == 0)
                {
                    lIncomplete = true;
                    continue;
                }
                lCalendar.Activities = lCalendar.Activities.OrderBy(a => a.Name, StringComparer.CurrentCultureIgnoreCase).ToList();
                lSummary.Calendars.Add(lCalendar);
                // Booking-ahead days are collected only for calendars that stay visible, taking
                // the subscription's own value for the group when set and the group default
                // otherwise.
                if (!lGroupHidden) lDaysUpfront.Add(lSubs != null && lSubs.TryGetValue(aSubscription.Id, out int? lDaysUp) && lDaysUp.HasValue ? lDaysUp.Value : lGroup.DaysUpfront);
            }

            // Restricted activities that the subscription also gets directly elsewhere are not
            // exceptions.
            List<WebAccessItem> lComplementary = lRestricted.Values.Where(a => !lDirectIds.Contains(a.Id)).ToList();
            // "All" is claimed only when at least one calendar is included and nothing was
            // skipped.
            if (lSummary.Calendars.Count > 0 && !lIncomplete)
            {
                if (lComplementary.Count == 0)
                {
                    lSummary.All = true;
                    lSummary.AllText = Text("lblWebAccessAll", aLanguage);
                }
                else if (lComplementary.Count <= cShortNames && lDirectIds.Count >= lComplementary.Count * 3)
                {
                    lSummary.All = true;
                    List<string> lExceptions = lComplementary.Where(a => !a.Hidden).Select(a => a.Name).OrderBy(n => n, StringComparer.CurrentCultureIgnoreCase).ToList();
                    // Hidden exceptions are left out of the text; if all of them are hidden, the
                    // plain "all" text is used.
                    lSummary.AllText = lExceptions.Count == 0 ? Text("lblWebAccessAll", aLanguage) : Text("lblWebAccessAllExcept", aLanguage, string.Join(", ", lExceptions));
                }
            }

            List<SubscriptionAccess> lDisplays = aSubscription.AccessList();
            List<Tuple<WebAccessItem, string>> lDisplayWindows = new List<Tuple<WebAccessItem, string>>();
            // One check-in point per display: a display the subscription lists twice is kept once,
            // and a display not found among the user's displays is skipped.
            foreach (SubscriptionAccess lAccess in lDisplays)
            {
                ClientDisplay lDisplay = ConnectedUser.ClientDisplays.FindById(lAccess.DisplayId);
                if (lDisplay == null || lDisplayWindows.Any(w => w.Item1.Id == lDisplay.Id)) continue;
                WebAccessItem lItem = new WebAccessItem { Id = lDisplay.Id, Name = lDisplay.Description, Hidden = aSettings.IsHidden(WebAccessItemType.CheckInPoint, lDisplay.Id) };
                lDisplayWindows.Add(new Tuple<WebAccessItem, string>(lItem, WindowsText(aSubscription.AccessDetailsList(lDisplay.Id, true), aLanguage)));
            }
            string lCommonWindows = string.Empty;
            List<Tuple<WebAccessItem, string>> lShown = lDisplayWindows.Where(w => aIncludeHidden || !w.Item1.Hidden).ToList();
            // When all visible check-in points share the same time windows, that text becomes one
            // limit line. Otherwise each point with windows gets them in brackets after its name,
            // as in "Main entrance (Mon to Fri 07:00 to 12:00)".
            if (lShown.Count > 0 && lShown.All(w => w.Item2 == lShown[0].Item2)) lCommonWindows = lShown[0].Item2;
            else foreach (Tuple<WebAccessItem, string> lWindow in lShown.Where(w => w.Item2.Length > 0)) lWindow.Item1.Name += " (" + lWindow.Item2 + ")";
            lSummary.CheckInPoints = lDisplayWindows.Select(w => w.Item1).ToList();

            foreach (SubscriptionOption lOption in lOptions)
            {
                List<string> lActivities = lOptionActivities[lOption.OptionId].ToList();
                // When the subscription uses check-in points, an option also lists the displays
                // that it grants and that the subscription does not already grant.
                if (lDisplays.Count > 0)
                {
                    foreach (SubscriptionAccessDetail lDetail in ConnectedUser.SubscriptionAccessesDetails.OptionDetailsList(lOption.OptionId, true))
                    {
                        if (!lDetail.DisplayId.HasValue || lDisplays.Any(a => a.DisplayId == lDetail.DisplayId.Value)) continue;
                        string lDisplay = ConnectedUser.ClientDisplays.FindById(lDetail.DisplayId.Value)?.Description;
                        if (!string.IsNullOrEmpty(lDisplay) && !lActivities.Contains(lDisplay, StringComparer.OrdinalIgnoreCase)) lActivities.Add(lDisplay);
                    }
                }
                // An option that adds no activity, calendar or display is not listed.
                if (lActivities.Count == 0) continue;
                lSummary.Options.Add(new WebAccessOption { Id = lOption.OptionId, Name = lOption.Option.Description, Hidden = aSettings.IsHidden(WebAccessItemType.Option, lOption.OptionId), Detail = Join(lActivities, cOptionNames, aLanguage) });
            }

            List<string> lLimits = new List<string>();
            string lVisits = VisitsText(aSubscription, aLanguage);
            if (lVisits.Length > 0) { lSummary.Limits.Add(lVisits); lLimits.Add(lVisits); }
            if (lCommonWindows.Length > 0) { lSummary.Limits.Add(lCommonWindows); lLimits.Add(lCommonWindows); }
            // Booking ahead is shown only when every visible included calendar has the same
            // positive number of days; for example 7, 7 and 14 give no line.
            if (lDaysUpfront.Count > 0 && lDaysUpfront[0] > 0 && lDaysUpfront.All(d => d == lDaysUpfront[0]))
                lSummary.Limits.Add(lDaysUpfront[0] == 1 ? Text("msgWebAccessBookAheadOne", aLanguage) : Text("msgWebAccessBookAhead", aLanguage, lDaysUpfront[0]));
            // The short limits text joins only the visit and time window lines; the booking line
            // is left out.
            lSummary.LimitsShort = string.Join(" · ", lLimits);

            if (!ConnectedUser.IsSingleClub)
            {
                // Clubs are listed only for multi-club users, and only when the subscription
                // allows check-in at more than one active club.
                List<string> lClubs = ConnectedUser.Clubs.ToList().Where(c => c.Id > 0 && c.Active && aSubscription.get_HasClubAccessCheckIn(c.Id)).Select(c => c.Description).Where(n => !string.IsNullOrWhiteSpace(n)).ToList();
                if (lClubs.Count > 1) lSummary.Clubs = lClubs;
            }

            // The hidden flags were already applied while collecting; this step removes hidden
            // entries only for the public view. The calendar list is copied before the loop
            // because calendars are removed from it inside it.
            if (!aIncludeHidden)
            {
                lSummary.Calendars = lSummary.Calendars.Where(c => !c.Hidden).ToList();
                foreach (WebAccessCalendar lCalendar in lSummary.Calendars.ToList())
                {
                    int lBefore = lCalendar.Activities.Count;
                    lCalendar.Activities = lCalendar.Activities.Where(a => !a.Hidden).ToList();
                    // A calendar whose activities were all hidden is dropped. A calendar that had
                    // no activities from the start stays.
                    if (lBefore > 0 && lCalendar.Activities.Count == 0) lSummary.Calendars.Remove(lCalendar);
                }
                lSummary.Options = lSummary.Options.Where(o => !o.Hidden).ToList();
                lSummary.CheckInPoints = lSummary.CheckInPoints.Where(p => !p.Hidden).ToList();
            }
            return lSummary;
        }

        /// <summary>
        /// Uses the activity's web title in the given language, and its description when the title
        /// is blank.
        /// </summary>
        private static string ActivityName(Activity aActivity, string aLanguage)
        {
            string lTitle = aActivity.WebTitleTranslation(aLanguage);
            return string.IsNullOrWhiteSpace(lTitle) ? aActivity.DescriptionTranslation(aLanguage) : lTitle;
        }

        /// <summary>
        /// Returns the activity color as lowercase "#rrggbb", or null when the color is empty,
        /// fully transparent, or cannot be read. For example R 255, G 128, B 0 gives "#ff8000".
        /// </summary>
        private static string ColorOf(Activity aActivity)
        {
            try
            {
                System.Drawing.Color lColor = aActivity.Color;
                return lColor.IsEmpty || lColor.A == 0 ? null : string.Format("#{0:x2}{1:x2}{2:x2}", lColor.R, lColor.G, lColor.B);
            }
            catch { return null; }
        }

        /// <summary>
        /// Searches languages in this order: the requested one, the user's, then NL, FR, EN and DE,
        /// each tried once. It returns the first non-blank text, trimmed. When the settings carry
        /// no Texts, the stored translations are read instead.
        /// </summary>
        private string CustomText(WebAccessSettings aSettings, int aSubscriptionId, string aLanguage)
        {
            string lUserLanguage = Lang(this.ConnectedUser.CultureId);
            foreach (string lLanguage in new string[] { aLanguage, lUserLanguage }.Concat(Languages).Distinct())
            {
                string lText = aSettings.Texts != null ? aSettings.Texts.TryGetValue(lLanguage, out string lSetting) ? lSetting : string.Empty : this.ConnectedUser.Translations.Translate(aSubscriptionId, TranslationType.SubscriptionWebAccessText, lLanguage);
                if (!string.IsNullOrWhiteSpace(lText)) return lText.Trim();
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns the first non-blank line, trimmed. A line over 90 characters is cut to 89,
        /// trailing spaces are removed, and an ellipsis is appended.
        /// </summary>
        private static string FirstLine(string aText)
        {
            string lLine = (aText ?? string.Empty).Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0) ?? string.Empty;
            return lLine.Length <= 90 ? lLine : lLine.Substring(0, 89).TrimEnd() + "…";
        }

        /// <summary>
        /// Joins at most aMax names with commas and adds a "+N more" label for the rest. Example: 8
        /// names with aMax 6 give six names followed by "+2 more".
        /// </summary>
        private string Join(List<string> aNames, int aMax, string aLanguage)
        {
            if (aNames.Count == 0) return string.Empty;
            string lResult = string.Join(", ", aNames.Take(aMax));
            return aNames.Count <= aMax ? lResult : lResult + " " + Text("lblWebAccessMore", aLanguage, aNames.Count - aMax);
        }

        /// <summary>
        /// Returns an empty string unless the subscription has a positive visit maximum per
        /// positive period of days, weeks, months or years. Example: 2 visits per 1 week in EN
        /// gives "Up to 2 visits per week"; 1 visit per 3 months gives "1 visit per 3 months".
        /// </summary>
        private string VisitsText(Subscription aSubscription, string aLanguage)
        {
            if (!aSubscription.HasMaximumVisits || !aSubscription.HasLimitedDurationUnit || !aSubscription.HasLimitedQuantity) return string.Empty;
            int lMaximum = aSubscription.MaximumVisits.GetValueOrDefault();
            int lQuantity = aSubscription.LimitedQuantity.GetValueOrDefault();
            if (lMaximum <= 0 || lQuantity <= 0) return string.Empty;
            string lUnit;
            switch (aSubscription.LimitedDurationUnit)
            {
                case TimeTypes.Type.Days: lUnit = lQuantity == 1 ? "lblDay" : "lblDays"; break;
                case TimeTypes.Type.Weeks: lUnit = lQuantity == 1 ? "lblWeek" : "lblWeeks"; break;
                case TimeTypes.Type.Months: lUnit = lQuantity == 1 ? "lblMonth" : "lblMonths"; break;
                case TimeTypes.Type.Years: lUnit = lQuantity == 1 ? "lblYear" : "lblYears"; break;
                default: return string.Empty;
            }
            string lDuration = Text(lUnit, aLanguage);
            // German nouns keep their capital letter; the other languages use the unit in
            // lowercase.
            if (aLanguage != "DE") lDuration = lDuration.ToLowerInvariant();
            if (lQuantity != 1) lDuration = lQuantity + " " + lDuration;
            return lMaximum == 1 ? Text("msgWebAccessOneVisitPer", aLanguage, lDuration) : Text("msgWebAccessVisitsPer", aLanguage, lMaximum, lDuration);
        }

        /// <summary>
        /// Groups the access details by identical start and end time, merging their days, and
        /// writes each group as days followed by times. It returns an empty string when there are
        /// no details, or when some group covers all seven days without times, as the access is
        /// then unrestricted.
        /// </summary>
        private string WindowsText(List<SubscriptionAccessDetail> aDetails, string aLanguage)
        {
            List<Tuple<TimeSpan?, TimeSpan?, SortedSet<int>>> lGroups = new List<Tuple<TimeSpan?, TimeSpan?, SortedSet<int>>>();
            foreach (SubscriptionAccessDetail lDetail in aDetails)
            {
                int lIndex = lGroups.FindIndex(g => g.Item1 == lDetail.StartTime && g.Item2 == lDetail.EndTime);
                if (lIndex < 0)
                {
                    lGroups.Add(new Tuple<TimeSpan?, TimeSpan?, SortedSet<int>>(lDetail.StartTime, lDetail.EndTime, new SortedSet<int>()));
                    lIndex = lGroups.Count - 1;
                }
                foreach (int lDay in DaysOf(lDetail.DayOfWeek)) lGroups[lIndex].Item3.Add(lDay);
            }
            if (lGroups.Count == 0 || lGroups.Any(g => g.Item1 == null && g.Item2 == null && g.Item3.Count == 7)) return string.Empty;
            return string.Join(", ", lGroups.Select(g => (DaysText(g.Item3, aLanguage) + " " + TimeText(g.Item1, g.Item2, aLanguage)).Trim()));
        }

        /// <summary>
        /// Maps a day type to day numbers from 1 (Monday) to 7 (Sunday); any other value counts as
        /// every day.
        /// </summary>
        private static IEnumerable<int> DaysOf(DayType aDay)
        {
            switch (aDay)
            {
                case DayType.Monday: return new int[] { 1 };
                case DayType.Tuesday: return new int[] { 2 };
                case DayType.Wednessday: return new int[] { 3 };
                case DayType.Thursday: return new int[] { 4 };
                case DayType.Friday: return new int[] { 5 };
                case DayType.Saturday: return new int[] { 6 };
                case DayType.Sunday: return new int[] { 7 };
                case DayType.Weekdays: return new int[] { 1, 2, 3, 4, 5 };
                case DayType.Weekend: return new int[] { 6, 7 };
                default: return new int[] { 1, 2, 3, 4, 5, 6, 7 };
            }
        }

        /// <summary>
        /// Abbreviated day names are indexed from Sunday at 0, so d % 7 turns 7 into Sunday.
        /// Trailing dots on abbreviations are removed.
        /// </summary>
        private string DaysText(SortedSet<int> aDays, string aLanguage)
        {
            if (aDays.Count == 7) return Text("lblWebAccessEveryDay", aLanguage);
            string[] lNames = Culture(aLanguage).DateTimeFormat.AbbreviatedDayNames;
            // Three or more consecutive days become a range: {1,2,3,4,5} gives "Mon to Fri" in EN,
            // because 5 - 1 + 1 = 5. {6,7} stays a list, "Sat, Sun", and {1,3,5} gives "Mon, Wed,
            // Fri".
            if (aDays.Count >= cShortNames && aDays.Max - aDays.Min + 1 == aDays.Count) return Text("lblWebAccessRange", aLanguage, lNames[aDays.Min % 7].TrimEnd('.'), lNames[aDays.Max % 7].TrimEnd('.'));
            return string.Join(", ", aDays.Select(d => lNames[d % 7].TrimEnd('.')));
        }

        /// <summary>
        /// Formats the window as "07:00 to 12:00", "from 07:00" or "until 12:00"; with neither time
        /// it returns an empty string.
        /// </summary>
        private string TimeText(TimeSpan? aStart, TimeSpan? aEnd, string aLanguage)
        {
            string lStart = aStart.HasValue ? aStart.Value.ToString(@"hh\:mm") : string.Empty;
            string lEnd = aEnd.HasValue ? aEnd.Value.ToString(@"hh\:mm") : string.Empty;
            if (lStart.Length > 0 && lEnd.Length > 0) return Text("lblWebAccessRange", aLanguage, lStart, lEnd);
            if (lStart.Length > 0) return Text("lblWebAccessFromTime", aLanguage, lStart);
            return lEnd.Length > 0 ? Text("lblWebAccessUntilTime", aLanguage, lEnd) : string.Empty;
        }

        /// <summary>
        /// Reduces a language or culture id to its first two letters in upper case, such as "fr-BE"
        /// to "FR". An unsupported result falls back to the user's culture, and then to "NL".
        /// </summary>
        private string Lang(string aLanguageId)
        {
            string lLanguage = (aLanguageId ?? string.Empty).Trim().ToUpperInvariant();
            if (lLanguage.Length > 2) lLanguage = lLanguage.Substring(0, 2);
            if (Languages.Contains(lLanguage)) return lLanguage;
            lLanguage = (this.ConnectedUser.CultureId ?? string.Empty).Trim().ToUpperInvariant();
            if (lLanguage.Length > 2) lLanguage = lLanguage.Substring(0, 2);
            return Languages.Contains(lLanguage) ? lLanguage : "NL";
        }

        /// <summary>
        /// Culture used for day names; any language other than FR, EN or DE gets the Dutch names.
        /// </summary>
        private static CultureInfo Culture(string aLanguage)
        {
            switch (aLanguage)
            {
                case "FR": return CultureInfo.GetCultureInfo("fr-BE");
                case "EN": return CultureInfo.GetCultureInfo("en-GB");
                case "DE": return CultureInfo.GetCultureInfo("de-DE");
                default: return CultureInfo.GetCultureInfo("nl-BE");
            }
        }

        /// <summary>
        /// The language resources win; when they return a blank text or the key itself, the
        /// built-in table is used. An unknown language then takes the first column (NL), and an
        /// unknown key is returned as is. A text whose placeholders do not fit the arguments is
        /// returned unformatted.
        /// </summary>
        private string Text(string aKey, string aLanguage, params object[] aArgs)
        {
            string lText = this.ConnectedUser.LanguageResources.Translate(aKey, aLanguage);
            if (string.IsNullOrWhiteSpace(lText) || string.Equals(lText, aKey, StringComparison.OrdinalIgnoreCase))
                lText = mTexts.TryGetValue(aKey, out string[] lTranslations) ? lTranslations[Math.Max(0, Array.IndexOf(Languages, aLanguage))] : aKey;
            try { return aArgs.Length == 0 ? lText : string.Format(lText, aArgs); }
            catch (FormatException) { return lText; }
        }

        /// <summary>
        /// Settings and access rules of one database at the moment they were read; it is replaced
        /// as a whole and never updated after it is cached.
        /// </summary>
        private sealed class Snapshot
        {
            /// <summary>
            /// True once ReadRules has finished; false for a snapshot built with settings only.
            /// </summary>
            public bool HasRules;
            public DateTime ReadOn = DateTime.UtcNow;
            public Dictionary<int, WebAccessSettings> Settings = new Dictionary<int, WebAccessSettings>();
            /// <summary>
            /// Calendar group id to subscription id, with the subscription's optional days upfront
            /// for that group.
            /// </summary>
            public Dictionary<int, Dictionary<int, int?>> CalSubs = new Dictionary<int, Dictionary<int, int?>>();
            /// <summary>
            /// Calendar group id to the option ids that open it.
            /// </summary>
            public Dictionary<int, HashSet<int>> CalOptions = new Dictionary<int, HashSet<int>>();
            public Dictionary<string, HashSet<int>> SetSubs = new Dictionary<string, HashSet<int>>(StringComparer.OrdinalIgnoreCase);
            public Dictionary<string, HashSet<int>> SetOptions = new Dictionary<string, HashSet<int>>(StringComparer.OrdinalIgnoreCase);
            /// <summary>
            /// Calendar group id to its linked set ids; Planned holds the recently planned set ids
            /// for groups that have no linked sets.
            /// </summary>
            public Dictionary<int, List<string>> Sets = new Dictionary<int, List<string>>();
            public Dictionary<int, List<string>> Planned = new Dictionary<int, List<string>>();
        }
    }
}
