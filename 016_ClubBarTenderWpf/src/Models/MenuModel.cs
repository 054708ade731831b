/*
 * Menu entry for a sale page. It carries a name, group, image, tag and page, plus a red notifier
 * badge driven by OptionsCount. Setting OptionsCount also sets the badge visibility. IsEnabled and
 * the separator visibility raise change notifications for binding.
 */
using Drabezo.TorveNo.Logon.ViewModels;
using Club_BarTender_Wpf.Views;
using System.Windows;
using System.Windows.Media.Imaging;

namespace Club_BarTender_Wpf.Models
{
    public class MenuModel : BaseViewModel
    {
        public string MenuName { get; set; }

        /// <summary>
        /// if string value is not empty we show the Red notifier for sale page
        /// </summary>
        private string _OptionsCount;
        public string OptionsCount
        {
            get { return _OptionsCount; }
            set
            {
                _OptionsCount = value;
                // Any text that is not null, empty or whitespace shows the badge. For example, "3"
                // shows it and "  " hides it. The visibility is set before "OptionsCount" is
                // raised.
                if (!string.IsNullOrEmpty(value) && !string.IsNullOrWhiteSpace(value))
                {
                    OptionsCountVisibility = Visibility.Visible;
                }
                else
                {
                    OptionsCountVisibility = Visibility.Collapsed;
                }
                OnPropertyChanged("OptionsCount");
            }
        }

        /// <summary>
        /// Starts Collapsed so the badge stays hidden until a non-blank count is set.
        /// </summary>
        private Visibility _OptionsCountVisibility = Visibility.Collapsed;
        public Visibility OptionsCountVisibility
        {
            get { return _OptionsCountVisibility; }
            set
            {
                _OptionsCountVisibility = value;
                OnPropertyChanged("OptionsCountVisibility");
            }
        }

        public SalePage Page { get; set; }
        public int GroupId { get; set; }
        public BitmapImage BitmapImage { get; set; }
        public object Tag { get; set; }
        /// <summary>
        /// A plain property with no notification, unlike IsEnabled, so changes made after binding
        /// do not reach the view.
        /// </summary>
        public Visibility Visibility { get; set; }
        private bool _IsEnabled;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }
        /// <summary>
        /// Collapsed by default, so no separator shows unless one is set.
        /// </summary>
        private Visibility _SeperatorVisibility = Visibility.Collapsed;
        public Visibility SeperatorVisibility
        {
            get { return _SeperatorVisibility; }
            set { _SeperatorVisibility = value; OnPropertyChanged("SeperatorVisibility"); }
        }
    }
}
