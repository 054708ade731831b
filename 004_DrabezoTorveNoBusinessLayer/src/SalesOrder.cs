/*
 * Wraps one sales order database row: its columns are exposed as properties, and edits are written
 * back through table adapters. Update records changes to amount, member, email, reference, club
 * and status in a history table, and SetStatus logs the status change. An order is either loaded
 * by id or wrapped around a row already in hand. Property setters only change the in-memory row;
 * Update, SetStatus and SetInvoiced are what reach the database. Order lines are read fresh on
 * every access to Lines and are replaced as a whole by UpdateLines. The same order and line data
 * feed a PDF renderer and an HTML confirmation email queued in the user's outbox, both showing the
 * owning club in the footer.
 */
using System;
using System.Collections.Generic;
using Drabezo.TorveNo.BusinessLayer.General.Mail;
using System.ComponentModel;
using Microsoft.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using Newtonsoft.Json.Serialization;
using static Drabezo.TorveNo.BusinessLayer.ReturnModel;

namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Every property reads or writes the wrapped row directly, so an edit is not persisted until
    /// Update, SetStatus or another saving method runs.
    /// </summary>
    public class SalesOrder : BusinessObject
    {
        /// <summary>
        /// The single backing row; readonly, so this instance always refers to the same row object,
        /// while its column values change freely through the setters.
        /// </summary>
        private readonly DataLayer.DLPos.STSALESORDERRow _row;
        /// <summary>
        /// Lazily loaded member, cleared by the MemberId setter so that a changed member id is
        /// reloaded on next access.
        /// </summary>
        private Member mMember;

        public int Id => _row.salesorder_id;
        public string Guid => _row.Guid.ToString();

        /// <summary>
        /// Resolved from the connected user's club list by OwnerId on every access, so it follows a
        /// change to OwnerId at once; the PDF and email footers read it several times.
        /// </summary>
        public Club Owner
        {
            get
            {
                return ConnectedUser.Clubs.FindByClubId(OwnerId);
            }
        }

        #region Constructor

        /// <summary>
        /// Loads the order row by primary key and throws BLException with OrderNotFound when the
        /// query returns no rows, so a constructed instance always has a row.
        /// </summary>
        public SalesOrder(ConnectedUser aConnectedUser, int id)
        {
            ConnectedUser = aConnectedUser;

            using (var da = TableAdapters.SalesOrderTableAdapter)
            {
                var lRows = da.GetData(id);
                if (lRows.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.OrderNotFound);
                }
                _row = lRows[0];
            }
        }

        /// <summary>
        /// Wraps an already loaded row without querying; edits made through this instance change
        /// that same row object, so the caller's table sees them too.
        /// </summary>
        public SalesOrder(ConnectedUser aConnectedUser, DataLayer.DLPos.STSALESORDERRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }

        #endregion

        public string MessageShown = "";

        /// <summary>
        /// Runs an optional per-club database function as a pre-check on this order. The function
        /// name comes from a club parameter; when it is empty or fails the name check, the order
        /// passes. The function is called with the order id. A non-empty scalar result is returned
        /// as the message of a CustomCheckError, while an empty result or any exception yields a
        /// default ReturnModel, the exception being logged first.
        /// </summary>
        public ReturnModel ExecuteCustomFunction(string employee)
        {
            string lFeedback = "";
            var lFunction = GetParameterValue("pre_function_salesorder", OwnerId);
            if (string.IsNullOrEmpty(lFunction))
            {
                return new ReturnModel();
            }
            // Only word characters, dots and square brackets are allowed because the name is
            // pasted into SQL text: "dbo.[check_order]" passes, while "check_order(1)" or anything
            // with a space or semicolon is rejected and treated as no check.
            if (!Regex.IsMatch(lFunction, @"^[\w\.\[\]]+$"))
            {
                return new ReturnModel();
            }
            // For order 42 and function dbo.f this produces "SELECT dbo.f(42)"; Id is an int, so
            // only digits are inserted.
            var lStatement = $"SELECT {lFunction}({Id})";
            try
            {
                using (var lConnection = ConnectedUser.GetConnection())
                using (var lCommand = lConnection.CreateCommand())
                {
                    lCommand.CommandText = lStatement;
                    // A SQL NULL result comes back as DBNull, whose string form is empty, so it
                    // counts as passing.
                    lFeedback = lCommand.ExecuteScalar().ToString();
                    if (lFeedback.Length > 0)
                    {
                        return new ReturnModel(lFeedback, ReturnCodes.CustomCheckError);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged together with the statement text and then swallowed, so a
                // failing function does not block the order.
                InsertLoggingError(ex, true, lStatement, "");
            }

            return new ReturnModel();
        }
        public string CreatedBy
        {
            get => _row.created_by;
            set => _row.created_by = value;
        }

        public int StatusId
        {
            get => _row.order_status_id;
            set => _row.order_status_id = value;
        }

        /// <summary>
        /// Looked up from the status list by StatusId on every read. It is null when no status has
        /// that id, which Delete, SetStatus and both renderers handle with null checks.
        /// </summary>
        public SalesOrderStatus Status
        {
            get => ConnectedUser.SalesOrderStatusses.FindById(StatusId);
            
        }
        /// <summary>
        /// Maps the nullable column to DateTime?. Reading the typed property while the column is
        /// null would throw, hence the Is...Null check. Assigning null calls the Set...Null method
        /// instead of storing a value.
        /// </summary>
        public DateTime? LastStatusChange
        {
            get => _row.Islast_status_changeNull() ? (DateTime?)null : _row.last_status_change;
            set
            {
                if (value.HasValue)
                    _row.last_status_change = value.Value;
                else
                    _row.Setlast_status_changeNull();
            }
        }

        /// <summary>
        /// Same nullable pattern as LastStatusChange; Origin below returns null without a lookup
        /// when this is null.
        /// </summary>
        public int? OriginId
        {
            get => _row.Isorder_origin_idNull() ? (int?)null : _row.order_origin_id;
            set
            {
                if (value.HasValue)
                    _row.order_origin_id = value.Value;
                else
                    _row.Setorder_origin_idNull();
            }
        }
        public SalesOrderOrigin Origin => OriginId == null ? null : ConnectedUser.SalesOrderOrigins.FindById(OriginId.Value);
        /// <summary>
        /// A null column reads back as an empty string, but assigning an empty string stores ""
        /// rather than DBNull, so the column stays non-null from then on; Reference behaves the
        /// same way.
        /// </summary>
        public string Memo
        {
            get => _row.IsmemoNull() ? string.Empty : _row.memo; set => _row.memo = value;
        }
        public string Reference
        {
            get => _row.IsreferenceNull() ? string.Empty : _row.reference; set => _row.reference = value;
        }
        public DateTime CreatedOn
        {
            get => _row.created_on; set => _row.created_on = value;
        }
      
        public DateTime OrderDate
        {
            get => _row.order_date; set => _row.order_date = value;
        }
        public DateTime UpdatedOn
        {
            get => _row.updated_on; set => _row.updated_on = value;
        }
        public int OwnerId
        {
            get => _row.owner_id; set => _row.owner_id = value;
        }

        /// <summary>
        /// Each read runs a new query into a fresh DLPos dataset filled with this order's items.
        /// Repeated reads hit the database again, and edits to a returned table are not seen by the
        /// next read.
        /// </summary>
        public DLPos Lines
        {
            get
            {
                var lResult = new DLPos();
                using (var da = TableAdapters.SalesOrderItemTableAdapter)
                {
                    da.FillById(lResult.STSALESORDERITEM, Id);
                    return lResult;
                }
            }
        }

        /// <summary>
        /// Replaces all stored lines of this order with the rows in aLines. The existing database
        /// rows are deleted first, then every row left in the table is inserted as new. The
        /// caller's row states therefore do not matter, except that Deleted rows are dropped.
        /// </summary>
        public void UpdateLines(DataLayer.DLPos.STSALESORDERITEMDataTable aLines)
        {
            using (var lConnection = ConnectedUser.GetConnection())
            {
                // Deletion must come first; otherwise the inserts below would add to the existing
                // lines instead of replacing them.
                DLSalesOrderItems.DeleteSalesOrder(lConnection, Id);
            }

            // Accepting changes on a Deleted row removes it from the table, so those lines are
            // discarded; iterating from the end keeps the indexes valid while rows disappear.
            for (var i = aLines.Rows.Count - 1; i >= 0; i--)
            {
                var row = aLines[i];
                if (row.RowState == System.Data.DataRowState.Deleted)
                    row.AcceptChanges();
            }
            // Turns every remaining row to Unchanged, the state SetAdded accepts, whatever state
            // the caller left it in.
            aLines.AcceptChanges();
            for (var i = aLines.Rows.Count - 1; i >= 0; i--)
            {
                // Marking every row Added makes the adapter issue an INSERT for each one; a table
                // of three lines with one deleted ends as two inserted rows.
                aLines[i].SetAdded();
            }


            using (var da = TableAdapters.SalesOrderItemTableAdapter)
            {
                da.Update(aLines);
            }
        }

        /// <summary>
        /// Returns the stored address with a fixed set of accented letters mapped to plain ones,
        /// trimmed, then stripped of every character outside codes 33 to 255; a null column gives
        /// an empty string. Example: "Ana Lé" becomes "AnaLe".
        /// </summary>
        public string Email
        {
            get
            {
                var email = _row.IsemailNull() ? string.Empty : _row.email
                    .Replace("é", "e")
                    .Replace("è", "e")
                    .Replace("á", "a")
                    .Replace("à", "a")
                    .Replace("ë", "e")
                    .Replace("ê", "e")
                    .Replace("ù", "u")
                    .Replace("ï", "i")
                    .Replace("ç", "c")
                    .Replace("ö", "o")
                    .Replace("ä", "a")
                    .Replace("ü", "u")
                    .Replace("ô", "o")
                    .Replace("î", "i")
                    .Replace("ñ", "n")
                    .Replace("Ü", "U")
                    .Replace("Ö", "O")
                    .Replace("Ï", "I")
                    .Replace("õ", "o")
                    .Replace("â", "a")
                    .Replace("i̎", "i")
                    .Replace("ñ", "n")
                    .Trim();
                // Keeps only characters with codes from 33 to 255, so spaces, tabs, line breaks,
                // other control characters and anything beyond Latin-1 are removed. The lChar <
                // 256 test runs first, so Convert.ToByte never receives a value that would
                // overflow a byte.
                var lChars = email.ToCharArray();
                email = string.Empty;
                foreach (var lChar in lChars)
                {
                    if (lChar < 256 && Convert.ToByte(lChar) > 32)
                    {
                        email += Convert.ToString(lChar);
                    }
                }
                return email;
            }
            // Applies the same 33 to 255 filter but not the accent mapping, so Latin-1 letters
            // such as é are stored as given and only mapped when read back.
            set
            {
                var lChars = value.ToCharArray();
                value = string.Empty;
                foreach (var lChar in lChars)
                {
                    if (lChar < 256 && Convert.ToByte(lChar) > 32)
                    {
                        value += Convert.ToString(lChar);
                    }
                }
                _row.email = value;
            }
        }

        /// <summary>
        /// Changing the member id drops the cached Member, so the next Member read loads the new
        /// one.
        /// </summary>
        public int MemberId
        {
            get => _row.member_id; set { _row.member_id = value; mMember = null; }
        }

        /// <summary>
        /// Records the invoice on the order. The database update runs through
        /// DLSalesOrders.SetInvoiced with the current time. The in-memory row gets the same
        /// updated_on and invoice id so that later reads agree, but the row itself is not saved
        /// through the adapter.
        /// </summary>
        public void SetInvoiced(int invoiceId, string employee)
        {
            _row.updated_on = Now;
            using (var lConnection = ConnectedUser.GetConnection())
            {
                DLSalesOrders.SetInvoiced(lConnection, invoiceId, Now, Id);
            }
            _row.invoiced_id = invoiceId;
        }

        /// <summary>
        /// Null until SetInvoiced runs, unless the loaded row already carries an invoice id.
        /// </summary>
        public int? InvoicedId => _row.Isinvoiced_idNull() ? (int?)null : _row.invoiced_id;

        /// <summary>
        /// Loaded on first access and reused afterwards; the MemberId setter resets it.
        /// </summary>
        public Member Member => mMember ?? (mMember = new Member(ConnectedUser, MemberId));

        public decimal Amount
        {
            get => _row.total_amount; set => _row.total_amount = value;
        }

        /// <summary>
        /// Changes the status and saves the row at once. If the new status has the current id,
        /// nothing is logged or saved. Otherwise the old and new descriptions are logged (the old
        /// one is empty when the current id matches no status), the timestamps are set and the
        /// whole row is written. Any other unsaved edits on the row are saved with it without being
        /// logged.
        /// </summary>
        public void SetStatus(SalesOrderStatus aStatus, string employee)
        {
            if (aStatus.Id == StatusId)
                return;

            AddLogging(employee, Translate("lblstatus"), Status?.Description ?? "", aStatus.Description);

            _row.order_status_id = aStatus.Id;
            _row.updated_on = Now;
            _row.last_status_change = Now;

            using (var da = TableAdapters.SalesOrderTableAdapter)
            {
                da.Update(_row);
            }
        }

        /// <summary>
        /// Compares the Original version of each tracked column with its current value, logs the
        /// differences to the history table, then stamps updated_on and saves the row. The row must
        /// have an Original version, meaning it was loaded from the database; reading Original on a
        /// newly added row throws.
        /// </summary>
        public void Update(string employee)
        {
            // Only the original amount passes through RoundMoney before the comparison with the
            // current amount.
            var lOldValue = ConnectedUser.RoundMoney(Convert.ToDecimal(_row["total_amount", System.Data.DataRowVersion.Original]));
            if (lOldValue != _row.total_amount)
            {
                AddLogging(employee, Translate("lblamount"), lOldValue.ToString(), Amount.ToString());
            }
            var lMemberId = _row["member_id", System.Data.DataRowVersion.Original];
            if ((int)lMemberId != MemberId)
            {
                AddLogging(employee, Translate("lblmemberid"), lMemberId.ToString(), MemberId.ToString());
            }

            // Three cases: null to set logs an addition, set to null logs a removal, and set to
            // set logs only when the text differs. That last check compares the raw stored
            // original with the cleaned Email getter.
            var lEmailAddress = _row["email", System.Data.DataRowVersion.Original];
            if (lEmailAddress == System.DBNull.Value && _row.IsemailNull() == false)
            {
                AddLogging(employee, Translate("lblemail"), "", Email);
            }
            else if (lEmailAddress != System.DBNull.Value && _row.IsemailNull())
            {
                AddLogging(employee, Translate("lblemail"), lEmailAddress.ToString(), "");
            }
            else if (lEmailAddress != System.DBNull.Value)
            {
                if ((lEmailAddress.ToString() ?? "") != Email)
                {
                    AddLogging(employee, Translate("lblemail"), lEmailAddress.ToString(), Email);
                }
            }
            // A null original reference counts as empty, matching the Reference getter, so a
            // change from null to "" is not logged.
            var lRefOurs = _row["reference", System.Data.DataRowVersion.Original];
            if (lRefOurs == System.DBNull.Value)
            {
                lRefOurs = string.Empty;
            }
            if (lRefOurs.ToString() != Reference)
            {
                AddLogging(employee, Translate("lblrefours"), lRefOurs.ToString(), Reference);
            }

            // An original owner id of 0 or less is shown as "Multi-Club", and a new owner id of 0
            // or less is logged as empty text; ids above zero are shown by the club's description.
            var lOwnerId = ((int)_row["owner_id", System.Data.DataRowVersion.Original]);
            if (lOwnerId != OwnerId)
            {
                var lOldClub = "Multi-Club";
                var lNewClub = "";
                if (lOwnerId > 0)
                {
                    lOldClub = ConnectedUser.Clubs.FindByClubId(lOwnerId).Description;
                }
                if (_row.owner_id > 0)
                {
                    lNewClub = ConnectedUser.Clubs.FindByClubId(OwnerId).Description;
                }
                AddLogging(employee, Translate("lblClub"), lOldClub, lNewClub);
            }

            // Status ids of 0 or less, and ids with no matching status, are logged as empty
            // descriptions because the lookups here are null-safe.
            var lStatusId = ((int)_row["order_status_id", System.Data.DataRowVersion.Original]);
            if (lStatusId != StatusId)
            {
                var lOldStatus = "";
                var lNewStatus = "";
                if (lStatusId > 0)
                {
                    lOldStatus = ConnectedUser.SalesOrderStatusses.FindById(lStatusId)?.Description ?? "";
                }
                if (_row.order_status_id > 0)
                {
                    lNewStatus = ConnectedUser.SalesOrderStatusses.FindById(StatusId)?.Description ?? "";
                }
                AddLogging(employee, Translate("lblStatus"), lOldStatus, lNewStatus);
            }
            // History rows have already been inserted, each through its own adapter call, before
            // this save of the order row.
            _row.updated_on = Now;
            using (var da = TableAdapters.SalesOrderTableAdapter)
            {
                da.Update(_row);
            }
        }

        /// <summary>
        /// Deletes the order row only while the status is initial or cannot be resolved. Any other
        /// status returns a ReturnModel with ReturnCodes.Error and a fixed message, and the
        /// database is left untouched.
        /// </summary>
        public ReturnModel Delete(Employee employee)
        {
            var lFeedback = new ReturnModel();
            if (Status != null && !Status.IsInitial)
            {
                lFeedback.Message = "Kan salesorder in deze status niet meer verwijderen.";
                lFeedback.ReturnCode = ReturnCodes.Error;
                return lFeedback;
            }
            using (var da = TableAdapters.SalesOrderTableAdapter)
            {
                da.Delete(Id);
            }
            return new ReturnModel();
        }

        /// <summary>
        /// Inserts one line directly into the database for this order without touching any Lines
        /// table already read. aTotal defaults to 0 and is stored as given, not computed from price
        /// and quantity.
        /// </summary>
        public void AddOrderItem(int aPosItemId, int aSeqNo, int? aQuantity, decimal? aUnitPrice, string aDescription, int? aReductionPerc, string aShortcode, decimal? aTotal = 0)
        {
            using (var da = TableAdapters.SalesOrderItemTableAdapter)
            {
                da.Insert(Id, aSeqNo, aPosItemId, aDescription, aUnitPrice, aReductionPerc,
                    aTotal, aShortcode, aQuantity);
            }
        }

        /// <summary>
        /// Writes one history row stamped with Now and the current MemberId, so a member change
        /// logged inside Update is filed under the new member id.
        /// </summary>
        public void AddLogging(string aCreatedBy, string type, string oldValue, string newValue)
        {
            using (var da = TableAdapters.SalesOrderHistoryTableAdapter)
            {
                da.Insert(Id, aCreatedBy, type, oldValue, newValue, Now, MemberId);
            }
        }

        #region Email
        /// <summary>
        /// Renders the order as an A4 PDF in memory and returns its bytes. The flowing part holds a
        /// header with the club logo and status title, then customer and order details, then the
        /// line table with a quantity total. The name line, signature line, club footer and
        /// separator are drawn at fixed positions near the bottom of the current page.
        /// </summary>
        public byte[] GetPdf()
        {
            using (var ms = new System.IO.MemoryStream())
            {
                // Margins are 50 points left, right and top and 80 at the bottom. With the A4
                // width of 595 points the usable width is 495, which the fixed blocks below use as
                // TotalWidth.
                var document = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4, 50, 50, 50, 80);
                var writer = iTextSharp.text.pdf.PdfWriter.GetInstance(document, ms);
                document.Open();

                var titleFont = iTextSharp.text.FontFactory.GetFont("Helvetica", 18, iTextSharp.text.Font.BOLD);
                var labelFont = iTextSharp.text.FontFactory.GetFont("Helvetica", 12, iTextSharp.text.Font.BOLD);
               

                // Local helper that builds the grey, bold, borderless column headings of the line
                // table.
                iTextSharp.text.pdf.PdfPCell HeaderCell(string text) =>
                    new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(text, labelFont))
                    {
                        BackgroundColor = new iTextSharp.text.BaseColor(230, 230, 230),
                        HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT,
                        Padding = 6f,
                        BorderWidth = 0f
                    };

                var valueFont = iTextSharp.text.FontFactory.GetFont("Helvetica", 12, iTextSharp.text.Font.NORMAL);

                // ── Header: remove border from the whole bar ──
                var headerTable = new iTextSharp.text.pdf.PdfPTable(2) { WidthPercentage = 100 };
                // Two borderless columns: 15% for the logo and 85% for the right-aligned title. A
                // table row is only emitted once both cells are added, so the else branch adds an
                // empty cell to keep the title in the second column.
                headerTable.SetWidths(new float[] { 15f, 85f });

                if (Owner.Image != null)
                {
                    using (var imgStream = new System.IO.MemoryStream())
                    {
                        // The club image is re-encoded in its own format into bytes that
                        // iTextSharp can load, then scaled to fit inside 50 by 50 points with its
                        // aspect ratio kept.
                        Owner.Image.Save(imgStream, Owner.Image.RawFormat);
                        var logo = iTextSharp.text.Image.GetInstance(imgStream.ToArray());

                        logo.ScaleToFit(50f, 50f); 
                        var logoCell = new iTextSharp.text.pdf.PdfPCell(logo)
                        {                           
                            Border = iTextSharp.text.Rectangle.NO_BORDER,
                            HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT,
                            VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE
                        };
                        headerTable.AddCell(logoCell);
                    }
                }
                else
                {
                    headerTable.AddCell(new iTextSharp.text.pdf.PdfPCell { Border = iTextSharp.text.Rectangle.NO_BORDER });
                }

                // An unknown status gives an empty title.
                var titleCell = new iTextSharp.text.pdf.PdfPCell(
                    new iTextSharp.text.Phrase(Status?.DocumentTitle ?? "", titleFont))
                {
                    Border = iTextSharp.text.Rectangle.NO_BORDER,
                    HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT,
                    VerticalAlignment = iTextSharp.text.Element.ALIGN_MIDDLE
                };
                headerTable.AddCell(titleCell);

                document.Add(headerTable);
                document.Add(new iTextSharp.text.Paragraph("\n"));



                // ── Order info ──
                var orderId = Convert.ToString(Id);
                var orderDate = OrderDate.ToString("dd-MM-yyyy");
                var customerId = MemberId.ToString();
                var customerName = this.Member.FullName;
                var customerAddress = this.Member.FullAddress;
                var orderStatus = ConnectedUser.SalesOrderStatusses.FindById(StatusId)?.Description ?? "";

                // Outer 60/40 table holding two nested tables. On the left, customer labels and
                // values line up in their own 40/60 grid; on the right, the order id, date and
                // status stack right-aligned.
                var infoTable = new iTextSharp.text.pdf.PdfPTable(2) { WidthPercentage = 100 };
                infoTable.SetWidths(new float[] { 60f, 40f });

                // Left column as inner table for tighter control
                var leftInfo = new iTextSharp.text.pdf.PdfPTable(2) { WidthPercentage = 100 };
                leftInfo.SetWidths(new float[] { 40f, 60f });
                leftInfo.AddCell(InfoCell("Customer ID:", labelFont));
                leftInfo.AddCell(InfoCell(customerId, valueFont));
                leftInfo.AddCell(InfoCell("Customer:", labelFont));
                leftInfo.AddCell(InfoCell(customerName, valueFont));
                leftInfo.AddCell(InfoCell("Address:", labelFont));
                leftInfo.AddCell(InfoCell(customerAddress, valueFont));

                // Right column as inner table
                var rightInfo = new iTextSharp.text.pdf.PdfPTable(1) { WidthPercentage = 100 };
                rightInfo.AddCell(InfoCell("Order ID: " + orderId, valueFont, iTextSharp.text.Element.ALIGN_RIGHT));
                rightInfo.AddCell(InfoCell("Date: " + orderDate, valueFont, iTextSharp.text.Element.ALIGN_RIGHT));
                rightInfo.AddCell(InfoCell("Status: " + orderStatus, valueFont, iTextSharp.text.Element.ALIGN_RIGHT));

                var leftCell = new iTextSharp.text.pdf.PdfPCell(leftInfo) { Border = 0 };
                var rightCell = new iTextSharp.text.pdf.PdfPCell(rightInfo) { Border = 0, HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT };

                infoTable.AddCell(leftCell);
                infoTable.AddCell(rightCell);

                document.Add(infoTable);
                document.Add(new iTextSharp.text.Paragraph("\n"));


                // ── Items table ──
                document.Add(new iTextSharp.text.Paragraph("\n"));
                document.Add(new iTextSharp.text.Paragraph("\n"));
                // Three columns at 32%, 53% and 15% of the 495-point width, about 158, 262 and 74
                // points.
                var table = new iTextSharp.text.pdf.PdfPTable(3) { WidthPercentage = 100 };
                table.SetWidths(new float[] { 32f, 53f, 15f });
                table.AddCell(HeaderCell("ShortName"));
                table.AddCell(HeaderCell("Description"));
                table.AddCell(HeaderCell("Quantity"));


                var rowShade = new iTextSharp.text.BaseColor(245, 245, 245); // alternate shade
                bool shade = false;
                var totalQty = 0;

                // Lines runs a fresh query here; the shade flag alternates the rows between white
                // and light grey.
                foreach (DLPos.STSALESORDERITEMRow row in Lines.STSALESORDERITEM)
                {
                    var bg = shade ? rowShade : iTextSharp.text.BaseColor.White;

                    // A null quantity counts as 0, both in its cell and in the total.
                    var qty = row.IsquantityNull() ? 0 : Convert.ToInt32(row.quantity);
                    table.AddCell(new iTextSharp.text.pdf.PdfPCell(
                        new iTextSharp.text.Phrase(!row.IsshortcodeNull() ? row.shortcode : "", valueFont)
                    )
                    { Padding = 10f, BackgroundColor = bg, BorderWidth = 0f });

                    table.AddCell(new iTextSharp.text.pdf.PdfPCell(
                        new iTextSharp.text.Phrase(row.item_description, valueFont)
                    )
                    { Padding = 10f, BackgroundColor = bg, BorderWidth = 0f });



                    table.AddCell(new iTextSharp.text.pdf.PdfPCell(
                        new iTextSharp.text.Phrase(qty.ToString(), valueFont)
                        )
                    { Padding = 10f, HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER, BackgroundColor = bg, BorderWidth = 0f });


                    // Example: quantities 2, null and 3 give a total of 5.
                    totalQty += qty;
                    shade = !shade;
                }

                // The total label spans the first two columns so that the sum sits under the
                // quantity column.
                table.AddCell(new iTextSharp.text.pdf.PdfPCell(
                new iTextSharp.text.Phrase(Translate("lblTotal"), labelFont)
                )
                { Colspan = 2, Padding = 10f, HorizontalAlignment = iTextSharp.text.Element.ALIGN_RIGHT, BackgroundColor = new iTextSharp.text.BaseColor(230, 230, 230), BorderWidth = 0f });

                table.AddCell(new iTextSharp.text.pdf.PdfPCell(
                    new iTextSharp.text.Phrase(totalQty.ToString(), labelFont)
                    )
                { Padding = 10f, HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER, BackgroundColor = new iTextSharp.text.BaseColor(230, 230, 230), BorderWidth = 0f });

                document.Add(table);

                // ── Name field (left aligned) ──
                var nameTable = new iTextSharp.text.pdf.PdfPTable(1) { TotalWidth = document.PageSize.Width - document.LeftMargin - document.RightMargin };
                nameTable.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                nameTable.DefaultCell.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
                nameTable.DefaultCell.PaddingTop = 10f;

                var lineSpaceFont = iTextSharp.text.FontFactory.GetFont("Helvetica", 10, iTextSharp.text.Font.ITALIC, iTextSharp.text.BaseColor.Black);
                nameTable.AddCell(new iTextSharp.text.Phrase("\n\n\n\nName: ____________________", lineSpaceFont));
                // The top of this table is placed at y = 80 + 160 = 240 points from the page
                // bottom, wherever the line table ended; the signature table sits 40 points lower,
                // at 200.
                nameTable.WriteSelectedRows(0, -1, document.LeftMargin, document.BottomMargin + 160f, writer.DirectContent);

                // ── Signature field (left aligned, 40pt below name) ──
                var sigTable = new iTextSharp.text.pdf.PdfPTable(1) { TotalWidth = document.PageSize.Width - document.LeftMargin - document.RightMargin };
                sigTable.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                sigTable.DefaultCell.HorizontalAlignment = iTextSharp.text.Element.ALIGN_LEFT;
                sigTable.DefaultCell.PaddingTop = 10f;

                sigTable.AddCell(new iTextSharp.text.Phrase("\n\n\n\nSignature:", lineSpaceFont));
                 
                sigTable.WriteSelectedRows(0, -1, document.LeftMargin, document.BottomMargin + 120f, writer.DirectContent);
                // ── Delivery address block at bottom of page ──
                var deliveryTable = new iTextSharp.text.pdf.PdfPTable(1) { TotalWidth = document.PageSize.Width - document.LeftMargin - document.RightMargin };
                deliveryTable.DefaultCell.Border = iTextSharp.text.Rectangle.NO_BORDER;
                deliveryTable.DefaultCell.HorizontalAlignment = iTextSharp.text.Element.ALIGN_CENTER;
                deliveryTable.DefaultCell.PaddingTop = 0f;

                var addressFont = iTextSharp.text.FontFactory.GetFont(
                    iTextSharp.text.FontFactory.HELVETICA_BOLD, 10, iTextSharp.text.BaseColor.Black);
                var contactFont = iTextSharp.text.FontFactory.GetFont(
                    iTextSharp.text.FontFactory.HELVETICA, 9, iTextSharp.text.BaseColor.Black);

                // Footer with the club's name and address, then its company profile description
                // followed by the country code joined to the company number; the table's top edge
                // is at the bottom margin, y = 80.
                deliveryTable.AddCell(new iTextSharp.text.Phrase(Owner.Description + " - " + Owner.FullAddress, addressFont));
                deliveryTable.AddCell(new iTextSharp.text.Phrase( 
                     Owner.CompanyProfile.Description + " | " + Owner.CompanyProfile.CountryCode + Owner.CompanyProfile.CompanyNumber, contactFont));

                deliveryTable.WriteSelectedRows(0, -1, document.LeftMargin, document.BottomMargin + 0f, writer.DirectContent);


                // Separator line just above the address block
                float lineY = document.BottomMargin + 20f + 4f; // just above address block
                float lineLeft = document.LeftMargin;
                float lineRight = document.PageSize.Width - document.RightMargin;

                var cb = writer.DirectContent;
                cb.SetColorStroke(new iTextSharp.text.BaseColor(200, 200, 200));
                cb.MoveTo(lineLeft, lineY);
                cb.LineTo(lineRight, lineY);
                cb.Stroke();
                // Closing the document finishes writing the PDF into the stream. ToArray still
                // works on a MemoryStream after it has been closed, so the bytes can be returned.
                document.Close();
                return ms.ToArray();
            }
        }


        /// <summary>
        /// Queues the HTML confirmation for this order in the outbox, addressed to the member's
        /// email address rather than the order's Email column. No attachment is added: the list
        /// passed by reference is null. CC and BCC come from club parameters and are used only when
        /// they contain "@"; otherwise empty strings are passed.
        /// </summary>
        public void SendConfirmation()
        {
            List<EmailAttachment> lAttachments = null;
            var Subject = $"Order Confirmation Received - #{Id}";
            var Body = SalesOrderEmailBody();

            var Cc = string.Empty;
            var Bcc = string.Empty;

            // Each parameter is read twice, once for the "@" test and once for its value.
            if (GetParameterValue("mirorel_confirmation_cc_mail", OwnerId).Contains("@"))
            {
                Cc = GetParameterValue("mirorel_confirmation_cc_mail", OwnerId);
            }
            if (GetParameterValue("mirorel_confirmation_bcc_mail", OwnerId).Contains("@"))
            {
                Bcc = GetParameterValue("mirorel_confirmation_bcc_mail", OwnerId);
            }

            ConnectedUser.OutboxFactory.Add(Subject,
                        Body,
                        Member.EmailAddress,
                        ref lAttachments,
                        ConnectedUser.ComputerName,
                        true,
                        Member.MemberId,
                        OwnerId,
                        null,
                        "",
                        null,
                        null,
                        null,
                        null,
                        Cc,
                        Bcc);
        }

        /// <summary>
        /// Builds the confirmation email as a self-contained HTML page with inline styles. It holds
        /// a header with the title, the customer and order details, a line table, an optional
        /// comments block and a club footer. Text taken from the order, member, status and club is
        /// HTML-encoded before insertion.
        /// </summary>
        public string SalesOrderEmailBody()
        {
   
            string memoSection = string.Empty;
            var registrationsTable = new StringBuilder();

            // Replacing "\r\n" before "\n" matters: "a\r\nb" becomes "a<br>b", while the reverse
            // order would leave "a\r<br>b".
            if (!string.IsNullOrWhiteSpace(Memo))
            {
                // Encode and preserve line breaks
                var memo = System.Net.WebUtility.HtmlEncode(Memo.Trim())
                    .Replace("\r\n", "<br>")
                    .Replace("\n", "<br>");

                memoSection = $@"
                        <h2 style='margin:0 0 12px;font-size:18px;color:#111827;font-weight:900;'>Comments</h2>

                        <table width='100%' cellpadding='0' cellspacing='0' style='border:1px solid #e5e7eb;border-radius:12px;overflow:hidden;margin-bottom:28px;'>
                            <tr>
                                <td style='padding:14px 16px;background:#fbfcfd;font-size:13px;color:#111827;line-height:1.6;'>
                                    {memo}
                                </td>
                            </tr>
                        </table>";
            }



            var statusDescription = System.Net.WebUtility.HtmlEncode(ConnectedUser.SalesOrderStatusses.FindById(StatusId)?.Description ?? "");
            var documentTitle = System.Net.WebUtility.HtmlEncode(Status?.DocumentTitle ?? "");
            // Prices are hidden only when the member's Info24 is exactly "1". The table header
            // adds its two price headings under the same flag, so the header and every row have
            // either five or three columns.
            bool showPrices = Member.Info24 != "1";
      

            // Lines is queried here and again in the loop, two separate database reads; with no
            // lines the table body stays empty.
            if (Lines.STSALESORDERITEM != null && Lines.STSALESORDERITEM.Any())
            {
                var zebra = false;

                foreach (var row in Lines.STSALESORDERITEM)
                {


                    decimal unitPriceVal = row.Isunit_priceNull() ? 0m : row.unit_price;
                    decimal qtyVal = row.IsquantityNull() ? 0m : row.quantity;
                    // The line total is recomputed as unit price times quantity rather than read
                    // from the stored total: 2.50 × 3 = 7.50, and a null price or quantity makes
                    // it 0.
                    decimal lineTotal = unitPriceVal * qtyVal;

                    var rowBg = zebra ? "#f8fafc" : "#ffffff";

                    var priceCells = showPrices ? $@"
                    <td style='padding:12px 14px;border-bottom:1px solid #e5e7eb;font-size:13px;color:#111827;text-align:right;'>
                        {ConnectedUser.RoundMoney(unitPriceVal)}
                    </td>
                    <td style='padding:12px 14px;border-bottom:1px solid #e5e7eb;font-size:13px;color:#111827;text-align:right;font-weight:800;'>
                        {ConnectedUser.RoundMoney(lineTotal)}
                    </td>" : "";

                    // The quantity cell uses Convert.ToInt16, which rounds halves to the even
                    // number (2.5 shows as 2) and throws above 32767. The coloured dot comes from
                    // GetFlavourColor on the description.
                    registrationsTable.Append($@"
                <tr style='background:{rowBg};'>
                    <td style='padding:12px 14px;border-bottom:1px solid #e5e7eb;font-size:13px;color:#111827;'>
                        {System.Net.WebUtility.HtmlEncode(row.IsshortcodeNull() ? "" : row.shortcode)}
                    </td>
                    <td style='padding:12px 14px;border-bottom:1px solid #e5e7eb;font-size:13px;color:#111827;font-weight:600;'>
                        <span style='display:inline-block;width:10px;height:10px;border-radius:50%;background:{GetFlavourColor(row.item_description)};margin-right:8px;'></span>
                        {System.Net.WebUtility.HtmlEncode(row.item_description)}
                    </td>
                    <td style='padding:12px 14px;border-bottom:1px solid #e5e7eb;font-size:13px;color:#111827;text-align:center;'>
                        {Convert.ToInt16(qtyVal)}
                    </td>{priceCells}
                </tr>");

                    zebra = !zebra;
                }
            }

            return $@"
            <!DOCTYPE html>
            <html lang='en'>
            <head>
                <meta charset='UTF-8'>
                <meta name='viewport' content='width=device-width, initial-scale=1.0'>
                <title>{documentTitle}</title>
            </head>

            <body style='margin:0;padding:0;background:#eef2f7;font-family:Arial,Helvetica,sans-serif;color:#111827;'>

            <table width='100%' cellpadding='0' cellspacing='0' style='background:#eef2f7;padding:32px 12px;'>
            <tr>
            <td align='center'>

            <table width='100%' cellpadding='0' cellspacing='0' style='max-width:780px;background:#ffffff;border-radius:18px;overflow:hidden;border:1px solid #e5e7eb;box-shadow:0 12px 34px rgba(15,23,42,.10);'>

                <tr>
                    <td style='padding:24px 30px;background:#ffffff;'>
                        <table width='100%' cellpadding='0' cellspacing='0'>
                            <tr>
                                <td style='font-size:20px;color:#111827;font-weight:900;'>
                                    <img src=""https://www.mirorel.example/uploads/mirorel_logo.png"" alt=""Mirorel"" width=""220"" height=""50"" style=""display:block;border:0;"">
                                </td>
                                <td align='right' style='font-size:22px;color:#020202;font-weight:900;'>
                                    {documentTitle}
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>

                <tr>
                    <td style='padding:10px 30px;'>
                        <table width='100%' cellpadding='0' cellspacing='0'>
                            <tr>                               
                                <td style='font-size:13px;color:#6b7280;line-height:1.7;'>
                                    <strong style='color:#111827;'>Customer Id:</strong> {MemberId}<br>
                                     <strong style='color:#111827;'>Customer:</strong> {System.Net.WebUtility.HtmlEncode(this.Member.FullName)}<br>
                                     <strong style='color:#111827;'>Address:</strong> {System.Net.WebUtility.HtmlEncode(this.Member.FullAddress)}<br>
                                </td>
                                 <td align='right' style='font-size:13px;color:#6b7280;line-height:1.7;'>
                                    <strong style='color:#111827;'>Order ID:</strong> #{Id}<br>
                                    <strong style='color:#111827;'>Date:</strong> {OrderDate.ToString("dd-MM-yyyy")}<br>
                                    <strong style='color:#111827;'>Status:</strong> {statusDescription}
                                </td>
                            </tr>
                        </table>
                    </td>
                </tr>

                <tr>
                    <td style='padding:18px 30px 28px;'>

                        
                        <h2 style='margin:0 0 12px;font-size:18px;color:#111827;font-weight:900;'>Product Details</h2>

                        <table width='100%' cellpadding='0' cellspacing='0' style='border:1px solid #e5e7eb;border-radius:12px;overflow:hidden;margin-bottom:28px;'>
                            <thead>
                                <tr>
                                    <th style='padding:12px 14px;background:#e5e7eb;text-align:left;font-size:12px;color:#111827;'>ShortName</th>
                                    <th style='padding:12px 14px;background:#e5e7eb;text-align:left;font-size:12px;color:#111827;'>Description</th>
                                    <th style='padding:12px 14px;background:#e5e7eb;text-align:center;font-size:12px;color:#111827;'>Qty</th>
                                    {(showPrices ? "<th style='padding:12px 14px;background:#e5e7eb;text-align:right;font-size:12px;color:#111827;'>Unit Price</th>\r\n                                    <th style='padding:12px 14px;background:#e5e7eb;text-align:right;font-size:12px;color:#111827;'>Total</th>" : "")}
                                </tr>
                            </thead>
                            <tbody>
                                {registrationsTable}
                            </tbody>
                        </table>
{memoSection}
                    </td>
                </tr>

                <tr>
                    <td style='padding:18px 30px;background:#f8fafc;border-top:1px solid #e5e7eb;text-align:center;'>
                        <div style='font-size:12px;color:#111827;font-weight:800;margin-bottom:4px;'>
                            {System.Net.WebUtility.HtmlEncode(Owner.Description)} - {System.Net.WebUtility.HtmlEncode(Owner.FullAddress)}
                        </div>
                        <div style='font-size:11px;color:#6b7280;'>
                            {System.Net.WebUtility.HtmlEncode(Owner.CompanyProfile.Description)} | {System.Net.WebUtility.HtmlEncode(Owner.CompanyProfile.CountryCode + Owner.CompanyProfile.CompanyNumber)}
                        </div>
                        <div style='font-size:11px;color:#9ca3af;margin-top:10px;'>
                            This is an automated order email from Mirorel.
                        </div>
                    </td>
                </tr>

            </table>

            </td>
            </tr>
            </table>

            </body>
            </html>";
        }

        /// <summary>
        /// Picks a dot colour from keywords, in several languages, in the product description. The
        /// text is lowercased and stripped of accents, and the lists are checked in a fixed order,
        /// so the first match wins. For example, "Pêche Tropical" becomes "peche tropical" and hits
        /// the peach list before tropical. No match, or a null title, gives the grey default.
        /// </summary>
        private static string GetFlavourColor(string title)
        {
            var lName = StripAccents((title ?? "").ToLowerInvariant());

            if (new[] { "lemon", "citroen", "citron", "zitrone" }.Any(w => lName.Contains(w))) return "#f5d547";
            if (new[] { "cactus", "kaktus" }.Any(w => lName.Contains(w))) return "#91ab76";
            if (new[] { "apple", "appel", "pomme", "apfel" }.Any(w => lName.Contains(w))) return "#ef5b57";
            if (new[] { "blueberry", "blauwe", "myrtille", "blaubeere" }.Any(w => lName.Contains(w))) return "#8149f8";
            if (new[] { "watermelon", "watermeloen", "pasteque", "wassermelone" }.Any(w => lName.Contains(w))) return "#e4576b";
            if (new[] { "peach", "perzik", "peche", "pfirsich" }.Any(w => lName.Contains(w))) return "#ffb07c";
            if (new[] { "tropical", "tropisch" }.Any(w => lName.Contains(w))) return "#f5a623";
            if (new[] { "caffein", "cafein", "koffein" }.Any(w => lName.Contains(w))) return "#6f4e37";
            if (new[] { "carbs", "koolhydraten", "glucides", "kohlenhydrate" }.Any(w => lName.Contains(w))) return "#1f2937";

            return "#9ca3af";
        }
        /// <summary>
        /// Removes diacritics. FormD splits é into e plus a combining accent, the accent characters
        /// (category NonSpacingMark) are dropped, and FormC recomposes what remains, so "pêche"
        /// becomes "peche". Letters without a decomposition, such as ø, are kept.
        /// </summary>
        private static string StripAccents(string aText)
        {
            var lNormalized = aText.Normalize(System.Text.NormalizationForm.FormD);
            var lBuilder = new System.Text.StringBuilder(lNormalized.Length);

            foreach (var c in lNormalized)
            {
                if (System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c)
                    != System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    lBuilder.Append(c);
                }
            }

            return lBuilder.ToString().Normalize(System.Text.NormalizationForm.FormC);
        }

        /// <summary>
        /// Borderless cell with 3-point padding used in the order info grids; alignment defaults to
        /// left, and the right-hand column passes ALIGN_RIGHT.
        /// </summary>
        internal static iTextSharp.text.pdf.PdfPCell InfoCell(string text, iTextSharp.text.Font font, int align = iTextSharp.text.Element.ALIGN_LEFT) =>
                   new iTextSharp.text.pdf.PdfPCell(new iTextSharp.text.Phrase(text, font))
                   {
                       Border = 0,
                       Padding = 3f,
                       HorizontalAlignment = align
                   };
        #endregion
    }
}
