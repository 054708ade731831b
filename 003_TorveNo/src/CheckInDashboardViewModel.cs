/*
 * Wraps one check-in as a list row. Fixed fields are copied once in a constructor, while
 * check-out, message, subscription, status and the fresh flag notify when they change. The
 * brushes, state, chip text and refusal flag are computed from the stored status on every read,
 * which is why the status setter raises their notifications too.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Drabezo.TorveNo.BusinessLayer;

namespace TorveNo
{
    public class CheckInRowVm : ObservableObject
    {
        public int SequenceNo { get; }
        public int MemberId { get; }
        public int PersonId { get; }
        public string FullName { get; }
        public DateTime CheckIn { get; }
        public string BookingStatus { get; }
        public string Location { get; }
        public string Reservations { get; }
        public MemberCheckIn Source { get; }

        private DateTime? _checkOut;
        public DateTime? CheckOut { get => _checkOut; set => Set(ref _checkOut, value); }

        private string _message;
        public string Message { get => _message; set => Set(ref _message, value); }

        private string _subscription;
        public string Subscription { get => _subscription; set => Set(ref _subscription, value); }

        private int _status;
        public int Status
        {
            get => _status;
            set
            {
                // The dependent notifications go out only when Set reports that the value changed.
                if (Set(ref _status, value))
                {
                    OnPropertyChanged(nameof(Back));
                    OnPropertyChanged(nameof(Fore));
                    OnPropertyChanged(nameof(State));
                    OnPropertyChanged(nameof(ChipText));
                    OnPropertyChanged(nameof(IsRefused));
                }
            }
        }

        public Brush Back => CheckInColors.Back((CheckInResultType)_status);

        public Brush Fore => CheckInColors.Fore((CheckInResultType)_status);

        /// <summary>
        /// Blocked, Suspended and MultiClubNotAllowed all give Special here; IsRefused below treats
        /// the first two as refused but not the third.
        /// </summary>
        public CheckInVisualState State => CheckInVisual.State((CheckInResultType)_status);

        /* The staff-glance chip text: mark + word (CheckInVisual). */
        public string ChipText => CheckInVisual.Chip((CheckInResultType)_status);

        /* The refusal read: the refused state, or refused / frozen. */
        public bool IsRefused => State == CheckInVisualState.Refused || _status == (int)CheckInResultType.Blocked || _status == (int)CheckInResultType.Suspended;

        public string TimeText => CheckIn.ToString("HH:mm:ss");

        /// <summary>
        /// A member id of zero or below shows as an empty cell.
        /// </summary>
        public string MemberNoText => MemberId > 0 ? MemberId.ToString() : string.Empty;

        /// <summary>
        /// A location of " [Hall A] " becomes "Hall A", and a null location gives an empty string.
        /// </summary>
        public string LocationText => (Location ?? string.Empty).Trim().TrimStart('[').TrimEnd(']');

        private bool _isFresh;
        public bool IsFresh { get => _isFresh; set => Set(ref _isFresh, value); }

        public CheckInRowVm(MemberCheckIn c)
        {
            Source = c;
            SequenceNo = c.Id;
            MemberId = c.MemberId;
            // PersonId comes from CheckInDesk rather than from the member id, unlike in the second
            // constructor.
            PersonId = CheckInDesk.PersonId(c);
            FullName = (c.FullName ?? string.Empty).Trim();
            CheckIn = c.CheckInTime;
            _checkOut = c.CheckOutTime;
            _message = c.CheckInMessage;
            _status = c.Status;
            BookingStatus = c.BookingStatus ?? string.Empty;
            _subscription = c.Subscription;
            Location = c.PointName;
            Reservations = c.Reservations;
        }

        /* Rows without a check-in record: no booking detail. */
        public CheckInRowVm(int aSeqNo, int aMemberId, string aFullName, DateTime aTime,
                            string aMessage, int aStatus, string aLocation, string aSubscription)
        {
            // Source and CheckOut stay unset here, and PersonId simply repeats the member id.
            SequenceNo = aSeqNo;
            MemberId = aMemberId;
            PersonId = aMemberId;
            FullName = (aFullName ?? string.Empty).Trim();
            CheckIn = aTime;
            _message = aMessage;
            _status = aStatus;
            BookingStatus = string.Empty;
            _subscription = aSubscription ?? string.Empty;
            Location = aLocation;
            Reservations = string.Empty;
        }
    }

    /// <summary>
    /// A display text paired with a flag that says whether it is valid.
    /// </summary>
    public class CheckInCostVm
    {
        public string Text { get; set; }
        public bool Valid { get; set; }
    }
} // namespace TorveNo
