/*
 * Bindable row pairing a text with an amount, both kept as strings, and each setter passes its
 * value through the inherited Set.
 */
namespace TorveNo {

    public sealed class PosArticleInfoRow : ObservableObject{
        private string _text;
        private string _amount;

        public string Text {
            get { return _text; }
            set { Set(ref _text, value); }
        }
        public string Amount {
            get { return _amount; }
            set { Set(ref _amount, value); }
        }
    }
}
