using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.ViewModels;
using System;
using System.Windows;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Models
{
    /// <summary>
    /// ViewModel to show in the label
    /// </summary>
    public class MemberSubscriptionModel : BaseViewModel
    {
        /// <summary>
        /// Start date of subscription
        /// </summary>
        public DateTime BeginDate { get; set; }
        /// <summary>
        /// End date of subscription
        /// </summary>
        public DateTime? EndDate { get; set; }
        /// <summary>
        ///  Total Amount of subscription
        /// </summary>
        public decimal TotalAmount { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Remainder amount to be paid
        /// </summary>
        public decimal Remainder { get; set; }

        private Brush _BackGround;
        /// <summary>
        /// Raises change notification so a new brush repaints the tile at once.
        /// </summary>
        public Brush BackGround
        {
            get { return _BackGround; }
            set { _BackGround = value; OnPropertyChanged("BackGround"); }
        }

        private bool _IsSelected;

        /// <summary>
        /// Used to check of the model is selected
        /// </summary>
        public bool IsSelected
        {
            get { return _IsSelected; }
            // Notifies on every set, even when the value is unchanged.
            set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
        }
        /// <summary>
        /// The business record; the plain properties above are not synced from it in this class.
        /// </summary>
        public MemberSubscription MemberSubscription { get; set; }

        /// <summary>
        /// Used to represent the add button
        /// </summary>
        public bool IsAddButton { get; set; }
    }
}
