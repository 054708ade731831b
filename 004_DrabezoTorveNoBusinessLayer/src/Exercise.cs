/*
 * Wraps one fitness exercise row and keeps it in step with the database. An instance is built from
 * an id (loaded at once), from an existing row, or as a new row with mId set to -1. Property
 * setters only change the in-memory row; Update then inserts or updates it, saves any loaded
 * pictures under the exercise id, refreshes the cover image hash and replaces the entry in the
 * user's ExerciseCache. Groups, materials and muscles are read lazily and cached. The Set methods
 * rewrite those associations in the database directly and clear the matching cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Drabezo.TorveNo.DataLayer;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Interactie met Exercise
    /// </summary>
    public class Exercise : BusinessObject
    {
        #region Declarations
        /// <summary>
        /// Holds -1 for an exercise not yet inserted; Update uses it to choose between insert and
        /// update, and Delete uses it as the key.
        /// </summary>
        private int mId;
        /// <summary>
        /// Holds every scalar value; all properties read and write this row, and SetCoverImageHash
        /// locks on it.
        /// </summary>
        readonly DLFitness.STEXERCISERow mRow;
        /// <summary>
        /// Stay null until first read through their property; a Set method resets its table to null
        /// so the next read goes back to the database.
        /// </summary>
        private DLFitness.STEXERCISEGROUPDataTable mGroups;
        private DLFitness.STEXERCISEMATERIALDataTable mMaterials;
        private DLFitness.STEXERCISEMUSCLEDataTable mMuscles;
        /// <summary>
        /// Stays null until Pictures is read; a non-null value tells Update that pictures must be
        /// saved, and Update sets it back to null afterwards.
        /// </summary>
        private ExercisePictures mPictures;

        /// <summary>
        /// Path + filename to image in mobile app
        /// </summary>
        /// <returns></returns>
        public ImageInfo CoverImageInfo {
            // Yields a URL query for the cover image plus its hash, or null when there is no
            // cover. For Id 42 and a first picture with SequenceNo 3 the Url is
            // "type=exercise_picture&data=42;3&format=jpg". Sequence 1 is used when there is no
            // first picture.
            get {
                // HasCoverImage reads ImageHash, which can load pictures and write the hash to the
                // database when none is stored yet.
                if (!HasCoverImage)
                    return null;
                var sequenceNo = Pictures.GetFirstPicture?.SequenceNo ?? 1;
                return new ImageInfo { Url = $"type=exercise_picture&data={Id};{sequenceNo}&format=jpg", HashSha1 = ImageHash };
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// </summary>
        /// <param name="aConnectedUser">Current club</param>
        /// <param name="aExerciseId">exercise if</param>
        public Exercise(ConnectedUser aConnectedUser, int aExerciseId)
        {
            ConnectedUser = aConnectedUser;
            mId = aExerciseId;

            using (var ta = TableAdapters.ExerciseTableAdapter)
            {
                // Any count other than exactly one row, whether none or several, is treated as not
                // found.
                var dt = ta.GetDataByExerciseID(mId);
                if (dt.Rows.Count != 1)
                    throw new BLException(ReturnCodes.ExerciseNotFound);
                mRow = (DLFitness.STEXERCISERow)dt.Rows[0];
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="aConnectedUser">Current club</param>
        /// <param name="aExerciseRow">Exercise datarow</param>
        public Exercise(ConnectedUser aConnectedUser, DLFitness.STEXERCISERow aExerciseRow)
        {
            ConnectedUser = aConnectedUser;
            // Takes the row as given with no database call, so the caller must supply a complete
            // row.
            mId = aExerciseRow.exercise_id;
            mRow = aExerciseRow;
        }

        /// <summary>
        /// New Exercise
        /// </summary>
        /// <param name="aConnectedUser">Current club</param>
        public Exercise(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            // The -1 makes the first Update insert the row rather than update it.
            mId = -1; //New Exercise
            // The row is created from a fresh table and never added to it. It only carries values
            // until Update inserts them through the table adapter.
            var dt = new DLFitness.STEXERCISEDataTable();
            mRow = dt.NewSTEXERCISERow();
            mRow.active = true;
            mRow.attention_points = string.Empty;
            mRow.description = string.Empty;
            mRow.end_position = string.Empty;
            mRow.level = 1; // default begin
            mRow.movement = string.Empty;
            mRow.note = string.Empty;
            mRow.owner_id = 1;
            mRow.start_position = string.Empty;
            mRow.video = string.Empty;
        }
        #endregion

        #region Properties
        /// <summary>
        /// exercise_id
        /// </summary>
        public int Id
        {
            get { return mRow.exercise_id; }
            // Keeps mId and the row id equal so Update and Delete act on the same exercise the
            // getter reports.
            set
            {
                mId = value;
                mRow.exercise_id = value;
            }
        }

        /// <summary>
        /// description
        /// </summary>
        public string Description
        {
            get { return mRow.description.Trim(); }
            // Trims before cutting to 100 characters, so surrounding spaces do not use up the
            // limit.
            set { mRow.description = Truncate(value?.Trim(), 100); }
        }

        /// <summary>
        /// level
        /// </summary>
        public int Level
        {
            get { return mRow.level; }
            set { mRow.level = value; }
        }

        /// <summary>
        /// Start position
        /// </summary>
        public string StartPosition
        {
            // A database NULL reads as an empty string. The setter truncates to 700 characters
            // without trimming, so trimming happens only on read.
            get { return mRow.Isstart_positionNull() ? string.Empty : mRow.start_position.Trim(); }
            set { mRow.start_position = Truncate(value, 700); }
        }

        /// <summary>
        /// Movement
        /// </summary>
        public string Movement
        {
            get { return mRow.IsmovementNull() ? string.Empty : mRow.movement.Trim(); }
            set { mRow.movement = Truncate(value, 700); }
        }

        /// <summary>
        /// End position
        /// </summary>
        public string EndPosition
        {
            get { return mRow.Isend_positionNull() ? string.Empty : mRow.end_position.Trim(); }
            set { mRow.end_position = Truncate(value, 700); }
        }

        /// <summary>
        /// Attention points
        /// </summary>
        public string AttentionPoints
        {
            get { return mRow.Isattention_pointsNull() ? string.Empty : mRow.attention_points.Trim(); }
            set { mRow.attention_points = Truncate(value, 700); }
        }

        /// <summary>
        /// Video
        /// </summary>
        public string Video
        {
            get { return mRow.IsvideoNull() ? string.Empty : mRow.video.Trim(); }
            set { mRow.video = Truncate(value, 1000); }
        }

        /// <summary>
        /// True when the stored video is an https URL on an allow-listed YouTube host,
        /// on the default port and without user info.
        /// </summary>
        public bool IsYoutubeVideo => IsYoutubeUrl(Video);

        private static readonly string[] YoutubeHosts = { "youtube.com", "www.youtube.com", "m.youtube.com", "youtu.be" };

        public static bool IsYoutubeUrl(string aUrl)
        {
            // Anything that is not an absolute URI is rejected before the scheme, port, user info
            // and host checks.
            if (string.IsNullOrWhiteSpace(aUrl) || !Uri.TryCreate(aUrl.Trim(), UriKind.Absolute, out var uri))
                return false;
            return uri.Scheme == Uri.UriSchemeHttps
                && uri.IsDefaultPort
                && string.IsNullOrEmpty(uri.UserInfo)
                && YoutubeHosts.Contains(uri.Host, StringComparer.OrdinalIgnoreCase);
        }

        /// <summary>
        /// active
        /// </summary>
        public bool Active
        {
            get { return mRow.active; }
            set { mRow.active = value; }
        }

        /// <summary>
        /// Note
        /// </summary>
        public string Note
        {
            get { return mRow.IsnoteNull() ? string.Empty : mRow.note.Trim(); }
            set { mRow.note = Truncate(value, 255); }
        }


        #endregion

        #region Methods

        /// <summary>
        /// Delete this exercise
        /// </summary>
        public void Delete()
        {
            // All three deletes share one connection and run in this order: scheme links, then
            // member-scheme links, then the exercise row itself.
            using (SqlConnection connection = ConnectedUser.GetConnection())
            {
                //Delete all scheme associations
                DLSchemeExercises.DeleteByExerciseID(connection, this.mId);
                //Delete member-scheme associations
                DLMemberSchemeExercises.DeleteByExerciseID(connection, this.mId);
                //Delete the actual exercise
                DLExercises.DeleteByExerciseID(connection, this.mId);
            }
        }


        /// <summary>
        /// Save exercise
        /// </summary>
        public void Update()
        {
            // For a new exercise, Insert returns the new id, read in the same batch as the insert;
            // the pictures below need that id.
            if (mId == -1) //Insert
            {
                using (var ta = TableAdapters.ExerciseTableAdapter)
                {
                    // Passes the trimmed property values and the literal 1 in that position; the
                    // returned id is stored in both mId and the row, so pictures and associations
                    // saved afterwards use the new id.
                    mId = ta.Insert(
                        Description,
                        StartPosition,
                        Movement,
                        EndPosition,
                        AttentionPoints,
                        Video,
                        Active,
                        Note,
                        1,
                        Level,
                        null,null,null,null);
                    mRow.exercise_id = mId;
                }
            }
            else //Update
            {
                //Using sproc because of image
                using (var connection = ConnectedUser.GetConnection())
                {
                    // Sends the same values as the insert except the literal 1, keyed on mId.
                    DLExercises.UpdateExercise(connection, Description,
                        StartPosition,
                        Movement,
                        EndPosition,
                        AttentionPoints,
                        Video,
                        Active,
                        Note,
                        Level,
                        mId);
                }
            }

            // Pictures that were never read are left untouched in the database.
            if (mPictures != null)  // only update pictures is set
            {
                var i = 1;
                // Renumbers the rows that are not deleted from 1 in table order and stamps the
                // exercise id on them. For example, rows A, B (deleted) and C end up as A=1 and
                // C=2. The id stamp gives pictures added to a new exercise the id that was just
                // inserted.
                foreach (var row in mPictures.GetData())
                {
                    if (row.RowState != DataRowState.Deleted)
                    {
                        row.exercise_id = mId;
                        row.sequence_no = i;
                        i++;
                    }
                }

                using (var ta = TableAdapters.ExercisePictureTableAdapter)
                {
                    // One adapter Update writes the inserted, changed and deleted picture rows
                    // together.
                    ta.Update(mPictures.GetData());
                }
            }

            using (var connection = ConnectedUser.GetConnection())
            {
                // Runs on every Update, even when no pictures were loaded.
                DLExercises.SetlastImageTimestamp(connection, mId);
            }

            // Runs before mPictures is cleared, so the hash is worked out from the pictures just
            // saved. If no pictures were read, it loads them.
            SetCoverImageHash();
            // The database timestamp was set above; this keeps the cached row close to it without
            // reading it back.
            mRow.last_image_timstamp = Now;

            //Reset exercise picture dataset
            mPictures = null;

            //Update exercisecache
            ConnectedUser.ExerciseCache.UpdateExercise(this);
        }

        /// <summary>
        /// Returns the hash over the current first picture.
        /// If the hash in row.image_has is not correct, then we recalc it now.
        /// </summary>
        /// <returns></returns>
        public string ImageHash
        {
            // Works the hash out lazily: a NULL hash triggers SetCoverImageHash. It stays NULL
            // only if that call failed and was logged, and in that case an empty string is
            // returned.
            get
            {
                if (mRow.Ispicture_hashNull())
                    SetCoverImageHash();
                if (mRow.Ispicture_hashNull())
                    return string.Empty;
                return mRow.picture_hash;
            }
        }

        /// <summary>
        /// Sets the stored hash to match the first picture and writes it to the database only when
        /// it changed or was NULL. With no picture, an empty string is stored and written on every
        /// call, which HasCoverImage then reads as no cover.
        /// </summary>
        public void SetCoverImageHash()
        {
            try
            {
                var firstPicture = Pictures.GetFirstPicture;
                // Cached instances can be shared, so the check-and-write of the hash is serialized
                // per row.
                lock (mRow)
                {
                    if (firstPicture != null)
                    {
                        var newImageHash = firstPicture.ImageHash;
                        if (mRow.Ispicture_hashNull() || mRow.picture_hash != newImageHash)
                        {
                            mRow.picture_hash = firstPicture.ImageHash;
                            using (var connection = ConnectedUser.GetConnection())
                            {
                                DLExercises.UpdateHash(connection, newImageHash, Id);
                            }
                        }
                    }
                    else // no picture
                    {
                        mRow.picture_hash = string.Empty;
                        using (var connection = ConnectedUser.GetConnection())
                        {
                            DLExercises.UpdateHash(connection, string.Empty, Id);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are logged with the exercise id and not rethrown, so callers such as
                // ImageHash carry on with whatever hash the row still holds.
                InsertLoggingError(ex, true, $"ExerciseId {Id}");
            }
        }

        /// <summary>
        /// Return true when hash is set
        /// </summary>
        /// <returns></returns>
        public bool HasCoverImage => ImageHash.Length > 0;

        /// <summary>
        /// Load pictures on first call
        /// </summary>
        /// <returns></returns>
        public ExercisePictures Pictures
        {
            get
            {
                // Loaded once per instance by Id and kept, with its pending changes, until Update
                // clears it.
                if (mPictures == null)
                {
                    mPictures = new ExercisePictures(ConnectedUser, Id);
                }
                return mPictures;
            }
        }

        /// <summary>
        /// Copy this exercise with new id
        /// </summary>
        /// <returns></returns>
        public Exercise CopyExercise(string aDescription)
        {
            // Copies every scalar value except the description, which comes from the argument.
            var newExercise = new Exercise(ConnectedUser)
            {
                Description = aDescription,
                StartPosition = StartPosition,
                Movement = Movement,
                EndPosition = EndPosition,
                AttentionPoints = AttentionPoints,
                Video = Video,
                Level = Level,
                Active = Active,
                Note = Note
            };
            // This first Update inserts the copy so it has an id before associations and pictures
            // are attached to it.
            newExercise.Update();

            // The ids are turned into strings because the Set methods take string arrays and parse
            // them again.
            List<string> groups = new List<string>();
            foreach (DLFitness.STEXERCISEGROUPRow row in Groups)
            {
                groups.Add(row.group_id.ToString());
            }
            newExercise.SetGroups(groups.ToArray());

            List<string> materials = new List<string>();
            foreach (DLFitness.STEXERCISEMATERIALRow row in Materials)
            {
                materials.Add(row.material_id.ToString());
            }
            newExercise.SetMaterials(materials.ToArray());

            List<string> muscles = new List<string>();
            foreach (DLFitness.STEXERCISEMUSCLERow row in Muscles)
            {
                muscles.Add(row.muscle_id.ToString());
            }
            newExercise.SetMuscles(muscles.ToArray());

            //Copy pictures
            foreach (ExercisePicture picture in Pictures)
            {
                // Copies the raw image data into the new exercise's picture set, which was just
                // loaded empty for the new id.
                newExercise.Pictures.AddPicture(picture.ImageRaw);
            }
            // This second Update saves the copied pictures, sets the cover hash and puts the copy
            // into the cache.
            newExercise.Update();

            return newExercise;
        }

        /// <summary>
        /// Update groups in database
        /// </summary>
        /// <param name="aGroups"></param>
        public void SetGroups(string[] aGroups)
        {
            // Every existing group link is removed first, so the array replaces the full set. A
            // null array leaves the exercise with no groups.
            using (var connection = ConnectedUser.GetConnection())
            {
                DLExerciseGroups.DeleteByExerciseID(connection, Id);
            }

            if (aGroups != null)
            {
                var l = new List<int>();
                foreach (var s in aGroups)
                {
                    // Entries that do not parse are skipped, and repeated ids are inserted once.
                    // For example, {"3","x","3","7"} inserts 3 and 7.
                    if (int.TryParse(s, out int id))
                    {
                        if (!l.Contains(id))
                        { 
                            l.Add(id);
                            using (var ta = TableAdapters.ExerciseGroupTableAdapter)
                            {
                                ta.Insert(id, Id);
                            }
                        }
                    }
                }
            }

            // Set to null only after all inserts, so the next Groups read returns the new set.
            mGroups = null;  // Read again next time
        }

        /// <summary>
        /// Update materials in database
        /// </summary>
        /// <param name="aMaterials"></param>
        public void SetMaterials(string[] aMaterials)
        {
            // Same replace-all pattern as SetGroups, applied to material links.
            using (var connection = ConnectedUser.GetConnection())
            {
                DLExerciseMaterials.DeleteByExerciseID(connection, Id);
            }

            if (aMaterials != null)
            {
                var l = new List<int>();
                foreach (var s in aMaterials)
                {
                    if (int.TryParse(s, out int id))
                    {
                        if (!l.Contains(id))
                        { 
                            l.Add(id);
                            using (var ta = TableAdapters.ExerciseMaterialTableAdapter)
                            {
                                ta.Insert(id, Id);
                            }
                        }
                    }
                }
            }

            mMaterials = null;  // Read again next time
        }

        /// <summary>
        /// Update muscles in database
        /// </summary>
        /// <param name="aMuscles"></param>
        public void SetMuscles(string[] aMuscles)
        {
            // Same replace-all pattern as SetGroups, applied to muscle links.
            using (var connection = ConnectedUser.GetConnection())
            {
                DLExerciseMuscles.DeleteByExerciseID(connection, Id);
            }

            if (aMuscles != null)
            {
                var l = new List<int>();
                foreach (var s in aMuscles)
                {
                    if (int.TryParse(s, out int id))
                    {
                        if (!l.Contains(id))
                        {
                            l.Add(id);
                            using (var ta = TableAdapters.ExerciseMuscleTableAdapter)
                            {
                                ta.Insert(id, Id);
                            }
                        }
                    }
                }
            }

            mMuscles = null;  // Read again next time
        }

        /// <summary>
        /// Return datatable with association for exercise Groups
        /// </summary>
        /// <returns></returns>
        public DLFitness.STEXERCISEGROUPDataTable Groups
        {
            get
            {
                // The adapter is created on every read, but the query runs only while mGroups is
                // null.
                using (var ta = TableAdapters.ExerciseGroupTableAdapter)
                {
                    if (mGroups == null)
                    {
                        mGroups = ta.GetDataByExerciseID(Id);
                    }
                    return mGroups;
                }
            }
        }

        /// <summary>
        /// Return datatable with association for exercise Muscles
        /// </summary>
        /// <returns></returns>
        public DLFitness.STEXERCISEMUSCLEDataTable Muscles
        {
            get
            {
                using (var ta = TableAdapters.ExerciseMuscleTableAdapter)
                {
                    if (mMuscles == null)
                    {
                        mMuscles = ta.GetDataByExerciseID(Id);
                    }
                    return mMuscles;
                }
            }
        }

        /// <summary>
        /// Return datatable with association for exercise Materials
        /// </summary>
        /// <returns></returns>
        public DLFitness.STEXERCISEMATERIALDataTable Materials
        {
            get
            {
                using (var ta = TableAdapters.ExerciseMaterialTableAdapter)
                {
                    if (mMaterials == null)
                    {
                        mMaterials = ta.GetDataByExerciseID(Id);
                    }
                    return mMaterials;
                }
            }
        }

        /// <summary>
        /// Preload exercise association tables in bulk so that
        /// later lazy property access does not issue one database query per exercise.
        /// </summary>
        public void PreloadAssociations(DLFitness.STEXERCISEGROUPDataTable aGroups, DLFitness.STEXERCISEMUSCLEDataTable aMuscles, DLFitness.STEXERCISEMATERIALDataTable aMaterials)
        {
            // The tables are stored as given, and the getters return them without filtering by
            // exercise id.
            mGroups = aGroups;
            mMuscles = aMuscles;
            mMaterials = aMaterials;
        }

        /// <summary>
        /// Number of workouts (schemes) using this exercise
        /// </summary>
        /// <returns></returns>
        public int UsedInWorkoutsCount
        {
            get
            {
                // Queries the database on each read; the count is not cached.
                using (var connection = ConnectedUser.GetConnection())
                {
                    return new DLExerciseSearch(connection).CountSchemesUsingExercise(mId);
                }
            }
        }

        /// <summary>
        /// A database NULL comes back as null rather than a default DateTime.
        /// </summary>
        public DateTime? LastImageTimeStamp => mRow.Islast_image_timstampNull() ? null : (DateTime?)mRow.last_image_timstamp;

        #endregion
    }
}
