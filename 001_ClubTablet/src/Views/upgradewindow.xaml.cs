/*
 * Code-behind for an upgrade page with two list boxes, one of current options and one of available
 * ones, that feed their selections to a view model created as the data context. Each selection
 * change copies the list box's selected items into a fresh observable collection on the view
 * model, then calls the matching view-model handler. A preview mouse handler lets a click on an
 * already selected item deselect it. Exceptions go to the view model's error handler along with
 * the handler's name.
 */
using ClubTablet.Helpers;
using ClubTablet.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace ClubTablet.Views
{
    public partial class UpgradeWindow : Page
    {
        /// <summary>
        /// Created in the constructor and used by every handler; handlers return early or use
        /// null-conditional calls when it is null.
        /// </summary>
        UpgradeWindowViewModel dataContext;

        public UpgradeWindow()
        {
            InitializeComponent();

            // Data context
            this.DataContext = dataContext = new UpgradeWindowViewModel();
        }

        private void lstbxCurrentOptions_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (dataContext is null) return;

                // Cast throws if any selected item is not a SubscriptionOptionModel, and a sender
                // that is not a ListBox throws on the null; both reach the catch. An empty
                // selection gives an empty list, not null.
                List<Models.SubscriptionOptionModel> selectedItems = (sender as ListBox).SelectedItems
                         .Cast<Models.SubscriptionOptionModel>()
                         .ToList();

                if (selectedItems != null && selectedItems is List<Models.SubscriptionOptionModel> selectedSubscriptionOptionModelItems)
                {
                    // The copied collection is assigned before the view-model handler runs, so
                    // that handler sees the current selection. Each change replaces the collection
                    // rather than updating it in place.
                    dataContext.lstbxCurrentOptionsSelectedItems = new System.Collections.ObjectModel.ObservableCollection<Models.SubscriptionOptionModel>(
                        selectedSubscriptionOptionModelItems);

                    dataContext?.lstbxCurrentOptions_SelectionChanged(sender, e);
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(lstbxCurrentOptions_SelectionChanged));
            }
        }

        private void ListBoxItem_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                var listBoxItem = sender as ListBoxItem;
                // Finds the ListBox that owns this item container; this is null if the item is not
                // hosted in a ListBox, and the press is then left alone.
                var listBox = ItemsControl.ItemsControlFromItemContainer(listBoxItem) as ListBox;

                if (listBoxItem != null && listBox != null && listBoxItem.IsSelected)
                {
                    // Deselect item if it's already selected
                    listBoxItem.IsSelected = false;
                    // Marking the event handled stops the ListBox from processing the press and
                    // selecting the item again, so clicking a selected item toggles it off.
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(ListBoxItem_PreviewMouseDown));
            }
        }

        private void lstbxvailableOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dataContext is null) return;

                // Same copy-then-notify steps as the current-options handler, applied to the
                // available-options list and its own view-model collection.
                List<Models.SubscriptionOptionModel> selectedItems = (sender as ListBox).SelectedItems
                         .Cast<Models.SubscriptionOptionModel>()
                         .ToList();

                if (selectedItems != null && selectedItems is List<Models.SubscriptionOptionModel> selectedSubscriptionOptionModelItems)
                {
                    dataContext.lstbxAvailableOptionsSelectedItems = new System.Collections.ObjectModel.ObservableCollection<Models.SubscriptionOptionModel>(
                        selectedSubscriptionOptionModelItems);

                    dataContext?.lstbxvailableOptions_SelectionChanged(sender, e);
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(lstbxvailableOptions_SelectionChanged));
            }
        }
    }
}
