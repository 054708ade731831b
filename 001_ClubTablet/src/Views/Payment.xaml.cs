/*
 * Payment page that only builds its XAML and binds it to a new PaymentViewModel, which holds the
 * page's logic.
 */
using ClubTablet.Models;
using System.Windows.Controls;
using ClubTablet.ViewModels;
using ClubTablet.Utilities;
using Drabezo.TorveNo.BusinessLayer;
using System.Windows;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for Payment.xaml
    /// </summary>
    public partial class Payment : Page
    {
        public Payment()
        {
            InitializeComponent();
            this.DataContext = new PaymentViewModel();
        }
    }
}
