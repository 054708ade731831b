/*
 * Message box content that shows a message and closes the window stored in its Tag when either
 * button is clicked. Only the OK button sets IsOkPressed first; exceptions go to
 * HandleGeneralError with the method name.
 */
using Club_BarTender_Wpf.Views;
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

namespace Club_BarTender_Wpf.Customs
{
    /// <summary>
    /// Interaction logic for CustomMessageBoxUserControl.xaml
    /// </summary>
    public partial class CustomMessageBoxUserControl : BaseUserControl
    {
        /// <summary>
        /// Stays false when the close button dismisses the window.
        /// </summary>
        public bool IsOkPressed = false;

        #region Public Method
        public CustomMessageBoxUserControl(string message, string title)
        {
            InitializeComponent();
            txtMessage.Text = message;

        }
        #endregion

        #region Private Method
        private void Close()
        {
            try
            {
                // Nothing closes unless Tag holds the hosting Window.
                if (this.Tag is Window window)
                    window.Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }
        #endregion

        #region Events

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before Close, so it is already true when the window's Closed handlers run.
                IsOkPressed = true;
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, MethodInfo.GetCurrentMethod().Name);
            }
        }
        #endregion
    }
}
