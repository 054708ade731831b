using Newtonsoft.Json.Linq;
using System;

namespace Drabezo.TorveNo.BusinessLayer.Automation
{
    /// <summary>
    /// Everything that must hold about a journey's trigger values before anyone builds one:
    /// which trigger queues for a lead, and whether a booking trigger follows people who never
    /// signed up.
    /// </summary>
    public static class AutomationTriggerTypes
    {
        /// <summary>
        /// These triggers queue for a lead rather than a signed-up member.
        /// </summary>
        public static bool IsLeadTrigger(AutomationTriggerType aType)
        {
            switch (aType)
            {
                case AutomationTriggerType.NewLeadCreated:
                case AutomationTriggerType.LeadClosedNoSignup:
                case AutomationTriggerType.LeadAppointmentBeforeStart:
                case AutomationTriggerType.LeadFormSubmitted:
                case AutomationTriggerType.BuddyVisited:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Unknown numbers cast to the enum and fall to the default, so they are not lead triggers.
        /// </summary>
        public static bool IsLeadTrigger(int aType)
        {
            return IsLeadTrigger((AutomationTriggerType)aType);
        }

        /// <summary>Whether people who never signed up can queue for this trigger at all.</summary>
        public static bool CanQueueForLead(AutomationTriggerType aType)
        {
            return IsLeadTrigger(aType) || AutomationReservationEvents.IsReservationTrigger(aType);
        }

        /// <summary>
        /// Whether a saved journey follows reservations or leads. A booking-triggered journey in
        /// lead mode is an AND, not a different journey; a lead trigger is always lead mode.
        /// </summary>
        public static bool IsLeadJourney(int aType, JObject aTriggerCfg)
        {
            // A reservation trigger counts as a lead journey only when it supports leads and its
            // config subject is "lead", case ignored.
            if (IsLeadTrigger(aType))
                return true;
            return AutomationReservationEvents.SupportsLeads(aType)
                && String.Equals(aTriggerCfg?.Value<string>("subject"), "lead", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>What to check when someone does what a journey has been waiting for.</summary>
    public static class AutomationGoalType
    {
        public const int None = 0;
        public const int CheckIn = 1;
        public const int Booking = 2;
        public const int Purchase = 3;
        public const int InvoicePaid = 4;
        public const int RetentionLow = 5;
        public const int BecameMember = 6;
        public const int Attends = 7;

        /// <summary>Whether a goal still belongs to a journey with this subject: becoming a member
        /// only fits a lead journey, every other goal only a member journey.</summary>
        public static bool FitsSubject(int aGoalType, bool aLeadJourney)
        {
            // None fits any journey; BecameMember fits only lead journeys and all others only
            // member journeys.
            return aGoalType == None || (aGoalType == BecameMember) == aLeadJourney;
        }
    }

    /// <summary>Stored in Automation.STAUTOMATIONRUN.exit_reason.</summary>
    public static class AutomationExitKeys
    {
        public const string CheckIn = "checkin";
        public const string Booking = "booking";
        public const string Attends = "attends";
        public const string Purchase = "purchase";
        public const string InvoicePaid = "invoice_paid";
        public const string Cancelled = "cancelled";
        public const string RetentionLow = "retention_low";
        public const string BecameMember = "became_member";

        /// <summary>Goals that make no sense once the member exists.</summary>
        public static readonly string[] LeadExits = { BecameMember };
    }
}
