namespace Drabezo.TorveNo.BusinessLayer.API.Models.Mollie
{
    /// <summary>
    /// Enum for handling response codes for the Mollie payment server.
    /// </summary>
    public enum MollieResponseCodeEnum
    {
        /// <summary>
        /// Success is 0; Content means the body holds HTML or JSON for the caller to handle.
        /// </summary>
        Success = 0,
        Warning = 1,
        Error = 2,
        Redirect = 3,
        Timeout = 4,
        // The response Content contains answare html or Json
        Content = 5,
        //-- NEW ENUM VALUES (JSON) --
        MolliePaymentUrl = 6,
        Exception = 7,
        CheckTermainalPaymentStatus = 8,
    }
}
