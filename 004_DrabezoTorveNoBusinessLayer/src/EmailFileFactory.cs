/*
 * Gives table-level operations on email file rows: reading every sequence row of a file id,
 * deleting rows, reserving a new file id and inserting file content with its hash. A new file id
 * comes from the database sequence FileIdSequence. If that value already has rows, the sequence is
 * moved on so later calls do not collide. Each method opens and disposes its own adapter or
 * connection.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Microsoft.Data.SqlClient;




namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmailFileFactory : BusinessObject
    {
        public EmailFileFactory(ConnectedUser aConnectedUser)
        {
            this.ConnectedUser = aConnectedUser;
        }

        public STEMAILFILEDataTable GetByFilelId(int aFileId)
        {
            using (STEMAILFILETableAdapter tableAdapter = this.TableAdapters.EmailFileTableAdapter)
            {
                // Returns every sequence row stored under the file id. The returned table stays
                // usable after the adapter is disposed.
                return tableAdapter.GetDataByFileId(aFileId);
            }
        }

        public int DeleteByFileId(int aFileId)
        {
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            {
                DLEmailFiles.DeleteByFileId(connection, aFileId);
                // Returns 0 whatever the data layer call did.
                return 0;
            }
           
        }

        public int DeleteAll(int aFileId, int aOrignalSeqNo)
        {
            using (STEMAILFILETableAdapter tableAdapter = this.TableAdapters.EmailFileTableAdapter)
            {
                // Removes through the adapter's Delete keyed by file id and the given sequence
                // number; always returns 0.
                tableAdapter.Delete(aFileId, aOrignalSeqNo);
                return 0;
            }
        }

        public int SelectNextFileId()
        {
            int tempFileNumber;
            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            {
                // since in SQL the default is 0 we need to use sequence so the value is not reset back to 0
                // NEVER NEVER use the ConnectedUser.EmailFiles anymore for inserting!! 
                tempFileNumber = (int) DLEmailFiles.SelectNextFileIdSequence(connection);
                var countFileIds = DLEmailFiles.CountByFileId(connection, tempFileNumber);

                // The sequence value is already used by existing rows. This takes the value from
                // DLEmailFiles.SelectNextFileId, restarts the sequence one past it and returns
                // that value. Example: the sequence gives 40, file id 40 has rows,
                // SelectNextFileId returns 57, the sequence restarts at 58 and 57 is returned.
                if (countFileIds.Value > 0)
                {
                    // Handle the situation where the max file_id has just passed the running sequence.
                    var tempVal = DLEmailFiles.SelectNextFileId(connection);
                    this.ConnectedUser.ExecuteSQL(string.Format("alter SEQUENCE [dbo].[FileIdSequence] RESTART WITH {0}", tempVal == null ? (int?)null : tempVal.Value + 1), true);
                    tempFileNumber = tempVal.Value;
                }

                return tempFileNumber;
            }
        }

        public void Insert(int aFileId, int aSeqNo, string aFileName, byte[] aFileData)
        {
            // The hash is stored alongside the content so EmailFile can find the bytes in the file
            // cache without hashing them again.
            string hash = ClubUtilities.Hash(aFileData);

            using (SqlConnection connection = this.ConnectedUser.GetConnection())
            {
                // NEVER NEVER use the ConnectedUser.EmailFiles anymore for inserting!! 
                DLEmailFiles.InsertFile(connection, aFileId, aSeqNo, aFileName, aFileData, hash);
            }
        }
    }
}
