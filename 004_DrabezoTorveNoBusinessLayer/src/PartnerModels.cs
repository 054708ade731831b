/*
 * Request and answer shapes exchanged for partner-club visits: a check-in request and answer, and
 * a status request and answer. PartnerVisitOutcome tells the caller whether a partner visit was
 * handled at all and, if it was, whether it was allowed.
 */
using static Drabezo.TorveNo.BusinessLayer.BusinessModels;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PartnerCheckInRequest
    {
        public int FromClubNr { get; set; }
        public string FromClubName { get; set; }
        public int ToClubNr { get; set; }
        public string Code { get; set; }
        public decimal VisitFee { get; set; }
        public long Timestamp { get; set; }

        public bool AcceptStaff { get; set; }
        public bool StaffOnly { get; set; }

    }
    public class PartnerCheckInAnswer
    {
        public bool Allowed { get; set; }
        public bool Staff { get; set; }
        public string Name { get; set; }
        public string FullName { get; set; }
        public string CheckInMessage { get; set; }
        public string Subscription { get; set; }
        public bool OpenGate { get; set; }
        public int CheckInResultId { get; set; }
        public string LanguageId { get; set; }
    }
    public class PartnerStatusRequest
    {
        public int FromClubNr { get; set; }
        public int ToClubNr { get; set; }
        public long Timestamp { get; set; }
    }
    public class PartnerStatusAnswer
    {
        public string ClubName { get; set; }
        public bool Known { get; set; }
        public bool Active { get; set; }
        public bool AcceptTheirMembers { get; set; }
        public bool AllowOurMembers { get; set; }
    }

    public class PartnerVisitOutcome
    {
        public bool Handled { get; set; }
        public bool Allowed { get; set; }
        public CheckInResultModel Result { get; set; }
        public string Message { get; set; }

        /// <summary>
        /// Gives an outcome with Handled false and every other member at its default: Allowed
        /// false, and Result and Message null.
        /// </summary>
        internal static PartnerVisitOutcome NotHandled()
        {
            return new PartnerVisitOutcome() { Handled = false };
        }
    }
}
