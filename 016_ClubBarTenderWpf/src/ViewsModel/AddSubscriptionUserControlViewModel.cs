/*
 * Lets the user pick one active subscription from ConnectedUser, grouped by GroupId, and hands it
 * to an AddSubscriptionFormViewModel. The constructor hides the button of each subscription type
 * that has no active entries, then builds SubscriptionGroups for the current type. Changing
 * subscriptionType rebuilds that list, and an empty type falls through to the next. A selection is
 * written back to the form as a SubscriptionModel before RequestClose is raised. The close command
 * raises it without a selection and clears the form's OpenSubscriptionPopup flag.
 */
#nullable disable
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;

namespace Club_BarTender_Wpf.ViewsModel;

/// <summary>
/// Carries only the id and description of the chosen subscription back to the form view model; it
/// is filled in OnSubscriptionSelection.
/// </summary>
public class SubscriptionModel //Model to handle the view Model of subscriptions
{
    public int SubcriptionId { get; set; }

    public string Description { get; set; }
}

public class AddSubscriptionUserControlViewModel : BaseViewModel
{
    /// <summary>
    /// Owning form view model. It receives the selection, and CloseCommand clears its popup flag
    /// without checking it for null.
    /// </summary>
    private AddSubscriptionFormViewModel lAddSubscriptionFormViewModel;

    public event Action RequestClose;
    SubType _subscriptionType = SubType.Subscription;

    private ObservableCollection<SubscriptionItemGroup> _SubscriptionGroups;

    private Visibility _DataNotFoundMessageVisibility = Visibility.Collapsed;
    /// <summary>
    /// The three button visibilities start at Visible, the default value of the Visibility enum,
    /// and this class only ever sets them to Collapsed.
    /// </summary>
    private Visibility _SubscriptonButtonVisibility;
    private Visibility _TurnCardButtonVisibility;
    private Visibility _CostButtonVisibility;

    public AddSubscriptionUserControlViewModel(AddSubscriptionFormViewModel aAddSubscriptionFormViewModel)
    {
        lAddSubscriptionFormViewModel = aAddSubscriptionFormViewModel;

        // These queries only decide which buttons stay visible; the list that is actually bound is
        // built separately in SetSubscriptionsDropDown.
        var membershipSubscriptions = ConnectedUser.Subscriptions.SubscriptionList.Where(x => x.Active && x.SubscriptionType == SubType.Subscription).GroupBy(x => x.GroupId).ToList();
        var saleSubscriptions = ConnectedUser.Subscriptions.SubscriptionList.Where(x => x.Active && x.SubscriptionType == SubType.VisitsLimited).GroupBy(x => x.GroupId).ToList();
        var serviceSubscriptions = ConnectedUser.Subscriptions.SubscriptionList.Where(x => x.Active && x.SubscriptionType == SubType.Cost).GroupBy(x => x.GroupId).ToList();

        if (membershipSubscriptions == null || membershipSubscriptions.Count == 0)
        {
            SubscriptonButtonVisibility = Visibility.Collapsed;
        }
        if (saleSubscriptions == null || saleSubscriptions.Count == 0)
        {
            TurnCardButtonVisibility = Visibility.Collapsed;
        }
        if (serviceSubscriptions == null || serviceSubscriptions.Count == 0)
        {
            CostButtonVisibility = Visibility.Collapsed;
        }

        SetSubscriptionsDropDown();
    }
    public SubType subscriptionType
    {
        get => _subscriptionType;
        set
        {
            _subscriptionType = value;
            SetSubscriptionsDropDown();
            OnPropertyChanged(nameof(subscriptionType));
        }
    }
    public ObservableCollection<SubscriptionItemGroup> SubscriptionGroups
    {
        get => _SubscriptionGroups;
        set
        {
            _SubscriptionGroups = value;
            OnPropertyChanged(nameof(SubscriptionGroups));
        }
    }

    public Visibility SubscriptonButtonVisibility
    {
        get => _SubscriptonButtonVisibility;
        set
        {
            _SubscriptonButtonVisibility = value;
            OnPropertyChanged(nameof(SubscriptonButtonVisibility));
        }
    }

    public Visibility TurnCardButtonVisibility
    {
        get => _TurnCardButtonVisibility;
        set
        {
            _TurnCardButtonVisibility = value;
            OnPropertyChanged(nameof(TurnCardButtonVisibility));
        }
    }

    public Visibility CostButtonVisibility
    {
        get => _CostButtonVisibility;
        set
        {
            _CostButtonVisibility = value;
            OnPropertyChanged(nameof(CostButtonVisibility));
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

    public void Close()
    {
        RequestClose?.Invoke();
    }

    public void SetSubscriptionsDropDown()
    {
        try
        {
            // A fresh collection replaces the old one on each rebuild. After a fall-through, the
            // outer call's loop runs over an empty list, so the groups left bound are those built
            // by the nested call.
            SubscriptionGroups = new ObservableCollection<SubscriptionItemGroup>();

            DataNotFoundMessageVisibility = Visibility.Collapsed;
            var subscriptiongroups = ConnectedUser.Subscriptions.SubscriptionList.Where(x => x.Active && x.SubscriptionType == subscriptionType).GroupBy(x => x.GroupId).ToList();

            // Fall-through order is Subscription, VisitsLimited, Cost: an empty type hides its
            // button and switches to the next type. Example: no active Subscription or
            // VisitsLimited entries but two Cost groups ends with those two groups listed and two
            // buttons collapsed. If Cost is empty as well, the not-found message is shown.
            if (subscriptiongroups == null || subscriptiongroups.Count == 0)
            {
                if (this.subscriptionType == SubType.Subscription)
                {
                    SubscriptonButtonVisibility = Visibility.Collapsed;
                    this.subscriptionType = SubType.VisitsLimited;
                    SetSubscriptionsDropDown();
                }
                else if (this.subscriptionType == SubType.VisitsLimited)
                {
                    TurnCardButtonVisibility = Visibility.Collapsed;
                    this.subscriptionType = SubType.Cost;
                    SetSubscriptionsDropDown();
                }
                else if (this.subscriptionType == SubType.Cost)
                {
                    CostButtonVisibility = Visibility.Collapsed;
                    DataNotFoundMessageVisibility = Visibility.Visible;
                }
            }

            foreach (var item in subscriptiongroups)
            {
                // The caption comes from the SubscriptionGroups entry whose id matches the
                // GroupId; a missing group or a blank description shows as "Other".
                var lSubscriptionTypeGroup = ConnectedUser?.SubscriptionGroups?.FindById(item.Key)?.Description;

                SubscriptionItemGroup grp = new SubscriptionItemGroup
                {
                    GroupName = string.IsNullOrWhiteSpace(lSubscriptionTypeGroup) ? "Other" : lSubscriptionTypeGroup,
                    Items = new(item.ToList())

                };
                SubscriptionGroups.Add(grp);
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(SetSubscriptionsDropDown));
        }
    }

    /// <summary>
    /// Does nothing unless both the form view model and the selection are set. Otherwise it copies
    /// the id and description, raises RequestClose and calls BlurOverlayCache.Show.
    /// </summary>
    public void OnSubscriptionSelection(Subscription lSubscription)
    {
        try
        {
            if (lAddSubscriptionFormViewModel != null && lSubscription != null)
            {
                lAddSubscriptionFormViewModel.selectedSubscription = new SubscriptionModel
                {
                    Description = lSubscription.Description,
                    SubcriptionId = lSubscription.Id
                };

                Close();
                BlurOverlayCache.Show();
            }
        }
        catch (Exception ex)
        {
            HandleGeneralError(ex, nameof(OnSubscriptionSelection));
        }
    }

    #region Command
    private ICommand closeCommand;
    /// <summary>
    /// Created once on first access and reused. Besides closing, it tells the form that the popup
    /// is no longer open.
    /// </summary>
    public ICommand CloseCommand
    {
        get
        {
            return closeCommand
                ?? (closeCommand = new CommandHandler(param =>
                {
                    Close();
                    lAddSubscriptionFormViewModel.OpenSubscriptionPopup = false;
                    BlurOverlayCache.Show();
                }, true));
        }
    }
    #endregion
}
