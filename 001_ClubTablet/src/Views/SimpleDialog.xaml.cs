/*
 * Small OK/Cancel dialog. The overload that takes a string pre-fills txt_Response with it. Setting
 * DialogResult closes a window shown with ShowDialog, which then returns true for OK and false for
 * Cancel.
 */
using System.Windows;
using System.Windows.Controls;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for SimpleDialog.xaml
    /// </summary>
    public partial class SimpleDialog : Window
    {
        public SimpleDialog()
        {
            InitializeComponent();
        }

        public SimpleDialog(string input)
        {
            InitializeComponent();
            txt_Response.Text = input;
        }

        private void btn_Ok_Click(object sender, RoutedEventArgs e) {this.DialogResult = true;}
        private void btn_Cancel_Click(object sender, RoutedEventArgs e) { this.DialogResult = false; }
    }
}
