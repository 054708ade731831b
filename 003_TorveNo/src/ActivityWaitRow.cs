/*
 * Wraps one waiting-list entry as an editable grid row. The constructor copies member id, name,
 * quantity and booking time from the data row. Edits to member id, name or quantity call Edited
 * with the column's label key. Input that is not a number calls NotNumeric and refreshes the cell.
 */
using System;
using Drabezo.TorveNo.BusinessLayer;
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLMember;

namespace TorveNo
{
    internal sealed class ActivityWaitRow : ObservableObject
    {
        readonly bool _loading;

        public ActivityWaitRow(WaitingListItem aItem, STMEMBERSETWAITRow aRow)
        {
            _loading = true;
            Item = aItem;
            Id = aRow.set_sequence_no;
            _memberId = aRow.member_id;
            _name = aRow.IsnameNull() ? string.Empty : aRow.name;
            _quantity = aRow.quantity;
            BookedOn = aRow.Isbooked_onNull() ? new DateTime?() : aRow.booked_on;
            _loading = false;
        }

        internal Action<ActivityWaitRow, string> Edited;
        internal Action NotNumeric;
        private int _memberId;
        private string _name;
        private int _quantity;

        public WaitingListItem Item { get; }
        public int Id { get; }
        public DateTime? BookedOn { get; }
        /// <summary>
        /// The sale id comes from the waiting-list item, not from the data row; a null item counts
        /// as 0, which means a member entry.
        /// </summary>
        public int SaleId => Item?.SaleId ?? 0;
        public bool IsLead => SaleId > 0;

        public int MemberId => _memberId;
        /// <summary>
        /// Lead entries show the lead prefix and refuse edits. For members, blank text becomes 0,
        /// and text that is not numeric is refused with NotNumeric.
        /// </summary>
        public string MemberIdText
        {
            get
            {
                return IsLead ? "lead " + SaleId : _memberId.ToString();
            }
            set
            {
                if (IsLead)
                {
                    OnPropertyChanged(nameof(MemberIdText));
                    return;
                }
                string lText = (value ?? string.Empty).Trim();
                if (lText.Length > 0 && !int.TryParse(lText, out _))
                {
                    NotNumeric?.Invoke();
                    OnPropertyChanged(nameof(MemberIdText));
                    return;
                }
                // Parses with the current culture, as the TryParse check above does, so this call
                // cannot fail here.
                int lVal = lText.Length == 0 ? 0 : int.Parse(lText);
                if (lVal == _memberId)
                {
                    return;
                }
                _memberId = lVal;
                OnPropertyChanged(nameof(MemberIdText));
                if (!_loading)
                {
                    Edited?.Invoke(this, "lblmemberid2");
                }
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (Set(ref _name, value ?? string.Empty) && !_loading)
                {
                    Edited?.Invoke(this, "lblName2");
                }
            }
        }
        internal void SetName(string aValue)
        {
            _name = aValue ?? string.Empty;
            OnPropertyChanged(nameof(Name));
        }
        public int Quantity => _quantity;
        /// <summary>
        /// Blank input is refused silently and the old quantity is shown again; only non-blank text
        /// that fails to parse raises NotNumeric.
        /// </summary>
        public string QuantityText
        {
            get
            {
                return _quantity.ToString();
            }
            set
            {
                string lText = (value ?? string.Empty).Trim();
                if (!int.TryParse(lText, out int lVal))
                {
                    if (lText.Length > 0)
                    {
                        NotNumeric?.Invoke();
                    }
                    OnPropertyChanged(nameof(QuantityText));
                    return;
                }
                if (lVal == _quantity)
                {
                    return;
                }
                _quantity = lVal;
                OnPropertyChanged(nameof(QuantityText));
                if (!_loading)
                {
                    Edited?.Invoke(this, "lblQuantity2");
                }
            }
        }
    }
}
