/*
 * Keeps an in-memory STDOCUMENT table and a list, Items, of Document wrappers built from that
 * table's non-deleted rows. The constructors fill the table with all rows, with rows of one type,
 * or from a passed table, and BuildItems then rebuilds Items from it. AddNew and Delete change the
 * table and Items together, and Update writes pending row changes and rebuilds. Add instead
 * inserts its row at once, stores the content with a second call, and only then adds the wrapper.
 * FindReminder picks a reminder document through a fixed owner-then-language search order, and all
 * access to Items is done under Lock.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Documents : BaseEntities<Document>
    {
        /// <summary>
        /// _data is the row store that Items wraps; Refresh assigns a new table to it, so a
        /// reference returned earlier by GetData still points at the old table.
        /// </summary>
        private STDOCUMENTDataTable _data;

        //--------------------
        public Documents(ConnectedUser aConnectedUser) : base(aConnectedUser)
        {
            _data = new STDOCUMENTDataTable();
            using (STDOCUMENTTableAdapter lTa = TableAdapters.DocumentTableAdapter)
            {
                lTa.Fill(_data);
                BuildItems();
            }
        }

        //--------------------
        public Documents(ConnectedUser aConnectedUser, DocumentType aType) : base(aConnectedUser)
        {
            _data = new STDOCUMENTDataTable();
            using (STDOCUMENTTableAdapter lTa = TableAdapters.DocumentTableAdapter)
            {
                lTa.FillByType(_data, (int)aType);
                BuildItems();
            }
        }

        //--------------------
        public Documents(ConnectedUser aConnectedUser, STDOCUMENTDataTable aDocumentsTable) : base(aConnectedUser)
        {
            // The passed table is used as is, not copied, so row changes made here show in the
            // caller's table and the other way round.
            _data = aDocumentsTable;
            BuildItems();
        }

        //--------------------
        private void BuildItems()
        {
            // BuildItems clears Items first, so calling it again after Update or Refresh replaces
            // the list rather than adding duplicates.
            lock (Lock)
            {
                Items.Clear();
                foreach (STDOCUMENTRow lRow in _data.Rows)
                {
                    // Rows marked Deleted stay in the table until an adapter Update accepts them;
                    // skipping them keeps such rows out of Items.
                    if (lRow.RowState != DataRowState.Deleted)
                        Items.Add(new Document(ConnectedUser, lRow));
                }
            }
        }

        //--------------------
        public override void Refresh()
        {
            using (STDOCUMENTTableAdapter lTa = TableAdapters.DocumentTableAdapter)
            {
                _data = lTa.GetData();
                BuildItems();
            }
        }

        //--------------------
        public override DataTable GetData(bool aWithBlank = false)
        {
            return _data;
        }

        //--------------------
        public override Document AddNew()
        {
            // AddNew only adds a row locally; nothing reaches the database until Update is called.
            STDOCUMENTRow lRow = _data.NewSTDOCUMENTRow();
            lRow.filename = "";
            lRow.description = "";
            lRow.owner_id = 0;
            lRow.document_type = 0;
            lRow.active = true;
            lRow.auto_print = 0;
            lRow.created_on = ConnectedUser.Now;
            lRow.created_by = "";

            _data.Rows.Add(lRow);
            Document lNewDocument = new Document(ConnectedUser, lRow);
            lock (Lock)
            {
                Items.Add(lNewDocument);
            }

            return lNewDocument;
        }

        //--------------------
        public override bool Delete(int aId)
        {
            // The lookup searches only the locally loaded table, so an id that was not loaded,
            // such as a document of another type in a by-type list, gives false.
            STDOCUMENTRow lRow = _data.FindBydoc_id(aId);
            if (lRow == null)
                return false;
            lock (Lock)
            {
                // The wrapper is removed from Items at once, but the row is only marked deleted;
                // the delete reaches the database on the next Update.
                Items.RemoveAll(x => x.Id == aId);
            }
            lRow.Delete();
            return true;
        }

        //--------------------
        public override void Update()
        {
            using (STDOCUMENTTableAdapter lTa = TableAdapters.DocumentTableAdapter)
            {
                // Update sends the inserts, updates and deletes of all changed rows, then
                // BuildItems rebuilds the wrappers so that deleted rows drop out.
                lTa.Update(_data);
                BuildItems();
            }
        }

        //--------------------
        public Document Add(DocumentType aType, string aLangId,int aOwnerId,int aAutoPrint, string aDescription, string aFolder, byte[] aContent, string aFileName, string aCreatedBy)
        {
            // Add writes at once: the row goes into the local table and is inserted through the
            // adapter, and if that insert throws, the row is taken out of the table again before
            // the exception is rethrown.
            STDOCUMENTRow lRow = _data.NewSTDOCUMENTRow();
            lRow.document_type = (int) aType;
            lRow.lang_id = aLangId ?? string.Empty;
            lRow.active = true;
            lRow.auto_print = aAutoPrint;
            // Description, folder and created_by are cut to 50 characters and the file name to
            // 100; for example, a 120-character file name is stored as its first 100 characters.
            lRow.description = Truncate(aDescription ?? string.Empty, 50);
            lRow.folder = Truncate(aFolder ?? string.Empty, 50);
            lRow.created_on = Now;
            lRow.created_by = Truncate(aCreatedBy ?? string.Empty, 50);
            lRow.filename = Truncate(aFileName ?? string.Empty, 100);
            lRow.owner_id = aOwnerId;

            _data.Rows.Add(lRow);
            using (STDOCUMENTTableAdapter lTa = TableAdapters.DocumentTableAdapter)
            {
                try
                {
                    lTa.Update(lRow);
                }
                catch
                {
                    _data.Rows.Remove(lRow);
                    throw;
                }

                // The content is written in a separate call after the insert, using the doc_id the
                // row holds after the adapter has inserted it. If this call throws, the inserted
                // row stays in the table and no item is added.
                lTa.UpdateDocument(aContent, lRow.filename, lRow.doc_id);

                // DocumentObject is set from aContent, so the new item carries its bytes without
                // another read.
                Document lNewDocument = new Document(ConnectedUser, lRow)
                                                    { DocumentObject = aContent };
                lock (Lock)
                {
                    Items.Add(lNewDocument);
                }
                return lNewDocument;
            }

        }

        //------------------------
        public List<string> get_FolderList(int aOwnerId)
        {
            List<string> lRes = new List<string>();
            // Select with an empty filter returns the current rows sorted by folder, so the result
            // list comes out in folder order.
            foreach (STDOCUMENTRow lRow in _data.Select("", "folder"))
            {
                // Only Document-type rows with a non-empty folder count, and shared rows (owner 0)
                // are listed together with the owner's own. For example, owner 5 sees the folders
                // of owners 0 and 5 but not those of owner 7. The Contains check keeps each folder
                // name only once.
                if ((!lRow.IsfolderNull()) && (lRow.folder.Length > 0)
                    && (lRow.document_type == (int)DocumentType.Document)
                    && ((lRow.owner_id == 0) || (lRow.owner_id == aOwnerId)))
                {
                    if (!lRes.Contains(lRow.folder))
                        lRes.Add(lRow.folder);
                }
            }

            return lRes;
        }

        public Document FindByDocumentId(int aId)
        {
            return FindById(aId);
        }

        public Document FindReminder(int aId, string aLangId = "", string aFallbackLangId = "", int aOwnerId = 0)
        {
            lock (Lock)
            {
                // Candidates are reminder items whose upper-cased file name starts with "REMINDER"
                // followed by the id. With id 1 this prefix also matches names starting REMINDER10
                // or REMINDER12, and the first match in Items order wins in each step.
                var all = Items.Where(d => d.DocumentType == DocumentType.Reminder &&
                    d.Filename.ToUpper().StartsWith("REMINDER" + aId.ToString())).ToList();
                // Stap 1: owner + taal
                if (aOwnerId > 0)
                {
                    // Search order, for example owner 5, language "nl", fallback "en": owner 5 in
                    // nl, then owner 5 in en, then owner 5 in any language, then owner 0 in nl,
                    // then owner 0 in en, then owner 0 in any language, and null if nothing
                    // matches. An empty aLangId already accepts any language here, so steps 2 and
                    // 3 cannot find anything more.
                    var hit = all.FirstOrDefault(d => d.OwnerId == aOwnerId
                        && (string.IsNullOrEmpty(aLangId) || d.LanguageId == aLangId));
                    if (hit != null) return hit;

                    // Stap 2: owner + fallback taal
                    hit = all.FirstOrDefault(d => d.OwnerId == aOwnerId
                        && d.LanguageId == aFallbackLangId);
                    if (hit != null) return hit;

                    // Stap 3: owner, elke taal
                    hit = all.FirstOrDefault(d => d.OwnerId == aOwnerId);
                    if (hit != null) return hit;
                }

                // Stap 4: geen owner (algemeen), target taal
                var hitGeneric = all.FirstOrDefault(d => d.OwnerId == 0
                    && (string.IsNullOrEmpty(aLangId) || d.LanguageId == aLangId));
                if (hitGeneric != null) return hitGeneric;

                // Stap 5: geen owner, fallback taal
                hitGeneric = all.FirstOrDefault(d => d.OwnerId == 0
                    && d.LanguageId == aFallbackLangId);
                if (hitGeneric != null) return hitGeneric;

                // Stap 6: geen owner, ongeacht taal
                return all.FirstOrDefault(d => d.OwnerId == 0);
            }
        }
    }
}
