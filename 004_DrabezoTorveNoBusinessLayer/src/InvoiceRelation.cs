/*
 * Wraps one STINVOICERELATION row as a business object: most properties read and write the typed
 * row, and row changes reach the database only through Update, while IsInUse and Delete query the
 * adapter directly. The club list is built on first use from ConnectedUser.InvoiceRelationClubs,
 * filtered to this relation's id, and kept in mClubs. AddClub, RemoveAllClubs and the Clubs setter
 * write to the database at once and set ConnectedUser.InvoiceRelationClubs to null. HasClubAccess
 * combines the employee's club rights with that list. The reminder configuration skips the row and
 * uses direct SQL on its JSON column, and static helpers query it or run the reminder procedure.
 */
using Drabezo.TorveNo.DataLayer;
using Drabezo.TorveNo.DataLayer.DLPosTableAdapters;
using System;
using static Drabezo.TorveNo.DataLayer.DLPos;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using Newtonsoft.Json.Linq;

// ReSharper disable once CheckNamespace
namespace Drabezo.TorveNo.BusinessLayer
{
    /// <summary>
    /// Represents a Invoice Relation object in the database
    /// </summary>
    public class InvoiceRelation : BusinessObject, IEntity
    {
        #region == Fields ==

        /// <summary>
        /// The typed row behind most properties; readonly, so an instance always wraps the same row
        /// object, though that row's values can change.
        /// </summary>
        private readonly STINVOICERELATIONRow _row;
        /// <summary>
        /// Holds this relation's club rows; it is filled on the first read of Clubs and then reused
        /// until the Clubs setter replaces it.
        /// </summary>
        private STINVOICERELATIONOWNERDataTable mClubs;
        #endregion
        #region == Properties ==

        public int Id
        {
            get { return _row.relation_id; }
        }

        public string CreatedBy
        {
            get { return _row.created_by; }
        }

        public DateTime CreatedOn
        {
            get { return _row.created_on; }
        }

        /// <summary>
        /// The six type flags are independent booleans, so several can be true at once;
        /// IsCreditNoteDossier reads them together.
        /// </summary>
        public bool InvoiceType
        {
            get { return _row.invoice_type; }
            set { _row.invoice_type = value; }
        }

        public bool CreditNoteType
        {
            get { return _row.creditnote_type; }
            set { _row.creditnote_type = value; }
        }

        public bool ProformaType
        {
            get { return _row.proforma_type; }
            set { _row.proforma_type = value; }
        }

        public bool QuoteType
        {
            get { return _row.quote_type; }
            set { _row.quote_type = value; }
        }

        public bool OthersType
        {
            get { return _row.others_type; }
            set { _row.others_type = value; }
        }
        public bool SelfBillingType
        {
            get { return _row.self_billing_type; }
            set { _row.self_billing_type = value; }
        }

        /// <summary>
        /// Runs CountInvoicesUsed on every read, so the answer is never cached; Delete refuses to
        /// remove the relation while this is true.
        /// </summary>
        public bool IsInUse
        {
            get
            {
                using (var ada = TableAdapters.InvoiceRelationTableAdapter)
                {
                    var aantal = ada.CountInvoicesUsed(Id);
                    return aantal > 0;
                }
            }
        }

        #endregion
        #region == Constructors ==

        /// <summary>
        /// Construct an invoice relation for an existing relation in the database.
        /// </summary>
        /// <param name="aConnectedUser"></param>
        /// <param name="aInvoiceRelationId"></param>
        public InvoiceRelation(ConnectedUser aConnectedUser, int aInvoiceRelationId)
        {
            ConnectedUser = aConnectedUser;

            using (STINVOICERELATIONTableAdapter ada = TableAdapters.InvoiceRelationTableAdapter)
            {
                var data = ada.GetDataById(aInvoiceRelationId);
                // An unknown id raises BLException with InvoiceRelationNotFound instead of leaving
                // _row null, so every instance built by id has a row.
                if (data.Rows.Count == 0)
                {
                    throw new BLException(ReturnCodes.InvoiceRelationNotFound);
                }

                _row = (STINVOICERELATIONRow)data.Rows[0];
            }
        }

        /// <summary>
        /// Wraps a row the caller already holds, with no database call; edits through this instance
        /// change that same row object in the caller's table.
        /// </summary>
        public InvoiceRelation(ConnectedUser aConnectedUser, STINVOICERELATIONRow aRow)
        {
            ConnectedUser = aConnectedUser;
            _row = aRow;
        }
        #endregion
        public string Description
        {
            get { return _row.description; }
            set
            {
                _row.description = value;
                
            }
        }

        public Image Logo
        {
            get
            {
                // Each read builds a new Image from a new MemoryStream over the stored bytes; a
                // NULL column gives null.
                return _row.IslogoNull() ? null : System.Drawing.Image.FromStream(new MemoryStream(_row.logo));
            }
            set
            {
                if(value == null)
                {
                    _row.logo = null;
                }
                else
                {
                    using (MemoryStream ms = new MemoryStream())
                    {
                        byte[] imageBytes;
                        // Whatever format the image had, it is saved as BMP, so the column always
                        // holds bitmap bytes. Example: a PNG logo set here reads back as bitmap
                        // data.
                        value.Save(ms, ImageFormat.Bmp);
                        imageBytes = ms.ToArray();
                        _row.logo = imageBytes;
                    }
                }
            }
        }
        public int OwnerId
        {
            get { return _row.owner_id; }
            set { _row.owner_id = value; }
        }

        public string DefaultTemplate
        {
            // A NULL column reads as an empty string, but the setter writes the value as given.
            get { return _row.Isdefault_templateNull() ? string.Empty : _row.default_template; }
            set { _row.default_template = value; }
        }
        public string Templates
        {
            get { return _row.IstemplatesNull() ? string.Empty : _row.templates; }
            set { _row.templates = value; }
        }

        
        public string InvoiceName
        {
            get { return _row.invoice_name; }
            set { _row.invoice_name = value; }
        }

        public string HeaderText
        {
            get { return _row.invoice_header_text; }
            set { _row.invoice_header_text = value; }
        }

        public string FooterText
        {
            get { return _row.invoice_footer_text; }
            set { _row.invoice_footer_text = value; }
        }



        public bool MandatoryStatus
        {
            get { return _row.mand_status; }
            set { _row.mand_status = value; }
        }

        public bool MandatoryMemberId
        {
            get { return _row.mand_member_id; }
            set { _row.mand_member_id = value; }
        }
        public string Note
        {
            // As with DefaultTemplate and Templates, NULL reads as an empty string.
            get { return (_row.IsnoteNull() ? string.Empty : _row.note); }
            set { _row.note = value; }
        }

        public bool Active
        {
            get { return _row.active; }
            set { _row.active = value; }
        }


        /// <summary>
        /// True only when the credit-note flag is set and either no other type flag is set or one
        /// of Description, InvoiceName or DefaultTemplate reads as a credit note per
        /// Invoice.TemplateReadsAsCreditNote. Example: credit-note and invoice flags both on, with
        /// none of the three texts reading as a credit note, gives false.
        /// </summary>
        public bool IsCreditNoteDossier
        {
            get
            {
                if(CreditNoteType)
                {
                    if ((InvoiceType || QuoteType || ProformaType || OthersType || SelfBillingType)
                        && !Invoice.TemplateReadsAsCreditNote(Description)
                        && !Invoice.TemplateReadsAsCreditNote(InvoiceName)
                        && !Invoice.TemplateReadsAsCreditNote(DefaultTemplate))
                    {
                            return false;
                    }
                    else
                        return true;
                }
                
                return false;
            }
        }

		/// <summary>
		/// A credit-note dossier always turns the copied document into CreditNote; any other
		/// relation passes aSourceType through unchanged.
		/// </summary>
		public InvoiceType TypeForCopy(InvoiceType aSourceType)
		{
			if (IsCreditNoteDossier)
				return BusinessLayer.InvoiceType.CreditNote;
			return aSourceType;
		}

        /// <summary>
        /// With an employee, access fails if the employee lacks a positive aOwnerId, or if this
        /// relation has clubs and the employee reaches none of them. After that, a non-positive
        /// aOwnerId or an empty club list passes; otherwise aOwnerId must be one of this relation's
        /// clubs. Example: clubs {3,5}, aOwnerId 4, employee with access to 3 and 4 gives false,
        /// because 4 is not in the list.
        /// </summary>
        public bool HasClubAccess(int aOwnerId, Employee aEmployee)
        {
            // aOwnerId < 0 = invocie relation overview e.g in permissions (we don't know all clubs that can invoice)
            if (aEmployee != null)
            {
                if (aOwnerId > 0 && !aEmployee.HasClubAccess(aOwnerId))
                    return false;

                // currently logged in employee is part of a location that this invoice relation has no access to
                if (Clubs.Count > 0)
                {
                    var isPartOfAvailableClub = false;
                    foreach (var owner in Clubs)
                    {
                        if (aEmployee.HasClubAccess(owner.owner_id))
                        {
                            isPartOfAvailableClub = true;
                            break;
                        }
                    }

                    if (!isPartOfAvailableClub)
                        return false;
                }
            }

            // club settings or NVT
            if (aOwnerId <= 0)
                return true;
            // An empty club list puts no limit on the owner, so any positive aOwnerId passes here.
            if (Clubs.Count == 0)
                return true;

            //invoice relation has no club access to owner_id
            if (Clubs.FindByrelation_idowner_id(Id, aOwnerId) == null)
                return false;

            return true;
        }

        public string InvoiceIdFormat
        {
            get { return (_row.Isinvoice_nbr_formatNull() ? string.Empty : _row.invoice_nbr_format); }
            set { _row.invoice_nbr_format = value; }
        }

        public void RemoveAllClubs()
        {
            using (var conn = ConnectedUser.GetConnection())
            {
                DataLayer.DLInvoiceRelationOwners.DeleteById(conn, Id);
            }

            ConnectedUser.InvoiceRelationClubs = null;
        }

		/// <summary>
		/// Inserts the relation-owner link at once, outside Update, then sets
		/// ConnectedUser.InvoiceRelationClubs to null.
		/// </summary>
		public void AddClub(int aOwnerId)
        {
            using (var ada = TableAdapters.InvoiceRelationOwnerTableAdapter)
            {
                ada.Insert(Id, aOwnerId);
                ConnectedUser.InvoiceRelationClubs = null;
            }
		}

        /// <summary>
        /// The first read copies each row of ConnectedUser.InvoiceRelationClubs whose relation_id
        /// equals Id into a new table by ItemArray, so the shared rows themselves are never added
        /// to it.
        /// </summary>
        public STINVOICERELATIONOWNERDataTable Clubs
		{
            get
            {
                if (mClubs == null)
                {
                    mClubs = new STINVOICERELATIONOWNERDataTable();
                    foreach (var row in ConnectedUser.InvoiceRelationClubs)
                    {
                        if (row.relation_id == Id)
                        {
                            var newest = mClubs.NewSTINVOICERELATIONOWNERRow();
                            newest.ItemArray = row.ItemArray;
                            mClubs.AddSTINVOICERELATIONOWNERRow(newest);
                        }
                    }
                    // Marks the copied rows Unchanged, so a later adapter Update on this table
                    // sends only edits made afterwards instead of inserting rows that already
                    // exist.
                    mClubs.AcceptChanges();
                }

                return mClubs;
            }
		    // Replaces the cached table and at once sends its pending inserts, edits and deletes
		    // through the owner adapter before setting the shared club list to null.
		    set
            {
                mClubs = value;

                using (var ada = TableAdapters.InvoiceRelationOwnerTableAdapter)
                {
                    ada.Update(mClubs);
                    ConnectedUser.InvoiceRelationClubs = null;
                }
            }
		}

        public ReturnModel Update(string aEmployee = "")
        {
            using (var ada = TableAdapters.InvoiceRelationTableAdapter)
            {
                // Writes only this relation's row; clubs and ReminderConfig are saved by their own
                // members.
                ada.Update(_row);
                return new ReturnModel();
            }
        }

        public bool Delete(string aEmployee = "")
        {
            // A relation referenced by any invoice is kept and false is returned; otherwise the
            // row is deleted by Id immediately.
            if (IsInUse)
            {
                return false;
            }
            else
            {
                using (var ada = TableAdapters.InvoiceRelationTableAdapter)
                {
                    ada.Delete(Id);
                    return true;
                }
            }
        }

    #region Dossier payment reminders

        /// <summary>JSON text from Pos.STINVOICERELATION.reminder_config.</summary>
        public string ReminderConfig
        {
            get
            {
                // Reads reminder_config from the table on every get instead of from _row, so it
                // shows the stored value; no matching row or NULL both give an empty string.
                using (var conn = ConnectedUser.GetConnection())
                {
                    using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(
                        "SELECT reminder_config FROM Pos.STINVOICERELATION WHERE relation_id = @id", conn))
                    {
                        cmd.Parameters.AddWithValue("@id", Id);
                        var val = cmd.ExecuteScalar();
                        return val == null || val == DBNull.Value ? string.Empty : Convert.ToString(val);
                    }
                }
            }
            set
            {
                // Writes at once, apart from Update; null, empty or whitespace-only text is stored
                // as NULL. Example: setting "  " makes the next get return an empty string.
                using (var conn = ConnectedUser.GetConnection())
                {
                    using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(
                        "UPDATE Pos.STINVOICERELATION SET reminder_config = @cfg WHERE relation_id = @id", conn))
                    {
                        cmd.Parameters.AddWithValue("@id", Id);
                        cmd.Parameters.AddWithValue("@cfg",
                            string.IsNullOrWhiteSpace(value) ? (object) DBNull.Value : value);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        /// <summary>True if reminders are enabled in the JSON config.</summary>
        public bool RemindersEnabled
        {
            get
            {
                // Each read runs the ReminderConfig query again.
                var cfg = ReminderConfig;
                if (string.IsNullOrWhiteSpace(cfg))
                    return false;
                // Invalid JSON or a root that is not an object makes JObject.Parse throw, which
                // the catch turns into false. Example: {"enabled":true} gives true, while
                // {"enabled":false} or {} gives false.
                try
                {
                    JObject obj = JObject.Parse(cfg);
                    return obj.Value<bool?>("enabled") == true;
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>Relation ids where reminders are switched on.</summary>
        public static System.Collections.Generic.HashSet<int>
            GetRelationIdsWithRemindersOn(ConnectedUser aConnectedUser)
        {
            var set = new System.Collections.Generic.HashSet<int>();
            using (var conn = aConnectedUser.GetConnection())
            {
                // The filter runs in SQL: ISJSON skips configs that are not valid JSON, and
                // JSON_VALUE returns a JSON true at $.enabled as the text 'true'. The HashSet
                // collapses any repeated ids.
                const string sql =
                    "SELECT relation_id FROM Pos.STINVOICERELATION " +
                    "WHERE ISJSON(reminder_config) = 1 " +
                    "AND JSON_VALUE(reminder_config, '$.enabled') = 'true'";
                using (var cmd = new Microsoft.Data.SqlClient.SqlCommand(sql, conn))
                using (var r = cmd.ExecuteReader())
                {
                    while (r.Read())
                        set.Add(r.GetInt32(0));
                }
            }

            return set;
        }

        /// <summary>Test run: number of rows the reminder procedure returns.</summary>
        public static int CountDueReminders(ConnectedUser aConnectedUser)
        {
            using (var conn = aConnectedUser.GetConnection())
            using (var cmd = new Microsoft.Data.SqlClient.SqlCommand("EXEC dbo.sp_invoice_reminders @test = 1", conn))
            {
                // Runs the procedure with @test = 1 and a 120-second timeout; Fill reads the first
                // result set, and the method returns its row count.
                cmd.CommandTimeout = 120;
                using (var da = new Microsoft.Data.SqlClient.SqlDataAdapter(cmd))
                using (var dt = new System.Data.DataTable())
                {
                    da.Fill(dt);
                    return dt.Rows.Count;
                }
            }
        }

        /// <summary>
        /// Live run of the reminder procedure.
        /// Returns the number it reports, or null when it reports none.
        /// </summary>
        public static int? RunReminders(ConnectedUser aConnectedUser)
        {
            using (var conn = aConnectedUser.GetConnection())
            using (var cmd = new Microsoft.Data.SqlClient.SqlCommand("EXEC dbo.sp_invoice_reminders @test = 0", conn))
            {
                // Runs with @test = 0 and a 300-second timeout, reading only the first column of
                // the first row. No rows, NULL, or text that does not parse as an int all give
                // null. Example: a result of "12" returns 12.
                cmd.CommandTimeout = 300;
                object val = cmd.ExecuteScalar();
                if (val == null || val == DBNull.Value)
                    return null;
                int n;
                return int.TryParse(Convert.ToString(val, System.Globalization.CultureInfo.InvariantCulture), out n)
                    ? (int?) n
                    : null;
            }
        }

    #endregion
    }
}
