using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    /// <summary>
    /// The arrangements (activities sold as one set over several days): the list on the left, the
    /// chosen one's description, number of days, prices and web visibility on the right.
    /// </summary>
    public class MultiActivityWindow : Window
    {
        private readonly ConnectedUser _user;
        private readonly ListBox _list = new ListBox { Width = 240, Margin = new Thickness(0, 0, 12, 0), DisplayMemberPath = nameof(MultiActivity.Description) };
        private readonly TextBox _description = new TextBox();
        private readonly TextBox _days = new TextBox { Width = 80, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly TextBox _cost1 = new TextBox { Width = 100, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly TextBox _cost2 = new TextBox { Width = 100, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly TextBox _cost3 = new TextBox { Width = 100, HorizontalAlignment = HorizontalAlignment.Left };
        private readonly CheckBox _web = new CheckBox { Margin = new Thickness(0, 6, 0, 0) };
        private MultiActivity _current;

        public MultiActivityWindow(Window aOwner, ConnectedUser aUser)
        {
            _user = aUser;
            if (aOwner != null && aOwner.IsVisible) Owner = aOwner;
            WindowStartupLocation = WindowStartupLocation.CenterOwner;
            Title = T.Or("LBLARRANGEMENTS", "Arrangementen");
            Width = 700;
            Height = 460;

            StackPanel lForm = new StackPanel();
            Field(lForm, T.Or("lbldescription", "Omschrijving"), _description);
            Field(lForm, T.Or("lblTotalDays", "Aantal dagen"), _days);
            Field(lForm, T.Or("lblCost1", "Prijs 1"), _cost1);
            Field(lForm, T.Or("lblCost2", "Prijs 2"), _cost2);
            Field(lForm, T.Or("lblCost3", "Prijs 3"), _cost3);
            _web.Content = T.Or("lblWebVisible", "Zichtbaar op het web");
            lForm.Children.Add(_web);

            StackPanel lButtons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 12, 0, 0) };
            lButtons.Children.Add(Button(T.Or("btnNew", "Nieuw"), New));
            lButtons.Children.Add(Button(T.Or("btnDelete", "Verwijderen"), Delete));
            lButtons.Children.Add(Button(T.Or("btnSave", "Opslaan"), Save));
            lButtons.Children.Add(Button(T.Or("btnClose", "Sluiten"), Close));

            DockPanel lRight = new DockPanel();
            DockPanel.SetDock(lButtons, Dock.Bottom);
            lRight.Children.Add(lButtons);
            lRight.Children.Add(lForm);
            DockPanel lRoot = new DockPanel { Margin = new Thickness(12) };
            DockPanel.SetDock(_list, Dock.Left);
            lRoot.Children.Add(_list);
            lRoot.Children.Add(lRight);
            Content = lRoot;

            _list.SelectionChanged += (s, e) => Show(_list.SelectedItem as MultiActivity);
            Fill(0);
        }

        private static void Field(Panel aForm, string aCaption, UIElement aField)
        {
            aForm.Children.Add(new TextBlock { Text = aCaption, Margin = new Thickness(0, 6, 0, 2) });
            aForm.Children.Add(aField);
        }

        private static Button Button(string aText, Action aClick)
        {
            Button lButton = new Button { Content = aText, MinWidth = 90, Margin = new Thickness(6, 0, 0, 0) };
            lButton.Click += (s, e) => aClick();
            return lButton;
        }

        private void Fill(int aSelectId)
        {
            try
            {
                MultiActivities lAll = new MultiActivities(_user);
                _list.ItemsSource = lAll.MultiActivityList.OrderBy(m => m.Description).ToList();
                _list.SelectedItem = lAll.MultiActivityList.FirstOrDefault(m => m.Id == aSelectId);
                if (_list.SelectedItem == null) Show(null);
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Show(MultiActivity aItem)
        {
            _current = aItem;
            _description.Text = aItem?.Description ?? string.Empty;
            _days.Text = aItem == null ? string.Empty : aItem.TotalDays.ToString(CultureInfo.CurrentCulture);
            _cost1.Text = aItem == null ? string.Empty : aItem.Cost1.ToString("N2", CultureInfo.CurrentCulture);
            _cost2.Text = aItem == null ? string.Empty : aItem.Cost2.ToString("N2", CultureInfo.CurrentCulture);
            _cost3.Text = aItem == null ? string.Empty : aItem.Cost3.ToString("N2", CultureInfo.CurrentCulture);
            _web.IsChecked = aItem?.WebVisible ?? false;
        }

        private void New()
        {
            _list.SelectedItem = null;
            Show(new MultiActivity(_user));
            _description.Focus();
        }

        private void Save()
        {
            if (_current == null) return;
            if (_description.Text.Trim().Length == 0) { MessageDialog.Warn(this, T.Or("msgDescriptionRequired", "Geef een omschrijving.")); return; }
            if (!int.TryParse(_days.Text.Trim(), out int lDays) || lDays < 1) { MessageDialog.Warn(this, T.Or("msgInvalidNumber", "Geef een geldig aantal dagen.")); return; }
            if (!Money(_cost1, out decimal lCost1) || !Money(_cost2, out decimal lCost2) || !Money(_cost3, out decimal lCost3))
            {
                MessageDialog.Warn(this, T.Or("msgInvalidAmount", "Geef een geldig bedrag."));
                return;
            }
            try
            {
                _current.Description = _description.Text.Trim();
                _current.TotalDays = lDays;
                _current.Cost1 = lCost1;
                _current.Cost2 = lCost2;
                _current.Cost3 = lCost3;
                _current.WebVisible = _web.IsChecked == true;
                _current.Update(_user.CurrentEmployee?.FullName ?? string.Empty);
                Fill(_current.Id);
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private void Delete()
        {
            if (_current == null || _current.IsNew) return;
            if (!MessageDialog.Ask(this, T.Or("msgAskDelete", "Verwijderen?"), _current.Description)) return;
            try
            {
                _current.Delete(_user.CurrentEmployee?.FullName ?? string.Empty);
                Fill(0);
            }
            catch (Exception lEx)
            {
                MessageDialog.Warn(this, lEx.Message);
            }
        }

        private static bool Money(TextBox aBox, out decimal aValue)
        {
            string lText = aBox.Text.Trim();
            if (lText.Length == 0) { aValue = 0; return true; }
            return decimal.TryParse(lText, NumberStyles.Number, CultureInfo.CurrentCulture, out aValue) && aValue >= 0;
        }
    }
}
