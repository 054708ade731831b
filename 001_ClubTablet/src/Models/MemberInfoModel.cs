/*
 * View model for one member's display data: names, balance, check-in time and either a photo or
 * initials. Setting BitmapImage flips two Visibility properties, so the view shows the photo when
 * one is set and the initials otherwise. Only balance and the two visibilities raise change
 * notifications.
 */
using ClubTablet.Base;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;

namespace ClubTablet.Models
{
    public class MemberInfoModel : BaseViewModel
    {
        public string MemberId { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        private decimal _balance = 0;
        public decimal balance
        {
            get { return _balance; }
            set { _balance = value; OnPropertyChanged(nameof(balance)); }
        }
        public string FirstLastChar
        {
            get
            {
                // Upper-cased first letter of Name and of Surname, skipping an empty part: Name
                // "anna", Surname "de vos" gives "AD"; only Surname "x" gives "X".
                return (string.Join("", new string[] { string.IsNullOrEmpty(Name) ? "" : Name.ToUpper().First().ToString(), string.IsNullOrEmpty(Surname) ? "" : Surname.ToUpper().First().ToString() }));
            }
        }
        public byte[] MemberImage { get; set; }
        private BitmapImage _BitmapImage = null;
        public BitmapImage BitmapImage
        {
            get { return _BitmapImage; }
            // This setter raises no notification for BitmapImage itself; a view sees the change
            // only through the two visibility properties.
            set
            {
                _BitmapImage = value;
                if (value != null)
                {
                    MemberImageVisibility = Visibility.Visible;
                    FirstCharVisibility = Visibility.Collapsed;
                }
                else
                {
                    MemberImageVisibility = Visibility.Collapsed;
                    FirstCharVisibility = Visibility.Visible;
                }
            }
        }
        /// <summary>
        /// Both visibilities start at the enum default, Visible, until BitmapImage is first set.
        /// </summary>
        private Visibility _MemberImageVisibility;
        public Visibility MemberImageVisibility
        {
            get { return _MemberImageVisibility; }
            set { _MemberImageVisibility = value; OnPropertyChanged(nameof(MemberImageVisibility)); }
        }
        private Visibility _FirstCharVisibility;
        public Visibility FirstCharVisibility
        {
            get { return _FirstCharVisibility; }
            set { _FirstCharVisibility = value; OnPropertyChanged(nameof(FirstCharVisibility)); }
        }
        public string CheckInTime { get; set; }
        public string ImageUrl { get; set; }
    }
}
