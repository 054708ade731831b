/*
 * Wraps one inbox data row for display, copying its columns into properties when constructed. Null
 * columns become empty strings or null ids. Only Processed can change afterwards. It can change
 * through the setter, which notifies bindings and raises ProcessedChanged, or through
 * SetProcessedSilently, which notifies bindings only. The channel members derive from Address
 * through MailChannels.
 */
using System;
using System.Windows.Media;
using Drabezo.TorveNo.DataLayer;
using MahApps.Metro.IconPacks;

namespace TorveNo {

    public class InboxRowVm : ObservableObject {

        private bool _processed;

        /// <summary>
        /// Values are taken once here, so later edits to the row are not reflected except through
        /// Processed.
        /// </summary>
        public InboxRowVm(DLPlanner.STINBOXRow aRow) {
            Row        = aRow;
            _processed = aRow.processed;
            // A null parsed column counts as not parsed, which shows the "help" icon instead of
            // "Accept32".
            Parsed     = !aRow.IsparsedNull() && aRow.parsed;
            Name       = aRow.Iscurrent_nameNull() ? string.Empty : aRow.current_name;
            Message    = aRow.IsmessageNull() ? string.Empty : aRow.message;
            Subject    = aRow.IssubjectNull() ? string.Empty : aRow.subject;
            Address    = aRow.Isoriginator_addressNull() ? string.Empty : aRow.originator_address;
            ReceivedOn = aRow.received_on;
            OwnerId    = aRow.owner_id;
            MemberId   = aRow.Ismember_idNull() ? (int?)null : aRow.member_id;
            EmployeeId = aRow.Isemp_idNull() ? (int?)null : aRow.emp_id;
            SaleId     = aRow.Issale_idNull() ? (int?)null : aRow.sale_id;
        }

        public DLPlanner.STINBOXRow Row       { get; }
        public int                  Id        => Row.message_id;
        public bool                 Parsed    { get; }
        public string               Name      { get; }
        public string               Message   { get; }
        public string               Subject   { get; }
        public string               Address   { get; }
        public DateTime             ReceivedOn { get; }
        public int                  OwnerId   { get; }
        public string               ClubName  { get; set; }
        public int?                 MemberId  { get; }
        public int?                 EmployeeId { get; }
        public int?                 SaleId    { get; }

        public ImageSource Icon => MailIcons.Get(Parsed ? "Accept32" : "help");

        public event Action<InboxRowVm> ProcessedChanged;

        /// <summary>
        /// ProcessedChanged fires only when Set reports a real change, and IsUnread is notified
        /// with it because it derives from the same field.
        /// </summary>
        public bool Processed {
            get => _processed;
            set {
                if(Set(ref _processed, value)) {
                    OnPropertyChanged(nameof(IsUnread));
                    ProcessedChanged?.Invoke(this);
                }
            }
        }

        /// <summary>
        /// Unlike the setter, this does not raise ProcessedChanged. Bindings to Processed and
        /// IsUnread still update, and an equal value does nothing.
        /// </summary>
        public void SetProcessedSilently(bool aValue) {
            if(_processed == aValue) {
                return;
            }
            _processed = aValue;
            OnPropertyChanged(nameof(Processed));
            OnPropertyChanged(nameof(IsUnread));
        }

        public bool IsUnread => !_processed;

        public MailChannel Channel => MailChannels.Of(Address);

        public PackIconLucideKind ChannelGlyph => MailChannels.Glyph(Channel);

        public string ChannelTip => MailChannels.Tip(Channel);

        /// <summary>
        /// An empty name falls back to the text from T.Or, and IsKnown reports the same case as
        /// false.
        /// </summary>
        public string DisplayName => Name.Length > 0 ? Name : T.Or("lblUnknown", "Onbekend");

        public bool IsKnown => Name.Length > 0;
    }
}
