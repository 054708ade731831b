using Drabezo.TorveNo.BusinessLayer.General.Mail;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Cached list of the club's e-mail templates and folders. Bodies are loaded lazily per row,
    /// and after enough single loads the rest are fetched in one query.
    /// </summary>
    public class Templates : BaseEnumerable<Template>
    {
        /// <summary>
        /// After this many single body fetches on the current table, the next miss loads every body
        /// at once. With 5, the sixth miss triggers the bulk load.
        /// </summary>
        private const int SingleBodyLoadsBeforeBulk = 5;

        private STEMAILDataTable _data;
        private bool _allBodiesLoaded;
        private int _singleBodyLoads;
        private readonly HashSet<STEMAILRow> _bodiesLoaded = new HashSet<STEMAILRow>();

        protected override string TitleKey => "lblEmailTemplates";

        protected override string SubtitleKey => "lblEmailTemplatesExisting";

        public bool Contains(int aId)
        {
            return _data.FindBymessage_id(aId) != null;
        }

        public Templates(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            Refresh();
        }

        public void Refresh()
        {
            using (var adapter = TableAdapters.EmailTableAdapter)
            {
                var data = adapter.GetDataList();
                lock (Lock)
                {
                    // Swapping in a new table drops all body bookkeeping, because the set of
                    // loaded rows refers to rows of the old table.
                    _data = data;
                    _bodiesLoaded.Clear();
                    _allBodiesLoaded = false;
                    _singleBodyLoads = 0;
                    // Ordered by sequence_no descending, so higher sequence numbers come first.
                    // Reorder relies on this.
                    Items = _data.Select("", "sequence_no desc").Cast<STEMAILRow>()
                        .Select(r => new Template(ConnectedUser, r, this)).ToList();
                }
            }
        }


        public Template FindById(int aId)
        {
            var row = _data.FindBymessage_id(aId);
            // A new Template wrapper on each call; only the underlying row is shared.
            return row != null ? new Template(ConnectedUser, row, this) : null;
        }

        /// <summary>
        /// Fills message, blocks_json, preview_text and attachment for one row at most once. The
        /// database calls run outside the lock, so the set is checked again after each one in case
        /// another thread loaded the row meanwhile.
        /// </summary>
        internal void EnsureBody(STEMAILRow aRow)
        {
            bool shouldBulk;
            lock (Lock)
            {
                if (_bodiesLoaded.Contains(aRow)) return;
                // Only rows of the current table count towards the bulk threshold. Rows from a
                // table replaced by Refresh are still loaded singly.
                shouldBulk = ReferenceEquals(aRow.Table, _data) && !_allBodiesLoaded && ++_singleBodyLoads > SingleBodyLoadsBeforeBulk;
            }
            if (shouldBulk)
            {
                LoadAllBodies();
                // The bulk load only covers rows present in _data; if this row is not among them,
                // the single fetch below still runs.
                lock (Lock) { if (_bodiesLoaded.Contains(aRow)) return; }
            }

            using (var adapter = TableAdapters.EmailTableAdapter)
            {
                var response = adapter.GetDataById(aRow.message_id).Cast<STEMAILRow>().FirstOrDefault();
                lock (Lock)
                {
                    if (_bodiesLoaded.Contains(aRow)) return;
                    // A row missing in the database is still marked loaded, so it is not queried
                    // again.
                    if (response != null) CopyBody(response, aRow);
                    _bodiesLoaded.Add(aRow);
                }
            }
        }

        public void LoadAllBodies()
        {
            lock (Lock)
            {
                if (_allBodiesLoaded) return;
            }

            using (var adapter = TableAdapters.EmailTableAdapter)
            {
                // GetData returns full rows including bodies, unlike GetDataList used by Refresh.
                var all = adapter.GetData();
                lock (Lock)
                {
                    foreach (var src in all)
                    {
                        var dest = _data.FindBymessage_id(src.message_id);
                        // Rows already loaded are skipped so a body loaded earlier is not
                        // overwritten.
                        if (dest != null && !_bodiesLoaded.Contains(dest))
                        {
                            CopyBody(src, dest);
                            _bodiesLoaded.Add(dest);
                        }
                    }
                    _allBodiesLoaded = true;
                }
            }
        }

        private static void CopyBody(STEMAILRow aFrom, STEMAILRow aTo)
        {
            // Must be read before the assignments below change the row state.
            var wasUnchanged = aTo.RowState == System.Data.DataRowState.Unchanged;
            aTo["message"] = aFrom["message"];
            aTo["blocks_json"] = aFrom["blocks_json"];
            aTo["preview_text"] = aFrom["preview_text"];
            aTo["attachment"] = aFrom["attachment"];
            // Copying a body onto an Unchanged row marks it Modified. Reset it, unless
            // the row is keeping a local edit.
            if (wasUnchanged)
                aTo.AcceptChanges();
        }


        /// <summary>
        /// gets all the templates in a folder
        /// </summary>
        /// <param name="aTemplate"></param>
        /// <returns></returns>
        public List<Template> GetItemsInFolder(Template aTemplate)
        {
            return GetItemsInFolder(aTemplate.Id);
        }

        /// <summary>
        /// gets all the templates in a folder
        /// </summary>
        /// <param name="aId"></param>
        /// <returns></returns>
        public List<Template> GetItemsInFolder(int aId)
        {
            lock (Lock)
            {
                return Items.Where(t => !t.IsDeleted && t.ParentId == aId).ToList();
            }
        }

        /// <summary>
        /// Reorders a set of siblings in one shot: assigns each Template in aIds a SequenceNo equal
        /// to (count - index) so that the sibling list, when ordered by sequence_no desc, matches
        /// the input order. Refreshes the collection once at the end.
        /// </summary>
        public void Reorder(int aParentId, IList<int> aIds)
        {
            // Null or empty input leaves everything untouched and skips the refresh.
            if (aIds == null || aIds.Count == 0)
                return;

            for (int i = 0; i < aIds.Count; i++)
            {
                // The first id gets the highest number: for three ids the values are 3, 2, 1.
                var len = aIds.Count - i;
                var item = FindById(aIds[i]);
                // Unknown ids are skipped, but they still take up a slot in the numbering.
                if (item == null) continue;
                // Only rows whose parent or position actually changes are written.
                if (item.ParentId != aParentId || item.SequenceNo != len)
                {
                    item.ParentId = aParentId;
                    item.SequenceNo = len;
                    item.Update();
                }
            }

            Refresh();
        }

        /// <summary>
        /// Deletes a node and any of its empty child folders.
        /// Returns false if the target is a folder still containing non-folder items.
        /// </summary>
        public bool DeleteNode(int aId)
        {
            // DeleteNode works on the shared ConnectedUser.EmailTemplates collection, not
            // necessarily on this instance.
            var template = new Template(ConnectedUser, aId);
            if (template.Type != TemplateType.Folder)
            {
                template.Delete();
                ConnectedUser.EmailTemplates.Refresh();
                return true;
            }

            var children = ConnectedUser.EmailTemplates.GetItemsInFolder(template).ToList();
            // A folder holding any non-folder item is refused and nothing is deleted.
            if (children.Any(x => x.Type != TemplateType.Folder))
                return false;

            // Only two levels are handled: contents of child folders, then the child folders
            // themselves. Deeper content is not visited.
            var nestedFolders = children.Where(x => x.Type == TemplateType.Folder).ToList();
            foreach (var nestedFolder in nestedFolders)
            {
                var grandChildren = ConnectedUser.EmailTemplates.GetItemsInFolder(nestedFolder).ToList();
                foreach (var grandChild in grandChildren)
                {
                    // Items of a nested folder are deleted, except system templates, which move to
                    // the deleted folder's parent.
                    DeleteOrMoveUp(grandChild, template.ParentId);
                }
            }

            foreach (var child in children)
            {
                DeleteOrMoveUp(child, template.ParentId);
            }

            template.Delete();
            ConnectedUser.EmailTemplates.Refresh();
            return true;
        }

        /// <summary>
        /// System templates are never deleted here; they are re-parented instead.
        /// </summary>
        private static void DeleteOrMoveUp(Template aItem, int aParentId)
        {
            if (!aItem.IsSystemTemplate)
            {
                aItem.Delete();
                return;
            }

            aItem.ParentId = aParentId;
            aItem.Update();
        }

        /// <summary>
        /// checks if there's templates in a folder
        /// </summary>
        /// <param name="aTemplate"></param>
        /// <param name="aType"></param>
        /// <returns></returns>
        public bool checkItemsInFolderWithType(Template aTemplate, TemplateType aType)
        {
            lock (Lock)
            {
                return Items.Any(t => t.ParentId == aTemplate.Id && t.Type == aType);
            }
        }

        /// <summary>
        /// Inserts a Template, and returns an instance
        /// </summary>
        /// <param name="description"></param>
        /// <param name="aSequenceNo"></param>
        /// <param name="aType"></param>
        /// <param name="aParentId"></param>
        /// <param name="subject"></param>
        /// <param name="message"></param>
        /// <param name="aOwnerId"></param>
        /// <returns></returns>
        public Template InsertTemplate(string description, int aSequenceNo, TemplateType aType, int aParentId = 0, string subject = "", string message = "", int aOwnerId = 0)
        {
            using (var adapter = TableAdapters.EmailTableAdapter)
            {
                // Subjects are cut to 1000 characters before insert.
                subject = Truncate(subject, 1000);
                message = MailBodyImages.HoistInlineImages(ConnectedUser, message);

                int id;
                // Insert and read-back of the new id must not interleave with another insert,
                // or both could read the same last message_id.
                lock (NewTemplateLock)
                {
                    adapter.Insert(subject, message, null, null, (int)aType, aParentId, aSequenceNo,
                           description, false, null, aOwnerId, null, null);
                    using (var conn = ConnectedUser.GetConnection())
                    {
                        // The new id is taken as the latest message_id, not returned by the
                        // insert, hence the lock above.
                        id = DLEmailTemplates.SelectLastMessageId(conn).Value;
                    }
                }

                return new Template(ConnectedUser, id);
            }
        }

        /// <summary>
        /// Static, so it serialises inserts across all Templates instances in the process.
        /// </summary>
        private static readonly object NewTemplateLock = new object();

        /// <summary>
        /// Gets data including blank option
        /// </summary>
        /// <param name="aWithBlank"></param>
        /// <returns></returns>
        public STEMAILDataTable get_Getdata(bool aWithBlank)
        {
            // Without a blank row the live cached table is returned, not a copy.
            if (!aWithBlank)
                return _data;

            // The blank option goes on a copy so the cache is never given the placeholder row.
            var dt = (STEMAILDataTable)_data.Copy();
            var newDtRow = dt.NewSTEMAILRow();
            // Id 0 marks the blank entry, the same value used elsewhere for "not configured".
            newDtRow.message_id = 0;
            newDtRow.description = string.Empty;
            newDtRow.message_type = 0;
            newDtRow.sequence_no = 0;
            newDtRow.subject = string.Empty;
            newDtRow.system_used = true;
            newDtRow.message = string.Empty;
            newDtRow.parent_message_id = 0;
            newDtRow.owner_id = 0;
            dt.Rows.InsertAt(newDtRow, 0);
            return dt;
        }

        /// <summary>
        /// Copies a template. Only ONE level of depth is supported. Actually multiple levels of depth are possible, but a user
        /// who can select a template, can also move or copy it, thereby entering deeper levels. This is not really harmfull, but just
        /// makes the user wonder why the template language, megabytes and so on is not copied.
        /// </summary>
        /// <param name="aDescription"></param>
        /// <param name="aId"></param>
        /// <param name="aParentId"></param>
        /// <returns></returns>
        public ReturnModel CopyTemplate(string aDescription, int aId, int aParentId)
        {
            var template = new Template(ConnectedUser, aId);
            // Guards against the constructor yielding a template with a different id.
            if (template.Id != aId)
                return new ReturnModel(Translate("msgErrorOccured"), ReturnCodes.Error);

            if (template.CheckTemplateDescription(aDescription) > 0)
                return new ReturnModel(Translate("msgUniqueKey"), ReturnCodes.Error);

            int sequenceNo;
            lock (Lock)
            {
                // Inside a folder the new copy gets the sibling count; at top level it gets the
                // highest sibling sequence number, so it ties with the first item. An empty level
                // gives 0.
                sequenceNo = aParentId > 0
                        ? Items.Count(x => x.ParentId == aParentId)
                        : Items.Where(x => x.ParentId == aParentId)
                            .Select(x => x.SequenceNo)
                            .DefaultIfEmpty(0)
                            .Max();
            }

            int? newFileId = null;
            if (template.Type == TemplateType.Email && template.FileId.HasValue)
            {
                // emailfiles are highly unlikely, but there's no reason to forbid them in top-level mails too
                var existingFiles = new EmailFiles(ConnectedUser, template.FileId.Value);
                // Attachments are duplicated under a new file id so the copy does not share files
                // with the source. They are numbered from 1 in enumeration order.
                newFileId = ConnectedUser.EmailFileFactory.SelectNextFileId();

                var i = 1;
                foreach (var existingFile in existingFiles)
                {
                    ConnectedUser.EmailFileFactory.Insert(newFileId.Value, i,
                        existingFile.FileName, existingFile.Attachment);
                    i++;
                }
            }
            // The owner is not passed, so the copy gets owner 0.
            var newTemplate = InsertTemplate(aDescription, sequenceNo, template.Type, aParentId, template.Subject, template.Message);
            newTemplate.BlocksJson = template.BlocksJson;
            newTemplate.PreviewText = template.PreviewText;

            // Copy language versions to the new template
            foreach (var langVersion in template.GetLanguageVersions())
            {
                newTemplate.SaveLanguageVersion(langVersion.LangId, langVersion.Subject, langVersion.Message, langVersion.BlocksJson, langVersion.PreviewText);
            }

            if (newFileId != null)
            {
                newTemplate.FileId = newFileId;
            }

            // A single Update writes BlocksJson, PreviewText and FileId, which are only set on the
            // object above.
            newTemplate.Update();
            ConnectedUser.EmailTemplates.Refresh();

            // The shared collection is cleared after the refresh, so later users must rebuild it.
            ConnectedUser.EmailTemplates = null;

            return new ReturnModel(Translate("msgTemplatecopied"), ReturnCodes.Success);
        }

        public Dictionary<int, List<string>> GetLanguageIdsPerTemplate()
        {
            using (var adapter = TableAdapters.EmailLangTableAdapter)
            {
                // Maps message_id to its language ids. Templates with no language version have no
                // key.
                return adapter.GetData().Cast<STEMAILLANGRow>()
                    .GroupBy(r => r.message_id)
                    .ToDictionary(g => g.Key, g => g.Select(r => r.lang_id).ToList());
            }
        }

        public int GetTemplateId(string aParameterName, string aLanguageId, bool aSendErrorWhenMissing = true, int aOwnerId = 0)
        {
            // Lookup order: language-specific parameter for the owner, then the generic one for
            // the owner, then the generic one for owner 0. The first numeric value wins, otherwise
            // 0.
            int lMessageId = (int)(GetParameterValueNumericIfValid(aParameterName + "_" + aLanguageId, aOwnerId) ??
                GetParameterValueNumericIfValid(aParameterName, aOwnerId) ??
                GetParameterValueNumericIfValid(aParameterName, 0) ?? 0);
            // A parameter pointing at a template that no longer exists is logged and
            // treated as not configured.
            if (lMessageId > 0 && !Contains(lMessageId))
            {
                ConnectedUser.InsertLoggingWarning(
                    $"Template [{aParameterName}] points to message_id {lMessageId} which does not exist", "GetTemplateId");
                lMessageId = 0;
            }
            if (aSendErrorWhenMissing && lMessageId == 0)
            {
                // A missing online_contract_mail_id still returns 0 but sends no club error.
                if (aParameterName != "online_contract_mail_id")
                    ConnectedUser.SendClubError("Template [" + aParameterName + "] not configured", ComputerName);
            }
            return lMessageId;
        }

        private int? GetParameterValueNumericIfValid(string aName, int aOwnerId = 0)
        {
            // An owner id of -1 is treated as owner 0.
            var ownerId = aOwnerId == -1 ? 0 : aOwnerId;
            var param = GetParameterValue(aName, ownerId);
            // A non-numeric value counts as unset, so the fallback chain moves on.
            return IsNum(param) ? GetParameterValueNumeric(aName, ownerId) : null;
        }
    }
}
