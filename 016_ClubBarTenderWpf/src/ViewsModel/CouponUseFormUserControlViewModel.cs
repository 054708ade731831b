/*
 * Checks a typed coupon code and, when the coupon is current and has a remainder left, applies it
 * through the main view model. Verify builds a Coupon from the connected user and the code, then
 * sets a translated status message, its colour and whether the primary button is enabled. A code
 * whose lookup throws is reported as invalid. VerifyCommand runs only that check, for feedback.
 * The primary command runs the check again and, only on success, hides the popup and passes the
 * coupon to UseCoupon.
 */
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon;
using Club_BarTender_Wpf.Customs;
using System;
using System.Globalization;
using System.Windows.Input;
using System.Windows.Media;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class CouponUseFormUserControlViewModel : BaseViewModel
    {
        #region Declaration
        private string _Coupon = String.Empty;
        private string _ErrorMessage = String.Empty;
        /// <summary>
        /// Holds the coupon from the latest lookup that did not throw, including an expired one; a
        /// lookup that throws leaves the previous value in place.
        /// </summary>
        public Coupon mCoupon;
        public readonly string mPaymethod;
        private Brush _ForeGroundColor;
        private bool _IsPrimaryButtonEnable;
        #endregion

        #region Constructor

        public CouponUseFormUserControlViewModel()
        {
        }
        #endregion

        #region Properties
        public string Coupon
        {
            get { return _Coupon; }
            set
            {
                _Coupon = value;
                OnPropertyChanged("Coupon");
            }
        }
        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                _ErrorMessage = value;
                OnPropertyChanged("ErrorMessage");
            }
        }
        public Brush ForeGroundColor
        {
            get { return _ForeGroundColor; }
            set
            {
                _ForeGroundColor = value;
                OnPropertyChanged("ForeGroundColor");
            }
        }
        public bool IsPrimaryButtonEnable
        {
            get { return _IsPrimaryButtonEnable; }
            set
            {
                _IsPrimaryButtonEnable = value;
                OnPropertyChanged("IsPrimaryButtonEnable");
            }
        }

        #endregion

        #region Methods
        void PrimaryButton(object param)
        {
            try
            {
                // Verification is repeated on click, so the coupon passed on matches the current
                // text rather than an earlier check.
                if (Verify())
                {
                    // The popup is hidden before the coupon is applied.
                    HidePopUp();
                }
                else
                {
                    return;
                }

                CurrentMainViewModel?.UseCoupon(mCoupon);
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "PrimaryButton");
            }
        }
        bool Verify()
        {
            try
            {
                // Blank or whitespace codes disable the button and leave the message and colour as
                // they were.
                if (String.IsNullOrEmpty(Coupon))
                {
                    IsPrimaryButtonEnable = false;
                    return false;
                }
                else if (String.IsNullOrWhiteSpace(Coupon))
                {
                    IsPrimaryButtonEnable = false;
                    return false;
                }
                else if (Coupon.Length == 0)
                {
                    IsPrimaryButtonEnable = false;
                    return false;
                }

                var couponCode = Coupon;
                try
                {
                    // Any exception while building the coupon is handled by the inner catch as an
                    // invalid coupon, not as a general error.
                    mCoupon = new Coupon(ConnectedUser, couponCode);
                    // Only dates are compared, so a ValidTo of today at any time still passes;
                    // Remainder must be strictly positive, so a coupon with 0 left shows as
                    // expired.
                    if (mCoupon.ValidTo.Date >= DateTime.Today && mCoupon.Remainder > 0)
                    {
                        // The expiry is formatted as dd/MM/yyyy with the invariant culture, so it
                        // does not follow the machine's regional settings.
                        ErrorMessage = $"{String.Format(Translate("lblcouponvaliduntil"), mCoupon.ValidTo.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture))}";
                        ForeGroundColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#1DE70C");

                        IsPrimaryButtonEnable = true;
                    }
                    else
                    {
                        ErrorMessage = $"{Translate("lblexpired")}";
                        // Expired and invalid coupons share the same error colour.
                        ForeGroundColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#F6605D");

                        IsPrimaryButtonEnable = false;
                        return false;
                    }
                }
                catch (Exception)
                {
                    ErrorMessage = Translate("lblInvalidCoupon");
                    ForeGroundColor = (SolidColorBrush)new BrushConverter().ConvertFrom("#F6605D");

                    IsPrimaryButtonEnable = false;
                    return false;
                }

                // Only the valid branch reaches this point.
                IsPrimaryButtonEnable = true;
                return true;
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Verify");
                return false;
            }
        }
        #endregion

        #region Commands

        #region PrimaryButtonCommand
        ICommand primaryButtonCommand;
        public ICommand PrimaryButtonCommand
        {
            get
            {
                // Created once on first access and cached.
                return primaryButtonCommand ?? (primaryButtonCommand = new CommandHandler(
                  param =>
                  {
                      PrimaryButton(param);
                      return;
                  },
                  true));
            }
        }
        #endregion

        #region CloseButtonCommand
        ICommand closeButtonCommand;
        public ICommand CloseButtonCommand
        {
            get
            {
                return closeButtonCommand ?? (closeButtonCommand = new CommandHandler(
                  param =>
                  {
                      HidePopUp();
                      return;
                  },
                  true));
            }
        }
        #endregion

        #region VerifyCommand
        ICommand verifyCommand;
        public ICommand VerifyCommand
        {
            get
            {
                return verifyCommand ?? (verifyCommand = new CommandHandler(
                  param =>
                  {
                      // The result is ignored; this run only updates the message, colour and
                      // button state.
                      Verify();
                      return;
                  },
                  true));
            }
        }
        #endregion

        #endregion
    }
}
