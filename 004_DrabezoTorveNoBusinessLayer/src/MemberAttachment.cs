using System;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Uitwerking van een member attachment.
    /// </summary>
    public class MemberAttachment : BusinessObject
    {
        /// <summary>
        /// Holds the loaded bytes; null means not loaded yet, so the getter first tries the local
        /// cache and then the database.
        /// </summary>
        private byte[] _filedata;
        private bool _filedataAssigned;
        private readonly DLMember.STMEMBERATTACHMENTRow _row;

        /// <summary>
        /// Maak een uitwerking van de attachment en haal indien nodig (niet aanwezig) de gegevens op
        /// uit de database.
        /// </summary>
        /// <param name="aConnectedUser">Connected user object</param>
        /// <param name="aId">Id van de attachment</param>
        /// <exception cref="BLException">Attachment not found</exception>
        public MemberAttachment(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            using (var tableAdapter = TableAdapters.MemberAttachmentTableAdapter)
            {
                var data = tableAdapter.GetDataByID(aId);
                // Anything but exactly one row, whether none or a duplicate id, is reported as not
                // found.
                if (data.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.MemberAttachmentNotFound);
                }

                _row = (DLMember.STMEMBERATTACHMENTRow)data.Rows[0];
            }
        }

        /// <summary>
        /// Construeer een MemberAttachment op basis van de DataRow. In dit geval wordt de attachment
        /// (inhoud) niet ingeladen. Dit wordt pas gedaan wanneer de attachment property wordt gevraagd.
        /// </summary>
        /// <param name="aConnectedUser">Connected user object</param>
        /// <param name="aRow">De data row die de attachment bevat</param>
        public MemberAttachment(ConnectedUser aConnectedUser, DLMember.STMEMBERATTACHMENTRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        /// <summary>
        /// Id van de attachment.
        /// </summary>
        public int Id
        {
            get { return _row.attachment_sequence_id; }
            set { _row.attachment_sequence_id = value; }
        }

        /// <summary>
        /// Omschrijving van de attachment.
        /// </summary>
        public string Description
        {
            get { return _row.description; }
            // Text is cut to 50 characters to fit the column, and the same limit applies to the
            // other text setters.
            set { _row.description = Truncate(value, 50); }
        }

        /// <summary>
        /// The name of the file that contains the attachment.
        /// </summary>
        public string Filename
        {
            // Angle brackets are stripped only on read; the stored filename keeps them.
            get { return _row.filename.Replace(">", "").Replace("<", ""); }
            set { _row.filename = Truncate(value, 50); }
        }

        ///<summary>
        /// The person who created the attachment.
        /// </summary>
        public string CreatedBy
        {
            // A null created_by column reads as an empty string, so callers never get null here.
            get { return (! _row.Iscreated_byNull()) ? _row.created_by : string.Empty; }
            set { _row.created_by = Truncate(value, 50); }
        }

        /// <summary>
        /// The date and time the attachment was created.
        /// </summary>
        public DateTime CreatedOn
        {
            // DateTime.MinValue stands for a null created_on and has to be checked for before
            // display.
            get { return (! _row.Iscreated_onNull()) ? _row.created_on : DateTime.MinValue; }
            set { _row.created_on = value; }
        }

        /// <summary>
        /// De folder waarin de attachment wordt opgeslagen.
        /// </summary>
        public string Folder
        {
            get { return (! _row.IsfolderNull()) ? _row.folder : string.Empty; }
            set { _row.folder = Truncate(value, 50); }
        }

        /// <summary>
        /// De attachment zelf
        /// </summary>
        public byte[] Attachment
        {
            get
            {
                // 1. Controleer eerst of de file zich in de locale cache bevindt
                if (_filedata == null && !_row.Isattachment_hashNull() && _row.attachment_hash.Length > 0)
                {
                    // The extension is passed without the dot, so "scan.pdf" gives "pdf" to the
                    // cache lookup.
                    var extension = Path.GetExtension(Filename).Replace(".", string.Empty);
                    // AttachmentHash is safe here because the condition above already guarantees a
                    // stored non-empty hash, so it cannot start another load.
                    var cachedAttachment = ClubUtilities.GetFileFromCache(AttachmentHash, "MemberAttachment", extension);
                    if (cachedAttachment != null)
                    {
                        _filedata = cachedAttachment;
                        return _filedata;
                    }
                }

                // 2. Haal, indien absent, de gegevens uit de database
                if (_filedata != null)
                {
                    return _filedata;
                }

                using (var connection = ConnectedUser.GetConnection())
                {
                    if (_filedata == null)
                    {
                        // The database value is cast to byte[] without a DBNull check.
                        _filedata = (byte[])DLMemberAttachments.SelectAttachment(connection, Id);
                    }
                }

                // Maak ook ineens de Hash aan wanneer die absent is, maar er wel data is
                if (_row.Isattachment_hashNull() || _row.attachment_hash.Length == 0)
                {
                    _row.attachment_hash = ClubUtilities.Hash(_filedata);
                    Update();
                }

                // 3. Bewaar in lokale cache
                ClubUtilities.StoreFileInCache(_row.attachment_hash, "MemberAttachment", Filename, _filedata);
                return _filedata;
            }
            set
            {
                // Setting the bytes only changes the hash in memory; nothing is saved until Update
                // is called.
                _filedata = value;
                _filedataAssigned = true;
                if (_filedata == null)
                {
                    // An empty hash, not null, marks missing content, and the getter treats it as
                    // having no hash.
                    _row.attachment_hash = string.Empty;
                }
                else
                {
                    _row.attachment_hash = ClubUtilities.Hash(_filedata);
                }
            }
        }

        /// <summary>
        /// The hash stored for the attachment, or empty when no hash is stored.
        /// Unlike <see cref="AttachmentHash" /> this never loads the attachment.
        /// </summary>
        public string StoredHash => !_row.Isattachment_hashNull() ? _row.attachment_hash : string.Empty;

        /// <summary>
        /// Hash of the attachment bytes.
        /// If the stored hash is empty, loads the attachment and fills the hash.
        /// </summary>
        public string AttachmentHash
        {
            get
            {
                // An empty hash means "not computed yet", so reading this property can load the
                // bytes and write to the database.
                if (_row.Isattachment_hashNull() || _row.attachment_hash == string.Empty)
                {
                    if (Attachment == null)
                    {
                        return string.Empty;
                    }

                    _row.attachment_hash = ClubUtilities.Hash(Attachment);
                    Update();
                }

                return _row.attachment_hash;
            }
        }

        /// <summary>
        /// True when the given hash is non-empty and equal to the attachment hash.
        /// </summary>
        public bool MatchesHash(string aHash)
        {
            if (string.IsNullOrEmpty(aHash))
            {
                return false;
            }

            // Both sides must be non-empty and match exactly, case-sensitive, so two attachments
            // that both lack a hash never count as equal.
            var current = AttachmentHash;
            return !string.IsNullOrEmpty(current) && string.Equals(current, aHash, StringComparison.Ordinal);
        }

        /// <summary>
        /// Sla de wijzigingen in een gekoppelde attachment op.
        /// </summary>
        public void Update()
        {
            using (var tableAdapter = TableAdapters.MemberAttachmentTableAdapter)
            {
                using var connection = ConnectedUser.GetConnection();
                {
                    // The row is saved first and the bytes afterwards, because the bytes are
                    // written through a separate call keyed on Id.
                    tableAdapter.Update(_row);
                    if (_filedata != null || _filedataAssigned)
                    {
                        DLMemberAttachments.UpdateAttachment(connection, _filedata, Id);
                    }
                }
            }
        }
    }
}
