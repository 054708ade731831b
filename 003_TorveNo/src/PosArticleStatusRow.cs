/*
 * Bindable link from a status to an article, holding a nullable status id, a value string, and one
 * amount-or-percentage switch that IsAmount, IsPerc and Unit each expose.
 */
namespace TorveNo {

    /// <summary>
    /// Aansluiting van status recordt naar artikel record.
    /// </summary>
    public sealed class PosArticleStatusRow : ObservableObject{
        private int?    _statusId;
        private bool    _isAmount;
        private string  _value;

        public int? StatusId {
            get { return _statusId; }
            set { Set(ref _statusId, value); }
        }
        public bool IsAmount {
            get { return _isAmount; }
            set {
                // IsPerc and Unit are computed from _isAmount and have no setters that notify, so
                // they are re-announced here, but only when Set does not return false.
                if (!Set(ref _isAmount, value)) { return; }
                OnPropertyChanged(nameof(IsPerc));
                OnPropertyChanged(nameof(Unit));
            }
        }
        public bool IsPerc {
            get { return !_isAmount; }
            // Writing through IsAmount means IsPerc true stores false and still triggers the same
            // dependent notifications.
            set { IsAmount = !value; }
        }
        public string Unit {
            get { return _isAmount ? "€" : "%"; }
        }
        public string Value {
            get { return _value; }
            set { Set(ref _value, value); }
        }
    }
}
