/*
 * Gathers one user's profile into a flat object: identity and contact fields, address, club and
 * theme settings, credit and points, check-in state, notification flags, and per-field visibility
 * and edit permission flags. It has no behaviour of its own, and every member is a settable
 * property. PendingForms is the only collection created up front, so AvailableLanguages,
 * ExtraFileds and the nested settings objects stay null until assigned.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.Forms;


namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public class UserModel
    {
        public string FullName { get; set; }
        /// <summary>
        /// Picture is a structured image object and ProfilePictureUrl is a plain string; nothing
        /// here keeps the two in step.
        /// </summary>
        public ImageInfo Picture { get; set; }
        public string ProfilePictureUrl { get; set; }
        public string Message { get; set; }
        /// <summary>
        /// Kept as text beside LastVisit; the class does not derive one from the other.
        /// </summary>
        public string LastLogonString { get; set; }
        /// <summary>
        /// Non-nullable, so an unset LastVisit holds DateTime.MinValue rather than null, and
        /// callers must compare against it to tell an unset value from a real date.
        /// </summary>
        public DateTime LastVisit { get; set; }
        public string Email { get; set; }
        public string CellPhone { get; set; }
        public string Telephone { get; set; }
        public string Language { get; set; }
        public LanguageEntry[] AvailableLanguages { get; set; }
        public bool Newsletter { get; set; }
        public int Id { get; set; }
        public string Address { get; set; }
        public string Zip { get; set; }
        public string City { get; set; }
        public string Street { get; set; }
        public string CountryCode { get; set; }
        public string Country { get; set; }
        public int CountVisits { get; set; }
        public string CurrentSub { get; set; }
        public string CheckinMessage { get; set; }
        /// <summary>
        /// As with LastVisit, an unset Birthdate is DateTime.MinValue.
        /// </summary>
        public DateTime Birthdate { get; set; }
        public bool HasVirtualFitness { get; set; }
        public string Guid { get; set; }
        public string BackgroundImage { get; set; }
        public int OwnerId { get; set; }
        public string ClubName { get; set; }
        public string ThemeColor { get; set; }
        public string ThemeButtonColor { get; set; }
        public bool SaveInCalendar { get; set; }
        public string UserType { get; set; }
        public string Barcode { get; set; }
        public int Length { get; set; }
        public decimal Weight { get; set; }
        /// <summary>
        /// Nullable, so null can be told apart from a zero credit, unlike UnpaidWebshopBalance,
        /// which defaults to 0.
        /// </summary>
        public decimal? Credit { get; set; }
        public int Points { get; set; }
        public bool EnableMemberPoints { get; set; }
        public int CreditMode { get; set; }
        public int UnreadNotifications { get; set; }
        public bool PushNotifications { get; set; }
        public bool NoEmailWaitingList { get; set; }
        public bool WaitlistEmail { get; set; }
        public string CheckInColor { get; set; }
        public GenderType Gender { get; set; }
        public bool AllowChangeGender { get; set; }
        public bool AllowChangePicture { get; set; }
        public bool AllowChangeDoB { get; set; }
        public bool AllowChangeAddress { get; set; }
        public bool NeedToAgreeTerms { get; set; }
        public string NeedToAgreeTermsMessage { get; set; }
        public bool NeedToCompleteIban { get; set; }
        public bool AllowSendToEgym { get; set; }
        public bool AllowSendToTechnogym { get; set; }
        public string CheckInStatusId { get; set; }
        public string CheckInMultiMessage { get; set; }
        public string CheckInStatus { get; set; }
        public bool IsMaintenanceLogin { get; set; }
        public bool EnableMemberTest { get; set; }
        public bool ShowUnpaidWebshop { get; set; }
        public int UnpaidWebshopCount { get; set; }
        public bool ShowWebShop { get; set; }
        public decimal UnpaidWebshopBalance { get; set; }
        public string MemberProfileTopHtml { get; set; }
        /// <summary>
        /// The HasShowWebMemberToOwn flags are independent bools, all false on a new instance, so
        /// each must be set to true explicitly.
        /// </summary>
        public bool HasShowWebMemberToOwnFullName { get; set; }
        public bool HasShowWebMemberToOwnFullAddress { get; set; }
        public bool HasShowWebMemberToOwnLastVisit { get; set; }
        public bool HasShowWebMemberToOwnMobile { get; set; }
        public bool HasShowWebMemberToOwnTelephone { get; set; }
        public bool HasShowWebMemberToOwnCheckinStatus { get; set; }
        public bool HasShowWebMemberToOwnDOB { get; set; }
        public bool HasShowWebMemberToOwnCountVisits { get; set; }
        public bool HasShowWebMemberToOwnSubscriptions { get; set; }
        public bool HasVisibleDownloadReservationCertificate { get; set; }
        public bool HasVisibleQRCode { get; set; }
        public bool IsVerifiedByItsMe { get; set; }
        public string NationalId { get; set; }
        public bool IsMemberAllowedToSeeOwnExtraFields { get; set; }
        public List<MemberExtraInfoViewModel> ExtraFileds { get; set; }
        /// <summary>
        /// Because it starts as an empty list, callers can add to it or enumerate it without a null
        /// check.
        /// </summary>
        public List<PendingFormModel> PendingForms { get; set; } = new List<PendingFormModel>();
        public General.CommunitySettingsDTO CommunitySettings { get; set; }
    
        public EmployeeAccessRightsDTO AccessRights { get; set; }
        /// <summary>
        /// TasksDone and TasksTotal are separate counts; nothing here keeps TasksDone at or below
        /// TasksTotal.
        /// </summary>
        public int TasksDone { get; set; }
        public int TasksTotal { get; set; }

    }
}
