namespace Drabezo.TorveNo.DataLayer {
    public partial class DLMember {
        public partial class STMEMBERSETWAITRow : System.Data.DataRow {
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int popup_id {
                get {
                    try {
                        return (int)this[this.tableSTMEMBERSETWAIT.popup_idColumn];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'popup_id' in table 'STMEMBERSETWAIT' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTMEMBERSETWAIT.popup_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DLMember.STMEMBERRow STMEMBERRow {
                get {
                    return (DLMember.STMEMBERRow)this.GetParentRow(this.Table.ParentRelations["STMEMBERSETWAIT$STMEMBER"]);
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["STMEMBERSETWAIT$STMEMBER"]);
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isbooked_onNull() {
                return this.IsNull(this.tableSTMEMBERSETWAIT.booked_onColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setbooked_onNull() {
                this[this.tableSTMEMBERSETWAIT.booked_onColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool IsnameNull() {
                return this.IsNull(this.tableSTMEMBERSETWAIT.nameColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void SetnameNull() {
                this[this.tableSTMEMBERSETWAIT.nameColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ispopup_answerNull() {
                return this.IsNull(this.tableSTMEMBERSETWAIT.popup_answerColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setpopup_answerNull() {
                this[this.tableSTMEMBERSETWAIT.popup_answerColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Ispopup_idNull() {
                return this.IsNull(this.tableSTMEMBERSETWAIT.popup_idColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setpopup_idNull() {
                this[this.tableSTMEMBERSETWAIT.popup_idColumn] = System.Convert.DBNull;
            }
        }

        public partial class STINFOFIELDSRow : System.Data.DataRow {
            private DLMember.STINFOFIELDSDataTable tableSTINFOFIELDS;
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STINFOFIELDSRow(System.Data.DataRowBuilder rb) : base(rb) {
                this.tableSTINFOFIELDS = (DLMember.STINFOFIELDSDataTable)this.Table;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description {
                get {
                    return (string)this[this.tableSTINFOFIELDS.descriptionColumn];
                }
                set {
                    this[this.tableSTINFOFIELDS.descriptionColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int info_field_id {
                get {
                    return (int)this[this.tableSTINFOFIELDS.info_field_idColumn];
                }
                set {
                    this[this.tableSTINFOFIELDS.info_field_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool active {
                get {
                    return (bool)this[this.tableSTINFOFIELDS.activeColumn];
                }
                set {
                    this[this.tableSTINFOFIELDS.activeColumn] = value;
                }
            }
        }

        public partial class STSTATUSRow : System.Data.DataRow {
            private DLMember.STSTATUSDataTable tableSTSTATUS;
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSTATUSRow(System.Data.DataRowBuilder rb) : base(rb) {
                this.tableSTSTATUS = (DLMember.STSTATUSDataTable)this.Table;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int status_id {
                get {
                    return (int)this[this.tableSTSTATUS.status_idColumn];
                }
                set {
                    this[this.tableSTSTATUS.status_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string status_name {
                get {
                    return (string)this[this.tableSTSTATUS.status_nameColumn];
                }
                set {
                    this[this.tableSTSTATUS.status_nameColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    return (int)this[this.tableSTSTATUS.owner_idColumn];
                }
                set {
                    this[this.tableSTSTATUS.owner_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool active {
                get {
                    return (bool)this[this.tableSTSTATUS.activeColumn];
                }
                set {
                    this[this.tableSTSTATUS.activeColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DLMember.STSUBSTATUSRow[] GetSTSUBSTATUSRows() {
                if (this.Table.ChildRelations["FK_STSUB_STSUBSTATUS_STATUS"] == null) {
                    return new DLMember.STSUBSTATUSRow[0];
                }
                return (DLMember.STSUBSTATUSRow[])this.GetChildRows(this.Table.ChildRelations["FK_STSUB_STSUBSTATUS_STATUS"]);
            }
        }

        public partial class STSUBSTATUSRow : System.Data.DataRow {
            private DLMember.STSUBSTATUSDataTable tableSTSUBSTATUS;
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STSUBSTATUSRow(System.Data.DataRowBuilder rb) : base(rb) {
                this.tableSTSUBSTATUS = (DLMember.STSUBSTATUSDataTable)this.Table;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int sub_id {
                get {
                    return (int)this[this.tableSTSUBSTATUS.sub_idColumn];
                }
                set {
                    this[this.tableSTSUBSTATUS.sub_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int status_id {
                get {
                    return (int)this[this.tableSTSUBSTATUS.status_idColumn];
                }
                set {
                    this[this.tableSTSUBSTATUS.status_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal reduction_perc {
                get {
                    try {
                        return (decimal)this[this.tableSTSUBSTATUS.reduction_percColumn];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'reduction_perc' in table 'STSUBSTATUS' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSUBSTATUS.reduction_percColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal reduction_amount {
                get {
                    try {
                        return (decimal)this[this.tableSTSUBSTATUS.reduction_amountColumn];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'reduction_amount' in table 'STSUBSTATUS' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTSUBSTATUS.reduction_amountColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DLMember.STSUBRow STSUBRow {
                get {
                    return (DLMember.STSUBRow)this.GetParentRow(this.Table.ParentRelations["FK_STSUB_STSUBSTATUS"]);
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STSUB_STSUBSTATUS"]);
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DLMember.STSTATUSRow STSTATUSRow {
                get {
                    return (DLMember.STSTATUSRow)this.GetParentRow(this.Table.ParentRelations["FK_STSUB_STSUBSTATUS_STATUS"]);
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STSUB_STSUBSTATUS_STATUS"]);
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isreduction_percNull() {
                return this.IsNull(this.tableSTSUBSTATUS.reduction_percColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setreduction_percNull() {
                this[this.tableSTSUBSTATUS.reduction_percColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isreduction_amountNull() {
                return this.IsNull(this.tableSTSUBSTATUS.reduction_amountColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setreduction_amountNull() {
                this[this.tableSTSUBSTATUS.reduction_amountColumn] = System.Convert.DBNull;
            }
        }

        public partial class STMEMBERLINKRow : System.Data.DataRow {
            private DLMember.STMEMBERLINKDataTable tableSTMEMBERLINK;
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STMEMBERLINKRow(System.Data.DataRowBuilder rb) : base(rb) {
                this.tableSTMEMBERLINK = (DLMember.STMEMBERLINKDataTable)this.Table;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int member_id {
                get {
                    return (int)this[this.tableSTMEMBERLINK.member_idColumn];
                }
                set {
                    this[this.tableSTMEMBERLINK.member_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int linked_member_id {
                get {
                    return (int)this[this.tableSTMEMBERLINK.linked_member_idColumn];
                }
                set {
                    this[this.tableSTMEMBERLINK.linked_member_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string note {
                get {
                    return (string)this[this.tableSTMEMBERLINK.noteColumn];
                }
                set {
                    this[this.tableSTMEMBERLINK.noteColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    return (System.DateTime)this[this.tableSTMEMBERLINK.created_onColumn];
                }
                set {
                    this[this.tableSTMEMBERLINK.created_onColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string created_by {
                get {
                    return (string)this[this.tableSTMEMBERLINK.created_byColumn];
                }
                set {
                    this[this.tableSTMEMBERLINK.created_byColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool reduction {
                get {
                    return (bool)this[this.tableSTMEMBERLINK.reductionColumn];
                }
                set {
                    this[this.tableSTMEMBERLINK.reductionColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DLMember.STMEMBERRow STMEMBERRowByFK_STMEMBERLINK_STMEMBER {
                get {
                    return (DLMember.STMEMBERRow)this.GetParentRow(this.Table.ParentRelations["FK_STMEMBERLINK_STMEMBER"]);
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STMEMBERLINK_STMEMBER"]);
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DLMember.STMEMBERRow STMEMBERRowByFK_STMEMBERLINK_STMEMBER_LINK {
                get {
                    return (DLMember.STMEMBERRow)this.GetParentRow(this.Table.ParentRelations["FK_STMEMBERLINK_STMEMBER_LINK"]);
                }
                set {
                    this.SetParentRow(value, this.Table.ParentRelations["FK_STMEMBERLINK_STMEMBER_LINK"]);
                }
            }
        }

        public partial class STBANKBATCHRow : System.Data.DataRow {
            private DLMember.STBANKBATCHDataTable tableSTBANKBATCH;
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STBANKBATCHRow(System.Data.DataRowBuilder rb) : base(rb) {
                this.tableSTBANKBATCH = (DLMember.STBANKBATCHDataTable)this.Table;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int batch_id {
                get {
                    return (int)this[this.tableSTBANKBATCH.batch_idColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.batch_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string batch_name {
                get {
                    try {
                        return (string)this[this.tableSTBANKBATCH.batch_nameColumn];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'batch_name' in table 'STBANKBATCH' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTBANKBATCH.batch_nameColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string incasso_nbr {
                get {
                    try {
                        return (string)this[this.tableSTBANKBATCH.incasso_nbrColumn];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'incasso_nbr' in table 'STBANKBATCH' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTBANKBATCH.incasso_nbrColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string fin_code {
                get {
                    try {
                        return (string)this[this.tableSTBANKBATCH.fin_codeColumn];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'fin_code' in table 'STBANKBATCH' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTBANKBATCH.fin_codeColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string vat_nbr {
                get {
                    try {
                        return (string)this[this.tableSTBANKBATCH.vat_nbrColumn];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'vat_nbr' in table 'STBANKBATCH' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTBANKBATCH.vat_nbrColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime created_on {
                get {
                    return (System.DateTime)this[this.tableSTBANKBATCH.created_onColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.created_onColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime executed_on {
                get {
                    return (System.DateTime)this[this.tableSTBANKBATCH.executed_onColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.executed_onColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string created_by {
                get {
                    return (string)this[this.tableSTBANKBATCH.created_byColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.created_byColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public decimal total_amount {
                get {
                    return (decimal)this[this.tableSTBANKBATCH.total_amountColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.total_amountColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int owner_id {
                get {
                    return (int)this[this.tableSTBANKBATCH.owner_idColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.owner_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int batch_type {
                get {
                    return (int)this[this.tableSTBANKBATCH.batch_typeColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.batch_typeColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string status {
                get {
                    return (string)this[this.tableSTBANKBATCH.statusColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.statusColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public System.DateTime last_status_change {
                get {
                    try {
                        return (System.DateTime)this[this.tableSTBANKBATCH.last_status_changeColumn];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'last_status_change' in table 'STBANKBATCH' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTBANKBATCH.last_status_changeColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int tx_count {
                get {
                    return (int)this[this.tableSTBANKBATCH.tx_countColumn];
                }
                set {
                    this[this.tableSTBANKBATCH.tx_countColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isbatch_nameNull() {
                return this.IsNull(this.tableSTBANKBATCH.batch_nameColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setbatch_nameNull() {
                this[this.tableSTBANKBATCH.batch_nameColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isincasso_nbrNull() {
                return this.IsNull(this.tableSTBANKBATCH.incasso_nbrColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setincasso_nbrNull() {
                this[this.tableSTBANKBATCH.incasso_nbrColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isfin_codeNull() {
                return this.IsNull(this.tableSTBANKBATCH.fin_codeColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setfin_codeNull() {
                this[this.tableSTBANKBATCH.fin_codeColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Isvat_nbrNull() {
                return this.IsNull(this.tableSTBANKBATCH.vat_nbrColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setvat_nbrNull() {
                this[this.tableSTBANKBATCH.vat_nbrColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public bool Islast_status_changeNull() {
                return this.IsNull(this.tableSTBANKBATCH.last_status_changeColumn);
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public void Setlast_status_changeNull() {
                this[this.tableSTBANKBATCH.last_status_changeColumn] = System.Convert.DBNull;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public DLMember.STBANKBATCHLINERow[] GetSTBANKBATCHLINERows() {
                if (this.Table.ChildRelations["PK_STBANKBATCH_STBANKBATCHLINE"] == null) {
                    return new DLMember.STBANKBATCHLINERow[0];
                }
                return (DLMember.STBANKBATCHLINERow[])this.GetChildRows(this.Table.ChildRelations["PK_STBANKBATCH_STBANKBATCHLINE"]);
            }
        }

        public partial class STBANKBATCHLINERow : System.Data.DataRow {
            private DLMember.STBANKBATCHLINEDataTable tableSTBANKBATCHLINE;
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            internal STBANKBATCHLINERow(System.Data.DataRowBuilder rb) : base(rb) {
                this.tableSTBANKBATCHLINE = (DLMember.STBANKBATCHLINEDataTable)this.Table;
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int batch_id {
                get {
                    return (int)this[this.tableSTBANKBATCHLINE.batch_idColumn];
                }
                set {
                    this[this.tableSTBANKBATCHLINE.batch_idColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public int line_seq_no {
                get {
                    return (int)this[this.tableSTBANKBATCHLINE.line_seq_noColumn];
                }
                set {
                    this[this.tableSTBANKBATCHLINE.line_seq_noColumn] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description_1 {
                get {
                    try {
                        return (string)this[this.tableSTBANKBATCHLINE.description_1Column];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'description_1' in table 'STBANKBATCHLINE' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTBANKBATCHLINE.description_1Column] = value;
                }
            }
            [System.Diagnostics.DebuggerNonUserCode]
            [System.CodeDom.Compiler.GeneratedCode("System.Data.Design.TypedDataSetGenerator", "17.0.0.0")]
            public string description_2 {
                get {
                    try {
                        return (string)this[this.tableSTBANKBATCHLINE.description_2Column];
                    } catch (System.InvalidCastException e) {
                        throw new System.Data.StrongTypingException("The value for column 'description_2' in table 'STBANKBATCHLINE' is DBNull.", e);
                    }
                }
                set {
                    this[this.tableSTBANKBATCHLINE.description_2Column] = value;
                }
            }
        }
    }
}
