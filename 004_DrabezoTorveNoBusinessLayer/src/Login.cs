/*
 * Holds a read-only snapshot of one login record. The error message goes through
 * RedactErrorMessage, which turns any text matching the invalid-password pattern into one fixed
 * message.
 */
using System;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Login : BusinessObject
    {
        public const string InvalidPasswordMessage = "invalid password given";
        /// <summary>
        /// Matches text that starts with "invalid password" after optional whitespace and ends with
        /// "given", in any case, with anything in between, including line breaks. Example: "Invalid
        /// password 'x' given" becomes "invalid password given".
        /// </summary>
        private static readonly System.Text.RegularExpressions.Regex OldInvalidPassword = new System.Text.RegularExpressions.Regex(@"^\s*invalid password\b.*\bgiven\s*$",
            System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.Compiled | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
        public int SequenceNo { get; }

        public string ErrorMessage { get; }

        public DateTime CreatedOn { get; }

        public string DeviceId { get; }

        public Login(ConnectedUser aConnectedUser, STLOGINRow row)
        {
            this.ConnectedUser = aConnectedUser;
            this.SequenceNo = row.seq_no;
            // A null error message becomes empty before redaction.
            this.ErrorMessage = RedactErrorMessage(row.Iserror_msgNull() ? string.Empty : row.error_msg);
            this.CreatedOn = row.created_on;
            // A null device id is stored as an empty string.
            this.DeviceId = row.Isdevice_idNull() ? string.Empty : row.device_id;
        }

        public static string RedactErrorMessage(string aErrorMessage)
        {
            // Null and empty messages come back unchanged.
            if (string.IsNullOrEmpty(aErrorMessage))
            {
                return aErrorMessage;
            }

            return OldInvalidPassword.IsMatch(aErrorMessage)
                ? InvalidPasswordMessage
                : aErrorMessage;
        }
    }
}
