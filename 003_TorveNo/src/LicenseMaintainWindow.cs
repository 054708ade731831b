/*
 * Shows a modal dialog for viewing a club's licence and entering a new licence key. ShowFor picks
 * an owner window and opens the dialog. The constructor builds the controls once, and Fill loads
 * them from the current club when the window has loaded. Calculate turns the chosen end date,
 * module check boxes and member limit into a key in the new-licence box without storing it. Save
 * passes that text to the club and closes the window only if the call does not throw.
 */
using System;
using System.Linq;
using Drabezo.TorveNo.BusinessLayer;
using MahApps.Metro.IconPacks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
namespace TorveNo
{
    /// <summary>
    /// The club is taken once from the user at construction, so the dialog always works on the club
    /// that was current when it opened.
    /// </summary>
    internal sealed class LicenseMaintainWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly Club _club;
        private readonly DatePicker _until = new DatePicker { Width = 200, HorizontalAlignment = HorizontalAlignment.Left };
        /// <summary>
        /// Read-only and not focusable, so the database key can be seen but not edited or tabbed
        /// into.
        /// </summary>
        private readonly TextBox _dbKey = new TextBox { Width = 200, IsReadOnly = true, Focusable = false, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly CheckBox _member = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// MaxLength 4 together with the digit-only input filter keeps the text parseable as an
        /// int, and MaxMembers then clamps it to 2000.
        /// </summary>
        private readonly TextBox _maxMembers = new TextBox
        {
            Width = 90,
            TextAlignment = TextAlignment.Right,
            MaxLength = 4,
            Margin = new Thickness(16, 0, 0, 0)
        };
        private readonly CheckBox _planner = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
        private readonly CheckBox _bar = new CheckBox { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(24, 0, 0, 0) };
        private readonly CheckBox _employee = new CheckBox { VerticalAlignment = VerticalAlignment.Center };
        private readonly TextBox _license = new TextBox { Width = 280, MaxLength = 40, HorizontalAlignment = HorizontalAlignment.Left };

        private LicenseMaintainWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            _club = aUser?.CurrentClub;
            Owner = aOwner;
            Title = T.Or("ttlLicenseMaintain", "Licentiebeheer");
            Width = 640;
            SizeToContent = System.Windows.SizeToContent.Height;
            ResizeMode = ResizeMode.NoResize;
            // Without a visible owner the dialog centres on the screen and gets its own taskbar
            // entry, so it cannot end up hidden behind other windows.
            WindowStartupLocation = aOwner != null ? WindowStartupLocation.CenterOwner : WindowStartupLocation.CenterScreen;
            ShowInTaskbar = aOwner == null;
            UseLayoutRounding = true;
            FontFamily = new System.Windows.Media.FontFamily("Segoe UI");
            SetResourceReference(BackgroundProperty, "Bg");
            SetResourceReference(System.Windows.Documents.TextElement.ForegroundProperty, "Text");
            // A failed icon load is ignored so the dialog still opens.
            try { Icon = AppIcons.Source("Settings/preferences.ico"); } catch { }
            Content = Build();
            // Handled at window level in the preview phase, so Escape closes the dialog even when
            // a child control has focus.
            PreviewKeyDown += (s, e) => { if (e.Key == Key.Escape) { e.Handled = true; Close(); } };
            // Filling waits for Loaded, after Build has created every control that Fill writes to.
            Loaded += (s, e) => Fill();
        }

        public static void ShowFor(Window aOwner, ConnectedUser aUser)
        {
            // Without a current club there is nothing to maintain, so no dialog opens. This guard
            // is why Fill and Save can use _club without checks.
            if (aUser?.CurrentClub == null) return;
            Window lOwner = aOwner;
            // If the given owner is missing or hidden, the fallback order is a visible
            // CheckInWindow, then any active visible window, then a visible main window. If none
            // is found the owner stays null.
            if (lOwner == null || !lOwner.IsVisible)
            {
                Application lApplication = Application.Current;
                lOwner = lApplication?.Windows.OfType<CheckInWindow>().FirstOrDefault(w => w.IsVisible)
                    ?? lApplication?.Windows.OfType<Window>().FirstOrDefault(w => w.IsActive && w.IsVisible)
                    ?? ((lApplication?.MainWindow != null && lApplication.MainWindow.IsVisible) ? lApplication.MainWindow : null);
            }
            new LicenseMaintainWindow(lOwner, aUser).ShowDialog();
        }

        private UIElement Build()
        {
            // Title and button bar dock to the top. The card is added last, so the DockPanel's
            // last-child fill gives it the remaining space.
            DockPanel lRoot = new DockPanel { Margin = new Thickness(12) };
            TextBlock lTitle = new TextBlock { Text = Title, Margin = new Thickness(0, 0, 0, 8) };
    lTitle.SetResourceReference(FrameworkElement.StyleProperty, "ExeScreenTitle");
            DockPanel.SetDock(lTitle, Dock.Top); lRoot.Children.Add(lTitle);

            StackPanel lTop = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0, 0, 0, 10)
            };
            DockPanel.SetDock(lTop, Dock.Top);
            Button lSave = new Button { Content = T.Or("btnSave", "Nieuwe licentie opslaan"), Margin = new Thickness(0, 0, 16, 0) };
            lSave.SetResourceReference(FrameworkElement.StyleProperty, "ExeSaveButton");
            lSave.Click += (s, e) => Save();
            lTop.Children.Add(lSave);
            Button lCalculate = BarButton(T.Or("btnCalculateLicense", "Berekenen"), new PackIconLucide
            {
                Kind = PackIconLucideKind.SquareLibrary,
                Width = 16,
                Height = 16
            });
            lCalculate.ToolTip = T.Or("btnCalculateLicense", "Licentie berekenen");
            lCalculate.Click += (s, e) => Calculate();
            lTop.Children.Add(lCalculate);
            lRoot.Children.Add(lTop);

            _until.SetResourceReference(FrameworkElement.StyleProperty, "ExeDatePicker");
            _dbKey.SetResourceReference(FrameworkElement.StyleProperty, "ExeReadOnlyBox");
            _maxMembers.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
            _license.SetResourceReference(FrameworkElement.StyleProperty, "ExeTextBox");
            foreach (CheckBox lBox in new[] { _member, _planner, _bar, _employee })
                lBox.SetResourceReference(FrameworkElement.StyleProperty, "ExeCheckBox");
            _member.Content = T.Or("ChkMemberModule", "Ledenbeheer");
            _planner.Content = T.Or("ChkPlanner", "Planner");
            _bar.Content = T.Or("ChkBarModule", "Bar Module");
            _employee.Content = T.Or("ChkEmployeeModule", "Personeelsbeheer");
            // Checking the member module enables the limit box. Unchecking resets the limit to 0,
            // meaning no limit, and disables the box.
            _member.Checked += (s, e) => _maxMembers.IsEnabled = true;
            _member.Unchecked += (s, e) => { _maxMembers.Text = "0"; _maxMembers.IsEnabled = false; };
            // Drops any typed text that contains a non-digit. Pasting is cancelled on the next
            // line, so the box only ever holds digits.
            _maxMembers.PreviewTextInput += (s, e) => e.Handled = !e.Text.All(char.IsDigit);
            DataObject.AddPastingHandler(_maxMembers, (s, e) => e.CancelCommand());
            // Rewrites the text as the clamped value when focus leaves, e.g. "0050" becomes "50",
            // "3000" becomes "2000" and an empty box becomes "0".
            _maxMembers.LostKeyboardFocus += (s, e) => _maxMembers.Text = MaxMembers.ToString();

            Border lCard = new Border();
            lCard.SetResourceReference(FrameworkElement.StyleProperty, "ExeCard");
            StackPanel lStack = new StackPanel(); lCard.Child = lStack;
            lStack.Children.Add(Heading(T.Or("lblLicense", "Licentie")));
            lStack.Children.Add(FieldRow(T.Or("lblLicenseUntil", "Licentie eindigt op"), _until));
            lStack.Children.Add(FieldRow(T.Or("lblDatabaseKey", "Databanksleutel"), _dbKey));
            lStack.Children.Add(Heading(T.Or("lblModules", "Modules"), 10));
            StackPanel lMax = new StackPanel { Orientation = Orientation.Horizontal };
            lMax.Children.Add(_member);
            lMax.Children.Add(_maxMembers);
            TextBlock lHint = new TextBlock { Text = "0 = No limit / Max 2000", VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(10, 0, 0, 0), FontSize = 12 };
            lHint.SetResourceReference(TextBlock.ForegroundProperty, "Text3");
            lMax.Children.Add(lHint);
            lStack.Children.Add(FieldRow(T.Or("lblMaxMembers", "Max. leden"), lMax));
            StackPanel lFlags = new StackPanel { Orientation = Orientation.Horizontal };
            lFlags.Children.Add(_planner);
            lFlags.Children.Add(_bar);
            // Empty captions keep these check boxes lined up under the value column of the rows
            // above.
            lStack.Children.Add(FieldRow(string.Empty, lFlags));
            lStack.Children.Add(FieldRow(string.Empty, _employee));
            lStack.Children.Add(Heading(T.Or("lblNewLicense", "Nieuwe licentie"), 10));
            lStack.Children.Add(FieldRow(T.Or("lblNewLicense", "Nieuwe licentie"), _license));
            lRoot.Children.Add(lCard);
            return lRoot;
        }

        private static Button BarButton(string aText, System.Windows.FrameworkElement aIcon)
        {
            Button lButton = new Button { Margin = new Thickness(0, 0, 6, 0) };
            lButton.SetResourceReference(FrameworkElement.StyleProperty, "ExeFlatButton");
            StackPanel lText = new StackPanel { Orientation = Orientation.Horizontal };
            aIcon.Margin = new Thickness(0, 0, 7, 0);
            aIcon.VerticalAlignment = VerticalAlignment.Center;
            lText.Children.Add(aIcon);
            lText.Children.Add(new TextBlock { Text = aText, VerticalAlignment = VerticalAlignment.Center });
            lButton.Content = lText;
            return lButton;
        }
        private static TextBlock Heading(string aText, double aTop = 0)
        {
            TextBlock lText = new TextBlock { Text = aText, Margin = new Thickness(0, aTop, 0, 8) };
    lText.SetResourceReference(FrameworkElement.StyleProperty, "ExeCardHeading");
            return lText;
        }
        /// <summary>
        /// Builds a two-column row with a fixed 170-pixel caption column and a star column for the
        /// value, so all values start at the same x position.
        /// </summary>
        private static Grid FieldRow(string aCaption, UIElement aValue)
        {
            Grid lRow = new Grid { Margin = new Thickness(0, 0, 0, 8) };
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(170) });
            lRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            TextBlock lCaption = new TextBlock { Text = aCaption, Margin = new Thickness(0, 0, 12, 0) };
    lCaption.SetResourceReference(FrameworkElement.StyleProperty, "ExeFieldLabel");
            lRow.Children.Add(lCaption);
            Grid.SetColumn(aValue, 1);
            lRow.Children.Add(aValue);
            return lRow;
        }

        /// <summary>
        /// Returns 0 for empty or unparseable text and clamps the rest to 0..2000, e.g. "2500"
        /// gives 2000. Calculate uses this value, not the raw text.
        /// </summary>
        private int MaxMembers
        {
            get
            {
                int lValue;
                return int.TryParse(_maxMembers.Text.Trim(), out lValue) ? Math.Max(0, Math.Min(2000, lValue)) : 0;
            }
        }

        private void Fill()
        {
            try
            {
                _license.Text = _club.LicenseKey ?? string.Empty;
                _dbKey.Text = Pairs(_user.UniqueDatabaseKey);
                DateTime lDate = _club.LicenseDate;
                // A stored year of 1900 or earlier is treated as unset, so the picker shows today
                // instead.
                _until.SelectedDate = lDate.Year > 1900 ? lDate.Date : DateTime.Today;
                _member.IsChecked = _club.MemberLicensed;
                _planner.IsChecked = _club.PlannerLicensed;
                _bar.IsChecked = _club.BarLicensed;
                // The employee module is not read from the club, so the box always starts
                // unchecked.
                _employee.IsChecked = false;
                int lMax = _club.MaxMembersLicensed;
                // A stored limit outside 0..2000 is shown as 0.
                _maxMembers.Text = (lMax <= 2000 && lMax >= 0 ? lMax : 0).ToString();
                // Set explicitly because setting IsChecked to false on an already unchecked box
                // raises no Unchecked event, so the limit box would otherwise stay enabled.
                _maxMembers.IsEnabled = _member.IsChecked.GetValueOrDefault();
            }
            catch (Exception lEx) { MessageDialog.Warn(this, lEx.Message); }
        }

        private void Calculate()
        {
            try
            {
                // With no date picked, today is used, so a key is always computed for some date.
                DateTime lUntil = (_until.SelectedDate ?? DateTime.Today).Date;
                // Only fills the new-licence box. Nothing is stored until Save runs.
                _license.Text = License.CalculateLicense("LICENSE_SECRET_PLACEHOLDER", lUntil, _user.UniqueDatabaseKey,
                    _member.IsChecked.GetValueOrDefault(), _planner.IsChecked.GetValueOrDefault(), _bar.IsChecked.GetValueOrDefault(), _employee.IsChecked.GetValueOrDefault(), MaxMembers);
            }
            catch (Exception lEx) { MessageDialog.Warn(this, lEx.Message); }
        }

        private void Save()
        {
            try
            {
                // Close is skipped when SetLicense throws, so the dialog stays open with the
                // entered key after the warning.
                _club.SetLicense(_license.Text.Trim());
                Close();
            }
            catch (Exception lEx) { MessageDialog.Warn(this, lEx.Message); }
        }

        /// <summary>
        /// Keeps at most 12 letters or digits and joins them in pairs with hyphens, e.g.
        /// "AB12:CD34EF56GH" becomes "AB-12-CD-34-EF-56". An odd count leaves a single last
        /// character ("ABC" gives "AB-C"), and null or empty input gives an empty string.
        /// </summary>
        private static string Pairs(string aKey)
        {
            string lChars = new string((aKey ?? string.Empty).Where(c => char.IsLetterOrDigit(c)).Take(12).ToArray());
            return string.Join("-", System.Linq.Enumerable.Range(0, (lChars.Length + 1) / 2)
                .Select(i => lChars.Substring(i * 2, Math.Min(2, lChars.Length - i * 2))));
        }
    }
}
