/*
 * Drives a bar's table screen: a room plan of table buttons scaled to the screen, the list of
 * members with open tabs, and per-employee tab totals. The constructor builds the member list
 * first, then picks barLayout, whose Tag carries the PosRoom that ShowTableLayout and
 * PosRoom_SizeChanged read for room size and tables. The DLPos1 item table is shared state:
 * ShowTableMemberIdLayout and SetCountTables reload it with Fill, setEmployees reloads it with
 * FillByEmps, and each reader walks whatever was loaded last. ShowTableLayout sets the scale
 * factors and builds Buttons, PosRoom_SizeChanged rescales them, and MoveButtonCommand switches
 * their CanMove. Search text filters the member grid from a cached full list.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views.Tables;
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Club_BarTender_Wpf.ViewsModel.Tables
{
    public class MainTableViewModel : BaseViewModel
    {
        /// <summary>
        /// Factors from room units to screen units: layout width over PosRoom.Width and layout
        /// height over PosRoom.Height. They are kept in decimal so table sizes are multiplied in
        /// decimal before being cast back to double. Example: a 1920 wide layout over a 960 wide
        /// room gives 2, so a table 50 wide at X 100 becomes 100 wide at Left 200.
        /// </summary>
        decimal mWidthFactor = 0;
        decimal mHeightFactor = 0;
        /// <summary>
        /// Flipped by MoveButtonCommand. It picks the move button's icon and caption, and it is
        /// copied to each table button's CanMove.
        /// </summary>
        bool MoveMode = false;
        #region Binding MemberTable Options
        #region Member Tables
        private int _employeeCount;
        /// <summary>
        /// The setter also drives EmployeeCountVisibility: zero hides the badge and any other value
        /// shows it. The constructor seeds it from CurrentMainViewModel.EmployeeTableCount.
        /// </summary>
        public int employeeCount
        {
            get => _employeeCount;
            set
            {
                _employeeCount = value;
                EmployeeCountVisibility = value == 0 ? Visibility.Collapsed : Visibility.Visible;
                OnPropertyChanged(nameof(employeeCount));
            }
        }

        private Visibility _EmployeeCountVisibility = Visibility.Collapsed;
        public Visibility EmployeeCountVisibility
        {
            get => _EmployeeCountVisibility;
            set
            {
                _EmployeeCountVisibility = value;
                OnPropertyChanged(nameof(EmployeeCountVisibility));
            }
        }

        /// <summary>
        /// setEmployees replaces the whole collection, not its items, so the setter raises
        /// PropertyChanged for the new list.
        /// </summary>
        private ObservableCollection<CustomEmployeeModel> _employees = new ObservableCollection<CustomEmployeeModel>();
        public ObservableCollection<CustomEmployeeModel> employees
        {
            get => _employees;
            set
            {
                _employees = value;
                OnPropertyChanged(nameof(employees));
            }
        }

        /// <summary>
        /// The Tag of this control holds the chosen PosRoom. ShowTableLayout and
        /// PosRoom_SizeChanged read the room's size and tables through it and do nothing when Tag
        /// is null.
        /// </summary>
        ContentControl _barLayout = new ContentControl();
        public ContentControl barLayout
        {
            get => _barLayout;
            set
            {
                _barLayout = value;
                OnPropertyChanged(nameof(barLayout));
            }
        }

        /// <summary>
        /// Shared dataset whose item table is refilled by different queries in several methods, so
        /// its rows depend on which method ran last.
        /// </summary>
        DLPos DLPos1 = new DLPos();
        /// <summary>
        /// Receives the member log rows that ShowTableMemberIdLayout loads for the last few hours.
        /// </summary>
        DLMember DlMember1 = new DLMember();

        /// <summary>
        /// Builds one CustomEmployeeModel for each active employee of the connected user who has
        /// access to the current club. Each model's Total is the sum of the item rows whose emp_id
        /// matches. Nothing changes when the SQL connection test fails.
        /// </summary>
        public void setEmployees()
        {
            try
            {


                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                Loading = true;
                if (ConnectedUser == null)
                {
                    return;
                }
                // Active employees with access to Club.Id are filtered and copied once, before the
                // item rows are loaded.
                ObservableCollection<Employee> allEmployees = new ObservableCollection<Employee>(ConnectedUser.Employees
                   .Where(x => x.Active && x.HasClubAccess(Club.Id)).ToList()
                   );

                // Reloads the shared item table with the employee query. Rows loaded earlier for
                // the member layout are what this fill acts on, so later member reads see the
                // result of this call.
                ConnectedUser.TableAdapters.PosTableItemTableAdapter.FillByEmps(DLPos1.STPOSTABLEITEM);

                // A new collection, so the view rebinds once and then sees each model added.
                employees = new ObservableCollection<CustomEmployeeModel>();
                foreach (Employee emp in allEmployees)
                {
                    CustomEmployeeModel empModel = new CustomEmployeeModel()
                    {
                        EmpId = emp.Id,
                        Name = emp.FullName,
                        bitmap = emp.HasImage ? GetBitmapAsync(emp.ImageRaw) : null

                    };


                    // Every employee scans every item row. Rows with a null emp_id are skipped
                    // before emp_id is read, because a typed row throws when a null column is
                    // read. Example: two rows for employee 7 with amounts 12.50 and 4.00 give a
                    // Total of 16.50.
                    foreach (DLPos.STPOSTABLEITEMRow row in DLPos1.STPOSTABLEITEM.Rows)
                    {
                        if (row.Isemp_idNull() == false && row.emp_id == empModel.EmpId)
                        {
                            empModel.Total += row.amount;
                        }
                    }
                    // The amount badge shows only for a positive total; zero and negative totals
                    // hide it.
                    empModel.AmoutVisibility = empModel.Total > 0 ? Visibility.Visible : Visibility.Collapsed;
                    employees.Add(empModel);
                }
                Loading = false;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(setEmployees));
            }
            
        }
        #endregion

        /// <summary>
        /// Default canvas size for the member buttons. ShowTableMemberIdLayout overwrites both
        /// values with 55% of the main window before it lays out any button.
        /// </summary>
        int _CustomerLayoutHeight = 600;

        public int CustomerLayoutHeight
        {
            get => _CustomerLayoutHeight;
            set
            {
                _CustomerLayoutHeight = value;
                OnPropertyChanged(nameof(CustomerLayoutHeight));
            }
        }
        int _CustomerLayoutWidth = 760;

        public int CustomerLayoutWidth
        {
            get => _CustomerLayoutWidth;
            set
            {
                _CustomerLayoutWidth = value;
                OnPropertyChanged(nameof(CustomerLayoutWidth));
            }
        }
        /// <summary>
        /// Items for the button-canvas mode. Each item already holds its Left and Top, set by
        /// ShowTableMemberIdLayout.
        /// </summary>
        private ObservableCollection<PosTableMemberButton> _MemberButtons;
        public ObservableCollection<PosTableMemberButton> MemberButtons
        {
            get => _MemberButtons;
            set
            {
                _MemberButtons = value;
                OnPropertyChanged(nameof(MemberButtons));
            }
        }
        string _SearchMemberNameText = string.Empty;
        /// <summary>
        /// The setter filters before it raises its own change, so MembertableModelList has already
        /// been replaced when the text binding updates.
        /// </summary>
        public string SearchMemberNameText
        {
            get => _SearchMemberNameText;
            set
            {
                _SearchMemberNameText = value;
                FilterTableMember(value);
                OnPropertyChanged(nameof(SearchMemberNameText));
            }
        }
        private Visibility _MemberTabNoDataFoundMessageVisibility = Visibility.Collapsed;
        public Visibility MemberTabNoDataFoundMessageVisibility
        {
            get => _MemberTabNoDataFoundMessageVisibility;
            set
            {
                _MemberTabNoDataFoundMessageVisibility = value;
                OnPropertyChanged(nameof(MemberTabNoDataFoundMessageVisibility));
            }
        }
        
        private int _MemberCount;

        /// <summary>
        /// Same pattern as employeeCount: zero hides the member badge through
        /// MemberCountVisibility, and any other count shows it.
        /// </summary>
        public int MemberCount
        {
            get => _MemberCount;
            set
            {
                _MemberCount = value;
                MemberCountVisibility = value == 0 ? Visibility.Collapsed : Visibility.Visible;
                OnPropertyChanged(nameof(MemberCount));
            }
        }

        private Visibility _MemberCountVisibility = Visibility.Collapsed;
        public Visibility MemberCountVisibility
        {
            get => _MemberCountVisibility;
            set
            {
                _MemberCountVisibility = value;
                OnPropertyChanged(nameof(MemberCountVisibility));
            }
        }

        /// <summary>
        /// Rows of the grid mode. It holds either the full cached list itself or a filtered copy
        /// made by FilterTableMember.
        /// </summary>
        private ObservableCollection<MembertableModel> _MembertableModelList = new ObservableCollection<MembertableModel>();
        public ObservableCollection<MembertableModel> MembertableModelList
        {

            get => _MembertableModelList;
            set
            {
                _MembertableModelList = value;
                OnPropertyChanged(nameof(MembertableModelList));
            }
        }

        private MembertableModel _SelectedItemMemberTable;
        /// <summary>
        /// Choosing a grid row opens the options popup at once. ShowDialog blocks until the window
        /// closes, so PropertyChanged for the selection is raised only after the dialog closes.
        /// </summary>
        public MembertableModel SelectedItemMemberTable
        {
            get => _SelectedItemMemberTable;
            set
            {

                _SelectedItemMemberTable = value;
                OpenTableOptionPopUp(value);
                OnPropertyChanged(nameof(SelectedItemMemberTable));
            }
        }

        /// <summary>
        /// Wraps the selected member in a PosTableMemberButton so the same options control used for
        /// table buttons can take it. The popup is stored in the control's Tag before ShowDialog,
        /// because that call does not return until the window closes. A null selection opens
        /// nothing.
        /// </summary>
        private void OpenTableOptionPopUp(MembertableModel membertableModel)
        {
            try
            {
                if (membertableModel == null)
                {

                    return;
                }
                PosTableMemberButton item = new PosTableMemberButton(membertableModel.member);
                ChooseTableOptionsFormUserControl ctrl = new ChooseTableOptionsFormUserControl(item);
                var popupWindow = CustomPopupWindow.Create(ctrl, true);
                ctrl.Tag = popupWindow;

                popupWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(OpenTableOptionPopUp));
               
            }

        }
        #region Member Data Grid

        private Visibility _MemberTableViewVisibility = Visibility.Collapsed;
        public Visibility MemberTableViewVisibility
        {
            get => _MemberTableViewVisibility;
            set
            {
                _MemberTableViewVisibility = value;
                OnPropertyChanged(nameof(MemberTableViewVisibility));
            }
        }

        private Visibility _MemberTableDataGridViewVisibility = Visibility.Collapsed;
        public Visibility MemberTableDataGridViewVisibility
        {
            get => _MemberTableDataGridViewVisibility;
            set
            {
                _MemberTableDataGridViewVisibility = value;
                OnPropertyChanged(nameof(MemberTableDataGridViewVisibility));
            }
        }

        /// <summary>
        /// ShowTableMemberIdLayout sets this to the same instance as MembertableModelList. The
        /// filter reads from it, so clearing the search brings back every row.
        /// </summary>
        private ObservableCollection<MembertableModel> _ChachedMembertableModelList = new ObservableCollection<MembertableModel>();
        public ObservableCollection<MembertableModel> ChachedMembertableModelList
        {

            get => _ChachedMembertableModelList;
            set
            {
                _ChachedMembertableModelList = value;
                OnPropertyChanged(nameof(ChachedMembertableModelList));
            }
        }


 

        /// <summary>
        /// Blank or whitespace text restores the cached list itself. Other text keeps the rows
        /// whose MemberName contains the text, with both sides lowered, so "ann" matches "Anna" and
        /// "Joanne". When the cache is null or empty the current list stays as it is. MemberCount
        /// and the no-data message are not touched here.
        /// </summary>
        private void FilterTableMember(string text)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(text) || text.Length == 0)
                {
                    MembertableModelList = ChachedMembertableModelList;
                }
                else
                {

                    if (ChachedMembertableModelList != null && ChachedMembertableModelList.Count > 0)
                    {
                        var filteredDataList = ChachedMembertableModelList.Where(x => x.MemberName.ToLower().Contains(text.ToLower()));
                        MembertableModelList = new ObservableCollection<MembertableModel>(filteredDataList);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(FilterTableMember));
            }
           

        }
        #endregion
        #endregion

        /// <summary>
        /// The member layout is built first, and it needs a SQL connection and the main window for
        /// its size. The room loop keeps overwriting barLayout, so the last room owned by 0 or by
        /// the current club wins. Example: rooms with owners 0, 5 and 3 and Club.Id 5 leave the
        /// room owned by 5.
        /// </summary>
        public MainTableViewModel()
        {
           
            ShowTableMemberIdLayout();
            foreach (Drabezo.TorveNo.BusinessLayer.PosRoom pr in ConnectedUser.PosRooms)
            {
                if (pr.OwnerId == 0 || pr.OwnerId == Club.Id)
                {

                    barLayout = new ContentControl()
                    {
                        HorizontalContentAlignment = HorizontalAlignment.Stretch,
                        VerticalContentAlignment = VerticalAlignment.Stretch,
                        Tag = pr
                    };
                }
            }
            MoveButtonContent = Translate("lblmove");
            // Without a main view model the count stays 0 and the badge stays hidden.
            if (CurrentMainViewModel != null)
            {
                employeeCount = CurrentMainViewModel.EmployeeTableCount;
            }

        }
        #region Bar Layout

        /// <summary>
        /// The room's background image, stretched over the canvas. It is replaced only when the
        /// room has an image, so otherwise the earlier brush stays.
        /// </summary>
        private ImageBrush _canvasBackground;
        public ImageBrush CanvasBackground
        {
            get => _canvasBackground;
            set
            {
                _canvasBackground = value;
                OnPropertyChanged(nameof(CanvasBackground));

            }
        }
        // this is used to move the retangular objects
        private ObservableCollection<PosTableItem> _buttons;
        public ObservableCollection<PosTableItem> Buttons
        {
            get => _buttons;
            set
            {
                _buttons = value;
                OnPropertyChanged(nameof(Buttons));
            }
        }
        /// <summary>
        /// The canvas size in screen units. ShowTableLayout sets it from the screen, and both scale
        /// factors use it as the numerator.
        /// </summary>
        private double _BarLayoutHeight;

        public double BarLayoutHeight
        {
            get => _BarLayoutHeight;
            set
            {
                _BarLayoutHeight = value;
                OnPropertyChanged(nameof(BarLayoutHeight));
            }
        }

        private double _BarLayoutWidth;

        public double BarLayoutWidth
        {
            get => _BarLayoutWidth;
            set
            {
                _BarLayoutWidth = value;
                OnPropertyChanged(nameof(BarLayoutWidth));
            }
        }

        /// <summary>
        /// Recomputes both factors from the current layout size. Each button is then resized from
        /// its PosTable's stored room geometry, not from its current on-screen size, so repeated
        /// resizes do not compound. Example: a 1280 wide layout over a 1920 wide room gives about
        /// 0.667, and a table at X 300 moves to Left 200.
        /// </summary>
        public void PosRoom_SizeChanged()
        {
            try
            {
                // There is nothing to rescale until ShowTableLayout has built Buttons.
                if (Buttons == null) { return; }

                if (barLayout != null && barLayout.Tag != null)
                {
                    PosRoom pr = barLayout.Tag as PosRoom;
                    mWidthFactor = (decimal)(BarLayoutWidth / pr.Width);
                    mHeightFactor = (decimal)(BarLayoutHeight / pr.Height);

                    foreach (PosTableItem b in Buttons)
                    {
                        if (b != null)
                        {
                            b.Width = (double)((decimal)b.PosTable.Width * mWidthFactor);
                            b.Height = (double)((decimal)b.PosTable.Height * mHeightFactor);
                            b.Left = (double)((decimal)b.PosTable.X * mWidthFactor);
                            b.Top = (double)((decimal)b.PosTable.Y * mHeightFactor);
                            // Each button also keeps the factors, so it can convert between screen
                            // and room units on its own.
                            b.WidthFactor = mWidthFactor;
                            b.HeightFactor = mHeightFactor;
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(PosRoom_SizeChanged));
               
            }
        }



        /// <summary>
        /// Sizes the canvas to the primary screen. The scale is worked out against 1920x1080 and
        /// then multiplied back by the same numbers, so the result is the screen size itself.
        /// Example: a 1366x768 screen gives scaleX of about 0.711 and a width of 1366. It then
        /// builds one scaled button per table of the room in barLayout.Tag.
        /// </summary>
        public void ShowTableLayout()
        {
            if (!Helpers.TestConnection.TestSqlConnection()) { return; }
            double windowWidth = SystemParameters.PrimaryScreenWidth;
            double windowHeight = SystemParameters.PrimaryScreenHeight;

            double scaleX = windowWidth / 1920d;
            double scaleY = windowHeight / 1080d;

            BarLayoutWidth = 1920 * scaleX;
            BarLayoutHeight = 1080 * scaleY;
            try
            {

                Loading = true;
                if (barLayout != null && barLayout.Tag != null)
                {
                    PosRoom pr = barLayout.Tag as PosRoom;

                    if (pr == null)
                    {
                        return;
                    }
                    if (pr.BackgroundImage != null)
                    {
                        // Fill ignores the image's aspect ratio, which matches the separate
                        // horizontal and vertical factors the tables use, so tables stay over the
                        // same parts of the picture.
                        CanvasBackground = new ImageBrush
                        {
                            ImageSource = ConvertToBitmapImage(pr.BackgroundImage),
                            Stretch = System.Windows.Media.Stretch.Fill,
                        };
                    }


                    string MoveButtonImagePath = "pack://application:,,,/Resources/Move.png";
                    // Each rebuild shows the move icon again; MoveMode itself is not reset here.
                    MoveButtonBackground = SetBackgroundImage(MoveButtonImagePath);

                    // calculation ratios for position and size
                    mWidthFactor = (decimal)(BarLayoutWidth / pr.Width);
                    // The width and height scale on their own, so the room fills the canvas.
                    // Example: a 1920x1080 canvas over a 960x720 room gives 2 across and 1.5 down.
                    mHeightFactor = (decimal)(BarLayoutHeight / pr.Height);

                    Buttons = new ObservableCollection<PosTableItem>();
                    pr.Tables = null;

                    // The room's items are fetched once and handed to every PosTableItem, along
                    // with the Buttons collection the item joins.
                    DLPos.STPOSTABLEITEMDataTable tableList = ConnectedUser.TableAdapters.PosTableItemTableAdapter.GetDataByRoomId(pr.Id);

                    foreach (PosTable pt in pr.Tables)
                    {
                        // Id 1 is skipped here. In the member code, rows with table_id 1 are the
                        // member tabs. Inactive tables and decoration layout types get no button.
                        if (pt.Id > 1 && pt.Active && !PosTableLayout.IsDecorationType(pt.LayoutType))
                        {

                            PosTableItem b = new PosTableItem(pt, tableList, Buttons)
                            {
                                Width = (double)((decimal)pt.Width * mWidthFactor),
                                Height = (double)((decimal)pt.Height * mHeightFactor),
                                WidthFactor = mWidthFactor,
                                HeightFactor = mHeightFactor,
                                Left = (double)((decimal)pt.X * mWidthFactor),
                                Top = (double)((decimal)pt.Y * mHeightFactor)
                            };

                            if (!pt.Active)
                            {
                                b.IsEnabled = false;
                            }

                            Buttons.Add(b);
                        }
                    }
                }


                Loading = false;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ShowTableLayout));
            }
        }

        private ImageSource _MoveButtonBackground;
        public ImageSource MoveButtonBackground
        {
            get => _MoveButtonBackground;
            set
            {
                _MoveButtonBackground = value;
                OnPropertyChanged(nameof(MoveButtonBackground));
            }
        }

        private string _MoveButtonContent;
        public string MoveButtonContent
        {
            get => _MoveButtonContent;
            set
            {
                _MoveButtonContent = value;
                OnPropertyChanged(nameof(MoveButtonContent));
            }
        }



        /// <summary>
        /// The last modification key read from the database. Zero means none has been recorded. It
        /// is compared and updated by CheckLastModificationKeyTableItems.
        /// </summary>
        decimal mLastModificationKey = 0;

        /// <summary>
        /// aItemId - not used in anymode of this version - kept here for future uses
        /// </summary>
        /// <param name="aItemId"></param>
        public void RefreshFromDB(int aItemId)
        {
        }

        /// <summary>
        /// Stamps the main view model's last action time, then opens the options popup modally for
        /// a PosTableItem parameter. Any other parameter only refreshes the timestamp. Without a
        /// main view model nothing happens.
        /// </summary>
        public void BtnTable_Click(object param = null)
        {
            try
            {
                if (CurrentMainViewModel == null)
                {
                    return;
                }
                CurrentMainViewModel.mLastActionTimeStamp = DateTime.Now;

                PosTableItem item = param as PosTableItem;
                if (item != null)
                {
                    ChooseTableOptionsFormUserControl ctrl = new ChooseTableOptionsFormUserControl(item);
                    var popupWindow = CustomPopupWindow.Create(ctrl, true);
                    ctrl.Tag = popupWindow;

                    popupWindow.ShowDialog();
                    // Attach Closed event
                    popupWindow.Closed += (s, e) =>
                    {
                        popupWindow = null; // mark it for GC
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                    };
                }
                   
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(BtnTable_Click));
            }
        }
        #endregion

        #region MemberIds Layout
        /// <summary>
        /// Lists the members with open tabs for the current club. At or above a configured count
        /// they go into a searchable grid. Below it they become buttons laid out in columns of five
        /// on a canvas sized from the main window. It also reloads the shared item table and the
        /// recent member log.
        /// </summary>
        public void ShowTableMemberIdLayout()
        {
            if (!Helpers.TestConnection.TestSqlConnection()) { return; }
            // 55% of the main window, truncated to an int. Example: a 1200 wide window gives 660
            // and a 800 high window gives 440.
            CustomerLayoutWidth = (int)(System.Windows.Application.Current.MainWindow.Width * 55) / 100;
            CustomerLayoutHeight = (int)(System.Windows.Application.Current.MainWindow.Height * 55) / 100;
            try
            {

                Loading = true;

                int X = 0;
                int Y = 5;
                decimal TotalAmount = 0;

                List<int> MemberIdsList = new List<int>();
                List<int> OpenTabMemberIds = new List<int>();

                // Reloads the shared item table for this club. Every loop below reads these rows.
                ConnectedUser.TableAdapters.PosTableItemTableAdapter.Fill(DLPos1.STPOSTABLEITEM, Club.Id);

                // The returned flag is ignored here; the call only stores the newest key.
                // SetCountTables(false) reuses the rows just loaded and does not fetch them again.
                CheckLastModificationKeyTableItems();
                SetCountTables(false);

                // The first pass counts distinct members with an open tab: table_id 1, no
                // employee, and owned by this club. That count chooses the mode and the button
                // width.
                foreach (DLPos.STPOSTABLEITEMRow row in DLPos1.STPOSTABLEITEM.Rows)
                {
                    if (row.table_id == 1 && row.Isemp_idNull() && row.owner_id == Club.Id && !OpenTabMemberIds.Contains(row.member_id))
                    {
                        OpenTabMemberIds.Add(row.member_id);
                    }
                }

                // The check-in window looks back 3 hours unless the parameter parses as an int,
                // and that value is then negated. Example: "6" loads log entries from the last six
                // hours.
                int CheckinHoursOffset = -3;
                if (int.TryParse(GetParameterValue("bar_show_checkin_hours"), out int h))
                {
                    CheckinHoursOffset = -1 * Convert.ToInt32(GetParameterValue("bar_show_checkin_hours"));
                }
                // When multi_club_bar is "0" the log query gets owner 0; otherwise it gets the
                // client's DbOwner.
                if (GetParameterValue("multi_club_bar") == "0")
                {
                    ConnectedUser.TableAdapters.MemberLogTableAdapter.FillByLastHours(DlMember1.STMEMBERLOG, DateTime.Now.AddHours(CheckinHoursOffset), 0);
                }
                else
                {
                    ConnectedUser.TableAdapters.MemberLogTableAdapter.FillByLastHours(DlMember1.STMEMBERLOG, DateTime.Now.AddHours(CheckinHoursOffset), ClubLogon.ClientSettings.DbOwner);
                }
                // The default of 20 applies unless bar_list_mode_min_records parses as an int.
                int ListViewMinCount = 20;


                MemberButtons = new ObservableCollection<PosTableMemberButton>();
                MembertableModelList = new ObservableCollection<MembertableModel>();
                if(int.TryParse(GetParameterValue("bar_list_mode_min_records"), out int minRecords))
                {
                    ListViewMinCount=Convert.ToInt32(GetParameterValue("bar_list_mode_min_records"));
                }
                // The threshold counts distinct members with open tabs (OpenTabMemberIds). At or
                // above it the searchable grid is shown. Below it the button
                // canvas is shown. The default is 20 unless bar_list_mode_min_records parses as an
                // int.
                if (OpenTabMemberIds.Count >= ListViewMinCount) 
                {
                    MemberTableDataGridViewVisibility = Visibility.Visible;
                    MemberTableViewVisibility = Visibility.Collapsed;

                    // Each member is handled once, on their first qualifying row; MemberIdsList
                    // guards against duplicates.
                    foreach (DLPos.STPOSTABLEITEMRow row in DLPos1.STPOSTABLEITEM.Rows)
                    {
                        if (row.table_id == 1 && row.Isemp_idNull() && row.owner_id == Club.Id && !MemberIdsList.Contains(row.member_id))
                        {

                            MemberIdsList.Add(row.member_id);
                            TotalAmount = 0;
                            // Sums every employee-free row of the member, whatever its table_id or
                            // owner. Example: rows of 10 and 5.50 give 15.50. The whole table is
                            // rescanned for each member.
                            foreach (DLPos.STPOSTABLEITEMRow InRow in DLPos1.STPOSTABLEITEM.Rows)
                            {
                                if (InRow.member_id == row.member_id && InRow.Isemp_idNull())
                                {
                                    // In list mode the total sums amount alone, as button mode
                                    // below does, so the same tab shows the same total in both modes.
                                    TotalAmount += InRow.amount;
                                }
                            }
                            // A member that the cache cannot return gets no grid row, so
                            // MemberCount can be lower than the number of open tabs.
                            Member m = GetMemberCached(row.member_id);
                            if (m != null)
                            {
                                MembertableModel Modle = new MembertableModel()
                                {
                                    MemberID = m.MemberId,
                                    MemberName = m.FullName,
                                    Amount = ConnectedUser.RoundMoneyCurrency(TotalAmount),
                                    member = m
                                };
                                // The member id's colour follows the credit: green above zero, red
                                // below zero, white at zero.
                                if (m.Credit > 0)
                                {

                                    Modle.MemberIdForeground = Brushes.Green;
                                }
                                else if (m.Credit < 0)
                                {
                                    Modle.MemberIdForeground = Brushes.Red;
                                }
                                else { 
                                Modle.MemberIdForeground = Brushes.White;
                                }
                                
                                if (m.Image == null)
                                {
                                   
                                    Modle.Image = null;
                                }
                                else
                                {
                                    // The image is fetched from the web app by member id and image
                                    // hash. Members without an image get no picture.
                                    Modle.Image = ConvertStringImageUrlToBitmapSource($"{baseUrl}" + String.Format("/Home/ShowMemberImage?id={0}&hash={1}", m.MemberId, m.ImageHash));

                                }
                                MembertableModelList.Add(Modle);
                            }






                        }
                    }
                    // The cache and the list are the same instance at this point. Later filtering
                    // replaces only MembertableModelList, so the cache keeps every row.
                    ChachedMembertableModelList = MembertableModelList;
                    if (MembertableModelList == null || MembertableModelList.Count == 0)
                    {
                        MemberTabNoDataFoundMessageVisibility = Visibility.Visible;
                        MemberCount = 0;
                    }
                    else
                    {
                        MemberTabNoDataFoundMessageVisibility = Visibility.Collapsed;
                        MemberCount = MembertableModelList.Count;

                    }
                }
                else
                {
                    // Button mode: X and Y are reset, so the first button sits at 0,5.
                    MemberTableDataGridViewVisibility = Visibility.Collapsed;
                    MemberTableViewVisibility = Visibility.Visible;
                    X = 0;
                    Y = 5;
                    foreach (DLPos.STPOSTABLEITEMRow row in DLPos1.STPOSTABLEITEM.Rows)
                    {
                        if (row.table_id == 1 && row.Isemp_idNull() && row.owner_id == Club.Id && !MemberIdsList.Contains(row.member_id))
                        {
                            MemberIdsList.Add(row.member_id);
                            TotalAmount = 0;
                            foreach (DLPos.STPOSTABLEITEMRow InRow in DLPos1.STPOSTABLEITEM.Rows)
                            {
                                if (InRow.member_id == row.member_id && InRow.Isemp_idNull())
                                {
                                    TotalAmount += InRow.amount;
                                }
                            }
                            PosTableMemberButton b;
                            // More than 20 open tabs gives narrow columns 96 wide with a 98 step.
                            // The column changes whenever the running count ends in 0 or 5, which
                            // means every five buttons. Example: a height of 440 gives a step of
                            // (440-70)/5 = 74 and buttons 69 high.
                            if (OpenTabMemberIds.Count > 20)
                            {
                                b = new PosTableMemberButton(GetMemberCached(row.member_id))
                                {
                                    Width = 96,
                                    Height = ((CustomerLayoutHeight - 70) / 5) - 5,
                                    Left = X,
                                    Top = Y,
                                    Total = TotalAmount
                                };
                                Y += (CustomerLayoutHeight - 70) / 5;
                                if (MemberIdsList.Count.ToString().EndsWith("0") || MemberIdsList.Count.ToString().EndsWith("5"))
                                {
                                    X = X + 98;
                                    Y = 5;
                                }
                            }
                            else
                            {
                                // Up to 20 open tabs gives four columns, each a quarter of the
                                // width minus 10, and the column changes after buttons 5, 10, 15
                                // and 20. Example: a width of 660 gives buttons 155 wide and a
                                // column step of 163.
                                b = new PosTableMemberButton(GetMemberCached(row.member_id))
                                {
                                    Width = (CustomerLayoutWidth / 4) - 10,
                                    Height = ((CustomerLayoutHeight - 70) / 5) - 5,
                                    Left = X,
                                    Top = Y,
                                    Total = TotalAmount
                                };
                                Y += (CustomerLayoutHeight - 70) / 5;
                                if (MemberIdsList.Count == 5 || MemberIdsList.Count == 10 || MemberIdsList.Count == 15 || MemberIdsList.Count == 20)
                                {
                                    X = X + ((CustomerLayoutWidth / 4) - 2);
                                    Y = 5;
                                }
                            }
                            MemberButtons.Add(b);
                        }
                    }
                    // The no-data message and the count follow the number of buttons built.
                    if (MemberButtons == null || MemberButtons.Count == 0)
                    {
                        MemberTabNoDataFoundMessageVisibility = Visibility.Visible;
                        MemberCount = 0;
                    }
                    else
                    {
                        MemberTabNoDataFoundMessageVisibility = Visibility.Collapsed;
                        MemberCount = MemberButtons.Count;

                    }
                }

                Loading = false;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ShowTableMemberIdLayout));
            }


        }

        #endregion
        #region commands and changes
        /// <summary>
        /// Returns true when the database key differs from the stored key, and stores the new key;
        /// otherwise it returns false. Example: stored 0 and a database value of 42 give true, and
        /// the next call with 42 gives false. Any exception gives false and leaves the stored key
        /// as it is.
        /// </summary>
        public bool CheckLastModificationKeyTableItems()
        {
            try
            {
                decimal? DbLastModificationKey = (decimal)ConnectedUser.TableAdapters.PosTableItemTableAdapter.GetModificationKey();
                if (DbLastModificationKey != null)
                {
                    if (mLastModificationKey != (decimal)DbLastModificationKey)
                    {
                        mLastModificationKey = (decimal)DbLastModificationKey;
                        return true;
                    }
                }
                else
                {
                    if (mLastModificationKey != 0)
                    {
                        mLastModificationKey = 0;
                        return true;
                    }
                }
                return false;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Optionally reloads the shared item table, then gathers distinct ids. A row with an
        /// employee counts as that employee's, whatever its table. A table_id 1 row without an
        /// employee counts as a member's. Other employee-free rows are counted nowhere.
        /// </summary>
        public void SetCountTables(bool aRefreshItems)
        {
            try
            {
                if (aRefreshItems)
                {
                    ConnectedUser.TableAdapters.PosTableItemTableAdapter.Fill(DLPos1.STPOSTABLEITEM, Club.Id);
                }

                int memberCount = 0;

                List<int> MemberIdsList = new List<int>();
                List<int> EmployeeIdsList = new List<int>();

                foreach (DLPos.STPOSTABLEITEMRow row in DLPos1.STPOSTABLEITEM.Rows)
                {
                    if (row.table_id == 1 && row.Isemp_idNull())
                    {
                        if (!MemberIdsList.Contains(row.member_id))
                        {
                            MemberIdsList.Add(row.member_id);
                        }
                    }
                    else if (row.Isemp_idNull() == false)
                    {
                        if (!EmployeeIdsList.Contains(row.emp_id))
                        {
                            EmployeeIdsList.Add(row.emp_id);
                        }
                    }
                }

                memberCount += MemberIdsList.Count;
                memberCount += EmployeeIdsList.Count;

                int memberGuestCount = MemberIdsList.Count;
                int empGuestCount = EmployeeIdsList.Count;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(SetCountTables));
            }
            

        }
        /// <summary>
        /// Each command is created on its first read and the same instance is returned afterwards.
        /// </summary>
        ICommand closeCommand;
        ICommand moveButtonCommand;
        ICommand tableButtonCommand;

        public ICommand CloseCommand
        {
            get
            {
                // Closing runs HidePopUp and ignores the command parameter.
                return closeCommand ?? (closeCommand = new CommandHandler(param => HidePopUp(), true));
            }
        }

        public ICommand MoveButtonCommand
        {
            get
            {
                return moveButtonCommand ?? (moveButtonCommand = new CommandHandler(param =>
                {
                    // Each press flips the mode. The icon, the translated caption and every table
                    // button's CanMove are then set from the new value.
                    MoveMode = !MoveMode;
                    var icon = MoveMode ? "pack://application:,,,/Resources/ready.png" : "pack://application:,,,/Resources/Move.png";

                    MoveButtonBackground = SetBackgroundImage(icon);
                    MoveButtonContent = MoveMode ? Translate("BTNREADY") : Translate("lblmove");
                    // ToList copies the buttons before toggling, so every table follows the
                    // current move mode. If Buttons is not built yet, there is nothing to toggle.
                    Buttons?.ToList().ForEach(btn =>
                    {
                        btn.CanMove = MoveMode;
                    });
                }, true));
            }
        }
        public ICommand TableButtonCommand
        {
            get
            {
                return tableButtonCommand ?? (tableButtonCommand = new CommandHandler(param => BtnTable_Click(), true));
            }
        }
        #endregion


    }
}
