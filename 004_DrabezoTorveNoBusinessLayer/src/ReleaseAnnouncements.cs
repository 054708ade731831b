using Drabezo.TorveNo.DataLayer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// A release note shown in the "what's new" popup.
    /// </summary>
    public class ReleaseAnnouncement
    {
        public int Key { get; set; }
        public int Id { get; set; }
        public string Title { get; set; } = string.Empty;
        public string Content { get; set; } = string.Empty;
        public string NoteType { get; set; } = string.Empty;
        public string ReleaseDate { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public string Url { get; set; } = string.Empty;

        /// <summary>
        /// Feed group this note belongs to: <see cref="ReleaseAnnouncements.DesktopAppGroupId"/> for the
        /// desktop application, <see cref="ReleaseAnnouncements.WebPlatformGroupId"/> for the web
        /// platform. The client assigns the id after fetching.
        /// </summary>
        public int GroupId { get; set; }
    }

    /// <summary>
    /// Fetches the release notes from the JSON feed and decides which ones the user has not
    /// seen yet, compared against the user's seen baseline.
    /// </summary>
    public static class ReleaseAnnouncements
    {
        /// <summary>Desktop application release notes.</summary>
        public const int DesktopAppGroupId = 1;
        /// <summary>Web platform release notes.</summary>
        public const int WebPlatformGroupId = 2;
        // Default release notes feed.
        private const string FeedUrl = "https://support.example/api/releasenotes/popup";
        private const int FeedTimeoutSeconds = 8;
        public const string PageUrl = "https://support.example/ReleaseNotes";

        /// <summary>Parameter that holds an alternative feed URL.</summary>
        private const string ParamFeedUrl = "release_note_feed_url";

        // Fetched notes are cached per group and language for an hour. Failures are cached
        // too, for ten minutes only, so the feed is not retried on every request.
        private static readonly TimeSpan CacheDuration = TimeSpan.FromHours(1);
        private static readonly TimeSpan FailedCacheDuration = TimeSpan.FromMinutes(10);
        private static readonly Dictionary<string, CacheEntry> mCache = new Dictionary<string, CacheEntry>();
        private static readonly object mLock = new object();

        /// <summary>Page languages of the support site — any other LangId falls back to the neutral page.</summary>
        private static readonly string[] SupportSiteLanguages = new[] { "NL", "EN", "FR", "DE" };

        /// <summary>
        /// Release notes page link with the language, or the neutral page for an unsupported language.
        /// </summary>
        public static string GetPageUrl(string aLangId)
        {
            string lLang = (aLangId ?? string.Empty).Trim().ToUpperInvariant();
            // Unknown, empty or null languages get the page without a lang parameter. For example,
            // " fr" gives "?lang=FR", but "ES" gives the plain page.
            return Array.IndexOf(SupportSiteLanguages, lLang) < 0
                ? PageUrl
                : $"{PageUrl}?lang={lLang}";
        }

        /// <summary>The unread note with the lowest key above the seen baseline.</summary>
        public static ReleaseAnnouncement GetNextUnseen(ConnectedUser aConnectedUser, string aLangId, int aLastSeenKey, DateTime? aTrackingSince = null, int aGroupId = WebPlatformGroupId)
        {
            // Relies on GetPopupNotes returning notes in ascending key order, so the first match
            // has the lowest key.
            return GetPopupNotes(aConnectedUser, aLangId, aGroupId)
                .Where(n => n.Key > aLastSeenKey && IsAfterStart(n, aTrackingSince))
                .FirstOrDefault();
        }

        /// <summary>
        /// The unread note with the lowest key across both feed groups for the desktop
        /// popup: web notes must also lie above the web baseline.
        /// </summary>
        public static ReleaseAnnouncement GetNextUnseenForDesktop(ConnectedUser aConnectedUser, string aLangId, EmployeeSettings aSettings)
        {
            int lDesktopSeen = aSettings.GetLastSeenDesktopReleaseNoteKey();
            int lWebSeen = aSettings.GetLastSeenReleaseNoteKey();
            DateTime? lTrackingSince = aSettings.GetReleaseNoteTrackingSince();
            return GetPopupNotes(aConnectedUser, aLangId, DesktopAppGroupId)
                .Concat(GetPopupNotes(aConnectedUser, aLangId, WebPlatformGroupId))
                .Where(n => (n.Key > lDesktopSeen && (n.GroupId != WebPlatformGroupId || n.Key > lWebSeen)) && IsAfterStart(n, lTrackingSince))
                .OrderBy(n => n.Key)
                .FirstOrDefault();
        }

        /// <summary>
        /// Drops release notes published before the user's tracking start date. Unparsable dates
        /// are kept. A note released on the start date itself is considered seen.
        /// </summary>
        private static bool IsAfterStart(ReleaseAnnouncement aNote, DateTime? aTrackingSince)
        {
            if (aTrackingSince == null) { return true; }
            if (DateTime.TryParse(aNote.ReleaseDate, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime lReleased))
            {
                // Only dates are compared, and the comparison is strict: a note dated on the
                // tracking start day is dropped.
                return lReleased.Date > aTrackingSince.Value.Date;
            }
            return true;
        }

        /// <summary>
        /// Release notes of one feed group for a language, ascending by key, cached for up to
        /// one hour. Pass WebPlatformGroupId (default) for the platform popup, DesktopAppGroupId
        /// for the desktop release notes.
        /// </summary>
        public static List<ReleaseAnnouncement> GetPopupNotes(ConnectedUser aConnectedUser, string aLangId, int aGroupId = WebPlatformGroupId)
        {
            // An empty language defaults to NL. Cache keys combine group and language, for example
            // "2|EN".
            string lLang = string.IsNullOrWhiteSpace(aLangId) ? "NL" : aLangId.Trim().ToUpperInvariant();
            string lKey = aGroupId.ToString() + "|" + lLang;
            // The feed is fetched while the lock is held, so concurrent callers wait for it
            // instead of fetching in parallel. This wait lasts up to the feed timeout.
            lock (mLock)
            {
                if (mCache.TryGetValue(lKey, out CacheEntry lEntry) && lEntry.ExpiresOn > DateTime.UtcNow)
                {
                    // The cached list itself is returned, so callers share it and must not modify
                    // it.
                    return lEntry.Notes;
                }

                List<ReleaseAnnouncement> lNotes = Fetch(aConnectedUser, lLang, aGroupId, out bool lSucceeded);
                // A failure caches an empty list for ten minutes; a successful fetch, even an
                // empty one, is cached for an hour.
                mCache[lKey] = new CacheEntry { Notes = lNotes, ExpiresOn = DateTime.UtcNow.Add(lSucceeded ? CacheDuration : FailedCacheDuration) };
                return lNotes;
            }
        }

        private class CacheEntry
        {
            public List<ReleaseAnnouncement> Notes { get; set; }
            public DateTime ExpiresOn { get; set; }
        }

        /// <summary>The feed envelope: { "notes": [...] }.</summary>
        private class FeedResult
        {
            public List<ReleaseAnnouncement> Notes { get; set; }
        }

        private static List<ReleaseAnnouncement> Fetch(ConnectedUser aConnectedUser, string aLangId, int aGroupId, out bool aSucceeded)
        {
            aSucceeded = false;
            try
            {
                // A feed URL parameter replaces the default feed; blank or missing values use
                // FeedUrl.
                string lFeedUrl = ((aConnectedUser?.Parameters?.GetParameterValue(ParamFeedUrl, 0, false)) ?? string.Empty).Trim();
                if (lFeedUrl.Length == 0)
                {
                    lFeedUrl = FeedUrl;
                }
                string lUrl = $"{lFeedUrl}?lang={aLangId}&group={aGroupId}";

                using (HttpClient lClient = ClubHttp.CreateClient(FeedTimeoutSeconds))
                {
                    string lJson = lClient.GetStringAsync(lUrl).GetAwaiter().GetResult();
                    FeedResult lResult = JsonConvert.DeserializeObject<FeedResult>(lJson);
                    // Success is set only after the JSON parses, so a parse error counts as a
                    // failure for caching.
                    aSucceeded = true;
                    List<ReleaseAnnouncement> lNotes = lResult?.Notes?.OrderBy(n => n.Key).ToList() ?? new List<ReleaseAnnouncement>();
                    // The feed sends no group id; assign the requested group.
                    lNotes.ForEach(n => n.GroupId = aGroupId);
                    return lNotes;
                }
            }
            catch (Exception lException)
            {
                // No popup on failure, but the error is logged.
                aConnectedUser?.InsertLoggingError(lException, false, "ReleaseAnnouncements.Fetch");
                return new List<ReleaseAnnouncement>();
            }
        }
    }
}
