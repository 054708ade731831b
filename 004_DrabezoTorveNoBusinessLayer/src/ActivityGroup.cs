/*
 * Wraps rows of the STSETGROUP typed table as ActivityGroup objects, and keeps a whole table of
 * them in ActivityGroups. Setters change only the wrapped row, and nothing reaches the database
 * until an Update call sends the row or table through the set-group table adapter. The picture is
 * the exception: it is read and written straight through DLActivityGroups, apart from the row, and
 * cached once fetched. Deleting a group, singly or through the collection, is refused when
 * activities still count against its id.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;

using Microsoft.Data.SqlClient;

using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// One group row, shared with whichever table holds it, so edits here are visible through that
    /// table and saved by whichever Update runs.
    /// </summary>
    public class ActivityGroup : BaseEntity, IEntity
    {
        /// <summary>
        /// The row every property reads and writes; it belongs either to a caller's table or to
        /// mGroups.
        /// </summary>
        private readonly STSETGROUPRow mRow;
        /// <summary>
        /// Set only by the constructors that build their own table, so the row has a table to live
        /// in; it stays null when an existing row is wrapped.
        /// </summary>
        private readonly STSETGROUPDataTable mGroups;
        /// <summary>
        /// Needed because a null mPicture means both "not fetched yet" and "fetched, no picture
        /// stored".
        /// </summary>
        private bool mPictureLoaded;
        private byte[] mPicture;

        public int Id => mRow.group_id;

        public ActivityGroup(ConnectedUser aConnectedUser, STSETGROUPRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        /// <summary>
        /// Builds a fresh one-row table; the row is in Added state, so a later Update inserts it.
        /// </summary>
        public ActivityGroup(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            mGroups = new STSETGROUPDataTable();
            mRow = mGroups.NewSTSETGROUPRow();
            mRow.group_name = string.Empty;
            mRow.group_visible = true;
            mRow.last_modified_on = DateTime.Now;
            mGroups.AddSTSETGROUPRow(mRow);
        }

        /// <summary>
        /// Fills the entire group table and then picks the row by primary key.
        /// </summary>
        public ActivityGroup(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;
            mGroups = new STSETGROUPDataTable();
            using (STSETGROUPTableAdapter lAdapter = TableAdapters.SetGroupTableAdapter)
            {
                lAdapter.Fill(mGroups);
                mRow = mGroups.FindBygroup_id(aId);
            }
        }

        public override bool IsInUse() => false;

        public int CountActivities()
        {
            // An unsaved group cannot have activities yet, so the database is not asked; a null
            // count from the query also becomes 0.
            if (IsNew) return 0;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
                return DLActivities.CountByGroupId(lConnection, Id) ?? 0;
        }

        [Translatable(TranslationType.ActivityGroupDescription)]
        public override string Description
        {
            get { return mRow.group_name; }
            // The stored name is cut to at most 50 characters.
            set { mRow.group_name = Truncate(value, 50); }
        }

        public override int SequenceNo
        {
            get { return mRow.sequence_no; }
            set { mRow.sequence_no = value; }
        }

        /// <summary>
        /// A null group_visible counts as visible.
        /// </summary>
        public bool Visible => mRow.Isgroup_visibleNull() || mRow.group_visible;

        public bool IsNew => mRow.group_id < 1;

        public DateTime LastModifiedOn => mRow.last_modified_on;

        /// <summary>
        /// Upper bound for both width and height of stored pictures, read each time ToJpeg runs.
        /// </summary>
        public static int ImageMaxSize = 512;

        public Image Image
        {
            get
            {
                // Fetches once, then builds a new Bitmap on every call, which the caller must
                // dispose; GDI+ needs the stream to stay open for the bitmap's life, so it is not
                // disposed here.
                if (!mPictureLoaded) LoadPicture();
                if (mPicture == null) return null;
                return new Bitmap(new MemoryStream(mPicture));
            }
        }

        /// <summary>
        /// Always queries, even when already loaded, and refreshes the cache.
        /// </summary>
        public void LoadPicture()
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                mPicture = DLActivityGroups.SelectPicture(lConnection, Id);
                mPictureLoaded = true;
            }
        }

        /// <summary>
        /// Writes to the database at once, independent of Update; a null image clears the stored
        /// picture, and the cache is set so Image reflects the change without another query.
        /// </summary>
        public void UpdatePicture(Image aImage)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                if (aImage == null)
                {
                    mPicture = null;
                    DLActivityGroups.UpdatePicture(lConnection, null, Id);
                }
                else
                {
                    mPicture = ToJpeg(aImage);
                    DLActivityGroups.UpdatePicture(lConnection, mPicture, Id);
                }
                mPictureLoaded = true;
            }
        }

        // Re-encodes to JPEG before storing, and resizes the larger side down to ImageMaxSize when needed.
        private static byte[] ToJpeg(Image aImage)
        {
            ClubUtilities.ExifRotate(aImage);
            Image lToEncode = aImage;
            Image lResized = null;
            // Example: a 2000x1000 image is passed to ResizeImage with a 512x512 bound, while a
            // 400x300 image is encoded at its own size.
            if (aImage.Width > ImageMaxSize || aImage.Height > ImageMaxSize)
            {
                lResized = ClubUtilities.ResizeImage(aImage, new Size(ImageMaxSize, ImageMaxSize), true);
                // If the resize gives back null or the same object, the original is encoded and
                // lResized is cleared, so the finally block never disposes the caller's image.
                if (lResized != null && !ReferenceEquals(lResized, aImage))
                    lToEncode = lResized;
                else
                    lResized = null;
            }
            try
            {
                // Flatten onto a white background: encoding a source with an alpha channel (transparent
                // PNG, etc.) directly to JPEG through ImageConverter renders the transparent areas black.
                using (Bitmap lFlattened = new Bitmap(lToEncode.Width, lToEncode.Height))
                {
                    using (Graphics lGfx = Graphics.FromImage(lFlattened))
                    {
                        lGfx.Clear(Color.White);
                        lGfx.DrawImage(lToEncode, 0, 0, lToEncode.Width, lToEncode.Height);
                    }
                    using (MemoryStream lStream = new MemoryStream())
                    {
                        lFlattened.Save(lStream, System.Drawing.Imaging.ImageFormat.Jpeg);
                        return lStream.ToArray();
                    }
                }
            }
            finally
            {
                // Disposes only a resized copy made here.
                lResized?.Dispose();
            }
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            // Stamped from ConnectedUser.Now, whereas the creation paths use DateTime.Now.
            mRow.last_modified_on = ConnectedUser.Now;
            using (STSETGROUPTableAdapter lAdapter = TableAdapters.SetGroupTableAdapter)
            {
                lAdapter.Update(mRow);
                return new ReturnModel();
            }
        }

        /// <summary>
        /// Returns false, leaving everything untouched, when any activity references the group;
        /// otherwise deletes by id directly in the database without changing mRow.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            int? lActivities;
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
                lActivities = DLActivities.CountByGroupId(lConnection, Id);
            if (lActivities.Value > 0) return false; // can't delete, group is in use
            using (STSETGROUPTableAdapter lAdapter = TableAdapters.SetGroupTableAdapter)
            {
                lAdapter.Delete(Id);
                return true;
            }
        }
    }

    /// <summary>
    /// Group list backed by one table: AddNew and Delete change the table and list in memory, and
    /// Update saves and reloads.
    /// </summary>
    public class ActivityGroups : BaseEntities<ActivityGroup>
    {
        /// <summary>
        /// Table whose rows back every item; replaced as a whole by Refresh.
        /// </summary>
        private STSETGROUPDataTable _data;

        protected override string TitleKey => "lblActivityGroups";
        protected override string SubtitleKey => "lblAddEditActivityGroups";

        public ActivityGroups(ConnectedUser connectedUser) : base(connectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// Shares the caller's table, so edits through the items land in it; deleted rows are
        /// skipped because reading their fields throws.
        /// </summary>
        public ActivityGroups(ConnectedUser connectedUser, ref STSETGROUPDataTable data) : base(connectedUser)
        {
            _data = data;
            Items = data.Cast<STSETGROUPRow>()
                .Where(r => r.RowState != DataRowState.Deleted)
                .Select(r => new ActivityGroup(connectedUser, r)).ToList();
        }

        /// <summary>
        /// Builds the new table and list outside the lock, then swaps both under Lock so readers
        /// never pair a list with another table; unsaved changes are dropped.
        /// </summary>
        public override void Refresh()
        {
            STSETGROUPDataTable lData = new STSETGROUPDataTable();
            using (STSETGROUPTableAdapter lAdapter = TableAdapters.SetGroupTableAdapter)
            {
                lAdapter.Fill(lData);
                List<ActivityGroup> lItems = lData.Cast<STSETGROUPRow>()
                    .Where(r => r.RowState != DataRowState.Deleted)
                    .Select(r => new ActivityGroup(ConnectedUser, r)).ToList();
                lock (Lock)
                {
                    _data = lData;
                    Items = lItems;
                }
            }
        }
        public override DataTable GetData(bool aWithBlank = false) => _data;

        /// <summary>
        /// The row is added in Added state and its wrapper appended; it is inserted only when
        /// Update runs.
        /// </summary>
        public override ActivityGroup AddNew()
        {
            STSETGROUPRow lRow = _data.NewSTSETGROUPRow();
            lRow.group_name = string.Empty;
            lRow.group_visible = true;
            lRow.last_modified_on = DateTime.Now;
            _data.Rows.Add(lRow);
            ActivityGroup lGroup = new ActivityGroup(ConnectedUser, lRow);
            lock (Lock) Items.Add(lGroup);
            return lGroup;
        }

        /// <summary>
        /// The usage check hits the database first; only then is the row marked deleted, to be
        /// removed on Update, and its wrapper dropped from Items.
        /// </summary>
        public override bool Delete(int id)
        {
            using (SqlConnection lConnection = ConnectedUser.GetConnection())
            {
                int? lActivities = DLActivities.CountByGroupId(lConnection, id);
                if (lActivities.Value > 0) return false; // can't delete, group is in use
            }
            STSETGROUPRow lRow = _data.FindBygroup_id(id);
            if (lRow == null) return false;
            lock (Lock)
            {
                ActivityGroup lGroup = Items.FirstOrDefault(g => g.Id == id);
                if (lGroup != null) Items.Remove(lGroup);
            }
            lRow.Delete();
            return true;
        }
        /// <summary>
        /// All pending inserts, edits and deletes go in one adapter call; the reload then gives new
        /// wrappers over fresh rows, so wrappers held from before point at the old table.
        /// </summary>
        public override void Update()
        {
            using (STSETGROUPTableAdapter lAdapter = TableAdapters.SetGroupTableAdapter)
            {
                lAdapter.Update(_data);
                Refresh();
            }
        }

        /// <summary>
        /// Looks in the table, not in Items.
        /// </summary>
        public override bool Contains(int id) => _data.FindBygroup_id(id) != null;

        public override ActivityGroup FindById(int id)
        {
            lock (Lock) return Items.FirstOrDefault(g => g.Id == id);
        }
    }
}
