/*
 * Wraps a text box in a user control that shows a popup of suggestions from a bound collection and
 * hands a picked entry to the current view model. Typing non-numeric text opens the popup, while
 * empty or integer text closes it. The popup shows either the list or a translated "no results"
 * message, depending on whether ListBoxItemsSource has any items, and this is re-checked whenever
 * that collection is replaced or its contents change. Choosing a MemberInfoModel fills member
 * fields on a CalculationViewModel, choosing a string sets the article search text on a
 * SaleViewModel, and the text is then cleared. Focus and keyboard setup run when IsSetFocus turns
 * true, and Enter is surfaced through EnterKeyPressed and its event.
 */
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Club_BarTender_Wpf.Customs
{
    public partial class AutoCompleteTextBoxUserControl : UserControl
    {
        public static readonly DependencyProperty IsTextBoxFocusedProperty =
        DependencyProperty.Register(
            "IsTextBoxFocused",
            typeof(bool),
            typeof(AutoCompleteTextBoxUserControl),
            new PropertyMetadata(false, OnIsFocusedChanged));

        public bool IsTextBoxFocused
        {
            get => (bool)GetValue(IsTextBoxFocusedProperty);
            set => SetValue(IsTextBoxFocusedProperty, value);
        }

        private static void OnIsFocusedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AutoCompleteTextBoxUserControl control && (bool)e.NewValue)
            {
                control.Dispatcher.BeginInvoke(new Action(() =>
                {
                }));
            }
        }

        /// <summary>
        /// When the control itself receives focus, the inner text box is enabled and given both
        /// logical and keyboard focus, so typing goes straight into it. Any failure here is
        /// swallowed, so a focus change never raises a message box.
        /// </summary>
        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            try
            {
                autoTextBox.IsEnabled = true;
                autoTextBox.Focus();
                Keyboard.Focus(autoTextBox);
            }
            catch (Exception)
            {
            }
        }

        public static readonly DependencyProperty TextBoxTextProperty =
            DependencyProperty.Register("TextBoxText", typeof(string), typeof(AutoCompleteTextBoxUserControl));
        public string TextBoxText
        {
            get => (string)GetValue(TextBoxTextProperty);
            set => SetValue(TextBoxTextProperty, value);
        }

        /// <summary>
        /// The constructor assigns 30 as a local value, so a height the consumer sets in markup,
        /// which is applied after construction, replaces it.
        /// </summary>
        public static readonly DependencyProperty TextBoxHeightProperty =
            DependencyProperty.Register("TextBoxHeight", typeof(double), typeof(AutoCompleteTextBoxUserControl));
        public double TextBoxHeight
        {
            get => (double)GetValue(TextBoxHeightProperty);
            set => SetValue(TextBoxHeightProperty, value);
        }

        /// <summary>
        /// Defaults to zero thickness, unlike TextBoxBorderThickness below, which defaults to one
        /// on every side.
        /// </summary>
        public static readonly DependencyProperty TextBoxBorderProperty =
            DependencyProperty.Register("TextBoxBorder", typeof(Thickness), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(new Thickness(0)));
        public Thickness TextBoxBorder
        {
            get => (Thickness)GetValue(TextBoxBorderProperty);
            set => SetValue(TextBoxBorderProperty, value);
        }

        public static readonly DependencyProperty PlaceholderTextProperty =
            DependencyProperty.Register("PlaceholderText", typeof(string), typeof(AutoCompleteTextBoxUserControl));
        public string PlaceholderText
        {
            get => (string)GetValue(PlaceholderTextProperty);
            set => SetValue(PlaceholderTextProperty, value);
        }

        public static readonly DependencyProperty RightIconSourceProperty =
            DependencyProperty.Register("RightIconSource", typeof(ImageSource), typeof(AutoCompleteTextBoxUserControl));
        public ImageSource RightIconSource
        {
            get => (ImageSource)GetValue(RightIconSourceProperty);
            set => SetValue(RightIconSourceProperty, value);
        }

        public static readonly DependencyProperty ListBoxStyleProperty =
            DependencyProperty.Register("ListBoxStyle", typeof(Style), typeof(AutoCompleteTextBoxUserControl));
        public Style ListBoxStyle
        {
            get => (Style)GetValue(ListBoxStyleProperty);
            set => SetValue(ListBoxStyleProperty, value);
        }

        public static readonly DependencyProperty ListBoxDataTemplateProperty =
            DependencyProperty.Register("ListBoxDataTemplate", typeof(DataTemplate), typeof(AutoCompleteTextBoxUserControl));
        public DataTemplate ListBoxDataTemplate
        {
            get => (DataTemplate)GetValue(ListBoxDataTemplateProperty);
            set => SetValue(ListBoxDataTemplateProperty, value);
        }

        /// <summary>
        /// A null source, or one with no items, shows the no-results message instead of the list.
        /// Changing this property rewires collection-change listening through the callback below.
        /// </summary>
        public static readonly DependencyProperty ListBoxItemsSourceProperty =
            DependencyProperty.Register(
                "ListBoxItemsSource",
                typeof(IEnumerable),
                typeof(AutoCompleteTextBoxUserControl),
                new PropertyMetadata(null, OnListBoxItemsSourceChanged));

        public IEnumerable ListBoxItemsSource
        {
            get => (IEnumerable)GetValue(ListBoxItemsSourceProperty);
            set => SetValue(ListBoxItemsSourceProperty, value);
        }

        /// <summary>
        /// Runs when the bound collection object is replaced; a collection that notifies changes is
        /// also watched, so items added or removed later update what the popup shows.
        /// </summary>
        private static void OnListBoxItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AutoCompleteTextBoxUserControl control)
            {
                // The weak event manager holds the control only weakly, so a long-lived collection
                // does not keep a discarded control in memory. The old handler is removed first so
                // a replaced collection stops driving this control.
                if (e.OldValue is INotifyCollectionChanged oldCollection)
                    CollectionChangedEventManager.RemoveHandler(oldCollection, control.ListBoxItemsSource_CollectionChanged);
                if (e.NewValue is INotifyCollectionChanged newCollection)
                    CollectionChangedEventManager.AddHandler(newCollection, control.ListBoxItemsSource_CollectionChanged);
                // Called directly with null arguments to refresh list and message visibility for
                // the new source right away, because a fresh or non-notifying collection raises no
                // change event of its own. The handler never reads its arguments.
                control.ListBoxItemsSource_CollectionChanged(control, null);
            }
        }

        /// <summary>
        /// Only toggles the visibility of the two elements. Whether the popup is open is decided by
        /// AutoTextBox_TextChanged and CloseAutoSuggestionBox.
        /// </summary>
        private void ShowMessage()
        {
            App app = Application.Current as App;

            // The translated text is fetched only once a user is connected. Before that, the
            // message keeps whatever text it already had.
            if (app != null && app.ConnectedUser != null)
                txtNoDataFoundMessage.Text = app.Translate("msgnoresultsfound");

            txtNoDataFoundMessage.Visibility = Visibility.Visible;
            autoList.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Serves both as the collection-change handler and as the refresh step called after a
        /// source swap. It decides only from the current ListBoxItemsSource and ignores sender and
        /// event data.
        /// </summary>
        private void ListBoxItemsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Cast and Any read at most the first element, which works on a non-generic
            // IEnumerable. For example, an empty ObservableCollection gives false and shows the
            // message, while a collection with one item shows the list.
            if (ListBoxItemsSource != null && ListBoxItemsSource.Cast<object>().Any())
                ShowList();
            else
                ShowMessage();
        }

        private void ShowList()
        {
            txtNoDataFoundMessage.Visibility = Visibility.Collapsed;
            autoList.Visibility = Visibility.Visible;
        }

        public static readonly DependencyProperty MessageVisibilityProperty =
            DependencyProperty.Register("MessageVisibility", typeof(Visibility), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(Visibility.Collapsed));
        public Visibility MessageVisibility
        {
            get => (Visibility)GetValue(MessageVisibilityProperty);
            set => SetValue(MessageVisibilityProperty, value);
        }

        public static readonly DependencyProperty ListBoxBorderBrushProperty =
            DependencyProperty.Register("ListBoxBorderBrush", typeof(Brush), typeof(AutoCompleteTextBoxUserControl));
        public Brush ListBoxBorderBrush
        {
            get => (Brush)GetValue(ListBoxBorderBrushProperty);
            set => SetValue(ListBoxBorderBrushProperty, value);
        }

        public static readonly DependencyProperty TextBoxBorderThicknessProperty =
            DependencyProperty.Register("TextBoxBorderThickness", typeof(Thickness), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(new Thickness(1)));
        public Thickness TextBoxBorderThickness
        {
            get => (Thickness)GetValue(TextBoxBorderThicknessProperty);
            set => SetValue(TextBoxBorderThicknessProperty, value);
        }

        public static readonly DependencyProperty ListBoxBackgroundProperty =
            DependencyProperty.Register("ListBoxBackground", typeof(Brush), typeof(AutoCompleteTextBoxUserControl));
        public Brush ListBoxBackground
        {
            get => (Brush)GetValue(ListBoxBackgroundProperty);
            set => SetValue(ListBoxBackgroundProperty, value);
        }

        public static readonly DependencyProperty ListBoxSelectedItemProperty =
            DependencyProperty.Register("ListBoxSelectedItem", typeof(object), typeof(AutoCompleteTextBoxUserControl));
        public object ListBoxSelectedItem
        {
            get => GetValue(ListBoxSelectedItemProperty);
            set => SetValue(ListBoxSelectedItemProperty, value);
        }

        /// <summary>
        /// The default is written as 0.0 here and for PopupWidth because metadata needs a default
        /// of exactly the registered type. An int 0 would make registration fail for a double
        /// property.
        /// </summary>
        public static readonly DependencyProperty PopupHeightProperty =
            DependencyProperty.Register("PopupHeight", typeof(double), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(0.0));
        public double PopupHeight
        {
            get => (double)GetValue(PopupHeightProperty);
            set => SetValue(PopupHeightProperty, value);
        }

        public static readonly DependencyProperty PopupWidthProperty =
            DependencyProperty.Register("PopupWidth", typeof(double), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(0.0));
        public double PopupWidth
        {
            get => (double)GetValue(PopupWidthProperty);
            set => SetValue(PopupWidthProperty, value);
        }

        public static readonly DependencyProperty TextMarginProperty =
            DependencyProperty.Register("TextMargin", typeof(Thickness), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(new Thickness(14, 0, 14, 0)));
        public Thickness TextMargin
        {
            get => (Thickness)GetValue(TextMarginProperty);
            set => SetValue(TextMarginProperty, value);
        }

        /// <summary>
        /// Numeric selects right-aligned text in the constructor, in SetFocus and in the border
        /// mouse-down handler, and every other value selects left alignment. The value is also
        /// passed to the inner box's KeyBoard call in SetFocus.
        /// </summary>
        public static readonly DependencyProperty TextboxKeyboardTypeProperty =
            DependencyProperty.Register("TextboxKeyboardType", typeof(KeyboardType), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(KeyboardType.Alphabet));
        public KeyboardType TextboxKeyboardType
        {
            get => (KeyboardType)GetValue(TextboxKeyboardTypeProperty);
            set => SetValue(TextboxKeyboardTypeProperty, value);
        }

        public static readonly DependencyProperty ValidationInputTypeProperty =
            DependencyProperty.Register("ValidationInputType", typeof(InputValidationType), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(InputValidationType.None));
        public InputValidationType ValidationInputType
        {
            get => (InputValidationType)GetValue(ValidationInputTypeProperty);
            set => SetValue(ValidationInputTypeProperty, value);
        }

        public static readonly DependencyProperty PopupIsOpenProperty =
            DependencyProperty.Register("PopupIsOpen", typeof(bool), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(false));
        public bool PopupIsOpen
        {
            get => (bool)GetValue(PopupIsOpenProperty);
            set => SetValue(PopupIsOpenProperty, value);
        }

        public static readonly DependencyProperty FlagProperty =
            DependencyProperty.Register("Flag", typeof(bool), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(false));
        public bool Flag
        {
            get => (bool)GetValue(FlagProperty);
            set => SetValue(FlagProperty, value);
        }

        public static readonly DependencyProperty TextBoxTextAlignmentProperty =
            DependencyProperty.Register("TextBoxTextAlignment", typeof(TextAlignment), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(TextAlignment.Left));
        public TextAlignment TextBoxTextAlignment
        {
            get => (TextAlignment)GetValue(TextBoxTextAlignmentProperty);
            set => SetValue(TextBoxTextAlignmentProperty, value);
        }

        public static readonly DependencyProperty ShowClearButtonProperty =
            DependencyProperty.Register("ShowClearButton", typeof(bool), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(true));
        public bool ShowClearButton
        {
            get => (bool)GetValue(ShowClearButtonProperty);
            set => SetValue(ShowClearButtonProperty, value);
        }

        public static readonly DependencyProperty IsSetFocusProperty =
            DependencyProperty.Register("IsSetFocus", typeof(bool), typeof(AutoCompleteTextBoxUserControl), new PropertyMetadata(false, OnIsSetFocusChanged));
        public bool IsSetFocus
        {
            get => (bool)GetValue(IsSetFocusProperty);
            set => SetValue(IsSetFocusProperty, value);
        }

        /// <summary>
        /// The callback fires only when the value actually changes, so focus is applied on each
        /// false-to-true change. Setting true again while it is already true does nothing, so a
        /// caller must reset it to false before asking again. A change to false is ignored.
        /// </summary>
        private static void OnIsSetFocusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AutoCompleteTextBoxUserControl control)
            {
                if (e.NewValue is bool isFocus && isFocus)
                {
                    control.SetFocus();
                }
            }
        }

        /// <summary>
        /// Registered without a change callback, so the event below is raised only from the CLR
        /// setter, not when the value changes through a binding or a direct SetValue.
        /// </summary>
        public static readonly DependencyProperty EnterKeyPressedProperty =
           DependencyProperty.Register("EnterKeyPressed", typeof(bool), typeof(AutoCompleteTextBoxUserControl),
               new PropertyMetadata(false, null));

        public event EventHandler EnterKeyPressedChanged;

        /// <summary>
        /// The setter raises EnterKeyPressedChanged every time true is assigned, even if the value
        /// was already true, because raising it does not depend on the stored value changing.
        /// Assigning false only stores the value.
        /// </summary>
        public bool EnterKeyPressed
        {
            get => (bool)GetValue(EnterKeyPressedProperty);
            set
            {
                SetValue(EnterKeyPressedProperty, value);

                if (value)
                {
                    EnterKeyPressedChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        private static void OnEnterKeyPressedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is AutoCompleteTextBoxUserControl control)
            {
                if (e.NewValue is bool val && val)
                {
                    control.EnterKeyPressedChanged?.Invoke(control, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Order matters: any open on-screen keyboard is hidden first, the alignment is set from
        /// TextboxKeyboardType, and then the inner box's KeyBoard is called with that type before
        /// focus is requested. Failures are shown in a message box.
        /// </summary>
        private void SetFocus()
        {
            try
            {
                autoTextBox.HideOpenedKeyBoard();
                if (TextboxKeyboardType == KeyboardType.Numeric)
                {
                    autoTextBox.TextAlignment = TextAlignment.Right;
                }
                else
                {
                    autoTextBox.TextAlignment = TextAlignment.Left;
                }

                autoTextBox.KeyBoard(this.TextboxKeyboardType);
                // Focus is queued at Input priority instead of being set inline, so it runs after
                // the current property-change callback returns and after any data-binding, render
                // and loaded work already queued ahead of it.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    autoTextBox.Focus();
                }), DispatcherPriority.Input);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Exceptions from loading the markup or from the setup below are shown in a message box
        /// and written to the console, leaving the control in whatever partial state it reached.
        /// </summary>
        public AutoCompleteTextBoxUserControl()
        {
            try
            {
                InitializeComponent();
                // The divider is shown only if an icon source is present at this point. Later
                // changes to RightIconSource do not revisit it.
                if (RightIconSource == null)
                {
                    verticalLine.Visibility = Visibility.Collapsed;
                }
                else
                {
                    verticalLine.Visibility = Visibility.Visible;
                }

                if (TextboxKeyboardType == KeyboardType.Numeric)
                {
                    autoTextBox.TextAlignment = TextAlignment.Right;
                }
                else
                {
                    autoTextBox.TextAlignment = TextAlignment.Left;
                }
                TextBoxHeight = 30;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                Console.Write(ex);
            }
        }

        /// <summary>
        /// Collapses and closes the popup and hides the list. The no-results message element is
        /// left as it was.
        /// </summary>
        private void CloseAutoSuggestionBox()
        {
            try
            {
                autoListPopup.Visibility = Visibility.Collapsed;
                autoListPopup.IsOpen = false;
                autoList.Visibility = Visibility.Collapsed;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                Console.Write(ex);
            }
        }

        /// <summary>
        /// Decides the popup state from the current text on every change, including the clear done
        /// after a pick. Errors are shown in a message box and written to the console.
        /// </summary>
        private void AutoTextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Empty text, for example after a pick sets Text to empty, closes the popup and
                // brings the placeholder back.
                if (string.IsNullOrEmpty(autoTextBox.Text))
                {
                    autoListPopup.Visibility = Visibility.Collapsed;
                    autoListPopup.IsOpen = false;
                    autoList.Visibility = Visibility.Collapsed;
                    placeholderTextBlock.Visibility = Visibility.Visible;
                }
                else
                {
                    // int.TryParse treats whole-number text as a number being typed rather than a
                    // search. For example, "42", "-7" or " 42 " close the popup. "42a", or a value
                    // beyond the int range such as "3000000000", fails to parse and opens the
                    // popup as a search.
                    if (int.TryParse(autoTextBox.Text, out _))
                    {
                        autoListPopup.Visibility = Visibility.Collapsed;
                        autoListPopup.IsOpen = false;
                        autoList.Visibility = Visibility.Collapsed;
                        placeholderTextBlock.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        // Any other text opens the popup. This also forces the list visible,
                        // overriding an earlier ShowMessage until the next items-source refresh.
                        placeholderTextBlock.Visibility = Visibility.Collapsed;
                        autoListPopup.Visibility = Visibility.Visible;
                        autoListPopup.IsOpen = true;
                        autoList.Visibility = Visibility.Visible;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                Console.Write(ex);
            }
        }

        /// <summary>
        /// Acts only on a real selection. The popup is closed first, then the picked item is routed
        /// by its type, and the text is cleared last.
        /// </summary>
        private void AutoList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A cleared selection, at index -1, also raises this event and is ignored here.
                if (autoList.SelectedIndex >= 0)
                {
                    CloseAutoSuggestionBox();
                    if (autoList.SelectedItem != null)
                    {
                        // A member pick needs a CalculationViewModel as DataContext. With any
                        // other DataContext nothing is assigned, but the text is still cleared.
                        if (autoList.SelectedItem is MemberInfoModel _autoCompleteItem)
                        {
                            if (this.DataContext != null)
                            {
                                if (this.DataContext is CalculationViewModel cvm)
                                {
                                    cvm.SelectedMemberIdViaAutoSearch = new SaleMemerIdSearchModel() { Id = _autoCompleteItem.MemberId, Name = _autoCompleteItem.Name, balance = _autoCompleteItem.balance };
                                    // The clicked member is chosen for the sale, as Enter chooses the
                                    // first one (CalculationPage), before the text is cleared below.
                                    cvm.SelectedMember = _autoCompleteItem;
                                }                                
                            }
                        }
                        else
                        {
                            // A string pick is passed on as the article search text only when the
                            // DataContext is a SaleViewModel.
                            if (autoList.SelectedItem is string articleName && this.DataContext != null)
                            {
                                if (this.DataContext is SaleViewModel svm)
                                {
                                    svm.ArticleSearchText = articleName;
                                }
                            }
                        }

                        // Clearing the text re-enters AutoTextBox_TextChanged with empty text,
                        // which closes the popup again and shows the placeholder.
                        autoTextBox.Text = string.Empty;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                Console.Write(ex);
            }
        }

        /// <summary>
        /// Reapplies the alignment on each click, so a TextboxKeyboardType set after construction
        /// still takes effect. Errors are ignored.
        /// </summary>
        private void autoTextBoxBorder_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (TextboxKeyboardType == KeyboardType.Numeric)
                {
                    autoTextBox.TextAlignment = TextAlignment.Right;
                }
                else
                {
                    autoTextBox.TextAlignment = TextAlignment.Left;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Bridges the inner text box's Enter event to this control's EnterKeyPressed. Its setter
        /// then raises EnterKeyPressedChanged to listeners on every call, since the value assigned
        /// is always true.
        /// </summary>
        private void autoTextBox_EnterPressedChanged(object sender, EventArgs e)
        {
            try
            {
                EnterKeyPressed = true;
            }
            catch (Exception)
            {

            }
        }

        private void autoTextBox_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                App app = Application.Current as App;
                MainViewModel mModel = app?.CurrentMainViewModel;
            }
            catch (Exception)
            {

            }
        }

        private void autoTextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            try
            {
                App app = Application.Current as App;
                MainViewModel mModel = app?.CurrentMainViewModel;
            }
            catch (Exception)
            {
            }
        }
    }
}
