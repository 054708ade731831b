/*
 * Shows a modal prompt window whose layout depends on the requested input type: a text or password
 * box, a date picker, OK/Cancel-only question, or a list of toggle buttons. The constructor builds
 * a MyDialogViewModel, makes it the binding context and hides or shows controls for that type.
 * Event handlers then filter typed text, track list selections in the view model's selecteditems
 * and pass calendar closing to the view model. The view model closes the window by raising
 * RequestClose, and the main window's overlay is shown while the dialog is active and hidden once
 * it closes.
 */
using ClubTablet.Helpers;
using ClubTablet.Utilities;
using ClubTablet.ViewModels;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for MyDialog.xaml
    /// </summary>
    public partial class MyDialog : Window
    {
        #region Properties

        /// <summary>
        /// The view model shared by bindings and every handler; handlers return early or use
        /// null-conditional calls when it is not yet set.
        /// </summary>
        private MyDialogViewModel dataContext;

        #endregion


        #region Constructor

        public MyDialog(string question, string title, string defaultValue = "", InputType inputType = InputType.Text, List<string> buttonitems = null, bool closeonleave = false)
        {
            InitializeComponent();
            Activated += (s, e) =>
            {
                dataContext.CurrentMainWindow?.ShowOverlay();
            };
            Closed += (s, e) =>
            {
                dataContext.CurrentMainWindow?.HideOverlay();
            };
            this.Loaded += PromptDialog_Loaded;
            Title = title;
            // The view model must exist before the input-type branches below, because they read
            // and write its _inputType.
            this.DataContext = this.dataContext = new MyDialogViewModel(question, title, defaultValue, inputType, buttonitems, closeonleave);
            this.dataContext.RequestClose += DataContext_RequestClose;
            Title = title;
            // A blank or whitespace default leaves the box empty; otherwise the caret goes to the
            // end so typing appends to the default.
            if (!string.IsNullOrWhiteSpace(defaultValue))
            {
                txtResponse.Text = defaultValue;
                txtResponse.CaretIndex = txtResponse.Text.Length;
            }
            dataContext._inputType = inputType;
            if (dataContext._inputType == InputType.Password)
            {
                txtResponse.Visibility = Visibility.Hidden;
            }
            else if (dataContext._inputType == InputType.Text || dataContext._inputType == InputType.Email)
            {
                txtPasswordResponse.Visibility = Visibility.Hidden;
            }
            else if (dataContext._inputType == InputType.Letter)
            {
                txtPasswordResponse.Visibility = Visibility.Hidden;
                // Letter, Numeric, Tel and GSM inputs are filtered on every change by
                // TxtResponse_TextChanged; Text and Email inputs are not.
                txtResponse.TextChanged += TxtResponse_TextChanged;
            }
            else if (dataContext._inputType == InputType.Numeric)
            {
                txtPasswordResponse.Visibility = Visibility.Hidden;
                txtResponse.TextChanged += TxtResponse_TextChanged;
            }
            else if (dataContext._inputType == InputType.Tel || dataContext._inputType == InputType.GSM)
            {
                txtPasswordResponse.Visibility = Visibility.Hidden;
                txtResponse.TextChanged += TxtResponse_TextChanged;
            }
            else if (dataContext._inputType == InputType.Date)
            {
                // DateTime.TryParse uses the current culture; an empty or unparsable default falls
                // back to today minus 30 years, e.g. a default of "" selects the same day thirty
                // years back.
                if (DateTime.TryParse(defaultValue, out DateTime date))
                {
                    txtDatePicker.SelectedDate = date;
                }
                else
                {
                    txtDatePicker.SelectedDate = DateTime.Now.AddYears(-30);
                }
                txtDatePicker.CalendarOpened += TxtDatePicker_CalendarOpened;

                txtPasswordResponse.Visibility = Visibility.Hidden;
                txtResponse.Visibility = Visibility.Hidden;
                viewDatePicker.Visibility = Visibility.Visible;
                
                // The picker's language follows the app language for EN, FR and NL only; any other
                // value keeps the picker's existing language.
                if(GlobalValues.GlobalLanguage == ClubTablet.Helpers.Language.EN)
                {
                    txtDatePicker.Language = XmlLanguage.GetLanguage(CultureInfo.GetCultureInfo("en").IetfLanguageTag);
                }
                else if (GlobalValues.GlobalLanguage == ClubTablet.Helpers.Language.FR)
                {
                    txtDatePicker.Language = XmlLanguage.GetLanguage(CultureInfo.GetCultureInfo("fr-BE").IetfLanguageTag);
                }
                else if (GlobalValues.GlobalLanguage == ClubTablet.Helpers.Language.NL)
                {
                    txtDatePicker.Language = XmlLanguage.GetLanguage(CultureInfo.GetCultureInfo("nl-BE").IetfLanguageTag);
                }
                txtDatePicker.CalendarClosed += TxtDatePicker_CalendarClosed;
                txtDatePicker.IsDropDownOpen = true;

            }
            else if (dataContext._inputType == InputType.OkNok)
            {
                txtQuestion.HorizontalAlignment = HorizontalAlignment.Center;
                txtPasswordResponse.Visibility = Visibility.Hidden;
                txtResponse.Visibility = Visibility.Hidden;
            }
            else if (dataContext._inputType == InputType.Ok)
            {
                // Same as OkNok but with Cancel hidden, leaving a single confirming button.
                txtQuestion.HorizontalAlignment = HorizontalAlignment.Center;
                txtPasswordResponse.Visibility = Visibility.Hidden;
                txtResponse.Visibility = Visibility.Hidden;
                btnCancel.Visibility = Visibility.Hidden;
            }
            else if (dataContext._inputType == InputType.List || dataContext._inputType == InputType.ListOneItem)
            {
                txtPasswordResponse.Visibility = Visibility.Hidden;
                txtResponse.Visibility = Visibility.Hidden;
                scrlButton.Visibility = Visibility.Visible;
                ButtonLayout.Visibility = Visibility.Visible;
                Style style = (Style)Application.Current.FindResource("TriggerStyle");
                // The list layout doubles the window height to make room for the scrollable button
                // area.
                this.Height = this.Height * 2;

                foreach (var buttonItem in buttonitems)
                {
                    var button = new Button
                    {
                        Content = buttonItem,
                        Margin = new Thickness(5),
                        Height = 40,
                        Width = 250,
                        Opacity = 1,
                        FontSize = 16,
                        FontWeight = FontWeights.Medium
                    };
                    // Resource references rather than fixed brushes let the buttons follow
                    // resource changes at run time.
                    button.SetResourceReference(Control.ForegroundProperty, "Foreground");
                    button.SetResourceReference(Control.BackgroundProperty, "ButtonBackground");
                    button.Style = style;
                    button.Click += Btn_Click;
                    ButtonLayout.Children.Add(button);
                }

            }

        }

        #endregion


        #region Events

        /// <summary>
        /// Replaces the text with a filtered copy and restores the caret position saved before
        /// filtering.
        /// </summary>
        private void TxtResponse_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if(dataContext == null)
                {
                    return;
                }

                if (dataContext._inputType == InputType.Numeric || dataContext._inputType == InputType.Tel || dataContext._inputType == InputType.GSM )
                {
                    int caretIndex = txtResponse.CaretIndex;
                    // Numeric, Tel and GSM keep digits only, e.g. "04-12 34" becomes "041234".
                    txtResponse.Text = new string(txtResponse.Text.Where(c => char.IsDigit(c)).ToArray());
                    txtResponse.CaretIndex = caretIndex;
                }
                else if (dataContext._inputType == InputType.Letter)
                {
                    int caretIndex = txtResponse.CaretIndex;
                    // Letter input only strips digits, so "ab1c!" becomes "abc!"; punctuation and
                    // spaces stay.
                    txtResponse.Text = new string(txtResponse.Text.Where(c => !char.IsDigit(c)).ToArray());
                    txtResponse.CaretIndex = caretIndex;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "TxtResponse_TextChanged");
            }
        }

        private void TxtDatePicker_CalendarClosed(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                {
                    return;
                }

                this.dataContext.TxtDatePicker_CalendarClosed(sender, e);
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "TxtDatePicker_CalendarClosed");
            }
        }

        /// <summary>
        /// Raised by the view model when it wants the dialog closed; closing fires Closed, which
        /// hides the main window overlay.
        /// </summary>
        private void DataContext_RequestClose()
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "DataContext_RequestClose");
            }
        }

        /// <summary>
        /// Toggles the clicked button: an unselected item is highlighted and added to
        /// selecteditems, a selected one is restored to the normal background and removed.
        /// </summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(dataContext == null)
                {
                    return;
                }
                var btn = (Button)sender;
                if (this.dataContext.selecteditems != null && !this.dataContext.selecteditems.Contains(btn.Content.ToString()))
                {
                    btn.SetResourceReference(Control.BackgroundProperty, "EnterKeyBackGround");
                    if (!dataContext.selecteditems.Contains(btn.Content.ToString()))
                    {
                        this.dataContext.selecteditems.Add(btn.Content.ToString());
                    }
                }
                else
                {
                    btn.SetResourceReference(Control.BackgroundProperty, "ButtonBackground");
                    this.dataContext.selecteditems.Remove(btn.Content.ToString());
                }

                // For single-choice lists every other selected button is reset and removed, e.g.
                // with {A} selected, clicking B leaves {B}; clicking the selected B again leaves
                // nothing selected.
                if (dataContext._inputType == InputType.ListOneItem)
                {
                    foreach (Button btnItem in ButtonLayout.Children)
                    {
                        if (btnItem != btn && dataContext.selecteditems.Contains(btnItem.Content.ToString()))
                        {
                            btnItem.Background = GlobalValues.ForeGround;
                            this.dataContext.selecteditems.Remove(btnItem.Content.ToString());
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "Btn_Click");
            }
        }

        /// <summary>
        /// Chooses the control to focus from the input type: the password box, the date picker, or
        /// the text box for every other type.
        /// </summary>
        private void PromptDialog_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                Task.Run(() =>
                {
                    Task.Delay(200);
                    if (dataContext._inputType == InputType.Password)
                    {
                        // The focus work runs inside Task.Run, so each control is reached through
                        // its Dispatcher because WPF controls may only be touched on their UI
                        // thread.
                        txtPasswordResponse.Dispatcher.Invoke(() => txtPasswordResponse.Focus());
                    }
                    else if (dataContext._inputType == InputType.Date)
                    {
                        txtDatePicker.Dispatcher.Invoke(() => txtDatePicker.Focus());
                    }
                    else
                    {
                        txtResponse.Dispatcher.Invoke(() => txtResponse.Focus());
                    }

                });


            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "PromptDialog_Loaded");
            }
        }

        /// <summary>
        /// When the Calendar opens, display the years, not the days.
        /// </summary>
        private void TxtDatePicker_CalendarOpened(object sender, RoutedEventArgs e)
        {
            try
            {
                DatePicker dp = (DatePicker)sender;
                // PART_Popup is the DatePicker template's drop-down; its child Calendar is
                // switched to Decade mode so years are shown first instead of days.
                Popup p = (Popup)dp.Template.FindName("PART_Popup", dp);
                System.Windows.Controls.Calendar cal = (System.Windows.Controls.Calendar)p.Child;
                cal.DisplayMode = CalendarMode.Decade;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "TxtDatePicker_CalendarOpened");
            }
        }

        #endregion

    }
}
