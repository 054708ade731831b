/*
 * Hosts the article editing form for a PosItem. The constructor creates the view model, makes it
 * both the DataContext and the virtual keyboard's target, and closes the Window stored in Tag when
 * the view model raises RequestClose. Text boxes take keyboard focus when loaded or on a key
 * press. Each template's "ClearButton" is wired once through a shared set, so repeated events add
 * no duplicate handlers. Focus handlers switch the virtual keyboard between alphabet input for the
 * note and numeric input for the amount, and they outline the surrounding Border in a
 * theme-dependent color.
 */
using Club_BarTender_Wpf.Customs;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Views
{
    public partial class EditArticleUserControl : BaseUserControl
    {
        /// <summary>
        /// Clear buttons that already have handlers. HashSet.Add returns false for a button seen
        /// before, which is the once-only guard shared by TextBox_Loaded and
        /// TextBox_PreviewKeyDown.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        #region[Variable]
        /// <summary>
        /// View model created in the constructor and kept so Unloaded can detach from it.
        /// </summary>
        Club_BarTender_Wpf.ViewsModel.EditArticleUserControlViewModel dataContext;
        #endregion
        #region [ Constructor ]

        public EditArticleUserControl(PosItem posItem)
        {
            InitializeComponent();
            dataContext = new Club_BarTender_Wpf.ViewsModel.EditArticleUserControlViewModel(posItem);
            DataContext = dataContext;
            // Virtual keyboard input is routed to this view model.
            VirtualKeyboard.CurrentViewModel = dataContext;
            dataContext.RequestClose += DataContext_RequestClose;
            // The Unloaded handler removes both this subscription and the RequestClose one.
            this.Unloaded += EditArticleUserControl_Unloaded;
        }
        #endregion

        #region [ Events ]
        /// <summary>
        /// Detaching RequestClose stops the view model from closing this control's window after
        /// unload. Removing itself means a second Unloaded does no work here.
        /// </summary>
        private void EditArticleUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext != null)
                {
                    dataContext.RequestClose -= DataContext_RequestClose;
                }
                this.Unloaded -= EditArticleUserControl_Unloaded;
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(EditArticleUserControl_Unloaded)); }
        }
        /// <summary>
        /// A window is closed only when Tag holds a Window; a null Tag or another type leaves the
        /// request without effect.
        /// </summary>
        private void DataContext_RequestClose()
        {
            try
            {
                if (this.Tag != null)
                {
                    Window window = this.Tag as Window;
                    if (window != null) { window.Close(); }
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(DataContext_RequestClose)); }
        }
        /// <summary>
        /// Because Loaded and PreviewKeyDown share _wiredClearButtons, whichever runs first for a
        /// text box attaches the handlers, and the other finds the button already in the set.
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
                    // FindName returns null when the template has no element of that name, so
                    // wiring is skipped. A null Template throws, and the catch below reports it
                    // through HandleGeneralError.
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
                            // Empty text collapses the button and any text shows it; this runs
                            // only on text changes made after the wiring.
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(TextBox_Loaded)); }
        }

        /// <summary>
        /// Runs on every key press; the clear and visibility handlers are added only once per
        /// clear button.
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
                    // On the first key press in a box not yet wired, the handlers are attached;
                    // later presses only refocus the box.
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

        private void txtNote_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    // The note field gets the alphabet layout with note validation.
                    VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Alphabet, InputValidationType.Note);
                    Border borderControl = this.FindParent<Border>(textBox);
                    if (borderControl != null)
                    {
                        // The highlight is gray on the light theme and white otherwise, with a
                        // thickness of 1.
                        borderControl.BorderBrush = CurrentMainViewModel.IsLightTheme? System.Windows.Media.Brushes.Gray : System.Windows.Media.Brushes.White;
                        borderControl.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(txtNote_GotFocus)); }
        }

        private void txtAmount_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    // The amount field gets the numeric layout with amount validation.
                    VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Amount);
                    Border borderControl = this.FindParent<Border>(textBox);
                    if (borderControl != null)
                    {
                        borderControl.BorderBrush = CurrentMainViewModel.IsLightTheme? System.Windows.Media.Brushes.Gray : System.Windows.Media.Brushes.White;
                        borderControl.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(txtAmount_GotFocus)); }
        }
        
        /// <summary>
        /// Only the amount field resets its border here. The thickness stays 1, so the border
        /// becomes invisible without changing the control's size.
        /// </summary>
        private void txtAmount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    Border borderControl = this.FindParent<Border>(textBox);
                    if (borderControl != null) 
                    {
                        borderControl.BorderBrush = Brushes.Transparent;
                        borderControl.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch(Exception ex) { HandleGeneralError(ex, nameof(txtAmount_LostFocus)); }
        }
        #endregion
    }
}
