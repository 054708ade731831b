/*
 * Modal dialog that lists the options of the subscription chosen on NewSubscription. It builds an
 * OptionsPageViewModel from that page's view model and from itself, so the two pages share state
 * and the view model can act on this window. Clicks toggle items directly, and the selection
 * handler copies the ListBox selection into the view model.
 */
using ClubTablet.Models;
using ClubTablet.ViewModels;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ClubTablet.Views
{
    public partial class OptionsWindow : Window
    {
        private OptionsPageViewModel dataContext;

        public OptionsWindow(NewSubscriptionViewModel newSubscriptionViewModel)
        {
            InitializeComponent();
            this.DataContext = dataContext = new OptionsPageViewModel(newSubscriptionViewModel,this);
        }

        private void lstbxOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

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

        private void lstbxOptions_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Walks up from the clicked visual to its ListBoxItem, so clicks on text or images
            // inside an item also count. Clicks outside any item are left to the ListBox.
            var item = VisualExtensions.FindParent<ListBoxItem>(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                // Flipping the selection and marking the event handled lets a tap add or remove
                // one item without modifier keys. It also stops the ListBox's own click handling
                // from replacing the selection.
                item.IsSelected = !item.IsSelected;
                e.Handled = true;
            }
        }
    }
}
