/*
 * Lets staff change the quantity of a cart line in the calculation page, or delete the line. The
 * constructor copies the line's name and quantity text. The increase and decrease commands change
 * only this local QuantityText. UpdateSelectedItemQuantity writes that text to whichever item is
 * selected in the calculation page at the time. DeleteCommand asks the selected item to remove
 * itself, and both operations close the popup.
 */
using Club_BarTender_Wpf.Customs;
using System;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class EditQuantityFormViewModel : BaseViewModel
    {
        #region Declarations
        private string _QuantityText;
        private string _Title;
        #endregion

        public event Action RequestClose;
        #region Constructor
        /// <summary>
        /// The argument must not be null, since its properties are read directly.
        /// </summary>
        public EditQuantityFormViewModel(AddedPosItemCustomControl addedPosItemCustomControl)
        {
            Title = addedPosItemCustomControl.ItemName;
            QuantityText = addedPosItemCustomControl.QuantityText;
        }
        #endregion

        #region Methods
        public void Close()
        {
            var handler = RequestClose;
            handler?.Invoke();
        }

        #endregion

        #region Properties

        public string QuantityText
        {
            get { return _QuantityText; }
            set
            {
                _QuantityText = value;
                OnPropertyChanged("QuantityText");
            }
        }
        public string Title
        {
            get { return _Title; }
            set
            {
                _Title = value;
                OnPropertyChanged("Title");
            }
        }
        public void UpdateSelectedItemQuantity()
        {
            try
            {
                // An empty quantity leaves the item unchanged, but the popup still closes.
                if (!String.IsNullOrEmpty(QuantityText))
                {
                    // The target is the current selection, not the control passed to the
                    // constructor; they match only if the selection did not change while the popup
                    // was open.
                    AddedPosItemCustomControl selectedArticleItem = CurrentMainViewModel.CalculationPageViewModel.SelectedArticleItem;
                    if (selectedArticleItem != null)
                    {
                        // Copied as text, with no numeric check.
                        selectedArticleItem.QuantityText = QuantityText;
                    }
                }
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "UpdateSelectedItemQuantity");
            }
        }
        #endregion

        #region Commands

        #region CloseCommand
        ICommand closeCommand;
        public ICommand CloseCommand
        {
            get
            {
                return closeCommand ?? (closeCommand = new CommandHandler(
                  param =>
                  {
                      Close();
                      return;
                  },
                  true));
            }
        }
        #endregion

        #region DeleteCommand
        ICommand deleteCommand;
        public ICommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new CommandHandler(
                  param =>
                  {
                      if (CurrentMainViewModel == null) { return; }
                      if (CurrentMainViewModel.CalculationPageViewModel == null) { return; }

                      AddedPosItemCustomControl selectedArticleItem = CurrentMainViewModel.CalculationPageViewModel.SelectedArticleItem;
                      if (selectedArticleItem != null)
                      {
                          // Passes the item and the main view model to DeletePosItem on the item
                          // itself.
                          selectedArticleItem?.DeletePosItem(selectedArticleItem, CurrentMainViewModel);
                      }

                      // Closes even when nothing was selected.
                      Close();
                  },
                  true));
            }
        }
        #endregion

        #region DecreaseQuantityCommand
        ICommand decreaseQuantityCommand;
        public ICommand DecreaseQuantityCommand
        {
            get
            {
                return decreaseQuantityCommand ?? (decreaseQuantityCommand = new CommandHandler(
                  param =>
                  {
                      if (CurrentMainViewModel == null) { return; }
                      if (CurrentMainViewModel.CalculationPageViewModel == null) { return; }

                      if (CurrentMainViewModel.CalculationPageViewModel.SelectedArticleItem != null)
                      {
                          // Convert.ToInt32 turns null into 0 and throws on non-numeric text.
                          int qtyConverted = Convert.ToInt32(QuantityText);
                          // The quantity never drops below 1 here: "3" becomes "2", and "1" stays
                          // "1".
                          if (qtyConverted > 1)
                          {
                              QuantityText = (qtyConverted - 1).ToString();
                          }
                      }
                  },
                  true));
            }
        }
        #endregion

        #region IncreaseQuantityCommand
        ICommand increaseQuantityCommand;
        public ICommand IncreaseQuantityCommand
        {
            get
            {
                return increaseQuantityCommand ?? (increaseQuantityCommand = new CommandHandler(
                  param =>
                  {
                      if (CurrentMainViewModel == null) { return; }
                      if (CurrentMainViewModel.CalculationPageViewModel == null) { return; }

                      if (CurrentMainViewModel.CalculationPageViewModel.SelectedArticleItem != null)
                      {
                          int qtyConverted = Convert.ToInt32(QuantityText);
                          // There is no upper limit: "5" becomes "6", and a null quantity becomes
                          // "1".
                          QuantityText = (qtyConverted + 1).ToString();
                      }
                  },
                  true));
            }
        }
        #endregion

        #endregion
    }
}
