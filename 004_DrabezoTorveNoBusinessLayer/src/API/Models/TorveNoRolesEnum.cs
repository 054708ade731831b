/*
 * Roles with explicit values 0 to 6; APP is 0, so an unset role reads as APP.
 */
namespace Drabezo.TorveNo.BusinessLayer.API.Models
{
    public enum TorveNoRolesEnum
    {
        APP = 0,
        MEMBER = 1,
        EMPLOYEE = 2,
        WEBSHOP = 3,
        BOOKING_WIZARD = 4,
        COUPON = 5,
        Anonymous = 6,
    }
}
