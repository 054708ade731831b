/*
 * Wraps one row of the option table and reads and writes its name, note, access group and picture
 * through the typed row and the option table adapter. Property setters change only the in-memory
 * row; Update sends that row to the database. UpdateImage writes the picture and its hash
 * directly. LoadImage tries the picture cache by hash first, falls back to the database, and
 * stores the result in the cache. Delete is refused while any sub-option row still references the
 * option.
 */
using static Drabezo.TorveNo.DataLayer.DLMember;
using Drabezo.TorveNo.DataLayer.DLMemberTableAdapters;
using System.Drawing;
using System.Drawing.Imaging;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Option : BaseImageEntity, IImageEntity
    {
        private readonly STOPTIONRow mRow;
        /// <summary>
        /// These are public static fields shared by every Option. The overrides below read them, so
        /// changing them affects all instances at once.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;
        public static int ImageMaxSize = 64;

        public override int Id
        {
            get
            {
                return mRow.option_id;
            }
        }

        protected override ImageFormat _imageFormat => ImageFormat;

        protected override int _imageMaxSize => ImageMaxSize;

        public Option(ConnectedUser aConnectedUser, int aOptionId)
        {
            ConnectedUser = aConnectedUser;

            var t = new STOPTIONDataTable();
            using (STOPTIONTableAdapter ta = TableAdapters.OptionTableAdapter)
            {
                ta.FillById(t, aOptionId);

                // The lookup by id must yield exactly one row; anything else raises BLException
                // with OptionIdNotFound.
                if (t.Rows.Count != 1)
                    throw new BLException(ReturnCodes.OptionIdNotFound);

                mRow = (STOPTIONRow)t.Rows[0];
            }
        }

        /// <summary>
        /// Uses the given row directly, so edits through this object change that row inside its
        /// owning table, which is how Options shares rows with its items.
        /// </summary>
        public Option(ConnectedUser aConnectedUser, STOPTIONRow aOptionRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aOptionRow;
        }

        public override string Description
        {
            get
            {
                return mRow.option_name;
            }
            set
            {
                // The value passes through Truncate with a limit of 50 before it reaches the row.
                mRow.option_name = Truncate(value, 50);
            }
        }

        public string Note
        {
            get
            {
                if (!mRow.IsnoteNull())
                    return mRow.note;

                return string.Empty;
            }
            set
            {
                mRow.note = value;
            }
        }

        public int? AccessGroupId
        {
            get
            {
                if (mRow.Isaccess_idNull()) return null;
                return mRow.access_id;
            }
            set
            {
                // A null value sets the column to DBNull instead of writing a number.
                if (!value.HasValue)
                    mRow.Setaccess_idNull();
                else
                    mRow.access_id = value.Value;
            }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (STOPTIONTableAdapter ta = TableAdapters.OptionTableAdapter)
            {
                ta.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            // Returns false without touching the option table when at least one sub-option row
            // counts this option.
            if (IsInUse())
                return false;

            using (STOPTIONTableAdapter ta = TableAdapters.OptionTableAdapter)
            {
                ta.Delete(Id);
                return true;
            }
        }

        public override bool IsInUse()
        {
            using (STSUBOPTIONTableAdapter ta = TableAdapters.SubOptionTableAdapter)
            {
                int count = ta.CountByOptionId(Id);
                return count > 0;
            }
        }

        public override string ImageHash
        {
            get
            {
                // Reserved characters are stripped from the stored hash, and the result is the key
                // LoadImage uses for the cache. A null hash gives an empty string.
                if (!mRow.Ispicture_hashNull())
                    return ClubUtilities.RemoveReservedCharacters(mRow.picture_hash);

                return string.Empty;
            }
        }

        public override void LoadImage()
        {
            // Check first if we have the bytes in cache
            if (HasImage)
            {
                var cachedImage = ClubUtilities.GetPictureFromCache(ImageHash, "Option", ImageFormatExtension);
                if (cachedImage != null)
                {
                    Image = cachedImage;
                    mPictureLoaded = true;
                    return;
                }
            }

            // Fall back to reading it from the database
            _picture = GetPictureFromDb;
            mPictureLoaded = true;

            // Happens on database change
            if (_picture != null && mRow.Ispicture_hashNull())
            {
                // If a picture was read without a stored hash, UpdateImage computes the hash and
                // writes it back. The next load can then find the picture in the cache.
                UpdateImage();
            }
            // Reached on every database load, including when the picture read is null.
            ClubUtilities.StorePictureInCache(ImageHash, "Option", Image, ImageFormat);
        }

        protected byte[] GetPictureFromDb
        {
            get
            {
                // Each read of this property opens a new connection and disposes it afterwards.
                using (var connDemo = ConnectedUser.GetConnection())
                {
                    return Drabezo.TorveNo.DataLayer.DLOptions.SelectPicture(connDemo, Id);
                }
            }
        }

        public override void UpdateImage()
        {
            // With no picture, the picture and the hash are both written as null. Otherwise the
            // hash of the bytes goes into the row and the database together, which keeps ImageHash
            // matching what was stored.
            if (_picture == null)
            {
                mRow.Setpicture_hashNull();
                using (STOPTIONTableAdapter hdclass = TableAdapters.OptionTableAdapter)
                {
                    hdclass.UpdateImage(null, null, Id);
                }
            }
            else
            {
                var hash = ClubUtilities.Hash(_picture);
                mRow.picture_hash = hash;
                using (STOPTIONTableAdapter hdclass = TableAdapters.OptionTableAdapter)
                {
                    hdclass.UpdateImage(_picture, hash, Id);
                }
            }
        }
    }
}
