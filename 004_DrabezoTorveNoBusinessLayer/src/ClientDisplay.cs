using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using static Drabezo.TorveNo.DataLayer.DLPlanner;
using Drabezo.TorveNo.DataLayer.DLPlannerTableAdapters;
using Microsoft.Data.SqlClient;

namespace Drabezo.TorveNo.BusinessLayer;

/// <summary>
/// Represents a client display.
/// </summary>
public class ClientDisplay : BaseImageEntity, IImageEntity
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
    /// Stores the client display type row.
    /// </summary>
    private readonly STCLIENTDISPLAYRow mRow;

    /// <summary>
    /// Stores the client display panels.
    /// </summary>
    private List<ClientDisplayPanel> _panels;

    /// <summary>
    /// Stores the client display help items.
    /// </summary>
    private List<ClientDisplayHelpItem> _helpItems;

    #endregion Private member(s)

    #region Public propertie(s) (override)

    /// <summary>
    /// Gets the Id.
    /// </summary>
    public override int Id => mRow.display_id;

    #endregion Public propertie(s) (override)

    #region Public propertie(s)

    /// <summary>
    /// The text tag.
    /// </summary>
    public string Tag => mRow.IstagNull() ? string.Empty : mRow.tag;

    /// <summary>
    /// Gets whether this check in point has a function.
    /// </summary>
    public bool HasCustomFunction => CheckInFunction.Length > 0;

    /// <summary>
    /// Show balloon messages.
    /// </summary>
    public bool ShowBalloonMessages => mRow.show_balloon;

    /// <summary>
    /// Defines if within the client display the left panel is available.
    /// </summary>
    public bool HiddenMode => mRow.hidden_mode;

    /// <summary>
    /// Defines if the print button is shown within the client display.
    /// </summary>
    public bool ShowPrintTicketButton => mRow.print_ticket_button;

    /// <summary>
    /// Defines if the take picture is saved during checkin.
    /// </summary>
    public bool TakePicture => mRow.take_picture_checkin;

    /// <summary>
    /// The background image center panel.
    /// </summary>
    public string BackgroundImage => mRow.Isbackground_imageNull() ? string.Empty : mRow.background_image;

    /// <summary>
    /// The auto planner room identifier.
    /// </summary>
    public int AutoPlannerRoomId => mRow.auto_planner_room_id;

    /// <summary>
    /// The credit pos article number.
    /// </summary>
    public int CheckInCreditPosArticle => mRow.Ischeckin_credit_amountNull() ? 0 : mRow.checkin_credit_amount;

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
    #endregion Public propertie(s)

    #region Public propertie(s)

    /// <summary>
    /// The auto planner room identifier.
    /// </summary>
    public int RoomId
    {
        get => mRow.auto_planner_room_id;
        set => mRow.auto_planner_room_id = value;
    }

    /// <summary>
    /// Show webshop.
    /// </summary>
    public bool ShowWebshop
    {
        get => !mRow.Issubscription_shopNull() && mRow.subscription_shop;
        set => mRow.subscription_shop = value;
    }
    #endregion Public propertie(s)

    #region Constructor(s)
    /// <summary>
    /// Initilization of the client display type object for a new record (kiosk).
    /// </summary>
    /// <param name="aConnectedUser">Connected user</param>
    public ClientDisplay(ConnectedUser aConnectedUser)
    {
        ConnectedUser = aConnectedUser;
        var lTable = new STCLIENTDISPLAYDataTable();
        mRow = lTable.NewSTCLIENTDISPLAYRow();
    }

    /// <summary>
    /// Initialization of the client display type object by means of a given check in point id. 
    /// </summary>
    /// <param name="aConnectedUser">Connected user</param>
    /// <param name="aCheckInPointId">Check in point identifier</param>
    public ClientDisplay(ConnectedUser aConnectedUser, int aCheckInPointId)
    {
        ConnectedUser = aConnectedUser;
        using (var table = TableAdapters.ClientDisplayTableAdapter)
        {
            var checkInPoints = table.GetDataById(aCheckInPointId);
            if (checkInPoints.Rows.Count == 0)
            {
                throw new BLException(ReturnCodes.CheckInPointNotFound);
            }

            mRow = (STCLIENTDISPLAYRow)checkInPoints.Rows[0];
        }
    }

    /// <summary>
    /// Initilization of the client display type object by means of a datarow.
    /// </summary>
    /// <param name="aConnectedUser">Connected user</param>
    /// <param name="aRow">Datarow</param>
    public ClientDisplay(ConnectedUser aConnectedUser, STCLIENTDISPLAYRow aRow)
    {
        ConnectedUser = aConnectedUser;
        mRow = aRow;
    }
    #endregion Constructor(s)

    #region Method(s) - General(s)

    /// <summary>
    /// Execute the custom function.
    /// </summary>
    public string ExecuteCustomFunction(int aMemberId, int aOwnerId)
    {
        // Default return always OK.
        var lFunctionResult = "1";

        if (!HasCustomFunction)
        {
            return lFunctionResult; // OK
        }

        var lParameterString = aMemberId.ToString();

        // The stored function name carries placeholder markers: "{1}" alone adds the owner id,
        // "{1}" together with "{2}" adds the owner id and this display's id. Without "{1}" only
        // the member id is passed, even if "{2}" is present. Example: member 42, owner 7 and
        // display 3 with both markers give "42, 7, 3".
        if (mRow.checkin_function.Contains("{1}") && !mRow.checkin_function.Contains("{2}"))
        {
            lParameterString = aMemberId.ToString() + ", " + aOwnerId.ToString();
        }
        else if (mRow.checkin_function.Contains("{1}") && mRow.checkin_function.Contains("{2}"))
        {
            lParameterString = aMemberId + ", " + aOwnerId + ", " + Id;
        }

        // The placeholder markers, parentheses and commas are stripped so that only the bare function
        // name is left to quote. Example: "dbo.fn({0},{1})" becomes "dbo.fn" before quoting.
        var lExecFunction = "SELECT " + QuoteFunctionName(CheckInFunction.Replace("{0}", "").Replace("{1}", "").Replace("{2}", "").Replace(",", "").Replace("(", "").Replace(")", ""));
        // Only integer ids are placed between the parentheses, so the argument list holds nothing
        // but digits, commas and spaces.
        lExecFunction += "(" + lParameterString + ")";
        try
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                using (var lCommand = lConnection.CreateCommand())
                {
                    lCommand.CommandText = lExecFunction;
                    // ExecuteScalar returns null when the query yields no rows, so ToString throws
                    // here. Like any other failure, that is logged below and the default "1" is
                    // returned.
                    lFunctionResult = lCommand.ExecuteScalar().ToString();
                }
            }
        }
        catch (Exception exc)
        {
            // Errors are logged and swallowed, so a failing function never blocks the check-in.
            // The caller then receives the default "1".
            InsertLoggingError(exc, true, lExecFunction, "");
        }
        return lFunctionResult;
    }

    /// <summary>
    /// Quotes each part of a (schema qualified) function name as a SQL Server identifier.
    /// </summary>
    /// <param name="aName">Function name, optionally with brackets</param>
    /// <returns>Bracket quoted function name</returns>
    private static string QuoteFunctionName(string aName)
    {
        // Each dot-separated part is quoted on its own so that a schema-qualified name keeps its
        // structure. Example: "dbo.fn" becomes "[dbo].[fn]".
        var lParts = aName.Trim().Split('.');
        for (var i = 0; i < lParts.Length; i++)
        {
            var lPart = lParts[i].Trim();
            // A part that is already bracketed is unwrapped first, and its doubled "]]" is turned
            // back into "]". This keeps it from being quoted twice.
            if (lPart.Length >= 2 && lPart.StartsWith("[") && lPart.EndsWith("]"))
            {
                lPart = lPart.Substring(1, lPart.Length - 2).Replace("]]", "]");
            }
            // Every "]" inside the part is doubled, so it cannot close the identifier early.
            // Example: "a]b" becomes "[a]]b]".
            lParts[i] = "[" + lPart.Replace("]", "]]") + "]";
        }
        return string.Join(".", lParts);
    }
    #endregion Method(s) - General(s)

    #region Public propertie(s)

    /// <summary>
    /// Gets or sets the title.
    /// </summary>
    public override string Description
    {
        get => mRow.display_name;
        set => mRow.display_name = Truncate(value, 50);
    }

    /// <summary>
    /// Function that will be executed after a successful checkin on this client display.
    /// </summary>
    public string CheckInFunction
    {
        get => mRow.Ischeckin_functionNull() ? string.Empty : mRow.checkin_function;
        set => mRow.checkin_function = Truncate(value, 50);
    }

    /// <summary>
    /// Gets or sets the standby text.
    /// </summary>
    public string StandbyText
    {
        get => mRow.standby_text;
        set => mRow.standby_text = Truncate(value, 255);
    }

    /// <summary>
    /// Gets or sets the front font.
    /// </summary>
    public string Font
    {
        get => mRow.Isfont_mainNull() ? string.Empty : mRow.font_main;
        set => mRow.font_main = Truncate(value, 100);
    }

    /// <summary>
    /// Gets or sets the fore color of the text..
    /// </summary>
    public string ForeColor
    {
        get => mRow.Isfont_color_mainNull() ? string.Empty : mRow.font_color_main;
        set => mRow.font_color_main = value;
    }

    /// <summary>
    /// Gets or sets the open door (Useless)
    /// </summary>
    public bool OpenGate
    {
        get => mRow.open_gate;
        set => mRow.open_gate = value;
    }

    /// <summary>
    /// Gets or sets the Use substract reservations at checkin.
    /// </summary>
    public bool ReservationCheckin
    {
        get => mRow.reservation_checkin;
        set => mRow.reservation_checkin = value;
    }

    /// <summary>
    /// Show checkin button at screen.
    /// </summary>
    public bool ShowCheckInButton
    {
        get => mRow.show_checkin_btn;
        set => mRow.show_checkin_btn = value;
    }

    /// <summary>
    /// Show check out button (also reservations).
    /// </summary>
    public bool ShowCheckOutButton
    {
        get => mRow.show_checkout_btn;
        set => mRow.show_checkout_btn = value;
    }

    /// <summary>
    /// Gets or sets the Substract also reservations.
    /// </summary>
    public bool SubstractAlsoReservations
    {
        get => mRow.substract_also_reservations;
        set => mRow.substract_also_reservations = value;
    }

    /// <summary>
    /// Gets or sets the Substract only reservations.
    /// </summary>
    public bool SubstractOnlyReservations
    {
        get => mRow.substract_only_reservations;
        set => mRow.substract_only_reservations = value;
    }

    /// <summary>
    /// Gets or sets the Check in member through member list (Owners only).
    /// </summary>
    public bool CheckInMember
    {
        get => mRow.check_in_member;
        set => mRow.check_in_member = value;
    }

    /// <summary>
    /// Gets or sets the Client displaying must show memberinformation.
    /// </summary>
    public bool ShowMemberinfo
    {
        get => mRow.show_member_info;
        set => mRow.show_member_info = value;
    }

    /// <summary>
    /// Gets or sets the Button must show the checkin status.
    /// </summary>
    public bool ShowStatus
    {
        get => mRow.show_status;
        set => mRow.show_status = value;
    }

    /// <summary>
    /// Gets or sets the Status must show for others information also.
    /// </summary>
    public bool ShowStatusOthers
    {
        get => mRow.show_status_others;
        set => mRow.show_status_others = value;
    }

    /// <summary>
    /// Gets or sets the Show a confirm sign after scan from visit.
    /// </summary>
    public bool ShowConfirmButton
    {
        get => mRow.checkin_manual;
        set => mRow.checkin_manual = value;
    }

    /// <summary>
    /// Gets or sets the Show picture of members at checkin.
    /// </summary>
    public bool ShowPicture
    {
        get => mRow.show_picture;
        set => mRow.show_picture = value;
    }

    /// <summary>
    /// Gets or sets the Maximize this client display.
    /// </summary>
    public bool Maximize
    {
        get => mRow.maximize;
        set => mRow.maximize = value;
    }

    /// <summary>
    /// Gets or sets the Show button reservation.
    /// </summary>
    public bool ShowReservation
    {
        get => mRow.show_reservation;
        set => mRow.show_reservation = value;
    }

    /// <summary>
    /// Gets or sets the Show points of the visit id.
    /// </summary>
    public bool ShowPoints
    {
        get => mRow.show_points;
        set => mRow.show_points = value;
    }

    /// <summary>
    /// Gets or sets the Virtual Fitness display.
    /// </summary>
    public bool ShowCoach
    {
        get => mRow.virtual_fitness;
        set => mRow.virtual_fitness = value;
    }

    /// <summary>
    /// Gets or sets the Self service (at the moment only applicable for reservations)
    /// </summary>
    public bool SelfService
    {
        get => mRow.self_service;
        set => mRow.self_service = value;
    }

    /// <summary>
    /// Gets or sets the Automatic print receipt after confirm reservation from a visit id.
    /// </summary>
    public bool AutoPrintTicket
    {
        get => mRow.auto_print_ticket;
        set => mRow.auto_print_ticket = value;
    }

    /// <summary>
    /// Gets/sets whether the client display must automatically print a ticket after a successfull check in.
    /// </summary>
    public bool AutoPrintTicketCheckIn
    {
        get => mRow.auto_print_ticket_checkin;
        set => mRow.auto_print_ticket_checkin = value;
    }

    /// <summary>
    /// Gets or sets the Hide taskbar (Minimize the taskbar).
    /// </summary>
    public bool HideTaskbar
    {
        get => mRow.hide_taskbar;
        set => mRow.hide_taskbar = value;
    }

    /// <summary>
    /// Gets or sets the Display message, filled by an SQL function..
    /// </summary>
    public string MessageText
    {
        get => mRow.msg_text;
        set => mRow.msg_text = Truncate(value, 250);
    }

    /// <summary>
    /// Gets or sets the Print text for ticket.
    /// </summary>
    public string PrintText
    {
        get => mRow.print_text;
        set => mRow.print_text = Truncate(value, 250);
    }

    /// <summary>
    /// The layout used, used for Japan.
    /// </summary>
    public string DisplayLayout
    {
        // A null layout reads as "Full". That default is also what Copy and Add write into the new
        // row.
        get => mRow.Isdisplay_typeNull() ? "Full" : mRow.display_type;
        set => mRow.display_type = Truncate(value, 50);
    }

    /// <summary>
    /// Gets or sets the welcome text
    /// </summary>
    public string WelcomeText
    {
        get => mRow.welcome_text;
        set => mRow.welcome_text = Truncate(value, 250);
    }

    /// <summary>
    /// Gets or sets the Screensaver timer.
    /// </summary>
    public int Screensavertimer
    {
        get => mRow.screensaver_time;
        set => mRow.screensaver_time = value;
    }

    /// <summary>
    /// Gets or sets the Minimum seconds before allowing new entries.
    /// </summary>
    public int MinimumSecondsBetween
    {
        get => mRow.min_sec_betweeen;
        set => mRow.min_sec_betweeen = value;
    }

    /// <summary>
    /// Gets or sets the Close application.
    /// </summary>
    public AutoCloseTask AutoCloseTask
    {
        // Stored values 1 and 2 map to shutdown and restart. Every other value, including 0, means
        // close the application.
        get => mRow.auto_close_task == 1 ? AutoCloseTask.ShutdownPC : mRow.auto_close_task == 2 ? AutoCloseTask.RestartPC : AutoCloseTask.CloseApplication;
        set => mRow.auto_close_task = (int)value;
    }

    /// <summary>
    /// Gets or sets the Machine type : Kiosk / Front Office / Tablet checkin.
    /// </summary>
    public ClientDisplayAppType AppType
    {
        // A null or unknown app type maps to Undefined. The setter stores the enum's numeric
        // value.
        get => mRow.Isapp_typeNull() ? ClientDisplayAppType.Undefined : mRow.app_type == 1 ? ClientDisplayAppType.Kiosk : mRow.app_type == 2 ? ClientDisplayAppType.TorveNo : mRow.app_type == 3 ? ClientDisplayAppType.ClubCheckInApp : mRow.app_type == 4 ? ClientDisplayAppType.Mirorel : ClientDisplayAppType.Undefined;
        set => mRow.app_type = (int)value;
    }

    /// <summary>
    /// Gets or sets the Close application time.
    /// </summary>
    public string AutoCloseTime
    {
        get => mRow.Isauto_close_appNull() ? string.Empty : mRow.auto_close_app;
        set => mRow.auto_close_app = value;
    }

    /// <summary>
    /// Gets or sets the Close application time on the weekend.
    /// </summary>
    public string AutoCloseTimeWeekEnd
    {
        get => mRow.Isauto_close_app_2Null() ? string.Empty : mRow.auto_close_app_2;
        set => mRow.auto_close_app_2 = value;
    }

    /// <summary>
    /// Gets or sets the Close application TIME.
    /// </summary>
    public bool AutoCloseApplicationNow
    {
        get
        {
            if (mRow.Isauto_close_appNull())
            {
                return false;
            }
            // Hour and minute are not zero-padded, so 9:05 yields "9:5" and 18:00 yields "18:0".
            // The stored time is compared as a string, so it must use the same form.
            var lCurrentTime = Now.Hour.ToString() + @":" + Now.Minute.ToString();

            var lClientDisplayTime = mRow.auto_close_app;

            // A stored ":00" is shortened to ":0" to match the unpadded current minute. Other
            // padded minutes, such as "09:05", never match.
            if (lClientDisplayTime.EndsWith(@":00"))
            {
                lClientDisplayTime = lClientDisplayTime.Replace(@":00", @":0");
            }
            // On weekends the weekend time takes over when one is set; otherwise the weekday time
            // applies. The check is true only during the single matching minute.
            if (Now.DayOfWeek == DayOfWeek.Saturday | Now.DayOfWeek == DayOfWeek.Sunday)
            {
                if (mRow.Isauto_close_app_2Null())
                {
                    return lCurrentTime == lClientDisplayTime;
                }
                else
                {
                    var lActualTime2 = mRow.auto_close_app_2;
                    if (lActualTime2.EndsWith(@":00"))
                    {
                        lActualTime2 = lActualTime2.Replace(@":00", @":0");
                    }
                    return lCurrentTime == lActualTime2;
                }
            }
            return lCurrentTime == lClientDisplayTime;
        }
    }

    /// <summary>
    /// Is the control enabled.
    /// </summary>
    public bool HasCheckInCreditAmount => mRow.Ischeckin_credit_amountNull() ? false : mRow.checkin_credit_amount != 0;
    #endregion Public propertie(s)

    #region Method(s) - Public

    /// <summary>
    /// Notify change for client displays.
    /// </summary>
    private void NotifyChanged()
    {
        // Clearing the cached display list makes the next access reload it. Copy and Add rely on
        // this to find the row they just inserted.
        ConnectedUser.ClientDisplays = null;
        ConnectedUser.RefreshMyTorveNo("CLIENTDISPLAY");
    }

    /// <summary>
    /// Returns the client display type change logs.
    /// </summary>
    public ChangeLoggings Loggings => new(ConnectedUser, "CLIENTDISPLAY", Id);

    /// <summary>
    /// Updates a client display type.
    /// </summary>
    /// <param name="aEmployee">Current employee</param>
    /// <returns></returns>
    public override ReturnModel Update(string aEmployee = "")
    {
        var lChanges = BusinessObject.CollectRowChanges(mRow);

        // For backward compatibility, a web shop in client display wasn't in the beginning, so there were none-values
        if (mRow.Issubscription_shopNull())
        {
            mRow.subscription_shop = false;
        }

        using (var lTable = TableAdapters.ClientDisplayTableAdapter)
        {
            lTable.Update(mRow);

            // Changelogging
            WriteChangeLog("CLIENTDISPLAY", Id, aEmployee, lChanges, 0);
            NotifyChanged();

            return new ReturnModel();
        }
    }

    /// <summary>
    /// Deletes a client display.
    /// </summary>
    /// <param name="aEmployee">Current employee</param>
    /// <returns></returns>
    public override bool Delete(string aEmployee = "")
    {
        // The display with id 1 is never deleted, and the method returns false for it.
        if (Id == 1)
        {
            return false; // Cannot delete the first client display.
        }
        using (var lTable = TableAdapters.ClientDisplayTableAdapter)
        {
            lTable.Delete(Id);

            WriteChangeLog("CLIENTDISPLAY", Id, aEmployee, Translate("btnRemove"), Description, string.Empty, 0);

            NotifyChanged();
            return true; // Deleted
        }
    }

    /// <summary>
    /// Returns the amount of minutes the QR Code visit is valid to check in.
    /// </summary>
    public int? VisitValidMinutes => mRow.Isvisit_valid_minutesNull() ? (int?)null : mRow.visit_valid_minutes;

    /// <summary>
    /// Returns the client display type picture.
    /// </summary>
    public override void LoadImage()
    {
        if (HasImage)
        {
            var lPicture = ClubUtilities.GetPictureFromCache(ImageHash, nameof(ClientDisplay), ImageFormatExtension);
            if (lPicture != null)
            {
                Image = lPicture;
                mPictureLoaded = true;
                return;
            }
        }
        using (var lConnection = ConnectedUser.GetConnection())
        {
            _picture = DLClientDisplays.SelectImage(lConnection, Id);
        }
        mPictureLoaded = true;

        // A picture stored without a hash gets one written now, so later loads can use the cache.
        if (_picture != null && mRow.Ispicture_hashNull())
        {
            UpdateImage();
        }

        // Storing in the cache after a database load means the next load for the same hash skips
        // the database.
        ClubUtilities.StorePictureInCache(ImageHash, nameof(ClientDisplay), Image, ImageFormat);
    }

    /// <summary>
    /// Updates the client display type image.
    /// </summary>
    public override void UpdateImage()
    {
        // Background image
        using (var lConnection = ConnectedUser.GetConnection())
        {
            if (_picture == null)
            {
                mRow.Setpicture_hashNull();
                DLClientDisplays.UpdateBackGround(lConnection, _picture, null, Id);
            }
            else
            {
                // The hash written to the row and the hash saved to the database are both computed
                // from the same picture, so they stay in step.
                mRow.picture_hash = ClubUtilities.Hash(_picture);
                DLClientDisplays.UpdateBackGround(lConnection, _picture, ClubUtilities.Hash(_picture), Id);
            }
        }
    }

    /// <summary>
    /// Gets the hash of the current picture.
    /// </summary>
    public override string ImageHash => mRow.Ispicture_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(mRow.picture_hash);

    /// <summary>
    /// Gets the panels
    /// </summary>
    public List<ClientDisplayPanel> Panels
    {
        get
        {
            if (_panels != null)
            {
                return _panels;
            }

            // The stopwatch only measures the load time; its value is not used further.
            var sw = Stopwatch.StartNew();
            // Panels are loaded once per instance and then served from the field. Assigning the
            // property replaces that cached list.
            _panels = new ClientDisplayPanels(ConnectedUser).GetByDisplayId(Id);
            sw.Stop();

            return _panels;
        }
        set => _panels = value;
    }

    /// <summary>
    /// Gets the help items
    /// </summary>
    public List<ClientDisplayHelpItem> HelpItems
    {
        // Help items are loaded lazily and cached in the same way as the panels.
        get => _helpItems ?? (_helpItems = new ClientDisplayHelpItems(ConnectedUser).GetByDisplayId(Id));
        set => _helpItems = value;
    }

    /// <summary>
    /// Writes a creation record in change logs for the given newly created kiosk.
    /// </summary>
    /// <param name="aCreated">New kiosk</param>
    /// <param name="aEmployee">Current employee</param>
    private void LogCreated(ClientDisplay aCreated, string aEmployee)
    {
        // Log creation
        if (aCreated != null && aCreated.Id > 0)
        {
            WriteChangeLog("CLIENTDISPLAY", aCreated.Id, aEmployee, Translate("BtnAdd"), string.Empty, aCreated.Description, 0);
        }
    }

    /// <summary>
    /// Copies this object to a new one.
    /// </summary>
    /// <param name="aEmployee"></param>
    /// <returns></returns>
    public ClientDisplay Copy(string aEmployee = "")
    {
        using (var lTable = TableAdapters.ClientDisplayTableAdapter)
        {
            // The argument order must match the Insert signature of the table adapter exactly.
            // Unlike Add, the copy keeps the print button, take-picture, hidden-mode and balloon
            // settings from the source.
            lTable.Insert(Description + " - COPY",
                    ShowMemberinfo,
                    ShowReservation,
                    CheckInMember,
                    StandbyText,
                    BackgroundImage,
                    Maximize,
                    HideTaskbar,
                    AutoPrintTicket,
                    SelfService, ShowStatus,
                    AutoPrintTicketCheckIn,
                    ShowPrintTicketButton,
                    Font,
                    ForeColor,
                    AutoCloseTime,
                    (int)AutoCloseTask,
                    "",
                    Screensavertimer,
                    OpenGate,
                    SubstractOnlyReservations,
                    SubstractAlsoReservations,
                    ShowPicture,
                    AutoCloseTimeWeekEnd,
                    RoomId,
                    false,
                    ShowPoints,
                    ShowStatusOthers,
                    TakePicture, Tag,
                    WelcomeText,
                    MessageText,
                    PrintText,
                    MinimumSecondsBetween,
                    CheckInFunction,
                    ShowCoach,
                    HiddenMode,
                    ShowBalloonMessages,
                    VisitValidMinutes,
                    CheckInCreditPosArticle,
                    ImageHash,
                    DisplayLayout,
                    ReservationCheckin,
                    ShowCheckInButton,
                    ShowCheckOutButton,
                    (int)AppType,
                    ShowWebshop);
            NotifyChanged();

            // Needed to retreive the information from new user.
            int? lNewId;
            // The new id is read back as the last id after the insert. If another insert happens
            // in between, a different row may be found.
            using (var lConnection = ConnectedUser.GetConnection())
            {
                lNewId = DLClientDisplays.SelectLastId(lConnection);
            }

            // The display list was cleared just before, so this lookup reloads it and includes the
            // new row. A null id throws here.
            var lCreated = ConnectedUser.ClientDisplays.FindById(lNewId!.Value);

            LogCreated(lCreated, aEmployee);

            return lCreated;
        }
    }

    /// <summary>
    /// Create a new client display.
    /// </summary>
    /// <param name="aEmployee"></param>
    /// <returns></returns>
    public ClientDisplay Add(string aEmployee = "")
    {
        using (var lTable = TableAdapters.ClientDisplayTableAdapter)
        {
            // The print button, take-picture, hidden mode and balloon messages always start off
            // for a new display. A null description is stored as an empty string.
            lTable.Insert(Description ?? "",
                        ShowMemberinfo,
                        ShowReservation,
                        CheckInMember,
                        StandbyText,
                        BackgroundImage,
                        Maximize,
                        HideTaskbar,
                        AutoPrintTicket,
                        SelfService,
                        ShowStatus,
                        AutoPrintTicketCheckIn,
                        false,      // There is no old Client Display anymore, so no need for printing ticket message
                        Font,
                        ForeColor,
                        AutoCloseTime,
                        (int)AutoCloseTask,
                        "",
                        Screensavertimer,
                        OpenGate,
                        SubstractOnlyReservations,
                        SubstractAlsoReservations,
                        ShowPicture,
                        AutoCloseTimeWeekEnd,
                        RoomId,
                        false,
                        ShowPoints,
                        ShowStatusOthers,
                        false,
                        Tag,
                        WelcomeText,
                        MessageText,
                        PrintText,
                        MinimumSecondsBetween,
                        CheckInFunction,
                        ShowCoach,
                        false,  // Hide left panel
                        false,  // Show passes
                        VisitValidMinutes,
                        CheckInCreditPosArticle,
                        ImageHash,
                        DisplayLayout,
                        ReservationCheckin,
                        ShowCheckInButton,
                        ShowCheckOutButton,
                        (int)AppType,
                        ShowWebshop);
            NotifyChanged();

            // Needed to retreive the information from new user.
            int? lNewId;
            using (var lConnection = ConnectedUser.GetConnection())
            {
                lNewId = DLClientDisplays.SelectLastId(lConnection);
            }

            var lCreated = ConnectedUser.ClientDisplays.FindById(lNewId!.Value);

            LogCreated(lCreated, aEmployee);

            return lCreated;
        }
    }

    /// <summary>
    /// Sends the open door signal for active visits.
    /// </summary>
    /// <param name="aClubId">The club id</param>
    /// <returns></returns>
    public ReturnModel OpenGateIn(int aClubId = 0)
    {
        // The signal key embeds the display id. The "OPENGATE-" and "OPENGATEOUT-" prefixes tell
        // entry apart from exit.
        return ConnectedUser.ClientDisplays.SignalCheckin($"OPENGATE-{Id}", Id, aClubId);
    }

    /// <summary>
    /// Sends the open door signal for active visits.
    /// </summary>
    /// <param name="aClubId">The club id</param>
    /// <returns></returns>
    public ReturnModel OpenGateOut(int aClubId = 0)
    {
        return ConnectedUser.ClientDisplays.SignalCheckin($"OPENGATEOUT-{Id}", Id, aClubId);
    }

    /// <summary>
    /// Gets the upcoming events for the current room
    /// </summary>
    /// <returns></returns>
    public List<CalendarItem> GetUpcomingEvents()
    {
        // Without a linked room there are no events. The method returns null rather than an empty
        // list, here and when no rows are found.
        if (AutoPlannerRoomId == 0)
        {
            return null;
        }

        var planner = new STCALENDARDataTable();
        using (var tableAdapter = TableAdapters.CalendarTableAdapter)
        {
            // Activities are selected from today's date onward, with the time of day dropped.
            tableAdapter.FillByRoomIdNextActivity(planner, AutoPlannerRoomId, Now.Date);
            if (planner.Rows.Count > 0)
            {
                var result = new List<CalendarItem>();
                foreach (STCALENDARRow item in planner)
                {
                    result.Add(new CalendarItem(ConnectedUser, item));
                }

                return result;
            }
            else
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Gets the location for the AutoPanner Room
    /// </summary>
    public Room GetLocation()
    {
        if (AutoPlannerRoomId == 0)
        {
            return null;
        }

        return ConnectedUser.Rooms.FindById(AutoPlannerRoomId);
    }
    #endregion Method(s) - Public
}
