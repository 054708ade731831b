/*
 * Edits the description and total price of one POS article and saves them back. The constructor
 * copies the article's short description into Title, and its description and total cost into the
 * editable properties. Save writes the description and amount onto the same PosItem, stores it
 * under the current employee's name, closes the popup and asks the main view model to redraw its
 * group tabs. Title is shown but never written back.
 */
using Drabezo.TorveNo.BusinessLayer;
using Club_BarTender_Wpf.Customs;
using Club_BarTender_Wpf.Models;
using System;
using System.Windows;
using System.Windows.Input;

namespace Club_BarTender_Wpf.ViewsModel
{
    public class EditArticleUserControlViewModel : BaseViewModel
    {
        #region Declares
        private PosItem lPosItem;
        private string _Title;
        private string _Description;
        private string _Amount = string.Empty;
        private bool _IsOkButtonEnabled;
        private bool _IsOkButtonPressed;
        #endregion

        public event Action RequestClose;
        #region Constructor
        public EditArticleUserControlViewModel(PosItem posItem)
        {
            lPosItem = posItem;
            // A null article leaves every field at its default and Amount empty, so OK stays
            // disabled and Save does nothing.
            if (lPosItem != null)
            {
                Title = lPosItem.ShortDescription;
                Description = lPosItem.Description;
                // "0.00" uses the current culture, so 12.5 shows as "12.50" or "12,50"; Save
                // parses it back with the same culture.
                Amount = lPosItem.TotalCost.ToString("0.00");
            }
        }

        #endregion

        #region Properties
        public string Amount
        {
            get { return _Amount; }
            set
            {
                _Amount = value;
                // Enablement tracks only blank versus non-blank text.
                if (!String.IsNullOrWhiteSpace(value))
                {
                    IsOkButtonEnabled = true;
                }
                else
                {
                    IsOkButtonEnabled = false;
                }
                OnPropertyChanged("Amount");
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
        public string Description
        {
            get { return _Description; }
            set
            {
                _Description = value;
                OnPropertyChanged("Description");
            }
        }
        public bool IsOkButtonEnabled
        {
            get { return _IsOkButtonEnabled; }
            set
            {
                _IsOkButtonEnabled = value;
                OnPropertyChanged("IsOkButtonEnabled");
            }
        }
        public bool IsOkButtonPressed
        {
            get { return _IsOkButtonPressed; }
            set
            {
                _IsOkButtonPressed = value;
                OnPropertyChanged("IsOkButtonPressed");
            }
        }

        #endregion

        #region Methods
        public void Close()
        {
            var handler = RequestClose;
            handler?.Invoke();
        }
        public void Save()
        {
            try
            {
                if (lPosItem != null)
                {
                    // Loading is raised while the article is updated and is reset after the tab
                    // redraw is started.
                    Loading = true;

                    lPosItem.Description = Description;
                    // Parsed with the current culture; non-numeric text throws before Update, so
                    // nothing is stored, although Description has already been changed on the
                    // object.
                    lPosItem.TotalCost = Convert.ToDecimal(Amount);
                    lPosItem.Update(CurrentEmployee.FullName);

                    Close();

                    // Runs after Close, so the popup is gone before the tabs redraw.
                    CurrentMainViewModel?.DesignGroupTabAsync();

                    Loading = false;
                }
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "Save");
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
                      OnPopupClose(param);
                      return;
                  },
                  true));
            }
        }
        private void OnPopupClose(object parameter)
        {
            try
            {
                Close();
            }
            catch (Exception ex)
            {
                HandleGeneralError(ex, "OnPopupClose");
            }
        }
        #endregion

        #endregion
    }
}
