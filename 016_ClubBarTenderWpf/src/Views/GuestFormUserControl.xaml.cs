/*
 * Hosts a guest entry form bound to a GuestFormUserControlViewModel, which the constructor also
 * registers with the on-screen keyboard. When the view model raises RequestClose, the window held
 * in Tag is closed. Every text box gets a clear button whose handlers are attached once per
 * button. Any text box that gains focus routes the on-screen keyboard to itself with the alphabet
 * layout and note validation.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for GuestFormUserControl.xaml
    /// </summary>
    public partial class GuestFormUserControl : BaseUserControl
    {
        #region [Prop]

        private GuestFormUserControlViewModel dataContext;
        /// <summary>
        /// Buttons already wired; a repeat Add returns false, so loads or key presses on the same
        /// box never stack handlers.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();

        #endregion
        #region [Constractor]

        public GuestFormUserControl()
        {
            InitializeComponent();
            // The same instance is bound and kept in the field so the constructor can subscribe
            // RequestClose without a cast.
            this.DataContext = dataContext = new GuestFormUserControlViewModel(); 
            VirtualKeyBoard.CurrentViewModel=dataContext;
            // The subscription is not removed in this control; through it the view model keeps a
            // reference to this control for as long as the view model lives.
            this.dataContext.RequestClose += DataContext_RequestClose;
        }
        #endregion

        #region [Event]
        private void DataContext_RequestClose()
        {
            try
            {
                Window ? window = this.Tag as Window;
                // Tag is expected to hold the host window; if it is null or another type, the
                // as-cast yields null and nothing closes.
                window?.Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "DataContext_RequestClose");
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                TextBox? textBox = sender as TextBox;
                if (textBox != null)
                {
                    // The text box takes keyboard focus as soon as it loads, so with several boxes
                    // the one loaded last ends up focused.
                    Keyboard.Focus(textBox);
                    // The clear-button wiring runs on load and on every key press, but adds its
                    // handlers only once per button.
                    Button? clearButton = textBox.Template.FindName("ClearButton", textBox) as Button;
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) => textBox.Clear();
                        // Collapsed when the text is empty, visible once anything is typed.
                        textBox.TextChanged += (s, args) =>
                        clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_Loaded");
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {

            TextBox? textBox = sender as TextBox;
            if (textBox != null)
            {
                Keyboard.Focus(textBox);
                Button? clearButton = textBox.Template.FindName("ClearButton", textBox) as Button;
                if (clearButton != null && _wiredClearButtons.Add(clearButton))
                {
                    clearButton.Click += (s, args) => textBox.Clear();
                    textBox.TextChanged += (s, args) =>
                    clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ?
                        Visibility.Collapsed : Visibility.Visible;
                }
            }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_PreviewKeyDown");
            }
        }
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {

            var textBox = sender as TextBox;
            if (textBox == null) return;
            // Whichever box raised the event gets the alphabet layout and note validation; this
            // form has no numeric case.
            VirtualKeyBoard.SetFocusedTextBox(textBox, KeyboardType.Alphabet, InputValidationType.Note);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_GotFocus");
            }

        }


        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_LostFocus");
            }
        }

        #endregion

    }
}
