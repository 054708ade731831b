using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubMaintenance
{
    /// <summary>
    /// Adds a parameter: name, value (one or more lines), the club it is for (0 = every club), a
    /// comment and whether its changes are logged. The insert is written to the audit trail.
    /// </summary>
    public partial class NewParameterWindow : Window
    {
        private readonly ConnectedUser _user;

        public NewParameterWindow(ConnectedUser aUser)
        {
            InitializeComponent();
            _user = aUser;
            List<object> lOwners = new List<object> { new { Id = 0, Text = "0 - " + T.Get("lblclubs") } };
            try
            {
                lOwners.AddRange(aUser.Clubs.OrderBy(c => c.Id).Select(c => (object)new { Id = c.Id, Text = c.Id + " - " + c.Description }));
            }
            catch (Exception ex)
            {
                (Application.Current as App)?.LogException(ex);
            }
            cmbOwner.ItemsSource = lOwners;
            cmbOwner.SelectedIndex = 0;
            Loaded += (s, e) => txtName.Focus();
        }

        private void MultiLine_Changed(object sender, RoutedEventArgs e)
        {
            bool lMulti = chkMultiLine.IsChecked == true;
            txtValue.AcceptsReturn = lMulti;
            txtValue.TextWrapping = lMulti ? TextWrapping.Wrap : TextWrapping.NoWrap;
            txtValue.Height = lMulti ? 120 : double.NaN;
            txtValue.VerticalScrollBarVisibility = lMulti ? System.Windows.Controls.ScrollBarVisibility.Auto : System.Windows.Controls.ScrollBarVisibility.Disabled;
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            string lName = txtName.Text.Trim();
            int lOwnerId = cmbOwner.SelectedValue is int i ? i : 0;
            if (lName.Length == 0)
            {
                txtName.Focus();
                return;
            }
            if (_user.Parameters.HasParameter(lName, lOwnerId, true))
            {
                ShowError(T.Get("msgParameterExists"));
                return;
            }
            string lValue = txtValue.Text ?? string.Empty;
            if (!_user.Parameters.Insert(lName, lValue, lOwnerId, txtComment.Text.Trim(), _user.CurrentEmployee?.FullName ?? string.Empty, chkLogging.IsChecked == true))
            {
                ShowError(T.Get("msgParameterExists"));
                return;
            }
            Audit.Log(_user, "auditParameterAdded", string.Empty, Audit.Parameter(lName, lValue), lOwnerId);
            DialogResult = true;
        }

        private void ShowError(string aText)
        {
            lblError.Text = aText;
            lblError.Visibility = Visibility.Visible;
        }
    }
}
