/*
 * Member details for display: identity, balance, an initials string, and either a photo or the
 * initials. Setting BitmapImage switches two visibility flags so that exactly one of photo and
 * initials shows. Those flags and balance raise change notifications. Name, Surname and the other
 * plain properties do not.
 */
using Club_BarTender_Wpf.ViewsModel;
using System;
using System.Linq;
using System.Windows;

namespace Club_BarTender_Wpf.Models
{
    public class MemberInfoModel : BaseViewModel
    {
        public string MemberId { get; set; }
        public string Name { get; set; }
        public string Surname { get; set; }
        private decimal _balance;
        public decimal balance
        {
            get { return _balance; }
            set
            {
                _balance = value;
                OnPropertyChanged("balance");
            }
        }
        public string FirstLastChar
        {
            get
            {
                // Takes the upper-cased first letter of Name and then of Surname, and skips either
                // one when it is null or empty. For example, "anna" and "de vries" give "AD", and
                // "anna" with a null Surname gives "A".
                return string.Join("", new string[] {
                string.IsNullOrEmpty(this.Name) ? "" : this.Name.ToUpper().First().ToString(),
                string.IsNullOrEmpty(this.Surname) ? "" : this.Surname.ToUpper().First().ToString() });
            }
        }
        public byte[] MemberImage { get; set; }

        private System.Windows.Media.Imaging.BitmapImage _BitmapImage;
        public System.Windows.Media.Imaging.BitmapImage BitmapImage
        {
            get { return _BitmapImage; }
            set
            {
                _BitmapImage = value;
                // A non-null image shows the photo and hides the initials; null does the reverse.
                // BitmapImage raises no notification itself, so the view follows only through the
                // two visibility properties.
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
        /// Both visibility fields start as Visible, the default enum value, until BitmapImage is
        /// first set.
        /// </summary>
        private Visibility _MemberImageVisibility;
        public Visibility MemberImageVisibility
        {
            get { return _MemberImageVisibility; }
            set
            {
                _MemberImageVisibility = value;
                OnPropertyChanged("MemberImageVisibility");
            }
        }

        private Visibility _FirstCharVisibility;
        public Visibility FirstCharVisibility
        {
            get { return _FirstCharVisibility; }
            set
            {
                _FirstCharVisibility = value;
                OnPropertyChanged("FirstCharVisibility");
            }
        }


        /// <summary>
        /// debug information
        /// </summary>
        public string CheckInTime { get; set; }
        /// <summary>
        /// debug information
        /// </summary>
        public string ImageUrl { get; set; }
    }
}
