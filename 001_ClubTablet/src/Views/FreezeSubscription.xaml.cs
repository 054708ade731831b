/*
 * Page that creates a FreezeSubscriptionViewModel and uses it as the binding source, leaving all
 * behaviour to that view model.
 */
using ClubTablet.ViewModels;
using System.Windows;
using System.Windows.Controls;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for FreezeSubscription.xaml
    /// </summary>
    public partial class FreezeSubscription : Page
    {
        private FreezeSubscriptionViewModel dataContext;

        public FreezeSubscription()
        {
            InitializeComponent();
            DataContext = dataContext = new FreezeSubscriptionViewModel();
        }
    }
}
