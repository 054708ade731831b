/*
 * Holds the attachments of one file id as EmailFile items, backed by a table filled once in the
 * constructor. Refresh rebuilds the items from that table, highest sequence number first. Add
 * inserts into the database, then adds the same row to the in-memory table and places the new item
 * at the front, which keeps that order without reloading. Both Refresh and Add run under Lock.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Microsoft.Data.SqlClient;
using System.Linq;




namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmailFiles : BaseEnumerable<EmailFile>
    {
        private readonly STEMAILFILEDataTable _data;

        public int FileId { get; }

        public EmailFiles(ConnectedUser connectedUser, int fileId) : base(connectedUser)
        {
            FileId = fileId;

            _data = new STEMAILFILEDataTable();
            
            using (STEMAILFILETableAdapter tableAdapter = this.TableAdapters.EmailFileTableAdapter)
            {
                tableAdapter.FillByFileId(_data, fileId);

                Refresh();
            }
        }

        public void Refresh()
        {
            lock (Lock)
            {
                Items.Clear();

                // select to get data in order of sequence, the latest sequence first
                foreach (STEMAILFILERow row in _data.Select("", "sequence_no desc"))
                {
                    Items.Add(new EmailFile(ConnectedUser, row));
                }
            }
        }

        public void Add(string fileName, byte[] content)
        {
            lock(Lock)
            {
                // The next sequence number is the highest number in the in-memory table plus one,
                // or 1 for an empty table. Example: sequences 1, 2 and 5 give 6.
                var seqno = _data.Rows.Count == 0 ? 1 : _data.AsEnumerable().Max(r => r.sequence_no) + 1;
                var hash = ClubUtilities.Hash(content);

                using (SqlConnection connection = ConnectedUser.GetConnection())
                {
                    DLEmailFiles.InsertFile(connection, FileId, seqno, fileName, content, hash);

                    // The new row carries no content. EmailFile loads the bytes later from the
                    // cache or the database.
                    var row = _data.NewSTEMAILFILERow();

                    row.sequence_no = seqno;
                    row.file_hash = hash;
                    row.file_name = fileName;
                    row.file_id = FileId;

                    _data.AddSTEMAILFILERow(row);

                    // The row was already inserted by InsertFile. Marking it unchanged keeps a
                    // later adapter update from inserting it a second time.
                    _data.AcceptChanges();

                    // Index 0 matches the descending order Refresh produces, since the new
                    // sequence number is the largest.
                    Items.Insert(0, new EmailFile(ConnectedUser, row));
                }
            }
        }
    }
}
