/*
 * Code-behind for the page where a member picks a new subscription. Tapping a subscription's
 * border highlights it, pushes it into the shared NewSubscriptionViewModel and asks the view model
 * to work out the subscription's options. When that leaves any options in lstbxOptions, a modal
 * OptionsWindow opens on the same view model, and the main window's overlay is shown for as long
 * as the dialog is open. The previousItem field remembers the last highlighted border, so earlier
 * highlights are reset. Every handler passes its exceptions to HandleGeneralError on the view
 * model, together with its own name.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using ClubTablet.ViewModels;
using ClubTablet.Models;
using System.Resources;
using ClubTablet.Utilities;
using System.Drawing;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.BusinessLayer;

namespace ClubTablet.Views
{
    /// <summary>
    /// Interaction logic for NewSubscription.xaml
    /// </summary>
    public partial class NewSubscription : Page
    {
        /// <summary>
        /// Created once in the constructor and also set as DataContext, so the bindings and the
        /// handlers work on the same instance. Each handler returns early when it is null.
        /// </summary>
        private NewSubscriptionViewModel dataContext;


        /// <summary>
        /// Border that was tapped last. Its brush goes back to the BorderBrush resource before the
        /// next border is highlighted. It is null until the first tap.
        /// </summary>
        private Border previousItem = null;

        public NewSubscription()
        {
            InitializeComponent();
            this.DataContext = dataContext = new NewSubscriptionViewModel();
        }

        private void lstbxOptions_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                // Every selected item is cast to SubscriptionModel. An item of any other type
                // would throw, and the catch below would handle it.
                var options = (sender as ListBox).SelectedItems.Cast<SubscriptionModel>().ToList();

                if (options != null)
                {
                    // A new collection replaces the old one instead of being edited in place. This
                    // way the view model holds the full current selection before its own handler
                    // runs.
                    dataContext.SelectedOptionsItems = new ObservableCollection<SubscriptionModel>(options.ToList());
                    dataContext.lstbxOptions_SelectionChanged(sender,e);
                }

            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "lstbxOptions_SelectionChanged");
            }
        }

        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;

                ListBoxItem item = sender as ListBoxItem;
                if (item != null)
                {
                    if (item != null)
                    {
                        // Marking the press as handled on an already selected item stops the
                        // ListBox from acting on it, so a selected item stays selected.
                        if (item.IsSelected == true)
                        {
                            e.Handled = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "ListBoxItem_PreviewMouseLeftButtonDown");
            }
        }

        private void Border_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (dataContext == null)
                    return;


                if (previousItem != null)
                {
                    previousItem.BorderBrush = (System.Windows.Media.Brush)System.Windows.Application.Current.Resources["BorderBrush"];
                }

                Border item = sender as Border;
                if (item != null)
                {
                    previousItem = item;
                    // EnterKeyBackGround marks the chosen border. Together with the reset above,
                    // only the most recently tapped border keeps this brush.
                    item.BorderBrush = (System.Windows.Media.Brush)System.Windows.Application.Current.Resources["EnterKeyBackGround"];
                    dataContext.SelectedSubscriptionItem = item.DataContext as Subscription;
                    // The subscription selection is rebuilt as a collection with one item, the
                    // tapped subscription, before the view model is asked to react.
                    dataContext.SelectedSubscriptionsItems = new ObservableCollection<Subscription>();
                    dataContext.SelectedSubscriptionsItems.Add(dataContext.SelectedSubscriptionItem);

                    dataContext.lstbxSubscriptions_SelectionChanged();



                    // The dialog opens only when the view model's selection step has left at least
                    // one option. Otherwise the tap only selects the subscription.
                    if (dataContext.lstbxOptions != null && dataContext.lstbxOptions.Count > 0)
                    {
                        OptionsWindow optionsWindow = new OptionsWindow(dataContext)
                        {
                            Owner = System.Windows.Application.Current.MainWindow
                        };

                        // När dialogen stängs – slå av låset
                        optionsWindow.Closed += (s1, e1) =>
                        {
                            // Hides the overlay that was shown just before ShowDialog, so the main
                            // window is unlocked whichever way the dialog is closed.
                            dataContext.CurrentMainWindow?.HideOverlay();
                            
                        };

                        // Viktigt! Dela samma overlay med detta fönster
                        dataContext.CurrentMainWindow?.ShowOverlay();
                        // ShowDialog blocks until the options window closes. The overlay therefore
                        // has to be shown before this call.
                        optionsWindow.ShowDialog();
                    }

                }


            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, "Border_MouseLeftButtonUp");

            }
        }
    }
}
