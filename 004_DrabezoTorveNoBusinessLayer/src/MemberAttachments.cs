using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Alle MemberAttachment entities in een enumerable groep.
    /// </summary>
    public class MemberAttachments : BaseEnumerable<MemberAttachment>
    {
        private DLMember.STMEMBERATTACHMENTDataTable _data;
        private readonly int _memberId;

        /// <summary>
        /// The id of the Member for the attachments
        /// </summary>
        public int MemberId => _memberId;

        /// <summary>
        /// Geef alle attachments bij een gegeven deelnemer.
        /// </summary>
        /// <param name="connectedUser">Connected user object</param>
        /// <param name="memberId">Het nummer van de deelnemer</param>
        public MemberAttachments(ConnectedUser connectedUser, int memberId) : base(connectedUser)
        {
            _memberId = memberId;
            Refresh();
        }

        /// <summary>
        /// Geef alle attachments van een deelnemer
        /// </summary>
        /// <param name="connectedUser">Connected user object</param>
        /// <param name="memberId">Het nummer van de deelnemer</param>
        /// <param name="data">De te gebruiken gegevens</param>
        public MemberAttachments(ConnectedUser connectedUser, int memberId, DLMember.STMEMBERATTACHMENTDataTable data)
            : base(connectedUser)
        {
            _memberId = memberId;
            _data = data;
            // A table passed in is used as it is, without a database read, and the item list is
            // rebuilt from it.
            ResetList();
        }

        /// <summary>
        /// Lees alle gegevens uitl de database opnieuw in.
        /// </summary>
        public void Refresh()
        {
            using (var adapter = TableAdapters.MemberAttachmentTableAdapter)
            {
                _data = adapter.GetDataByMemberId(_memberId);
                ResetList();
            }
        }

        /// <summary>
        /// Find an attachment by Id. If not found, return null.
        /// </summary>
        /// <param name="id">The Id to search</param>
        /// <returns>The found attachment, or <c>null</c> when the attachment id is not in this collection.</returns>
        public MemberAttachment FindAttachmentById(int id)
        {
            lock (Lock)
            {
                return Items.FirstOrDefault(x => x.Id == id);
            }
        }

        /// <summary>
        /// Remove an attachment with a given Id
        /// </summary>
        /// <param name="id">The Id to remove</param>
        public void RemoveAttachment(int id)
        {
            using (var connection = ConnectedUser.GetConnection())
            {
                // The row is deleted in the database first; the local row is then removed and its
                // change accepted, so a later Update does not try to delete it again.
                DLMemberAttachments.DeleteAttachment(connection, id);
            }
            var row = _data.FindByattachment_sequence_id(id);
            if (row != null)
            {
                row.Delete();
                row.AcceptChanges();
            }

            // The list is rebuilt even when the id was not in the local table.
            ResetList();
        }

        /// <summary>
        /// De in deze factory gebruikte data
        /// </summary>
        public DLMember.STMEMBERATTACHMENTDataTable Data
        {
            get => _data;
            set
            {
                _data = value;
                ResetList();
            }
        }

        /// <summary>
        /// Voeg een attachment toe.
        /// </summary>
        /// <param name="attachment">De bijlage</param>
        /// <param name="filename">The name of the file containing the attachment</param>
        /// <param name="createdBy">The user that adds the attachment</param>
        /// <param name="folder">The folder in which the attachment will be stored</param>
        public void AddAttachment(byte[] attachment, string filename, string createdBy, string folder = "")
        {
            // The hash is taken after preparation, so it describes the stored bytes (resized JPEG
            // or compressed PDF) and not the uploaded ones.
            PrepareAttachment(ref attachment, ref filename);
            InsertAttachment(attachment, filename, createdBy, folder, ClubUtilities.Hash(attachment));
        }

        /// <summary>
        /// Inserts an attachment only when no member attachment has the same content hash.
        /// </summary>
        /// <param name="attachment">The attachment bytes</param>
        /// <param name="filename">The name of the file containing the attachment</param>
        /// <param name="createdBy">The user that adds the attachment</param>
        /// <param name="folder">The folder in which the attachment will be stored</param>
        /// <returns>The added row (<c>true</c>) or the existing row with the same hash (<c>false</c>)</returns>
        public (MemberAttachment Attachment, bool Inserted) AddAttachmentIfNew(byte[] attachment, string filename, string createdBy, string folder = "")
        {
            PrepareAttachment(ref attachment, ref filename);
            var hash = ClubUtilities.Hash(attachment);
            // Duplicates are checked only within this member's loaded rows, using StoredHash so
            // that no attachment content is loaded.
            var existing = FindAttachmentByHash(hash);
            if (existing != null)
            {
                return (existing, false);
            }

            var id = InsertAttachment(attachment, filename, createdBy, folder, hash);
            return (FindAttachmentById(id), true);
        }

        /// <summary>
        /// Find an attachment by stored content hash. Returns null for empty <paramref name="hash" /> or when absent.
        /// </summary>
        public MemberAttachment FindAttachmentByHash(string hash)
        {
            if (string.IsNullOrEmpty(hash))
            {
                return null;
            }

            lock (Lock)
            {
                return Items.FirstOrDefault(x => string.Equals(x.StoredHash, hash, StringComparison.Ordinal));
            }
        }

        /// <summary>
        /// Images are checked by extension, but PDFs by their content.
        /// </summary>
        private static void PrepareAttachment(ref byte[] attachment, ref string filename)
        {
            // The name is cut to 50 characters before the extension is read, so a name longer than
            // that can lose its extension.
            filename = BusinessObject.Truncate(filename, 50);

            var extension = Path.GetExtension(filename).ToLower();
            if ((extension == ".bmp") || (extension == ".jpg") || (extension == ".jpeg") || (extension == ".png"))
            {
                // Every bitmap, JPEG or PNG is re-encoded as JPEG within 1024x1024, and the name
                // then changes to .jpg; for example "photo.png" becomes "photo.jpg".
                attachment = ClubUtilities.ResizeImage(attachment, 1024, 1024, ImageFormat.Jpeg);
                filename = Path.ChangeExtension(filename, ".jpg");
            }
            else if (PdfCompressor.IsPdf(attachment))
            {
                attachment = PdfCompressor.Compress(attachment);
            }
        }

        private int InsertAttachment(byte[] attachment, string filename, string createdBy, string folder, string hash)
        {
            var newRow = _data.NewSTMEMBERATTACHMENTRow();
            newRow.created_by = createdBy;
            newRow.created_on = Now;
            newRow.member_id = _memberId;
            // The description starts as the filename, which has already been cut to 50 characters.
            newRow.description = filename;
            newRow.filename = filename;
            newRow.folder = folder;
            newRow.attachment_hash = hash;
            _data.AddSTMEMBERATTACHMENTRow(newRow);
            using (var adapter = TableAdapters.MemberAttachmentTableAdapter)
            {
                using var connection = ConnectedUser.GetConnection();
                // This saves every pending change in the table, not only the new row.
                adapter.Update(_data);
                // The new id is read back as the latest id for this member and the bytes are then
                // written separately; Value fails if no id comes back.
                var id = DLMemberAttachments.SelectLastId(connection, _memberId).Value;
                DLMemberAttachments.UpdateAttachment(connection, attachment, id);
                ResetList();
                return id;
            }
        }

        /// <summary>
        /// Sla de wijzigingen op
        /// </summary>
        public void Update()
        {
            using var tableAdaper = TableAdapters.MemberAttachmentTableAdapter;
            tableAdaper.Update(_data);
        }

        /// <summary>
        /// Geef de lijst met folders die gebruikt zijn bij de attachments.
        /// </summary>
        public List<string> FolderList
        {
            get
            {
                var list = new List<string>();
                // Sorting by folder first and skipping repeats gives a sorted list of distinct
                // folders, with null and empty folders left out.
                foreach (DLMember.STMEMBERATTACHMENTRow row in _data.Select("", "folder"))
                {
                    if (!row.IsfolderNull() && (row.folder.Length > 0) && (!list.Contains(row.folder)))
                    {
                        list.Add(row.folder);
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Reset de inhoud
        /// </summary>
        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                if (_data == null)
                {
                    return;
                }

                foreach (DLMember.STMEMBERATTACHMENTRow row in _data.Rows)
                {
                    // Rows deleted but not yet accepted stay in the table, so they are skipped to
                    // keep them out of the items.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new MemberAttachment(ConnectedUser, row));
                    }
                }
            }
        }
    }
}
