/*
 * Token check results; no member has value 0, so an unset TokenStatusType matches no name.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public enum TokenStatusType
    {
        Invalid = -1,
        MemberValid = 1,
        EmployeeValid = 2,
    }
}
