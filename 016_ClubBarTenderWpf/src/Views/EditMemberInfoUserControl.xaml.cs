/*
 * Hosts the member info editing form for a Member. The view model is both the DataContext and the
 * virtual keyboard's target, and its RequestClose closes the Window held in Tag. Text boxes take
 * keyboard focus on load and on a key press, and their template "ClearButton" is wired once
 * through a shared set. Every focused text box gets the alphabet keyboard with note validation.
 */
using Club_BarTender_Wpf.Customs;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Club_BarTender_Wpf.Views
{
    public partial class EditMemberInfoUserControl : BaseUserControl

    {
        #region[Variable]
        /// <summary>
        /// View model created in the constructor; the virtual keyboard also sends its input here.
        /// </summary>
        Club_BarTender_Wpf.ViewsModel.EditMemberInfoUserControlViewModel dataContext;
        /// <summary>
        /// Clear buttons already wired. Add returning false stops TextBox_Loaded and
        /// TextBox_PreviewKeyDown from attaching duplicate Click and TextChanged handlers.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        #endregion

        #region [ Constructor ]

        public EditMemberInfoUserControl(Member aMember)
        {
            InitializeComponent();
            // One instance serves both as the binding source and as the field used below for the
            // keyboard and the close subscription.
            DataContext = dataContext = new Club_BarTender_Wpf.ViewsModel.EditMemberInfoUserControlViewModel(aMember);
            VirtualKeyBoard.CurrentViewModel = dataContext;
            // The view model raises RequestClose to have the hosting window closed.
            dataContext.RequestClose += DataContext_RequestClose;
        }

        #endregion

        #region [ Events ]

        private void DataContext_RequestClose()
        {
            try
            {
                // The as-cast yields null when Tag is empty or not a Window, and then nothing is
                // closed.
                Window window = this.Tag as Window;
                if (window != null) { window.Close(); }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(DataContext_RequestClose)); }
        }

        /// <summary>
        /// Whichever of Loaded or a key press reaches a text box first wires its clear button; the
        /// other sees Add return false and only sets focus.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    // Force focus on the TextBox when it's loaded
                    Keyboard.Focus(textBox);
                    // Find the clear button within the TextBox's template
                    Button clearButton = (Button)textBox.Template.FindName("ClearButton", textBox);
                    // Skips wiring when the template has no "ClearButton" or when this button is
                    // already in the set.
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        // Attach the clear button click event
                        clearButton.Click += (s, args) =>
                        {
                            textBox.Clear();
                        };

                        // Optionally, listen to TextChanged to update the button's visibility
                        textBox.TextChanged += (s, args) =>
                        {
                            // Empty text collapses the clear button and any text shows it, updated
                            // on each change after wiring.
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(TextBox_Loaded)); }
        }

        /// <summary>
        /// The clear and visibility handlers are added only once per clear button.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    // Force focus on the TextBox
                    Keyboard.Focus(textBox);
                    // Find the clear button within the TextBox's template
                    Button clearButton = (Button)textBox.Template.FindName("ClearButton", textBox);
                    // The same guard as in TextBox_Loaded, so a box wired on load gains nothing
                    // more here.
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        // Attach the clear button click event
                        clearButton.Click += (s, args) =>
                        {
                            textBox.Clear();
                        };

                        // Optionally, listen to TextChanged to update the button's visibility
                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(TextBox_PreviewKeyDown)); }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try 
            {              
                // Every text box using this handler gets the same alphabet keyboard and note
                // validation, whichever field it is.
                if (sender is TextBox textBox) { VirtualKeyBoard.SetFocusedTextBox(textBox, KeyboardType.Alphabet, InputValidationType.Note); }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(TextBox_GotFocus)); }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        #endregion
    }
}
