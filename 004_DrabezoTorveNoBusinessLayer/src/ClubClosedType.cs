/*
 * Implicit values: Open 0, Holiday 1, NotInHours 2; Open is the default.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    public enum ClubClosedType
    {
        Open,
        Holiday,
        NotInHours
    }
}
