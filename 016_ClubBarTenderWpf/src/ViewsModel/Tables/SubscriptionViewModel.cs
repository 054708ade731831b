/*
 * Builds the list of a member's open subscriptions with a leading add-button entry, and marks the
 * entries already added to the current calculation. SetSubscriptionData fills the STMEMBERPAY
 * table for the main view model's member and keeps rows with a positive remainder. It loads each
 * kept row as a MemberSubscription and wraps it in a model with a themed background.
 * ColorSubscriptionButtons matches the calculation page's added articles to these entries by pay
 * sequence number. SubscriptionReminderUserControlViewModel calls it after adding a subscription
 * line.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace Club_BarTender_Wpf.ViewsModel.Tables
{
    public class SubscriptionViewModel : BaseViewModel
    {
        private ObservableCollection<MemberSubscriptionModel> _Membersubscriptiondata;
        private Visibility _DataGridVisibility;
        private Visibility _DataNotFoundMessageVisibility;
        /// <summary>
        /// Dataset whose STMEMBERPAY table is filled on each load. Each view model instance gets
        /// its own.
        /// </summary>
        DLMember DlMember1 = new DLMember();


        public ObservableCollection<MemberSubscriptionModel> Membersubscriptiondata
        {
            get => _Membersubscriptiondata;
            set
            {
                _Membersubscriptiondata = value;

                OnPropertyChanged(nameof(Membersubscriptiondata));
            }

        }
        public Visibility DataGridVisibility
        {
            get => _DataGridVisibility;
            set
            {
                _DataGridVisibility = value;
                OnPropertyChanged(nameof(DataGridVisibility));
            }
        }
        public Visibility DataNotFoundMessageVisibility
        {
            get => _DataNotFoundMessageVisibility;
            set
            {
                _DataNotFoundMessageVisibility = value;
                OnPropertyChanged(nameof(DataNotFoundMessageVisibility));
            }
        }
        public SubscriptionViewModel()
        {
            SetSubscriptionData();
        }
        public void SetSubscriptionData()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }

                if (CurrentMainViewModel == null)
                {
                    return;
                }

                Membersubscriptiondata = new ObservableCollection<MemberSubscriptionModel>();
                MemberSubscriptionModel lnewSubscpriptionData = new MemberSubscriptionModel()
                {
                    IsAddButton = true,
                };
                // The add-button entry is always first in the list and carries no
                // MemberSubscription.
                Membersubscriptiondata.Add(lnewSubscpriptionData);

                // Rows are loaded for the member held in CurrentMainViewModel.mMember, so that
                // member must be set before this runs.
                ConnectedUser.TableAdapters.MemberPayTableAdapter.FillByMemberIdWithRemainder(DlMember1.STMEMBERPAY, CurrentMainViewModel.mMember.MemberId);

                int lCount = 0;
                // The Border exists only to resolve the "SelectedItemBackGround" resource
                // reference. Its resulting Background brush is then copied onto each line.
                Border border = new Border();                
                border.SetResourceReference(Border.BackgroundProperty, "SelectedItemBackGround");
                foreach (STMEMBERPAYRow row in DlMember1.STMEMBERPAY.Rows)
                {
                    // Rows with a remainder of zero or less are skipped.
                    if (row.remainder > 0)
                    {
                        MemberSubscription memberSubscription = new MemberSubscription(ConnectedUser, row.pay_sequence);
                        MemberSubscriptionModel line = new MemberSubscriptionModel()
                        {
                            BeginDate = memberSubscription.BeginDate,
                            EndDate = memberSubscription.EndDate,
                            TotalAmount = memberSubscription.TotalAmount,
                            Description = memberSubscription.Subscription.Description,
                            Remainder = memberSubscription.Remainder,
                            MemberSubscription = memberSubscription,
                        };                       
                        line.BackGround = border.Background;
                        Membersubscriptiondata.Add(line);
                        lCount++;
                    }
                }
                // Because the add-button entry is always present, Count is at least 1 here. The
                // grid is therefore shown and the message collapsed even when no row had a
                // positive remainder.
                DataGridVisibility = Membersubscriptiondata.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
                DataNotFoundMessageVisibility = Membersubscriptiondata.Count > 0 ? Visibility.Collapsed : Visibility.Visible;
            }
            catch (System.Exception ex)
            {
                HandleGeneralError(ex, System.Reflection.MethodBase.GetCurrentMethod()?.Name);
            }
        }
        public void ColorSubscriptionButtons()
        {
            try
            {
                if (CurrentMainViewModel == null)
                {
                    return;
                }

                if (CurrentMainViewModel.CalculationPageViewModel == null)
                {
                    return;
                }

                // Each added article is compared with every list entry. Matches set IsSelected to
                // true, but non-matches are not reset, so earlier selections remain marked.
                foreach (AddedPosItemCustomControl lartile in CurrentMainViewModel.CalculationPageViewModel.AddedArticlesItem)
                {
                    if (lartile != null)
                    {
                        foreach (MemberSubscriptionModel lSubtile in Membersubscriptiondata)
                        {
                            // IsAddButton is tested first so the short-circuit avoids reading
                            // MemberSubscription on the add-button entry, where it was never set.
                            if (lSubtile.IsAddButton == false && lSubtile.MemberSubscription.Id == lartile.PaySequenceNo)
                            {
                                lSubtile.IsSelected = true;
                            }
                        }
                    }
                }
            }
            catch (System.Exception ex)
            {
                HandleGeneralError(ex, System.Reflection.MethodBase.GetCurrentMethod()?.Name);
            }
        }

    }
}
