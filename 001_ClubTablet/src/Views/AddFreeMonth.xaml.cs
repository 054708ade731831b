using ClubTablet.ViewModels;
using System.Windows.Controls;

namespace ClubTablet.Views
{
    /// <summary>
    /// Finds an existing member by e-mail or member number and adds the free promo month to them.
    /// </summary>
    public partial class AddFreeMonth : Page
    {
        private AddFreeMonthViewModel dataContext;

        public AddFreeMonth()
        {
            InitializeComponent();
            DataContext = dataContext = new AddFreeMonthViewModel();
        }
    }
}
