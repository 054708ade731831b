/*
 * Runs a cash balance form: the constructor builds CashBalanceFormUserControlViewModel from aStart
 * and the optional balance row, and closes the Window held in Tag when the view model raises
 * RequestClose. Keypad buttons type their caption into the TextBox that last got focus, and the
 * back button deletes the character before its caret. Each TextBox's template ClearButton is wired
 * at most once, and the Border around a focused TextBox is highlighted. Unloaded detaches the
 * close handler, and Save runs the view model's OkCommand.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Club_BarTender_Wpf.ViewsModel;
using static Drabezo.TorveNo.DataLayer.DLPos;

namespace Club_BarTender_Wpf.Views
{
    public partial class CashBalanceFormUserControl : BaseUserControl
    {
        /// <summary>
        /// Set once in the constructor; Unloaded uses it to detach RequestClose and btnSave_Click
        /// uses it to run OkCommand.
        /// </summary>
        private CashBalanceFormUserControlViewModel dataContext = null;
        /// <summary>
        /// HashSet.Add returns false for a button already present, which is how TextBox_Loaded and
        /// TextBox_PreviewKeyDown share a single record of wired buttons.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        /// <summary>
        /// Set in TextBox_GotFocus and not cleared in TextBox_LostFocus, so keypad and back buttons
        /// keep editing the last focused TextBox after focus moves elsewhere.
        /// </summary>
        private TextBox _focusedTextBox = null;

        public CashBalanceFormUserControl(bool aStart, STBALANCERow aBalanceRow = null)
        {
            InitializeComponent();
            // aStart and aBalanceRow go to the view model unchanged; aBalanceRow stays null when
            // the caller omits it.
            dataContext = new CashBalanceFormUserControlViewModel(aStart, aBalanceRow);
            this.DataContext = dataContext;

            dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += CashBalanceFormUserControl_Unloaded;
        }

        private void CashBalanceFormUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleanup untuk memastikan events di-unsubscribe
                if (dataContext != null)
                {
                    dataContext.RequestClose -= DataContext_RequestClose;
                }
                // Only the constructor attaches these handlers, so once this runs they stay
                // detached for the life of this instance.
                this.Unloaded -= CashBalanceFormUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(CashBalanceFormUserControl_Unloaded));
            }
        }

        private void DataContext_RequestClose()
        {
            try
            {
                if (this.Tag != null)
                {
                    // Tag is expected to hold the host Window; when it is null or holds anything
                    // else, nothing is closed.
                    Window window = this.Tag as Window;
                    if (window != null)
                    {
                        window.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DataContext_RequestClose));
            }
        }

        private void CashBalanceFormUserControl_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // The focus call is queued at Input priority rather than run inline, so it takes
                // effect after the current Loaded processing has finished.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Focus sets logical focus and Keyboard.Focus sets keyboard focus; both are
                    // set so the first box receives typed keys.
                    FirstTextBox.Focus();
                    Keyboard.Focus(FirstTextBox);
                }), System.Windows.Threading.DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(CashBalanceFormUserControl_Loaded));
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox aTextBox = sender as TextBox;
                if (aTextBox != null)
                {
                    // Each TextBox takes keyboard focus as it loads, so the queued call in
                    // CashBalanceFormUserControl_Loaded is what leaves FirstTextBox focused.
                    Keyboard.Focus(aTextBox);
                    // Looks up the part named ClearButton in the TextBox template; a null Template
                    // or a part that is not a Button throws, and the catch block handles it.
                    var clearButton = (Button)aTextBox.Template.FindName("ClearButton", aTextBox);
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        // The Click and TextChanged handlers are added only once per clear
                        // button, also when a textbox loads more than once.
                        clearButton.Click += (s, args) => aTextBox.Clear();
                        aTextBox.TextChanged += (s, args) =>
                        {
                            // Empty text collapses the clear button and any text shows it; until
                            // the first change its visibility is whatever the template sets.
                            clearButton.Visibility = string.IsNullOrEmpty(aTextBox.Text)
                                ? Visibility.Collapsed
                                : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_Loaded));
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                TextBox aTextBox = sender as TextBox;
                if (aTextBox != null)
                {
                    // The key press moves keyboard focus to the TextBox that receives it.
                    Keyboard.Focus(aTextBox);
                    // This runs on every key press; a button already wired gets no more handlers.
                    var clearButton = (Button)aTextBox.Template.FindName("ClearButton", aTextBox);
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) => aTextBox.Clear();
                        aTextBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(aTextBox.Text)
                                ? Visibility.Collapsed
                                : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_PreviewKeyDown));
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;
                if (textBox != null)
                {
                    _focusedTextBox = textBox;

                    // The Border found by FindParent from the TextBox gets a 1-pixel gray edge in
                    // the light theme and a white edge otherwise.
                    var border = this.FindParent<Border>(textBox);
                    if (border != null)
                    {
                        border.BorderBrush = CurrentMainViewModel.IsLightTheme ? Brushes.Gray : Brushes.White;
                        border.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_GotFocus));
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;
                if (textBox != null)
                {
                    var border = this.FindParent<Border>(textBox);
                    if (border != null)
                    {
                        // The thickness stays 1 with a transparent brush, so the box keeps the
                        // same size whether or not it is focused.
                        border.BorderBrush = Brushes.Transparent;
                        border.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(TextBox_LostFocus));
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Keypad presses are ignored until some TextBox has had focus.
                if (_focusedTextBox == null) return;

                // The button's Content is the text inserted; a button with no content inserts
                // nothing.
                string buttonText = (sender as Button)?.Content?.ToString();
                if (string.IsNullOrEmpty(buttonText)) return;

                int caretIndex = _focusedTextBox.CaretIndex;

                // A TextBox already at MaxLength accepts no more input.
                if (_focusedTextBox.Text.Length >= _focusedTextBox.MaxLength)
                    return;

                // Example: Text "12", caret 1, button "5" gives "152" with the caret at 2.
                _focusedTextBox.Text = _focusedTextBox.Text.Insert(caretIndex, buttonText);
                _focusedTextBox.CaretIndex = caretIndex + buttonText.Length;

                // Untuk TextBox rata kanan, pastikan layout diperbarui dan cursor dipindahkan ke akhir
                if (_focusedTextBox.TextAlignment == TextAlignment.Right)
                {
                    _focusedTextBox.UpdateLayout();
                }

                // The caret then always moves to the end of the text, overriding the position set
                // above; in the example it ends at 3.
                _focusedTextBox.CaretIndex = _focusedTextBox.Text.Length;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(Button_Click));
            }
        }

        private void btnBack_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no target TextBox or an empty one there is nothing to delete.
                if (_focusedTextBox == null || _focusedTextBox.Text.Length == 0) return;

                int caretIndex = _focusedTextBox.CaretIndex;

                // A caret at 0 deletes nothing. Example: "152" with the caret at 2 removes index
                // 1, giving "12" with the caret at 1.
                if (caretIndex > 0)
                {
                    _focusedTextBox.Text = _focusedTextBox.Text.Remove(caretIndex - 1, 1);
                    _focusedTextBox.CaretIndex = caretIndex - 1;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btnBack_Click));
            }
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Executes OkCommand directly with a null parameter; CanExecute is not checked
                // here.
                dataContext.OkCommand.Execute(null);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btnSave_Click));
            }
        }
    }
}
