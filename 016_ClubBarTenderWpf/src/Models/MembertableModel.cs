using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.Logon.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Club_BarTender_Wpf.Models
{
    public class MembertableModel
    {
        public int MemberID { get; set; }
        public string MemberName { get; set; }

        private BitmapImage _Image;
        /// <summary>
        /// Member image
        /// </summary>
        public BitmapImage Image
        {
            get
            {
                return _Image;
            }
            set
            {
                // Setting the image also decides whether the image or the initials are shown; null
                // falls back to the initials.
                _Image = value;
                if (value == null)
                {
                    MemberInitialVisibility = Visibility.Visible;
                    ImageVisibility = Visibility.Collapsed;
                }
                else 
                {
                    MemberInitialVisibility = Visibility.Collapsed;
                    ImageVisibility = Visibility.Visible;
                }
                    
            }
        }

        private Visibility _ImageVisibility;
        /// <summary>
        /// Visibility of the image
        /// </summary>
        public Visibility ImageVisibility
        {
            get { return _ImageVisibility; }
            set { _ImageVisibility = value; }
        }

        private Visibility _MemberInitialVisibility;
        public Visibility MemberInitialVisibility
        {
            get { return _MemberInitialVisibility; }
            set { _MemberInitialVisibility = value; }
        }

        /// <summary>
        /// Amount on the tag
        /// </summary>
        public string Amount { get; set; }

        /// <summary>
        /// left bottom label that contains the member ID,
        /// be it that the if member doesn't have a valid subscription we change the color
        /// </summary>
        public Brush MemberIdForeground { get; set; }

        /// <summary>
        /// Used to get the two first initals of the selected member
        /// </summary>
        public string FirstLastChar
        {
            // Takes the first letter of member.FullName, then the first of member.Name, both
            // upper-cased; an empty one adds nothing, e.g. "ab" and "cd" give "AC". member must be
            // set before reading.
            get
            {
                return string.Join("", new string[] {
                string.IsNullOrEmpty(member.FullName) ? "" : member.FullName.ToUpper().First().ToString(),
                string.IsNullOrEmpty(member.Name) ? "" : member.Name.ToUpper().First().ToString() });
            }
        }

        /// <summary>
        /// contains memer object
        /// </summary>
        public Member member { get; set; }
    }
}
