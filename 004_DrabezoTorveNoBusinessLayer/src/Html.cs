/*
 * Html wraps one STHTML row, a text identified by HtmlId, language and owner. A wrapper is built
 * either from an existing row or as a new, detached row with empty defaults. Update inserts the
 * text through the adapter the first time and updates the row after that, stamping each change in
 * HtmlChanges, and Delete removes the text by those three keys.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Html : BaseEntity, IEntity
    {
        private readonly STHTMLRow mRow;

        /// <summary>A text is keyed by HtmlId and language, not by a number.</summary>
        int IEntity.Id => 0;

        //---------------
        public string TextFromHTML => ClubUtilities.HTMLToText(HTML);

        //---------------
        public override bool IsInUse()
        {
            return false;
        }

        //--------------------
        public Html(ConnectedUser aConnectedUser, STHTMLRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        //-------------------------
        public Html(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            STHTMLDataTable lData = new STHTMLDataTable();
            // The new row is added to its table only once Update has inserted it from the property
            // values.
            mRow = lData.NewSTHTMLRow();
            mRow.description = string.Empty;
            mRow.html_id = string.Empty;
            mRow.lang_id = string.Empty;
            mRow.html = string.Empty;
            mRow.title = string.Empty;
            mRow.member_contract = false;
            // IsNew makes Update insert rather than update and makes Delete refuse.
            IsNew = true;
        }

        //----------------------
        public string HtmlId
        {
            get => mRow.html_id;
            set => mRow.html_id = value;
        }

        //----------------------
        public override int OwnerId
        {
            get => mRow.owner_id;
            set => mRow.owner_id = value;
        }

        //------------------------
        public bool MemberContract
        {
            get => mRow.member_contract;
            set => mRow.member_contract = value;

        }

        //---------------------
        public string LanguageId
        {
            get => mRow.lang_id;
            set => mRow.lang_id = value;
        }

        //------------------------
        public override string Description
        {
            get => mRow.description;
            set => mRow.description = value;
        }

        //-------------------------
        public string HTML
        {
            get => mRow.html;
            set => mRow.html = value;
        }

        //---------------------
        public string Title
        {
            get
            {
                if (!mRow.IstitleNull())
                    return mRow.title;
                return string.Empty;
            }
            set => mRow.title = value;

        }

        //--------------------
        public string Icon
        {
            get
            {
                if (!mRow.IsiconNull())
                    return mRow.icon;
                return string.Empty;
            }
            set => mRow.icon = value;

        }

        //---------------
        public override ReturnModel Update(string aEmployee = "")
        {
            using (STHTMLTableAdapter lTa = TableAdapters.HtmlTableAdapter)
            {
                if (IsNew)
                {
                    // The insert passes the property values directly, not the row; the row is then
                    // attached to its table and accepted, so later Update calls send updates
                    // instead of a second insert.
                    lTa.Insert(HtmlId, LanguageId, Description, HTML, Title, Icon, OwnerId, MemberContract);
                    // Only a detached row is added; a row built from an existing table is already
                    // in it.
                    if (mRow.RowState == System.Data.DataRowState.Detached)
                        mRow.Table.Rows.Add(mRow);
                    mRow.AcceptChanges();
                    IsNew = false;
                }
                else
                    lTa.Update(mRow);

                // The stamp is written for both inserts and updates, using the keys as they stand
                // after the change.
                HtmlChanges.Stamp(ConnectedUser, HtmlId, LanguageId, OwnerId, aEmployee);
            }
            return new ReturnModel();
        }

        //---------------------
        public override bool Delete(string aEmployee = "")
        {
            // A text that was never saved returns false without a database call.
            if (IsNew)
                return false;
            using (STHTMLTableAdapter lTa = TableAdapters.HtmlTableAdapter)
            {
                // The delete is keyed by html_id, lang_id and owner id; the local row is not
                // marked deleted, only IsDeleted is set.
                lTa.Delete(HtmlId, LanguageId, OwnerId);
                IsDeleted = true;
                return true;
            }
        }
    }
}
