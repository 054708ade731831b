/*
 * Base class for the service interfaces. It holds the connected user and the display name that
 * subclasses set in their constructors, and forwards parameter reads and logging calls to that
 * user. Service-log messages are tagged with InterfaceName. The Insert* methods are tagged with
 * the caller's member name unless a module name is passed.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer.Interfaces
{
    public class BaseInterface
    {
        #region Declarations
        internal string InterfaceName = "";
        private ConnectedUser _ConnectedUser;
        protected internal ConnectedUser ConnectedUser { get => _ConnectedUser; set => _ConnectedUser = value; }
        #endregion
        #region Public
        public virtual string GetParameterValue(string aParameterName, int aOwnerId = 0)
        {
            // Always passes false as the third argument; owner 0 is used when no owner is given.
            return ConnectedUser.Parameters.GetParameterValue(aParameterName, aOwnerId, false);
        }

        #endregion

        /// <summary>
        /// A subclass can override this to return false, which silences AddServiceLog; the error
        /// variants ignore this switch.
        /// </summary>
        protected virtual bool LogInfo 
        {
            get
            { return true; }
        }

        #region Logging
        public void AddServiceLog(string aText)
        {
            if (!LogInfo) { return; }

            ConnectedUser.InsertServiceLoggingInformation(aText, InterfaceName);
        }
        public void AddServiceLogError(string aText)
        {
            ConnectedUser.InsertServiceLoggingInformation("ERROR: " + aText, InterfaceName);
        }
        public void AddServiceLogError(Exception ex)
        {
            ConnectedUser.InsertServiceLoggingInformation("ERROR: " + ex.Message, InterfaceName);
        }

        /// <summary>
        /// When aModuleName is omitted, CallerMemberName fills it with the calling method's name.
        /// </summary>
        public void InsertLoggingInformation(string aText, [System.Runtime.CompilerServices.CallerMemberName] string aModuleName = "")
        {
            ConnectedUser.InsertLoggingInformation(aText, aModuleName);
        }
        public void InsertLoggingError(string aText, [System.Runtime.CompilerServices.CallerMemberName] string aModuleName = "")
        {
            ConnectedUser.InsertLoggingError(aText, aModuleName);
        }
        public void InsertLoggingWarning(string aText, [System.Runtime.CompilerServices.CallerMemberName] string aModuleName = "")
        {
            ConnectedUser.InsertLoggingWarning(aText, aModuleName);
        }
        public void InsertLoggingError(Exception ex, [System.Runtime.CompilerServices.CallerMemberName] string aModuleName = "", string aExtraInfo = "")
        {
            ConnectedUser.InsertLoggingError(ex, false, aModuleName, aExtraInfo);
        }
        #endregion

        #region Custom
        /// <summary>
        /// Returns true for any text that double.TryParse accepts under the current culture, and
        /// false for null or empty input.
        /// </summary>
        public static bool IsNum(string value)
        {
            return double.TryParse(value, out _);
        }
        #endregion
    }
}
