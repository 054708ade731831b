/*
 * Code-behind for a subscription reminder form built around a MemberSubscription. The same view
 * model is shared by the DataContext and the on-screen VirtualKeyboard, so keypad and keyboard
 * input both reach it. Numpad clicks append digits to Reminder, and Enter in the reminder box
 * calls Ok. Each text box's template ClearButton is wired once, from whichever of Loaded or
 * PreviewKeyDown runs first.
 */
using Club_BarTender_Wpf.ViewsModel.Tables;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Club_BarTender_Wpf.Views.Tables
{
    public partial class SubscriptionReminderUserControl : BaseUserControl
    {
        /// <summary>
        /// Records the clear buttons that already have handlers. HashSet.Add returns false for a
        /// button already present, which stops both wiring paths from attaching the Click and
        /// TextChanged handlers a second time.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        public SubscriptionReminderUserControl(MemberSubscription memberSubscription)
        {
            InitializeComponent();
            SubscriptionReminderUserControlViewModel viewModel = new SubscriptionReminderUserControlViewModel(memberSubscription);
            // The virtual keyboard gets the view model before the DataContext is set, so both
            // point at the same instance.
            VirtualKeyboard.CurrentViewModel = viewModel;
            this.DataContext = viewModel;
        }

        private SubscriptionReminderUserControlViewModel? viewModel
        {
            get
            {
                return this.DataContext as SubscriptionReminderUserControlViewModel;
            }
        }
        /// <summary>
        /// Appends the pressed button's Content text to Reminder. For example, pressing 1 and then
        /// 5 on an empty Reminder gives "15".
        /// </summary>
        private void NumpadButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (viewModel == null)
                    return;

                if (sender is Button toggleButton)
                {
                    viewModel.Reminder += toggleButton.Content.ToString();
                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(NumpadButton_Click));
            }
        }


        /// <summary>
        /// Enter in the reminder box confirms the form through the view model's Ok. Any exception,
        /// including a missing view model, goes to HandleGeneralError.
        /// </summary>
        private void ReminderTextBox_EnterKeyPressedChanged(object sender, System.EventArgs e)
        {
            try
            {
                viewModel.Ok();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(ReminderTextBox_EnterKeyPressedChanged));
            }
        }

        /// <summary>
        /// Focusing a text box points the virtual keyboard at it with a numeric layout and amount
        /// validation.
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    VirtualKeyboard.SetFocusedTextBox(textBox, Customs.KeyboardType.Numeric, Customs.InputValidationType.Amount);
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
                if (sender is TextBox textBox)
                {
                    // The clear button and text changes are wired only once per button.
                    Keyboard.Focus(textBox);

                    // The clear button is looked up by name inside the text box's control
                    // template. FindName yields null when the template has no element with that
                    // name.
                    Button? clearButton = (Button)textBox.Template.FindName("ClearButton", textBox);
                    // The handler is wired only when the button exists and the set did not already
                    // contain it.
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        // Clicking clear empties the text box, which raises TextChanged and then
                        // hides the button again.
                        clearButton.Click += (s, args) =>
                        {
                            textBox.Clear();
                        };

                        // Keeps the clear button visible only while there is text. For example, ""
                        // collapses it and "12" shows it.
                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ?
                                                    Visibility.Collapsed : Visibility.Visible;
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
        /// Same wiring as TextBox_PreviewKeyDown, but run when the box loads. It also gives the box
        /// keyboard focus at startup, and the shared set keeps the later key-down path from wiring
        /// the button again.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    Keyboard.Focus(textBox);

                    Button? clearButton = (Button)textBox.Template.FindName("ClearButton", textBox);
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) =>
                        {
                            textBox.Clear();
                        };

                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ?
                                                    Visibility.Collapsed : Visibility.Visible;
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
