/*
 * Wraps one subscription-option row that ties an option to an amount, VAT, percentage and
 * visibility flags. Amount, Vat and Percentage read a null column as zero, so the Has properties
 * are how an unset value is told apart from a real zero. Setters only change the row; saving is
 * left to whoever owns its table.
 */
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class SubscriptionOption : BusinessObject
    {
        private readonly DLMember.STSUBOPTIONRow mRow;

        public SubscriptionOption(ConnectedUser aConnectedUser, DLMember.STSUBOPTIONRow aSubscriptionOptionRow)
        {
            this.ConnectedUser = aConnectedUser;
            mRow = aSubscriptionOptionRow;
        }

        public int Id => mRow.sequence_no;

        public bool HasAmount
        {
            get
            {
                // False when a zero amount sits next to a non-zero percentage, so the percentage
                // counts; otherwise true whenever an amount is stored. Example: amount 0 with 10
                // percent gives false, amount 0 with no percentage gives true, amount 5 with 10
                // percent gives true.
                return !mRow.IsamountNull() && Amount == decimal.Zero && HasPercentage && Percentage != decimal.Zero ? false : !mRow.IsamountNull();
            }
        }

        public bool HasVat => !mRow.IsvatNull();

        public DLMember.STSUBOPTIONRow DataRow => mRow;

        public bool HasPercentage => !mRow.IspercNull();

        /// <summary>
        /// Resolved through the connected user's options on every read.
        /// </summary>
        public Option Option => this.ConnectedUser.Options.FindById(mRow.option_id);

        public decimal Amount
        {
            get => !mRow.IsamountNull() ? mRow.amount : decimal.Zero;
            set => mRow.amount = value;
        }

        public bool Exclusive
        {
            get => mRow.exclusive;
            set => mRow.exclusive = value;
        }

        public bool WebVisible
        {
            get => mRow.web_visible;
            set => mRow.web_visible = value;
        }

        public int OptionId
        {
            get => mRow.option_id;
            set => mRow.option_id = value;
        }

        public int OwnerId
        {
            get => mRow.owner_id;
            set => mRow.owner_id = value;
        }

        public decimal Vat
        {
            get => !mRow.IsvatNull() ? mRow.vat : decimal.Zero;
            set => mRow.vat = value;
        }

        public decimal Percentage
        {
            get => mRow.IspercNull() ? decimal.Zero : mRow.perc;
            set => mRow.perc = value;
        }
    }
}
