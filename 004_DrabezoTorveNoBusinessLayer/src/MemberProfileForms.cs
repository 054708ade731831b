using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer.Forms;
using Microsoft.Data.SqlClient;
using System;
using System.Collections.Generic;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Everything the form tab of a member needs: the history of what was sent
    /// and what came back, and sending a published form on demand, by SMS or as
    /// an email.
    /// </summary>
    public class MemberProfileForms : BusinessObject
    {
        public MemberProfileForms(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
        }

        /// <summary>
        /// Every form that has gone out to this member and what came back. A
        /// repeated submission shows up once.
        /// </summary>
        public List<MemberFormRow> GetRows(int aMemberId)
        {
            List<MemberFormRow> lRows = new List<MemberFormRow>();
            if (!FormsModule.IsEnabled(ConnectedUser)) { return lRows; }

            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                lRows = DLMemberForms.GetRows(lConnection, aMemberId);
            }

            // Identical submissions collapse into one row; the latest one is kept.
            lRows = new List<MemberFormRow>(System.Linq.Enumerable.Select(System.Linq.Enumerable.GroupBy(lRows, delegate(MemberFormRow r)
            {
                // Unanswered invites group by invite id only, so each open invite stays its own
                // row. Submissions group by form, minute, answers and NPS, so two sends of the
                // same answers within one minute collapse.
                return r.NotFilledIn ? "i" + r.InviteId : r.FormId + "|" + r.On.ToString("yyyyMMddHHmm") + "|" + r.Answers + "|" + r.Nps;
            }), delegate(System.Linq.IGrouping<string, MemberFormRow> g)
            {
                // Among identical submissions the highest SubmissionId is kept.
                return System.Linq.Enumerable.First(System.Linq.Enumerable.OrderByDescending(g, delegate(MemberFormRow r) { return r.SubmissionId; }));
            }));

            return new List<MemberFormRow>(
                // Waiting for an answer first, then the latest news on top.
                System.Linq.Enumerable.ThenByDescending(System.Linq.Enumerable.OrderByDescending(lRows, delegate(MemberFormRow r) { return r.NotFilledIn; }), delegate(MemberFormRow r) { return r.On; }));
        }

        /// <summary>
        /// The forms this member is allowed to receive: published, and whose
        /// settings allow sending them to members.
        /// </summary>
        public List<FormRecord> SendableForms(int aOwnerId)
        {
            if (!FormsModule.IsEnabled(ConnectedUser)) { return new List<FormRecord>(); }

            FormStore lStore = new FormStore(ConnectedUser);
            // The listing does not carry the settings, so each form is read whole.
            return new List<FormRecord>(System.Linq.Enumerable.OrderBy(
                System.Linq.Enumerable.Where(
                    System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(lStore.List(aOwnerId), delegate(FormRecord f)
                    {
                        // Both checks must hold: a form marked published without a published
                        // version is not offered.
                        return f.PublishedVersionId.HasValue && f.Status == FormStatus.Published;
                    }), delegate(FormRecord f) { return lStore.Get(aOwnerId, f.FormId); }),
                    delegate(FormRecord f) { return f != null && FormSettings.Parse(f.SettingsJson).Allows("member"); }),
                delegate(FormRecord f) { return f.Name; }));
        }

        /// <summary>
        /// Sends a link to the form now, by SMS or by email, with an optional
        /// text in front of it.
        /// </summary>
        public ReturnModel Send(Member aMember, int aOwnerId, int aFormId, string aChannel, string aText)
        {
            // Going through SendableForms repeats the published and member-open checks at send
            // time, so a form id from a stale page is refused.
            FormRecord lForm = System.Linq.Enumerable.FirstOrDefault(SendableForms(aOwnerId), delegate(FormRecord f) { return f.FormId == aFormId; });
            if (lForm == null)
            {
                return new ReturnModel(T("msgMpFormNotSendable", "Dit formulier kan niet naar een lid gestuurd worden (niet gepubliceerd of niet open voor leden)."), ReturnCodes.Error);
            }

            bool lSms = string.Equals(aChannel, "sms", StringComparison.OrdinalIgnoreCase);
            // The channel is sms only when it matches "sms" ignoring case; any other value,
            // including null, sends by email.
            if (lSms && string.IsNullOrWhiteSpace(aMember.MobileNumber))
            {
                return new ReturnModel(T("msgMpNoMobile", "Dit lid heeft geen gsm-nummer."), ReturnCodes.Error);
            }
            if (!lSms && !aMember.HasValidEmail)
            {
                return new ReturnModel(T("msgStopMemberNoEmail", "Dit lid heeft geen geldig e-mailadres."), ReturnCodes.Error);
            }

            string lUrl = FormLinks.MemberFormUrl(ConnectedUser, aOwnerId, aMember.MemberId, lForm.PublicId);

            string lText = (aText ?? string.Empty).Trim();
            if (lSms)
            {
                // A blank or whitespace-only text adds nothing, so the SMS holds just the link.
                aMember.SendSMSQueued((lText.Length > 0 ? lText + " " : string.Empty) + lUrl, "", false, "");
                return new ReturnModel(string.Empty, ReturnCodes.Success);
            }

            // The member's text is HTML-encoded before its newlines become <br>, so the tags added
            // here are the only markup coming from the text.
            string lBody = (lText.Length > 0 ? "<p>" + System.Net.WebUtility.HtmlEncode(lText).Replace("\n", "<br>") + "</p>" : string.Empty)
                + "<p><a href=\"" + lUrl + "\">" + System.Net.WebUtility.HtmlEncode(lForm.Name) + "</a></p>";
            // A failed send reports the same message as a missing email address.
            if (!aMember.SendEmail(lForm.Name, lBody, "", null, "", null, 0, true, "", null, false, "", null, null, null, ""))
            {
                return new ReturnModel(T("msgStopMemberNoEmail", "Dit lid heeft geen geldig e-mailadres."), ReturnCodes.Error);
            }
            return new ReturnModel(string.Empty, ReturnCodes.Success);
        }

        private string T(string aKey, string aFallback)
        {
            string lPhrase = Translate(aKey);
            // A translation that is empty or just echoes the key back is treated as missing, and
            // the built-in text is used.
            return !string.IsNullOrEmpty(lPhrase) && !string.Equals(lPhrase, aKey, StringComparison.OrdinalIgnoreCase) ? lPhrase : aFallback;
        }
    }
}
