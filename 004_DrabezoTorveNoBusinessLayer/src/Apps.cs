/*
 * Keeps the app menu items in memory as two views of the same data: a typed table of ST_APP rows
 * in _data, and a list of App wrappers built from those rows in Items. Refresh replaces both from
 * the database. AddNew and Delete change the table and the list together, and only Update writes
 * the table's pending inserts, edits and deletes back. The query methods read only the in-memory
 * list. AddDefaultMenusCore either seeds a fixed default menu for an owner or copies the old-style
 * (OldMyCP) items into separate Member and Employee sets, then remaps the parent links of the
 * copies.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Apps : BaseEntities<App>
    {
        /// <summary>
        /// Numbering starts at AppHTML = 1 and then follows declaration order, so MainMenu is 6 and
        /// MyReservations through Logout are 7 to 12. CheckAppType and CheckAppTypeCore test that
        /// 7–12 range numerically, so inserting or reordering members changes which types they
        /// treat as allowed.
        /// </summary>
        public enum AppType
        {
            AppHTML = 1,
            OpenOtherApp,
            OpenInBrowser,
            Timer,
            BMICalculator,
            MainMenu,
            MyReservations,
            Booking,
            Workouts,
            Exercises,
            MyProfile,
            Logout,
            QrCode,
            Barcode,
            Member,
            CheckIn,
            Progress,
            MyClub,
            Webshop,
            ExecuteApi,
            Notifications,
            Subscriptions,
            OpenGate
        }

        /// <summary>
        /// GetAppMenuByOwnerId treats OldMyCP items as one menu set and all other user types as the
        /// other. The copy in AddDefaultMenusCore turns OldMyCP items into Member or Employee
        /// items.
        /// </summary>
        public enum AppUserType : int
        {
            OldMyCP = 0,
            Member = 1,
            Employee = 2
        }

        // App types that are not copied into the new menu set.
        public static readonly HashSet<AppType> NotInNewApp = new HashSet<AppType>
        {
            AppType.Timer,
            AppType.BMICalculator,
            AppType.MainMenu,
            AppType.MyReservations,
            AppType.Logout
        };

        // App types that are remapped when copying from the old (OldMyCP) menu set into the new one.
        // Key = old type, Value = new type
        public static readonly Dictionary<AppType, AppType> ReplacedInNewApp = new Dictionary<AppType, AppType>
        {
            { AppType.Exercises, AppType.Workouts }
        };

        /// <summary>
        /// Backing table for Items: every wrapper in Items is built from one of its rows. AddNew
        /// and Delete change both, and Update persists only this table.
        /// </summary>
        public STAPPDataTable _data;

        /// <summary>
        /// Loads every ST_APP row from the database straight away through Refresh, so the list is
        /// filled before any query runs.
        /// </summary>
        public Apps(ConnectedUser connectedUser)
            : base(connectedUser)
        {
            Refresh();
        }

        /// <summary>
        /// Wraps a table the caller already holds, with no database read. The table is the same
        /// object the caller passed in, so rows added or deleted here also show up in the caller's
        /// table.
        /// </summary>
        public Apps(ConnectedUser aConnectedUser, ref STAPPDataTable data)
            : base(aConnectedUser)
        {
            _data = data;
            Items = _data.Cast<STAPPRow>().Select(row => new App(aConnectedUser, row)).ToList();
        }

        /// <summary>
        /// With ownerId zero or below, returns only shared items (OwnerId 0) of the chosen set:
        /// OldMyCP items when isForOldMyCP is true, otherwise all other user types. With a positive
        /// ownerId, it adds all of that owner's own items, and these are not filtered by user type.
        /// For example, ownerId 5 with isForOldMyCP false returns every item owned by 5, plus the
        /// shared non-OldMyCP items.
        /// </summary>
        public IList<App> GetAppMenuByOwnerId(int ownerId = 0, bool isForOldMyCP = false)
        {
            if (ownerId <= 0)
                return Items.Where(x => x.OwnerId == 0 && (isForOldMyCP ? x.UserType == AppUserType.OldMyCP : x.UserType != AppUserType.OldMyCP)).ToList();

            return Items.Where(x => x.OwnerId == ownerId || (x.OwnerId == 0 && (isForOldMyCP ? x.UserType == AppUserType.OldMyCP : x.UserType != AppUserType.OldMyCP))).ToList();
        }

        /// <summary>
        /// Looks at every item in the list, whatever its owner or user type, so a parent counts as
        /// having children if any item at all points at its id.
        /// </summary>
        public bool HasChild(int id)
        {
            return Items.Any(app => app.ParentItemId == id);
        }

        /// <summary>
        /// Reports whether another item already holds this toolbar slot in the same menu. Only
        /// items that are shared or belong to ownerId count. A position of zero or below never
        /// conflicts, and a type other than the exact strings "MEMBER" or "EMPLOYEE" always returns
        /// false.
        /// </summary>
        public bool IsToolbarPositionUsed(int id, int? toolbarPosition, string type, int ownerId)
        {
            if (toolbarPosition <= 0)
                return false;

            var appItems = Items
                .Where(x => x.ToolbarPosition == toolbarPosition);

            if (type == "MEMBER")
                appItems = appItems.Where(x => x.MemberMenuItem && (x.OwnerId == 0 || x.OwnerId == ownerId));
            else if (type == "EMPLOYEE")
                appItems = appItems.Where(x => x.EmployeeMenuItem && (x.OwnerId == 0 || x.OwnerId == ownerId));
            else
                return false;

            // A positive id is the item being edited, so it is left out. For example, saving item
            // 12 at position 2 does not clash with its own stored position 2.
            if (id > 0)
                appItems = appItems.Where(x => x.Id != id);

            return appItems.Any();
        }

        /// <summary>
        /// Only Timer, BMICalculator and the MyReservations–Logout range are restricted. For those
        /// types, it returns true when an OldMyCP item of the same owner and type already exists,
        /// other than the one with this id. Any other type returns false, so it may appear any
        /// number of times.
        /// </summary>
        public bool CheckAppType(AppType appType, int id = 0, int ownerId = 0)
        {
            var allowedTypes = appType == AppType.Timer || appType == AppType.BMICalculator
                || (appType >= AppType.MyReservations && appType <= AppType.Logout);

            if (!allowedTypes)
                return false;

            return Items.Any(item =>
                item.AppType == appType
                && item.Id != id
                && item.OwnerId == ownerId
                && item.UserType == AppUserType.OldMyCP
            );
        }

        /// <summary>
        /// Same test as CheckAppType, but the existing item must have the given user type instead
        /// of OldMyCP. Without a userType argument it checks the Member set.
        /// </summary>
        public bool CheckAppTypeCore(AppType appType, int id = 0, int ownerId = 0, AppUserType userType = AppUserType.Member)
        {
            var allowedTypes = appType == AppType.Timer || appType == AppType.BMICalculator
                || (appType >= AppType.MyReservations && appType <= AppType.Logout);

            if (!allowedTypes)
                return false;

            return Items.Any(item =>
                item.AppType == appType
                && item.Id != id
                && item.OwnerId == ownerId
                && item.UserType == userType
            );
        }

        #region overrides

        /// <summary>
        /// The new table and wrapper list are built outside the lock. Only the swap of _data and
        /// Items is done under Lock, so code that also locks on Lock never sees a table paired with
        /// a list from another load.
        /// </summary>
        public override void Refresh() // refetch data from database
        {
            var data = new STAPPDataTable();
            using (var da = new STAPPTableAdapter(ConnectedUser.ConnectionString))
            {
                da.Fill(data);

                // create list
                var items = data.Cast<STAPPRow>().Select(r => new App(ConnectedUser, r)).ToList();

                // write to parent object in thread safe manner
                lock (Lock)
                {
                    _data = data;
                    Items = items;
                }
            }
        }

        /// <summary>
        /// aWithBlank is ignored. The live backing table is returned, so changes made to it by the
        /// caller are what Update will save.
        /// </summary>
        public override DataTable GetData(bool aWithBlank = false)
        {
            return _data;
        }

        /// <summary>
        /// Creates a row and its wrapper and adds both to the table and the list. Nothing is stored
        /// until Update is called.
        /// </summary>
        public override App AddNew()
        {
            var row = _data.NewSTAPPRow();

            // set defaults
            InitDefaults(row);

            // The new key is one more than the highest item_id among rows that are not deleted.
            // For example, ids 3, 5 and 8 give 9, and an empty table gives 1. Deleted rows are
            // skipped because their current values cannot be read. As a result, the id of a
            // deleted row that held the maximum can be handed out again.
            var maxKey = 0;
            foreach (var t in _data.Cast<STAPPRow>().Where(t => t.RowState != DataRowState.Deleted))
            {
                if (t.item_id > maxKey)
                {
                    maxKey = t.item_id;
                }
            }
            row.item_id = maxKey + 1;

            // The row goes into the table before the wrapper is built, so the wrapper refers to a
            // row that already belongs to _data.
            _data.Rows.Add(row);

            var item = new App(ConnectedUser, row);

            lock (Lock)
            {
                Items.Add(item);
            }

            return item;
        }

        /// <summary>
        /// Sends every pending insert, change and delete in _data to the database in one adapter
        /// call. Wrappers that were removed or added earlier only reach the database through this
        /// call.
        /// </summary>
        public override void Update()
        {
            using (var da = new STAPPTableAdapter(ConnectedUser.ConnectionString))
            {
                da.Update(_data);
            }
        }

        /// <summary>
        /// Only these three flags get values here. AddNew assigns item_id after this, and every
        /// other column is left for the caller to fill through the returned wrapper.
        /// </summary>
        private static void InitDefaults(STAPPRow r)
        {
            r.emp_login = false;
            r.favorite = false;
            r.login_needed = false;
        }

        /// <summary>
        /// Returns false when no row with this key is in the table. Otherwise it removes the
        /// wrapper from the list and marks the row deleted. The stored row is removed only at the
        /// next Update, while a row that was added and never saved simply leaves the table.
        /// </summary>
        public override bool Delete(int id)
        {
            var appRow = _data.FindByitem_id(id);

            if (appRow == null)
            {
                return false;
            }

            lock (Lock)
            {
                // also delete from parent object
                var itemToDel = Items.FirstOrDefault(i => i.Id == id);
                if (itemToDel != null)
                {
                    Items.Remove(itemToDel);
                }
            }

            appRow.Delete();

            return true;
        }

        /// <summary>
        /// Runs one of two branches, based on the items held in ConnectedUser.Apps. If there are
        /// none, it seeds a default menu for ownerId. If there are items but none of them is Member
        /// or Employee, it copies them into those two sets. Once any Member or Employee item
        /// exists, the method does nothing.
        /// </summary>
        public void AddDefaultMenusCore(int ownerId)
        {
            if (ConnectedUser.Apps == null || !ConnectedUser.Apps.Any())
            {
                // A parameter value of exactly "1" turns off seeding for this owner. Any other
                // value lets the default items be created.
                var noAutoAdd = GetParameterValue("app_disable_auto_add", ownerId) == "1";
                if (!noAutoAdd)
                {
                    // The defaults are eleven items, each saved at once through its own Update
                    // call: five Employee items at positions 1–5 and six Member items at positions
                    // 1–6. In both sets, only Booking and Workouts are put on the toolbar, at
                    // positions 1 and 2.
                    var app1 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 1,
                        Description = "btnbook",
                        Content = "",
                        AppType = AppType.Booking,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/book_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/book_DashboardMenu.png",
                        Favorite = true,
                        MemberMenuItem = false,
                        OwnerId = ownerId,
                        EmployeeMenuItem = true,
                        ShowOnToolbar = true,
                        ToolbarPosition = 1,
                        UserType = AppUserType.Employee
                    };
                    app1.Update("");

                    var app2 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 2,
                        Description = "lblschemes",
                        Content = "",
                        AppType = AppType.Workouts,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/workout_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/workout_DashboardMenu.png",
                        Favorite = true,
                        MemberMenuItem = false,
                        OwnerId = ownerId,
                        EmployeeMenuItem = true,
                        ShowOnToolbar = true,
                        ToolbarPosition = 2,
                        UserType = AppUserType.Employee
                    };
                    app2.Update("");

                    // The default Employee set includes an Exercises item, unlike the copy branch
                    // below, which turns Exercises into Workouts.
                    var app3 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 3,
                        Description = "lblExercises",
                        Content = "",
                        AppType = AppType.Exercises,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/exercises_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/exercises_DashboardMenu.png",
                        Favorite = true,
                        MemberMenuItem = false,
                        OwnerId = ownerId,
                        EmployeeMenuItem = true,
                        UserType = AppUserType.Employee
                    };
                    app3.Update("");

                    var app4 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 4,
                        Description = "lblProfile",
                        Content = "",
                        AppType = AppType.MyProfile,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/myprofile_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/myprofile_DashboardMenu.png",
                        Favorite = false,
                        MemberMenuItem = false,
                        OwnerId = ownerId,
                        EmployeeMenuItem = true,
                        UserType = AppUserType.Employee
                    };
                    app4.Update("");

                    var app5 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 5,
                        Description = "Community",
                        Content = "@[COMMUNITYURL]@",
                        AppType = AppType.OpenInBrowser,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/community_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/community_DashboardIcon.png",
                        Favorite = false,
                        MemberMenuItem = false,
                        OwnerId = ownerId,
                        EmployeeMenuItem = true,
                        UserType = AppUserType.Employee
                    };
                    app5.Update("");

                    // The Member set starts again at position 1, because positions and toolbar
                    // slots are counted separately for each user type.
                    var app6 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 1,
                        Description = "btnbook",
                        Content = "",
                        AppType = AppType.Booking,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/book_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/book_DashboardMenu.png",
                        Favorite = true,
                        MemberMenuItem = true,
                        OwnerId = ownerId,
                        EmployeeMenuItem = false,
                        ShowOnToolbar = true,
                        ToolbarPosition = 1,
                        UserType = AppUserType.Member
                    };
                    app6.Update("");

                    var app7 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 2,
                        Description = "lblschemes",
                        Content = "",
                        AppType = AppType.Workouts,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/workout_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/workout_DashboardMenu.png",
                        Favorite = true,
                        MemberMenuItem = true,
                        OwnerId = ownerId,
                        EmployeeMenuItem = false,
                        ShowOnToolbar = true,
                        ToolbarPosition = 2,
                        UserType = AppUserType.Member
                    };
                    app7.Update("");

                    var app8 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 3,
                        Description = "btnMyReservations",
                        Content = "",
                        AppType = AppType.MyReservations,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/reservations_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/reservations_DashboardMenu.png",
                        Favorite = true,
                        MemberMenuItem = true,
                        OwnerId = ownerId,
                        EmployeeMenuItem = false,
                        UserType = AppUserType.Member
                    };
                    app8.Update("");

                    var app9 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 4,
                        Description = "lblProfile",
                        Content = "",
                        AppType = AppType.MyProfile,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/myprofile_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/myprofile_DashboardMenu.png",
                        Favorite = false,
                        MemberMenuItem = true,
                        OwnerId = ownerId,
                        EmployeeMenuItem = false,
                        UserType = AppUserType.Member
                    };
                    app9.Update("");

                    var app10 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 5,
                        Description = "Community",
                        Content = "@[COMMUNITYURL]@",
                        AppType = AppType.OpenInBrowser,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/community_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/community_DashboardIcon.png",
                        Favorite = true,
                        MemberMenuItem = true,
                        OwnerId = ownerId,
                        EmployeeMenuItem = false,
                        UserType = AppUserType.Member
                    };
                    app10.Update("");

                    var app11 = new App(ConnectedUser)
                    {
                        ParentItemId = null,
                        Position = 6,
                        Description = "lblprogress",
                        Content = "",
                        AppType = AppType.Progress,
                        MenuIconUrl = "https://assets.example/global-hub-cp/app/speedmeter_MenuIcon.png",
                        DashboardIconUrl = "https://assets.example/global-hub-cp/app/speedmeter.png",
                        Favorite = false,
                        MemberMenuItem = true,
                        OwnerId = ownerId,
                        EmployeeMenuItem = false,
                        UserType = AppUserType.Member
                    };
                    app11.Update("");

                    ConnectedUser.Apps = null;
                }
            }
            else
            {
                // Counts the items that already belong to the Member or Employee sets. Copying
                // happens only when this count is zero, so the old items are never copied a second
                // time next to existing copies.
                var nOldAppsForNewApp = 0;
                foreach (var app in ConnectedUser.Apps.Where(x => x.UserType != AppUserType.OldMyCP))
                    nOldAppsForNewApp++;

                if (nOldAppsForNewApp == 0)
                {
                    // The id of each copy by the old row's id and the copy's user type, so that
                    // copied children can be pointed at the copies of their parents below.
                    var newIds = new Dictionary<(int, AppUserType), int>();
                    // Each old item is copied once for each menu flag it has. Items whose type is
                    // in NotInNewApp, or that have neither flag, get no copy. Their children then
                    // lose their parent in the remap below.
                    foreach (var app in ConnectedUser.Apps)
                    {
                        if (NotInNewApp.Contains(app.AppType))
                            continue;

                        // Types listed in ReplacedInNewApp get their new type, so an old Exercises
                        // item is copied as Workouts; all other types are kept.
                        var appType = ReplacedInNewApp.TryGetValue(app.AppType, out var replacement) ? replacement : app.AppType;

                        // An item flagged for both menus is split in two: the Member copy keeps
                        // only MemberMenuItem and the Employee copy keeps only EmployeeMenuItem.
                        // On every copy, ShowOnToolbar is set only when the old toolbar position
                        // is above zero.
                        if (app.MemberMenuItem && app.EmployeeMenuItem)
                        {
                            var memberApp = new App(ConnectedUser)
                            {
                                ParentItemId = app.ParentItemId,
                                Position = app.Position,
                                Description = app.Description,
                                Content = app.Content,
                                AppType = appType,
                                MenuIconUrl = app.MenuIconUrl,
                                DashboardIconUrl = app.DashboardIconUrl,
                                Favorite = app.Favorite,
                                MemberMenuItem = app.MemberMenuItem,
                                OwnerId = app.OwnerId,
                                EmployeeMenuItem = false,
                                ToolbarPosition = app.ToolbarPosition,
                                ShowOnToolbar = app.ToolbarPosition > 0,
                                UserType = AppUserType.Member
                            };
                            memberApp.Update("");
                            // The id is read after Update, so newIds records the key the saved
                            // copy received, filed under the old id and the copy's user type.
                            newIds[(app.Id, AppUserType.Member)] = memberApp.Id;

                            var employeeApp = new App(ConnectedUser)
                            {
                                ParentItemId = app.ParentItemId,
                                Position = app.Position,
                                Description = app.Description,
                                Content = app.Content,
                                AppType = appType,
                                MenuIconUrl = app.MenuIconUrl,
                                DashboardIconUrl = app.DashboardIconUrl,
                                Favorite = app.Favorite,
                                MemberMenuItem = false,
                                OwnerId = app.OwnerId,
                                EmployeeMenuItem = app.EmployeeMenuItem,
                                ToolbarPosition = app.ToolbarPosition,
                                ShowOnToolbar = app.ToolbarPosition > 0,
                                UserType = AppUserType.Employee
                            };
                            employeeApp.Update("");
                            newIds[(app.Id, AppUserType.Employee)] = employeeApp.Id;
                        }
                        else if (app.MemberMenuItem)
                        {
                            var memberApp = new App(ConnectedUser)
                            {
                                ParentItemId = app.ParentItemId,
                                Position = app.Position,
                                Description = app.Description,
                                Content = app.Content,
                                AppType = appType,
                                MenuIconUrl = app.MenuIconUrl,
                                DashboardIconUrl = app.DashboardIconUrl,
                                Favorite = app.Favorite,
                                MemberMenuItem = app.MemberMenuItem,
                                OwnerId = app.OwnerId,
                                EmployeeMenuItem = false,
                                ToolbarPosition = app.ToolbarPosition,
                                ShowOnToolbar = app.ToolbarPosition > 0,
                                UserType = AppUserType.Member
                            };
                            memberApp.Update("");
                            newIds[(app.Id, AppUserType.Member)] = memberApp.Id;
                        }
                        else if (app.EmployeeMenuItem)
                        {
                            var employeeApp = new App(ConnectedUser)
                            {
                                ParentItemId = app.ParentItemId,
                                Position = app.Position,
                                Description = app.Description,
                                Content = app.Content,
                                AppType = appType,
                                MenuIconUrl = app.MenuIconUrl,
                                DashboardIconUrl = app.DashboardIconUrl,
                                Favorite = app.Favorite,
                                MemberMenuItem = false,
                                OwnerId = app.OwnerId,
                                EmployeeMenuItem = app.EmployeeMenuItem,
                                ToolbarPosition = app.ToolbarPosition,
                                ShowOnToolbar = app.ToolbarPosition > 0,
                                UserType = AppUserType.Employee
                            };
                            employeeApp.Update("");
                            newIds[(app.Id, AppUserType.Employee)] = employeeApp.Id;
                        }
                    }

                    // The copies still hold the old parent ids: each child now points at the copy
                    // of its parent in its own menu, or sits at the top when its parent was not
                    // copied into that menu.
                    foreach (var copy in ConnectedUser.Apps.Where(x => x.ParentItemId.HasValue && newIds.ContainsValue(x.Id)).ToList())
                    {
                        // For example: old item 7 is flagged for both menus and copied to Member
                        // 20 and Employee 21, and its child 9 is Member-only and copied as 22 with
                        // parent 7. The lookup of (7, Member) gives 20, so 22 now points at 20. If
                        // 7 had been Employee-only, the key (7, Member) would be missing and 22
                        // would move to the top level.
                        copy.ParentItemId = newIds.TryGetValue((copy.ParentItemId.Value, copy.UserType), out var parentId) ? parentId : (int?)null;
                        copy.Update("");
                    }
                    ConnectedUser.Apps = null;
                }
            }
        }
        #endregion
    }
}
