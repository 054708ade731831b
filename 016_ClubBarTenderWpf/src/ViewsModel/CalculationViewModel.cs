/*
 * Drives the bar's checkout panel. It keeps the cart of added item controls, derives VAT and total
 * texts from them, searches members, lays out payment method buttons and carries out a payment.
 * SetPayMethods builds the button grid and the label texts. Lines enter AddedArticlesItem, and
 * RefreshTotalAmounts turns them into totals and sequence numbers. PayWithSinglePayMethodAsync
 * sums the cart, may ask for the received cash, charges a terminal, opens a bill and records each
 * line, mostly through SellItemAsync, then resets everything with clearCart. Much of the shared
 * state lives on CurrentMainViewModel, whose mMember, mPayMethod and mCoupon are read and written
 * throughout, so it must be set before any cart or payment work.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Helpers;
using Club_BarTender_Wpf.Models;
using Club_BarTender_Wpf.Views;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;
using Microsoft.Xaml.Behaviors;

namespace Club_BarTender_Wpf.ViewsModel
{
    /// <summary>
    /// Every bindable property here stores its value and then raises a change notification under
    /// its own name. Several setters also push state into CurrentMainViewModel or into sibling
    /// properties.
    /// </summary>
    public class CalculationViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing flag. It starts false, which matches the dimmed 0.4 default of
        /// _DisableContentOpacity.
        /// </summary>
        private bool _IsPaymentEnabled;
        public bool IsPaymentEnabled
        {
            get { return _IsPaymentEnabled; }
            // Each assignment recomputes the opacity: true gives 1.0 and false gives 0.4, so bound
            // content looks disabled until payment is allowed. The opacity notification fires
            // before the notification for this property.
            set
            {
                _IsPaymentEnabled = value;
                if (IsPaymentEnabled)
                {
                    DisableContentOpacity = 1.0;
                }
                else
                {
                    DisableContentOpacity = 0.4;
                }
                OnPropertyChanged("IsPaymentEnabled");
            }

        }

        /// <summary>
        /// Starts at 0.4 so content is dimmed from the first render, matching IsPaymentEnabled's
        /// false default without its setter having run.
        /// </summary>
        private double _DisableContentOpacity = 0.4;
        public double DisableContentOpacity
        {
            get { return _DisableContentOpacity; }
            set
            {
                _DisableContentOpacity = value;

                OnPropertyChanged("DisableContentOpacity");
            }
        }

        /// <summary>
        /// Start of the label texts, LBLCHECKOUT through lblreturnmoney. They carry no logic and
        /// are filled by SetPayMethods from Translate, some trimmed and some not.
        /// </summary>
        private string _LBLCHECKOUT;
        public string LBLCHECKOUT
        {
            get { return _LBLCHECKOUT; }
            set
            {
                _LBLCHECKOUT = value;
                OnPropertyChanged("LBLCHECKOUT");
            }
        }
        private string _BTNSEARCH;
        public string BTNSEARCH
        {
            get { return _BTNSEARCH; }
            set
            {
                _BTNSEARCH = value;
                OnPropertyChanged("BTNSEARCH");
            }
        }
        private string _lblSubtotal;
        public string lblSubtotal
        {
            get { return _lblSubtotal; }
            set
            {
                _lblSubtotal = value;
                OnPropertyChanged("lblSubtotal");
            }
        }
        private string _lblpleaseselectarticle;
        public string lblpleaseselectarticle
        {
            get { return _lblpleaseselectarticle; }
            set
            {
                _lblpleaseselectarticle = value;
                OnPropertyChanged("lblpleaseselectarticle");
            }
        }
        private string _lblAddMoreProducts;
        public string lblAddMoreProducts
        {
            get { return _lblAddMoreProducts; }
            set
            {
                _lblAddMoreProducts = value;
                OnPropertyChanged("lblAddMoreProducts");
            }
        }
        private string _lblUseLeftToSelect;
        public string lblUseLeftToSelect
        {
            get { return _lblUseLeftToSelect; }
            set
            {
                _lblUseLeftToSelect = value;
                OnPropertyChanged("lblUseLeftToSelect");
            }
        }
        /// <summary>
        /// The backing field starts at the enum's default value, Visibility.Visible, so the
        /// empty-cart hint shows before any setter call.
        /// </summary>
        private Visibility _EmptyCartVisibility;
        public Visibility EmptyCartVisibility
        {
            get { return _EmptyCartVisibility; }
            // Keeps the amount section the opposite of the empty-cart hint: Visible here collapses
            // the amounts, while Collapsed or Hidden shows them. AmountSectionaVisibility is
            // notified before EmptyCartVisibility.
            set
            {
                _EmptyCartVisibility = value;
                if (value == Visibility.Visible)
                {
                    AmountSectionaVisibility = Visibility.Collapsed;
                }
                else
                {
                    AmountSectionaVisibility = Visibility.Visible;
                }
                OnPropertyChanged("EmptyCartVisibility");
            }
        }


        /// <summary>
        /// Starts Collapsed to agree with the empty cart that _EmptyCartVisibility implies by
        /// default.
        /// </summary>
        private Visibility _AmountSectionaVisibility = Visibility.Collapsed;
        public Visibility AmountSectionaVisibility
        {
            get { return _AmountSectionaVisibility; }
            set
            {
                _AmountSectionaVisibility = value;
                OnPropertyChanged("AmountSectionaVisibility");
            }
        }
        private string _BTNSAVE;
        public string BTNSAVE
        {
            get { return _BTNSAVE; }
            set
            {
                _BTNSAVE = value;
                OnPropertyChanged("BTNSAVE");
            }
        }
        private string _lblTotal;
        public string lblTotal
        {
            get { return _lblTotal; }
            set
            {
                _lblTotal = value;
                OnPropertyChanged("lblTotal");
            }
        }
        private string _lblPay;
        public string lblPay
        {
            get { return _lblPay; }
            set
            {
                _lblPay = value;
                OnPropertyChanged("lblPay");
            }
        }
        private string _LBLVAT;
        public string LBLVAT
        {
            get { return _LBLVAT; }
            set
            {
                _LBLVAT = value;
                OnPropertyChanged("LBLVAT");
            }
        }
        private string _lblreceived;
        public string lblreceived
        {
            get { return _lblreceived; }
            set
            {
                _lblreceived = value;
                OnPropertyChanged("lblreceived");
            }
        }
        private string _lblreturnmoney;
        public string lblreturnmoney
        {
            get { return _lblreturnmoney; }
            set
            {
                _lblreturnmoney = value;
                OnPropertyChanged("lblreturnmoney");
            }
        }
        public Member mPrintMember;

        /// <summary>
        /// Point of sale whose Id goes into AddNewBill, Send2Touchsystems and reservation payments.
        /// It has to be assigned before PayWithSinglePayMethodAsync runs.
        /// </summary>
        private PosPoint _mPosPoint;
        public PosPoint mPosPoint
        {
            get { return _mPosPoint; }
            set
            {
                _mPosPoint = value;
                OnPropertyChanged("mPosPoint");
            }
        }
        /// <summary>
        /// Reset to null by clearCart together with the selected pay method.
        /// </summary>
        public StackPanel previouslySelectedStack = null;
        /// <summary>
        /// Rebuilt by SetPayMethods with up to five configured methods plus the credit entry. That
        /// makes at most six entries, exactly what the two-row, three-column button grid holds.
        /// </summary>
        public List<PayMentMethods> paylist = new List<PayMentMethods>();

        public List<PayMentMethods> otherPayList = new List<PayMentMethods>();
        /// <summary>
        /// Rebuilt by SetPayMethods with every configured method that passes the club and bar
        /// filters, plus the credit entry, without the five-item cap.
        /// </summary>
        public List<PayMentMethods> AllPayList = new List<PayMentMethods>();
        private PayMentMethods _SelectedSinglePayMethod;

        /// <summary>
        /// The method used by PayWithSinglePayMethodAsync. An entry whose paymentMethod is null is
        /// the credit entry and routes the payment to PayItemsWithCredit. It is reset to null after
        /// a payment and by clearCart.
        /// </summary>
        public PayMentMethods SelectedSinglePayMethod
        {
            get => _SelectedSinglePayMethod;
            set
            {
                _SelectedSinglePayMethod = value;
                OnPropertyChanged("SelectedSinglePayMethod");
            }
        }
        /// <summary>
        /// SetPayMethods replaces this with a new, empty Frame; the button grid itself is exposed
        /// through FrameContent.
        /// </summary>
        private object _PaymethodContent;
        public object PaymethodContent
        {
            get { return _PaymethodContent; }
            set
            {
                _PaymethodContent = value;
                OnPropertyChanged("PaymethodContent");
            }
        }

        private string _TotalAmountText;
        public string TotalAmountText
        {
            get { return _TotalAmountText; }
            set
            {
                _TotalAmountText = value;
                OnPropertyChanged("TotalAmountText");
            }
        }
        /// <summary>
        /// RefreshTotalAmounts writes the total excluding VAT here. The VAT sum goes to
        /// TotalVatAmountText and the VAT-inclusive sum to TotalAmountText.
        /// </summary>
        private string _TotalVatAmount = string.Empty;
        public string TotalVatAmount
        {
            get { return _TotalVatAmount; }
            set
            {
                _TotalVatAmount = value;
                OnPropertyChanged("TotalVatAmount");
            }
        }

        private string _AmountRecivedText;
        public string AmountRecivedText
        {
            get { return _AmountRecivedText; }
            set
            {
                _AmountRecivedText = value;
                OnPropertyChanged("AmountRecivedText");
            }
        }
        /// <summary>
        /// Fixed text shown before any received amount has been entered; later values come from
        /// RoundMoneyCurrency.
        /// </summary>
        private string _AmountToGiveBackText = "€ 00.00";
        public string AmountToGiveBackText
        {
            get { return _AmountToGiveBackText; }
            set
            {
                _AmountToGiveBackText = value;
                OnPropertyChanged("AmountToGiveBackText");
            }
        }
        private decimal _TotalAddedItemVatPrice;
        public decimal TotalAddedItemVatPrice
        {
            get { return _TotalAddedItemVatPrice; }
            set
            {
                _TotalAddedItemVatPrice = value;
                OnPropertyChanged("TotalAddedItemVatPrice");
            }
        }

        /// <summary>
        /// Sum of UpdatedItemPrice over the cart, set by RefreshTotalAmounts. checkrecivedamount
        /// and RefreshTotalAmounts subtract it from the received cash to get the change.
        /// </summary>
        private decimal _TotalAddedItemPrice;
        public decimal TotalAddedItemPrice
        {
            get { return _TotalAddedItemPrice; }
            set
            {
                _TotalAddedItemPrice = value;
                OnPropertyChanged("TotalAddedItemPrice");
            }
        }

        /// <summary>
        /// Public field behind AddedArticlesItem. Add, Remove and Clear on the collection do not
        /// pass through the setter below, so its button updates only happen when a whole new
        /// collection is assigned. DeleteSelectedItem, RefreshTotalAmounts and clearCart set the
        /// visibilities themselves.
        /// </summary>
        public ObservableCollection<AddedPosItemCustomControl> _AddedArticlesItem = new ObservableCollection<AddedPosItemCustomControl>();
        public ObservableCollection<AddedPosItemCustomControl> AddedArticlesItem
        {
            get { return _AddedArticlesItem; }
            set
            {
                _AddedArticlesItem = value;

                // A non-empty collection shows the remove button, hides the empty hint and focuses
                // the member id box. Print, send-to-table and ticket controls are switched on only
                // when an employee is logged in. CurrentMainViewModel is read without a null test,
                // so it must exist before the collection is replaced.
                if (value != null && value.Count > 0)
                {
                    if (CurrentEmployee != null)
                    {
                        CurrentMainViewModel.PrintButtonVisibility = Visibility.Visible;
                        CurrentMainViewModel.SentTotableButtonVisibility = Visibility.Visible;
                        CurrentMainViewModel.IsTicketButtonEnabled = true;
                    }
                    CurrentMainViewModel.RemoveSelectedArticleButtonVisibility = Visibility.Visible;
                    EmptyCartVisibility = Visibility.Collapsed;
                    CurrentMainViewModel.IsMemberIdTextBoxFocused = true;
                }
                else
                {
                    CurrentMainViewModel.PrintButtonVisibility = Visibility.Collapsed;
                    CurrentMainViewModel.SentTotableButtonVisibility = Visibility.Visible;
                    CurrentMainViewModel.RemoveSelectedArticleButtonVisibility = Visibility.Collapsed;
                    CurrentMainViewModel.IsTicketButtonEnabled = false;
                    EmptyCartVisibility = Visibility.Visible;
                }
                OnPropertyChanged("AddedArticlesItem");
            }
        }

        private AddedPosItemCustomControl _SelectedArticleItem;
        public AddedPosItemCustomControl SelectedArticleItem
        {
            get { return _SelectedArticleItem; }
            set
            {
                _SelectedArticleItem = value;
                OnPropertyChanged("SelectedArticleItem");
            }
        }



        /// <summary>
        /// Cash entered in the received-amount dialog, set only through checkrecivedamount. Zero
        /// means nothing was entered: PayWithSinglePayMethodAsync then asks for it when the method
        /// requires it, and the change popup is skipped.
        /// </summary>
        private decimal _receivedAmount;
        public decimal receivedAmount
        {
            get { return _receivedAmount; }
            set
            {
                _receivedAmount = value;
                OnPropertyChanged("receivedAmount");
            }
        }


        private string _TotalVatAmountText;
        public string TotalVatAmountText
        {
            get { return _TotalVatAmountText; }
            set
            {
                _TotalVatAmountText = value;
                OnPropertyChanged("TotalVatAmountText");
            }
        }

        /// <summary>
        /// Every assignment, including each keystroke arriving through a binding, runs
        /// SearchMemberInfoListAsync directly on the calling thread. That method returns void and
        /// queries the database before the setter returns.
        /// </summary>
        private string memberSearchText = string.Empty;
        public string MemberSearchText
        {
            get { return memberSearchText; }
            set
            {
                memberSearchText = value;
                OnPropertyChanged("MemberSearchText");

                SearchMemberInfoListAsync();
            }
        }

        /// <summary>
        /// Replaced as a whole by SearchMemberInfoListAsync rather than edited, so bindings pick up
        /// results through the MemberList notification.
        /// </summary>
        private ObservableCollection<MemberInfoModel> memberList = new ObservableCollection<MemberInfoModel>();
        public ObservableCollection<MemberInfoModel> MemberList
        {
            get { return memberList; }
            set
            {
                memberList = value;
                OnPropertyChanged("MemberList");
            }
        }

        private MemberInfoModel selectedMember;
        public MemberInfoModel SelectedMember
        {
            get { return selectedMember; }
            set
            {
                // Check-in runs before the new value is stored. With no member loaded, any
                // non-null pick checks in; with one loaded, only a different id does, compared as
                // strings against mMember.MemberId.ToString(). SetButtons runs for null too. The
                // three derived properties are notified because they read SelectedMember.
                if (value != null && CurrentMainViewModel != null)
                {
                    if (CurrentMainViewModel.mMember == null)
                    {
                        CurrentMainViewModel.CheckIn(value.MemberId, true);
                    }
                    else
                    {
                        if (value.MemberId != CurrentMainViewModel.mMember.MemberId.ToString())
                        {
                            CurrentMainViewModel.CheckIn(value.MemberId, true);
                        }
                    }
                }
                CurrentMainViewModel?.SetButtons();
                selectedMember = value;
                OnPropertyChanged("SelectedMember");
                OnPropertyChanged("ShowSearchMember");
                OnPropertyChanged("ShowSelectedMember");
                OnPropertyChanged("SelectedMemberBalance");
            }
        }

        /// <summary>
        /// Computed from SelectedMember and refreshed only when its setter notifies. The search box
        /// hides once a member is selected.
        /// </summary>
        public Visibility ShowSearchMember
        {
            get
            {
                if (SelectedMember != null)
                    return Visibility.Collapsed;

                return Visibility.Visible;
            }
        }

        /// <summary>
        /// Mirror of ShowSearchMember, so exactly one of the search box and the selected-member
        /// panel is visible.
        /// </summary>
        public Visibility ShowSelectedMember
        {
            get
            {
                if (SelectedMember != null)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The format "00.00" pads to at least two integer digits, so a balance of 5.5 with
        /// currency EUR reads "€ 05.50". Without a selection it returns the bracketed placeholder
        /// "[€ 00.00]". The decimal separator follows the current culture.
        /// </summary>
        public string SelectedMemberBalance
        {
            get
            {
                if (SelectedMember != null)
                {

                    return string.Format("{0} {1:00.00}", changeCurrencySign(ConnectedUser.Currency), SelectedMember.balance);
                }
                return "[" + changeCurrencySign(ConnectedUser.Currency) + " 00.00]";
            }
        }
        /// <summary>
        /// Maps a currency code to its sign: "EUR" becomes "€" and "USD" becomes "$". Any other
        /// code, such as "GBP", is returned unchanged, and so is null through the default case.
        /// </summary>
        public string changeCurrencySign(string sign)
        {
            switch (sign)
            {
                case "EUR": { return "€"; }
                case "USD": { return "$"; }
                default: return sign;
            }
        }
        /// <summary>
        /// setCredit rewrites the balance of this model after credit changes so its display stays
        /// current.
        /// </summary>
        private SaleMemerIdSearchModel _SelectedMemberIdViaAutoSearch;
        private ICommand openMemberInfoCommand;
        private ICommand closeCommand;

        public SaleMemerIdSearchModel SelectedMemberIdViaAutoSearch
        {
            get { return _SelectedMemberIdViaAutoSearch; }
            set
            {
                _SelectedMemberIdViaAutoSearch = value;
                OnPropertyChanged("SelectedMemberIdViaAutoSearch");
            }
        }
        /// <summary>
        /// Shown by checkrecivedamount once a received amount is typed, and collapsed again when
        /// the text is empty.
        /// </summary>
        private Visibility _isRecivedStackVisible = Visibility.Collapsed;
        public Visibility isRecivedStackVisible
        {
            get { return _isRecivedStackVisible; }
            set
            {
                _isRecivedStackVisible = value;
                OnPropertyChanged("isRecivedStackVisible");
            }
        }

        private string _LNote = string.Empty;

        public string LNote
        {
            get { return _LNote; }
            set
            {

                _LNote = value;
                OnPropertyChanged("LNote");
            }
        }
        /// <summary>
        /// Gift cards issued during the current payment. PayWithSinglePayMethodAsync starts a fresh
        /// list, and gift card lines and SellItemAsync's coupon branch add to it. After the cart is
        /// cleared, each card is shown and printed. It is null until the first payment, which is
        /// why the adds check for null.
        /// </summary>
        private List<Coupon> CreatedGiftCards;








        #region GlobalFunction
        /// <summary>
        /// Applies one discount to every line, but only ordinary articles recalculate their price
        /// and colour. Gift cards, credit top-ups, used gift cards, subscriptions and reservations
        /// receive the Discount value without a price change. Totals are then recomputed once for
        /// the whole cart.
        /// </summary>
        public void DiscountAllLines(int Discount)
        {
            try
            {
                foreach (var ChildControl in AddedArticlesItem)
                {
                    ChildControl.Discount = Discount;
                    if (!ChildControl.IsItemGiftCard && !ChildControl.IsItemAddCredit && !ChildControl.IsItemUseGiftCard && !ChildControl.IsSubscription && !ChildControl.IsReservation)
                    {
                        ChildControl.changeColorAndPrice();
                    }
                }
                RefreshTotalAmounts();
            }
            catch (Exception ex)
            {

                HandleGeneralError(ex, "DiscountAllLines");
            }
        }
        /// <summary>
        /// Rebuilds the payment lists, the button grid and all label texts, and zeroes the
        /// displayed totals. clearCart calls it after each payment, so the credit button's enabled
        /// state is read again.
        /// </summary>
        public void SetPayMethods()
        {
            try
            {
                paylist = new List<PayMentMethods>();
                AllPayList = new List<PayMentMethods>();
                foreach (PayMethod pm in ConnectedUser.PayMethods)
                {
                    // Only methods the current club may use and that are flagged for the bar
                    // qualify. The first five go into paylist; every qualifying one goes into
                    // AllPayList.
                    if (pm.HasClubAccess(ConnectedUser.CurrentClub.Id) && pm.UsedInBar == true)
                    {
                        var item = new PayMentMethods
                        {
                            paymentMethod = pm,
                            Tag = pm.Id,
                            extraInfo = pm.Description,
                            CurrencySign = ConnectedUser.Currency
                        };

                        if (paylist.Count < 5)
                        {
                            paylist.Add(item);
                        }

                        AllPayList.Add(item);
                    }
                }


                // The credit entry has no paymentMethod, and that null is how the button loop and
                // PayWithSinglePayMethodAsync tell it apart. It is appended after the configured
                // methods, so it is always the last button.
                var item1 = new PayMentMethods
                {
                    extraInfo = Translate("LBLCREDIT"),
                    CurrencySign = ConnectedUser.Currency
                };
                if (CurrentMainViewModel != null)
                {
                    // Without a main view model, the entry keeps whatever IsEnabled default
                    // PayMentMethods has.
                    item1.IsEnabled = CurrentMainViewModel.IsPayWithCreditButtonEnabled;
                }
                paylist.Add(item1);

                AllPayList.Add(item1);
                if (paylist.Count > 0)
                {
                    PaymethodContent = new Frame();
                    Grid frameContent = new Grid { HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };



                    // With three columns the grid gets 6 / 3 = 2 rows of automatic height and
                    // three equal star columns.
                    int totalButtons = 6; // only 6 will be showm on screen others will be using arrow 
                    int columnsPerRow = 3; // number of columns per row // 6/3 = 2 for 2 row
                    int currentRow = 0;
                    int currentColumn = 0;

                    PayMethodButtonCustomLayout payMethodButton;

                    // Define exact Rows
                    for (int i = 0; i < totalButtons / columnsPerRow; i++)
                    {

                        RowDefinition row = new RowDefinition
                        {
                            Height = GridLength.Auto
                        };
                        frameContent.RowDefinitions.Add(row);
                    }
                    // Define exact columns

                    for (int i = 0; i < columnsPerRow; i++)
                    {
                        ColumnDefinition column = new ColumnDefinition
                        {
                            Width = new GridLength(1, GridUnitType.Star) // Each column takes equal width
                        };
                        frameContent.ColumnDefinitions.Add(column);
                    }

                    // Buttons fill left to right, then top to bottom. With five configured methods
                    // they take row 0, columns 0 to 2, and row 1, columns 0 and 1; credit lands at
                    // row 1, column 2. The column then wraps, the row becomes 2, and the loop
                    // stops. With two methods, credit sits at row 0, column 2.
                    foreach (var item in paylist)
                    {

                        var pm = item.paymentMethod;
                        // Configured methods get a button labelled with the method's description.
                        // Each button's DataContext is this view model, and its PayMethodTag is
                        // the list entry itself.
                        if (pm != null)
                        {
                            // Create a button
                            payMethodButton = new PayMethodButtonCustomLayout
                            {
                                PayMethodName = pm.Description,
                                DataContext = this,
                                PayMethodTag = item, // Pass the PayMentMethods object        
                                IsEnabled = true,
                                BorderThickness = new System.Windows.Thickness(2)
                            };
                            // Add button to the grid in the designated position
                            Grid.SetColumn(payMethodButton, currentColumn);
                            Grid.SetRow(payMethodButton, currentRow);
                            frameContent.Children.Add(payMethodButton);

                            // Update grid position for the next button
                            currentColumn++;
                            if (currentColumn >= columnsPerRow)
                            {
                                currentColumn = 0; // Reset to first column
                                currentRow++; // Move to the next row
                            }

                            // Stop adding buttons if exceeding the total limit
                            if (currentRow >= totalButtons / columnsPerRow)
                                break;

                        }
                        else
                        {
                            // Credit button, labelled from the LBLCREDIT translation. It follows
                            // the same placement and stop rule as the other buttons.
                            var creditButton = new PayMethodButtonCustomLayout
                            {
                                PayMethodName = Translate("LBLCREDIT"),
                                DataContext = this,
                                PayMethodTag = item, // Pass the PayMentMethods object           
                                BorderThickness = new Thickness(2)

                            };
                            // Add button to the grid in the designated position
                            Grid.SetColumn(creditButton, currentColumn);
                            Grid.SetRow(creditButton, currentRow);
                            frameContent.Children.Add(creditButton);

                            // Update grid position for the next button
                            currentColumn++;
                            if (currentColumn >= columnsPerRow)
                            {
                                currentColumn = 0; // Reset to first column
                                currentRow++; // Move to the next row
                            }

                            // Stop adding buttons if exceeding the total limit
                            if (currentRow >= totalButtons / columnsPerRow)
                                break;
                        }
                    }

                    // Assign the grid to the frame's content
                    FrameContent = frameContent;



                }

                // RoundMoneyCurrency(0) supplies the zero totals, and a null result is replaced by
                // an empty string.
                lblPay = Translate("lblpay").Trim();
                LBLVAT = Translate("LBLVAT").Trim();
                LBLCHECKOUT = Translate("LBLCHECKOUT").Trim();
                BTNSEARCH = Translate("BTNSEARCH").Trim();
                BTNSAVE = Translate("BTNSAVE").Trim();
                lblTotal = Translate("lblTotal");
                lblSubtotal = Translate("lblSubtotal").Trim();
                lblreturnmoney = Translate("lblreturnmoney");
                lblreceived = Translate("lblreceived");
                lblpleaseselectarticle = Translate("lblpleaseselectarticle");
                lblAddMoreProducts = Translate("lblAddMoreProducts");
                lblUseLeftToSelect = Translate("lblUseLeftToSelect");
                TotalVatAmountText = ConnectedUser.RoundMoneyCurrency(0) ?? "";
                TotalAmountText = ConnectedUser.RoundMoneyCurrency(0) ?? "";
                TotalVatAmount = ConnectedUser.RoundMoneyCurrency(0) ?? "";
            }
            catch (Exception ex)
            {

                HandleGeneralError(ex, "SetPayMethods");
            }

        }

        /// <summary>
        /// Grid of payment buttons built by SetPayMethods. It starts as an empty Grid, so reads
        /// before the first build do not return null.
        /// </summary>
        public Grid FrameContent
        {
            get { return frameContent; }
            set
            {
                frameContent = value;
                OnPropertyChanged("FrameContent");
            }
        }
        Grid frameContent = new Grid();


        /// <summary>
        /// Recomputes three sums from the cart lines. If a line's ItemPriceExVat is 0, its
        /// UpdatedItemPriceVat is taken as the price excluding VAT; otherwise it is taken as the
        /// VAT part. Example: a line priced 12.10 with 10.00 in the first case, or 2.10 in the
        /// second, gives VAT 2.10, excluding-VAT 10.00 and total 12.10.
        /// </summary>
        public void RefreshTotalAmounts()
        {
            try
            {
                decimal totalVatAmount = 0m;         // Total VAT Amount
                decimal totalAmount = 0m;            // Total Amount (Incl VAT)
                decimal totalItemAmount = 0m;        // Total Item Amount (Excl VAT)
                foreach (var ChildControl in AddedArticlesItem)
                {
                    decimal itemVatAmount = ChildControl.UpdatedItemPriceVat;
                    decimal itemPriceAmount = ChildControl.UpdatedItemPrice;
                    if (ChildControl.ItemPriceExVat == 0m)
                    {
                        totalVatAmount += itemPriceAmount - itemVatAmount;
                        totalAmount += itemPriceAmount;
                        totalItemAmount += itemVatAmount;
                    }
                    else
                    {
                        totalVatAmount += itemVatAmount;
                        totalAmount += itemPriceAmount;
                        totalItemAmount += itemPriceAmount - itemVatAmount;
                    }
                }
                TotalAddedItemPrice = totalAmount;
                // A non-empty cart shows the amounts and, if cash was entered, recomputes the
                // change: received 20.00 against a 12.10 total gives 7.90. An empty cart writes
                // the zero sums into the same three texts.
                if (AddedArticlesItem != null && AddedArticlesItem.Count > 0)
                {
                    EmptyCartVisibility = Visibility.Collapsed;
                    AmountSectionaVisibility = Visibility.Visible;
                    var firstItem = AddedArticlesItem.FirstOrDefault();
                    var currencySign = changeCurrencySign(firstItem.ItemCurrency);

                    if (receivedAmount > 0)
                    {
                        AmountRecivedText = ConnectedUser.RoundMoneyCurrency(receivedAmount);
                        AmountToGiveBackText = ConnectedUser.RoundMoneyCurrency((receivedAmount - TotalAddedItemPrice));
                    }
                    TotalVatAmountText = ConnectedUser.RoundMoneyCurrency(totalVatAmount) ?? "";
                    TotalAmountText = ConnectedUser.RoundMoneyCurrency(totalAmount) ?? "";
                    TotalVatAmount = ConnectedUser.RoundMoneyCurrency(totalItemAmount) ?? "";
                }
                else
                {
                    EmptyCartVisibility = Visibility.Visible;
                    AmountSectionaVisibility = Visibility.Collapsed;
                    TotalVatAmountText = ConnectedUser.RoundMoneyCurrency(totalVatAmount) ?? "";
                    TotalAmountText = ConnectedUser.RoundMoneyCurrency(totalAmount) ?? "";
                    TotalVatAmount = ConnectedUser.RoundMoneyCurrency(totalItemAmount) ?? "";
                }

                int sequenceNbr = 1;
                foreach (var ChildControl in AddedArticlesItem)
                {
                    if (ChildControl != null)
                    {
                        ChildControl.SequenceNbr = sequenceNbr;
                    }
                    sequenceNbr++;
                }
                // Focus returns to the member id box after every recalculation. An exception from
                // a missing CurrentMainViewModel lands in the handler after the totals are already
                // written.
                CurrentMainViewModel.IsMemberIdTextBoxFocused = true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "RefreshTotalAmounts");
            }
        }

        /// <summary>
        /// Removes a cart line when some line in the cart has a tag matching its description plus
        /// sub-items (article tags) or its description plus asked price (ask tags), compared with
        /// ==. The removal itself is by reference to Deleteitem, and totals are then refreshed. The
        /// button visibilities are reset afterwards whether or not anything was removed, including
        /// for a null argument.
        /// </summary>
        public void DeleteSelectedItem(AddedPosItemCustomControl Deleteitem)
        {
            try
            {

                bool deleted = false;

                AddedArticleTag deleteTag_Item = null;
                AddedAskArticleTag deleteTag_Ask = null;

                // A tag of neither type leaves both delete tags null. The ?. comparisons then
                // yield null, so only a line whose own fields compare equal to null can match.
                if (Deleteitem != null)
                {
                    if (Deleteitem.Tag is AddedArticleTag tag1)
                    {
                        deleteTag_Item = tag1;
                    }
                    else if (Deleteitem.Tag is AddedAskArticleTag tag2)
                    {
                        deleteTag_Ask = tag2;
                    }

                    foreach (var ChildControl in AddedArticlesItem)
                    {
                        if (ChildControl.Tag is AddedArticleTag childTag_Item &&
                            childTag_Item.Discription == deleteTag_Item?.Discription &&
                            childTag_Item.AddedSubItems == deleteTag_Item?.AddedSubItems)
                        {

                            deleted = true;
                            break;
                        }
                        else if (ChildControl.Tag is AddedAskArticleTag childTag_Ask &&
                           childTag_Ask.Discription == deleteTag_Ask?.Discription &&
                           childTag_Ask.AddedAskPrice == deleteTag_Ask?.AddedAskPrice)
                        {

                            deleted = true;
                            break;
                        }
                    }

                    if (deleted)
                    {
                        AddedArticlesItem.Remove(Deleteitem);

                        RefreshTotalAmounts();
                    }
                }


                if (AddedArticlesItem != null && AddedArticlesItem.Count > 0)
                {
                    CurrentMainViewModel.PrintButtonVisibility = Visibility.Visible;
                    CurrentMainViewModel.SentTotableButtonVisibility = Visibility.Visible;
                    CurrentMainViewModel.IsTicketButtonEnabled = true;
                    EmptyCartVisibility = Visibility.Collapsed;
                }
                else
                {
                    CurrentMainViewModel.PrintButtonVisibility = Visibility.Collapsed;
                    CurrentMainViewModel.SentTotableButtonVisibility = Visibility.Collapsed;
                    CurrentMainViewModel.IsTicketButtonEnabled = false;
                    EmptyCartVisibility = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "DeleteSelectedItem");
            }
        }
        /// <summary>
        /// Rebuilds MemberList from a SQL filter text. Empty search text yields an empty list
        /// without a query. A whole number searches member_id exactly, so "42" gives "member_id=
        /// 42". Anything else, such as "12a", becomes a LIKE search.
        /// </summary>
        private void SearchMemberInfoListAsync()
        {
            try
            {

                if (string.IsNullOrEmpty(MemberSearchText))
                {
                    MemberList = new ObservableCollection<MemberInfoModel>();
                    return;
                }

                StringBuilder sbFilter = new StringBuilder();
                string CurrentClubUrl = ConnectedUser.GetBaseUrl(Club.Id);
                // Unless the multi_club_bar parameter is exactly "0", results are restricted to
                // members whose owner is the current club.
                if (GetParameterValue("multi_club_bar") != "0")
                {
                    sbFilter.AppendFormat(" owner = {0} AND ", Club.Id);
                }

                string inputText = MemberSearchText; // Or get text from UI input
                int memberIdSearch;
                if (int.TryParse(inputText, out memberIdSearch))
                {
                    sbFilter.Append(@"  member_id= " + memberIdSearch);
                }
                else
                {
                    // Matches the text anywhere in "surname name", in the same pair with accented
                    // letters folded (é, è and ë to e; ä to a; ö to o; ü to u; ï to i; ñ to n;
                    // plus some uppercase forms), or in the company name. Single quotes are
                    // doubled so the text stays inside the quoted literal.
                    sbFilter.Append(@" ((surname + ' ' + name LIKE '%" + MemberSearchText.Trim().Replace("'", "''") +
                        "%') or (replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(surname,'é','e'),'è','e'),'ë','e'),'ä','a'),'ö','o'),'ü','u'),'ï','i'),'Ü','U'),'Ï','I'),'ñ','n'),'Ñ','N') + ' ' + replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(name,'é','e'),'è','e'),'ë','e'),'ä','a'),'ö','o'),'ü','u'),'ï','i'),'Ü','U'),'Ï','I'),'ñ','n'),'Ñ','N') LIKE '%" + MemberSearchText.Trim().Replace("'", "''")
                        + "%') OR (COMPANY_NAME like '%" + MemberSearchText.Trim().Replace("'", "''") + "%'))");
                }
                sbFilter.Append(@" ORDER BY member_id");

                // The filter, which ends with ORDER BY member_id, is passed to GetMembers together
                // with an empty string and 20.
                List<STMEMBERRow> members = ConnectedUser.MemberFactory.GetMembers(sbFilter.ToString(), "", 20).ToList();

                memberList = new ObservableCollection<MemberInfoModel>();

                foreach (STMEMBERRow cm in members)
                {

                    // Database nulls become an empty name or surname and a zero balance. Credit is
                    // rounded through RoundMoneyNoRule.
                    var mi = new MemberInfoModel
                    {
                        MemberId = cm.member_id.ToString(),
                        Name = cm["name"] != DBNull.Value ? cm.name : string.Empty,
                        Surname = cm["surname"] != DBNull.Value ? cm.surname : string.Empty,
                        balance = cm["credit"] != DBNull.Value ? ConnectedUser.RoundMoneyNoRule(cm.credit) : 0.00M
                    };

                    // The picture is requested from the club's ShowMemberImage endpoint, with
                    // member id and hash, only when a non-empty hash exists; otherwise BitmapImage
                    // stays null.
                    if (!cm.Ispicture_hashNull())
                    {
                        mi.BitmapImage = !string.IsNullOrEmpty(cm.picture_hash)
                            ? ConvertStringImageUrlToBitmapSource(CurrentClubUrl + $"/Home/ShowMemberImage?id={cm.member_id}&hash={cm.picture_hash}")
                            : null;

                    }
                    memberList.Add(mi);
                }



                // The fresh collection is built in the field and assigned through the property at
                // the end, so one notification announces the complete result.
                MemberList = memberList;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SearchMemberInfoListAsync");
            }

        }
        /// <summary>
        /// Runs a full cart payment with the selected method. It returns without recording anything
        /// when the SQL connection test fails, when no main view model or employee exists, when the
        /// credit entry was chosen, or when a terminal step fails or is cancelled. Every line is
        /// then recorded against one bill and one timestamp. Finally the cart is cleared and any
        /// created gift cards are shown.
        /// </summary>
        public async Task PayWithSinglePayMethodAsync()
        {
            try
            {
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }


                if (CurrentMainViewModel == null)
                    return;

                if (CurrentEmployee == null)
                    return;

                CreatedGiftCards = new List<Coupon>();
                Loading = true;
                // One timestamp is used for every line written by SellItemAsync, so the sale rows
                // share it.
                DateTime aTime = DateTime.Now;
                decimal payAmount = 0m;
                decimal couponCreditToSubstractAmount = 0m;

                List<Coupon> usedCoupons = new List<Coupon>();
                int? terminalTransactionId = null;
                bool cartTerminalCharged = false;
                decimal totalPayment = 0;

                // Lines that use a coupon add that coupon's current remainder, loaded fresh, to
                // the coupon credit instead of the amount to pay. Every other line adds its
                // updated price.
                foreach (var item in AddedArticlesItem)
                {
                    if (item.IsCoupon && item.IsUseCoupon)
                    {
                        var coupon = new Coupon(this.ConnectedUser, item.CouponInfo.Id);
                        usedCoupons.Add(coupon);
                        couponCreditToSubstractAmount += coupon.Remainder;
                    }
                    else
                    {
                        payAmount += item.UpdatedItemPrice;
                    }
                }

                // Without a selection, the method already on CurrentMainViewModel.mPayMethod is
                // used. The credit entry calls PayItemsWithCredit and stops here.
                if (SelectedSinglePayMethod != null)
                {
                    if (SelectedSinglePayMethod.paymentMethod == null)
                    {
                        CurrentMainViewModel.PayItemsWithCredit();
                        Loading = false;
                        return;
                    }
                    CurrentMainViewModel.mPayMethod = SelectedSinglePayMethod.paymentMethod;
                }


                var payMethodId = CurrentMainViewModel.mPayMethod.Id;


                // Coupon credit never exceeds the cart: coupons worth 30.00 against lines of 20.00
                // are capped to 20.00, so the amount left to charge is 0.
                if (couponCreditToSubstractAmount > payAmount)
                {
                    couponCreditToSubstractAmount = payAmount;
                }


                CheckAutoCheckIn();
                // Asks for received cash only when the method requires it, none has been entered
                // yet, and there is something to pay. The dialog's OK button stores the amount in
                // receivedAmount.
                if (CurrentMainViewModel.mPayMethod != null && CurrentMainViewModel.mPayMethod.AskReceived && receivedAmount == 0 && payAmount != 0)
                {
                    await AskRecivedAmountAsync();
                }
                // Terminals are used only for a positive net amount (cart minus coupon credit) on
                // methods that send to a terminal. Other terminal types fall through without
                // charging and leave cartTerminalCharged false.
                if ((payAmount - couponCreditToSubstractAmount) > 0 && CurrentMainViewModel.mPayMethod.SendTerminal)
                {
                    Loading = false;
                    if (CurrentMainViewModel.mPayMethod.TerminalType == PayMethod.TerminalTypes.BankTerminal && payAmount > 0)
                    {
                        Loading = false;
                        // A null result or a failed charge returns before the bill is created.
                        var terminalResult = await CurrentMainViewModel.PayByTerminal((payAmount - couponCreditToSubstractAmount));
                        if (terminalResult != null)
                        {
                            if (terminalResult.IsSuccess)
                            {
                                cartTerminalCharged = true;

                                bool setPaymethod = false;
                                if (terminalResult.TransactionId.HasValue)
                                {
                                    terminalTransactionId = terminalResult.TransactionId.Value;

                                    //new check 
                                    if (terminalTransactionId > 0)
                                    {
                                        // Looks for a configured method whose description equals
                                        // mBanksysBrand, ignoring case and outer spaces. If none
                                        // matches, it falls back to a brand that contains a method
                                        // description. The outcome is kept in the local
                                        // setPaymethod flag.
                                        foreach (var item in ConnectedUser.PayMethods)
                                        {
                                            if (item.Id > 0 && item.Description.ToUpper().Trim() == CurrentMainViewModel.mBanksysBrand.ToUpper().Trim())
                                            {
                                                setPaymethod = true;
                                                break;
                                            }
                                        }

                                        // Only check the bank description if no matching paymethod was found
                                        if (!setPaymethod)
                                        {
                                            foreach (var item in ConnectedUser.PayMethods)
                                            {

                                                if (CurrentMainViewModel.mBanksysBrand.ToUpper().Contains(item.Description.ToUpper()))
                                                {
                                                    var id = item.Id;
                                                    setPaymethod = true;
                                                    break;
                                                }
                                            }
                                        }



                                    }

                                }
                            }
                            else
                            {

                                Loading = false;
                                return;
                            }

                        }
                        else
                        {
                            Loading = false;
                            return;
                        }
                    }
                    else if (CurrentMainViewModel.mPayMethod.TerminalType == PayMethod.TerminalTypes.ShopMaster && payAmount > 0 &&
                        ClubLogon.ClientSettings.ShopMasterUrl.Length > 0)
                    {
                        // ShopMaster charging needs a configured URL. The modal form shows the net
                        // amount and the member, and only a press of its OK button lets the
                        // payment continue. If the form's DataContext is not its view model, the
                        // payment is treated as charged.
                        Loading = false;
                        var shopMasterFormUserControl = new ShopMasterFormUserControl("Waiting for ShowMaster: " + ConnectedUser.RoundMoneyCurrency((payAmount - couponCreditToSubstractAmount)), (payAmount - couponCreditToSubstractAmount), CurrentMainViewModel.mMember);
                        var popupWindow = CustomPopupWindow.Create(shopMasterFormUserControl, true);
                        shopMasterFormUserControl.Tag = popupWindow;
                        popupWindow.ShowDialog();
                        if (shopMasterFormUserControl != null && shopMasterFormUserControl.DataContext is ShopMasterFormUserControlViewModel shopMasterVM)
                        {
                            if (!shopMasterVM.IsOkButtonPressed)
                            {
                                shopMasterFormUserControl = null; // to close it 
                                Loading = false;
                                return;
                            }
                        }

                        shopMasterFormUserControl = null;
                        cartTerminalCharged = true;

                    }
                }

                decimal totalCouponCreditToReset = couponCreditToSubstractAmount;

                foreach (var item in AddedArticlesItem)
                {
                    if (item.IsCoupon && item.IsUseCoupon)
                    {
                        var coupon = new Coupon(this.ConnectedUser, item.CouponInfo.Id);

                        if (totalCouponCreditToReset > 0)
                        {
                            if (coupon.Remainder >= totalCouponCreditToReset)
                            {
                                item.UpdatedItemPrice = -1 * (totalCouponCreditToReset);
                                totalCouponCreditToReset = 0;
                                continue;
                            }
                            else
                            {
                                item.UpdatedItemPrice = -1 * coupon.Remainder;
                                totalCouponCreditToReset = totalCouponCreditToReset - coupon.Remainder;

                            }

                        }
                        else
                        {
                            item.UpdatedItemPrice = 0;
                        }
                    }
                }

                string mNote = string.Empty;
                // Methods that show a note reuse the amount dialog, without changing the received
                // cash, and take its text as the note.
                if (CurrentMainViewModel.mPayMethod != null && CurrentMainViewModel.mPayMethod.ShowNote)
                {
                    string noteText = await AskRecivedAmountAsync(null, true);
                    if (!string.IsNullOrWhiteSpace(noteText))
                    {
                        mNote = noteText;
                    }
                }

                if (CurrentMainViewModel != null)
                    CurrentMainViewModel.CheckPrintTicket();

                // The bill is opened for the gross cart amount before coupons and reads
                // mMember.MemberId, so a member must be loaded. One bill item is then written for
                // the full bill amount, with the chosen method and today's date.
                Bill mBill = ConnectedUser.BillFactory.AddNewBill(payAmount, CurrentMainViewModel.mMember.MemberId, mPosPoint.Id, Club.Id, CurrentEmployee.FullName);
                mBill.InsertItem(mBill.Amount, CurrentEmployee.FullName, CurrentMainViewModel.mPayMethod.Id, DateTime.Today, null, string.Empty, Club.Id);









                // Each line is booked according to its kind: gift card, credit top-up,
                // subscription, reservation, or ordinary. A line with IsUseCoupon set and none of
                // the first four flags is skipped here, because coupon use is booked inside
                // SellItemAsync from usedCoupons.
                foreach (var ChildControl in AddedArticlesItem)
                {
                    if (ChildControl.IsItemGiftCard)
                    {
                        // Both "." and "," are replaced by the culture's decimal separator before
                        // parsing, so 25.50 and 25,50 give the same amount. A failed parse
                        // returns, which stops processing of the remaining lines while the bill
                        // and the lines already written stay recorded.
                        var string_amount = (ChildControl.ItemPrice).ToString().Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
                        double amount = 0;
                        bool converted = this.IsNum(string_amount, out amount);
                        if (!converted)
                        {
                            Loading = false;
                            return;
                        }
                        var convertedAmount = Convert.ToDecimal(string_amount);

                        // Gift cards and credit top-ups go to the terminal for their own amount
                        // only when the cart-level terminal payment above did not charge.
                        if (CurrentMainViewModel.mPayMethod.SendTerminal && !cartTerminalCharged)
                        {
                            var terminalResult = await CurrentMainViewModel.PayByTerminal(convertedAmount);

                            if (CurrentMainViewModel != null)
                            {
                                if (terminalResult == null || !terminalResult.IsSuccess)
                                {
                                    Loading = false;
                                    return;
                                }
                            }

                            terminalTransactionId = terminalResult.TransactionId;
                        }
                        // Adds a coupon for the line amount and books it. With a numeric
                        // webshop_coupon_item_id parameter, the booking uses that product's
                        // description, revenue and VAT. Otherwise it uses the line's own name and
                        // revenue with VAT 0. Both bookings carry the terminal transaction id and
                        // the bill id.
                        CurrentMainViewModel.mCoupon = ConnectedUser.CouponFactory.Add(convertedAmount, CurrentEmployee.FullName, ChildControl.ItemNote, null, 0, null, null, null);

                        int ProductId;
                        if (int.TryParse(GetParameterValue("webshop_coupon_item_id"), out ProductId))
                        {
                            var posItem = ConnectedUser.PosItems.FindById(ProductId);
                            ConnectedUser.PaymentFactory.PayPosItem(0, string.Format("{0} {1}", posItem.Description, CurrentMainViewModel.mCoupon.Id), 1, convertedAmount, posItem.RevenueId, posItem.Vat1, Club.Id,
                                CurrentMainViewModel.mPayMethod.Id, CurrentEmployee.FullName, ClubLogon.ClientSettings.PosPointId, null, null, null, CurrentMainViewModel.mCoupon.Id, posItem.Revenue, null, terminalTransactionId, "coupon #"+ CurrentMainViewModel.mCoupon.Id, mBill.Id);
                        }
                        else
                        {
                            ConnectedUser.PaymentFactory.PayPosItem(0, ChildControl.ItemName, 1, convertedAmount, ChildControl.ItemInfo.RevenueId, 0, Club.Id,
                                   CurrentMainViewModel.mPayMethod.Id, CurrentEmployee.FullName, ClubLogon.ClientSettings.PosPointId, null, null, null, CurrentMainViewModel.mCoupon.Id, ChildControl.Revenue, null, terminalTransactionId, "coupon #" + CurrentMainViewModel.mCoupon.Id, mBill.Id);

                        }


                        if (CurrentMainViewModel.mPayMethod.OpenDrawer)
                            CurrentMainViewModel?.OpenDrawer();

                        if (CreatedGiftCards != null)
                        {
                            CreatedGiftCards.Add(CurrentMainViewModel.mCoupon);
                        }
                    }

                    else if (ChildControl.IsItemAddCredit)
                    {
                        // Credit top-up. The amount is parsed the same way as for gift cards, but
                        // without the IsNum test, and is added to the member's credit with the
                        // chosen method and point of sale.
                        var string_amount = (ChildControl.ItemPrice).ToString().Replace(".", DecimalSeparator()).Replace(",", DecimalSeparator());
                        var convertedAmount = Convert.ToDecimal(string_amount);
                        if (CurrentMainViewModel.mPayMethod.SendTerminal && !cartTerminalCharged)
                        {
                            var terminalResult = await CurrentMainViewModel.PayByTerminal(convertedAmount);

                            if (CurrentMainViewModel != null)
                            {
                                if (terminalResult == null || !terminalResult.IsSuccess)
                                {
                                    Loading = false;
                                    return;
                                }
                            }

                            terminalTransactionId = terminalResult.TransactionId;
                        }
                        CurrentMainViewModel.mMember.AddCredit(convertedAmount, CurrentMainViewModel.mPayMethod.Id, " ", this.CurrentEmployee.FullName, CurrentMainViewModel.SelectedPosPoint.Id, Club.Id);
                        CurrentMainViewModel.SetInformation(Translate("msgAddedToCreditOf", string_amount + " " + ConnectedUser.Currency, CurrentMainViewModel.mMember.FullName, CurrentMainViewModel.mPayMethod.Description), MessageType.Information, true);
                        if (CurrentMainViewModel.mPayMethod.OpenDrawer)
                            CurrentMainViewModel.OpenDrawer();

                        // Refreshes this model's balances and the main view's credit and today
                        // figures. It then stamps the last message with the time and lets the
                        // line's credit form print its ticket.
                        setCredit();
                        CurrentMainViewModel.SetCredit();
                        CurrentMainViewModel.RefreshToday();
                        CurrentMainViewModel.SetInformation(CurrentMainViewModel.LastText + " [" + System.DateTime.Now.ToShortTimeString() + "]", MessageType.Information, true);
                        ChildControl.CreditFormUserControlViewModel.CheckPrintTicket();
                        string_amount = null;

                    }
                    else if (ChildControl.IsSubscription)
                    {
                        // Subscription line. Its PaySequenceNo is passed on so SellItemAsync can
                        // attach the payment to that subscription.
                        int ItemId = ChildControl.ItemId;
                        int QuantityInt = Convert.ToInt32((ChildControl.QuantityText));

                        decimal vat = Convert.ToDecimal(ChildControl.Vat);

                        int RevenueId = ChildControl.RevenueId;
                        int PaySequenceNo = ChildControl.PaySequenceNo;
                        bool Revenue = ChildControl.Revenue;

                        string ItemName = ChildControl.ItemName;
                        string ExtraInfo = string.Empty;


                        decimal UnitPriceIncl = ChildControl.UpdatedItemPrice;


                        bool SubstractStock = ChildControl.SubstractStock;

                        int SequenceNo = ChildControl.SequenceNbr;
                        // Only the first line of a multi-line item name is recorded, trimmed:
                        // "Monthly\n3 visits" is booked as "Monthly".
                        if (ItemName.Contains("\n"))
                        {
                            int posOfNewLine = ItemName.IndexOf("\n");
                            ItemName = ItemName.Substring(0, posOfNewLine).Trim();
                        }

                        if (!string.IsNullOrWhiteSpace(ChildControl.ExtraInfoTag))
                        {
                            ExtraInfo = ChildControl.ExtraInfoTag.Trim();
                        }

                        SellItemAsync(UnitPriceIncl, aTime, null,
                              CurrentMainViewModel.mPayMethod.Id,
                              ItemId, ItemName, QuantityInt, RevenueId,
                              vat, PaySequenceNo, Revenue, ExtraInfo, SubstractStock, mNote, terminalTransactionId, usedCoupons, SequenceNo, mBill.Id);

                        // Lines with an item id above 0 count towards totalPayment, which is the
                        // base for member points after the loop.
                        if (ItemId > 0)
                        {
                            totalPayment += UnitPriceIncl;
                        }

                    }
                    else if (ChildControl.IsReservation)
                    {
                        // Reservation line, booked with no pay sequence and no stock. Its
                        // SequenceNo, not SequenceNbr, is passed as the set sequence number for
                        // SellItemAsync's reservation handling.
                        int ItemId = ChildControl.ItemId;
                        var QuantityInt = Convert.ToInt32((ChildControl.QuantityText));

                        decimal vat = Convert.ToDecimal(ChildControl.Vat);

                        int RevenueId = ChildControl.RevenueId;
                        int PaySequenceNo = 0;
                        bool Revenue = ChildControl.Revenue;

                        string ItemName = ChildControl.ItemName;
                        string ExtraInfo = string.Empty;

                        decimal UnitPriceIncl = ChildControl.UpdatedItemPrice;

                        bool SubstractStock = false;
                        int SequenceNo = ChildControl.SequenceNo;
                        if (ItemName.Contains("\n"))
                        {
                            int posOfNewLine = ItemName.IndexOf("\n");
                            ItemName = ItemName.Substring(0, posOfNewLine).Trim();
                        }

                        if (!string.IsNullOrWhiteSpace(ChildControl.ExtraInfoTag))
                        {
                            ExtraInfo = ChildControl.ExtraInfoTag.Trim();
                        }
                        SellItemAsync(UnitPriceIncl, aTime, null,
                            CurrentMainViewModel.mPayMethod.Id, ItemId,
                            ItemName, QuantityInt, RevenueId,
                            vat, PaySequenceNo, Revenue, ExtraInfo, SubstractStock, mNote, terminalTransactionId, usedCoupons, SequenceNo, mBill.Id);

                        if (ItemId > 0)
                        {
                            totalPayment += UnitPriceIncl;
                        }

                    }
                    else if (!ChildControl.IsUseCoupon)
                    {
                        // Ordinary article or coupon purchase. Coupon purchases are forced to
                        // revenue id 1, no pay sequence, no revenue flag and no stock. Articles
                        // take these values from ItemInfo, and stock is reduced only for items
                        // that track it.
                        int ItemId = ChildControl.ItemId;
                        var QuantityInt = Convert.ToInt32((ChildControl.QuantityText));

                        decimal vat = Convert.ToDecimal(ChildControl.Vat);

                        int RevenueId = ChildControl.IsAddCoupon ? 1 : ChildControl.ItemInfo.RevenueId;
                        int PaySequenceNo = ChildControl.IsAddCoupon ? 0 : ChildControl.PaySequenceNo;
                        bool Revenue = ChildControl.IsAddCoupon ? false : ChildControl.ItemInfo.Revenue;

                        string ItemName = ChildControl.ItemName;
                        string ExtraInfo = string.Empty;


                        decimal UnitPriceIncl = ChildControl.UpdatedItemPrice;


                        bool SubstractStock = ChildControl.IsAddCoupon ? false : (ChildControl.ItemInfo.HasStock ? true : false);

                        int SequenceNo = ChildControl.SequenceNbr;
                        if (ItemName.Contains("\n"))
                        {
                            int posOfNewLine = ItemName.IndexOf("\n");
                            ItemName = ItemName.Substring(0, posOfNewLine).Trim();
                        }

                        if (!string.IsNullOrWhiteSpace(ChildControl.ExtraInfoTag))
                        {
                            ExtraInfo = ChildControl.ExtraInfoTag.Trim();
                        }
                        SellItemAsync(UnitPriceIncl, aTime, null,
                              CurrentMainViewModel.mPayMethod.Id,
                              ItemId, ItemName, QuantityInt, RevenueId,
                              vat, PaySequenceNo, Revenue, ExtraInfo, SubstractStock, mNote, terminalTransactionId, usedCoupons, SequenceNo, mBill.Id);

                        if (ItemId > 0)
                        {
                            totalPayment += UnitPriceIncl;
                        }
                    }

                }
                // The drawer opens and points are added only when something was payable. Points
                // also need member points enabled and a non-zero sum of counted lines.
                if (payAmount > 0)
                {
                    if (CurrentMainViewModel.mPayMethod != null && CurrentMainViewModel.mPayMethod.OpenDrawer)
                        CurrentMainViewModel?.OpenDrawer();
                    if (ConnectedUser.EnableMemberPoints(0) && totalPayment != 0)
                        CurrentMainViewModel.mMember.AddPointsForPosItemPayment(totalPayment, Translate("lblArticles"), CurrentEmployee.FullName);
                }


                mBill.Send2Touchsystems(mPosPoint.Id);

                var message = string.Empty;

                // The message shows the gross amount before coupons, the member and the method,
                // stamped with the time.
                message = string.Format(Translate("msgPayedWithBy"), ConnectedUser.RoundMoneyCurrency(payAmount), CurrentMainViewModel.mMember.FullName, CurrentMainViewModel.mPayMethod.Description);

                message += " [" + System.DateTime.Now.ToShortTimeString() + "]";


                // The change popup uses the net amount: 20.00 gross with a 5.00 coupon and 50.00
                // received shows 15.00 due and 35.00 back.
                if (receivedAmount > 0)
                {
                    var messageFormUserControlExtra = new MessageFormUserControl(message, payAmount.ToString(), Translate("lblmoneyreceived"), Translate("lblmoneyreturn"),
                        ConnectedUser.RoundMoneyCurrency(payAmount - couponCreditToSubstractAmount), ConnectedUser.RoundMoneyCurrency(receivedAmount),
                        ConnectedUser.RoundMoneyCurrency(receivedAmount - (payAmount - couponCreditToSubstractAmount)));
                    var popupWindow = CustomPopupWindow.Create(messageFormUserControlExtra, true);
                    messageFormUserControlExtra.Tag = popupWindow;
                    popupWindow.ShowDialog();
                }
                CurrentMainViewModel?.DesignGroupTabAsync();

                // clearCart resets received cash, balances, lines, totals and pay buttons. The
                // created gift cards are shown after it, from CreatedGiftCards.
                clearCart();
                EmptyCartVisibility = Visibility.Visible;

                if (CreatedGiftCards != null && CreatedGiftCards.Count > 0)
                {

                    // Each new card becomes the current mCoupon and is shown modally with its key.
                    // It is then printed on the bar ticket printer when that printer exists.
                    foreach (var item in CreatedGiftCards)
                    {
                        CurrentMainViewModel.mCoupon = item;
                        var messageFormUserControl = new MessageFormUserControl(Translate("lblcoupon") + ": " + CurrentMainViewModel.mCoupon.Key, true, null, true);
                        messageFormUserControl.Background = System.Windows.Media.Brushes.Transparent;
                        var popupWindow1 = CustomPopupWindow.Create(messageFormUserControl, true);
                        messageFormUserControl.Tag = popupWindow1;
                        popupWindow1.ShowDialog();

                        if (CurrentMainViewModel?.ExistsPrinter(ClubLogon.ClientSettings.BarTicketPrinter) == true)
                        {
                            CurrentMainViewModel.PrintTicketCoupon.PrinterSettings.PrinterName = ClubLogon.ClientSettings.BarTicketPrinter;
                            CurrentMainViewModel.PrintTicketCoupon.Print();
                        }
                    }
                }

                CurrentMainViewModel?.SetInformation(message, MessageType.Information, false);

                // Writing -1 first makes the restore a real change, so whatever reacts to the
                // navigation index runs again even though the value ends where it started.
                int index = CurrentMainViewModel.SelectedleftNavigationIndex;
                CurrentMainViewModel.SelectedleftNavigationIndex = -1;
                CurrentMainViewModel.SelectedleftNavigationIndex = index;


                if (CurrentMainViewModel.SelectedPage != null)
                {
                    if (CurrentMainViewModel.SelectedPage.DataContext is SaleViewModel sales)
                    {
                        sales.ArticleSearchText = string.Empty;
                    }
                }
                SelectedSinglePayMethod = null;

                Loading = false;
            }
            catch (Exception ex)
            {
                // Loading is reset after any failure so the busy state does not stay on.
                HandleGeneralError(ex, "PayWithSinglePayMethodAsync");
                Loading = false;
            }
        }

        /// <summary>
        /// When bar_auto_checkin_member is "1", this only writes debug lines, one of them noting
        /// that the member is already checked in. It reads mMember without a null test, and any
        /// exception goes to the handler.
        /// </summary>
        private void CheckAutoCheckIn()
        {
            try
            {
                if (GetParameterValue("bar_auto_checkin_member") == "1")
                {
                    AddDebugLog("bar_auto_checkin_member = 1");
                    if (CurrentMainViewModel.mMember.IsCheckedIn)
                    {
                        AddDebugLog("bar_auto_checkin_member = already checked in");
                    }


                }

            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "CheckAutoCheckIn");
            }
        }
        /// <summary>
        /// Shows a modal numeric dialog and returns its text, or null when it is closed with the
        /// corner button. Unless ForPosItem is true, OK also passes the text to checkrecivedamount,
        /// which updates receivedAmount and the change; with ForPosItem the text is only returned.
        /// The title defaults to the lblContant translation.
        /// </summary>
        public async Task<string> AskRecivedAmountAsync(string Title = null, bool ForPosItem = false)
        {
            try
            {
                // Completed by the OK or close handler before the window closes, so the awaited
                // task is already finished once ShowDialog returns.
                var tcs = new TaskCompletionSource<string>();
                // The loader is closed first so it does not sit over the modal dialog.
                LoaderService.Close();

                var popupControl = new UserControl();
                var popupWindow = CustomPopupWindow.Create(popupControl, true);
                popupControl.Tag = popupWindow;
                // === Main Grid Layout ===
                var dialogGrid = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                // Two columns: the content takes the remaining width and the close button a fixed
                // 65 units.
                dialogGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }); // Content area
                dialogGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(65) }); // Close button area

                // === Background and Content Panel ===
                var borderPanel = new Border
                {
                    BorderBrush = Brushes.Transparent,
                    BorderThickness = new Thickness(1),
                    CornerRadius = new CornerRadius(10),
                    Padding = new Thickness(5),
                    Margin = new Thickness(5)
                };
                borderPanel.SetResourceReference(Border.BackgroundProperty, "PopupBackGround");
                var mainPanel = new Grid();
                mainPanel.SetResourceReference(Panel.BackgroundProperty, "PopupBackGround");


                var contentPanel = new StackPanel
                {
                    Margin = new Thickness(10)
                };
                var stackPanel1Header = new Grid
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch
                };

                var titleBlock = new TextBlock
                {
                    Text = !string.IsNullOrWhiteSpace(Title) ? Title : Translate("lblContant"),
                    FontWeight = FontWeights.Bold,
                    FontSize = 18,
                    Margin = new Thickness(5, 5, 0, 0),
                    VerticalAlignment = VerticalAlignment.Center
                };


                titleBlock.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                stackPanel1Header.Children.Add(titleBlock);
                contentPanel.Children.Add(stackPanel1Header);

                // === 2. Textbox and Amount Inputs === //  Amount Input Panel
                var amountInputPanel = new StackPanel
                {
                    Orientation = Orientation.Vertical,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,

                };



                var inputGrid = new Grid
                {
                    Margin = new Thickness(0, 25, 0, 0), // Positions it nicely below the title
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch
                };
                var container = new Border
                {
                    CornerRadius = new CornerRadius(5), // Adjust roundness
                    Padding = new Thickness(2), // Padding inside the border
                    Margin = new Thickness(6, 1, 6, 1),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Top,
                    BorderBrush = Brushes.White, // Border color
                    BorderThickness = new Thickness(1),
                };
                container.SetResourceReference(Border.BackgroundProperty, "Background");

                // Euro Button 
                var innerGrid = new Grid();
                innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });  // Position for Button (fixed width)
                innerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });  // Position for TextBox (expands to fill remaining space)

                // Non-clickable badge to the left of the input, showing the currency code from
                // ConnectedUser.Currency.
                var button = new Button
                {
                    Margin = new Thickness(2),
                    Padding = new Thickness(5, 2, 5, 2),
                    BorderThickness = new Thickness(0),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    Cursor = Cursors.Hand,
                    IsHitTestVisible = false
                };
                button.SetResourceReference(Control.BackgroundProperty, "CurrencyBackGround");
                button.SetResourceReference(Control.ForegroundProperty, "Foreground");

                var textBlock1 = new TextBlock
                {
                    Text = ConnectedUser.Currency,
                    FontSize = 20,
                    FontWeight = FontWeights.Medium,
                };

                button.Content = textBlock1;
                Grid.SetColumn(button, 0); // Position button in Column 0
                innerGrid.Children.Add(button);

                // Input is right-aligned and limited to 10 characters, and the attached amount
                // behaviour validates what is typed.
                var textBox = new TextBox
                {
                    Style = (Style)Application.Current.Resources["TextBoxStyle"],
                    TextAlignment = TextAlignment.Right,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Margin = new Thickness(5),
                    MaxLength = 10,
                };
                // TextBox
                TextBoxInputBehavior amountBehavior = new TextBoxInputBehavior
                {
                    ValidationType = InputValidationType.Amount
                };

                Interaction.GetBehaviors(textBox).Add(amountBehavior);

                // Loaded and PreviewKeyDown both try to wire the template's clear button;
                // _wiredClearButtons keeps them from doing it twice.
                textBox.Loaded += TextBox_Loaded;
                textBox.PreviewKeyDown += TextBox_PreviewKeyDown;
                textBox.SetResourceReference(Control.ForegroundProperty, "Foreground");
                Grid.SetColumn(textBox, 1); // Position TextBox in Column 1 (fills the remaining space)
                innerGrid.Children.Add(textBox);
                container.Child = innerGrid;

                inputGrid.Children.Add(container);


                var VirtualKeyboard = new KeyBoardUserControl
                {
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                // Focusing the box points the on-screen keyboard at it in numeric amount mode.
                textBox.GotFocus += (s, e) =>
                {
                    VirtualKeyboard.SetFocusedTextBox(textBox, KeyboardType.Numeric, InputValidationType.Amount);
                    textBox.Focus();

                    Keyboard.Focus(textBox);
                };

                // Auto-focus when popup loads
                popupWindow.Loaded += (s, e) =>
                {
                    textBox.Focus();


                    Keyboard.Focus(textBox);
                };

                amountInputPanel.Children.Add(inputGrid);



                // Virtual Keypad
                amountInputPanel.Children.Add(VirtualKeyboard);

                contentPanel.Children.Add(amountInputPanel);
                // ok botton
                var okButton = new Button
                {
                    Content = Translate("btnOK"),
                    HorizontalAlignment = HorizontalAlignment.Right,
                    FontSize = 16,
                    Padding = new Thickness(8),
                    Margin = new Thickness(5),
                    Background = new SolidColorBrush(System.Windows.Media.Color.FromRgb(0, 95, 184)),
                    Foreground = Brushes.White
                };

                okButton.Click += (sender, e) =>
                {
                    if (!ForPosItem)
                    {
                        checkrecivedamount(textBox.Text);
                    }

                    tcs.SetResult(textBox.Text);
                    popupWindow.Close(); // Close the popup
                };


                // The keyboard's enter key is enabled only while the box holds non-blank text.
                textBox.TextChanged += (s, e) =>
                {
                    if (!string.IsNullOrWhiteSpace(textBox.Text))
                    {
                        VirtualKeyboard.IsEnterButtonEnabled = true;
                    }
                    else
                    {
                        VirtualKeyboard.IsEnterButtonEnabled = false;
                    }
                };
                // The keyboard receives the OK button, its caption and its current enabled state.
                VirtualKeyboard.CurrentViewModel = okButton;
                VirtualKeyboard.EnterButtonText = (string)okButton.Content;
                VirtualKeyboard.IsEnterButtonEnabled = okButton.IsEnabled;
                mainPanel.Children.Add(contentPanel);

                borderPanel.Child = mainPanel;

                // === Add the content panel to the Grid ===
                Grid.SetColumn(borderPanel, 0);
                dialogGrid.Children.Add(borderPanel);

                // === Close Button ===
                var closeButton = new Button
                {
                    Content = "⨉",
                    Width = 30,
                    Height = 30,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                    BorderThickness = new Thickness(0),
                    Margin = new Thickness(0),
                    Padding = new Thickness(0),
                    FontWeight = FontWeights.Bold,
                    FontSize = 18,
                    HorizontalContentAlignment = HorizontalAlignment.Center,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    Background = Brushes.Transparent,
                    BorderBrush = Brushes.Transparent
                };
                closeButton.SetResourceReference(Button.ForegroundProperty, "Foreground");
                var closeButtonContainer = new Border
                {
                    Width = 40,
                    Height = 40,
                    CornerRadius = new CornerRadius(20), // Rounded button
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Top,
                    Margin = new Thickness(5),
                    Child = closeButton
                };
                closeButton.SetResourceReference(Button.BackgroundProperty, "PopupBackGround");
                closeButtonContainer.SetResourceReference(Border.BackgroundProperty, "PopupBackGround");
                closeButton.Click += (s, e) =>
                {
                    tcs.SetResult(null);
                    popupWindow.Close();
                    CurrentMainViewModel.IsMemberIdTextBoxFocused = true;
                };

                Grid.SetColumn(closeButtonContainer, 1); // Second column

                dialogGrid.Children.Add(closeButtonContainer);
                popupControl.Content = dialogGrid;

                // Blocks until the window closes. The wired-button set is then emptied so the next
                // dialog's clear button gets wired again.
                popupWindow.ShowDialog();
                _wiredClearButtons.Clear();

                return await tcs.Task;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "AskRecivedAmountAsync");
                return null;
            }
        }
        /// <summary>
        /// Clear buttons that already have handlers. HashSet.Add returns false for a button already
        /// present, so handlers attach once per button. Without this check, every key press would
        /// add another Click and TextChanged handler.
        /// </summary>
        private readonly HashSet<System.Windows.Controls.Button> _wiredClearButtons = new HashSet<System.Windows.Controls.Button>();

        /// <summary>
        /// Runs on every key press; the ClearButton handlers are added only once per clear button.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            if (sender is TextBox textBox)
            {
                // Keeps keyboard focus in the box on every key press.
                Keyboard.Focus(textBox);
                // Find the ClearButton in the TextBox template
                if (textBox.Template.FindName("ClearButton", textBox) is System.Windows.Controls.Button clearButton &&
                    _wiredClearButtons.Add(clearButton))
                {
                    clearButton.Click += (s, args) =>
                    {
                        textBox.Clear();
                    };

                    // Handle input validation and update UI
                    textBox.TextChanged += (s, args) =>
                    {
                        clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                    };
                }
            }
        }

        /// <summary>
        /// Wires the clear button as soon as the box loads, so it works and hides correctly before
        /// the first key press. It then focuses the box.
        /// </summary>
        private void TextBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (sender is TextBox textBox)
            {
                Keyboard.Focus(textBox);
                // Find the ClearButton in the TextBox template
                if (textBox.Template.FindName("ClearButton", textBox) is System.Windows.Controls.Button clearButton &&
                    _wiredClearButtons.Add(clearButton))
                {
                    clearButton.Click += (s, args) =>
                    {
                        textBox.Clear();
                    };

                    // Handle input validation and update UI
                    textBox.TextChanged += (s, args) =>
                    {
                        clearButton.Visibility = string.IsNullOrEmpty(textBox.Text) ? Visibility.Collapsed : Visibility.Visible;
                    };
                }
                textBox.Focus();

                Keyboard.Focus(textBox);
            }
        }

        /// <summary>
        /// Parses received cash and updates the change. Blank text hides the received panel and
        /// zeroes the amount. Otherwise the text is parsed with the current culture: "20" against a
        /// 12.10 total gives 7.90 back. Unparsable text leaves 0, so the panel still shows and the
        /// change is the negated total, -12.10.
        /// </summary>
        public void checkrecivedamount(string Text)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(Text))
                {
                    isRecivedStackVisible = Visibility.Collapsed;
                    receivedAmount = 0.00M;
                }
                else
                {
                    decimal val = 0;
                    Decimal.TryParse(Text, out val);
                    receivedAmount = val;
                    AmountRecivedText = ConnectedUser.RoundMoneyCurrency(val);
                    AmountToGiveBackText = ConnectedUser.RoundMoneyCurrency((val - TotalAddedItemPrice));
                    isRecivedStackVisible = Visibility.Visible;
                }


            }
            catch (Exception er)
            {
                HandleGeneralError(er, "checkrecivedamount");
                return;
            }

        }

        /// <summary>
        /// Rejects a keystroke when inserting it at the caret would make the text unparsable as a
        /// double: "12" plus "a" is blocked, while "12" plus "5" passes.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Text))
            {
                var textBox = (TextBox)sender;
                if (!double.TryParse(textBox.Text.Insert(textBox.CaretIndex, e.Text), out _))
                {
                    e.Handled = true; // Block invalid input
                }
            }
        }
        /// <summary>
        /// Builds a light yellow, red-bordered panel with the fixed header "Update available."
        /// above the given text.
        /// </summary>
        public void ShowStandardInformation(string text)
        {
            try
            {
                var borderP = new Border
                {
                    Background = System.Windows.Media.Brushes.LightYellow, // You can customize this color
                    BorderBrush = System.Windows.Media.Brushes.Red,
                    BorderThickness = new Thickness(1),
                    Padding = new Thickness(10),
                    Margin = new Thickness(10),
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    Visibility = Visibility.Visible
                };
                var stackPanel = new StackPanel();

                // Add a message or header for the update notification
                var headerText = new TextBlock
                {
                    Text = "Update available.",
                    FontWeight = FontWeights.Bold,
                    Margin = new Thickness(0, 0, 0, 5)
                };

                var messageText = new TextBlock
                {
                    Text = text,
                };

                stackPanel.Children.Add(headerText);
                stackPanel.Children.Add(messageText);

                borderP.Child = stackPanel;
            }
            catch (Exception ex)
            {

                HandleGeneralError(ex, "ShowStandardInformation");
            }

        }
        /// <summary>
        /// Order matters here. Received cash is zeroed before RefreshTotalAmounts, so no change is
        /// recalculated. Clear does not run the AddedArticlesItem setter, so RefreshTotalAmounts
        /// and the lines below set the empty-cart visibility. SetPayMethods then rebuilds the
        /// buttons.
        /// </summary>
        public void clearCart()
        {
            try
            {
                checkrecivedamount("");
                setCredit();
                AddedArticlesItem.Clear();
                RefreshTotalAmounts();
                SetPayMethods();
                SelectedSinglePayMethod = null;
                previouslySelectedStack = null;
                if (CurrentMainViewModel != null)
                {
                    CurrentMainViewModel.SentTotableButtonVisibility = Visibility.Collapsed;
                    CurrentMainViewModel.RemoveSelectedArticleButtonVisibility = Visibility.Collapsed;
                }

                EmptyCartVisibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "clearCart");
            }
        }
        /// <summary>
        /// Copies the main member's credit, rounded without rule, into both selected-member models,
        /// then notifies so SelectedMemberBalance redraws. The first copy reads
        /// CurrentMainViewModel.mMember without checks, so it needs a loaded member; an exception
        /// there skips the rest.
        /// </summary>
        public void setCredit()
        {
            try
            {
                if (SelectedMemberIdViaAutoSearch != null)
                {
                    SelectedMemberIdViaAutoSearch.balance = ConnectedUser.RoundMoneyNoRule(CurrentMainViewModel.mMember.Credit);
                }

                if (SelectedMember != null && CurrentMainViewModel != null && CurrentMainViewModel.mMember != null)
                {
                    SelectedMember.balance = ConnectedUser.RoundMoneyNoRule(CurrentMainViewModel.mMember.Credit);
                }
                OnPropertyChanged("SelectedMember");
                OnPropertyChanged("SelectedMemberBalance");
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "setCredit");
            }
        }
        /// <summary>
        /// Records one cart line. The first part writes sale rows for item ids of 0 or above,
        /// unless the line has a pay sequence, and spends coupons first. The second part is an
        /// ordered chain where the first matching test decides: positive item id (stock), zero pay
        /// sequence with an id other than -1, id -1 (coupon issue), positive pay sequence
        /// (subscription), positive set sequence (reservation). Errors are caught per call, so the
        /// caller's loop continues.
        /// </summary>
        public void SellItemAsync(decimal aAmount, DateTime aTime, int? aCreditSequence, int? aPayId, int aItemId, string aName, int aQuantity,
            int aRevenueId, decimal aVat1, int aPaySequenceNo, bool aRevenue, string aExtraInfo, bool aSubstractStock, string aNote = "", int? aTransactionId = null, List<Coupon> aCoupons = null, int aSetSequenceNo = 0, int? aBillId = null)
        {
            try
            {
                // With no database connection, nothing is written for this line.
                if (!TestConnection.TestSqlConnection())
                {
                    return;
                }
                string info = string.Empty;
                decimal Amount = aAmount;
                decimal usedAmount = 0;
                int MemberId = CurrentMainViewModel.mMember.MemberId;
                int? SalesPaySequenceNo = null;

                // Subscription lines only build the info text here; their money is booked in the
                // subscription branch.
                if (aPaySequenceNo > 0)
                {
                    SalesPaySequenceNo = aPaySequenceNo;
                    info = $"{Translate("BTNBAR")} {ClubLogon.ClientSettings.PosPointId} {aNote}";
                }
                else if (aItemId >= 0)
                {
                    // If the item has two non-zero costs, the amount is split in their proportion
                    // and rounded to cents. For example, 10.00 with costs 3 and 1 out of 4 gives
                    // 7.50 and 2.50, with the item's second VAT. Otherwise the whole amount is the
                    // first cost amount.
                    decimal CostAmount_1 = aAmount;
                    decimal? CostAmount_2 = null;
                    decimal? Vat2 = null;
                    var posItem = ConnectedUser.PosItems.FindById(aItemId);
                    if (posItem != null && posItem.Cost1 != 0 && posItem.Cost2 != 0)
                    {
                        CostAmount_1 = Math.Round((aAmount * posItem.Cost1) / posItem.TotalCost, 2);
                        CostAmount_2 = Math.Round((aAmount * posItem.Cost2) / posItem.TotalCost, 2);
                        Vat2 = posItem.Vat2;
                    }

                    // Coupons are drawn in list order until the line is covered. A line of 8.00
                    // with remainders 5.00 and 10.00 takes 5.00 from the first and 3.00 from the
                    // second. The coupon objects are shared by every call in one payment, so a
                    // later line sees the reduced remainders.
                    if (aCoupons != null && aCoupons.Count > 0)
                    {
                        foreach (var item in aCoupons)
                        {
                            if (Amount > 0 & item.Remainder > 0)
                            {
                                decimal amountUsed = 0;
                                if (item.Remainder >= Amount)
                                {
                                    item.SubstractAmount(Amount);
                                    amountUsed = Amount;
                                    Amount = 0;
                                }
                                else
                                {
                                    Amount = Amount - item.Remainder;
                                    amountUsed = item.Remainder;
                                    item.SubstractAmount(item.Remainder);
                                }

                                usedAmount += amountUsed;

                                decimal CostAmountUsed_1 = 0;
                                decimal? CostAmountUsed_2 = null;
                                if (posItem != null && posItem.Cost1 != 0 && posItem.Cost2 != 0)
                                {
                                    CostAmountUsed_1 = Math.Round((amountUsed * posItem.Cost1) / posItem.TotalCost, 2);
                                    CostAmountUsed_2 = Math.Round((amountUsed * posItem.Cost2) / posItem.TotalCost, 2);
                                    Vat2 = posItem.Vat2;
                                }
                                else
                                {
                                    CostAmountUsed_1 = amountUsed;
                                }

                                // Each coupon portion becomes its own row under the coupon pay
                                // method and that coupon's id, with the cost split applied to the
                                // portion.
                                if (usedAmount > 0)
                                    ConnectedUser.TableAdapters.MemberPosTableAdapter.InsertItem(MemberId,
                                        amountUsed, aTime, aCreditSequence, GetPayMethodCoupon().Id, ClubLogon.ClientSettings.PosPointId, aItemId, aName, aQuantity,
                                        aNote, CurrentEmployee.FullName, aRevenue, SalesPaySequenceNo, aRevenueId,
                                        aVat1, aExtraInfo, ConnectedUser.CurrentClub.Id, null, null, null, null,
                                        CostAmountUsed_1, CostAmountUsed_2, Vat2, null, null, null, item.Id, null, aTransactionId, aBillId.Value,
                            null, null, null, null, null, null, null, null, null);
                            }
                        }

                    }

                    // The rest, aAmount minus coupon use, goes under the line's own pay method.
                    // Zero-priced lines still get a row, while a line fully covered by coupons
                    // gets none.
                    if (aAmount == 0 || (aAmount - usedAmount) != 0)
                    {
                        ConnectedUser.TableAdapters.MemberPosTableAdapter.InsertItem(MemberId,
                            aAmount - usedAmount, aTime, aCreditSequence, aPayId, ClubLogon.ClientSettings.PosPointId, aItemId, aName, aQuantity,
                            aNote, CurrentEmployee.FullName, aRevenue, SalesPaySequenceNo, aRevenueId,
                            aVat1, aExtraInfo, ConnectedUser.CurrentClub.Id, null, null, null, null,
                            CostAmount_1, CostAmount_2, Vat2, null, null, null, null, null, aTransactionId, aBillId.Value,
                            null, null, null, null, null, null, null, null, null);
                    }
                }

                // No points are added per line here; the callers add them once for the cart total.
                if (aItemId > 0)
                {
                    // Stock is reduced only for lines flagged for it with a non-zero quantity.
                    if (aSubstractStock && aQuantity != 0)
                        ConnectedUser.PosItems.FindById(aItemId).SubstractStock(aQuantity, ConnectedUser.CurrentClub.Id);
                }
                else if (aPaySequenceNo == 0 && aItemId != -1)
                {
                    if (aItemId > 0 & aSubstractStock && aQuantity != 0)
                        ConnectedUser.PosItems.FindById(aItemId).SubstractStock(aQuantity, ConnectedUser.CurrentClub.Id);
                }
                else if (aItemId == -1)
                {
                    // Id -1 issues a coupon worth the line amount and books it the same way as a
                    // gift card line. It then adds the coupon to CreatedGiftCards and reports its
                    // key.
                    CurrentMainViewModel.mCoupon = ConnectedUser.CouponFactory.Add(aAmount, CurrentEmployee.FullName, aName, null, ConnectedUser.CurrentClub.Id, null, null, null);
                    int ProductId;
                    if (int.TryParse(GetParameterValue("webshop_coupon_item_id"), out ProductId))
                    {
                        var posItem = ConnectedUser.PosItems.FindById(ProductId);
                        ConnectedUser.PaymentFactory.PayPosItem(0, string.Format("{0} {1}", posItem.Description, CurrentMainViewModel.mCoupon.Id), 1,
                            aAmount, posItem.RevenueId, posItem.Vat1, ConnectedUser.CurrentClub.Id, aPayId.Value, CurrentEmployee.FullName,
                            ClubLogon.ClientSettings.PosPointId, null, null, null, CurrentMainViewModel.mCoupon.Id, posItem.Revenue, aCreditSequence, aTransactionId, $"{Translate("lblcoupon")} {CurrentMainViewModel.mCoupon.Id}", aBillId.Value);
                    }
                    else
                    {
                        int PayMethodId = 0;
                        // Without a pay id, the booking uses method id 0.
                        if (aPayId != null && aPayId.HasValue)
                        {
                            PayMethodId = aPayId.Value;
                        }

                        ConnectedUser.PaymentFactory.PayPosItem(0, aName, 1,
                            aAmount, aRevenueId, 0, ConnectedUser.CurrentClub.Id, PayMethodId, CurrentEmployee.FullName,
                            ClubLogon.ClientSettings.PosPointId, null, null, null, CurrentMainViewModel.mCoupon.Id, aRevenue, aCreditSequence, aTransactionId, $"{Translate("lblcoupon")} {CurrentMainViewModel.mCoupon.Id}", aBillId.Value);
                    }

                    string msg = Translate("lblcoupon") + @": " + CurrentMainViewModel.mCoupon.Key;

                    if (CreatedGiftCards != null)
                    {
                        CreatedGiftCards.Add(CurrentMainViewModel.mCoupon);
                    }

                    CurrentMainViewModel.RefreshToday();

                    CurrentMainViewModel.SetInformation(msg, MessageType.Information, true);
                }
                else if (aPaySequenceNo > 0)
                {
                    // A missing pay id writes 0 as the subscription's pay id. A positive one is
                    // also looked up, so the payment carries its method.
                    PayMethod payMethod = null;
                    if (!aPayId.HasValue)
                    {
                        ConnectedUser.TableAdapters.MemberPayTableAdapter.UpdatePayId(0, aPaySequenceNo);
                    }
                    else
                    {
                        if (aPayId > 0)
                        {
                            payMethod = ConnectedUser.PayMethods.FindById(aPayId.Value);
                        }
                        ConnectedUser.TableAdapters.MemberPayTableAdapter.UpdatePayId(aPayId.Value, aPaySequenceNo);
                    }

                    MemberSubscription subscription = new MemberSubscription(ConnectedUser, aPaySequenceNo);


                    // Coupon portions are added as separate subscription payments with the coupon
                    // pay method and coupon id. The remainder uses payMethod, which stays null
                    // unless a positive pay id was given.
                    if (aCoupons != null && aCoupons.Count > 0)
                    {
                        foreach (var item in aCoupons)
                        {
                            if (Amount > 0 & item.Remainder > 0)
                            {
                                decimal amountUsed = 0;
                                if (item.Remainder >= Amount)
                                {
                                    item.SubstractAmount(Amount);
                                    amountUsed = Amount;
                                    Amount = 0;
                                }
                                else
                                {
                                    Amount = Amount - item.Remainder;
                                    amountUsed = item.Remainder;
                                    item.SubstractAmount(item.Remainder);
                                }
                                usedAmount += amountUsed;
                                subscription.AddPayment(GetPayMethodCoupon(), ConnectedUser.CurrentClub.Id, CurrentEmployee.FullName, amountUsed, DateTime.Now, info, null, null, null, false, item.Id, null, ClubLogon.ClientSettings.PosPointId, aTransactionId, aBillId.Value);
                            }
                        }
                    }

                    if ((aAmount - usedAmount) != 0)
                    {
                        subscription.AddPayment(payMethod, ConnectedUser.CurrentClub.Id, CurrentEmployee.FullName, aAmount - usedAmount, DateTime.Now, info, null, null, null, false, null, null, ClubLogon.ClientSettings.PosPointId, aTransactionId, aBillId.Value);
                    }

                    // Asks the host to refresh this member's subscriptions.
                    CurrentMainViewModel?.SendMessageToTorveNo("MEMBERSUBSCRIPTION REFRESH " + subscription.MemberId);
                }
                else if (aSetSequenceNo > 0)
                {
                    // Reservation payments follow the same coupon-first split. Each portion is
                    // paid with aPayId and announced with a RESERVATION PAID message.
                    Reservation reservation = new Reservation(ConnectedUser, aSetSequenceNo);


                    if (aCoupons != null && aCoupons.Count > 0)
                    {
                        foreach (var item in aCoupons)
                        {
                            if (Amount > 0 & item.Remainder > 0)
                            {
                                decimal amountUsed = 0;
                                if (item.Remainder >= Amount)
                                {
                                    item.SubstractAmount(Amount);
                                    amountUsed = Amount;
                                    Amount = 0;
                                }
                                else
                                {
                                    Amount = Amount - item.Remainder;
                                    amountUsed = item.Remainder;
                                    item.SubstractAmount(item.Remainder);
                                }

                                usedAmount += amountUsed;
                                reservation.Pay(amountUsed, aPayId.Value, CurrentEmployee.FullName, info, null, item.Id, mPosPoint.Id, aBillId.Value);

                                CurrentMainViewModel?.SendMessageToTorveNo(string.Format("RESERVATION PAID {0}", aSetSequenceNo));
                            }
                        }
                    }

                    if ((aAmount - usedAmount) != 0)
                    {
                        reservation.Pay(aAmount - usedAmount, aPayId.Value, CurrentEmployee.FullName, info, null, null, mPosPoint.Id, aBillId.Value);
                        CurrentMainViewModel?.SendMessageToTorveNo(string.Format("RESERVATION PAID {0}", aSetSequenceNo));
                    }
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "SellItemAsync");
            }
        }

        /// <summary>
        /// Created once on first read and then cached. Each execution opens a member info popup
        /// with Show rather than ShowDialog, so the caller is not blocked.
        /// </summary>
        public ICommand OpenMemberInfoCommand
        {
            get
            {
                return openMemberInfoCommand ?? (openMemberInfoCommand = new CommandHandler(param =>
                {
                    var userControl = new MemberInfoUserControl();
                    var popupWindow = CustomPopupWindow.Create(userControl, true);
                    userControl.Tag = popupWindow;
                    popupWindow.Show();
                }, true));
            }
        }
        /// <summary>
        /// Clearing SelectedMember skips check-in for null but still refreshes the buttons.
        /// Emptying MemberSearchText makes the search empty MemberList without a query.
        /// </summary>
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new CommandHandler(param =>
                {
                    SelectedMember = null;
                    MemberSearchText = string.Empty;
                }, true));
            }
        }
        #endregion


    }

}
