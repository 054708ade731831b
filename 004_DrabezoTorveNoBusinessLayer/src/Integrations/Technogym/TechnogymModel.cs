/*
 * Plain data-transfer types for a JSON facility-management API, serialized and deserialized with
 * Newtonsoft.Json. Request bodies carry a token, either by inheriting TokenRequest or by
 * implementing ITokenRequest directly. Most responses inherit BaseField, which holds Token,
 * Version, ExpireIn and an Errors list next to a typed Data payload. JsonProperty names fix the
 * camelCase wire names, and Json.NET's case-insensitive matching maps the unattributed response
 * properties. Nested types such as FacilityUserDetails, FacilityData and MembershipData are shared
 * across several responses, so renaming a JSON key affects every endpoint that returns them.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;


namespace Drabezo.TorveNo.BusinessLayer.Integrations.Technogym
{
    /// <summary>
    /// Declares no members; every model in this namespace is a separate top-level type, so nothing
    /// is reached through this class.
    /// </summary>
    public class TechnogymModel
    {
    }

    #region Requests
    /// <summary>
    /// The only request here that carries no token; its three fields are the account credentials,
    /// serialized as apiKey, username and password.
    /// </summary>
    public class AccessIntegrationRequest
    {
        [JsonProperty("apiKey")]
        public string ApiKey { get; set; }

        [JsonProperty("username")]
        public string Username { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }

    /// <summary>
    /// Base of most requests below, so their serialized body always includes a "token" key next to
    /// the derived class's own fields.
    /// </summary>
    public class TokenRequest : ITokenRequest
    {
        [JsonProperty("token")]
        public string Token { get; set; }
    }

    /// <summary>
    /// Implements ITokenRequest directly instead of inheriting TokenRequest, so it declares its own
    /// Token property; keep its JSON name "token" in step with the base class.
    /// </summary>
    public class CreateFacilityUserFromThirdPartyRequest : ITokenRequest
    {
        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }          // expected F / M

        /// <summary>
        /// The key here is "dateOfBirth", while FacilityUserUpdateRequest sends the same kind of
        /// value as "birthDate"; the names differ per endpoint and must not be unified.
        /// </summary>
        [JsonProperty("dateOfBirth")]
        public DateTime? DateOfBirth { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        /// <summary>
        /// With NullValueHandling.Ignore, a null Language drops the "language" key from the body
        /// entirely; the other properties carry no such per-property override.
        /// </summary>
        [JsonProperty("language", NullValueHandling = NullValueHandling.Ignore)]
        public short? Language { get; set; }

        [JsonProperty("token")]
        public string Token { get; set; }
    }

    // Step 4 & replacement: get facility user from permanent token
    // api/V2/{facilityId}/{localeId}/get-facility-user-from-permanent-token
    public class GetFacilityUserFromPermanentTokenRequest : TokenRequest
    {
        [JsonProperty("permanentToken")]
        public string PermanentToken { get; set; }
    }

    // Step 6: get facility user by externalId
    // api/V2/{facilityId}/{localeId}/get-facility-user-by-external-id
    public class GetFacilityUserByExternalIdRequest : TokenRequest
    {
        [JsonProperty("externalId")]
        public string ExternalId { get; set; }
    }

    /// <summary>
    /// POST /api/V2/{facilityId}/vapi/facility-user/updatePicture
    /// </summary>
    public class FacilityUserUpdatePictureRequest : TokenRequest
    {
        /// <summary>
        /// DeletePicture and PictureContent share one request, so a single type covers both
        /// removing and replacing the picture.
        /// </summary>
        [JsonProperty("deletePicture", NullValueHandling = NullValueHandling.Ignore)]
        public bool DeletePicture { get; set; }

        /// <summary>Base64 encoded file (for update)</summary>
        [JsonProperty("pictureContent")]
        public string PictureContent { get; set; }
    }

    /// <summary>
    /// Inherits the token from TokenRequest; all profile fields are nullable strings or nullable
    /// dates, and only LanguageId is marked to be left out when null.
    /// </summary>
    public class FacilityUserUpdateRequest : TokenRequest
    {
        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; }

        [JsonProperty("birthDate")]
        public DateTime? BirthDate { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("mobilePhoneNumber")]
        public string MobilePhoneNumber { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        /// <summary>
        /// Named "languageId" here but "language" in the create request; a null value omits the key
        /// rather than sending null.
        /// </summary>
        [JsonProperty("languageId", NullValueHandling = NullValueHandling.Ignore)]
        public short? LanguageId { get; set; }
    }

    /// <summary>
    /// Operation is a free string and every date plus NoExpiration is nullable, so a caller can
    /// send only the parts that apply to the chosen operation.
    /// </summary>
    public class SaveMembershipRequest : TokenRequest
    {
        [JsonProperty("operation")]
        public string Operation { get; set; }


        [JsonProperty("memberSince")]
        public DateTime? MemberSince { get; set; }

        [JsonProperty("startOn")]
        public DateTime? StartOn { get; set; }

        [JsonProperty("expiresOn")]
        public DateTime? ExpiresOn { get; set; }

        [JsonProperty("noExpiration")]
        public bool? NoExpiration { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }
    }



    /// <summary>
    /// api/V2/{facilityId}/{localeId}/visit
    /// </summary>
    public class VisitRequest : TokenRequest
    {
        /// <summary>
        /// Non-nullable, so an unset VisitDate is serialized as DateTimeOffset.MinValue rather than
        /// left out; DateTimeOffset keeps the offset in the ISO string.
        /// </summary>
        [JsonProperty("visitDate")]
        public DateTimeOffset VisitDate { get; set; }
    }
    
       // =====================================================
    // 1) Retrieve facility groups
    // V2 /api/V2/{facilityId}/{localeId}/retrieve-facility-groups
    // =====================================================
    public class GroupsRequest : TokenRequest
    {
        [JsonProperty("onlyAvailable")]
        public bool OnlyAvailable { get; set; } // false = tutti, true = solo disponibili
    }

    // =====================================================
    // 2) Create a group
    // V2 /api/V2/{facilityId}/{localeId}/create-group
    // =====================================================
    public class CreateGroupRequest : TokenRequest
    {
        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("isAvailable")]
        public bool IsAvailable { get; set; }
    }

    // =====================================================
    // 3) Update a facility user groups
    // V2 /api/V2/{facilityId}/{localeId}/update-facility-user-groups
    // =====================================================
    public class FacilityUserUpdateGroupsRequest : TokenRequest
    {
        [JsonProperty("groups")]
        public List<int> Groups { get; set; }  // ID dei gruppi già esistenti
    }
    
    
    /// <summary>
    /// api/V2/{facilityId}/{localeId}/checkout
    /// </summary>
    public class CheckoutRequest : TokenRequest
    {
        /// <summary>
        /// Nullable, unlike VisitRequest.VisitDate, so a checkout can be sent without a date.
        /// </summary>
        [JsonProperty("checkoutDate")]
        public DateTimeOffset? CheckoutDate { get; set; }
    }
    #endregion

    #region Responses

    /// <summary>
    /// Generic error shape with an untyped Data; with no JsonProperty attributes, "data" and
    /// "errors" bind through Json.NET's case-insensitive name matching.
    /// </summary>
    public class TechnoGymErrorEnvelope
    {
        public object Data { get; set; }
        public List<TechnoGymError> Errors { get; set; }
    }
    /// <summary>
    /// Lower-case property names match the JSON keys directly; errorMessage and message are
    /// separate fields, so either may be filled.
    /// </summary>
    public class TechnoGymError
    { 
            public string field { get; set; }
            public string type { get; set; }
            public string details { get; set; }
            public string errorMessage { get; set; }
            public string message { get; set; }
        }



    /// <summary>
    /// Common base of the typed responses: each derived class only adds a Data property, and Errors
    /// sits beside it, so a caller can check Errors before reading Data.
    /// </summary>
    public class BaseField
    {
        public string Token { get; set; }
        public string Version { get; set; }
        /// <summary>
        /// An int, so a missing key leaves 0 and a non-integer value fails deserialization.
        /// </summary>
        public int ExpireIn { get; set; }

        public List<TechnoGymError> Errors { get; set; }
    }




    /// <summary>
    /// Data groups the facilities list, the user context and the credential id returned for the
    /// credentials in AccessIntegrationRequest.
    /// </summary>
    public class AccessIntegrationResponse : BaseField
    {
        public AccessIntegrationData Data { get; set; }
    }

    public class AccessIntegrationData
    {
        public List<FacilityInfo> Facilities { get; set; }
        public bool AccountConfirmed { get; set; }
        public UserContextInfo UserContext { get; set; }
        public string Result { get; set; }
        /// <summary>
        /// A string here, while UserContextInfo.CredentialId is a Guid; the two are bound
        /// independently.
        /// </summary>
        public string CredentialId { get; set; }
    }

    public class FacilityInfo
    {
        public Guid Id { get; set; }
        public string Url { get; set; }
        public string Name { get; set; }
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public int LanguageId { get; set; }
        public bool IsChain { get; set; }
        public int CustomerLogicalId { get; set; }
        public bool Virtual { get; set; }
        public bool HasWellnessSystem { get; set; }
        public bool IsMyTrainer { get; set; }
        public string LogoUrl { get; set; }
        public bool IsDemo { get; set; }
    }

    public class UserContextInfo
    {
        public Guid Id { get; set; }
        public string AccountUsername { get; set; }
        public Guid CredentialId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string NickName { get; set; }
        /// <summary>
        /// Non-nullable DateTime: an absent key leaves default(DateTime), and an explicit JSON null
        /// cannot be converted by Json.NET.
        /// </summary>
        public DateTime BirthDate { get; set; }
        public string Gender { get; set; }     // M/F
        public int CountryId { get; set; }
        public string Email { get; set; }
        public int LanguageId { get; set; }
        public int TimeZoneId { get; set; }
        public string MeasurementSystem { get; set; }
        public string ExpenditureUnitOfMeasure { get; set; }
        public string DefaultCulture { get; set; }
        public string TimeZoneWindowsId { get; set; }
        public string DisplayBirthDate { get; set; }
        public int Age { get; set; }
        public string PictureUrl { get; set; }
        public string ThumbPictureUrl { get; set; }
        public string UserCultureInfo { get; set; }
        public bool IsEmailValid { get; set; }
        public bool CanBeMultipleUser { get; set; }
        public DateTimeOffset ModifiedOn { get; set; }
        public DateTimeOffset CreatedOn { get; set; }
        public DateTimeOffset CloudCreationDate { get; set; }
        public bool HasTgsData { get; set; }
    }

    // response di create-facility-user
    public class CreateFacilityUserFromThirdPartyResponse : BaseField
    {
        public CreateFacilityUserData Data { get; set; }
    }

    /// <summary>
    /// Result is a string, and only FacilityUserId among the ids is nullable, so callers test it
    /// with HasValue; UserId falls back to Guid.Empty when the key is absent.
    /// </summary>
    public class CreateFacilityUserData
    {
        [JsonProperty("result")]
        public string Result { get; set; }

        [JsonProperty("userId")]
        public Guid UserId { get; set; }

        [JsonProperty("facilityUserId")]
        public Guid? FacilityUserId { get; set; }

        [JsonProperty("permanentToken")]
        public string PermanentToken { get; set; }

        /// <summary>
        /// A list of candidate existing users; it stays null when the key is missing, so check for
        /// null before iterating.
        /// </summary>
        [JsonProperty("matchingUsers")]
        public List<MatchingUserItem> MatchingUsers { get; set; }
    }

    /// <summary>
    /// Uses public fields rather than properties; Json.NET binds fields through the same
    /// JsonProperty attributes, so the wire names still apply.
    /// </summary>
    public class MatchingUserItem
    {
        [JsonProperty("userId")]
        public Guid UserId;

        [JsonProperty("firstName")]
        public string FirstName;

        [JsonProperty("lastName")]
        public string LastName;

        [JsonProperty("email")]
        public string Email;

        [JsonProperty("gender")]
        public string Gender;

        [JsonProperty("birthDate")]
        public DateTime BirthDate;

        [JsonProperty("accountUsername")]
        public string AccountUsername;
    }

    /// <summary>
    /// Does not inherit BaseField, so it reads facilityUserId from the top level of the JSON and
    /// has no Errors list or Data wrapper.
    /// </summary>
    public class GetFacilityUserFromPermanentTokenResponse
    {
        [JsonProperty("facilityUserId")]
        public Guid? FacilityUserId { get; set; }
    }

    public class GetFacilityUserByExternalIdResponse : BaseField
    {
        public GetFacilityUserByExternalIdData Data { get; set; }
    }

    /// <summary>
    /// Both ids are nullable, so an absent or null key yields null rather than Guid.Empty, and each
    /// one can be tested separately.
    /// </summary>
    public class GetFacilityUserByExternalIdData
    {
        [JsonProperty("userId")]
        public Guid? UserId { get; set; }

        [JsonProperty("facilityUserId")]
        public Guid? FacilityUserId { get; set; }
    }



    /// <summary>
    /// Nested as FacilityUserDetails.User; its Id is the user's own id, distinct from the
    /// facility-user Id on the enclosing object.
    /// </summary>
    public class TechnogymUser
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("firstName")]
        public string FirstName { get; set; }

        [JsonProperty("lastName")]
        public string LastName { get; set; }

        [JsonProperty("nickName")]
        public string NickName { get; set; }

        [JsonProperty("birthDate")]
        public DateTime BirthDate { get; set; }

        [JsonProperty("gender")]
        public string Gender { get; set; } // F / M

        [JsonProperty("address1")]
        public string Address1 { get; set; }

        [JsonProperty("zipCode")]
        public string ZipCode { get; set; }

        [JsonProperty("city")]
        public string City { get; set; }

        [JsonProperty("stateProvince")]
        public string StateProvince { get; set; }

        [JsonProperty("countryId")]
        public int CountryId { get; set; }

        [JsonProperty("email")]
        public string Email { get; set; }

        [JsonProperty("phoneNumber")]
        public string PhoneNumber { get; set; }

        [JsonProperty("mobilePhoneNumber")]
        public string MobilePhoneNumber { get; set; }

        [JsonProperty("languageId")]
        public int LanguageId { get; set; }

        [JsonProperty("timeZoneId")]
        public int TimeZoneId { get; set; }

        [JsonProperty("measurementSystem")]
        public string MeasurementSystem { get; set; }

        [JsonProperty("expenditureUnitOfMeasure")]
        public string ExpenditureUnitOfMeasure { get; set; }

        [JsonProperty("defaultCulture")]
        public string DefaultCulture { get; set; }

        [JsonProperty("timeZoneWindowsId")]
        public string TimeZoneWindowsId { get; set; }

        [JsonProperty("displayBirthDate")]
        public string DisplayBirthDate { get; set; }

        [JsonProperty("age")]
        public int Age { get; set; }

        [JsonProperty("userCultureInfo")]
        public string UserCultureInfo { get; set; }

        [JsonProperty("isEmailValid")]
        public bool IsEmailValid { get; set; }

        [JsonProperty("canBeMultipleUser")]
        public bool CanBeMultipleUser { get; set; }

        [JsonProperty("modifiedOn")]
        public DateTimeOffset ModifiedOn { get; set; }

        [JsonProperty("createdOn")]
        public DateTimeOffset CreatedOn { get; set; }

        [JsonProperty("cloudCreationDate")]
        public DateTimeOffset CloudCreationDate { get; set; }

        [JsonProperty("hasTgsData")]
        public bool HasTgsData { get; set; }
    }

    /// <summary>
    /// Dettagli completi dell'utente di facility restituiti dall'API.
    /// </summary>
    public class FacilityUserDetails
    {
        /// <summary>
        /// The facility-user record id, the same kind of value that SearchFacilityUserItem.Id
        /// holds, not the nested User.Id.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("user")]
        public TechnogymUser User { get; set; }

        [JsonProperty("facilityId")]
        public Guid FacilityId { get; set; }

        [JsonProperty("facilityData")]
        public FacilityData FacilityData { get; set; }

        [JsonProperty("createdOn")]
        public DateTimeOffset CreatedOn { get; set; }

        /// <summary>
        /// A plain DateTime, while the other timestamps on this type are DateTimeOffset, so any
        /// offset in the JSON value is not kept here.
        /// </summary>
        [JsonProperty("joinedOn")]
        public DateTime JoinedOn { get; set; }

        [JsonProperty("dorLevel")]
        public string DorLevel { get; set; }

        [JsonProperty("lastUpdateDate")]
        public DateTimeOffset LastUpdateDate { get; set; }

        [JsonProperty("canModifyEmail")]
        public bool CanModifyEmail { get; set; }

        [JsonProperty("isInFacility")]
        public bool IsInFacility { get; set; }

        [JsonProperty("leadCreationDate")]
        public DateTimeOffset LeadCreationDate { get; set; }

        [JsonProperty("externalId")]
        public string ExternalId { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }   // Active / Inactive / Frozen

        [JsonProperty("hasExternalId")]
        public bool HasExternalId { get; set; }

        [JsonProperty("isNew")]
        public bool IsNew { get; set; }

        [JsonProperty("tasksToDo")]
        public int TasksToDo { get; set; }   

        /// <summary>
        /// Uses the same GroupItem type as the group endpoints, so group ids here are ints that can
        /// be passed back in FacilityUserUpdateGroupsRequest.Groups.
        /// </summary>
        [JsonProperty("groups")]
        public List<GroupItem> Groups { get; set; }
    }
    
    // =====================================================
    // MODELS
    // =====================================================
    public class GroupItem
    {
        [JsonProperty("id")]
        public int Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("isAvailable")]
        public bool IsAvailable { get; set; }
    }

    // Response con lista di gruppi
    public class GroupsResponse : BaseField
    {
        /// <summary>
        /// Data is a bare JSON array of groups here, while CreateGroupResponse carries a single
        /// group object.
        /// </summary>
        public List<GroupItem> Data { get; set; }
    }

    // Response per create-group
    public class CreateGroupResponse : BaseField
    {
        /// <summary>
        /// Returns the created group, including the int Id needed later for
        /// FacilityUserUpdateGroupsRequest.
        /// </summary>
        public GroupItem Data { get; set; }
    }


    /// <summary>
    /// Response generico per endpoints che restituiscono un FacilityUserDetails.
    /// </summary>
    public class FacilityUserResponse : BaseField
    {
        /// <summary>
        /// Shared by every endpoint whose data is a full FacilityUserDetails, so a change to that
        /// type changes all of them.
        /// </summary>
        public FacilityUserDetails Data { get; set; }
    }

    /// <summary>
    /// Reached through FacilityUserDetails.FacilityData; Membership stays null when the key is
    /// missing.
    /// </summary>
    public class FacilityData
    {
        [JsonProperty("notes")]
        public string Notes { get; set; }

        [JsonProperty("membership")]
        public MembershipData Membership { get; set; }
    }

    public class MembershipData
    {
        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("statusDescription")]
        public string StatusDescription { get; set; }

        [JsonProperty("expiresOn")]
        public DateTime? ExpiresOn { get; set; }

        /// <summary>
        /// MemberSince is non-nullable while ExpiresOn is nullable, so a missing expiry reads as
        /// null but a missing start date reads as default(DateTime).
        /// </summary>
        [JsonProperty("memberSince")]
        public DateTime MemberSince { get; set; }

        [JsonProperty("boughtInFacilityName")]
        public string BoughtInFacilityName { get; set; }

        [JsonProperty("boughtInFacilityId")]
        public Guid BoughtInFacilityId { get; set; }
        [JsonProperty("description")]
        public string Description { get; set; }

    }




    /// <summary>
    /// Response standard per endpoint con Data { "done": true }
    /// </summary>
    public class DoneResponse : BaseField
    {
        /// <summary>
        /// Data wraps an object with a single "done" flag; compare SaveMembershipResponse, whose
        /// data is the bool itself.
        /// </summary>
        [JsonProperty("data")]
        public DoneData Data { get; set; }
    }

    public class SaveMembershipResponse : BaseField
    {
        /// <summary>
        /// Binds "data" straight to a bool, so the payload must be a JSON boolean and not an object
        /// such as DoneData.
        /// </summary>
        [JsonProperty("data")]
        public bool Data { get; set; }
    }

    public class DoneData
    {
        [JsonProperty("done")]
        public bool Done { get; set; }
    }

    #region SearchFacilityUsers

    /// <summary>
    /// Has no JsonProperty attributes, so its serialized key names come from the C# names and
    /// whatever naming the serializer settings apply; it implements ITokenRequest directly instead
    /// of inheriting TokenRequest.
    /// </summary>
    public class SearchFacilityUsersRequest : ITokenRequest
    {
        /// <summary>
        /// MembersKind and SortField are sent as plain ints, and From and To are the two int bounds
        /// of the requested range of results.
        /// </summary>
        public int MembersKind { get; set; }
        public int SortField { get; set; }
        public int From { get; set; }
        public int To { get; set; }

        public string Token { get; set; }
        public string TextFilter { get; set; }
    }

    /// <summary>
    /// Response di search-facility-users
    /// </summary>
    public class SearchFacilityUsersResponse : BaseField
    {
        /// <summary>
        /// Items holds the returned page, and TotalResults is a separate count that can differ from
        /// Items.Count.
        /// </summary>
        public SearchFacilityUsersData Data { get; set; }
    }

    public class SearchFacilityUsersData
    {
        public List<SearchFacilityUserItem> Items { get; set; }
        public int TotalResults { get; set; }
    }

    public class SearchFacilityUserItem
    {
        /// <summary>
        /// Same kind of id as FacilityUserDetails.Id, while UserId is the underlying user's id;
        /// don't swap them when calling endpoints keyed by either one.
        /// </summary>
        public Guid Id { get; set; }            // facilityUserId
        public Guid UserId { get; set; }

        public string FullName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }

        public string ExternalId { get; set; }
        public string Status { get; set; }
    }

    #endregion
    #endregion
}
