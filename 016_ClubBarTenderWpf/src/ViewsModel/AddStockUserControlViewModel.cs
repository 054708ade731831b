/*
 * View model for a popup that asks how much stock to add to a PosItem. The constructor copies the
 * item's stock, description and image into bindable properties. Typing a non-blank StockAdded
 * enables the OK button. OK and Close both record the choice in IsOkButtonPressed and raise
 * RequestClose. The opener should subscribe to RequestClose and then read IsOkButtonPressed,
 * StockAdded and SelectedStockType, because this class does not change the PosItem itself.
 */
using Club_BarTender_Wpf.Customs;
using Drabezo.TorveNo.BusinessLayer;
using System;
using System.Windows.Input;
using System.Windows.Media.Imaging;


namespace Club_BarTender_Wpf.ViewsModel
{
    public class AddStockUserControlViewModel : BaseViewModel
    {
        #region Fields

        /// <summary>
        /// May be null; if so, Stock, ArticleName and PosItemImage keep their defaults.
        /// </summary>
        private PosItem lPosItem;
        private int _Stock;
        private string _ArticleName;
        private BitmapImage _PosItemImage;
        private bool _IsOkButtonPressed;

        private string _StockAdded;
        private bool _IsOkayButtonEnable;
        private int _SelectedStockType;

        #endregion Fields

        #region ctor

        public AddStockUserControlViewModel(PosItem posItem)
        {
            this.lPosItem = posItem;
            if(lPosItem != null)
            {
                Stock = lPosItem.Stock;
                ArticleName = lPosItem.Description;
                // If the image cannot be built from ImageRaw, the popup still opens, just without
                // a picture.
                try
                {
                    PosItemImage = GetBitmapAsync(lPosItem.ImageRaw);
                }
                catch (Exception)
                {
                    PosItemImage = null;
                }
            }
        }

        #endregion ctor

        #region Close Popup

        /// <summary>
        /// Close only raises this event, so with no subscriber nothing closes.
        /// </summary>
        public event Action RequestClose;

        public void Close()
        {
            RequestClose?.Invoke();
        }

        #endregion Close Popup
        #region Properties

        public int Stock
        {
            get { return _Stock; }
            set { _Stock = value; OnPropertyChanged(nameof(Stock)); }
        }
        public string ArticleName
        {
            get { return _ArticleName; }
            set { _ArticleName = value; OnPropertyChanged(nameof(ArticleName)); }
        }
        public BitmapImage PosItemImage
        {
            get { return _PosItemImage; }
            set { _PosItemImage = value; OnPropertyChanged(nameof(PosItemImage)); }
        }
        public bool IsOkButtonPressed
        {
            get { return _IsOkButtonPressed; }
            set { _IsOkButtonPressed = value; OnPropertyChanged(nameof(IsOkButtonPressed)); }
        }

        public string StockAdded
        {
            get { return _StockAdded; }
            // The flag is only a blank check, not a number check. "5" and "abc" both enable OK,
            // while "" or "  " disable it.
            set { _StockAdded = value; IsOkayButtonEnable = !string.IsNullOrWhiteSpace(value); OnPropertyChanged(nameof(StockAdded)); }
        }
        public bool IsOkayButtonEnable
        {
            get { return _IsOkayButtonEnable; }
            set { _IsOkayButtonEnable = value; OnPropertyChanged(nameof(IsOkayButtonEnable)); }
        }
        public int SelectedStockType
        {
            get { return _SelectedStockType; }
            set { _SelectedStockType = value; OnPropertyChanged(nameof(SelectedStockType)); }
        }

        #endregion Properties

        #region BUTTONS CLICKS

        private ICommand okCommand;
        private ICommand closeCommand;
        public ICommand OkCommand
        {
            get
            {
                // Built on first access and cached, so bindings always receive the same command
                // instance.
                return okCommand ??
                  (okCommand = new CommandHandler((param) =>
                  {
                      // Set before Close so that RequestClose handlers already see the confirmed
                      // state.
                      IsOkButtonPressed = true;
                      Close();
                  }, true));
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ??
                  (closeCommand = new CommandHandler((param) =>
                  {
                      // Cancelling explicitly resets the flag, so it is false even after an
                      // earlier OK press.
                      IsOkButtonPressed = false;
                      Close();
                  }, true));
            }
        }
        #endregion BUTTONS CLICKS
    }

}
