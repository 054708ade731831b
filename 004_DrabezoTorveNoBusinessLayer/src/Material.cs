/*
 * Wraps one row of the STMATERIAL table and exposes its fields, its translation, its persistence
 * and its picture. It is built either by loading the row by id through the table adapter or from a
 * row that a list already holds; after that, every property read and write goes to that row.
 * Delete and Update call data-layer methods on a fresh connection from the connected user, passing
 * the id and the current values. Pictures are PNG: they are read from a cache keyed by the stored
 * hash when one exists, otherwise from the database, and then stored in the cache.
 */
using System.Drawing;
using System.Drawing.Imaging;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLFitness;
using Drabezo.TorveNo.DataLayer.DLFitnessTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Material : BaseImageEntity, IImageEntity
    {
        #region Members
            
        /// <summary>
        /// Fixed at construction from the argument or from the row's material_id; Delete and Update
        /// key on this value, while Id reads the row.
        /// </summary>
        private readonly int mId;
        private readonly STMATERIALRow mRow;

        #endregion Members

        #region Overrides

        public override int Id
        {
            get { return mRow.material_id; }
        }

        protected override ImageFormat _imageFormat
        {
            get { return ImageFormat; }
        }

        protected override int _imageMaxSize
        {
            get { return ImageMaxSize; }
        }

        public override bool IsInUse()
        {
            return false;
        }

        #endregion Overrides

        #region Constructors

        public Material(ConnectedUser aConnectedUser, int aMaterialId)
        {
            ConnectedUser = aConnectedUser;
            mId = aMaterialId;
            var data = new STMATERIALDataTable();
            using (var tableAdapter = TableAdapters.MaterialTableAdapter)
            {
                tableAdapter.FillByMaterialID(data, mId);
                // Zero matches and several matches both raise MaterialNotFound, so after
                // construction mRow is always exactly one loaded row.
                if (data.Rows.Count != 1)
                {
                    throw new BLException(ReturnCodes.MaterialNotFound);
                }
                mRow = (STMATERIALRow)data.Rows[0];
            }
        }

        /// <summary>
        /// Keeps a reference to the caller's row, so edits made through this object change the row
        /// inside that caller's DataTable as well.
        /// </summary>
        public Material(ConnectedUser aConnectedUser, STMATERIALRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mId = aRow.material_id;
            mRow = aRow;
        }
        #endregion Constructors
        #region Properties

        [Translatable(TranslationType.MaterialDescription)]
        public override string Description
        {
            get { return mRow.description; }
            // Passed through Truncate with a limit of 150 before it reaches the row.
            set { mRow.description = Truncate(value, 150); }
        }

        public string DescriptionTranslation(string aLangId)
        {
            // Looks up a translation for this id and language, with the untranslated Description
            // as the default.
            return ConnectedUser.Translations.TranslateOrDefault(Id, TranslationType.MaterialDescription, aLangId, Description);
        }

        public override bool Active
        {
            get { return mRow.active; }
            set { mRow.active = value; }
        }

        public string Note
        {
            // A database null reads as an empty string.
            get { return mRow.IsnoteNull() ? string.Empty : mRow.note; }
            set { mRow.note = Truncate(value, 255); }
        }

        #endregion Properties

        #region Functions

        public override bool Delete(string aEmployee = "")
        {
            using (SqlConnection conn = ConnectedUser.GetConnection() )
            {
                // Deletes by mId directly in the database; the row object is not marked deleted
                // here.
                DLMaterials.DeleteByMaterial(conn, mId);

            }
            IsDeleted = true;
            return true;
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                // Writes the current property values, which the setters have already passed
                // through Truncate.
                DLMaterials.UpdateByMaterialId(conn, Description, Active, Note, mId);
            }

            return new ReturnModel();
        }
        #endregion Functions

        #region Image
        /// <summary>
        /// Static, so the format and the size below are shared by every material through the
        /// overrides above.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;
        public static int ImageMaxSize = 64;

        public override string ImageHash
        {
            // Empty when no hash is stored; otherwise the cleaned hash, which also serves as the
            // cache key.
            get { return mRow.Ispicture_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(mRow.picture_hash); }
        }

        public override void LoadImage()
        {
            // The cache is tried only when HasImage holds; a hit sets Image and returns without
            // any database call.
            if (HasImage)
            {
                var cacheImage = ClubUtilities.GetPictureFromCache(ImageHash, "Material", ImageFormatExtension);
                if (cacheImage != null)
                {
                    Image = cacheImage;
                    mPictureLoaded = true;
                    return;
                }
            }
            _picture = GetPictureFromDb;
            mPictureLoaded = true;
            // A picture found in the database without a stored hash gets one computed and saved by
            // UpdateImage, giving the cache store below and later loads a key.
            if (_picture != null && mRow.Ispicture_hashNull())
            {
                UpdateImage();
            }
            ClubUtilities.StorePictureInCache(ImageHash, "Material", Image, ImageFormat);
        }

        protected byte[] GetPictureFromDb
        {
            get
            {
                using (SqlConnection sqlConnection = ConnectedUser.GetConnection())
                {
                    // Opens a new connection each time the property is read.
                    return DLMaterials.SelectPicture(sqlConnection, Id);
                }
            }
        }

        public override void UpdateImage()
        {
            // A null picture clears the hash in the row and in the database; otherwise the hash is
            // recomputed and written to both places.
            if (_picture == null)
            {
                mRow.Setpicture_hashNull();
                using (SqlConnection conn = ConnectedUser.GetConnection())
                {
                    DLMaterials.UpdateImage(conn, _picture, (string)null, Id);
                }
            }
            else
            {
                mRow.picture_hash = ClubUtilities.Hash(_picture);
                using (SqlConnection conn = ConnectedUser.GetConnection())
                {
                    DLMaterials.UpdateImage(conn, _picture, ClubUtilities.Hash(_picture), Id);
                }
            }
        }
        #endregion Image
    }
}
