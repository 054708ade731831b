/*
 * Fills the split-payment control from the main view model's calculation page and the connected
 * user. It takes the payment methods, a caption made of the split-bill label and the total text,
 * the currency sign and the decimal separator. All are read once, at construction.
 */
using Club_BarTender_Wpf.Models;
using System.Collections.Generic;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class SplitePaymentUserControlViewModel : BaseViewModel
    {
        #region Properties
        private string _DecimalSymbol;
        public string DecimalSymbol
        {
            get { return _DecimalSymbol; }
            set
            {
                _DecimalSymbol = value;
                OnPropertyChanged(nameof(DecimalSymbol));
            }
        }
        private List<PayMentMethods> _AllPayList;
        public List<PayMentMethods> AllPayList
        {
            get { return _AllPayList; }
            set
            {
                _AllPayList = value;
                OnPropertyChanged(nameof(AllPayList));
            }
        }
        private string _TotalAmount;
        public string TotalAmount
        {
            get { return _TotalAmount; }
            set
            {
                _TotalAmount = value;
                OnPropertyChanged(nameof(TotalAmount));
            }
        }
        private string _Currency;

        public string CurrencySign
        {
            get { return _Currency; }
            set
            {
                _Currency = value;
                OnPropertyChanged(nameof(CurrencySign));
            }
        }
        /// <summary>
        /// Never assigned by this class itself, so it starts false.
        /// </summary>
        private bool _IsPayButtonEnabled;
        public bool IsPayButtonEnabled
        {
            get { return _IsPayButtonEnabled; }
            set
            {

                 _IsPayButtonEnabled = value;
                OnPropertyChanged(nameof(IsPayButtonEnabled));
            }
        }
        #endregion

        public SplitePaymentUserControlViewModel(){
       
          
            // Without a main view model every property keeps its default of null or false.
            // AllPayList is assigned the calculation page's own List instance, so both hold the
            // same object.
            if (CurrentMainViewModel != null)
            {
                this.AllPayList = CurrentMainViewModel.CalculationPageViewModel.AllPayList;
                // Example: the label "Split bill" and the total text "25,00" give "Split bill
                // 25,00". The total is read only here, so later changes to it do not appear.
                this.TotalAmount = Translate("lblsplitbill") + " " + CurrentMainViewModel?.CalculationPageViewModel.TotalAmountText;
                this.CurrencySign = ConnectedUser.Currency;
                this.DecimalSymbol = this.DecimalSeparator();
            }
        }
    }
}
