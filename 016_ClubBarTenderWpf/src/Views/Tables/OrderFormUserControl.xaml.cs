/*
 * Shows a single order by wrapping the given business-layer Order in an
 * OrderFormUserControlViewModel and making it the DataContext for the XAML bindings.
 */
using Club_BarTender_Wpf.ViewsModel;
using System.Windows;
using System.Windows.Controls;

namespace Club_BarTender_Wpf.Views.Tables
{
    public partial class OrderFormUserControl : BaseUserControl
    {


        public OrderFormUserControl(Drabezo.TorveNo.BusinessLayer.Order order)
        {
            InitializeComponent();
            DataContext = new OrderFormUserControlViewModel(order);

        }

        private void orderDataGrid_LoadingRow(object sender, System.Windows.Controls.DataGridRowEventArgs e)
        {

        }
    }
}
