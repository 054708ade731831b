/*
 * Bindable link from a sub-item to an article: a nullable item id, an alternative cost kept as
 * text rather than a number, and a duplicate flag, each setter going through the inherited Set.
 */
namespace TorveNo {

    /// <summary>
    /// Aansluiting van subITem recordt naar artikel record.
    /// </summary>
    public sealed class PosArticleSubItemRow : ObservableObject{
        private int?    _itemId;
        private string  _altCost;
        private bool    _duplicate;

        public int? ItemId {
            get { return _itemId; }
            set { Set(ref _itemId, value); }
        }
        public string AltCost {
            get { return _altCost; }
            set { Set(ref _altCost, value); }
        }
        public bool Duplicate {
            get { return _duplicate; }
            set { Set(ref _duplicate, value); }
        }
    }
}
