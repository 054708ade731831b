/*
 * Wraps one STEXERCISEPICTURE row as an image entity keyed by exercise id plus sequence number.
 * The id-and-sequence constructor loads the row through the table adapter and fails unless exactly
 * one row matches. The row constructor only wraps a row that may not be saved yet. Properties read
 * and write the row directly. Update writes the row back through the adapter, while Delete removes
 * the record by key with a direct call. Reading ImageHash can itself save the row.
 */
using Drabezo.TorveNo.DataLayer;
using SkiaSharp;
using System;
using System.Linq;
using System.Runtime.InteropServices.ComTypes;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Net.Http;
using Microsoft.Data.SqlClient;
namespace Drabezo.TorveNo.BusinessLayer
{
    public class ExercisePicture : BaseImageEntity, IImageEntity
    {
        /// <summary>
        /// Shared by every picture and by ExercisePictures, which re-encodes uploads and cached
        /// images in this format.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Jpeg;

        /// <summary>
        /// AddPicture resizes an upload into a square box of this many pixels when either side is
        /// larger. For example, 800x300 is resized and 400x300 is only re-encoded.
        /// </summary>
        public static int ImageMaxSize = 512;

        private readonly STEXERCISEPICTURERow mRow;

        public int ExerciseId => mRow.exercise_id;
        /// <summary>
        /// Id is the exercise id and not a picture key. A picture is identified by Id together with
        /// SequenceNo, as Delete and the URL both use.
        /// </summary>
        public override int Id => mRow.exercise_id;

        protected override ImageFormat _imageFormat => ImageFormat;

        protected override int _imageMaxSize => ImageMaxSize;
        public override bool IsInUse()
        {
            // Exercises can always be removed. But they need to be deleted from the profile or program if used.
            return false;
        }

        public ImageInfo ImageInfo
        {
            get
            {
                // For example, Id 12 and SequenceNo 3 give
                // "type=exercise_picture&data=12;3&format=jpg".
                return new ImageInfo()
                {
                    Url = string.Format("type={0}&data={1};{2}&format=jpg", "exercise_picture", Id, SequenceNo),
                    HashSha1 = ImageHash
                };
            }
        }

        public ExercisePicture(ConnectedUser aConnectedUser, int aExerciseId, int aSequence)
        {
            ConnectedUser = aConnectedUser;
            using (STEXERCISEPICTURETableAdapter adapter = TableAdapters.ExercisePictureTableAdapter)
            {
                STEXERCISEPICTUREDataTable pictures = adapter.GetDataByExerciseIdSeqNo(aExerciseId, aSequence);
                // Zero rows or more than one row for the pair both raise ExercisePictureNotFound.
                if (pictures.Rows.Count != 1) throw new BLException(ReturnCodes.ExercisePictureNotFound);
                mRow = (STEXERCISEPICTURERow)pictures.Rows[0];
                // The bytes are copied eagerly here. The row-only constructor leaves that to
                // LoadImage, which reads the same row.
                _picture = mRow.picture;
                mPictureLoaded = true;
            }
        }

        /* aRow might be a picture that isn't saved yet. In that case its primary key might not be set.
           This alternate constructor just fills the parameters. */
        public ExercisePicture(ConnectedUser aConnectedUser, STEXERCISEPICTURERow aRow)
        {
            ConnectedUser = aConnectedUser;
            this.mRow = aRow;
        }

        public override void LoadImage()
        {
            _picture = mRow.picture;
        }

        public override int SequenceNo
        {
            get => mRow.sequence_no;
            set => mRow.sequence_no = value;
        }

        public DateTime CreatedOn
        {
            get => mRow.created_on;
            set => mRow.created_on = value;
        }

        /// <summary>
        /// Unique identifier of an image in sha1
        /// </summary>
        public override string ImageHash
        {
            get
            {
                // A null or empty hash is computed from the stored bytes and saved at once through
                // Update, so a simple read of ImageHash can write to the database.
                if (mRow.Ispicture_hashNull() || mRow.picture_hash == string.Empty)
                {
                    mRow.picture_hash = ClubUtilities.Hash(mRow.picture);
                    Update();
                }

                return mRow.picture_hash;
            }
        }

        public override string Description { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }

        public override void UpdateImage()
        {
            throw new NotSupportedException();
        }

        public void ResetHash()
        {
            // Only clears the in-memory value. The next ImageHash read recomputes the hash and
            // persists it.
            mRow.Setpicture_hashNull();
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (STEXERCISEPICTURETableAdapter adapter = TableAdapters.ExercisePictureTableAdapter)
            {
                // The adapter acts on the row state, so an added row is inserted, a modified row
                // is updated and a deleted row is deleted.
                adapter.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            using (SqlConnection sqlConnection = ConnectedUser.GetConnection())
            {
                // Deletes by key straight in the database and leaves mRow untouched.
                DLExercisePictures.DeleteBySeqAndExerciseId(sqlConnection, Id, SequenceNo);
            }

            IsDeleted = true;
            return true;
        }
    }
}
