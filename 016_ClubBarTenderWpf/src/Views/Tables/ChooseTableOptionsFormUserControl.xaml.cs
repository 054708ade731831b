/*
 * Code-behind for a table options form that can be opened from a table item, a customer member
 * button or an employee. Each constructor loads the XAML content and then sets a
 * ChooseTableOptionsFormUserControlViewModel built from that source as the DataContext.
 */
using Drabezo.TorveNo.BusinessLayer;
using System.Windows;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.ViewsModel.Tables;

namespace Club_BarTender_Wpf.Views.Tables
{
    public partial class ChooseTableOptionsFormUserControl : BaseUserControl
    {

        public ChooseTableOptionsFormUserControl(PosTableItem posTableItem)
        {
            InitializeComponent();

            DataContext = new ChooseTableOptionsFormUserControlViewModel(posTableItem);
        }

        public ChooseTableOptionsFormUserControl(PosTableMemberButton posTableMemberButton)
        {
            InitializeComponent();

            DataContext = new ChooseTableOptionsFormUserControlViewModel(posTableMemberButton);
        }





        public ChooseTableOptionsFormUserControl(Employee employee)
        {
            InitializeComponent();

            DataContext = new ChooseTableOptionsFormUserControlViewModel(employee);
        }

    }
}
