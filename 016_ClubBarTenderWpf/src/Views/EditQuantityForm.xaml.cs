/*
 * Hosts the quantity editing form for an added POS item control. It wires the view model as the
 * DataContext and virtual keyboard target, and closes the Window in Tag on RequestClose until the
 * control unloads. The quantity box is kept positive: any parsed value of zero or below becomes
 * "1". Loading focuses the box and attaches a clear handler, and the first key press also adds a
 * visibility handler through the once-only set. Focus switches the virtual keyboard to numeric
 * quantity input.
 */
using Club_BarTender_Wpf.Customs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Club_BarTender_Wpf.Views
{
    public partial class EditQuantityForm : BaseUserControl
    {
        /// <summary>
        /// Clear buttons already wired; only txtQuantity_PreviewKeyDown checks this set.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        #region[Variable]

        Club_BarTender_Wpf.ViewsModel.EditQuantityFormViewModel dataContext;
        #endregion
        public EditQuantityForm(AddedPosItemCustomControl addedPosItemCustomControl)
        {
            InitializeComponent();
            // The view model receives the item control whose quantity is edited.
            DataContext = dataContext = new Club_BarTender_Wpf.ViewsModel.EditQuantityFormViewModel(addedPosItemCustomControl);
            virtualKeyboardForQuantity.CurrentViewModel = dataContext;
            dataContext.RequestClose += DataContext_RequestClose;
            // The Unloaded handler undoes both this subscription and the RequestClose one.
            this.Unloaded += EditQuantityForm_Unloaded;
        }
        /// <summary>
        /// Stops the view model from closing the window after unload, and removes itself so a later
        /// Unloaded does nothing here.
        /// </summary>
        private void EditQuantityForm_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext != null)
                {
                    dataContext.RequestClose -= DataContext_RequestClose;
                }
                this.Unloaded -= EditQuantityForm_Unloaded;
            }
            catch (Exception ex) 
            {
                HandleGeneralError(ex, nameof(EditQuantityForm_Unloaded));
            }
        }
        /// <summary>
        /// Closes only when Tag holds a Window; otherwise the request has no effect.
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
        #region [ Events ]

        /// <summary>
        /// Only whole numbers are acted on: "0" or "-3" becomes "1" and "5" stays. Empty or
        /// non-numeric text such as "abc" fails TryParse and is left as typed.
        /// </summary>
        private void txtQuantity_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    if (int.TryParse(textBox.Text, out int result))
                    {
                        if (result == 0 || result < 0)
                        {
                            // Setting Text raises TextChanged again. The new value 1 parses as
                            // positive, so the second pass only moves the caret.
                            textBox.Text = "1";
                        }
                        // After any valid number the caret goes to the end; for example, after "0"
                        // is replaced by "1" the caret sits at index 1.
                        textBox.CaretIndex = textBox.Text.Length;
                    }
                }
            }
            catch (Exception ex)
            {
               HandleGeneralError(ex, nameof(txtQuantity_TextChanged));
            }
        }

        private void txtQuantity_Loaded(object sender, RoutedEventArgs e)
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
                    // This path attaches the Click handler whenever a ClearButton is found,
                    // without consulting _wiredClearButtons.
                    if (clearButton != null)
                    {
                        // Attach the clear button click event
                        clearButton.Click += (s, args) =>
                        {
                            // Clearing leaves empty text, which TryParse rejects, so the box stays
                            // empty rather than being reset to "1".
                            textBox.Clear();
                        };

                        textBox.TextChanged += (s, args) =>
                        {
                        };
                    }
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(txtQuantity_Loaded)); }
        }

        /// <summary>
        /// The first key press wires the clear button's visibility; later presses add nothing.
        /// </summary>
        private void txtQuantity_PreviewKeyDown(object sender, KeyEventArgs e)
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
                    // Wiring happens only when this button is not yet in the set, so repeated key
                    // presses attach nothing more.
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
                            // Empty text collapses the clear button and any text shows it.
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(txtQuantity_PreviewKeyDown)); }
        }

        private void txtQuantity_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    // The border thickness is set on the TextBox itself, not on a parent Border as
                    // in the other edit forms.
                    textBox.BorderThickness = new Thickness(1);
                    // The numeric layout with quantity validation, matching the positive-number
                    // rule in txtQuantity_TextChanged.
                    virtualKeyboardForQuantity.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Quantity);
                }
            }
            catch (Exception ex) { HandleGeneralError(ex, nameof(txtQuantity_GotFocus)); }
        }
        #endregion
    }
}
