/*
 * Wraps one stored email template row and exposes its columns as properties; body columns
 * (message, blocks JSON, preview text, attachment) are fetched on demand through the owning list
 * when there is one. Property setters only change the in-memory row, and template changes reach
 * the store through Update, which first rewrites inline images in the body; reading Message can
 * itself trigger that save. Delete is guarded by CanBeRemoved, which looks for this template's id
 * in jobs, web views, setting parameters (base and per language) and automations, while GetUsages
 * reports the same sources as a list. Per-language versions live in a separate table, cached in
 * mLanguageVersions until a save or delete clears the cache, and the language getters fall back to
 * the base subject or message.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using Microsoft.Data.SqlClient;

using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Template : BusinessObject
    {
        /// <summary>
        /// The typed row that every property reads and writes; nothing here reaches the database
        /// until Update (or Delete, for removal) runs.
        /// </summary>
        private readonly DLGeneral.STEMAILRow   mRow;
        /// <summary>
        /// Owning list, set only by the internal constructor; when it is null, EnsureBody does
        /// nothing and body columns are read from mRow as they already are.
        /// </summary>
        private readonly Templates              mList;

        /// <summary>
        /// Set by Delete once both delete calls have returned without throwing.
        /// </summary>
        public bool IsDeleted;
        /// <summary>
        /// Built by the first read of Files that has a FileId, then returned on every later read
        /// for this object.
        /// </summary>
        private EmailFiles   mFiles;
        /// <summary>
        /// Cache for GetLanguageVersions; null means not loaded, and SaveLanguageVersion and
        /// DeleteLanguageVersion set it back to null so the next read reloads.
        /// </summary>
        private List<TemplateLanguageVersion> mLanguageVersions;

        /// <summary>
        /// Loads the row by id; an empty result throws BLException with EmailTemplateNotFound. The
        /// adapter is disposed after the read while the row keeps its data, and mList stays null.
        /// </summary>
        public Template(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;
            using (var lTa = this.TableAdapters.EmailTableAdapter)
            {
                var lTable = lTa.GetDataById(aId);
                if (lTable.Rows.Count == 0) throw new BLException(ReturnCodes.EmailTemplateNotFound);
                this.mRow = (DLGeneral.STEMAILRow)lTable.Rows[0];
            }
        }

        public Template (ConnectedUser aConnectedUser, DLGeneral.STEMAILRow aRow)
        {
            this.ConnectedUser  = aConnectedUser;
            this.mRow           = aRow;
        }

        /// <summary>
        /// Used when the template belongs to a Templates list, so body columns can be loaded later
        /// through EnsureBody.
        /// </summary>
        internal Template (ConnectedUser aConnectedUser, DLGeneral.STEMAILRow aRow,
                           Templates aList)
            : this(aConnectedUser, aRow)
        {
            this.mList = aList;
        }

        /// <summary>
        /// Called before each access to a body column; the list receives the row so it can fill in
        /// what has not been loaded yet.
        /// </summary>
        private void EnsureBody()
        {
            mList?.EnsureBody(mRow);
        }

        public int Id
        {
            get { return this.mRow.message_id; }
        }

        public string Description
        {
            // A null description reads as "-"; the setter cuts new values to 50 characters with
            // Truncate.
            get { return this.mRow.IsdescriptionNull() ? "-" : this.mRow.description; }
            set { this.mRow.description = Truncate(value, 50); }
        }

        public string Subject
        {
            get { return this.mRow.IssubjectNull() ?  string.Empty : this.mRow.subject;  }
            set { this.mRow.subject = value; }
        }

        public string Message
        {
            // Reading can write: when the stored HTML contains the fragment, every occurrence is
            // removed and Update saves the row, together with any other pending change on it.
            get
            {
                EnsureBody();
                if (this.mRow.IsmessageNull()) return string.Empty;

                var msg = this.mRow.message;

                // Backward compatibility for older builds that wrote these artifacts
                // directly into stored mail content.
                if (msg.Contains("</TBODY></TABLE>\r\n<TABLE role=presentation class=container cellSpacing=0 cellPadding=0 width=600 align=center border=0 borderradius=\"0\" valign=\"top\">\r\n<TBODY>"))
                {
                    const string cleanBefore = "</TBODY></TABLE>\r\n<TABLE role=presentation class=container cellSpacing=0 cellPadding=0 width=600 align=center border=0 borderradius=\"0\" valign=\"top\">\r\n<TBODY>";
                    this.mRow.message = msg.Replace(cleanBefore, "");
                    this.Update();
                }

                return this.mRow.message;
            }
            set { EnsureBody(); this.mRow.message = value; }
        }

        public string BlocksJson
        {
            get
            {
                EnsureBody();
                return this.mRow.Isblocks_jsonNull() ? string.Empty : this.mRow.blocks_json;
            }
            set { EnsureBody(); this.mRow.blocks_json = value; }
        }

        public string PreviewText
        {
            get
            {
                EnsureBody();
                return this.mRow.Ispreview_textNull() ? string.Empty : this.mRow.preview_text;
            }
            set { EnsureBody(); this.mRow.preview_text = value; }
        }

        public TemplateType Type
        {
            // A plain cast with no range check, so a stored number not defined in TemplateType
            // comes through as that number.
            get { return (TemplateType)(this.mRow.message_type); }
            set { this.mRow.message_type = (int)value; }
        }

        public int ParentId
        {
            get { return this.mRow.parent_message_id; }
            set { this.mRow.parent_message_id = value; }
        }

        public int SequenceNo
        {
            get { return this.mRow.sequence_no; }
            set { this.mRow.sequence_no = value; }
        }

        public int OwnerId
        {
            get { return this.mRow.owner_id; }
            set { this.mRow.owner_id = value; }
        }

        /// <summary>
        /// Nothing is deleted unless this template and every descendant reached by GetDescendants
        /// pass CanBeRemoved; the first failure throws ObjectInUse. The delete calls pass only
        /// this.Id.
        /// </summary>
        public void Delete ()
        {
            if (!CanBeRemoved) throw new BLException(ReturnCodes.ObjectInUse);

            // For folders, every descendant has to pass the same in-use checks.
            // A folder containing a system/used template cannot itself be removed.
            foreach (var lDescendant in GetDescendants())
            {
                if (!lDescendant.CanBeRemoved)
                {
                    throw new BLException(ReturnCodes.ObjectInUse);
                }
            }

            using (var lSqlConnection = this.ConnectedUser.GetConnection())
            {
                DLEmailTemplates.DeleteEmail(lSqlConnection, this.Id);
                DLEmailTemplateLanguages.DeleteByMessageId(lSqlConnection, this.Id);
                this.IsDeleted = true;
            }
        }

        /// <summary>
        /// Walks the folder hierarchy (Type == Folder) and yields every descendant
        /// template, bounded by <paramref name="aLevel"/>; <paramref name="aLevel"/> is
        /// capped at 4 so a malformed tree (cycle, deep nesting) cannot run away.
        /// </summary>
        private IEnumerable<Template> GetDescendants(int aLevel = 0)
        {
            // Non-folders yield nothing. Tracing the limit: level 0 yields direct children, levels
            // 1 to 3 yield the next three generations, and level 4 stops, so items down to four
            // levels below this folder are checked.
            if (Type == TemplateType.Folder)
            {
                if (aLevel >= 4) yield break;

                foreach (var lChild in this.ConnectedUser.EmailTemplates.GetItemsInFolder(this.Id))
                {
                    yield return lChild;
                    foreach (var lGrandChild in lChild.GetDescendants(aLevel + 1))
                        yield return lGrandChild;
                }
            }
        }

        /// <summary>
        /// Saves the row after hoisting inline images out of the body, so the stored HTML is the
        /// rewritten version whenever MayContainInlineImages reports a possible match.
        /// </summary>
        public void Update()
        {
            EnsureBody();
            if (this.mRow.IsmessageNull() == false
                && General.Mail.MailBodyImages.MayContainInlineImages(this.mRow.message))
            {
                var lHoisted = General.Mail.MailBodyImages.HoistInlineImages(
                    this.ConnectedUser, this.mRow.message);
                // The row is assigned only when the hoisted text differs by ordinal comparison, so
                // an unchanged body is left as it was.
                if (string.Equals(lHoisted, this.mRow.message, StringComparison.Ordinal) == false)
                {
                    this.mRow.message = lHoisted;
                }
            }

            using (var lTa = this.TableAdapters.EmailTableAdapter)
            {
                lTa.Update(this.mRow);
            }
        }

        public bool IsSystemTemplate
        {
            get { return this.mRow.system_used; }
            set { this.mRow.system_used = value; }
        }

        /// <summary>
        /// Setting names whose value may hold a template id; CanBeRemoved and GetUsages check each
        /// name as is and each name followed by "_" and a language id.
        /// </summary>
        private static readonly string[] TemplateParameterNames = new[]
        {
            "online_purchase_mail_id",
            "online_registration_mail_id",
            "online_registration_reservation_mail_id",
            "online_purchase_activity_pay_later_mail_id",
            "online_purchase_pay_later_mail_id",
            "contract_mail_id",
            "online_contract_mail_id",
            "online_coupon_mail_id",
            "recover_pwd_mail_id",
            "invite_pwd_mail_id",
            "waitlist_auto_mail_id",
            "waitlist_not_auto_mail_id",
            "sale_send_mail_prospect",
            "lead_reservation_mail_id",
            "community_post_mail_id",
            "subscription_sale_mail_id",
            "invoice_mail_template_id",
        };

        /// <summary>
        /// Returns false at the first hit, in this order: system flag, job, web view, setting, then
        /// an automation whose Item2 is true. Automations with Item2 false, shown as drafts by
        /// GetUsages, do not block removal.
        /// </summary>
        public bool CanBeRemoved
        {
            get
            {
                if (this.IsSystemTemplate) return false;

                int thisId = this.Id;

                foreach (var job in this.ConnectedUser.Jobs)
                {
                    if (job.HasMessageId && job.MessageId == thisId) return false;
                }

                foreach (var webView in this.ConnectedUser.WebViews)
                {
                    if (webView.EMailId == thisId) return false;
                }

                // Base setting names and each language-suffixed name are checked, as in GetUsages.
                foreach (var paramName in TemplateParameterNames)
                {
                    // Values are compared as text with the id's decimal form, so id 42 matches
                    // "42" but not "042" or " 42"; a missing value becomes "" and never matches.
                    var value = this.GetParameterValue(paramName, 0) ?? "";
                    if (value == thisId.ToString()) return false;

                    foreach (var lang in this.ConnectedUser.Languages)
                    {
                        var langValue = this.GetParameterValue(paramName + "_" + lang.Id, 0) ?? "";
                        if (langValue == thisId.ToString()) return false;
                    }
                }

                var automations = new Automation.AutomationFactory(this.ConnectedUser);
                if (automations.FindUsingTemplate(this.Id).Any(a => a.Item2))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Gathers every reference without stopping at the first, in the order jobs, web pages,
        /// automations, settings; draft automations are included with a " (draft)" suffix, and the
        /// system flag is not reported.
        /// </summary>
        public List<TemplateUsage> GetUsages()
        {
            var usages = new List<TemplateUsage>();
            int thisId = this.Id;
            string thisIdString = thisId.ToString();

            foreach (var job in this.ConnectedUser.Jobs)
            {
                if (job.HasMessageId && job.MessageId == thisId)
                    usages.Add(new TemplateUsage { Type = "job", Name = job.Description });
            }

            foreach (var webView in this.ConnectedUser.WebViews)
            {
                if (webView.EMailId == thisId)
                    usages.Add(new TemplateUsage { Type = "webpage", Name = webView.Description });
            }

            var automationsUsages = new Automation.AutomationFactory(this.ConnectedUser);
            foreach (var item in automationsUsages.FindUsingTemplate(this.Id))
            {
                usages.Add(new TemplateUsage
                {
                    Type = "automation",
                    Name = item.Item1 + (item.Item2 ? "" : " (draft)")
                });
            }

            // For a name N and a language id L, both N and N_L are looked up, so one setting name
            // can add several entries.
            foreach (var paramName in TemplateParameterNames)
            {
                var raw = this.GetParameterValue(paramName, 0) ?? "";
                if (raw == thisIdString)
                {
                    usages.Add(new TemplateUsage { Type = "setting", Name = paramName });
                }

                foreach (var lang in this.ConnectedUser.Languages)
                {
                    var langRaw = this.GetParameterValue(paramName + "_" + lang.Id, 0) ?? "";
                    if (langRaw == thisIdString)
                    {
                        usages.Add(new TemplateUsage { Type = "setting", Name = paramName + "_" + lang.Id });
                    }
                }
            }

            return usages;
        }

        public byte[] Attachment
        {
            // The column may be null; HasAttachment checks that before reading it.
            get { EnsureBody(); return this.mRow.attachment; }
            set { EnsureBody(); this.mRow.attachment = value; }
        }

        public bool HasAttachment
        {
            get { EnsureBody(); return this.mRow.IsattachmentNull() == false; }
        }

        public string AttachmentName
        {
            get { return this.mRow.Isattachment_nameNull() ? string.Empty : this.mRow.attachment_name; }
            set { this.mRow.attachment_name = value; }
        }

        public int? FileId
        {
            get { return this.mRow.Isfile_idNull() ? (int?)null : this.mRow.file_id; }
            // A null value clears the column with Setfile_idNull instead of storing a number.
            set
            {
                if (value.HasValue) this.mRow.file_id = value.Value;
                else                this.mRow.Setfile_idNull();
            }
        }

        public EmailFiles Files
        {
            get
            {
                // Without a FileId there is no file set, so callers get null.
                if (this.FileId.HasValue == false) return null;

                if (this.mFiles == null) this.mFiles = new EmailFiles(this.ConnectedUser, this.FileId.Value);

                return this.mFiles;
            }
        }

        /// <summary>
        /// Counts stored templates with the given description through the data layer; a null count
        /// gives 0. No field of this template is used.
        /// </summary>
        public int CheckTemplateDescription(string aDescription)
        {
            using (var lSqlConnection = this.ConnectedUser.GetConnection())
            {
                var lCount = DLEmailTemplates.CountByDescription(lSqlConnection, aDescription);
                return (null != lCount) ? (int)lCount : 0;
            }
        }

        public List<TemplateLanguageVersion> GetLanguageVersions()
        {
            // The cached list itself is returned, so a caller that changes it changes what later
            // calls see.
            if (null != this.mLanguageVersions) return this.mLanguageVersions;

            using (var lTa = this.TableAdapters.EmailLangTableAdapter)
            {
                var lTable = lTa.GetDataById(this.Id);
                // Every null column in a language row becomes an empty string in the version
                // object.
                this.mLanguageVersions = lTable.Cast<DLGeneral.STEMAILLANGRow>()
                    .Select(r => new TemplateLanguageVersion
                    {
                        LangId = r.lang_id,
                        Subject = r.IssubjectNull() ? string.Empty : r.subject,
                        Message = r.IsmessageNull() ? string.Empty : r.message,
                        BlocksJson = r.Isblocks_jsonNull() ? string.Empty : r.blocks_json,
                        PreviewText = r.Ispreview_textNull() ? string.Empty : r.preview_text
                    })
                    .ToList();
                return this.mLanguageVersions;
            }
        }

        public TemplateLanguageVersion GetLanguageVersion(string aLangId)
        {
            if (string.IsNullOrWhiteSpace(aLangId)) return null;
            return GetLanguageVersions().FirstOrDefault(v =>
                string.Equals(v.LangId, aLangId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Inserts or updates the version for one language, matching lang_id without regard to
        /// case; a blank language id returns without doing anything. Null arguments are stored as
        /// empty strings and the subject is cut to 1000 characters.
        /// </summary>
        public void SaveLanguageVersion(string aLangId, string aSubject, string aMessage, string aBlocksJson, string aPreviewText)
        {
            if (string.IsNullOrWhiteSpace(aLangId)) return;

            // Images are hoisted before the row is looked up, so both the insert and the update
            // path store the rewritten HTML.
            aMessage = General.Mail.MailBodyImages.HoistInlineImages(this.ConnectedUser, aMessage);

            using (var lTa = this.TableAdapters.EmailLangTableAdapter)
            {
                var lTable = lTa.GetDataById(this.Id);
                var lRow = lTable.Cast<DLGeneral.STEMAILLANGRow>()
                    .FirstOrDefault(r => string.Equals(r.lang_id, aLangId, StringComparison.OrdinalIgnoreCase));

                if (lRow == null)
                {
                    lRow = lTable.NewSTEMAILLANGRow();
                    lRow.message_id = this.Id;
                    lRow.lang_id = aLangId;
                    lRow.subject = Truncate(aSubject ?? string.Empty, 1000);
                    lRow.message = aMessage ?? string.Empty;
                    lRow.blocks_json = aBlocksJson ?? string.Empty;
                    lRow.preview_text = aPreviewText ?? string.Empty;
                    lTable.AddSTEMAILLANGRow(lRow);
                }
                else
                {
                    lRow.subject = Truncate(aSubject ?? string.Empty, 1000);
                    lRow.message = aMessage ?? string.Empty;
                    lRow.blocks_json = aBlocksJson ?? string.Empty;
                    lRow.preview_text = aPreviewText ?? string.Empty;
                }

                lTa.Update(lTable);
                // Cleared after the adapter write so the next GetLanguageVersions call reads the
                // saved values.
                this.mLanguageVersions = null;
            }
        }

        public void DeleteLanguageVersion(string aLangId)
        {
            if (string.IsNullOrWhiteSpace(aLangId)) return;

            using (var lTa = this.TableAdapters.EmailLangTableAdapter)
            {
                var lTable = lTa.GetDataById(this.Id);
                var lRow = lTable.Cast<DLGeneral.STEMAILLANGRow>()
                    .FirstOrDefault(r => string.Equals(r.lang_id, aLangId, StringComparison.OrdinalIgnoreCase));
                // A language with no stored version is a silent no-op.
                if (lRow == null) return;

                // Delete only marks the row; the adapter's Update sends the delete to the
                // database.
                lRow.Delete();
                lTa.Update(lTable);
                this.mLanguageVersions = null;
            }
        }

        /// <summary>
        /// Example: a version exists for the language but its subject is empty, so the base Subject
        /// is returned.
        /// </summary>
        public string GetSubjectForLanguage(string aLangId)
        {
            var v = GetLanguageVersion(aLangId);
            return (v != null && !string.IsNullOrEmpty(v.Subject)) ? v.Subject : this.Subject;
        }

        public string GetMessageForLanguage(string aLangId)
        {
            var v = GetLanguageVersion(aLangId);
            // The fallback goes through the Message getter, which can save the row as described
            // there.
            return (v != null && !string.IsNullOrEmpty(v.Message)) ? v.Message : this.Message;
        }
    }

    /// <summary>
    /// Plain data for one language version, filled from the language table with nulls already
    /// turned into empty strings.
    /// </summary>
    public class TemplateLanguageVersion
    {
        public string LangId { get; set; }
        public string Subject { get; set; }
        public string Message { get; set; }
        public string BlocksJson { get; set; }
        public string PreviewText { get; set; }
    }

    /// <summary>
    /// One reference to a template; Type is "job", "webpage", "automation" or "setting" as set in
    /// GetUsages.
    /// </summary>
    public class TemplateUsage
    {
        public string Type { get; set; }
        public string Name { get; set; }
    }
}
