/*
 * Wraps one STAPP row as a configurable app button (menu, dashboard or toolbar item) and reads and
 * writes its columns in place, mapping null columns to null, empty or a default value. Update
 * inserts or updates the row through STAPPTableAdapter, and both Update and Delete then clear the
 * connected user's cached Apps list. Gate buttons store a check-in point id in Content, optionally
 * followed by ":OUT". OpenGate loads the employee and then checks the button type, the employee's
 * rights, the access group, an optional SQL access function and club access before asking that
 * ClientDisplay to open its in or out side.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.SqlClient;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
   #region ------ App -------

   /// <summary>
   /// Property setters only change _row in memory until Update is called; the two ImageInfo fields
   /// are not columns and Update never saves them.
   /// </summary>
   public class App : BaseEntity, IEntity
   {
      // ------ Properties -------

      private readonly STAPPRow _row;
      public int Id => _row.item_id;
      private ImageInfo _menuIconImageInfo;
      private ImageInfo _dashboardIconImageInfo;

      // ------ Gate buttons -------

      /// <summary>Content suffix marking a gate-out button: the content holds the check-in point id, with this suffix the out side opens</summary>
      public const string GateOutSuffix = ":OUT";

      public override string Description
      {
         get
         {
            return _row.title;
         }
         set
         {
            // Titles pass through BusinessObject.Truncate with a limit of 50 before they reach the
            // title column.
            _row.title = BusinessObject.Truncate(value, 50);
         }
      }

      /// <summary>Title in the current or in the indicated language. Defaults to the description field</summary>
      public string DefaultTitle(string aLangId)
      {
         if (string.IsNullOrEmpty(Description))
            return string.Empty;
         else
         {
            // Translate yields an empty string when no resource exists, so a description such as
            // "lblFoo" with no translation is returned unchanged.
            string lTitle = this.ConnectedUser.LanguageResources.Translate(Description, aLangId);
            if (lTitle.Length != 0)
               return lTitle;
            else
               return Description;
         }
      }

      public string Title(string aLangId)
      {
         // A per-button AppButtonTitle translation for this Id wins; DefaultTitle is always
         // computed first and passed as the fallback.
         return this.ConnectedUser.Translations.TranslateOrDefault(this.Id, TranslationType.AppButtonTitle, aLangId, DefaultTitle(aLangId));
      }

      // ------ Constructors -------

      public App(ConnectedUser connectedUser, STAPPRow row)
      {
         ConnectedUser = connectedUser;
         _row = row;
      }

      public App(ConnectedUser connectedUser, int id)
      {
         ConnectedUser = connectedUser;
         // Shares the row object of the cached button, so edits made through this instance also
         // change the row held in ConnectedUser.Apps.
         App lApp = this.ConnectedUser.Apps.FindById(id);
         _row = lApp._row;
      }

      public App(ConnectedUser connectedUser)
      {
         ConnectedUser = connectedUser;
         STAPPDataTable lTable = new STAPPDataTable();
         _row = lTable.NewSTAPPRow();
         _row.title =string.Empty;
         _row.app_type = 0;
         _row.content =string.Empty;
         _row.dashboard_icon_url =string.Empty;
         _row.favorite = false;
         _row.login_needed = false;
         _row.menu_icon_url = "0";
         _row.emp_login = false;
         _row.show_on_toolbar = false;
         // The parent, toolbar position, access groups and user type columns stay null here, so
         // their properties read as null, empty and OldMyCP until set; IsNew makes Update insert.
         IsNew = true;
      }

      // ------ public methods -------

      public override bool IsInUse()
      {
         // Reports no usages for any button.
         return false;
      }

      public int? ToolbarPosition
      {
         get
         {
            // show_toolbar is a nullable position, separate from the boolean show_on_toolbar
            // column; setting null writes DBNull.
            if (!_row.Isshow_toolbarNull())
               return _row.show_toolbar;
            else
               return null;
         }
         set
         {
            if (value.HasValue)
               _row.show_toolbar = (int)value;
            else
               _row.Setshow_toolbarNull();
         }
      }

      public int? ParentItemId
      {
         get
         {
            if (!_row.Isparent_item_idNull())
               return _row.parent_item_id;
            else
               return null;
         }
         set
         {
            if (value.HasValue)
               _row.parent_item_id = (int)value;
            else
               _row.Setparent_item_idNull();
         }
      }

      /// <summary>Comma separated access group ids, empty when the button is shown for all groups</summary>
      public string AccessGroups
      {
         get
         {
            // A null column reads as empty, which IsForAccessGroup treats as visible to every
            // group.
            if (!_row.Isaccess_groupsNull())
               return _row.access_groups;
            else
               return string.Empty;
         }
         set
         {
            _row.access_groups = value;
         }
      }

      public int Position
      {
         get
         {
            return _row.position;
         }
         set
         {
            _row.position = value;
         }
      }

      public Apps.AppType AppType
      {
         get
         {
            // Cast without a range check: any stored integer becomes an AppType value.
            return (Apps.AppType)_row.app_type;
         }
         set
         {
            _row.app_type = (int)value;
         }
      }

      public override int OwnerId
      {
         get
         {
            return _row.owner_id;
         }
         set
         {
            _row.owner_id = value;
         }
      }

      public string Content
      {
         get
         {
            return _row.content;
         }
         set
         {
            _row.content = value;
         }
      }

      public string DashboardIconUrl
      {
         get
         {
            return _row.dashboard_icon_url;
         }
         set
         {
            _row.dashboard_icon_url = value;
         }
      }

      public ImageInfo DashboardIconImageInfo
      {
         get
         {
            return _dashboardIconImageInfo;
         }
         set
         {
            _dashboardIconImageInfo = value;
         }
      }

      public string MenuIconUrl
      {
         get
         {
            return _row.menu_icon_url;
         }
         set
         {
            _row.menu_icon_url = value;
         }
      }

      public ImageInfo MenuIconImageInfo
      {
         get
         {
            return _menuIconImageInfo;
         }
         set
         {
            _menuIconImageInfo = value;
         }
      }

      public bool Favorite
      {
         get
         {
            return _row.favorite;
         }
         set
         {
            _row.favorite = value;
         }
      }

      public bool MemberMenuItem
      {
         get
         {
            return _row.login_needed;
         }
         set
         {
            _row.login_needed = value;
         }
      }

      public bool EmployeeMenuItem
      {
         get
         {
            return _row.emp_login;
         }
         set
         {
            _row.emp_login = value;
         }
      }

      public bool ShowOnToolbar
      {
         get
         {
            return _row.show_on_toolbar;
         }
         set
         {
            _row.show_on_toolbar = value;
         }
      }

      public Apps.AppUserType UserType
      {
         get
         {
            // A null user_type reads as OldMyCP; the setter always stores a value, so null cannot
            // be written back.
            if (_row.Isuser_typeNull())
               return Apps.AppUserType.OldMyCP;
            else
               return (Apps.AppUserType)_row.user_type;
         }
         set
         {
            _row.user_type = (int)value;
         }
      }

      public override ReturnModel Update(string employee = "")
      {
         using (STAPPTableAdapter lApp = new STAPPTableAdapter(this.ConnectedUser.ConnectionString))
         {
            if (IsNew)
            {
               // The insert takes the values one by one and does not return the new key, so
               // item_id is looked up afterwards.
               lApp.Insert(ParentItemId, Position, Description, Content, (int)AppType,
                  MenuIconUrl, DashboardIconUrl, Favorite,
                  MemberMenuItem, OwnerId, EmployeeMenuItem,
                  ToolbarPosition, AccessGroups, ShowOnToolbar,
                  (int)UserType);
               IsNew = false;
               int? lSTAPPId;
               using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
               {
                  lSTAPPId = DLApps.SelectLastId(lConnection);
               }
               // Sets item_id on the in-memory row so a later Update or Delete targets the
               // inserted record.
               _row.item_id = (int)lSTAPPId;
            }
            else
            {
               IsNew = false;
               lApp.Update(_row);
            }
            // Drops the connected user's cached button list after every save.
            this.ConnectedUser.Apps = null;
            return new ReturnModel();
         }
      }

      public bool CheckCustomAccess(Member member, Employee employee = null)
      {
         string lFunctionName = string.Empty;
         // The function name comes from the owner's check_app_item_access parameter; the member's
         // owner wins when both are passed, and with neither the name stays empty and access is
         // granted.
         if (member != null)
            lFunctionName = GetParameterValue("check_app_item_access", member.OwnerId);
         else if (employee != null)
            lFunctionName = GetParameterValue("check_app_item_access", employee.OwnerId);
         if (!string.IsNullOrEmpty(lFunctionName))
         {
            try
            {
               // Only letters, digits, underscores, dots and square brackets pass; a name that
               // fails is logged and access is granted.
               if (!Regex.IsMatch(lFunctionName, @"^[\w\.\[\]]+$"))
               {
                  this.InsertLoggingWarning(string.Format("Invalid access check function name {0}", lFunctionName), "App.CheckCustomAccess");
                  return true;
               }
               int lMemberId = member != null ? member.Id : -1;
               int lEmployeeId = employee != null ? employee.Id : -1;
               using (SqlConnection lConnection = this.ConnectedUser.GetConnection())
               {
                  // Example: function "dbo.fn", button 12, member 40 and no employee gives "SELECT
                  // dbo.fn(12,40,-1)".
                  using (SqlCommand lCommand = new SqlCommand(string.Format("SELECT {0}({1},{2},{3})", lFunctionName, this.Id, lMemberId, lEmployeeId), lConnection))
                  {
                     // Only a scalar that converts to "1" grants access; a null result converts to
                     // an empty string and denies.
                     string lValue = Convert.ToString(lCommand.ExecuteScalar());
                     if (lValue != "1")
                        return false;
                  }
               }
            }
            catch (Exception exc)
            {
               // Any exception from the query is logged and denies access.
               this.InsertLoggingError(exc, true, lFunctionName, "");
               return false;
            }
         }
           return true;
      }

      /// <summary>Check-in point opened by the gate button (the content part before the ":" suffix), zero when the content is not a check-in point id</summary>
      public int GateCheckInPointId
      {
         get
         {
            // Example: "17:OUT" and "17" both give 17, while "abc" or empty content gives 0; only
            // the text before the first colon is parsed.
            string lContent = (Content ?? string.Empty).Trim();
            int lSepIndex = lContent.IndexOf(':');
            if (lSepIndex >= 0)
               lContent = lContent.Substring(0, lSepIndex);
            int lClientDisplayId;
            if (!int.TryParse(lContent, out lClientDisplayId))
               return 0;
            return lClientDisplayId;
         }
      }

      /// <summary>True when the button carries the ":OUT" suffix and opens the out side of the check-in point</summary>
      public bool GateOut
      {
         get
         {
            // Case-insensitive, so "17:out" also opens the out side.
            return (Content ?? string.Empty).Trim().EndsWith(GateOutSuffix, StringComparison.OrdinalIgnoreCase);
         }
      }

      /// <summary>True when the button may be shown for the given access group, comma separated access_groups holds the group ids, empty = all groups</summary>
      public bool IsForAccessGroup(int? aAccessGroupId)
      {
         if (string.IsNullOrWhiteSpace(this.AccessGroups))
            return true;
         if (!aAccessGroupId.HasValue)
            return false;
         // Example: AccessGroups "3, 5;7" matches group 5 but not group 4 or a null group; commas,
         // semicolons and spaces all separate ids.
         return this.AccessGroups.Split(new[] { ',', ';', ' ' }, StringSplitOptions.RemoveEmptyEntries)
            .Any(g => g.Trim() == aAccessGroupId.Value.ToString());
      }

      /// <summary>
      /// Opens the gate of the app button for an employee:
      /// the employee must be an active mobile app user with the right to open gates and the button
      /// must be available for the employee's access group. The check-in point of the button opens its
      /// configured gate.
      /// </summary>
      /// <returns>The result of opening the gate, or the reason it was refused</returns>
      public ReturnModel OpenGate(int aEmployeeId, int aClubId = 0)
      {
         Employee lEmployee;
         try
         {
            // Only the EmployeeNotFound error is caught here; any other exception from loading the
            // employee reaches the caller.
            lEmployee = new Employee(this.ConnectedUser, aEmployeeId);
         }
         catch (BLException exc) when (exc.ErrorCode == ReturnCodes.EmployeeNotFound)
         {
            this.InsertLoggingWarning(string.Format("Gate of app button {0} refused: employee {1} no longer exists", this.Id, aEmployeeId), "App.OpenGate");
            return new ReturnModel(this.ConnectedUser.LanguageResources.Translate("msgNoAccessApplication", this.ConnectedUser.CultureId), ReturnCodes.EmployeeNotFound);
         }
         // Only OpenGate buttons marked as employee menu items can open a gate.
         if (this.AppType != Apps.AppType.OpenGate || !this.EmployeeMenuItem)
            return new ReturnModel(string.Format("App button {0} does not open a gate", this.Id), ReturnCodes.Error);
         string lDeniedReason = null;
         // The checks run in order and keep the first failing reason; because of short-circuiting,
         // the custom SQL check only runs when the access group matches.
         if (!lEmployee.Active)
            lDeniedReason = "employee not active";
         else if (!lEmployee.AllowMobileApp)
            lDeniedReason = "no access to the app";
         else if (!lEmployee.AllowCheckInPointOpenGate)
            lDeniedReason = "no right to open gates";
         else if (!this.IsForAccessGroup(lEmployee.AccessGroupId) || !this.CheckCustomAccess(null, lEmployee))
            lDeniedReason = "button not available for this employee";
         // The club is the button's owner, else the passed aClubId, else the employee's owner; for
         // example OwnerId 0 and aClubId 4 gives club 4, and club access is checked only when the
         // id is positive and no earlier reason was found.
         int lClubId = this.OwnerId > 0 ? this.OwnerId : (aClubId > 0 ? aClubId : lEmployee.OwnerId);
         if (lDeniedReason == null && lClubId > 0 && !lEmployee.HasClubAccess(lClubId))
            lDeniedReason = string.Format("no access to club {0}", lClubId);
         if (lDeniedReason != null)
         {
            // The detailed reason goes only to the log; the caller gets the generic translated
            // msgEmployeeNoAccess.
            this.InsertLoggingWarning(string.Format("Gate of app button {0} refused for employee {1} {2}: {3}", this.Id, lEmployee.Id, lEmployee.FullName, lDeniedReason), "App.OpenGate");
            return new ReturnModel(lEmployee.Translate("msgEmployeeNoAccess"), ReturnCodes.NoAccessEmployee);
         }
         ClientDisplay lClientDisplay = this.ConnectedUser.ClientDisplays.FindById(this.GateCheckInPointId);
         if (lClientDisplay == null)
            return new ReturnModel(string.Format("Check-in point {0} not found", this.GateCheckInPointId), ReturnCodes.CheckInPointNotFound);
         // The ":OUT" suffix chooses the out side; the ClientDisplay result is logged with its
         // message and returned unchanged.
         ReturnModel lResult = this.GateOut ? lClientDisplay.OpenGateOut(lClubId) : lClientDisplay.OpenGateIn(lClubId);
         this.InsertLoggingInformation(string.Format("Gate {0} ({1}{2}, club {3}) opened via app by employee {4} {5}: {6}", lClientDisplay.Description, lClientDisplay.Id, this.GateOut ? " out" : "", lClubId, lEmployee.Id, lEmployee.FullName, lResult.Message), "App.OpenGate");
         return lResult;
      }


      public override bool Delete(string employee = "")
      {
         using (STAPPTableAdapter lApp = new STAPPTableAdapter(this.ConnectedUser.ConnectionString))
         {
            // Deletes the record with this Id straight away, then marks the instance deleted and
            // drops the cached list; the method always reports true.
            lApp.Delete(this.Id);
            IsDeleted = true;
            this.ConnectedUser.Apps = null;
            return true;
         }
      }

   }

   #endregion

}
