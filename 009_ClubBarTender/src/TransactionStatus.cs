/*
 * Enumerates transaction states: rejection is negative and completion is the highest value.
 */
namespace ClubBarTender
{
    public enum TransactionStatus : int
    {
        Reject = -1,
        Open = 0,
        InProcessing = 1,
        OK = 2
    }
}
