/*
 * Hosts a free-entry form for an amount and a note, built over a FreeFormUserControlViewModel that
 * each constructor creates from different inputs and registers with the on-screen keyboard as its
 * current view model. When the view model raises RequestClose, the window kept in Tag is closed,
 * and unloading drops that subscription. Text boxes get a clear button wired once per button.
 * Focus handlers pick the keyboard layout and validation type and outline the surrounding border.
 * When the note-focus flag is set, focusing the amount box sends the caret to the note instead.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using TextBox = System.Windows.Controls.TextBox;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for FreeFormUserControl.xaml
    /// </summary>
    public partial class FreeFormUserControl : BaseUserControl
    {
        #region [Prop]

        /// <summary>
        /// Same instance as DataContext, kept typed so the constructors and the Unloaded handler
        /// can reach RequestClose without a cast.
        /// </summary>
        private FreeFormUserControlViewModel dataContext;
        /// <summary>
        /// Clear buttons that already have their handlers. HashSet.Add returns false for a button
        /// already in the set, and that is what limits the wiring to one pass per button.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();

        /// <summary>
        /// Set only by the two constructors that take it; while true, focusing the amount box moves
        /// focus to the note box.
        /// </summary>
        private bool IsNoteFocuse;


        #endregion
        #region [Constractor]

        public FreeFormUserControl(String aDescription , Boolean aMoneyInForm=false , Boolean aMoneyOutForm = false )
        {
            InitializeComponent();
            
            dataContext = new FreeFormUserControlViewModel(aDescription, aMoneyInForm, aMoneyOutForm);
            // Each constructor repeats this setup: register the view model with the keyboard, bind
            // it, and subscribe RequestClose and Unloaded.
            VirtualKeyboard.CurrentViewModel = dataContext;
            this.DataContext = dataContext;
            this.dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += FreeFormUserControl_Unloaded;
        }

   
        public FreeFormUserControl(String aDescription,Decimal aAmount , PosItem aPosItem)
        {
            InitializeComponent();

            dataContext = new FreeFormUserControlViewModel(aDescription, aAmount, aPosItem);
            VirtualKeyboard.CurrentViewModel = dataContext;
            this.DataContext = dataContext;
            this.dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += FreeFormUserControl_Unloaded;
        }

        /// <summary>
        /// The note and item are passed to the view model, so the form opens with the note to
        /// edit in it.
        /// </summary>
        public FreeFormUserControl(String aDescription, String aNote, PosItem aPosItem)
        {
            InitializeComponent();

            dataContext = new FreeFormUserControlViewModel(aDescription, aNote, aPosItem);
            VirtualKeyboard.CurrentViewModel = dataContext;
            this.DataContext = dataContext;
            this.dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += FreeFormUserControl_Unloaded;
        }


        public FreeFormUserControl(PosTableItem aPosTableButton, Boolean isNoteFocuse)
        {
            InitializeComponent();

            dataContext = new FreeFormUserControlViewModel(aPosTableButton);
            VirtualKeyboard.CurrentViewModel = dataContext;
            this.DataContext = dataContext;
            // Only this constructor and the one with the optional flag set IsNoteFocuse; the
            // others leave it false.
            this.IsNoteFocuse = isNoteFocuse;
            this.dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += FreeFormUserControl_Unloaded;
        }
        public FreeFormUserControl(String aDescription, PosItem aPosItem, Boolean isNoteFocuse = false)
        {
            InitializeComponent();

            dataContext = new FreeFormUserControlViewModel(aDescription, aPosItem);
            VirtualKeyboard.CurrentViewModel = dataContext;
            this.DataContext = dataContext;
            this.IsNoteFocuse = isNoteFocuse;
            this.dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += FreeFormUserControl_Unloaded;
        }



        #endregion

        #region [Event]

        private void FreeFormUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext != null)
                {
                    // After unloading, RequestClose no longer closes the window, even if the
                    // control is loaded again, because only the constructors subscribe.
                    dataContext.RequestClose -= DataContext_RequestClose;
                }


                // Unsubscribe from handlers
                this.Unloaded -= FreeFormUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "FreeFormUserControl_Unloaded");
            }

        }


        private void DataContext_RequestClose()
        {
            try
            {
                // Tag is expected to hold the host window; when it is null or not a Window, the
                // request is ignored.
                if (this.Tag != null)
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
                HandleGeneralError(ex, "DataContext_RequestClose");
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {

                TextBox? textBox = sender as TextBox;
                if (textBox != null)
                {
                    Keyboard.Focus(textBox);
                    // ClearButton comes from the text box template. Its Click and TextChanged
                    // handlers are added only once per button.
                    Button?clearButton = textBox.Template.FindName("ClearButton", textBox) as Button;
                    // Example: the first load adds the button and attaches one Click and one
                    // TextChanged handler. Later loads or key presses find it already in the set
                    // and attach nothing, so one click clears the text once.
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) => textBox.Clear();
                        // Visibility is only updated on a text change, so until the first edit the
                        // button shows whatever the template sets.
                        textBox.TextChanged += (s, args) =>
                        clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_Loaded");
            }
        }

        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {

                var textBox = sender as TextBox;

                if (textBox != null)
                {
                    // The same wiring also runs on every key press, and adds nothing once the
                    // button is wired.
                    Keyboard.Focus(textBox);
                    Button? clearButton = textBox.Template.FindName("ClearButton", textBox) as Button;
                    if (clearButton != null && _wiredClearButtons.Add(clearButton))
                    {
                        clearButton.Click += (s, args) => textBox.Clear();
                        textBox.TextChanged += (s, args) =>
                        clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "TextBox_PreviewKeyDown");
            }
        }

        private void txtNote_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    // Routes the on-screen keyboard to this box with the alphabet layout and note
                    // validation before highlighting its border.
                    VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Alphabet, InputValidationType.Note);
                    var border = FindParent<Border>(textBox);
                    if (border != null)
                    {
                        // The outline is gray on the light theme and white on any other.
                        border.BorderBrush = CurrentMainViewModel.IsLightTheme ? System.Windows.Media.Brushes.Gray : System.Windows.Media.Brushes.White;
                        border.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "txtNote_GotFocus");
            }
        }

        private void txtAmount_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                
                if (textBox != null)
                {
                    // Because IsNoteFocuse is never cleared, this redirect happens on every focus
                    // of the amount box, not only the first.
                    if (IsNoteFocuse)
                    {
                        // The keyboard is first set up on the amount box with the alphabet layout
                        // and note validation, then the queued action moves focus to the note box.
                        VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Alphabet, InputValidationType.Note);
                        // Queued at Input priority so the move runs after this GotFocus handler
                        // returns, rather than during the focus change already in progress.
                        this.Dispatcher.BeginInvoke((Action)(() =>
                        {
                            Keyboard.ClearFocus();
                            txtNote.Focus();
                            Keyboard.Focus(txtNote);

                            // The caret goes to the end, so typing appends to the existing note; a
                            // 12-character note puts the caret at index 12.
                            txtNote.CaretIndex = txtNote.Text.Length;

                        }), System.Windows.Threading.DispatcherPriority.Input);
                    }
                    else
                    {
                        // Without the flag, the amount box gets the numeric layout and amount
                        // validation.
                        VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Amount);
                        var border = FindParent<Border>(textBox);
                        if (border != null)
                        {
                            border.BorderBrush = CurrentMainViewModel.IsLightTheme ? System.Windows.Media.Brushes.Gray : System.Windows.Media.Brushes.White;
                            border.BorderThickness = new Thickness(1);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "txtAmount_GotFocus");
            }
        }

        private void txtAmount_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox textBox = sender as TextBox;
                if (textBox != null)
                {
                    var border = FindParent<Border>(textBox);
                    if (border != null)
                    {
                        border.BorderBrush = System.Windows.Media.Brushes.Transparent;
                        // Thickness stays 1 in both states, so only the colour changes and the
                        // layout does not shift when focus moves.
                        border.BorderThickness = new Thickness(1);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "txtAmount_LostFocus");
            }
        }



        #endregion
    }
}
