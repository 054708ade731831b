/*
 * Wraps a PayMethod as a card in the payment-method list by copying its description, summary,
 * glyph and image into observable properties. Refresh recomputes all of them from the current
 * state of Pay. The constructor calls it once, and because it is public it can run again later.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using Drabezo.Utilities.General;
using MahApps.Metro.IconPacks;
using WinImage = System.Drawing.Image;

namespace TorveNo
{
    /// <summary>Kaart in de betaalwijzen-lijst.</summary>
    internal sealed class PayMethodListItem : ObservableObject
    {
        private string _name;
        private string _summary;
        private ImageSource _picture;
        private PackIconLucideKind _glyph;

        public PayMethodListItem(PayMethod aPay)
        {
            Pay = aPay;
            Refresh();
        }

        public PayMethod Pay { get; }

        public string Name
        {
            get { return _name; }
            private set { Set(ref _name, value); }
        }

        /// <summary>Korte samenvatting van de betaalwijze.</summary>
        public string Summary
        {
            get { return _summary; }
            private set { Set(ref _summary, value); }
        }

        public ImageSource Picture
        {
            get { return _picture; }
            private set { Set(ref _picture, value); }
        }

        /// <summary>Lucide-icoon voor de betaalwijze.</summary>
        public PackIconLucideKind Glyph
        {
            get { return _glyph; }
            private set { Set(ref _glyph, value); }
        }

        public bool HasPicture => Picture != null;

        public void Refresh()
        {
            // A blank or whitespace description is shown as a dash.
            Name = string.IsNullOrWhiteSpace(Pay.Description) ? "-" : Pay.Description;
            Summary = PayMethodWindow.SummaryOf(Pay);
            Glyph = PayMethodWindow.GlyphOf(Pay);
            ImageSource picture = null;
            try
            {
                // Any exception while reading or converting the image is swallowed, and Picture
                // stays null.
                WinImage image = Pay.Image;
                if (image != null) picture = PosConfigUi.ToSource(image);
            }
            catch { }
            Picture = picture;
            // HasPicture is computed from Picture, so its change is raised by hand after Picture
            // is assigned.
            OnPropertyChanged(nameof(HasPicture));
        }
    }
}
