using System;

namespace Drabezo.TorveNo.BusinessLayer.Retention
{
    /// <summary>
    /// Retention actions on a member: schedule a follow-up task or write a note.
    /// </summary>
    public class RetentionActions : BusinessObject
    {
        public RetentionActions(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Create a system task for the employee with the member's contact details
        /// as body. Returns the task's planned date and time.
        /// </summary>
        public DateTime AddTask(Member aMember, Employee aEmployee, string aText, string aCreatedBy)
        {
            // Subject: the given text, or the member's name when nothing was given.
            string tSubject = string.IsNullOrWhiteSpace(aText) ? aMember.FullName : aText.Trim();

            // Contact details as the task body.
            System.Collections.Generic.List<string> tContact = new System.Collections.Generic.List<string>();
            // Only the contact fields that are filled in are listed, one per line; with none of
            // them filled the body is empty.
            if (!string.IsNullOrWhiteSpace(aMember.TelephoneNumber))
                tContact.Add("Tel: " + aMember.TelephoneNumber.Trim());
            if (!string.IsNullOrWhiteSpace(aMember.MobileNumber))
                tContact.Add("GSM: " + aMember.MobileNumber.Trim());
            if (!string.IsNullOrWhiteSpace(aMember.EmailAddress))
                tContact.Add("E-mail: " + aMember.EmailAddress.Trim());
            string tBody = string.Join(System.Environment.NewLine, tContact);

            TaskOverviewFactory tFactory = new TaskOverviewFactory(ConnectedUser);
            // The last argument, 15, goes to the factory unexplained, and the returned DateTime is
            // whatever the factory planned.
            return tFactory.CreateSystemTask(
                aEmployee.Id,
                tSubject,
                tBody,
                aMember.MemberId,
                "Retention: " + aCreatedBy,
                aMember.OwnerId,
                15);
        }

        /// <summary>
        /// Write a note on the member's file: line endings normalized to CRLF,
        /// marked as read, with the employee as author.
        /// </summary>
        public ReturnModel AddNote(Member aMember, string aText, Employee aEmployee)
        {
            // Whitespace-only text gets the required-field error and writes nothing.
            if (string.IsNullOrWhiteSpace(aText))
                return new ReturnModel(Translate("msgFieldIsRequired"), ReturnCodes.Error);

            MemberFile tFile = aMember.Files.AddNew(aEmployee?.FullName ?? string.Empty, ConnectedUser.Now);
            // Turning CRLF into LF first and then every LF into CRLF avoids doubling existing
            // CRLFs: "a\r\nb\nc" becomes "a\r\nb\r\nc".
            tFile.Description = aText.Trim().Replace("\r\n", "\n").Replace("\n", "\r\n");
            tFile.Read = true;

            // The new file entry is added in memory by AddNew and only persisted by this Update
            // call.
            aMember.Files.Update();
            return new ReturnModel();
        }
    }
}
