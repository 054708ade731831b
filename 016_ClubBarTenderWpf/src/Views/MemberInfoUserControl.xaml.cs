/*
 * Shows member information through a MemberInfoUserControlViewModel and closes its host window
 * when that view model raises RequestClose.
 */
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Windows;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for MemberInfoUserControl.xaml
    /// </summary>
    public partial class MemberInfoUserControl : BaseUserControl
    {
        private MemberInfoUserControlViewModel dataContext;
        public MemberInfoUserControl()
        {
            InitializeComponent();

            dataContext = new MemberInfoUserControlViewModel();
            this.DataContext = dataContext;
            this.dataContext.RequestClose += DataContext_RequestClose;
        }

        private void DataContext_RequestClose()
        {
            try
            {
                if (this.Tag != null)
                {
                    Window window = this.Tag as Window;
                    if (window != null)
                    {
                        // The window held in Tag is closed first and the main window is activated
                        // next, so focus returns there. When Tag is null or not a Window, neither
                        // step runs.
                        window.Close();
                        CurrentMainWindow.Activate();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "DataContext_RequestClose");
            }
        }
    }
}
