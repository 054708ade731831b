/*
 * Shows today's check-ins through CheckInTodayListViewModel. Each row's select button passes that
 * row's MemberInfoModel to the view model's SelectedMemeber.
 */
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Utilities;
using Club_BarTender_Wpf.ViewsModel;
using System.Windows;
using System.Windows.Controls;


namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for CheckInTodayListPage.xaml
    /// </summary>
    public partial class CheckInTodayListPage : PageBase
    {
        private CheckInTodayListViewModel dataContext = null;
        public CheckInTodayListPage()
        {
            InitializeComponent();
            this.DataContext = dataContext = new CheckInTodayListViewModel();
        }

        private void btnSelect_Click(object sender, RoutedEventArgs e)
        {
            // If the view model is missing, the click does nothing.
            if (dataContext == null) return;

            Button button = sender as Button;
            
            if (button != null)
            {
                // The button inherits its row's DataContext; anything other than a MemberInfoModel
                // is ignored.
                MemberInfoModel memberInfo = button.DataContext as MemberInfoModel;
                if (memberInfo != null)
                {
                    dataContext.SelectedMemeber = memberInfo;
                }
            }
        }
    }
}
