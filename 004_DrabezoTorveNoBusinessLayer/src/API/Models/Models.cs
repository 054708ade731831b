/*
 * Defines the data shapes the API layer exchanges for members, reservations, subscriptions,
 * schemes, exercises, push notifications and club HTML pages; most are plain property bags with
 * defaults. Html, MemberSchemeModel and SchemeExerciseDTModel hold the logic, building themselves
 * from business-layer objects passed to their constructors. Html gzips and base64-encodes its text
 * fields as they are set, keeps the raw HTML separately, and turns an icon path into an ImageInfo.
 * SchemeExerciseDTModel flattens eight numbered set, weight and repeat slots into parallel lists
 * and builds translated repeat texts for the member or language given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.API.Helpers;

namespace Drabezo.TorveNo.BusinessLayer.API.Models;

/// <summary>
/// As a struct, assigning or passing an instance copies its fields, so setting a property on a copy
/// leaves the original unchanged.
/// </summary>
public struct GroupReservationEmployeeModel
{
    public int Id { get; set; }
    public string SpotNumber { get; set; }
    public string FullName { get; set; }
    public int MemberId { get; set; }
    public string Description { get; set; }
    public string BookingStatus { get; set; }
    public CalendarItemModel CalendarItem { get; set; }
    public bool IsWaitingListReservation { get; set; }

    public string Message { get; set; }
    public bool Cancelled { get; set; }
    public bool Present { get; set; }
    public ImageInfo Picture { get; set; }
    public int Quantity { get; set; }
    public string AskReturnCancellation { get; set; }
    public string CancelVisitsText { get; set; }
    public string Duration { get; set; }

    public DateTime BookedOn { get; set; }
    public int? PopupId { get; set; }
    public string PopupAnswer { get; set; }
    public string PictureUrl { get; set; }
}

/// <summary>
/// Also a struct, so each list entry or variable holds its own copy of these values.
/// </summary>
public struct GroupReservationModelMember
{
    public string FullName { get; set; }

    public bool IsWaitingListReservation { get; set; }
    public int WaitingListSequence { get; set; }

    public int MemberId { get; set; }

    public ImageInfo Picture { get; set; }
    public string PictureUrl { get; set; }
}

/// <summary>
/// Keeps Title, Description and Content in encoded form in private fields; Content is also kept
/// unencoded in _rawcontent, which HTMLContent exposes.
/// </summary>
public class Html
{
    private string _content;
    private string _description;
    private string _title;
    private string _rawcontent;

    public Html()
    {
    }

    /// <summary>
    /// Copies a business-layer Html record; the HTML is stored twice, once through the Content
    /// setter (gzip plus base64) and once unchanged in _rawcontent, so HTMLContent returns the
    /// original markup.
    /// </summary>
    public Html(Drabezo.TorveNo.BusinessLayer.Html htmlRaw)
    {
        Description = htmlRaw.Description;
        Content = htmlRaw.HTML;
        _rawcontent = htmlRaw.HTML;

        IconUrl = htmlRaw.Icon;
        Title = htmlRaw.Title;
        Id = htmlRaw.HtmlId;
        LanguageId = htmlRaw.LanguageId;
    }

    public string LanguageId { get; set; }
    public string Id { get; set; }
    public bool AppFavorite { get; set; }
    /// <summary>
    /// Set only through the write-only IconUrl property, which is why the setter is private.
    /// </summary>
    public ImageInfo Icon { get; private set; }

    /// <summary>
    /// Has no getter; assigning a path rebuilds Icon, and a null or whitespace path sets Icon to
    /// null.
    /// </summary>
    public string IconUrl
    {
        set => Icon = ToRestApiUrl(value);
    }

    /// <summary>
    /// Builds a query string that puts the fixed type "club_about_extra" and the given path in
    /// data, with png format, plus a hash of the path's bytes in the system default encoding;
    /// returns null for null, empty or whitespace input.
    /// </summary>
    private ImageInfo ToRestApiUrl(string url)
    {
        if (string.IsNullOrWhiteSpace(url))
        {
            return null;
        }

        return new ImageInfo
        {
            Url = string.Format("type={0}&data={1}&format=png", "club_about_extra", url),
            HashSha1 = ClubUtilities.Hash(System.Text.Encoding.Default.GetBytes(url))
        };
    }

    /// <summary>
    /// Each setter runs the value through Compress, so the private field holds base64 text of
    /// gzipped bytes, or "" when the value was blank.
    /// </summary>
    public string Title { get => Decompress(_title); set => _title = Compress(value); }
    public string Description { get => Decompress(_description); set => _description = Compress(value); }
    public string Content { get => Decompress(_content); set => _content = Compress(value); }

    public string HTMLContent { get => _rawcontent; set => _rawcontent = value; }

    /// <summary>
    /// Returns "" for null, empty or whitespace text; otherwise gzips the bytes of the text in the
    /// system default encoding and base64-encodes the result.
    /// </summary>
    private string Compress(string data)
    {
        if (string.IsNullOrWhiteSpace(data))
        {
            return "";
        }

        using (var outStream = new System.IO.MemoryStream())
        {
            using (var zip = new System.IO.Compression.GZipStream(outStream, System.IO.Compression.CompressionMode.Compress))
            {
                var inBuffer = System.Text.Encoding.Default.GetBytes(data);
                zip.Write(inBuffer, 0, inBuffer.Length);
                // Closing the gzip stream flushes its remaining data and footer into outStream;
                // reading outStream.ToArray() before this would return incomplete gzip data.
                zip.Close();
                return Convert.ToBase64String(outStream.ToArray());
            }
        }
    }

    private string Decompress(string data)
    {
        return data;
    }
}

/// <summary>
/// A struct pairing a language identifier with its display text.
/// </summary>
public struct LanguageEntry
{
    public string Id { get; set; }
    public string Description { get; set; }
}

/// <summary>
/// Integer fields default to -1 and strings to "", so an unset value can be told apart from a real
/// 0 or a real value; Ref, Token, Infos, Picture and the list fields stay null until set.
/// </summary>
public class MemberPostModel
{
    public int MemberId { get; set; } = -1;
    public string FirstName { get; set; } = "";
    public string LastName { get; set; } = "";
    public string AddressLine { get; set; } = "";
    public string City { get; set; } = "";
    public string Zip { get; set; } = "";

    public string Email { get; set; } = "";
    public string Mobile { get; set; } = "";
    public string DOB { get; set; } = "";
    public string IBAN { get; set; } = "";
    public string BIC { get; set; } = "";
    public string Note { get; set; } = "";
    public string LanguageId { get; set; } = "";
    public string TelephoneNo { get; set; } = "";
    public string Barcode { get; set; } = "";
    public string Gender { get; set; } = "";

    public int OwnerId { get; set; } = -1;
    public int StatusId { get; set; } = -1;
    public int NewsLetter { get; set; } = -1;
    /// <summary>
    /// Nullable, yet it still starts at -1 rather than null.
    /// </summary>
    public int? Points { get; set; } = -1;
    public string CountryCode { get; set; } = "";
    public string Ref { get; set; }

    /// <summary>
    /// Defaults to -1 like the other unset numeric fields.
    /// </summary>
    public long NationalId { get; set; } = -1;
    public string Password { get; set; } = "";

    public string Token { get; set; }

    public List<string> Infos { get; set; }

    public byte[] Picture { get; set; }

    public WebView.WebPageType? WebViewType { get; set; }

    public int? WebViewId { get; set; }

    public int Version { get; set; }

    public string ImageUrl { get; set; }

    /// <summary>
    /// this is to identify if this parent signup himself
    /// </summary>
    public bool IsRegisterByItsMe { get; set; }

    public bool AgreeTerms { get; set; }
    /// <summary>
    /// Holds further registrations of the same shape, so one post can carry nested child sign-ups.
    /// </summary>
    public List<MemberPostModel> ChildRegistrations { get; set; }
}

/// <summary>
/// MemberId defaults to -1 and Email, UID and Function to "", while Token stays null and
/// CurrentClubId is 0 until set.
/// </summary>
public class MemberGetModel
{
    public int MemberId { get; set; } = -1;
    public string Email { get; set; } = "";
    public string UID { get; set; } = "";
    public string Token { get; set; }
    public string Function { get; set; } = "";
    public int CurrentClubId { get; set; }
}

/// <summary>
/// PageNumber starts at 0 and PageSize at 10 unless the caller sets them.
/// </summary>
public class MembersFilterModel
{
    public string Search { get; set; } = "";
    public int ClubId { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; } = 10;
}

public class ForgotPasswordDT
{
    public string Id { get; set; }
    public string deviceId { get; set; }
}

/// <summary>
/// Data is typed as a list of GetMemberResultApp whatever T is given; the other fields carry paging
/// counts.
/// </summary>
public class SearchPagedResponseModel<T>
{
    public List<GetMemberResultApp> Data { get; set; }
    public int PageNumber { get; set; }
    public int PageSize { get; set; }
    public int TotalRecords { get; set; }
    public int TotalPages { get; set; }
}

/// <summary>
/// A request to book a calendar item: BookingType starts as Undefined and BookedPlaces at 1, so a
/// request that sets neither books one place of undefined type.
/// </summary>
public class MemberReservationModel
{
    public int CalendarItemId { get; set; }
    public BookingType BookingType { get; set; } = BookingType.Undefined;
    public int BookedPlaces { get; set; } = 1;
    public int? PopupId { get; set; }
    public string PopupAnswer { get; set; } = "";

    public int? FirstMemberId { get; set; }

    /// <summary>
    /// Together with FirstMemberId, lets one request name several members to book for.
    /// </summary>
    public List<int> OtherMemberIds { get; set; }

    public int? PriceId { get; set; }

    /// <summary>
    /// Per-price counts as an alternative to the single PriceId.
    /// </summary>
    public List<Models.BookingWizard.BookingWizardPriceCountDT> PriceCounts { get; set; }

    ///Pay Per Use first booking amount payment
    public decimal? PPUAmount { get; set; }

    /// <summary>
    /// So we know what kind of reservation is made
    /// </summary>
    public bool HasMobileAppRequest { get; set; }

    public string Source { get; set; }

    public bool HasWidgetRequest { get; set; }

    /// <summary>
    /// Nullable, so requests without a group identifier leave it null.
    /// </summary>
    public Guid? BookingGroupId { get; set; }

    /// <summary>
    /// AppResourceid
    /// </summary>
    public int? SpotElementId { get; set; }

    /// <summary>
    /// When using webshop, check  if  the promocode is still there (could have been removed)
    /// </summary>
    public string PromoCode { get; set; }
}

/// <summary>
/// Amounts for a promo-code check on a reservation, with text versions of the discount and the
/// amount to pay for display.
/// </summary>
public class ReservationPromoCodeCheckResultDT
{
    public int ActionId { get; set; }
    public string PromoCode { get; set; }
    public string Description { get; set; }
    public decimal Amount { get; set; }
    public decimal Discount { get; set; }
    public decimal TransactionCost { get; set; }
    public decimal AmountToPay { get; set; }
    public string DiscountText { get; set; }
    public string AmountToPayText { get; set; }
}

/// <summary>
/// FromElementId is nullable, so a request need not name an element to move from.
/// </summary>
public class SpotRequestDT
{
    public int ElementId { get; set; }
    public int ReservationId { get; set; }
    public int? FromElementId { get; set; }
    public bool Blocked { get; set; }
}

/// <summary>
/// RefundType defaults to 1 when the caller does not set it.
/// </summary>
public class CancelReservationRequestDT
{
    public int ReservationId { get; set; }
    public int RefundType { get; set; } = 1;
}

/// <summary>
/// Carries both a place count and a quantity for a partial cancellation of one reservation.
/// </summary>
public class CancelReservationPlacesRequestDT
{
    public int ReservationId { get; set; }
    public int Places { get; set; }
    public int Quantity { get; set; }
}

/// <summary>
/// Paged request: Limit defaults to 100 and Offset to 0, so an unset request asks for the first 100
/// rows.
/// </summary>
public class MemberReservationsGetRequestDT
{
    public int Limit { get; set; } = 100;
    public int Offset { get; set; }

    /// <summary>
    /// If -1 then log on memberid will be used
    /// </summary>
    public int MemberId { get; set; } = -1;

    public bool ShowAll { get; set; }
}

/// <summary>
/// Same 100-row default page as the member-only request, with -1 as the default calendar item id.
/// </summary>
public class MemberAndCalendarItemReservationsGetRequestDT
{
    public int Limit { get; set; } = 100;
    public int Offset { get; set; }

    /// <summary>
    /// If -1 None
    /// </summary>
    public int CalendarItemId { get; set; } = -1;
}

/// <summary>
/// Model defaults to "MEMBERSCHEME" and CoverUrl and Status to ""; the scheme constructor never
/// sets CoverUrl, Status, DayCount, ExerciseCount, Archived, WeekTarget or
/// EstimatedMinutesPerSession, so those keep their defaults unless set afterwards.
/// </summary>
public class MemberSchemeModel
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Note { get; set; }
    public DateTime ValidTo { get; set; }
    /// <summary>
    /// Despite its name it holds the scheme's integer level, copied from scheme.Level.
    /// </summary>
    public int LevelStr { get; set; }
    public int TemplateId { get; set; }
    public int GroupId { get; set; }
    public int DurationMinutes { get; set; }
    public string BackgroundImgUrl { get; set; }
    public string CoverUrl { get; set; } = "";

    public bool ReadOnly { get; set; }

    public int? EmployeeId { get; set; }

    public string Model { get; set; } = "MEMBERSCHEME";

    public int Weeks { get; set; }
    public string Progression { get; set; }
    public string Status { get; set; } = "";
    public DateTime ValidFrom { get; set; }
    public int DayCount { get; set; }
    public int ExerciseCount { get; set; }
    public bool Archived { get; set; }

    public int WeekTarget { get; set; }
    public int EstimatedMinutesPerSession { get; set; }

    /// <summary>
    /// A null scheme leaves every property at its default instead of throwing; otherwise fields are
    /// copied, TemplateId is the integer value of the layout type, and Weeks comes from
    /// ProgramWeeks.
    /// </summary>
    public MemberSchemeModel(MemberScheme scheme, bool readOnly)
    {
        if (scheme != null)
        {
            Id = scheme.Id;
            Title = scheme.Description;

            TemplateId = (int)scheme.SchemeLayoutType;
            LevelStr = scheme.Level;

            // With no valid-until date the scheme is treated as open-ended and ValidTo becomes
            // DateTime.MaxValue.
            ValidTo = scheme.HasValidUntil ? scheme.ValidUntil : DateTime.MaxValue;
            Note = scheme.Note;
            GroupId = scheme.GroupId;
            DurationMinutes = scheme.DurationMinutes;
            // The null-conditional leaves BackgroundImgUrl null when the scheme has no group.
            BackgroundImgUrl = scheme.SchemeGroup?.ImageUrl;
            ReadOnly = readOnly;
            EmployeeId = scheme.EmployeeId;

            Weeks = ProgramWeeks(scheme);
            Progression = scheme.Progression;
            ValidFrom = scheme.ValidFrom;
        }
    }

    public MemberSchemeModel()
    {
    }

    /// computes the weeks between the valid-from and valid-until dates, rounded up to at least one week
    public static int ProgramWeeks(MemberScheme aScheme)
    {
        // Uses only the date parts. Example: valid-until 10 days after valid-from gives 10 / 7 =
        // 1.43, rounded up to 2 weeks; exactly 7 days gives 1. With no valid-until date, or one
        // not later than valid-from, the stored Weeks value is returned unchanged.
        if (aScheme.HasValidUntil && aScheme.ValidUntil.Date > aScheme.ValidFrom.Date)
        {
            return System.Math.Max(1, (int)Math.Ceiling((aScheme.ValidUntil.Date - aScheme.ValidFrom.Date).TotalDays / 7));
        }

        return aScheme.Weeks;
    }
}

/// <summary>
/// IsNew defaults to true; dates, amounts and visit counts that may be missing are nullable, while
/// BeginDate and Remainder always carry a value.
/// </summary>
public class MemberSubscriptionModel
{
    public int Id { get; set; }
    public int MemberId { get; set; }
    public int SubscriptionId { get; set; }
    public string Token { get; set; }
    public string Description { get; set; }
    public DateTime BeginDate { get; set; }
    public DateTime? EndDate { get; set; }
    public DateTime? AutoExtendEndDate { get; set; }
    public decimal? Amount { get; set; }
    public decimal? ProRata { get; set; }
    public decimal? OptionCost { get; set; }
    public decimal Remainder { get; set; }
    /// <summary>
    /// Starts as true, so a freshly built model counts as new until a caller sets it to false.
    /// </summary>
    public bool IsNew { get; set; } = true;
    public int? PayMethod { get; set; }
    public string Reference { get; set; }
    public string Note { get; set; }
    public int? MaxVisits { get; set; }
    public int? VisitsLeft { get; set; }
    public List<SubOptionModel> Options { get; set; }
    public bool IsOptionChanged { get; set; }
}

/// <summary>
/// Description defaults to ""; Percentage is nullable while Amount always has a value.
/// </summary>
public class SubOptionModel
{
    public int Id { get; set; }
    public int OptionId { get; set; }
    public string Description { get; set; } = "";
    public decimal? Percentage { get; set; }
    public decimal Amount { get; set; }
    public bool HasExclusive { get; set; }
    public decimal Vat { get; set; }
    public int SeqNo { get; set; }
    public bool WebVisible { get; set; }
    public decimal AmountOriginal { get; set; }
}

/// <summary>
/// Bundles the logged-on user's details, parent and child accounts, web and app menus, and club
/// switches into one response.
/// </summary>
public class MemberLoggedOnInfo
{
    public UserModel UserDetails { get; set; }
    public bool HasClubAllowSwitchAccountWeb { get; set; }

    public bool HasParentAccount { get; set; }
    public GetMemberResultApp ParentDetails { get; set; }
    public List<GetMemberResultApp> Childs { get; set; }
    public List<MemberWebMenuDT> MemberWebMenus { get; set; }
    public List<GetMenuModelApp> AppMenus { get; set; }

    public bool CanMakeChildRegistration { get; set; }
    public bool HasClubAllowMemberChildRegistration { get; set; }
    public bool AllowShowClientDisplays { get; set; }

    public Drabezo.TorveNo.BusinessLayer.API.Models.General.CommunitySettingsDTO CommunitySettings { get; set; }
}

/// <summary>
/// Menu entries nest through SubMenus to form a tree.
/// </summary>
public class MemberWebMenuDT
{
    public string Id { get; set; }
    public string Name { get; set; }
    public string Url { get; set; }
    public string Title { get; set; }
    public string Icon { get; set; }
    public List<MemberWebMenuDT> SubMenus { get; set; }
}

public class MemberTestsGetRequestDT
{
    /// <summary>
    /// 1: weight
    /// 2: body
    /// </summary>
    public int TestTypeId { get; set; } = 1;

    /// <summary>
    /// If -1 then log on memberid will be used
    /// </summary>
    public int MemberId { get; set; } = -1;
}

public class NewCountiesModel
{
    public string CountryName { get; set; }
    public string CountryCode { get; set; }
    public string PhonePrefix { get; set; }
    public string FlagImageUrl { get; set; }
    public string CountryNameEN { get; set; }
    public string CountryNameFR { get; set; }
    public string CountryNameNL { get; set; }
    public string CountryNameDE { get; set; }
}

/// <summary>
/// Key name of a parameter resource.
/// </summary>
internal class ParametersResourceKeys
{
    public const string WebVideoServer = "web_video_server";
}

public class PayMethodModel
{
    public int Id { get; set; }
    public string Description { get; set; }
    public int? SequenceNbr { get; set; }
    public bool ShowNote { get; set; }
}

/// <summary>
/// SaveSentItems and Days default to -1, Type to 1 and Payload to "", so unset values are
/// recognisable; EmailId, RefId and OrderId stay null.
/// </summary>
public class PushNotificationDTO
{
    public int MemberId { get; set; }
    public int EmployeeId { get; set; }
    public string Message { get; set; }
    public string Title { get; set; }
    public int? EmailId { get; set; }
    public int SaveSentItems { get; set; } = -1;
    public int? RefId { get; set; } //this wil be ReservationId when CalendarCancellationByMember, ctoId when CTOVisibleAppMemberEmbed
    public int? OrderId { get; set; } //to save in the activity against the proper order
    public int Days { get; set; } = -1;
    public int Type { get; set; } = 1;
    public string Payload { get; set; } = "";
}

public class RoomModel
{
    public int Id { get; set; }
    public string Description { get; set; }
    public int Order { get; set; }
}

/// <summary>
/// Index k of Sets, Weight and Repeats, and of their Has... arrays, holds slot k + 1 of the
/// exercise; RepeatList instead holds only the slots that have repeats, so its indices do not line
/// up with slot numbers.
/// </summary>
public class SchemeExerciseDTModel
{
    public List<string> Repeats { get; set; }
    public List<bool> HasRepeatsArray { get; set; }

    public List<int> Weight { get; set; }
    public List<bool> HasWeightArray { get; set; }

    public List<int> Sets { get; set; }
    public List<bool> HasSetsArray { get; set; }

    public bool HasEndPosition { get; set; }
    public string EndPosition { get; set; }

    public bool HasStartPosition { get; set; }
    public string StartPosition { get; set; }

    public bool HasMovement { get; set; }
    public string Movement { get; set; }

    public int LevelRaw { get; set; }
    public string Description { get; set; }

    public int Id { get; set; }
    public int SequenceId { get; set; }
    public ImageInfo Cover { get; set; }
    public System.Collections.Generic.IEnumerable<ImageInfo> Images { get; set; }
    public bool HasDuration { get; set; }
    public bool HasLevel { get; set; }

    public bool HasSets { get; set; }
    public bool HasWeight { get; set; }
    public bool HasRepeats { get; set; }
    public bool HasRestTime { get; set; }
    public bool HasVideo { get; set; }

    public TimeSpan Duration { get; set; }
    public string Level { get; set; }
    public string Note { get; set; }
    public TimeSpan RestTime { get; set; }
    public string Video { get; set; }

    public int ProgramId { get; set; }
    public int SchemeId { get; set; }

    public List<string> RepeatList { get; set; }
    public int Superset { get; set; }

    /// <summary>
    /// Leaves every list null; only the two building constructors fill them.
    /// </summary>
    public SchemeExerciseDTModel()
    {
    }

    /// <summary>
    /// Builds the model from a member's scheme exercise, translating repeat texts through the
    /// logged-on member; a null exercise leaves all defaults.
    /// </summary>
    public SchemeExerciseDTModel(ConnectedUser _connectUser, MemberSchemeExercise e, Member loggedOnMember, bool withoutImages = false)
    {
        if (e != null)
        {
            Superset = e.Superset;
            ProgramId = e.Program;
            SchemeId = e.MemberSchemeId;

            HasDuration = e.HasDuration;
            HasLevel = e.HasLevel;

            HasSetsArray = new List<bool>();
            Sets = new List<int>();

            HasWeightArray = new List<bool>();
            Weight = new List<int>();

            HasRepeatsArray = new List<bool>();
            Repeats = new List<string>();

            RepeatList = new List<string>();

            // Visits slots 1 to 8, so each of the six parallel lists ends with exactly eight
            // entries; a slot whose flag is off gets 0 or "" to keep positions aligned.
            for (int i = 1; i <= 8; i++)
            {
                bool has = e.get_HasSets(i);
                HasSetsArray.Add(has);
                Sets.Add(has ? e.get_Sets(i) : 0);

                has = e.get_HasWeight(i);
                HasWeightArray.Add(has);
                // The weight is converted to an int, so a fractional weight is rounded here, while
                // the repeat text below uses the unrounded weight.
                Weight.Add(has ? Convert.ToInt32(e.get_Weight(i)) : 0);

                has = e.get_HasRepeats(i);
                HasRepeatsArray.Add(has);
                Repeats.Add(has ? e.get_Repeats(i) : string.Empty);

                // Only slots with repeats add a text line; a slot with repeats but no sets and no
                // weight adds "".
                if (has)
                {
                    string r = "";
                    if (e.get_HasSets(i))
                    {
                        // One set removes the "(s)" marker from the translated text and more sets
                        // replace it with "s", giving singular or plural wording.
                        if (e.get_Sets(i) == 1)
                        {
                            r = loggedOnMember.Translate("lblworkoutrepeats", e.get_Sets(i).ToString(), e.get_Repeats(i).ToString(), "").Replace("(s)", "");
                        }
                        else
                        {
                            r = loggedOnMember.Translate("lblworkoutrepeats", e.get_Sets(i).ToString(), e.get_Repeats(i).ToString(), "").Replace("(s)", "s");
                        }
                    }

                    // A weight of 0 or less adds no weight wording; when sets are off but weight
                    // is on, the line starts with a space.
                    if (e.get_HasWeight(i) && e.get_Weight(i) > 0)
                    {
                        r += " " + loggedOnMember.Translate("lblworkoutwithweight", e.get_Weight(i), "", "");
                    }

                    // Removes every ",00" and ".00", so a weight rendered as "20,00" or "20.00"
                    // reads as "20".
                    r = r.Replace(",00", "").Replace(".00", "");
                    RepeatList.Add(r);
                }
            }

            // Each summary flag is true when at least one of the eight slots has that value, for
            // example sets only in slot 3 still sets HasSets.
            HasSets = HasSetsArray.Any(b => b);
            HasWeight = HasWeightArray.Any(b => b);
            HasRepeats = HasRepeatsArray.Any(b => b);

            HasRestTime = e.HasRestTime;
            // A missing exercise or a blank video string leaves HasVideo false and Video null.
            HasVideo = (e.Exercise != null) && !string.IsNullOrWhiteSpace(e.Exercise.Video);

            if (HasVideo)
            {
                Video = e.Exercise.Video;
            }

            if (HasDuration)
            {
                Duration = e.Duration;
            }

            // LevelRaw keeps the numeric level and Level its localized text; both stay unset when
            // the exercise has no level.
            if (HasLevel)
            {
                LevelRaw = e.Level;
                Level = ExerciseLevelLocalizer.Localize(_connectUser, e.Level);
            }

            if (HasRestTime)
            {
                RestTime = e.RestTime;
            }

            Id = e.ExerciseId;
            SequenceId = e.SequenceNo;

            // Exercise details are copied first so that the attention points serve as the default
            // note.
            if (e.Exercise != null)
            {
                var element = e.Exercise;
                Description = element.Description;
                Movement = element.Movement;
                HasMovement = !string.IsNullOrWhiteSpace(Movement);
                StartPosition = element.StartPosition;
                HasStartPosition = !string.IsNullOrWhiteSpace(StartPosition);
                EndPosition = element.EndPosition;
                HasEndPosition = !string.IsNullOrWhiteSpace(EndPosition);
                Note = element.AttentionPoints;
            }

            // A non-empty note on the scheme exercise replaces the attention points copied above,
            // which is why this step comes after them.
            if (e.Note.Length > 0)
            {
                Note = e.Note;
            }

            // Images are skipped when withoutImages is true or the exercise has no pictures,
            // leaving Cover and Images null.
            if (!withoutImages && e.Exercise?.Pictures != null && e.Exercise.Pictures.Count > 0)
            {
                Cover = e.Exercise.CoverImageInfo;
                // OfType keeps only ExercisePicture items, and the Select is deferred, so the
                // picture list is read each time Images is enumerated rather than here.
                Images = e.Exercise.Pictures.OfType<Drabezo.TorveNo.BusinessLayer.ExercisePicture>().Select(
                    picture => picture.ImageInfo);
            }
        }
    }

    /// <summary>
    /// Same mapping for a template scheme exercise, with translations taken from the connected
    /// user's language resources in the given language instead of from a member.
    /// </summary>
    public SchemeExerciseDTModel(ConnectedUser _connectUser, SchemeExercise e, string languageid, bool withoutImages = false)
    {
        if (e != null)
        {
            Superset = e.Superset;
            ProgramId = e.Program;
            SchemeId = e.SchemeId;
            HasDuration = e.HasDuration;
            HasLevel = e.HasLevel;

            HasSetsArray = new List<bool>();
            Sets = new List<int>();

            HasWeightArray = new List<bool>();
            Weight = new List<int>();

            HasRepeatsArray = new List<bool>();
            Repeats = new List<string>();

            RepeatList = new List<string>();

            // Fills the same eight slot positions with 0 or "" placeholders as the member-based
            // constructor, so both produce lists of equal length.
            for (int i = 1; i <= 8; i++)
            {
                bool has = e.get_HasSets(i);
                HasSetsArray.Add(has);
                Sets.Add(has ? e.get_Sets(i) : 0);

                has = e.get_HasWeight(i);
                HasWeightArray.Add(has);
                Weight.Add(has ? Convert.ToInt32(e.get_Weight(i)) : 0);

                has = e.get_HasRepeats(i);
                HasRepeatsArray.Add(has);
                Repeats.Add(has ? e.get_Repeats(i) : string.Empty);

                if (has)
                {
                    string r = "";
                    if (e.get_HasSets(i))
                    {
                        // The "(s)" marker is dropped for one set and becomes "s" for more, as in
                        // the member-based constructor.
                        if (e.get_Sets(i) == 1)
                        {
                            r = _connectUser.LanguageResources.Translate("lblworkoutrepeats", languageid, e.get_Sets(i).ToString(), e.get_Repeats(i).ToString(), "", "").Replace("(s)", "");
                        }
                        else
                        {
                            r = _connectUser.LanguageResources.Translate("lblworkoutrepeats", languageid, e.get_Sets(i).ToString(), e.get_Repeats(i).ToString(), "", "").Replace("(s)", "s");
                        }
                    }

                    // The weight is passed as its ToString text, and the resulting line is added
                    // without the ",00" and ".00" trimming the member-based constructor applies.
                    if (e.get_HasWeight(i) && e.get_Weight(i) > 0)
                    {
                        r += " " + _connectUser.LanguageResources.Translate("lblworkoutwithweight", languageid, e.get_Weight(i).ToString(), "", "", "");
                    }

                    RepeatList.Add(r);
                }
            }

            // True when any of the eight slots carries a set, weight or repeat value.
            HasSets = HasSetsArray.Any(b => b);
            HasWeight = HasWeightArray.Any(b => b);
            HasRepeats = HasRepeatsArray.Any(b => b);

            HasRestTime = e.HasRestTime;
            HasVideo = (e.Exercise != null) && !string.IsNullOrWhiteSpace(e.Exercise.Video);

            if (HasVideo)
            {
                Video = e.Exercise.Video;
            }

            if (HasDuration)
            {
                Duration = e.Duration;
            }

            if (HasLevel)
            {
                LevelRaw = e.Level;
                Level = ExerciseLevelLocalizer.Localize(_connectUser, e.Level);
            }

            if (HasRestTime)
            {
                RestTime = e.RestTime;
            }

            Id = e.ExerciseId;
            SequenceId = e.SequenceNo;

            if (e.Exercise != null)
            {
                var element = e.Exercise;
                Description = element.Description;
                Movement = element.Movement;
                HasMovement = !string.IsNullOrWhiteSpace(Movement);
                StartPosition = element.StartPosition;
                HasStartPosition = !string.IsNullOrWhiteSpace(StartPosition);
                EndPosition = element.EndPosition;
                HasEndPosition = !string.IsNullOrWhiteSpace(EndPosition);
                Note = element.AttentionPoints;
            }

            // Applied after the exercise's attention points, so a non-empty note here takes
            // precedence.
            if (e.Note.Length > 0)
            {
                Note = e.Note;
            }

            // With withoutImages true or no pictures, Cover and Images remain null; otherwise
            // Images is a deferred projection over the exercise's pictures.
            if (!withoutImages && e.Exercise?.Pictures != null && e.Exercise.Pictures.Count > 0)
            {
                Cover = e.Exercise.CoverImageInfo;
                Images = e.Exercise.Pictures.OfType<Drabezo.TorveNo.BusinessLayer.ExercisePicture>().Select(
                    picture => picture.ImageInfo);
            }
        }
    }
}
