/*
 * Member search result for the sale screen. Id, balance and Name each raise a change notification
 * on every set, so bound views refresh.
 */
using Drabezo.TorveNo.Logon.ViewModels;

namespace Club_BarTender_Wpf.Models
{
    public class SaleMemerIdSearchModel : BaseViewModel
    {
        private string _Id;
        /// <summary>
        /// Member Id
        /// </summary>
        public string Id
        {
            get { return _Id; }
            // The notification is raised even when the value has not changed, because there is no
            // equality check.
            set
            {
                _Id = value;
                // The names passed to OnPropertyChanged are literal strings and must match the
                // property names for bindings to update.
                OnPropertyChanged("Id");
            }
        }

        private decimal _balance;
        /// <summary>
        /// Member balance
        /// </summary>
        public decimal balance
        {
            get { return _balance; }
            set
            {
                _balance = value;
                OnPropertyChanged("balance");
            }
        }

        private string _Name;
        /// <summary>
        /// Member name
        /// </summary>
        public string Name
        {
            get { return _Name; }
            set
            {
                _Name = value;
                OnPropertyChanged("Name");
            }
        }
    }
}
