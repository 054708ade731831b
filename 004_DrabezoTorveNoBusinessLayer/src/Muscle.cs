/*
 * Wraps one muscle row, either loaded by id or handed in by a caller that already holds it, and
 * exposes its fields with length limits on text. The movement pattern is not part of the row: it
 * is read lazily through DLCoachSearch and normalized to one of the known pattern names. It is
 * written back either at once by UpdateMovementPattern or by Update when the setter has marked it
 * changed. Update and Delete write straight to the database through DLMuscles by id. Image loading
 * tries the picture cache by hash before the database, filling in a missing hash on the way.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;
using System.Drawing;
using System.Drawing.Imaging;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Muscle : BaseImageEntity, IImageEntity, IEntity
    {
        /// <summary>
        /// Static and public, so changing it changes the format for every Muscle instance at once.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;
        public static int ImageMaxSize = 64;

        /// <summary>
        /// The movement patterns a muscle can belong to, used to split
        /// training stress per movement type. "none" belongs to no group.
        /// </summary>
        public const string PatternPush = "push";
        public const string PatternPull = "pull";
        public const string PatternLegs = "legs";
        public const string PatternCore = "core";
        public const string PatternNone = "none";
        /// <summary>
        /// Lookup list for NormalizeMovementPattern; "none" is included so it normalizes to itself.
        /// </summary>
        public static readonly string[] MovementPatterns = { PatternPush, PatternPull, PatternLegs, PatternCore, PatternNone };

        #region Fields

        private readonly int mId;
        private readonly STMUSCLERow mRow;
        /// <summary>
        /// Null means not loaded yet; mMovementPatternChanged records a setter call that has not
        /// been written.
        /// </summary>
        private string mMovementPattern;
        private bool mMovementPatternChanged;

        #endregion Fields

        #region Properties

        public override int Id
        {
            get { return mRow.muscle_id; }
        }

        public bool HasParentId
        {
            get { return !mRow.Isparent_idNull(); }
        }

        protected override ImageFormat _imageFormat
        {
            get { return ImageFormat; }
        }

        protected override int _imageMaxSize
        {
            get { return ImageMaxSize; }
        }
        #endregion Properties

        public override bool IsInUse()
        {
            return false;
        }

        #region Constructors

        public Muscle(ConnectedUser aConnectedUser, int aMuscleId)
        {
            ConnectedUser = aConnectedUser;
            mId = aMuscleId;
            STMUSCLEDataTable lData = new STMUSCLEDataTable();
            using (STMUSCLETableAdapter lAdapter = TableAdapters.MuscleTableAdapter)
            {
                lAdapter.FillByMuscleID(lData, mId);
                // Zero rows and more than one row both throw MuscleNotFound.
                if (lData.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.MuscleNotFound);
                }
                mRow = (STMUSCLERow)lData.Rows[0];
            }
        }

        public Muscle(ConnectedUser aConnectedUser, STMUSCLERow aRow)
        {
            ConnectedUser = aConnectedUser;
            mId = aRow.muscle_id;
            mRow = aRow;
        }

        #endregion Constructors

        #region Methods

        #region IEntity Members

        [Translatable(TranslationType.MuscleDescription)]
        override public string Description
        {
            get { return mRow.description; }
            // Longer values are cut to 100 characters.
            set { mRow.description = Truncate(value, 100); }
        }

        /// <summary>
        /// Returns the muscle name in the given language, falling back to the
        /// raw description when no translation has been stored.
        /// </summary>
        public string DescriptionTranslation(string aLangId)
        {
            return ConnectedUser.Translations.TranslateOrDefault(Id, TranslationType.MuscleDescription, aLangId, Description);
        }

        public int Level
        {
            get { return mRow.level; }
            set { mRow.level = value; }
        }

        public string Note
        {
            get { return mRow.IsnoteNull() ? string.Empty : mRow.note; }
            set { mRow.note = Truncate(value, 255); }
        }

        public int? ParentId
        {
            // A missing parent reads as 0, not null; Update relies on HasParentId to send null
            // instead.
            get { return mRow.Isparent_idNull() ? 0 : mRow.parent_id; }
            set
            {
                if (value.HasValue)
                {
                    mRow.parent_id = value.Value;
                }
                else
                {
                    mRow.Setparent_idNull();
                }
            }
        }

        /// <summary>
        /// Normalizes a movement pattern value: only the exact lowercase names
        /// of MovementPatterns are accepted, everything else collapses to
        /// "none".
        /// </summary>
        public static string NormalizeMovementPattern(string aPattern)
        {
            // Input is trimmed and lowercased before the lookup, so " Push " becomes "push", while
            // "squat", an empty string or null all end up as "none".
            string lNormalized = (aPattern ?? "").Trim().ToLowerInvariant();
            return System.Array.IndexOf(MovementPatterns, lNormalized) >= 0 ? lNormalized : PatternNone;
        }

        /// <summary>
        /// The movement pattern of this muscle for training stress splitting.
        /// Lazy-loaded from the database and stored with its own statement.
        /// </summary>
        public string MovementPattern
        {
            get
            {
                // Loaded once per instance; later reads return the cached value even if the
                // database changes.
                if (mMovementPattern == null)
                {
                    using (var lConnection = ConnectedUser.GetConnection())
                    {
                        mMovementPattern = NormalizeMovementPattern(new Drabezo.TorveNo.DataLayer.DLCoachSearch(lConnection).GetMuscleMovementPattern(Id));
                    }
                }
                return mMovementPattern;
            }
            set
            {
                mMovementPattern = NormalizeMovementPattern(value);
                // Only marks the change; nothing is written until Update or UpdateMovementPattern
                // runs.
                mMovementPatternChanged = true;
            }
        }

        public void UpdateMovementPattern(string aPattern)
        {
            mMovementPattern = NormalizeMovementPattern(aPattern);
            using (var lConnection = ConnectedUser.GetConnection())
            {
                new Drabezo.TorveNo.DataLayer.DLCoachSearch(lConnection).SetMuscleMovementPattern(Id, mMovementPattern);
                // Cleared only after the write has returned, so a write that throws leaves a
                // pending setter change flagged.
                mMovementPatternChanged = false;
            }
        }

        /// <summary>
        /// Queries the database on every read; a null count is treated as no sub-muscles.
        /// </summary>
        public bool CheckMuscleSubExist
        {
            get
            {
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    int? lCount = DLMuscles.CountByParentId(lConnection, Id);
                    return lCount.HasValue && lCount.Value > 0;
                }
            }
        }

        /// <summary>
        /// Deletes by id directly in the database and returns true; the row held by this object is
        /// not changed.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DLMuscles.DeleteByMuscleID(lConnection, mId);

            }
            return true;
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // The row's fields are sent by id; ParentId is passed only when a parent is set,
                // otherwise null.
                DLMuscles.UpdateByMuscleId(lConnection, Description, Level, Note, HasParentId ? ParentId : null, mId);
            }
            // The pattern is stored with a separate statement after the row update.
            if (mMovementPatternChanged)
            {
                UpdateMovementPattern(mMovementPattern);
            }
            return new ReturnModel();
        }

        #endregion IEntity Members

        #region IImageEntity Members

        public override string ImageHash
        {
            get { return mRow.Ispicture_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(mRow.picture_hash); }
        }

        public override void LoadImage()
        {
            //First check whether the picture is in the cache.
            if (HasImage)
            {
                // A cache hit ends loading here without a database read.
                Image lImage = ClubUtilities.GetPictureFromCache(ImageHash, "Muscle", ImageFormatExtension);
                if (lImage != null)
                {
                    Image = lImage;
                    mPictureLoaded = true;
                    return;
                }
            }

            // On a cache miss, or when there is no hash, the bytes are read from the database.
            _picture = GetPictureFromDb;
            mPictureLoaded = true;

            //Update because old data may not have image hash.
            if (_picture != null && mRow.Ispicture_hashNull())
            {
                // UpdateImage computes and stores the hash, so ImageHash is no longer empty when
                // the picture is put into the cache below.
                UpdateImage();
            }
            ClubUtilities.StorePictureInCache(ImageHash, "Muscle", Image, ImageFormat);
        }

        protected byte[] GetPictureFromDb
        {
            get
            {
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    return Drabezo.TorveNo.DataLayer.DLMuscles.SelectPicture(lConnection, Id);
                }
            }
        }

        public override void UpdateImage()
        {
            // A null picture clears the hash in the row and in the database, and stores a null
            // picture.
            if (_picture == null)
            {
                mRow.Setpicture_hashNull();
                using (var lConnection = ConnectedUser.GetConnection())
                {
                    Drabezo.TorveNo.DataLayer.DLMuscles.UpdateImage(lConnection, _picture, null, Id);
                }
                return;
            }
            // The same hash goes into the row and to the database, so ImageHash and the stored
            // hash agree.
            mRow.picture_hash = Drabezo.TorveNo.BusinessLayer.ClubUtilities.Hash(_picture);

            using (var lConnection = ConnectedUser.GetConnection())
            {
                Drabezo.TorveNo.DataLayer.DLMuscles.UpdateImage(lConnection, _picture, Drabezo.TorveNo.BusinessLayer.ClubUtilities.Hash(_picture), Id);
            }
        }

        #endregion IImageEntity Members
        #endregion methods
    }
}
