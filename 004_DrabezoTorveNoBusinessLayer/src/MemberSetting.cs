/*
 * Wraps one member settings row, exposing its member id, type, creator and value, and writes it
 * back or deletes it through the settings table adapter; a setting is identified by member id plus
 * setting_type.
 */
using System;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class MemberSetting : BaseEntity, IEntity
    {
        #region private fields

        private readonly DLMember.STMEMBERSETTINGSRow _row;

        #endregion

        #region properties

        /// <summary>
        /// Id is the setting_type column, the same value that SettingsType casts to the enum.
        /// </summary>
        public int Id
        {
            get { return _row.setting_type; }
        }

        public int MemberId
        {
            get { return _row.member_id; }
        }

        public string CreatedBy
        {
            get { return _row.created_by; }
        }

        public DateTime CreatedOn
        {
            get { return _row.created_on; }
        }

        public MemberSettingsType SettingsType
        {
            get { return (MemberSettingsType)_row.setting_type; }
        }

        public override string Description { get; set; }

        #endregion

        #region constructor

        public MemberSetting(ConnectedUser aConnectedUser, DLMember.STMEMBERSETTINGSRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        #endregion

        #region methods override

        public override bool IsInUse()
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Setting Value changes only the in-memory row; nothing reaches the database until Update
        /// is called.
        /// </summary>
        public string Value
        {
            get { return _row.setting; }
            set { _row.setting = value; }
        }

        public override ReturnModel Update(string aMember = "")
        {
            using (var adapter = TableAdapters.Create<STMEMBERSETTINGSTableAdapter>())
            {
                adapter.Update(_row);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aMember = "")
        {
            using (var adapter = TableAdapters.Create<STMEMBERSETTINGSTableAdapter>())
            {
                // Deletes by member and type rather than through the row, so the held row is not
                // marked as deleted.
                adapter.Delete(MemberId,Id);
                return true;
            }
        }
    }
}
