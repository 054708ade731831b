/*
 * Page for choosing a member or family member. The constructor passes the family arguments and the
 * page itself to a MemberChoiceViewModel. Loading and unloading call into the view model and hide
 * or restore the main home button. The static GlobalValues property is shared state that other
 * pages read, for example the contract page's fallback member.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Utilities;
using ClubTablet.ViewModels;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for MemberChoice.xaml
    /// </summary>
    public partial class MemberChoice : Page
    {
        private MemberChoiceViewModel dataContext;
        /// <summary>
        /// Static, so one value is shared by every page instance and read as
        /// MemberChoice.GlobalValues.
        /// </summary>
        public static GlobalValues GlobalValues { get; set; }
        public MemberChoice(bool familymember = false, int? parentmember = null, int? familymemberid = null)
        {
            InitializeComponent();
            // The page is passed in so the view model can reach it.
            DataContext = dataContext = new MemberChoiceViewModel(familymember, parentmember, familymemberid, this);
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext == null) return;

                dataContext.Page_Loaded();
                // The home button stays hidden while this page is shown, and Page_Unloaded makes
                // it visible again.
                dataContext.CurrentMainViewModel.HomeButtonVisibility = System.Windows.Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, moduleName: nameof(Page_Loaded));
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext == null) return;
                // Both guards come before the calls, because Page_Unloaded and the visibility
                // change need CurrentMainViewModel.
                if (dataContext.CurrentMainViewModel == null) return;

                dataContext.Page_Unloaded();
                dataContext.CurrentMainViewModel.HomeButtonVisibility = System.Windows.Visibility.Visible;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(Page_Unloaded));
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                if (sender is ComboBox comboBox && comboBox.SelectedItem != null)
                {
                    // The "as" cast gives null if the selected item is not a string.
                    dataContext.SelectedEmployee = comboBox.SelectedItem as string;
                    dataContext.OnEmployeeSelection(sender, e);
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, moduleName: nameof(ComboBox_SelectionChanged));
            }
        }

        public void UpdateLanguage()
        {
            try
            {
                // UpdateTarget reads the bound values again, so translated labels refresh without
                // rebuilding the page. A label with no binding throws, and the catch below handles
                // that.
                NewMemberLabel.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
                ExistingMemberLabel.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
                lblError.GetBindingExpression(TextBlock.TextProperty).UpdateTarget();
            }
            catch (Exception ex)
            {
                dataContext.HandleGeneralError(ex, nameof(UpdateLanguage));
            }
        }
    }

}
