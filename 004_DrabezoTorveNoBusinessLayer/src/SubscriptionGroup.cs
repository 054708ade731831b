/*
 * Wraps one subscription-group row so its description, owner and webshop order can be read,
 * edited, saved and deleted. The row either comes from the SubscriptionGroups list or is loaded by
 * id, and every setter edits that row object in place. Deletion first checks the connected user's
 * subscriptions, so a group still referenced by a subscription stays.
 */
using Drabezo.TorveNo.DataLayer;


namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionGroup : BaseEntity, IEntity
    {
        private readonly DLMember.STSUBGROUPRow mRow;

        public int Id => mRow.group_id;
        public bool NotEmpty { get; set; }

        public SubscriptionGroup(ConnectedUser aConnectedUser, DLMember.STSUBGROUPRow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Loads the whole group table and picks the row by key; FindBygroup_id yields null when no
        /// row has that id.
        /// </summary>
        public SubscriptionGroup(ConnectedUser aConnectedUser, int aId)
        {
            this.ConnectedUser = aConnectedUser;
            using (DLMemberTableAdapters.STSUBGROUPTableAdapter lTableAdapter = TableAdapters.SubGroupTableAdapter)
            {
                mRow = lTableAdapter.GetData().FindBygroup_id(aId);
            }
        }

        public override string Description
        {
            get
            {
                return mRow.description;
            }
            set
            {
                mRow.description = value;
            }
        }

        /// <summary>
        /// An empty translation for the language falls back to the stored description, so an
        /// untranslated group still shows text.
        /// </summary>
        public string DescriptionTranslation(string langid)
        {
            var translated = this.ConnectedUser.Translations.Translate(this.Id, TranslationType.SubscriptionGroupDescription, langid);
            if (translated != string.Empty)
                return translated;
            return this.Description;
        }

        public override int OwnerId
        {
            get
            {
                return mRow.owner_id;
            }
            set
            {
                mRow.owner_id = value;
            }
        }

        public override int SequenceNo
        {
            // A null webshop sequence reads as -1; the setter always stores a real number, so
            // after any set the -1 marker is gone.
            get => mRow.Iswebshop_seq_noNull() ? -1 : mRow.webshop_seq_no;
            set => mRow.webshop_seq_no = value;
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (DLMemberTableAdapters.STSUBGROUPTableAdapter lTableAdapter = TableAdapters.SubGroupTableAdapter)
            {
                // Only this one row is written, and a ReturnModel is returned whatever the adapter
                // reports.
                lTableAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool IsInUse()
        {
            foreach (Subscription lSubscription in ConnectedUser.Subscriptions)
            {
                if (lSubscription.GroupId == Id)
                {
                    return true;
                }
            }
            return false;
        }

        public override bool Delete(string aEmployee = "")
        {
            if (IsInUse())
            {
                return false;
            }
            using (DLMemberTableAdapters.STSUBGROUPTableAdapter lTableAdapter = TableAdapters.SubGroupTableAdapter)
            {
                // Deletes by id in the database at once; a SubscriptionGroups list already holding
                // this row is not changed by this call.
                lTableAdapter.Delete(this.Id);
                return true;
            }
        }
    }
}
