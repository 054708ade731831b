/*
 * Lets the user choose a subscription type and a subscription, using a view model built around an
 * AddSubscriptionFormViewModel. Three toggle buttons act as a single-choice group that sets the
 * view model's subscriptionType. Clicking a bordered item passes the Subscription stored in its
 * Tag to the view model. RequestClose closes the host window held in Tag, and Unloaded removes
 * both the close handler and the Unloaded handler itself.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Club_BarTender_Wpf.Views
{
    /// <summary>
    /// Interaction logic for AddSubscriptionUserControl.xaml
    /// </summary>
    public partial class AddSubscriptionUserControl : BaseUserControl
    {
        private AddSubscriptionUserControlViewModel dataContext = null;

        public AddSubscriptionUserControl(AddSubscriptionFormViewModel aAddSubscriptionFormViewModel)
        {
            InitializeComponent();
            dataContext = new AddSubscriptionUserControlViewModel(aAddSubscriptionFormViewModel);
            DataContext = dataContext;
            dataContext.RequestClose += DataContext_RequestClose;
            this.Unloaded += AddSubscriptionUserControl_Unloaded;
        }

        /// <summary>
        /// Once RequestClose is detached here, a later close request from the view model no longer
        /// reaches this control.
        /// </summary>
        private void AddSubscriptionUserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                // → Event deregistrieren, damit das ViewModel und alles, was daran hängt,
                //   vom GC freigeräumt werden kann.
                if (dataContext != null)
                    dataContext.RequestClose -= DataContext_RequestClose;

                // Unsubscribe diese UserControl-Methode
                this.Unloaded -= AddSubscriptionUserControl_Unloaded;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(AddSubscriptionUserControl_Unloaded));
            }
        }

        private void DataContext_RequestClose()
        {
            try
            {
                // --> DataContext_RequestClose
                if (this.Tag != null)
                {
                    Window window = this.Tag as Window;
                    if (window != null)
                    {
                        window.Close();
                    }
                }
                // <-- DataContext_RequestClose
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, nameof(DataContext_RequestClose));
            }
        }

        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // --> ToggleButton_Click
                ToggleButton tb = (sender as ToggleButton);
                if (tb != null)
                {
                    // Clears all three toggles and re-checks only the clicked one. A second click
                    // on the active toggle therefore keeps it checked instead of unchecking it.
                    SubscriptionToggle.IsChecked = false;
                    TurnCardToggle.IsChecked = false;
                    CostToggle.IsChecked = false;
                    tb.IsChecked = true;

                    // Without a main view model the toggle visuals still change, but
                    // subscriptionType keeps its previous value.
                    if (CurrentMainViewModel == null) return;

                    // Compares against the x:Name set in XAML. A toggle with any other name is
                    // checked but sets no type.
                    if (tb.Name == "SubscriptionToggle")
                    {
                        dataContext.subscriptionType = SubType.Subscription;
                    }
                    else if (tb.Name == "TurnCardToggle")
                    {
                        dataContext.subscriptionType = SubType.VisitsLimited;
                    }
                    else if (tb.Name == "CostToggle")
                    {
                        dataContext.subscriptionType = SubType.Cost;
                    }
                }
                // <-- ToggleButton_Click
            }
            catch (Exception ex)  
            {
                HandleGeneralError(ex, nameof(ToggleButton_Click));
            }
        }

        private void subscription_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // --> subscription_MouseLeftButtonUp
                Border border = sender as Border;

                // Each item Border carries its Subscription in Tag. A Border whose Tag is null or
                // not a Subscription is ignored.
                if (border != null && border.Tag != null)
                {
                    Subscription tmpSub = border.Tag as Subscription;

                    if (tmpSub != null)
                    {
                        dataContext?.OnSubscriptionSelection(tmpSub);
                    }
                }
                // <-- subscription_MouseLeftButtonUp

            }
            catch (Exception ex) 
            {
                HandleGeneralError(ex, nameof(subscription_MouseLeftButtonUp));
            }
        }
    }
}
