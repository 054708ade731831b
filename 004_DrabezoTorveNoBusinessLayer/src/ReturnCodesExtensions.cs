/*
 * Groups return codes for callers. IsBlockedBySubscription is true for the five codes tied to
 * subscription, visit, credit, program or calendar group access, and IsTurncardExhausted is true
 * for the two about too few visits or credits left.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public static class ReturnCodesExtensions
    {
        public static bool IsBlockedBySubscription(this ReturnCodes code)
        {
            switch (code)
            {
                case ReturnCodes.NotEnoughVisitsLeftForReservations:
                case ReturnCodes.SubscriptionNotActive:
                case ReturnCodes.NotEnoughCreditsLeftForReservations:
                case ReturnCodes.NoAccessViaProgram:
                case ReturnCodes.NoAccessViaCalendarGroupSub:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Both codes here are also in the blocked list, so a true result here means
        /// IsBlockedBySubscription is true as well.
        /// </summary>
        public static bool IsTurncardExhausted(this ReturnCodes code)
            => code == ReturnCodes.NotEnoughVisitsLeftForReservations
               || code == ReturnCodes.NotEnoughCreditsLeftForReservations;
    }
}
