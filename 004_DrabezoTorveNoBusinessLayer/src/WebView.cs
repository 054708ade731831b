/*
 * Wraps one stored web page configuration row and exposes its columns as typed properties, turning
 * database nulls into empty strings or null. Visibility rules for form fields are packed one digit
 * per position in the settings string: Settings normalizes that string, and each field property
 * reads or rewrites one position in it. Picture and RequiredFormPublicId are read from the JSON
 * configuration instead, and Picture is cached until JsonConfiguration is set again. A row is
 * passed in, loaded by id or built new; Update then inserts it or writes it back, and Delete
 * removes it by id.
 */
using System;

namespace Drabezo.TorveNo.BusinessLayer;

public class WebView : BaseEntity, IEntity
{
    /// <summary>
    /// Backing row for every property; all reads and writes go through it, and Update persists it.
    /// </summary>
    private readonly DataLayer.DLGeneral.STWEBPAGERow mRow;
    /// <summary>
    /// Cached Picture result, where null means not yet computed. The JsonConfiguration setter
    /// clears it so the next read parses the new JSON.
    /// </summary>
    private WebPageFieldAccessType? mPicture;

    public WebView(ConnectedUser aConnectedUser, DataLayer.DLGeneral.STWEBPAGERow aRow)
    {
        ConnectedUser = aConnectedUser;
        mRow = aRow;
    }

    public WebView(ConnectedUser aConnectedUser, int aId)
    {
        ConnectedUser = aConnectedUser;
        // The whole table is loaded and the row is looked up by key. If no row has that id, mRow
        // is null and any later property access throws.
        using var xStWepPage = TableAdapters.Create<DataLayer.DLGeneralTableAdapters.STWEBPAGETableAdapter>();
        var xTable = xStWepPage.GetData();
        mRow = xTable.FindBypage_id(aId);
    }

    public WebView(ConnectedUser aConnectedUser)
    {
        ConnectedUser = aConnectedUser;
        var xTable = new DataLayer.DLGeneral.STWEBPAGEDataTable();
        // The row is created from a fresh table but not added to it; Update attaches it only after
        // the insert succeeds.
        mRow = xTable.NewSTWEBPAGERow();
        mRow.page_name = string.Empty;
        mRow.page_type = 0;
        mRow.logon_after = false;
        mRow.itsme_enabled = false;
        mRow.page_action = (int)WebPageAction.MakeMember;
        mRow.page_type = (int)WebPageType.Registration;
        mRow.settings = "";
        mRow.show_menu = true;

        // Marks the page as unsaved, so Update inserts it and Delete returns false.
        IsNew = true;
    }

    public override bool IsInUse()
    {
        return false;
    }

    public enum WebPageAction
    {
        MakeMember = 1,
        MakeSalesProspect,
        UpdateOrMakeMember
    }

    public enum WebPageFieldAccessType
    {
        VisibleMandatory = 1,
        VisibleNotMandatory,
        NotVisible,
        VisibleMandatoryPassword
    }

    public enum WebPageType
    {
        Registration = 1,
        Reservation,
        WebShopWizard,
        BookingWizard,
        Coupon,
        AppRegistration,
        ChildRegistration
    }

    public int Id
    {
        get { return mRow.page_id; }
        set { mRow.page_id = value; }
    }

    public bool ShowMenu
    {
        get { return mRow.show_menu; }
        set { mRow.show_menu = value; }
    }

    public int? EMailId
    {
        // Null, zero and any negative value, including the -1 marker, all read as null; only
        // NoEMail can tell the marker apart.
        get { return mRow.IsNull(nameof(mRow.message_id)) || mRow.message_id <= 0 ? (int?)null : mRow.message_id; }
        set
        {
            // Positive ids and -1 (NoEMailId) are stored as given; 0 and other negatives clear the
            // column.
            if (value is > 0 or -1)
                mRow.message_id = (int)value;
            else
                mRow.Setmessage_idNull();
        }
    }

    public const int NoEMailId = -1;

    public bool NoEMail => !mRow.IsNull(nameof(mRow.message_id)) && mRow.message_id == NoEMailId;
    

    public string ClubEmail
    {
        get { return mRow.IsNull(nameof(mRow.club_email)) ? string.Empty : mRow.club_email; }
        set { mRow.club_email = value; }
    }

    public string PostFunction
    {
        get
        {
            return mRow.IsNull(nameof(mRow.post_function))
                ? string.Empty
                : mRow.post_function;
        }
        set { mRow.post_function = value; }
    }

    public string HtmlFooter
    {
        get
        {
            return mRow.IsNull(nameof(mRow.html_footer_id))
                ? string.Empty
                : mRow.html_footer_id;
        }
        set { mRow.html_footer_id = value; }
    }

    public string HtmlHeader
    {
        get
        {
            return mRow.IsNull(nameof(mRow.html_header_id))
                ? string.Empty
                : mRow.html_header_id;
        }
        set { mRow.html_header_id = value; }
    }

    public string HtmlAfterSend
    {
        get
        {
            return mRow.IsNull(nameof(mRow.html_after_send_id))
                ? string.Empty
                : mRow.html_after_send_id;
        }
        set { mRow.html_after_send_id = value; }
    }

    public string JsonConfiguration
    {
        get { return mRow.IsNull(nameof(mRow.config_json)) ? string.Empty : mRow.config_json; }
        set
        {
            mRow.config_json = value;
            mPicture = null;
        }
    }

    public WebPageType Type
    {
        // The cast is unchecked, so a stored number outside the enum passes through unchanged.
        get { return (WebPageType)mRow.page_type; }
        set { mRow.page_type = (int)value; }
    }

    public override string Description
    {
        get { return mRow.page_name; }
        set { mRow.page_name = value; }
    }

    public string Settings
    {
        get
        {
            // Pads to 40 characters with '3' and turns every '0' into '3', so unset positions read
            // as 3 (NotVisible). For example, a stored "102" reads as "132" followed by 37 '3's. A
            // null column gives an empty string, and the field properties' Substring calls then
            // throw.
            return mRow.IsNull(nameof(mRow.settings)) ? string.Empty : mRow.settings.PadRight(40, '3').Replace("0", "3");
        }
    }

    public WebPageFieldAccessType MobileNbr
    {
        // Positions in use are Address 1, Language 2, Gender 3, MobileNbr 4, DoB 9, Newsletter 10,
        // Club 13, Password 14, Note 15, Country 16, NationalID 17, Company 18 and IBAN 19. Member
        // fields start at index i+19. A non-digit at the position makes Convert.ToInt32 throw.
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(4, 1)); }
        set
        {
            // Rebuilds the string from the normalized Settings, so changing any one field also
            // stores the padded form with zeros replaced. This relies on each enum value being a
            // single digit, which holds for all four members.
            mRow.settings = Settings.Substring(0, 4) +
                            ((int)value).ToString() +
                            Settings.Substring(5, Settings.Length - 5);
        }
    }

    public WebPageFieldAccessType Language
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(2, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 2) +
                            ((int)value).ToString() +
                            Settings.Substring(3, Settings.Length - 3);
        }
    }

    public WebPageFieldAccessType Address
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(1, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 1) +
                            ((int)value).ToString() +
                            Settings.Substring(2, Settings.Length - 2);
        }
    }

    public WebPageFieldAccessType DoB
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(9, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 9) +
                            ((int)value).ToString() +
                            Settings.Substring(10, Settings.Length - 10);
        }
    }

    public WebPageFieldAccessType Newsletter
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(10, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 10) +
                            ((int)value).ToString() +
                            Settings.Substring(11, Settings.Length - 11);
        }
    }

    public WebPageFieldAccessType Gender
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(3, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 3) +
                            ((int)value).ToString() +
                            Settings.Substring(4, Settings.Length - 4);
        }
    }

    public WebPageFieldAccessType Club
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(13, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 13) +
                            ((int)value).ToString() +
                            Settings.Substring(14, Settings.Length - 14);
        }
    }

    public WebPageFieldAccessType Password
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(14, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 14) +
                            ((int)value).ToString() +
                            Settings.Substring(15, Settings.Length - 15);
        }
    }

    public WebPageFieldAccessType Note
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(15, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 15) +
                            ((int)value).ToString() +
                            Settings.Substring(16, Settings.Length - 16);
        }
    }

    public WebPageFieldAccessType Country
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(16, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 16) +
                            ((int)value).ToString() +
                            Settings.Substring(17, Settings.Length - 17);
        }
    }

    public WebPageFieldAccessType NationalID
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(17, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 17) +
                            ((int)value).ToString() +
                            Settings.Substring(18, Settings.Length - 18);
        }
    }

    public WebPageFieldAccessType Company
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(18, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 18) +
                            ((int)value).ToString() +
                            Settings.Substring(19, Settings.Length - 19);
        }
    }

    public WebPageFieldAccessType IBAN
    {
        get { return (WebPageFieldAccessType)Convert.ToInt32(Settings.Substring(19, 1)); }
        set
        {
            mRow.settings = Settings.Substring(0, 19) +
                            ((int)value).ToString() +
                            Settings.Substring(20, Settings.Length - 20);
        }
    }

    public WebPageFieldAccessType Picture
    {
        get
        {
            // Returns the cached value when present.
            if (mPicture != null)
                return mPicture.Value;
            // The default is set before parsing, so an empty or invalid configuration is not
            // parsed again on the next read.
            mPicture = WebPageFieldAccessType.NotVisible;
            if (JsonConfiguration.Length > 0)
            {
                try
                {
                    // Deserializes the whole view model and takes the entry keyed by the Picture
                    // enum name.
                    var data = Newtonsoft.Json.JsonConvert.DeserializeObject<API.Models.WebViewGetViewModel>(JsonConfiguration);
                    if (data != null)
                        mPicture = data.GetFieldValue(API.Models.WebViewSplitFormFieldEnum.Picture.ToString());
                }
                catch (Exception e)
                {
                    // The error is logged and the property keeps returning NotVisible instead of
                    // throwing.
                    InsertLoggingError(e, true, nameof(Picture), "Webview: " + Description + " | Picture setting");
                }
            }
            return mPicture.Value;
        }
    }

    public string RequiredFormPublicId
    {
        get
        {
            if (JsonConfiguration.Length == 0)
                return string.Empty;
            try
            {
                // Unlike Picture, this is parsed again on every read. A null model or a null id
                // gives an empty string, and surrounding whitespace is trimmed.
                var data = Newtonsoft.Json.JsonConvert.DeserializeObject<API.Models.WebViewGetViewModel>(JsonConfiguration);
                return data?.RequiredFormPublicId?.Trim() ?? string.Empty;
            }
            catch (Exception e)
            {
                InsertLoggingError(e, true, nameof(RequiredFormPublicId), "Webview: " + Description + " | Required form setting");
                return string.Empty;
            }
        }
    }

    public WebPageFieldAccessType get_Info(int i, int ownerid = 0)
    {
        // Member field i lives at index i+19 of the normalized settings, so i = 3 reads index 22.
        // A string too short to reach that index means NotVisible.
        if (string.IsNullOrEmpty(Settings) || Settings.Length <= i + 19)
            return WebPageFieldAccessType.NotVisible;
        var x = Settings.Substring(i + 19, 1);
        if (x == "0")
            return WebPageFieldAccessType.NotVisible;
        int xResult;
        if (!int.TryParse(x, out xResult))
            return WebPageFieldAccessType.NotVisible;
        var xFieldName = "member_fields_" + i + "_text";
        // The field also counts as hidden when its label parameter (for example
        // "member_fields_3_text") is empty for the owner, or when the connected user reports it
        // inactive.
        if (GetParameterValue(xFieldName, ownerid).Length == 0 || ConnectedUser.MemberFieldInactive(i, ownerid))
            return WebPageFieldAccessType.NotVisible;
        return (WebPageFieldAccessType)xResult;
    }

    public void set_Info(int i, WebPageFieldAccessType value)
    {
        // Writes the digit at index i+19 using the same rebuild as the field properties. Unlike
        // get_Info, it does not check the label parameter or whether the field is active.
        mRow.settings = Settings.Substring(0, i + 19)
                        + ((int)value).ToString()
                        + Settings.Substring((i + 20), Settings.Length - (i + 20));
    }

    public WebPageAction Action
    {
        get { return (WebPageAction)mRow.page_action; }
        set { mRow.page_action = (int)value; }
    }

    public string RedirectUrl
    {
        get { return mRow.IsNull(nameof(mRow.redirect_after_url)) ? string.Empty : mRow.redirect_after_url; }
        set { mRow.redirect_after_url = value; }
    }

    public string GetRedirectUrlAfterPurchase(int ownerId = 0)
    {
        // The stored redirect URL wins. Only when it is empty and the page is a webshop wizard is
        // the owner's "webshop_internal_redirect_url" parameter used, trimmed.
        return RedirectUrl.Length == 0 && Type == WebPageType.WebShopWizard ? GetParameterValue("webshop_internal_redirect_url", ownerId).Trim() : RedirectUrl;
    }

    public bool IsSystemWebView()
    {
        // Registration and ChildRegistration pages return false; every other listed type returns
        // true.
        return Type is
                WebPageType.Reservation or
                WebPageType.WebShopWizard or
                WebPageType.BookingWizard or
                WebPageType.Coupon or
                WebPageType.AppRegistration;
    }

    public bool LogonAfter
    {
        get { return mRow.logon_after; }
        set { mRow.logon_after = value; }
    }
    
    public bool ItsmeEnabled
    {
        get { return mRow.itsme_enabled; }
        set { mRow.itsme_enabled = value; }
    }


    public override ReturnModel Update(string aEmployee = "")
    {
        using var xStWepPage = TableAdapters.Create<DataLayer.DLGeneralTableAdapters.STWEBPAGETableAdapter>();
        // A new page is inserted from the property values; its row then takes the stored page
        // with its new id, so a later save or delete reaches it. An existing page is written back
        // from its row.
        if (IsNew)
        {
            // NoEMail ? NoEMailId : EMailId keeps the -1 marker, which EMailId alone would report
            // as null. Settings is passed in its normalized, padded form.
            int xId = xStWepPage.Insert(Description, (int)Type, Settings, HtmlHeader, HtmlFooter, NoEMail ? NoEMailId : EMailId,
                ShowMenu, PostFunction, (int)Action, HtmlAfterSend, LogonAfter, RedirectUrl, ClubEmail, JsonConfiguration, ItsmeEnabled);
            // The value Insert returns is used as the page id to reload the stored row, and its
            // values (including page_id) are copied into mRow.
            mRow.ItemArray = xStWepPage.GetData().FindBypage_id(xId).ItemArray;
            mRow.Table.Rows.Add(mRow);
            // The row is attached and then marked unchanged, so a later Update sends only new
            // edits instead of inserting the page again.
            mRow.AcceptChanges();
            IsNew = false;
        }
        else
            xStWepPage.Update(mRow);
        // The result is always an empty ReturnModel; database failures surface as exceptions
        // rather than through it.
        return new ReturnModel();
    }

    public override bool Delete(string aEmployee = "")
    {
        // An unsaved page has nothing stored, so nothing is deleted.
        if (IsNew) return false;
        using var xStWepPage = TableAdapters.Create<DataLayer.DLGeneralTableAdapters.STWEBPAGETableAdapter>();
        // Deletes by page id and reports true without checking how many rows were affected.
        xStWepPage.Delete(Id);
        return true;
    }

    public void ExecutePostFunction(int aId)
    {
        // PostFunction maps a null column to empty, which makes the direct mRow access below safe
        // from null.
        if (PostFunction.Length == 0) return;
        try
        {
            // Every "{0}" is replaced by the id, so with aId 42 it becomes "42" in the command
            // text.
            var xPostFunction = mRow.post_function.Replace("{0}", aId.ToString());
            if (ConnectedUser.LoggingMode != LoggingMode.Disabled)
                InsertLoggingInformation(xPostFunction, nameof(ExecutePostFunction));
            ConnectedUser.ExecuteSQL(xPostFunction, true);
        }
        catch (Exception e)
        {
            // Failures are logged but not rethrown, so callers are not told that the post function
            // failed.
            InsertLoggingError(e, true, nameof(ExecutePostFunction), "Webview: " + Description + " | Procedure: " + PostFunction);
        }
    }
}
