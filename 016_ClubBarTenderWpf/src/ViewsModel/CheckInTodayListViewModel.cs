/*
 * Lists the members checked in today at the current club and lets the user pick one for the
 * calculation page. The constructor loads the list at once through the member check-ins business
 * object. It maps each check-in to a MemberInfoModel holding a server image address and a check-in
 * time, then shows either the grid or a not-found message. Choosing a row through SelectedMemeber
 * hands that member to the main window's calculation page view model and runs PopupCloseCommand,
 * which hides the main top and bottom buttons and navigates back. SelectFirstRow and SelectLastRow
 * move the selection by index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class CheckInTodayListViewModel : BaseViewModel
    {
        #region Public Properties

        /// <summary>
        /// GetTodayCheckIn sets the grid and not-found visibilities as a pair, so that only one of
        /// them shows after a load.
        /// </summary>
        private Visibility _DataGridVisibility;
        public Visibility DataGridVisibility {
            get
            {
                return _DataGridVisibility;
            }
            set
            {
                _DataGridVisibility = value;
                OnPropertyChanged("DataGridVisibility");
            }
        }

        private Visibility _DataNotFoundMessageVisibility;
        public Visibility DataNotFoundMessageVisibility
        {
            get
            {
                return _DataNotFoundMessageVisibility;
            }
            set
            {
                _DataNotFoundMessageVisibility = value;
                OnPropertyChanged("DataNotFoundMessageVisibility");
            }
        }
        private ObservableCollection<MemberInfoModel> memberList;
        public ObservableCollection<MemberInfoModel> MemberList
        {
            get
            {
                return memberList;
            }
            set
            {
                memberList = value;
                OnPropertyChanged("MemberList");
            }
        }

        private MemberInfoModel selectedMemeber;
        public MemberInfoModel SelectedMemeber
        {
            get
            {
                return selectedMemeber;
            }
            set
            {
                selectedMemeber = value;

                // A null selection is only stored and notified; only a real member is passed on
                // and closes the page.
                if (value != null)
                {
                    //Show member data in calculation page
                    if (Application.Current.MainWindow is MainWindow mainWindow)
                    {
                        if (mainWindow.DataContext is MainViewModel mainViewModel)
                        {
                            // The member is passed on only when the main window and its
                            // DataContext have the expected types; otherwise the selection is
                            // stored and nothing else happens.
                            mainViewModel.CalculationPageViewModel.SelectedMember = value;

                            //Close screen/popup when search is successful
                            PopupCloseCommand.Execute(null);
                        }
                    }
                }
                
                OnPropertyChanged("SelectedMemeber");
            }
        }

        private string pageTitle;
        public string PageTitle
        {
            get
            {
                return pageTitle;
            }
            set
            {
                pageTitle = value;
                OnPropertyChanged("PageTitle");
            }
        }

        /// <summary>
        /// -1 means that no row is selected when the page opens.
        /// </summary>
        private int _SelectedIndex = -1;
        public int SelectedIndex
        {
            get
            {
                return _SelectedIndex;
            }
            set
            {
                _SelectedIndex = value;
                OnPropertyChanged("SelectedIndex");
            }
        }

        #endregion

        /// <summary>
        /// Constructor
        /// </summary>
        public CheckInTodayListViewModel() { 
            GetTodayCheckIn();
        }

        #region Private/Helper Methods


        /// <summary>
        /// Select first row in Datagrid
        /// </summary>
        public void SelectFirstRow()
        {
            try
            {
                SelectedIndex = 0;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SelectFirstRow");
            }
        }

        /// <summary>
        /// Select last row in Datagrid
        /// </summary>
        public void SelectLastRow()
        {
            try
            {
                if (MemberList != null && MemberList.Count > 0)
                {
                    // Count - 1 is the last row, so 5 members select index 4; a null or empty list
                    // leaves the selection unchanged.
                    SelectedIndex = MemberList.Count - 1;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SelectLastRow");
            }
        }
        

        /// <summary>
        /// Load the members that checked in today
        /// </summary>
        private void GetTodayCheckIn()
        {
            try
            {
                // When the database test fails, the method returns before any property is set, so
                // the title, list and visibilities keep their defaults.
                if (!TestConnection.TestSqlConnection()) return;

                PageTitle = Translate("NodeSearchCheckIn");

                Drabezo.TorveNo.BusinessLayer.MemberCheckIns memberCheckIns = new Drabezo.TorveNo.BusinessLayer.MemberCheckIns(ConnectedUser);
                List<Drabezo.TorveNo.BusinessLayer.MemberCheckIn> listOfMemberCheckIns = memberCheckIns?.GetBartenderCheckIns(Club.Id);
                // Base URL for the club, used to build the image address of every row.
                var memberUrl = ConnectedUser.GetBaseUrl(Club.Id);

                if (listOfMemberCheckIns != null)
                {
                    // The list is built in the backing field so that the view is notified once, by
                    // the MemberList assignment after the loop.
                    memberList = new ObservableCollection<MemberInfoModel>();
                }

                foreach (var member in listOfMemberCheckIns)
                {
                    Drabezo.TorveNo.BusinessLayer.ClubUtilities.GetPictureFromCache(member.ImageHash, "Member", "jpg");
                    // With an image hash, the picture comes from ShowMemberImage with the member
                    // id and the hash; without one, the shared ShowNoMemberImage address is used.
                    // The check-in time keeps only hours and minutes.
                    memberList.Add(new MemberInfoModel
                    {
                        MemberId = member.MemberId.ToString(),
                        Name = member.FullName,
                        BitmapImage = !string.IsNullOrEmpty(member.ImageHash) ? ConvertStringImageUrlToBitmapSource(memberUrl + string.Format($"/Home/ShowMemberImage?id={member.MemberId}&hash={member.ImageHash}")) : ConvertStringImageUrlToBitmapSource(memberUrl + "/Home/ShowNoMemberImage"),
                        CheckInTime = member.CheckInTime.ToString("HH:mm")
                    });
                }

                MemberList = memberList;

                // After loading, exactly one of the grid and the not-found message is visible.
                if (MemberList != null && MemberList.Count > 0)
                {
                    DataGridVisibility = Visibility.Visible;
                    DataNotFoundMessageVisibility = Visibility.Collapsed;
                }
                else
                {
                    DataGridVisibility = Visibility.Collapsed;
                    DataNotFoundMessageVisibility = Visibility.Visible;
                }
                // The main top and bottom buttons are shown while this list is open;
                // PopupCloseCommand hides them again.
                CurrentMainViewModel.TopButtonVisibility = Visibility.Visible;
                CurrentMainViewModel.BottumButtonVisibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "GetTodayCheckIn");
            }
        }
        #endregion

        #region Commands
        private ICommand popupCloseCommand;
        public ICommand PopupCloseCommand
        {
            get
            {
                return popupCloseCommand ?? (popupCloseCommand = new CommandHandler((object param) =>
                {
                    // Hides the main buttons and goes back one page when the selected page's
                    // navigation service can go back. If the main window is not the expected type,
                    // nothing happens.
                    if (Application.Current.MainWindow is MainWindow mainWindow)
                    {
                        CurrentMainViewModel.TopButtonVisibility = Visibility.Collapsed;
                        CurrentMainViewModel.BottumButtonVisibility = Visibility.Collapsed;
                        if (mainWindow.DataContext is MainViewModel mainViewModel && mainViewModel.SelectedPage.NavigationService.CanGoBack)
                        {
                            mainViewModel.SelectedPage.NavigationService.GoBack();
                        }
                    }
                },
              true));
            }
        }
        #endregion
    }
}
