/*
 * Turns table-item data rows into line objects that can be sorted into line types, and lets one
 * table of a floor plan, with its lines, be edited and saved. PosTableLine.From copies each column
 * of an item row and turns null text columns into empty strings and null numeric columns into
 * null; its static Is… predicates classify a line by its POS source, item id, amount, name,
 * activity id and payment sequence. PosTable wraps one table row in mData and keeps the table's
 * item rows in mDataItems, which is loaded on first use of Items or by RefreshItems. Table
 * properties change only the in-memory row until Update writes it. Item edits such as AddItem,
 * UpdateItemQuantity and DeleteItem go straight to the database and leave the cached rows as they
 * are, so RefreshItems is needed before reading them again.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using Drabezo.TorveNo.DataLayer;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// POS TABLE LINE
    /// </summary>
    public class PosTableLine
    {
        /// <summary>
        /// Key of the line: SetItemPosSource, UpdateItemQuantity, UpdateItemReduction and
        /// DeleteItem address a single line by this number alone.
        /// </summary>
        public int SequenceNo { get; set; }
        public int TableId { get; set; }
        public int ItemId { get; set; }
        public string ItemName { get; set; }
        public int Quantity { get; set; }
        public decimal Amount { get; set; }
        public decimal Vat { get; set; }
        public int RevenueId { get; set; }
        public string Popup { get; set; }
        public string ExtraInfo { get; set; }

        public string PosSource { get; set; }       // 'RESERVATION' marks an activity line

        /// <summary>Discount percentage (0-100) applied to this bill line. Null = no reduction.</summary>
        public decimal? ReductionPerc { get; set; }

        /// <summary>Non-null = this line pays one specific sequence of the member's payment plan.
        /// Null = on-demand line.</summary>
        public int? PaySequenceNo { get; set; }

        /// <summary>Non-null = this line is covered by a bill. Null = not allocated to a bill yet.</summary>
        public int? BillId { get; set; }


        // ── hierarchical lines ──

        /// <summary>Non-null = this line belongs to a composite parent set.
        /// Null = standalone line.</summary>
        public string SetId { get; set; }     // column: set_id

        /// <summary>For activity lines: the activity id this line represents. Null for every other line.</summary>
        public int? CalId { get; set; }

        /// <summary>
        /// DeleteMemberId matches lines on this id to total and remove them.
        /// </summary>
        public int MemberId { get; set; }

        /// <summary>
        /// Null when no employee is linked; DeleteEmpId skips such lines when it totals one
        /// employee's lines.
        /// </summary>
        public int? EmpId { get; set; }

        public int OwnerId { get; set; }

        /// <summary>
        /// SetPrinted marks every line of this table that has a given ticket number.
        /// </summary>
        public int TicketNo { get; set; }

        public string FullName { get; set; }

        public DateTime CreatedOn { get; set; }

        public string CreatedBy { get; set; }


        // ── type detection ──

        /// <summary>POS source of an activity line on the table of a reservation.</summary>
        public const string PosSourceReservation = "RESERVATION";

        /// <summary>POS source of an activity line that has been paid.</summary>
        public const string PosSourceReservationPaid = "RESERVATION_PAID";

        public const string ReservationMemberPrefix = "RES#";

        /// <summary>POS source of an action discount line.</summary>
        public const string PosSourceActionDiscount = "ACTIONCODE";

        /// <summary>
        /// A null PosSource counts as empty, so it never matches; IsPartial and IsPlain both
        /// exclude lines that match here.
        /// </summary>
        public static bool IsActionDiscount(PosTableLine l) => l != null && (l.PosSource ?? string.Empty) == PosSourceActionDiscount;

        /// <summary>
        /// Returns null for a null row. Nullable text columns (popup, extra info, POS source, set
        /// id, full name, created by) become empty strings, and nullable numeric columns become
        /// null, so code that tests SetId for a standalone line sees an empty string here.
        /// </summary>
        public static PosTableLine From(Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMRow r)
        {
            if (r == null)
            {
                return null;
            }

            return new PosTableLine
            {
                SequenceNo = r.sequence_no,
                TableId = r.table_id,
                ItemId = r.item_id,
                ItemName = r.item_name,
                Quantity = r.quantity,
                Amount = r.amount,
                Vat = r.vat,
                RevenueId = r.revenue_id,
                Popup = r.IspopupNull() ? "" : r.popup,
                ExtraInfo = r.Isextra_infoNull() ? "" : r.extra_info,
                PosSource = r.Ispos_sourceNull() ? "" : r.pos_source,
                ReductionPerc = r.Isreduction_percNull() ? (decimal?)null : r.reduction_perc,
                PaySequenceNo = r.Ispay_sequence_noNull() ? (int?)null : r.pay_sequence_no,
                BillId = r.Isbill_idNull() ? (int?)null : r.bill_id,
                SetId = r.Isset_idNull() ? string.Empty : r.set_id,
                CalId = r.Iscal_idNull() ? (int?)null : r.cal_id,
                MemberId = r.member_id,
                EmpId = r.Isemp_idNull() ? (int?)null : r.emp_id,
                OwnerId = r.owner_id,
                TicketNo = r.ticket_no,
                FullName = r.Isfull_nameNull() ? string.Empty : r.full_name,
                CreatedOn = r.created_on,
                CreatedBy = r.Iscreated_byNull() ? string.Empty : r.created_by
            };
        }

        /// <summary>Gift voucher line: item 0 whose name starts with "Cadeaubon".</summary>
        public static bool IsCoupon(PosTableLine l) => l != null && l.ItemId == 0 && (l.ItemName ?? string.Empty).TrimStart().StartsWith("Cadeaubon");

        /// <summary>
        /// Either test is enough: the POS source literal, or extra info that starts with the
        /// prefix. A counter book line has a different source literal, so it matches here only
        /// through its extra info.
        /// </summary>
        public static bool IsUnitouch(PosTableLine l) => l != null && ((l.PosSource ?? string.Empty) == "UNITOUCH" || (l.ExtraInfo ?? string.Empty).StartsWith("UT#"));

        /// <summary>Counter book line, marked by its POS source.</summary>
        public static bool IsUnitouchCounterbook(PosTableLine l) => l != null && (l.PosSource ?? string.Empty) == "UNITOUCHCOUNTERBOOK";

        // ── installment line ("Deelbetaling") ──
        // Identified by item 0 with a negative amount, or by its name.
        public static bool IsPartial(PosTableLine l) => l != null && !IsUnitouchCounterbook(l) && !IsUnitouch(l) && !IsActionDiscount(l) && (l.ItemId == 0 && l.Amount < 0m || (l.ItemName ?? string.Empty).StartsWith("Deelbetaling"));

        /// <summary>Activity line: linked to an activity and marked with <see cref="PosSourceReservation"/>.</summary>
        public static bool IsActivity(PosTableLine l) => l != null && l.CalId.GetValueOrDefault() > 0 && (l.PosSource ?? string.Empty) == PosSourceReservation;

        /// <summary>Activity line that has been paid, marked with <see cref="PosSourceReservationPaid"/>.</summary>
        public static bool IsReservationPaid(PosTableLine l) => l != null && (l.PosSource ?? string.Empty) == PosSourceReservationPaid;

        /// <summary>Subscription line: it pays a sequence of a payment plan.</summary>
        public static bool IsSubscription(PosTableLine l) => l != null && l.PaySequenceNo.GetValueOrDefault() > 0;

        /// <summary>Plain line: none of the other line types.</summary>
        public static bool IsPlain(PosTableLine l) => l != null && !IsUnitouch(l) && !IsUnitouchCounterbook(l) && !IsPartial(l) && !IsCoupon(l) && !IsActivity(l) && !IsReservationPaid(l) && !IsSubscription(l) && !IsActionDiscount(l);

        /// <summary>Amount of the line after its reduction percentage, rounded as money.</summary>
        public decimal NetAmount(ConnectedUser aConnectedUser)
        {
            // A missing, zero or negative percentage returns Amount unrounded, and the user is
            // then never used.
            if (!(this.ReductionPerc.HasValue && this.ReductionPerc.Value > 0))
            {
                return this.Amount;
            }

            // The percentage is capped at 100, so the result never changes sign. Example: Amount
            // 25.00 with ReductionPerc 20 gives 25.00 × 80 / 100 = 20.00, then RoundMoney; a
            // percentage of 150 gives 0.
            return aConnectedUser.RoundMoney(this.Amount * (100m - Math.Min(100m, this.ReductionPerc.Value)) / 100m);
        }
    }

    /// <summary>
    /// POS TABLE
    /// </summary>
    public class PosTable : BaseEntity, IEntity
    {
        /// <summary>
        /// The single table row behind every property; edits stay in memory until Update writes
        /// them.
        /// </summary>
        private readonly Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLERow mData;
        /// <summary>
        /// Cached item rows of this table: null until Items or RefreshItems fills it, or SetItems
        /// puts rows in from outside.
        /// </summary>
        private Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEITEMDataTable mDataItems;

        public Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLERow Data
        {
            get { return mData; }
        }

        public int Id
        {
            get { return mData.table_id; }
        }
        /// <summary>
        /// Edge length of the square box that the Picture setter scales an assigned image into
        /// before it stores the image.
        /// </summary>
        public static int ImageMaxSize = 256;

        public int RoomId
        {
            get
            {
                return mData.room_id;
            }
        }

        /// <summary>
        /// Update checks this before it reads Color, so a null colour column is inserted as 0.
        /// </summary>
        public bool HasColor
        {
            get
            {
                return !mData.IscolorNull();
            }
        }

        /// <summary>
        /// Builds a detached row from a new DataTable and marks the table as new. Nothing reaches
        /// the database until Update inserts it, and Id is not read from the database before then.
        /// </summary>
        public PosTable(ConnectedUser aConnectedUser, string aName, int aRoomId, int aWidth, int aHeight, int aX, int aY, bool aActive = true, int aColor = 0, byte[] aPicture = null)
        {
            this.ConnectedUser = aConnectedUser;
            var lTable = new Drabezo.TorveNo.DataLayer.DLPos.STPOSTABLEDataTable();
            this.mData = lTable.NewSTPOSTABLERow();
            this.mData.table_name = aName;
            this.mData.pos_x = aX;
            this.mData.pos_y = aY;
            this.mData.width = aWidth;
            this.mData.length = aHeight;
            this.mData.active = aActive;
            this.mData.picture = aPicture;
            mData.color = aColor;
            this.mData.room_id = aRoomId;
            this.IsNew = true;
        }

        /// <summary>
        /// Loads the row by id and throws PosTableNotFound when there is none; only the first row
        /// that comes back is kept.
        /// </summary>
        public PosTable(ConnectedUser aConnectedUser, int aTableId)
        {
            this.ConnectedUser = aConnectedUser;
            using (var ta = this.TableAdapters.PosTableTableAdapter)
            {
                var lTable = ta.GetDataById(aTableId);
                if (lTable.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.PosTableNotFound);
                }
                this.mData = (DLPos.STPOSTABLERow)lTable.Rows[0];
            }
        }

        public override bool IsInUse()
        {
            return false;
        }

        /// <summary>
        /// Reading this property can write to the database: a table without a GUID gets a new one,
        /// and Update saves it. On a new table that Update inserts the table with its own fresh
        /// GUID, and the getter returns that one.
        /// </summary>
        public string Guid
        {
            get
            {
                if (mData.IsGuidNull())
                {
                    mData.Guid = System.Guid.NewGuid();
                    this.Update();
                }
                return mData.Guid.ToString();
            }
        }

        /// <summary>
        /// Wraps a row that the caller has already loaded, with no database read.
        /// </summary>
        public PosTable(ConnectedUser aConnectedUser, DLPos.STPOSTABLERow aTablerow)
        {
            this.ConnectedUser = aConnectedUser;
            this.mData = aTablerow;
        }


        public int Width
        {
            get
            {
                return mData.width;
            }
            set
            {
                mData.width = value;
            }
        }

        /// <summary>
        /// Picks the layout that DefaultSeats looks up when Seats is 0.
        /// </summary>
        public int LayoutType
        {
            get { return this.mData.layout_type; }
            set { this.mData.layout_type = value; }
        }

        public int Rotation
        {
            get { return this.mData.rotation; }
            // Keeps the stored angle in 0–359. Example: -90 → (-90 + 360) % 360 = 270; 450 → (90 +
            // 360) % 360 = 90.
            set { this.mData.rotation = ((value % 360) + 360) % 360; }
        }

        public int Seats
        {
            get { return this.mData.seats; }
            // Negative counts are stored as 0, and 0 means "use the layout's chairs" in SeatCount.
            set { this.mData.seats = Math.Max(0, value); }
        }

        public int SeatCount
        {
            get
            {
                // An explicit seat count wins; otherwise the number of chairs of the layout is
                // used.
                if (this.Seats > 0)
                {
                    return this.Seats;
                }
                return DefaultSeats(this.LayoutType);
            }
        }

        public static int DefaultSeats(int aLayoutType)
        {
            var layout = PosTableLayout.Get(aLayoutType);
            // An unknown layout type yields 0 seats.
            return layout != null ? layout.Chairs.Count : 0;
        }

        /// <summary>
        /// Backed by the length column of the row.
        /// </summary>
        public int Height
        {
            get
            {
                return mData.length;
            }
            set
            {
                mData.length = value;
            }
        }

        public int X
        {
            get
            {
                return mData.pos_x;
            }
            set
            {
                mData.pos_x = value;
            }
        }

        public int Y
        {
            get
            {
                return mData.pos_y;
            }
            set
            {
                mData.pos_y = value;
            }
        }

        public override string Description
        {
            get
            {
                // The stored name can carry trailing spaces, which are trimmed on read; the setter
                // cuts new names to 50 characters.
                return this.mData.table_name.Trim();
            }
            set
            {
                this.mData.table_name = BusinessObject.Truncate(value, 50);
            }
        }

        /// <summary>
        /// The first access loads the rows; later reads return the same cached table until
        /// RefreshItems or SetItems replaces it.
        /// </summary>
        public DLPos.STPOSTABLEITEMDataTable Items
        {
            get
            {
                if (this.mDataItems == null)
                {
                    this.RefreshItems();
                }
                return this.mDataItems;
            }
        }

        public bool HasItems
        {
            get
            {
                // Checking this also triggers the first load of the items.
                return this.Items != null && this.Items.Rows.Count > 0;
            }
        }

        /// <summary>
        /// Sums the raw amount column of the cached rows, so line reductions are not applied. The
        /// empty case is handled before Compute, and DBNull from Compute also gives 0.
        /// </summary>
        public decimal Total
        {
            get
            {
                var items = this.Items;
                if (items == null || items.Rows.Count == 0)
                {
                    return 0m;
                }
                var obj = items.Compute("Sum(amount)", string.Empty);
                return (obj != null && obj != DBNull.Value) ? Convert.ToDecimal(obj) : 0m;
            }
        }

        /// <summary>
        /// All POS lines of the table as business objects;
        /// <see cref="Items"/> remains the raw DataTable.
        /// </summary>
        public List<PosTableLine> GetLines()
        {
            // Each call builds a new list from the cached rows; changes to the list are not
            // written back.
            var lst = new List<PosTableLine>();
            var items = this.Items;
            if (items == null)
            {
                return lst;
            }
            foreach (var r in items)
            {
                lst.Add(PosTableLine.From(r));
            }
            return lst;
        }

        /// <summary>
        /// A deleted table is never written. A new table is inserted and then given its database
        /// id; an existing one has its changed columns written through the adapter.
        /// </summary>
        public void Update()
        {
            if (this.IsDeleted)
            {
                return;
            }
            try
            {
                if (IsNew)
                {
                    this.IsNew = false;

                    // Use the values from the Data property
                    string tableName = this.Description;
                    int width = this.Width;
                    int length = this.Height; // Height is mapped to length in the database
                    int posX = this.X;
                    int posY = this.Y;
                    bool active = this.mData.active;
                    int roomId = this.RoomId;
                    // Falls back to 0 when the colour column is null, the same as the Color
                    // getter.
                    int color = this.HasColor ? this.Color : 0;
                    byte[] picture = this.PictureBytes;

                    // The insert always uses this new GUID, which also replaces any GUID put on
                    // the row before.
                    Guid guid = System.Guid.NewGuid();
                    using (var ta = this.TableAdapters.PosTableTableAdapter)
                    {
                        // Insert new record
                        ta.Insert(tableName, width, length, posX, posY, roomId, active, color, picture, this.LayoutType, guid, this.Rotation, this.Seats);

                        // Fetch the new table ID from the database and update the mData object
                        using (var con = this.ConnectedUser.GetConnection())
                        {
                            // The new id comes from the data layer's "last table id" query on a
                            // separate connection, after the insert has finished.
                            this.mData.table_id = DLPosTables.SelectLastTableId(con).Value;
                            this.mData.Guid = guid;
                            // Adding the detached row to its DataTable and accepting changes marks
                            // it Unchanged, so a later adapter Update writes only new edits and
                            // does not insert the row a second time.
                            this.mData.Table.Rows.Add(this.mData);
                            this.mData.AcceptChanges();
                        }
                    }
                }
                else
                {
                    using (var ta = this.TableAdapters.PosTableTableAdapter)
                    {
                        ta.Update(this.mData);
                    }
                }
            }
            catch (Exception ex)
            {
                // The error is logged to the console and rethrown with its original stack.
                Console.WriteLine("An error occurred during update: " + ex.Message);
                throw;
            }
        }


        public override bool Active
        {
            get
            {
                // New (detached) rows read as active whatever value was passed to the constructor,
                // and deleted rows read as active because ADO.NET does not allow reading columns
                // of a deleted row.
                if (this.mData.RowState == DataRowState.Detached || this.mData.RowState == DataRowState.Deleted)
                {
                    return true;
                }
                return this.mData.active;
            }
            set
            {
                // Writing to a deleted row throws instead.
                if (this.mData.RowState != DataRowState.Deleted)
                {
                    mData.active = value;
                }
                else
                {
                    throw new System.InvalidOperationException("Cannot modify the active state of a deleted row.");
                }
            }
        }

        public int Color
        {
            get
            {
                // A null colour column reads as 0.
                if (this.mData.IscolorNull())
                {
                    return 0;
                }
                return this.mData.color;
            }
            set
            {
                this.mData.color = value;
            }
        }

        public byte[] PictureBytes
        {
            get
            {
                // Returns the stored bytes or null; unlike Picture, it does no decoding.
                if (this.mData.IspictureNull())
                {
                    return null;
                }
                return this.mData.picture;
            }
        }

        public Image Picture
        {
            get
            {
                // No stored picture gives null, not an empty image.
                if (this.mData.IspictureNull())
                {
                    return null;
                }
                // The bitmap is copied from a stream that is disposed on return.
                return ClubUtilities.ByteArrayToImage(this.mData.picture);
            }
            set
            {
                if (value == null)
                {
                    // Assigning null clears the column; the change is stored on the next Update.
                    this.mData.SetpictureNull();
                }
                else
                {
                    using (var stream = new MemoryStream())
                    {
                        // The image is scaled to fit ImageMaxSize on both sides and saved in
                        // Member.ImageFormat; the bytes replace the picture column in memory.
                        using (var bitmap = ClubUtilities.ResizeImage(value, new Size(ImageMaxSize, ImageMaxSize), true))
                        {
                            bitmap.Save(stream, Member.ImageFormat);
                        }
                        this.mData.picture = stream.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Ticket number of the following bill; 0 when it cannot be determined.
        /// </summary>
        public int GetNextTicketSequenceNo()
        {
            // Any failure, including a failed conversion of the query result, is swallowed and
            // gives 0. The query takes only a connection, so the number does not depend on this
            // table.
            int next = 0;
            try
            {
                using (var connection = this.ConnectedUser.GetConnection())
                {
                    next = Convert.ToInt32(DLPosTableItems.SelectNextTicketNo(connection));
                }
            }
            catch
            {
            }
            return next;
        }

        /// <summary>
        /// Marks the bill lines of one ticket on this table as printed.
        /// </summary>
        public void SetPrinted(int aTicketNo)
        {
            // Marks the lines of this table, not of other tables, that carry the given ticket
            // number.
            using (var connection = this.ConnectedUser.GetConnection())
            {
                DLPosTableItems.SetPrintedByTicketNo(connection, this.Id, aTicketNo);
            }
        }

        /// <summary>
        /// Inserts one line straight into the database; the cached Items are not updated, so
        /// RefreshItems is needed to see the new line.
        /// </summary>
        public void AddItem(int aItemId, string aItemName, int aQuantity, decimal aAmount, int aMemberId, string aEmpName, decimal aVat, int aRevenueId, string aPopup, string aExtraInfo, int aOwnerId, int? aEmployeeId, int aTicketNo, string aPrinter, decimal? aReductionPerc = null, int? aPaySequenceNo = null, int? aBillId = null, string aPosSource = null, string aSetId = null, int? aCalId = null)
        {
            // Resolve VAT split from the item tariff.
            var posItem = this.ConnectedUser.PosItems.FindById(aItemId);
            // The item's tariff splits the amount across VAT rates; an item that the user's item
            // list cannot find gets the whole amount as one single-rate split.
            var split = posItem?.GetVatSplit(aAmount) ?? PosItem.VatSplit.Single(aAmount);
            using (var ta = this.TableAdapters.PosTableItemTableAdapter)
            {
                ta.InsertItem(this.Id,
                                aItemId,
                                aAmount,
                                aItemName,
                                aQuantity,
                                aMemberId,
                                aEmpName,
                                aVat,
                                aRevenueId,
                                aSetId,
                                aCalId,
                                aPopup,
                                aPrinter,
                                false,
                                false,
                                aTicketNo,
                                aExtraInfo,
                                aReductionPerc,
                                split.Amount1,
                                split.Amount2, split.Vat2,
                                split.Amount3, split.Vat3,
                                null, null,
                                aPaySequenceNo,
                                aPosSource,
                                aOwnerId, aEmployeeId,
                                (string)null,
                                this.Now,
                                aBillId);
            }
        }

        /// <summary>Sets the POS source of one line on this table.</summary>
        public void SetItemPosSource(int aSequenceNo, string aPosSource)
        {
            // The search uses the cached rows, so a sequence number that is not in the cache is
            // ignored without error; only the matching row is written back.
            var row = this.Items.FindBysequence_no(aSequenceNo);
            if (row == null)
            {
                return;
            }
            row.pos_source = aPosSource;
            using (var ta = this.TableAdapters.PosTableItemTableAdapter)
            {
                ta.Update(row);
            }
        }

        /// <summary>
        /// The new amount is stored as the caller gives it and is not worked out from the quantity;
        /// the cache keeps its old values.
        /// </summary>
        public void UpdateItemQuantity(int aSequenceNo, int aQuantity, decimal aAmount)
        {
            using (var connection = this.ConnectedUser.GetConnection())
            {
                DLPosTableItems.UpdateQuantity(connection, aQuantity, aAmount, aSequenceNo);
            }
        }

        /// <summary>
        /// The nullable percentage is passed to the data layer unchanged; the cached row keeps its
        /// old value.
        /// </summary>
        public void UpdateItemReduction(int aSequenceNo, decimal? aReductionPerc)
        {
            using (var connection = this.ConnectedUser.GetConnection())
            {
                DLPosTableItems.UpdateReduction(connection, aReductionPerc, aSequenceNo);
            }
        }

        public void DeleteItems(Employee aEmployee, string aFunction)
        {
            var lstressFunction = aFunction;
            // The function text is cut to 50 characters for the employee history.
            if (aFunction.Length > 50)
            {
                lstressFunction = lstressFunction.Substring(0, 50);
            }

            var total = 0m;
            // The total comes from the cached rows whose table id matches this table, since rows
            // put in through SetItems may belong elsewhere.
            foreach (var item in this.Items)
            {
                if (item.table_id == this.Id)
                {
                    total += item.amount;
                }
            }

            var employeeTable = this.TableAdapters.EmployeeHistoryTableAdapter;
            try
            {
                // The history entry is written first, so when it fails nothing is deleted; after
                // that, every line of the table is removed and the cache is emptied.
                employeeTable.Insert(aEmployee.FullName, lstressFunction, ConnectedUser.RoundMoneyNoRuleCurrency(total), "0", Now);

                using (var connection = this.ConnectedUser.GetConnection())
                {
                    DLPosTableItems.DeleteTable(connection, this.Id);
                }

                this.Items.Clear();
            }
            finally
            {
                // The history adapter is disposed in every case, even when the insert or the
                // delete throws.
                if (employeeTable != null)
                {
                    employeeTable.Dispose();
                }
            }
        }


        /// <summary>
        /// Optionally logs the article under a translated label, then deletes the one line by
        /// sequence number; the cache is not updated.
        /// </summary>
        public void DeleteItem(int aSequenceNo, string aArticle, Employee aEmployee, bool aAddLogging = true)
        {

            if (aAddLogging)
            {
                using (var empTbl = this.TableAdapters.EmployeeHistoryTableAdapter)
                {
                    empTbl.Insert(aEmployee.FullName, Translate("lblTables") + " - " + Translate("lblRemove"), aArticle, "", Now);
                }
            }

            var tableAdapter = this.TableAdapters.PosTableItemTableAdapter;
            try
            {
                tableAdapter.DeleteTableItem(aSequenceNo);
            }
            finally
            {
                if (tableAdapter != null)
                {
                    tableAdapter.Dispose();
                }
            }
        }


        /// <summary>
        /// Removes this table's lines of one employee id and logs their total in the employee history.
        /// </summary>
        public void DeleteEmpId(int aEmployeeId, Employee aEmployee, string aFunction, bool aAddLogging = true)
        {
            var total = 0m;
            foreach (var item in this.Items)
            {
                // Lines without an employee id never match, so they are neither counted nor
                // compared.
                if (!item.Isemp_idNull() && item.emp_id == aEmployeeId)
                {
                    total += item.amount;
                }
            }
            var lstressFunction = aFunction;
            if (aFunction.Length > 50)
            {
                lstressFunction = lstressFunction.Substring(0, 50);
            }
            // Logging is optional, but the lines of this table for that employee are deleted
            // either way.
            if (aAddLogging)
            {
                using (var histTable = this.TableAdapters.EmployeeHistoryTableAdapter)
                {
                    histTable.Insert(aEmployee.FullName, lstressFunction, ConnectedUser.RoundMoneyNoRuleCurrency(total), "0", Now);
                }
            }
            using (var connection = this.ConnectedUser.GetConnection())
            {
                DLPosTableItems.DeleteEmpByTable(connection, aEmployeeId, this.Id);
            }
        }

        /// <summary>
        /// Removes this table's lines of one member and logs their total in the member history.
        /// </summary>
        public void DeleteMemberId(int aMemberId, Employee aEmployee, string aFunction, int aOwnerId)
        {
            // The total covers the cached rows of this member; the function text is passed on at
            // its full length here.
            var total = 0m;
            foreach (var item in this.Items)
            {
                if (item.member_id == aMemberId)
                {
                    total += item.amount;
                }
            }
            var histTable = this.TableAdapters.MemberHistoryTableAdapter;
            try
            {
                // The member history is always written, with the given owner id, and the delete
                // runs only when that insert succeeds.
                histTable.InsertLog(aMemberId, aEmployee.FullName, aFunction, ConnectedUser.RoundMoneyNoRuleCurrency(total), "0", aOwnerId, Now);
                using (var connection = this.ConnectedUser.GetConnection())
                {
                    DLPosTableItems.DeleteMemberIdByTable(connection, aMemberId, this.Id);
                }
            }
            finally
            {
                if (histTable != null)
                {
                    histTable.Dispose();
                }
            }
        }

        /// <summary>
        /// Replaces the cache with a fresh read of this table's lines; earlier references to the
        /// old DataTable keep the old rows.
        /// </summary>
        public void RefreshItems()
        {
            using (var ta = this.TableAdapters.PosTableItemTableAdapter)
            {
                this.mDataItems = ta.GetDataByTable(this.Id);
            }
        }

        /// <summary>Sets the items of the table without reading them from the database.</summary>
        internal void SetItems(DLPos.STPOSTABLEITEMDataTable aItems)
        {
            // Lets a caller put in rows that it already has; later reads of Items use them without
            // going to the database.
            this.mDataItems = aItems;
        }

        /// <summary>
        /// Unlike the parameterless Update, this override checks neither IsNew nor IsDeleted and
        /// never inserts; it only has the adapter write the row's changes.
        /// </summary>
        public override ReturnModel Update(String aEmployee = "")
        {
            using (var ta = this.TableAdapters.PosTableTableAdapter)
            {
                ta.Update(this.mData);
                return new ReturnModel();
            }
        }

        /// <summary>
        /// Deletes the table row through the data layer, then empties the cached items (loading
        /// them first if they were not loaded) and marks the object deleted, so later calls to the
        /// parameterless Update do nothing.
        /// </summary>
        public override bool Delete(String aEmployee = "")
        {
            using (var connection = this.ConnectedUser.GetConnection())
            {
                DLPosTables.DeleteTable(connection, this.Id);
            }
            this.Items.Clear();
            this.IsDeleted = true;
            return true;
        }

        public Image GetQrImage(int aOwnerId, int aPosLayoutId)
        {
            // Turns the booking text of GetQrText into a QR image.
            return ClubUtilities.GetQrImage(GetQrText(aOwnerId, aPosLayoutId));
        }

        public String GetQrText(int aOwnerId, int aPosLayoutId)
        {
            // Builds "{base}/TableBooker/{layout id}/{table GUID}". For layout 3 the text ends
            // with "/TableBooker/3/" and the GUID, and reading Guid here can save a new GUID for
            // the table.
            return String.Format("{0}/TableBooker/{1}/{2}",
                    this.ConnectedUser.GetBaseUrlCore(aOwnerId, true),
                    aPosLayoutId,
                    Guid);
        }
    }
}
