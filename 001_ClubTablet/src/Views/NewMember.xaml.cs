/*
 * Drives a WPF page for entering or editing a member's details. The constructor builds the view
 * model, and every bound value and border brush lives on it. Field handlers check the changed text
 * and set that field's brush on the view model to red or light gray; for Belgium a zip fills in
 * the city, and any city fills in the zip. Typing in the member search box queries members by name
 * and fills a popup, and picking an entry loads that member and switches which sections show. The
 * remaining handlers reveal, focus and collapse label-style input boxes and wire template clear
 * buttons, and each handler hands exceptions to the view model's HandleGeneralError with its own
 * name.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using ClubTablet.Customs;
using ClubTablet.Models;
using ClubTablet.Utilities;
using ClubTablet.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for NewMember.xaml
    /// </summary>
    public partial class NewMember : Page
    {
        /// <summary>
        /// View model created in the constructor and also set as DataContext, so every brush and
        /// value written here is what the page's bindings read.
        /// </summary>
        NewMemberViewModel dataContext;
        /// <summary>
        /// Clear buttons already given their handlers; Add returns false for a button already
        /// present, so the wiring in TextBox_PreviewKeyDown and TextBox_Loaded runs once per button
        /// instead of stacking a new Click and TextChanged handler on every key press.
        /// </summary>
        private readonly HashSet<Button> _wiredClearButtons = new HashSet<Button>();
        /// <summary>
        /// All arguments go to the view model unchanged; this page only binds to the result.
        /// </summary>
        public NewMember(bool newmember, bool familymember = false, int? parentmember = null, BEIDCard bEIDInfo = null, int? memid = null)
        {
            InitializeComponent();
            // Assigned after InitializeComponent, so events raised while the XAML loads find
            // dataContext still null, which the handlers that check for null rely on.
            this.DataContext = dataContext = new NewMemberViewModel(newmember, familymember, parentmember, bEIDInfo, memid);
            // Starts the country list on its first entry once the view model is bound.
            cmbCountry.SelectedIndex = 0;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // Load and unload work is delegated to the view model; the null-conditional call
                // skips it if construction did not get as far as the assignment.
                dataContext?.Page_Loaded();
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(Page_Loaded));
            }
        }

        private void Page_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                dataContext?.Page_Unloaded();
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(Page_Unloaded));
            }
        }

        private void txtbxFirst_Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox obj)
                {
                    // Whitespace-only text counts as empty and turns the border red.
                    if (!string.IsNullOrWhiteSpace(obj.Text))
                        dataContext.TxtFirstNameBorderBrush = Brushes.LightGray;
                    else
                        dataContext.TxtFirstNameBorderBrush = Brushes.Red;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtbxFirst_Name_TextChanged));
            }
        }

        private void txtbxLast_Name_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox obj)
                {
                    if (!string.IsNullOrWhiteSpace(obj.Text))
                        dataContext.TxtLastBorderBrush = Brushes.LightGray;
                    else
                        dataContext.TxtLastBorderBrush = Brushes.Red;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtbxLast_Name_TextChanged));
            }
        }

        private void txtStreet_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox obj)
                {
                    // Street validity is decided by Validate.IsValidAddress on the sender's own
                    // text.
                    if (Validate.IsValidAddress(obj.Text))
                        dataContext.txtStreetBorderBrush = Brushes.LightGray;
                    else
                        dataContext.txtStreetBorderBrush = Brushes.Red;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtStreet_TextChanged));
            }
        }

        private void txtZip_Code_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Returns early when the view model is not yet assigned, such as during
                // InitializeComponent.
                if (dataContext == null)
                    return;

                // Validates the view model's txtZip_Code, not the sender's text.
                if (Validate.IsValidZIP(dataContext.txtZip_Code))
                {
                    // Only a red border is reset to light gray; Brushes.Red is a shared cached
                    // instance, so the reference comparison matches a brush set earlier by this
                    // handler.
                    if (dataContext.txtZip_CodeBorderBrush == Brushes.Red)
                        dataContext.txtZip_CodeBorderBrush = Brushes.LightGray;

                    // The city is looked up only when the selected country's ISO code is "BE"; a
                    // null lookup keeps the city already entered.
                    if (dataContext.GetCurrentlySelectedCountryISOCode() == "BE")
                        dataContext.txtCity = TorveNoUtility.GetCityFromZip(dataContext.txtZip_Code) ?? dataContext.txtCity;
                }
                else
                    dataContext.txtZip_CodeBorderBrush = Brushes.Red;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtZip_Code_TextChanged));
            }
        }
        private void txtCity_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // Unlike the zip handler there is no country check, so any valid city triggers a
                // zip lookup, and a null result leaves the zip as it was; the zip and city
                // handlers each write the other's value.
                if (Validate.IsValidCity(dataContext.txtCity))
                {
                    if (dataContext.txtCityBorderBrush == Brushes.Red)
                        dataContext.txtCityBorderBrush = Brushes.LightGray;

                    dataContext.txtZip_Code = TorveNoUtility.GetZipFromCity(dataContext.txtCity) ?? dataContext.txtZip_Code;
                }
                else
                    dataContext.txtCityBorderBrush = Brushes.Red;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtCity_TextChanged));
            }
        }

        private void txtPhone_Number_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox obj)
                {
                    // Mobile number validity comes from Validate.IsPhoneNumber on the sender's
                    // text.
                    if (Validate.IsPhoneNumber(obj.Text))
                        dataContext.txtPhone_NumberBorderBrush = Brushes.LightGray;
                    else
                        dataContext.txtPhone_NumberBorderBrush = Brushes.Red;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtPhone_Number_TextChanged));
            }
        }

        private void txtLandline_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox obj)
                {
                    // The landline passes when Validate.IsValidAddress accepts the text or the
                    // view model's txtLandline is empty, which keeps an empty landline gray.
                    if (Validate.IsValidAddress(obj.Text) || string.IsNullOrEmpty(dataContext.txtLandline))
                        dataContext.txtLandlineBorderBrush = Brushes.LightGray;
                    else
                        dataContext.txtLandlineBorderBrush = Brushes.Red;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtLandline_TextChanged));
            }
        }

        private void txtEmail_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (sender is TextBox obj)
                {
                    if (Validate.IsValidEmail(obj.Text))
                        dataContext.txtEmailBorderBrush = Brushes.LightGray;
                    else
                        dataContext.txtEmailBorderBrush = Brushes.Red;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtEmail_TextChanged));
            }
        }
        private void txtAccountNbr_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                if (sender is TextBox obj)
                {
                    // For a family member the border stays light gray whatever is typed, so the
                    // account number is only checked for other members.
                    if (Validate.ValidateBankAccount(obj.Text) || dataContext._familymember == true)
                        dataContext.txtAccountNbrBorderBrush = Brushes.LightGray;
                    else
                        dataContext.txtAccountNbrBorderBrush = Brushes.Red;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtAccountNbr_TextChanged));
            }
        }
        private void chkMale_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                // Male and female act as a pair: checking male clears female, and both borders are
                // set to the same blue, removing any red left from validation.
                if (dataContext.IsFeMale == true)
                    dataContext.IsFeMale = false;
                dataContext.FeMaleBorderBrush = new BrushConverter().ConvertFromString("#FF23408F") as Brush;
                dataContext.MaleBorderBrush = new BrushConverter().ConvertFromString("#FF23408F") as Brush;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(chkMale_Checked));
            }
        }

        private void chkFeMale_Checked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Mirror of chkMale_Checked; checking female clears male and resets both borders
                // to the same blue.
                if (dataContext.IsMale == true)
                    dataContext.IsMale = false;
                dataContext.FeMaleBorderBrush = new BrushConverter().ConvertFromString("#FF23408F") as Brush;
                dataContext.MaleBorderBrush = new BrushConverter().ConvertFromString("#FF23408F") as Brush;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(chkFeMale_Checked));
            }
        }

        private void txtDateOfBirth_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                // The picker's Value is read as a nullable DateTime, so a missing or non-date
                // value becomes null and fails validation.
                DateTime? date = txtDateOfBirth.Value as DateTime?;
                // A valid date is stored and the border cleared, and the handler stops here.
                if (Validate.IsValidBirthDate(date))
                {
                    dataContext.BirthDayBorderBrush = Brushes.LightGray;
                    dataContext.BirthDay = date;
                    return;
                }

                // Otherwise the event's OriginalSource is tried as a date; if it is a DateTime
                // that passes, it is stored, yet the border below still turns red.
                if (e.OriginalSource is DateTime && Validate.IsValidBirthDate(date = (DateTime)e.OriginalSource))
                {
                    dataContext.BirthDay = date;
                }
                else
                {
                    // With no usable date, BirthDay falls back to the current time minus 20 years;
                    // a date entered today would be replaced by the same day twenty years back.
                    dataContext.BirthDay = DateTime.Now.AddYears(-20);
                }

                // Reached by both fallback branches, so an invalid picker value always leaves a
                // red border even when a date was recovered.
                dataContext.BirthDayBorderBrush = Brushes.Red;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtDateOfBirth_TextChanged));
            }
        }
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // Keeps keyboard focus on the box being typed in before the clear button is
                    // looked up.
                    Keyboard.Focus(textBox);  // Ensure the TextBox retains focus unless clear is clicked

                    // Get reference to the clear button within the ControlTemplate
                    if (textBox.Template.FindName("ClearButton", textBox) is Button clearButton && _wiredClearButtons.Add(clearButton))
                    {
                        // Handle the Clear button click
                        clearButton.Click += (s, args) =>
                        {
                            // The clear button empties the same text box it was found in.
                            textBox.Clear();
                        };

                        // Show/hide the clear button based on the TextBox text
                        textBox.TextChanged += (s, args) =>
                        {
                            // The button is shown only while the box has text; its visibility
                            // updates on each text change after wiring.
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(TextBox_PreviewKeyDown));
            }
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox obj)
                {
                    // Moves the caret to the end so on-screen keyboard input appends to existing
                    // text.
                    obj.CaretIndex = obj.Text.Length;
                    // Every text box using this handler gets the alphabet keyboard with Note
                    // validation, regardless of which field it is.
                    VirtualKeyboard.SetFocusedTextBox(obj, KeyboardType.Alphabet, InputValidationType.Note);
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(TextBox_GotFocus));
            }
        }

        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox textBox)
                {
                    // Each text box takes focus as it loads, so focus ends on whichever loads
                    // last; the clear-button wiring below matches TextBox_PreviewKeyDown and
                    // shares the same set.
                    Keyboard.Focus(textBox);  // Ensure the TextBox retains focus unless clear is clicked

                    // Get reference to the clear button within the ControlTemplate
                    if (textBox.Template.FindName("ClearButton", textBox) is Button clearButton && _wiredClearButtons.Add(clearButton))
                    {
                        // Handle the Clear button click
                        clearButton.Click += (s, args) =>
                        {
                            textBox.Clear();
                        };

                        // Show/hide the clear button based on the TextBox text
                        textBox.TextChanged += (s, args) =>
                        {
                            clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                        };
                    }
                }
            }
            catch (Exception ex)
            {
                // This handler calls HandleGeneralError without the null-conditional used
                // elsewhere.
                dataContext.HandleGeneralError(ex, nameof(TextBox_Loaded));
            }
        }

        private void TextBlock_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Expects a TextBlock inside a StackPanel whose second child is a Grid holding the
                // TextBox first; any other layout does nothing.
                if (sender is TextBlock obj && obj.Parent is StackPanel stackPanel && stackPanel.Children.Count > 0
                    && stackPanel.Children[1] is Grid grid && grid.Children.Count > 0 && grid.Children[0] is TextBox lTextBox)
                {
                    // Showing the grid reveals the input box under the clicked label before
                    // focusing it.
                    grid.Visibility = Visibility.Visible;
                    lTextBox.Focus();
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(TextBlock_MouseLeftButtonDown));
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (e.Source is ComboBox comboBox)
                {
                    if (comboBox.SelectedItem is ComboBoxItem comboBoxItem)
                    {
                        // A null item name is ignored, "MaleLabel" selects male, and any other
                        // named item selects female.
                        switch (comboBoxItem.Name)
                        {
                            case null:
                                break;
                            case "MaleLabel":
                                dataContext.IsMale = true;
                                dataContext.IsFeMale = false;
                                break;
                            default:
                                dataContext.IsMale = false;
                                dataContext.IsFeMale = true;
                                break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(ComboBox_SelectionChanged));
            }
        }

        private void SuggestionList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.Source != null)
                {
                    if (e.Source is ListBox listBox)
                    {
                        // A member is loaded only when the selected entry has a non-blank name and
                        // a MemberId that parses as an integer.
                        if (listBox.SelectedItem is MemberInfoModel memberinfo && !string.IsNullOrWhiteSpace(memberinfo.Name) && int.TryParse(memberinfo.MemberId, out int memberId))
                        {
                            Member member = TorveNoUtility.GetMember(memberId);
                            dataContext?.MemberFound(member);
                            // The search box text is replaced by the loaded member's full name.
                            dataContext.txtMemberName = member.FullName;
                        }
                    }
                }
                // These steps sit outside the selection checks, so the popup closes and the member
                // section, Next button and hidden search and Save controls switch on any click in
                // the list, even without a valid selection.
                SuggestionPopup.IsOpen = false;
                dataContext.MemberSectionVisibility = Visibility.Visible;
                dataContext.cmbSearchMemberViibility = Visibility.Collapsed;
                dataContext.SaveButtonVisibility = Visibility.Collapsed;
                dataContext.NextButtonVisibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(SuggestionList_MouseLeftButtonUp));
            }
        }

        private void txtSearchMember_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                // Blank text does not search and leaves the popup in its current state.
                if (sender is TextBox tb && !string.IsNullOrWhiteSpace(tb.Text))
                {
                    DLMember.STMEMBERRow[] members = TorveNoUtility.GetMembersByName(tb.Text);
                    if (members != null && members.Any())
                    {
                        // A fresh collection is created per search; entries go into memberList and
                        // that collection is assigned back to MemberList afterwards.
                        dataContext.MemberList = new System.Collections.ObjectModel.ObservableCollection<MemberInfoModel>();
                        foreach (var member in members)
                        {
                            var m = new ClubTablet.Models.MemberInfoModel
                            {
                                MemberId = member.member_id.ToString(),
                                Name = (member["name"] != DBNull.Value) ? member.name : string.Empty,
                                Surname = (member["surname"] != DBNull.Value) ? member.surname : string.Empty,
                                balance = (member["credit"] != DBNull.Value) ? TorveNoUtility.user.RoundMoneyNoRule(member.credit) : 0.00M,
                            };

                            // The image URL joins baseUrl with id and hash, so member 42 with hash
                            // abc gives baseUrl + "/Home/ShowMemberImage?id=42&hash=abc"; an empty
                            // hash gives no image.
                            if (!member.Ispicture_hashNull())
                            {
                                m.BitmapImage = !string.IsNullOrEmpty(member.picture_hash) ? dataContext.ConvertStringImageUrlToBitmapSource(dataContext.baseUrl + string.Format("/Home/ShowMemberImage?id={0}&hash={1}", member.member_id, member.picture_hash)) : null;
                            }
                            dataContext.memberList.Add(m);
                        }

                        dataContext.MemberList = dataContext.memberList;
                        // The popup opens only when at least one member matched, and a search with
                        // no matches closes it.
                        SuggestionPopup.IsOpen = true;
                    }
                    else
                        SuggestionPopup.IsOpen = false;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(txtSearchMember_TextChanged));
            }
        }

        private void cmbCountry_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (sender is ComboBox comboBox)
                {
                    if (comboBox.SelectedItem is CountryModel selectedCountry)
                    {
                        // "__SEP__" marks a divider entry; selecting it restores the previously
                        // selected country and leaves the view model unchanged.
                        if (selectedCountry.CountryCode == "__SEP__")
                        {
                            comboBox.SelectedItem = dataContext.SelectedCountry;
                            return;
                        }
                        dataContext.SelectedCountry = selectedCountry;
                    }
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(cmbCountry_SelectionChanged));
            }
        }

        /// <summary>
        /// Works on a Border whose StackPanel holds a label TextBlock first and a Grid with the
        /// TextBox second.
        /// </summary>
        private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TextBox lTextBox;
                if (sender is Border obj && obj.Child is StackPanel stackPanel && stackPanel.Children.Count > 0
                && stackPanel.Children[1] is Grid grid && grid.Children.Count > 0 && grid.Children[0] is TextBox tb)
                {
                    lTextBox = tb;
                    if (stackPanel.Children[0] is TextBlock lmb)
                        lmb.Padding = new Thickness(12, 5, 0, 0);
                    grid.Visibility = Visibility.Visible;
                    // Focus is queued on the dispatcher at Input priority because the grid was
                    // collapsed a moment ago, and a collapsed element cannot take focus until
                    // layout shows it.
                    lTextBox.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        lTextBox.Focus();
                        Keyboard.Focus(lTextBox);
                    }), System.Windows.Threading.DispatcherPriority.Input);
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(Border_MouseLeftButtonDown));
            }
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                if (sender is TextBox obj && obj.Parent is Grid grid)
                {
                    // Only an empty or whitespace box collapses; one with text stays open with its
                    // label padding unchanged.
                    if (string.IsNullOrWhiteSpace(obj.Text))
                    {
                        // Collapsing the grid and resetting the label padding reverses what
                        // Border_MouseLeftButtonDown set up.
                        grid.Visibility = Visibility.Collapsed;

                        if (grid.Parent is StackPanel stackPanel && stackPanel.Children[0] is TextBlock textBlock)
                        {
                            textBlock.Padding = new Thickness(12, 0, 0, 0);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(TextBox_LostFocus));
            }
        }
    }
}
