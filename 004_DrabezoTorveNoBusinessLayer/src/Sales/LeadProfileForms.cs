/*
 * Lists the forms tied to one lead and sends a form invite to that lead by SMS or e-mail. Each
 * path returns an empty result when the forms module is off. Send reuses SendableForms, so only
 * published forms whose settings allow leads can be sent. Each failure becomes an error
 * ReturnModel with a translated or fallback message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer.Forms;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer.Sales
{
    /// <summary>
    /// Forms that are linked to one specific lead, sent to its mobile or e-mail.
    /// </summary>
    public class LeadProfileForms : BusinessObject
    {
        public LeadProfileForms(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        public List<MemberFormRow> GetRows(int aSaleId)
        {
            var lRows = new List<MemberFormRow>();
            // Non-positive sale ids count as no lead and give an empty list without opening a
            // connection.
            if (!FormsModule.IsEnabled(ConnectedUser) || aSaleId <= 0) return lRows;
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // The connection is disposed once the rows are read; sorting then happens in
                // memory, with rows that have NotFilledIn set first and later On values first
                // within each group.
                lRows = DLMemberForms.GetLeadRows(lConnection, aSaleId);
            }
            // Open forms first.
            return lRows.OrderByDescending(r => r.NotFilledIn).ThenByDescending(r => r.On).ToList();
        }

        /// <summary>
        /// Published forms sendable to a lead.
        /// </summary>
        public List<FormRecord> SendableForms(int aOwnerId)
        {
            if (!FormsModule.IsEnabled(ConnectedUser)) return new List<FormRecord>();
            var lStore = new FormStore(ConnectedUser);
            // Keeps forms with a published version id and Published status, loads each full record
            // with its own Get call, drops records that come back null or whose settings do not
            // allow "lead", and orders by name.
            return lStore.List(aOwnerId)
                .Where(f => f.PublishedVersionId.HasValue && f.Status == FormStatus.Published)
                .Select(f => lStore.Get(aOwnerId, f.FormId))
                .Where(f => f != null && FormSettings.Parse(f.SettingsJson).Allows("lead"))
                .OrderBy(f => f.Name)
                .ToList();
        }

        /// <summary>
        /// Texts or mails the form invite to the lead.
        /// </summary>
        public ReturnModel Send(Sale aSale, int aOwnerId, int aFormId, string aChannel, string aText)
        {
            // Re-reads the sendable list, so an id outside it, whether unpublished or closed to
            // leads, is refused.
            FormRecord lForm = SendableForms(aOwnerId).FirstOrDefault(f => f.FormId == aFormId);
            if (lForm == null)
            {
                return new ReturnModel(T("msgLeadFormNotSendable", "Dit formulier kan niet naar een lead gestuurd worden (niet gepubliceerd of niet open voor leads)."), ReturnCodes.Error);
            }

            // Any channel other than "sms", in any letter case, is treated as e-mail.
            bool lSms = string.Equals(aChannel, "sms", StringComparison.OrdinalIgnoreCase);
            if (lSms)
            {
                // A mobile number of three or fewer characters after trimming counts as missing.
                if ((aSale.MobileNumber ?? string.Empty).Trim().Length <= 3)
                {
                    return new ReturnModel(T("msgLeadNoMobile", "Deze lead heeft geen gsm-nummer."), ReturnCodes.Error);
                }
            }
            else if (!aSale.HasValidEmail)
            {
                return new ReturnModel(T("msgLeadNoEmail", "Deze lead heeft geen geldig e-mailadres."), ReturnCodes.Error);
            }

            string lInviteUrl = FormLinks.InviteUrl(ConnectedUser, aOwnerId, 2, aSale.Id, lForm.PublicId);
            string lText = (aText ?? string.Empty).Trim();

            if (lSms)
            {
                // The optional text is followed by a space and then the link; with no text, the
                // SMS is just the link.
                aSale.SendSMS((lText.Length > 0 ? lText + " " : string.Empty) + lInviteUrl);
                return new ReturnModel(string.Empty, ReturnCodes.Success);
            }

            // The typed text is HTML-encoded and its line breaks become <br> before the link
            // paragraph, whose label is the encoded form name.
            string lBody = (lText.Length > 0 ? "<p>" + System.Net.WebUtility.HtmlEncode(lText).Replace("\n", "<br>") + "</p>" : string.Empty)
                + "<p><a href=\"" + lInviteUrl + "\">" + System.Net.WebUtility.HtmlEncode(lForm.Name) + "</a></p>";
            // A failed send is reported with the same no-email message as the earlier check.
            if (!aSale.SendEmail(lForm.Name, lBody, "", null, "", null, null, "", ""))
            {
                return new ReturnModel(T("msgLeadNoEmail", "Deze lead heeft geen geldig e-mailadres."), ReturnCodes.Error);
            }
            return new ReturnModel(string.Empty, ReturnCodes.Success);
        }

        /// <summary>Translation with a fallback text when the key is not translated.</summary>
        private string T(string aKey, string aFallback)
        {
            // An empty translation, or one equal to its key ignoring case, is treated as missing,
            // and the fallback text is used.
            string lValue = Translate(aKey);
            return !string.IsNullOrEmpty(lValue) && !string.Equals(lValue, aKey, StringComparison.OrdinalIgnoreCase)
                ? lValue
                : aFallback;
        }
    }
}
