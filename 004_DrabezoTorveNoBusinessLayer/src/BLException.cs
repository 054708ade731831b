using System;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class BLException : System.Exception
    {
        #region Private Properties

        private readonly ReturnCodes mErrorCode;

        #endregion

        #region Constructor
        /// <summary>
        /// Constructor for an exception in the Business layer with a return code.
        /// </summary>
        /// <param name="aErrorCode"></param>
        public BLException( ReturnCodes aErrorCode )
            :base( string.Format( "Business Error - Code: {0} - {1}", (int)aErrorCode, aErrorCode ) )
        {
            this.mErrorCode = aErrorCode;
        }

        /// <summary>
        /// Constructor for an exception in the Business layer with a return code and message.
        /// </summary>
        /// <param name="aErrorCode"></param>
        /// <param name="aMessage"></param>
        public BLException(ReturnCodes aErrorCode, string aMessage )
            : base( aMessage )
        {
            this.mErrorCode = aErrorCode;
        }
        #endregion

        public ReturnCodes ErrorCode { get { return mErrorCode; } }

        /// <summary>
        /// Optional structured failure detail for the caller, set at the throw
        /// site; null when there is none, in which case callers fall back to
        /// Message.
        /// </summary>
        public object Detail { get; set; }
    }
}
