/*
 * Code-behind for the stock screen. It creates a StockViewModel as the DataContext and turns a
 * row's edit button click into a stock change on that row.
 */
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.ViewsModel.Tables;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Club_BarTender_Wpf.Views.Tables
{
    public partial class StockUserControl : BaseUserControl
    {
        /// <summary>
        /// The same instance as the DataContext, kept typed so the handler needs no cast.
        /// </summary>
        private StockViewModel? dataContext;
        public StockUserControl()
        {
            InitializeComponent();
            DataContext = dataContext = new StockViewModel();
        }

        /// <summary>
        /// The clicked button's DataContext is the StockLineModel of its row. That row is set as
        /// SelectedItem before ChangeStock is called, so the selection always reflects the row that
        /// was clicked.
        /// </summary>
        private void btnEditStock_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                if(sender is Button button)
                {
                    if (button.DataContext is StockLineModel stockLineModel)
                    {
                        dataContext.SelectedItem = stockLineModel;
                        dataContext?.ChangeStock();
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(btnEditStock_Click));
            }
        }
    }
}
