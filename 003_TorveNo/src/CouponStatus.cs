namespace TorveNo
{
    /// <summary>State of a coupon: still valid, used up or expired.</summary>
    public enum CouponStatus
    {
        Valid,
        UsedUp,
        Expired
    }
}
