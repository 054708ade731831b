using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Drabezo.TorveNo.BusinessLayer;

namespace Club_Desk
{
    /// <summary>Eén kiesbare rij in <see cref="SubPickerWindow"/>.</summary>
    public class SubPickRow
    {
        public string Title { get; set; }
        public string Subtitle { get; set; }
        public string AmountFmt { get; set; }   // voorgeformatteerd bedrag voor de weergave
        public decimal Amount { get; set; }
        public object Tag { get; set; }         // het object achter de rij
    }

    /// <summary>
    /// Huisstijl-kiezer voor terugkerende verkopen: grote optietegels in plaats van een native MessageBox.
    /// </summary>
    public partial class SubPickerWindow : Window
    {
        /// <summary>Het gekozen object, of null bij annuleren.</summary>
        public object SelectedTag { get; private set; }

        /// <summary>De gekozen rij (bedrag + tag), of null bij annuleren.</summary>
        public SubPickRow SelectedRow { get; private set; }

        public SubPickerWindow(string title, List<SubPickRow> rows, string glyph = null)
        {
            InitializeComponent();
            lblTitle.Text = title;
            if (!string.IsNullOrEmpty(glyph))
            {
                icoTitle.Text = glyph;
            }
            list.ItemsSource = rows;
            // A null or empty list shows the "nothing to choose" text; only Annuleren or ✕ can
            // then close the window.
            if (rows == null || rows.Count == 0)
            {
                lblEmpty.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Each row button gets its SubPickRow as DataContext from the item template. Clicking one
        /// sets both selected properties and closes the dialog with true.
        /// </summary>
        private void Row_Click(object sender, RoutedEventArgs e)
        {
            var row = (sender as FrameworkElement)?.DataContext as SubPickRow;
            // The log call runs before the null check, so it uses null-safe access and an amount
            // of 0.
            DebugLog.Method(row?.Title + " · " + Currency.Fmt(row?.Amount ?? 0m));
            if (row == null)
            {
                return;   // zonder rij-data valt er niets te kiezen
            }
            SelectedRow = row;
            SelectedTag = row.Tag;
            DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }
    }
}
