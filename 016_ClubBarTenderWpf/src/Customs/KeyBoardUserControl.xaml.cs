/*
 * Provides an on-screen touch keyboard that edits whichever TextBox was last passed to
 * SetFocusedTextBox. The XAML stacks an alphabetic grid and a numeric grid, and KeyboardType
 * switches which one is visible. The constructor creates both Enter buttons and then builds both
 * grids in code. Every ordinary key is non-focusable and routes its click to a handler that edits
 * the target box's Text and caret, following the rules of ValidationType. The Enter keys send a
 * synthetic Return key to the target box and then run the confirm action of the object held in
 * CurrentViewModel, chosen by its type.
 */
using Microsoft.VisualBasic.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;


namespace Club_BarTender_Wpf.Customs
{
    public partial class KeyBoardUserControl : UserControl
    {
        /// <summary>
        /// Target of every key handler, set only through SetFocusedTextBox and kept until replaced.
        /// While it is null, the key, backspace, space and Enter handlers return without doing
        /// anything.
        /// </summary>
        private TextBox _focusedTextBox;
        /// <summary>
        /// Holds the caption inside the alphabetic grid's Enter button. OnEnterButtonTextChanged
        /// replaces it with a plain string when the property changes later.
        /// </summary>
        private TextBlock EnterButtonContent = new TextBlock();
        /// <summary>
        /// Enter key of the alphabetic grid, placed in row 4 across columns 7–9.
        /// </summary>
        private Button EnterButton;
        /// <summary>
        /// Enter key of the numeric grid, in the right half of the bottom row. Both Enter buttons
        /// call SaveButton_Click, and the dependency property callbacks update them together.
        /// </summary>
        private Button enterButton;
        /// <summary>
        /// Application instance, used for DecimalSeparator(). That value is both the numeric key's
        /// caption and the string Button_Click compares against, so the two always match.
        /// </summary>
        private App app = (App)System.Windows.Application.Current;
        #region Dependecy Property
        /// <summary>
        /// Caption of both Enter keys, with a default of "Enter". The layout methods read it once
        /// during construction; later changes reach the buttons only through
        /// OnEnterButtonTextChanged.
        /// </summary>
        public static readonly DependencyProperty EnterButtonTextProperty =
     DependencyProperty.Register(
         nameof(EnterButtonText),
         typeof(string),
         typeof(KeyBoardUserControl),
         new PropertyMetadata("Enter", OnEnterButtonTextChanged));

        public string EnterButtonText
        {
            get => (string)GetValue(EnterButtonTextProperty);
            set => SetValue(EnterButtonTextProperty, value);
        }

        private static void OnEnterButtonTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The null check ignores any change that arrives before the constructor has created
            // the buttons. EnterButton and enterButton are created together, so testing one covers
            // both.
            var control = d as KeyBoardUserControl;
            if (control != null && control.EnterButton != null)
            {
                // Assigning a string replaces the TextBlock that SetAlphabeticKeyboard put in the
                // alphabetic Enter key. A null new value becomes an empty caption, because
                // Convert.ToString(object) returns an empty string for null.
                control.EnterButton.Content = Convert.ToString(e.NewValue);
                control.enterButton.Content = Convert.ToString(e.NewValue);
            }
        }
        /// <summary>
        /// Enables or disables both Enter keys together. The constructor copies whatever value is
        /// current at that moment into both buttons.
        /// </summary>
        public static readonly DependencyProperty IsEnterButtonEnabledProperty =
    DependencyProperty.Register(
        nameof(IsEnterButtonEnabled),
        typeof(bool),
        typeof(KeyBoardUserControl),
        new PropertyMetadata(true, OnIsEnterButtonEnabledChanged));

        public bool IsEnterButtonEnabled
        {
            get => (bool)GetValue(IsEnterButtonEnabledProperty);
            set => SetValue(IsEnterButtonEnabledProperty, value);
        }

        private static void OnIsEnterButtonEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Same guard as the caption callback; the new flag is applied to both Enter keys.
            var control = d as KeyBoardUserControl;
            if (control != null && control.EnterButton != null)
            {
                control.EnterButton.IsEnabled = (bool)e.NewValue;
                control.enterButton.IsEnabled = (bool)e.NewValue;
            }
        }
        /// <summary>
        /// Object whose confirm action SaveButton_Click runs. The change callback mirrors each new
        /// value into the private currentViewModel field, which is what the handler actually reads.
        /// </summary>
        public static readonly DependencyProperty CurrentViewModelProperty =
    DependencyProperty.Register("CurrentViewModel", typeof(object), typeof(KeyBoardUserControl), new PropertyMetadata(null, OnCurrentViewModelChanged));

        public object CurrentViewModel
        {
            get => GetValue(CurrentViewModelProperty);
            set => SetValue(CurrentViewModelProperty, value);
        }

        private static void OnCurrentViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var control = d as KeyBoardUserControl;
            if (control != null)
            {
                control.currentViewModel = e.NewValue;
            }
        }
        # region Private Variables
        private object currentViewModel;
        /// <summary>
        /// Font size shared by every key and both Enter buttons. It also overwrites the fixed 18
        /// that CreateStyledButton sets first.
        /// </summary>
        private double fontSizeForButtons = 18;
        #endregion Private Variables
        #endregion Dependecy Property
        #region Constructor
        public KeyBoardUserControl()
        {
            // Must run first, because the KeyboardType setter and the layout methods below touch
            // the named grids AlphabeticKeyboard and NumericKeyboard from the XAML.
            InitializeComponent();
            // Both enter buttons are built before SetKeyboardLayout, because the layout methods
            // style them and add them to their grids.
            EnterButton = new Button
            {
                IsEnabled= IsEnterButtonEnabled,
                Focusable =false,
                FontSize= 12,
                FontWeight = FontWeights.Medium
            }; ;
            enterButton = new Button
            {
                IsEnabled = IsEnterButtonEnabled,
                Focusable = false,
                FontSize= 12,
                FontWeight = FontWeights.Medium
            }; ;
            // Assigning the property rather than the field runs its setter, so the alphabetic grid
            // starts visible and the numeric grid starts hidden.
            KeyboardType = KeyboardType.Alphabet;
            SetKeyboardLayout();
            
        }
        #endregion Constructor
        /// <summary>
        /// Called by the host when a text box should receive input. It stores the box as the
        /// target, switches layout through the KeyboardType setter and records the rules that
        /// Button_Click applies. Passing null leaves every key without effect.
        /// </summary>
        public void SetFocusedTextBox(TextBox textBox,KeyboardType keyboardType,InputValidationType validationType)
        {
            try
            {
                _focusedTextBox = textBox;
                KeyboardType = keyboardType;
                this.ValidationType = validationType;
            }
            catch (Exception ex)
            {

            }
        }
        #region Properties
        private KeyboardType _KeyboardType;
        /// <summary>
        /// The setter does more than store the value. Alphabet shows the alphabetic grid and hides
        /// the numeric one, and every other value does the reverse. Hidden, unlike Collapsed, keeps
        /// the invisible grid's layout space.
        /// </summary>
        public KeyboardType KeyboardType
        {
            get => _KeyboardType;
            set
            {
                _KeyboardType = value;
                if(value == KeyboardType.Alphabet)
                {
                    AlphabeticKeyboard.Visibility= Visibility.Visible;
                    NumericKeyboard.Visibility =Visibility.Hidden;
                }
                else
                {
                    AlphabeticKeyboard.Visibility = Visibility.Hidden;
                    NumericKeyboard.Visibility = Visibility.Visible;
                }
            }
        }
        private InputValidationType _ValidationType;
        /// <summary>
        /// Read by Button_Click on every key press. Quantity ignores the sign key and resets any
        /// text that is not a non-negative integer to "0". Only Amount accepts the decimal
        /// separator.
        /// </summary>
        public InputValidationType ValidationType
        {
            get => _ValidationType;
            set { _ValidationType = value; }
        }
        #endregion Properties
        #region Keyboard Set
        private void SetKeyboardLayout()
        {
            try
            {
                SetAlphabeticKeyboard();
                SetNumericKeyBoard();
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Lays out a 5×10 star-sized grid, so every cell scales with the control. Rows 0–2 take
        /// ten keys each from the array. Row 3 holds the numeric switch (columns 0–1), W to N
        /// (columns 2–7) and backspace (columns 8–9). Row 4 holds Space (columns 0–6) and Enter
        /// (columns 7–9). The letter rows follow an AZERTY order.
        /// </summary>
        private void SetAlphabeticKeyboard()
        {
            try
            {
                // Define the keyboard layout
                var keys = new string[][]
                {
                new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0"},
                new string[] { "A", "Z", "E", "R", "T", "Y", "U", "I", "O", "P" },
                new string[] { "Q", "S", "D", "F", "G", "H", "J", "K", "L", "M" },
                };
                // Clearing the children and definitions first lets the grid be rebuilt from an
                // empty state instead of stacking duplicate keys.
                AlphabeticKeyboard.Children.Clear();
                AlphabeticKeyboard.RowDefinitions.Clear();
                AlphabeticKeyboard.ColumnDefinitions.Clear();

                // Add row definitions
                for (int i = 0; i < 5; i++)
                {
                    var rowDefinition = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
                    AlphabeticKeyboard.RowDefinitions.Add(rowDefinition);
                }

                // Add column definitions
                for (int j = 0; j < 10; j++)
                {
                    var columnDefinition = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
                    AlphabeticKeyboard.ColumnDefinitions.Add(columnDefinition);
                }

                // Add buttons for the keys
                for (int row = 0; row < keys.Length; row++)
                {
                    for (int col = 0; col < keys[row].Length; col++)
                    {
                        // Each key's caption is also the text it inserts, since Button_Click reads
                        // the caption back from Content.
                        var button = CreateStyledButton1(keys[row][col], Button_Click);
                        Grid.SetRow(button, row);
                        Grid.SetColumn(button, col);
                        AlphabeticKeyboard.Children.Add(button);
                    }
                }
                // Its handler moves to the numeric layout. The numeric grid has no key that
                // switches back, so returning to letters takes a new SetFocusedTextBox call with
                // Alphabet.
                var numericSwitchButton = CreateStyledButton1("?123*", NumericSwitchButton_Click);

                Grid.SetRow(numericSwitchButton, 3);
                Grid.SetColumn(numericSwitchButton, 0);
                Grid.SetColumnSpan(numericSwitchButton, 2);
                AlphabeticKeyboard.Children.Add(numericSwitchButton);
                var keyRow4 = new[] { "W", "X", "C", "V", "B", "N" };
                for (int col = 0; col < keyRow4.Length; col++)
                {
                    var button = CreateStyledButton1(keyRow4[col], Button_Click);
                    Grid.SetRow(button, 3);
                    // Offset by 2 because the switch key fills columns 0 and 1, so W lands in
                    // column 2 and N in column 7.
                    Grid.SetColumn(button, col + 2);
                    AlphabeticKeyboard.Children.Add(button);
                }

                // Clear button (Spans 2 columns on the right)
                var clearButton = CreateStyledButton1("⌫", ClearButton_Click);
                Grid.SetRow(clearButton, 3);
                Grid.SetColumn(clearButton, 8);
                Grid.SetColumnSpan(clearButton, 2);
                AlphabeticKeyboard.Children.Add(clearButton);
                // Space uses SpaceButton_Click, which inserts at the caret whatever the
                // ValidationType is, unlike keys routed through Button_Click.
                var spaceButton = CreateStyledButton1("Space", SpaceButton_Click);
                Grid.SetRow(spaceButton, 4);
                Grid.SetColumn(spaceButton, 0);
                Grid.SetColumnSpan(spaceButton, 7);
                AlphabeticKeyboard.Children.Add(spaceButton);

                // Save button (Spans 3 columns)
                EnterButtonContent.Text = EnterButtonText;
                EnterButton.Content = EnterButtonContent;
                EnterButton.Focusable = true;
                EnterButton.FontWeight = FontWeights.Medium;
                EnterButton.FontSize = fontSizeForButtons;
                EnterButton.Foreground = Brushes.White;
                EnterButton.Margin = new Thickness(2);
                EnterButton.BorderThickness = new Thickness(0);
                EnterButton.Background =  new SolidColorBrush(Color.FromRgb(130, 60, 250));
                // Enter runs SaveButton_Click, which forwards a Return key to the target box and
                // then calls the view model's confirm action.
                EnterButton.Click += SaveButton_Click;

                Grid.SetRow(EnterButton, 4);
                Grid.SetColumn(EnterButton, 7);
                Grid.SetColumnSpan(EnterButton, 3);
                AlphabeticKeyboard.Children.Add(EnterButton);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Moves from Alphabet to Numeric, then re-applies the current target and validation
        /// through SetFocusedTextBox. When the layout is already numeric, only the re-apply happens
        /// and the layout stays as it is.
        /// </summary>
        private void NumericSwitchButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (KeyboardType == KeyboardType.Alphabet)
                {
                    KeyboardType = KeyboardType.Numeric;
                }
                SetFocusedTextBox(_focusedTextBox,KeyboardType,ValidationType);
            }
            catch (Exception ex)
            {
            }
        }
        /// <summary>
        /// Factory for the alphabetic grid's keys and for the backspace key in both grids. Stretch
        /// alignment lets each key fill its star-sized cell, and the padding gives it a minimum
        /// size.
        /// </summary>
        private Button CreateStyledButton1(string content, RoutedEventHandler clickHandler)
        {
            // The key is non-focusable so that tapping it leaves keyboard focus, and the caret, in
            // the text box being edited.
            var button = new Button
            {
                Content = content,
                FontWeight = FontWeights.Medium,
                BorderThickness = new Thickness(0),
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Focusable = false,
                BorderBrush = Brushes.Transparent // Remove blue focus outline
            };

            // The hover handlers assign BorderBrush a fixed transparent value. After the pointer
            // first enters the key, that value replaces the theme resource reference set below.
            button.MouseEnter += (s, e) =>
            {
                button.BorderBrush = Brushes.Transparent; // Removes Blue outline
                button.Cursor = Cursors.Hand;
            };

            button.MouseLeave += (s, e) =>
            {
                button.BorderBrush = Brushes.Transparent; // Removes Blue outline
                button.Cursor = Cursors.Arrow;
            };

            button.Margin = new Thickness(2);
            button.Padding = new Thickness(20, 12, 20, 12);
            button.FontWeight = FontWeights.Medium;
            button.FontSize = fontSizeForButtons;
            //Apply Theme Binding
            button.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
            // Together with the reference above, these replace the white foreground and
            // transparent border set earlier. The key colors then follow whichever
            // KeyBoardForeGround, KeyBoardBackGround and KeyBoardBorderBrush resources are in
            // scope, and update when those resources change.
            button.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
            button.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
            // The caller decides the behavior: letter and digit keys pass Button_Click, and the
            // other keys pass their own handler.
            button.Click += clickHandler;
            return button;
        }
        private Button CreateIconButton1(string imagePath, RoutedEventHandler clickHandler)
        {
            var button = new Button
            {
                Margin = new Thickness(3),
                Padding = new Thickness(5),
                Background = new SolidColorBrush(Color.FromRgb(30, 30, 30)), // Dark Gray
                BorderThickness = new Thickness(1),
                HorizontalAlignment = System.Windows.HorizontalAlignment.Stretch, // Full width
                VerticalAlignment = System.Windows.VerticalAlignment.Stretch // Full height
            };

            var image = new Image
            {
                Source = new BitmapImage(new Uri(imagePath, UriKind.Relative)),
                Width = 24,
                Height = 24,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            button.Content = image;
            button.Click += clickHandler;
            return button;
        }
        /// <summary>
        /// Lays out a 5×3 star-sized grid. Rows 0–3 hold the digits, the sign key and the decimal
        /// separator. Row 4 holds a two-cell UniformGrid with backspace on the left and Enter on
        /// the right.
        /// </summary>
        private void SetNumericKeyBoard()
        {
            try
            {
                // Define the keyboard layout
                var keys = new string[][]
               {
                new string[] { "1","2","3" },
                new string[] { "4","5","6" },
                new string[] { "7","8","9" },
                new string[]{ "+/-", "0",app.DecimalSeparator()}
               };
                NumericKeyboard.Children.Clear();
                NumericKeyboard.RowDefinitions.Clear();
                NumericKeyboard.ColumnDefinitions.Clear();

                // Add row definitions (Make all rows equal)
                for (int i = 0; i < 5; i++)
                {
                    NumericKeyboard.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                }

                // Add column definitions (Make all columns equal)
                for (int i = 0; i < 3; i++)
                {
                    NumericKeyboard.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }

                // Add numeric buttons
                for (int row = 0; row < keys.Length; row++)
                {
                    for (int col = 0; col < keys[row].Length; col++)
                    {


                        // Digit keys use CreateStyledButton, which fixes each key at 75×45 instead
                        // of stretching it to its cell.
                        var button = CreateStyledButton(keys[row][col], Button_Click);
                        Grid.SetRow(button, row);
                        Grid.SetColumn(button, col);
                        NumericKeyboard.Children.Add(button);

                    }
                }

                // The UniformGrid spans all three columns and splits the bottom row into two equal
                // halves, independent of the columns above.
                var backspaceContainer = new UniformGrid { Columns = 2, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                Grid.SetRow(backspaceContainer, 4);
                Grid.SetColumnSpan(backspaceContainer, 3);
                NumericKeyboard.Children.Add(backspaceContainer);

                // Create Backspace Button
                var backspaceButton = CreateStyledButton1("⌫", ClearButton_Click);
                // Backspace reuses the alphabetic key factory and the same ClearButton_Click
                // handler.
                backspaceContainer.Children.Add(backspaceButton);

                // The numeric Enter caption is a plain string, unlike the TextBlock in the
                // alphabetic Enter key. Its height of 45 matches the digit keys.
                enterButton.Content = EnterButtonText;
                enterButton.Focusable = true;
                enterButton.FontWeight = FontWeights.Medium;
                enterButton.FontSize = fontSizeForButtons;
                enterButton.Foreground = Brushes.White;
                enterButton.Height = 45;
                enterButton.Margin = new Thickness(2);
                enterButton.BorderThickness = new Thickness(0);
                enterButton.Background = new SolidColorBrush(Color.FromRgb(130, 60, 250));
                enterButton.Click += SaveButton_Click;
                backspaceContainer.Children.Add(enterButton);
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Helper method to create a styled button
        /// </summary>
        private Button CreateStyledButton(string content, RoutedEventHandler clickHandler)
        {
            // The fixed Height and Width take precedence over the Stretch alignments, so each
            // digit key stays 75×45 and is centered when its cell is larger.
            var button = new Button
            {
                Content = content,
                FontSize = 18,
                Focusable = false,
                FontWeight = FontWeights.Medium,
                BorderThickness = new Thickness(0),
                Foreground = Brushes.White, 
                HorizontalAlignment = HorizontalAlignment.Stretch, // Ensures even spacing
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center, // Centers text
                VerticalContentAlignment = VerticalAlignment.Center, // Centers text
                Height = 45,
                Width = 75,
                Margin = new Thickness(2),
            };

            button.FontWeight = FontWeights.Medium;
            // Overwrites the FontSize of 18 set above with the shared fontSizeForButtons value.
            button.FontSize = fontSizeForButtons;
            //Apply Theme Binding
            button.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
            button.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
            button.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
            button.Click += clickHandler;
            return button;
        }
        /// <summary>
        /// Helper method to create an icon-based button
        /// </summary>
        private Button CreateIconButton(string imagePath, RoutedEventHandler clickHandler)
        {
            var button = new Button
            {
                Width = double.NaN,
                Height = double.NaN,
                BorderThickness = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch, // Ensures full width
                VerticalAlignment = VerticalAlignment.Stretch,   // Ensures full height
                HorizontalContentAlignment = HorizontalAlignment.Center, // Centers text
                VerticalContentAlignment = VerticalAlignment.Center, // Centers text
                Focusable = false,
                Margin = new Thickness(2),
                FontWeight = FontWeights.Medium,
                FontSize = fontSizeForButtons
            };
            //Apply Theme Binding
            button.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
            button.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
            button.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
            // Create an Image control
            var image = new Image
            {
                Source = new BitmapImage(new Uri(imagePath, UriKind.Relative)),
                Width = 24,
                Height = 24,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            button.Content = image; // Set button content to the image
            button.Click += clickHandler;
            return button;
        }
        #endregion Keyboard Set
        private void KeyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is Button button)
                {
                    string key = button.Content.ToString();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Does nothing unless a target box is set. It first raises a synthetic KeyDown for
        /// Key.Return on the box so that Enter handlers attached to it run, and then calls the
        /// confirm action of the current view model. The type checks run in order and the first
        /// match wins; an object of any other type gets only the Return key.
        /// </summary>
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(_focusedTextBox is not null)
                {
                    _focusedTextBox.RaiseEvent(
                       new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Return)
                       {
                           RoutedEvent = KeyDownEvent
                       });

                    if (currentViewModel is not null)
                    {
                        if (currentViewModel is Club_BarTender_Wpf.ViewsModel.CouponFormUserControlViewModel couponFormUserControlViewModel)
                        {
                            couponFormUserControlViewModel.OkCommand.Execute(null);
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.CouponUseFormUserControlViewModel couponUseFormUserControlViewModel)
                        {
                            couponUseFormUserControlViewModel.PrimaryButtonCommand.Execute(null);
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.FreeFormUserControlViewModel freeFormUserControlViewModel)
                        {
                            freeFormUserControlViewModel.PrimaryButtonCommand.Execute(null);
                        }
                        else if (currentViewModel is Button button)
                        {
                            // When CurrentViewModel holds a Button, its Click event is raised
                            // directly, so the button's Click handlers run.
                            button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.CashBalanceFormUserControlViewModel cashBalanceFormUserControlViewModel)
                        {
                            cashBalanceFormUserControlViewModel.OkCommand.Execute(null);
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.CreditFormUserControlViewModel creditFormUserControlViewModel)
                        {
                            creditFormUserControlViewModel.OkCommand.Execute(null);
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.AddStockUserControlViewModel addStockUserControlViewModel)
                        {
                            addStockUserControlViewModel.OkCommand.Execute(null);
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.Tables.SubscriptionReminderUserControlViewModel subscriptionReminderUserControlViewModel)
                        {
                            subscriptionReminderUserControlViewModel.OkCommand.Execute(null);
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.EditQuantityFormViewModel editQuantityFormViewModel)
                        {
                            // This type, the article editor and the member editor below are
                            // confirmed by calling a method rather than executing a command.
                            editQuantityFormViewModel.UpdateSelectedItemQuantity();
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.EditArticleUserControlViewModel editarticleFormViewModel)
                        {
                            editarticleFormViewModel.Save();
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.GuestFormUserControlViewModel guestFormUserControlViewModel)
                        {
                            guestFormUserControlViewModel.OKCommand.Execute(null);
                        }
                        else if (currentViewModel is Club_BarTender_Wpf.ViewsModel.EditMemberInfoUserControlViewModel EditMemberInfoUserControlViewModel)
                        {
                            EditMemberInfoUserControlViewModel.UpdateMember();
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Handles every character key of both grids except backspace. It returns early when there
        /// is no target, no caption, or the text has reached a non-zero MaxLength, which blocks
        /// even the sign and separator keys. Otherwise it applies the key according to
        /// ValidationType and finally leaves the caret at the end of the text.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_focusedTextBox == null) return;

                string buttonContent = (sender as Button)?.Content?.ToString();
                if (string.IsNullOrEmpty(buttonContent)) return;

                // Prevent exceeding MaxLength
                if (_focusedTextBox.MaxLength > 0 && _focusedTextBox.Text.Length >= _focusedTextBox.MaxLength) return;

                // The caret is captured before any edit, so the insert below uses the position the
                // user left it at.
                int cursorPosition = _focusedTextBox.CaretIndex;

                // Sign toggle, ignored for Quantity: "-5" becomes "5", "5" becomes "-5", and empty
                // text stays empty.
                if (buttonContent == "+/-")
                {
                    if (ValidationType != InputValidationType.Quantity)
                    {
                        if (_focusedTextBox.Text.StartsWith("-"))
                            _focusedTextBox.Text = _focusedTextBox.Text.Substring(1);
                        else if (!string.IsNullOrEmpty(_focusedTextBox.Text))
                            _focusedTextBox.Text = "-" + _focusedTextBox.Text;
                    }
                }
                else if (buttonContent == app.DecimalSeparator()) // Allow decimal separator for amount only
                {
                    // Appends at the end rather than at the caret, and only once. With Amount,
                    // "12" gains the separator and a second press changes nothing. Every other
                    // validation type ignores this key.
                    if (ValidationType == InputValidationType.Amount && !_focusedTextBox.Text.Contains(app.DecimalSeparator()))
                    {
                        _focusedTextBox.Text += app.DecimalSeparator();
                    }
                }
                else if (buttonContent == "Space")
                {
                    if (ValidationType == InputValidationType.Note) // Allow spaces only in Note
                    {
                        _focusedTextBox.Text += " ";
                    }
                }
                else
                {
                    // Insert character at current cursor position
                    _focusedTextBox.Text = _focusedTextBox.Text.Insert(cursorPosition, buttonContent);
                    // Any other key is inserted at the caret. For example, caret 1 in "13" with
                    // key "2" gives "123" with caret 2, though the last line of the method then
                    // moves the caret to the end.
                    _focusedTextBox.CaretIndex = cursorPosition + buttonContent.Length;
                }

                // Enforce Quantity: No decimals, no negatives
                if (ValidationType == InputValidationType.Quantity)
                {
                    // Runs after every key. "12" plus "A" gives "12A", which fails TryParse and
                    // becomes "0". A value beyond the int range, such as "9999999999", also fails,
                    // and an empty box becomes "0" after a separator press.
                    if (!int.TryParse(_focusedTextBox.Text, out int qty) || qty < 0)
                    {
                        _focusedTextBox.Text = "0"; // Default safe value
                    }
                }
                // For right-aligned boxes the layout is refreshed before the caret moves, so the
                // caret is placed against the updated text.
                if (_focusedTextBox.TextAlignment == System.Windows.TextAlignment.Right)
                {
                    _focusedTextBox.UpdateLayout();
                }
                // Ensure cursor remains at the end AFTER alignment update
                _focusedTextBox.CaretIndex = _focusedTextBox.Text.Length;

            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Backspace for both grids. It deletes the character before the caret and moves the caret
        /// back one, so "abc" with caret 2 becomes "ac" with caret 1. With the caret at 0 nothing
        /// is removed. No ValidationType rule is re-applied, so Quantity text can become empty.
        /// </summary>
        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_focusedTextBox == null||_focusedTextBox.Text.Length==0) return;
                int cursorPosition = _focusedTextBox.CaretIndex;
                if (cursorPosition > 0)
                {
                    _focusedTextBox.Text = _focusedTextBox.Text.Remove(cursorPosition - 1, 1);
                    _focusedTextBox.CaretIndex = cursorPosition - 1;
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Inserts a space at the caret for the alphabetic Space key, regardless of ValidationType
        /// and without the MaxLength check that Button_Click applies.
        /// </summary>
        private void SpaceButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_focusedTextBox == null) return;
                int cursorPosition = _focusedTextBox.CaretIndex;
                _focusedTextBox.Text = _focusedTextBox.Text.Insert(cursorPosition, " ");
                _focusedTextBox.CaretIndex = cursorPosition + 1;
            }
            catch (Exception ex)
            {
            }
        }
    }
}
