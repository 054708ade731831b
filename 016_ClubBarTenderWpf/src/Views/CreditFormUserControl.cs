/*
 * Code-behind for a credit entry form with an on-screen keypad. The constructor builds the view
 * model, subscribes to its RequestClose event, and the Unloaded handler detaches it again.
 * GotFocus stores the active text box in _focusedTextBox, and the keypad handlers (Button_Click,
 * btnBack_Click) edit that box's text and caret directly. Loaded and PreviewKeyDown both try to
 * wire each text box's template ClearButton, and _wiredClearButtons makes sure this happens only
 * once per button. Save runs the view model's OkCommand.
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
    /// Interaction logic for CreditFormUserControl.xaml
    /// </summary>
    public partial class CreditFormUserControl : BaseUserControl
    {
        /// <summary>
        /// The last text box that received focus. It stays null until one is focused, so keypad
        /// clicks before that do nothing. It is not cleared when focus leaves, so the keypad keeps
        /// targeting the last box.
        /// </summary>
        private TextBox _focusedTextBox;
        CreditFormUserControlViewModel dataContext;
        /// <summary>
        /// Holds the clear buttons that already have handlers. HashSet.Add returns false for a
        /// button it already holds, which stops Loaded and PreviewKeyDown from attaching duplicate
        /// Click and TextChanged handlers.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();

        public CreditFormUserControl()
        {
            InitializeComponent();

            //VM
            dataContext = new CreditFormUserControlViewModel();
            DataContext = dataContext;

            // Subscribe to ViewModel events
            dataContext.RequestClose += DataContext_RequestClose;

            // Add Unloaded event handler for cleanup
            Unloaded += CreditFormUserControl_Unloaded;
        }

        /// <summary>
        /// Removing the RequestClose handler drops the view model's delegate reference to this
        /// control. The handler then removes itself, so a later Unloaded event does not run it
        /// again.
        /// </summary>
        private void CreditFormUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unsubscribe from events
                if (dataContext != null)
                {
                    dataContext.RequestClose -= DataContext_RequestClose;
                }

                // Unsubscribe from Unloaded event itself
                Unloaded -= CreditFormUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CreditFormUserControl_Unloaded");
            }
        }

        /// <summary>
        /// Handles the RequestClose event from ViewModel to close the parent window
        /// </summary>
        private void DataContext_RequestClose()
        {
            try
            {
                // Find the parent window
                if (Tag != null && Tag is Window window)
                {
                    // The window closes only when the host has put it in Tag. If Tag is anything
                    // else, the close request is ignored.
                    window.Close();
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "DataContext_RequestClose");
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                // Add null check for sender
                if (sender is TextBox textBox)
                {
                    _focusedTextBox = textBox;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_GotFocus");
            }
        }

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
                    // FindName returns null when the template has no element named ClearButton,
                    // and that box is skipped. A missing template throws, and the catch below
                    // handles it.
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
                            // Visibility is updated only when the text changes, so before the
                            // first edit the button keeps the state the template gives it.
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
        /// Repeats the Loaded wiring on every key press. Once a box's clear button is in
        /// _wiredClearButtons, this only refocuses the box.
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

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no focused box or empty text there is nothing to delete.
                if (_focusedTextBox == null || _focusedTextBox.Text.Length == 0) return;

                int caretIndex = _focusedTextBox.CaretIndex;
                // Deletes the character just before the caret. For example, "125" with the caret
                // at 2 becomes "15" with the caret at 1. With the caret at 0 nothing is removed.
                if (caretIndex > 0)
                {
                    _focusedTextBox.Text = _focusedTextBox.Text.Remove(caretIndex - 1, 1);
                    // Assigning Text moves the caret, so it is put back one position left of where
                    // it was.
                    _focusedTextBox.CaretIndex = caretIndex - 1;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnBack_Click");
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_focusedTextBox == null) return;

                string buttonContent = (sender as Button)?.Content?.ToString();
                // Buttons whose content is null or empty are ignored.
                if (string.IsNullOrEmpty(buttonContent)) return;

                int caretIndex = _focusedTextBox.CaretIndex;

                // "+/-" toggles a leading minus sign: "12" becomes "-12" and "-12" becomes "12".
                // An empty box stays empty.
                if (buttonContent == "+/-")
                {
                    if (_focusedTextBox.Text.StartsWith("-"))
                    {
                        _focusedTextBox.Text = _focusedTextBox.Text.Substring(1);
                    }
                    else if (!String.IsNullOrEmpty(_focusedTextBox.Text))
                    {
                        _focusedTextBox.Text = "-" + _focusedTextBox.Text;
                    }
                }
                else if (buttonContent == ".")
                {
                    // The point is appended at the end, not at the caret, and only if the text has
                    // no point yet. For example, "12" becomes "12." while "1.2" is unchanged.
                    if (!_focusedTextBox.Text.Contains("."))
                    {
                        _focusedTextBox.Text += ".";
                    }
                }
                else
                {
                    // Any other button content is inserted at the caret. For example, "15" with
                    // the caret at 1 plus "2" gives "125" with the caret at 2.
                    _focusedTextBox.Text = _focusedTextBox.Text.Insert(caretIndex, buttonContent);
                    _focusedTextBox.CaretIndex = caretIndex + buttonContent.Length;
                }

                //-----------------------------------------------------
                //aligning right
                //-----------------------------------------------------
                if (_focusedTextBox.TextAlignment == TextAlignment.Right)
                {
                    _focusedTextBox.UpdateLayout();
                }

                // The caret is moved to the end in every branch, which overrides the position set
                // after an insert.
                _focusedTextBox.CaretIndex = _focusedTextBox.Text.Length;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Button_Click");
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Save runs OkCommand with a null parameter. Nothing happens if dataContext is
                // null.
                dataContext?.OkCommand.Execute(null);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "btnSave_Click");
            }
        }

    }
}
