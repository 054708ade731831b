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
    public partial class CouponUseFormUserControl : BaseUserControl
    {
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        public CouponUseFormUserControl()
        {
            InitializeComponent();

            //VM
            CouponUseFormUserControlViewModel dataContext = new CouponUseFormUserControlViewModel();
            // The view model is held only in a local, so no RequestClose wiring or unload cleanup
            // exists for this form.
            DataContext = dataContext;
            VirtualKeyboard.CurrentViewModel = dataContext;
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Add null check for sender
                if (sender is TextBox textBox)
                {
                    // The single box always gets the alphabet layout with Note validation,
                    // whatever it is asked to hold.
                    VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Alphabet, InputValidationType.Note);

                    // to change the color of the border for text boxes
                    //get the parent of our textbox
                    var parent = this.FindParent<Border>(textBox);
                    if (parent != null)
                    {
                        // Gray on a light theme, white on a dark one, matching the other forms.
                        parent.BorderBrush = CurrentMainViewModel.IsLightTheme ? Brushes.Gray : Brushes.White;
                        parent.BorderThickness = new Thickness(1);
                    }
                }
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
                HandleGeneralError(ex, "TextBox_LostFocus");
            }
        }

        /// <summary>
        /// Adds a Click handler to ClearButton once, and TextChanged keeps the button collapsed
        /// while the box is empty.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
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
                HandleGeneralError(ex, "TextBox_Loaded");
            }
        }

        /// <summary>
        /// Repeats the Loaded wiring on every key press; a button already wired gets no more
        /// handlers.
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
    }

}
