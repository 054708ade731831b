/*
 * Lets the user add a subscription for a given member. The constructor builds a view model from
 * that member, binds it as DataContext, and closes the host window when the view model raises
 * RequestClose. The visits box holds whole numbers from 0 to 100000, kept there by three handlers.
 * Input filtering rejects non-digit text, the increment and decrement buttons step the parsed
 * value, and the text-changed handler clamps typed values. Each handler writes its result into
 * VisitsLeft as a string rather than into the box directly. Date changes and clicks on the
 * subscription label are passed on to the view model.
 */
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for AddSubscriptionForm.xaml
    /// </summary>
    public partial class AddSubscriptionForm : BaseUserControl
    {
        private AddSubscriptionFormViewModel dataContext;

        public AddSubscriptionForm(Member member)
        {
            InitializeComponent();
            // The field and DataContext hold the same instance, and it is set before the
            // subscription, so every later handler finds dataContext already assigned.
            DataContext = dataContext = new AddSubscriptionFormViewModel(member);
            dataContext.RequestClose += DataContext_RequestClose;
        }

        private void DataContext_RequestClose()
        {
            try
            {
                // Falls DataContext null ist, brechen wir früh ab
                if (dataContext == null) return;

                // Whoever opens this control stores the host Window in Tag. If Tag is empty or not
                // a Window, the request is ignored and nothing closes.
                if (Tag != null)
                {
                    Window window = this.Tag as Window;
                    if (window != null)
                    {
                        window.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                dataContext.HandleGeneralError(ex, nameof(DataContext_RequestClose));
            }
        }

        private void Increment_Click(object sender, RoutedEventArgs e)
        {
            int numericValue;
            // Steps from the text currently shown, not from VisitsLeft. Empty or non-numeric text
            // fails to parse and the click does nothing.
            bool successfulParsed = Int32.TryParse(NumericTextBox.Text, out numericValue);

            // Visits left darf maximal 100000 sein
            if (successfulParsed && numericValue < 100000)
            {
                // The bound test is strict, so 99999 becomes 100000, while 100000 stays unchanged.
                numericValue++;
                dataContext.VisitsLeft = numericValue.ToString();
            }
        }

        private void Decrement_Click(object sender, RoutedEventArgs e)
        {
            int numericValue;
            bool successfulParsed = Int32.TryParse(NumericTextBox.Text, out numericValue);

            // Stops at zero: 1 becomes 0, while 0 and negative values are left as they are.
            if (successfulParsed && numericValue > 0)
            {
                numericValue--;
                dataContext.VisitsLeft = numericValue.ToString();
            }
        }

        private void NumericTextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            int numericValue;
            // Setting Handled discards the typed text. A digit such as "7" parses and is accepted,
            // while letters, "-" or "." fail to parse and are dropped.
            e.Handled = !Int32.TryParse(e.Text, out numericValue);
        }

        private void DatePicker_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dataContext == null) return;
                // The view model recomputes the subscription from the newly selected date.
                dataContext.SetSub();
            }
            catch (Exception ex)
            {
                dataContext.HandleGeneralError(ex, nameof(DatePicker_SelectedDateChanged));
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // --> TextBlock_MouseLeftButtonDown
                if (dataContext == null) return;
                // <-- TextBlock_MouseLeftButtonDown
                dataContext.OpenSubscriptionFlyoutPopup = !dataContext.OpenSubscriptionFlyoutPopup;
            }
            catch (Exception ex)
            {
                dataContext.HandleGeneralError(ex, nameof(TextBlock_MouseLeftButtonDown));
            }
        }

        private void DatePicker_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // --> DatePicker_Loaded
                DatePicker lDatePicker = sender as DatePicker;
                // <-- DatePicker_Loaded

                if (lDatePicker != null)
                {
                    // PART_Popup is the named calendar popup inside the DatePicker template. If
                    // the template has no such part, FindName gives null and no handler is
                    // attached.
                    var template = lDatePicker.Template.FindName("PART_Popup", lDatePicker);
                    Popup popup = template as Popup;
                    if (popup != null)
                    {
                        // Hooks the whole form's PreviewMouseDown. A press anywhere outside both
                        // the open calendar popup and the picker closes the drop-down. The lambda
                        // captures this picker and its popup.
                        this.PreviewMouseDown += (s, args) =>
                        {
                            if (popup.IsOpen && !popup.IsMouseOver && !lDatePicker.IsMouseOver)
                            {
                                lDatePicker.IsDropDownOpen = false;
                            }
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DatePicker_Loaded));
            }
        }

        private void NumericTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (dataContext == null) return;
                TextBox lTextBox = sender as TextBox;

                int numericValue;
                // If parsing fails, for example on empty text, VisitsLeft is left unchanged.
                if (lTextBox != null && Int32.TryParse(lTextBox.Text, out numericValue))
                {
                    if (numericValue <= 100000)
                    {
                        dataContext.VisitsLeft = numericValue.ToString();
                    }
                    else
                    {
                        // Typed values above the limit are replaced by the limit: entering 250000
                        // sets VisitsLeft to "100000".
                        dataContext.VisitsLeft = "100000";
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(NumericTextBox_TextChanged));
            }
        }
    }
}
