using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Colors = System.Windows.Media.Colors;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.ComponentModel;
using Club_BarTender_Wpf.ViewsModel;
using SecuGen.FDxSDKPro.Windows;
using System.Timers;
using Timer = System.Windows.Forms.Timer;
using SolidColorBrush = System.Windows.Media.SolidColorBrush;
using Color = System.Windows.Media.Color;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer;
using System.Windows.Markup;
using Binding = System.Windows.Data.Binding;
using PropertyAttributes = System.Reflection.PropertyAttributes;
using Microsoft.VisualBasic;


namespace Club_BarTender_Wpf.Customs
{
    public sealed partial class AddedPosItemCustomControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// Loads the default discount icon; dialog_ButtonClick later switches between this image
        /// and its green variant depending on whether a discount is set.
        /// </summary>
        public AddedPosItemCustomControl()
        {
            InitializeComponent();
            DiscountImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/sell.png"));
        }

        /// <summary>
        /// Backing field for SequenceNbr, a plain CLR property that notifies through
        /// PropertyChanged instead of being a dependency property.
        /// </summary>
        private int _SequenceNbr;

        /// <summary>
        /// Raised by OnPropertyChanged for SequenceNbr and, through OnQtyPropertyChanged, for
        /// QuantityText, so INotifyPropertyChanged listeners see those changes as well as the
        /// dependency property system.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        // Method to raise the PropertyChanged event
        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The item this line was built from; assigning it through this property also copies its
        /// id, revenue id, sequence number and revenue flag into the control's own properties.
        /// </summary>
        public PosItem ItemInfo
        {
            get { return (PosItem)GetValue(ItemInfoProperty); }
            set
            {
                SetValue(ItemInfoProperty, value);
                // The copying below runs only when this CLR setter is called. A binding or a
                // direct SetValue on ItemInfoProperty changes the value without touching ItemId,
                // RevenueId, SequenceNo or Revenue, and a null item leaves those four as they
                // were.
                if (value != null)
                {
                    // Coupon items store -1 as ItemId instead of their own Id.
                    ItemId = value.IsCoupon ? -1 : value.Id;
                    RevenueId = value.RevenueId;
                    SequenceNo = value.SequenceNo;
                    Revenue = value.Revenue;
                }
            }
        }
        public static readonly DependencyProperty ItemInfoProperty =
               DependencyProperty.Register("ItemInfo", typeof(PosItem), typeof(AddedPosItemCustomControl), new PropertyMetadata(null));


        public Coupon CouponInfo
        {
            get { return (Coupon)GetValue(CouponInfoProperty); }
            set { SetValue(CouponInfoProperty, value); }
        }
        public static readonly DependencyProperty CouponInfoProperty =
               DependencyProperty.Register("CouponInfo", typeof(Coupon), typeof(AddedPosItemCustomControl), new PropertyMetadata(null));


        public string QuantityText
        {
            get { return (string)GetValue(QuantityTextProperty); }
            set { SetValue(QuantityTextProperty, value); }
        }

        /// <summary>
        /// PropertyMetadata is given only the change callback here, so the default value is null,
        /// and every change, including one made by a binding, runs OnQtyPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty QuantityTextProperty =
            DependencyProperty.Register("QuantityText", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata(OnQtyPropertyChanged));


        /// <summary>
        /// Change callback shared by QuantityText and popup_default. It raises PropertyChanged
        /// under the name QuantityText even when popup_default is the property that changed, and
        /// then recomputes the line prices.
        /// </summary>
        private static void OnQtyPropertyChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs e)
        {
            (depObj as AddedPosItemCustomControl).OnPropertyChanged(nameof(QuantityText));
            (depObj as AddedPosItemCustomControl)?.OnQtyPropertyChangeds(e);
        }

        /// <summary>
        /// Recomputes the line's totals from QuantityText, ItemPrice, ItemPriceExVat and Discount,
        /// then refreshes the bill totals through the MainViewModel in this control's DataContext.
        /// </summary>
        private void OnQtyPropertyChangeds(DependencyPropertyChangedEventArgs e)
        {
            // An empty quantity is replaced with "1". That assignment re-enters this callback, so
            // the nested call computes the totals for quantity 1 and this call computes them
            // again.
            if (string.IsNullOrEmpty(QuantityText))
            {
                QuantityText = "1";
            }

            // Text that is not a whole number, such as "2.5" or "abc", skips the whole recompute
            // and leaves the previous totals and strings in place.
            if (int.TryParse(QuantityText, out var quantity))
            {
                // Discount is a whole percentage, so 10 becomes 0.10; with quantity 3, ItemPrice
                // 2.50 and Discount 10 the line total is 7.50 - 0.75 = 6.75.
                var discountAmount = (decimal)Discount / 100;
                var fullPrice = (quantity * ItemPrice) - ((quantity * ItemPrice) * (discountAmount));
                var vatFullPrice = (quantity * ItemPriceExVat) - ((quantity * ItemPriceExVat) * (discountAmount));

                // Both strings are the currency symbol from changeCurrencySign, a space and two
                // decimals, e.g. "€ 6.75" when ItemCurrency is "EUR".
                ItemFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + fullPrice.ToString("0.00");
                ItemVatFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + vatFullPrice.ToString("0.00");

                // UpdatedItemPrice holds the discounted line total (6.75 in the example above),
                // while UpdatedItemPriceVat holds the undiscounted quantity x ItemPriceExVat.
                UpdatedItemPrice = fullPrice;
                UpdatedItemPriceVat = (quantity * ItemPriceExVat);

                // The refresh is skipped when the DataContext is not a MainViewModel or has no
                // CalculationPageViewModel, but the line's own properties have already been
                // updated.
                var viewModel = DataContext as MainViewModel;
                if (viewModel != null && viewModel.CalculationPageViewModel != null)
                {
                    viewModel.CalculationPageViewModel.RefreshTotalAmounts();
                }
            }
        }




        public string ItemName
        {
            get { return (string)GetValue(ItemNameProperty); }
            set { SetValue(ItemNameProperty, value); }
        }

        public static readonly DependencyProperty ItemNameProperty =
            DependencyProperty.Register("ItemName", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata(string.Empty));

        public string ItemNote
        {
            get { return (string)GetValue(ItemNoteProperty); }
            set { SetValue(ItemNoteProperty, value); }
        }

        public static readonly DependencyProperty ItemNoteProperty =
            DependencyProperty.Register("ItemNote", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata(string.Empty));

        public int SequenceNo
        {
            get { return (int)GetValue(SequenceNoProperty); }
            set { SetValue(SequenceNoProperty, value); }
        }

        public static readonly DependencyProperty SequenceNoProperty =
            DependencyProperty.Register("SequenceNo", typeof(int), typeof(AddedPosItemCustomControl), new PropertyMetadata(0));


        /// <summary>
        /// Copied from ItemInfo by its setter, where a coupon line gets -1.
        /// </summary>
        public int ItemId
        {
            get { return (int)GetValue(ItemIdProperty); }
            set { SetValue(ItemIdProperty, value); }
        }

        public static readonly DependencyProperty ItemIdProperty =
            DependencyProperty.Register("ItemId", typeof(int), typeof(AddedPosItemCustomControl), new PropertyMetadata(0));

        public int PaySequenceNo
        {
            get { return (int)GetValue(PaySequenceNoProperty); }
            set { SetValue(PaySequenceNoProperty, value); }
        }

        public static readonly DependencyProperty PaySequenceNoProperty =
            DependencyProperty.Register("PaySequenceNo", typeof(int), typeof(AddedPosItemCustomControl), new PropertyMetadata(0));

        public int RevenueId
        {
            get { return (int)GetValue(RevenueIdProperty); }
            set { SetValue(RevenueIdProperty, value); }
        }

        public static readonly DependencyProperty RevenueIdProperty =
            DependencyProperty.Register("RevenueId", typeof(int), typeof(AddedPosItemCustomControl), new PropertyMetadata(0));

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes, so assigning the same
        /// number twice notifies once.
        /// </summary>
        public int SequenceNbr
        {
            get { return _SequenceNbr; }
            set
            {
                if (_SequenceNbr != value)
                {
                    _SequenceNbr = value;
                    OnPropertyChanged(nameof(SequenceNbr));
                }
            }
        }


        public CouponFormUserControlViewModel CouponFormUserControlViewModel
        {
            get { return (CouponFormUserControlViewModel)GetValue(CouponFormUserControlViewModelProperty); }
            set
            {
                SetValue(CouponFormUserControlViewModelProperty, value);
            }
        }

        public static readonly DependencyProperty CouponFormUserControlViewModelProperty =
            DependencyProperty.Register("CouponFormUserControlViewModel", typeof(CouponFormUserControlViewModel), typeof(AddedPosItemCustomControl), new PropertyMetadata(null));


        public CreditFormUserControlViewModel CreditFormUserControlViewModel
        {
            get { return (CreditFormUserControlViewModel)GetValue(CreditFormUserControlViewModelProperty); }
            set
            {
                SetValue(CreditFormUserControlViewModelProperty, value);
            }
        }

        public static readonly DependencyProperty CreditFormUserControlViewModelProperty =
            DependencyProperty.Register("CreditFormUserControlViewModel", typeof(CreditFormUserControlViewModel), typeof(AddedPosItemCustomControl), new PropertyMetadata(null));

        public int timer_item_id
        {
            get { return (int)GetValue(timer_item_idProperty); }
            set { SetValue(timer_item_idProperty, value); }
        }

        public static readonly DependencyProperty timer_item_idProperty =
            DependencyProperty.Register("timer_item_id", typeof(int), typeof(AddedPosItemCustomControl), new PropertyMetadata(0));

        /// <summary>
        /// Copied from ItemInfo.Revenue by the ItemInfo setter.
        /// </summary>
        public bool Revenue
        {
            get { return (bool)GetValue(RevenueProperty); }
            set { SetValue(RevenueProperty, value); }
        }

        public static readonly DependencyProperty RevenueProperty =
            DependencyProperty.Register("Revenue", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));
        public bool SubstractStock
        {
            get { return (bool)GetValue(SubstractStockProperty); }
            set { SetValue(SubstractStockProperty, value); }
        }

        public static readonly DependencyProperty SubstractStockProperty =
            DependencyProperty.Register("SubstractStock", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));


        /// <summary>
        /// Display string for the discounted line total. It reads "€ 0" until the first recompute
        /// and is rewritten by both quantity handlers and by changeColorAndPrice.
        /// </summary>
        public string ItemFullPriceWithCuurency
        {
            get { return (string)GetValue(ItemFullPriceWithCuurencyProperty); }
            set { SetValue(ItemFullPriceWithCuurencyProperty, value); }
        }

        public static readonly DependencyProperty ItemFullPriceWithCuurencyProperty =
            DependencyProperty.Register("ItemFullPriceWithCuurency", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata("€ 0"));


        public string ExtraInfoTag
        {
            get { return (string)GetValue(ExtraInfoTagProperty); }
            set { SetValue(ExtraInfoTagProperty, value); }
        }

        public static readonly DependencyProperty ExtraInfoTagProperty =
            DependencyProperty.Register(nameof(ExtraInfoTag), typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Same format as ItemFullPriceWithCuurency, but built from ItemPriceExVat, so it shows the
        /// discounted total before VAT.
        /// </summary>
        public string ItemVatFullPriceWithCuurency
        {
            get { return (string)GetValue(ItemVatFullPriceWithCuurencyProperty); }
            set { SetValue(ItemVatFullPriceWithCuurencyProperty, value); }
        }

        public static readonly DependencyProperty ItemVatFullPriceWithCuurencyProperty =
            DependencyProperty.Register("ItemVatFullPriceWithCuurency", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata("€ 0"));


        /// <summary>
        /// Currency code that goes through changeCurrencySign whenever a price string is built.
        /// </summary>
        public string ItemCurrency
        {
            get { return (string)GetValue(ItemCurrencyProperty); }
            set { SetValue(ItemCurrencyProperty, value); }
        }

        public static readonly DependencyProperty ItemCurrencyProperty =
            DependencyProperty.Register("ItemCurrency", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Unit price for the line total; it is multiplied by the quantity before the discount is
        /// taken off.
        /// </summary>
        public decimal ItemPrice
        {
            get { return (decimal)GetValue(ItemPriceProperty); }
            set { SetValue(ItemPriceProperty, value); }
        }

        public static readonly DependencyProperty ItemPriceProperty =
            DependencyProperty.Register("ItemPrice", typeof(decimal), typeof(AddedPosItemCustomControl), new PropertyMetadata(0.00m));

        /// <summary>
        /// Unit price without VAT; the quantity handlers multiply it by the quantity for
        /// UpdatedItemPriceVat and ItemVatFullPriceWithCuurency.
        /// </summary>
        public decimal ItemPriceExVat
        {
            get { return (decimal)GetValue(ItemPriceExVatProperty); }
            set { SetValue(ItemPriceExVatProperty, value); }
        }

        public static readonly DependencyProperty ItemPriceExVatProperty =
            DependencyProperty.Register("ItemPriceExVat", typeof(decimal), typeof(AddedPosItemCustomControl), new PropertyMetadata(0.00m));

        public decimal Vat
        {
            get { return (decimal)GetValue(VatProperty); }
            set { SetValue(VatProperty, value); }
        }

        public static readonly DependencyProperty VatProperty =
            DependencyProperty.Register("Vat", typeof(decimal), typeof(AddedPosItemCustomControl), new PropertyMetadata(0.00m));
        /// <summary>
        /// Numeric line total after discount once a recompute has run. changeColorAndPrice sets it
        /// to the undiscounted total first and then replaces it with the discounted one.
        /// </summary>
        public decimal UpdatedItemPrice
        {
            get { return (decimal)GetValue(UpdatedItemPriceProperty); }
            set { SetValue(UpdatedItemPriceProperty, value); }
        }

        public static readonly DependencyProperty UpdatedItemPriceProperty =
            DependencyProperty.Register(" UpdatedItemPrice", typeof(decimal), typeof(AddedPosItemCustomControl), new PropertyMetadata(0.00m));

        /// <summary>
        /// Undiscounted line total, shown alongside a discounted price; changeColorAndPrice clears
        /// it when Discount is 0.
        /// </summary>
        public string ActualItemPrice
        {
            get { return (string)GetValue(ActualItemPriceProperty); }
            set { SetValue(ActualItemPriceProperty, value); }
        }

        public static readonly DependencyProperty ActualItemPriceProperty =
            DependencyProperty.Register("ActualItemPrice", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Discount label such as "(-20%)", which changeColorAndPrice builds and clears.
        /// </summary>
        public string ApplyDiscountPercentage
        {
            get { return (string)GetValue(ApplyDiscountPercentageProperty); }
            set { SetValue(ApplyDiscountPercentageProperty, value); }
        }

        public static readonly DependencyProperty ApplyDiscountPercentageProperty =
            DependencyProperty.Register("ApplyDiscountPercentage", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata(string.Empty));

        /// <summary>
        /// Quantity times ItemPriceExVat with no discount applied; changeColorAndPrice reads it to
        /// build the ex-VAT string but never recomputes it.
        /// </summary>
        public decimal UpdatedItemPriceVat
        {
            get { return (decimal)GetValue(UpdatedItemPriceVatProperty); }
            set { SetValue(UpdatedItemPriceVatProperty, value); }
        }

        public static readonly DependencyProperty UpdatedItemPriceVatProperty =
            DependencyProperty.Register("UpdatedItemPriceVat", typeof(decimal), typeof(AddedPosItemCustomControl), new PropertyMetadata(0.00m));


        /// <summary>
        /// Turns the currency code into a display symbol: "EUR" gives "€" and "USD" gives "$". Any
        /// other value, including null, is returned unchanged, so "GBP" stays "GBP".
        /// </summary>
        public string changeCurrencySign(string sign)
        {
            switch (sign)
            {
                case "EUR":
                    return "€";
                case "USD":
                    return "$";
                default:
                    return sign;
            }
        }

        public bool IsAskPrice
        {
            get { return (bool)GetValue(IsAskPriceProperty); }
            set { SetValue(IsAskPriceProperty, value); }
        }

        public static readonly DependencyProperty IsAskPriceProperty =
            DependencyProperty.Register("IsAskPrice", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));

        public bool Popup
        {
            get { return (bool)GetValue(PopupProperty); }
            set { SetValue(PopupProperty, value); }
        }

        public static readonly DependencyProperty PopupProperty =
            DependencyProperty.Register("Popup", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));

        public bool IsQuantityEditable
        {
            get { return (bool)GetValue(IsQuantityEditableProperty); }
            set { SetValue(IsQuantityEditableProperty, value); }
        }

        public static readonly DependencyProperty IsQuantityEditableProperty =
            DependencyProperty.Register("IsQuantityEditable", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(true));

        public string popup_default
        {
            get { return (string)GetValue(popup_defaultProperty); }
            set { SetValue(popup_defaultProperty, value); }
        }

        /// <summary>
        /// Shares OnQtyPropertyChanged with QuantityText, so changing popup_default also recomputes
        /// the line totals from the current QuantityText.
        /// </summary>
        public static readonly DependencyProperty popup_defaultProperty =
            DependencyProperty.Register("popup_default", typeof(string), typeof(AddedPosItemCustomControl), new PropertyMetadata(OnQtyPropertyChanged));

        public bool IsCoupon
        {
            get { return (bool)GetValue(IsCouponProperty); }
            set { SetValue(IsCouponProperty, value); }
        }

        public static readonly DependencyProperty IsCouponProperty =
            DependencyProperty.Register("IsCoupon", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));


        public bool IsUseCoupon
        {
            get { return (bool)GetValue(IsUseCouponProperty); }
            set { SetValue(IsUseCouponProperty, value); }
        }
        public static readonly DependencyProperty IsUseCouponProperty =
            DependencyProperty.Register("IsUseCoupon", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));
        public bool IsSubscription
        {
            get { return (bool)GetValue(IsSubscriptionProperty); }
            set { SetValue(IsSubscriptionProperty, value); }
        }
        public static readonly DependencyProperty IsSubscriptionProperty =
            DependencyProperty.Register("IsSubscription", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));
        public bool IsReservation
        {
            get { return (bool)GetValue(IsReservationProperty); }
            set { SetValue(IsReservationProperty, value); }
        }
        public static readonly DependencyProperty IsReservationProperty =
            DependencyProperty.Register("IsReservation", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));

        public bool IsAddCoupon
        {
            get { return (bool)GetValue(IsAddCouponProperty); }
            set { SetValue(IsAddCouponProperty, value); }
        }
        public static readonly DependencyProperty IsAddCouponProperty =
            DependencyProperty.Register("IsAddCoupon", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));
        public bool IsItemGiftCard
        {
            get { return (bool)GetValue(IsItemGiftCardProperty); }
            set { SetValue(IsItemGiftCardProperty, value); }
        }
        public static readonly DependencyProperty IsItemGiftCardProperty =
            DependencyProperty.Register("IsItemGiftCard", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));
        public bool IsItemUseGiftCard
        {
            get { return (bool)GetValue(IsItemUseGiftCardProperty); }
            set { SetValue(IsItemUseGiftCardProperty, value); }
        }
        public static readonly DependencyProperty IsItemUseGiftCardProperty =
            DependencyProperty.Register("IsItemUseGiftCard", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));
        public bool IsItemAddCredit
        {
            get { return (bool)GetValue(IsItemAddCreditProperty); }
            set { SetValue(IsItemAddCreditProperty, value); }
        }

        public static readonly DependencyProperty IsItemAddCreditProperty =
            DependencyProperty.Register("IsItemAddCredit", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(false));

        public bool isQuantityTextBoxEnable
        {
            get { return (bool)GetValue(isQuantityTextBoxEnableProperty); }
            set { SetValue(isQuantityTextBoxEnableProperty, value); }
        }

        public static readonly DependencyProperty isQuantityTextBoxEnableProperty =
            DependencyProperty.Register("isQuantityTextBoxEnable", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(true));

        /// <summary>
        /// Shows a hand cursor while the pointer is over a TextBlock that uses this handler. The
        /// cursor is set on this whole control, and DeleteItemPointerExit puts the arrow back.
        /// </summary>
        private void DeleteitemEnter(object sender, MouseEventArgs e)
        {
            try
            {
                if (sender is TextBlock)
                {
                    Cursor = Cursors.Hand;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        private void DeleteItemPointerExit(object sender, MouseEventArgs e)
        {
            try
            {
                if (sender is TextBlock)
                {
                    Cursor = Cursors.Arrow;
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Whole-number discount percentage for this line, where 25 means 25% off. Every price
        /// calculation reads it, and dialog_ButtonClick sets it.
        /// </summary>
        public int Discount
        {
            get { return (int)GetValue(DiscountProperty); }
            set { SetValue(DiscountProperty, value); }
        }

        public static readonly DependencyProperty DiscountProperty =
            DependencyProperty.Register("Discount", typeof(int), typeof(AddedPosItemCustomControl), new PropertyMetadata(0));

        /// <summary>
        /// Line background; changeColorAndPrice sets it to a highlight colour for any non-zero
        /// discount and to transparent for zero.
        /// </summary>
        public Brush DiscountBackground
        {
            get { return (Brush)GetValue(DiscountBackgroundProperty); }
            set { SetValue(DiscountBackgroundProperty, value); }
        }

        public static readonly DependencyProperty DiscountBackgroundProperty =
            DependencyProperty.Register("DiscountBackground", typeof(Brush), typeof(AddedPosItemCustomControl), new PropertyMetadata(new SolidColorBrush(Colors.Transparent)));
        public BitmapImage DiscountImageSource
        {
            get => (BitmapImage)GetValue(DiscountImageSourceProperty);
            set => SetValue(DiscountImageSourceProperty, value);
        }

        public static readonly DependencyProperty DiscountImageSourceProperty =
            DependencyProperty.Register("DiscountImageSource", typeof(BitmapImage), typeof(AddedPosItemCustomControl), new PropertyMetadata(null, OnImageSourceChanged));

        private static void OnImageSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AddedPosItemCustomControl)?.OnImageSourceUpdated(e.NewValue as BitmapImage);
        }

        private void OnImageSourceUpdated(BitmapImage newImage)
        {
        }
        public bool IsDiscountButtonEnabled
        {
            get => (bool)GetValue(IsDiscountButtonEnabledProperty);
            set => SetValue(IsDiscountButtonEnabledProperty, value);
        }

        public static readonly DependencyProperty IsDiscountButtonEnabledProperty =
            DependencyProperty.Register("IsDiscountButtonEnabled", typeof(bool), typeof(AddedPosItemCustomControl), new PropertyMetadata(true, OnDiscountButtonEnabledChanged));

        private static void OnDiscountButtonEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as AddedPosItemCustomControl)?.OnDiscountButtonEnabledChanged((bool)e.NewValue);
        }

        private void OnDiscountButtonEnabledChanged(bool isEnabled)
        {
        }

        /// <summary>
        /// TextChanged handler for the quantity TextBox; it repeats the price calculation of
        /// OnQtyPropertyChangeds, using the text typed into the box.
        /// </summary>
        private void QuantityTextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                var tb = sender as TextBox;

                // Blank or whitespace text is ignored here; TextBox_LostFocus later replaces it
                // with "1".
                if (tb != null && !string.IsNullOrWhiteSpace(tb.Text))
                {
                    // The parse result is not checked, so non-numeric text leaves qty at 0 and all
                    // totals become 0.00.
                    int.TryParse(tb.Text, out var qty);
                    var disAmount = (decimal)Discount / 100;
                    var fullPrice = (qty * ItemPrice) - ((qty * ItemPrice) * (disAmount));
                    var vatFullPrice = (qty * ItemPriceExVat) - ((qty * ItemPriceExVat) * (disAmount));

                    ItemFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + fullPrice.ToString("0.00");
                    ItemVatFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + vatFullPrice.ToString("0.00");
                    UpdatedItemPrice = fullPrice;
                    UpdatedItemPriceVat = (qty * ItemPriceExVat);
                    // Unlike OnQtyPropertyChangeds, this path looks for a CalculationViewModel in
                    // the TextBox's DataContext. It caches the first one found in lCaluclationVm,
                    // where dialog_ButtonClick can use it.
                    var vm = tb.DataContext as CalculationViewModel;
                    if (vm != null)
                    {
                        vm.RefreshTotalAmounts();
                        if (lCaluclationVm == null)
                        {
                            lCaluclationVm = vm;
                        }
                    }

                }


            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// When the quantity box loses focus while blank, it is refilled with "1", which fires
        /// QuantityTextChanged again with quantity 1.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            try
            {
                var textboxitem = (TextBox)sender;
                if (string.IsNullOrWhiteSpace(textboxitem.Text))
                {
                    textboxitem.Text = "1";
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }

        /// <summary>
        /// Deletes this line when its cross icon is clicked, finding the owning control by walking
        /// up the TextBlock's parents.
        /// </summary>
        private void CrossIconTapped(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is TextBlock textBlock)
                {
                    var vm = textBlock.DataContext as MainViewModel;

                    if (vm != null)
                    {
                        // The walk expects exactly a TextBlock inside a StackPanel inside a Grid
                        // that sits directly in this control. With any other nesting, or with a
                        // DataContext that is not a MainViewModel, the click does nothing.
                        if (textBlock.Parent is StackPanel panel)
                        {
                            if (panel.Parent is Grid grid)
                            {
                                if (grid.Parent is AddedPosItemCustomControl addedPosItemCustomControl)
                                {
                                    // The item is removed before the totals are refreshed, so the
                                    // refreshed totals no longer include it.
                                    vm.CalculationPageViewModel.DeleteSelectedItem(addedPosItemCustomControl);
                                    vm.CalculationPageViewModel.RefreshTotalAmounts();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
                // ignored
            }
        }



        /// <summary>
        /// Code-side counterpart of CrossIconTapped for a given line and view model; a null
        /// argument makes it return without doing anything.
        /// </summary>
        public void DeletePosItem(AddedPosItemCustomControl addedPosItemCustomControl, MainViewModel mainViewModel)
        {
            try
            {
                if (mainViewModel == null || addedPosItemCustomControl == null)
                    return;

                mainViewModel.CalculationPageViewModel.DeleteSelectedItem(addedPosItemCustomControl);
                mainViewModel.CalculationPageViewModel.RefreshTotalAmounts();

            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// The discount popup most recently opened. Discount_MouseDown overwrites it each time, and
        /// both the close button and dialog_ButtonClick close whichever window it refers to at that
        /// moment.
        /// </summary>
        Window popupWindow;
        /// <summary>
        /// Builds and shows the discount popup in code: a two-column grid with the discount panel
        /// on the left and a round close button on the right.
        /// </summary>
        public void Discount_MouseDown(object sender, MouseButtonEventArgs e)
        {
            UserControl popupControl = new UserControl();
            popupWindow = CustomPopupWindow.Create(popupControl, true);
            // The popup's content control keeps a reference to its own window in Tag.
            popupControl.Tag = popupWindow;

            var mainGrid = new Grid
            {
                Margin = new Thickness(0),
                Background = Brushes.Transparent
            };

            // The first column takes all remaining width for the content, and the second is sized
            // to fit the close button.
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = new GridLength(1, GridUnitType.Star)
            });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = GridLength.Auto
            });

            var popupBorder = new Border
            {
                CornerRadius = new CornerRadius(10),

                BorderThickness = new Thickness(1),
                Padding = new Thickness(10),
                Margin = new Thickness(5)
            };
            // Resource references, unlike fixed brushes, follow later changes to the named
            // resources, so the popup follows theme changes while it is open.
            popupBorder.SetResourceReference(Border.BackgroundProperty, "SelectedItemBackGround");
            var content = new StackPanel
            {
                Orientation = Orientation.Vertical,
                Margin = new Thickness(10)
            };

            var headerText = new TextBlock
            {
                Text = ((App)System.Windows.Application.Current).Translate("lblDiscount"),
                FontSize = 20,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(0, 0, 0, 10)
            };
            headerText.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
            content.Children.Add(headerText);

            // DesignDiscountTab returns null if building the list throws; the popup is then shown
            // without the list.
            StackPanel discount_tab = DesignDiscountTab();
            if (discount_tab != null)
            {
                content.Children.Add(discount_tab);
            }

            Grid grdbutton = new Grid()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Thickness(0, 20, 0, 0)
            };
            // The OK button's Tag carries the panel's Tag, a list holding the ListView and the
            // all-lines CheckBox in that order, and dialog_ButtonClick reads that list by index.
            Button btnok = new Button()
            {
                Content = ((App)System.Windows.Application.Current).Translate("btnOK"),
                Width = 100,
                Height = 35,
                Padding = new Thickness(5),
                Margin = new Thickness(5),
                FontSize = 12,
                FontWeight = FontWeights.Medium,
                Foreground = new SolidColorBrush(System.Windows.Media.Colors.White),
                BorderBrush = new SolidColorBrush(Color.FromRgb(108, 61, 250)),
                Tag = discount_tab?.Tag,
                HorizontalAlignment = HorizontalAlignment.Right
            };
            btnok.SetResourceReference(Button.BackgroundProperty, "EnterKeyBackGround");
            // Enter and leave apply the same purple colours, so the cursor is the only thing
            // hovering visibly changes.
            btnok.MouseEnter += (s, e1) =>
            {
                (s as Button).Cursor = Cursors.Hand;

                (s as Button).Background = new SolidColorBrush(Color.FromRgb(108, 61, 250));
                (s as Button).Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                (s as Button).BorderBrush = new SolidColorBrush(Color.FromRgb(108, 61, 250));
            };
            btnok.MouseLeave += (s, e1) =>
            {
                (s as Button).Cursor = Cursors.Arrow;
                (s as Button).Background = new SolidColorBrush(Color.FromRgb(108, 61, 250));
                (s as Button).Foreground = new SolidColorBrush(System.Windows.Media.Colors.White);
                (s as Button).BorderBrush = new SolidColorBrush(Color.FromRgb(108, 61, 250));
            };
            btnok.Click += dialog_ButtonClick;
            grdbutton.Children.Add(btnok);


            content.Children.Add(grdbutton);

            popupBorder.Child = content;
            Grid.SetColumn(popupBorder, 0);
            mainGrid.Children.Add(popupBorder);

            var closeBorder = new Border
            {
                CornerRadius = new CornerRadius(20),
                Height = 40,
                Width = 40,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Right,
                Margin = new Thickness(0, 5, 5, 0)
            };
            closeBorder.SetResourceReference(Border.BackgroundProperty, "PopupBackGround");
            var closeButton = new Button
            {
                Background = Brushes.Transparent,
                BorderThickness = new Thickness(0),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Cursor = Cursors.Hand,
                Style = (Style)Application.Current.Resources["KeypadButtonStyle"],
            };
            // The handler reads the popupWindow field when the button is clicked, not a copy taken
            // when the popup was built.
            closeButton.Click += (s, args) =>
            {
                popupWindow.Close();
            };

            StackPanel panel = new StackPanel
            {
                Orientation = Orientation.Horizontal,
                Margin = new Thickness(0),
            };
            Button btnClose = new Button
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
            btnClose.SetResourceReference(Button.ForegroundProperty, "Foreground");
            panel.Children.Add(btnClose);

            closeButton.Content = panel;
            closeBorder.Child = closeButton;
            Grid.SetColumn(closeBorder, 1);
            mainGrid.Children.Add(closeBorder);

            popupControl.Content = mainGrid;
            // Show does not wait for the popup to close, so this method returns while the popup
            // stays open, and dialog_ButtonClick applies the choice later.
            popupWindow.Show();
        }

        /// <summary>
        /// Builds the discount panel: a ListView of percentage cards and an all-lines CheckBox. It
        /// returns the panel with a Tag list of those two controls, or null if anything throws.
        /// </summary>
        public StackPanel DesignDiscountTab()
        {
            try
            {
                List<object> Control_Tag = new List<object>();

                StackPanel discount_tab = new StackPanel
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Width = 300
                };
                discount_tab.SetResourceReference(Panel.BackgroundProperty, "SelectedItemBackGround");

                // The item style below removes the ListView's own hover and selection colours, so
                // only Listofdiscouunt_SelectionChanged, restyling the card's Border, shows which
                // card is chosen.
                System.Windows.Controls.ListView button_lsit = new System.Windows.Controls.ListView
                {
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    FontSize = 14,
                    SelectedIndex = -1
                };

                Style itemStyle = new Style(typeof(ListViewItem));

                // Remove default hover effect
                itemStyle.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.Transparent));
                itemStyle.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Transparent));
                itemStyle.Setters.Add(new Setter(FocusVisualStyleProperty, null)); // Remove focus border

                // Modify template to remove background change on hover
                ControlTemplate template = (ControlTemplate)XamlReader.Parse(@"
                <ControlTemplate TargetType='ListViewItem' xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' 
                                 xmlns:x='http://schemas.microsoft.com/winfx/2006/xaml'>
                    <Border x:Name='Border' Background='{TemplateBinding Background}' BorderBrush='{TemplateBinding BorderBrush}' BorderThickness='0'>
                        <ContentPresenter HorizontalAlignment='Stretch' VerticalAlignment='Center'/>
                    </Border>
                </ControlTemplate>");

                // Apply custom template
                itemStyle.Setters.Add(new Setter(Control.TemplateProperty, template));

                // Keep the selected item transparent
                Trigger selectedTrigger = new Trigger
                {
                    Property = ListViewItem.IsSelectedProperty,
                    Value = true
                };
                selectedTrigger.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.Transparent));
                selectedTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Transparent));

                // Keep the focused item transparent
                Trigger focusTrigger = new Trigger
                {
                    Property = ListViewItem.IsFocusedProperty,
                    Value = true
                };
                focusTrigger.Setters.Add(new Setter(Control.BackgroundProperty, Brushes.Transparent));
                focusTrigger.Setters.Add(new Setter(Control.BorderBrushProperty, Brushes.Transparent));

                // Add triggers
                itemStyle.Triggers.Add(selectedTrigger);
                itemStyle.Triggers.Add(focusTrigger);

                // Apply style to ListView
                button_lsit.ItemContainerStyle = itemStyle;

                button_lsit.SetResourceReference(Control.BackgroundProperty, "SelectedItemBackGround");

                // The handler is attached before SelectedIndex is set further down, so the card
                // preselected there is highlighted too.
                button_lsit.SelectionChanged += Listofdiscouunt_SelectionChanged;
                List<string> commandbtnList = new List<string>();
                commandbtnList.Add("0");
                // The cards are "0" followed by the ';'-separated values of the user's
                // bar_reduction_amounts parameter; for "10;20;50" the list shows 0%, 10%, 20% and
                // 50%.
                commandbtnList.AddRange(((App)System.Windows.Application.Current).ConnectedUser.GetParameterValue("bar_reduction_amounts", 0).Split(';').ToList());
                int i = 0;
                foreach (var item in commandbtnList)
                {

                    // Create a border to act as a card container
                    var cardBorder = new Border
                    {
                        BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#777777")),
                        BorderThickness = new Thickness(0.5),
                        CornerRadius = new CornerRadius(6),
                        Padding = new Thickness(10),
                        Margin = new Thickness(5)
                    };

                    // Each card shows its raw value with '%' added; dialog_ButtonClick later
                    // parses the part before '%' back into an integer.
                    System.Windows.Controls.TextBlock txt = new System.Windows.Controls.TextBlock
                    {
                        Text = $"{item}%",
                        FontSize = 18,
                        FontWeight = FontWeights.SemiBold,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    txt.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");


                    cardBorder.Child = txt;
                    button_lsit.Items.Add(cardBorder);

                    // Each card gets its own ScaleTransform, captured by its two hover lambdas, so
                    // hovering grows only that card to 103% and leaving shrinks it back to 100%,
                    // each over 150 ms.
                    var scaleTransform = new ScaleTransform(1, 1);
                    cardBorder.RenderTransform = scaleTransform;
                    cardBorder.RenderTransformOrigin = new Point(0.5, 0.5); // Center scaling

                    cardBorder.MouseEnter += (s, e) =>
                    {
                        if (s is Border btnhover)
                        {
                            btnhover.Cursor = Cursors.Hand;
                            var scaleUp = new DoubleAnimation
                            {
                                To = 1.03,
                                Duration = TimeSpan.FromMilliseconds(150),
                                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                            };

                            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleUp);
                            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleUp);
                        }
                    };

                    cardBorder.MouseLeave += (s, e) =>
                    {
                        if (s is Border btnleave)
                        {
                            btnleave.Cursor = Cursors.Arrow;
                            var scaleDown = new DoubleAnimation
                            {
                                To = 1,
                                Duration = TimeSpan.FromMilliseconds(150),
                                EasingFunction = new QuadraticEase { EasingMode = EasingMode.EaseOut }
                            };

                            scaleTransform.BeginAnimation(ScaleTransform.ScaleXProperty, scaleDown);
                            scaleTransform.BeginAnimation(ScaleTransform.ScaleYProperty, scaleDown);
                        }
                    };
                }


                if (commandbtnList != null && commandbtnList.Count > 0)
                {
                    // Preselects the card whose text equals the current Discount. A duplicated
                    // value selects its first match, and a Discount not in the list gives -1, so
                    // nothing is selected.
                    button_lsit.SelectedIndex = commandbtnList.IndexOf(Discount.ToString());
                }


                // The order matters: the ListView must be entry 0 and the CheckBox entry 1 of the
                // Tag list.
                Control_Tag.Add(button_lsit);
                discount_tab.Children.Add(button_lsit);


                CheckBox checkBox = new CheckBox
                {
                    Padding = new Thickness(10),
                    FontSize = 18,
                    FontWeight = FontWeights.SemiBold,
                    VerticalContentAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(5)
                };
                System.Windows.Controls.TextBlock txt1 = new System.Windows.Controls.TextBlock
                {
                    Text = ((App)System.Windows.Application.Current).Translate("lblAllLines")
                };
                txt1.SetResourceReference(TextBlock.ForegroundProperty, "Foreground");
                checkBox.Content = txt1;
                discount_tab.Children.Add(checkBox);

                // The list is assigned to Tag before the CheckBox is added, but Tag holds the same
                // list object, so it ends up containing both controls.
                discount_tab.Tag = Control_Tag;
                Control_Tag.Add(checkBox);
                return discount_tab;

            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Marks the newly selected card with the RowHoverBackGround resource and a white border,
        /// and returns a deselected card to a transparent background with a grey border.
        /// </summary>
        private void Listofdiscouunt_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                foreach (var item in e.AddedItems)
                {
                    if (item is Border txtblock)
                    {
                        txtblock.SetResourceReference(Border.BackgroundProperty, "RowHoverBackGround");
                        txtblock.BorderBrush = Brushes.White;
                    }
                }

                foreach (var item in e.RemovedItems)
                {
                    if (item is Border txtblock)
                    {
                        txtblock.Background = Brushes.Transparent;
                        txtblock.BorderBrush = new SolidColorBrush((Color)ColorConverter.ConvertFromString("#555555"));
                    }
                }
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// Applies the popup's choice when OK is clicked, then closes the popup.
        /// </summary>
        private void dialog_ButtonClick(object sender, RoutedEventArgs e)
        {
            try
            {
                Button button = sender as Button;

                // When DesignDiscountTab failed, the Tag is null, so the click does nothing and
                // the popup stays open.
                if (button != null && button.Tag != null)
                {
                    var buttonItemValue = button.Tag as List<object>;


                    if (buttonItemValue != null)
                    {
                        ListView lstOftabcatergories = buttonItemValue[0] as ListView;
                        CheckBox checkBox = buttonItemValue[1] as CheckBox;

                        // With no card selected, Discount keeps its previous value and the rest of
                        // the handler still runs with that value.
                        var selecteditem = lstOftabcatergories.SelectedItem as Border;
                        if (selecteditem != null)
                        {

                            var percentText = selecteditem.Child as System.Windows.Controls.TextBlock;
                            // Text such as "15%" gives 15; a card whose text before '%' is not an
                            // integer leaves Discount unchanged.
                            if (percentText != null && int.TryParse(percentText.Text.Split('%')[0], out int selectedValue))
                            {
                                Discount = selectedValue;
                            }

                        }
                        // The view model is taken from this control's MainViewModel only when no
                        // calculation view model has been cached yet.
                        var viewModel = this.DataContext as MainViewModel;

                        if (viewModel != null && viewModel.CalculationPageViewModel != null)
                        {
                            if (lCaluclationVm == null)
                            {
                                lCaluclationVm = viewModel.CalculationPageViewModel;
                            }
                        }

                        // With "all lines" checked, the percentage is handed to the calculation
                        // view model and this method does not reprice the line itself; otherwise
                        // only this line is repriced.
                        if (checkBox.IsChecked.Value)
                        {
                            lCaluclationVm?.DiscountAllLines(Discount);
                        }
                        else
                        {
                            changeColorAndPrice();
                            // Both the totals refresh and the icon change need a cached
                            // calculation view model; without one, this line's prices change but
                            // its icon does not.
                            if (lCaluclationVm != null)
                            {
                                lCaluclationVm.RefreshTotalAmounts();
                                // sell.png marks a line with no discount, and sell_green.png marks
                                // a line with a discount.
                                if (Discount == 0)
                                {
                                    this.DiscountImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/sell.png"));
                                }
                                else
                                {
                                    this.DiscountImageSource = new BitmapImage(new Uri("pack://application:,,,/Resources/sell_green.png"));
                                }
                            }
                        }



                        // The popup closes after either branch, including when no card was
                        // selected.
                        if (popupWindow != null)
                        {
                            popupWindow.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Calculation view model for the bill totals. QuantityTextChanged or dialog_ButtonClick
        /// fill it lazily, and it may stay null.
        /// </summary>
        public CalculationViewModel lCaluclationVm;

        /// <summary>
        /// Reprices this line for the current Discount and QuantityText, and sets the strings and
        /// background that show the discount.
        /// </summary>
        public void changeColorAndPrice()
        {
            try
            {
                var myColor = System.Windows.Media.Color.FromArgb(255, 255, 244, 206);
                // If Convert.ToInt32 cannot read QuantityText, it throws here before any property
                // has changed, and the catch leaves the line as it was.
                ActualItemPrice = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPrice * Convert.ToInt32(QuantityText)).ToString("0.00");
                // The undiscounted total: quantity 2 at ItemPrice 5.00 gives 10.00, and
                // ActualItemPrice then reads "€ 10.00" for EUR.
                decimal temp_price = Convert.ToInt32(QuantityText) * ItemPrice;
                UpdatedItemPrice = temp_price;
                ActualItemPrice = changeCurrencySign(ItemCurrency) + " " + UpdatedItemPrice.ToString("0.00");
                // The sign is flipped for display, so Discount 20 shows "(-20%)".
                ApplyDiscountPercentage = "(" + Convert.ToString(-1 * Discount) + "%" + ")";
                switch (Discount)
                {
                    // With no discount, the background turns transparent, both price strings show
                    // undiscounted totals, and the original-price and percentage labels are
                    // cleared.
                    case 0:
                        DiscountBackground = new SolidColorBrush(Colors.Transparent);
                        ItemFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + UpdatedItemPrice.ToString("0.00");
                        ItemVatFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + UpdatedItemPriceVat.ToString("0.00");
                        ActualItemPrice = string.Empty;
                        ApplyDiscountPercentage = string.Empty;
                        UpdatedItemPrice = temp_price;
                        break;
                    // Cases 10, 20, 25 and 50 use fixed rates, and each gives the same result as
                    // the default branch would for that percentage.
                    case 10:
                        DiscountBackground = new SolidColorBrush(myColor);
                        decimal disAmount1 = 0.1m;
                        ItemFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPrice - (UpdatedItemPrice * disAmount1)).ToString("0.00");
                        ItemVatFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPriceVat - (UpdatedItemPriceVat * disAmount1)).ToString("0.00");
                        UpdatedItemPrice = temp_price - temp_price * disAmount1;
                        break;
                    // With temp_price 10.00, the display reads "€ 8.00" and UpdatedItemPrice ends
                    // at 8.00.
                    case 20:
                        DiscountBackground = new SolidColorBrush(myColor);
                        decimal disAmount2 = 0.2m;
                        ItemFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPrice - (UpdatedItemPrice * disAmount2)).ToString("0.00");
                        ItemVatFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPriceVat - (UpdatedItemPriceVat * disAmount2)).ToString("0.00");
                        UpdatedItemPrice = temp_price - temp_price * disAmount2;
                        break;
                    case 25:
                        DiscountBackground = new SolidColorBrush(myColor);
                        decimal disAmount3 = 0.25m;
                        ItemFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPrice - (UpdatedItemPrice * disAmount3)).ToString("0.00");
                        ItemVatFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPriceVat - (UpdatedItemPriceVat * disAmount3)).ToString("0.00");
                        UpdatedItemPrice = temp_price - temp_price * disAmount3;
                        break;
                    case 50:
                        DiscountBackground = new SolidColorBrush(myColor);
                        decimal disAmount4 = 0.5m;
                        ItemFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPrice - (UpdatedItemPrice * disAmount4)).ToString("0.00");
                        ItemVatFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPriceVat - (UpdatedItemPriceVat * disAmount4)).ToString("0.00");
                        UpdatedItemPrice = temp_price - temp_price * disAmount4;
                        break;
                    // Any other percentage uses Discount / 100; 15 on 10.00 gives 10.00 - 1.50 =
                    // 8.50.
                    default:
                        DiscountBackground = new SolidColorBrush(myColor);
                        decimal disAmount = (decimal)Discount / 100;
                        // UpdatedItemPrice still equals temp_price at this point, while
                        // UpdatedItemPriceVat is whatever the quantity handlers last set.
                        ItemFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPrice - (UpdatedItemPrice * disAmount)).ToString("0.00");
                        ItemVatFullPriceWithCuurency = changeCurrencySign(ItemCurrency) + " " + (UpdatedItemPriceVat - (UpdatedItemPriceVat * disAmount)).ToString("0.00");
                        UpdatedItemPrice = temp_price - temp_price * disAmount;
                        break;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// On a mouse press, opens the control's context menu below the control, if one is
        /// assigned.
        /// </summary>
        private void AddPOSUserControl_MouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (sender is UserControl userControl && userControl.ContextMenu != null)
                {
                    userControl.ContextMenu.PlacementTarget = userControl;
                    userControl.ContextMenu.Placement = System.Windows.Controls.Primitives.PlacementMode.Bottom;
                    userControl.ContextMenu.IsOpen = true;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
