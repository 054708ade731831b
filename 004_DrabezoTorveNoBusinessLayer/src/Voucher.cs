/*
 * Represents one voucher row and decides whether the voucher may be redeemed on a given date. It
 * can be built by loading a row by number, which throws when none exists, by the static lookup by
 * id, which returns null instead, or by wrapping a row already in hand. Setters write straight
 * into the row, and Update saves that row through the voucher table adapter. GetRedeemRefusal
 * checks use, validity period and allowed weekday in a fixed order.
 */
using System;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class Voucher : BusinessObject
    {
        public DLPos.STVOUCHERRow mData;

        public Voucher(ConnectedUser aConnectedUser, long aVoucherNbr)
        {
            ConnectedUser = aConnectedUser;

            using (DLPosTableAdapters.STVOUCHERTableAdapter ta = TableAdapters.VoucherTableAdapter)
            {
                DLPos.STVOUCHERDataTable data = ta.GetDataByNbr(aVoucherNbr);

                // A missing number is an error here, unlike FindById, which returns null.
                if (data.Rows.Count == 0)
                    throw new BLException(ReturnCodes.VoucherNotFound);

                // If the query returns more than one row, only the first is kept.
                mData = (DLPos.STVOUCHERRow)data.Rows[0];
            }
        }

        public Voucher(ConnectedUser aConnectedUser, DLPos.STVOUCHERRow aRow)
        {
            ConnectedUser = aConnectedUser;
            mData = aRow;
        }

        public static Voucher FindById(ConnectedUser aConnectedUser, int aVoucherId)
        {
            // Static, so it takes the adapter from the given user rather than from an instance.
            using (DLPosTableAdapters.STVOUCHERTableAdapter ta = aConnectedUser.TableAdapters.VoucherTableAdapter)
            {
                DLPos.STVOUCHERDataTable data = ta.GetDataById(aVoucherId);

                if (data.Rows.Count == 0)
                    return null;

                return new Voucher(aConnectedUser, (DLPos.STVOUCHERRow)data.Rows[0]);
            }
        }

        public long Id => mData.voucher_id;
        /// <summary>
        /// A null number column and a stored 0 read the same; ItemId below behaves the same way.
        /// </summary>
        public long VoucherNumber => !mData.Isvoucher_nbrNull() ? mData.voucher_nbr : 0;
        public int ItemId
        {
            get => !mData.Isitem_idNull() ? mData.item_id : 0;
            set => mData.item_id = value;
        }
        public int ItemType => mData.item_type;
        public int OwnerId
        {
            get => mData.owner_id;
            set => mData.owner_id = value;
        }
        public DateTime ValidTo
        {
            get => mData.valid_to;
            set => mData.valid_to = value;
        }
        public DateTime ValidFrom
        {
            get => mData.valid_from;
            set => mData.valid_from = value;
        }
        public DateTime? UsedOn
        {
            // Maps the nullable column to DateTime?; assigning null clears the column rather than
            // storing a date.
            get => mData.Isused_onNull() ? (DateTime?)null : mData.used_on;
            set
            {
                if (value == null)
                    mData.Setused_onNull();
                else
                    mData.used_on = (DateTime)value;
            }
        }
        public string Note
        {
            get => mData.note;
            // Null is stored as empty text and passed through Truncate with a limit of 250.
            set => mData.note = Truncate(value ?? string.Empty, 250);
        }
        public string CreatedBy => mData.created_by;
        public DateTime CreatedOn => mData.created_on;
        public bool SingleUse
        {
            get => mData.single_use;
            set => mData.single_use = value;
        }
        public bool Monday
        {
            get => mData.monday;
            set => mData.monday = value;
        }
        public bool Tuesday
        {
            get => mData.tuesday;
            set => mData.tuesday = value;
        }
        public bool Wednesday
        {
            get => mData.wednesday;
            set => mData.wednesday = value;
        }
        public bool Thursday
        {
            get => mData.thursday;
            set => mData.thursday = value;
        }
        public bool Friday
        {
            get => mData.friday;
            set => mData.friday = value;
        }
        public bool Saturday
        {
            get => mData.saturday;
            set => mData.saturday = value;
        }
        public bool Sunday
        {
            get => mData.sunday;
            set => mData.sunday = value;
        }

        public bool IsAllowedOn(DayOfWeek aDay)
        {
            switch (aDay)
            {
                case DayOfWeek.Monday: return Monday;
                case DayOfWeek.Tuesday: return Tuesday;
                case DayOfWeek.Wednesday: return Wednesday;
                case DayOfWeek.Thursday: return Thursday;
                case DayOfWeek.Friday: return Friday;
                case DayOfWeek.Saturday: return Saturday;
                // Sunday is the default branch, so any value outside Monday to Saturday reads the
                // Sunday flag.
                default: return Sunday;
            }
        }

        /// <summary>
        /// Checks run in order and the first failure wins, so a used single-use voucher is reported
        /// as AlreadyUsed even when it has also expired. Only calendar dates are compared, so both
        /// end days count as valid whatever their times: a voucher valid to a day at 00:00 is still
        /// accepted at 18:00 that day.
        /// </summary>
        public VoucherRefusal GetRedeemRefusal(DateTime aDate)
        {
            // Multi-use vouchers skip this check, so UsedOn never blocks them.
            if (SingleUse && UsedOn != null)
                return VoucherRefusal.AlreadyUsed;
            if (ValidFrom.Date > aDate.Date)
                return VoucherRefusal.NotYetValid;
            if (ValidTo.Date < aDate.Date)
                return VoucherRefusal.Expired;
            if (!IsAllowedOn(aDate.DayOfWeek))
                return VoucherRefusal.NotOnThisDay;
            return VoucherRefusal.None;
        }

        /// <summary>
        /// Saves the pending changes of this row, including those made through the setters.
        /// </summary>
        public void Update()
        {
            using (DLPosTableAdapters.STVOUCHERTableAdapter ta = TableAdapters.VoucherTableAdapter)
            {
                ta.Update(mData);
            }
        }
    }
}
