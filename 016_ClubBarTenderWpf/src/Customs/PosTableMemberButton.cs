/*
 * View model for one member drawn as a positioned, selectable button on a point-of-sale table
 * layout. The constructor copies the member's name and id into bindable properties and then tries
 * to load the member's picture as a background brush. Every property setter raises change
 * notification so that bound views update. Setting Total also refreshes TotalToDisplay through the
 * connected user's currency rounding.
 */
using Club_BarTender_Wpf.ViewsModel;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using System;
using System.Windows;
using System.Windows.Media;

namespace Club_BarTender_Wpf.Customs
{
    public class PosTableMemberButton : BaseViewModel
    {
        /// <summary>
        /// Position and size are plain stored values; whatever arranges the table sets them, and
        /// nothing in this class computes them.
        /// </summary>
        private double _left;
        private double _top;
        private bool _isSelected;
        private string _description;
        private ImageBrush _backgroundImage;
        private decimal _total;
        private string _TotalToDisplay;
        private double _width;
        private double _height;
        private string _MemberId;
        public PosTableMemberButton(Member aMember)
        {
            mMember = aMember;
            Description = mMember.FullName;
            // The id is kept as text, so a member id of 42 becomes "42" for display binding.
            MemberId = Convert.ToString(mMember.MemberId);
            RefreshItems();
            SetLayout();
        }
        /// <summary>
        /// The wrapped member, assigned only by the constructor and read by SetLayout.
        /// </summary>
        public Member mMember { get; private set; }
        public double Left
        {
            get => _left;
            set
            {
                _left = value;
                OnPropertyChanged(nameof(Left));
            }
        }
        public double Top
        {
            get => _top;
            set
            {
                _top = value;
                OnPropertyChanged(nameof(Top));
            }
        }
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                _isSelected = value;
                OnPropertyChanged(nameof(IsSelected));
            }
        }
        public string Description
        {
            get => _description;
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
        }
        public ImageBrush BackgroundImage
        {
            get => _backgroundImage;
            set
            {
                _backgroundImage = value;
                OnPropertyChanged(nameof(BackgroundImage));
            }
        }
        public decimal Total
        {
            get => _total;
            set
            {
                _total = value;
                // TotalToDisplay is updated before Total raises its own notification, so a view
                // listening for Total already finds the rounded text current.
                TotalToDisplay = ConnectedUser.RoundMoneyCurrency(value);
                OnPropertyChanged(nameof(Total));
            }
        }
        public string TotalToDisplay
        {
            get => _TotalToDisplay;
            set
            {
                _TotalToDisplay = value;
                OnPropertyChanged(nameof(TotalToDisplay));
            }
        }
        public double Width
        {
            get => _width;
            set
            {
                _width = value;
                OnPropertyChanged(nameof(Width));
            }
        }
        public double Height
        {
            get => _height;
            set
            {
                _height = value;
                OnPropertyChanged(nameof(Height));
            }
        }
        public string MemberId
        {
            get => _MemberId;
            set
            {
                _MemberId = value;
                OnPropertyChanged(nameof(MemberId));
            }
        }
        private void SetLayout()
        {
            // Any exception while fetching or decoding the picture is swallowed, leaving
            // BackgroundImage null, as it is after construction.
            try
            {
                if (mMember.HasImage && mMember.Image != null)
                {
                    // The URL carries both the id and the image hash; for example, id 42 with hash
                    // ab appends /Home/ShowMemberImage?id=42&hash=ab to baseUrl.
                    BackgroundImage = new ImageBrush(ConvertStringImageUrlToBitmapSource(baseUrl + string.Format("/Home/ShowMemberImage?id={0}&hash={1}", mMember.MemberId, mMember.ImageHash)));
                }
            }
            catch (Exception)
            {
            }
        }
        public void RefreshItems()
        {
        }
    }
}
