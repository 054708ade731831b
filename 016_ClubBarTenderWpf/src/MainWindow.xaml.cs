/*
 * Hosts the main window. Once the native window handle exists, it builds the MainViewModel, hooks
 * the Win32 message loop so two native messages reach the view model, and pulls keyboard focus
 * back to the member check-in search box while member search is off. Many handlers just forward
 * work to the view model and skip it while that is still null, because the view model is created
 * only in SourceInitialized, after the constructor. The window also translates its labels, swaps
 * the light and dark themes, moves the action panel between the sidebar and a flyout, and shows an
 * overlay that blocks the mouse. IServiceListener service and terminal events pass straight to the
 * view model.
 */
#region Using directives

using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel;
using CTEPDotNetLib;
using MahApps.Metro.Controls;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Navigation;
using System.Windows.Threading;

#endregion Using directives

namespace Club_BarTender_Wpf
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window, IServiceListener
    {
        #region Fields

        /// <summary>
        /// Created in MainWindow_SourceInitialized and assigned to DataContext at the same time. It
        /// stays null until then, so most handlers check it before use.
        /// </summary>
        private MainViewModel mainViewModel = null;

        /// <summary>
        /// Re-entry guard for MainWindow_StateChanged. It is true only while that handler is itself
        /// setting WindowState.
        /// </summary>
        private bool isChangingWindowState = false;

        /// <summary>
        /// Assembles strings from native messages. WndProc passes the lParam of each 0x400 message
        /// to BuildString. A finished string raises StringOK, which reaches BS_StringOK. BS is null
        /// until SourceInitialized.
        /// </summary>
        public BuildStringType BS;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Only event wiring happens here. The view model, the message hook and BS are set up in
        /// SourceInitialized, because they need the native window handle, which does not exist yet.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            this.SourceInitialized += MainWindow_SourceInitialized;
            this.Deactivated += MainWindow_Deactivated;
            this.Activated += MainWindow_Activated;
            this.MouseDown += MainWindow_MouseDown;
        }

        #endregion Constructor

        #region Public Methods 

        public void ShowBlurOverlay()
        {
            // Can be called from any thread. Off the UI thread, the call is re-run synchronously
            // on the dispatcher, and the return keeps the calling thread from touching the
            // control.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => ShowBlurOverlay());
                return;
            }
            // While the overlay is visible, its Preview mouse handlers further down mark every
            // press, release and move as handled.
            BlurOverlay.Visibility = Visibility.Visible;
        }

        public void HideBlurOverlay()
        {
            // Same thread marshalling as ShowBlurOverlay, so either method can be called from
            // worker threads.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(() => HideBlurOverlay());
                return;
            }
            
            BlurOverlay.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Method to set focus to MemberId TextBox. When member id is found,
        /// the focus will be set to Payment Textbox (Automatically handled in
        /// AutoCompleteTextBoxUserControl).
        /// </summary>
        public void SetFocusToMemberIdTextBox()
        {
            try
            {
                // Before SourceInitialized there is no view model, so focus is not touched.
                if (mainViewModel == null)
                {
                    return;
                }

                // Focus is forced back only while member search is disabled. Otherwise the current
                // focus is left as it is.
                if (!mainViewModel.IsSearchMemberEnabled)
                {
                    // Remove focus from the whole window
                    Keyboard.ClearFocus();

                    // Ensure the AutoCompleteTextBoxUserControl can focus
                    txtDoCheckIn.Focusable = true;
                    txtDoCheckIn.Focus();

                    // Directly set focus to the internal TextBox.
                    // This ensures that focus is properly handled,
                    // even if the user clicks outside the expected input fields.
                    Keyboard.Focus(txtDoCheckIn);
                }
            }
            catch (Exception ex)
            {
            }
        }

        #endregion Public Methods

        #region Private Methods 

        /// <summary>
        /// Runs the same focus recovery as SetFocusToMemberIdTextBox on each mouse press that
        /// bubbles up to the window. This hands keyboard focus back to txtDoCheckIn when the user
        /// clicks an empty area.
        /// </summary>
        private void MainWindow_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Bail out early if the view-model isn’t ready yet
                if (mainViewModel == null)
                {
                    return;
                }

                // When the member search box is inactive, grab focus back for it
                if (!mainViewModel.IsSearchMemberEnabled)
                {
                    // Remove focus from the whole window
                    Keyboard.ClearFocus();

                    // Ensure the AutoCompleteTextBoxUserControl can focus
                    txtDoCheckIn.Focusable = true;
                    txtDoCheckIn.Focus();

                    // Directly set focus to the internal TextBox.
                    // This ensures that focus is properly handled,
                    // even if the user clicks outside the expected input fields.
                    Keyboard.Focus(txtDoCheckIn);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// On StateChanged.
        /// </summary>
        /// <param name="sender">Object Sender</param>
        /// <param name="e">EventArgs.</param>
        private void MainWindow_StateChanged(object sender, EventArgs e)
        {
            if (isChangingWindowState)
            {
                return;
            }

            try
            {
                if (mainViewModel == null)
                {
                    return;
                }

                // The window is kept toggling between two states. A switch to Maximized is turned
                // back to Normal via SetNormalState, and a switch to Normal is turned into
                // Maximized via RestoreWindow. Setting WindowState here raises StateChanged again,
                // so isChangingWindowState makes that nested call return at once.
                isChangingWindowState = true;
                // Example: the user maximizes, so the Maximized branch calls SetNormalState and
                // sets Normal. The nested event is ignored and the window ends in Normal. A
                // Minimized state falls to default, and the view model is not called.
                switch (WindowState)
                {
                    case WindowState.Maximized:
                        mainViewModel.SetNormalState(this);
                        this.WindowState = WindowState.Normal;
                        break;
                    case WindowState.Normal:
                        mainViewModel.RestoreWindow(this);
                        this.WindowState = WindowState.Maximized;
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
            }
            finally
            {
                // Cleared in finally, so an exception thrown inside the view-model calls cannot
                // leave the guard set and silence every later state change.
                isChangingWindowState = false;
            }
        }

        /// <summary>
        /// On Activated.
        /// </summary>
        /// <param name="sender">Object Sender</param>
        /// <param name="e">EventArgs.</param>
        private void MainWindow_Activated(object sender, EventArgs e)
        {
            // Queued at Background priority, so it runs only after the higher-priority input and
            // layout work queued around activation has been processed.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Bail out early if the view-model isn’t ready yet
                if (mainViewModel == null)
                {
                    return;
                }

                // When the member search box is inactive, grab focus back for the window
                if (!mainViewModel.IsSearchMemberEnabled)
                {
                    // Remove focus from the whole window
                    Keyboard.ClearFocus();

                    // Ensure the window can focus
                    this.Focusable = true;
                    // Unlike the mouse handlers, this gives focus to the window itself, not to
                    // txtDoCheckIn.
                    this.Focus();

                    // Directly set keyboard focus to the window.
                    Keyboard.Focus(this);
                }
            }), DispatcherPriority.Background);
        }

        /// <summary>
        /// On Deactivated.
        /// </summary>
        /// <param name="sender">Object Sender</param>
        /// <param name="e">EventArgs.</param>
        private void MainWindow_Deactivated(object sender, EventArgs e)
        {
            // Losing activation closes every popup tracked by PopupManagerService, so none remain
            // open while another window is active.
            PopupManagerService.Instance.CloseAllPopups();
        }

        /// <summary>
        /// Sets the text on all controls for translation.
        /// </summary>
        public void SetAllTransllations()
        {
            // Each text comes from App.Translate with a resource key. Menu items and headers get
            // Header, labels and buttons get Text, and the search box gets PlaceholderText.
            // Calling this again re-reads every key, which refreshes the whole window after a
            // language change.
            try
            {
                App app = ((App)Application.Current);

                //// MenuItems
                txtStartBalance.Header = app.Translate("lblstartbalance");
                txtEndBalance.Header = app.Translate("lblendbalance");
                lblusecoupon.Header = app.Translate("lblusecoupon");
                BTNADD.Header = app.Translate("BTNADD");
                lblMoneyOut.Header = app.Translate("lblMoneyOut");
                lblMoneyIN.Header = app.Translate("lblMoneyIN");

                //// Action Buttons
                lblOpenDrawer.Text = app.Translate("lblOpenDrawer");
                chkUndo.Text = app.Translate("chkUndo");
                BTNPRINT.Text = app.Translate("BTNPRINT");
                lblsendtotables.Text = app.Translate("lblsendtotables");
                lbldown.Text = app.Translate("lbldown");
                lblup.Text = app.Translate("lblup");

                //// Years
                lblLast.Header = app.Translate("lblLast");
                lblDaystate.Header = app.Translate("lblDaystate");

                //// Textbox
                txtDoCheckIn.PlaceholderText = app.Translate("BTNSEARCH");

                //// Check In label
                LBLTORVENO.Text = app.Translate("LBLTORVENO");

                //// Logout Dialog
                lblLocked.Text = app.Translate("mnuLock");

                //// Setttings
                lblfullscreen.Text = app.Translate("lblfullscreen");
                lblautomaticprint.Text = app.Translate("lblautomaticprint");
                lblkeyboardpopup.Text = app.Translate("lblkeyboardpopup");
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Native user32 imports: one returns the foreground window, the other returns the thread
        /// and process that own a window handle.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr hWnd, out int lpdwProcessId);

        /// <summary>
        /// Order matters here. The handle is published to App first. Then the view model is built
        /// with this window and becomes DataContext. Then the Win32 hook is added, and BS is
        /// created last.
        /// </summary>
        private void MainWindow_SourceInitialized(object sender, EventArgs e)
        {
            try
            {
                GetWindowHandle();
                // The same instance is held in both mainViewModel and DataContext.
                // MainWindow_Closed reads it back through DataContext.
                DataContext = mainViewModel = new MainViewModel(this);
                this.Closed += MainWindow_Closed;

                ((HwndSource)PresentationSource.FromVisual((Visual)this)).AddHook(new HwndSourceHook(WndProc));

                // BS_StringOK is the only subscriber wired here; it passes each finished string to
                // the view model.
                BS = new BuildStringType();
                BS.StringOK += new BuildStringType.StringOKEventHandler(BS_StringOK);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Get the handle of the window
        /// </summary>
        public void GetWindowHandle()
        {
            // WindowInteropHelper.Handle is IntPtr.Zero until the HWND exists, so App.Handle is
            // set only when this runs at or after SourceInitialized. A zero handle leaves
            // App.Handle unchanged.
            try
            {
                System.Windows.Interop.WindowInteropHelper helper = new
                WindowInteropHelper(this);
                if (helper != null && helper.Handle != null &&
                helper.Handle != IntPtr.Zero)
                {
                    ((App)System.Windows.Application.Current).Handle = helper.Handle;
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Handles the Closed event of the MainWindow control.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="e">
        /// The <see cref="System.EventArgs"/> instance containing the event data.
        /// </param>
        private void MainWindow_Closed(object sender, System.EventArgs e)
        {
            // Lets the view model clean up first, then closes every window the application still
            // lists, so secondary windows do not outlive the main one.
            try
            {
                MainViewModel vm = this.DataContext as MainViewModel;
                if (vm != null)
                {
                    vm.OnClosing();
                }

                foreach (var window in Application.Current.Windows)
                {
                    if (window != null)
                    {
                        ((Window)window).Close();
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Überschreibt den Handler für Key-Ereignisse um die Buttons Ctrl + Shift + F für das Vollbild anzubiegen.
        /// </summary>
        /// <param name="e">EventParameter, die übergeben werden</param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // The base handler runs first. Keys reach the view model only while both Ctrl and
            // Shift are held; for example, Ctrl+Shift+F passes Key.F to ProcessCmdKey. Each
            // modifier flag is tested on its own, so an extra Alt does not stop the call.
            try
            {
                base.OnKeyDown(e);

                //// Wurden die STRG- und die Umschalttaste gedrückt?
                if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && (Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
                {
                    mainViewModel.ProcessCmdKey(e.Key);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Closes navigation pane when user clicks outside
        /// </summary>
        /// <param name="sender">Object Sender</param>
        /// <param name="e">MouseButtonEventArgs.</param>
        private void HamburgerMenuControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only clicks whose X position, measured from the menu's left edge, is smaller than
            // the open pane width count. With OpenPaneLength 250, a click at X=120 goes through
            // and one at X=300 is ignored. A counted click navigates back to the sale page and
            // clears OpenPopupIsOpen and SelectedOptionMenu.
            try
            {
                Point pt = e.GetPosition(HamburgerMenuControl);
                double pnlWidth = (sender as HamburgerMenu).OpenPaneLength;
                if (pt.X < pnlWidth)
                {
                    MainWindow mainWindow = Application.Current.MainWindow as MainWindow;
                    if (mainWindow != null)
                    {
                        // This local shadows the mainViewModel field. It is read from the
                        // DataContext of the application's main window, not from the field.
                        var mainViewModel = mainWindow.DataContext as MainViewModel;

                        if (mainViewModel != null && mainViewModel.OpenPopupIsOpen)
                        {
                            GoBackToSalePage(mainViewModel.SelectedPage.NavigationService);

                            mainViewModel.OpenPopupIsOpen = false;
                            mainViewModel.SelectedOptionMenu = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Steps back through navigation history one entry at a time until the content is SalePage
        /// or no back entry remains. GoBack completes later, so a one-shot Navigated handler
        /// recurses only after the page has changed. Example: for history Sale, A, B, the first
        /// GoBack shows A and the handler recurses. The second GoBack shows Sale, and the next call
        /// returns at the SalePage check.
        /// </summary>
        internal static void GoBackToSalePage(NavigationService nav)
        {
            if (nav == null || !nav.CanGoBack || nav.Content is Club_BarTender_Wpf.Views.SalePage)
            {
                return;
            }

            NavigatedEventHandler handler = null;
            handler = (s, args) =>
            {
                // Unsubscribing first means each handler fires once, so handlers do not pile up
                // across the recursive steps.
                nav.Navigated -= handler;
                GoBackToSalePage(nav);
            };
            nav.Navigated += handler;
            nav.GoBack();
        }

        /// <summary>
        /// Build the string
        /// </summary>
        /// <param name="Result">string type the result of wcopydata</param>
        private void BS_StringOK(string Result)
        {
            try
            {
                // Reached through BS.StringOK once a string built from 0x400 messages is complete.
                // The string is handed to the view model unchanged.
                mainViewModel.BS_StringOK(Result);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Sees every message sent to this window but acts on only two codes. For 0x400, lParam
        /// goes to BS. For 0x8100, a finger-on-device flag is tracked from wParam. handled is never
        /// set, so WPF keeps processing every message and the returned zero has no effect.
        /// </summary>
        protected IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            switch (msg)
            {
                // SmartMIFA
                case 0x400:
                    BS.BuildString(lparam);
                    break;
                // Finger SecuGen
                case 0x8100:
                    // When wParam is 1 and no finger is flagged yet, one image capture runs and
                    // the flag is set. Further 1 messages do nothing until a 0 clears the flag.
                    // Example: the sequence 1, 1, 0, 1 captures twice.
                    if (wparam.ToInt32() == 1)
                    {
                        if (!mainViewModel.mFingerOnDevice)
                        {
                            // Fingerprint Auto Capture....
                            mainViewModel.GetImageSecugenFDU03orFDU04(0);
                            mainViewModel.mFingerOnDevice = true;
                        }
                    }
                    else if (wparam.ToInt32() == 0)
                    {
                        mainViewModel.mFingerOnDevice = false;
                    }
                    break;
            }

            return (System.IntPtr)0;
        }

        /// <summary>
        /// Pressing Enter in the search box and clicking the member icon in
        /// IconMemberIdCheckIn_MouseDown both run DoCheckinTxtMemberId.
        /// </summary>
        private void txtDoCheckIn_EnterKeyPressedChanged(object sender, EventArgs e)
        {
            try
            {
                mainViewModel?.DoCheckinTxtMemberId();
            }
            catch(Exception ex)
            {
            }
        }

        /// <summary>
        /// Toggle between light and dark theme
        /// </summary>
        public void btnThemeChange_Click()
        {
            // Picks the opposite theme by looking only at the Source of the first merged
            // dictionary. If it contains LightTheme, DarkTheme is loaded; otherwise LightTheme is.
            // With no merged dictionary the comparison yields false, so LightTheme is chosen. The
            // theme dictionary must therefore come first in MergedDictionaries.
            try
            {
                var app = ((App)Application.Current);
                var firstDictionary = app.Resources.MergedDictionaries.FirstOrDefault();
                Uri themeUri =  firstDictionary?.Source.OriginalString.Contains("LightTheme") == true 
                ? new Uri("./Themes/DarkTheme.xaml", UriKind.Relative)
                : new Uri("./Themes/LightTheme.xaml", UriKind.Relative);
                app.ChangeTheme(themeUri);
            }
            catch (Exception ex)
            {

            }
            finally
            {
                // Runs even when the switch fails, making the hamburger menu redraw and lay itself
                // out again with whatever resources are current.
                HamburgerMenuControl.InvalidateVisual();
                HamburgerMenuControl.UpdateLayout();
            }
        }

        /// <summary>
        /// Grid_PreviewMouseLeftButtonUp also reads the Hand cursor set here, to tell that the
        /// pointer is over an image and skip opening the keyboard.
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        private void Image_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
        }

        private void IconMemberIdCheckIn_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                mainViewModel?.DoCheckinTxtMemberId();
            }
            catch (Exception ex)
            {

            }
        }

        private void FlyoutPopup_Closed(Object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Removes the border when the toggle is checked; nothing in this file restores it.
        /// </summary>
        private void BarToggle_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ToggleButton toggle = sender as ToggleButton;
                if (toggle != null)
                {
                    toggle.BorderThickness = new Thickness(0);
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Also removes the border, and makes listBoxClubs follow the check state: visible when
        /// checked, collapsed otherwise.
        /// </summary>
        private void ClubToggle_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                ToggleButton toggle = sender as ToggleButton;
                if (toggle != null)
                {
                    toggle.BorderThickness = new Thickness(0);
                    if (toggle.IsChecked.Value)
                    {
                        listBoxClubs.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        listBoxClubs.Visibility = Visibility.Collapsed;
                    }
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void txtDoCheckIn_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                // The hex color is parsed each time focus is lost. Because the gained-focus
                // handler sets White, the border shows whether the search box has keyboard focus.
                searchBoxBorder.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#2D2D2D"));
            }
            catch (Exception ex)
            {
            }
        }

        private void txtDoCheckIn_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                searchBoxBorder.BorderBrush = Brushes.White;
            }
            catch (Exception ex)
            {
            }
        }

        private void borderLock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Runs the view model's lock command, then closes FlyoutPopup.
                mainViewModel?.LockCommand.Execute(null);
                FlyoutPopup.IsOpen = false;
            }
            catch (Exception ex)
            {
            }
        }

        #region Kiosk

        /// <summary>
        /// Decides what a left click inside the grid does: it clears the search box, does nothing,
        /// or opens the on-screen keyboard.
        /// </summary>
        private void Grid_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Positions are relative to the inner autoTextBox. Its top-right corner, within 30
                // pixels of the right edge and 25 of the top, acts as a clear button. For a width
                // of 300, X≥270 with Y≤25 clears the text and marks the event handled.
                var point = e.GetPosition(txtDoCheckIn.autoTextBox);

                // HitTest means if the mouse is over the X Position
                if (point.X >= txtDoCheckIn.autoTextBox.ActualWidth - 30 && point.Y <= 25)
                {
                    // Clear the text
                    txtDoCheckIn.autoTextBox.Text = string.Empty;
                    // Prevent the keyboard get opened
                    e.Handled = true;
                }
                else if (this.Cursor == System.Windows.Input.Cursors.Hand)
                {
                    //// Nichts machen
                }
                else
                {
                    // Show keyboard
                    txtDoCheckIn.autoTextBox.ShowKeyboard();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private void BlurOverlay_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Block mouse events so nothing below gets focus
            e.Handled = true;
        }

        private void BlurOverlay_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Block mouse events
            e.Handled = true;
        }

        private void BlurOverlay_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Block mouse events
            e.Handled = true;
        }
        #endregion

        #region Operation Button

        private void Flyout_Closed(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// ActionBorder can have only one logical parent. It is therefore detached from
        /// SidebarContent before becoming Flyout.Child, because WPF throws when an element that
        /// already has a parent is added elsewhere.
        /// </summary>
        private void MoreBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // If still in sidebar, move it to flyout
                if (SidebarContent.Children.Contains(ActionBorder))
                {
                    SidebarContent.Children.Remove(ActionBorder);
                }

                ActionBorder.Visibility = Visibility.Visible;
                Flyout.Child = ActionBorder;
                Flyout.IsOpen = true;
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Only detaches ActionBorder; it changes neither its visibility nor the Flyout.
        /// </summary>
        public void RemoveBorderFromSidebar()
        {
            try
            {
                if (SidebarContent.Children.Contains(ActionBorder))
                {
                    SidebarContent.Children.Remove(ActionBorder);
                }
            }
            catch (Exception ex)
            {
            }
        }

        public void CloseOperationButtonFlyout()
        {
            try
            {
                Flyout.IsOpen = false;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// The inverse of MoreBtn_Click: the flyout releases ActionBorder first so the sidebar can
        /// adopt it again. Both steps check first, so repeated calls do no harm.
        /// </summary>
        public void ReturnBorderToSidebar()
        {
            try
            {
                // Remove from Flyout if it's inside
                if (Flyout.Child == ActionBorder)
                {
                    Flyout.Child = null;
                }

                // Always re-add if missing
                if (!SidebarContent.Children.Contains(ActionBorder))
                {
                    SidebarContent.Children.Add(ActionBorder);
                }

                // Ensure it's visible
                ActionBorder.Visibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
            }
        }

        #endregion

        #region Implementation itgateserviceLangGui
        
        /// <summary>
        /// Each IServiceListener callback below goes straight to the matching view-model method.
        /// Callbacks that arrive before SourceInitialized creates the view model are dropped.
        /// </summary>
        public void OnServiceStart()
        {
            mainViewModel?.OnServiceStart();
        }

        public void OnServiceStop()
        {
            mainViewModel?.OnServiceStop();
        }

        public void OnServiceError()
        {
            mainViewModel?.OnServiceError();
        }

        public void OnTerminalConnect(Terminal terminal)
        {
            mainViewModel?.OnTerminalConnect(terminal);
        }

        public void OnTerminalDisconnect(Terminal terminal)
        {
            mainViewModel?.OnTerminalDisconnect(terminal);
        }

        #endregion Implementation itgateserviceLangGui
        #endregion Private Methods
    }
}
