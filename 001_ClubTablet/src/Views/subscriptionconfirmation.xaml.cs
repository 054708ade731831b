/*
 * Code-behind for a subscription confirmation page that creates a view model as its data context
 * and forwards UI events to it. The constructor and each member-button click build one styled
 * button per family member, tagged with the member id and wired back to the same click handler.
 * Date and payment-plan changes become view-model calls. Exceptions in the handlers go to the view
 * model's error handler along with the handler's name.
 */
using Drabezo.TorveNo.BusinessLayer;
using ClubTablet.Helpers;
using ClubTablet.ViewModels;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using static ClubTablet.Views.MemberChoice;

namespace ClubTablet.Views
{
    public partial class SubscriptionConfirmation : Page
    {
        /// <summary>
        /// Set once in the constructor and shared by every handler; each handler either returns
        /// early or uses a null-conditional call when it is null.
        /// </summary>
        SubscriptionConfirmationViewModel dataContext;

        public SubscriptionConfirmation()
        {
            InitializeComponent();

            // Data context
            this.DataContext = dataContext = new SubscriptionConfirmationViewModel();

            //Members combo
            Style _triggerStyle = (Style)Application.Current.FindResource("TriggerStyle");

            // One button per entry in the shared GlobalValues.FamilyMembers list; an empty list
            // yields no buttons.
            foreach (Member member in GlobalValues.FamilyMembers)
            {
                // Tag carries the member id so Btn_Click can read it back from the sender.
                var c = new System.Windows.Controls.Button
                {
                    Content = member.FullName,
                    Tag = member.MemberId,
                    MaxHeight = 200,
                    Style = _triggerStyle,
                    Foreground = System.Windows.Media.Brushes.White,
                    Margin = new Thickness(2),
                    Height = 30,
                };

                // A click re-enters Btn_Click, which runs this same build loop again.
                c.Click += Btn_Click;
            }
        }





        /// <summary>
        /// Minimizes and re-maximizes the main window held by the view model, reads the member id
        /// from the clicked button, then rebuilds the per-member buttons as the constructor does.
        /// </summary>
        private void Btn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (dataContext is null) return;

                // Minimize the window to simulate clicking outside
                dataContext.CurrentMainWindow.WindowState = WindowState.Minimized;

                var btn = ((Button)sender);
                // Unboxing succeeds only when Tag holds a boxed int; any other type throws and
                // lands in the catch below.
                var id = ((int)btn.Tag);
                // Wait for a short time to make sure the window has minimized
                System.Threading.Thread.Sleep(10);

                // Restore the window to normal state
                dataContext.CurrentMainWindow.WindowState = WindowState.Maximized;

                //Members combo
                Style _triggerStyle = (Style)Application.Current.FindResource("TriggerStyle");

                foreach (Member member in GlobalValues.FamilyMembers)
                {
                    var c = new System.Windows.Controls.Button
                    {
                        Content = member.FullName,
                        Tag = member.MemberId,
                        MaxHeight = 200,
                        Style = _triggerStyle,
                        Foreground = System.Windows.Media.Brushes.White,
                        Margin = new Thickness(2),
                        Height = 30,
                    };

                    c.Click += Btn_Click;
                }
            }
            catch (Exception ex)
            {
                // dataContext is non-null here, because the null check above is the first
                // statement and returns before anything can throw.
                dataContext.HandleGeneralError(ex, nameof(Btn_Click));
            }
        }

        private void DatePicker_SelectedDateChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (dataContext is null) return;

                dataContext.dateselected = true;
                // ResetInfo runs before CheckRadioButton, so the radio check sees the state after
                // the reset rather than the values from before the date change.
                dataContext.ResetInfo();
                dataContext.CheckRadioButton();
            }
            catch (Exception ex)
            {
                dataContext.HandleGeneralError(ex, nameof(DatePicker_SelectedDateChanged));
            }
        }

        /// <summary>
        /// Mouse-button variant; it and the RoutedEventArgs overload below both forward to the same
        /// view-model method, so either event selects that option.
        /// </summary>
        private void rdbCofidis_Checked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            dataContext?.rdbCofidis_Checked();
        }

        private void rdbNow_Checked(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            dataContext?.rdbNow_Checked();
        }
        
        private void rdbCofidis_Checked(object sender, RoutedEventArgs e)
        {
            dataContext?.rdbCofidis_Checked();
        }

        /// <summary>
        /// Index 0 maps to rdbNow_Checked, and any other index maps to rdbCofidis_Checked,
        /// including -1 when the selection is cleared. For example, SelectedIndex 2 takes the else
        /// branch.
        /// </summary>
        private void cmbPaymentPlane_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (sender is ComboBox combo)
                {
                    if (combo.SelectedIndex == 0)
                    {
                        dataContext?.rdbNow_Checked();
                    }
                    else
                    {
                        dataContext?.rdbCofidis_Checked();
                    }
                }
            }
            catch (Exception ex)
            {
                dataContext?.HandleGeneralError(ex, nameof(cmbPaymentPlane_SelectionChanged));
            }
        }
    }
}
