/*
 * Holds one calendar item as sent to API clients, with two fill methods that add a class level and
 * the languages a class is held in. Both methods catch any exception and log it against the
 * connected user with the calendar item id, then return normally. A failed lookup therefore keeps
 * whatever was set before the failure instead of failing the response.
 */
using Drabezo.TorveNo.DataLayer;
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.Levels;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class CalendarItemModel
    {
        /// <summary>
        /// These defaults stay when level data is disabled: key "none", with an empty label and
        /// description.
        /// </summary>
        public string Level { get; set; } = "none";
        public string LevelLabel { get; set; } = "";
        public string LevelDescription { get; set; } = "";
        public string LevelOverride { get; set; }

        /// <summary>
        /// An override for this calendar item takes precedence over the level the activity has at
        /// aStart. LevelOverride is filled only when such an override exists, so clients can tell
        /// the two apart. The label and description are resolved for the level actually used, in
        /// aLanguageId.
        /// </summary>
        public void FillLevel(ConnectedUser aConn, int aCalendarItemId, string aSetId,
                              DateTime aStart, string aLanguageId)
        {
            try
            {
                var cStore = new Levels.LevelStore(aConn);
                // A disabled store returns before anything is assigned, which keeps the defaults
                // above.
                if (!cStore.Enabled) return;
                Levels.ClassLevel? cOverride = cStore.OverrideFor(aCalendarItemId);
                Levels.ClassLevel cLevel = cOverride ?? cStore.ActivityLevelAt(aSetId, aStart);
                Level = cLevel.ToKey();
                LevelOverride = cOverride.HasValue ? cOverride.Value.ToKey() : null;
                LevelLabel = cStore.LabelFor(cLevel, aLanguageId);
                LevelDescription = cStore.DescriptionFor(cLevel, aLanguageId);
            }
            catch (Exception ex)
            {
                aConn.InsertLoggingError(ex, false, "CalendarItemModel.Level", $"cal {aCalendarItemId}");
            }
        }

        public List<string> DisplayLanguages { get; set; }
        public string LanguageNames { get; set; }

        /// <summary>
        /// The codes come from the class-language store for the item and the optional employee. An
        /// empty result returns early and leaves DisplayLanguages and LanguageNames null. Otherwise
        /// LanguageNames holds the catalog text for those codes in aLanguageId.
        /// </summary>
        public void FillLanguages(ConnectedUser aConn, int aCalendarItemId, int? aEmployeeId, string aLanguageId)
        {
            try
            {
                var cCodes = new ClassLanguages.ClassLanguageStore(aConn).DisplayLanguages(aCalendarItemId, aEmployeeId);
                if (cCodes.Count == 0) return;
                DisplayLanguages = cCodes;
                LanguageNames = ClassLanguages.LanguageCatalog.NamesText(cCodes, aLanguageId);
            }
            catch (Exception ex)
            {
                aConn.InsertLoggingError(ex, false, "CalendarItemModel.Languages", $"cal {aCalendarItemId}");
            }
        }

        public bool IsCanceled { get; set; }
        public EmployeeModel Employee { get; set; }
        public string Description { get; set; }
        public string CalendarDescription { get; set; }
        public string SetId { get; set; }
        public DateTime StopTime { get; set; }
        public DateTime StartTime { get; set; }
        public ImageInfo Image { get; set; }
        public string ImageUrl { get; set; }
        public int Background { get; set; }
        public string BackgroundHex { get; set; }
        public int Id { get; set; }
        public int EmployeeId { get; set; }
        public bool IsWaitingListMember { get; set; }
        public string RoomDescription { get; set; }
        public int MaxReservationCount { get; set; }
        public int FreePlaces { get; set; }
        public bool ShowBookingsCount { get; set; }
        public bool ShowEmployee { get; set; }
        public decimal Price { get; set; }
        public string Activity { get; set; }
        public int CalendarGroupId { get; set; }
        public int OwnerId { get; set; }
        public int WaitingListCount { get; set; }
        public string Memo { get; set; }
        public int RoomId { get; set; }
        public bool ShowRoom { get; set; }
        public bool ShowClubName { get; set; }
        public bool Mandatory2ndMember { get; set; }
        public bool Private { get; set; }
        public int GroupViewType { get; set; }
        public GetMemberResultApp ReservationMember { get; set; }
        public string ClubName { get; set; }
        public int MaxReservationsMember { get; set; }
        public string ActivityWebTitle { get; set; }
        public string ActivityWebNote { get; set; }
        public PopupType PopupType { get; set; }
        public string PopupQuestion { get; set; }
        public List<PopupValueModel> PopupValues { get; set; }
        public int BookedCount { get; set; }
        public int SpotMode { get; set; }
        public string SpotLabel { get; set; }
        public bool WebShowReservationOthers { get; set; }
    }
}
