/*
 * Extends the WPF TextBox with three add-ons: a clear button injected into the parent panel,
 * per-keystroke input filtering chosen by ValidationType, and an on-screen keyboard shown in a
 * borderless popup window. KeyBoard builds the popup, either a QWERTY layout drawn by
 * LoadKeyboardLayout or a numeric keypad, and lays a click-catching overlay over the main window's
 * root Grid until the popup closes. Alphabet keys append to the box through _targetTextBox, and
 * keypad keys go through Button_Click, which repeats the ValidationType rules itself. Any Enter
 * key, or the physical Return key, closes the popup, clears focus, disables the box and sets
 * EnterPressed to true, which raises EnterPressedChanged. The popup reference lives on the App
 * object, so every instance reads and replaces the same window.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using System.Text.RegularExpressions;

namespace Club_BarTender_Wpf.Customs
{
    public class CustomTextbox : TextBox
    {
        /// <summary>
        /// Root of the alphabet keyboard body. It is recreated each time KeyBoard builds an
        /// alphabet popup.
        /// </summary>
        private Grid mainGrid;
        /// <summary>
        /// Holds the key rows that LoadKeyboardLayout clears and refills. It is null until KeyBoard
        /// has built an alphabet popup, so LoadKeyboardLayout can only run after that.
        /// </summary>
        private Grid keyboardGrid;
        /// <summary>
        /// Set to this box by KeyBoard. Key_Click, Backspace_Click and Space_Click do nothing while
        /// it is null.
        /// </summary>
        private TextBox _targetTextBox;
        /// <summary>
        /// Instance fields, so the shift and symbol states carry over from one popup to the next
        /// for the same box. LoadKeyboardLayout reads both when it rebuilds the keys.
        /// </summary>
        private bool isShiftEnabled = false;
        private bool isSpecialCharacterMode = false;
        /// <summary>
        /// Kept so ToggleSpecialCharacters can relabel this key between "?123" and "ABC".
        /// </summary>
        private Button specialCharKey;
        private Button spaceKey;
        private Button enterKey;


        /// <summary>
        /// Reads and writes a field on the App object rather than on this instance. Opening a
        /// keyboard from one box replaces the reference held by every other box, and each Close
        /// call below acts on whichever popup was opened last.
        /// </summary>
        public Window keyboardPopup { get { return ((Club_BarTender_Wpf.App)Application.Current).keyboardPopup; } set { ((Club_BarTender_Wpf.App)Application.Current).keyboardPopup = value; } }
        public string KeyboardText { get; set; }

        /// <summary>
        /// Defaults to true. It is read once when the clear button is created on Loaded, and again
        /// by the change callback.
        /// </summary>
        public static readonly DependencyProperty ShowClearButtonProperty =
            DependencyProperty.Register("ShowClearButton", typeof(bool), typeof(CustomTextbox),
                new PropertyMetadata(true, OnShowClearButtonChanged));


        /// <summary>
        /// Set to true by each of the three Enter paths. Nothing in this class sets it back to
        /// false.
        /// </summary>
        public static readonly DependencyProperty EnterPressedProperty =
        DependencyProperty.Register("EnterPressed", typeof(bool), typeof(CustomTextbox), new PropertyMetadata(false));

        /// <summary>
        /// Defaults to None, which lets every character through in both PreviewTextInput and
        /// Button_Click.
        /// </summary>
        public static readonly DependencyProperty ValidationTypeProperty =
                       DependencyProperty.Register("ValidationType",
                      typeof(InputValidationType),
                      typeof(CustomTextbox),
                      new PropertyMetadata(InputValidationType.None));

        /// <summary>
        /// Raised by the EnterPressed setter, not by a property-changed callback.
        /// </summary>
        public event EventHandler EnterPressedChanged;

        public bool EnterPressed
        {
            get { return (bool)GetValue(EnterPressedProperty); }
            // Because the event is raised from this CLR wrapper, it fires on every assignment of
            // true, even when the value is already true. It does not fire when the property is set
            // through SetValue directly or through a binding, since those paths skip the wrapper.
            set
            {
                SetValue(EnterPressedProperty, value);
                if (value == true)
                {
                    EnterPressedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public InputValidationType ValidationType
        {
            get { return (InputValidationType)GetValue(ValidationTypeProperty); }
            set { SetValue(ValidationTypeProperty, value); }
        }

        public bool ShowClearButton
        {
            get { return (bool)GetValue(ShowClearButtonProperty); }
            set { SetValue(ShowClearButtonProperty, value); }
        }

        private Button clearButton;
        /// <summary>
        /// Font size shared by the numeric keypad buttons. The alphabet keys use the fixed 16 set
        /// in CreateButton.
        /// </summary>
        private readonly double fontSizeForButtons = 18;

        /// <summary>
        /// The first three rows render as rows 0–2 of the grid, and the fourth is also placed
        /// between Shift and Backspace. Letters show in lower case unless shift is on, because
        /// LoadKeyboardLayout applies ToLower or ToUpper to each label.
        /// </summary>
        private readonly string[][] alphabetKeys = new[]
        {
            new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
            new[] { "Q", "W", "E", "R", "T", "Y", "U", "I", "O", "P" },
            new[] { "A", "S", "D", "F", "G", "H", "J", "K", "L" },
            new[] { "Z", "X", "C", "V", "B", "N", "M" }
        };

        /// <summary>
        /// Symbol layout swapped in by ToggleSpecialCharacters. ToUpper and ToLower leave these
        /// labels unchanged, so shift has no visible effect in this mode.
        /// </summary>
        private readonly string[][] specialKeys = new[]
        {
            new[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" },
            new[] { "!", "@", "#", "$", "%", "^", "&", "*", "(", ")" },
            new[] { "-", "_", "=", "+", "[", "]", "{", "}", ";", ":" },
            new[] { "'", "\"", "<", ">", "/", "?", "|", "\\" }
        };

        /// <summary>
        /// Wires the handlers in code so the behaviour applies wherever the control is declared.
        /// The LostFocus handler is empty.
        /// </summary>
        public CustomTextbox()
        {
            Loaded += CustomTextbox_Loaded;
            LostFocus += CustomTextbox_LostFocus;
            FocusableChanged += CustomTextbox_FocusableChanged;
            PreviewTextInput += CustomTextbox_PreviewTextInput;
        }

        /// <summary>
        /// Filters text that arrives through text input, meaning physical typing or composition,
        /// before it reaches the box. Setting Handled to true drops the character. Assigning Text
        /// in code does not raise this event, so the on-screen key handlers below are not filtered
        /// here. Any exception is swallowed and the character goes through.
        /// </summary>
        private void CustomTextbox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            try
            {
                switch (ValidationType)
                {
                    case InputValidationType.Quantity:
                        // Accepts one digit at a time and stops at three characters. For example,
                        // with "123" present, typing "4" is dropped.
                        e.Handled = !Regex.IsMatch(e.Text, @"^\d$") || Text.Length >= 3;
                        break;
                    case InputValidationType.Integer:
                        e.Handled = !Regex.IsMatch(e.Text, @"^\d$");
                        break;
                    case InputValidationType.Note:
                        // Each input must be letters or whitespace only, so digits and punctuation
                        // are dropped.
                        e.Handled = !Regex.IsMatch(e.Text, @"^[a-zA-Z\s]+$");
                        break;
                    case InputValidationType.Amount:
                        // Amount accepts digits and a single decimal point, with at most two
                        // digits after the point.
                        if (!Regex.IsMatch(e.Text, @"^\d$") && e.Text != ".")
                        {
                            e.Handled = true;
                        }
                        else
                        {
                            if (e.Text == ".")
                            {
                                // A point is refused when one already exists or when the box is
                                // empty. The break leaves the switch at once.
                                if (Text.Contains(".") || Text.Length == 0)
                                {
                                    e.Handled = true;
                                    break;
                                }
                                    
                            }
                            // Once two fraction digits exist, every further input is dropped,
                            // wherever the caret is. For example, "12.3" followed by "4" is
                            // accepted, giving "12.34", and a following "5" is refused because
                            // parts[1] is "34".
                            if (Text.Contains("."))
                            {
                                var parts = Text.Split('.');
                                if (parts.Length > 1 && parts[1].Length >= 2)
                                {
                                    e.Handled = true;
                                }
                            }
                        }
                        break;
                    case InputValidationType.None:
                    default:
                        e.Handled = false;
                        break;
                }
            }
            catch (Exception)
            {
            }
        }

        private void CustomTextbox_FocusableChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            HideOpenedKeyBoard();
        }

        /// <summary>
        /// Closes the shared popup, then removes keyboard focus and disables the box so it cannot
        /// take focus again until something sets IsEnabled back to true. KeyBoard does that
        /// whenever it runs.
        /// </summary>
        public void HideOpenedKeyBoard()
        {
            try
            {
                if (keyboardPopup != null)
                {
                    keyboardPopup.Close();
                }
                Keyboard.ClearFocus();
                IsEnabled = false;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Full-window layer placed over the main window's root Grid while the keyboard is open.
        /// Its alpha of 1 out of 255 makes it practically invisible, but as a painted background it
        /// still receives mouse clicks, so a click outside the popup lands here instead of on the
        /// controls beneath.
        /// </summary>
        Grid overlayGrid = new Grid
        {
            Background = new SolidColorBrush(Color.FromArgb(1, 0, 0, 0)),
            Visibility = Visibility.Visible,
        };

        private void CustomTextbox_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Only toggles a button that already exists. When ShowClearButton was false at load, no
        /// button was created and this callback does nothing.
        /// </summary>
        private static void OnShowClearButtonChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBox = d as CustomTextbox;
            if (textBox != null && textBox.clearButton != null)
            {
                textBox.clearButton.Visibility = textBox.ShowClearButton
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The clear button needs the parent panel, so it is created on Loaded rather than in the
        /// constructor.
        /// </summary>
        private void CustomTextbox_Loaded(object sender, RoutedEventArgs e)
        {
            CreateClearButton();
            UpdateClearButtonVisibility();
            UpdateTextBoxPadding();
        }

        /// <summary>
        /// Builds the clear button once and adds it as a sibling in the parent panel rather than
        /// inside the template. If the parent is not a Panel, the button is still created and
        /// tracked but never shown.
        /// </summary>
        private void CreateClearButton()
        {
            if (!ShowClearButton) return;

            clearButton = new Button
            {
                Width = 25,
                Height = 25,
                FontWeight = FontWeights.SemiBold,
                Content = "⨉",
                Background = Brushes.Transparent,
                BorderBrush = Brushes.Transparent,
                HorizontalAlignment = HorizontalAlignment.Right,
                VerticalAlignment = VerticalAlignment.Center,
                Visibility = Visibility.Collapsed,
                Margin = new Thickness(0, 0, 5, 5)
            };

            // A dynamic reference, so the cross follows theme changes to the "Foreground"
            // resource.
            clearButton.SetResourceReference(ForegroundProperty, "Foreground");
            clearButton.Click += ClearButton_Click;

            var panel = Parent as UIElement as Panel;
            if (panel != null)
            {
                panel.Children.Add(clearButton);
            }

            // Re-runs on every layout pass of this box, keeping the button aligned with the box's
            // current size and the padding matched to the button's width.
            LayoutUpdated += (s, args) =>
            {
                UpdateClearButtonPosition();
                UpdateTextBoxPadding();
            };
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            Clear();
        }

        /// <summary>
        /// Visibility follows only whether Text is empty. ShowClearButton is not checked here.
        /// </summary>
        private void UpdateClearButtonVisibility()
        {
            if (clearButton != null)
            {
                clearButton.Visibility = !string.IsNullOrEmpty(Text)
                    ? Visibility.Visible
                    : Visibility.Collapsed;

                // Collapsing the width to 0 when empty lets UpdateTextBoxPadding shrink the
                // reserved space.
                clearButton.Width = string.IsNullOrEmpty(Text) ? 0 : 25;
            }
        }

        /// <summary>
        /// Right-aligned text is padded on the right so it does not run under the button. For
        /// example, with text the padding is 25 + 10 = 35, and when empty it is 0 + 10 = 10. Any
        /// other alignment gets no padding.
        /// </summary>
        private void UpdateTextBoxPadding()
        {
            if (TextAlignment == TextAlignment.Right && clearButton != null)
            {
                Padding = new Thickness(0, 0, clearButton.Width + 10, 0);
            }
            else
            {
                Padding = new Thickness(0);
            }
        }

        /// <summary>
        /// Places the button by margin near the right edge, centred vertically. For example, a
        /// 200×40 box with a 25×25 button gives a left margin of 200 − 25 − 5 = 170 and a top
        /// margin of (40 − 25) / 2 = 7.5. Only call this once clearButton exists, because it is
        /// dereferenced without a check.
        /// </summary>
        private void UpdateClearButtonPosition()
        {
            var textBoxRect = new Rect(0, 0, ActualWidth, ActualHeight);
            clearButton.Margin = new Thickness(
                textBoxRect.Right - clearButton.Width - 5,
                (textBoxRect.Height - clearButton.Height) / 2,
                0,
                5
            );
        }

        /// <summary>
        /// After every change, including clearing, the caret is forced to the end. Edits in the
        /// middle of the text therefore jump the caret to the end.
        /// </summary>
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            UpdateClearButtonVisibility();
            UpdateTextBoxPadding();
            CaretIndex = Text.Length;
        }

        /// <summary>
        /// The physical Return key follows the same path as the on-screen Enter keys. Handled stops
        /// the key from going further once it is processed.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.Key == Key.Return)
            {
                if (keyboardPopup != null)
                {
                    keyboardPopup.Close();
                }
                Keyboard.ClearFocus();
                IsEnabled = false;
                EnterPressed = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Unlike HideOpenedKeyBoard, this keeps focus and the enabled state. Closing the popup
        /// also runs its Closed handler, which removes the overlay from the main grid.
        /// </summary>
        public void HideKeyBoard()
        {
            try
            {
                if (keyboardPopup != null)
                {
                    keyboardPopup.Close();
                }
                overlayGrid.Visibility = Visibility.Collapsed;
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Always opens the alphabet layout. Errors are swallowed.
        /// </summary>
        public void ShowKeyboard()
        {
            try
            {
                KeyBoard(KeyboardType.Alphabet);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Opens the on-screen keyboard for this box, or only focuses it when the current view
        /// model disallows the keyboard. It requires the main window's Content to be a Grid;
        /// otherwise the cast yields null, the exception is swallowed, and no popup is shown. On
        /// every exit, including the early returns, the finally block re-enables and focuses the
        /// box.
        /// </summary>
        public void KeyBoard(KeyboardType keyboardType = KeyboardType.Alphabet)
        {
            try
            {
                // With no view model the method returns at once, though the finally block still
                // enables and focuses the box.
                if (((App)Application.Current).CurrentMainViewModel == null)
                    return;

                if (((App)Application.Current).CurrentMainViewModel != null)
                {
                    // When the on-screen keyboard is not allowed, the box just gets focus so a
                    // physical keyboard can be used.
                    if (!((App)Application.Current).CurrentMainViewModel.IsOnScreenKeyboardAllowed)
                    {
                        IsEnabled = true;
                        Keyboard.Focus(this);
                        // The second Focus is queued at Input priority, so it runs after the
                        // current handler returns and re-asserts focus once pending work has
                        // settled.
                        Dispatcher.BeginInvoke(new Action(() =>
                        {
                            this.Focus();
                        }), System.Windows.Threading.DispatcherPriority.Input);
                        return;
                    }
                    else
                    {
                        IsEnabled = true;
                        Keyboard.Focus(this);
                    }
                }

                // The overlay is added to the root Grid, whose last child draws on top.
                _targetTextBox = this;
                (((App)Application.Current).MainWindow.Content as Grid).Children.Add(overlayGrid);
                // A click on the overlay closes the popup and removes the overlay. The popup's
                // Closed handler would also remove it. This handler is attached on each call, so
                // the shared overlayGrid gathers one handler per opening.
                overlayGrid.MouseDown += (s, e) =>
                {
                    if (keyboardPopup != null)
                    {
                        keyboardPopup.Close();
                    }
                    // Remove overlay when popup is closed
                    (((App)Application.Current).MainWindow.Content as Grid).Children.Remove(overlayGrid);
                };

                // A transparent, borderless, non-focusable window owned by the main window, so it
                // stays above it and is kept out of the taskbar. Position is set manually once the
                // window is loaded.
                keyboardPopup = new Window
                {
                    Title = "",
                    WindowStyle = WindowStyle.None,
                    ResizeMode = ResizeMode.NoResize,
                    Background = Brushes.Transparent,
                    AllowsTransparency = true,
                    SizeToContent = SizeToContent.WidthAndHeight,
                    WindowStartupLocation = WindowStartupLocation.Manual,
                    Owner = Application.Current.MainWindow,
                    VerticalAlignment = VerticalAlignment.Bottom,
                    ShowInTaskbar = false,
                    Focusable = false,
                };

                // Once the size is known, the popup is centred horizontally and placed 50 px above
                // the owner's bottom edge, in screen coordinates. For example, an owner at screen
                // (100, 50) that is 1280×800, with a 900×300 popup, gives Left = 100 + (1280 −
                // 900) / 2 = 290 and Top = 50 + 800 − 300 − 50 = 500.
                keyboardPopup.Loaded += (s, e) =>
                {
                    var owner = Application.Current.MainWindow;
                    var ownerTopLeft = owner.PointToScreen(new Point(0, 0));

                    keyboardPopup.Left = ownerTopLeft.X + (owner.ActualWidth - keyboardPopup.ActualWidth) / 2;
                    keyboardPopup.Top = ownerTopLeft.Y + owner.ActualHeight - keyboardPopup.ActualHeight - 50;

                    IsEnabled = true;
                    Keyboard.Focus(this);
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.Focus();
                    }), System.Windows.Threading.DispatcherPriority.Input);
                };

                // Runs on every close, whatever triggered it. It detaches the overlay and returns
                // focus to the box.
                keyboardPopup.Closed += (s, e) =>
                {
                    (((App)Application.Current).MainWindow.Content as Grid)?.Children.Remove(overlayGrid);
                    IsEnabled = true;
                    Keyboard.Focus(this);
                };

                var border = new Border
                {
                    CornerRadius = new CornerRadius(10),
                    BorderThickness = new Thickness(1),
                };
                border.SetResourceReference(Border.BackgroundProperty, "PopupBackGround");
                var stackPanel = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                };

                // Header strip that acts as the handle for moving the popup.
                var dragBorder = new Border
                {
                    Background = new SolidColorBrush(Colors.Transparent),
                    Cursor = Cursors.Hand,
                };
                // DragMove lets the user move the borderless window while the left button is held.
                dragBorder.MouseLeftButtonDown += (S, e) => keyboardPopup.DragMove();


                var grid = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch };
                var closeButton = new Button
                {
                    Content = "⨉",
                    FontSize = 16,
                    BorderThickness = new Thickness(0),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    Margin = new Thickness(5, 5, 10, 5),
                    Background = Brushes.Transparent
                };
                closeButton.SetResourceReference(Control.ForegroundProperty, "Foreground");
                var dragHandle = new Image
                {
                    Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/Resources/Drag_white.png")),
                    Width = 24,
                    Height = 24,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    RenderTransform = new RotateTransform(90),
                    RenderTransformOrigin = new Point(0.5, 0.5),
                };
                // The close button only closes the window. The Closed handler does the cleanup.
                closeButton.Click += (s, e) =>
                {
                    e.Handled = true;
                    if (keyboardPopup != null)
                    {
                        keyboardPopup.Close();
                    }
                };

                grid.Children.Add(dragHandle);
                grid.Children.Add(closeButton);
                dragBorder.Child = grid;
                stackPanel.Children.Add(dragBorder);

                // The alphabet branch builds the header, key grid and a bottom row of ?123, Space
                // and Enter. The key rows are filled by LoadKeyboardLayout, which needs
                // keyboardGrid and so must come after it is created.
                if (keyboardType == KeyboardType.Alphabet)
                {
                    mainGrid = new Grid
                    {
                        Margin = new Thickness(5),
                    };

                    keyboardGrid = new Grid();
                    mainGrid.Children.Add(keyboardGrid);
                    stackPanel.Children.Add(mainGrid);

                    var buttonPanel = new StackPanel
                    {
                        Orientation = Orientation.Horizontal,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Margin = new Thickness(5, 0, 5, 5)
                    };

                    // Special character toggle button
                    specialCharKey = CreateButton("?123", 75, ToggleSpecialCharacters);
                    specialCharKey.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
                    specialCharKey.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
                    specialCharKey.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
                    specialCharKey.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");

                    // Spacebar button
                    spaceKey = CreateButton("Space", 420, Space_Click);
                    spaceKey.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
                    spaceKey.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
                    spaceKey.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
                    spaceKey.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");

                    // Enter button
                    enterKey = CreateButton("Enter", 75, Enter_Click);
                    enterKey.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
                    enterKey.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
                    enterKey.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
                    enterKey.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");

                    // Add buttons in order: Special Char + Space + Enter
                    buttonPanel.Children.Add(specialCharKey);
                    buttonPanel.Children.Add(spaceKey);
                    buttonPanel.Children.Add(enterKey);

                    stackPanel.Children.Add(buttonPanel);

                    border.Child = stackPanel;
                    // The key rows are filled in by the call that follows, after the visual tree
                    // is assembled.
                    keyboardPopup.Content = border;

                    // Initially load the alphabet layout
                    LoadKeyboardLayout();
                }
                else
                {
                    // Number keyboard
                    var numberGrid = new Grid { Margin = new Thickness(5) };
                    // Numeric keypad rows, which Button_Click receives as plain string content.
                    var layout = new[]
                    {
                new[] { "1", "2", "3", "+/-" },
                new[] { "4", "5", "6", "." },
                new[] { "7", "8", "9", "0" }
            };

                    // Four auto-sized rows and columns. Rows 0–2 hold the layout above, and row 3
                    // holds Backspace and Enter, each spanning two columns.
                    for (var i = 0; i < 4; i++)
                    {
                        var rowDefinition = new RowDefinition { Height = GridLength.Auto };
                        numberGrid.RowDefinitions.Add(rowDefinition);
                    }
                    for (var i = 0; i < 4; i++)
                    {
                        var columnDefinition = new ColumnDefinition { Width = GridLength.Auto };

                        numberGrid.ColumnDefinitions.Add(columnDefinition);
                    }

                    for (var row = 0; row < layout.Length; row++)
                    {
                        for (var col = 0; col < layout[row].Length; col++)
                        {
                            // Keys are not focusable, so clicking one leaves keyboard focus on the
                            // text box.
                            var button = new Button
                            {
                                Focusable = false,
                                Content = layout[row][col],
                                Margin = new Thickness(1),
                                Padding = new Thickness(20),
                                FontWeight = FontWeights.SemiBold,
                                FontSize = fontSizeForButtons,
                                HorizontalAlignment = HorizontalAlignment.Stretch,
                                VerticalAlignment = VerticalAlignment.Stretch,
                            };
                            button.Click += Button_Click;
                            button.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
                            button.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
                            button.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
                            button.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");
                            Grid.SetRow(button, row);
                            Grid.SetColumn(button, col);
                            numberGrid.Children.Add(button);
                        }
                    }

                    var backspaceButton = new Button
                    {
                        Content = "Backspace",
                        Focusable = false,
                        Margin = new Thickness(2),
                        Padding = new Thickness(10),
                        FontWeight = FontWeights.SemiBold,
                        FontSize = fontSizeForButtons
                    };
                    backspaceButton.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
                    backspaceButton.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
                    backspaceButton.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
                    backspaceButton.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");
                    backspaceButton.Click += BackspaceButton_Click;
                    // Takes columns 0–1 of the last row.
                    Grid.SetRow(backspaceButton, 3);
                    Grid.SetColumn(backspaceButton, 0);
                    Grid.SetColumnSpan(backspaceButton, 2);
                    numberGrid.Children.Add(backspaceButton);

                    // Enter button
                    var enterButton = new Button
                    {
                        Content = "Enter",
                        Margin = new Thickness(2),
                        Padding = new Thickness(10),
                        FontWeight = FontWeights.SemiBold,
                        FontSize = fontSizeForButtons,
                        Focusable = false,
                    };
                    enterButton.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
                    enterButton.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
                    enterButton.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
                    enterButton.Click += EnterButton_Click;
                    enterButton.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");
                    // Takes columns 2–3 of the last row, next to Backspace.
                    Grid.SetRow(enterButton, 3);
                    Grid.SetColumn(enterButton, 2);
                    Grid.SetColumnSpan(enterButton, 2);
                    numberGrid.Children.Add(enterButton);

                    stackPanel.Children.Add(numberGrid);
                    border.Child = stackPanel;
                    keyboardPopup.Content = border;
                }
                IsEnabled = true;
                Keyboard.Focus(this);
                // Show is non-modal, so the app keeps running while the keyboard is up.
                keyboardPopup.Show();
            }
            catch (Exception)
            {
            }
            finally
            {
                // Runs even after the early returns and swallowed exceptions above, so the box
                // always ends enabled and focused.
                IsEnabled = true;
                Keyboard.Focus(this);
            }
        }
        /// <summary>
        /// Rebuilds every key from the current shift and symbol state. Shift and symbol toggles
        /// call it after flipping their flag, and the old buttons are discarded each time.
        /// </summary>
        private void LoadKeyboardLayout()
        {
            keyboardGrid.Children.Clear();
            keyboardGrid.RowDefinitions.Clear();
            keyboardGrid.ColumnDefinitions.Clear();

            // Scales the key sizes. For example, letter keys are 40 × 1.5 = 60 wide, Shift is 78,
            // and Backspace is 75.
            double scale = 1.5;

            // Define rows
            for (int i = 0; i < 4; i++)
                keyboardGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            // Alphabet or special keys
            string[][] keysToDisplay = isSpecialCharacterMode ? specialKeys : alphabetKeys;

            // Letter/special key rows
            for (int row = 0; row < keysToDisplay.Length; row++)
            {
                var rowPanel = new StackPanel
                {
                    Orientation = Orientation.Horizontal,
                    HorizontalAlignment = HorizontalAlignment.Center,
                };

                // Adjust margins for specific rows to better match phone keyboard
                if (row == 1) // Second row (Q to P)
                    rowPanel.Margin = new Thickness(17.5 * scale, 0, 17.5 * scale, 0);
                // Row 1 is inset 26.25 on each side and row 2 is inset 52.5, giving the staggered
                // look.
                if (row == 2) // Third row (A to L)
                    rowPanel.Margin = new Thickness(35 * scale, 0, 35 * scale, 0);

                foreach (var key in keysToDisplay[row])
                {
                    // Each label is cased at build time, so toggling shift requires this rebuild
                    // for letters to change case.
                    var btn = CreateButton(isShiftEnabled ? key.ToUpper() : key.ToLower(), 40 * scale, Key_Click);
                    btn.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
                    btn.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
                    btn.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
                    btn.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");
                    rowPanel.Children.Add(btn);
                }

                Grid.SetRow(rowPanel, row);
                keyboardGrid.Children.Add(rowPanel);
            }

            // Last row: Shift (left), letters, Backspace (right)
            var lastRow = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                HorizontalAlignment = HorizontalAlignment.Center,
                Background = Brushes.Transparent
            };

            // Shift
            var shiftToggle = new ToggleButton
            {
                Content = "🡅",
                Width = 52 * scale,
                Height = 50,
                Focusable = false,
            };
            shiftToggle.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
            shiftToggle.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
            shiftToggle.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
            shiftToggle.Click += Shift_Click;
            // A new ToggleButton is created on each rebuild, so it starts unchecked.
            lastRow.Children.Add(shiftToggle);

            // Keys from keysToDisplay[3]
            foreach (var key in keysToDisplay[3])
            {
                var btn = CreateButton(isShiftEnabled ? key.ToUpper() : key.ToLower(), 40 * scale, Key_Click);
                btn.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
                btn.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
                btn.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
                btn.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");
                lastRow.Children.Add(btn);
            }

            // Backspace
            var backspace = CreateImageButton("backspace.png", 50 * scale, Backspace_Click);
            // The image comes from Resources/backspace.png.
            backspace.SetResourceReference(Control.ForegroundProperty, "KeyBoardForeGround");
            backspace.SetResourceReference(Control.BackgroundProperty, "KeyBoardBackGround");
            backspace.SetResourceReference(Control.BorderBrushProperty, "KeyBoardBorderBrush");
            backspace.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");
            lastRow.Children.Add(backspace);

            Grid.SetRow(lastRow, 3);
            keyboardGrid.Children.Add(lastRow);

        }

        /// <summary>
        /// Loads the image from the application's Resources folder by pack URI and returns a
        /// fixed-height, non-focusable key.
        /// </summary>
        private Button CreateImageButton(string imagePath, double width, RoutedEventHandler clickHandler)
        {
            var image = new Image
            {
                Source = new System.Windows.Media.Imaging.BitmapImage(new Uri($"pack://application:,,,/Resources/{imagePath}")),
                Width = 24,
                Height = 24,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            var button = new Button
            {
                Width = width,
                Height = 50,
                Margin = new Thickness(2, 2, 2, 2),
                Content = image,
                Focusable = false,
                Style = (Style)Application.Current.FindResource("KeypadButtonStyle")
            };

            button.Click += clickHandler;
            return button;
        }

        /// <summary>
        /// Builds a non-focusable key with its label wrapped in a TextBlock.
        /// </summary>
        private Button CreateButton(string content, double width, RoutedEventHandler clickHandler)
        {
            var button = new Button
            {
                Width = width,
                Height = 50,
                Margin = new Thickness(2, 2, 2, 2),
                Focusable = false,
                FontSize = 16
            };

            // Key_Click casts Content back to TextBlock, so any key routed to Key_Click must be
            // built here.
            var textBlock = new TextBlock
            {
                Text = content
            };

            button.Content = textBlock;
            button.Style = (Style)Application.Current.FindResource("KeypadButtonStyle");
            button.Click += clickHandler;
            return button;
        }



        #region functions

        /// <summary>
        /// Appends the key's label to the target's Text directly. This does not raise
        /// PreviewTextInput, so the ValidationType rules do not filter alphabet-keyboard input.
        /// </summary>
        private void Key_Click(object sender, RoutedEventArgs e)
        {
            if (_targetTextBox != null)
            {
                var button = sender as Button;
                _targetTextBox.Text += ((TextBlock)button.Content).Text;
                _targetTextBox.CaretIndex = _targetTextBox.Text.Length;
                IsEnabled = true;
                Keyboard.Focus(this);
            }
        }

        /// <summary>
        /// Removes the last character. On empty text nothing happens, and focus is not re-requested
        /// either.
        /// </summary>
        private void Backspace_Click(object sender, RoutedEventArgs e)
        {
            if (_targetTextBox != null && _targetTextBox.Text.Length > 0)
            {
                _targetTextBox.Text = _targetTextBox.Text.Substring(0, _targetTextBox.Text.Length - 1);
                _targetTextBox.CaretIndex = _targetTextBox.Text.Length;
                IsEnabled = true;
                Keyboard.Focus(this);
            }
        }

        private void Space_Click(object sender, RoutedEventArgs e)
        {
            if (_targetTextBox != null)
            {
                _targetTextBox.Text += " ";
                _targetTextBox.CaretIndex = _targetTextBox.Text.Length;
                IsEnabled = true;
                Keyboard.Focus(this);
            }
        }

        /// <summary>
        /// Close runs the popup's Closed handler first, which re-enables and focuses the box. The
        /// steps that follow then clear focus and disable it, so the box ends disabled with
        /// EnterPressed set to true.
        /// </summary>
        private void Enter_Click(object sender, RoutedEventArgs e)
        {
            keyboardPopup.Close();
            Keyboard.ClearFocus();
            IsEnabled = false;
            EnterPressed = true;
        }

        /// <summary>
        /// Flips the shift state and recolours the clicked toggle. LoadKeyboardLayout then replaces
        /// it with a fresh unchecked toggle, so only the flag carries over.
        /// </summary>
        private void Shift_Click(object sender, RoutedEventArgs e)
        {
            isShiftEnabled = !isShiftEnabled;
            var shiftToggle = sender as ToggleButton;
            if (shiftToggle != null)
            {
                if(shiftToggle.IsChecked.Value)
                {
                    shiftToggle.Background = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#005FB8"));
                    shiftToggle.Foreground = Brushes.White;
                }
                else
                {
                    shiftToggle.Background = new SolidColorBrush(Colors.Transparent);
                    shiftToggle.Foreground = Brushes.Black;
                }
            }
            LoadKeyboardLayout();
            IsEnabled = true;
            Keyboard.Focus(this);
        }

        /// <summary>
        /// Swaps the key set and relabels this key. The label becomes plain string content instead
        /// of a TextBlock.
        /// </summary>
        private void ToggleSpecialCharacters(object sender, RoutedEventArgs e)
        {
            isSpecialCharacterMode = !isSpecialCharacterMode;
            specialCharKey.Content = isSpecialCharacterMode ? "ABC" : "?123"; // Change button label
            LoadKeyboardLayout();
            IsEnabled = true;
            Keyboard.Focus(this);
        }

        /// <summary>
        /// Handles numeric keypad keys. It applies the ValidationType rules itself, because
        /// changing Text in code skips PreviewTextInput. A key that fails a rule returns without
        /// changing anything. Exceptions are swallowed, and the finally block always re-enables and
        /// focuses the box.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var button = sender as Button;
                if (button != null)
                {
                    // Keypad buttons hold a string, so ToString returns the label as shown.
                    string key = button.Content?.ToString() ?? "";

                    if (string.IsNullOrWhiteSpace(key))
                        return;

                    switch (ValidationType)
                    {
                        case InputValidationType.Quantity:
                            // Also rejects "." and "+/-", so Quantity accepts digits only, up to
                            // three characters.
                            if (!Regex.IsMatch(key, @"^\d$") || Text.Length >= 3)
                                return;
                            break;
                        case InputValidationType.Note:
                            if (!Regex.IsMatch(key, @"^[a-zA-Z\s]+$"))
                                return;
                            break;
                        case InputValidationType.Integer:
                            if (!Regex.IsMatch(key, @"^\d$"))
                                return;
                            break;
                        case InputValidationType.Amount:
                            // Amount allows digits, the point and the sign key. Other modes reject
                            // "+/-" and "." unless the type is None.
                            if (!Regex.IsMatch(key, @"^\d$") && key != "." && key != "+/-")
                                return;

                            if (key == "." && Text.Contains("."))
                                return;

                            // A point on empty text becomes "0." and returns.
                            if (key == "." && string.IsNullOrEmpty(Text))
                            {
                                // A point on empty text is written as "0.", with the leading zero
                                // added.
                                Text = "0.";
                                return;
                            }

                            // Once two fraction digits exist, every key is refused, including
                            // "+/-". For example, "0.5" then "2" gives "0.52", and a following "3"
                            // is rejected because parts[1] is "52".
                            if (Text.Contains("."))
                            {
                                var parts = Text.Split('.');
                                if (parts.Length > 1 && parts[1].Length >= 2)
                                    return;
                            }
                            break;
                    }


                    // The sign key toggles a leading minus. For example, "12" becomes "-12", and
                    // pressing it again gives "12". On empty text it does nothing.
                    if (key == "+/-")
                    {
                        if (Text.StartsWith("-"))
                        {
                            Text = Text.Substring(1);
                        }
                        else if (!string.IsNullOrEmpty(Text))
                        {
                            Text = "-" + Text;
                        }
                    }
                    else if (key == ".")
                    {
                        // A point is only appended in Amount mode. With ValidationType None the
                        // point key does nothing.
                        if (ValidationType == InputValidationType.Amount && !Text.Contains("."))
                        {
                            Text += ".";
                        }
                    }
                    else if (key == "Space")
                    {
                        // Space is added only for Note.
                        if (ValidationType == InputValidationType.Note)
                        {
                            Text += " ";
                        }
                    }
                    else
                    {
                        AppendText(key);
                    }

                    // In Amount mode text without a point is reformatted after every key press,
                    // which drops leading zeros. Once a point exists the text is left as typed.
                    if (ValidationType == InputValidationType.Amount && !Text.Contains(".") && decimal.TryParse(Text, out decimal amount))
                    {
                        // For example, "0" followed by "5" gives "05", which parses to 5 and is
                        // rewritten as "5". "-12" stays "-12". With a point present this step is
                        // skipped, so "0." is not collapsed to "0".
                        Text = amount.ToString("0.##");
                    }

                    CaretIndex = Text.Length;
                }
            }
            catch (Exception)
            {

            }
            finally
            {
                IsEnabled = true;
                Keyboard.Focus(this);
            }
        }

        /// <summary>
        /// Numeric keypad Backspace removes the last character when there is one, then moves the
        /// caret to the end and restores focus.
        /// </summary>
        private void BackspaceButton_Click(object sender, RoutedEventArgs e)
        {
            if (Text.Length > 0)
            {
                Text = Text.Substring(0, Text.Length - 1);
            }
            IsEnabled = true;
            CaretIndex = Text.Length;
            IsEnabled = true;
            Keyboard.Focus(this);
        }

        /// <summary>
        /// Same steps and order as Enter_Click, so the box ends disabled with EnterPressed set to
        /// true.
        /// </summary>
        private void EnterButton_Click(object sender, RoutedEventArgs e)
        {
            keyboardPopup.Close();
            Keyboard.ClearFocus();
            IsEnabled = false;
            EnterPressed = true;
        }

        #endregion
    }
}
