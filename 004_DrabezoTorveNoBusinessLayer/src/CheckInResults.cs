/*
 * Wraps the outcome of a check-in or check-out attempt: success carries a model, and failure
 * carries an error text. IsSuccess depends only on whether a model was set, so a Succeed call
 * given null reports failure with an empty error.
 */
namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>Result of a check-in attempt: success with the new visit, or an error message.</summary>
    public class CheckInProcessResult
    {
        public string Error { get; private set; } = "";
        public BusinessModels.CheckInResultModel Result { get; private set; }
        /// <summary>
        /// Error is never null, because Fail replaces null with an empty string.
        /// </summary>
        public bool IsSuccess { get { return Result != null; } }

        internal static CheckInProcessResult Succeed(BusinessModels.CheckInResultModel aResult)
        {
            return new CheckInProcessResult { Result = aResult };
        }

        internal static CheckInProcessResult Fail(string aError)
        {
            return new CheckInProcessResult { Error = aError ?? "" };
        }
    }

    /// <summary>Result of a check-out attempt: success or an error message.</summary>
    public class CheckOutProcessResult
    {
        public string Error { get; private set; } = "";
        public BusinessModels.CheckOutResultModel Result { get; private set; }
        public bool IsSuccess { get { return Result != null; } }

        /// <summary>
        /// Succeed and Fail are internal, so callers outside the assembly cannot build these
        /// results.
        /// </summary>
        internal static CheckOutProcessResult Succeed(BusinessModels.CheckOutResultModel aResult)
        {
            return new CheckOutProcessResult { Result = aResult };
        }

        internal static CheckOutProcessResult Fail(string aError)
        {
            return new CheckOutProcessResult { Error = aError ?? "" };
        }
    }
}
