/*
 * Page version of the options list. Its selection handler copies the selected SubscriptionModel
 * items into an OptionsPageViewModel whenever dataContext is set. DataContext_RequestClose closes
 * whatever window is stored in Tag.
 */
using ClubTablet.Models;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Data;
using ClubTablet.ViewModels;
namespace ClubTablet.Views
{
    public partial class OptionsPage : Page
    {
        private OptionsPageViewModel dataContext;
        public OptionsPage(ObservableCollection<SubscriptionModel> options)
        {
            InitializeComponent();
        }

        private void DataContext_RequestClose()
        {
            try
            {
                // The hosting window is read from Tag. When Tag is null or is not a Window, the
                // call does nothing.
                if (Tag != null)
                {
                    if (Tag is Window window)
                    {
                        window.Close();
                    }
                }
            }
            catch (Exception ex)
            {

            }
}

        private void lstbxOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                // Takes the ListBox's full current selection, not just the items in the event
                // arguments, so SelectedOptionsItems always mirrors everything that is selected.
                var options = (sender as ListBox).SelectedItems.Cast<SubscriptionModel>().ToList();

                if (options != null)
                {
                    dataContext.SelectedOptionsItems = new ObservableCollection<SubscriptionModel>(options.ToList());
                }

            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "lstbxOptions_SelectionChanged");
            }
        }
    }
}
