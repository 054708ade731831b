/*
 * Manages the stored pictures attached to one item, identified by an item type and an item id.
 * ItemImages loads that item's image rows through the image table adapter and keeps a list of
 * ItemImage wrappers ordered by sequence number under the shared lock. Additions and removals stay
 * in its table until Update writes them, while DeleteAll deletes in the database at once.
 * ItemImage wraps a single row, loading the picture bytes on demand and computing and saving a
 * content hash lazily. ImageInfo pairs a relative request query for the picture with that hash.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ImageInfo
    {
        public string Url { get; set; }
        public string HashSha1 { get; set; }
    }

    public class ItemImage : BaseImageEntity, IImageEntity, IEntity
    {
        /// <summary>
        /// These are static and shared by every instance and by ItemImages.AddPicture. This is the
        /// format used to re-encode oversized pictures.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Jpeg;
        /// <summary>
        /// The limit in pixels on both width and height. AddPicture re-encodes any picture with a
        /// side above it.
        /// </summary>
        public static int ImageMaxSize = 2048;

        private readonly STIMAGERow mRow;
        public override int Id => mRow.image_id;
        public int ItemId => mRow.item_id;
        public int ItemType => mRow.item_type;
        public override int SequenceNo { get => mRow.sequence_no; set => mRow.sequence_no = value; }
        
        /// <summary>
        /// Builds a new object on every read. Reading it goes through ImageHash, so it can write
        /// this row to the database.
        /// </summary>
        public ImageInfo ImageInfo => new ImageInfo { Url = $"type=image_picture&data={Id}&format=jpg", HashSha1 = ImageHash };
       
        #region BaseImageEntity
        protected override ImageFormat _imageFormat => ImageFormat;

        protected override int _imageMaxSize => ImageMaxSize;

        /// <summary>
        /// Loads the row by id and the picture bytes at once. Any row count other than one throws
        /// BLException with ImageNotFound.
        /// </summary>
        public ItemImage(ConnectedUser aConnectedUser, int id)
        {
            ConnectedUser = aConnectedUser;

            using var vTa = TableAdapters.ImageTableAdapter;
            var vData = vTa.GetDataById(id);
            if (vData.Rows.Count != 1)
                throw new BLException(ReturnCodes.ImageNotFound);

            mRow = (STIMAGERow)vData.Rows[0];
            _picture = mRow.image_content;
            mPictureLoaded = true;
        }

        /// <summary>
        /// Wraps an existing row without loading the picture; the bytes are copied only when
        /// LoadImage runs.
        /// </summary>
        public ItemImage(ConnectedUser aConnectedUser, STIMAGERow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public override void LoadImage()
        {
            _picture = mRow.image_content;
            mPictureLoaded = true;
        }

        public override string ImageHash 
        {
            get
            {
                // A missing or empty hash is computed from the stored bytes and written back
                // immediately, so the first read performs a database update of this row.
                if (mRow.Ispicture_hashNull() || mRow.picture_hash == String.Empty)
                {
                    mRow.picture_hash = ClubUtilities.Hash(mRow.image_content);
                    Update();
                }
                return mRow.picture_hash;
            }
        }
        #endregion

        #region IImageEntity
        public void ResetHash()
        {
            // Changes the row only in memory. The hash is recomputed on the next ImageHash read,
            // which also saves the row.
            mRow.Setpicture_hashNull();
        }
        #endregion

        /// <summary>An image carries no description of its own.</summary>
        public override string Description { get => string.Empty; set { } }

        public override bool IsInUse() => false;

        /// <summary>Stores the new picture; its hash is cleared so the next ImageHash read recomputes it.</summary>
        public override void UpdateImage()
        {
            mRow.image_content = _picture;
            mRow.Setpicture_hashNull();
            Update();
        }

        #region IEntity
        /// <summary>
        /// Writes this single row through the adapter. It ignores aEmployee and always returns an
        /// empty ReturnModel.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            using var vTa = TableAdapters.ImageTableAdapter;
            vTa.Update(mRow);
            return new ReturnModel();
        }

        /// <summary>
        /// Deletes by id directly in the database, not through the row, and flags the entity as
        /// deleted. A containing ItemImages table still holds the row until it is refreshed.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            using var vTa = TableAdapters.ImageTableAdapter;
            vTa.Delete(Id);
            IsDeleted = true;
            return true;
        }
        #endregion
    }

    public class ItemImages : BaseEnumerable<ItemImage>
    {
        /// <summary>
        /// Holds the item's image rows, including pending additions and deletions. Refresh and
        /// DeleteAll replace it.
        /// </summary>
        STIMAGEDataTable mData;

        private readonly int mItemId;
        private readonly int mItemType;

        public STIMAGEDataTable GetData()
        {
            return mData;
        }
 
        public ItemImages(ConnectedUser aConnectedUser, int itemType, int itemId) : base(aConnectedUser)
        {
            mItemId = itemId;
            mItemType = itemType;
            Refresh();
        }

        public void Refresh()
        {
            using var vTa = TableAdapters.ImageTableAdapter;
            mData = vTa.GetDataByTypeId(mItemType, mItemId);
            ResetList();
        }

        private void ResetList()
        {
            lock (Lock)
            {
                Items.Clear();
                // CurrentRows leaves out rows marked deleted by Remove, so the list reflects
                // pending state, ordered by sequence_no.
                foreach (STIMAGERow vRow in mData.Select("", "sequence_no", DataViewRowState.CurrentRows))
                    Items.Add(new ItemImage(ConnectedUser, vRow));
            }
        }

        public ItemImage GetFirstPicture 
        {
            get
            {
                lock (Lock)
                {
                    return Items.OrderBy(x => x.SequenceNo).FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Marks the row deleted only in the table; the database row goes on Update. Unknown ids
        /// are ignored.
        /// </summary>
        public void Remove(int id)
        {
            if (mData.FindByimage_id(id) != null)
                mData.FindByimage_id(id).Delete();

            ResetList();
        }
        /// <summary>
        /// Updates the records to store in the database, for this items collection.
        /// </summary>
        public void Update()
        {
            using var vTa = TableAdapters.ImageTableAdapter;
            vTa.Update(mData);
        }

        /// <summary>
        /// Deletes in the database immediately, then swaps in an empty table. Pending additions are
        /// discarded, so a later Update writes nothing for them.
        /// </summary>
        public void DeleteAll()
        {
            using var vConn = ConnectedUser.GetConnection();
            DLItemImages.DeleteByTypeId(vConn, mItemType, mItemId);
            mData = new STIMAGEDataTable();
            ResetList();
        }

        /// <summary>
        /// Add a picture to the collection of pictures.
        /// </summary>
        public int AddPicture(byte[] aPicture)
        {
            using var vStrm = new MemoryStream(aPicture);
            using var vImg = new Bitmap(vStrm, true);

            // Only a picture with a side above ImageMaxSize goes to ResizeImage with a square
            // ImageMaxSize bound and is re-encoded in ImageFormat. Smaller pictures keep their
            // original bytes and format.
            if (vImg.Width > ItemImage.ImageMaxSize || vImg.Height > ItemImage.ImageMaxSize)
                using (var vResizedImg = ClubUtilities.ResizeImage(vImg, new Size(ItemImage.ImageMaxSize, ItemImage.ImageMaxSize)))
                {
                    using var vResizedStrm = new MemoryStream();
                    vResizedImg.Save(vResizedStrm, ItemImage.ImageFormat);
                    aPicture = vResizedStrm.ToArray();
                }

            // The next sequence number is one above the highest current one, or 1 when there are
            // none. Existing numbers 1 and 3 give 4, and rows pending deletion are ignored.
            var vSequenceNr = 1;
            var rows = mData.Select("", "", DataViewRowState.CurrentRows);
            foreach (STIMAGERow vRow in rows)
                if (vRow.sequence_no >= vSequenceNr)
                    vSequenceNr = vRow.sequence_no + 1;

            var vNewRow = mData.NewSTIMAGERow();
            vNewRow.sequence_no = vSequenceNr;
            vNewRow.image_content = aPicture;
            vNewRow.item_id = mItemId;
            vNewRow.item_type = mItemType;
            vNewRow.created_on = Now;
            // The hash is stored now, so a later ImageHash read will not need to compute and save
            // it.
            vNewRow.picture_hash = ClubUtilities.Hash(aPicture);
            mData.AddSTIMAGERow(vNewRow);

            ResetList();
            // The new row lives only in memory until Update is called. The returned value is its
            // sequence number, not an image id.
            return vSequenceNr;
        }
    }
}
