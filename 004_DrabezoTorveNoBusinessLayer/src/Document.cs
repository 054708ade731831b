/*
 * Presents one STDOCUMENT row as a document, reading its metadata straight from the row. The file
 * content is fetched by a separate adapter call on first access and cached in mObject. Update
 * writes the row and then the content, while UpdateDocumentFile writes only the content and
 * filename.
 */
using System;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
	#region Class definition
	public class Document : BusinessObject, IEntity
	{
		#region Private Members

		/// <summary>
		/// Every metadata property reads this row, and Description writes into it, so a later
		/// Update stores the edited description.
		/// </summary>
		private readonly STDOCUMENTRow mRow;

        private byte[] mObject;
		#endregion

		#region Public Properties

		public int Id => mRow.doc_id;

        public string Filename => mRow.filename;

        public string Folder => mRow.IsfolderNull() ? string.Empty : mRow.folder;

        public string CreatedBy => mRow.created_by;

        public DateTime CreatedOn => mRow.created_on;

        public bool Active => mRow.active;

        public int AutoPrint => mRow.auto_print;

        public string LanguageId => mRow.Islang_idNull() ? string.Empty : mRow.lang_id;

        public int OwnerId => mRow.owner_id;

        public DocumentType DocumentType => (DocumentType) mRow.document_type;

        
        #region Initialisation and clean-up
		#region Public Methods

		public Document(ConnectedUser aConnectedUser, STDOCUMENTRow aRow)
		{
			ConnectedUser = aConnectedUser;

            mRow = aRow;
		}

		#endregion
		#endregion


		#region Public Properties

		public string Description
        {
              get => mRow.description;
              set => mRow.description = value;
        }

        public string DescriptionANSI => ClubUtilities.MakeAnsi(Description);

        public byte[] DocumentObject
        {
             
            get
            {
                using (STDOCUMENTTableAdapter aAdapter = TableAdapters.DocumentTableAdapter)
                {
                    // The first read queries the content and later reads return the cache; the
                    // setter replaces the cache without any database call.
                    mObject ??= aAdapter.SelectDocument(Id);

                    return mObject;
                }
            }
            set => mObject = value;
        }

        #endregion
		#region Public Methods

		public ReturnModel Update(string aEmployee = "")
		{
            using (STDOCUMENTTableAdapter aAdapter = TableAdapters.DocumentTableAdapter)
            {
                aAdapter.Update(mRow);
                // Writes the content through DocumentObject, which loads it first if it was never
                // read or set.
                aAdapter.UpdateDocument(DocumentObject, Filename, Id);

                return new ReturnModel();
            }
        }

		// Update document file only without changing other fields.
		public void UpdateDocumentFile(byte[] aContent, string aFileName)
		{
			string aSafeFileName = Truncate(aFileName ?? string.Empty, 100);
			using (STDOCUMENTTableAdapter aAdapter = TableAdapters.DocumentTableAdapter)
			{
				aAdapter.UpdateDocument(aContent, aSafeFileName, Id);
				// If the row had no pending edits, the new filename is accepted after being set,
				// because the database already holds it; a row with earlier edits stays modified
				// so that Update still writes them.
				bool aUnchanged = mRow.RowState == System.Data.DataRowState.Unchanged;
				mRow.filename = aSafeFileName;
				if (aUnchanged)
					mRow.AcceptChanges();
				// Keeps the cache in step with what was just stored, so DocumentObject does not
				// read it again.
				mObject = aContent;
			}
		}


		public bool Delete(string aEmployee = "")
		{
            using (STDOCUMENTTableAdapter aAdapter = TableAdapters.DocumentTableAdapter)
            {
                aAdapter.Delete(Id);

                return true;
            }
        }

        #endregion
		#endregion

	}
	#endregion
}
