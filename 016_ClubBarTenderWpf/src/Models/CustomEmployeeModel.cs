/*
 * Employee entry for display whose Total setter also rebuilds a formatted amount string, and both
 * raise change notifications.
 */
using Club_BarTender_Wpf.ViewsModel;
using System.Windows;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Models
{
    public class CustomEmployeeModel: BaseViewModel
    {
        private  decimal _Total;
        private  string _AmountToDisplay;

        public int EmpId { get; set; }
        public decimal Total { get { return _Total; } set 
            {
                _Total = value;
                // The display string is rebuilt on every set of Total, so it always matches the
                // stored value; its notification is raised before the one for "Total".
                AmountToDisplay = ConnectedUser.RoundMoneyCurrency(Total);
                OnPropertyChanged("Total"); 
            } }
        public Visibility AmoutVisibility { get; set; }
        public string Name { get; set; }
        public ImageSource bitmap { get; set; }
        public string AmountToDisplay { get { return _AmountToDisplay; } set { _AmountToDisplay = value; OnPropertyChanged("AmountToDisplay"); } }
    }
}
