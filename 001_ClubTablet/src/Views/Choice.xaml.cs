using ClubTablet.ViewModels;
using System.Windows.Controls;

namespace ClubTablet.Views
{
    /// <summary>
    /// Menu for a member already found: a new subscription, an upgrade of the current one or a freeze.
    /// </summary>
    public partial class Choice : Page
    {
        private ChoiceViewModel dataContext;

        public Choice()
        {
            InitializeComponent();
            DataContext = dataContext = new ChoiceViewModel();
        }
    }
}
