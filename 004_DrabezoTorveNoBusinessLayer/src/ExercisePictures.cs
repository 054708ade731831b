/*
 * Holds the picture rows of one exercise in a DataTable, with an Items list of ExercisePicture
 * wrappers over the same row objects. The constructor loads the rows. Any row whose hash field
 * holds an https address is then downloaded, turned into picture bytes, re-hashed and saved, and
 * the exercise cover hash and picture cache are refreshed. Remove and AddPicture change only the
 * in-memory table. Those changes stay in the table returned by GetData until something writes it
 * back, and Refresh discards them.
 */
using System;
using System.Data;
using System.Linq;
using System.Net;
using System.Threading;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using System.Drawing;
using System.IO;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ExercisePictures : BaseEnumerable<ExercisePicture>
    {
        /// <summary>
        /// These are the same row objects that Items wraps, so an edit through either one shows in
        /// the other.
        /// </summary>
        private STEXERCISEPICTUREDataTable mData;
        private readonly int mExerciseId;

        public STEXERCISEPICTUREDataTable GetData()
        {
            return mData;
        }

        public ExercisePictures(ConnectedUser aConnectedUser, int aExerciseId) : base(aConnectedUser)
        {
            mExerciseId = aExerciseId;
            Refresh();
            // One try covers the whole loop. A failed download is logged and ends processing of
            // the remaining rows, but the constructor still succeeds.
            try
            {
                foreach (STEXERCISEPICTURERow row in mData)
                {
                    // A hash field starting with "https" is treated as an image address to fetch,
                    // not as a hash.
                    if (!row.Ispicture_hashNull() && row.picture_hash.StartsWith("https"))
                    {
                        using (WebClient wc = new WebClient())
                        {
                            using (var stream = wc.OpenRead(row.picture_hash))
                            {
                                using (var myBmp = new Bitmap(stream))
                                {
                                    if (myBmp != null)
                                    {
                                        var exercise = new Exercise(this.ConnectedUser, aExerciseId);
                                        var exercisePic = new ExercisePicture(this.ConnectedUser, row) { Image = myBmp };
                                        // ResetHash runs before Update so the address is not saved
                                        // back as the hash. row.picture is set only afterwards.
                                        // The ImageHash read in the cache call then finds the hash
                                        // null, hashes these bytes and calls Update again.
                                        exercisePic.ResetHash();
                                        exercisePic.Update();
                                        row.picture = exercisePic.ImageRaw;
                                        exercise.SetCoverImageHash();
                                        ClubUtilities.StorePictureInCache(exercisePic.ImageHash, "Exercise", myBmp, ExercisePicture.ImageFormat);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                InsertLoggingError(exc);
            }
        }

        public void Refresh()
        {
            using (STEXERCISEPICTURETableAdapter adapter = TableAdapters.ExercisePictureTableAdapter)
            {
                // Replaces the table completely, so unsaved adds and removes are lost.
                mData = adapter.GetDataByExerciseId(mExerciseId);
                ResetList();
            }
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                foreach (STEXERCISEPICTURERow row in mData)
                {
                    // Rows marked deleted by Remove are skipped. Reading the fields of a deleted
                    // DataRow throws.
                    if (row.RowState != DataRowState.Deleted)
                    {
                        Items.Add(new ExercisePicture(this.ConnectedUser, row));
                    }
                }
            }
        }

        public ExercisePicture GetFirstPicture
        {
            get
            {
                ExercisePicture first = null;
                foreach(STEXERCISEPICTURERow row in mData)
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        // The lowest sequence_no wins, and on a tie the earlier row is kept. For
                        // example, sequences 3, 1, 2 give the picture with 1.
                        if (first == null || first.SequenceNo > row.sequence_no)
                        {
                            first = new ExercisePicture(ConnectedUser, row);
                        }
                    }
                }

                return first;
            }
        }

        public void Remove(int aSequence)
        {
            // An unknown sequence is ignored. Delete drops a row that was never saved and only
            // marks a loaded row as deleted.
            STEXERCISEPICTURERow row = mData.FindByexercise_idsequence_no(mExerciseId, aSequence);
            if (row != null)
            {
                row.Delete();
            }
            // Items is rebuilt, so wrappers handed out earlier no longer belong to the list.
            ResetList();
        }

        public int AddPicture(byte[] aPicture) // Returns the sequence number of the added picture.
        {
            using (var msReader = new MemoryStream(aPicture))
            {
                Bitmap bitmap;
                try
                {
                    bitmap = new Bitmap(msReader, true);
                }
                catch (Exception ex)
                {
                    // Any decoding failure reaches callers as UnsupportedImageException, with the
                    // original exception as the inner exception.
                    throw new UnsupportedImageException(ex);
                }
                using (Bitmap tmpBitmap = bitmap)
                {
                    // Straighten photos taken sideways via the EXIF orientation tag
                    // before any scaling.
                    ClubUtilities.ExifRotate(tmpBitmap);

                    // Both branches re-encode in ImageFormat, so the stored bytes are never the
                    // uploaded bytes themselves.
                    if (tmpBitmap.Width > ExercisePicture.ImageMaxSize || tmpBitmap.Height > ExercisePicture.ImageMaxSize)
                    {
                        using (var resizedPicture = (Bitmap)ClubUtilities.ResizeImage(tmpBitmap, new Size(ExercisePicture.ImageMaxSize, ExercisePicture.ImageMaxSize)))
                        {
                            using (MemoryStream msWriter = new MemoryStream())
                            {
                                resizedPicture.Save(msWriter, ExercisePicture.ImageFormat);
                                aPicture = msWriter.ToArray();
                            }
                        }
                    }
                    else
                    {
                        using (MemoryStream msWriter = new MemoryStream())
                        {
                            tmpBitmap.Save(msWriter, ExercisePicture.ImageFormat);
                            aPicture = msWriter.ToArray();
                        }
                    }

                    // The new sequence is one above the highest live sequence. Live rows 1, 2 and
                    // 5 give 6, and an empty set gives 1.
                    int newSequence = 1;
                    foreach (STEXERCISEPICTURERow row in mData)
                    {
                        if (row.RowState != DataRowState.Deleted && row.sequence_no >= newSequence)
                        {
                            newSequence = row.sequence_no + 1;
                        }
                    }

                    STEXERCISEPICTURERow newRow = mData.NewSTEXERCISEPICTURERow();
                    newRow.sequence_no = newSequence;
                    newRow.picture = aPicture;
                    newRow.exercise_id = mExerciseId;
                    newRow.created_on = this.ConnectedUser.Now;
                    // The hash is taken from the re-encoded bytes, which matches what ImageHash
                    // would compute.
                    newRow.picture_hash = ClubUtilities.Hash(aPicture);
                    // The row is only added to the table. Nothing is written to the database here.
                    mData.AddSTEXERCISEPICTURERow(newRow);
                    return newSequence;
                }
            }
        }
    }

    /// <summary>
    /// The uploaded bytes are not an image the server can decode. Raised by AddPicture
    /// instead of the raw decoding exception.
    /// </summary>
    public class UnsupportedImageException : Exception
    {
        /// <summary>
        /// The message is fixed, and inner keeps the decoder's own exception.
        /// </summary>
        public UnsupportedImageException(Exception inner)
            : base("The uploaded file is not a supported image format.", inner) { }
    }
}
