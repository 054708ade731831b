using System.Drawing;
using System.Drawing.Imaging;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// A help item shown on a client display. Its title, description and long description can be
/// translated through the translation types named on those properties.
/// </summary>
public class ClientDisplayHelpItem : BaseImageEntity, IImageEntity
{
    #region Constant(s)

    /// <summary>
    /// Defines the image format.
    /// </summary>
    public static ImageFormat ImageFormat = ImageFormat.Png;

    /// <summary>
    /// Defines the image maximum size.
    /// </summary>
    public static int ImageMaxSize = 1024;

    #endregion Constant(s)

    #region Private member(s)

    /// <summary>
    /// Stores the ClientDisplayHelpItem type row.
    /// </summary>
    private readonly STCLIENTDISPLAYHELPITEMRow mRow;

    #endregion Private member(s)

    #region Public propertie(s) (override)

    /// <summary>
    /// Gets the Id.
    /// </summary>
    public override int Id => mRow.help_item_id;

    #endregion Public propertie(s) (override)

    #region Public propertie(s)

    /// <summary>
    /// The client display identifier.
    /// </summary>
    public int DisplayId
    {
        get => mRow.display_id;
        set => mRow.display_id = value;
    }

    /// <summary>
    /// Defines if this object is in use.
    /// </summary>
    /// <returns></returns>
    public override bool IsInUse()
    {
        return false;
    }

    /// <summary>
    /// Gets the image format.
    /// </summary>
    protected override ImageFormat _imageFormat => ImageFormat;

    /// <summary>
    /// Gets the maximum size.
    /// </summary>
    protected override int _imageMaxSize => ImageMaxSize;

    /// <summary>
    /// The title.
    /// </summary>
    [Translatable(TranslationType.ClientDisplayHelpItemTitle)]
    public string Title
    {
        get => mRow.title;
        set => mRow.title = Truncate(value, 100);
    }

    /// <summary>
    /// The description.
    /// </summary>
    [Translatable(TranslationType.ClientDisplayHelpItemDescription)]
    public override string Description
    {
        get => mRow.description;
        set => mRow.description = Truncate(value, 255);
    }

    /// <summary>
    /// The long description.
    /// </summary>
    [Translatable(TranslationType.ClientDisplayHelpItemLongDescription)]
    public string LongDescription
    {
        get => mRow.long_description;
        set => mRow.long_description = value;
    }

    /// <summary>
    /// The phone number.
    /// </summary>
    public string PhoneNumber
    {
        get => mRow.Isphone_numberNull() ? string.Empty : mRow.phone_number;
        set => mRow.phone_number = Truncate(value, 50);
    }

    /// <summary>
    /// The email address.
    /// </summary>
    public string Email
    {
        get => mRow.IsemailNull() ? string.Empty : mRow.email;
        set => mRow.email = Truncate(value, 255);
    }

    /// <summary>
    /// The url.
    /// </summary>
    public string Url
    {
        get => mRow.IsurlNull() ? string.Empty : mRow.url;
        set => mRow.url = value;
    }
    /// <summary>
    /// The url label.
    /// </summary>
    public string UrlLabel
    {
        get => mRow.Isurl_labelNull() ? string.Empty : mRow.url_label;
        set => mRow.url_label = Truncate(value, 100);
    }

    /// <summary>
    /// Translations are looked up by this item's id, so an unsaved item with no id yet has none.
    /// </summary>
    public string TitleTranslation(string aLangId)
    {
        return ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayHelpItemTitle, aLangId);
    }

    public string DescriptionTranslation(string aLangId)
    {
        return ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayHelpItemDescription, aLangId);
    }
    public string LongDescriptionTranslation(string aLangId)
    {
        return ConnectedUser.Translations.Translate(Id, TranslationType.ClientDisplayHelpItemLongDescription, aLangId);
    }

    #endregion Public propertie(s)

    #region Constructor(s)
    /// <summary>
    /// Initilization of the ClientDisplayHelpItem type object for a new record (kiosk).
    /// </summary>
    /// <param name="aConnectedUser">Connected user</param>
    public ClientDisplayHelpItem(ConnectedUser aConnectedUser)
    {
        ConnectedUser = aConnectedUser;
        var lTable = new STCLIENTDISPLAYHELPITEMDataTable();
        mRow = lTable.NewSTCLIENTDISPLAYHELPITEMRow();
    }

    /// <summary>
    /// Initilization of the ClientDisplayHelpItem type object by means of a datarow.
    /// </summary>
    /// <param name="aConnectedUser">Connected user</param>
    /// <param name="aRow">Datarow</param>
    public ClientDisplayHelpItem(ConnectedUser aConnectedUser, STCLIENTDISPLAYHELPITEMRow aRow)
    {
        ConnectedUser = aConnectedUser;
        mRow = aRow;
    }

    #endregion Constructor(s)

    #region Method(s) - Public

    /// <summary>
    /// Updates a ClientDisplayHelpItem type.
    /// </summary>
    /// <param name="aEmployee">Current employee</param>
    /// <returns></returns>
    public override ReturnModel Update(string aEmployee = "")
    {
        // Unlike the client display, updating a help item writes no change log and does not clear
        // any cache.
        using (var lTable = TableAdapters.ClientDisplayHelpItemTableAdapter)
        {
            // A row made by the one-argument constructor is not in its table yet, and the adapter
            // skips a detached row.
            if (mRow.RowState == System.Data.DataRowState.Detached)
                mRow.Table.Rows.Add(mRow);
            lTable.Update(mRow);

            return new ReturnModel();
        }
    }

    /// <summary>
    /// Deletes a ClientDisplayHelpItem.
    /// </summary>
    /// <param name="aEmployee">Current employee</param>
    /// <returns></returns>
    public override bool Delete(string aEmployee = "")
    {
        using (var lTable = TableAdapters.ClientDisplayHelpItemTableAdapter)
        {
            // Deleting a help item writes no change log.
            lTable.Delete(Id);

            return true; // Deleted
        }
    }

    /// <summary>
    /// Gets the hash of the current picture.
    /// </summary>
    public override string ImageHash => mRow.Ispicture_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(mRow.picture_hash);

    /// <summary>
    /// Returns the ClientDisplayHelpItem type picture.
    /// </summary>
    public override void LoadImage()
    {
        if (HasImage)
        {
            var lPicture = ClubUtilities.GetPictureFromCache(ImageHash, nameof(ClientDisplayHelpItem), ImageFormatExtension);
            if (lPicture != null)
            {
                Image = lPicture;
                mPictureLoaded = true;
                return;
            }
        }
        using (var lConnection = ConnectedUser.GetConnection())
        {
            _picture = DLClientDisplayHelpItems.SelectPicture(lConnection, Id);
        }

        mPictureLoaded = true;

        // A picture stored without a hash gets its hash written, so it can be cached from then on.
        if (_picture != null && mRow.Ispicture_hashNull())
        {
            UpdateImage();
        }

        // Remove invalid picture
        if (_picture == null && HasImage)
        {
            UpdateImage();
        }
        else
        {
            ClubUtilities.StorePictureInCache(ImageHash, nameof(ClientDisplayHelpItem), Image, ImageFormat);
        }
    }

    /// <summary>
    /// Updates the ClientDisplayHelpItem type image.
    /// </summary>
    public override void UpdateImage()
    {
        if (_picture == null)
        {
            mRow.Setpicture_hashNull();
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DLClientDisplayHelpItems.UpdatePicture(lConnection, null, null, Id);
            }
        }
        else
        {
            // The hash is set on the row first, and that same value is then passed to the database
            // update.
            mRow.picture_hash = ClubUtilities.Hash(_picture);
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DLClientDisplayHelpItems.UpdatePicture(lConnection, _picture, mRow.picture_hash, Id);
            }
        }
    }
    #endregion Method(s) - Public
}
