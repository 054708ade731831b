using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Views
{
    public partial class CouponFormUserControl : BaseUserControl
    {
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        /// <summary>
        /// Kept as a field, not a local, so the Unloaded handler can detach RequestClose from the
        /// same instance it was attached to.
        /// </summary>
        CouponFormUserControlViewModel dataContext;

        public CouponFormUserControl()
        {
            InitializeComponent();

            //VM
            dataContext = new CouponFormUserControlViewModel();
            DataContext = dataContext;
            // The on-screen keyboard receives this view model so its key presses act on the same
            // state the bindings show.
            VirtualKeyboard.CurrentViewModel = dataContext;

            // Subscribe to ViewModel events
            dataContext.RequestClose += DataContext_RequestClose;

            // Add Unloaded event handler for cleanup
            Unloaded += CouponFormUserControl_Unloaded;
        }

        /// <summary>
        /// Detaches the view model's RequestClose and then this handler itself, so a long-lived
        /// view model does not keep the control alive after unload.
        /// </summary>
        private void CouponFormUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unsubscribe from events
                if (dataContext != null)
                {
                    dataContext.RequestClose -= DataContext_RequestClose;
                }

                // Unsubscribe from Unloaded event itself
                Unloaded -= CouponFormUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                // Exceptions here are routed to the shared handler instead of escaping the unload
                // event.
                HandleGeneralError(ex, "CouponFormUserControl_Unloaded");
            }
        }

        /// <summary>
        /// Handles the RequestClose event from ViewModel to close the parent window
        /// </summary>
        private void DataContext_RequestClose()
        {
            // The owning window is expected in Tag; if Tag is null or not a Window, nothing closes
            // and no error is raised.
            try
            {
                // Find the parent window
                if (Tag != null && Tag is Window window)
                {
                    window.Close();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "DataContext_RequestClose");
            }
        }

        /// <summary>
        /// Fires once per text box when it loads. The Click and TextChanged handlers are added
        /// only once per clear button.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Add null check for sender
                if (sender is TextBox textBox)
                {
                    // Keyboard focus is moved to each box as it loads, so with two boxes the one
                    // that loads last ends up focused.
                    Keyboard.Focus(textBox);

                    //search for the button
                    var clearButton = (Button)textBox.Template.FindName("ClearButton", textBox);
                    // FindName returns null when the template has no part named ClearButton, and
                    // then the clear feature is simply absent.
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) =>
                        {
                            // Clear the content of the TextBox when the clear button is clicked
                            textBox.Clear();
                        };

                        // Hide the clear button when the TextBox is empty
                        textBox.TextChanged += (s, args) =>
                        {
                            // Visibility is only updated on TextChanged, so the button keeps its
                            // template default until the text first changes.
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_Loaded");
            }
        }

        /// <summary>
        /// Runs on every key press and repeats the Loaded wiring, which adds nothing for a clear
        /// button already wired.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Add null check for sender
                if (sender is TextBox textBox)
                {
                    Keyboard.Focus(textBox);

                    //search for the button
                    var clearButton = (Button)textBox.Template.FindName("ClearButton", textBox);
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) =>
                        {
                            // Clear the content of the TextBox when the clear button is clicked
                            textBox.Clear();
                        };

                        // Hide the clear button when the TextBox is empty
                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_PreviewKeyDown");
            }
        }

        private void txtNote_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Add null check for sender
                if (sender is TextBox textBox)
                {
                    // The note box uses the alphabet layout with Note validation; the amount box
                    // below uses the numeric layout with Amount validation.
                    VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Alphabet, InputValidationType.Note);

                    // to change the color of the border for text boxes
                    //get the parent of our textbox
                    var parent = this.FindParent<Border>(textBox);
                    if (parent != null)
                    {
                        // The highlight colour follows the current theme: gray on a light theme,
                        // white on a dark one, for contrast with the background.
                        parent.BorderBrush = CurrentMainViewModel.IsLightTheme ? Brushes.Gray : Brushes.White;
                        // Thickness stays 1 in both focus states so the layout does not shift when
                        // only the brush changes.
                        parent.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "txtNote_GotFocus");
            }
        }

        private void txtAmount_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Add null check for sender
                if (sender is TextBox textBox)
                {
                    VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Amount);

                    // to change the color of the border for text boxes
                    //get the parent of our textbox
                    var parent = this.FindParent<Border>(textBox);
                    if (parent != null)
                    {
                        parent.BorderBrush = CurrentMainViewModel.IsLightTheme ? Brushes.Gray : Brushes.White;
                        parent.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "txtAmount_GotFocus");
            }
        }

        /// <summary>
        /// Shared by both text boxes in the XAML; it only resets the border to transparent and does
        /// not touch the virtual keyboard target.
        /// </summary>
        private void txtAmount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Add null check for sender
                if (sender is TextBox textBox)
                {
                    // to change the color of the border for text boxes
                    //get the parent of our textbox
                    var parent = this.FindParent<Border>(textBox);
                    if (parent != null)
                    {
                        parent.BorderBrush = Brushes.Transparent;
                        parent.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "txtAmount_LostFocus");
            }
        }
    }
}
