/*
 * A member search dialog that queries members by a free-text filter and lists the matches in a
 * read-only grid. Rows for members who are currently checked in are highlighted, and the chosen
 * member's id is returned through mMemberId. On load, texts are translated and the select and
 * paging buttons are disabled. Pressing Enter in txtNote or clicking the search button builds a
 * WHERE clause and refills Member.STMEMBER, which the grid shows through STMEMBERBindingSource1.
 * The unbound present column then drives the green row colour. Event handlers are attached inside
 * property setters, so they follow whatever control is assigned to each property.
 */
namespace ClubBarTender
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Data;
    using System.Diagnostics;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using Drabezo.TorveNo.DataLayer;
    using Microsoft.VisualBasic;
    using Microsoft.VisualBasic.CompilerServices;

    /// <summary>
    /// Derives from BasePopForm, which supplies the toolbar, keyboard panel, txtNote and the btnOK,
    /// btnBill and btnRemove buttons that the overridden properties at the end rewire.
    /// </summary>
    [DesignerGenerated]
    public class SearchMember : BasePopForm
    {
        /// <summary>
        /// Owns the binding source, because it was created with this container, so Dispose releases
        /// it together with the form.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Backing field for DataGridView1; that property's setter moves the CellFormatting
        /// subscription whenever this field changes.
        /// </summary>
        [AccessedThroughProperty("DataGridView1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataGridView _DataGridView1;

        /// <summary>
        /// Typed DataSet that each search fills; the grid reads its STMEMBER table through
        /// STMEMBERBindingSource1.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("Member")]
        private DLMember _Member;

        [AccessedThroughProperty("STMEMBERBindingSource1")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private BindingSource _STMEMBERBindingSource1;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblMemberid")]
        private DataGridViewTextBoxColumn _lblMemberid;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lblname2")]
        private DataGridViewTextBoxColumn _lblname2;

        [AccessedThroughProperty("lblfirstname")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataGridViewTextBoxColumn _lblfirstname;

        [AccessedThroughProperty("lblemail")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataGridViewTextBoxColumn _lblemail;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("lbladdress")]
        private DataGridViewTextBoxColumn _lbladdress;

        [AccessedThroughProperty("lblcity")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DataGridViewTextBoxColumn _lblcity;

        /// <summary>
        /// The present column has no DataPropertyName, so it is unbound. BtnSearchID_Click writes 1
        /// or 0 into it, and CellFormatting and RowPostPaint read it back.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        [AccessedThroughProperty("present")]
        private DataGridViewTextBoxColumn _present;

        /// <summary>
        ///     Selected member ID
        /// </summary>
        public int mMemberId;

        private readonly bool mMemberIdFocus = false;

        private readonly bool mResevationsToday = false;

        private readonly bool mAll = false;

        /// <summary>
        /// Load is hooked before InitializeComponent, so SearchMember_Load runs when the form is
        /// first shown.
        /// </summary>
        public SearchMember()
        {
            Load += new EventHandler(SearchMember_Load);
            mMemberIdFocus = false;
            mResevationsToday = false;
            mAll = false;
            InitializeComponent();
        }

        [DebuggerNonUserCode]
        protected override void Dispose(bool disposing)
        {
            try
            {
                // components is null only if InitializeComponent never ran, for example when it
                // threw.
                if (disposing && components != null) components.Dispose();
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Builds the grid inside BeginInit/EndInit. AutoGenerateColumns is false, so only the
        /// seven declared columns appear, each bound to an STMEMBER column by DataPropertyName. The
        /// grid is first added to the form and then to TableLayoutPanel1 at cell (1,1). A control
        /// has one parent, so the second Add moves it into that cell, and Dock Fill stretches it
        /// there.
        /// </summary>
        [DebuggerStepThrough]
        private void InitializeComponent()
        {
            var componentResourceManager = new global::System.ComponentModel.ComponentResourceManager(typeof(SearchMember));
            components = new global::System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle = new global::System.Windows.Forms.DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new global::System.Windows.Forms.DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new global::System.Windows.Forms.DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new global::System.Windows.Forms.DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle5 = new global::System.Windows.Forms.DataGridViewCellStyle();
            STMEMBERBindingSource1 = new global::System.Windows.Forms.BindingSource(components);
            Member = new Drabezo.TorveNo.DataLayer.DLMember();
            DataGridView1 = new global::System.Windows.Forms.DataGridView();
            lblMemberid = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            lblname2 = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            lblfirstname = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            lblemail = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            lbladdress = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            lblcity = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            present = new global::System.Windows.Forms.DataGridViewTextBoxColumn();
            ((global::System.ComponentModel.ISupportInitialize)STMEMBERBindingSource1).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)Member).BeginInit();
            ((global::System.ComponentModel.ISupportInitialize)DataGridView1).BeginInit();
            SuspendLayout();
            STMEMBERBindingSource1.DataMember = "STMEMBER";
            STMEMBERBindingSource1.DataSource = Member;
            Member.DataSetName = "Member";
            Member.SchemaSerializationMode = global::System.Data.SchemaSerializationMode.IncludeSchema;
            DataGridView1.AllowUserToAddRows = false;
            DataGridView1.AllowUserToDeleteRows = false;
            DataGridView1.Anchor = (global::System.Windows.Forms.AnchorStyles)(((global::System.Windows.Forms.AnchorStyles.Top | global::System.Windows.Forms.AnchorStyles.Bottom) | global::System.Windows.Forms.AnchorStyles.Left) | global::System.Windows.Forms.AnchorStyles.Right);
            DataGridView1.AutoGenerateColumns = false;
            DataGridView1.BackgroundColor = global::System.Drawing.Color.White;
            DataGridView1.BorderStyle = global::System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle.BackColor = global::System.Drawing.SystemColors.Control;
            dataGridViewCellStyle.Font = new global::System.Drawing.Font("Segoe UI", 12f);
            dataGridViewCellStyle.ForeColor = global::System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle.WrapMode = global::System.Windows.Forms.DataGridViewTriState.True;
            DataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle;
            DataGridView1.ColumnHeadersHeightSizeMode = global::System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridView1.Columns.AddRange(new global::System.Windows.Forms.DataGridViewColumn[] { lblMemberid, lblname2, lblfirstname, lblemail, lbladdress, lblcity, present });
            DataGridView1.DataSource = STMEMBERBindingSource1;
            dataGridViewCellStyle2.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = global::System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new global::System.Drawing.Font("Segoe UI", 12f);
            dataGridViewCellStyle2.ForeColor = global::System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = global::System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = global::System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = global::System.Windows.Forms.DataGridViewTriState.False;
            DataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            DataGridView1.Location = new global::System.Drawing.Point(16, 404);
            DataGridView1.MultiSelect = false;
            DataGridView1.Name = "DataGridViewSearch";
            DataGridView1.ReadOnly = true;
            DataGridView1.RowTemplate.Height = 32;
            DataGridView1.SelectionMode = global::System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            DataGridView1.Size = new global::System.Drawing.Size(1050, 243);
            DataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            DataGridView1.TabIndex = 28;
            lblMemberid.DataPropertyName = "member_id";
            dataGridViewCellStyle3.Alignment = global::System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            lblMemberid.DefaultCellStyle = dataGridViewCellStyle3;
            lblMemberid.HeaderText = "Klant Nr.";
            lblMemberid.Name = "lblMemberid";
            lblMemberid.ReadOnly = true;
            lblname2.DataPropertyName = "name";
            dataGridViewCellStyle4.Font = new global::System.Drawing.Font("Segoe UI", 8.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
            lblname2.DefaultCellStyle = dataGridViewCellStyle4;
            lblname2.HeaderText = "Naam";
            lblname2.Name = "lblname2";
            lblname2.ReadOnly = true;
            lblname2.Width = 150;
            lblfirstname.DataPropertyName = "surname";
            dataGridViewCellStyle5.Font = new global::System.Drawing.Font("Segoe UI", 8.25f, global::System.Drawing.FontStyle.Bold, global::System.Drawing.GraphicsUnit.Point, 0);
            lblfirstname.DefaultCellStyle = dataGridViewCellStyle5;
            lblfirstname.HeaderText = "Voornaam";
            lblfirstname.Name = "lblfirstname";
            lblfirstname.ReadOnly = true;
            lblfirstname.Width = 150;
            lblemail.DataPropertyName = "email_address";
            lblemail.HeaderText = "Email";
            lblemail.Name = "LBLEMAIL";
            lblemail.ReadOnly = true;
            lblemail.Width = 200;
            lbladdress.DataPropertyName = "street";
            lbladdress.HeaderText = "Adres";
            lbladdress.Name = "lbladdress";
            lbladdress.ReadOnly = true;
            lbladdress.Width = 180;
            lblcity.DataPropertyName = "city";
            lblcity.HeaderText = "Stad";
            lblcity.Name = "lblcity";
            lblcity.ReadOnly = true;
            lblcity.Width = 200;
            present.HeaderText = "present";
            present.Name = "present";
            present.ReadOnly = true;
            present.Visible = false;
            AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
            AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
            BackColor = global::System.Drawing.Color.Gray;
            ClientSize = new global::System.Drawing.Size(1078, 729);
            ControlBox = false;
            Controls.Add(DataGridView1);
            Icon = (global::System.Drawing.Icon)componentResourceManager.GetObject("$this.Icon");
            Location = new global::System.Drawing.Point(0, 0);
            Name = "SearchMember";
            StartPosition = global::System.Windows.Forms.FormStartPosition.CenterScreen;
            Text = "Zoek Klant";
            TableLayoutPanel1.Controls.Add(DataGridView1, 1, 1);
            ((global::System.ComponentModel.ISupportInitialize)STMEMBERBindingSource1).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)Member).EndInit();
            ((global::System.ComponentModel.ISupportInitialize)DataGridView1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// The setter builds a new delegate for the same method and target. Delegates compare equal
        /// that way, so -= removes the handler from the old grid before += attaches it to the new
        /// one.
        /// </summary>
        internal virtual DataGridView DataGridView1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _DataGridView1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                var value2 = new DataGridViewCellFormattingEventHandler(DataGridViewSearch_CellFormatting);
                if (_DataGridView1 != null)
                {
                    _DataGridView1.CellFormatting -= value2;
                }

                _DataGridView1 = value;
                if (_DataGridView1 != null)
                {
                    _DataGridView1.CellFormatting += value2;
                }
            }
        }

        internal virtual DLMember Member
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _Member;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _Member = value;
            }
        }

        internal virtual BindingSource STMEMBERBindingSource1
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _STMEMBERBindingSource1;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _STMEMBERBindingSource1 = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn lblMemberid
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _lblMemberid;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblMemberid = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn lblname2
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _lblname2;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblname2 = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn lblfirstname
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _lblfirstname;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblfirstname = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn lblemail
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _lblemail;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblemail = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn lbladdress
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _lbladdress;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lbladdress = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn lblcity
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _lblcity;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _lblcity = value;
            }
        }

        internal virtual DataGridViewTextBoxColumn present
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            get
            {
                return _present;
            }

            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                _present = value;
            }
        }

        /// <summary>
        /// Runs a search and refreshes the grid, presence flags and button states. If the
        /// connection test fails, it returns at once and leaves the previous results and buttons
        /// untouched.
        /// </summary>
        private void BtnSearchID_Click(object sender, EventArgs e)
        {
            if (!TestConnection.TestSqlConnection()) return;
            if (txtNote.Text != null)
            {
                var dLMemberSearch = new DLMemberSearch(ConnectedUser.ConnectionString);
                string text;
                // When the multi_club_bar parameter equals "0", no owner filter is applied.
                // Otherwise rows are limited to the current club's id. "WHERE 1 = 1" lets the
                // filter below always begin with AND.
                if (Operators.CompareString(ClubBarTender.My.MyProject.Application.GetParameterValue("multi_club_bar"), "0", false) == 0)
                {
                    text = "WHERE 1 = 1 ";
                }
                else
                {
                    text = "WHERE owner = " + ClubBarTender.My.MyProject.Application.Club.Id + " ";
                }

                // A non-empty filter matches any of three cases: "surname name" contains the text,
                // the same pair with accented letters folded to plain ones contains it, or
                // COMPANY_NAME contains it. For example, "Jose" finds surname José through the
                // folded branch. Quotes are doubled, so O'Brien becomes O''Brien inside the
                // literal. An empty filter adds nothing, so every row passing the owner clause is
                // loaded.
                if (txtNote.Text.Length > 0)
                    text = text + " AND ((surname + ' ' + name LIKE '%" + txtNote.Text.Trim().Replace("'", "''") + "%')" +
                           " or (replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(surname,'é','e'),'è','e'),'ë','e'),'ä','a'),'ö','o'),'ü','u'),'ï','i'),'Ü','U'),'Ï','I'),'ñ','n'),'Ñ','N') + ' ' + replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(replace(name,'é','e'),'è','e'),'ë','e'),'ä','a'),'ö','o'),'ü','u'),'ï','i'),'Ü','U'),'Ï','I'),'ñ','n'),'Ñ','N') LIKE '%" + txtNote.Text.Trim().Replace("'", "''") + "%') OR (COMPANY_NAME like '%" + txtNote.Text.Trim().Replace("'", "''") + "%'))";
                // The table goes into a local variable because a ref argument must be a variable,
                // not a property. The rows counted afterwards are read from Member.STMEMBER.
                var memberTable = Member.STMEMBER;
                dLMemberSearch.FillByParms(text, ref memberTable, 0, "", 0, 1);
                // Presence is queried once per grid row, so the check runs only for fewer than 100
                // results. With 100 or more, the present cells stay empty and no row turns green.
                if (Member.STMEMBER.Rows.Count < 100)
                {
                    foreach (DataGridViewRow dataGridViewRow in DataGridView1.Rows)
                    {
                        var memberId = Conversions.ToInteger(dataGridViewRow.Cells[lblMemberid.Name].Value);
                        // A positive count from IsCheckedIn for the current time marks the row as
                        // present with 1; any other result stores 0.
                        if (ConnectedUser.TableAdapters.MemberLogTableAdapter.IsCheckedIn(memberId, DateAndTime.Now, 0) > 0)
                            dataGridViewRow.Cells[present.Name].Value = 1;
                        else
                        {
                            dataGridViewRow.Cells[present.Name].Value = 0;
                        }
                    }
                }

                // Select and both paging buttons are enabled only when at least one row was found.
                btnOK.Enabled = Member.STMEMBER.Rows.Count > 0;
                btnBill.Enabled = Member.STMEMBER.Rows.Count > 0;
                btnRemove.Enabled = Member.STMEMBER.Rows.Count > 0;
            }
        }

        /// <summary>
        /// With no selected row, the method returns and the dialog stays open. Otherwise it takes
        /// the STMEMBER row behind the selected grid row, unwrapping a DataRowView when there is
        /// one. It stores member_id in mMemberId and closes with DialogResult.OK, so the caller
        /// reads mMemberId after the dialog returns.
        /// </summary>
        internal override void btnOK_Click(object sender, EventArgs e)
        {
            if (DataGridView1.SelectedRows == null || DataGridView1.SelectedRows.Count == 0) return;
            DLMember.STMEMBERRow sTMEMBERRow;
            if (!(DataGridView1.SelectedRows[0].DataBoundItem is DataRowView dataRowView))
            {
                sTMEMBERRow = (DLMember.STMEMBERRow)DataGridView1.SelectedRows[0].DataBoundItem;
            }
            else
            {
                sTMEMBERRow = (DLMember.STMEMBERRow)dataRowView.Row;
            }

            mMemberId = sTMEMBERRow.member_id;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Enter in the filter box runs the same search as the button, through PerformClick.
        /// </summary>
        private void txtnote_KeyDown(object sender, KeyEventArgs e)
        {
            var keyCode = e.KeyCode;
            if (keyCode == Keys.Return) BtnSearchID.PerformClick();
        }

        /// <summary>
        /// Header cells have RowIndex -1 and are skipped before any row is indexed.
        /// </summary>
        private void DataGridViewSearch_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex < 0)
            {
                return;
            }

            var dataGridViewCellStyle = new DataGridViewCellStyle();
            // Only a present value of exactly 1 sets a LightGreen background. The style is
            // assigned to the whole row's DefaultCellStyle, so every cell in that row is coloured.
            if (DataGridView1.Rows[e.RowIndex].Cells[present.Name].Value != DBNull.Value &&
                Convert.ToBoolean(Operators.ConditionalCompareObjectEqual(DataGridView1.Rows[e.RowIndex].Cells[present.Name].Value, 1, false)))
            {
                dataGridViewCellStyle.BackColor = Color.LightGreen;
                DataGridView1.Rows[e.RowIndex].DefaultCellStyle = dataGridViewCellStyle;
            }
        }

        /// <summary>
        /// Prepares any grid for numbered row headers: a fixed 48-pixel header width with resizing
        /// disabled, plus a RowPostPaint handler. Each call adds one more handler.
        /// </summary>
        internal void InitDataGridView(DataGridView aDatagridView)
        {
            aDatagridView.AllowUserToResizeRows = false;
            aDatagridView.RowHeadersWidth = 48;
            aDatagridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            aDatagridView.RowPostPaint += (s, e) => DataGridView_RowPostPaint(s, e);
        }

        /// <summary>
        /// Draws the one-based row number into the row header, so row index 0 shows "1". The text
        /// is placed 10 pixels right and 4 down from the row's top-left corner, in the header's
        /// fore colour. Style properties are read from sender through late binding. Present rows
        /// are drawn in bold.
        /// </summary>
        private void DataGridView_RowPostPaint(object sender, DataGridViewRowPostPaintEventArgs e)
        {
            object SolidBrushforecolor = NewLateBinding.LateGet(NewLateBinding.LateGet(sender, null, "RowHeadersDefaultCellStyle", Array.Empty<object>(), null, null, null), null, "ForeColor", Array.Empty<object>(), null, null, null);
            var solidBrush = new SolidBrush(SolidBrushforecolor == null ? default(Color) : (Color)SolidBrushforecolor);
            try
            {
                var font = (Font)NewLateBinding.LateGet(NewLateBinding.LateGet(sender, null, "DefaultCellStyle", Array.Empty<object>(), null, null, null), null, "Font", Array.Empty<object>(), null, null, null);
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(DataGridView1.Rows[e.RowIndex].Cells[present.Name].Value, 1, false)))
                    font = new Font(font.FontFamily, font.Size, FontStyle.Bold);
                e.Graphics.DrawString(checked(e.RowIndex + 1).ToString(), font, solidBrush, checked(e.RowBounds.Location.X + 10), checked(e.RowBounds.Location.Y + 4));
                // Disposes only the bold copy created above; the regular font belongs to the
                // grid's DefaultCellStyle.
                if (Conversions.ToBoolean(Operators.ConditionalCompareObjectEqual(DataGridView1.Rows[e.RowIndex].Cells[present.Name].Value, 1, false))) font.Dispose();

                solidBrush.Dispose();
            }
            finally
            {
                // The finally block releases the brush even if drawing throws.
                if (solidBrush != null) solidBrush.Dispose();
            }
        }

        /// <summary>
        /// Sets up the popup for searching: shows the keyboard panel and translates the labels. It
        /// keeps select and paging disabled until a search finds rows, and uses the up and down
        /// arrow images on btnBill and btnRemove.
        /// </summary>
        private void SearchMember_Load(object sender, EventArgs e)
        {
            KeyBoardPanel.Visible = true;
            KeyboardLabel.Text = Translate("lblfilter");
            ToolStripHeader.Text = Translate("BTNSEARCHUSER");
            ToolStripSeparatorRight1.Visible = true;
            BtnSearchID.Visible = true;
            BtnSearchID.Text = Translate("btnsearch");
            btnOK.Text = Translate("BTNSELECT");
            btnOK.Enabled = false;
            btnBill.Visible = true;
            btnRemove.Visible = true;
            btnBill.Enabled = false;
            btnRemove.Enabled = false;
            btnBill.Image = ClubBarTender.My.Resources.Resources.Arrowhead_Up;
            btnRemove.Image = ClubBarTender.My.Resources.Resources.Arrowhead_Down;
            // Header texts come from Translate, keyed by each column's Name and not its designer
            // HeaderText. Renaming a column therefore changes its key; the email column, for
            // example, uses "LBLEMAIL".
            IEnumerator enumerator = default;
            try
            {
                enumerator = DataGridView1.Columns.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var dataGridViewColumn = (DataGridViewColumn)enumerator.Current;
                    dataGridViewColumn.HeaderText = Translate(dataGridViewColumn.Name);
                }
            }
            finally
            {
                if (enumerator is IDisposable) (enumerator as IDisposable).Dispose();
            }

            ToolStripTextBox1.TextBoxTextAlign = HorizontalAlignment.Left;
            // txtNote receives focus last, so typing starts in the filter box.
            ToolStripTextBox1.Focus();
            txtNote.Focus();
        }

        /// <summary>
        /// Wired to btnRemove, so the down-arrow button pages the grid down.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            ClubBarTender.My.MyProject.Application.PageDown(DataGridView1);
        }

        /// <summary>
        /// Wired to btnBill, so the up-arrow button pages the grid up.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            ClubBarTender.My.MyProject.Application.PageUp(DataGridView1);
        }

        /// <summary>
        /// Each time a button is assigned, Click moves from the old button to the new one, so the
        /// search handler is never attached twice.
        /// </summary>
        internal override ToolStripButton BtnSearchID
        {
            get => base.BtnSearchID;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (base.BtnSearchID != null)
                    base.BtnSearchID.Click -= BtnSearchID_Click;
                base.BtnSearchID = value;
                if (base.BtnSearchID != null)
                    base.BtnSearchID.Click += BtnSearchID_Click;
            }
        }

        /// <summary>
        /// Moves the KeyDown handler to each newly assigned filter box, so Enter keeps triggering
        /// the search.
        /// </summary>
        internal override TextBox txtNote
        {
            get => base.txtNote;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (base.txtNote != null)
                    base.txtNote.KeyDown -= txtnote_KeyDown;
                base.txtNote = value;
                if (base.txtNote != null)
                    base.txtNote.KeyDown += txtnote_KeyDown;
            }
        }

        /// <summary>
        /// btnRemove is used here as the page-down button rather than for removing anything.
        /// </summary>
        internal override ToolStripButton btnRemove
        {
            get => base.btnRemove;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (base.btnRemove != null) base.btnRemove.Click -= btnDown_Click;
                base.btnRemove = value;
                if (base.btnRemove != null) base.btnRemove.Click += btnDown_Click;
            }
        }

        /// <summary>
        /// btnBill is used here as the page-up button, matching the up-arrow image set in
        /// SearchMember_Load.
        /// </summary>
        internal override ToolStripButton btnBill
        {
            get => base.btnBill;
            [MethodImpl(MethodImplOptions.Synchronized)]
            set
            {
                if (base.btnBill != null) base.btnBill.Click -= btnUp_Click;
                base.btnBill = value;
                if (base.btnBill != null) base.btnBill.Click += btnUp_Click;
            }
        }
    }
}
