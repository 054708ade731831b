/*
 * Retention statuses: Suspended is -1, Inactive is 0 (the default), and the risk levels run from 1
 * to 3.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public enum RetentionStatusType
    {
        Suspended = -1,
        Inactive = 0,
        LowRisk = 1,
        MediumRisk = 2,
        HighRisk = 3,
        Sleeping = 4,
        Visitor = 5,
    }
}
