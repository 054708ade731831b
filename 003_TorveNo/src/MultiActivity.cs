/*
 * Three row models for editing several activities at once: activity lines with quantity, timings,
 * cost and VAT, item lines with an amount, and tags that can be included. Each editable property
 * keeps its value in a private field and writes it through the inherited Set. It passes the field
 * by reference and its own name via nameof, so renaming a property also changes the name it
 * reports. The rows hold values only and check or compute nothing.
 */
namespace TorveNo
{
    /// <summary>
    /// An activity line row. Quantity and both durations are plain ints with no range check here,
    /// so zero or negative values are stored as given.
    /// </summary>
    public sealed class MultiActivityLineRow : ObservableObject
    {
        private string _setId;
        private int _quantity;
        private int _duration;
        private int _between;
        private bool _addSeparate;
        private decimal _cost;
        private decimal _vat;
        private bool _isDuplicate;

        public string SetId
        {
            get { return _setId; }
            set { Set(ref _setId, value, nameof(SetId)); }
        }
        public int Quantity
        {
            get { return _quantity; }
            set { Set(ref _quantity, value, nameof(Quantity)); }
        }
        public int DurationMinutes
        {
            get { return _duration; }
            set { Set(ref _duration, value, nameof(DurationMinutes)); }
        }
        public int DurationBetweenMinutes
        {
            get { return _between; }
            set { Set(ref _between, value, nameof(DurationBetweenMinutes)); }
        }
        public bool AddSeparate
        {
            get { return _addSeparate; }
            set { Set(ref _addSeparate, value, nameof(AddSeparate)); }
        }
        public decimal Cost
        {
            get { return _cost; }
            set { Set(ref _cost, value, nameof(Cost)); }
        }
        public decimal Vat
        {
            get { return _vat; }
            set { Set(ref _vat, value, nameof(Vat)); }
        }
        public bool IsDuplicate
        {
            get { return _isDuplicate; }
            set { Set(ref _isDuplicate, value, nameof(IsDuplicate)); }
        }
    }

    /// <summary>
    /// An item row holds one item id, its amount, and the same separate and duplicate flags as an
    /// activity line.
    /// </summary>
    public sealed class MultiActivityItemRow : ObservableObject
    {
        private int _itemId;
        private bool _addSeparate;
        private decimal _amount;
        private bool _isDuplicate;

        public int ItemId
        {
            get { return _itemId; }
            set { Set(ref _itemId, value, nameof(ItemId)); }
        }
        public bool AddSeparate
        {
            get { return _addSeparate; }
            set { Set(ref _addSeparate, value, nameof(AddSeparate)); }
        }
        public decimal Amount
        {
            get { return _amount; }
            set { Set(ref _amount, value, nameof(Amount)); }
        }
        public bool IsDuplicate
        {
            get { return _isDuplicate; }
            set { Set(ref _isDuplicate, value, nameof(IsDuplicate)); }
        }
    }

    public sealed class MultiActivityTagRow : ObservableObject
    {
        private bool _include;

        /// <summary>
        /// TagId and Name are auto-properties that do not go through Set, unlike Include, so writes
        /// to them are stored directly.
        /// </summary>
        public int TagId { get; set; }
        public string Name { get; set; }
        public bool Include
        {
            get { return _include; }
            set { Set(ref _include, value, nameof(Include)); }
        }
    }
}
