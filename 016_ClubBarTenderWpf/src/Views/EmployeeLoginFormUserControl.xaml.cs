/*
 * Hosts the employee password login form. The constructor builds the view model with a reference
 * to this control, and pressing Enter in the password box asks that view model to log in. When the
 * control sits directly inside a window, the password box's on-screen keyboard is set to the
 * alphabet layout and is hidden when that window closes. A tap on the border shows the keyboard
 * again.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for EmployeeLoginFormUserControl.xaml
    /// </summary>
    public partial class EmployeeLoginFormUserControl : BaseUserControl
    {

        #region [Prop]

        private EmployeeLoginFormUserControlViewModel dataContext;

        #endregion

        #region [Constractor]

        public EmployeeLoginFormUserControl()
        {
            InitializeComponent();
            // The view model receives this control, and the same instance is kept in the field so
            // event handlers can call it without casting DataContext.
            this.DataContext = dataContext = new EmployeeLoginFormUserControlViewModel(this);
            this.Loaded += EmployeeLoginFormUserControl_Loaded;
        }

        #endregion

        #region [Event]


        private void EmployeeLoginFormUserControl_Loaded(object sender, RoutedEventArgs e)
        {

            try
            {
                // Only a direct Window parent counts; if the control is nested inside another
                // element, the keyboard is neither configured nor hidden on close.
                if (this.Parent is Window window)
                {
                    txtEmployeePassword.autoTextBox.KeyBoard(KeyboardType.Alphabet);
                    window.Closed += (s, e1) =>
                    {
                        txtEmployeePassword.autoTextBox.HideKeyBoard();
                    };
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "EmployeeLoginFormUserControl_Loaded");
            }
        }
        private void txtEmployeePassword_EnterKeyPressedChanged(object sender, EventArgs e)
        {
            try
            {
                dataContext?.Login();

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "txtEmployeePassword_EnterKeyPressedChanged");
            }
        }

        #endregion

        #region [Method]

        public void FocusPasswordTextBox()
        {
            try
            {
                // Queued at Input priority so the focus change runs after pending work of higher
                // priority such as layout and rendering. The try covers only the queuing, so an
                // exception thrown inside the queued action is not handled here.
                this.Dispatcher.BeginInvoke((Action)(() =>
                {
                    // The box is re-enabled before focusing because a disabled element cannot take
                    // focus.
                    txtEmployeePassword.autoTextBox.IsEnabled = true;
                    txtEmployeePassword.autoTextBox.Focus();
                    System.Windows.Input.Keyboard.Focus(txtEmployeePassword.autoTextBox);
                }), DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "FocusPasswordTextBox");
            }
        }

        #endregion

        private void txtEmployeePassword_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }

        private void Border_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                this.txtEmployeePassword.autoTextBox.ShowKeyboard();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Border_PreviewMouseLeftButtonUp");
            }
        }
    }
}
