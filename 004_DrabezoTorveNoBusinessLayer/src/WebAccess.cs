/*
 * Plain data classes that describe what a subscription gives access to for web display: booking
 * calendars with their activities, options, check-in points, limits and clubs. They also hold
 * per-subscription settings that hide single items. Hidden items are stored as strings built by
 * Key, so IsHidden and any code filling Hidden must use that same format. The view and editor
 * classes pair a summary with display text or with the settings.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class WebAccessSettings
    {
        public int SubscriptionId { get; set; }
        public bool Show { get; set; }
        public WebAccessDisplayMode Mode { get; set; }
        public Dictionary<string, string> Texts { get; set; }
        /// <summary>
        /// Compares keys with an ordinal comparer and starts as an empty set, so nothing is hidden
        /// by default.
        /// </summary>
        public HashSet<string> Hidden { get; set; } = new HashSet<string>(StringComparer.Ordinal);
        public bool IsHidden(WebAccessItemType aType, int aId)
        {
            return Hidden.Contains(Key(aType, aId));
        }
        public static string Key(WebAccessItemType aType, int aId)
        {
            // The item type is cast to byte before formatting, so a type with value 2 and id 15
            // gives the key "2:15".
            return string.Format("{0}:{1}", (byte)aType, aId);
        }
    }

    public class WebAccessItem
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Color { get; set; }
        public bool Hidden { get; set; }
    }

    public class WebAccessCalendar
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Hidden { get; set; }
        public List<WebAccessItem> Activities { get; set; } = new List<WebAccessItem>();
    }

    public class WebAccessOption
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public bool Hidden { get; set; }
        public string Detail { get; set; }
    }

    public class WebAccessSummary
    {
        public string Title { get; set; }
        public string IncludesLabel { get; set; }
        public string LinkText { get; set; }
        public string MoreLabel { get; set; }
        public string OptionsTitle { get; set; }
        public string CheckInTitle { get; set; }
        public string ClubsTitle { get; set; }
        public bool All { get; set; }
        public string AllText { get; set; }
        public string LimitsShort { get; set; }
        /// <summary>
        /// Each list starts empty, so counts and loops work without null checks unless a caller
        /// assigns null.
        /// </summary>
        public List<WebAccessCalendar> Calendars { get; set; } = new List<WebAccessCalendar>();
        public List<WebAccessOption> Options { get; set; } = new List<WebAccessOption>();
        public List<WebAccessItem> CheckInPoints { get; set; } = new List<WebAccessItem>();
        public List<string> Limits { get; set; } = new List<string>();
        public List<string> Clubs { get; set; } = new List<string>();

        /// <summary>
        /// True exactly when Calendars is empty, whatever the Hidden flags on the calendars say.
        /// </summary>
        public bool NoBookingAccess { get { return Calendars.Count == 0; } }
    }

    public class WebAccessView
    {
        public WebAccessSummary Access { get; set; }
        public string Text { get; set; }
        public string Short { get; set; }
    }

    public class WebAccessEditor
    {
        public WebAccessSettings Settings { get; set; }
        public WebAccessSummary Summary { get; set; }
    }
}
