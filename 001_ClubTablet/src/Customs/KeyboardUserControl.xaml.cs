/*
 * Provides an on-screen touch keyboard that edits whichever TextBox it was last handed, with an
 * alphabetic grid and a numeric pad both built in code, plus a small window that plays an animated
 * loading GIF. The constructor builds both layouts once, and SetFocusedTextBox then picks the
 * target box, which layout is visible and the validation rule the keys obey. Key presses go
 * through Button_Click, ClearButton_Click or SpaceButton_Click, which change the box's Text and
 * CaretIndex directly. Either enter key raises a synthetic Return KeyDown on the box. Each layout
 * has its own enter Button, and the dependency property callbacks keep the two in step.
 */
using ClubTablet.Utilities;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ClubTablet.Customs
{
    public partial class KeyBoardUserControl : UserControl
    {
        #region Fields

        /// <summary>
        /// The box that every key edits; each handler returns early while it is null, so keys do
        /// nothing until SetFocusedTextBox has run.
        /// </summary>
        private TextBox _focusedTextBox;
        /// <summary>
        /// Enter key of the alphabetic layout, whose content is normally the EnterButtonContent
        /// TextBlock.
        /// </summary>
        private Button EnterButton;
        /// <summary>
        /// Enter key of the numeric pad, a second instance because a WPF element can sit in only
        /// one parent panel.
        /// </summary>
        private Button enterButton;
        /// <summary>
        /// Mirror of the CurrentViewModel dependency property, written only by its change callback.
        /// </summary>
        Object currentViewModel;
        /// <summary>
        /// Font size applied to every key button and both enter keys.
        /// </summary>
        private double fontSizeForButtons = 18;
        /// <summary>
        /// Reused on every alphabetic rebuild, so the enter key text is refreshed from
        /// EnterButtonText each time the layout is rebuilt.
        /// </summary>
        private TextBlock EnterButtonContent = new TextBlock();
        private KeyboardType _KeyboardType;

        private bool _ShowEnterButton;
        private bool _IsEnterButtonBackgroundPrimary = true;
        private InputValidationType _ValidationType;


        /// <summary>
        /// Used to get the decimal separator, both for the numeric key label and for the comparison
        /// in Button_Click.
        /// </summary>
        private App app = (App)Application.Current;
        #endregion

        #region Dependency Properties
        // EnterButtonText Dependency Property
        public static readonly DependencyProperty EnterButtonTextProperty =
            DependencyProperty.Register(
                "EnterButtonText",
                typeof(string),
                typeof(KeyBoardUserControl),
                new PropertyMetadata("Enter", OnEnterButtonTextChanged));

        /// <summary>
        /// The guard only checks EnterButton, and both enter buttons are created together in the
        /// constructor. On the alphabetic key the plain string replaces the TextBlock content until
        /// SetAlphabeticKeyboard runs again and puts EnterButtonContent back.
        /// </summary>
        private static void OnEnterButtonTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is KeyBoardUserControl control && control.EnterButton != null)
            {
                control.EnterButton.Content = Convert.ToString(e.NewValue);
                control.enterButton.Content = Convert.ToString(e.NewValue);
            }
        }

        public string EnterButtonText
        {
            get { return (string)GetValue(EnterButtonTextProperty); }
            set { SetValue(EnterButtonTextProperty, value); }
        }

        // IsEnterButtonEnabled Dependency Property
        public static readonly DependencyProperty IsEnterButtonEnabledProperty =
            DependencyProperty.Register(
                "IsEnterButtonEnabled",
                typeof(bool),
                typeof(KeyBoardUserControl),
                new PropertyMetadata(true, OnIsEnterButtonEnabledChanged));

        /// <summary>
        /// Keeps both enter keys enabled or disabled together; changes that arrive before the
        /// constructor has created the buttons are skipped by the guard.
        /// </summary>
        private static void OnIsEnterButtonEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is KeyBoardUserControl control && control.EnterButton != null)
            {
                control.EnterButton.IsEnabled = (bool)e.NewValue;
                control.enterButton.IsEnabled = (bool)e.NewValue;
            }
        }

        public bool IsEnterButtonEnabled
        {
            get { return (bool)GetValue(IsEnterButtonEnabledProperty); }
            set { SetValue(IsEnterButtonEnabledProperty, value); }
        }

        public static readonly DependencyProperty CurrentViewModelProperty =
        DependencyProperty.Register(
            "CurrentViewModel",
            typeof(object),
            typeof(KeyBoardUserControl),
            new PropertyMetadata(null, OnCurrentViewModelChanged));

        /// <summary>
        /// Only copies the new value into the field; nothing else in the control reacts to it.
        /// </summary>
        private static void OnCurrentViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is KeyBoardUserControl control)
            {
                control.currentViewModel = e.NewValue;
            }
        }

        public object CurrentViewModel
        {
            get => GetValue(CurrentViewModelProperty);
            set => SetValue(CurrentViewModelProperty, value);
        }
        #endregion


        #region Constructor
        /// <summary>
        /// Order matters: the enter buttons must exist before KeyboardType and SetKeyboardLayout
        /// touch them, and InitializeComponent must run first so the named grids are not null.
        /// </summary>
        public KeyBoardUserControl()
        {
            InitializeComponent();
            // IsEnabled reads the property's default of true here, because no binding has been
            // applied yet.
            EnterButton = new Button
            {
                Foreground = Brushes.White,
                IsEnabled = IsEnterButtonEnabled,
                Focusable = false,
                FontSize = 12,
                FontWeight = FontWeights.Medium,
            };
            enterButton = new Button
            {
                Foreground = Brushes.White,
                IsEnabled = IsEnterButtonEnabled,
                Focusable = false,
                FontSize = 12,
                FontWeight = FontWeights.Medium,
            };
            // Assigning this toggles which of the two grids is visible; SetKeyboardLayout then
            // fills both grids.
            KeyboardType = KeyboardType.Alphabet; // Default keyboard
            SetKeyboardLayout();
        }

        /// <summary>
        /// Only stores the target box and switches the layout and rule; the box's existing Text is
        /// kept, and its current caret is where the next inserted key lands.
        /// </summary>
        public void SetFocusedTextBox(TextBox textBox, KeyboardType keyboardType, InputValidationType validationType, bool showOkButton = false)
        {
            try
            {
                _focusedTextBox = textBox;

                KeyboardType = keyboardType;
                ValidationType = validationType;
            }
            catch (Exception ex)
            {

            }
        }




        public KeyboardType KeyboardType
        {
            get { return _KeyboardType; }
            set
            {
                _KeyboardType = value;
                // Any value other than Alphabet shows the numeric pad.
                if (value == KeyboardType.Alphabet)
                {
                    AlphabeticKeyboard.Visibility = Visibility.Visible;
                    NumericKeyboard.Visibility = Visibility.Collapsed;

                }
                else
                {
                    AlphabeticKeyboard.Visibility = Visibility.Collapsed;
                    NumericKeyboard.Visibility = Visibility.Visible;

                }
            }
        }


        /// <summary>
        /// Read while the alphabetic layout is built; changing it rebuilds that layout so the
        /// enter key and space key follow the new value.
        /// </summary>
        public bool ShowEnterButton
        {
            get { return _ShowEnterButton; }
            set
            {
                _ShowEnterButton = value;
                // The rebuild clears the grid's children first, so EnterButton is detached and
                // added back rather than added to the grid a second time.
                SetAlphabeticKeyboard();
            }
        }
        public bool IsEnterButtonBackgroundPrimary
        {
            get { return _IsEnterButtonBackgroundPrimary; }
            set
            {
                _IsEnterButtonBackgroundPrimary = value;

                // With true, the brush is read once, so later changes to that resource are not
                // picked up. With false, a resource reference tracks the resource. The backing
                // field starts true without this setter running, so this property assigns no
                // background until it is set.
                if (value == true)
                {
                    EnterButton.Background = (Brush)Application.Current.Resources["EnterKeyBackGround"];
                    enterButton.Background = (Brush)Application.Current.Resources["EnterKeyBackGround"];
                }
                else
                {
                    EnterButton.SetResourceReference(Button.BackgroundProperty, "KeyBoardBackGround");
                    enterButton.SetResourceReference(Button.BackgroundProperty, "KeyBoardBackGround");
                }
            }
        }

        /// <summary>
        /// Read on every key press by Button_Click, so changing it takes effect from the next tap.
        /// </summary>
        public InputValidationType ValidationType
        {
            get { return _ValidationType; }
            set
            {
                _ValidationType = value;
            }
        }

        #endregion

        #region Keyboard Setup Methods

        /// <summary>
        /// Both layouts are built into separate grids; only visibility decides which one is shown.
        /// </summary>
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

        private void SetAlphabeticKeyboard()
        {
            try
            {
                // Three full rows fill columns 0 to 9 of grid rows 0 to 2.
                var keyRows = new string[][]
                {
                    new string[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
                    new string[] { "A", "Z", "E", "R", "T", "Y", "U", "I", "O", "P" },
                    new string[] { "Q", "S", "D", "F", "G", "H", "J", "K", "L", "M" },
                    };

                // Clearing first makes repeated calls, such as those from ShowEnterButton, replace
                // the layout instead of stacking keys on top of each other.
                AlphabeticKeyboard.Children.Clear();
                AlphabeticKeyboard.RowDefinitions.Clear();
                AlphabeticKeyboard.ColumnDefinitions.Clear();

                // Add row and column definitions for proper grid layout
                for (int row = 0; row < 5; row++) // Total rows = 5
                {
                    // Five equal rows: three full letter and digit rows, the shifted letter row,
                    // and the space and enter row.
                    var rowDef = new RowDefinition { Height = new GridLength(1, GridUnitType.Star) };
                    AlphabeticKeyboard.RowDefinitions.Add(rowDef);
                }

                // Ten equal columns, sized to the widest row.
                for (int col = 0; col < 10; col++) // Max columns = 10
                {
                    var colDef = new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) };
                    AlphabeticKeyboard.ColumnDefinitions.Add(colDef);
                }

                // Add keys to the grid
                for (int row = 0; row < keyRows.Length; row++)
                {
                    for (int col = 0; col < keyRows[row].Length; col++)
                    {
                        // Every letter and digit key goes to Button_Click, which applies the
                        // validation rules.
                        var button = CreateAlphabeticKeyButton(keyRows[row][col], Button_Click);
                        Grid.SetRow(button, row);
                        Grid.SetColumn(button, col);
                        AlphabeticKeyboard.Children.Add(button);
                    }
                }

                // Second-to-last row, shifted by one column
                var secondToLastRow = new string[] { "W", "X", "C", "V", "B", "N" };
                for (int col = 0; col < secondToLastRow.Length; col++)
                {
                    var button = CreateAlphabeticKeyButton(secondToLastRow[col], Button_Click);
                    Grid.SetRow(button, 3);
                    // The col + 1 shift puts W in column 1 and N in column 6, leaving column 0 of
                    // row 3 empty.
                    Grid.SetColumn(button, col + 1);
                    AlphabeticKeyboard.Children.Add(button);
                }


                // Clear button at the end of the second-to-last row
                var clearButton = CreateAlphabeticKeyButton("⌫", ClearButton_Click);
                // Backspace covers columns 7 and 8, so column 9 of row 3 stays empty.
                Grid.SetRow(clearButton, 3);
                Grid.SetColumn(clearButton, 7);
                Grid.SetColumnSpan(clearButton, 2);
                AlphabeticKeyboard.Children.Add(clearButton);

                // Last row with space, enter
                var spaceButton = CreateAlphabeticKeyButton("Space", SpaceButton_Click);
                Grid.SetRow(spaceButton, 4);
                Grid.SetColumn(spaceButton, 0);
                // Without an enter key, space takes all ten columns; with one, space takes columns
                // 0 to 6 and leaves columns 7 to 9 for EnterButton.
                if (ShowEnterButton == false)
                {
                    Grid.SetColumnSpan(spaceButton, 10); // Spans across last row
                }
                else
                {
                    Grid.SetColumnSpan(spaceButton, 7);

                }
                AlphabeticKeyboard.Children.Add(spaceButton);


                // The text is read again from the dependency property on each rebuild.
                EnterButtonContent.Text = EnterButtonText;
                EnterButton.Content = EnterButtonContent;
                EnterButton.Focusable = true;
                EnterButton.FontWeight = FontWeights.Medium;
                EnterButton.FontSize = fontSizeForButtons;
                Foreground = Brushes.White;
                EnterButton.Margin = new Thickness(2);  // Optional: Add margin for buttons
                EnterButton.BorderThickness = new Thickness(0);
                // Handler is detached first, so rebuilding the layout keeps a single Enter per tap.
                EnterButton.Click -= SaveButton_Click;
                EnterButton.Click += SaveButton_Click;
                // The key is always added to the grid, and its visibility follows ShowEnterButton.
                EnterButton.Visibility = ShowEnterButton ? Visibility.Visible : Visibility.Collapsed;
                Grid.SetRow(EnterButton, 4);
                Grid.SetColumn(EnterButton, 7);
                // Columns 7 to 9 of the last row, the part that space leaves free when
                // ShowEnterButton is true.
                Grid.SetColumnSpan(EnterButton, 3);
                AlphabeticKeyboard.Children.Add(EnterButton);

            }
            catch (Exception ex)
            {
            }
        }


        private void NumericSwitchButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only switches from alphabetic to numeric; a numeric keyboard stays numeric.
                if (KeyboardType == KeyboardType.Alphabet)
                {
                    KeyboardType = KeyboardType.Numeric;
                }

                // Re-applies the current target box and validation rule with the possibly changed
                // layout.
                SetFocusedTextBox(_focusedTextBox, KeyboardType, ValidationType);
            }
            catch (Exception ex)
            {
            }
        }

        private Button CreateAlphabeticKeyButton(string content, RoutedEventHandler clickHandler)
        {
            // Focusable is false so that tapping a key does not pull keyboard focus away from the
            // target box.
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
                BorderBrush = Brushes.Transparent // Default border color
            };

            // Use lambda expressions for MouseEnter and MouseLeave
            button.MouseEnter += (s, e) =>
            {
                button.BorderBrush = Brushes.Transparent;
                button.Cursor = Cursors.Hand;
            };

            button.MouseLeave += (s, e) =>
            {
                button.BorderBrush = Brushes.Transparent;
                button.Cursor = Cursors.Arrow;
            };
            button.Margin = new Thickness(2);
            button.Padding = new Thickness(20, 12, 20, 12);
            button.FontWeight = FontWeights.Medium;
            button.FontSize = fontSizeForButtons;
            // These resource references replace the White foreground and Transparent border set
            // above with themed brushes that follow later changes to those resources.
            button.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
            button.SetResourceReference(BackgroundProperty, "KeyBoardBackGround");
            button.SetResourceReference(BorderBrushProperty, "KeyBoardBorderBrush");
            button.Click += clickHandler;

            return button;
        }

        /// <summary>
        /// Builds an image button with a fixed dark background instead of the themed keyboard
        /// brushes.
        /// </summary>
        private Button CreateIconButton1(string imagePath, RoutedEventHandler clickHandler)
        {
            var button = new Button
            {
                Margin = new Thickness(3),
                Padding = new Thickness(5),
                Background = new SolidColorBrush(Color.FromRgb(30, 30, 30)),
                BorderThickness = new Thickness(1),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch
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

        private void SetNumericKeyBoard()
        {
            try
            {
                // The last row holds the sign toggle, zero, and the app's decimal separator, so
                // this key's content matches the separator Button_Click compares against.
                var keyRows = new string[][]
                {
                   new string[] { "1", "2", "3" },
                   new string[] { "4", "5", "6" },
                   new string[] { "7", "8", "9" },
                   new string[] { "+/-", "0", app.DecimalSeparator()}
                };

                NumericKeyboard.Children.Clear();
                NumericKeyboard.RowDefinitions.Clear();
                NumericKeyboard.ColumnDefinitions.Clear();

                // Add row and column definitions for proper grid layout
                for (int row = 0; row < 5; row++) // Total rows = 5
                {
                    // Row 4 is left for the backspace and enter panel added below.
                    NumericKeyboard.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                }
                for (int col = 0; col < 3; col++) // Max columns = 3
                {
                    // Three equal columns for the 3 by 4 digit block.
                    NumericKeyboard.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                }
                // Add keys to the grid
                for (int row = 0; row < keyRows.Length; row++)
                {
                    for (int col = 0; col < keyRows[row].Length; col++)
                    {
                        // Each digit key is fixed at 75 by 45 by CreateStyledButton.
                        var button = CreateStyledButton(keyRows[row][col], Button_Click);
                        Grid.SetRow(button, row);
                        Grid.SetColumn(button, col);
                        NumericKeyboard.Children.Add(button);
                    }
                }

                // Last row with backspace and enter

                var stackPanel = new UniformGrid
                {
                    Columns = 2,
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,

                };
                // The two-column UniformGrid spanning all three columns splits the bottom row
                // evenly between backspace and enter.
                Grid.SetRow(stackPanel, 4);
                Grid.SetColumnSpan(stackPanel, 3);

                NumericKeyboard.Children.Add(stackPanel);


                // The image path is a relative URI resolved against the application's resources.
                var clearButton = CreateIconButton("/Resources/backspace.png", ClearButton_Click);
                stackPanel.Children.Add(clearButton); // Add backspace icon button

                // This enter key takes a plain string, unlike the alphabetic one, which uses a
                // TextBlock.
                enterButton.Content = EnterButtonText;
                enterButton.Focusable = true;
                enterButton.FontWeight = FontWeights.Medium;
                enterButton.FontSize = fontSizeForButtons;
                enterButton.Foreground = Brushes.White;
                enterButton.Height = 45;
                enterButton.Margin = new Thickness(2);  // Optional: Add margin for buttons
                enterButton.BorderThickness = new Thickness(0);
                // Only the false case is handled here, using the KeyBoardForeGround resource as
                // the background. The true case keeps whatever the IsEnterButtonBackgroundPrimary
                // setter assigned.
                if (IsEnterButtonBackgroundPrimary == false)
                {
                    enterButton.SetResourceReference(Button.BackgroundProperty, "KeyBoardForeGround");
                }

                // SetNumericKeyBoard runs only through SetKeyboardLayout from the constructor, so
                // this handler is attached a single time.
                enterButton.Click += SaveButton_Click;
                stackPanel.Children.Add(enterButton);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Numeric keys get a fixed 75 by 45 size, unlike the alphabetic keys, which stretch to
        /// their grid cells.
        /// </summary>
        private Button CreateStyledButton(string content, RoutedEventHandler clickHandler)
        {
            var button = new Button
            {
                Content = content,
                FontSize = 18,
                Focusable = false,
                FontWeight = FontWeights.Medium,
                BorderThickness = new Thickness(0), // Transparent border
                Foreground = Brushes.White,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Height = 45,
                Width = 75,
                Margin = new Thickness(2),
            };

            button.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
            button.SetResourceReference(BackgroundProperty, "KeyBoardBackGround");
            button.SetResourceReference(BorderBrushProperty, "KeyBoardBorderBrush");
            // Replaces the 18 from the initializer with the shared field value, which is also 18
            // by default.
            button.FontSize = fontSizeForButtons;
            button.Click += clickHandler;

            return button;
        }
        private Button CreateIconButton(string imagePath, RoutedEventHandler clickHandler)
        {
            // NaN width and height mean automatic sizing, so the button fills its UniformGrid
            // cell.
            var button = new Button
            {
                Width = double.NaN,
                Height = double.NaN,
                BorderThickness = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Stretch,
                VerticalAlignment = VerticalAlignment.Stretch,
                HorizontalContentAlignment = HorizontalAlignment.Center,
                VerticalContentAlignment = VerticalAlignment.Center,
                Focusable = false,
                Margin = new Thickness(2),
                FontWeight = FontWeights.Medium,
                FontSize = fontSizeForButtons
            };

            button.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
            button.SetResourceReference(BackgroundProperty, "KeyBoardBackGround");
            button.SetResourceReference(BorderBrushProperty, "KeyBoardBorderBrush");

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
        #endregion

        #region Event Handlers

        // Event handlers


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
        private void SaveButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_focusedTextBox == null)
                    return;

                // Builds a Return KeyDown with a zero timestamp from the primary keyboard's active
                // source.
                var keyArgs = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Return);
                keyArgs.RoutedEvent = UIElement.KeyDownEvent;
                // Raised straight on the box, so KeyDown handlers on the box and its ancestors see
                // Enter. PreviewKeyDown is not raised, and no text is inserted.
                _focusedTextBox.RaiseEvent(keyArgs);
            }
            catch (Exception ex)
            {
            }

        }
        /// <summary>
        /// Applies the validation rules for every letter, digit, sign and separator key, then moves
        /// the caret to the end of the text.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_focusedTextBox == null) return;
                string content = (sender as Button)?.Content?.ToString();
                if (string.IsNullOrEmpty(content)) return;

                // The length limit is checked before the key is read, so a full box ignores every
                // key, including the sign toggle. For example, with MaxLength 4 and text "1234",
                // no key changes anything.
                if (_focusedTextBox.MaxLength > 0 && _focusedTextBox.Text.Length >= _focusedTextBox.MaxLength)
                {
                    return;
                }

                int caretIndex = _focusedTextBox.CaretIndex;

                // Toggles a leading minus for every rule except Quantity. Empty text is left as
                // is, so "-" cannot be typed on its own.
                if (content == "+/-")
                {
                    if (ValidationType != InputValidationType.Quantity)
                    {
                        if (_focusedTextBox.Text.StartsWith("-"))
                        {
                            _focusedTextBox.Text = _focusedTextBox.Text.Substring(1);
                        }
                        else if (!string.IsNullOrEmpty(_focusedTextBox.Text))
                        {
                            _focusedTextBox.Text = "-" + _focusedTextBox.Text;
                        }
                    }
                }
                else if (content == app.DecimalSeparator())
                {
                    // The separator is only accepted for Amount and only once; it is appended at
                    // the end, not inserted at the caret.
                    if (ValidationType == InputValidationType.Amount && !_focusedTextBox.Text.Contains(app.DecimalSeparator()))
                    {
                        _focusedTextBox.Text += app.DecimalSeparator();
                    }
                }
                else if (content == "Space")
                {
                    // Only reached for a key whose content is "Space" and which uses this handler;
                    // it appends at the end for Note only.
                    if (ValidationType == InputValidationType.Note)
                    {
                        _focusedTextBox.Text += " ";
                    }
                }
                else
                {
                    // Every other key is inserted at the caret and advances the caret past it.
                    _focusedTextBox.Text = _focusedTextBox.Text.Insert(caretIndex, content);
                    _focusedTextBox.CaretIndex = caretIndex + content.Length;
                }
                // Runs after every key: text that is not an int, or is negative, becomes "0". For
                // example, "5" followed by "A" gives "5A", which resets to "0"; "0" followed by
                // "5" gives "05", which parses as 5 and is kept.
                if (ValidationType == InputValidationType.Quantity)
                {

                    if (!int.TryParse(_focusedTextBox.Text, out int value) || value < 0)
                    {
                        _focusedTextBox.Text = "0";
                    }
                }
                // A right-aligned box is laid out again at once so the new text is not shown
                // clipped.
                if (_focusedTextBox.TextAlignment == TextAlignment.Right)
                {
                    // Force updating layout to prevent cut-off issues
                    _focusedTextBox.UpdateLayout();
                }

                // This overrides the caret set during insertion, so typing always continues at the
                // end of the text.
                _focusedTextBox.CaretIndex = _focusedTextBox.Text.Length;
            }
            catch (Exception ex)
            {
            }

        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing happens with no target or empty text.
                if (_focusedTextBox == null || _focusedTextBox.Text.Length == 0) return;
                int caretIndex = _focusedTextBox.CaretIndex;
                // Removes the character before the caret; at caret 0 nothing is removed. For
                // example, "123" with the caret at 2 becomes "13" with the caret at 1.
                if (caretIndex > 0)
                {
                    _focusedTextBox.Text = _focusedTextBox.Text.Remove(caretIndex - 1, 1);
                    _focusedTextBox.CaretIndex = caretIndex - 1;
                }
            }
            catch (Exception ex)
            {

            }

        }

        /// <summary>
        /// Unlike the Space branch in Button_Click, this inserts a space at the caret under every
        /// validation rule and ignores MaxLength.
        /// </summary>
        private void SpaceButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (_focusedTextBox == null) return;

                int caretIndex = _focusedTextBox.CaretIndex;
                _focusedTextBox.Text = _focusedTextBox.Text.Insert(caretIndex, " ");
                _focusedTextBox.CaretIndex = caretIndex + 1;
            }
            catch (Exception ex)
            {
            }

        }

        #endregion
    }


    public partial class LoadingWindow : Window
    {
        public LoadingWindow()
        {
            InitializeComponent();
            LoadGif();
        }

        /// <summary>
        /// Clearing the animated source first stops any animation already attached before the new
        /// GIF is set.
        /// </summary>
        private void LoadGif()
        {
            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(LoaderImage, null);

            // Set the new GIF source
            var image = new BitmapImage(new Uri("pack://application:,,,/Resources/Loading.gif"));
            // Loads the GIF as a pack URI resource from the application's Resources folder.
            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(LoaderImage, image);
        }
        /// <summary>
        /// Clearing the animated source on close stops the animation once the window is gone.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            // Stop the GIF animation
            WpfAnimatedGif.ImageBehavior.SetAnimatedSource(LoaderImage, null);

            base.OnClosed(e);
        }
    }
}
