/*
 * Wraps one stored email attachment row, found by file id and sequence number, and loads its bytes
 * only when they are first read. The Attachment getter first tries a file cache keyed by the row's
 * hash. If that misses, it reads the bytes from the database, computes and saves a missing hash,
 * and puts the bytes in the cache. The row and the _filedata field are shared by the getter, the
 * setter and Update. Changes made through the setters reach the database only when Update is
 * called.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using System;
using Microsoft.Data.SqlClient;
using System.IO;




namespace Drabezo.TorveNo.BusinessLayer
{
    public class EmailFile : BusinessObject
    {
        /// <summary>
        /// Cached attachment bytes; null means they have not been loaded or were cleared through
        /// the setter.
        /// </summary>
        private byte[] _filedata;
        /// <summary>
        /// Backing row for every property; edits stay in memory until Update writes it through the
        /// table adapter.
        /// </summary>
        private readonly STEMAILFILERow mRow;

        public int FileId
        {
            get { return mRow.file_id; }
        }

        public EmailFile(ConnectedUser aConnectedUser, int aFileId, int aSeqNo)
        {
            this.ConnectedUser = aConnectedUser;

            using (STEMAILFILETableAdapter tableAdapter = this.TableAdapters.EmailFileTableAdapter)
            {
                STEMAILFILEDataTable table = tableAdapter.GetDataByFileIdSeqNo(aFileId, aSeqNo);

                // No row for this file id and sequence number pair stops construction with a
                // BLException.
                if (table.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.SuspensionQuantityLimitReached);
                }

                mRow = (STEMAILFILERow)table.Rows[0];
            }
        }

        public EmailFile(ConnectedUser aConnectedUser, STEMAILFILERow aRow)
        {
            this.ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public string FileName
        {
            get
            {
                // An empty stored name reads back as "-". Path.GetExtension then gives an empty
                // extension for cache lookups.
                return mRow.file_name.Length == 0 ? "-" : mRow.file_name;
            }

            set
            {
                mRow.file_name = value;
            }
        }

        public int SequenceNo
        {
            get
            {
                return mRow.sequence_no;
            }
            set
            {
                mRow.sequence_no = value;
            }
        }


        public byte[] Attachment
        {
            get
            {
                // The cache is tried only when a non-empty hash exists. This also keeps the
                // AttachmentHash call below from looping back into this getter, because with a
                // hash present it returns the stored value directly. Example: "report.pdf" gives
                // ".pdf", then "pdf" after the dot is removed.
                if (_filedata == null && !mRow.Isfile_hashNull() && mRow.file_hash.Length > 0)
                {
                    string extension = Path.GetExtension(FileName).Replace(".", "");
                    var file = ClubUtilities.GetFileFromCache(AttachmentHash, "EmailFile", extension);

                    if (file != null)
                    {
                        _filedata = file;
                        return _filedata;
                    }
                }

                if (_filedata != null)
                {
                    return _filedata;
                }

                using (SqlConnection connection = this.ConnectedUser.GetConnection())
                { 
                    if (_filedata == null)    
                    {
                        _filedata = (byte[]) DLEmailFiles.GetFile(connection, this.FileId, this.SequenceNo);
                    }

                    // A row loaded without a hash gets one from the bytes just read. Update then
                    // saves the hash and also writes those same bytes back.
                    if (mRow.Isfile_hashNull() || mRow.file_hash.Length == 0)
                    {
                        mRow.file_hash = ClubUtilities.Hash(_filedata);
                        this.Update();
                    }

                    ClubUtilities.StoreFileInCache(mRow.file_hash, "EmailFile", this.FileName, _filedata);
                    return _filedata;
                }


            }

            // Only changes memory: a new hash is computed, or cleared to empty for null, and
            // nothing is saved until Update. With the hash empty, the next read skips the cache
            // and goes to the database.
            set
            {
                _filedata = value;
                if (_filedata == null)
                {
                    mRow.file_hash = string.Empty;
                }
                else
                {
                    mRow.file_hash = ClubUtilities.Hash(_filedata);
                }
            }
        }
        public string AttachmentHash
        {
            get
            {
                // When no hash is stored, this reads Attachment (possibly from the database) to
                // compute one and saves it. If there is no content, it returns an empty string.
                if (mRow.Isfile_hashNull() || mRow.file_hash == string.Empty)
                {
                    if (this.Attachment == null)
                    {
                        return string.Empty;
                    }
                    mRow.file_hash = ClubUtilities.Hash(this.Attachment);
                    this.Update();
                }
                return mRow.file_hash;
            }
        }

        public void Update()
        {
            // Saves the row first, then writes _filedata as the content on a separate connection.
            // That is whatever is held at the time, including null if the bytes were never loaded.
            using (STEMAILFILETableAdapter tableAdapter = this.TableAdapters.EmailFileTableAdapter)
            {
                tableAdapter.Update(mRow);
                using (SqlConnection connection = this.ConnectedUser.GetConnection())
                {
                    DLEmailFiles.UpdateFileData(connection, _filedata, this.FileId, this.SequenceNo);
                }

            }
        }
    }
}
