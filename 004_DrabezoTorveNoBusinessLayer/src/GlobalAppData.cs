/*
 * Holds business-layer helpers of three kinds: pricing for booking-wizard places, colour lookups
 * for statuses, and the feed (message board) objects with their likes. BookingWizardCodePlaces
 * takes one ClubAction and the chosen places and asks the action for the total discount once.
 * PlacePrice then turns each full price into a discounted price, and for fixed-amount actions it
 * draws on a running budget, so the order of calls matters. Colors maps enums to System.Drawing
 * colours or hex strings. Feed wraps one typed STFEED row and loads child feeds, comment count and
 * likes on first use; FeedFactory inserts rows, FeedLikes builds items from a table, and
 * FeedLoader fills feeds and likes through one stored procedure.
 */
using System;
using System.Threading;
using System.Collections.Generic;


using System.Drawing;
using System.Linq;
using System.Data;
using System.Data.Common;

using Microsoft.Data.SqlClient;

using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Azure.Identity;
using Microsoft.Graph;
using Microsoft.Graph.Models;


using Drabezo.TorveNo.DataLayer;

using System.Web;
using Microsoft.AspNetCore.WebUtilities;

namespace Drabezo.TorveNo.BusinessLayer {
  /// <summary>
  /// Regel in een verkoopactie-invoer (sleutel, artikel, prijs en aantal).
  /// </summary>
  public sealed class ActionLineInput {
    public int Key { get; set; }
    public int ItemId { get; set; }
    public decimal UnitPrice { get; set; }
    public int Quantity { get; set; }
  }

  /// <summary>Plaats die de wizard koos: verkoopsleutel ('Rn.m', 'An.m' of 'S'), volle prijs en verzameling.</summary>
  public sealed class BookingWizardPlace {
    /// <summary>
    /// Every free place shares this one key, so several free places collapse into a single entry in
    /// BookingWizardCodePlaces' key set and Covers cannot tell them apart.
    /// </summary>
    public const string SlotKey = "S";
    public BookingWizardPlace(string aKey, decimal aAmount, string aSetId = null) {
      Key = aKey;
      Amount = aAmount;
      SetId = aSetId;
    }

    /// <summary>Verkoopsleutel: reservering/artikel van de deelnemerregel, of 'S' voor de vrije plaats.</summary>
    public string Key { get; }
    /// <summary>
    /// Full, undiscounted price; BookingWizardCodePlaces sums these to work out the fixed-price
    /// share.
    /// </summary>
    public decimal Amount { get; }
    public string SetId { get; }

    /// <summary>
    /// Line and unit numbers are joined with a dot and no padding, so ReservationKey(3, 2) gives
    /// "R3.2" and ArticleKey(3, 2) gives "A3.2"; the dot keeps (1, 12) and (11, 2) distinct.
    /// </summary>
    public static string ReservationKey(int aLine, int aUnit) { return "R" + aLine + "." + aUnit; }
    public static string ArticleKey(int aLine, int aUnit) { return "A" + aLine + "." + aUnit; }
  }

  /// <summary>
  /// Verwerking van de plaatskeuze van de wizard voor één actiecode.
  /// </summary>
  public sealed class BookingWizardCodePlaces {
    /// <summary>
    /// Set of the places' keys, used only by Covers; duplicate keys count once.
    /// </summary>
    private readonly HashSet<string> _keys;
    /// <summary>
    /// Fraction of the full total that the discount represents, set only for fixed-price actions;
    /// e.g. places of 30 and 70 with a discount of 25 give 0.25, so PlacePrice returns 22.5 and
    /// 52.5.
    /// </summary>
    private readonly decimal _fixedPriceShare;
    /// <summary>
    /// Remaining amount of a whole-booking fixed discount; PlacePrice lowers it on every call, so
    /// each place should be priced once and in request order.
    /// </summary>
    private decimal _fixedAmountLeft;

    public BookingWizardCodePlaces(ClubAction aAction, List<BookingWizardPlace> aPlaces) {
      Action = aAction;
      Places = aPlaces;
      _keys = new HashSet<string>(aPlaces.Select(aPlace => aPlace.Key));
      // The total discount comes from ClubAction for the whole list of places; the rules for it
      // live in ClubAction, not here.
      Discount = aAction.GetBookingWizardDiscount(aPlaces);
      decimal fullTotal = aPlaces.Sum(aPlace => aPlace.Amount);
      // The zero-total guard avoids a division by zero; a share of 0 leaves fixed-price places at
      // full price.
      _fixedPriceShare = aAction.IsFixedPrice && fullTotal > 0M ? Discount / fullTotal : 0M;
      // The budget is set only for actions with no percentage, not per place, and with a
      // FixedAmount; it starts at the computed Discount, not at FixedAmount itself. Otherwise it
      // is 0, and PlacePrice's last branch then returns the full price.
      _fixedAmountLeft = (aAction.DiscountPercentage == null && !aAction.IsFixedPerPlace && aAction.FixedAmount != null) ? Discount : 0M;
    }

    public ClubAction Action { get; }
    public List<BookingWizardPlace> Places { get; }
    public decimal Discount { get; }

    public bool Covers(string aKey) {
      return _keys.Contains(aKey);
    }

    /// <summary>
    /// De prijs van een plaats na deze actie. De vaste prijs wordt naar verhouding over de plaatsen verdeeld;
    /// het vaste bedrag wordt op volgorde van aanvraag afgetrokken tot het op is.
    /// </summary>
    public decimal PlacePrice(decimal aFullPrice, string aSetId = null) {
      // The branches are checked in a fixed order: percentage, then fixed per place, then fixed
      // price, then the fixed-amount budget. With 25% a full price of 40 becomes 40 - 10 = 30.
      if (Action.DiscountPercentage != null) {
        return aFullPrice - aFullPrice * Action.DiscountPercentage.Value / 100M;
      }
      if (Action.IsFixedPerPlace) {
        // Clamped at zero, so a per-place discount larger than the price gives 0, not a negative
        // price.
        return Math.Max(0M, aFullPrice - Action.PlaceDiscount(aFullPrice, aSetId));
      }
      if (Action.IsFixedPrice) {
        // Uses the share from construction time, so a price passed in that was not among the
        // places is still scaled by the same fraction.
        return aFullPrice - aFullPrice * _fixedPriceShare;
      }
      // Takes as much of the budget as the price allows; a negative price takes nothing. With a
      // budget of 15 and two prices of 10, the first returns 0 (5 left) and the second 5; later
      // places pay full price.
      decimal share = Math.Min(_fixedAmountLeft, Math.Max(0M, aFullPrice));
      _fixedAmountLeft -= share;
      return aFullPrice - share;
    }
  }

  /// <summary>
  /// Maps status and type enums to display colours, with separate desktop (GetColor, GetForeColor)
  /// and web (the Web variants) palettes for check-in results.
  /// </summary>
  public class Colors {
    /// <summary>
    /// Background colour for a check-in result; any result not listed falls to the default hex
    /// colour.
    /// </summary>
    public static Color GetColor(CheckInResultType aStatus) {

      switch (aStatus) {

        case CheckInResultType.Success:
          return Color.FromArgb(184, 250, 192);


        case CheckInResultType.ClubClosedTime:
        case CheckInResultType.ClubNotOpenToday:
        case CheckInResultType.MaxNbrPersonsReached:
        case CheckInResultType.GateOpened:
        case CheckInResultType.OutboundCheckIn:
          return Color.LightGray;


        case CheckInResultType.Suspended:
          return Color.LightSkyBlue;

        case CheckInResultType.NotInLimitedHours:
          return Color.Violet;

        case CheckInResultType.WaitingForAdministration:
          return Color.Aqua;

        case CheckInResultType.CostNotFound:
          return Color.LightGray;

        case CheckInResultType.NotAllCostsFoundWitAccess:
        case CheckInResultType.InGracePeriod:
          return Color.Orange;

        default:
          return ColorTranslator.FromHtml("#FD0A00");
      }
    }

    /// <summary>
    /// Only Success gets its own text colour; every listed case and the default return black.
    /// </summary>
    public static Color GetForeColor(CheckInResultType aStatus) {
      switch (aStatus) {
        case CheckInResultType.Success:
          return ColorTranslator.FromHtml("#0F7B0F");

        case CheckInResultType.Suspended:
        case CheckInResultType.NotInLimitedHours:
        case CheckInResultType.NotAllCostsFoundWitAccess:
        case CheckInResultType.InGracePeriod:
        case CheckInResultType.ClubClosedTime:
        case CheckInResultType.ClubNotOpenToday:
        case CheckInResultType.MaxNbrPersonsReached:
        case CheckInResultType.GateOpened:
        case CheckInResultType.OutboundCheckIn:
        case CheckInResultType.WaitingForAdministration:
          return Color.Black;


        case CheckInResultType.CostNotFound:
          return Color.Black;

        default:
          return Color.Black;
      }
    }

    /// <summary>
    /// Web text colour: Success has one colour, partial costs and the grace period share another,
    /// and unlisted results share a third default.
    /// </summary>
    public static Color GetForeColorWeb(CheckInResultType aStatus) {
      switch (aStatus) {
        case CheckInResultType.Success:
          return ColorTranslator.FromHtml("#046C4E");

        case CheckInResultType.NotAllCostsFoundWitAccess:
        case CheckInResultType.InGracePeriod:
          return ColorTranslator.FromHtml("#E28902");

        case CheckInResultType.Suspended:
        case CheckInResultType.NotInLimitedHours:
        case CheckInResultType.ClubClosedTime:
        case CheckInResultType.ClubNotOpenToday:
        case CheckInResultType.MaxNbrPersonsReached:
        case CheckInResultType.GateOpened:
        case CheckInResultType.OutboundCheckIn:
        case CheckInResultType.WaitingForAdministration:
          return Color.Black;


        case CheckInResultType.CostNotFound:
          return Color.Black;

        default:
          return ColorTranslator.FromHtml("#c63030");
      }
    }

    /// <summary>
    /// Web background, grouped like GetForeColorWeb for Success and for partial costs with the
    /// grace period, so a background and text pair stays consistent.
    /// </summary>
    public static Color GetColorWeb(CheckInResultType aStatus) {

      switch (aStatus) {
        case CheckInResultType.Success:
          return ColorTranslator.FromHtml("#DEF7EC");

        case CheckInResultType.NotAllCostsFoundWitAccess:
        case CheckInResultType.InGracePeriod:
          return ColorTranslator.FromHtml("#FEECDC");

        case CheckInResultType.Suspended:
          return Color.LightSkyBlue;

        case CheckInResultType.NotInLimitedHours:
          return Color.Violet;

        case CheckInResultType.WaitingForAdministration:
          return Color.Aqua;

        case CheckInResultType.ClubClosedTime:
        case CheckInResultType.ClubNotOpenToday:
        case CheckInResultType.MaxNbrPersonsReached:
        case CheckInResultType.GateOpened:
        case CheckInResultType.OutboundCheckIn:
          return Color.LightGray;


        case CheckInResultType.CostNotFound:
          return Color.LightGray;

        default:
          return ColorTranslator.FromHtml("#FDE8E8");
      }
    }

    /// <summary>
    /// Unlisted statuses fall to the default grey-toned value; this includes Inactive, which
    /// Feed.RetentionStatus returns when the column is null.
    /// </summary>
    public static Color GetColorRetention(RetentionStatusType aRetentionStatusId) {

      switch (aRetentionStatusId) {
        case RetentionStatusType.LowRisk:
          return Color.FromArgb(76, 176, 80);
        case RetentionStatusType.MediumRisk:
          return Color.FromArgb(235, 136, 26);
        case RetentionStatusType.HighRisk:
          return Color.FromArgb(244, 66, 54);
        case RetentionStatusType.Sleeping:
          return Color.FromArgb(245, 158, 11);
        case RetentionStatusType.Suspended:
          return Color.FromArgb(104, 178, 219);
        case RetentionStatusType.Visitor:
          return Color.FromArgb(115, 100, 255);
        default:
          return Color.FromArgb(186, 186, 186);
      }
    }

    /// <summary>Kleurenset voor de ledenstatus-label.</summary>
    public sealed class RetentionBadgeColors {
      /// <summary>
      /// Stores the six strings as given, without checking that they are valid colours.
      /// </summary>
      public RetentionBadgeColors(string aBack, string aFore, string aLine, string aBackDark, string aForeDark, string aLineDark) {
        Back = aBack;
        Fore = aFore;
        Line = aLine;
        BackDark = aBackDark;
        ForeDark = aForeDark;
        LineDark = aLineDark;
      }

      /// <summary>Achtergrondkleur (light mode, hex).</summary>
      public string Back { get; }
      /// <summary>Tekstkleur (light mode, hex).</summary>
      public string Fore { get; }
      /// <summary>Randkleur (light mode, hex).</summary>
      public string Line { get; }
      /// <summary>Achtergrondkleur (dark mode, hex).</summary>
      public string BackDark { get; }
      /// <summary>Tekstkleur (dark mode, hex).</summary>
      public string ForeDark { get; }
      /// <summary>Randkleur (dark mode, hex).</summary>
      public string LineDark { get; }

      /// <summary>CSS-variabelen ('--rb-...') voor light/dark.</summary>
      public string ToCssVars() {
        // Yields e.g. "--rb-bg:#DEF7EC;--rb-fg:#046C4E;--rb-line:transparent;..." with no trailing
        // semicolon, so a caller appending more declarations must add a separator.
        return "--rb-bg:" + Back + ";--rb-fg:" + Fore + ";--rb-line:" + Line +
               ";--rb-bg-d:" + BackDark + ";--rb-fg-d:" + ForeDark + ";--rb-line-d:" + LineDark;
      }
    }

    /// <summary>De lichte en donkere kleuren van het ledenstatus-label.</summary>
    public static RetentionBadgeColors GetRetentionBadgeColors(RetentionStatusType aRetentionStatusId) {
      // Every call creates a new instance, and every status, the default included, uses
      // "transparent" for both border colours.
      switch (aRetentionStatusId) {
        case RetentionStatusType.LowRisk:    return new RetentionBadgeColors("#DEF7EC", "#046C4E", "transparent", "#12332A", "#6EE7B7", "transparent");
        case RetentionStatusType.MediumRisk: return new RetentionBadgeColors("#FBF1E0", "#6B4E18", "transparent", "#33280F", "#E0A83E", "transparent");
        case RetentionStatusType.HighRisk:   return new RetentionBadgeColors("#FDECEB", "#8D3A30", "transparent", "#3A1C1A", "#F4A49B", "transparent");
        case RetentionStatusType.Sleeping:   return new RetentionBadgeColors("#FDE8E8", "#C63030", "transparent", "#541717", "#FF7A7A", "transparent");
        case RetentionStatusType.Suspended:  return new RetentionBadgeColors("#ECFAFF", "#005FB8", "transparent", "#0F2A40", "#7CC4FF", "transparent");
        case RetentionStatusType.Visitor:    return new RetentionBadgeColors("#E4E1FF", "#7364FF", "transparent", "#26224A", "#B3A9FF", "transparent");
        default:                             return new RetentionBadgeColors("#F2F3F6", "#5C636E", "transparent", "#26282C", "#A2A7B2", "transparent");
      }
    }

    /// <summary>
    /// Background per invoice type; unlisted types get the default.
    /// </summary>
    public static Color GetColorInvoice(InvoiceType invoiceType)
    {
      switch (invoiceType)
      {
        case InvoiceType.Invoice:
          return Color.FromArgb(209, 250, 229);
        case InvoiceType.CreditNote:
          return Color.FromArgb(254, 226, 226);
        case InvoiceType.Proforma:
          return Color.FromArgb(237, 233, 254);
        case InvoiceType.SelfBilling:
          return Color.FromArgb(207, 250, 254);
        case InvoiceType.Quote:
          return Color.FromArgb(229, 231, 235);
        default:
          return Color.FromArgb(241, 245, 249);
      }
    }

    /// <summary>
    /// Text colour matching GetColorInvoice for the same type; unlisted types get the default.
    /// </summary>
    public static Color GetTextColorInvoice(InvoiceType invoiceType)
    {
      switch (invoiceType)
      {
        case InvoiceType.Invoice:
          return Color.FromArgb(4, 120, 87);
        case InvoiceType.CreditNote:
          return Color.FromArgb(185, 28, 28);
        case InvoiceType.Proforma:
          return Color.FromArgb(109, 40, 217);
        case InvoiceType.SelfBilling:
          return Color.FromArgb(14, 116, 144);
        case InvoiceType.Quote:
          return Color.FromArgb(55, 65, 81);
        default:
          return Color.FromArgb(51, 65, 85);
      }
    }

    /// <summary>
    /// Colour per schedule entry type; other types get the default.
    /// </summary>
    public static Color GetColorScheduleType(ScheduleTypes.Type type) {

      switch (type) {
        case ScheduleTypes.Type.EmpIn:
          return Color.FromArgb(76, 176, 80);
        case ScheduleTypes.Type.EmpOut:
          return Color.FromArgb(235, 136, 26);
        case ScheduleTypes.Type.Note:
          return Color.FromArgb(115, 100, 255);
        default:
          return Color.FromArgb(186, 186, 186);
      }
    }

    /// <summary>
    /// Colour per sale status; statuses other than Finished, Interrupted and Created get the
    /// default.
    /// </summary>
    public static Color GetColorSalesStatus(Sales.SaleStatusType resultType) {

      switch (resultType) {
        case Sales.SaleStatusType.Finished:
          return Color.FromArgb(76, 176, 80);
        case Sales.SaleStatusType.Interrupted:
          return Color.FromArgb(244, 66, 54);
        case Sales.SaleStatusType.Created:
          return Color.FromArgb(115, 100, 255);
        default:
          return Color.FromArgb(186, 186, 186);
      }
    }

    /// <summary>
    /// Colour per subscription type; other types get the default.
    /// </summary>
    public static Color GetColorSubscriptionType(SubType type) {

      switch (type) {
        case SubType.Subscription:
          return Color.FromArgb(76, 176, 80);
        case SubType.VisitsLimited:
          return Color.FromArgb(255, 152, 0);
        case SubType.Cost:
          return Color.FromArgb(115, 100, 255);
        default:
          return Color.FromArgb(186, 186, 186);
      }
    }

  }

  /// <summary>
  /// Wraps one STFEED row; setters change only the in-memory row, and nothing reaches the database
  /// until Update is called.
  /// </summary>
  public class Feed : BusinessObject {
    #region Enumerations

    /// <summary>
    /// Values match the integer stored in feed_type, cast back in Type and from the enum in
    /// FeedFactory.Add.
    /// </summary>
    public enum FeedType {
      Dashboard = 1,
      Community = 2
    }
    #endregion

    #region Member Variables

    /// <summary>
    /// Internal, so other business-layer classes can reach the underlying row directly.
    /// </summary>
    internal DLMember.STFEEDRow mRow;
    private FeedLikes mFeedLikes;
    private Feeds mChildFeeds;

    #endregion



    #region Identity and Constructors

    public int Id {
      get { return mRow.feed_id; }
    }

    public int OwnerId {
      get { return mRow.owner_id; }

    }

    public FeedType Type {
      get { return (FeedType)mRow.feed_type; }

    }

    /// <summary>
    /// Relative time in the connected user's culture; GetTimesAgo takes an explicit language
    /// instead.
    /// </summary>
    public string TimesAgo {
      get { return ConnectedUser.TimeAgo(CreatedOn, ConnectedUser.CultureId); }
    }

    public string GetTimesAgo(string aLanguageId) {
      return ConnectedUser.TimeAgo(CreatedOn, aLanguageId);
    }

    public Feed(ConnectedUser aConnectedUser, DLMember.STFEEDRow aRow) {
      ConnectedUser = aConnectedUser;
      mRow = aRow;
    }

    /// <summary>
    /// Loads by id and throws BLException FeedNotFound when the query returns zero rows or more
    /// than one.
    /// </summary>
    public Feed(ConnectedUser aConnectedUser, int aId) {
      ConnectedUser = aConnectedUser;

      using (DLMemberTableAdapters.STFEEDTableAdapter ta = TableAdapters.FeedTableAdapter) {
        DLMember.STFEEDDataTable data = ta.GetDataById(aId);

        if (data.Rows.Count != 1) throw new BLException(ReturnCodes.FeedNotFound);

        mRow = (DLMember.STFEEDRow)data.Rows[0];
      }
    }
    #endregion

    #region Properties
    public int? FeedParentId {
      get {
        if (mRow.Isparent_feed_idNull()) {
          return null;
        }
        return mRow.parent_feed_id;
      }
    }

    /// <summary>
    /// Queried on first read and cached after that; the setter replaces the cache, e.g. with a
    /// preloaded collection, and the query passes this feed's OwnerId on to the child collection.
    /// </summary>
    public Feeds ChildFeeds {
      get {
        if (mChildFeeds == null) {
          using (DLMemberTableAdapters.STFEEDTableAdapter ta1 = TableAdapters.FeedTableAdapter) {
            DLMember.STFEEDDataTable data = ta1.GetDataByParentFeedId(this.Id);
            mChildFeeds = new Feeds(ConnectedUser, data, OwnerId);
          }
        }
        return mChildFeeds;
      }
      set { mChildFeeds = value; }
    }


    /// <summary>
    /// Cached after the first read, so comments added later are not counted until a new Feed is
    /// created.
    /// </summary>
    private int? FeedAllCommentsCount;
    public int GetFeedAllCommentsCount {
      get {
        if (!FeedAllCommentsCount.HasValue) {
          using (SqlConnection Connection = ConnectedUser.GetConnection()) {
            FeedAllCommentsCount = (int)DLFeed.GetFeedCommentsCountByFeedParentId(Connection, Id);
          }
        }

        return FeedAllCommentsCount.Value;
      }
    }

    public int? MemberId {
      get {
        if (mRow.Ismember_idNull()) {
          return null;
        }
        return mRow.member_id;
      }

    }

    public int? EmployeeId {
      get {
        if (mRow.Isemp_idNull()) {
          return null;
        }
        return mRow.emp_id;
      }

    }

    public string Message {
      get {
        return mRow.feed_message;
      }
      set {
        mRow.feed_message = value;
      }
    }

    /// <summary>
    /// A null retention status reads as Inactive.
    /// </summary>
    public RetentionStatusType RetentionStatus {
      get {
        if (!mRow.Isretention_status_idNull()) {
          return (RetentionStatusType)mRow.retention_status_id; ;
        } else {
          return RetentionStatusType.Inactive;
        }

      }

    }

    /// <summary>
    /// Returns an empty string, never null, when fullname is null.
    /// </summary>
    public string FullNameStartWithFamily {
      get {
        if (!mRow.IsfullnameNull()) {
          return mRow.fullname;
        } else {
          return "";
        }


      }
    }

    /// <summary>
    /// A null link reads as an empty string; the setter stores the value exactly as given.
    /// </summary>
    public string LinkUrl {
      get {
        if (mRow.Isfeed_linkNull()) {
          return string.Empty;
        }
        return mRow.feed_link;
      }
      set {
        mRow.feed_link = value;
      }
    }

    public string CreatedBy {
      get { return mRow.created_by; }
      set { mRow.created_by = value; }
    }

    public DateTime CreatedOn {
      get { return mRow.created_on; }
      set { mRow.created_on = value; }
    }

    #endregion

    #region Methods


    /// <summary>
    /// Writes mRow back through the table adapter; the row's own state decides whether this
    /// updates, inserts or does nothing.
    /// </summary>
    public void Update() {
      using (DLMemberTableAdapters.STFEEDTableAdapter ta = TableAdapters.FeedTableAdapter) {
        ta.Update(mRow);
      }
    }

    /// <summary>
    /// Deletes the database row by Id only; this object and its mRow stay as they were.
    /// </summary>
    public void Delete() {
      using (SqlConnection sqlConnection = ConnectedUser.GetConnection()) {
        DLFeed.DeleteFeed(sqlConnection, this.Id);
      }
    }

    /// <summary>
    /// Likes are loaded on first read and cached; they are not reloaded after LikeMessage.
    /// </summary>
    public FeedLikes FeedLikes {
      get {
        if (mFeedLikes == null) {
          mFeedLikes = new FeedLikes(ConnectedUser, Id);
        }
        return mFeedLikes;
      }
      set { mFeedLikes = value; }
    }

    /// <summary>
    /// Always removes any existing like by this member or employee first, then inserts one when
    /// aLike is true. Liking twice leaves one like, and false just removes it. aIsMember decides
    /// whether aId goes into the member or the employee column.
    /// </summary>
    public void LikeMessage(int aId, string aFullName, bool aLike, bool aIsMember) {


      using (DLMemberTableAdapters.STFEEDLIKETableAdapter ta = TableAdapters.FeedLikeTableAdapter) {
        using (SqlConnection connection = ConnectedUser.GetConnection()) {
          if (aIsMember) {
            DLFeedLikes.DeleteByFeedMemberId(connection, Id, aId);
          } else {
            DLFeedLikes.DeleteByFeedEmployeeId(connection, Id, aId);
          }

          if (aLike) {
            if (aIsMember) {
              ta.Insert(Id, null, aId, ConnectedUser.Now, aFullName);
            } else {
              ta.Insert(Id, aId, null, ConnectedUser.Now, aFullName);
            }
          }


        }
      }
    }

    #endregion
  }

  /// <summary>
  /// Creates feed messages and returns them reloaded from the database.
  /// </summary>
  public class FeedFactory : BusinessObject {
    public FeedFactory(ConnectedUser aConnectedUser) {
      ConnectedUser = aConnectedUser;
    }

    /// <summary>
    /// Inserts through the adapter, then reads back the last id for aOwnerId. Nullable.Value throws
    /// if no id is found, and the Feed constructor throws FeedNotFound if that id has no row.
    /// </summary>
    public Feed Add(string aMessage, int? aMemberId, int? aEmployeeId, string aFeedLink,  string aCreatedBy, Feed.FeedType aFeedType, int aOwnerId, int? aParentFeedId = null) {
      using (DLMemberTableAdapters.STFEEDTableAdapter ta1 = TableAdapters.FeedTableAdapter) {
        using (SqlConnection sqlConnection = ConnectedUser.GetConnection()) {
          // Positional arguments: parent, employee, member, owner, type, message, link, creation
          // time, creator.
          ta1.Insert(aParentFeedId, aEmployeeId, aMemberId, aOwnerId, (int)aFeedType, aMessage, aFeedLink, ConnectedUser.Now, aCreatedBy);

          int newMessageId = DLFeed.SelectLastId(sqlConnection, aOwnerId).Value;

          return new Feed(ConnectedUser, newMessageId);
        }
      }
    }
  }

  /// <summary>
  /// Wraps one STFEEDLIKE row. The field is readonly, but the setters still change the row's
  /// columns, and no Update method exists here.
  /// </summary>
  public class FeedLike : BusinessObject {
    #region Member Variables

    private readonly DLMember.STFEEDLIKERow mRow;
    #endregion



    #region Identity and Constructors

    public int Id {
      get { return mRow.feed_like_id; }
    }

    public int FeedId {
      get { return mRow.feed_id; }
    }

    public FeedLike(ConnectedUser aConnectedUser, DLMember.STFEEDLIKERow aRow) {
      ConnectedUser = aConnectedUser;
      mRow = aRow;
    }

    #endregion

    #region Properties

    public int? MemberId {
      get {
        if (mRow.Ismember_idNull()) {
          return null;
        }
        return mRow.member_id;
      }
    }

    public int? EmployeeId {
      get {
        if (mRow.Isemp_idNull()) {
          return null;
        }
        return mRow.emp_id;
      }
    }

    public string CreatedBy {
      get { return mRow.created_by; }
      set { mRow.created_by = value; }
    }

    public DateTime CreatedOn {
      get { return mRow.created_on; }
      set { mRow.created_on = value; }
    }
    #endregion

    #region Methods

    /// <summary>
    /// Deletes by like id in the database; a FeedLikes collection holding this item keeps it until
    /// Refresh.
    /// </summary>
    public void Delete() {
      using (SqlConnection sqlConnection = ConnectedUser.GetConnection()) {
        DLFeedLikes.DeleteLike(sqlConnection, Id);
      }
    }
    #endregion
  }

  /// <summary>
  /// Built either from a feed id, which queries the likes, or from a table already loaded, e.g. by
  /// FeedLoader.
  /// </summary>
  public class FeedLikes : BaseEnumerable<FeedLike> {
    #region Member Variables
    private DLMember.STFEEDLIKEDataTable _data;
    private readonly int _feedId;
    #endregion

    #region Constructors

    /// <summary>
    /// Loads the feed's likes at once through Refresh.
    /// </summary>
    public FeedLikes(ConnectedUser connectedUser, int feedId) : base(connectedUser) {
      this._feedId = feedId;
      this.Refresh();
    }

    /// <summary>
    /// Leaves _feedId at 0, so a later Refresh returns early and the items stay those of the given
    /// table.
    /// </summary>
    public FeedLikes(ConnectedUser connectedUser, DLMember.STFEEDLIKEDataTable data) : base(connectedUser) {
      this._data = data;
      this.BuildItems();
    }
    #endregion

    #region Methods

    public void Refresh() {
      // A non-positive feed id means the collection was built from a table, so there is nothing to
      // reload.
      if (_feedId <= 0) return;

      // A new table on each refresh, so rows from an earlier load are dropped rather than merged.
      _data = new DLMember.STFEEDLIKEDataTable();

      using (DLMemberTableAdapters.STFEEDLIKETableAdapter ta = TableAdapters.FeedLikeTableAdapter) {
        ta.FillByFeedId(_data, _feedId);
        this.BuildItems();
      }
    }

    private void BuildItems() {
      // Clears and rebuilds Items under the base class's Lock in a single step.
      lock (this.Lock) {
        this.Items.Clear();

        foreach (DLMember.STFEEDLIKERow row in this._data.Rows) {
          // Deleted rows are skipped; reading columns of a deleted DataRow throws in ADO.NET.
          if (row.RowState != DataRowState.Deleted) {
            this.Items.Add(new FeedLike(ConnectedUser, row));
          }
        }
      }
    }

    #endregion
  }

  /// <summary>
  /// Fills one DLMember dataset with feeds and their likes in a single stored procedure call.
  /// </summary>
  public class FeedLoader : BusinessObject {
    public DLMember Dataset() {
      return DLMember1;
    }
    #region Member Variables

    private readonly DLMember DLMember1;
    #endregion



    #region Properties

    public DLMember.STFEEDDataTable FeedData {
      get { return DLMember1.STFEED; }
    }

    public DLMember.STFEEDLIKEDataTable FeedLikeData {
      get { return DLMember1.STFEEDLIKE; }
    }
    #endregion



    #region Constructors

    public FeedLoader(ConnectedUser aConnectedUser, int aType, int aOwnerId, int days = 0) {
      ConnectedUser = aConnectedUser;

      using (SqlConnection aConnection = ConnectedUser.GetConnection()) {
        using (SqlCommand aSQLSelectCommand = new SqlCommand("GetFeed", aConnection)) {
          aSQLSelectCommand.CommandType = CommandType.StoredProcedure;
          aSQLSelectCommand.Parameters.Add(new SqlParameter("@feedtype", SqlDbType.Int, 32, ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, aType, "", "", ""));
          aSQLSelectCommand.Parameters.Add(new SqlParameter("@owner_id", SqlDbType.Int, 32, ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, aOwnerId, "", "", ""));
          aSQLSelectCommand.Parameters.Add(new SqlParameter("@days", SqlDbType.Int, 32, ParameterDirection.Input, 0, 0, "", DataRowVersion.Current, false, days, "", "", ""));

          DataAdapter aAdapter = new SqlDataAdapter(aSQLSelectCommand);
          // The first result set goes into STFEED and the second into STFEEDLIKE, so GetFeed must
          // return them in that order.
          aAdapter.TableMappings.Add(@"Table", @"STFEED");
          aAdapter.TableMappings.Add(@"Table1", @"STFEEDLIKE");

          DLMember1 = new DLMember();

          // Keys and relations in the dataset are not checked during Fill, so rows that break
          // them, such as likes whose feed is missing from the first set, still load.
          DLMember1.EnforceConstraints = false;

          // Fill opens and closes the connection itself when it is closed.
          aAdapter.Fill(DLMember1);
        }
      }
    }

    /// <summary>
    /// Wraps a dataset that is already filled, without running a query.
    /// </summary>
    public FeedLoader(ConnectedUser aConnectedUser, DLMember aData) {
      ConnectedUser = aConnectedUser;
      DLMember1 = aData;
    }

    #endregion
  }
}
