/*
 * Wraps one row of the client display panel item table, exposing its text, contact and link
 * columns and a picture, and ties it to a panel through PanelId. Optional contact and link columns
 * read as empty strings when they are null in the row. Update inserts or updates just this row
 * through the table adapter, and Delete removes it by id. Picture bytes are loaded and saved
 * through separate data-layer calls, with a content hash used as the cache key. A QR image for the
 * link is generated on demand and reused while the link text stays the same.
 */
using System.Drawing.Imaging;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClientDisplayPanelItem : BaseImageEntity
    {
        private readonly STCLIENTDISPLAYPANELITEMRow mRow;

        public override int Id => mRow.panel_item_id;

        public int PanelId
        {
            get => mRow.panel_id;
            set => mRow.panel_id = value;
        }

        public override bool IsInUse()
        {
            return false;
        }

        /// <summary>
        /// Shared by every panel item: changing these statics changes the format and size limit
        /// used by all instances.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;
        public static int ImageMaxSize = 1024;

        protected override ImageFormat _imageFormat => ImageFormat;
        protected override int _imageMaxSize => ImageMaxSize;

        [Translatable(TranslationType.ClientDisplayPanelItemTitle)]
        public string Title
        {
            get => mRow.title;
            // Title is limited through Truncate to 100 and Description to 255; LongDescription is
            // stored unchanged.
            set => mRow.title = Truncate(value, 100);
        }

        [Translatable(TranslationType.ClientDisplayPanelItemDescription)]
        public override string Description
        {
            get => mRow.description;
            set => mRow.description = Truncate(value, 255);
        }

        [Translatable(TranslationType.ClientDisplayPanelItemLongDescription)]
        public string LongDescription
        {
            get => mRow.long_description;
            set => mRow.long_description = value;
        }

        public string PhoneNumber
        {
            // A null column reads as an empty string; the setter passes the value through Truncate
            // with a limit of 50.
            get => mRow.Isphone_numberNull() ? string.Empty : mRow.phone_number;
            set => mRow.phone_number = Truncate(value, 50);
        }

        public string Email
        {
            get => mRow.IsemailNull() ? string.Empty : mRow.email;
            set => mRow.email = Truncate(value, 255);
        }

        public string Url
        {
            get => mRow.IsurlNull() ? string.Empty : mRow.url;
            // Unlike the other text setters, Url is stored without Truncate.
            set => mRow.url = value;
        }

        public string UrlLabel
        {
            get => mRow.Isurl_labelNull() ? string.Empty : mRow.url_label;
            set => mRow.url_label = Truncate(value, 100);
        }

        /// <summary>
        /// Cached QR bytes and the Url they were made from; UrlQrImage compares the two to tell
        /// whether Url has changed.
        /// </summary>
        private byte[] _urlQrImage;
        private string _urlQrImageFor;

        public byte[] UrlQrImage
        {
            get
            {
                // Example: the first read after setting a link generates and stores the image, a
                // second read with the same Url returns the stored bytes, and changing Url fails
                // the string comparison and regenerates it. A blank or whitespace Url returns null
                // and leaves the cache alone.
                if (string.IsNullOrWhiteSpace(Url)) return null;
                if (_urlQrImage != null && _urlQrImageFor == Url) return _urlQrImage;
                _urlQrImage = ClubUtilities.GetQrImageCore(Url);
                _urlQrImageFor = Url;
                return _urlQrImage;
            }
        }

        public string TitleTranslation(string aLangId) => ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayPanelItemTitle, aLangId);
        public string DescriptionTranslation(string aLangId) => ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayPanelItemDescription, aLangId);
        public string LongDescriptionTranslation(string aLangId) => ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayPanelItemLongDescription, aLangId);

        public ClientDisplayPanelItem(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            var data = new STCLIENTDISPLAYPANELITEMDataTable();
            // The row comes from a throwaway table and stays detached until Update adds it.
            mRow = data.NewSTCLIENTDISPLAYPANELITEMRow();
        }

        public ClientDisplayPanelItem(ConnectedUser aConnectedUser, STCLIENTDISPLAYPANELITEMRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (var TA = TableAdapters.ClientDisplayPanelItemTableAdapter)
            {
                // Attaching a detached row marks it Added, so the adapter inserts it rather than
                // skipping it.
                if (mRow.RowState == System.Data.DataRowState.Detached)
                    mRow.Table.Rows.Add(mRow);
                TA.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            using (var TA = TableAdapters.ClientDisplayPanelItemTableAdapter)
            {
                // Deletes by id through the adapter only; the in-memory row is left as it is.
                TA.Delete(Id);
                return true;
            }
        }

        public override string ImageHash => mRow.Ispicture_hashNull() ? string.Empty : mRow.picture_hash.RemoveReservedCharacters();

        public override void LoadImage()
        {
            // If we got a hash
            if (HasImage)
            {
                var img = ClubUtilities.GetPictureFromCache(ImageHash, "ClientDisplayPanelItem", ImageFormatExtension);
                if (img != null)
                {
                    Image = img;
                    mPictureLoaded = true;
                    return;
                }
            }
            // Reached when there is no hash or the cache misses. The bytes come from the database,
            // a hash is filled in when absent, and a hash with no bytes behind it is cleared
            // without caching.
            using (var db = ConnectedUser.GetConnection())
                _picture = DLClientDisplayPanelItems.SelectPicture(db, Id);
            mPictureLoaded = true;
            if (_picture != null && mRow.Ispicture_hashNull())
                UpdateImage();
            if (_picture == null && HasImage)
            {
                UpdateImage();
                return;
            }
            ClubUtilities.StorePictureInCache(ImageHash, "ClientDisplayPanelItem", Image, ImageFormat);
        }

        public override void UpdateImage()
        {
            // Keeps the row's hash and the stored bytes in step: a null picture clears both,
            // otherwise the hash is recomputed from the bytes and saved with them.
            if (_picture == null)
            {
                mRow.Setpicture_hashNull();
                using (var db = ConnectedUser.GetConnection())
                    DLClientDisplayPanelItems.UpdatePicture(db, null, null, Id);
            }
            else
            {
                mRow.picture_hash = _picture.Hash();
                using (var db = ConnectedUser.GetConnection())
                    DLClientDisplayPanelItems.UpdatePicture(db, _picture, mRow.picture_hash, Id);
            }
        }
    }
}
