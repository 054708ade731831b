/*
 * Transfer types for club data: a small id and name pair, a legacy club struct, per-day access
 * windows, a wide club details object with feature flags and per-area Google tracking switches,
 * rush-hour check-in statistics, a scheme-copy request and a training scheme summary.
 * ClubRushHoursDT bundles the rush-hour list, the access timings and the club details into one
 * response. None of the types hold logic; only CopySchemeModel and ClubSchemeModel set default
 * values.
 */
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    /// <summary>
    /// Minimal id and name pair for a club.
    /// </summary>
    public struct ClubInfoModelDT
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
    /// <summary>
    /// Same fields as ClubModel plus the app design, which travels as a JSON string and is not
    /// parsed here.
    /// </summary>
    public struct ClubModelOld
    {
        public string Name { get; set; }
        public ImageInfo Logo { get; set; }
        public bool IsExercisesEnabled { get; set; }
        public string AppDesignJson { get; set; }
        public string Culture { get; set; }
    }

    /// <summary>
    /// One access window for a day type. Start and end are plain strings, so their format is not
    /// checked by this type.
    /// </summary>
    public class ClubAccessInfoDT
    {
        public int Id { get; set; }
        public DayType DayOfWeek { get; set; }
        public string StartTime { get; set; }
        public string EndTime { get; set; }
    }

    /// <summary>
    /// Club details for clients: identity, locale and currency, branding images, and switches for
    /// signup, switch-account, webshop and invoice features.
    /// </summary>
    public class ClubDetailsDTO
    {
        public int Id { get; set; }
        public int AppClubId { get; set; }
        public string Website { get; set; }
        public bool HasTechnogymActive { get; set; }
        public string Culture { get; set; }
        public string Address { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// Number of decimals used with Currency.
        /// </summary>
        public int CurrencyDecimalPlaces { get; set; }
        /// <summary>
        /// Name of registered club.
        /// Destructive change, old behaviour was returning description of registered club
        /// </summary>
        public string ClubName { get; set; }
        /// <summary>
        /// Descri[tion of regsitered club - Exposing as new property because destroying exisitng behaviour
        /// </summary>
        public string Description { get; set; }
        public string ProgressLabel { get; set; }
        public string BackgroundImage { get; set; }
        public string ImageUrl { get; set; }
        /// <summary>
        /// Sent next to ImageUrl; HasImage says whether an image exists at all.
        /// </summary>
        public string ImageHash { get; set; }
        public string FaviconUrl { get; set; }
        public bool HasImage { get; set; }
        public bool IsExercisesEnabled { get; set; }
        public bool IsProgressEnabled { get; set; }
        public bool DebugMode { get; set; }
        public bool HasAllowSignupOnLogin { get; set; }
        public bool HasAllowSignupOnLoginWeb { get; set; }  
        public bool HasClubAllowChildRegistrationWeb { get; set; }       
        public bool HasClubAllowSwitchAccountWeb { get; set; }
        public string CountryCode { get; set; }
        public string GoogleGTMId { get; set; }
        public string GoogleLoginClientId { get; set; }
        /// <summary>
        /// Raw HTML text; this type does not check or escape it.
        /// </summary>
        public string LoginHeaderHtml { get; set; }
        public bool HasWebshopNeoDesign { get; set; } 
        public bool HasWebshopRecommendedFirst { get; set; } 
        public bool HasWebshopBestPriceBadge { get; set; } 
        public bool HasWebshopInvoiceRequest { get; set; }   
        public bool HasWizardInvoiceRequest { get; set; }  
        /// <summary>
        /// Null unless the producer fills it; it holds one switch per tracked area.
        /// </summary>
        public GoogleTrackingDTO GoogleTracking { get; set; }

    }



    /// <summary>
    /// One boolean per site area, each switching Google tracking for that area.
    /// </summary>
    public class GoogleTrackingDTO
    {
        public bool BookingWizard { get; set; }
        public bool Webshop { get; set; }
        public bool Coupon { get; set; }
        public bool Reservation { get; set; }
        public bool ClubBalance { get; set; }
        public bool Subscription { get; set; }
        public bool Invoice { get; set; }
        public bool TableBooker { get; set; }
        public bool FunnelSteps { get; set; }
    }

    /// <summary>
    /// One response combining rush-hour slots, the club's access windows and its details.
    /// </summary>
    public class ClubRushHoursDT
    {
        public List<GymRushAnalyzerDT> RushHours { get; set; }
        public List<ClubAccessInfoDT> ClubTiming { get; set; }
        public ClubDetailsDTO ClubInfo { get; set; }
    }

    /// <summary>
    /// Statistics for one time slot: total check-ins, their average as a decimal, and the slot both
    /// as a preformatted string and as a DateTime.
    /// </summary>
    public class GymRushAnalyzerDT
    {
        public int TotalNoOfCheckins { get; set; }
        public decimal AverageCheckin { get; set; }
        public string SlotTimeString { get; set; }
        public DateTime SlotTime { get; set; }
    }
   

    /// <summary>
    /// Property <c>CopySchemeModel</c> model for the web service method CopyShemeFromOwnerScheme
    /// </summary>
    public class CopySchemeModel
    {
        /// <summary>
        /// Gets or sets the token.
        /// </summary>
        /// <value>The token.</value>
        public string Token { get; set; }
        /// <summary>
        /// Gets or sets the scheme identifier.
        /// </summary>
        /// <value>The scheme identifier.</value>
        public int SchemeId { get; set; } = -1;
        /// <summary>
        /// Gets or sets the member scheme identifier.
        /// </summary>
        /// <value>The member scheme identifier.</value>
        public int MemberSchemeId { get; set; } = -1;
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description { get; set; } = "";
        /// <summary>
        /// Gets or sets the member identifier.
        /// </summary>
        /// <value>The member identifier.</value>
        public int MemberId { get; set; } = -1;

    }


    /// <summary>
    /// Summary of a training scheme as listed for a club or member. CoverUrl defaults to empty and
    /// Model to "SCHEME"; EmployeeId and UpdatedOn are nullable.
    /// </summary>
    public class ClubSchemeModel
    {
        public int Id { get; set; }
        public string Description { get; set; }
        public string Note { get; set; }
        public DateTime CreatedOn { get; set; }
        public int Level { get; set; }
        public string CoverUrl { get; set; } = "";
        public int GroupId { get; set; }
        public bool Favorite { get; set; }
        public string BackgroundImgUrl { get; set; }
        public int DurationMinutes { get; set; }
        public int? EmployeeId { get; set; }
        public string CategoryName { get; set; }
        public bool Club { get; set; }
        public bool Archived { get; set; }
        /// <summary>
        /// Plain counter; no versioning logic lives in this type.
        /// </summary>
        public int Version { get; set; }
        public string Model { get; set; } = "SCHEME";
        public string CoachName { get; set; }
        public int EstimatedMinutesPerSession { get; set; }
        public int AssignedMemberCount { get; set; }
        public DateTime? UpdatedOn { get; set; }
        /// <summary>
        /// Counts come from the producer, as this type does not derive them from the scheme.
        /// </summary>
        public int DayCount { get; set; }
        public int ExerciseCount { get; set; }


    }

}
