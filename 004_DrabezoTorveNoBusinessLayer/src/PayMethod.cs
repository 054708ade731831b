/*
 * Wraps one stored payment-method row with its options, its picture and the clubs allowed to use
 * it. The picture is read from a cache keyed by the stored hash when possible, or else from the
 * database. UpdateImage keeps the hash in step with the picture bytes. Club membership comes from
 * the shared ConnectedUser.PayClubs list. Every method that changes owner rows sets that list to
 * null.
 */
using Drabezo.TorveNo.DataLayer;
using static Drabezo.TorveNo.DataLayer.DLGeneral;
using Drabezo.TorveNo.DataLayer.DLGeneralTableAdapters;
using Microsoft.Data.SqlClient;
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Drabezo.TorveNo.BusinessLayer
{
    public class PayMethod : BaseImageEntity
    {
        private readonly STPAYRow mRow;

        /// <summary>
        /// Static, so a change applies to every PayMethod at once.
        /// </summary>
        public static ImageFormat ImageFormat = ImageFormat.Png;

        public static int ImageMaxSize = 64;

        public override string ImageHash
        {
            // Used as the cache key; a null hash gives an empty string.
            get { return mRow.Ispicture_hashNull() ? string.Empty : ClubUtilities.RemoveReservedCharacters(mRow.picture_hash); }
        }

        protected override ImageFormat _imageFormat
        {
            get { return ImageFormat; }
        }

        protected override int _imageMaxSize
        {
            get { return ImageMaxSize; }
        }

        public override int Id
        {
            get { return mRow.pay_id; }
        }

        /// <summary>
        /// Stored as an int in terminal_type; the values are not contiguous.
        /// </summary>
        public enum TerminalTypes
        {
            BankTerminal = 0,
            ShopMaster = 5,
            Reservations = 6
        }

        #region constructors

        /// <summary>
        /// Throws BLException with PayIdNotFound when the id has no row.
        /// </summary>
        public PayMethod(ConnectedUser aConnectedUser, int aId)
        {
            ConnectedUser = aConnectedUser;

            using (var adapter = TableAdapters.PayTableAdapter)
            {
                var table = adapter.GetDataById(aId);
                if (table.Rows.Count == 0)
                    throw new BLException(ReturnCodes.PayIdNotFound);
                mRow = (STPAYRow)table.Rows[0];
            }
        }

        public PayMethod(ConnectedUser aConnectedUser, STPAYRow aPayRow)
        {
            ConnectedUser = aConnectedUser;
            mRow = aPayRow;
        }

        #endregion

        /// <summary>
        /// When the base reports an image and the cache holds it under ImageHash, that copy is used
        /// and no database read happens. Otherwise the picture is read from the database and the
        /// hash is repaired or the cache filled.
        /// </summary>
        public override void LoadImage()
        {
            if (HasImage)
            {
                var storedImage = ClubUtilities.GetPictureFromCache(ImageHash, "PayMethod", ImageFormatExtension);
                if (storedImage != null)
                {
                    Image = storedImage;
                    mPictureLoaded = true;
                    ImageChanged = false;
                    return;
                }
            }

            using (var conn = ConnectedUser.GetConnection())
            {
                _picture = DLPayMethods.SelectPicture(conn, Id);

            }
            mPictureLoaded = true;
            // A picture with no stored hash gets one computed and saved. Because the picture is
            // not null, the cache store below then runs under the new hash.
            if (_picture != null && mRow.Ispicture_hashNull())
                UpdateImage();

            // No picture while an image is still reported means UpdateImage clears the stale hash
            // in the row and the database.
            if (_picture == null && HasImage)
                UpdateImage();
            else
                ClubUtilities.StorePictureInCache(ImageHash, "PayMethod", Image, ImageFormat);

            ImageChanged = false;

        }

        /// <summary>
        /// A null picture clears the hash. Otherwise the hash of the picture bytes is stored with
        /// the picture, so a changed picture gets a new cache key.
        /// </summary>
        public override void UpdateImage()
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                if (_picture == null)
                {
                    mRow.Setpicture_hashNull();
                    DLPayMethods.UpdatePicture(conn, _picture, null, Id);
                }
                else
                {
                    mRow.picture_hash = ClubUtilities.Hash(_picture);
                    DLPayMethods.UpdatePicture(conn, _picture, mRow.picture_hash, Id);

                }
            }
        }

        private Image _image16x16;

        /// <summary>
        /// Resized on first use and reused after that; null while there is no Image.
        /// </summary>
        public Image Image16x16
        {
            get
            {
                if (Image == null) return null;
                if (_image16x16 != null) return _image16x16;
                _image16x16 = ClubUtilities.ResizeImage(Image, new Size(16, 16), true);
                return _image16x16;
            }
        }

        public int? SequenceNbr
        {
            get { return mRow.Isseq_nbrNull() ? (int?)null : mRow.seq_nbr; }
            set
            {
                if (value == null)
                    mRow.Setseq_nbrNull();
                else
                    mRow.seq_nbr = value.Value;
            }
        }

        public int SequenceNbrNotNull
        {
            // Falls back to Id times 100, so Id 7 gives 700.
            get { return SequenceNbr ?? Id * 100; }
        }

        public override string Description
        {
            get { return mRow.IsdescriptionNull() ? string.Empty : mRow.description; }
            set { mRow.description = value; }
        }

        public bool IsCoupon
        {
            get { return mRow.is_coupon; }
            set { mRow.is_coupon = value; }
        }

        public bool OpenDrawer
        {
            get { return mRow.open_drawer; }
            set { mRow.open_drawer = value; }
        }

        public bool IsRevenue
        {
            get { return mRow.is_revenue; }
            set { mRow.is_revenue = value; }
        }

        public bool PrintTicket
        {
            get { return mRow.print_ticket; }
            set { mRow.print_ticket = value; }
        }

        public bool UsedInBar
        {
            get { return mRow.pos; }
            set { mRow.pos = value; }
        }

        public bool Immediate
        {
            get { return mRow.immediate; }
            set { mRow.immediate = value; }
        }

        public bool SplitMonths
        {
            get { return mRow.split_months; }
            set { mRow.split_months = value; }
        }

        public bool SendTerminal
        {
            get { return mRow.send_terminal; }
            set { mRow.send_terminal = value; }
        }

        public bool CheckRemainder
        {
            get { return mRow.check_remainder; }
            set { mRow.check_remainder = value; }
        }

        public bool CheckRemaindersFuture
        {
            get { return mRow.check_remainder_future; }
            set { mRow.check_remainder_future = value; }
        }

        public bool AutomaticPayment
        {
            get { return mRow.auto_payment; }
            set { mRow.auto_payment = value; }
        }

        public bool ShowMemberSub
        {
            get { return mRow.show_membersub; }
            set { mRow.show_membersub = value; }
        }

        public bool ShowNote
        {
            get { return mRow.show_note; }
            set { mRow.show_note = value; }
        }

        public bool AskReceived
        {
            get { return mRow.ask_received; }
            set { mRow.ask_received = value; }
        }

        public TerminalTypes TerminalType
        {
            get { return (TerminalTypes)mRow.terminal_type; }
            set { mRow.terminal_type = (int)value; }
        }

        #region methods

        /// <summary>
        /// The picture is written only after it was loaded, so saving a method whose picture was
        /// never read leaves the stored picture alone.
        /// </summary>
        public override ReturnModel Update(string aEmployee = "")
        {
            using (var adapter = new STPAYTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Update(mRow);
                if (mPictureLoaded) UpdateImage();
                return new ReturnModel();
            }
        }
        /// <summary>
        /// Refuses, returning false, while any member subscription refers to this method.
        /// </summary>
        public override bool Delete(string aEmployee = "")
        {
            if (IsInUse())
                return false;

            using (var adapter = new STPAYTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Delete(Id);
                return true;
            }
        }

        public override bool IsInUse()
        {
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                if (Convert.ToInt32(DLMemberSubscriptions.CountPay(conn, Id)) > 0)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// Owner 0 always has access, and a method with no owner rows is open to every club.
        /// Otherwise the pair (Id, ownerId) must exist: a method linked only to clubs 3 and 5 gives
        /// false for club 4.
        /// </summary>
        public bool HasClubAccess(int ownerId)
        {
            if (ownerId == 0)
                return true;
            var pay_exist = false;
            foreach (var owner in ConnectedUser.PayClubs)
            {
                if (owner.pay_id == Id)
                {
                    pay_exist = true;
                    break;
                }
            }
            if (!pay_exist)
                return true;
            if(ConnectedUser.PayClubs.FindBypay_idowner_id(Id, ownerId)== null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Deletes every owner row of this method, then sets the shared PayClubs to null, dropping
        /// that cached list.
        /// </summary>
        public void RemoveAllClubs()
        {
            using (SqlConnection conn = ConnectedUser.GetConnection())
            {
                DLPayMethodOwners.DeleteByPayId(conn, Id);
            }
            ConnectedUser.PayClubs = null;
        }

        /// <summary>
        /// Inserts the pair (Id, aOwnerId) and then sets the shared PayClubs to null.
        /// </summary>
        public void AddClub(int aOwnerId)
        {
            using (var adapter = new STPAYOWNERTableAdapter(ConnectedUser.ConnectionString))
            {
                adapter.Insert(Id, aOwnerId);
                ConnectedUser.PayClubs = null;
            }
              
        }

        private STPAYOWNERDataTable _payownerdata;

        /// <summary>
        /// Built once from the PayClubs rows for this Id, skipping pairs already present.
        /// AcceptChanges marks the copies Unchanged, so the setter's adapter.Update sends only
        /// later edits.
        /// </summary>
        public STPAYOWNERDataTable Clubs
        {
            get
            {
                if (_payownerdata == null)
                {
                    _payownerdata = new STPAYOWNERDataTable();
                    if (ConnectedUser.PayClubs.Count > 0)
                    {
                        lock (_payownerdata)
                        {
                            foreach (var payOwner in ConnectedUser.PayClubs)
                            {
                                if (payOwner.pay_id == Id)
                                {
                                    object[] fieldValues = { payOwner.pay_id, payOwner.owner_id };
                                    if (_payownerdata.Rows.Find(fieldValues) == null)
                                    {
                                        var newOwner = _payownerdata.NewSTPAYOWNERRow();
                                        newOwner.ItemArray = payOwner.ItemArray;
                                        _payownerdata.Rows.Add(newOwner);
                                    }
                                }
                            }
                        }
                        _payownerdata.AcceptChanges();
                    }
                }
                return _payownerdata;
            }
            // Replaces the cached table, saves its changes at once, then sets the shared PayClubs
            // to null.
            set
            {
                _payownerdata = value;
                using (var adapter = new STPAYOWNERTableAdapter(ConnectedUser.ConnectionString))
                {
                    adapter.Update(_payownerdata);
                    ConnectedUser.PayClubs = null;
                }
            }
        }

        #endregion
    }
}
