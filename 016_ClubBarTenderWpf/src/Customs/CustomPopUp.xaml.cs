using System.Windows;
using System.Windows.Controls;
using Club_BarTender_Wpf.Customs;

namespace Club_BarTender_Wpf.Customs
{
    /// <summary>
    /// Interaction logic for CustomPopUp.xaml
    /// </summary>
    public partial class CustomPopUp : UserControl
    {
        public CustomPopUp()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces any earlier content of the body area.
        /// </summary>
        public void SetContent(UIElement content)
        {
            ContentArea.Content = content;
        }

        /// <summary>
        /// Na baze wyświetla pop-up na ekranie, ustawia mu właściwość Visibility na Visible
        /// </summary>
        public void Show()
        {
            Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Zamyka okno przechowywane we właściwości Tag, w którym wyświetlany jest pop-up
        /// </summary>
        public void Hide()
        {
            // Closing relies on the hosting window being stored in Tag; without it the pop-up
            // stays open.
            if (Tag is Window window)
            {
                window.Close();
            }
        }

        /// <summary>
        /// Na baze ustawia tytuł, tekst wyświetlany w Labelu na Górze popUpa
        /// </summary>
        /// <param name="title">Tekst z parametru ustawiany jako tytuł okna</param>
        public void SetTitle(string title)
        {
            txtTitle.Text = title;
        }


        /// <summary>
        /// Pokazuje lub ukrywa przycisk zamknij (X)
        /// </summary>
        /// <param name="IsVisible"></param>
        public void HideCloseButton(bool IsVisible)
        {
            // True shows the X button and false collapses it, despite the method name.
            btnClose.Visibility = IsVisible ? Visibility.Visible : Visibility.Collapsed;
        }
        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing the window fires its Closed handler, which undoes the dimming.
            Hide();
        }
    }

}
