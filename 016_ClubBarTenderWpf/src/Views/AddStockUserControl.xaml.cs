/*
 * Hosts the add-stock form for one PosItem and hands the item to AddStockUserControlViewModel,
 * which becomes both the DataContext and the virtual keyboard's target. When the view model raises
 * RequestClose, the control closes the Window stored in its Tag. Unloading removes both event
 * subscriptions. Each text box gets the integer numeric keyboard on focus, and the ClearButton in
 * its template is wired to clear the text and to hide itself while the text is empty.
 */
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.ViewsModel;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Club_BarTender_Wpf.Views
{
    public partial class AddStockUserControl : BaseUserControl
    {
        /// <summary>
        /// Records the clear buttons that already have handlers. HashSet.Add returns false for a
        /// button that is already recorded, and the wiring is skipped in that case.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        private AddStockUserControlViewModel dataContext;

        /// <summary>
        /// The view model is registered with VirtualKeyboard before it is assigned to DataContext,
        /// and it is the same instance in both places.
        /// </summary>
        public AddStockUserControl(PosItem posItem)
        {
            InitializeComponent();
            dataContext = new AddStockUserControlViewModel(posItem);
            VirtualKeyboard.CurrentViewModel = dataContext;
            DataContext = dataContext;
            dataContext.RequestClose += DataContext_RequestClose;
            Unloaded += AddStockUserControl_Unloaded;
        }
        /// <summary>
        /// Detaches RequestClose and this handler itself, so the view model no longer holds a
        /// reference back to this control after it is unloaded.
        /// </summary>
        private void AddStockUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext != null)
                {
                    dataContext.RequestClose -= DataContext_RequestClose;
                }

                this.Unloaded -= AddStockUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(AddStockUserControl_Unloaded));
            }
        }

        /// <summary>
        /// Closes the window only when the host has stored a Window in Tag; any other Tag value, or
        /// null, is ignored.
        /// </summary>
        private void DataContext_RequestClose()
        {
            try
            {
                if (Tag != null)
                {
                    if (Tag is Window)
                    {
                        ((Window)Tag).Close();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DataContext_RequestClose));
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox)
                {
                    TextBox textBox = (TextBox)sender;
                    // Every text box on this form gets the numeric keyboard with integer
                    // validation, whichever box received focus.
                    VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Integer);
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_GotFocus));
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Cast sender naar TextBox
                if (sender is TextBox textBox)
                {
                    // The Click and TextChanged handlers are added only once per clear button.
                    Keyboard.Focus(textBox);
                    // Toegangspad naar de knop in de ControlTemplate
                    var clearButton = textBox.Template.FindName("ClearButton", textBox) as Button;
                    // Both this handler and TextBox_Loaded record buttons in the same set, so
                    // whichever runs first wires the button and the other then skips it.
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) =>
                        {
                            textBox.Clear(); // Wis de tekst van de TextBox
                        };

                        // Zichtbaarheid van de knop aanpassen wanneer de tekst wijzigt
                        textBox.TextChanged += (s, args) =>
                        {
                            // Hides the button while the box is empty and shows it as soon as the
                            // box has text.
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_PreviewKeyDown));
            }
        }

        /// <summary>
        /// Runs the same clear-button wiring once the template has been applied, and also gives
        /// keyboard focus to the text box being loaded.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cast sender naar TextBox
                if (sender is TextBox textBox)
                {
                    Keyboard.Focus(textBox);
                    // Toegangspad naar de knop in de ControlTemplate
                    var clearButton = textBox.Template.FindName("ClearButton", textBox) as Button;
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) =>
                        {
                            textBox.Clear(); // Wis de tekst van de TextBox
                        };

                        // Zichtbaarheid van de knop aanpassen wanneer de tekst wijzigt
                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_Loaded));
            }
        }
    }
}
