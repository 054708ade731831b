/*
 * Wraps one row of the client display panel table as an image-bearing entity. Properties read and
 * write the row's columns, translations are looked up by the panel id, and the panel's items are
 * loaded on first access. Update and Delete work on this single row through the table adapter. The
 * picture bytes travel through separate data-layer calls keyed by the same id. LoadImage prefers a
 * cached file named after the stored picture hash and falls back to the database, keeping hash and
 * bytes in step on the way.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLGeneral;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class ClientDisplayPanel : BaseImageEntity
    {
        private readonly STCLIENTDISPLAYPANELRow mRow;

        public override int Id => mRow.panel_id;

        public int DisplayId
        {
            get => mRow.display_id;
            set => mRow.display_id = value;
        }

        public override bool IsInUse()
        {
            return false;
        }

        /// <summary>
        /// These statics are public, so changing either one changes the format or size limit for
        /// every panel instance.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;
        public static int ImageMaxSize = 1024;

        protected override ImageFormat _imageFormat => ImageFormat;
        protected override int _imageMaxSize => ImageMaxSize;

        [Translatable(TranslationType.ClientDisplayPanelTitle)]
        public string Title
        {
            get => mRow.title;
            // Title is passed through Truncate with a limit of 100 and Description with 255;
            // LongDescription is stored as given.
            set => mRow.title = Truncate(value, 100);
        }

        [Translatable(TranslationType.ClientDisplayPanelDescription)]
        public override string Description
        {
            get => mRow.description;
            set => mRow.description = Truncate(value, 255);
        }

        [Translatable(TranslationType.ClientDisplayPanelLongDescription)]
        public string LongDescription
        {
            get => mRow.long_description;
            set => mRow.long_description = value;
        }

        public List<ClientDisplayPanelItem> Items
        {
            // Built on first read by loading a full panel-item collection and filtering it to this
            // panel's id, then kept until the setter replaces it; later database changes are not
            // picked up.
            get => _items ?? (_items = new ClientDisplayPanelItems(ConnectedUser).GetByPanelId(Id));
            set => _items = value;
        }

        private List<ClientDisplayPanelItem> _items;

        public string TitleTranslation(string aLangId) => ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayPanelTitle, aLangId);
        public string DescriptionTranslation(string aLangId) => ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayPanelDescription, aLangId);
        public string LongDescriptionTranslation(string aLangId) => ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayPanelLongDescription, aLangId);

        public ClientDisplayPanel(ConnectedUser aConnectedUser)
        {
            ConnectedUser = aConnectedUser;
            var data = new STCLIENTDISPLAYPANELDataTable();
            // The row comes from a throwaway table and stays detached until Update attaches it.
            mRow = data.NewSTCLIENTDISPLAYPANELRow();
        }

        public ClientDisplayPanel(ConnectedUser aConnectedUser, STCLIENTDISPLAYPANELRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aRow;
        }

        public override ReturnModel Update(string aEmployee = "")
        {
            using (var TA = TableAdapters.ClientDisplayPanelTableAdapter)
            {
                // The adapter would skip a detached row, so it is first added to its table; that
                // puts it in the Added state and makes the adapter insert it.
                if (mRow.RowState == DataRowState.Detached)
                    mRow.Table.Rows.Add(mRow);
                TA.Update(mRow);
                return new ReturnModel();
            }
        }

        public override bool Delete(string aEmployee = "")
        {
            using (var TA = TableAdapters.ClientDisplayPanelTableAdapter)
            {
                // Deletes by id straight through the adapter; the row object and any collection
                // holding it are left unchanged.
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
                var img = ClubUtilities.GetPictureFromCache(ImageHash, "ClientDisplayPanel", ImageFormatExtension);
                if (img != null)
                {
                    Image = img;
                    mPictureLoaded = true;
                    return;
                }
            }
            // Reached when there is no hash or the cache misses. The bytes are read from the
            // database. A picture with no stored hash gets its hash computed and saved. A stored
            // hash with no picture behind it is cleared by UpdateImage, and nothing is cached.
            using (var db = ConnectedUser.GetConnection())
                _picture = (byte[])(object)DLClientDisplayPanels.SelectPicture(db, Id);
            mPictureLoaded = true;
            if (_picture != null && mRow.Ispicture_hashNull())
                UpdateImage();
            if (_picture == null && HasImage)
            {
                UpdateImage();
                return;
            }
            ClubUtilities.StorePictureInCache(ImageHash, "ClientDisplayPanel", Image, ImageFormat);
        }

        public override void UpdateImage()
        {
            // A null picture clears both the hash column and the stored bytes. Otherwise the hash
            // is recomputed from the bytes and written with them, so the cache key matches the
            // content.
            if (_picture == null)
            {
                mRow.Setpicture_hashNull();
                using (var db = ConnectedUser.GetConnection())
                    DLClientDisplayPanels.UpdatePicture(db, null, null, Id);
            }
            else
            {
                mRow.picture_hash = _picture.Hash();
                using (var db = ConnectedUser.GetConnection())
                    DLClientDisplayPanels.UpdatePicture(db, _picture, mRow.picture_hash, Id);
            }
        }
    }
}
