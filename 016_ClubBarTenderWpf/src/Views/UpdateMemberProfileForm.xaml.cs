/*
 * Hosts the member profile update form and closes its own window when the view model raises
 * RequestClose.
 */
using System.Windows;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for UpdateMemberProfileForm.xaml
    /// </summary>
    public partial class UpdateMemberProfileForm : BaseUserControl
    {
        /// <summary>
        /// Typed reference to the DataContext, kept so the RequestClose subscription can be made on
        /// it.
        /// </summary>
        private ViewsModel.UpdateMemberProfileFormViewModel dataContext;
        public UpdateMemberProfileForm()
        {
            InitializeComponent();
            DataContext = dataContext = new ViewsModel.UpdateMemberProfileFormViewModel();
            dataContext.RequestClose += DataContext_RequestClose; ;
        }

        /// <summary>
        /// Closes the hosting window stored in Tag. If Tag is not a Window, the request is ignored.
        /// </summary>
        private void DataContext_RequestClose()
        {
            if (Tag is Window window)
            {
                window.Close();
            }
        }
    }
}
