using Drabezo.TorveNo.BusinessLayer;
using System.Windows.Media;

namespace TorveNo {

    /// <summary>
    /// Aan Item gebonden wrapper voor het artikels-listbox scherm
    /// met thumbnail, naam, subregel, prijs en active-vlag.
    /// </summary>
    public sealed class PosArticleListItem : ObservableObject {
        /// <summary>
        /// Item must not be null, since Id reads Item.Id on every access.
        /// </summary>
        public PosArticleListItem(PosItem aItem) {
            Item = aItem;
        }
        private ImageSource _thumb;
        public PosItem Item { get; }
        public int Id { get { return Item.Id; } }
        /// <summary>
        /// Only Thumb raises change notification; changing Name, SubLine, PriceText, Active or
        /// ThumbBrush after binding will not refresh the screen.
        /// </summary>
        public string Name { get; set; }
        public string SubLine { get; set; }
        public string PriceText { get; set; }
        public bool Active { get; set; }
        public Brush ThumbBrush { get; set; }

        /// <summary>
        /// Notifies on change so a thumbnail loaded later appears in an already shown row.
        /// </summary>
        public ImageSource Thumb {
            get { return _thumb; }
            set { Set(ref _thumb, value); }
        }
    }
}
