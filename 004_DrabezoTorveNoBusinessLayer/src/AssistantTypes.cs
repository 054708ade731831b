using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{

   // the conversation the browser sends back and forth.
   public class AssistantConversation
   {

      public string Id { get; set; } = "";
      public int EmployeeId { get; set; }
      public int ClubId { get; set; }
      /// <summary>
      /// This is the full message history sent back and forth with the browser; an empty array
      /// marks a conversation that has not started, as IsNew shows.
      /// </summary>
      public JArray Messages { get; set; } = new JArray(); // exactly what goes to the API
      public decimal CostUsd { get; set; }
      public DateTime? Created { get; set; }
      public DateTime? Updated { get; set; }

      public bool IsNew => Messages.Count == 0;

   }

   // what one turn of the conversation produced
   public class AssistantResult
   {

      public string ConversationId { get; set; } = "";
      public string Reply { get; set; } = "";

      // A: things for the browser to DO (navigate, apply filters) rather than say
      public List<AssistantDirective> Directives { get; set; } = new List<AssistantDirective>();

      // B: a change the operator has to confirm before it happens.
      public ProposedAction Pending { get; set; }

      public string Error { get; set; }

      public int MessageCount { get; set; }

   }

   public class AssistantDirective
   {

      // "navigate" | "memberQuery" | "employeeQuery" | "critique"
      public string Kind { get; set; } = "";

      // navigate: a route the browser can go to
      public string Controller { get; set; } = "";
      public string Action { get; set; } = "";
      public string NavPath { get; set; } = "";           // for extra pks, eg "/1234" or "/1234/5"
      public string Id { get; set; } = "";
      public string Meta { get; set; } = "";              // tree node metadata, when needed

      // filter builders
      public string Name { get; set; } = "";             // for the *ByName finders
      public string Label { get; set; } = "";             // the staff-facing name being offered

   }

   // a discuss-before-action proposal. The tool does NOT act: it returns one of these,
   // and the action is only performed when a later turn confirms.
   public class ProposedAction
   {

      /// <summary>
      /// Kept so the confirmed result can be matched to the tool call that proposed it.
      /// </summary>
      public string ToolUseId { get; set; } = "";        // so the result can be returned after confirm
      public string Tool { get; set; } = "";
      public string Title { get; set; } = "";             // what the card says
      public string Summary { get; set; } = "";           // what the button/confirmation says
      /// <summary>
      /// Stored as it is now and handed on at confirm time, so what runs is exactly what the card
      /// showed.
      /// </summary>
      public JObject Input { get; set; } = new JObject(); // what execute_* will be handed

   }

   // criteria for a member query
   public class MemberQueryCriteria
   {

      public int OwnerId { get; set; }
      public string CityOperator { get; set; } = "";
      public string CityValue { get; set; } = "";
      /// <summary>
      /// Plain strings, not enums; only the listed values are expected.
      /// </summary>
      public string Subscription { get; set; } = "any";   // any | active | expired | none
      public string SubscriptionName { get; set; } = "";
      public DateTime? BoughtFrom { get; set; }
      public DateTime? BoughtTo { get; set; }
      public string SubscriptionNameMatch { get; set; } = "contains";   // contains | starts | exact

      public DateTime? AsOfDate { get; set; }

      // 'had <sub>, not active now'
      public bool NotRenewed { get; set; }

   }

   public class SubscriptionMixRow
   {

      public string Name { get; set; } = "";
      public int Members { get; set; }
      public int Lines { get; set; }

   }

   public class SubscriptionMixResult
   {

      public string PeriodLabel { get; set; } = "";

      public List<SubscriptionMixRow> Rows { get; set; } = new List<SubscriptionMixRow>();

      public bool Sold { get; set; }

      // the overflow beyond the listed rows, so the card can say so
      public int OtherTypes { get; set; }
      public int OtherMembers { get; set; }
      public int OtherLines { get; set; }

      public int TotalLines { get; set; }
      public int TotalMembers { get; set; }

   }

   // one failed-debit member as the finder sees them
   public class FailedDebitMember
   {

      public int MemberId { get; set; }
      public string FullName { get; set; } = "";
      public int Failures { get; set; }
      public decimal Amount { get; set; }          // what the refused lines amounted to
      public DateTime? LastFailure { get; set; }
      public bool AlreadyBlocked { get; set; }

      // flags the rows worth a second look before blocking
      public List<string> Exceptions { get; set; } = new List<string>();

   }

   public class MemberBlockOutcome
   {

      public int Blocked { get; set; }
      public int AlreadyBlocked { get; set; }
      public int NotFound { get; set; }
      public int Failed { get; set; }

      // names for the reply, so it says who it blocked rather than just a count
      public List<string> BlockedNames { get; set; } = new List<string>();

   }

   public class StaffScheduleResult
   {

      public string DayLabel { get; set; } = "";
      public int NotClockedIn { get; set; }
      public List<string> Shifts { get; set; } = new List<string>();

   }

   public class WorkedHoursResult
   {

      public bool Found { get; set; }
      public string EmployeeName { get; set; } = "";
      public double PlannedHours { get; set; }
      public double WorkedHours { get; set; }
      /// <summary>
      /// Positive means more worked than planned. Planned 38 and worked 40.5 gives 2.5.
      /// </summary>
      public double Difference => Math.Round(WorkedHours - PlannedHours, 2);
      public int OpenClockOuts { get; set; }
      public int ShiftsPlanned { get; set; }
      public int SessionsLogged { get; set; }
      public string PeriodLabel { get; set; } = "";

   }

   public class EmployeeWorkedHours
   {

      public int EmployeeId { get; set; }
      public string EmployeeName { get; set; } = "";
      public string Role { get; set; } = "";
      public double WorkedHours { get; set; }
      public double ScheduledHours { get; set; }
      public double VarianceHours { get; set; }

   }

   public class TrialConversionResult
   {

      public string PeriodLabel { get; set; } = "";
      public int Trials { get; set; }
      public int Converted { get; set; }
      /// <summary>
      /// Zero trials gives 0 rather than a division by zero. Three out of 9 gives 33.3.
      /// </summary>
      public double Pct => Trials <= 0 ? 0 : Math.Round(100.0 * Converted / Trials, 1);
      public List<string> PerEmployee { get; set; } = new List<string>();   // "Name 3/9 (33%)"
      /// <summary>
      /// Lets the card tell "hidden on purpose" apart from "no data".
      /// </summary>
      public bool PerEmployeeWithheld { get; set; }          // suppressed, not merely empty

   }

   public class ShopRevenueResult
   {

      public string PeriodLabel { get; set; } = "";
      public decimal Total { get; set; }
      public int Lines { get; set; }
      public List<ShopRevenueGroup> Groups { get; set; } = new List<ShopRevenueGroup>();
      public string TopItem { get; set; } = "";
      public int TopItemQty { get; set; }

   }

   public class ShopRevenueGroup
   {

      public string Name { get; set; } = "";
      public decimal Revenue { get; set; }
      public int Quantity { get; set; }

   }

   public class ItemSalesResult
   {

      public List<ItemSalesRow> Rows { get; set; } = new List<ItemSalesRow>();
      public int TotalQuantity { get; set; }
      public int TotalLines { get; set; }
      public decimal TotalRevenue { get; set; }
      public DateTime? FirstSale { get; set; }
      public DateTime? LastSale { get; set; }
      public List<string> Suggestions { get; set; } = new List<string>();   // on a miss

   }

   public class ItemSalesRow
   {

      public int ClubId { get; set; }
      public string ClubName { get; set; } = "";
      public string ItemName { get; set; } = "";
      public int Quantity { get; set; }
      public int Lines { get; set; }
      public decimal Revenue { get; set; }
      public DateTime? FirstSale { get; set; }
      public DateTime? LastSale { get; set; }

   }

   public class BirthdayResult
   {

      public DateTime From { get; set; }
      public DateTime To { get; set; }
      public int Total { get; set; }
      public int WithoutBirthDate { get; set; }
      public List<BirthdayRow> Rows { get; set; } = new List<BirthdayRow>();
      public List<int> ClubIds { get; set; } = new List<int>();

   }

   public class BirthdayRow
   {

      public int MemberId { get; set; }
      public string FullName { get; set; } = "";
      public DateTime BirthDate { get; set; }
      // this year's occurrence
      public DateTime Birthday { get; set; }
      public int TurnsAge { get; set; }
      public bool ActiveSubscription { get; set; }
      public int ClubId { get; set; }
      public string ClubName { get; set; } = "";

   }

   public class MrrResult
   {

      public List<string> History { get; set; } = new List<string>();   // "Apr/2026: …" - oldest first
      public decimal Current { get; set; }
      public int ActiveSubscriptions { get; set; }
      /// <summary>
      /// Zero subscriptions gives 0. With 4500 current and 150 subscriptions that is 30.00.
      /// </summary>
      public decimal AveragePerMember => ActiveSubscriptions <= 0 ? 0 : Math.Round(Current / ActiveSubscriptions, 2);

      public string Definition =>
         "each subscription's amount is normalised to 30 days over its own period; " +
         "turn-cards and one-offs follow the same rule";

   }

   public class NoShowResult
   {

      public string PeriodLabel { get; set; } = "";
      public int Reservations { get; set; }
      public int NoShows { get; set; }
      public double Pct => Reservations <= 0 ? 0 : Math.Round(100.0 * NoShows / Reservations, 1);
      public List<string> RepeatOffenders { get; set; } = new List<string>();
      public List<string> WorstClasses { get; set; } = new List<string>();

   }

   public class WaitlistResult
   {

      public int WindowWeeks { get; set; }
      public int TotalWaiting { get; set; }
      public List<string> Classes { get; set; } = new List<string>();

   }

   public class ChurnRateResult
   {

      public string MonthLabel { get; set; } = "";
      public int Leavers { get; set; }
      public int BaseAtStart { get; set; }
      /// <summary>
      /// Zero base gives 0 rather than a division by zero. With 12 leavers out of 400 that is 3.00.
      /// </summary>
      public double Pct => BaseAtStart <= 0 ? 0 : Math.Round(100.0 * Leavers / BaseAtStart, 2);

      public string YoyLabel { get; set; } = "";
      public int YoyLeavers { get; set; }
      public int YoyBaseAtStart { get; set; }
      public double YoyPct => YoyBaseAtStart <= 0 ? 0 : Math.Round(100.0 * YoyLeavers / YoyBaseAtStart, 2);

      public string Definition => "churn % = members who left during the month / members with an active subscription on the first day of that month";

   }

   public class ClassCancelPreview
   {

      public bool Found { get; set; }
      public int CalendarItemId { get; set; }
      public string Activity { get; set; } = "";
      public string Instructor { get; set; } = "";
      public DateTime Start { get; set; }
      public bool AlreadyCancelled { get; set; }

      // what has to be told somebody - including people waiting for a place
      public int Participants { get; set; }
      public int Capacity { get; set; }
      public int Waitlist { get; set; }
      public List<string> LanguageBreakdown { get; set; } = new List<string>();   // "7 nl, 1 en"

      public List<string> Alternatives { get; set; } = new List<string>();

   }

   public class ChurnRiskMember
   {

      public int MemberId { get; set; }
      public string FullName { get; set; } = "";
      public int Score { get; set; }
      public List<string> Reasons { get; set; } = new List<string>();

   }

   public class ClassOccupancyRow
   {

      public int Hour { get; set; }
      public string Weekday { get; set; } = "";
      public string Activity { get; set; } = "";
      public int Sessions { get; set; }
      public double AvgBooked { get; set; }
      public int Capacity { get; set; }
      public double FillPct { get; set; }

   }

   public class ClassOccupancyResult
   {

      public int WindowWeeks { get; set; }
      public List<ClassOccupancyRow> Busy { get; set; } = new List<ClassOccupancyRow>();
      public List<ClassOccupancyRow> Weak { get; set; } = new List<ClassOccupancyRow>();

   }

   public class ClassSessionRow
   {

      public int CalendarItemId { get; set; }
      public string Activity { get; set; } = "";
      public DateTime Start { get; set; }
      public int Reserved { get; set; }
      public int Present { get; set; }
      public int Capacity { get; set; }

   }

   public class ClassReservationsResult
   {

      public DateTime From { get; set; }
      public DateTime To { get; set; }
      public List<ClassSessionRow> Sessions { get; set; } = new List<ClassSessionRow>();
      public int TotalReserved => Sessions.Sum(x => x.Reserved);
      public int TotalPresent => Sessions.Sum(x => x.Present);

   }

   public class ReservationRefusalRow
   {

      public DateTime AttemptOn { get; set; }
      public int MemberId { get; set; }
      public string MemberName { get; set; } = "";
      public int CalId { get; set; }
      public string CalendarGroup { get; set; } = "";
      public DateTime? SessionStart { get; set; }
      public string Activity { get; set; } = "";
      public int ReturnCode { get; set; }
      public string ReturnCodeName { get; set; } = "";
      public bool CheckOnly { get; set; }
      public int LogType { get; set; }
      public string Message { get; set; } = "";

   }

   public class ReservationRefusalResult
   {

      public int Total { get; set; }
      public int Members { get; set; }
      public List<ReservationRefusalRow> Rows { get; set; } = new List<ReservationRefusalRow>();
      public List<ReservationRefusalReason> Reasons { get; set; } = new List<ReservationRefusalReason>();

   }

   public class ReservationRefusalReason
   {

      public int ReturnCode { get; set; }
      public string ReturnCodeName { get; set; } = "";
      public int Count { get; set; }
      public int Members { get; set; }
      public DateTime? Last { get; set; }

   }

   public class MemberBriefingResult
   {

      public bool Found { get; set; }
      public int MemberId { get; set; }
      public string FullName { get; set; } = "";
      public int? Age { get; set; }
      public int? DaysToBirthday { get; set; }
      public string City { get; set; } = "";
      public DateTime? MemberSince { get; set; }
      public string SubscriptionName { get; set; } = "";
      public DateTime? SubBegin { get; set; }
      public DateTime? SubEnd { get; set; }
      public int? CreditsLeft { get; set; }
      public DateTime? LastVisit { get; set; }
      public int Visits90d { get; set; }
      public decimal Outstanding { get; set; }

   }

   public class LeadFollowupResult
   {

      public int WindowDays { get; set; }
      public int Total { get; set; }
      public int Unassigned { get; set; }
      public int OlderThan48h { get; set; }
      public List<LeadResponsibleRow> ByResponsible { get; set; } = new List<LeadResponsibleRow>();

   }

   public class LeadResponsibleRow
   {

      public string Name { get; set; } = "";
      public int Count { get; set; }

   }

   public class SepaRejectionCode
   {

      public string Code { get; set; } = "";
      public string Description { get; set; } = "";
      public int Count { get; set; }
      public decimal Amount { get; set; }
      public string Action { get; set; } = "";

   }

   public class SepaRejectionResult
   {

      public string MonthLabel { get; set; } = "";
      public int TotalCount { get; set; }
      public decimal TotalAmount { get; set; }
      public List<SepaRejectionCode> Codes { get; set; } = new List<SepaRejectionCode>();

   }

   public class OutstandingBalanceResult
   {

      public decimal Total { get; set; }
      public int InvoiceCount { get; set; }
      public int MemberCount { get; set; }
      public decimal B0_30 { get; set; }
      public decimal B31_60 { get; set; }
      public decimal B61_90 { get; set; }
      public decimal B90Plus { get; set; }
      public int StillHaveAccess { get; set; }
      public decimal TopMemberAmount { get; set; }
      public string TopMemberName { get; set; } = "";

   }

   public class MembershipGrowthResult
   {

      public string MonthLabel { get; set; } = "";
      public int Joiners { get; set; }
      public int NewJoiners { get; set; }
      public int Rejoiners { get; set; }
      public int ExJoiners { get; set; }
      public int Leavers { get; set; }
      /// <summary>
      /// Can go negative. With 20 joiners and 25 leavers, Net is -5.
      /// </summary>
      public int Net => Joiners - Leavers;

      public string PrevLabel { get; set; } = "";
      public int PrevJoiners { get; set; }
      public int PrevLeavers { get; set; }
      public int PrevNet => PrevJoiners - PrevLeavers;

      public string YoyLabel { get; set; } = "";
      public int YoyJoiners { get; set; }
      public int YoyLeavers { get; set; }
      public int YoyNet => YoyJoiners - YoyLeavers;

   }

   // result of one member query - counts plus a short sample, for the chat summary
   public class MemberQueryRow
   {

      public int MemberId { get; set; }
      public string FullName { get; set; } = "";
      public string City { get; set; } = "";
      public string Email { get; set; } = "";
      public string Extra { get; set; } = "";   // e.g. subscription name

   }

   public class MemberQueryResult
   {

      public int Total { get; set; }
      public List<MemberQueryRow> Sample { get; set; } = new List<MemberQueryRow>();
      public List<int> Ids { get; set; } = new List<int>();
      public string Summary { get; set; } = "";   // text returned to the model

   }

   // everything a tool needs, handed over per request
   public class AssistantToolContext
   {

      public ConnectedUser ConnectedUser;
      public Employee Employee;
      public Club Club;
      /// <summary>
      /// Zero or below means no single club, and IsMultiClub treats the context as covering
      /// several.
      /// </summary>
      public int ClubId;           // 0 when there is no single club in scope
      /// <summary>
      /// Shared by reference: ForClub passes this same list on, so directives added in any clone
      /// reach the same reply.
      /// </summary>
      public List<AssistantDirective> Directives = new List<AssistantDirective>();

      // true when this context can see more than one club.
      public bool IsMultiClub => ClubId <= 0;

      // the active clubs of this user that the employee has access to
      public List<int> AccessibleClubIds()
      {

         List<int> rList = new List<int>();

         if (ConnectedUser?.Clubs == null)
            return rList;

         foreach (Club vClub in ConnectedUser.Clubs)
         {

            // Skips nulls, ids of zero or below, and duplicates, so each club appears only once.
            if (vClub == null || vClub.Id <= 0 || rList.Contains(vClub.Id))
               continue;

            bool vAllowed;
            // Any failure in the access check counts as no access, so the club is left out rather
            // than the whole read failing.
            try
            {
               vAllowed = vClub.Active && Employee != null && Employee.HasClubAccess(vClub.Id);
            }
            catch
            {
               vAllowed = false;
            }

            if (vAllowed)
               rList.Add(vClub.Id);
         }

         // Sorted so the club order is stable from one call to the next.
         rList.Sort();
         return rList;

      }

      // the club ids a read should cover: the one club the user is in, unless the
      // context covers several clubs or all clubs were asked for.
      public List<int> ScopeClubIds(bool aAllClubs)
      {

         // Single club and not asked for all: only the context's club is returned, without
         // consulting access.
         if (!IsMultiClub && !aAllClubs)
            return new List<int> { ClubId };

         List<int> rList = AccessibleClubIds();

         // the context's own club always shows up, even if the accessible list
         // no longer contains it
         if (!IsMultiClub && !rList.Contains(ClubId))
            rList.Insert(0, ClubId);

         return rList;

      }

      // clone this context for one specific club
      public AssistantToolContext ForClub(int aClubId)
      {

         Club vClub = null;
         try
         {
            // A lookup failure leaves Club null while ClubId still holds the requested id, so
            // tools must allow for a missing Club.
            vClub = ConnectedUser.Clubs.FindByClubId(aClubId);
         }
         catch
         {
            // the clone is still made, without a club
         }

         return new AssistantToolContext
         {
            ConnectedUser = ConnectedUser,
            Employee = Employee,
            ClubId = aClubId,
            Club = vClub,
            Directives = Directives
         };

      }

      // the label a club is shown under in the summary
      public string ClubLabel(int aClubId)
      {

         try
         {
            Club vClub = ConnectedUser.Clubs?.FindByClubId(aClubId);
            if (vClub != null && !string.IsNullOrWhiteSpace(vClub.Description))
               return vClub.Description.Trim();
         }
         catch
         {
            // fall through to a generic label rather than surface a lookup failure
         }

         // The fallback label keeps the summary readable when a club cannot be found or has no
         // description.
         return "club " + aClubId.ToString();

      }

   }

   // What a tool hands back. Most return just the text; B tools additionally return
   // a ProposedAction, which instead of being shown is HELD for confirmation.
   public class ToolOutcome
   {

      public string ResultText = "";
      public bool IsError;
      /// <summary>
      /// Set only by tools that propose a change; it is held for confirmation and not shown as a
      /// result.
      /// </summary>
      public ProposedAction Proposed;

      // What a tool converted in its own inputs, for the text shown to the operator.
      // Left null, nothing was converted and nothing is added.
      public string Conversion;

   }

}
